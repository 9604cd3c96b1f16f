/*
 * Wraps a DateTime together with the MPPFile whose language and date options parse and format it.
 * DateTime.MinValue stands for NA: the string constructor starts from it and keeps it when the
 * text is empty, equals the localized NA word or fails to parse, while it sets correct and
 * inrange. Formatting goes through the file's OptionsViewDate when there is one and falls back to
 * the current culture otherwise. Static helpers build dates relative to today, at midnight, for
 * the AutoFilter lists, using the project's week start day.
 */
using System;
using System.Globalization;

namespace ValdeTra.Mpp
{
    //MODELMPP MPPDate:
    //  DateTime.MinValue (and DateTime.MaxValue) = NA
    //  valid range of a project date: 1/1/1984 - 12/31/2149
    public class MPPDate : MPPField, IComparable
    {
        /// <summary>
        /// These bounds only decide inrange; a date outside them still parses and is stored.
        /// </summary>
        public static readonly DateTime MinDate = new DateTime(1984, 1, 1);
        public static readonly DateTime MaxDate = new DateTime(2149, 12, 31, 23, 59, 59);

        private DateTime m_date;
        private MPPFile m_file;

        public MPPDate(MPPFile _file, DateTime _date)
        {
            Init(_file, _date);
        }

        public MPPDate(MPPFile _file, string _date, bool _allowEmpty = false)
        {
            // Starting from MinValue means every early return below leaves the date NA.
            Init(_file, DateTime.MinValue);

            string text = _date == null ? "" : _date.Trim();
            if (text.Length == 0)
            {
                // Empty or blank text is accepted only when the caller allows it; either way the
                // date stays NA and inrange is not set.
                correct = _allowEmpty;
                return;
            }
            // Text equal to the localized NA word, ignoring case, returns early without setting
            // correct, so the date stays NA.
            if (m_file != null && m_file.Lang != null
                && String.Compare(text, m_file.Lang.ValueForKey("kDate_NotAvailable"), true, CultureInfo.CurrentCulture) == 0)
                return;

            DateTime date;
            correct = Parse(text, out date);
            if (correct)
            {
                m_date = date;
                // Example: a date parsed in 1983 sets correct but leaves inrange false.
                inrange = date >= MinDate && date <= MaxDate;
            }
        }

        private void Init(MPPFile _file, DateTime _date)
        {
            m_file = _file;
            m_date = _date;
        }

