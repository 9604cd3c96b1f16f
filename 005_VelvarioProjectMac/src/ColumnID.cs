/*
 * Names the task fields the dialog edits, each valued as its Column constant, so casting a
 * ColumnID to int yields that constant itself and each constant must fit in an int.
 */
using ValdeTra.Mpp;

namespace Velvario.ProjectMac
{
    /// <summary>
    /// The task fields the task information dialog writes through Task.SetField.
    /// </summary>
    public enum ColumnID
    {
        Name = Column.TASK_NAME,
        WBS = Column.TASK_WBS,
        ConstraintType = Column.TASK_CONSTRAINT_TYPE,
        ConstraintDate = Column.TASK_CONSTRAINT_DATE,
        Milestone = Column.TASK_MILESTONE,
        Priority = Column.TASK_PRIORITY,
        Duration = Column.TASK_DURATION,
        PercentComplete = Column.TASK_PERCENT_COMPLETE,
        Start = Column.TASK_START,
        Finish = Column.TASK_FINISH,
        Predecessors = Column.TASK_PREDECESSORS,
        /// <summary>
        /// Resources writes the resource names column, the text list of names.
        /// </summary>
        Resources = Column.TASK_RESOURCE_NAMES,
        Rollup = Column.TASK_ROLLUP,
        Notes = Column.TASK_NOTES,
        HideBar = Column.TASK_HIDEBAR,
        Type = Column.TASK_TYPE,
        IgnoreResourceCalendar = Column.TASK_IGNORE_RESOURCE_CALENDAR,
        /// <summary>
        /// The enum name differs from its constant, TASK_TASK_CALENDAR.
        /// </summary>
        TaskCalendarName = Column.TASK_TASK_CALENDAR,
        Deadline = Column.TASK_DEADLINE,
        AssignmentOwner = Column.TASK_ASSIGNMENT_OWNER,
        Active = Column.TASK_ACTIVE,
        TaskMode = Column.TASK_TASK_MODE
    }
}
