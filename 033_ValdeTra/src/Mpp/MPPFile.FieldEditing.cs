using System.Collections.Generic;

namespace ValdeTra.Mpp
{
    public partial class MPPFile
    {
        /// <summary>
        /// Task fields the scheduler, the earned value or the file works out; nobody types them.
        /// </summary>
        private static readonly HashSet<int> m_CalculatedTaskFields = new HashSet<int>
        {
            Column.TASK_WORK_VARIANCE, Column.TASK_COST_VARIANCE, Column.TASK_REMAINING_COST,
            Column.TASK_BCWP, Column.TASK_BCWS, Column.TASK_SV, Column.TASK_CRITICAL,
            Column.TASK_FREE_SLACK, Column.TASK_TOTAL_SLACK, Column.TASK_ID, Column.TASK_DURATION_VARIANCE,
            Column.TASK_EARLY_START, Column.TASK_EARLY_FINISH, Column.TASK_LATE_START, Column.TASK_LATE_FINISH,
            Column.TASK_START_VARIANCE, Column.TASK_FINISH_VARIANCE, Column.TASK_CV, Column.TASK_PROJECT,
            Column.TASK_UNIQUE_ID, Column.TASK_SUMMARY, Column.TASK_CREATED, Column.TASK_OBJECTS,
            Column.TASK_LINKED_FIELDS, Column.TASK_OUTLINE_NUMBER, Column.TASK_ACWP, Column.TASK_REGULAR_WORK,
            Column.TASK_OVERTIME_COST, Column.TASK_REMAINING_OVERTIME_COST, Column.TASK_BASELINE_TPD_WORK_REMAINING,
            Column.TASK_BASELINE_TPD_WORK, Column.TASK_BASELINE_TPD_COST, Column.TASK_INDICATORS,
            Column.TASK_ASSIGNMENT, Column.TASK_OVERALLOCATED, Column.TASK_EXTERNAL_TASK,
            Column.TASK_RESPONSE_PENDING, Column.TASK_TEAMSTATUS_PENDING, Column.TASK_PRELEVELED_START,
            Column.TASK_PRELEVELED_FINISH, Column.TASK_SUMMARY_PROGRESS, Column.TASK_START_SLACK,
            Column.TASK_FINISH_SLACK, Column.TASK_VAC, Column.TASK_GROUP_BY_SUMMARY, Column.TASK_WBS_PREDECESSORS,
            Column.TASK_WBS_SUCCESSORS, Column.TASK_RESOURCE_TYPE, Column.TASK_CPI, Column.TASK_SPI,
            Column.TASK_CV_PERCENT, Column.TASK_SV_PERCENT, Column.TASK_EAC, Column.TASK_TCPI, Column.TASK_STATUS
        };

        /// <summary>
        /// Resource fields rolled up from the assignments or worked out by the file.
        /// </summary>
        private static readonly HashSet<int> m_CalculatedResourceFields = new HashSet<int>
        {
            Column.RESOURCE_ID, Column.RESOURCE_ACTUAL_COST, Column.RESOURCE_COST, Column.RESOURCE_WORK,
            Column.RESOURCE_ACTUAL_WORK, Column.RESOURCE_OVERTIME_WORK, Column.RESOURCE_REMAINING_COST,
            Column.RESOURCE_REMAINING_WORK, Column.RESOURCE_WORK_VARIANCE, Column.RESOURCE_COST_VARIANCE,
            Column.RESOURCE_OVERALLOCATED, Column.RESOURCE_PEAK, Column.RESOURCE_UNIQUE_ID,
            Column.RESOURCE_PERCENT_WORK_COMPLETE, Column.RESOURCE_OBJECTS, Column.RESOURCE_LINKED_FIELDS,
            Column.RESOURCE_REGULAR_WORK, Column.RESOURCE_ACTUAL_OVERTIME_WORK, Column.RESOURCE_REMAINING_OVERTIME_WORK,
            Column.RESOURCE_OVERTIME_COST, Column.RESOURCE_ACTUAL_OVERTIME_COST, Column.RESOURCE_REMAINING_OVERTIME_COST,
            Column.RESOURCE_BCWS, Column.RESOURCE_BCWP, Column.RESOURCE_ACWP, Column.RESOURCE_SV,
            Column.RESOURCE_INDICATORS, Column.RESOURCE_ASSIGNMENT, Column.RESOURCE_TASK_SUMMARY_NAME,
            Column.RESOURCE_CV, Column.RESOURCE_VAC, Column.RESOURCE_GROUP_BY_SUMMARY, Column.RESOURCE_PROJECT,
            Column.RESOURCE_START, Column.RESOURCE_FINISH, Column.RESOURCE_ACTUAL_START, Column.RESOURCE_ACTUAL_FINISH,
            Column.RESOURCE_RESPONSE_PENDING, Column.RESOURCE_TEAMSTATUS_PENDING, Column.RESOURCE_TASK_OUTLINE_NUMBER
        };

