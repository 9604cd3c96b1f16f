/*
 * Builds the arrays a project timeline draws from a saved timeline definition and a loaded project
 * file, and edits that definition as tasks are added, removed or change their milestone flag. A
 * definition holds three lists (task bars, callouts, milestones), each entry keyed by a task
 * unique ID with an OnTimeline flag; entries switched off stay in the lists so their layout
 * settings can be reused later. The Get*DataFromDefinition methods resolve each on-timeline entry
 * against the main file first and then against the tasks of loaded subprojects, and produce
 * TaskData whose dates are relabelled as UTC. While doing so they can switch an entry off and move
 * it to the other list when the task's milestone flag no longer matches, so extraction also
 * mutates the definition. The Add* and Remove* methods rewrite the controller's TimelineDefinition
 * and then rebuild the matching array in its TimelineData from it.
 */
using System.Collections.Generic;
using System;
using ValdeTra.src.support.Tracking;
using Velvario.Views.Timeline.SharedModels.Models;
using TimelineData = Velvario.Views.Timeline.SharedModels.Models.TimelineData;
using ValdeTra.Mpp;
using Velvario;
using Velvario.Views.Timeline.TimelineView;
using System.Linq;

namespace Velvario.Views.Timeline.src.Data
{
    /// <summary>
    /// Stateless helpers: every method receives the definition, file or controller it works on, and
    /// the only shared value is the read-only ID threshold below.
    /// </summary>
    public static class TimelineDataExtractor
    {
        #region Constants

        /// <summary>
        /// Any on-timeline entry whose TaskUniqueID is at or above this value survives pruning in
        /// the RemoveUnexisting*FromList methods, even when no task with that ID exists in the main
        /// file or in any loaded subproject.
        /// </summary>
        public static readonly int SubprojectDelayStartId = 8388608;

        #endregion


        #region Enums

        /// <summary>
        /// Selects which of the three definition lists a call works on; used by
        /// UpdateDefinitionOnMPPMilestoneFlagUpdate and by the AddNew/AddExisting dispatchers.
        /// </summary>
        public enum TaskType
        {
            TaskBar,
            Callout,
            Milestone
        }

        public enum ContextMenuFor
        {
            Timeline,
            TaskBar,
            Callout,
            Milestone
        }

        public enum ZoomType
        {
            ToScreen,
            In,
            Out
        }

        public enum TimelineTrackingActions
        {
            ConvertCalloutToTask,
            ConvertTaskToCallout,
            CalloutBracketResize,
            ShowContextMenu,
            DeleteItem,
            ChangeTaskBarRowIndex
        }

        #endregion

        /// <summary>
        /// Extracts task bars, then callouts, then milestones, and this order matters because each
        /// pass can move entries between lists. A callout or task bar whose task became a milestone
        /// gets its milestone entry before the milestone pass runs, so it appears in that pass. The
        /// reverse case cannot be covered this way.
        /// </summary>
        public static TimelineData CreateTimelineDataBasedOnDefinition(TimelineDefinition definition, MPPFile file)
        {
            // Gathered once and shared by the three passes, so loaded subprojects are not
            // rescanned for each list.
            var subprojectsTasks = GetSubprojectsTasks(file);

            var data = new TimelineData()
            {
                TaskBarsData = GetTaskBarsDataFromDefinition(definition, file, subprojectsTasks),
                CalloutsData = GetCalloutsDataFromDefinition(definition, file, subprojectsTasks),
                MilestonesData = GetMilestonesDataFromDefinition(definition, file, subprojectsTasks)
            };

            // A milestone whose task stopped being a milestone turns on or creates a task bar only
            // after the task-bar array was built. The task-bar array then holds fewer items than
            // there are on-timeline task bars, and this call rebuilds it. Example: 3 on-timeline
            // bars become 4, the array still has 3, so it is rebuilt.
            UpdateTimelineDataAfterTasksUpdateIfNeed(definition, file, data);

            // Unique ID 0 is taken as the project summary task; its Start and Finish set the
            // timeline's range. The header dates are used only when no task with that ID is
            // returned.
            var projectTask = file.getTaskByUniqueID(0);
            if (projectTask != null)
            {
                data.ProjectStart = GetDateTimeAsUtc((DateTime)projectTask.Start);
                data.ProjectFinish = GetDateTimeAsUtc((DateTime)projectTask.Finish);
            }
            else
            {
                data.ProjectStart = GetDateTimeAsUtc(file.ProjectHeader.StartDate);
                data.ProjectFinish = GetDateTimeAsUtc(file.ProjectHeader.FinishDate);
            }

            return data;
        }


        /// <summary>
        /// Collects the tasks that are subprojects with their subfile loaded. Unloaded subprojects
        /// are skipped, so their tasks can never be resolved by the subproject lookups. When none
        /// qualify, the list is empty and those lookups return at once.
        /// </summary>
        public static List<Task> GetSubprojectsTasks(MPPFile file)
        {
            var subprojectsTasks = new List<Task>();

            var fileTasks = file.AllTasks;

            for (int i = 0; i < fileTasks.Count; i++)
            {
                var task = (Task)fileTasks[i];

                if (task.IsSubproject && task.IsSubprojectLoaded)
                {
                    subprojectsTasks.Add(task);
                }
            }

            return subprojectsTasks;
        }

        /// <summary>
        /// Replaces each of the three lists with a filtered copy and returns the same definition
        /// object, so callers holding the definition see the change too.
        /// </summary>
        public static TimelineDefinition RemoveUnexistingTasksFromDefinition(TimelineDefinition definition, MPPFile file)
        {
            var subprojectsTasks = GetSubprojectsTasks(file);

            var newTaskBars = RemoveUnexistingTasksFromList(definition.Tasks, file, subprojectsTasks);
            definition.Tasks = newTaskBars;

            var newCallouts = RemoveUnexistingCalloutsFromList(definition.Callouts, file, subprojectsTasks);
            definition.Callouts = newCallouts;

            var newMilestones = RemoveUnexistingMilestonesFromList(definition.Milestones, file, subprojectsTasks);
            definition.Milestones = newMilestones;

            return definition;
        }

