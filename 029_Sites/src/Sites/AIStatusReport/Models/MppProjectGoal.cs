/*
 * Plain data holder for a project goal linked to a task by TaskUniqueId. It holds an optional
 * deadline, cost limit and actual cost, plus completion figures.
 */
using System;

namespace Sites.AIStatusReport.Models
{
    public class MppProjectGoal
    {
        public string? Name { get; set; }
        public int TaskUniqueId { get; set; }
        public string? TaskName { get; set; }
        public string? Criteria { get; set; }
        public DateTime? Deadline { get; set; }
        public decimal? CostLimit { get; set; }
        public decimal? ActualCost { get; set; }
        public bool IsMet { get; set; }
        public decimal PercentComplete { get; set; }
        public string? Status { get; set; }
    }
}
