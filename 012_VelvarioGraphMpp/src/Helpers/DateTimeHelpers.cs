/*
 * Computes midnight-based calendar dates: the day after a moment, and the next occurrence of a
 * chosen weekday.
 */
using System;

namespace Velvario.Graph.Mpp.Helpers
{
    public static class DateTimeHelpers
    {
        public static DateTime GetTomorrow(DateTime currentDateTime)
        {
            return currentDateTime.Date.AddDays(+1);
        }

        public static DateTime GetNextWeekStart(DateTime currentDate, DayOfWeek startDayOfWeek)
        {
            var daysUntilStartDay = ((startDayOfWeek - currentDate.DayOfWeek) + 7) % 7;
            // A same-day match moves a full week ahead: from a Monday with Monday as start, (1 - 1
            // + 7) % 7 = 0 becomes 7.
            daysUntilStartDay = (daysUntilStartDay == 0) ? 7 : daysUntilStartDay;
            return currentDate.AddDays(daysUntilStartDay).Date;
        }
    }
}
