/*
 * Holds report results as table data and chart data, each keyed by the Guid of its visual element.
 */
using System;
using System.Collections.Generic;

namespace CylaNex.SharedModels.Models.ReportData
{
    public class ReportData
    {
        public Dictionary<Guid, TableDataSet> TablesData { get; set; } = new Dictionary<Guid, TableDataSet>();
        public Dictionary<Guid, ChartData> ChartsData { get; set; } = new Dictionary<Guid, ChartData>();

        /// <summary>
        /// Dictionary.Remove returns false for a missing key instead of throwing, so this does
        /// nothing for an element that has no data.
        /// </summary>
        internal void RemoveDataByGuid(Guid visualElementGuid)
        {
            this.TablesData.Remove(visualElementGuid);
            this.ChartsData.Remove(visualElementGuid);
        }
    }
}
