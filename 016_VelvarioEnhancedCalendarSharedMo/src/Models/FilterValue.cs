/*
 * Places one untyped filter value by filter row and value index.
 */
namespace Velvario.EnhancedCalendar.SharedModels.Models
{
    public class FilterValue
    {
        public int FilterRowIndex { get; set; }
        public int ValueIndex { get; set; }
        public object? Value { get; set; }
    }
}
