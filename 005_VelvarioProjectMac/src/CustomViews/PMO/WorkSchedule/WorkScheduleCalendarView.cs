/*
 * Hosts a WorkScheduleCalendarControl inside an AppKit view and translates between the two. AppKit
 * drawing, mouse-up, mouse-move and arrow-key events are converted into the control's own
 * coordinates and key values and passed to it. The control asks for repaints through its
 * Invalidate delegate. Its SelectionChanged and MonthChanged events are re-raised through this
 * view's public fields, and callers choose the team member and month through SetTeamMember and
 * SetDate.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using AlveTra;
using AlveTra.PMO.WorkScheduleCalendar;
using AlveTra.PMO.WorkScheduleCalendar.Models;
using AlveTra.PseudoDrawing;
using AlveTra.PseudoInteractions;

namespace Velvario.ProjectMac.CustomViews.PMO.WorkSchedule
{
    [Register("WorkScheduleCalendarView")]
    public class WorkScheduleCalendarView : NSView
    {
        /// <summary>
        /// These are public delegate fields rather than events, so any holder can assign or invoke
        /// them; handlers receive the control as sender, not this view.
        /// </summary>
        public EventHandler<WorkScheduleCalendarSelectionChangedEventArgs> SelectionChanged;
        public EventHandler MonthChanged;

        private NSTrackingArea m_TrackingArea;
        private WorkScheduleCalendarControl m_WorkScheduleCalendarControl = new WorkScheduleCalendarControl();

        public WorkScheduleCalendarView() {
            Initialize();
        }

        public WorkScheduleCalendarView(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public WorkScheduleCalendarView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        private void Initialize()
        {
            this.AcceptsTouchEvents = true;
            // InVisibleRect makes AppKit follow the view's visible rect as it changes, so the
            // Bounds captured here need no refresh on resize; MouseMoved is listed because without
            // it MouseMoved would not be delivered.
            this.m_TrackingArea = new NSTrackingArea(this.Bounds, NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.CursorUpdate | NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.InVisibleRect, this, null);
            this.AddTrackingArea(this.m_TrackingArea);


            // The control has no AppKit access, so it repaints by calling back here, and the whole
            // bounds is marked dirty whatever part changed.
            m_WorkScheduleCalendarControl.Invalidate = delegate ()
            {
                this.SetNeedsDisplayInRect(this.Bounds);
            };


            m_WorkScheduleCalendarControl.BackgroundColor = Color.Transparent;
            m_WorkScheduleCalendarControl.SelectionChanged += WorkScheduleCalendar_SelectionChanged;
            m_WorkScheduleCalendarControl.MonthChanged += WorkScheduleCalendar_MonthChanged;
        }

        private void WorkScheduleCalendar_SelectionChanged(object sender, WorkScheduleCalendarSelectionChangedEventArgs e)
        {
            SelectionChanged?.Invoke(sender, e);
        }

        private void WorkScheduleCalendar_MonthChanged(object sender, EventArgs e)
        {
            MonthChanged?.Invoke(sender, e);
        }

        public override bool AcceptsFirstResponder()
        {
            return true;
        }

        public override void DrawRect(CGRect dirtyRect)
        {
            base.DrawRect(dirtyRect);
            var gc = NSGraphicsContext.CurrentContext.CGContext;

            // Clip, ClipBounds, VisibleClipBounds, Bounds and SetClip are all forced to the full
            // view starting at (0,0), truncated to whole points, so the control lays out against
            // the entire view even when dirtyRect is smaller; a view 300.7 wide is treated as 300
            // wide.
            OSXGraphics graphics = new OSXGraphics(dirtyRect);
            graphics.Clip = new AlveTra.Rectangle(0, 0, (int) this.Bounds.Width, (int) this.Bounds.Height);
            graphics.ClipBounds = new AlveTra.Rectangle(0, 0, (int) this.Bounds.Width, (int) this.Bounds.Height);
            graphics.VisibleClipBounds = new AlveTra.Rectangle(0, 0, (int) this.Bounds.Width, (int) this.Bounds.Height);
            graphics.Bounds = new CGRect(0, 0, (int) this.Bounds.Width, (int) this.Bounds.Height);
            graphics.SetClip(new AlveTra.Rectangle(0, 0, (int) this.Bounds.Width, (int) this.Bounds.Height), CombineMode.Replace);

            m_WorkScheduleCalendarControl.Draw(graphics);
        }

        public override void MouseUp(NSEvent theEvent)
        {
            // Passing null converts from window coordinates into this view's coordinates; the Y
            // flip happens afterwards in LocationForPCL.
            CGPoint cursorLocation = this.ConvertPointFromView(theEvent.LocationInWindow, null);
            Point location = LocationForPCL(cursorLocation);
            m_WorkScheduleCalendarControl.OnMouseUp(location.X, location.Y);
        }

        public override void MouseMoved(NSEvent theEvent)
        {
            CGPoint cursorLocation = this.ConvertPointFromView(theEvent.LocationInWindow, null);
            Point location = LocationForPCL(cursorLocation);
            m_WorkScheduleCalendarControl.OnMouseMove(location.X, location.Y);
        }

        public override void KeyDown(NSEvent theEvent)
        {
            // https://stackoverflow.com/questions/3202629/where-can-i-find-a-list-of-mac-virtual-key-codes

            switch (theEvent.KeyCode)
            {
                case 126: // Up
                    m_WorkScheduleCalendarControl.OnKeyDown(Keys.Up);
                    break;

                case 125: // Down
                    m_WorkScheduleCalendarControl.OnKeyDown(Keys.Down);
                    break;

                case 123: // Left
                    m_WorkScheduleCalendarControl.OnKeyDown(Keys.Left);
                    break;

                case 124: // Right
                    m_WorkScheduleCalendarControl.OnKeyDown(Keys.Right);
                    break;

                // Keys other than the four arrows go to the base class, so they continue up the
                // responder chain.
                default:
                    base.KeyDown(theEvent);
                    break;
            }
        }

        /// <summary>
        /// Flips AppKit's bottom-up Y into the control's top-down Y and truncates both values to
        /// ints: in a view 300 high, a click at y 40.6 becomes 40 and then 300 - 40 = 260.
        /// </summary>
        private Point LocationForPCL(CGPoint cursorLocation)
        {
            return new Point((int) cursorLocation.X, (int) (this.Bounds.Height - (int) cursorLocation.Y));
        }


        public void SetTeamMember(string emailAddr) {
            m_WorkScheduleCalendarControl.TeamMemberEmailAddress = emailAddr;
        }

        /// <summary>
        /// Reduces any day to the first of its month before passing it on, so the 17th and the 2nd
        /// of the same month select the same month.
        /// </summary>
        public void SetDate(DateTime date) {
            m_WorkScheduleCalendarControl.SetMonth(new DateTime(date.Year, date.Month, 1), true);
        }
    }

}
