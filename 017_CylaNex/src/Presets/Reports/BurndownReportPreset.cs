/*
 * Builds a fixed two-section burndown report: two single-field task tables across the top, a large
 * heading, and then, for work and for tasks, a description text box followed by a line chart. Each
 * element gets hard-coded coordinates and is inserted into one new ReportDefinition in
 * top-to-bottom order. The project file is used only to look up the localized chart filter name.
 * When the file is null, the English default is used.
 */
using System;
using ValdeTra.Mpp;
using CylaNex.SharedModels.Models.ReportDefinition;
using CylaNex.SharedModels.Models.ReportDefinition.Fields;
using CylaNex.SharedModels.Models.ReportDefinition.Filter;
using FilterValue = CylaNex.SharedModels.Models.ReportDefinition.Filter.FilterValue;
using CylaNex.SharedModels.Models.ReportDefinition.Sort;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;
using CylaNex.Presets.Charts;

namespace CylaNex.Presets.Reports
{
  public static class BurndownReportPreset
  {
    /// <summary>
    /// Parsed once when the type initializes, so every report from Build carries this same
    /// identifier and can be matched to this preset.
    /// </summary>
    public static readonly Guid Guid = Guid.Parse("8b065aa0-62b8-456a-8cdf-cb923fe19be0");

    /// <summary>
    /// The project file is accepted but ignored, so every project gets the same constant name.
    /// </summary>
    public static string GetName(MPPFile projectFile) => "Burndown";

