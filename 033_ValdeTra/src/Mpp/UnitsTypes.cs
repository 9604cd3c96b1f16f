/*
 * Numbers timescale tier units from smallest to largest for 0 to 8, so a tier's unit can be
 * compared by order, as TimescaleUnit does with Day. Every name from MINUTE onward shares its
 * value with one of the first twelve. Because of this, a switch can use only one name from each
 * group, since equal case labels do not compile.
 */
namespace ValdeTra.Mpp
{
    /// <summary>
    /// Timescale tier units as stored in a view, 0 (minutes) to 8 (years); the units past 8 exist
    /// only in the application's zoom and timeline settings.
    /// </summary>
    public enum UnitsTypes
    {
        Minutes = 0,
        Hours = 1,
        Days = 2,
        Weeks = 3,
        ThirdsOfMonths = 4,
        Months = 5,
        Quarters = 6,
        HalfYears = 7,
        Years = 8,
        Decade = 9,
        /// <summary>
        /// These three come after Years in number but not in length: TwoWeeks at 10 is shorter than
        /// Decade at 9. Any comparison by value is therefore only meaningful from 0 to 8.
        /// </summary>
        TwoWeeks = 10,
        FiveYears = 11,
        MINUTE = Minutes,
        MINUTES = Minutes,
        minutes = Minutes,
        IntMinute = Minutes,
        hours = Hours,
        DAY = Days,
        DAYS = Days,
        Day = Days,
        days = Days,
        WEEK = Weeks,
        Week = Weeks,
        weeks = Weeks,
        Part_Months = ThirdsOfMonths,
        WeeksOfMonth = ThirdsOfMonths,
        ThirdYears = ThirdsOfMonths,
        Third = ThirdsOfMonths,
        thirdsOfMonths = ThirdsOfMonths,
        MONTH = Months,
        Month = Months,
        months = Months,
        QUARTER = Quarters,
        Quarter = Quarters,
        QuarterYears = Quarters,
        quarters = Quarters,
        Half_Years = HalfYears,
        HALFYEAR = HalfYears,
        HalfYear = HalfYears,
        halfYears = HalfYears,
        YEAR = Years,
        YEARS = Years,
        Year = Years,
        IntYear = Years,
        years = Years,
        DECADE = Decade
    }
}
