/*
 * Declares the contract for reading report data from an MPPFile: a whole report from its
 * definition, or one table or one chart from its own visual element.
 */
using ValdeTra.Mpp;
using CylaNex.SharedModels.Models.ReportData;
using CylaNex.SharedModels.Models.ReportDefinition;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;

namespace CylaNex.src.Core.Data
{
    public interface IDataProvider
    {
        ReportData ExtractReportData(MPPFile projectFile, ReportDefinition reportDefinition);
        TableDataSet ExtractTableData(MPPFile projectFile, TableVisualElement tableDefinition);
        ChartData ExtractChartData(MPPFile projectFile, ChartVisualElement chartDefinition);
    }
}
