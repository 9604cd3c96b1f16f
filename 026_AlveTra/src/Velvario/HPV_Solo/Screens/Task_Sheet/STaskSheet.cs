/*
 * A task sheet screen: a grid of task rows beside a vertical scroll bar, where most screen
 * commands are handed on to the grid control. Fill loads a file and view into the grid, sets the
 * scroll range to the item count plus 9 and restores the view's saved scroll index; from then on
 * the scroll bar's ValueChanged handler scrolls the grid. While the grid has an edit control open,
 * the scroll bar is disabled and ScrollVTo does nothing except on tablets. Paste, cut, delete,
 * fill and clear act only in HPP mode. Printing builds one cached
 * GridTimescaleViewsPrintComputations, picks its zoom from the page settings, and reads page
 * counts and page layouts from it until PrintEnd releases it.
 */
using System;
using AlveTra;
using ValdeTra;
using ValdeTra.Mpp;
using AlveTra.Screens;
using AlveTra.PseudoDrawing;
using AlveTra.PseudoInteractions;
using ValdeTra.Support.Collections;
using AlveTra.GridControl;
using ValdeTra.support.Fill;

namespace Velvario.HPV_Solo.Screens.Task_Sheet
{
    /// <summary>
    /// Print start, print end, name and page settings of IPrintable are implemented explicitly; the
    /// page count and page drawing members are public.
    /// </summary>
    public class STaskSheet : ScreenControl, IDisposable, IPrintable
    {
        /// <summary>
        /// Set by the grid's EditControlChanged handler: true while an edit control is open.
        /// </summary>
        public bool IsInEditMode { get; set; }

        public VScrollBarAdv vScrollBar;
        public GridControl gridControl;

        /// <summary>
        /// Callbacks set by the host to open tool windows; the tool window commands call them with
        /// ?.Invoke, so an unset callback turns the command into no action.
        /// </summary>
        public Action<MPPFile, ArrayList> ShowAssignResources;
        public Action<Task> ShowTaskInfo;
        public Action<Task, bool> ShowRecurringTaskInfo;
        public Action<Task> ShowTaskInfoNotes;
        public Action<Task> ShowTaskNotification;

        /// <summary>
        /// Cache of the print layout, built on the first read of
        /// GridTimescaleViewsPrintComputations and disposed and cleared by ResetPagesCounters.
        /// </summary>
        private GridTimescaleViewsPrintComputations _GridTimescaleViewsPrintComputations = null;

        public STaskSheet()
        {
            InitializeComponent();
            // A non-null sender means an edit control was opened: the assignment sets
            // IsInEditMode, and its negation disables the scroll bar; a null sender re-enables it.
            gridControl.EditControlChanged += delegate (object sender) { vScrollBar.Enabled = !(IsInEditMode = sender != null); };
            // Runs here so the command flags are set before the first Fill, which sets them again.
            SetOptions();
        }

        private void InitializeComponent()
        {
            vScrollBar = new VScrollBarAdv();
            gridControl = new GridControl();
            gridControl.ScreenControlParent = this;

            vScrollBar.Location = new Point(0, 0);
            vScrollBar.Name = "vScrollBar";
            vScrollBar.Size = new Size(16, 336);
            vScrollBar.ValueChanged += vScrollBar_ValueChanged;

            gridControl.Highlight = -1;
            gridControl.Location = new Point(0, 0);
            gridControl.Name = "gridControl";
            gridControl.Size = new Size(292, 348);

            Name = "STaskSheet";
            Size = new Size(312, 352);
            HighlightRowChanged += STaskSheet_HighlightRowChanged;
            HighlightMousePositionChanged += STaskSheet_HighlightMousePositionChanged;
        }

        private void vScrollBar_ValueChanged(object sender, EventArgs e)
        {
            // Until Fill has set Filled, value changes leave the grid where it is.
            if (Filled)
            {
                gridControl.ScrollVTo(vScrollBar.Value);
                gridControl.Invalidate(true);
            }
        }

        void STaskSheet_HighlightRowChanged(object sender, HighlightEventArgs e)
        {
            gridControl.Highlight = e.HighlightedRow;
        }

        void STaskSheet_HighlightMousePositionChanged(object sender, HighlightEventArgs e)
        {
            gridControl.HighlightEventHandler(sender, e);
        }

