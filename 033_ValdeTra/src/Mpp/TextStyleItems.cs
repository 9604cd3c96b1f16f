namespace ValdeTra.Mpp
{
    /// <summary>
    /// The items of a Gantt chart view's TextStyles array, by position.
    /// </summary>
    public enum TextGanttChart
    {
        HighlightedTasks,
        RowAndColumnTitles,
        NoncriticalTasks,
        CriticalTasks,
        SummaryTasks,
        MilestoneTasks,
        MajorTimescale,
        MinorTimescale,
        BarTextLeft,
        BarTextInside,
        BarTextTop,
        BarTextBottom,
        BarTextRight,
        MarkedTasks,
        ProjectSummaryTask,
        ExternalTasks,
        ChangedCells,
        MiddleTimescale,
        InactiveTasks
    }

    /// <summary>
    /// The items of a task sheet view's TextStyles array, by position.
    /// </summary>
    public enum TextTaskSheet
    {
        HighlightedTasks,
        RowAndColumnTitles,
        NoncriticalTasks,
        CriticalTasks,
        SummaryTasks,
        MilestoneTasks,
        MarkedTasks,
        ProjectSummaryTask,
        ExternalTasks,
        ChangedCells,
        InactiveTasks
    }

    /// <summary>
    /// The items of a resource sheet view's TextStyles array, by position.
    /// </summary>
    public enum TextResourceSheet
    {
        HighlightedResources,
        RowAndColumnTitles,
        AllocatedResources,
        OverallocatedResources,
        ChangedCells,
        InactiveResources
    }
}
