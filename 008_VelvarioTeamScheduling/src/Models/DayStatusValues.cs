namespace Velvario.TeamScheduling.Models
{
    /// <summary>
    /// Represents the team scheduling calendar value for a specific day;
    /// </summary>
    public enum DayStatusValues
    {
        /// <summary>
        /// The numeric values may be persisted or compared, so keep them fixed.
        /// </summary>
        NotSet = 0,
        Free = 1,
        Assigned = 2,
        NonWorking = 3,
        TimeOff = 4,
        Overallocated = 5
    }
}
