using System;
using System.Collections.Generic;
using System.Linq;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Calendar and date arithmetic of a task, and the leveling and PDM steps that use it.
    /// </summary>
    public partial class Task : ValdeTra.Support.Collections.ICloneable, IDisposable
    {
        #region Leveling

        /// <summary>
        /// Start and finish the leveling pass works with; they are copied from Start and Finish
        /// when leveling begins and written back to the assignments when it ends.
        /// </summary>
        internal DateTime LevelingStart { get; set; }
        internal DateTime LevelingFinish { get; set; }

        /// <summary>
        /// A task the leveling pass may not move, and a task it has already placed.
        /// </summary>
        internal bool LevelingFixed { get; set; }
        internal bool LevelingProcessed { get; set; }

        internal bool hasLevelingDelay
        {
            get { return m_LevelingDelay != null && m_LevelingDelay.MppValue != 0; }
        }

        #endregion

        #region Splits

        public bool hasSplit
        {
            get { return m_splits != null && m_splits.Count > 0; }
        }

        /// <summary>
        /// Only a started or unstarted auto-scheduled leaf task with some duration can be split.
        /// </summary>
        internal bool canSplit
        {
            get { return !m_isnull && !m_Summary.Bool && !m_Milestone.Bool && m_Duration != null && m_Duration.MppValue > 0 && !PercentComplete.IsCompleted; }
        }

        #endregion

        #region Calendars and dates

        /// <summary>
        /// The calendar the task is scheduled on: the task calendar, else the project calendar. When
        /// the task has no calendar of its own and its work resources set the working time, the
        /// resources' common working time is used, unless forDuration asks for the calendar the
        /// duration is measured on. The result is kept until InvalidateCachedTaskCalendar.
        /// </summary>
        public MPXCalendar GetCalendar(bool forDuration = false, bool refresh = false)
        {
            if (refresh)
            {
                InvalidateCachedTaskCalendar();
            }
            MPXCalendar cached = forDuration ? m_CachedTaskCalendarForDuration : m_CachedTaskCalendar;
            if (cached != null)
            {
                return cached;
            }
            MPXCalendar calendar = m_TaskCalendar ?? ParentFile.GetProjectCalendar();
            if (!forDuration && m_TaskCalendar == null && !(m_IgnoreResourceCalendar?.Bool ?? false) && m_assignments != null)
            {
                List<MPXCalendar> resourceCalendars = new List<MPXCalendar>();
                foreach (ResourceAssignment ra in m_assignments)
                {
                    Resource r = ra.Resource;
                    if (r != null && r.IsWork() && r.ResourceCalendar != null && !resourceCalendars.Contains(r.ResourceCalendar))
                    {
                        resourceCalendars.Add(r.ResourceCalendar);
                    }
                }
                if (resourceCalendars.Count > 0)
                {
                    calendar = new MPXCalendar(resourceCalendars);
                }
            }
            if (forDuration)
            {
                m_CachedTaskCalendarForDuration = calendar;
            }
            else
            {
                m_CachedTaskCalendar = calendar;
            }
            return calendar;
        }

        /// <summary>
        /// Moves a date by a working span on the calendar. addActualStartOffset first moves the date
        /// onto working time, addExceptionOffset counts the task's splits as non-working time, and
        /// asStart places a result that ends a working period at the start of the next one.
        /// </summary>
        internal DateTime getDate(MPXCalendar cal, DateTime date, TimeSpan span, bool addActualStartOffset = false, bool addExceptionOffset = false, bool asStart = false)
        {
            if (cal == null)
            {
                cal = GetCalendar();
            }
            if (addActualStartOffset && span.Ticks >= 0)
            {
                date = cal.getStart(date);
            }
            DateTime result = addExceptionOffset && hasSplit ? cal.getDate(date, span, m_splits) : cal.getDate(date, span);
            return asStart ? cal.getStart(result) : result;
        }

        /// <summary>
        /// Moves a date by a link lag, forward (direction 1) or backward (direction -1). An elapsed
        /// lag counts calendar time, any other lag counts working time.
        /// </summary>
        internal DateTime getDate(MPXCalendar cal, DateTime date, MPPDuration lag, int direction)
        {
            if (lag == null || lag.MppValue == 0)
            {
                return date;
            }
            TimeSpan span = lag.Span();
            if (direction < 0)
            {
                span = span.Negate();
            }
            if (lag.IsElapsed())
            {
                return date.Add(span);
            }
            return (cal ?? GetCalendar()).getDate(date, span);
        }

        /// <summary>
        /// The date a working span away from the given date on the task's calendar, its splits
        /// included.
        /// </summary>
        public DateTime GetDateStartingFrom(DateTime date, TimeSpan span)
        {
            return getDate(GetCalendar(), date, span, false, true);
        }

        /// <summary>
        /// The finish worked out from the start and the duration; asStart gives it as the start of
        /// the next working period.
        /// </summary>
        internal DateTime getFinish(bool asStart)
        {
            return getDate(GetCalendar(), m_Start.Date, m_Duration.Span(), false, true, asStart);
        }

        /// <summary>
        /// The duration the task is scheduled with: the scheduled duration of a manual task whose
        /// duration is only text, else its duration.
        /// </summary>
        internal MPPDuration GetDuration()
        {
            if (IsManual && m_ManualDurationText != null && m_ManualDurationText.Length > 0 && m_ScheduledDuration != null)
            {
                return m_ScheduledDuration;
            }
            return m_Duration;
        }

        /// <summary>
        /// The finish of the given work spread over the assignments' peak units, from start.
        /// </summary>
        private DateTime getFinishWork(DateTime start, TimeSpan work)
        {
            decimal units = 0m;
            foreach (ResourceAssignment ra in m_assignments)
            {
                if (ra.Resource != null && ra.Resource.IsWork())
                {
                    units += ra.AssignmentPeakUnits;
                }
            }
            if (units <= 0m)
            {
                return getFinishWorkUnassigned(start, work);
            }
            return getDate(GetCalendar(), start, TimeSpan.FromTicks((long)(work.Ticks / units)), false, true);
        }

        /// <summary>
        /// The finish of the given work done by nobody, that is at one unit, from start.
        /// </summary>
        private DateTime getFinishWorkUnassigned(DateTime start, TimeSpan work)
        {
            return getDate(GetCalendar(), start, work, false, false);
        }

        #endregion

        #region PDM

        /// <summary>
        /// Forward pass: every automatic task of the graph, in topological order, gets its early
        /// dates from its predecessors, its parents and its constraint.
        /// </summary>
        internal static void SetEarlyDatesPDM(MPPFile projectFile, IEnumerable<Task> tasks)
        {
            foreach (Task task in tasks)
            {
                task.SetEarlyDatesPDM(false);
            }
        }

        /// <summary>
        /// Second forward pass for "as late as possible" tasks, run once the late dates are known:
        /// such a task is placed at its late dates unless a predecessor holds it later.
        /// </summary>
        internal static void SetEarlyDatesPDM_ALAP(MPPFile projectFile, IEnumerable<Task> tasks)
        {
            foreach (Task task in tasks)
            {
                if (task.m_ConstraintType.Type == ConstraintTypeEnum.AS_LATE_AS_POSSIBLE || task.Summary.Bool)
                {
                    task.SetEarlyDatesPDM(true);
                }
            }
        }

        internal static void SetScheduledDatesPDM(MPPFile projectFile, IEnumerable<Task> tasks)
        {
            foreach (Task task in tasks)
            {
                task.SetScheduledDatesPDM();
            }
        }

        private void SetEarlyDatesPDM(bool alap)
        {
            if (IsNull || IsSubproject || IsManual || !IsActive)
            {
                return;
            }
            if (Summary.Bool && !HasPlaceholder)
            {
                // An automatic summary spans its active children.
                DateTime start = DateTime.MaxValue;
                DateTime finish = DateTime.MinValue;
                foreach (Task child in ChildTasks)
                {
                    if (child.IsNull || !child.IsActive)
                    {
                        continue;
                    }
                    bool late = alap && !child.IsManual && child.m_ConstraintType.Type == ConstraintTypeEnum.AS_LATE_AS_POSSIBLE;
                    DateTime s = late ? child.LateStart.Date : child.EarlyStart.Date;
                    DateTime f = late ? child.LateFinish.Date : child.EarlyFinish.Date;
                    if (s != DateTime.MinValue && s < start) start = s;
                    if (f > finish) finish = f;
                }
                if (start != DateTime.MaxValue)
                {
                    EarlyStart.Date = start;
                    EarlyFinish.Date = finish;
                }
                return;
            }
            DateTime newStart;
            DateTime newFinish;
            bool fromStart = true;
            bool forSwitching;
            ComputeEarlyDatesPDM(out newStart, out newFinish, ref fromStart, out forSwitching, DateTime.MinValue, DateTime.MinValue);
            if (alap && m_ConstraintType.Type == ConstraintTypeEnum.AS_LATE_AS_POSSIBLE && m_ActualStart.Date == DateTime.MinValue
                && LateStart.Date != DateTime.MaxValue && LateStart.Date > newStart)
            {
                newStart = LateStart.Date;
                newFinish = LateFinish.Date;
            }
            if (hasLevelingDelay)
            {
                newFinish = getDate(GetCalendar(), ComputeDelayedStartPDM(newStart, DateTime.MaxValue), m_Duration.Span(), false, true);
            }
            EarlyStart.Date = newStart;
            EarlyFinish.Date = newFinish;
        }

        /// <summary>
        /// Early dates of the task from its links, parents, actual dates and constraint. start and
        /// finish are the dates to begin from (MinValue: the project start); fromStart tells whether
        /// the start drove the result and forSwitching whether a finish link did. When no link, parent
        /// or actual date drives the task, the result is MinValue for a manual task.
        /// </summary>
        internal void ComputeEarlyDatesPDM(out DateTime newStart, out DateTime newFinish, ref bool fromStart, out bool forSwitching, DateTime start, DateTime finish)
        {
            forSwitching = false;
            MPXCalendar cal = GetCalendar();
            TimeSpan remDuration = m_Duration.Span();
            DateTime firstDate = cal.getNextWorkingDay(ParentFile.ProjectHeader.StartDate);
            newStart = DateTime.MinValue;
            newFinish = DateTime.MinValue;
            bool driven = false;

            if (m_ActualStart.Date != DateTime.MinValue)
            {
                newStart = m_ActualStart.Date;
                newFinish = m_ActualFinish.Date != DateTime.MinValue ? m_ActualFinish.Date : getDate(cal, newStart, remDuration, false, true);
                fromStart = true;
                return;
            }

            foreach (Task parent in GetAllParents())
            {
                // The links of every automatic ancestor summary hold this task too.
                if (parent.ID == 0 || parent.IsManual || parent == this)
                {
                    continue;
                }
                if (parent.m_ConstraintType.Type == ConstraintTypeEnum.START_NO_EARLIER_THAN || parent.m_ConstraintType.Type == ConstraintTypeEnum.MUST_START_ON)
                {
                    DateTime c = cal.getNextWorkingDay(parent.m_ConstraintDate.Date);
                    if (c > newStart) { newStart = c; driven = true; }
                }
            }

            foreach (MPPRelation rel in GetAllPredecessors2PDM())
            {
                Task pred = rel.RelTask;
                if (pred == null || pred.IsNull || (pred.Active != null && !pred.Active.Bool))
                {
                    continue;
                }
                DateTime predStart = pred.EarlyStart.Date;
                DateTime predFinish = pred.EarlyFinish.Date;
                if (pred.m_ConstraintType.Type == ConstraintTypeEnum.AS_LATE_AS_POSSIBLE && pred.LateStart.Date != DateTime.MaxValue && pred.LateStart.Date != DateTime.MinValue && !pred.IsManual)
                {
                    predStart = MaxOf(predStart, pred.LateStart.Date);
                    predFinish = MaxOf(predFinish, pred.LateFinish.Date);
                }
                DateTime candidate = DateTime.MinValue;
                switch (rel.Type)
                {
                    case RelationEnum.FINISH_START:
                        candidate = getDate(cal, predFinish, rel.Duration, 1);
                        if (m_Duration.MppValue > 0) candidate = cal.getStart(candidate);
                        break;
                    case RelationEnum.START_START:
                        candidate = getDate(cal, predStart, rel.Duration, 1);
                        if (m_Duration.MppValue > 0) candidate = cal.getStart(candidate);
                        break;
                    case RelationEnum.FINISH_FINISH:
                        candidate = getDate(cal, getDate(cal, predFinish, rel.Duration, 1), remDuration.Negate(), false, true);
                        forSwitching = true;
                        break;
                    case RelationEnum.START_FINISH:
                        candidate = getDate(cal, getDate(cal, predStart, rel.Duration, 1), remDuration.Negate(), false, true);
                        forSwitching = true;
                        break;
                }
                if (candidate > newStart)
                {
                    newStart = candidate;
                    driven = true;
                }
            }

            if (!driven && IsManual)
            {
                newStart = DateTime.MinValue;
                newFinish = DateTime.MinValue;
                return;
            }

            if (newStart == DateTime.MinValue || (start == DateTime.MinValue && newStart < firstDate))
            {
                newStart = start != DateTime.MinValue ? start : firstDate;
            }
            // A task under a manual summary can not start before it; the project summary task,
            // rolled up from the tasks, holds none.
            Task manualParent = GetManualParent();
            if (manualParent != null && manualParent.ID != 0 && manualParent.Start.Date != DateTime.MinValue && newStart < manualParent.Start.Date)
            {
                newStart = cal.getNextWorkingDay(manualParent.Start.Date);
            }
            if (m_Duration.MppValue > 0)
            {
                newStart = cal.getStart(newStart);
            }
            newFinish = getDate(cal, newStart, remDuration, false, true);

            DateTime constraintDate = m_ConstraintDate != null ? m_ConstraintDate.Date : DateTime.MinValue;
            switch (m_ConstraintType.Type)
            {
                case ConstraintTypeEnum.MUST_START_ON:
                    newStart = constraintDate;
                    newFinish = getDate(cal, newStart, remDuration, false, true);
                    break;
                case ConstraintTypeEnum.MUST_FINISH_ON:
                    newFinish = constraintDate;
                    newStart = getDate(cal, newFinish, remDuration.Negate(), false, true);
                    fromStart = false;
                    break;
                case ConstraintTypeEnum.START_NO_EARLIER_THAN:
                    if (newStart < constraintDate)
                    {
                        newStart = m_Duration.MppValue > 0 ? cal.getStart(constraintDate) : constraintDate;
                        newFinish = getDate(cal, newStart, remDuration, false, true);
                    }
                    break;
                case ConstraintTypeEnum.START_NO_LATER_THAN:
                    if (newStart > constraintDate)
                    {
                        newStart = constraintDate;
                        newFinish = getDate(cal, newStart, remDuration, false, true);
                    }
                    break;
                case ConstraintTypeEnum.FINISH_NO_EARLIER_THAN:
                    if (newFinish < constraintDate)
                    {
                        newFinish = constraintDate;
                        newStart = getDate(cal, newFinish, remDuration.Negate(), false, true);
                        fromStart = false;
                    }
                    break;
                case ConstraintTypeEnum.FINISH_NO_LATER_THAN:
                    if (newFinish > constraintDate)
                    {
                        newFinish = constraintDate;
                        newStart = getDate(cal, newFinish, remDuration.Negate(), false, true);
                        fromStart = false;
                    }
                    break;
            }
        }

        private static DateTime MaxOf(DateTime d1, DateTime d2)
        {
            return d1 > d2 ? d1 : d2;
        }

        /// <summary>
        /// The start of the task moved on by its leveling delay, kept before the finish.
        /// </summary>
        private DateTime ComputeDelayedStartPDM(DateTime start, DateTime finish)
        {
            if (!hasLevelingDelay)
            {
                return start;
            }
            DateTime delayed = m_LevelingDelay.IsElapsed() ? start.Add(m_LevelingDelay.Span()) : getDate(GetCalendar(), start, m_LevelingDelay.Span(), false, false);
            return delayed > finish ? finish : delayed;
        }

        /// <summary>
        /// Rolls the children of a summary up into it: dates, duration, work, cost and progress.
        /// </summary>
        internal void CalculateSummaryPDM(bool recursive)
        {
            if (!Summary.Bool || IsNull)
            {
                return;
            }
            List<Task> children = ChildTasks.Cast<Task>().Where(c => !c.IsNull && (c.Active == null || c.Active.Bool || !IsActive)).ToList();
            if (recursive)
            {
                foreach (Task child in children)
                {
                    child.CalculateSummaryPDM(true);
                }
            }
            if (children.Count == 0)
            {
                return;
            }
            if (!IsManual)
            {
                DateTime start = children.Min(c => c.Start.Date);
                DateTime finish = children.Max(c => c.Finish.Date);
                m_Start.Date = start;
                m_Finish.Date = finish;
            }
            MPXCalendar cal = GetCalendar(true);
            TimeSpan span = cal.getDuration(m_Start.Date, m_Finish.Date, new List<Split>());
            m_Duration = new MPPDuration(ParentFile, span, m_Duration != null ? m_Duration.Type : ParentFile.Options.Schedule.DurationTypeUnits, false);
            m_Milestone.Bool = false;

            DateTime actualStart = DateTime.MaxValue;
            bool allFinished = true;
            decimal workTicks = 0m, actualTicks = 0m, durationMinutes = 0m, actualMinutes = 0m;
            foreach (Task child in children)
            {
                if (child.ActualStart.Date != DateTime.MinValue && child.ActualStart.Date < actualStart)
                {
                    actualStart = child.ActualStart.Date;
                }
                allFinished &= child.ActualFinish.Date != DateTime.MinValue;
                workTicks += child.Work.Span().Ticks;
                actualTicks += child.ActualWork.Span().Ticks;
                decimal d = (decimal)child.Duration.Span().TotalMinutes;
                durationMinutes += d;
                actualMinutes += d * child.PercentComplete.Percent / 100m;
            }
            m_ActualStart.Date = actualStart == DateTime.MaxValue ? DateTime.MinValue : actualStart;
            m_ActualFinish.Date = allFinished ? m_Finish.Date : DateTime.MinValue;
            decimal percent = durationMinutes > 0 ? Math.Round(actualMinutes / durationMinutes * 100m, 0) : (allFinished ? 100m : 0m);
            m_PercentComplete = new MPPPercent(ParentFile, percent);
            m_PercentWorkComplete = new MPPPercent(ParentFile, workTicks > 0 ? Math.Round(actualTicks / workTicks * 100m, 0) : percent);
            if (!IsManual) SetAssignments();
            SetActualAndRemainingDuration();
            SetWorkCost();
            SetMetrics(false, false);
        }

        /// <summary>
        /// Recomputes the summaries above the task, nearest first.
        /// </summary>
        internal void CalculateSummary()
        {
            if (Summary.Bool)
            {
                CalculateSummaryPDM(true);
            }
            foreach (Task parent in GetAllParents())
            {
                parent.CalculateSummaryPDM(false);
            }
        }

        /// <summary>
        /// Start, finish and total slack from the late and early dates, and free slack from the
        /// successors' early dates, all in working time of the task's calendar.
        /// </summary>
        internal void ComputeSlacks()
        {
            if (IsNull)
            {
                return;
            }
            MPXCalendar cal = GetCalendar();
            TimeUnitsEnum units = m_TotalSlack != null ? m_TotalSlack.Type : TimeUnitsEnum.DAYS;
            MPPDuration startSlack = SlackBetween(cal, EarlyStart.Date, LateStart.Date, units);
            MPPDuration finishSlack = SlackBetween(cal, EarlyFinish.Date, LateFinish.Date, units);
            StartSlack = startSlack;
            FinishSlack = finishSlack;
            TotalSlack = startSlack.MppValue < finishSlack.MppValue ? startSlack : finishSlack;

            DateTime limit = DateTime.MaxValue;
            foreach (MPPRelation rel in Successors)
            {
                Task succ = rel.RelTask;
                if (succ == null || succ.IsNull)
                {
                    continue;
                }
                DateTime date;
                switch (rel.Type)
                {
                    case RelationEnum.START_START:
                        date = getDate(cal, succ.EarlyStart.Date, rel.Duration, -1);
                        date = getDate(cal, date, m_Duration.Span(), false, true);
                        break;
                    case RelationEnum.FINISH_FINISH:
                        date = getDate(cal, succ.EarlyFinish.Date, rel.Duration, -1);
                        break;
                    case RelationEnum.START_FINISH:
                        date = getDate(cal, succ.EarlyFinish.Date, rel.Duration, -1);
                        date = getDate(cal, date, m_Duration.Span(), false, true);
                        break;
                    default:
                        date = getDate(cal, succ.EarlyStart.Date, rel.Duration, -1);
                        break;
                }
                if (date < limit)
                {
                    limit = date;
                }
            }
            FreeSlack = limit == DateTime.MaxValue ? new MPPDuration(ParentFile, TotalSlack) : SlackBetween(cal, EarlyFinish.Date, limit, units);
        }

        private MPPDuration SlackBetween(MPXCalendar cal, DateTime from, DateTime to, TimeUnitsEnum units)
        {
            TimeSpan span = TimeSpan.Zero;
            if (from != DateTime.MinValue && to != DateTime.MinValue && from != DateTime.MaxValue && to != DateTime.MaxValue)
            {
                span = from <= to ? cal.getTimeSpan(from, to) : cal.getTimeSpan(to, from).Negate();
            }
            return new MPPDuration(ParentFile, span, units, false);
        }

        /// <summary>
        /// A manual task that was never given dates follows the project start: when it starts on
        /// the old project start it is moved to the new one, keeping its duration.
        /// </summary>
        internal void MoveManual(DateTime projectStart, bool keepActuals)
        {
            if (IsNull || !IsManual || Summary.Bool)
            {
                return;
            }
            if (keepActuals && m_ActualStart.Date != DateTime.MinValue)
            {
                return;
            }
            if (!PlaceholderStart || m_Start.Date == DateTime.MinValue || m_Start.Date >= projectStart)
            {
                return;
            }
            m_Start.Date = GetCalendar().getNextWorkingDay(projectStart);
            m_Finish.Date = GetDateStartingFrom(m_Start.Date, m_Duration.Span());
        }

        /// <summary>
        /// Drops the colours given to the task's links, so they are drawn in the style's colour.
        /// </summary>
        internal void LinkColorReset()
        {
            if (m_LinkColor != null)
            {
                m_LinkColor.Clear();
            }
        }

        #endregion
    }
}