    /// <summary>
    /// projectFile may be null, because it is only dereferenced through ?. when resolving filter
    /// names. A non-null file must have a non-null Lang, because that access is not null-checked.
    /// </summary>
    public static ReportDefinition Build(MPPFile projectFile)
    {
      // Initialize new blank report
      ReportDefinition report = new ReportDefinition();
      report.Guid = Guid;
      report.Title = GetName(projectFile);

      // The two header tables tile one strip: this one spans Left 23 to 261 (23 + 238), exactly
      // where the second begins. Each shows one task field in a single 236-wide column, with the
      // header row hidden.
      report.Insert(new TableVisualElement
      {
        Left = 23, Top = 28, Width = 238, Height = 39,
        BorderStyle = ReportVisualElementBorderTypes.None,

        Filter = null,
        FilterValues = new FilterValue[] { },
        GroupBy = null,
        OutlineLevel = 0,
        ShowHeader = false,
        ShowHierarchy = false,
        SortBy = new SortCriterion[] {},

        Fields = new FieldsList { ItemType = FieldTypes.Task, Category = FieldCategory.Miscellaneous, Fields = new[] { 35 } },
        ColumnWidths = new[] { 236 },
        CustomCellsFormat = new [] { new TableVisualElementCellFormat
        {
          // Only the cell at column 0, row 1 gets this grey 12pt Verdana style. No other cell has
          // an entry.
          Column = 0, Row = 1, IsBold = false, IsItalic = false, IsUnderline = false,
          FontName = "Verdana", FontSize = "12pt", TextColor = "rgb(127, 127, 127)", BackgroundColor = "", TextAlignment = Alignment.Left
        } }
      });
      // Identical to the first table except for its field number and its Left offset of 261.
      report.Insert(new TableVisualElement
      {
        Left = 261, Top = 28, Width = 238, Height = 39,
        BorderStyle = ReportVisualElementBorderTypes.None,

        Filter = null,
        FilterValues = new FilterValue[] { },
        GroupBy = null,
        OutlineLevel = 0,
        ShowHeader = false,
        ShowHierarchy = false,
        SortBy = new SortCriterion[] {},

        Fields = new FieldsList { ItemType = FieldTypes.Task, Category = FieldCategory.Miscellaneous, Fields = new[] { 36 } },
        ColumnWidths = new[] { 236 },
        CustomCellsFormat = new [] { new TableVisualElementCellFormat
        {
          Column = 0, Row = 1, IsBold = false, IsItalic = false, IsUnderline = false,
          FontName = "Verdana", FontSize = "12pt", TextColor = "rgb(127, 127, 127)", BackgroundColor = "", TextAlignment = Alignment.Left
        } }
      });

      // Top 67 is the header tables' Top 28 plus their Height 39, so the heading sits directly
      // beneath them. Width 762 is reused by every full-width element below.
      report.Insert(new TextBoxVisualElement
      {       
        Content = "<p><strong class=\"ql-font-verdana\" style=\"font-size: 28pt; color: rgb(87, 87, 87);\">BURNDOWN REPORT</strong></p>",
        Left = 23, Top = 67, Width = 762, Height = 57,
        BorderStyle = ReportVisualElementBorderTypes.None
      });

      // Top 124 = 67 + 57 stacks this under the heading. The text is stored as styled HTML and is
      // not localized, unlike the chart filters.
      report.Insert(new TextBoxVisualElement
      {
        Content = "<p><span class=\"ql-font-verdana\" style=\"font-size: 10pt; color: rgb(68, 114, 196);\">WORK BURNDOWN</span></p><p><span class=\"ql-font-verdana\" style=\"font-size: 9pt; background-color: rgb(255, 255, 255); color: rgb(127, 127, 127);\">Shows how much work you have completed and how much you have left. If the remaining cumulative work line is steeper, then the project may be late. Is your baseline zero?</span></p>",
        Left = 23, Top = 124, Width = 762, Height = 92,
        BorderStyle = ReportVisualElementBorderTypes.None
      });

      // Starts at 216 = 124 + 92. If projectFile is null, ?. yields null and ?? substitutes
      // "Active Tasks". The same fallback applies if ValueForKey itself returns null.
      report.Insert(new ChartVisualElement {
        Left = 23, Top = 216, Width = 762, Height = 265,
        BorderThickness = 1, BorderStyle = ReportVisualElementBorderTypes.Solid, BorderColor = "#D3D3D3",

        ChartType = ChartTypes.Line,
        Fields = new FieldsList { ItemType = FieldTypes.Task, Category = FieldCategory.Time, Fields = new int[] { 80, 79, 83 } },
        Filter = projectFile?.Lang.ValueForKey("kFilter_Active_Tasks") ?? "Active Tasks",
        FilterValues = new FilterValue[] { },
        GroupBy = null,
        OutlineLevel = 0,
        ShowHierarchy = false,
        SortBy = new SortCriterion[] {},
        Timescale = new ChartTimescale {}
      });

      // The work chart ends at 216 + 265 = 481, so Top 503 leaves a 22-unit gap before the task
      // section.
      report.Insert(new TextBoxVisualElement
      {
        Content = "<p><span class=\"ql-font-verdana\" style=\"color: rgb(68, 114, 196); font-size: 10pt;\">TASK BURNDOWN</span></p><p><span class=\"ql-font-verdana\" style=\"color: rgb(127, 127, 127); background-color: rgb(255, 255, 255); font-size: 9pt;\">Shows how many tasks you have completed and how many you have left. If the remaining tasks line is steeper, then your project may be late.</span></p>",
        Left = 23, Top = 503, Width = 762, Height = 92,
        BorderStyle = ReportVisualElementBorderTypes.None
      });

      // Configured like the work chart apart from its three field numbers and Top. It ends at 595
      // + 265 = 860, the lowest point of the layout.
      report.Insert(new ChartVisualElement {
        Left = 23, Top = 595, Width = 762, Height = 265,
        BorderThickness = 1, BorderStyle = ReportVisualElementBorderTypes.Solid, BorderColor = "#D3D3D3",

        ChartType = ChartTypes.Line,
        Fields = new FieldsList { ItemType = FieldTypes.Task, Category = FieldCategory.Time, Fields = new int[] { 94, 81, 82 } },
        Filter = projectFile?.Lang.ValueForKey("kFilter_Active_Tasks") ?? "Active Tasks",
        FilterValues = new FilterValue[] { },
        GroupBy = null,
        OutlineLevel = 0,
        ShowHierarchy = false,
        SortBy = new SortCriterion[] {},
        Timescale = new ChartTimescale {}
      });

      return report;
    }
  }
}
