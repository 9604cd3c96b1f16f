/*
 * Pairs a working day number with lists of from and to time strings.
 */
using System.Collections.Generic;

namespace Velvario.EnhancedCalendar.SharedModels.Models
{
    public class EnhancedCalendarWorkingDay
    {
        public int WorkingDay { get; set; }
        public List<string>? FromTimes { get; set; }
        public List<string>? ToTimes { get; set; }
    }
}
