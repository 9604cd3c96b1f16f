/*
 * Tests the Task Cost Overview preset against a fixture project from ReportPages.Project(). The
 * first test builds the definition, extracts its data, and looks up the table and bar chart by
 * their Guids to check their text and numbers. The second test checks that updating a report with
 * a chart its definition lacks leaves the report data unchanged.
 */
using System.Linq;
using CylaNex.Core.Data;
using CylaNex.Presets.Reports;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;
using Velvario.Tests.Reports;
using Xunit;

namespace Velvario.Tests.ReportDesigner
{
    public class ReportDesignerTests
    {
        [Fact]
        public void TaskCostOverviewPresetBuildsItsDefinitionAndTheProjectsCosts()
        {
            var f = ReportPages.Project();
            var definition = TaskCostOverviewReportPreset.Build(f);
            Assert.Equal("Task Cost Overview", definition.Title);
            var table = definition.Tables.Single();
            // Single with a predicate picks the one bar chart, whatever other charts the preset
            // holds.
            var costs = definition.Charts.Single(c => c.ChartType == ChartTypes.Bar);

            var data = ProjectDataExtractor.ExtractData(f, definition);

            var rows = data.TablesData[table.Guid];
            Assert.Equal(new[] { "ID", "Name", "Fixed Cost", "Actual Cost", "Remaining Cost", "Cost", "Baseline Cost" }, rows.Header);
            // Task A has $240 remaining and nothing actual, so its Cost is 0 + 240 = $240.00.
            Assert.Equal(new[] { "1", "A", "$0.00", "$0.00", "$240.00", "$240.00", "$0.00" }, rows.Rows[0].Values);
            Assert.Equal(new[] { "2", "B", "$0.00", "$0.00", "$0.00", "$0.00", "$0.00" }, rows.Rows[1].Values);
            var chart = data.ChartsData[costs.Guid];
            Assert.Equal(new[] { "A", "B" }, chart.Labels);
            Assert.Equal(new[] { "Actual Cost", "Remaining Cost", "Baseline Cost" }, chart.DataSets.Select(d => d.Label));
            // Dataset 1 is Remaining Cost, with one value per label: 240 for A and 0 for B.
            Assert.Equal(new[] { 240f, 0f }, chart.DataSets[1].Data);
        }

        [Fact]
        public void ReportLeavesItselfUnchangedWhenAChartItLacksIsUpdated()
        {
            var definition = TaskCostOverviewReportPreset.Build(ReportPages.Project());
            var report = new CylaNex.SharedModels.Models.Report { Definition = definition, Data = new CylaNex.SharedModels.Models.ReportData.ReportData() };
            // A fresh ChartVisualElement is not among the definition's charts, so no chart data is
            // added.
            report.Update(new ChartVisualElement(), new CylaNex.SharedModels.Models.ReportData.ChartData());
            Assert.Empty(report.Data.ChartsData);
        }
    }
}
