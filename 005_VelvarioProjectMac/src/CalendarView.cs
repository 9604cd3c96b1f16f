/*
 * Lays out a month-style calendar as a one-column NSTableView in which each row is one week, drawn
 * by a CalendarRowView holding seven day cells. Populate or PopulateForPrinting attach a data
 * source and a delegate built from the same CalendarViewModelPackage: the data source gives the
 * row count from package.weeks, and the delegate fills each reused row with dates, shading and
 * task bars. Each CalendarBarView keeps a reference back to the CalendarView and reads its shared
 * selectedTask to pick its border width. A click on a bar changes selectedTask and reloads the
 * table, so every row is rebuilt with new bars.
 */
using AppKit;
using CoreGraphics;
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using Velvario.CommonAppLogic;
using Mpp = ValdeTra.Mpp;
using CoreAnimation;
using static Velvario.CommonAppLogic.CalendarViewModel;
using ValdeTra;
namespace Velvario.ProjectMac
{
    [Foundation.Register("CalendarView")]
    public class CalendarView : AppKit.NSTableView
    {
        /// <summary>
        /// Set by the constructor that takes a document and looked up again from the window in
        /// Populate; the delegate passes it to every CalendarBarView it creates.
        /// </summary>
        public MyDocument document;
        public CalendarViewModel calendarModel = new CalendarViewModel();

        /// <summary>
        /// The task whose bars are drawn with a 3-point border; set by a single click on a
        /// CalendarBarView and compared by reference in refreshSelectedState.
        /// </summary>
        public Mpp.Task selectedTask;

        public CalendarView(MyDocument document)
        {
            this.document = document;
            init();
        }

        public CalendarView() { init(); }
        public CalendarView(ObjCRuntime.NativeHandle handle) : base(handle) { init(); }
        [Export("initWithCoder:")]
        public CalendarView(NSCoder coder) : base(coder) { init(); }

        /// <summary>
        /// Upper-cases only the first character and keeps the rest as given, e.g. "monday" gives
        /// "Monday"; throws ArgumentException on null or empty input.
        /// </summary>
        public static string FirstCharToUpper(string str)
        {
            if (string.IsNullOrEmpty(str))
                throw new ArgumentException("Cannot pe empty or null!");
            var first = str.First();
            return char.ToUpper(first) + str.Substring(1);
        }

        /// <summary>
        /// Every constructor calls this, so a view made in code or loaded from a nib gets the same
        /// grid, the same fixed selection settings and the same header.
        /// </summary>
        void init()
        {
            GridStyleMask = NSTableViewGridStyle.SolidVerticalLine | NSTableViewGridStyle.SolidHorizontalLine;
            RowSizeStyle = NSTableViewRowSizeStyle.Custom;
            CornerView = new AppKit.NSView(Bounds);
            AllowsColumnSelection = false;
            AllowsColumnResizing = false;
            AllowsColumnReordering = false;
            AllowsMultipleSelection = false;
            AllowsEmptySelection = true;
            SelectionHighlightStyle = NSTableViewSelectionHighlightStyle.None;
            // The table has one column only; the seven weekday columns are day cells inside each
            // row view, not table columns.
            var column = new NSTableColumn { ResizingMask = NSTableColumnResizing.Autoresizing, Width = Bounds.Width };
            column.HeaderCell = new MyTableHeaderCell();
            AddColumn(column);

            // The header strip is built at a 700 by 25 base size with seven 100-point fields; it
            // is then resized to the real header bounds, and the autoresizing masks spread the
            // fields across the new width.
            var headerView = new NSView(new CGRect(0, 0, 700, 25));
            
            for (int i = 0; i < 7; i++)
            {
                NSTextField text = new NSTextField(new CGRect(i * 100, 0, 100, 25));
                headerView.AddSubview(text);
                text.Editable = false;
                text.BackgroundColor = NSColor.FromCalibratedRgba((nfloat)0.8745098f, (nfloat)0.8901961f, (nfloat)0.9098039f, 1);
                text.Bordered = true;
                text.BezelStyle = NSTextFieldBezelStyle.Square;
                text.Bezeled = true;
                // Labels come from the application culture's DayNames in index order 0 to 6.
                text.StringValue = FirstCharToUpper(AppDelegate.lang.ApplicationCulture.DateTimeFormat.DayNames[i]);
                text.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable | NSViewResizingMask.MinXMargin | NSViewResizingMask.MaxXMargin;
            }
            headerView.AutoresizingMask = NSViewResizingMask.HeightSizable | NSViewResizingMask.WidthSizable;
            headerView.Frame = HeaderView.Bounds;
            HeaderView.AddSubview(headerView);
        }

