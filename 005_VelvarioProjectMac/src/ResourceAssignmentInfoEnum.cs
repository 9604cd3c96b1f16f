/*
 * Tabs of a resource assignment info view: General, TrackingGanttScreen and Notes.
 */
namespace Velvario.ProjectMac
{
public enum ResourceAssignmentInfoEnum
{
General,
TrackingGanttScreen,
Notes
}
}
