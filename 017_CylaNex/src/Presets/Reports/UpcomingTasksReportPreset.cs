/*
 * Builds the Upcoming Tasks report: a title and two summary tables down the left, a captioned
 * column chart on the right, and a captioned, filtered task table across the bottom. Each element
 * gets fixed Left, Top, Width and Height values and is inserted into a new ReportDefinition in the
 * order built. The chart and bottom table take their filter names from the project file's language
 * table, falling back to English names when no project is given or no text is found. Every build
 * returns a new definition carrying the same fixed Guid.
 */
using System;
using ValdeTra.Mpp;
using CylaNex.SharedModels.Models.ReportDefinition;
using CylaNex.SharedModels.Models.ReportDefinition.Fields;
using CylaNex.SharedModels.Models.ReportDefinition.Sort;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;
using Filter = CylaNex.SharedModels.Models.ReportDefinition.Filter;

namespace CylaNex.Presets.Reports
{
    public static class UpcomingTasksReportPreset
    {
        /// <summary>
        /// Parsed once when the class is first used; since Build assigns it to every report, it
        /// identifies this preset rather than one built report.
        /// </summary>
        public static readonly Guid Guid = Guid.Parse("94C1DAD3-6E19-47B9-8C04-66833919C68B");

        /// <summary>
        /// Returns the same English title for any project file, including null, so the title is not
        /// localised the way the filter names in Build are.
        /// </summary>
        public static string GetName(MPPFile projectFile)
        {
            return "Upcoming Tasks";
        }

