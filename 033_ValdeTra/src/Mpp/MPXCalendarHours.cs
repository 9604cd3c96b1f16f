/*
 * Holds up to three working intervals for one day. Each interval is a start and end time stored as
 * an offset from DateTime.MinValue, along with its length in hours, and a total covers all three.
 * Slots are filled from a base standard calendar, from per-culture defaults, by copying another
 * instance, or through the two SetInterval overloads, which strip the date part first.
 * SetInterval, CalculateIntervals and SetDefaultIntervals recompute IntervalTotal; the plain
 * property setters do not. untilEnd, fromStart and IntervalContains compare a date's time of day
 * against the stored ticks. The owning calendar is held only through a weak reference.
 */
using System;

namespace ValdeTra.Mpp {
    public class MPXCalendarHours {
        /// <summary>
        /// The reference is weak, so this object does not keep its calendar alive; ParentCalendar
        /// returns null once the calendar has been collected.
        /// </summary>
        private System.WeakReference<MPXCalendar> m_parentCalendar;

        /// <summary>
        /// Day numbers run from 1 (Sunday) to 7 (Saturday), one above System.DayOfWeek; callers
        /// index seven-slot arrays with Day - 1.
        /// </summary>
        public const int SUNDAY = 1;
        public const int MONDAY = 2;
        public const int TUESDAY = 3;
        public const int WEDNESDAY = 4;
        public const int THURSDAY = 5;
        public const int FRIDAY = 6;
        public const int SATURDAY = 7;

        /// <summary>
        /// Times are ticks past DateTime.MinValue, so a ToTime can exceed one day's ticks when an
        /// interval crosses midnight; the Interval fields are in hours.
        /// </summary>
        private DateTime m_FromTime1;
        private DateTime m_ToTime1;
        private double m_Interval1;
        private DateTime m_FromTime2;
        private DateTime m_ToTime2;
        private double m_Interval2;
        private DateTime m_FromTime3;
        private DateTime m_ToTime3;
        private double m_Interval3;
        private int m_Day;
        private double m_IntervalTotal;
        private MPPFile m_ParentFile;

        public virtual int Day {
            get { return m_Day; }
            set { m_Day = value; }
        }
        public virtual DateTime FromTime1 {
            get { return m_FromTime1; }
            set { m_FromTime1 = value; }
        }
        public virtual DateTime ToTime1 {
            get { return m_ToTime1; }
            set { m_ToTime1 = value; }
        }
        public virtual double Interval1 {
            get { return m_Interval1; }
            set { m_Interval1 = value; }
        }
        public virtual double Interval2 {
            get { return m_Interval2; }
            set { m_Interval2 = value; }
        }
        public virtual double Interval3 {
            get { return m_Interval3; }
            set { m_Interval3 = value; }
        }
        public virtual DateTime FromTime2 {
            get { return m_FromTime2; }
            set { m_FromTime2 = value; }
        }
        public virtual DateTime ToTime2 {
            get { return m_ToTime2; }
            set { m_ToTime2 = value; }
        }
        public virtual DateTime FromTime3 {
            get { return m_FromTime3; }
            set { m_FromTime3 = value; }
        }
        public virtual DateTime ToTime3 {
            get { return m_ToTime3; }
            set { m_ToTime3 = value; }
        }
        public virtual MPPFile ParentFile {
            get { return m_ParentFile; }
            set { m_ParentFile = value; }
        }
        /// <summary>
        /// This setter stores the value as given without summing the slots; CalculateIntervals
        /// recomputes it from the stored times.
        /// </summary>
        public virtual double IntervalTotal {
            get { return m_IntervalTotal; }
            set { m_IntervalTotal = value; }
        }

        public MPXCalendar ParentCalendar {
            get {
                if (m_parentCalendar.TryGetTarget(out MPXCalendar res)) {
                    return res;
                } else
                    return null;
            }
        }

        /// <summary>
        /// Starts with no working time: every slot at MinValue, zero hours, and Day = SUNDAY.
        /// </summary>
        public MPXCalendarHours(MPPFile _file, MPXCalendar _ParentCalendar) {
            this.m_parentCalendar = new WeakReference<MPXCalendar>(_ParentCalendar);
            this.m_ParentFile = _file;
            this.m_FromTime1 = DateTime.MinValue;
            this.m_ToTime1 = DateTime.MinValue;
            this.m_Interval1 = 0.0;
            this.m_FromTime2 = DateTime.MinValue;
            this.m_ToTime2 = DateTime.MinValue;
            this.m_Interval2 = 0.0;
            this.m_FromTime3 = DateTime.MinValue;
            this.m_ToTime3 = DateTime.MinValue;
            this.m_Interval3 = (0.0);
            this.m_IntervalTotal = (0.0);
            this.m_Day = SUNDAY;
        }

