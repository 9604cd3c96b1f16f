/*
 * Shows a Gantt chart as a one-column NSTableView whose rows hold task bars built from a
 * view-model package, with dependency lines, arrows and a shaded background drawn as extra
 * subviews. Populate builds the TaskBarRow views per row and fills tasksToRows. It then hands the
 * rows to a delegate that returns one container view per row, draws the links and places the
 * background under everything. Because HitTest returns the table itself, every click reaches this
 * class. MouseDown records the press point, MouseDragged picks one drag mode on the first move and
 * shows a preview, and MouseUp turns the preview geometry into dates or a percent. MouseUp then
 * calls a callback that writes the task field and repopulates the screen. Populate must run before
 * any mouse handling, because taskAllBars is null until then.
 */
using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using Velvario.CommonAppLogic.Useful;
using ValdeTra.Mpp;

namespace Velvario.ProjectMac
{
    using Task = ValdeTra.Mpp.Task;

    /// <summary>
    /// Registers the class with the Objective-C runtime under this name, so a nib can create it and
    /// AwakeFromNib then runs init.
    /// </summary>
    [Register("GanttChartView")]
    public class GanttChartView : NSTableView
    {
        public Velvario.CommonAppLogic.Useful.GridRow selectedRow;
        /// <summary>
        /// The four drag callbacks are assigned in init and called only from MouseUp, each with the
        /// task of the bar that was pressed and the value read from the preview geometry.
        /// </summary>
        private Action<Task,int> draggedPercent;
        private Action<Task,DateTime> draggedFinish;
        private Action<Task, DateTime> draggedStart;
        private Action<Task, Task> draggedLink;
        /// <summary>
        /// The table's only column. Populate sets its width to the timescale header's width, so
        /// bars and header share one horizontal scale.
        /// </summary>
        private NSTableColumn nscol;
        /// <summary>
        /// The view model measures text through MeasureProvider, and init links its timescale model
        /// to the header's model.
        /// </summary>
        public CommonAppLogic.GanttChartViewModel ganttChartViewModel = new CommonAppLogic.GanttChartViewModel {
            textMeasureProvider = new MeasureProvider(),
        };
        private TimescaleView timescale;
        private NSTrackingArea trackingArea;
        /// <summary>
        /// Set by each Populate. GetTooltipInformation reads it to decide whether baseline details
        /// belong in a bar's tooltip.
        /// </summary>
        public AbstractPVScreen Screen;
        /// <summary>
        /// Gates drag editing and the edit cursors. When false, MouseDragged returns at once and
        /// cursorForEvent always gives the arrow.
        /// </summary>
        public bool CanEdit { get; set; } = AppDelegate.HPPMode ? true : false;


        
        /// <summary>
        /// Used when the runtime wraps an existing native object. It does not call init, so a view
        /// built this way gets its setup only if AwakeFromNib runs.
        /// </summary>
        public GanttChartView(NativeHandle handle) : base(handle)
        {
            
        }

        /// <summary>
        /// Press point in this view's flipped coordinates. It is the anchor for choosing the drag
        /// mode, for the start-drag offset and for the start of the link line.
        /// </summary>
        private CGPoint lastMouseDownLocation;

        private bool mouseIsDown;

        /// <summary>
        /// At most one of these flags becomes true per gesture, because MouseDragged sets a mode
        /// only while all four are false. MouseUp clears them after it acts.
        /// </summary>
        private bool draggingFinish;
        private bool draggingStart;
        private bool draggingPercent;
        private bool draggingLink;

        /// <summary>
        /// Rubber-band line shown while dragging a link. It is added to the superview and removed
        /// on mouse-up or when the pointer leaves the frame.
        /// </summary>
        private LineView linkingLine;
        /// <summary>
        /// Holds every line and arrow view of the current dependency links. Populate removes and
        /// rebuilds them, and a double-click searches them to open a dependency.
        /// </summary>
        private List<NSView> linksComponents = new List<NSView>();

        /// <summary>
        /// Target bar that was outlined last during a link drag, so the outline can be taken off
        /// when the pointer moves away from it.
        /// </summary>
        private TaskBarRow lastHighlightedBar;

        /// <summary>
        /// Static cache: each custom cursor is loaded once by its property getter and then shared
        /// by every instance.
        /// </summary>
        private static NSCursor _percentCursor;
        private static NSCursor _moveCursor;
        private static NSCursor _movingCursor;
        private static NSCursor _linkCursor;
        private static NSCursor _resizeCursor;


        /// <summary>
        /// One list of bar views per table row, in the same order as package.allBars. Index 0 of a
        /// row is the bar that hit tests and links use.
        /// </summary>
        private List<List<TaskBarRow>> taskAllBars;

        /// <summary>
        /// Background view with nonworking shading and separators. It is replaced on each Populate
        /// and kept below the table's other subviews.
        /// </summary>
        public NSView back;
        /// <summary>
        /// Maps each task to its index in taskAllBars, which is also its table row. barFrame uses
        /// it to turn a bar's local position into table coordinates.
        /// </summary>
        public Dictionary<Task, int> tasksToRows;

        /// <summary>
        /// Returning this for every point keeps clicks away from subviews, so these mouse overrides
        /// handle all interaction. The bars and lines also answer null from their own HitTest.
        /// </summary>
        public override NSView HitTest(CGPoint aPoint)
        {
            return this;
        }

        /// <summary>
        /// Constructor for views created in code; it runs the same setup as a nib-loaded view.
        /// </summary>
        public GanttChartView()
        {
            init();
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            init();
        }

        /// <summary>
        /// Fixes rows at 22 points with a 1-point vertical gap, which barFrame and the background
        /// height rely on. It replaces any nib columns with the single timescale column and adds
        /// the header. It also defines the drag callbacks and installs the mouse tracking area.
        /// </summary>
        private void init()
        {
            RowHeight = 22;
            IntercellSpacing = new CGSize(0f,1f);
            CornerView = new NSView();
            ColumnAutoresizingStyle = NSTableViewColumnAutoresizingStyle.None;

            // Reads TableColumns again on each pass, because removing a column changes the array;
            // the loop ends when none are left.
            while (TableColumns().Length != 0)
            {
                RemoveColumn(TableColumns()[0]);
            }

            nscol = new NSTableColumn("timescale");

            nscol.HeaderCell = new MyTableHeaderCell();
            AddColumn(nscol);

            //create a header
            timescale = new TimescaleView();
            // The timescale goes into the table header. Populate later sets the header height to
            // the timescale's height.
            HeaderView.AddSubview(timescale);

            // Shares one timescale model between the chart view model and the header, so both use
            // the same scale.
            ganttChartViewModel.timescaleViewModel = timescale.timescaleModel;
            timescale.SendActionOn((NSEventType)NSEventMask.LeftMouseDown);

            // Receives a percent computed from the progress bar's width. It caps the value at 100
            // only and stores it as text with a percent sign, for example 45 becomes "45%". It
            // then marks the document dirty and repopulates the current screen, which rebuilds
            // this view.
            draggedPercent = new Action<Task, int>((task, percent)=> {
                if(percent > 100) {
                    percent = 100;
                }
                task.SetField(Column.TASK_PERCENT_COMPLETE, percent+"%");
                var document = NSDocumentController.SharedDocumentController.DocumentForWindow(Window) as MyDocument;
                document?.SetDirty();
                document.CurrentScreen.Populate();
            });

            // Receives the date under the preview bar's left edge. When the bottom timescale tier
            // is not in days, it keeps the day but replaces the time with the earliest time in the
            // task calendar's hours for that date.
            draggedStart = new Action<Task, DateTime>((task, start) => {
                if (task.ParentFile.ActiveViewData.Timescale.BottomTier.Units != UnitsTypes.Days)
                {
                    var mintime = task.GetCalendar().getCalHours(start).GetMinValue();
                    start = new DateTime(start.Year, start.Month, start.Day, mintime.Hour, mintime.Minute, 0);
                }

                // The date goes through the file's date options before it is written as the
                // scheduled start.
                task.SetField(Column.TASK_SCHEDULED_START, task.ParentFile.OptionsViewDate.GetDate(start, 8, task.ParentFile));

                var document = NSDocumentController.SharedDocumentController.DocumentForWindow(Window) as MyDocument;
                document?.SetDirty();
                document.CurrentScreen.Populate();
            });

            // A finish at or before the task's start sets the duration to "0" instead of a finish
            // date. Otherwise, on a non-day tier the time snaps to the latest calendar time of
            // that day. On a day tier the finish is moved one hour later before it is written.
            draggedFinish = new Action<Task, DateTime>((task, fin) => {
                if (fin <= (DateTime)task.Start)
                {
                    task.SetField(Column.TASK_DURATION, "0");
                }
                else
                {
                    if (task.ParentFile.ActiveViewData.Timescale.BottomTier.Units != UnitsTypes.Days)
                    {
                        var maxTime = task.GetCalendar().getCalHours(fin).GetMaxValue();
                        // Adds maxTime.Day - 1 days after setting the time, so a latest time on
                        // day 1 stays on the same date.
                        fin = new DateTime(fin.Year, fin.Month, fin.Day, maxTime.Hour, maxTime.Minute, 0).AddDays(maxTime.Day - 1);
                    }
                    else
                    {
                        fin = fin.AddHours(1);

                    }
                    task.SetField(Column.TASK_SCHEDULED_FINISH, task.ParentFile.OptionsViewDate.GetDate(fin, 8, task.ParentFile));
                }
                var document = NSDocumentController.SharedDocumentController.DocumentForWindow(Window) as MyDocument;
                document?.SetDirty();
                document.CurrentScreen.Populate();
            });

            // Adds the dragged-from task as a predecessor of the target. It then reads the
            // predecessor text back, clears it and sets it again, so the field is rewritten
            // through SetField from its own display text.
            draggedLink = new Action<Task, Task>((from, to) => {
                var document = NSDocumentController.SharedDocumentController.DocumentForWindow(Window) as MyDocument;
                try {
                    to.addPredecessor(from, from.ParentFile);
                    
                    var tmpText = to.GetTaskFieldText(FieldsTask.PREDECESSORS, to.ParentFile.OptionsViewDate.Default, to.ParentFile.Lang);
                    to.SetField(FieldsTask.PREDECESSORS, "");
                    to.SetField(FieldsTask.PREDECESSORS, tmpText);
                    document.SetDirty();
                    document.CurrentScreen.Populate();
                }
                catch (MPPPredecessorsException predEx) {
                    // A rejected link shows the library's message in the file's language, and the
                    // document is neither marked dirty nor repopulated.
                    MyDocument.ShowAlert(predEx.GetPredecessorExceptionMessage(document.mppFile.Lang));
                }
            });

            //mouse tracking area
            trackingArea = new NSTrackingArea(Bounds, NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved
                                                      | NSTrackingAreaOptions.CursorUpdate | NSTrackingAreaOptions.ActiveAlways
                                                      | NSTrackingAreaOptions.InVisibleRect, this, null);
            // The tracking area follows the visible rect and is always active, so mouse-moved,
            // entered and exited events keep arriving to drive the cursor.
            AddTrackingArea(trackingArea);
        }


