/*
 * Reuses the Gantt chart screen and changes only its identity and its ribbon. It overrides the
 * protected Initialize hook to set its own localized name and toggleable functionality, and it
 * lists the ribbon buttons it enables. Both constructors only pass their argument on to
 * GanttChartScreen.
 */
using System;
using Foundation;
using System.Collections.Generic;
using ObjCRuntime;

namespace Velvario.ProjectMac {
    [Register("TrackingGanttScreen")]
    public class TrackingGanttScreen : GanttChartScreen {
        public TrackingGanttScreen(NativeHandle handle) : base(handle)
        {
        }
        public TrackingGanttScreen(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// This replaces the base hook without calling the base implementation, so it sets only
        /// these two members.
        /// </summary>
        protected override void Initialize()
        {
            viewName = AppDelegate.lang.HPVDictionary["kView_Tracking_Gantt"].ToString();
            screenFunc = MppPlusUtils.ToggleableFunctionalities.trackingGanttScreen;
        }

        /// <summary>
        /// Lists this screen's ribbon buttons as a new list on each read. BarStyles appears here
        /// but on none of the other screens in this group.
        /// </summary>
        public override List<RibbonButtonEnum> EnableButtons
        {
            get
            {
                return new List<RibbonButtonEnum>()
                {
                    RibbonButtonEnum.InsertTask,
                    RibbonButtonEnum.InsertMilestone,
                    RibbonButtonEnum.InsertSummary,
                    RibbonButtonEnum.Sort,
                    RibbonButtonEnum.Filter,
                    RibbonButtonEnum.Outline,
                    RibbonButtonEnum.Tables,
                    RibbonButtonEnum.InsertColumn,
                    RibbonButtonEnum.Timescale,
                    RibbonButtonEnum.BarStyles,
                    RibbonButtonEnum.AutoFilter,
                    RibbonButtonEnum.LevelAll,
                    RibbonButtonEnum.LevelResources,
                    RibbonButtonEnum.ClearLevelling,
                    RibbonButtonEnum.Fill,
                };
            }
        }
    }
}
