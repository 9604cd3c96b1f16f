/*
 * Builds a new column chart definition at the origin, 480 by 288, over task custom fields 2, 4 and
 * 0, without hierarchy. Each call returns a fresh object, so a caller can change it without
 * affecting later calls.
 */
using CylaNex.SharedModels.Models.ReportDefinition.Fields;
using CylaNex.SharedModels.Models.ReportDefinition.Sort;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;

namespace CylaNex.Presets.Charts
{
    public static class ColumnChartDefinition
    {
        public static ChartVisualElement Build()
        {
            // Apart from ChartType, every value here is the same as in BarChartDefinition.
            ChartVisualElement chartDefinition = new ChartVisualElement
            {
                Left = 0,
                Top = 0,
                Width = 480,
                Height = 288,
                ChartType = ChartTypes.Column,
                Fields = new FieldsList
                {
                    Category = FieldCategory.Custom,
                    ItemType = FieldTypes.Task,
                    Fields = new[]
                    {
                        2,
                        4,
                        0
                    }
                },
                ShowHierarchy = false,
                OutlineLevel = 0
            };

            return chartDefinition;
        }
    }
}
