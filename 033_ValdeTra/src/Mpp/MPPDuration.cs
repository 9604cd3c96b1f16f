/*
 * Holds a duration in two forms: a raw stored value counted in tenths of a minute, and a number in
 * its time units, such as minutes, hours, days, weeks, months, their elapsed forms or percent. It
 * converts between the two using the parent file's hours-per-day, hours-per-week and
 * days-per-month settings. Constructors take raw values, binary field data, typed values, date
 * ranges over a calendar, time spans or localized text. Each constructor sets m_type before
 * converting, because GetDuration and SetDuration switch on it. Several mutators keep the raw
 * value as the source and recompute the displayed number from it. The ToString overloads render
 * the number, an optional space, a localized or English unit label and a '?' for estimates, or an
 * XML-style text.
 */
using Velvario;
using System;
using System.Globalization;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// The MPPDuration class encapsulates the core behavior and handling of an MPP
    /// duration. Similar functionality is required in both the reading of an MPP file
    /// and the conversion to XML format. 
    /// </summary>
    public class MPPDuration : MPPField
    {
        // The _duration and _type associated with the MPPDuration.
        private double m_mppvalue;
        /// <summary>
        /// The value expressed in m_type units, e.g. 2 for two days. GetDuration derives it from
        /// m_mppvalue, and SetDuration turns it into m_mppvalue.
        /// </summary>
        private decimal m_duration;
        /// <summary>
        /// Selects the conversion factor in GetDuration and SetDuration and the label in
        /// GetTypeAsString. Changing it without recomputing leaves m_duration holding a number in
        /// the old units.
        /// </summary>
        private TimeUnitsEnum m_type;
        /// <summary>
        /// Supplies the hour and day settings, the schedule's default units and the language
        /// labels; GetDuration and SetDuration dereference it without a null check.
        /// </summary>
        private MPPFile m_file;
        /// <summary>
        /// Shown as a trailing '?' by the ToString overloads; it does not affect any of the
        /// numbers.
        /// </summary>
        private bool m_estimated;
        /// <summary>
        /// Besides SetElapsed and the constructors, GetDuration sets this true whenever it converts
        /// an elapsed unit, and none of the conversions clear it.
        /// </summary>
        private bool m_elapsed = false;

        // Mask specifying the duration type.
        private const int DURATION_UNITS_MASK = 0x1F;

        /// <summary>
        /// This is the duration in appropriate converted form, e.g. re-calculated to be the number of days.
        /// </summary>
        public decimal Duration => m_duration;
        public MPPFile ParentFile => m_file;
        public TimeUnitsEnum Type => this.m_type;
        /// <summary>
        /// MPP code for m_type, e.g. DAYS gives 7; units without a code give the code of the
        /// schedule's default units.
        /// </summary>
        public int TypeAsInt => GetTimeInt(m_type);
        public bool Estimated => m_estimated;
        /// <summary>
        /// The original MPP Value of the MPPDuration as read from the .mpp file, how it's stored internally.
        /// </summary>
        public double MppValue => m_mppvalue;
        /// <summary>
        /// Upper bound on the raw value, checked by the text-parsing constructor to set inrange;
        /// 160,000,000 raw units is 16,000,000 minutes.
        /// </summary>
        int m_max = 160000000;

        /// <summary>
        /// The decimal here is a raw stored value, not a value in units: Init stores it as
        /// m_mppvalue and derives m_duration from it, decoding _type as an MPP code.
        /// </summary>
        public MPPDuration(MPPFile _file, decimal _duration, int _type, bool _estimated)
        {
            Init(_file, _duration, _type, _estimated);
        }

        /// <summary>
        /// A null source is replaced by a zero-length duration in days, so the copy is then 0 days;
        /// the parent file comes from the argument, not from the source.
        /// </summary>
        public MPPDuration(MPPFile _file, MPPDuration _duration)
        {
            if (_duration == null)
                _duration = new MPPDuration(_file, TimeSpan.Zero);
            m_file = _file;
            m_type = _duration.m_type;
            m_duration = _duration.m_duration;
            m_estimated = _duration.m_estimated;
            m_mppvalue = _duration.m_mppvalue;
        }

        public MPPDuration(MPPFile _file, decimal _mppduration)
        {
            m_file = _file;
            // m_type is set first because GetDuration switches on it, e.g. raw 1200 with default
            // HOURS gives 2.
            m_type = _file.Options.Schedule.DurationTypeUnits;
            m_mppvalue = (double)_mppduration;
            m_duration = GetDuration((decimal)m_mppvalue);
        }

        public MPPDuration(MPPFile _file, decimal _duration, int _type)
        {
            Init(_file, _duration, _type, false);
        }

        /// <summary>
        /// The int overloads widen to decimal on the way into Init; the value is still raw.
        /// </summary>
        public MPPDuration(MPPFile _file, int _mppduration, int _type, bool _estimated)
        {
            Init(_file, _mppduration, _type, _estimated);
        }

        public MPPDuration(MPPFile _file, int _mppduration, int _type)
        {
            Init(_file, _mppduration, _type, false);
        }

        public MPPDuration(MPPFile _file, byte[] _data)
        {
            // Store the duration. It is a 32-bit integer in the first four bytes
            // of the data.
            // Store the type. It is a 16-bit integer in bytes 5 and 6 of the data.
            Init(_file, MPPUtility.getInt2(_data, 0), _data == null || _data.Length < 6 ? 0 : MPPUtility.getShort(_data, 4), false);
        }

        /// <summary>
        /// Create an instance of the duration class and store the duration
        /// using the file specific default time units.
        /// </summary>
        /// <param name="_file">Parent MPP File</param>
        /// <param name="_mppduration">MPP duration</param>
        /// <param name="_type">Duration time units</param>
        public MPPDuration(MPPFile _file, decimal _mppduration, TimeUnitsEnum _type) : this(_file, _mppduration, _type, false, false)
        {
        }

        /// <summary>
        /// _mppduration here is a value in _type units, not raw: SetDuration derives the raw value
        /// from it.
        /// </summary>
        public MPPDuration(MPPFile _file, decimal _mppduration, TimeUnitsEnum _type, bool _estimated, bool _elapsed = false)
        {
            m_file = _file;
            m_type = _type;
            m_elapsed = _elapsed;
            // The elapsed units must be chosen before SetDuration reads m_type, e.g. 2 with HOURS
            // becomes 2 ELAPSED_HOURS, raw 2 × 600 = 1200.
            if (m_elapsed)
                SetElapsedUnits();
            m_duration = _mppduration;
            m_estimated = _estimated;
            m_mppvalue = (double)SetDuration(m_duration);
        }

        /// <summary>
        /// Construct a new MPP duration by calculating the
        /// duration between two working day dates.
        /// </summary>
        /// <param name="_file">MPP File</param>
        /// <param name="_date1">Start date for calculation</param>
        /// <param name="_date2">End date for calculation</param>
        /// <param name="_cal">Calendar defining working days and hours</param>
        /// <param name="_type">MPP duration time units type</param>
        public MPPDuration(MPPFile _file, DateTime _date1, DateTime _date2, MPXCalendar _cal, int _type)
        {
            m_file = _file;
            m_type = GetTimeUnits(_type);
            m_estimated = false;
            // m_type must be set before GetDuration scales the calendar interval to it; the float
            // result is widened to decimal and then converted to raw by SetDuration.
            m_duration = (decimal)GetDuration(_date1, _date2, _cal);
            m_mppvalue = (double)SetDuration(m_duration);
        }

        /// <summary>
        /// Chains to the TimeUnitsEnum overload, so the result is in working days.
        /// </summary>
        public MPPDuration(MPPFile _file, DateTime _date1, DateTime _date2, MPXCalendar _cal) : this(_file, _date1, _date2, _cal, TimeUnitsEnum.DAYS)
        {
        }

        public MPPDuration(MPPFile _file, DateTime _date1, DateTime _date2, MPXCalendar _cal, TimeUnitsEnum _type)
        {
            m_file = _file;
            m_type = _type;
            m_estimated = false;
            m_duration = (decimal)GetDuration(_date1, _date2, _cal);
            m_mppvalue = (double)SetDuration(m_duration);
        }

        /// <summary>
        /// Same as the int-coded date constructor but keeps the given estimate flag.
        /// </summary>
        public MPPDuration(MPPFile _file, DateTime _date1, DateTime _date2, MPXCalendar _cal, int _type, bool _estimated)
        {
            m_file = _file;
            m_type = GetTimeUnits(_type);
            m_estimated = _estimated;
            m_duration = (decimal)GetDuration(_date1, _date2, _cal);
            m_mppvalue = (double)SetDuration(m_duration);
        }

        /// <summary>
        /// Create an instance of an MPPDuration.
        /// </summary>
        /// <param name="_file">Parent MPPFile</param>
        /// <param name="_duration">Duration string</param>
        /// <param name="estimate">True if the duration is estimated.</param>
        public MPPDuration(MPPFile _file, string _duration, bool estimate)
        {
            m_file = _file;
            // Default TryParse styles and the current culture apply, so thousands separators are
            // accepted but no unit labels or '?'; text like '3 days' falls to the else branch.
            if (decimal.TryParse(_duration, out decimal mppvalue))
            {
                m_type = _file.Options.Schedule.DurationTypeUnits;
                m_duration = mppvalue;
                m_estimated = estimate;
                m_mppvalue = (double)SetDuration(m_duration);
            }
            else
            {
                // Unparsable text yields a zero duration in the schedule's units, flagged as
                // estimated.
                m_duration = decimal.Zero;
                m_mppvalue = 0;
                m_estimated = true;
                m_type = _file.Options.Schedule.DurationTypeUnits;
            }
        }

        public MPPDuration(MPPFile _file, TimeSpan _duration)
        {
            m_file = _file;
            m_type = TimeUnitsEnum.DAYS;
            // Hours become days with a fixed 8 hours per day, while SetDuration uses the file's
            // hours-per-day setting: 16 hours gives 2 days, raw 2 × 8 × 600 = 9600 with an 8-hour
            // setting but 12000 with a 10-hour setting.
            m_duration = (decimal)_duration.TotalHours / 8M;
            m_mppvalue = (double)SetDuration(m_duration);
        }

        public MPPDuration(MPPFile _file, TimeSpan _duration, TimeUnitsEnum _type, bool _estimated)
        {
            m_file = _file;
            m_type = _type;
            // Raw values count tenths of a minute, so 90 minutes gives 900, and with HOURS
            // GetDuration turns that into 900 / 600 = 1.5.
            m_mppvalue = _duration.TotalMinutes * 10.0;
            m_duration = GetDuration((decimal)m_mppvalue);
            m_estimated = _estimated;
        }

        /// <summary>
        /// Parses text such as "3 days?" in the file's language: a '?' marks it estimated, and
        /// correct and inrange record whether it parsed and whether the result stays under m_max.
        /// </summary>
        /// <param name="isMilliseconds">A bare number counts milliseconds, not the default unit.</param>
        public MPPDuration(MPPFile _file, string _duration, bool? _elapsed = false, bool isMilliseconds = false)
        {
            // correct starts false and only a successful parse sets it; inrange is written only
            // after success.
            correct = false;
            m_file = _file;
            // A '?' anywhere marks the duration estimated, and every '?' is removed before
            // parsing.
            m_estimated = _duration.IndexOf('?') != -1;
            // A null _elapsed leaves m_elapsed false here and lets the suffix scan below decide
            // it.
            m_elapsed = _elapsed != null && _elapsed.Value;
            if (m_estimated)
                _duration = _duration.Replace("?", "");
            // With _elapsed null the text decides: an elapsed label ("ed", "ehrs" ...) at the end
            // reads as its working label and marks the duration elapsed.
            for (int i = 2; i >= 0 && _elapsed == null && !m_elapsed; i--)
            {
                foreach (string unit in new[] { "Mins", "Min", "Hrs", "Hr", "Wks", "Wk", "Mons", "Mon", "Yrs", "Yr", "Days", "Day" })
                {
                    string label = _file.Lang.ValueForKey("kDate_" + i + "_E" + unit);
                    // The assignment stores each test result, so m_elapsed ends true only on a
                    // match, which also ends both loops; with no match it stays false.
                    if (m_elapsed = _duration.TrimEnd().EndsWith(label))
                    {
                        // Swaps the elapsed label at the end for the working label of the same
                        // set, so the label search below can find it.
                        _duration = _duration.TrimEnd().Remove(_duration.TrimEnd().Length - label.Length) + _file.Lang.ValueForKey("kDate_" + i + "_" + unit);
                        break;
                    }
                }
            }
            // Drops an 'e' right after a space, so '3 edays' reads as '3 days' even when no
            // elapsed label matched; this alone does not mark the duration elapsed.
            _duration = _duration.Replace(" e", " ");
            // Tries a bare number first, allowing only a decimal point and a leading sign in the
            // current culture; any thousands separator makes it fail.
            if (decimal.TryParse(_duration.Trim(),
                        NumberStyles.AllowDecimalPoint |
                        NumberStyles.AllowLeadingSign,
                        CultureInfo.CurrentCulture,
                        out decimal mppvalue))
            {
                // A bare number takes the schedule's default units, or milliseconds when
                // isMilliseconds is set.
                m_type = isMilliseconds ? TimeUnitsEnum.Milliseconds : _file.Options.Schedule.DurationTypeUnits;
                correct = true;
            }
            else
            {
                // Label sets are searched 2, 1, 0 and, within a set, plural before singular. When
                // a plural contains its singular, such as 'mins' and 'min', removing the singular
                // first would leave '5 s' and the parse would fail.
                for (int i = 2; i >= 0; i--)
                {
                    if (_duration.Contains(_file.Lang.ValueForKey("kDate_" + i + "_Mins")))
                    {
                        m_type = TimeUnitsEnum.MINUTES;
                        // Replace removes every occurrence of the label, leaving only the number
                        // and spaces for the final parse.
                        _duration = _duration.Replace(_file.Lang.ValueForKey("kDate_" + i + "_Mins"), "");
                        break;
                    }
                    else if (_duration.Contains(_file.Lang.ValueForKey("kDate_" + i + "_Min")))
                    {
                        m_type = TimeUnitsEnum.MINUTES;
                        _duration = _duration.Replace(_file.Lang.ValueForKey("kDate_" + i + "_Min"), "");
                        break;
                    }
                    else if (_duration.Contains(_file.Lang.ValueForKey("kDate_" + i + "_Hrs")))
                    {
                        m_type = TimeUnitsEnum.HOURS;
                        _duration = _duration.Replace(_file.Lang.ValueForKey("kDate_" + i + "_Hrs"), "");
                        break;
                    }
                    else if (_duration.Contains(_file.Lang.ValueForKey("kDate_" + i + "_Hr")))
                    {
                        m_type = TimeUnitsEnum.HOURS;
                        _duration = _duration.Replace(_file.Lang.ValueForKey("kDate_" + i + "_Hr"), "");
                        break;
                    }
                    else if (_duration.Contains(_file.Lang.ValueForKey("kDate_" + i + "_Wks")))
                    {
                        m_type = TimeUnitsEnum.WEEKS;
                        _duration = _duration.Replace(_file.Lang.ValueForKey("kDate_" + i + "_Wks"), "");
                        break;
                    }
                    else if (_duration.Contains(_file.Lang.ValueForKey("kDate_" + i + "_Wk")))
                    {
                        m_type = TimeUnitsEnum.WEEKS;
                        _duration = _duration.Replace(_file.Lang.ValueForKey("kDate_" + i + "_Wk"), "");
                        break;
                    }
                    else if (_duration.Contains(_file.Lang.ValueForKey("kDate_" + i + "_Mons")))
                    {
                        m_type = TimeUnitsEnum.MONTHS;
                        _duration = _duration.Replace(_file.Lang.ValueForKey("kDate_" + i + "_Mons"), "");
                        break;
                    }
                    else if (_duration.Contains(_file.Lang.ValueForKey("kDate_" + i + "_Mon")))
                    {
                        m_type = TimeUnitsEnum.MONTHS;
                        _duration = _duration.Replace(_file.Lang.ValueForKey("kDate_" + i + "_Mon"), "");
                        break;
                    }
                    else if (_duration.Contains(_file.Lang.ValueForKey("kDate_" + i + "_Yrs")))
                    {
                        m_type = TimeUnitsEnum.YEARS;
                        _duration = _duration.Replace(_file.Lang.ValueForKey("kDate_" + i + "_Yrs"), "");
                        break;
                    }
                    else if (_duration.Contains(_file.Lang.ValueForKey("kDate_" + i + "_Yr")))
                    {
                        m_type = TimeUnitsEnum.YEARS;
                        _duration = _duration.Replace(_file.Lang.ValueForKey("kDate_" + i + "_Yr"), "");
                        break;
                    }
                    else if (_duration.Contains(_file.Lang.ValueForKey("kDate_" + i + "_Days")))
                    {
                        m_type = TimeUnitsEnum.DAYS;
                        _duration = _duration.Replace(_file.Lang.ValueForKey("kDate_" + i + "_Days"), "");
                        break;
                    }
                    else if (_duration.Contains(_file.Lang.ValueForKey("kDate_" + i + "_Day")))
                    {
                        m_type = TimeUnitsEnum.DAYS;
                        _duration = _duration.Replace(_file.Lang.ValueForKey("kDate_" + i + "_Day"), "");
                        break;
                    }
                }
                // If no label was found, the text is unchanged, so this parse fails like the first
                // one; correct stays false and m_duration and m_mppvalue stay zero.
                correct = decimal.TryParse(_duration.Trim(),
                        NumberStyles.AllowDecimalPoint |
                        NumberStyles.AllowLeadingSign,
                        CultureInfo.CurrentCulture,
                        out mppvalue);
            }
            if (correct)
            {
                // As in the typed constructor, the units switch to elapsed before SetDuration
                // reads m_type.
                if (m_elapsed)
                    SetElapsedUnits();
                m_duration = mppvalue;
                m_mppvalue = (double)SetDuration(m_duration);
                // The bound is compared with the raw value, so it depends on the units; e.g. 1,000
                // days of 8 hours is raw 4,800,000 and in range.
                inrange = m_mppvalue < m_max;
            }

        }

        /// <summary>
        /// The decimal is a raw value, and m_type is decoded from the MPP code first because
        /// GetDuration switches on it; e.g. raw 9600 with code 7 and 8 hours per day gives 2 days.
        /// </summary>
        void Init(MPPFile _file, decimal _duration, int _type, bool _estimated)
        {
            m_file = _file;
            m_type = GetTimeUnits(_type);
            m_duration = GetDuration(_duration);
            m_estimated = _estimated;
            m_mppvalue = (double)_duration;
        }

        /// <summary>
        /// Allows the owner to change the mpp value and update the core duration at the same time.
        /// </summary>
        public void SetMPPValue(double mppvalue)
        {
            // m_type is unchanged; only the displayed number follows the new raw value, and
            // elapsed units set m_elapsed as a side effect.
            m_duration = GetDuration((decimal)mppvalue);
            m_mppvalue = mppvalue;
        }

        /// <summary>
        /// Generates the duration time units.
        /// </summary>
        private TimeUnitsEnum GetTimeUnits(int _type)
        {
            // Only the low five bits carry the unit, so higher bits are ignored: 0x27 & 0x1F = 7,
            // DAYS. Odd codes 3 to 11 are working units and the next even code is their elapsed
            // form, which SetElapsedUnits and SetStandardUnits rely on. Any other code, including
            // 0, falls back to the schedule's default units.
            switch (_type & DURATION_UNITS_MASK)
            {
                case 3:
                    return TimeUnitsEnum.MINUTES;
                case 4:
                    return TimeUnitsEnum.ELAPSED_MINUTES;
                case 5:
                    return TimeUnitsEnum.HOURS;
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
                case 19:
                    return TimeUnitsEnum.PERCENT;
                default:
                    return m_file.Options.Schedule.DurationTypeUnits;
            }
        }

        /// <summary>
        /// Generates the MPP integer value for a duration of the specified time units.
        /// </summary>
        private int GetTimeInt(TimeUnitsEnum _type)
        {
            // Maps the ten working and elapsed units to their codes; PERCENT, years, milliseconds
            // and any other unit get the code of the schedule's default units instead.
            switch (_type)
            {
                case TimeUnitsEnum.MINUTES:
                    return 3;
                case TimeUnitsEnum.ELAPSED_MINUTES:
                    return 4;
                case TimeUnitsEnum.HOURS:
                    return 5;
                case TimeUnitsEnum.ELAPSED_HOURS:
                    return 6;
                case TimeUnitsEnum.DAYS:
                    return 7;
                case TimeUnitsEnum.ELAPSED_DAYS:
                    return 8;
                case TimeUnitsEnum.WEEKS:
                    return 9;
                case TimeUnitsEnum.ELAPSED_WEEKS:
                    return 10;
                case TimeUnitsEnum.MONTHS:
                    return 11;
                case TimeUnitsEnum.ELAPSED_MONTHS:
                    return 12;
                default:
                    return GetTimeInt(m_file.Options.Schedule.DurationTypeUnits);
            }
        }

        /// <summary>
        /// This method generates a representation of a duration based on a calendar
        /// and a default duration type.
        /// </summary>
        /// <param name="_cal">The calendar containing the work hours for the duration</param>
        /// <param name="_date1">the start date of the duration</param>
        /// <param name="_date2">the end date of the duration</param>
        /// <returns>The duration value.</returns>
        private float GetDuration(DateTime _date1, DateTime _date2, MPXCalendar _cal)
        {
            // dph, dpw and dpd read hours per day, hours per week and days per month; settings of
            // zero or less fall back to 8, 40 and 20.
            float dph = m_file.DefaultSettings.DefaultHoursInDay;
            float dpw = m_file.DefaultSettings.DefaultHoursInWeek;
            float dpd = m_file.DefaultSettings.DefaultDaysPerMonth;
            float dpm = 1;

            // hpd is hours per day, mpd minutes per day, hpw the fraction of a week one day is,
            // and dpmo the fraction of a month one day is; e.g. with 8 and 40, hpw = 8 / 40 = 0.2.
            float hpd = (dph > 0 ? dph : 8) * dpm;
            float mpd = hpd * 60;
            float hpw = (dpw > 0 ? hpd / dpw : hpd / 40);
            float dpw1 = dpm;
            float dpmo = (dpd > 0 ? dpw1 / dpd : dpw1 / 20);
            float mpw = hpw * 60;

            // The interval is divided by hours per day and the switch scales the quotient to
            // m_type. With 8 hours per day an interval of 16 gives 2: that is 960 in minutes, 16
            // in hours, 2 in days, 0.4 in weeks and 0.1 in 20-day months. Elapsed and working
            // units scale alike here, and other units such as years or percent give 0.
            float ms = (float)_cal.GetIntervalDuration(_date1, _date2)/hpd;
            float converted = 0;
            switch (m_type)
            {
                case TimeUnitsEnum.MINUTES:
                case TimeUnitsEnum.ELAPSED_MINUTES:
                    converted = ms * mpd;
                    break;
                case TimeUnitsEnum.HOURS:
                case TimeUnitsEnum.ELAPSED_HOURS:
                    converted = ms * hpd;
                    break;
                case TimeUnitsEnum.DAYS:
                case TimeUnitsEnum.ELAPSED_DAYS:
                    converted = ms * dpm;
                    break;
                case TimeUnitsEnum.WEEKS:
                case TimeUnitsEnum.ELAPSED_WEEKS:
                    converted = ms * hpw;
                    break;
                case TimeUnitsEnum.MONTHS:
                case TimeUnitsEnum.ELAPSED_MONTHS:
                    converted = ms * dpmo;
                    break;
            }

            return converted;
        }

        /// <summary>
        /// This method generates a representation of a duration based on a calendar
        /// and a default duration type.
        /// </summary>
        /// <param name="_mppvalue">MPP value of the duration</param>
        public decimal GetDuration(decimal _mppvalue)
        {
            // Raw values count tenths of a minute: 10 per minute and 600 per hour. The working
            // day, week and month scale by the file settings, falling back to 8 hours, 40 hours
            // and 20 days when a setting is zero or less.
            decimal minuteValue = 10M;
            decimal hourValue = minuteValue * 60M;

            float dph = m_file.DefaultSettings.DefaultHoursInDay;
            float dpw = m_file.DefaultSettings.DefaultHoursInWeek;
            float dpd = m_file.DefaultSettings.DefaultDaysPerMonth;

            decimal dayValue = dph > 0 ? (decimal)dph * hourValue : 8M * hourValue;
            decimal weekValue = dpw > 0 ? (decimal)dpw * hourValue : 40.0M * hourValue;
            decimal monthValue = dpd > 0 ? (decimal)dpd * dayValue : 20.0M * dayValue;

            // Elapsed units use fixed calendar time: 24-hour days, 7-day weeks and 30-day months,
            // whatever the settings.
            decimal elapsedMinuteValue = 10M;
            decimal elapsedHourValue = elapsedMinuteValue * 60M;
            decimal elapsedDayValue = 24M * elapsedHourValue;
            decimal elapsedWeekValue = 7M * elapsedDayValue;
            decimal elapsedMonthValue = 30M * elapsedDayValue;

            decimal ms;

            ms = 0;

            // E.g. raw 4800 with 8 hours per day gives 1 for DAYS but 4800 / 14400 = 1/3 for
            // ELAPSED_DAYS. PERCENT passes the raw value through, and units with no case, such as
            // years, give 0.
            switch (m_type)
            {
                case TimeUnitsEnum.MINUTES:
                    ms = _mppvalue / minuteValue;
                    break;
                case TimeUnitsEnum.Milliseconds:
                    // One raw unit is 6 seconds, so raw × 6000 gives milliseconds, the inverse of
                    // the division in SetDuration.
                    ms = _mppvalue * 6000M;
                    break;
                case TimeUnitsEnum.ELAPSED_MINUTES:
                    ms = _mppvalue / elapsedMinuteValue;
                    // Converting an elapsed unit also marks the duration elapsed.
                    m_elapsed = true;
                    break;
                case TimeUnitsEnum.HOURS:
                    ms = _mppvalue / hourValue;
                    break;
                case TimeUnitsEnum.ELAPSED_HOURS:
                    ms = _mppvalue / elapsedHourValue;
                    m_elapsed = true;
                    break;
                case TimeUnitsEnum.DAYS:
                    ms = _mppvalue / dayValue;
                    break;
                case TimeUnitsEnum.ELAPSED_DAYS:
                    ms = _mppvalue / elapsedDayValue;
                    m_elapsed = true;
                    break;
                case TimeUnitsEnum.WEEKS:
                    ms = _mppvalue / weekValue;
                    break;
                case TimeUnitsEnum.ELAPSED_WEEKS:
                    ms = _mppvalue / elapsedWeekValue;
                    m_elapsed = true;
                    break;
                case TimeUnitsEnum.MONTHS:
                    ms = _mppvalue / monthValue;
                    break;
                case TimeUnitsEnum.ELAPSED_MONTHS:
                    ms = _mppvalue / elapsedMonthValue;
                    m_elapsed = true;
                    break;
                case TimeUnitsEnum.PERCENT:
                    ms = _mppvalue;
                    break;
            }
            return ms;
        }

        /// <summary>
        /// Multiplies a value in m_type units by the raw units per unit, e.g. 2 DAYS with 8 hours
        /// per day gives 2 × 4800 = 9600. Settings are used as read, so a zero setting makes the
        /// matching result 0. Units without a case return 0, and m_elapsed is never changed here.
        /// </summary>
        private decimal SetDuration(decimal _mppvalue)
        {
            decimal minuteValue = 10M;
            decimal hourValue = minuteValue * 60M;
            decimal dayValue = (decimal)m_file.DefaultSettings.DefaultHoursInDay * hourValue;
            decimal weekValue = (decimal)m_file.DefaultSettings.DefaultHoursInWeek * hourValue;
            decimal monthValue = (decimal)m_file.DefaultSettings.DefaultDaysPerMonth * dayValue;

            decimal elapsedMinuteValue = 10M;
            decimal elapsedHourValue = elapsedMinuteValue * 60M;
            decimal elapsedDayValue = 24M * elapsedHourValue;
            decimal elapsedWeekValue = 7M * elapsedDayValue;
            decimal elapsedMonthValue = 30M * elapsedDayValue;

            decimal ms;

            ms = 0;

            switch (m_type)
            {
                case TimeUnitsEnum.MINUTES:
                case TimeUnitsEnum.ELAPSED_MINUTES:
                    ms = _mppvalue * minuteValue;
                    break;
                case TimeUnitsEnum.HOURS:
                case TimeUnitsEnum.ELAPSED_HOURS:
                    ms = _mppvalue * hourValue;
                    break;
                case TimeUnitsEnum.DAYS:
                    ms = _mppvalue * dayValue;
                    break;
                case TimeUnitsEnum.ELAPSED_DAYS:
                    ms = _mppvalue * elapsedDayValue;
                    break;
                case TimeUnitsEnum.WEEKS:
                    ms = _mppvalue * weekValue;
                    break;
                case TimeUnitsEnum.ELAPSED_WEEKS:
                    ms = _mppvalue * elapsedWeekValue;
                    break;
                case TimeUnitsEnum.MONTHS:
                    ms = _mppvalue * monthValue;
                    break;
                case TimeUnitsEnum.ELAPSED_MONTHS:
                    ms = _mppvalue * elapsedMonthValue;
                    break;
                case TimeUnitsEnum.Milliseconds:
                    ms = _mppvalue / 6000M;
                    break;
            }
            return ms;
        }


        /// <summary>
        /// Converts the duration to a human-readable string.
        /// </summary>
        /// <returns>Duration as a String</returns>
        public override String ToString()
        {
            // Returns '' without a parent file. With a language the label is localized; otherwise
            // the English labels are used, so 3 DAYS, estimated, with the space option gives the
            // number text followed by ' days?'.
            if (m_file == null)
                return "";
            else if (m_file.Lang != null)
            {
                string space = m_file.Options.Edit.TimeUnits_AddSpaceBeforeLabel ? " " : "";
                string estimated = m_estimated ? "?" : "";
                return GetDurationAsString() + space + GetTypeAsString(m_file.Lang) + estimated;
            }
            else
            {
                string space = m_file.Options.Edit.TimeUnits_AddSpaceBeforeLabel ? " " : "";
                string estimated = m_estimated ? "?" : "";
                return GetDurationAsString() + space + GetTypeAsString() + estimated;
            }
        }

        /// <summary>
        /// Appends the first NoOfChars characters of the label, with no space and no '?'; Substring
        /// throws if the label is shorter than NoOfChars.
        /// </summary>
        public string ToString(int NoOfChars)
        {
            if (m_file == null)
                return "";
            else if (m_file.Lang != null)
            {
                return GetDurationAsString() + GetTypeAsString(m_file.Lang).Substring(0, NoOfChars);
            }
            else
            {
                return GetDurationAsString() + GetTypeAsString().Substring(0, NoOfChars);
            }
        }

        public String ToString(bool UseScheduleUnits)
        {
            string _duration = "";
            if (UseScheduleUnits)
            {
                // Rebuilds from the raw value truncated to a whole number and passes the numeric
                // value of the schedule's units as an MPP type code for GetTimeUnits to decode;
                // the copy is never estimated, so no '?' appears.
                MPPDuration _MPPDuration = new MPPDuration(m_file, (int)m_mppvalue, (int)m_file.Options.Schedule.DurationTypeUnits, false);
                _duration = _MPPDuration.ToString();
            }
            else
            {
                _duration = ToString();
            }
            return _duration;
        }

        /// <summary>
        /// Converts the duration to XML format as specified by the MS XML format.
        /// </summary>
        /// <param name="XMLString">Required XML format</param>
        /// <returns>Duration as a String</returns>
        public String ToString(string XMLString)
        {
            int seconds = 0;
            int Minutes = 0;
            int Hours = 0;
            // Seconds are never computed: all three counters start at 0, and _Minutes fills the
            // seconds slot of the text.
            int _Minutes = seconds; Minutes = seconds; Hours = seconds;
            decimal Remainder;
            string _duration = "";
            // Any XMLString other than 'PT' or 'VAR' returns ''.
            if (XMLString == "PT")
            {
                // Only hours, days and weeks are handled; other units give 'PT0H0M0S'. Minutes are
                // truncated, so 1.5 days at 8 hours per day gives 'PT12H0M0S' and 1.3 hours gives
                // 'PT1H18M0S'.
                switch (Type)
                {
                    case TimeUnitsEnum.HOURS:
                        Hours = (int)m_duration;
                        Minutes = (int)((m_duration - Hours) * 60M);
                        break;
                    case TimeUnitsEnum.DAYS:
                        Remainder = m_duration * Convert.ToDecimal(m_file.DefaultSettings.DefaultHoursInDay);
                        Hours = (int)Remainder;
                        Minutes = (int)((Remainder - Hours) * 60M);
                        break;
                    case TimeUnitsEnum.WEEKS:
                        Remainder = m_duration * Convert.ToDecimal(m_file.DefaultSettings.DefaultHoursInWeek);
                        Hours = (int)Remainder;
                        Minutes = (int)((Remainder - Hours) * 60M);
                        break;
                }
                _duration = "PT" + Hours.ToString() + "H" + Minutes.ToString() + "M" + _Minutes.ToString() + "S";
            }
            else if (XMLString == "VAR")
            {
                // Switches on the schedule's work units, not m_type. HOURS gives duration × 60,
                // DAYS gives the hours-per-day setting × 60, and others give 0. The number text
                // follows the current culture and gets '000.00' appended, e.g. 8 hours per day
                // gives '480000.00'.
                switch (m_file.Options.Schedule.WorkTypeUnits)
                {
                    case TimeUnitsEnum.HOURS:
                        Remainder = m_duration * 60M;
                        break;
                    case TimeUnitsEnum.DAYS:
                        Remainder = Convert.ToDecimal(m_file.DefaultSettings.DefaultHoursInDay) * 60M;
                        break;
                    default:
                        Remainder = 0;
                        break;
                }
                _duration = Remainder.ToString() + "000.00";
            }
            return _duration;
        }

        /// <summary>
        /// Converts the duration to a human-readable string.
        /// </summary>
        /// <param name="lang">lang to use for type</param>
        /// <returns>Duration as a String</returns>
        public string ToString(Lang lang)
        {
            // Same layout as ToString() but with the caller's language; returns '' when either the
            // language or the parent file is missing.
            if (lang == null || m_file == null)
                return "";
            else
            {
                string space = m_file.Options.Edit.TimeUnits_AddSpaceBeforeLabel ? " " : "";
                string estimated = m_estimated ? "?" : "";
                return GetDurationAsString() + space + GetTypeAsString(lang) + estimated;
            }
        }

        /// <summary>
        /// Gets the label associated with a given duration.
        /// </summary>
        public String GetTypeAsString()
        {
            // A label is singular only when the duration is exactly 1, so 1.0 is singular but 0
            // and 0.5 are plural; working and elapsed units share one English label.
            switch (m_type)
            {
                case TimeUnitsEnum.MINUTES:
                case TimeUnitsEnum.ELAPSED_MINUTES:
                    return m_duration == 1 ? "min" : "mins";

                case TimeUnitsEnum.HOURS:
                case TimeUnitsEnum.ELAPSED_HOURS:
                    return m_duration == 1 ? "hr" : "hrs";

                case TimeUnitsEnum.WEEKS:
                case TimeUnitsEnum.ELAPSED_WEEKS:
                    return m_duration == 1 ? "wk" : "wks";

                case TimeUnitsEnum.MONTHS:
                case TimeUnitsEnum.ELAPSED_MONTHS:
                    return m_duration == 1 ? "mon" : "mons";

                case TimeUnitsEnum.YEARS:
                case TimeUnitsEnum.ELAPSED_YEARS:
                    return m_duration == 1 ? "yr" : "yrs";

                case TimeUnitsEnum.PERCENT:
                    return "%";

                default: // TimeUnitsEnum.DAYS and anything else
                    return m_duration == 1 ? "day" : "days";
            }
        }

        /// <summary>
        /// Gets the label associated with a given duration.
        /// </summary>
        private string GetTypeAsString(Lang lang)
        {
            if (lang == null || m_file == null)
                return "";
            else
            {
                // Keys are 'kDate_' + the edit option for that unit + '_' + the label name, with
                // an 'E' before elapsed names; e.g. 2 HOURS with TimeUnits_Hours set to 1 looks up
                // 'kDate_1_Hrs'. Units with no case use the day labels.
                switch (m_type)
                {
                    case TimeUnitsEnum.MINUTES:
                        if (m_duration == 1)
                            return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Minutes + "_Min");
                        else
                            return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Minutes + "_Mins");

                    case TimeUnitsEnum.ELAPSED_MINUTES:
                        if (m_duration == 1)
                            return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Minutes + "_EMin");
                        else
                            return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Minutes + "_EMins");

                    case TimeUnitsEnum.HOURS:
                        if (m_duration == 1)
                            return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Hours + "_Hr");
                        else
                            return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Hours + "_Hrs");

                    case TimeUnitsEnum.ELAPSED_HOURS:
                        if (m_duration == 1)
                            return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Hours + "_EHr");
                        else
                            return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Hours + "_EHrs");

                    case TimeUnitsEnum.WEEKS:
                        if (m_duration == 1)
                            return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Weeks + "_Wk");
                        else
                            return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Weeks + "_Wks");

                    case TimeUnitsEnum.ELAPSED_WEEKS:
                        if (m_duration == 1)
                            return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Weeks + "_EWk");
                        else
                            return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Weeks + "_EWks");

                    case TimeUnitsEnum.MONTHS:
                        if (m_duration == 1)
                            return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Months + "_Mon");
                        else
                            return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Months + "_Mons");

                    case TimeUnitsEnum.ELAPSED_MONTHS:
                        if (m_duration == 1)
                            return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Months + "_EMon");
                        else
                            return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Months + "_EMons");

                    case TimeUnitsEnum.YEARS:
                        if (m_duration == 1)
                            return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Years + "_Yr");
                        else
                            return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Years + "_Yrs");

                    case TimeUnitsEnum.ELAPSED_YEARS:
                        if (m_duration == 1)
                            return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Years + "_EYr");
                        else
                            return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Years + "_EYrs");

                    case TimeUnitsEnum.DAYS:
                        if (m_duration == 1)
                            return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Days + "_Day");
                        else
                            return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Days + "_Days");

                    case TimeUnitsEnum.ELAPSED_DAYS:
                        if (m_duration == 1)
                            return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Days + "_EDay");
                        else
                            return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Days + "_EDays");

                    case TimeUnitsEnum.PERCENT:
                        return "%";

                    default:
                        if (m_duration == 1)
                            return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Days + "_Day");
                        else
                            return lang.ValueForKey("kDate_" + m_file.Options.Edit.TimeUnits_Days + "_Days");
                }
            }
        }

        /// <summary>
        /// Return the duration as a string, formatted with the MPP currency separators
        /// </summary>
        /// <returns>Formatted duration string</returns>
        public string GetDurationAsString()
        {
            // Uses the file's currency number format, so it needs a parent file.
            return MPPUtility.FormatNumber(m_duration, m_file.CurrencyFormat);
        }


        /// <summary>
        /// Utility method used to perform an arithmetical add operation on two
        /// MPPDuration instances.
        /// </summary>
        /// <param name="_mppdur1">First duration instance</param>
        /// <param name="_mppdur2">Second duration instance</param>
        /// <returns>Result of operation</returns>
        public static MPPDuration operator +(MPPDuration _mppdur1, MPPDuration _mppdur2)
        {
            // Values are added as plain numbers and kept in the first operand's file and units,
            // e.g. 2 days + 3 days gives 5 days with the raw value recomputed by SetDuration. The
            // sum is estimated if either side is, and it is not elapsed.
            return new MPPDuration(_mppdur1.ParentFile, _mppdur1.Duration + _mppdur2.Duration, _mppdur1.Type,
                    _mppdur1.Estimated || _mppdur2.Estimated, false);
        }

        /// <summary>
        /// Utility method to perform an arithmetical subtract operation on two
        /// MPPDuration instances.
        /// </summary>
        /// <param name="_mppdur1">First duration instance</param>
        /// <param name="_mppdur2">Second duration instance</param>
        /// <returns>Result of the operation</returns> 
        public static MPPDuration operator -(MPPDuration _mppdur1, MPPDuration _mppdur2)
        {
            // The difference is never marked estimated, because this constructor passes false.
            return new MPPDuration(_mppdur1.ParentFile, _mppdur1.Duration - _mppdur2.Duration, _mppdur1.Type);
        }

        public static MPPDuration operator *(MPPDuration _mppdur1, decimal _mppdur2)
        {
            // Scales the value in its own units, e.g. 4 days × 0.5 gives 2 days; the estimate flag
            // is kept, the elapsed flag is not.
            return new MPPDuration(_mppdur1.ParentFile, _mppdur1.Duration * _mppdur2,
                    _mppdur1.Type, _mppdur1.Estimated, false);
        }

        /// <summary>
        /// Is this duration elapsed (24/7)?
        /// </summary>
        public bool IsElapsed()
        {
            return m_elapsed;
        }
        /// <summary>
        /// Set whether the dration is elapsed (24/7) or not
        /// </summary>
        public void SetElapsed(bool isElapsed)
        {
            // Only the flag changes; units and values stay as they are, and SetStandardUnits reads
            // this flag.
            m_elapsed = isElapsed;
        }
        /// <summary>
        /// Convert the duration to standard work time duration
        /// </summary>
        public void SetStandardUnits()
        {
            // Steps the code down by one only when m_elapsed is set, e.g. ELAPSED_HOURS 6 becomes
            // HOURS 5; neither m_duration nor m_mppvalue is recomputed.
            int i = GetTimeInt(m_type);
            i = m_elapsed ? i - 1 : i;
            m_type = GetTimeUnits(i);
        }
        /// <summary>
        /// Convert the duration to elapsed duration
        /// </summary>
        public void SetElapsedUnits()
        {
            // Even codes are already elapsed, and an odd working code moves to the next even one,
            // e.g. DAYS 7 becomes ELAPSED_DAYS 8. Units without a code go through the schedule's
            // default code first. Values are not recomputed and m_elapsed is untouched.
            int i = GetTimeInt(m_type);
            i = i % 2 == 0 ? i : i + 1;
            m_type = GetTimeUnits(i);
        }

        /// <summary>
        /// Force a recalculation based on the current schedule unit type.
        /// </summary>
        public void Update()
        {
            // The raw value stays the source, so a change in the file's hour settings shows up in
            // m_duration while the units stay the same.
            m_duration = GetDuration((decimal)m_mppvalue);
        }

        /// <summary>
        /// change the tuime units, updating the duration conversion accordingly
        /// </summary>
        public void ChangeUnits(TimeUnitsEnum newUnits)
        {
            // The raw value stays fixed and the displayed number is re-expressed, e.g. raw 4800 is
            // 1 DAYS at 8 hours per day and becomes 8 HOURS.
            if (m_type != newUnits)
            {
                m_type = newUnits;
                m_duration = GetDuration((decimal)m_mppvalue);
            }
        }

        /// <summary>
        /// Update the time units, converting to the correct units with respect to the file.
        /// </summary>
        public void UpdateUnits()
        {
            ChangeUnits(m_file.Options.Schedule.DurationTypeUnits);
        }

        /// <summary>
        /// Convert a PERCENT duration into the equivalent form as a FIXED DURATION
        /// </summary>
        internal void ConvertPercent(MPPDuration ofDuration)
        {
            // Takes the other duration's units and scales both of its values, e.g. 50 PERCENT of 4
            // days (raw 19200 at 8 hours) becomes 2 days, raw 9600; any non-percent duration is
            // left unchanged.
            if (m_type != TimeUnitsEnum.PERCENT)
                return;
            decimal percent = m_duration / 100.0M;
            m_type = ofDuration.m_type;
            m_duration = ofDuration.m_duration * percent;
            m_mppvalue = ofDuration.m_mppvalue * Convert.ToDouble(percent);
        }


        /// <summary>
        /// Convert MPP durations into a standard System.TimeSpan representation
        /// </summary>
        public TimeSpan Span()
        {
            // Raw counts tenths of a minute, so raw 900 gives 90 minutes whatever the units,
            // elapsed or working.
            return TimeSpan.FromMinutes(m_mppvalue / 10.0);
        }

        /// <summary>
        /// Change the duration at the MPP value by the specific timespan
        /// </summary>
        internal void Change(TimeSpan span)
        {
            // The span is calendar time: it is added to the raw value and the duration recomputed
            // in the elapsed form of the current units, e.g. 0 days changed by 3 days of 24 hours
            // is 3 edays.
            m_elapsed = true;
            // Units switch to elapsed before the value is recomputed, because GetDuration reads
            // m_type.
            SetElapsedUnits();
            m_mppvalue += span.TotalMinutes * 10.0;
            m_duration = GetDuration((decimal)m_mppvalue);
        }

        /// <summary>
        /// Set the MPP value and duration directly from the timespan.
        /// </summary>
        public void SetSpan(TimeSpan span)
        {
            // Units are kept, e.g. a 2-hour span gives raw 1200, which is 2 in HOURS or 0.25 in
            // DAYS at 8 hours per day.
            m_mppvalue = span.TotalMinutes * 10.0;
            m_duration = GetDuration((decimal)m_mppvalue);
        }

        /// <summary>
        /// Zero the MPP cvalue and duration
        /// </summary>
        internal void Clear()
        {
            // Units and the estimate and elapsed flags are kept.
            m_mppvalue = 0;
            m_duration = 0;
        }
    }
}
