/*
 * Builds a report of a project's calendars, either as separator-delimited text or as an HTML page
 * package. Each calendar contributes its seven weekday working hours and its exceptions.
 * FillCalendars is the shared step: it loads one calendar by index into MCalendar, mBaseCalendar
 * and mExceptions, and both exporters call it in a loop before reading those fields. ProcessFile
 * runs it for calendar 0 at construction and again at the start of each export, so the fields are
 * filled before any export reads them. The HTML writer also counts the rows it emits in
 * _rowsOnPage and pads each calendar's table with blank rows.
 */
using System;
using System.Text;
using System.IO;
using CylaNex;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;

namespace PrileFen
{
    public class WorkingDays : CylaNex.ReportBase
    {
        public MPPFile mppReportFile
        {
            get { return mFile; }
        }

        /// <summary>
        /// Carries a report name and company; the constructor stores it in Definition and takes its
        /// Name as the report name and the page-settings names.
        /// </summary>
        public struct rpDefinition
        {
            private String mReportName;

            private String mCompany;

            public String Name
            {
                get { return mReportName; }
                set { mReportName = value; }
            }

            public String Company
            {
                get { return mCompany; }
                set { mCompany = value; }
            }
        }

        public WorkingDays.rpDefinition Definition;
        private MPPFile mFile;
        /// <summary>
        /// Calendar most recently loaded by FillCalendars; the exporters read its name, working-day
        /// test and exceptions right after that call.
        /// </summary>
        public MPXCalendar MCalendar;
        private String sTitle;
        private String sCompany;
        private String sBaseCalendar;
        private Boolean IsProcessed;
        /// <summary>
        /// Rows still free on the current HTML page; it starts at 44 for each calendar and drops by
        /// one for every row appended.
        /// </summary>
        private int _rowsOnPage;

        /// <summary>
        /// Seven hours entries of the loaded calendar, in day order 1 to 7 as FillCalendars adds
        /// them.
        /// </summary>
        public   ArrayList BaseCalendar
        {
            get { return mBaseCalendar; }
        }

        /// <summary>
        /// Exceptions of the loaded calendar, copied in the order the calendar lists them.
        /// </summary>
        public   ArrayList ExceptionsCal
        {
            get{ return mExceptions;}
        }
        private ArrayList mBaseCalendar = new ArrayList();
        private ArrayList mExceptions   = new ArrayList();

         /// <summary>
         /// Indexed by a weekday number minus one, so day 1 maps to Sunday and day 7 maps to
         /// Saturday.
         /// </summary>
         public string[] DaysMed= new string[]  {("Sunday") ,("Monday"),("Tuesday"),("Wednesday"),("Thursday"),("Friday"),("Saturday")};


         /// <summary>
         /// Sets the report kind, destination and image, then builds fresh print settings over a
         /// new ViewData that shares the file of the passed settings. It ends by loading calendar 0
         /// through ProcessFile, so the report holds calendar data as soon as it is constructed.
         /// </summary>
         public WorkingDays(MPPFile _file, Velvario.Print.AdvancedPrintSettings _APS, WorkingDays.rpDefinition _Definition, ClassType _ClassType)
            : base(_file)
        {
            mFile = _file;
            ReportType = CylaNex.ReportTypesEnum.rtSummary;
            ReportDest = CylaNex.ReportDestinationEnum.rdWin;
            ReportImg  = CylaNex.ReportImageEnum.riSummaryBoxed;
            Name       = _Definition.Name;
            ParentFile = _file;

            ViewData vData = new ViewData();
            vData.mFile = _APS.mFile;
            PageSettings = new Velvario.Print.AdvancedPrintSettings(Velvario.Print.SettingType.Report, ScreenTypes.Reports, vData);
            PageSettings.ReportName      = Name;
            PageSettings.ViewName        = Name;
            PageSettings.HasBorder       = true;   
            PageSettings.HasTimescale    = false;   
            PageSettings.HasPrintButton  = true;    
            PageSettings.HasPrintPreviewButton = true;
            PageSettings.HasScaling      = true;       
            PageSettings.HasScalingFitInto = false;    
            PageSettings.Borders         = Velvario.Print.BordersType.None;
            string as_of  = Global.lang.HPVDictionary["kReports_AsOf"].ToString();
            // Links the view data back to the settings that were built on it, so each side
            // references the other.
            vData.AdvancedPrintSettings  = PageSettings;

            // by default only Header_RTF_Center and Footer_RTF_Center are filled with data
            vData.Header_RTF_Left = "";
            // The centered header placeholders carry the report name, the as-of text, the date,
            // the project title and the manager; the centered footer carries only the page number.
            vData.Header_RTF_Center = @"{\rtf1\ansi\ansicpg1252\deff0\deflang1033{\fonttbl{\f0\fswiss\fprq2\fcharset0 Arial;}}{\*\generator Riched20 5.50.30.2002;}\viewkind4\uc1\pard\qc\f0\fs16&[Report] &[AsOf] &[Date]\par&[Project Title]\par&[Manager]\par\par}";
            vData.Header_RTF_Right = "";
            vData.Footer_RTF_Left = "";
            vData.Footer_RTF_Center = @"{\rtf1\ansi\ansicpg1252\deff0\deflang1033{\fonttbl{\f0\fswiss\fprq2\fcharset0 Arial;}}{\*\generator Riched20 5.50.30.2002;}\viewkind4\uc1\pard\qc\f0\fs16 Page &[Page]\par}";
            vData.Footer_RTF_Right = "";


            Definition = _Definition;
            ReportClassType = _ClassType;
            
            ProcessFile();
        }

