/*
 * Builds a weekly cash-flow crosstab from a project file and exports it as CSV. It has one row for
 * each task that has no collapsed ancestor, plus a Total row. It has one column for each week
 * starting on a Sunday, plus a Total column. The constructor sets up page settings and the header
 * and footer, then calls ProcessFile. ProcessFile fills HItems with week columns and Items with
 * task rows, and prices every cell through ComputeCostForSpecificWeek. Row totals skip summary
 * tasks, and the Total row is computed in a separate pass over all tasks of the file. ExportCSV
 * and the HTML partial both read the filled lists, where each row's values array lines up index
 * for index with HItems.
 */
using System;
using System.IO;
using System.Globalization;
using ValdeTra.Support.Collections;
using CylaNex;
using ValdeTra.Mpp;
using Velvario.Print;

namespace PrileFen
{
    public  partial class CashFlowReport : ReportBase
    {
        /// <summary>
        /// The project file the report reads: ProcessFile takes tasks, dates and header text from
        /// it, and ExportCSV takes its currency symbol.
        /// </summary>
        private MPPFile mReportFile;

        #region "Nomral Public-Private-Protected variables"

        /// <summary>
        /// Caller-supplied name and company; the constructor copies Name into the report name and
        /// the page settings.
        /// </summary>
        public struct rpDefinition
        {
            // parameters
            private string mReportName;
            private string mCompany;

            public string Name
            {
                get
                {
                    return mReportName;
                }
                set
                {
                    mReportName = value;
                }
            }

            public string Company
            {
                get
                {
                    return mCompany;
                }
                set
                {
                    mCompany = value;
                }
            }
        }

        public rpDefinition Definition;

        /// <summary>
        /// Filled from the project header at the start of ProcessFile.
        /// </summary>
        private string sTReportName, sTCompany;

        /// <summary>
        /// Both hold Sundays from GetSunday and are set only in ProcessFile, so they are valid once
        /// construction finishes.
        /// </summary>
        private DateTime dtStartDate, dtFinishDate;

        public DateTime StartDate
        {
            get { return dtStartDate; }
        }
        public DateTime FinishDate
        {
            get { return dtFinishDate; }
        }

        /// <summary>
        /// Items holds CFItem rows in task order, followed by one Total row when any task
        /// qualified. HItems holds CFHItem week columns, followed by one Total column.
        /// </summary>
        public ArrayList Items, HItems;

        /// <summary>
        /// One report row whose values array has one entry per HItems column at the same index;
        /// task is null only for the Total row.
        /// </summary>
        public class CFItem
        {
            public Task task;
            public String name;
            public Decimal[] values;
            /// <summary>
            /// Copied from task.Summary; hidden rows add nothing to their row sum and show no
            /// amounts in HTML.
            /// </summary>
            public Boolean hidden;
        }
        public class CFHItem
        {
            /// <summary>
            /// Sunday that starts the week; it stays DateTime.MinValue for the Total column, which
            /// is how the loops tell that column apart.
            /// </summary>
            public DateTime date;
            public String name;
        }

        #endregion

