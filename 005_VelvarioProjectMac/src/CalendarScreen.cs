/*
 * Shows the project's tasks as a calendar of week rows, with arrow buttons that step one week at a
 * time and a label naming the month of the top visible week. Populate builds a
 * CalendarViewModelPackage from the document's file, gives it to the view and keeps it in
 * _package. GoToID and GoToDate read _package, so Populate must run before either. Every scroll of
 * the view's clip view posts a bounds notification that leads back to refreshMonthLabel.
 */
using System;

using CoreGraphics;
using Foundation;
using Velvario.CommonAppLogic;
using ValdeTra.Mpp;
using AppKit;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
    /// <summary>
    /// Calendar Mpp Screen.
    /// </summary>
    [Register("CalendarScreen")]
	public class CalendarScreen : AbstractPVScreen
    {
        [Outlet]
        CalendarView calendarView { get; set; }

        [Outlet]
        AppKit.NSButton leftArrowButton { get; set; }

        [Outlet]
        AppKit.NSTextField monthLabel { get; set; }

        [Outlet]
        AppKit.NSButton rightArowButton { get; set; }

        /// <summary>
        /// Set by Populate; its barsPerWeek and weeks fields drive GoToID and GoToDate.
        /// </summary>
        private CalendarViewModelPackage _package;
        #region Constructors

        //Called when created from unmanaged code
        public CalendarScreen(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        //Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public CalendarScreen(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        //Shared initialization code
        void Initialize()
        {
            viewName = AppDelegate.lang.HPVDictionary["kView_Calendar"].ToString();
            screenFunc = MppPlusUtils.ToggleableFunctionalities.calendarScreen;
        }

        #endregion

        public override void FillScreen()
        {
            Populate();
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // RowsInRect over the visible rect gives the rows on screen, and its Location is the
            // top visible week. Stepping back stops at row 0.
            leftArrowButton.Activated += (object sender, EventArgs e) =>
            {
                int visibleRow = (int)(calendarView.RowsInRect(calendarView.EnclosingScrollView.ContentView.VisibleRect())).Location;
                if (visibleRow > 0)
                {
                    calendarView.ScrollRowToVisible(visibleRow - 1);
                }
            };

            rightArowButton.Activated += (object sender, EventArgs e) =>
            {
                int visibleRow = (int)(calendarView.RowsInRect(calendarView.EnclosingScrollView.ContentView.VisibleRect())).Location;
                // Steps forward only while the top row is within the package's week count.
                // ScrollPoint puts the next row's top edge at the top of the view, so exactly one
                // week is stepped.
                if (visibleRow <= (calendarView.DataSource as CalendarView.CalendarDataSource).package.weeks)
                {
                    calendarView.ScrollPoint(new CGPoint(0, calendarView.RectForRow(visibleRow + 1).Y));
                }
            };

            // Bounds notifications are off by default. Enabling them and observing the clip view
            // sends every scroll, from the arrows or the user, to the exported selector below.
            calendarView.EnclosingScrollView.ContentView.PostsBoundsChangedNotifications = true;
            NSNotificationCenter.DefaultCenter.AddObserver(this, new ObjCRuntime.Selector("boundsDidChangeNotification"), NSView.BoundsChangedNotification, calendarView.EnclosingScrollView.ContentView);
        }

        [Export("boundsDidChangeNotification")]
        public void BoundsDidChangeNotification()
        {
            refreshMonthLabel();
        }

        private void refreshMonthLabel()
        {
            // Before the first Populate there is no data source and no first date to count from.
            if(calendarView.DataSource == null)
            {
                return;
            }
            int visibleRow = (int)(calendarView.RowsInRect(calendarView.EnclosingScrollView.ContentView.VisibleRect())).Location;
            // Each row holds seven days counted from firstDate, so adding row * 7 + 6 lands on the
            // last day of the top row. For row 3 that is firstDate plus 27 days, and a week
            // spanning two months is labelled with the later month.
            DateTime date = (calendarView.DataSource as CalendarView.CalendarDataSource).package.firstDate.AddDays((visibleRow * 7) + 6);
            monthLabel.StringValue = date.ToString("MMMM yyyy");
        }

        public override void Populate(bool newItems = true)
        {
            _package = calendarView.calendarModel.GenerateViewModelPackage(Document.mppFile) as CalendarViewModelPackage;
            calendarView.Populate(Document.mppFile, _package);
            refreshMonthLabel();
        }

        //List of buttons the default ribbon toolbar should enable
        public override System.Collections.Generic.List<RibbonButtonEnum> EnableButtons
        {
            get
            {
                return new System.Collections.Generic.List<RibbonButtonEnum>
                {
                    RibbonButtonEnum.InsertTask, RibbonButtonEnum.InsertMilestone, RibbonButtonEnum.InsertSummary, RibbonButtonEnum.Sort, RibbonButtonEnum.Filter,
                    RibbonButtonEnum.LevelAll, RibbonButtonEnum.LevelResources, RibbonButtonEnum.ClearLevelling
                };
            }
        }

        public void refreshTaskInfoButtonState()
        {
            SelectedItem = calendarView.selectedTask;
        }

        public override NSView Print(NSPrintInfo printInfo, MyDocument myDocument = null, bool forExportToImage = false)
        {
            MyDocument doc = Window == null ? myDocument : Document;
            const int minimumRowHeightBeforeWrap = 25;
            // Splits the printable height, less a 25-point allowance, into four week rows per
            // page. For a 792-point page with 72-point top and bottom margins, (792 - 144 - 25) /
            // 4 = 155.75, truncated to 155.
            int rowHeightBeforeWrap = (int)((printInfo.PaperSize.Height - printInfo.BottomMargin - printInfo.TopMargin - minimumRowHeightBeforeWrap) / 4);
            CalendarView calendarView = new CalendarView(doc);

            CalendarViewModelPackage _package2 = calendarView.calendarModel.GenerateViewModelPackage(doc.mppFile) as CalendarViewModelPackage;
            // A file with no task bars produces no print view.
            if (_package2.barsPerTask.Count == 0)
            {
                return null;
            }
            // Width is the printable width divided by the shared print scaling factor. Height fits
            // every week row plus the 25-point allowance, and is replaced below by the populated
            // calendar's own height.
            NSScrollView scrollView = new NSScrollView(new CGRect(0, 0, (printInfo.PaperSize.Width - printInfo.LeftMargin - printInfo.RightMargin) / MyDocument.printScalingFactor,
                        (_package2.weeks * rowHeightBeforeWrap) + minimumRowHeightBeforeWrap))
            { BackgroundColor = NSColor.White };
            scrollView.DocumentView = calendarView;

            calendarView.TableColumns()[0].Width = calendarView.Bounds.Width;
            calendarView.PopulateForPrinting(doc.mppFile, _package2, rowHeightBeforeWrap);
            scrollView.Frame = new CGRect(0, 0, scrollView.Frame.Width, calendarView.Frame.Height);

            // With a window, the on-screen calendar is repopulated from the document after the
            // printing copy is built.
            if (Window != null)
                Populate();

            return scrollView;
        }

        public override void GoToID(object mObject, int mID)
        {
            Task t = Document.mppFile.GetTaskById(mID);
            // Scans the weeks in order for a bar whose task UniqueID matches the task with this
            // ID. It then scrolls so that bar's calendarRow, counted from 1, sits just under the
            // header, and selects the task.
            for (int i = 0; i < _package.barsPerWeek.Count; i++)
            {
                foreach (Velvario.CommonAppLogic.CalendarViewModelPackage.CalendarBarViewModelPackage bar in _package.barsPerWeek[i])
                {
                    if (bar.taskUniqueId == t.UniqueID)
                    {
                        calendarView.ScrollPoint(new CGPoint(0, (bar.calendarRow-1) * calendarView.RowHeight - calendarView.HeaderView.Frame.Height));
                        calendarView.selectedTask = t;
                        // Raising i along with the break ends the outer loop too, so only the
                        // first matching bar is used.
                        i = 2000;
                        break;
                    }
                }
            }
            calendarView.ReloadData();
        }

        public override void GoToDate(DateTime date)
        {
            DateTime finish = Document.mppFile.ProjectHeader.FinishDate.Date;
            DateTime start = Document.mppFile.ProjectTask.Start.Date;

            int week;

            // Dates on or before the project start map to the first row, and dates on or after the
            // finish map to the last row. Otherwise the day offset plus the start's weekday index
            // is divided by 7. A Wednesday start (3) and a date 10 days later give (10 + 3) / 7 =
            // 1, the second row.
            if (DateTime.Compare(date, start) <= 0)
            {
                week = 0;
            }
            else if (DateTime.Compare(finish, date) <= 0)
            {
                week = _package.weeks;
            }
            else
            {
                //double checked these numbers in calendar with 9/1/16
                week = ((date - start).Days + (int)start.DayOfWeek) / 7;
            }
            // The header height is subtracted so the chosen week row lands right below the table
            // header.
            calendarView.ScrollPoint(new CGPoint(0, week * calendarView.RowHeight - calendarView.HeaderView.Frame.Height));
            this.calendarView.SetNeedsDisplay();
        }

        /// <summary>
        /// Disposes each outlet that is still set and clears it, so later calls skip the ones
        /// already released.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (calendarView != null)
            {
                calendarView.Dispose();
                calendarView = null;
            }

            if (leftArrowButton != null)
            {
                leftArrowButton.Dispose();
                leftArrowButton = null;
            }

            if (monthLabel != null)
            {
                monthLabel.Dispose();
                monthLabel = null;
            }

            if (rightArowButton != null)
            {
                rightArowButton.Dispose();
                rightArowButton = null;
            }
        }
    }
}
