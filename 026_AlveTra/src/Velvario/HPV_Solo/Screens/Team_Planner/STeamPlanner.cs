/*
 * Shows a screen with rows in a grid on the left and a timeline control on the right, plus a
 * second grid and timeline pair for unassigned items below. It forwards ScreenControl commands
 * such as scrolling, zoom, expand and collapse, clipboard work and find to the upper grid and its
 * linked TeamPlannerControl. A single vertical scroll bar keeps the upper grid and upper timeline
 * on the same top row. The horizontal scroll methods move the upper and unassigned timelines
 * together. Fill must run first, because the scroll handlers do nothing until Filled is true.
 * Printing has two paths: the page-event Print stage machine driven through PrintData, and the
 * IPrintable path that renders pages from a lazily built GridTimescaleViewsPrintComputations plan.
 */
using System;


using ValdeTra.Mpp;
using ValdeTra.Support;
using ValdeTra.Support.Collections;

using Velvario.HPV_Solo.Screens;
using Velvario.HPV_Solo.Screens.Team_Planner;




using ValdeTra.support.Fill;




using AlveTra;
using AlveTra.PseudoDrawing;
using AlveTra.PseudoInteractions;
using AlveTra.GridControl;
using static AlveTra.PseudoDrawing.Brushes;
using static AlveTra.PseudoDrawing.Pens;
using AlveTra.Screens;
using System.Collections.Generic;
using static AlveTra.Global;
using MColor=AlveTra.PseudoDrawing.Color;


namespace Velvario.HPV_Solo.Screens.Team_Planner
{
    /// <summary>
    /// Owns four child controls: an upper grid and timeline and an unassigned grid and timeline.
    /// Each timeline reaches its grid through linkedGrid, which the constructor sets.
    /// </summary>
    public class STeamPlanner : ScreenControl, IDisposable, IPrintable
    {
        /// <summary>
        /// Stage codes kept in PrintData.Stage and switched on by Print. Only their identity
        /// matters here: each stage must have a distinct value.
        /// </summary>
        private const int PrintStageGantt = 1;
        private const int PrintStageInformation = 8;
        private const int PrintStageLegend = 1000;
        private const int PrintStageNotes = 1001;
        private const int PrintStagePreviewBlankPages = 1002;

        private Panel panelScroll;
        private Panel panelGrid;
        private Panel panelGantt;
        /// <summary>
        /// InitializeComponent places the unassigned host panels at y=488, below the upper pair.
        /// </summary>
        private Panel panelGridUnassigned;
        private Panel panelGanttUnassigned;
        private Panel panel;
        
        /// <summary>
        /// The one vertical scroll bar for the upper pair. Its ValueChanged handler pushes each
        /// value to both gridControl and teamPlannerControl.
        /// </summary>
        public VScrollBarAdv vScrollBar;
        public GridControl gridControl;
        public GridControl gridControlUnassigned;
        /// <summary>
        /// Draws the timeline rows that match gridControl. It receives Collapse, Expand and
        /// row-height changes from the grid's event handlers.
        /// </summary>
        public TeamPlannerControl teamPlannerControl;
        public TeamPlannerControl teamPlannerControlUnassigned;

        private Splitter splitter;
        private Panel panelSplitUnassigned;
        /// <summary>
        /// Holds the list given to SetVisibleListItemsForLowerView. PrintStart cancels printing
        /// while it is null or empty, so the page-event print path needs it set first.
        /// </summary>
        private ArrayList AllTasks = null;

        /// <summary>
        /// Invoked by TaskInformation with the focused row's resource. While it is null, the call
        /// does nothing.
        /// </summary>
        public Action<Resource> ShowResourceInfo;
        /// <summary>
        /// Invoked by TaskNotes with the focused row's resource. While it is null, the call does
        /// nothing.
        /// </summary>
        public Action<Resource> ShowResourceInfoNotes;

        /// <summary>
        /// Reports 0 while the scroll bar has not been created yet.
        /// </summary>
        public override int VScrollBarValue
        {
            get
            {
                if (vScrollBar != null)
                    return vScrollBar.Value;
                return 0;
            }
        }

        /// <summary>
        /// A second gate, besides Filled, on the forwarding done in vScrollBar_ValueChanged.
        /// </summary>
        private bool vScrollBar_ValueChangedAllowed = true;

        /// <summary>
        /// Set to true by ActionsAfterActivated just before that method calls
        /// splitter_SplitterMoved itself.
        /// </summary>
        public bool splitter_SplitterMovedAllowed = false;

        /// <summary>
        /// Child controls must exist before anything touches them, so InitializeComponent runs
        /// first. After that, the split width stored in the View (when there is one) is applied to
        /// the splitter and the grid panel. Then row-height changes are wired to the timeline, each
        /// timeline is linked to its grid, and the command flags are published.
        /// </summary>
        public STeamPlanner()
        {
            this.InitializeComponent();
            if (this.View != null)
            {
                int tSplitPosition = this.View.Split;
                this.UpdateSplitterPosition(tSplitPosition);
            }

            // Keeps timeline row heights in step whenever the grid changes how many lines a row
            // uses.
            this.gridControl.NumberOfRowsForRowChanged += new GridControl.DelegateNumberOfRowsForRowChanged(this.gridControl_NumberOfRowsForRowChanged);

            this.gridControl.Focus();
            this.teamPlannerControl.linkedGrid = this.gridControl;
            this.teamPlannerControlUnassigned.linkedGrid = this.gridControlUnassigned;

            this.SetOptions();
        }

        /// <summary>
        /// Creates the children with fixed starting bounds and hooks the scroll and resize events.
        /// The Parent of each grid and timeline control is not set here; Fill assigns them to their
        /// host panels.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelScroll = new Panel();
            this.vScrollBar = new VScrollBarAdv();
            this.panel = new Panel();
            this.panelGrid = new Panel();
            this.panelGridUnassigned = new Panel();
            this.gridControl = new GridControl();
            this.gridControl.ScreenControlParent = this;
            this.gridControlUnassigned = new GridControl();
            this.gridControlUnassigned.ScreenControlParent = this;

            this.splitter = new Splitter();
            this.panelGantt = new Panel();
            this.panelGanttUnassigned = new Panel();
            this.teamPlannerControl = new TeamPlannerControl(this);
            this.teamPlannerControlUnassigned = new TeamPlannerControl(this);
            this.panelSplitUnassigned = new Panel();
            //
            // panelScroll
            //
            this.panelScroll.Location = new Point(680, 0);
            this.panelScroll.Name = "panelScroll";
            this.panelScroll.Size = new Size(16, 352);
            //
            // vScrollBar
            //
            this.vScrollBar.Location = new Point(0, 0);
            this.vScrollBar.Name = "vScrollBar";
            this.vScrollBar.Size = new Size(16, 336);
            this.vScrollBar.ValueChanged += new System.EventHandler(this.vScrollBar_ValueChanged);
            this.vScrollBar.Scroll += new ScrollEventHandler(vScrollBar_Scroll);
            //
            // panel
            //
            this.panel.Location = new Point(0, 836);
            this.panel.Name = "panel";
            this.panel.Size = new Size(16, 16);
            //
            // panelGrid
            //
            this.panelGrid.Location = new Point(0, 0);
            this.panelGrid.Name = "panelGrid";
            this.panelGrid.Size = new Size(634, 352);
            //
            // PanelGridUnassigned
            //
            this.panelGridUnassigned.Location = new Point(0, 488);
            this.panelGridUnassigned.Name = "panelGridUnassigned";
            this.panelGridUnassigned.Size = new Size(634, 352);
            //
            // gridControl
            //
            this.gridControl.Highlight = -1;
            this.gridControl.Name = "gridControl";
            this.gridControl.Location = new Point(0, 0);
            this.gridControl.Size = new Size(600, 348);
            this.gridControl.AfterCollapse += new GridControl.RowAfterCollapseDelegate(gridControl_AfterCollapse);
            this.gridControl.AfterExpand += new GridControl.RowAfterExpandDelegate(gridControl_AfterExpand);
            //
            // gridControlUnassigned
            //
            this.gridControlUnassigned.Highlight = -1;
            this.gridControlUnassigned.Name = "gridControlUnassigned";
            this.gridControlUnassigned.Location = new Point(0, 488);
            this.gridControlUnassigned.Size = new Size(600, 348);
            //
            // panelGantt
            //
            this.panelGantt.Location = new Point(608, 0);
            this.panelGantt.Name = "panelGantt";
            this.panelGantt.Size = new Size(72, 356);
            //
            // panelGanttUnassigned
            //
            this.panelGanttUnassigned.Location = new Point(608, 488);
            this.panelGanttUnassigned.Name = "panelGanttUnassigned";
            this.panelGanttUnassigned.Size = new Size(72, 352);
            //
            // panelSplitUnassigned
            //
            this.panelSplitUnassigned.Name = "panelSplitUnassigned";
            this.panelSplitUnassigned.Height = 25;
            //
            // teamPlannerControl
            //
            this.teamPlannerControl.File = null;
            this.teamPlannerControl.Location = new Point(608, 0);
            this.teamPlannerControl.Name = "teamPlannerControl";
            this.teamPlannerControl.Size = new Size(68, 348);
            //
            // teamPlannerControlUnassigned
            //
            this.teamPlannerControlUnassigned.File = null;
            this.teamPlannerControlUnassigned.Location = new Point(608, 488);
            this.teamPlannerControlUnassigned.Name = "teamPlannerControlUnassigned";
            this.teamPlannerControlUnassigned.Size = new Size(68, 348);
            //
            // STeamPlanner
            //
            this.Name = "STeamPlanner";
            this.Size = new Size(696, 352);
            this.Resize += new System.EventHandler(this.SGanttChart_Resize);
        }