        /// <summary>
        /// Needs an enclosing scroll view and a window: the row height is set to half the visible
        /// content height, so two weeks show at a time, and the document is taken from the window's
        /// document. A 600-point-tall clip view gives 300-point rows.
        /// </summary>
        public void Populate(Mpp.MPPFile mppFile, CalendarViewModelPackage package)
        {
            MacUtils.SetHeaderHeight(this, 25);
            RowHeight = EnclosingScrollView.ContentView.Bounds.Height / 2;
            document = NSDocumentController.SharedDocumentController.DocumentForWindow(Window) as MyDocument;
            DataSource = new CalendarDataSource(package);
            Delegate = new CalendarDelegate(package);
            ReloadData();
        }

        /// <summary>
        /// Same as Populate, but the caller supplies the row height, and the document is not looked
        /// up from a window, so the existing document field is kept.
        /// </summary>
        public void PopulateForPrinting(Mpp.MPPFile mppFile, CalendarViewModelPackage package,int rowHeight)
        {
            MacUtils.SetHeaderHeight(this, 25);
            RowHeight = rowHeight;
            DataSource = new CalendarDataSource(package);
            Delegate = new CalendarDelegate(package);
            ReloadData();
        }

        public class CalendarDataSource : NSTableViewDataSource
        {
            public CalendarViewModelPackage package;
            public CalendarDataSource(CalendarViewModelPackage package)
            {
                this.package = package;
            }

            public override nint GetRowCount(NSTableView tableView)
            {
                // One table row per week in the package.
                return package.weeks;
            }
        }

        //https://docs.microsoft.com/en-us/dotnet/api/appkit.nstableviewdelegate.getviewforitem
        public class CalendarDelegate : NSTableViewDelegate
        {
            CalendarViewModelPackage package;

