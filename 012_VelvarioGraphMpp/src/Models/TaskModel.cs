/*
 * Turns tasks read from an MPP project file into GraphQL-facing view models and works out
 * per-resource daily overallocation. TaskModel.FromMpp copies scheduling, status, cost, calendar
 * and constraint data from one task. It builds nested models for predecessors and resource
 * assignments through FromMpp methods, its own included. Static helpers derive a week offset from
 * the project start, work hours from the raw work value, and a risk label taken from an outline
 * code chosen by the file's risk settings. WorkingDayModel.FromMpp sums every assignment's time
 * within one day of the project and compares the total with that resource calendar's full-day
 * length.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Globalization;
using HotChocolate;
using ValdeTra.Mpp;
using MPPFile = ValdeTra.Mpp.MPPFile;
using Task = ValdeTra.Mpp.Task;

namespace Velvario.Graph.Mpp.Models
{
    /// <summary>
    /// Apart from the three progress flags, which are derived from Progress, every property is a
    /// plain setter filled by FromMpp; TotalWorkHours is the only one FromMpp leaves at its
    /// default.
    /// </summary>
    public sealed class TaskModel
    {
        public int Id { get; set; }

        public decimal Cost { get; set; }

        public decimal BaselineCost { get; set; }

        [GraphQLDescription("Task name.")]
        public string Name { get; set; }

        public int OutlineLevel { get; set; }
        
        [GraphQLDescription("Scheduled start date of the task.")]
        public DateTime StartDate { get; set; }

        [GraphQLDescription("Expected finish date of the task.")]
        public DateTime FinishDate { get; set; }

        [GraphQLDescription("Scheduled duration of the task.")]
        public TimeSpan Duration { get; set; }

        public string DurationString { get; set; }

        [GraphQLDescription("Scheduled amount of work for the task.")]
        public TimeSpan Work { get; set; }

        [GraphQLDescription("Progress of the task (between 0% and 100%).")]
        public double Progress { get; set; }

        [GraphQLDescription("Actual start date of the task (when work started).")]
        public DateTime? WorkStartedDate { get; set; }

        [GraphQLDescription("Actual finish date of the task (when work finished).")]
        public DateTime? WorkFinishedDate { get; set; }
        
        public DateTime Deadline { get; set; }

        public string DeadlineString { get; set; }

        public ResourceAssignmentModel[] ResourceAssignments { get; set; }

        public bool IsCriticalTask { get; set; }

        public bool IsMilestone { get; set; }

        public bool IsSummary { get; set; }

        public bool IsSplitTask { get; set; }

        public bool IsLateTask { get; set; }

        /// <summary>
        /// Progress holds a whole number because FromMpp truncates the percentage with an int cast,
        /// so these exact comparisons hold; 99.6 percent becomes 99 and counts as in progress.
        /// </summary>
        public bool IsCompleted => Progress == 100;
        
        public bool IsInProgress => Progress > 0 && Progress < 100;
        
        public bool IsNotStartedTask => Progress == 0;
        
        public bool IsFeatureTask { get; set; }

        public TaskModes Mode { get; set; }

        public TaskModel[] Predecessors { get; set; }

        public string Status { get; set; }

        public string Notes { get; set; }

        public CalendarModel TaskCalendar { get; set; }

        public ConstraintModel Constraint { get; set; }

        public bool IsOverallocated { get; set; }
        public string TaskWeek { get; set; }

        public int TotalWorkHours { get; set; }

        public string CostString { get; set; }

        public string RemainingCostString { get; set; }

        public string FixedCostString { get; set; }

        public string BaselineCostString { get; set; }

        public string ActualCostString { get; set; }

        public string CostVarianceString { get; set; }

        public string OvertimeCostString { get; set; }

        public string StartDateString { get; set; }

        public string FinishDateString { get; set; }

        public string RiskLevel { get; set; }

        public bool IsAtRisk { get; set; }

        public static TaskModel FromMpp(MPPFile file, Task mppTask)
        {
            // Computed once so RiskLevel and IsAtRisk agree; IsNullOrEmpty treats both a null and
            // an empty outline code as no risk.
            var riskLevel = GetRiskLevel(file, mppTask);
            // Assignments whose Resource is null are skipped before conversion. Predecessors come
            // from recursive FromMpp calls on each relation's task, so every predecessor model
            // carries its own full predecessor chain. Cost strings use the current culture's
            // currency format, so their text depends on the server's culture, while Cost and
            // BaselineCost keep the numbers as decimal. TaskWeek is measured from the project
            // start to the date part of the task start.
            var taskModel = new TaskModel
            {
                Id = mppTask.ID,
                Name = ProjectModel.GetCorrectItemName(mppTask.Name),
                OutlineLevel = mppTask.OutlineLevel,
                StartDate = mppTask.Start,
                FinishDate = mppTask.Finish,
                Duration = mppTask.Duration.Span(),
                DurationString = mppTask.Duration.ToString(),
                Work = mppTask.Work.Span(),
                Progress = (int)mppTask.PercentComplete,
                WorkStartedDate = mppTask.ActualStart,
                WorkFinishedDate = mppTask.ActualFinish,
                Deadline = mppTask.Deadline,
                DeadlineString = mppTask.Deadline.ToString(),
                ResourceAssignments = mppTask.ResourceAssignments
                    .Cast<ResourceAssignment>()
                    .Where(ra => ra.Resource != null)
                    .Select(ras => ResourceAssignmentModel.FromMpp(file, ras))
                    .ToArray(),
                IsCriticalTask = mppTask.Critical.Bool,
                IsMilestone = mppTask.Milestone.Bool,
                IsSummary = mppTask.Summary.Bool,
                IsSplitTask = mppTask.hasSplit,
                IsLateTask = mppTask.Status.StatusType == MPPStatusTypeEnum.LATE,
                IsOverallocated = mppTask.Overallocated.Bool,
                Mode = mppTask.TaskMode.TaskMode == MPPTaskModeEnum.MANUALLY_SCHEDULED
                    ? TaskModes.ManuallyScheduled
                    : TaskModes.AutomaticallyScheduled,
                Predecessors = mppTask.Predecessors.Select(rel => FromMpp(file, (rel as MPPRelation).RelTask)).ToArray(),
                Status = mppTask.Status.ToString(),
                Notes = mppTask.NotesText,
                TaskCalendar = CalendarModel.FromMpp(mppTask.GetCalendar(false, false)),
                Constraint = ConstraintModel.FromMpp(mppTask.ConstraintType, mppTask.ConstraintDate),
                IsFeatureTask = mppTask.Status.StatusType == MPPStatusTypeEnum.FUTURE_TASK,
                TaskWeek = GetTaskWeekRelativeToProjectStart(file.ProjectHeader.StartDate, mppTask.Start.Date),
                CostString = mppTask.Cost.Cost.ToString("C", CultureInfo.CurrentCulture),
                RemainingCostString = mppTask.RemainingCost.Cost.ToString("C", CultureInfo.CurrentCulture),
                FixedCostString = mppTask.FixedCost.Cost.ToString("C", CultureInfo.CurrentCulture),
                BaselineCostString = mppTask.BaselineCost.Cost.ToString("C", CultureInfo.CurrentCulture),
                ActualCostString = mppTask.ActualCost.Cost.ToString("C", CultureInfo.CurrentCulture),
                CostVarianceString = mppTask.CostVariance.Cost.ToString("C", CultureInfo.CurrentCulture),
                OvertimeCostString = mppTask.OvertimeCost.Cost.ToString("C", CultureInfo.CurrentCulture),
                Cost = (decimal)mppTask.Cost.Cost,
                BaselineCost = (decimal)mppTask.BaselineCost.Cost,
                StartDateString = mppTask.Start.ToString(),
                FinishDateString = mppTask.Finish.ToString(),
                RiskLevel = riskLevel,
                IsAtRisk = !string.IsNullOrEmpty(riskLevel)
            };

            return taskModel;
        }

        /// <summary>
        /// Whole days are divided by 7 with integer division, then one is subtracted: a task 10
        /// days after the project start gives 1 - 1 = "0", and one 3 days after gives "-1". From
        /// FromMpp the task date is at midnight but the project start keeps its time of day, so a
        /// first-day task returns "0" through the early branch whenever the project starts after
        /// midnight.
        /// </summary>
        public static string GetTaskWeekRelativeToProjectStart(DateTime projectStartDate, DateTime taskStartDate)
        {
            if (taskStartDate < projectStartDate)
                return "0"; // only tasks after project start day are considered

            return (((taskStartDate - projectStartDate).Days / 7) - 1).ToString();
        }

        /// <summary>
        /// Returns 0 when Work is absent; otherwise it divides the raw value by 60000, so a raw
        /// 480000 returns 8.
        /// </summary>
        public static float GetTaskWorkInHours(Task task)
        {
            if (task.Work == null) return 0;

            var workInHours = task.Work.MppValueRaw;

            return (float)(workInHours / 60000d);
        }

        /// <summary>
        /// Empty when risk management is disabled or the field id is -1. Otherwise the id picks one
        /// of ten outline codes, 416 for the first up to 434 for the tenth in steps of two; any
        /// other id also yields empty.
        /// </summary>
        private static string GetRiskLevel(MPPFile file, Task task) {

            if (!file.RiskManagement.Enabled || file.RiskManagement.RiskFieldId == -1)
            {
                return string.Empty;
            }

            switch (file.RiskManagement.RiskFieldId)
            {
                case 416:
                    return task.OutlineCode1;

                case 418:
                    return task.OutlineCode2;

                case 420:
                    return task.OutlineCode3;

                case 422:
                    return task.OutlineCode4;

                case 424:
                    return task.OutlineCode5;

                case 426:
                    return task.OutlineCode6;

                case 428:
                    return task.OutlineCode7;

                case 430:
                    return task.OutlineCode8;

                case 432:
                    return task.OutlineCode9;

                case 434:
                    return task.OutlineCode10;
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Carries a list rendered as a single string together with a separate count.
    /// </summary>
    public class WorkingDaysListModel
    {
        public string WorkingDaysList { get; set; }

        public int Count { get; set; }
    }

    public class WorkingDayModel
    {
        public TaskModel[] Tasks { get; set; }

        public ResourceModel Resource { get; set; }

        public bool IsOverallocated { get; set; }

        public double OverallocationHours { get; set; }

        public string Start { get; set; }

        public string Finish { get; set; }

        /// <summary>
        /// The day argument is an offset from the project start date, and the window runs from that
        /// midnight to one tick before the next. Each assignment's duration in the window, scaled
        /// by its peak units, is added to the total. The total is compared with the full-day
        /// duration for curretnDay, which is passed separately from the window. Example: durations
        /// 4 and 4 at units 1 and 0.5 sum to 6, and against a full day of 8 the day is not
        /// overallocated.
        /// </summary>
        public static WorkingDayModel FromMpp(MPPFile mppFile, Resource resource, int day, DateTime curretnDay)
        {
            var start = mppFile.ProjectHeader.StartDate.Date.AddDays(day);
            var end = start.AddDays(1).AddTicks(-1);


            var totalResourceHours = new MPXDuration(0, 1);

            foreach (ResourceAssignment assignment in resource.ResourceAssignments)
            {
                var durationForInterval = assignment.TPDList.GetDurationForInterval(start, end, false);

                // Scales the interval's duration in place by the assignment's peak units before it
                // joins the total.
                durationForInterval.Duration *= (double)assignment.AssignmentPeakUnits;

                totalResourceHours.Duration += durationForInterval.Duration;
            }

            var fullDayDuration = resource.ResourceCalendar.getFullDayDuration(curretnDay);

            // Rounded to four places; reported only on the overallocated branch, where it is
            // positive.
            var overallocationHours = Math.Round(totalResourceHours.Duration - fullDayDuration, 4);

            // A total exactly equal to the full day does not count as overallocation.
            if (totalResourceHours.Duration > fullDayDuration)
            {
                return new WorkingDayModel
                {
                    Resource = ResourceModel.FromMpp(mppFile, resource),
                    IsOverallocated = true,
                    OverallocationHours = overallocationHours,
                    Start = (new MPPDate(mppFile, start)).ToString(),
                    Finish = (new MPPDate(mppFile, end)).ToString()
                };
            }

            // Only the flag is set here; Tasks is left unset in both branches.
            return new WorkingDayModel
            {
                IsOverallocated = false
            };
        }

        /// <summary>
        /// Steps back to the latest startOfWeek, the date itself included: a Wednesday with Monday
        /// start gives (7 + 3 - 1) % 7 = 2 days back, a Sunday gives 6; adding 7 keeps the value
        /// non-negative before the modulo.
        /// </summary>
        public static DateTime GetWeekStart(DateTime date, DayOfWeek startOfWeek = DayOfWeek.Monday)
        {
            var diff = (7 + (date.DayOfWeek - startOfWeek)) % 7;
            return date.Date.AddDays(-1 * diff);
        }
    }
}
