/*
 * Maps between the positions in the fields panel's combo boxes and the values a FieldsPanelModel
 * stores. Each list has a method that builds its captions and one that turns a selected index into
 * a value. The outline and sort lists also have a method that turns a stored value back into an
 * index. The static arrays fix the order of both the captions and the indices, so reordering one
 * reorders both. Out-of-range indices fall back to a default rather than throwing: the Name
 * category, no sort, or the project summary. The Create* methods build the model the panel starts
 * from.
 */
using System.Collections.Generic;
using System.Linq;
using CylaNex.SharedModels.Models.ReportDefinition.Fields;
using CylaNex.SharedModels.Models.ReportDefinition.Sort;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;
using ValdeTra.Mpp;

namespace ValdeTra.src.support.VisualReports
{
    /// <summary>
    /// The lists the report fields panel offers (chart categories, outline levels, sort orders,
    /// border styles) and the mapping between their positions and the definition values.
    /// </summary>
    public static class VisualElementHelper
    {
        /// <summary>
        /// Positions here are the panel's indices. GetChartCategories captions this array in order,
        /// and GetTaskFieldsCategoryByIndex reads it by the same position.
        /// </summary>
        private static readonly FieldCategory[] TaskChartCategories =
        {
            FieldCategory.Time, FieldCategory.Id, FieldCategory.Name, FieldCategory.ResourceNames, FieldCategory.UniqueId
        };

        private static readonly FieldCategory[] ResourceChartCategories =
        {
            FieldCategory.EmailAddress, FieldCategory.Id, FieldCategory.Initials, FieldCategory.Name, FieldCategory.UniqueId
        };

        /// <summary>
        /// Sort fields in the order of the panel's task sort list; 0 is no sort.
        /// </summary>
        private static readonly int[] TaskSortFields =
        {
            -1, Column.TASK_FINISH, Column.TASK_COST, Column.TASK_START, Column.TASK_PRIORITY, Column.TASK_ID
        };

        /// <summary>
        /// This uses the same layout as TaskSortFields. Position 0 holds the -1 placeholder for no
        /// sort, and positions 1 to 3 are the selectable fields.
        /// </summary>
        private static readonly int[] ResourceSortFields =
        {
            -1, Column.RESOURCE_COST, Column.RESOURCE_NAME, Column.RESOURCE_ID
        };

        /// <summary>
        /// This also sets the outline list's length: two fixed entries plus nine levels give 11
        /// captions, at indices 0 to 10.
        /// </summary>
        private const int MaxOutlineLevel = 9;

        public static FieldsPanelModel CreateDefaultTaskFieldsPanelModel(MPPFile file, ReportVisualElement element)
        {
            return CreateDefaultFieldsPanelModel(element, FieldTypes.Task);
        }

        public static FieldsPanelModel CreateDefaultResourceFieldsPanelModel(MPPFile file, ReportVisualElement element)
        {
            return CreateDefaultFieldsPanelModel(element, FieldTypes.Resource);
        }

        public static FieldsPanelModel CreateDefaultGoalFieldsPanelModel(ReportVisualElement element)
        {
            return CreateDefaultFieldsPanelModel(element, FieldTypes.Goal);
        }

        /// <summary>
        /// The element's choices, with the item type set and, for a chart without a category, the
        /// item name as category.
        /// </summary>
        private static FieldsPanelModel CreateDefaultFieldsPanelModel(ReportVisualElement element, FieldTypes itemType)
        {
            // The model starts as a copy of the element, and then ItemType is overwritten whatever
            // the element stored.
            var model = new FieldsPanelModel(element);
            model.ItemType = itemType;
            // Only charts get a default category. A table keeps what it had, and a goal chart
            // stays NotSet.
            if (element is ChartVisualElement && model.Category == FieldCategory.NotSet && itemType != FieldTypes.Goal)
                model.Category = FieldCategory.Name;
            return model;
        }

        /// <summary>
        /// Id, Name and UniqueId take their captions from the task column titles, for resource
        /// charts too. A category without a case gives null, and GetChartCategories puts that null
        /// into its list.
        /// </summary>
        public static string GetLangTitleForCatgory(MPPFile file, FieldCategory category)
        {
            switch (category)
            {
                case FieldCategory.Time: return file.Lang.ValueForKey("kFRM_ChartDefinition_TaskTime");
                case FieldCategory.Id: return file.Column_Titles.TASK_COLUMNS[Column.TASK_ID];
                case FieldCategory.Name: return file.Column_Titles.TASK_COLUMNS[Column.TASK_NAME];
                case FieldCategory.ResourceNames: return file.Column_Titles.TASK_COLUMNS[Column.TASK_RESOURCE_NAMES];
                case FieldCategory.UniqueId: return file.Column_Titles.TASK_COLUMNS[Column.TASK_UNIQUE_ID];
                case FieldCategory.EmailAddress: return file.Column_Titles.RESOURCE_COLUMNS[Column.RESOURCE_EMAIL_ADDRESS];
                case FieldCategory.Initials: return file.Column_Titles.RESOURCE_COLUMNS[Column.RESOURCE_INITIALS];
                default: return null;
            }
        }