            /// <summary>
            /// Each bar takes a slot of calendarBarHeight plus calendarBarVSpacing, 17 points,
            /// below the date label; this step sets both how far bars stack and how many fit in a
            /// row.
            /// </summary>
            int calendarBarVSpacing = 2;
            int calendarBarHSpacing = 2;
            int calendarBarHeight = 15;
            public CalendarDelegate(CalendarViewModelPackage package)
            {
                this.package = package;
            }
            public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
            {
                // Rows are reused under the "CalendarRow" identifier, so everything that varies by
                // week (shading, dates, bars, indicators) must be reset below on each call.
                CalendarRowView view = tableView.MakeView("CalendarRow", this) as CalendarRowView;
                if (view == null)
                {
                    view = new CalendarRowView { AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable | NSViewResizingMask.MinXMargin | NSViewResizingMask.MaxXMargin | NSViewResizingMask.MinYMargin | NSViewResizingMask.MaxYMargin, Identifier = "CalendarRow", };
                }

                // The reused view is resized to the current column width and row height before
                // day-cell frames are read to place bars.
                view.Frame = new CGRect(0, 0, tableColumn.Width, tableView.RowHeight);

                // Row r starts r × 7 days after package.firstDate; row 2 starts 14 days after it.
                var mondayDate = package.firstDate.AddDays(row * 7);
                for (int i = 0; i < view.dayCells.Count; i++)
                {
                    NSView dayCell = view.dayCells[i];
                    // Shading is set or cleared on every pass, so a reused cell never keeps the
                    // colour of the week it showed before.
                    if (package.nonWorkingColumns.Contains(i))
                    {
                        dayCell.WantsLayer = true;
                        dayCell.Layer.BackgroundColor = NSColor.FromCalibratedRgba((nfloat)0.9372549f, (nfloat)0.9490196f, (nfloat)0.96862745f, 1).CGColor;
                    }
                    else if (dayCell.Layer != null)
                    {
                        dayCell.Layer.BackgroundColor = NSColor.Clear.CGColor;
                    }
                    (dayCell.Subviews[0] as NSTextField).StringValue = mondayDate.AddDays(i).ToString("MMM d");
                }

                // Bars from the week this view showed before are removed, and all indicators are
                // hidden, before this week's bars are added.
                foreach (CalendarBarView subview in view.bars)
                {
                    subview.RemoveFromSuperview();
                }
                view.bars.Clear();

                foreach (NSView item in view.indicators)
                {
                    item.Hidden = true;
                }
                foreach (CalendarViewModelPackage.CalendarBarViewModelPackage bar in package.barsPerWeek[(int)row])
                {
                    // Shows the "more" indicator in each column the bar spans when the next
                    // 17-point slot after this bar would pass the row height. With a 22-point
                    // label and 100-point rows, rowIndex 3 needs 22 + 68 = 90 (no indicator) and
                    // rowIndex 4 needs 22 + 85 = 107 (indicator shown).
                    if (view.dayCells[0].Subviews[0].Frame.Height + (nfloat)((bar.rowIndex + 1) * (calendarBarVSpacing + calendarBarHeight)) > tableView.RowHeight)
                    {
                        for (int i = bar.startColumn; i <= bar.finishColumn; i++)
                        {
                            view.indicators[i].Hidden = false;
                        }
                    }

                    // The bar is only drawn if its 15-point body fits. With 100-point rows,
                    // rowIndex 3 needs 22 + 51 + 15 = 88 and is drawn, while rowIndex 4 needs 105
                    // and is skipped.
                    if (!(view.dayCells[0].Subviews[0].Frame.Height + (nfloat)(bar.rowIndex * (calendarBarVSpacing + calendarBarHeight)) + calendarBarHeight > tableView.RowHeight))
                    {
                        CalendarBarView calendarBar = new CalendarBarView(new CGRect(0, 0, 700, calendarBarHeight),bar,tableView as CalendarView, (tableView as CalendarView).document);
                        view.AddSubview(calendarBar);
                        view.bars.Add(calendarBar);

                        // Offsets are fractions of a day cell's width: startColumn 2 with
                        // startOffset 0.5 and 100-point cells gives left = 200 + 50 = 250.
                        var left = view.dayCells[bar.startColumn].Frame.Left + (view.dayCells[bar.startColumn].Frame.Width * bar.startOffset);
                        var right = view.dayCells[bar.finishColumn].Frame.Left + (view.dayCells[bar.finishColumn].Frame.Width * bar.finishOffset);

                        // The task's first bar is inset 2 points; any later bar, which continues
                        // from an earlier week, is pulled 10 points left past its start.
                        if (package.barsPerTask[bar.taskUniqueId][0] == bar)
                        {
                            left += calendarBarHSpacing;
                        }
                        else
                        {
                            left -= 10;
                        }

                        // In the same way, the task's last bar is inset 2 points on the right and
                        // any earlier bar reaches 10 points further right.
                        if (package.barsPerTask[bar.taskUniqueId][package.barsPerTask[bar.taskUniqueId].Count - 1] == bar)
                        {
                            right -= calendarBarHSpacing;
                        }
                        else
                        {
                            right += 10;
                        }

                        // Bars stack down from the date label's Frame.Top: rowIndex 0 sits at
                        // label Y − 17, leaving a 2-point gap, and rowIndex 1 sits at label Y −
                        // 34.
                        calendarBar.Frame = new CGRect(left, view.dayCells[0].Subviews[0].Frame.Top - ((calendarBarHeight + calendarBarVSpacing) * (bar.rowIndex + 1)), right - left, calendarBarHeight);
                    }
                }
                return view;
            }
        }
    }
    public class CalendarBarView : NSTextField
    {
        CalendarViewModelPackage.CalendarBarViewModelPackage package;
        public Mpp.Task task;
        public CalendarView calendarView;
        public MyDocument document;
        public CalendarBarView(CGRect rect, CalendarViewModelPackage.CalendarBarViewModelPackage package, CalendarView calendarView, MyDocument document) : base(rect)
        {
            
            this.package = package;
            this.document = document;
            this.calendarView = calendarView;

            // The task is looked up from the document's project file by the bar's unique id, so a
            // document with a loaded mppFile must be passed in.
            task = document.mppFile.getTaskByUniqueID(package.taskUniqueId);
            Editable = false;
            Alignment = NSTextAlignment.Center;
            Cell.LineBreakMode = NSLineBreakMode.TruncatingTail;
            Cell.UsesSingleLineMode = true;
            StringValue = package.text;
            WantsLayer = true;
            DrawsBackground = false;
            AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable | NSViewResizingMask.MinXMargin | NSViewResizingMask.MaxXMargin;

            Bordered = false;
            // A bar with taskUniqueId 0 is drawn with a clear background, a 2-point black strip
            // and no border (see refreshSelectedState). A milestone is dark grey with white text,
            // and any other bar gets a blue border.
            if (package.taskUniqueId == 0)
            {
                Layer.AddSublayer(new CALayer { Frame = new CGRect(0, rect.Height - 2, (Frame.Width), 2), AutoresizingMask = CAAutoresizingMask.WidthSizable, BackgroundColor = NSColor.Black.CGColor });
                Layer.BackgroundColor = NSColor.Clear.CGColor;
                Layer.BorderColor = NSColor.Gray.CGColor;
            }
            else if (package.isMilestone)
            {
                BackgroundColor = NSColor.DarkGray;
                Layer.BackgroundColor = NSColor.DarkGray.CGColor;
                TextColor = NSColor.White;
                Layer.BorderColor = NSColor.Black.CGColor;
            }
            else
            {
                Layer.BorderColor = NSColor.Blue.CGColor;
            }

            Layer.CornerRadius = 5;

            refreshSelectedState();
        }

