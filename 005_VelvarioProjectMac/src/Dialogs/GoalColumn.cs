/*
 * Names the columns of a goal table, from goal name to status.
 */
using AppKit;
using Foundation;

namespace Velvario.ProjectMac.Dialogs
{
public enum GoalColumn
{
    GoalName,
    TaskName,
    Criteria,
    Value,
    Status
}
}
