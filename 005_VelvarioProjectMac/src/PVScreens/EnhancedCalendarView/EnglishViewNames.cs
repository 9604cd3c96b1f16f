/*
 * Holds the display names used for the calendar views as settable static strings.
 */
namespace Velvario.ProjectMac.PVScreens.EnhancedCalendarView
{
    public static class EnglishViewNames
    {
        public static string CalendarName = "Calendar";
        public static string EnhancedCalendarName = "Enhanced Calendar";
    }
}
