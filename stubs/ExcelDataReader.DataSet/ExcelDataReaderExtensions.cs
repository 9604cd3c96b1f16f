// Stands in for ExcelDataReader.DataSet, the AsDataSet extension of ExcelDataReader: each sheet becomes a
// DataTable named after it, with columns Column0, Column1, ... and one row per sheet row; empty rows after
// the last row with a value are dropped.
using System.Data;

namespace ExcelDataReader
{
    public static class ExcelDataReaderExtensions
    {
        public static DataSet AsDataSet(this IExcelDataReader self)
        {
            var result = new DataSet();
            self.Reset();
            do
            {
                var table = new DataTable(self.Name);
                var emptyRows = 0;
                while (self.Read())
                {
                    while (table.Columns.Count < self.FieldCount)
                        table.Columns.Add("Column" + table.Columns.Count, typeof(object));
                    var row = table.NewRow();
                    var hasValue = false;
                    for (var i = 0; i < self.FieldCount; i++)
                    {
                        var value = self.GetValue(i);
                        if (value == null)
                            continue;
                        row[i] = value;
                        hasValue = true;
                    }
                    if (!hasValue)
                    {
                        emptyRows++;
                        continue;
                    }
                    for (; emptyRows > 0; emptyRows--)
                        table.Rows.Add(table.NewRow());
                    table.Rows.Add(row);
                }
                result.Tables.Add(table);
            } while (self.NextResult());
            return result;
        }
    }
}