        /// <summary>
        /// Task custom fields (Text, Number, Flag, Date, Start, Finish, Cost, Duration) and the
        /// baselines: typed in the full (HPP) mode only.
        /// </summary>
        private static readonly HashSet<int> m_HppTaskFields = new HashSet<int>
        {
            51, 54, 57, 60, 63, 66, 67, 68, 69, 70, 72, 73, 74, 75, 76, 77, 78, 79, 80, 81, 87, 88, 89, 90, 91,
            106, 107, 108, 258, 259, 260, 261, 262, 263, 264, 292, 293, 294, 295, 296, 297, 298, 299, 300,
            301, 302, 303, 304, 305, 306, 307, 308, 309, 310, 311, 312, 313, 314, 315, 316, 317, 318, 319, 320,
            321, 322, 323, 324, 325, 326, 327, 328, 329, 330, 331, 332, 333, 334, 335, 336,
            6, 484, 495, 506, 517, 528, 546, 557, 568, 579, 590,
            27, 103, 104, 105, 275, 276, 277, 278, 279, 280, 281, 487, 498, 509, 520, 531, 549, 560, 571, 582, 593,
            1301, 1304, 1307, 1310, 1313, 1316, 1319, 1322, 1325, 1328, 1331,
            1, 485, 496, 507, 518, 529, 547, 558, 569, 580, 591,
            43, 265, 266, 267, 268, 269, 270, 271, 272, 273, 274, 482, 493, 504, 515, 526, 544, 555, 566, 577, 588,
            1299, 1302, 1305, 1308, 1311, 1314, 1317, 1320, 1323, 1326, 1329,
            52, 55, 58, 61, 64, 282, 284, 286, 288, 290,
            44, 53, 56, 59, 62, 65, 283, 285, 287, 289, 291, 483, 494, 505, 516, 527, 545, 556, 567, 578, 589,
            1300, 1303, 1306, 1309, 1312, 1315, 1318, 1321, 1324, 1327, 1330
        };

        /// <summary>
        /// Task outline codes: typed only as the risk field of the file's risk management.
        /// </summary>
        private static readonly HashSet<int> m_TaskOutlineCodeFields = new HashSet<int>
        {
            Column.TASK_OUTLINE_CODE1, Column.TASK_OUTLINE_CODE2, Column.TASK_OUTLINE_CODE3, Column.TASK_OUTLINE_CODE4,
            Column.TASK_OUTLINE_CODE5, Column.TASK_OUTLINE_CODE6, Column.TASK_OUTLINE_CODE7, Column.TASK_OUTLINE_CODE8,
            Column.TASK_OUTLINE_CODE9, Column.TASK_OUTLINE_CODE10
        };

        /// <summary>
        /// Resource custom fields and baselines: typed in the full (HPP) mode only.
        /// </summary>
        private static readonly HashSet<int> m_HppResourceFields = new HashSet<int>
        {
            8, 9, 30, 31, 32, 97, 98, 99, 100, 101, 112, 113, 114, 115, 116,
            123, 124, 125, 126, 127, 128, 129, 130, 131, 132, 133, 134, 135,
            166, 167, 168, 169, 170, 171, 172, 195, 196, 197, 198, 199, 200, 201, 202, 203, 204,
            205, 206, 207, 208, 209, 210, 211, 212, 213, 214, 215, 216, 217, 218, 219,
            225, 226, 227, 228, 229, 230, 231, 232, 233, 234, 235, 236, 237, 238, 239, 240, 241, 242, 243, 244,
            173, 174, 175, 176, 177, 178, 179, 180, 181, 182,
            102, 103, 104, 105, 106, 220, 221, 222, 223, 224,
            107, 108, 109, 110, 111, 190, 191, 192, 193, 194,
            117, 118, 119, 183, 184, 185, 186, 187, 188, 189,
            17, 343, 353, 363, 373, 383, 393, 403, 413, 423, 433,
            15, 342, 352, 362, 372, 382, 392, 402, 412, 422, 432
        };

