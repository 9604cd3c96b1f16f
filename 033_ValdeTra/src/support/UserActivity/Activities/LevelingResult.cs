namespace ValdeTra.support.UserActivity.Activities
{
    /// <summary>
    /// The outcome of a leveling run as the activity history records it.
    /// </summary>
    public enum LevelingResult
    {
        LevelingNotNeeded,
        SolutionNotFound,
        SolutionFound,
        SolutionRejected,
        SolutionApplied,

        NoNeed = LevelingNotNeeded,
        Fail = SolutionNotFound,
        Success = SolutionFound
    }
}
