namespace ValdeTra.Mpp
{
    /// <summary>
    /// The time-phased task values a chart can show over a period.
    /// </summary>
    public enum TaskTimephasedFields
    {
        Work,
        ActualWork,
        RemainingWork,
        BaselineWork,
        BaselineRemainingWork,
        RemainingCumulativeWork,
        RemainingCumulativeActualWork,
        BaselineRemainingCumulativeWork,
        ActualTasks,
        RemainingTasks,
        RemainingActualTasks,
        BaselineRemainingTasks,
        ActualCost,
        BaselineCost,
        ACWP,
        BCWP,
        BCWS,
        CV,
        SV,
        SPI,
        CPI,
        ACWPCost,
        BCWPCost,
        BCWSCost,
        CVCost,
        SVCost
    }

    /// <summary>
    /// Reads one time-phased value of a task over [start, finish).
    /// </summary>
    public delegate float GetTimephasedFloatValueDelegate(Task task, System.DateTime start, System.DateTime finish);
}
