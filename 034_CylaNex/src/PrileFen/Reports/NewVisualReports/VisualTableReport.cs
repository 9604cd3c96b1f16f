/*
 * Turns a stored report definition from a project file into a table report that can be printed and
 * exported, optionally followed by charts. The first constructor maps the definition into an
 * rpDefinition, an rpDetails with every detail off and a three-key Sort. The rpDefinition carries
 * a column table sized from the file's data. Both constructors then share Init, which fixes the
 * page settings, an RTF header and footer, the grid, and the title, table and chart elements.
 * Pagination is built lazily by the Computations property on the first page, row or column query
 * and cached until ResetPagesCounters drops it, so PrintStart clears it before measuring for a new
 * page size. Export fills per-row predecessor, successor, assignment and note lists before calling
 * the base export, and ExportCSV writes the grid rows followed by whatever lists the rows hold.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

using ValdeTra.src.mpp;
using ValdeTra.Mpp;

using AlveTra;
using AlveTra.PseudoDrawing;
using CylaNex;


namespace PrileFen.Reports.NewVisualReports
{
    /// <summary>
    /// Report whose body is a grid of task or resource rows drawn through visual elements; the same
    /// instance serves printing through IPrintable and the export overrides below.
    /// </summary>
    public class VisualTableReport : ReportBase, IPrintable
    {
        
        /// <summary>
        /// Definition and Details are struct fields, so callers can set their members in place
        /// through the report; copying one into a local gives an independent value that no longer
        /// affects the report.
        /// </summary>
        public rpDefinition Definition = new rpDefinition();
        public rpDetails Details = new rpDetails();

        public VisualElements.LabelElement m_Title;
        /// <summary>
        /// Wraps mGrid and this report; in PrintPage it is the one element whose translation
        /// depends on the platform.
        /// </summary>
        public VisualElements.TableElement m_Grid;
        /// <summary>
        /// Stays false until the Computations getter first calls mGrid.Init; Init only constructs
        /// the grid, so binding it to the file and report happens lazily.
        /// </summary>
        bool m_GridInitialized;
        /// <summary>
        /// The stored report this instance was built from, set only by the first constructor; its
        /// Guid decides IsCustom.
        /// </summary>
        public readonly Report MppReportDefinition;
        public readonly bool IsCustom;
        /// <summary>
        /// One chart element per chart in the stored definition, created in Init; stays empty when
        /// no definition is given.
        /// </summary>
        public readonly List<VisualElements.ChartElement> m_Charts = new List<VisualElements.ChartElement>();

        /// <summary>
        /// Builds a report from a stored definition: its name, filter, hierarchy flag and fields go
        /// into an rpDefinition, and its sort keys go into a Sort. All detail options are turned
        /// off, and then Init runs.
        /// </summary>
        public VisualTableReport(MPPFile _file, AdvancedPrintSettings _APS, Report reportDef)
            : base(_file)
        {
            // ParentFile must be set before the initializers below, because CreateTableFromDef and
            // the filter fallback both read it.
            ParentFile = _file;
            MppReportDefinition = reportDef;
            // True only when the file's CustomReports list holds a report with the same Guid as
            // this definition.
            IsCustom = ParentFile.CustomReports.Any(r => r.Guid == this.MppReportDefinition.Guid);

            // The period always covers the entire project with a count of 1. A null or empty
            // FilterName falls back to the file language's text for the key kFilter_Active_Tasks.
            // Summary tasks show when the definition shows hierarchy.
            rpDefinition _Definition = new rpDefinition()
                                           {
                                               Name = reportDef.Name,
                                               Period = rpDurationEnum.rpdEntireProject,
                                               Count = 1,
                                               Table = CreateTableFromDef(reportDef),
                                               Filter = string.IsNullOrEmpty(reportDef.FilterName) ? ParentFile.Lang.ValueForKey("kFilter_Active_Tasks") : reportDef.FilterName,
                                               Highlight = false,
                                               ShowSummaryTasks = reportDef.ShowHierarchy,
                                               GrayBands = false
                                           };

            // Every detail section is off here, so CreateExportData adds no predecessor,
            // successor, assignment or note data for reports built this way unless Details is
            // changed afterwards.
            rpDetails _Details = new rpDetails()
                                     {
                                         TaskNotes = false,
                                         TaskObjects = false,
                                         TaskPredecessors = false,
                                         TaskSuccessors = false,
                                         AssignmentNotes = false,
                                         AssignmentsSchedule = false,
                                         AssignmentCost = false,
                                         AssignmentsWork = false,
                                         BorderAroundDetails = false,
                                         GridlinesBetweenDetails = false,
                                         ShowTotals = false
                                     };


            // The definition's three sort keys and their directions are copied one to one.
            ValdeTra.Mpp.Sort _Sort = new ValdeTra.Mpp.Sort()
                                                   {
                                                       Sort_Criteria_1 = reportDef.Sort_Criteria_1,
                                                       Sort_Criteria_1_Ascending = reportDef.Sort_Criteria_1_Ascending,
                                                       Sort_Criteria_2 = reportDef.Sort_Criteria_2,
                                                       Sort_Criteria_2_Ascending = reportDef.Sort_Criteria_2_Ascending,
                                                       Sort_Criteria_3 = reportDef.Sort_Criteria_3,
                                                       Sort_Criteria_3_Ascending = reportDef.Sort_Criteria_3_Ascending,
                                                       KeepOutlineStructure = false
                                                   };

            // Resource definitions give a resource report and all others a task report; the
            // definition is passed on so Init can create its charts.
            Init(_file, _APS, _Definition, _Details, _Sort, reportDef.IsResourceReport ? ClassType.clTypeResource : ClassType.clTypeTask, reportDef);
        }

        /// <summary>
        /// Shared setup for both constructors. reportDef may be null, in which case no chart
        /// elements are made.
        /// </summary>
        private void Init(MPPFile _file, AdvancedPrintSettings _APS, rpDefinition _Definition, rpDetails _Details, ValdeTra.Mpp.Sort _Sort, ClassType _ClassType, Report reportDef)
        {
            // Every instance gets the same report kind, a web destination and a simple one-level
            // image.
            ReportType = CylaNex.ReportTypesEnum.rtVisualTableReport;
            ReportDest = CylaNex.ReportDestinationEnum.rdWeb;
            ReportImg = CylaNex.ReportImageEnum.riSimpleOneLev;
            Name = _Definition.Name;
            ParentFile = _file;
            // Temporary view data that carries the header and footer into the page settings
            // created below.
            ViewData _tmpViewData = new ViewData();
            _tmpViewData.mFile = _APS.mFile;
            _tmpViewData.Header_RTF_Left = "";
            // Centered header in 8-point Arial (fs16 counts half-points). It holds placeholders
            // for the report name, as-of text and date on one line, then the project title and
            // manager on their own lines, then a blank line.
            _tmpViewData.Header_RTF_Center = @"{\rtf1\ansi\ansicpg1252\deff0\deflang1033{\fonttbl{\f0\fswiss\fprq2\fcharset0 Arial;}}{\*\generator Riched20 5.50.30.2002;}\viewkind4\uc1\pard\qc\f0\fs16 &[Report] &[AsOf] &[Date] \par &[Project Title] \par &[Manager] \par\par}";
            _tmpViewData.Header_RTF_Right = "";
            _tmpViewData.Footer_RTF_Left = "";
            // Centered footer in the same font holding only the page number placeholder.
            _tmpViewData.Footer_RTF_Center = @"{\rtf1\ansi\ansicpg1252\deff0\deflang1033{\fonttbl{\f0\fswiss\fprq2\fcharset0 Arial;}}{\*\generator Riched20 5.50.30.2002;}\viewkind4\uc1\pard\qc\f0\fs16 Page &[Page] \par}";
            _tmpViewData.Footer_RTF_Right = "";
            // PageSettings is built from the view data and named after the report; the view data
            // is linked back to it at the end of this block, so each refers to the other.
            this.PageSettings = new AdvancedPrintSettings(SettingType.Report, ScreenTypes.stNone, _tmpViewData);
            this.PageSettings.ReportName = this.Name;
            this.PageSettings.ViewName = this.Name;
            // Printed with a border on every page, print and preview buttons, and percentage
            // scaling, but no fit-into option and no timescale.
            this.PageSettings.HasBorder = true;
            this.PageSettings.HasTimescale = false;
            this.PageSettings.HasPrintButton = true;
            this.PageSettings.HasPrintPreviewButton = true;
            this.PageSettings.HasScaling = true;
            this.PageSettings.HasScalingFitInto = false;
            this.PageSettings.Borders = BordersType.EveryPage;
            _tmpViewData.AdvancedPrintSettings = this.PageSettings;

            Definition = _Definition;
            Details = _Details;
            Sort = _Sort;
            ReportClassType = _ClassType;

            // The grid is only constructed here; binding it to the file and filling it wait for
            // the Computations getter.
            mGrid = new RGridControl();
            // The grid's table is the definition's table, so in the first constructor its columns
            // are those CreateTableFromDef built.
            mTable = Definition.Table;

            m_Title = new VisualElements.LabelElement(Name);
            m_Grid = new VisualElements.TableElement(mGrid, this);

            // Initialize ChartElements
            if (reportDef != null)
            {
                foreach (var chrtDef in reportDef.Charts)
                {
                    m_Charts.Add(new VisualElements.ChartElement(ParentFile, chrtDef));
                }
            }

            CanBeCustomized = true;
        }

        // Params for current report
        #region Parameters

        public VisualTableReport(MPPFile _file, AdvancedPrintSettings _APS, rpDefinition _Definition, rpDetails _Details, ValdeTra.Mpp.Sort _Sort, ClassType _ClassType)
            : base(_file)
        {
            IsCustom = MppReportDefinition != null && _file.CustomReports.Any(r => r.Guid == this.MppReportDefinition.Guid);
            // No stored definition is passed, so a report built this way has no chart elements.
            Init(_file, _APS, _Definition, _Details, _Sort, _ClassType, null);
        }

        /// <summary>
        /// Value type holding the report's main settings; default(rpDefinition) has a null name,
        /// table and filter, a zero count and every flag false.
        /// </summary>
        public struct rpDefinition
        {
            #region fields

            private string mReportName;
            private rpDurationEnum mReportDuration;
            private int mCount;
            private ValdeTra.Mpp.Table mReportTable;
            private string mReportFilter;
            private bool mHilight;
            private bool mShowSummary;
            private bool mFilterSummary;
            private bool mShowProjectSummary;
            private bool mShowReportSummary;
            private bool mShowGrayBands;

            #endregion

            #region properties

            public string Name
            {
                get { return mReportName; }
                set { mReportName = value; }
            }

            public rpDurationEnum Period
            {
                get { return mReportDuration; }
                set { mReportDuration = value; }
            }

            public int Count
            {
                get { return mCount; }
                set { mCount = value; }
            }

            /// <summary>
            /// Init copies this reference into mTable, so assigning a different table here later
            /// does not change the table an initialized report uses.
            /// </summary>
            public ValdeTra.Mpp.Table Table
            {
                get { return mReportTable; }
                set { mReportTable = value; }
            }

            /// <summary>
            /// The first constructor never leaves this empty, thanks to its language-key fallback.
            /// </summary>
            public string Filter
            {
                get { return mReportFilter; }
                set { mReportFilter = value; }
            }

            public bool Highlight
            {
                get { return mHilight; }
                set { mHilight = value; }
            }

            /// <summary>
            /// The first constructor sets this from the stored definition's ShowHierarchy.
            /// </summary>
            public bool ShowSummaryTasks
            {
                get { return mShowSummary; }
                set { mShowSummary = value; }
            }

            public bool FilterSummaryTasks
            {
                get { return mFilterSummary; }
                set { mFilterSummary = value; }
            }

            public bool ShowProjectSummaryTask
            {
                get { return mShowProjectSummary; }
                set { mShowProjectSummary = value; }
            }

            public bool ShowReportSummary
            {
                get { return mShowReportSummary; }
                set { mShowReportSummary = value; }
            }

            public bool GrayBands
            {
                get { return mShowGrayBands; }
                set { mShowGrayBands = value; }
            }
            #endregion

        }

        /// <summary>
        /// Flags for per-row detail sections, all false by default. Of these, CreateExportData
        /// reads TaskPredecessors, TaskSuccessors, AssignmentsSchedule and TaskNotes.
        /// </summary>
        public struct rpDetails
        {
            #region fields

            private bool mTaskNotes;
            private bool mTaskObjects;
            private bool mTaskPredecessors;
            private bool mTaskSuccesors;
            private bool mAssignmentsNotes;
            private bool mAssignmentsSchedule;
            private bool mAssignmentCost;
            private bool mAssignmentsWork;
            private bool mBorderAroundDetails;
            private bool mGridlinesBetwDetails;
            private bool mShowTotals;

            #endregion

            #region properties

            public bool TaskNotes
            {
                get { return mTaskNotes; }
                set { mTaskNotes = value; }
            }

            public bool TaskObjects
            {
                get { return mTaskObjects; }
                set { mTaskObjects = value; }
            }

            public bool TaskPredecessors
            {
                get { return mTaskPredecessors; }
                set { mTaskPredecessors = value; }
            }

            public bool TaskSuccessors
            {
                get { return mTaskSuccesors; }
                set { mTaskSuccesors = value; }
            }

            public bool AssignmentNotes
            {
                get { return mAssignmentsNotes; }
                set { mAssignmentsNotes = value; }
            }

            public bool AssignmentsSchedule
            {
                get { return mAssignmentsSchedule; }
                set { mAssignmentsSchedule = value; }
            }

            public bool AssignmentCost
            {
                get { return mAssignmentCost; }
                set { mAssignmentCost = value; }
            }

            public bool AssignmentsWork
            {
                get { return mAssignmentsWork; }
                set { mAssignmentsWork = value; }
            }

            public bool BorderAroundDetails
            {
                get { return mBorderAroundDetails; }
                set { mBorderAroundDetails = value; }
            }

            public bool GridlinesBetweenDetails
            {
                get { return mGridlinesBetwDetails; }
                set { mGridlinesBetwDetails = value; }
            }

            public bool ShowTotals
            {
                get { return mShowTotals; }
                set { mShowTotals = value; }
            }

            #endregion
        }

        public class TableDefinition
        {
            public int[] Fields;
        }

        #endregion

        /// <summary>
        /// Cached pagination. Null means the next read of Computations rebuilds it, and
        /// ResetPagesCounters disposes and clears it.
        /// </summary>
        private VisualReportPrintComputations _computations = null;


        /// <summary>
        /// Creates the grid if it is missing and binds it to the file and report once. On a cache
        /// miss it refreshes the grid, picks the scale, lets PageSettings adjust AvailablePageSize
        /// and computes pages. Every count and page query in this class goes through here, so the
        /// first one does the work.
        /// </summary>
        public VisualReportPrintComputations Computations
        {
            get
            {
                if (this.mGrid == null)
                {
                    this.mGrid = new RGridControl();
                    this.mGrid.Init(this.ParentFile, this);
                }
                if (!m_GridInitialized)
                {
                    this.mGrid.Init(this.ParentFile, this);
                    m_GridInitialized = true;
                }
                if (_computations == null)
                {
                    this.mGrid.RefreshGrid();
                    // Scale is a percentage per axis: 100 by default, or AdjustTo on both axes
                    // under Adjust scaling, e.g. AdjustTo 80 gives (80, 80).
                    var reportScale = new Point(100, 100);
                    if (PageSettings.Scaling == ScalingType.Adjust)
                    {
                        reportScale = new Point(PageSettings.AdjustTo, PageSettings.AdjustTo);
                    }
                    // AvailablePageSize is passed by reference so the page settings can change it
                    // before the computations measure pages against it.
                    this.PageSettings.PrintStart(ref this.AvailablePageSize);
                    _computations = new VisualReportPrintComputations(this, reportScale, PageSettings, AvailablePageSize);
                    _computations.Compute();
                }
                return _computations;
            }

        }

        /// <summary>
        /// Reading this builds the pagination when none is cached.
        /// </summary>
        public int NumberOfColumns
        {
            get
            {
                return Computations.NumberOfColumns;

            }
        }

        /// <summary>
        /// False when the pagination finds zero rows.
        /// </summary>
        public bool HasDataToPrint
        {
            get { return Computations.NumberOfRows > 0; }
        }

        #region Pagination for print

        public int NumberOfRows
        {
            get
            {
                return Computations.NumberOfRows;
            }
        }

        /// <summary>
        /// Discards cached pagination so the next Computations read rebuilds it; nothing happens
        /// when none is cached.
        /// </summary>
        public void ResetPagesCounters()
        {
            if (_computations != null)
            {
                _computations.Dispose();
                _computations = null;
                mGrid.NeedsRefresh = true;
            }
        }

        #endregion




        #region IPrintable Members

        /// <summary>
        /// Clears old pagination first so a previous page size is not reused, then stores the new
        /// printable size and lets the page settings adjust it. Last it reads Computations so page
        /// geometry exists before PrintPage runs.
        /// </summary>
        public void PrintStart(RectangleF UsefullPageSize)
        {
            ResetPagesCounters();

            this.AvailablePageSize = UsefullPageSize.Size;
            this.PageSettings.PrintStart(ref this.AvailablePageSize);
            this.PageSettings.ReportName = this.Name;

            // Invoke Compute to init geometries
            var computations = this.Computations;
        }

        /// <summary>
        /// Drops the pagination after printing, so cached pages and blank marks do not carry into
        /// the next run.
        /// </summary>
        public void PrintEnd()
        {
            ResetPagesCounters();
        }


        public bool PrintBlankPages
        {
            get { return false; }
        }

        /// <summary>
        /// Draws one page: the page settings handle the page first, then each visual element placed
        /// on it is drawn inside the margins. index must be a valid position in
        /// Computations.PagesInfo.
        /// </summary>
        public void PrintPage(PrintPageEventArgs e, int index)
        {
            // Drawing code that reads CylaNex.Global.Graphics then uses this page's surface.
            CylaNex.Global.Graphics = e.Graphics;

            PageSettings.PrintPage(ref e, (IPrintable)this, index);

            var pageInfo = Computations.PagesInfo[index];

            // Outer save: what follows is clipped to the margin box and measured from its top-left
            // corner, and the final Restore undoes both.
            e.Graphics.Save();
            e.Graphics.SetClip(e.MarginBounds);
            e.Graphics.TranslateTransform(e.MarginBounds.X, e.MarginBounds.Y);

            foreach (var element in pageInfo.VisualElements)
            {
                // Each element gets its own save and restore so its clip and translation do not
                // carry over to the next element.
                e.Graphics.Save();

                // The clip is a margin-sized box starting at the element's offset, e.g. offset (0,
                // 120) with 600 by 800 margins gives a box at x 0, y 120, 600 wide and 800 high.
                e.Graphics.SetClip(new Rectangle(element.DrawOffset.X, element.DrawOffset.Y, e.MarginBounds.Width, e.MarginBounds.Height));

                // On a non-default platform every element is translated to its offset. On the
                // default platform the table element is not translated and relies on the offset
                // passed to Draw; other elements are translated. Draw receives the offset in every
                // case.
                if (AlveTra.Global.Platform != default(Platform))
                {
                    e.Graphics.TranslateTransform(element.DrawOffset.X, element.DrawOffset.Y);
                }
                else if (!(element.VisualElement is VisualElements.TableElement))
                {
                    e.Graphics.TranslateTransform(element.DrawOffset.X, element.DrawOffset.Y);
                }

                element.VisualElement.Draw(e.Graphics, pageInfo, new PointF(element.DrawOffset.X, element.DrawOffset.Y));

                e.Graphics.Restore();
            }

            e.Graphics.Restore();
        }

        /// <summary>
        /// Reads the blank flag of a cached page, building pagination first if none is cached.
        /// </summary>
        public bool IsPageBlank(int index)
        {
            return this.Computations.PagesInfo[index].IsBlank;
        }

        /// <summary>
        /// The mark lives in the cached pagination and is lost once ResetPagesCounters discards it.
        /// </summary>
        public void SetPageIsBlank(int index)
        {
            this.Computations.PagesInfo[index].IsBlank = true;
        }

        /// <summary>
        /// Callers going through IPrintable get the printer's default page settings, while the
        /// class's own PageSettings member stays the AdvancedPrintSettings built in Init.
        /// </summary>
        PageSettings IPrintable.PageSettings
        {
            get { return this.PageSettings.GetPrinterSettings().DefaultPageSettings; }
        }

        #endregion

        #region IPrintable Members

          


        /// <summary>
        /// Page count from the pagination, building it on first read.
        /// </summary>
        public int NumberOfPages
        {
            get { return this.Computations.NumberOfPages; }
        }
        #endregion


        /// <summary>
        /// Builds per-row detail lists from the grid's current rows, driven by the Details flags;
        /// rows without a Tag are skipped. Task rows can get predecessor, successor, assignment and
        /// note data, resource rows only assignment and note data. ExportCSV later writes these
        /// lists.
        /// </summary>
        private void CreateExportData()
        {

            foreach (var row in mGrid.TRows)
            {

                if (row.Tag != null)
                {

                    if (row.Tag is Task)
                    {

                        /**********************************
                        * 
                        * TASK
                        * 
                        **********************************/

                        int int_TaskNumPredecessors, int_TaskNumSuccessors;


                        Task curTask = (Task)row.Tag;

                        // determine if predecessors will be shown
                        if (Details.TaskPredecessors && (curTask.Predecessors != null) && (curTask.Predecessors.Count > 0))
                        {
                            // The counts are only tested for being above zero below, e.g. 3
                            // predecessors give 4, which just means the list is built.
                            int_TaskNumPredecessors = curTask.Predecessors.Count + 1; // 1 for header
                        }
                        else
                        {
                            int_TaskNumPredecessors = 0;
                        }

                        // determine if successors will be shown
                        if (Details.TaskSuccessors && (curTask.Successors != null) && (curTask.Successors.Count > 0))
                        {
                            int_TaskNumSuccessors = curTask.Successors.Count + 1; // 1 for header
                        }
                        else
                        {
                            int_TaskNumSuccessors = 0;
                        }

                        // Add predecessors items

                        if (int_TaskNumPredecessors > 0)
                        {
                            row._RepSuccessors.Clear();


                            // A fresh list replaces the earlier reference, so a second export
                            // rebuilds rather than appends; one RepRelation is added per
                            // predecessor, in order.
                            row._RepPredecessors = new RepRelationsList(row, true);

                            for (int i = 0; i < curTask.Predecessors.Count; i++)
                            {

                                row._RepPredecessors.Add(new RepRelation(row, curTask.Predecessors[i]));

                            }
                        }

                        if (int_TaskNumSuccessors > 0)
                        {
                            row._RepSuccessors.Clear();

                            // Built like the predecessor list, with false instead of true as the
                            // list's flag.
                            row._RepSuccessors = new RepRelationsList(row, false);

                            for (int i = 0; i < curTask.Successors.Count; i++)
                            {
                                row._RepSuccessors.Add(new RepRelation(row, curTask.Successors[i]));
                            }
                        } // if


                        /**********************************
                        * 
                        *  ASSIGNMENTS
                        * 
                        **********************************/

                        // assignment schedule


                        if (Details.AssignmentsSchedule && (((List<object>)curTask.ResourceAssignments) != null) && (((List<object>)curTask.ResourceAssignments).Count > 0))
                        {
                            // Reached only when the schedule flag is on and the task has at least
                            // one assignment; the assignment collection is cast to List<object> on
                            // each access.
                            row._RepSchedules.Clear();

                            row._RepSchedules = new RepSchedulesList(row, true);



                            // One seven-slot array is refilled for each assignment and handed to
                            // each RepSchedule. Its slots hold resource ID, resource name, units
                            // and work, then delay (empty when null), start and finish in the
                            // grid's date pattern.
                            string[] _reallyGood = new string[7];

                            for (int i = 0; i < ((List<object>)curTask.ResourceAssignments).Count; i++)
                            {
                                ResourceAssignment curItem = (ResourceAssignment)((List<object>)curTask.ResourceAssignments)[i];
                                // Assignments without a resource are skipped, so no schedule line
                                // is added for them.
                                if (curItem.Resource != null)
                                {
                                    _reallyGood[0] = curItem.Resource.ID.ToString();
                                    _reallyGood[1] = curItem.ResourceName;
                                    _reallyGood[2] = curItem.Units.ToString();
                                    _reallyGood[3] = curItem.Work.ToString(CylaNex.Global.lang);
                                    _reallyGood[4] = curItem.Delay != null ? curItem.Delay.ToString(CylaNex.Global.lang) : "";
                                    _reallyGood[5] = curItem.Start.ToString(row.ParentGrid.DatePattern);
                                    _reallyGood[6] = curItem.Finish.ToString(row.ParentGrid.DatePattern);

                                    row._RepSchedules.Add(new RepSchedule(row, _reallyGood));
                                }
                            } // for
                        }


                        // Notes are copied only when the flag is on, the notes object exists and
                        // its text is non-empty.
                        if (Details.TaskNotes && curTask.Notes != null && curTask.NotesText != "")
                        {
                            row._Notes = curTask.NotesText;
                        }
                    }
                        /**********************************
                        ONLY 
                        RESOURCE SCHEDULE TABLE PROCESSING
                        **********************************/

                    else if (row.Tag is Resource)
                    {
                            // Resource rows get only an assignment schedule and notes; the
                            // predecessor and successor flags do not apply.
                            Resource curRes = (Resource)row.Tag;

                            // resource schedule
                            if (Details.AssignmentsSchedule && ((List<object>)curRes.ResourceAssignments) != null && ((List<object>)curRes.ResourceAssignments).Count > 0)
                            {
                                row._RepSchedules.Clear();
                                row._RepSchedules = new RepSchedulesList(row, false);

                                // Same layout as the task schedule, except slot 0 holds the task's
                                // visible ID, slot 1 the task name, and the list's flag is false.
                                string[] _reallyGood = new string[7];


                                for (int i = 0; i < ((List<object>)curRes.ResourceAssignments).Count; i++)
                                {
                                    ResourceAssignment curItem = (ResourceAssignment)((List<object>)curRes.ResourceAssignments)[i];
                                    Task tmp_task = curItem.Task;
                                    _reallyGood[0] = curItem.Task.VisibleID.ToString();
                                    _reallyGood[1] = curItem.TaskName;
                                    _reallyGood[2] = curItem.Units.ToString();
                                    _reallyGood[3] = curItem.Work.ToString(CylaNex.Global.lang);
                                    _reallyGood[4] = curItem.Delay != null ? curItem.Delay.ToString(CylaNex.Global.lang) : "";
                                    _reallyGood[5] = curItem.Start.ToString(row.ParentGrid.DatePattern);
                                    _reallyGood[6] = curItem.Finish.ToString(row.ParentGrid.DatePattern);

                                    row._RepSchedules.Add(new RepSchedule(row, _reallyGood));


                                }
                            }



                        // Resource notes are gated by the same TaskNotes flag as task notes.
                        if (Details.TaskNotes && curRes.Notes != null && curRes.NotesText != "")
                            {
                                row._Notes = curRes.NotesText;
                            }



                        } // if tag is Resource

                    }
            } // foreach row


        }

        public override void Export(string FileName, Stream stream)
        {
            // Detail lists are built just before the base export, so they reflect the grid's
            // current rows; reading Computations first fills the grid when nothing has printed it yet.
            _ = Computations;
            CreateExportData();
            base.Export(FileName, stream);
        }

        #region Exported overriden

        public override bool CanExportCSV
        {
            get { return true; }
        }

        /// <summary>
        /// Writes the report as delimited text: two padded title lines, a blank line and one header
        /// line come first. Then each grid row is followed by its detail lists and notes when
        /// present. Detail lines start with a separator, so they sit one column to the right of the
        /// row's first cell.
        /// </summary>
        public override void ExportCSV(Stream stream)
        {
            // The last argument keeps the caller's stream open, so disposing the writer at the end
            // flushes it without closing the stream.
            StreamWriter tmpFile = new StreamWriter(stream, Encoding.UTF8, 1024, true);
            string _OutPut;

            // CommaInternational, from the base class, separates every field.
            string _CommaChar = CommaInternational;

            string DCC;


            DCC = "";

            // Title lines are padded on each side with half as many separators as there are
            // columns, rounded down, e.g. 7 columns give three, so the title lands in the fourth
            // cell.
            for (int i = 0; i < mGrid.TColumns.Count / 2; i++)
            {
                DCC += _CommaChar;
            }

            // Report name, as-of text and the file's current date form one escaped field between
            // the padding.
            _OutPut = DCC + CEscape(Definition.Name + ' ' + KeyAsOf + ' ' + GetMPPCurrentDate()) + DCC;
            tmpFile.WriteLine(_OutPut);

            // Second title line holds the project header's ProjectTab text, padded the same way.
            _OutPut = DCC + CEscape(mGrid.mFile.ProjectHeader.ProjectTab) + DCC;
            tmpFile.WriteLine(_OutPut);
            tmpFile.WriteLine("");


            // Write Headers
            for (int l = 0; l < mGrid.TColumns.Count; l++)
            {
                // An empty column name is written as (Indicators), e.g. columns "", Name, Start
                // with a comma separator give (Indicators),Name,Start.
                if (l == 0)
                {
                    _OutPut = "";
                    _OutPut = mGrid.TColumns[l].ToString() == "" ? "(Indicators)" : mGrid.TColumns[l].ToString();
                }
                else
                {
                    _OutPut = _OutPut + _CommaChar + (mGrid.TColumns[l].ToString() == "" ? "(Indicators)" : mGrid.TColumns[l].ToString());
                }

            }

            // Write out:
            tmpFile.WriteLine(_OutPut);

            // Write Rows
            foreach (RRow curRow in mGrid.TRows)
            {
                // CEscape always returns at least two quote characters, so the non-empty check
                // puts a separator before every cell after the first, even when an earlier cell
                // was empty.
                _OutPut = "";

                foreach (RCell curCell in curRow.Cells)
                {
                    if (_OutPut != "")
                    {
                        _OutPut += _CommaChar;
                    }

                    _OutPut += CEscape(curCell.Text);
                }

                tmpFile.WriteLine(_OutPut);

                // Detail lists are written only when non-null and non-empty; CreateExportData is
                // what fills them.
                if (curRow.Tag != null)
                {
                    if (curRow.Tag is Task)
                    {
                        // Write predecessors
                        if (curRow._RepPredecessors != null && curRow._RepPredecessors.Count > 0)
                        {
                            // The first line comes from the list object's own sID, sName, sType
                            // and sLag, the heading counted in CreateExportData, followed by one
                            // line per relation with the same four fields.
                            _OutPut = _CommaChar + curRow._RepPredecessors.sID + _CommaChar
                                + CEscape(curRow._RepPredecessors.sName) + _CommaChar
                                + CEscape(curRow._RepPredecessors.sType) + _CommaChar
                                + CEscape(curRow._RepPredecessors.sLag);
                            tmpFile.WriteLine(_OutPut);

                            foreach (RepRelation currentrr in curRow._RepPredecessors)
                            {
                                _OutPut = _CommaChar + currentrr.sID + _CommaChar
                                    + CEscape(currentrr.sName) + _CommaChar
                                    + CEscape(currentrr.sType) + _CommaChar
                                    + CEscape(currentrr.sLag);
                                tmpFile.WriteLine(_OutPut);
                            }
                        }

                        // Write successors
                        if (curRow._RepSuccessors != null && curRow._RepSuccessors.Count > 0)
                        {
                            _OutPut = _CommaChar + curRow._RepSuccessors.sID + _CommaChar
                                + CEscape(curRow._RepSuccessors.sName) + _CommaChar
                                + CEscape(curRow._RepSuccessors.sType) + _CommaChar
                                + CEscape(curRow._RepSuccessors.sLag);
                            tmpFile.WriteLine(_OutPut);

                            foreach (RepRelation currentrr in curRow._RepSuccessors)
                            {
                                _OutPut = _CommaChar + currentrr.sID + _CommaChar
                                    + CEscape(currentrr.sName) + _CommaChar
                                    + CEscape(currentrr.sType) + _CommaChar
                                    + CEscape(currentrr.sLag);
                                tmpFile.WriteLine(_OutPut);
                            }
                        }

                        // Write Assignments
                        if (curRow._RepSchedules != null && curRow._RepSchedules.Count > 0)
                        {
                            // Schedule lines carry six fields, ID, name, units, work, start and
                            // finish, first from the list object itself and then one line per
                            // schedule entry.
                            _OutPut = _CommaChar + curRow._RepSchedules.sID + _CommaChar
                                + CEscape(curRow._RepSchedules.sName) + _CommaChar
                                + CEscape(curRow._RepSchedules.sUnits) + _CommaChar
                                + CEscape(curRow._RepSchedules.sWork) + _CommaChar
                                + CEscape(curRow._RepSchedules.sStart) + _CommaChar
                                + CEscape(curRow._RepSchedules.sFinish)
                                ;
                            tmpFile.WriteLine(_OutPut);

                            foreach (RepSchedule currenters in curRow._RepSchedules)
                            {
                                _OutPut = _CommaChar + currenters.sID + _CommaChar
                                    + CEscape(currenters.sName) + _CommaChar
                                    + CEscape(currenters.sUnits) + _CommaChar
                                    + CEscape(currenters.sWork) + _CommaChar
                                    + CEscape(currenters.sStart) + _CommaChar
                                    + CEscape(currenters.sFinish);
                                tmpFile.WriteLine(_OutPut);
                            }
                        }

                        // Write Notes
                        if (curRow._Notes != null && curRow._Notes.Length > 0)
                        {
                            // Notes take two lines: a Notes label in the second column followed by
                            // empty fields, then the escaped note text in the second column.
                            _OutPut = _CommaChar + "Notes" + _CommaChar + _CommaChar + _CommaChar;
                            tmpFile.WriteLine(_OutPut);

                            _OutPut = _CommaChar + CEscape(curRow._Notes);
                            tmpFile.WriteLine(_OutPut);
                        }



                    }
                    else if (curRow.Tag is Resource)
                    {
                        // Write Assignments
                        if (curRow._RepSchedules != null && curRow._RepSchedules.Count > 0)
                        {
                            // Resource rows write their schedule in the same six-field layout as
                            // task rows.
                            _OutPut = _CommaChar + curRow._RepSchedules.sID + _CommaChar
                                + CEscape(curRow._RepSchedules.sName) + _CommaChar
                                + CEscape(curRow._RepSchedules.sUnits) + _CommaChar
                                + CEscape(curRow._RepSchedules.sWork) + _CommaChar
                                + CEscape(curRow._RepSchedules.sStart) + _CommaChar
                                + CEscape(curRow._RepSchedules.sFinish);
                            tmpFile.WriteLine(_OutPut);

                            foreach (RepSchedule currenters in curRow._RepSchedules)
                            {
                                _OutPut = _CommaChar + currenters.sID + _CommaChar
                                    + CEscape(currenters.sName) + _CommaChar
                                    + CEscape(currenters.sUnits) + _CommaChar
                                    + CEscape(currenters.sWork) + _CommaChar
                                    + CEscape(currenters.sStart) + _CommaChar
                                    + CEscape(currenters.sFinish);
                                tmpFile.WriteLine(_OutPut);
                            }
                        }

                        // Write Notes
                        if (curRow._Notes != null && curRow._Notes.Length > 0)
                        {
                            _OutPut = _CommaChar + "Notes" + _CommaChar + _CommaChar + _CommaChar;
                            tmpFile.WriteLine(_OutPut);

                            _OutPut = _CommaChar + CEscape(curRow._Notes);
                            tmpFile.WriteLine(_OutPut);
                        }
                    }

                }
            } // end rows export
            tmpFile.Dispose();
        }

        /// <summary>
        /// The input is wrapped in double quotes. Quotes inside the text are doubled.
        /// </summary>
        public string CEscape(string _input)
        {
            // A null input becomes an empty quoted field, e.g. null gives two quote marks and the
            // text a"b gives "a""b".
            return '\"' + (_input ?? "").Replace("\"", "\"\"") + '\"';
        }

        public override bool CanExportXML
        {
            get { return true; }
        }

        public override bool CanExportRTF
        {
            get { return true; }
        }

        #endregion

        /// <summary>
        /// Builds the grid's column table, named _Report_ plus the report name, with one column per
        /// field in definition order. Each width is the longer of the column title and the longest
        /// field text among all resources or all tasks, plus 5. E.g. title Name (4) and a longest
        /// task text of 12 give 17; with no rows the title alone decides, 4 + 5 = 9.
        /// </summary>
        private ValdeTra.Mpp.Table CreateTableFromDef(Report reportDef)
        {
            var t = new ValdeTra.Mpp.Table("_Report_" + reportDef.Name, reportDef.IsResourceReport, this.ParentFile.Lang);
            // The file's default date mask is used both to measure date text and as the table's
            // date format, so measured widths match the dates shown.
            var dateMask = this.ParentFile.OptionsViewDate.Default;
            foreach (var field in reportDef.Fields)
            {
                ColumnTitle column = null;
                // The column title is looked up by the same field key used for the measured cell
                // text, in the resource or task column set.
                if (reportDef.IsResourceReport) column = this.ParentFile.ColumnsResource[field];
                else column = this.ParentFile.ColumnsTask[field];

                var width = Math.Max(column.ToString().Length, reportDef.IsResourceReport ? ((System.Collections.IEnumerable)this.ParentFile.AllResources).Cast<Resource>().Select(resource => resource.GetResourceFieldText(field, dateMask, this.ParentFile.Lang).Length).DefaultIfEmpty(0).Max() : ((System.Collections.IEnumerable)this.ParentFile.AllTasks).Cast<Task>().Select(task => task.GetTaskFieldText(field, dateMask, this.ParentFile.Lang).Length).DefaultIfEmpty(0).Max()) + 5;
                t.addColumn(new Column(t, field, width, 1, 1, null, true));

              
            }
            t.DateFormat = dateMask;
            return t;
        }


    }

}
