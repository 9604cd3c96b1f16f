/*
 * Same container shape as EnhancedCalendarData, except tasks use EnhancedCalendarTaskHPW.
 */
using System.Collections.Generic;

namespace Velvario.EnhancedCalendar.SharedModels.Models
{
    public class EnhancedCalendarDataHPW
    {
        /// <summary>
        /// Starts null; callers must assign or null-check it.
        /// </summary>
        public List<EnhancedCalendarTaskHPW> ?Tasks { get; set; }
        public List<SelectableEnhancedCalendarResource> ?Resources { get; set; }
        public List<EnhancedNonWorkingTimeEvent> ?NonWorkingTimeEvents { get; set; }
    }
}