        #region "constructor"
        public CashFlowReport(MPPFile _file, AdvancedPrintSettings _APS, rpDefinition _Definition, ClassType _ClassType)
            : base(_file)
        {
            mReportFile = _file;

            this.ReportType = ReportTypesEnum.rtCrosstab;
            this.ReportDest = ReportDestinationEnum.rdWin;
            this.ReportImg = ReportImageEnum.riCrossTab;
            this.Name = _Definition.Name;
            this.ParentFile = _file;

            // The ViewData takes the print file from _APS and later receives the new page
            // settings, tying the header layout to this report.
            ViewData Data = new ViewData();
            Data.mFile = _APS.mFile;

            this.PageSettings = new AdvancedPrintSettings(SettingType.Report, RTConstant.ReportView, Data);
            this.PageSettings.ReportName = this.Name;
            this.PageSettings.ViewName = this.Name;

            this.PageSettings.HasBorder = true;
            this.PageSettings.HasTimescale = false;
            this.PageSettings.HasPrintButton = true;
            this.PageSettings.HasPrintPreviewButton = true;
            this.PageSettings.HasScaling = true;
            this.PageSettings.HasScalingFitInto = false;
            this.PageSettings.Borders = BordersType.None;

            Object mitem = Global.lang.HPVDictionary["kReports_AsOf"];
            mitem.ToString();

            Data.AdvancedPrintSettings = this.PageSettings;


            Data.Header_RTF_Left = "";
            // Centered Arial header carrying the &[...] placeholders for report name, as-of text,
            // date, project title and manager; the footer below prints the page number.
            Data.Header_RTF_Center = "{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang1033{\\fonttbl{\\f0\\fswiss\\fprq2\\fcharset0 Arial;}}{\\*\\generator Riched20 5.50.30.2002;}\\viewkind4\\uc1\\pard\\qc\\f0\\fs16&[Report] &[AsOf] &[Date]\\par&[Project Title]\\par&[Manager]\\par\\par}";
            Data.Header_RTF_Right = "";
            Data.Footer_RTF_Left = "";
            Data.Footer_RTF_Center = "{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang1033{\\fonttbl{\\f0\\fswiss\\fprq2\\fcharset0 Arial;}}{\\*\\generator Riched20 5.50.30.2002;}\\viewkind4\\uc1\\pard\\qc\\f0\\fs16 Page &[Page]\\par}";
            Data.Footer_RTF_Right = "";

            Definition = _Definition;
            ReportClassType = _ClassType;

            // Both lists must exist before ProcessFile runs, because it only adds to them.
            Items = new ArrayList();
            HItems = new ArrayList();

            // Runs last, after Definition and the page settings are in place, so a constructed
            // report already holds every computed value.
            ProcessFile();
        }


        #endregion