        /// <summary>
        /// Copies the slots, the total and Day from source, but binds the copy to the given file
        /// and calendar.
        /// </summary>
        public MPXCalendarHours(MPPFile _file, MPXCalendar _ParentCalendar, MPXCalendarHours source) {
            this.m_parentCalendar = new WeakReference<MPXCalendar>(_ParentCalendar);
            m_ParentFile = _file;
            this.m_FromTime1 = source.FromTime1;
            this.m_ToTime1 = source.ToTime1;
            this.m_Interval1 = (source.Interval1);
            this.m_FromTime2 = source.FromTime2;
            this.m_ToTime2 = source.ToTime2;
            this.m_Interval2 = (source.Interval2);
            this.m_FromTime3 = source.FromTime3;
            this.m_ToTime3 = source.ToTime3;
            this.m_Interval3 = (source.Interval3);
            this.m_IntervalTotal = (source.IntervalTotal);
            this.m_Day = source.Day;
        }

        /// <summary>
        /// Prefers the hours for this Day from the file's base standard calendar, then the defaults
        /// for the file's culture. A null file falls through to the default case of the culture
        /// switch through ID 0.
        /// </summary>
        public void SetDefaultIntervals(MPPFile file) {
            if (file != null) {
                if (file.BaseStandardCalendar != null) {
                    MPXCalendarHours stdHours = file.BaseStandardCalendar.getCalendarHours(Day);
                    SetIntervals(stdHours);
                } else {
                    SetDefaultIntervals(file.CultureID);
                }
            } else {
                SetDefaultIntervals(0);
            }
        }

        /// <summary>
        /// Each culture gets two intervals with whole-hour bounds, so TimeSpan.Hours gives their
        /// full length; it would drop any minutes. Slot 3 is cleared. In the default case, 8-12 and
        /// 13-17 give 4 + 4 = 8 hours in total.
        /// </summary>
        public void SetDefaultIntervals(int cid) {
            DateTime fromTime1, toTime1, fromTime2, toTime2;
            switch (cid) {
                case 1036://fr-FR
                    fromTime1 = new DateTime(1, 1, 1, 9, 0, 0);
                    toTime1 = new DateTime(1, 1, 1, 12, 0, 0);
                    fromTime2 = new DateTime(1, 1, 1, 14, 0, 0);
                    toTime2 = new DateTime(1, 1, 1, 18, 0, 0);
                    break;
                case 1031://de-DE
                    fromTime1 = new DateTime(1, 1, 1, 8, 0, 0);
                    toTime1 = new DateTime(1, 1, 1, 12, 0, 0);
                    fromTime2 = new DateTime(1, 1, 1, 13, 0, 0);
                    toTime2 = new DateTime(1, 1, 1, 17, 0, 0);
                    break;
                case 1040://it-IT
                    fromTime1 = new DateTime(1, 1, 1, 9, 0, 0);
                    toTime1 = new DateTime(1, 1, 1, 13, 0, 0);
                    fromTime2 = new DateTime(1, 1, 1, 14, 0, 0);
                    toTime2 = new DateTime(1, 1, 1, 18, 0, 0);
                    break;
                case 1049://ru-RU
                    fromTime1 = new DateTime(1, 1, 1, 9, 0, 0);
                    toTime1 = new DateTime(1, 1, 1, 13, 0, 0);
                    fromTime2 = new DateTime(1, 1, 1, 14, 0, 0);
                    toTime2 = new DateTime(1, 1, 1, 18, 0, 0);
                    break;
                case 3082://es-ES
                    fromTime1 = new DateTime(1, 1, 1, 9, 0, 0);
                    toTime1 = new DateTime(1, 1, 1, 13, 0, 0);
                    fromTime2 = new DateTime(1, 1, 1, 15, 0, 0);
                    toTime2 = new DateTime(1, 1, 1, 19, 0, 0);
                    break;
                // set the default times for other cultures.
                default:
                    fromTime1 = new DateTime(1, 1, 1, 8, 0, 0);
                    toTime1 = new DateTime(1, 1, 1, 12, 0, 0);
                    fromTime2 = new DateTime(1, 1, 1, 13, 0, 0);
                    toTime2 = new DateTime(1, 1, 1, 17, 0, 0);
                    break;
            }

            this.m_FromTime1 = fromTime1;
            this.m_ToTime1 = toTime1;
            this.m_Interval1 = (toTime1.Subtract(fromTime1).Hours);
            this.m_FromTime2 = fromTime2;
            this.m_ToTime2 = toTime2;
            this.m_Interval2 = (toTime2.Subtract(fromTime2).Hours);
            this.m_FromTime3 = DateTime.MinValue;
            this.m_ToTime3 = DateTime.MinValue;
            this.m_Interval3 = (0);
            // Total is the sum of the two intervals above.
            this.m_IntervalTotal = (this.m_Interval1 + this.m_Interval2);
        }

