/*
 * Builds a report grid over the tasks or resources of a project file, draws it with scroll
 * offsets, and prints it page by page. Init picks the report's table and gathers the items: it
 * filters and sorts them, may drop summary tasks and may append a totals row. It then builds the
 * column collection, an empty template row and the row collection from those items, in that order.
 * Painting, hit tests and drag feedback all walk the same layout: column 0 first, then the columns
 * after hScrollBar.Value, with rows starting at vScrollBar_Value and hidden rows skipped. Expand
 * and collapse requests go through the Raise and On methods, which fire the Before event, change
 * the row and its task, and then fire the After event with the child count. Column resize and
 * column move each run as a start, track and end sequence that shares the start, pos, column and
 * end fields.
 */
using System;
using System.Text;
using AlveTra;
using ValdeTra.Mpp;
using HPCL = ValdeTra;
using AlveTra.Screens;
using AlveTra.PseudoDrawing;
using System.Globalization;
using AlveTra.PseudoInteractions;
using ValdeTra.Support.Collections;
using ValdeTra.Support;
using System.Collections.Generic;
using System.Linq;
using Color = AlveTra.PseudoDrawing.Color;
using Font = AlveTra.PseudoDrawing.Font;

namespace CylaNex
{
    /// <summary>
    /// IDisposable is implemented explicitly, so Dispose can only be reached through an IDisposable
    /// reference.
    /// </summary>
    public class RGridControl : AlveTra.Screens.UserControl, IDisposable
    {
        public RGridControl()
            : base()
        {
            // ScreenType is a public field that starts as None; nothing in this class assigns it
            // again.
            ScreenType = ScreenTypes.None;
        }
        /// <summary>
        /// Init must run before RefreshGrid, Draw, Print or any hit test, because those read
        /// mTable, TColumns and TRows. Calling it again rebuilds everything from the same file and
        /// report. RefreshColumns does this when the table's columns no longer match the grid.
        /// </summary>
        public void Init(MPPFile _MPPFile, ReportBase _Report)
        {
            mTable = null;
            mFile = _MPPFile;
            ParentReport = _Report;
            Lang = Global.lang;
            // The @ is only C# verbatim-identifier syntax, so this tests ParentReport. With no
            // report, the grid gets an empty table named "Entry" and an empty item list.
            if (@ParentReport == null)
            {
                mTable = new Table("Entry", false, Lang);
                Items = new ArrayList();
                TColumns = new RColumnsCollection(this, mTable, height);
                TRowEmpty = new RRow(this, null, TColumns.GetList(), null, null);
                TRows = new RRowsCollection(this, Items, TColumns, false);
            }
            else
            {
                mTable = _Report.mTable;

                // Only the ID column that matches the table kind is retitled: TASK_ID in a task
                // table, RESOURCE_ID in a resource table. This changes the report's own table
                // object, not a copy.
                foreach (Column col in mTable.Columns)
                {
                    if ((!mTable.ResourceFlag && col.FieldType == Column.TASK_ID) || (mTable.ResourceFlag && col.FieldType == Column.RESOURCE_ID))
                    {
                        col.Title = "ID";
                    }
                }

                switch (_Report.ReportType)
                {
                    case ReportTypesEnum.rtVisualTableReport:
                        // The cast throws InvalidCastException if the report's ReportType does not
                        // match its actual class.
                        PrileFen.Reports.NewVisualReports.VisualTableReport VTR = (PrileFen.Reports.NewVisualReports.VisualTableReport)_Report;
                        if (!mTable.ResourceFlag)
                        {
                            var view = new ViewData();
                            view.Name = VTR.Definition.Name;
                            view.Table = mTable;
                            view.TableName = VTR.Definition.Table.Name;
                            // The first filter whose name and type both match wins. If none
                            // matches, view.Filter is not assigned and the filter and
                            // FilterSummaryTasks steps below are skipped.
                            foreach (Filter fil in ReportBase.WithGlobal<Filter>(mFile, f => f.Filters))
                            {
                                if (fil.Name == VTR.Definition.Filter && fil.Type == view.ItemsType)
                                {
                                    view.Filter = fil;
                                    break;
                                }
                            }
                            view.Highlight = VTR.Definition.Highlight;
                            view.mFile = _MPPFile;
                            // ArrayList.Clone is a shallow copy, so removing an entry below
                            // changes only the view's list, not the file's AllTasks.
                            view.AllTasks = (ArrayList)_MPPFile.AllTasks.Clone();
                            view.ItemsType = ClassType.Task;
                            view.ScreenType = ScreenTypes.TaskForm;
                            // Drops the first entry of the cloned list when the project header
                            // hides the project summary task.
                            if (!mFile.ProjectHeader.ShowProjectSummaryTask)
                            {
                                view.AllTasks.RemoveAt(0);
                            }
                            // The report's three sort keys and the KeepOutlineStructure flag are
                            // copied onto the view. SortAllTasks below reads them.
                            if (_Report.Sort != null)
                            {
                                view.Sort.KeepOutlineStructure = _Report.Sort.KeepOutlineStructure;
                                view.Sort_Criteria_1 = _Report.Sort.Sort_Criteria_1;
                                view.Sort_Criteria_1_Ascending = _Report.Sort.Sort_Criteria_1_Ascending;
                                view.Sort_Criteria_2 = _Report.Sort.Sort_Criteria_2;
                                view.Sort_Criteria_2_Ascending = _Report.Sort.Sort_Criteria_2_Ascending;
                                view.Sort_Criteria_3 = _Report.Sort.Sort_Criteria_3;
                                view.Sort_Criteria_3_Ascending = _Report.Sort.Sort_Criteria_3_Ascending;
                            }
                            // Subviews are prepared before the filter and sort run, and filtering
                            // happens before sorting.
                            view.PrepareSubviews();

                            if (view.Filter != null)
                            {
                                FilterValues fv = new FilterValues(view.Filter, mFile);
                                view.FilterAllTasks();
                            }
                            if (_Report.Sort != null)
                            {
                                view.SortAllTasks();
                            }
                            Items = view.AllTasks.Clone() as ArrayList;
                            Items = view.GetAllTasks();
                            // The task with unique ID 0 is put back at the top whenever the
                            // definition asks for it. This happens after filtering, so the filter
                            // never removes it.
                            if (VTR.Definition.ShowProjectSummaryTask)
                            {
                                Items.Insert(0, _MPPFile.getTaskByUniqueID(0));
                            }
                            // Keeps only tasks that are neither summary tasks nor subprojects and
                            // have no collapsed ancestor. The loop climbs VisibleParentTask while
                            // each parent is expanded. Example: a leaf under collapsed parent P
                            // stops at P, so it is dropped. A leaf whose ancestors are all
                            // expanded ends at null and is kept.
                            if (!VTR.Definition.ShowSummaryTasks)
                            {
                                ArrayList newTasks = new ArrayList();
                                foreach (Task t in Items)
                                {
                                    if (!t.Summary.Bool && !t.IsSubproject)
                                    {
                                        var parentVis = t.VisibleParentTask;
                                        while (parentVis != null && !parentVis.Collapsed)
                                        {
                                            parentVis = parentVis.VisibleParentTask;
                                        }
                                        if (parentVis == null)
                                        {
                                            newTasks.Add(t);
                                        }
                                    }
                                }
                                Items = newTasks;
                            }
                            else
                            {
                                // This line runs view.Filter.Passes on every item, so it is
                                // skipped when no filter matched the definition's filter name.
                                if(VTR.Definition.FilterSummaryTasks && view.Filter != null)
                                {
                                    Items = new ArrayList(Items.Where(t => view.Filter.Passes(t)).ToList());
                                }
                            }
                            
                        }
                        else
                        {
                            // Resource data is reprocessed before GetAllResources reads it, so
                            // costs and assignments are current.
                            mFile.reprocessResourceData();
                            var view = new ViewData();
                            view.mFile = mFile;
                            view.ItemsType = ClassType.Resource;
                            if (_Report.Sort != null)
                            {
                                view.Sort.KeepOutlineStructure = _Report.Sort.KeepOutlineStructure;
                                view.Sort_Criteria_1 = _Report.Sort.Sort_Criteria_1;
                                view.Sort_Criteria_1_Ascending = _Report.Sort.Sort_Criteria_1_Ascending;
                                view.Sort_Criteria_2 = _Report.Sort.Sort_Criteria_2;
                                view.Sort_Criteria_2_Ascending = _Report.Sort.Sort_Criteria_2_Ascending;
                                view.Sort_Criteria_3 = _Report.Sort.Sort_Criteria_3;
                                view.Sort_Criteria_3_Ascending = _Report.Sort.Sort_Criteria_3_Ascending;
                            }

                            // Resources are gathered, sorted by the copied criteria, and then
                            // filtered by name through FilterListValues. The filter therefore
                            // works on the sorted list.
                            view.AllResources = view.GetAllResources(false);
                            view.SortResources();
                            Items = FilterListValues(mFile, VTR.Definition.Filter, view.AllResources, view.ItemsType);
                        }
                        // The totals row goes after all other items, including any project summary
                        // task inserted at the top.
                        if (VTR.Definition.ShowReportSummary)
                        {
                            AddReportSummary(VTR, Items, _MPPFile);
                        }
                        break;

                    case ReportTypesEnum.rtSimple:
                        // This follows the same steps as the visual table report. The only
                        // difference is that Definition.Table is used directly as the table name.
                        SimpleReport SR = (SimpleReport)_Report;
                        if (!mTable.ResourceFlag)
                        {
                            var view = new ViewData();
                            view.Name = SR.Definition.Name;
                            view.Table = mTable;
                            view.TableName = SR.Definition.Table;
                            foreach (Filter fil in ReportBase.WithGlobal<Filter>(mFile, f => f.Filters))
                            {
                                if (fil.Name == SR.Definition.Filter && fil.Type == view.ItemsType)
                                {
                                    view.Filter = fil;
                                    break;
                                }
                            }
                            view.Highlight = SR.Definition.Highlight;
                            view.mFile = _MPPFile;
                            view.AllTasks = (ArrayList)_MPPFile.AllTasks.Clone();
                            view.ItemsType = ClassType.Task;
                            view.ScreenType = ScreenTypes.TaskForm;
                            if (!mFile.ProjectHeader.ShowProjectSummaryTask)
                            {
                                view.AllTasks.RemoveAt(0);
                            }
                            if (_Report.Sort != null)
                            {
                                view.Sort.KeepOutlineStructure = _Report.Sort.KeepOutlineStructure;
                                view.Sort_Criteria_1 = _Report.Sort.Sort_Criteria_1;
                                view.Sort_Criteria_1_Ascending = _Report.Sort.Sort_Criteria_1_Ascending;
                                view.Sort_Criteria_2 = _Report.Sort.Sort_Criteria_2;
                                view.Sort_Criteria_2_Ascending = _Report.Sort.Sort_Criteria_2_Ascending;
                                view.Sort_Criteria_3 = _Report.Sort.Sort_Criteria_3;
                                view.Sort_Criteria_3_Ascending = _Report.Sort.Sort_Criteria_3_Ascending;
                            }
                            view.PrepareSubviews();
                            if (view.Filter != null)
                            {
                                FilterValues fv = new FilterValues(view.Filter, mFile);
                                view.FilterAllTasks();
                            }
                            if (_Report.Sort != null)
                            {
                                view.SortAllTasks();
                            }
                            Items = view.AllTasks.Clone() as ArrayList;
                            Items = view.GetAllTasks();
                            if (SR.Definition.ShowProjectSummaryTask)
                            {
                                Items.Insert(0, _MPPFile.getTaskByUniqueID(0));
                            }
                            if (!SR.Definition.ShowSummaryTasks)
                            {
                                ArrayList newTasks = new ArrayList();
                                foreach (Task t in Items)
                                {
                                    if (!t.Summary.Bool && !t.IsSubproject)
                                    {
                                        var parentVis = t.VisibleParentTask;
                                        while (parentVis != null && !parentVis.Collapsed)
                                        {
                                            parentVis = parentVis.VisibleParentTask;
                                        }
                                        if (parentVis == null)
                                        {
                                            newTasks.Add(t);
                                        }
                                    }
                                }
                                Items = newTasks;
                            }
                            else
                            {
                                if (SR.Definition.FilterSummaryTasks && view.Filter != null)
                                {
                                    Items = new ArrayList(Items.Where(t => view.Filter.Passes(t)).ToList());
                                }
                            }
                        }
                        else
                        {
                            mFile.reprocessResourceData();
                            var view = new ViewData();
                            view.mFile = mFile;
                            view.ItemsType = ClassType.Resource;
                            if (_Report.Sort != null)
                            {
                                view.Sort.KeepOutlineStructure = _Report.Sort.KeepOutlineStructure;
                                view.Sort_Criteria_1 = _Report.Sort.Sort_Criteria_1;
                                view.Sort_Criteria_1_Ascending = _Report.Sort.Sort_Criteria_1_Ascending;
                                view.Sort_Criteria_2 = _Report.Sort.Sort_Criteria_2;
                                view.Sort_Criteria_2_Ascending = _Report.Sort.Sort_Criteria_2_Ascending;
                                view.Sort_Criteria_3 = _Report.Sort.Sort_Criteria_3;
                                view.Sort_Criteria_3_Ascending = _Report.Sort.Sort_Criteria_3_Ascending;
                            }
                            view.AllResources = view.GetAllResources(false);
                            view.SortResources();
                            Items = FilterListValues(mFile, SR.Definition.Filter, view.AllResources, view.ItemsType);
                        }
                        if (SR.Definition.ShowReportSummary)
                        {
                            AddReportSummary(SR, Items, _MPPFile);
                        }
                        break;

                    // These report types add nothing to Items, which keeps whatever it held
                    // before.
                    case ReportTypesEnum.rtBaseCalendars:
                        break;

                    case ReportTypesEnum.rtSummary:
                        break;
                }
                DatePattern = mTable.DateFormat;
                // Columns are built first because the empty row and the row collection both take
                // their column list from TColumns.
                TColumns = new RColumnsCollection(this, mTable, height);
                TRowEmpty = new RRow(this, null, TColumns.GetList(), null, null);
                TRows = new RRowsCollection(this, Items, TColumns, false);
            }
        }

