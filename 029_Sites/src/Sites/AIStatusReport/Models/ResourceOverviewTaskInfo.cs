using System;

namespace Sites.AIStatusReport.Models
{
    /// <summary>
    /// One task a resource is active on, in the resource overview.
    /// </summary>
    public class ResourceOverviewTaskInfo
    {
        public string TaskName { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? FinishDate { get; set; }
        public string? FirstMilestoneSuccessor { get; set; }
    }
}