        public static List<string> GetChartCategories(MPPFile file, bool isTask)
        {
            return (isTask ? TaskChartCategories : ResourceChartCategories).Select(c => GetLangTitleForCatgory(file, c)).ToList();
        }

        public static FieldCategory GetTaskFieldsCategoryByIndex(int index)
        {
            // Any index outside the array, such as -1 for no selection or 7, gives Name. Index 2
            // also gives Name, and index 0 gives Time.
            return index >= 0 && index < TaskChartCategories.Length ? TaskChartCategories[index] : FieldCategory.Name;
        }

        public static FieldCategory GetResourceFieldsCategoryByIndex(int index)
        {
            // For example, index 1 gives Id and index 4 gives UniqueId.
            return index >= 0 && index < ResourceChartCategories.Length ? ResourceChartCategories[index] : FieldCategory.Name;
        }

        /// <summary>
        /// Project summary, all levels, then levels 1 to 9; the outline levels they stand for are
        /// 0, -1 and 1 to 9.
        /// </summary>
        public static List<string> GetOutlineComboxItems(MPPFile file)
        {
            var items = new List<string>
            {
                file.Lang.ValueForKey("kFRMRep_ProjectSummary").RemoveAmp(),
                file.Lang.ValueForKey("kProject_ShowAll").RemoveAmp()
            };
            // Each caption replaces %1 in the language string with the level number before the
            // ampersands are stripped.
            for (int level = 1; level <= MaxOutlineLevel; level++)
                items.Add(file.Lang.ValueForKey("kProject_ShowOutlineLevel").Replace("%1", level.ToString()).RemoveAmp());
            return items;
        }

        /// <summary>
        /// Index 0 or below gives 0 (project summary), and index 1 gives -1 (all levels). Index n
        /// of 2 or more gives n - 1, so 4 gives level 3. Larger indices are not clamped, so 12
        /// gives 11.
        /// </summary>
        public static int GetSelectedOutlineLevel(int index)
        {
            if (index <= 0)
                return 0;
            return index == 1 ? -1 : index - 1;
        }

        /// <summary>
        /// This is the inverse of GetSelectedOutlineLevel: -1 gives 1, 0 and any other negative
        /// level give 0, and level 3 gives 4. The round trip holds for levels -1 to 9.
        /// </summary>
        public static int GetOutlineLevelIndexByLevel(int level)
        {
            if (level == -1)
                return 1;
            return level <= 0 ? 0 : level + 1;
        }

        public static SortCriterion[] GetTaskSortBy(int index)
        {
            return GetSortBy(TaskSortFields, index);
        }

        public static SortCriterion[] GetResourceSortBy(int index)
        {
            return GetSortBy(ResourceSortFields, index);
        }

        public static int GetTaskSortIndexByValue(SortCriterion[] sort)
        {
            return GetSortIndex(TaskSortFields, sort);
        }

        public static int GetResourceSortIndexByValue(SortCriterion[] sort)
        {
            return GetSortIndex(ResourceSortFields, sort);
        }

        private static SortCriterion[] GetSortBy(int[] fields, int index)
        {
            // Index 0 means no sort, and so does any index out of range. Both give an empty array
            // rather than null.
            if (index <= 0 || index >= fields.Length)
                return new SortCriterion[0];
            // For example, task index 2 gives one criterion on TASK_COST in ascending order.
            return new[] { new SortCriterion() { FieldId = fields[index], Direction = SortDirections.Ascending } };
        }

        private static int GetSortIndex(int[] fields, SortCriterion[] sort)
        {
            if (sort == null || sort.Length == 0)
                return 0;
            // The search starts at position 1, so the -1 placeholder at position 0 can never
            // match. Only the first criterion's field is compared and its direction is ignored.
            // For example, a descending sort on TASK_START gives 3, and an unknown field gives -1,
            // which becomes 0.
            int index = System.Array.IndexOf(fields, sort[0].FieldId, 1);
            return index > 0 ? index : 0;
        }

        /// <summary>
        /// Every border style in the order of its value, so a list position casts back to the style.
        /// </summary>
        public static Dictionary<ReportVisualElementBorderTypes, string> GetBorderStyles(Lang lang)
        {
            // Each caption is the enum member's own name, and the keys are sorted by their numeric
            // value.
            return System.Enum.GetValues(typeof(ReportVisualElementBorderTypes)).Cast<ReportVisualElementBorderTypes>()
                .OrderBy(t => (int)t).ToDictionary(t => t, t => t.ToString());
        }
    }
}
