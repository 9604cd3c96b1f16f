/*
 * Formats a TimeSpan as localized days, hours and minutes, leaving out parts that are zero.
 */
namespace ValdeTra.Extensions
{
    public static class TimeSpanExt
    {
        public static string ToString(this System.TimeSpan span, Mpp.Lang lang)
        {
            var dayUnit = lang.ValueForKey("kDate_2_Day");
            var dayUnits = lang.ValueForKey("kDate_2_Days");
            var hourUnit = lang.ValueForKey("kDate_2_Hr");
            var hourUnits = lang.ValueForKey("kDate_2_Hrs");
            var minUnit = lang.ValueForKey("kDate_2_Min");
            var minUnits = lang.ValueForKey("kDate_2_Mins");

            // Only an exact zero gives "0" with the plural day unit. A nonzero span under a minute
            // yields an empty string, and each printed part ends with a space, so 1 day 2 hours
            // gives "1 <day> 2 <hours> ".
            if (span.Ticks == 0) return "0 " + dayUnits; 
            return GetValue(span.Days, dayUnit, dayUnits) + GetValue(span.Hours, hourUnit, hourUnits) + GetValue(span.Minutes, minUnit, minUnits);
        }

        private static string GetValue(int count, string unit, string units)
        {
            if (count == 0) return string.Empty;
            return string.Format("{0} {1} ", count, count == 1 ? unit : units);
        }
    }
}