        public override void HideTimescaleScrollBar()
        { 
        }

        public override void UnhideTimescaleScrollBar()
        { 
        }

        /// <summary>
        /// Reads only the upper timeline. The ScrollTimescale methods move both timelines together,
        /// so the two positions normally match.
        /// </summary>
        public override int GetTimescaleScrollBarValue()
        {
            return this.teamPlannerControl.hScrollBar.Value;
        }

        public override void ScrollTimescaleLeft()
        {
            this.teamPlannerControl.ScrollLeft();
            this.teamPlannerControlUnassigned.ScrollLeft();
        }

        public override void ScrollTimescaleRight()
        {
            this.teamPlannerControl.ScrollRight();
            this.teamPlannerControlUnassigned.ScrollRight();
        }

        public override void ScrollTimescaleTo(int index)
        {
            this.teamPlannerControl.ScrollHTo(index);
            this.teamPlannerControlUnassigned.ScrollHTo(index);
        }

        /// <summary>
        /// Both timelines get the same maximum so that their horizontal ranges stay aligned.
        /// </summary>
        public override void SetScrollBarMaximumValue(int maxValue)
        {
            this.teamPlannerControl.hScrollBar.Maximum = maxValue;
            this.teamPlannerControlUnassigned.hScrollBar.Maximum = maxValue;
        }

        public override int GetScrollBarMaximumValue()
        {
            return this.teamPlannerControl.hScrollBar.Maximum;
        }

        /// <summary>
        /// SetHorizontal recomputes the upper timeline's scroll range, so the current position is
        /// saved before the call and written back after it. The unassigned timeline is not touched.
        /// </summary>
        public override void ResetScrollBarMaximumValueToDefault()
        {
            int selectedIndex = this.teamPlannerControl.hScrollBar.Value;
            this.teamPlannerControl.SetHorizontal();
            this.teamPlannerControl.hScrollBar.Value = selectedIndex;
        }

        /// <summary>
        /// Sets the search start for FindTasks_FindNext. MaximumIndex is the last TRows index. With
        /// no focused row, the search starts at index 0 going down. Otherwise Index is the focused
        /// row's position in TRows, with hidden rows counted: for rows A visible, B hidden, C
        /// visible and focused, Index becomes 2. If the focused row is hidden, Index keeps its
        /// previous value.
        /// </summary>
        public override void FindTasks_Initiate()
        {
            this.FindTasks_status.MaximumIndex = this.gridControl.TRows.Count - 1;
            TRow r = this.gridControl.FocusedCell != null ? this.gridControl.FocusedCell.PRow : null;
            if (r == null)
            {
                this.FindTasks_status.Index = 0;
                this.FindTasks_status.Direction = FindTasks_Status.EDirection.Down;
            }
            else
            {
                int index = 0;
                foreach (TRow nrow in this.gridControl.TRows)
                {
                    if (nrow.Visible)
                    {
                        if (nrow == r)
                        {
                            this.FindTasks_status.Index = index;
                            break;
                        }
                    }
                    index = index + 1;
                }
            }
        }

        /// <summary>
        /// The focused row, or null when no cell has focus, is passed as is to ComputeReplaceWith.
        /// </summary>
        public override int ReplaceWith()
        {
            TRow row = this.gridControl.FocusedCell != null ? this.gridControl.FocusedCell.PRow : null;
            return ComputeReplaceWith(row, false);
        }

        public override int ReplaceAllWith()
        {
            return ComputeReplaceAllWith(this.gridControl, false);
        }

        /// <summary>
        /// Going down, rowindex counts every row and visibleIndex counts only visible ones. The
        /// search begins after the stored Index. The first matching visible row is selected and
        /// focused on its second cell, and Index is moved to it. Going up, it walks back from
        /// Index-1. The method returns false, with the selection and Index unchanged, when nothing
        /// matches.
        /// </summary>
        public override bool FindTasks_FindNext()
        {
            if (this.FindTasks_status.Direction == FindTasks_Status.EDirection.Down)
            {
				int rowindex = 0; int visibleIndex = 0;
				foreach (TRow row in this.gridControl.TRows)
				{
					if (row.Visible)
					{
						if (rowindex > this.FindTasks_status.Index)
						{
                            object tag = row.Tag;
                            if (this.FindTasks_DoesThisTaskMatches(tag, this.View.ItemsType))
							{
								this.gridControl.KeyControl = false;
								this.gridControl.SelectRow(row, true);                    
								this.gridControl.FocusedCell = row.Cells[1];
                                // Scrolls so that one visible row sits above the match. A match at
                                // visible index 0 gives Math.Max(Minimum, -1), which is Minimum.
                                this.vScrollBar.Value = Math.Max(this.vScrollBar.Minimum, visibleIndex - 1);
                                Invalidate(true);
								this.FindTasks_status.Index = rowindex;
								return true;
							}
						}
						visibleIndex++;
					}
					rowindex++;
				}
			}
			else
			{
				// The start is clamped to the last row. For 10 rows and Index 4, the walk starts
				// at 3. With Index 0 the loop does not run and the method returns false.
				for(int index = Math.Min(this.gridControl.TRows.Count-1,this.FindTasks_status.Index-1) ; index >= 0; index--)
				{
					TRow row = this.gridControl.TRows[index];
					if(row.Visible)
					{
                        object tag = row.Tag;
                        if (this.FindTasks_DoesThisTaskMatches(tag, this.View.ItemsType))
						{
							// The up branch deselects the row at the stored Index directly, so
							// Index must be a valid TRows position here. The down branch uses
							// SelectRow instead.
							this.gridControl.TRows[this.FindTasks_status.Index].Selected = false;
							row.Selected = true;
							this.gridControl.FocusedCell = row.Cells[1];
                            this.vScrollBar.Value = Math.Max(this.vScrollBar.Minimum, 
                                this.gridControl.GetRowVisibleIndex(index) - 1);
                            Invalidate(true);
							this.FindTasks_status.Index = index;
							return true;
						}
					}
				}
			}
			return false;
        }

        /// <summary>
        /// After the base activation, this enables the splitter flag, runs the splitter handler,
        /// applies the default expansion and puts focus back on the grid.
        /// </summary>
        public override void ActionsAfterActivated()
        {
            base.ActionsAfterActivated();
            this.splitter_SplitterMovedAllowed = true;
            this.splitter_SplitterMoved(this.splitter, null);
            this.DefaultExpand();
            this.gridControl.Focus();
        }

        /// <summary>
        /// Keeps the list for the PrintStart check, then rebuilds only the upper grid and timeline
        /// from it.
        /// </summary>
        public override void SetVisibleListItemsForLowerView(ArrayList visibleItems)
        {
            this.AllTasks = visibleItems;
            this.gridControl.Init(Global.app.mFile, this.View, visibleItems);
            this.teamPlannerControl.Init(Global.app.mFile, this.View, visibleItems);
            this.gridControl.Invalidate(true);
            this.teamPlannerControl.Invalidate(true);
        }

        public override ArrayList GetSelectedItems()
        {
            return this.gridControl.SelectedItems.ToArrayList();
        }

        /// <summary>
        /// Clears Filled before refilling. Fill reads Filled after base.Fill to decide whether the
        /// grid panels get their first-fill width. Fill uses the grid's current file, so a Fill
        /// must have run already.
        /// </summary>
        public override void RefreshScreen(bool newItems, bool preserveFocus=false)
        {
            this.Invalidate(newItems);
            this.Filled = false;
            this.Fill(this.gridControl.mFile , this.View.Name);
        }

