/*
 * Builds a fixed cost report layout for a project file. Build creates a ReportDefinition, stamps
 * it with the constant Guid and the name from GetName, then inserts a heading, two captioned
 * charts side by side and a captioned table below them. Every element is placed with absolute
 * coordinates, so the pieces line up only while their Left, Top, Width and Height values stay
 * consistent with each other. The project file is consulted only for a localized filter name and a
 * grouping name, and each falls back to an English literal when the file or its lookup yields
 * null.
 */
using System;

using ValdeTra.Mpp;
using CylaNex.SharedModels.Models.ReportDefinition;
using CylaNex.SharedModels.Models.ReportDefinition.Fields;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;
using CylaNex.SharedModels.Models.ReportDefinition.Filter;
using FilterValue = CylaNex.SharedModels.Models.ReportDefinition.Filter.FilterValue;
using CylaNex.SharedModels.Models.ReportDefinition.Sort;

namespace CylaNex.Presets.Reports
{
    public class TaskCostOverviewReportPreset
    {
        /// <summary>
        /// Fixed identifier given to every report Build produces, so all reports from this preset
        /// share one Guid whatever project file is passed.
        /// </summary>
        public static readonly Guid Guid = Guid.Parse("3e3667db-f4d3-4059-95f8-38733f2b4fe7");

        /// <summary>
        /// Ignores projectFile and always returns the same English name; Build reuses it as the
        /// report title.
        /// </summary>
        public static string GetName(MPPFile projectFile)
        {
            return "Task Cost Overview";
        }

