/*
 * Models one scheduled task together with its direct successors. Each successor is kept as a
 * lighter MppTaskSuccessor record holding only a name, resource names and a critical-path flag.
 */
using System;
using System.Collections.Generic;

namespace Sites.AIStatusReport.Models
{
    public class MppTask
    {
        public string Name { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? FinishDate { get; set; }
        public decimal PercentComplete { get; set; }
        public string? ResourceNames { get; set; }
        public string? Duration { get; set; }
        public string? Notes { get; set; }
        public bool IsLate { get; set; }
        public bool IsOnCriticalPath { get; set; }
        public string? WbsParentName { get; set; }
        public DateTime? BaselineFinish { get; set; }
        public string? WorkVariance { get; set; }
        public string? CostVariance { get; set; }
        public string? FirstMilestoneSuccessor { get; set; }
        /// <summary>
        /// Starts as an empty list, so successors can be added or enumerated without a null check
        /// unless a caller assigns null.
        /// </summary>
        public List<MppTaskSuccessor> Successors { get; set; } = [];
    }

    public class MppTaskSuccessor
    {
        public string Name { get; set; }
        public string? ResourceNames { get; set; }
        public bool IsOnCriticalPath { get; set; }
    }
}
