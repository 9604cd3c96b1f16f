/*
 * Builds a fixed report definition for a project's goals and returns it. Build creates an empty
 * definition, stamps it with the class's constant Guid and the title from GetName, then creates
 * six visual elements and inserts each one: a title text box, two task tables side by side, an
 * explanatory text box, and a goal table beside a pie chart. Every element is positioned with
 * absolute Left, Top, Width and Height values chosen so that rows stack without gaps and right
 * edges line up at x = 791. The project file is only passed to GetName, so the layout comes out
 * the same whatever file is supplied.
 */
using ValdeTra.Mpp;
using CylaNex.SharedModels.Models.ReportDefinition;
using CylaNex.SharedModels.Models.ReportDefinition.Fields;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;
using System;

namespace CylaNex.Presets.Reports
{
    /// <summary>
    /// All members are static, so callers use the class directly through GetName and Build and
    /// never create an instance.
    /// </summary>
    public class ProjectGoalsReportPreset
    {
        /// <summary>
        /// Build copies this value into every report it produces, so all reports from this preset
        /// share one identifier. Changing the string changes the identity of every report built
        /// afterwards. Inside the initializer, Guid.Parse still resolves to the System.Guid type
        /// even though the field has the same name, because C# allows a member to share its type's
        /// name.
        /// </summary>
        public static readonly Guid Guid = Guid.Parse("d45ef165-3962-4097-a2ba-c28285f623ae");

        /// <summary>
        /// Returns the constant title whatever file is passed. Build reads it for the report Title,
        /// so changing the text here changes the built report too.
        /// </summary>
        public static string GetName(MPPFile projectFile)
        {
            return $"Project Goals";
        }

