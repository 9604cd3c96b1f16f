/*
 * Builds the default table element: a task table showing Name, Start, Finish and Duration, placed
 * at the origin, with no hierarchy and an outline level of zero.
 */
using CylaNex.SharedModels.Models.ReportDefinition.Fields;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;


namespace CylaNex.Presets.Tables
{
    public static class TableDefaultDefinition
    {
        public static TableVisualElement Build()
        {
            var tableVisualElement = new TableVisualElement()
            {
                Left = 0,
                Top = 0,
                Width = 768,
                Height = 0
            };

            FieldsList fieldsList = new FieldsList
            {
                Category = FieldCategory.Task,
                ItemType = FieldTypes.Task,
                Fields = new int[] { (int)TaskFieldIDs.Name, (int)TaskFieldIDs.Start, (int)TaskFieldIDs.Finish, (int)TaskFieldIDs.Duration },
            };

            tableVisualElement.Fields = fieldsList;

            // Holds one width per field, in the same order as Fields, so 4 × 192 = 768 matches the
            // table's Width.
            int[] columnsWidth = new[] { 192, 192, 192, 192 };

            tableVisualElement.ColumnWidths = columnsWidth;
            tableVisualElement.ShowHierarchy = false;
            tableVisualElement.OutlineLevel = 0;
            return tableVisualElement;
        }
    }
}
