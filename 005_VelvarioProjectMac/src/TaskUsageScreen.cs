/*
 * Shows tasks in a read-only grid next to a usage chart and keeps both at the same vertical scroll
 * position. AwakeFromNib registers one handler for the clip views of both scroll views, and that
 * handler copies Y from whichever view moved to the other. Populate generates a single
 * UsageScreenViewModelPackage through usageScreenViewModel, after attaching the two outlets' view
 * models to it, and splits it between the grid and the chart. ScrollToTask and GoToDate move only
 * the chart horizontally, and Print places copies of both views side by side.
 */
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using Velvario.CommonAppLogic;
using ValdeTra.Mpp;
using ObjCRuntime;
using AppKit;

namespace Velvario.ProjectMac {
	[Register ("TaskUsageScreen")]
	public class TaskUsageScreen : AbstractPVScreen {
		/// <summary>
		/// Populate links this to the grid's and the chart's current view models before it
		/// generates every package.
		/// </summary>
		public UsageScreenViewModel usageScreenViewModel = new UsageScreenViewModel ();

		public TaskUsageScreen (NativeHandle handle) : base (handle) {
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public TaskUsageScreen (NSCoder coder) : base (coder) {
			Initialize ();
		}


		/// <summary>
		/// Both constructors run this to set the localized view name and the functionality id.
		/// </summary>
		private void Initialize () {
			viewName = AppDelegate.lang.HPVDictionary ["kView_Task_Usage"].ToString ();

			screenFunc = MppPlusUtils.ToggleableFunctionalities.taskUsageScreen;
		}

		public override void FillScreen () {
            Populate();
        }

		public override void AwakeFromNib () {
			base.AwakeFromNib ();

			// Gives the outlet to the base class's gridView member, so code in the base class
			// works on the same grid.
			base.gridView = this.gridView;
			// The grid in this layout can't be edited or appended to.
			gridView.CanEdit = false;
			gridView.canAppend = false;

			//add a notification so usageView scrolls with gridView
			gridView.EnclosingScrollView.ContentView.PostsBoundsChangedNotifications = true;
			// One handler is registered for both clip views and picks its branch by the
			// notification's Object.
			NSNotificationCenter.DefaultCenter.AddObserver (NSView.BoundsChangedNotification, this.BoundsDidChangeNotification, gridView.EnclosingScrollView.ContentView);
			usageView.EnclosingScrollView.ContentView.PostsBoundsChangedNotifications = true;
			NSNotificationCenter.DefaultCenter.AddObserver (NSView.BoundsChangedNotification, this.BoundsDidChangeNotification, usageView.EnclosingScrollView.ContentView);
		}

#pragma warning disable RECS0023

		/// <summary>
		/// Gives read-only access to the chart outlet, which is otherwise private.
		/// </summary>
		public UsageChartView UsageChartView {
			get {
				return this.usageView;
			}
		}
#pragma warning restore RECS0023

		/// <summary>
		/// Keeps each view's own X and copies only Y across. For example, if the chart scrolls to Y
		/// 200 while the grid sits at X 50, the grid is moved to (50, 200).
		/// </summary>
		public void BoundsDidChangeNotification (NSNotification o) {

			if (o.Object == gridView.EnclosingScrollView.ContentView)           //User is scrolling the gridView
                    {
				CGRect p = new CGRect (new CGPoint (usageView.EnclosingScrollView.ContentView.Bounds.Left, gridView.EnclosingScrollView.ContentView.Bounds.Top),
					usageView.EnclosingScrollView.ContentView.Bounds.Size);
				// The move below raises the chart's own notification. The else branch then sees
				// the grid already at that Y and returns, so the views stop echoing each other.
				if (p == usageView.EnclosingScrollView.ContentView.Bounds) return; //prevent looping
				usageView.ScrollPoint (p.Location);
			} else {
				//User is scrolling the usageView
				var p = new CGRect (new CGPoint (gridView.EnclosingScrollView.ContentView.Bounds.Left, usageView.EnclosingScrollView.ContentView.Bounds.Top), gridView.EnclosingScrollView.ContentView.Bounds.Size);
				if (gridView.EnclosingScrollView.ContentView.Bounds == p) return;  //prevent looping
				gridView.ScrollPoint (p.Location);


			}
		}

		/// <summary>
		/// The grid is filled first so that its row height can be copied to the chart, which keeps
		/// the rows of both views aligned.
		/// </summary>
		public override void Populate (bool newItems = true) {
			try {
				usageScreenViewModel.gridViewModel = gridView.gridViewModel;
				usageScreenViewModel.usageChartModel = usageView.usageViewModel;
				UsageScreenViewModelPackage p = usageScreenViewModel.GenerateViewModelPackage (this.Document.mppFile) as UsageScreenViewModelPackage;
				// The third argument grows by 15 points per timescale tier. For example, three
				// tiers give 45.
				gridView.Populate (this.Document.mppFile, p.gridViewModelPackage, p.usageChartViewModelPackage.timescalePackage.tiers * 15);

				usageView.RowHeight = gridView.RowHeight;
                usageView.Populate (this.Document.mppFile, p.usageChartViewModelPackage);

                (usageView.HeaderView.Subviews[0] as TimescaleView).Activated += (object sender, EventArgs e) =>
                {
                    ((TimescalePopover)Document.timescalePopover.ContentViewController.View).RefreshButtonStates();
                    ((TimescalePopover)Document.timescalePopover.ContentViewController.View).width = (int)usageView.EnclosingScrollView.Frame.Width;
                    // Refreshes the popover's buttons, gives it the width of the chart's scroll
                    // view, and opens it anchored to the chart header.
                    Document.timescalePopover.Show(usageView.HeaderView.Bounds, usageView.HeaderView, NSRectEdge.MaxYEdge);
                };


                // This line runs only when nothing above threw an exception.
                this.isDirty = false;
			} catch (Exception e) {
				// On any exception the stack trace is logged and shown in a 600 by 300 sheet, and
				// then the document that owns this window is closed.
				Console.WriteLine (e.StackTrace);
				NSAlert alert = new NSAlert () { MessageText = "Error: " + e.Message };
				alert.Window.SetContentSize (new CGSize (600, 300));
				alert.RunSheetModal (this.Window);
				NSDocumentController.SharedDocumentController.DocumentForWindow (this.Window).Close ();
			}
		}



		/// <summary>
		/// Lists the ribbon buttons this screen enables, as a new list on each read.
		/// </summary>
		public override List<RibbonButtonEnum> EnableButtons {
			get {
				return new List<RibbonButtonEnum>()
				{
                    RibbonButtonEnum.InsertTask,
                    RibbonButtonEnum.InsertMilestone,
                    RibbonButtonEnum.InsertSummary,
					RibbonButtonEnum.Sort, 
					RibbonButtonEnum.Filter,
					RibbonButtonEnum.Outline,
					RibbonButtonEnum.Timescale,
					RibbonButtonEnum.Tables,
					RibbonButtonEnum.InsertColumn,
                    RibbonButtonEnum.Timescale,
				RibbonButtonEnum.AutoFilter,
				RibbonButtonEnum.LevelAll,
					RibbonButtonEnum.LevelResources,
					RibbonButtonEnum.ClearLevelling,
				};
			}
		}

		public override NSView Print (NSPrintInfo printInfo, MyDocument myDocument = null, bool forExportToImage = false) {
			// When the screen has no window, the passed myDocument is used. Otherwise the screen's
			// Document is used.
			MyDocument theDoc = this.Window == null ? myDocument : this.Document;

			NSScrollView copyGridFrame = AppDelegate.CopyGridForPrint (gridView, theDoc);
			// If the grid can't be copied, nothing is printed.
			if (copyGridFrame == null) return null;

			UsageChartView copyUsageChartView = new UsageChartView ();
			copyUsageChartView.BackgroundColor = NSColor.Clear;
			copyUsageChartView.RowHeight = usageView.RowHeight;
			copyUsageChartView.IntercellSpacing = usageView.IntercellSpacing;
			NSScrollView copyUsageChartViewFrame = new NSScrollView () { BackgroundColor = NSColor.White };
			copyUsageChartViewFrame.DocumentView = copyUsageChartView;

			// This has to happen before the package is generated, so that the copied chart has one
			// row per visible row of the copied grid.
			copyUsageChartView.usageViewModel.leftGridItems = (copyGridFrame.DocumentView as GridView).gridViewModel.visibleRows;    //We need to transfer the rowcount

            UsageChartViewModelPackage p = copyUsageChartView.usageViewModel.GenerateViewModelPackage (theDoc.mppFile) as UsageChartViewModelPackage;
			copyUsageChartView.Populate (theDoc.mppFile, p);

			// For example, with a grid copy 500 wide and 700 high and a chart 800 wide, the chart
			// goes to (500, 0) at 800 by 700 and the result is 1300 by 700.
			copyUsageChartViewFrame.Frame = new CGRect (copyGridFrame.Frame.Width, 0, copyUsageChartView.Frame.Width, copyGridFrame.Frame.Height); //We need to take into account that this will actually be appended to the right of the gridview for printing
			// Matches the grid's header height to the chart's timescale header so that the rows
			// line up across both halves.
			MacUtils.SetHeaderHeight (copyGridFrame.DocumentView as GridView, copyUsageChartView.HeaderView.Frame.Height);
			NSView result = new NSView (new CGRect (0, 0, copyUsageChartViewFrame.Frame.Width + copyGridFrame.Frame.Width, copyGridFrame.Frame.Height));
			
			result.AddSubview(copyGridFrame);
			result.AddSubview(copyUsageChartViewFrame);

			return result;
		}

		/// <summary>
		/// Only the first selected cell is used. The row index must fall inside gridContent,
		/// otherwise nothing happens.
		/// </summary>
		public override void ScrollToTask()
		{
			if (gridView.selectionMatrix.GetSelectedCells().Count > 0)
			{
				int row = gridView.selectionMatrix.GetSelectedCells()[0].row;
				int col = gridView.selectionMatrix.GetSelectedCells()[0].col;
				if (gridView.gridContent.Count > 0 && row <= gridView.gridContent.Count - 1)
				{
					var gridCellModel = gridView.gridContent[row][col];
					if (gridCellModel.mppItem is Task)
					{
						// The cast to DateTime needs the task to have a Start value. The chart is
						// scrolled so that the start sits 35 points in from the left edge, and the
						// Y position is kept. For example, offset 235 scrolls to X 200.
						float offset = TimescaleViewModel.getOffsetForDate((DateTime)(gridCellModel.mppItem as Task).Start, this.Document.mppFile, this.Document.mppFile.ActiveViewData.Timescale);
						usageView.ScrollPoint(new CGPoint(offset - 35, usageView.EnclosingScrollView.ContentView.Bounds.Location.Y));
					}
				}
			}
		}

		public override void GoToID (object mObject, int mID)
		{
			var gridContent = gridView.gridContent;
			if (gridContent.Count > 0)
			{
				for (int i = 0; i < gridContent.Count; i++)
				{
					var row = gridContent[i];
					// Matches on the VisibleID of the task in each row's first cell and skips rows
					// whose first cell holds another kind of item. A match is scrolled into view
					// and becomes the only selected row.
					if (row[0].mppItem is Task && (row[0].mppItem as Task).VisibleID == mID)
					{
						gridView.ScrollRowToVisible (i);
                        gridView.selectionMatrix.SetAll(false);
                        gridView.selectionMatrix.SetRow(i, true);
                        gridView.NeedsDisplay = true;
					}
				}
			}

		}

		public override void GoToDate(DateTime date)
		{
			// Puts the date 15 points in from the chart's left edge and keeps the vertical
			// position. For example, offset 415 scrolls to X 400.
			float offset = TimescaleViewModel.getOffsetForDate(date, this.Document.mppFile, this.Document.mppFile.ActiveViewData.Timescale);          
			usageView.ScrollPoint(new CGPoint(offset - 15, usageView.EnclosingScrollView.ContentView.Bounds.Location.Y));
		}

		[Outlet]
		GridView gridView { get; set; }

		[Outlet]
		UsageChartView usageView { get; set; }

		/// <summary>
		/// Disposes each connected outlet and clears its reference. Null outlets are skipped, so a
		/// second call does nothing.
		/// </summary>
		void ReleaseDesignerOutlets () {
			if (gridView != null) {
				gridView.Dispose ();
				gridView = null;
			}
			if (usageView != null) {
				usageView.Dispose ();
				usageView = null;
			}
		}
	}
}
