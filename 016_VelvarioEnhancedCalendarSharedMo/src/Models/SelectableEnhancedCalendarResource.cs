/*
 * Wraps a resource with a flag saying whether it is selected.
 */
namespace Velvario.EnhancedCalendar.SharedModels.Models
{
    public class SelectableEnhancedCalendarResource
    {
        public EnhancedCalendarResource ?Resource { get; set; }
        public bool Selected { get; set; }
    }
}
