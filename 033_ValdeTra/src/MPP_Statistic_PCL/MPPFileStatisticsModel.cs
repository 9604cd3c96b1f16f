/*
 * Holds statistics about one opened project file as plain settable properties with no logic: its
 * origin and open time, flags for the features it uses, counts, calendar conversions, totals, and
 * display settings kept as text.
 */
using System;

namespace MPP_Statistic_PCL
{
    public class MPPFileStatisticsModel
    {
        public string CreatedWith { get; set; }
        public string SavedWithVersion { get; set; }
        public string OpenFrom { get; set; }
        /// <summary>
        /// A double whose unit this class does not fix.
        /// </summary>
        public double DurationOpenMPP { get; set; }
        public bool ErrorOnOpen { get; set; }
        /// <summary>
        /// Both dates read as DateTime.MinValue until set, since DateTime is a value type.
        /// </summary>
        public DateTime StatisticDate { get; set; }
        public DateTime CreationDateForMpp { get; set; }
        public bool BaselinesUsed { get; set; }
        public bool CustomCalendarsUsed { get; set; }
        public bool CustomFieldsUsed { get; set; }
        public bool CustomFiltersUsed { get; set; }
        public bool CustomTablesUsed { get; set; }
        public bool CustomViewsUsed { get; set; }
        public bool GroupByUsed { get; set; }
        public bool LinkedTasksUsed { get; set; }
        public bool MilestonesUsed { get; set; }
        public bool RecurringTasksUsed { get; set; }
        public bool ResourcePoolUsed { get; set; }
        public bool SplitTasksUsed { get; set; }
        public bool SubprojectsUsed { get; set; }
        public bool TaskConstraintsUsed { get; set; }
        public bool TaskNotesUsed { get; set; }
        public bool TaskOutlineUsed { get; set; }
        /// <summary>
        /// Three separate resource-type flags, so several can be true at once.
        /// </summary>
        public bool WorkResourceType { get; set; }
        public bool MaterialResourceType { get; set; }
        public bool CostResourceType { get; set; }
        public bool ShowTopTier { get; set; }
        public bool ShowMiddleTier { get; set; }
        public bool ShowBottomTier { get; set; }
        /// <summary>
        /// Counts default to 0, so an unset count reads like an empty project.
        /// </summary>
        public int CriticalPathTasks { get; set; }
        public int NumberOfResources { get; set; }
        public int NumberOfTasks { get; set; }
        public int OutlineLevels { get; set; }
        public int OverallocatedResources { get; set; }
        /// <summary>
        /// Nothing here checks that these three conversions agree with each other.
        /// </summary>
        public double DaysPerMonth { get; set; }
        public double HoursPerDay { get; set; }
        public double HoursPerWeek { get; set; }
        /// <summary>
        /// Totals use decimal rather than double, keeping exact decimal digits in sums of cost and
        /// work.
        /// </summary>
        public decimal ProjectDuration { get; set; }
        public decimal TotalProjectCost { get; set; }
        public decimal TotalWorkHours { get; set; }
        /// <summary>
        /// Settings as text, null until set.
        /// </summary>
        public string Currency { get; set; }
        public string DateFormat { get; set; }
        public string DayOfWeekStart { get; set; }
        public string DefaultLanguage { get; set; }
        public string DefaultScheduleMode { get; set; }
        public string DefaultTaskType { get; set; }
        public string DefaultView { get; set; }
        public string DurationType { get; set; }
        public string GanttChartColumns { get; set; }
    }
}
