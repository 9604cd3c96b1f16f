/*
 * Shows a task-usage screen with a task grid (mppTree) on the left and a timescale usage panel
 * with its header on the right, separated by a splitter and driven by one vertical and one
 * horizontal scrollbar. The grid handles rows, selection, find, clipboard and expand/collapse. A
 * TaskUsageGen object shared with panelTaskUsage holds the timescale, start date and row state
 * used to draw the usage. Setting MPPFileReference rebuilds both sides for a file, and Fill and
 * SetVisibleListItemsForLowerView do their rebuilding by reassigning that property. Vertical
 * scrolling keeps grid rows and usage rows aligned, while horizontal scrolling moves StartDate by
 * bottom-tier steps and, in a split window, moves the upper view too. Printing uses a lazily
 * built, cached GridTimescaleViewsPrintComputations that is cleared at the start and end of each
 * print job.
 */
using System;
using  AlveTra.GridControl;
using  AlveTra.PseudoInteractions;
using  AlveTra.Screens;
using  AlveTra.Common;
using  AlveTra.PseudoDrawing;
using  AlveTra;
using Gantt_Chart = AlveTra.Gantt_Chart;
using PseudoDrawing = AlveTra.PseudoDrawing;
using PseudoInteractions = AlveTra.PseudoInteractions;

using ValdeTra.Mpp;
using ValdeTra.Support.Collections;

namespace Velvario.HPV_Solo.Screens.Task_Usage
{
    /// <summary>
    /// IDisposable is implemented explicitly, so Dispose below is reached only through an
    /// IDisposable reference.
    /// </summary>
    public class STaskUsage : ScreenControl,IDisposable , IPrintable
    {
        private int Pattern;

        #region Controls

        /// <summary>
        /// Created in the constructor rather than in InitializeComponent; its rows, focus and
        /// expand state are the source for what the usage panel shows.
        /// </summary>
        public GridControl mppTree;
        /// <summary>
        /// Replaced by a new instance each time MPPFileReference is set, and
        /// panelTaskUsage.taskUsage is pointed at that same instance, so the screen and the panel
        /// share one model.
        /// </summary>
        public TaskUsageGen taskUsage;
        Panel panelLeft;
        Splitter splitter;
        public PanelTaskUsage panelTaskUsage;
        public VScrollBarAdv vScrollBarTaskUsage;
        public HScrollBarAdv hScrollBarTaskUsage;
        public PanelDB panelHeader;
        Panel panelRight;

        #endregion

        #region consts & properties

        /// <summary>
        /// Initial pixel height of panelHeader; MPPFileReference later resizes the header to the
        /// timescale's own height.
        /// </summary>
        public const int UnitSizePixels = 50;
      
        /// <summary>
        /// The setter invalidates the whole control, children included, so the header and usage
        /// panel repaint for the new start.
        /// </summary>
        public DateTime StartDate { get => taskUsage.mStart; set { taskUsage.mStart = value; Invalidate(true); } }
        public DateTime FinishDate { get {return taskUsage.endDate;} }

        #region Delegates

        /// <summary>
        /// Must be assigned before a zoom dialog is requested: the ShowZoomDialog lambdas take
        /// .Value of the nullable result, which throws InvalidOperationException when this delegate
        /// is null.
        /// </summary>
        public Func<Timescale, MPPDatePattern, ArrayList, DateTime, DateTime, int, bool, int> ShowUsageZoom;
        public Action<object> ShowInfoDialog;
        public Action<object> ShowNotesDialog;

        #endregion

        #endregion
        #region Local Fields

        private MPPFile mppFile = null;
        public bool needRefresh = true;
        /// <summary>
        /// Set to false while code assigns vScrollBarTaskUsage.Value itself, so
        /// vScrollBarTaskUsage_ValueChanged does not run the scroll handler a second time.
        /// </summary>
        public bool vScrollBarTaskUsage_ScrollAllowed=true;
        /// <summary>
        /// False during bulk expand or collapse, so each per-row AfterExpand/AfterCollapse handler
        /// updates taskUsage without recomputing visibility; one SetVisibleItems call follows once
        /// it is true again.
        /// </summary>
        private bool AllowSetVisible = true;
        #endregion


        /// <summary>
        /// Cached print layout; null means the next access to GridTimescaleViewsPrintComputations
        /// rebuilds it.
        /// </summary>
        GridTimescaleViewsPrintComputations _GridTimescaleViewsPrintComputations = null;
       
        public STaskUsage()
        {
            // Must run first because panelTaskUsage and vScrollBarTaskUsage, used below, are
            // created there.
            InitializeComponent();

       
                mppTree = new GridControl();
                mppTree.Name = "mppTree";
                mppTree.BeforeCollapse += mppTree_BeforeCollapse;
                mppTree.BeforeExpand += mppTree_BeforeExpand;              
                mppTree.AfterCollapse += gridControl_AfterCollapse;
                mppTree.AfterExpand += gridControl_AfterExpand;
                mppTree.ScreenControlParent = this;
                // Model with no file, view or panels, so members such as ZoomInState have an
                // object to call before MPPFileReference builds the real one.
                taskUsage = new TaskUsageGen(null, null, null, null, this);
                
                // Forwards the model's zoom request to ShowUsageZoom and returns its integer
                // result.
                taskUsage.ShowZoomDialog = (Timescale timescale, MPPDatePattern datePattern, ArrayList tasks, DateTime earliestStart, DateTime projectFinish, int widthZoom, bool usage) => (ShowUsageZoom?.Invoke(timescale, datePattern, tasks, earliestStart, projectFinish, widthZoom, usage)).Value;
                panelTaskUsage.taskUsage = taskUsage;
                // Routes code assignments of Value, as in FindTasks_FindNext and GoToID, through
                // the same handler that scrolls the grid and usage rows.
                vScrollBarTaskUsage.ValueChanged += new EventHandler(vScrollBarTaskUsage_ValueChanged);
           
            SetOptions();
        }