        /// <summary>
        /// projectFile may be null; it is read only through the null-conditional filter lookups, so
        /// a null file yields a report with the English filter names.
        /// </summary>
        public static ReportDefinition Build(MPPFile projectFile)
        {
            ReportDefinition rd = new ReportDefinition();
            rd.Guid = Guid;
            rd.Title = GetName(projectFile);

            //just some text
            TextBoxVisualElement titleText = new TextBoxVisualElement
            {
                Content =
                    "<p><strong class=\"ql-font-verdana\" style=\"font-size: 28pt; color: rgb(87, 87, 87);\">UPCOMING TASKS</strong></p>",
                Left = 16, //0.22 Inches
                Top = 0, //0 inches
                Width = 471, //6.35 inches
                Height = 57, //0.78 inches
                BorderStyle = ReportVisualElementBorderTypes.None
            };
            // The title box spans Top 0 to 57, which is where the summary table below it starts.
            rd.Insert(titleText);

            // Headerless two-field table under the title: Top 57 plus Height 43 ends at 100, where
            // the label table begins, and Left 16 plus Width 408 ends at 424, the Left of the
            // chart column. ColumnWidths has one entry per field, 162 plus 242 making 404 within
            // the 408 width.
            TableVisualElement summaryTable = new TableVisualElement
            {
                Fields = new FieldsList
                {
                    ItemType = FieldTypes.Task,
                    Category = FieldCategory.Custom,
                    Fields = new[] { 35, 36 }
                },
                Filter = null,
                FilterValues = new Filter.FilterValue[0],
                GroupBy = null,
                OutlineLevel = 0,
                ShowHeader = false,
                HeaderBackgroundColor = "rgb(255,255,255)",
                ShowHierarchy = false,
                SortBy = new SortCriterion[0],
                ColumnWidths = new int[] { 162, 242 },
                CustomCellsFormat = new[]
                {
                    new TableVisualElementCellFormat
                    {
                        // Both field columns get the same grey, right-aligned 10pt Verdana at Row
                        // 1; the two formats differ only in Column.
                        Column = 0,
                        Row = 1,
                        IsBold = false,
                        IsItalic = false,
                        IsUnderline = false,
                        FontName = "Verdana",
                        FontSize = "10pt",
                        TextColor = "rgb(127, 127, 127)",
                        BackgroundColor = "",
                        TextAlignment = Alignment.Right
                    },
                    new TableVisualElementCellFormat
                    {
                        Column = 1,
                        Row = 1,
                        IsBold = false,
                        IsItalic = false,
                        IsUnderline = false,
                        FontName = "Verdana",
                        FontSize = "10pt",
                        TextColor = "rgb(127, 127, 127)",
                        BackgroundColor = "",
                        TextAlignment = Alignment.Right
                    }
                },
                Left = 16, //0.22 Inches
                Top = 57, //0.78 inches
                Width = 408, //5.56 inches
                Height = 43, //0.57 inches
                BorderStyle = ReportVisualElementBorderTypes.None
            };
            rd.Insert(summaryTable);

            // Single-field table with a header, bordered in the same orange its cell formats use
            // as background; Top 100 plus Height 78 ends at 178.
            TableVisualElement summaryLabel = new TableVisualElement
            {
                Fields = new FieldsList
                {
                    ItemType = FieldTypes.Task,
                    Category = FieldCategory.Custom,
                    Fields = new[] { 33, },
                },
                Filter = null,
                FilterValues = new Filter.FilterValue[0],
                GroupBy = null,
                OutlineLevel = 0,
                ShowHeader = true,
                HeaderBackgroundColor = "rgb(255,255,255)",
                ShowHierarchy = false,
                SortBy = new SortCriterion[0],
                ColumnWidths = new int[] { 279 },
                CustomCellsFormat = new[]
                {
                    new TableVisualElementCellFormat
                    {
                        // Row 1 gets bold 20pt white text and Row 0 bold 10pt white text, both on
                        // the orange used for BorderColor.
                        Column = 0,
                        Row = 1,
                        IsBold = true,
                        IsItalic = false,
                        IsUnderline = false,
                        FontName = "Verdana",
                        FontSize = "20pt",
                        TextColor = "rgb(255, 255, 255)",
                        BackgroundColor = "rgb(237, 125, 49)",
                        TextAlignment = Alignment.Left
                    },
                    new TableVisualElementCellFormat
                    {
                        Column = 0,
                        Row = 0,
                        IsBold = true,
                        IsItalic = false,
                        IsUnderline = false,
                        FontName = "Verdana",
                        FontSize = "10pt",
                        TextColor = "rgb(255, 255, 255)",
                        BackgroundColor = "rgb(237, 125, 49)",
                        TextAlignment = Alignment.Left
                    }
                },
                Left = 16,
                Top = 100,
                Width = 300,
                Height = 78,
                BorderColor = "rgb(237,125,49)",
                BorderStyle = ReportVisualElementBorderTypes.Solid,
                BorderThickness = 1
            };
            rd.Insert(summaryLabel);

            //some text inbetween
            TextBoxVisualElement labelChartText = new TextBoxVisualElement
            {
                Content =
                    "<p><span class=\"ql-font-verdana\" style=\"color: rgb(68, 114, 196); font-size: 10pt;\">REMAINING TASKS</span></p><p><span class=\"ql-font-verdana\" style=\"color: rgb(127, 127, 127); font-size: 9pt;\">Status of remaining tasks that are due this week.</span></p>",
                Left = 424,
                Top = 0,
                Width = 336,
                Height = 57,
                BorderStyle = ReportVisualElementBorderTypes.None
            };
            // Caption at the top of the right column (Left 424, Top 0) with the same 57 height as
            // the title, so the chart beneath starts at 57 on both sides.
            rd.Insert(labelChartText);

            //column chart
            ChartVisualElement chart = new ChartVisualElement
            {
                ChartType = ChartTypes.Column,
                Fields = new FieldsList
                {
                    ItemType = FieldTypes.Task,
                    Category = FieldCategory.Custom,
                    Fields = new[] { 32 }
                },
                Filter = projectFile?.Lang.ValueForKey("kFilter_Tasks_Due_This_Week") ?? "Tasks Due This Week",
                FilterValues = new Filter.FilterValue[0],
                GroupBy = null,
                OutlineLevel = -1,
                ShowHierarchy = false,
                SortBy = new SortCriterion[0],
                Timescale = null,
                Left = 424,
                Top = 57,
                Width = 480,
                Height = 288,
                BorderColor = "#D3D3D3",
                BorderThickness = 1,
                BorderStyle = ReportVisualElementBorderTypes.Solid
            };
            // The chart's Filter goes through projectFile?.Lang: the ?. skips the lookup only when
            // projectFile itself is null, so a non-null file needs a non-null Lang, and a null
            // result from ValueForKey also falls back to the English name. Left 424 plus Width 480
            // ends at 904, and Top 57 plus Height 288 ends at 345, where the bottom caption
            // starts.
            rd.Insert(chart);

            //some text
            TextBoxVisualElement remainingTask = new TextBoxVisualElement
            {
                Content =
                    "<p><span class=\"ql-font-verdana\" style=\"color: rgb(68, 114, 196); font-size: 10pt;\">TASKS STARTING SOON</span></p><p><span class=\"ql-font-verdana\" style=\"color: rgb(127, 127, 127); font-size: 9pt;\">Status of tasks starting in the next week.</span></p>",
                Left = 10,
                Top = 345,
                Width = 894,
                Height = 60,
                BorderStyle = ReportVisualElementBorderTypes.None
            };
            // Full-width caption: Left 10 plus Width 894 ends at 904 like the chart, and Top 345
            // plus Height 60 ends at 405, the bottom table's Top.
            rd.Insert(remainingTask);

            //main tasks table
            TableVisualElement remainingTable = new TableVisualElement
            {
                Fields = new FieldsList
                {
                    ItemType = FieldTypes.Task,
                    Category = FieldCategory.Custom,
                    Fields = new[]
                    {
                        23,
                        14,
                        49,
                        35,
                        36,
                        0
                    }
                },
                Filter = projectFile?.Lang.ValueForKey("kFilter_Tasks_Starting_Soon") ?? "Tasks Starting Soon",
                FilterValues = new Filter.FilterValue[0],
                GroupBy = null,
                OutlineLevel = -1,
                ShowHeader = true,
                HeaderBackgroundColor = null,
                ShowHierarchy = false,
                SortBy = new SortCriterion[0],
                ColumnWidths = new int[] { 37, 250, 182, 163, 166, 82 },
                CustomCellsFormat = new TableVisualElementCellFormat[0],
                Left = 10,
                Top = 405,
                Width = 894,
                Height = 186,
                BorderThickness = 1,
                BorderColor = "#D3D3D3",
                BorderStyle = ReportVisualElementBorderTypes.Solid
            };
            // The bottom table uses the same filter lookup and English fallback as the chart. Its
            // six ColumnWidths pair with its six fields in order and sum to 880 within the 894
            // width, it adds no per-cell formats, and Top 405 plus Height 186 puts the report's
            // lower edge at 591.
            rd.Insert(remainingTable);

            // Returned after seven Insert calls, one per element built above.
            return rd;
        }
    }
}