        /// <summary>
        /// After a live resize, the tracking area is rebuilt only when editing is allowed. The
        /// rebuilt area lacks the cursor-update option that init's area has.
        /// </summary>
        public override void ViewDidEndLiveResize()
        {
            base.ViewDidEndLiveResize();
            if (CanEdit)
            {

                if (trackingArea != null) RemoveTrackingArea(trackingArea);
                trackingArea = new NSTrackingArea(Bounds,
                    NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved |
                    NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.InVisibleRect, this, null);
                AddTrackingArea(trackingArea);
            }

        }

        /// <summary>
        /// Gives cursor control back to the window's cursor rects once the pointer leaves the
        /// chart.
        /// </summary>
        public override void MouseExited(NSEvent theEvent)
        {
            base.MouseExited(theEvent);
            Window.EnableCursorRects();
        }

        /// <summary>
        /// Turns off the window's cursor rects while the pointer is inside, so cursors set from
        /// cursorForEvent are not replaced.
        /// </summary>
        public override void MouseEntered(NSEvent theEvent)
        {
            base.MouseEntered(theEvent);
            Window.DisableCursorRects();
        }

        /// <summary>
        /// Exported under the AppKit selector so the table calls it. Answering true lets any
        /// proposed responder become first responder for any event.
        /// </summary>
        [Export("validateProposedFirstResponder:forEvent:")]
        public bool ValidateProposedFirstResponder1(NSResponder r, NSEvent e)
        {
            return true;
        }

        /// <summary>
        /// Acts on the bar under the press point, not the release point, except that a link looks
        /// up its target at the release point. When no bar lies under the press point, the flags
        /// are cleared and nothing is written.
        /// </summary>
        public override void MouseUp(NSEvent theEvent)
        {
            cursorForEvent(theEvent)?.Set();
            mouseIsDown = false;
            CGPoint location = ConvertPointFromView(theEvent.LocationInWindow, null);
            // Row and column come from the stored press point, so a drag that ends over another
            // row still edits the bar that was pressed.
            nint row = GetRow(lastMouseDownLocation);
            nint column = GetColumn(lastMouseDownLocation);

            //remove the line
            if (linkingLine != null)
            {
                linkingLine.RemoveFromSuperview();
                linkingLine = null;
            }


            // A press outside any row or column returns before any field is changed.
            if (row < 0 || column < 0) return;

            // The row's container view comes from the delegate, and its first subview is that
            // row's first TaskBarRow.
            var nView = GetView(column, row, false);
            if (nView == null || nView.Subviews.Length == 0)
            {
                draggingFinish = false;
                draggingStart = false;
                draggingPercent = false;
                draggingLink = false;
                return;
            }

            var tbRow = nView.Subviews[0] as TaskBarRow;
            if (tbRow == null)
            {
                draggingFinish = false;
                draggingStart = false;
                draggingPercent = false;
                draggingLink = false;
                return;
            }


            // The preview's left edge is turned into a date. With a start bullet, 6 is added back
            // to undo the 6-point shift applied while dragging: a preview left of 94 reads as
            // offset 100.
            if (draggingStart && draggedStart != null)
            {
                if (tbRow.previewBar != null)
                {
                    draggedStart(tbRow.task, CommonAppLogic.TimescaleViewModel.getDateForOfset(
                        (float)tbRow.previewBar.Frame.Left + (tbRow.IsStartBullet ? 6 : 0),
                        tbRow.task.ParentFile, tbRow.task.ParentFile.ActiveViewData.Timescale));
                }
            }

            if (draggingFinish && draggedFinish != null)
            {

                if (tbRow.previewBar != null)
                {
                    // A preview 5 points wide or less counts as collapsed and uses the bar's
                    // current left edge.
                    if (tbRow.previewBar.Frame.Width <= 5)
                    {
                        //the finish is on left border of the bar, need to keep dates
                        draggedFinish(tbRow.task, CommonAppLogic.TimescaleViewModel.getDateForOfset(
                            (float)tbRow.bar.Frame.Left,
                            tbRow.task.ParentFile, tbRow.task.ParentFile.ActiveViewData.Timescale));
                    }
                    else
                    {
                        draggedFinish(tbRow.task, CommonAppLogic.TimescaleViewModel.getDateForOfset(
                            (float)tbRow.previewBar.Frame.Right,
                            tbRow.task.ParentFile, tbRow.task.ParentFile.ActiveViewData.Timescale));
                    }
                }
                else
                {
                    //the finish is on left border of the bar, need to keep dates
                    draggedFinish(tbRow.task, CommonAppLogic.TimescaleViewModel.getDateForOfset(
                        (float)tbRow.bar.Frame.Left,
                        tbRow.task.ParentFile, tbRow.task.ParentFile.ActiveViewData.Timescale));
                }
            }

            if (draggingPercent && draggedPercent != null)
            {
                // Percent is (progress width − 2) / bar width × 100, because SetPercent makes the
                // progress bar 2 points wider than the dragged width. For example, a width of 102
                // on a 200-point bar gives 50. When no progress bar exists, as after dragging to
                // zero, the value is 0.
                draggedPercent(tbRow.task, tbRow.percentBar == null ? 0 : (int)((float)100 * ((tbRow.percentBar.Frame.Width - 2) / tbRow.bar.Frame.Width)));
            }
            if (draggingLink && draggedLink != null)
            {
                // For links, the target is looked up at the release point.
                row = GetRow(location);
                column = GetColumn(location);
                tbRow.drawBarFrame = false;
                tbRow.SetNeedsDisplayInRect(tbRow.Bounds);

                // The outline is cleared on source and target in any case. The link is made only
                // if the target's links are editable and the release point lies inside the
                // target's frame including bullets.
                if (row >= 0 && column >= 0)
                {
                    var view = GetView(column, row, false);
                    if ((view != null) && view.Subviews.Length != 0)
                    {
                        TaskBarRow othertb = view.Subviews[0] as TaskBarRow;
                        if (othertb != null)
                        {
                            othertb.drawBarFrame = false;
                            othertb.SetNeedsDisplayInRect(othertb.Bounds);
                        }
                        if ((draggedLink != null) && (othertb != null) && othertb.canEditLinks)
                        {
                            if (othertb.barFrameWithBullets.Contains(location))
                            {
                                draggedLink(tbRow.task, othertb.task);
                            }
                        }
                    }
                }

            }

            // Clears every mode so the next press starts detection again.
            draggingFinish = false;
            draggingStart = false;
            draggingPercent = false;
            draggingLink = false;
        }

