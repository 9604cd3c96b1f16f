namespace ValdeTra.Mpp
{
    /// <summary>
    /// The three working intervals of a calendar day, and the kinds of time a range can fall in.
    /// </summary>
    public enum IntervalType
    {
        Interval_1 = 1,
        Interval_2 = 2,
        Interval_3 = 3,
        type_1 = Interval_1,
        type_2 = Interval_2,
        type_3 = Interval_3,
        WORKING = 10,
        NONWORKING = 11,
        InRange = 12,
        InRangeOvertime = 13
    }
}