        /// <summary>
        /// Chooses the task or resource overload from ReportClassType. Cast throws if Items holds
        /// the other kind.
        /// </summary>
        private void AddReportSummary(ReportBase report, ArrayList items, MPPFile file)
        {
            if (report.ReportClassType == ClassType.Task)
            {
                AddReportSummary(items.Cast<Task>().ToList(), file);
            }
            else
            {
                AddReportSummary(items.Cast<Resource>().ToList(), file);
            }
        }
        /// <summary>
        /// Clones the file's unique-ID-0 task as the totals row and clears its name. VisibleID is
        /// set to -1 so it is not numbered like a real task. Summary tasks add 0 to every total.
        /// Null ActualCost or RemainingCost count as 0, but Cost and BaselineCost are read
        /// directly. Example: leaves costing 100 and 250 plus a summary costing 350 give Cost 350.
        /// </summary>
        private void AddReportSummary(List<Task> items, MPPFile file)
        {
            var summaryTask = file.getTaskByUniqueID(0).CloneTask();
            summaryTask.VisibleID = -1;
            summaryTask.Name = "";
            summaryTask.FixedCostAccrual = null;
            summaryTask.ActualCost = new MPPCost(file, items.Sum(t=>t.Summary.Bool?0:t.ActualCost?.Cost??0));
            summaryTask.Cost = new MPPCost(file, items.Sum(t => t.Summary.Bool?0:t.Cost.Cost));
            summaryTask.BaselineCost = new MPPCost(file, items.Sum(t => t.Summary.Bool ? 0 : t.BaselineCost.Cost));
            summaryTask.RemainingCost = new MPPCost(file, items.Sum(t=>t.Summary.Bool ? 0 : t.RemainingCost?.Cost ?? 0));
            // Rows are appended to the Items field; Init passes that same list in as items. A
            // blank row flagged IsNull separates the totals from the data rows.
            Items.Add(new Task() { IsNull = true });
            Items.Add(summaryTask);
        }
        /// <summary>
        /// Every resource counts toward the totals; there is no summary exclusion here. ID -1 marks
        /// the totals row.
        /// </summary>
        private void AddReportSummary(List<Resource> items, MPPFile file)
        {
            var summaryResource = new Resource();
            summaryResource.ID = -1;
            summaryResource.ActualCost = new MPPCost(file, items.Sum(r => r.ActualCost.Cost));
            summaryResource.Cost = new MPPCost(file, items.Sum(r => r.Cost.Cost));
            summaryResource.BaselineCost = new MPPCost(file, items.Sum(r => r.BaselineCost.Cost));
            summaryResource.RemainingCost = new MPPCost(file, items.Sum(r => r.RemainingCost.Cost));
            Items.Add(new Resource() { IsNull = true }); ;
            Items.Add(summaryResource);
        }