        public override bool IsInEdit()
        {
            return gridControl.IsInEdit();
        }

        public override void SetAllTasks()
        {
            AllTasks = View.GetAllTasks();
        }

        public override void Fill(MPPFile mFile, string ViewName)
        {
            if (mFile == null) return;
            base.Fill(mFile, ViewName);
            // Filled is set before the scroll bar is touched, so the changes below already reach
            // the grid through vScrollBar_ValueChanged.
            Filled = true;
            SetAllTasks();
            gridControl.Init(mFile, View);
            // The view's saved index is read before the scroll bar is reset. It is then restored
            // through ScrollVTo, which clamps it to the new range.
            int gridScrollIndex = View.ScrollIndex;
            // Value goes to 0 before the new Maximum is set, so the old position cannot lie above
            // the new range.
            vScrollBar.Value = 0;
            // The range is the item count plus 9: with 40 items it runs from 0 to 49.
            vScrollBar.Maximum = 9 + gridControl.ItemsCount;
            SetOptions();
            ScrollVTo(gridScrollIndex);
            Invalidate(true);
        }

        public override void FillControlsAgain()
        {
            base.FillControlsAgain();
            // Reloads the grid from the file it already holds, with the current view, and puts
            // back the default expansion before the scroll range is widened.
            gridControl.Init(gridControl.mFile, View);
            DefaultExpand();
            ScrollRangeUpdate();
            ScrollVTo(vScrollBar.Value);
            Invalidate(true);
        }

        /// <summary>
        /// Used when this sheet is the lower view: the grid shows only the given items, taken from
        /// the application's open file.
        /// </summary>
        public override void SetVisibleListItemsForLowerView(ArrayList visibleItems)
        {
            AllTasks = visibleItems;
            gridControl.Init(Global.app.mFile, View, visibleItems);
            gridControl.Invalidate(true);
        }

        public override ArrayList GetSelectedItems()
        {
            return gridControl.SelectedItems.ToArrayList();
        }

        public override void CloseEditControl()
        {
            // Any exception from hiding the edit control is swallowed, so closing it never throws
            // to the caller.
            try
            {
                if (gridControl.EditControl != null)
                {
                    gridControl.HideEditControl();
                }
            }
            catch { }
        }

        public override void ActionsAfterActivated()
        {
            base.ActionsAfterActivated();
            DefaultExpand();
            gridControl.Focus();
        }

        public override void ApplyOptions()
        {
            gridControl.ApplyOptions();
        }

        public override void AutoFilterActivate(bool Active)
        {
            gridControl.RightButtons_Activate(Active);
        }

        public override void RefreshTable()
        {
            gridControl.RefreshColumns();
        }

        public override void RefreshScreenControl()
        {
            RefreshTable();
        }

        public override void RefreshScreen(bool newItems, bool preserveFocus = false)
        {
            gridControl.SetAllItems();
            gridControl.RefreshItems(newItems, preserveFocus);
            gridControl.DefaultExpand();
            // Only new items widen the scroll range, and that range never shrinks here.
            if (newItems) ScrollRangeUpdate();
        }

        public override int VScrollBarValue
        {
            get { return vScrollBar != null ? vScrollBar.Value : 0; }
        }

        public override void ScrollRangeUpdate()
        {
            // The maximum only grows: with a maximum of 49 and 30 rows it stays 49, and with 50
            // rows it becomes 59.
            vScrollBar.Maximum = Math.Max(vScrollBar.Maximum, 9 + gridControl.TRows.Count);
        }

        public override void ScrollVTo(int index)
        {
            // While a cell is being edited, scrolling is refused except on tablets.
            if (IsInEditMode && !Global.IsTablet) return;
            // Clamps the index to the scroll range: with a range of 0 to 49, -3 becomes 0 and 60
            // becomes 49.
            index = Math.Max(vScrollBar.Minimum, index);
            index = Math.Min(vScrollBar.Maximum, index);
            if (Filled && vScrollBar.Value != index)
            {
                // RaiseEvents is set before the assignment; the grid itself moves only in
                // vScrollBar_ValueChanged, and only when the value really changes.
                vScrollBar.RaiseEvents = true;
                vScrollBar.Value = index;
            }
        }

