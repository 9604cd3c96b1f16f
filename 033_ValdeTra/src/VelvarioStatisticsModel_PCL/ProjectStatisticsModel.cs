/*
 * Records one project's measures for statistics: flags for which features it uses, counts of tasks
 * and resources, calendar ratios, totals, key dates, and default settings held as text. It has no
 * behaviour of its own. StatisticsModel keeps two instances, one under PP365 and one under MSP, so
 * the same measures can be recorded for each.
 */
using System;

namespace VelvarioStatisticsModel_PCL
{
    public class ProjectStatisticsModel
    {
        /// <summary>
        /// Nothing here sets IsValid, so a new instance starts at false like every other bool and
        /// claims nothing until a caller fills it in.
        /// </summary>
        public bool IsValid { get; set; }
        public bool BaselinesUsed { get; set; }
        public bool CustomCalendarsUsed { get; set; }
        public bool CustomFieldsUsed { get; set; }
        public bool CustomFiltersUsed { get; set; }
        public bool CustomTablesUsed { get; set; }
        public bool CustomViewsUsed { get; set; }
        public bool GroupByUsed { get; set; }
        public bool LinkedTasksUsed { get; set; }
        public bool MilestonesUsed { get; set; }
        public bool OvertimeUsed { get; set; }
        public bool RecurringTasksUsed { get; set; }
        public bool ResourcePoolUsed { get; set; }
        public bool SplitTasksUsed { get; set; }
        public bool SubprojectsUsed { get; set; }
        public bool TaskConstraintsUsed { get; set; }
        public bool TaskNotesUsed { get; set; }
        public bool WorkResourceType { get; set; }
        public bool MaterialResourceType { get; set; }
        public bool CostResourceType { get; set; }
        /// <summary>
        /// The three tier flags are independent, so a combination such as top without middle can be
        /// stored.
        /// </summary>
        public bool ShowTopTier { get; set; }
        public bool ShowMiddleTier { get; set; }
        public bool ShowBottomTier { get; set; }
        public int CriticalPathTasks { get; set; }
        public int NumberOfResources { get; set; }
        public int NumberOfTasks { get; set; }
        public int OutlineLevels { get; set; }
        public int OverallocatedResources { get; set; }
        /// <summary>
        /// These ratios default to 0 on a new instance, so they are not safe divisors until set.
        /// </summary>
        public double DaysPerMonth { get; set; }
        public double HoursPerDay { get; set; }
        public double HoursPerWeek { get; set; }
        public double ProjectDuration { get; set; }
        public double TotalProjectCost { get; set; }
        public double TotalWorkHours { get; set; }
        /// <summary>
        /// Unset DateTime properties hold DateTime.MinValue, not null.
        /// </summary>
        public DateTime CreationDateForMpp { get; set; }
        public DateTime ProjectStart { get; set; }
        public DateTime ProjectFinish { get; set; }
        /// <summary>
        /// Unset string properties are null rather than empty.
        /// </summary>
        public string Currency { get; set; }
        public string DayOfWeekStart { get; set; }
        public string DefaultColumns { get; set; }
        public string DefaultScheduleMode { get; set; }
        public string DefaultTaskType { get; set; }
        public string DefaultView { get; set; }
        public string DurationType { get; set; }
        public string ResourceTypes { get; set; }
    }
}
