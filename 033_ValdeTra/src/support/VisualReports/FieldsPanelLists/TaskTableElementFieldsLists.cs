/*
 * Defines the task field sets a report table offers, one per fields panel category, keyed by
 * Column.TASK_* numbers. Most categories come in threes: built-in fields, baseline copies and
 * numbered custom fields. GoalTableElementFieldsLists and TaskChartElementFieldsLists read these
 * sets in their own static initializers and keep copies, with the goal copies shifted by their
 * offset. A new category set here therefore needs matching lines there before goal tables or
 * charts offer it. Being HashSets, the lists keep no order and collapse any repeated id.
 */
using System.Collections.Generic;
using ValdeTra.Mpp;

namespace ValdeTra.src.support.VisualReports.FieldsPanelLists
{
    /// <summary>
    /// The task fields a table element of a visual report offers, by the category they are listed
    /// under in the fields panel. Ids are task field numbers (Column.TASK_*).
    /// </summary>
    public static class TaskTableElementFieldsLists
    {
        /// <summary>
        /// The ten columns a new task table starts with: identity, outline position, status,
        /// resources and links. Goal tables use their own default set instead, and charts take no
        /// copy of this one.
        /// </summary>
        public static readonly HashSet<int> TASK_TABLE_DEFAULT_FIELDS = new HashSet<int>
        {
            Column.TASK_ID, Column.TASK_UNIQUE_ID, Column.TASK_NAME, Column.TASK_WBS,
            Column.TASK_OUTLINE_NUMBER, Column.TASK_OUTLINE_LEVEL, Column.TASK_STATUS,
            Column.TASK_RESOURCE_NAMES, Column.TASK_PREDECESSORS, Column.TASK_SUCCESSORS
        };

        /// <summary>
        /// Eleven built-in durations: the task's own, actual and remaining durations, plus slack,
        /// leveling delay and the start and finish variances, which are also time spans. Copied for
        /// charts and goal tables.
        /// </summary>
        public static readonly HashSet<int> TASK_TABLE_DURATION_FIELDS = new HashSet<int>
        {
            Column.TASK_DURATION, Column.TASK_ACTUAL_DURATION, Column.TASK_REMAINING_DURATION,
            Column.TASK_DURATION_VARIANCE, Column.TASK_FREE_SLACK, Column.TASK_TOTAL_SLACK,
            Column.TASK_START_SLACK, Column.TASK_FINISH_SLACK, Column.TASK_LEVELING_DELAY,
            Column.TASK_START_VARIANCE, Column.TASK_FINISH_VARIANCE
        };

        /// <summary>
        /// The plain baseline plus Baseline1 to Baseline10, eleven entries; copied for both charts
        /// and goal tables.
        /// </summary>
        public static readonly HashSet<int> TASK_TABLE_DURATION_BASELINE_FIELDS = new HashSet<int>
        {
            Column.TASK_BASELINE_DURATION, Column.TASK_BASELINE1_DURATION, Column.TASK_BASELINE2_DURATION,
            Column.TASK_BASELINE3_DURATION, Column.TASK_BASELINE4_DURATION, Column.TASK_BASELINE5_DURATION,
            Column.TASK_BASELINE6_DURATION, Column.TASK_BASELINE7_DURATION, Column.TASK_BASELINE8_DURATION,
            Column.TASK_BASELINE9_DURATION, Column.TASK_BASELINE10_DURATION
        };

        /// <summary>
        /// Custom durations Duration1 to Duration10, copied for the chart's duration custom
        /// category and, shifted, for goal tables.
        /// </summary>
        public static readonly HashSet<int> TASK_TABLE_DURATION_CUSTOM_FIELDS = new HashSet<int>
        {
            Column.TASK_DURATION1, Column.TASK_DURATION2, Column.TASK_DURATION3, Column.TASK_DURATION4,
            Column.TASK_DURATION5, Column.TASK_DURATION6, Column.TASK_DURATION7, Column.TASK_DURATION8,
            Column.TASK_DURATION9, Column.TASK_DURATION10
        };