        private void InitializeComponent()
        {
           
            this.panelLeft = new AlveTra.PseudoInteractions.Panel();
            this.panelRight = new AlveTra.PseudoInteractions.Panel();
            this.splitter = new AlveTra.PseudoInteractions.Splitter();
            this.panelTaskUsage = new Velvario.HPV_Solo.Screens.Task_Usage.PanelTaskUsage();
            this.vScrollBarTaskUsage = new AlveTra.PseudoInteractions.VScrollBarAdv();
            this.hScrollBarTaskUsage = new AlveTra.PseudoInteractions.HScrollBarAdv();
            this.panelHeader = new AlveTra.PseudoInteractions.PanelDB();
            this.panelLeft.Location = new PseudoDrawing.Point(0, 0);
            this.panelLeft.Name = "panelLeft";
            this.panelLeft.Size = new PseudoDrawing.Size(300, 576);
            this.splitter.Location = new AlveTra.PseudoDrawing.Point(241, 0);
            this.splitter.Name = "splitter";
            this.splitter.Size = new PseudoDrawing.Size(4, 576);
            this.splitter.DoubleClick += new System.EventHandler(this.splitter_DoubleClick);
            this.splitter.SplitterMoved += new AlveTra.PseudoInteractions.SplitterEventHandler(this.splitter_SplitterMoved);
            // 
            // panelRight
            // 
            this.panelRight.Location = new PseudoDrawing.Point(246, 0);
            this.panelRight.Name = "panelRight";
            this.panelRight.Size = new PseudoDrawing.Size(750, 576);
            // 
            // panelTaskUsage
            // 
            this.panelTaskUsage.Location = new PseudoDrawing.Point(246, 0);
            this.panelTaskUsage.Name = "panelTaskUsage";
            this.panelTaskUsage.Size = new AlveTra.PseudoDrawing.Size(750, 576);
            // 
            // vScrollBarTaskUsage
            // 
            this.vScrollBarTaskUsage.Location = new AlveTra.PseudoDrawing.Point(980, 0);
            this.vScrollBarTaskUsage.Name = "vScrollBarTaskUsage";
            this.vScrollBarTaskUsage.Size = new PseudoDrawing.Size(16, 560);
            this.vScrollBarTaskUsage.Scroll += new AlveTra.PseudoInteractions.ScrollEventHandler(this.vScrollBarTaskUsage_Scroll);
            // 
            // hScrollBarTaskUsage
            // 
            this.hScrollBarTaskUsage.Location = new AlveTra.PseudoDrawing.Point(246, 560);
            this.hScrollBarTaskUsage.Minimum = -2;
            this.hScrollBarTaskUsage.Name = "hScrollBarTaskUsage";
            this.hScrollBarTaskUsage.Size = new AlveTra.PseudoDrawing.Size(750, 16);
            this.hScrollBarTaskUsage.Scroll += new AlveTra.PseudoInteractions.ScrollEventHandler(this.hScrollBarTaskUsage_Scroll);
            // 
            // panelHeader
            //
            this.panelHeader.Location = new PseudoDrawing.Point(246, 0);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new PseudoDrawing.Size(734, UnitSizePixels);
            // 
            // STaskUsage
            //
            this.Name = "STaskUsage";
            this.Size = new PseudoDrawing.Size(996, 576);
            this.HighlightRowChanged += SGanttChart_HighlightRowChanged;
            this.HighlightMousePositionChanged += STaskUsage_HighlightMousePositionChanged;
        }
        /// <summary>
        /// The row-highlight event reuses the mouse-position handler, so both paths update the
        /// highlighted usage row the same way.
        /// </summary>
        private void SGanttChart_HighlightRowChanged(object sender, HighlightEventArgs e)
        {
            STaskUsage_HighlightMousePositionChanged(sender, e);
        }
        private void TaskUsage_Load(object sender, EventArgs e)
        {

        }

        #region Methods

        #region Constructors & Destructors
        #endregion

        #region Properties

        public MPPFile MPPFileReference
        {
            get
            {
                return mppFile;
            }
            set
            {
                // The setter rebuilds the tree and the usage model even when the same file is
                // assigned again, which is how Fill and SetVisibleListItemsForLowerView refresh
                // the screen.
                mppFile = value;
                
                // The tree is initialised first because its ItemsCount sets the vertical scrollbar
                // range on the next lines.
                mppTree.Init(mppFile, View, AllTasks);
                vScrollBarTaskUsage.Value = 0;
                vScrollBarTaskUsage.Maximum = 9 + mppTree.ItemsCount;
                try
                {
                    if (taskUsage != null) { }

                    // Copies the current model's timescale into View before a new model is built
                    // from View, so the zoom level carries over; the lower pane of a split window
                    // (IsLower) keeps its own. Any exception here is ignored.
                    if (taskUsage != null && taskUsage.mTimescale != null && !IsLower)
                    {
                        View.Timescale = taskUsage.mTimescale;
                    }
                }
                catch
                {
                }
                // Stacks the usage panel directly under a header as tall as the timescale; for
                // example, a 576-pixel control with a 50-pixel timescale gives a panel at top 50
                // with height 526.
                panelHeader.Height = View.Timescale.Height;
                panelTaskUsage.Top = View.Timescale.Height;
                panelTaskUsage.Height = Height - View.Timescale.Height;
                panelTaskUsage.taskUsage = new TaskUsageGen(mppFile, View, panelTaskUsage, panelHeader, this);
                taskUsage = panelTaskUsage.taskUsage;

                // Rewired because the model was just replaced and the new instance has no zoom
                // handler of its own.
                taskUsage.ShowZoomDialog = (Timescale timescale, MPPDatePattern datePattern, ArrayList tasks, DateTime earliestStart, DateTime projectFinish, int widthZoom, bool usage) => (ShowUsageZoom?.Invoke(timescale, datePattern, tasks, earliestStart, projectFinish, widthZoom, usage)).Value;

                // Panels and the scrollbar are attached before SetHorizontal runs, so it works
                // against the current controls.
                taskUsage.panelHeader = panelHeader;
                taskUsage.panelUsage = panelTaskUsage;
                taskUsage.hScrollBar = hScrollBarTaskUsage;
                taskUsage.SetHorizontal();
                // The header panel draws through the new model's header object.
                panelHeader.mDraw = taskUsage.mHeader;
                RefillTaskUsage();
            }
        }

        #endregion

        #region Frame Methods

