/*
 * Hosts a grid and a Gantt drawing control side by side in a split view, with a single vertical
 * scroller of its own to their right, all backed by one SGanttChart object. Init builds
 * SGanttChart and routes its dialog requests to Document. AwakeFromNib creates the scroller and
 * wires resize and wheel callbacks. Fill binds the document's active view and initializes both
 * controls, so it must run after AwakeFromNib. From then on the scroller's 0–1 value and
 * SGanttChart.vScrollBar.Value / Maximum are kept in step in both directions.
 */
using System;
using Foundation;
using AppKit;
using CoreGraphics;
using ObjCRuntime;
using ValdeTra.Mpp;
using AlveTra.PseudoInteractions;
using System.Collections.Generic;
using AlveTra.PseudoDrawing;
using ValdeTra.Support.Collections;

namespace Velvario.ProjectMac
{
	/// <summary>
	/// The Register attribute exposes the class to the Objective-C runtime under this name, which
	/// lets the interface file instantiate it.
	/// </summary>
	[Register("NewGanttChartScreen")]
	public class NewGanttChartScreen : AbstractPVScreen, INewScreen
	{
		[Outlet]
		private NewGanttControl ganttControl { get; set; }
		[Outlet]
		private NewGridControl gridControl { get; set; }
        [Outlet]
        private NSSplitView splitView { get; set; }
		/// <summary>
		/// Shared model that both native controls are initialized against in Fill; wheel, scroller
		/// and print code all read or write its vScrollBar.
		/// </summary>
		public AlveTra.Screens.SGanttChart SGanttChart;
		/// <summary>
		/// Created in AwakeFromNib, so it is null before then; its FloatValue is the scroll
		/// position as a fraction of SGanttChart.vScrollBar.Maximum.
		/// </summary>
		private NSScroller vScroller;

		public AlveTra.Screens.ScreenControl GetScreenControl()
		{
			return SGanttChart;
		}

		/// <summary>
		/// Width of the scroller placed just right of the split view; used both in AwakeFromNib and
		/// Resize.
		/// </summary>
		private int sliderWidth = 15;

		public NewGanttChartScreen(NativeHandle handle) : base(handle)
		{
			Init();
		}

		[Export("initWithCoder:")]
		public NewGanttChartScreen(NSCoder coder) : base(coder)
		{
			Init();
		}

		public NewGanttChartScreen(CGRect rect) : base(rect)
		{
			Init();
		}

		/// <summary>
		/// The lambdas read Document when they run, not here, so Document may still be unset when
		/// Init is called from a constructor.
		/// </summary>
		public virtual void Init()
		{
			viewName = AppDelegate.lang.HPVDictionary["kView_Gantt_Chart"].ToString();
            screenFunc = MppPlusUtils.ToggleableFunctionalities.ganttChartScreen;
			SGanttChart = new AlveTra.Screens.SGanttChart();
			SGanttChart.ShowTaskInfo = task => {
				Document.ShowTaskInfoDialog(task, true);
			};
			SGanttChart.ShowTaskNotification = task => {
				Document.ShowTaskNotificationDialog(task, true);
			};
			SGanttChart.ShowTaskInfoNotes = task => {
				Document.ShowTaskNotesDialog(task, true);
			};
			SGanttChart.ShowRecurringTaskInfo = (task, readOnly) => {
				Document.ShowExistingRecurringTaskInfo(task, readOnly);
			};
			SGanttChart.ShowAssignResources = (mppFile, tasksList) => {
				Document.ShowAssignResources(mppFile, tasksList, true);
			};
		}

		/// <summary>
		/// These four hold the scroll positions that BeforePrint saves and AfterPrint puts back.
		/// </summary>
		int lastVScrollBarValue;
        int lastmVScrollBar_Value_Real;
        int lastvScrollBar_Value;
        int lastvScroll;

		/// <summary>
		/// Turns a wheel delta from either control into a new scroll value; with Maximum 50,
		/// FloatValue 0.5 and deltaY 10, FloatValue becomes 0.5 − 10/100 = 0.4 and the new value is
		/// (int)(0.4 × 50) = 20.
		/// </summary>
		void DeltaYChange(nfloat deltaY)
		{
            // No scrolling while a cell editor is open; OnEditControlChanged also disables the
            // scroller for that time.
            if (gridControl.EditControl != null)
            {
                return;
            }

            var lastVExtValue = SGanttChart.vScrollBar.Value;
            vScroller.FloatValue = (float)((nfloat)vScroller.FloatValue - deltaY / (nfloat)(SGanttChart.vScrollBar.Maximum * 2));
			var newVExtValue = (int)(vScroller.FloatValue * SGanttChart.vScrollBar.Maximum);

			// Only writing when the integer value changes keeps small deltas that round to the
			// same value from touching the scroll bar.
			if (lastVExtValue != newVExtValue)
			{
                // RaiseEvents is turned on before the assignment, in the same order
                // VScrollerActivated uses.
                SGanttChart.vScrollBar.RaiseEvents = true;
				SGanttChart.vScrollBar.Value = newVExtValue;
			}
		}

