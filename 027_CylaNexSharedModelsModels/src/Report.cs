/*
 * Pairs a report definition with its data and keeps the two in step. Lookups by Guid go through
 * the definition. Updates copy the new values onto the stored definition element and then replace
 * that element's data entry under the same Guid. Removal drops both. Definition must be set before
 * Title, the lookups or the updates are used, because they dereference it without a check; only
 * HasElements tolerates a null definition.
 */
using System;
using System.Linq;
using CylaNex.SharedModels.Models.ReportDefinition;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;
using CylaNex.SharedModels.Models.ReportData;

namespace CylaNex.SharedModels.Models
{
    public class Report
    {
        /// <summary>
        /// Title has no storage of its own; reading or writing it goes straight to
        /// Definition.Title.
        /// </summary>
        public string Title { get { return Definition.Title; } set { Definition.Title = value; } }

        public ReportDefinition.ReportDefinition Definition { get; set; }

        public ReportData.ReportData Data { get; set; }

        public ReportVisualElement GetVisualElementByGuid(Guid guid)
        {
            var visualElement = this.Definition.GetVisualElementByGuid(guid);
            return visualElement;
        }

        public ChartVisualElement GetChartDefinitionByGuid(Guid guid)
        {
            // Searches only Charts, so a Guid that belongs to a table or textbox yields null.
            var chartDefinition = this.Definition.Charts.FirstOrDefault(chart => chart.Guid == guid);
            return chartDefinition;
        }

        public TableVisualElement GetTableDefinitionByGuid(Guid guid)
        {
            var tableDefinition = this.Definition.Tables.FirstOrDefault(table => table.Guid == guid);
            return tableDefinition;
        }

        public void Update(TextBoxVisualElement definition)
        {
        }

        public void Update(TableVisualElement definition, TableDataSet data)
        {
            var tableDefinition = GetTableDefinitionByGuid(definition.Guid);
            if (tableDefinition == null)
            {
                return;
            }

            // The stored instance is updated in place through CopyFrom, so references to it that
            // the Tables array already holds stay valid; the incoming object itself is never
            // inserted.
            tableDefinition.CopyFrom(definition);

            // Data is keyed by the stored element's Guid, which equals definition.Guid because of
            // the lookup above.
            Data.TablesData[tableDefinition.Guid] = data;
        }

        public void Update(ChartVisualElement definition, ChartData data)
        {
            var chartDefinition = GetChartDefinitionByGuid(definition.Guid);
            if (chartDefinition == null)
            {
                // An unknown chart Guid leaves both the definition and the data unchanged.
                return;
            }

            chartDefinition.CopyFrom(definition);

            Data.ChartsData[chartDefinition.Guid] = data;
        }

        public void Update(ImageVisualElement definition)
        {
        }

        public void RemoveVisualElementByGuid(Guid visualElementGuid)
        {
            // Data is removed before the definition, and both calls take only the Guid, so neither
            // depends on the other having found the element.
            this.Data.RemoveDataByGuid(visualElementGuid);
            this.Definition.RemoveDefinitionByGuid(visualElementGuid);
        }

        public bool HasElements()
        {
            var reportDefinition = this.Definition;

            if (reportDefinition == null)
                return false;

            // One non-empty array is enough for the report to count as having elements; all four
            // arrays must be non-null here.
            if (reportDefinition.TextBoxes.Length > 0)
                return true;

            if (reportDefinition.Tables.Length > 0)
                return true;

            if (reportDefinition.Charts.Length > 0)
                return true;

            if (reportDefinition.Images.Length > 0)
                return true;

            return false;
        }

        public static Report Build(ReportDefinition.ReportDefinition reportDefinition,
            ReportData.ReportData reportData)
        {
            // Both arguments are stored as given, not copied, so later changes to them show
            // through this report.
            var report = new Report()
            {
                Definition = reportDefinition,
                Data = reportData,
            };

            return report;
        }
    }
}
