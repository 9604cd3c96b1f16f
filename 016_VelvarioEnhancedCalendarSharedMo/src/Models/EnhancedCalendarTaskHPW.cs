/*
 * Describes one calendar task: title, string start and finish, integer id, style category and
 * critical flag.
 */
using Velvario.EnhancedCalendar.SharedModels.Enums;

namespace Velvario.EnhancedCalendar.SharedModels.Models
{
    public class EnhancedCalendarTaskHPW
    {
        public string? Title { get; set; }
        /// <summary>
        /// Dates are strings, so parsing is left to callers.
        /// </summary>
        public string? StartDate { get; set; }
        public string? FinishDate { get; set; }
        public int UniqueId { get; set; }
        public EnhancedCalendarTextStyleTypeEnum Type { get; set; }
        public bool IsCritical { get; set; }
    }
}