        /// <summary>
        /// Runs on every drag event. It first decides, once per gesture, which edit the press
        /// began, then updates the matching preview or link line and sets the cursor.
        /// </summary>
        public override void MouseDragged(NSEvent theEvent)
        {
            CGPoint location = ConvertPointFromView(theEvent.LocationInWindow, null);
            if (!CanEdit)
            {
                return;
            }
            // An event at exactly the press point changes nothing.
            if (lastMouseDownLocation == location) return;
            // Leaving the view's frame removes the link line but keeps the mode, so the drag
            // carries on if the pointer comes back.
            if (location.X < 0 || location.Y < 0 || location.X > Frame.Width || location.Y > Frame.Height)
            {

                //remove the line
                if (linkingLine != null)
                {
                    linkingLine.RemoveFromSuperview();
                    linkingLine = null;
                }
                return;
            }

            // The pressed bar is found from the press point, as in MouseUp.
            nint row = GetRow(lastMouseDownLocation);
            nint column = GetColumn(lastMouseDownLocation);
            var nView = GetView(column, row, false);
            if (nView == null || nView.Subviews.Length == 0) return;
            TaskBarRow tbRow = nView.Subviews[0] as TaskBarRow;
            if (tbRow == null || tbRow.bar == null) return;
            var tempBarRect = tbRow.barFrame;

            // Mode detection runs only while no mode is set, for non-summary tasks, and only if
            // the press was vertically inside the bar. The row index must also be below
            // taskAllBars.Count.
            if (row != -1 && column != -1 && row < taskAllBars.Count)
                if (!draggingFinish && !draggingStart && !draggingPercent && !draggingLink
                && !tbRow.task.Summary
                && lastMouseDownLocation.Y < tempBarRect.Bottom && lastMouseDownLocation.Y > tempBarRect.Top)
                {
                    // A press within 4 points of the progress edge starts a percent drag on a
                    // non-milestone. With percentLeftLocation 150, x from just over 146 up to 154
                    // qualifies. This test runs first, so it wins over the edge and move zones.
                    if (tbRow.canEditPercent)
                    {
                        var percentX = tbRow.percentLeftLocation;
                        if (lastMouseDownLocation.X <= percentX + 4 && lastMouseDownLocation.X > percentX - 4)
                            if (!tbRow.task.Milestone)
                                draggingPercent = true;
                    }

                    if (!draggingPercent)
                        if (tbRow.canEditDates || tbRow.canEditLinks)
                        {
                            // A press strictly within 4 points of the bar's right edge on a
                            // non-milestone gives a finish drag, but only if dates are editable.
                            // If only links are editable, this press starts nothing, because the
                            // move branch below is skipped.
                            if (lastMouseDownLocation.X < tempBarRect.Right + 4 && lastMouseDownLocation.X > tempBarRect.Right - 4 && !tbRow.task.Milestone)
                            {
                                draggingFinish = tbRow.canEditDates;
                            }
                            else if (lastMouseDownLocation.X <= tempBarRect.Right + 4 && lastMouseDownLocation.X > tempBarRect.Left - 4)
                            {
                                // For a press anywhere from 4 points left of the bar to 4 points
                                // past its right edge, the mode waits until the pointer has moved
                                // more than 6 points in dx + dy. Mostly vertical motion then
                                // starts a link, otherwise a start move. With dx 3 and dy 5, the
                                // sum 8 is over 6 and dy is larger, so it becomes a link.
                                var dX = Math.Abs(lastMouseDownLocation.X - location.X);

                                var dY = Math.Abs(lastMouseDownLocation.Y - location.Y);

                                if ((dX + dY) > 6) // mouse has moved at least 6  pixel
                                {
                                    if (dY > dX)
                                    {
                                        draggingLink = tbRow.canEditLinks;
                                    }
                                    else
                                    {
                                        draggingStart = tbRow.canEditDates;
                                    }
                                }
                            }
                        }
                }

            // The link line goes from the press point to the pointer and the source bar gets an
            // outline. The code then outlines a different bar under the pointer, or takes the
            // outline off the bar outlined last.
            if (draggingLink)
            {
                linkCursor.Set();
                //create a link to another task
                if (linkingLine == null)
                {
                    // The line is created once per gesture and then only reshaped on later drag
                    // events.
                    linkingLine = new LineView { lineWidth = 2 };
                    Superview.AddSubview(linkingLine);
                }
                linkingLine.to = location;
                linkingLine.from = lastMouseDownLocation;
                linkingLine.Reframe();
                linkingLine.SetNeedsDisplayInRect(linkingLine.Bounds);
                tbRow.drawBarFrame = true;
                tbRow.SetNeedsDisplayInRect(tbRow.Bounds);

                row = GetRow(location);
                column = GetColumn(location);

                // Returns right after outlining a target, so the un-outline step below only runs
                // when the pointer is not over a valid target.
                if (row >= 0 && column >= 0)
                {
                    var view = GetView(column, row, false);
                    if ((view != null) && view.Subviews.Length != 0)
                    {
                        TaskBarRow othertb = view.Subviews[0] as TaskBarRow;
                        if ((othertb != null) && (tbRow != othertb) && othertb.canEditLinks)
                        {
                            if (othertb.barFrameWithBullets.Contains(location))
                            {
                                othertb.drawBarFrame = true;
                                othertb.SetNeedsDisplayInRect(othertb.Bounds);
                                lastHighlightedBar = othertb;
                                return;
                            }
                        }

                        // The last highlighted bar is never the source, so the source keeps its
                        // outline for the whole link drag.
                        if ((lastHighlightedBar != null) && (lastHighlightedBar != tbRow) && (lastHighlightedBar.drawBarFrame))
                        {
                            lastHighlightedBar.drawBarFrame = false;
                            lastHighlightedBar.SetNeedsDisplayInRect(lastHighlightedBar.Bounds);
                            return;
                        }
                    }
                }
            }
            else if (draggingPercent)
            {
                // The new progress width is the pointer's distance from the bar's left edge.
                // SetPercent clamps it to the range 0 to the bar width.
                percentCursor.Set();
                tbRow.SetPercent((int)(location.X - tempBarRect.Left));
                SetNeedsDisplay();

            }
            else if (draggingFinish)
            {
                // The preview runs from the bar's original offset to the pointer. A pointer left
                // of that offset gives a negative width, which leaves no preview, and MouseUp then
                // treats the finish as collapsed.
                resizeCursor.Set();
                tbRow.SetPreviewBar(tbRow.package.offset, (int)location.X - tbRow.package.offset);
                SetNeedsDisplay();
            }
            else if (draggingStart)
            {
                movingCursor.Set();
                // Shifts the original offset by the horizontal distance moved: offset 100 dragged
                // 30 points right gives 130.
                var newOffset = (int)((location.X - lastMouseDownLocation.X + tbRow.package.offset));
                var newWidth = (int)tempBarRect.Width;
                // A start bullet moves the preview 6 points left, but not below 0, and widens it
                // by 6. An end bullet adds another 6. MouseUp adds the 6 back.
                if (tbRow.IsStartBullet)
                {
                    if (newOffset - 6 >= 0)
                    {
                        newOffset = newOffset - 6;
                    } else {
                        newOffset = 0;
                    }
                    newWidth += 6;
                }
                if (tbRow.IsEndBullet)
                {
                    newWidth += 6;
                }
                // A zero-width bar with one bullet would give a 6-point preview, so it is widened
                // to 12.
                if (tbRow.IsStartBullet || tbRow.IsEndBullet)
                {
                    if (newWidth == 6)
                    {
                        newWidth = 12;
                    }
                }
                
                tbRow.SetPreviewBar(newOffset, newWidth);
                SetNeedsDisplay();
            }
        }

        /// <summary>
        /// Stores the press point for MouseDragged and MouseUp. On a double-click it opens, in
        /// order of checks, the bar's format bar or task info, a link's dependency dialog, or the
        /// bar styles dialog.
        /// </summary>
        public override void MouseDown(NSEvent theEvent)
        {
            lastMouseDownLocation = ConvertPointFromView(theEvent.LocationInWindow, null);
            mouseIsDown = true;
            // Only double-clicks open dialogs; single presses are handled through the drag path.
            if (theEvent.ClickCount == 2)
            {
                // Searches each row's first bar for one whose bullet-inclusive frame holds the
                // point; the first match ends the handler.
                foreach (var trow in taskAllBars)
                {
                    if (trow.Count != 0)
                    {

                        TaskBarRow taskBarRow = trow[0];
                        if (taskBarRow != null && taskBarRow.bar != null)
                        {
                            if (taskBarRow.barFrameWithBullets.Contains(lastMouseDownLocation))
                            {
                                var task = taskBarRow.task;
                                if (AppDelegate.ProjectIsEditable)
                                {
                                    var doc = NSDocumentController.SharedDocumentController.DocumentForWindow(Window) as MyDocument;

                                    // On a tracking Gantt screen, an editable project skips the
                                    // format bar and keeps searching. The double-click can then
                                    // fall through to links or the style dialog.
                                    if (doc.CurrentScreen is TrackingGanttScreen)
                                    {
                                        continue;
                                    }

                                    doc.ShowFormatBar(task.ParentFile.ActiveViewData, task);
                                }
                                else
                                {
                                    ((MyDocument)NSDocumentController.SharedDocumentController.DocumentForWindow(Window)).ShowTaskInfoDialog(task);
                                }
                                return;
                            }
                        }
                    }
                }


                // Link segments hit-test by frame, and AddLine inflates those frames, so a point a
                // few points from a drawn line still counts.
                foreach (var x in linksComponents)
                {
                    var lw = x as LineView;
                    if (lw != null)
                    {
                        if (lw.Frame.Contains(lastMouseDownLocation))
                        {
                            // The tuple holds the predecessor and then the successor, as stored by
                            // AddTaskLink.
                            var tpl = lw.userObject as Tuple<Task, Task>;
                            ((MyDocument)NSDocumentController.SharedDocumentController.DocumentForWindow(Window)).ShowTaskDependency(tpl.Item1, tpl.Item2);
                            return;
                        }
                    }
                }

                // A double-click on empty chart space opens the bar styles dialog only in this
                // mode.
                if (AppDelegate.HPPMode)
                {
                    //show style dialog
                    ((MyDocument)NSDocumentController.SharedDocumentController.DocumentForWindow(Window)).ShowBarStylesDialog();
                }
            }
        }