        /// <summary>
        /// These lists hold the current selection. SelectionOkForCopyToClipboard reads
        /// SelectedCells, and Dispose clears all four lists.
        /// </summary>
        public ArrayList SelectedColumns = new ArrayList();
        public ArrayList SelectedRows = new ArrayList();
        public ArrayList SelectedCells = new ArrayList();
        public ArrayList SelectedItems;
        private bool Resizing = false;
        /// <summary>
        /// MovingColumn is true from CStartMove until CEndMove.
        /// </summary>
        public bool MovingColumn = false;


        /// <summary>
        /// Zoom is a percentage, where 100 means unscaled. Print and PrintPagesOccupiedAtZoom take
        /// their zoom as arguments rather than reading these fields.
        /// </summary>
        public int ZoomX = 100;
        public int ZoomY = 100;

        public Lang Lang;
        public MPPFile mFile;
        public ViewData mView;
        /// <summary>
        /// The table is shared with the parent report, so a column move here reorders the report's
        /// table columns too.
        /// </summary>
        private Table mTable;
        public int DatePattern;
        public ReportBase ParentReport;
        public RColumnsCollection TColumns;
        public RRowsCollection TRows;
        public RRow TRowEmpty;
        private Point _OverCell = new Point(-1, -1);
        /// <summary>
        /// This value is passed to every RColumnsCollection built in this class.
        /// </summary>
        private int height = 34;

        /// <summary>
        /// Rebuilds the columns and rows from the current table and the existing Items only when
        /// NeedsRefresh is set, then clears the flag. Callers set the flag after changing the
        /// table.
        /// </summary>
        public void RefreshGrid()
        {
            if (NeedsRefresh)
            {
                DatePattern = mTable.DateFormat;
                TColumns = new RColumnsCollection(this, mTable, height);
                TRowEmpty = new RRow(this, null, TColumns.GetList(), null, null);
                TRows = new RRowsCollection(this, Items, TColumns, false);
                NeedsRefresh = false;
            }
        }

        public int ItemsCount
        {
            // Counts every row in TRows, including hidden rows and any blank or totals rows that
            // were appended.
            get { return TRows.Count; }
        }

        public bool KeyControl = false;
        public bool KeyShift = false;
        public ScreenTypes ScreenType;
        /// <summary>
        /// vScrollBar_Value is the TRows index of the first row drawn. vScrollBar_Value_Real is the
        /// same position counted in visible rows only.
        /// </summary>
        private int vScrollBar_Value = 0;

        private int mVScrollBar_Value_Real = 0;
        /// <summary>
        /// The setter maps a visible-row position to a row index. Example: rows visible, hidden,
        /// visible, visible with value 2 gives the counts 0, 0, 1, 2, which selects row 3. A value
        /// past the last visible row sets TRows.Count, so only empty rows are drawn. Collapse and
        /// Expand assign the property to itself so the index is recomputed after visibility
        /// changes.
        /// </summary>
        public int vScrollBar_Value_Real
        {
            get { return mVScrollBar_Value_Real; }
            set
            {
                mVScrollBar_Value_Real = value;
                int vScrollBar_Value_Pos = -1;
                int vScrollBar_Value_ROW = -1;
                for (int i = 0; i < TRows.Count; i++)
                {
                    if (TRows[i].Visible)
                    {
                        vScrollBar_Value_Pos++;
                    }
                    if (vScrollBar_Value_Pos == mVScrollBar_Value_Real)
                    {
                        vScrollBar_Value_ROW = i;
                        break;
                    }
                }
                vScrollBar_Value=vScrollBar_Value_ROW >= 0 ? vScrollBar_Value_ROW : TRows.Count;
            }
        }


        public ScrollBar hScrollBar;
        private AlveTra.PseudoDrawing.ImageList imageListContext;
        private AlveTra.PseudoDrawing.ImageList imageListColumns;

        #region Events
        /// <summary>
        /// Scrolling changes which columns Draw starts from, so the whole control is repainted.
        /// </summary>
        private void hScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            Invalidate();
        }

        private void hScrollBar_ValueChanged(object sender, System.EventArgs e)
        {
            Invalidate();
        }
       

        public delegate void RowBeforeExpandDelegate(int Index);
        public delegate void RowBeforeCollapseDelegate(int Index);
        public delegate void RowAfterExpandDelegate(int Index, int Count);
        public delegate void RowAfterCollapseDelegate(int Index, int Count);
        public event RowAfterExpandDelegate AfterExpand;
        public event RowAfterCollapseDelegate AfterCollapse;
        public event RowBeforeExpandDelegate BeforeExpand;
        public event RowBeforeCollapseDelegate BeforeCollapse;