        /// <summary>
        /// Keeps every entry that is off the timeline, so its saved settings are not lost. An
        /// on-timeline entry is kept when its ID resolves in the main file, in a loaded subproject,
        /// or is at least SubprojectDelayStartId. Example: ID 42 that matches nothing is dropped,
        /// while ID 8388610 that matches nothing is kept. The input list itself is not modified.
        /// </summary>
        private static List<TaskBarDefinition> RemoveUnexistingTasksFromList(List<TaskBarDefinition> definitions, MPPFile file, List<Task> subprojectsTasks)
        {
            var taskBarsList = new List<TaskBarDefinition>();
            foreach (var taskBar in definitions)
            {
                try
                {
                    if (!taskBar.OnTimeline)
                    {
                        taskBarsList.Add(taskBar);
                        continue;
                    }

                    // The lookup works on an int ID, so the stored ID is cast before the call; a
                    // null result falls through to the subproject search.
                    var task = file.getTaskByUniqueID((int)taskBar.TaskUniqueID);
                    if (task != null)
                    {
                        taskBarsList.Add(taskBar);
                    }
                    else if (IsTaskFoundInSubprojects(subprojectsTasks, (int)taskBar.TaskUniqueID))
                    {
                        taskBarsList.Add(taskBar);
                    }
                    else
                    {
                        if ((int)taskBar.TaskUniqueID >= SubprojectDelayStartId)
                        {
                            taskBarsList.Add(taskBar);
                        }
                    }
                }
                catch (Exception)
                {
                    // An entry whose check throws is never added, so any error while resolving it
                    // drops it from the result.
                    continue;
                }
            }

            return taskBarsList;
        }

        /// <summary>
        /// Same keep rules as the task-bar version, applied to callouts: off-timeline entries
        /// always stay, and on-timeline ones need a match or an ID at or above the threshold.
        /// </summary>
        private static List<CalloutDefinition> RemoveUnexistingCalloutsFromList(List<CalloutDefinition> definitions, MPPFile file, List<Task> subprojectsTasks)
        {
            var calloutsList = new List<CalloutDefinition>();
            foreach (var callout in definitions)
            {
                try
                {
                    if (!callout.OnTimeline)
                    {
                        calloutsList.Add(callout);
                        continue;
                    }

                    var task = file.getTaskByUniqueID((int)callout.TaskUniqueID);
                    if (task != null)
                    {
                        calloutsList.Add(callout);
                    }
                    else if (IsTaskFoundInSubprojects(subprojectsTasks, (int)callout.TaskUniqueID))
                    {
                        calloutsList.Add(callout);
                    }
                    else
                    {
                        if ((int)callout.TaskUniqueID >= SubprojectDelayStartId)
                        {
                            calloutsList.Add(callout);
                        }
                    }
                }
                catch (Exception)
                {
                    continue;
                }
            }

            return calloutsList;
        }

        /// <summary>
        /// Same keep rules as the task-bar version, applied to milestone entries.
        /// </summary>
        private static List<MilestoneDefinition> RemoveUnexistingMilestonesFromList(List<MilestoneDefinition> definitions, MPPFile file, List<Task> subprojectsTasks)
        {
            var milestonesList = new List<MilestoneDefinition>();
            foreach (var milestone in definitions)
            {
                try
                {
                    if (!milestone.OnTimeline)
                    {
                        milestonesList.Add(milestone);
                        continue;
                    }

                    var task = file.getTaskByUniqueID((int)milestone.TaskUniqueID);
                    if (task != null)
                    {
                        milestonesList.Add(milestone);
                    }
                    else if (IsTaskFoundInSubprojects(subprojectsTasks, (int)milestone.TaskUniqueID))
                    {
                        milestonesList.Add(milestone);
                    }
                    else
                    {
                        if ((int)milestone.TaskUniqueID >= SubprojectDelayStartId)
                        {
                            milestonesList.Add(milestone);
                        }
                    }
                }
                catch (Exception)
                {
                    continue;
                }
            }

            return milestonesList;
        }

