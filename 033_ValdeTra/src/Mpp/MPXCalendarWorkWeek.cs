/*
 * Describes a work week: a span of dates with a working flag and an hours object for each of the
 * seven days, indexed by day number minus one. contains() tests a date against tick bounds that
 * both constructors and the FromDate/ToDate setters keep in step, and getHours then picks that
 * date's hours by weekday. Only the file-and-calendar constructor sets the calendar and file that
 * GetCalendarName, addCalendarHours and Clone read, and Clone goes through that constructor.
 */
using System;
using System.Linq;

namespace ValdeTra.Mpp {
    public class MPXCalendarWorkWeek {
        private MPXCalendar m_Calendar;
        private MPPFile m_File;

        private DateTime m_FromDate;
        private DateTime m_ToDate;
        private long m_StartTicks;
        private long m_FinishTicks;
        private int m_Index;
        private int[] m_Days;
        private MPXCalendarHours[] m_Hours;
        private String m_Name = "";
        private const String noName = "[Unnamed]";

        public int Index {
            get { return m_Index; }
            set { m_Index = value; }
        }
        public String Name {
            get { return (m_Name != string.Empty ? m_Name : noName); }
            set { m_Name = (value != string.Empty && value != noName) ? m_Name = value : (m_Name = ""); }
        }
        internal String SaveName {
            get { return m_Name; }
        }
        public int[] Days {
            get { return m_Days; }
        }

        public MPXCalendarHours[] Hours {
            get { return m_Hours; }
        }

        /// <summary>
        /// Uses the arrays as given, without copying; tick bounds are set here directly, since
        /// fields are not set through FromDate/ToDate.
        /// </summary>
        public MPXCalendarWorkWeek(int[] days, MPXCalendarHours[] hours, DateTime start = default(DateTime),DateTime finish = default(DateTime), String name = "[Default]") {
            m_Days = days;
            m_Hours = hours;
            m_FromDate = start;
            m_ToDate = finish;
            m_StartTicks = start.Date.Ticks;
            m_FinishTicks = finish.Date.Ticks + TimeSpan.TicksPerDay - 1;
            this.m_Name = name;
        }

        /// <summary>
        /// Index is one above the largest index among the calendar's work weeks, or 0 if there are
        /// none. Without createHours, each slot refers to the calendar's own hours object, so
        /// editing one edits that calendar day; with createHours, each slot gets a new empty
        /// object.
        /// </summary>
        public MPXCalendarWorkWeek(MPPFile file, MPXCalendar calendar, bool createHours = false) {
            m_File = file;
            this.m_Calendar = calendar;
            m_Index = (m_Calendar.WorkWeeks.Count > 0) ? m_Calendar.WorkWeeks.Max(ex => ex.Index) + 1 : 0;
            this.m_Name = string.Empty;
            this.m_Hours = new MPXCalendarHours[7];
            m_Days = (int[])m_Calendar.Days.Clone();
            for (int i = 0; i < m_Hours.Length; i++) {
                if (createHours) m_Hours[i] = new MPXCalendarHours(file, calendar);
                else m_Hours[i] = m_Calendar.Hours[i];
            }
        }

        /// <summary>
        /// day runs from 1 (Sunday) to 7 (Saturday), and 7 fills slot 6. Any other value throws
        /// MPXException with the file's localized message; the new object is created but never
        /// stored.
        /// </summary>
        public MPXCalendarHours addCalendarHours(int day) {
            MPXCalendarHours hours = new MPXCalendarHours(m_File, m_Calendar);
            hours.Day = day;
            day--;
            if (day < 0 || day >= m_Hours.Length) {
                throw new MPXException(m_File.Lang.ValueForKeyNewLine("kException_Maximum"));
            }
            m_Hours[day] = hours;
            return hours;
        }

        public virtual DateTime FromDate {
            get { return m_FromDate; }
            set {
                m_FromDate = value.Date;
                m_StartTicks = m_FromDate.Ticks;
            }
        }

        public virtual DateTime ToDate {
            get { return m_ToDate; }
            set {
                // Time of day is dropped; contains() covers the whole last day.
                m_ToDate = value.Date;
                m_FinishTicks = m_ToDate.Ticks + TimeSpan.TicksPerDay - 1;
            }
        }

        /// <summary>
        /// day is 1-based here and is not range-checked, so a value outside 1-7 throws from the
        /// array access.
        /// </summary>
        public int GetWorkingDay(int day) {
            return m_Days[day - 1];
        }

        public void SetWorkingDay(int day, bool working) {
            SetWorkingDay(day, (short)(working ? 1 : 0));
        }
        /// <summary>
        /// Called from the bool overload, this stores 1 for working and 0 for not working.
        /// </summary>
        public void SetWorkingDay(int day, short working) {
            m_Days[day - 1] = working;
        }

        /// <summary>
        /// Also replaces that day's hours with an empty object, so its IntervalTotal is 0.
        /// </summary>
        public void SetNonWorkingDay(int day) {
            SetWorkingDay(day, false);
            m_Hours[day - 1] = new MPXCalendarHours(m_File, m_Calendar) {
                Day = day
            };
        }

        public bool contains(DateTime date) {
            long dtTick = date.Ticks;
            return (dtTick >= m_StartTicks && dtTick <= m_FinishTicks);
        }

        /// <summary>
        /// DayOfWeek counts from 0 (Sunday), which equals Day - 1, so no adjustment is needed.
        /// </summary>
        public MPXCalendarHours getHours(DateTime date) {
            return m_Hours[(int)date.DayOfWeek];
        }

        public MPXCalendarHours getCalendarHours(int day) {
            return m_Hours[day - 1];
        }

        /// <summary>
        /// index is 0-based, unlike the day parameters above. A match needs the same flag and the
        /// same six times; interval lengths are not compared, and a missing hours object on either
        /// side counts as different.
        /// </summary>
        public bool SameDay(int index, MPXCalendar standard) {
            return (m_Days[index] == standard.Days[index] && SameHours(m_Hours[index], standard.Hours[index]));
        }
        private bool SameHours(MPXCalendarHours hours1, MPXCalendarHours hours2) {
            if (hours1 == null || hours2 == null) return false;
            return (hours1.FromTime1 == hours2.FromTime1 && hours1.ToTime1 == hours2.ToTime1 &&
                    hours1.FromTime2 == hours2.FromTime2 && hours1.ToTime2 == hours2.ToTime2 &&
                    hours1.FromTime3 == hours2.FromTime3 && hours1.ToTime3 == hours2.ToTime3);
        }
        public String GetCalendarName() {
            return m_Calendar.Name;
        }
        public MPXCalendarWorkWeek Clone() {
            // The hours array is a new array holding the same hour objects, so changing an hour
            // object in the copy changes the source too; the days array is copied.
            MPXCalendarWorkWeek res = new MPXCalendarWorkWeek(m_File, m_Calendar, false) {
                FromDate = new DateTime(FromDate.Ticks),
                ToDate = new DateTime(ToDate.Ticks),
                Name = Name,
                m_Hours = (MPXCalendarHours[])m_Hours.Clone(),
                m_Days = (int[])this.m_Days.Clone()
            };
            return res;
        }
    }
}
