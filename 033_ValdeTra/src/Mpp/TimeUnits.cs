namespace ValdeTra.Mpp
{
    /// <summary>
    /// MPX time unit codes, numbered like TimeUnitsEnum so they never meet the MS Project codes
    /// 7 to 12 in one switch.
    /// </summary>
    public static class TimeUnits
    {
        public const int MINUTES = 0;
        public const int HOURS = 1;
        public const int HOUR = HOURS;
        public const int DAYS = 2;
        public const int WEEKS = 3;
        public const int MONTHS = 4;
        public const int YEARS = 6;
    }
}
