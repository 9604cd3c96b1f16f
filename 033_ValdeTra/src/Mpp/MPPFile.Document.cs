using System;
using System.Collections.Generic;
using System.IO;
using ValdeTra.src.support.ProjectGoals;

namespace ValdeTra.Mpp
{
    public partial class MPPFile
    {
        /// <summary>
        /// Whether projects opened from now on merge the resources of their subprojects into
        /// their own; each new file takes it as its MergeResources.
        /// </summary>
        public static bool MasterMergeResources { get; set; }

        /// <summary>
        /// The user gave the project a title of its own, so saving under another file name no
        /// longer renames the project summary task.
        /// </summary>
        public bool projectTaskNameChanged = false;

        /// <summary>
        /// Turns on editing of every view (true) or only of the views in EditScreen (false).
        /// </summary>
        public static void SetEditMode(bool editMode)
        {
            EditMode = editMode;
            EditAssignments = editMode;
        }

        /// <summary>
        /// Whether a view of this screen type can be edited in the current edit mode; with
        /// assignments, its assignment rows must be editable too.
        /// </summary>
        public static bool IsScreenEditable(ScreenTypes screenType, bool assignments = false)
        {
            if (EditMode)
                return true;
            return EditScreen.Contains(screenType) && (!assignments || EditAssignments);
        }

        /// <summary>
        /// Reads the template project the application builds new projects from: its views,
        /// tables, filters and groups, in the given language and date formats.
        /// </summary>
        public void SetGlobal(Stream stream, Lang lang, OptionsViewDate optionsViewDate)
        {
            this.Lang = lang;
            this.OptionsViewDate = optionsViewDate;
            this.DatePattern = new MPPDatePattern(lang);
            this.Reprocess(stream);
            this.IsGlobal = true;
        }

        /// <summary>
        /// Sets the date progress is reported against, noted in the user activity history.
        /// </summary>
        public void SetStatusDate(DateTime statusDate)
        {
            UserActivityHistory.AddSetStatusDateActivity(ProjectHeader.StatusDate, statusDate);
            ProjectHeader.StatusDate = statusDate;
            ProjectHeader.DateStatus = statusDate;
        }

        /// <summary>
        /// Moves the whole project to start on newStartDate: the project start, the constraint
        /// dates and the actual, stop and resume dates of every task move by the same number of
        /// days, the deadlines too when moveDeadlines is set; then the project is rescheduled.
        /// </summary>
        public void MoveProject(DateTime newStartDate, bool moveDeadlines)
        {
            DateTime oldStart = ProjectHeader.StartDate;
            TimeSpan offset = newStartDate.Date - oldStart.Date;
            if (offset == TimeSpan.Zero)
                return;

            undoManager.RegisterAction(UndoRedo.ActionType.MoveProject);
            ProjectHeader.StartDate = oldStart + offset;
            foreach (Task task in AllTasks)
            {
                if (task.IsNull)
                    continue;
                MoveDate(task.ConstraintDate, offset);
                MoveDate(task.ActualStart, offset);
                MoveDate(task.ActualFinish, offset);
                MoveDate(task.Stop, offset);
                MoveDate(task.Resume, offset);
                if (moveDeadlines)
                    MoveDate(task.Deadline, offset);
            }
            UserActivityHistory.AddMoveProjectActivity(oldStart, ProjectHeader.StartDate);
            CalculateAll();
        }

        private static void MoveDate(MPPDate date, TimeSpan offset)
        {
            if (date == null || date.Date.Year == DateTime.MinValue.Year || date.Date.Year == DateTime.MaxValue.Year)
                return;
            date.Date = date.Date + offset;
        }

        /// <summary>
        /// Writes what the goals ask of their tasks into the tasks: a deadline goal becomes the
        /// task's deadline, a cost goal the task's maximum cost in the custom cost field chosen by
        /// the task status method.
        /// </summary>
        public void UpdateTaskFieldDependingOnDefinedGoal(List<ProjectGoalModel> goals)
        {
            foreach (ProjectGoalModel goal in goals)
            {
                Task task = goal.GetTask(this);
                if (task == null)
                    continue;
                if (goal.Criteria == ProjectGoalCriteriaType.Deadline)
                {
                    if (goal.DeadlineCriteriaValue != DateTime.MinValue)
                        task.Deadline = new MPPDate(this, goal.DeadlineCriteriaValue);
                }
                else if (goal.CostCriteriaValue > -1 && ProjectTaskStatusMethod.MaxCostCustomFieldId != -1)
                {
                    MPPFields.SetTaskPropertyValue(ProjectTaskStatusMethod.MaxCostCustomFieldId, task, new MPPCost(this, goal.CostCriteriaValue));
                }
            }
        }

        /// <summary>
        /// Clears the deadline or maximum cost that a goal wrote into its task when the goal is no
        /// longer among goals (deleted) or is listed in reassigned (moved to another task), unless
        /// a goal in goals still sets that field of that task.
        /// </summary>
        public void DeleteTaskFieldValueAfterDeleteItsGoal(List<ProjectGoalModel> goals, List<ProjectGoalModel> reassigned)
        {
            List<ProjectGoalModel> dropped = new List<ProjectGoalModel>(ProjectGoalsList.ProjectGoalsList);
            if (reassigned != null)
                dropped.AddRange(reassigned);
            foreach (ProjectGoalModel goal in dropped)
            {
                if (goals != null && goals.Exists(g => g.TaskUniqueId == goal.TaskUniqueId && g.Criteria == goal.Criteria))
                    continue;
                Task task = goal.GetTask(this);
                if (task == null)
                    continue;
                if (goal.Criteria == ProjectGoalCriteriaType.Deadline)
                    task.Deadline = new MPPDate(this, DateTime.MinValue);
                else if (ProjectTaskStatusMethod.MaxCostCustomFieldId != -1)
                    MPPFields.SetTaskPropertyValue(ProjectTaskStatusMethod.MaxCostCustomFieldId, task, new MPPCost(this, 0m));
            }
        }

        /// <summary>
        /// Lets go of the file's tasks, resources, assignments, views and read buffers.
        /// </summary>
        public void Dispose()
        {
            foreach (ViewData view in Views.Values)
                view.Dispose();
            foreach (ResourceAssignment assignment in AllResourceAssignments)
                assignment.Dispose();
            foreach (Resource resource in AllResources)
                resource.Dispose();
            foreach (Task task in AllTasks)
                task.Dispose();
            FileData?.Dispose();
            fs = null;
        }
    }
}
