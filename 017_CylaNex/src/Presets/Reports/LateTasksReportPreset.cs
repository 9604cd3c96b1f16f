/*
 * Builds a fixed report definition for late tasks: a heading box, a caption box, a pie chart of
 * active tasks grouped by status, and a table of the tasks that pass the late-tasks filter. Build
 * creates a new ReportDefinition and stamps it with the class's constant Guid and the title from
 * GetName. It then inserts four visual elements whose positions and sizes are all hard-coded. The
 * MPPFile is read only to look up filter and grouping names through its Lang table, and English
 * defaults are used when it is null. Each call returns a new definition, and only the static Guid
 * is shared between calls.
 */
using System;
using ValdeTra.Mpp;
using CylaNex.SharedModels.Models.ReportDefinition;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;
using CylaNex.SharedModels.Models.ReportDefinition.Fields;
using CylaNex.SharedModels.Models.ReportDefinition.Filter;
using FilterValue = CylaNex.SharedModels.Models.ReportDefinition.Filter.FilterValue;
using CylaNex.SharedModels.Models.ReportDefinition.Sort;

namespace CylaNex.Presets.Reports
{
    /// <summary>
    /// Holds no state besides Guid, so Build can be called any number of times and each call
    /// returns an independent definition.
    /// </summary>
    public static class LateTasksReportPreset
    {
        /// <summary>
        /// Parsed once when the class is first used. Build copies it into every definition it
        /// makes, so all reports from this preset carry the same identifier.
        /// </summary>
        public static readonly Guid Guid = Guid.Parse(input: "d928b636-55ed-4a3f-814e-ba71c7fff0bb");

        /// <summary>
        /// Returns the same title for any input, null included; the projectFile parameter is not
        /// read.
        /// </summary>
        public static string GetName(MPPFile projectFile)
        {
            return "Late Tasks";
        }

