/*
 * Column states stored as negative integers, apart from zero-based list positions.
 */
namespace VelvaRa
{
    public enum ColumnState
    {
        NotMapped=-1,
        Deleted=-2
    }
}