        public void SetDefaultIntervals() {
            SetDefaultIntervals(m_ParentFile);
        }   
        /// <summary>
        /// Copies the slots and the total but keeps this object's Day and parents.
        /// </summary>
        public void SetIntervals(MPXCalendarHours source) {
            this.m_FromTime1 = source.m_FromTime1;
            this.m_ToTime1 = source.m_ToTime1;
            this.m_Interval1 = (source.m_Interval1);
            this.m_FromTime2 = source.m_FromTime2;
            this.m_ToTime2 = source.m_ToTime2;
            this.m_Interval2 = (source.m_Interval2);
            this.m_FromTime3 = source.m_FromTime3;
            this.m_ToTime3 = source.m_ToTime3;
            this.m_Interval3 = (source.m_Interval3);
            this.m_IntervalTotal = (source.m_IntervalTotal);
        }

        /// <summary>
        /// The start keeps only its time of day, and the end is measured from the start's midnight.
        /// For example, 22:00 to 02:00 the next day stores 22:00 and 26:00 (1 day 2 h past
        /// MinValue), with 4 hours. Interval types other than the three named ones write slot 1.
        /// Afterwards the total is recomputed from all three slots.
        /// </summary>
        public void SetInterval(DateTime _FromTime, DateTime _ToTime, IntervalType _Type) {
            switch (_Type) {
                case IntervalType.Interval_1: {
                    this.m_FromTime1 = GetTime(_FromTime, _FromTime);
                    this.m_ToTime1 = GetTime(_ToTime, _FromTime);
                    this.m_Interval1 = (_ToTime.Ticks - _FromTime.Ticks) / 36000000000.0;

                    break;
                }
                case IntervalType.Interval_2: {
                    this.m_FromTime2 = GetTime(_FromTime, _FromTime);
                    this.m_ToTime2 = GetTime(_ToTime, _FromTime);
                    this.m_Interval2 = (_ToTime.Ticks - _FromTime.Ticks) / 36000000000.0;

                    break;
                }
                case IntervalType.Interval_3: {
                    this.m_FromTime3 = GetTime(_FromTime, _FromTime);
                    this.m_ToTime3 = GetTime(_ToTime, _FromTime);
                    this.m_Interval3 = (_ToTime.Ticks - _FromTime.Ticks) / 36000000000.0;

                    break;
                }
                default: {
                    this.m_FromTime1 = GetTime(_FromTime, _FromTime);
                    this.m_ToTime1 = GetTime(_ToTime, _FromTime);
                    this.m_Interval1 = (_ToTime.Ticks - _FromTime.Ticks) / 36000000000.0;
                    break;
                }
            }

            this.m_IntervalTotal = (this.m_Interval1 + this.m_Interval2 + this.m_Interval3);
        }
        /// <summary>
        /// Returns MinValue plus the distance of date from start's midnight.
        /// </summary>
        private DateTime GetTime(DateTime date, DateTime start) {
            DateTime ret = DateTime.MinValue;
            return ret.Add(date - start.Date);
        }
        /// <summary>
        /// Derives each slot's hours from its stored times; an unset slot has equal MinValue bounds
        /// and gives 0. Call this after assigning times through the properties.
        /// </summary>
        public void CalculateIntervals() {
            this.m_Interval1 = (this.m_ToTime1.Ticks - this.m_FromTime1.Ticks) / 36000000000.0;
            this.m_Interval2 = (this.m_ToTime2.Ticks - this.m_FromTime2.Ticks) / 36000000000.0;
            this.m_Interval3 = (this.m_ToTime3.Ticks - this.m_FromTime3.Ticks) / 36000000000.0;
            this.m_IntervalTotal = (this.m_Interval1 + this.m_Interval2 + this.m_Interval3);
        }