        /// <summary>
        /// Updates the cursor on every move, using the same zones that MouseDragged uses for
        /// editing.
        /// </summary>
        public override void MouseMoved(NSEvent theEvent)
        {
            var c = cursorForEvent(theEvent);
            c?.Set();
        }

        /// <summary>
        /// Cursor images are loaded from the bundle on first use and kept for later calls.
        /// </summary>
        public static NSCursor percentCursor
        {
            get
            {
                if (_percentCursor == null)
                    _percentCursor = new NSCursor(MacUtils.loadImageFromBundle("Images/progress.cur"), new CGPoint(22, 16));
                return _percentCursor;
            }
        }

        public static NSCursor moveCursor
        {
            get
            {
                if ((_moveCursor == null))
                    _moveCursor = new NSCursor(MacUtils.loadImageFromBundle("Images/move.cur"), new CGPoint(15, 15));
                return _moveCursor;
            }
        }

        public static NSCursor movingCursor
        {
            get
            {
                if ((_movingCursor == null))
                    _movingCursor =
                        new NSCursor(MacUtils.loadImageFromBundle("Images/moving.cur"), new CGPoint(15, 15));
                return _movingCursor;
            }
        }

        public static NSCursor linkCursor
        {
            get
            {
                if ((_linkCursor == null))
                    _linkCursor = new NSCursor(MacUtils.loadImageFromBundle("Images/linking.cur"), new CGPoint(7, 3));
                return _linkCursor;
            }
        }

        public static NSCursor resizeCursor
        {
            get
            {
                if ((_resizeCursor == null))
                    _resizeCursor =
                        new NSCursor(MacUtils.loadImageFromBundle("Images/resize.cur"), new CGPoint(15, 15));
                return _resizeCursor;
            }
        }

        /// <summary>
        /// Returns the arrow unless editing is allowed and the point is vertically inside a
        /// non-summary bar. There the zones match MouseDragged: percent within 4 points of the
        /// progress edge, resize within 4 of the right edge for non-milestones, and move otherwise.
        /// </summary>
        private NSCursor cursorForEvent(NSEvent theEvent)
        {
            var staticCursor = NSCursor.ArrowCursor;
            if (!CanEdit)
            {
                return staticCursor;
            }
            CGPoint location = ConvertPointFromView(theEvent.LocationInWindow, null);
            nint row = GetRow(location);
            nint column = GetColumn(location);
            // The row must exist in taskAllBars. Rows past it, which the data source can still
            // report, keep the arrow.
            if (row != -1 && column != -1 && row < taskAllBars.Count)
            {
                var nView = GetView(column, row, false);
                if (nView == null || nView.Subviews.Length == 0) return staticCursor;
                TaskBarRow tbRow = nView.Subviews[0] as TaskBarRow;
                if (tbRow == null || tbRow.bar == null) return staticCursor;

                if (tbRow.task.Summary) return staticCursor;
                var tempBarRect = tbRow.barFrame;

                // The same vertical test as MouseDragged, here against the current pointer rather
                // than the press point.
                if (location.Y < tempBarRect.Bottom && location.Y > tempBarRect.Top)
                {
                    bool wasSet = false;
                    // The percent zone is checked first and wins over edge zones that overlap it.
                    if (tbRow.canEditPercent && !tbRow.task.Milestone)
                    {
                        var percentX = tbRow.percentLeftLocation;

                        if (location.X <= percentX + 4 && location.X > percentX - 4)
                        {
                            wasSet = true;
                            staticCursor = percentCursor;
                        }
                    }
                    if (!wasSet)
                    {
                        if (tbRow.canEditDates || tbRow.canEditLinks)
                        {
                            // Only a non-milestone shows the resize cursor near its right edge.
                            if (location.X < tempBarRect.Right + 4 && location.X > tempBarRect.Right - 4 && !tbRow.task.Milestone)
                            {
                                staticCursor = resizeCursor;
                            }
                            else if (location.X <= tempBarRect.Right - 4 && location.X > tempBarRect.Left + 4)
                            {
                                // The move cursor shows only more than 4 points inside both edges.
                                // A band near the left edge keeps the arrow, although a drag
                                // pressed there can still start a move.
                                staticCursor = moveCursor;
                            }
                            else if (location.X < tempBarRect.Right + 4 && location.X > tempBarRect.Right - 4)
                            {
                                // A milestone, skipped by the resize test, gets the move cursor in
                                // the right-edge band.
                                staticCursor = moveCursor;
                            }
                        }
                        

                    }
                }
            }
            return staticCursor;
        }

        /// <summary>
        /// Rebuilds the whole chart from a package. It creates the bar views and the row map, fills
        /// the header, and installs a new delegate and data source. It then redraws the links and
        /// the background and restores the scroll position. Links must come after the row map and
        /// data source, because bar frames use tasksToRows and RectForRow.
        /// </summary>
        public void Populate(MPPFile mppFile, CommonAppLogic.GanttChartViewModelPackage package, AbstractPVScreen screen, int totalRows = -1)
        {
            Screen = screen;
            // With the default of -1 the table has one row per package entry; a caller can ask for
            // more rows, and the delegate returns no view for the extra ones.
            if (totalRows == -1)
            {
                totalRows = package.allBars.Count;
            }
            // Stores the visible content offset so the view can scroll back there after the
            // rebuild.
            var rect = EnclosingScrollView.ContentView.Bounds;

            if (back != null)
            {
                back.RemoveFromSuperview();
            }
            tasksToRows = new Dictionary<Task, int>();
            // Both collections are new objects, so bars from the previous populate drop out of
            // every lookup.
            taskAllBars = new List<List<TaskBarRow>>();

            foreach (var all in package.allBars)
            {
                var users1 = new List<TaskBarRow>();
                foreach (var bar1 in all.Bars)
                {
                    // Each bar view is placed at y 0 in its row and widened by 5 points.
                    var taskBarRow = new TaskBarRow(bar1, (int) RowHeight, this);
                    taskBarRow.Frame = new CGRect(taskBarRow.Frame.Left, 0, taskBarRow.Frame.Width + 5, taskBarRow.Frame.Height);
                    users1.Add(taskBarRow);
                }
                taskAllBars.Add(users1);
                // If a task appeared twice, the later row would replace the earlier one in the
                // map.
                tasksToRows[all.task] = taskAllBars.Count - 1;
            }

            timescale.Populate(package.width, package.timescalePackage);

            nscol.Width = timescale.Frame.Width;


            // Sets the header height to the timescale's height so the whole timescale shows.
            MacUtils.SetHeaderHeight(this, timescale.Frame.Height);

            //create the table
            Delegate = new GanttChartViewDelegate(taskAllBars);

            // The data source only reports the row count, because the delegate supplies each row's
            // view.
            DataSource = new GanttChartViewDataSource(totalRows);

            // Scrolls back to the content offset captured before the rebuild.
            ScrollPoint(rect.Location);

            // Old link lines and arrows are separate subviews, so they must be removed by hand
            // before the new set is drawn.
            foreach (var x in linksComponents)
            {
                x.RemoveFromSuperview();
            }
            linksComponents = new List<NSView>();

            //links
            foreach (var link in package.links)
            {
                //draw links

                if ((taskAllBars[tasksToRows[link.first.task]].Count == 0) || (taskAllBars[tasksToRows[link.last.task]].Count == 0)) continue; 

                // Links run between the first bars of the two rows and are skipped when either row
                // has no bars. Channel values from 0 to 255 are scaled to the 0 to 1 range that
                // NSColor expects.
                AddTaskLink(taskAllBars[tasksToRows[link.first.task]][0], taskAllBars[tasksToRows[link.last.task]][0],
                    link.linkType, NSColor.FromCalibratedRgba(link.color.R / 255.0f, link.color.G / 255.0f, link.color.B / 255.0f, 1));
            }


            // Height is rows × (row height + gap), for example 40 × (22 + 1) = 920.
            back = new NSView(new CGRect(0, 0, package.width, (RowHeight + IntercellSpacing.Height) * taskAllBars.Count));
            // Ordered below the table's other subviews, so the shading never covers bars or lines.
            AddSubview(back, NSWindowOrderingMode.Below, null);

            createBackgroundView(back, package.backgroundPackage);

        }

