/*
 * Hosts an enterprise team planner with a grid on the left of a split view and a planner timeline
 * on the right, both driven by one STeamMembersPlanner that Initialize builds when the nib awakes.
 * Fill must come after that: it binds the document's active view to the grid, planner and screen
 * control, loads the items and scrolls to the first view date. Two legacy NSScrollers made here
 * drive scrolling, mapping their 0–1 positions to the planner's HScrollBar and to one row index
 * written to both grid and planner. UpdateScrollbars maps back after each resize, redraw or
 * invalidation, and scroll wheel deltas take the same route.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using ValdeTra.Mpp;
using Velvario.ProjectMac.CustomViews.PMO.TeamMembersPlanner;
using System;
using System.Collections.Generic;
using System.Linq;
using static Velvario.TeamScheduling.TeamSchedulingAppInterop;
using AlveTra;
using AlveTra.GridControl;
using AlveTra.PMO.TeamMembersPlanner;
using AlveTra.PMO.TeamMembersPlanner.Models;
using static AlveTra.PMO.TeamMembersPlanner.TeamMembersPlannerControl;
using Velvario.ProjectMac.CustomViews.PMO;
using AlveTra.Gantt_Chart;
using AlveTra.PseudoDrawing;
using AlveTra.PseudoInteractions;
using AlveTra.Screens;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using Exceptionless;

namespace Velvario.ProjectMac.PVScreens
{
    [Register(nameof(EnterpriseTeamPlannerScreen))]
    public partial class EnterpriseTeamPlannerScreen : AbstractPVScreen, INewScreen, ITeamMembersPlannerControlActionsListener
    {
        /// <summary>
        /// Set in Initialize; it stays null until then, which the resize delegate checks for.
        /// </summary>
        public STeamMembersPlanner ScreenControl { get; private set; }
        /// <summary>
        /// Both scrollers are created in InitializeScrollbars, so Resize and UpdateScrollbars need
        /// Initialize to have run first.
        /// </summary>
        NSScroller m_PlannerHScroller;
        NSScroller m_PlannerVScroller;

        #region AbstractScreen overrides

        public override List<RibbonButtonEnum> EnableButtons => new List<RibbonButtonEnum>
        {
            RibbonButtonEnum.Timescale,
            RibbonButtonEnum.Zoom,
            RibbonButtonEnum.SendAsAttachment,
            RibbonButtonEnum.EmailLink,
            RibbonButtonEnum.ShareLink
        };

        public override List<RibbonButtonEnum> DisableButtons => new List<RibbonButtonEnum>
        {
            RibbonButtonEnum.ExportToPDF,
            RibbonButtonEnum.ExportToImage,
            RibbonButtonEnum.ExportDashboard
        };

        /// <summary>
        /// This property, not the designer outlet gridControl, is what GetGridControl returns, what
        /// Initialize hands to STeamMembersPlanner and what takes the vertical row index.
        /// </summary>
        public AlveTra.GridControl.GridControl GridControl { get; private set; } = new AlveTra.GridControl.GridControl();

        #endregion
        //Methods of NSObject 
        public EnterpriseTeamPlannerScreen(NativeHandle handle) : base(handle) { }

        [Export("initWithCoder:")]
        public EnterpriseTeamPlannerScreen(NSCoder coder) : base(coder) { }

        public EnterpriseTeamPlannerScreen(CGRect rect) : base(rect) { }

        //Method of NSView
        [Export("awakeFromNib")]
        public void AwakeFromNib()
        {
            //We hit the root object to load its data, this could go into its init method
            Initialize();

            //We create a new delegate and assign it to the control, this could go into loaded method
            CustomSplitViewDelegate delegado = new CustomSplitViewDelegate();
            // After resizing, the planner view's split is set to the grid's width so the planner
            // lines up with the divider; View is only assigned in Fill, hence the null checks.
            delegado.OnResize = delegate
            {
                Resize();
                if (ScreenControl != null && ScreenControl.View != null)
                {
                    ScreenControl.View.Split = (int)gridControl.Frame.Width;
                }
            };
            // Assigned after Initialize, so a resize callback always finds the scrollers already
            // built.
            splitView.Delegate = delegado;
        }
        private void Initialize()
        {
            var gridControl = GetGridControl();
            var plannerControl = this.plannerControl.PlannerControl;
            gridControl.Parent = new PanelDB { Name = "panelGrid" };
            viewName = "Enterprise Team Planner";
            ScreenControl = new STeamMembersPlanner(gridControl, plannerControl, this);
            // Both callbacks redraw the whole screen, grid and planner and then resync the
            // scrollers; the rect passed to OnInvalidateRect is not used.
            ScreenControl.OnInvalidate = delegate
            {
                SetNeedsDisplayInRect(Bounds);
                this.gridControl.Invalidate();
                this.plannerControl.PlannerControl.Invalidate(true);
                UpdateScrollbars();
            };
            ScreenControl.OnInvalidateRect = delegate (Rectangle rect)
            {
                SetNeedsDisplayInRect(Bounds);
                this.gridControl.Invalidate();
                this.plannerControl.PlannerControl.Invalidate(true);
                UpdateScrollbars();
            };
            ScreenControl.OnFocus = delegate
            {
                return;
            };

            gridControl.ScreenControlParent = ScreenControl;

            // Wheel events over the planner only scroll horizontally here; vertical wheel input
            // reaches ScrollWheel below.
            this.plannerControl.Scrolled += PlannerControl_Scrolled;
            InitializeScrollbars();
        }
        void PlannerControl_Scrolled(object sender, TeamMemberPlannerControlView.ScrollWheelEventArgs e)
        {
            NFloat deltaX = e.Event.DeltaX;
            // Deltas of 0.1 or less are dropped so that tiny trackpad movement does not nudge the
            // scroll bar.
            if (Math.Abs((double)deltaX) > 0.1)
            {
                PlannerControl_DeltaXChanged(deltaX);
            }
        }

        void UpdateScrollbars()
        {
            UpdatePlannerVerticalScroller();
            UpdatePlannerHorizontalScroller();
        }

        void UpdatePlannerVerticalScroller()
        {
            // Example: a maximum of 40 rows with VScrollIndex 10 gives a knob of 0.025 at position
            // 0.25.
            int value = GetVerticalMaxScroll();
            m_PlannerVScroller.KnobProportion =  1.0f / value;
            m_PlannerVScroller.FloatValue = (float)plannerControl.PlannerControl.VScrollIndex / (float)value;
        }

        void UpdatePlannerHorizontalScroller()
        {
            // With a zero maximum there is nothing to scroll, and the divisions below would divide
            // by zero.
            if (plannerControl.PlannerControl.HScrollBar.Maximum == 0)
            {
                return;
            }

            // Example: Maximum 200 with Value 50 gives a knob of 0.005 at position 0.25.
            m_PlannerHScroller.KnobProportion = (NFloat) (1f / plannerControl.PlannerControl.HScrollBar.Maximum);
            m_PlannerHScroller.FloatValue = plannerControl.PlannerControl.HScrollBar.Value / (float)plannerControl.PlannerControl.HScrollBar.Maximum;
        }

        /// <summary>
        /// Set true while the task information and timescale dialogs run and cleared afterwards.
        /// </summary>
        public bool DisabledEvents { get; private set; } = false;

        public void DisableEvents() => DisabledEvents = true;

        public void EnableEvents() => DisabledEvents = false;
        
        void InitializeScrollbars()
        {
            InitializePlannerHorizontalScroller();
            InitializePlannerVerticalScroller();
        }

        void InitializePlannerHorizontalScroller()
        {
            NFloat width = plannerControl.Superview.Bounds.Width;

            // The bar is 15 points tall and sits at the origin of the planner's superview,
            // stretching with its width.
            int barHeight = 15;
            int x = 0;
            int y = 0;

            m_PlannerHScroller = new NSScroller(new CGRect(x, y, width, barHeight));
            m_PlannerHScroller.ScrollerStyle = NSScrollerStyle.Legacy;
            m_PlannerHScroller.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MinXMargin | NSViewResizingMask.MaxXMargin;
            plannerControl.Superview.AddSubview(m_PlannerHScroller);

            m_PlannerHScroller.Enabled = true;
            m_PlannerHScroller.Target = plannerControl;

            // Turns the scroller's 0–1 position into a scroll bar value; for example, 0.5 with
            // Maximum 200 gives 100.
            m_PlannerHScroller.Activated += delegate
            {
                float value = m_PlannerHScroller.FloatValue * plannerControl.PlannerControl.HScrollBar.Maximum;
                plannerControl.PlannerControl.HScrollBar.RaiseEvents = true;
                plannerControl.PlannerControl.HScrollBar.Value = (int)value;
            };
        }

        /// <summary>
        /// Counts the scrollable rows: an item adds 1 when its resource is collapsed, otherwise its
        /// rollup assignment rows. An empty list counts as 1, and the rows that fit in the screen
        /// height are added. Example: rollups of 4 and 2 rows plus one collapsed item give 7; a
        /// height of 300 over MinRowHeight 20 adds 15, giving 22. Any exception while counting
        /// yields 1.
        /// </summary>
        int GetVerticalMaxScroll()
        {
            try
            {
                int numTasks = ScreenControl.Items.Select(item =>
                {
                    Resource resource = item.Resource;

                    if (resource.CollapsedInResourceUsage)
                    {
                        return 1;
                    }

                    return resource.RollupAssignments.Rows;
                }).DefaultIfEmpty(1).Sum();

                var plannerHeight = Bounds;

                return numTasks + (int)(plannerHeight.Height / ScreenControl.View.MinRowHeight);
            }
            catch (Exception) {}

            return 1;
        }

        void InitializePlannerVerticalScroller()
        {
            m_PlannerVScroller = new NSScroller();
            m_PlannerVScroller.ScrollerStyle = NSScrollerStyle.Legacy;
            AddSubview(m_PlannerVScroller);
            // Placed just right of the split view at full height; Resize reapplies this frame so
            // the scroller follows the split view's width.
            m_PlannerVScroller.Frame = new CGRect
            (
                splitView.Bounds.Width,
                0,
                15,
                Bounds.Height
            );
            m_PlannerVScroller.Enabled = true;
            m_PlannerVScroller.Target = this;

            // The same index goes to the grid and the planner so their rows stay aligned; for
            // example, 0.25 of a 22-row maximum gives row 5.
            m_PlannerVScroller.Activated += delegate
            {
                float value = m_PlannerVScroller.FloatValue * GetVerticalMaxScroll();
                GridControl.vScrollBar_Value_Real = (int)value;
                plannerControl.PlannerControl.VScrollIndex = (int)value;
                gridControl.Invalidate();
                plannerControl.PlannerControl.Invalidate(true);
            };

        }

        /// <summary>
        /// Publishes this screen as the app's active and upper view before sizing and binding, so
        /// the global state points here while the grid and planner load.
        /// </summary>
        public void Fill()
        {
            Global.app.mFile = Document.mppFile;
            Global.app.activeView = ScreenControl;
            Global.app.upperView = ScreenControl;

            NFloat leftPanelWidth = gridControl.Frame.Width;
            NFloat leftPanelHeight = gridControl.Frame.Height;
            NFloat rightPanelWidth = plannerControl.Frame.Width;
            NFloat rightPanelHeight = plannerControl.Frame.Height;

            // Control sizes come from the current frames of the outlets.
            ScreenControl.GridControl.Size = new Size((int)leftPanelWidth, (int)leftPanelHeight);
            ScreenControl.TeamMembersPlannerControl.Size = new Size((int)rightPanelWidth, (int)rightPanelHeight);

            // One view object is shared by the screen control, the grid, the planner control and
            // the planner view.
            ScreenControl.View = Document.mppFile.ActiveViewData;
            ScreenControl.GridControl.mView = ScreenControl.View;
            ScreenControl.TeamMembersPlannerControl.View = ScreenControl.View;
            plannerControl.View = ScreenControl.View;

            //Importante...
            gridControl.Initialize(ScreenControl, Document, false, null, true, true);

            ScreenControl.Fill(Document.mppFile, ScreenControl.View.Name);
            var items = ScreenControl.TeamMembersPlannerControl.Items;
            // Only the start date is needed; the end date is discarded.
            GetViewDates(ScreenControl.View, items, out var from, out var _, true);

            SetInitialDate(from);

            Resize();
            ScreenControl.TeamMembersPlannerControl.Invalidate(true);
        }

        public AlveTra.GridControl.GridControl GetGridControl()
        {
            return GridControl;
        }

        public AlveTra.Screens.ScreenControl GetScreenControl()
        {
            return ScreenControl;
        }

        /// <summary>
        /// Keeps the vertical scroller beside the split view, resizes the grid and planner to their
        /// current bounds, redraws and resyncs both scrollers.
        /// </summary>
        public void Resize()
        {
            m_PlannerVScroller.Frame = new CGRect
            (
                splitView.Bounds.Width,
                0,
                15,
                Bounds.Height
            );

            gridControl.Resize();
            plannerControl.PlannerControl.Size = new Size((int)plannerControl.Bounds.Width, (int)plannerControl.Bounds.Height);
            plannerControl.PlannerControl.Invalidate(true);
            plannerControl.SetNeedsDisplayInRect(plannerControl.Bounds);

            UpdateScrollbars();
        }

        #region INewScreen (Not used)
        public void WillBeHide() {}
        public void WillBeVisible() {}
        /// <summary>
        /// Reloads through the screen control; FillScreen always asks for new items.
        /// </summary>
        public override void Populate(bool newItems = true)
        {
            ScreenControl.RefreshScreen(newItems, false);
        }
        public override void FillScreen()
        {
            Populate(true);
        }
        #endregion

        /// <summary>
        /// Returns an empty view; PDF and image export are among the DisableButtons of this screen.
        /// </summary>
        public override NSView Print(NSPrintInfo printInfo, MyDocument myDocument = null, bool forExportToImage = false)
        {
            return new NSView();
        }

        public void SetVerticalScrollValue(int value)
        {
            // The position is taken from the grid's scroll bar and clamped at 0, so the planner
            // follows the grid's rows.
            int pos = GridControl.vScrollBar_Value;
            if (pos < 0)
            {
                pos = 0;
            }

            plannerControl.PlannerControl.VScrollIndex = pos;
            plannerControl.PlannerControl.Invalidate(true);
        }

        public void ShowResourceInformationDialog(Resource resource)
        {
        }

        public void ShowTaskInformationDialog(ValdeTra.Mpp.Task task)
        {
            // DisabledEvents stays true while showDialog runs and is cleared once it returns.
            DisableEvents();
            MyDocument doc = NSDocumentController.SharedDocumentController.CurrentDocument as MyDocument;
            var dialog = new TaskInfoDialog(task, TaskInfoEnum.General, doc, false);
            dialog.showDialog();
            EnableEvents();
        }

        public void ShowTimescaleDialog()
        {
            var view = ScreenControl?.View;
            // Leaves without a dialog when there is no view or no project file.
            if (view == null) return;

            // Don't allow zoom dialog when the screen cannot be displayed
            if (GetProjectFile() == null) return;

            DisableEvents();
            Timescale ts = view.Timescale;

            MyDocument doc = NSDocumentController.SharedDocumentController.CurrentDocument as MyDocument;

            TimescaleDialog customDialog = new TimescaleDialog(doc, 2, true, ts);
            customDialog.showDialog();

            EnableEvents();
        }

        public override void DrawRect(CGRect dirtyRect)
        {
            // Makes the grid's header as tall as the planner's timescale so the rows of both sides
            // line up, and resyncs the scrollers on every draw.
            GridControl.TColumns.Height = ScreenControl.View.Timescale.Height;
            UpdateScrollbars();

            base.DrawRect(dirtyRect);
        }

        private void SetInitialDate(DateTime date)
        {
            Timescale timescale = ScreenControl.View.Timescale;
            // Uses the bottom tier's units when that tier is shown, otherwise the middle tier's.
            UnitsTypes units = timescale.ShowBottomTier ? timescale.BottomTier.Units : timescale.MiddleTier.Units;

            // Backs off five units so the first date is not flush with the left edge; with days as
            // units, the planner opens five days before the start date.
            DateTime dateTime = GanttUnit.AddUnit(date, units, -5);
            ScreenControl.TeamMembersPlannerControl.ScrollToDate(dateTime);

            UpdateScrollbars();
        }

        public void ShowZoomDialog()
        {
            // Unlike Fill, this asks GetViewDates with false and keeps both dates, passing them
            // with the planner's width to the zoom dialog.
            GetViewDates(ScreenControl.View, plannerControl.PlannerControl.Items, out DateTime dateViewFrom, out DateTime dateViewTo, false);
            MyDocument doc = NSDocumentController.SharedDocumentController.CurrentDocument as MyDocument;
            var ts = ScreenControl.View.Timescale;
            doc.ShowZoom(ts, ScreenControl.View.mFile.DatePattern, new ValdeTra.Support.Collections.ArrayList(), dateViewFrom, dateViewTo, (int)plannerControl.Bounds.Width, false, false);
        }

        public override void ScrollWheel(NSEvent theEvent)
        {
            // The base handler runs first; the vertical delta then moves the grid and planner rows
            // together.
            base.ScrollWheel(theEvent);
            NFloat deltaY = theEvent.DeltaY;
            if (Math.Abs((double)deltaY) > 0.1)
            {
                DeltaYChanged(deltaY);
            }
        }

        void PlannerControl_DeltaXChanged(NFloat deltaX)
        {
            HScrollBarAdv scrollBar = plannerControl.PlannerControl.HScrollBar;
            int prevValue = scrollBar.Value;
            // Subtracts the delta as a fraction of the maximum; for example, Maximum 200, position
            // 0.5 and deltaX 10 give 0.45, which is value 90.
            m_PlannerHScroller.FloatValue -= (float) (deltaX / scrollBar.Maximum);

            int value = (int)(m_PlannerHScroller.FloatValue * scrollBar.Maximum);
            // The scroll bar is only written when the integer value actually changes.
            if (prevValue != value)
            {
                scrollBar.RaiseEvents = true;
                scrollBar.Value = value;
            }
        }

        void DeltaYChanged(NFloat deltaY)
        {
            int maxScroll = GetVerticalMaxScroll();
            int prevValue = plannerControl.PlannerControl.VScrollIndex;

            // Example: a 40-row maximum at position 0.25 with deltaY 2 moves to 0.2, which is row
            // 8.
            m_PlannerVScroller.FloatValue -= (float) (deltaY / maxScroll);
            float value = m_PlannerVScroller.FloatValue * maxScroll;

            // The integer index is compared with the fractional value, so any fractional change
            // also counts as a change.
            if (prevValue != value)
            {
                GridControl.vScrollBar_Value_Real = (int)value;
                plannerControl.PlannerControl.VScrollIndex = (int)value;
                gridControl.Invalidate();
                plannerControl.PlannerControl.Invalidate(true);
            }
        }
    }
}
