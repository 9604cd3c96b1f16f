namespace ValdeTra.Mpp
{
    /// <summary>
<<<<<<< HEAD
    /// What the timescale of a printed view spans (Page Setup / Timescale): the whole project, or
    /// PageSetupTimescaleDateRangeStart to PageSetupTimescaleDateRangeFinish.
=======
    /// What the timescale of a printed view covers: the whole project, or the page setup's
    /// date range. The screens name each of the two under several names.
>>>>>>> types
    /// </summary>
    public enum PageSetupTimescaleType
    {
        All = 0,
        AllDates = All,
<<<<<<< HEAD
        Auto = All,
        EntireProject = All,
        ForceViewTimescale = All,
        FullProject = All,
        Project = All,
=======
        EntireProject = All,
        FullProject = All,
        Project = All,
        Auto = All,
        ForceViewTimescale = All,

>>>>>>> types
        Dates = 1,
        DateRange = Dates,
        PrintThisDateRange = Dates
    }
}