        /// <summary>
        /// Accepts a null projectFile, because the two localized lookups below use null-conditional
        /// access and fall back to literals.
        /// </summary>
        public static ReportDefinition Build(MPPFile projectFile)
        {
            var report = new ReportDefinition();
            report.Guid = Guid;

            report.Title = GetName(projectFile);

            // The heading fills the top 56 units, so the description boxes start at Top 56,
            // directly beneath it.
            var title = new TextBoxVisualElement
            {
                Content = "<p><strong class=\"ql-font-verdana\" style=\"font-size: 28pt; color: rgb(87, 87, 87);\">TASK COST OVERVI</strong><strong class=\"ql-font-verdana\" style=\"font-size: 28pt; color: rgb(68, 87, 87);\"><span class=\"ql-cursor\">\uFEFF</span></strong><strong class=\"ql-font-verdana\" style=\"font-size: 28pt; color: rgb(87, 87, 87);\">EW</strong></p>",
                Left = 16, Top = 0, Width = 778, Height = 56, BorderStyle = ReportVisualElementBorderTypes.None
            };

            report.Insert(title);

            // Left column: this caption spans Top 56 to 116 and its chart starts at 116. Both are
            // 480 wide from Left 16, so they end at 496.
            var introductionLeft = new TextBoxVisualElement
            {
                Content = "<p><span class=\"ql-font-verdana\" style=\"font-size: 10pt; color: rgb(68, 114, 196);\">COST STATUS</span></p><p><span class=\"ql-font-verdana\" style=\"color: rgb(127, 127, 127); font-size: 9pt;\">Cost status for top-level tasks.</span></p>",
                Left = 16, Top = 56, Width = 480, Height = 60, BorderStyle = ReportVisualElementBorderTypes.None
            };

            report.Insert(introductionLeft);

            // Bar chart of summary tasks limited to outline level 1. Its filter name comes from
            // the project's language table. If projectFile is null or the lookup returns null, the
            // literal "Active Tasks" is used instead.
            var chartLeft = new ChartVisualElement
            {
                ChartType = ChartTypes.Bar,
                Fields = new FieldsList { ItemType = FieldTypes.Task, Category = FieldCategory.SummaryTasks, Fields = new int[] { 7, 10, 6 } },
                Filter = projectFile?.Lang.ValueForKey("kFilter_Active_Tasks") ?? "Active Tasks",
                FilterValues = new FilterValue[] {},
                GroupBy = null,
                OutlineLevel = 1,
                ShowHierarchy = false,
                SortBy = new SortCriterion[] { },
                Timescale = null,
                Left = 16, Top = 116, Width = 480, Height = 288, BorderThickness = 1, BorderStyle = ReportVisualElementBorderTypes.Solid, BorderColor = "#D3D3D3"
            };

            report.Insert(chartLeft);

            // The right column mirrors the left one. Left 525 plus width 478 ends at 1003, which
            // leaves a 29-unit gap after the left column's edge at 496.
            var introductionRight = new TextBoxVisualElement
            {
                Content = "<p><span class=\"ql-font-verdana\" style=\"color: rgb(68, 114, 196); font-size: 10pt;\">COST DISTRIBUTION</span></p><p><span class=\"ql-font-verdana\" style=\"font-size: 9pt; color: rgb(127, 127, 127);\">How costs are spread out amongst tasks based on their status.</span></p>",
                Left = 525, Top = 56, Width = 478, Height = 60, BorderStyle = ReportVisualElementBorderTypes.None
            };

            report.Insert(introductionRight);

            // Column chart that groups its data instead of filtering it. The group name uses the
            // same lookup-then-literal fallback as the left chart's filter. Its border color
            // rgb(211,211,211) is the same gray as the #D3D3D3 used on the other bordered
            // elements.
            var chartRight = new ChartVisualElement
            {
                ChartType = ChartTypes.Column,
                Fields = new FieldsList { ItemType = FieldTypes.Task, Category = FieldCategory.SummaryTasks, Fields = new int[] { 5 } },
                Filter = null,
                FilterValues = new FilterValue[] { },
                GroupBy = projectFile?.Lang.ValueForKey("kGroup_Status") ?? "Status",
                OutlineLevel = 1,
                ShowHierarchy = false,
                SortBy = new SortCriterion[] { },
                Timescale = null,
                Left = 525, Top = 116, Width = 478, Height = 288, BorderThickness = 1, BorderStyle = ReportVisualElementBorderTypes.Solid, BorderColor = "rgb(211,211,211)"
            };

            report.Insert(chartRight);

            // The charts end at 116 + 288 = 404, so this caption starts 24 units below them at
            // 428. It spans 987 units from Left 16 to reach 1003, the same right edge as the right
            // column.
            var introductionTable = new TextBoxVisualElement
            {
                Content = "<p><span class=\"ql-font-verdana\" style=\"color: rgb(68, 114, 196); font-size: 10pt;\">COST DETAILS</span></p><p><span class=\"ql-font-verdana\" style=\"font-size: 9pt; color: rgb(127, 127, 127);\">Cost details for all top-level tasks.</span></p>",
                Left = 16, Top = 428, Width = 987, Height = 60, BorderStyle = ReportVisualElementBorderTypes.None
            };

            report.Insert(introductionTable);

            // Field ids, ColumnWidths and CustomCellsFormat entries are matched by position, with
            // seven of each. Column indexes 0 through 6 each get one bold, centered, 10pt Verdana
            // format at row 0. Adding or removing a field means updating all three arrays
            // together. Top 488 places the table directly under its caption, which ends at 428 +
            // 60.
            var table = new TableVisualElement
            {
                Fields = new FieldsList() { ItemType = FieldTypes.Task, Category = FieldCategory.SummaryTasks, Fields = new int[] {
                    23, 14, 8, 7, 10, 5, 6
                } },

                Filter = null,
                FilterValues = new FilterValue[] { },
                GroupBy = null,
                OutlineLevel = 1,
                ShowHeader = true,
                HeaderBackgroundColor = null,
                ShowHierarchy = false,
                SortBy = new SortCriterion[] { },
                ColumnWidths = new int[] { 25, 203, 89, 107, 127, 92, 118 },
                CustomCellsFormat = new TableVisualElementCellFormat[] {
                    new TableVisualElementCellFormat() { Column = 0, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false, FontName = "Verdana", FontSize = "10pt", TextColor = "", BackgroundColor = "rgb(255, 255, 255)", TextAlignment = Alignment.Center },
                    new TableVisualElementCellFormat() { Column = 1, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false, FontName = "Verdana", FontSize = "10pt", TextColor = "", BackgroundColor = "rgb(255, 255, 255)", TextAlignment = Alignment.Center },
                    new TableVisualElementCellFormat() { Column = 2, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false, FontName = "Verdana", FontSize = "10pt", TextColor = "", BackgroundColor = "rgb(255, 255, 255)", TextAlignment = Alignment.Center },
                    new TableVisualElementCellFormat() { Column = 3, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false, FontName = "Verdana", FontSize = "10pt", TextColor = "", BackgroundColor = "rgb(255, 255, 255)", TextAlignment = Alignment.Center },
                    new TableVisualElementCellFormat() { Column = 4, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false, FontName = "Verdana", FontSize = "10pt", TextColor = "", BackgroundColor = "rgb(255, 255, 255)", TextAlignment = Alignment.Center },
                    new TableVisualElementCellFormat() { Column = 5, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false, FontName = "Verdana", FontSize = "10pt", TextColor = "", BackgroundColor = "rgb(255, 255, 255)", TextAlignment = Alignment.Center },
                    new TableVisualElementCellFormat() { Column = 6, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false, FontName = "Verdana", FontSize = "10pt", TextColor = "", BackgroundColor = "rgb(255, 255, 255)", TextAlignment = Alignment.Center },
                },

                Left = 16, Top = 488, Width = 778, Height = 75, BorderThickness = 1, BorderStyle = ReportVisualElementBorderTypes.Solid, BorderColor = "#D3D3D3"
            };

            report.Insert(table);

            // Returns the definition holding seven elements, in the order they were inserted
            // above.
            return report;
        }
    }
}
