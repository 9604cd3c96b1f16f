/*
 * Shows resources in a read-only grid next to a usage chart and keeps the two scrolled together.
 * AwakeFromNib registers BoundsDidChangeNotification for the clip views of both scroll views, so
 * scrolling either side copies its vertical position to the other. Populate builds one
 * UsageScreenViewModelPackage from the document's mpp file through usageScreenViewModel and passes
 * its grid part and chart part to the two outlets, so the outlets must be connected before
 * FillScreen or Populate runs. Print builds separate copies of both views and places them side by
 * side in a new view.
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
	[Register ("ResourceUsageScreen")]
	public class ResourceUsageScreen : AbstractPVScreen {
		/// <summary>
		/// Populate points this at the grid's current view model and the chart's current view model
		/// before it generates each package.
		/// </summary>
		public UsageScreenViewModel usageScreenViewModel = new UsageScreenViewModel ();

		public ResourceUsageScreen (NativeHandle handle) : base (handle) {
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public ResourceUsageScreen (NSCoder coder) : base (coder) {
			Initialize ();
		}


		/// <summary>
		/// Both constructors call this, so the localized view name and the functionality id are set
		/// however the screen is created.
		/// </summary>
		private void Initialize () {
			viewName = AppDelegate.lang.HPVDictionary ["kView_Resource_Usage"].ToString ();

			screenFunc = MppPlusUtils.ToggleableFunctionalities.resourceUsageScreen;
		}

		public override void FillScreen () {
			Populate ();
		}

		public override void AwakeFromNib () {
			base.AwakeFromNib ();

			// Gives the outlet to the base class's gridView member, so code in the base class
			// works on the same grid.
			base.gridView = this.gridView;
			// The usage layout is read-only. Cells can't be edited and rows can't be appended.
			gridView.CanEdit = false;
			gridView.canAppend = false;

			//add a notification so usageView scrolls with gridView
			gridView.EnclosingScrollView.ContentView.PostsBoundsChangedNotifications = true;
			// One handler serves both clip views and tells them apart by the notification's
			// Object.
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
		/// Only the vertical position is copied, and each view keeps its own horizontal position.
		/// For example, if the grid scrolls to Y 120 while the chart sits at X 300, Y 80, the chart
		/// is scrolled to (300, 120).
		/// </summary>
		public void BoundsDidChangeNotification (NSNotification o) {

			if (o.Object == gridView.EnclosingScrollView.ContentView)           //User is scrolling the gridView
                    {
				CGRect p = new CGRect (new CGPoint (usageView.EnclosingScrollView.ContentView.Bounds.Left, gridView.EnclosingScrollView.ContentView.Bounds.Top),
					usageView.EnclosingScrollView.ContentView.Bounds.Size);
				// Scrolling usageView raises its own bounds notification, which runs the else
				// branch. That branch finds the grid already at the new Y and returns, so the
				// exchange ends after one round.
				if (p == usageView.EnclosingScrollView.ContentView.Bounds) return; //prevent looping
				usageView.ScrollPoint (p.Location);
			} else {
				//User is scrolling the usageView
				var p = new CGRect (new CGPoint (gridView.EnclosingScrollView.ContentView.Bounds.Left, usageView.EnclosingScrollView.ContentView.Bounds.Top), gridView.EnclosingScrollView.ContentView.Bounds.Size);
				// The rectangle uses the grid's own X and size, so only a difference in Y gets
				// past this check.
				if (gridView.EnclosingScrollView.ContentView.Bounds == p) return;  //prevent looping
				gridView.ScrollPoint (p.Location);


			}
		}

		/// <summary>
		/// The view models are attached first, because the combined package is generated from them.
		/// The grid is filled before the chart so that the chart can take the grid's row height.
		/// </summary>
		public override void Populate (bool newItems = true) {
			try {
				usageScreenViewModel.gridViewModel = gridView.gridViewModel;
				usageScreenViewModel.usageChartModel = usageView.usageViewModel;
				UsageScreenViewModelPackage p = usageScreenViewModel.GenerateViewModelPackage (this.Document.mppFile) as UsageScreenViewModelPackage;
				// The third argument is 15 points per timescale tier. Two tiers give 30, the same
				// fixed value that TaskSheetScreen passes.
				gridView.Populate (this.Document.mppFile, p.gridViewModelPackage, p.usageChartViewModelPackage.timescalePackage.tiers * 15);

				// Each chart row takes the grid's row height, so it lines up with its grid row.
				usageView.RowHeight = gridView.RowHeight;
				usageView.Populate (this.Document.mppFile, p.usageChartViewModelPackage);

                (usageView.HeaderView.Subviews[0] as TimescaleView).Activated += (object sender, EventArgs e) =>
                {
                    ((TimescalePopover)Document.timescalePopover.ContentViewController.View).RefreshButtonStates();
                    ((TimescalePopover)Document.timescalePopover.ContentViewController.View).width = (int)usageView.EnclosingScrollView.Frame.Width;
                    // Refreshes the document's timescale popover, gives it the width of the
                    // chart's scroll view, and anchors it to the chart header.
                    Document.timescalePopover.Show(usageView.HeaderView.Bounds, usageView.HeaderView, NSRectEdge.MaxYEdge);
                };
    

                // This line runs only when every step above succeeded. Any exception leaves
                // isDirty unchanged.
                this.isDirty = false;
			} catch (Exception e) {
				// On any exception the stack trace is logged and the message is shown as a 600 by
				// 300 sheet on this window. The document that owns this window is then closed.
				Console.WriteLine (e.StackTrace);
				NSAlert alert = new NSAlert () { MessageText = "Error: " + e.Message };
				alert.Window.SetContentSize (new CGSize (600, 300));
				alert.RunSheetModal (this.Window);
				NSDocumentController.SharedDocumentController.DocumentForWindow (this.Window).Close ();
			}
		}



		/// <summary>
		/// Lists the ribbon buttons this screen enables. Each read builds a new list.
		/// </summary>
		public override List<RibbonButtonEnum> EnableButtons {
			get {
				return new List<RibbonButtonEnum>()
				{
                    RibbonButtonEnum.InsertResource,
                    RibbonButtonEnum.Sort,
                    RibbonButtonEnum.Filter,
                    RibbonButtonEnum.Tables,
                    RibbonButtonEnum.Timescale,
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
			// With no window, the myDocument argument supplies the document. Otherwise the
			// screen's own Document is used and the argument is ignored.
			MyDocument theDoc = this.Window == null ? myDocument : this.Document;

			NSScrollView copyGridFrame = AppDelegate.CopyGridForPrint (gridView, theDoc);
			// When the grid copy is null, the whole printout is null.
			if (copyGridFrame == null) return null;

			UsageChartView copyUsageChartView = new UsageChartView ();
			copyUsageChartView.BackgroundColor = NSColor.Clear;
			copyUsageChartView.RowHeight = usageView.RowHeight;
			copyUsageChartView.IntercellSpacing = usageView.IntercellSpacing;
			NSScrollView copyUsageChartViewFrame = new NSScrollView () { BackgroundColor = NSColor.White };
			copyUsageChartViewFrame.DocumentView = copyUsageChartView;

			// The row count has to be set before GenerateViewModelPackage, so that the copied
			// chart builds as many rows as the copied grid shows.
			copyUsageChartView.usageViewModel.leftGridItems = (copyGridFrame.DocumentView as GridView).gridViewModel.visibleRows;    //We need to transfer the rowcount

			UsageChartViewModelPackage p = copyUsageChartView.usageViewModel.GenerateViewModelPackage (theDoc.mppFile) as UsageChartViewModelPackage;
			copyUsageChartView.Populate (theDoc.mppFile, p);

			// For example, a 400 wide, 600 high grid copy and a 900 wide chart put the chart frame
			// at (400, 0) with size 900 by 600, and the result below becomes 1300 by 600.
			copyUsageChartViewFrame.Frame = new CGRect (copyGridFrame.Frame.Width, 0, copyUsageChartView.Frame.Width, copyGridFrame.Frame.Height); //We need to take into account that this will actually be appended to the right of the gridview for printing
			// Sets the grid copy's header to the chart's timescale header height, so the first
			// rows of both halves line up on paper.
			MacUtils.SetHeaderHeight (copyGridFrame.DocumentView as GridView, copyUsageChartView.HeaderView.Frame.Height);
			NSView result = new NSView (new CGRect (0, 0, copyUsageChartViewFrame.Frame.Width + copyGridFrame.Frame.Width, copyGridFrame.Frame.Height));
			
			result.AddSubview(copyGridFrame);
			result.AddSubview(copyUsageChartViewFrame);

			return result;
		}

		/// <summary>
		/// Compares the resource ID held in the first cell of each row. Rows whose first cell holds
		/// another kind of item are skipped. A matching row is scrolled into view and made the only
		/// selected row.
		/// </summary>
		public override void GoToID (object mObject, int mID)
		{
			var gridContent = gridView.gridContent;
			if (gridContent.Count > 0)
			{
				for (int i = 0; i < gridContent.Count; i++)
				{
					var row = gridContent[i];
					if (row[0].mppItem is Resource && (row[0].mppItem as Resource).ID == mID)
					{
						gridView.ScrollRowToVisible (i);
                        gridView.selectionMatrix.SetAll(false);
                        gridView.selectionMatrix.SetRow(i, true);
                        gridView.NeedsDisplay = true;
					}
				}
			}

		}

		/// <summary>
		/// Converts the date to a horizontal chart offset using the active view's timescale. It
		/// then scrolls so that the date sits 15 points in from the left edge, keeping the vertical
		/// position. For example, offset 615 scrolls to X 600.
		/// </summary>
		public override void GoToDate(DateTime date)
		{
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