        /// <summary>
        /// Sixteen built-in costs, including the earned value amounts BCWP, BCWS and ACWP, the
        /// variances SV, CV and VAC, EAC, the overtime costs and the budget cost.
        /// </summary>
        public static readonly HashSet<int> TASK_TABLE_COST_FIELDS = new HashSet<int>
        {
            Column.TASK_COST, Column.TASK_ACTUAL_COST, Column.TASK_FIXED_COST, Column.TASK_COST_VARIANCE,
            Column.TASK_REMAINING_COST, Column.TASK_BCWP, Column.TASK_BCWS, Column.TASK_ACWP, Column.TASK_SV,
            Column.TASK_CV, Column.TASK_VAC, Column.TASK_EAC, Column.TASK_OVERTIME_COST,
            Column.TASK_ACTUAL_OVERTIME_COST, Column.TASK_REMAINING_OVERTIME_COST, Column.TASK_BUDGET_COST
        };

        /// <summary>
        /// Twelve entries: besides Baseline and Baseline1 to Baseline10 cost, it holds the baseline
        /// fixed cost, which has no numbered counterpart here.
        /// </summary>
        public static readonly HashSet<int> TASK_TABLE_COST_BASELINE_FIELDS = new HashSet<int>
        {
            Column.TASK_BASELINE_COST, Column.TASK_BASELINE_FIXED_COST, Column.TASK_BASELINE1_COST,
            Column.TASK_BASELINE2_COST, Column.TASK_BASELINE3_COST, Column.TASK_BASELINE4_COST,
            Column.TASK_BASELINE5_COST, Column.TASK_BASELINE6_COST, Column.TASK_BASELINE7_COST,
            Column.TASK_BASELINE8_COST, Column.TASK_BASELINE9_COST, Column.TASK_BASELINE10_COST
        };

        /// <summary>
        /// Cost1 to Cost10; copied for the chart cost custom category and, shifted by 2000, for
        /// goal tables.
        /// </summary>
        public static readonly HashSet<int> TASK_TABLE_COST_CUSTOM_FIELDS = new HashSet<int>
        {
            Column.TASK_COST1, Column.TASK_COST2, Column.TASK_COST3, Column.TASK_COST4, Column.TASK_COST5,
            Column.TASK_COST6, Column.TASK_COST7, Column.TASK_COST8, Column.TASK_COST9, Column.TASK_COST10
        };

        /// <summary>
        /// Twenty built-in dates: scheduled, early, late, actual, preleveled and sprint starts and
        /// finishes, plus the constraint, deadline, created, resume, stop and complete-through
        /// dates. Charts take no copy of any date set; goal tables copy all three.
        /// </summary>
        public static readonly HashSet<int> TASK_TABLE_DATE_FIELDS = new HashSet<int>
        {
            Column.TASK_START, Column.TASK_FINISH, Column.TASK_EARLY_START, Column.TASK_EARLY_FINISH,
            Column.TASK_LATE_START, Column.TASK_LATE_FINISH, Column.TASK_ACTUAL_START,
            Column.TASK_ACTUAL_FINISH, Column.TASK_CONSTRAINT_DATE, Column.TASK_DEADLINE,
            Column.TASK_CREATED, Column.TASK_RESUME, Column.TASK_STOP, Column.TASK_COMPLETE_THROUGH,
            Column.TASK_PRELEVELED_START, Column.TASK_PRELEVELED_FINISH, Column.TASK_SCHEDULED_START,
            Column.TASK_SCHEDULED_FINISH, Column.TASK_SPRINT_START, Column.TASK_SPRINT_FINISH
        };

