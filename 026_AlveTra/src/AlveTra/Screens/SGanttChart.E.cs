/*
 * Runs the gantt screen's commands by passing them to a grid control on the left and a gantt chart
 * control on the right, and keeps the two aligned row by row. Fill, FillControlsAgain and
 * SetVisibleListItemsForLowerView set up both controls with the same file, view and items, then
 * restore the shared vertical scroll bar. ScrollVTo, the find methods and GoToID move that bar.
 * SetChartHorizontalScroll builds the timescale scroll range from the visible items' dates, which
 * stay cached until reset to DateTime.MaxValue. Printing takes two routes: Print steps a stage
 * number in PrintData, while the IPrintable members draw pages precomputed by a lazily built
 * GridTimescaleViewsPrintComputations.
 */
using System;
using ValdeTra.Mpp;
using AlveTra.Gantt_Chart;
using System.Linq;
using ValdeTra.Support.Collections;
using AlveTra.GridControl;
using ValdeTra;
using ValdeTra.support.Fill;
using AlveTra.PseudoInteractions;
using AlveTra.PseudoDrawing;

namespace AlveTra.Screens
{
    public partial class SGanttChart : ScreenControl
    {
        /// <summary>
        /// True while the grid has an open cell editor. The grid's EditControlChanged handler in
        /// the constructor sets it and disables the vertical scroll bar in the same step. ScrollVTo
        /// refuses to move while it is set, unless Global.IsTablet.
        /// </summary>
        public bool IsInEditMode { get; set; } = false;
        /// <summary>
        /// Set by SetVisibleListItemsForLowerView. While true, Fill leaves the vertical position
        /// where ResetScroll put it and does not scroll back to the view's saved ScrollIndex.
        /// </summary>
        private bool resetScroll = false;
        /// <summary>
        /// Date span the timescale scroll range was last computed from. DateTime.MaxValue in either
        /// field marks the span as not computed, so the next SetChartHorizontalScroll call
        /// recomputes both from the visible items.
        /// </summary>
        private DateTime leftScrollDate = DateTime.MaxValue, rightScrollDate = DateTime.MaxValue;

        //Returns whether the grid is currently editing a cell.
        public override bool IsInEdit()
        {
            // Asks the grid directly on each call, unlike IsInEditMode, which is a flag cached
            // from the grid's edit-control event.
            return gridControl.IsInEdit();
        }

        //Called after the screen has been activated.
        public override void ActionsAfterActivated()
        {
            // Base activation runs first. Then the splitter handler is enabled and called
            // directly, rows are expanded to their default state, and the grid takes keyboard
            // focus.
            base.ActionsAfterActivated();
            splitter_SplitterMovedAllowed = true;
            splitter_SplitterMoved(splitter, null);
            DefaultExpand();
            gridControl.Focus();
        }

        public override void ApplyOptions()
        {
            // The grid applies the options to itself; the gantt chart only needs a full repaint,
            // child controls included, to show them.
            gridControl.ApplyOptions();
            ganttControl.Invalidate(true);
        }

        public override void AutoFilterActivate(bool Active)
        {
            // The AutoFilter state is shown by turning the grid's right-hand column buttons on or
            // off.
            gridControl.RightButtons_Activate(Active);
        }

        public override bool CopyToClipboard()
        {
            // Copying is refused while a cell editor is open, and false tells the caller the
            // grid's copy manager did not run. Unlike paste, cut and delete, copying does not
            // depend on Global.HPPMode.
            if (gridControl.EditControl == null)
            {
                gridControl.CopyUsingCopyPasteManager();
                return true;
            }
            else return false;
        }

        public override bool PasteFromClipboard()
        {
            // Pasting needs both Global.HPPMode and no open cell editor. In any other case nothing
            // happens and false is returned.
            if (Global.HPPMode)
            {
                if (gridControl.EditControl == null)
                {
                    gridControl.PasteUsingCopyPasteManager();
                    return true;
                }
            }
            return false;
        }

        public override bool CutToClipboard()
        {
            // Same gate as paste: Global.HPPMode must be set and no cell editor may be open before
            // the grid's cut manager runs.
            if (Global.HPPMode)
            {
                if (gridControl.EditControl == null)
                {
                    gridControl.CutUsingCutManager();
                    return true;
                }
            }
            return false;
        }

        public override bool DeleteItem()
        {
            if (Global.HPPMode)
            {
                if (gridControl.EditControl == null)
                {
                    // Null is passed to the grid's delete manager, under the same Global.HPPMode
                    // and no-editor checks as cut and paste.
                    gridControl.DeleteUsingDeleteManager(null);
                    return true;
                }
            }
            return false;
        }

        public override void FillInGrid(FillType type)
        {
            // Filling cells by the given FillType has the same Global.HPPMode and no-editor
            // conditions but reports nothing back.
            if (Global.HPPMode)
            {
                if (gridControl.EditControl == null)
                {
                    gridControl.FillInGrid(type);
                }
            }
        }

        public override bool ClearContent()
        {
            // Returns false without touching the grid when Global.HPPMode is off.
            if (!Global.HPPMode) return false;

            bool cleared = gridControl.ClearContent();
            // Items for this view are refreshed and redo is turned off even when the grid reports
            // that nothing was cleared. The caller still gets the grid's result.
            Global.app.RefreshItems(true, View.Name);
            CanRedoTasks = false;
            return cleared;
        }

        public override void InsertNewItem()
        {
            // False asks the grid for a normal new task; InsertBlankItem below passes true for a
            // blank one.
            gridControl.InsertTask(false);
        }

        public override void InsertBlankItem()
        {
            gridControl.InsertTask(true);
        }

        public override Task InsertSubproject()
        {
            // The grid creates the subproject task, and that Task is returned to the caller.
            return gridControl.InsertSubprojectTask();
        }

        public override void ShowInsertNewRecurringItem()
        {
            if (gridControl.FocusedCell == null) return;
            if (gridControl.TRows.IndexOf(gridControl.FocusedCell.PRow) == 0)
            {
                MPPFile file = View.mFile;
                if (file.ProjectHeader.ShowProjectSummaryTask && gridControl.FocusedCell.PRow.Tag != null &&
                    (gridControl.FocusedCell.PRow.Tag == file.ProjectTask || file.ProjectTask == null))
                {
                }
            }
        }