        /// <summary>
        /// Turns on every command flag this sheet supports; runs from the constructor and from each
        /// Fill.
        /// </summary>
        protected override void SetOptions()
        {
            CanCollapse = true;
            CanExpand = true;
            CanIndent = true;
            CanOutdent = true;
            CanInsert = true;
            CanInsertNewTask = true;
            CanSelectAll = true;
            CanFind = true;
            CanGoTo = true;
            CanFilter = true;
            CanAutoFilter = true;
            HasSort = true;
            CanCopy = true;
            CanExport = true;
            CanViewTaskInformation = true;
            CanViewTaskNotes = true;
            CanChangeTable = true;
            CanPrint = true;
            CanGroup = true;
            CanFillControlsAgain = true;
        }

        protected override bool HideState()
        {
            return gridControl.HideState();
        }

        // COPY PASTE

        public override bool CopyToClipboard()
        {
            // Copy does not need HPP mode, but it is refused while a cell is being edited; false
            // tells the caller nothing was copied.
            if (gridControl.EditControl != null) return false;
            gridControl.CopyUsingCopyPasteManager();
            return true;
        }

        public override bool PasteFromClipboard()
        {
            // Paste, cut, delete and fill-in act only in HPP mode with no edit control open; false
            // means nothing was done.
            if (Global.HPPMode && gridControl.EditControl == null)
            {
                gridControl.PasteUsingCopyPasteManager();
                return true;
            }
            return false;
        }

        public override bool CutToClipboard()
        {
            if (Global.HPPMode && gridControl.EditControl == null)
            {
                gridControl.CutUsingCutManager();
                return true;
            }
            return false;
        }

        public override bool DeleteItem()
        {
            if (Global.HPPMode && gridControl.EditControl == null)
            {
                gridControl.DeleteUsingDeleteManager(null);
                return true;
            }
            return false;
        }

        public override void FillInGrid(FillType type)
        {
            if (Global.HPPMode && gridControl.EditControl == null)
            {
                gridControl.FillInGrid(type);
            }
        }

        public override bool ClearContent()
        {
            // Outside HPP mode nothing is cleared. Otherwise the items of this view are refreshed
            // and redo is turned off, whether or not anything was cleared.
            if (!Global.HPPMode) return false;
            bool cleared = gridControl.ClearContent();
            Global.app.RefreshItems(true, View.Name);
            CanRedoTasks = false;
            return cleared;
        }

        // INSERT

        public override void InsertNewItem()
        {
            // The flag is the only difference from InsertBlankItem, which passes true.
            gridControl.InsertTask(false);
        }

        public override void InsertBlankItem()
        {
            gridControl.InsertTask(true);
        }

        public override Task InsertSubproject()
        {
            return gridControl.InsertSubprojectTask();
        }

        public override int InsertNewRecurringItem(ArrayList taskDates, RecurringTask recurringInfo, string duration, bool shouldDeleteTask)
        {
            return gridControl.InsertRecurringTask(taskDates, recurringInfo, duration, shouldDeleteTask);
        }

        public override void InsertSummaryTask()
        {
            gridControl.InsertSummaryTask();
        }

        public override Task InsertMilestone()
        {
            return gridControl.InsertMilestone();
        }

        public override void InsertColumn()
        {
            gridControl.InsertColumn();
        }

        public override void HideColumn()
        {
            gridControl.HideColumn();
        }

        // OUTLINE

        public override void CollapseAll() { gridControl.CollapseAll(); }
        public override void ExpandAll() { gridControl.ExpandAll(); }
        public override void ShowLevel(int level) { gridControl.ShowLevel(level); }
        public override void ExpandSelected() { gridControl.ExpandSelected(); }
        public override void CollapseSelected() { gridControl.CollapseSelected(); }
        public override void DefaultExpand() { gridControl.DefaultExpand(); }
        public override void IndentSelected() { gridControl.IndentSelected(1); }
        public override void OutdentSelected() { gridControl.OutdentSelected(1); }
        /// <summary>
        /// Indent and Outdent do the same as IndentSelected and OutdentSelected: one level at a
        /// time.
        /// </summary>
        public override void Indent() { gridControl.IndentSelected(1); }
        public override void Outdent() { gridControl.OutdentSelected(1); }
        public override void Link() { gridControl.LinkTasks(); }
        public override void Unlink() { gridControl.UnlinkTasks(); }
        public override void SelectAll() { gridControl.SelectAll(true); }

