/*
 * Spreads a summary task's percent complete over its child tasks. When the percent is 0 or 100, or
 * every child has zero duration, each child gets the same percent. Otherwise the children's start,
 * finish and split times are cut into consecutive intervals, and work equal to that percent of the
 * summed child durations is handed out interval by interval in time order. Each child's percent is
 * then its share divided by its own duration, and zero-duration children finishing before the last
 * interval reached are set to 100.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.Mpp;

namespace ValdeTra.src.schedule.percentSummaryTask
{
    internal static class PercentCalculatorForSummaryTasks
    {
        /// <summary>
        /// Set at the start of each SetPercent call and read by the helpers when they build
        /// MPPPercent values, so calls must not overlap.
        /// </summary>
        private static MPPFile _parentFile;

        public static void SetPercent(MPPFile parentFile, MPPPercent percent, List<Mpp.Task> allChildren)
        {
            _parentFile = parentFile;

            // Zero or full completion, or no child duration to divide, leaves nothing to split.
            if ((percent.Percent == 0 || percent.Percent == 100) || AreAllChildrenWithDurationZero(allChildren))
                SetSamePercentForAllTasks(allChildren, percent);
            else
                SplitPercentForTasks(allChildren, percent);
        }

        private static bool AreAllChildrenWithDurationZero(List<Mpp.Task> children)
        {
            // An empty child list counts as all zero.
            foreach (var child in children.Where(child => child.Duration.Duration != 0))
            {
                return false;
            }

            return true;
        }

        private static void SplitPercentForTasks(List<Mpp.Task> allChildren, MPPPercent percent)
        {
            var orderedTicks = GetDurationIntersectionsPoints(allChildren).OrderBy(ticks => ticks);
            var allTasksForIntervals = GetAllTasksForIntervals(orderedTicks.ToList(), allChildren);

            double entireDuration = GetEntireDuration(allChildren);
            // Work to hand out, in MppValue units: durations 4800 and 2400 at 50 percent give
            // 3600.
            double remainingDuration = (double)percent.Percent * entireDuration / 100;
            long lastTick;

            // lastTick comes back as the finish of the last interval processed, or 0 if none was.
            var actualDurationForTasksUid =
                GetActualDurationForTasksUID(remainingDuration, allTasksForIntervals, allChildren, out lastTick);
            SetPercentForTasks(actualDurationForTasksUid, allChildren);

            // If the tasks include tasks with duration 0 - all duration was evenly split between all tasks, so they must be set to 100 percent.
            SetPercentForTasksWithDuration0(allChildren, lastTick, percent);
        }

        private static void SetSamePercentForAllTasks(List<Mpp.Task> allChildren, MPPPercent percent)
        {
            foreach (var task in allChildren)
                task.SetPercent(new MPPPercent(_parentFile, percent.Percent));
        }

        /// <summary>
        /// Only zero-duration tasks finishing before that tick are raised to 100; others keep the
        /// percent SetPercentForTasks gave them.
        /// </summary>
        private static void SetPercentForTasksWithDuration0(List<Mpp.Task> tasks, long lastTick, MPPPercent percent)
        {
            foreach (var task in tasks)
                if (task.Duration.MppValue == 0 && task.Finish.Ticks < lastTick)
                    task.SetPercent(new MPPPercent(_parentFile, 100));
        }

        private static HashSet<long> GetDurationIntersectionsPoints(List<Mpp.Task> tasks)
        {
            // A set, so a time shared by several tasks yields one boundary.
            var dates = new HashSet<long>();

            foreach (var task in tasks)
            {
                dates.Add(task.Start.Ticks);
                dates.Add(task.Finish.Ticks);
                foreach (DateTime split in task.Splits)
                {
                    dates.Add(split.Ticks);
                }
            }

            return dates;
        }

        private static double GetEntireDuration(List<Mpp.Task> tasks)
        {
            double entireDuration = 0;
            foreach (var task in tasks)
                entireDuration += task.Duration.MppValue;

            return entireDuration;
        }

        private static Dictionary<int, double> GetActualDurationForTasksUID(double remainingDuration,
            Dictionary<StartFinishTicks, List<Mpp.Task>> allTasksForIntervals, List<Mpp.Task> tasks, out long lastTick)
        {
            lastTick = 0;
            Dictionary<int, double> actualDurationForTasksUID = new Dictionary<int, double>();

            // initialize dictionary with all tasks uniqueIDs with duration 0
            foreach (var task in tasks)
            {
                actualDurationForTasksUID[task.UniqueID] = 0;
            }

            // Intervals are inserted earliest first and consumed in the dictionary's enumeration
            // order, stopping once nothing is left to hand out.
            foreach (var tasksForIntervalGroup in allTasksForIntervals)
            {
                if (remainingDuration == 0) break;

                var tasksForInterval = tasksForIntervalGroup.Value;
                int tasksCount = tasksForInterval.Count;
                bool reachedEnd = false;

                foreach (var task in tasksForInterval)
                {
                    // Each remaining task in the interval is offered an equal share of what is
                    // left. A task whose working time is below that share gets all of its working
                    // time, and the surplus passes to later tasks. Otherwise it gets the share
                    // capped at its working time, and reachedEnd sends later tasks down the same
                    // path. Example: with 900 left and working times 300 and 1200, the first task
                    // gets 300 (share 450), the second gets 600, and nothing remains.
                    double potentialDuration = remainingDuration / tasksCount;
                    // The calendar's working time between the interval ends, multiplied by 600
                    // before it is compared with the shares.
                    double calculatedDuration = task.GetCalendar(false, false).GetIntervalDuration(new DateTime(tasksForIntervalGroup.Key.Start), new DateTime(tasksForIntervalGroup.Key.Finish)) * 10 * 60;

                    if (reachedEnd == false && calculatedDuration < potentialDuration)
                    {
                        actualDurationForTasksUID[task.UniqueID] += calculatedDuration;
                        remainingDuration -= calculatedDuration;
                    }
                    else
                    {
                        if (potentialDuration > calculatedDuration) potentialDuration = calculatedDuration;
                        actualDurationForTasksUID[task.UniqueID] += potentialDuration;
                        remainingDuration -= potentialDuration;
                        reachedEnd = true;
                    }

                    // Shrinks the divisor, so the next share splits what remains among the tasks
                    // not yet served.
                    tasksCount--;
                }

                lastTick = tasksForIntervalGroup.Key.Finish;
            }

            return actualDurationForTasksUID;
        }

        private static void SetPercentForTasks(Dictionary<int, double> actualDurationForTasksUid, List<Mpp.Task> allChildren)
        {
            foreach (var actualDurationForTaskUid in actualDurationForTasksUid)
            {
                // The percent is the task's handed-out work over its own duration, so 600 of 1200
                // gives 50.
                foreach (var child in allChildren)
                {
                    if (child.UniqueID == actualDurationForTaskUid.Key)
                    {
                        // Dividing by a zero MppValue yields NaN or infinity here; the 100 cap
                        // handles infinity and NaN is treated as 0.
                        var tempPercent = actualDurationForTaskUid.Value / child.Duration.MppValue * 100;
                        if (double.IsNaN(tempPercent)) tempPercent = 0;
                        if (tempPercent > 100) tempPercent = 100;
                        child.SetPercent(new MPPPercent(_parentFile, tempPercent));
                        break;
                    }
                }
            }
        }

        private static Dictionary<StartFinishTicks, List<Mpp.Task>> GetAllTasksForIntervals(List<long> orderedTicks,
            List<Mpp.Task> allChildren)
        {
            // Turns sorted boundaries into adjacent intervals: ticks 10, 20, 30 give (10,20) and
            // (20,30). A value of 0 marks an end as not yet set.
            long from = 0;
            long to = 0;

            Dictionary<StartFinishTicks, List<Mpp.Task>> allTasksForIntervals = new Dictionary<StartFinishTicks, List<Mpp.Task>>();
            foreach (var tick in orderedTicks)
            {
                if (from == 0)
                {
                    from = tick;
                    continue;
                }

                // if 'to' already has previous value altready - update 'from' to
                if (to != 0)
                    from = to;
                to = tick;

                StartFinishTicks startFinishTicks = new StartFinishTicks(from, to);

                var allTasksForInterval = GetAllTasksForIntervals(startFinishTicks, allChildren);
                // Intervals that no task covers are left out.
                if (allTasksForInterval.Count > 0)
                    allTasksForIntervals[startFinishTicks] = allTasksForInterval;
            }

            return allTasksForIntervals;
        }

        private static List<Mpp.Task> GetAllTasksForIntervals(StartFinishTicks startFinishTicks,
            List<Mpp.Task> tasks)
        {
            var allTasks = tasks.Select(task => task)
                                .Where(task => IsTaskInInterval(task, startFinishTicks))
                                .ToList();

            return allTasks;
        }

        private static bool IsTaskInInterval(Mpp.Task task, StartFinishTicks startFinishTicks)
        {
            // The interval must lie inside the task's start and finish.
            if (startFinishTicks.Start < task.Start.Ticks || startFinishTicks.Finish > task.Finish.Ticks)
                return false;

            // Splits are read as from/to pairs, with i advanced twice per pass, and an interval
            // inside a pair is a gap where the task does no work. With an odd count, reading past
            // the unpaired last entry throws, and the empty catch ignores it.
            for (int i = 0; i < task.Splits.Count; i++)
            {
                try
                {
                    var splitFrom = (DateTime) task.Splits[i];
                    var splitTo = (DateTime) task.Splits[i + 1];

                    if (startFinishTicks.Start >= splitFrom.Ticks && startFinishTicks.Finish <= splitTo.Ticks)
                        return false;
                }
                catch
                {
                }

                i++;
            }

            return true;
        }
    }

    /// <summary>
    /// Interval key compared by value, so equal bounds map to one dictionary entry; Start and
    /// Finish must not change while it is used as a key.
    /// </summary>
    class StartFinishTicks
    {
        public StartFinishTicks(long start, long finish)
        {
            Start = start;
            Finish = finish;
        }

        public long Start { get; set; }
        public long Finish { get; set; }

        protected bool Equals(StartFinishTicks other)
        {
            return Start == other.Start && Finish == other.Finish;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((StartFinishTicks) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return (Start.GetHashCode() * 397) ^ Finish.GetHashCode();
            }
        }
    }
}
