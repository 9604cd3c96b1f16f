/*
 * A macOS AppKit view shows a team planner: resource rows at the top and unassigned tasks at the
 * bottom, each as a grid beside a chart, arranged in split views. The constructors create one
 * shared STeamPlanner model. AwakeFromNib wires the split view delegates. Fill, which needs
 * Document to be set, binds that model to the document's file, initializes the four outlet
 * controls against it and routes their scroll deltas into its scroll bars. The bottom pair is
 * hidden whenever no non-milestone unassigned tasks exist. Print either wraps the model in a
 * paper-sized print view or builds a full-size grid and chart side by side for image export.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using AppKit;
using ObjCRuntime;
using ValdeTra.Mpp;
using Velvario.HPV_Solo.Screens.Team_Planner;
using AlveTra;
using AlveTra.Screens;
using AlveTra.Gantt_Chart;
using System.Drawing;
using Velvario.HPV_Solo;

using CoreGraphics;

namespace Velvario.ProjectMac
{
	[Register("NewTeamPlannerScreen")]
	public class NewTeamPlannerScreen : AbstractPVScreen, INewScreen
	{
		#region Variables and Constants

		/// <summary>
		/// Sets the starting divider width for the top and bottom split views, and the height kept
		/// for the bottom pane in RefreshUnassignedTasksLabel.
		/// </summary>
		const int initialSplitterPosition = 270;

		/// <summary>
		/// Shared by every control on this screen: Fill binds it to the document, each outlet draws
		/// one part of it, and the scroll handlers write to its scroll bars.
		/// </summary>
		public STeamPlanner STeamPlanner;

		/// <summary>
		/// Holds the token returned by AddObserver in WillBeVisible, so that WillBeHide can remove
		/// that same observer.
		/// </summary>
		NSObject NSWindowDidResizeNotificationObject;

		#endregion

		#region Life

		public ScreenControl GetScreenControl()
		{
			return STeamPlanner;
		}

		/// <summary>
		/// This single list instance is returned on every read, while DisableButtons builds a new
		/// list on each call.
		/// </summary>
		protected List<RibbonButtonEnum> _enableButtons = new List<RibbonButtonEnum>()
		{
			RibbonButtonEnum.ResourceInfo,
			RibbonButtonEnum.ResourceNotes,
			RibbonButtonEnum.Sort,
			RibbonButtonEnum.Filter,
			RibbonButtonEnum.Outline,
			RibbonButtonEnum.SendAsAttachment,
			RibbonButtonEnum.EmailLink,
			RibbonButtonEnum.ShareLink,
			RibbonButtonEnum.Timescale,
			RibbonButtonEnum.Zoom,
			RibbonButtonEnum.AutoFilter,
			RibbonButtonEnum.ImportResourcePool,
			RibbonButtonEnum.Group,
			RibbonButtonEnum.Agile,
			RibbonButtonEnum.LevelAll,
			RibbonButtonEnum.LevelResources,
			RibbonButtonEnum.ClearLevelling
		};
		public override List<RibbonButtonEnum> EnableButtons
		{
			get { return _enableButtons; }
		}

		public override List<RibbonButtonEnum> DisableButtons
		{
			get { return new List<RibbonButtonEnum>() { RibbonButtonEnum.ExportToExcel, RibbonButtonEnum.Subproject, RibbonButtonEnum.ExportToMyCalendar }; }
		}

		// Called when created from unmanaged code
		public NewTeamPlannerScreen(NativeHandle handle)
			: base(handle)
		{
			Init();
		}
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public NewTeamPlannerScreen(NSCoder coder)
			: base(coder)
		{
			Init();
		}
		public NewTeamPlannerScreen(CGRect rect)
			: base(rect)
		{
			Init();
		}

		/// <summary>
		/// Every constructor calls this, so the model exists before AwakeFromNib and Fill run;
		/// viewName is passed on later to STeamPlanner.Fill.
		/// </summary>
		public virtual void Init()
		{
			viewName = AppDelegate.lang.HPVDictionary[LanguageKey.kView_Team_Planner].ToString();
			screenFunc = MppPlusUtils.ToggleableFunctionalities.teamPlannerScreen;

			STeamPlanner = new STeamPlanner();
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			// The view is made layer-backed first so that Layer is available when the border is
			// set.
			WantsLayer = true;
			Layer.BorderWidth = 1;
			Layer.BorderColor = NSColor.Black.CGColor;

			// One delegate serves both the top and bottom split views so it can copy a divider
			// move from one to the other; both delegates run Resize after subviews are resized.
			MyNSSplitViewDelegate splitViewsDelegate = new MyNSSplitViewDelegate(upSplitView, downSplitView);
			upSplitView.Delegate = downSplitView.Delegate = splitViewsDelegate;
			splitViewsDelegate.AfterDidResizeSubviews += () => Resize();

			MainSplitViewDelegate mainSplitViewDelegate = new MainSplitViewDelegate();
			mainSplitView.Delegate = mainSplitViewDelegate;
			mainSplitViewDelegate.AfterDidResizeSubviews += () => Resize();

			// Both dividers start at the same position, so the grid and chart columns line up from
			// the start; MyNSSplitViewDelegate then keeps them equal.
			upSplitView.SetPositionOfDivider(initialSplitterPosition, 0);
			downSplitView.SetPositionOfDivider(initialSplitterPosition, 0);
		}

		#endregion

		public void Fill()
		{
			// Any open cell editor is removed before the grid is rebuilt.
			if (gridControl.EditControl != null)
			{
				gridControl.RemoveEditControl();
			}

			// The outlet's current size is copied, truncated to int, into the model's grid before
			// STeamPlanner.Fill, so the model lays out rows for the visible area.
			nfloat controlWidth = gridControl.Frame.Width;
			nfloat controlHeight = gridControl.Frame.Height;

			Global.app.mFile = Document.mppFile;
			Global.app.activeView = STeamPlanner;
            Global.app.upperView = STeamPlanner;
			STeamPlanner.gridControl.Size = new AlveTra.PseudoDrawing.Size((int)controlWidth, (int)controlHeight);
			// The document's active view data is set on the model and adjusted before
			// STeamPlanner.Fill reads it.
			STeamPlanner.View = Document.mppFile.ActiveViewData;
			STeamPlanner.View.PrintBlankPages = true;
			STeamPlanner.View.MinRowHeight = 22;
			STeamPlanner.Fill(Document.mppFile, viewName);

            // The top pair uses the model's main grid and chart, and the bottom pair uses the
            // Unassigned counterparts, so each native control draws a separate part of the model.
            gridControl.Initialize(STeamPlanner, Document, false, STeamPlanner.gridControl);
            gridControlUnassigned.Initialize(STeamPlanner, Document, false, STeamPlanner.gridControlUnassigned);

			teamPlannerControl.Initialize(STeamPlanner, Document, false);
			teamPlannerViewUnassigned.Initialize(STeamPlanner, Document, STeamPlanner.teamPlannerControlUnassigned, false, true);

			// Horizontal deltas from either chart go to one handler so both charts scroll
			// together; vertical deltas come only from the top chart and the top grid.
			teamPlannerControl.OnDeltaXChanged += (nfloat deltaX) => OnDeltaXChanged(deltaX);
			teamPlannerViewUnassigned.OnDeltaXChanged += (nfloat deltaX) => OnDeltaXChanged(deltaX);
			teamPlannerControl.OnDeltaYChanged += (nfloat deltaY) => OnDeltaYChanged(deltaY); 
			gridControl.OnDeltaYChanged += (nfloat deltaX) => OnDeltaYChanged(deltaX);

			STeamPlanner.ActionsAfterActivated();
			STeamPlanner.ShowResourceInfo = (Resource res) => Document.ShowResourceInfoDialog(res, false);
			STeamPlanner.ShowResourceInfoNotes = (Resource res) => Document.ShowResourceNotesDialog(res, false);
			STeamPlanner.OnInvalidate = () => gridControl.Invalidate();
			STeamPlanner.gridControl.Focus();

			// Resize runs before the label refresh, which may then hide the bottom pane and move
			// the divider.
			Resize();
			RefreshUnassignedTasksLabel();

			// Each resource row is made as tall as its rollup assignment row count; a row without
			// a tag keeps its default height.
			foreach (var row in gridControl.gridControl.TRows)
			{
				if (row.Tag != null)
				{
					int rows = ((Resource)row.Tag).RollupAssignments.Rows;
					row.Rows = rows;
				}
			}
		}

		void OnDeltaYChanged(nfloat deltaY)
		{
			// A delta moves the scroller by delta/(2*Maximum). For example, with Maximum 100 and
			// deltaY 10, a FloatValue of 0.5 becomes 0.45 and the new value is (int)45. The
			// model's scroll bar is set, with RaiseEvents on, only when that integer changes.
			int scrollBarValueOld = STeamPlanner.vScrollBar.Value;
			teamPlannerControl.vScroller.FloatValue -= (float)(deltaY / ((nfloat)((STeamPlanner.vScrollBar).Maximum * 2)));
			int scrollBarValueNew = (int)(teamPlannerControl.vScroller.FloatValue * (STeamPlanner.vScrollBar).Maximum);

			if (scrollBarValueOld != scrollBarValueNew)
			{
				STeamPlanner.vScrollBar.RaiseEvents = true;
				STeamPlanner.vScrollBar.Value = scrollBarValueNew;
			}
		}

		void OnDeltaXChanged(nfloat deltaX)
		{
			// This works like OnDeltaYChanged, using the top chart's horizontal Maximum and the
			// bottom view's scroller; both horizontal scroll bars in the model then receive the
			// same value so the two charts stay aligned.
			int scrollBarValueOld = teamPlannerControl.teamPlannerControl.hScrollBar.Value;
			
			teamPlannerViewUnassigned.hScroller.FloatValue -= (float)(deltaX / ((nfloat)(teamPlannerControl.teamPlannerControl.hScrollBar.Maximum * 2)));
			int scrollBarValueNew = (int)(teamPlannerViewUnassigned.hScroller.FloatValue * teamPlannerControl.teamPlannerControl.hScrollBar.Maximum);

			if (scrollBarValueOld != scrollBarValueNew)
			{
				STeamPlanner.teamPlannerControl.hScrollBar.RaiseEvents = true;
				STeamPlanner.teamPlannerControl.hScrollBar.Value = scrollBarValueNew;

				STeamPlanner.teamPlannerControlUnassigned.hScrollBar.RaiseEvents = true;
				STeamPlanner.teamPlannerControlUnassigned.hScrollBar.Value = scrollBarValueNew;
			}
		}

		public void WillBeHide()
		{
			if (NSWindowDidResizeNotificationObject != null)
				NSNotificationCenter.DefaultCenter.RemoveObserver(NSWindowDidResizeNotificationObject);
		}

		/// <summary>
		/// AddObserver is given only a name and no object, so any window's resize notification
		/// triggers Resize until WillBeHide removes the observer.
		/// </summary>
		public void WillBeVisible()
		{
			NSWindowDidResizeNotificationObject = NSNotificationCenter.DefaultCenter.AddObserver(new NSString("NSWindowDidResizeNotification"), ResizeObserver);
		}

		public void ResizeObserver(NSNotification notify)
		{
			Resize();
		}

		public void Resize()
		{
            gridControl.Resize();
            gridControlUnassigned.Resize();
            teamPlannerControl.Resize();
			teamPlannerViewUnassigned.Resize();
		}

		public AlveTra.GridControl.GridControl GetGridControl()
		{
			return STeamPlanner.gridControl;
		}

		public void DisableEvents()
		{
			// Only the top grid's flag is toggled here; the bottom grid is left unchanged.
			gridControl.DisableEvents = true;
		}

		public void EnableEvents()
		{
			gridControl.DisableEvents = false;
		}

		public override void Populate(bool newItems = true)
		{
			// The model is refreshed first, so the count below reflects the updated task data.
			STeamPlanner.RefreshScreen(newItems, false);
			RefreshUnassignedTasksLabel();
		}

		/// <summary>
		/// Counts tasks from GetAllUnassignedTasks that are IsUnassigned and not milestones. When
		/// the count is zero, the bottom grid, label, chart and split view are hidden, the top
		/// controls move to y 0, and the main divider sits at the full height. For example, with a
		/// height of 600 and 3 tasks, the divider goes to 330, leaving 270 for the bottom pane;
		/// with 0 tasks it goes to 600.
		/// </summary>
		void RefreshUnassignedTasksLabel()
		{
			int unassignedTasksCount = 0;
			if (Document?.mppFile != null)
			{
				foreach (var task in Document.mppFile.GetAllUnassignedTasks())
				{
					if (task.IsUnassigned && !task.Milestone)
					{
						unassignedTasksCount++;
					}
				}

				unassignedTasksLabel.StringValue = AppDelegate.lang.HPVDictionary[LanguageKey.kTeamPlanner_UnassignedTasks].ToString() + " " + unassignedTasksCount.ToString();

				var downSplitViewHidden = gridControlUnassigned.Hidden = unassignedTasksLabel.Hidden = teamPlannerViewUnassigned.Hidden = unassignedTasksCount == 0;
				downSplitView.Hidden = downSplitViewHidden;

				if (unassignedTasksCount == 0)
				{
					gridControl.Frame = new CGRect(gridControl.Frame.X, 0, gridControl.Frame.Width, gridControl.Frame.Height);
					teamPlannerControl.Frame = new CGRect(teamPlannerControl.Frame.X, 0, teamPlannerControl.Frame.Width, teamPlannerControl.Frame.Height);
					mainSplitView.Frame = new CGRect(mainSplitView.Frame.X, 0 , mainSplitView.Frame.Width, mainSplitView.Frame.Height);
				}

				mainSplitView.SetPositionOfDivider(mainSplitView.Frame.Height - (unassignedTasksCount == 0 ? 0 : initialSplitterPosition), 0);

			}
		}


		public override void FillScreen()
		{
			Fill();
		}



		public override void BeforePrint()
		{
			// IsForPrint is static, so it affects every cell in the process until AfterPrint
			// clears it; the two calls must be made in pairs around printing.
			AlveTra.GridControl.TCell.IsForPrint = true;
		}

		public override void AfterPrint()
		{
			AlveTra.GridControl.TCell.IsForPrint = false;
		}

		/// <summary>
		/// For image export, a new grid and chart are sized to the whole content rather than the
		/// window. For example, columns 100 and 150 give a grid width of 250; a unit size of 20
		/// times a Maximum of 50 gives a chart width of 1000; the container is 1250 wide. This
		/// branch reads myDocument.mppFile, so it needs a non-null myDocument.
		/// </summary>
		public override NSView Print(NSPrintInfo printInfo, MyDocument myDocument = null, bool forExportToImage = false)
		{
			if(forExportToImage)
			{
                // The height is the total row height plus the timescale height plus 200.
                int height = STeamPlanner.gridControl.TotalHeightOfTheRows + STeamPlanner.View.Timescale.Height + 200;
                int gridControlWidth = 0;
                foreach (var column in STeamPlanner.gridControl.TColumns)
                {
                    gridControlWidth += column.Width;
                }
                NewGridControl gridControl = new NewGridControl(new CGRect(0, 0, gridControlWidth, height), STeamPlanner, myDocument, true, STeamPlanner.gridControl);
                gridControl.Initialize(STeamPlanner, myDocument, true, null, true, true);

				float size = GanttUnit.GetUnitSize(STeamPlanner.teamPlannerControl.mTimescale, myDocument.mppFile.DatePattern, STeamPlanner.teamPlannerControl.ZoomX) * STeamPlanner.teamPlannerControl.hScrollBar.Maximum;
				NewTeamPlannerControl teamPlannerControl = new NewTeamPlannerControl(new CGRect(0, 0, size, height));
                teamPlannerControl.Initialize(STeamPlanner, myDocument, true);

                NSView containerForGridAndTeamPlannerControl = new NSView(new CGRect(0, 0, gridControlWidth + size, gridControl.Frame.Height));

                // The chart is placed directly to the right of the grid, starting at x equal to
                // the grid's width.
                gridControl.Frame = new CGRect(0, 0, gridControlWidth, height);
                teamPlannerControl.Frame = new CGRect(gridControlWidth, 0, size, height);

                containerForGridAndTeamPlannerControl.AddSubview(gridControl);
                containerForGridAndTeamPlannerControl.AddSubview(teamPlannerControl);
                return containerForGridAndTeamPlannerControl;
			}
			// Otherwise, the model is printed in a print view the size of the paper.
			return new NSPrintView(STeamPlanner, STeamPlanner, printInfo, new CGRect(0, 0, printInfo.PaperSize.Width, printInfo.PaperSize.Height));
		}

		public override void GoToID(object mObject, int mID)
		{
			STeamPlanner.GoToID(mObject, mID);
		}

		#region Outlets

		[Outlet]
		NSSplitView downSplitView { get; set; }

		[Outlet]
		NewGridControl gridControl { get; set; }

		[Outlet]
		NewGridControl gridControlUnassigned { get; set; }

		[Outlet]
		NSSplitView mainSplitView { get; set; }

		[Outlet]
		NewTeamPlannerControl teamPlannerControl { get; set; }

		[Outlet]
		NewTeamPlannerView teamPlannerViewUnassigned { get; set; }

		[Outlet]
		NSTextField unassignedTasksLabel { get; set; }

		[Outlet]
		NSSplitView upSplitView { get; set; }

		/// <summary>
		/// Each outlet's managed wrapper is disposed and set to null, so that later null checks
		/// treat it as released.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (downSplitView != null)
			{
				downSplitView.Dispose();
				downSplitView = null;
			}

			if (gridControl != null)
			{
				gridControl.Dispose();
				gridControl = null;
			}

			if (gridControlUnassigned != null)
			{
				gridControlUnassigned.Dispose();
				gridControlUnassigned = null;
			}

			if (mainSplitView != null)
			{
				mainSplitView.Dispose();
				mainSplitView = null;
			}

			if (teamPlannerControl != null)
			{
				teamPlannerControl.Dispose();
				teamPlannerControl = null;
			}

			if (teamPlannerViewUnassigned != null)
			{
				teamPlannerViewUnassigned.Dispose();
				teamPlannerViewUnassigned = null;
			}

			if (upSplitView != null)
			{
				upSplitView.Dispose();
				upSplitView = null;
			}

			if (unassignedTasksLabel != null)
			{
				unassignedTasksLabel.Dispose();
				unassignedTasksLabel = null;
			}
		}

		#endregion
    }

    /// <summary>
    /// Keeps the left panes of the top and bottom split views the same width. Reads index 0 and 1
    /// of each, so each split view needs at least two subviews.
    /// </summary>
    public class MyNSSplitViewDelegate : NSSplitViewDelegate
    {
        private NSSplitView downSplitView;
        private NSSplitView upSplitView;

        public Action AfterDidResizeSubviews;

        public MyNSSplitViewDelegate(NSSplitView upSplitView, NSSplitView downSplitView)
        {
            this.upSplitView = upSplitView;
            this.downSplitView = downSplitView;
        }

        public override void DidResizeSubviews(NSNotification notification)
        {
            var splitView = (NSSplitView)notification.Object;

            NSView topLeftView = upSplitView.Subviews[0];
            NSView topRightView = upSplitView.Subviews[1];
            NSView bottomLeftView = downSplitView.Subviews[0];
            NSView bottomRightView = downSplitView.Subviews[1];

            // A gap of at least one point moves the other view's divider to match the view that
            // sent the notification. For example, dragging the top to 300 while the bottom is at
            // 270 sets the bottom to 300; that move notifies again, finds a gap of 0 and stops,
            // which prevents the two views from updating each other in a loop.
            if (Math.Abs(bottomLeftView.Frame.Size.Width - topLeftView.Frame.Size.Width) >= 1)
            {
                if (splitView == upSplitView)
                {
                    downSplitView.SetPositionOfDivider(topLeftView.Frame.Size.Width, 0);
                }
                else
                {
                    upSplitView.SetPositionOfDivider(bottomLeftView.Frame.Size.Width, 0);
                }
            }

            // The callback runs on every notification, whether or not a divider was mirrored.
            AfterDidResizeSubviews?.Invoke();
        }
    }

	/// <summary>
	/// Only forwards the main split view's resize notification to its callback.
	/// </summary>
	public class MainSplitViewDelegate : NSSplitViewDelegate
	{
		public Action AfterDidResizeSubviews;
		public override void DidResizeSubviews(NSNotification notification)
		{
			AfterDidResizeSubviews?.Invoke();
		}
	}
}
