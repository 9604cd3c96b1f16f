/*
 * Tabs of a task info view, from General to Notification.
 */
namespace Velvario.ProjectMac
{
public enum TaskInfoEnum
{
General,
Predecessors,
Resources,
Advanced,
Notes,
CustomFields,
Notification
}
}
