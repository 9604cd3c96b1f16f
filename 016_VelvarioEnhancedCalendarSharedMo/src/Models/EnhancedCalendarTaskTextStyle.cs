/*
 * Text style for one kind of calendar task: colours, font name and size held as strings, four font
 * flags, and an optional list of integers.
 */
using System.Collections.Generic;
using Velvario.EnhancedCalendar.SharedModels.Enums;

namespace Velvario.EnhancedCalendar.SharedModels.Models
{
    public class EnhancedCalendarTaskTextStyle
    {
        public EnhancedCalendarTextStyleTypeEnum Type { get; set; }
        public string? HtmlTextColor { get; set; }
        public string? HtmlBackgroundColor { get; set; }
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public bool Underline { get; set; }
        public bool Strike { get; set; }
        public string? FontName { get; set; }
        public string? FontSize { get; set; }
        public List<int>? FieldsList { get; set; }
    }
}
