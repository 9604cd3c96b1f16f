/*
 * Plain data for one calendar task: title, start and finish, unique id, text style kind and
 * critical flag.
 */
using System;
using Velvario.EnhancedCalendar.SharedModels.Enums;

namespace Velvario.EnhancedCalendar.SharedModels.Models
{
    public class EnhancedCalendarTask
    {
        public string? Title { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime FinishDate { get; set; }
        public int UniqueId { get; set; }
        public EnhancedCalendarTextStyleTypeEnum Type { get; set; }
        public bool IsCritical { get; set; }
    }
}
