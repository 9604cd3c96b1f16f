namespace ValdeTra.Mpp
{
    /// <summary>
    /// The flags of a week day of a calendar or work week (GetWorkingDay / SetWorkingDay).
    /// </summary>
    public static class MPXCalendarWorkDay
    {
        public const int NonWorkingDay = MPXCalendar.NON_WORKING;
        public const int WorkingDay = MPXCalendar.WORKING;
    }
}
