namespace ValdeTra.Mpp
{
    /// <summary>
    /// What the timescale of a printed view covers: the whole project, or the page setup's
    /// date range. The screens name each of the two under several names.
    /// </summary>
    public enum PageSetupTimescaleType
    {
        All = 0,
        AllDates = All,
        EntireProject = All,
        FullProject = All,
        Project = All,
        Auto = All,
        ForceViewTimescale = All,

        Dates = 1,
        DateRange = Dates,
        PrintThisDateRange = Dates
    }
}