        /// <summary>
        /// Tries each FullPattern of the file's date options exactly, then a free parse in the
        /// current culture, then in the invariant culture; the first success wins, and on total
        /// failure date holds DateTime.MinValue.
        /// </summary>
        private bool Parse(string text, out DateTime date)
        {
            if (m_file != null && m_file.OptionsViewDate != null && m_file.OptionsViewDate.Patterns != null)
            {
                foreach (object pattern in m_file.OptionsViewDate.Patterns.Values)
                {
                    DateFormat df = pattern as DateFormat;
                    // Entries that are not a DateFormat or have no FullPattern are skipped.
                    if (df == null || String.IsNullOrEmpty(df.FullPattern))
                        continue;
                    if (DateTime.TryParseExact(text, df.FullPattern, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out date))
                        return true;
                }
            }
            if (DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out date))
                return true;
            return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out date);
        }

        public DateTime Date
        {
            get { return m_date; }
            set { m_date = value; }
        }

        public MPPFile ParentFile
        {
            get { return m_file; }
            set { m_file = value; }
        }

        public long Ticks
        {
            get { return m_date.Ticks; }
        }

        /// <summary>
        /// False for the NA values DateTime.MinValue and DateTime.MaxValue.
        /// </summary>
        public bool IsValid()
        {
            // Compares years, not exact values: any date in year 1 or in year 9999 counts as NA,
            // not only MinValue and MaxValue themselves.
            return m_date.Year > DateTime.MinValue.Year && m_date.Year < DateTime.MaxValue.Year;
        }

        public override string ToString()
        {
            // Without a file or its date options, NA prints as "NA" and other dates use the
            // current culture's general format.
            if (m_file == null || m_file.OptionsViewDate == null)
                return IsValid() ? m_date.ToString(CultureInfo.CurrentCulture) : "NA";
            return m_file.OptionsViewDate.GetDefaultDate(m_date, m_file);
        }

        /// <summary>
        /// Formats the date with the pattern of the given id of Options / View / Date.
        /// </summary>
        public string ToString(int _patternID)
        {
            // Without date options the pattern id is ignored and the plain ToString result is
            // returned.
            if (m_file == null || m_file.OptionsViewDate == null)
                return ToString();
            return m_file.OptionsViewDate.GetDate(m_date, _patternID, m_file);
        }

        public string ToShortDate()
        {
            if (m_file == null || m_file.OptionsViewDate == null)
                return IsValid() ? m_date.ToString("d", CultureInfo.CurrentCulture) : "NA";
            return m_file.OptionsViewDate.GetShortDate(m_date);
        }

        public string ToShortDateString()
        {
            // Unlike ToShortDate, this ignores the file and prints an NA date as the raw MinValue
            // or MaxValue.
            return m_date.ToShortDateString();
        }

        /// <summary>
        /// True when no date is set (NA), as a manually scheduled task leaves its start or finish.
        /// </summary>
        public bool IsManualValue()
        {
            return !IsValid();
        }

        public int CompareTo(object obj)
        {
            // MPPDate and DateTime compare by their DateTime value; null sorts before this date,
            // and any other object is compared by its displayed text in the current culture.
            if (obj is MPPDate)
                return m_date.CompareTo(((MPPDate)obj).m_date);
            if (obj is DateTime)
                return m_date.CompareTo((DateTime)obj);
            return obj == null ? 1 : String.Compare(ToString(), obj.ToString(), StringComparison.CurrentCulture);
        }

        public override bool Equals(object obj)
        {
            // Equal to another MPPDate or a DateTime holding the same value; the file is not
            // compared, and GetHashCode uses the same value so the two stay consistent.
            if (obj is MPPDate)
                return m_date == ((MPPDate)obj).m_date;
            if (obj is DateTime)
                return m_date == (DateTime)obj;
            return false;
        }

        public override int GetHashCode()
        {
            return m_date.GetHashCode();
        }

        public static implicit operator DateTime(MPPDate _mppdate)
        {
            // A null MPPDate converts to MinValue, the NA value.
            return _mppdate == null ? DateTime.MinValue : _mppdate.m_date;
        }

        public static TimeSpan operator -(MPPDate _mppdate1, MPPDate _mppdate2)
        {
            // The difference of the two DateTime values; the files play no part.
            return _mppdate1.m_date - _mppdate2.m_date;
        }

        #region Dates of the AutoFilter lists

        public static MPPDate GetToday(MPPFile _file)
        {
            return new MPPDate(_file, DateTime.Today);
        }

        public static MPPDate GetTomorrow(MPPFile _file)
        {
            return new MPPDate(_file, DateTime.Today.AddDays(1));
        }

        private static DateTime FirstDayOfWeek(MPPFile _file, DateTime _date)
        {
            // Without a file or project header the week starts on day 0; WeekStartDay is compared
            // with DayOfWeek numbering, where Sunday is 0.
            int weekStart = (_file != null && _file.ProjectHeader != null) ? _file.ProjectHeader.WeekStartDay : 0;
            // Steps back to the latest week start and drops the time. Example: today a Wednesday
            // (3) with weekStart 1 gives (3 - 1 + 7) % 7 = 2, two days back to Monday; on a Monday
            // itself it goes back 0 days.
            return _date.Date.AddDays(-(((int)_date.DayOfWeek - weekStart + 7) % 7));
        }

        public static MPPDate GetFirstDayOfTheCurrentWeek(MPPFile _file)
        {
            return new MPPDate(_file, FirstDayOfWeek(_file, DateTime.Today));
        }

        public static MPPDate GetLastDayOfTheCurrentWeek(MPPFile _file)
        {
            // Six days after the week start is the last day; last-day results are at midnight, not
            // at the end of that day.
            return new MPPDate(_file, FirstDayOfWeek(_file, DateTime.Today).AddDays(6));
        }

        public static MPPDate GetFirstDayOfThePreviousWeek(MPPFile _file)
        {
            return new MPPDate(_file, FirstDayOfWeek(_file, DateTime.Today).AddDays(-7));
        }

        public static MPPDate GetLastDayOfThePreviousWeek(MPPFile _file)
        {
            return new MPPDate(_file, FirstDayOfWeek(_file, DateTime.Today).AddDays(-1));
        }

        public static MPPDate GetFirstDayOfTheNextWeek(MPPFile _file)
        {
            return new MPPDate(_file, FirstDayOfWeek(_file, DateTime.Today).AddDays(7));
        }

        public static MPPDate GetLastDayOfTheNextWeek(MPPFile _file)
        {
            // 13 is 7 days to next week's start plus 6 to its last day.
            return new MPPDate(_file, FirstDayOfWeek(_file, DateTime.Today).AddDays(13));
        }

        private static DateTime FirstDayOfMonth(int _monthOffset)
        {
            // AddMonths carries across years, so in January an offset of -1 gives 1 December of
            // the previous year.
            return new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(_monthOffset);
        }

        public static MPPDate GetFirstDayOfTheCurrentMonth(MPPFile _file)
        {
            return new MPPDate(_file, FirstDayOfMonth(0));
        }

        public static MPPDate GetLastDayOfTheCurrentMonth(MPPFile _file)
        {
            // The first of the following month minus one day lands on the 28th, 29th, 30th or 31st
            // as the month needs, e.g. 1 April minus a day is 31 March.
            return new MPPDate(_file, FirstDayOfMonth(1).AddDays(-1));
        }

        public static MPPDate GetFirstDayOfThePreviousMonth(MPPFile _file)
        {
            return new MPPDate(_file, FirstDayOfMonth(-1));
        }

        public static MPPDate GetLastDayOfThePreviousMonth(MPPFile _file)
        {
            return new MPPDate(_file, FirstDayOfMonth(0).AddDays(-1));
        }

        public static MPPDate GetFirstDayOfTheNextMonth(MPPFile _file)
        {
            return new MPPDate(_file, FirstDayOfMonth(1));
        }

        public static MPPDate GetLastDayOfTheNextMonth(MPPFile _file)
        {
            // Two months ahead minus a day ends the next month.
            return new MPPDate(_file, FirstDayOfMonth(2).AddDays(-1));
        }

        #endregion
    }
}
