using System;

namespace Velvario.TeamScheduling.API.Models
{
    /// <summary>
    /// Team scheduling API assignment object.
    /// </summary>
    public class AssignmentInfo
    {
        /// <summary>
        /// Service provided id.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Resource email address.
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// Resource task id.
        /// </summary>
        public int TeamTaskId { get; set; }

        /// <summary>
        /// Start date.
        /// </summary>
        public DateTime StartDate { get; set; }

        /// <summary>
        /// Finish date.
        /// </summary>
        public DateTime FinishDate { get; set; }

        /// <summary>
        /// Peak units, 1.0 = 100%.
        /// </summary>
        public double Peak {  get; set; }

        // set by gt: hack: is-past flag shouldn't be here, but it's convenient to use for now...
        public int IsPast { get; set; }

        // set by gt: skip from team scheduling, rely IsPast instead
        public bool SkipTeamScheduling { get; set; }
    }
}
