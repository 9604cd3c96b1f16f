namespace ValdeTra.Mpp
{
    /// <summary>
    /// What the timescale of a printed view spans (Page Setup / Timescale): the whole project, or
    /// PageSetupTimescaleDateRangeStart to PageSetupTimescaleDateRangeFinish.
    /// </summary>
    public enum PageSetupTimescaleType
    {
        All = 0,
        AllDates = All,
        Auto = All,
        EntireProject = All,
        ForceViewTimescale = All,
        FullProject = All,
        Project = All,
        Dates = 1,
        DateRange = Dates,
        PrintThisDateRange = Dates
    }
}
