using AlveTra.PseudoDrawing;

namespace AlveTra.PMO.WorkScheduleCalendar.Models
{
    /// <summary>
    /// Classification of a calendar day in the work-schedule view.
    /// </summary>
    public enum DayTypes
    {
        /// <summary>
        /// Default value, meaning no classification has been assigned yet.
        /// </summary>
        NotSet,
        /// <summary>
        /// Free
        /// </summary>
        Free,
        /// <summary>
        /// Non-working
        /// </summary>
        NonWorking,
        /// <summary>
        /// Time off
        /// </summary>
        TimeOff,
        /// <summary>
        /// Assigned
        /// </summary>
        Assigned,
        /// <summary>
        /// Overallocated
        /// </summary>
        Overallocated
    }
}