        /// <summary>
        /// Replaces all three calendar fields with the calendar at IdCalendar in the file's
        /// collection. Callers must run it before reading MCalendar, BaseCalendar or ExceptionsCal.
        /// </summary>
        public  void FillCalendars(int IdCalendar)
        {
            MCalendar = (MPXCalendar)mFile.Calendars[IdCalendar];

            // Cleared first, so that looping over several calendars does not pile one calendar's
            // days onto the previous calendar's days.
            mBaseCalendar.Clear();

            // Days 1 to 7 inclusive give exactly seven entries, one for each of the seven names in
            // DaysMed.
            for (int in_day = 1; in_day < 8;in_day++)
            {
                mBaseCalendar.Add(MCalendar.getCalendarHours(in_day));
            }

            mExceptions.Clear();

            foreach(MPXCalendarException curr_ex  in MCalendar.Exceptions)
            {
               mExceptions.Add(curr_ex);
            }
        }

        /// <summary>
        /// Loads the first calendar and caches its name and the project company; each export calls
        /// this again before it writes anything.
        /// </summary>
        public void ProcessFile ()
        {
            FillCalendars(0);
            sBaseCalendar = MCalendar. Name;
            sCompany      = mFile.ProjectHeader.Company;
        }

        /// <summary>
        /// Wraps the value in quotes and doubles any quote inside it, so an embedded quote stays
        /// in the CSV field.
        /// </summary>
        public String CEscape (String _input)
        {
            // A null input becomes an empty quoted field; for example, a"b becomes "a""b".
            return ( "\"" + (_input ?? "").Replace("\"", "\"\"") + "\"");
        }

        /// <summary>
        /// Writes a title line, the quoted company and two blank lines, then one block per
        /// calendar: a base-calendar header, one row per weekday, an exception header and one row
        /// per exception. The field separator comes from CommaInternational rather than a fixed
        /// comma.
        /// </summary>
        public override void ExportCSV(Stream FileName)
        {
            ProcessFile();
            String sComma  = CommaInternational;

            String Record;
            String sDia;
            String sExc;

            StreamWriter sw = new StreamWriter(FileName);

            sw.WriteLine("Working days");
           
            Record = CEscape(mFile.ProjectHeader.Company);

            sw.WriteLine(Record);
            sw.WriteLine("");
            sw.WriteLine("");
            // loops for any defined calendar:
            for (int icalendar = 0 ; icalendar < mFile.Calendars.Count; icalendar ++)
            {
                FillCalendars(icalendar);
                // The blank-line separator goes only between calendars, never before the first
                // one.
                if (icalendar>0)
                {
                    sw.WriteLine("\n");
                }
                ////// base calendar
                sw.WriteLine("Base calendar: " + sComma + MCalendar.Name + sComma);

                sw.WriteLine("Day" + sComma + "Hours" + sComma);

                foreach (  ValdeTra.Mpp.MPXCalendarHours curr_hours in mBaseCalendar)
                {
                    sDia = DaysMed [curr_hours.Day - 1];
                    Record = "NonWorking";
                    if (MCalendar.isWorkingDay(curr_hours.Day))
                    {
                        // The two time spans are joined by a semicolon and space when the field
                        // separator is a comma, and by a comma and space otherwise, so the join
                        // never splits the field. With a comma separator in a 24-hour culture, a
                        // day reads 08:00 - 12:00; 13:00 - 17:00.
                        Record = curr_hours.FromTime1.ToString("t") + " - " + curr_hours.ToTime1.ToString("t") +  (sComma == ","? "; ":", ") + curr_hours.FromTime2.ToString("t") + " - " + curr_hours.ToTime2.ToString("t");
                    }
                    sw.WriteLine(sDia + sComma + Record);
                }

                //// exceptions

                sw.WriteLine ("");
                sw.WriteLine ("Exception " + sComma + sComma);

                sw.WriteLine("Day" + sComma + "Hours" + sComma);

                foreach (MPXCalendarException curr_ex in  mExceptions)
                {
                    // Both ends are formatted with the file's date display option, so the
                    // comparison below works on formatted text: an exception whose two ends format
                    // alike shows a single date.
                    sDia = mFile.OptionsViewDate.GetDefaultDate(curr_ex.FromDate, mFile);
                    sExc = mFile.OptionsViewDate.GetDefaultDate(curr_ex.ToDate  , mFile);
                    Record = sDia + " - " + sExc;
                    if (sDia == sExc)
                    {
                        Record = sDia;
                    }
                    if (curr_ex.IsWorking)
                    {
                        Record += sComma + curr_ex.FromTime1.ToString("t") + " - " + curr_ex.ToTime1.ToString("t") + (sComma == "," ? "; " : ", ") + curr_ex.FromTime2.ToString("t") + " - " + curr_ex.ToTime2.ToString("t");
                    }
                    else
                    {
                        Record += sComma + "Nonworking";
                    }
                    sw.WriteLine(Record);
                }
            }
            // Flushed at the end so that all buffered lines reach the stream.
            sw.Flush();
        }

