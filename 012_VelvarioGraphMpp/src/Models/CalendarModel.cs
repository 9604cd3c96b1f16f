/*
 * Builds a flat calendar record from an MPXCalendar by copying its ID and name; nothing else of
 * the calendar is carried over.
 */
using ValdeTra.Mpp;
namespace Velvario.Graph.Mpp.Models;
public sealed class CalendarModel
{
    public int Id { get; set; }
    public string Name { get; set; }
    public static CalendarModel FromMpp(MPXCalendar mppCalendar)
    {
        CalendarModel calendarModel = new CalendarModel
        {
            Id = mppCalendar.ID,
            Name = mppCalendar.Name
        };
        return calendarModel;
    }
}
