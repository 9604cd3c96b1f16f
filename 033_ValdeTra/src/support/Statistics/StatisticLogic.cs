/*
 * Builds a statistics record that describes a loaded project file: which features it uses, how big
 * it is, and its default settings and view layout. GetMppFileStatistics reads project-level values
 * from the task with ID 0, compares collection sizes with fixed default counts, makes one pass
 * over all tasks and one over all resources to set flags and counters, and copies settings across.
 * The static fields openFrom and time are copied into the result as they stand, so the caller sets
 * them before the call. The static MPPFile.ErrorOnOpen flag is read and then reset to false, so
 * each call consumes it.
 */
using System;
using System.Collections.Generic;

using ValdeTra.Mpp;
using MPP_Statistic_PCL;

namespace ValdeTra.support.Statistics
{
    public class StatisticLogic
    {

        /// <summary>
        /// Number of items a file carries without user changes. Any collection larger than its
        /// constant counts as customised: for example, 73 filters is more than 72, which sets
        /// CustomFiltersUsed.
        /// </summary>
        public const int COUNT_DEFAULT_BASE_CALENDARS = 3;
        public const int COUNT_DEFAULT_FILTERS = 72;
        public const int COUNT_DEFAULT_TABLES = 27;
        public const int COUNT_DEFAULT_VIEWS = 25;
        public const int COUNT_DEFAULT_SUBPROJECTS = 0;

        /// <summary>
        /// Static values shared by every call and never cleared here; if the caller does not
        /// overwrite them, a result repeats the values from an earlier open.
        /// </summary>
        public static string openFrom;
        public static double time;



