namespace ValdeTra.support.Fill
{
    /// <summary>
    /// Direction of a fill over selected cells.
    /// </summary>
    public enum FillType
    {
        Down,
        Up,
        Left,
        Series,
        FillDown = Down
    }
}
