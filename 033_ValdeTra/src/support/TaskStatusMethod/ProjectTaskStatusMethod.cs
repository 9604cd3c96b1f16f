namespace ValdeTra.src.support.TaskStatusMethod
{
    /// <summary>
    /// How a task's status is judged: by its percent complete at the status date, or by its
    /// deadline and a maximum cost kept in a custom cost field.
    /// </summary>
    public enum ProjectTaskStatusMethod
    {
        PERCENT_COMPLETE_STATUS_DATE = 0,
        DEADLINE_MAX_COST = 1,

        StatusDateAndPercentCompleteAsTaskMethod = PERCENT_COMPLETE_STATUS_DATE,
        DeadlineAndMaxCostAsTaskMethod = DEADLINE_MAX_COST,
        DeadlineAndMaxCost = DEADLINE_MAX_COST,
        TASK_STATUS_PERC = PERCENT_COMPLETE_STATUS_DATE,
        TASK_STATUS_COST = DEADLINE_MAX_COST
    }
}
