/*
 * Builds a fixed earned-value dashboard as a ReportDefinition: a heading, a three-column table of
 * status date, CV and SV, and three monthly line charts (PV/EV/AC, SCI/CCI, CPI/SPI), each
 * preceded by a caption text box. Build assembles everything, GetName supplies the title, and the
 * static Guid identifies the preset on each built report. The project file is read only to
 * localise the task filter name used by two charts, and a null file is accepted. Elements sit at
 * absolute coordinates in two columns starting at Left 24 and 533, and each element's Top is set
 * directly under the bottom of the one above.
 */
using System;
using System.Threading.Tasks;
using ValdeTra.Mpp;
using CylaNex.SharedModels.Models.ReportDefinition;
using CylaNex.SharedModels.Models.ReportDefinition.Fields;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;
using Filter = CylaNex.SharedModels.Models.ReportDefinition.Filter;
using Sort = CylaNex.SharedModels.Models.ReportDefinition.Sort;

namespace CylaNex.Presets.Reports
{
    public class SCurveReportPreset
    {
        /// <summary>
        /// Fixed identifier copied onto every report Build produces, so reports from this preset
        /// carry the same Guid whatever project file is passed.
        /// </summary>
        public static readonly Guid Guid = Guid.Parse("c0d9d759-bc27-492d-a185-1b6dd26530ff");

        /// <summary>
        /// The project file is not consulted; the same constant name is returned for every input,
        /// including null.
        /// </summary>
        public static string GetName (MPPFile projectFile)
        {
            return "S-Curve";
        }

