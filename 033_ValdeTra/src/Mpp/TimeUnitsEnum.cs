namespace ValdeTra.Mpp
{
    /// <summary>
    /// Units of a duration or of work. Working units run 0 to 6 and their elapsed forms 7 to 12; the
    /// other names are the spellings of the same units used across the application.
    /// </summary>
    public enum TimeUnitsEnum
    {
        MINUTES = 0,
        HOURS = 1,
        DAYS = 2,
        WEEKS = 3,
        MONTHS = 4,
        PERCENT = 5,
        YEARS = 6,
        ELAPSED_MINUTES = 7,
        ELAPSED_HOURS = 8,
        ELAPSED_DAYS = 9,
        ELAPSED_WEEKS = 10,
        ELAPSED_MONTHS = 11,
        ELAPSED_YEARS = 12,
        Milliseconds = 14,
        Minutes = MINUTES,
        Hours = HOURS,
        Days = DAYS,
        Day = DAYS,
        TimeUnitDays = DAYS,
        Weeks = WEEKS,
        Months = MONTHS,
        Years = YEARS,
        tumMins = MINUTES,
        tumHrs = HOURS,
        tumDays = DAYS,
        tumWeeks = WEEKS,
        tumMonths = MONTHS,
        tumPercent = PERCENT,
        tumYears = YEARS,
        ElapsedMinutes = ELAPSED_MINUTES,
        ElapsedHours = ELAPSED_HOURS,
        ElapsedDays = ELAPSED_DAYS,
        ElapsedWeeks = ELAPSED_WEEKS,
        ElapsedMonths = ELAPSED_MONTHS,
        ElapsedYears = ELAPSED_YEARS,
        Elapsed_Minutes = ELAPSED_MINUTES,
        Elapsed_Hours = ELAPSED_HOURS,
        Elapsed_Days = ELAPSED_DAYS,
        Elapsed_Weeks = ELAPSED_WEEKS,
        Elapsed_Months = ELAPSED_MONTHS,
        EsMinutes = ELAPSED_MINUTES,
        EsHours = ELAPSED_HOURS,
        EsDays = ELAPSED_DAYS,
        EsWeeks = ELAPSED_WEEKS,
        EsMonths = ELAPSED_MONTHS
    }
}
