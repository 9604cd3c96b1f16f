/*
 * Turns a parsed project schedule file into one flat MppData report model. Build first calls
 * reprocessResourceData on the file, then picks the active non-summary tasks once and hands that
 * list to the helpers for task items, milestones, metrics and project status. The resource,
 * assignment, level-1 and goal helpers read the file directly instead. A single "today" value is
 * captured in Build and passed down, so the goal and status checks compare against the same day.
 * GetNullableDate turns any DateTime.MinValue into null throughout.
 */
namespace Velvario.AIStatusReport.SharedModels.DataBuilder
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Sites.AIStatusReport.Models;
    using ValdeTra.Mpp;
    using ValdeTra.src.support.ProjectGoals;

    public static class AIStatusReportDataBuilder
    {
        /// <summary>
        /// Convenience overload; the result's ProjectId is left null.
        /// </summary>
        public static MppData Build(MPPFile file)
        {
            return Build(file, null);
        }

        /// <summary>
        /// A null file yields an MppData with only ProjectId set; every other property keeps its
        /// default rather than an empty list.
        /// </summary>
        public static MppData Build(MPPFile file, string projectId)
        {
            // Return empty MppData when file is null
            if (file == null)
            {
                return new MppData
                {
                    ProjectId = projectId
                };
            }

            // Called before any helper below reads resources or assignments, so they all see the
            // data as it stands after this call.
            file.reprocessResourceData();

            var projectHeader = file.ProjectHeader;
            var projectTask = file.ProjectTask;
            // Read once so a build that crosses midnight still uses one day for every goal and
            // status comparison.
            var today = DateTime.Today;

            // This leaf list drops null, IsNull, summary and inactive tasks, and keeps file order;
            // most helpers below work from it rather than from AllTasks.
            var allLeafTasks = file.AllTasks.Cast<Task>()
                .Where(task => task != null && !task.IsNull && !task.Summary.Bool && task.Active.Bool)
                .ToList();

            // Built before the initializer because BuildMetrics counts late tasks from these
            // items' IsLate flags instead of re-testing task status.
            var taskItems = BuildTaskItems(allLeafTasks);
            // Falls back to 0 when the project task or its percent is missing, and that 0 then
            // also feeds the status decision.
            var overallPercent = projectTask?.PercentComplete == null ? 0m : projectTask.PercentComplete.Percent;

            var data = new MppData
            {
                ProjectId = projectId,
                ProjectName = projectHeader?.ProjectTab,
                ProjectStartDate = GetNullableDate(projectHeader?.StartDate ?? DateTime.MinValue),
                ProjectFinishDate = GetNullableDate(projectHeader?.FinishDate ?? DateTime.MinValue),
                Status = DetermineProjectStatus(allLeafTasks, projectHeader, projectTask, overallPercent, today),
                PercentComplete = overallPercent,
                Costs = projectTask?.Cost?.Cost,
                Work = projectTask?.Work?.Work,
                Tasks = allLeafTasks.Select(task => task.Name)
                    .Where(name => !string.IsNullOrWhiteSpace(name))
                    .ToList(),
                LateTasks = allLeafTasks.Where(task => task.Status != null && task.Status.StatusType == MPPStatusTypeEnum.LATE)
                    .Select(task => task.Name)
                    .Where(name => !string.IsNullOrWhiteSpace(name))
                    .ToList(),
                CriticalPathTasks = allLeafTasks.Where(task => task.Critical != null && task.Critical.Bool)
                    .Select(task => task.Name)
                    .Where(name => !string.IsNullOrWhiteSpace(name))
                    .ToList(),
                Resources = BuildResourceNames(file),
                Assignments = BuildAssignments(file),
                BaselineVarianceFields = BuildBaselineVarianceFields(projectTask),
                TaskItems = taskItems,
                MilestoneItems = BuildMilestoneItems(allLeafTasks),
                ProjectGoals = BuildProjectGoals(file, today),
                Level1SummaryTasks = BuildLevel1SummaryTasks(file),
                Metrics = BuildMetrics(projectTask, allLeafTasks, taskItems),
                ResourceOverview = BuildResourceOverviewResources(file)
            };

            return data;
        }

        // Private build methods

        private static List<MppTask> BuildTaskItems(List<Task> allLeafTasks)
        {
            return allLeafTasks.Select(task => new MppTask
            {
                Name = task.Name,
                StartDate = task.Start != null ? GetNullableDate(task.Start.Date) : null,
                FinishDate = task.Finish != null ? GetNullableDate(task.Finish.Date) : null,
                PercentComplete = task.PercentComplete?.Percent ?? 0m,
                ResourceNames = task.ResourceNames?.ToString(),
                Duration = task.Duration?.ToString() ?? string.Empty,
                Notes = task.Notes,
                IsLate = task.Status != null && task.Status.StatusType == MPPStatusTypeEnum.LATE,
                IsOnCriticalPath = task.Critical != null && task.Critical.Bool,
                WbsParentName = task.ParentTask != null && !task.ParentTask.IsNull ? task.ParentTask.Name : null,
                BaselineFinish = task.BaselineFinish != null ? GetNullableDate(task.BaselineFinish.Date) : null,
                WorkVariance = task.WorkVariance != null && task.WorkVariance.Work != 0m ? task.WorkVariance.ToString() : null,
                CostVariance = task.CostVariance != null && task.CostVariance.Cost != 0m ? task.CostVariance.ToString() : null,
                FirstMilestoneSuccessor = FindFirstMilestoneSuccessor(task),
                Successors = BuildSuccessors(task)
            }).ToList();
        }

        /// <summary>
        /// Only leaf tasks flagged as milestones are kept. A COMPLETE status maps to "Achieved" and
        /// LATE to "Late"; any other status, including a null one, maps to "Pending". The scheduled
        /// date is the task's Start, not its Finish.
        /// </summary>
        private static List<MppMilestone> BuildMilestoneItems(List<Task> allLeafTasks)
        {
            return allLeafTasks.Where(task => task.Milestone != null && task.Milestone.Bool)
                .Select(task => new MppMilestone
                {
                    Name = task.Name,
                    ScheduledDate = task.Start != null ? GetNullableDate(task.Start.Date) : null,
                    ActualCompletionDate = task.ActualFinish != null ? GetNullableDate(task.ActualFinish.Date) : null,
                    PercentComplete = task.PercentComplete?.Percent ?? 0m,
                    Status = task.Status != null && task.Status.StatusType == MPPStatusTypeEnum.COMPLETE
                        ? "Achieved"
                        : task.Status != null && task.Status.StatusType == MPPStatusTypeEnum.LATE
                            ? "Late"
                            : "Pending"
                })
                .ToList();
        }

        /// <summary>
        /// Each goal's Status flag drives both IsMet and the label. A false flag gives "Missed". A
        /// true flag on a deadline goal whose deadline date is before today gives "Achieved"; for
        /// example, a deadline one day back reads "Achieved", one day ahead reads "On Track".
        /// Non-deadline goals that are met always read "On Track". PercentComplete is fixed at 0
        /// for every goal.
        /// </summary>
        private static List<MppProjectGoal> BuildProjectGoals(MPPFile file, DateTime today)
        {
            var goals = new List<MppProjectGoal>();

            // Null guard: ProjectGoalsList may be null if project has no goals
            if (file.ProjectGoalsList == null)
            {
                return goals;
            }

            foreach (var goal in file.ProjectGoalsList.ProjectGoalsList)
            {
                // The goal's task is looked up only to read its cost; an unresolved task leaves
                // ActualCost null even for cost goals.
                var goalTask = goal.GetTask(file);
                var deadline = goal.Criteria == ProjectGoalCriteriaType.Deadline;
                var cost = goal.Criteria == ProjectGoalCriteriaType.Cost;

                goals.Add(new MppProjectGoal
                {
                    Name = goal.GoalName,
                    TaskUniqueId = goal.TaskUniqueId,
                    TaskName = goal.TaskName,
                    Criteria = goal.Criteria.ToString(),
                    Deadline = deadline ? goal.DeadlineCriteriaValue : (DateTime?)null,
                    CostLimit = cost ? goal.CostCriteriaValue : (decimal?)null,
                    ActualCost = cost && goalTask?.Cost != null ? goalTask.Cost.Cost : (decimal?)null,
                    IsMet = goal.Status,
                    PercentComplete = 0m,
                    Status = goal.Status
                        ? deadline && goal.DeadlineCriteriaValue.Date < today ? "Achieved" : "On Track"
                        : "Missed"
                });
            }

            return goals;
        }

        /// <summary>
        /// Works from AllTasks rather than the leaf list, because it needs the opposite filter:
        /// active summary tasks at outline level 1 only.
        /// </summary>
        private static List<MppLevel1Task> BuildLevel1SummaryTasks(MPPFile file)
        {
            return file.AllTasks.Cast<Task>()
                .Where(task => task != null && !task.IsNull && task.Summary.Bool && task.Active.Bool && task.OutlineLevel == 1)
                .Select(task => new MppLevel1Task
                {
                    Name = task.Name,
                    StartDate = task.Start != null ? GetNullableDate(task.Start.Date) : null,
                    FinishDate = task.Finish != null ? GetNullableDate(task.Finish.Date) : null
                })
                .ToList();
        }

        /// <summary>
        /// The two counts are filled even without a project task; everything else needs one.
        /// TasksInProgress counts tasks strictly between 0 and 100 percent, so tasks at 0, 100 or
        /// with no percent are left out, and 50 is counted.
        /// </summary>
        private static MppProjectMetrics BuildMetrics(Task projectTask, List<Task> allLeafTasks, List<MppTask> taskItems)
        {
            var metrics = new MppProjectMetrics
            {
                PercentComplete = projectTask?.PercentComplete != null ? projectTask.PercentComplete.Percent : (decimal?)null,
                TasksInProgress = allLeafTasks.Count(task => task.PercentComplete != null &&
                    task.PercentComplete.Percent > 0m &&
                    task.PercentComplete.Percent < 100m),
                LateTasks = taskItems.Count(task => task.IsLate)
            };

            if (projectTask == null)
            {
                return metrics;
            }

            metrics.Duration = projectTask.Duration != null ? projectTask.Duration.ToString() : null;
            metrics.RemainingDuration = projectTask.RemainingDuration != null ? projectTask.RemainingDuration.ToString() : null;
            metrics.Deadline = projectTask.Deadline != null ? GetNullableDate(projectTask.Deadline.Date) : null;

            if (projectTask.FinishVariance != null)
            {
                metrics.FinishVariance = projectTask.FinishVariance.ToString();
                // A positive duration variance marks the project as behind; zero or negative
                // leaves the flag false.
                metrics.FinishVarianceBehind = projectTask.FinishVariance.Duration > 0m;
            }

            // All work fields stay unset unless total work is above zero, and BaselineWork also
            // needs its own positive value.
            if (projectTask.Work != null && projectTask.Work.Work > 0m)
            {
                metrics.TotalWork = projectTask.Work.ToString();
                metrics.ActualWork = projectTask.ActualWork != null ? projectTask.ActualWork.ToString() : null;
                metrics.RemainingWork = projectTask.RemainingWork != null ? projectTask.RemainingWork.ToString() : null;
                metrics.PercentWorkComplete = projectTask.PercentWorkComplete != null ? projectTask.PercentWorkComplete.Percent : (decimal?)null;
                if (projectTask.BaselineWork != null && projectTask.BaselineWork.Work > 0m)
                {
                    metrics.BaselineWork = projectTask.BaselineWork.ToString();
                }
            }

            var hasCost = projectTask.Cost != null && projectTask.Cost.Cost > 0m;
            var hasBaselineCost = projectTask.BaselineCost != null && projectTask.BaselineCost.Cost > 0m;
            // Either a positive current cost or a positive baseline cost opens this block. So a
            // project with only a baseline cost still reports it, and TotalCost is still taken
            // from Cost whenever Cost is present.
            if (hasCost || hasBaselineCost)
            {
                metrics.TotalCost = projectTask.Cost != null ? projectTask.Cost.ToString() : null;
                metrics.ActualCost = projectTask.ActualCost != null ? projectTask.ActualCost.ToString() : null;
                metrics.BaselineCost = hasBaselineCost ? projectTask.BaselineCost.ToString() : null;
                if (projectTask.CostVariance != null && projectTask.CostVariance.Cost != 0m)
                {
                    metrics.CostVariance = projectTask.CostVariance.ToString();
                    // A positive variance sets the Over flag; a negative one gives false, and a
                    // zero variance leaves both fields unset.
                    metrics.CostVarianceOver = projectTask.CostVariance.Cost > 0m;
                }
            }

            return metrics;
        }

        /// <summary>
        /// Groups the assignments into one entry per resource. Unnamed resources are skipped, and
        /// so are assignments on summary or inactive tasks. The result is sorted by resource name.
        /// </summary>
        private static List<ResourceOverviewInfo> BuildResourceOverviewResources(MPPFile file)
        {
            // Dictionary<int, ResourceOverviewInfo> for de-duplication
            var resources = new Dictionary<int, ResourceOverviewInfo>();

            foreach (ResourceAssignment assignment in file.AllResourceAssignments)
            {
                var resource = assignment.Resource;
                var task = assignment.Task;

                if (resource == null || resource.IsNull || string.IsNullOrWhiteSpace(resource.Name) ||
                    task == null || task.IsNull || task.Summary.Bool || !task.Active.Bool)
                {
                    continue;
                }

                // Keyed by UniqueID, so two resources sharing a name stay separate entries.
                // IsOverallocated is read from the first assignment seen for each resource.
                if (!resources.TryGetValue(resource.UniqueID, out var info))
                {
                    info = new ResourceOverviewInfo
                    {
                        Name = resource.Name,
                        IsOverallocated = resource.Overallocated != null && resource.Overallocated.Bool
                    };
                    resources.Add(resource.UniqueID, info);
                }

                // Skip duplicate ActiveTasks entries (same resource on same task)
                if (info.ActiveTasks.Any(activeTask => activeTask.TaskName == task.Name))
                {
                    continue;
                }

                info.ActiveTasks.Add(new ResourceOverviewTaskInfo
                {
                    TaskName = task.Name,
                    StartDate = task.Start != null ? GetNullableDate(task.Start.Date) : null,
                    FinishDate = task.Finish != null ? GetNullableDate(task.Finish.Date) : null,
                    FirstMilestoneSuccessor = FindFirstMilestoneSuccessor(task)
                });
            }

            return resources.Values.OrderBy(resource => resource.Name).ToList();
        }

        /// <summary>
        /// Unlike the overview above, this does not filter on the task, so resources assigned only
        /// to summary or inactive tasks still appear. Names are made distinct, then sorted with the
        /// default string comparer.
        /// </summary>
        private static List<string> BuildResourceNames(MPPFile file)
        {
            return file.AllResourceAssignments.Cast<ResourceAssignment>()
                .Where(assignment => assignment.Resource != null && !assignment.Resource.IsNull &&
                    !string.IsNullOrWhiteSpace(assignment.Resource.Name))
                .Select(assignment => assignment.Resource.Name)
                .Distinct()
                .OrderBy(name => name)
                .ToList();
        }

        /// <summary>
        /// Yields distinct "Task - Resource" strings in assignment order. A null task name still
        /// concatenates, giving a string that starts with " - ".
        /// </summary>
        private static List<string> BuildAssignments(MPPFile file)
        {
            return file.AllResourceAssignments.Cast<ResourceAssignment>()
                .Where(assignment => assignment.Task != null && !assignment.Task.IsNull &&
                    assignment.Resource != null && !assignment.Resource.IsNull)
                .Select(assignment => assignment.Task.Name + " - " + assignment.Resource.Name)
                .Distinct()
                .ToList();
        }

        /// <summary>
        /// Returns an empty dictionary when there is no project task; otherwise only the variances
        /// that are present get keys, stored as their string forms.
        /// </summary>
        private static Dictionary<string, string> BuildBaselineVarianceFields(Task projectTask)
        {
            var values = new Dictionary<string, string>();
            if (projectTask == null)
            {
                return values;
            }

            AddIfPresent(values, "StartVariance", projectTask.StartVariance);
            AddIfPresent(values, "FinishVariance", projectTask.FinishVariance);
            AddIfPresent(values, "WorkVariance", projectTask.WorkVariance);
            AddIfPresent(values, "CostVariance", projectTask.CostVariance);

            return values;
        }

        /// <summary>
        /// The indexer assignment overwrites an existing key instead of throwing, as Add would.
        /// </summary>
        private static void AddIfPresent(Dictionary<string, string> values, string key, object value)
        {
            if (value != null)
            {
                values[key] = value.ToString();
            }
        }

        /// <summary>
        /// The checks run in a fixed order, and the first match wins: "Complete", then "Future",
        /// then "Late", and "On Schedule" otherwise. So a project at 100 percent whose start is
        /// after today still reads "Complete". The checks use the leaf tasks and header only, never
        /// the per-task LATE status.
        /// </summary>
        private static string DetermineProjectStatus(List<Task> leafTasks, ProjectHeader header, Task projectTask, decimal overallPercent, DateTime today)
        {
            // && binds tighter than ||, so this reads: percent at least 100, or an actual finish
            // that is present and not MinValue.
            if (overallPercent >= 100m || projectTask?.ActualFinish != null && projectTask.ActualFinish.Date != DateTime.MinValue)
            {
                return "Complete";
            }

            if (header != null && header.StartDate != DateTime.MinValue && header.StartDate > today)
            {
                return "Future";
            }

            // A task counts as late only when it is critical, its finish is before today, and it
            // is below 100 percent; a task with no percent is never counted.
            var hasLateCriticalTask = leafTasks.Any(task => task.Critical != null && task.Critical.Bool &&
                task.Finish != null && task.Finish.Date < today &&
                task.PercentComplete != null && task.PercentComplete.Percent < 100m);
            var hasLateDeadline = header != null && header.FinishDate != DateTime.MinValue && header.FinishDate < today;

            return hasLateCriticalTask || hasLateDeadline ? "Late" : "On Schedule";
        }

        /// <summary>
        /// Breadth-first search along successor links for the nearest active milestone, measured in
        /// hops, returning its name or null if none is reachable. The starting task itself is never
        /// tested. For example, with A→B→M1 and A→M2, the result is M2, because M2 is one hop away.
        /// </summary>
        private static string FindFirstMilestoneSuccessor(Task task)
        {
            var visited = new HashSet<int>();
            var queue = new Queue<Task>();

            foreach (MPPRelation relation in task.Successors)
            {
                if (relation.RelTask != null && !relation.RelTask.IsNull)
                {
                    queue.Enqueue(relation.RelTask);
                }
            }

            while (queue.Count > 0)
            {
                var successor = queue.Dequeue();
                // HashSet.Add returns false for a UniqueID already seen, so cycles and tasks
                // enqueued twice are dropped here and the loop always ends.
                if (successor == null || successor.IsNull || !visited.Add(successor.UniqueID))
                {
                    continue;
                }

                if (successor.Milestone != null && successor.Milestone.Bool && successor.Active.Bool)
                {
                    return successor.Name;
                }

                // The Contains test only cuts down queue growth; the Add check above is what
                // actually prevents revisits.
                foreach (MPPRelation relation in successor.Successors)
                {
                    if (relation.RelTask != null && !relation.RelTask.IsNull && !visited.Contains(relation.RelTask.UniqueID))
                    {
                        queue.Enqueue(relation.RelTask);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Lists only direct successors, capped at five, in relation order. Null or IsNull
        /// relations are skipped before the cap check, so they do not use up slots. For example,
        /// seven valid successors give the first five.
        /// </summary>
        private static List<MppTaskSuccessor> BuildSuccessors(Task task)
        {
            var successors = new List<MppTaskSuccessor>();
            var successorCount = 1;
            foreach (MPPRelation relation in task.Successors)
            {
                var successorTask = relation.RelTask;
                if (successorTask == null || successorTask.IsNull)
                {
                    continue;
                }

                // The counter starts at 1 and rises only after an add, so this breaks when a sixth
                // valid successor is reached.
                if (successorCount > 5)
                {
                    break;
                }

                successors.Add(new MppTaskSuccessor
                {
                    Name = successorTask.Name,
                    ResourceNames = successorTask.ResourceNames != null ? successorTask.ResourceNames.ToString() : null,
                    IsOnCriticalPath = successorTask.Critical != null && successorTask.Critical.Bool
                });

                successorCount++;
            }

            return successors;
        }

        /// <summary>
        /// DateTime.MinValue is treated as "no date" and becomes null. Any other value keeps its
        /// clock time but has its Kind reset to Unspecified, dropping any Local or Utc marking.
        /// </summary>
        private static DateTime? GetNullableDate(DateTime value)
        {
            return value == DateTime.MinValue ? (DateTime?)null : DateTime.SpecifyKind(value, DateTimeKind.Unspecified);
        }
    }
}