        /// <summary>
        /// Creates a new ReportDefinition and new element objects on each call. Elements are
        /// inserted in top-to-bottom layout order. Only the filters of the first two charts depend
        /// on the input.
        /// </summary>
        public static ReportDefinition Build (MPPFile projectFile)
        {
            // S-Curve report
            var report = new ReportDefinition();
            // The title comes from GetName, so the report title and the preset name stay the same
            // string.
            report.Guid = Guid;
            report.Title = GetName(projectFile);

            // Title
            var titleTextBoxElement = new TextBoxVisualElement
            {
                Content = "<p><strong class=\"ql-font-verdana\" style=\"color: rgb(89, 89, 89); font-size: 28pt;\">S-CURVE REPORT</strong></p>",
                Left = 24,
                Top = 0,
                Width = 1006,
                Height = 70,
                BorderStyle = ReportVisualElementBorderTypes.None,
            };
            // The heading spans Top 0 to 70, which is why the table below starts at Top 70.
            report.Insert(titleTextBoxElement);





            // S-Curve data table
            var dataTable = new TableVisualElement
            {
                Fields = new FieldsList
                {
                    ItemType = FieldTypes.Task,
                    Category = FieldCategory.Earned_Value_Tables,
                    Fields = new[] { (int) FieldConstants.StatusDate, (int) FieldConstants.CV, (int) FieldConstants.SV },
                },
                Filter = null,
                FilterValues = new Filter.FilterValue[0],
                GroupBy = null,
                OutlineLevel = 0,
                ShowHeader = true,
                HeaderBackgroundColor = "rgb(255,255,255)",
                ShowHierarchy = false,
                SortBy = new Sort.SortCriterion[0],
                ColumnWidths = new int[] { 254, 254, 254 },
                CustomCellsFormat = new TableVisualElementCellFormat[] {
                    new TableVisualElementCellFormat {
                        // Entries with Row 0 are bold 10pt on white, matching
                        // HeaderBackgroundColor, and entries with Row 1 use 12pt grey text. Each
                        // of the three columns has one entry for each of the two rows.
                        Column = 0,
                        Row = 1,
                        IsBold = false,
                        IsItalic = false,
                        IsUnderline = false,
                        FontName = "Verdana",
                        FontSize = "12pt",
                        TextColor = "rgb(127, 127, 127)",
                        BackgroundColor = "",
                        TextAlignment = Alignment.Left,
                    },
                    new TableVisualElementCellFormat {
                        Column = 0,
                        Row = 0,
                        IsBold = true,
                        IsItalic = false,
                        IsUnderline = false,
                        FontName = "Verdana",
                        FontSize = "10pt",
                        TextColor = "",
                        BackgroundColor = "rgb(255, 255, 255)",
                        TextAlignment = Alignment.Left,
                    },
                    new TableVisualElementCellFormat {
                        Column = 1,
                        Row = 0,
                        IsBold = true,
                        IsItalic = false,
                        IsUnderline = false,
                        FontName = "Verdana",
                        FontSize = "10pt",
                        TextColor = "",
                        BackgroundColor = "rgb(255, 255, 255)",
                        TextAlignment = Alignment.Left,
                    },
                    new TableVisualElementCellFormat {
                        Column = 2,
                        Row = 0,
                        IsBold = true,
                        IsItalic = false,
                        IsUnderline = false,
                        FontName = "Verdana",
                        FontSize = "10pt",
                        TextColor = "",
                        BackgroundColor = "rgb(255, 255, 255)",
                        TextAlignment = Alignment.Left,
                    },
                    new TableVisualElementCellFormat {
                        Column = 1,
                        Row = 1,
                        IsBold = false,
                        IsItalic = false,
                        IsUnderline = false,
                        FontName = "Verdana",
                        FontSize = "12pt",
                        TextColor = "rgb(127, 127, 127)",
                        BackgroundColor = "",
                        TextAlignment = Alignment.Left,
                    },
                    new TableVisualElementCellFormat {
                        Column = 2,
                        Row = 1,
                        IsBold = false,
                        IsItalic = false,
                        IsUnderline = false,
                        FontName = "Verdana",
                        FontSize = "12pt",
                        TextColor = "rgb(127, 127, 127)",
                        BackgroundColor = "",
                        TextAlignment = Alignment.Left,
                    },
                },
                Left = 24,
                Top = 70,
                Width = 768,
                Height = 60,
                BorderStyle = ReportVisualElementBorderTypes.None,
            };
            // Three columns of 254 sum to 762, inside the table Width of 768. The table ends at
            // Top 130 (70 + 60), where both caption boxes begin.
            report.Insert(dataTable);





            // EV text



            var evGraphTextBoxElement = new TextBoxVisualElement
            {
                Content = "<p><span class=\"ql-font-verdana\" style=\"color: rgb(68, 114, 196); font-size: 10pt;\">EARNED VALUE OVER TIME</span></p><p><span class=\"ql-font-verdana\" style=\"color: rgb(127, 127, 127); font-size: 9pt;\">Shows project's earned value based on the status date.</span></p>",
                Left = 24,
                Top = 130,
                Width = 480,
                Height = 53,
                BorderStyle = ReportVisualElementBorderTypes.None,
            };
            // Caption for the left chart. Its 53-unit height puts the chart at Top 183 (130 + 53).
            report.Insert(evGraphTextBoxElement);

            // S-Curve graph
            var sCurveGraph = new ChartVisualElement
            {
                ChartType = ChartTypes.Line,
                Fields = new FieldsList
                {
                    ItemType = FieldTypes.Task,
                    Category = FieldCategory.Time,
                    Fields = new[] { (int) FieldConstants.PV, (int) FieldConstants.EV, (int) FieldConstants.AC },
                },
                Filter = projectFile?.Lang.ValueForKey("kFilter_Active_Tasks") ?? "Active Tasks",
                FilterValues = new Filter.FilterValue[0],
                GroupBy = null,
                OutlineLevel = 0,
                ShowHierarchy = false,
                SortBy = new Sort.SortCriterion[0],
                Timescale = new ChartTimescale
                {
                    Units = ChartTimescaleUnits.Months,
                    DateFormat = 26,
                    Count = 1,
                    Start = null,
                    Finish = null,
                },
                Left = 24,
                Top = 183,
                Width = 480,
                Height = 288,
                BorderThickness = 1,
                BorderStyle =ReportVisualElementBorderTypes.Solid,
                BorderColor = "#D3D3D3",
            };
            // The filter name is looked up in the project's language table, so it follows the
            // project's localisation. When projectFile is null, or the lookup returns null, the
            // English "Active Tasks" is used instead. The chart spans Left 24 to 504 and Top 183
            // to 471.
            report.Insert(sCurveGraph);





            // Variance text
            var varianceGraphTextBoxElement = new TextBoxVisualElement
            {
                Content = "<p><span class=\"ql-font-verdana\" style=\"color: rgb(68, 114, 196); font-size: 10pt;\">VARIANCE VALUE OVER TIME</span></p><p><span class=\"ql-font-verdana\" style=\"color: rgb(127, 127, 127); font-size: 9pt;\">Shows cost and schedule variances for the project based on status date.</span></p>",
                Left = 533,
                Top = 130,
                Width = 480,
                Height = 53,
                BorderStyle = ReportVisualElementBorderTypes.None,
            };
            // The right column starts at Left 533, 29 units past the left chart's right edge at
            // 504. This caption mirrors the left caption's Top and Height, so both charts start at
            // 183.
            report.Insert(varianceGraphTextBoxElement);

            // Variance graph
            var varianceGraph = new ChartVisualElement
            {
                ChartType = ChartTypes.Line,
                Fields = new FieldsList
                {
                    ItemType = FieldTypes.Task,
                    Category = FieldCategory.Time,
                    Fields = new[] { (int) FieldConstants.SCI, (int) FieldConstants.CCI },
                },
                Filter = projectFile?.Lang.ValueForKey("kFilter_Active_Tasks") ?? "Active Tasks",
                FilterValues = new Filter.FilterValue[0],
                GroupBy = null,
                OutlineLevel = 0,
                ShowHierarchy = false,
                SortBy = new Sort.SortCriterion[0],
                Timescale = new ChartTimescale
                {
                    Units = ChartTimescaleUnits.Months,
                    DateFormat = 26,
                    Count = 1,
                    Start = null,
                    Finish = null,
                },
                Left = 533,
                Top = 183,
                Width = 480,
                Height = 288,
                BorderThickness = 1,
                BorderStyle =ReportVisualElementBorderTypes.Solid,
                BorderColor = "#D3D3D3",
            };
            // Uses the same localised Active Tasks filter and monthly timescale as the S-curve
            // chart. It spans Left 533 to 1013, so the two charts sit side by side.
            report.Insert(varianceGraph);






            // Indices text
            var indicesGraphTextBoxElement = new TextBoxVisualElement
            {
                Content = 
                    $"<p><span class=\"ql-font-verdana\" style=\"color: rgb(68, 114, 196); font-size: 10pt;\">INDICES OVER TIME</span></p><p><span class=\"ql-font-verdana\" style=\"color: rgb(127, 127, 127); font-size: 9pt;\">Shows cost and schedule performance indices for the project based on status date.</span></p>",
                Left = 24,
                Top = 492,
                Width = 1006,
                Height = 53,
                BorderStyle = ReportVisualElementBorderTypes.None,
            };
            // Full-width caption, 1006 wide like the heading. It starts at Top 492, 21 units below
            // the upper charts' bottom edge at 471.
            report.Insert(indicesGraphTextBoxElement);

            // Indices graph
            var indicesGraph = new ChartVisualElement
            {
                ChartType = ChartTypes.Line,
                Fields = new FieldsList
                {
                    ItemType = FieldTypes.Task,
                    Category = FieldCategory.Time,
                    Fields = new[] { (int) FieldConstants.CPI, (int) FieldConstants.SPI },
                },
                Filter = null,
                FilterValues = new Filter.FilterValue[0],
                GroupBy = null,
                OutlineLevel = 0,
                ShowHierarchy = false,
                SortBy = new Sort.SortCriterion[0],
                Timescale = new ChartTimescale
                {
                    Units = ChartTimescaleUnits.Months,
                    DateFormat = 26,
                    Count = 1,
                    Start = null,
                    Finish = null,
                },
                Left = 24,
                Top = 545,
                Width = 526,
                Height = 288,
                BorderThickness = 1,
                BorderStyle =ReportVisualElementBorderTypes.Solid,
                BorderColor = "#D3D3D3",
            };
            // Unlike the other two charts, this one sets Filter to null rather than the Active
            // Tasks filter, and it is 526 wide. It runs from Top 545 (492 + 53) to 833.
            report.Insert(indicesGraph);





            // The returned report holds eight elements: the heading, one table, three chart
            // captions and three charts.
            return report;
        }
    }
}
