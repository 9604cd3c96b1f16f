/*
 * Describes one resource's name, its over-allocation flag and its active tasks, which start as an
 * empty list.
 */
using System.Collections.Generic;

namespace Sites.AIStatusReport.Models
{
    public class ResourceOverviewInfo
    {
        public string Name { get; set; }

        public bool IsOverallocated { get; set; }

        public List<ResourceOverviewTaskInfo> ActiveTasks { get; set; } = new List<ResourceOverviewTaskInfo>();
    }
}
