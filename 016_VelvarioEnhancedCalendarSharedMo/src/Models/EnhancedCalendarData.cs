/*
 * Bundles calendar tasks, selectable resources and non-working time events into one container
 * without behaviour.
 */
using System.Collections.Generic;

namespace Velvario.EnhancedCalendar.SharedModels.Models
{
    public class EnhancedCalendarData
    {
        /// <summary>
        /// No initialisers, so each list stays null until assigned.
        /// </summary>
        public List<EnhancedCalendarTask> ?Tasks { get; set; }
        public List<SelectableEnhancedCalendarResource> ?Resources { get; set; }
        public List<EnhancedNonWorkingTimeEvent> ?NonWorkingTimeEvents { get; set; }
    }
}
