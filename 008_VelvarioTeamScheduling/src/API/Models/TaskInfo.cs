using System;

namespace Velvario.TeamScheduling.API.Models
{
    /// <summary>
    /// Team scheduling task object info.
    /// </summary>
    public class TaskInfo
    {
        /// <summary>
        /// Service provided id.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Task unique id (ID or UID).
        /// </summary>
        public int TaskUniqueId { get; set; }

        /// <summary>
        /// Task name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Project id.
        /// </summary>
        public int TeamProjectId { get; set; }

        /// <summary>
        /// Percentage complete, 1.0 = 100%.
        /// </summary>
        public double PercentComplete {  get; set; }

        /// <summary>
        /// Finish Date.
        /// </summary>
        public DateTime FinishDate { get; set; }

        // set by gt: hack: has-assignments flag shouldn't be here, but it's convenient to use for now...
        public bool HasAssignments { get; set; }
    }
}