        /// <summary>
        /// A summary task rolls these up from its children.
        /// </summary>
        private static readonly HashSet<int> m_RolledUpSummaryFields = new HashSet<int>
        {
            Column.TASK_WORK, Column.TASK_ACTUAL_WORK, Column.TASK_REMAINING_WORK, Column.TASK_COST,
            Column.TASK_ACTUAL_COST, Column.TASK_ACTUAL_START, Column.TASK_ACTUAL_FINISH, Column.TASK_ACTUAL_DURATION,
            Column.TASK_REMAINING_DURATION, Column.TASK_PERCENT_WORK_COMPLETE, Column.TASK_OVERTIME_WORK,
            Column.TASK_ACTUAL_OVERTIME_WORK, Column.TASK_REMAINING_OVERTIME_WORK, Column.TASK_MILESTONE,
            Column.TASK_EFFORT_DRIVEN
        };

        /// <summary>
        /// Whether a cell of a view can take an edit. itemsType is the kind of rows the view shows;
        /// item is the row (a Task, a Resource or a ResourceAssignment under either), or null for
        /// what the field allows on any row; hppMode is the full mode in which custom fields and
        /// baselines are typed as well.
        /// </summary>
        public static bool IsFieldEditable(ClassType itemsType, int fieldId, object item = null, ScreenTypes screenType = ScreenTypes.UNKNOWN, bool hppMode = false)
        {
            if (item is ResourceAssignment assignment)
            {
                return IsAssignmentFieldEditable(IsResourceScreen(screenType) ? ClassType.RESOURCE : itemsType, fieldId, assignment);
            }
            if (item is Resource || (item == null && itemsType == ClassType.RESOURCE))
            {
                return IsResourceFieldEditable(fieldId, item as Resource, hppMode);
            }
            if (item is Task || (item == null && itemsType == ClassType.TASK))
            {
                return IsTaskFieldEditable(fieldId, item as Task, hppMode);
            }
            return false;
        }