        /// <summary>
        /// Static cache of tinted arrow images keyed by direction plus the color's string form,
        /// shared by all instances.
        /// </summary>
        private static Dictionary<string, NSImage> arrows = new Dictionary<string, NSImage>();

        /// <summary>
        /// Places an arrow image whose pointing end touches tip. In the flipped table, "down" sits
        /// above the tip, "up" below it, "right" to its left and "left" to its right. Any other
        /// direction leaves the frame empty.
        /// </summary>
        private void AddLinkArrow(CGPoint tip, string dir, NSColor color)
        {
            var iv = new NSImageView();

            NSImage arrImg;
            // A null color adds nothing to the key, so those arrows are cached under the direction
            // alone.
            if (arrows.ContainsKey(dir + color?.ToString()))
            {
                arrImg = arrows[dir + color?.ToString()];
            }
            else
            {
                arrImg = MacUtils.createColoredImage("Images/arrow" + dir + "small.png", color);
                arrows[dir + color?.ToString()] = arrImg;
            }

            iv.Image = arrImg; 
            // The image is centered across the tip on the axis the arrow does not point along.
            switch (dir)
            {
                case "down":
                    iv.Frame = new CGRect(tip.X - iv.Image.Size.Width / 2, tip.Y - iv.Image.Size.Height, iv.Image.Size.Width,
                        iv.Image.Size.Height);
                    break;
                case "up":
                    iv.Frame = new CGRect(tip.X - iv.Image.Size.Width / 2, tip.Y, iv.Image.Size.Width,
                        iv.Image.Size.Height);
                    break;
                case "right":
                    iv.Frame = new CGRect(tip.X - iv.Image.Size.Width, tip.Y - iv.Image.Size.Height / 2, iv.Image.Size.Width,
                   iv.Image.Size.Height);
                    break;
                case "left":
                    iv.Frame = new CGRect(tip.X, tip.Y - iv.Image.Size.Height / 2, iv.Image.Size.Width,
                        iv.Image.Size.Height);
                    break;
            }

            AddSubview(iv);
            linksComponents.Add(iv);
        }

        /// <summary>
        /// Wraps a horizontal or vertical segment in its own view and returns it for the caller to
        /// record.
        /// </summary>
        private LineView AddLine(CGPoint from, CGPoint to, object userObject, NSColor color)
        {
            // The 1-point frame is grown by 3 points on each side, which gives room to stroke and
            // a wider double-click target. For example, (100,50)–(140,50) gives the frame
            // (97,47,46,7).
            var rect = createLineFrameFromPoints(from, to);
            rect.Inflate(3,3);
            // Endpoints are made relative to the frame: in that example from becomes (3,3) and to
            // becomes (43,3).
            from.X = from.X - rect.X;
            from.Y = from.Y - rect.Y;
            to.X = to.X - rect.X;
            to.Y = to.Y - rect.Y;
            var lineView = new LineView
            {
                color = color,
                from = from,
                to = to,
                Frame = rect,
                userObject = userObject
            };

            AddSubview(lineView);
            return lineView;
        }

        /// <summary>
        /// Draws one dependency as connected horizontal and vertical segments plus an arrow at the
        /// successor, with each segment's view recorded in linksComponents. Every segment shares X
        /// or Y with the one before it, as createLineFrameFromPoints requires.
        /// </summary>
        private void AddTaskLink(TaskBarRow from, TaskBarRow to, RelationEnum relationType, NSColor color)
        {
            LineView newLine = null;
            CGPoint tip = new CGPoint();
            CGPoint tip1 = new CGPoint();
            // Stored on every segment so a double-click on any part opens this dependency.
            var userObject = new Tuple<Task, Task>(from.task, to.task);
            switch (relationType)
            {
                // Finish-to-start runs from the predecessor's right-edge midpoint to 3 points past
                // the successor's left edge, then down or up to the successor bar.
                case RelationEnum.FS:
                    tip1.X = from.barFrame.Right;
                    tip1.Y = from.barFrame.Top + from.barFrame.Height / 2;
                    // When the successor starts left of the predecessor's end, the first leg stops
                    // 3 points past the predecessor. A detour below follows.
                    tip.X = to.barFrame.Left < from.barFrame.Right ? tip1.X + 3 : to.barFrame.Left + 3;
                    tip.Y = tip1.Y;
                    newLine = AddLine(tip1, tip, userObject, color);

                    linksComponents.Add(newLine);

                    // The detour goes vertically to the predecessor row's top or bottom, then
                    // horizontally back to 3 points past the successor's left.
                    if (to.barFrame.Left < from.barFrame.Right)
                    {
                        tip1.X = tip.X;
                        // from.Frame.Height is the row height, so a successor below leads to the
                        // bottom of the predecessor's row and one above leads to its top.
                        tip.Y = from.barFrame.Top + (to.barFrame.Top > from.barFrame.Top ? from.Frame.Height : 0);
                        newLine = AddLine(tip1, tip, userObject, color);
                        linksComponents.Add(newLine);

                        tip1.Y = tip.Y;
                        tip.X = to.barFrame.Left + 3;
                        newLine = AddLine(tip1, tip, userObject, color);
                        linksComponents.Add(newLine);
                    }

                    //draw a vertical to Top of to.bar at x=tip.X
                    tip1.X = tip.X;
                    // The last vertical ends on the successor bar's top when it lies lower, or on
                    // its bottom when it lies higher.
                    tip.Y = to.barFrame.Top + (to.barFrame.Top < from.barFrame.Top ? to.barFrame.Height : 0);
                    newLine = AddLine(tip1, tip, userObject, color);

                    linksComponents.Add(newLine);

                    // The arrow points up when the successor is above the predecessor, otherwise
                    // down.
                    AddLinkArrow(tip, from.barFrame.Top > to.barFrame.Top ? "up" : "down", color);

                    break;
                // Start-to-start goes out to 7 points left of the leftmost of the two bars, along
                // to the successor's midline, and into its left edge.
                case RelationEnum.SS:
                    tip1.X = from.barFrame.Left;
                    tip1.Y = from.barFrame.Top + from.barFrame.Height / 2;
                    // The 7-point step uses the leftmost start so the line clears both bars.
                    tip.X = (float)(Math.Min(from.barFrame.Left, to.barFrame.Left) - 7);
                    tip.Y = tip1.Y;
                    newLine = AddLine(tip1, tip, userObject, color);

                    linksComponents.Add(newLine);

                    tip1.X = tip.X;
                    tip.Y = to.barFrame.Top + to.barFrame.Height / 2;
                    newLine = AddLine(tip1, tip, userObject, color);
                    linksComponents.Add(newLine);

                    tip1.Y = tip.Y;
                    tip.X = to.barFrame.Left;
                    newLine = AddLine(tip1, tip, userObject, color);
                    linksComponents.Add(newLine);

                    AddLinkArrow(tip, "right", color);

                    break;
                // Finish-to-finish mirrors start-to-start on the right, 7 points past the further
                // right edge, ending on the successor's right edge.
                case RelationEnum.FF:
                    tip1.X = from.barFrame.Right;
                    tip1.Y = from.barFrame.Top + from.barFrame.Height / 2;
                    // The 7-point step uses the rightmost finish so the line clears both bars.
                    tip.X = (float)(Math.Max(from.barFrame.Right, to.barFrame.Right) + 7);
                    tip.Y = tip1.Y;

                    newLine = AddLine(tip1, tip, userObject, color);
                    linksComponents.Add(newLine);

                    tip1.X = tip.X;
                    tip.Y = to.barFrame.Top + to.barFrame.Height / 2;
                    newLine = AddLine(tip1, tip, userObject, color);
                    linksComponents.Add(newLine);

                    tip1.Y = tip.Y;
                    tip.X = to.barFrame.Right;
                    newLine = AddLine(tip1, tip, userObject, color);
                    linksComponents.Add(newLine);

                    AddLinkArrow(tip, "left", color);
                    break;
                // Start-to-finish leaves 3 points left of the predecessor and turns at its row
                // edge. It then crosses to 7 points past the successor's right edge and enters
                // that edge from the right.
                case RelationEnum.SF:
                    tip1.X = from.barFrame.Left;
                    tip1.Y = from.barFrame.Top + from.barFrame.Height / 2;
                    // The first leg is only 3 points long and leads into the vertical that reaches
                    // the predecessor's row edge.
                    tip.X = from.barFrame.Left - 3;
                    tip.Y = tip1.Y;
                    newLine = AddLine(tip1, tip, userObject, color);

                    linksComponents.Add(newLine);

                    tip1.X = tip.X;
                    // Turns at the predecessor row's bottom when the successor is lower, otherwise
                    // at its top, as the finish-to-start detour does.
                    tip.Y = from.barFrame.Top + (to.barFrame.Top > from.barFrame.Top ? from.Frame.Height : 0);
                    newLine = AddLine(tip1, tip, userObject, color);
                    linksComponents.Add(newLine);

                    tip1.Y = tip.Y;
                    // Goes past the successor's right edge so the last leg enters it from the
                    // right.
                    tip.X = to.barFrame.Right + 7;
                    newLine = AddLine(tip1, tip, userObject, color);
                    linksComponents.Add(newLine);

                    tip1.X = tip.X;
                    tip.Y = to.barFrame.Top + to.barFrame.Height / 2;
                    newLine = AddLine(tip1, tip, userObject, color);
                    linksComponents.Add(newLine);

                    tip1.Y = tip.Y;
                    tip.X = to.barFrame.Right;
                    newLine = AddLine(tip1, tip, userObject, color);
                    linksComponents.Add(newLine);

                    AddLinkArrow(tip, "left", color);


                    break;
            }
        }