        /// <summary>
        /// Returns at once for a null file. Otherwise it reprocesses resource data, adjusts the row
        /// height and rollup level, and runs the base fill. It then parents and initialises all
        /// four controls and restores or resets the vertical scroll. After that it sets the scroll
        /// range, the options and the horizontal date. It ends by scrolling to the view's saved row
        /// and repainting.
        /// </summary>
        public override void Fill(MPPFile mFile, String ViewName)
        {
            if (mFile == null)
                return;

			mFile.reprocessResourceData();

			// Rows must be at least as tall as a timeline bar: a MinRowHeight of 18 with a bar
			// height of 24 becomes 24.
			if (this.View != null && this.View.MinRowHeight < this.View.TPLayout.BarHeightTeamPlanner)
				this.View.MinRowHeight = this.View.TPLayout.BarHeightTeamPlanner;

			// Every resource receives the layout's rollup level before the base fill builds rows
			// from them. ShowLevel sets the same value through TPLayout.Rollup.
			foreach (Resource r in (List<Object>)View.GetAllResources(true) )
			{
				r.RollupLevel = View.TPLayout.Rollup;
			}

			base.Fill(mFile, ViewName);
			// Filled is read after base.Fill, and that value decides below whether this counts as
			// a first fill.
			bool FilledBASEValue=Filled;

			// ScrollVTo, vScrollBar_Scroll and vScrollBar_ValueChanged only act when Filled is
			// true. Setting it here lets the scroll calls later in this method take effect.
			Filled=true;

            this.teamPlannerControl.Parent = this.panelGantt;
            this.teamPlannerControlUnassigned.Parent = this.panelGanttUnassigned;
			this.teamPlannerControl.Init(mFile, this.View);
            this.teamPlannerControlUnassigned.Init(mFile, this.View);

            this.gridControl.Parent = this.panelGrid;
            this.gridControlUnassigned.Parent = this.panelGridUnassigned;

            this.gridControl.Init(mFile, this.View);
            this.gridControlUnassigned.Init(mFile, this.View);

            // Only a first fill widens both grid host panels to 1000. The height is kept.
            if (!FilledBASEValue)
            {
                this.panelGrid.Size = new Size(1000, 
                    this.panelGrid.Size.Height);

                this.panelGridUnassigned.Size = new Size(1000,
                    this.panelGridUnassigned.Size.Height);
            }

			// Fill(bool, ...) clears ResetScroll around its call. That makes the timeline take the
			// grid's real scroll offset instead of starting from the top.
			if (gridControl.ResetScroll) 
			{
				vScrollBar.Value = 0;
			}
			else
			{ 
				this.teamPlannerControl.vScroll = this.gridControl.vScrollBar_Value_Real;
			}
			
			// The range is the item count plus nine. For 40 items, Maximum becomes 49.
			vScrollBar.Maximum = 9 + gridControl.ItemsCount;

            this.SetOptions();

			// When the view has no saved scroll date (MinValue), the status date is used. The one
			// exception is when the status date equals the finish date and the finish date is
			// before the current date. In that case MinValue is kept, and GoToDate, which finds it
			// before the earliest start, scrolls to the minimum.
			DateTime scrolldate=View.ScrollDate;
			if (scrolldate == DateTime.MinValue)
				if(DateTime.Compare(mFile.ProjectHeader.DateStatus.Date, mFile.ProjectHeader.FinishDate.Date)!=0 || 
					!(DateTime.Compare(mFile.ProjectHeader.FinishDate.Date, mFile.ProjectHeader.CurrentDate.Date) < 0))						
						scrolldate=mFile.ProjectHeader.DateStatus;

			GoToDate(scrolldate);

			// Both upper controls are moved to the view's saved row explicitly, in addition to the
			// vScrollBar position set above.
			this.gridControl.ScrollVTo(View.ScrollIndex);
            this.teamPlannerControl.ScrollVTo(View.ScrollIndex);

            this.UpdateUnassignedCount(mFile);

            Invalidate(true);
        }

        /// <summary>
        /// keepScroll is not read. The grid's ResetScroll is false for the duration of Fill and is
        /// left true afterwards.
        /// </summary>
        public override void Fill(bool keepScroll, MPPFile mFile, String ViewName)
        {
            this.gridControl.ResetScroll = false;
            this.Fill(mFile, ViewName);
            this.gridControl.ResetScroll = true;
        }

        /// <summary>
        /// The upper timeline's horizontal position is saved, all four controls are rebuilt, the
        /// default expansion is reapplied, and then the position is written to both timelines. The
        /// vertical range only grows here: with Maximum 49, 60 rows give 60, while 30 rows leave
        /// 49. ScrollVTo then re-clamps and reapplies the current value.
        /// </summary>
        public override void FillControlsAgain()
        {
            base.FillControlsAgain();
			int selectedIndex = this.teamPlannerControl.hScrollBar.Value;
			
			this.teamPlannerControl.Init(this.gridControl.mFile, this.View);
            this.teamPlannerControlUnassigned.Init(this.gridControlUnassigned.mFile, this.View);
            this.gridControl.Init(this.gridControl.mFile, this.View);
            this.gridControlUnassigned.Init(this.gridControlUnassigned.mFile, this.View);
			
			this.DefaultExpand();
			this.teamPlannerControl.hScrollBar.Value = selectedIndex;
            this.teamPlannerControlUnassigned.hScrollBar.Value = selectedIndex;

            this.vScrollBar.Maximum 
				= Math.Max(this.vScrollBar.Maximum, this.gridControl.TRows.Count);

			this.ScrollVTo(this.vScrollBar.Value);

			this.Invalidate(true);
        }

        /// <summary>
        /// Flags read by the host to enable or disable commands for this screen. They are set in
        /// the constructor and again at the end of every Fill.
        /// </summary>
        protected override void SetOptions()
        {
            CanCollapse = true;
            CanExpand = true;
            CanIndent = false;
            CanOutdent = false;
            HasTimescale = true;
            HasZoom = true;
            CanInsert = false;
            CanSelectAll = false;
            CanFind = false;
            CanGoTo = false;
            CanFilter = true;
            CanAutoFilter = true;
            CanProgressLines = false;
            HasSort = true;
            CanCopy = false;
            CanExport = false;
            CanViewTaskInformation = true;
            CanChangeTable = false;
            CanPrint = true;
            CanScrollToTask = false;
            CanViewTaskNotes = true;
            HasLayout = false;
            HasGridlines = true;
            CanGroup = true;
            CanFillControlsAgain = true;
            HasSplitter = true;
            CanInsertNewTask = false;            
        }

        public override void ShowTimescale()
        {

        }

        public override void ShowPogressLine()
        {
			this.teamPlannerControl.ShowProgressLines();
        }

        public override void ShowLayout()        
        {
            
            this.teamPlannerControl.ShowLayout();
        }

        public override void ShowGridlines()
        {
            this.teamPlannerControl.ShowGridlines();
        }

        /// <summary>
        /// Zooms the upper timeline to the rows selected in the grid.
        /// </summary>
        public override void ShowZoom()
        {
            this.teamPlannerControl.Zoom(this.gridControl.SelectedItems.ToArrayList());
        }

        protected override bool ZoomInState()
        {
            return this.teamPlannerControl.ZoomInState();
        }

        protected override bool ZoomOutState()
        {
            return this.teamPlannerControl.ZoomOutState();
        }

        /// <summary>
        /// Only the upper timeline zooms here. synchronizeZoomIn is the member that applies the
        /// same step to the unassigned timeline. ZoomIndex is set to -1 after each step.
        /// </summary>
        public override void ZoomIn()
        {
            this.teamPlannerControl.ZoomIn();
            this.SetLowerTimescale(true);
            ZoomIndex = -1;
        }

        public override void ZoomOut()
        {
            this.teamPlannerControl.ZoomOut();
            this.SetLowerTimescale(true);
            ZoomIndex = -1;
        }

        /// <summary>
        /// Each target is written only when it differs from the new value. GetSplitPosition reads
        /// panelGrid.Width, so the two stay equal after this call.
        /// </summary>
        public override void UpdateSplitterPosition(int newSplitPosition)
        {
            if (!(this.splitter.SplitPosition == newSplitPosition))
                this.splitter.SplitPosition = newSplitPosition;
            if (!(this.panelGrid.Width == newSplitPosition))
            {
                this.panelGrid.Width = newSplitPosition;
            }
        }

        public override int GetSplitPosition()
        {
            return this.panelGrid.Width;
        }

        private void UpdateUnassignedCount(MPPFile mFile)
        {
            if (mFile == null)
                return;
            int index = 0;
            foreach (Task t in mFile.GetAllUnassignedTasksActiveOnly())
            {
                // Milestone is unboxed with a bool cast, so it must hold a bool for every task in
                // this list.
                if (t.IsUnassigned && !(bool)t.Milestone)
                    index++;              
            }
        }

        public override void RefreshTable()
        {
            this.gridControl.RefreshColumns();
            this.gridControlUnassigned.RefreshColumns();
        }

        /// <summary>
        /// Rebuilds the columns of both grids, then repaints both timelines.
        /// </summary>
        public override void RefreshScreenControl()
        {
            this.RefreshTable();
            this.teamPlannerControl.Invalidate(true);
            this.teamPlannerControlUnassigned.Invalidate(true);
        }

        public override bool LinkTasks()
        {
            return false;
        }

        public override bool UnlinkTasks()
        {
            return true;
        }

        //******************************************
        //******************************************

        private void gridControl_AfterCollapse(int Index, int Count)
        {
            // The grid reports the first row and the row count it collapsed, and the timeline
            // hides the same range. The expand handler below mirrors this.
            this.teamPlannerControl.Collapse(Index, Count);               
        }

        private void gridControl_AfterExpand(int Index, int Count)
        {
            this.teamPlannerControl.Expand(Index, Count);                 
        }

        //***********************************
        // VSCROOLBAR

