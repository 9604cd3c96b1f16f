/*
 * Pairs a field id to export with the header text shown above it.
 */
namespace BeldeLin
{
    public class ColumnIdAndExcelName
    {
        public int ColumnId { get; set; }

        public string ExcelColumnName { get; set; }
    }
}