        public MPPFileStatisticsModel GetMppFileStatistics(MPPFile mFile)
        {
            MPPFileStatisticsModel statistic = new MPPFileStatisticsModel();


            int maximumOutlineLevel = 0;
            // The task with ID 0 supplies the project-wide baseline test, creation date, duration,
            // cost and work read further down.
            Task task = mFile.getTaskByID(0);


            // HPP files get the bare label "HPP " with a trailing space; other files get "MSP "
            // followed by their format version.
            if (mFile.IsFromHPP)
            {
                statistic.CreatedWith = "HPP ";
            }
            else
            {
                statistic.CreatedWith = "MSP " + mFile.FormatVersion;
            }

            // The flags are tested in order and the first true one wins; if none is set, the
            // version is recorded as "unknown".
            if (mFile.IsFrom2010)
            {
                statistic.SavedWithVersion = "2010";
            }
            else if (mFile.IsFrom2013)
            {
                statistic.SavedWithVersion = "2013";
            }
            else if (mFile.IsFrom2016)
            {
                statistic.SavedWithVersion = "2016";
            }
            else
            {
                statistic.SavedWithVersion = "unknown";
            }

            if (mFile.BaseCalendars.Count > COUNT_DEFAULT_BASE_CALENDARS)
            {
                statistic.CustomCalendarsUsed = true;
            }
            if (mFile.Filters.Count > COUNT_DEFAULT_FILTERS)
            {
                statistic.CustomFiltersUsed = true;
            }
            if (mFile.Tables.Count > COUNT_DEFAULT_TABLES)
            {
                statistic.CustomTablesUsed = true;
            }
            if (mFile.Views.Count > COUNT_DEFAULT_VIEWS)
            {
                statistic.CustomViewsUsed = true;
            }
            if (mFile.SubProjectsInfo.Count > COUNT_DEFAULT_SUBPROJECTS)
            {
                statistic.SubprojectsUsed = true;
            }


            if (mFile.HasResourcePool)
            {
                statistic.ResourcePoolUsed = true;
            }

            // A baseline counts as used if any one of the four baseline values on task 0 is
            // non-zero.
            if (task.BaselineStart.Ticks != 0 || task.BaselineWork.Work != 0 || task.BaselineDuration.Duration != 0 || task.BaselineCost.Cost != 0)
            {
                statistic.BaselinesUsed = true;
            }



            // Resource custom fields are checked only when no task custom field qualifies, because
            // one match is enough to set the flag.
            statistic.CustomFieldsUsed = ThereAreTaskCustomFields(mFile);
            if (statistic.CustomFieldsUsed == false)
            {
                statistic.CustomFieldsUsed = ThereAreCustomResourceFields(mFile);
            }


            string ganttChartLocalizationString = mFile.Lang.ValueForKey("kView_Gantt_Chart");
            // The view stored under the English key is preferred; otherwise the name is looked up
            // through the file's language table.
            ViewData view = mFile.Views.ContainsKey("Gantt Chart") ? mFile.Views["Gantt Chart"] : mFile.Views[ganttChartLocalizationString];


            foreach (Column column in view.Table.Columns)
            {
                // Each column's title is found by its field type and appended with ", ". The final
                // separator is trimmed afterwards, so "Name, Duration, " becomes "Name, Duration".
                statistic.GanttChartColumns = statistic.GanttChartColumns + mFile.Column_Titles.TASK_COLUMNS[column.FieldType] + ", ";
            }
            statistic.GanttChartColumns = statistic.GanttChartColumns.Remove(statistic.GanttChartColumns.Length - 2);

            // One pass over every task tracks the deepest outline level, counts critical tasks and
            // sets the feature flags. A flag, once set, is never cleared.
            foreach (Task t in mFile.AllTasks)
            {

                if (t.OutlineLevel > maximumOutlineLevel)
                {
                    maximumOutlineLevel = t.OutlineLevel;
                }

                if (t.Critical != null && t.Critical.Bool == true)
                {
                    statistic.CriticalPathTasks++;
                }

                if (t.Recurring != null && t.Recurring.Bool == true)
                {
                    statistic.RecurringTasksUsed = true;
                }

                if (t.Milestone != null && t.Milestone.Bool == true)
                {
                    statistic.MilestonesUsed = true;
                }

                if (t.Predecessors != null)
                {
                    // Successors are inspected only when Predecessors is non-null. Either list
                    // being non-empty marks linking as used.
                    if (t.Predecessors.Count != 0 || t.Successors.Count != 0)
                    {
                        statistic.LinkedTasksUsed = true;
                    }
                }

                if (t.hasSplit == true)
                {
                    statistic.SplitTasksUsed = true;
                }

                // Any constraint other than As Soon As Possible counts as a task constraint.
                if (t.ConstraintType != null && t.ConstraintType.Type != ConstraintTypeEnum.AS_SOON_AS_POSSIBLE)
                {
                    statistic.TaskConstraintsUsed = true;
                }

                // Any non-null note text counts, including an empty string.
                if (t.NotesText != null)
                {
                    statistic.TaskNotesUsed = true;
                }
            }

            // These are Windows locale IDs: 1036 French, 1031 German, 1040 Italian, 1049 Russian
            // and 3082 Spanish. Every other ID falls back to "EN".
            switch (mFile.CultureID)
            {
                case 1036:
                    {
                        statistic.DefaultLanguage = "FR";
                        break;
                    }
                case 1031:
                    {
                        statistic.DefaultLanguage = "DE";
                        break;
                    }
                case 1040:
                    {
                        statistic.DefaultLanguage = "IT";
                        break;
                    }
                case 1049:
                    {
                        statistic.DefaultLanguage = "RU";
                        break;
                    }
                case 3082:
                    {
                        statistic.DefaultLanguage = "ES";
                        break;
                    }
                default:
                    {
                        statistic.DefaultLanguage = "EN";
                        break;
                    }
            }



            statistic.DurationOpenMPP = time;
            statistic.OpenFrom = openFrom;
            // Local time of this call, not the time the file was opened.
            statistic.StatisticDate = DateTime.Now;

            statistic.CreationDateForMpp = task.Created.Date;


            // The flag is reset right after it is read, so a later call reports false unless
            // another open sets it again.
            statistic.ErrorOnOpen = MPPFile.ErrorOnOpen;
            MPPFile.ErrorOnOpen = false;

            statistic.Currency = mFile.CurrencySettings.getCurrencyName();

            statistic.DateFormat = mFile.OptionsViewDate.GetDate(mFile.OptionsViewDate.DateTemplate, mFile.OptionsViewDate.Default, mFile);

            // The stored week-start number is cast to System.DayOfWeek, so 0 gives "Sunday" and 1
            // gives "Monday".
            statistic.DayOfWeekStart = ((DayOfWeek)mFile.ProjectHeader.WeekStartDay).ToString();

            statistic.DefaultScheduleMode = mFile.DefaultSettings.DefaultTaskMode.ToString();

            statistic.DefaultTaskType = mFile.DefaultSettings.DefaultTaskType.ToString();
            statistic.DefaultView = mFile.DefaultViewName;

            statistic.DurationType = mFile.Options.Schedule.DurationTypeUnits.ToString();

            statistic.DaysPerMonth = mFile.DefaultSettings.DefaultDaysPerMonth;
            statistic.HoursPerDay = mFile.DefaultSettings.DefaultHoursInDay;
            statistic.HoursPerWeek = mFile.DefaultSettings.DefaultHoursInWeek;


            statistic.OutlineLevels = maximumOutlineLevel;
            statistic.NumberOfResources = mFile.AllResources.Count;
            statistic.NumberOfTasks = mFile.AllTasks.Count;
            statistic.ProjectDuration = task.Duration.Duration;
            statistic.TotalProjectCost = task.Cost.Cost;
            statistic.TotalWorkHours = task.Work.Work;


     
            statistic.ShowBottomTier = view.Timescale.ShowBottomTier;
            statistic.ShowMiddleTier = view.Timescale.ShowMiddleTier;
            statistic.ShowTopTier = view.Timescale.ShowTopTier;


            statistic.GroupByUsed = mFile.UsesGroupByFeature;



            // Outline levels are counted from 1, so a maximum above 1 means at least one task sits
            // under another.
            if (statistic.OutlineLevels > 1)
            {
                statistic.TaskOutlineUsed = true;
            }


            // Each resource sets exactly one type flag: material, cost, or work for any other
            // type. Overallocated resources are also counted.
            foreach (Resource r in mFile.AllResources)
            {
                if (r.Type.ResourceType == MPPResourceTypeEnum.MATERIAL)
                {
                    statistic.MaterialResourceType = true;
                }
                else if (r.Type.ResourceType == MPPResourceTypeEnum.COST)
                {
                    statistic.CostResourceType = true;
                }
                else
                {
                    statistic.WorkResourceType = true;
                }

                if (r.Overallocated.Bool == true)
                {
                    statistic.OverallocatedResources++;
                }
            }



            return statistic;
        }


