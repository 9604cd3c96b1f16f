/*
 * Holds one calendar view's settings: text styles, chosen resources, critical-path and layout
 * flags, a named filter with values, working days and week start.
 */
using System.Collections.Generic;

namespace Velvario.EnhancedCalendar.SharedModels.Models
{
    public class EnhancedCalendarDefinition
    {
        public List<EnhancedCalendarTaskTextStyle>? Styles { get; set; }
        /// <summary>
        /// Plain resources, without the Selected flag that SelectableEnhancedCalendarResource
        /// carries.
        /// </summary>
        public List<EnhancedCalendarResource>? SelectedResources { get; set; }
        public bool ShowCriticalPath { get; set; }
        public bool HideLeftSideElements { get; set; }
        public string? FilterName { get; set; }
        public FilterValue[]? FilterValues { get; set; }
        public string? CalendarName { get; set; }
        public List<EnhancedCalendarWorkingDay>? WorkingDays { get; set; }
        /// <summary>
        /// Plain int; nothing here limits its range.
        /// </summary>
        public int WeekStartsOn { get; set; }
        public int SelectedEvent { get; set; }
    }
}