        /// <summary>
        /// Compares against VisibleUniqueID, not the subtask's own unique ID, because definition
        /// entries store visible IDs. It walks every task of every loaded subproject in turn and
        /// returns on the first match, so the cost grows with the total number of subproject tasks
        /// on each call.
        /// </summary>
        private static bool IsTaskFoundInSubprojects(List<Task> subprojectsTasks, int taskUniqueID)
        {
            if (subprojectsTasks.Count == 0)
            {
                return false;
            }
            else
            {
                foreach (var subproject in subprojectsTasks)
                {
                    // Materialises the subfile's task list as Task objects before the inner scan;
                    // Cast throws if an item is not a Task.
                    var subtasks = Enumerable.ToList(subproject.SubPrjInfo.subFile.AllTasks.Cast<Task>());
                    foreach (var subtask in subtasks)
                    {
                        if (subtask.VisibleUniqueID == taskUniqueID)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Only array lengths are compared with the number of on-timeline entries. Any difference
        /// triggers a rebuild, including entries skipped for an empty Id, a negative ID or an
        /// unresolved task, while the same count with different members does not. Any exception,
        /// such as a null list or array, is tracked and swallowed, leaving the data as it was.
        /// </summary>
        public static void UpdateTimelineDataAfterTasksUpdateIfNeed(TimelineDefinition definition, MPPFile file, TimelineData timelineData)
        {
            try
            {
                var subprojectsTasks = GetSubprojectsTasks(file);

                // Entries switched off are not counted, because the extraction methods skip them
                // and never emit data for them.
                int taskBarsDefinitionCount = definition.Tasks.Count(t => t.OnTimeline == true);
                if (timelineData.TaskBarsData.Length != taskBarsDefinitionCount)
                {
                    timelineData.TaskBarsData = GetTaskBarsDataFromDefinition(definition, file, subprojectsTasks);
                }

                int calloutsDefinitionCount = definition.Callouts.Count(t => t.OnTimeline == true);
                if (timelineData.CalloutsData.Length != calloutsDefinitionCount)
                {
                    timelineData.CalloutsData = GetCalloutsDataFromDefinition(definition, file, subprojectsTasks);
                }

                int milestonesDefinitionCount = definition.Milestones.Count(t => t.OnTimeline == true);
                if (timelineData.MilestonesData.Length != milestonesDefinitionCount)
                {
                    timelineData.MilestonesData = GetMilestonesDataFromDefinition(definition, file, subprojectsTasks);
                }
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex, null);
            }
        }

        /// <summary>
        /// Returns the first subtask, in subproject order, whose VisibleUniqueID matches, or null
        /// when there are no subprojects or no match.
        /// </summary>
        public static Task GetTaskFromSubproject(List<Task> subprojectsTasks, int taskUniqueID)
        {
            if (subprojectsTasks.Count == 0)
            {
                return null;
            }
            else
            {
                foreach (var subproject in subprojectsTasks)
                {
                    var subtasks = Enumerable.ToList(subproject.SubPrjInfo.subFile.AllTasks.Cast<Task>());
                    foreach (var subtask in subtasks)
                    {
                        if (subtask.VisibleUniqueID == taskUniqueID)
                        {
                            return subtask;
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// The main file wins. Subprojects are searched only when the main lookup yields null, and
        /// the result is null when neither has the ID.
        /// </summary>
        public static Task GetTaskFromMainFile(MPPFile file, List<Task> subprojectsTasks, int id)
        {
            var taskFromMainFile = file.getTaskByUniqueID(id);
            if (taskFromMainFile == null)
            {
                if (IsTaskFoundInSubprojects(subprojectsTasks, id))
                {
                    return GetTaskFromSubproject(subprojectsTasks, id);
                }
            }

            return taskFromMainFile;
        }

        /// <summary>
        /// Null definition or file throws, but a null Tasks list returns null rather than an empty
        /// array, which callers store as is. Entries are skipped for an empty Guid Id, a negative
        /// ID, being off the timeline, an unresolved or null-flagged task, or a task that is now a
        /// milestone.
        /// </summary>
        public static TaskData[] GetTaskBarsDataFromDefinition(TimelineDefinition definition, MPPFile file, List<Task> subprojectsTasks)
        {
            if (definition == null)
            {
                throw new ArgumentNullException(nameof(definition));
            }
            if (file == null)
            {
                throw new ArgumentNullException(nameof(file));
            }
            if (definition.Tasks == null)
            {
                return null;
            }

            var taskBarsData = new List<TaskData>();
            foreach (var taskBar in definition.Tasks)
            {
                if (taskBar.Id == Guid.Empty)
                {
                    continue;
                }
                if (taskBar.TaskUniqueID < 0)
                {
                    continue;
                }
                if (!taskBar.OnTimeline)
                {
                    continue;
                }

                // Resolves through the main file first and then through the loaded subprojects, so
                // task bars can show subproject tasks.
                var task = GetTaskFromMainFile(file, subprojectsTasks, (int)taskBar.TaskUniqueID);
                if (task == null || task.IsNull)
                {
                    continue;
                }
                // The entry is moved into the milestone list rather than shown as a bar. This only
                // flips OnTimeline on the entry in Tasks and may add to Milestones, so the foreach
                // over Tasks is not disturbed. The milestone pass, which runs later, then picks
                // the task up.
                if (task.Milestone.Bool)
                {
                    UpdateDefinitionOnMPPMilestoneFlagUpdate(definition, task, TaskType.TaskBar);
                    continue;
                }

                // Dates keep their wall-clock ticks but are labelled UTC. Progress is
                // PercentComplete truncated to an int, and Duration is the amount text, a space,
                // then the unit text.
                var data = new TaskData()
                {
                    TaskUniqueID = taskBar.TaskUniqueID,
                    Name = task.Name,
                    Start = GetDateTimeAsUtc((DateTime)task.Start),
                    Finish = GetDateTimeAsUtc((DateTime)task.Finish),
                    Progress = (int)task.PercentComplete.Percent,
                    Duration = task.Duration.GetDurationAsString() + " " + task.Duration.GetTypeAsString()
                };
                taskBarsData.Add(data);
            }
            return taskBarsData.ToArray();
        }

        /// <summary>
        /// Relabels the kind without shifting the clock: the ticks are copied unchanged. Example:
        /// 09:00 with kind Unspecified becomes 09:00 UTC, not 09:00 adjusted by a local offset, so
        /// the timeline shows the same time the project stores.
        /// </summary>
        public static DateTime GetDateTimeAsUtc(DateTime dateTime)
        {
            return new DateTime(dateTime.Ticks, DateTimeKind.Utc);
        }

        /// <summary>
        /// Mirrors the task-bar extraction for callouts. A callout whose task became a milestone is
        /// switched off, and a milestone entry is enabled or created in its place.
        /// </summary>
        public static TaskData[] GetCalloutsDataFromDefinition(TimelineDefinition definition, MPPFile file, List<Task> subprojectsTasks)
        {
            if (definition == null)
            {
                throw new ArgumentNullException(nameof(definition));
            }
            if (file == null)
            {
                throw new ArgumentNullException(nameof(file));
            }
            if (definition.Callouts == null)
            {
                return null;
            }

            var calloutsData = new List<TaskData>();
            foreach (var taskCallout in definition.Callouts)
            {
                if (taskCallout.Id == Guid.Empty)
                {
                    continue;
                }
                if (taskCallout.TaskUniqueID < 0)
                {
                    continue;
                }
                if (!taskCallout.OnTimeline)
                {
                    continue;
                }

                var task = GetTaskFromMainFile(file, subprojectsTasks, (int)taskCallout.TaskUniqueID);
                if (task == null || task.IsNull)
                {
                    continue;
                }
                if (task.Milestone.Bool)
                {
                    UpdateDefinitionOnMPPMilestoneFlagUpdate(definition, task, TaskType.Callout);
                    continue;
                }

                var data = new TaskData()
                {
                    TaskUniqueID = taskCallout.TaskUniqueID,
                    Name = task.Name,
                    Start = GetDateTimeAsUtc((DateTime)task.Start),
                    Finish = GetDateTimeAsUtc((DateTime)task.Finish),
                    Progress = (int)task.PercentComplete.Percent,
                    Duration = task.Duration.GetDurationAsString() + " " + task.Duration.GetTypeAsString()
                };
                calloutsData.Add(data);
            }
            return calloutsData.ToArray();
        }

        /// <summary>
        /// Mirrors the other extractions with the test inverted: a milestone entry whose task is no
        /// longer a milestone is handed back to the task-bar list. Milestone data carries no
        /// Duration.
        /// </summary>
        public static TaskData[] GetMilestonesDataFromDefinition(TimelineDefinition definition, MPPFile file, List<Task> subprojectsTasks)
        {
            if (definition == null)
            {
                throw new ArgumentNullException(nameof(definition));
            }
            if (file == null)
            {
                throw new ArgumentNullException(nameof(file));
            }
            if (definition.Milestones == null)
            {
                return null;
            }

            var milestonesData = new List<TaskData>();
            foreach (var milestone in definition.Milestones)
            {
                if (milestone.Id == Guid.Empty)
                {
                    continue;
                }
                if (milestone.TaskUniqueID < 0)
                {
                    continue;
                }
                if (!milestone.OnTimeline)
                {
                    continue;
                }

                var task = GetTaskFromMainFile(file, subprojectsTasks, (int)milestone.TaskUniqueID);
                if (task == null || task.IsNull)
                {
                    continue;
                }
                // Flips only this entry's flag and may append to Tasks, so the foreach over
                // Milestones stays valid. Because task bars were built earlier, the recount in
                // UpdateTimelineDataAfterTasksUpdateIfNeed is what brings the new bar into the
                // data.
                if (!task.Milestone.Bool)
                {
                    UpdateDefinitionOnMPPMilestoneFlagUpdate(definition, task, TaskType.Milestone);
                    continue;
                }

                var data = new TaskData()
                {
                    TaskUniqueID = milestone.TaskUniqueID,
                    Name = task.Name,
                    Start = GetDateTimeAsUtc((DateTime)task.Start),
                    Finish = GetDateTimeAsUtc((DateTime)task.Finish),
                    Progress = (int)task.PercentComplete.Percent
                };
                milestonesData.Add(data);
            }
            return milestonesData.ToArray();
        }

        /// <summary>
        /// Routes to the list-specific handler. A TaskType outside the three cases does nothing,
        /// and a null definition throws before any dispatch.
        /// </summary>
        public static void UpdateDefinitionOnMPPMilestoneFlagUpdate(TimelineDefinition timelineDefinition, Task task, TaskType taskType)
        {
            if (timelineDefinition == null)
            {
                throw new NullReferenceException(nameof(timelineDefinition));
            }

            switch (taskType)
            {
                case TaskType.TaskBar:
                    UpdateTaskBarsDefinitionOnMPPMilestoneFlagUpdate(timelineDefinition, task);
                    break;
                case TaskType.Callout:
                    UpdateCalloutsDefinitionOnMPPMilestoneFlagUpdate(timelineDefinition, task);
                    break;
                case TaskType.Milestone:
                    UpdateMilestonesDefinitionOnMPPMilestoneFlagUpdate(timelineDefinition, task);
                    break;
            }
        }

        /// <summary>
        /// Acts only when the task is now a milestone and the first task-bar entry with its ID is
        /// on the timeline. That entry is switched off, not removed, so its row and format remain
        /// for later reuse. An existing milestone entry is re-enabled; otherwise one is appended on
        /// bar 1, below the timeline, at position 0,0, with its Id taken from the task GUID. Only
        /// the first matching entry in each list is touched.
        /// </summary>
        public static void UpdateTaskBarsDefinitionOnMPPMilestoneFlagUpdate(TimelineDefinition timelineDefinition, Task task)
        {
            if (task.Milestone.Bool)
            {
                var taskBarToRemove = timelineDefinition.Tasks.Find(t => t.TaskUniqueID == task.VisibleUniqueID);
                if (taskBarToRemove != null)
                {
                    if (taskBarToRemove.OnTimeline)
                    {
                        int taskBarIndex = timelineDefinition.Tasks.IndexOf(taskBarToRemove);
                        timelineDefinition.Tasks[taskBarIndex].OnTimeline = false;

                        // milestone exists in definition: set OnTimeline property to true;
                        // otherwise: create Milestone definition from scratch and add it to definition;
                        var milestone = timelineDefinition.Milestones.Find(t => t.TaskUniqueID == task.VisibleUniqueID);
                        if (milestone != null)
                        {
                            int milestoneIndex = timelineDefinition.Milestones.IndexOf(milestone);
                            timelineDefinition.Milestones[milestoneIndex].OnTimeline = true;
                        }
                        else
                        {
                            timelineDefinition.Milestones.Add(new MilestoneDefinition()
                            {
                                TaskUniqueID = task.VisibleUniqueID,
                                Id = task.GUID,
                                FormatId = null,
                                OnTimeline = true,
                                TimelineBarId = 1,
                                AboveTimeline = false,
                                UniqueIdSource = null,
                                X = 0,
                                Y = 0
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same move as for task bars, starting from the first callout entry with the task's ID.
        /// The variable names speak of task bars, but every operation here is on Callouts and
        /// Milestones.
        /// </summary>
        public static void UpdateCalloutsDefinitionOnMPPMilestoneFlagUpdate(TimelineDefinition timelineDefinition, Task task)
        {
            if (task.Milestone.Bool)
            {
                var taskBarToRemove = timelineDefinition.Callouts.Find(t => t.TaskUniqueID == task.VisibleUniqueID);
                if (taskBarToRemove != null)
                {
                    if (taskBarToRemove.OnTimeline)
                    {
                        int taskBarIndex = timelineDefinition.Callouts.IndexOf(taskBarToRemove);
                        timelineDefinition.Callouts[taskBarIndex].OnTimeline = false;

                        // milestone exists in definition: set OnTimeline property to true;
                        // otherwise: create Milestone definition from scratch and add it to definition;
                        var milestone = timelineDefinition.Milestones.Find(t => t.TaskUniqueID == task.VisibleUniqueID);
                        if (milestone != null)
                        {
                            int milestoneIndex = timelineDefinition.Milestones.IndexOf(milestone);
                            timelineDefinition.Milestones[milestoneIndex].OnTimeline = true;
                        }
                        else
                        {
                            timelineDefinition.Milestones.Add(new MilestoneDefinition()
                            {
                                TaskUniqueID = task.VisibleUniqueID,
                                Id = task.GUID,
                                FormatId = null,
                                OnTimeline = true,
                                TimelineBarId = 1,
                                AboveTimeline = false,
                                UniqueIdSource = null,
                                X = 0,
                                Y = 0
                            });
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Reverse move for a task that stopped being a milestone. The first on-timeline milestone
        /// entry with its ID is switched off, and a task bar is re-enabled or appended on bar 1
        /// with no row index, so its row is left unset.
        /// </summary>
        public static void UpdateMilestonesDefinitionOnMPPMilestoneFlagUpdate(TimelineDefinition timelineDefinition, Task task)
        {
            if (!task.Milestone.Bool)
            {
                var milestoneToRemove = timelineDefinition.Milestones.Find(t => t.TaskUniqueID == task.VisibleUniqueID);
                if (milestoneToRemove != null)
                {
                    if (milestoneToRemove.OnTimeline)
                    {
                        int milestoneIndex = timelineDefinition.Milestones.IndexOf(milestoneToRemove);
                        timelineDefinition.Milestones[milestoneIndex].OnTimeline = false;

                        // task bar exists in definition: set OnTimeline property to true;
                        // otherwise: create TaskBar definition from scratch and add it to definition;
                        var taskBar = timelineDefinition.Tasks.Find(t => t.TaskUniqueID == task.VisibleUniqueID);
                        if (taskBar != null)
                        {
                            int taskBarIndex = timelineDefinition.Tasks.IndexOf(taskBar);
                            timelineDefinition.Tasks[taskBarIndex].OnTimeline = true;
                        }
                        else
                        {
                            timelineDefinition.Tasks.Add(new TaskBarDefinition()
                            {
                                TaskUniqueID = task.VisibleUniqueID,
                                Id = task.GUID,
                                FormatId = null,
                                OnTimeline = true,
                                TimelineBarId = 1,
                                UniqueIdSource = null,
                                RowIndex = null
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a minimal on-timeline entry from the task's GUID and visible ID. Row and format
        /// are left null, so the first render or a later merge in AddTaskBars supplies them.
        /// </summary>
        public static TaskBarDefinition CreateTaskBarDefinition(Task task)
        {
            return new TaskBarDefinition()
            {
                Id = task.GUID,
                TaskUniqueID = task.VisibleUniqueID,
                RowIndex = null,
                OnTimeline = true,
                FormatId = null
            };
        }

        /// <summary>
        /// Minimal on-timeline callout entry; fields not set here keep their type defaults.
        /// </summary>
        public static CalloutDefinition CreateCalloutDefinition(Task task)
        {
            return new CalloutDefinition()
            {
                Id = task.GUID,
                TaskUniqueID = task.VisibleUniqueID,
                OnTimeline = true,
                FormatId = null
            };
        }

        /// <summary>
        /// Minimal on-timeline milestone entry; position and side are left at their defaults unless
        /// AddMilestones copies them from an existing entry.
        /// </summary>
        public static MilestoneDefinition CreateMilestoneDefinition(Task task)
        {
            return new MilestoneDefinition()
            {
                Id = task.GUID,
                TaskUniqueID = task.VisibleUniqueID,
                OnTimeline = true,
                FormatId = null
            };
        }


        /// <summary>
        /// True when any of the three lists holds an entry with this ID that is on the timeline;
        /// entries switched off do not count. All three lists must be non-null, because Find is
        /// called on each of them.
        /// </summary>
        public static bool CheckIfTaskAddedToTimeline(TimelineDefinition timelineDefinition, int taskUniqueId)
        {
            var taskBar = timelineDefinition.Tasks.Find(t => t.TaskUniqueID == taskUniqueId && t.OnTimeline == true);
            var callout = timelineDefinition.Callouts.Find(t => t.TaskUniqueID == taskUniqueId && t.OnTimeline == true);
            var milestone = timelineDefinition.Milestones.Find(t => t.TaskUniqueID == taskUniqueId && t.OnTimeline == true);

            if (taskBar != null || callout != null || milestone != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns a new list. With keepIntialList true, the current entries are copied first, then
        /// one fresh entry per task is appended without looking for an existing entry with the same
        /// ID. With false, only the fresh entries are returned, and AddTaskBars does the merge.
        /// </summary>
        public static List<TaskBarDefinition> GetTaskBarsDefinition(List<Task> tasks, TimelineDefinition definition, bool keepIntialList = true)
        {
            var taskBarsList = new List<TaskBarDefinition>();

            if (keepIntialList)
            {
                if (definition.Tasks != null && definition.Tasks.Count > 0)
                {
                    foreach (var task in definition.Tasks)
                    {
                        taskBarsList.Add(task);
                    }
                }
            }

            var taskBarDefinitions = Enumerable.ToList(tasks.Select(t => CreateTaskBarDefinition(t)));
            if (taskBarDefinitions != null && taskBarDefinitions.Count > 0)
            {
                foreach (var definitionTask in taskBarDefinitions)
                {
                    taskBarsList.Add(definitionTask);
                }
            }

            return taskBarsList;
        }

        /// <summary>
        /// Unlike the task-bar and milestone versions, there is no flag here: existing callouts are
        /// always kept, and one fresh entry per task is appended after them.
        /// </summary>
        public static List<CalloutDefinition> GetCalloutsDefinition(List<Task> tasks, TimelineDefinition definition)
        {
            var calloutsList = new List<CalloutDefinition>();

            if (definition.Callouts != null && definition.Callouts.Count > 0)
            {
                foreach (var callout in definition.Callouts)
                {
                    calloutsList.Add(callout);
                }
            }

            var calloutsDefinitions = Enumerable.ToList(tasks.Select(t => CreateCalloutDefinition(t)));
            if (calloutsDefinitions != null && calloutsDefinitions.Count > 0)
            {
                foreach (var definitionTask in calloutsDefinitions)
                {
                    calloutsList.Add(definitionTask);
                }
            }

            return calloutsList;
        }

        /// <summary>
        /// Same shape as GetTaskBarsDefinition, producing milestone entries; AddMilestones merges
        /// positions when keepIntialList is false.
        /// </summary>
        public static List<MilestoneDefinition> GetMilestonesDefinition(List<Task> tasks, TimelineDefinition definition, bool keepIntialList = true)
        {
            var milestonesList = new List<MilestoneDefinition>();

            if (keepIntialList)
            {
                if (definition.Milestones != null && definition.Milestones.Count > 0)
                {
                    foreach (var milestone in definition.Milestones)
                    {
                        milestonesList.Add(milestone);
                    }
                }
            }

            var milestonesDefinitions = Enumerable.ToList(tasks.Select(t => CreateMilestoneDefinition(t)));
            if (milestonesDefinitions != null && milestonesDefinitions.Count > 0)
            {
                foreach (var definitionMilestone in milestonesDefinitions)
                {
                    milestonesList.Add(definitionMilestone);
                }
            }

            return milestonesList;
        }

        /// <summary>
        /// Concatenates the IDs of on-timeline entries in the order task bars, callouts,
        /// milestones. A task on the timeline in two lists appears twice. A null definition or null
        /// lists give an empty or shorter result.
        /// </summary>
        public static List<long> CreateTimelineUnifiedTasksIdsList(TimelineViewController controller)
        {
            var ids = new List<long>();

            var definition = controller.TimelineDefinition;
            if (definition != null)
            {
                if (definition.Tasks != null)
                {
                    for (int i = 0; i < definition.Tasks.Count; i++)
                    {
                        var taskBar = definition.Tasks[i];
                        if (taskBar.OnTimeline)
                        {
                            ids.Add(taskBar.TaskUniqueID);
                        }
                    }
                }

                if (definition.Callouts != null)
                {
                    for (int i = 0; i < definition.Callouts.Count; i++)
                    {
                        var callout = definition.Callouts[i];
                        if (callout.OnTimeline)
                        {
                            ids.Add(callout.TaskUniqueID);
                        }
                    }
                }

                if (definition.Milestones != null)
                {
                    for (int i = 0; i < definition.Milestones.Count; i++)
                    {
                        var milestone = definition.Milestones[i];
                        if (milestone.OnTimeline)
                        {
                            ids.Add(milestone.TaskUniqueID);
                        }
                    }
                }
            }

            return ids;
        }

        /// <summary>
        /// Appends entries for the given tasks to the chosen list, keeping what is there, then
        /// refreshes the controller. When the controller has no project file, it returns without
        /// touching the definition or the view.
        /// </summary>
        public static void AddNewTasksToTimeline(List<Task> tasks, TaskType taskType, TimelineViewController controller)
        {
            var file = controller.ApplicationDriver.GetProjectFile();
            if (file == null) return;

            var subprojectsTasks = GetSubprojectsTasks(file);

            switch (taskType)
            {
                case TaskType.TaskBar:
                    AddTaskBars(tasks, file, controller, subprojectsTasks);
                    break;
                case TaskType.Callout:
                    AddCallouts(tasks, file, controller, subprojectsTasks);
                    break;
                case TaskType.Milestone:
                    AddMilestones(tasks, file, controller, subprojectsTasks);
                    break;
            }

            controller.Refresh(false);
        }

        /// <summary>
        /// Entry point that fetches the project file and does nothing if there is none. Unlike
        /// AddNewTasksToTimeline, it does not refresh the view.
        /// </summary>
        public static void AddExistingTasksToTimeline(List<Task> tasks, TaskType taskType, TimelineViewController controller)
        {
            var file = controller.ApplicationDriver.GetProjectFile();
            if (file == null) return;

            AddExistingTasksToTimeline(tasks, taskType, controller, file);
        }

        /// <summary>
        /// Passes keepIntialList false for task bars and milestones, so the given tasks replace the
        /// current on-timeline set while off-timeline entries and per-task settings are merged
        /// back. Callouts always append.
        /// </summary>
        public static void AddExistingTasksToTimeline(List<Task> tasks, TaskType taskType, TimelineViewController controller, MPPFile file)
        {
            var subprojectsTasks = GetSubprojectsTasks(file);

            switch (taskType)
            {
                case TaskType.TaskBar:
                    AddTaskBars(tasks, file, controller, subprojectsTasks, false);
                    break;
                case TaskType.Callout:
                    AddCallouts(tasks, file, controller, subprojectsTasks);
                    break;
                case TaskType.Milestone:
                    AddMilestones(tasks, file, controller, subprojectsTasks, false);
                    break;
            }
        }


        /// <summary>
        /// Step order matters. First, on-timeline bars missing from the new selection are dropped.
        /// Then milestones, and tasks already shown as on-timeline callouts, are filtered out.
        /// Example: selection {A, B} with B already a visible callout adds only A as a bar.
        /// </summary>
        public static void AddExistingTaskBarsToDefinition(TimelineViewController controller, ValdeTra.Support.Collections.ArrayList tasks)
        {
            RemoveTaskBarsFromDefinitionList(controller, tasks);

            var allTasks = Enumerable.ToList(tasks.OfType<Task>().Where(task => !(bool)task.Milestone && !CalloutsListContainsTaskOnTimeline(controller, task.VisibleUniqueID)));
            AddExistingTasksToTimeline(allTasks, TaskType.TaskBar, controller);
        }

        /// <summary>
        /// Drops on-timeline milestones missing from the selection, then merges in every selected
        /// task whose milestone flag is set. There is no callout filter here.
        /// </summary>
        public static void AddExistingMilestonesToDefinition(TimelineViewController controller, ValdeTra.Support.Collections.ArrayList milestones)
        {
            RemoveMilestonesFromDefinitionList(controller, milestones);

            var allMilestones = Enumerable.ToList(milestones.OfType<Task>().Where(task => (bool)task.Milestone));
            AddExistingTasksToTimeline(allMilestones, TaskType.Milestone, controller);
        }


        /// <summary>
        /// Lists the IDs of every callout entry, on the timeline or not. A null controller, null
        /// definition or empty list yields an empty list.
        /// </summary>
        public static List<long> GetCalloutsTaskUniqueIdsList(TimelineViewController controller)
        {
            var ids = new List<long>();

            var definition = controller?.TimelineDefinition;
            if (definition?.Callouts != null && definition?.Callouts.Count > 0)
            {
                for (int i = 0; i < definition.Callouts.Count; i++)
                {
                    ids.Add(definition.Callouts[i].TaskUniqueID);
                }
            }

            return ids;
        }

        /// <summary>
        /// Creates an empty definition first if none exists, so the list work below has a target.
        /// </summary>
        public static void AddTaskBars(List<Task> tasks, MPPFile file, TimelineViewController ctrl, List<Task> subprojects, bool keepIntialList = true)
        {
            if (ctrl.TimelineDefinition == null)
            {
                ctrl.TimelineDefinition = new TimelineDefinition();
            }

            // Merge path. It starts from the off-timeline entries. For each new entry, it removes
            // an off-timeline entry with the same ID, copies RowIndex and a non-null FormatId from
            // the first existing entry with that ID, and appends the new entry. Example: [A on row
            // 2, B off] with tasks [A, C] gives [B, A row 2, C].
            if (!keepIntialList)
            {
                // sore task bars definitions that are not on timeline for saving configrations
                var taskBarsNotOnTimeline = new List<TaskBarDefinition>();
                try
                {
                    // If Tasks is null, FindAll throws. The error is tracked and the merge goes on
                    // from the empty list, and the null-conditional Find below covers the same
                    // case.
                    taskBarsNotOnTimeline = ctrl.TimelineDefinition.Tasks.FindAll(t => !t.OnTimeline);
                }
                catch (Exception ex)
                {
                    Tracking.TrackError(ex, null);
                }

                var definitionTasks = GetTaskBarsDefinition(tasks, ctrl.TimelineDefinition, keepIntialList);
                if (definitionTasks != null && definitionTasks.Count > 0)
                {
                    foreach (var task in definitionTasks)
                    {
                        // Drops the off-timeline copy of a task that is coming back, so it is not
                        // kept twice. The new entry inherits its row through the existing-entry
                        // lookup.
                        var taskBarDefinition = taskBarsNotOnTimeline.Find(taskD => task.TaskUniqueID == taskD.TaskUniqueID);
                        if (taskBarDefinition != null)
                        {
                            taskBarsNotOnTimeline.Remove(taskBarDefinition);
                        }

                        var existingTaskBar = ctrl.TimelineDefinition.Tasks?.Find(et => task.TaskUniqueID == et.TaskUniqueID);
                        if (existingTaskBar != null)
                        {
                            task.RowIndex = existingTaskBar.RowIndex;
                            if (existingTaskBar.FormatId != null)
                            {
                                task.FormatId = existingTaskBar.FormatId;
                            }
                        }

                        taskBarsNotOnTimeline.Add(task);
                    }
                }

                ctrl.TimelineDefinition.Tasks = taskBarsNotOnTimeline ?? new List<TaskBarDefinition>();
            }
            else
            {
                // Append path: current entries are kept and one new entry per task is added after
                // them.
                ctrl.TimelineDefinition.Tasks = GetTaskBarsDefinition(tasks, ctrl.TimelineDefinition, keepIntialList);
            }

            // The data array is rebuilt from the updated definition so the two stay in step;
            // subprojects must be the list gathered from this same file.
            ctrl.TimelineData.TaskBarsData = GetTaskBarsDataFromDefinition(ctrl.TimelineDefinition, file, subprojects);
        }

        /// <summary>
        /// Creates a definition when missing, appends one callout entry per task to the existing
        /// ones, and rebuilds the callout data from the result.
        /// </summary>
        public static void AddCallouts(List<Task> tasks, MPPFile file, TimelineViewController ctrl, List<Task> subprojects)
        {
            if (ctrl.TimelineDefinition == null)
            {
                ctrl.TimelineDefinition = new TimelineDefinition();
            }

            ctrl.TimelineDefinition.Callouts = GetCalloutsDefinition(tasks, ctrl.TimelineDefinition);
            ctrl.TimelineData.CalloutsData = GetCalloutsDataFromDefinition(ctrl.TimelineDefinition, file, subprojects);
        }

        /// <summary>
        /// Same flow as AddTaskBars. When merging, it carries X, Y, AboveTimeline and a non-null
        /// FormatId from the first existing milestone with the same ID, so a re-added milestone
        /// keeps its placement.
        /// </summary>
        public static void AddMilestones(List<Task> tasks, MPPFile file, TimelineViewController ctrl, List<Task> subprojects, bool keepIntialList = true)
        {
            if (ctrl.TimelineDefinition == null)
            {
                ctrl.TimelineDefinition = new TimelineDefinition();
            }

            if (!keepIntialList)
            {
                // sore milestones definitions that are not on timeline for saving configrations
                var milestonesNotOnTimeline = new List<MilestoneDefinition>();
                try
                {
                    // A null Milestones list makes FindAll throw. This is tracked and the merge
                    // continues from an empty list.
                    milestonesNotOnTimeline = ctrl.TimelineDefinition.Milestones.FindAll(t => !t.OnTimeline);
                }
                catch (Exception ex)
                {
                    Tracking.TrackError(ex, null);
                }

                var definitionMilestones = GetMilestonesDefinition(tasks, ctrl.TimelineDefinition, keepIntialList);
                if (definitionMilestones != null && definitionMilestones.Count > 0)
                {
                    foreach (var milestone in definitionMilestones)
                    {
                        var milestoneDefinition = milestonesNotOnTimeline.Find(taskD => milestone.TaskUniqueID == taskD.TaskUniqueID);
                        if (milestoneDefinition != null)
                        {
                            milestonesNotOnTimeline.Remove(milestoneDefinition);
                        }

                        var existingMilestone = ctrl.TimelineDefinition.Milestones?.Find(m => m.TaskUniqueID == milestone.TaskUniqueID);
                        if (existingMilestone != null)
                        {
                            milestone.X = existingMilestone.X;
                            milestone.Y = existingMilestone.Y;
                            milestone.AboveTimeline = existingMilestone.AboveTimeline;

                            if (existingMilestone.FormatId != null)
                            {
                                milestone.FormatId = existingMilestone.FormatId;
                            }
                        }

                        milestonesNotOnTimeline.Add(milestone);
                    }
                }

                ctrl.TimelineDefinition.Milestones = milestonesNotOnTimeline ?? new List<MilestoneDefinition>();
            }
            else
            {
                ctrl.TimelineDefinition.Milestones = GetMilestonesDefinition(tasks, ctrl.TimelineDefinition, keepIntialList);
            }

            ctrl.TimelineData.MilestonesData = GetMilestonesDataFromDefinition(ctrl.TimelineDefinition, file, subprojects);
        }

        /// <summary>
        /// True only for a callout with this ID that is on the timeline. The definition itself must
        /// be non-null, since its Callouts property is read directly.
        /// </summary>
        public static bool CalloutsListContainsTaskOnTimeline(TimelineViewController ctrl, int uidTask)
        {
            if (ctrl.TimelineDefinition.Callouts == null || ctrl.TimelineDefinition.Callouts.Count == 0)
            {
                return false;
            }

            foreach (var task in ctrl.TimelineDefinition.Callouts)
            {
                if (task.TaskUniqueID == uidTask && task.OnTimeline)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Like the method above, but it matches callout entries whether or not they are on the
        /// timeline.
        /// </summary>
        public static bool CalloutsListContainsTask(TimelineViewController ctrl, int uidTask)
        {
            if (ctrl.TimelineDefinition.Callouts == null || ctrl.TimelineDefinition.Callouts.Count == 0)
            {
                return false;
            }

            foreach (var task in ctrl.TimelineDefinition.Callouts)
            {
                if (task.TaskUniqueID == uidTask)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// With no new list, every on-timeline bar is dropped and only off-timeline ones stay.
        /// Otherwise, it works on a copy so the list being iterated is not modified. On-timeline
        /// bars with no matching VisibleUniqueID in newList are removed, except those with an empty
        /// Id. Example: [A on, B on, C off] with newList [A] gives [A, C].
        /// </summary>
        public static void RemoveTaskBarsFromDefinitionList(TimelineViewController ctrl, ValdeTra.Support.Collections.ArrayList newList)
        {
            if (ctrl.TimelineDefinition.Tasks == null || ctrl.TimelineDefinition.Tasks.Count == 0) return;

            var notOnTimeline = new List<TaskBarDefinition>();

            if (newList == null || newList.Count == 0)
            {
                notOnTimeline = ctrl.TimelineDefinition.Tasks.FindAll(t => !t.OnTimeline);
                ctrl.TimelineDefinition.Tasks = notOnTimeline;
            }
            else
            {
                foreach (var oldTask in ctrl.TimelineDefinition.Tasks)
                {
                    notOnTimeline.Add(oldTask);
                }

                foreach (var task in ctrl.TimelineDefinition.Tasks)
                {
                    if (task.OnTimeline)
                    {
                        if (newList.Find(t => (t as Task).VisibleUniqueID == task.TaskUniqueID) == null)
                        {
                            if (task.Id != Guid.Empty)
                            {
                                notOnTimeline.Remove(task);
                            }
                        }
                    }
                }
            }

            ctrl.TimelineDefinition.Tasks = notOnTimeline;
        }

        /// <summary>
        /// Same removal rules as for task bars, applied to callouts: the new list is matched on
        /// VisibleUniqueID, and entries with an empty Id are kept.
        /// </summary>
        public static void RemoveCalloutsFromDefinitionList(TimelineViewController ctrl, ValdeTra.Support.Collections.ArrayList newList)
        {
            if (ctrl.TimelineDefinition.Callouts == null || ctrl.TimelineDefinition.Callouts.Count == 0) return;

            var notOnTimeline = new List<CalloutDefinition>();

            if (newList == null || newList.Count == 0)
            {
                notOnTimeline = ctrl.TimelineDefinition.Callouts.FindAll(t => !t.OnTimeline);
                ctrl.TimelineDefinition.Callouts = notOnTimeline;
            }
            else
            {
                foreach (var oldCallout in ctrl.TimelineDefinition.Callouts)
                {
                    notOnTimeline.Add(oldCallout);
                }

                foreach (var callout in ctrl.TimelineDefinition.Callouts)
                {
                    if (callout.OnTimeline)
                    {
                        if (newList.Find(t => (t as Task).VisibleUniqueID == callout.TaskUniqueID) == null)
                        {
                            if (callout.Id != Guid.Empty)
                            {
                                notOnTimeline.Remove(callout);
                            }
                        }
                    }
                }
            }

            ctrl.TimelineDefinition.Callouts = notOnTimeline;
        }

        /// <summary>
        /// Same removal rules as for task bars, applied to milestone entries, with the result
        /// written back to the controller's definition.
        /// </summary>
        public static void RemoveMilestonesFromDefinitionList(TimelineViewController ctrl, ValdeTra.Support.Collections.ArrayList newList)
        {
            if (ctrl.TimelineDefinition.Milestones == null || ctrl.TimelineDefinition.Milestones.Count == 0) return;

            var notOnTimeline = new List<MilestoneDefinition>();

            if (newList == null || newList.Count == 0)
            {
                notOnTimeline = ctrl.TimelineDefinition.Milestones.FindAll(t => !t.OnTimeline);
                ctrl.TimelineDefinition.Milestones = notOnTimeline;
            }
            else
            {
                foreach (var oldMilestone in ctrl.TimelineDefinition.Milestones)
                {
                    notOnTimeline.Add(oldMilestone);
                }

                foreach (var milestone in ctrl.TimelineDefinition.Milestones)
                {
                    if (milestone.OnTimeline)
                    {
                        if (newList.Find(t => (t as Task).VisibleUniqueID == milestone.TaskUniqueID) == null)
                        {
                            if (milestone.Id != Guid.Empty)
                            {
                                notOnTimeline.Remove(milestone);
                            }
                        }
                    }
                }
            }

            ctrl.TimelineDefinition.Milestones = notOnTimeline;
        }
    }
}
