namespace ValdeTra.Mpp
{
    /// <summary>
    /// Whether an availability point opens or closes a range.
    /// </summary>
    public enum IntervalItemTypes
    {
        Start,
        Finish
    }
}