        /// <summary>
        /// Returns a 1-point-thick rectangle for a vertical or horizontal segment: (10,5)–(10,20)
        /// gives (10,5,1,15). A diagonal throws, and equal points give a zero-length vertical.
        /// </summary>
        private CGRect createLineFrameFromPoints(CGPoint a, CGPoint b)
        {
            if (a.X == b.X)
            {
                return new CGRect(
                a.X
                , (float)Math.Min(a.Y, b.Y)
                , 1
                , (float)Math.Abs(a.Y - b.Y)
                );
            }
            else if (a.Y == b.Y)
            {
                return new CGRect((float)Math.Min(a.X, b.X)
                , a.Y
                , (float)Math.Abs(a.X - b.X)
                , 1
                );
            }

            throw new Exception("only vertical or horizontal lines");
        }

        /// <summary>
        /// Draws one straight line between two points held in its own coordinates. It is used for
        /// link segments and for the rubber-band link line.
        /// </summary>
        private class LineView : NSView
        {
            public CGPoint from;
            public CGPoint to;
            public object userObject;
            /// <summary>
            /// Returns null so clicks pass through lines to the table.
            /// </summary>
            public override NSView HitTest(CGPoint aPoint)
            {
                return null;
            }
            public NSColor color = NSColor.Black;
            public float lineWidth = 1;

            public LineView()
            {
            }

            /// <summary>
            /// The table is flipped but this view is not, so each y is turned into Bounds.Height −
            /// y to draw at the intended position.
            /// </summary>
            public override void DrawRect(CGRect dirtyRect)
            {
                base.DrawRect(dirtyRect);
                color.SetStroke();
                NSBezierPath path = new NSBezierPath();
                path.MoveTo(new CGPoint(from.X, Bounds.Height - from.Y));
                path.LineTo(new CGPoint(to.X, Bounds.Height - to.Y));
                path.LineWidth = lineWidth;
                path.Stroke();
            }

            /// <summary>
            /// Used for the rubber-band line: the frame starts at the origin and reaches 2 points
            /// past the larger coordinate of both points, so from and to need no shifting.
            /// </summary>
            public void Reframe()
            {
                Frame = new CGRect(new CGPoint(), new CGSize(Math.Max(from.X, to.X) + 2, Math.Max(from.Y, to.Y) + 2));
            }
        }

        /// <summary>
        /// Fills the background with one light rectangle per nonworking interval, spanning start to
        /// end offset. It adds a 2-point dashed gray separator at each separator offset.
        /// </summary>
        private NSView createBackgroundView(NSView back, CommonAppLogic.GanttChartViewModelPackage.GanttBackgroundViewModelPackage backgroundPackage)
        {
            var c = NSColor.FromCalibratedRgba(239 / 255f, 242 / 255f, 247 / 255f, 1);

            foreach (var offs in backgroundPackage.nonworkingIntervalsOffsets)
            {
                // Item1 and Item2 are left and right x offsets, so the width is their difference.
                // The height is 1 point short of the background.
                var cbv = new CustomBackgroundNSView(new CGRect(offs.Item1, 0, offs.Item2 - offs.Item1, back.Frame.Height - 1))
                {
                    backgroundColor = c
                };
                back.AddSubview(cbv);
            }

            foreach (var offs in backgroundPackage.verticalSeparatorsOffsets)
            {
                // Separators run the full background height.
                var cbv = new DashedVerticalNSView(new CGRect(offs, 0, 2, back.Bounds.Height))
                {
                    color = NSColor.Gray
                };
                back.AddSubview(cbv);
            }

            return back;
        }

        /// <summary>
        /// Exported under the standard action selector so Undo is routed here through the responder
        /// chain. It does nothing when the document has no undo action.
        /// </summary>
        [Export("undo:")]
        public void undo(NSObject sender)
        {
            ((MyDocument)NSDocumentController.SharedDocumentController.DocumentForWindow(Window)).UndoAction?.Invoke();
        }

        [Export("redo:")]
        public void redo(NSObject sender)
        {
            ((MyDocument)NSDocumentController.SharedDocumentController.DocumentForWindow(Window)).RedoAction?.Invoke();
        }

        /// <summary>
        /// Vertical dashed line: filled stripes step points tall, spaced every 2 × step points,
        /// over a clear fill.
        /// </summary>
        public class DashedVerticalNSView : NSView
        {
            public NSColor color;
            public int step = 3;

            public DashedVerticalNSView()
            {
            }

            public DashedVerticalNSView(NSCoder coder) : base(coder)
            {
            }

            public DashedVerticalNSView(NativeHandle handle) : base(handle)
            {
            }

            public DashedVerticalNSView(CGRect frame) : base(frame)
            {
            }

            /// <summary>
            /// Dashes are counted from the dirty rect's top, so with step 3 and top 0 it fills 0–3,
            /// 6–9, and so on across the dirty width.
            /// </summary>
            public override void DrawRect(CGRect dirtyRect)
            {
                NSColor.Clear.SetFill();
                NSGraphics.RectFill(dirtyRect);
                if (color != null)
                {
                    int i = (int)dirtyRect.Top;
                    color.SetFill();
                    while (i < dirtyRect.Bottom)
                    {
                        NSGraphics.RectFill(new CGRect(dirtyRect.Left, i, dirtyRect.Width, step));
                        i += step * 2;
                    }
                }
                base.DrawRect(dirtyRect);
            }
        }

        /// <summary>
        /// Gives the view model text sizes by sizing a temporary NSTextField to the text. Sizes are
        /// truncated to whole points and args is ignored.
        /// </summary>
        public class MeasureProvider : ITextMeasureProvider
        {
            public MPPSize measureText(string text, object[] args = null)
            {
                MPPSize ret;
                using (var t = new NSTextField())
                {
                    t.StringValue = text;
                    t.SizeToFit();
                    ret.Width = (int)t.Frame.Width;
                    ret.Height = (int)t.Frame.Height;
                }
                return ret;
            }
        }


        /// <summary>
        /// Reports a fixed row count given at construction; cell content comes from the delegate.
        /// </summary>
        private class GanttChartViewDataSource : NSTableViewDataSource
        {
            private int totalRows;
            public GanttChartViewDataSource(int totalRows)
            {
                this.totalRows = totalRows;
            }

            public override nint GetRowCount(NSTableView tableView)
            {
                return totalRows;
            }
        }

        /// <summary>
        /// Supplies row views either from a flat list of bars or, as Populate uses it, from a list
        /// of bar lists per row. The mode depends on which constructor ran.
        /// </summary>
        private class GanttChartViewDelegate : NSTableViewDelegate
        {
            private List<TaskBarRow> barRows;
            private List<List<TaskBarRow>> barsForRows;

            public GanttChartViewDelegate(List<TaskBarRow> bars)
            {
                barRows = bars;
            }

            public GanttChartViewDelegate(List<List<TaskBarRow>> bars)
            {
                barsForRows = bars;
            }

            /// <summary>
            /// Rows outside the list get null. The mouse handlers treat an empty or missing view as
            /// "no bar".
            /// </summary>
            public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
            {
                if (barRows == null)
                {
                    if (barsForRows.Count > row)
                    {
                        var baseView = new NSView();

                        // Starts from extreme values so the first bar sets them. The container's
                        // frame uses the smallest left, the largest width and the largest height
                        // of its bars.
                        nfloat left = int.MaxValue;
                        nfloat width = int.MinValue;
                        nfloat height = int.MinValue;

                        foreach (var tbr in barsForRows[(int)row])
                        {
                            if (tbr.Frame.Left < left)
                            {
                                left = tbr.Frame.Left;
                            }
                            if (tbr.Frame.Width > width)
                            {
                                width = tbr.Frame.Width;
                            }
                            if (tbr.Frame.Height > height)
                            {
                                height = tbr.Frame.Height;
                            }
                            // Adding a bar to a new container takes it out of any earlier one, so
                            // each bar view shows in only one row container at a time.
                            baseView.AddSubview(tbr);
                        }

                        // An empty row list keeps the extreme starting values in the frame and has
                        // no subviews.
                        baseView.Frame = new CGRect(left, 0, width, height);
                        return baseView;
                    }
                    return null;
                }
                else {
                    if (barRows.Count > row)
                    {
                        var view = barRows[(int)row] as TaskBarRow;
                        return view;
                    }

                    return null;
                }
            }
        }