        // TEXT STYLES

        public override void GetTextStyle(ref TextStyleEx _style)
        {
            _style = gridControl.GetTextStyle();
        }

        public override void UpdateTextStyle(TextStyleFields field, object value)
        {
            gridControl.UpdateTextStyle(field, value);
            // Formatting changes mark the application's file as changed.
            Global.app.changesWereMade = true;
        }

        public override void ClearFormatting()
        {
            gridControl.ClearFormatting();
            Global.app.changesWereMade = true;
        }

        // FIND / GO TO

        public override void FindTasks_Initiate()
        {
            // Index and MaximumIndex are positions in TRows, counting hidden rows too, not
            // positions among visible rows.
            FindTasks_status.MaximumIndex = gridControl.TRows.Count - 1;
            TRow focused = gridControl.FocusedCell != null ? gridControl.FocusedCell.PRow : null;
            if (focused == null)
            {
                // With no focused cell, the search starts at row 0 and goes down.
                FindTasks_status.Index = 0;
                FindTasks_status.Direction = FindTasks_Status.EDirection.Down;
                return;
            }
            int index = 0;
            foreach (TRow row in gridControl.TRows)
            {
                // If the focused row is hidden, no row matches and Index keeps its earlier value.
                if (row.Visible && row == focused)
                {
                    FindTasks_status.Index = index;
                    break;
                }
                index++;
            }
        }

        public override int ReplaceWith()
        {
            TRow focused = gridControl.FocusedCell != null ? gridControl.FocusedCell.PRow : null;
            return ComputeReplaceWith(focused, false);
        }

        public override int ReplaceAllWith()
        {
            return ComputeReplaceAllWith(gridControl, false);
        }

        public override bool FindTasks_FindNext()
        {
            if (FindTasks_status.Direction == FindTasks_Status.EDirection.Down)
            {
                // index counts every row and visibleIndex only shown rows; the first compares with
                // Index, the second sets the scroll bar.
                int index = 0, visibleIndex = 0;
                foreach (TRow row in gridControl.TRows)
                {
                    if (row.Visible)
                    {
                        // The comparison is strictly greater, so the row at Index itself, the last
                        // match or the focused row, is skipped.
                        if (index > FindTasks_status.Index && FindTasks_DoesThisTaskMatches(row.Tag, View.ItemsType))
                        {
                            gridControl.KeyControl = false;
                            gridControl.SelectRow(row, true);
                            gridControl.FocusedCell = row.Cells[1];
                            vScrollBar.RaiseEvents = true;
                            vScrollBar.ToRefreshRealScroll = true;
                            // The scroll value is one row above the match: a match at visible row
                            // 5 sets it to 4, and a match at visible row 0 gives the minimum.
                            vScrollBar.Value = Math.Max(vScrollBar.Minimum, visibleIndex - 1);
                            Invalidate(true);
                            FindTasks_status.Index = index;
                            return true;
                        }
                        visibleIndex++;
                    }
                    index++;
                }
            }
            else
            {
                // Searching upward starts one row above Index, capped at the last row; with Index
                // 10 it starts at row 9 and walks back over visible rows only.
                for (int i = Math.Min(gridControl.TRows.Count - 1, FindTasks_status.Index - 1); i >= 0; i--)
                {
                    TRow row = gridControl.TRows[i];
                    if (row.Visible && FindTasks_DoesThisTaskMatches(row.Tag, View.ItemsType))
                    {
                        // Unlike the downward search, which calls SelectRow, this only clears
                        // Selected on the row at Index and sets it on the match.
                        gridControl.TRows[FindTasks_status.Index].Selected = false;
                        row.Selected = true;
                        gridControl.FocusedCell = row.Cells[1];
                        vScrollBar.RaiseEvents = true;
                        vScrollBar.ToRefreshRealScroll = true;
                        // GetRowVisibleIndex turns the TRows position into a visible position
                        // before the scroll bar is set one row above it.
                        vScrollBar.Value = Math.Max(vScrollBar.Minimum, gridControl.GetRowVisibleIndex(i) - 1);
                        Invalidate(true);
                        FindTasks_status.Index = i;
                        return true;
                    }
                }
            }
            // No match in the chosen direction leaves Index and the selection unchanged.
            return false;
        }

