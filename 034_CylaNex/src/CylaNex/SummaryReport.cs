/*
 * Builds a one-page project summary from an MPP project file. It can draw that page on a printer
 * or pseudo-graphics surface, or write the same content as CSV. The constructor sets up print
 * settings and calls ProcessFile, which fills the public string fields and counters from the
 * file's first task entry, its resources and its tasks. PrintPage and ExportCSV only read those
 * cached fields, so Export calls ProcessFile again to refresh them. Page geometry comes from a
 * lazily built SummaryReportPrintComputations. ResetPagesCounters disposes that object, and
 * PrintStart and PrintEnd call it so the next access rebuilds it with current settings.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Text;

using ValdeTra.Support;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using AlveTra;
using AlveTra.PseudoDrawing;


namespace CylaNex
{
    public class SummaryReport : ReportBase, IPrintable
    {
        #region Structure for the Summary Report

        /// <summary>
        /// Value type holding the caller's report name, company and font list; the constructor
        /// reads only Name from it. Because it is a struct, assigning it to Definition copies the
        /// name and company strings and the ArrayList reference, so the list itself stays shared
        /// with the caller.
        /// </summary>
        public struct rpDefinition
        {
            private string mReportName;
            private string mCompany;
            /// <summary>
            /// Holds a reference to an ArrayList, so copies of the struct all point at the same
            /// list instance.
            /// </summary>
            private ArrayList mArrFonts;

            //Name of the report
            public string Name
            {
                get { return this.mReportName; }
                set { this.mReportName = value; }
            }

            //Company
            public string Company
            {
                get { return this.mCompany; }
                set { this.mCompany = value; }
            }

            //Font of the column Identifiers
            public ArrayList ArrFonts
            {
                get { return this.mArrFonts; }
                set { this.mArrFonts = value; }
            }
        }

        #endregion


        #region Members

        // Members
        public rpDefinition Definition;
        /// <summary>
        /// Same file passed to the base constructor; ProcessFile reads the project header, the
        /// first task entry, all resources and all tasks through it.
        /// </summary>
        public MPPFile mReportFile;
        /// <summary>
        /// First entry of AllTasks, taken in the constructor; the date, duration, work and cost
        /// values in ProcessFile are read from this entry only, so the file must hold at least one
        /// task entry.
        /// </summary>
        Task mInitialTask;

        /// <summary>
        /// Filled from the project header's ProjectTab value and written as the second line of the
        /// CSV output.
        /// </summary>
        string sTReportName;
        string sTCompany;

        /// <summary>
        /// Dates section values, produced by ProcessFile with each value's ToString(); PrintPage
        /// and ExportCSV show them as text without further formatting.
        /// </summary>
        public string sDateStartDate;
        public string sDateFinishDate;
        public string sDateBaseLineStart;
        public string sDateBaseLineFinish;
        public string sDateActualStart;
        public string sDateActualFinish;
        public string sDateStartVariance;
        public string sDateFinishVariance;

        /// <summary>
        /// Duration section values; a null duration on the first task entry is stored as the text
        /// of a zero MPPDuration, so the cell never comes out empty for that reason.
        /// </summary>
        public string sDurScheduleFrom;
        public string sDurRemaining;
        public string sDurDateBaseline;
        public string sDurDateActual;
        public string sDurDateVariance;
        public string sDurPercentComplete;

        /// <summary>
        /// Work section values, formatted with Global.lang like the durations.
        /// </summary>
        public string sWScheduleFrom;
        public string sWScheduleRemaining;
        /// <summary>
        /// Despite its name, ProcessFile stores the first task entry's ActualWork here, and both
        /// outputs place it under the Actual label.
        /// </summary>
        public string sWBaselineStart;
        /// <summary>
        /// Holds BaselineWork; both outputs show it in the first column of the second work row.
        /// </summary>
        public string sWBaselineWork;
        public string sWWorkVariance;
        public string sWPercentageComplete;

        public string sCScheduleFrom;
        public string sCScheduleRemaining;
        /// <summary>
        /// Holds BaselineCost; sCBaselineWork just below holds ActualCost, and both outputs place
        /// them side by side as baseline and actual.
        /// </summary>
        public string sCBaselineStart;
        public string sCBaselineWork;
        public string sCWorkVariance;
        /// <summary>
        /// Holds PhysicalPercentComplete, but neither PrintPage nor ExportCSV outputs this field;
        /// the printed cost percent cell is drawn with an empty value.
        /// </summary>
        public string sCPercentageComplete;

        /// <summary>
        /// Resource counters reset and rebuilt by every ProcessFile call; mRes_Total is the sum of
        /// the other three, not the raw resource count.
        /// </summary>
        public int mRes_Overallocated;
        public int mRes_Work;
        public int mRes_Material;
        public int mRes_Total;

        /// <summary>
        /// Task counters reset and rebuilt by every ProcessFile call; mTask_Total is the sum of the
        /// three status buckets.
        /// </summary>
        public int mTask_NotStarted;
        public int mTask_Completed;
        public int mTask_InProgress;
        public int mTask_Total;

        /// <summary>
        /// Base fonts for the printed page; PrintPage may swap fHeaderFont and fDetailsFont for
        /// zoom-scaled copies while drawing and restores the originals when it finishes.
        /// </summary>
        public Font fTitleFont;
        public Font fHeaderFont;
        public Font fDetailsFont;

        #endregion

        #region Constructors
        /// <summary>
        /// Sets the report kind, builds header and footer templates, creates the page settings and
        /// loads all data. ParentFile is set before ProcessFile runs because ProcessFile passes it
        /// to the zero-value MPPDuration, MPPWork, MPPCost and MPPPercent fallbacks. ProcessFile is
        /// the last step for that reason.
        /// </summary>
        public SummaryReport(MPPFile _file, AdvancedPrintSettings _APS, SummaryReport.rpDefinition _Definition, ClassType _ClassType = ClassType.Task) : base(_file)
        {
            this.mReportFile = _file;
            // Direct cast of the first AllTasks entry; ProcessFile depends on this being a Task.
            this.mInitialTask = ((Task)this.mReportFile.AllTasks[0]);
            ReportType = ReportTypesEnum.rtSummary;
            ReportDest = ReportDestinationEnum.rdWin;
            ReportImg = ReportImageEnum.riSummary;
            Name = _Definition.Name;
            ParentFile = _file;

            ViewData o = new ViewData();
            o.mFile = _APS.mFile;
            o.Header_RTF_Left = "";
            // RTF header template with &[...] placeholders for report name, as-of date, project
            // title and manager, centered in a small Arial font; the page-setting code fills the
            // placeholders when printing.
            o.Header_RTF_Center = @"{\rtf1\ansi\ansicpg1252\deff0\deflang1033{\fonttbl{\f0\fswiss\fprq2\fcharset0 Arial;}}{\*\generator Riched20 5.50.30.2002;}\viewkind4\uc1\pard\qc\f0\fs16&[Report] &[AsOf] &[Date] \par &[Project Title] \par &[Manager] \par\par}";
            o.Header_RTF_Right = "";
            o.Footer_RTF_Left = "";
            // Centered footer template whose only placeholder is the page number.
            o.Footer_RTF_Center = @"{\rtf1\ansi\ansicpg1252\deff0\deflang1033{\fonttbl{\f0\fswiss\fprq2\fcharset0 Arial;}}{\*\generator Riched20 5.50.30.2002;}\viewkind4\uc1\pard\qc\f0\fs16 Page &[Page] \par}";
            o.Footer_RTF_Right = "";

            // The ViewData carrying the header and footer templates is handed to the new print
            // settings, which are built as a Report setting on the GanttChart screen type.
            this.PageSettings = new AdvancedPrintSettings(SettingType.Report, ScreenTypes.GanttChart, o);

            this.PageSettings.ReportName = this.Name;
            this.PageSettings.ViewName = this.Name;
            this.PageSettings.HasBorder = true;
            this.PageSettings.HasTimescale = false;
            this.PageSettings.HasPrintButton = true;
            this.PageSettings.HasPrintPreviewButton = true;
            this.PageSettings.HasScaling = true;
            this.PageSettings.HasScalingFitInto = false;
            this.PageSettings.Borders = BordersType.EveryPage;

            // Initialize Font sizes for this report
            string AsOfString = Global.lang.HPVDictionary["kReports_AsOf"].ToString();
            // Back-link so the ViewData refers to the same settings object that was built from it.
            o.AdvancedPrintSettings = this.PageSettings;

            this.fTitleFont = new Font("Arial", 10, FontStyle.Regular);
            this.fHeaderFont = new Font("Arial", 9, FontStyle.Bold);
            this.fDetailsFont = new Font("Arial", 8, FontStyle.Regular);

            this.Definition = _Definition;
            this.ReportClassType = _ClassType;

            // AvailablePageSize is set from the printer's default page only when printer settings
            // exist; otherwise it keeps the base class value until PrintStart supplies a size.
            if (this.PageSettings.GetPrinterSettings() != null)
            {
                this.AvailablePageSize = PrintEngine.GetUsefulAreaOfThePage(this.PageSettings.GetPrinterSettings().DefaultPageSettings).Size;
            }
            this.ProcessFile();
        }
        #endregion

        #region Private functions

        /// <summary>
        /// Maps a time unit to its short label, for example tumWeeks to "wks"; any value not
        /// listed, including tumPercent's neighbours outside the switch, yields an empty string.
        /// </summary>
        private string GetUnitsByType(TimeUnitsEnum ut)
        {
            switch (ut)
            {
                case TimeUnitsEnum.tumMins:
                    return "mins";
                case TimeUnitsEnum.tumHrs:
                    return "hrs";
                case TimeUnitsEnum.tumDays:
                    return "days";
                case TimeUnitsEnum.tumWeeks:
                    return "wks";
                case TimeUnitsEnum.tumYears:
                    return "yrs";
                case TimeUnitsEnum.tumPercent:
                    return "%";
                case TimeUnitsEnum.tumMonths:
                    return "mths";
                default:
                    return "";
            }
        }
        /// <summary>
        /// Recomputes every cached field. Single values come from the first task entry and counts
        /// come from all resources and all tasks. Each duration, work, cost or percent value that
        /// is null is replaced by the text of a zero object of the same type built on ParentFile.
        /// For example, a null RemainingWork becomes new MPPWork(ParentFile,
        /// 0).ToString(Global.lang). Duration and work use language-aware formatting; cost and
        /// percent use plain ToString.
        /// </summary>
        private void ProcessFile()
        {
            // process project data


            this.sTReportName = this.mReportFile.ProjectHeader.ProjectTab;
            this.sTCompany = this.mReportFile.ProjectHeader.Company;

            this.sDateStartDate = this.mInitialTask.Start.ToString();
            this.sDateFinishDate = this.mInitialTask.Finish.ToString();
            this.sDateBaseLineStart = this.mInitialTask.BaselineStart.ToString();
            this.sDateBaseLineFinish = this.mInitialTask.BaselineFinish.ToString();
            this.sDateActualStart = this.mInitialTask.ActualStart.ToString();
            this.sDateActualFinish = this.mInitialTask.ActualFinish.ToString();
            // Variance fallbacks use a zero TimeSpan wrapped in MPPDurationVariance rather than
            // MPPDuration, so they format like other variance values.
            this.sDateStartVariance = this.mInitialTask.StartVariance != null ? this.mInitialTask.StartVariance.ToString(Global.lang) : new MPPDurationVariance(this.ParentFile, new TimeSpan(0)).ToString(Global.lang);
            this.sDateFinishVariance = this.mInitialTask.FinishVariance != null ? this.mInitialTask.FinishVariance.ToString(Global.lang) : new MPPDurationVariance(this.ParentFile, new TimeSpan(0)).ToString(Global.lang);

            this.sDurScheduleFrom = this.mInitialTask.Duration != null ? this.mInitialTask.Duration.ToString(Global.lang) : new MPPDuration(this.ParentFile, 0).ToString(Global.lang);
            this.sDurRemaining = this.mInitialTask.RemainingDuration != null ? this.mInitialTask.RemainingDuration.ToString(Global.lang) : new MPPDuration(this.ParentFile, 0).ToString(Global.lang);
            this.sDurDateBaseline = this.mInitialTask.BaselineDuration != null ? this.mInitialTask.BaselineDuration.ToString(Global.lang) : new MPPDuration(this.ParentFile, 0).ToString(Global.lang);
            this.sDurDateActual = this.mInitialTask.ActualDuration != null ? this.mInitialTask.ActualDuration.ToString(Global.lang) : new MPPDuration(this.ParentFile, 0).ToString(Global.lang);
            this.sDurDateVariance = this.mInitialTask.DurationVariance != null ? this.mInitialTask.DurationVariance.ToString(Global.lang) : new MPPDuration(this.ParentFile, 0).ToString(Global.lang);
            this.sDurPercentComplete = this.mInitialTask.PercentComplete != null ? this.mInitialTask.PercentComplete.ToString() : new MPPPercent(this.ParentFile, 0).ToString();


            this.sWScheduleFrom = this.mInitialTask.Work != null ? this.mInitialTask.Work.ToString(Global.lang) : new MPPWork(this.ParentFile, 0).ToString(Global.lang);
            this.sWScheduleRemaining = this.mInitialTask.RemainingWork != null ? this.mInitialTask.RemainingWork.ToString(Global.lang) : new MPPWork(this.ParentFile, 0).ToString(Global.lang);
            this.sWBaselineWork = this.mInitialTask.BaselineWork != null ? this.mInitialTask.BaselineWork.ToString(Global.lang) : new MPPWork(this.ParentFile, 0).ToString(Global.lang);
            this.sWBaselineStart = this.mInitialTask.ActualWork != null ? this.mInitialTask.ActualWork.ToString(Global.lang) : new MPPWork(this.ParentFile, 0).ToString(Global.lang);
            this.sWWorkVariance = this.mInitialTask.WorkVariance != null ? this.mInitialTask.WorkVariance.ToString(Global.lang) : new MPPWork(this.ParentFile, 0).ToString(Global.lang);
            this.sWPercentageComplete = this.mInitialTask.PercentWorkComplete != null ? this.mInitialTask.PercentWorkComplete.ToString() : new MPPPercent(this.ParentFile, 0).ToString();

            this.sCScheduleFrom = this.mInitialTask.Cost != null ? this.mInitialTask.Cost.ToString() : new MPPCost(this.ParentFile, 0).ToString();
            this.sCScheduleRemaining = this.mInitialTask.RemainingCost != null ? this.mInitialTask.RemainingCost.ToString() : new MPPCost(this.ParentFile, 0).ToString();
            this.sCBaselineStart = this.mInitialTask.BaselineCost != null ? this.mInitialTask.BaselineCost.ToString() : new MPPCost(this.ParentFile, 0).ToString();
            this.sCBaselineWork = this.mInitialTask.ActualCost != null ? this.mInitialTask.ActualCost.ToString() : new MPPCost(this.ParentFile, 0).ToString();
            this.sCWorkVariance = this.mInitialTask.CostVariance != null ? this.mInitialTask.CostVariance.ToString() : new MPPCost(this.ParentFile, 0).ToString();
            this.sCPercentageComplete = this.mInitialTask.PhysicalPercentComplete != null ? this.mInitialTask.PhysicalPercentComplete.ToString() : new MPPPercent(this.ParentFile, 0).ToString();


            //  process resources
            this.mRes_Material = this.mRes_Overallocated = this.mRes_Total = this.mRes_Work = 0;


            // Null-marked resources are skipped. A work resource is counted as overallocated when
            // Overallocated.Bool is true and as a work resource when it is false. A work resource
            // whose Overallocated is null lands in no bucket and so is left out of the total.
            // Material resources are counted as material. Any resource that is neither work nor
            // material is counted as a work resource.
            ArrayList AllResources = this.mReportFile.GetAllResources();
            for (int i = 0; i < AllResources.Count; i++)
            {
                Resource r = AllResources[i] as Resource;
                if (!r.IsNull)
                {
                    if (r.IsWork())
                    {
                        if (r.Overallocated != null)
                        {
                            if (r.Overallocated.Bool)
                                this.mRes_Overallocated++;
                            else
                                this.mRes_Work++;
                        }
                    }
                    else if (r.IsMaterial())
                    {
                        this.mRes_Material++;
                    }
                    else
                    {
                        this.mRes_Work++;
                    }
                }
            }
            // Total is the sum of the buckets, so with 5 work, 2 overallocated and 3 material it
            // is 10, even if skipped resources exist.
            this.mRes_Total = this.mRes_Work + this.mRes_Overallocated + this.mRes_Material;

            // Process Tasks
            ArrayList AllTasks = this.mReportFile.GetAllTasks();
            // Holds the current task's percent complete, as a double, for the bucket choice below.
            double TaskPercentage = 0;

            this.mTask_Completed = this.mTask_InProgress = this.mTask_NotStarted = this.mTask_Total = 0;
            foreach (var _t in AllTasks)
            {
                Task _cT = (Task)_t;
                // The entry with UniqueID 0 is excluded from the status counts, even though its
                // values fill the single-value fields above.
                if (_cT.UniqueID == 0)
                    continue;
                // A null-marked task is treated as 0 percent and so counts as not started.
                TaskPercentage = _cT.IsNull == false ? (double)_cT.PercentComplete.Percent : 0;

                // Exact comparisons: 0 gives not started and 100 gives completed; any other value,
                // such as 50 or a value above 100, gives in progress.
                if (TaskPercentage == 0)
                    this.mTask_NotStarted++;
                else if (TaskPercentage == 100)
                    this.mTask_Completed++;
                else
                    this.mTask_InProgress++;

            }
            this.mTask_Total = this.mTask_NotStarted + this.mTask_InProgress + this.mTask_Completed;


        }
        #endregion


        #region datafominimplementation
        /// <summary>
        /// Runs the base export first, then reloads all cached fields from the file so later
        /// printing and CSV output reflect the current project data.
        /// </summary>
        public override void Export(string FileName, Stream stream)
        {
            base.Export(FileName, stream);
            ProcessFile();
        }

        // CSV
        public override bool CanExportCSV
        {
            get { return true; }
        }


        /// <summary>
        /// Writes the summary as separator-delimited text using the base class CommaInternational
        /// separator. The output has three title lines, then Dates, Duration, Work and Costs
        /// blocks, then a Task status and Resource status block. Each data line carries a left
        /// label and value, an empty field, then a right label and value. The StreamWriter is
        /// created with leaveOpen true, so disposing it flushes the text but leaves the caller's
        /// stream open.
        /// </summary>
        public override void ExportCSV(Stream stream)
        {
            string s, s2;
            string txtOut = CommaInternational;
            StreamWriter Buffer = new StreamWriter(stream, System.Text.Encoding.UTF8, 1024, true);
            // Title line: report name, the as-of word and the current time formatted as an
            // MPPDate, shifted right by two empty fields.
            Buffer.WriteLine(txtOut + txtOut + this.Name + " " + KeyAsOf + " " + new MPPDate(ParentFile, System.DateTime.Now).ToString() + txtOut + txtOut + txtOut);
            Buffer.WriteLine(txtOut + txtOut + this.sTReportName + txtOut + txtOut + txtOut);
            // Commas in the manager name become spaces because this value is written without
            // quotes and would otherwise split into extra fields.
            s = this.mReportFile.ProjectHeader.Manager.Replace(",", " ");
            Buffer.WriteLine(txtOut + txtOut + s + txtOut + txtOut + txtOut);
            Buffer.WriteLine("");
            Buffer.WriteLine("");

            /******* Headers *******/
            Buffer.WriteLine("Dates" + txtOut + txtOut + txtOut + txtOut);
            // Date values are quoted with CEscape so separators or spaces inside formatted dates
            // stay in one field.
            s = "Start:" + txtOut + CEscape(sDateStartDate);
            s2 = "Finish:" + txtOut + CEscape(sDateFinishDate);
            Buffer.WriteLine(s + txtOut + txtOut + s2 + txtOut);

            s = "Baseline start:" + txtOut + CEscape(sDateBaseLineStart);
            s2 = "Baseline finish:" + txtOut + CEscape(sDateBaseLineFinish);
            Buffer.WriteLine(s + txtOut + txtOut + s2 + txtOut);

            s = "Actual start:" + txtOut + CEscape(sDateActualStart);
            s2 = "Actual finish:" + txtOut + CEscape(sDateActualFinish);
            Buffer.WriteLine(s + txtOut + txtOut + s2 + txtOut);

            s = "Start variance:" + txtOut + CEscape(sDateStartVariance);
            s2 = "Finish variance:" + txtOut + CEscape(sDateFinishVariance);
            Buffer.WriteLine(s + txtOut + txtOut + s2 + txtOut);

            Buffer.WriteLine("");

            Buffer.WriteLine("Duration" + txtOut + txtOut + txtOut + txtOut + txtOut);
            s = "Schedule from:" + txtOut + CEscape(sDurScheduleFrom);
            s2 = "Remaining:" + txtOut + CEscape(sDurRemaining);
            Buffer.WriteLine(s + txtOut + txtOut + s2 + txtOut);

            s = "Baseline start:" + txtOut + CEscape(sDurDateBaseline);
            s2 = "Actual:" + txtOut + CEscape(sDurDateActual);
            Buffer.WriteLine(s + txtOut + txtOut + s2 + txtOut);

            s = "Variance:" + txtOut + CEscape(sDurDateVariance);
            s2 = "Percent complete:" + txtOut + CEscape(sDurPercentComplete);
            Buffer.WriteLine(s + txtOut + txtOut + s2 + txtOut);

            Buffer.WriteLine("");

            Buffer.WriteLine("Work" + txtOut + txtOut + txtOut + txtOut + txtOut);
            s = "Schedule from:" + txtOut + CEscape(sWScheduleFrom);
            s2 = "Remaining:" + txtOut + CEscape(sWScheduleRemaining);
            Buffer.WriteLine(s + txtOut + txtOut + s2 + txtOut);

            s = "Baseline start:" + txtOut + CEscape(sWBaselineWork);
            // The Actual cell reads sWBaselineStart, which ProcessFile fills with ActualWork.
            s2 = "Actual:" + txtOut + CEscape(sWBaselineStart);
            Buffer.WriteLine(s + txtOut + txtOut + s2 + txtOut);

            s = "Variance:" + txtOut + CEscape(sWWorkVariance);
            s2 = "Percent complete:" + txtOut + CEscape(sWPercentageComplete);
            Buffer.WriteLine(s + txtOut + txtOut + s2 + txtOut);

            Buffer.WriteLine("");

            Buffer.WriteLine("Costs" + txtOut + txtOut + txtOut + txtOut + txtOut);
            s = "Schedule from:" + txtOut + CEscape(sCScheduleFrom);
            s2 = "Remaining:" + txtOut + CEscape(sCScheduleRemaining);
            Buffer.WriteLine(s + txtOut + txtOut + s2 + txtOut);

            s = "Baseline start:" + txtOut + CEscape(sCBaselineStart);
            s2 = "Actual:" + txtOut + CEscape(sCBaselineWork);
            Buffer.WriteLine(s + txtOut + txtOut + s2 + txtOut);

            s = "Variance:" + txtOut + CEscape(sCWorkVariance);
            // The last cost line has only the variance; the trailing empty fields keep the column
            // count in line with the other rows.
            Buffer.WriteLine(s + txtOut + txtOut + txtOut + txtOut + txtOut);

            Buffer.WriteLine("");

            Buffer.WriteLine("Task status" + txtOut + txtOut + txtOut + "Resource status" + txtOut + txtOut);
            // Counts are plain integers and are written without quotes.
            s = "Tasks not yet started:" + txtOut + this.mTask_NotStarted.ToString();
            s2 = "Work resources:" + txtOut + this.mRes_Work.ToString();
            Buffer.WriteLine(s + txtOut + txtOut + s2 + txtOut);

            s = "Tasks in progress:" + txtOut + this.mTask_InProgress.ToString();
            s2 = "Overallocated work resources:" + txtOut + this.mRes_Overallocated.ToString();
            Buffer.WriteLine(s + txtOut + txtOut + s2 + txtOut);

            s = "Tasks completed:" + txtOut + this.mTask_Completed.ToString();
            s2 = "Material resources:" + txtOut + this.mRes_Material.ToString();
            Buffer.WriteLine(s + txtOut + txtOut + s2 + txtOut);

            s = "Total tasks:" + txtOut + this.mTask_Total.ToString();
            s2 = "Total resources:" + txtOut + this.mRes_Total.ToString();
            Buffer.WriteLine(s + txtOut + txtOut + s2 + txtOut);

            // Disposing flushes the 1024-byte buffer; without it the last lines could stay
            // unwritten.
            Buffer.Dispose();
        }

        /// <summary>
        /// Wraps the text in double quotes so a separator inside it stays within one CSV field. The
        /// text itself is passed through unchanged, and a null input gives two quote characters,
        /// since C# concatenation treats null as empty.
        /// </summary>
        public string CEscape(string _input)
        {
            return "\"" + _input + "\"";
        }
        #endregion

        //-----------------------------------

        #region DataForm implementation


        // XML
        public override bool CanExportXML
        {
            get { return true; }
        }


        public override void ExportXML(string FileName)
        {
        }

        // RTF
        public override bool CanExportRTF
        {
            get { return true; }
        }

        public override void ExportRTF(string FileName)
        {
        }
        #endregion

        #region Computations

        /// <summary>
        /// Builds the layout object on first access and caches it. The zoom is 100 by 100 unless
        /// scaling is Adjust, in which case AdjustTo is used for both axes, for example 75 gives a
        /// zoom point of 75, 75. Compute runs once per instance, so settings changes take effect
        /// only after ResetPagesCounters clears the cache.
        /// </summary>
        public SummaryReportPrintComputations Computations
        {
            get
            {
                if (this._computations == null)
                {
                    Point p = new Point(100, 100);
                    if (this.PageSettings.Scaling == ScalingType.Adjust)
                    {
                        p = new Point(this.PageSettings.AdjustTo, this.PageSettings.AdjustTo);
                    }

                    // Create Computations object
                    this._computations = new SummaryReportPrintComputations(this, p, this.PageSettings, this.AvailablePageSize);
                    // make calculations for this.
                    this._computations.Compute();
                }

                return this._computations;
            }
        }
        #endregion

        #region IPrintable Members

        /// <summary>
        /// Cached layout for the current print pass; it is null until Computations is read and
        /// after ResetPagesCounters.
        /// </summary>
        SummaryReportPrintComputations _computations;
        /// <summary>
        /// Clears any old layout first so the next Computations access is built with the new useful
        /// area. The size is then passed by reference to PageSettings.PrintStart, which may adjust
        /// it before it is used for layout.
        /// </summary>
        public void PrintStart(RectangleF UsefullPageSize)
        {
            this.ResetPagesCounters();

            this.AvailablePageSize = UsefullPageSize.Size;

            this.PageSettings.PrintStart(ref this.AvailablePageSize);

            // Set report name correctly, in case end user modified it in print dialog box
            this.PageSettings.ReportName = this.Name;
        }

        /// <summary>
        /// Drops the layout so a later print pass starts from fresh settings and page size.
        /// </summary>
        public void PrintEnd()
        {
            // End of printing for computations stuff. 
            this.ResetPagesCounters();
        }

        // number of columns that will appear on the report
        public int NumberOfColumns
        {
            get
            {
                // Reading this property builds the layout if it does not exist yet.
                return this.Computations.NumberOfColumns;
            }
        }
        // Verify if report has data to print
        public bool HasDataToPrint
        {
            get
            {
                // Also triggers the lazy layout build; the report prints only when the layout
                // reports at least one row.
                return this.Computations.NumberOfRows > 0;
            }
        }



        public int NumberOfRows
        {
            get
            {
                return this.Computations.NumberOfRows;
            }
        }
        /// <summary>
        /// Disposes and forgets the cached layout; the next Computations access recreates it.
        /// </summary>
        public void ResetPagesCounters()
        {
            if (this._computations != null)
            {
                this._computations.Dispose();
                this._computations = null;
            }
        }
        /// <summary>
        /// The explicit interface implementation returns null, while the public Name inherited from
        /// the base holds the report name.
        /// </summary>
        string IPrintable.Name { get { return null; } }
        // do not print blank pages in this report
        public bool PrintBlankPages { get { return false; } }
        /// <summary>
        /// Draws the whole summary on one page. Rows are stacked from the top margin, with a header
        /// row and a rule line per section and a blank row between sections. The page's zoom comes
        /// from the layout: h scales row height and font fitting, and w scales the width given to
        /// each row. Row advance and rule lines use the unscaled row height lH and full width.
        /// </summary>
        public void PrintPage(PrintPageEventArgs e, int index)
        {
            Debug.WriteLine("PrintPage " + this.Name + " " + index.ToString());
            this.PageSettings.PrintPage(ref e, this, index);
            // The cast requires every entry in PagesInfo to be a PageInfoSimpleReport; index
            // selects the page being printed.
            PageInfoSimpleReport pi = (PageInfoSimpleReport)this.Computations.PagesInfo[index];
            Point temp = new Point(0, 0);
            AlveTra.PseudoDrawing.Graphics g = e.Graphics;
            int h, w;
            // Zoom values are percentages, so 100 means no scaling on that axis.
            h = pi.Zoom.Y;
            w = pi.Zoom.X;
            PointF pt = e.MarginBounds.Location;


            StringFormat sf = new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.LineLimit);

            // Base row heights are the font height plus 6 units of padding.
            int lH = g.MeasureHeight(this.fHeaderFont) + 6;
            int lD = g.MeasureHeight(this.fDetailsFont) + 6;


            if (this.fHeaderFont == null)
            {
                this.fHeaderFont = new Font("Arial", 9);
            }
            if (this.fDetailsFont == null)
            {
                this.fDetailsFont = new Font("Arial", 8);
            }
            Font OldHedaderfont = this.fHeaderFont;
            Font OldDetailFont = this.fDetailsFont;
            // Shrink or grow the fonts to fit the zoomed row height
            if (h != 100)
            {
                // Start size is twice the base size when zooming in, else the base size. The loop
                // runs only while the sample text is at least as tall as the zoomed row height and
                // the size stays above 2, stepping down 0.5 each time. For example, lH 20 at h 50
                // gives a limit of 10. A font whose text already fits keeps its size.
                float tSize = (h > 100 ? 2 : 1) * OldHedaderfont.Size;
                while (tSize > 2 && g.MeasureString("Duration", this.fHeaderFont).Height >= (lH * h / 100))
                {
                    this.fHeaderFont = new Font(OldHedaderfont.Name, tSize, OldHedaderfont.Style);
                    tSize = tSize - 0.5f;
                }
                tSize = (h > 100 ? 2 : 1) * OldDetailFont.Size;
                // The detail font is sized against the baseline duration text, the same way as the
                // header font.
                while (tSize > 2 && g.MeasureString(this.sDurDateBaseline, this.fDetailsFont).Height >= (lD * h / 100))
                {
                    this.fDetailsFont = new Font(OldDetailFont.Name, tSize, OldDetailFont.Style);
                    tSize = tSize - 0.5f;
                }
            }

            // Rows start four unscaled header-row heights below the top margin.
            pt.Y += (4 * lH);
            // Section header: only the first cell has text, drawn in the header font, with the
            // rule line drawn just below it.
            DrawARow(g, pt.X, pt.Y, this.AvailablePageSize.Width * w / 100, (lH * h / 100),
                Global.lang.HPVDictionary["kReports_Summary_Dates"].ToString(), "", "",
                "", this.fHeaderFont);
            g.DrawLine(Pens.Black, pt.X, pt.Y + lH, pt.X + this.AvailablePageSize.Width, pt.Y + lH);
            pt.Y += lH;
            DrawARow(g, pt.X, pt.Y, this.AvailablePageSize.Width * w / 100, (lH * h / 100),
                Global.lang.HPVDictionary["kReports_Summary_Start"].ToString(), this.sDateStartDate, Global.lang.HPVDictionary["kReports_Summary_Finish"].ToString(),
                this.sDateFinishDate, this.fDetailsFont);
            pt.Y += lH;
            DrawARow(g, pt.X, pt.Y, this.AvailablePageSize.Width * w / 100, (lH * h / 100), Global.lang.HPVDictionary["kReports_Summary_BaselineStart"].ToString(),
                sDateBaseLineStart, Global.lang.HPVDictionary["kReports_Summary_BaselineFinish"].ToString(), sDateBaseLineFinish, this.fDetailsFont);
            pt.Y += lH;
            DrawARow(g, pt.X, pt.Y, this.AvailablePageSize.Width * w / 100, (lH * h / 100), Global.lang.HPVDictionary["kReports_Summary_ActualStart"].ToString(),
                sDateActualStart, Global.lang.HPVDictionary["kReports_Summary_ActualFinish"].ToString(), sDateActualFinish, this.fDetailsFont);
            pt.Y += lH;
            DrawARow(g, pt.X, pt.Y, this.AvailablePageSize.Width * w / 100, (lH * h / 100), Global.lang.HPVDictionary["kReports_Summary_StartVariance"].ToString(),
                sDateStartVariance, Global.lang.HPVDictionary["kReports_Summary_FinishVariance"].ToString(), sDateFinishVariance, this.fDetailsFont);
            // The extra advance after the last row of a section leaves one empty row before the
            // next section header.
            pt.Y += lH;

            pt.Y += lH;
            DrawARow(g, pt.X, pt.Y, this.AvailablePageSize.Width * w / 100, (lH * h / 100), Global.lang.HPVDictionary["kReports_Summary_Duration"].ToString(),
                "", "", "", this.fHeaderFont);
            g.DrawLine(Pens.Black, pt.X, pt.Y + lH, pt.X + this.AvailablePageSize.Width, pt.Y + lH);
            pt.Y += lH;
            DrawARow(g, pt.X, pt.Y, this.AvailablePageSize.Width * w / 100, (lH * h / 100), Global.lang.HPVDictionary["kReports_Summary_DurationScheduled"].ToString(), 
                this.sDurScheduleFrom, Global.lang.HPVDictionary["kReports_Summary_DurationRemaining"].ToString(), this.sDurRemaining, this.fDetailsFont);
            pt.Y += lH;
            DrawARow(g, pt.X, pt.Y, this.AvailablePageSize.Width * w / 100, (lH * h / 100), Global.lang.HPVDictionary["kReports_Summary_DurationBaseline"].ToString(),
                sDurDateBaseline, Global.lang.HPVDictionary["kReports_Summary_DurationActual"].ToString(), sDurDateActual, this.fDetailsFont);
            pt.Y += lH;
            DrawARow(g, pt.X, pt.Y, this.AvailablePageSize.Width * w / 100, (lH * h / 100), Global.lang.HPVDictionary["kReports_Summary_DurationVariance"].ToString(),
                sDurDateVariance, Global.lang.HPVDictionary["kReports_Summary_DurationPercentComplete"].ToString(), sDurPercentComplete, this.fDetailsFont);
            pt.Y += lH;

            pt.Y += lH;
            DrawARow(g, pt.X, pt.Y, this.AvailablePageSize.Width * w / 100, (lH * h / 100), Global.lang.HPVDictionary["kReports_Summary_Work"].ToString(),
                "", "", "", this.fHeaderFont);
            g.DrawLine(Pens.Black, pt.X, pt.Y + lH, pt.X + this.AvailablePageSize.Width, pt.Y + lH);
            pt.Y += lH;
            DrawARow(g, pt.X, pt.Y, this.AvailablePageSize.Width * w / 100, (lH * h / 100), Global.lang.HPVDictionary["kReports_Summary_WorkScheduled"].ToString(), 
                sWScheduleFrom, Global.lang.HPVDictionary["kReports_Summary_WorkRemaining"].ToString(), sWScheduleRemaining, this.fDetailsFont);
            pt.Y += lH;
            // The Actual cell reads sWBaselineStart, which holds ActualWork.
            DrawARow(g, pt.X, pt.Y, this.AvailablePageSize.Width * w / 100, (lH * h / 100), Global.lang.HPVDictionary["kReports_Summary_WorkBaseline"].ToString(),
                sWBaselineWork, Global.lang.HPVDictionary["kReports_Summary_WorkActual"].ToString(), sWBaselineStart, this.fDetailsFont);
            pt.Y += lH;
            DrawARow(g, pt.X, pt.Y, this.AvailablePageSize.Width * w / 100, (lH * h / 100), Global.lang.HPVDictionary["kReports_Summary_WorkVariance"].ToString(),
                sWWorkVariance, Global.lang.HPVDictionary["kReports_Summary_WorkPercentComplete"].ToString(), sWPercentageComplete, this.fDetailsFont);
            pt.Y += lH;

            pt.Y += lH;
            DrawARow(g, pt.X, pt.Y, this.AvailablePageSize.Width * w / 100, (lH * h / 100), Global.lang.HPVDictionary["kReports_Summary_Costs"].ToString(),
                "", "", "", this.fHeaderFont);
            g.DrawLine(Pens.Black, pt.X, pt.Y + lH, pt.X + this.AvailablePageSize.Width, pt.Y + lH);
            pt.Y += lH;
            DrawARow(g, pt.X, pt.Y, this.AvailablePageSize.Width * w / 100, (lH * h / 100), Global.lang.HPVDictionary["kReports_Summary_CostsScheduled"].ToString(),
                sCScheduleFrom, Global.lang.HPVDictionary["kReports_Summary_CostsRemaining"].ToString(), sCScheduleRemaining, this.fDetailsFont);
            pt.Y += lH;
            DrawARow(g, pt.X, pt.Y, this.AvailablePageSize.Width * w / 100, (lH * h / 100), Global.lang.HPVDictionary["kReports_Summary_CostsBaseline"].ToString(),
                sCBaselineStart, Global.lang.HPVDictionary["kReports_Summary_CostsActual"].ToString(), sCBaselineWork, this.fDetailsFont);
            pt.Y += lH;
            // The cost percent-complete label is drawn with an empty value cell.
            DrawARow(g, pt.X, pt.Y, this.AvailablePageSize.Width * w / 100, (lH * h / 100), Global.lang.HPVDictionary["kReports_Summary_CostsVariance"].ToString(),
                sCWorkVariance, Global.lang.HPVDictionary["kReports_Summary_CostsPercentComplete"].ToString(), "", this.fDetailsFont);
            pt.Y += lH;

            pt.Y += lH;
            // This header row uses the first and third cells for the two side-by-side blocks: task
            // status on the left and resource status on the right.
            DrawARow(g, pt.X, pt.Y, this.AvailablePageSize.Width * w / 100, (lH * h / 100), Global.lang.HPVDictionary["kReports_Summary_TaskStatus"].ToString(),
                "", Global.lang.HPVDictionary["kReports_Summary_ResourceStatus"].ToString(),
                "", this.fHeaderFont);
            g.DrawLine(Pens.Black, pt.X, pt.Y + lH, pt.X + this.AvailablePageSize.Width, pt.Y + lH);
            pt.Y += lH;
            DrawARow(g, pt.X, pt.Y, this.AvailablePageSize.Width * w / 100, (lH * h / 100), Global.lang.HPVDictionary["kReports_Summary_Tasksnotyetstarted"].ToString(),
                this.mTask_NotStarted.ToString(), Global.lang.HPVDictionary["kReports_Summary_Workresources"].ToString(), this.mRes_Work.ToString(), this.fDetailsFont);
            pt.Y += lH;
            DrawARow(g, pt.X, pt.Y, this.AvailablePageSize.Width * w / 100, (lH * h / 100), Global.lang.HPVDictionary["kReports_Summary_Tasksinprogress"].ToString(),
                this.mTask_InProgress.ToString(), Global.lang.HPVDictionary["kReports_Summary_Overallocatedworkresources"].ToString(), this.mRes_Overallocated.ToString(), this.fDetailsFont);
            pt.Y += lH;
            DrawARow(g, pt.X, pt.Y, this.AvailablePageSize.Width * w / 100, (lH * h / 100), Global.lang.HPVDictionary["kReports_Summary_Taskscompleted"].ToString(),
                this.mTask_Completed.ToString(), Global.lang.HPVDictionary["kReports_Summary_Materialresources"].ToString(), this.mRes_Material.ToString(), this.fDetailsFont);
            pt.Y += lH;
            DrawARow(g, pt.X, pt.Y, this.AvailablePageSize.Width * w / 100, (lH * h / 100), Global.lang.HPVDictionary["kReports_Summary_Totaltasks"].ToString(),
                this.mTask_Total.ToString(), Global.lang.HPVDictionary["kReports_Summary_Totalresources"].ToString(), this.mRes_Total.ToString(), this.fDetailsFont);

            // Restores the base fonts so the next page or pass starts fitting from the original
            // sizes.
            this.fHeaderFont = OldHedaderfont;
            this.fDetailsFont = OldDetailFont;
        }

        /// <summary>
        /// Draws up to four text cells in one row. The first cell is left-aligned in the left half.
        /// The second is right-aligned to end 20 units before the middle. The third starts at the
        /// middle, and the fourth is right-aligned to the row's right edge. For example, with x 0,
        /// Width 600 and a 2nd value 80 wide, that cell spans 200 to 280.
        /// </summary>
        private void DrawARow(AlveTra.PseudoDrawing.Graphics g, float x, float y, float Width, float Height, string Col1, string Col2,
            string Col3, string Col4, Font F)
        {
            StringFormat sf = new StringFormat();
            Color colr = Color.Black;



            // First Column
            Rectangle r = new Rectangle(x, y, (Width / 2), Height);

            {
                // Each cell is inset 2 units from the top and shrunk by 4 in height, and widened
                // by 1, so text sits inside the row band.
                r.Y += 2;
                r.Width += 1;
                r.Height -= 4;
            }

            // Cells narrower or shorter than 4 units, or with empty text, are skipped, and any
            // exception from DrawString is swallowed so one failing cell does not stop the page.
            if (r.Width > 3 && r.Height > 3 && Col1.Length > 0)
                try
                {
                    g.DrawString(Col1.Trim(), F, new SolidBrush(colr), r, sf);
                }
                catch
                {
                }

            // The second cell's width is its measured text width, which is what makes it
            // right-aligned against its end point.
            int startPosition = (int)g.MeasureString(Col2, F).Width;

            // Second Column
            r = new Rectangle(x + (Width / 2) - startPosition - 20, y, startPosition, Height);

            {
                r.Y += 2;
                r.Width += 1;
                r.Height -= 4;
            }

            if (r.Width > 3 && r.Height > 3 && Col2.Length > 0)
                try
                {
                    g.DrawString(Col2.Trim(), F, new SolidBrush(colr), r, sf);
                }
                catch
                {
                }


            // Third Column
            r = new Rectangle(x + (Width / 2), y, (Width / 2), Height);

            {
                r.Y += 2;
                r.Width += 1;
                r.Height -= 4;
            }
            if (r.Width > 3 && r.Height > 3 && Col3.Length > 0)
                try
                {
                    g.DrawString(Col3.Trim(), F, new SolidBrush(colr), r, sf);
                }
                catch
                {
                }
            // The fourth cell is likewise sized to its text and placed flush against x plus Width.
            startPosition = (int)g.MeasureString(Col4, F).Width;
            // Fourth Column
            r = new Rectangle(x + Width - startPosition, y, startPosition, Height);

            {
                r.Y += 2;
                r.Width += 1;
                r.Height -= 4;
            }

            if (r.Width > 3 && r.Height > 3 && Col4.Length > 0)
                try
                {
                    g.DrawString(Col4.Trim(), F, new SolidBrush(colr), r, sf);
                }
                catch
                {
                }

        }

        /// <summary>
        /// Blank-page tracking keeps no state: every index reports a non-blank page and
        /// SetPageIsBlank changes nothing.
        /// </summary>
        public bool IsPageBlank(int index)
        {
            return false;
        }
        public void SetPageIsBlank(int index)
        {
        }
        #endregion

        #region IPrintable Members



        /// <summary>
        /// Returns the printer's default page settings from the layout's print settings; reading it
        /// builds the layout if needed.
        /// </summary>
        PageSettings IPrintable.PageSettings
        {
            get
            {
                PageSettings p = this.Computations.m_AdvancedPrintSettings.GetPrinterSettings().DefaultPageSettings;
                return p;
            }
        }

        public int NumberOfPages
        {
            // Page count comes from the lazily built layout.
            get { return this.Computations.NumberOfPages; }
        }
        #endregion

    }
}