        #region Task Bars
        /// <summary>
        /// One task's bar within a row: the bar, optional labels, start and end bullets, progress
        /// and preview overlays, and the edit permissions.
        /// </summary>
        private class TaskBarRow : NSView
        {
            /// <summary>
            /// The task's row comes from tasksToRows, so barFrame and barFrameWithBullets need this
            /// task present there.
            /// </summary>
            public Task task;
            public NSView bar;
            public NSView percentBar;
            /// <summary>
            /// X of the progress edge: offset + width × percent / 100, for example 100 + 200 × 25 /
            /// 100 = 150. SetPercent updates it during drags.
            /// </summary>
            public int percentLeftLocation;
            public GanttChartView ganttChartView;
            /// <summary>
            /// Keeps the original offset and width, which the drag previews use as their base.
            /// </summary>
            public CommonAppLogic.GanttChartViewModelPackage.GanttBarViewModelPackage package;
            /// <summary>
            /// Computed per task from the library's field-editability check. Dates also govern
            /// finish and start drags.
            /// </summary>
            public bool canEditPercent;
            public bool canEditDates;
            public bool canEditLinks;
            private NSTextField rightLabel;
            private NSView endBullet;

            /// <summary>
            /// Bullets widen the bar's hit area and preview by fixed margins.
            /// </summary>
            public bool IsStartBullet;
            public bool IsEndBullet;

            /// <summary>
            /// Dragged-dates preview. It lives in the row container, and MouseUp reads its edges.
            /// </summary>
            public NSView previewBar;
            /// <summary>
            /// When true, DrawRect outlines the bar; this highlights the link source and target.
            /// </summary>
            public bool drawBarFrame;


            /// <summary>
            /// Returns null so clicks pass through to the table.
            /// </summary>
            public override NSView HitTest(CGPoint aPoint)
            {
                return null;
            }

            /// <summary>
            /// Builds the tooltip once and caches it in the task's TooltipText. Baseline details
            /// are added only for a non-summary, non-milestone task on a tracking Gantt screen
            /// whose bar styles include one that starts from the baseline start.
            /// </summary>
            public string GetTooltipInformation() {
                bool hasBTooltip = false;
                var summaryText = "";
                // The basic part is built only while the cached text is empty, so later calls
                // reuse it.
                if (task.TooltipText == string.Empty) {
                    string t = "";
                    t += "\tTask\t\n\n";
                    t += "Task: " + task.Name + "\n";
                    t += "Task Start: " + task.Start + "\n";
                    t += "Task Finish: " + task.Finish + "\n";
                    t += "Duration: " + task.Duration + "\n";
                    task.TooltipText = t;
                }

                // Baseline text is prepared only while its cache is empty and a baseline start
                // with a real date exists.
                if (task.BaselineTooltipText == string.Empty && (task.BaselineStart != null) && (task.BaselineStart.Date != DateTime.MinValue)) {
                    summaryText = "";
                    summaryText += "\n\tBaseline\t\n\n";
                    summaryText += "Task: " + task.Name;
                    if (task.BaselineStart != null) {
                        summaryText += "\nBaseline Start: " + task.BaselineStart;
                    }

                    if (task.BaselineFinish != null) {
                        summaryText += "\nBaseline Finish: " + task.BaselineFinish;
                    }

                    if (task.BaselineDuration != null) {
                        summaryText += "\nDuration: " + task.BaselineDuration;
                    }
                }

                // The loop stops at the first bar style that starts from the baseline start.
                if (!task.Summary && !task.Milestone && ganttChartView.Screen is TrackingGanttScreen) {
                    foreach (BarStyleGanttChart bGT in task.ParentFile.ActiveViewData.BarStyles) {
                        if (bGT.Style_From == Column.TASK_BASELINE_START) {
                            hasBTooltip = true;
                            break;
                        }
                    }
                }
               
                // Must come before the next line, because that line fills BaselineTooltipText and
                // turns this condition false. Together the two lines make the baseline part append
                // only once.
                task.TooltipText += (hasBTooltip && task.BaselineTooltipText == string.Empty) ? summaryText : "";
                task.BaselineTooltipText += (hasBTooltip && task.BaselineTooltipText == string.Empty) ? summaryText : "";

                return task.TooltipText;
            }

            /// <summary>
            /// Builds the bar and its decorations from the package, sizes the row, sets tooltips
            /// and reads edit permissions.
            /// </summary>
            public TaskBarRow(CommonAppLogic.GanttChartViewModelPackage.GanttBarViewModelPackage barPackage, int rowHeight, GanttChartView gview)
            {
                ganttChartView = gview;
                package = barPackage;
                task = barPackage.task;
                // A null task, or a hidden bar that is not recurring, returns early with bar still
                // null. The mouse handlers skip such rows by checking bar.
                if (task.IsNull || task.HideBar && !task.Recurring) return;

                IsStartBullet = barPackage.startBulletShape > 0;
                IsEndBullet = barPackage.endBulletShape > 0;
                
                // Without a bar color the bar is an invisible full-height view that still gives
                // geometry. With a color it is built and then centered vertically.
                if (barPackage.barColor == null)
                {
                    bar = new NSView(new CGRect(barPackage.offset, 0, barPackage.width, rowHeight));
                }
                else
                {
                    bar = constructBar(barPackage.offset, barPackage.width, barPackage.barShape, barPackage.barPattern,
                        NSColor.FromCalibratedRgba(barPackage.barColor.R / 255f, barPackage.barColor.G / 255f,
                            barPackage.barColor.B / 255f, 1));
                    // Centered and rounded to whole points: a 10-point bar in a 22-point row lands
                    // at y 6.
                    bar.Frame = new CGRect(new CGPoint((int)bar.Frame.Left, (int)((rowHeight - bar.Frame.Height) / 2)), bar.Frame.Size);
                }
                AddSubview(bar);
                // Percent progress is based on the bar's built width and the package offset.
                percentLeftLocation = barPackage.offset + (int)(bar.Frame.Width * (float)task.PercentComplete.Percent / 100);

                NSTextField insideLabel = null;
                if (!string.IsNullOrWhiteSpace(barPackage.textBarInside))
                {
                    insideLabel = new NSTextField();
                    insideLabel.Editable = false;
                    insideLabel.BackgroundColor = NSColor.Clear;
                    insideLabel.Bordered = false;
                    insideLabel.StringValue = barPackage.textBarInside;
                    insideLabel.SizeToFit();
                    insideLabel.Frame = new CGRect(bar.Frame.Left + 3, (rowHeight - insideLabel.Frame.Height) / 2, insideLabel.Frame.Width, insideLabel.Frame.Height);
                    AddSubview(insideLabel);
                }

                rightLabel = null;
                if (!string.IsNullOrWhiteSpace(barPackage.textBarRight))
                {
                    rightLabel = new NSTextField();
                    rightLabel.Editable = false;
                    rightLabel.BackgroundColor = NSColor.Clear;
                    rightLabel.Bordered = false;
                    rightLabel.StringValue = barPackage.textBarRight;
                    rightLabel.SizeToFit();
                    // The right label sits 10 points past the bar. When it exists, the inside
                    // label is resized to the bar's width.
                    rightLabel.Frame = new CGRect(bar.Frame.Right + 10, (rowHeight - rightLabel.Frame.Height) / 2, rightLabel.Frame.Width, rightLabel.Frame.Height);
                    AddSubview(rightLabel);
                    if (insideLabel != null)
                    {
                        insideLabel.Frame = new CGRect(bar.Frame.Left + 3, (rowHeight - insideLabel.Frame.Height) / 2, bar.Frame.Width, insideLabel.Frame.Height);
                    }
                }

                NSTextField leftLabel = null;
                if (!string.IsNullOrWhiteSpace(barPackage.textBarLeft))
                {
                    leftLabel = new NSTextField();
                    leftLabel.Editable = false;
                    leftLabel.BackgroundColor = NSColor.Clear;
                    leftLabel.Bordered = false;
                    leftLabel.StringValue = barPackage.textBarLeft;
                    leftLabel.SizeToFit();

                    // The left label ends 5 points before the bar's left edge.
                    leftLabel.Frame = new CGRect(bar.Frame.Left - leftLabel.Frame.Width - 5, (rowHeight - leftLabel.Frame.Height) / 2, leftLabel.Frame.Width, leftLabel.Frame.Height);
                    AddSubview(leftLabel);
                }

                // The row's width reaches the right label's end if there is one, otherwise the
                // bar's end.
                Frame = new CGRect(0, 0, rightLabel != null ? rightLabel.Frame.Right : bar.Frame.Right, rowHeight);
                var tooltip = GetTooltipInformation();
                // Bullets are centered on the midpoints of the bar's left and right edges and
                // share the bar's tooltip.
                if (barPackage.startBulletShape > 0)
                {
                    var startBullet = new BarBullet(new CGPoint(bar.Frame.Left, bar.Frame.Top + bar.Frame.Height / 2), barPackage.startBulletShape, barPackage.startBulletType, NSColor.FromCalibratedRgba(barPackage.startBulletColor.R / 255f, barPackage.startBulletColor.G / 255f, barPackage.startBulletColor.B / 255f, 1));
                    AddSubview(startBullet);
                    startBullet.ToolTip = tooltip;
                }

                if (barPackage.endBulletShape > 0)
                {
                    endBullet = new BarBullet(new CGPoint(bar.Frame.Right, bar.Frame.Top + bar.Frame.Height / 2), barPackage.endBulletShape, barPackage.endBulletType, NSColor.FromCalibratedRgba(barPackage.endBulletColor.R / 255f, barPackage.endBulletColor.G / 255f, barPackage.endBulletColor.B / 255f, 1));
                    AddSubview(endBullet);
                    endBullet.ToolTip = tooltip;
                }

                // Permissions are read for the percentage, start and predecessor fields in the
                // Gantt chart screen.
                canEditPercent = MPPFile.IsFieldEditable(ClassType.Task, (int)FieldsTask.PERCENTAGE, task, ScreenTypes.GanttChart, false);
                canEditDates = MPPFile.IsFieldEditable(ClassType.Task, (int)FieldsTask.START, task, ScreenTypes.GanttChart, false);
                canEditLinks = MPPFile.IsFieldEditable(ClassType.Task, (int)FieldsTask.PREDECESSORS, task, ScreenTypes.GanttChart, false);
                //Tooltip
                bar.ToolTip = tooltip;
            }

