/*
 * Turns a project file and a chart definition into ChartData, which holds labels, one or more
 * numeric data sets and, for task charts, an optional outline hierarchy. ExtractData first runs
 * the general and chart restriction checks. It then dispatches on the definition's item type to
 * the task, resource or goal path. Task and resource items come from a temporary ViewData set up
 * with the definition's grouping, filter (prompted values written into a clone) and up to three
 * sort criteria, then filled from the file. Field values pass through GetValueFromField, which
 * turns durations, work, costs, numbers and percents into doubles using the file's calendar
 * defaults. Task charts in the Time category sample timephased values over timescale buckets
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlveTra.Gantt_Chart;
using CylaNex.SharedModels.Models.ReportData;
using CylaNex.SharedModels.Models.ReportDefinition;
using CylaNex.SharedModels.Models.ReportDefinition.Fields;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;
using CylaNex.SharedModels.Models.ReportDefinition.Filter;
using CylaNex.SharedModels.Models.ReportDefinition.Sort;
using CylaNex.SharedModels.src.Models.ReportData;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using ValdeTra.src.support.ProjectGoals;
using CylaNex.src.Core.Data.Restrictions;

namespace CylaNex.Core.Data
{
    /// <summary>
    /// Holds no state of its own: every method is static and works on its arguments. GetTaskItems
    /// does change the file, though: it flips the project header's summary-task flag and puts it
    /// back, and it resets every task's outline level.
    /// </summary>
    public static class ChartDataExtractor
    {
        /// <summary>
        /// Localization keys whose looked-up text names the temporary view. For grouped task charts
        /// the same text is also the key into each task's ParentItem map, so both uses must resolve
        /// to the same string.
        /// </summary>
        private const string TaskDummyViewKey = "kView_Task_Sheet";
        /// <summary>
        /// Resource counterpart, used for the view name and for the name passed to Fill.
        /// </summary>
        private const string ResourceDummyViewKey = "kView_Resource_Sheet";

        /// <summary>
        /// Entry point. It returns an error-only ChartData when a restriction check fails and sets
        /// a message. Otherwise it returns the data built for the definition's item type, and null
        /// for an item type it does not handle.
        /// </summary>
        public static ChartData ExtractData(MPPFile projectFile, ChartVisualElement chartDef)
        {
            // Check restrictions
            string message;
            // The || short-circuits, so chart restrictions are checked only when the general ones
            // pass, and message holds the text from whichever check ran last.
            if (!DataExtractionRestrictions.PassesGeneralRestrictions(chartDef, projectFile, out message)
                || !DataExtractionRestrictions.PassesChartRestrictions(chartDef, projectFile, out message))
            {
                // A failing check that leaves the message empty does not return here, and
                // extraction goes on to the type switch.
                if (!string.IsNullOrEmpty(message))
                {
                    return new ChartData {
                        Error = new Error {
                            Message = message
                        }
                    };
                }
            }

            // ItemType is cast to FieldTypes; any value other than Task, Resource or Goal reaches
            // the default branch and yields null.
            var fieldType = (FieldTypes)chartDef.Fields.ItemType;
            switch (fieldType) {
                case FieldTypes.Task:
                    return ExtractTaskChartData(projectFile, chartDef);
                case FieldTypes.Resource:
                    return ExtractResourceChartData(projectFile, chartDef);
                case FieldTypes.Goal:
                    return ExtractGoalChartData(projectFile, chartDef);
                default:
                    return null;
            }
        }

        #region Task data

         /// <summary>
         /// Builds a non-time task chart: one label per kept task, one data set per chosen field,
         /// and the hierarchy when requested. Any exception here, including those from the Time
         /// branch, is caught and turned into an empty ChartData with no Error set.
         /// </summary>
         private static ChartData ExtractTaskChartData(MPPFile projectFile, ChartVisualElement chartDef)
        {
            try
            {
                // Time category charts take the timephased path; its ArgumentNullException for a
                // missing timescale is also caught by the catch below.
                if (chartDef.Fields.Category == FieldCategory.Time)
                {
                    return ExtractTaskTimeChartData(projectFile, chartDef);
                }

                var chartData = new ChartData();

                var tasks = GetTaskItems(projectFile, chartDef);
                // This pass runs after the view has applied its own filter and sort. It only trims
                // by outline level and summary status and keeps the view's order, so label i and
                // every data set's entry i refer to the same task.
                var filteredData = FilterTaskChartData(projectFile, chartDef, tasks);

                chartData.Labels = GetTaskChartLabels(projectFile, chartDef, filteredData);
                chartData.DataSets = GetTaskChartDataSets(projectFile, chartDef, filteredData);

                if (chartDef.ShowHierarchy)
                {
                    // The hierarchy also needs the unfiltered list: it reads the deepest outline
                    // level from all tasks and, for grouped charts, finds summary rows there.
                    chartData.Hierarchy = GetTaskChartDataHierarchy(projectFile, chartDef, tasks, filteredData);
                }

                return chartData;
            }
            catch
            {
                return new ChartData();
            }
        }

        /// <summary>
        /// Each field id becomes one data set whose Data holds one value per filtered task, in
        /// label order. The id is also the key into TASK_COLUMNS_KEYS for the legend text and
        /// selects the display type from GetTaskDataTypeByField.
        /// </summary>
        private static ChartDataSet[] GetTaskChartDataSets(MPPFile projectFile, ChartVisualElement chartDef, Task[] filteredTasks)
        {
            var dataSets = chartDef.Fields.Fields.Select(fieldId =>
                                                         new ChartDataSet {
                                                             Label = projectFile.Lang.ValueForKey(ColumnTitles.TASK_COLUMNS_KEYS[fieldId]),
                                                             Data = filteredTasks.Select(task => (float)GetValueFromField(fieldId, task)).ToArray(),
                                                             DataType = GetTaskDataTypeByField(fieldId)
                                                         }).ToArray();

            return dataSets;
        }

        /// <summary>
        /// Keeps the tasks that the per-task overload accepts, preserving their original order.
        /// </summary>
        private static Task[] FilterTaskChartData(MPPFile projectFile, ChartVisualElement chartDef, Task[] tasks)
        {
            var filteredTasks = tasks.Where(task => FilterTaskChartData(projectFile, chartDef, task)).ToArray();

            return filteredTasks;
        }

        /// <summary>
        /// Decides whether one task appears in the chart. An OutlineLevel of -1 means no limit and
        /// becomes int.MaxValue. For grouped charts without hierarchy, a level-1 limit keeps only
        /// rows at level 1. With any other limit, rows below level 1 are kept unless they are
        /// summaries. All other cases go through the general rule at the end.
        /// </summary>
        private static bool FilterTaskChartData(MPPFile projectFile, ChartVisualElement chartDef, Task task)
        {
            var outlineLevel = chartDef.OutlineLevel == -1 ? int.MaxValue : chartDef.OutlineLevel;
            var isGroupped = !string.IsNullOrEmpty(chartDef.GroupBy);

            if (isGroupped && !chartDef.ShowHierarchy && outlineLevel == 1)
            {
                return task.OutlineLevel <= outlineLevel;
            }
            // This branch ignores the outline limit: any non-summary row deeper than level 1 is
            // kept, however deep it sits.
            if (isGroupped && !chartDef.ShowHierarchy && task.OutlineLevel > 1)
            {
                if (task.Summary.Bool)
                {
                    return false;
                }
                return true;
            }

            // Example with OutlineLevel 2: a summary at level 2 is kept and one at level 1 or 3 is
            // dropped; a non-summary at level 1 or 2 is kept and one at level 3 is dropped. With
            // -1 the limit is int.MaxValue, so in practice no summary matches and every
            // non-summary passes.
            if (task.Summary.Bool)
            {
                var itemOutlineLevel = task.OutlineLevel;
                if (itemOutlineLevel == outlineLevel)
                {
                    return true;
                }
                return false;
            }
            return task.OutlineLevel <= outlineLevel;
        }

        /// <summary>
        /// Builds one ChartHierarchyLevel per outline level, from 1 up to the smaller of the chosen
        /// limit and the deepest task. Each level first lists the ancestor summaries found at that
        /// level; a summary's SubItems are the indexes of every filtered task beneath it. After
        /// those come the filtered tasks at that level, each pointing at its own index. Indexes are
        /// positions in filteredTasks, and so in the labels and data arrays.
        /// </summary>
        private static ChartHierarchyLevel[] GetTaskChartDataHierarchy(
            MPPFile projectFile,
            ChartVisualElement chartDef,
            Task[] allTasks,
            Task[] filteredTasks)
        {
            var outlineLevel = chartDef.OutlineLevel == -1 ? int.MaxValue : chartDef.OutlineLevel;
            var isGroupped = !string.IsNullOrEmpty(chartDef.GroupBy);

            // This must be the same text GetTaskItems used as the view name, since it keys the
            // ParentItem map.
            var tempViewKey = projectFile.Lang.ValueForKey(TaskDummyViewKey);
            var hierarchyLevels = new List<ChartHierarchyLevel>();
            // Keyed by ancestor UniqueID; holds the indexes in filteredTasks of every task beneath
            // that ancestor.
            var additionalSummariesSubItems = new Dictionary<int, List<int>>();
            // Keyed by outline level; holds the UniqueIDs of ancestors met at that level, and the
            // set drops repeats from siblings that share a parent.
            var complementarySummaries = new Dictionary<int, HashSet<int>>();
            for (var i = 0; i < filteredTasks.Length; ++i) {
                var task = filteredTasks[i];
                Task parentTask;
                // Grouped charts follow the parent recorded in ParentItem under the view name
                // rather than the plain outline parent.
                if (isGroupped)
                {
                    parentTask = task.ParentItem[tempViewKey] as Task;
                }
                else
                {
                    parentTask = task.ParentTask;
                }

                // Walks up to the root and stops at null or at UniqueID 0, so that row is never
                // recorded. Example: a task at index 4 under summary 10 (level 2), which sits
                // under summary 3 (level 1), adds 4 to both lists and records 10 at level 2 and 3
                // at level 1.
                while (parentTask != null && parentTask.UniqueID != 0){
                    if (!additionalSummariesSubItems.ContainsKey(parentTask.UniqueID))
                    {
                        additionalSummariesSubItems[parentTask.UniqueID] = new List<int>();
                    }
                    // A task under several ancestors is listed in the SubItems of each, so one
                    // index can repeat across levels.
                    additionalSummariesSubItems[parentTask.UniqueID].Add(i);

                    var level = parentTask.OutlineLevel;
                    if (!complementarySummaries.ContainsKey(level))
                    {
                        complementarySummaries[level] = new HashSet<int>();
                    }
                    complementarySummaries[level].Add(parentTask.UniqueID);

                    if (isGroupped)
                    {
                        parentTask = parentTask.ParentItem[tempViewKey] as Task;
                    }
                    else
                    {
                        parentTask = parentTask.ParentTask;
                    }
                }
            }

            // Starts at 1 so that an empty task list, with an outline limit of at least 1, still
            // produces one level holding no groups.
            var maxOutlineLevel = 1;
            if (allTasks.Length > 0)
            {
                // Takes the maximum over all tasks, not just the filtered ones, so levels can be
                // produced that hold only ancestor summaries or nothing at all.
                maxOutlineLevel = allTasks.Max(task => task.OutlineLevel);
            }

            // With OutlineLevel -1 only maxOutlineLevel bounds the loop. Outline levels count from
            // 1 while DepthLevel, taken from hierarchyLevels.Count, counts from 0.
            for (var currentOutlineLevel = 1; currentOutlineLevel <= outlineLevel && currentOutlineLevel <= maxOutlineLevel; ++currentOutlineLevel)
            {
                var groups = new List<ChartDataGroup>();
                
                if (complementarySummaries.ContainsKey(currentOutlineLevel))
                {
                    var summaries = complementarySummaries[currentOutlineLevel];
                    // Each UniqueID in complementarySummaries was also added to
                    // additionalSummariesSubItems in the same step of the walk above, so the
                    // dictionary lookup for SubItems always finds an entry.
                    var newGroups = summaries.Select(summaryUniqueId =>
                                                     {
                                                         Task summaryTask;
                                                         // Grouped summaries are searched for in allTasks,
                                                         // plain ones through getTaskByUniqueID. A summary
                                                         // that is not found still gets a group, with an
                                                         // empty name.
                                                         if (isGroupped) {
                                                             summaryTask = allTasks.FirstOrDefault(t => t.UniqueID == summaryUniqueId);
                                                         }
                                                         else
                                                         {
                                                             summaryTask = projectFile.getTaskByUniqueID(summaryUniqueId);
                                                         }
                                                         
                                                         return new ChartDataGroup {
                                                             DepthLevel = hierarchyLevels.Count,
                                                             GroupName = summaryTask != null ? GetTaskChartLabel(projectFile, chartDef, summaryTask) : String.Empty,
                                                             SubItems = additionalSummariesSubItems[summaryUniqueId].ToArray()
                                                         };
                                                     }).ToArray();
                    if (newGroups.Length > 0)
                    {
                        groups.AddRange(newGroups);
                    }
                }

                // Each filtered task at this level becomes a one-item group. Array.IndexOf gives
                // the position of its first occurrence in filteredTasks.
                var levelTasks = filteredTasks.Where(t => t.OutlineLevel == currentOutlineLevel).ToArray();
                var dataGroups = levelTasks.Select(task => new ChartDataGroup {
                    DepthLevel = hierarchyLevels.Count,
                    GroupName = GetTaskChartLabel(projectFile, chartDef, task),
                    SubItems = new [] { Array.IndexOf(filteredTasks, task)}
                }).ToArray();
                if (dataGroups.Length > 0)
                {
                    groups.AddRange(dataGroups);
                }

                // A level is added even when it has no groups, so the result has exactly one entry
                // per loop iteration.
                var level = new ChartHierarchyLevel {
                    DepthLevel = hierarchyLevels.Count,
                    Groups = groups.ToArray()
                };
                hierarchyLevels.Add(level);
            }

            var result = hierarchyLevels.ToArray();
            return result;
        }


        /// <summary>
        /// Returns a task's label according to Fields.Category, and an empty string for a null
        /// task. Categories other than Id, UniqueId and ResourceNames fall back to the name.
        /// </summary>
        private static string GetTaskChartLabel(MPPFile projectFile, ChartVisualElement chartDef, Task task)
        {
            if (task == null)
            {
                return "";
            }
            var outlineLevel = chartDef.OutlineLevel == -1 ? int.MaxValue : chartDef.OutlineLevel;

            // In a level-1 chart, group rows always use their name, even when the category asks
            // for an ID or resource names.
            if (task.IsGroup && outlineLevel == 1)
            {
                return task.Name;
            }

            switch (chartDef.Fields.Category) {
                case FieldCategory.Id: return "" + task.ID;
                case FieldCategory.UniqueId: return "" + task.UniqueID;
                case FieldCategory.ResourceNames: return task.ResourceNames.ToString();
                case FieldCategory.Name:
                default:
                   return task.Name;
            }
        }
        
        private static string[] GetTaskChartLabels(MPPFile projectFile, ChartVisualElement chartDef, IEnumerable<Task> tasks)
        {
            // Labels come out in the same order as the tasks, which the data sets rely on.
            var labels = tasks.Select(task => GetTaskChartLabel(projectFile, chartDef, task)).ToArray();

            return labels;
        }

        /// <summary>
        /// Sets up a throwaway task-sheet ViewData with the chart's grouping, filter and sort,
        /// fills it from the file, and returns its sorted and filtered task list as an array. The
        /// using block disposes the view on return; only the Task objects are handed back.
        /// </summary>
        private static Task[] GetTaskItems(MPPFile projectFile, ChartVisualElement chartDef)
        {
            using (var view = new ViewData()) {
                view.mFile = projectFile;
                // The view name must match the name later passed to Fill and used as the
                // ParentItem key when building the hierarchy.
                view.Name = projectFile.Lang.ValueForKey(TaskDummyViewKey);
                if (!String.IsNullOrEmpty(chartDef.GroupBy))
                {
                    view.GroupName = chartDef.GroupBy;
                    // The file's group of that name, else its global template's (SetRel looks in the file only).
                    view.Group = projectFile.Global?.Groups.Cast<Group>().FirstOrDefault(g => g.Type == ClassType.Task && g.Name == chartDef.GroupBy);
                }
                // Highlight is off, so the filter removes rows rather than only marking them.
                view.Highlight = false;
                view.ItemsType = ClassType.Task;
                view.ScreenType = ScreenTypes.TaskSheet;

                view.SetRel(projectFile);
                if (!String.IsNullOrEmpty(chartDef.Filter))
                {
                    // File filters are listed before the global template's, so a file filter wins
                    // over a global one with the same name. Only task filters can match.
                    var filter =
                        projectFile.Filters.Cast<Filter>().Concat(projectFile.Global?.Filters.Cast<Filter>() ?? Enumerable.Empty<Filter>())
                                   .FirstOrDefault(f => f.Type == ClassType.Task && f.Name == chartDef.Filter);
                    // An unknown filter name leaves view.Filter as it was after SetRel.
                    if (filter != null)
                    {
                        view.FilterName = chartDef.Filter;
                        view.Filter = filter;
                    }
                }
                if (view.Filter != null)
                {
                    // Prompted values and ShowSummaryRows are set on the object returned by Clone,
                    // and that object then replaces view.Filter.
                    var tmpFilter = view.Filter.Clone() as Filter;
                    if (tmpFilter.RequestValues)
                    {
                        // Each stored value names a filter row and a value slot by index; indexes
                        // past the end of either list are skipped rather than raising an error.
                        foreach (var filterValue in chartDef.FilterValues)
                        {
                            if (filterValue.FilterRowIndex >= tmpFilter.Rows.Count) continue;
                            var row = tmpFilter.Rows[filterValue.FilterRowIndex] as Filter.Row;
                            if (filterValue.ValueIndex >= row.Values.Count) continue;
                            var val = row.Values[filterValue.ValueIndex] as ValdeTra.Mpp.FilterValue;
                            val.Value = filterValue.Value;
                        }
                    }
                    // Summary rows pass the filter only when the chart shows the hierarchy.
                    tmpFilter.ShowSummaryRows = chartDef.ShowHierarchy;
                    view.Filter = tmpFilter;
                }

                // The project summary task is forced on while the view fills, and the saved
                // setting is written back straight after Fill.
                var showProjectSummaryTask = projectFile.ProjectHeader.ShowProjectSummaryTask;
                projectFile.ProjectHeader.ShowProjectSummaryTask = true;
                // Sorting keeps the outline structure only for hierarchical charts.
                view.Sort.KeepOutlineStructure = chartDef.ShowHierarchy;
                // Sort criteria must be applied before Fill, which builds the rows.
                ApplyTempViewSort(view, chartDef.SortBy);
                // Outline levels go back to the file's first, so an earlier grouping does not carry over.
                foreach (Task task in projectFile.AllTasks)
                    task.OutlineLevel = task.OutlineLevelOriginal;
                view.Fill(projectFile, projectFile.Lang.ValueForKey(TaskDummyViewKey));
                projectFile.ProjectHeader.ShowProjectSummaryTask = showProjectSummaryTask;
                
                view.PrepareSubviews();
                // Read after PrepareSubviews. The tasks come out in the view's sorted, filtered
                // order, and that order sets the order of labels and data.
                var tasks = view.m_allTasksViewsSortFilter.Cast<Task>().ToArray();
                return tasks;
            }
        }

        #endregion

        #region Task timephased data

        /// <summary>
        /// For time charts, labels are timescale buckets and each data set is one field for one
        /// task, sampled per bucket. No hierarchy is built on this path.
        /// </summary>
        private static ChartData ExtractTaskTimeChartData(MPPFile projectFile, ChartVisualElement chartDef)
        {
            // With no timescale this throws; ExtractTaskChartData catches it and returns an empty
            // ChartData.
            if (chartDef.Timescale == null)
            {
                throw new ArgumentNullException("Timescale");
            }
            var chartData = new ChartData();

            // Time points are computed before the tasks are loaded; both are independent of each
            // other.
            var timePoints = GetTaskTimeChartTimePoints(projectFile, chartDef);
            var tasks = GetTaskItems(projectFile, chartDef);
            var filteredData = FilterTaskChartData(projectFile, chartDef, tasks);

            chartData.Labels = GetTaskTimeChartLabels(projectFile, chartDef, timePoints);
            chartData.DataSets = GetTaskTimeChartDataSets(projectFile, chartDef, timePoints, filteredData);

            return chartData;
        }


        /// <summary>
        /// Formats each bucket start with the timescale's DateFormat. Start and finish are
        /// recomputed exactly as in GetTaskTimeChartTimePoints and passed to GetTimescaleText with
        /// each point.
        /// </summary>
        private static string[] GetTaskTimeChartLabels(MPPFile projectFile, ChartVisualElement chartDef, DateTime[] timePoints)
        {
            if (chartDef.Timescale == null)
            {
                throw new ArgumentNullException("Timescale");
            }
            var timescale = chartDef.Timescale;
            var units = (UnitsTypes)timescale.Units;
            var weekStartDay = projectFile.ProjectHeader.WeekStartDay;
            // Timescale bounds replace the project dates only when they are set; a null bound
            // falls back to the header's start or finish date.
            var projectStart = timescale.Start ?? projectFile.ProjectHeader.StartDate;
            var projectFinish = timescale.Finish ?? projectFile.ProjectHeader.FinishDate;
            var start = GanttUnit.SetStart(projectStart, units, weekStartDay);
            var finish = GanttUnit.SetFinish(projectFinish, units, weekStartDay);

            var labels =
                timePoints.Select(
                    timePoint =>
                    projectFile.DatePattern.GetTimescaleText(chartDef.Timescale.DateFormat, timePoint, start, finish))
                              .ToArray();

            return labels;
        }

        /// <summary>
        /// Produces one data set per field and task, grouped field by field: with fields A and B
        /// and tasks t1 and t2 the order is A(t1), A(t2), B(t1), B(t2). Each Data array holds one
        /// value per time point.
        /// </summary>
        private static ChartDataSet[] GetTaskTimeChartDataSets(MPPFile projectFile, ChartVisualElement chartDef,
            DateTime[] timePoints, Task[] filteredTasks)
        {
            var outlineLevel = chartDef.OutlineLevel == -1 ? int.MaxValue : chartDef.OutlineLevel;
            var units = (UnitsTypes)chartDef.Timescale.Units;

            var dataSets = new List<ChartDataSet>();
            // The field id is cast to TaskTimephasedFields for both the title and the values, so
            // ids here are timephased field values, not the column ids used by non-time charts.
            foreach (var field in chartDef.Fields.Fields) {
                var fieldName = projectFile.Lang.GetTaskTimephasedFieldTitle((TaskTimephasedFields)field);
                foreach (var task in filteredTasks)
                {
                    var data = timePoints.Select(tp => {
                                                   var timephasedField = (TaskTimephasedFields)field;
                                                   var start = tp;
                                                   // A bucket ends Count units after its start, the
                                                   // same step GetTaskTimeChartTimePoints uses, so
                                                   // consecutive buckets meet without gaps or overlap.
                                                   var finish = GanttUnit.AddUnit(tp, units, chartDef.Timescale.Count);
                                                   var value = task.GetTimephasedFloatValue(timephasedField, start, finish);

                                                   return value;
                                               }
                        ).ToArray();
                    
                    // Only OutlineLevel 0 gives the bare field name. Any other value, including
                    // -1, appends the task name in parentheses, for example "Work (Task A)".
                    var label = outlineLevel == 0 ? fieldName : $"{fieldName} ({task.Name})";

                    var dataSet = new ChartDataSet {
                        Label = label,
                        Data = data,
                        DataType = GetTaskTimephasedDataTypeByField(field)
                    };
                    dataSets.Add(dataSet);
                }
            }

            var result = dataSets.ToArray();
            return result;
        }

        #endregion

        #region Task info
        
        /// <summary>
        /// Maps a task column id to its display type: Duration, Cost, Number or Percent. Ids not
        /// listed return NotSet. These are the same ids used as keys into TASK_COLUMNS_KEYS and
        /// passed to GetValueFromField.
        /// </summary>
        private static ChartDataSet.ChartDataTypes GetTaskDataTypeByField(int field)
        {
            switch (field)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                case 163:
                case 164:
                case 165:
                case 166:
                case 485:
                case 496:
                case 507:
                case 518:
                case 529:
                case 547:
                case 558:
                case 569:
                case 580:
                case 591:
                case 1171:
                case 1176:
                case 1183:
                case 1190:
                case 1197:
                case 1204:
                case 1211:
                case 1218:
                case 1225:
                case 1232:
                case 1239:
                case 1246:
                    return ChartDataSet.ChartDataTypes.Duration;
                case 20:
                case 21:
                case 22:
                case 28:
                case 29:
                case 30:
                case 31:
                case 45:
                case 46:
                case 103:
                case 104:
                case 105:
                case 275:
                case 276:
                case 277:
                case 278:
                case 279:
                case 280:
                case 281:
                case 438:
                case 439:
                case 1301:
                    return ChartDataSet.ChartDataTypes.Cost;
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 83:
                case 106:
                case 107:
                case 108:
                case 120:
                case 168:
                case 169:
                case 170:
                case 258:
                case 259:
                case 260:
                case 261:
                case 262:
                case 263:
                case 264:
                case 441:
                case 484:
                case 495:
                case 506:
                case 517:
                case 528:
                case 541:
                case 546:
                case 557:
                case 568:
                case 579:
                case 590:
                case 1172:
                case 1177:
                case 1184:
                case 1191:
                case 1198:
                case 1205:
                case 1212:
                case 1219:
                case 1226:
                case 1233:
                case 1240:
                case 1247:
                    return ChartDataSet.ChartDataTypes.Number;
                case 32:
                case 33:
                case 539:
                case 540:
                case 1119:
                    return ChartDataSet.ChartDataTypes.Percent;
                default:
                    return ChartDataSet.ChartDataTypes.NotSet;
            }
        }


        /// <summary>
        /// Same mapping for timephased task fields, keyed by the TaskTimephasedFields value passed
        /// to GetTimephasedFloatValue. It has only Duration and Number cases besides NotSet.
        /// </summary>
        private static ChartDataSet.ChartDataTypes GetTaskTimephasedDataTypeByField(int field)
        {
            switch (field)
            {
                case 0:
                case 5:
                case 6:
                case 7:
                case 12:
                case 27:
                case 29:
                case 31:
                case 33:
                case 35:
                case 37:
                case 39:
                case 41:
                case 43:
                case 45:
                case 53:
                case 54:
                case 56:
                case 58:
                case 60:
                case 62:
                case 64:
                case 66:
                case 68:
                case 70:
                case 72:
                case 74:
                case 76:
                case 79:
                case 80:
                    return ChartDataSet.ChartDataTypes.Duration;
                case 1:
                case 3:
                case 9:
                case 10:
                case 11:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                case 28:
                case 30:
                case 32:
                case 34:
                case 36:
                case 38:
                case 40:
                case 42:
                case 44:
                case 46:
                case 47:
                case 55:
                case 57:
                case 59:
                case 61:
                case 63:
                case 65:
                case 67:
                case 69:
                case 71:
                case 73:
                case 75:
                case 77:
                    return ChartDataSet.ChartDataTypes.Number;
                default:
                    return ChartDataSet.ChartDataTypes.NotSet;
            }
        }
        
        /// <summary>
        /// Steps from the aligned start to the aligned finish by Count units and includes the
        /// finish when a step lands on it exactly. Example: with Days, Count 1, and bounds aligned
        /// to Monday and Wednesday midnight, it yields Monday, Tuesday and Wednesday.
        /// </summary>
        private static DateTime[] GetTaskTimeChartTimePoints(MPPFile projectFile, ChartVisualElement chartDef)
        {
            if (chartDef.Timescale == null)
            {
                throw new ArgumentNullException("Timescale");
            }
            var result = new List<DateTime>();

            var timescale = chartDef.Timescale;
            var units = (UnitsTypes)timescale.Units;
            var weekStartDay = projectFile.ProjectHeader.WeekStartDay;
            var projectStart = timescale.Start ?? projectFile.ProjectHeader.StartDate;
            var projectFinish = timescale.Finish ?? projectFile.ProjectHeader.FinishDate;
            var start = GanttUnit.SetStart(projectStart, units, weekStartDay);
            var finish = GanttUnit.SetFinish(projectFinish, units, weekStartDay);
            for (var value = start; value <= finish; value = GanttUnit.AddUnit(value, units, timescale.Count))
            {
                result.Add(value);
            }
            return result.ToArray();
        }
        #endregion

        #region Resource data

        /// <summary>
        /// Resource charts have no time or hierarchy path: one label per resource from the view and
        /// one data set per field. There is no extra outline filtering and no try/catch, so
        /// exceptions reach the caller.
        /// </summary>
        private static ChartData ExtractResourceChartData(MPPFile projectFile, ChartVisualElement chartDef)
        {

            var chartData = new ChartData();

            var resources = GetResourceItems(projectFile, chartDef);

            chartData.Labels = GetResourceChartLabels(projectFile, chartDef, resources);
            chartData.DataSets = GetResourceChartDataSets(projectFile, chartDef, resources);

            return chartData;
        }

        private static string[] GetResourceChartLabels(MPPFile projectFile, ChartVisualElement chartDef, IEnumerable<Resource> resources)
        {
            // EmailAddress and Initials are concatenated with an empty string, so a null value
            // becomes an empty label.
            var labels = resources.Select(resource => {
                                              switch (chartDef.Fields.Category)
                                              {
                                                  case FieldCategory.Id: return "" + resource.ID;
                                                  case FieldCategory.UniqueId: return "" + resource.UniqueID;
                                                  case FieldCategory.EmailAddress: return "" + resource.EmailAddress;
                                                  case FieldCategory.Initials: return "" + resource.Initials;
                                                  case FieldCategory.Name:
                                                  default:
                                                      return resource.Name;
                                              }
                                          }).ToArray();
            return labels;
        }

        /// <summary>
        /// Mirrors GetTaskItems for resources. It differs in four ways: no Group object is looked
        /// up, there is no summary-row or outline handling, the project header is left alone, and
        /// the resource list is seeded before Fill.
        /// </summary>
        private static Resource[] GetResourceItems(MPPFile projectFile, ChartVisualElement chartDef)
        {
            using (var view = new ViewData())
            {
                view.mFile = projectFile;
                view.Name = projectFile.Lang.ValueForKey(ResourceDummyViewKey);
                if (!String.IsNullOrEmpty(chartDef.GroupBy))
                {
                    view.GroupName = chartDef.GroupBy;
                }
                view.Highlight = false;
                view.ItemsType = ClassType.Resource;
                view.ScreenType = ScreenTypes.ResourceSheet;
                view.SetRel(projectFile);
                if (!String.IsNullOrEmpty(chartDef.Filter))
                {
                    var filter =
                        projectFile.Filters.Cast<Filter>().Concat(projectFile.Global?.Filters.Cast<Filter>() ?? Enumerable.Empty<Filter>())
                                   .FirstOrDefault(f => f.Type == ClassType.Resource && f.Name == chartDef.Filter);
                    if (filter != null)
                    {
                        view.FilterName = chartDef.Filter;
                        view.Filter = filter;
                    }
                }
                if (view.Filter != null)
                {
                    var tmpFilter = view.Filter.Clone() as Filter;
                    if (tmpFilter.RequestValues)
                    {
                        foreach (var filterValue in chartDef.FilterValues)
                        {
                            if (filterValue.FilterRowIndex >= tmpFilter.Rows.Count) continue;
                            var row = tmpFilter.Rows[filterValue.FilterRowIndex] as Filter.Row;
                            if (filterValue.ValueIndex >= row.Values.Count) continue;
                            var val = row.Values[filterValue.ValueIndex] as ValdeTra.Mpp.FilterValue;
                            val.Value = filterValue.Value;
                        }
                    }
                    view.Filter = tmpFilter;
                }
                ApplyTempViewSort(view, chartDef.SortBy);
                // The view's resource list is set to a shallow ArrayList copy of
                // GetAllResources(false) before Fill. The same property is read back after
                // PrepareSubviews as the result.
                var resources = view.GetAllResources(false);
                view.AllResources = (ArrayList)resources.Clone();
                view.Fill(projectFile, projectFile.Lang.ValueForKey(ResourceDummyViewKey));
                
                view.PrepareSubviews();
                var items = view.AllResources.Cast<Resource>().ToArray();
                return items;
            }
        }

        private static ChartDataSet[] GetResourceChartDataSets(MPPFile projectFile, ChartVisualElement chartDef, Resource[] resources)
        {
            // Same shape as the task data sets, but the legend text comes from
            // RESOURCE_COLUMNS_KEYS and the type from GetResourceDataTypeByField.
            var dataSets = chartDef.Fields.Fields.Select(fieldId =>
                                                         new ChartDataSet {
                                                             Label = projectFile.Lang.ValueForKey(ColumnTitles.RESOURCE_COLUMNS_KEYS[fieldId]),
                                                             Data = resources.Select(resource => (float)GetValueFromField(fieldId, resource)).ToArray(),
                                                             DataType = GetResourceDataTypeByField(fieldId)
                                                         }).ToArray();

            return dataSets;
        }

        /// <summary>
        /// Maps a resource column id to its display type; ids not listed return NotSet.
        /// </summary>
        private static ChartDataSet.ChartDataTypes GetResourceDataTypeByField(int field)
        {
            switch (field)
            {
                case 13:
                case 14:
                case 15:
                case 16:
                case 22:
                case 23:
                case 38:
                case 39:
                case 40:
                case 342:
                case 352:
                case 362:
                case 372:
                case 382:
                case 392:
                case 402:
                case 412:
                case 422:
                case 432:
                case 753:
                case 756:
                case 760:
                case 764:
                case 768:
                case 772:
                case 776:
                case 780:
                case 784:
                case 788:
                case 792:
                case 796:
                    return ChartDataSet.ChartDataTypes.Duration;
                case 11:
                case 12:
                case 17:
                case 21:
                case 24:
                case 47:
                case 48:
                case 49:
                case 51:
                case 52:
                case 53:
                case 54:
                case 123:
                case 124:
                case 125:
                case 166:
                case 167:
                case 168:
                case 169:
                case 170:
                case 171:
                case 172:
                case 268:
                case 301:
                case 343:
                case 353:
                case 363:
                case 373:
                case 383:
                case 393:
                case 403:
                case 413:
                case 423:
                case 433:
                case 754:
                case 757:
                case 761:
                case 765:
                case 769:
                case 773:
                case 777:
                case 781:
                case 785:
                case 789:
                case 793:
                case 797:
                    return ChartDataSet.ChartDataTypes.Number;
                case 117:
                case 118:
                case 119:
                case 183:
                case 184:
                case 185:
                case 186:
                case 187:
                case 188:
                case 189:
                case 263:
                    return ChartDataSet.ChartDataTypes.Cost;
                default:
                    return ChartDataSet.ChartDataTypes.NotSet;
            }
        }

        #endregion

        #region Goal data

        /// <summary>
        /// Builds a two-bar status chart: goals with Status true, then false. The labels and data
        /// set name are fixed English strings, not looked up through Lang, and goals ignore the
        /// chart's grouping, filter and sort.
        /// </summary>
        private static ChartData ExtractGoalChartData(MPPFile projectFile, ChartVisualElement chartDef)
        {
            var chartData = new ChartData();
            
            var goals = GetGoalItems(projectFile, chartDef);

            // Label order matches the Data order: completed first, then not completed.
            chartData.Labels = new [] { "Completed", "Not Completed"};
            chartData.DataSets = new ChartDataSet[] { 
                new ChartDataSet {
                    Label = "Status",
                    DataType = ChartDataSet.ChartDataTypes.NotSet,
                    Data = new float[] {
                        goals.Count(g => g.Status),
                        goals.Count(g => !g.Status)
                    }
                }
            };
            
            return chartData;
        }

        /// <summary>
        /// Returns every goal in the file's list; the chart definition is not used.
        /// </summary>
        private static ProjectGoalModel[] GetGoalItems(MPPFile projectFile, ChartVisualElement chartDef)
        {
            var goals = projectFile.ProjectGoalsList.ProjectGoalsList.ToArray();

            return goals;
        }

        #endregion

        #region Common

        /// <summary>
        /// Copies at most the first three criteria into the view's three sort slots. A null or
        /// empty array leaves the view's sort as it is, and criteria beyond the third are ignored.
        /// Any direction other than Ascending sorts descending.
        /// </summary>
        private static void ApplyTempViewSort(ViewData view, SortCriterion[] sort)
        {
            if (sort == null)
            {
                return;
            }
            if (sort.Length > 0) {
                var criterion = sort[0];
                view.Sort_Criteria_1 = criterion.FieldId;
                view.Sort_Criteria_1_Ascending = criterion.Direction == SortDirections.Ascending;
            }
            if (sort.Length > 1) {
                var criterion = sort[1];
                view.Sort_Criteria_2 = criterion.FieldId;
                view.Sort_Criteria_2_Ascending = criterion.Direction == SortDirections.Ascending;
            }
            if (sort.Length > 2) {
                var criterion = sort[2];
                view.Sort_Criteria_3 = criterion.FieldId;
                view.Sort_Criteria_3_Ascending = criterion.Direction == SortDirections.Ascending;
            }
        }
        
        /// <summary>
        /// Reads a field value through MPPFields for a task or resource. A NullReferenceException
        /// raised inside the lookup, or an item of any other type, yields null.
        /// </summary>
        private static object GetPropertyValue(int field, object item)
        {
            try
            {
                if (item is Task)
                {
                    return MPPFields.GetTaskPropertyValue(field, (Task)item);
                }
                if (item is Resource)
                {
                    return MPPFields.GetResourcePropertyValue(field, (Resource)item);
                }
            }
            catch (NullReferenceException)
            {
            }
            return null;
        }

        /// <summary>
        /// Returns the declared .NET type of a field. Other item types, or a lookup that throws
        /// NullReferenceException, give typeof(object), which matches none of GetValueFromField's
        /// branches, so the value becomes 0.
        /// </summary>
        private static Type GetFieldType(int field, object item)
        {
            try
            {
                if (item is Task)
                {
                    return ((Task)item).GetTaskFieldType(field);
                }
                if (item is Resource)
                {
                    return ((Resource)item).GetResourceFieldType(field);
                }
            }
            catch (NullReferenceException)
            {
            }
            return typeof(object);
        }

        /// <summary>
        /// Converts a stored duration into the file's duration display unit. MppValue counts tenths
        /// of a minute: 10 per minute, 600 per hour. Working units use the file's hours per day and
        /// week and days per month, falling back to 8 hours, 40 hours and 20 days when a setting is
        /// 0 or less. Elapsed units use calendar lengths: 24-hour days, 7-day weeks and 30-day
        /// months.
        /// </summary>
        private static double GetDurationValue(MPPDuration duration)
        {
            var defaultHoursInDay = duration.ParentFile.DefaultSettings.DefaultHoursInDay;
            var defaultHoursInWeek = duration.ParentFile.DefaultSettings.DefaultHoursInWeek;
            var defaultDaysPerMonth = duration.ParentFile.DefaultSettings.DefaultDaysPerMonth;

            // Minutes
            const double minute = 10;
            // Hours, 1 hour = 60 minutes
            const double hour = 10*60;
            // Working day, from project settings (8 hours by default)
            var hoursInDay = defaultHoursInDay > 0 ? defaultHoursInDay * hour : 8*hour;
            // Working week, from project settings (40 hours by default)
            var hoursInWeek = defaultHoursInWeek > 0 ? defaultHoursInWeek * hour : 40 * hour;
            // Working month, from project settings (20 days by default)
            var daysInMonth = defaultDaysPerMonth > 0 ? defaultDaysPerMonth * hoursInDay : 20 * hoursInDay;

            // Elapsed minutes
            const double m = 10;
            // Elapsed hours
            const double h = 10 * 60;
            // Elapsed days
            const double d = 24 * h;
            // Elapsed weeks
            const double w = 7 * d;
            // Elapsed months
            const double mo = 30 * d;
            
            // Example: 24000 in Weeks with a 40-hour week is 24000 / (40 × 600) = 1 week; the same
            // value in Elapsed_Days is 24000 / 14400 ≈ 1.67. Units not listed fall back to the
            // Duration property.
            switch (duration.ParentFile.Options.Schedule.DurationTypeUnits)
            {
                case TimeUnitsEnum.Minutes:
                    return duration.MppValue / minute;
                case TimeUnitsEnum.Elapsed_Minutes:
                    return duration.MppValue / m;
                case TimeUnitsEnum.Hours:
                    return duration.MppValue / hour;
                case TimeUnitsEnum.Elapsed_Hours:
                    return duration.MppValue / h;
                case TimeUnitsEnum.Days:
                    // Example: 4800 in Days with 8-hour days is 4800 / (8 × 600) = 1 day.
                    return duration.MppValue / hoursInDay;
                case TimeUnitsEnum.Elapsed_Days:
                    return duration.MppValue / d;
                case TimeUnitsEnum.Weeks:
                    return duration.MppValue / hoursInWeek;
                case TimeUnitsEnum.Elapsed_Weeks:
                    return duration.MppValue / w;
                case TimeUnitsEnum.Months:
                    return duration.MppValue / daysInMonth;
                case TimeUnitsEnum.Elapsed_Months:
                    return duration.MppValue / mo;
                default:
                    return (double)duration.Duration;
            }
        }

        /// <summary>
        /// Like GetDurationValue, but work's raw value counts thousandths of a minute: 1000 per
        /// minute, 60000 per hour. Elapsed units here share the working-time divisors. Example:
        /// 480000 in Hours is 8; in Days with 8-hour days it is 480000 / 480000 = 1.
        /// </summary>
        private static double GetWorkValue(MPPWork work)
        {
            const double MppTimeInMinutes = 1000;
            const double MppTimeInHour = 60000;

            var defaultHoursInDay = work.ParentFile.DefaultSettings.DefaultHoursInDay;
            var defaultHoursInWeek = work.ParentFile.DefaultSettings.DefaultHoursInWeek;
            var defaultDaysPerMonth = work.ParentFile.DefaultSettings.DefaultDaysPerMonth;

            var hoursInDay = defaultHoursInDay > 0 ? defaultHoursInDay * MppTimeInHour : 8*MppTimeInHour;
            var hoursInWeek = defaultHoursInWeek > 0 ? defaultHoursInWeek * MppTimeInHour : 40*MppTimeInHour;
            var daysInMonth = defaultDaysPerMonth > 0 ? defaultDaysPerMonth * hoursInDay : 20 * hoursInDay;

            var units = work.ParentFile.Options.Schedule.WorkTypeUnits;
            switch (units)
            {
                case TimeUnitsEnum.Minutes:
                case TimeUnitsEnum.Elapsed_Minutes:
                    return work.MppValueRaw / MppTimeInMinutes;
                case TimeUnitsEnum.Hours:
                case TimeUnitsEnum.Elapsed_Hours:
                    return work.MppValueRaw / MppTimeInHour;
                case TimeUnitsEnum.Days:
                case TimeUnitsEnum.Elapsed_Days:
                    return work.MppValueRaw / hoursInDay;
                case TimeUnitsEnum.Weeks:
                case TimeUnitsEnum.Elapsed_Weeks:
                    return work.MppValueRaw / hoursInWeek;
                case TimeUnitsEnum.Months:
                case TimeUnitsEnum.Elapsed_Months:
                    return work.MppValueRaw / daysInMonth;
                default:
                    return (double)work.Work;
            }
        }

        /// <summary>
        /// Turns one field of a task or resource into a double by matching its declared type.
        /// Durations and work come out in the file's display unit, duration variance in total days,
        /// cost, number and percent as their numeric value, and int as is. Every other type gives
        /// 0. If a matched field's value is null, the member access or unboxing throws; task charts
        /// catch that in ExtractTaskChartData.
        /// </summary>
        private static double GetValueFromField(int field, object item)
        {
            var fieldType = GetFieldType(field, item);
            if (fieldType == typeof(MPPDuration))
            {
                var duration = (MPPDuration)GetPropertyValue(field, item);
                return GetDurationValue(duration);
            }
            if (fieldType == typeof(MPPDurationVariance))
            {
                var durationVariance = (MPPDurationVariance)GetPropertyValue(field, item);
                // Variance goes through its TimeSpan, so it is always expressed in days, unlike
                // plain durations.
                return durationVariance.Span().TotalDays;
            }
            if (fieldType == typeof(MPPCost))
            {
                return (double)((MPPCost)GetPropertyValue(field, item)).Cost;
            }
            if (fieldType == typeof(MPPWork))
            {
                var work = (MPPWork)GetPropertyValue(field, item);
                return GetWorkValue(work);
            }
            if (fieldType == typeof(MPPNumber))
            {
                return (double)((MPPNumber)GetPropertyValue(field, item)).Number;
            }
            if (fieldType == typeof(MPPPercent))
            {
                return (double)((MPPPercent)GetPropertyValue(field, item)).Percent;
            }
            if (fieldType == typeof(int))
            {
                // Unboxes directly, so the boxed value must be exactly an int.
                return (int)GetPropertyValue(field, item);
            }
            return 0.0;
        }

        #endregion
    }
}
