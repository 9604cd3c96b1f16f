/*
 * Builds a grid of resources by day for a project file and exports it as CSV or as paged HTML. The
 * constructor sets up print settings, picks an optional resource filter and calls ProcessFile,
 * which fills Items with each passing resource followed by its assignments. ExportCSV writes one
 * row per item with a column per day. AsHtmlPackage sizes a page with MakeCalculations, has
 * SetPages split the days and Items into PageInfo tiles, and renders each tile with DrawPage,
 * which uses DrawTimescale and DrawItem. Both exports turn a day's assignment durations into a
 * work value the same way, and a resource row sums the values of all its assignments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CylaNex;
using ValdeTra.Mpp;
using System.IO;
using System.Net;
using System.Text;
using System.Globalization;

namespace PrileFen
{

    public class WhoDoesWhatWhenReport : ReportBase
    {

        /// <summary>
        /// The Name in this definition becomes the report name and the view name in the
        /// constructor.
        /// </summary>
        public WhoDoesWhatWhenReport.rpDefinition Definition;

        /// <summary>
        /// Same file as ParentFile; ProcessFile reads the project dates and the resources from it.
        /// </summary>
        private MPPFile mReportFile;
        private string sTReportName;
        private string sTCompany;
        private DateTime dtStartDate;
        private DateTime dtFinishDate;

        /// <summary>
        /// First day of both the CSV columns and the HTML grid, taken from the file's earliest
        /// start in ProcessFile.
        /// </summary>
        public DateTime StartDate
        {
            get { return dtStartDate; }
        }

        /// <summary>
        /// Last day shown, inclusive, taken from the project header's finish date in ProcessFile.
        /// </summary>
        public DateTime FinishDate
        {
            get { return dtFinishDate; }
        }

        /// <summary>
        /// Items are in display order, each resource directly followed by its assignments, so an
        /// index here is a grid row in both exports.
        /// </summary>
        public ValdeTra.Support.Collections.ArrayList Items;

        /// <summary>
        ///Defines a report
        /// </summary>
        public struct rpDefinition
        {
            private string mReportName;
            public string Name
            {
                get { return mReportName; }
                set { mReportName = value; }
            }

            private string mCompany;
            public string Company
            {
                get { return mCompany; }
                set { mCompany = value; }
            }

        }

        /// <summary>
        /// Set in the constructor only when a resource filter matches the filter name stored for
        /// this report; null means every resource is listed.
        /// </summary>
        public Filter ReportFilter; //optional filter

        /// <summary>
        /// Rows that fit on one HTML page, counting the timescale header row; SetPages therefore
        /// puts _rowsOnPage - 1 items on each page.
        /// </summary>
        private int _rowsOnPage;
        /// <summary>
        /// Day columns per HTML page, set by MakeCalculations.
        /// </summary>
        private int _columnsOnPage;

        public float TaskHeight { get; set; }
        /// <summary>
        /// Subtracted from the page width before it is divided into 70-pixel day columns; if never
        /// set it is 0.
        /// </summary>
        public float TaskWidth { get; set; }

        /// <summary>
        /// Short date pattern of the current culture; ProcessFile cuts a four-digit year to two
        /// digits, and only the CSV header uses this field.
        /// </summary>
        private string shortDatePattern = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;

        /// <summary>
        /// Left and right padding in pixels for every td, written into the HTML style block.
        /// </summary>
        private int cellPadding = 10;

        /// <summary>
        /// Cleared and rebuilt by SetPages on each AsHtmlPackage call; DrawPage reads one entry per
        /// page.
        /// </summary>
        private List<PageInfo> _pagesInfo = new List<PageInfo>();

        /// <summary>
        /// ParentFile, Items and ReportFilter must all be set before ProcessFile runs at the end,
        /// since ProcessFile reads all three.
        /// </summary>
        public WhoDoesWhatWhenReport(
            MPPFile _file,
            Velvario.Print.AdvancedPrintSettings _APS,
            WhoDoesWhatWhenReport.rpDefinition _Definition,
            ClassType _ClassType
            )
            : base(_file)
        {
            //--------------------------------------
            //--------------------------------------
            this.mReportFile = _file;

            //--------------------------------------
            // -Specific Init
            //--------------------------------------
            this.ReportType = CylaNex.ReportTypesEnum.rtCrosstab;
            this.ReportDest = CylaNex.ReportDestinationEnum.rdWin;
            this.ReportImg = CylaNex.ReportImageEnum.riCrossTab;

            //--------------------------------------
            //--------------------------------------
            this.Name = _Definition.Name;
            this.ParentFile = _file;

            // This view data takes its file from the passed print settings, not from _file, and is
            // tied to the new PageSettings below.
            ViewData vd = new ViewData();
            vd.mFile = _APS.mFile;

            //--------------------------------------
            this.PageSettings = new Velvario.Print.AdvancedPrintSettings(
                Velvario.Print.SettingType.Report,
                ScreenTypes.None,
                vd);
            this.PageSettings.ReportName = this.Name;
            this.PageSettings.ViewName = this.Name;
            this.PageSettings.HasBorder = true;
            this.PageSettings.HasTimescale = false;
            this.PageSettings.HasPrintButton = true;
            this.PageSettings.HasPrintPreviewButton = true;
            this.PageSettings.HasScaling = true;
            this.PageSettings.HasScalingFitInto = false;
            this.PageSettings.Borders = Velvario.Print.BordersType.None;
            // Links the view data back to the settings built from it, so each refers to the other.
            vd.AdvancedPrintSettings = this.PageSettings;
            //--------------------------------------

            Global.lang.HPVDictionary["kReports_AsOf"].ToString();

            //--------------------------------------
            // Window Presentation Settings
            //--------------------------------------
            vd.Header_RTF_Left = "";
            // Only the center header and the center footer carry content, as RTF with &[...]
            // tokens such as &[Page].
            vd.Header_RTF_Center = "{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang1033{\\fonttbl{\\f0\\fswiss\\fprq2\\fcharset0 Arial;}}{\\*\\generator Riched20 5.50.30.2002;}\\viewkind4\\uc1\\pard\\qc\\f0\\fs16&[Report] &[AsOf] &[Date]\\par&[Project Title]\\par&[Manager]\\par\\par}";
            vd.Header_RTF_Right = "";
            vd.Footer_RTF_Left = "";
            vd.Footer_RTF_Center = "{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang1033{\\fonttbl{\\f0\\fswiss\\fprq2\\fcharset0 Arial;}}{\\*\\generator Riched20 5.50.30.2002;}\\viewkind4\\uc1\\pard\\qc\\f0\\fs16 Page &[Page]\\par}";
            vd.Footer_RTF_Right = "";

            this.Definition = _Definition;
            this.ReportClassType = _ClassType;

            this.Items = new ValdeTra.Support.Collections.ArrayList();

            //Optional ReportFilter
            if (this.ParentFile.Reports.Contains("Who Does What When"))
            {
                // Reports maps a report name to a filter name; only a Resource filter with exactly
                // that name is taken, and the first match wins.
                string filterName = (string)this.ParentFile.Reports["Who Does What When"];
                foreach (Filter f in this.ParentFile.Filters)
                {
                    if (f.Type == ClassType.Resource && f.Name == filterName)
                    {
                        this.ReportFilter = f;
                        break;
                    }
                }
            }

            // Runs once, so Items is filled here and neither export rebuilds it.
            this.ProcessFile();

        }

        //-------------------------------------
        private void ProcessFile()
        {
            // Runs once per report: for example M/d/yyyy becomes M/d/yy, and patterns without yyyy
            // stay as they are.
            shortDatePattern = shortDatePattern.Replace("yyyy", "yy");

            mReportFile.reprocessResourceData();
            ViewData vd = new ViewData();
            vd.mFile = mReportFile;

            //--------------------------------------
            // General Data
            //--------------------------------------
            sTReportName = mReportFile.ProjectHeader.ProjectTab;
            sTCompany = mReportFile.ProjectHeader.Company;
            // These two dates bound every grid: the CSV columns run from StartDate to FinishDate
            // inclusive, and SetPages counts days the same way.
            dtStartDate = mReportFile.EarliestStart;
            dtFinishDate = mReportFile.ProjectHeader.FinishDate;

            bool applyFilter = true;
            if (ReportFilter != null)
            {
                if (ReportFilter.RequestValues)
                {
                    FilterValues fv = new FilterValues(this.ReportFilter, this.ParentFile);
                }
            }

            foreach (Resource r in vd.GetAllResources(false))
            {
                // A resource passes when there is no filter or the filter accepts it; its
                // assignments follow it unless the resource is collapsed, in which case only the
                // resource's own row appears.
                if (ReportFilter == null || (applyFilter && ReportFilter.Passes(r)))
                {
                    Items.Add(r);
                    foreach (ResourceAssignment ra in r.ResourceAssignments)
                    {
                        if (!r.Collapsed)
                        {
                            Items.Add(ra);
                        }
                    }
                }
            }
        }

        //--------------------------
        //csv functions
        //--------------------------
        public string CEscape(string _input)
        {
            // Quotes a CSV field and doubles any inner quotes, so a"b becomes "a""b"; null gives
            // an empty quoted field "".
            return "\"" + (_input == null ? null : _input.Replace("\"", "\"\"")) + "\"";
        }

        public override bool CanExportCSV
        {
            get { return true; }
        }

        //--------------------------
        //--------------------------
        public override void ExportCSV(Stream FileName)
        {
            // CommaInternational separates every field, including the empty corner cell written
            // first.
            string comma = CommaInternational;
            StreamWriter w = new StreamWriter(FileName);

            //Print dates in header row
            w.Write(comma);
            // Writes one header cell per day from StartDate to FinishDate inclusive, each followed
            // by a separator, so the line ends with a trailing separator.
            for (DateTime date = this.StartDate; date <= this.FinishDate; date = date.AddDays(1))
            {
                w.Write(date.ToString(shortDatePattern) + comma);
            }

            w.WriteLine();
            //--------------------------

            foreach (object obj in Items)
            {
                DateTime currentDate = this.StartDate;
                bool isResource = false;
                string itemName = "";
                DateTime itemStartDate = this.StartDate;
                // A resource spans the whole report range; an assignment is narrowed below to its
                // task's start and finish days.
                DateTime itemFinishDate = this.FinishDate;

                // Items holds only resources and assignments, so anything that is not exactly a
                // Resource is treated as an assignment.
                if (obj.GetType() == typeof(Resource))
                {
                    Resource resource = (Resource)obj;

                    // One leading space for a resource and four for a task keep the hierarchy
                    // visible in the first column.
                    itemName = " " + resource.Name;
                    isResource = true;
                }
                else
                {
                    ResourceAssignment resourceAssignment = (ResourceAssignment)obj;

                    itemName = "    " + resourceAssignment.Task.Name;

                    // The trailing .Date keeps only the day, matching the whole-day steps of the
                    // loop below.
                    itemStartDate = resourceAssignment.Task.Start.Date.Date;
                    itemFinishDate = resourceAssignment.Task.Finish.Date.Date;
                }

                w.Write(CEscape(itemName) + comma);

                DateTime indexDateOnGrid = itemStartDate;
                MPXDuration userPercentWorkComplete = null;
                // currentDate walks the report columns from StartDate, while indexDateOnGrid moves
                // only when the two match, so columns before the item's start get just a
                // separator; the loop stops after the item's finish, so later columns are not
                // written. Example: for a report starting on the 1st, a task running from the 3rd
                // to the 4th writes two empty cells and then the values for the 3rd and 4th.
                while (indexDateOnGrid <= itemFinishDate)
                    {
                        if (indexDateOnGrid.Date == currentDate.Date)
                        {
                            double resourceDurationInInternalWay = 0;

                            if (isResource)
                            {
                                Resource resource = (Resource)obj;

                                // A resource row totals the duration that each of its assignments
                                // has in the interval from this day to the next, with a null
                                // interval counting as 0; an assignment row uses only its own
                                // duration.
                                foreach (ResourceAssignment ra in resource.ResourceAssignments)
                                {
                                    userPercentWorkComplete = ra.TPDList
                                                          .GetDurationForInterval
                                                          (indexDateOnGrid,
                                                           indexDateOnGrid.AddDays(1),
                                                           false);
                                    resourceDurationInInternalWay
                                        += (userPercentWorkComplete != null) ? userPercentWorkComplete.Duration : 0;
                                }

                            }
                            else
                            {
                                ResourceAssignment ra = (ResourceAssignment)obj;

                                userPercentWorkComplete = ra.TPDList
                                                          .GetDurationForInterval
                                                          (indexDateOnGrid,
                                                           indexDateOnGrid.AddDays(1),
                                                           false);
                                resourceDurationInInternalWay = (userPercentWorkComplete != null) ? userPercentWorkComplete.Duration : 0;
                            }
                            // The total is formatted to localized text, parsed back as an MPPWork,
                            // and rebuilt in MPP minutes from MppValue * 100 with the Type of a
                            // zero-valued MPPWork; DrawItem repeats this exact conversion.
                            userPercentWorkComplete = new MPXDuration(resourceDurationInInternalWay, 1);

                            MPPWork w_var = new MPPWork(
                                ParentFile, userPercentWorkComplete.ToString(Global.lang, ParentFile));

                            MPPWork two = new MPPWork(ParentFile, 0L);

                            userPercentWorkComplete = new MPXDuration((int)(two.Type), w_var.MppValue * 100, DurationType.MPPMinutes);
                            
                            // Only positive values are written, so days without work stay blank.
                            if (userPercentWorkComplete.Duration > 0)
                            {
                                w.Write(userPercentWorkComplete.ToString(Global.lang, ParentFile));
                            }
                            indexDateOnGrid = indexDateOnGrid.AddDays(1);
                        }
                        w.Write(comma);
                        currentDate = currentDate.AddDays(1);
                    }

                w.WriteLine();
            }

            // The writer is flushed but not disposed, so the caller's stream stays open and
            // remains the caller's to close.
            w.Flush();
        }

        public override bool CanExportXML
        {
            get { return false; }
        }

        public override void ExportXML(string FileName)
        {
        }

        public override bool CanExportRTF
        {
            get { return false; }
        }

        public override void ExportRTF(string FileName)
        {
        }

        public override ReportAsHtmlPackage AsHtmlPackage(MPPSize pageContentSizeInPixels)
        {
            ReportAsHtmlPackage result = new ReportAsHtmlPackage();
            // The page script getRowsBounds returns the bottom edge of every tr as one
            // comma-joined string, and the td style inserts cellPadding as left and right padding.
            var sb = new StringBuilder(@"
<!DOCTYPE html PUBLIC ""-//W3C//DTD XHTML 1.0 Strict//EN"" ""http://www.w3.org/TR/xhtml1/DTD/xhtml1-strict.dtd"">
<html lang=""en"" xml:lang=""en"" xmlns=""http://www.w3.org/1999/xhtml"">
    <head>
        <title></title>
        <meta content=""text/html;charset=utf-8"" http-equiv=""Content-Type""/>
        <script type=""text/javascript"">
            var getRowsBounds = function (){
                var ret = [];
                var rows = document.getElementsByTagName('tr');
                for (var row = 0; row < rows.length; row++){
                    ret.push(rows[row].getBoundingClientRect().bottom);
                }
                return ret.join();
            }
        </script>
        <style type=""text/css"">
            td{
                white-space: nowrap;
                padding: 0 " + this.cellPadding + @"px;
                font-size: 11px;
            }
        </style>
    </head>
    <body style='margin: 0; padding: 0;'>");

            // Must run before SetPages, because it sets _columnsOnPage and _rowsOnPage, which
            // SetPages divides by.
            this.MakeCalculations(pageContentSizeInPixels);

            this.SetPages();

            // Every page's table goes into one body in PageIndex order, one row of pages at a
            // time; with no Items there are no pages and the body stays empty.
            for (int i = 0; i < _pagesInfo.Count; i++)
            {
                this.DrawPage(sb, i, pageContentSizeInPixels);
            }

            sb.Append("</body></html>");

            result.contentHtml = sb.ToString();

            return result;
        }



        /// <summary>
        /// Renders one PageInfo as a table: the timescale row, the page's item rows, then empty
        /// filler rows so that every page has _rowsOnPage rows.
        /// </summary>
        public void DrawPage(StringBuilder sb, int pageNumber, MPPSize pageContentSizeInPixels)
        {
            // Column dates form a half-open range from start to end, and the row indexes are
            // inclusive, as SetPages builds them.
            DateTime pageStartDateIndex = this._pagesInfo[pageNumber].GridColumnsIndexes[0];
            DateTime pageFinishDateIndex = this._pagesInfo[pageNumber].GridColumnsIndexes[1];

            int pageStartRowIndex = _pagesInfo[pageNumber].GridRowsIndexes[0];
            int pageFinishRowIndex = _pagesInfo[pageNumber].GridRowsIndexes[1];

            //Table Begining
            sb.Append("<table style = 'margin-left: 10px; margin-top: 10px; border-collapse:collapse; table-layout:fixed; "
                + "min-width: " + (pageContentSizeInPixels.Width - 13) + "px;' >");

            //Timescale start
            this.DrawTimescale(pageStartDateIndex, pageFinishDateIndex,
                pageFinishRowIndex - pageStartRowIndex + 2, sb);

            for (int i = pageStartRowIndex; i <= pageFinishRowIndex; i++)
            {
                sb.Append("<tr>");
                // The first item row gets a top border; the last item row gets a bottom border
                // only when no filler rows follow, that is, when the items plus the header fill
                // the page. A page with one item takes only the first-row branch.
                if (i == pageStartRowIndex)
                {
                    this.DrawItem
                        (Items[i], pageStartDateIndex, pageFinishDateIndex, sb, false, true, false);
                }
                else if (i == pageFinishRowIndex && _rowsOnPage - (pageFinishRowIndex - pageStartRowIndex + 2) == 0)
                {
                    this.DrawItem
                        (Items[i], pageStartDateIndex, pageFinishDateIndex, sb, false, false, true);
                }
                else
                {
                    this.DrawItem
                        (Items[i], pageStartDateIndex, pageFinishDateIndex, sb, false, false, false);
                }
                sb.Append("</tr>");
            }

            //Filling with empty rows
            for (int i = 0; i < _rowsOnPage - (pageFinishRowIndex - pageStartRowIndex + 2); i++)
            {
                sb.Append("<tr>");

                // The filler count is _rowsOnPage minus the items minus the header: with 6 rows
                // per page and 2 items there are 3 fillers, and the last of them closes the table
                // with a bottom border.
                if (i == _rowsOnPage - (pageFinishRowIndex - pageStartRowIndex + 2) - 1)
                {
                    this.DrawItem("    ", pageStartDateIndex, pageFinishDateIndex, sb, true, false, true);
                }
                else
                {
                    this.DrawItem("    ", pageStartDateIndex, pageFinishDateIndex, sb, true, false, false);
                }

                sb.Append("</tr>");
            }

            //Table end
            sb.Append("</table>");
        }

        /// <summary>
        /// Writes one row's cells: a name cell styled by the row flags, then one day cell for each
        /// date from itemStartDate up to but not including itemFinishDate. DrawPage passes the
        /// page's date range, so every row has the same columns whatever its task dates are.
        /// </summary>
        public void DrawItem(object item, DateTime itemStartDate, DateTime itemFinishDate,
            StringBuilder sb, bool isEmptyRow, bool isFirstRowOnPage, bool isLastRowOnPage)
        {
            string itemName;
            bool isResource = false;

            // Names are HTML-encoded and resources are indented less than tasks; anything that is
            // neither a Resource nor an assignment, such as DrawPage's filler string, gets a blank
            // name.
            if (item.GetType() == typeof(Resource))
            {
                Resource resource = (Resource)item;
                itemName = "  " + WebUtility.HtmlEncode(resource.Name);
                isResource = true;
            }
            else if (item.GetType() == typeof(ResourceAssignment))
            {
                ResourceAssignment resourceAssignment = (ResourceAssignment)item;
                itemName = "     " + WebUtility.HtmlEncode(resourceAssignment.Task.Name);
            }
            else
            {
                itemName = "     ";
            }

            // The first matching style wins, in this order: empty last row, empty row with a fixed
            // height of 14.5px, resource with a top border and no extra indent, first row, last
            // row, and then the plain style.
            if (isEmptyRow & isLastRowOnPage)
            {
                sb.Append("<td style='padding-left: 20px; border-left: 1px solid black; border-bottom: 1px solid black;'>" + itemName
                    + "</td>");
            }
            else if (isEmptyRow)
            {
                sb.Append("<td style='padding-left: 20px; border-left: 1px solid black; height: 14.5px'>" + itemName
                    + "</td>");
            }
            else if (isResource)
            {
                sb.Append("<td style='border-left: 1px solid black; border-top: 1px solid black'>" + itemName + "</td>");
            }
            else if (isFirstRowOnPage)
            {
                sb.Append("<td style='padding-left: 20px; border-left: 1px solid black; border-top: 1px solid black;'>" + itemName
                    + "</td>");
            }
            else if (isLastRowOnPage)
            {
                sb.Append("<td style='padding-left: 20px; border-left: 1px solid black; border-bottom: 1px solid black;'>"
                    + itemName
                    + "</td>");
            }
            else
            {
                sb.Append("<td style='padding-left: 20px; border-left: 1px solid black'>" + itemName + "</td>");
            }

            DateTime indexDateOnGrid = itemStartDate;
            MPXDuration userPercentWorkComplete = null;
            for (; indexDateOnGrid < itemFinishDate; indexDateOnGrid = indexDateOnGrid.AddDays(1))
            {
                // Empty rows get bordered blank cells, and the empty last row also gets a bottom
                // border.
                if (isEmptyRow & isLastRowOnPage)
                {
                    sb.Append("<td style='border-left: 1px solid black; border-bottom: 1px solid black; border-right: 1px solid black;'></td>");
                }
                else if (isEmptyRow)
                {
                    sb.Append("<td style='border-left: 1px solid black; border-right: 1px solid black;'></td>");
                }
                else
                {
                    // Uses the same per-day total and MPPWork conversion as ExportCSV. The cell
                    // borders then depend on isResource first and isLastRowOnPage second, whether
                    // or not the cell holds a value.
                    double resourceDurationInInternalWay = 0;

                    if (isResource)
                    {
                        Resource resource = (Resource)item;

                        foreach (ResourceAssignment ra in resource.ResourceAssignments)
                        {
                            userPercentWorkComplete = ra.TPDList
                                                  .GetDurationForInterval
                                                  (indexDateOnGrid,
                                                   indexDateOnGrid.AddDays(1),
                                                   false);
                            resourceDurationInInternalWay
                                += (userPercentWorkComplete != null) ? userPercentWorkComplete.Duration : 0;
                        }

                    }
                    else
                    {
                        ResourceAssignment ra = (ResourceAssignment)item;

                        userPercentWorkComplete = ra.TPDList
                                                  .GetDurationForInterval
                                                  (indexDateOnGrid,
                                                   indexDateOnGrid.AddDays(1),
                                                   false);
                        resourceDurationInInternalWay = (userPercentWorkComplete != null) ? userPercentWorkComplete.Duration : 0;
                    }
                    userPercentWorkComplete = new MPXDuration(resourceDurationInInternalWay, 1);

                    MPPWork w_var = new MPPWork(
                                ParentFile, userPercentWorkComplete.ToString(Global.lang, ParentFile));

                    MPPWork two = new MPPWork(ParentFile, 0L);

                    userPercentWorkComplete = new MPXDuration((int)(two.Type), w_var.MppValue * 100, DurationType.MPPMinutes);

                    // Only positive values are written; a day without work gets an empty cell with
                    // the same borders.
                    if (userPercentWorkComplete.Duration > 0)
                    {
                        if (isResource)
                        {
                            sb.Append("<td style='border-left: 1px solid black; border-top: 1px solid black; border-right: 1px solid black;'>"
                                + userPercentWorkComplete.ToString(Global.lang, ParentFile) + "</td>");
                        }
                        else if (isLastRowOnPage)
                        {
                            sb.Append("<td style='border-left: 1px solid black; border-bottom: 1px solid black; border-right: 1px solid black;'>"
                                + userPercentWorkComplete.ToString(Global.lang, ParentFile) + "</td>");
                        }
                        else
                        {
                            sb.Append("<td style='border-left: 1px solid black; border-right: 1px solid black;'>"
                                + userPercentWorkComplete.ToString(Global.lang, ParentFile) + "</td>");
                        }
                    }
                    else
                    {
                        if (isResource)
                        {
                            sb.Append("<td  style='border-left: 1px solid black; border-top: 1px solid black; border-right: 1px solid black;'></td>");
                        }
                        else if (isLastRowOnPage)
                        {
                            sb.Append("<td style='border-left: 1px solid black; border-bottom: 1px solid black; border-right: 1px solid black;'></td>");
                        }
                        else
                        {
                            sb.Append("<td style='border-left: 1px solid black; border-right: 1px solid black;'></td>");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the header row: a borderless corner cell above the name column, then one bordered
        /// cell for each date from itemStartDate up to but not including itemFinishDate.
        /// </summary>
        public void DrawTimescale(DateTime itemStartDate, DateTime itemFinishDate, int itemsCount, StringBuilder sb)
        {
            DateTime indexDate = itemStartDate;

            sb.Append("<tr><td style='border: none'></td>");
            for (; indexDate < itemFinishDate; indexDate = indexDate.AddDays(1))
            {
                string tempShortDatePattern = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
                // Removes the year and one neighbouring separator from the culture pattern:
                // M/d/yyyy loses /yyyy and becomes M/d, while yyyy-MM-dd loses yyyy- and becomes
                // MM-dd. With no y in the pattern, IndexOf gives -1, which becomes -2, and the
                // pattern is kept whole.
                int startYearCharPattern = tempShortDatePattern.IndexOf('y');
                int lastYearCharPattern = tempShortDatePattern.LastIndexOf('y');

                if (startYearCharPattern == 0)
                {
                    lastYearCharPattern += 1;
                }
                else
                {
                    startYearCharPattern -= 1;
                }

                if (startYearCharPattern >= 0)
                {
                    string forRemove = tempShortDatePattern.Substring(startYearCharPattern, lastYearCharPattern - startYearCharPattern + 1);
                    // Replace removes every occurrence of that piece, not just the one that was
                    // found.
                    tempShortDatePattern = tempShortDatePattern.Replace(forRemove, "");
                }

                sb.Append("<td style='border: 1px solid black'>" + indexDate.ToString(tempShortDatePattern) + "</td>");
            }
            sb.Append("</tr>");
        }

        private void MakeCalculations(MPPSize pageContentSizeInPixels)
        {
            float taskHeight = 14.2f;
            float headerHeight = 25;

            // Both branches give 70, so every day column is 70 pixels wide.
            int widthOfColumnOnGrid = (int)(TaskWidth > 70 ? (70) : (70));

            // An 800-pixel-wide page with TaskWidth 0 fits 11 columns. SetPages needs at least 1
            // column here and at least 2 rows below, since it divides by _columnsOnPage and by
            // _rowsOnPage - 1.
            _columnsOnPage = (int)((pageContentSizeInPixels.Width - TaskWidth) / widthOfColumnOnGrid);
            _rowsOnPage = 0;
            // Rows are counted by adding 14.2 pixels to a 25-pixel header until the page height is
            // reached: a 100-pixel page gives 6 rows, and a height of 25 or less gives 0.
            while (headerHeight < pageContentSizeInPixels.Height)
            {
                headerHeight += taskHeight;
                _rowsOnPage += 1;
            }
        }

        /// <summary>
        /// Splits the grid into tiles: the pages across cover the days, the pages down cover Items
        /// at _rowsOnPage - 1 per page, and PageIndex numbers the tiles row by row starting from 1.
        /// </summary>
        private void SetPages()
        {
            // Ceiling of the day count divided by _columnsOnPage, where the day count includes
            // both ends: 30 days at 11 columns give 2 full pages plus 1 page for the remaining 8
            // days, so 3.
            int pagesCountOnOneRow = (((this.FinishDate - this.StartDate).Days + 1) / _columnsOnPage) + ((((this.FinishDate - this.StartDate).Days + 1) % _columnsOnPage == 0) ? 0 : 1);
            int pagesCountOnOneColumn;
            _pagesInfo.Clear();

            // Ceiling of Items.Count divided by the items per page: 12 items at 5 per page give 3
            // pages down, and no items give 0 pages.
            pagesCountOnOneColumn = (Items.Count / (_rowsOnPage - 1)) + ((Items.Count % (_rowsOnPage - 1) == 0) ? 0 : 1);

            for (int row = 0; row < pagesCountOnOneColumn; row++)
            {
                DateTime startDateIndex = this.StartDate;
                for (int column = 0; column < pagesCountOnOneRow; column++)
                {
                    PageInfo temp = new PageInfo();
                    // Numbered from 1, row by row: with 3 pages across, the second page down and
                    // third across gets 3 * 1 + 2 + 1 = 6.
                    temp.PageIndex = pagesCountOnOneRow * row + column + 1;
                    temp.ColumnIndex = column + 1;
                    temp.GridColumnsIndexes = new List<DateTime>();
                    temp.GridColumnsIndexes.Add(startDateIndex);

                    // Column ranges are half-open, so the next page starts on the day this one
                    // excludes; the last page is clamped to the day after FinishDate.
                    startDateIndex = startDateIndex.AddDays(_columnsOnPage);

                    if (startDateIndex > this.FinishDate)
                    {
                        // The clamped end equals StartDate plus the inclusive day count, so the
                        // last page across may hold fewer than _columnsOnPage days.
                        temp.GridColumnsIndexes.Add(this.StartDate.AddDays((this.FinishDate - this.StartDate).Days + 1));
                    }
                    else
                    {
                        temp.GridColumnsIndexes.Add(startDateIndex);
                    }

                    temp.GridRowsIndexes = new List<int>();
                    // Rows are inclusive indexes into Items: with 12 items and 5 per page, the
                    // pages down cover 0-4, 5-9 and 10-11, and the last range is capped at
                    // Items.Count - 1.
                    temp.GridRowsIndexes.Add(row * (_rowsOnPage - 1));

                    if ((row + 1) * (_rowsOnPage - 1) > Items.Count)
                        temp.GridRowsIndexes.Add(Items.Count - 1);
                    else
                        temp.GridRowsIndexes.Add(((row + 1) * (_rowsOnPage - 1)) - 1);

                    _pagesInfo.Add(temp);
                }
            }
        }
    }

}
