using System;
using System.Collections.Generic;
using ValdeTra.Mpp;

namespace ValdeTra.src.support.CalendarHoursCache
{
    /// <summary>
    /// The calendar hours a calendar found for each day, looked up by the ticks of any moment of
    /// that day. Days inside the range set by SetCacheCapacity are kept in an array indexed by
    /// day; other days go to a dictionary.
    /// </summary>
    public class CalendarHoursCache : IDisposable
    {
        private long m_FirstDay;
        private MPXCalendarHours[] m_Days = new MPXCalendarHours[0];
        private Dictionary<long, MPXCalendarHours> m_OtherDays = new Dictionary<long, MPXCalendarHours>();

        /// <summary>
        /// Sizes the array for the given number of days from start; the cached hours are dropped.
        /// </summary>
        public void SetCacheCapacity(DateTime start, int days)
        {
            m_FirstDay = start.Ticks / TimeSpan.TicksPerDay;
            m_Days = new MPXCalendarHours[days];
            m_OtherDays.Clear();
        }

        public MPXCalendarHours GetCachedCalendarHours(long ticks)
        {
            long day = ticks / TimeSpan.TicksPerDay;
            long index = day - m_FirstDay;
            if (index >= 0 && index < m_Days.Length)
            {
                return m_Days[index];
            }
            MPXCalendarHours hours;
            m_OtherDays.TryGetValue(day, out hours);
            return hours;
        }

        public void CacheCalendarHoursForDay(long ticks, MPXCalendarHours hours)
        {
            long day = ticks / TimeSpan.TicksPerDay;
            long index = day - m_FirstDay;
            if (index >= 0 && index < m_Days.Length)
            {
                m_Days[index] = hours;
            }
            else
            {
                m_OtherDays[day] = hours;
            }
        }

        public void ClearCache()
        {
            Array.Clear(m_Days, 0, m_Days.Length);
            m_OtherDays.Clear();
        }

        public void Dispose()
        {
            m_Days = new MPXCalendarHours[0];
            m_OtherDays.Clear();
        }
    }
}
