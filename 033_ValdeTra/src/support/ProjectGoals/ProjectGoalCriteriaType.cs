namespace ValdeTra.src.support.ProjectGoals
{
    /// <summary>
    /// What a goal checks on its task: that it finishes before a date, or that it costs less than
    /// a sum.
    /// </summary>
    public enum ProjectGoalCriteriaType
    {
        Deadline = 0,
        Cost = 1,

        EndsBefore = Deadline,
        ByDeadline = Deadline,
        WhenTheProjectCompletes = Deadline,
        CostsLessThan = Cost
    }
}
