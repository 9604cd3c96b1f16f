/*
 * Table results as header strings plus rows of string values, with an Error that defaults to null.
 */
using CylaNex.SharedModels.src.Models.ReportData;

namespace CylaNex.SharedModels.Models.ReportData
{
    public class TableDataSet
    {
        public string[] Header { get; set; }
        public TableDataSetRow[] Rows { get; set; }
        public Error Error { get; set; } = null;
    }

    public class TableDataSetRow
    {
        public string[] Values { get; set; }
    }
}