        /// <summary>
        /// Each call allocates a new definition and new element objects, so two results never share
        /// element instances. The steps run in reading order: header row, summary row, explanation,
        /// then the goals row.
        /// </summary>
        public static CylaNex.SharedModels.Models.ReportDefinition.ReportDefinition Build(MPPFile projectFile)
        {
            var report = new CylaNex.SharedModels.Models.ReportDefinition.ReportDefinition();
            report.Guid = Guid;
            report.Title = GetName(projectFile);

            // Spans x 20 to 791 (20 + 771). Its height of 53 is the Top used by both tables in the
            // next row, so the title and that row meet with no gap.
            var vTitle = new TextBoxVisualElement()
            {
                Content = "<p><strong class=\"ql-font-verdana\" style=\"color: rgb(87, 87, 87); font-size: 28pt;\">PROJECT GOALS</strong></p>",
                Left = 20,
                Top = 0,
                Width = 771,
                Height = 53,
                BorderStyle = ReportVisualElementBorderTypes.None
            };
            report.Insert(vTitle);

            // Shows the three task fields in the listed order. ColumnWidths pair with those fields
            // by position: 227 + 187 + 132 = 546, which fits inside the element width of 554. The
            // table spans x 20 to 574, and its height of 72 sets the next row's Top at 53 + 72 =
            // 125.
            var vSummary = new TableVisualElement()
            {
                Fields = new FieldsList
                {
                    ItemType = CylaNex.SharedModels.Models.ReportDefinition.Fields.FieldTypes.Task,
                    Category = CylaNex.SharedModels.Models.ReportDefinition.Fields.FieldCategory.Instructural,
                    Fields = new int[] {
                        35,
                        36,
                        543
                    }
                },
                Filter = null,
                FilterValues = new CylaNex.SharedModels.Models.ReportDefinition.Filter.FilterValue[] {},
                GroupBy = null,
                OutlineLevel = 0,
                ShowHeader = true,
                HeaderBackgroundColor = "rgb(255,255,255)",
                ShowHierarchy = false,
                SortBy = new CylaNex.SharedModels.Models.ReportDefinition.Sort.SortCriterion[] {},
                ColumnWidths = new int[] { 227, 187, 132 },
                CustomCellsFormat = new TableVisualElementCellFormat[] {
                    new TableVisualElementCellFormat
                    {
                        // The six entries cover each pairing of columns 0 to 2 with rows 0 and 1
                        // exactly once, though not in column order. Row 0 gets bold 10pt text on a
                        // white background and row 1 gets 12pt grey text. No entries exist for
                        // rows beyond 1.
                        Column = 0,
                        Row = 0,
                        IsBold = true,
                        IsItalic = false,
                        IsUnderline = false,
                        FontName = "Verdana",
                        FontSize = "10pt",
                        TextColor = "",
                        BackgroundColor = "rgb(255, 255, 255)",
                        TextAlignment = CylaNex.SharedModels.Models.ReportDefinition.VisualElements.Alignment.Left
                    },
                    new TableVisualElementCellFormat
                    {
                        Column = 0,
                        Row = 1,
                        IsBold = false,
                        IsItalic = false,
                        IsUnderline = false,
                        FontName = "Verdana",
                        FontSize = "12pt",
                        TextColor = "rgb(127, 127, 127)",
                        BackgroundColor = "",
                        TextAlignment = CylaNex.SharedModels.Models.ReportDefinition.VisualElements.Alignment.Left
                    },
                    new TableVisualElementCellFormat
                    {
                        Column = 1,
                        Row = 0,
                        IsBold = true,
                        IsItalic = false,
                        IsUnderline = false,
                        FontName = "Verdana",
                        FontSize = "10pt",
                        TextColor = "",
                        BackgroundColor = "rgb(255, 255, 255)",
                        TextAlignment = CylaNex.SharedModels.Models.ReportDefinition.VisualElements.Alignment.Left
                    },
                    new TableVisualElementCellFormat
                    {
                        Column = 2,
                        Row = 0,
                        IsBold = true,
                        IsItalic = false,
                        IsUnderline = false,
                        FontName = "Verdana",
                        FontSize = "10pt",
                        TextColor = "",
                        BackgroundColor = "rgb(255, 255, 255)",
                        TextAlignment = CylaNex.SharedModels.Models.ReportDefinition.VisualElements.Alignment.Left
                    },
                    new TableVisualElementCellFormat
                    {
                        Column = 1,
                        Row = 1,
                        IsBold = false,
                        IsItalic = false,
                        IsUnderline = false,
                        FontName = "Verdana",
                        FontSize = "12pt",
                        TextColor = "rgb(127, 127, 127)",
                        BackgroundColor = "",
                        TextAlignment = CylaNex.SharedModels.Models.ReportDefinition.VisualElements.Alignment.Left
                    },
                    new TableVisualElementCellFormat
                    {
                        Column = 2,
                        Row = 1,
                        IsBold = false,
                        IsItalic = false,
                        IsUnderline = false,
                        FontName = "Verdana",
                        FontSize = "12pt",
                        TextColor = "rgb(127, 127, 127)",
                        BackgroundColor = "",
                        TextAlignment = CylaNex.SharedModels.Models.ReportDefinition.VisualElements.Alignment.Left
                    }
                },
                Left = 20,
                Top = 53,
                Width = 554,
                Height = 72,
                BorderStyle = ReportVisualElementBorderTypes.None
            };
            report.Insert(vSummary);


            // A single task field in one 186-wide column inside a 188-wide element. With Left at
            // 603, the right edge is 603 + 188 = 791, matching the title, and there is a 29-unit
            // gap after the summary table's edge at 574. Its height of 70 ends at 123, two units
            // above the explanation box.
            var vFinishDate = new TableVisualElement()
            {
                Fields = new FieldsList
                {
                    ItemType = CylaNex.SharedModels.Models.ReportDefinition.Fields.FieldTypes.Task,
                    Category = CylaNex.SharedModels.Models.ReportDefinition.Fields.FieldCategory.Instructural,
                    Fields = new int[] {
                        32
                    }
                },
                Filter = null,
                FilterValues = new CylaNex.SharedModels.Models.ReportDefinition.Filter.FilterValue[] {},
                GroupBy = null,
                OutlineLevel = 0,
                ShowHeader = true,
                HeaderBackgroundColor = "rgb(255,255,255)",
                ShowHierarchy = false,
                SortBy = new CylaNex.SharedModels.Models.ReportDefinition.Sort.SortCriterion[] {},
                ColumnWidths = new int[] { 186 },
                CustomCellsFormat = new TableVisualElementCellFormat[] {
                    new TableVisualElementCellFormat
                    {
                        // Both rows use bold, centred white text on the same background colour, at
                        // 24pt for row 1 and 10pt for row 0. Row 1 is listed before row 0, and
                        // each pair appears once.
                        Column = 0,
                        Row = 1,
                        IsBold = true,
                        IsItalic = false,
                        IsUnderline = false,
                        FontName = "Verdana",
                        FontSize = "24pt",
                        TextColor = "rgb(255, 255, 255)",
                        BackgroundColor = "rgb(237, 125, 49)",
                        TextAlignment = CylaNex.SharedModels.Models.ReportDefinition.VisualElements.Alignment.Center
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
                        TextAlignment = CylaNex.SharedModels.Models.ReportDefinition.VisualElements.Alignment.Center
                    }
                },
                Left = 603,
                Top = 53,
                Width = 188,
                Height = 70,
                BorderStyle = ReportVisualElementBorderTypes.None
            };
            report.Insert(vFinishDate);



            // Holds two HTML paragraphs, a small heading and a one-line description, styled
            // inline. Top 125 equals the summary table's bottom (53 + 72), and a height of 58 ends
            // at 183, where the goals row begins.
            var vGoalsExplanation = new TextBoxVisualElement()
            {
                Content = "<p><span class=\"ql-font-verdana\" style=\"font-size: 10pt; color: rgb(68, 114, 196);\">GOALS</span></p><p><span class=\"ql-font-verdana\" style=\"font-size: 9pt; color: rgb(127, 127, 127);\">Shows the list of current project's goals and status.</span></p>",
                Left = 20,
                Top = 125,
                Width = 771,
                Height = 58,
                BorderStyle = ReportVisualElementBorderTypes.None
            };
            report.Insert(vGoalsExplanation);



            // The only element here built on goal items rather than task items. Its two fields
            // take widths 395 + 70 = 465, which fits inside 471. It is also the only element given
            // a visible border: solid, thickness 1, colour #D3D3D3. Its second field, 6, is the
            // same field the pie chart plots.
            var vGoals = new TableVisualElement()
            {
                Fields = new FieldsList
                {
                    ItemType = CylaNex.SharedModels.Models.ReportDefinition.Fields.FieldTypes.Goal,
                    Category = CylaNex.SharedModels.Models.ReportDefinition.Fields.FieldCategory.Instructural,
                    Fields = new int[] {
                        1,
                        6
                    }
                },
                Filter = "",
                FilterValues = new CylaNex.SharedModels.Models.ReportDefinition.Filter.FilterValue[] {},
                GroupBy = "",
                OutlineLevel = 0,
                ShowHeader = true,
                HeaderBackgroundColor = null,
                ShowHierarchy = false,
                SortBy = new CylaNex.SharedModels.Models.ReportDefinition.Sort.SortCriterion[] {},
                ColumnWidths = new int[] { 395, 70 },
                CustomCellsFormat = new TableVisualElementCellFormat[] {
                    new TableVisualElementCellFormat
                    {
                        // Only row 0 has formats here, with column 0 left-aligned and column 1
                        // centred. Unlike the two task tables, no row-1 entries are given.
                        Column = 0,
                        Row = 0,
                        IsBold = true,
                        IsItalic = false,
                        IsUnderline = false,
                        FontName = "Verdana",
                        FontSize = "10pt",
                        TextColor = "",
                        BackgroundColor = "rgb(255, 255, 255)",
                        TextAlignment = CylaNex.SharedModels.Models.ReportDefinition.VisualElements.Alignment.Left
                    },
                    new TableVisualElementCellFormat
                    {
                        Column = 1,
                        Row = 0,
                        IsBold = true,
                        IsItalic = false,
                        IsUnderline = false,
                        FontName = "Verdana",
                        FontSize = "10pt",
                        TextColor = "",
                        BackgroundColor = "rgb(255, 255, 255)",
                        TextAlignment = CylaNex.SharedModels.Models.ReportDefinition.VisualElements.Alignment.Center
                    }
                },
                Left = 20,
                Top = 183,
                Width = 471,
                Height = 300,
                BorderThickness = 1,
                BorderStyle = ReportVisualElementBorderTypes.Solid,
                BorderColor =  "#D3D3D3"
            };
            report.Insert(vGoals);



            // Plots goal field 6, which is also the goals table's second column. Left 491 equals
            // 20 + 471, so the chart sits right against the table, and it shares Top 183 and
            // Height 300 so both end at 483. Its right edge is 491 + 300 = 791, in line with the
            // title.
            var vInfographics = new ChartVisualElement()
            {
                ChartType = ChartTypes.Pie,
                Fields = new FieldsList
                {
                    ItemType = CylaNex.SharedModels.Models.ReportDefinition.Fields.FieldTypes.Goal,
                    Category = CylaNex.SharedModels.Models.ReportDefinition.Fields.FieldCategory.Instructural,
                    Fields = new int[] {
                        6
                    }
                },
                Filter = "",
                FilterValues = new CylaNex.SharedModels.Models.ReportDefinition.Filter.FilterValue[] {},
                GroupBy = "",
                OutlineLevel = 0,
                ShowHierarchy = false,
                SortBy = new CylaNex.SharedModels.Models.ReportDefinition.Sort.SortCriterion[] {},
                Timescale = null,
                Left = 491,
                Top = 183,
                Width = 300,
                Height = 300,
                BorderStyle = ReportVisualElementBorderTypes.None,
            };
            report.Insert(vInfographics);

            // Returned once all six Insert calls have run, so the caller gets the fully assembled
            // definition with the fixed Guid and title already set.
            return report;
        }
    }
}