        /// <summary>
        /// Start and finish for the plain baseline and for Baseline1 to Baseline10, twenty-two
        /// entries in pairs.
        /// </summary>
        public static readonly HashSet<int> TASK_TABLE_DATE_BASELINE_FIELDS = new HashSet<int>
        {
            Column.TASK_BASELINE_START, Column.TASK_BASELINE_FINISH, Column.TASK_BASELINE1_START,
            Column.TASK_BASELINE1_FINISH, Column.TASK_BASELINE2_START, Column.TASK_BASELINE2_FINISH,
            Column.TASK_BASELINE3_START, Column.TASK_BASELINE3_FINISH, Column.TASK_BASELINE4_START,
            Column.TASK_BASELINE4_FINISH, Column.TASK_BASELINE5_START, Column.TASK_BASELINE5_FINISH,
            Column.TASK_BASELINE6_START, Column.TASK_BASELINE6_FINISH, Column.TASK_BASELINE7_START,
            Column.TASK_BASELINE7_FINISH, Column.TASK_BASELINE8_START, Column.TASK_BASELINE8_FINISH,
            Column.TASK_BASELINE9_START, Column.TASK_BASELINE9_FINISH, Column.TASK_BASELINE10_START,
            Column.TASK_BASELINE10_FINISH
        };

        /// <summary>
        /// Date1 to Date10 and the Start1/Finish1 to Start10/Finish10 pairs, thirty entries; the
        /// pairs are the fields an interim plan sets.
        /// </summary>
        public static readonly HashSet<int> TASK_TABLE_DATE_CUSTOM_FIELDS = new HashSet<int>
        {
            Column.TASK_DATE1, Column.TASK_DATE2, Column.TASK_DATE3, Column.TASK_DATE4, Column.TASK_DATE5,
            Column.TASK_DATE6, Column.TASK_DATE7, Column.TASK_DATE8, Column.TASK_DATE9, Column.TASK_DATE10,
            Column.TASK_START1, Column.TASK_FINISH1, Column.TASK_START2, Column.TASK_FINISH2,
            Column.TASK_START3, Column.TASK_FINISH3, Column.TASK_START4, Column.TASK_FINISH4,
            Column.TASK_START5, Column.TASK_FINISH5, Column.TASK_START6, Column.TASK_FINISH6,
            Column.TASK_START7, Column.TASK_FINISH7, Column.TASK_START8, Column.TASK_FINISH8,
            Column.TASK_START9, Column.TASK_FINISH9, Column.TASK_START10, Column.TASK_FINISH10
        };

        /// <summary>
        /// Nine built-in work amounts, including regular and overtime work and the budget work. The
        /// chart's default fields for any category other than Time are the three listed first here.
        /// </summary>
        public static readonly HashSet<int> TASK_TABLE_WORK_FIELDS = new HashSet<int>
        {
            Column.TASK_WORK, Column.TASK_ACTUAL_WORK, Column.TASK_REMAINING_WORK, Column.TASK_WORK_VARIANCE,
            Column.TASK_OVERTIME_WORK, Column.TASK_ACTUAL_OVERTIME_WORK, Column.TASK_REMAINING_OVERTIME_WORK,
            Column.TASK_REGULAR_WORK, Column.TASK_BUDGET_WORK
        };

        /// <summary>
        /// Baseline work and Baseline1 to Baseline10 work, eleven entries. No custom work set
        /// exists, so work has only these two categories besides the built-in one.
        /// </summary>
        public static readonly HashSet<int> TASK_TABLE_WORK_BASELINE_FIELDS = new HashSet<int>
        {
            Column.TASK_BASELINE_WORK, Column.TASK_BASELINE1_WORK, Column.TASK_BASELINE2_WORK,
            Column.TASK_BASELINE3_WORK, Column.TASK_BASELINE4_WORK, Column.TASK_BASELINE5_WORK,
            Column.TASK_BASELINE6_WORK, Column.TASK_BASELINE7_WORK, Column.TASK_BASELINE8_WORK,
            Column.TASK_BASELINE9_WORK, Column.TASK_BASELINE10_WORK
        };

        /// <summary>
        /// Nine built-in numbers: the three percent-complete fields, priority, and the CPI, SPI,
        /// CV%, SV% and TCPI indices.
        /// </summary>
        public static readonly HashSet<int> TASK_TABLE_NUMBER_FIELDS = new HashSet<int>
        {
            Column.TASK_PERCENT_COMPLETE, Column.TASK_PERCENT_WORK_COMPLETE,
            Column.TASK_PHYSICAL_PERCENT_COMPLETE, Column.TASK_PRIORITY, Column.TASK_CPI, Column.TASK_SPI,
            Column.TASK_CV_PERCENT, Column.TASK_SV_PERCENT, Column.TASK_TCPI
        };