        private void vScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            if (this.Filled)
            {
                vScrollBar.Value = e.NewValue;
            }
        }

        /// <summary>
        /// Pasa el ScrollV del gantt a la posición indicada.
        /// </summary>
        public override void ScrollVTo(int index)
        {
            // The index is clamped to the scroll bar range before it is applied. With Minimum 0
            // and Maximum 49, 60 becomes 49 and -3 becomes 0. Before Fill nothing moves.
            index = Math.Max(this.vScrollBar.Minimum, index);
            index = Math.Min(this.vScrollBar.Maximum, index);
            if (this.Filled)
            {
                vScrollBar.Value = index;                
            }
        }

        public override void AutoFilterActivate(bool Active)
        {
            this.gridControl.RightButtons_Activate(Active);
        }

		/// <summary>
		/// The same value goes to the grid and the timeline, so both show the same top row.
		/// </summary>
		private void vScrollBar_ValueChanged(object sender, EventArgs e)
		{
			if (this.Filled && this.vScrollBar_ValueChangedAllowed)
			{
				this.gridControl.ScrollVTo(this.vScrollBar.Value);
				this.teamPlannerControl.ScrollVTo(this.vScrollBar.Value);
			}
		}

        //**********************************
        // COPY

        public override bool CopyToClipboard()
        {
            // After the copy, items are refreshed for this view and redo is turned off.
            bool res = this.gridControl.CopyToClipboard();
            Global.app.RefreshItems(true, this.View.Name);
            this.CanRedoTasks = false;
            return res;
        }

        public override bool PasteFromClipboard()
        {
            // Pasting only runs in HPP mode. Otherwise it returns false without touching the grid.
            if (Global.HPPMode)
            {
                bool res = this.gridControl.PasteFromClipboard();
                Global.app.RefreshItems(true, this.View.Name);
                this.CanRedoTasks = false;
                return res;
            }
            else
                return false;
        }

        public override bool CutToClipboard()
        {
            bool res = this.gridControl.CutToClipboard();
            return res;
        }

        public override bool DeleteItem()
        {
            if (!Global.HPPMode)
                return false;

            
            // The selection is saved before the delete and restored after RefreshItems, so these
            // calls bracket both the delete and the refresh.
            this.gridControl.SaveSelection(false);

            bool res = this.gridControl.DeleteItem();
            Global.app.RefreshItems(true, this.View.Name);
            
            this.gridControl.RestoreSelection(false);
            this.CanRedoTasks = false;
            return res;
        }

        public override void FillInGrid(FillType type)
        {
			if (Global.HPPMode)
			{
               // Filling is skipped while a cell editor is open.
               if (this.gridControl.EditControl == null)
                {
                    this.gridControl.FillInGrid(type);
                }
            }                
        }

        public override bool ClearContent()
        {
            if (!Global.HPPMode)
                return false;


            bool res = this.gridControl.ClearContent();
            Global.app.RefreshItems(true, this.View.Name);
            this.CanRedoTasks = false;
            return res;
        }

        /// <summary>
        /// Inserts one item per selected row, or one at the focused cell when no row is selected.
        /// For example, three selected rows give three inserts. Afterwards focus returns to the
        /// same column and row position, and the selection is reset to that single cell.
        /// </summary>
        public override void InsertNewItem()
        {
			if (!Global.HPPMode)
				return;
            // The focused cell's position is kept as a Size index, so SetCellByIndex can find the
            // cell at that position again after rows have been inserted.
            Size cellIndex = this.gridControl.GetCellIndex(this.gridControl.FocusedCell);

            int count = this.gridControl.SelectedRows.Count;
            if (count == 0)
            {
                count++;
                this.gridControl.SelectedCells.FirstSelectedCell = this.gridControl.FocusedCell;
            }

            for (int i = 0; i < count; i++)
                this.gridControl.InsertNewItem();
            Global.app.RefreshItems(true, this.View.Name);
            this.CanRedoTasks = false;
            this.gridControl.FocusedCell = this.gridControl.SetCellByIndex(cellIndex);
            this.gridControl.SelectedCells = new TCellsSelection();
            this.gridControl.SelectedCells.Add(this.gridControl.FocusedCell, true);
            this.gridControl.SelectedCells.FirstSelectedCell = this.gridControl.FocusedCell;
        }

        public override bool Undo()
        {
			if (!Global.HPPMode)
				return false;
			return true;
        }

        public override bool Redo()
        {
			return true;
        }

        //**********************************
        //EDIT CONTROL

        public override bool IsInEdit()
        {
            return this.gridControl.IsInEdit();
        }

        private void refreshTasks()
        {

        }

        public override void showAssignResources()
        {

        }

        public override void Close()
        {
            // Clears all four controls by initialising them with null file and view, and shrinks
            // the grid host panels to width 606.
            this.gridControl.Init((MPPFile)null, (ViewData)null);
            this.gridControlUnassigned.Init((MPPFile)null, (ViewData)null);
            this.teamPlannerControl.Init((MPPFile)null, (ViewData)null);
            this.teamPlannerControlUnassigned.Init((MPPFile)null, (ViewData)null);
            this.panelGrid.Size = new Size(606, this.panelGrid.Size.Height);
            this.panelGridUnassigned.Size 
                = new Size(606, this.panelGridUnassigned.Size.Height);

            this.gridControl.Invalidate(true);
            this.gridControlUnassigned.Invalidate(true);
            this.teamPlannerControl.Invalidate(true);
            this.teamPlannerControlUnassigned.Invalidate(true);
        }

        protected override bool HideState()
        {
            return this.gridControl.HideState();
        }

        public override void HideColumn()
        {
        }

        public override void InsertColumn()
        {
        }

        private void splitter_SplitterMoved(object sender, 
            SplitterEventArgs e)
        {
        }

        /// <summary>
        /// A resize runs the same handler as a splitter move, with null arguments.
        /// </summary>
        private void SGanttChart_Resize(object sender, EventArgs e)
        {
            this.splitter_SplitterMoved(null, null);
        }

        public override void SelectAll()
        {
            this.gridControl.SelectAll(true);
        }

        //*********************
        //Splitter

        private void splitContainer_SplitterMoving(object sender, SplitterEventArgs e)
        {
        }

        private void splitContainerUnassigned_SplitterMoving(object sender, 
            SplitterEventArgs e)
        {
        }

        //*********************
        //VIEW MENU

        public override void CollapseAll()
        {
			// Per-row repaints in the timeline are turned off while the grid raises its collapse
			// events. The timeline's task panel is repainted once after the flag is set again. The
			// expand and default-expand methods below follow the same pattern.
			this.teamPlannerControl.AllowExpandCollapseInvalidate = false;
            this.gridControl.CollapseAll();
			this.teamPlannerControl.AllowExpandCollapseInvalidate=true;
			this.teamPlannerControl.panelTasks.Invalidate(true);
        }

        public override void ExpandAll()
        {
            this.teamPlannerControl.AllowExpandCollapseInvalidate = false;
            this.gridControl.ExpandAll();
			this.teamPlannerControl.AllowExpandCollapseInvalidate=true;
			this.teamPlannerControl.panelTasks.Invalidate(true);
        }

        /// <summary>
        /// Stores the level in the layout, pushes it to every resource and rebuilds the controls. A
        /// later Fill applies the same TPLayout.Rollup again.
        /// </summary>
        public override void ShowLevel(int level)
        {
            this.View.TPLayout.Rollup = level;
            foreach (Resource r in this.View.mFile.AllResources)
                r.RollupLevel = level;
            this.FillControlsAgain();

        }

        public override void ExpandSelected()
        {
			this.teamPlannerControl.AllowExpandCollapseInvalidate = false;
            this.gridControl.ExpandSelected();
			this.teamPlannerControl.AllowExpandCollapseInvalidate=true;
			this.teamPlannerControl.panelTasks.Invalidate(true);
        }

        public override void CollapseSelected()
        {
			this.teamPlannerControl.AllowExpandCollapseInvalidate = false;
            this.gridControl.CollapseSelected();
			this.teamPlannerControl.AllowExpandCollapseInvalidate=true;
			this.teamPlannerControl.panelTasks.Invalidate(true);
		}

        public override void DefaultExpand()
        {
			this.teamPlannerControl.AllowExpandCollapseInvalidate = false;
            this.gridControl.DefaultExpand();
			this.teamPlannerControl.AllowExpandCollapseInvalidate=true;
			this.teamPlannerControl.panelTasks.Invalidate(true);
        }

        public override void IndentSelected()
        {
            this.gridControl.IndentSelected(1);
        }

        public override void OutdentSelected()
        {
            this.gridControl.OutdentSelected(1);
        }

        /// <summary>
        /// Both grids reapply their options. The timelines only repaint.
        /// </summary>
        public override void ApplyOptions()
        {
			this.gridControl.ApplyOptions();
            this.gridControlUnassigned.ApplyOptions();

            this.teamPlannerControl.Invalidate(true);
            this.teamPlannerControlUnassigned.Invalidate(true);
        }

        //****************************
        // TOOLS

        public override void ExportToCSV()
        {
            try
            {
            }
            catch (Exception)
			{
            }
        }

        /// <summary>
        /// The focused row's Tag is cast to Resource, so it must be a Resource. Null tags and
        /// resources marked IsNull are passed over.
        /// </summary>
        public override void TaskInformation()
        {
            if (this.gridControl.FocusedCell != null)
            {
                if (this.gridControl.FocusedCell.PRow.Tag != null)
                {
                    Resource resource = (Resource)this.gridControl.FocusedCell.PRow.Tag;
                    if (!resource.IsNull)
                    {
                        ShowResourceInfo?.Invoke(resource);
                    }
                }

            }
        }

        /// <summary>
        /// The focused row's Tag is cast to Task, so it must be a Task. Only the upper timeline
        /// scrolls, to the date of the task's start.
        /// </summary>
        public override void ScrollToTask()
        {
            if (this.gridControl.FocusedCell != null)
            {
                if (this.gridControl.FocusedCell.PRow.Tag != null)
                {
                    Task task = (Task)this.gridControl.FocusedCell.PRow.Tag;
                    if (!task.IsNull)
                    {
                        this.teamPlannerControl.ScrollHTo(task.Start.Date);
                    }
                }
            }

        }

        //***************************
        //PRINT

        public override bool HasPrintData()
        {
            // Counts the upper grid's items only.
            return (this.gridControl.ItemsCount > 0);
        }
        
        /// <summary>
        /// After the base setup, printing is cancelled when no visible item list has been supplied.
        /// Otherwise the page layout values are set, the first page starts in the information stage
        /// at the splitter width, and the timeline is told that printing starts.
        /// </summary>
        public override void PrintStart(object sender, PrintEventArgs e)
        {
            base.PrintStart(sender, e);

            if ( (this.AllTasks == null) || (this.AllTasks.Count == 0))
            {
                e.Cancel = true;
                return;
            }
            PrintData.LegendHeight = 100;
			PrintData.FooterHeight = 30;
			PrintData.HorizontalSeparatorPosition = this.splitter.SplitPosition;
            PrintData.Stage = PrintStageInformation;
            // The first printed row index is 1 when the project summary task is shown and 2 when
            // it is not.
            PrintData.InformationRowStart = 1 + ((Global.app.mFile.ProjectHeader.ShowProjectSummaryTask)?0:1);
            PrintData.InformationRowFinish = -1;
            this.teamPlannerControl.SetPrintStart();
        }

		/// <summary>
		/// Each pass clears the page, sets the zoom on the first page and picks a print direction.
		/// It then runs the stage loop, adds blank preview pages when they are needed, draws the
		/// border and applies the page range. The outer loop redraws while printing SomePages and
		/// TotalPages is still below FromPage, so earlier pages are drawn onto the same Graphics
		/// and cleared. When nothing is left, another copy restarts through PrintStart.
		/// </summary>
		public override void Print(object sender, PrintPageEventArgs e)
		{
			do
			{
				e.Graphics.Clear(MColor.White);

				RectangleF printRectangle;
				Rectangle clippingRectangle;

				// The grid zoom is decided only on the first page, while TotalPages is 0.
				if (PrintData.TotalPages == 0)
				{
					switch (PageSettings.Scaling)
					{
						case ScalingType.Default:
							this.gridControl.ZoomX = 100;
							this.gridControl.ZoomY = 100;
							break;
						case ScalingType.Adjust:
							this.gridControl.ZoomX = PageSettings.AdjustTo;
							this.gridControl.ZoomY = PageSettings.AdjustTo;
							break;
						case ScalingType.Fit:
                            // For Fit, the usable height excludes the legend, header and footer.
                            RectangleF gridPrintRectangle = new RectangleF(
										e.MarginBounds.Left, e.MarginBounds.Top, e.MarginBounds.Width,
                                        e.MarginBounds.Height - PrintData.LegendHeight - PrintData.HeaderHeight - PrintData.FooterHeight);
							this.gridControl.ZoomY = 100;
							// ZoomY falls by 2 from 100 while it is above 25 and the grid still
							// needs more vertical pages than FitTo.Height. If it is still too tall
							// at 26, it drops to 24 and stops. The result is clamped to 10–100,
							// and ZoomX copies it.
							while (this.gridControl.ZoomY > 25
                                   && this.gridControl.PrintPagesOccupiedAtZoom(gridPrintRectangle.Size, this.gridControl.ZoomX, this.gridControl.ZoomY).Y > PageSettings.FitTo.Height)
							{
								this.gridControl.ZoomY -= 2;
							}
							this.gridControl.ZoomY = Math.Max(Math.Min(this.gridControl.ZoomY, 100), 10);
							this.gridControl.ZoomX = this.gridControl.ZoomY;
							break;
					}
				}

				// Gantt and information pages print horizontally. Other stages go vertical when
				// TotalPages is a multiple of PageColumns: with 3 page columns, page 6 gives
				// vertical and page 7 gives horizontal.
				if (PrintData.Stage == PrintStageGantt
					|| PrintData.Stage == PrintStageInformation) 
                    PrintData.PrintDirection = PrintUtility.PrintDirection.Horizontal;
				else
				{
					if (PrintData.TotalPages % PrintData.PageColumns == 0)
						PrintData.PrintDirection = PrintUtility.PrintDirection.Vertical;
					else
						PrintData.PrintDirection = PrintUtility.PrintDirection.Horizontal;
				}

                // An InformationColumnFinish of -1 is set when the timeline finishes a row band
                // and visible rows remain. The next page then goes back to the information stage
                // for the next band.
                if (PrintData.Stage == PrintStageGantt 
                    && (PrintData.InformationColumnFinish == -1) )
                {
                    PrintData.PrintDirection = PrintUtility.PrintDirection.Vertical;
                    PrintData.Stage = PrintStageInformation;
                }

				// The original clip is saved and restored at the end of the page. In between,
				// drawing is clipped to the printable rectangle.
				PrintData.StartNewPage(e, out printRectangle);
				clippingRectangle = e.Graphics.Clip;
				e.Graphics.SetClip(printRectangle);

				e.HasMorePages = false;

				// With PrintColumns, every page restarts from the information columns.
				if (PageSettings.PrintColumns 
					&& PrintData.Stage == PrintStageGantt)
					PrintData.Stage = PrintStageInformation;

                // The stage loop repeats while finished is true. The information stage sets it, so
                // the timeline prints on the same page. The timeline stage clears it again.
                bool finished = false;
				do
				{
					switch (PrintData.Stage)
					{
						case PrintStageInformation:
                            try
                            {
                                // The information area is the smaller of the separator position
                                // and the page width. A separator at 400 on a 700-wide page gives
                                // 400. When PrintColumns or PrintAllColumns is set, the full width
                                // is used.
                                var informationWidth = PrintData.HorizontalSeparatorPosition < printRectangle.Width
                                                     ? PrintData.HorizontalSeparatorPosition
                                                     : printRectangle.Width;
                                if (PageSettings.PrintColumns || PageSettings.PrintAllColumns)
                                    informationWidth = printRectangle.Width;
                                // True only on the first page column. Notes are collected only on
                                // this pass.
                                bool atleastonepage = PrintData.PageColumn == 1;

                                ArrayList tColumns = new ArrayList();
                                // Column 0 is always printed. The others start just after the
                                // grid's horizontal scroll position, so a scroll value of 2 starts
                                // at column 3. PrintAllColumns and PrintColumns start from column
                                // 1 instead.
                                tColumns.Add(this.gridControl.TColumns[0]);

                                int xt = this.gridControl.TColumns[0].Width;
                                var startindex = this.gridControl.hScrollBar.Value + 1;

                                if (PageSettings.PrintAllColumns)
                                    startindex = 1;

                                if (PageSettings.PrintColumns)
                                    startindex = 1;

                                //get all columnnts to be printted
                                for (int i = startindex; i < this.gridControl.TColumns.Count; i++) 
                                {
                                    // Columns with zero width are hidden and are never printed.
                                    if (this.gridControl.TColumns[i].Width == 0)
                                        continue;

                                    // With PrintColumns, the first page column stops at the first
                                    // column at or beyond PrintColumnsCount that would pass the
                                    // splitter width. Later page columns stop once
                                    // PrintColumnsCount columns have been gathered.
                                    if (PageSettings.PrintColumns)
                                    {
                                        if (atleastonepage)
                                        {
                                            if ((i >= PageSettings.PrintColumnsCount) &&
                                                (((xt + this.gridControl.TColumns[i].Width) > this.splitter.SplitPosition)))
                                            {
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            if (!(tColumns.Count < PageSettings.PrintColumnsCount))
                                            {
                                                break;
                                            }
                                        }
                                    }
                                    // In the default mode, gathering stops at the first column
                                    // that would pass the splitter width. With a splitter at 300
                                    // and widths 50, 120, 100 and 80, the running total goes 170
                                    // and then 270, and 350 stops, leaving three columns.
                                    if (!PageSettings.PrintColumns && !PageSettings.PrintAllColumns && (xt + this.gridControl.TColumns[i].Width) > this.splitter.SplitPosition)
                                        break;

                                    tColumns.Add(this.gridControl.TColumns[i]);
                                    xt += this.gridControl.TColumns[i].Width;
                                }

                                //place columns to be printed in pages
                                int x = 0;
                                int pagecolumn = 1;
                                ArrayList pageColumns = new ArrayList();
                                var columnBreak = false;

                                // Spreads the gathered columns across page columns. For page
                                // column N, the columns that filled earlier page columns are
                                // skipped, and a column that overflows starts the next page column
                                // at x=0. With a width of 200, column widths of 80 and page column
                                // 2: the first two fit on page column 1, and the third and fourth
                                // print on page 2. columnBreak marks columns left over for a later
                                // page column.
                                foreach (TColumn column in tColumns)
                                {
                                    // Widths are scaled by the grid zoom in integer math: 120 at
                                    // ZoomX 50 gives 60.
                                    var width = column.Width * this.gridControl.ZoomX / 100;
                                    if (PageSettings.PrintColumns)
                                    {
                                        if (x + width <= informationWidth)
                                        {
                                            x += width;
                                            pageColumns.Add(column);
                                        }
                                    }
                                    else
                                    {
                                        if (pagecolumn < PrintData.PageColumn)
                                        {
                                            if (x + width <= informationWidth)
                                            {
                                                x += width;

                                            }
                                            else
                                            {
                                                pagecolumn++;
                                                x = 0;
                                            }
                                        }
                                        if (pagecolumn == PrintData.PageColumn)
                                        {
                                            if (x + width <= informationWidth)
                                            {
                                                x += width;
                                                pageColumns.Add(column);
                                            }
                                            else
                                            {
                                                columnBreak = true;
                                                break;
                                            }
                                        }
                                    }
                                }

                                // With no columns placed on this page column, no break is
                                // reported.
                                if (pageColumns.Count == 0)
                                {
                                    columnBreak = false;
                                }

                                //print columns
                                x = 0;
                                // Only the first column counts rows, so InformationRowsToPrint
                                // equals the number of rows in the band.
                                PrintData.InformationRowsToPrint = 0;
                                foreach (TColumn column in pageColumns)
                                {
                                    var y = 0F;

                                    // The column header is drawn first, and the cells are placed
                                    // below it.
                                    column.Draw(e.Graphics, printRectangle.Left + x, printRectangle.Top + y, true,
                                        this.gridControl.ZoomX, this.gridControl.ZoomY, null, null);
									
                                    y += column.Height * this.gridControl.ZoomY / 100;

                                    // Starts at InformationRowStart, skips hidden rows and stops
                                    // at the first visible row that would not fit. r tracks the
                                    // last row drawn, and stays at the start index when none fit.
                                    var i = PrintData.InformationRowStart; var r = i;
                                    var index0 = -1;
                                    while (i >= 0 && i < column.Cells.Count &&  y < printRectangle.Height)
                                    {
                                        TCell cell = column.Cells[i];
                                        if (!cell.PRow.Visible)
                                        {
                                            i++;
                                            continue;
                                        }
                                        else if (y + cell.PRow.Height * this.gridControl.ZoomY / 100 <= printRectangle.Height)
                                        {
                                            // The visible index of the first drawn row is recorded
                                            // so that the timeline band can start at the same row.
                                            if (index0 == -1)
                                            {
                                                PrintData.InformationRowVisibleStart = this.gridControl.GetRowVisibleIndex(i);
                                                index0 = i;
                                            }

                                            cell.Draw(e.Graphics, printRectangle.Left + x, printRectangle.Top + y, true,
                                                      this.gridControl.ZoomX, this.gridControl.ZoomY);                                          
                                            y += cell.PRow.Height * this.gridControl.ZoomY / 100;

                                            r = i;
                                            

                                            // Each task with non-empty notes is added once, and
                                            // only on the first page column.
                                            if (atleastonepage && cell.PRow.Tag is Task)
                                            {
                                                Task t = (Task) cell.PRow.Tag;
                                                if (t.Notes != null && t.Notes != "" )
                                                    if (!PrintData.Notes.Contains(t))
                                                        PrintData.Notes.Add(t);
                                            }

                                            if (column == pageColumns[0])
                                                PrintData.InformationRowsToPrint++;
                                        }
                                        else
                                            break;
                                        i++;
                                    }
                                    // Every column walks the same rows, so the last column's
                                    // values stand.
                                    PrintData.InformationRowFinish = r;
                                    PrintData.InformationRowVisibleFinish = this.gridControl.GetRowVisibleIndex(r);

                                    x += column.Width * this.gridControl.ZoomX/100;
                                }

                                MPPFile m = Global.app.mFile;
                                // More pages are assumed by default. After a column break the page
                                // ends with the stage still on information, so the remaining
                                // columns print on the next page.
                                e.HasMorePages = true;
                                if (!columnBreak)
                                {
                                    // When rows were drawn, the stage moves to the timeline on
                                    // this same page, starting where the columns ended. When none
                                    // were drawn, printing stops.
                                    if (PrintData.InformationRowsToPrint > 0)
                                    {
                                        PrintData.Stage = PrintStageGantt;
                                        PrintData.HorizontalSeparatorPosition = x;
                                        finished = true;

                                        bool set = true;
                                        // Later page columns in PrintColumns mode keep the
                                        // timeline range worked out on the first one.
                                        if (PrintData.PageColumn > 1 && PrintData.View.PageSettings.PrintColumns)
                                            set = false;

                                        // The range and zoom are recomputed only when the
                                        // timeline's previous line differs from the band's first
                                        // visible row minus 1, or minus 2 when the summary task is
                                        // hidden.
                                        if (set && !(teamPlannerControl.gantt.mPrevLine == PrintData.InformationRowVisibleStart - ((m.ProjectHeader.ShowProjectSummaryTask)? 1 : 2)))
                                        {
                                            // With FullProject, the print start and finish are
                                            // left at MinValue. Otherwise the page-setup date
                                            // range is used.
                                            if (m.PageSetupTimescaleType == PageSetupTimescaleType.FullProject)
                                            {
                                                teamPlannerControl.gantt.mPrintStart = DateTime.MinValue;
                                                teamPlannerControl.gantt.mPrintFinish = DateTime.MinValue;
                                            }
                                            else
                                            {
                                                teamPlannerControl.gantt.mPrintStart = m.PageSetupTimescaleDateRangeStart;
                                                teamPlannerControl.gantt.mPrintFinish = m.PageSetupTimescaleDateRangeFinish;
                                            }

                                            // The timeline counts rows one lower than the grid's
                                            // visible index, so both ends are shifted by one.
                                            teamPlannerControl.SetPrintRange(true, 
                                                PrintData.InformationRowVisibleStart-1,
                                                PrintData.InformationRowVisibleFinish-1);

                                            // With Fit, the timeline zoom is worked out from the
                                            // date range and the width left after the columns. The
                                            // fit-to width is reduced by the page columns already
                                            // used: a FitTo width of 3 on page column 2 gives 2.
                                            if (PageSettings.Scaling == ScalingType.Fit)
                                            {
                                                DateTime tSt = m.PageSetupTimescaleType == PageSetupTimescaleType.FullProject ? m.EarliestStart : m.PageSetupTimescaleDateRangeStart;
                                                DateTime tFi = m.PageSetupTimescaleType == PageSetupTimescaleType.FullProject ? m.ProjectHeader.FinishDate : m.PageSetupTimescaleDateRangeFinish;

                                                var timescaleWidth = printRectangle.Width - PrintData.HorizontalSeparatorPosition;

                                                float tasksColumnsWidth = 0;
                                                if (PageSettings.PrintColumns)
                                                {
                                                    for (var indexX = 0; indexX < this.gridControl.TColumns.Count && indexX < PageSettings.PrintColumnsCount; indexX++)
                                                        tasksColumnsWidth += this.gridControl.TColumns[indexX].Width * this.gridControl.ZoomX / 100;
                                                }

                                                // Becomes the page width minus the zoomed widths of
                                                // the first PrintColumnsCount columns. Without
                                                // PrintColumns nothing is subtracted, and the full
                                                // width is used.
                                                tasksColumnsWidth = printRectangle.Width - tasksColumnsWidth;

                                                teamPlannerControl.ZoomX
                                                    = teamPlannerControl.ZoomFit(tSt, tFi, timescaleWidth, tasksColumnsWidth,
                                                               PageSettings.FitTo.Width - (PrintData.PageColumn - 1));
                                            }
                                            else
                                            {
                                                teamPlannerControl.ZoomX = this.gridControl.ZoomX;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        e.HasMorePages = false;
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
						break;
						case PrintStageGantt:
							//let the gantt print the required rows and columns in the PrintUtility boundaries
                            try
                            {
                                // The timeline prints the same rows to the right of the separator,
                                // with the same row shift used by the check above. Its row count
                                // is InformationRowsToPrint, or the visible range when that is 0.
                                // A true result means it needs another page for this band.
                                var g = teamPlannerControl.Print(e.Graphics,
                                    new PointF(printRectangle.Left + PrintData.HorizontalSeparatorPosition, printRectangle.Top),
                                    PrintData.InformationRowVisibleStart - ((Global.app.mFile.ProjectHeader.ShowProjectSummaryTask)? 1 : 2),
									
									(PrintData.InformationRowsToPrint != 0)?PrintData.InformationRowsToPrint
                                    :(PrintData.InformationRowVisibleFinish - PrintData.InformationRowVisibleStart + 1),

                                    (int)(printRectangle.Width - PrintData.HorizontalSeparatorPosition), (int)printRectangle.Height,
                                    this.teamPlannerControl.gantt.mPrintStart, this.teamPlannerControl.gantt.mPrintFinish, new Point(this.teamPlannerControl.ZoomX,this.gridControl.ZoomY), this.gridControl.TColumns.Height);

                                if (!g)
                                {
                                    e.HasMorePages = false;
                                    //check if need more pages
                                    for (var i = PrintData.InformationRowFinish + 1; i < this.gridControl.TRows.Count && !e.HasMorePages; i++)
                                        if (this.gridControl.TRows[i].Visible)
                                            e.HasMorePages = true;

                                    if (e.HasMorePages)
                                    {
                                        // Sets up the next band: the next page returns to the
                                        // information stage at the splitter width, starting on the
                                        // row after the last one printed.
                                        PrintData.InformationColumnFinish = -1;
                                        PrintData.HorizontalSeparatorPosition = this.splitter.SplitPosition;
                                        PrintData.InformationRowStart = PrintData.InformationRowFinish + 1;
                                    }
                                    else
                                    {
                                        PrintData.InformationColumnFinish = 0;
                                    }

                                    // After the last band comes the legend when it prints on every
                                    // page. Otherwise the notes print when enabled and collected,
                                    // and if neither applies the job ends.
                                    if (!e.HasMorePages)
                                    {
                                        if (PrintData.View.PageSettings.PrintLegend == LegendType.EveryPage)
                                        {
                                            e.HasMorePages = true;
                                            PrintData.Stage = PrintStageLegend;
                                        }
                                        else
                                        {
                                            if (this.PageSettings.PrintNotes && PrintData.Notes.Count > 0)
                                            {
                                                PrintData.Stage = PrintStageNotes;
                                                e.HasMorePages = true;
                                            }
                                            else
                                            {
                                                e.HasMorePages = false;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // The timeline continues on the next page across the full
                                    // width, with a separator position of 0.
                                    PrintData.InformationColumnFinish = 0;
                                    PrintData.HorizontalSeparatorPosition = 0;
                                    e.HasMorePages = true;
                                }
                            }
                            catch (Exception)
                            {
                                e.HasMorePages = false;
                            }
						// Ends the stage loop. The page is complete after the timeline.
						finished = false;
						break;
						case PrintStageLegend:
							PrintLegendPage(sender, e);
							// After the legend page, the notes stage follows only when notes are
							// enabled and collected.
							if (this.PageSettings.PrintNotes && PrintData.Notes.Count > 0)
							{
								e.HasMorePages = this.PageSettings.PrintNotes;
								PrintData.Stage = PrintStageNotes;
							}
							else
							{
								e.HasMorePages = false;
							}
							break;
						case PrintStageNotes:
							try
							{
								// PrintNotes reports whether notes remain for another page.
								e.HasMorePages =
									PrintData.PrintUtility.PrintNotes(e.Graphics, printRectangle, PrintData.Notes);
							}
							catch (Exception)
							{
								e.HasMorePages = false;
							}
							break;
						case PrintStagePreviewBlankPages:
							// Blank pages are added until TotalPages is a multiple of PageColumns.
							e.HasMorePages = PrintData.TotalPages%PrintData.PageColumns != 0;
							break;
					}
				} while (finished);

				// In preview, when the job ends with TotalPages not a multiple of PageColumns and
				// PageRows above 8, the blank-page stage is entered.
				if (PrintData.PrintPreview && !e.HasMorePages && PrintData.Stage != PrintStagePreviewBlankPages &&
					PrintData.TotalPages%PrintData.PageColumns != 0 && PrintData.PageRows > 8)
				{
					PrintData.Stage = PrintStagePreviewBlankPages;
					e.HasMorePages = true;
				}

				e.Graphics.DrawRectangle(Pens.Black, printRectangle.Left, printRectangle.Top, printRectangle.Width - 1, printRectangle.Height - 1);

				// For a page range, printing stops once TotalPages reaches ToPage: with ToPage 5,
				// page 5 is the last one printed.
				if (!PrintData.PrintPreview && e.PageSettings.PrinterSettings.PrintRange == PrintRange.SomePages &&
					!(PrintData.TotalPages < e.PageSettings.PrinterSettings.ToPage)) e.HasMorePages = false;

				e.Graphics.SetClip(clippingRectangle, CombineMode.Replace);
			} while (e.PageSettings.PrinterSettings.PrintRange == PrintRange.SomePages
				& PrintData.TotalPages < e.PageSettings.PrinterSettings.FromPage);

			if (!e.HasMorePages)
			{
				// Each finished copy decrements the count and restarts from PrintStart while
				// copies remain. A count of 2 prints once more and then stops.
				if (--AditionalPrintData.Copies > 0)
				{
					e.HasMorePages = true;
					PrintStart(sender, new PrintEventArgs());
				}
			}
		}

        /// <summary>
        /// The border is drawn only when borders are set for every page.
        /// </summary>
        public override void PrintLegend(PrintPageEventArgs e, RectangleF Where)
        {
            PrintUtility.DrawGanttLegend(e.Graphics, Where, this.View, Global.app.AppSettings.is3D, Global.HPPMode);

            if (this.PageSettings.Borders == BordersType.EveryPage)
            e.Graphics.DrawRectangle(Pens.Black, Where.Left, Where.Top, Where.Width - 1, Where.Height - 1);
        }

        /// <summary>
        /// Draws the legend at 100 percent zoom in a strip at the bottom of the margins. With a
        /// margin bottom of 1000 and a legend height of 150, the strip starts at 850.
        /// </summary>
        public override void PrintLegendPage(object sender, PrintPageEventArgs e)
        {
            AdvancedPrintSettings advancedPrintSettings = (AdvancedPrintSettings)this.View.AdvancedPrintSettings;
            advancedPrintSettings.FitToZoom = new Point(100, 100);
            int legendHeight = advancedPrintSettings.GetLegendHeight(e.MarginBounds.Width, 0, ScreenTypes.All);
            Rectangle where = new Rectangle(e.MarginBounds.Left,
                e.MarginBounds.Bottom - legendHeight, e.MarginBounds.Width,
                legendHeight);
            PrintUtility.DrawGanttLegend(e.Graphics, (RectangleF)where, this.View, Global.HPPMode);

            if (this.PageSettings.Borders == BordersType.EveryPage)
                e.Graphics.DrawRectangle(Pens.Black, where);
        }

		public override void PrintEnd(object sender, PrintEventArgs e)
		{
			base.PrintEnd(sender, e);
		}
        
        public override void TaskNotes()
        {
            if (this.gridControl.FocusedCell != null)
            {
                if (this.gridControl.FocusedCell.PRow.Tag != null)
                {
                    Resource resource = (Resource)this.gridControl.FocusedCell.PRow.Tag;
                    if (!resource.IsNull)
                    {
                        ShowResourceInfoNotes?.Invoke(resource);
                    }
                }

            }
        }

        /// <summary>
        /// Only the upper grid is disposed here.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (this.gridControl != null)
                ((IDisposable)this.gridControl).Dispose();
        }

        /// <summary>
        /// The page plan is built on first read and cached until ResetPagesCounters disposes and
        /// clears it. The next read then builds it again. The wait cursor is shown while it is
        /// computed.
        /// </summary>
        private GridTimescaleViewsPrintComputations _GridTimescaleViewsPrintComputations = null;
        public GridTimescaleViewsPrintComputations GridTimescaleViewsPrintComputations
        {
            get
            {
                if (_GridTimescaleViewsPrintComputations == null)
                {
                    // Temporarily, if the user has chosen to print the Legend or the timescale and grid on
                    // each page, we will just print the legend on the last page until they update the GUI provide
                    // a proper choice for legend printing over pages (timescalegridview/full view)
                    //
                    PageSettings.PrintLegend = LegendType.LastPage;

                    Cursor = Cursors.WaitCursor;
                    _GridTimescaleViewsPrintComputations = GridTimescaleViewsPrintComputations.GetGridTimescaleViewsPrintComputationsFor(
                        PageSettings, gridControl, teamPlannerControl.gantt.mTimescale, 500, -1);
                    Cursor = Cursors.Default;
                }
                return _GridTimescaleViewsPrintComputations;
            }
        }

        //****************************
        //IPRINTABLE

        void IPrintable.PrintStart(RectangleF UsefullPageSize)
        {
            // Drops any old plan, then reads the property so that the page plan is computed before
            // pages are requested.
            ResetPagesCounters();
            var r = this.GridTimescaleViewsPrintComputations; // just to cause it to compute the pages.
        }

        /// <summary>
        /// Disposes the plan through the property and clears the cache, so the next print job
        /// rebuilds it.
        /// </summary>
        void IPrintable.PrintEnd()
        {
            GridTimescaleViewsPrintComputations.Dispose();
            ResetPagesCounters();
        }

        /// <summary>
        /// NumberOfColumns, NumberOfRows and NumberOfPages all read the plan, so the first of them
        /// to be read builds it.
        /// </summary>
        public int NumberOfColumns { get { return GridTimescaleViewsPrintComputations.NumberOfColumns; } }

        /// <summary>
        /// Counts every row in the grid, hidden rows included.
        /// </summary>
        public bool HasDataToPrint { get { return gridControl.TRows.Count > 0; } }
        public int NumberOfRows { get { return GridTimescaleViewsPrintComputations.NumberOfRows; } }
        public void ResetPagesCounters()
        {
            if (_GridTimescaleViewsPrintComputations != null)
                _GridTimescaleViewsPrintComputations.Dispose();
            _GridTimescaleViewsPrintComputations = null;
        }

        /// <summary>
        /// Needs a file on the grid, so a Fill must have run before this is read.
        /// </summary>
        string IPrintable.Name
        {
            get
            {
                return gridControl.mFile.ProjectHeader.ProjectTab;
            }
        }

        /// <summary>
        /// After the shared page setup, the page entry is either a grid and timescale page or a
        /// notes page. The grid is drawn first, and its printed column width pushes the timescale
        /// to the right. The timescale is clipped to the width that remains and the used height,
        /// and the legend is placed at the bottom when the page includes it.
        /// </summary>
        public void PrintPage(PrintPageEventArgs e, int index)
        {
			ScreenControl.PrintPage(this, ref e, this, index);
            object page = GridTimescaleViewsPrintComputations.PagesInfo[index];

            if (page is PageInfoGridTimescale)
            {
                //
                // Grid/Timescale page
                //
                PageInfoGridTimescale pageInfo = (PageInfoGridTimescale)page;
                float gridPrintWidth = 0;
                SizeF gridLocation = new SizeF(0, 0);

                // The border pen follows the vertical zoom but never exceeds 1: Zoom.Y 50 gives
                // 0.5, and 150 gives 1.
                float vScale = (pageInfo.Zoom.Y / 100.0f) < 1.0f ? (pageInfo.Zoom.Y / 100.0f) : 1.0f;

                // Print the grid if it's included in this page
                //
                if (pageInfo.IncludesGrid)
                {
                    gridLocation = gridControl.Print(e.Graphics, e.MarginBounds.Location, pageInfo.GridZoom, pageInfo.GridRowsIndexes, pageInfo.GridColumnsIndexes);
                    gridPrintWidth = pageInfo.GridColumnsWidth(gridControl.TColumns);
                }

                // Print the timescale if it's included in this page
                //
                if (pageInfo.IncludesTimescale)
                {
                    PointF timescaleLocation = new PointF(e.MarginBounds.Location.X, e.MarginBounds.Location.Y);
                    timescaleLocation.Offset(gridPrintWidth, 0);
                    SizeF timescaleSize = new SizeF(e.MarginBounds.Width - gridPrintWidth, pageInfo.UsedHeigth);
                    Rectangle currentClip = e.Graphics.Clip;
                    e.Graphics.SetClip(new RectangleF(timescaleLocation, timescaleSize));
                    // The timescale starts at the visible index of the page's first grid row, so
                    // its bars line up with the printed rows. It also records whether that area
                    // came out blank.
                    pageInfo.IsTimescaleBlank = teamPlannerControl.gantt.Print(e.Graphics, timescaleLocation,
                                                                          timescaleSize,
                                                                          new Point(pageInfo.TimescaleZoomX, pageInfo.Zoom.Y),
                                                                          pageInfo.Start,
                                                                          gridControl.GetRowVisibleIndex((int)pageInfo.GridRowsIndexes[0]));
                    e.Graphics.SetClip(currentClip, CombineMode.Replace);

                }
                Pen borderPen = new Pen(MColor.Black, vScale);
                e.Graphics.DrawRectangle(borderPen, e.MarginBounds.Left, e.MarginBounds.Top, e.MarginBounds.Width, pageInfo.UsedHeigth);

                // Print the legend if it's included in this page
                //
                if (pageInfo.IncludesLegend)
                {
                    // When the page also has grid or timescale content, the legend is drawn over a
                    // white-filled strip at the bottom at the grid's zoom. Otherwise a full legend
                    // page is drawn.
                    if (pageInfo.IncludesGrid || pageInfo.IncludesTimescale)
                    {
                        AdvancedPrintSettings advancedPrintSettings = (AdvancedPrintSettings)this.View.AdvancedPrintSettings;
                        advancedPrintSettings.FitToZoom = pageInfo.GridZoom;
                        int legendHeight = advancedPrintSettings.GetLegendHeight(e.MarginBounds.Width, 0, ScreenTypes.All);
                        Rectangle where = new Rectangle(e.MarginBounds.Left, e.MarginBounds.Bottom - legendHeight, e.MarginBounds.Width, legendHeight);
                        e.Graphics.FillRectangle(Brushes.White, where);
                        PrintLegend(e, (RectangleF)where);
                    }
                    else
                    {
                        PrintLegendPage(null, e);
                    }
                }
            }
            
            if (page is PageInfoNotes)
            {
                //
                // Notes page
                //
                PageInfoNotes pageInfo = (PageInfoNotes)page;
                NotesPrintComputations.PrintPage(e, pageInfo.Lines, pageInfo.Zoom);
            }
            
        }

        /// <summary>
        /// Both blank-page members index into the plan's page list, so the index must be a valid
        /// page.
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
        /// Uses the default page settings of the configured printer.
        /// </summary>
        PageSettings IPrintable.PageSettings
        {
            get
            {
                return PageSettings.GetPrinterSettings().DefaultPageSettings;
            }
        }

        public int NumberOfPages { get { return GridTimescaleViewsPrintComputations.NumberOfPages; } }

        //********************************

        private void gridControl_NumberOfRowsForRowChanged(int RowRealIndex, int NewNumberOfRows)
        {
            // Passes the grid's new line count for a row on to the timeline, so their row heights
            // stay in step.
            this.teamPlannerControl.NumberOfRowsForRowChanged(RowRealIndex, NewNumberOfRows);
        }

        /// <summary>
        /// Counts only visible rows. Every visible row whose Task has the given visible ID is
        /// selected and scrolled to, one row above it. The loop does not stop at a match, so the
        /// last match decides the final scroll position.
        /// </summary>
        public override void GoToID(Object mObject, int mID)
        {         
            int index = 0;
			foreach (TRow row in this.gridControl.TRows)
			{
				if (row.Visible)
				{
					Task t = row.Tag as Task;
					if (t != null && t.VisibleID == mID)
					{
						this.gridControl.KeyControl = false;
						this.gridControl.SelectRow(row, true);                    
                        this.vScrollBar.Value = Math.Max(this.vScrollBar.Minimum, index - 1);
						Invalidate(true);
					}
					index++;
			}
		    }
        }
        
        /// <summary>
        /// Dates before the earliest start scroll both timelines to the minimum. Dates after the
        /// finish scroll to Maximum - LargeChange + 1: a maximum of 100 with a LargeChange of 20
        /// gives 81. Dates in between scroll to the date itself. The lower bound compares against
        /// the date part only.
        /// </summary>
        public override void GoToDate(DateTime mDate)
        {
            DateTime mMinDate = Global.app.mFile.EarliestStart.Date;
            DateTime mMaxDate = Global.app.mFile.ProjectHeader.FinishDate;

            int k = DateTime.Compare(mDate, mMinDate);
            if (k < 0)
            {
                this.teamPlannerControl.ScrollHTo(
                    this.teamPlannerControlUnassigned.hScrollBar.Minimum);
                this.teamPlannerControlUnassigned.ScrollHTo(
                    this.teamPlannerControlUnassigned.hScrollBar.Minimum);
            }
            else
            {
                k = DateTime.Compare(mMaxDate, mDate);

                if (k < 0)
                {
                    this.teamPlannerControl.ScrollHTo(
                        this.teamPlannerControl.hScrollBar.Maximum - this.teamPlannerControl.hScrollBar.LargeChange + 1);
                    this.teamPlannerControlUnassigned.ScrollHTo(
                        this.teamPlannerControlUnassigned.hScrollBar.Maximum - this.teamPlannerControlUnassigned.hScrollBar.LargeChange + 1);
                }
                else
                {
                    this.teamPlannerControl.ScrollHTo(mDate);
                    this.teamPlannerControlUnassigned.ScrollHTo(mDate);
                }
            }
        }

        /// <summary>
        /// Only a scroll of the unassigned timeline is mirrored, onto the upper one.
        /// </summary>
        public void synchronizeScrolls(object sender, ScrollEventArgs e)
        {
            if (sender == this.teamPlannerControlUnassigned)
            {
                this.teamPlannerControl.ScrollHTo(e.NewValue);
            }
        }

        /// <summary>
        /// Applies a zoom step to the unassigned timeline, matching ZoomIn on the upper one.
        /// synchronizeZoomOut does the same for zooming out.
        /// </summary>
        public void synchronizeZoomIn()
        {
            this.teamPlannerControlUnassigned.ZoomIn();
        }

        public void synchronizeZoomOut()
        {
            this.teamPlannerControlUnassigned.ZoomOut();
        }
    }
}
