namespace ValdeTra.src.support.ProjectGoals
{
    /// <summary>
    /// State of a project goal.
    /// </summary>
    public enum StatusType
    {
        Default,
        Achieved,
        NotAchieved
    }
}