        #region CanExport properties
        /// <summary>
        /// All three export flags return true for this report.
        /// </summary>
        public override bool CanExportCSV
        {
            get
            {
                return true;
            }
        }

        public override bool CanExportXML
        {
            get
            {
                return true;
            }
        }

        public override bool CanExportRTF
        {
            get
            {
                return true;
            }
        }
        #endregion

        /// <summary>
        /// Builds one XHTML document with a fixed inline stylesheet, then one table per calendar.
        /// Each table gets its boxed look from the border classes: a top-border row opens a block,
        /// a bottom-border row closes it, and side-border rows fill the space between. Only
        /// contentHtml of the package is set.
        /// </summary>
        public override ReportAsHtmlPackage AsHtmlPackage(MPPSize pageContentSizeInPoints)
        {       
            ProcessFile();

            String Record;
            String WeekDay;
            String Time;

            ReportAsHtmlPackage rahp= new ReportAsHtmlPackage();

            StringBuilder sb = new StringBuilder(@"
<!DOCTYPE html PUBLIC ""-//W3C//DTD XHTML 1.0 Strict//EN"" ""http://www.w3.org/TR/xhtml1/DTD/xhtml1-strict.dtd"">
<html lang=""en"" xml:lang=""en"" xmlns=""http://www.w3.org/1999/xhtml"">
    <head>
        <title></title>
        <meta content=""text/html;charset=utf-8"" http-equiv=""Content-Type""/>
        <style type=""text/css"">
            td{
                height: 20px;
                width: 50%;
            }
            .cellLeftTopBorder {
              border-top: 1px solid black;
              border-left: 1px solid black;
            }
            .cellRightTopBorder {
              border-top: 1px solid black; 
              border-right: 1px solid black;
            }
            .cellLeftBottomBorder {
              border-bottom: 1px solid black;
              border-left: 1px solid black;
            }
            .cellRightBottomBorder {
              border-bottom: 1px solid black; 
              border-right: 1px solid black;
            }
            .cellLeftBorder {
              border-left: 1px solid black;
            }
            .cellRightBorder {
              border-right: 1px solid black;
            }
        </style>
    </head>
    <body style='margin: 0; padding: 0;'>");


            // loops for any defined calendar:
            for (int iCalendar = 0; iCalendar < mFile.Calendars.Count; iCalendar++)
            {
                // The row budget resets for every calendar, so each table is padded using its own
                // count.
                _rowsOnPage = 44;
                // The minimum table width is the page content width minus 13; a width of 600 gives
                // 587.
                sb.Append(@"<table style ='margin-left: 5px; margin-top: 20px; margin-bottom: 0 px; border-collapse:collapse; table-layout:fixed; min-width: " + (pageContentSizeInPoints.Width - 13) + "px;' >");

                FillCalendars(iCalendar);

                ////// base calendar
                AddAHtmlRowTopBorder(sb, 
                    "Base calendar ",
                    MCalendar.Name
                    );
                _rowsOnPage--;

                AddAHtmlRowBottomBorder(sb,
                    "Day ",
                    "Hours"
                    );
                _rowsOnPage--;

                foreach (ValdeTra.Mpp.MPXCalendarHours curr_hours in mBaseCalendar)
                {
                    WeekDay = DaysMed[curr_hours.Day - 1];
                    Time = "NonWorking";
                    if (MCalendar.isWorkingDay(curr_hours.Day))
                    {
                        // HTML rows always join the two spans with a comma and space, since no
                        // field separator applies here.
                        Time = curr_hours.FromTime1.ToString("t") + " - " + curr_hours.ToTime1.ToString("t") + ", " + curr_hours.FromTime2.ToString("t") + " - " + curr_hours.ToTime2.ToString("t");
                    }
                    AddAHtmlRowMarginBorders(sb, WeekDay, Time);  
                    _rowsOnPage--;
                }

                //// exceptions
                AddAHtmlRowTopBorder(sb, "Exception ", string.Empty);
                _rowsOnPage--;
                AddAHtmlRowBottomBorder(sb, "Day ", "Hours ");
                _rowsOnPage--;

                int iExceptex = 0;
                foreach (MPXCalendarException curr_ex in mExceptions)
                {
                    WeekDay = mFile.OptionsViewDate.GetDefaultDate(curr_ex.FromDate, mFile);
                    string sExc = mFile.OptionsViewDate.GetDefaultDate(curr_ex.ToDate, mFile);
                    Time = WeekDay + " - " + sExc;
                    if (WeekDay == sExc)
                    {
                        Time = WeekDay;
                    }
                    if (curr_ex.IsWorking)
                    {
                        // Spaces separate the date from the times, as they do before the
                        // nonworking text.
                        Time += "    " + curr_ex.FromTime1.ToString("t") + " - " + curr_ex.ToTime1.ToString("t") + ", " + curr_ex.FromTime2.ToString("t") + " - " + curr_ex.ToTime2.ToString("t");
                    }
                    else
                    {
                        Time += "    Nonworking";
                    }
                    // The post-increment compares the index before counting it. With 3 exceptions,
                    // indexes 0 and 1 are below 2 and get side borders, while index 2 gets the
                    // bottom border that closes the box. With no exceptions, no closing row is
                    // added and the header's own bottom border ends the block.
                    if (iExceptex++ < mExceptions.Count - 1)
                    {
                        AddAHtmlRowMarginBorders(sb, Time, string.Empty);
                        _rowsOnPage--;
                    }
                    else
                    {
                        AddAHtmlRowBottomBorder(sb, Time, string.Empty);
                        _rowsOnPage--;
                    }
                }

                //fare in modo di generare tante tabelle e bordi che arrivino sino alla fine di pagina
                for (int iRow = 0; iRow <= _rowsOnPage; iRow++)
                {
                    sb.Append("<tr><td style='height: 20px; border: none'></td><td style='height: 20px; border: none'></td></tr>");
                }
                sb.Append("</table>");
            }

            sb.Append("</body></html>");
            rahp.contentHtml = sb.ToString();

            return rahp;
        }

        /// <summary>
        /// Escapes the ampersand first so that the entities added afterwards are not escaped again.
        /// Null or empty text is returned unchanged, and StringBuilder.Append adds a null string as
        /// nothing.
        /// </summary>
        private static string HtmlText(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            return text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&#39;");
        }

        /// <summary>
        /// Opening row of a block, with top and outer side borders; besides weekdays, the exporter
        /// also passes headings and calendar names here.
        /// </summary>
        private void AddAHtmlRowTopBorder(StringBuilder sb, string weekDay, string nonWorkingTime)
        {
            sb.Append("<tr>");
            sb.Append("<td class='cellLeftTopBorder'>").Append(HtmlText(weekDay)).Append("</td>");
            sb.Append("<td class='cellRightTopBorder'>").Append(HtmlText(nonWorkingTime)).Append("</td>");
            sb.Append("</tr>");
        }

        /// <summary>
        /// Closing row of a block, with bottom and outer side borders; it is used for the column
        /// headings and for the last exception.
        /// </summary>
        private void AddAHtmlRowBottomBorder(StringBuilder sb, string weekDay, string nonWorkingTime)
        {
            sb.Append("<tr>");
            sb.Append("<td class='cellLeftBottomBorder'>").Append(HtmlText(weekDay)).Append("</td>");
            sb.Append("<td class='cellRightBottomBorder'>").Append(HtmlText(nonWorkingTime)).Append("</td>");
            sb.Append("</tr>");
        }

        /// <summary>
        /// Middle row with only the outer side borders, used for weekdays and for every exception
        /// but the last.
        /// </summary>
        private void AddAHtmlRowMarginBorders(StringBuilder sb, string weekDay, string nonWorkingTime)
        {
            sb.Append("<tr>");
            sb.Append("<td class='cellLeftBorder'>").Append(HtmlText(weekDay)).Append("</td>");
            sb.Append("<td class='cellRightBorder'>").Append(HtmlText(nonWorkingTime)).Append("</td>");
            sb.Append("</tr>");
        }


    }
}
