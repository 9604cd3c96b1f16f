/*
 * Builds the Critical Tasks report: a title, a narrow pie chart of active tasks grouped by status
 * on the left, and to its right a one-line explanation above a seven-column table of critical
 * tasks. Each element gets fixed coordinates and is inserted into a new ReportDefinition, which is
 * returned. The project file only supplies localized filter and group names, with English
 * fallbacks when it is null or a lookup returns null.
 */
using System;
using ValdeTra.Mpp;
using CylaNex.SharedModels.Models.ReportDefinition;
using CylaNex.SharedModels.Models.ReportDefinition.Fields;
using CylaNex.SharedModels.Models.ReportDefinition.Filter;
using FilterValue = CylaNex.SharedModels.Models.ReportDefinition.Filter.FilterValue;
using CylaNex.SharedModels.Models.ReportDefinition.Sort;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;

namespace CylaNex.Presets.Reports
{
  public class CriticalTasksReportPreset
  {
    /// <summary>
    /// Parsed once when the type initializes, so every report built here carries the same
    /// identifier.
    /// </summary>
    public static readonly Guid Guid = Guid.Parse("8b26b72c-dd9c-4947-9e11-0c95cc539724");

    /// <summary>
    /// The project file is ignored, so the name is the same for every project.
    /// </summary>
    public static string GetName(MPPFile projectFile) => "Critical Tasks";

    public static ReportDefinition Build(MPPFile projectFile)
    {
      // Initialize new blank report
      ReportDefinition report = new ReportDefinition();
      report.Guid = Guid;
      report.Title = GetName(projectFile);

      report.Insert(new TextBoxVisualElement
      {
        Content = "<p><strong class=\"ql-font-verdana\" style=\"font-size: 28pt; color: rgb(87, 87, 87);\">CRITICAL TASKS</strong></p>",
        Left = 15, Top = 0, Width = 788, Height = 66,
        BorderStyle = ReportVisualElementBorderTypes.None
      });

      // The pie spans Left 15 to 210 (15 + 195), and both the explanation and the table start at
      // Left 210, so the chart and right-hand column abut. Its filter and grouping names are
      // resolved separately, each with its own English fallback.
      report.Insert(new ChartVisualElement
      {
        Left = 15, Top = 66, Width = 195, Height = 281,
        BorderStyle = ReportVisualElementBorderTypes.None,      
        ChartType = ChartTypes.Pie,

        Fields = new FieldsList { ItemType = FieldTypes.Task, Category = FieldCategory.Miscellaneous, Fields = new int[] { 0 } },
        Filter = projectFile?.Lang.ValueForKey("kFilter_Active_Tasks") ?? "Active Tasks",
        FilterValues = new FilterValue [] { },
        GroupBy = projectFile?.Lang.ValueForKey("kGroup_Status") ?? "Status",
        OutlineLevel = 1,
        ShowHierarchy = false,
        SortBy = new SortCriterion[] { },
        Timescale = null
      });

      // Top 66 plus Height 33 gives 99, exactly where the table begins.
      report.Insert(new TextBoxVisualElement
      {
        Content = "<p><span class=\"ql-font-verdana\" style=\"color: rgb(127, 127, 127); font-size: 9pt;\">A task is critical if there is no room on the schedule for it to slip.</span></p>",
        Left = 210, Top = 66, Width = 572, Height = 33,
        BorderStyle = ReportVisualElementBorderTypes.None
      });

      // The seven widths pair with the seven fields by position, from 40 for TASK_ID to 267 for
      // TASK_RESOURCE_NAMES. They sum to 1139, inside the element's Width of 1155. Rows come from
      // the localized "Critical" filter rather than the active-tasks filter used by the pie.
      report.Insert(new TableVisualElement
      {
        Fields = new FieldsList { ItemType = FieldTypes.Task, Category = FieldCategory.Miscellaneous, Fields = new int[] { Column.TASK_ID, Column.TASK_NAME, Column.TASK_START, Column.TASK_FINISH, Column.TASK_PERCENT_COMPLETE, Column.TASK_REMAINING_WORK, Column.TASK_RESOURCE_NAMES } },
        Filter = projectFile?.Lang.ValueForKey("kFilter_Critical") ?? "Critical",
        FilterValues = new FilterValue[] { },
        GroupBy = null,
        OutlineLevel = -1,
        ShowHeader = true,
        HeaderBackgroundColor = "rgb(165, 165, 165)",
        ShowHierarchy = false,
        SortBy = new SortCriterion[] { },
        ColumnWidths = new int[] { 40, 257, 168, 171, 108, 128, 267 },

        CustomCellsFormat = new[] 
        {
          new TableVisualElementCellFormat { Column = 0, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false, FontName = "Verdana", FontSize = "10pt", TextColor = "rgb(255, 255, 255)", BackgroundColor = "rgb(165, 165, 165)", TextAlignment = Alignment.Center },
          new TableVisualElementCellFormat { Column = 1, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false, FontName = "Verdana", FontSize = "10pt", TextColor = "rgb(255, 255, 255)", BackgroundColor = "rgb(165, 165, 165)", TextAlignment = Alignment.Center },
          new TableVisualElementCellFormat { Column = 2, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false, FontName = "Verdana", FontSize = "10pt", TextColor = "rgb(255, 255, 255)", BackgroundColor = "rgb(165, 165, 165)", TextAlignment = Alignment.Center },
          new TableVisualElementCellFormat { Column = 3, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false, FontName = "Verdana", FontSize = "10pt", TextColor = "rgb(255, 255, 255)", BackgroundColor = "rgb(165, 165, 165)", TextAlignment = Alignment.Center },
          new TableVisualElementCellFormat { Column = 4, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false, FontName = "Verdana", FontSize = "10pt", TextColor = "rgb(255, 255, 255)", BackgroundColor = "rgb(165, 165, 165)", TextAlignment = Alignment.Center },
          new TableVisualElementCellFormat { Column = 5, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false, FontName = "Verdana", FontSize = "10pt", TextColor = "rgb(255, 255, 255)", BackgroundColor = "rgb(165, 165, 165)", TextAlignment = Alignment.Center },
          new TableVisualElementCellFormat { Column = 6, Row = 0, IsBold = true, IsItalic = false, IsUnderline = false, FontName = "Verdana", FontSize = "10pt", TextColor = "rgb(255, 255, 255)", BackgroundColor = "rgb(165, 165, 165)", TextAlignment = Alignment.Center },
        },

        Left = 210, Top = 99, Width = 1155, Height = 695,
        BorderThickness = 1, BorderStyle = ReportVisualElementBorderTypes.Solid, BorderColor = "#D3D3D3"
      });

      return report;
    }
  }
}