        public static ReportDefinition Build(MPPFile projectFile)
        {
            ReportDefinition report = new ReportDefinition();
            // The fixed Guid ties each generated definition back to this preset no matter which
            // file it was built for.
            report.Guid = Guid;
            report.Title = GetName(projectFile);


            // Heading box across the top, spanning x 9 to 797 (9 + 788). Its Content is HTML with
            // inline font and colour styling.
            TextBoxVisualElement textBox0 = new TextBoxVisualElement()
            {
                Content = "<p><strong class=\" ql-font-verdana\"  style=\" font-size: 28pt; color: rgb(255, 119, 46);\" >LATE TASKS</strong></p>",
                Left = 9,
                Top = 0,
                Width = 788,
                Height = 65,
                BorderThickness = 1,
                BorderStyle = ReportVisualElementBorderTypes.Solid,
                BorderColor = "rgb(211,211,211)",
            };
            report.Insert(textBox0);


            // The caption sits just below the heading (top 65 equals the heading's height). It
            // starts at x 221, where the chart ends (9 + 212), and reaches y 118 (65 + 53), which
            // is exactly where the table starts.
            TextBoxVisualElement textBox1 = new TextBoxVisualElement()
            {
                Content = "<p><span class=\" ql-font-verdana\"  style=\" font-size: 9pt; color: rgb(127, 127, 127);\" >Tasks that are late as compared to the status date. A task is late if its finish date has passed or it is not progressing as planned.</span></p>",
                Left = 221,
                Top = 65,
                Width = 576,
                Height = 53,
                BorderThickness = 1,
                BorderStyle = ReportVisualElementBorderTypes.Solid,
                BorderColor = "rgb(211,211,211)",
            };
            report.Insert(textBox1);


            // Pie chart in the left column, 289 high, over tasks passing the active-tasks filter
            // and grouped by status. Both names are looked up by key in the file's Lang table. If
            // projectFile is null, the ?. yields null and ?? falls back to the English name; the
            // same fallback applies when the lookup itself returns null.
            ChartVisualElement chart2 = new ChartVisualElement()
            {
                ChartType = ChartTypes.Pie,
                Left = 9,
                Top = 65,
                Width = 212,
                Height = 289,
                BorderThickness = 1,
                BorderStyle = ReportVisualElementBorderTypes.Solid,
                BorderColor = "rgb(211, 211, 211)",
                Fields = new FieldsList()
                {
                    ItemType = FieldTypes.Task,
                    Category = FieldCategory.Data,
                    Fields = new int[] { 0 }
                },
                Filter = projectFile?.Lang.ValueForKey("kFilter_Active_Tasks") ?? "Active Tasks",
                GroupBy = projectFile?.Lang.ValueForKey("kGroup_Status") ?? "Status",
                FilterValues = new FilterValue[] { },
                OutlineLevel = 1,
                ShowHierarchy = false,
                SortBy = new SortCriterion[]
                {
                }
            };
            report.Insert(chart2);


            // Table of tasks passing the late-tasks filter, placed under the caption at x 221, y
            // 118. It is 877 wide, so it reaches x 1098, past the 797 right edge of both text
            // boxes. ColumnWidths holds one entry per field in the same order, six of each, and
            // they add up to 863. No sort criteria or grouping are set.
            TableVisualElement table3 = new TableVisualElement()
            {
                Left = 221,
                Top = 118,
                Width = 877,
                Height = 500,
                Fields = new FieldsList()
                {
                    ItemType = FieldTypes.Task,
                    Category = FieldCategory.Data,
                    Fields = new int[] {(int) TaskFieldIDs.UniqueID, (int) TaskFieldIDs.Name, (int) TaskFieldIDs.Start, (int) TaskFieldIDs.BaselineStart, (int) TaskFieldIDs.PercentComplete, (int) TaskFieldIDs.Notes}
                },
                BorderThickness = 1,
                BorderStyle = ReportVisualElementBorderTypes.Dashed,
                BorderColor = "#D3D3D3",
                Filter = projectFile?.Lang.ValueForKey("kFilter_Late_Tasks") ?? "Late Tasks",
                FilterValues = new FilterValue[] { },
                GroupBy = null,
                OutlineLevel = -1,
                ShowHeader = true,
                HeaderBackgroundColor = "rgb(165, 165, 165)",
                ShowHierarchy = false,
                SortBy = new SortCriterion[]
                {
                },
                ColumnWidths = new int[]
                {
                    33,
                    244,
                    180,
                    168,
                    99,
                    139
                },
                CustomCellsFormat = new TableVisualElementCellFormat[]
                {
                     new TableVisualElementCellFormat(){
                    // Row 0 is the header row. Each format targets one column by index, so Column
                    // values 0 to 5 line up with the six Fields entries. All six get the same
                    // bold, white-on-grey, centred Verdana 10pt style, matching
                    // HeaderBackgroundColor.
                    Column = 0,
                    Row = 0,
                    IsBold = true,
                    IsItalic = false,
                    IsUnderline = false,
                    FontName = "Verdana",
                    FontSize = "10pt",
                    TextColor = "rgb(255, 255, 255)",
                    BackgroundColor = "rgb(165, 165, 165)",
                    TextAlignment = Alignment.Center},
                     new TableVisualElementCellFormat(){
                    Column = 1,
                    Row = 0,
                    IsBold = true,
                    IsItalic = false,
                    IsUnderline = false,
                    FontName = "Verdana",
                    FontSize = "10pt",
                    TextColor = "rgb(255, 255, 255)",
                    BackgroundColor = "rgb(165, 165, 165)",
                    TextAlignment = Alignment.Center},
                     new TableVisualElementCellFormat(){
                    Column = 2,
                    Row = 0,
                    IsBold = true,
                    IsItalic = false,
                    IsUnderline = false,
                    FontName = "Verdana",
                    FontSize = "10pt",
                    TextColor = "rgb(255, 255, 255)",
                    BackgroundColor = "rgb(165, 165, 165)",
                    TextAlignment = Alignment.Center},
                     new TableVisualElementCellFormat(){
                    Column = 3,
                    Row = 0,
                    IsBold = true,
                    IsItalic = false,
                    IsUnderline = false,
                    FontName = "Verdana",
                    FontSize = "10pt",
                    TextColor = "rgb(255, 255, 255)",
                    BackgroundColor = "rgb(165, 165, 165)",
                    TextAlignment = Alignment.Center},
                     new TableVisualElementCellFormat(){
                    Column = 4,
                    Row = 0,
                    IsBold = true,
                    IsItalic = false,
                    IsUnderline = false,
                    FontName = "Verdana",
                    FontSize = "10pt",
                    TextColor = "rgb(255, 255, 255)",
                    BackgroundColor = "rgb(165, 165, 165)",
                    TextAlignment = Alignment.Center},
                     new TableVisualElementCellFormat(){
                    Column = 5,
                    Row = 0,
                    IsBold = true,
                    IsItalic = false,
                    IsUnderline = false,
                    FontName = "Verdana",
                    FontSize = "10pt",
                    TextColor = "rgb(255, 255, 255)",
                    BackgroundColor = "rgb(165, 165, 165)",
                    TextAlignment = Alignment.Center}
                }
            };
            report.Insert(table3);

            // The returned definition holds the four elements in the order they were inserted
            // above.
            return report;
        }
    }
}