        /// <summary>
        /// Number1 to Number20, twice as many as the numbered duration, cost and date fields;
        /// copied for charts and goal tables.
        /// </summary>
        public static readonly HashSet<int> TASK_TABLE_NUMBER_CUSTOM_FIELDS = new HashSet<int>
        {
            Column.TASK_NUMBER1, Column.TASK_NUMBER2, Column.TASK_NUMBER3, Column.TASK_NUMBER4,
            Column.TASK_NUMBER5, Column.TASK_NUMBER6, Column.TASK_NUMBER7, Column.TASK_NUMBER8,
            Column.TASK_NUMBER9, Column.TASK_NUMBER10, Column.TASK_NUMBER11, Column.TASK_NUMBER12,
            Column.TASK_NUMBER13, Column.TASK_NUMBER14, Column.TASK_NUMBER15, Column.TASK_NUMBER16,
            Column.TASK_NUMBER17, Column.TASK_NUMBER18, Column.TASK_NUMBER19, Column.TASK_NUMBER20
        };

        /// <summary>
        /// Seventeen built-in yes/no fields such as critical, milestone, summary and active. Like
        /// the flag customs below, goal tables copy this set but charts do not.
        /// </summary>
        public static readonly HashSet<int> TASK_TABLE_FLAG_FIELDS = new HashSet<int>
        {
            Column.TASK_CRITICAL, Column.TASK_MILESTONE, Column.TASK_SUMMARY, Column.TASK_MARKED,
            Column.TASK_EFFORT_DRIVEN, Column.TASK_ESTIMATED, Column.TASK_ROLLUP, Column.TASK_HIDEBAR,
            Column.TASK_CONFIRMED, Column.TASK_UPDATE_NEEDED, Column.TASK_RECURRING,
            Column.TASK_OVERALLOCATED, Column.TASK_EXTERNAL_TASK, Column.TASK_IGNORE_RESOURCE_CALENDAR,
            Column.TASK_LEVEL_ASSIGNMENTS, Column.TASK_LEVELING_CAN_SPLIT, Column.TASK_ACTIVE
        };

        /// <summary>
        /// Flag1 to Flag20, the only custom yes/no fields offered.
        /// </summary>
        public static readonly HashSet<int> TASK_TABLE_FLAG_CUSTOM_FIELDS = new HashSet<int>
        {
            Column.TASK_FLAG1, Column.TASK_FLAG2, Column.TASK_FLAG3, Column.TASK_FLAG4, Column.TASK_FLAG5,
            Column.TASK_FLAG6, Column.TASK_FLAG7, Column.TASK_FLAG8, Column.TASK_FLAG9, Column.TASK_FLAG10,
            Column.TASK_FLAG11, Column.TASK_FLAG12, Column.TASK_FLAG13, Column.TASK_FLAG14,
            Column.TASK_FLAG15, Column.TASK_FLAG16, Column.TASK_FLAG17, Column.TASK_FLAG18,
            Column.TASK_FLAG19, Column.TASK_FLAG20
        };

        /// <summary>
        /// Sixteen built-in fields that are neither numbers, dates nor flags: notes, constraint and
        /// task types, modes, calendar, contour, links, sprint and board status.
        /// </summary>
        public static readonly HashSet<int> TASK_TABLE_OTHER_FIELDS = new HashSet<int>
        {
            Column.TASK_NOTES, Column.TASK_CONSTRAINT_TYPE, Column.TASK_TYPE, Column.TASK_RESOURCE_INITIALS,
            Column.TASK_RESOURCE_GROUP, Column.TASK_CONTACT, Column.TASK_HYPERLINK,
            Column.TASK_HYPERLINK_ADDRESS, Column.TASK_SUBPROJECT_FILE, Column.TASK_TASK_MODE,
            Column.TASK_EARNED_VALUE_METHOD, Column.TASK_TASK_CALENDAR, Column.TASK_WORK_CONTOUR,
            Column.TASK_FIXED_COST_ACCRUAL, Column.TASK_SPRINT, Column.TASK_BOARD_STATUS
        };