		/// <summary>
		/// Outlets are connected by this point, so this is where the scroller is created; Fill and
		/// Resize dereference it and must come later.
		/// </summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			CustomSplitViewDelegate delegateControler = new CustomSplitViewDelegate();

			delegateControler.OnResize = () => {
                Resize();

                if (SGanttChart.View != null)
                {
                    // Only the Gantt Chart and Tracking Gantt views record the divider position.
                    if (SGanttChart.View.Name.Equals(AppDelegate.lang.ValueForKey("kView_Gantt_Chart")) || SGanttChart.View.Name.Equals(AppDelegate.lang.ValueForKey("kView_Tracking_Gantt")))
                    {
                        // The grid width is stored in View.Split so that Fill can restore the
                        // divider with SetPositionOfDivider; Fill restores it only for the Gantt
                        // Chart view.
                        SGanttChart.View.Split = (int)gridControl.Frame.Width;
                    }
                }
            };

			// Both controls feed one handler, so a wheel gesture over either moves the shared
			// scroll position.
			gridControl.OnDeltaYChanged = DeltaYChange;
            gridControl.OnEditControlChanged = () => {
                vScroller.Enabled = gridControl.EditControl == null;
            };
            
			ganttControl.OnDeltaYChanged = DeltaYChange;

			splitView.Delegate = delegateControler;
			// The scroller is placed at x = split view width with full height; Resize recomputes
			// this frame after each split-view resize.
			vScroller = new NSScroller(new CGRect(splitView.Bounds.Width, 0, sliderWidth, Bounds.Height));
			// Legacy style keeps a fixed-width scroller rather than an overlay one.
			vScroller.ScrollerStyle = NSScrollerStyle.Legacy;

			AddSubview(vScroller);

			vScroller.Enabled = true;
			vScroller.Target = this;

			vScroller.FloatValue = 0;

		}

		/// <summary>
		/// Ribbon commands available on this screen, exposed through EnableButtons.
		/// </summary>
		protected List<RibbonButtonEnum> _enableButtons = new List<RibbonButtonEnum>(){RibbonButtonEnum.Paste,
															RibbonButtonEnum.Cut,
															RibbonButtonEnum.Copy,
															RibbonButtonEnum.Outdent,
															RibbonButtonEnum.Indent,
															RibbonButtonEnum.Split,
															RibbonButtonEnum.Link,
															RibbonButtonEnum.Unlink,
															RibbonButtonEnum.InsertTask,
															RibbonButtonEnum.InsertMilestone,
															RibbonButtonEnum.InsertSummary,
															RibbonButtonEnum.DeleteTask,
															RibbonButtonEnum.SelectAll,
															RibbonButtonEnum.TaskInfo,
															RibbonButtonEnum.TaskNotes,
															RibbonButtonEnum.ScrollToTask,
															RibbonButtonEnum.Sort,
															RibbonButtonEnum.Filter,
															RibbonButtonEnum.Outline,
															RibbonButtonEnum.Tables,
															RibbonButtonEnum.InsertColumn,
															RibbonButtonEnum.Timescale,
															RibbonButtonEnum.TextStyles,
															RibbonButtonEnum.CriticalPath,
															RibbonButtonEnum.AssignResources,
															RibbonButtonEnum.BarStyles,
															RibbonButtonEnum.Font,
															RibbonButtonEnum.Bar,
															RibbonButtonEnum.Zoom,
	                                                        RibbonButtonEnum.GoTo,
	                                                        RibbonButtonEnum.SendAsAttachment,
	                                                        RibbonButtonEnum.EmailLink,
	                                                        RibbonButtonEnum.ShareLink,
															RibbonButtonEnum.Find,
															RibbonButtonEnum.AutoFilter,
															RibbonButtonEnum.ImportResourcePool,
															RibbonButtonEnum.CustomFields,
															RibbonButtonEnum.Group,
															RibbonButtonEnum.Gridlines,
															RibbonButtonEnum.ProgressLines,
															RibbonButtonEnum.Layout,
															RibbonButtonEnum.Agile,
			RibbonButtonEnum.ExportResourcePool,
			RibbonButtonEnum.LevelAll,
			RibbonButtonEnum.LevelResources,
			RibbonButtonEnum.ClearLevelling,
			RibbonButtonEnum.WorkScheduleCalendar,
			RibbonButtonEnum.TeamMemberPlanner,
			RibbonButtonEnum.MarkOnTrack,
			RibbonButtonEnum.UpdateProject,
			RibbonButtonEnum.Fill};
		public override List<RibbonButtonEnum> EnableButtons
		{
			get { return _enableButtons; }
		}
		public override void FillScreen()
		{
			Populate();
		}