        #region "Private methods"
        /// <summary>
        /// Returns the cost of task falling in [start, next). For each assignment of this task that
        /// has a resource, work from TPDList in that interval is multiplied by peak units and then
        /// by the standard rate. firstUse is passed as true only for the week that holds the task
        /// start, so one-time costs land in a single week.
        /// </summary>
        private Decimal ComputeCostForSpecificWeek(Task task, DateTime start, DateTime next, Boolean firstUse)
        {
            Decimal cost = 0;
            foreach (ResourceAssignment ra in task.ResourceAssignments)
            {
                if (ra != null && ra.Task == task && ra.Resource != null)
                {
                    MPXDuration d = ra.TPDList.GetDurationForInterval(start, next, false);
                    d.Duration *= ra.AssignmentPeakUnits;
                    cost += (Decimal)d.Duration * ra.Resource.StandardRate.Cost;
                    // Material assignments on tasks with nonzero duration spread ra.Cost across
                    // the task's working hours.
                    if (ra.Resource.Type.ResourceType == (int)PrimaryResourceTypes.Material
                        && task.Duration.Duration > 0)
                    {
                        Double durationInRowsOfAssignment = 0;
                        // Walks each day of the interval, starting from task.Start on the start
                        // day, and adds GetHoursTillDayEnd only for days inside task
                        // start..finish.
                        for (DateTime i = start; i < next; i = i.AddDays(1))
                        {
                            DateTime from = (i.Date == task.Start.Date && task.Start > i) ? task.Start : i;
                            if (from >= task.Start && from <= task.Finish)
                                durationInRowsOfAssignment += task.GetCalendar().GetHoursTillDayEnd(from);
                        }
                        // If the task also finishes by next in its first week, the whole cost goes
                        // here. Otherwise the share is cost × hours in the interval ÷
                        // (task.Duration.MppValue / 600); for example, a cost of 100, a divisor of
                        // 40 and 16 hours give 40.
                        if (task.Finish <= next & firstUse)
                            cost += ra.Cost.Cost;
                        else cost += ra.Cost.Cost / (Decimal)(task.Duration.MppValue / 600D) * (Decimal)((Double)durationInRowsOfAssignment);
                    }
                    if (firstUse)
                    {
                        // One-time amounts: the per-use cost, and for zero-duration tasks the full
                        // material cost, since the branch above did not spread it.
                        cost += ra.CostPerUseCalculated;
                        if (ra.Resource.Type.ResourceType == (int)PrimaryResourceTypes.Material
                            && task.Duration.Duration == 0)
                            cost += ra.Cost.Cost;
                    }
                }
            }
            // Fixed cost is also counted once, in the first-use week.
            if (firstUse)
                cost += task.FixedCost.Cost;
            return cost;
        }
        /// <summary>
        /// Steps run in this order: date range, rows, columns, row cells, then the Total row,
        /// because the values arrays are sized from the finished HItems.
        /// </summary>
        private void ProcessFile()
        {
            sTReportName = mReportFile.ProjectHeader.ProjectTab;
            sTCompany = mReportFile.ProjectHeader.Company;
            // Start moves back to the Sunday on or before the earliest start. Finish becomes the
            // Sunday of the week after the finish week, so the loop below still makes a column for
            // the week holding the finish.
            dtStartDate = GetSunday(mReportFile.EarliestStart);
            dtFinishDate = GetSunday(mReportFile.ProjectHeader.FinishDate.AddDays(7));
            CFItem I = null;

            foreach (Task t in mReportFile.AllTasks)
            {
                Boolean ok = true;
                Task task = t.ParentTask;

                // Tasks with UniqueID 0 or less, and null tasks, never become rows.
                if (t.UniqueID > 0 && !t.IsNull)
                {
                    // Climbs the parent chain until it ends or reaches UniqueID ≤ 0; any collapsed
                    // ancestor hides the task.
                    while (task != null && task.UniqueID > 0)
                    {
                        if (task.Collapsed)
                        {
                            ok = false;
                            break;
                        }
                        task = task.ParentTask;
                    }
                    if (ok)
                    {
                        I = new CFItem();
                        I.task = t;
                        I.name = "";
                        // Adds five spaces per outline level, so a level-2 task gets ten.
                        for (Int32 i = 0; i < t.OutlineLevel; i++)
                            I.name += "     ";
                        I.name += t.Name;
                        Items.Add(I);
                    }
                }
            }
            // The Total row is added only when task rows exist, so Items stays empty for a file
            // with none.
            if (Items.Count > 0)
            {
                I = new CFItem();
                I.name = "Total";
                Items.Add(I);
            }

            CFHItem H = null;

            // Column titles use the current culture's short date, with a four-digit year cut to
            // two digits.
            String format = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            format = format.Replace("yyyy", "yy");

            // Example: with a start Sunday and a finish Sunday three weeks later, this makes three
            // week columns, then the Total column is added.
            DateTime sun = dtStartDate;
            while (sun < dtFinishDate)
            {
                H = new CFHItem();
                H.date = sun;
                H.name = sun.ToString(format);
                sun = sun.AddDays(7);
                HItems.Add(H);
            }
            H = new CFHItem();
            H.name = "       Total";
            HItems.Add(H);

            Int32 j = 0;
            // For task rows, firstUse is true for the week where h.date ≤ Start < h.date + 7. The
            // Total column comes last in HItems, so it receives the finished sum of this row,
            // which stays 0 for summary rows. The Total row has a null task, so it is only sized
            // here.
            foreach (CFItem i in Items)
            {
                Decimal summary = 0.0M;
                i.values = new Decimal[HItems.Count];
                j = 0;
                foreach (CFHItem h in HItems)
                {
                    if (i.task != null)
                    {
                        if (h.date > DateTime.MinValue)
                        {
                            DateTime nextDate = h.date.AddDays(7);
                            Decimal numericValue = ComputeCostForSpecificWeek(i.task, h.date, nextDate,
                                (h.date <= i.task.Start) && (i.task.Start < nextDate));
                            i.values[j] = numericValue;
                            i.hidden = i.task.Summary;
                            if (!i.hidden)
                                summary += numericValue;
                        }
                        else i.values[j] = summary;
                        j++;
                    }
                }
            }
            // Running grand total across the weeks, written into the Total row's last column.
            Decimal finalson = 0.0M;
            j = 0;

            foreach (CFHItem h in HItems)
            {
                Decimal summary = 0.0M;
                if (h.date > DateTime.MinValue)
                {
                    DateTime nextDate = h.date.AddDays(7);

                    // Column totals come from AllTasks rather than from Items, so non-summary
                    // tasks under collapsed parents are still counted.
                    foreach (Task t in mReportFile.AllTasks)
                        if (!t.IsNull && t.UniqueID > 0 && !t.Summary)
                            summary += ComputeCostForSpecificWeek(t, h.date, nextDate, (h.date <= t.Start) && (t.Start < nextDate));
                    if (Items.Count > 0)
                    {
                        finalson += summary;
                        ((CFItem)Items[Items.Count - 1]).values[j] = summary;
                    }
                }
                else if (Items.Count > 0)
                    ((CFItem)Items[Items.Count - 1]).values[j] = finalson;
                j++;
            }
        }
        #endregion

