/*
 * Builds a minimal chart report: a centered title text box above a column chart from
 * ColumnChartDefinition.Build, both inserted into a new ReportDefinition that is returned. Unlike
 * the fixed presets, no Guid is assigned here.
 */
using CylaNex.SharedModels.Models.ReportDefinition;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;
using CylaNex.Presets.Charts;
using CylaNex.SharedModels.Models.ReportDefinition.Fields;
using CylaNex.SharedModels.Models.ReportDefinition.Filter;

namespace CylaNex.Presets.Reports
{
  public static class ChartReportPreset
  {
    /// <summary>
    /// Sets only content and border, so the caller must assign position and size. The title is
    /// interpolated into the HTML unchanged.
    /// </summary>
    private static TextBoxVisualElement BuildTitleTextBox(string title)
    {
      return new TextBoxVisualElement()
      {
        Content = $"<p class=\"ql-align-center\">{title}</p>",
        BorderStyle = ReportVisualElementBorderTypes.None,
      };
    }

    public static ReportDefinition Build(string title)
    {
      ReportDefinition report = new ReportDefinition();
      report.Title = title;

      TextBoxVisualElement titleTextBox = BuildTitleTextBox(title);
      titleTextBox.Left = 15;
      titleTextBox.Top = 15;
      titleTextBox.Width = 788;
      titleTextBox.Height = 66;
      report.Insert(titleTextBox);

      // Only Left and Top are overridden, so the chart keeps whatever size
      // ColumnChartDefinition.Build gives it.
      var chart = ColumnChartDefinition.Build();
      chart.Left = 169;
      chart.Top = 120;
      report.Insert(chart);

      return report;
    }
  }
}
