/*
 * Flattens a whole project file into one record for output. The name and dates come from the
 * project header. Work, duration, cost, status and baseline figures come from the file's
 * ProjectTask. Tasks, resources, calendars and goals are each converted by their own model's
 * FromMpp. Many values appear twice, once typed and once as the library's own ToString text.
 * GetCorrectItemName is the shared name cleaner that the goal and resource models also call.
 */
using System;
using System.Linq;
using ValdeTra.Mpp;

namespace Velvario.Graph.Mpp.Models;

public class ProjectModel
{
    public string ProjectName { get; set; }
    public DateTime Start { get; set; }
    public DateTime Finish { get; set; }
    public DateTime? WorkStartedDate { get; set; }
    public DateTime? WorkFinishedDate { get; set; }
    public string OvertimeWorkString { get; set; }
    public string BaselineWorkString { get; set; }
    public string WorkVarianceString { get; set; }
    public string WorkPercentCompleteString { get; set; }
    /// <summary>
    /// Each work and duration figure is kept both as a TimeSpan from Span() and as the library's
    /// formatted text.
    /// </summary>
    public TimeSpan TotalWork { get; set; }
    public string TotalWorkString { get; set; }
    /// <summary>
    /// Falls back to TimeSpan.Zero when the project task has no actual work, and its text falls
    /// back to "0 hours".
    /// </summary>
    public TimeSpan ActualWork { get; set; }
    public string ActualWorkString { get; set; }
    public TimeSpan RemainingWork { get; set; }
    public string RemainingWorkString { get; set; }
    public TimeSpan Duration { get; set; }
    public string DurationString { get; set; }
    public string ScheduledDurationString { get; set; }
    public string BaselineDurationString { get; set; }
    public string ActualDurationString { get; set; }
    public string DurationVarianceString { get; set; }
    public TimeSpan RemainingDuration { get; set; }
    public string RemainingDurationString { get; set; }
    public string Progress { get; set; }
    /// <summary>
    /// Raw amount from the project task's cost; CostString keeps the library's own formatting of
    /// the same cost.
    /// </summary>
    public decimal Cost { get; set; }
    public string CostString { get; set; }
    public string RemainingCost { get; set; }
    public string FixedCost { get; set; }
    public string BaselineCost { get; set; }
    public string ActualCost { get; set; }
    public string CostVariance { get; set; }
    public string OvertimeCost { get; set; }
    /// <summary>
    /// True only when the project task's budget status is ON_BUDGET.
    /// </summary>
    public bool IsOnBudget { get; set; }
    /// <summary>
    /// Taken from the converted task array, so it excludes the first GetAllTasks entry that FromMpp
    /// skips.
    /// </summary>
    public int TasksCount { get; set; }
    public TaskModel[] Tasks { get; set; }
    /// <summary>
    /// Built by ResourceModel.FromMpp, which scans every task for each resource to find late and
    /// overallocated work, so the cost grows with resources times tasks.
    /// </summary>
    public ResourceModel[] Resources { get; set; }
    public CalendarModel[] Calendars { get; set; }
    /// <summary>
    /// True only for the LATE status type of the project task.
    /// </summary>
    public bool IsLate { get; set; }
    /// <summary>
    /// Relies on the enum order: a status type ordered after LATE, or NONE, counts as on schedule,
    /// while LATE and types ordered before it do not. IsLate and IsOnSchedule are therefore never
    /// both true.
    /// </summary>
    public bool IsOnSchedule { get; set; }
    public bool IsCompleted { get; set; }
    public string Status { get; set; }
    public GoalModel[] Goals { get; set; }
    public DateTime? BaselineStart { get; set; }
    /// <summary>
    /// Taken from the Duration of the project task's start variance; StartVarianceString holds its
    /// formatted text.
    /// </summary>
    public decimal StartVariance { get; set; }
    public DateTime? BaselineFinish { get; set; }
    public decimal FinishVariance { get; set; }
    public DateTime? Deadline { get; set; }
    public string DeadlineString { get; set; }
    public string StartDateString { get; set; }
    public string FinishDateString { get; set; }
    public string BaselineStartDateString { get; set; }
    public string BaselineFinishDateString { get; set; }
    public string ActualStartDateString { get; set; }
    public string ActualFinishDateString { get; set; }
    public string StartVarianceString { get; set; }
    public string FinishVarianceString { get; set; }
        