        #region "Export to CSV"
        /// <summary>
        /// Wraps the text in double quotes so that separators inside names or formatted numbers
        /// stay in one field. Embedded quotes are doubled.
        /// </summary>
        public String CEscape(String _input)
        {
            return "\"" + (_input ?? "").Replace("\"", "\"\"") + "\"";
        }
        public override Boolean CanExportCSV
        {
            get { return true; }
        }
        public override void ExportCSV(Stream FileName)
        {
            // A new NumberFormatInfo uses culture-independent symbols, so "N" with 2 digits turns
            // 1234.5 into "1,234.50"; CEscape's quotes keep that text as one field.
            NumberFormatInfo NF = (new NumberFormatInfo());
            NF.NumberDecimalDigits = 2;

            // Every field is followed by this separator, including the last one on each line.
            String comma = CommaInternational;

            StreamWriter F = new StreamWriter(FileName);
            // Header row; the week titles and the Total title are written without quoting.
            F.Write("Task Name" + comma);
            foreach (CFHItem h in HItems)
                F.Write(h.name + comma);
            F.WriteLine();

            Int32 i = 0;
            foreach (CFItem I in Items)
            {
                Task task = I.task;
                // Writes only the task rows here; the Total row has a null task and is written
                // after the loop.
                if (task != null && !task.IsNull)
                {
                    F.Write(CEscape(task.Name) + comma);
                    Decimal[] vals = ((CFItem)Items[i++]).values;
                    foreach (Decimal d in vals)
                    {
                        F.Write(CEscape(mReportFile.CurrencySettings.CurrencySymbol + d.ToString("N", NF)));
                        F.Write(comma);
                    }
                    F.WriteLine();
                }
            }
            if (Items.Count > 0)
            {
                F.Write(CEscape((Items[Items.Count - 1] as CFItem).name) + comma);
                foreach (Decimal d in (Items[Items.Count - 1] as CFItem).values)
                {
                    F.Write(CEscape(mReportFile.CurrencySettings.CurrencySymbol + d.ToString("N", NF)));
                    F.Write(comma);
                }
                F.WriteLine();
            }

            // Disposing the writer flushes it and also closes the stream that was passed in.
            F.Dispose();
        }
        #endregion

        #region "Export to XML"
        public override Boolean CanExportXML
        {
            get
            {
                return false;
            }
        }
        public override void ExportXML(String FileName)
        {
        }
        #endregion

        #region "Export to RTF"
        public override Boolean CanExportRTF
        {
            get
            {
                return false;
            }
        }
        public override void ExportRTF(String FileName)
        {
        }
        #endregion

        #region "Auxiliary functions"
        /// <summary>
        /// DayOfWeek counts from Sunday = 0, so a Wednesday (3) moves back three days and a Sunday
        /// stays put; the time of day is kept.
        /// </summary>
        public DateTime GetSunday(DateTime date)
        {
            return date.AddDays(-1F * (Int32)date.DayOfWeek);
        }
        #endregion
    }
}
