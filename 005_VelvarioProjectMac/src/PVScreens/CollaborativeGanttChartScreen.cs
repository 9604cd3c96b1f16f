using CoreGraphics;
using Foundation;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using AlveTra.Collaborative_Gantt_Chart;
using System;

namespace Velvario.ProjectMac.PVScreens
{
    /// <summary>
    /// View Screen to show Gantt Chart
    /// </summary>
    [Register("CollaborativeGanttChartScreen")]
    public class CollaborativeGanttChartScreen : NewGanttChartScreen
    {
        /// <summary>
        /// View Screen Constructor
        /// </summary>
        /// <param name="handle">Handle for initialization</param>
        public CollaborativeGanttChartScreen(ObjCRuntime.NativeHandle handle) : base(handle)
        {
            Init();
        }

        [Export("initWithCoder:")]
        public CollaborativeGanttChartScreen(NSCoder coder) : base(coder)
        {
            Init();
        }

        /// <summary>
        /// View Screen Constructor
        /// </summary>
        /// <param name="rect">Dimensions of screen</param>
        public CollaborativeGanttChartScreen(CGRect rect) : base(rect)
        {
            Init();
        }

        /// <summary>
        /// Sets up the view name and the collaborative Gantt chart with its task and resource dialogs
        /// </summary>
        public override void Init()
        {

            // The view name comes from the localized dictionary; a missing key throws during
            // construction.
            viewName = AppDelegate.lang.HPVDictionary["kView_Gantt_Chart"].ToString();
            screenFunc = MppPlusUtils.ToggleableFunctionalities.collabGantChartScreen;

            // Replaces the base chart with the collaborative variant before its callbacks are
            // wired.
            SGanttChart = new CollaborativeGanttChart();

            // The true argument is passed to every dialog opened from this collaborative chart.
            SGanttChart.ShowTaskInfo = (Task task) => Document.ShowTaskInfoDialog(task, true);
            SGanttChart.ShowTaskInfoNotes = (Task task) => Document.ShowTaskNotesDialog(task, true);
            SGanttChart.ShowAssignResources = (MPPFile mppFile, ArrayList tasksList) => Document.ShowAssignResources(mppFile, tasksList, true);
            ((CollaborativeGanttChart)SGanttChart).InvokeOnMainThread = delegate(Action act)
            {
                InvokeOnMainThread(act);
            };
        }

        private void ReleaseDesignerOutlets()
        {
        }
    }
}
