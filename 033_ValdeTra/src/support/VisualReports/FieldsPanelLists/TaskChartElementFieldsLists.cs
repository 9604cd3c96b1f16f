/*
 * Builds the chart fields panel from two id spaces that are never mixed in one set. The plain
 * lists copy the task table sets for duration, cost, work and number, while the TASK_CHART_TIME_*
 * sets hold TaskTimephasedFields values cast to int. IsVaildTaskTimeField tests membership in the
 * time sets only, and GetDefaultFieldsByCategory picks the space by category. An id can therefore
 * be read correctly only together with whether its category is Time.
 */
using System.Collections.Generic;
using CylaNex.SharedModels.Models.ReportDefinition.Fields;
using ValdeTra.Mpp;

namespace ValdeTra.src.support.VisualReports.FieldsPanelLists
{
    /// <summary>
    /// The task fields a chart element of a visual report can plot, by the category they are
    /// listed under in the fields panel. The TASK_CHART_TIME_* lists hold time-phased fields
    /// (TaskTimephasedFields values); the others hold task field numbers (Column.TASK_*).
    /// </summary>
    public static class TaskChartElementFieldsLists
    {
        /// <summary>
        /// These are new sets copied once at initialization. The date, flag and text categories of
        /// the table lists have no chart copy here, and neither does the table's default set.
        /// </summary>
        public static readonly HashSet<int> TASK_CHART_DURATION_FIELDS = new HashSet<int>(TaskTableElementFieldsLists.TASK_TABLE_DURATION_FIELDS);
        public static readonly HashSet<int> TASK_CHART_DURATION_BASELINE_FIELDS = new HashSet<int>(TaskTableElementFieldsLists.TASK_TABLE_DURATION_BASELINE_FIELDS);
        public static readonly HashSet<int> TASK_CHART_DURATION_CUSTOM_FIELDS = new HashSet<int>(TaskTableElementFieldsLists.TASK_TABLE_DURATION_CUSTOM_FIELDS);
        public static readonly HashSet<int> TASK_CHART_COST_FIELDS = new HashSet<int>(TaskTableElementFieldsLists.TASK_TABLE_COST_FIELDS);
        public static readonly HashSet<int> TASK_CHART_COST_BASELINE_FIELDS = new HashSet<int>(TaskTableElementFieldsLists.TASK_TABLE_COST_BASELINE_FIELDS);
        public static readonly HashSet<int> TASK_CHART_COST_CUSTOM_FIELDS = new HashSet<int>(TaskTableElementFieldsLists.TASK_TABLE_COST_CUSTOM_FIELDS);
        public static readonly HashSet<int> TASK_CHART_WORK_FIELDS = new HashSet<int>(TaskTableElementFieldsLists.TASK_TABLE_WORK_FIELDS);
        public static readonly HashSet<int> TASK_CHART_WORK_BASELINE_FIELDS = new HashSet<int>(TaskTableElementFieldsLists.TASK_TABLE_WORK_BASELINE_FIELDS);
        public static readonly HashSet<int> TASK_CHART_NUMBER_FIELDS = new HashSet<int>(TaskTableElementFieldsLists.TASK_TABLE_NUMBER_FIELDS);
        public static readonly HashSet<int> TASK_CHART_NUMBER_CUSTOM_FIELDS = new HashSet<int>(TaskTableElementFieldsLists.TASK_TABLE_NUMBER_CUSTOM_FIELDS);

        /// <summary>
        /// Earned value amounts, their variances and the SPI and CPI indices are all listed under
        /// cost; the enum values are cast because the sets hold ints.
        /// </summary>
        public static readonly HashSet<int> TASK_CHART_TIME_COST_FIELDS = new HashSet<int>
        {
            (int)TaskTimephasedFields.ActualCost, (int)TaskTimephasedFields.BaselineCost,
            (int)TaskTimephasedFields.ACWP, (int)TaskTimephasedFields.BCWP, (int)TaskTimephasedFields.BCWS,
            (int)TaskTimephasedFields.CV, (int)TaskTimephasedFields.SV,
            (int)TaskTimephasedFields.SPI, (int)TaskTimephasedFields.CPI,
            (int)TaskTimephasedFields.ACWPCost, (int)TaskTimephasedFields.BCWPCost, (int)TaskTimephasedFields.BCWSCost,
            (int)TaskTimephasedFields.CVCost, (int)TaskTimephasedFields.SVCost
        };

        /// <summary>
        /// Task counts over time; their baseline counterpart is kept in its own set below.
        /// </summary>
        public static readonly HashSet<int> TASK_CHART_TIME_NUMBER_FIELDS = new HashSet<int>
        {
            (int)TaskTimephasedFields.ActualTasks, (int)TaskTimephasedFields.RemainingTasks,
            (int)TaskTimephasedFields.RemainingActualTasks
        };

        public static readonly HashSet<int> TASK_CHART_TIME_NUMBER_BASELINE_FIELDS = new HashSet<int>
        {
            (int)TaskTimephasedFields.BaselineRemainingTasks
        };

        /// <summary>
        /// Work and its cumulative forms over time; the baseline forms are in the next set.
        /// </summary>
        public static readonly HashSet<int> TASK_CHART_TIME_WORK_FIELDS = new HashSet<int>
        {
            (int)TaskTimephasedFields.Work, (int)TaskTimephasedFields.ActualWork, (int)TaskTimephasedFields.RemainingWork,
            (int)TaskTimephasedFields.RemainingCumulativeWork, (int)TaskTimephasedFields.RemainingCumulativeActualWork
        };

        public static readonly HashSet<int> TASK_CHART_TIME_WORK_BASELINE_FIELDS = new HashSet<int>
        {
            (int)TaskTimephasedFields.BaselineWork, (int)TaskTimephasedFields.BaselineRemainingWork,
            (int)TaskTimephasedFields.BaselineRemainingCumulativeWork
        };

        /// <summary>
        /// Whether the id is one of the time-phased fields a chart can plot.
        /// </summary>
        public static bool IsVaildTaskTimeField(int id)
        {
            // Five hash lookups over the time sets only; the plain task field sets above are not
            // consulted.
            return TASK_CHART_TIME_COST_FIELDS.Contains(id) || TASK_CHART_TIME_NUMBER_FIELDS.Contains(id) || TASK_CHART_TIME_NUMBER_BASELINE_FIELDS.Contains(id)
                || TASK_CHART_TIME_WORK_FIELDS.Contains(id) || TASK_CHART_TIME_WORK_BASELINE_FIELDS.Contains(id);
        }

        /// <summary>
        /// The fields a new task chart shows in the category: work, actual work and remaining work,
        /// time-phased for the Time category, as task fields for any other.
        /// </summary>
        public static int[] GetDefaultFieldsByCategory(FieldCategory category)
        {
            // Each call returns a new array, so a caller may change it; FieldCategory.Cost, for
            // example, still gets the three plain work columns.
            if (category == FieldCategory.Time)
                return new[] { (int)TaskTimephasedFields.Work, (int)TaskTimephasedFields.ActualWork, (int)TaskTimephasedFields.RemainingWork };
            return new[] { Column.TASK_WORK, Column.TASK_ACTUAL_WORK, Column.TASK_REMAINING_WORK };
        }
    }
}
