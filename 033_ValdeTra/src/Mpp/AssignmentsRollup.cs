using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// The rows a resource takes in the team planner. Scheduled assignments are stacked so that
    /// no two overlapping ones share a row; each one's row is kept in its Row. At a rollup level
    /// above 0 the assignments of the subtasks of one task at that outline level travel together
    /// on one row. Unscheduled assignments take a row each in the unscheduled column.
    /// </summary>
    public class AssignmentsRollup
    {
        public Resource Resource;
        public int Level;

        public List<ResourceAssignment> Scheduled = new List<ResourceAssignment>();
        public ArrayList Unscheduled = new ArrayList();

        public DateTime EarliestStart = DateTime.MaxValue;
        public DateTime LatestFinish = DateTime.MinValue;

        public int RowsScheduled;
        public int RowsUnscheduled;

        /// <summary>
        /// The height of the resource in rows, at least one.
        /// </summary>
        public int Rows
        {
            get { return Math.Max(1, Math.Max(RowsScheduled, RowsUnscheduled)); }
        }

        /// <summary>
        /// With empty set the lists are left for the caller to fill; otherwise they are built from
        /// the resource's assignments and the rows worked out.
        /// </summary>
        public AssignmentsRollup(Resource resource, int level, bool empty)
        {
            Resource = resource;
            Level = level;
            if (empty || resource == null || resource.ResourceAssignments == null)
                return;

            foreach (ResourceAssignment ra in resource.ResourceAssignments)
            {
                if (ra == null || ra.Task == null || ra.Task.IsNull)
                    continue;
                if (ra.IsUnscheduled)
                {
                    Unscheduled.Add(ra);
                    continue;
                }
                Scheduled.Add(ra);
                if (ra.Start.Date < EarliestStart)
                    EarliestStart = ra.Start.Date;
                if (ra.Finish.Date > LatestFinish)
                    LatestFinish = ra.Finish.Date;
            }
            ConcatScheduled();
            RowsUnscheduled = Unscheduled.Count;
            CalculateRows();
        }

        /// <summary>
        /// Puts the scheduled assignments in the order of their start, then of their finish.
        /// </summary>
        public void ConcatScheduled()
        {
            Scheduled = Scheduled.OrderBy(ra => ra.Start.Date).ThenBy(ra => ra.Finish.Date).ToList();
        }

        /// <summary>
        /// Gives every scheduled assignment (or group of assignments rolled up together) the
        /// lowest row that is free over its dates.
        /// </summary>
        public void CalculateRows()
        {
            List<DateTime> rowEnds = new List<DateTime>();
            foreach (IGrouping<object, ResourceAssignment> group in Scheduled.GroupBy(ra => RollupKey(ra)))
            {
                DateTime start = group.Min(ra => ra.Start.Date);
                DateTime finish = group.Max(ra => ra.Finish.Date);
                int row = rowEnds.FindIndex(end => end <= start);
                if (row < 0)
                {
                    row = rowEnds.Count;
                    rowEnds.Add(finish);
                }
                else
                {
                    rowEnds[row] = finish;
                }
                foreach (ResourceAssignment ra in group)
                    ra.Row = row;
            }
            RowsScheduled = rowEnds.Count;
        }

        private object RollupKey(ResourceAssignment ra)
        {
            Task task = ra.Task;
            if (Level <= 0 || task == null)
                return ra;
            while (task.OutlineLevel > Level && task.ParentTask != null && !task.ParentTask.IsNull)
                task = task.ParentTask;
            return task.OutlineLevel > Level ? (object)ra : task;
        }
    }
}
