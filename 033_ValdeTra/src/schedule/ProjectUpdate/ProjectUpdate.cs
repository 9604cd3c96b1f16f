using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ValdeTra.Mpp;
using ValdeTra.src.schedule.ProjectUpdate.Models;

namespace ValdeTra.src.schedule.ProjectUpdate
{
    /// <summary>
    /// Progress entered for many tasks at once: Update Project, Mark on Track and Update Tasks.
    /// Each call is one undoable step, its field changes go to the user activity history, and the
    /// project is rescheduled afterwards.
    /// </summary>
    public static class ProjectUpdate
    {
        /// <summary>
        /// Updates work as complete through the date, or reschedules the uncompleted work to
        /// start after it. For the entire project the summary tasks roll up from their subtasks;
        /// a selected summary task takes its subtasks along. Returns null when there is no task.
        /// </summary>
        public static ProjectUpdateResult UpdateProject(MPPFile file, Task[] tasks, DateTime date, ProjectUpdateActions action, bool splitInProgress, bool entireProject)
        {
            List<Task> work = WorkTasks(tasks, !entireProject);
            if (work.Count == 0)
                return null;

            ProjectUpdateResult result = new ProjectUpdateResult();
            Update(file, () =>
            {
                foreach (Task task in work)
                {
                    TaskUpdateResults done;
                    if (action == ProjectUpdateActions.Reschedule)
                        done = Reschedule(task, date, splitInProgress);
                    else if (task.Start.Date >= date)
                        done = TaskUpdateResults.NotChanged;
                    else if (action == ProjectUpdateActions.Update0Or100 && task.Finish.Date > date)
                        done = TaskUpdateResults.NotChanged;
                    else
                        done = SetPercentComplete(task, PercentThrough(task, date));
                    result.TaskUpdateResults.Add(new TaskUpdateResult { Task = task, Result = done });
                }
            });
            return result;
        }

        /// <summary>
        /// Sets the tasks complete as far as their schedule says they should be on the status
        /// date, or on the current date when no status date is set.
        /// </summary>
        public static ProjectUpdateResult MarkOnTrack(MPPFile file, Task[] tasks)
        {
            DateTime date = file.ProjectHeader.StatusDate != DateTime.MinValue ? file.ProjectHeader.StatusDate : file.ProjectHeader.CurrentDate;
            ProjectUpdateResult result = new ProjectUpdateResult();
            List<Task> work = WorkTasks(tasks, true);
            if (work.Count == 0)
                return result;

            Update(file, () =>
            {
                foreach (Task task in work)
                    result.TaskUpdateResults.Add(new TaskUpdateResult { Task = task, Result = SetPercentComplete(task, PercentThrough(task, date)) });
            });
            return result;
        }

        /// <summary>
        /// Writes the values of the Update Tasks dialog into each task: actual start first, so
        /// that the progress counts from it, then percent complete, actual and remaining duration,
        /// actual finish and the notes. Summary tasks take only the notes. Returns true when a
        /// task changed.
        /// </summary>
        public static bool UpdateTasks(MPPFile file, Task[] tasks, UpdateTasksModel model)
        {
            List<Task> work = (tasks ?? new Task[0]).Where(task => task != null && !task.IsNull).ToList();
            bool changed = false;
            if (work.Count == 0)
                return false;

            Update(file, () =>
            {
                foreach (Task task in work)
                {
                    if (!task.Summary.Bool)
                    {
                        // The dialog sends every field it shows; a value the task already has is
                        // no edit and is left out, so that it does not undo the edits before it.
                        string actualStart = Edited(model.ActualStart, task.ActualStart), percent = Edited(model.PercentComplete, task.PercentComplete),
                            actualDuration = Edited(model.ActualDuration, task.ActualDuration), remaining = Edited(model.RemainingDuration, task.RemainingDuration),
                            actualFinish = Edited(model.ActualFinish, task.ActualFinish);
                        changed |= Set(task, Column.TASK_ACTUAL_START, actualStart);
                        changed |= Set(task, Column.TASK_PERCENT_COMPLETE, percent);
                        changed |= Set(task, Column.TASK_ACTUAL_DURATION, actualDuration);
                        changed |= SetRemainingDuration(task, remaining);
                        changed |= Set(task, Column.TASK_ACTUAL_FINISH, actualFinish);
                    }
                    if (model.Notes != null)
                        changed |= Set(task, Column.TASK_NOTES, model.Notes, true);
                }
            });
            return changed;
        }

        /// <summary>
        /// Runs the changes as one undoable step and reschedules the project after them.
        /// </summary>
        private static void Update(MPPFile file, Action changes)
        {
            UndoRedo undo = file.undoManager;
            bool register = !undo.IsRegisteringPaused;
            undo.RegisterAction(UndoRedo.ActionType.Cell);
            undo.Pause();
            try
            {
                changes();
            }
            finally
            {
                if (register)
                    undo.Resume();
            }
            file.CalculateProject();
        }

