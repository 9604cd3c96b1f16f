/*
 * Gives a goal table one id space for two kinds of field. Goal fields keep their own numbers, and
 * each task category set from TaskTableElementFieldsLists is copied with TASK_FIELD_OFFSET added.
 * GetFieldName undoes the shift to find a title: ids below the offset are named by
 * ProjectGoalFields, and higher ones by the task column titles. The copies are taken once, when
 * this class initializes, so later changes to the task sets do not reach them.
 */
using System.Collections.Generic;
using System.Linq;
using ValdeTra.Mpp;
using ValdeTra.src.support.ProjectGoals;

namespace ValdeTra.src.support.VisualReports.FieldsPanelLists
{
    /// <summary>
    /// The fields a goal table element of a visual report offers: the goal's own fields
    /// (ProjectGoalFields, 1 to 6) and the fields of the goal's task, listed by the task table's
    /// categories under their task field number plus TASK_FIELD_OFFSET.
    /// </summary>
    public static class GoalTableElementFieldsLists
    {
        /// <summary>
        /// Must stay above every goal field id, or GetFieldName would send a goal field to the task
        /// titles; task field 40 is stored here as 2040.
        /// </summary>
        public const int TASK_FIELD_OFFSET = 2000;

        /// <summary>
        /// A new goal table starts with goal fields only, none of the task's.
        /// </summary>
        public static readonly HashSet<int> GOAL_TABLE_DEFAULT_FIELDS = new HashSet<int>
        {
            ProjectGoalFields.Name, ProjectGoalFields.Task, ProjectGoalFields.Criteria,
            ProjectGoalFields.Deadline, ProjectGoalFields.Cost, ProjectGoalFields.Status
        };

        /// <summary>
        /// Every task category of the table lists is copied here except the table's default set,
        /// which the goal default above replaces.
        /// </summary>
        public static readonly HashSet<int> GOAL_TABLE_TASK_DURATION_FIELDS = TaskFields(TaskTableElementFieldsLists.TASK_TABLE_DURATION_FIELDS);
        public static readonly HashSet<int> GOAL_TABLE_TASK_DURATION_BASELINE_FIELDS = TaskFields(TaskTableElementFieldsLists.TASK_TABLE_DURATION_BASELINE_FIELDS);
        public static readonly HashSet<int> GOAL_TABLE_TASK_DURATION_CUSTOM_FIELDS = TaskFields(TaskTableElementFieldsLists.TASK_TABLE_DURATION_CUSTOM_FIELDS);
        public static readonly HashSet<int> GOAL_TABLE_TASK_COST_FIELDS = TaskFields(TaskTableElementFieldsLists.TASK_TABLE_COST_FIELDS);
        public static readonly HashSet<int> GOAL_TABLE_TASK_COST_BASELINE_FIELDS = TaskFields(TaskTableElementFieldsLists.TASK_TABLE_COST_BASELINE_FIELDS);
        public static readonly HashSet<int> GOAL_TABLE_TASK_COST_CUSTOM_FIELDS = TaskFields(TaskTableElementFieldsLists.TASK_TABLE_COST_CUSTOM_FIELDS);
        public static readonly HashSet<int> GOAL_TABLE_TASK_DATE_FIELDS = TaskFields(TaskTableElementFieldsLists.TASK_TABLE_DATE_FIELDS);
        public static readonly HashSet<int> GOAL_TABLE_TASK_DATE_BASELINE_FIELDS = TaskFields(TaskTableElementFieldsLists.TASK_TABLE_DATE_BASELINE_FIELDS);
        public static readonly HashSet<int> GOAL_TABLE_TASK_DATE_CUSTOM_FIELDS = TaskFields(TaskTableElementFieldsLists.TASK_TABLE_DATE_CUSTOM_FIELDS);
        public static readonly HashSet<int> GOAL_TABLE_TASK_WORK_FIELDS = TaskFields(TaskTableElementFieldsLists.TASK_TABLE_WORK_FIELDS);
        public static readonly HashSet<int> GOAL_TABLE_TASK_WORK_BASELINE_FIELDS = TaskFields(TaskTableElementFieldsLists.TASK_TABLE_WORK_BASELINE_FIELDS);
        public static readonly HashSet<int> GOAL_TABLE_TASK_NUMBER_FIELDS = TaskFields(TaskTableElementFieldsLists.TASK_TABLE_NUMBER_FIELDS);
        public static readonly HashSet<int> GOAL_TABLE_TASK_NUMBER_CUSTOM_FIELDS = TaskFields(TaskTableElementFieldsLists.TASK_TABLE_NUMBER_CUSTOM_FIELDS);
        public static readonly HashSet<int> GOAL_TABLE_TASK_FLAG_FIELDS = TaskFields(TaskTableElementFieldsLists.TASK_TABLE_FLAG_FIELDS);
        public static readonly HashSet<int> GOAL_TABLE_TASK_FLAG_CUSTOM_FIELDS = TaskFields(TaskTableElementFieldsLists.TASK_TABLE_FLAG_CUSTOM_FIELDS);
        public static readonly HashSet<int> GOAL_TABLE_TASK_OTHER_FIELDS = TaskFields(TaskTableElementFieldsLists.TASK_TABLE_OTHER_FIELDS);
        public static readonly HashSet<int> GOAL_TABLE_TASK_OTHER_FIELDS_CUSTOM_FIELDS = TaskFields(TaskTableElementFieldsLists.TASK_TABLE_OTHER_FIELDS_CUSTOM_FIELDS);
        public static readonly HashSet<int> GOAL_TABLE_TASK_OTHER_FIELDS_ENTERPRISE_FIELDS = TaskFields(TaskTableElementFieldsLists.TASK_TABLE_OTHER_FIELDS_ENTERPRISE_FIELDS);

        static HashSet<int> TaskFields(HashSet<int> taskFields)
        {
            // Builds a new set and leaves the source untouched: {10, 40} gives {2010, 2040}.
            return new HashSet<int>(taskFields.Select(field => field + TASK_FIELD_OFFSET));
        }

        public static string GetFieldName(int id, Lang lang)
        {
            if (id < TASK_FIELD_OFFSET)
            {
                return ProjectGoalFields.GetFieldName(lang, id);
            }
            // Removes the offset and indexes the task column title keys with the plain task field
            // number: 2040 reads TASK_COLUMNS_KEYS[40], and the language then gives the text.
            return lang.ValueForKey(ColumnTitles.TASK_COLUMNS_KEYS[id - TASK_FIELD_OFFSET]);
        }
    }
}
