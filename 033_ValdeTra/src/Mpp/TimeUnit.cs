namespace ValdeTra.Mpp
{
    /// <summary>
    /// Reads and writes the time unit of an MPX duration or rate. A unit is read from its MPX
    /// abbreviation ("m", "h", "d", "w", "mo", "y") or from one of the file's language labels
    /// ("min", "hrs", "days" ...), and written as its MPX abbreviation.
    /// </summary>
    public static class TimeUnit
    {
        public const int Minutes = TimeUnits.MINUTES;
        public const int Hours = TimeUnits.HOURS;

        private static readonly string[] LABELS = { "Min", "Hr", "Day", "Wk", "Mon", "Yr" };
        private static readonly int[] UNITS = { TimeUnits.MINUTES, TimeUnits.HOURS, TimeUnits.DAYS, TimeUnits.WEEKS, TimeUnits.MONTHS, TimeUnits.YEARS };

        public static int parse(MPPFile mFile, string units)
        {
            string value = units.Trim();
            switch (value.ToLower())
            {
                case "m": return TimeUnits.MINUTES;
                case "h": return TimeUnits.HOURS;
                case "d": return TimeUnits.DAYS;
                case "w": return TimeUnits.WEEKS;
                case "mo": return TimeUnits.MONTHS;
                case "y": return TimeUnits.YEARS;
            }

            for (int i = 0; i <= 2; i++)
            {
                for (int u = 0; u < LABELS.Length; u++)
                {
                    string key = "kDate_" + i + "_" + LABELS[u];
                    if (string.Equals(value, mFile.Lang.ValueForKey(key), System.StringComparison.OrdinalIgnoreCase)
                        || string.Equals(value, mFile.Lang.ValueForKey(key + "s"), System.StringComparison.OrdinalIgnoreCase))
                    {
                        return UNITS[u];
                    }
                }
            }

            throw new MPXException(mFile.Lang.ValueForKeyNewLine(MPXException.INVALID_TIME_UNIT) + " " + units);
        }

        /// <summary>
        /// Takes the MPX codes and, like MPXDuration, the MS Project codes 7 (minutes) to 12
        /// (years); days and any other code give "d".
        /// </summary>
        public static string format(int units)
        {
            switch (units)
            {
                case TimeUnits.MINUTES: case 7: return "m";
                case TimeUnits.HOURS: case 8: return "h";
                case TimeUnits.WEEKS: case 10: return "w";
                case TimeUnits.MONTHS: case 11: return "mo";
                case TimeUnits.YEARS: case 12: return "y";
                case 5: return "%";
                default: return "d";
            }
        }
    }
}
