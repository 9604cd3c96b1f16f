/*
 * Joins an assignment column's header text to its id and class type.
 */
namespace BeldeLin
{
    public class ColumnNameIdAndType
    {
        public string ColumnName { get; set; }

        public ColumnIdAndType ColumnIdAndType { get; set; }
    }
}