        /// <summary>
        /// The Before handler does the real work. It fires BeforeExpand, expands the row and then
        /// raises AfterExpand with the child count read by Expand. Callers expand a row by calling
        /// RaiseBeforeExpand.
        /// </summary>
        protected virtual void OnBeforeExpand(int e)
        {
            if (BeforeExpand != null)
                BeforeExpand(e);

            int Count = Expand(e);

            RaiseAfterExpand(e, Count);

        }
        /// <summary>
        /// Works like OnBeforeExpand but collapses the row: BeforeCollapse fires first, then the
        /// collapse, then AfterCollapse with the child count.
        /// </summary>
        protected virtual void OnBeforeCollapse(int e)
        {
            if (BeforeCollapse != null)
                BeforeCollapse(e);

            int Count = Collapse(e);

            RaiseAfterCollapse(e, Count);
        }
        protected virtual void OnAfterExpand(int e, int c)
        {

            if (AfterExpand != null)
                AfterExpand(e, c);
        }
        protected virtual void OnAfterCollapse(int e, int c)
        {
            if (AfterCollapse != null)
                AfterCollapse(e, c);
        }
        internal void RaiseBeforeExpand(int e)
        {
            this.OnBeforeExpand(e);
        }
        internal void RaiseBeforeCollapse(int e)
        {
            this.OnBeforeCollapse(e);
        }
        internal void RaiseAfterExpand(int e, int c)
        {
            this.OnAfterExpand(e, c);
        }
        internal void RaiseAfterCollapse(int e, int c)
        {
            this.OnAfterCollapse(e, c);
        }

        #endregion




        #region Collapse/Expand

        /// <summary>
        /// e is an index into TRows, so an out-of-range index throws. The child count is read
        /// before the state change and returned for the After event. The task's Collapsed flag is
        /// kept in step with the row, so rebuilding from tasks restores the same state.
        /// </summary>
        public int Collapse(int e)
        {
            RRow row = TRows[e];
            int Count = row.NumberOfChildren;
            row.Expanded = false;

            if (row.Tag != null && row.Tag is Task)
                ((Task)row.Tag).Collapsed = true;

            vScrollBar_Value_Real = vScrollBar_Value_Real;
            Invalidate();
            return Count;

        }
        /// <summary>
        /// This mirrors Collapse: the row and its task are marked expanded, and the scroll position
        /// is reapplied because newly shown rows shift visible positions.
        /// </summary>
        public int Expand(int e)
        {
            RRow row = TRows[e];
            int Count = row.NumberOfChildren;
            row.Expanded = true;

            if (row.Tag != null && row.Tag is Task)
                ((Task)row.Tag).Collapsed = false;

            vScrollBar_Value_Real = vScrollBar_Value_Real;

            Invalidate();
            return Count;
        }




        /// <summary>
        /// Brings each row into line with its task's Collapsed flag. Only rows that have a
        /// plus/minus box and a Task tag are touched. Val tracks the row's index in TRows and is
        /// passed to the Raise methods.
        /// </summary>
        public void CollapseAndExpandBecauseOfTasks()
        {
            int Val = -1;
            foreach (RRow row in TRows)
            {
                Val++;
                if (row.HasPlusMinus && row.Tag != null && row.Tag is Task)
                {
                    Task t = (Task)row.Tag;

                    if (t.Collapsed && row.Expanded)
                        RaiseBeforeCollapse(Val);
                    else if (!t.Collapsed && !row.Expanded)
                        RaiseBeforeExpand(Val);
                }
            }
        }
        /// <summary>
        /// index is a visible-row position, not a TRows index; the property setter converts it.
        /// </summary>
        public void ScrollVTo(int index)
        {
            vScrollBar_Value_Real = index;
            Invalidate();
        }

        public void DefaultExpand()
        {
            CollapseAndExpandBecauseOfTasks();
        }



        #endregion

        #region SelectionOKForClipboard

        /// <summary>
        /// Succeeds only when the selected, non-fixed cells in visible rows form a full rectangle.
        /// A count test runs first, then a grid test. Example: cells at (col 1, row 2), (col 2, row
        /// 2) and (col 1, row 3) give 3, which is not 2×2, so the result is false. The out lists
        /// are assigned at the start, so they are set even when the method returns false early.
        /// Exceptions are rethrown with the method name prefixed to their message.
        /// </summary>
        public bool SelectionOkForCopyToClipboard(out ArrayList UsedColumns, out ArrayList UsedRows)
        {
            try
            {

                UsedColumns = new ArrayList();
                UsedRows = new ArrayList();

                if (SelectedCells.Count == 0)
                    return false;
                IntegerComparer ic = new IntegerComparer();

                ArrayList arrScA = new ArrayList();
                foreach (RCell CL in SelectedCells)
                {
                    if (!CL.Fixed)
                    {
                        if (CL.PRow.Visible)
                        {
                            int pos = TRows.IndexOf(CL.PRow);
                            int col = TColumns.IndexOf(CL.PColumn);
                            if ((pos != -1) && (col != -1))
                            {
                                arrScA.Add(new Point(col, pos));
                                if (!UsedColumns.Contains(col))
                                    UsedColumns.Add(col);
                                if (!UsedRows.Contains(pos))
                                    UsedRows.Add(pos);
                            }
                        }
                    }
                }
                //check if there are are missing cells ====================
                if (arrScA.Count != UsedRows.Count * UsedColumns.Count)
                {
                    return false;
                }

                UsedColumns.Sort(ic);
                UsedRows.Sort(ic);
                // The count can match even when one cell is listed twice and another is absent.
                // Marking each used column and row pair in a grid catches that case.
                bool[,] bArr = new bool[UsedColumns.Count, UsedRows.Count];
                bArr.Initialize();
                foreach (Point pt in arrScA)
                    bArr[UsedColumns.IndexOf(pt.X), UsedRows.IndexOf(pt.Y)] = true;

                foreach (bool b in bArr)
                    if (!b)
                        return false;
                return true;
            }
            catch (Exception e)

            {
                throw new Exception("GridControl.SelectionOkForCopyToClipboard: " + e.Message);
            }


        }
        /// <summary>
        /// Compares boxed ints. The sign of the difference gives the order, for example 3 - 7 is
        /// negative, so 3 sorts first.
        /// </summary>
        public class IntegerComparer : System.Collections.IComparer
        {
            public int Compare(object x, object y)
            {
                return ((int)x) - ((int)y);
            }
        }

        #endregion




        #region Private Methods

        /// <summary>
        /// Gives the top-left pixel of the cell under (x, y). Each coordinate is -1 when no column
        /// or row lies there.
        /// </summary>
        private PointF GetCellStart(int x, int y)
        {
            PointF Start = new PointF(-1, -1);

            Start.X = GetColumnStartAt(x);
            Start.Y = GetRowStartAt(y);
            return Start;
        }

        /// <summary>
        /// Returns the start of row according to drawing.
        /// </summary>
        /// <param name="y">The y position of the row whose start has to be returned</param>
        /// <returns>y offset of row start</returns>
        private float GetRowStartAt(int y)
        {
            // Walks the visible rows from the first drawn row, adding their heights below the
            // header. Example: with header 34 and rows 20 high, y = 60 falls in the second visible
            // row, so the result is 54. Points in the header, or below the last row, return -1.
            float mStart = -1;
            float ha = TColumns.Height;
            if (y >= ha)
            {
                for (int i = vScrollBar_Value; i < TRows.Count; i++)
                {
                    if (TRows[i].Visible)
                    {
                        if (ha + TRows[i].Height > y)
                        {
                            mStart = ha;
                            break;
                        }
                        else
                            ha += TRows[i].Height;
                    }
                }
            }
            return mStart;
        }

        /// <summary>
        /// Gives the top y of row index. The sum starts at the first drawn row and adds the height
        /// of each visible row before index. Example: with header 34, scroll 5 and rows 20 high,
        /// index 7 gives 74. Rows at or above the scroll position return the header height.
        /// </summary>
        private float GetRowStart(int index)
        {
            float ha = TColumns.Height;
            if (index > vScrollBar_Value)
            {
                for (int i = vScrollBar_Value; i < index; i++)
                {
                    if (TRows[i].Visible)
                    {
                        ha += TRows[i].Height;
                    }
                }
            }
            return ha;
        }

