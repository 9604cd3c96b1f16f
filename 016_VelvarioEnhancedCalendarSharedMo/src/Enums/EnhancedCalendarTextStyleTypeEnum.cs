/*
 * Task categories for text styles; All, being zero, is the default.
 */
namespace Velvario.EnhancedCalendar.SharedModels.Enums
{
    public enum EnhancedCalendarTextStyleTypeEnum
    {
        All,
        CriticalTasks,
        MilestoneTasks,
        InactiveTasks
    }
}