    public static ProjectModel FromMpp(MPPFile mppFile)
    {
        // Project-level totals, status and baselines come from this task rather than being summed
        // over the task list.
        var task = mppFile.ProjectTask;

        // The first GetAllTasks entry is skipped, and Cast<Task> throws InvalidCastException if
        // any later entry is not a Task. The array is built once, so TasksCount and Tasks always
        // agree.
        var tasks = mppFile.GetAllTasks().Skip(1).Cast<Task>().Select(task => TaskModel.FromMpp(mppFile, task)).ToArray();

        var projectModel = new ProjectModel
        {
            ProjectName = mppFile.ProjectHeader.ProjectTab,
            Start = mppFile.ProjectHeader.StartDate,
            Finish = mppFile.ProjectHeader.FinishDate,
            WorkStartedDate = mppFile.ProjectHeader.ActualStart,
            WorkFinishedDate = mppFile.ProjectHeader.ActualFinish,
            TotalWork = task.Work.Span(),
            TotalWorkString = task.Work.ToString(),
            ActualWork = task.ActualWork?.Span() ?? TimeSpan.Zero,
            ActualWorkString = task.ActualWork?.ToString() ?? "0 hours",
            RemainingWork = task.RemainingWork.Span(),
            RemainingWorkString= task.RemainingWork.ToString(),
            Duration = task.Duration.Span(),
            DurationString = task.Duration.ToString(),
            RemainingDuration = task.RemainingDuration.Span(),
            RemainingDurationString = task.RemainingDuration.ToString(),
            Progress = task.PercentComplete.ToString(),
            Cost = task.Cost.Cost,
            TasksCount = tasks.Length,
            Tasks = tasks,
            Resources = mppFile.GetAllResources().Cast<Resource>().Select(res => ResourceModel.FromMpp(mppFile, res)).ToArray(),
            Calendars = mppFile.Calendars.Cast<MPXCalendar>().Select(CalendarModel.FromMpp).ToArray(),
            IsLate = task.Status.StatusType == MPPStatusTypeEnum.LATE,
            IsOnSchedule = task.Status.StatusType > MPPStatusTypeEnum.LATE || task.Status.StatusType == MPPStatusTypeEnum.NONE,
            Status = task.Status.ToString(),
            Goals = mppFile.ProjectGoalsList.ProjectGoalsList.Select(g => GoalModel.FromMpp(mppFile,g)).ToArray(),
            CostString = task.Cost.ToString(),
            StartVariance = task.StartVariance.Duration,
            BaselineStart = task.BaselineStart,
            FinishVariance = task.FinishVariance.Duration,
            BaselineFinish = task.BaselineFinish,
            Deadline = task.Deadline,
            DeadlineString = task.Deadline.ToString(),
            RemainingCost = task.RemainingCost.ToString(),
            FixedCost = task.FixedCost.ToString(),
            BaselineCost = task.BaselineCost.ToString(),
            ActualCost = task.ActualCost.ToString(),
            CostVariance = task.CostVariance.ToString(),
            OvertimeCost = task.OvertimeCost.ToString(),
            IsOnBudget = task.Status.BudgetStatusType == MPPBudgetStatusTypeEnum.ON_BUDGET,
            ScheduledDurationString = task.ScheduledDuration.ToString(),
            BaselineDurationString = task.BaselineDuration.ToString(),
            ActualDurationString = task.ActualDuration.ToString(),
            DurationVarianceString = task.DurationVariance.ToString(),
            OvertimeWorkString = task.OvertimeWork.ToString(),
            BaselineWorkString = task.BaselineWork.ToString(),
            WorkVarianceString = task.WorkVariance.ToString(),
            WorkPercentCompleteString = task.PercentWorkComplete.ToString(),
            StartDateString = task.Start.ToString(),
            FinishDateString = task.Finish.ToString(),
            BaselineStartDateString = task.BaselineStart.ToString(),
            BaselineFinishDateString = task.BaselineFinish.ToString(),
            ActualStartDateString = task.ActualStart.ToString(),
            ActualFinishDateString = task.ActualFinish.ToString(),
            StartVarianceString = task.StartVariance.ToString(),
            FinishVarianceString = task.FinishVariance.ToString()
        };

        return projectModel;
    }

    /// <summary>
    /// Null or empty becomes an empty string; otherwise surrounding whitespace is trimmed and each
    /// apostrophe turns into a space, e.g. "  Team's plan  " gives "Team s plan".
    /// </summary>
    public static string GetCorrectItemName(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return string.Empty;
        }

        var nameWithoutExtraSpaces = name.Trim();
        var response = nameWithoutExtraSpaces.Replace("'"," ");

        return response;
    }
}