		public override void Populate(bool newItems = true)
		{
			SGanttChart.RefreshScreen(newItems);
		}

        private bool _disableEvents;

		/// <summary>
		/// Order matters: SGanttChart.Fill must run before the native controls are initialized from
		/// it, and the scroller is synced only once the scroll bar has its Maximum.
		/// </summary>
		public void Fill()
		{
            // Any open cell editor is closed first so it does not outlive the data it was editing.
            if (gridControl.EditControl != null) {
                gridControl.RemoveEditControl();
            }
            var gridW = gridControl.Frame.Width;
            var gridH = gridControl.Frame.Height;
            AlveTra.Global.app.mFile = Document.mppFile;
            AlveTra.Global.app.activeView = SGanttChart;
            AlveTra.Global.app.upperView = SGanttChart;
            // Both model controls take the grid's current native frame size.
            SGanttChart.gridControl.Size = new Size((int)gridW, (int)gridH);
            SGanttChart.ganttControl.Size = new Size((int)gridW, (int)gridH);
            SGanttChart.View = Document.mppFile.ActiveViewData;
            // Rows are given a minimum height of 22.
            SGanttChart.View.MinRowHeight = 22;
            SGanttChart.Fill(Document.mppFile, viewName);

            gridControl.Initialize(SGanttChart, Document);

			ganttControl.Initialize(SGanttChart, Document, gridControl);

			// The knob covers one step of the range; with Maximum 40 it is 1/40 = 0.025.
			vScroller.KnobProportion = (nfloat)(1f / SGanttChart.vScrollBar.Maximum);

            // Removing before adding keeps repeated Fill calls from attaching the handler twice;
            // the same applies at RefreshRealScroll below.
            vScroller.Activated -= VScrollerActivated;
      		vScroller.Activated += VScrollerActivated;

      		SGanttChart.ActionsAfterActivated();

			// Any redraw request from the model repaints both native controls.
			SGanttChart.OnInvalidate = () => 
			{
                gridControl.Invalidate();
				ganttControl.Invalidate();
			};
            SGanttChart.vScrollBar.RefreshRealScroll -= RefreshRealScroll;
            SGanttChart.vScrollBar.RefreshRealScroll += RefreshRealScroll;
            if (SGanttChart.View.Name.Equals(AppDelegate.lang.ValueForKey("kView_Gantt_Chart")))
            {
                splitView.SetPositionOfDivider(SGanttChart.View.Split, 0);
			}
            SGanttChart.gridControl.Focus();

			gridControl.Resize();
			ganttControl.Resize();

			// Value 10 with Maximum 40 puts the knob at 0.25.
			vScroller.FloatValue = (float)SGanttChart.vScrollBar.Value / (float)SGanttChart.vScrollBar.Maximum;
        }

        /// <summary>
        /// Re-syncs the knob size and position whenever SGanttChart's scroll bar reports a change
        /// from its side.
        /// </summary>
        void RefreshRealScroll(object sender, EventArgs e) {
            vScroller.KnobProportion = (nfloat)(1f / SGanttChart.vScrollBar.Maximum);
            vScroller.FloatValue = (float)SGanttChart.vScrollBar.Value / SGanttChart.vScrollBar.Maximum;
        }

		/// <summary>
		/// Inverse of the Fill mapping: a knob dragged to 0.25 with Maximum 40 sets the value to
		/// 10.
		/// </summary>
		public void VScrollerActivated(object sender, EventArgs e)
		{
			var newVExtValue = (int)(vScroller.FloatValue * SGanttChart.vScrollBar.Maximum);
            SGanttChart.vScrollBar.RaiseEvents = true;
            SGanttChart.vScrollBar.Value = newVExtValue;
		}

        /// <summary>
        /// Saves all four scroll positions and zeroes them so output starts at the first row;
        /// AfterPrint must follow to restore them and clear the global IsForPrint flag.
        /// </summary>
        public override void BeforePrint()
        {
            AlveTra.GridControl.TCell.IsForPrint = true;
            lastVScrollBarValue = SGanttChart.vScrollBar.Value;
            lastmVScrollBar_Value_Real = SGanttChart.gridControl.mVScrollBar_Value_Real;
            lastvScrollBar_Value = SGanttChart.gridControl.vScrollBar_Value;
            lastvScroll = SGanttChart.ganttControl.vScroll;
            SGanttChart.vScrollBar.Value = 0;
            SGanttChart.gridControl.mVScrollBar_Value_Real = 0;
            SGanttChart.gridControl.vScrollBar_Value = 0;
            SGanttChart.ganttControl.vScroll = 0;
        }

