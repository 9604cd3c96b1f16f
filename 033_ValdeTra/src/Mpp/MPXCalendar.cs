/*
 * Models a project calendar: weekday flags and hours, exceptions, work weeks and an optional base
 * calendar that a derived calendar falls back on. getCalHours resolves a day's hours in the order
 * exception, work week, weekday hours (a derived calendar without work weeks takes its base's),
 * then a new default object, and caches the result per calendar; the changing methods and the
 * file's invalidation event clear that cache. The date methods build on those hours to step
 * forward or back through working time and to measure working spans. SetData writes the calendar
 * into the file's TBkndCal entries, and Dispose detaches it from the file.
 */
using ValdeTra.src.support.CalendarHoursCache;
using ValdeTra.src.util;
using ValdeTra.Support.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ValdeTra.Mpp {
    /// <summary>
    /// Clone and CloneFromCalendar copy each weekday's hours object but share the exception and
    /// work-week objects with the source. Every constructor that takes a file subscribes to its
    /// OnInvalidateCalendarsCache event, and only Dispose removes that handler again.
    /// </summary>
    public class MPXCalendar : Support.Collections.ICloneable, IDisposable {
        /// <summary>
        /// Public number copied by CloneFromCalendar; the copy constructors leave it at 0.
        /// </summary>
        public int ID          = 0;

        private string m_BaseCalendarName;
        /// <summary>
        /// Resolved lazily by the BaseCalendar getter from m_BaseCalendarUniqueID. Lookups that
        /// read this field directly, such as getExceptionCalHours, getWorkWeekCalHours and
        /// GetWorkingStatus, see a base only after it has been resolved or assigned.
        /// </summary>
        private MPXCalendar m_BaseCalendar;
        /// <summary>
        /// A value of -1 given to the main constructor marks a base calendar. When no base calendar
        /// with this ID is found, the getter replaces it with the ID of the file's Standard base
        /// calendar.
        /// </summary>
        private int m_BaseCalendarUniqueID;
        private bool m_IsBaseCalendar;
        private int m_UniqueID;
        private string m_Name;

        /// <summary>
        /// Seven working flags, Sunday at index 0, each WORKING, NON_WORKING or DEFAULT. The public
        /// methods take a 1-based day number and subtract 1, so Sunday is day 1 there.
        /// </summary>
        private int[] m_days;
        /// <summary>
        /// List order matters: GetLastException takes the last match, GetWorkingStatus the first,
        /// and getExceptionCalHours the match with the smallest Units value.
        /// </summary>
        private List<MPXCalendarException> m_exceptions;
        /// <summary>
        /// Searched in list order by getWorkWeekCalHours, so the first work week containing a date
        /// decides that date's hours.
        /// </summary>
        private List<MPXCalendarWorkWeek> m_weeks;
        /// <summary>
        /// Hours per weekday, Sunday at index 0. A derived calendar starts with the base's array
        /// copied, so its entries point at the base's hours objects until replaced;
        /// ChangeBaseCalendar uses that sharing to tell inherited days from the calendar's own.
        /// </summary>
        private MPXCalendarHours[] m_hours;
        private MPPFile m_ParentFile;

        /// <summary>
        /// This indicates a non working day.
        /// </summary>
        public const int NON_WORKING = 0;

        /// <summary>
        /// This indicates a working day.
        /// </summary>
        public const int WORKING = 1;

        /// <summary>
        /// This indicates the default value.
        /// </summary>
        public const int DEFAULT = 2;

        /// <summary>
        /// This default value is used for the BaseCalendar when the file is created. 
        /// There is a bug in MSProject in regards to this. If the BaseCalendarName is 
        /// not set the file cannot be read into MSProject. 
        /// </summary>
        public const string DEFAULT_BASE_CALENDAR_NAME = "Standard";

        /// <summary>
        /// Sunday.
        /// </summary>
        public const int DayOfWeek_Sunday = 0;

        /// <summary>
        /// Monday
        /// </summary>
        public const int DayOfWeek_Monday = 1;

        /// <summary>
        /// Tuesday
        /// </summary>
        public const int DayOfWeek_Tuesday = 2;

        /// <summary>
        /// Wednesday
        /// </summary>
        public const int DayOfWeek_Wednesday = 3;

        /// <summary>
        /// Thursday
        /// </summary>
        public const int DayOfWeek_Thursday = 4;

        /// <summary>
        /// Friday
        /// </summary>
        public const int DayOfWeek_Friday = 5;

        /// <summary>
        /// Saturday
        /// </summary>
        public const int DayOfWeek_Saturday = 6;

        /// <summary>
        /// protect against out of control loops
        /// </summary>
        public const int MAX_EXCEPTIONS = 8192;
        /// <summary>
        /// Bounds for the day-by-day walks in getNextWorkingDay, getPreviousWorkingDay,
        /// getNextDate, getPreviousDate and getNextWorkingDate. They are static fields, so changing
        /// one changes it for every calendar.
        /// </summary>
        public static DateTime MinDate = new DateTime(1984, 1, 1);
        public static DateTime MaxDate = new DateTime(2150, 1, 1);

        /// <summary>
        /// Culture whose short date pattern the file-and-base-ID constructor sets to MM/dd/yyyy.
        /// </summary>
        System.Globalization.CultureInfo en = new System.Globalization.CultureInfo("en-us");
        /// <summary>
        /// US standard calendar rebuilt by SetSaveStandard on each save; AddDefaultWeekData marks a
        /// base calendar's weekdays against it.
        /// </summary>
        MPXCalendar m_standard;
        /// <summary>
        /// Set by SetSaveStandard; when true, CalendarData writes nothing and the fixed meta flags
        /// take their standard values.
        /// </summary>
        bool m_isStandard;
        /// <summary>
        /// Read back from the Fixed2Data record that AddCalendarFixed2Data builds, after its flag
        /// bytes are set.
        /// </summary>
        internal long ID1 = 0;
        internal long ID2 = 0;
        /// <summary>
        /// Seven values of -1, copied by CloneFromCalendar.
        /// </summary>
        double[] week = new double[7] { -1, -1, -1, -1, -1, -1, -1 };
        /// <summary>
        /// Written as the third int of the FixedData row by SetFixedField; -1 until set.
        /// </summary>
        internal int m_ResourceID = -1;

        //var fields
        const int CALENDAR_NAME = 0xFF01;
        /// <summary>
        /// Keys that select the field in SetVarField and SetVarMetaField.
        /// </summary>
        const int CALENDAR_DATA = 0xFF02;
        /// <summary>
        /// Resolved hours per day for this calendar only. The add, insert, delete, set, restore and
        /// base-change methods clear it, and so does the file's OnInvalidateCalendarsCache event;
        /// direct edits through Days, Hours, Exceptions or WorkWeeks do not.
        /// </summary>
        private CalendarHoursCache m_CalendarHoursCache = new CalendarHoursCache();
        public bool IsDisposed { get; private set; } = false;

        /// <summary>
        /// A base ID of -1 builds a base calendar named Standard with Monday to Friday flagged
        /// working and no hours yet. Any other ID builds a derived calendar which, if its base can
        /// be found now, starts with copies of the base's flag and hours arrays.
        /// </summary>
        public MPXCalendar(MPPFile file, int _BaseCalendarUniqueID) {
            en.DateTimeFormat.ShortDatePattern = "MM/dd/yyyy";

            m_hours = new MPXCalendarHours[7];
            m_days = new int[7];
            m_exceptions = new List<MPXCalendarException>();
            m_weeks = new List<MPXCalendarWorkWeek>();

            m_BaseCalendar = null;
            m_BaseCalendarUniqueID = _BaseCalendarUniqueID;
            m_BaseCalendarName = null;

            m_IsBaseCalendar = (_BaseCalendarUniqueID == -1);

            m_ParentFile = file;

            if (m_IsBaseCalendar == true) {
                Name = DEFAULT_BASE_CALENDAR_NAME;

                // SetWorkingDay takes 1-based days, hence the + 1 on each DayOfWeek constant.
                SetWorkingDay(MPXCalendar.DayOfWeek_Sunday + 1, MPXCalendar.NON_WORKING);
                SetWorkingDay(MPXCalendar.DayOfWeek_Monday + 1, MPXCalendar.WORKING);
                SetWorkingDay(MPXCalendar.DayOfWeek_Tuesday + 1, MPXCalendar.WORKING);
                SetWorkingDay(MPXCalendar.DayOfWeek_Wednesday + 1, MPXCalendar.WORKING);
                SetWorkingDay(MPXCalendar.DayOfWeek_Thursday + 1, MPXCalendar.WORKING);
                SetWorkingDay(MPXCalendar.DayOfWeek_Friday + 1, MPXCalendar.WORKING);
                SetWorkingDay(MPXCalendar.DayOfWeek_Saturday + 1, MPXCalendar.NON_WORKING);
            } else {
                // Reading BaseCalendar resolves m_BaseCalendar from the file's base calendars or
                // falls back to the Standard one. If neither exists the arrays stay as created:
                // all flags 0, which is NON_WORKING, and null hours.
                MPXCalendar baseCalendar = BaseCalendar;
                if (baseCalendar != null) {
                    // Array.Clone copies the arrays, not the hours objects, so each day still
                    // refers to the base's MPXCalendarHours until one of its own replaces it.
                    m_days = (int[])baseCalendar.Days.Clone();
                    m_exceptions = new List<MPXCalendarException>();
                    m_weeks = new List<MPXCalendarWorkWeek>();
                    m_hours = (MPXCalendarHours[])baseCalendar.Hours.Clone();
                }
            }

            // With automatic numbering the file supplies the ID; otherwise UniqueID stays 0 until
            // a caller sets it.
            if (file.AutoCalendarUniqueID == true) {
                UniqueID = file.CalendarUniqueID;
            }

            // Subscribed here and removed only in Dispose; as long as the handler is attached, the
            // file's event holds a reference to this calendar.
            m_ParentFile.OnInvalidateCalendarsCache += new EventHandler(OnInvalidateCalendarsCache);
           
            // Sizes the cache from the project start date, which needs ParentFile, set above.
            InitCalendarHoursCache();
        }

        /// <summary>
        /// GetDate's fast paths compare Name with three fixed names, so renaming a calendar changes
        /// which arithmetic GetDate uses for it.
        /// </summary>
        public virtual string Name { get => m_Name; set => m_Name = value; }
        public virtual string BaseCalendarName => m_BaseCalendarName;
        /// <summary>
        /// Resolution happens on the first read and is stored, so later reads return the same
        /// object; a base calendar returns the field as is. When the stored ID matches none of the
        /// file's base calendars, the file's Standard base calendar is taken and the stored name
        /// and ID are replaced with its own. If that is missing too, null is returned and nothing
        /// is stored, so the next read searches again. The setter goes through ChangeBaseCalendar
        /// and its checks.
        /// </summary>
        public virtual MPXCalendar BaseCalendar {
            get {
                if (m_BaseCalendar == null && !m_IsBaseCalendar) {
                    if (ParentFile != null && ParentFile.BaseCalendars != null) {
                        foreach (MPXCalendar calendar in ParentFile.BaseCalendars) {
                            if (calendar.UniqueID == m_BaseCalendarUniqueID) {
                                m_BaseCalendar = calendar;
                                m_BaseCalendarName = calendar.Name;
                                break;
                            }
                        }
                    }
                    if (m_BaseCalendar == null) {
                        if (ParentFile != null) {
                            m_BaseCalendar = ParentFile.getBaseCalendar(MPXCalendar.DEFAULT_BASE_CALENDAR_NAME); //some short cut
                            if (m_BaseCalendar == null) return null;
                            m_BaseCalendarName = m_BaseCalendar.Name;
                            m_BaseCalendarUniqueID = m_BaseCalendar.UniqueID;
                        }
                    }
                }
                return m_BaseCalendar;
            }
            set => ChangeBaseCalendar(value);
        }
        public virtual bool IsBaseCalendar => m_IsBaseCalendar;
        /// <summary>
        /// Derived calendars match this against their stored base ID when resolving their base, and
        /// the save writes it into every row.
        /// </summary>
        public virtual int UniqueID { get => m_UniqueID; set => m_UniqueID = value; }
        public virtual int ResourceID { get => m_ResourceID; set => m_ResourceID = value; }
        public MPPFile ParentFile { get => m_ParentFile; set => m_ParentFile = value; }
        /// <summary>
        /// These expose the live arrays and lists; changing them directly leaves the hours cache as
        /// it was, so call ClearCalendarHoursCache afterwards.
        /// </summary>
        public int[] Days => m_days;
        public List<MPXCalendarException> Exceptions => m_exceptions;
        public List<MPXCalendarWorkWeek> WorkWeeks => m_weeks;
        public MPXCalendarHours[] Hours => m_hours;

        /// <summary>
        /// Defines a day of the week to be a working or non-working day. The day parameter must be
        /// one of DAY_XXX as defined in this class.
        /// </summary>
        /// <param name="day">Day of week</param>
        /// <param name="working"></param>
        public void SetWorkingDay(int day, bool working, bool setDefaultWorkingIntervals = false) {
            // day is 1-based. The flag is stored first; with setDefaultWorkingIntervals, a working
            // day gets a new hours object with the file culture's default intervals and a
            // non-working day a new plain one. Either way the day's object in Hours is replaced,
            // so a day shared with the base is no longer shared.
            SetWorkingDay(day, (short)(working ? WORKING : NON_WORKING));
            if (setDefaultWorkingIntervals == true) {
                if (working == true) {
                    MPXCalendarHours hours = addCalendarHours(day);
                    hours.SetDefaultIntervals(ParentFile.CultureID);
                } else {
                    Hours[day - 1] = new MPXCalendarHours(ParentFile, this) { Day = day };
                }
            }
            m_CalendarHoursCache.ClearCache();
        }

        /// <summary>
        /// Defines a day of the week to be a working or non-working day. The day parameter must be
        /// one of DAY_XXX as defined in this class.
        /// </summary>
        /// <param name="day">Day of week</param>
        /// <param name="working"></param>
        public void SetWorkingDay(int day, int working) {
            short workingFlag;

            // Only int.MinValue is treated as "unset". It becomes DEFAULT on a derived calendar
            // and WORKING on a base calendar. Any other value is stored as given.
            if (working == int.MinValue) {
                if (m_IsBaseCalendar == false) {
                    workingFlag = DEFAULT;
                } else {
                    workingFlag = WORKING;
                }
            } else {
                workingFlag = (short)working;
            }

            SetWorkingDay(day, workingFlag);
            m_CalendarHoursCache.ClearCache();
        }

        /// <summary>
        /// Defines a day of the week to be a working or non-working day. The day parameter must be
        /// one of DAY_XXX as defined in this class.
        /// </summary>
        /// <param name="day">Day of week</param>
        /// <param name="working"></param>
        public void SetWorkingDay(int day, short working) {
            // No range check here: day must be 1 to 7, or the array access throws
            // IndexOutOfRangeException.
            m_days[day - 1] = working;
            m_CalendarHoursCache.ClearCache();
        }

        /// <summary>
        /// Defines a day of the week to be a non-working day.
        /// </summary>
        /// <param name="day">Day of week</param>
        public void SetNonWorkingDay(int day) {
            // The hours are replaced too, not only the flag, because most of the date arithmetic
            // reads hours rather than m_days.
            SetWorkingDay(day, false, false);
            Hours[day - 1] = new MPXCalendarHours(ParentFile, this) { Day = day };
            m_CalendarHoursCache.ClearCache();
        }

        /// <summary>
        /// This utility method allows the user to determine how many hours
        /// remain till the end of a working day (expressed as a Date). It
        /// returns 0 for a non-working day.
        /// </summary>
        /// <param name="_date">Date</param>
        /// <returns></returns>
        public double GetHoursTillDayEnd(DateTime _date) { //for Modern Project leveling
            if (isWorkingDate(_date) == false) { // no hours remaining
                return 0.0;
            }
            double _remaining_hours = 0.0;
            // _ts is the time of day in ticks. It is compared with the interval bounds' Ticks,
            // which equal a time of day for bounds stored on 1 January of year 1, as
            // addDefaultCalendarHours builds them.
            long _ts = _date.Ticks - new DateTime(_date.Year, _date.Month, _date.Day).Ticks;
            MPXCalendarHours _calHours = getCalHours(_date);
            // The branches walk the three intervals in order: before an interval the whole rest of
            // the day remains, inside one the elapsed part is subtracted; 36000000000 is
            // TimeSpan.TicksPerHour. With 8–12 and 13–17 (IntervalTotal 8), 10:30 gives 8 − 2.5 =
            // 5.5 and 12:30 gives 8 − 4 = 4.
            if (_ts < _calHours.FromTime1.Ticks) {
                _remaining_hours = _calHours.IntervalTotal;
            } else if (_ts >= _calHours.FromTime1.Ticks && _ts < _calHours.ToTime1.Ticks) {
                _remaining_hours = _calHours.IntervalTotal - ((_ts - _calHours.FromTime1.Ticks) / 36000000000.0);
            } else if (_ts < _calHours.FromTime2.Ticks) {
                _remaining_hours = _calHours.IntervalTotal - _calHours.Interval1;
            } else if (_ts >= _calHours.FromTime2.Ticks && _ts < _calHours.ToTime2.Ticks) {
                _remaining_hours = _calHours.IntervalTotal - ((_ts - _calHours.FromTime2.Ticks) / 36000000000.0) - _calHours.Interval1;
            } else if (_ts < _calHours.FromTime3.Ticks) {
                _remaining_hours = _calHours.IntervalTotal - _calHours.Interval1 - _calHours.Interval2;
            } else if (_ts >= _calHours.FromTime3.Ticks && _ts < _calHours.ToTime3.Ticks) {
                _remaining_hours = _calHours.IntervalTotal - ((_ts - _calHours.FromTime3.Ticks) / 36000000000.0) - _calHours.Interval1 - _calHours.Interval2;
            } else { // no hours remaining
                _remaining_hours = 0.0;
            }
            return _remaining_hours;
        }

        /// <summary>
        /// Same walk as GetHoursTillDayEnd but in minutes, 600000000 being ticks per minute, with
        /// each result rounded up by Math.Ceiling. With 8–12 and 13–17, 10:30 gives 480 − 150 =
        /// 330; a non-working date gives 0.
        /// </summary>
        public int GetMinutesTillDayEnd(DateTime _date) { // for ScheduleStats
            if (isWorkingDate(_date) == false) { // no hours remaining
                return 0;
            }
            int _remaining_minutes = 0;
            long _ts = _date.Ticks - new DateTime(_date.Year, _date.Month, _date.Day).Ticks;
            var _calHours = getCalHours(_date);
            if (_ts < _calHours.FromTime1.Ticks) {
                _remaining_minutes = (int)Math.Ceiling(_calHours.IntervalTotal * 60.0);
            } else if (_ts >= _calHours.FromTime1.Ticks && _ts < _calHours.ToTime1.Ticks) {
                _remaining_minutes = (int)Math.Ceiling((_calHours.IntervalTotal * 60.0) - ((_ts - _calHours.FromTime1.Ticks) / 600000000.0));
            } else if (_ts < _calHours.FromTime2.Ticks) {
                _remaining_minutes = (int)Math.Ceiling((_calHours.IntervalTotal * 60.0) - (_calHours.Interval1 * 60.0));
            } else if (_ts >= _calHours.FromTime2.Ticks && _ts < _calHours.ToTime2.Ticks) {
                _remaining_minutes = (int)Math.Ceiling((_calHours.IntervalTotal * 60.0) - ((_ts - _calHours.FromTime2.Ticks) / 600000000.0) - (_calHours.Interval1 * 60.0));
            } else if (_ts < _calHours.FromTime3.Ticks) {
                _remaining_minutes = (int)Math.Ceiling((_calHours.IntervalTotal * 60.0) - (_calHours.Interval1 * 60.0) - (_calHours.Interval2 * 60.0));
            } else if (_ts >= _calHours.FromTime3.Ticks && _ts < _calHours.ToTime3.Ticks) {
                _remaining_minutes = (int)Math.Ceiling((_calHours.IntervalTotal * 60.0) - ((_ts - _calHours.FromTime3.Ticks) / 600000000.0) - (_calHours.Interval1 * 60.0) - (_calHours.Interval2 * 60.0));
            } else { // no hours remaining
                _remaining_minutes = 0;
            }
            return _remaining_minutes;
        }

        /// <summary>
        /// Mirror of GetMinutesTillDayEnd: the working minutes already passed on the date before
        /// the given time. Before an interval it adds nothing of it, inside one the elapsed part
        /// plus the earlier intervals, and after the last one the whole day. With 8–12 and 13–17,
        /// 14:30 gives 90 + 240 = 330 and 18:00 gives 480.
        /// </summary>
        public int GetMinutesTillDayBegins(DateTime _date) { // for ScheduleStats
            if (isWorkingDate(_date) == false) { // no hours remaining
                return 0;
            }
            int _remaining_minutes = 0;
            long _ts = _date.Ticks - new DateTime(_date.Year, _date.Month, _date.Day).Ticks;
            var _calHours = getCalHours(_date);
            if (_ts < _calHours.FromTime1.Ticks) {
                _remaining_minutes = 0;
            } else if (_ts > _calHours.FromTime1.Ticks && _ts < _calHours.ToTime1.Ticks) {
                _remaining_minutes = (int)Math.Ceiling((_ts - _calHours.FromTime1.Ticks) / 600000000.0);
            } else if (_ts < _calHours.FromTime2.Ticks) {
                _remaining_minutes = 0;
            } else if (_ts >= _calHours.FromTime2.Ticks && _ts < _calHours.ToTime2.Ticks) {
                _remaining_minutes = (int)Math.Ceiling(((_ts - _calHours.FromTime2.Ticks) / 600000000.0) + (_calHours.Interval1 * 60.0));
            } else if (_ts < _calHours.FromTime3.Ticks) {
                _remaining_minutes = (int)Math.Ceiling((_calHours.Interval1 * 60.0) + (_calHours.Interval2 * 60.0));
            } else if (_ts >= _calHours.FromTime3.Ticks && _ts < _calHours.ToTime3.Ticks) {
                _remaining_minutes = (int)Math.Ceiling(((_ts - _calHours.FromTime3.Ticks) / 600000000.0) + (_calHours.Interval1 * 60.0) + (_calHours.Interval2 * 60.0));
            } else { // no hours remaining
                _remaining_minutes = (int)Math.Ceiling(_calHours.IntervalTotal * 60.0);
            }
            return _remaining_minutes;
        }

        /// <summary>
        /// Ported from Dataflow Transform
        /// Returns working hours duration between 2 intervals.
        /// </summary>
        /// <param name="Int1Start">First interval start</param>
        /// <param name="Int1Finish">First interval finish</param>
        /// <param name="Int2Start">Second interval start</param>
        /// <param name="Int2Finish">Second interval finish</param>
        /// <returns>working hours duration for intervals in hours</returns>
        public MPXDuration GetIntersectionForWork(DateTime Int1Start, DateTime Int1Finish, DateTime Int2Start, DateTime Int2Finish) {
            // Ranges that only touch or do not meet give 0. Otherwise the later of the two starts
            // and the earlier of the two finishes bound the overlap, whose working time
            // GetIntervalDuration measures; 08:00–12:00 against 10:00–14:00 measures 10:00–12:00.
            double value = 0.0;
            if ((Int2Finish.Ticks <= Int1Start.Ticks) || (Int2Start.Ticks >= Int1Finish.Ticks)) {
                value = 0.0;
            } else {
                DateTime StartDate = ((Int1Start.Ticks > Int2Start.Ticks) ? Int1Start : Int2Start);
                DateTime EndDate = ((Int1Finish.Ticks < Int2Finish.Ticks) ? Int1Finish : Int2Finish);
                value = this.GetIntervalDuration(StartDate, EndDate);
            }

            return new MPXDuration(value, MPPDurationUnits.Hours);
        }

        /// <summary>
        ///    This method accepts as inputs the start date and the number of
        ///    working hours which to add to the start date to give a finish
        ///    date.
        /// </summary>
        /// <param name="_start">Start Date</param>
        /// <param name="_duration">Duration value</param>
        /// <returns>the finish date</returns>
        public DateTime GetDateNegative(DateTime _start, int _duration) {
            // Only zero or negative durations move the date; a positive one returns _start
            // unchanged. The walk goes backwards in whole minutes: the first pass uses the minutes
            // already worked on the start day, later passes take whole working days and step over
            // non-working ones.
            if (_duration > 0) return _start;
            int _work_to_do = -_duration;
            MPXCalendarHours _hours;
            DateTime _result = _start;
            DateTime date = _start;
            DateTime _tmp;
            int _difference, _interval;
            bool first = true;
            while (_work_to_do > 0) {
                if (_start == _result && first == true) {
                    first = false;
                    // Minutes worked on the start day before the start time; if they cover the
                    // request, the result lies on that day.
                    _difference = this.GetMinutesTillDayBegins(_start);
                    _hours = this.getCalHours(_start);
                    if (_difference >= _work_to_do) {
                        // The interval holding the start is found first and the minutes since its
                        // start are used; the branches then take the day's other intervals as
                        // listed below, and an exception is thrown when they cannot hold what is
                        // left.
                        if (_hours.IntervalContains(_start, IntervalType.Interval_2)) {
                            if (_hours.ToTime2 != DateTime.MinValue) {
                                // _tmp is the time of day placed on 1 January of year 1, so its
                                // Ticks compare directly with the stored bounds.
                                _tmp = new DateTime(_start.Ticks - new DateTime(_start.Year, _start.Month, _start.Day).Ticks);
                                _interval = (int)((_tmp.Ticks - _hours.FromTime2.Ticks) / 600000000.0);
                                if (_interval >= _work_to_do) {
                                    _result = _start.AddMinutes(-_work_to_do);
                                    _work_to_do = 0;
                                } else {
                                    _work_to_do -= _interval;
                                    if (_hours.FromTime1 != DateTime.MinValue) {
                                        _interval = (int)(_hours.Interval1 * 60.0);
                                        if (_interval >= _work_to_do) {
                                            _result = new DateTime(date.Year, date.Month, date.Day, _hours.ToTime1.Hour, _hours.ToTime1.Minute, 0);
                                            _result = _result.AddMinutes(-_work_to_do);
                                            _work_to_do = 0;
                                        } else {
                                            _work_to_do -= _interval;
                                            if (_hours.FromTime3 != DateTime.MinValue) {
                                                _interval = (int)(_hours.Interval3 * 60.0);
                                                if (_interval >= _work_to_do) {
                                                    _result = new DateTime(date.Year, date.Month, date.Day, _hours.FromTime3.Hour, _hours.FromTime3.Minute, 0);
                                                    _result = _result.AddMinutes(-_work_to_do);
                                                    _work_to_do = 0;
                                                } else {
                                                    throw new Exception("GetDate - Total interval mismatched the current value.");
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        } else if (_hours.IntervalContains(_start, IntervalType.Interval_1)) {
                            if (_hours.FromTime1 != DateTime.MinValue) {
                                _tmp = new DateTime(_start.Ticks - new DateTime(_start.Year, _start.Month, _start.Day).Ticks);
                                _interval = (int)((_tmp.Ticks - _hours.FromTime1.Ticks) / 600000000.0);
                                if (_interval >= _work_to_do) {
                                    _result = _start.AddMinutes(-_work_to_do);
                                    _work_to_do = 0;
                                } else {
                                    _work_to_do -= _interval;
                                    if (_hours.FromTime3 != DateTime.MinValue) {
                                        _interval = (int)(_hours.Interval3 * 60.0);
                                        if (_interval >= _work_to_do) {
                                            _result = new DateTime(date.Year, date.Month, date.Day, _hours.FromTime3.Hour, 0, 0);
                                            _result = _result.AddMinutes(-_work_to_do);
                                            _work_to_do = 0;
                                        } else {
                                            throw new Exception("GetDate - Total interval mismatched the current value.");
                                        }
                                    }
                                }
                            }
                        } else if (_hours.IntervalContains(_start, IntervalType.Interval_3)) {
                            if (_hours.FromTime3 != DateTime.MinValue) {
                                _tmp = new DateTime(_start.Ticks - new DateTime(_start.Year, _start.Month, _start.Day).Ticks);
                                _interval = (int)((_tmp.Ticks - _hours.FromTime3.Ticks) / 600000000.0);
                                if (_interval >= _work_to_do) {
                                    _result = _start.AddMinutes(-_work_to_do);
                                    _work_to_do = 0;
                                } else {
                                    _work_to_do -= _interval;
                                    if (_hours.FromTime2 != DateTime.MinValue) {
                                        _interval = (int)(_hours.Interval2 * 60.0);
                                        if (_interval >= _work_to_do) {
                                            _result = new DateTime(date.Year, date.Month, date.Day, _hours.ToTime2.Hour, _hours.ToTime2.Minute, 0);
                                            _result = _result.AddMinutes(-_work_to_do);
                                            _work_to_do = 0;
                                        } else {
                                            _work_to_do -= _interval;
                                            _interval = (int)(_hours.Interval1 * 60.0);
                                            if (_interval >= _work_to_do) {
                                                _result = new DateTime(date.Year, date.Month, date.Day, _hours.ToTime1.Hour, _hours.ToTime1.Minute, 0);
                                                _result = _result.AddMinutes(-_work_to_do);
                                                _work_to_do = 0;
                                            } else {
                                                throw new Exception("GetDate - Total interval mismatched the current value.");
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    } else { // continue to next day
                        // The start day cannot cover the request: its worked minutes are used, and
                        // the result is parked on the previous day while the loop continues there
                        // through the later branch.
                        _work_to_do -= _difference;
                        date = date.AddDays(-1);
                        _result = new DateTime(date.Year, date.Month, date.Day, _hours.ToTime2.Hour, 0, 0);
                    }
                } else {
                    // Every later day is taken whole: its IntervalTotal in minutes is compared
                    // with what is left, and when it suffices the result is counted back from the
                    // end of the second interval, then the first and the third. Days without
                    // working hours only move the date back.
                    if (isWorkingDate(date) == true) {
                        _hours = this.getCalHours(date);
                        if (_hours != null && _hours.IntervalTotal > 0.0) {
                            DateTime lastHour = _hours.GetMaxValue();
                            _result = new DateTime(date.Year, date.Month, date.Day, lastHour.Hour, 0, 0);
                            _difference = (int)(_hours.IntervalTotal * 60.0);
                            if (_difference >= _work_to_do) {
                                if (_hours.FromTime2 != DateTime.MinValue) {
                                    _interval = (int)(_hours.Interval2 * 60.0);
                                    if (_interval >= _work_to_do) {
                                        _result = new DateTime(date.Year, date.Month, date.Day, _hours.ToTime2.Hour, _hours.ToTime2.Minute, 0);
                                        _result = _result.AddMinutes(-_work_to_do);
                                        _work_to_do = 0;
                                    } else {
                                        _work_to_do -= _interval;
                                        if (_hours.FromTime1 != DateTime.MinValue) {
                                            _interval = (int)(_hours.Interval1 * 60.0);
                                            if (_interval >= _work_to_do) {
                                                _result = new DateTime(date.Year, date.Month, date.Day, _hours.ToTime1.Hour, _hours.ToTime1.Minute, 0);
                                                _result = _result.AddMinutes(-_work_to_do);
                                                _work_to_do = 0;
                                            } else {
                                                _work_to_do -= _interval;
                                                if (_hours.ToTime3 != DateTime.MinValue) {
                                                    _interval = (int)(_hours.Interval3 * 60.0);
                                                    if (_interval >= _work_to_do) {
                                                        _result = new DateTime(date.Year, date.Month, date.Day, _hours.FromTime3.Hour, _hours.FromTime3.Minute, 0);
                                                        _result = _result.AddMinutes(-_work_to_do);
                                                        _work_to_do = 0;
                                                    } else {
                                                        throw new Exception("GetDate - Total interval mismatched the current value.");
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            } else { // continue to next day
                                _work_to_do -= _difference;
                                date = date.AddDays(-1);
                                _result = new DateTime(date.Year, date.Month, date.Day, _hours.ToTime2.Hour, 0, 0);
                            }
                        }
                    } else {
                        date = date.AddDays(-1);
                    }
                }
            }
            return _result;
        }

        /// <summary>
        /// Biz logic of date+getTimeSpan is not equal addTicks
        /// </summary>
        public DateTime GetDateTimeNegative(DateTime _start, int _duration) {
            // Same backward walk as GetDateNegative, but the start day's minutes come from
            // getMinutesWorkedToday, and when the result falls on an earlier day it is found by
            // counting forward with GetDate from a point on that day instead of back from its end.
            if (_duration > 0) return _start;
            int _work_to_do = -_duration;
            MPXCalendarHours _hours;
            DateTime _result = _start;
            DateTime date = _start;
            DateTime _tmp;
            int _interval, _workTillNow;
            bool first = true;
            while (_work_to_do > 0) {
                if (_start == _result && first == true) {
                    first = false;
                    _workTillNow = (int)this.getMinutesWorkedToday(_start);
                    _hours = this.getCalHours(_start);
                    if (_workTillNow >= _work_to_do) {
                        if (_hours.IntervalContains(_start, IntervalType.Interval_2)) {
                            if (_hours.ToTime2 != DateTime.MinValue) {
                                _tmp = new DateTime(_start.Ticks - new DateTime(_start.Year, _start.Month, _start.Day).Ticks);
                                _interval = (int)((_tmp.Ticks - _hours.FromTime2.Ticks) / 600000000.0);
                                if (_interval >= _work_to_do) {
                                    _result = _start.AddMinutes(-_work_to_do);
                                    _work_to_do = 0;
                                } else {
                                    _work_to_do -= _interval;
                                    if (_hours.FromTime1 != DateTime.MinValue) {
                                        _interval = (int)(_hours.Interval1 * 60.0);
                                        if (_interval >= _work_to_do) {
                                            _result = new DateTime(date.Year, date.Month, date.Day, _hours.ToTime1.Hour, _hours.ToTime1.Minute, 0);
                                            _result = _result.AddMinutes(-_work_to_do);
                                            _work_to_do = 0;
                                        } else {
                                            _work_to_do -= _interval;
                                            if (_hours.FromTime3 != DateTime.MinValue) {
                                                _interval = (int)(_hours.Interval3 * 60.0);
                                                if (_interval >= _work_to_do) {
                                                    _result = new DateTime(date.Year, date.Month, date.Day, _hours.FromTime3.Hour, _hours.FromTime3.Minute, 0);
                                                    _result = _result.AddMinutes(-_work_to_do);
                                                    _work_to_do = 0;
                                                } else {
                                                    throw new Exception("GetDate - Total interval mismatched the current value.");
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        } else if (_hours.IntervalContains(_start, IntervalType.Interval_1)) {
                            if (_hours.FromTime1 != DateTime.MinValue) {
                                _tmp = new DateTime(_start.Ticks - new DateTime(_start.Year, _start.Month, _start.Day).Ticks);
                                _interval = (int)((_tmp.Ticks - _hours.FromTime1.Ticks) / 600000000.0);
                                if (_interval >= _work_to_do) {
                                    _result = _start.AddMinutes(-_work_to_do);
                                    _work_to_do = 0;
                                } else {
                                    _work_to_do -= _interval;
                                    if (_hours.FromTime3 != DateTime.MinValue) {
                                        _interval = (int)(_hours.Interval3 * 60.0);
                                        if (_interval >= _work_to_do) {
                                            _result = new DateTime(date.Year, date.Month, date.Day, _hours.FromTime3.Hour, 0, 0);
                                            _result = _result.AddMinutes(-_work_to_do);
                                            _work_to_do = 0;
                                        } else {
                                            throw new Exception("GetDate - Total interval mismatched the current value.");
                                        }
                                    }
                                }
                            }
                        } else if (_hours.IntervalContains(_start, IntervalType.Interval_3)) {
                            if (_hours.FromTime3 != DateTime.MinValue) {
                                _tmp = new DateTime(_start.Ticks - new DateTime(_start.Year, _start.Month, _start.Day).Ticks);
                                _interval = (int)((_tmp.Ticks - _hours.FromTime3.Ticks) / 600000000.0);
                                if (_interval >= _work_to_do) {
                                    _result = _start.AddMinutes(-_work_to_do);
                                    _work_to_do = 0;
                                } else {
                                    _work_to_do -= _interval;
                                    if (_hours.FromTime2 != DateTime.MinValue) {
                                        _interval = (int)(_hours.Interval2 * 60.0);
                                        if (_interval >= _work_to_do) {
                                            _result = new DateTime(date.Year, date.Month, date.Day, _hours.ToTime2.Hour, _hours.ToTime2.Minute, 0);
                                            _result = _result.AddMinutes(-_work_to_do);
                                            _work_to_do = 0;
                                        } else {
                                            _work_to_do -= _interval;
                                            _interval = (int)(_hours.Interval1 * 60.0);
                                            if (_interval >= _work_to_do) {
                                                _result = new DateTime(date.Year, date.Month, date.Day, _hours.ToTime1.Hour, _hours.ToTime1.Minute, 0);
                                                _result = _result.AddMinutes(-_work_to_do);
                                                _work_to_do = 0;
                                            } else {
                                                throw new Exception("GetDate - Total interval mismatched the current value.");
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    } else { // continue to next day
                        _work_to_do -= _workTillNow;
                        date = date.AddDays(-1);
                        // date still carries the start's time of day, so cap2 is the working time
                        // from that time to the end of the previous day. If it covers the rest,
                        // GetDate moves forward cap2 minus the rest. Example on 8–12, 13–17:
                        // Tuesday 10:00 needing 180 minutes uses 120 on Tuesday; Monday 10:00 has
                        // cap2 360, and GetDate adds 300, giving Monday 16:00.
                        int cap2 = GetMinutesTillDayEnd(date);
                        // When cap2 is short, nothing is subtracted: the next pass handles the
                        // same day in full through the later branch, which also counts the part
                        // before the start's time of day.
                        if (cap2 < _work_to_do)
                            _result = new DateTime(date.Year, date.Month, date.Day, _hours.ToTime2.Hour, 0, 0);
                        else {
                            date = GetDate(date, cap2 - _work_to_do);
                            _work_to_do = 0;
                            _result = date;
                        }
                    }
                } else {
                    if (isWorkingDate(date) == true) {
                        _hours = this.getCalHours(date);
                        if (_hours != null && _hours.IntervalTotal > 0.0) {
                            DateTime lastHour = _hours.GetMaxValue();
                            _result = new DateTime(date.Year, date.Month, date.Day, lastHour.Hour, 0, 0);
                            _workTillNow = (int)(_hours.IntervalTotal * 60.0);
                            if (_workTillNow >= _work_to_do) {
                                // Counting forward from FromTime1 by the day's total less the rest
                                // leaves the rest between the result and the end of the day's
                                // working time.
                                _result = GetDate(new DateTime(date.Year, date.Month, date.Day, _hours.FromTime1.Hour, _hours.FromTime1.Minute, 0), _workTillNow - _work_to_do);
                                _work_to_do = 0;
                            } else { // continue to next day
                                _work_to_do -= _workTillNow;
                                date = date.AddDays(-1);
                                _result = new DateTime(date.Year, date.Month, date.Day, _hours.ToTime2.Hour, 0, 0);
                            }
                        }
                    } else {
                        date = date.AddDays(-1);
                    }
                }
            }
            return _result;
        }

        /// <summary>
        ///    This method accepts as inputs the start date and the number of
        ///    working hours which to add to the start date to give a finish
        ///    date.
        /// </summary>
        /// <param name="_start">Start Date</param>
        /// <param name="_duration">Duration value</param>
        /// <returns>the finish date</returns>
        public DateTime GetDate(DateTime _start, int _duration) {
            // Moves forward _duration working minutes; zero returns _start. The first three
            // branches apply only to a calendar with no exceptions or work weeks of its own whose
            // Name is one of three fixed names, and compute the date by arithmetic on an
            // 8:00–12:00, 13:00–17:00 day of 480 minutes without reading the stored hours; every
            // other calendar takes the day-by-day walk at the end.
            if (_duration == 0) return _start;
            int _work_to_do = _duration;
            MPXCalendarHours _hours;
            DateTime _result = _start;
            DateTime date = _start;
            DateTime _tmp;
            int _difference, _interval;
            bool first = true;
            // The named calendars' plain weeks are worked out directly; exceptions and work weeks
            // take the calendar walk below.
            if (!HasExceptions() && !HasWorkWeeks() && this.Name == DEFAULT_BASE_CALENDAR_NAME) {
                // Path for a Monday-to-Friday week. A 12:xx start is moved to 13:00; cap is then
                // the minutes worked today before the start: minutes since 8:00, less the lunch
                // hour from 13:00. At 17:00 (cap 480) the start moves 15 hours to 8:00 next day,
                // past the weekend on a Friday. A partly worked day is folded into the duration
                // instead, so Monday 10:00 plus 480 becomes Monday 8:00 plus 600.
                if (_start.Hour == 12) _start = new DateTime(_start.Year, _start.Month, _start.Day, 13, 0, 0);
                int cap = _start.Minute + ((_start.Hour - 8) * 60);
                if (_start.Hour >= 13) cap -= 60;
                if (cap == 480) {
                    _start = _start.AddHours(15);
                    if (_start.DayOfWeek == DayOfWeek.Saturday) _start = _start.AddDays(2);
                    cap = 0;
                } else if (cap > 0) {
                    _duration += cap;
                    _start = new DateTime(_start.Year, _start.Month, _start.Day, 8, 0, 0);
                }
                // days is the number of whole 480-minute days and count the days left before
                // Saturday, 5 from Monday. If the days fit before the weekend they are added
                // directly; otherwise the start jumps count + 2 days to the next Monday and the
                // rest goes as 7 days per 5 working days plus the remainder. Monday 8:00 plus 600
                // gives 1 day and 120 minutes, so Tuesday 10:00.
                int days = _duration / 480;
                int count = 6 - (int)_start.DayOfWeek;
                if (count > days) _result = _start.AddDays(days); else {
                    _result = _start.AddDays(count + 2);
                    days -= count;
                    _result = _result.AddDays((7 * (days / 5)) + (days % 5));
                }
                // The leftover minutes are added to 8:00, and a result past noon gets the lunch
                // hour added: 8:00 plus 300 is 13:00, returned as 14:00. A result of exactly 12:00
                // stays, so a full morning ends at noon.
                _duration = _duration % 480;
                _result = _result.AddMinutes(_duration);
                if (_result.Hour > 12) _result = _result.AddHours(1);
                if (_result.Hour == 12 && _result.Minute > 0) _result = _result.AddHours(1);
                // A remainder of 0 lands on 8:00 of the day after the last full day; 15 hours back
                // gives 17:00 of that last day, and a Sunday reached this way moves back to
                // Friday. Monday 8:00 plus 480 gives Monday 17:00.
                if (_duration == 0) {
                    _result = _result.AddHours(-15);
                    if (_result.DayOfWeek == DayOfWeek.Sunday) _result = _result.AddDays(-2);
                }
                return _result;
            } else if (!HasExceptions() && !HasWorkWeeks() && this.Name == "Work Saturdays") {
                // Same arithmetic for a Monday-to-Saturday week: count is the days left before
                // Sunday, the weekend jump is one day, whole weeks are 7 days per 6 working days,
                // and the Sunday corrections move by one day.
                if (_start.Hour == 12) _start = new DateTime(_start.Year, _start.Month, _start.Day, 13, 0, 0);
                int cap = _start.Minute + ((_start.Hour - 8) * 60);
                if (_start.Hour >= 13) cap -= 60;
                if (cap == 480) {
                    _start = _start.AddHours(15);
                    if (_start.DayOfWeek == DayOfWeek.Sunday) _start = _start.AddDays(1);
                    cap = 0;
                } else if (cap > 0) {
                    _duration += cap;
                    _start = new DateTime(_start.Year, _start.Month, _start.Day, 8, 0, 0);
                }
                int days = _duration / 480;
                int count = (int)(7 - Math.Abs(0 - (int)_start.DayOfWeek));
                if (count > days) _result = _start.AddDays(days); else {
                    _result = _start.AddDays(count + 1);
                    days -= count;
                    _result = _result.AddDays((7 * (days / 6)) + (days % 6));
                }
                _duration = _duration % 480;
                _result = _result.AddMinutes(_duration);
                if (_result.Hour > 12) _result = _result.AddHours(1);
                if (_result.Hour == 12 && _result.Minute > 0) _result = _result.AddHours(1);
                if (_duration == 0) {
                    _result = _result.AddHours(-15);
                    if (_result.DayOfWeek == DayOfWeek.Sunday) _result = _result.AddDays(-1);
                }
                return _result;
            } else if (!HasExceptions() && !HasWorkWeeks() && this.Name == "Work Sat and Sundays") {
                // Same arithmetic for a seven-day week: there is no weekend to skip, so whole days
                // are added directly.
                if (_start.Hour == 12) _start = new DateTime(_start.Year, _start.Month, _start.Day, 13, 0, 0);
                int cap = _start.Minute + ((_start.Hour - 8) * 60);
                if (_start.Hour >= 13) cap -= 60;
                if (cap == 480) {
                    _start = _start.AddHours(15);
                    cap = 0;
                } else if (cap > 0) {
                    _duration += cap;
                    _start = new DateTime(_start.Year, _start.Month, _start.Day, 8, 0, 0);
                }
                int days = _duration / 480;
                _result = _start.AddDays(days);
                _duration = _duration % 480;
                _result = _result.AddMinutes(_duration);
                if (_result.Hour > 12) _result = _result.AddHours(1);
                if (_result.Hour == 12 && _result.Minute > 0) _result = _result.AddHours(1);
                if (_duration == 0) {
                    _result = _result.AddHours(-15);
                }
                return _result;
            } else { //WorkEverything
                // General walk, one calendar day per pass up to MPPFile.MaxAllowedDate. date keeps
                // the start's time of day, but results are built from its date part. The first
                // pass uses the minutes left on the start day from GetMinutesTillDayEnd; later
                // passes fill each working day's intervals in the order 1, 2, 3 from their starts.
                for (; _work_to_do > 0 && date <= MPPFile.MaxAllowedDate; date = date.AddDays(1)) {
                    if (_start == _result && first == true) {
                        first = false;
                        _difference = this.GetMinutesTillDayEnd(_start);
                        _hours = this.getCalHours(_start);
                        if (_difference >= _work_to_do) {
                            // The start's own interval supplies the minutes up to its end, then
                            // the following intervals of the day in full; an exception is thrown
                            // when they cannot hold the rest. On 8–12, 13–17, 10:00 plus 180 uses
                            // 120 up to 12:00 and lands at 14:00.
                            if (_hours.IntervalContains(_start, IntervalType.Interval_1)) {
                                if (_hours.ToTime1 != DateTime.MinValue) {
                                    _tmp = new DateTime(_start.Ticks - new DateTime(_start.Year, _start.Month, _start.Day).Ticks);
                                    _interval = (int)((_hours.ToTime1.Ticks - _tmp.Ticks) / 600000000.0);
                                    if (_interval >= _work_to_do) {
                                        _result = _start.AddMinutes(_work_to_do);
                                        _work_to_do = 0;
                                    } else {
                                        _work_to_do -= _interval;
                                        if (_hours.ToTime2 != DateTime.MinValue) {
                                            _interval = (int)(_hours.Interval2 * 60.0);
                                            if (_interval >= _work_to_do) {
                                                _result = new DateTime(date.Year, date.Month, date.Day, _hours.FromTime2.Hour, _hours.FromTime2.Minute, 0);
                                                _result = _result.AddMinutes(_work_to_do);
                                                _work_to_do = 0;
                                            } else {
                                                _work_to_do -= _interval;
                                                if (_hours.ToTime3 != DateTime.MinValue) {
                                                    _interval = (int)(_hours.Interval3 * 60.0);
                                                    if (_interval >= _work_to_do) {
                                                        _result = new DateTime(date.Year, date.Month, date.Day, _hours.FromTime3.Hour, _hours.FromTime3.Minute, 0);
                                                        _result = _result.AddMinutes(_work_to_do);
                                                        _work_to_do = 0;
                                                    } else {
                                                        throw new Exception("GetDate - Total interval mismatched the current value.");
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            } else if (_hours.IntervalContains(_start, IntervalType.Interval_2)) {
                                if (_hours.ToTime2 != DateTime.MinValue) {
                                    _tmp = new DateTime(_start.Ticks - new DateTime(_start.Year, _start.Month, _start.Day).Ticks);
                                    _interval = (int)((_hours.ToTime2.Ticks - _tmp.Ticks) / 600000000.0);
                                    if (_interval >= _work_to_do) {
                                        _result = _start.AddMinutes(_work_to_do);
                                        _work_to_do = 0;
                                    } else {
                                        _work_to_do -= _interval;
                                        if (_hours.ToTime3 != DateTime.MinValue) {
                                            _interval = (int)(_hours.Interval3 * 60.0);
                                            if (_interval >= _work_to_do) {
                                                _result = new DateTime(date.Year, date.Month, date.Day, _hours.FromTime3.Hour, _hours.FromTime3.Minute, 0);
                                                _result = _result.AddMinutes(_work_to_do);
                                                _work_to_do = 0;
                                            } else {
                                                throw new Exception("GetDate - Total interval mismatched the current value.");
                                            }
                                        }
                                    }
                                }
                            } else if (_hours.IntervalContains(_start, IntervalType.Interval_3)) {
                                if (_hours.ToTime3 != DateTime.MinValue) {
                                    _tmp = new DateTime(_start.Ticks - new DateTime(_start.Year, _start.Month, _start.Day).Ticks);
                                    _interval = (int)((_hours.ToTime3.Ticks - _tmp.Ticks) / 600000000.0);
                                    if (_interval >= _work_to_do) {
                                        _result = _start.AddMinutes(_work_to_do);
                                        _work_to_do = 0;
                                    }
                                }
                            }
                        } else { // continue to next day
                            // The start day cannot hold the work: its remaining minutes are
                            // subtracted and the result is parked at the day's last working time
                            // before the loop moves to the next date.
                            _work_to_do -= _difference;
                            DateTime lastHour = _hours.GetMaxValue();
                            _result = new DateTime(date.Year, date.Month, date.Day, lastHour.Hour, lastHour.Minute, lastHour.Second);
                        }
                    } else {
                        if (isWorkingDate(date) == true) {
                            _hours = this.getCalHours(date);
                            if (_hours != null && _hours.IntervalTotal > 0.0) {
                                // Each later working day starts from its first working time; days
                                // that are not working or have no hours are passed over by the
                                // loop increment alone.
                                DateTime firstHour = _hours.GetMinValue();
                                _result = new DateTime(date.Year, date.Month, date.Day, firstHour.Hour, firstHour.Minute, 0);
                                _difference = (int)(_hours.IntervalTotal * 60.0);
                                if (_difference >= _work_to_do) {
                                    if (_hours.ToTime1 != DateTime.MinValue) {
                                        _interval = (int)(_hours.Interval1 * 60.0);
                                        if (_interval >= _work_to_do) {
                                            _result = new DateTime(date.Year, date.Month, date.Day, _hours.FromTime1.Hour, _hours.FromTime1.Minute, 0);
                                            _result = _result.AddMinutes(_work_to_do);
                                            _work_to_do = 0;
                                        } else {
                                            _work_to_do -= _interval;
                                            if (_hours.ToTime2 != DateTime.MinValue) {
                                                _interval = (int)(_hours.Interval2 * 60.0);
                                                if (_interval >= _work_to_do) {
                                                    _result = new DateTime(date.Year, date.Month, date.Day, _hours.FromTime2.Hour, _hours.FromTime2.Minute, 0);
                                                    _result = _result.AddMinutes(_work_to_do);
                                                    _work_to_do = 0;
                                                } else {
                                                    _work_to_do -= _interval;
                                                    if (_hours.ToTime3 != DateTime.MinValue) {
                                                        _interval = (int)(_hours.Interval3 * 60.0);
                                                        if (_interval >= _work_to_do) {
                                                            _result = new DateTime(date.Year, date.Month, date.Day, _hours.FromTime3.Hour, _hours.FromTime3.Minute, 0);
                                                            _result = _result.AddMinutes(_work_to_do);
                                                            _work_to_do = 0;
                                                        } else {
                                                            throw new Exception("GetDate - Total interval mismatched the current value.");
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                } else { // continue to next day
                                    // The whole day is used; the result is parked at its last
                                    // working time before the next date.
                                    _work_to_do -= _difference;
                                    DateTime lastHour = _hours.GetMaxValue();
                                    _result = new DateTime(date.Year, date.Month, date.Day, lastHour.Hour, lastHour.Minute, lastHour.Second);
                                }
                            }
                        }
                    }
                }
                return _result;
            }
        }

        /// <summary>
        /// Needed after editing Days, Hours, Exceptions or WorkWeeks directly, since only the
        /// calendar's own methods clear the cache.
        /// </summary>
        public void ClearCalendarHoursCache() {
            m_CalendarHoursCache.ClearCache();
        }


        /// <summary>
        /// Gets the appropriate calendar hours for the date being examined.
        /// </summary>
        /// <param name="date">date to examine</param>
        /// <returns>MPXCalendarHours instance</returns>
        /// 
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public MPXCalendarHours getCalHours(DateTime date) {
            // The cache is consulted with the full ticks of date, time included. On a miss the
            // date part is resolved: exceptions first, then work weeks, then the weekday hours,
            // which a derived calendar without work weeks takes from its base. A date nothing
            // covers gets a new MPXCalendarHours with its default contents, and that result is
            // cached as well.
            Int64 ts = date.Ticks;

            MPXCalendarHours result = m_CalendarHoursCache.GetCachedCalendarHours(ts);
            if (result != null) {
                return result;
            }
            DateTime d = date.Date;
            //Look at the Exceptions and process the calendars
            result = getExceptionCalHours(d);

            if (result == null) {
                //First look at the workweeks and process the ones that may fall 
                //within the date's range.
                result = getWorkWeekCalHours(d);
            }

            if (result == null) {
                result = getHours(d);
            }

            //if we couldn't find any calendar hours create a default one.
            if (result == null) {
                result = new MPXCalendarHours(ParentFile, this);
            }

            m_CalendarHoursCache.CacheCalendarHoursForDay(ts, result);

            return result;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public MPXCalendarHours GetCalHours(long dayTicks) {
            MPXCalendarHours result = m_CalendarHoursCache.GetCachedCalendarHours(dayTicks);
            if (result != null) {
                return result;
            }
            DateTime d = new DateTime(dayTicks - dayTicks % TimeSpan.TicksPerDay);

            //Look at the Exceptions and process the calendars
            result = getExceptionCalHours(d);

            if (result == null) {
                //First look at the workweeks and process the ones that may fall 
                //within the date's range.
                result = getWorkWeekCalHours(d);
            }

            if (result == null) {
                result = getHours(d);
            }

            //if we couldn't find any calendar hours create a default one.
            if (result == null) {
                result = new MPXCalendarHours(ParentFile, this);
            }

            m_CalendarHoursCache.CacheCalendarHoursForDay(dayTicks, result);
            return result;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int GetDayOfWeekFromTicks(long ticks) {
            return (int)((ticks / TimeSpan.TicksPerDay + 1) % 7);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private MPXCalendarHours getHours(DateTime date) {
            if (WorkWeeks.Count == 0 && BaseCalendar != null) {
                return BaseCalendar.getHours(date);
            }
            int day = GetDayOfWeekFromTicks(date.Ticks);
            return m_hours[day];            
        }

        /// <summary>
        /// Locates the MPXCalendarHours instance that applies directly to the date being examined.
        /// It is possible for an exception to have a Working state meaning that we should use the
        /// next lower state (WorkWeek or DEFAULT) for the correct hours. If the date isn't contained
        /// in an exception or isn't contained in a non-working exception null will be returned.
        /// </summary>
        /// <param name="date">date to find hours for</param>
        /// <returns>MPXCalendarHours </returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public MPXCalendarHours getExceptionCalHours(DateTime date) {
            // Of all exceptions containing the date, the one with the smallest Units value wins,
            // the earliest in the list among equal values; the exception itself is returned as the
            // day's hours. With none, a derived calendar asks its base, read from the field rather
            // than the property.
            MPXCalendarException exception = null;
            int size = m_exceptions.Count;

            for (int loop = 0; loop < size; loop++) {

                MPXCalendarException ex = (MPXCalendarException)m_exceptions[loop];
                if (ex.contains(date) == false) {
                    continue;
                }

                if (exception == null) {
                    exception = ex;
                    continue;
                }

                if ((int)ex.Units < (int)exception.Units) {
                    exception = ex;
                }
            }
            if (exception == null) {
                //for task and resource calendars if we can't find an exception that works then try base calendar
                if (m_IsBaseCalendar == false && m_BaseCalendar != null) {
                    return m_BaseCalendar.getExceptionCalHours(date);
                }
            }
            return exception;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public MPXCalendarHours getWorkWeekCalHours(DateTime date) {

            // The first work week in list order that contains the date supplies the hours through
            // its own getHours. When none does, a derived calendar asks its already resolved base;
            // null is returned when nothing applies, and getCalHours then tries the weekday hours.
            int size = m_weeks.Count;

            for (int loop = 0; loop < size; loop++) {

                MPXCalendarWorkWeek workWeek = (MPXCalendarWorkWeek)m_weeks[loop];
                if (workWeek.contains(date) == false) {
                    continue;
                }

                //this works because we're either dealing with resource calendars,
                //not base calendars, or base calendars that don't use the workweeks
                //at all when retrieving hours. This should never put us into a catch-22 situation.
                return workWeek.getHours(date);
            }
            //for task and resource calendars if we can't find an exception that works then try base calendar
            if (m_IsBaseCalendar == false && m_BaseCalendar != null) {
                return m_BaseCalendar.getWorkWeekCalHours(date);
            }

            return null;
        }

        public override string ToString() {
            return m_Name;
        }

        /// <summary>
        /// day is 1-based. The new object replaces any existing one for that day, including one
        /// shared with the base calendar, and is returned for the caller to fill with SetInterval
        /// or SetDefaultIntervals.
        /// </summary>
        public MPXCalendarHours addCalendarHours(int day) {
            MPXCalendarHours hours = new MPXCalendarHours(ParentFile, this) { Day = day };

            day -= 1;
            if (day < 0 || day > m_hours.Length) {
                throw new MPXException(m_ParentFile.Lang.ValueForKeyNewLine("kException_Maximum"));
            }
            //override if it exists already.
            m_hours[day] = hours;

            m_CalendarHoursCache.ClearCache();
            return hours;
        }

        public void addDefaultCalendarHours() {
            try {
                MPXCalendarHours hours;
                DateTime FromTime1, ToTime1, FromTime2, ToTime2;
                // Two intervals per culture, stored as times on 1 January of year 1 so that their
                // Ticks equal a time of day; the default case is 8–12 and 13–17. Monday to Friday
                // get both intervals, Saturday and Sunday a first interval from DateTime.MinValue
                // to itself, which has no length. Only hours are set; the m_days flags stay as
                // they are.
                switch (ParentFile.CultureID) {
                    case CultureIDs.French:
                        FromTime1 = new DateTime(1, 1, 1, 9, 0, 0);
                        ToTime1 = new DateTime(1, 1, 1, 12, 0, 0);
                        FromTime2 = new DateTime(1, 1, 1, 14, 0, 0);
                        ToTime2 = new DateTime(1, 1, 1, 18, 0, 0);
                        break;
                    case CultureIDs.German:
                        FromTime1 = new DateTime(1, 1, 1, 8, 0, 0);
                        ToTime1 = new DateTime(1, 1, 1, 12, 0, 0);
                        FromTime2 = new DateTime(1, 1, 1, 13, 0, 0);
                        ToTime2 = new DateTime(1, 1, 1, 17, 0, 0);
                        break;
                    case CultureIDs.Italian:
                        FromTime1 = new DateTime(1, 1, 1, 9, 0, 0);
                        ToTime1 = new DateTime(1, 1, 1, 13, 0, 0);
                        FromTime2 = new DateTime(1, 1, 1, 14, 0, 0);
                        ToTime2 = new DateTime(1, 1, 1, 18, 0, 0);
                        break;
                    case CultureIDs.Russian:
                        FromTime1 = new DateTime(1, 1, 1, 9, 0, 0);
                        ToTime1 = new DateTime(1, 1, 1, 13, 0, 0);
                        FromTime2 = new DateTime(1, 1, 1, 14, 0, 0);
                        ToTime2 = new DateTime(1, 1, 1, 18, 0, 0);
                        break;
                    case CultureIDs.Spanish:
                        FromTime1 = new DateTime(1, 1, 1, 9, 0, 0);
                        ToTime1 = new DateTime(1, 1, 1, 13, 0, 0);
                        FromTime2 = new DateTime(1, 1, 1, 15, 0, 0);
                        ToTime2 = new DateTime(1, 1, 1, 19, 0, 0);
                        break;
                    default:
                        FromTime1 = new DateTime(1, 1, 1, 8, 0, 0);
                        ToTime1 = new DateTime(1, 1, 1, 12, 0, 0);
                        FromTime2 = new DateTime(1, 1, 1, 13, 0, 0);
                        ToTime2 = new DateTime(1, 1, 1, 17, 0, 0);
                        break;
                }

                //sunday
                hours = addCalendarHours(DayOfWeek_Sunday + 1);
                hours.SetInterval(DateTime.MinValue, DateTime.MinValue, IntervalType.Interval_1);

                //monday
                hours = addCalendarHours(DayOfWeek_Monday + 1);
                hours.SetInterval(FromTime1, ToTime1, IntervalType.Interval_1);
                hours.SetInterval(FromTime2, ToTime2, IntervalType.Interval_2);

                //tuesday
                hours = addCalendarHours(DayOfWeek_Tuesday + 1);
                hours.SetInterval(FromTime1, ToTime1, IntervalType.Interval_1);
                hours.SetInterval(FromTime2, ToTime2, IntervalType.Interval_2);

                //wednesday
                hours = addCalendarHours(DayOfWeek_Wednesday + 1);
                hours.SetInterval(FromTime1, ToTime1, IntervalType.Interval_1);
                hours.SetInterval(FromTime2, ToTime2, IntervalType.Interval_2);

                //thursday
                hours = addCalendarHours(DayOfWeek_Thursday + 1);
                hours.SetInterval(FromTime1, ToTime1, IntervalType.Interval_1);
                hours.SetInterval(FromTime2, ToTime2, IntervalType.Interval_2);

                //friday
                hours = addCalendarHours(DayOfWeek_Friday + 1);
                hours.SetInterval(FromTime1, ToTime1, IntervalType.Interval_1);
                hours.SetInterval(FromTime2, ToTime2, IntervalType.Interval_2);

                //saturday
                hours = addCalendarHours(DayOfWeek_Saturday + 1);
                hours.SetInterval(DateTime.MinValue, DateTime.MinValue, IntervalType.Interval_1);
            } catch (FormatException e) {
                // A FormatException from building the hours is rethrown as MPXException with the
                // localized message and the original as inner exception.
                throw new MPXException(m_ParentFile.Lang.ValueForKeyNewLine("kException_InvalidTime"), e);
            }
        }

        /// <summary>
        /// day is 1-based. Only the flags are read, never exceptions, work weeks or hours; a
        /// DEFAULT flag defers to the base calendar, recursively, and without a base DEFAULT counts
        /// as not working.
        /// </summary>
        public bool isWorkingDay(int day) {
            int working = (int)m_days[day - 1];
            bool isWorkingDays;

            if (working == DEFAULT && BaseCalendar != null) {
                isWorkingDays = BaseCalendar.isWorkingDay(day);
            } else {
                isWorkingDays = (working == WORKING);
            }
            return isWorkingDays;
        }

        public DateTime AddDays(DateTime start, DateTime status, MPPDuration duration, MPPPercent complete) {
            int days = 0;
            // MppValue is in tenths of a minute, as getDate's division by 10 shows, so dividing by
            // 4800 gives 480-minute days; mins therefore holds the completed days, rounded down,
            // and 0 returns start unchanged.
            int mins = (int)(Math.Floor(duration.MppValue / 4800.0 * (double)complete.Percent / 100.0));
            if (mins == 0) return start;
            // A weekend start counts as Monday. toFriday is 0 for Monday, 4 for Tuesday down to 1
            // for Friday; once mins reaches it a 2-day weekend is added, then 2 more for each
            // further 5 days. Wednesday with 4 days done gives toFriday 3, days 4 + 2 = 6 and mins
            // 1 with no further weekend, so the following Tuesday.
            int offset = (start.DayOfWeek == DayOfWeek.Sunday || start.DayOfWeek == DayOfWeek.Saturday) ? (int)DayOfWeek.Monday : (int)start.DayOfWeek;
            int toFriday = (1 - offset + 5) % 5;
            days = mins;
            if (toFriday <= mins) {
                days += 2;
                mins -= toFriday;
            };
            if (mins > 0) days += ((mins - 1) / 5) * 2;
            // Each exception lying wholly after start and before status adds its length in days,
            // less 2 per full 7 days, when it is non-working; a working one adds nothing. A 5-day
            // exception adds 5, a 14-day one adds 10.
            foreach (MPXCalendarException calException in m_exceptions) {
                if ((calException.FromDate > start) && (calException.ToDate < status)) {
                    int cap = calException.ToDate.Subtract(calException.FromDate).Days + 1;
                    if (cap > 1) cap -= (cap / 7) * 2;
                    days += ((calException.IsWorking) ? 0 : cap);
                };
            }
            return start.AddDays(days);
        }

        public MPXCalendarException addCalendarException(int index = -1) {
            return addCalendarException(Record.EMPTY_RECORD, -1);
        }
        /// <summary>
        /// Refuses to grow past MAX_EXCEPTIONS. With an index the exception is inserted and every
        /// Index renumbered from 0 in list order; without one it is appended and keeps whatever
        /// Index it had. The cache is cleared either way, since the new exception can change any
        /// day's hours.
        /// </summary>
        public void InsertCalendarException(MPXCalendarException ex, int index = -1) {
            if (m_exceptions.Count == MAX_EXCEPTIONS) {
                throw new MPXException(ParentFile.Lang.ValueForKeyNewLine("kException_Maximum"));
            }
            if (index != -1) {
                m_exceptions.Insert(index, ex);
                ReindexCalendarExceptions();
            } else {
                m_exceptions.Add(ex);
            }
            
            m_CalendarHoursCache.ClearCache();
        }

        /// <summary>
        /// Builds a new exception owned by this calendar and places it as InsertCalendarException
        /// does: inserting renumbers every Index, appending does not.
        /// </summary>
        internal MPXCalendarException addCalendarException(Record record, int index = -1) {
            if (m_exceptions.Count == MAX_EXCEPTIONS) {
                throw new MPXException(ParentFile.Lang.ValueForKeyNewLine("kException_Maximum"));
            }
            var newException = new MPXCalendarException(ParentFile, this);
            if (index != -1) {
                m_exceptions.Insert(index, newException);
                ReindexCalendarExceptions();
            } else {
                m_exceptions.Add(newException);
            }

            m_CalendarHoursCache.ClearCache();
            return newException;
        }

        public void DeleteCalendarException(MPXCalendarException ex) {
            // Removing an exception that is not in the list still renumbers the list and clears
            // the cache.
            if (m_exceptions.Contains(ex)) m_exceptions.Remove(ex);
            ReindexCalendarExceptions();
            m_CalendarHoursCache.ClearCache();
        }

        /// <summary>
        /// Index follows list position, 0 first.
        /// </summary>
        public void ReindexCalendarExceptions() {
            int newIndex = 0;
            foreach (var item in m_exceptions) item.Index = newIndex++;
        }

        /// <summary>
        /// Placed like the exceptions: inserting renumbers every Index, appending does not. Unlike
        /// exceptions, work weeks have no count limit.
        /// </summary>
        public MPXCalendarWorkWeek addCalendarWorkWeek(int index = -1) {
            MPXCalendarWorkWeek newWeek = new MPXCalendarWorkWeek(ParentFile, this, false);
            if (index != -1) {
                m_weeks.Insert(index, newWeek);
                ReindexCalendarWorkWeeks();
            } else {
                m_weeks.Add(newWeek);
            }
            m_CalendarHoursCache.ClearCache();
            return newWeek;
        }

        /// <summary>
        /// Same placement rules as InsertCalendarException, without the count limit.
        /// </summary>
        public void InsertCalendarWorkWeek(MPXCalendarWorkWeek cww, int index = -1) {
            if (index != -1) {
                m_weeks.Insert(index, cww);
                ReindexCalendarWorkWeeks();
            } else {
                m_weeks.Add(cww);
            }
            m_CalendarHoursCache.ClearCache();
        }
        
        public void ReindexCalendarWorkWeeks() {
            int newIndex = 0;
            foreach (var item in m_weeks) item.Index = newIndex++;
        }

        public void DeleteCalendarWorkWeek(MPXCalendarWorkWeek cww) {
            // Removing a work week that is not in the list still renumbers the list and clears the
            // cache.
            if (m_weeks.Contains(cww)) m_weeks.Remove(cww);
            ReindexCalendarWorkWeeks();
            m_CalendarHoursCache.ClearCache();
        }

        /// <summary>
        /// This method accepts as inputs the start and finish dates and returns the
        /// duration expressed as minutes based on the working hours for the
        /// current calendar.
        /// </summary>
        /// <param name="startDate">start Date value</param>
        /// <param name="endDate">end Date value</param>
        /// <returns>total duration in minutes</returns>
        public MPXDuration getDurationInMinutes(DateTime startDate, DateTime endDate) {
            // Working minutes between two instants: the rest of the start day, every whole day in
            // between and the worked part of the end day. The days in between are read from start
            // plus one day, at the start's time of day, up to the end date at that same time. Any
            // exception gives 0. Monday 10:00 to Wednesday 15:00 on 8–12, 13–17 gives 360 + 480 +
            // 360 = 1200.
            try {
                DateTime nextMorning = startDate.AddDays(1);
                DateTime finishMidnight = new DateTime(endDate.Year, endDate.Month, endDate.Day, nextMorning.Hour, nextMorning.Minute, nextMorning.Second);
                double time = 0;
                if (isWorkingDate(startDate) == true) {
                    time += GetMinutesTillDayEnd(startDate);
                }

                long loop = nextMorning.Ticks;
                long finishTicks = finishMidnight.Ticks;
                while (loop < finishTicks) {
                    time += GetWorkingMinutes(new DateTime(loop));
                    loop += TimeSpan.TicksPerDay;
                }
                if (isWorkingDate(endDate) == true) {
                    // On a single day the loop makes no pass, so the span is the minutes left at
                    // the start less those left at the end: 10:00 to 15:00 gives 360 − 120 = 240.
                    if (startDate.Date == endDate.Date) {
                        time -= GetMinutesTillDayEnd(endDate);
                    } else {
                        time += getMinutesWorkedToday(endDate);
                    }
                }
                return new MPXDuration(time, MPPDurationUnits.Minutes);
            } catch (Exception) { }
            return new MPXDuration(0, MPPDurationUnits.Minutes);
        }

        /// <summary>
        /// The slot comes from the Day of the newly created hours object, and that object replaces
        /// whatever was stored for its day.
        /// </summary>
        internal MPXCalendarHours addCalendarHours(Record record) {
            MPXCalendarHours hours = new MPXCalendarHours(ParentFile, this);

            int day = hours.Day - 1;
            if (day < 0 || day > m_hours.Length) {
                throw new MPXException(m_ParentFile.Lang.ValueForKeyNewLine("kException_Maximum"));
            }

            //override if it exists already.
            m_hours[day] = hours;

            m_CalendarHoursCache.ClearCache();
            return hours;
        }

        /// <summary>
        /// day is 1-based. Returns this calendar's own stored entry, which can be null or shared
        /// with the base, without the exception, work-week or base lookups of getCalHours.
        /// </summary>
        public MPXCalendarHours getCalendarHours(int day) {
            MPXCalendarHours hours = m_hours[day - 1];
            return (hours);
        }

        /// <summary>
        /// Raw flag of a 1-based day, DEFAULT included; isWorkingDay resolves DEFAULT through the
        /// base.
        /// </summary>
        public int GetWorkingDay(int day) {
            return m_days[day - 1];
        }

        /// <summary>
        /// number 0, 1 and 2 select the first, second and third interval; any other number gives 0,
        /// and an interval with both bounds at DateTime.MinValue gives 0 as well.
        /// </summary>
        public double getTotalTicks(MPXCalendarHours calHours, int number) {
            double total = 0;

            switch (number) {
                case 0:
                    total = calHours.ToTime1.Subtract(calHours.FromTime1).Ticks;
                    break;

                case 1:
                    total = calHours.ToTime2.Subtract(calHours.FromTime2).Ticks;
                    break;

                case 2:
                    total = calHours.ToTime3.Subtract(calHours.FromTime3).Ticks;
                    break;
            }
            return total;
        }

        /// <summary>
        /// Returns the number of minutes occurring during a single day from the d1 and d2.
        /// </summary>
        /// <param name="d1">DateTime to examine</param>
        /// <param name="d2">DateTime to examine</param>
        /// <returns>minutes</returns>
        public double minutesInterval(DateTime d1, DateTime d2) {
            // Only times of day are compared, so the dates of d1 and d2 play no part; 8:00 to
            // 10:30 gives 150, and a d2 at or before d1 gives 0.
            if (d2.TimeOfDay <= d1.TimeOfDay) return 0;

            TimeSpan ts = d2.TimeOfDay;
            ts = ts.Subtract(d1.TimeOfDay);

            return ts.TotalMinutes;
        }

        /// <summary>
        /// This utility function calculates the number of working minutes from the begining of a date until the time
        /// supplied. If the time falls in a non-work time 0 is returned.
        /// </summary>
        /// <param name="today"></param>
        /// <returns></returns>
        public double getMinutesWorkedToday(DateTime today) {

            // Walks the day's three intervals in order, adding each whole interval the time is not
            // in; when the time falls inside one, both bounds included, the elapsed part of that
            // interval is added and the sum returned. With 8–12 and 13–17, 14:30 gives 240 + 90 =
            // 330 and 12:00 gives 240.
            double time = 0;
            MPXCalendarHours hours = getCalHours(today);

            DateTime from = hours.FromTime1;
            DateTime to = hours.ToTime1;

            if (from.TimeOfDay <= today.TimeOfDay && today.TimeOfDay <= to.TimeOfDay) {
                return time + minutesInterval(from, today);
            }

            time += minutesInterval(from, to);
            from = hours.FromTime2;
            to = hours.ToTime2;

            if (from.TimeOfDay <= today.TimeOfDay && today.TimeOfDay <= to.TimeOfDay) {
                return time + minutesInterval(from, today);
            }

            time += minutesInterval(from, to);
            from = hours.FromTime3;
            to = hours.ToTime3;

            if (from.TimeOfDay <= today.TimeOfDay && today.TimeOfDay <= to.TimeOfDay) {
                return time + minutesInterval(from, today);
            }

            time += minutesInterval(from, to);
            return time;
        }

        public double GetWorkingMinutes(DateTime day) {
            double result;
            MPXCalendarHours hours = getCalHours(day);
            // IntervalTotal hours times TicksPerHour over TicksPerMinute is hours times 60. A
            // total above the 1440 minutes of a day is replaced by 480.
            result = hours.IntervalTotal * TimeSpan.TicksPerHour / TimeSpan.TicksPerMinute;
            if (result > (TimeSpan.TicksPerDay / TimeSpan.TicksPerMinute)) {
                //special case for 24 hour calendars
                result = 480;
            }
            return result;
        }

        /// <summary>
        /// Returns a day code: 1 for a working exception, 3 for a non-working one, 4 or 5 for a
        /// date inside a work week with or without hours, and 0 or 2 for a plain weekday that is or
        /// is not working. This calendar's exceptions and work weeks come first, each list in
        /// order, then those of the already resolved base, then the weekday flag through
        /// isWorkingDay.
        /// </summary>
        public int GetWorkingStatus(DateTime date) {
            date = date.Date;

            foreach (var ex in m_exceptions) {
                MPXCalendarException exception = ex;
                if (exception.contains(date)) {
                    return (exception.IsWorking ? 1 : 3);
                }
            }

            foreach (var cproject in m_weeks) {
                MPXCalendarWorkWeek workWeek = cproject;
                if (workWeek.contains(date)) {
                    MPXCalendarHours cc = getCalHours(date);
                    return (cc.IntervalTotal > 0.0 ? 4 : 5);
                }
            }

            if (m_IsBaseCalendar == false && m_BaseCalendar != null) {
                foreach (MPXCalendarException exception in m_BaseCalendar.m_exceptions) {
                    if (exception.contains(date)) {
                        return (exception.IsWorking ? 1 : 3);
                    }
                }

                foreach (MPXCalendarWorkWeek workWeek in m_BaseCalendar.m_weeks) {
                    if (workWeek.contains(date)) {
                        MPXCalendarHours cc = getCalHours(date);
                        return (cc.IntervalTotal > 0.0 ? 4 : 5);
                    }
                }
            }

            if (isWorkingDay((int)date.DayOfWeek + 1) == true) return (0);
            else return (2);

        }

        /// <summary>
        /// Same codes, with the deciding exception or work week returned through ex or cww and the
        /// other left null. The order differs from the first overload: this calendar's exceptions,
        /// then the base's, read through BaseCalendar, which resolves it, then this calendar's work
        /// weeks; the base's work weeks are not checked.
        /// </summary>
        public int GetWorkingStatus(DateTime date, out MPXCalendarException ex, out MPXCalendarWorkWeek cww) {
            date = date.Date;
            cww = null;

            foreach (var exception in m_exceptions) {
                ex = exception;
                if (ex.contains(date)) {
                    return (ex.IsWorking ? 1 : 3);
                }
            }

            if (BaseCalendar != null) {
                foreach (var exception in BaseCalendar.Exceptions) {
                    ex = exception;
                    if (ex.contains(date)) {
                        return (ex.IsWorking ? 1 : 3);
                    }
                }
            }

            // No exception matched, so ex is cleared before the work-week search.
            ex = null;
            foreach (var c in m_weeks) {
                cww = c;
                if (cww.contains(date)) {
                    MPXCalendarHours cc = getCalHours(date);
                    return (cc.IntervalTotal > 0.0 ? 4 : 5);
                }
            }
            cww = null;

            if (isWorkingDay((int)date.DayOfWeek + 1) == true) return (0);
            else return (2);

        }

        /// <summary>
        /// The codes of GetWorkingStatus, named after what the day's status rests on.
        /// </summary>
        public static class WorkingStatus {
            /// <summary>
            /// These match the numbers GetWorkingStatus returns: 2 for a non-working weekday, 1 and
            /// 3 for working and non-working exceptions, 4 and 5 for a work week with and without
            /// hours.
            /// </summary>
            public const int BASECALENDAR = 2;
            public const int bEXCEPTION = 1;
            public const int bEXCEPTION_NonWorking = 3;
            public const int CALENDAR = 4;
            public const int WORKWEEK = 5;
        }

        /// <summary>
        /// The codes of GetWorkingStatus as a day of the calendar view shows them; a working day
        /// of the default work week (0) has no mark.
        /// </summary>
        public enum DAY_WORKING {
            DATE_EXCEPTION_WORKINGDAY = 1,
            DATE_NONWORKING = 2,
            DATE_EXCEPTION_NON_WORK_DAY = 3,
            DATE_WORKING = 4,
            DATE_WORKWEEK_NON_WORKING = 5
        }

        /// <summary>
        /// The last exception of this calendar holding the date, else the base calendar's.
        /// </summary>
        public MPXCalendarException GetLastException(DateTime date) {
            // Takes the last match in list order, whereas getExceptionCalHours prefers the
            // smallest Units; the base is asked only when it is already held in the field.
            date = date.Date;
            MPXCalendarException result = m_exceptions.LastOrDefault(ex => ex.contains(date));
            if (result == null && m_IsBaseCalendar == false && m_BaseCalendar != null)
                result = m_BaseCalendar.GetLastException(date);
            return result;
        }

        /// <summary>
        /// The last work week of this calendar holding the date, else the base calendar's.
        /// </summary>
        public MPXCalendarWorkWeek GetLastWorkWeekCalendar(DateTime date) {
            // Takes the last match, whereas getWorkWeekCalHours uses the first; the base fallback
            // also needs m_BaseCalendar to be set already.
            date = date.Date;
            MPXCalendarWorkWeek result = m_weeks.LastOrDefault(ww => ww.contains(date));
            if (result == null && m_IsBaseCalendar == false && m_BaseCalendar != null)
                result = m_BaseCalendar.GetLastWorkWeekCalendar(date);
            return result;
        }

        /// <summary>
        /// this method gets the number of working days in hours between two dates.
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="finishDate"></param>
        /// <returns></returns>
        public double getDistance(DateTime startDate, DateTime finishDate) {
            // Measures in days, each end weighted by its own working day: the whole calendar days
            // strictly between the dates, plus the share of the start day still ahead and the
            // share of the finish day already passed; a non-working end day counts as one.
            // Reversed dates are swapped. On 8–12, 13–17, Monday 12:00 to Wednesday 12:00 gives 1
            // + 4/8 + 4/8 = 2.
            double distance = 0;
            if (startDate.Ticks == finishDate.Ticks) return distance;
            if (startDate.Ticks > finishDate.Ticks) {
                DateTime temp = startDate;
                startDate = finishDate;
                finishDate = temp;
            }
            // On a single date getFullDaysInRange gives −1, which the two shares make up for:
            // 10:00 to 15:00 gives −1 + 6/8 + 6/8 = 0.5, the 4 working hours of an 8-hour day.
            distance = getFullDaysInRange(startDate, finishDate);
            double duration = getFullDayDuration(startDate);
            if (duration > 0) distance += getStartDistance(startDate) / duration;
            else distance++;
            duration = getFullDayDuration(finishDate);
            if (duration > 0) distance += getFinishDistance(finishDate) / duration;
            else distance++;
            return distance;
        }

        /// <summary>
        /// Whole calendar days between the dates, times ignored and order not mattering: Monday to
        /// Wednesday gives 2, two times on one date give 0.
        /// </summary>
        public double getFullDistance(DateTime startDate, DateTime finishDate) {
            double distance = 0;
            if (startDate.Ticks == finishDate.Ticks) return distance;
            if (startDate.Ticks > finishDate.Ticks) {
                DateTime temp = startDate;
                startDate = finishDate;
                finishDate = temp;
            }
            distance = getDaysInRange(startDate, finishDate) - 1;
            return distance;
        }

        /// <summary>
        /// Hours in the date's working day, 0 when it has none. getFullDayDuration2 skips that test
        /// and sums the three intervals' lengths, 36000000000 being ticks per hour.
        /// </summary>
        public double getFullDayDuration(DateTime mDate) {
            if (isWorkingDate(mDate) == false)
                return 0; //not a working day
            else
                return getFullDayDuration2(mDate);
        }

        public double getFullDayDuration2(DateTime mDate) {
            double duration = 0;
            MPXCalendarHours hours = getCalHours(mDate);
            for (int i = 0; i < 3; i++) duration += getTotalTicks(hours, i) / 36000000000.0;
            return duration;
        }

        private double getStartDistance(DateTime date) {
            if (isWorkingDate(date) == false)
                return 0; //not a working day
            else
                return getStartDistance2(date);
        }

        /// <summary>
        /// Working hours on the date from its time of day to the end. stime puts the time on
        /// FromTime1's date so it can be subtracted from the stored bounds. Each interval adds the
        /// smaller of its length and the time left to its end, when positive: 10:00 on 8–12, 13–17
        /// gives min(4, 2) + min(4, 7) = 6, and an unused interval's length of 0 adds nothing.
        /// </summary>
        private double getStartDistance2(DateTime date) {
            double distance = 0;
            MPXCalendarHours hours = getCalHours(date);
            DateTime stime = new DateTime(hours.FromTime1.Year, hours.FromTime1.Month, hours.FromTime1.Day, date.Hour, date.Minute, 0);
            double todt;
            TimeSpan timeSpan = hours.ToTime1.Subtract(hours.FromTime1);
            TimeSpan timeSpan2 = hours.ToTime1.Subtract(stime);
            todt = Math.Min(timeSpan.TotalHours, timeSpan2.TotalHours);
            if (todt > 0) distance += todt;
            timeSpan = hours.ToTime2.Subtract(hours.FromTime2);
            timeSpan2 = hours.ToTime2.Subtract(stime);
            todt = Math.Min(timeSpan.TotalHours, timeSpan2.TotalHours);
            if (todt > 0) distance += todt;
            timeSpan = hours.ToTime3.Subtract(hours.FromTime3);
            timeSpan2 = hours.ToTime3.Subtract(stime);
            todt = Math.Min(timeSpan.TotalHours, timeSpan2.TotalHours);
            if (todt > 0) distance += todt;
            return distance;
        }

        private double getFinishDistance(DateTime date) {
            if (isWorkingDate(date) == false)
                return 0; //not a working day
            else
                return getFinishDistance2(date);
        }

        /// <summary>
        /// Mirror of getStartDistance2: each interval adds the smaller of its length and the time
        /// since its start, when positive, giving the hours worked before the time. 15:00 on 8–12,
        /// 13–17 gives min(4, 7) + min(4, 2) = 6.
        /// </summary>
        private double getFinishDistance2(DateTime date) {
            double distance = 0;
            MPXCalendarHours hours = getCalHours(date);
            DateTime ftime = new DateTime(hours.FromTime1.Year, hours.FromTime1.Month, hours.FromTime1.Day, date.Hour, date.Minute, 0);
            double todt;
            TimeSpan timeSpan = hours.ToTime1.Subtract(hours.FromTime1);
            TimeSpan timeSpan2 = ftime.Subtract(hours.FromTime1);
            todt = Math.Min(timeSpan.TotalHours, timeSpan2.TotalHours);
            if (todt > 0) distance += todt;
            timeSpan = hours.ToTime2.Subtract(hours.FromTime2);
            timeSpan2 = ftime.Subtract(hours.FromTime2);
            todt = Math.Min(timeSpan.TotalHours, timeSpan2.TotalHours);
            if (todt > 0) distance += todt;
            timeSpan = hours.ToTime3.Subtract(hours.FromTime3);
            timeSpan2 = ftime.Subtract(hours.FromTime3);
            todt = Math.Min(timeSpan.TotalHours, timeSpan2.TotalHours);
            if (todt > 0) distance += todt;
            return distance;
        }

        /// <summary>
        /// Days strictly between the two dates: Monday to Wednesday gives 1, consecutive days 0 and
        /// the same date −1.
        /// </summary>
        private int getFullDaysInRange(DateTime startDate, DateTime endDate) {
            DateTime l_start = new DateTime(startDate.Year, startDate.Month, startDate.Day);
            l_start = l_start.AddDays(1);
            DateTime l_end = new DateTime(endDate.Year, endDate.Month, endDate.Day);
            TimeSpan timeSpan = l_end.Subtract(l_start);
            return timeSpan.Days;
        }

        /// <summary>
        /// Calendar days counted inclusively: Monday to Wednesday gives 3, the same date 1.
        /// </summary>
        public int getDaysInRange(DateTime startDate, DateTime endDate) {
            DateTime l_start = new DateTime(startDate.Year, startDate.Month, startDate.Day);
            DateTime l_end = new DateTime(endDate.Year, endDate.Month, endDate.Day);
            l_end = l_end.AddDays(1);
            TimeSpan timeSpan = l_end.Subtract(l_start);
            return timeSpan.Days;
        }

        /// <summary>
        /// Counts working dates from the start date up to, not including, the end date, jumping
        /// over non-working stretches with getNextWorkingDate. The end date is then counted as one
        /// more day unless endDate is at hour 0: Monday to Wednesday 10:00 on a weekday calendar
        /// gives 3, to Wednesday 00:00 gives 2.
        /// </summary>
        public int getWorkingDaysInRange(DateTime startDate, DateTime endDate) {
            DateTime l_start = new DateTime(startDate.Year, startDate.Month, startDate.Day);
            DateTime l_end = new DateTime(endDate.Year, endDate.Month, endDate.Day);
            int days = 0;
            while (l_start < l_end) {
                if (isWorkingDate(l_start) == true) {
                    days++;
                    l_start = l_start.AddDays(1);
                } else {
                    l_start = getNextWorkingDate(l_start);
                }
            }
            days++;
            if (endDate.Hour == 0) {
                days--;
            }
            return days;
        }

        /// <summary>
        /// Runs when the file raises OnInvalidateCalendarsCache, so file-wide changes drop this
        /// calendar's resolved hours.
        /// </summary>
        private void OnInvalidateCalendarsCache(object sender, EventArgs args) {
            m_CalendarHoursCache.ClearCache();
        }

        /// <summary>
        /// Built through the file-and-ID constructor, which subscribes the clone to the file's
        /// event and sizes its cache; CloneFromCalendar then overwrites the calendar fields.
        /// </summary>
        public object Clone() {
            MPXCalendar clone = new MPXCalendar(m_ParentFile, m_UniqueID);
            clone.CloneFromCalendar(this);
            return clone;
        }

        public void CloneFromCalendar(MPXCalendar source) {
            // Copies every field from source, ID and base included. Flag and week arrays are
            // cloned, while exceptions and work weeks go into new lists holding the same objects,
            // so editing one of those objects changes both calendars. Each weekday's hours is
            // copied into a new object owned by this calendar, so these days no longer share
            // objects with the base, which is what ChangeBaseCalendar checks.
            ID = source.ID;
            m_BaseCalendar = source.m_BaseCalendar;
            m_BaseCalendarName = source.m_BaseCalendarName;
            m_BaseCalendarUniqueID = source.m_BaseCalendarUniqueID;
            m_days = source.m_days != null ? (int[])source.m_days.Clone() : null;
            m_exceptions = source.m_exceptions != null ? new List<MPXCalendarException>(source.m_exceptions) : null;
            m_weeks = source.m_weeks != null ? new List<MPXCalendarWorkWeek>(source.m_weeks) : null;
            m_hours = source.m_hours != null ? (MPXCalendarHours[])source.m_hours.Clone() : null;
            m_IsBaseCalendar = source.m_IsBaseCalendar;
            m_Name = source.m_Name;
            m_ParentFile = source.m_ParentFile;
            m_UniqueID = source.m_UniqueID;
            week = source.week != null ? (double[])source.week.Clone() : null;
            m_ResourceID = source.m_ResourceID;
            if (m_hours != null) {
                for (int i = 0; i < m_hours.Length; i++) if (m_hours[i] != null) m_hours[i] = new MPXCalendarHours(m_ParentFile, this, m_hours[i]);
            }
        }

        /// <summary>
        /// Copies source except ID. The arrays and lists are new, but each day's hours object and
        /// every exception and work week stay shared with source, unlike CloneFromCalendar, which
        /// copies the hours.
        /// </summary>
        public MPXCalendar(MPXCalendar source) {
            m_BaseCalendar = source.m_BaseCalendar;
            m_BaseCalendarName = source.m_BaseCalendarName;
            m_BaseCalendarUniqueID = source.m_BaseCalendarUniqueID;
            m_days = (int[])source.m_days.Clone();
            m_exceptions = new List<MPXCalendarException>(source.m_exceptions);
            m_weeks = new List<MPXCalendarWorkWeek>(source.m_weeks);
            m_hours = (MPXCalendarHours[])source.m_hours.Clone();
            m_IsBaseCalendar = source.m_IsBaseCalendar;
            m_Name = source.m_Name;
            m_ParentFile = source.m_ParentFile;
            m_UniqueID = source.m_UniqueID;
            m_ResourceID = source.m_ResourceID;

            m_ParentFile.OnInvalidateCalendarsCache += new EventHandler(OnInvalidateCalendarsCache);
            InitCalendarHoursCache();
        }

        /// <summary>
        /// A derived calendar with the resource calendar's flags, hours, exceptions and work weeks
        /// and the given calendar as its base. Lists and arrays are new; the objects inside are
        /// shared with the resource calendar. m_isStandard is copied, ID is not.
        /// </summary>
        public MPXCalendar(MPXCalendar baseCalendar, MPXCalendar resourceCalendar) {

            m_exceptions = new List<MPXCalendarException>(resourceCalendar.m_exceptions);
            m_weeks = new List<MPXCalendarWorkWeek>(resourceCalendar.m_weeks);
            m_days = (int[])resourceCalendar.m_days.Clone();
            m_BaseCalendar = baseCalendar;
            m_BaseCalendarName = baseCalendar.Name;
            m_BaseCalendarUniqueID = baseCalendar.UniqueID;
            m_hours = (MPXCalendarHours[])resourceCalendar.m_hours.Clone();
            m_IsBaseCalendar = false;
            m_isStandard = resourceCalendar.m_isStandard;
            m_Name = resourceCalendar.m_Name;
            m_ParentFile = resourceCalendar.m_ParentFile;
            m_ResourceID = resourceCalendar.m_ResourceID;
            m_UniqueID = resourceCalendar.m_UniqueID;

            m_ParentFile.OnInvalidateCalendarsCache += new EventHandler(OnInvalidateCalendarsCache);
            InitCalendarHoursCache();
        }

        /// <summary>
        /// Builds a base calendar holding the time when the given base and all the resource
        /// calendars work together. Each weekday's hours start from the base's and are narrowed by
        /// Common with peak 2 against each resource in turn, and the flags follow from whether any
        /// hours remain. Work weeks and exceptions come from each distinct base of the resources,
        /// then from the resources themselves.
        /// </summary>
        public MPXCalendar(MPXCalendar baseCalendar, List<MPXCalendar> resourceCalendars) {
            List<MPXCalendar> commonBases = new List<MPXCalendar>();
            m_exceptions = new List<MPXCalendarException>();
            m_weeks = new List<MPXCalendarWorkWeek>();
            m_days = new int[7];
            m_hours = (MPXCalendarHours[])baseCalendar.m_hours.Clone();
            m_IsBaseCalendar = true;
            m_ParentFile = baseCalendar.m_ParentFile;
            foreach (MPXCalendar calendar in resourceCalendars) {
                for (int i = 0; i < m_hours.Count(); i++) {
                    m_hours[i] = Common(m_hours[i], calendar.m_hours[i]);
                }
                // Each resource's base is added at most once, compared by reference; BaseCalendar
                // is read first, which resolves the field used on the next lines.
                if (!commonBases.Contains(calendar.BaseCalendar)) {
                    commonBases.Add(calendar.BaseCalendar);
                    m_weeks.AddRange(calendar.m_BaseCalendar.m_weeks);
                    m_exceptions.AddRange(calendar.m_BaseCalendar.m_exceptions);
                }
            }
            for (int i = 0; i < m_hours.Count(); i++) {
                // 1 and 0 are WORKING and NON_WORKING.
                m_days[i] = (m_hours[i].IntervalTotal > 0 ? 1 : 0);
            }
            foreach (MPXCalendar calendar in resourceCalendars) {
                m_weeks.AddRange(calendar.m_weeks);
                m_exceptions.AddRange(calendar.m_exceptions);
            }
            // Non-working exceptions, and working ones that belong to the given base, are kept as
            // they are. Any other working exception becomes one one-day exception per occurrence,
            // with the common part of the exception's hours and the base's weekday hours for that
            // day. The base's own non-working exceptions are then appended.
            List<MPXCalendarException> exceptions = new List<MPXCalendarException>();
            foreach (MPXCalendarException exception in m_exceptions) {
                if (!exception.IsWorking || baseCalendar.Exceptions.Contains(exception)) exceptions.Add(exception);
                else {
                    MPXCalendarHours hours;
                    MPXCalendarException ex;
                    foreach (DateTime day in exception.getOccurrences()) {
                        hours = Common(exception, baseCalendar.getHours(day));
                        ex = getDayException(day, hours);
                        exceptions.Add(ex);
                    }
                }
            }
            exceptions.AddRange(baseCalendar.m_exceptions.Where(ex => !ex.IsWorking));
            m_exceptions = exceptions;
            m_ParentFile.OnInvalidateCalendarsCache += new EventHandler(OnInvalidateCalendarsCache);
            
            InitCalendarHoursCache();
        }

        /// <summary>
        /// Builds a base calendar holding the time when any of the resource calendars works. The
        /// list must hold at least one calendar: the first one's hours are the starting point, and
        /// Common with peak 1 merges in every calendar, the first included, which leaves the union
        /// unchanged. Work weeks and exceptions are gathered from each resource's resolved base,
        /// repeats kept, and then from the resources, with no filtering.
        /// </summary>
        public MPXCalendar(List<MPXCalendar> resourceCalendars) {
            MPXCalendar first = resourceCalendars[0];
            m_exceptions = new List<MPXCalendarException>();
            m_weeks = new List<MPXCalendarWorkWeek>();
            m_days = new int[7];
            m_hours = (MPXCalendarHours[])first.m_hours.Clone();
            m_IsBaseCalendar = true;
            m_ParentFile = first.m_ParentFile;
            foreach (MPXCalendar calendar in resourceCalendars) {
                for (int i = 0; i < m_hours.Count(); i++) {
                    m_hours[i] = Common(m_hours[i], calendar.m_hours[i], 1.0);
                }
                if (calendar.m_BaseCalendar != null) {
                    m_weeks.AddRange(calendar.m_BaseCalendar.m_weeks);
                    m_exceptions.AddRange(calendar.m_BaseCalendar.m_exceptions);
                }
            }
            for (int i = 0; i < m_hours.Count(); i++) {
                m_days[i] = (m_hours[i].IntervalTotal > 0 ? 1 : 0);
            }
            foreach (MPXCalendar calendar in resourceCalendars) {
                m_weeks.AddRange(calendar.m_weeks);
                m_exceptions.AddRange(calendar.m_exceptions);
            }

            m_ParentFile.OnInvalidateCalendarsCache += new EventHandler(OnInvalidateCalendarsCache);

            InitCalendarHoursCache();
        }

        /// <summary>
        /// Combines two days' hours with a sweep. Time where the overlap count reaches peak is
        /// kept, up to three intervals; pieces that touch join. For example, 8-12 and 10-14 with
        /// peak 2 give 10-12, and with peak 1 give 8-14.
        /// </summary>
        internal MPXCalendarHours Common(MPXCalendarHours baseHours, MPXCalendarHours resHours, Double peak = 2) {
            MPXCalendarHours calHours = new MPXCalendarHours(m_ParentFile, this);
            List<IntervalItem> intervals = new List<IntervalItem>();

            // Each used interval of both days becomes a start and a finish item of weight 1;
            // processIntervals then cuts the day at every boundary into pieces, each carrying how
            // many intervals cover it.
            intervals.AddRange(getInterval(baseHours.FromTime1, baseHours.ToTime1, baseHours.Interval1, 1.0));
            intervals.AddRange(getInterval(baseHours.FromTime2, baseHours.ToTime2, baseHours.Interval2, 1.0));
            intervals.AddRange(getInterval(baseHours.FromTime3, baseHours.ToTime3, baseHours.Interval3, 1.0));
            intervals.AddRange(getInterval(resHours.FromTime1, resHours.ToTime1, resHours.Interval1, 1.0));
            intervals.AddRange(getInterval(resHours.FromTime2, resHours.ToTime2, resHours.Interval2, 1.0));
            intervals.AddRange(getInterval(resHours.FromTime3, resHours.ToTime3, resHours.Interval3, 1.0));
            processIntervals(intervals);

            IntervalItem start = null;
            TimeSpan span;
            DateTime from = DateTime.MinValue, to = DateTime.MinValue;
            int sequence = 1;
            // After processIntervals start and finish items alternate, so each finish closes the
            // start just before it and start.PeakValue is that piece's coverage. IntervalTotal
            // grows by every kept piece, while sequence chooses which of the three intervals the
            // piece is written to.
            foreach (IntervalItem item in intervals) {
                if (item.Type == IntervalItemTypes.Start) start = item;
                else {
                    if (start.PeakValue >= peak) {
                        span = item.DateValue.Subtract(start.DateValue);
                        calHours.IntervalTotal += span.TotalHours;
                        // The sweep splits the day at every boundary: a piece that begins where the
                        // last kept one ends goes on in that interval.
                        if (sequence > 1 && start.DateValue == to) sequence--; else from = start.DateValue;
                        to = item.DateValue;
                        span = to.Subtract(from);
                        if (sequence == 1) {
                            calHours.Interval1 = span.TotalHours;
                            calHours.FromTime1 = from;
                            calHours.ToTime1 = to;
                        }
                        if (sequence == 2) {
                            calHours.Interval2 = span.TotalHours;
                            calHours.FromTime2 = from;
                            calHours.ToTime2 = to;
                        }
                        if (sequence == 3) {
                            calHours.Interval3 = span.TotalHours;
                            calHours.FromTime3 = from;
                            calHours.ToTime3 = to;
                        }
                        sequence++;
                    }
                }
            }
            return calHours;
        }

        /// <summary>
        /// A one-day Daily exception on day's date. Without hours it gets a new object with Day 2,
        /// Monday in the 1-based numbering, filled with the file's default intervals.
        /// </summary>
        internal MPXCalendarException getDayException(DateTime day, MPXCalendarHours hours = null) {
            MPXCalendarException ex = new MPXCalendarException(m_ParentFile, this);
            ex.Units = MPXCalendarException.RecurrenceType.Daily;
            ex.FromDate = day.Date;
            ex.ToDate = day.Date;
            if (hours == null) {
                hours = new MPXCalendarHours(ParentFile, this);
                hours.Day = 2;
                hours.SetDefaultIntervals(ParentFile);
            }
            ex.setHours(hours);

            return ex;
        }

        /// <summary>
        /// An interval with no length yields nothing, so unused intervals never enter the sweep;
        /// otherwise a start and a finish item carry weight peak.
        /// </summary>
        internal List<IntervalItem> getInterval(DateTime from, DateTime to, Double total, Double peak) {
            List<IntervalItem> intervals = new List<IntervalItem>();
            if (total > 0) {
                intervals.Add(new IntervalItem(from, peak, IntervalItemTypes.Start));
                intervals.Add(new IntervalItem(to, peak, IntervalItemTypes.Finish));
            }
            return intervals;
        }

        /// <summary>
        /// Rewrites the list in place into back-to-back pieces. After sorting with
        /// IntervalItemComparer, a running count rises at each start and falls at each finish by
        /// the item's weight; between two different boundary times with a count above 0 a piece
        /// carrying that count is emitted. Items in time order 8 start, 10 start, 12 finish, 14
        /// finish give 8–10 count 1, 10–12 count 2, 12–14 count 1. Fewer than two items leave the
        /// list untouched.
        /// </summary>
        internal void processIntervals(List<IntervalItem> intervals) {
            List<IntervalItem> result = new List<IntervalItem>();
            if (intervals.Count < 2) return;
            bool begin = true;
            intervals.Sort(new IntervalItemComparer());

            double peak = 0.0; DateTime prev = DateTime.MinValue, curr;
            foreach (IntervalItem item in intervals) {
                if (begin) {
                    peak = item.PeakValue;
                    prev = item.DateValue;
                    begin = false;
                } else {
                    curr = item.DateValue;
                    if ((curr.Ticks > prev.Ticks) && (peak > 0)) {
                        result.Add(new IntervalItem(prev, peak, IntervalItemTypes.Start));
                        result.Add(new IntervalItem(curr, peak, IntervalItemTypes.Finish));
                    }
                    prev = curr;
                    if (item.Type == IntervalItemTypes.Start) {
                        peak += item.PeakValue;
                    } else {
                        peak -= item.PeakValue;
                    }
                }
            }

            intervals.Clear();
            intervals.AddRange(result);
        }

        /// <summary>
        /// True when the time of day lies between GetMinValue and GetMaxValue of the day's hours,
        /// both included. The time is placed on 1 January of year 1 to compare with the stored
        /// bounds.
        /// </summary>
        public bool IsInsideOfWorkingInterval(DateTime dateTime) {
            MPXCalendarHours calHours = getCalHours(dateTime);
            DateTime time = new DateTime().Add(dateTime.TimeOfDay);
            if (time < calHours.GetMinValue()) return false;
            if (time > calHours.GetMaxValue()) return false;
            return true;
        }

        /// <summary>
        /// If the instant one tick after finish is already working time, getNextWorkingDate returns
        /// it unchanged and finish itself comes back; otherwise the next working start is returned.
        /// </summary>
        public DateTime getStart(DateTime finish) {
            DateTime start = getNextWorkingDate(finish.AddTicks(1));
            return (start == finish.AddTicks(1)) ? finish : start;
        }

        /// <summary>
        /// Mirror for a finish: when the instant one tick earlier needs no move, finish is
        /// returned, otherwise the end of the previous working time found by getPreviousWorkingDay.
        /// </summary>
        public DateTime getFinish(DateTime finish) {
            DateTime end = getPreviousWorkingDay(finish.AddTicks(-1));
            return (end == finish.AddTicks(-1)) ? finish : end;
        }

        /// <summary>
        /// Past MaxDate the bound itself is returned. With no work left on the day the search
        /// starts at the next midnight, non-working days are skipped up to MaxDate, and getNextTime
        /// then moves the time to the start of the current or next interval; a time already inside
        /// an interval is kept.
        /// </summary>
        public DateTime getNextWorkingDay(DateTime forDate) {
            if (forDate > MaxDate) return MaxDate;
            DateTime result = forDate;
            if (getRemainingWork(forDate) == 0)
                forDate = forDate.AddDays(1).Date;
            while (isWorkingDate(forDate) == false && forDate < MaxDate)
                forDate = forDate.AddDays(1).Date;
            result = getNextTime(forDate);
            return result;
        }

        /// <summary>
        /// Before MinDate the bound comes back. With no work done before the time on its day, the
        /// search moves to the previous midnight and back over non-working days down to MinDate. If
        /// it moved, the result is the end of that day's last used interval; otherwise forDate
        /// comes back unchanged.
        /// </summary>
        public DateTime getPreviousWorkingDay(DateTime forDate) {
            if (forDate < MinDate) return MinDate;
            DateTime result = forDate;
            if (getActualWork(forDate) == 0)
                forDate = forDate.AddDays(-1).Date;
            while (isWorkingDate(forDate) == false && forDate > MinDate)
                forDate = forDate.AddDays(-1);
            if (result != forDate) {
                MPXCalendarHours calHours = getCalHours(forDate);
                DateTime end = calHours.ToTime1;
                if (calHours.Interval2 > 0.0) end = calHours.ToTime2;
                if (calHours.Interval3 > 0.0) end = calHours.ToTime3;
                result = new DateTime(forDate.Year, forDate.Month, forDate.Day, end.Hour, end.Minute, 0);
            }
            return result;
        }

        public DateTime getDate(DateTime date, MPPDuration duration) {
            // MppValue is read in tenths of a minute, so 4800 becomes 480 minutes.
            var durationMinutes = duration.MppValue / 10;
            var span = TimeSpan.FromMinutes(durationMinutes);
            return getDate(date, span);
        }

        public DateTime getDate(DateTime date, TimeSpan span) {
            // Zero returns date; a negative span walks back through working time and a positive
            // one forward.
            long ticks = span.Ticks;
            if (ticks == 0) {
                return date;
            }
            else if (ticks < 0) {
                return getPreviousDate(date, span);
            }
            else {
                return getNextDate(date, span);
            }
        }

        /// <summary>
        /// Consumes the span day by day: while it exceeds the work left on the current day, that
        /// work is subtracted and the position moves to the next midnight; once it fits,
        /// getNextTime places the rest inside the day. On 8–12, 13–17, Monday 10:00 plus 8 hours
        /// uses 6 on Monday and ends Tuesday 10:00.
        /// </summary>
        private DateTime getNextDate(DateTime from, TimeSpan span) {
            if (from > MaxDate) {
                return MaxDate;
            }
            long maxdate = MaxDate.Ticks;
            long sticks = span.Ticks;
            long fromticks = from.Ticks;
            while (sticks > 0 && fromticks < maxdate) {
                long work = getRemainingWorkFromTicks(fromticks);
                // A span equal to the rest of the day is placed on this day, so the result is that
                // day's last working time rather than the next morning.
                if (sticks > work) {
                    sticks -= work;
                    fromticks = fromticks - (fromticks % TimeSpan.TicksPerDay) + TimeSpan.TicksPerDay;
                }
                else {
                    from = getNextTime(new DateTime(fromticks), TimeSpan.FromTicks(sticks));
                    fromticks = from.Ticks;
                    sticks = 0L;
                }
            }
            return new DateTime(fromticks);
        }

        /// <summary>
        /// Moves from through the day's intervals in order, using at most span. Inside an interval
        /// the rest of it counts; before one the time first jumps to its start. From 10:00 on 8–12,
        /// 13–17, three hours take 2 up to 12:00, jump to 13:00 and end at 14:00. Span still left
        /// after the third interval is not carried to another day.
        /// </summary>
        private DateTime getNextTime(DateTime from, TimeSpan span) {
            long spanTicks = span.Ticks;
            long work;

            MPXCalendarHours calHours = getCalHours(from);
            DateTime fromTime;
            // fromTime is the time of day on 1 January of year 1, the form the stored bounds use;
            // the result puts it back onto from's date.
            fromTime = DateTime.MinValue.Add(from.TimeOfDay);

            if ((calHours.Interval1 > 0) && (spanTicks > 0)) {
                work = 0L;
                // The else pairs with the inner if, so a time at or past ToTime1 adds no work and
                // leaves spanTicks as it was.
                if (fromTime < calHours.ToTime1) if (fromTime > calHours.FromTime1) {
                        work = calHours.ToTime1.Subtract(fromTime).Ticks;
                    } else {
                        fromTime = calHours.FromTime1;
                        work = TimeSpan.FromHours(calHours.Interval1).Ticks;
                    }
                fromTime = fromTime.AddTicks(Math.Min(spanTicks, work));
                spanTicks -= work;
            }
            if ((calHours.Interval2 > 0) && (spanTicks > 0)) {
                work = 0L;
                if (fromTime < calHours.ToTime2) if (fromTime > calHours.FromTime2) {
                        work = calHours.ToTime2.Subtract(fromTime).Ticks;
                    } else {
                        fromTime = calHours.FromTime2;
                        work = TimeSpan.FromHours(calHours.Interval2).Ticks;
                    }
                fromTime = fromTime.AddTicks(Math.Min(spanTicks, work));
                spanTicks -= work;
            }
            if ((calHours.Interval3 > 0) && (spanTicks > 0)) {
                work = 0L;
                if (fromTime < calHours.ToTime3) if (fromTime > calHours.FromTime3) {
                        work = calHours.ToTime3.Subtract(fromTime).Ticks;
                    } else {
                        fromTime = calHours.FromTime3;
                        work = TimeSpan.FromHours(calHours.Interval3).Ticks;
                    }
                fromTime = fromTime.AddTicks(Math.Min(spanTicks, work));
                spanTicks -= work;
            }
            return from.Date.AddTicks(fromTime.Ticks);
        }

        /// <summary>
        /// Moves a time into working time on its own day: to the start of the interval it precedes,
        /// or nowhere if it is already inside one. After the last interval from is returned as is.
        /// 12:30 on 8–12, 13–17 gives 13:00.
        /// </summary>
        private DateTime getNextTime(DateTime from) {
            MPXCalendarHours calHours = getCalHours(from);
            DateTime fromTime;
            fromTime = DateTime.MinValue.Add(from.TimeOfDay);

            if (calHours.Interval1 > 0.0) {
                if (fromTime < calHours.ToTime1) {
                    if (fromTime < calHours.FromTime1) fromTime = calHours.FromTime1;
                    return from.Date.AddTicks(fromTime.Ticks);
                }
            }

            if (calHours.Interval2 > 0.0) {
                if (fromTime < calHours.ToTime2) {
                    if (fromTime < calHours.FromTime2) fromTime = calHours.FromTime2;
                    return from.Date.AddTicks(fromTime.Ticks);
                }
            }

            if (calHours.Interval3 > 0.0) {
                if (fromTime < calHours.ToTime3) {
                    if (fromTime < calHours.FromTime3) fromTime = calHours.FromTime3;
                    return from.Date.AddTicks(fromTime.Ticks);
                }
            }

            return from;
        }

        /// <summary>
        /// Walks back through working time. Midnight stands for the end of the previous day: it is
        /// first moved to the previous date, where getActualWork counts the whole day. Days whose
        /// work the span exceeds are used up, and getPreviousTime places the rest. On 8–12, 13–17,
        /// Tuesday 00:00 less 2 hours gives Monday 15:00.
        /// </summary>
        private DateTime getPreviousDate(DateTime to, TimeSpan span) {
            if (to < MinDate) return MinDate;
            long value = span.Negate().Ticks;
            long work;

            while (value > 0 && to > MinDate) {
                if (to == to.Date) to = to.AddDays(-1).Date;
                work = getActualWork(to);
                if (value > work) {
                    value -= work;
                    to = to.Date;
                } else {
                    to = getPreviousTime(to, TimeSpan.FromTicks(value));
                    value = 0L;
                }
            }

            return to;
        }

        /// <summary>
        /// Moves to back through the day's intervals from the third, using at most span; midnight
        /// is read as the end of the day by adding a day to toTime. Inside an interval the part
        /// already passed counts; after one the time first jumps to its end. Monday 00:00 less 2
        /// hours skips an unused third interval, jumps to 17:00 and ends at 15:00.
        /// </summary>
        private DateTime getPreviousTime(DateTime to, TimeSpan span) {
            long value = span.Ticks;
            long work;
            MPXCalendarHours calHours = getCalHours(to);
            DateTime toTime;
            toTime = DateTime.MinValue.Add(to.TimeOfDay);
            if (to == to.Date) toTime = toTime.AddDays(1);
            if ((calHours.Interval3 > 0) && (value > 0)) {
                work = 0L;
                if (toTime > calHours.FromTime3) if (toTime < calHours.ToTime3) {
                        work = toTime.Subtract(calHours.FromTime3).Ticks;
                    } else {
                        toTime = calHours.ToTime3;
                        work = TimeSpan.FromHours(calHours.Interval3).Ticks;
                    }
                toTime = toTime.AddTicks(Math.Min(value, work) * -1);
                value -= work;
            }
            if ((calHours.Interval2 > 0) && (value > 0)) {
                work = 0L;
                if (toTime > calHours.FromTime2) if (toTime < calHours.ToTime2) {
                        work = toTime.Subtract(calHours.FromTime2).Ticks;
                    } else {
                        toTime = calHours.ToTime2;
                        work = TimeSpan.FromHours(calHours.Interval2).Ticks;
                    }
                toTime = toTime.AddTicks(Math.Min(value, work) * -1);
                value -= work;
            }
            if ((calHours.Interval1 > 0) && (value > 0)) {
                work = 0L;
                if (toTime > calHours.FromTime1) if (toTime < calHours.ToTime1) {
                        work = toTime.Subtract(calHours.FromTime1).Ticks;
                    } else {
                        toTime = calHours.ToTime1;
                        work = TimeSpan.FromHours(calHours.Interval1).Ticks;
                    }
                toTime = toTime.AddTicks(Math.Min(value, work) * -1);
                value -= work;
            }
            return to.Date.AddTicks(toTime.Ticks);
        }

        /// <summary>
        /// Working ticks left on from's day after its time. Midnight counts the whole day;
        /// otherwise each used interval adds its part after the time, or all of it when the time
        /// comes before it. On 8–12, 13–17, 10:00 gives 2 + 4 hours in ticks, and a non-working day
        /// gives 0.
        /// </summary>
        public long getRemainingWork(DateTime from) {
            long ticks = from.Ticks;
            MPXCalendarHours calHours;
            if (IsWorkingDate(ticks, out calHours) == false) {
                return 0L;
            } else {
                ticks %= TimeSpan.TicksPerDay;
                if (ticks == 0) {
                    return (long)(calHours.IntervalTotal * TimeSpan.TicksPerHour);
                } else {
                    long result = 0L;
                    if (calHours.Interval1 > 0.0) {
                        long toTime = calHours.ToTime1.Ticks;  
                        if (ticks < toTime || toTime == 0L) {
                            long fromTime = calHours.FromTime1.Ticks;
                            if (ticks > fromTime) {
                                result += toTime - ticks;
                            } else {
                                result += toTime - fromTime;
                            }
                        }
                    }
                    if (calHours.Interval2 > 0.0) {
                        long toTime = calHours.ToTime2.Ticks;
                        if (ticks < toTime || toTime == 0L) {
                            long fromTime = calHours.FromTime2.Ticks;
                            if (ticks > fromTime) {
                                result += toTime - ticks;
                            } else {
                                result += toTime - fromTime;
                            }
                        }
                    }
                    if (calHours.Interval3 > 0.0) {
                        long toTime = calHours.ToTime3.Ticks;
                        if (ticks < toTime || toTime == 0L) {
                            long fromTime = calHours.FromTime3.Ticks;
                            if (ticks > fromTime) {
                                result += toTime - ticks;
                            } else {
                                result += toTime - fromTime;
                            }
                        }
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// Same as getRemainingWork for callers holding ticks; the hours come from GetCalHours,
        /// which finds the day by cutting the ticks to whole days.
        /// </summary>
        public long getRemainingWorkFromTicks(Int64 dayTicks) {
            MPXCalendarHours calHours;
            if (IsWorkingDate(dayTicks, out calHours) == false) {
                return 0L;
            } else {
                long ticks = dayTicks % TimeSpan.TicksPerDay;
                if (ticks == 0) {
                    return (long)(calHours.IntervalTotal * TimeSpan.TicksPerHour);
                } else {
                    long result = 0L;
                    if (calHours.Interval1 > 0.0) {
                        long toTime = calHours.ToTime1.Ticks;
                        if (ticks < toTime || toTime == 0L) {
                            long fromTime = calHours.FromTime1.Ticks;
                            if (ticks > fromTime) {
                                result += toTime - ticks;
                            } else {
                                result += toTime - fromTime;
                            }
                        }
                    }
                    if (calHours.Interval2 > 0.0) {
                        long toTime = calHours.ToTime2.Ticks;
                        if (ticks < toTime || toTime == 0L) {
                            long fromTime = calHours.FromTime2.Ticks;
                            if (ticks > fromTime) {
                                result += toTime - ticks;
                            } else {
                                result += toTime - fromTime;
                            }
                        }
                    }
                    if (calHours.Interval3 > 0.0) {
                        long toTime = calHours.ToTime3.Ticks;
                        if (ticks < toTime || toTime == 0L) {
                            long fromTime = calHours.FromTime3.Ticks;
                            if (ticks > fromTime) {
                                result += toTime - ticks;
                            } else {
                                result += toTime - fromTime;
                            }
                        }
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// Working ticks on to's day before its time, the counterpart of getRemainingWork. Exactly
        /// midnight returns the whole day, which getPreviousDate relies on after stepping to a
        /// midnight. Intervals are checked from the third down, each adding its part before the
        /// time or all of it once passed: 14:30 on 8–12, 13–17 gives 1.5 + 4 hours.
        /// </summary>
        private long getActualWork(DateTime to) {
            long result = 0L;
            MPXCalendarHours calHours;
            if (IsWorkingDate(to, out calHours) == false) return result;
            DateTime toTime;
            toTime = DateTime.MinValue.Add(to.TimeOfDay);

            if (toTime == toTime.Date) {
                return TimeSpan.FromHours(calHours.IntervalTotal).Ticks;
            }
            // Each else belongs to the innermost if: a time past an interval's end adds the whole
            // interval.
            if (calHours.Interval3 > 0) if (toTime > calHours.FromTime3) if (toTime < calHours.ToTime3) result = result + toTime.Subtract(calHours.FromTime3).Ticks;
                    else result = result + calHours.ToTime3.Subtract(calHours.FromTime3).Ticks;
            if (calHours.Interval2 > 0) if (toTime > calHours.FromTime2) if (toTime < calHours.ToTime2) result = result + toTime.Subtract(calHours.FromTime2).Ticks;
                    else result = result + calHours.ToTime2.Subtract(calHours.FromTime2).Ticks;
            // A first interval whose end lies at midnight is treated as still open, so the time
            // since its start counts.
            if (calHours.Interval1 > 0) if (toTime > calHours.FromTime1) if ((toTime < calHours.ToTime1) || (calHours.ToTime1 == calHours.ToTime1.Date)) result = result + toTime.Subtract(calHours.FromTime1).Ticks;
                    else result = result + calHours.ToTime1.Subtract(calHours.FromTime1).Ticks;
            return result;
        }

        /// <summary>
        /// Working ticks between two times of day, read on from's day: the overlap of from to to
        /// with each used interval. Only times are compared, so a to at midnight, or any to not
        /// after from, gives 0. 10:00 to 15:00 on 8–12, 13–17 gives 2 + 2 hours.
        /// </summary>
        private long getWork(DateTime from, DateTime to) {
            long result = 0L;
            MPXCalendarHours calHours = getCalHours(from);
            DateTime temp;
            from = DateTime.MinValue.Add(from.TimeOfDay);
            temp = DateTime.MinValue;
            to = temp.Add(to.TimeOfDay);
            if (from < to) {
                if (calHours.Interval1 > 0.0) {
                    DateTime begin = calHours.FromTime1 > from ? calHours.FromTime1 : from;
                    DateTime end = calHours.ToTime1 < to ? calHours.ToTime1 : to;
                    if (begin < end) result += end.Subtract(begin).Ticks;
                }
                if (calHours.Interval2 > 0.0) {
                    DateTime begin = calHours.FromTime2 > from ? calHours.FromTime2 : from;
                    DateTime end = calHours.ToTime2 < to ? calHours.ToTime2 : to;
                    if (begin < end) result += end.Subtract(begin).Ticks;
                }
                if (calHours.Interval3 > 0.0) {
                    DateTime begin = calHours.FromTime3 > from ? calHours.FromTime3 : from;
                    DateTime end = calHours.ToTime3 < to ? calHours.ToTime3 : to;
                    if (begin < end) result += end.Subtract(begin).Ticks;
                }
            }
            return result;
        }

        /// <summary>
        /// Working time between two instants: the rest of the start day, the whole work of each day
        /// in between, and the finish day's work up to its time through getWork. A reversed pair
        /// gives zero unless allowNegative, which swaps them and negates the result. Monday 10:00
        /// to Tuesday 10:00 on 8–12, 13–17 gives 6 + 2 = 8 hours.
        /// </summary>
        public TimeSpan getTimeSpan(DateTime start, DateTime finish, bool allowNegative = false) {
            long ticks1 = start.Ticks;
            long ticks2 = finish.Ticks;
            if (ticks1 == ticks2) {
                return TimeSpan.Zero;
            } else {
                long result = 0L;
                int sign = 1;
                if (ticks1 > ticks2) {
                    if (allowNegative) {
                        sign = -1;
                        Utils.Swap(ref start, ref finish);
                        Utils.Swap(ref ticks1, ref ticks2);
                    } 
                    else {
                        return TimeSpan.Zero;
                    }
                }
                long day1 = ticks1;
                // day2 is the finish's midnight. After the first day, day1 sits on a midnight too,
                // so the days between count whole and getWork starts the finish day at 0:00; when
                // both instants lie on one day, getWork measures from the start's own time.
                long day2 = ticks2 - (ticks2 % TimeSpan.TicksPerDay);
                if (day1 < day2) {
                    result += getRemainingWorkFromTicks(day1);
                    day1 = day1 - (day1 % TimeSpan.TicksPerDay) + TimeSpan.TicksPerDay;
                }
                while (day1 < day2) {
                    result += getRemainingWorkFromTicks(day1);
                    day1 += TimeSpan.TicksPerDay;
                }
                result += getWork(new DateTime(day1), finish);
                return TimeSpan.FromTicks(result*sign);
            }
        }

        /// <summary>
        /// Like getTimeSpan, but time inside a split is taken off. past is the work counted so far,
        /// and each split's fromStart and toFinish ticks are compared with it, so splits are read
        /// as positions on that running work total; each day subtracts its overlap with the first
        /// split in list order that ends after past.
        /// </summary>
        internal TimeSpan getDuration(DateTime start, DateTime finish, List<Task.Split> splits) {
            if (start.Ticks >= finish.Ticks) {
                return TimeSpan.Zero;
            } else {
                long result = 0L;
                long past = 0L;
                DateTime day1 = start.Date;
                DateTime day2 = finish.Date;
                if (day1 < day2) {
                    long duration = getRemainingWork(start);
                    long diff = RemainingDiff(past, duration, splits);
                    past += duration;
                    result += duration;
                    result -= diff;
                    start = day1.AddDays(1);
                    while (start < day2) {
                        duration = getRemainingWork(start);
                        diff = RemainingDiff(past, duration, splits);
                        past += duration;
                        result += duration;
                        result -= diff;
                        start = start.AddDays(1);
                    }
                }
                result += getWork(start, finish);
                return TimeSpan.FromTicks(result);
            }
        }

        internal DateTime getDate(DateTime date, TimeSpan span, List<Task.Split> splits) {
            // Same dispatch as getDate without splits; the split variants stretch the span by the
            // split time they cross.
            if (span.Ticks == 0) return date;
            if (span.Ticks < 0)
                return getPreviousDate(date, span, splits);
            else
                return getNextDate(date, span, splits);
        }

        /// <summary>
        /// As in getNextDate, whole days are consumed while the span, grown by the day's split
        /// overlap, exceeds the day's work; the overlap is added back because split time does not
        /// count as work done. On the final day RemainingFinish adds the distance from past to the
        /// end of a split beginning within the remaining span, and getNextTime places the total.
        /// </summary>
        private DateTime getNextDate(DateTime from, TimeSpan span, List<Task.Split> splits) {
            long duration = span.Ticks;
            long past = 0L;
            long fr = from.Ticks;
            while (duration > 0) {
                long work = getRemainingWorkFromTicks(fr);
                long diff = RemainingDiff(past, work, splits);
                if (duration + diff > work) {
                    duration -= work;
                    duration += diff;
                    fr = fr - (fr % TimeSpan.TicksPerDay) + TimeSpan.TicksPerDay;
                    past += work;
                } else {
                    diff = RemainingFinish(past, duration, splits);
                    from = getNextTime(new DateTime(fr), new TimeSpan(duration + diff));
                    fr = from.Ticks;
                    duration = 0L;
                }
            }
            return new DateTime(fr);
        }

        /// <summary>
        /// Backward counterpart: past starts at the span plus the length of every split and counts
        /// down by each day's work, so positions are measured back from the end of the stretched
        /// span; PastDiff and PastStart play the roles RemainingDiff and RemainingFinish play going
        /// forward.
        /// </summary>
        private DateTime getPreviousDate(DateTime to, TimeSpan span, List<Task.Split> splits) {
            long duration = span.Negate().Ticks;
            long past = duration;
            foreach (Task.Split s in splits) past += s.Span().Ticks;
            while (duration > 0) {
                if (to == to.Date) to = to.AddDays(-1).Date;
                long work = getActualWork(to);
                long diff = PastDiff(past, work, splits);
                if (duration + diff > work) {
                    duration -= work;
                    duration += diff;
                    to = to.Date;
                    past -= work;
                } else {
                    diff = PastStart(past, duration, splits);
                    to = getPreviousTime(to, new TimeSpan(duration + diff));
                    duration = 0L;
                }
            }
            return to;
        }

        /// <summary>
        /// Overlap in ticks between the window past to past + duration and the first split in list
        /// order that ends after past; 0 when that split starts at or after the window's end.
        /// Window 100–200 with split 150–300 gives 200 − 150 = 50.
        /// </summary>
        private long RemainingDiff(long past, long duration, List<Task.Split> splits) {
            foreach (Task.Split s in splits) {
                if (s.toFinish.Ticks > past) {
                    if (s.fromStart.Ticks >= (past + duration)) return 0L;
                    return (Math.Min(past + duration, s.toFinish.Ticks) - Math.Max(past, s.fromStart.Ticks));
                }
            }
            return 0L;
        }

        /// <summary>
        /// For the same first split, the distance from past to the split's end when the split
        /// starts inside the window: window 100–200 with split 150–300 gives 300 − 100 = 200.
        /// </summary>
        private long RemainingFinish(long past, long duration, List<Task.Split> splits) {
            foreach (Task.Split s in splits) {
                if (s.toFinish.Ticks > past) {
                    if (s.fromStart.Ticks >= (past + duration)) return 0L;
                    return (s.toFinish.Ticks - past);
                }
            }
            return 0L;
        }

        /// <summary>
        /// Backward window past − duration to past: the overlap with the first split in list order
        /// that starts before past, 0 when that split ends at or before the window's start. Window
        /// 100–200 with split 50–150 gives 150 − 100 = 50.
        /// </summary>
        private long PastDiff(long past, long duration, List<Task.Split> splits) {
            foreach (Task.Split s in splits) {
                if (past > s.fromStart.Ticks) {
                    if ((past - duration) >= s.toFinish.Ticks) return 0L;
                    return (Math.Min(past, s.toFinish.Ticks) - Math.Max(past - duration, s.fromStart.Ticks));
                }
            }
            return 0L;
        }

        /// <summary>
        /// Distance back from past to the start of the first split starting before past, when the
        /// split reaches into the window: window 100–200 with split 50–150 gives 200 − 50 = 150.
        /// </summary>
        private long PastStart(long past, long duration, List<Task.Split> splits) {
            foreach (Task.Split s in splits) {
                if (past > s.fromStart.Ticks) {
                    if ((past - duration) >= s.toFinish.Ticks) return 0L;
                    return (past - s.fromStart.Ticks);
                }
            }
            return 0L;
        }

        /// <summary>
        /// Counts only this calendar's own list, not a base's; GetDate's fast paths and
        /// SetSaveStandard depend on that.
        /// </summary>
        public bool HasExceptions() {
            return m_exceptions.Count > 0;
        }

        /// <summary>
        /// Snapshot for RestoreExceptions: each exception is cloned with its Index kept, under keys
        /// 0, 1, 2 and so on in list order.
        /// </summary>
        public SortedList CloneExceptions() {
            SortedList list = new SortedList();
            foreach (MPXCalendarException ex in Exceptions) {
                MPXCalendarException ae = ex.Clone();
                ae.Index = ex.Index;
                list.Add(list.Count, ae);
            }
            return list;
        }

        /// <summary>
        /// Replaces the list object itself, so a list obtained earlier from Exceptions no longer
        /// belongs to this calendar.
        /// </summary>
        public void RestoreExceptions(SortedList list) {
            m_exceptions = list.Values.Cast<MPXCalendarException>().ToList();
            m_CalendarHoursCache.ClearCache();
        }

        public bool HasWorkWeeks() {
            return m_weeks.Count > 0;
        }

        /// <summary>
        /// Snapshot for RestoreWorkWeeks, built the same way as CloneExceptions.
        /// </summary>
        public SortedList CloneWorkWeeks() {
            SortedList list = new SortedList();
            foreach (MPXCalendarWorkWeek ww in WorkWeeks) {
                MPXCalendarWorkWeek aww = ww.Clone();
                aww.Index = ww.Index;
                list.Add(list.Count, aww);
            }
            return list;
        }

        public void RestoreWorkWeeks(SortedList list) {
            // Replaces the list object itself, so a list obtained earlier from WorkWeeks no longer
            // belongs to this calendar.
            m_weeks = list.Values.Cast<MPXCalendarWorkWeek>().ToList();
            m_CalendarHoursCache.ClearCache();
        }

        /// <summary>
        /// Working time between two instants in the unit of IntervalTotal, order not mattering. On
        /// one day it is the difference of the two untilEnd values of that day's hours; across days
        /// it is untilEnd at the start plus fromStart at the finish plus the IntervalTotal of each
        /// day strictly between.
        /// </summary>
        public Double GetIntervalDuration(DateTime start, DateTime finish) {
            Double work = 0.0;
            DateTime day1, day2;
            if (start > finish) {
                DateTime end = finish;
                finish = start;
                start = end;
            }
            if (start.Date == finish.Date) {
                MPXCalendarHours calHours = getCalHours(start);
                work = calHours.untilEnd(start) - calHours.untilEnd(finish);
            } else {
                MPXCalendarHours calHoursStart = getCalHours(start);
                MPXCalendarHours calHoursFinish = getCalHours(finish);
                work = calHoursStart.untilEnd(start) + calHoursFinish.fromStart(finish);
            }
            day1 = start.Date.AddDays(1);
            day2 = finish.Date;
            for (DateTime day = day1; day < day2; day = day.AddDays(1)) {
                work += getCalHours(day).IntervalTotal;
            }
            return work;
        }

        /// <summary>
        /// Same sum as GetIntervalDuration, returning true as soon as any working time is found and
        /// false when the whole range has none.
        /// </summary>
        public bool isWorkingRange(DateTime start, DateTime finish) {
            Double work = 0.0;
            DateTime day1, day2;
            if (start > finish) {
                DateTime end = finish;
                finish = start;
                start = end;
            }
            if (start.Date == finish.Date) {
                MPXCalendarHours calHours = getCalHours(start);
                work = calHours.untilEnd(start) - calHours.untilEnd(finish);
            } else {
                MPXCalendarHours calHoursStart = getCalHours(start);
                MPXCalendarHours calHoursFinish = getCalHours(finish);
                work = calHoursStart.untilEnd(start) + calHoursFinish.fromStart(finish);
            }
            if (work > 0.0) return true;
            day1 = start.Date.AddDays(1);
            day2 = finish.Date;
            for (DateTime day = day1; day < day2; day = day.AddDays(1)) {
                work += getCalHours(day).IntervalTotal;
                if (work > 0.0) return true; ;
            }
            return false;
        }

        /// <summary>
        /// A date works when its resolved hours, exceptions and work weeks included, have a total
        /// above 0; the m_days flags are not read.
        /// </summary>
        public bool isWorkingDate(DateTime date) {
            return getCalHours(date).IntervalTotal > 0;
        }

        public bool IsWorkingDate(DateTime date, out MPXCalendarHours calHours) {
            calHours = getCalHours(date);
            return (calHours.IntervalTotal > 0);
        }

        public bool IsWorkingDate(long dayTicks, out MPXCalendarHours calHours) {
            calHours = GetCalHours(dayTicks);
            return (calHours.IntervalTotal > 0);
        }

        /// <summary>
        /// Skips forward, landing on midnights, over days where untilEnd of the time is 0, up to
        /// MaxDate, then moves the time into working time: before the first start to FromTime1, in
        /// a gap after an interval to the next start. A time inside an interval is kept, so 12:30
        /// on 8–12, 13–17 becomes 13:00 while 10:00 stays.
        /// </summary>
        public DateTime getNextWorkingDate(DateTime _start) {
            DateTime start = _start;
            MPXCalendarHours iH = getCalHours(start);
            while ((iH.untilEnd(start) == 0) && (start < MaxDate)) {
                start = start.AddDays(1).Date;
                iH = getCalHours(start);
            }
            long ticks = start.Ticks % TimeSpan.TicksPerDay;
            if (ticks <= iH.FromTime1.Ticks) {
                ticks = iH.FromTime1.Ticks;
            } else if ((ticks > iH.ToTime1.Ticks) && (ticks <= iH.FromTime2.Ticks)) {
                ticks = iH.FromTime2.Ticks;
            } else if ((ticks > iH.ToTime2.Ticks) && (ticks <= iH.FromTime3.Ticks)) {
                ticks = iH.FromTime3.Ticks;
            }
            return new DateTime(start.Date.Ticks + ticks);
        }

        /// <summary>
        /// Length of Monday's stored working hours (index 1), taken from this calendar's own array.
        /// </summary>
        internal TimeSpan GetDefaultDuration() {
            return TimeSpan.FromHours(Hours[1].IntervalTotal);
        }

        /// <summary>
        /// Does nothing for a null target, for a base calendar, for a target that is not a base
        /// calendar, or for the current base. Days whose hours object is the very one of the
        /// current base, inherited through the constructor's array copy, take the new base's hours
        /// and flag; days with their own hours keep them. The base fields then point at the new
        /// calendar and the cache is cleared.
        /// </summary>
        internal void ChangeBaseCalendar(MPXCalendar baseCalendar) {
            if (baseCalendar == null) return;
            if (IsBaseCalendar || !baseCalendar.IsBaseCalendar) return;
            var currentBaseCalendar = BaseCalendar;
            if (baseCalendar == currentBaseCalendar) return;

            for (int i = 0; i < currentBaseCalendar.Hours.Count(); i++) {
                if (ReferenceEquals(Hours[i], currentBaseCalendar.Hours[i])) {
                    Hours[i] = baseCalendar.Hours[i];
                    Days[i] = baseCalendar.Days[i];
                }
            }
            m_BaseCalendar = baseCalendar;
            m_BaseCalendarName = baseCalendar.Name;
            m_BaseCalendarUniqueID = baseCalendar.UniqueID;
            m_CalendarHoursCache.ClearCache();
        }

        /// <summary>
        /// Writes this calendar into the file's TBkndCal entries. SetSaveStandard runs first, since
        /// m_isStandard and m_standard feed the meta flags and the calendar data. Each meta step
        /// records the value at byte 12 or 20 of the existing meta entry as its row's offset and
        /// raises that value by the size of what the matching data step adds.
        /// </summary>
        internal void SetData() {
            SetSaveStandard();
            AddCalendarFixedMeta();
            AddCalendarFixedData();
            AddCalendarFixed2Meta();
            AddCalendarFixed2Data();
            AddCalendarVarMeta();
            AddCalendarVar2Data();
        }

        /// <summary>
        /// The calendar with UniqueID 1 adds no row; AddCalendarFixedMeta writes its flags into the
        /// existing entry instead. Every other calendar also sets the ints at 0x40 and 0x44 of the
        /// existing data to -1 before its row is passed on.
        /// </summary>
        internal void AddCalendarFixedData() {
            if (UniqueID == 1) return;
            byte[] fdata, fdmeta;
            string entryPath = @"TBkndCal";
            string entryName = @"FixedData";
            int size = 3 * 4;
            fdata = ParentFile.GetDocumentEntry(1, entryPath, entryName);
            fdmeta = new byte[size];
            // The 12-byte row is uid at 0, base uid at 4 and resource ID at 8, matching
            // SetFixedField.
            MPPUtility.setInt(fdata, 0x40, -1);
            MPPUtility.setInt(fdata, 0x44, -1);

            SetFixedField(8, fdmeta);// uid
            SetFixedField(0, fdmeta);// uid of base calendar
            SetFixedField(4, fdmeta);// task or resource id
            ParentFile.SetDocumentEntry(1, entryPath, entryName, fdata, fdmeta);
        }

        /// <summary>
        /// Builds a 10-byte meta row for the new FixedData row: its offset is the value at byte 12
        /// before that grows by the 12-byte row, and the int at 8 grows by one. The flags at 2 and
        /// 8 depend on whether this is a base calendar and, for one, on m_isStandard.
        /// </summary>
        internal void AddCalendarFixedMeta() {
            string entryPath = @"TBkndCal";
            string entryName = @"FixedMeta";
            byte[] fdata;
            byte[] fmeta;
            int size = 10;
            fdata = ParentFile.GetDocumentEntry(1, entryPath, entryName);
            int offset = MPPUtility.getInt(fdata, 12);

            MPPUtility.IntAdd(fdata, 8, 1);
            MPPUtility.IntAdd(fdata, 12, 3 * 4);

            fmeta = new byte[size];
            MPPUtility.setShort(fmeta, 2, (Int16)(m_IsBaseCalendar ? (m_isStandard ? 0x01 : 0x02) : 0x01));
            MPPUtility.setInt(fmeta, 4, offset);
            MPPUtility.setShort(fmeta, 8, (Int16)(m_IsBaseCalendar ? (m_isStandard ? 0x8F : 0xCF) : 0x4E));
            // For UniqueID 1 the row is dropped, both counters are set back, and the two flags are
            // written into bytes 58 and 64 of the existing FixedMeta instead.
            if (UniqueID == 1) {
                fmeta = new byte[0];
                MPPUtility.IntAdd(fdata, 8, -1);
                MPPUtility.IntAdd(fdata, 12, -1 * 3 * 4);
                MPPUtility.setShort(fdata, 58, (Int16)(m_isStandard ? 0x01 : 0x02));
                MPPUtility.setShort(fdata, 64, (Int16)(m_isStandard ? 0x8F : 0xCF));
            }
            ParentFile.SetDocumentEntry(1, entryPath, entryName, fdata, fmeta);
        }

        /// <summary>
        /// Builds a 48-byte record whose first 16 bytes repeat the two longs at offset 192 of the
        /// existing data. Byte 3 is then 0x84 plus the number of 48-byte records after the first
        /// 192 bytes, and byte 2 is 0xaa; ID1 and ID2 are read back after those bytes are written,
        /// so ID1 includes them.
        /// </summary>
        internal void AddCalendarFixed2Data() {
            if (UniqueID == 1) return;
            string entryPath = @"TBkndCal";
            string entryName = @"Fixed2Data";
            int minDataSize = 192;
            byte[] f2data = ParentFile.GetDocumentEntry(1, entryPath, entryName);
            byte[] f2dmeta;
            int length, items;
            long id1, id2;

            f2dmeta = new byte[48];

            length = f2dmeta.Length;
            items = (f2data.Length - minDataSize) / length;
            int bflag1 = 0x84;
            int bflag2 = 0xaa;

            id1 = MPPUtility.getLong(f2data, minDataSize);
            id2 = MPPUtility.getLong(f2data, minDataSize + 8);
            MPPUtility.setLong(f2dmeta, 0, id1);
            MPPUtility.setLong(f2dmeta, 8, id2);
            MPPUtility.setByte(f2dmeta, 3, (byte)(bflag1 + items));
            MPPUtility.setByte(f2dmeta, 2, (byte)bflag2);

            ID1 = MPPUtility.getLong(f2dmeta, 0);
            ID2 = MPPUtility.getLong(f2dmeta, 8);

            ParentFile.SetDocumentEntry(1, entryPath, entryName, f2data, f2dmeta);
        }

        /// <summary>
        /// Meta row for the Fixed2Data record: the offset is the value at 12 before it grows by 48
        /// (3 * 4 * 4, the record's size), and the count at 8 grows by one. Skipped for UniqueID 1,
        /// like the record itself.
        /// </summary>
        internal void AddCalendarFixed2Meta() {
            if (UniqueID == 1) return;
            string entryPath = @"TBkndCal";
            string entryName = @"Fixed2Meta";
            byte[] newMeta = ParentFile.GetDocumentEntry(1, entryPath, entryName);
            int items = 10;
            byte[] fmeta = new byte[items];
            int offset = MPPUtility.getInt(newMeta, 12);

            MPPUtility.IntAdd(newMeta, 8, 1);
            MPPUtility.IntAdd(newMeta, 12, 3 * 4 * 4);

            MPPUtility.setInt(fmeta, 0, 0);
            MPPUtility.setInt(fmeta, 4, offset);
            MPPUtility.setShort(fmeta, 8, 46);

            ParentFile.SetDocumentEntry(1, entryPath, entryName, newMeta, fmeta);
        }

        /// <summary>
        /// Appends the calendar data, then the name, each with a 4-byte length in front through
        /// addKey; for UniqueID 1 the existing data is replaced by an empty array. An empty
        /// CalendarData result, as for a standard calendar, adds nothing.
        /// </summary>
        internal void AddCalendarVar2Data() {
            string entryPath = @"TBkndCal";
            string entryName = @"Var2Data";
            byte[] nvdata = ParentFile.GetDocumentEntry(1, entryPath, entryName);
            byte[] vdata = new byte[0];
            if (UniqueID == 1) {
                nvdata = new byte[0];
            }
            SetVarField(CALENDAR_DATA, ref vdata);
            SetVarField(CALENDAR_NAME, ref vdata);
            ParentFile.SetDocumentEntry(1, entryPath, entryName, nvdata, vdata);
        }

        /// <summary>
        /// Makes one 12-byte row per field. The data row is made first, so it takes the current
        /// offset and the name row the one after the data and its length prefix, matching the order
        /// AddCalendarVar2Data writes; in the combined meta the name row comes first. For UniqueID
        /// 1, a 12-byte row at 0x18 is cut out of the existing meta first, the count at 8 lowered
        /// and the value at 20 zeroed.
        /// </summary>
        internal void AddCalendarVarMeta() {
            string entryPath = @"TBkndCal";
            string entryName = @"VarMeta";
            int offset = 0x18;
            byte[] nvmeta = ParentFile.GetDocumentEntry(1, entryPath, entryName);
            byte[] vmeta, vmeta1, vmeta2;
            if (UniqueID == 1) {
                byte[] nvmeta2 = new byte[nvmeta.Length - 12];
                Buffer.BlockCopy(nvmeta, 0, nvmeta2, 0, offset);
                Buffer.BlockCopy(nvmeta, offset + 12, nvmeta2, offset, nvmeta2.Length - offset);
                MPPUtility.IntAdd(nvmeta2, 8, -1);
                MPPUtility.setInt(nvmeta2, 20, 0);
                nvmeta = nvmeta2;
            }
            vmeta1 = SetVarMetaField(CALENDAR_DATA, nvmeta);
            vmeta2 = SetVarMetaField(CALENDAR_NAME, nvmeta);
            vmeta = new byte[vmeta1.Length + vmeta2.Length];

            Buffer.BlockCopy(vmeta2, 0, vmeta, 0, vmeta2.Length);
            Buffer.BlockCopy(vmeta1, 0, vmeta, vmeta2.Length, vmeta1.Length);
            ParentFile.SetDocumentEntry(1, entryPath, entryName, nvmeta, vmeta);

        }

        /// <summary>
        /// For a derived calendar the stored base ID is set to the ID of the base BaseCalendar
        /// resolves; base calendars keep theirs.
        /// </summary>
        internal void UpdateBaseUID() {
            if (IsBaseCalendar == false) m_BaseCalendarUniqueID = BaseCalendar.UniqueID;
        }

        /// <summary>
        /// fieldId 0 writes the base UniqueID at byte 4, using 0 when it is not positive; 4 writes
        /// ResourceID at byte 8; 8 writes UniqueID at byte 0. Other IDs write nothing.
        /// </summary>
        internal void SetFixedField(int fieldId, byte[] data) {
            switch (fieldId) {
                case 0:
                    int inx = (m_BaseCalendarUniqueID > 0 ? m_BaseCalendarUniqueID : 0);
                    MPPUtility.setInt(data, 0x4, inx);
                    break;
                case 4:
                    MPPUtility.setInt(data, 0x8, m_ResourceID);
                    break;
                case 8:
                    MPPUtility.setInt(data, 0, m_UniqueID);
                    break;
            }
        }

        /// <summary>
        /// Appends the encoded calendar data or the name encoded by ParentFile.getData; any other
        /// field ID changes nothing.
        /// </summary>
        internal void SetVarField(int fieldId, ref byte[] data) {
            byte[] key;
            switch (fieldId) {
                case CALENDAR_DATA:
                    key = CalendarData();
                    addKey(ref data, key);
                    break;
                case CALENDAR_NAME:
                    key = ParentFile.getData(m_Name, true);
                    addKey(ref data, key);
                    break;
            }
        }

        /// <summary>
        /// Returns the 12-byte meta row for one field and updates the counters in oldData: the
        /// value at 20 becomes the row's offset and then grows by the field's length plus 4, and
        /// the int at 8 grows by one. Empty calendar data gives an empty row and leaves oldData
        /// alone. The row holds UniqueID at 0, the offset at 4 and a field mark at 8: 8 for data, 1
        /// for the name.
        /// </summary>
        internal byte[] SetVarMetaField(int fieldId, byte[] oldData) {
            byte[] newMeta = new byte[12];
            int offset = MPPUtility.getInt(oldData, 20);
            switch (fieldId) {
                case CALENDAR_DATA:
                    byte[] key = CalendarData();
                    if (key.Length == 0) return new byte[0];
                    MPPUtility.IntAdd(oldData, 20, key.Length + 4);
                    MPPUtility.setShort(newMeta, 8, 0x08);
                    break;
                case CALENDAR_NAME:
                    byte[] nameData = ParentFile.getData(m_Name, true);
                    MPPUtility.IntAdd(oldData, 20, nameData.Length + 4);
                    MPPUtility.setShort(newMeta, 8, 0x01);
                    break;
            }
            MPPUtility.setInt(newMeta, 0, m_UniqueID);
            MPPUtility.setInt(newMeta, 4, offset);
            MPPUtility.setShort(newMeta, 10, 0xd40);
            MPPUtility.IntAdd(oldData, 8, 1);
            return newMeta;
        }

        /// <summary>
        /// Appends value with a 4-byte length in front and returns the bytes added; an empty value
        /// adds nothing and returns 0. A 6-byte value on 10 bytes of data gives 20 bytes, with the
        /// length at 10 and the value from 14.
        /// </summary>
        internal Int32 addKey(ref byte[] data, byte[] value) {
            if (value.Length == 0) return 0;
            int size = value.Length + 4;
            byte[] newData = new byte[data.Length + size];
            Buffer.BlockCopy(data, 0, newData, 0, data.Length);
            MPPUtility.setInt(newData, data.Length, value.Length);
            Buffer.BlockCopy(value, 0, newData, data.Length + 4, value.Length);
            data = newData;
            return size;
        }

        /// <summary>
        /// set default calendar hours
        /// </summary>
        private void SetSaveStandard() {
            // The one the last save built is let go, so its file no longer signals it.
            m_standard?.Dispose();
            // m_standard stays after the save, because AddDefaultWeekData marks a base calendar's
            // weekdays against it. m_isStandard is true only when all seven days match the US
            // standard in flags and times and this calendar has no exceptions or work weeks of its
            // own.
            m_standard = new MPXCalendar(m_ParentFile);
            m_standard.SetUSStandard();
            m_isStandard = SameCalendar(m_standard) && !HasExceptions() && !HasWorkWeeks();
        }

        /// <summary>
        /// Compares weekday flags and times with a temporary calendar filled by SetStandard; the
        /// using declaration disposes it at the end of the method, which removes it from the file's
        /// event.
        /// </summary>
        internal bool IsStandard() {
            using MPXCalendar standard = new MPXCalendar(m_ParentFile);
            standard.SetStandard();
            return SameCalendar(standard);
        }

        /// <summary>
        /// Same comparison against a temporary calendar filled by SetUSStandard.
        /// </summary>
        internal bool IsUSStandard() {
            using MPXCalendar standard = new MPXCalendar(m_ParentFile);
            standard.SetUSStandard();
            return SameCalendar(standard);
        }

        /// <summary>
        /// True when each of the seven days has the same flag and the same six interval bounds as
        /// standard; the loop stops at the first difference.
        /// </summary>
        public bool SameCalendar(MPXCalendar standard) {
            bool same = true;
            for (int i = 0; i < 7; i++) {
                same &= SameDay(i, standard);
                if (!same) {
                    break;
                }
            }
            return same;
        }

        public bool SameDay(int index, MPXCalendar standard) {
            return m_days[index] == standard.m_days[index] && SameHours(m_hours[index], standard.m_hours[index]);
        }

        /// <summary>
        /// A null on either side counts as different. Only the six bounds are compared, not the
        /// stored interval lengths or totals.
        /// </summary>
        private bool SameHours(MPXCalendarHours hours1, MPXCalendarHours hours2) {
            if (hours1 == null || hours2 == null) return false;
            return hours1.FromTime1 == hours2.FromTime1 &&
                   hours1.ToTime1 == hours2.ToTime1 &&
                   hours1.FromTime2 == hours2.FromTime2 &&
                   hours1.ToTime2 == hours2.ToTime2 &&
                   hours1.FromTime3 == hours2.FromTime3 &&
                   hours1.ToTime3 == hours2.ToTime3;
        }

        /// <summary>
        /// Writes seven 60-byte day records, Sunday first. A base calendar marks each day against
        /// m_standard, so SetSaveStandard must have run; a derived calendar marks them against its
        /// base read from the field, which must already be resolved.
        /// </summary>
        private void AddDefaultWeekData(List<byte[]> dataList) {
            byte[] dayOfWeek;
            MPXCalendar standardCalendar = m_IsBaseCalendar ? m_standard : m_BaseCalendar;

            int dowSize = 60;
            for (int loop = 0; loop < 7; loop++) {
                dayOfWeek = new byte[dowSize];
                SetCalendarHoursData(dayOfWeek, 0, m_hours[loop], standardCalendar.m_hours[loop]);
                dataList.Add(dayOfWeek);
            }
        }

        /// <summary>
        /// Layout from offset: a bool at 0 telling whether the hours equal standardHours, the count
        /// of used intervals at 2, the total at 4, start times at 8, 10 and 12, lengths at 20, 24
        /// and 28, and running totals at 40, 44 and 48. For 8–12 and 13–17 that is count 2, lengths
        /// 4 and 4, running totals 4 and 8. Without standardHours the bool is false.
        /// </summary>
        private void SetCalendarHoursData(byte[] data, Int32 offset, MPXCalendarHours hours, MPXCalendarHours standardHours = null) {
            Int16 workedIntervals = 0;
            MPPUtility.setBool(data, offset, SameHours(hours, standardHours));

            if (hours.Interval1 > 0.0) {
                workedIntervals++;
                MPPUtility.setTime(data, offset + 8, hours.FromTime1);
                MPPUtility.setDuration(data, offset + 20, hours.Interval1);
                MPPUtility.setDuration(data, offset + 40, hours.Interval1);
            }
            if (hours.Interval2 > 0.0) {
                workedIntervals++;
                MPPUtility.setTime(data, offset + 10, hours.FromTime2);
                MPPUtility.setDuration(data, offset + 24, hours.Interval2);
                MPPUtility.setDuration(data, offset + 44, hours.Interval1 + hours.Interval2);
            }
            if (hours.Interval3 > 0.0) {
                workedIntervals++;
                MPPUtility.setTime(data, offset + 12, hours.FromTime3);
                MPPUtility.setDuration(data, offset + 28, hours.Interval3);
                MPPUtility.setDuration(data, offset + 48, hours.Interval1 + hours.Interval2 + hours.Interval3);
            }
            MPPUtility.setShort(data, offset + 2, workedIntervals);
            MPPUtility.setDuration(data, offset + 4, hours.IntervalTotal);
        }


        /// <summary>
        /// Writes the exception count, then per exception a 92-byte record and, when it has a
        /// SaveName, the name padded to 4 bytes. From byte 12 the record holds the exception's own
        /// hours, since an exception is passed as its MPXCalendarHours; 72 holds Units and 76 to 79
        /// the fields of that recurrence type.
        /// </summary>
        private void AddExceptionsData(List<byte[]> dataList) {
            byte[] list = new byte[4];
            MPPUtility.setInt(list, 0, m_exceptions.Count);
            dataList.Add(list);

            if (HasExceptions()) {
                byte[] data;
                Int32 offset = 92;
                Int32 length = 0;
                foreach (MPXCalendarException item in m_exceptions) {
                    data = new byte[offset];
                    // flag is 0 for a Daily exception and 1 for every recurring type.
                    Int32 flag = (Int32)(item.Units == MPXCalendarException.RecurrenceType.Daily ? 0 : 1);
                    // Runs before Occurrences is read so the stored count matches the exception's
                    // current settings.
                    item.setOccurrences();
                    MPPUtility.setDateShort(data,   0, item.FromDate);
                    MPPUtility.setDateShort(data,   2, item.ToDate);
                    MPPUtility.setInt(data,         4, item.Occurrences);
                    MPPUtility.setInt(data,         8, flag);
                    SetCalendarHoursData(data, 12, item);
                    MPPUtility.setInt(data, 72, (int)item.Units);
                    switch (item.Units) {
                        case MPXCalendarException.RecurrenceType.Daily:
                            MPPUtility.setInt(data, 76, 
                                m_IsBaseCalendar ? -1 : 0x3EF1C000);
                            break;
                        case MPXCalendarException.RecurrenceType.Weekly:
                            MPPUtility.setShort(data, 76, (Int16)item.WeekDays);
                            MPPUtility.setShort(data, 78, (Int16)item.Every);
                            break;
                        case MPXCalendarException.RecurrenceType.Monthly:
                            MPPUtility.setByte(data, 76, (byte)item.MonthDay.Day);
                            MPPUtility.setShort(data, 78, (Int16)item.Every);
                            break;
                        case MPXCalendarException.RecurrenceType.MonthlyAdv:
                            MPPUtility.setByte(data, 76, (byte)item.MonthWeek);
                            MPPUtility.setByte(data, 77, (byte)((Int16)item.WeekDay + 3));
                            MPPUtility.setShort(data, 78, (Int16)item.Every);
                            break;
                        case MPXCalendarException.RecurrenceType.Yearly:
                            // Months are stored zero-based, so March is written as 2.
                            MPPUtility.setByte(data, 76, (byte)(item.YearDate.Month - 1));
                            MPPUtility.setByte(data, 77, (byte)item.YearDate.Day);
                            break;
                        case MPXCalendarException.RecurrenceType.YearlyAdv:
                            MPPUtility.setByte(data, 76, (byte)(item.YearMonth - 1));
                            MPPUtility.setByte(data, 77, (byte)item.MonthWeek);
                            MPPUtility.setByte(data, 78, (byte)((Int16)item.WeekDay + 3));
                            break;
                        default:
                            break;
                    }
 
                    MPPUtility.setInt(data, 80, 
                        length + (m_IsBaseCalendar ? 8 : 1)); //base calendar : 8, task calendar : 1
                    dataList.Add(data);
                    // data is already in dataList, but as the same array, so the name length
                    // written here still reaches the output.
                    if (!string.IsNullOrEmpty(item.SaveName)) {
                        byte[] name = m_ParentFile.getData(item.SaveName, true);
                        MPPUtility.setInt(data, 88, name.Length);
                        Align(ref name, 4);
                        dataList.Add(name);
                    }
                    // length numbers the exceptions from 0 for the value written at byte 80.
                    length++;
                }
            }
        }

        /// <summary>
        /// Writes the work-week count, then per week seven 60-byte day records marked against this
        /// calendar's own weekday hours, a 16-byte record with the from and to dates and the week's
        /// position, and the padded SaveName when there is one.
        /// </summary>
        private void AddWorkWeeksData(List<byte[]> dataList) {
            byte[] self = new byte[4];
            MPPUtility.setInt(self, 0, m_weeks.Count);
            dataList.Add(self);

            if (HasWorkWeeks()) {
                byte[] dayOfWeek, dates, bytes;
                Int32 dowSize = 60;
                Int32 dateSize = 4 * 4;
                Int32 offset = 0;
                foreach (MPXCalendarWorkWeek item in m_weeks) {
                    for (int loop = 0; loop < 7; loop++) {
                        dayOfWeek = new byte[dowSize];
                        SetCalendarHoursData(dayOfWeek, 0, item.Hours[loop], m_hours[loop]);
                        dataList.Add(dayOfWeek);
                    }
                    dates = new byte[dateSize];
                    MPPUtility.setDateShort(dates, 0, item.FromDate);
                    MPPUtility.setDateShort(dates, 2, item.ToDate);
                    MPPUtility.setInt(dates, 4, offset);
                    dataList.Add(dates);
                    if (!string.IsNullOrEmpty(item.SaveName)) {
                        bytes = m_ParentFile.getData(item.SaveName, true);
                        Align(ref bytes, 4);
                        dataList.Add(bytes);
                        // The name length goes into the dates record after it was added to
                        // dataList; being the same array, the change is still written.
                        MPPUtility.setInt(dates, 12, bytes.Length);
                    }
                    offset++;
                }
            }
        }

        /// <summary>
        /// A standard calendar writes no data at all; otherwise weekdays, exceptions and work weeks
        /// are joined in that order. m_isStandard comes from SetSaveStandard, so the answer
        /// reflects the state at the last save preparation.
        /// </summary>
        private byte[] CalendarData() {
            if (m_isStandard) return new byte[0];
            List<byte[]> data = new List<byte[]>();
            AddDefaultWeekData(data);
            AddExceptionsData(data);
            AddWorkWeeksData(data);
            return Combine(data);
        }

        /// <summary>
        /// Concatenates the parts in list order into one array sized to their total length.
        /// </summary>
        private byte[] Combine(List<byte[]> arrays) {
            byte[] rv = new byte[arrays.Sum(x => x.Length)];
            int offset = 0;
            foreach (byte[] array in arrays) {
                Buffer.BlockCopy(array, 0, rv, offset, array.Length);
                offset += array.Length;
            }
            return rv;
        }

        /// <summary>
        /// Pads with zero bytes up to the next multiple of step: 5 bytes with step 4 become 8, and
        /// a length already a multiple is left alone.
        /// </summary>
        private void Align(ref byte[] data, Int32 step) {
            if (data.Length % step != 0) {
                Int32 newLength = (data.Length / step + 1) * step;
                Array.Resize(ref data, newLength);
            }
        }



        /// <summary>
        /// Calendar without a file: Monday to Friday with default intervals, and no event
        /// subscription or cache sizing, so Dispose has no handler to remove.
        /// </summary>
        public MPXCalendar() {
            m_hours = new MPXCalendarHours[7];
            m_days = new int[7];
            m_exceptions = new List<MPXCalendarException>();
            m_weeks = new List<MPXCalendarWorkWeek>();

            SetUSStandard();
        }

        /// <summary>
        /// Empty calendar tied to file: all flags are 0, NON_WORKING, and every weekday's hours are
        /// null until SetStandard, SetUSStandard or addCalendarHours fill them; it subscribes to
        /// the file's event like the other constructors.
        /// </summary>
        public MPXCalendar(MPPFile file) {

            m_ParentFile = file;
            m_hours = new MPXCalendarHours[7];
            m_days = new int[7];
            m_exceptions = new List<MPXCalendarException>();
            m_weeks = new List<MPXCalendarWorkWeek>();

            m_ParentFile.OnInvalidateCalendarsCache += new EventHandler(OnInvalidateCalendarsCache);
            
            InitCalendarHoursCache();
        }

        /// <summary>
        /// Sizes the cache for 3650 days from the project start date. With no file, or when
        /// anything here throws, the cache is left as it was created.
        /// </summary>
        private void InitCalendarHoursCache() {
            try {
                if (m_ParentFile == null) {
                    return;
                }
                m_CalendarHoursCache.SetCacheCapacity(m_ParentFile.ProjectHeader.StartDate, 365 * 10 /* 10 Years */);
            }
            catch (Exception) { }
        }


        /// <summary>
        /// With the file's BaseStandardCalendar, all seven days get new hours with the file's
        /// default intervals and copy that calendar's flags, so non-working days carry default
        /// hours as well. Without it, Monday to Friday work with default intervals and the weekend
        /// hours stay as new objects.
        /// </summary>
        public void SetStandard() {
            MPXCalendar standardCalendar = m_ParentFile != null ? m_ParentFile.BaseStandardCalendar : null;

            if (standardCalendar != null) {
                for (int loop = 0; loop < 7; loop++) {
                    MPXCalendarHours hours = addCalendarHours(loop + 1);
                    hours.SetDefaultIntervals(m_ParentFile);
                    m_days[loop] = standardCalendar.Days[loop];
                }
            } else {
                SetWorkingDay(DayOfWeek_Sunday + 1, (short)NON_WORKING);
                SetWorkingDay(DayOfWeek_Monday + 1, (short)WORKING);
                SetWorkingDay(DayOfWeek_Tuesday + 1, (short)WORKING);
                SetWorkingDay(DayOfWeek_Wednesday + 1, (short)WORKING);
                SetWorkingDay(DayOfWeek_Thursday + 1, (short)WORKING);
                SetWorkingDay(DayOfWeek_Friday + 1, (short)WORKING);
                SetWorkingDay(DayOfWeek_Saturday + 1, (short)NON_WORKING);

                for (int loop = DayOfWeek_Sunday + 1; loop <= DayOfWeek_Saturday + 1; loop++) {
                    MPXCalendarHours hours = addCalendarHours(loop);
                    if (isWorkingDay(loop)) {
                        hours.SetDefaultIntervals(m_ParentFile);
                    }
                }
            }

            m_CalendarHoursCache.ClearCache();
        }

        /// <summary>
        /// Same week as the fallback in SetStandard, but SetDefaultIntervals is given 0 rather than
        /// the file; SetSaveStandard, IsUSStandard and the parameterless constructor build on it.
        /// </summary>
        public void SetUSStandard() {
            SetWorkingDay(DayOfWeek_Sunday + 1, (short)NON_WORKING);
            SetWorkingDay(DayOfWeek_Monday + 1, (short)WORKING);
            SetWorkingDay(DayOfWeek_Tuesday + 1, (short)WORKING);
            SetWorkingDay(DayOfWeek_Wednesday + 1, (short)WORKING);
            SetWorkingDay(DayOfWeek_Thursday + 1, (short)WORKING);
            SetWorkingDay(DayOfWeek_Friday + 1, (short)WORKING);
            SetWorkingDay(DayOfWeek_Saturday + 1, (short)NON_WORKING);

            for (int loop = DayOfWeek_Sunday + 1; loop <= DayOfWeek_Saturday + 1; loop++) {
                MPXCalendarHours hours = addCalendarHours(loop);
                if (isWorkingDay(loop)) {
                    hours.SetDefaultIntervals(0);
                }
            }
            m_CalendarHoursCache.ClearCache();
        }

        /// <summary>
        /// A second call returns at once, since IsDisposed is already set.
        /// </summary>
        public void Dispose() {
            if (IsDisposed) {
                return;
            }

            IsDisposed = true;
            // The handler is removed before the file reference is cleared; a calendar made without
            // a file has none. After Dispose, hours lookups are no longer possible, since the hours
            // array and cache are gone.
            if (m_ParentFile != null)
                m_ParentFile.OnInvalidateCalendarsCache -= new EventHandler(OnInvalidateCalendarsCache);

            m_ParentFile = null;
            m_BaseCalendar = null;

            m_exceptions.Clear();
            m_weeks.Clear();

            if (m_CalendarHoursCache != null) {
                m_CalendarHoursCache.Dispose();
                m_CalendarHoursCache = null;
            }

            m_hours = null;
        }
    }
}
