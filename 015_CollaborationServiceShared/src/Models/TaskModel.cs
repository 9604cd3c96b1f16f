/*
 * Mirrors one task's schedule and display data as a flat set of mostly settable members:
 * identifiers, outline levels, dates, durations, work, link text, bar and text styles, child ids,
 * splits and recurrence. Nullable value types let a member hold no value instead of a default such
 * as false or DateTime.MinValue. The static FieldTypes set is the only state shared across
 * instances.
 */
using ValdeTra.Mpp;
using ValdeTra.support;
using System;
using System.Collections.Generic;
using ValdeTra.support.SharedMPPFieldTypes;

namespace CollaborationService.Shared.Models
{
    public class TaskModel
    {
        /// <summary>
        /// One static set shared by every instance and thread; as a HashSet it stores each code in
        /// the initializer once and answers Contains in constant expected time. Because it is a
        /// public field holding a mutable set, a change made anywhere is seen everywhere.
        /// </summary>
        public static HashSet<int> FieldTypes = new HashSet<int>
        {
            14,29,32,33, 23, 0, 85,
            35,36,37,38,92,41,42,86,47,48,95,96,24,49,128,18,17,129,94,16,543,1280,205,22,109,82,402,224,19,217,437,399,1279
        };
        public string Name { set; get; }
        public SDuration Duration { set; get; }
        public SDuration ScheduledDuration { set; get; }
        public string PercentComplete { set; get; }
        public string PercentWorkComplete { set; get; }
        public int ID { set; get; }
        public SWork Work { set; get; }
        public int OutlineLevel { set; get; }
        public int OutlineLevelOriginal { set; get; }
        public DateTime? Start { set; get; }
        public DateTime? Finish { set; get; }
        public DateTime? EarlyStart { set; get; }
        public DateTime? EarlyFinish { set; get; }
        public bool? Summary { set; get; }
        public DateTime? ActualStart { set; get; }
        public DateTime? ActualFinish { set; get; }
        /// <summary>
        /// Type, ConstraintDate and ConstraintType are public fields, not properties, so reflection
        /// or serializers that read only properties skip them.
        /// </summary>
        public MPPTaskTypeEnum? Type;
        public DateTime? ConstraintDate;
        public ConstraintTypeEnum? ConstraintType;
        public int UniqueID { set; get; }
        public int VisibleID { set; get; }
        public string Predecessors { set; get; }
        public string Successors { set; get; }
        public string UniqueIDPredecessors { set; get; }
        public string UniqueIDSuccessors { set; get; }
        public bool Milestone { set; get; }
        public string ResourceNames { set; get; }
        public List<BarStyleGanttChartEx> BarStyleGanttChartExs { set; get; }
        public Dictionary<int, TextStyleEx> TextStyleExs { set; get; }
        public List<int> Children { set; get; }
        public List<TimeSpan> Splits { set; get; }
        public bool IsNull { set; get; }
        public RecurringTask RecurringTask { set; get; }
        public bool? Recurring { set; get; }
        public String Notes { set; get; }
        public String WBS { set; get; }
        public String CustomWBS { set; get; }
        public MPPStatusTypeEnum? StatusType { get; set; }
        public MPPTaskModeEnum? Mode { get; set; }
        public String ManualDuration { get; set; }
        public String ManualStart { get; set; }
        public String ManualFinish { get; set; }
        public int? ParentTaskUniqueId { get; set; }
        public SDuration TotalSlack { get; set; }
        public bool HideBar { get; set; }
        public bool RollUp { get; set; }
        public int? CalendarId { get; set; }
        public bool? Assignment { get; set; }
        public bool? Critical { get; set; }
        public string Hypelink { get; set; }
        public DateTime? Deadline { get; set; }
        public bool? IgnoreResourceCalendar { get; set; }
        public bool? Active { get; set; }
    }
}
