/*
 * Models a calendar exception: a span of whole days, optionally narrowed by a recurrence rule,
 * which carries its own working hours inherited from MPXCalendarHours. The FromDate and ToDate
 * setters store both the dates and the tick bounds that contains() checks first. Units then
 * selects which recurrence fields contains() reads. setOccurrences and getOccurrences pass each
 * day of the span through contains(), so they reflect whatever rule fields are set when they are
 * called. setHours copies a day's intervals in and derives IsWorking from them, and Clone builds a
 * copy under the same file and calendar.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValdeTra.Mpp {
    public class MPXCalendarException : MPXCalendarHours {
        /// <summary>
        /// Daily and DailyAdv both make contains() accept every day in the span; each other member
        /// selects one branch of its switch.
        /// </summary>
        public enum RecurrenceType {
            Daily = 1,
            DailyAdv = 7,
            Weekly = 6,
            Monthly = 4,
            MonthlyAdv = 5,
            Yearly = 2,
            YearlyAdv = 3
        }

        /// <summary>
        /// Values 0 to 3 are compared with the zero-based week of the month in isWeekOfMonth; Last
        /// is tested separately there.
        /// </summary>
        public enum MonthWeekType {
            First,
            Second,
            Third,
            Fourth,
            Last
        }

        /// <summary>
        /// The Units setter keeps this in step with m_RecType; both defaults mean Daily.
        /// </summary>
        private bool m_isDaily = true;

        private DateTime m_FromDate;
        private DateTime m_ToDate;
        /// <summary>
        /// Midnight ticks of FromDate and ToDate, written only by their setters and used as
        /// inclusive bounds in contains().
        /// </summary>
        private long m_StartTicks;
        private long m_FinishTicks;
        private int m_Index;
        private int m_Occurrences;
        private bool m_IsWorking;

        private RecurrenceType m_RecType = RecurrenceType.Daily;
        private int m_RecEvery = 1;
        /// <summary>
        /// One bit per weekday, from Sunday (1) to Saturday (64), so sets of days combine with |;
        /// All is the union of the seven bits.
        /// </summary>
        [Flags]
        public enum RecurrenceDays {
            None = 0,
            Sunday = 1,
            Monday = 2,
            Tuesday = 4,
            Wednesday = 8,
            Thursday = 16,
            Friday = 32,
            Saturday = 64,
            All = 127
        }

        private RecurrenceDays m_RecDays = RecurrenceDays.None;
        private MonthWeekType m_RecWeek;
        private int m_RecMonth;
        private DayOfWeek m_RecDay;
        /// <summary>
        /// YearDate and MonthDay share this field, so setting either one changes the other.
        /// </summary>
        private DateTime m_RecDate;

        private string m_name = "";
        private string noName = "[Unnamed]";

        public int Index {
            get { return m_Index; }
            set { m_Index = value; }
        }

        /// <summary>
        /// An empty stored name reads back as the placeholder. Setting an empty string or the
        /// placeholder text stores an empty name, so SaveName returns what is actually kept.
        /// </summary>
        public string Name {
            get { return (m_name != string.Empty ? m_name : noName); }
            set { m_name = (value != string.Empty && value != noName) ? m_name = value : (m_name = ""); }
        }

        public string SaveName => m_name;

        /// <summary>
        /// Index is one above the highest index among the calendar's existing exceptions, or 0 if
        /// there are none: with indices 0 and 2 present, the new one gets 3. The calendar and its
        /// Exceptions list must not be null.
        /// </summary>
        public MPXCalendarException(MPPFile file, MPXCalendar calendar) : base(file, calendar) {
            m_Index = (calendar.Exceptions.Count > 0) ? calendar.Exceptions.Max(ex => ex.Index) + 1 : 0;
            m_name = string.Empty;
        }

        /// <summary>
        /// The time of day is dropped, so the start bound is midnight of the given date.
        /// </summary>
        public virtual DateTime FromDate {
            get { return m_FromDate; }
            set {
                m_FromDate = value.Date;
                m_StartTicks = m_FromDate.Ticks;
            }
        }

        /// <summary>
        /// The end bound is midnight of ToDate itself, so contains() accepts a value on that day
        /// only when it has no time part; the day loops below pass midnight values.
        /// </summary>
        public virtual DateTime ToDate {
            get { return m_ToDate; }
            set {
                m_ToDate = value.Date;
                m_FinishTicks = m_ToDate.Ticks;
            }
        }
        public virtual int Occurrences {
            get { return m_Occurrences; }
            set { m_Occurrences = value; }
        }
        public virtual bool IsWorking {
            get { return m_IsWorking; }
            set { m_IsWorking = value; }
        }

        public virtual int Every {
            get { return m_RecEvery; }
            set { m_RecEvery = value; }
        }

        public virtual RecurrenceDays WeekDays {
            get { return m_RecDays; }
            set { m_RecDays = value; }
        }

        public virtual DayOfWeek WeekDay {
            get { return m_RecDay; }
            set { m_RecDay = value; }
        }

        public virtual DateTime YearDate {
            get { return m_RecDate; }
            set { m_RecDate = value; }
        }

        public virtual int YearMonth {
            get { return m_RecMonth; }
            set { m_RecMonth = value; }
        }

        public virtual DateTime MonthDay {
            get { return m_RecDate; }
            set { m_RecDate = value; }
        }

        public virtual MonthWeekType MonthWeek {
            get { return m_RecWeek; }
            set { m_RecWeek = value; }
        }

        /// <summary>
        /// Changing Units also refreshes the daily flag; the other rule fields are left as they
        /// are.
        /// </summary>
        public virtual RecurrenceType Units {
            get { return m_RecType; }
            set {
                m_RecType = value;
                m_isDaily = m_RecType == RecurrenceType.Daily || m_RecType == RecurrenceType.DailyAdv;
            }
        }

        /// <summary>
        /// Dates outside the tick bounds are rejected first. Daily rules then accept any remaining
        /// date, and the other rules test it against the fields their branch reads. A type not
        /// handled in the switch yields false.
        /// </summary>
        public bool contains(DateTime date) {
            long dTick = date.Ticks;
            if (dTick < m_StartTicks || dTick > m_FinishTicks) return false;
            if (m_isDaily) return true;

            bool res = false;
            switch (m_RecType) {
                case RecurrenceType.Weekly:
                    // Weekly: for a Wednesday the flag tested is 8, so with WeekDays = Monday |
                    // Wednesday (10) the date matches; with None nothing matches.
                    res = m_RecDays.HasFlag(fromDayOfWeek(date.DayOfWeek));
                    break;
                case RecurrenceType.Monthly:
                    // Monthly: only the day number counts, so a rule on the 31st never matches in
                    // shorter months.
                    res = date.Day == m_RecDate.Day;
                    break;
                case RecurrenceType.MonthlyAdv:
                    res = date.DayOfWeek == m_RecDay && isWeekOfMonth(date);
                    break;
                case RecurrenceType.Yearly:
                    // Yearly: the year of the stored date is ignored.
                    res = date.Day == m_RecDate.Day && date.Month == m_RecDate.Month;
                    break;
                case RecurrenceType.YearlyAdv:
                    // YearlyAdv compares YearMonth with the month number, 1 to 12.
                    res = (date.Month == m_RecMonth && date.DayOfWeek == m_RecDay && isWeekOfMonth(date));
                    break;
            }
            return res;
        }

        /// <summary>
        /// Any value outside the seven weekdays maps to None, which no WeekDays set matches in
        /// contains().
        /// </summary>
        public RecurrenceDays fromDayOfWeek(DayOfWeek dayOfWeek) {
            RecurrenceDays day = RecurrenceDays.None;

            switch (dayOfWeek) {
                case DayOfWeek.Friday:
                    day = RecurrenceDays.Friday;
                    break;
                case DayOfWeek.Monday:
                    day = RecurrenceDays.Monday;
                    break;
                case DayOfWeek.Saturday:
                    day = RecurrenceDays.Saturday;
                    break;
                case DayOfWeek.Sunday:
                    day = RecurrenceDays.Sunday;
                    break;
                case DayOfWeek.Thursday:
                    day = RecurrenceDays.Thursday;
                    break;
                case DayOfWeek.Tuesday:
                    day = RecurrenceDays.Tuesday;
                    break;
                case DayOfWeek.Wednesday:
                    day = RecurrenceDays.Wednesday;
                    break;
            }

            return day;
        }

        /// <summary>
        /// The week index is (Day - 1) / 7, so days 1-7 are First and days 15-21 are Third. Days
        /// 29-31 give 4, which matches none of First to Fourth. For Last, the date qualifies when
        /// the date a week later falls in another month: 25 January gives 1 February, so it is in
        /// the last week.
        /// </summary>
        internal bool isWeekOfMonth(DateTime date) {
            bool res = (((date.Day - 1) / 7) == (int)m_RecWeek);
            if (m_RecWeek == MonthWeekType.Last)
                res = (date.AddDays(7).Month != date.Month);
            return res;
        }

        /// <summary>
        /// Counts matching days from FromDate to ToDate inclusive, but stores at least 1, also when
        /// no day matches or ToDate precedes FromDate.
        /// </summary>
        public void setOccurrences() {
            m_Occurrences = 0;
            for (DateTime dt = FromDate.Date; dt <= ToDate.Date; dt = dt.AddDays(1)) {
                if (contains(dt))
                    m_Occurrences++;
            }
            if (m_Occurrences == 0)
                m_Occurrences = 1;
        }

        /// <summary>
        /// Walks the days the same way as setOccurrences and returns the matching midnight dates;
        /// the list is empty when none match.
        /// </summary>
        public List<DateTime> getOccurrences() {
            List<DateTime> l_dates = new List<DateTime>();
            for (DateTime dt = FromDate.Date; dt <= ToDate.Date; dt = dt.AddDays(1)) {
                if (contains(dt))
                    l_dates.Add(dt);
            }
            return l_dates;
        }

        /// <summary>
        /// IsWorking follows the source's IntervalTotal. The intervals and the total are copied as
        /// stored, not recalculated, and Day is not copied.
        /// </summary>
        public void setHours(MPXCalendarHours hours) {
            m_IsWorking = hours.IntervalTotal > 0;
            FromTime1 = hours.FromTime1;
            FromTime2 = hours.FromTime2;
            FromTime3 = hours.FromTime3;
            ToTime1 = hours.ToTime1;
            ToTime2 = hours.ToTime2;
            ToTime3 = hours.ToTime3;
            Interval1 = hours.Interval1;
            Interval2 = hours.Interval2;
            Interval3 = hours.Interval3;
            IntervalTotal = hours.IntervalTotal;
        }

        /// <summary>
        /// The copy goes through the constructor, so it gets a fresh Index from the calendar's
        /// exceptions rather than this one's, and ParentCalendar must still be alive. Units is
        /// assigned after the rule fields, which it does not touch. Name passes through its setter,
        /// so an empty name stays empty.
        /// </summary>
        public MPXCalendarException Clone() {
            MPXCalendarException ret = new MPXCalendarException(ParentFile, ParentCalendar) {
                FromDate = new DateTime(FromDate.Ticks),
                ToDate = new DateTime(ToDate.Ticks),
                IsWorking = IsWorking,
                Every = Every,
                WeekDays = WeekDays,
                YearDate = new DateTime(YearDate.Ticks),
                WeekDay = WeekDay,
                MonthWeek = MonthWeek,
                MonthDay = new DateTime(MonthDay.Ticks),
                YearMonth = YearMonth,
                Units = Units,
                Day = Day,
                FromTime1 = new DateTime(FromTime1.Ticks),
                FromTime2 = new DateTime(FromTime2.Ticks),
                FromTime3 = new DateTime(FromTime3.Ticks),
                ToTime1 = new DateTime(ToTime1.Ticks),
                ToTime2 = new DateTime(ToTime2.Ticks),
                ToTime3 = new DateTime(ToTime3.Ticks),
                Interval1 = Interval1,
                Interval2 = Interval2,
                Interval3 = Interval3,
                IntervalTotal = IntervalTotal,
                Name = Name
            };
            return ret;
        }
    }
}