            private NSView constructBar(int offset, int width, int shape, int pattern, NSColor color, int padding = 0)
            {
                return MiddleBarBuilder.Build(offset, width, shape, pattern, color, padding);
            }

            /// <summary>
            /// Shifts every subview by the same amount so the bar's left lands at offset: a bar at
            /// 100 moved to offset 130 moves everything 30 points right.
            /// </summary>
            public void SetStart(int offset)
            {
                var difference = bar.Frame.Left;
                foreach (var subview in Subviews)
                {
                    subview.Frame = new CGRect(new CGPoint(subview.Frame.Left - difference + offset, subview.Frame.Location.Y), subview.Frame.Size);
                }
            }

            /// <summary>
            /// Rebuilds the bar from the original offset to the given finish x. The finish is not
            /// allowed left of the start, and a zero width or no color gives a plain view. It then
            /// shifts the right label and end bullet.
            /// </summary>
            public void SetFinish(int offset)
            {
                if (offset < package.offset)
                {
                    offset = package.offset;
                }
                bar.RemoveFromSuperview();
                // A zero width takes the plain-view branch, so constructBar never gets an empty
                // width.
                if (package.barColor == null || offset - package.offset <= 0)
                {
                    bar = new NSView(new CGRect(package.offset, 0, offset - package.offset, Bounds.Height));
                }
                else
                {
                    bar = constructBar(package.offset, offset - package.offset, package.barShape, package.barPattern,
                        NSColor.FromCalibratedRgba(package.barColor.R / 255f, package.barColor.G / 255f,
                            package.barColor.B / 255f, 1));
                    bar.Frame = new CGRect(new CGPoint((int)bar.Frame.Left, (int)((Bounds.Height - bar.Frame.Height) / 2)), bar.Frame.Size);
                }

                AddSubview(bar);

                var difference = bar.Frame.Right;

                if (rightLabel != null)
                {
                    rightLabel.Frame = new CGRect(new CGPoint(rightLabel.Frame.Left - difference + offset, rightLabel.Frame.Location.Y), rightLabel.Frame.Size);
                }

                if (endBullet != null)
                {
                    endBullet.Frame = new CGRect(new CGPoint(endBullet.Frame.Left - difference + offset, endBullet.Frame.Location.Y), endBullet.Frame.Size);
                }
            }

            /// <summary>
            /// Replaces the dark progress overlay with one of the given width, clamped to the range
            /// 0 to the bar width. At 0 the overlay is removed and percentLeftLocation keeps its
            /// old value.
            /// </summary>
            public void SetPercent(int w)
            {
                if (w < 0)
                {
                    w = 0;
                }

                if (w > bar.Frame.Width)
                {
                    w = (int)bar.Frame.Width;
                }

                if (percentBar != null)
                {
                    percentBar.RemoveFromSuperview();
                    percentBar = null;
                }

                if (w == 0) return;

                // Moves the percent hit zone with the progress edge, so cursor and drag follow the
                // new position.
                percentLeftLocation = package.offset + w;
                if (percentBar == null)
                {
                    // The overlay is 2 points wider and starts 1 point left of the bar. It is
                    // added to the row container, where MouseUp reads its width.
                    percentBar = constructBar(package.offset, w + 2, 3, 0, NSColor.DarkGray, 1);
                    percentBar.Frame = new CGRect(bar.Frame.X - 1, bar.Frame.Y, w + 2, percentBar.Frame.Height);
                    Superview.AddSubview(percentBar);
                }
            }

            /// <summary>
            /// Replaces the preview overlay with one at x of width w. A negative or zero width
            /// leaves no preview.
            /// </summary>
            public void SetPreviewBar(int x, int w)
            {
                if (w < 0)
                {
                    w = 0;
                }

                if (previewBar != null)
                {
                    previewBar.RemoveFromSuperview();
                    previewBar = null;
                }

                if (w == 0) return;

                if (previewBar == null)
                {
                    // Added to the row container, so its frame is in the same space as the bar's
                    // frame.
                    previewBar = constructBar(package.offset, w, 1, 0, NSColor.DarkGray, 0);
                    previewBar.Frame = new CGRect(x, bar.Frame.Y, w, previewBar.Frame.Height);
                    Superview.AddSubview(previewBar);
                }
            }

            /// <summary>
            /// Returns the bar's rectangle in table coordinates, widened for bullets. It is used
            /// for link hit tests and double-click detection.
            /// </summary>
            public CGRect barFrameWithBullets {
                get {
                	var left = bar.Frame.Left;
                	var width = bar.Frame.Width;
                	// A start bullet adds 5 points on the left, stopping at 0; an end bullet adds
                	// 5 on the right.
                	if(IsStartBullet) {
                		if(left - 5 >= 0)
                		{
                			left = left - 5;
                		}
                		else {
                		    left = 0;
                		}
                		width += 5;
                	}
                	
                	if(IsEndBullet) {
                		width += 5;
                	}
                	
                	// A zero-width bar with one bullet would be 5 wide, so it is widened to 10.
                	if((IsStartBullet || IsEndBullet) ) {
                		if ((width == 5)) {
                			width = 10;
                		}
                	}

                    // Y is the row's top plus half the gap plus the bar's y in the row. With the
                    // default layout, row 3 gives 69 + 0.5 + bar top.
                    return new CGRect(left, ganttChartView.RectForRow(ganttChartView.tasksToRows[task]).Top + ganttChartView.IntercellSpacing.Height / 2 + bar.Frame.Top, width, bar.Frame.Height);
                }
            }

            /// <summary>
            /// The same conversion without bullet margins; it is used for edge hit zones and link
            /// anchors.
            /// </summary>
            public CGRect barFrame {
                get {
                	var left = bar.Frame.Left;
                	var width = bar.Frame.Width;
                	

                    return new CGRect(left, ganttChartView.RectForRow(ganttChartView.tasksToRows[task]).Top + ganttChartView.IntercellSpacing.Height / 2 + bar.Frame.Top, width, bar.Frame.Height);
                }
            }

            /// <summary>
            /// When drawBarFrame is set, strokes a gray rectangle one point outside the bar. It
            /// also sets the global default path line width to 1.
            /// </summary>
            public override void DrawRect(CGRect dirtyRect)
            {
                base.DrawRect(dirtyRect);

                if (drawBarFrame)
                {
                    NSColor.Gray.SetStroke();
                    NSBezierPath.DefaultLineWidth = 1;
                    var left = bar.Frame.Left;
                	var width = bar.Frame.Width;
                	if(IsStartBullet) {
                		if(left - 5 >= 0)
                		{
                			left = left - 5;
                		}
                		else {
                            left = 0;
                		}
                		width += 5;
                	}
                	
                	if(IsEndBullet) {
                		width += 5;
                	}
                	
                	if((IsStartBullet || IsEndBullet)) {
                		if (width == 5) {
                			width = 10;
                		}
                	}
                	// The outline is capped at the bar's right edge, so only the start-bullet
                	// margin widens it.
                	if(left + width >= bar.Frame.Right) {
                		width = bar.Frame.Right - left;
                	}
                    var rect = new CGRect(left, bar.Frame.Y, width, bar.Frame.Height);
                    rect.Inflate(1,1);
                    NSBezierPath.StrokeRect(rect);
                }
            }
        }
        #endregion
    }
}
