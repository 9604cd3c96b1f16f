/*
 * Builds a new line chart definition at the origin, 480 by 288, over task work fields 80 and 79,
 * returning a fresh object on each call.
 */
using CylaNex.SharedModels.Models.ReportDefinition.Fields;
using CylaNex.SharedModels.Models.ReportDefinition.Sort;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;

namespace CylaNex.Presets.Charts
{
    public static class LineChartDefinition
    {
        public static ChartVisualElement Build()
        {
            // Unlike the bar, column and pie presets, this uses the Work field category instead of
            // Custom and sets a default ChartTimescale.
            ChartVisualElement chartDefinition = new ChartVisualElement
            {
                Left = 0,
                Top = 0,
                Width = 480,
                Height = 288,
                ChartType = ChartTypes.Line,
                Fields = new FieldsList
                {
                    Category = FieldCategory.Work,
                    ItemType = FieldTypes.Task,
                    Fields = new[] { 80, 79 }
                },
                ShowHierarchy = false,
                OutlineLevel = 0,
                Timescale = new ChartTimescale()
            };

            return chartDefinition;
        }
    }
}
