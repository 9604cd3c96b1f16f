/*
 * A panel built from a nib named after its own class, holding a title label and a
 * WorkSchedulePanel. The parameterless constructor loads the nib with this view as owner, adopts
 * the first top-level view as its only subview and takes that view's size. AwakeFromNib installs
 * pointer tracking and focuses the inner panel. Clicks inside the panel are absorbed. When the
 * pointer is found outside the panel's area, the panel asks the shared
 * WorkScheduleFloatingPanelManager to hide it, and SetTeamMember and SetDate pass through to the
 * inner panel.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using AlveTra.PMO.WorkScheduleCalendar;
using AlveTra;

namespace Velvario.ProjectMac.CustomViews.PMO.WorkSchedule
{
    [Register("WorkScheduleFloatingPanelView")]
    public class WorkScheduleFloatingPanelView : NSView
    {
        /// <summary>
        /// Filled by LoadNibNamed with the nib's top-level objects.
        /// </summary>
        private NSArray m_TopLevelObjects;
        private NSTrackingArea m_TrackingArea;

        public WorkScheduleFloatingPanelView()
        {
            LoadFromNib();
            Initialize();
        }

        /// <summary>
        /// Throws when the nib yields no view; otherwise this view is sized to the loaded view's
        /// width and height at origin (0,0) and adds that view as a subview, so the panel matches
        /// the nib's layout.
        /// </summary>
        private NSView LoadFromNib()
        {
            var view = LoadNib();

            if (view == null)
            {
                throw new Exception();
            }

            var rect = view.Frame;

            this.Frame = new CGRect(0, 0, rect.Width, rect.Height);
            this.AddSubview(view);

            return view;
        }

        private NSView LoadNib()
        {
            NSBundle bundle = NSBundle.MainBundle;
            // Loading with this as owner is what connects the lbTitle and workSchedulePanel
            // outlets to this instance; the nib name is the runtime type name, so a subclass would
            // look for a nib of its own name.
            if (!bundle.LoadNibNamed(this.GetType().Name, this, out m_TopLevelObjects))
            {
                throw new Exception();
            }

            if (m_TopLevelObjects.Count == 0)
            {
                throw new Exception();
            }

            // Returns the first top-level object that is an NSView and skips objects of any other
            // kind.
            for (uint i = 0; i < m_TopLevelObjects.Count; i++)
            {
                NSObject result = Runtime.GetNSObject(m_TopLevelObjects.ValueAt(i));

                if (result is NSView)
                {
                    return result as NSView;
                }
            }

            return null;
        }

        public WorkScheduleFloatingPanelView(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public WorkScheduleFloatingPanelView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        private void Initialize()
        {
        }
        public override bool AcceptsFirstResponder()
        {
            return true;
        }

        public override bool AcceptsFirstMouse(NSEvent theEvent)
        {
            return true;
        }

        /// <summary>
        /// Empty overrides keep clicks on the panel from going on to the next responder, so they do
        /// not fall through to the views behind it.
        /// </summary>
        public override void MouseDown(NSEvent theEvent)
        {
            
        }

        public override void MouseUp(NSEvent theEvent)
        {
            
        }

        /// <summary>
        /// Compares in screen coordinates: both the current pointer position and this view's bounds
        /// are converted to the screen before the containment test, and a hidden or detached panel
        /// never counts as under the pointer.
        /// </summary>
        public bool IsMouseOver()
        {
            if (this.Hidden || this.Superview == null)
            {
                return false;
            }

            CGPoint mouseLocation = this.Window.MouseLocationOutsideOfEventStream;
            CGPoint mouseLocationScreen = this.Window.ConvertPointToScreen(mouseLocation);

            CGRect frameToUse = base.ConvertRectToView(this.Bounds, null);
            return this.Window.ConvertRectToScreen(frameToUse).Contains(mouseLocationScreen);
        }

        public override void MouseEntered(NSEvent theEvent)
        {
            
        }

        public override void MouseExited(NSEvent theEvent)
        {
            // Re-checks the real pointer position, so an exit event hides the panel only when the
            // pointer really is outside its bounds.
            if (!IsMouseOver())
            {
                WorkScheduleFloatingPanelManager.Instance.Hide();
            }
        }

        [Export("awakeFromNib")]
        public new void AwakeFromNib()
        {
            base.AwakeFromNib();
            this.SetupTrackingArea();

            this.workSchedulePanel.BecomeFirstResponder();
        }

        private void SetupTrackingArea()
        {
            this.m_TrackingArea = new NSTrackingArea(this.Bounds, NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.InVisibleRect, this, null);
            this.AddTrackingArea(m_TrackingArea);
        }

        public void SetTeamMember(string emailAddr) {
            // An address that is not recognised as a team member is ignored, and the previous
            // title and calendar member stay in place.
            if (!UPSHelper.Instance.IsTeamMemberByEmail(emailAddr))
            {
                return;
            }

            var teamMemberName = UPSHelper.Instance.GetTeamMemberNameByEmail(emailAddr);
            lbTitle.StringValue = string.Format(AppDelegate.lang.ValueForKey("kTeamScheduling_WorkScheduleCalendarFor"), teamMemberName);
            this.workSchedulePanel.SetTeamMember(emailAddr);
        }

        public void SetDate(DateTime date) {
            this.workSchedulePanel.SetDate(date);
        }

        [Outlet]
        NSTextField lbTitle { get; set; }

        [Outlet]
        WorkSchedulePanel workSchedulePanel { get; set; }

        /// <summary>
        /// Disposes each connected outlet and clears it, so a repeated call skips the ones already
        /// released.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (workSchedulePanel != null)
            {
                workSchedulePanel.Dispose();
                workSchedulePanel = null;
            }

            if (lbTitle != null)
            {
                lbTitle.Dispose();
                lbTitle = null;
            }
        }
    }

}
