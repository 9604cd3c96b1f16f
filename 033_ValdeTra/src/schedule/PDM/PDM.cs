/*
 * Schedules a project with precedence-diagram passes over its tasks and writes the results into
 * each task's early, late and scheduled date fields. CalculateProject clears calendar caches,
 * renumbers IDs, WBS and resources, and stops if the task links contain a cycle. It then calls
 * SetStartDate, which moves manual tasks and calls SetDates. SetDates computes early dates, the
 * project finish, late dates, ALAP early dates and scheduled dates, then rolls them into the
 * project task and computes per-task metrics, slack, criticality and status. AllTasks[0] is
 * treated as the project task and left out of these passes, and MPPFile.refresh decides whether
 * link levels are recomputed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CylaNex.SharedModels;
using ValdeTra.Mpp;
using ValdeTra;
using ValdeTra.src.support;

namespace ValdeTra.src.schedule.PDM
{
    /// <summary>
    /// Keeps no state of its own; every pass reads and writes fields on the MPPFile and its tasks,
    /// so the order of calls inside SetDates decides which values each pass sees.
    /// </summary>
    public static class PDM
    {
        /// <summary>
        /// Calculate project schedule.
        /// </summary>
        public static void CalculateProject(MPPFile projectFile, bool throwPredecessorsException = false)
        {
            // Cached calendars are dropped before any date is computed, so every pass below reads
            // calendar data freshly built for this calculation.
            projectFile.OnInvalidateCalendarsCache?.Invoke(null, EventArgs.Empty);
            foreach (Task task in projectFile.AllTasks)
            {
                task.InvalidateCachedTaskCalendar();
            }
            // IDs are renumbered before any graph is built, because the cycle warning and the
            // checks on parent.ID == 0 in the graph builders read these IDs.
            projectFile.ResetIDs();
            projectFile.ResetWBS();
            projectFile.ResetResourceIDs();
            try
            {
                // Building the precedence graph over all tasks is the cycle check: a
                // CyclicGraphException leaves the method before any date or percentage is touched.
                Graph<Task> withCycles = PDM.ConstructPrecedenceGraph(projectFile.AllTasks.Cast<Task>(), false);
            }
            catch (CyclicGraphException<Task> e)
            {
                // With the flag set, the caller gets an exception instead of a warning, and the
                // schedule is still left as it was.
                if (throwPredecessorsException)
                {
                    throw new MPPPredecessorsException(MPPPredecessorExceptionType.CIRCULAR_DEPENDENCY);
                }
                // The warning names both tasks of the cycle as "ID Name", for example "4 Design"
                // and "7 Review".
                projectFile.ShowWarning("kWarning_Circular_Relationship", new object[] { e.Node1.ID.ToString() + " " + e.Node1.Name, e.Node2.ID.ToString() + " " + e.Node2.Name });
                return;
            }

            // Percent complete is set from duration before dates are rescheduled, so the
            // CompleteThrough step in SetDates reads the updated percentage.
            projectFile.SetPercentBasedOnDuration();

            // Setting refresh makes SetDates call SetLinkLevel; it is cleared afterwards so that
            // later SetDates calls skip that step unless they pass refreshData.
            projectFile.refresh = true;

            // Passing the header's own start date reschedules in place: the header keeps its
            // value, manual tasks are moved relative to it and all dates are recomputed.
            SetStartDate(projectFile, projectFile.ProjectHeader.StartDate);

            projectFile.refresh = false;

            // update CanShow100Percent
            projectFile.UpdateCanShow100Percent();

            if (null != projectFile.ParentTask)
                projectFile.ParentTask.SetFromSubproject();

            // The recomputed dates change resource loading, so resource data, each task's
            // overallocation flag and each calendar's hours cache are marked stale for the next
            // read.
            projectFile.m_IsResourceDataDirty = true;

            foreach (Task t in projectFile.AllTasks)
            {
                t.m_IsDirtyOverallocated = true;
                t.GetCalendar(false).ClearCalendarHoursCache();
            }

            // Listeners are notified only after every task and the project task hold their final
            // dates.
            AppInterop.OnProjectCalculated?.Invoke();
        }

        /// <summary>
        /// Moves every task in AllTasks, the project task included, with MoveManual before the full
        /// date pass, so SetDates starts from the moved manual dates.
        /// </summary>
        public static void SetStartDate(MPPFile projectFile, DateTime start)
        {
            projectFile.ProjectHeader.StartDate = start;
            foreach (Task t in projectFile.AllTasks)
            {
                t.MoveManual(start, true);
            }
            SetDates(projectFile);
        }

        private static DateTime MinDate(DateTime d1, DateTime d2)
        {
            return d1 < d2 ? d1 : d2;
        }

        private static DateTime MaxDate(DateTime d1, DateTime d2)
        {
            return d1 > d2 ? d1 : d2;
        }

        /// <summary>
        /// Runs the whole date pass: early dates first, then the project finish, late dates, ALAP
        /// dates, scheduled dates, the project task's own dates and finally per-task metrics. Each
        /// step reads the fields that the steps before it wrote.
        /// </summary>
        public static void SetDates(MPPFile projectFile, bool refreshData = false)
        {
            // refreshData only raises the flag; the flag is always cleared at the end of the
            // method, so a forced refresh lasts for one call.
            if (refreshData)
                projectFile.refresh = true;

            if (projectFile.refresh)
            {
                projectFile.SetLinkLevel();
            }

            // The hierarchy graph's topological order is reversed once here and then used twice:
            // by SetScheduledDates and by the final metrics loop.
            TasksGraph hierarchyGraph = TasksGraph.ConstructHierarchyGraph(projectFile.AllTasks.Cast<Task>());
            List<Task> totalOrder = hierarchyGraph.GetTopologicalSort();
            totalOrder.Reverse();

            // Skip(1) leaves out AllTasks[0], which is the project task; its dates are built later
            // from the other tasks' results.
            List<Task> tasksWithoutProjectTask = projectFile.AllTasks.Skip(1).Cast<Task>().ToList();
            List<Task> activeTasksWithoutProjectTask = projectFile.AllTasks.Skip(1).Cast<Task>().Where(t => t.Active != null && !t.Active.Bool).ToList();

            // early/late start/finish calculation begin
            bool hasAnyStart = false;

            // Early dates of active, non-blank, non-subproject tasks are reset to MinValue so that
            // no value from an earlier run survives. hasAnyStart records whether at least one such
            // task exists.
            foreach (Task t in tasksWithoutProjectTask)
            {
                if (t.IsNull || t.IsSubproject || !t.IsActive)
                    continue;

                hasAnyStart = true;
                t.EarlyStart.Date = DateTime.MinValue;
                t.EarlyFinish.Date = DateTime.MinValue;
            }

            // Manual tasks with one known end get early dates derived from that end and their
            // duration.
            SetEarlyDateForOpenEndedAndOpenStarted(projectFile, tasksWithoutProjectTask);

            // Runs after the open-ended pass and sets the early dates of every manual task from
            // its own Start and Finish.
            SetEarlyDatesForManuals(projectFile, tasksWithoutProjectTask);

            // Auto-scheduled tasks are placed after manual tasks have early dates; the precedence
            // graph itself holds no manual tasks.
            SetEarlyDatesForAutos(projectFile, tasksWithoutProjectTask);

            // Runs last because a task with both ends open takes its start from its parent's or
            // siblings' early dates, which the auto pass has just set.
            SetEarlyDatesForTotalPlaceholders(projectFile, tasksWithoutProjectTask);

            // With at least one task and one active task, the finish starts at MinValue so that
            // the loop below picks the latest early finish. Otherwise the project finishes on its
            // start date. Both operands of & are evaluated.
            DateTime earlyFinish = tasksWithoutProjectTask.Count() > 0 & hasAnyStart ?
                DateTime.MinValue : projectFile.ProjectHeader.StartDate;

            // Starting from the header start means earliestStart can only move earlier: a task
            // that starts on day 3 of a project starting on day 5 gives day 3, while tasks
            // starting after day 5 leave day 5.
            DateTime earliestStart = projectFile.ProjectHeader.StartDate;
            Task projectTask = (Task)projectFile.AllTasks[0];

            foreach (Task t in tasksWithoutProjectTask)
            {
                if (t.IsNull || !t.IsActive)
                    continue;

                if (t.IsActive && t.EarlyFinish.Date > earlyFinish)
                {
                    earlyFinish = t.EarlyFinish.Date;
                }

                if (t.EarlyStart.Date < earliestStart)
                {
                    earliestStart = t.EarlyStart.Date;
                }
            }

            // The header finish is written only when it changes, so sprints are rebuilt only after
            // a real change in finish date.
            if (projectFile.ProjectHeader.FinishDate != earlyFinish)
            {
                projectFile.ProjectHeader.FinishDate = earlyFinish;
                // A custom agile finish date keeps its sprints; only the non-custom case calls
                // ManageSprints.
                if (!projectFile.ProjectHeader.IsAgileFinishDateCustom)
                {
                    projectFile.Sprints.ManageSprints(false);
                }
            }

            if (projectFile.EarliestStart != earliestStart)
            {
                projectFile.EarliestStart = earliestStart;
            }

            // Late dates start at MaxValue for the successor-graph pass; tasks whose Active is
            // explicitly false keep their old late dates.
            foreach (Task t in tasksWithoutProjectTask)
            {
                if (t.IsNull || t.IsSubproject || (t.Active != null && !t.Active.Bool))
                    continue;

                t.LateStart.Date = DateTime.MaxValue;
                t.LateFinish.Date = DateTime.MaxValue;
            }

            // Late dates are computed only after every early date and the project finish have been
            // set above.
            SetLateDates(projectFile, tasksWithoutProjectTask);

            // The ALAP pass comes after SetLateDates and rebuilds the same precedence graph used
            // by the auto pass.
            PDM.SetEarlyDatesForALAP(projectFile, tasksWithoutProjectTask);

            // Scheduled dates for the tasks in the reversed hierarchy order are set by
            // Task.SetScheduledDatesPDM.
            SetScheduledDates(projectFile, totalOrder);

            // calculate for manual tasks
            IEnumerable<Task> tasksPredecessorsGraph_manuals = PDM.ConstructPredecessorsGraphForManuals(tasksWithoutProjectTask).Reverse();
            // The manual-task graph is walked in reverse of its sorted order, and each non-summary
            // manual task computes its scheduled dates.
            foreach (var task in tasksPredecessorsGraph_manuals)
            {
                task.CalculateScheduledDatesForManual();
            }
            // project dates
            projectTask.EarlyStart.Date = DateTime.MaxValue;
            projectTask.EarlyFinish.Date = DateTime.MinValue;
            projectTask.ScheduledStart.Date = DateTime.MaxValue;
            projectTask.ScheduledFinish.Date = DateTime.MinValue;
            projectTask.LateStart.Date = DateTime.MaxValue;
            projectTask.LateFinish.Date = DateTime.MinValue;

            // With no children, or no active task, every project date is set to the header start
            // and the computed finish, and the sentinels are replaced.
            if (projectTask.ChildTasks.Count() == 0 || !hasAnyStart)
            {
                projectTask.EarlyStart.Date = projectFile.ProjectHeader.StartDate;
                projectTask.LateStart.Date = projectFile.ProjectHeader.StartDate;
                projectTask.ScheduledStart.Date = projectFile.ProjectHeader.StartDate;
                projectTask.Start.Date = projectFile.ProjectHeader.StartDate;
                projectTask.EarlyFinish.Date = earlyFinish;
                projectTask.LateFinish.Date = earlyFinish;
                projectTask.ScheduledFinish.Date = earlyFinish;
                projectTask.Finish.Date = earlyFinish;
            }
            else
            {
                // Otherwise the project's early start is the earliest early start among its
                // subtasks, leaving out blank rows and subtasks whose Active is explicitly false.
                List<Task> subtasks = projectTask.GetAllSubtasksPDMTest();
                foreach (var subtask in subtasks)
                {
                    if (subtask.IsNull || subtask.Active != null && !subtask.Active.Bool)
                        continue;
                    projectTask.EarlyStart.Date = MinDate(subtask.EarlyStart.Date, projectTask.EarlyStart.Date);
                }
            }

            // Both branches leave the project's early finish equal to the latest task early finish
            // computed above.
            projectTask.EarlyFinish.Date = earlyFinish;

            projectTask.ScheduledStart.Date = projectTask.EarlyStart.Date;
            projectTask.ScheduledFinish.Date = projectTask.EarlyFinish.Date;
            // Late dates fold over every non-blank task, inactive ones included: the project's
            // late start is the smallest task late start and its late finish the largest task late
            // finish.
            foreach (Task t in tasksWithoutProjectTask)
            {
                if (t.IsNull)
                    continue;
                if (t.LateStart.Date < projectTask.LateStart.Date)
                {
                    projectTask.LateStart.Date = t.LateStart.Date;
                }
                if (t.LateFinish.Date > projectTask.LateFinish.Date)
                {
                    projectTask.LateFinish.Date = t.LateFinish.Date;
                }
            }

            // An actual start that is earlier than the scheduled start is pulled forward to the
            // scheduled start. An actual start on or after it moves the early, late and scheduled
            // starts to the actual start.
            if (projectTask.ActualStart.Date < (DateTime)projectTask.ScheduledStart)
            {
                // project can only start later than calculated, but not earlier
                bool hasLaterActualStarts = tasksWithoutProjectTask.Any(t => t.ActualStart != null && t.ActualStart.Date != DateTime.MinValue);
                // The clamp applies only when some task records a real actual start, so a project
                // with no progress keeps its own actual start value.
                if (hasLaterActualStarts)
                {
                    projectTask.ActualStart.Date = (DateTime)projectTask.ScheduledStart;
                }
            }
            else
            {
                // For example, if the scheduled start is day 3 and the actual start is day 5, all
                // three starts become day 5.
                projectTask.EarlyStart.Date = projectTask.ActualStart.Date;
                projectTask.LateStart.Date = projectTask.ActualStart.Date;
                projectTask.ScheduledStart.Date = projectTask.ActualStart.Date;
            }

            // A recorded actual finish later than the scheduled finish pushes the early, late and
            // scheduled finishes out to it. An earlier actual finish leaves them unchanged.
            if (projectTask.ActualFinish.Date != DateTime.MinValue && projectTask.ActualFinish.Date > projectTask.ScheduledFinish.Date)
            {
                projectTask.EarlyFinish.Date = projectTask.ActualFinish.Date;
                projectTask.LateFinish.Date = projectTask.ActualFinish.Date;
                projectTask.ScheduledFinish.Date = projectTask.ActualFinish.Date;
            }

            // The displayed Start and Finish take the scheduled values only after all the
            // adjustments for actual dates above.
            projectTask.Start = projectTask.ScheduledStart;
            projectTask.Finish = projectTask.ScheduledFinish;

            // Every task in the reversed hierarchy order gets metrics, slack, criticality, status
            // and a complete-through date, in that order.
            foreach (Task task in totalOrder)
            {
                // Blank rows and subprojects only get a status; their metrics and slack are not
                // recomputed.
                if (task.IsNull || task.IsSubproject)
                {
                    task.SetStatus();
                    continue;
                }
                // A summary task computes its values with CalculateSummaryPDM. A leaf task
                // computes metrics, then assignments (for auto tasks) or only assignment cost (for
                // manual tasks), then work cost.
                if ((bool)task.Summary)
                {
                    task.CalculateSummaryPDM(false);
                }
                else
                {
                    task.SetMetrics(false, false);
                    if (!task.IsManual)
                        task.SetAssignments();
                    else
                        task.SetAssignmentsCost();
                    task.SetWorkCost();
                }
                task.ComputeSlacks();
                // A task can be critical only when it is not complete and its Active is explicitly
                // true, so a task with no Active value is never critical.
                task.Critical.Bool = !task.PercentComplete.IsCompleted && (task.Active != null && task.Active.Bool);
                // The slack limit grows by 4800 MppValue units for each critical-slack day: with
                // CriticalSlackDays 0, only zero or negative slack counts, and with 2, slack up to
                // 9600 counts.
                task.Critical.Bool &= task.TotalSlack.MppValue <= projectFile.CriticalSlackDays * 4800;
                task.SetStatus();
                if (!(bool)task.Summary)
                    task.LinkColorReset();
                // CompleteThrough is set only for tasks that have actual duration and an actual
                // start; every other task gets MinValue.
                if (task.ActualDuration?.Duration > 0 && task.ActualStart != null)
                {
                    MPXCalendar calendar = task.GetCalendar(false);
                    TimeSpan total = calendar.getDuration(task.Start.Date, task.Finish.Date, task.m_splits);
                    // The calendar's working minutes between Start and Finish, splits included,
                    // are scaled by PercentComplete.Percent / 100. For example, 480 minutes at a
                    // fraction of 0.5 gives 240 minutes.
                    double actualPart = (double)(double)(task.PercentComplete.Percent / 100) * total.TotalMinutes;
                    TimeSpan actual = TimeSpan.FromMinutes(actualPart);
                    // The completed minutes are laid onto the task calendar from Start, adding the
                    // actual-start and exception offsets, to give the date up to which work is
                    // done.
                    task.CompleteThrough = task.getDate(calendar, task.Start.Date, actual, addActualStartOffset: true, addExceptionOffset: true);
                }
                else
                {
                    task.CompleteThrough = DateTime.MinValue;
                }
            }

            // Clears the flag set by CalculateProject or by refreshData, so the next call skips
            // SetLinkLevel by default.
            projectFile.refresh = false;
        }

        /// <summary>
        /// Builds the successor graph over the non-project tasks and lets Task.SetLateDatesPDM
        /// place late dates in its order.
        /// </summary>
        private static void SetLateDates(MPPFile projectFile, List<Task> tasksWithoutProjectTask)
        {
            Graph<Task> succesorsGraph = PDM.ConstructSuccesorsGraph(tasksWithoutProjectTask);
            Task.SetLateDatesPDM(projectFile, succesorsGraph);
        }

        /// <summary>
        /// Builds a sorted graph whose nodes are only the non-blank, non-summary manual tasks.
        /// Empty input returns an empty graph without sorting.
        /// </summary>
        private static Graph<Task> ConstructPredecessorsGraphForManuals(IEnumerable<Task> tasks)
        {
            Graph<Task> graph = new Graph<Task>();

            if (tasks.Count() == 0)
            {
                return graph;
            }

            Dictionary<Task, GraphNode<Task>> mapping = new Dictionary<Task, GraphNode<Task>>();

            foreach (var element in tasks)
            {
                // Blank rows, auto tasks and summaries get no node, so links to them are dropped
                // in the loop below.
                if (element.IsNull || !element.IsManual || element.Summary.Bool)
                    continue;

                mapping[element] = graph.AddNode(element);
            }

            foreach (Task element in tasks)
            {
                if (!mapping.TryGetValue(element, out GraphNode<Task> node))
                    continue;

                // Each edge runs from a task to a predecessor; a predecessor outside the node set
                // is skipped instead of failing the lookup.
                foreach (MPPRelation relation in element.Predecessors)
                {
                    if (!mapping.TryGetValue(relation.RelTask, out GraphNode<Task> parentNode))
                        continue;

                    node.AddEdge(parentNode);
                }
            }

            // The caller reverses this sorted order before computing scheduled dates for manual
            // tasks.
            return TopologicSortAndNoCycles.Sort(graph);
        }

        /// <summary>
        /// Builds the sorted graph for the late-date pass, with a node for every non-blank task,
        /// auto or manual. Summary, parent and successor relations become edges.
        /// </summary>
        private static Graph<Task> ConstructSuccesorsGraph(IEnumerable<Task> tasks)
        {
            Graph<Task> graph = new Graph<Task>();

            if (tasks.Count() == 0)
            {
                return graph;
            }

            Dictionary<Task, GraphNode<Task>> mapping = new Dictionary<Task, GraphNode<Task>>();

            // AddNodeUnsafe is used for every non-blank task; later lookups in mapping index these
            // nodes directly, with no fallback.
            foreach (var element in tasks)
            {
                if (element.IsNull)
                    continue;

                GraphNode<Task> task = graph.AddNodeUnsafe(element);
                mapping[element] = task;
            }

            foreach (Task element in tasks)
            {
                if (element.IsNull)
                    continue;

                // A summary without a placeholder is tied to its children: a manual summary gets
                // an edge from every task in its subtree, and an auto summary gets edges from each
                // direct child.
                if (element.Summary.Bool && !element.HasPlaceholder)
                {
                    if (element.IsManual)
                    {
                        List<Task> subtasks = element.GetAllSubtasksPDM(false);
                        foreach (Task child in subtasks)
                        {
                            mapping[child].AddEdge(mapping[element]);
                        }
                    }
                    else
                    {
                        // An auto summary reverses the edge for a placeholder child, so that child
                        // points from the summary and not to it.
                        foreach (Task child in element.ChildTasks)
                        {
                            if (child.HasPlaceholder)
                            {
                                mapping[element].AddEdge(mapping[child]);
                            }
                            else
                            {
                                mapping[child].AddEdge(mapping[element]);
                            }
                        }
                    }
                }
                else if (!element.HasPlaceholder)
                {
                    // A leaf without a placeholder gets an edge to each ancestor, except the
                    // project task (ID 0) and manual ancestors.
                    List<Task> parents = element.GetAllParents();
                    foreach (Task parent in parents)
                    {
                        if (parent.ID == 0 || parent.IsManual)
                            continue;

                        mapping[element].AddEdge(mapping[parent]);
                    }
                }

                // Each successor returned by GetSuccessorsLateDates gets an edge to this task, so
                // the sort places each task relative to the tasks that follow it.
                List<MPPRelation> successors = element.GetSuccessorsLateDates();
                foreach (MPPRelation scheduled in successors)
                {
                    mapping[scheduled.RelTask].AddEdge(mapping[element]);
                }
            }

            return TopologicSortAndNoCycles.Sort(graph);
        }

        /// <summary>
        /// Builds the sorted precedence graph used for cycle detection and for the early-date
        /// passes. Manual tasks never get a node, and blank rows are also left out unless
        /// forSuccessors is set.
        /// </summary>
        private static Graph<Task> ConstructPrecedenceGraph(IEnumerable<Task> tasks, bool forSuccessors = false)
        {
            Dictionary<Task, GraphNode<Task>> mapping;

            Graph<Task> graph = new Graph<Task>();

            if (tasks.Count() == 0)
            {
                return graph;
            }

            mapping = new Dictionary<Task, GraphNode<Task>>();

            // Nodes are added before any edge so that every mapping lookup below can find its
            // target.
            foreach (var element in tasks)
            {
                if (element.IsManual)
                    continue;

                if (!forSuccessors)
                {
                    if (element.IsNull)
                        continue;
                }

                GraphNode<Task> node = graph.AddNodeUnsafe(element);
                mapping[element] = node;
            }

            foreach (Task element in tasks)
            {
                if (element.IsManual)
                    continue;

                // With forSuccessors, edges run from each non-manual predecessor to the task, and
                // from the task to every child returned by GetAllChildrenPDM.
                if (forSuccessors)
                {
                    MPPRelationList preList = element.Predecessors;
                    foreach (MPPRelation relation in preList)
                    {
                        if (relation.RelTask.IsManual)
                            continue;

                        GraphNode<Task> parentNode = mapping[relation.RelTask];
                        if (forSuccessors)
                        {
                            parentNode.AddEdge(mapping[element]);
                        }
                        else
                        {
                            mapping[element].AddEdge(parentNode);
                        }
                    }

                    IEnumerable<GraphNode<Task>> childNodes = element.GetAllChildrenPDM().Select(child => mapping[child]);
                    mapping[element].AddEdges(childNodes);
                }
                else
                {
                    // Blank rows have no node in this mode, so they are skipped before any edge is
                    // added.
                    if (element.IsNull)
                        continue;

                    // An auto summary without a placeholder gets an edge from each direct child
                    // that is neither manual nor blank.
                    if (element.Summary.Bool && !element.HasPlaceholder)
                    {
                        if (element.IsManual)
                        {
                            List<Task> subtasks = element.GetAllSubtasksPDM(false);
                            foreach (Task child in subtasks)
                            {
                                if (child.Summary.Bool)
                                    continue;

                                mapping[element].AddEdge(mapping[child]);
                            }
                        }
                        else
                        {
                            foreach (Task child in element.ChildTasks)
                            {
                                // A blank row has no node (skipped above) though the outline may give it a parent.
                                if (child.IsManual || child.IsNull)
                                    continue;

                                if (child.IsManual && child.HasPlaceholder)
                                {
                                    mapping[element].AddEdge(mapping[child]);
                                }
                                else
                                {
                                    mapping[child].AddEdge(mapping[element]);
                                }
                            }
                        }
                    }
                    else if (!element.HasPlaceholder)
                    {
                        // A leaf without a placeholder gets an edge to each ancestor, except the
                        // project task (ID 0) and manual ancestors, as in the successor graph.
                        List<Task> parents = element.GetAllParents();
                        foreach (Task parent in parents)
                        {
                            if (parent.ID == 0 || parent.IsManual)
                                continue;

                            mapping[element].AddEdge(mapping[parent]);
                        }
                    }

                    // ignore iterations for manually scheduled tasks
                    if (!element.IsManual)
                    {
                        // Predecessors come from GetAllPredecessors2PDM; each non-manual one gets
                        // an edge to this task, and manual predecessors add no edge here.
                        List<MPPRelation> precedesByOwners = element.GetAllPredecessors2PDM();
                        foreach (MPPRelation precedes in precedesByOwners)
                        {
                            // ignore from manual
                            if (precedes.RelTask.IsManual)
                                continue;

                            GraphNode<Task> precedesNode = mapping[precedes.RelTask];

                            precedesNode.AddEdge(mapping[element]);
                        }
                    }

                }
            }

            // CalculateProject relies on this call for cycle detection and catches a cycle as
            // CyclicGraphException from this method.
            graph = TopologicSortAndNoCycles.Sort(graph);
            return graph;
        }

        /// <summary>
        /// Gives early dates to manual tasks with at least one known end; tasks whose start and
        /// finish are both placeholders are left to SetEarlyDatesForTotalPlaceholders.
        /// </summary>
        private static void SetEarlyDateForOpenEndedAndOpenStarted(MPPFile projectFile, IEnumerable<Task> tasks)
        {
            foreach (Task task in tasks)
            {
                if (task.IsNull || !task.IsManual)
                    continue;

                if (task.PlaceholderStart && task.PlaceholderFinish)
                    continue;

                DateTime start = DateTime.MaxValue;
                DateTime finish = DateTime.MinValue;

                // A known start wins, even when the finish is known as well: the finish is
                // Duration.MppValue / 10 minutes later, for example 4800 gives 480 minutes, laid
                // out by GetDateStartingFrom.
                if (!task.PlaceholderStart)
                {
                    start = (DateTime)task.Start;
                    finish = task.GetDateStartingFrom(start, TimeSpan.FromMinutes(task.Duration.MppValue / 10d));
                }
                else if (!task.PlaceholderFinish)
                {
                    // With only the finish known, the start is found by laying the same duration
                    // backwards from the finish.
                    finish = (DateTime)task.Finish;
                    start = task.GetDateStartingFrom(finish, TimeSpan.FromMinutes(task.Duration.MppValue / 10d).Negate());
                }

                task.EarlyStart.Date = start;
                task.EarlyFinish.Date = finish;
            }
        }

        /// <summary>
        /// Overwrites the early dates of every non-blank manual task with its own Start and Finish,
        /// whatever the open-ended pass computed.
        /// </summary>
        private static void SetEarlyDatesForManuals(MPPFile projectFile, IEnumerable<Task> tasks)
        {
            foreach (Task task in tasks)
            {
                if (task.IsNull)
                    continue;

                if (task.IsManual)
                {
                    task.EarlyStart.Date = task.Start.Date;
                    task.EarlyFinish.Date = task.Finish.Date;
                }
            }
        }

        /// <summary>
        /// Early dates of auto tasks are placed by Task.SetEarlyDatesPDM over a precedence graph
        /// that holds no manual tasks.
        /// </summary>
        private static void SetEarlyDatesForAutos(MPPFile projectFile, IEnumerable<Task> tasks)
        {
            Graph<Task> precedenceGraph = PDM.ConstructPrecedenceGraph(tasks);
            Task.SetEarlyDatesPDM(projectFile, precedenceGraph);
        }

        /// <summary>
        /// Rebuilds the precedence graph and lets Task.SetEarlyDatesPDM_ALAP rework early dates
        /// after the late dates have been set.
        /// </summary>
        private static void SetEarlyDatesForALAP(MPPFile projectFile, IEnumerable<Task> tasks)
        {
            Graph<Task> precedenceGraph = PDM.ConstructPrecedenceGraph(tasks);
            Task.SetEarlyDatesPDM_ALAP(projectFile, precedenceGraph);
        }

        /// <summary>
        /// Places manual tasks whose start and finish are both placeholders, using their parent's
        /// or siblings' early dates, which the earlier passes have set.
        /// </summary>
        private static void SetEarlyDatesForTotalPlaceholders(MPPFile projectFile, IEnumerable<Task> tasks)
        {
            foreach (Task task in tasks)
            {
                if (task.IsNull || !task.IsManual)
                    continue;

                if (task.PlaceholderStart && task.PlaceholderFinish)
                {
                    DateTime start = DateTime.MaxValue;
                    // Under a manual parent, the task starts at the parent's early start. Under an
                    // auto parent, it takes the earliest early start among siblings that have a
                    // known start; for siblings at days 4 and 6 it starts on day 4.
                    if (task.ParentTask != null && task.ParentTask.ID > 0)
                    {
                        if (task.ParentTask.IsManual)
                            start = task.ParentTask.EarlyStart.Date;
                        else
                        {
                            foreach (Task child in task.ParentTask.ChildTasks)
                            {
                                if (child.IsNull || child.PlaceholderStart)
                                    continue;
                                start = MinDate(start, child.EarlyStart.Date);
                            }
                        }
                    }

                    // If no start was found, the task uses its parent's early start, or the
                    // project start date when it has no real parent (none, or ID 0).
                    if (start == DateTime.MaxValue) {
                        if (task.ParentTask != null && task.ParentTask.ID > 0)
                        {
                            start = task.ParentTask.EarlyStart.Date;
                        }
                        else
                        {
                            start = projectFile.ProjectHeader.StartDate;
                        }
                    }

                    // The finish is the start plus Duration.MppValue / 10 minutes, laid out by
                    // GetDateStartingFrom.
                    DateTime finish = task.GetDateStartingFrom(start, 
                        TimeSpan.FromMinutes(task.Duration.MppValue / 10d));

                    task.EarlyStart.Date = start;
                    task.EarlyFinish.Date = finish;
                }
            }
        }

        /// <summary>
        /// Hands the task order given by the caller to Task.SetScheduledDatesPDM without changing
        /// it.
        /// </summary>
        private static void SetScheduledDates(MPPFile projectFile, IEnumerable<Task> tasks) 
        {
            Task.SetScheduledDatesPDM(projectFile, tasks);
        }
    }
}
