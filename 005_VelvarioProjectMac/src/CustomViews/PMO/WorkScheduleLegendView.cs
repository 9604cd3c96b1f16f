/*
 * Draws a legend of work-schedule day statuses through a ViewLegendControl, sized to the view's
 * bounds on each redraw. The view can only be created from a nib or a native handle. A caller then
 * fills it with SetWorkScheduleLegend for five statuses or SetTeamMemberPlannerLegend for a
 * three-status subset.
 */
using AppKit;
using AlveTra.PMO.WorkScheduleCalendar;
using Foundation;
using AlveTra.PseudoDrawing;
using AlveTra.PMO.Legend;
using CoreGraphics;
using ObjCRuntime;

namespace Velvario.ProjectMac.CustomViews.PMO
{
    [Register("WorkScheduleLegendView")]
    public class WorkScheduleLegendView : NSView
    {

        private ViewLegendControl m_ViewLegendControl;

        public WorkScheduleLegendView(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public WorkScheduleLegendView(NSCoder coder) : base(coder)
        {
            Initialize();
        }


        private void Initialize()
        {
            m_ViewLegendControl = new ViewLegendControl();
        }

        public override void DrawRect(CGRect dirtyRect)
        {
            base.DrawRect(dirtyRect);

            if (m_ViewLegendControl == null)
            {
                return;
            }

            // Width and Height are refreshed from the bounds on every draw, so the legend follows
            // resizes without separate layout code.
            m_ViewLegendControl.Width = (int)Bounds.Width;
            m_ViewLegendControl.Height = (int)Bounds.Height;

            OSXGraphics graphics = OSXGraphics.FromView(this);
            m_ViewLegendControl.Draw(graphics);
        }

        public void SetWorkScheduleLegend()
        {
            // Each label falls back to fixed English text when the localized lookup returns null;
            // the colors are the calendar control's status constants, so legend and calendar use
            // the same palette.
            m_ViewLegendControl.AddItem(AppDelegate.lang.ValueForKey("kTeamScheduling_Legend_Free") ?? "Free", WorkScheduleCalendarControl.Color_DayStatus_Free, null);
            m_ViewLegendControl.AddItem(AppDelegate.lang.ValueForKey("kTeamScheduling_Legend_NonWorking") ?? "Non-Working", WorkScheduleCalendarControl.Color_DayStatus_NonWorking, null);
            m_ViewLegendControl.AddItem(AppDelegate.lang.ValueForKey("kTeamScheduling_Legend_HolidayTimeOff") ?? "Holiday / Time-Off", WorkScheduleCalendarControl.Color_DayStatus_TimeOff, null);
            m_ViewLegendControl.AddItem(AppDelegate.lang.ValueForKey("kTeamScheduling_Legend_Assigned") ?? "Assigned", WorkScheduleCalendarControl.Color_DayStatus_Assigned, null);
            m_ViewLegendControl.AddItem(AppDelegate.lang.ValueForKey("kTeamScheduling_Legend_Overallocated") ?? "Overallocated", WorkScheduleCalendarControl.Color_DayStatus_Overallocated, null);

        }

        public void SetTeamMemberPlannerLegend() {

            // Leaves out Free and Assigned and keeps Non-Working, Holiday / Time-Off and
            // Overallocated in the same order as the five-item legend.
            m_ViewLegendControl.AddItem(AppDelegate.lang.ValueForKey("kTeamScheduling_Legend_NonWorking") ?? "Non-Working", WorkScheduleCalendarControl.Color_DayStatus_NonWorking, null);
            m_ViewLegendControl.AddItem(AppDelegate.lang.ValueForKey("kTeamScheduling_Legend_HolidayTimeOff") ?? "Holiday / Time-Off", WorkScheduleCalendarControl.Color_DayStatus_TimeOff, null);
            m_ViewLegendControl.AddItem(AppDelegate.lang.ValueForKey("kTeamScheduling_Legend_Overallocated") ?? "Overallocated", WorkScheduleCalendarControl.Color_DayStatus_Overallocated, null);

        }

    }
}
