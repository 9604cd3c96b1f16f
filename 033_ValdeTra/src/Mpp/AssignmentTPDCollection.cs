/*
 * Holds the time-phased periods of one resource assignment, dates them, and sums their working
 * time over a date range. CalculateTPDFinishDates walks the periods in list order. A period with
 * no start yet is placed from the assignment start if it is past data, or from the resume date
 * otherwise; TPD.CalculateFinishDate then sets its finish. A following period of the same kind
 * whose LastDuration equals this Duration is made to start at this finish. Periods never dated
 * keep MinValue dates, so the overlap test in GetDurationForInterval skips them for any range
 * starting after MinValue.
 */
namespace ValdeTra.Mpp
{
    public class AssignmentTPDCollection : TPDCollection
    {
        /// <summary>
        /// Supplies the start date, resume date, work contour and task used below; it is set only
        /// by the constructor.
        /// </summary>
        internal ResourceAssignment ParentAssignment;

        public AssignmentTPDCollection(ResourceAssignment _assign) : base()
        {
            ParentAssignment = _assign;
        }

        /// <summary>
        /// Uses an index loop because each step may write the Start of element i+1; that element
        /// then no longer has MinValue, so its own CalculateStartDate call is skipped. Example:
        /// A.Duration 960 and B.LastDuration 960 give B.Start = A.Finish.
        /// </summary>
        public void CalculateTPDFinishDates()
        {
            TPD curtpd;
            int i = 0;

            while (i < this.Count)
            {
                curtpd = this[i];

                // Zero-work periods get no dates here and never chain their successor.
                if (curtpd.Work == 0)
                {
                    // TPD elements with 0 work are kept
                }
                else if (curtpd.IsDataPast)
                {
                    // CalculateStartDate offsets the anchor by LastDuration on this period's
                    // calendar.
                    if (curtpd.Start == System.DateTime.MinValue)
                    {
                        curtpd.CalculateStartDate(ParentAssignment.Start.Date);
                    }

                    // A second call on the same period does nothing, because TPD guards it with
                    // IsFinishCalculated.
                    curtpd.CalculateFinishDate();

                    // The last element has no successor to chain.
                    if (i < (this.Count - 1))
                    {
                        // Chaining only links past to past; a remaining period after a past one
                        // keeps its own start.
                        if (this[i + 1].IsDataPast)
                            if (this[i + 1].LastDuration == curtpd.Duration)
                            {
                                this[i + 1].Start = curtpd.Finish;
                            }
                    }
                }
                else
                {
                    if (curtpd.Start == System.DateTime.MinValue)
                    {
                        // Remaining work is anchored at the resume date instead of the assignment
                        // start.
                        curtpd.CalculateStartDate(ParentAssignment.resumeDate);
                    }
                    curtpd.CalculateFinishDate();

                    if (i < (this.Count - 1))
                    {
                        // Mirrors the past-data branch: only a remaining successor is chained.
                        if (!this[i + 1].IsDataPast)
                            if (this[i + 1].LastDuration == curtpd.Duration)
                            {
                                this[i + 1].Start = curtpd.Finish;
                            }
                    }
                }
                i++;
            }
        }

