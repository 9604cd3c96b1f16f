/*
 * One project goal names a task by unique id and a limit, a finish date or a cost, that the task
 * must meet. GetFieldAsString turns each field listed in ProjectGoalFields into display text,
 * using the file's language and its date and cost formats.
 */
using System;
using ValdeTra.Mpp;

namespace ValdeTra.src.support.ProjectGoals
{
    /// <summary>
    /// One project goal: a task and the date it must end before or the cost it must stay under.
    /// Unused values hold DateTime.MinValue and -1; Status tells whether the goal is met.
    /// </summary>
    public class ProjectGoalModel
    {
        public string GoalName { get; set; }
        /// <summary>
        /// -1 means no task; GetTask then gives null.
        /// </summary>
        public int TaskUniqueId { get; set; } = -1;
        public string TaskName { get; set; }
        public ProjectGoalCriteriaType Criteria { get; set; }
        public DateTime DeadlineCriteriaValue { get; set; } = DateTime.MinValue;
        public decimal CostCriteriaValue { get; set; } = -1m;
        public bool Status { get; set; }

        public Task GetTask(MPPFile file)
        {
            return TaskUniqueId > -1 ? file.getTaskByUniqueID(TaskUniqueId) : null;
        }

        public string CriteriaAsString(Lang lang)
        {
            // Any criteria other than Cost, including the Deadline aliases, is shown with the
            // deadline label.
            return lang.ValueForKey(Criteria == ProjectGoalCriteriaType.Cost ? "kCosts_Less_Than" : "kEnds_Before");
        }

        public string GetFieldAsString(MPPFile file, int field)
        {
            switch (field)
            {
                case ProjectGoalFields.Name:
                    return GoalName;
                case ProjectGoalFields.Task:
                    Task task = GetTask(file);
                    // When the task no longer exists, the name stored with the goal is shown
                    // instead.
                    return task != null ? task.Name : TaskName;
                case ProjectGoalFields.Criteria:
                    return CriteriaAsString(file.Lang);
                case ProjectGoalFields.Deadline:
                    // An unset deadline shows as an empty cell rather than the minimum date.
                    return DeadlineCriteriaValue != DateTime.MinValue ? new MPPDate(file, DeadlineCriteriaValue).ToString() : "";
                case ProjectGoalFields.Cost:
                    // The unset value -1 shows as empty, while a cost of 0 is still shown.
                    return CostCriteriaValue > -1 ? new MPPCost(file, CostCriteriaValue).ToString() : "";
                case ProjectGoalFields.Status:
                    return Status.ToString();
            }
            // Field ids outside 1 to 6 give an empty string.
            return "";
        }
    }
}
