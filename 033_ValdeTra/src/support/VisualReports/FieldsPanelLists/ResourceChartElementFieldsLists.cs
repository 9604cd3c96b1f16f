using System.Collections.Generic;

namespace ValdeTra.src.support.VisualReports.FieldsPanelLists
{
    /// <summary>
    /// The resource fields a chart element of a visual report can plot, by the category they are
    /// listed under in the fields panel: the numeric categories of the table lists.
    /// </summary>
    public static class ResourceChartElementFieldsLists
    {
        public static readonly HashSet<int> RESOURCE_CHART_COST_FIELDS = new HashSet<int>(ResourceTableElementFieldsLists.RESOURCE_TABLE_COST_FIELDS);
        public static readonly HashSet<int> RESOURCE_CHART_COST_BASELINE_FIELDS = new HashSet<int>(ResourceTableElementFieldsLists.RESOURCE_TABLE_COST_BASELINE_FIELDS);
        public static readonly HashSet<int> RESOURCE_CHART_COST_CUSTOM_FIELDS = new HashSet<int>(ResourceTableElementFieldsLists.RESOURCE_TABLE_COST_CUSTOM_FIELDS);
        public static readonly HashSet<int> RESOURCE_CHART_NUMBER_FIELDS = new HashSet<int>(ResourceTableElementFieldsLists.RESOURCE_TABLE_NUMBER_FIELDS);
        public static readonly HashSet<int> RESOURCE_CHART_NUMBER_CUSTOM_FIELDS = new HashSet<int>(ResourceTableElementFieldsLists.RESOURCE_TABLE_NUMBER_CUSTOM_FIELDS);
        public static readonly HashSet<int> RESOURCE_CHART_WORK_FIELDS = new HashSet<int>(ResourceTableElementFieldsLists.RESOURCE_TABLE_WORK_FIELDS);
        public static readonly HashSet<int> RESOURCE_CHART_WORK_BASELINE_FIELDS = new HashSet<int>(ResourceTableElementFieldsLists.RESOURCE_TABLE_WORK_BASELINE_FIELDS);
    }
}
