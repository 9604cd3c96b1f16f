/*
 * Identifies a resource by integer Id with an optional display name.
 */
namespace Velvario.EnhancedCalendar.SharedModels.Models
{
    public class EnhancedCalendarResource
    {
        public int Id { get; set; }
        public string? ResourceName { get; set; }
    }
}
