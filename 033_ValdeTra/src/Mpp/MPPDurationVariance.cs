/*
 * Holds a duration as a decimal count in one time unit and converts it to and from a stored
 * integer in tenths of a minute, a TimeSpan and display text. A value is either fixed when built
 * from a stored integer or a TimeSpan, or held as two dates and a calendar and worked out on the
 * first read of Duration, then cached. Hours per day and per week come from the parent file's
 * default settings, and a month counts as 20 days. Span and the subtraction operator work as a
 * pair: each operand becomes a TimeSpan, the difference goes back to stored units, and the integer
 * constructor rebuilds the value. Text output puts the formatted number first, then an English or
 * localized unit label, singular only when the value is exactly 1.
 */
using System;

namespace ValdeTra.Mpp
{
    public class MPPDurationVariance
    {
        //The DURATION_UNITS_MASK is used to get the correct time unit of the
        //stored integer. The Mask is 11111, the lower five bits
        private decimal m_duration;
        /// <summary>
        /// First date of the pair whose calendar interval gives the duration; only the two date
        /// constructors set it.
        /// </summary>
        private MPPDate m_date1;
        private MPPDate m_date2;
        /// <summary>
        /// Calendar that measures working time between the dates; when it is null, GetDuration
        /// returns zero.
        /// </summary>
        private MPXCalendar m_cal;
        private TimeUnitsEnum m_type;
        private MPPFile m_file;
        private bool m_estimated;
        /// <summary>
        /// The two date constructors leave this false, so the first read of Duration runs the
        /// calendar calculation. The integer and TimeSpan constructors set it true because they
        /// store the value at once.
        /// </summary>
        private bool m_IsCalculated;
        public decimal Duration
        {
            get
            {
                // The calculation runs once, and its result, zero included, is cached in
                // m_duration for every later read.
                if (!m_IsCalculated)
                {
                    m_duration = GetDuration();
                    m_IsCalculated = true;
                }
                return m_duration;
            }
        }
        public MPPFile ParentFile => m_file;
        public TimeUnitsEnum Type => m_type;
        public bool Estimated => m_estimated;
        /// <summary>
        /// Keeps the lower five bits of a type code, so 31 is the largest code it lets through. For
        /// example, 37 &amp; 31 = 5, which GetTimeUnits maps to HOURS.
        /// </summary>
        private const int DURATION_UNITS_MASK = (1 << 5) - 1;
        public MPPDurationVariance(MPPFile _file,
                                                int _mppduration,
                                                int _type)
        {
            m_file = _file;
            // m_type must be set before GetDuration(int) runs, because that method picks its
            // divisor from m_type.
            m_type = GetTimeUnits(_type);
            m_IsCalculated = true;
            // For example, a stored 4800 with HOURS gives 4800 / 600 = 8; with DAYS at 8 hours per
            // day it gives 4800 / 4800 = 1.
            m_duration = GetDuration(_mppduration);
            m_estimated = false;
        }
        public MPPDurationVariance(MPPFile _file, TimeSpan _duration)
        {
            // MPPDuration does the TimeSpan conversion, and its chosen unit and value are copied
            // here.
            MPPDuration MPPDuration = new MPPDuration(_file, _duration);
            m_file = _file;
            m_type = MPPDuration.Type;
            m_IsCalculated = true;
            m_duration = MPPDuration.Duration;
            m_estimated = false;
        }
        public MPPDurationVariance(MPPFile _file, string _mppduration)
        {
        }