        private static bool IsResourceScreen(ScreenTypes screenType)
        {
            switch (screenType)
            {
                case ScreenTypes.RESOURCE_FORM:
                case ScreenTypes.RESOURCE_SHEET:
                case ScreenTypes.RESOURCE_GRAPH:
                case ScreenTypes.RESOURCE_NAME_FORM:
                case ScreenTypes.RESOURCE_USAGE:
                case ScreenTypes.TEAM_PLANNER:
                case ScreenTypes.Resource:
                case ScreenTypes.RESOURCE:
                case ScreenTypes.Resources:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// An assignment row passes an edit on to the resource (under a task) or to the task (under a
        /// resource), and only its units, the one field it maps to the other side.
        /// </summary>
        private static bool IsAssignmentFieldEditable(ClassType parentType, int fieldId, ResourceAssignment assignment)
        {
            if (parentType == ClassType.TASK)
            {
                return assignment.Resource != null && fieldId == (int)MppTaskField2.AssignmentUnits;
            }
            if (parentType == ClassType.RESOURCE)
            {
                return assignment.Task != null && fieldId == (int)MppResourceField2.AssignmentUnits;
            }
            return false;
        }

        private static bool IsTaskFieldEditable(int fieldId, Task task, bool hppMode)
        {
            if (m_CalculatedTaskFields.Contains(fieldId)) return false;

            MPPFile file = task?.ParentFile;
            if (MPPFields.IsECF(fieldId))
            {
                if (!hppMode || IsFormulaField(file?.Task_Enterprise_Extra_Fields, fieldId)) return false;
            }
            else if (m_HppTaskFields.Contains(fieldId))
            {
                if (!hppMode || IsFormulaField(file?.Task_Custom_Fields, fieldId)) return false;
            }
            else if (m_TaskOutlineCodeFields.Contains(fieldId))
            {
                if (!hppMode) return false;
                if (file != null && !(file.RiskManagement != null && file.RiskManagement.Enabled && file.RiskManagement.RiskFieldId == fieldId)) return false;
            }

            if (task == null || task.IsNull) return true;

            // Group rows carry a negative id; tasks of other projects are only shown.
            if (task.UniqueID < 0) return false;
            if (task.ExternalTask != null && task.ExternalTask.Bool) return false;

            bool scheduling = fieldId == Column.TASK_START || fieldId == Column.TASK_FINISH || fieldId == Column.TASK_DURATION
                || fieldId == Column.TASK_PERCENT_COMPLETE || fieldId == Column.TASK_PREDECESSORS || fieldId == Column.TASK_SUCCESSORS
                || fieldId == Column.TASK_UNIQUE_ID_PREDECESSORS || fieldId == Column.TASK_UNIQUE_ID_SUCCESSORS;
            // A subproject and its tasks keep the dates and links of their own file.
            if (task.IsFixed && scheduling) return false;

            if (task.UniqueID == 0)
            {
                switch (fieldId)
                {
                    case Column.TASK_PREDECESSORS:
                    case Column.TASK_SUCCESSORS:
                    case Column.TASK_UNIQUE_ID_PREDECESSORS:
                    case Column.TASK_UNIQUE_ID_SUCCESSORS:
                    case Column.TASK_OUTLINE_LEVEL:
                    case Column.TASK_WBS:
                    case Column.TASK_TASK_MODE:
                        return false;
                }
            }

            bool summary = task.Summary != null && task.Summary.Bool;
            switch (fieldId)
            {
                case Column.TASK_START:
                case Column.TASK_FINISH:
                case Column.TASK_DURATION:
                    // An auto-scheduled summary takes its dates and duration from its children.
                    return !summary || task.IsManual;
                case Column.TASK_CONSTRAINT_TYPE:
                case Column.TASK_CONSTRAINT_DATE:
                case Column.TASK_TYPE:
                    // Constraints and the task type steer the scheduler only on auto-scheduled detail tasks.
                    return !summary && !task.IsManual;
            }
            if (summary && m_RolledUpSummaryFields.Contains(fieldId)) return false;
            return true;
        }

        private static bool IsResourceFieldEditable(int fieldId, Resource resource, bool hppMode)
        {
            if (m_CalculatedResourceFields.Contains(fieldId)) return false;

            MPPFile file = resource?.ParentFile;
            if (MPPFields.IsECF(fieldId))
            {
                if (!hppMode || IsFormulaField(file?.Resource_Enterprise_Extra_Fields, fieldId)) return false;
            }
            else if (m_HppResourceFields.Contains(fieldId))
            {
                if (!hppMode || IsFormulaField(file?.Resource_Custom_Fields, fieldId)) return false;
            }

            if (resource == null || resource.IsNull) return true;

            switch (fieldId)
            {
                // A cost resource has no units, rates or calendar of its own.
                case Column.RESOURCE_MAX_UNITS:
                case Column.RESOURCE_STANDARD_RATE:
                case Column.RESOURCE_OVERTIME_RATE:
                case Column.RESOURCE_COST_PER_USE:
                case Column.RESOURCE_BASE_CALENDAR:
                    if (resource.IsCost()) return false;
                    // Material is used by quantity: no availability, overtime or calendar.
                    if (resource.IsMaterial() && fieldId != Column.RESOURCE_STANDARD_RATE && fieldId != Column.RESOURCE_COST_PER_USE) return false;
                    break;
                case Column.RESOURCE_MATERIAL_LABEL:
                    return resource.IsMaterial();
            }
            return true;
        }

        /// <summary>
        /// A custom field the file defines by a formula is worked out, not typed.
        /// </summary>
        private static bool IsFormulaField(ValdeTra.Support.Collections.SortedList fields, int fieldId)
        {
            return fields != null && fields.TryGetValue(fieldId, out object field)
                && field is CustomField customField && customField.CustomAttribute == CustomField.CustomAttributes.Formula;
        }

        /// <summary>
        /// Whether the text is a valid value for the field, as a replace would write it.
        /// </summary>
        public bool IsFieldCorrect(ClassType classType, int fieldType, string value)
        {
            return MPPField.CheckValue(this, classType, fieldType, value);
        }
    }
}
