/*
 * Holds a working copy of one chart's or table's data settings for the fields panel. The
 * constructor copies the settings out of the element, the panel edits the properties, and
 * GetChartDefinition or GetTableDefinition writes fresh copies back into an element. The arrays
 * start empty rather than null, so the write-back methods can enumerate them without checks. Only
 * the chart branches read or write Timescale, so a model built from a table keeps it null.
 */
using System.Linq;
using CylaNex.SharedModels.Models.ReportDefinition.Fields;
using CylaNex.SharedModels.Models.ReportDefinition.Filter;
using CylaNex.SharedModels.Models.ReportDefinition.Sort;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;

namespace ValdeTra.src.support.VisualReports
{
    /// <summary>
    /// The data choices of one report chart or table as the fields panel edits them: the fields and
    /// their category, filter, group, sort, outline level and, for charts, the timescale. The
    /// Get*Definition methods write them back into an element.
    /// </summary>
    public class FieldsPanelModel
    {
        public FieldTypes ItemType { get; set; } = FieldTypes.None;
        public FieldCategory Category { get; set; } = FieldCategory.NotSet;
        /// <summary>
        /// Starts empty because both Get*Definition methods call ToArray on it directly, so callers
        /// must not assign null here.
        /// </summary>
        public int[] Fields { get; set; } = new int[0];
        public string Filter { get; set; }
        /// <summary>
        /// The setter is private so every replacement goes through SetFilterValues, which copies
        /// each value.
        /// </summary>
        public FilterValue[] FilterValues { get; private set; } = new FilterValue[0];
        public string GroupBy { get; set; }
        public SortCriterion[] SortBy { get; set; } = new SortCriterion[0];
        public int OutlineLevel { get; set; }
        public bool ShowHierarchy { get; set; }
        public ChartTimescale Timescale { get; set; }

        public FieldsPanelModel()
        {
        }

        /// <summary>
        /// Copies the element's data choices; arrays and the timescale are copied, so editing the
        /// model leaves the element as it was.
        /// </summary>
        public FieldsPanelModel(ReportVisualElement element)
        {
            // Stays null for an element that is neither a chart nor a table, or whose Fields is
            // null, and then ItemType, Category and Fields keep their defaults.
            FieldsList fields = null;
            if (element is ChartVisualElement chart)
            {
                fields = chart.Fields;
                Filter = chart.Filter;
                SetFilterValues(chart.FilterValues);
                GroupBy = chart.GroupBy;
                // Each criterion is cloned, and a null SortBy becomes an empty array so
                // GetChartDefinition can enumerate it.
                SortBy = chart.SortBy?.Select(s => new SortCriterion(s)).ToArray() ?? new SortCriterion[0];
                OutlineLevel = chart.OutlineLevel;
                ShowHierarchy = chart.ShowHierarchy;
                Timescale = chart.Timescale != null ? new ChartTimescale(chart.Timescale) : null;
            }
            else if (element is TableVisualElement table)
            {
                fields = table.Fields;
                Filter = table.Filter;
                SetFilterValues(table.FilterValues);
                GroupBy = table.GroupBy;
                SortBy = table.SortBy?.Select(s => new SortCriterion(s)).ToArray() ?? new SortCriterion[0];
                OutlineLevel = table.OutlineLevel;
                ShowHierarchy = table.ShowHierarchy;
            }
            if (fields != null)
            {
                ItemType = fields.ItemType;
                Category = fields.Category;
                Fields = fields.Fields?.ToArray() ?? new int[0];
            }
        }

        /// <summary>
        /// A null argument gives an empty array. Otherwise every value is copied, so later edits to
        /// the caller's array do not reach the model.
        /// </summary>
        public void SetFilterValues(FilterValue[] filterValues)
        {
            FilterValues = filterValues?.Select(v => new FilterValue(v)).ToArray() ?? new FilterValue[0];
        }

        public void GetChartDefinition(ChartVisualElement chart)
        {
            // A new FieldsList and a new array are built, so edits made to the model after this
            // call do not change the chart.
            chart.Fields = new FieldsList() { ItemType = ItemType, Category = Category, Fields = Fields.ToArray() };
            chart.Filter = Filter;
            chart.FilterValues = FilterValues.Select(v => new FilterValue(v)).ToArray();
            chart.GroupBy = GroupBy;
            chart.SortBy = SortBy.Select(s => new SortCriterion(s)).ToArray();
            chart.OutlineLevel = OutlineLevel;
            chart.ShowHierarchy = ShowHierarchy;
            chart.Timescale = Timescale != null ? new ChartTimescale(Timescale) : null;
        }

        public void GetTableDefinition(TableVisualElement table)
        {
            // This writes the same values as GetChartDefinition, except that a table has no
            // timescale and Timescale is left out.
            table.Fields = new FieldsList() { ItemType = ItemType, Category = Category, Fields = Fields.ToArray() };
            table.Filter = Filter;
            table.FilterValues = FilterValues.Select(v => new FilterValue(v)).ToArray();
            table.GroupBy = GroupBy;
            table.SortBy = SortBy.Select(s => new SortCriterion(s)).ToArray();
            table.OutlineLevel = OutlineLevel;
            table.ShowHierarchy = ShowHierarchy;
        }
    }
}