        public void refreshSelectedState()
        {
            // Border width is 3 for the selected task, 0 for an id-0 bar and 1 otherwise, so
            // selection shows even on an id-0 bar.
            Layer.BorderWidth = task == calendarView.selectedTask ? 3 : package.taskUniqueId == 0 ? 0 : 1;
            NeedsDisplay = true;
        }

        public override void MouseDown(NSEvent theEvent)
        {
            base.MouseDown(theEvent);
            // In AppKit a double click first delivers a ClickCount 1 event, so the task is
            // selected before its info dialog opens.
            if (theEvent.ClickCount == 1)
            {
                calendarView.selectedTask = task;
                (document.embeddedView.Subviews[0] as CalendarScreen).refreshTaskInfoButtonState();
                // The reload rebuilds every visible row; the new bars call refreshSelectedState in
                // their constructors, which is how the border change appears.
                calendarView.ReloadData();
            }
            else if (theEvent.ClickCount == 2)
            {
                document.ShowTaskInfoDialog(task, false);
            }
        }


    }
    [Foundation.Register("CalendarRowView")]
    public class CalendarRowView : AppKit.NSView
    {
        /// <summary>
        /// These lists are indexed by weekday column 0 to 6, the same indexes the delegate uses for
        /// startColumn and finishColumn. bars holds only what the delegate added for the week now
        /// shown.
        /// </summary>
        public List<CalendarBarView> bars;
        public List<NSView> dayCells;
        public List<NSView> indicators;
        public CalendarRowView()
        {
            Frame = new CGRect(0, 0, 700, 100);
            dayCells = new List<NSView>();
            indicators = new List<NSView>();
            bars = new List<CalendarBarView>();

            for (int i = 0; i < 7; i++)
            {
                // Cells are laid out at a 700 by 100 base size; their autoresizing masks scale
                // them to the frame the delegate sets.
                NSView cell = new NSView(new CGRect(i * 100, 0, 100, 100));
                cell.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable | NSViewResizingMask.MinXMargin | NSViewResizingMask.MaxXMargin;
                AddSubview(cell);
                dayCells.Add(cell);
                cell.WantsLayer = true;
                cell.Layer.BorderColor = NSColor.Grid.CGColor;
                cell.Layer.BorderWidth = 1;

                // Placed at Y 78 with height 22 and a MinYMargin mask, so the date label stays at
                // the top of the cell as the row grows or shrinks.
                NSTextField dateLbl = new NSTextField(new CGRect(0, 78, cell.Frame.Width,22));
                dateLbl.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MinYMargin;
                dateLbl.Editable = false;
                dateLbl.BackgroundColor = NSColor.FromCalibratedRgba((nfloat)0.7921569f, (nfloat)0.83137256f, (nfloat)0.89411765f, 1);
                dateLbl.BezelStyle = NSTextFieldBezelStyle.Square;
                dateLbl.Bordered = true;
                dateLbl.Alignment = NSTextAlignment.Right;

                cell.AddSubview(dateLbl);

                // The overflow indicator covers the left half of the date label and stays hidden
                // until the delegate finds a bar that does not fit.
                NSTextField indicator = new NSTextField(new CGRect(0, 78, cell.Frame.Width/2,22));
                indicator.AutoresizingMask = NSViewResizingMask.MaxXMargin | NSViewResizingMask.MinYMargin;
                indicator.Editable = false;
                indicator.Bordered = false;
                indicator.DrawsBackground = false;
                indicator.StringValue = "⬇...";
                indicator.Hidden = true;
                cell.AddSubview(indicator);
                indicators.Add(indicator);
            }
        }
    }
}
