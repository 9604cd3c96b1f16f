/*
 * Gives the task and resource grid columns names whose values are the field ids of
 * ValdeTra.Mpp.Column, so a column converts to its field id and back by a plain cast, with no
 * lookup table. Only the fields listed here have a name, and any other field id cast to these
 * enums gives an unnamed value.
 */
using ValdeTra.Mpp;

namespace Velvario.ProjectMac
{
    /// <summary>
    /// Task grid columns by the field id their column carries. Risk is the outline code the
    /// organisation settings turn into the risk field.
    /// </summary>
    public enum TaskColumn
    {
        /// <summary>
        /// Each value is the Column constant itself, so (int)TaskColumn.Work equals
        /// Column.TASK_WORK and (TaskColumn)Column.TASK_WORK gives Work.
        /// </summary>
        Work = Column.TASK_WORK,
        BaselineWork = Column.TASK_BASELINE_WORK,
        ActualWork = Column.TASK_ACTUAL_WORK,
        WorkVariance = Column.TASK_WORK_VARIANCE,
        RemainingWork = Column.TASK_REMAINING_WORK,
        Cost = Column.TASK_COST,
        BaselineCost = Column.TASK_BASELINE_COST,
        ActualCost = Column.TASK_ACTUAL_COST,
        Name = Column.TASK_NAME,
        WBS = Column.TASK_WBS,
        ConstraintType = Column.TASK_CONSTRAINT_TYPE,
        ConstraintDate = Column.TASK_CONSTRAINT_DATE,
        ID = Column.TASK_ID,
        BaselineDuration = Column.TASK_BASELINE_DURATION,
        ActualDuration = Column.TASK_ACTUAL_DURATION,
        Duration = Column.TASK_DURATION,
        RemainingDuration = Column.TASK_REMAINING_DURATION,
        PercentComplete = Column.TASK_PERCENT_COMPLETE,
        /// <summary>
        /// Carries the percent of work complete, which is a separate field from PercentComplete
        /// with its own id, TASK_PERCENT_COMPLETE.
        /// </summary>
        PercentWComplete = Column.TASK_PERCENT_WORK_COMPLETE,
        Start = Column.TASK_START,
        Finish = Column.TASK_FINISH,
        ActualStart = Column.TASK_ACTUAL_START,
        ActualFinish = Column.TASK_ACTUAL_FINISH,
        BaselineStart = Column.TASK_BASELINE_START,
        BaselineFinish = Column.TASK_BASELINE_FINISH,
        Predecessors = Column.TASK_PREDECESSORS,
        Successors = Column.TASK_SUCCESSORS,
        ResourceNames = Column.TASK_RESOURCE_NAMES,
        Notes = Column.TASK_NOTES,
        Type = Column.TASK_TYPE,
        Indicators = Column.TASK_INDICATORS,
        Overallocated = Column.TASK_OVERALLOCATED,
        TaskCalendar = Column.TASK_TASK_CALENDAR,
        Risk = Column.TASK_OUTLINE_CODE7,
        Deadline = Column.TASK_DEADLINE,
        TaskMode = Column.TASK_TASK_MODE,
        ResourcePeaks = Column.TASK_PEAK
    }

    /// <summary>
    /// Resource grid columns by field id. The team planner's unscheduled tasks column carries the
    /// assignment field.
    /// </summary>
    public enum ResourceColumn
    {
        /// <summary>
        /// Uses the same scheme as TaskColumn, so (ResourceColumn)Column.RESOURCE_NAME gives Name
        /// and the cast back gives the field id.
        /// </summary>
        Name = Column.RESOURCE_NAME,
        Initials = Column.RESOURCE_INITIALS,
        Group = Column.RESOURCE_GROUP,
        MaxUnits = Column.RESOURCE_MAX_UNITS,
        BaseCalendar = Column.RESOURCE_BASE_CALENDAR,
        StandardRate = Column.RESOURCE_STANDARD_RATE,
        Code = Column.RESOURCE_CODE,
        CostPerUse = Column.RESOURCE_COST_PER_USE,
        EmailAddress = Column.RESOURCE_EMAIL_ADDRESS,
        TaskStatusResourceStatusUnscheduledTasks = Column.RESOURCE_ASSIGNMENT,
        MaterialLabel = Column.RESOURCE_MATERIAL_LABEL
    }
}
