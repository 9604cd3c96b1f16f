/*
 * Builds the data for a whole report by running the table extractor on each table and the chart
 * extractor on each chart in the definition. Each result is filed under its element's Guid, so a
 * report renderer can look up an element's data by that Guid.
 */
using System;
using ValdeTra.Mpp;
using CylaNex.SharedModels.Models.ReportData;
using CylaNex.SharedModels.Models.ReportDefinition;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;
using CylaNex.src.Core.Data.Restrictions;

namespace CylaNex.Core.Data
{
    public static class ProjectDataExtractor
    {
        public static ReportData ExtractData(MPPFile projectFile, ReportDefinition reportDefinition)
        {
            var reportData = new ReportData();

            foreach(var tableVe in reportDefinition.Tables)
            {
                // The indexer assigns rather than adds, so a second table with the same Guid
                // replaces the first table's data instead of throwing.
                reportData.TablesData[tableVe.Guid] = TableDataExtractor.ExtractData(projectFile, tableVe);
            }

            foreach (var chartVe in reportDefinition.Charts)
            {
                // Charts go into a separate ChartsData dictionary, so a chart and a table may
                // share a Guid without colliding.
                reportData.ChartsData[chartVe.Guid] = ChartDataExtractor.ExtractData(projectFile, chartVe);
            }

            return reportData;
        }
    }
}
