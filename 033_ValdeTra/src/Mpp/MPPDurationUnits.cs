namespace ValdeTra.Mpp
{
    /// <summary>
    /// Units of an MPXDuration, with the values of the MPX time unit codes in TimeUnits.
    /// </summary>
    public static class MPPDurationUnits
    {
        public const int Minutes = TimeUnits.MINUTES;
        public const int Hours = TimeUnits.HOURS;
    }
}
