/*
 * Pairs a task grid with a Gantt chart, keeps their vertical scroll positions in step, and fills
 * both from one GanttChartScreenViewModelPackage. AwakeFromNib subscribes to bounds changes of
 * both clip views, and BoundsDidChangeNotification copies the vertical offset of whichever view
 * moved onto the other. Populate links the grid and chart view models into ganttScreenModel,
 * builds _package from the document's file, then fills the chart and the grid. On its first
 * successful run, Populate also scrolls the chart to the status date. Print and the navigation
 * methods reuse the same model and the two outlets.
 */
using System;
using System.Collections.Generic;

using CoreGraphics;
using Foundation;
using AppKit;
using Velvario.CommonAppLogic;
using ValdeTra.Mpp;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
    /// <summary>
    /// Gantt Screen.
    /// </summary>
    [Register("GanttChartScreen")]
	public class GanttChartScreen : AbstractPVScreen
	{
        public GanttChartScreen (NativeHandle handle) : base (handle)
		{
            Initialize();
        }

        [Export ("initWithCoder:")]
        public GanttChartScreen (NSCoder coder) : base (coder)
		{
            Initialize();
		}

		protected virtual void Initialize()
        {
            viewName = AppDelegate.lang.HPVDictionary["kView_Gantt_Chart"].ToString();
            screenFunc = MppPlusUtils.ToggleableFunctionalities.ganttChartScreen;
        }

        public override void FillScreen()
        {
            Populate();
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            base.gridView = gridView;

            //Start gridView gantt chart scroll view synchronization
            gridView.EnclosingScrollView.ContentView.PostsBoundsChangedNotifications = true;
            NSNotificationCenter.DefaultCenter.AddObserver(NSView.BoundsChangedNotification, BoundsDidChangeNotification, gridView.EnclosingScrollView.ContentView);

            ganttChartView.EnclosingScrollView.ContentView.PostsBoundsChangedNotifications = true;
            NSNotificationCenter.DefaultCenter.AddObserver(NSView.BoundsChangedNotification, BoundsDidChangeNotification, ganttChartView.EnclosingScrollView.ContentView);
            //End gridView gantt chart scroll view synchronization
        }

        //Handles bounds changed event for both gridView and ganttChartView.  Needed two observers because MyScrollView caused the notification to not be sent messages to a single observer
        public void BoundsDidChangeNotification(NSNotification o)
        {
            // gridSV holds the chart's scroll view and chartSV the grid's. Each branch keeps the
            // target's own horizontal position and size, and copies only the source's vertical
            // offset.
            NSScrollView gridSV = ganttChartView.EnclosingScrollView;
            NSScrollView chartSV = gridView.EnclosingScrollView;

            if (o.Object == gridView.EnclosingScrollView.ContentView)
            {

                CGRect newBounds = new CGRect(new CGPoint(gridSV.ContentView.Bounds.Left, chartSV.ContentView.Bounds.Top), gridSV.ContentView.Bounds.Size);
                // Scrolling the target posts its own notification. When the bounds already match,
                // this return stops the two views from bouncing updates back and forth. For
                // example, the grid moving to y 120 while the chart sits at (300, 80) scrolls the
                // chart to (300, 120), and the chart's echo then finds the grid already at 120.
                if (newBounds == gridSV.ContentView.Bounds)
                    return;
                gridSV.ContentView.ScrollToPoint(newBounds.Location);
                // ReflectScrolledClipView updates the scroll bars after the clip view has been
                // moved directly.
                gridSV.ReflectScrolledClipView(gridSV.ContentView);
            }
            else
            {

                CGRect newBounds = new CGRect(new CGPoint(chartSV.ContentView.Bounds.Left, gridSV.ContentView.Bounds.Top), chartSV.ContentView.Bounds.Size);
                if (gridView.EnclosingScrollView.ContentView.Bounds == newBounds)
                    return;
                chartSV.ContentView.ScrollToPoint(newBounds.Location);
                chartSV.ReflectScrolledClipView(chartSV.ContentView);
            }
        }

        

        Velvario.CommonAppLogic.GanttChartScreenViewModelPackage _package;
        public override void Populate(bool newItems = true)
        {
            try
            {
                ganttScreenModel.gridViewModel = gridView.gridViewModel;
                ganttScreenModel.ganttViewModel = ganttChartView.ganttChartViewModel;
                ganttScreenModel.ganttViewModel.minWidth = (int)(ganttChartView.Bounds.Width); //important- set a potential empty chart's width to match that of the gridview
                ganttScreenModel.OnlyOneBar = false;
                
                // The package carries both the grid data and the chart data. When the grid has a
                // first row, that row's first cell height becomes the chart's row height, so the
                // two views line up row for row.
                _package = ganttScreenModel.GenerateViewModelPackage(Document.mppFile) as GanttChartScreenViewModelPackage;

                //row height gridview now has row heights set since they can change for text wrapping
                if (_package.gridViewPackage.grid.Count > 0)
                    ganttChartView.RowHeight = (float)_package.gridViewPackage.grid[0][0].height;

                // The chart gets as many rows as the grid shows, its visible items plus its
                // trailing empty rows. The grid gets the chart header's height so both headers
                // match.
                ganttChartView.Populate(Document.mppFile, _package.ganttViewpackage, this, _package.gridViewPackage.visibleItems.Count + gridView.trailingEmptyRowsCount);
                gridView.Populate(Document.mppFile, _package.gridViewPackage, (int)ganttChartView.HeaderView.Frame.Height);

                ((ganttChartView.HeaderView.Subviews[0] as TimescaleView)).Activated += (object sender, EventArgs e) =>
                {
                    ((Document.timescalePopover.ContentViewController.View as TimescalePopover)).width = (int)(ganttChartView.EnclosingScrollView).Frame.Width;
                    (Document.timescalePopover.ContentViewController.View as TimescalePopover).RefreshButtonStates();
                    // Opens the shared timescale popover at the chart header, after the handler
                    // has set the popover to the chart's visible width and refreshed its buttons.
                    Document.timescalePopover.Show(ganttChartView.HeaderView.Bounds, ganttChartView.HeaderView, NSRectEdge.MaxYEdge);
                };
                // Cleared only when population succeeds.
                isDirty = false;
            }
            catch (Exception ee)
            {
                // Any failure while building or filling the views logs the stack trace and shows
                // the message in a sheet on this window. It then closes the document and returns
                // before the first-populate scroll.
                Console.WriteLine(ee.StackTrace);
                var customAlert = new NSAlert();
                customAlert.MessageText = "Error: " + ee.Message;
                customAlert.Window.SetContentSize(new CGSize(600, 300));

                customAlert.RunSheetModal(Window);
                NSDocumentController.SharedDocumentController.DocumentForWindow(Window).Close();
                return;
            }

            // The initial scroll runs once, on the first Populate that succeeds.
            if (firstPopulate)
            {
                firstPopulate = false;

                // The scroll is skipped only when the status date equals the finish date and the
                // finish date lies before the current date. In every other case the chart moves so
                // the status date sits 10 points from its left edge, keeping the vertical
                // position.
                if (DateTime.Compare(Document.mppFile.ProjectHeader.DateStatus.Date, Document.mppFile.ProjectHeader.FinishDate.Date) != 0 ||
                    DateTime.Compare(Document.mppFile.ProjectHeader.FinishDate.Date, Document.mppFile.ProjectHeader.CurrentDate.Date) >= 0)
                {
                    //pop up view and scroll
                    float offset = TimescaleViewModel.getOffsetForDate(Document.mppFile.ProjectHeader.DateStatus, Document.mppFile, Document.mppFile.ActiveViewData.Timescale);
                    ganttChartView.ScrollPoint(new CoreGraphics.CGPoint(offset - 10, ganttChartView.EnclosingScrollView.ContentView.Bounds.Location.Y));
                }
            }





            return;
        }

        public void ScrollGanttChartViewTo(CGPoint point)
        {
            ganttChartView.ScrollPoint(point);
        }


        /// <summary>
        /// One model serves both Populate and Print, so a Print call also replaces _package.
        /// </summary>
        GanttChartScreenViewModel ganttScreenModel = new GanttChartScreenViewModel();
        private bool firstPopulate = true;

        public override System.Collections.Generic.List<RibbonButtonEnum> EnableButtons
        {
            get
            {
                return new System.Collections.Generic.List<RibbonButtonEnum> {
                    RibbonButtonEnum.InsertTask, RibbonButtonEnum.InsertMilestone, RibbonButtonEnum.InsertSummary, RibbonButtonEnum.Sort, RibbonButtonEnum.Filter, RibbonButtonEnum.Outline,
                    RibbonButtonEnum.Tables, RibbonButtonEnum.InsertColumn, RibbonButtonEnum.Timescale, RibbonButtonEnum.TextStyles, RibbonButtonEnum.CriticalPath, RibbonButtonEnum.BarStyles, RibbonButtonEnum.AutoFilter, 
                    RibbonButtonEnum.LevelAll, RibbonButtonEnum.LevelResources, RibbonButtonEnum.ClearLevelling, RibbonButtonEnum.Fill };
            }
        }

        [Outlet]
        public GanttChartView ganttChartView { get; private set; }
        [Outlet]
        public GridView gridView { get; private set; }

        public override NSView Print(NSPrintInfo printInfo, MyDocument myDocument = null, bool forExportToImage = false)
        {
            // Without a window, the passed document is printed in place of this screen's Document.
            MyDocument doc = Window == null ? myDocument : Document;

            //Copy gridView
            NSScrollView copyOfGridView = AppDelegate.CopyGridForPrint(gridView, doc);
            // No grid copy means there is nothing to print.
            if (copyOfGridView == null)
                return null;

            //Populate and resize new Gantt Chart
            GanttChartView newChartView = new GanttChartView()
            {
                BackgroundColor = NSColor.Clear,
                IntercellSpacing = ganttChartView.IntercellSpacing,
                RowHeight = ganttChartView.RowHeight
            };
            // The fresh chart above copies the on-screen row height and cell spacing so its rows
            // match the copied grid. It sits in its own white scroll view.
            NSScrollView chartScrollView = new NSScrollView()
            {
                BackgroundColor = NSColor.White
            };

            chartScrollView.DocumentView = newChartView;

            _package = ganttScreenModel.GenerateViewModelPackage(doc.mppFile) as GanttChartScreenViewModelPackage;
            // Passes a row count of -1, where Populate passes the grid-derived count.
            newChartView.Populate(doc.mppFile, _package.ganttViewpackage, this, -1);
            
            // The chart is placed right of the grid, at x equal to the grid's width, and takes the
            // grid's height. The grid copy's header is then set to the chart header's height.
            chartScrollView.Frame = new CGRect(copyOfGridView.Frame.Width, 0,
                                            newChartView.Frame.Width, copyOfGridView.Frame.Height);

            MacUtils.SetHeaderHeight(copyOfGridView.DocumentView as GridView, newChartView.HeaderView.Frame.Height);

            // The returned view is exactly as wide as both parts together.
            NSView printView = new NSView(new CGRect(0, 0, chartScrollView.Frame.Width + copyOfGridView.Frame.Width, copyOfGridView.Frame.Height));
            printView.AddSubview(copyOfGridView);
            printView.AddSubview(chartScrollView);

            return printView;
        }

        public override void ScrollToTask()
        {
            // Uses the first selected cell. Its row must exist in gridContent and its item must be
            // a Task, whose start date sets a horizontal scroll 10 points before that date.
            if(gridView.selectionMatrix.GetSelectedCells().Count > 0)
            {
                int y = gridView.selectionMatrix.GetSelectedCells()[0].row; //don't scroll to y
                int x = gridView.selectionMatrix.GetSelectedCells()[0].col; //don't scroll to x
                if (gridView.gridContent.Count > 0 && y <= gridView.gridContent.Count - 1)
                {
                    float scrollTo = TimescaleViewModel.getOffsetForDate((gridView.gridContent[y][x].mppItem as Task).Start, Document.mppFile, Document.mppFile.ActiveViewData.Timescale);
                    ganttChartView.ScrollPoint(new CoreGraphics.CGPoint(scrollTo - 10, ganttChartView.EnclosingScrollView.ContentView.Bounds.Location.Y));
                }
            }
        }

        public override void GoToID(object mObject, int mID)
        {
            // Every row whose first cell holds a task with this visible ID is scrolled to and made
            // the only selected row, so with repeated IDs the last match wins.
            List<List<GridViewModelPackage.GridCellViewModelPackage>> grid = gridView.gridContent;
            if(grid.Count > 0)
            {
                for (int i = 0; i < grid.Count; i++)
                {
                    if ((grid[i][0].mppItem as Task).VisibleID == mID)
                    {
                        gridView.ScrollRowToVisible(i);
                        gridView.selectionMatrix.SetAll(false);
                        gridView.selectionMatrix.SetRow(i, true);
                        gridView.NeedsDisplay = true;
                    }
                }
            }
        }

        public override void GoToDate(DateTime date)
        {
            // Only the horizontal position changes; the date lands 10 points from the chart's left
            // edge.
            float xOffset = TimescaleViewModel.getOffsetForDate(date, Document.mppFile, Document.mppFile.ActiveViewData.Timescale);
            ganttChartView.ScrollPoint(new CGPoint(xOffset - 10, ganttChartView.EnclosingScrollView.ContentView.Bounds.Location.Y));
        }

        /// <summary>
        /// Disposes each outlet that is still set and clears it.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (ganttChartView != null)
            {
                ganttChartView.Dispose();
                ganttChartView = null;
            }

            if (gridView != null)
            {
                gridView.Dispose();
                gridView = null;
            }
        }
    }
}
