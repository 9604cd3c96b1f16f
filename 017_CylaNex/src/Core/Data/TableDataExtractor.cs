/*
 * Turns a table definition into a TableDataSet of localized header titles and row strings, drawn
 * from the tasks, resources or project goals of an MPPFile. ExtractData checks restrictions and
 * then dispatches on the item type. The task and resource paths each build a temporary ViewData
 * with the definition's grouping, filter and sort, fill it, and then turn each item into a row,
 * one cell per field. The goal path reads the project's goal list directly. An optional dictionary
 * passed through the calls records the source object behind each row, so callers can map rows back
 * to items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using ValdeTra.src.support.ProjectGoals;
using CylaNex.SharedModels.Models.ReportData;
using CylaNex.SharedModels.Models.ReportDefinition;
using Fields = CylaNex.SharedModels.Models.ReportDefinition.Fields;
using CylaNex.SharedModels.Models.ReportDefinition.Sort;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;
using CylaNex.SharedModels.src.Models.ReportData;
using CylaNex.src.Core.Data.Restrictions;

namespace CylaNex.Core.Data
{
    public static class TableDataExtractor
    {
        /// <summary>
        /// rowItemMapping is filled only when non-null; skipGroupping suppresses the definition's
        /// GroupBy for tasks and resources, and the goal path never groups.
        /// </summary>
        public static TableDataSet ExtractData(MPPFile projectFile, TableVisualElement tableDef, 
            Dictionary<TableDataSetRow, Object> rowItemMapping = null, bool skipGroupping = false)
        {
            string restrictionMessage;
            // Because of the short-circuit ||, the table check runs only when the general check
            // passed, so restrictionMessage holds the message from whichever check ran last.
            if (DataExtractionRestrictions.PassesGeneralRestrictions(tableDef, projectFile, out restrictionMessage) == false ||
                DataExtractionRestrictions.PassesTableRestrictions(tableDef, projectFile, out restrictionMessage) == false)
            {
                // A failed check that leaves a null or empty message does not stop extraction;
                // only a non-empty message returns an error set with empty header and rows.
                if (!string.IsNullOrEmpty(restrictionMessage))
                {
                    return new TableDataSet
                    {
                        Error = new Error { Message = restrictionMessage },
                        Header = new string[] { },
                        Rows = new TableDataSetRow[] { }
                    };
                }
            }

            switch (tableDef.Fields.ItemType)
            {
                case Fields.FieldTypes.Task:
                    return ExtractTaskData(projectFile, tableDef, rowItemMapping, skipGroupping);
                
                case Fields.FieldTypes.Resource:
                    return ExtractResourceData(projectFile, tableDef, rowItemMapping, skipGroupping);

                case Fields.FieldTypes.Goal:
                    return ExtractGoalData(projectFile, tableDef, rowItemMapping, skipGroupping);
            }

            // Any item type other than Task, Resource or Goal yields null rather than an empty
            // set, so callers must handle null.
            return null;
        }

        public static TableDataSet ExtractTaskData(MPPFile projectFile, 
            TableVisualElement tableDef, Dictionary<TableDataSetRow, Object> rowTaskMapping = null, bool skipGroupping = false)
        {
            var result = new TableDataSet();
            // The header is built from the same Fields array as each row, so title i always labels
            // cell i.
            result.Header = GetTaskTableHeader(projectFile, tableDef.Fields.Fields);
            result.Rows = GetTaskTableRows(projectFile, tableDef, rowTaskMapping, skipGroupping);
            return result;
        }

        private static string[] GetTaskTableHeader(MPPFile projectFile, int[] fields)
        {
            var result = fields.Select(fieldId =>
            {
                // Field IDs map to localization keys, and the project's language turns each key
                // into the visible column title.
                var key = ColumnTitles.TASK_COLUMNS_KEYS[fieldId];
                var val = projectFile.Lang.ValueForKey(key);
                return val;
            }).ToArray();
            return result;
        }

        private static TableDataSetRow[] GetTaskTableRows(MPPFile projectFile, TableVisualElement tableDef, 
            Dictionary<TableDataSetRow, Object> rowTaskMapping = null, bool skipGroupping = false)
        {
            // Any exception while collecting or converting tasks becomes an empty row array, so a
            // bad view or filter gives a blank table instead of an error; mapping entries added
            // before the failure stay in rowTaskMapping.
            try
            {
                var items = GetTaskItems(projectFile, tableDef, skipGroupping);
                var result = items.Select(task =>
                {
                    var rowItem = ConvertTaskToTableRow(projectFile, tableDef, task);
                    // The mapping lets a caller trace each produced row back to the Task it came
                    // from.
                    if (rowTaskMapping != null)
                        rowTaskMapping[rowItem] = task;
                    return rowItem;
                }).ToArray();
                return result;
            }
            catch (Exception)
            {
                return new TableDataSetRow[] { };
            }
        }

        /// <summary>
        /// Configures a throwaway ViewData like a task sheet and runs it, so the view's filter,
        /// grouping and sort decide which tasks appear and in what order; the using block disposes
        /// the view on every exit.
        /// </summary>
        private static Task[] GetTaskItems(MPPFile projectFile, TableVisualElement tableDef, bool skipGroupping = false)
        {
            using (ViewData view = new ViewData())
            {
                view.mFile = projectFile;
                view.Name = projectFile.Lang.ValueForKey("kView_Task_Sheet");
                // Grouping is applied only when the caller did not ask to skip it and the
                // definition names a group.
                if (!skipGroupping && !string.IsNullOrEmpty(tableDef.GroupBy))
                {
                    view.GroupName = tableDef.GroupBy;
                }
                view.Highlight = false;
                view.ItemsType = ClassType.Task;
                view.ScreenType = ScreenTypes.Tasks;
                view.SetRel(projectFile);

                if (!string.IsNullOrEmpty(tableDef.Filter))
                {
                    // Only a task filter with exactly this name is used, the file's or else its
                    // global template's; an unknown name leaves the view unfiltered.
                    var filter = projectFile.Filters.Cast<Filter>().Concat(projectFile.Global?.Filters.Cast<Filter>() ?? Enumerable.Empty<Filter>())
                        .FirstOrDefault(f => f.Type == ClassType.Task && f.Name == tableDef.Filter);

                    if(filter != null)
                    {
                        view.FilterName = tableDef.Filter;
                        view.Filter = filter;
                    }
                }

                // ShowSummaryRows and any prompted values are written to the Filter returned by
                // Clone, which then replaces view.Filter for this run.
                if (view.Filter != null)
                {
                    var filterCopy = view.Filter.Clone() as Filter;
                    filterCopy.ShowSummaryRows = tableDef.ShowHierarchy;
                    // Only filters that request values take the definition's FilterValues; each
                    // entry names a filter row and a value slot within that row.
                    if (filterCopy.RequestValues)
                    {
                        foreach (var filterValue in tableDef.FilterValues)
                        {
                            // Entries that point past the filter's rows or a row's values are
                            // skipped; for example, FilterRowIndex 3 on a two-row filter is
                            // ignored.
                            if (filterValue.FilterRowIndex >= filterCopy.Rows.Count)
                                continue;
                            
                            var row = filterCopy.Rows[filterValue.FilterRowIndex] as Filter.Row;
                            if (filterValue.ValueIndex >= row.Values.Count)
                                continue;

                            var filterRowValue = row.Values[filterValue.ValueIndex] as FilterValue;
                            filterRowValue.Value = filterValue.Value;
                        }
                    }

                    view.Filter = filterCopy;
                }


                // The header's project-summary flag is forced to true only while the view is
                // filled and sorted, and then restored to its saved value, so the filled view can
                // include the project summary task.
                var showProjectSummaryTask = projectFile.ProjectHeader.ShowProjectSummaryTask;
                projectFile.ProjectHeader.ShowProjectSummaryTask = true;

                // Keeping the outline structure during sorting is tied to ShowHierarchy, matching
                // the indented names that ConvertTaskToTableRow produces in that mode.
                view.Sort.KeepOutlineStructure = tableDef.ShowHierarchy;
                // The sort criteria are set before Fill and before the separate SortFunctions
                // pass, so both see the definition's order.
                ApplyTempViewSort(view, tableDef.SortBy);
                view.Fill(projectFile, projectFile.Lang.ValueForKey("kView_Task_Sheet"));

                var sortStruct = new SortFunctions(view.ItemsType, projectFile);
                sortStruct.Sort(view);

                // ArrayList.Clone makes a new list holding the same sorted items, so AllTasks can
                // be reordered without reordering AllItemsSorted.
                view.AllTasks = (ArrayList)view.AllItemsSorted.Clone();

                projectFile.ProjectHeader.ShowProjectSummaryTask = showProjectSummaryTask;

                view.PrepareSubviews();

                // Rows come from the view's sorted and filtered task list after PrepareSubviews,
                // further narrowed by the outline-level rule.
                var result = view.m_allTasksViewsSortFilter.Cast<Task>().Where(task => FilterTaskBasedOnTableDefinition(task, tableDef))
                    .ToArray();

                return result;
            }
        }

        /// <summary>
        /// Decides whether a task from the view belongs in the table, based on the definition's
        /// outline limit and ShowHierarchy.
        /// </summary>
        private static bool FilterTaskBasedOnTableDefinition(Task task, TableVisualElement tableDef)
        {
            // OutlineLevel -1 means no limit; any other negative value reaches the final return
            // false and excludes every task.
            int outlineLevel = tableDef.OutlineLevel == -1 ? int.MaxValue : tableDef.OutlineLevel;
            if (task.IsNull)
                return false;

            // A task with UniqueID 0 survives only when the limit is 0.
            if (task.UniqueID == 0 && outlineLevel != 0)
                return false;

            // At limit 0, group rows and top-level tasks (OutlineLevelOriginal 0) are kept.
            if (outlineLevel == 0)
            {
                if (task.IsGroup)
                    return true;
                else
                    return task.OutlineLevelOriginal == 0;
            }
            else if (outlineLevel >= 1)
            {
                // With hierarchy shown, summary tasks above the limit are kept so that kept
                // children still have their parents.
                if (tableDef.ShowHierarchy && task.Summary.Bool && task.OutlineLevelOriginal < outlineLevel)
                {
                    return true;
                }
                else
                {
                    // This keeps tasks at exactly the limit, plus non-summary tasks above it.
                    // Example with limit 2 and no hierarchy: a level-1 summary is dropped, a
                    // level-1 leaf is kept, a level-2 task is kept and a level-3 task is dropped.
                    return !(task.OutlineLevelOriginal >= outlineLevel || task.Summary.Bool) || task.OutlineLevelOriginal == outlineLevel;
                }
            }

            return false;
        }

        /// <summary>
        /// Produces one string per requested field in definition order, and is also callable on its
        /// own for a single task.
        /// </summary>
        public static TableDataSetRow ConvertTaskToTableRow(MPPFile projectFile, TableVisualElement tableDef, Task task)
        {
            var result = new TableDataSetRow();
            string padding = null;
            // Indent is 4 spaces per OutlineLevel; for example, level 2 gives 8 spaces, and only
            // the name column gets them.
            if (tableDef.ShowHierarchy)
                padding = new string(' ', 4 * task.OutlineLevel);

            result.Values = tableDef.Fields.Fields.Select(fieldId =>
            {
                try
                {
                    var value = task.GetTaskFieldText(fieldId, projectFile.OptionsViewDate.Default, projectFile.Lang);
                    if (fieldId == Column.TASK_NAME && tableDef.ShowHierarchy)
                        value = padding + value;
                    if(fieldId == Column.TASK_PROJECT)
                    {
                        // A trailing ".mpp" is removed case-insensitively from the project column,
                        // so "Plan.MPP" becomes "Plan"; null values pass through.
                        if (value?.EndsWith(".mpp", StringComparison.InvariantCultureIgnoreCase) == true) 
                            value = value.Remove(value.Length - 4);
                    }
                    return value;
                }
                catch (System.NullReferenceException) 
                {
                    // A NullReferenceException blanks only this cell; other exceptions propagate
                    // to the caller.
                    return "";
                }
            }).ToArray();
            return result;
        }

        public static TableDataSet ExtractResourceData(MPPFile projectFile, TableVisualElement tableDef, Dictionary<TableDataSetRow, Object> rowResourceMapping = null, bool skipGroupping = false)
        {
            var result = new TableDataSet();
            result.Header = GetResouceTableHeader(projectFile, tableDef.Fields.Fields);
            // Resources follow the task pattern, but their view gets no summary-row or outline
            // settings and no separate SortFunctions pass.
            result.Rows = GetResourceTableRows(projectFile, tableDef, rowResourceMapping, skipGroupping);
            return result;
        }

        private static string[] GetResouceTableHeader(MPPFile projectFile, int[] fields)
        {
            var result = fields.Select(fieldId =>
            {
                var key = ColumnTitles.RESOURCE_COLUMNS_KEYS[fieldId];
                var val = projectFile.Lang.ValueForKey(key);
                return val;
            }).ToArray();
            return result;
        }

        /// <summary>
        /// As with tasks, any failure yields an empty row array while keeping mapping entries that
        /// were already added.
        /// </summary>
        private static TableDataSetRow[] GetResourceTableRows(MPPFile projectFile, TableVisualElement tableDef, Dictionary<TableDataSetRow, Object> rowResourceMapping = null, bool skipGroupping = false)
        {
            try
            {
                var items = GetResourceItems(projectFile, tableDef, skipGroupping);
                var result = items.Select(resource =>
                {
                    var rowItem = ConvertResourceToTableRow(projectFile, tableDef, resource);
                    if (rowResourceMapping != null)
                        rowResourceMapping[rowItem] = resource;
                    return rowItem;
                }).ToArray();
                return result;
            }
            catch (Exception)
            {
                return new TableDataSetRow[] { };
            }
        }

        private static Resource[] GetResourceItems(MPPFile projectFile, TableVisualElement tableDef, bool skipGroupping = false)
        {
            using (ViewData view = new ViewData())
            {
                view.mFile = projectFile;
                view.Name = projectFile.Lang.ValueForKey("kView_Resource_Sheet");
                // Grouping is applied only when not skipped and GroupBy is non-empty.
                if (!skipGroupping && !string.IsNullOrEmpty(tableDef.GroupBy))
                {
                    view.GroupName = tableDef.GroupBy;
                }
                view.Highlight = false;
                view.ItemsType = ClassType.Resource;
                view.ScreenType = ScreenTypes.Resources;
                view.SetRel(projectFile);

                if (!string.IsNullOrEmpty(tableDef.Filter))
                {
                    // The lookup matches only resource filters with exactly this name, searching
                    // the file's filters before its global template's; an unknown name leaves the
                    // view unfiltered.
                    var filter = projectFile.Filters.Cast<Filter>().Concat(projectFile.Global?.Filters.Cast<Filter>() ?? Enumerable.Empty<Filter>())
                        .FirstOrDefault(f => f.Type == ClassType.Resource && f.Name == tableDef.Filter);

                    if (filter != null)
                    {
                        view.FilterName = tableDef.Filter;
                        view.Filter = filter;
                    }
                }

                if (view.Filter != null)
                {
                    // The clone is changed and installed; unlike the task path, ShowSummaryRows is
                    // left as the filter had it.
                    var filterCopy = view.Filter.Clone() as Filter;
                    if (filterCopy.RequestValues)
                    {
                        foreach (var filterValue in tableDef.FilterValues)
                        {
                            if (filterValue.FilterRowIndex >= filterCopy.Rows.Count)
                                continue;

                            var row = filterCopy.Rows[filterValue.FilterRowIndex] as Filter.Row;
                            if (filterValue.ValueIndex >= row.Values.Count)
                                continue;

                            var filterRowValue = row.Values[filterValue.ValueIndex] as FilterValue;
                            filterRowValue.Value = filterValue.Value;
                        }
                    }

                    view.Filter = filterCopy;
                }

                ApplyTempViewSort(view, tableDef.SortBy);

                // The view's resource list is seeded from GetAllResources(false) before Fill, and
                // the rows are later read back from view.AllResources.
                var allResources = view.GetAllResources(false);
                view.AllResources = (ArrayList)allResources.Clone();
                view.Fill(projectFile, projectFile.Lang.ValueForKey("kView_Resource_Sheet"));
                view.PrepareSubviews();

                // Rows follow view.AllResources as it stands after Fill and PrepareSubviews; null
                // entries are dropped.
                var result = view.AllResources.Cast<Resource>().Where(resource => FilterResourceBasedOnTableDefinition(resource, tableDef))
                    .ToArray();

                return result;
            }
        }

        public static TableDataSetRow ConvertResourceToTableRow(MPPFile projectFile, TableVisualElement tableDef, Resource resource)
        {
            var result = new TableDataSetRow();
            result.Values = tableDef.Fields.Fields.Select(field => ConvertResourceFieldToString(projectFile, resource, field)).ToArray();
            return result;
        }

        /// <summary>
        /// A NullReferenceException on one field yields an empty cell; other exceptions propagate.
        /// </summary>
        private static string ConvertResourceFieldToString(MPPFile projectFile, Resource resource, int field)
        {
            try
            {
                var result = resource.GetResourceFieldText(field, projectFile.OptionsViewDate.Default, projectFile.Lang);
                return result;
            }
            catch(System.NullReferenceException)
            {
                return "";
            }
        }

        private static bool FilterResourceBasedOnTableDefinition(Resource resource, TableVisualElement tableDef)
        {
            // The only exclusion rule for resources is a null entry.
            if (resource == null)
                return false;
            return true;
        }

        public static TableDataSet ExtractGoalData(MPPFile projectFile, 
            TableVisualElement tableDef, Dictionary<TableDataSetRow, Object> rowGoalMapping = null, bool skipGroupping = false)
        {
            var result = new TableDataSet();
            result.Header = GetGoalTableHeader(projectFile, tableDef.Fields.Fields);
            // skipGroupping is not passed on: goals are listed in the order of the project's goal
            // list, with no view, filter or sort applied.
            result.Rows = GetGoalTableRows(projectFile, tableDef, rowGoalMapping);
            return result;
        }

        private static string[] GetGoalTableHeader(MPPFile projectFile, int[] fields)
        {
            var result = fields.Select(field =>
            {
                string name = null;
                // Field numbers below 2000 are goal fields; 2000 and above are task fields offset
                // by 2000, so 2014 reads task field 14.
                if (field < 2000)
                {
                    name = ProjectGoalFields.GetFieldName(projectFile.Lang, field);
                }
                else
                {
                    var taskField = field - 2000;
                    if (ColumnTitles.TASK_COLUMNS_KEYS[taskField] != null)
                    {
                        name = projectFile.Lang.ValueForKey(ColumnTitles.TASK_COLUMNS_KEYS[taskField]);
                    }
                }
                if (string.IsNullOrEmpty(name))
                {
                    // If no title resolves, the column is labeled with its raw number, for example
                    // "Field 2014".
                    name = string.Format("Field {0}", field);
                }
                return name;
            }).ToArray();
            return result;
        }

        private static TableDataSetRow[] GetGoalTableRows(MPPFile projectFile, TableVisualElement tableDef, Dictionary<TableDataSetRow, Object> rowGoalMapping = null)
        {
            // This path has no catch-all, so exceptions other than a per-cell
            // NullReferenceException reach the caller.
            var goalItems = projectFile.ProjectGoalsList.ProjectGoalsList;

            var result = goalItems.Select(goal =>
            {
                var rowItem = ConvertGoalToTableRow(projectFile, tableDef, goal);
                if (rowGoalMapping != null)
                    rowGoalMapping[rowItem] = goal;
                return rowItem;
            }).ToArray();
            return result;
        }

        public static TableDataSetRow ConvertGoalToTableRow(MPPFile projectFile, TableVisualElement tableDef, ProjectGoalModel goal)
        {
            var result = new TableDataSetRow();
            result.Values = tableDef.Fields.Fields.Select(fieldId =>
            {
                try
                {
                    var value = ConvertGoalFieldToString(projectFile, goal, fieldId);
                    return value;
                }
                catch (System.NullReferenceException)
                {
                    // A null task or null field value inside ConvertGoalFieldToString lands here
                    // and blanks the cell.
                    return "";
                }
            }).ToArray();
            return result;
        }

        private static string ConvertGoalFieldToString(MPPFile projectFile, ProjectGoalModel goal, int field)
        {
            if (field < 2000)
            {
                string value = goal.GetFieldAsString(projectFile, field);
                // Field 6 is shown as a symbol: exactly "True" gives ✔, and any other value,
                // including null, gives ❌.
                if (field == 6)
                {
                    if(value == "True")
                    {
                        value = "✔";
                    }
                    else
                    {
                        value = "❌";
                    }
                }
                return value;
            }
            else
            {
                var taskField = field - 2000;
                // If the goal has no Task, the cast yields null, and the next call throws a
                // NullReferenceException that ConvertGoalToTableRow turns into an empty cell.
                var task = goal.GetTask(projectFile) as Task;
                var value = task.GetTaskFieldText(taskField, projectFile.OptionsViewDate.Default, projectFile.Lang);
                if (taskField == Column.TASK_PROJECT)
                {
                    if (value?.EndsWith(".mpp", StringComparison.InvariantCultureIgnoreCase) == true)
                        value = value.Remove(value.Length - 4);
                }
                return value;
            }
        }

        /// <summary>
        /// Copies up to three sort criteria into the view's three sort slots; null or empty input
        /// leaves the view's existing criteria, and entries past the third are ignored.
        /// </summary>
        public static void ApplyTempViewSort(ViewData view, SortCriterion[] sort)
        {
            if (sort == null)
                return;

            if (sort.Length > 0)
            {
                var firstCriterion = sort[0];
                view.Sort_Criteria_1 = firstCriterion.FieldId;
                // Any direction other than Ascending is stored as descending.
                view.Sort_Criteria_1_Ascending = firstCriterion.Direction == SortDirections.Ascending;
            }

            if (sort.Length > 1)
            {
                var secondCriterion = sort[1];
                view.Sort_Criteria_2 = secondCriterion.FieldId;
                view.Sort_Criteria_2_Ascending = secondCriterion.Direction == SortDirections.Ascending;
            }

            if (sort.Length > 2)
            {
                var thirdCriterion = sort[2];
                view.Sort_Criteria_3 = thirdCriterion.FieldId;
                view.Sort_Criteria_3_Ascending = thirdCriterion.Direction == SortDirections.Ascending;
            }
        }
    }
}
