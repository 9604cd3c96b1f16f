/*
 * Shows resources and assignments in a grid on the left and a time-phased usage graph with a
 * timescale header on the right, and keeps the two panes aligned. Assigning MPPFileReference,
 * which Fill and SetVisibleListItemsForLowerView both end with, initialises the grid, builds a new
 * ResourceUsageGen, links it to the header panel, graph panel and horizontal scroll bar, and
 * resets scrolling. Vertical scrolling turns a count of visible rows into an index into
 * resUsage.RUInfoCol, and grid expand and collapse events reach the generator as visible indexes.
 * Horizontal scrolling moves StartDate in steps of the bottom timescale tier and redraws header
 * and graph. Find, clipboard, zoom and printing mostly delegate to mppTree and resUsage, and
 * printing builds a cached page layout that is discarded at the start and end of a job.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValdeTra.Mpp;
using ValdeTra.Support;
using ValdeTra.Support.Collections;

using AlveTra;
using AlveTra.Gantt_Chart;
using AlveTra.GridControl;
using AlveTra.PseudoDrawing;
using AlveTra.PseudoInteractions;
using AlveTra.Screens;

using Rectangle = AlveTra.Rectangle;
using RectangleF = AlveTra.RectangleF;
using ScrollEventType = Velvario.HPV_Solo.Screens.Task_Usage.ScrollEventType;


namespace Velvario.HPV_Solo.Screens.Resource_Usage
    {
    // The resources screen pane has 3 major components, 
    //    SResourceUsage (the derived from above class), which is the screen control for the lower part of the window
    //    panelResUsage (PanelUsage), which is the ~bottom panel in SResourceUsage
    //    resUsage (ResourceUsage), which is the body of the graph within panelResUsage.
    //    panelTree, which is the displayable task names, which is a refernce to a data structure 
    //    panelHeader (PanelDB)            // This is the ~upper panel in SResourceUsage. It contains the timescale header. Within this is a "drawHeader" Timescale

    public class SResourceUsage : ScreenControl, IDisposable, IPrintable
        {
        /// Parts of window.
        private int Pattern;
        private Splitter splitter;                  // splits the left and right panes in the eresource screen
        private Panel panelLeft;                    // The left pane
        public GridControl mppTree;                  // This is the panel which shows task rows in the eresource screen, in the left pane
        public ResourceUsageGen resUsage;            // This is the logical part of the right upper panel which shows the task usage graphs (both this and panelResUsage would better be one instance of a class)
        private Panel panelTreeHeader;              // The header of the left pane
        public PanelResUsage panelResUsage;          // This is the panel's panel - the physical panel that has the graph part in the eresource screen, in the top right panel
        public PanelDB panelHeader;                  // This is the physical graphic panel panel which contains just the head of the right panel
        /// <summary>
        /// The value of this bar counts visible rows, not entries of resUsage.RUInfoCol;
        /// vScrollBar_Scroll converts one into the other.
        /// </summary>
        public VScrollBarAdv vScrollBar;
        /// <summary>
        /// The value counts steps of the bottom timescale tier, each step being BottomTier.Count
        /// units; InitializeComponent sets Minimum to -2, so the value can go two steps below zero.
        /// </summary>
        public HScrollBarAdv hScrollBar;
        private Panel panelRight;

        // The right pane is divided as follows:
        //    The top of the right pane contains:
        //        panelHeader, a graphic which contains the timescale header.    Within this is a "drawHeader" Timescale
        //    The bottom of the right pane contains:
        //        panelResUsage, which is the graphic panel which contains the eresource graph and hscrollbar (but not vscrollbar).
        //        In this panel is:
        //            resUsage          //  which is the actual graph body
        //            vScrollBar,       // this is the vertical scroll bar at the right side of the usage         
        //            hScrollBar,       // this is the horizontal scroll bar at the bottom of the page

        public Func<Timescale, MPPDatePattern, ValdeTra.Support.Collections.ArrayList, DateTime, DateTime, int, bool, int> ShowUsageZoom = null;
        /// <summary>
        /// Called by TaskInformation and TaskNotes with the focused ResourceAssignment or Resource;
        /// while unset, those commands do nothing.
        /// </summary>
        public Action<object> ShowInfoDialog;
        public Action<object> ShowNotesDialog;

        /// Private data.
        /// the start date within the bottom tier of the data which is within the window, if the bottom tier is an hour, this is the fist hour of data within the window
        public DateTime StartDate
            {
            // Reads and writes resUsage.mStart directly, so the date belongs to whichever
            // generator is current, and replacing resUsage in MPPFileReference changes what this
            // returns.
            get { return resUsage.mStart; }
            set
                {
                resUsage.mStart = value;
                // Invalidate(true) repaints the child panels too, so header and graph redraw at
                // the new start.
                Invalidate(true);
                }
            }

        // the end date within the bottom tier of the data which is within the window, if the bottom tier is an hour, this is the fist hour of the last day of data within the window
        public DateTime FinishDate
            {
            get
                {
                // Read-only here; the generator computes endDate and this class only reads it.
                return resUsage.endDate;
                }
            }
        /// <summary>
        /// Last file assigned through MPPFileReference; SetVisibleListItemsForLowerView assigns it
        /// again to rebuild the graph with a new resource list.
        /// </summary>
        private MPPFile mppFile = null;

        public bool needRefresh = true;            // this is set to false in PanelResUsage
        /// <summary>
        /// Guard that stops vScrollBar_ValueChanged from calling vScrollBar_Scroll again while
        /// vScrollBar_Scroll itself sets vScrollBar.Value.
        /// </summary>
        private bool vScrollBar_ValueChangedAllowed = true;
        /// Constructors and initializators.
        public SResourceUsage()
            {
            // The child controls must exist first, because the lines below wire panelResUsage and
            // hScrollBar, which InitializeComponent creates.
            InitializeComponent();
            // Created without a file, view or panel; MPPFileReference builds a new generator once
            // a file is set, so calls made before that act on this instance.
            resUsage = new ResourceUsageGen(null, null, null, this);
            // Passes zoom-dialog requests from the generator on to ShowUsageZoom with the
            // arguments unchanged.
            resUsage.ShowZoomDialog = (timescale, datePattern, tasks, earliestStart, projectFinish, widthZoom, usage) => (int)ShowUsageZoom?.Invoke(timescale, datePattern, tasks, earliestStart, projectFinish, widthZoom, usage);

            panelResUsage.resUsage = resUsage;
            panelResUsage.hScrollBar = hScrollBar;
            resUsage.ScreenControlParent = this;
            mppTree.ScreenControlParent = this;

            // has to be here
            vScrollBar.ValueChanged += new EventHandler(this.vScrollBar_ValueChanged);

            // Turns on the command flags this screen supports before any file is loaded.
            SetOptions();
            FindTasks_status.FieldType = 1;
            }
        /// <summary>
        /// Creates the child controls, gives them default positions and sizes inside a 792 by 664
        /// control, and hooks scroll, splitter, grid expand and collapse, and highlight events to
        /// the handlers of this class.
        /// </summary>
        private void InitializeComponent()
            {
            panelResUsage = new Resource_Usage.PanelResUsage();
            vScrollBar = new VScrollBarAdv();
            hScrollBar = new HScrollBarAdv();
            splitter = new Splitter();
            panelLeft = new Panel();
            mppTree = new GridControl();
            panelTreeHeader = new Panel();
            panelHeader = new PanelDB();
            panelRight = new Panel();
            //
            // panelResUsage
            // 
            this.panelResUsage.Location = new Point(360, 0);
            this.panelResUsage.Name = "panelResUsage";
            this.panelResUsage.Size = new Size(432, 664);
            //
            // panelRight
            // 
            this.panelRight.Location = new Point(360, 0);
            this.panelRight.Name = "panelRight";
            this.panelRight.Size = new Size(432, 664);
            // 
            // vScrollBar
            // 
            this.vScrollBar.Location = new Point(416, 0);
            this.vScrollBar.Name = "vScrollBar";
            this.vScrollBar.Size = new Size(16, 648);
            this.vScrollBar.Scroll += new ScrollEventHandler(this.vScrollBar_Scroll);
            // 
            // hScrollBar
            // 
            this.hScrollBar.Location = new Point(0, 648);
            this.hScrollBar.Minimum = -2;
            this.hScrollBar.Name = "hScrollBar";
            this.hScrollBar.Size = new Size(432, 16);
            this.hScrollBar.Scroll += new ScrollEventHandler(this.hScrollBar_Scroll);
            // 
            // splitter
            // 
            this.splitter.Location = new Point(355, 0);
            this.splitter.Name = "splitter";
            this.splitter.Size = new Size(4, 664);
            this.splitter.DoubleClick += new EventHandler(this.splitter_DoubleClick);
            this.splitter.SplitterMoved += new SplitterEventHandler(this.splitter_SplitterMoved);
            // 
            // panelLeft
            // 
            this.panelLeft.Location = new Point(0, 0);
            this.panelLeft.Name = "panelLeft";
            this.panelLeft.Size = new Size(268, 664);
            // 
            // mppTree
            // 
            this.mppTree.Location = new Point(0, 14);
            this.mppTree.Name = "mppTree";
            this.mppTree.Size = new Size(355, 650);
            this.mppTree.AfterExpand += new GridControl.RowAfterExpandDelegate(this.mppTree_AfterExpand);
            this.mppTree.AfterCollapse += new GridControl.RowAfterCollapseDelegate(this.mppTree_AfterCollapse);
            //
            // panelTreeHeader
            // 
            this.panelTreeHeader.Location = new Point(0, 0);
            this.panelTreeHeader.Name = "panelTreeHeader";
            this.panelTreeHeader.Size = new Size(355, 14);
            // 
            // panelHeader
            // 
            this.panelHeader.Location = new Point(246, 0);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new Size(734, 33);
            // 
            // ERU
            // 
            this.Name = "ResourceUsage";
            this.Size = new Size(792, 664);

            HighlightMousePositionChanged += new HighlightEventHandler(SResourceUsage_HighlightMousePositionChanged);
            }
        /// <summary>
        /// Assigning a file rebuilds the whole right pane; the steps run in a fixed order because
        /// each one uses panels, scroll bar or header set by the steps before it.
        /// </summary>
        public MPPFile MPPFileReference
            {
            get { return mppFile; }
            set
                {
                mppFile = value;
                // Sequence of computations in input is crucial
                mppTree.Init(value, View, AllResources);

                // When a header is already attached and IsLower is false, the view takes the
                // timescale of the current generator, so that timescale carries into the generator
                // built below; any exception here is ignored and the view keeps its own timescale.
                try
                {
                    if (resUsage.panelHeader != null)
                    {
                        if (panelResUsage.resUsage != null && !IsLower)
                        {
                            View.Timescale = panelResUsage.resUsage.mTimescale;
                        }
                    }
                }
                catch {}
                // Header height follows the timescale and the graph panel takes the rest, e.g. a
                // 33-point timescale in a 664-point control puts the graph at top 33 with height
                // 631.
                panelHeader.Height = View.Timescale.Height;
                panelResUsage.Top = View.Timescale.Height;
                panelResUsage.Height = Height - View.Timescale.Height;
                // A new generator is built for every assignment, bound to the file, view and graph
                // panel; it receives the header panel, zoom callback, graph panel and horizontal
                // scroll bar before SetHorizontal is called.
                panelResUsage.resUsage = new ResourceUsageGen(mppFile, View, panelResUsage, this);
                resUsage = panelResUsage.resUsage;
                resUsage.panelHeader = panelHeader;
                resUsage.ShowZoomDialog = (timescale, datePattern, tasks, earliestStart, projectFinish, widthZoom, usage) => (int)ShowUsageZoom?.Invoke(timescale, datePattern, tasks, earliestStart, projectFinish, widthZoom, usage);
                resUsage.panelUsage = panelResUsage;
                resUsage.hScrollBar = hScrollBar;
                resUsage.SetHorizontal();
                // Links the header panel and the header drawer of the generator in both
                // directions, so the header paints the same timescale as the graph.
                resUsage.panelHeader.mDraw = resUsage.mHeader;
                resUsage.panelHeader.mDraw.mPanel = panelHeader;
                // Resets both scroll positions and repaints with the new generator.
                RefillResUsage();
                }
            }
        /// <summary>
        /// Returns at once without a generator or unit; otherwise it moves both bars to zero,
        /// recomputes the vertical range and horizontal layout, and shifts the unit's date by the
        /// change in horizontal position.
        /// </summary>
        private void RefillResUsage()
            {
            if (resUsage == null || resUsage.unit == null) return;
            try
                {
                hScrollBar.Value = 0;
                vScrollBar.Value = 0;

                SetVScrollMax();
                // Fill panel header
                resUsage.SetHorizontal();

                // recalculate horizontal bound of screen here based on the maximum date range of item.                                              
                panelResUsage.resUsage = resUsage;                                                                                   // ??? This line appears too be useless

                // ChangeDate receives the step difference: with hScroll at 5 and the bar now at 0,
                // it gets -5, and hScroll is then stored as 0 so the next shift starts from here.
                panelResUsage.resUsage.unit.ChangeDate(hScrollBar.Value - panelResUsage.resUsage.hScroll);
                panelResUsage.resUsage.hScroll = hScrollBar.Value;

                panelResUsage.Invalidate(true);
                }
            catch (Exception) { }
            }

        /// <summary>
        /// With a loaded file the generator's SetHorizontal recomputes the horizontal layout;
        /// without one the bar gets a fixed range up to 100 at position 0. Exceptions are ignored.
        /// </summary>
        private void SetHScrollMax()
            {
            try
                {
                if (panelResUsage.resUsage != null && panelResUsage.resUsage.mFile != null)
                    {
                    panelResUsage.resUsage.SetHorizontal();
                    }
                else
                    {
                    hScrollBar.Maximum = 100;
                    hScrollBar.Value = 0;
                    }
                }
            catch (Exception) { }
            }

        /// <summary>
        /// Sizes the vertical bar as the grid's item count plus one page. Using the top-value rule
        /// Maximum - LargeChange + 1 that ScrollHTo also applies, 20 items with LargeChange 10 give
        /// Maximum 30 and a top value of 21, while 0 items give Maximum 9 and a top value of 0.
        /// </summary>
        private void SetVScrollMax()
            {
            try
                {
                vScrollBar.Minimum = 0;
                if (panelResUsage.resUsage != null && panelResUsage.resUsage.mFile != null)
                    {
                    int max = mppTree.ItemsCount;
                    // A negative item count is treated as zero.
                    if (max < 0) max = 0;

                    vScrollBar.Value = 0;

                    if (max == 0)
                        {
                        max += vScrollBar.LargeChange - 1;
                        }
                    else
                        {
                        max += vScrollBar.LargeChange;
                        }

                    vScrollBar.SmallChange = 1;
                    vScrollBar.Maximum = max;
                    }
                else
                    {
                    vScrollBar.Maximum = 100;
                    vScrollBar.Value = 0;
                    }
                }
            catch (Exception) { }
            }

        /// Events.
        private void mppTree_AfterExpand(int Index, int Count)
            {
            // because Grid Control physically removes rows and a row physically index is changed,
            // we have to convert back to logical index from physical.
            Index = mppTree.GetRowVisibleIndex(Index);
            // The generator gets the logical index and row count so its row list shows or hides
            // the same rows as the grid.
            resUsage.Expand(Index, Count);
            panelResUsage.Invalidate(true);
            }

        private void mppTree_AfterCollapse(int Index, int Count)
            {
            // because Grid Control physically removes rows and a row physically index is changed,
            // we have to convert back to logical index from physical.
            Index = mppTree.GetRowVisibleIndex(Index);
            // As in mppTree_AfterExpand, the generator hides the same rows the grid collapsed,
            // located by visible index.
            resUsage.Collapse(Index, Count);
            panelResUsage.Invalidate(true);
            }

        private void ResourceUsage_Load(object sender, EventArgs e)
            {
            // Recomputes the horizontal range when the control loads.
            SetHScrollMax();
            }

        private void vScrollBar_Resize(object sender, EventArgs e)
            {
            SetVScrollMax();
            panelResUsage.Invalidate(true);
            }

        /// <summary>
        /// Walks RUInfoCol and counts visible entries, stopping at the first index reached after
        /// NewValue visible entries have been counted. For entries visible, hidden, visible and
        /// NewValue 1 it stops at index 1; if NewValue exceeds the number of visible entries, the
        /// index ends at RUInfoCol.Count.
        /// </summary>
        private void vScrollBar_Scroll(object sender, ScrollEventArgs e)
            {
            int ruItem = 0, vItem = 0;
            ruItem = 0;
            for (; ruItem < resUsage.RUInfoCol.Count; ruItem++)
                {
                if (vItem == e.NewValue) { break; };
                if (resUsage.RUInfoCol[ruItem].isVisible) vItem++;
                }

            if (ruItem >= 0)
                {
                // The grid scrolls by the visible-row value while the generator receives the list
                // index, so both panes start at the same row.
                mppTree.ScrollVTo(e.NewValue);

                resUsage.vScroll = ruItem;
                panelResUsage.Invalidate(true);
                panelResUsage.Update();

                // The guard is cleared while Value is set, so vScrollBar_ValueChanged does not
                // call back into this method.
                vScrollBar_ValueChangedAllowed = false;
                vScrollBar.Value = e.NewValue;
                vScrollBar_ValueChangedAllowed = true;
                }
            }

        public override void ScrollVTo(int index)
            {
            // Clamps the index to the bar's Minimum..Maximum range and goes through
            // vScrollBar_Scroll, so grid and graph move together.
            vScrollBar_Scroll(vScrollBar, new ScrollEventArgs(ScrollEventType.ThumbPosition, Math.Min(Math.Max(index, vScrollBar.Minimum), vScrollBar.Maximum)));
            }

        public override void AutoFilterActivate(bool Active)
            {
            mppTree.RightButtons_Activate(Active);
            }

        /// <summary>
        /// Value changes, including those made by FindTasks_FindNext and GoToID, are replayed as a
        /// thumb move; the flag stays cleared during the call so the nested Value assignment in
        /// vScrollBar_Scroll is not handled again.
        /// </summary>
        private void vScrollBar_ValueChanged(object sender, EventArgs e)
            {
            if (vScrollBar_ValueChangedAllowed)
                {
                vScrollBar_ValueChangedAllowed = false;

                vScrollBar_Scroll(vScrollBar, new ScrollEventArgs(ScrollEventType.ThumbPosition, vScrollBar.Value));

                vScrollBar_ValueChangedAllowed = true;
                }
            }

        /// <summary>
        /// Recomputes the horizontal range and repaints after a resize.
        /// </summary>
        private void hScrollBar_Resize(object sender, EventArgs e)
            {
            SetHScrollMax();
            panelResUsage.Invalidate(true);
            }

        /// <summary>
        /// Moves this view, then, in a split window, scrolls the upper view to the same value; if
        /// this screen is the upper view, the second call finds the value unchanged and does
        /// nothing.
        /// </summary>
        private void hScrollBar_Scroll(object sender, ScrollEventArgs e)
            {
            ScrollHTo(e.NewValue);
            if (Global.app.IsWindowSplit)
                {
                Global.app.upperView.ScrollTimescaleTo(e.NewValue);
                }
            }

        /// <summary>
        /// Ignores a missing generator, an unchanged value and values outside Minimum..Maximum -
        /// LargeChange + 1. Otherwise StartDate moves by (new - old) * BottomTier.Count bottom-tier
        /// units, e.g. going from 3 to 5 with a two-day tier step moves 4 days forward, and then
        /// the bar, the header date and the graph start are updated.
        /// </summary>
        private void ScrollHTo(int NewValue)
            {
            if (resUsage != null)
                {
                if (NewValue != hScrollBar.Value)
                    {
                    if (NewValue < hScrollBar.Minimum || NewValue > hScrollBar.Maximum - hScrollBar.LargeChange + 1) return;
                    int Hmov = (NewValue - hScrollBar.Value) * resUsage.mTimescale.BottomTier.Count;
                    StartDate = GanttUnit.AddUnit(StartDate, resUsage.mTimescale.BottomTier.Units, Hmov);
                    hScrollBar.ToRefreshRealScroll = true;

                    if (NewValue > hScrollBar.Maximum) NewValue = hScrollBar.Maximum;
                    hScrollBar.Value = NewValue;
                    if (panelHeader.mDraw != null)
                        {
                        panelHeader.mDraw.SetDate(StartDate);
                        panelHeader.Invalidate(true);
                        }
                    if (panelResUsage != null)
                        {
                        // The generator of the graph panel receives the new date in both mStart
                        // and startDate.
                        panelResUsage.resUsage.mStart = panelResUsage.resUsage.startDate = StartDate;
                        panelResUsage.Invalidate(true);
                        }
                    }
                }
            }

        /// <summary>
        /// Snaps the split to a column edge: starting with the first column width, it adds the
        /// widths of columns from one past the grid's horizontal position until the total reaches
        /// the current split, then sets the split 5 points beyond. With widths 40, 100, 120,
        /// position 0 and split 150: 40 + 100 = 140, then 260, so the split becomes 265.
        /// </summary>
        private void splitter_DoubleClick(object sender, EventArgs e)
            {
            if (mppTree != null && mppTree.TColumns != null)
                {
                int full = mppTree.TColumns[0].Width;
                for (int k = mppTree.hScrollBar.Value + 1; k < mppTree.TColumns.Count && full < splitter.SplitPosition; k++) full += mppTree.TColumns[k].Width;
                splitter.SplitPosition = full + 5;
                }
            }

        /// <summary>
        /// In a split window, this screen's left-pane width is copied to the other view when that
        /// view has a splitter, keeping both grids the same width.
        /// </summary>
        private void splitter_SplitterMoved(object sender, EventArgs e)
            {
            if (this == Global.app.upperView && Global.app.IsWindowSplit && Global.app.lowerView.HasSplitter)
                {
                Global.app.lowerView.UpdateSplitterPosition(GetSplitPosition());
                }

            if (this == Global.app.lowerView && Global.app.IsWindowSplit && Global.app.upperView.HasSplitter)
                {
                Global.app.upperView.UpdateSplitterPosition(GetSplitPosition());
                }
            }

        public override void ScrollTimescaleLeft()
            {
            // One step earlier; ScrollHTo ignores the call once the bar is at its minimum.
            ScrollHTo(hScrollBar.Value - 1);
            }

        public override void ScrollTimescaleRight()
            {
            // One step later; ScrollHTo ignores the call past Maximum - LargeChange + 1.
            ScrollHTo(hScrollBar.Value + 1);
            }

        public override void ScrollTimescaleTo(int index)
            {
            ScrollHTo(index);
            }

        public override void HideTimescaleScrollBar()
            {
            }

        public override void UnhideTimescaleScrollBar()
            {
            }

        public override int GetTimescaleScrollBarValue()
            {
            return hScrollBar.Value;
            }

        public override void SetScrollBarMaximumValue(int maxValue)
            {
            hScrollBar.Maximum = maxValue;
            }

        public override int GetScrollBarMaximumValue()
            {
            return hScrollBar.Maximum;
            }

        /// <summary>
        /// The position is saved before SetHorizontal and written back after it, so the range is
        /// recomputed while the view stays at the same step.
        /// </summary>
        public override void ResetScrollBarMaximumValueToDefault()
            {
            int v = hScrollBar.Value;
            panelResUsage.resUsage.SetHorizontal();
            hScrollBar.Value = v;
            }

        /// Public methods.
        public override ArrayList GetSelectedItems()
            {
            return mppTree.SelectedItems.ToArrayList();
            }

        public ArrayList GetSelectedResources()
            {
            return mppTree.SelectedResources;
            }

        /// <summary>
        /// Replaces the resource list with the given items, marks the screen filled, and rebuilds
        /// the graph through MPPFileReference with the file already held.
        /// </summary>
        public override void SetVisibleListItemsForLowerView(ArrayList visibleItems)
            {


            AllResources = visibleItems;
            Filled = true;

            resUsage.firstTime = true;
            resUsage.ScreenControlParent = this;

            MPPFileReference = mppFile;
            Invalidate(true);
            }

        /// <summary>
        /// Ignores a null file. The file's resource data is reprocessed, the shared unassigned
        /// resource is refilled and reset, the base fill runs, the resource list is taken from the
        /// view, and MPPFileReference rebuilds the graph.
        /// </summary>
        public override void Fill(MPPFile mFile, string ViewName)
            {
            if (mFile == null) return;

            // Chek if file exists object
            mFile.reprocessResourceData();

            // Certain operations generate new MPPFile or Resource objects without let us know.
            // It creates the need for us to verify Resource object references.
            Resource Un = Global.app.UnassignedRes;
            // The unassigned resource is one shared object from Global.app, so its list is cleared
            // before refilling to drop assignments left from an earlier fill.
            Un.ResourceAssignments.Clear();
            Un.ResourceAssignments.AddRange(mFile.GetAllUnassigned());
            Un.UniqueID = 0;
            Un.Assignment = new MPPBool(mFile, false);
            Un.Peak = new MPPPercent(mFile, 0.0M);

            // The screen was showing 5% and there was Unassigned reference elsewhere causing
            // the 5% issue.
            if (!Filled && !Global.app.SwitchFill && !View.Group.IsNoGroup && Un.ResourceAssignments.Count > 0)
                Global.app.SwitchFill = true;


            base.Fill(mFile, ViewName);
            AllResources = View.AllResources;
            Filled = true;

            resUsage.firstTime = true;
            resUsage.ScreenControlParent = this;

            MPPFileReference = mFile;

            // The capability flags are set again after the fill.
            SetOptions();
            Invalidate(true);
            }

        /// <summary>
        /// Sets each capability flag this screen supports to true; none is cleared here.
        /// </summary>
        protected override void SetOptions()
            {
            CanGoTo = true;
            CanCollapse = true;
            CanExpand = true;
            HasTimescale = true;
            HasZoom = true;
            CanInsert = true;
            HasSort = true;
            CanFilter = true;
            CanAutoFilter = true;
            CanViewTaskInformation = true;
            CanViewTaskNotes = true;
            CanPrint = true;
            CanCopy = true;
            CanChangeTable = true;
            CanGroup = true;
            HasSplitter = true;
            CanSelectAll = true;
            CanInsertNewTask = true;
            CanFind = true;
            }

        /// <summary>
        /// Prepares a search over every grid row: MaximumIndex is the last row index, and the start
        /// index is the focused row's position in TRows, hidden rows included. Without a focused
        /// row the search starts at 0 going down; if the focused row is not visible, Index keeps
        /// its earlier value.
        /// </summary>
        public override void FindTasks_Initiate()
            {
            // Whole content
            GridControl current = mppTree;
            FindTasks_status.MaximumIndex = current.TRows.Count - 1;

            // Focused
            TRow focusedRow = (current.FocusedCell != null) ? current.FocusedCell.PRow : null;
            if (focusedRow == null)
                {
                FindTasks_status.Index = 0;
                FindTasks_status.Direction = FindTasks_Status.EDirection.Down;
                }
            else
                {
                int indx = 0;
                foreach (TRow row in current.TRows)
                    {
                    if(row.Visible)
                        {
                        if (row == focusedRow)
                            {
                            FindTasks_status.Index = indx;
                            break;
                            }
                        }
                    ++indx;
                    }
                }
            }

        public override int ReplaceWith()
            {
            // Computing focused row
            TRow focusedRow = (mppTree.FocusedCell != null) ? mppTree.FocusedCell.PRow : null;
            return ComputeReplaceWith(focusedRow, true);
            }

        public override int ReplaceAllWith()
            {
            return ComputeReplaceAllWith(mppTree, true);
            }

        /// <summary>
        /// Searching down scans visible rows after Index in TRows order and tests the assignment in
        /// Tag2 if present, otherwise the object in Tag. A match is selected and focused, scrolled
        /// one row below the top, and its index stored before returning true; false means nothing
        /// matched.
        /// </summary>
        public override bool FindTasks_FindNext()
            {
            // current
            GridControl current = mppTree;

            // from downside
            if (FindTasks_status.Direction == FindTasks_Status.EDirection.Down)
                {
                int indx = 0;
                int screenRowCount = 0;
                foreach (TRow row in current.TRows)
                    {
                    if(row.Visible)
                        {
                        if (indx > FindTasks_status.Index)
                            {
                            object mChild = row.Tag;
                            if (row.Tag2 != null) mChild = row.Tag2;
                            if (FindTasks_DoesThisTaskMatches(mChild, View.ItemsType))
                                {
                                current.KeyControl = false;
                                current.SelectRow(row, true);
                                current.FocusedCell = row.Cells[1];
                                // screenRowCount is the number of visible rows before the match,
                                // so a match with 6 visible rows above it sets the bar to 5 and
                                // appears as the second line; the assignment also scrolls the
                                // graph through vScrollBar_ValueChanged.
                                vScrollBar.Value = Math.Max(vScrollBar.Minimum, screenRowCount - 1);
                                Invalidate(true);
                                FindTasks_status.Index = indx;
                                return true;
                                }
                            }
                        ++screenRowCount;
                        }
                    indx++;
                    }
                }
            // from upside
            else
                {
                // Searching up starts at the row before Index, clamped to the last row, and walks
                // back to row 0.
                for (int i = Math.Min(current.TRows.Count - 1, FindTasks_status.Index - 1); i >= 0; i--)
                    {
                    TRow row = current.TRows[i];
                    if(row.Visible)
                        {
                        object mChild = row.Tag;
                        if (row.Tag2 != null) mChild = row.Tag2;
                        if (FindTasks_DoesThisTaskMatches(mChild, View.ItemsType))
                            {
                            // Unselect any selected entities
                            if (FindTasks_status.Index < current.TRows.Count) current.TRows[FindTasks_status.Index].Selected = false;
                            row.Selected = true;
                            current.FocusedCell = row.Cells[1];
                            // Here the row's visible position comes from GetRowVisibleIndex
                            // instead of a running count.
                            vScrollBar.Value = Math.Max(vScrollBar.Minimum, current.GetRowVisibleIndex(i) - 1);
                            Invalidate(true);
                            FindTasks_status.Index = i;
                            return true;
                            }
                        }
                    }
                }
            return false;
            }

        public override void InsertColumn()
            {
            mppTree.InsertColumn();
            }

        public override void RefreshTable()
            {
            mppTree.RefreshColumns();
            }

        /// <summary>
        /// Rebuilds the grid columns, then resets scrolling and repaints the graph.
        /// </summary>
        public override void RefreshScreenControl()
            {
            RefreshTable();
            RefillResUsage();
            Invalidate(true);
            }

        public override void RefreshScreen(bool newItems, bool preserveFocus = false)
            {
            mppTree.RefreshItems(newItems, preserveFocus);
            Invalidate(newItems);
            }

        public override void ExpandAll()
            {
            mppTree.ExpandAll();
            // Every change to the tree's shape is followed by a scroll to the top, so the
            // generator's row index is recomputed against the new set of visible rows.
            vScrollBar_Scroll(vScrollBar, new ScrollEventArgs(ScrollEventType.ThumbPosition, 0));
            }

        public override void CollapseAll()
            {
            mppTree.CollapseAll();
            vScrollBar_Scroll(vScrollBar, new ScrollEventArgs(ScrollEventType.ThumbPosition, 0));
            }

        public override void ExpandSelected()
            {
            mppTree.ExpandSelected();
            vScrollBar_Scroll(vScrollBar, new ScrollEventArgs(ScrollEventType.ThumbPosition, 0));
            }

        public override void CollapseSelected()
            {
            mppTree.CollapseSelected();
            vScrollBar_Scroll(vScrollBar, new ScrollEventArgs(ScrollEventType.ThumbPosition, 0));
            }

        public override void ShowLevel(int level)
            {
            mppTree.ShowLevel(level);
            vScrollBar_Scroll(vScrollBar, new ScrollEventArgs(ScrollEventType.ThumbPosition, 0));
            }

        /// <summary>
        /// Options take effect by refilling from the application's current file, and only once this
        /// screen has been filled.
        /// </summary>
        public override void ApplyOptions()
            {
            if (Filled)
                {
                Fill(Global.app.mFile, View.Name);
                }
            }

        public override void ActionsAfterActivated()
            {
            base.ActionsAfterActivated();
            mppTree.Focus();
            }

        public override bool CanResizeRowsInGrid { get { return false; } }

        /// <summary>
        /// Applies the options again when the screen gets a parent after being filled with a file.
        /// </summary>
        protected void OnParentChanged(EventArgs e)
            {
            if (Parent != null && Filled)
                {
                if (mppFile != null)
                    {
                    ApplyOptions();
                    }
                }
            }

        public override void SelectAll()
            {
            mppTree.SelectAll(true);
            }

        protected override bool HideState()
            {
            return mppTree.HideState();
            }

        public override void HideColumn()
            {
            mppTree.HideColumn();
            }

        public override bool CopyToClipboard()
            {
            bool retVal = mppTree.CopyToClipboard();
            return retVal;
            }

        /// <summary>
        /// Editing commands work only in HPPMode and return false otherwise; after the grid changes
        /// the data, Global.app.RefreshItems is called with this view's name.
        /// </summary>
        public override bool PasteFromClipboard()
            {
            if (!Global.HPPMode) return false;
            bool retVal = mppTree.PasteFromClipboard();
            Global.app.RefreshItems(View.Name);
            return retVal;
            }

        public override bool CutToClipboard()
            {
            if (!Global.HPPMode) return false;
            bool retVal = mppTree.CutToClipboard();
            Global.app.RefreshItems(View.Name);
            return retVal;
            }

        /// <summary>
        /// The selection is saved before deleting and restored after the application-wide refresh.
        /// </summary>
        public override bool DeleteItem()
            {
            if (Global.HPPMode)
                {
                mppTree.SaveSelection(false);
                bool retVal = mppTree.DeleteItem();
                Global.app.RefreshItems(true, View.Name);
                mppTree.RestoreSelection(false);
                return retVal;
                }
            else return false;
            }

        public override bool ClearContent()
            {
            if (!Global.HPPMode) return false;
            bool retVal = mppTree.ClearContent();
            Global.app.RefreshItems(View.Name);
            return retVal;
            }

        public override void InsertNewItem()
            {
            if (!Global.HPPMode) return;
            mppTree.InsertNewItem();
            Global.app.RefreshItems(View.Name);
            }

        /// <summary>
        /// Both panes redraw for the changed timescale before the lower timescale is updated.
        /// </summary>
        public override void ShowTimescale()
            {
            resUsage.RedrawWindowToAccommodateTimescaleChanges();
            mppTree.RedrawWindowToAccommodateTimescaleChanges();

            resUsage.Screen.SetLowerTimescale(true);
            }

        protected override bool ZoomInState()
            {
            return resUsage.ZoomInState();
            }

        protected override bool ZoomOutState()
            {
            return resUsage.ZoomOutState();
            }

        public override void ZoomIn()
            {
            resUsage.ZoomIn();

            // After the generator changes its zoom, the lower timescale is updated, as ZoomOut
            // also does.
            SetLowerTimescale(true);
            }

        public override void ZoomOut()
            {
            resUsage.ZoomOut();

            SetLowerTimescale(true);
            }

        public override void ShowZoom()
            {
            // The generator's zoom command receives the selected grid items.
            resUsage.Zoom(mppTree.SelectedItems.ToArrayList());
            }

        /// <summary>
        /// Left-pane width and splitter position are each written only when they differ from the
        /// new value.
        /// </summary>
        public override void UpdateSplitterPosition(int newSplitPosition)
            {
            if (panelLeft.Width != newSplitPosition)
                {
                panelLeft.Width = newSplitPosition;
                }
            if (splitter.SplitPosition != newSplitPosition) splitter.SplitPosition = newSplitPosition;
            }

        public override int GetSplitPosition()
            {
            // The split position is reported as the width of the left pane.
            return panelLeft.Width;
            }

        /// <summary>
        /// Tag2 comes first: an assignment there is shown; otherwise a Resource in Tag is shown
        /// unless its IsNull flag is set. Nothing happens without a focused cell.
        /// </summary>
        public override void TaskInformation()
            {
            if (mppTree.FocusedCell != null)
                {
                if (mppTree.FocusedCell.PRow.Tag2 is ResourceAssignment)
                    {
                    ResourceAssignment tag = (ResourceAssignment)mppTree.FocusedCell.PRow.Tag2;
                    ShowInfoDialog?.Invoke(tag);
                    }
                else
                if (mppTree.FocusedCell.PRow.Tag != null)
                if (mppTree.FocusedCell.PRow.Tag is Resource)
                    {
                    Resource Tag = (Resource)mppTree.FocusedCell.PRow.Tag;
                    if (!Tag.IsNull)
                        {
                        ShowInfoDialog?.Invoke(Tag);
                        }
                    }
                }
            }

        public override bool HasPrintData() { return mppTree.ItemsCount > 0; }

        /// <summary>
        /// Same lookup as TaskInformation, except that a Resource is passed on without checking
        /// IsNull.
        /// </summary>
        public override void TaskNotes()
            {
            if (mppTree.FocusedCell != null)
                {
                if (mppTree.FocusedCell.PRow.Tag2 is ResourceAssignment)
                    {
                    ResourceAssignment task = (ResourceAssignment)mppTree.FocusedCell.PRow.Tag2;
                    ShowNotesDialog?.Invoke(task);
                    }
                else
                    if (mppTree.FocusedCell.PRow.Tag != null)
                    if (mppTree.FocusedCell.PRow.Tag is Resource)
                        {
                        Resource task = (Resource)mppTree.FocusedCell.PRow.Tag;
                        ShowNotesDialog?.Invoke(task);
                        }
                }
            }

        void IDisposable.Dispose()
            {
            // Disposes the current generator; other child controls are not touched by this method.
            if (resUsage != null) resUsage.Dispose();
            }

        private void SResourceUsage_HighlightMousePositionChanged(object sender, HighlightEventArgs e)
            {
            // Maps the highlighted screen row to a grid row so the graph highlights the same row,
            // repaints the graph, then lets the grid handle the event.
            resUsage.HightlightedRow = mppTree.GetRowAt(e.HighlightedRow);
            panelResUsage.Update();
            mppTree.HighlightEventHandler(sender, e);
            }

        public void panelResUsage_MouseMove(object sender, MouseEventArgs e)
            {
            // Highlighting follows the mouse only while the grid has focus, using the pointer's Y
            // position.
            if (mppTree.Focused) RaiseHighlightMousePositionChanged(sender, e.Y);
            }

        private void panelResUsage_MouseDown(object sender, MouseEventArgs e)
            {
            // Clicks on the graph and on the header give focus to the grid, which the mouse-move
            // highlighting needs.
            mppTree.Focus();
            }

        private void panelResUsage_MouseLeave(object sender, EventArgs e)
            {
            RaiseHighlightMousePositionChanged(sender, -1);
            }

        private void panelHeader_MouseDown(object sender, EventArgs e)
            {
            mppTree.Focus();
            }

        /// <summary>
        /// Cached page layout for printing; built on first read of the property below and disposed
        /// and cleared by ResetPagesCounters.
        /// </summary>
        private GridTimescaleViewsPrintComputations _GridTimescaleViewsPrintComputations = null;
        public GridTimescaleViewsPrintComputations GridTimescaleViewsPrintComputations
            {
            get
                {
                // The layout is computed once per cache from the page settings, grid, current
                // timescale and view split, with -1 as the last argument, and the wait cursor
                // shows while it runs.
                if (_GridTimescaleViewsPrintComputations == null)
                    {
                    // initiating computations may require extensive cpu time, so to better reflect - indicates to the user the computations
                    Cursor = Cursors.WaitCursor;
                    _GridTimescaleViewsPrintComputations = GridTimescaleViewsPrintComputations.GetGridTimescaleViewsPrintComputationsFor(PageSettings, mppTree, resUsage.mTimescale, View.Split, -1);
                    Cursor = Cursors.Default;
                    }
                return _GridTimescaleViewsPrintComputations;
                }
            }

        void IPrintable.PrintStart(RectangleF UsefullPageSize)
            {
            ResetPagesCounters();
            // Reading the property builds the layout at the start of the job, after
            // ResetPagesCounters has dropped any earlier cache.
            object forceComputations = GridTimescaleViewsPrintComputations;
            }

        void IPrintable.PrintEnd()
            {
            // The layout is disposed and the cache cleared, so the next print job computes a new
            // one.
            GridTimescaleViewsPrintComputations.Dispose();
            ResetPagesCounters();
            }

        /// <summary>
        /// Column, row and page counts come from the cached layout, so reading them builds it if
        /// needed.
        /// </summary>
        public int NumberOfColumns { get { return GridTimescaleViewsPrintComputations.NumberOfColumns; } }
        public bool HasDataToPrint { get { return mppTree.TRows.Count > 0; } }
        public int NumberOfRows { get { return GridTimescaleViewsPrintComputations.NumberOfRows; } }
        public void ResetPagesCounters()
            {
            if (_GridTimescaleViewsPrintComputations != null) _GridTimescaleViewsPrintComputations.Dispose();
            _GridTimescaleViewsPrintComputations = null;
            }

        /// <summary>
        /// The print job is named by the project tab of the grid's file.
        /// </summary>
        string IPrintable.Name { get { return mppTree.mFile.ProjectHeader.ProjectTab; } }

        /// <summary>
        /// Prints one page from the cached layout after calling ScreenControl.PrintPage. A grid and
        /// timescale page prints its grid rows and columns at the left margin, then the timescale
        /// header and usage graph to their right, clipped to the remaining width; a notes page
        /// prints its text lines.
        /// </summary>
        public void PrintPage(PrintPageEventArgs e, int index)
            {
            ScreenControl.PrintPage(this, ref e, this, index);
            object infoObject = GridTimescaleViewsPrintComputations.PagesInfo[index];
            if (infoObject is PageInfoGridTimescale)
                {
                PageInfoGridTimescale info = (PageInfoGridTimescale)infoObject;
                float gridWidth = 0;
                if (info.IncludesGrid)
                    {
                    mppTree.Print(e.Graphics, e.MarginBounds.Location, info.GridZoom, info.GridRowsIndexes, info.GridColumnsIndexes);
                    gridWidth = info.GridColumnsWidth(mppTree.TColumns);
                    }
                if (info.IncludesTimescale)
                    {
                    // The timescale area starts right of the printed grid: with the margin at x 50
                    // and a 300-point grid it starts at 350, is MarginBounds.Width - 300 wide and
                    // UsedHeigth tall.
                    PointF location = new PointF(e.MarginBounds.Location.X, e.MarginBounds.Location.Y);
                    location.Offset(gridWidth, 0);
                    SizeF panelSize = new SizeF(e.MarginBounds.Width - gridWidth, info.UsedHeigth);

                    // The clip is saved and replaced by the timescale area, so header and graph
                    // drawing stays inside it, and it is restored afterwards.
                    Rectangle clipBounds = e.Graphics.Clip;
                    e.Graphics.SetClip(new RectangleF(location, panelSize));
                    // Header height scales with the vertical zoom percentage: a 40-point timescale
                    // at Zoom.Y 50 prints 20 points tall, and the graph starts that far below the
                    // header's top.
                    DrawHeader MyDraw = new DrawHeader(View, resUsage.mTimescale, info.Start, mppFile.EarliestStart,
mppFile.ProjectHeader.FinishDate, mppFile.DatePattern, null, resUsage.mTimescale.Height * info.Zoom.Y / 100f);
                    MyDraw.Print(e.Graphics, location, info.Start, info.TimescaleZoomX, info.Zoom.Y, 17 * info.Zoom.Y / 100f,
                        false);
                    location.Offset(0, resUsage.mTimescale.Height * info.Zoom.Y / 100f);
                    // The graph spans TimescaleColumns bottom-tier steps from info.Start and
                    // starts at the page's first grid row; its result records whether the
                    // timescale part was blank.
                    info.IsTimescaleBlank = resUsage.DrawResourceUsage(e.Graphics, location, info.Start,
                        GanttUnit.AddUnit(info.Start, resUsage.mTimescale.BottomTier.Units, resUsage.mTimescale.BottomTier.Count * info.TimescaleColumns),
                        panelSize.Width, panelSize.Height, (int)info.GridRowsIndexes[0], info.TimescaleZoomX, info.Zoom.Y, true);
                    e.Graphics.SetClip(clipBounds, CombineMode.Replace);
                    }
                // Border pen width is the vertical zoom factor capped at 1, e.g. 0.8 at 80% and 1
                // at 150%.
                float Zooom = info.Zoom.Y / 100f < 1 ? info.Zoom.Y / 100f : 1;
                Pen blackPen = new Pen(Color.Black, Zooom);
                e.Graphics.DrawRectangle(blackPen, e.MarginBounds.Left, e.MarginBounds.Top, e.MarginBounds.Width,
                    info.UsedHeigth);
                // With grid or timescale on the page, the legend takes a white 100-point band at
                // the bottom margin; otherwise the legend gets a page to itself.
                if (info.IncludesLegend)
                    {
                    if (info.IncludesGrid || info.IncludesTimescale)
                        {
                        Rectangle legendLocation = new Rectangle(
                          e.MarginBounds.Left,
                          e.MarginBounds.Bottom - 100f,
                          e.MarginBounds.Width,
                          100f);
                        e.Graphics.FillRectangle(Brushes.White, legendLocation);
                        PrintLegend(e, (RectangleF)legendLocation);
                        }
                    else
                        {
                        // print legend alone in a page
                        PrintLegendPage(null, e);
                        }
                    }
                }
            /*apply the appropriate print format to each element based on it's object type*/
            if (infoObject is PageInfoNotes)
                {
                // Notes pages print their text lines at the page's zoom.
                PageInfoNotes info = (PageInfoNotes)infoObject;
                NotesPrintComputations.PrintPage(e, info.Lines, info.Zoom);
                }
            }

        /// <summary>
        /// Blank flags live on the page entries of the cached layout, so they are lost whenever the
        /// cache is reset.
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
        /// The interface reports the default page settings of the default printer.
        /// </summary>
        PageSettings IPrintable.PageSettings { get { return PageSettings.GetPrinterSettings().DefaultPageSettings; } }

        public int NumberOfPages { get { return GridTimescaleViewsPrintComputations.NumberOfPages; } }

        /// <summary>
        /// Each visible row whose Tag is a Resource with the given ID is selected and scrolled one
        /// row below the top; indx counts only visible rows, matching the units of the vertical
        /// bar.
        /// </summary>
        public override void GoToID(object mObject, int mID)
            {
            int indx = 0;
            foreach (TRow row in mppTree.TRows)
                {
                if (row.Visible)
                    {
                    if (row.Tag is Resource)
                        {
                        Resource Res = row.Tag as Resource;
                        if (Res.ID == mID)
                            {
                            mppTree.KeyControl = false;
                            mppTree.SelectRow(row, true);
                            vScrollBar.ToRefreshRealScroll = true;
                            vScrollBar.RaiseEvents = true;
                            vScrollBar.Value = Math.Max(vScrollBar.Minimum, indx - 1);
                            Invalidate(true);
                            }
                        }
                    ++indx;
                    }
                }
            }

        public override void GoToDate(DateTime mDate)
            {
            // Converts the date into bottom-tier steps from the project's earliest start with
            // GanttUnit.UnitsDifCount, clamps it to Minimum..Maximum - LargeChange + 1 and scrolls
            // as a thumb move, which also moves the upper view when split. A result of 500 with
            // Maximum 109 and LargeChange 10 becomes 100.
            hScrollBar_Scroll(hScrollBar, new ScrollEventArgs(ScrollEventType.ThumbPosition, Math.Max(hScrollBar.Minimum, Math.Min(hScrollBar.Maximum - hScrollBar.LargeChange + 1, GanttUnit.UnitsDifCount(mppFile.EarliestStart, mDate, resUsage.mTimescale.BottomTier.Units, resUsage.mTimescale.BottomTier.Count)))));
            }
        }
    }