        /// <summary>
        /// Returns the summed work time of all periods overlapping [_start, _finish), weighted by
        /// peak for contoured assignments, minus split time when asked.
        /// </summary>
        public MPXDuration GetDurationForInterval(System.DateTime _start, System.DateTime _finish, bool substractSplits = false)
        {
            double res = 0;
            double temp_res = 0;
            bool isOverall = false;
            foreach (TPD elem in this)
            {
                // Touching boundaries do not overlap: a period finishing exactly at _start, or
                // starting exactly at _finish, is skipped.
                if ((elem.Finish.Ticks <= _start.Ticks) || (!(elem.Start.Ticks < _finish.Ticks)))
                {
                    continue;
                }

                temp_res = elem.Calendar.GetIntersectionForWork(_start, _finish, elem.Start, elem.Finish).Duration;
                double weight = 1;
                // Only a contoured assignment with a finite Peak scales by Peak; otherwise the
                // weight stays 1. Example: 8 hours of intersection at Peak 0.5 adds 4.
                if (ParentAssignment.WorkContour != null && ParentAssignment.WorkContour.WorkContour == MPPWorkContourEnum.CONTOURED && !double.IsInfinity(elem.Peak))
                {
                    weight = elem.Peak;
                    temp_res *= elem.Peak;
                }

                res += temp_res;

                // subtracting splits
                if (substractSplits && elem.ParentAssignment != null && elem.ParentAssignment.Task != null)
                {
                    var task = elem.ParentAssignment.Task;
                    // if splitted: subtracting duration(in working days) of splits
                    foreach (var split in task.m_splits)
                    {
                        // Split offsets are measured from the task start on this period's
                        // calendar. The part of each split inside both the range and this period is
                        // weighted as the period's work was.
                        var splitFrom = elem.Calendar.getDate((System.DateTime)elem.ParentAssignment.Task.Start, split.fromStart);
                        var splitTo = elem.Calendar.getDate((System.DateTime)elem.ParentAssignment.Task.Start, split.toFinish);
                        // Clamps the range to this period, so a split is subtracted only for the
                        // part lying in both.
                        var rangeFrom = _start > elem.Start ? _start : elem.Start;
                        var rangeTo = _finish < elem.Finish ? _finish : elem.Finish;

                        // Uses the same weight as the period's own time, so contoured work stays
                        // consistent.
                        res -= (elem.Calendar.GetIntersectionForWork(rangeFrom, rangeTo, splitFrom, splitTo).Duration) * weight;
                    }
                }

                // The flag is set if any overlapping period is overallocated; skipped periods do
                // not count.
                if (elem.Overallocated) isOverall = true;
            }
            var ret = new MPXDuration(res, 1);
            ret.Overallocated = isOverall;
            return ret;
        }

        /// <summary>
        /// Measures from the task's actual start to its stop date on the assignment's calendar,
        /// scaled by AssignmentPeakUnits, ignoring the individual periods.
        /// </summary>
        public MPXDuration GetActualDurationForInterval(System.DateTime _start, System.DateTime _finish, bool substractSplits = false)
        {
            if (ParentAssignment.Task.ActualStart == null)
            {
                // A task that has not started contributes zero.
                return new MPXDuration(0, 1);
            }
            var stopDate = ParentAssignment.Task.Stop.Date;
            var duration = ParentAssignment.Calendar.GetIntersectionForWork(_start, _finish, ParentAssignment.Task.ActualStart.Date, stopDate).Duration * (double)ParentAssignment.AssignmentPeakUnits;

            // subtracting splits
            if (substractSplits && ParentAssignment.Task != null)
            {
                var task = ParentAssignment.Task;
                // if splitted: subtracting duration(in working days) of splits
                foreach (var split in task.m_splits)
                {
                    var splitFrom = ParentAssignment.Calendar.getDate((System.DateTime)ParentAssignment.Task.Start, split.fromStart);
                    var splitTo = ParentAssignment.Calendar.getDate((System.DateTime)ParentAssignment.Task.Start, split.toFinish);

                    // Splits starting after the stop date are ignored.
                    if (splitFrom > stopDate) continue;
                    // A split running past the stop is cut at the stop: a split from day 8 to 12
                    // with a stop at day 10 counts days 8 to 10.
                    if (splitTo > stopDate) splitTo = stopDate;

                    duration -= ParentAssignment.Calendar.GetIntersectionForWork(_start, _finish, splitFrom, splitTo).Duration * (double)ParentAssignment.AssignmentPeakUnits;
                }

            }
            var res = new MPXDuration(duration, 1);
            return res;

        }
    }

}