        public override void GoToID(object mObject, int mID)
        {
            // The loop does not stop at a match: each visible row whose task has the given
            // VisibleID is selected in turn, so the last one sets the scroll position. Visible
            // rows holding no task still count toward visibleIndex.
            int visibleIndex = 0;
            foreach (TRow row in gridControl.TRows)
            {
                if (row.Visible)
                {
                    Task task = row.Tag as Task;
                    if (task != null && task.VisibleID == mID)
                    {
                        gridControl.KeyControl = false;
                        gridControl.SelectRow(row, true);
                        vScrollBar.ToRefreshRealScroll = true;
                        vScrollBar.RaiseEvents = true;
                        vScrollBar.Value = Math.Max(vScrollBar.Minimum, visibleIndex - 1);
                        Invalidate(true);
                    }
                    visibleIndex++;
                }
            }
        }

        public override bool LinkTasks()
        {
            return false;
        }

        // TOOL WINDOWS

        private Task FocusedTask()
        {
            // Null when nothing is focused, or when the focused row holds no task, a null task or
            // a group; the tool window commands then do nothing.
            if (gridControl.FocusedCell == null || gridControl.FocusedCell.PRow.Tag == null) return null;
            Task task = gridControl.FocusedCell.PRow.Tag as Task;
            return task == null || task.IsNull || task.IsGroup ? null : task;
        }

        public override void SetAssignments()
        {
            Task task = FocusedTask();
            if (task != null)
            {
                ShowAssignResources?.Invoke(gridControl.mFile, new ArrayList { task });
            }
        }

        public override void TaskInformation()
        {
            Task task = FocusedTask();
            if (task == null) return;
            // Recurring may be null: null or false opens the normal task dialog, and true opens
            // the recurring one with false as its second argument.
            if (task.Recurring == null || !(bool)task.Recurring)
                ShowTaskInfo?.Invoke(task);
            else
                ShowRecurringTaskInfo?.Invoke(task, false);
        }

        public override void TaskNotes()
        {
            Task task = FocusedTask();
            if (task != null) ShowTaskInfoNotes?.Invoke(task);
        }

        public override void AddToMyCalendar()
        {
            Task task = FocusedTask();
            if (task != null) ShowTaskNotification?.Invoke(task);
        }

        public override bool Undo() { return true; }
        public override bool Redo() { return true; }

        public override void Close()
        {
            gridControl.Init(null, null);
            gridControl.Invalidate(true);
        }

        public void UnwrapRows()
        {
            gridControl.ResetNumberOfRowsForWrappedRows();
        }

        void IDisposable.Dispose()
        {
            if (gridControl != null) ((IDisposable)gridControl).Dispose();
        }

        // PRINTING

        public override bool HasPrintData()
        {
            return gridControl.ItemsCount > 0;
        }