        public override void AfterPrint()
        {
            AlveTra.GridControl.TCell.IsForPrint = false;
            SGanttChart.vScrollBar.Value = lastVScrollBarValue;
            SGanttChart.gridControl.mVScrollBar_Value_Real = lastmVScrollBar_Value_Real;
            SGanttChart.gridControl.vScrollBar_Value = lastvScrollBar_Value;
            SGanttChart.ganttControl.vScroll = lastvScroll;
        }

		/// <summary>
		/// Sets the flag on both native controls together.
		/// </summary>
		public void DisableEvents(){
			ganttControl.DisableEvents = true;
			gridControl.DisableEvents = true;
		}

		public void EnableEvents(){
			ganttControl.DisableEvents = false;
			gridControl.DisableEvents = false;
		}

		/// <summary>
		/// For image export it builds fresh, full-size controls instead of using the on-screen
		/// ones; myDocument is dereferenced on that path, so it must not be null there.
		/// </summary>
		public override NSView Print(NSPrintInfo printInfo, MyDocument myDocument = null, bool forExportToImage = false)
		{
			if (forExportToImage)
			{
				// Height is all rows plus the timescale header; width is the sum of the column
				// widths.
				var gridH = SGanttChart.gridControl.TotalHeightOfTheRows + SGanttChart.View.Timescale.Height;
				var gridW = 0;
				foreach (AlveTra.GridControl.TColumn column in SGanttChart.gridControl.TColumns)
				{
					gridW += column.Width;
				}
                var customNewGridControl = new NewGridControl(new CGRect(0, 0, gridW, gridH), SGanttChart, myDocument, true);

				// Gantt width is one timescale unit times the horizontal range, e.g. 30 × 100 =
				// 3000 points.
				var gantW = AlveTra.Gantt_Chart.GanttUnit.GetUnitSize(SGanttChart.ganttControl.mTimescale, myDocument.mppFile.DatePattern, SGanttChart.ganttControl.ZoomX)
					* ((ScrollBar)SGanttChart.ganttControl.hScrollBar).Maximum;


				var newGanttControl = new NewGanttControl(new CGRect(0, 0, gantW, gridH));
				newGanttControl.Initialize(SGanttChart, myDocument, customNewGridControl, true);

				var customPrintView = new CustomPrintView(new CGRect(0, 0, gridW + gantW, customNewGridControl.Frame.Height));
				// The chart is shifted to x = grid width so it sits right of the grid inside the
				// print view.
				newGanttControl.Frame = new CGRect(gridW, 0, gantW, gridH);
				
				customPrintView.AddSubview(customNewGridControl);
				customPrintView.AddSubview(newGanttControl);
				return customPrintView;
			}
			// Otherwise printing draws SGanttChart over a page-sized rectangle.
			return (new NSPrintView(SGanttChart, SGanttChart, printInfo, new CGRect(0, 0, printInfo.PaperSize.Width, printInfo.PaperSize.Height)));
		}

        /// <summary>
        /// Navigation and editing commands pass straight to SGanttChart.
        /// </summary>
        public override void GoToID(object mObject, int mID)
        {
            SGanttChart.GoToID(mObject, mID);
        }

        public override void GoToDate(DateTime date)
        {
            SGanttChart.GoToDate(date);
        }

		public override void ScrollToTask()
		{
			SGanttChart.ScrollToTask();
		}

        public override void SplitTask()
        {
            SGanttChart.SplitTask();
        }
        

		public void WillBeHide()
		{
		}

        public void WillBeVisible()
        {
        }

		/// <summary>
		/// Returns the model's grid, not the native gridControl outlet.
		/// </summary>
		public AlveTra.GridControl.GridControl GetGridControl()
		{
			return SGanttChart.gridControl;
		}

		/// <summary>
		/// Called from the split view's resize callback, so the scroller follows the divider and
		/// window height.
		/// </summary>
		public void Resize()
		{
			vScroller.Frame = new CGRect(splitView.Bounds.Width, 0, sliderWidth, Bounds.Height);

			gridControl.Resize();
			ganttControl.Resize();
		}

		/// <summary>
		/// Each outlet is disposed and cleared only if set, so a second call does nothing.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (ganttControl != null)
			{
				ganttControl.Dispose();
				ganttControl = null;
			}

			if (gridControl != null)
			{
				gridControl.Dispose();
				gridControl = null;
			}

			if (splitView != null)
			{
				splitView.Dispose();
				splitView = null;
			}
		}
	}
}
