/*
 * Tracking Gantt screen built on NewGanttChartScreen, with constructors that pass straight through
 * to the base. Its only behaviour of its own is in Init, which runs the base setup first. Init
 * then replaces the enabled ribbon button list, the view name and the screen functionality value
 * with tracking Gantt ones.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using AlveTra;
using AlveTra.GridControl;
using AlveTra.Screens;
using ObjCRuntime;
using static MppPlusUtils;

namespace Velvario.ProjectMac
{
    /// <summary>
    /// Registered under this name so the Objective-C runtime and nibs can instantiate the class.
    /// </summary>
    [Register("NewTrackingGanttScreen")]
    public class NewTrackingGanttScreen : NewGanttChartScreen
    {
        /// <summary>
        /// The constructors add nothing to the base ones; the screen-specific setup lives in Init.
        /// </summary>
        public NewTrackingGanttScreen(NativeHandle handle) : base(handle)
        {
        }

        public NewTrackingGanttScreen(NSCoder coder) : base(coder)
        {
        }

        public NewTrackingGanttScreen(CGRect rect) : base(rect)
        {
        }

        public override void Init()
        {
            // Runs first, so the assignments below win over any values base.Init gives the same
            // fields.
            base.Init();

            // Replaces the base list outright with 47 buttons instead of adding to it, so a button
            // enabled by the base but missing here is no longer in the list.
            _enableButtons = new System.Collections.Generic.List<RibbonButtonEnum> {
                // Edit
                RibbonButtonEnum.Paste,
                RibbonButtonEnum.Cut,
                RibbonButtonEnum.Copy,
                RibbonButtonEnum.Outdent,
                RibbonButtonEnum.Indent,
                RibbonButtonEnum.Split,
                RibbonButtonEnum.Link,
                RibbonButtonEnum.Unlink,
                // Task
                RibbonButtonEnum.InsertTask,
                RibbonButtonEnum.InsertMilestone,
                RibbonButtonEnum.InsertSummary,
                RibbonButtonEnum.DeleteTask,
                // Edit
                RibbonButtonEnum.SelectAll,
                // Dialog boxes
                RibbonButtonEnum.TaskInfo,
                RibbonButtonEnum.TaskNotes,
                // Insert
                RibbonButtonEnum.ScrollToTask,
                // Data
                RibbonButtonEnum.Sort,
                RibbonButtonEnum.Filter,
                RibbonButtonEnum.Outline,
                RibbonButtonEnum.Tables,
                RibbonButtonEnum.InsertColumn,
                // View
                RibbonButtonEnum.Timescale,
                RibbonButtonEnum.Zoom,
                RibbonButtonEnum.GoTo,
                // Insert
                RibbonButtonEnum.AssignResources,
                // Format
                RibbonButtonEnum.BarStyles,
                RibbonButtonEnum.Bar,
            // File & Share
                RibbonButtonEnum.SendAsAttachment,
                RibbonButtonEnum.EmailLink,
                RibbonButtonEnum.ShareLink,
                // Edit
                RibbonButtonEnum.Find,
            // Data
                RibbonButtonEnum.AutoFilter,
            // Insert
                RibbonButtonEnum.CustomFields,
                // Format
                RibbonButtonEnum.Font,
                RibbonButtonEnum.TextStyles,
                RibbonButtonEnum.Group,
                RibbonButtonEnum.Gridlines,
                RibbonButtonEnum.ProgressLines,
                RibbonButtonEnum.Layout,
                // Agile
                RibbonButtonEnum.Agile,
                RibbonButtonEnum.CriticalPath,
                 // Import & Export
                RibbonButtonEnum.ExportResourcePool,
                // Schedule
                RibbonButtonEnum.WorkScheduleCalendar,
                RibbonButtonEnum.TeamMemberPlanner,
                RibbonButtonEnum.MarkOnTrack,
                RibbonButtonEnum.UpdateProject,
                RibbonButtonEnum.Fill
            };
            // The view name comes from the language dictionary entry kView_Tracking_Gantt.
            viewName = AppDelegate.lang.HPVDictionary["kView_Tracking_Gantt"].ToString();
            screenFunc = ToggleableFunctionalities.trackingGanttScreen;
        }
    }
}