        //FILL: muestra en el usage
        private void RefillTaskUsage()
        {
            // Nothing can be laid out until the model has a unit.
            if (taskUsage == null || taskUsage.unit == null) return;

            try
            {
                // Both scrollbars return to the start before their ranges are recomputed.
                hScrollBarTaskUsage.Value = 0;
                vScrollBarTaskUsage.Value = 0;
                SetVScrollMax();
                SetHScrollMax();
                panelTaskUsage.taskUsage = taskUsage;
                // ChangeDate gets the new value minus the stored offset, moving the unit back by
                // the old scroll; with hScroll 5 and the bar now at 0 it receives -5, and hScroll
                // is then recorded as 0.
                panelTaskUsage.taskUsage.unit.ChangeDate(hScrollBarTaskUsage.Value - panelTaskUsage.taskUsage.hScroll); 
                panelTaskUsage.taskUsage.hScroll = hScrollBarTaskUsage.Value;
                panelTaskUsage.Invalidate(true);
            }
            catch (Exception)
            { }
        }

        #endregion

        #region Private Methods


        #region On Event Methods

        #region Scroll

        private void hScrollBarTaskUsage_Scroll(object sender, ScrollEventArgs e)
        {
            ScrollHTo(e.NewValue);
            // When this is the upper view, the call re-enters ScrollHTo with the value it already
            // holds and returns at the equality check.
            if (Global.app.IsWindowSplit)
            {
                Global.app.upperView.ScrollTimescaleTo(e.NewValue);
            }
        }
        private void ScrollHTo(Int32 NewValue)
        {
            // Does nothing without a model or when the position does not change.
            if (taskUsage != null)
                if (NewValue != hScrollBarTaskUsage.Value)
                {
                    // The upper bound is the last position at which a full page of LargeChange
                    // still fits; values outside the range are ignored rather than clamped.
                    if (NewValue < hScrollBarTaskUsage.Minimum || NewValue > hScrollBarTaskUsage.Maximum - hScrollBarTaskUsage.LargeChange + 1) return;
                    // Converts scrollbar steps into bottom-tier units; for example, a tier
                    // counting 2 units per column, moving from 3 to 5, gives (5 - 3) * 2 = 4
                    // units.
                    int NewUnitsValue = ((NewValue - hScrollBarTaskUsage.Value) * taskUsage.mTimescale.BottomTier.Count);

                    // The StartDate setter also invalidates the control.
                    StartDate = Gantt_Chart.GanttUnit.AddUnit(StartDate, taskUsage.mTimescale.BottomTier.Units, NewUnitsValue);

                
                 
                    hScrollBarTaskUsage.ToRefreshRealScroll = true;
                if (NewValue > hScrollBarTaskUsage.Maximum) NewValue = hScrollBarTaskUsage.Maximum;
                    hScrollBarTaskUsage.Value = NewValue;
                
                    // The header is redrawn from the new start only when a header drawer is
                    // attached.
                    if (panelHeader.mDraw != null)
                    {
                        panelHeader.mDraw.SetDate(StartDate);
                        panelHeader.Invalidate(true);
                    }

                    if (panelTaskUsage != null)
                    {
                        // Both the model's mStart and startDate are set, so drawing and later
                        // scroll steps start from the same date.
                        panelTaskUsage.taskUsage.mStart = panelTaskUsage.taskUsage.startDate = StartDate;
                        panelTaskUsage.Invalidate(true);

                    }
                }

        }

        private void vScrollBarTaskUsage_Scroll(object sender, ScrollEventArgs e)
        {
            if (taskUsage.TUInfoCol == null) return; // reinicializacion de aplicacion no resetea bien los valores

            // Out-of-range positions are ignored without moving anything.
            if (e.NewValue < vScrollBarTaskUsage.Minimum || e.NewValue > vScrollBarTaskUsage.Maximum) return;

            int m = 0;
            int Visibles = 0;
          
            
            // Finds the TUInfoCol index of the NewValue-th visible entry; with isVisible [true,
            // false, true, true] and NewValue 2 the loop stops at m = 3. A position past the last
            // visible entry leaves m at Count.
            for (m = 0; m < taskUsage.TUInfoCol.Count; m++)
            {
                if (Visibles == e.NewValue) { break; }
                if (taskUsage.TUInfoCol[m].isVisible) Visibles++;
            }




            // The grid scrolls by visible position, while the model stores the raw TUInfoCol
            // index.
            mppTree.ScrollVTo(e.NewValue);
            taskUsage.vScroll = m;

            // The flag is cleared around the assignment so ValueChanged does not call this method
            // again.
            vScrollBarTaskUsage_ScrollAllowed = false;
            vScrollBarTaskUsage.Value = e.NewValue;
            vScrollBarTaskUsage_ScrollAllowed = true;
            panelTaskUsage.Invalidate(true);
            panelTaskUsage.Update();
        }

        /// <summary>
        /// Applies the difference between the requested index and the grid's real position to the
        /// bar; with both at 10 and index 14 the bar moves to 14. Positions outside the range are
        /// ignored.
        /// </summary>
        public override void ScrollVTo(int index)
        {
            int diff = index- mppTree.vScrollBar_Value_Real;
            int val = vScrollBarTaskUsage.Value + diff;
            if (val >= vScrollBarTaskUsage.Minimum && val <= vScrollBarTaskUsage.Maximum)
                vScrollBarTaskUsage_Scroll(vScrollBarTaskUsage, new ScrollEventArgs(ScrollEventType.ThumbPosition, val));
        }

        /// <summary>
        /// Runs the scroll handler only when the value was changed from outside it, with the flag
        /// cleared so the handler's own assignment cannot come back here.
        /// </summary>
        private void vScrollBarTaskUsage_ValueChanged(object sender, EventArgs e)
        {
            if (vScrollBarTaskUsage_ScrollAllowed)
            {
                vScrollBarTaskUsage_ScrollAllowed = false;
                vScrollBarTaskUsage_Scroll(vScrollBarTaskUsage, new ScrollEventArgs(ScrollEventType.ThumbPosition, vScrollBarTaskUsage.Value));
                vScrollBarTaskUsage_ScrollAllowed = true;
            }
        }

        #endregion

        #region Resize

        private void vScrollBarTaskUsage_Resize(object sender, EventArgs e)
        {
            SetVScrollMax();
            panelTaskUsage.Invalidate(true);
        }

        private void hScrollBarTaskUsage_Resize(object sender, EventArgs e)
        {
            SetHScrollMax();
            panelTaskUsage.Invalidate(true);
        }