        /// <summary>
        /// Text1 to Text30 and Outline Code1 to Outline Code10, forty entries, listed together as
        /// the custom fields of the other category.
        /// </summary>
        public static readonly HashSet<int> TASK_TABLE_OTHER_FIELDS_CUSTOM_FIELDS = new HashSet<int>
        {
            Column.TASK_TEXT1, Column.TASK_TEXT2, Column.TASK_TEXT3, Column.TASK_TEXT4, Column.TASK_TEXT5,
            Column.TASK_TEXT6, Column.TASK_TEXT7, Column.TASK_TEXT8, Column.TASK_TEXT9, Column.TASK_TEXT10,
            Column.TASK_TEXT11, Column.TASK_TEXT12, Column.TASK_TEXT13, Column.TASK_TEXT14,
            Column.TASK_TEXT15, Column.TASK_TEXT16, Column.TASK_TEXT17, Column.TASK_TEXT18,
            Column.TASK_TEXT19, Column.TASK_TEXT20, Column.TASK_TEXT21, Column.TASK_TEXT22,
            Column.TASK_TEXT23, Column.TASK_TEXT24, Column.TASK_TEXT25, Column.TASK_TEXT26,
            Column.TASK_TEXT27, Column.TASK_TEXT28, Column.TASK_TEXT29, Column.TASK_TEXT30,
            Column.TASK_OUTLINE_CODE1, Column.TASK_OUTLINE_CODE2, Column.TASK_OUTLINE_CODE3,
            Column.TASK_OUTLINE_CODE4, Column.TASK_OUTLINE_CODE5, Column.TASK_OUTLINE_CODE6,
            Column.TASK_OUTLINE_CODE7, Column.TASK_OUTLINE_CODE8, Column.TASK_OUTLINE_CODE9,
            Column.TASK_OUTLINE_CODE10
        };

        /// <summary>
        /// Enterprise resource outline codes 1 to 29 and multi-value codes 20 to 29, thirty-nine
        /// entries; goal tables copy this set, charts do not.
        /// </summary>
        public static readonly HashSet<int> TASK_TABLE_OTHER_FIELDS_ENTERPRISE_FIELDS = new HashSet<int>
        {
            Column.TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE1, Column.TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE2,
            Column.TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE3, Column.TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE4,
            Column.TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE5, Column.TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE6,
            Column.TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE7, Column.TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE8,
            Column.TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE9, Column.TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE10,
            Column.TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE11, Column.TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE12,
            Column.TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE13, Column.TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE14,
            Column.TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE15, Column.TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE16,
            Column.TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE17, Column.TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE18,
            Column.TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE19, Column.TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE20,
            Column.TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE21, Column.TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE22,
            Column.TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE23, Column.TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE24,
            Column.TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE25, Column.TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE26,
            Column.TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE27, Column.TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE28,
            Column.TASK_ENTERPRISE_RESOURCE_OUTLINE_CODE29, Column.TASK_ENTERPRISE_RESOURCE_MULTI_VALUE_20,
            Column.TASK_ENTERPRISE_RESOURCE_MULTI_VALUE_21, Column.TASK_ENTERPRISE_RESOURCE_MULTI_VALUE_22,
            Column.TASK_ENTERPRISE_RESOURCE_MULTI_VALUE_23, Column.TASK_ENTERPRISE_RESOURCE_MULTI_VALUE_24,
            Column.TASK_ENTERPRISE_RESOURCE_MULTI_VALUE_25, Column.TASK_ENTERPRISE_RESOURCE_MULTI_VALUE_26,
            Column.TASK_ENTERPRISE_RESOURCE_MULTI_VALUE_27, Column.TASK_ENTERPRISE_RESOURCE_MULTI_VALUE_28,
            Column.TASK_ENTERPRISE_RESOURCE_MULTI_VALUE_29
        };
    }
}
