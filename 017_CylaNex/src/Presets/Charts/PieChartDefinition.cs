/*
 * Builds a new pie chart definition at the origin over task custom fields, returning a fresh
 * object on each call.
 */
using CylaNex.SharedModels.Models.ReportDefinition.Fields;
using CylaNex.SharedModels.Models.ReportDefinition.Sort;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;

namespace CylaNex.Presets.Charts
{
    public static class PieChartDefinition
    {
        public static ChartVisualElement Build()
        {
            // new int[1] is a one-element array holding 0, so the pie charts exactly one field, id
            // 0; the 192 by 192 size is square, unlike the 480 by 288 of the other chart presets.
            ChartVisualElement chartDefinition = new ChartVisualElement
            {
                Left = 0,
                Top = 0,
                Width = 192,
                Height = 192,
                ChartType = ChartTypes.Pie,
                Fields = new FieldsList
                {
                    Category = FieldCategory.Custom,
                    ItemType = FieldTypes.Task,
                    Fields =  new int[1]
                },
                ShowHierarchy = false,
                OutlineLevel = 0,
            };

            return chartDefinition;
        }
    }
}
