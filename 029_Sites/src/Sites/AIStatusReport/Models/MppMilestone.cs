/*
 * Plain data holder for one schedule milestone: its name, scheduled and actual completion dates,
 * percent complete and a free-text status.
 */
using System;

namespace Sites.AIStatusReport.Models
{
    public class MppMilestone
    {
        public string Name { get; set; }
        public DateTime? ScheduledDate { get; set; }
        public DateTime? ActualCompletionDate { get; set; }
        public decimal PercentComplete { get; set; }
        public string Status { get; set; }
    }
}
