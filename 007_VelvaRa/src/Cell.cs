/*
 * Holds one untyped cell value; the parameterless constructor leaves Value null.
 */
namespace VelvaRa
{
    public class Cell
    {
        public object Value { get; set; }

        public Cell(object value)
        {
            Value = value;
        }

        public Cell()
        {
        }
    }
}
