/*
 * Builds the usage chart for a task-usage or resource-usage screen, with one row per item in
 * leftGridItems and one column per bottom-tier timescale unit across the project. Cell values come
 * from a column cache that computes every entry for one time interval at once and keeps it by
 * interval start. GenerateViewModelPackage collects non-zero durations per row, then lays out the
 * column axis, then formats each duration into its column. It then sizes the shared
 * TimescaleViewModel to the chart width and embeds the timescale package.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ValdeTra;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using Velvario.CommonAppLogic.Useful;
using ValdeTra.Support;

namespace Velvario.CommonAppLogic
{
    public class UsageChartViewModel : IViewModel
    {
        /// <summary>
        /// Read only at the end of GenerateViewModelPackage, where its width is set before its
        /// package is generated; nothing in this class creates it.
        /// </summary>
        public TimescaleViewModel timescaleViewModel;

        /// <summary>
        /// Replaced on each GenerateViewModelPackage call, so columns never carry over from an
        /// earlier file or view.
        /// </summary>
        private TUCachedColumns cacheTU;

        /// <summary>
        /// Chart rows in display order, holding Task, Resource or ResourceAssignment objects; each
        /// index becomes the row index of the output cells.
        /// </summary>
        public List<Object> leftGridItems;

        #region ColumnsCaches

        /// <summary>
        /// Computes on demand and memoizes one Hashtable per time interval, mapping each task,
        /// assignment and parent task to its MPXDuration for that interval.
        /// </summary>
        public class TUCachedColumns
        {
            public MPPFile file;
            public ViewData view;
            /// <summary>
            /// Keyed by interval start only, so a later request with the same start but a different
            /// finish gets the column built for the first finish.
            /// </summary>
            public SortedList ColumnsCache = new SortedList();

            public TUCachedColumns(MPPFile mFile)
            {
                this.view = mFile.ActiveViewData;
                this.file = mFile;
            }

            public Hashtable GetColumn(DateTime start, DateTime finish)
            {
                Hashtable column = (Hashtable)ColumnsCache[start];
                if (column == null)
                {
                    column = CreateColumn(start, finish);
                    ColumnsCache[start] = column;
                }
                return column;
            }

            public virtual Hashtable CreateColumn(DateTime start, DateTime finish)
            {
                Hashtable result = new Hashtable();

                foreach (Task task in file.AllTasks)
                {
                    result.Add(task, new MPXDuration(0, 1));

                    if (!task.Unassigned)
                    {
                        foreach (ResourceAssignment asgmt in task.ResourceAssignments)
                        {
                            if (asgmt != null && asgmt.Task == task && asgmt.Resource != null)
                            {
                                // The interval value comes from the assignment's time-phased data
                                // and is then scaled by the assignment's units, so at 50 percent a
                                // duration of 8 becomes 4.
                                MPXDuration tpd = asgmt.TPDList.GetDurationForInterval(start, finish, false);
                                if (asgmt.Resource.Type.ResourceType == MPPResourceTypeEnum.MATERIAL)
                                {
                                    // A non-empty ResourceMaterialLabel makes
                                    // GenerateViewModelPackage format the cell as a number rather
                                    // than as work.
                                    tpd.ResourceMaterialLabel = " ";
                                }

                                tpd.Duration *= ((double)asgmt.Units.Percent) / 100;
                                // add to column list
                                result.Add(asgmt, tpd);

                                // propagate to containing task
                                if (asgmt.Resource != null && asgmt.Resource.IsWork())
                                {
                                    // Work values roll up from the task itself through each parent
                                    // in the active view's hierarchy until ParentItem gives null,
                                    // so 4 on a task under one summary adds 4 to both; each
                                    // entry's Type ends as that of the last value added.
                                    Task item = task;
                                    while (item != null)
                                    {
                                        if (!result.Contains(item))
                                        {
                                            result.Add(item, new MPXDuration(0, 1));
                                        }
                                        MPXDuration tpdTask = (MPXDuration)result[item];
                                        tpdTask.Duration = tpdTask.Duration + tpd.Duration;
                                        tpdTask.Type = tpd.Type;
                                        item = (Task)item.ParentItem[view.Name];
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Unassigned tasks use their own time-phased data; the task already has an
                        // entry from above, so its value is added onto that entry.
                        MPXDuration tpd = task.TPDList.GetDurationForInterval(start, finish, false);
                        if (!result.Contains(task))
                        {
                            result.Add(task, tpd);
                        }
                        else
                        {
                            MPXDuration tpdTask = (MPXDuration)result[task];
                            tpdTask.Duration = tpdTask.Duration + tpd.Duration;
                            tpdTask.Type = tpd.Type;
                        }

                        //propagate to containing task
                        Task item = (Task)task.ParentItem[view.Name];
                        while (item != null)
                        {
                            if (!result.Contains(item))
                            {
                                result.Add(item, new MPXDuration(0, 1));
                            }
                            MPXDuration tpdTask = (MPXDuration)result[item];
                            tpdTask.Duration = tpdTask.Duration + tpd.Duration;
                            tpdTask.Type = tpd.Type;
                            item = (Task)item.ParentItem[view.Name];
                        }
                    }

                }
                return result;
            }

            /// <summary>
            /// Returns null when the object has no entry in the column, for example a Resource
            /// looked up in the task cache.
            /// </summary>
            public MPXDuration GetDuration(Object TaskOrAssignment, DateTime start, DateTime finish)
            {
                return (MPXDuration)GetColumn(start, finish)[TaskOrAssignment];
            }
        }

        /// <summary>
        /// Column builder for resource-usage screens: entries are keyed by resource, assignment,
        /// unassigned task and the string key Unassigned.
        /// </summary>
        public class RUCachedColumns : TUCachedColumns
        {
            public RUCachedColumns(MPPFile mFile) : base(mFile)
            {
            }

            public override Hashtable CreateColumn(DateTime start, DateTime finish)
            {
                Hashtable result = new Hashtable();

                foreach (Resource res in file.AllResources)
                {
                    if (!res.IsNull)
                    {
                        MPXDuration total = new MPXDuration(0, 1);
                        // A resource is overallocated when any of its assignments is overallocated
                        // in the interval, otherwise when its own time-phased data reports
                        // overallocation there.
                        total.Overallocated = false;

                        if (res.Type.ResourceType == MPPResourceTypeEnum.MATERIAL)
                        {
                            total.ResourceMaterialLabel = " ";
                        }

                        foreach (ResourceAssignment asgmt in res.ResourceAssignments)
                        {
                            MPXDuration tpd = asgmt.TPDList.GetDurationForInterval(start, finish, false);
                            if (asgmt.Resource.Type.ResourceType == MPPResourceTypeEnum.MATERIAL)
                            {
                                tpd.ResourceMaterialLabel = " ";
                            }

                            // Same units scaling as the task cache; the resource total sums the
                            // scaled values, so 4 and 2 give 6.
                            tpd.Duration *= ((double)asgmt.Units.Percent) / 100;

                            result.Add(asgmt, tpd);

                            total.Duration += tpd.Duration;
                            total.Type = tpd.Type;
                            if (tpd.Overallocated)
                            {
                                total.Overallocated = true;
                            }
                        }

                        if (!total.Overallocated)
                        {
                            total.Overallocated = res.TPDList.GetIntervalOverallocation(start, finish);
                        }

                        if (!result.Contains(res))
                        {
                            result.Add(res, total);
                        }

                    }

                }
                // Pseudo-row total under the string key Unassigned, summing the interval values of
                // every unassigned task, each of which also gets its own entry.
                MPXDuration unCalculatedCell = new MPXDuration(0, 0);
                result.Add("Unassigned", unCalculatedCell);
                foreach (Task item in file.AllTasks)
                {
                    if (item.Unassigned)
                    {
                        MPXDuration tpdTask = item.TPDList.GetDurationForInterval(start, finish, false);
                        result.Add(item, tpdTask);
                        unCalculatedCell.Duration += tpdTask.Duration;
                        unCalculatedCell.Type = tpdTask.Type;
                    }
                }
                return result;
            }
        }
        #endregion ColumnsCaches

        /**
         * generates view model for usage chart part of usage screen
         * @param mppFile the file
         * */
        public IViewModelPackage GenerateViewModelPackage(MPPFile mppFile)
        {

            if (leftGridItems == null)
            {
                throw new ArgumentException("set the  leftGridItems propery first");
            }

            // Only task-usage screens get the task cache; any other screen type gets the resource
            // cache.
            if (mppFile.ActiveViewData.ScreenType == ScreenTypes.TASK_USAGE)
            {
                this.cacheTU = new TUCachedColumns(mppFile);
            }
            else
            {
                this.cacheTU = new RUCachedColumns(mppFile);
            }

            UsageChartViewModelPackage viewModel = new UsageChartViewModelPackage();

            // Per row, the non-zero durations found, keyed by cell start date; filled in the first
            // pass and formatted into cells in the last.
            List<Dictionary<DateTime, MPXDuration>> calcualtedDurations = new List<Dictionary<DateTime, MPXDuration>>();

            Timescale ts = mppFile.ActiveViewData.Timescale;
            MPXCalendar ProjectCalendar = mppFile.GetProjectCalendar();
            DateTime cellStart;
            DateTime startTime = new DateTime();
            DateTime finishTime = new DateTime();

            int row, chartColumn;
            Dictionary<DateTime, int> cols;

            // Creates one empty entry per row in both lists so indexes stay aligned with
            // leftGridItems, even for rows skipped later.
            for (int i = 0; i < leftGridItems.Count; i++)
            {
                if (leftGridItems[i] is ResourceAssignment)
                {
                    viewModel.asignmentsRows.Add(i);
                }
                calcualtedDurations.Add(new Dictionary<DateTime, MPXDuration>());
                viewModel.usageChartCells.Add(new Dictionary<int, UsageChartViewModelPackage.UsageChartViewCellModelPackage>());
            }
            row = 0;
            foreach (var item in leftGridItems)
            {
                MPXDuration cell;

                if (item is ResourceAssignment)
                {
                    ResourceAssignment assignment = item as ResourceAssignment;
                    if (assignment.ResourceName == "") //the bottom row with unassigned tasks
                    {
                        row++;
                        continue;
                    }

                    // The start is aligned to the timescale with InitDate while the finish is used
                    // as is; the cell loop below compares only date parts.
                    startTime = Utils.InitDate((DateTime)assignment.Start, ts);
                    finishTime = (DateTime)assignment.Finish;

                }
                else if (item is Task)
                {
                    Task task = item as Task;
                    if (task.IsNull)
                    {
                        row++;
                        continue;
                    }

                    startTime = Utils.InitDate((DateTime)task.Start, ts);

                    finishTime = (DateTime)task.Finish;
                }
                else if (item is Resource)
                {
                    Resource resource = item as Resource;
                    // A resource row spans from the earliest start to the latest finish of its
                    // assignments that have a task; starting at MaxValue and MinValue lets the
                    // first such assignment set both.
                    startTime = DateTime.MaxValue;
                    finishTime = DateTime.MinValue;
                    int number = 0;

                    foreach (ResourceAssignment ra in resource.ResourceAssignments)
                    {
                        if (ra.Task != null)
                        {
                            number++;
                            if ((DateTime)ra.Start < startTime)
                                startTime = (DateTime)ra.Start;
                            if ((DateTime)ra.Finish > finishTime)
                                finishTime = (DateTime)ra.Finish;
                        }

                    }
                    if (number == 0)
                    {
                        row++;
                        continue;
                    }
                    startTime = Utils.InitDate(startTime, ts);
                    finishTime = Utils.InitDate(finishTime, ts);
                }

                cellStart = startTime;
                cell = null;

                while (cellStart.Date.CompareTo(finishTime.Date) <= 0)
                {  // past dates are also calculated if task starts & slips
                    // Each cell covers BottomTier.Count units of BottomTier.Units, and that
                    // interval is also the cache lookup.
                    DateTime cellFinish = Utils.AddUnit(cellStart, ts.BottomTier.Units, ts.BottomTier.Count);
                    ProjectCalendar.isWorkingRange(cellStart.AddMilliseconds(1), cellFinish.AddMilliseconds(-1));
                    cell = null;

                    // The row object itself is the lookup key, so a row shows values only when the
                    // active cache has an entry for that object.
                    cell = cacheTU.GetDuration(item, cellStart, cellFinish);

                    if (cell != null)
                    {
                        if (cell.Duration != 0)
                        {
                            // The key is normalised with InitDate so it can be matched against the
                            // column starts built below.
                            calcualtedDurations[row][Utils.InitDate(cellStart, ts)] = cell;
                        }
                    }
                    cellStart = Utils.AddUnit(cellStart, ts.BottomTier.Units, ts.BottomTier.Count);

                }
                row++;
            }

            // Builds the column axis over the whole project, from the timescale-aligned earliest
            // start to the project finish date.
            startTime = Utils.InitDate(mppFile.EarliestStart, mppFile.ActiveViewData.Timescale);
            finishTime = mppFile.ProjectTask.Finish.Date;

            // set when earliest start refence to the same date from the mouth and year start count not iqual to 1           
            startTime = Utils.CorrectStartDate(startTime, mppFile.ActiveViewData.Timescale);

            cellStart = startTime;
            chartColumn = 0;
            cols = new Dictionary<DateTime, int>();

            // Same width formula TimescaleViewModel uses on usage screens, so chart columns line
            // up with the bottom timescale cells; a Size of 100 gives 50.
            viewModel.step = (50 * mppFile.ActiveViewData.Timescale.Size) / 100;
            while (cellStart.Date.CompareTo(finishTime.Date) <= 0)
            {  // past dates are also calculated if task starts & slips
                DateTime cellFinish = Utils.AddUnit(cellStart, ts.BottomTier.Units, ts.BottomTier.Count);

                // set non working
                if (!ProjectCalendar.isWorkingRange(cellStart.AddMilliseconds(1), cellFinish.AddMilliseconds(-1)))
                {
                    // The calendar is asked about the interval one millisecond inside each end of
                    // the cell, so boundary instants are excluded; cells with no working time are
                    // recorded by index.
                    viewModel.nonWorkingColumns.Add(chartColumn);
                }

                cols[cellStart] = chartColumn;

                chartColumn++;
                cellStart = Utils.AddUnit(cellStart, ts.BottomTier.Units, ts.BottomTier.Count);
            }
            viewModel.columnCount = chartColumn;
            row = 0;
            // Formats each stored duration and places it at its row and column.
            foreach (var rowItem in calcualtedDurations)
            {

                viewModel.usageChartCells[row] = new Dictionary<int, UsageChartViewModelPackage.UsageChartViewCellModelPackage>();
                foreach (var data in rowItem)
                {

                    if (data.Value != null && !Double.IsNaN(data.Value.Duration))
                    {
                        string stringDuration;

                        //Converts given work/cost to appropriate format
                        if (data.Value.ResourceMaterialLabel != String.Empty)
                        {
                            // Cells with a non-empty ResourceMaterialLabel, such as material
                            // cells, are shown as numbers in the file's currency format; others
                            // become MPPWork in short form in the file's language.
                            stringDuration = MPPUtility.FormatNumber((Decimal)(data.Value.Duration), mppFile.CurrencyFormat);
                        }
                        else
                        {
                            MPPWork mWork = new MPPWork(mppFile, data.Value.Duration * 60000d, null);
                            stringDuration = mWork.ToStringShort(mppFile.Lang);
                        }
                        // Durations whose date is not one of the column starts are dropped rather
                        // than placed.
                        if (cols.ContainsKey(data.Key))
                        {
                            viewModel.usageChartCells[row][cols[data.Key]] = new UsageChartViewModelPackage.UsageChartViewCellModelPackage
                            {
                                text = stringDuration,
                                overallocated = data.Value.Overallocated
                            };
                        }

                    }

                }
                row++;

            }
            // Width must be set first, since generating the timescale package throws while width
            // is -1; 30 columns of step 50 give 1500.
            timescaleViewModel.width = (int)(viewModel.columnCount * viewModel.step);
            viewModel.timescalePackage = timescaleViewModel.GenerateViewModelPackage(mppFile) as TimescaleViewModelPackage;
            return viewModel;
        }
    }

    /// <summary>
    /// Chart output: sparse cells per row, plus column count, column width and sets of special rows
    /// and columns.
    /// </summary>
    public class UsageChartViewModelPackage : IViewModelPackage
    {
        public TimescaleViewModelPackage timescalePackage;
        public int columnCount;
        public float step;

        /// <summary>
        /// Indexed by row as in leftGridItems, then by column index; columns with no value have no
        /// key.
        /// </summary>
        public List<Dictionary<int, UsageChartViewCellModelPackage>> usageChartCells = new List<Dictionary<int, UsageChartViewCellModelPackage>>();

        public class UsageChartViewCellModelPackage
        {
            public string text;
            public bool overallocated;
        }

        /// <summary>
        /// Column indexes whose interval has no working time in the project calendar.
        /// </summary>
        public HashSet<int> nonWorkingColumns = new HashSet<int>();
        /// <summary>
        /// Indexes of rows holding a ResourceAssignment.
        /// </summary>
        public HashSet<int> asignmentsRows = new HashSet<int>();
    }
}