        private void SetHScrollMax()
        {
            try
            {
                // With a file loaded the model sets the horizontal range; otherwise a fixed range
                // of 100 is used.
                if (panelTaskUsage.taskUsage != null && panelTaskUsage.taskUsage.mFile != null)
                {
                    panelTaskUsage.taskUsage.SetHorizontal();
                }
                else
                {
                    hScrollBarTaskUsage.Maximum = 100;
                    // With the Minimum of -2 set in InitializeComponent this puts the bar at 0.
                    hScrollBarTaskUsage.Value = Math.Max(0, hScrollBarTaskUsage.Minimum);
                }
               
            }
            catch (Exception)
            {
            }
        }

        private void SetVScrollMax()
        {
        }

        #endregion

        #endregion

        #endregion

        #region Methods

        #region Overrides

        public override void AutoFilterActivate(Boolean Active)
        {
            mppTree.RightButtons_Activate(Active);
        }

        /// <summary>
        /// Snaps the splitter to the first column edge at or past its current position, counting
        /// column 0 and then columns from the grid's horizontal scroll onward, plus 5 pixels; with
        /// widths 40, 100, 120, scroll 0 and position 150, the sum reaches 260 and the splitter
        /// moves to 265.
        /// </summary>
        private void splitter_DoubleClick(object sender, EventArgs e)
        {
            if (mppTree != null && mppTree.TColumns != null)
            {
                int WidthCol = mppTree.TColumns[0].Width;
                for (int i = mppTree.hScrollBar.Value + 1; i < mppTree.TColumns.Count && WidthCol < splitter.SplitPosition; i++)
                    WidthCol += mppTree.TColumns[i].Width;
                splitter.SplitPosition = WidthCol + 5;
            }
        }

        /// <summary>
        /// In a split window the other pane follows this splitter; its UpdateSplitterPosition sets
        /// the position only when it differs, which ends the exchange.
        /// </summary>
        private void splitter_SplitterMoved(object sender, EventArgs e)
        {
            if (this == Global.app.upperView && Global.app.IsWindowSplit && Global.app.lowerView.HasSplitter)
            {
                Global.app.lowerView.UpdateSplitterPosition(splitter.SplitPosition);
            }

            if (this == Global.app.lowerView && Global.app.IsWindowSplit && Global.app.upperView.HasSplitter)
            {
                Global.app.upperView.UpdateSplitterPosition(splitter.SplitPosition);
            }
        }
        public override ArrayList GetSelectedItems()
        {
            return mppTree.SelectedItems.ToArrayList();
        }
        public ArrayList GetSelectedTasks()
        {
            return mppTree.SelectedTasks;
        }
        /// <summary>
        /// Replaces the task list with the given items and rebuilds the screen by reassigning the
        /// current file.
        /// </summary>
        public override void SetVisibleListItemsForLowerView(ArrayList visibleItems)
        {
            AllTasks = visibleItems;
            Filled = true;
            taskUsage.firstTime = true;
            MPPFileReference = mppFile;
            Invalidate(true);
        }
        public override void SetAllTasks()
        {
            AllTasks = View.GetAllTasks();
        }
        /// <summary>
        /// Child controls are invalidated only when newItems is true.
        /// </summary>
        public override void RefreshScreen(Boolean newItems, bool preserveFocus = false)
        {
            RefreshScreenControl();

            Invalidate(newItems);
        }

        /// <summary>
        /// Resource data is reprocessed before the base fill, and firstTime is set before
        /// MPPFileReference rebuilds the tree and model from the new task list.
        /// </summary>
        public override void Fill(MPPFile mFile, string ViewName)
        {
            if (mFile == null) return;

            mFile.reprocessResourceData();
           
            base.Fill(mFile, ViewName);
            SetAllTasks();
            Filled = true;
            taskUsage.firstTime = true;
            MPPFileReference = mFile;
            SetOptions();
            Invalidate(true);
        }

        /// <summary>
        /// Turns on every capability this screen offers to the shared commands.
        /// </summary>
        protected override void SetOptions()
        {
            CanIndent = true;
            CanOutdent = true;
            CanGoTo = true;
            CanCollapse = true;
            CanExpand = true;
            HasTimescale = true;
            HasZoom = true;
            CanInsert = true;
            HasSort = true;
            CanFilter = true;
            CanAutoFilter = true;
            CanViewTaskNotes = true;
            CanViewTaskInformation = true;
            CanPrint = true;
            CanCopy = true;
            CanScrollToTask = true;
            CanChangeTable = true;
            CanGroup = true;
            HasSplitter = true;
            CanSelectAll = true;
            CanInsertNewTask = true;
            CanFind = true;
        }

        #region Find & Replace

        /// <summary>
        /// Index is a raw position in TRows, counting hidden rows; with no focused cell the search
        /// starts at 0 going down, and a hidden focused row leaves Index and Direction as they
        /// were.
        /// </summary>
        public override void FindTasks_Initiate()
        {
            GridControl mTaskG = mppTree;

            FindTasks_status.MaximumIndex = mTaskG.TRows.Count - 1;

            TRow r = (mTaskG.FocusedCell != null) ? mTaskG.FocusedCell.PRow : null;

            if (r == null)
            {
                FindTasks_status.Index = 0;
                FindTasks_status.Direction = FindTasks_Status.EDirection.Down;
            }
            else
            {
                Int32 i = 0;
                foreach (TRow tr in mTaskG.TRows)
                {
                    if (tr.Visible)
                    {
                        if (tr == r)
                        {
                            FindTasks_status.Index = i;
                            break;
                        }
                    }
                    i++;
                }
            }
        }

        /// <summary>
        /// Passes the focused row, or null when no cell has focus.
        /// </summary>
        public override int ReplaceWith()
        {
            TRow r = (mppTree.FocusedCell != null) ? mppTree.FocusedCell.PRow : null;

            return ComputeReplaceWith(r, true);
        }
        public override int ReplaceAllWith()
        {
            return ComputeReplaceAllWith(mppTree, true);
        }

