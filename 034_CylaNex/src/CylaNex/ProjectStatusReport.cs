/*
 * Builds a project status report from the file's first task, its goals, and its late and
 * overbudget tasks, and either prints it page by page or writes it as CSV. The constructor sets up
 * landscape page settings and fonts, then ProcessFile turns the first task's dates, durations and
 * work into display strings that both outputs reuse. When printing, Computations lazily works out
 * pagination. PrintPage then lays out the whole report with one running row counter, and
 * ComputeYCord returns 0 for rows that belong to other pages, so the draw helpers skip them. The
 * paper name and orientation decide which task columns appear. For each task,
 * NumberOfRowsNeededForTaskItem sets hasNameColumn before DrawTaskRow reads it, and a header row
 * stores column positions in TaskFildCoordsDistribution that later value rows reuse, so this call
 * order matters. PrintStart and PrintEnd discard the cached computations so that the next access
 * recomputes them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using AlveTra;
using AlveTra.PseudoDrawing;
using ValdeTra.Mpp;
using ValdeTra.Support;
using ValdeTra.Support.Collections;
using ValdeTra.src.support.ProjectGoals;
using CultureParser = System.Globalization;
using IList=System.Collections.IList;
using Color = AlveTra.PseudoDrawing.Color;
using SolidBrush = AlveTra.PseudoDrawing.SolidBrush;
using Brush = AlveTra.PseudoDrawing.Brush;
using Font = AlveTra.PseudoDrawing.Font;
using Rectangle = AlveTra.Rectangle;
using RectangleF = AlveTra.RectangleF;
using Point = AlveTra.PseudoDrawing.Point;
using FontStyle = AlveTra.PseudoDrawing.FontStyle;
using Graphics = AlveTra.PseudoDrawing.Graphics;
using PaperKind = AlveTra.PaperKind;
using PageSettings = AlveTra.PageSettings;
using StringFormat = AlveTra.PseudoDrawing.StringFormat;
using StringFormatFlags = AlveTra.PseudoDrawing.StringFormatFlags;
using UnitKind = AlveTra.PseudoDrawing.GraphicsUnit;
using System.Linq;

namespace CylaNex
{
    /// <summary>
    /// Summary description for ProjectStatusReport.
    /// </summary>
    public class ProjectStatusReport : ReportBase, IPrintable
    {
        #region structs
        /// <summary>
        /// Represents the report definition.
        /// </summary>
        public struct rpDefinition
        {
            /// <summary>
            /// The user-friendly report name
            /// </summary>
            private string mReportName;

            /// <summary>
            /// The Company column header name
            /// </summary>
            private string mCompany;

            /// <summary>
            /// The fonts selected
            /// </summary>
            private ArrayList mArrFonts;
	
            /// <summary>
            /// The report name.
            /// </summary>
            public string Name
            {
                get{return this.mReportName;}
                set{this.mReportName = value;}
            }

            /// <summary>
            /// Gets or sets the name of the company.
            /// </summary>
            /// <value>The name of the company.</value>
            public string Company
            {
                get { return this.mCompany; }
                set { this.mCompany = value; }
            }

            /// <summary>
            /// Gets the fonts arr.
            /// </summary>
            /// <value>The fonts arr.</value>
            public ArrayList ArrFonts
            {
                // Returns the stored list reference itself; since the struct copies only that
                // reference, every copy of a definition shares the same list.
                get { return this.mArrFonts; }
                set { this.mArrFonts = value; }
            }
        }
        #endregion

        #region members
        /// <summary>
        /// The Definition we are using
        /// </summary>
        public rpDefinition	    Definition;
        /// <summary>
        /// Project file that every section reads from; the constructor also hands the same object
        /// to the base class and stores it as ParentFile.
        /// </summary>
        public MPPFile          mReportFile;
        
        /// <summary>
        /// First entry of the file's task list; ProcessFile fills the Dates, Duration and Work
        /// sections of both the printout and the CSV from its values.
        /// </summary>
        private ValdeTra.Mpp.Task  mInitialTask;
        /// <summary>
        /// Project tab text from the header, written as the second title line of the CSV.
        /// </summary>
        private string          sTReportName;
        private string          sTCompany;
        /// <summary>
        /// Preformatted summary values filled by ProcessFile; they are plain strings so CSV export
        /// and PrintPage can use them without formatting again.
        /// </summary>
        public string           sDateStartDate;
        public string           sDateFinishDate;
        public string           sDateDeadline;
        public string           sDateActualStart;
        public string           sDurRemaining;
        public string           sDurActual;
        public string           sDuration;
        public string           sDurPercentComplete;
        public string           sWorkActual;
        public string           sWorkRemaining;
        public string           sWork;
        public string           sWorkPercentageComplete;
        /// <summary>
        /// Localized criterion labels for the CSV goal rows: the first for deadline goals, the
        /// second for any other criterion.
        /// </summary>
        public string           endsBeforeString;
        public string           costsLessThanString;
        private Lang            lang;
        /// <summary>
        /// ColumnsDistributionDependingOnPagePaperSize picks labels from this array by position, so
        /// changing the order changes every task table heading.
        /// </summary>
        public string[]         Cols; // in this order -> Name, Start, Finish, Deadline, Duration, Work, %Complete, Cost, Max Cost
        /// <summary>
        /// Set once in the constructor; when true, smaller fonts, offsets and paddings are used
        /// throughout and the column helper skips the paper-size rules.
        /// </summary>
        private bool            iosPlatform;

        /// <summary>
        /// Notes Title Font
        /// </summary>
        public Font fTitleFont;
        /// <summary>
        /// Notes header Font
        /// </summary>
        public Font fHeaderFont;
        /// <summary>
        /// Notes Details Font
        /// </summary>
        public Font fDetailsFont;
        /// <summary>
        /// Pagination results created on first access to Computations and disposed by
        /// ResetPagesCounters; null means the next access recomputes them.
        /// </summary>
        private ProjectStatusReportPrintComputations _computations=null;

        /// <summary>
        /// Left margin in pixels. PrintPage sets it from the platform and then overwrites it with
        /// the X of the page's margin bounds; DrawResourceRow subtracts it from its return value
        /// when start and finish are left out.
        /// </summary>
        private int margin;

        /// <summary>
        /// Orientation that PrintPage derives from the paper's width and height; the layout helpers
        /// read it, and ColumnsDistributionDependingOnPagePaperSize and ShouldHideResourceName
        /// force it to true for an unknown paper name.
        /// </summary>
        private bool landscape = true;
        /// <summary>
        /// Written by NumberOfRowsNeededForTaskItem and read by DrawTaskRow to choose a
        /// first-column width of 290 or 120 pixels, so the row count must be computed before each
        /// task row is drawn.
        /// </summary>
        private bool hasNameColumn = true;

        /// <summary>The paper kind to print with.</summary>
        private PaperKind paperKind = PaperKind.A4;

        /// <summary>The paper kind string.</summary>
        private string paperKindString = "";

        /// <summary>
        /// Layout classes for paper sizes; in the switch statements below, several sizes often
        /// share one class of column set. Default stands for any paper name missing from the lookup
        /// table.
        /// </summary>
        public enum PaperKindEnum
        {
            A4,
            A3,
            A5,
            B5,
            JISB5,
            Envelope10,
            EnvelopeChoukei3,
            EnvelopeDL,
            ROC16K,
            SuperBA3,
            Tabloid,
            TabloidOversize,
            USLegal,
            USLetter,
            Default
        };
        /// <summary>
        /// Maps the printer's paper name to a layout class. The dictionary uses the default
        /// case-sensitive string comparison, so a name spelled any other way counts as unknown: the
        /// column helper then uses Default in landscape, and the row estimator returns 1.
        /// </summary>
        private Dictionary<string, PaperKindEnum> PaperKindDictinary = new Dictionary<string, PaperKindEnum>()
        {
            {"iso-a4", PaperKindEnum.A4},
            {"iso-a3", PaperKindEnum.A3},
            {"iso-a5", PaperKindEnum.A5},
            {"iso-b5", PaperKindEnum.B5},
            {"jis-b5", PaperKindEnum.JISB5},
            {"na-number-10-envelope", PaperKindEnum.Envelope10},
{"Envelope Choukei 3", PaperKindEnum.EnvelopeChoukei3},
{"iso-designated", PaperKindEnum.EnvelopeDL},
{"na-legal", PaperKindEnum.USLegal},
{"na-letter", PaperKindEnum.USLetter},
{"super-b", PaperKindEnum.SuperBA3},
{"tabloid", PaperKindEnum.Tabloid},
{"arch-b", PaperKindEnum.TabloidOversize},
{"ROC 16K", PaperKindEnum.ROC16K}
        };
        /// <summary>
        /// Set by ShouldHideResourceName for small portrait papers; DrawResourceRow then leaves out
        /// the start and finish columns of resource rows and changes its return value.
        /// </summary>
        private bool StartAndFinishResourceDoesNotFit = false;
        /// <summary>
        /// Maps a column index to {x, width} for the task table columns after the first slot.
        /// DrawTaskRow fills it while drawing a header row and reads it back for each value row.
        /// </summary>
        public Dictionary<int, int[]> TaskFildCoordsDistribution = new Dictionary<int, int[]>();
        #endregion

        #region constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectStatusReport"/> class.
        /// </summary>
        /// <param name="_file">The _file.</param>
        /// <param name="_APS">The _APS.</param>
        /// <param name="_Definition">The _Definition.</param>
        /// <param name="_ClassType">Type of the _ class.</param>
        public ProjectStatusReport(ValdeTra.Mpp.MPPFile _file, AdvancedPrintSettings _APS, rpDefinition _Definition, ValdeTra.Mpp.ClassType _ClassType = ClassType.Task) : base(_file)
        {
            mReportFile = _file;
            // The first task in the list becomes the source of every summary figure; the cast
            // requires that entry to be a Task.
            mInitialTask = (ValdeTra.Mpp.Task)mReportFile.AllTasks[0];
            lang = _file.Lang;

            //Initalize base member
            this.ReportType		= ReportTypesEnum.rtProjectStatus;
            this.ReportDest		= ReportDestinationEnum.rdWin;
            this.ReportImg		= ReportImageEnum.riProjectStatus; 
            this.Name			= _Definition.Name;							
            // Decides every platform-specific size below and in the drawing routines; on iOS,
            // fonts, paddings and offsets are all smaller.
            iosPlatform = AlveTra.Global.Platform == AlveTra.Platform.IOS;

            // initialize the basic print view data
            this.ParentFile = _file;
            // Builds fresh report print settings; of the settings passed in, only their file is
            // carried over into the view data.
            ValdeTra.Mpp.ViewData	        vData = new ValdeTra.Mpp.ViewData();
            vData.mFile                             = _APS.mFile;
            PageSettings = new AdvancedPrintSettings(SettingType.Report, ValdeTra.Mpp.ScreenTypes.Reports, vData);
            PageSettings.ReportName                 = this.Name;
            PageSettings.ViewName                   = this.Name;
            PageSettings.HasBorder                  = true;
            PageSettings.HasTimescale               = false;
            PageSettings.HasPrintButton             = true;
            PageSettings.HasPrintPreviewButton      = true;
            PageSettings.HasScaling                 = true;
            PageSettings.HasScalingFitInto          = false; //Removed the "Fit To" + " Pages Wide X ? Pages High"
            PageSettings.Borders                    = BordersType.EveryPage;
            // Landscape is forced only when printer settings exist; without them, PrintPage later
            // reads the orientation from the page event's paper size.
            if (PageSettings.GetPrinterSettings() != null) PageSettings.GetPrinterSettings().DefaultPageSettings.Landscape = true;
            vData.AdvancedPrintSettings                 = PageSettings;

            vData.Header_RTF_Left                       ="";
            // The centered header is small Arial showing report name, as-of text and date on one
            // line, then project title and manager; the left and right parts stay empty.
            vData.Header_RTF_Center                     ="{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang1033{\\fonttbl{\\f0\\fswiss\\fprq2\\fcharset0 Arial;}}{\\*\\generator Riched20 5.50.30.2002;}\\viewkind4\\uc1\\pard\\qc\\f0\\fs16&[Report] &[AsOf] &[Date]\\par&[Project Title]\\par&[Manager]\\par\\par}";
            vData.Header_RTF_Right                      ="";
            vData.Footer_RTF_Left                       ="";
            // The centered footer shows only the page number.
            vData.Footer_RTF_Center                     ="{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang1033{\\fonttbl{\\f0\\fswiss\\fprq2\\fcharset0 Arial;}}{\\*\\generator Riched20 5.50.30.2002;}\\viewkind4\\uc1\\pard\\qc\\f0\\fs16 Page &[Page]\\par}";
            vData.Footer_RTF_Right                      ="";
            vData.IsLandscape                           = true;

            // Title, header and detail fonts are smaller on iOS; PrintPage may swap the header and
            // detail fonts for shrunk copies while zoomed and restores them before returning.
            fTitleFont = new AlveTra.PseudoDrawing.Font("Arial", iosPlatform ? 7.5f : 10, FontStyle.Regular);
            fHeaderFont = new AlveTra.PseudoDrawing.Font("Arial", iosPlatform ? 6.5f : 9, FontStyle.Bold);
            fDetailsFont = new AlveTra.PseudoDrawing.Font("Arial", iosPlatform ? 5.5f : 8, FontStyle.Regular);

            // Assigning the struct copies its fields, though its font list reference is still
            // shared with the caller.
            this.Definition = _Definition;					
            ReportClassType = _ClassType;

            // Set AvailablePageSize
            if (PageSettings.GetPrinterSettings() != null)
                AvailablePageSize = PrintEngine.GetUsefulAreaOfThePage(PageSettings.GetPrinterSettings().DefaultPageSettings).Size;

            // Localized labels that ExportCSV uses to describe a goal's criterion.
            endsBeforeString = mReportFile.Lang.ValueForKey("kEnds_Before");
            costsLessThanString = mReportFile.Lang.ValueForKey("kCosts_Less_Than");
          
            // Must run after lang and mInitialTask are set, because it formats every value with
            // them.
            ProcessFile();
        }

        /// <summary>
        /// Processes the file.
        /// </summary>
        private void ProcessFile()
        {
            // Reads header strings and the first task's values into the string fields. Export
            // calls it again, so a later export reflects the file's current values.
            sTReportName = mReportFile.ProjectHeader.ProjectTab;
            sTCompany = mReportFile.ProjectHeader.Company;

            sDateStartDate = mInitialTask.Start.ToString();
            sDateFinishDate = mInitialTask.Finish.ToString();
            sDateDeadline = mInitialTask.Deadline.ToString();
            sDateActualStart = mInitialTask.ActualStart.ToString();

            // A null duration is replaced by the text of a newly built zero MPPDuration, so the
            // report shows a zero value instead of failing or leaving a blank; work and
            // percentages below follow the same pattern.
            sDuration = mInitialTask.Duration != null ? mInitialTask.Duration.ToString(lang) : new MPPDuration(this.ParentFile, 0, -1).ToString(lang);
            sDurRemaining = mInitialTask.RemainingDuration != null ? mInitialTask.RemainingDuration.ToString(lang) : new MPPDuration(this.ParentFile, 0, -1).ToString(lang);
            sDurActual = mInitialTask.ActualDuration != null ? mInitialTask.ActualDuration.ToString(lang) : new MPPDuration(this.ParentFile, 0, -1).ToString(lang);
            sDurPercentComplete = mInitialTask.PercentComplete != null ? mInitialTask.PercentComplete.ToString() : new MPPPercent(ParentFile, 0).ToString();
            sWork = mInitialTask.Work != null ? mInitialTask.Work.ToString(lang) : new MPPWork(ParentFile, 0).ToString(lang);
            sWorkRemaining = mInitialTask.RemainingWork != null ? mInitialTask.RemainingWork.ToString(lang) : new MPPWork(ParentFile, 0).ToString(lang);
            sWorkActual = mInitialTask.ActualWork != null ? mInitialTask.ActualWork.ToString(lang) : new MPPWork(ParentFile, 0).ToString(lang);
            sWorkPercentageComplete = mInitialTask.PercentWorkComplete != null ? mInitialTask.PercentWorkComplete.ToString() : new MPPPercent(ParentFile, 0).ToString();
            // Localized labels in the fixed order listed at the Cols field; the finish label joins
            // two keys with a space.
            Cols = new string[]{lang.ValueForKey("TASK_NAME"), lang.ValueForKey("kTemplates_StartDate"), lang.ValueForKey("TASK_FINISH") + " " + lang.ValueForKey("kCustomFieldDate"), lang.ValueForKey("TASK_DEADLINE"), lang.ValueForKey("TASK_DURATION"), lang.ValueForKey("TASK_WORK"), lang.ValueForKey("TASK_PERCENT_COMPLETE"), lang.ValueForKey("TASK_COST"), lang.ValueForKey("kMax_Cost")};
        }
        #endregion

        #region implementation
        /// <summary>
        /// Process the file and fills PageSettings
        /// </summary>
        public override void Export(string FileName,Stream stream)
        {
            // Runs the base export first and then refreshes the summary strings from the file.
            base.Export(FileName, stream);
            ProcessFile();
        }

        #region CSV
        /// <summary>
        /// Gets a value indicating whether this instance can export CSV.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can export CSV; otherwise, <c>false</c>.
        /// </value>
        public override bool CanExportCSV
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Exports the CSV.
        /// </summary>
        /// <param name="stream">The stream to write to.</param>
        public override void ExportCSV(Stream stream)
        {
            string strRow;
            // Output is UTF-8 with a 1024 buffer; the last argument leaves the caller's stream
            // open when the writer is disposed at the end, so only the buffered text is flushed.
            StreamWriter sw = new StreamWriter(stream, System.Text.Encoding.UTF8, 1024, true);
            // Locale-dependent field separator; every row below joins label/value pairs with it
            // and ends with a trailing separator.
            string s = this.CommaInternational;
            // Each title line puts its text in the third field, with two empty fields before it
            // and three after, e.g. ",,<name> <as-of> <now>,,," when the separator is a comma.
            sw.WriteLine(s + s + this.Name + " " + KeyAsOf + " " + new MPPDate(ParentFile, System.DateTime.Now).ToString() + s + s + s);
            sw.WriteLine(s + s + this.sTReportName + s + s + s);
            // Commas in the manager name become spaces, so the name cannot split into extra fields
            // when the separator is a comma.
            strRow = mReportFile.ProjectHeader.Manager.Replace(",", " ");
            sw.WriteLine(s + s + strRow + s + s + s);

            sw.WriteLine("");
            sw.WriteLine("");

            // The goals block is written only when the goal view model has at least one goal.
            List<ProjectGoalModel> goals = mReportFile.ProjectGoalsList.GetViewModel().ProjectGoalsList;
            if (goals != null && goals.Count > 0)
            {
                sw.WriteLine("Project Goals");
                foreach (var goal in goals)
                {
                    strRow = "Goal Name: " + goal.GoalName;
                    sw.WriteLine(strRow + s);
                    // A deadline goal shows the "ends before" label and its deadline value; any
                    // other criterion shows the "costs less than" label and its cost value.
                    var secRow = "Criteria: " + (goal.Criteria.Equals(ProjectGoalCriteriaType.ByDeadline) ? endsBeforeString : costsLessThanString);
                    var trdRow = "Value: " + (goal.Criteria.Equals(ProjectGoalCriteriaType.ByDeadline) ? goal.DeadlineCriteriaValue.ToString() : goal.CostCriteriaValue.ToString());
                    sw.WriteLine(secRow + s + trdRow + s);
                    // The status text is empty when the goal's task cannot be found, because
                    // GetGoalStatusMessage returns an empty string on any failure.
                    strRow = "Status: " + GetGoalStatusMessage(goal);
                    sw.WriteLine(strRow + s);
                    sw.WriteLine("");
                }
                sw.WriteLine("");
            }

            // The Dates, Duration and Work blocks each write two lines with two label/value pairs
            // per line, followed by two blank lines.
            sw.WriteLine("Dates");
            strRow = "Project Start Date: " + sDateStartDate;
            var secondRow = "Project Finish Date: " + sDateFinishDate;
            sw.WriteLine(strRow + s + secondRow + s);
            strRow = "Project Actual Start: " + sDateActualStart;
            secondRow = "Project Deadline: " + sDateDeadline;
            sw.WriteLine(strRow + s + secondRow + s);
            sw.WriteLine("");
            sw.WriteLine("");

            sw.WriteLine("Duration");
            strRow = "Project Duration: " + sDuration;
            secondRow = "Project Actual Duration: " + sDurActual;
            sw.WriteLine(strRow + s + secondRow + s);
            strRow = "Project % Complete: " + sDurPercentComplete;
            secondRow = "Project Remaining Duration: " + sDurRemaining;
            sw.WriteLine(strRow + s + secondRow + s);
            sw.WriteLine("");
            sw.WriteLine("");

            sw.WriteLine("Work");
            // Unlike the other pairs, the work labels are followed by a separator, so each work
            // value lands in a field of its own.
            strRow = "Project Work:" + s + sWork;
            secondRow = "Project Actual Work:" + s + sWorkActual;
            sw.WriteLine(strRow + s + secondRow + s);
            strRow = "Project % Work Complete: " + sWorkPercentageComplete;
            secondRow = "Project Remaining Work: " + sWorkRemaining;
            sw.WriteLine(strRow + s + secondRow + s);
            sw.WriteLine("");
            sw.WriteLine("");

            // A null list, which means the lookup failed, or an empty list leaves out the whole
            // Late Tasks block.
            List<ValdeTra.Mpp.Task> lateTasks  = GetLateTasks();
            if (lateTasks != null && lateTasks.Count > 0)
            {
                sw.WriteLine("Late Tasks");
                foreach (var task in lateTasks)
                {
                    var thRow = "ID:" + task.ID;
                    strRow = "Task Name: " + task.Name;
                    secondRow = "Start Date: " + task.Start.ToString();
                    string fourthRow = "Finish Date: " + task.Finish.ToString();
                    sw.WriteLine(thRow + s + strRow + s);
                    sw.WriteLine(secondRow + s + fourthRow + s);
                    // Writes "NA" when the deadline formats to an empty string.
                    thRow = "Deadline: " + s + (string.IsNullOrEmpty(task.Deadline.ToString()) ? "NA" : task.Deadline.ToString());
                    strRow = "Duration: " + s + task.Duration.ToString();
                    secondRow = "Work: " + task.Work.ToString();
                    fourthRow = "%Complete: " + task.PercentComplete.ToString();
                    sw.WriteLine(thRow + s + strRow + s);
                    sw.WriteLine(secondRow + s + fourthRow + s);
                    // After each task's own lines come the resources found by name, sorted by ID,
                    // at three lines each; tasks without matching resources get no Resources
                    // header.
                    var assignments = GetTaskResources(task);
                    if (assignments != null && assignments.Count > 0)
                    {
                        sw.WriteLine("Resources:");
                        foreach (ValdeTra.Mpp.Resource assignment in assignments)
                        {
                            thRow = "ID: " + s + assignment.ID;
                            strRow = "Name: " + s + assignment.Name;
                            sw.WriteLine(thRow + s + strRow + s);
                            thRow = "Units: " + assignment.AssignmentUnits.ToString();
                            strRow = "Work: " + assignment.Work.ToString();
                            sw.WriteLine(thRow + s + strRow + s);
                            thRow = "Start: " + assignment.Start.ToString();
                            strRow = "Finish: " + assignment.Finish.ToString();
                            sw.WriteLine(thRow + s + strRow + s);
                        }
                    }
                    sw.WriteLine("");
                }
                sw.WriteLine("");
            }
            sw.WriteLine("");

            // The Overbudget block is written only under the deadline-and-maximum-cost status
            // method; each task's maximum cost is read from the custom field that method names.
            if (mReportFile.ProjectTaskStatusMethod.IsDeadlineAndMaxCostAsTaskMethod)
            {
                List<ValdeTra.Mpp.Task> overbudgetTasks = GetOverbudgetTasks();
                if (overbudgetTasks != null && overbudgetTasks.Count > 0)
                {
                    sw.WriteLine("Overbudget Tasks");
                    foreach (var task in overbudgetTasks)
                    {
                        var thRow = "ID:" + task.ID;
                        strRow = "Task Name: " + task.Name;
                        secondRow = "Start Date: " + task.Start.ToString();
                        string fourthRow = "Finish Date: " + task.Finish.ToString();
                        sw.WriteLine(thRow + s + strRow + s);
                        sw.WriteLine(secondRow + s + fourthRow + s);
                        thRow = "Cost: " + s + task.Cost.ToString();
                        strRow = "Max Cost: " + MPPFields.GetTaskPropertyValue(mReportFile.ProjectTaskStatusMethod.MaxCostCustomFieldId, task).ToString();
                        secondRow = "Work: " + task.Work.ToString();
                        fourthRow = "%Complete: " + task.PercentComplete.ToString();
                        sw.WriteLine(thRow + s + strRow + s);
                        sw.WriteLine(secondRow + s + fourthRow + s);
                        var assignments = GetTaskResources(task);
                        if (assignments != null && assignments.Count > 0)
                        {
                            sw.WriteLine("Resources:");
                            foreach (ValdeTra.Mpp.Resource assignment in assignments)
                            {
                                thRow = "ID: " + s + assignment.ID;
                                strRow = "Name: " + s + assignment.Name;
                                sw.WriteLine(thRow + s + strRow + s);
                                thRow = "Units: " + assignment.AssignmentUnits.ToString();
                                strRow = "Work: " + assignment.Work.ToString();
                                sw.WriteLine(thRow + s + strRow + s);
                                thRow = "Start: " + assignment.Start.ToString();
                                strRow = "Finish: " + assignment.Finish.ToString();
                                sw.WriteLine(thRow + s + strRow + s);
                            }
                        }
                        sw.WriteLine("");
                    }
                }
                sw.WriteLine("");
            }

            // Disposing the writer flushes the remaining rows; the stream stays open because of
            // the leaveOpen argument.
            sw.Dispose();
        }
        #endregion CSV
        #region XML
        /// <summary>
        /// Gets a value indicating whether this instance can export XML.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can export XML; otherwise, <c>false</c>.
        /// </value>
        public override bool CanExportXML
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Builds the pagination on first access and reuses it until ResetPagesCounters disposes
        /// it; NumberOfPages, NumberOfRows and PrintPage all go through here.
        /// </summary>
        public ProjectStatusReportPrintComputations Computations
        {
            get
            {
                if (_computations == null)
                {
                    // Zoom defaults to 100 on both axes; with Adjust scaling, the one AdjustTo
                    // percentage is used for both, e.g. AdjustTo 80 gives (80, 80).
                    Point ptAdjustTo=new Point(100,100);
                    if (PageSettings.Scaling == ScalingType.Adjust) ptAdjustTo = new Point(PageSettings.AdjustTo, PageSettings.AdjustTo);
                    if (PageSettings.GetPrinterSettings() != null)
                        AvailablePageSize = PrintEngine.GetUsefulAreaOfThePage(PageSettings.GetPrinterSettings().DefaultPageSettings).Size;
                    // PrintStart receives the available size by reference and may change it before
                    // the computations are built with it.
                    PageSettings.PrintStart(ref AvailablePageSize);
                    _computations = new ProjectStatusReportPrintComputations(this, ptAdjustTo, PageSettings, AvailablePageSize);
                    _computations.Compute(this, mReportFile);
                }
                return _computations;
            }
        }


        #endregion XML
        #endregion

        #region IPrintable Members
        /// <summary>
        /// Discards the cached pagination first, so the next Computations access recomputes it for
        /// the printable area given here.
        /// </summary>
        public void PrintStart(RectangleF UsefullPageSize)
        {
            ResetPagesCounters();

            AvailablePageSize = UsefullPageSize.Size;

            PageSettings.PrintStart(ref AvailablePageSize);
            PageSettings.ReportName = this.Name;		
        }

        public void PrintEnd()
        {
            ResetPagesCounters();
        }
        /// <summary>
        /// These members force the pagination to be computed if it is not cached yet.
        /// </summary>
        public int NumberOfColumns { get { return Computations.NumberOfColumns; } }
        public bool HasDataToPrint { get { return (Computations.NumberOfRows > 0); } }
        public int NumberOfRows { get { return Computations.NumberOfRows; } }
        /// <summary>
        /// Disposes and clears the cached computations; PrintStart, PrintEnd and any later access
        /// depend on the null check to rebuild them.
        /// </summary>
        public void ResetPagesCounters()
        {
            if (_computations != null)
            {
                _computations.Dispose();
                _computations = null;
            }
        }
        #endregion

        #region helper methods
        /// <summary>
        /// The interface name is always null; the report name is kept in the base Name and in the
        /// page settings.
        /// </summary>
        string IPrintable.Name
        {
            get
            {
                return null;
            }
        }

        public bool PrintBlankPages
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Draws page index. Every call lays out the entire report from row 0 with the running
        /// counter relativeIndex. Helpers receive index as pageNum and the counter as indexInPage,
        /// and through ComputeYCord they draw only rows whose counter falls on this page. All pages
        /// therefore must step the counter the same way, or rows would shift between pages.
        /// </summary>
        public void PrintPage(PrintPageEventArgs e, int index)
        {
            int indexInPage = index;
            // Provisional margin: 10 on iOS, 30 elsewhere; it is replaced with the page's margin X
            // before the task tables are drawn.
            margin = iosPlatform ? 10 : 30;

            PageSettings.PrintPage(ref e, this, index);

            // Use the boundaries computed
            PageInfoSimpleReport pageInfo = (PageInfoSimpleReport)Computations.PagesInfo[index];
            Graphics g = e.Graphics;


            // Zoom is stored as percentages, and 100 means no scaling.
            int yPos = pageInfo.Zoom.Y;
            int xPos = pageInfo.Zoom.X;

            var scaledMargin = e.MarginBounds.Location;

            StringFormat fMargin = new StringFormat(StringFormatFlags.LineLimit | StringFormatFlags.MeasureTrailingSpaces);
            // Row height is the measured height of a sample string that holds tall and descending
            // letters, plus 8 pixels of padding (5 on iOS).
            int rowHeight = (int)g.MeasureString("ifgpqyYjJxW", fHeaderFont, 1000, fMargin).Height + (iosPlatform ? 5 : 8);
            int rowHeightDetails = (int)g.MeasureString("ifgpqyYjJxW", fDetailsFont, 1000, fMargin).Height + (iosPlatform ? 5 : 8);

            if (fHeaderFont == null) fHeaderFont = new Font("Arial", iosPlatform ? 6.5f : 9);
            if (fDetailsFont == null) fDetailsFont = new Font("Arial", iosPlatform ? 5.5f : 8);
            Font newFontHeader = fHeaderFont;
            Font newFontDetails = fDetailsFont;

            // Header slot height scaled by zoom, e.g. a 22-pixel row at 80% gives 17.
            var heightHeader = (rowHeight * yPos) / 100;
            var wDisplay = (int)AvailablePageSize.Width;
            var numRows = Computations.NumberOfRowsInPages;

            // When zoomed, the fonts shrink. The candidate size starts at the font size times 2
            // for zoom above 100, or times 1 otherwise, and drops by 0.5 each round. A new font is
            // built while the current font's sample text is still at least the slot height tall
            // and the size is above 2.
            if (yPos != 100)
            {
                // Scale to height
                var upperBoundZoom = yPos > 100 ? 2 : 1;
                float scaleHeader = upperBoundZoom * newFontHeader.Size;

                while (scaleHeader > 2 && g.MeasureString("Duration", fHeaderFont).Height >= heightHeader)
                {
                    fHeaderFont = new Font(newFontHeader.Name, scaleHeader, newFontHeader.Style);
                    scaleHeader -= 0.5f;
                }

                float scaleDetails = upperBoundZoom * newFontDetails.Size; ;
                var heightDetails = (rowHeightDetails * yPos) / 100;

                // The detail font is tested against the project duration text rather than a fixed
                // sample.
                while (scaleDetails > 2 && g.MeasureString(sDuration, fDetailsFont).Height >= heightDetails)
                {
                    fDetailsFont = new Font(newFontDetails.Name, scaleDetails, newFontDetails.Style);
                    scaleDetails -= 0.5f;
                }
            }

            int relativeIndex = 0;

            // The goals block uses a heading row, a rule line, one or two rows per goal, then one
            // blank row.
            List<ProjectGoalModel> goals = mReportFile.ProjectGoalsList.GetViewModel().ProjectGoalsList;
            if (goals != null && goals.Count > 0)
            {
                DrawARow(g, (int)scaledMargin.X, wDisplay * xPos / 100, heightHeader, lang.ValueForKey("kProject_Goals"), "", "", "", fHeaderFont, indexInPage, relativeIndex++);
                DrawLine(g, (int)scaledMargin.X, indexInPage, relativeIndex);
                foreach (var goal in goals)
                {
                    var status = GetGoalStatusMessage(goal);
                    // Goals whose status text is empty, such as those whose task is not found,
                    // take no row at all.
                    if (!string.IsNullOrEmpty(status))
                    {
                        var goalName = goal.GoalName + ": ";
                        var message = goalName + status;
                        // A message narrower than the display width plus 20 fits on one row with
                        // the goal name in front; a wider one is split over two rows, so the
                        // counter advances by 2.
                        if ((int)g.MeasureString(message, fDetailsFont).Width < wDisplay + 20)
                        {
                            DrawAGoal(g, (int)scaledMargin.X, (wDisplay * xPos / 100f), heightHeader, fDetailsFont, goalName, status, goal.Status, indexInPage, relativeIndex);
                            relativeIndex++;
                        }
                        else
                        {

                            DrawMultiRowGoal(g, (int)scaledMargin.X, (wDisplay * xPos / 100f), heightHeader, fDetailsFont, message, goal.Status, indexInPage, relativeIndex);
                            relativeIndex+=2;
                        }
                    }
                }
                relativeIndex++;
            }
            if (relativeIndex % numRows > numRows)
            {
                for (; (relativeIndex % numRows) != 0; relativeIndex++)
                {
                }
            }

            // Dates block: a heading row and rule line, then two detail rows with two label/value
            // pairs each, then one blank row; the Duration and Work blocks below follow the same
            // pattern.
            DrawARow(g, (int)scaledMargin.X, wDisplay * xPos / 100f, heightHeader, lang.HPVDictionary["kReports_Summary_Dates"].ToString(), "", "", "", fHeaderFont, indexInPage, relativeIndex++);
            DrawLine(g, (int)scaledMargin.X, indexInPage, relativeIndex);
            // Inside a detail row, the first value is right-aligned just before the middle of the
            // row and the second value is right-aligned at the row's end.
            DrawARow(g, (int)scaledMargin.X, wDisplay * xPos / 100f, heightHeader, lang.HPVDictionary["kReports_Status_StartDate"].ToString(), sDateStartDate, lang.HPVDictionary["kReports_Status_FinishDate"].ToString(), sDateFinishDate, fDetailsFont, indexInPage, relativeIndex++);
            DrawARow(g, (int)scaledMargin.X, wDisplay * xPos / 100f, heightHeader, lang.HPVDictionary["kReports_Status_ActualStart"].ToString(), sDateActualStart, lang.HPVDictionary["kReports_Status_Deadline"].ToString(), sDateDeadline, fDetailsFont, indexInPage, relativeIndex++);
            relativeIndex++;

            if (relativeIndex % numRows > numRows)
            {
                for (; (relativeIndex % numRows) != 0; relativeIndex++)
                {
                }
            }

            DrawARow(g, (int)scaledMargin.X, wDisplay * xPos / 100, heightHeader, lang.HPVDictionary["kReports_Summary_Duration"].ToString(), "", "", "", fHeaderFont, indexInPage, relativeIndex++);
            DrawLine(g, (int)scaledMargin.X, indexInPage, relativeIndex);
            DrawARow(g, (int)scaledMargin.X, wDisplay * xPos / 100, heightHeader, lang.HPVDictionary["kReports_Status_Duration"].ToString(), sDuration, lang.HPVDictionary["kReports_Status_ActualDuration"].ToString(), sDurActual, fDetailsFont, indexInPage, relativeIndex++);
            DrawARow(g, (int)scaledMargin.X, wDisplay * xPos / 100, heightHeader, lang.HPVDictionary["kReports_Status_PercentComplete"].ToString(), sDurPercentComplete, lang.HPVDictionary["kReports_Status_RemainingDuration"].ToString(), sDurRemaining, fDetailsFont, indexInPage, relativeIndex++);
            relativeIndex++;

            if (relativeIndex % numRows > numRows)
            {
                for (; (relativeIndex % numRows) != 0; relativeIndex++)
                {
                }
            }

            DrawARow(g, (int)scaledMargin.X, wDisplay * xPos / 100, heightHeader, lang.HPVDictionary["kReports_Summary_Work"].ToString(), "", "", "", fHeaderFont, indexInPage, relativeIndex++);
            DrawLine(g, (int)scaledMargin.X, indexInPage, relativeIndex);
            DrawARow(g, (int)scaledMargin.X, wDisplay * xPos / 100, heightHeader, lang.HPVDictionary["kReports_Status_Work"].ToString(), sWork, lang.HPVDictionary["kReports_Status_ActualWork"].ToString(), sWorkActual, fDetailsFont, indexInPage, relativeIndex++);
            DrawARow(g, (int)scaledMargin.X, wDisplay * xPos / 100, heightHeader, lang.HPVDictionary["kReports_Status_Percent_WorkComplete"].ToString(), sWorkPercentageComplete, lang.HPVDictionary["kReports_Status_RemainingWork"].ToString(), sWorkRemaining, fDetailsFont, indexInPage, relativeIndex++);
            relativeIndex++;

            #region Overbudget/Late tasks
            // The task tables use fixed font sizes that do not follow the zoom shrinking applied
            // above.
            var newFontHeaderResource = new Font("Arial", iosPlatform ? 6.5f : 9, FontStyle.Bold);
            var newFontResource = new Font("Arial", iosPlatform ? 5f : 7.75f);
            var newFontHeaderSubheaderResource = new Font("Arial", iosPlatform ? 5f : 7.4f, FontStyle.Bold);
            var newFontHeaderSubheaderItalicResource = new Font("Arial", iosPlatform ? 4.5f : 7f, FontStyle.Italic);

            // Indent applied to the task tables, and also subtracted from the right end of their
            // rule lines.
            var padding = iosPlatform ? 10 : 30;
            List<ValdeTra.Mpp.Task> lateTasks = GetLateTasks();

            // Orientation and paper name come from the printer's default page settings when they
            // exist. Otherwise the orientation comes from the event's paper and the name is set to
            // "iso-a4", which the lookup table maps to A4.
            if (PageSettings.GetPrinterSettings() != null)
            {
                var settings = PageSettings.GetPrinterSettings().DefaultPageSettings;
                landscape = settings.PaperSize.Width > settings.PaperSize.Height;
                paperKind = settings.PaperSize.Kind;
                paperKindString = settings.PaperSize.PaperName;
            }
            else
            {
                landscape = e.PageSettings.PaperSize.Width > e.PageSettings.PaperSize.Height ? true : false;
                paperKind = PaperKind.A4;
                paperKindString = "iso-a4";
            }
            //Margins that we have set manually... This might be different.
            margin = (int)e.MarginBounds.Location.X;

            // The Late Tasks block starts one row down, with a heading row and a rule line before
            // the table.
            if (lateTasks != null && lateTasks.Count > 0)
            {
                relativeIndex++;
                DrawARow(g, (int)scaledMargin.X, wDisplay * xPos / 100, heightHeader, lang.ValueForKey("kFilter_Late_Tasks"), "", "", "", fHeaderFont, indexInPage, relativeIndex);
                relativeIndex++;
                DrawLine(g, (int)scaledMargin.X, indexInPage, relativeIndex);

                for (var i = 0; i < lateTasks.Count; i++)
                {
                    var task = lateTasks[i];
                    // The row count must come before DrawTaskRow, because this call also sets
                    // hasNameColumn.
                    var howManyRowsTaskOccupies = NumberOfRowsNeededForTaskItem(g, task);
                    // The first task also needs room for the table header, and it indents the
                    // table by padding; the indent stays for later tasks because scaledMargin is
                    // not reset.
                    if (i == 0)
                    {
                        scaledMargin.X += padding;
                        howManyRowsTaskOccupies += 1;
                    }
                    // Key 0 holds the header labels and key 1 this task's values, both chosen for
                    // the current paper and orientation.
                    Dictionary<int, string[]> columns = ColumnsDistributionDependingOnPagePaperSize(task, true);

                    bool isIndexZero = (i == 0);
                    int marginBottomIncrease = iosPlatform ? 6 : 3;
                    // Pages hold numRows plus 3 (plus 6 on iOS) row slots, matching the extra
                    // slots used when row indexes are turned into positions.
                    int marginBottom = numRows + marginBottomIncrease;
                    // The position within a page is the counter modulo numRows plus the extra
                    // slots, the same page size ComputeYCord uses. E.g. with numRows 20 off iOS
                    // there are 23 slots per page; counter 40 is slot 17, and a task needing 4
                    // rows gives 21 > 20, so a new header is needed.
                    bool needNewHeader = relativeIndex % marginBottom + howManyRowsTaskOccupies > numRows;

                    // A header is drawn for the first task, and also before any task that would
                    // pass the row limit or whose rows at detail height would exceed the page
                    // height. In the last two cases the counter first jumps to the next page's
                    // first slot, e.g. from 40 to 46.
                    if ((((relativeIndex % marginBottom) + howManyRowsTaskOccupies) * rowHeightDetails) > AvailablePageSize.Height || needNewHeader || isIndexZero)
                    {
                        if (!isIndexZero)
                        {
                            for (; (relativeIndex % marginBottom) != 0; relativeIndex++)
                            {
                            }
                        }

                        // Drawing the header row also records the column positions that the value
                        // rows below read back.
                        DrawTaskRow(g, (int)scaledMargin.X, heightHeader, lang.ValueForKey("TASK_ID"), columns[0], newFontHeaderResource, true, indexInPage, relativeIndex, true);
                        relativeIndex++;
                        DrawLine(g, (int)scaledMargin.X, indexInPage, relativeIndex, padding);
                    }

                    // Returns true when the task name wrapped onto a second line, and the resource
                    // block then starts one row lower.
                    bool additionalInfo = DrawTaskRow(g, (int)scaledMargin.X, heightHeader, task.ID.ToString(), columns[1], newFontResource, true, indexInPage, relativeIndex);
                    relativeIndex++;

                    // Draws the task's resources and returns the counter at which the next task
                    // starts.
                    relativeIndex = CommonResourceDraw(task, g, indexInPage, relativeIndex, (int)scaledMargin.X, heightHeader, additionalInfo, newFontHeaderSubheaderResource, newFontHeaderSubheaderItalicResource);   
                }
            }
            // The Overbudget block appears only under the deadline-and-maximum-cost status method,
            // matching the CSV export.
            if (mReportFile.ProjectTaskStatusMethod.IsDeadlineAndMaxCostAsTaskMethod)
            {
                scaledMargin.X -= padding;
                List<ValdeTra.Mpp.Task> overbudgetTasks = GetOverbudgetTasks();

                if (overbudgetTasks != null && overbudgetTasks.Count > 0)
                {
                    // Two rows of space separate this heading from the previous section.
                    relativeIndex += 2;
                    DrawARow(g, (int)scaledMargin.X, wDisplay * xPos / 100, heightHeader, (lang.ValueForKey("kOverbudget") + " " + lang.ValueForKey("kFRMPageSetup_Tasks")), "", "", "", fHeaderFont, indexInPage, relativeIndex);
                    relativeIndex++;
                    DrawLine(g, (int)scaledMargin.X, indexInPage, relativeIndex);

                    for (var i = 0; i < overbudgetTasks.Count; i++)
                    {
                        var task = overbudgetTasks[i];
                        var howManyRowsTaskOccupies = NumberOfRowsNeededForTaskItem(g, task);
                        if (i == 0)
                        {
                            scaledMargin.X += padding;
                            howManyRowsTaskOccupies += 1;
                        }
                        Dictionary<int, string[]> columns = ColumnsDistributionDependingOnPagePaperSize(task, false);

                        bool isIndexZero = (i == 0);
                        int marginBottomIncrease = iosPlatform ? 6 : 3;
                        int marginBottom = numRows + marginBottomIncrease;
                        bool needNewHeader = relativeIndex % marginBottom + howManyRowsTaskOccupies > numRows;

                        if ((((relativeIndex % marginBottom) + howManyRowsTaskOccupies) * rowHeightDetails) > AvailablePageSize.Height || needNewHeader || isIndexZero)
                        {
                            if (!isIndexZero)
                            {
                                for (; (relativeIndex % marginBottom) != 0; relativeIndex++)
                                {
                                }
                            }

                            // Passing false for late changes the spacing of the trailing header
                            // columns in DrawTaskRow.
                            DrawTaskRow(g, (int)scaledMargin.X, heightHeader, lang.ValueForKey("TASK_ID"), columns[0], newFontHeaderResource, false, indexInPage, relativeIndex, true);
                            relativeIndex++;
                            DrawLine(g, (int)scaledMargin.X, indexInPage, relativeIndex, padding);
                        }

                        bool additionalInfo = DrawTaskRow(g, (int)scaledMargin.X, heightHeader, task.ID.ToString(), columns[1], newFontResource, false, indexInPage, relativeIndex);
                        relativeIndex++;

                        relativeIndex = CommonResourceDraw(task, g, indexInPage, relativeIndex, (int)scaledMargin.X, heightHeader, additionalInfo, newFontHeaderSubheaderResource, newFontHeaderSubheaderItalicResource);
                    }
                }
            }
            #endregion
            #region closure
            // Put back fonts
            fHeaderFont = newFontHeader;
            // Restoring the original fonts makes the next page start shrinking again from the
            // unscaled sizes.
            fDetailsFont = newFontDetails;
            #endregion
        }

        /// <summary>
        /// Turns a running row counter into a y position on page pageNum, or 0 when that row
        /// belongs to another page. Each page has NumberOfRowsInPages plus 3 slots (plus 6 on iOS),
        /// and the body starts five rows down. E.g. with 20 rows off iOS there are 23 slots; row 47
        /// is slot 1 of page 2, which gives y = 6 × row height on that page and 0 on every other
        /// page.
        /// </summary>
        private int ComputeYCord(Graphics g, int indexPage, int pageNum, bool resourceFlag = false, bool rowAbove = false, bool header = false, bool multiLineTaskName = false)
        {
            // Row height follows the current detail font, so positions shrink with the zoomed font
            // in PrintPage.
            int rowHeightDetails = (int)g.MeasureString("ifgpqyYjJxW", fDetailsFont, 1000).Height + (iosPlatform ? 5 : 8);
            int numRows = Computations.NumberOfRowsInPages + (iosPlatform ? 6 : 3);
            int j = indexPage / numRows;
            int relativeIndexInPage = indexPage % numRows;
            // Every caller treats 0 as "not on this page" and draws nothing.
            if (pageNum != j) return 0;

            if (!resourceFlag) return (relativeIndexInPage + 5) * rowHeightDetails + (iosPlatform ? 20 : 0);
            // Resource header rows sit slightly above a plain row's position, a little higher
            // still after a wrapped task name, and 25 pixels lower on iOS.
            if (header) return (relativeIndexInPage + 5) * rowHeightDetails - (multiLineTaskName ? 10 : 6) + (iosPlatform ? 25 : 0);
            // Resource rows start one row above plain rows; a row that is not marked rowAbove adds
            // half a row, so two resources share two counter slots at half-row steps.
            return (relativeIndexInPage + 4) * rowHeightDetails + (rowAbove ? 0 : rowHeightDetails / 2) - (!multiLineTaskName ? 0 : 4) + (iosPlatform ? 20 : 0);
        }

        /// <summary>
        /// Draws a task's resource header and resource rows and returns the updated row counter.
        /// For a task at row r and n resources, the header sits on r+1, resources start on r+2 and
        /// advance half a row each, and the result is r+2+n/2 with integer division. E.g. 3
        /// resources return r+3, which is where the next task is drawn. Without resources the
        /// counter comes back unchanged apart from the wrap step.
        /// </summary>
        private int CommonResourceDraw(ValdeTra.Mpp.Task t, Graphics g, int pageNum, int indexInPage, int x, int height, bool multiLineTaskName, Font newFontHeaderResource, Font newFontResource)
        {
            // A wrapped task name used up an extra row, so everything below moves down by one.
            if (multiLineTaskName) ++indexInPage;
            var resources = GetTaskResources(t);
            int j = 0, padding = 0;
            if (resources != null && resources.Count > 0)
            {
                // Header row with the units, work, start and finish labels plus the ID and
                // resource name labels; the counter advances past it.
                DrawResourceRow(g, x, height,
                    new[] { lang.ValueForKey("kReports_Simple_Units"), 
                        lang.ValueForKey("TASK_WORK"), 
                        lang.ValueForKey("TASK_START"), 
                        lang.ValueForKey("TASK_FINISH") }, 
                        lang.ValueForKey("TASK_ID"), 
                        lang.ValueForKey("kResourceFieldColumn_ResourceName"), 
                        newFontHeaderResource, pageNum, indexInPage++, true, true, multiLineTaskName);

                foreach (ValdeTra.Mpp.Resource assignment in resources)
                {
                    j++;
                    // Even-numbered resources move to the next counter slot and drop the half-row
                    // offset, so resources alternate between half and whole positions.
                    var rowAbove = j % 2 == 0;
                    if (rowAbove) ++indexInPage;
                    padding =
                        DrawResourceRow(g, x, height,
                            new[] 
                            { 
                                assignment.AssignmentUnits != null ? assignment.AssignmentUnits.ToString() : "-", 
                                assignment.Work.ToString(), 
                                assignment.Start.ToString(), 
                                assignment.Finish.ToString() }, 
                                assignment.ID.ToString(), 
                                assignment.Name, 
                                newFontResource, 
                                pageNum, 
                                indexInPage,
                                false,
                                rowAbove,
                                multiLineTaskName);

                    // A separator is drawn only after the first resource and only when that row
                    // was drawn on this page, which is when the returned X is positive. The line's
                    // right end is set by the returned X.
                    if (j == 1 && padding > 0)
                    {
                        DrawLine(g, x + 25, pageNum, indexInPage, (int)AvailablePageSize.Width - padding,true, multiLineTaskName);
                    }
                }
            }
            // The counter that the caller continues from for the next task.
            return indexInPage;
        }

        /// <summary>
        /// Returns header labels at key 0 and this task's values at key 1, with equal length and
        /// order. DrawTaskRow draws the first entry in the wide first slot, so on papers that drop
        /// the name, a date fills that slot. Late tasks show schedule fields and overbudget tasks
        /// show cost, maximum cost and percent complete, in the amount the paper's class allows.
        /// </summary>
        private Dictionary<int, string[]> ColumnsDistributionDependingOnPagePaperSize(ValdeTra.Mpp.Task t, bool forLateTask)
        {
            PaperKindEnum paperKindCurrent;
            Dictionary<int, string[]> columns = new Dictionary<int, string[]>();
            // iOS always gets the widest column set and skips the paper rules and their side
            // effects.
            if (iosPlatform)
            {
                if (forLateTask)
                {
                    columns.Add(0, new string[] {Cols[0],Cols[1],Cols[2],Cols[3],Cols[4],Cols[5],Cols[6]});
                    // Question marks are removed from the duration text before it is shown.
                    columns.Add(1, new string[] {t.Name, t.Start.ToString(), t.Finish.ToString(),t.Deadline.ToString(),t.Duration.ToString().Replace("?",""),t.Work.ToString(),t.PercentComplete.ToString()});
                }
                else
                {
                    columns.Add(0, new string[] {Cols[0],Cols[1],Cols[2],Cols[7],Cols[8],Cols[6]});
                    columns.Add(1, new string[] {t.Name, t.Start.ToString(), t.Finish.ToString(),t.Cost.ToString(),MPPFields.GetTaskPropertyValue(mReportFile.ProjectTaskStatusMethod.MaxCostCustomFieldId, t).ToString(),t.PercentComplete.ToString()});
                }
                return columns;
            }

            // An unknown paper name also sets the landscape field to true, which affects later
            // calls that read it.
            if (!PaperKindDictinary.ContainsKey(paperKindString))
            {
                landscape = true;
                paperKindCurrent = PaperKindEnum.Default;
            }
            else paperKindCurrent = PaperKindDictinary[paperKindString];

            // Landscape: the large classes and Default show everything, while A4, US Legal, the
            // B5-like classes, the envelopes and A5 show fewer columns in turn.
            if (landscape)
            {
                switch (paperKindCurrent)
                {
                    case PaperKindEnum.A3:
                    case PaperKindEnum.SuperBA3:
                    case PaperKindEnum.Tabloid:
                    case PaperKindEnum.TabloidOversize:
                    case PaperKindEnum.Default:
                        if (forLateTask)
                        {
                            columns.Add(0, new string[] { Cols[0], Cols[1], Cols[2], Cols[3], Cols[4], Cols[5], Cols[6] });
                            columns.Add(1, new string[] { t.Name, t.Start.ToString(), t.Finish.ToString(), t.Deadline.ToString(), t.Duration.ToString().Replace("?", ""), t.Work.ToString(), t.PercentComplete.ToString() });
                        }
                        else
                        {
                            columns.Add(0, new string[] { Cols[0], Cols[1], Cols[2], Cols[7], Cols[8], Cols[6] });
                            columns.Add(1, new string[] { t.Name, t.Start.ToString(), t.Finish.ToString(), t.Cost.ToString(), MPPFields.GetTaskPropertyValue(mReportFile.ProjectTaskStatusMethod.MaxCostCustomFieldId, t).ToString(), t.PercentComplete.ToString() });
                        }
                        break;
					
                    // Landscape A4 keeps the name but limits late tasks to start, finish and
                    // deadline, and overbudget tasks to cost, maximum cost and percent complete.
                    case PaperKindEnum.A4:
                        if (forLateTask)
                        {
                            columns.Add(0, new string[] { Cols[0], Cols[1], Cols[2], Cols[3] });
                            columns.Add(1, new string[] { t.Name, t.Start.ToString(), t.Finish.ToString(), t.Deadline.ToString() });
                        }
                        else
                        {
                            columns.Add(0, new string[] { Cols[0], Cols[7], Cols[8], Cols[6] });
                            columns.Add(1, new string[] { t.Name, t.Cost.ToString(), MPPFields.GetTaskPropertyValue(mReportFile.ProjectTaskStatusMethod.MaxCostCustomFieldId, t).ToString(), t.PercentComplete.ToString() });
                        }
                        break;
					
                    case PaperKindEnum.USLegal:
                        if (forLateTask)
                        {
                            columns.Add(0, new string[] { Cols[0], Cols[1], Cols[2], Cols[3], Cols[4], Cols[6] });
                            columns.Add(1, new string[] { t.Name, t.Start.ToString(), t.Finish.ToString(), t.Deadline.ToString(), t.Duration.ToString().Replace("?", ""), t.PercentComplete.ToString() });
                        }
                        else
                        {
                            columns.Add(0, new string[] { Cols[0], Cols[1], Cols[2], Cols[7], Cols[8], Cols[6] });
                            columns.Add(1, new string[] { t.Name, t.Start.ToString(), t.Finish.ToString(), t.Cost.ToString(),MPPFields.GetTaskPropertyValue(mReportFile.ProjectTaskStatusMethod.MaxCostCustomFieldId, t).ToString(), t.PercentComplete.ToString() });
                        }
                        break;
					
                    // These classes drop the name column, so the start date takes the first slot.
                    case PaperKindEnum.B5:
                    case PaperKindEnum.ROC16K:
                    case PaperKindEnum.USLetter:
                        if (forLateTask)
                        {
                            columns.Add(0, new string[] { Cols[1], Cols[2], Cols[3], Cols[4], Cols[6] });
                            columns.Add(1, new string[] { t.Start.ToString(), t.Finish.ToString(), t.Deadline.ToString(), t.Duration.ToString().Replace("?", ""), t.PercentComplete.ToString() });
                        }
                        else
                        {
                            columns.Add(0, new string[] { Cols[1], Cols[2], Cols[7], Cols[8], Cols[6] });
                            columns.Add(1, new string[] { t.Start.ToString(), t.Finish.ToString(), t.Cost.ToString(),MPPFields.GetTaskPropertyValue(mReportFile.ProjectTaskStatusMethod.MaxCostCustomFieldId, t).ToString(), t.PercentComplete.ToString() });
                        }
                        break;
					
                    // JIS B5 and the envelopes show four fields and leave out both name and
                    // percent complete.
                    case PaperKindEnum.JISB5:
                    case PaperKindEnum.Envelope10:
                    case PaperKindEnum.EnvelopeChoukei3:
                    case PaperKindEnum.EnvelopeDL:
                        if (forLateTask)
                        {
                            columns.Add(0, new string[] { Cols[1], Cols[2], Cols[3], Cols[6]});
                            columns.Add(1, new string[] { t.Start.ToString(), t.Finish.ToString(), t.Deadline.ToString(), t.PercentComplete.ToString()});
                        }
                        else
                        {
                            columns.Add(0, new string[] { Cols[1], Cols[2], Cols[7], Cols[8]});
                            columns.Add(1, new string[] { t.Start.ToString(), t.Finish.ToString(), t.Cost.ToString(),MPPFields.GetTaskPropertyValue(mReportFile.ProjectTaskStatusMethod.MaxCostCustomFieldId, t).ToString()});
                        }
                        break;
					
                    // A5 late tasks show only dates, while A5 overbudget tasks keep the name with
                    // cost and maximum cost.
                    case PaperKindEnum.A5:
                        if (forLateTask)
                        {
                            columns.Add(0, new string[] { Cols[1], Cols[2], Cols[3] });
                            columns.Add(1, new string[] { t.Start.ToString(), t.Finish.ToString(), t.Deadline.ToString() });
                        }
                        else
                        {
                            columns.Add(0, new string[] { Cols[0], Cols[7], Cols[8] });
                            columns.Add(1, new string[] { t.Name.ToString(), t.Cost.ToString(), 
                                MPPFields.GetTaskPropertyValue(mReportFile.ProjectTaskStatusMethod.MaxCostCustomFieldId, t).ToString()});
                        }
                        break;
					
                    default:
                        if (forLateTask)
                        {
                            columns.Add(0, new string[] { Cols[0], Cols[1], Cols[2], Cols[3], Cols[4], Cols[5], Cols[6] });
                            columns.Add(1, new string[] { t.Name, t.Start.ToString(), t.Finish.ToString(), t.Deadline.ToString(), t.Duration.ToString().Replace("?", ""), t.Work.ToString(), t.PercentComplete.ToString() });
                        }
                        else
                        {
                            columns.Add(0, new string[] { Cols[0], Cols[1], Cols[2], Cols[7], Cols[8], Cols[6] });
                            columns.Add(1, new string[] { t.Name, t.Start.ToString(), t.Finish.ToString(),t.Cost.ToString(), 
                                MPPFields.GetTaskPropertyValue(mReportFile.ProjectTaskStatusMethod.MaxCostCustomFieldId, t).ToString(), t.PercentComplete.ToString()});
                        }
                        break;
                }
            }
            else
            {
                // Portrait: fewer columns fit, so only A3, the tabloid sizes and Super B keep the
                // name, and narrow classes fall back to one or two fields.
                switch (paperKindCurrent)
                {
                    case PaperKindEnum.A3:
                        if (forLateTask)
                        {
                            columns.Add(0, new string[] { Cols[0], Cols[1], Cols[2], Cols[3] });
                            columns.Add(1, new string[] { t.Name, t.Start.ToString(), t.Finish.ToString(), t.Deadline.ToString() });
                        }
                        else
                        {
                            columns.Add(0, new string[] { Cols[0], Cols[7], Cols[8], Cols[6] });
                            columns.Add(1, new string[] { t.Name, t.Cost.ToString(), 
                                MPPFields.GetTaskPropertyValue(mReportFile.ProjectTaskStatusMethod.MaxCostCustomFieldId, t).ToString(), t.PercentComplete.ToString() });
                        }
                        break;
                    case PaperKindEnum.A4:
                        if (forLateTask)
                        {
                            columns.Add(0, new string[] { Cols[1], Cols[2], Cols[3] });
                            columns.Add(1, new string[] { t.Start.ToString(), t.Finish.ToString(), t.Deadline.ToString() });
                        }
                        else
                        {
                            columns.Add(0, new string[] { Cols[7], Cols[8], Cols[6] });
                            columns.Add(1, new string[] { t.Cost.ToString(), 
                                MPPFields.GetTaskPropertyValue(mReportFile.ProjectTaskStatusMethod.MaxCostCustomFieldId, t).ToString(), t.PercentComplete.ToString() });
                        }
                        break;
                    case PaperKindEnum.B5:
                    case PaperKindEnum.JISB5:
                    case PaperKindEnum.ROC16K:
                        if (forLateTask)
                        {
                            columns.Add(0, new string[] { Cols[2], Cols[3], Cols[6] });
                            columns.Add(1, new string[] { t.Finish.ToString(), t.Deadline.ToString(), t.PercentComplete.ToString() });
                        }
                        else
                        {
                            columns.Add(0, new string[] { Cols[7], Cols[8], Cols[6] });
                            columns.Add(1, new string[] { t.Cost.ToString(), 
                                MPPFields.GetTaskPropertyValue(mReportFile.ProjectTaskStatusMethod.MaxCostCustomFieldId, t).ToString(), t.PercentComplete.ToString() } );
                        }
                        break;
                    case PaperKindEnum.Tabloid:
                    case PaperKindEnum.TabloidOversize:
                        if (forLateTask)
                        {
                            columns.Add(0, new string[] { Cols[0],Cols[1], Cols[2], Cols[3] });
                            columns.Add(1, new string[] { t.Name,t.Start.ToString(), t.Finish.ToString(), t.Deadline.ToString()});
                        }
                        else
                        {
                            columns.Add(0, new string[] { Cols[0],Cols[7], Cols[8], Cols[6] });
                            columns.Add(1, new string[] { t.Name,t.Cost.ToString(), 
                                MPPFields.GetTaskPropertyValue(mReportFile.ProjectTaskStatusMethod.MaxCostCustomFieldId, t).ToString(), t.PercentComplete.ToString()});
                        }
                        break;
                    case PaperKindEnum.SuperBA3:
                        if (forLateTask)
                        {
                            columns.Add(0, new string[] { Cols[0], Cols[1], Cols[2], Cols[3], Cols[4], Cols[6]});
                            columns.Add(1, new string[] { t.Name,t.Start.ToString(), t.Finish.ToString(), t.Deadline.ToString(),t.Duration.ToString().Replace("?",""),t.PercentComplete.ToString()});
                        }
                        else
                        {
                            columns.Add(0, new string[] { Cols[0], Cols[1], Cols[2], Cols[7], Cols[8] , Cols[6] });
                            columns.Add(1, new string[] { t.Name,t.Start.ToString(), t.Finish.ToString(),t.Cost.ToString(), 
                                MPPFields.GetTaskPropertyValue(mReportFile.ProjectTaskStatusMethod.MaxCostCustomFieldId, t).ToString(),t.PercentComplete.ToString()});
                        }
                        break;
				
                    case PaperKindEnum.A5:
                        if (forLateTask)
                        {
                            columns.Add(0, new string[] { Cols[2], Cols[3] });
                            columns.Add(1, new string[] { t.Finish.ToString(), t.Deadline.ToString() });
                        }
                        else
                        {
                            columns.Add(0, new string[] { Cols[7], Cols[8] });
                            columns.Add(1, new string[] { t.Cost.ToString(),MPPFields.GetTaskPropertyValue(mReportFile.ProjectTaskStatusMethod.MaxCostCustomFieldId, t).ToString() });
                        }
                        break;
					
                    case PaperKindEnum.USLegal:
                    case PaperKindEnum.USLetter:
                        if (forLateTask)
                        {
                            columns.Add(0, new string[] { Cols[1], Cols[2], Cols[3] });
                            columns.Add(1, new string[] { t.Start.ToString(), t.Finish.ToString(), t.Deadline.ToString() });
                        }
                        else
                        {
                            columns.Add(0, new string[] { Cols[7], Cols[8], Cols[6]});
                            columns.Add(1, new string[] { t.Cost.ToString(),MPPFields.GetTaskPropertyValue(mReportFile.ProjectTaskStatusMethod.MaxCostCustomFieldId, t).ToString(),t.PercentComplete.ToString()});
                        }
                        break;
					
                    // Any remaining portrait class shows just the deadline for late tasks, or cost
                    // and maximum cost for overbudget tasks.
                    default:
                        if (forLateTask)
                        {
                            columns.Add(0, new string[] { Cols[3] });
                            columns.Add(1, new string[] { t.Deadline.ToString() });
                        }
                        else
                        {
                            columns.Add(0, new string[] { Cols[7], Cols[8] });
                            columns.Add(1, new string[] { t.Cost.ToString(),MPPFields.GetTaskPropertyValue(mReportFile.ProjectTaskStatusMethod.MaxCostCustomFieldId, t).ToString()});
                        }
                        break;
                }
            }
            return columns;
        }

        /// <summary>
        /// Estimates how many row slots a task uses: 1 for its own row, 1 more when its name wraps,
        /// and for resources Count % 2 + 1 more. E.g. 1 resource adds 2, 2 add 1 and 3 add 2. It
        /// also stores in hasNameColumn whether the current layout has a name column.
        /// </summary>
        public int NumberOfRowsNeededForTaskItem(Graphics g, ValdeTra.Mpp.Task t)
        {
            // An unknown paper name returns 1 without updating hasNameColumn, which keeps its
            // previous value (true at first).
            if (!PaperKindDictinary.ContainsKey(paperKindString)) return 1;
            PaperKindEnum paperKindCurrent = PaperKindDictinary[paperKindString];
            bool tasksNameIncluded = true;
            // These cases are the same paper classes that lead the late-task layout with the name
            // column in ColumnsDistributionDependingOnPagePaperSize.
            if (landscape)
            {
                switch (paperKindCurrent)
                {
                    case PaperKindEnum.A4:
                    case PaperKindEnum.A3:
                    case PaperKindEnum.SuperBA3:
                    case PaperKindEnum.Tabloid:
                    case PaperKindEnum.TabloidOversize:
                    case PaperKindEnum.USLegal:
                    case PaperKindEnum.Default:
                        tasksNameIncluded = true;
                        break;
                    default:
                        tasksNameIncluded = false;
                        break;
                }
            }
            else
            {
                switch (paperKindCurrent)
                {
                    case PaperKindEnum.A3:
                    case PaperKindEnum.SuperBA3:
                    case PaperKindEnum.Tabloid:
                    case PaperKindEnum.TabloidOversize:
                        tasksNameIncluded = true;
                        break;
                    default:
                        tasksNameIncluded = false;
                        break;
                }
            }

            var howManyLinesTaskOccupies = 1;
            hasNameColumn = tasksNameIncluded;
            if (tasksNameIncluded)
            {
                // Matches DrawTaskRow's 290-pixel first slot and its 15-pixel allowance, so a name
                // wider than 275 pixels counts as wrapping.
                const int widthTaskName = 290;
                var EIDString = !string.IsNullOrEmpty(t.Name) ? t.Name.Trim() : "";
                if ((int)g.MeasureString(EIDString, fDetailsFont).Width > widthTaskName - 15)
                    howManyLinesTaskOccupies++;
            }

            var assignments = GetTaskResources(t);
            if (assignments != null && assignments.Count > 0) howManyLinesTaskOccupies += assignments.Count % 2 + 1;

            return howManyLinesTaskOccupies;
        } 

        /// <summary>
        /// Returns all tasks whose status type is LATE, in file order; any failure returns null,
        /// and both outputs treat null like an empty list and leave the section out.
        /// </summary>
        public List<ValdeTra.Mpp.Task> GetLateTasks()
        {
            try
            {
                var lateTasks = new List<ValdeTra.Mpp.Task>();
                foreach (ValdeTra.Mpp.Task task in mReportFile.AllTasks)
                {
                    if (task.Status.StatusType == MPPStatusTypeEnum.LATE)
                    {
                        lateTasks.Add(task);
                    }
                }
                return lateTasks;
            }
            catch
            {
                // in case of errors return null
                // the Report will not include this section
                return null;
            }
        }

        /// <summary>
        /// Same as GetLateTasks but selects tasks whose budget status is OVER_BUDGET.
        /// </summary>
        public List<ValdeTra.Mpp.Task> GetOverbudgetTasks()
        {
            try
            {
                var overbudgetTasks = new List<ValdeTra.Mpp.Task>();
                foreach (ValdeTra.Mpp.Task task in mReportFile.AllTasks)
                {
                    if (task.Status.BudgetStatusType == MPPBudgetStatusTypeEnum.OVER_BUDGET)
                    {
                        overbudgetTasks.Add(task);
                    }
                }
                return overbudgetTasks;
            }
            catch
            {
                // in case of errors return null
                // the Report will not include this section
                return null;
            }
        }


        /// <summary>
        /// Builds a localized goal status sentence from the goal's task, or returns an empty string
        /// when the task cannot be found or any step fails. Placeholders: %1 is the project word
        /// for unique ID 0 and the task word otherwise; %2 is the task name; %3 is the finish date
        /// or the cost in the current culture's currency; %4 is the deadline in the file's default
        /// date format or the goal cost in the file's currency format.
        /// </summary>
        public string GetGoalStatusMessage(ProjectGoalModel goal)
        {
            try
            {
                var task = (ValdeTra.Mpp.Task)mReportFile.AllTasks.First(t => ((ValdeTra.Mpp.Task)t).UniqueID == goal.TaskUniqueId);
                if (task != null)
                {
                    // The goal's Status picks between the on-schedule and late templates for
                    // deadline goals, and between the on-budget and over-budget templates for cost
                    // goals.
                    if(goal.Criteria.Equals(ProjectGoalCriteriaType.ByDeadline))
                    return mReportFile.Lang.ValueForKey(goal.Status ? "kReports_Task_OnSchedule_Message" : "kReports_Task_Late_Message")
                        .Replace("%1", mReportFile.Lang.ValueForKey(task.UniqueID == 0 ? "TASK_PROJECT" : "kTask"))
                        .Replace("%2", task.Name)
                        .Replace("%3", task.Finish.ToString())
                        .Replace("%4", new MPPDate(mReportFile, goal.DeadlineCriteriaValue.ToString()).ToString(mReportFile.OptionsViewDate.Default));
                    else
                        return mReportFile.Lang.ValueForKey(goal.Status ? "kReports_Task_On_Budget_Message" : "kReports_Task_OverBudget_Message")
                        .Replace("%1", mReportFile.Lang.ValueForKey(task.UniqueID == 0 ? "TASK_PROJECT" : "kTask"))
                        .Replace("%2", task.Name)
                        .Replace("%3", task.Cost.Cost.ToString("C", CultureParser.CultureInfo.CurrentCulture))
                        .Replace("%4", goal.CostCriteriaValue.ToString("C", (CultureParser.NumberFormatInfo)mReportFile.CurrencyFormat.Clone()));
                }
            }
            catch
            {
            }
            return string.Empty;
        }
        
        /// <summary>
        /// Resolves the task's resource names to resources by exact name match, skips names with no
        /// match, and sorts the rest by ID. Returns null if anything fails, and callers skip the
        /// resource block on null.
        /// </summary>
        public List<ValdeTra.Mpp.Resource> GetTaskResources(ValdeTra.Mpp.Task t)
        {
            try
            {
                var assignments = new List<ValdeTra.Mpp.Resource>();
                foreach (string rName in t.ResourceNames.GetList().ToList())
                {
                    // A resource name that appears twice in the task's list adds the same resource
                    // twice.
                    var r = (ValdeTra.Mpp.Resource)mReportFile.AllResources.Find(res => ((ValdeTra.Mpp.Resource)res).Name.Equals(rName));
                    if (r != null)
                        assignments.Add(r);
                }
                if (assignments.Count > 0)
                {
                    assignments = assignments.OrderBy(o => o.ID).ToList();
                }

                return assignments;
            }
            catch { return null; }   // should never occur
        }

        #endregion

        #region drawing routines

        /// <summary>
        /// Draws a horizontal rule under the row at counter indexInPage when that row is on page
        /// pageNum. The line starts at x and ends at x plus the available width minus padding.
        /// </summary>
        private void DrawLine(Graphics g, int x, int pageNum, int indexInPage, int padding = 0, bool resourceFlag = false, bool multiLineTaskName = false)
        {
            var width = (int)AvailablePageSize.Width;
            var yCord = ComputeYCord(g, indexInPage, pageNum, false, false, false, multiLineTaskName);
            if (yCord == 0) return;
            yCord += iosPlatform ? 0 : 3;
            if (multiLineTaskName) yCord -= 4;
            // Resource separators sit higher than table rules, and on iOS they end 30 pixels
            // earlier.
            if (resourceFlag)
            {
                yCord -= iosPlatform ? 5 : 10;
                if (iosPlatform) padding += 30;
            }
            g.DrawLine(Pens.Black, x, yCord, x + width - padding, yCord);
        }
        
        /// <summary>
        /// Decides whether resource rows leave out the resource name for the current paper and
        /// orientation; portrait small papers also set StartAndFinishResourceDoesNotFit. Always
        /// returns false on iOS.
        /// </summary>
        public bool ShouldHideResourceName()
        {
            bool shouldHide = false;
            // Returns before resetting the flag, so on iOS StartAndFinishResourceDoesNotFit keeps
            // its value (false unless set earlier).
            if (iosPlatform) return shouldHide;
            StartAndFinishResourceDoesNotFit = false;
            PaperKindEnum paperKindCurrent;
            // An unknown paper name is treated as Default in landscape and also changes the
            // landscape field.
            if (!PaperKindDictinary.ContainsKey(paperKindString))
            {
                landscape = true;
                paperKindCurrent = PaperKindEnum.Default;
            }
            else
                paperKindCurrent = PaperKindDictinary[paperKindString];

            if (landscape)
            {
                switch (paperKindCurrent)
                {
                    case PaperKindEnum.A5:
                    case PaperKindEnum.B5:
                    case PaperKindEnum.JISB5:
                    case PaperKindEnum.Envelope10:
                    case PaperKindEnum.EnvelopeChoukei3:
                    case PaperKindEnum.EnvelopeDL:
                    case PaperKindEnum.ROC16K:
                        shouldHide = true;
                        break;
                    default:
                        shouldHide = false;
                        break;
                }
            }
            else
            {
                switch (paperKindCurrent)
                {
                    case PaperKindEnum.A4:
                    case PaperKindEnum.JISB5:
                    case PaperKindEnum.ROC16K:
                    case PaperKindEnum.USLegal:
                    case PaperKindEnum.USLetter:
                        shouldHide = true;
                        break;
                    case PaperKindEnum.A5:
                    case PaperKindEnum.B5:
                    case PaperKindEnum.Envelope10:
                    case PaperKindEnum.EnvelopeChoukei3:
                    case PaperKindEnum.EnvelopeDL:
                        // These papers are too narrow for start and finish as well, so
                        // DrawResourceRow skips both columns.
                        StartAndFinishResourceDoesNotFit = true;
                        shouldHide = true;
                        break;
                    default:
                        shouldHide = false;
                        break;
                }
            }
            return shouldHide;
        }

        /// <summary>
        /// Draws one resource row or its header and returns an X that CommonResourceDraw uses to
        /// size the separator. Off iOS, with names shown and x passed in: ID at x+23, name at x+55,
        /// units at x+290 (x+275 in the header), work at x+345, start at x+430, finish at x+572.
        /// The result is 0 when the row is on another page.
        /// </summary>
        private int DrawResourceRow(Graphics g, int x, int height,
            string[] cols,
            string colID,
            string colTaskName,
            Font F,
            int pageNum, int indexInPage, bool header=false, bool rowAbove= false, bool multiLineTaskName = false)
        {
            var yCord = ComputeYCord(g, indexInPage, pageNum, true, rowAbove, header, multiLineTaskName);
            if (yCord == 0) return 0;
            x += 10;
            StringFormat fNotes = new StringFormat();
            Color Col = Color.Black;
            var ridOfResourcesWidth = 15;
            // This call also sets StartAndFinishResourceDoesNotFit, which is read further down in
            // this method.
            bool shouldHideResources = ShouldHideResourceName();
            // The name slot is 250 pixels when the name is shown and 20 when it is hidden; on iOS
            // it is always 150.
            var taskResourcesWidth = shouldHideResources ? 20 : 250;
            if (iosPlatform)
            {
                taskResourcesWidth = 150;
                ridOfResourcesWidth = 18;
            }
            RectangleF r = new RectangleF(x + ridOfResourcesWidth - 2, yCord, ridOfResourcesWidth + 10, height);
            r.Y += 2; r.Width += 1; r.Height -= 4;
            if (r.Width > 3 && r.Height > 3 && colID.Length > 0)
            {
                //Skip if there is no text
                try
                {
                    g.DrawString(colID.Trim(), F, new SolidBrush(Col), r, fNotes, 0);
                }
                catch
                {
                }
            }
            
            r = new RectangleF(x + 45, yCord, taskResourcesWidth, height);
            r.Y += 2; r.Width += 1; r.Height -= 4;

            if (r.Width > 3 && r.Height > 3 && colTaskName.Length > 0)
            {
                //Skip if there is no text
                try
                {
                    if (!shouldHideResources)
                       g.DrawString(colTaskName, F, new SolidBrush(Col), r, fNotes, 0);
                }
                catch
                {
                }
            }

            // The first loop draws every column except the last two (units and work for a resource
            // row) at 70-pixel steps (35 on iOS). Value rows push units one ID width further
            // right, and work gets that extra width too.
            var gap = iosPlatform ? 35 : 70;
            for (int i = 0; i < cols.Length - 2; i++)
            {
                var xCord = x + (taskResourcesWidth) + ridOfResourcesWidth + (i * gap) + (((i == 0 && !header) ? ridOfResourcesWidth : 0));
                r = new RectangleF(xCord, yCord, gap + ((i == 1) ? ridOfResourcesWidth : 0), height);
                r.Y += 2; r.Height -= 4;

                if (r.Width > 3 && r.Height > 3 && cols[i].Length > 0)
                {
                    //Skip if there is no text
                    try
                    {
                        g.DrawString(cols[i].Trim(), F, new SolidBrush(Col), r, fNotes, 0);
                    }
                    catch
                    {
                    }
                }
            }

            // Start and finish start 85 pixels after the work column (40 on iOS) and are spaced
            // 142 pixels apart (70 on iOS), since the first of them has i - 2 = 0.
            if (!StartAndFinishResourceDoesNotFit)
            {
                int lenght = cols.Length;
                var taskNameWidth = iosPlatform ? 70 : 142;
                var startPos = (int)r.X + (iosPlatform ? 40 : 85);
                for (int i = cols.Length - 2; i < lenght; i++)
                {
                    r = new RectangleF((startPos + (i - 2) * taskNameWidth), yCord, taskNameWidth, height);
                    r.Y += 2; r.Width += 1; r.Height -= 4;

                    if (r.Width > 3 && r.Height > 3 && cols[i].Length > 0)
                    {
                        //Skip if there is no text
                        try
                        {
                            g.DrawString(cols[i].Trim(), F, new SolidBrush(Col), r, fNotes, 0);
                        }
                        catch
                        {
                        }
                    }
                }
                // Returns the X of the finish column, or, when start and finish were skipped, the
                // work column's X minus the margin.
                return (int)r.X;
            }
            return (int)r.X - margin;
        }

        /// <summary>
        /// Draws one task table row: the ID, the first entry of columns in a wrapping first slot,
        /// then the remaining entries. In a header row the remaining entries' positions are
        /// computed and stored in TaskFildCoordsDistribution by column index. Value rows reuse the
        /// stored {x, width}, so they expect a header with at least as many columns to have been
        /// drawn earlier. Returns true when the first entry wrapped onto a second line.
        /// </summary>
        private bool DrawTaskRow(Graphics g, int x, float Height,
         string colID,
         string[] columns,
         Font F, bool taskTypeLate,
            int pageNum, int indexInPage, bool header=false)
        {
            bool additionalInfo = false;
            // Shows nothing and returns false for rows on another page, and in that case a header
            // row stores no coordinates.
            var yCord = ComputeYCord(g, indexInPage, pageNum);
            if (yCord == 0) return false;
            yCord += 3;

            StringFormat fNotes = new StringFormat();
            Color Col = Color.Black;

            //Skip if there is no text
            var width = (int)g.MeasureString(colID, F).Width;
            if (iosPlatform) width += 3;
            RectangleF r = new RectangleF(x, yCord, width, 30);
            r.Y += 2; r.Width += 1; r.Height -= 4;

            if (r.Width > 3 && r.Height > 3 && colID.Length > 0)
            {
                try
                {
                    g.DrawString(colID.Trim(), F, new SolidBrush(Col), r, fNotes, 0);
                }
                catch
                {
                }
            }

            // The first slot is 290 pixels wide when the layout has a name column, and 120 pixels
            // when it has none or on iOS.
            var taskNameWidth = !hasNameColumn || iosPlatform ? 120 : 290;
            var temp = "";
            int index = 0;
            // Adds characters one by one until the text is wider than the slot minus 15 (4 on
            // iOS). index marks the overflowing character, which stays on the first line, and 0
            // means the whole entry fits.
            for (int i = 0; i < columns[0].Length; i++)
            {
                temp += columns[0][i];

                if ((int)g.MeasureString(temp, F).Width > taskNameWidth - (iosPlatform ? 4 : 15))
                {
                    index = i;
                    break;
                }
            }

            r = new RectangleF(x + width + 2, yCord, taskNameWidth, Height);
            r.Y += 2; r.Width += 1; r.Height -= 4;

            if (r.Width > 3 && r.Height > 3 && temp.Length > 0)
            {
                //Skip if there is no text
                try
                {
                    g.DrawString(temp, F, new SolidBrush(Col), r, fNotes, 0);
                }
                catch
                {
                }
            }

            // The rest of the entry, after the overflowing character, is drawn 20 pixels lower (12
            // on iOS), and the row is marked as wrapped.
            var renaming = "";
            if (index > 0)
            {
                for (int i = index + 1; i < columns[0].Length; i++)
                    renaming += columns[0][i];

                r = new RectangleF(x + width + 2, yCord + (iosPlatform ? 12 : 20), taskNameWidth, Height);
                r.Width += 1; r.Height -= 4;

                if (r.Width > 3 && r.Height > 3 && renaming.Length > 0)
                {
                    try
                    {
                        g.DrawString(renaming, F, new SolidBrush(Col), r, fNotes, 0);
                    }
                    catch
                    {
                    }
                }
                additionalInfo = true;
            }

            // Each header row starts a fresh set of column positions.
            if (header && TaskFildCoordsDistribution.Count > 0) TaskFildCoordsDistribution.Clear();

            // Drops the first entry, which was drawn in the first slot, leaving the columns placed
            // below.
            var cols = new string[columns.Length - 1];
            for (int i = 0; i < cols.Length; i++)
            {
                cols[i] = columns[i+1];
            }

            var diff = 0;
            int gap = iosPlatform ? 30 : 50;
            int preWidth = 0;
            // Splits the columns into leading ones, placed left to right, and trailing ones,
            // placed mostly from the right edge. E.g. 6 columns give 3 leading and 3 trailing,
            // exactly 3 columns are all leading, and 2 or fewer are all trailing.
            var amountOfLastColumnsToJazzUp = cols.Length > 3 ? cols.Length - 3 : 0;
            if (cols.Length <= 2) amountOfLastColumnsToJazzUp = cols.Length;
            
            for (int i = 0; i < cols.Length - amountOfLastColumnsToJazzUp; i++)
            {
                if (header)
                {
                    if (i == 0)
                    {
                        // The first leading column starts 10 pixels after the first slot, measured
                        // from the ID's x and not after the ID text.
                        x = x + taskNameWidth + 10;
                    }
                    else
                        x = x + preWidth - diff;

                    // The width is the label plus 50 pixels (30 on iOS) or the width of the
                    // project task's start date text, whichever is larger. Because diff subtracts
                    // 145 or 162 from that width, the next column always starts 145 pixels further
                    // right when the label won and 162 when the date won (60 and 65 on iOS).
                    var w = (int)g.MeasureString(cols[i], F).Width + (iosPlatform ? 30 : 50);
                    var baseW = (int)g.MeasureString(mReportFile.getTaskByUniqueID(0).Start.ToString(), F).Width;

                    if (w > baseW)
                    {
                        preWidth = w;
                        diff = w - (iosPlatform ? 60 : 145);
                    }
                    else
                    {
                        preWidth = baseW;
                        diff = baseW - (iosPlatform ? 65 : 162);
                    }
                    
                    // After the clear at the start of a header, each index is new, so the guard
                    // only matters if an index repeats within one header.
                    if (!TaskFildCoordsDistribution.ContainsKey(i))
                        TaskFildCoordsDistribution.Add(i, new[] { x, preWidth });
                    
                    // Only value rows read the stored rectangles; header labels use the rectangle
                    // computed just now.
                    r = new RectangleF(x, yCord, preWidth, Height);
                }
                else
                    r = new Rectangle(TaskFildCoordsDistribution[i][0], yCord, TaskFildCoordsDistribution[i][1], (int)Height);
                
                r.Y += 2; r.Height -= 4;
               
                if(r.Width > 3 && r.Height > 3 && cols[i].Length > 0)
                {
                    try
                    {
                        g.DrawString(cols[i].Trim(), F, new SolidBrush(Col), r, fNotes, 0);
                    }
                    catch
                    {
                    }
                }
            }

            for (int i = cols.Length - amountOfLastColumnsToJazzUp; i < cols.Length; i++)
            {
                var isLast = i == cols.Length - 1;
                if (header) // we want to handle the header row differently that the actual values
                {
                    var someWidth = (int)g.MeasureString(cols[0], F).Width - 5;
                    // The last two columns are right-aligned against the available width. The last
                    // starts at width minus its label plus 5, and the one before it sits a further
                    // label width of the last column plus 35 to the left.
                    if (i >= cols.Length - 2)
                    {
                        preWidth = (int)g.MeasureString(cols[i], F).Width + 5;
                        x = (int)(AvailablePageSize.Width - preWidth - (!isLast ? (int)g.MeasureString(cols[i + 1], F).Width + 35 : 0));
                        // Pushes the column right until it clears the previous column's stored x
                        // plus its label width; the count check keeps i - 1 from going below 0
                        // when every column is trailing.
                        if ((cols.Length != amountOfLastColumnsToJazzUp) && 
                            (x < TaskFildCoordsDistribution[i - 1][0] + (int)g.MeasureString(cols[i - 1], F).Width))
                        {
                            while (x < TaskFildCoordsDistribution[i - 1][0] + (int)g.MeasureString(cols[i - 1], F).Width)
                            {
                                x++;
                            }
                            preWidth = (int)AvailablePageSize.Width - x + (iosPlatform ? 30 : 65);
                        }
                        // Then pulls the column left until its right edge is no more than 65
                        // pixels (30 on iOS) past the available width. E.g. width 1000 and a label
                        // of 60: x = 935, preWidth = 65, which passes.
                        if (x + preWidth > (int)AvailablePageSize.Width + (iosPlatform ? 30 : 65))
                        {
                            while (x + preWidth > (int)AvailablePageSize.Width + (iosPlatform ? 30 : 65))
                            {
                                x--;
                            }
                        }
                        // The final width always reaches 65 pixels past the available width; in
                        // the example above it becomes 1000 - 935 + 65 = 130.
                        preWidth = (int)AvailablePageSize.Width - x + 65;
                    }
                    else
                    {
                        // Other trailing columns step from the previous column by preWidth - diff
                        // plus 5 for late tasks or 100 for overbudget tasks. A step above 90 (50
                        // on iOS) loses (step / 20) × 3 in integer math, e.g. a step of 150 loses
                        // 21 and becomes 129.
                        var xTemp = x;
                        x = x + preWidth - diff + (taskTypeLate ? 5 : 100);
                        if (x - xTemp > (iosPlatform ? 50 : 90))
                            x -= (((x - xTemp)/20)*3);
                        // Width is the first value column's label width minus 5, but at least 50
                        // pixels (30 on iOS).
                        preWidth = someWidth > gap ? someWidth : gap;
                    }
                    if (!TaskFildCoordsDistribution.ContainsKey(i))
                        TaskFildCoordsDistribution.Add(i, new int[] { x, preWidth });

                    r = new RectangleF(x, yCord, preWidth, Height);
                }
                else
                {
                    var centerWidth = 0;
                    if (isLast)
                    {
                        // The last value is shifted right by half its stored width minus 23 when
                        // there are at least 6 columns (late) or 5 (overbudget), e.g. a stored
                        // width of 130 gives an offset of 42.
                        if (cols.Length >= (taskTypeLate ? 6 : 5))
                            centerWidth = (int)TaskFildCoordsDistribution[i][1] / 2 - 23;
                    }
                    var measureW = TaskFildCoordsDistribution[i][1];
                    // Values wider than their stored slot get their text width plus 20, except in
                    // the last column.
                    if (TaskFildCoordsDistribution[i][1] < (int)g.MeasureString(cols[i], F).Width + 20 && !isLast)
                        measureW = (int)g.MeasureString(cols[i], F).Width + 20;
                    r = new Rectangle(TaskFildCoordsDistribution[i][0] + centerWidth, yCord, measureW, (int)Height);
                }
                r.Y += 2; r.Height -= 4;

                // On iOS, overbudget columns shift 25 pixels right and the last one 18 more; late
                // tasks shift only the last value column.
                if (iosPlatform)
                {
                    if (taskTypeLate)
                    {
                        if (isLast && (!header)) r.X += 25;
                    }
                    else
                    {
                        r.X += 25;
                        if (isLast) r.X += 18;
                    }
                }

                if (r.Width > 3 && r.Height > 3 && cols[i].Length > 0)
                {
                    try
                    {
                        g.DrawString(cols[i].Trim(), F, new SolidBrush(Col), r, fNotes, 0);
                    }
                    catch
                    {
                    }
                }
            }
            return additionalInfo;
        }

        /// <summary>
        /// Draws a goal that is too wide for one row. The message is cut where it first grows wider
        /// than Width plus 20; the part up to and including that character goes after the status
        /// icon, and the rest goes 16 pixels lower on the next row.
        /// </summary>
        private void DrawMultiRowGoal(Graphics g, int x, float Width, float Height,
            Font F, string message, bool status,
            int pageNum, int indexInPage)
        {
            var yCord = ComputeYCord(g, indexInPage, pageNum);
            if (yCord == 0) return;

            StringFormat fNotes = new StringFormat();
            Color Col = Color.Black;

            //Skip if there is no text
            var width = (int)Width + 20;
            var temp = "";
            int index = 0;
            for (int i = 0; i < message.Length; i++)
            {
                temp += message[i];

                // If no prefix gets too wide, index stays 0 and the second line gets everything
                // after the first character.
                if ((int)g.MeasureString(temp, F).Width > width)
                {
                    index = i;
                    break;
                }
            }

            var message2 = "";
            for (int i = index + 1; i < message.Length; i++)
                message2 += message[i];

            // The icon takes a 15-pixel slot at the row's left edge, and the text begins 22 pixels
            // in (15 on iOS).
            RectangleF r = new RectangleF(x, yCord, 15, Height);
            r.Y += 2; r.Width += 1; r.Height -= 4;

            try
            {
                DrawImage(g, r, status);
            }
            catch
            {
            }

            r = new RectangleF(x + (iosPlatform ? 15 : 22), yCord, (int)g.MeasureString(temp, F).Width, Height);
            r.Y += 2; r.Width += 1; r.Height -= 4;

            if (r.Width > 3 && r.Height > 3 && temp.Length > 0)
            {
                try
                {
                    g.DrawString(temp, F, new SolidBrush(Col), r, fNotes, 0);
                }
                catch
                {
                }
            }

            r = new RectangleF(x + 22, yCord, (int)g.MeasureString(message2, F).Width, Height);
            r.Y += 18; r.Width += 1; r.Height -= 4;

            if (r.Width > 3 && r.Height > 3 && message2.Length > 0)
            {
                try
                {
                    g.DrawString(message2, F, new SolidBrush(Col), r, fNotes, 0);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Draws the goal icon: image 1 for a met goal (true status) and image 0 otherwise. It is
        /// an 8-pixel square on iOS, or a 12-pixel square nudged 1 right and 3 down elsewhere.
        /// </summary>
        private void DrawImage(Graphics g, RectangleF r, bool status)
        {

            var width = 8;
            r.Y--;
            if (!iosPlatform)
            {
                r.X++;
                r.Y += 4;
                width += 4;
            }
            g.DrawImage(status ? RIndicators.goals.Images[1] : RIndicators.goals.Images[0], r.X, r.Y, width, width);
        }
        
        /// <summary>
        /// Draws a one-row goal: status icon, then the goal name, then the message starting right
        /// where the name's rectangle ends.
        /// </summary>
        private void DrawAGoal(Graphics g, int x, float Width, float Height,
            Font F, string goalName, string message, bool status,
            int pageNum, int indexInPage)
        {
            var yCord = ComputeYCord(g, indexInPage, pageNum);
            if (yCord == 0) return;

            StringFormat fNotes = new StringFormat();
            Color Col = Color.Black;

            RectangleF r = new RectangleF(x, yCord, 15, Height);
            r.Y += 2; r.Width += 1; r.Height -= 4;

            try
            {
                DrawImage(g, r, status);
            }
            catch
            {
            }

            r = new RectangleF(x + (iosPlatform ? 15 : 22), yCord, (int)g.MeasureString(goalName, F).Width, Height);
            r.Y += 2; r.Width += 1; r.Height -= 4;

            if (r.Width > 3 && r.Height > 3 && goalName.Length > 0)
            {
                try
                {
                    g.DrawString(goalName, F, new SolidBrush(Col), r, fNotes, 0);
                }
                catch
                {
                }
            }


            // The message starts at the right edge of the name rectangle, including its extra
            // pixel of width.
            var x0 = (int)(r.X + r.Width);
            var wMessage = (int)g.MeasureString(message, F).Width;
            r = new RectangleF(x0, yCord, wMessage + 20, Height);
            r.Y += 2; r.Width += 1; r.Height -= 4;
            if (r.Width > 3 && r.Height > 3 && message.Length > 0)
            {
                //Skip if there is no text
                try
                {
                    g.DrawString(message, F, new SolidBrush(Col), r, fNotes, 0);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Draws a summary row of up to four strings across Width. Col1 is left-aligned in the left
        /// half, Col2 is right-aligned ending 20 pixels before the middle, Col3 starts at the
        /// middle and Col4 is right-aligned at the end. E.g. x = 30 and Width = 700 give the middle
        /// at 380 and the right end at 730. Heading rows pass only Col1.
        /// </summary>
        private void DrawARow(Graphics g, int x, float Width, float Height,
            string Col1, string Col2, string Col3, string Col4, Font F, int pageNum, int indexInPage)
        {
            var yCord = ComputeYCord(g, indexInPage, pageNum);
            if (yCord == 0) return;

            StringFormat fNotes = new StringFormat();
            Color Col = Color.Black;

            RectangleF r = new RectangleF(x, yCord, Width / 2, Height);
            r.Y += 2; r.Width += 1; r.Height -= 4;

            if (r.Width > 3 && r.Height > 3 && Col1.Length > 0)
            {
                try
                {
                    g.DrawString(Col1.Trim(), F, new SolidBrush(Col), r, fNotes, 0);
                }
                catch
                {
                }
            }

            // The width of the value text decides its left edge, which makes it right-aligned; an
            // empty value gives zero width and is skipped.
            var lenght = (int)g.MeasureString(Col2, F).Width;
            r = new RectangleF((x + Width / 2) - lenght - 20, yCord, lenght, Height);
            r.Y += 2; r.Width += 1; r.Height -= 4;

            if (r.Width > 3 && r.Height > 3 && Col2.Length > 0)
            {
                //Skip if there is no text
                try
                {
                    g.DrawString(Col2.Trim(), F, new SolidBrush(Col), r, fNotes, 0);
                }
                catch
                {
                }
            }


            r = new RectangleF(x + Width / 2, yCord, Width / 2, Height);
            r.Y += 2; r.Width += 1; r.Height -= 4;

            if (r.Width > 3 && r.Height > 3 && Col3.Length > 0)
            {
                //Skip if there is no text
                try
                {
                    g.DrawString(Col3.Trim(), F, new SolidBrush(Col), r, fNotes, 0);
                }
                catch
                {
                }
            }

            lenght = (int)g.MeasureString(Col4, F).Width;
            r = new RectangleF(x + Width - lenght, yCord, lenght, Height);
            //Skip if there is no text
            r.Y += 2; r.Width += 1; r.Height -= 4;

            if (r.Width > 3 && r.Height > 3 && Col4.Length > 0)
            {
                try
                {
                    g.DrawString(Col4.Trim(), F, new SolidBrush(Col), r, fNotes, 0);
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// The report never marks a page as blank, and SetPageIsBlank below records nothing.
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
        /// Returns the printer's default page settings through the computed print settings, which
        /// forces pagination to be computed; without printer settings it returns null.
        /// </summary>
        AlveTra.PageSettings IPrintable.PageSettings
        {
            get
            {
                if (PageSettings.GetPrinterSettings() != null)
                    return Computations.m_AdvancedPrintSettings.GetPrinterSettings().DefaultPageSettings;
                return null;
            }
        }

        /// <summary>
        /// Reading the page count forces the pagination to be computed if it is not cached.
        /// </summary>
        public int NumberOfPages
        {
            get
            {
                return Computations.NumberOfPages;
            }
        }

        public override void ExportXML(string FileName)
        {
        }

        #endregion

        /// <summary>
        /// RTF export is reported as unavailable.
        /// </summary>
        public override bool CanExportRTF
        {
            get
            {
                return false;
            }
        }
        public override void ExportRTF(string FileName)
        {
        }
    }
}