        public override int InsertNewRecurringItem(ArrayList taskDates, RecurringTask recurringInfo, string duration, bool shouldDeleteTask)
        {
            // Task dates, recurrence info, duration and the delete flag go straight to the grid,
            // and its integer result is returned unchanged.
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

        //The expand/collapse methods below suspend gantt chart repaints while the grid changes, then repaint once.
        public override void CollapseAll()
        {
            ganttControl.AllowExpandCollapseInvalidate = false;
            gridControl.CollapseAll();
            ganttControl.AllowExpandCollapseInvalidate = true;
            // The flag is restored before the single repaint of panelTasks, so the gantt panel is
            // redrawn once, after the grid has finished changing its rows.
            ganttControl.panelTasks.Invalidate(true);
        }

        public override void ExpandAll()
        {
            ganttControl.AllowExpandCollapseInvalidate = false;
            gridControl.ExpandAll();
            ganttControl.AllowExpandCollapseInvalidate = true;
            ganttControl.panelTasks.Invalidate(true);
        }

        public override void ShowLevel(int level)
        {
            ganttControl.AllowExpandCollapseInvalidate = false;
            gridControl.ShowLevel(level);
            ganttControl.AllowExpandCollapseInvalidate = true;
            ganttControl.panelTasks.Invalidate(true);
        }

        public override void ExpandSelected()
        {
            ganttControl.AllowExpandCollapseInvalidate = false;
            gridControl.ExpandSelected();
            ganttControl.AllowExpandCollapseInvalidate = true;
            ganttControl.panelTasks.Invalidate(true);
        }

        public override void CollapseSelected()
        {
            ganttControl.AllowExpandCollapseInvalidate = false;
            gridControl.CollapseSelected();
            ganttControl.AllowExpandCollapseInvalidate = true;
            ganttControl.panelTasks.Invalidate(true);
        }

        public override void DefaultExpand()
        {
            ganttControl.AllowExpandCollapseInvalidate = false;
            gridControl.DefaultExpand();
            ganttControl.AllowExpandCollapseInvalidate = true;
            ganttControl.panelTasks.Invalidate(true);
        }

        public override void IndentSelected()
        {
            // Indent and outdent move the selection by one level, as Indent and Outdent further
            // down also do.
            gridControl.IndentSelected(1);
        }

        public override void OutdentSelected()
        {
            gridControl.OutdentSelected(1);
        }

        public override void ExportToCSV()
        {
        }

        //Fills both controls with the given items when this screen is used as the lower view.
        public override void SetVisibleListItemsForLowerView(ArrayList visibleItems)
        {
            // AllTasks is replaced by the caller's list, and both controls are set up from that
            // list instead of the view's full task set. resetScroll stops a later Fill from
            // scrolling back to the saved row.
            AllTasks = visibleItems;
            resetScroll = true;
            gridControl.Init(Global.app.mFile, View, visibleItems);
            ganttControl.Init(Global.app.mFile, View, visibleItems);
            gridControl.Invalidate(true);
            ganttControl.Invalidate(true);
        }

        //This method is used from other components in order to get the currently selected items
        public override ArrayList GetSelectedItems()
        {
            // The grid's current selection is handed out as an ArrayList built by ToArrayList.
            return gridControl.SelectedItems.ToArrayList();
        }

        //This override is used because of the Grid EditControl. When the Grid has EditControl otherwise
        //it returns false which means ToolWindow will of within the hierarchy
        public override void CloseEditControl()
        {
            // Any exception raised while hiding the editor is swallowed, so this call never throws
            // to its caller.
            try
            {
                if (gridControl.EditControl != null)
                {
                    gridControl.HideEditControl();
                }
            }
            catch { }
        }

        //This method sets the AllTasks property by taking the AllTasks from the View.
        public override void SetAllTasks()
        {
            AllTasks = View.GetAllTasks();
        }

        //This method passes all elements to the both gantt and grid control. It also sets the saved splitter
        //position, grid width, timescale horizontal scroll bar value.
        public override void Fill(MPPFile mFile, string ViewName)
        {
            // Base Fill runs before Filled is read below. Both controls are then set up from the
            // same file and view so that their row lists match.
            base.Fill(mFile, ViewName);

            /*This boolean is here because most release functions are duplicated (for example OnLoad
             * and ReleaseDataFromViews/SetDataFromViews, just to pass data). This line prevents from
             * setting the same values twice. */
            var tempCheck = Filled;

            // Filled is set before the controls are set up, so the scroll handlers, which check
            // Filled, respond to the scroll changes made in the steps that follow.
            Filled = true;
            SetAllTasks();
            ganttControl.Init(mFile, View);
            gridControl.Init(mFile, View);

            //Consume cpu time and resources only if files haven't been already filled
            if (!tempCheck)
            {
                // Splitter and grid panel setup runs only on the first Fill of this screen; later
                // calls skip this block because Filled was already true.
                int splitPosition = 766;
                if (splitPosition != View.Split)
                {
                    UpdateSplitterPosition(splitPosition);
                    splitter_SplitterMoved(default, default);
                }
                panelGrid.Size = new Size(View.Split, panelGrid.Size.Height);
            }

            //Grid and gantt chart are both filled, we can proceed with updating vertical scroll bar value
            int gridScrollIndex = View.ScrollIndex;

            // If the grid's ResetScroll flag is set, the shared bar goes to the top. Otherwise the
            // gantt takes the grid's real scroll position, so both keep showing the same rows.
            if (gridControl.ResetScroll)
            {
                vScrollBar.Value = 0;
            }
            else
            {
                ganttControl.vScroll = gridControl.vScrollBar_Value_Real;
            }

            // The range is the grid's item count plus nine; for example, 40 items give a Maximum
            // of 49.
            vScrollBar.Maximum = 9 + gridControl.ItemsCount;

            //Bring the chart on some sane position
            leftScrollDate = DateTime.MaxValue;
            // Both cached dates are reset to DateTime.MaxValue, so the call below recomputes the
            // timescale range from the current visible items.
            rightScrollDate = DateTime.MaxValue;
            SetChartHorizontalScroll(false);

            // Re-enables every screen capability after the controls are filled.
            SetOptions();

            // Unless lower-view mode set resetScroll, scrolls back to the view's saved row index,
            // read once both controls were filled.
            if (!resetScroll)
            {
                ScrollVTo(gridScrollIndex);
            }

            Invalidate(true);
        }


        //This method is the same as the previous one, with the exception that grid's ResetScroll
        //has been changed to false.
        public override void Fill(bool keepScroll, MPPFile mFile, string ViewName)
        {
            // Clearing ResetScroll makes the inner Fill keep the current vertical position instead
            // of jumping to the top.
            gridControl.ResetScroll = false;

            Fill(mFile, ViewName);


            //Bring the chart on some sane position
            leftScrollDate = DateTime.MaxValue;
            rightScrollDate = DateTime.MaxValue;
            SetChartHorizontalScroll(false);

            // Restored afterwards, so later plain Fill calls reset the vertical scroll to the top
            // again.
            gridControl.ResetScroll = true;
        }

        //This method is overriden in order to update the gantt and grid info.
        public override void FillControlsAgain()
        {
            base.FillControlsAgain();
            // The timescale position is captured before the controls are set up again and put back
            // after DefaultExpand, so refilling leaves the chart where the user had it.
            var hscroll_val = ganttControl.hScrollBar.Value;
            ganttControl.Init(gridControl.mFile, View);
            gridControl.Init(gridControl.mFile, View);

            DefaultExpand();

            ganttControl.hScrollBar.Value = hscroll_val;

            // The vertical range can only grow here. Scrolling again to the current value then
            // clamps it and realigns grid and gantt.
            ScrollRangeUpdate();
            ScrollVTo(vScrollBar.Value);

            // The cached dates are marked as not computed so the horizontal range is rebuilt from
            // the refreshed items.
            leftScrollDate = DateTime.MaxValue;
            rightScrollDate = DateTime.MaxValue;
            SetChartHorizontalScroll(false);

            Invalidate(true);
        }

        //This method sets the FindTasks_Options.Index. It iterates through the items and deals with the index 
        //and visibility. It's used for finding.
        public override void FindTasks_Initiate()
        {
            // MaximumIndex is the last raw row index, hidden rows included, which matches the raw
            // indexes that Index holds.
            FindTasks_status.MaximumIndex = gridControl.TRows.Count - 1;
            // The focused row, if any, becomes the search start point.
            var done_temp_variable = gridControl.FocusedCell; TRow prow;
            if (done_temp_variable == null)
            {
                prow = null;
            }
            else
            {
                prow = done_temp_variable.PRow;
            }
            TRow currentPRow = prow;


            // With no focused cell, the search starts at row 0 going down.
            if (currentPRow == null)
            {
                FindTasks_status.Index = 0;
                FindTasks_status.Direction = FindTasks_Status.EDirection.Down;
            }
            else
            {
                int firstSelectedIndex = 0;
                // The counter advances for every row, visible or not, so Index ends up as the raw
                // position of the focused row. If that row is hidden, no match is made and Index
                // keeps its old value.
                foreach (TRow row in gridControl.TRows)
                {
                    if (row.Visible)
                    {
                        if (row == currentPRow)
                        {
                            FindTasks_status.Index = firstSelectedIndex;
                            break;
                        }
                    }
                    firstSelectedIndex++;
                }
            }
        }

        //This method is overriden. Find and replace is used from other classes and this methods
        //simplify the call, since it redirects it to different (major) functions for more locality.
        public override int ReplaceWith()
        {
            // Replace starts at the focused row, or at null when no cell is focused.
            TRow currentRow = (gridControl.FocusedCell == null ? null : gridControl.FocusedCell.PRow);
            return ComputeReplaceWith(currentRow, false);
        }

        //Same as above method but this is used when we want to replace all.
        public override int ReplaceAllWith()
        {
            // Replace-all gets the whole grid to work through.
            return ComputeReplaceAllWith(gridControl, false);
        }

        //This method finally finds the next match. It sets the position and offset for the gantt chart and
        //grid so they align correctly after the call. 
        public override bool FindTasks_FindNext()
        {
            // Going down, index counts raw rows and firstSelectedIndex counts visible rows. Only
            // visible rows after FindTasks_status.Index are examined, so the start row itself is
            // skipped.
            if (FindTasks_status.Direction == FindTasks_Status.EDirection.Down)
            {
                int index = 0;
                int firstSelectedIndex = 0;
                foreach (TRow row in gridControl.TRows)
                {
                    if (row.Visible)
                    {
                        if (index > FindTasks_status.Index)
                        {
                            var task = row.Tag;
                            if (FindTasks_DoesThisTaskMatches(task, View.ItemsType))
                            {
                                // Keyboard control is turned off, the match becomes the single
                                // selected row, and its cell at index 1 takes the focus.
                                gridControl.KeyControl = false;
                                gridControl.SelectRow(row, true);
                                gridControl.FocusedCell = row.Cells[1];
                                vScrollBar.RaiseEvents = true;
                                vScrollBar.ToRefreshRealScroll = true;
                                // Scrolls so the match sits one row below the top of the view.
                                // Math.Max keeps a match on visible row 0 at Minimum; for example,
                                // visible index 12 gives a scroll value of 11.
                                vScrollBar.Value = Math.Max(vScrollBar.Minimum, firstSelectedIndex - 1);
                                Invalidate(true);
                                // The raw index is stored so the next search continues after this
                                // row.
                                FindTasks_status.Index = index;
                                return true;
                            }
                        }
                        firstSelectedIndex++;
                    }
                    index++;
                }
            }
            else
            {
                // Going up, the search starts one raw row above Index, capped at the last row, and
                // walks down to row 0. Hidden rows are skipped.
                for (var i = Math.Min(gridControl.TRows.Count - 1, FindTasks_status.Index - 1); i >= 0; i--)
                {
                    TRow row = gridControl.TRows[i];
                    if (row.Visible)
                    {
                        var task = row.Tag;
                        if (FindTasks_DoesThisTaskMatches(task, View.ItemsType))
                        {
                            // The row at the previous Index is deselected and the match selected
                            // directly, whereas the downward search uses SelectRow.
                            gridControl.TRows[FindTasks_status.Index].Selected = false;
                            row.Selected = true;
                            gridControl.FocusedCell = row.Cells[1];
                            vScrollBar.RaiseEvents = true;
                            vScrollBar.ToRefreshRealScroll = true;
                            // The scroll value comes from the match's visible index minus one,
                            // clamped at Minimum, as in the downward branch.
                            vScrollBar.Value = Math.Max(vScrollBar.Minimum, gridControl.GetRowVisibleIndex(i) - 1);
                            Invalidate(true);
                            FindTasks_status.Index = i;
                            return true;
                        }
                    }
                }
            }
            // With no match, false is returned and selection, focus and scroll stay as they were.
            return false;
        }

        //This method searches all tasks and if there is a task that has VisibleID equal to the input argument
        //selects that task (row), and also adjusts scroll bars.
        public override void GoToID(object mObject, int mID)
        {
            int visibleIndex = 0;
            // visibleIndex counts only visible rows. The loop does not stop at a match, so if
            // several tasks share the VisibleID, the last one ends up selected and scrolled to.
            // Rows whose tag is not a Task are counted but never matched.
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
                        // Places the found row one line below the top of the view, never below
                        // Minimum.
                        vScrollBar.Value = Math.Max(vScrollBar.Minimum, visibleIndex - 1);
                        Invalidate(true);
                    }
                    visibleIndex++;
                }
            }
        }

        //This method is in charge of going to date and forcing appropriate scroll.
        public override void GoToDate(DateTime mDate)
        {
            // The date is compared with the project's earliest start and its header finish date.
            // An earlier date scrolls to the bar's Minimum, and a later one to Maximum minus
            // LargeChange so the last full screen shows. Any date in between, bounds included, is
            // scrolled to directly.
            DateTime start = Global.app.mFile.EarliestStart;
            DateTime finish = (Global.app.mFile.ProjectHeader.FinishDate);

            int later = DateTime.Compare(mDate, start);
            if (later < 0) ganttControl.ScrollHTo(ganttControl.hScrollBar.Minimum);
            else
            {
                later = DateTime.Compare(finish, mDate);
                if (later < 0)
                    ganttControl.ScrollHTo(ganttControl.hScrollBar.Maximum - ganttControl.hScrollBar.LargeChange);
                else
                    ganttControl.ScrollHTo(mDate);
            }
        }

        //This method inserts column. As the previous method, it calls the specific grid method.
        public override void InsertColumn()
        {
            gridControl.InsertColumn();
        }

        //Same as previous.
        public override void HideColumn()
        {
            gridControl.HideColumn();
        }

        //Linking cannot be done through this window, return false since there is no reason to show the
        //box that informs user it was not done.
        public override bool LinkTasks()
        {
            return false;
        }

        public override bool HasPrintData()
        {
            // Based on the grid's item count, unlike HasDataToPrint, which counts the grid's rows.
            return gridControl.ItemsCount > 0;
        }

        //This method gets the data. Note that for grouping tasks for information rows it increments the offset
        //taking into account whether or not project has project summary.
        public override void PrintStart(object sender, PrintEventArgs e)
        {
            base.PrintStart(sender, e);
            // A print with no tasks is cancelled before any print data is set.
            if (AllTasks.Count == 0)
            {
                e.Cancel = true;
                return;
            }

            // Legend and footer heights are taken out of the usable page area when Fit scaling
            // picks the grid zoom on the first page.
            PrintData.LegendHeight = 100;
            PrintData.FooterHeight = 30;
            // The separator starts at the splitter position; stage 8 later replaces it with the
            // width the grid columns actually drew.
            PrintData.HorizontalSeparatorPosition = splitter.SplitPosition;

            // Stage 8 (grid columns) is the first stage of every print run.
            PrintData.Stage = 8;

            // Printed grid rows start at index 1 when the project summary task is shown and at
            // index 2 when it is not. Stage 1 subtracts the same 1 or 2 from the visible start to
            // find the chart's first line.
            PrintData.InformationRowStart = 1 + (Global.app.mFile.ProjectHeader.ShowProjectSummaryTask ? 0 : 1);
            PrintData.InformationRowFinish = -1;

            ganttControl.SetPrintStart();
        }

        //This method prints the graphic
        public override void Print(object sender, PrintPageEventArgs e)
        {
            // Each pass of the outer loop renders one page. When a page range is chosen, pages
            // before FromPage are drawn and thrown away by looping on the same Graphics, which is
            // cleared to white each time. PrintData.Stage chooses the content: 8 is grid columns,
            // 1 is the chart part, 1000 is a legend page, 1001 is notes and 1002 is a filler page.
            do
            {
                e.Graphics.Clear(Color.White);

                // Zoom is chosen only while PrintData.TotalPages is still zero, so later pages
                // reuse the first page's zoom.
                if (PrintData.TotalPages == 0)
                {
                    switch (PageSettings.Scaling)
                    {
                        case (ScalingType.Default):
                            {
                                gridControl.ZoomX = 100;
                                gridControl.ZoomY = 100;
                            }
                            break;
                        case (ScalingType.Adjust):
                            {
                                gridControl.ZoomX = PageSettings.AdjustTo;
                                gridControl.ZoomY = PageSettings.AdjustTo;
                            }
                            break;
                        case (ScalingType.Fit):
                            {
                                // The usable area is the margin box minus the legend, header and
                                // footer heights; the fit test below runs against this reduced
                                // size.
                                RectangleF useable = new RectangleF(e.MarginBounds.Left, e.MarginBounds.Top,
                                    e.MarginBounds.Width, e.MarginBounds.Height - PrintData.LegendHeight - PrintData.HeaderHeight - PrintData.FooterHeight);
                                gridControl.ZoomY = 100;
                                // ZoomY starts at 100 and drops by 2 while it is above 25 and the
                                // grid would still need more vertical pages than FitTo.Height. If
                                // no zoom fits, it stops at 24 (26 minus 2), which the 10 to 100
                                // clamp keeps.
                                while (gridControl.ZoomY > 25 && gridControl.PrintPagesOccupiedAtZoom(useable.Size, gridControl.ZoomX, gridControl.ZoomY).Y >
                                    PageSettings.FitTo.Height)
                                    gridControl.ZoomY-=2;
                                    
                                gridControl.ZoomY = Math.Max(Math.Min(gridControl.ZoomY, 100), 10);
                                // The horizontal zoom copies the vertical one, so the grid keeps
                                // its proportions.
                                gridControl.ZoomX = gridControl.ZoomY;
                            }
                            break;
                    }
                }

                // Grid and chart stages lay pages out horizontally. Other stages switch to
                // vertical only when the page count is a whole multiple of PageColumns.
                if (PrintData.Stage == 1 || PrintData.Stage == 8) PrintData.PrintDirection = PrintUtility.PrintDirection.Horizontal;
                else
                {
                    if (PrintData.TotalPages % PrintData.PageColumns == 0)
                        PrintData.PrintDirection = PrintUtility.PrintDirection.Vertical;
                    else PrintData.PrintDirection = PrintUtility.PrintDirection.Horizontal;
                }

                // Stage 1 with InformationColumnFinish at -1 is the mark left by a finished row
                // band that has more rows below it. The page then returns to the grid stage, going
                // vertically, for the next band.
                if (PrintData.Stage == 1 && PrintData.InformationColumnFinish == -1)
                {
                    PrintData.PrintDirection = PrintUtility.PrintDirection.Vertical;
                    PrintData.Stage = 8;
                }

                RectangleF pageMargin;
                // StartNewPage supplies the drawable margin rectangle. The previous clip is saved
                // so it can be restored at the end of the page.
                PrintData.StartNewPage(e, out pageMargin);

                Rectangle holdClip = e.Graphics.Clip;
                e.Graphics.SetClip(pageMargin);

                // Each stage below decides for itself whether another page follows.
                e.HasMorePages = false;

                // With PrintColumns, every page that would start with the chart starts again with
                // the chosen grid columns.
                if (PageSettings.PrintColumns && PrintData.Stage == 1) PrintData.Stage = 8;
                bool printAgain = false;
                // Stage 8 sets printAgain after drawing its columns, so the same pass runs stage 1
                // and draws the chart to their right on the same page. Stage 1 clears the flag
                // again.
                do
                {
                    switch (PrintData.Stage)
                    {
                        case 8:
                            {
                                int stage = 1;
                                try
                                {
                                    // The grid part's width is the splitter position, capped at
                                    // the page width. PrintColumns or PrintAllColumns let the
                                    // columns use the full width.
                                    float width = PrintData.HorizontalSeparatorPosition < pageMargin.Width ? PrintData.HorizontalSeparatorPosition : pageMargin.Width;
                                    if (PageSettings.PrintColumns || PageSettings.PrintAllColumns) width = pageMargin.Width;
                                    // getFirst marks the first horizontal page. Only that page
                                    // collects task notes, and it applies a different
                                    // PrintColumnsCount rule.
                                    bool getFirst = PrintData.PageColumn == 1;

                                    stage = 2;
                                    ArrayList columnsToShow = new ArrayList();
                                    // Column 0 is always taken first, and its width starts the
                                    // running total exW.
                                    columnsToShow.Add(gridControl.TColumns[0]);
                                    int exW = gridControl.TColumns[0].Width;
                                    // Without PrintColumns or PrintAllColumns, columns start where
                                    // the grid is horizontally scrolled to, skipping those
                                    // scrolled out of view. Either setting starts from column 1.
                                    int firstIndex = gridControl.hScrollBar.Value + 1;
                                    if (PageSettings.PrintAllColumns) firstIndex = 1;
                                    if (PageSettings.PrintColumns) firstIndex = 1;
                                    for (int j = firstIndex; j < gridControl.TColumns.Count; j++)
                                    {
                                        // Zero-width columns are never printed.
                                        if (gridControl.TColumns[j].Width == 0) continue;
                                        // On the first horizontal page with PrintColumns, columns
                                        // before index PrintColumnsCount are always taken. Later
                                        // ones are taken only while the unzoomed total stays
                                        // within the splitter position. On later pages, selection
                                        // stops once PrintColumnsCount columns, column 0 included,
                                        // are held.
                                        if (PageSettings.PrintColumns)
                                        {
                                            if (getFirst)
                                            {
                                                if (j >= PageSettings.PrintColumnsCount)
                                                {
                                                    if (exW + gridControl.TColumns[j].Width > splitter.SplitPosition) { break; }
                                                }
                                            }
                                            else
                                            {
                                                if (columnsToShow.Count >= PageSettings.PrintColumnsCount) break;
                                            }
                                        }
                                        // The default mode takes columns while their unzoomed
                                        // widths fit left of the splitter, as on screen. For
                                        // example, with column 0 at 40 and the splitter at 300,
                                        // columns of 100 and 150 are taken (total 290) and the
                                        // next one of 100 stops the loop.
                                        if (!PageSettings.PrintColumns && !PageSettings.PrintAllColumns)
                                            if (exW + gridControl.TColumns[j].Width > splitter.SplitPosition) break;
                                        columnsToShow.Add(gridControl.TColumns[j]);
                                        exW += gridControl.TColumns[j].Width;
                                    }

                                    stage = 3;
                                    // dx is the zoomed width used on the current horizontal page,
                                    // and dy is the 1-based page being filled. Only columns that
                                    // land on page PrintData.PageColumn are kept.
                                    int dx = 0;
                                    int dy = 1;
                                    ArrayList visibleColumns = new ArrayList();
                                    bool moreVertical = false;
                                    foreach (TColumn column in columnsToShow)
                                    {
                                        // Zoom uses integer division, so a 75-pixel column at
                                        // ZoomX 50 becomes 37.
                                        int zoomedWidth = column.Width * gridControl.ZoomX / 100;
                                        if (PageSettings.PrintColumns)
                                        {
                                            // With PrintColumns, a column that does not fit is
                                            // left out instead of moving to another page.
                                            if (dx + zoomedWidth <= width)
                                            {
                                                dx += zoomedWidth;
                                                visibleColumns.Add(column);
                                            }
                                        }
                                        else
                                        {
                                            // Columns that belong to earlier pages are walked
                                            // past. dx grows until a column overflows, then dy
                                            // moves on and the same column is tested on the next
                                            // page. Example: width 500 and zoomed widths 200, 200,
                                            // 200 on page 2 — the first two fill page 1, the third
                                            // overflows, dy becomes 2, and the third is the column
                                            // printed.
                                            if (dy < PrintData.PageColumn)
                                            {
                                                if (dx + zoomedWidth <= width) { dx += zoomedWidth; }
                                                else { dy++; dx = 0; }
                                            }
                                            // On the target page, a column that does not fit ends
                                            // the page and sets moreVertical, so a later page
                                            // continues with the remaining columns.
                                            if (dy == PrintData.PageColumn)
                                            {
                                                if (dx + zoomedWidth <= width)
                                                {
                                                    dx += zoomedWidth;
                                                    visibleColumns.Add(column);
                                                }
                                                else { moreVertical = true; break; }
                                            }
                                        }
                                    }
                                    // With no columns to print there is nothing to continue, so
                                    // the flag is dropped.
                                    if (visibleColumns.Count == 0)
                                    {
                                        moreVertical = false;
                                    }
                                    //Horizontally, get information columns

                                    stage = 4;
                                    dx = 0;

                                    // Each column draws its header, then its cells from
                                    // InformationRowStart down while they fit. The count of rows
                                    // drawn by the first column becomes InformationRowsToPrint.
                                    PrintData.InformationRowsToPrint = 0;
                                    foreach (TColumn column in visibleColumns)
                                    {
                                        int dy2 = 0;
                                        column.Draw(e.Graphics, pageMargin.Left + dx, pageMargin.Top + dy2, true, gridControl.ZoomX, gridControl.ZoomY);
                                        dy2 += column.Height * gridControl.ZoomY / 100;

                                        // row_start stays -1 until the first row is drawn, which
                                        // fixes InformationRowVisibleStart. lastRow starts at the
                                        // band's first row.
                                        int row = PrintData.InformationRowStart;
                                        int lastRow = row;
                                        int row_start = -1;
                                        // Rows stop at the end of the column's cells or when the
                                        // drawn height reaches the page height. A row that would
                                        // cross the bottom edge ends the band.
                                        while (row >= 0 && row < column.Cells.Count && dy2 < pageMargin.Height)
                                        {
                                            TCell currentCell = column.Cells[row];
                                            // Hidden rows draw nothing and use no height, but the
                                            // loop still steps past them.
                                            if (!currentCell.PRow.Visible) { }
                                            else
                                            if (dy2 + currentCell.PRow.Height * gridControl.ZoomY / 100 <= pageMargin.Height)
                                            {
                                                if (row_start == -1)
                                                {
                                                    PrintData.InformationRowVisibleStart = gridControl.GetRowVisibleIndex(row);
                                                    row_start = row;
                                                }
                                                currentCell.Draw(e.Graphics, pageMargin.Left + dx, pageMargin.Top + dy2, true, gridControl.ZoomX, gridControl.ZoomY);
                                                dy2 += currentCell.PRow.Height * gridControl.ZoomY / 100;
                                                lastRow = row;
                                                // Notes are gathered only on the first horizontal
                                                // page, only when non-empty, and once per task, so a
                                                // print several pages wide lists each note once.
                                                if (getFirst && currentCell.PRow.Tag is Task)
                                                {
                                                    Task tag = (Task)currentCell.PRow.Tag;
                                                    if (tag.Notes != null && tag.Notes != "" && !PrintData.Notes.Contains(tag)) PrintData.Notes.Add(tag);
                                                }
                                                if (column == visibleColumns[0]) PrintData.InformationRowsToPrint++;
                                            }
                                            else break;
                                            row++;
                                        }
                                        // Each column overwrites the band's finishing row and its
                                        // visible index, so the last column drawn sets these
                                        // values.
                                        PrintData.InformationRowFinish = lastRow;
                                        PrintData.InformationRowVisibleFinish = gridControl.GetRowVisibleIndex(lastRow);

                                        dx += column.Width * gridControl.ZoomX / 100;
                                    }

                                    // Another page is assumed to follow until the checks below say
                                    // otherwise.
                                    e.HasMorePages = true;

                                    // When all the chosen columns fit, the rows printed here get
                                    // their chart on this same page: stage 1 runs next, and the
                                    // chart starts at the grid part's drawn width dx.
                                    if (!moreVertical)
                                    {
                                        if (PrintData.InformationRowsToPrint > 0)
                                        {
                                            PrintData.Stage = 1;

                                            PrintData.HorizontalSeparatorPosition = dx;

                                            printAgain = true;

                                            bool timescaleRangeDiff = true;
                                            if (PrintData.PageColumn > 1 && PrintData.View.PageSettings.PrintColumns) timescaleRangeDiff = false;
                                            // The chart's date range and zoom are recomputed
                                            // unless this is a later horizontal page in
                                            // PrintColumns mode, or the gantt's mPrevLine already
                                            // equals this band's first chart line.
                                            if (timescaleRangeDiff && 
                                                !(
                                                    (ganttControl.gantt.mPrevLine ==
                                                    PrintData.InformationRowVisibleStart - (Global.app.mFile.ProjectHeader.ShowProjectSummaryTask ? 1 : 2))
                                                )
                                            )
                                            {
                                                MPPFile mFile = Global.app.mFile;
                                                // In Auto timescale mode both print dates are set to
                                                // DateTime.MinValue; otherwise the page setup's date
                                                // range is used.
                                                if (mFile.PageSetupTimescaleType == PageSetupTimescaleType.Auto)
                                                {
                                                    ganttControl.gantt.mPrintStart = DateTime.MinValue;
                                                    ganttControl.gantt.mPrintFinish = DateTime.MinValue;
                                                }
                                                else
                                                {
                                                    ganttControl.gantt.mPrintStart = mFile.PageSetupTimescaleDateRangeStart;
                                                    ganttControl.gantt.mPrintFinish = mFile.PageSetupTimescaleDateRangeFinish;
                                                }

                                                // Chart lines are the band's visible row indexes
                                                // minus one.
                                                ganttControl.SetPrintRange(true, PrintData.InformationRowVisibleStart - 1, PrintData.InformationRowVisibleFinish - 1);

                                                // In Fit mode, ZoomFit receives the date span and
                                                // the width left after the grid. It also gets the
                                                // page width minus the first PrintColumnsCount
                                                // columns (the full width without PrintColumns) and
                                                // FitTo.Width minus the horizontal pages already
                                                // used.
                                                if (PageSettings.Scaling == ScalingType.Fit)
                                                {
                                                    DateTime tempFrom = mFile.PageSetupTimescaleType == PageSetupTimescaleType.Auto ? mFile.EarliestStart : mFile.PageSetupTimescaleDateRangeStart;
                                                    DateTime tempTo = mFile.PageSetupTimescaleType == PageSetupTimescaleType.Auto ? mFile.ProjectHeader.FinishDate : mFile.PageSetupTimescaleDateRangeFinish;
                                                    float tempW = pageMargin.Width - PrintData.HorizontalSeparatorPosition;
                                                    float used = 0;
                                                    if (PageSettings.PrintColumns)
                                                    {
                                                        for (var k = 0; k < gridControl.TColumns.Count && k < PageSettings.PrintColumnsCount; k++)
                                                            used += gridControl.TColumns[k].Width * gridControl.ZoomX / 100;
                                                    }
                                                    used = pageMargin.Width - used;
                                                    ganttControl.ZoomX = ganttControl.ZoomFit(tempFrom, tempTo, tempW, used, PageSettings.FitTo.Width - (PrintData.PageColumn - 1));
                                                }
                                                else
                                                {
                                                    // Without Fit scaling, the chart uses the grid's
                                                    // horizontal zoom.
                                                    ganttControl.ZoomX = gridControl.ZoomX;
                                                }

                                            }

                                        }
                                        else e.HasMorePages = false;
                                    }
                                }
                                catch (Exception) { }
                                break;
                            }
                        case 1:
                            {
                                try
                                {
                                    // The chart is drawn right of the separator, starting from the
                                    // band's first line: the visible start minus 1 with a project
                                    // summary shown, minus 2 without. The row count is
                                    // InformationRowsToPrint, or the visible span if none were
                                    // counted. The vertical zoom is the grid's, so chart rows line
                                    // up with grid rows.
                                    bool moreVertical = ganttControl.Print(e.Graphics,
                                                new PointF(pageMargin.Left + PrintData.HorizontalSeparatorPosition, pageMargin.Top),
                                                PrintData.InformationRowVisibleStart - (Global.app.mFile.ProjectHeader.ShowProjectSummaryTask ? 1 : 2), PrintData.InformationRowsToPrint != 0 ? PrintData.InformationRowsToPrint : PrintData.InformationRowVisibleFinish - PrintData.InformationRowVisibleStart + 1,
                                                (int)pageMargin.Width - PrintData.HorizontalSeparatorPosition,
                                                (int)pageMargin.Height, ganttControl.gantt.mPrintStart, ganttControl.gantt.mPrintFinish,
                                                new Point(ganttControl.ZoomX, gridControl.ZoomY),
                                                gridControl.TColumns.Height);

                                    // If the chart reports more width, the next page keeps stage 1
                                    // with the separator at zero and continues the chart across
                                    // the whole page for the same rows. Otherwise, any visible row
                                    // after InformationRowFinish starts another band from the next
                                    // row, with the separator reset to the splitter.
                                    if (!moreVertical)
                                    {
                                        e.HasMorePages = false;
                                        for (int i = PrintData.InformationRowFinish + 1; i < gridControl.TRows.Count && !e.HasMorePages; i++)
                                            if (gridControl.TRows[i].Visible) e.HasMorePages = true;
                                        if (e.HasMorePages)
                                        {
                                            PrintData.InformationColumnFinish = -1;
                                            PrintData.HorizontalSeparatorPosition = splitter.SplitPosition;
                                            PrintData.InformationRowStart = PrintData.InformationRowFinish + 1;
                                        }
                                        else
                                        {
                                            PrintData.InformationColumnFinish = 0;
                                        }
                                        if (!e.HasMorePages)
                                        {
                                            // With no rows left, a legend page follows if the
                                            // legend is set for the last page, then notes if any
                                            // were collected; otherwise printing ends.
                                            if (PrintData.View.PageSettings.PrintLegend == LegendType.LastPage)
                                            {
                                                e.HasMorePages = true;
                                                PrintData.Stage = 1000;
                                            }
                                            else
                                            {
                                                if (PageSettings.PrintNotes && PrintData.Notes.Count > 0) { PrintData.Stage = 1001; e.HasMorePages = true; }
                                                else { e.HasMorePages = false; }
                                            }
                                        }
                                    }
                                    else { PrintData.InformationColumnFinish = 0; PrintData.HorizontalSeparatorPosition = 0; e.HasMorePages = true; }
                                }
                                catch (Exception)
                                {
                                    // Any failure while drawing the chart ends the print job.
                                    e.HasMorePages = false;
                                }
                                // Stops the inner loop; the next stage starts on a new page.
                                printAgain = false;
                                break;
                            }
                        case 1000:
                            {
                                PrintLegendPage(sender, e);
                                // After the legend page, a notes page follows when notes were
                                // collected and PrintNotes is on.
                                if (PageSettings.PrintNotes && PrintData.Notes.Count > 0) { e.HasMorePages = PageSettings.PrintNotes; PrintData.Stage = 1001; }
                                else { e.HasMorePages = false; }
                                break;
                            }
                        case 1001:
                            {
                                try
                                {
                                    // PrintNotes reports whether more notes remain for another
                                    // page; a failure ends the job.
                                    e.HasMorePages = PrintData.PrintUtility.PrintNotes(e.Graphics, pageMargin, PrintData.Notes);
                                }
                                catch (Exception)
                                {
                                    e.HasMorePages = false;
                                }
                                break;
                            }
                        case 1002:
                            {
                                // Filler pages continue until TotalPages is a multiple of
                                // PageColumns.
                                e.HasMorePages = PrintData.TotalPages % PrintData.PageColumns != 0;
                                break;
                            }
                    }
                }
                while (printAgain);

                // In preview with more than 8 page rows, a finished job whose page count is not a
                // multiple of PageColumns gets filler pages at stage 1002.
                if (PrintData.PrintPreview && !e.HasMorePages && PrintData.Stage != 1002 && PrintData.TotalPages % PrintData.PageColumns != 0 && PrintData.PageRows > 8)
                {
                    PrintData.Stage = 1002;
                    e.HasMorePages = true;
                }

                e.Graphics.DrawRectangle(Pens.Black, pageMargin.Left, pageMargin.Top, pageMargin.Width - 1, pageMargin.Height - 1);

                // When printing, not previewing, a page range ends once TotalPages reaches ToPage.
                if (!PrintData.PrintPreview && e.PageSettings.PrinterSettings.PrintRange == PrintRange.SomePages && !(PrintData.TotalPages < e.PageSettings.PrinterSettings.ToPage)) e.HasMorePages = false;

                // Restores the clip saved before drawing this page.
                e.Graphics.SetClip(holdClip, CombineMode.Replace);
            } while (e.PageSettings.PrinterSettings.PrintRange == PrintRange.SomePages && PrintData.TotalPages < e.PageSettings.PrinterSettings.FromPage);

            if (!e.HasMorePages)
            {
                // Copies goes down by one per finished run. While copies remain, PrintStart resets
                // the print state and printing goes on with another run.
                if (--AditionalPrintData.Copies > 0)
                {
                    e.HasMorePages = true;
                    PrintStart(sender, new PrintEventArgs());                    
                }
            }
        }

        //This method is in charge of the printing of the legend part on Velvario format. 
        public override void PrintLegend(PrintPageEventArgs e, RectangleF Where)
        {
            PrintUtility.DrawGanttLegend(e.Graphics, Where, View, Global.app.AppSettings.is3D, Global.HPPMode);
            // The border uses bordersPen, which PrintPage scales to the page zoom, and is drawn
            // only when borders are set for every page.
            if(PageSettings.Borders == BordersType.EveryPage) e.Graphics.DrawRectangle(bordersPen, Where.Left, Where.Top, Where.Width, Where.Height);
        }

        //This method is in charge of the printing of the legend part on Velvario format. 
        public override void PrintLegendPage(object sender, PrintPageEventArgs e)
        {
            AdvancedPrintSettings aps = (AdvancedPrintSettings)View.AdvancedPrintSettings;
            // FitToZoom is set to 100 by 100 so the legend height is measured at full size.
            aps.FitToZoom = new Point(100, 100);

            int legendHeight = (int)aps.GetLegendHeight((int)e.MarginBounds.Width, (int)e.MarginBounds.Height, ScreenTypes.Gantt);
            // The legend height is capped at the margin height, so a tall legend cannot overrun
            // the page.
            float actualLegendHeight = Math.Min(legendHeight, e.MarginBounds.Height);
            // On OSX the legend sits at the bottom of the margins; on other platforms it sits at
            // the top.
            float top = Global.Platform == Platform.OSX ? e.MarginBounds.Bottom - (float)actualLegendHeight : e.MarginBounds.Top;
            Rectangle where = new Rectangle((int)e.MarginBounds.Left, (int)top, (int)e.MarginBounds.Width, (int)actualLegendHeight);

            PrintUtility.DrawGanttLegend(e.Graphics, where, View, Global.HPPMode);
            if (PageSettings.Borders == BordersType.EveryPage) e.Graphics.DrawRectangle(Pens.Black, where);
        }

        //Invoked when printing ends.
        public override void PrintEnd(object sender, PrintEventArgs e)
        {
            base.PrintEnd(sender, e);
        }

        //This method calls the grid's refresh method. This is called when re-reading file.
        public override void RefreshTable()
        {
            gridControl.RefreshColumns();
        }

        //This method is almost identical to the grid one... For whatever reason it's required to refresh gantt chart
        //when invoking refresh screen. This method is called when user changes from one view to another. 
        public override void RefreshScreenControl()
        {
            // Grid columns are rebuilt first, then the gantt is repainted with its child controls.
            RefreshTable();
            ganttControl.Invalidate(true);
        }

        //This method's parameter newItems usualy means sorting or refiltering. So that means no change 
        //in Items Count, since refilter will only show different tasks. But if new items is true
        //it means ItemsCount has changed and that scroll range is different. That is the reason for
        //updating it (call to ScrollRangeUpdate()).
        public override void RefreshScreen(bool newItems, bool preserveFocus = false)
        {
            // Items are reset in the grid first. Both controls then refresh with the same flag, so
            // they list the same rows before default expansion.
            gridControl.SetAllItems();
            ganttControl.RefreshItems(newItems);
            gridControl.RefreshItems(newItems, preserveFocus);

            gridControl.DefaultExpand();

            // The vertical range is widened only when the item count may have changed.
            if(newItems) ScrollRangeUpdate();
            // The horizontal range is recalculated for new items, or when the cached dates were
            // reset.
            SetChartHorizontalScroll(newItems);
        }

        //This method calls the timescale method ScrollLeft.
        public override void ScrollTimescaleLeft()
        {
            ganttControl.ScrollLeft();
        }

        //This method calls the timescale method ScrollRight.
        public override void ScrollTimescaleRight()
        {
            ganttControl.ScrollRight();
        }

        //This method calls the SetHorizontal method with index parameter. It moves the gantt and grid towards
        //the wanted index.
        public override void ScrollTimescaleTo(int index)
        {
            ganttControl.ScrollHTo(index);
        }
        //This method calls the ScrollToDate method with date parameter. It's used to attach gantt to the wanted
        //date.
        public override void ScrollTimescaleTo(DateTime date)
        {
            ganttControl.SetHorizontal(date);
        }

        //This method sets the maximum of gantt horizontal scroll bar.
        public override void SetScrollBarMaximumValue(int maxValue)
        {
            ganttControl.hScrollBar.Maximum = maxValue;
        }

        //This method returns the Maximum value of timescale scroll bar.
        public override int GetScrollBarMaximumValue()
        {
            return ganttControl.hScrollBar.Maximum;
        }

        public override void ResetScrollBarMaximumValueToDefault()
        {
            // SetHorizontal rebuilds the timescale scroll bar, and the current position is put
            // back afterwards.
            var prev = ganttControl.hScrollBar.Value;
            ganttControl.SetHorizontal();
            ganttControl.hScrollBar.Value = prev;
        }

        //This method sets the minimum and maximum values for timescale and grid horizontal scroll bar.
        private void SetChartHorizontalScroll(bool newItems)
        {
            // The `|` operator evaluates both sides. After a recompute, newItems is forced true,
            // so the scroll range below is refreshed from the new dates.
            if ((leftScrollDate == DateTime.MaxValue || rightScrollDate == DateTime.MaxValue) | newItems) {
                gridControl.GetStartAndFinishDatesForVisibleItems(out leftScrollDate, out rightScrollDate, true, ganttControl.mTimescale, new Point(ganttControl.ZoomX, 100), false);
                newItems = true;
            }
            if (newItems)
            {
                // Both allowed limits and the item span are measured in bottom-tier timescale
                // units from the project's earliest start. The item span is clamped to the allowed
                // limits.
                int absoluteMin = GanttUnit.UnitsDif(gridControl.mFile.EarliestStart, MPPFile.MinAllowedDate, ganttControl.mTimescale.BottomTier.Units);
                int absoluteMax = GanttUnit.UnitsDif(gridControl.mFile.EarliestStart, MPPFile.MaxAllowedDate, ganttControl.mTimescale.BottomTier.Units);
                int min = Math.Max(absoluteMin, GanttUnit.UnitsDif(gridControl.mFile.EarliestStart, leftScrollDate, ganttControl.mTimescale.BottomTier.Units));
                int max = Math.Min(absoluteMax, GanttUnit.UnitsDif(gridControl.mFile.EarliestStart, rightScrollDate, ganttControl.mTimescale.BottomTier.Units));

                // The range only grows. Minimum drops to min minus 5 when that is lower, and
                // Maximum rises to max plus 5 only when max exceeds it. Example: UnitsDif results
                // of -3 and 120 turn a 0..100 bar into -8..125, while a max of 98 leaves Maximum
                // at 100.
                ganttControl.hScrollBar.Minimum = ((min - 5) < ganttControl.hScrollBar.Minimum?(min - 5) : ganttControl.hScrollBar.Minimum);
                ganttControl.hScrollBar.Maximum = ((max > ganttControl.hScrollBar.Maximum) ? (max + 5) : ganttControl.hScrollBar.Maximum);
            }
        }

        //This method scrolls to the focused task, so user is able to see the focused task.
        public override void ScrollToTask()
        {
            // Scrolls the chart to the start date of the focused row's task. Nothing happens with
            // no focus, no tag, or a null task.
            if (gridControl.FocusedCell != null)
            {
                if (gridControl.FocusedCell.PRow.Tag != null)
                {
                    // The cast expects any non-null row tag here to be a Task.
                    Task task = (Task)gridControl.FocusedCell.PRow.Tag;
                    if (!task.IsNull) 
                    { 
                        ganttControl.ScrollHTo(task.Start.Date); 
                    }
                }
            }
        }

        //This method selects all tasks.
        public override void SelectAll()
        {
            gridControl.SelectAll(true);
        }

        //This method sets all the options to true, means all changes will be saved when the file is closed.
        protected override void SetOptions()
        {
            CanCollapse = true;
            CanExpand = true;
            CanIndent = true;
            CanOutdent = true;
            HasTimescale = true;
            HasZoom = true;
            CanInsert = true;
            CanSelectAll = true;
            CanFind = true;
            CanGoTo = true;
            CanFilter = true;
            CanAutoFilter = true;
            CanProgressLines = true;
            HasSort = true;
            CanCopy = true;
            CanExport = true;
            CanViewTaskInformation = true;
            CanChangeTable = true;
            CanPrint = true;
            CanScrollToTask = true;
            CanViewTaskNotes = true;
            HasLayout = true;
            HasGridlines = true;
            CanGroup = true;
            CanFillControlsAgain = true;
            HasSplitter = true;
            CanInsertNewTask = true;
        }

        //Timescale cannot be edited from this chart
        public override void ShowTimescale()
        {
        }

        //This method toggles progress lines.
        public override void ShowPogressLine()
        {
            ganttControl.ShowProgressLines();
        }

        //This method toggles bar layout.
        public override void ShowLayout()
        {
            ganttControl.ShowLayout();
        }

        //This method toggles gridlines.
        public override void ShowGridlines()
        {
            ganttControl.ShowGridlines();
        }

        //This method sets the zoom that fits every selected tasks into screen
        public override void ShowZoom()
        {
            // Zooms the chart so all selected grid items fit.
            ganttControl.Zoom(gridControl.SelectedItems.ToArrayList());
        }

        /*--------------------------------------Splitter-related actions start--------------------------------------*/
        //This method updates the splitter between grid and gantt chart. If passed parameters don't agree with
        //currently set splitter and panel sizes, update them to agree.
        public override void UpdateSplitterPosition(int newSplitPosition)
        {
            // Each value is written only when it differs, so repeated calls with the same position
            // change nothing.
            if (splitter.SplitPosition != newSplitPosition) splitter.SplitPosition = newSplitPosition;
            if (panelGrid.Width != newSplitPosition)
            {
                panelGrid.Width = newSplitPosition;
            }
        }

        //This method returns left panel width
        public override int GetSplitPosition()
        {
            // Reports the grid panel's width instead of the splitter's stored position.
            return panelGrid.Width;
        }
        /*--------------------------------------Splitter-related actions end--------------------------------------*/

        /*--------------------------------------Text and bar styles-related actions start--------------------------------------*/
        //This method gets the text style of the current grid selection.
        public override void SetTextStyle()
        {
            var st = gridControl.GetTextStyle();
            if (st != null)
            {
            }
        }

        public override void GetTextStyle(ref TextStyleEx _style)
        {
            // The ref parameter is overwritten with the grid's text style for the current
            // selection.
            _style = gridControl.GetTextStyle();
        }

        //This method updates the text styles through call to the grid. This is invoked when change has occurred
        //(edited in editing screen) and OK has been clicked.
        public override void UpdateTextStyle(TextStyleFields field, object value)
        {
            gridControl.UpdateTextStyle(field, value);
            // The app is marked as changed only after the grid has applied the style.
            Global.app.changesWereMade = true;
        }

        //This method clears the formatting of text styles for selected tasks (grid cell)
        public override void ClearFormatting()
        {
            gridControl.ClearFormatting();
            Global.app.changesWereMade = true;
        }

        public override void SetTextStyles()
        {
        }

        //This method gets the currently active grid task.
        public override void SetBarStyle()
        {
            var currentTask = gridControl.GetActiveTask();
        }

        public override void SetBarStyles()
        {
        }

        public override void SetBarColor(MPPColor colorBar, MPPColor colorLink)
        {
            // Takes the first gantt bar style named "Task", or with its localised name. If there
            // is none, nothing changes.
            var barStyleETask = View.BarStyles.OfType<BarStyleGanttChart>().FirstOrDefault(item => item.Style_Name == "Task" || item.Style_Name == Global.lang.ValueForKey("kFRMTableMore_Task"));
            if (barStyleETask != null)
            {
                // Colours are packed as alpha, blue, green, red from the high byte down. For
                // example, A 255, R 1, G 2, B 3 becomes 0xFF030201, cast to int.
                barStyleETask.Middle_Color = (int)(((uint)colorLink.A << 24) + ((uint)colorLink.B << 16) + ((uint)colorLink.G << 8) + (uint)colorLink.R);
                // Each task's links colour is set while Middle_Color holds the link colour. The
                // bar colour replaces it only after the loop, so these steps must stay in this
                // order.
                foreach (Task task in AllTasks) {
                    task.SetLinksColor(Global.app.mFile, View.Name);
                }
                barStyleETask.Middle_Color = (int)(((uint)colorBar.A << 24) + ((uint)colorBar.B << 16) + ((uint)colorBar.G << 8) + (uint)colorBar.R);
                Refresh();
            }
        }

        private void Refresh()
        {
        }

        //This method uses ViewData class method to update the critical path color settings.
        public override void ShowCriticalPath()
        {
            View.ToggleCriticalPath();
            // After the view's critical-path setting is toggled, the gantt items are refreshed
            // with no new items.
            ganttControl.RefreshItems(false);
        }
        /*--------------------------------------Text and bar styles-related actions end--------------------------------------*/


        /*--------------------------------------Toolwindow related actions start--------------------------------------*/
        //This method shows the resource assignment for the currently focused task.
        public override void SetAssignments()
        {
            if (gridControl.FocusedCell == null)
                return;

            Task task = gridControl.FocusedCell.PRow.Tag as Task;
            if (task == null)
                return;

            // The assignment window gets a one-item list holding only the focused task. A missing
            // focus or a tag that is not a Task returns early.
            ArrayList selected = new ArrayList { task };

            if (selected.Count > 0) 
            {
                ShowAssignResources?.Invoke(gridControl.mFile, selected);
            }
        }

        //This method uses the grid's method for linking tasks.
        public override void Link()
        {
            gridControl.LinkTasks();
        }

        //This method uses the grid's method for unlinking tasks.
        public override void Unlink()
        {
            gridControl.UnlinkTasks();
        }

        //This method uses the grid's method for indenting task(s).
        public override void Indent()
        {
            gridControl.IndentSelected(1);
        }

        //This method uses the grid's method for outdent task(s).
        public override void Outdent()
        {
            gridControl.OutdentSelected(1);
        }

        //This method shows the record on the task information by redirecting it to the grid (who selects the items).
        public override void TaskInformation()
        {
            if (gridControl.FocusedCell != null)
            {
                ArrayList SelectedRows = gridControl.SelectedRows;
                ArrayList Tasks = new ArrayList();
                if (gridControl.FocusedCell.PRow.Tag != null)
                {
                    Task task = (Task)gridControl.FocusedCell.PRow.Tag;
                    // Null and group tasks open no window. The cast expects any non-null tag to be
                    // a Task.
                    if (!task.IsNull && !task.IsGroup)
                    {
                        // Recurring is a nullable flag. Null or false opens the normal information
                        // window; true opens the recurring one, with false as its second argument.
                        if (task.Recurring == null || !(bool)task.Recurring)
                        {
                            ShowTaskInfo?.Invoke(task);
                        }
                        else
                        {
                            ShowRecurringTaskInfo?.Invoke(task, false);
                        }
                    }
                }
            }
        }

        //This method shows the notes window by invoking the event.
        public override void TaskNotes()
        {
            if (gridControl.FocusedCell != null)
            {
                if (gridControl.FocusedCell.PRow.Tag != null)
                {
                    Task task = (Task)gridControl.FocusedCell.PRow.Tag;
                    // Only real, non-group tasks raise the notes event, and nothing is raised when
                    // no handler is attached.
                    if (!task.IsNull && !task.IsGroup)
                    {
                        ShowTaskInfoNotes?.Invoke(task);
                    }
                }
            }
        }

        public override void AddToMyCalendar()
        {
            if (gridControl.FocusedCell != null)
            {
                if (gridControl.FocusedCell.PRow.Tag != null)
                {
                    Task task = (Task)gridControl.FocusedCell.PRow.Tag;
                    // Same focus, null-task and group checks as the notes command before
                    // ShowTaskNotification is raised.
                    if (!task.IsNull && !task.IsGroup)
                    {
                        ShowTaskNotification?.Invoke(task);
                    }
                }
            }
        }


        //This tab doesn't have timescale
        public override void HideTimescaleScrollBar()
        {
        }

        //This tab doesn't have timescale
        public override void UnhideTimescaleScrollBar()
        {
        }

        //This method returns gantt chart horizontal scroll bar value
        public override int GetTimescaleScrollBarValue()
        {
            return ganttControl.hScrollBar.Value;
        }
        /*--------------------------------------Toolwindow related actions end--------------------------------------*/

        //All these methods are empty because this tab has no use for them.
        public override bool Undo()    {        return true;    }
        public override bool Redo()    {        return true;    }
        public override bool UnlinkTasks()    {        return true;    }

        //Returns true or false if the gantt chart is able to zoom in/out
        protected override bool ZoomInState()  { return ganttControl.ZoomInState(); }
        protected override bool ZoomOutState() { return ganttControl.ZoomOutState(); }

        //Zooms in the gantt chart and timescale. Also alters the ZoomIndex by setting it to -1 meaning that
        //the gantt chart is no longer sure of which zoom it currently has.
        public override void ZoomIn()
        {
            ganttControl.ZoomIn();
            SetLowerTimescale(true);
            ZoomIndex = -1;
        }

        //Zooms out the gantt chart and timescale. Also alters the ZoomIndex by setting it to -1 meaning that
        //the gantt chart is no longer sure of which zoom it currently has.
        public override void ZoomOut()
        {
            ganttControl.ZoomOut();
            SetLowerTimescale(true);
            ZoomIndex = -1;
        }

        //This override is not called from this tab
        public override void showAssignResources()
        {
        }

        //This method closes both chart and grid. 
        public override void Close()
        {
            // Both controls are set up with a null file and view. The grid panel is set back to
            // width 606, and both controls are repainted.
            gridControl.Init(null, null);
            ganttControl.Init(null, null);

            panelGrid.Size = new Size(606, panelGrid.Size.Height);

            gridControl.Invalidate(true);
            ganttControl.Invalidate(true);
        }

        //This method returns the hide state (ability to hide selected task) of the grid.
        protected override bool HideState()
        {
            return gridControl.HideState();
        }

        /// <summary>
        /// Starts splitting a task in the gantt chart.
        /// </summary>
        public override void SplitTask()
        {
            // Split mode starts only when the gantt control exists.
            if(ganttControl != null) ganttControl.StartSplit();
        }

        public override int VScrollBarValue
        {
            get
            {
                // Reads 0 when there is no scroll bar.
                if (vScrollBar != null) return vScrollBar.Value;
                else return 0;
            }
        }

        //Makes sure the vertical scroll range covers all grid rows.
        public override void ScrollRangeUpdate()
        {
            // The maximum only grows: it becomes the larger of its current value and the row count
            // plus nine, so 120 rows give at least 129.
            vScrollBar.Maximum = Math.Max(vScrollBar.Maximum, 9 + gridControl.TRows.Count);
        }

        //Scrolls both grid and gantt chart to the given row index, unless a cell is being edited.
        public override void ScrollVTo(int index)
        {
            // Ignored while a cell editor is open, except on tablets.
            if (IsInEditMode && !Global.IsTablet) return;
            // The index is clamped to the bar's range; for example, -4 with Minimum 0 becomes 0.
            index = Math.Max(vScrollBar.Minimum, index);
            index = Math.Min(vScrollBar.Maximum, index);
            // Nothing moves before Fill has run. Setting Value with RaiseEvents on lets
            // vScrollBar_ValueChanged move grid and gantt to the same row. An unchanged value is
            // not assigned again.
            if (Filled)
            {
                if (vScrollBar.Value != index)
                {
                    vScrollBar.RaiseEvents = true;
                    vScrollBar.Value = index;
                }
            }
        }

        void IDisposable.Dispose()
        {
            // Only the grid is disposed here.
            if (gridControl != null) ((IDisposable)gridControl).Dispose();
        }

        /*--------------------------------------Printing (IPrintable) start--------------------------------------*/
        public GridTimescaleViewsPrintComputations GridTimescaleViewsPrintComputations
        {
            get
            {
                // Built once from the page settings, the grid, the gantt timescale and the view's
                // split, then cached until ResetPagesCounters clears it. The wait cursor covers
                // the build.
                if (_GridTimescaleViewsPrintComputations == null)
                {
                    Cursor = Cursors.WaitCursor;
                    _GridTimescaleViewsPrintComputations = AlveTra.GridTimescaleViewsPrintComputations.GetGridTimescaleViewsPrintComputationsFor(PageSettings, gridControl, ganttControl.gantt.mTimescale, View.Split, -1);
                    Cursor = Cursors.Default;
                }
                return _GridTimescaleViewsPrintComputations;
            }
        }

        void IPrintable.PrintStart(RectangleF UsefullPageSize)
        {
            // Drops any cached computations, then reads the property so they are rebuilt from the
            // current settings before pages are requested.
            ResetPagesCounters();
            var computations = GridTimescaleViewsPrintComputations;
        }

        void IPrintable.PrintEnd()
        {
            // Disposes the computations used by the job, then clears the cache.
            GridTimescaleViewsPrintComputations.Dispose();
            ResetPagesCounters();
        }

        public int NumberOfColumns
        {
            // Reading the count builds the computations if they are not cached.
            get { return GridTimescaleViewsPrintComputations.NumberOfColumns; }
        }

        public bool HasDataToPrint
        {
            // Counts grid rows whether they are visible or not.
            get { return gridControl.TRows.Count > 0; }
        }

        public int NumberOfRows
        {
            get { return GridTimescaleViewsPrintComputations.NumberOfRows; }
        }

        public void ResetPagesCounters()
        {
            // Disposes any cached computations and clears the reference, so the next property read
            // recomputes them.
            if (_GridTimescaleViewsPrintComputations != null) _GridTimescaleViewsPrintComputations.Dispose();
            _GridTimescaleViewsPrintComputations = null;
        }

        string IPrintable.Name
        {
            // The print job is named after the project header's ProjectTab.
            get { return gridControl.mFile.ProjectHeader.ProjectTab; }
        }

        //Prints one computed page: grid part, legend, timescale part or notes.
        public void PrintPage(PrintPageEventArgs e, int index)
        {
            // The shared ScreenControl.PrintPage runs first with e passed by reference. The page's
            // precomputed info then decides which parts are drawn.
            ScreenControl.PrintPage(this, ref e, this, index);
            object pageInfo = GridTimescaleViewsPrintComputations.PagesInfo[index];
            if (pageInfo is PageInfoGridTimescale)
            {
                PageInfoGridTimescale page = (PageInfoGridTimescale)pageInfo;
                float gridWidth = 0f;
                AdvancedPrintSettings aps = (AdvancedPrintSettings)View.AdvancedPrintSettings;
                // On OSX, a legend requested as a separate page by either setting marks this page
                // as including the legend and switches the advanced settings to legend-page mode.
                if ((PageSettings.PrintLegend == LegendType.LegendPage || e.LegendType == LegendType.LegendPage) && Global.Platform == Platform.OSX)
                {
                    page.IncludesLegend = aps.HasLegend = true;
                    aps.PrintLegend = LegendType.LegendPage;
                }
                if (page.IncludesGrid)
                {
                    // The grid is drawn at the top left of the margins with the page's zoom, rows
                    // and columns. Its width then offsets the timescale part.
                    gridControl.Print(e.Graphics, e.MarginBounds.Location, page.GridZoom, page.GridRowsIndexes, page.GridColumnsIndexes);
                    gridWidth = page.GridColumnsWidth(gridControl.TColumns);
                }
                // The pen width is the vertical zoom as a fraction, capped at 1: zoom 50 gives 0.5
                // and zoom 130 gives 1.
                float penWidth = page.Zoom.Y / 100f < 1f ? page.Zoom.Y / 100f : 1f;
                bordersPen = new Pen(Color.Black, penWidth);
                if (page.IncludesLegend)
                {
                    // When the legend shares the page with grid or timescale, it goes below the
                    // used height, offset by the pen width, over a white fill. Otherwise the whole
                    // page becomes a legend page.
                    if (page.IncludesGrid || page.IncludesTimescale)
                    {
                        aps.FitToZoom = page.GridZoom;
                        int legendHeight = aps.GetLegendHeight(e.MarginBounds.Width, e.MarginBounds.Height, ScreenTypes.Gantt);
                        RectangleF legendArea = new RectangleF(e.MarginBounds.Left, e.MarginBounds.Top + page.UsedHeigth + penWidth, e.MarginBounds.Width, legendHeight);
                        e.Graphics.FillRectangle(Brushes.White, legendArea);
                        PrintLegend(e, legendArea);
                    }
                    else
                    {
                        PrintLegendPage(null, e);
                    }
                }
                if (page.IncludesTimescale)
                {
                    PointF location = new PointF(e.MarginBounds.Location.X, e.MarginBounds.Location.Y);
                    location.Offset(gridWidth, 0f);
                    SizeF size = new SizeF(e.MarginBounds.Width - gridWidth, page.UsedHeigth);
                    Rectangle holdClip = e.Graphics.Clip;
                    e.Graphics.SetClip(new RectangleF(location, size));
                    // The chart is clipped to the area right of the grid, as tall as the used
                    // height. It starts at the visible index of the page's first grid row, so its
                    // bars line up with the printed rows. The Print result is stored in
                    // IsTimescaleBlank.
                    page.IsTimescaleBlank = ganttControl.gantt.Print(e.Graphics, location, size, new Point(page.TimescaleZoomX, page.Zoom.Y), page.Start, gridControl.GetRowVisibleIndex((int)page.GridRowsIndexes[0]));
                    e.Graphics.SetClip(holdClip, CombineMode.Replace);
                }
                // Frames only the used part of the page.
                e.Graphics.DrawRectangle(bordersPen, e.MarginBounds.Left, e.MarginBounds.Top, e.MarginBounds.Width, page.UsedHeigth);
            }
            if (pageInfo is PageInfoNotes)
            {
                PageInfoNotes notesPage = (PageInfoNotes)pageInfo;
                // Notes pages print their precomputed lines at their own zoom.
                NotesPrintComputations.PrintPage(e, notesPage.Lines, notesPage.Zoom);
            }
        }

        public bool IsPageBlank(int index)
        {
            // Each page entry is treated as a PageInfoBase to read its blank flag.
            return ((PageInfoBase)GridTimescaleViewsPrintComputations.PagesInfo[index]).IsBlank;
        }

        public void SetPageIsBlank(int index)
        {
            ((PageInfoBase)GridTimescaleViewsPrintComputations.PagesInfo[index]).IsBlank = true;
        }

        PageSettings IPrintable.PageSettings
        {
            // Uses the default page settings of the printer that PageSettings selects.
            get { return PageSettings.GetPrinterSettings().DefaultPageSettings; }
        }

        public int NumberOfPages
        {
            get { return GridTimescaleViewsPrintComputations.NumberOfPages; }
        }
        /*--------------------------------------Printing (IPrintable) end--------------------------------------*/

        public void UnwrapRows()
        {
            // Lets the grid reset the row counts it keeps for wrapped rows.
            gridControl.ResetNumberOfRowsForWrappedRows();
        }

    }
}