        public override Boolean FindTasks_FindNext()
        {
            GridControl mTaskG = mppTree;

            if (FindTasks_status.Direction == FindTasks_Status.EDirection.Down)
            {
                // i counts every row to match Index, while x counts only visible rows to position
                // the scrollbar.
                Int32 i = 0;
                Int32 x = 0;
                foreach (TRow tr in mTaskG.TRows)
                {
                    if (tr.Visible)
                    {
                        if (i > FindTasks_status.Index)
                        {
                            Object t = tr.Tag;
                            // Resource-assignment rows carry their item in Tag2, which is tested
                            // instead of Tag when present.
                            if (tr.Tag2 != null) t = tr.Tag2;
                            if (FindTasks_DoesThisTaskMatches(t, View.ItemsType))
                            {
                                mTaskG.KeyControl = false;
                                mTaskG.SelectRow(tr, true);
                                mTaskG.FocusedCell = tr.Cells[1];
                                // The match is placed one row below the top of the view, clamped
                                // at the scrollbar's Minimum.
                                vScrollBarTaskUsage.Value = Math.Max(vScrollBarTaskUsage.Minimum, x - 1);
                                Invalidate(true);
                                FindTasks_status.Index = i;
                                return true;
                            }
                        }
                        x++;
                    }
                    i++;
                }
            }
            else
            {
                // Searching upward starts just above Index and tests only Tag on visible rows.
                for (Int32 i = Math.Min(mTaskG.TRows.Count - 1, FindTasks_status.Index - 1); i >= 0; i--)
                {
                    TRow tr = mTaskG.TRows[i];
                    if (tr.Visible)
                    {
                        Object t = tr.Tag;           
                        if (FindTasks_DoesThisTaskMatches(t, View.ItemsType))
                        {
                            // Clears the selection of the row at the previous Index before
                            // selecting the match.
                            mTaskG.TRows[FindTasks_status.Index].Selected = false;
                            tr.Selected = true;
                            mTaskG.FocusedCell = tr.Cells[1];
                            vScrollBarTaskUsage.Value = Math.Max(vScrollBarTaskUsage.Minimum, mTaskG.GetRowVisibleIndex(i) - 1);
                            Invalidate(true);
                            FindTasks_status.Index = i;
                            return true;
                        }
                    }
                }
            }

            // When nothing matches, Index and the selection stay as they were.
            return false;
        }

        #endregion

        public override void InsertColumn()
        {           
            mppTree.InsertColumn();
        }

        public override void RefreshTable()
        {
            mppTree.RefreshColumns();
        }
        public override void RefreshScreenControl()
        {
            RefreshTable();
            RefillTaskUsage();
        }

        /// <summary>
        /// The grid applies its tag-based expand state in bulk, then row visibility in the model is
        /// recomputed once.
        /// </summary>
        public override void DefaultExpand()
        {
            base.DefaultExpand();
            AllowSetVisible = false;
            mppTree.CollapseAndExpandBecauseOfTags();
            AllowSetVisible = true;
            taskUsage.SetVisibleItems();
        }

        /// <summary>
        /// Same pattern as the other bulk operations: suspend per-row visibility updates, recompute
        /// once, then scroll both panes back to the top.
        /// </summary>
        public override void ExpandAll()
        {
            AllowSetVisible = false;
            mppTree.ExpandAll();
            AllowSetVisible = true;
            taskUsage.SetVisibleItems();
            vScrollBarTaskUsage_Scroll(vScrollBarTaskUsage, new ScrollEventArgs(ScrollEventType.ThumbPosition, 0));
        }

        public override void CollapseAll()
        {
            AllowSetVisible = false;
            mppTree.CollapseAll();
            AllowSetVisible = true;
            taskUsage.SetVisibleItems();
            vScrollBarTaskUsage_Scroll(vScrollBarTaskUsage, new ScrollEventArgs(ScrollEventType.ThumbPosition, 0));
        }

        public override void ExpandSelected()
        {
            AllowSetVisible = false;
            mppTree.ExpandSelected();
            AllowSetVisible = true;
            taskUsage.SetVisibleItems();
            vScrollBarTaskUsage_Scroll(vScrollBarTaskUsage, new ScrollEventArgs(ScrollEventType.ThumbPosition, 0));
        }

        public override void CollapseSelected()
        {
            AllowSetVisible = false;
            mppTree.CollapseSelected();
            AllowSetVisible = true;
            taskUsage.SetVisibleItems();                        
            vScrollBarTaskUsage_Scroll(vScrollBarTaskUsage, new ScrollEventArgs(ScrollEventType.ThumbPosition, 0));
        }

        public override void ShowLevel(int level)
        {
            AllowSetVisible = false;
            mppTree.ShowLevel(level);
            AllowSetVisible = true;
            taskUsage.SetVisibleItems();
            vScrollBarTaskUsage_Scroll(vScrollBarTaskUsage, new ScrollEventArgs(ScrollEventType.ThumbPosition, 0));
        }

        /// <summary>
        /// Only an already filled screen is refilled, from the application's current file.
        /// </summary>
        public override void ApplyOptions()
        {
            if (Filled)
            {
            
                Fill(Global.app.mFile, View.Name);
            }
        }

        public override void ShowTimescale()
        {
        }

        protected override Boolean ZoomInState()
        {
            return taskUsage.ZoomInState();
        }

        protected override Boolean ZoomOutState()
        {
            return taskUsage.ZoomOutState();
        }

        public override void ZoomIn()
        {
            taskUsage.ZoomIn();
            SetLowerTimescale(true);
        }

        public override void ZoomOut()
        {
            taskUsage.ZoomOut();
            SetLowerTimescale(true);

        }

        /// <summary>
        /// Zooms the usage around the items selected in the grid.
        /// </summary>
        public override void ShowZoom()
        {
            taskUsage.Zoom(mppTree.SelectedItems.ToArrayList());
        }

        public override void SelectAll()
        {
            mppTree.SelectAll(true);
        }


        protected override Boolean HideState()
        {
            return mppTree.HideState();
        }

        public override void HideColumn()
        {
            mppTree.HideColumn();

        }

        #region Events

        /// <summary>
        /// Keeps model rows in step with the grid; AllowSetVisible tells the model whether to
        /// update visibility now or leave it to a later SetVisibleItems.
        /// </summary>
        void gridControl_AfterCollapse(Int32 Index, Int32 Count)
        {

            taskUsage.Collapse(Index, AllowSetVisible);

            panelTaskUsage.Invalidate(true);

        }

        void gridControl_AfterExpand(Int32 Index, Int32 Count)
        {

            taskUsage.Expand(Index, AllowSetVisible);

            panelTaskUsage.Invalidate(true);
        }
        #endregion