        public GridTimescaleViewsPrintComputations GridTimescaleViewsPrintComputations
        {
            get
            {
                // Built once and cached until ResetPagesCounters. The date range is either the
                // whole project, from the earliest start to the project finish, or the range set
                // in page setup. The page size is the printable area, and PrintStart may change it
                // through ref.
                if (_GridTimescaleViewsPrintComputations == null)
                {
                    MPPFile f = gridControl.mFile;
                    DateTime start = f.PageSetupTimescaleType == PageSetupTimescaleType.EntireProject ? f.EarliestStart : f.PageSetupTimescaleDateRangeStart;
                    DateTime finish = f.PageSetupTimescaleType == PageSetupTimescaleType.EntireProject ? f.ProjectHeader.FinishDate : f.PageSetupTimescaleDateRangeFinish;
                    SizeF pageSize = PrintEngine.GetUsefulAreaOfThePage(PageSettings.PrinterSettings.DefaultPageSettings).Size;
                    ScreenControl.PrintStart(this, ref pageSize);

                    // Zoom choice: Adjust uses exactly AdjustTo percent, and any other mode but
                    // Fit uses 100. Fit tries 100, 99 and so on down to 10, keeping the first zoom
                    // whose page columns and rows fit within FitTo; if none fits, 10 stays.
                    int from = 100, to = 100;
                    if (PageSettings.Scaling == ScalingType.Adjust) from = to = PageSettings.AdjustTo;
                    else if (PageSettings.Scaling == ScalingType.Fit) to = 10;
                    for (int i = from; i >= to; i--)
                    {
                        // Each try releases the previous computation before replacing it.
                        if (_GridTimescaleViewsPrintComputations != null) _GridTimescaleViewsPrintComputations.Dispose();
                        _GridTimescaleViewsPrintComputations = new GridTimescaleViewsPrintComputations(gridControl, true, null,
                            start, finish, new Point(i, i), -1, -1, PageSettings, pageSize);
                        // Only Fit needs the trial Compute(true); the other modes leave the loop
                        // after one construction.
                        if (PageSettings.Scaling != ScalingType.Fit) break;
                        _GridTimescaleViewsPrintComputations.Compute(true);
                        if (_GridTimescaleViewsPrintComputations.NumberOfColumns <= PageSettings.FitTo.Width &&
                            _GridTimescaleViewsPrintComputations.NumberOfRowsWithGrid <= PageSettings.FitTo.Height)
                            break;
                    }
                    // The chosen layout is computed once more without the trial flag before it is
                    // returned.
                    _GridTimescaleViewsPrintComputations.Compute();
                }
                return _GridTimescaleViewsPrintComputations;
            }
        }

        void IPrintable.PrintStart(RectangleF UsefullPageSize)
        {
            ResetPagesCounters();
            // Reading the property right after the reset builds a fresh layout for this print run
            // from the current settings.
            var computations = GridTimescaleViewsPrintComputations;
        }

        void IPrintable.PrintEnd()
        {
            GridTimescaleViewsPrintComputations.Dispose();
            // After this the cache is empty, so the next read builds the layout again.
            ResetPagesCounters();
        }

        public int NumberOfColumns
        {
            get { return GridTimescaleViewsPrintComputations.NumberOfColumns; }
        }

        public bool HasDataToPrint
        {
            get { return gridControl.TRows.Count > 0; }
        }

        public int NumberOfRows
        {
            get { return GridTimescaleViewsPrintComputations.NumberOfRows; }
        }

        public int NumberOfPages
        {
            get { return GridTimescaleViewsPrintComputations.NumberOfPages; }
        }

        public void ResetPagesCounters()
        {
            if (_GridTimescaleViewsPrintComputations != null) _GridTimescaleViewsPrintComputations.Dispose();
            _GridTimescaleViewsPrintComputations = null;
        }

        string IPrintable.Name { get { return gridControl.mFile.ProjectHeader.ProjectTab; } }

        PageSettings IPrintable.PageSettings
        {
            get { return PageSettings.GetPrinterSettings().DefaultPageSettings; }
        }

        public void PrintPage(PrintPageEventArgs e, int index)
        {
            // The shared page parts come from ScreenControl.PrintPage first. Then the page entry
            // decides: a grid page draws its chosen rows and columns of the grid at the page zoom,
            // and a notes page draws its note lines. A timescale page without grid gets nothing
            // more here.
            ScreenControl.PrintPage(this, ref e, this, index);
            object page = GridTimescaleViewsPrintComputations.PagesInfo[index];
            if (page is PageInfoGridTimescale)
            {
                PageInfoGridTimescale pageInfo = (PageInfoGridTimescale)page;
                if (pageInfo.IncludesGrid)
                {
                    gridControl.Print(e.Graphics, e.MarginBounds.Location, pageInfo.Zoom, pageInfo.GridRowsIndexes, pageInfo.GridColumnsIndexes);
                }
            }
            else if (page is PageInfoNotes)
            {
                PageInfoNotes pageInfo = (PageInfoNotes)page;
                NotesPrintComputations.PrintPage(e, pageInfo.Lines, pageInfo.Zoom);
            }
        }

        public bool IsPageBlank(int index)
        {
            // index is a position in PagesInfo; every entry is read as a PageInfoBase.
            return ((PageInfoBase)GridTimescaleViewsPrintComputations.PagesInfo[index]).IsBlank;
        }

        public void SetPageIsBlank(int index)
        {
            ((PageInfoBase)GridTimescaleViewsPrintComputations.PagesInfo[index]).IsBlank = true;
        }
    }
}
