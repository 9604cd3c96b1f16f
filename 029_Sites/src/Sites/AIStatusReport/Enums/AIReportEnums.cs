/*
 * Three enumerations list a report's possible sections, lengths and reporting periods.
 */
namespace Sites.AIStatusReport.Enums
{
    /// <summary>
    /// Members get implicit values from zero, so reordering or inserting one changes the numbers of
    /// all later members.
    /// </summary>
    public enum ReportSection
    {
        ProjectOverview,
        ExecutiveSummary,
        MilestonesAndProjectGoals,
        ProjectMetrics,
        ResourceOverview,
        HighlightsAndCompletedWork,
        ChallengesAndDelays,
        WorkInProgress,
        UpcomingActions
    }

    public enum ReportLength
    {
        Concise,
        Standard,
        Detailed
    }

    public enum ReportingPeriod
    {
        LastWeek,
        LastTwoWeeks,
        LastMonth,
        LastQuarter,
        Custom
    }
}