        public MPPDurationVariance(MPPFile _file,
                                                MPPDate _date1,
                                                MPPDate _date2)
        {
            m_file = _file;
            // -1 masked by DURATION_UNITS_MASK is 31, which matches no case, so the file's default
            // duration units are used.
            m_type = GetTimeUnits(-1);
            m_estimated = false;
            m_date1 = _date1;
            m_date2 = _date2;
            // m_IsCalculated is left false, so Duration computes the value from the project
            // calendar on first read.
            m_cal = _file.GetProjectCalendar();
        }
        public MPPDurationVariance(MPPFile _file,
                                                MPPDate _date1,
                                                MPPDate _date2,
                                                MPXCalendar _cal,
                                                int _type)
        {
            m_file = _file;
            m_type = GetTimeUnits(_type);
            m_estimated = false;
            m_date1 = _date1;
            m_date2 = _date2;
            // This also leaves the value to be computed on first read, but with the given calendar
            // and a masked type code.
            m_cal = _cal;
        }

        /// <summary>
        /// Codes 3 to 12, after masking, map to minutes through elapsed months. Any other code,
        /// including 0 to 2 and 13 to 31, falls back to the file's default duration units, so YEARS
        /// never comes from this method.
        /// </summary>
        private TimeUnitsEnum GetTimeUnits(int _type)
        {
            switch ((_type & DURATION_UNITS_MASK))
            {
                case 3:
                    {
                        return TimeUnitsEnum.MINUTES;
                    }
                case 4:
                    {
                        return TimeUnitsEnum.ELAPSED_MINUTES;
                    }
                case 5:
                    {
                        return TimeUnitsEnum.HOURS;
                    }
                case 6:
                    return TimeUnitsEnum.ELAPSED_HOURS;
                case 7:
                    return TimeUnitsEnum.DAYS;
                case 8:
                    return TimeUnitsEnum.ELAPSED_DAYS;
                case 9:
                    return TimeUnitsEnum.WEEKS;
                case 10:
                    return TimeUnitsEnum.ELAPSED_WEEKS;
                case 11:
                    return TimeUnitsEnum.MONTHS;
                case 12:
                    return TimeUnitsEnum.ELAPSED_MONTHS;
                default:
                    return m_file.Options.Schedule.DurationTypeUnits;
            }
        }
        //Note: returns number of days
        //Date2 - Date1 = Duration
        //Note it divides  by number of hours in DAY to return days and divides by number of hours in WEEK to return weeks
        private decimal GetDuration()
        {
            // Both dates must be valid and a calendar present; otherwise the result is zero.
            if (m_date1.IsValid()
                && m_date2.IsValid()
                && m_cal != null
                )
            {
                decimal one = Decimal.One;
                decimal hoursPerDay = (decimal)m_file.DefaultSettings.DefaultHoursInDay * one;
                decimal minutesPerDay = hoursPerDay * (decimal)60;
                // Despite its name, this is the share of a week in one day: 8 hours per day over
                // 40 per week gives 0.2.
                decimal weeksPerDay = hoursPerDay / (decimal)m_file.DefaultSettings.DefaultHoursInWeek;
                // One day is 1/20 of a month, so 20 working days make 1 month.
                decimal durationsPerMonth = one / 20;
                // The calendar's interval between the two dates is divided by hours per day, so
                // it comes out in days. For example, 16 calendar hours at 8 hours per day gives 2.
                decimal days = (decimal)m_cal.GetIntervalDuration(m_date1.Date, m_date2.Date) / hoursPerDay;
                // The day count is negated when the first date's ticks are earlier than the
                // second's.
                if (m_date1.Ticks < m_date2.Ticks)
                    days = Decimal.Negate(days);
                decimal dur = default(decimal);
                // A unit with no case here, such as YEARS, leaves dur at zero.
                switch (m_type)
                {
                    case TimeUnitsEnum.MINUTES:
                    case TimeUnitsEnum.ELAPSED_MINUTES:
                        {
                            dur = days * minutesPerDay;
                            break;
                        }
                    case TimeUnitsEnum.HOURS:
                    case TimeUnitsEnum.ELAPSED_HOURS:
                        {
                            dur = days * hoursPerDay;
                            break;
                        }
                    case TimeUnitsEnum.DAYS:
                    case TimeUnitsEnum.ELAPSED_DAYS:
                        {
                            dur = days * one;
                            break;
                        }
                    case TimeUnitsEnum.WEEKS:
                    case TimeUnitsEnum.ELAPSED_WEEKS:
                        {
                            // For example, 2 days × 0.2 gives 0.4 weeks.
                            dur = days * weeksPerDay;
                            break;
                        }
                    case TimeUnitsEnum.MONTHS:
                    case TimeUnitsEnum.ELAPSED_MONTHS:
                        {
                            dur = days * durationsPerMonth;
                            break;
                        }
                }
                return dur;
            }
            return Decimal.Zero;
        }
        /// <summary>
        /// The stored integer counts tenths of a minute, so each divisor is the number of tenths in
        /// one unit of m_type.
        /// </summary>
        private decimal GetDuration(decimal _mppvalue)
        {
            decimal mppminutesperunit = (decimal)10;
            decimal mpphoursperunit = (decimal)600;
            // One day is hours per day × 600 tenths of a minute; at 8 hours that is 4800.
            decimal mppdaysperunit = (decimal)m_file.DefaultSettings.DefaultHoursInDay * (decimal)600;
            decimal mppweeksperunit = (decimal)m_file.DefaultSettings.DefaultHoursInWeek
                                             * (decimal)600;
            // A month is 20 days of stored units; at 8 hours per day that is 96000.
            decimal mppmonthsperunit = (decimal)20 * mppdaysperunit;
            decimal dur; dur = default(decimal);

            // A unit with no case here leaves the result at zero.
            switch (m_type)
            {
                case TimeUnitsEnum.MINUTES:
                case TimeUnitsEnum.ELAPSED_MINUTES:
                    {
                        dur = _mppvalue / mppminutesperunit;
                        break;
                    }
                case TimeUnitsEnum.HOURS:
                case TimeUnitsEnum.ELAPSED_HOURS:
                    {
                        dur = _mppvalue / mpphoursperunit;
                        break;
                    }
                case TimeUnitsEnum.DAYS:
                case TimeUnitsEnum.ELAPSED_DAYS:
                    {
                        dur = _mppvalue / mppdaysperunit;
                        break;
                    }
                case TimeUnitsEnum.WEEKS:
                case TimeUnitsEnum.ELAPSED_WEEKS:
                    {
                        dur = _mppvalue / mppweeksperunit;
                        break;
                    }
                case TimeUnitsEnum.MONTHS:
                case TimeUnitsEnum.ELAPSED_MONTHS:
                    {
                        dur = _mppvalue / mppmonthsperunit;
                        break;
                    }
            }
            return dur;
        }
        /// <summary>
        /// This reverses GetDuration(int). It multiplies Duration by the same per-unit factor to
        /// get tenths of a minute, then divides by 10 to get minutes. For example, 1.5 hours gives
        /// 900 and a span of 90 minutes. Reading Duration first makes sure a date-based value has
        /// been calculated. A unit with no case gives an empty span.
        /// </summary>
        public TimeSpan Span()
        {
            double mppminutesperunit = 10;
            double mpphoursperunit = 600;
            double mppdaysperunit = m_file.DefaultSettings.DefaultHoursInDay
                                        * (double)600;
            double mppweeksperunit = m_file.DefaultSettings.DefaultHoursInWeek
                                            * (double)600;
            double mppmonthsperunit = (double)20 * mppdaysperunit;
            double dur = 0;
            switch (m_type)
            {
                case TimeUnitsEnum.MINUTES:
                case TimeUnitsEnum.ELAPSED_MINUTES:
                    {
                        dur = (double)Duration * mppminutesperunit;
                        break;
                    }
                case TimeUnitsEnum.HOURS:
                case TimeUnitsEnum.ELAPSED_HOURS:
                    {
                        dur = (double)Duration * mpphoursperunit;
                        break;
                    }
                case TimeUnitsEnum.DAYS:
                case TimeUnitsEnum.ELAPSED_DAYS:
                    {
                        dur = (double)Duration * mppdaysperunit;
                        break;
                    }
                case TimeUnitsEnum.WEEKS:
                case TimeUnitsEnum.ELAPSED_WEEKS:
                    {
                        dur = (double)Duration * mppweeksperunit;
                        break;
                    }
                case TimeUnitsEnum.MONTHS:
                case TimeUnitsEnum.ELAPSED_MONTHS:
                    {
                        dur = (double)Duration * mppmonthsperunit;
                        break;
                    }
            }
            return TimeSpan.FromMinutes(dur / mppminutesperunit);
        }
        public override string ToString()
        {
            // Without a parent file there are no settings or formats to read, so the text is
            // empty.
            if (m_file == null)
                return "";

            if (m_file.Lang != null)
            {
                // The space before the label and the "?" suffix are added in the same way whether
                // the label is localized or English.
                string spaceLab = (m_file.Options.Edit.TimeUnits_AddSpaceBeforeLabel) ? (" ") : ("");
                string estimated = (m_estimated) ? ("?") : ("");
                // C# evaluates the operands left to right, so GetDurationAsString reads Duration
                // and caches m_duration before GetTypeAsString compares m_duration with 1.
                return GetDurationAsString() + spaceLab + GetTypeAsString(m_file.Lang) + estimated;
            }
            else
            {
                string spaceLab = (m_file.Options.Edit.TimeUnits_AddSpaceBeforeLabel) ? (" ") : ("");
                string estimated = (m_estimated) ? ("?") : ("");
                return GetDurationAsString() + spaceLab + GetTypeAsString() + estimated;
            }
        }
        public string ToString(Lang lang)
        {
            // Unlike ToString(), a null language gives empty text here instead of English labels.
            if (lang == null
                || m_file == null)
                return "";

            string spaceLab = (m_file.Options.Edit.TimeUnits_AddSpaceBeforeLabel) ? (" ") : ("");
            string estimated = (m_estimated) ? ("?") : ("");
            return GetDurationAsString() + spaceLab + GetTypeAsString(lang) + estimated;
        }
        public string ToString(string XMLString)
        {
            int min, hours, s;
            min = hours = s = 0;
            decimal dur;
            string result = "";
            // "PT" builds a duration text in hours, minutes and seconds. Seconds are always 0.
            // Only HOURS and DAYS fill it in, so other units give "PT0H0M0S". For example,
            // 1.5 days at 8 hours per day gives "PT12H0M0S".
            if (XMLString == "PT")
            {
                switch (m_type)
                {
                    case TimeUnitsEnum.HOURS:
                        hours = (int)Duration;
                        // The fraction of an hour is cut to whole minutes: 1.75 hours gives 1 hour
                        // and 45 minutes.
                        min = (int)((Duration - hours) * 60);
                        break;
                    case TimeUnitsEnum.DAYS:
                        dur = Duration * Convert.ToDecimal(m_file.DefaultSettings.DefaultHoursInDay);
                        hours = (int)dur;
                        min = (int)((dur - hours) * 60);
                        break;
                }
                result = "PT" + hours.ToString() + "H" + min.ToString() + "M" + s.ToString() + "S";
            }
            else if (XMLString == "VAR")
            {
                // "VAR" converts HOURS and DAYS to minutes and uses 0 for every other unit. The
                // number's text is then followed by the literal "000.00"; for instance, a value
                // printing as 120 becomes "120000.00".
                switch (m_type)
                {
                    case TimeUnitsEnum.HOURS:
                        dur = Duration * 60;
                        break;
                    case TimeUnitsEnum.DAYS:
                        dur = Duration * Convert.ToDecimal(m_file.DefaultSettings.DefaultHoursInDay) * 60;
                        break;
                    default:
                        dur = 0;
                        break;
                }
                result = dur + "000.00";
            }

            // Any other XMLString returns empty text.
            return result;
        }
        /// <summary>
        /// Gives English labels, singular only when the value is exactly 1, so 0 and 0.5 are
        /// plural. DAYS and any unit without its own case fall through to "day"/"days".
        /// </summary>
        private string GetTypeAsString()
        {
            //singular vs plural dependent upon number 
            switch (m_type)
            {
                case TimeUnitsEnum.MINUTES:
                case TimeUnitsEnum.ELAPSED_MINUTES:
                    if (m_duration == 1)
                        return "min";
                    return "mins";
                case TimeUnitsEnum.HOURS:
                case TimeUnitsEnum.ELAPSED_HOURS:
                    if (m_duration == 1)
                        return "hr";
                    return "hrs";
                case TimeUnitsEnum.WEEKS:
                case TimeUnitsEnum.ELAPSED_WEEKS:
                    if (m_duration == 1)
                        return "wk";
                    return "wks";
                case TimeUnitsEnum.MONTHS:
                case TimeUnitsEnum.ELAPSED_MONTHS:
                    if (m_duration == 1)
                        return "mon";
                    return "mons";
                case TimeUnitsEnum.YEARS:
                case TimeUnitsEnum.ELAPSED_YEARS:
                    if (m_duration == 1)
                        return "yr";
                    return "yrs";
                default:
                    if (m_duration == 1)
                        return "day";
                    return "days";
            }

        }
        /// <summary>
        /// Builds a language key from "kDate_", the file's edit option for that unit and a singular
        /// or plural suffix, then looks it up in lang. The plural rule is the same as in the
        /// English labels.
        /// </summary>
        private string GetTypeAsString(Lang lang)
        {
            if (lang == null
                || m_file == null)
                return "";

            //singular vs plural dependent upon number 
            switch (m_type)
            {
                case TimeUnitsEnum.MINUTES:
                case TimeUnitsEnum.ELAPSED_MINUTES:
                    if (m_duration == 1)
                        return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Minutes.ToString() + "_Min");
                    return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Minutes.ToString() + "_Mins");
                case TimeUnitsEnum.HOURS:
                case TimeUnitsEnum.ELAPSED_HOURS:
                    if (m_duration == 1)
                        return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Hours.ToString() + "_Hr");
                    return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Hours.ToString() + "_Hrs");
                case TimeUnitsEnum.WEEKS:
                case TimeUnitsEnum.ELAPSED_WEEKS:
                    if (m_duration == 1)
                        return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Weeks.ToString() + "_Wk");
                    return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Weeks.ToString() + "_Wks");
                case TimeUnitsEnum.MONTHS:
                case TimeUnitsEnum.ELAPSED_MONTHS:
                    if (m_duration == 1)
                        return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Months.ToString() + "_Mon");
                    return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Months.ToString() + "_Mons");
                case TimeUnitsEnum.YEARS:
                case TimeUnitsEnum.ELAPSED_YEARS:
                    if (m_duration == 1)
                        return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Years.ToString() + "_Yr");
                    return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Years.ToString() + "_Yrs");
                default:
                    {
                        if (m_duration == 1)
                            return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Days.ToString() + "_Day");
                        return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Days.ToString() + "_Days");

                    }
            }

        }
        private string GetDurationAsString()
        {
            // The number is formatted by the shared helper with the file's CurrencyFormat.
            return MPPUtility.FormatNumber(Duration, m_file.CurrencyFormat);
        }
        //Returns difference in durations
        public static MPPDurationVariance operator -(MPPDurationVariance _mppdur1,
                                                                                    MPPDurationVariance _mppdur2)
        {
            // The difference is turned into stored units, truncated toward zero to an int and
            // passed through the raw-value constructor. That constructor reads it as stored units
            // and applies the unit mask to the type.
            return new MPPDurationVariance((MPPFile)_mppdur1.ParentFile,
                                                                    (int)((_mppdur1.Span() - _mppdur2.Span()).Ticks * 10 / TimeSpan.TicksPerMinute),
                                                                    (int)_mppdur1.Type);
        }

    }
}