        /// <summary>
        /// Returns the row at the specified position
        /// </summary>
        /// <param name="y">The y position where row is needed to be found</param>
        /// <returns>Index of row if found otherwise -1</returns>
        public float GetRowAt(int y)
        {
            // Uses the same walk as GetRowStartAt but returns the row index, as a float. A hidden
            // row is never returned, because hidden rows add no height.
            float result = -1;
            float ha = TColumns.Height;
            if (y >= ha)
            {
                for (int i = vScrollBar_Value; i < TRows.Count; i++)
                {
                    if (TRows[i].Visible)
                    {
                        if (ha + TRows[i].Height > y)
                        {
                            result = i;
                            break;
                        }
                        else
                            ha += TRows[i].Height;
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// Returns the start of the column according to drawing.
        /// </summary>
        /// <param name="index">The index of the column whose start has to be returned</param>
        /// <returns>x offset of column start</returns>
        private float GetColumnStart(int index)
        {
            // Column 0 always sits at x = 0. After it, only columns right of hScrollBar.Value
            // count toward the offset. Example: widths 40, 100, 80, 60 with scroll 0 give index 3
            // a start of 220. With scroll 1 the start is 40 + 80 = 120.
            float mStart = 0;
            if (index > 0)
            {
                mStart = TColumns[0].Width;
                if (index > 1)
                {
                    float mTColumns;
                    for (int i = hScrollBar.Value + 1; i < System.Math.Min(TColumns.Count, index); i++)
                    {
                        mTColumns = TColumns[i].Width;

                        mStart += mTColumns;
                    }
                }
            }
            return mStart;
        }

        /// <summary>
        /// Returns the column start position at the specified point
        /// </summary>
        /// <param name="x">The x position where column is needed to be found</param>
        /// <returns></returns>
        private float GetColumnStartAt(int x)
        {
            // Returns the left edge of the column under x, or -1 when x is past the last column.
            // The grid needs more than two columns; otherwise the result is always -1. The same
            // scroll skip as GetColumnStart applies.
            float mStart = -1;
            if (TColumns.Count > 2)
            {
                float mTColumns;
                var f = TColumns[0].Width;
                if (x < f)
                {
                    mStart = 0;
                }

                if (mStart == -1)
                {
                    for (int i = hScrollBar.Value + 1; i < TColumns.Count; i++)
                    {
                        mTColumns = TColumns[i].Width;
                        if (x < f +  mTColumns)
                        {
                            mStart = f;
                        }
                        f += mTColumns;
                        if (mStart != -1)
                            break;
                    }
                }
            }
            return mStart;
        }

        private int GetColumnAt(float x)
        {
            // Each column's last 2 pixels count as its right border. A point there skips any
            // following zero-width columns, so the hidden column just right of the border is
            // returned. The last column also accepts 2 pixels past its right edge. Example: a
            // column spanning 40–140 returns itself for x up to 137. At 138–139 it returns the
            // last zero-width column after it, if any.
            int result = -1;
            if (TColumns.Count > 2)
            {
                float mTColumns;
                float mTColumnsPos = TColumns[0].Width;
                if (x < mTColumnsPos)
                {
                    result = 0;
                }
                if (result == -1)
                {
                    for (int i = hScrollBar.Value + 1; i < TColumns.Count; i++)
                    {
                        mTColumns = TColumns[i].Width;
                        if (x < mTColumnsPos + mTColumns-2)
                        {
                            result = i;
                        }
                        else if (x < mTColumnsPos + mTColumns)
                        {
                            while (i < TColumns.Count - 1 && TColumns[i + 1].Width == 0)
                                i++;
                            result = i;
                        }
                        mTColumnsPos += mTColumns;
                        if (result != -1)
                            break;
                        if (i == TColumns.Count - 1)
                        {
                            if (x < mTColumnsPos + 2)
                                result = i;
                        }
                    }
                }
            }
            return result;
        }


        private int GetColumnAtForResize(int x)
        {
            // Each right edge gets 3 pixels of slack, so a press just past a border still picks
            // the column to its left. Example: a column spanning 40–140 is returned for x from 43
            // through 142.
            int result = -1;
            if (TColumns.Count > 2)
            {
                float mTColumns;
                float mTColumnsPos = TColumns[0].Width;
                if (x < mTColumnsPos + 3)
                {
                    result = 0;
                }
                if (result == -1)
                {
                    for (int i = hScrollBar.Value + 1; i < TColumns.Count; i++)
                    {
                        mTColumns = TColumns[i].Width;
                        if (x < mTColumnsPos + mTColumns + 3)
                        {
                            result = i;
                        }
                        mTColumnsPos += mTColumns;
                        if (result != -1)
                            break;
                    }
                }
            }
            return result;
        }




        /// <summary>
        /// Column action constants used to represent an action
        /// </summary>
        public enum ColumnAction
        {
            /// <summary>
            /// GetColumnAction assigns these values. Cross is inside column 0. Resize is on a
            /// border. Down is on the body of an unselected header and Move on a selected one. Show
            /// is on a right border followed by a zero-width column. Out means none of these.
            /// </summary>
            Down,
            Cross,
            Resize,
            Move,
            Show,
            Out
        }
        /// <summary>
        /// Example: for a column starting at 40 and 100 wide, x 40–42 gives Resize, x 43–137 gives
        /// Move or Down, and x 138–139 gives Show or Resize. The last column also accepts 2 pixels
        /// past its edge, and so does column 0 at its left border.
        /// </summary>
        private ColumnAction GetColumnAction(int x)
        {
            ColumnAction result = ColumnAction.Out;
            if (TColumns.Count > 2)
            {
                float mTColumns;
                float mTColumnsPos = TColumns[0].Width;
                if (x < mTColumnsPos - 2)
                {
                    result = ColumnAction.Cross;
                }
                else if (x < mTColumnsPos)
                {
                    result = ColumnAction.Resize;
                }
                if (result == ColumnAction.Out)
                {
                    for (int i = hScrollBar.Value + 1; i < TColumns.Count; i++)
                    {
                        mTColumns = TColumns[i].Width;
                        if (x <= mTColumnsPos + 2)
                        {
                            result = ColumnAction.Resize;
                        }
                        else if (x < mTColumnsPos + mTColumns - 2)
                        {
                            result = TColumns[i].Selected ? ColumnAction.Move : ColumnAction.Down;
                        }
                        else if (x < mTColumnsPos + mTColumns)
                        {
                            if (i < TColumns.Count - 1 && TColumns[i + 1].Width == 0)
                            {
                                result = ColumnAction.Show;
                            }
                            else
                            {
                                result = ColumnAction.Resize;
                            }
                        }
                        mTColumnsPos += mTColumns;
                        if (result != ColumnAction.Out)
                            break;
                        if (i == TColumns.Count - 1)
                        {
                            if (x < mTColumnsPos + 2)
                                result = TColumns[i].Width == 0 ? ColumnAction.Show : ColumnAction.Resize;
                        }
                    }
                }
            }
            return result;
        }

        #endregion

        #region Draw



        private Point OverCell
        {
            set
            {

            }
        }


        protected void OnPaintBackground(PaintEventArgs pevent)
        {

        }
        protected void OnPaint(PaintEventArgs e)
        {
            // All painting goes through Draw with the clip rectangle from the paint event.
            Draw(e.Graphics, e.ClipRectangle);
        }

        /// <summary>
        /// Draw clears the surface to white and returns early if there are no columns or the
        /// template row has no cells. Headers are drawn first: column 0, then the columns after the
        /// scroll offset, stopping once past the clip's right side. Rows then follow from
        /// vScrollBar_Value down to the clip bottom. Once TRows runs out, the empty template row
        /// fills the remaining height.
        /// </summary>
        public void Draw(Graphics g, Rectangle Clip)
        {
            {
                g.Clear(Color.White);
                if (TColumns.Count < 1 || TRowEmpty.Cells.Count < 1)
                    return;
                RCell Cell;
                int i;
                float StartX = 0;
                float StartY = 0;
                float MyTop = TColumns.Height;

                //============columns headers
                float NextX = TColumns[0].Width;
                // The test is >= Clip.X, so a column that only partly enters the clip from the
                // left is still drawn.
                if (NextX + StartX >= Clip.X)
                {
                    TColumns[0].Draw(g, 0);
                }
                for (i = hScrollBar.Value + 1; i < TColumns.Count; i++)
                {
                    StartX = TColumns[i].Width;
                    if (NextX + StartX >= Clip.X)
                    {
                        TColumns[i].Draw(g, NextX);
                    }
                    NextX += StartX;

                    if (NextX > Clip.X + Clip.Width)
                        break;
                }

                //==============Cells

                int RowIndex = vScrollBar_Value;
                RRow Row = RowIndex < TRows.Count ? TRows[RowIndex] : TRowEmpty;
                StartY = Row.Height;
                while (MyTop < Clip.Y + Clip.Height)
                {
                    Row = RowIndex < TRows.Count ? TRows[RowIndex] : TRowEmpty;
                    // Hidden rows take no height, but RowIndex still advances past them.
                    if (Row.Visible)
                    {
                        StartY = Row.Height;
                        if (MyTop + StartY > Clip.Y)
                        {
                            StartX = 0;

                            NextX = TColumns[0].Width;
                            if (NextX + StartX >= Clip.X)
                            {
                                Cell = (RCell)Row.Cells[0];
                                Cell.Draw(g, 0, MyTop);
                            }

                            for (i = hScrollBar.Value + 1; i < TColumns.Count; i++)
                            {
                                StartX = TColumns[i].Width;
                                if (NextX + StartX >= Clip.X)
                                {
                                    Cell = (RCell)Row.Cells[i];
                                    Cell.Draw(g, NextX, MyTop);
                                }

                                NextX += StartX;

                                
                                if (NextX > Clip.X + Clip.Width)
                                    break;
                            }
                        }
                        MyTop += StartY;

                        // Each visible row's extra-info band is drawn under it, starting at the
                        // right edge of column 0, and adds its own height.
                        StartY = Row.ExtraInfoHeight;
                        if (MyTop + StartY > Clip.Y)
                        {
                            NextX = TColumns[0].Width;
                            Row.DrawExtraInfo(g, NextX, MyTop);
                        }
                        MyTop += StartY;

                    }
                    RowIndex++;
                }
            }
        }
        /// <summary>
        /// Print draws only the given row and column indexes, scaling widths and heights by Zoom
        /// percentages. Headers are drawn together with the first printed row, so each page shows
        /// them once. Each row gets 3 extra units after its cells and 3 more after its extra-info
        /// band. Extra info is drawn only on the first page column.
        /// </summary>
        public void Print(Graphics g, PointF offset, Point Zoom, ArrayList RowIndexes, ArrayList ColumnIndexes, int PageRow, int PageColumn)
        {
            float StartY = TColumns.Height * Zoom.Y / 100.0f;
            var VSize = ParentReport.AvailablePageSize;
            g.DrawLine(Pens.Black, offset.X, offset.Y + StartY, offset.X + VSize.Width, offset.Y + StartY);
            float index = offset.Y + StartY;
            foreach (Int32 mRowIndex in RowIndexes)
            {

                RRow mRow = TRows[mRowIndex];
                float NextX = offset.X;

                foreach (Int32 mCellIndex in ColumnIndexes)
                {
                    RCell mCell = (RCell)mRow.Cells[mCellIndex];
                    mCell.Draw(g, NextX, index, true, Zoom.X, Zoom.Y);
                    if (index == offset.Y + StartY)
                    {
                        mCell.PColumn.Draw(g, NextX, index - StartY, true, Zoom.X, Zoom.Y);
                    }
                    NextX += mCell.PColumn.Width * Zoom.X / 100;
                }
                index += mRow.Height * Zoom.Y / 100 + 3;

                if (PageColumn == 0)
                {
                    mRow.DrawExtraInfo(g, offset.X + ((RCell)mRow.Cells[0]).PColumn.Width, index);
                }

                index += mRow.ExtraInfoHeight * Zoom.Y / 100 + 3;
            }
        }



        #endregion


        #region Size, Position
        /// <summary>
        /// pos -1 means no drag line has been drawn yet. If the column right of the border is under
        /// 2 wide, that column is resized instead, so a hidden column can be dragged open. The drag
        /// is limited to the range from the column's left edge to the control's width.
        /// </summary>
        private void CStartResize(int x)
        {
            pos = -1;
            Resizing = true;
            column = GetColumnAtForResize(x);
            if (column + 1 < TColumns.Count && TColumns[column + 1].Width < 2)
                column++;
            start = GetColumnStart(column);
            end = this.Width;
        }
        /// <summary>
        /// x is clamped to the range from start to end. When the position changes, the line at the
        /// old pos is drawn again to remove it, and then the line is drawn at x.
        /// </summary>
        private void CResize(int x)
        {
            if (x < start)
                x = (int)start;
            if (x > end)
                x = end;
            if (pos != x)
            {
                if (pos != -1)
                {
                    ControlPaint.DrawReversibleLine(PointToScreen(new Point((int)pos, 0)), PointToScreen(new Point((int)pos, Height)), SystemColors.Window);
                }
                ControlPaint.DrawReversibleLine(PointToScreen(new Point(x, 0)), PointToScreen(new Point(x, Height)), SystemColors.Window);
                pos = x;
            }
        }
        /// <summary>
        /// The new width is pos minus start. Example: start 140 and pos 220 give a width of 80. If
        /// the mouse never moved, pos is still -1 and the width is left unchanged.
        /// </summary>
        private void CEndResize()
        {
            Resizing = false;
            if (pos != -1)
            {
                ControlPaint.DrawReversibleLine(PointToScreen(new Point((int)pos, 0)), PointToScreen(new Point((int)pos, Height)), SystemColors.Window);
                TColumns[column].Width = pos - start;
                Invalidate();
            }
        }

        /// <summary>
        /// This is shared drag state. start is the column's left edge, pos is the x of the drawn
        /// line (or -1), column is the dragged column's index, and end is the right limit for a
        /// resize.
        /// </summary>
        private float start;
        private float pos;
        private int column;
        private int end;

        private void CStartMove(int x)
        {
            MovingColumn = true;
            column = GetColumnAt(x);
            pos = -1;
        }

        /// <summary>
        /// The indicator line snaps to the right edge of the column under the pointer. The grid
        /// scrolls one column right when that edge is past the control's width. It scrolls one
        /// column left when the pointer is over column 0 and the grid is scrolled. The recursive
        /// call passes false, so each call scrolls at most one step.
        /// </summary>
        private void CMove(float x, bool CalledFirstTime)
        {
            int column2 = GetColumnAt(x);
            if (column2 < 0 || column2 >= TColumns.Count)
                return;
            float max = GetColumnStart(column2) + TColumns[column2].Width;

            if (max > this.Width && hScrollBar.Value < hScrollBar.Maximum && CalledFirstTime)
            {
                hScrollBar.Value = System.Math.Min(hScrollBar.Maximum, hScrollBar.Value + 1);
                CMove(x, false);
                return;
            }
            else if (column2 == 0 && hScrollBar.Value > hScrollBar.Minimum && CalledFirstTime)
            {
                pos = -1;
                hScrollBar.Value = System.Math.Max(hScrollBar.Minimum, hScrollBar.Value - 1);
                CMove(x, false);
                return;
            }
            x = max;
            if (pos != x)
            {
                if (pos != -1)
                {
                    ControlPaint.DrawReversibleLine(PointToScreen(new Point((int)pos, 0)), PointToScreen(new Point((int)pos, Height - hScrollBar.Height)), SystemColors.Window);
                }
                ControlPaint.DrawReversibleLine(PointToScreen(new Point((int)x, 0)), PointToScreen(new Point((int)x, Height - hScrollBar.Height)), SystemColors.Window);
                pos = x;
            }
        }

        /// <summary>
        /// Moves the dragged column so that it follows the target column. Dropping on itself, or on
        /// the column right before it, changes nothing. Removing the column first shifts the later
        /// indexes, so a rightward move inserts at column2 and a leftward one at column2 + 1.
        /// Example: column 2 dropped on 5 ends at index 5, and column 5 dropped on 2 ends at index
        /// 3. The same move is applied to TColumns, the table's columns, every row's cells and the
        /// template row, keeping all of them aligned by index.
        /// </summary>
        private void CEndMove()
        {
            MovingColumn = false;
            if (pos != -1)
            {
                ControlPaint.DrawReversibleLine(PointToScreen(new Point((int)pos, 0)), PointToScreen(new Point((int)pos, Height - hScrollBar.Height)), SystemColors.Window);
                int column2;

                column2 = GetColumnAt(base.PointToClient(MousePosition).X);
                // Over the frozen column 0 while scrolled, the target becomes the column just left
                // of the first scrolled-in column.
                if (column2 == 0 && hScrollBar.Value > hScrollBar.Minimum)
                {
                    column2 = hScrollBar.Value;
                }
                if (column2 < 0 || column2 >= TColumns.Count)
                    return;
                if (column == column2 || column == column2 + 1)
                    return;
                RColumn col = TColumns[column];
                TColumns.Remove(col);
                TColumns.Insert(column2 + (column < column2 ? 0 : 1), col);
                Column colColumn = col.GetColumnBase();
                mTable.Columns.Remove(colColumn);
                mTable.Columns.Insert(column2 + (column < column2 ? 0 : 1), colColumn);

                foreach (RRow row in TRows)
                {
                    object O = row.Cells[column];
                    row.Cells.Remove(O);
                    row.Cells.Insert(column2 + (column < column2 ? 0 : 1), O);
                }

                object O2 = TRowEmpty.Cells[column];
                TRowEmpty.Cells.Remove(O2);
                TRowEmpty.Cells.Insert(column2 + (column < column2 ? 0 : 1), O2);

            }
            if (Parent != null)
            {
                Parent.Invalidate(true);
            }
            Invalidate();
        }
        #endregion

        /// <summary>
        /// Packs columns into page widths and visible rows into page heights greedily. Example:
        /// three 300-wide columns on a 700-wide page at zoom 100 give 300, then 600, then 900,
        /// which overflows, so the result is 2 pages across. Each new vertical page starts with the
        /// header height again. Hidden rows take no space.
        /// </summary>
        public Point PrintPagesOccupiedAtZoom(Size PageSize, int ZoomX, int ZoomY)
        {
            Point Pages = new Point(0, 0);
            float Total = 0;
            //==========columns width
            Pages.X = 1;
            foreach (RColumn Col in TColumns)
            {
                // The width is divided by 100, as every other zoom in this control does.
                float mTColumns = Col.Width * ZoomX /100.0f;
                if (Total + mTColumns <= PageSize.Width)
                    Total += mTColumns;
                else
                {
                    Pages.X++;
                    Total = mTColumns;
                }
            }
            float Total2 = TColumns[0].Height * ZoomY/100.0f;
            Pages.Y = 1;
            foreach (RRow Row in TRows)
            {
                if (Row.Visible)
                {
                    float h = Row.Height * ZoomY / 100.0f ;
                    if (Total2 + h <= PageSize.Height)
                        Total2 += h;
                    else
                    {
                        Pages.Y++;
                        Total2 = TColumns[0].Height * ZoomY / 100.0f + h;
                    }
                }
            }

            return Pages;
        }

        /// <summary>
        /// A table date format of 255 uses the file's default date option; any other value is used
        /// as it stands. Every cell's Text is then set to null before the repaint.
        /// </summary>
        public void ApplyOptions()
        {
            if (mTable.DateFormat == 255)
                DatePattern = mFile.OptionsViewDate.Default;
            else
                DatePattern = mTable.DateFormat;
            foreach (RRow Row in TRows.GetList())
            {
                foreach (RCell Cell in Row.Cells)
                {
                    Cell.Text = null;
                }
            }
            this.Invalidate();
        }

        /// <summary>
        /// Opens collapsed rows with children whose level is below the given one, and closes
        /// expanded rows at exactly that level. Example: level 2 expands rows at levels 0 and 1 and
        /// collapses rows at level 2.
        /// </summary>
        public void ShowLevel(int level)
        {
            for (int i = 0; i < TRows.Count; i++)
            {
                if (!TRows[i].Expanded && TRows[i].SubRows.Count > 0 && TRows[i].Level < level)
                {
                    RaiseBeforeExpand(i);
                }
                if (TRows[i].Expanded && TRows[i].Level == level)
                {
                    RaiseBeforeCollapse(i);
                }
            }
        }

        public void ExpandAll()
        {
            for (int i = 0; i < TRows.Count; i++)
            {
                if (!TRows[i].Expanded && TRows[i].SubRows.Count > 0)
                {
                    RaiseBeforeExpand(i);
                }
            }
        }

        public void CollapseAll()
        {
            // The loop runs from the last row to the first, so rows lower in the list are
            // collapsed before the rows above them.
            for (int i = TRows.Count - 1; i >= 0; i--)
            {
                if (TRows[i].Expanded)
                {
                    RaiseBeforeCollapse(i);
                }
            }
        }
        /// <summary>
        /// If the column count differs, or any field type differs at the same index, the whole grid
        /// is rebuilt through Init. Otherwise the titles are refreshed and ApplyOptions reformats
        /// the cells. SetTitle runs on the columns up to the first mismatch.
        /// </summary>
        public void RefreshColumns()
        {
            bool everythingsSame = false;
            if (TColumns.Count != mTable.Columns.Count)
                everythingsSame = true;
            else
            {
                for (int i = 0; i < TColumns.Count; i++)
                {
                    TColumns[i].SetTitle();
                    if (TColumns[i].FieldType != ((Column)mTable.Columns[i]).FieldType)
                    {
                        everythingsSame = true;
                        break;
                    }
                }
            }
            if (everythingsSame)
                Init(mFile, ParentReport);
            else
                ApplyOptions();
        }
        /// <summary>
        /// Returns 1000 when the column counts differ, the index of the first column whose field
        /// type differs, or 0 when all match.
        /// </summary>
        public int CheckColumnsToBeCorrect()
        {
            if (TColumns.Count != mTable.Columns.Count)
                return 1000;
            for (int i = 0; i < TColumns.Count; i++)
            {
                if (TColumns[i].FieldType != ((Column)mTable.Columns[i]).FieldType)
                {
                    return i;
                }
            }
            return 0;
        }
        /// <summary>
        /// Counts the visible rows among rows 0 to _index, minus one. Example: rows visible,
        /// hidden, visible give 1 for index 2. For a hidden row the result is the position of the
        /// nearest visible row above it, or -1 if there is none.
        /// </summary>
        public int GetRowVisibleIndex(int _index)
        {
            int result = -1;

            for (int i = 0; i <= _index && i < TRows.Count; i++)
            {
                if (TRows[i].Visible)
                    result++;
            }
            return result;
        }
        /// <summary>
        /// Returns the first row index reached after vi visible rows have been counted, or -1 when
        /// there are not that many visible rows.
        /// </summary>
        public int GetIndexForVisibleIndex(int vi)
        {
            int i = 0;
            int j = 0;
            foreach (RRow row in TRows)
            {
                if (j == vi)
                    return i;

                if (row.Visible)
                    j++;
                i++;
            }
            return -1;
        }


        /// <summary>
        /// The header line joins the column texts with the current culture's list separator and
        /// ends with a newline. Each row's own ToString is appended with no separator added here,
        /// and hidden rows are included.
        /// </summary>
        public override string ToString()
        {
            StringBuilder strdig = new StringBuilder();
            if (TColumns.Count > 0)
            {
                strdig.Append(TColumns[0].ToString());
                for (int i = 1; i < TColumns.Count; i++)
                {
                    strdig.Append(System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator);
                    strdig.Append(TColumns[i].ToString());
                }
                strdig.Append(Environment.NewLine);

            }
            for (int i = 0; i < TRows.Count; i++)
            {
                strdig.Append(TRows[i].ToString());
            }
            return strdig.ToString();
        }
        #region Context Menu

        private void FollowLink(object mItem)
        {
            if (mItem != null && mItem is Task)
            {
                Task t = (Task)mItem;
                string HyperlinkLocation = t.HyperlinkAddress;
                if (HyperlinkLocation != "")
                {

                }

            }
        }

        #endregion
        /// <summary>
        /// Steps right past zero-width columns to the next shown cell in the same row. It returns
        /// null at the row end, and whenever ChangeRow is true.
        /// </summary>
        private RCell NextCell(RCell mCell, bool ChangeRow)
        {
            RCell Cell = null;
            int index = mCell.PRow.Cells.IndexOf(mCell);
            int j = index + 1;
            if (!ChangeRow)
            {
                index = mCell.PRow.Cells.IndexOf(mCell);
                while (j < TColumns.Count && TColumns[j].Width == 0)
                    j++;
                if (j < TColumns.Count && j != index)
                    Cell = (RCell)mCell.PRow.Cells[j];
            }
            return Cell;
        }
        /// <summary>
        /// Stops before column 0 (j &gt; 0), so the first cell is never returned.
        /// </summary>
        private RCell PreviousCell(RCell mCell, bool ChangeRow)
        {
            RCell Cell = null;
            int index = mCell.PRow.Cells.IndexOf(mCell);
            int j = index - 1;
            if (!ChangeRow)
            {
                index = mCell.PRow.Cells.IndexOf(mCell);
                while (j > 0 && TColumns[j].Width == 0)
                    j--;
                if (j > 0 && j != index)
                    Cell = (RCell)mCell.PRow.Cells[j];
            }
            return Cell;
        }
        /// <summary>
        /// Returns the cell in the same column of the next visible row, or null at the end.
        /// PreviousRow does the same going upward.
        /// </summary>
        private RCell NextRow(RCell mCell)
        {
            RCell Cell = null;
            int i = TRows.IndexOf(mCell.PRow) + 1;
            int index = mCell.PRow.Cells.IndexOf(mCell);
            while (i < TRows.Count && !TRows[i].Visible)
                i++;
            if (i < TRows.Count)
                Cell = (RCell)TRows[i].Cells[index];
            return Cell;
        }

        private RCell PreviousRow(RCell mCell)
        {
            RCell Cell = null;
            int i = TRows.IndexOf(mCell.PRow) - 1;
            int index = mCell.PRow.Cells.IndexOf(mCell);
            while (i >= 0 && !TRows[i].Visible)
                i--;
            if (i >= 0)
                Cell = (RCell)TRows[i].Cells[index];
            return Cell;
        }
        /// <summary>
        /// Repaints the full-width strips of the two rows. Indexes outside TRows, such as -1, are
        /// skipped.
        /// </summary>
        protected void Invalidate(int OldHighlightedRow, int NewHighlightedRow)
        {
            float X, Y, W, H;
            if (OldHighlightedRow >= 0 && OldHighlightedRow < TRows.Count)
            {
                X = 0;
                Y = GetRowStart(OldHighlightedRow);
                W = ClientRectangle.Width;
                H = TRows[OldHighlightedRow].Height;
                base.Invalidate(new Rectangle(X, Y, W, H));
            }

            if (NewHighlightedRow >= 0 && NewHighlightedRow < TRows.Count)
            {
                X = 0;
                Y = GetRowStart(NewHighlightedRow);
                W = ClientRectangle.Width;
                H = TRows[NewHighlightedRow].Height;
                base.Invalidate(new Rectangle(X, Y, W, H));
            }

        }
        protected void Invalidate()
        {
        }



        private void contextMenuTables_Popup(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// The null checks let this run before Init has built any collections. Cells are disposed
        /// per column before the column collection itself.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (SelectedCells != null)
                SelectedCells.Clear();
            if (SelectedColumns != null)
                SelectedColumns.Clear();
            if (SelectedItems != null)
                SelectedItems.Clear();
            if (SelectedRows != null)
                SelectedRows.Clear();

            if (TRows != null)
            {
                TRows.Dispose();
            }
            if (TRowEmpty != null)
                TRowEmpty.Dispose();
            if (TColumns != null)
            {
                foreach (RColumn PCol in TColumns)
                {
                    foreach (RCell Cell in PCol.Cells)
                    {
                        Cell.Dispose();
                    }
                }
                TColumns.Dispose();
            }
            if (imageListColumns != null)
                imageListColumns.Dispose();
            if (imageListContext != null)
                imageListContext.Dispose();
        }
        /// <summary>
        /// Holds the items the rows are built from. The same list is handed to each RRowsCollection
        /// and receives the blank and totals rows.
        /// </summary>
        private ArrayList Items;
        public bool NeedsRefresh = false;
        public RCell SelectedFirstCell;
        public RCell SelectedFirstRow;

        /// <summary>
        /// Finds the first filter matching both name and type and returns its FilterList result. If
        /// no filter matches, a shallow copy of the input list is returned unchanged.
        /// </summary>
        public static ArrayList FilterListValues(MPPFile mFile, string mFilterName, ArrayList mItems, HPCL.Mpp.ClassType mType)
        {
            var mySortedItems = (ArrayList)mItems.Clone();
            foreach (Filter fil in ReportBase.WithGlobal<Filter>(mFile, f => f.Filters))
            {
                if (fil.Name == mFilterName && fil.Type == mType)
                {
                    FilterValues v = new FilterValues(fil, mFile);
                    mySortedItems = fil.FilterList(mItems, false, "");
                    break;
                }
            }
            return mySortedItems;
        }


    }
}
