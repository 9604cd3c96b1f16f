/*
 * Implements IDataProvider for project files opened as MPPFile by handing each request straight to
 * a static extractor: a whole report, one table or one chart. The class holds no state, so the
 * single default instance that DataProviderBroker creates can serve every call.
 */
using ValdeTra.Mpp;
using CylaNex.Core.Data;
using CylaNex.SharedModels.Models.ReportDefinition;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;
using CylaNex.SharedModels.Models.ReportData;

namespace CylaNex.src.Core.Data
{
    /// <summary>
    /// A data provider that works with the import library MPP, for .mpp files.
    /// </summary>
    public class MppFileDataProvider : IDataProvider
    {

        public ReportData ExtractReportData(MPPFile projectFile, ReportDefinition reportDefinition)
        {
            return ProjectDataExtractor.ExtractData(projectFile, reportDefinition);
        }

        public TableDataSet ExtractTableData(MPPFile projectFile, TableVisualElement tableDefinition)
        {
            // Passes null and false for the table extractor's last two parameters.
            return TableDataExtractor.ExtractData(projectFile, tableDefinition, null, false);
        }

        public ChartData ExtractChartData(MPPFile projectFile, ChartVisualElement chartDefinition)
        {
            return ChartDataExtractor.ExtractData(projectFile, chartDefinition);
        }
    }
}
