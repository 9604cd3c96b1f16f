/*
 * Builds a fixed milestone report definition: a heading box, a column chart over a monthly
 * timescale, and a table of tasks chosen by the milestones filter. Build stamps a new
 * ReportDefinition with the constant Guid and GetName's title. It then inserts the three elements,
 * stacked vertically at hard-coded positions. The MPPFile serves only to look up filter names
 * through its Lang table, with English defaults when it is null. Each call returns a new
 * definition, and only the static Guid is shared.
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
    /// Holds no state besides Guid, so every Build call produces a separate definition.
    /// </summary>
    public static class MilestoneReportPreset
    {
        /// <summary>
        /// Parsed once on first use of the class and copied into every definition Build returns.
        /// </summary>
        public static readonly Guid Guid = Guid.Parse(input: "05e17555-a7c7-47fe-ae89-3325cfbe1e4a");

        /// <summary>
        /// Gives the same title whatever file is passed, including null; projectFile is not read.
        /// </summary>
        public static string GetName(MPPFile projectFile)
        {
            return "Milestone";
        }

        public static ReportDefinition Build(MPPFile projectFile)
        {
            ReportDefinition report = new ReportDefinition();
            report.Guid = Guid;
            report.Title = GetName(projectFile);


            // Heading box spanning x 13 to 798 (13 + 785), 58 high. Its Content is HTML made of
            // several separately styled runs.
            TextBoxVisualElement textBox0 = new TextBoxVisualElement()
            {
                Content = "<p><strong class=\"ql-font-verdana\" style=\"font-size: 28pt; color: rgb(87, 87, 87);\">MILESTONE REPOR</strong><strong class=\"ql-font-verdana\" style=\"font-size: 28pt; color: rgb(87, 87, 87); background-color: rgb(165, 0, 0);\"><span class=\"ql-cursor\">\uFEFF</span></strong><strong class=\"ql-font-verdana\" style=\"font-size: 28pt; color: rgb(87, 87, 87);\">T</strong></p>",
                Left = 13,
                Top = 0,
                Width = 785,
                Height = 58,
                BorderThickness = 1,
                BorderStyle = ReportVisualElementBorderTypes.Solid,
                BorderColor = "#D3D3D3",
            };
            report.Insert(textBox0);


            // Column chart placed directly under the heading (top 58 equals the heading's height),
            // with the same left edge and width, over tasks passing the active-tasks filter. Its
            // Fields list uses the Settings category rather than Data, unlike the table below. The
            // timescale advances one month per unit, and since Start and Finish are null no
            // explicit range is set. The filter name falls back to English when projectFile or the
            // lookup yields null.
            ChartVisualElement chart1 = new ChartVisualElement()
            {
                ChartType = ChartTypes.Column,
                Fields = new FieldsList()
                {
                    ItemType = FieldTypes.Task,
                    Category = FieldCategory.Settings,
                    Fields = new int[] { 81, 82 }
                },
                Filter = projectFile?.Lang.ValueForKey("kFilter_Active_Tasks") ?? "Active Tasks",
                FilterValues = new FilterValue[] { },
                Left = 13,
                Top = 58,
                Width = 785,
                Height = 279,
                BorderThickness = 1,
                BorderStyle = ReportVisualElementBorderTypes.Solid,
                BorderColor = "rgb(211, 211, 211)",
                GroupBy = null,
                OutlineLevel = 0,
                ShowHierarchy = false,
                SortBy = new SortCriterion[]
                {
                },
                Timescale = new ChartTimescale()
                {
                    Units = ChartTimescaleUnits.Months,
                    DateFormat = 26,
                    Count = 1,
                    Finish = null,
                    Start = null
                }
            };
            report.Insert(chart1);


            // Table of tasks passing the milestones filter, starting at y 358. That leaves a
            // 21-unit gap below the chart's bottom edge at 337 (58 + 279). Three fields are
            // TaskFieldIDs values cast to int, while the fourth, Column.TASK_STATUS, goes into the
            // int array with no cast. The four ColumnWidths pair with the four fields in order and
            // add up to 519, less than the table's 785 width.
            TableVisualElement table2 = new TableVisualElement()
            {
                Left = 13,
                Top = 358,
                Width = 785,
                Height = 546,
                Fields = new FieldsList()
                {
                    ItemType = FieldTypes.Task,
                    Category = FieldCategory.Data,
                    Fields = new int[] {(int) TaskFieldIDs.UniqueID, (int) TaskFieldIDs.Name, (int) TaskFieldIDs.BaselineStart, Column.TASK_STATUS}
                },
                BorderThickness = 1,
                BorderStyle = ReportVisualElementBorderTypes.Dashed,
                BorderColor = "#D3D3D3",
                Filter = projectFile?.Lang.ValueForKey("kFRMFilter_Filters_Milestones") ?? "Milestones",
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
                    30,
                    220,
                    161,
                    108
                },
                CustomCellsFormat = new TableVisualElementCellFormat[]
                {
                     new TableVisualElementCellFormat(){
                    // Row 0 is the header row. The Column indexes 0 to 3 match the four Fields
                    // entries, and each gets the same bold, white-on-grey, centred Verdana 10pt
                    // style as HeaderBackgroundColor.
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
                    TextAlignment = Alignment.Center}
                }
            };
            report.Insert(table2);

            // The definition goes back with the heading, chart and table in the order they were
            // inserted.
            return report;
        }
    }
}