        /// <summary>
        /// The tasks to update, each once: summary tasks are left to roll up, and with
        /// withSubtasks a summary task brings its subtasks in.
        /// </summary>
        private static List<Task> WorkTasks(IEnumerable<Task> tasks, bool withSubtasks)
        {
            List<Task> work = new List<Task>();
            foreach (Task task in tasks ?? new Task[0])
                AddWorkTask(work, task, withSubtasks);
            return work;
        }

        private static void AddWorkTask(List<Task> work, Task task, bool withSubtasks)
        {
            if (task == null || task.IsNull || !task.IsActive)
                return;
            if (!task.Summary.Bool)
            {
                if (!work.Contains(task))
                    work.Add(task);
                return;
            }
            if (withSubtasks)
            {
                foreach (Task child in task.ChildTasks)
                    AddWorkTask(work, child, true);
            }
        }

        /// <summary>
        /// The share of the task's working time between its start and the date, in whole percent.
        /// </summary>
        private static int PercentThrough(Task task, DateTime date)
        {
            DateTime start = task.Start.Date;
            DateTime finish = task.Finish.Date;
            if (date <= start)
                return 0;
            if (date >= finish)
                return 100;
            MPXCalendar cal = task.GetCalendar();
            TimeSpan total = cal.getTimeSpan(start, finish);
            if (total <= TimeSpan.Zero)
                return 100;
            double share = cal.getTimeSpan(start, date).TotalMinutes / total.TotalMinutes;
            return (int)Math.Round(Math.Min(1.0, share) * 100.0, MidpointRounding.AwayFromZero);
        }

        private static TaskUpdateResults SetPercentComplete(Task task, int percent)
        {
            return Set(task, Column.TASK_PERCENT_COMPLETE, percent.ToString(CultureInfo.InvariantCulture)) ? TaskUpdateResults.Success : TaskUpdateResults.NotChanged;
        }

        /// <summary>
        /// Moves the work left before the date after it. A task not started yet gets a Start No
        /// Earlier Than constraint on the date; a task in progress is split where its completed
        /// work stops and resumes on the date, when splitInProgress allows it. Finished tasks and
        /// those already starting after the date stay.
        /// </summary>
        private static TaskUpdateResults Reschedule(Task task, DateTime date, bool splitInProgress)
        {
            decimal percent = task.PercentComplete.Percent;
            if (percent >= 100m)
                return TaskUpdateResults.NotChanged;

            if (percent <= 0m)
            {
                if (task.Start.Date >= date || task.IsManual)
                    return TaskUpdateResults.NotChanged;
                return Set(task, Column.TASK_START, new MPPDate(task.ParentFile, date).ToString())
                    ? TaskUpdateResults.ShouldHaveConstraints : TaskUpdateResults.NotChanged;
            }

            if (!splitInProgress)
                return TaskUpdateResults.NotChanged;
            DateTime stop = task.Stop.Date;
            if (stop == DateTime.MinValue || stop >= date)
                return TaskUpdateResults.NotChanged;
            TimeSpan span = task.GetCalendar().getTimeSpan(stop, date);
            if (!task.SplitAt(stop, span))
                return TaskUpdateResults.NotChanged;
            task.ParentFile.UserActivityHistory.AddSplitTaskActivity(task.UniqueID);
            return TaskUpdateResults.Success;
        }

        /// <summary>
        /// Remaining duration is the duration left after the actual one: the duration becomes the
        /// sum of both, and the actual duration stays.
        /// </summary>
        private static bool SetRemainingDuration(Task task, string value)
        {
            if (string.IsNullOrEmpty(value))
                return false;
            MPPFile file = task.ParentFile;
            MPPDuration remaining = new MPPDuration(file, value);
            if (!remaining.correct)
                return false;
            MPPDuration actual = task.ActualDuration;
            MPPDuration duration = new MPPDuration(file, TimeSpan.FromMinutes((actual.MppValue + remaining.MppValue) / 10.0), remaining.Type, remaining.Estimated);
            bool changed = Set(task, Column.TASK_DURATION, duration.ToString());
            if (changed && actual.MppValue > 0)
                Set(task, Column.TASK_ACTUAL_DURATION, actual.ToString(), false, true);
            return changed;
        }

        /// <summary>
        /// The text, or null when it is the value the task holds (a date by its time, the others as
        /// the field shows them).
        /// </summary>
        private static string Edited(string value, object current)
        {
            if (current is MPPDate date)
                return new MPPDate(date.ParentFile, value).Date == date.Date ? null : value;
            return value == current.ToString() ? null : value;
        }

        /// <summary>
        /// Enters the text into the task's field as the grid does, and records the change in the
        /// user activity history. Empty text is no entry unless allowEmpty.
        /// </summary>
        private static bool Set(Task task, int field, string value, bool allowEmpty = false, bool forceSet = false)
        {
            if (value == null || value.Length == 0 && !allowEmpty)
                return false;
            Lang lang = task.ParentFile.Lang;
            string oldValue = task.GetTaskFieldText(field, 0, lang);
            if (!task.SetField(field, value, validate: false, canCalculateProject: false, forceSet: forceSet))
                return false;
            task.ParentFile.UserActivityHistory.AddSetTaskFieldActivity(task.UniqueID, field, oldValue, task.GetTaskFieldText(field, 0, lang));
            return true;
        }
    }
}