        /// <summary>
        /// Returns true at the first task custom field that has a name, any indicators, or a
        /// non-default attribute. It returns false for an empty collection. Each value is fetched
        /// again by its key and cast to CustomField.
        /// </summary>
        private bool ThereAreTaskCustomFields(MPPFile mFile)
        {
            foreach (KeyValuePair<object, object> fieldPair in mFile.Task_Custom_Fields)
            {
                CustomField field = (CustomField)mFile.Task_Custom_Fields[fieldPair.Key];
                if (!string.IsNullOrEmpty(field.Name) || field.Indicators != null || field.CustomAttribute != CustomFieldAttributeEnum.DEFAULT)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Applies the same test as ThereAreTaskCustomFields to the resource custom fields,
        /// stopping at the first field that qualifies.
        /// </summary>
        private bool ThereAreCustomResourceFields(MPPFile mFile)
        {


            foreach (KeyValuePair<object, object> pair in mFile.Resource_Custom_Fields)
            {
                CustomField field = (CustomField)mFile.Resource_Custom_Fields[pair.Key];
                if (!string.IsNullOrEmpty(field.Name) || field.Indicators != null || field.CustomAttribute != CustomFieldAttributeEnum.DEFAULT)
                {
                    return true;
                }
            }
            return false;
        }
    }

}