        /// <summary>
        /// Uses the same slot layout as the other overload, but the length arrives as ticks.
        /// </summary>
        public void SetInterval(DateTime _FromTime, long _Ticks, IntervalType _Type) {
            switch (_Type) {
                case IntervalType.Interval_1: {
                    // Start keeps only its time of day; the end below is that time of day plus
                    // _Ticks.
                    this.m_FromTime1 = new DateTime(_FromTime.Ticks - new DateTime(_FromTime.Year, _FromTime.Month, _FromTime.Day).Ticks);
                    this.m_Interval1 = (_Ticks / 36000000000.0);
                    this.m_ToTime1 = new DateTime(this.m_FromTime1.Ticks + _Ticks);

                    break;
                }
                case IntervalType.Interval_2: {
                    // When slot 2 would start exactly where slot 1 ends, slot 1 is extended and
                    // slot 2 is left unchanged: slot 1 at 08:00-12:00 plus a 4-hour block from
                    // 12:00 becomes 08:00-16:00 with 8 hours.
                    if (new DateTime(_FromTime.Ticks - new DateTime(_FromTime.Year, _FromTime.Month, _FromTime.Day).Ticks) == this.m_ToTime1) {
                        this.m_ToTime1 = new DateTime(this.m_ToTime1.Ticks + _Ticks);
                        this.m_Interval1 = this.m_Interval1 + (_Ticks / 36000000000.0);
                    } else {
                        this.m_FromTime2 = new DateTime(_FromTime.Ticks - new DateTime(_FromTime.Year, _FromTime.Month, _FromTime.Day).Ticks);
                        this.m_Interval2 = (_Ticks / 36000000000.0);
                        this.m_ToTime2 = new DateTime(this.m_FromTime2.Ticks + _Ticks);
                    }

                    break;
                }
                case IntervalType.Interval_3: {
                    this.m_FromTime3 = new DateTime(_FromTime.Ticks - new DateTime(_FromTime.Year, _FromTime.Month, _FromTime.Day).Ticks);
                    this.m_Interval3 = (_Ticks / 36000000000.0);
                    this.m_ToTime3 = new DateTime(this.m_FromTime3.Ticks + _Ticks);

                    break;
                }
                default: {
                    this.m_FromTime1 = new DateTime(_FromTime.Ticks - new DateTime(_FromTime.Year, _FromTime.Month, _FromTime.Day).Ticks);
                    this.m_Interval1 = (_Ticks / 36000000000.0);
                    this.m_ToTime1 = new DateTime(this.m_FromTime1.Ticks + _Ticks);
                    break;
                }
            }

            this.m_IntervalTotal = (this.m_Interval1 + this.m_Interval2 + this.m_Interval3);
        }
        /// <summary>
        /// Also resets Day to SUNDAY, unlike SetIntervals, which leaves Day alone.
        /// </summary>
        public void ClearIntervals() {
            this.m_FromTime1 = DateTime.MinValue;
            this.m_ToTime1 = DateTime.MinValue;
            this.m_Interval1 = (0);
            this.m_FromTime2 = DateTime.MinValue;
            this.m_ToTime2 = DateTime.MinValue;
            this.m_Interval2 = (0);
            this.m_FromTime3 = DateTime.MinValue;
            this.m_ToTime3 = DateTime.MinValue;
            this.m_Interval3 = (0);
            this.m_IntervalTotal = (0);
            this.m_Day = SUNDAY;
        }
        public override String ToString() {
            return ("0");
        }

        /// <summary>
        /// Returns the latest end among the three slots, or MinValue when none is set.
        /// </summary>
        public DateTime GetMaxValue() {
            DateTime maxTime = DateTime.MinValue;

            if (this.m_ToTime1.Ticks > maxTime.Ticks) {
                maxTime = this.m_ToTime1;
            }

            if (this.m_ToTime2.Ticks > maxTime.Ticks) {
                maxTime = this.m_ToTime2;
            }

            if (this.m_ToTime3.Ticks > maxTime.Ticks) {
                maxTime = this.m_ToTime3;
            }

            return (maxTime);
        }
        /// <summary>
        /// Slot 1's start seeds the result; starts from slots 2 and 3 replace it only when they are
        /// earlier and not MinValue.
        /// </summary>
        public DateTime GetMinValue() {
            DateTime minTime = DateTime.MinValue;

            if (this.m_FromTime1 != DateTime.MinValue) {
                minTime = this.m_FromTime1;
            }

            if (this.m_FromTime2.Ticks < minTime.Ticks && this.m_FromTime2 != DateTime.MinValue) {
                minTime = this.m_FromTime2;
            }

            if (this.m_FromTime3.Ticks < minTime.Ticks && this.m_FromTime3 != DateTime.MinValue) {
                minTime = this.m_FromTime3;
            }

            return (minTime);
        }

