namespace ValdeTra.Mpp
{
    /// <summary>
    /// The time-phased periods of a task, gathered from its assignments.
    /// </summary>
    public class TaskTPDCollection : TPDCollection
    {
        internal Task ParentTask;

        public TaskTPDCollection(Task _task) : base()
        {
            ParentTask = _task;
        }

        /// <summary>
        /// Work of the periods inside the range, in the periods' calendars; substractSplits leaves
        /// out the task's splits. The result is overallocated if any overlapping period is.
        /// </summary>
        public MPXDuration GetDurationForInterval(System.DateTime _start, System.DateTime _finish, bool substractSplits = false)
        {
            double res = 0;
            bool isOverall = false;
            foreach (TPD elem in this)
            {
                if ((elem.Finish.Ticks <= _start.Ticks) || (!(elem.Start.Ticks < _finish.Ticks)))
                {
                    continue;
                }

                double temp_res = elem.Calendar.GetIntersectionForWork(_start, _finish, elem.Start, elem.Finish).Duration;
                ResourceAssignment assignment = elem.ParentAssignment;
                if (assignment != null && assignment.WorkContour != null && assignment.WorkContour.WorkContour == MPPWorkContourEnum.CONTOURED && !double.IsInfinity(elem.Peak))
                {
                    temp_res *= elem.Peak;
                }
                res += temp_res;

                if (substractSplits && ParentTask != null)
                {
                    foreach (var split in ParentTask.m_splits)
                    {
                        var splitFrom = elem.Calendar.getDate((System.DateTime)ParentTask.Start, split.fromStart);
                        var splitTo = elem.Calendar.getDate((System.DateTime)ParentTask.Start, split.toFinish);

                        res -= (elem.Calendar.GetIntersectionForWork(_start, _finish, splitFrom, splitTo).Duration) * elem.Peak;
                    }
                }

                if (elem.Overallocated) isOverall = true;
            }
            var ret = new MPXDuration(res, 1);
            ret.Overallocated = isOverall;
            return ret;
        }

        /// <summary>
        /// Empties the list and drops every period's link to its owner, so nothing is kept alive
        /// through the collection.
        /// </summary>
        public void ClearAll()
        {
            Clear();
            ParentTask = null;
        }
    }
}
