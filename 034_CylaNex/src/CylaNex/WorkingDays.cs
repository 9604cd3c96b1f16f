/*
 * Builds a report of the project's calendars, giving each base calendar's weekly working hours and
 * its exceptions, both as CSV and as paged print output. The constructor sets up print settings
 * with RTF header and footer templates, then calls ProcessFile to load the project calendar.
 * FillCalendars is the shared step: CSV export and PrintPage call it once per base calendar, so
 * MCalendar, mBaseCalendar and mExceptions always hold the last calendar loaded. Page layout comes
 * lazily from Computations, which PrintStart and PrintEnd discard so that it is rebuilt for the
 * next print.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using AlveTra;
using AlveTra.PseudoDrawing;

namespace CylaNex
{
    public class WorkingDays : ReportBase, IPrintable
    {
        /// <summary>
        /// Seven calendar-hours entries, one per weekday starting at day 1, replaced on each
        /// FillCalendars call.
        /// </summary>
        public ArrayList mBaseCalendar = new ArrayList();
        /// <summary>
        /// The exceptions of the calendar last passed to FillCalendars, in the order that calendar
        /// lists them.
        /// </summary>
        public ArrayList mExceptions = new ArrayList();
        public rpDefinition Definition;

        /// <summary>
        /// Names of the days of the week.
        /// </summary>
        public string[] daysMed =
            {
                "Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday"
            };

        public MPPFile mFile;
        public MPPFile mppReportFile => mFile;

        /// <summary>
        /// The calendar whose hours and exceptions are currently in mBaseCalendar and mExceptions.
        /// </summary>
        public MPXCalendar MCalendar;

        public ArrayList BaseCalendar => mBaseCalendar;

        public ArrayList ExceptionsCal => mExceptions;

        /// <summary>
        /// ProcessFile runs last, after the print settings are in place, so the calendar fields are
        /// filled as soon as the object exists; _APS only supplies the file for the header and
        /// footer view data.
        /// </summary>
        public WorkingDays(MPPFile _file, AdvancedPrintSettings _APS, rpDefinition _Definition,
            ClassType _ClassType = ClassType.Task)
            : base(_file)
        {
            mFile = _file;
            ReportType = ReportTypesEnum.rtSummary;
            ReportDest = ReportDestinationEnum.rdWin;
            ReportImg = ReportImageEnum.riSummaryBoxed;
            Name = _Definition.Name;
            ParentFile = _file;

            // The view data carries the header and footer templates into the AdvancedPrintSettings
            // built below.
            var vd = new ViewData();
            //initiate a temporal data to print header and footer

            vd.mFile = _APS.mFile;
            vd.Header_RTF_Left = "";
            // Header and footer are centered RTF templates containing &[...] fields; the left and
            // right parts stay empty.
            vd.Header_RTF_Center =
                "{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang1033{\\fonttbl{\\f0\\fswiss\\fprq2\\fcharset0 " +
                "Arial;" + "}}{\\*\\generator Riched20 5.50.30.2002;}\\viewkind4\\uc1\\pard\\qc\\f0" +
                "\\fs16&[Report] &[AsOf] &[Date] \\par &[Project Title] \\par &[Manager] \\par\\par}";

            vd.Header_RTF_Right = "";
            vd.Footer_RTF_Left = "";
            vd.Footer_RTF_Center =
                "{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang1033{\\fonttbl{\\f0\\fswiss\\fprq2\\fcharset0 Arial;" +
                "}}{\\*\\generator Riched20 5.50.30.2002;}\\viewkind4\\uc1\\pard\\qc\\f0\\fs16 Page &[Page] \\par}";
            vd.Footer_RTF_Right = "";

            PageSettings = new AdvancedPrintSettings(SettingType.Report, (ScreenTypes) (-1), vd);


            PageSettings.ReportName = Name;
            PageSettings.HasBorder = true;
            PageSettings.HasTimescale = false;
            PageSettings.HasPrintButton = true;
            PageSettings.HasPrintPreviewButton = true;
            PageSettings.HasScaling = true;
            PageSettings.HasScalingFitInto = false;
            PageSettings.Borders = BordersType.EveryPage;
            string asOfString = Global.lang.HPVDictionary["kReports_AsOf"].ToString();
            // The back-link is set after PageSettings exists, because PageSettings was built from
            // this same view data.
            vd.AdvancedPrintSettings = PageSettings;
            fTitleFont = new Font("Arial", 8f, FontStyle.Regular);
            fDetailsFont = new Font("Arial", 7f, FontStyle.Regular);
            Definition = _Definition;
            ReportClassType = _ClassType;

            // The page size is taken only when printer settings are available; PrintStart later
            // replaces it with the real printable area.
            if (PageSettings.GetPrinterSettings() != null)
            {
                AvailablePageSize = PrintEngine.GetUsefulAreaOfThePage(PageSettings.GetPrinterSettings().DefaultPageSettings).Size;
            }

            ProcessFile();
        }

        /// <summary>
        /// Fill the basic Calendar and exceptions.
        /// </summary>
        /// <param name="calendar"></param>
        public void FillCalendars(MPXCalendar calendar)
        {
            // Both lists are cleared first so that calling this once per calendar replaces the
            // previous calendar's data instead of adding to it.
            MCalendar = calendar;
            //clear the calendars
            mBaseCalendar.Clear();

            //fill in the hours
            for (int i = 1; i < 8; i++)
            {
                // Days 1 to 7 are requested in order, so list index i holds day i + 1; PrintPage's
                // use of daysMed relies on this.
                mBaseCalendar.Add(MCalendar.getCalendarHours(i));
            }

            //clear the exceptions
            mExceptions.Clear();

            //fill in the exceptions
            foreach (MPXCalendarException excpt in MCalendar.Exceptions)
            {
                mExceptions.Add(excpt);
            }
        }

        /// <summary>
        /// Process the file
        /// </summary>
        public void ProcessFile()
        {
            // Loads the project calendar and records its name and the project's company in
            // sBaseCalendar and sCompany.
            FillCalendars(mFile.GetProjectCalendar());

            sBaseCalendar = MCalendar.Name;
            sCompany = mFile.ProjectHeader.Company;
        }

        /// <summary>
        /// Export the file.
        /// </summary>
        /// <param name="FileName"></param>
        /// <param name="stream"></param>
        public override void Export(string FileName, Stream stream)
        {
            // Reloads the project calendar before the base export, since an earlier CSV export or
            // print may have left another calendar loaded.
            ProcessFile();
            base.Export(FileName, stream);
        }

        public override bool CanExportCSV => true;

        public List<MPXCalendar> GetBaseCalendars()
        {
            // Drops calendars with a negative ID or a name containing "Baseline" and sorts by ID;
            // CSV export and PrintPage both walk this list, so their calendar order matches.
            var baseCalendars = mFile.BaseCalendars.Cast<MPXCalendar>().Where(c => c.ID >= 0 && !c.Name.Contains("Baseline")).OrderBy(c => c.ID).ToList();

            return baseCalendars;
        }

        public override void ExportCSV(Stream stream)
        {
            // When the delimiter is a comma, the two daily time ranges are joined with "; " so
            // that they stay in one CSV column.
            string delim = CommaInternational;
            string line;
            // leaveOpen is true, so disposing the writer at the end flushes it but leaves the
            // caller's stream open.
            var sw = new StreamWriter(stream, Encoding.UTF8, 1024, true);

            sw.WriteLine("Working days");
            line = CEscape(mFile.ProjectHeader.Company);
            sw.WriteLine(line);

            sw.WriteLine("");
            sw.WriteLine("");


            bool firstTime = true;
            foreach (var calendar in this.GetBaseCalendars())
            {
                this.FillCalendars(calendar);

                // The blank separator is written only once, before the first calendar block.
                if (firstTime == true)
                {
                    sw.WriteLine("\n");
                    firstTime = false;
                }

                // Each calendar block is a name row, a Day/Hours header, seven day rows, a blank
                // line, an exception header and one row per exception.
                sw.WriteLine("Base calendar: " + delim + MCalendar.Name + delim);

                sw.WriteLine("Day" + delim + "Hours" + delim);

                foreach (MPXCalendarHours hours in mBaseCalendar)
                {
                    // Day numbers start at 1, so Day 1 maps to daysMed[0], "Sunday".
                    string day = daysMed[hours.Day - 1];
                    line = "NonWorking";

                    // Working days show both ranges; for example, with a comma delimiter and US
                    // short times, "8:00 AM - 12:00 PM; 1:00 PM - 5:00 PM".
                    if (MCalendar.isWorkingDay(hours.Day))
                    {
                        line = hours.FromTime1.ToString("t") + " - " + hours.ToTime1.ToString("t") +
                            (delim == "," ? "; " : ", ") +
                            hours.FromTime2.ToString("t") + " - " + hours.ToTime2.ToString("t");
                    }

                    sw.WriteLine(day + delim + line);
                }

                sw.WriteLine();


                sw.WriteLine("Exception " + delim + delim);

                sw.WriteLine("Day" + delim + "Hours" + delim);
                foreach (MPXCalendarException exception in mExceptions)
                {
                    // Dates use the project's date display option; when both ends format to the
                    // same text, only one date is written.
                    string startDate = mFile.OptionsViewDate.GetDefaultDate(exception.FromDate, mFile);
                    string endDate = mFile.OptionsViewDate.GetDefaultDate(exception.ToDate, mFile);
                    line = startDate + " - " + endDate;
                    if (startDate == endDate)
                    {
                        line = startDate;
                    }

                    if (exception.IsWorking)
                    {
                        // A working exception is read through its MPXCalendarHours base to get its
                        // two time ranges.
                        line += delim + ((MPXCalendarHours)exception).FromTime1.ToString("t") + " - " + ((MPXCalendarHours)exception).ToTime1.ToString("t") +
                      (delim == "," ? "; " : ", ") +
                             ((MPXCalendarHours)exception).FromTime2.ToString("t") + " - " + ((MPXCalendarHours)exception).ToTime2.ToString("t");
                    }
                    else
                    {
                        line += delim + "Nonworking";
                    }

                    sw.WriteLine(line);
                }
            }


            sw.Dispose();
        }

        /// <summary>
        /// Wraps the text in double quotes; inner quotes are doubled.
        /// </summary>
        public string CEscape(string _input)
        {
            // Null becomes an empty quoted field; for example, ab"c becomes "ab""c".
            return "\"" + (_input ?? "").Replace("\"", "\"\"") + "\"";
        }

        public override bool CanExportXML => true;


        public override bool CanExportRTF => true;

        #region IPrintable Members

        /// <summary>
        /// Cached layout, built on first access to Computations and dropped by ResetPagesCounters.
        /// </summary>
        private WorkingDaysPrintComputations _computations;
        #region properties

        /// <summary>
        /// Returns the print computations and ensures they are computed.
        /// </summary>
        public WorkingDaysPrintComputations Computations
        {
            get
            {
                // Zoom is 100% on both axes unless scaling is set to Adjust, in which case
                // AdjustTo is used for both; for example, AdjustTo 80 gives (80, 80).
                if (_computations == null)
                {
                    Point zoom = new Point(100, 100);
                    if (PageSettings.Scaling == ScalingType.Adjust)
                    {
                        zoom = new Point(PageSettings.AdjustTo, PageSettings.AdjustTo);
                    }
                    _computations = new WorkingDaysPrintComputations(this, zoom, PageSettings, AvailablePageSize);
                    _computations.Compute();
                }
                return _computations;
            }
        }
        #endregion

        public void PrintStart(AlveTra.RectangleF UsefullPageSize)
        {
            // Cached computations are discarded so that the next access lays out pages against the
            // new printable area, which PageSettings.PrintStart may adjust through the ref
            // argument.
            ResetPagesCounters();
            AvailablePageSize = UsefullPageSize.Size;
            PageSettings.PrintStart(ref AvailablePageSize);
            PageSettings.ReportName = Name;
        }

        public void PrintEnd()
        {
            ResetPagesCounters();
        }

        public int NumberOfColumns
        {
            get
            {
                return Computations.NumberOfColumns;
            }
        }
        public bool HasDataToPrint
        {
            get
            {
                // Reading this property forces the layout to be computed if it is not cached.
                return Computations.NumberOfRows > 0;
            }
        }
        public int NumberOfRows
        {
            get
            {
                return Computations.NumberOfRows;
            }
        }

        public void ResetPagesCounters()
        {
            // The cached computations are disposed before the reference is dropped, so the next
            // access builds a fresh instance.
            if (_computations != null)
            {
                _computations.Dispose();
                _computations = null;
            }
        }

        string IPrintable.Name => Name;


        public bool PrintBlankPages => false;


        /// <summary>
        /// Draws one page: the page info for index gives its first grid row (GridRowsIndexes[0])
        /// and its last row (LastRowIndex), and this method works out which calendar and which
        /// exceptions fall in that range.
        /// </summary>
        public void PrintPage(PrintPageEventArgs e, int index)
        {
            PageSettings.PrintPage(ref e, this, index);
            PageInfoSimpleReport page = (PageInfoSimpleReport)Computations.PagesInfo[index];

            int zoomY = page.Zoom.Y;
            int zoomX = page.Zoom.X;

            AlveTra.PseudoDrawing.PointF pCurrent = e.MarginBounds.Location;
            var g = e.Graphics;


            // Unzoomed row height: the measured height of the details font plus 6 units of
            // padding.
            int RowHeight = g.MeasureHeight(fDetailsFont) + 6;

            //revise opciones if null
            if (fDetailsFont == null)
            {
                fDetailsFont = new Font("Arial", 7f);
            }


            Font oldFont = fDetailsFont;
            // When zoomed, the font size starts at double (zoom above 100) or the original size
            // and steps down by 0.5 while the measured font is at least the zoomed row height,
            // stopping at size 2.
            if (zoomY != 100)
            {
                for (float fontsize = (zoomY > 100 ? 2 : 1) * oldFont.Size; fontsize > 2 && g.MeasureHeight(fDetailsFont) >= RowHeight * zoomY / 100; fontsize -= 0.5f)
                {
                    fDetailsFont = new Font(oldFont.Name, fontsize, oldFont.Style);
                }
            }

            // Drawing starts four rows below the top margin; yTmpTop keeps that top for the side
            // borders drawn at the end.
            pCurrent.Y += 4 * RowHeight;
            float yTmpTop = pCurrent.Y;

            // Each calendar takes its day rows, its exception rows and 6 fixed rows. The loop
            // stops at the calendar that holds the page's first row, leaving it loaded, with
            // TotalRowsCounter at its first row. For example, 2 exceptions give 7 + 2 + 6 = 15
            // rows, so a page starting at row 15 lands on the second calendar with a counter of
            // 15.
            int TotalRowsCounter = 0;
            List<MPXCalendar> baseCalendars = GetBaseCalendars();
            for (int fieldCounter = 0; fieldCounter < baseCalendars.Count; fieldCounter++)
            {
                FillCalendars(baseCalendars[fieldCounter]);

                if ((int)page.GridRowsIndexes[0] < TotalRowsCounter + mBaseCalendar.Count + mExceptions.Count + 4 + 2 || fieldCounter == mFile.Calendars.Count)
                    break;
                TotalRowsCounter += mBaseCalendar.Count + mExceptions.Count + 4 + 2;
            }

            // The calendar name, the day header and the seven day rows are drawn only when the
            // page begins exactly at a calendar's first row; otherwise the page continues within
            // its exceptions.
            if ((int)page.GridRowsIndexes[0] == TotalRowsCounter)
            {
                g.DrawLine(AlveTra.PseudoDrawing.Pens.Black, pCurrent.X, pCurrent.Y, pCurrent.X + AvailablePageSize.Width, pCurrent.Y);

                //Draw header
                DrawARow(g, ref pCurrent, AvailablePageSize.Width * zoomX / 100,
                     RowHeight * zoomY / 100, Global.lang.HPVDictionary["kReports_Working_BaseCalendar"].ToString() + ": ",
                     MCalendar.Name, fDetailsFont);

                DrawARow(g, ref pCurrent, AvailablePageSize.Width * zoomX / 100,
                    RowHeight * zoomY / 100, Global.lang.HPVDictionary["kReports_Working_Day"].ToString(),
                    Global.lang.HPVDictionary["kReports_Working_Hours"].ToString(), fDetailsFont);

                g.DrawLine(AlveTra.PseudoDrawing.Pens.Black, pCurrent.X, pCurrent.Y, pCurrent.X + AvailablePageSize.Width, pCurrent.Y);

                //rows
                int dayCounter = -1;
                foreach (MPXCalendarHours hours in mBaseCalendar)
                {
                    dayCounter += 1;
                    string time = Global.lang.HPVDictionary["kReports_Working_NonWorking"].ToString();
                    // The localized day name is looked up with "kDay_" plus the English name, and
                    // dayCounter + 1 matches the 1-based day numbers used in FillCalendars.
                    string day = Global.lang.HPVDictionary["kDay_" + daysMed[dayCounter]].ToString();

                    if (MCalendar.isWorkingDay(dayCounter + 1))
                    {
                        time = hours.FromTime1.ToString("t") + " - " + hours.ToTime1.ToString("t") + ", "
                            + hours.FromTime2.ToString("t") + " - " + hours.ToTime2.ToString("t");
                    }

                    //Draw row
                    DrawARow(g, ref pCurrent, AvailablePageSize.Width * zoomX / 100,
                        RowHeight * zoomY / 100, day, time, fDetailsFont);
                }

            }

            // The exception heading and its Date/Hours header are drawn on every page, including
            // continuation pages.
            g.DrawLine(AlveTra.PseudoDrawing.Pens.Black, pCurrent.X, pCurrent.Y, pCurrent.X + AvailablePageSize.Width, pCurrent.Y);
            DrawARow(g, ref pCurrent, AvailablePageSize.Width * zoomX / 100, RowHeight * zoomY / 100,
                Global.lang.HPVDictionary["kReports_Working_Exception"].ToString(), "", fDetailsFont);
            DrawARow(g, ref pCurrent, AvailablePageSize.Width * zoomX / 100, RowHeight * zoomY / 100,
                Global.lang.HPVDictionary["kReports_Working_Date"].ToString(), Global.lang.HPVDictionary["kReports_Working_Hours"].ToString(), fDetailsFont);
            g.DrawLine(AlveTra.PseudoDrawing.Pens.Black, pCurrent.X, pCurrent.Y, pCurrent.X + AvailablePageSize.Width, pCurrent.Y);

            //Exceptions

            int exceptionsStartRow = (int)page.GridRowsIndexes[0] <= TotalRowsCounter ? 0 : Math.Max(0, (int)page.GridRowsIndexes[0] - TotalRowsCounter - 16);
            // The end row is the page's last grid row made relative to the current calendar, with
            // fixed offsets for its heading rows, and no more than the number of exceptions.
            int exceptionsEndRow = Math.Min(page.LastRowIndex - TotalRowsCounter - 13 + 1, mExceptions.Count);
            for (int dayCounter = exceptionsStartRow; dayCounter < exceptionsEndRow; dayCounter++)
            {
                MPXCalendarException exception = (MPXCalendarException)mExceptions[dayCounter];
                string day;
                // Exceptions whose two dates fall on the same calendar day show a single date;
                // otherwise they show a range.
                if (exception.FromDate.Date != exception.ToDate.Date)
                {
                    day = mFile.OptionsViewDate.GetDefaultDate(exception.FromDate, mFile) + " - " +
                                 mFile.OptionsViewDate.GetDefaultDate(exception.ToDate, mFile);
                }
                else
                {
                    day = mFile.OptionsViewDate.GetDefaultDate(exception.FromDate, mFile);
                }

                string time = Global.lang.HPVDictionary["kReports_Working_NonWorking"].ToString();
                if (exception.IsWorking)
                {
                    time = ((MPXCalendarHours)exception).FromTime1.ToString("t") + " - " + ((MPXCalendarHours)exception).ToTime1.ToString("t") + ", "
                        + ((MPXCalendarHours)exception).FromTime2.ToString("t") + " - " + ((MPXCalendarHours)exception).ToTime2.ToString("t");
                }

                DrawARow(g, ref pCurrent, AvailablePageSize.Width * zoomX / 100,
                     RowHeight * zoomY / 100, day, time, fDetailsFont);
            }

            // The left and right borders run from yTmpTop to the last drawn row, and a closing
            // line is drawn at the bottom.
            g.DrawLine(AlveTra.PseudoDrawing.Pens.Black, pCurrent.X, yTmpTop, pCurrent.X, pCurrent.Y);
            g.DrawLine(AlveTra.PseudoDrawing.Pens.Black, pCurrent.X + AvailablePageSize.Width, yTmpTop, pCurrent.X + AvailablePageSize.Width, pCurrent.Y);
            g.DrawLine(AlveTra.PseudoDrawing.Pens.Black, pCurrent.X, pCurrent.Y, pCurrent.X + AvailablePageSize.Width, pCurrent.Y);
            // Restoring the original font lets the next page's shrink loop start from the same
            // size.
            fDetailsFont = oldFont;
        }

        /// <summary>
        /// Draws a label and a value on one row and always moves pCurrent down by Height, even when
        /// nothing is drawn. With Width 600, the first column starts 2 units right with width 301
        /// and the second starts at 200 with width 401; each box is moved down by 3 and is Height -
        /// 3 tall.
        /// </summary>
        private void DrawARow(AlveTra.PseudoDrawing.Graphics g, ref AlveTra.PseudoDrawing.PointF pCurrent, float Width, float Height,
                                   string Col1, string Col2, AlveTra.PseudoDrawing.Font F)
        {

            var sf = new AlveTra.PseudoDrawing.StringFormat();

            var c = AlveTra.PseudoDrawing.Color.Black;


            var r = new AlveTra.Rectangle(pCurrent.X + 2, pCurrent.Y, Width / 2, Height + 1);
            r.Y += 3;
            r.Width += 1;
            r.Height -= 4;

            // Boxes 3 units or less in either dimension, and empty text, are skipped.
            if (r.Width > 3 && r.Height > 3)
            {
                if (Col1.Length > 0)
                {
                    // Any drawing exception is swallowed, so a failing cell leaves that area blank
                    // and the row still advances.
                    try
                    {
                        g.DrawString(Col1.Trim(), F, new AlveTra.PseudoDrawing.SolidBrush(c), r, sf);
                    }
                    catch
                    {
                    }
                }
            }


            r = new AlveTra.Rectangle(pCurrent.X + Width / 3, pCurrent.Y, 2 * Width / 3, Height + 1);
            r.Y += 3;
            r.Width += 1;
            r.Height -= 4;

            if (r.Width > 3 && r.Height > 3)
            {
                if (Col2.Length > 0)
                {
                    try
                    {
                        g.DrawString(Col2.Trim(), F, new AlveTra.PseudoDrawing.SolidBrush(c), r, sf);
                    }
                    catch
                    {
                    }
                }
            }

            pCurrent.Y += Height;
        }
        /// <summary>
        /// No page is ever reported blank, and SetPageIsBlank does nothing, in line with
        /// PrintBlankPages returning false.
        /// </summary>
        public bool IsPageBlank(int index)
        {
            return false;
        }

        public void SetPageIsBlank(int index)
        {

        }

        string sTitle;

        /// <summary>
        /// Set by ProcessFile from the project calendar's name and the project header's company.
        /// </summary>
        string sCompany;
        string sBaseCalendar;
        bool IsProcessed;

        public Font fTitleFont;
        public Font fDetailsFont;


        /// <summary>
        /// Reading this goes through Computations, so it builds the layout if none is cached.
        /// </summary>
        AlveTra.PageSettings IPrintable.PageSettings => Computations.m_AdvancedPrintSettings.GetPrinterSettings().DefaultPageSettings;

        public int NumberOfPages => Computations.NumberOfPages;

        /// <summary>
        /// Holds a report name and company; the constructor takes the report's Name from it.
        /// </summary>
        public struct rpDefinition
        {
            private string mReportName;
            private string mCompany;

            public string Name
            {
                get { return mReportName; }
                set { mReportName = value; }
            }

            public string Company
            {
                get { return mCompany; }
                set { mCompany = value; }
            }
        }
        #endregion


    }
}
