namespace CylaNex.SharedModels.Models.ReportDefinition.Fields
{
    /// <summary>
    /// Field Ids of the task fields the report presets put in tables: the schedule field numbers
    /// a task table reads (the same numbers MPP files give the task columns).
    /// </summary>
    public enum TaskFieldIDs
    {
        Work = 0,
        ActualWork = 2,
        RemainingWork = 4,
        Cost = 5,
        BaselineCost = 6,
        ActualCost = 7,
        RemainingCost = 10,
        Name = 14,
        ID = 23,
        ActualDuration = 28,
        Duration = 29,
        ScheduledDuration = 29,
        RemainingDuration = 31,
        PercentComplete = 32,
        CompletedDuration = 32,
        CompletedWork = 33,
        Start = 35,
        Finish = 36,
        BaselineStart = 43,
        BaselineFinish = 44,
        OutlineLevel = 85,
        UniqueID = 86,
        Notes = 94,
        VarianceEAC = 441
    }

    /// <summary>
    /// Field Ids of a goal table: below 2000 the goal's own fields, from 2000 on the field of the
    /// goal's task, offset by 2000.
    /// </summary>
    public enum GeneralFieldIDs
    {
        Name = 1,
        Cost = 2000 + TaskFieldIDs.Cost,
        Duration = 2000 + TaskFieldIDs.Duration,
        PercentComplete = 2000 + TaskFieldIDs.PercentComplete,
        Notes = 2000 + TaskFieldIDs.Notes
    }
}