        /// <summary>
        /// Resource-assignment rows (Tag2) take precedence over the row's task; tasks flagged
        /// IsNull are skipped.
        /// </summary>
        public override void TaskInformation()
        {
            if (mppTree.FocusedCell != null)
            {
                if (mppTree.FocusedCell.PRow.Tag2 is ResourceAssignment)
                {
                    ResourceAssignment mRA = (ResourceAssignment)mppTree.FocusedCell.PRow.Tag2;
                    ShowInfoDialog?.Invoke(mRA);
                }
                else if (mppTree.FocusedCell.PRow.Tag != null)
                {
                    if (mppTree.FocusedCell.PRow.Tag is Task)
                    {
                        Task mT = (Task)mppTree.FocusedCell.PRow.Tag;
                        if (!mT.IsNull)
                        {
                            if (mT.Recurring != null && (Boolean)mT.Recurring && mT.RecurringTask != null)
                            {
                                ShowInfoDialog?.Invoke(mT);
                            }
                            else
                            {
                                ShowInfoDialog?.Invoke(mT);
                            }
                        }
                    }
                }
            }
        }

        #region IPrintable members
        /// <summary>
        /// Printing is offered only when the grid has items.
        /// </summary>
        public override bool HasPrintData()
        {
            return mppTree.ItemsCount > 0;
        }
        /// <summary>
        /// The grid prepares the print and its PrintData is copied to this screen.
        /// </summary>
        public override void PrintStart(object sender, PrintEventArgs e)
        {       
           mppTree.PrintStart(sender, e, this);
            PrintData = mppTree.PrintData;
        }
        public override void Print(object sender, PrintPageEventArgs e)
        {
            mppTree.Print(sender, e);
        }
        public override void PrintEnd(object sender, PrintEventArgs e)
        {
            mppTree.PrintEnd(sender, e);
        }
        #endregion

        /// <summary>
        /// Same precedence as TaskInformation: an assignment in Tag2 first, otherwise a task that
        /// is not IsNull.
        /// </summary>
        public override void TaskNotes()
        {
            if (mppTree.FocusedCell != null)
            {
                if (mppTree.FocusedCell.PRow.Tag2 is ResourceAssignment)
                {
                    ResourceAssignment mRA = (ResourceAssignment)mppTree.FocusedCell.PRow.Tag2;
                    ShowNotesDialog?.Invoke(mRA);
                }
                else if (mppTree.FocusedCell.PRow.Tag is Task)
                {
                    Task mT = (Task)mppTree.FocusedCell.PRow.Tag;
                    if (!mT.IsNull)
                    {
                        ShowNotesDialog?.Invoke(mT);
                    }
                }
            }
        }


        /// <summary>
        /// Moves one scrollbar step; ScrollHTo ignores a move past either end.
        /// </summary>
        public override void ScrollTimescaleLeft()
        { 
            ScrollHTo(hScrollBarTaskUsage.Value - 1);
        }

        public override void ScrollTimescaleRight()
        {
            ScrollHTo(hScrollBarTaskUsage.Value + 1);
        }

        public override void ScrollTimescaleTo(int index)
        {
            ScrollHTo(index);
        }
        public override void SetScrollBarMaximumValue(int maxValue)
        {
            hScrollBarTaskUsage.Maximum = maxValue;
        }
        public override int GetScrollBarMaximumValue()
        {
            return hScrollBarTaskUsage.Maximum;
        }
        /// <summary>
        /// Recomputes the horizontal range through the model and puts back the previous position.
        /// </summary>
        public override void ResetScrollBarMaximumValueToDefault()
        {
            int currentValue = hScrollBarTaskUsage.Value;
            panelTaskUsage.taskUsage.SetHorizontal();
            hScrollBarTaskUsage.Value = currentValue; 
        }
        public override void ActionsAfterActivated()
        {
            base.ActionsAfterActivated();
            // Each activation reapplies the default expand state and gives the grid focus.
            DefaultExpand();
            mppTree.Focus();
        }

        public override bool CanResizeRowsInGrid
        {
            get
            {
                return false;
            }
        }

        private void mppTree_BeforeCollapse(int Index)
        {
        }

        private void mppTree_BeforeExpand(int Index)
        {
        }
        /// <summary>
        /// Scrolls so the focused task's start sits one step right of the left edge: the
        /// bottom-tier step count from the project's earliest start, minus 1, clamped to the bar's
        /// range. Going through the scroll handler also moves the upper pane in a split window.
        /// </summary>
        public override void ScrollToTask()
        {
            if (mppTree.FocusedCell != null)
            {
               
                if (mppTree.FocusedCell.PRow.Tag != null && mppTree.FocusedCell.PRow.Tag is Task)
                {
                    Task mT = (Task)mppTree.FocusedCell.PRow.Tag;
                    if (!mT.IsNull)
                    {
                        hScrollBarTaskUsage_Scroll(hScrollBarTaskUsage, new ScrollEventArgs(ScrollEventType.ThumbPosition,
                        Math.Max(hScrollBarTaskUsage.Minimum, Math.Min(hScrollBarTaskUsage.Maximum, -1 + Gantt_Chart.GanttUnit.UnitsDifCount(mppFile.EarliestStart, mT.Start.Date, taskUsage.mTimescale.BottomTier.Units, taskUsage.mTimescale.BottomTier.Count)))));
                    }
                }
            }
        }

        /// <summary>
        /// Setting the position only when it differs keeps the two panes from echoing splitter
        /// moves back and forth.
        /// </summary>
        public override void UpdateSplitterPosition(int newSplitPosition)
        {
            if (splitter.SplitPosition != newSplitPosition)
                splitter.SplitPosition = newSplitPosition;
        }

        public override int GetSplitPosition()
        {
            return splitter.SplitPosition;
        }
        public override void HideTimescaleScrollBar()
        {
        }
        public override void UnhideTimescaleScrollBar()
        {
        }
        public override int GetTimescaleScrollBarValue()
        {
            return hScrollBarTaskUsage.Value;
        }