        /// <summary>
        /// Tests the time of day against a half-open range: for a slot of 08:00-12:00, 08:00
        /// matches and 12:00 does not. Types other than the three named slots give false.
        /// </summary>
        public bool IntervalContains(DateTime _date, IntervalType _type) {
            bool ret = (false);

            // get time part for the supplied date
            _date = new DateTime(_date.Ticks - new DateTime(_date.Year, _date.Month, _date.Day).Ticks);

            switch (_type) {
                case IntervalType.Interval_1: {
                    if (this.m_FromTime1.Ticks <= _date.Ticks && this.m_ToTime1.Ticks > _date.Ticks) {
                        ret = (true);
                    }

                    break;
                }
                case IntervalType.Interval_2: {
                    if (this.m_FromTime2.Ticks <= _date.Ticks && this.m_ToTime2.Ticks > _date.Ticks) {
                        ret = (true);
                    }

                    break;
                }
                case IntervalType.Interval_3: {
                    if (this.m_FromTime3.Ticks <= _date.Ticks && this.m_ToTime3.Ticks > _date.Ticks) {
                        ret = (true);
                    }

                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Equal to TimeSpan.TicksPerHour.
        /// </summary>
        static double TicksPerHour = 36000000000.0;

        /// <summary>
        /// Returns the hours of work left from the date's time of day to the end of the day. It
        /// walks the slots from 3 back to 1 and assumes they fall in that order across the day.
        /// With 08:00-12:00 and 13:00-17:00, at 10:00 slot 2 adds 4 and slot 1 adds 2, giving 6; at
        /// 14:00 the walk stops in slot 2 with 3.
        /// </summary>
        public double untilEnd(DateTime date) {
            if (m_IntervalTotal == 0) return 0;

            // Time of day in ticks (864000000000 ticks make one day), comparable with the stored
            // times because those are offsets from MinValue.
            long ticksAtTime = date.Ticks % 864000000000;
            // At or before the first start, the whole day's hours remain.
            if (ticksAtTime <= m_FromTime1.Ticks) return m_IntervalTotal;

            double hours = 0;
            if (m_Interval3 > 0) {
                // Past this slot's end, no later work remains, so the hours gathered so far are
                // final.
                if (ticksAtTime > m_ToTime3.Ticks) return hours;
                if (ticksAtTime > m_FromTime3.Ticks) {
                    hours += (m_ToTime3.Ticks - ticksAtTime) / TicksPerHour;
                    return hours;
                }

                hours += m_Interval3;
            }
            if (m_Interval2 > 0) {
                if (ticksAtTime > m_ToTime2.Ticks) return hours;
                if (ticksAtTime > m_FromTime2.Ticks) {
                    hours += (m_ToTime2.Ticks - ticksAtTime) / TicksPerHour;
                    return hours;
                }

                hours += m_Interval2;
            }

            if (m_Interval1 > 0) {
                if (ticksAtTime > m_ToTime1.Ticks) return hours;
                if (ticksAtTime > m_FromTime1.Ticks) {
                    hours += (m_ToTime1.Ticks - ticksAtTime) / TicksPerHour;
                    return hours;
                }
                hours += m_Interval1;
            }

            return hours;
        }

        /// <summary>
        /// Returns the hours worked from the start of the day up to the date's time of day, walking
        /// slots 1 to 3 in order. With 08:00-12:00 and 13:00-17:00 at 14:00, slot 1 adds 4 and slot
        /// 2 adds 1, giving 5; at 07:00 the result is 0.
        /// </summary>
        public double fromStart(DateTime date) {
            if (m_IntervalTotal == 0) return m_IntervalTotal;

            long ticksAtTime = date.Ticks % 864000000000;
            double hours = 0;
            if (m_Interval1 > 0) {
                // Before this slot starts, no more work has happened, so the walk stops with what
                // has been summed.
                if (ticksAtTime <= m_FromTime1.Ticks) return hours;
                if (ticksAtTime < m_ToTime1.Ticks) {
                    hours += (ticksAtTime - m_FromTime1.Ticks) / TicksPerHour;
                    return hours;
                }

                hours += m_Interval1;
            }
            if (m_Interval2 > 0) {
                if (ticksAtTime <= m_FromTime2.Ticks) return hours;
                if (ticksAtTime < m_ToTime2.Ticks) {
                    hours += (ticksAtTime - m_FromTime2.Ticks) / TicksPerHour;
                    return hours;
                }

                hours += m_Interval2;
            }

            if (m_Interval3 > 0) {
                if (ticksAtTime <= m_FromTime3.Ticks) return hours;
                if (ticksAtTime < m_ToTime3.Ticks) {
                    hours += (ticksAtTime - m_FromTime3.Ticks) / TicksPerHour;
                    return hours;
                }
                hours += m_Interval3;
            }

            return hours;
        }
    }
}
