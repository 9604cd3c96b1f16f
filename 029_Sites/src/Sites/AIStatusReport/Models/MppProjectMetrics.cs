/*
 * Holds schedule, work and cost figures for a project, mostly as preformatted strings. Computed
 * flags tell whether each group has anything to show. Every string check treats null, empty and
 * whitespace-only text as absent.
 */
using System;

namespace Sites.AIStatusReport.Models
{
    public class MppProjectMetrics
    {
        // Schedule
        public string? Duration { get; set; }
        public string? RemainingDuration { get; set; }
        public decimal? PercentComplete { get; set; }
        public DateTime? Deadline { get; set; }
        public string? FinishVariance { get; set; }
        /// <summary>
        /// The direction of the finish variance is kept in this flag, apart from the FinishVariance
        /// text, and defaults to false.
        /// </summary>
        public bool FinishVarianceBehind { get; set; }
        public int? TasksInProgress { get; set; }
        public int? LateTasks { get; set; }

        // Work
        public string? BaselineWork { get; set; }
        public string? TotalWork { get; set; }
        public string? ActualWork { get; set; }
        public string? RemainingWork { get; set; }
        public decimal? PercentWorkComplete { get; set; }

        // Cost
        public string? BaselineCost { get; set; }
        public string? ActualCost { get; set; }
        public string? TotalCost { get; set; }
        public string? CostVariance { get; set; }
        public bool CostVarianceOver { get; set; }

        public bool HasFinishVariance => !string.IsNullOrWhiteSpace(FinishVariance);

        // Has any work data?
        public bool HasWork =>
            !(string.IsNullOrWhiteSpace(BaselineWork) && string.IsNullOrWhiteSpace(TotalWork) &&
              string.IsNullOrWhiteSpace(ActualWork) && string.IsNullOrWhiteSpace(RemainingWork)) ||
            PercentWorkComplete.HasValue;
        
        /// <summary>
        /// HasBaselineWork checks only BaselineWork, whereas HasWork is true if any of the four
        /// work strings has text or PercentWorkComplete is set. For example, if only ActualWork is
        /// "5h", HasWork is true and HasBaselineWork is false.
        /// </summary>
        public bool HasBaselineWork => !string.IsNullOrWhiteSpace(BaselineWork);

        // Has any cost data?
        public bool HasCost =>
            !(string.IsNullOrWhiteSpace(BaselineCost) && string.IsNullOrWhiteSpace(ActualCost) &&
              string.IsNullOrWhiteSpace(TotalCost)) ||
            !string.IsNullOrWhiteSpace(CostVariance);
        
        /// <summary>
        /// HasCost is true when any cost string, including CostVariance, has text, and it ignores
        /// CostVarianceOver. HasBaselineCost looks only at BaselineCost.
        /// </summary>
        public bool HasBaselineCost => !string.IsNullOrWhiteSpace(BaselineCost);
    }
}
