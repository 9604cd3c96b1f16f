/*
 * Identifies ribbon tabs, including File, Task, Kanban, Scrum and Timeline.
 */
namespace Velvario.ProjectMac
{
public enum RibbonTabType
{
File,
Task,
Team,
Report,
Project,
View,
Share,
Format,
Window,
Help,
ExitTaskUpdate,
Kanban,
Scrum,
Design,
Timeline
}
}