        public override Boolean CopyToClipboard()
        {

            Boolean result = mppTree.CopyToClipboard();
           
            return result;
        }
        /// <summary>
        /// Editing through the clipboard is allowed only in HPPMode, after which the application
        /// refreshes this view's items.
        /// </summary>
        public override Boolean PasteFromClipboard()
        {
            if (!Global.HPPMode) return false;
            Boolean result = mppTree.PasteFromClipboard();
            Global.app.RefreshItems(View.Name);
            return result;
        }
        public override Boolean CutToClipboard()
        {
            if (Global.HPPMode)
            {
                Boolean result = mppTree.CutToClipboard();
                Global.app.RefreshItems(true, View.Name);
                return result;
            }

            else return false;
          }
        /// <summary>
        /// The grid's selection is saved before deleting and restored after the items are
        /// refreshed.
        /// </summary>
        public override Boolean DeleteItem()
        {
            if (Global.HPPMode)
            {
                 mppTree.SaveSelection();
                Boolean result = mppTree.DeleteItem();
                Global.app.RefreshItems(true, View.Name);
                 mppTree.RestoreSelection();
                return result;
            }

            else return false;
        }
        public override Boolean ClearContent()
        {
            if (!Global.HPPMode) return false;
            Boolean result = mppTree.ClearContent();

            Global.app.RefreshItems(View.Name);
            return result;
        }
        public override void InsertNewItem()
        {
            if (!Global.HPPMode) return ;
             mppTree.InsertNewItem();
            Global.app.RefreshItems(View.Name);
        }
        #region IDisposable Members

        /// <summary>
        /// Disposes the grid, then the usage model.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (mppTree != null) ((IDisposable)mppTree).Dispose();
            taskUsage.Dispose();

        }

        #endregion

        /// <summary>
        /// Maps the highlight position to a grid row so the usage panel highlights the same row,
        /// then lets the grid handle the event too.
        /// </summary>
        private void STaskUsage_HighlightMousePositionChanged(object sender, HighlightEventArgs e)
        {
            taskUsage.HightlightedRow = mppTree.GetRowAt(e.HighlightedRow);
            panelTaskUsage.Invalidate(true);
            mppTree.HighlightEventHandler(sender, e);
        }
        /// <summary>
        /// Mouse movement over the usage panel highlights rows only while the grid has focus.
        /// </summary>
        public void panelTaskUsage_MouseMove(object sender, MouseEventArgs e)
        {
            if (mppTree.Focused)
                RaiseHighlightMousePositionChanged(this, e.Y);
        }
        /// <summary>
        /// -1 is passed as the position when the mouse leaves the panel.
        /// </summary>
        private void panelTaskUsage_MouseLeave(object sender, EventArgs e)
        {
            RaiseHighlightMousePositionChanged(this, -1);
        }
        private void panelTaskUsage_MouseDown(object sender, EventArgs e)
        {
            mppTree.Focus();
        }
        private void panelHeader_MouseDown(object sender, EventArgs e)
        {
            mppTree.Focus();
        }

        #region IPrintable

        /// <summary>
        /// Built on first access from the page settings, grid, timescale and split setting, then
        /// cached until ResetPagesCounters clears it; a wait cursor is shown while it is computed.
        /// </summary>
        public GridTimescaleViewsPrintComputations GridTimescaleViewsPrintComputations
        {
            get
            {
                if (_GridTimescaleViewsPrintComputations == null)
                {
                    Cursor = PseudoInteractions.Cursors.WaitCursor;
                    _GridTimescaleViewsPrintComputations = GridTimescaleViewsPrintComputations.GetGridTimescaleViewsPrintComputationsFor(PageSettings, mppTree, taskUsage.mTimescale, View.Split, -1);
                    Cursor = PseudoInteractions.Cursors.Default;
                }

                return _GridTimescaleViewsPrintComputations;
            }
        }

        #region IPrintable Members

        /// <summary>
        /// Drops any old layout, then reads the property so the layout is computed before pages are
        /// requested.
        /// </summary>
        void IPrintable.PrintStart(RectangleF UsefullPageSize)
        {
            ResetPagesCounters();

            object o = GridTimescaleViewsPrintComputations;
        }

        /// <summary>
        /// Disposes the layout and clears the cache, so the next print job computes a new one.
        /// </summary>
        void IPrintable.PrintEnd()
        {
            GridTimescaleViewsPrintComputations.Dispose();
            ResetPagesCounters();
        }

        #endregion

        public int NumberOfColumns { get { return GridTimescaleViewsPrintComputations.NumberOfColumns; } }
        public bool HasDataToPrint{ get{return mppTree.TRows.Count > 0;} }

        public int NumberOfRows { get { return GridTimescaleViewsPrintComputations.NumberOfRows;} }

        public void ResetPagesCounters()
        {
            if (_GridTimescaleViewsPrintComputations != null) _GridTimescaleViewsPrintComputations.Dispose();
            _GridTimescaleViewsPrintComputations = null;
        }
       
        /// <summary>
        /// The print job name is the project tab taken from the grid's file header.
        /// </summary>
        string IPrintable.Name { get { return mppTree.mFile.ProjectHeader.ProjectTab; } }

