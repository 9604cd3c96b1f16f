/*
 * Plain data classes with no behaviour. MppData carries one project's plan for a report, flat
 * lists of names beside typed item lists. MppLevel1Task holds a top-level summary task's name and
 * dates.
 */
using System;
using System.Collections.Generic;

namespace Sites.AIStatusReport.Models
{
    /// <summary>
    /// The plan data an AI status report is written from, as AIStatusReportDataBuilder reads it
    /// from the open project.
    /// </summary>
    public class MppData
    {
        public string? ProjectId { get; set; }
        public string? ProjectName { get; set; }
        public DateTime? ProjectStartDate { get; set; }
        public DateTime? ProjectFinishDate { get; set; }
        public string? Status { get; set; }
        /// <summary>
        /// Not nullable, so a missing value and zero both read as 0.
        /// </summary>
        public decimal PercentComplete { get; set; }
        public decimal? Costs { get; set; }
        public decimal? Work { get; set; }
        /// <summary>
        /// The list and dictionary properties start empty, so a reader can enumerate them without a
        /// null check unless a setter assigns null.
        /// </summary>
        public List<string> Tasks { get; set; } = [];
        public List<string> LateTasks { get; set; } = [];
        public List<string> CriticalPathTasks { get; set; } = [];
        public List<string> Resources { get; set; } = [];
        public List<string> Assignments { get; set; } = [];
        public Dictionary<string, string> BaselineVarianceFields { get; set; } = new Dictionary<string, string>();
        public List<MppTask> TaskItems { get; set; } = [];
        public List<MppMilestone> MilestoneItems { get; set; } = [];
        public List<MppProjectGoal> ProjectGoals { get; set; } = [];
        public List<MppLevel1Task> Level1SummaryTasks { get; set; } = [];
        /// <summary>
        /// Has no initializer and stays null until set.
        /// </summary>
        public MppProjectMetrics? Metrics { get; set; }
        public List<ResourceOverviewInfo> ResourceOverview { get; set; } = [];
    }

    public class MppLevel1Task
    {
        /// <summary>
        /// Has no initializer, so it is null until assigned despite the non-nullable type.
        /// </summary>
        public string Name { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? FinishDate { get; set; }
    }
}
