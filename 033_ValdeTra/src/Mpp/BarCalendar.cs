/*
 * Names eight bar categories, numbered from 0, from noncritical through external tasks.
 */
namespace ValdeTra.Mpp
{
    public enum BarCalendar
    { Noncritical, Critical, Summary, Milestone, Marked, Highlighted, ProjectSummary, ExternalTasks }
}