        /// <summary>
        /// Prints the page header, then the grid part, the timescale part and the legend for
        /// grid/timescale pages, or the text for notes pages.
        /// </summary>
        public void PrintPage(PrintPageEventArgs e, int index)
        {
            ScreenControl.PrintPage(this, ref e, this, index);//print header

            object pi = GridTimescaleViewsPrintComputations.PagesInfo[index];

            if (pi is PageInfoGridTimescale)
            {
                PageInfoGridTimescale piGT = (PageInfoGridTimescale)pi;
                // Width taken by printed grid columns; the timescale part starts right of it, or
                // at the left margin when the page has no grid.
                float usedGridWidth = 0;
                if (piGT.IncludesGrid)
                {
                    mppTree.Print(e.Graphics, e.MarginBounds.Location, piGT.GridZoom, piGT.GridRowsIndexes, piGT.GridColumnsIndexes);
                    usedGridWidth = piGT.GridColumnsWidth(mppTree.TColumns);
                }

                if (piGT.IncludesTimescale)
                {
                    PointF p = new PointF(e.MarginBounds.Location.X, e.MarginBounds.Location.Y);
                    p.Offset(usedGridWidth, 0);
                    SizeF tasksUsageSize = new SizeF(e.MarginBounds.Width - usedGridWidth, piGT.UsedHeigth);
                    // The clip is narrowed to the timescale area so the header and usage drawing
                    // cannot spill onto the grid, then restored afterwards.
                    Rectangle prevClip = e.Graphics.Clip;
                    e.Graphics.SetClip(new RectangleF(p, tasksUsageSize));
                    // Header height is scaled by the page's vertical zoom percent; a 50-pixel
                    // timescale at zoom 80 prints 40 units tall.
                    Gantt_Chart.DrawHeader mHeader = new Gantt_Chart.DrawHeader(View, taskUsage.mTimescale, piGT.Start, mppFile.EarliestStart, mppFile.ProjectHeader.FinishDate, mppFile.DatePattern, null, taskUsage.mTimescale.Height * piGT.Zoom.Y / 100f);
                    mHeader.Print(e.Graphics, p, piGT.Start, piGT.TimescaleZoomX, piGT.Zoom.Y, 17 * piGT.Zoom.Y / 100f, false);
                    p.Offset(0, taskUsage.mTimescale.Height * piGT.Zoom.Y / 100f);
                    // Draws usage from the page start across TimescaleColumns columns of
                    // BottomTier.Count units each, beginning at the page's first grid row, and
                    // records whether the timescale area came out blank.
                    piGT.IsTimescaleBlank = taskUsage.DrawTasksUsage(e.Graphics, p, piGT.Start, Gantt_Chart.GanttUnit.AddUnit(piGT.Start, taskUsage.mTimescale.BottomTier.Units, taskUsage.mTimescale.BottomTier.Count * piGT.TimescaleColumns), tasksUsageSize.Width, tasksUsageSize.Height, (int)piGT.GridRowsIndexes[0], piGT.TimescaleZoomX, piGT.Zoom.Y, true);
                    e.Graphics.SetClip(prevClip, PseudoDrawing.CombineMode.Replace);
                }

                // The border pen width follows the zoom but never exceeds 1; zoom 50 gives 0.5 and
                // zoom 150 gives 1.
                float dashedWidth = piGT.Zoom.Y / 100f < 1 ? piGT.Zoom.Y / 100f : 1f;//minimo sirve si no no se ve!
                PseudoDrawing.Pen blackPen = new PseudoDrawing.Pen(PseudoDrawing.Color.Black, dashedWidth);
                e.Graphics.DrawRectangle(blackPen, e.MarginBounds.Left, e.MarginBounds.Top, e.MarginBounds.Width, piGT.UsedHeigth);

                // Pages that also hold grid or timescale content get the legend in a whitened
                // 100-unit strip at the bottom; otherwise a full legend page is printed.
                if (piGT.IncludesLegend)
                {
                    if (piGT.IncludesGrid || piGT.IncludesTimescale)
                    {
                        Rectangle r = new Rectangle(e.MarginBounds.Left, e.MarginBounds.Bottom - 100, e.MarginBounds.Width, 100);
                        e.Graphics.FillRectangle(PseudoDrawing.Brushes.White, r);
                        PrintLegend(e, r);//hasta el bottom
                    }
                    else
                    {
                        PrintLegendPage(null, e);//hasta el bottom
                    }
                }

            }

            // Notes pages print their prepared lines at the page zoom.
            if (pi is PageInfoNotes)
            {
                PageInfoNotes piN = (PageInfoNotes)pi;
                NotesPrintComputations.PrintPage(e, piN.Lines, piN.Zoom);
            }
        }

        /// <summary>
        /// Page indexes refer to the cached layout's PagesInfo list.
        /// </summary>
        public bool IsPageBlank(int index)
        {
            return ((PageInfoBase)GridTimescaleViewsPrintComputations.PagesInfo[index]).IsBlank;
        }

        public void SetPageIsBlank(int index)
        {
            ((PageInfoBase)GridTimescaleViewsPrintComputations.PagesInfo[index]).IsBlank = true;
        }

        /// <summary>
        /// Returns the printer's default page settings.
        /// </summary>
        AlveTra.PageSettings IPrintable.PageSettings { get { return PageSettings.GetPrinterSettings().DefaultPageSettings; } }

        public int NumberOfPages { get { return GridTimescaleViewsPrintComputations.NumberOfPages; } }

        #endregion

        #region Goto


        /// <summary>
        /// i counts only visible rows and sets the scrollbar one row above the match; RaiseEvents
        /// is on so the ValueChanged handler scrolls the grid and usage. The loop continues after a
        /// match, so with several matching rows the last one sets the scroll position.
        /// </summary>
        public override void GoToID(Object mObject, Int32 mID)
        {
            int i = 0;
            foreach (TRow tr in mppTree.TRows)
            {
                if (tr.Visible)
                {
                    if (tr.Tag is Task)
                    {
                        Task t = tr.Tag as Task;
                        if (t.VisibleID == mID)
                        {
                            mppTree.KeyControl = false;
                            mppTree.SelectRow(tr, true);
                            vScrollBarTaskUsage.ToRefreshRealScroll = true;
                            vScrollBarTaskUsage.RaiseEvents = true;
                            vScrollBarTaskUsage.Value = Math.Max(vScrollBarTaskUsage.Minimum, i - 1);
                            mppTree.Invalidate(true);

                        }

                    }
                    i++;
                }
            }
        }

        /// <summary>
        /// Dates before the earliest start go to the first position, and dates after the finish to
        /// the last full page; both call ScrollHTo directly. Dates in between are converted to
        /// bottom-tier steps, clamped, and sent through the scroll handler, which also moves the
        /// upper pane in a split window.
        /// </summary>
        public override void GoToDate(System.DateTime mDate)
        {
            DateTime early = Global.app.mFile.EarliestStart;
            DateTime fin = Global.app.mFile.ProjectHeader.FinishDate;
            int c = DateTime.Compare(mDate, early);

            if (c < 0) ScrollHTo(hScrollBarTaskUsage.Minimum);
            else
            {
                c = DateTime.Compare(fin, mDate);
                if (c < 0)  ScrollHTo(hScrollBarTaskUsage.Maximum - hScrollBarTaskUsage.LargeChange + 1); 
                else hScrollBarTaskUsage_Scroll(hScrollBarTaskUsage, new ScrollEventArgs(ScrollEventType.ThumbPosition,
                       Math.Max(hScrollBarTaskUsage.Minimum, Math.Min(hScrollBarTaskUsage.Maximum - hScrollBarTaskUsage.LargeChange + 1, Gantt_Chart.GanttUnit.UnitsDifCount(mppFile.EarliestStart, mDate, taskUsage.mTimescale.BottomTier.Units, taskUsage.mTimescale.BottomTier.Count)))));
            }
        }

        #endregion
        #endregion
        #endregion
        #endregion
    }
}
