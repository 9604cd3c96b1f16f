/*
 * Scheduling and status logic for a task. SetStatus fills the shared status object from either the
 * project status date or the task's deadline and a max-cost custom field. SetEarlyDates is the
 * forward pass: it reads each predecessor's EarlyStart/EarlyFinish and writes this task's early or
 * scheduled dates. SetLateDates is the backward pass: it reads each successor's
 * LateStart/LateFinish and derives total slack from this task's own early start, so the
 * predecessors' forward results must exist first, and SetEarlyDates must run before SetLateDates.
 * The remaining members maintain WBS codes, manual-mode text, work and duration ratios,
 * non-working-date alerts through the file's shared alert handler and PreviousResult, assignments,
 * resources and cached calendars.
 */
#pragma warning disable 1591

namespace ValdeTra.Mpp
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public partial class Task : ValdeTra.Support.Collections.ICloneable, IDisposable
    {
        /// <summary>
        /// Works in one of two modes chosen by the project's task-status method. In the status-date
        /// mode, lateness compares a computed reference date with the status date. In the deadline
        /// and max-cost mode, a budget status is also set and lateness compares Finish with
        /// Deadline.
        /// </summary>
        internal void SetStatus()
        {
            // The status object is created lazily, and every branch below writes into it.
            if (m_Status == null)
                m_Status = new MPPStatus(m_parentfile);

            if (!m_parentfile.ProjectTaskStatusMethod.IsDeadlineAndMaxCostAsTaskMethod)
            {
                // A MinValue status date means none was set, so today is used instead. Only the
                // date parts are compared afterwards.
                DateTime statusDate = m_parentfile.ProjectHeader.StatusDate.Date;
                if (statusDate == DateTime.MinValue)
                    statusDate = DateTime.Today;

                // In this mode only null tasks have their budget status written, so other tasks
                // keep whatever BudgetStatusType they already had.
                if (IsNull)
                {
                    m_Status.StatusType = MPPStatusTypeEnum.NONE;
                    m_Status.BudgetStatusType = MPPBudgetStatusTypeEnum.NONE;
                    return;
                }

                // Completion is checked before any date test, so a finished task is never reported
                // as late or future.
                if (PercentComplete.Percent == 100M)
                {
                    m_Status.StatusType = MPPStatusTypeEnum.COMPLETE;
                    return;
                }

                // Only the date part of Start is compared, so a task starting later on the status
                // date itself still counts as started.
                if (Start.Date.Date > statusDate)
                {
                    m_Status.StatusType = MPPStatusTypeEnum.FUTURE_TASK;
                    return;
                }

                MPXCalendar tCal = TaskCalendar != null ? TaskCalendar : m_parentfile.GetProjectCalendar();
                DateTime endDate = DateTime.MinValue;

                // With no progress the reference date is the start itself, so any 0% task whose
                // start lies before the status date is reported late.
                if (PercentComplete.Percent == 0M)
                {
                    endDate = Start.Date;
                }
                else if (Resume != null && Stop.Date != DateTime.MinValue && !IsSummary)
                {
                    endDate = tCal.getNextWorkingDay(Stop.Date);
                }
                else if (IsSummary)
                {
                    // For summaries the reference is where the actual duration, laid on the
                    // calendar from the actual start, ends.
                    TimeSpan duration = ActualDuration.Span();
                    endDate = tCal.getNextWorkingDay(tCal.getDate(ActualStart.Date, duration));
                }
                else
                {
                    // Percent is neither 0 nor 100 here, so the divisor is nonzero. The full
                    // duration is scaled by 100/percent; for example, a 4-day task at 25% gives 16
                    // working days from Start, so the task is late only if even that stretched end
                    // precedes the status date.
                    TimeSpan duration = new TimeSpan((long)((Duration.Span().Ticks * 100) / PercentComplete.Percent));
                    endDate = tCal.getDate(Start.Date, duration);
                }

                // A placeholder start suppresses LATE even when the reference date is past.
                m_Status.StatusType = endDate < statusDate.Date && !PlaceholderStart ?
                    MPPStatusTypeEnum.LATE : MPPStatusTypeEnum.IN_PROGRESS;
            }
            else
            {
                if (IsNull)
                {
                    m_Status.StatusType = MPPStatusTypeEnum.NONE;
                    m_Status.BudgetStatusType = MPPBudgetStatusTypeEnum.NONE;
                    return;
                }

                // The max cost is read from whichever custom field the task-status method names,
                // and is cast to MPPCost. With a max of 1000, a cost of 1000 is ON_BUDGET and 1200
                // is OVER_BUDGET; a max of zero or less means no budget status.
                MPPCost maxCost = (MPPCost)MPPFields.GetTaskPropertyValue(
                    m_parentfile.ProjectTaskStatusMethod.MaxCostCustomFieldId, this);
                if (maxCost.Cost > 0)
                    m_Status.BudgetStatusType = (m_Cost.Cost <= maxCost.Cost) ?
                        MPPBudgetStatusTypeEnum.ON_BUDGET : MPPBudgetStatusTypeEnum.OVER_BUDGET;
                else
                    m_Status.BudgetStatusType = MPPBudgetStatusTypeEnum.NONE;

                if (PercentComplete.Percent == 100M)
                {
                    m_Status.StatusType = MPPStatusTypeEnum.COMPLETE;
                    return;
                }

                // A missing deadline, or one whose year is that of DateTime.MinValue or MaxValue,
                // counts as no deadline. The start is then compared with the current time
                // including its time of day, unlike the date-only test in the other mode.
                if ((Deadline != null && (Deadline.Date.Year == DateTime.MinValue.Year ||
                Deadline.Date.Year == DateTime.MaxValue.Year)) || Deadline == null)
                {
                    m_Status.StatusType = (Start.Date > DateTime.Now) ? MPPStatusTypeEnum.FUTURE_TASK :
                        MPPStatusTypeEnum.IN_PROGRESS;
                }
                else
                {
                    // A finish past the deadline is LATE even if the task has not started yet.
                    if (Finish.Date > Deadline.Date)
                        m_Status.StatusType = MPPStatusTypeEnum.LATE;
                    else if (Finish.Date <= Deadline.Date)
                    {
                        m_Status.StatusType = (Start.Date > DateTime.Now) ?
                            MPPStatusTypeEnum.FUTURE_TASK : MPPStatusTypeEnum.IN_PROGRESS;
                    }
                    else
                        m_Status.StatusType = MPPStatusTypeEnum.NONE;
                }
            }
        }

        /// <summary>
        /// A manually entered code is stored only as CustomWBS and leaves the automatic codes
        /// untouched. Otherwise the code is the parent's autoWBS plus a dot, followed by a 1-based
        /// index. The index is one more than the number of siblings with a smaller m_ID; for
        /// example, under parent "2" with two lower-ID siblings the code is "2.3". Parents at
        /// outline level 0 add no prefix, a task without a parent gets "0", and a parent's autoWBS
        /// must be current before its children are coded.
        /// </summary>
        internal void SetWBSCode(string code, bool manuallyEntered = false)
        {
            if (manuallyEntered)
            {
                CustomWBS = code;
            }
            else
            {
                string parentWBS = m_parent != null && m_parent.OutlineLevel > 0 ? m_parent.autoWBS + "." : "";
                string wbsIndex = m_parent != null ? (int)(m_parent.m_children.Count(t => t.m_ID < m_ID) + 1) + "" : 0 + "";

                autoWBS = parentWBS + wbsIndex;
                // The same automatic value feeds the computed WBS and the outline number, keeping
                // the two equal.
                m_ComputedWBS = autoWBS;
                m_OutlineNumber = m_ComputedWBS;
            }
        }

        /// <summary>
        /// Repeats the automatic branch of SetWBSCode for non-null tasks, recomputing autoWBS, the
        /// computed WBS and the outline number without touching CustomWBS.
        /// </summary>
        internal void UpdateWBSCode()
        {
            if (m_isnull)
                return;
            string parentWBS = m_parent != null && m_parent.OutlineLevel > 0 ? m_parent.autoWBS + "." : "";
            string wbsIndex = m_parent != null ? (int)(m_parent.m_children.Count(t => t.m_ID < m_ID) + 1) + "" : 0 + "";

            autoWBS = parentWBS + wbsIndex;
            m_ComputedWBS = autoWBS;
            m_OutlineNumber = m_ComputedWBS;
        }

        ///<summary>
        /// Sets the computed WBS code.
        ///</summary>
        ///<param name="wbs">String representing the WBS code.</param>
        public void SetComputedWBS(string wbs)
        {
            // Only the computed WBS changes; autoWBS and the outline number keep their old values.
            m_ComputedWBS = wbs;
        }

        ///<summary>
        /// Sets the task's early start and early finish variables using the predecessors).
        ///</summary>
        public void SetEarlyDates()
        {
            // Null and summary tasks are left untouched by the forward pass.
            if (m_isnull)
                return;

            if (m_Summary.Bool)
                return;

            bool AskedStart = false;

            // Actual dates pin the start or finish, and these flags keep later steps from
            // overwriting the pinned side.
            bool actualStartDefined = false;
            bool actualFinishDefined = false;
            MPXCalendar cal = GetCalendar(false, false);

            DateTime newStart = DateTime.MinValue;
            DateTime newFinish = DateTime.MinValue;

            //set start if it has actual start/finish
            if (m_ActualStart.Date != DateTime.MinValue)
            {
                newStart = m_ActualStart.Date;
                actualStartDefined = true;
            }

            if (m_ActualFinish.Date != DateTime.MinValue)
            {
                newFinish = m_ActualFinish.Date;
                actualFinishDefined = true;
            }


            List<MPPRelation> predecessors = GetAllPredecessors();
            // The remaining duration is MppValue divided by 10, taken as minutes; for example, an
            // MppValue of 4800 gives 480 minutes.
            TimeSpan remDuration = TimeSpan.FromMinutes(m_Duration.MppValue / 10);
            // This fallback start is used when nothing else sets one, and it is the lower bound
            // below which a finish-finish link may not pull the start.
            DateTime firstDate = cal.getNextWorkingDay(ParentFile.ProjectHeader.StartDate);

            bool cropFinish = false;
            bool predecessorsFound = predecessors.Count > 0;
            // The nearest manually scheduled ancestor's start, moved to the next working day, is
            // the floor that predecessors can only raise.
            Task manualParent = GetManualParent();
            if (!actualStartDefined)
            {
                newStart = manualParent != null && manualParent.Start.Date.Date != DateTime.MinValue ?
                    cal.getNextWorkingDay(manualParent.Start.Date) : DateTime.MinValue;

                // Each relation, including those inherited from ancestors through
                // GetAllPredecessors, proposes a candidate start, and the latest candidate wins.
                foreach (MPPRelation rel in predecessors)
                {
                    DateTime predecessorDate = DateTime.MinValue;

                    switch (rel.Type)
                    {
                        // Finish-start: the predecessor's early finish, moved by the lag in the
                        // forward direction.
                        case RelationEnum.FINISH_START:
                            predecessorDate = getDate(cal, (DateTime)rel.RelTask.EarlyFinish,
                                rel.Duration, 1);
                            break;
                        case RelationEnum.START_START:
                            predecessorDate = getDate(cal, (DateTime)rel.RelTask.EarlyStart,
                                rel.Duration, 1);
                            break;
                        // Start-finish: under a start-no-later-than constraint this link proposes
                        // nothing. Otherwise the lagged predecessor start is where this task
                        // should finish, so the candidate start is that point minus the remaining
                        // duration. cropFinish is set when that point sits at the start of its
                        // working day, so the finish is later snapped the same way.
                        case RelationEnum.START_FINISH:
                            if (m_ConstraintType.Type == ConstraintTypeEnum.START_NO_LATER_THAN)
                            {
                                AskedStart = true;
                            }
                            else
                            {
                                DateTime asap = getDate(cal, (DateTime)rel.RelTask.EarlyStart,
                                    rel.Duration, 1);
                                predecessorDate = getDate(cal, asap, remDuration.Negate(), false, true);
                                cropFinish = asap == cal.getStart(asap);
                            }
                            break;
                        // Finish-finish works backwards from the lagged predecessor finish, but a
                        // result before the first working day of the project is dropped.
                        case RelationEnum.FINISH_FINISH:
                            DateTime asap2 = getDate(cal, (DateTime)rel.RelTask.EarlyFinish,
                                rel.Duration, 1);
                            DateTime pred3 = getDate(cal, asap2, remDuration.Negate(), false, true);
                            if (pred3 >= firstDate)
                                predecessorDate = pred3;
                            break;
                    }

                    if (predecessorDate > newStart)
                        newStart = predecessorDate;
                }
            }


            // With no actual start, manual parent or predecessor candidate, the task starts on the
            // project's first working day.
            if (newStart == DateTime.MinValue)
                newStart = firstDate;

            // A provisional finish is needed here because the finish constraints below compare
            // against it.
            if (!actualFinishDefined)
            {
                newFinish = getDate(cal, newStart, remDuration, false, true);
                if (cropFinish)
                    newFinish = cal.getStart(newFinish);
            }

            if (!actualStartDefined)
            {
                // The constraints are applied in order, and each one that fires overrides the
                // dates set before it. Must-start-on also disables the start cropping below, so
                // its exact time is kept.
                bool cropStart = true;
                if (m_ConstraintType.Type == ConstraintTypeEnum.MUST_START_ON)
                {
                    newStart = (DateTime)m_ConstraintDate;
                    newFinish = getDate(cal, newStart, remDuration, false, true);
                    cropStart = false;
                }

                if (m_ConstraintType.Type == ConstraintTypeEnum.START_NO_EARLIER_THAN)
                {
                    // Without predecessors, the constraint date is used even when the computed
                    // start is already later; for example, a start of the 10th with
                    // start-no-earlier-than the 5th still moves back to the 5th.
                    if (newStart < (DateTime)m_ConstraintDate ||
                        !predecessorsFound)
                    {
                        newStart = (DateTime)m_ConstraintDate;
                        newFinish = getDate(cal, newStart, remDuration, false, true);
                    }
                }

                if (m_ConstraintType.Type == ConstraintTypeEnum.START_NO_LATER_THAN)
                {
                    if (newStart > (DateTime)m_ConstraintDate ||
                        !predecessorsFound)
                    {
                        newStart = (DateTime)m_ConstraintDate;
                        newFinish = getDate(cal, newStart, remDuration, false, true);
                    }
                }


                // The finish constraints set the finish and derive the start by walking the
                // remaining duration backwards.
                if (m_ConstraintType.Type == ConstraintTypeEnum.MUST_FINISH_ON)
                {
                    newFinish = (DateTime)m_ConstraintDate;
                    newStart = getDate(cal, newFinish, remDuration.Negate(), false, true);
                }

                if (m_ConstraintType.Type == ConstraintTypeEnum.FINISH_NO_EARLIER_THAN)
                {
                    if (newFinish < (DateTime)m_ConstraintDate ||
                        !predecessorsFound)
                    {
                        newFinish = (DateTime)m_ConstraintDate;
                        newStart = getDate(cal, newFinish, remDuration.Negate(), false, true);
                    }
                }

                if (m_ConstraintType.Type == ConstraintTypeEnum.FINISH_NO_LATER_THAN)
                {
                    if (newFinish > (DateTime)m_ConstraintDate ||
                        !predecessorsFound)
                    {
                        newFinish = (DateTime)m_ConstraintDate;
                        newStart = getDate(cal, newFinish, remDuration.Negate(), false, true);
                    }
                }

                // Only tasks with a positive remaining duration are snapped to their day's start,
                // so zero-duration tasks keep their exact time.
                if (remDuration.Ticks > 0 && cropStart)
                    newStart = cal.getStart(newStart); //crop dates for tasks greater than a day.

            }

            if (!actualFinishDefined)
            {
                // The finish is rebuilt from the final, possibly cropped start, which also
                // replaces any finish set directly by a finish constraint above.
                newFinish = getDate(cal, newStart, remDuration, false, true);

                if (cropFinish)
                    newFinish = cal.getStart(newFinish);
            }

            // For manual tasks the computed dates go to the scheduled fields. Their early dates
            // are filled only while either one is still unset, so existing early dates are kept.
            if (IsManual)
            {
                m_ScheduledStart.Date = newStart;
                m_ScheduledFinish.Date = newFinish;

                if (m_EarlyStart.Date == DateTime.MinValue ||
                m_EarlyFinish.Date == DateTime.MinValue)
                {
                    m_EarlyStart.Date = newStart;
                    m_EarlyFinish.Date = newFinish;
                }
            }
            else
            {
                m_EarlyStart.Date = newStart;
                m_EarlyFinish.Date = newFinish;
            }

        }

        ///<summary>
        /// Sets the task's late start and late finish variables using the successors.
        ///</summary>
        public void SetLateDates()
        {
            // Null and summary tasks are skipped by the backward pass.
            if (m_isnull)
                return;

            if (m_Summary.Bool)
                return;

            // Actual dates are copied into the late dates, and an actual finish clears the
            // critical flag.
            if (m_ActualStart.Date != DateTime.MinValue)
            {
                m_LateStart.Date = m_ActualStart.Date;
            }

            if (m_ActualFinish.Date != DateTime.MinValue)
            {
                m_LateFinish.Date = m_ActualFinish.Date;
                m_Critical.Bool = false;
            }

            // Any progress stops the pass here, so started tasks keep their previous late dates,
            // slack and critical flag.
            if (m_PercentComplete.Percent > 0) return;

            MPXCalendar cal = GetCalendar(false, false);
            // The late finish starts at the project finish, and each successor can only lower it.
            DateTime newStart, newFinish = m_parentfile.ProjectHeader.FinishDate;

            TimeSpan remDuration = System.TimeSpan.FromMinutes(m_Duration.MppValue / 10);


            DateTime latestDate = DateTime.MaxValue, lateDate;
            // Every relation yields a latest allowed finish for this task. Finish-start and
            // finish-finish use the successor's late start or late finish minus the lag.
            // Start-start and start-finish take that lagged date as this task's latest start and
            // add the remaining duration to reach a finish.
            foreach (MPPRelation rel in GetAllSuccessors(null))
            {
                // The value is reset for each relation, so an unmatched relation type leaves
                // MaxValue, which never lowers the finish.
                latestDate = DateTime.MaxValue;
                switch (rel.Type)
                {
                    case RelationEnum.FINISH_START:
                        latestDate = getDate(cal, (DateTime)rel.RelTask.LateStart, rel.Duration, -1);
                        break;
                    case RelationEnum.FINISH_FINISH:
                        latestDate = getDate(cal, (DateTime)rel.RelTask.LateFinish, rel.Duration, -1);
                        break;
                    case RelationEnum.START_START:
                        lateDate = getDate(cal, (DateTime)rel.RelTask.LateStart, rel.Duration, -1);
                        latestDate = getDate(cal, lateDate, remDuration, false, true);
                        break;
                    case RelationEnum.START_FINISH:
                        lateDate = getDate(cal, (DateTime)rel.RelTask.LateFinish, rel.Duration, -1);
                        latestDate = getDate(cal, lateDate, remDuration, false, true);
                        break;
                }
                if (latestDate < newFinish)
                    newFinish = latestDate;
            }

            // The late start is the late finish walked back by the remaining duration. The finish
            // is then snapped with the calendar's getFinish.
            newStart = getDate(cal, newFinish, remDuration.Negate(), false, true);
            newFinish = cal.getFinish(newFinish);

            // The same constraint sequence as the forward pass follows, but without the override
            // for tasks that have no predecessors.
            if (m_ConstraintType.Type == ConstraintTypeEnum.MUST_START_ON)
            {
                newStart = (DateTime)m_ConstraintDate;
                newFinish = getDate(cal, newStart, remDuration, false, true);
            }

            if (m_ConstraintType.Type == ConstraintTypeEnum.START_NO_EARLIER_THAN)
            {
                if (newStart < (DateTime)m_ConstraintDate)
                {
                    newStart = (DateTime)m_ConstraintDate;
                    newFinish = getDate(cal, newStart, remDuration, false, true);
                }
            }

            if (m_ConstraintType.Type == ConstraintTypeEnum.START_NO_LATER_THAN)
            {
                if (newStart > (DateTime)m_ConstraintDate)
                {
                    newStart = (DateTime)m_ConstraintDate;
                    newFinish = getDate(cal, newStart, remDuration, false, true);
                }
            }

            if (m_ConstraintType.Type == ConstraintTypeEnum.MUST_FINISH_ON)
            {
                newFinish = (DateTime)m_ConstraintDate;
                newStart = getDate(cal, newFinish, remDuration.Negate(), false, true);
            }

            if (m_ConstraintType.Type == ConstraintTypeEnum.FINISH_NO_EARLIER_THAN)
            {
                if (newFinish < (DateTime)m_ConstraintDate)
                {
                    newFinish = (DateTime)m_ConstraintDate;
                    newStart = getDate(cal, newFinish, remDuration.Negate(), false, true);
                }
            }

            if (m_ConstraintType.Type == ConstraintTypeEnum.FINISH_NO_LATER_THAN)
            {
                if (newFinish > (DateTime)m_ConstraintDate)
                {
                    newFinish = (DateTime)m_ConstraintDate;
                    newStart = getDate(cal, newFinish, remDuration.Negate(), false, true);
                }
            }


            // Unlike the forward pass, the late start is always cropped, including for
            // zero-duration tasks and must-start-on constraints.
            newStart = cal.getStart(newStart); //crop dates for tasks greater than a day.


            m_LateStart.Date = newStart;
            m_LateFinish.Date = newFinish;
            // Total slack is the working time between early start and late start on the task
            // calendar, in the schedule's duration units. It therefore relies on SetEarlyDates
            // having set the early start, and only exactly zero slack marks the task critical.
            m_TotalSlack = new MPPDuration(ParentFile,
                m_EarlyStart.Date, m_LateStart.Date,
                cal, m_parentfile.Options.Schedule.DurationTypeUnits);
            m_Critical.Bool = m_TotalSlack.MppValue == 0d;
        }

        /// <summary>
        /// Summary predecessors are recalculated before they are returned, so their early dates are
        /// current when the forward pass reads them. A non-summary task also inherits the relations
        /// returned by each ancestor's own call.
        /// </summary>
        internal List<MPPRelation> GetAllPredecessors()
        {
            var ret = new List<MPPRelation>();
            foreach (MPPRelation rel in m_Predecessors)
            {
                if (rel.RelTask.Summary.Bool)
                    rel.RelTask.CalculateSummary();
                ret.Add(rel);
            }
            if (!m_Summary.Bool)
            {
                foreach (Task parentTask in GetAllParents())
                {
                    foreach (MPPRelation rel in parentTask.GetAllPredecessors())
                        ret.Add(rel);
                }
            }
            return ret;
        }

        /// <summary>
        /// Mirrors GetAllPredecessors for successors. The first ancestor visited fixes initialTask
        /// to this task and passes it down the recursion. At each level, relations pointing at
        /// initialTask are removed, so a link from an ancestor back to the original task is not
        /// counted as its successor. A task without ancestors that is called with null keeps all
        /// its relations.
        /// </summary>
        internal List<MPPRelation> GetAllSuccessors(Task initialTask = null)
        {
            var ret = new List<MPPRelation>();
            foreach (MPPRelation rel in m_Successors)
            {
                if (rel.RelTask.Summary.Bool)
                    rel.RelTask.CalculateSummary();
                ret.Add(rel);
            }
            if (!m_Summary.Bool)
            {
                foreach (Task parentTask in GetAllParents())
                {
                    if (initialTask == null)
                    {
                        initialTask = this;
                    }

                    foreach (MPPRelation rel in parentTask.GetAllSuccessors(initialTask))
                        ret.Add(rel);
                }
            }
            if (initialTask != null)
            {
                /*
                 * each successor in the successor list of a tasks there exists a successor 
                 * tasks in the successor tasks' predecessor list corresponding to that task. 
                 * thus there exist loops in the relationship between those tasks in the 
                 * successor and predecessor tasks. when calculating dates of those tasks
                 * each successor can be the same and hence we remove it.
                 */

                ret.RemoveAll(rel => rel.RelTask.ID == initialTask.ID);
            }
            return ret;
        }

        internal List<Task> GetAllParents()
        {
            var ret = new List<Task>();
            // The walk stops at a null parent or at a task that is its own parent. The list runs
            // from the nearest ancestor outward.
            Task prnt = m_parent != this ? m_parent : null;
            while (prnt != null)
            {
                ret.Add(prnt);
                prnt = prnt != prnt.m_parent ? prnt.m_parent : null;

            }
            return ret;
        }

        /// <summary>
        /// Returns the nearest manually scheduled ancestor, or null when none exists; the same
        /// self-parent check ends the walk.
        /// </summary>
        internal Task GetManualParent()
        {
            Task ret = null;
            Task prnt = m_parent != this ? m_parent : null;
            while (prnt != null)
            {
                if (prnt.IsManual)
                {
                    ret = prnt;
                    break;
                }
                prnt = prnt != prnt.m_parent ? prnt.m_parent : null;
            }
            return ret;
        }

        /// <summary>
        /// For manually scheduled tasks, three field ids are replaced by alternative ids; every
        /// other id, and every id of an auto-scheduled task, passes through unchanged.
        /// </summary>
        private int SwitchManual(int field)
        {
            int ret = field;
            if (m_TaskMode != null && m_TaskMode.TaskMode == MPPTaskModeEnum.MANUALLY_SCHEDULED)
            {
                switch (field)
                {
                    case 36:
                        ret = 1286;
                        break;
                    case 35:
                        ret = 1285;
                        break;
                    case 29:
                        ret = 1287;
                        break;
                }
            }
            return ret;
        }

        /// <summary>
        /// The result is true only when this non-summary task has a parent with a nonzero UniqueID,
        /// that parent is not manual, and this task and every child of the parent are manual and
        /// blank. The loop stops at the first sibling that fails.
        /// </summary>
        internal bool AllBlank()
        {
            bool ret = false;
            if (!Summary.Bool && ParentTask != null &&
                ParentTask.UniqueID != 0)
            {
                if (ParentTask.IsManual)
                    return false;
                ret = IsManual && IsBlank;
                List<Task> tasks = ParentTask.ChildTasks;
                int countTasks = tasks.Count;
                for (int taskIndex = 0; taskIndex < countTasks; taskIndex++)
                {
                    Task task = tasks[taskIndex];
                    if (!ret)
                        break;
                    ret = ret && task.IsManual && task.IsBlank;
                }
            }
            return ret;
        }

        internal void SetBlankGroup()
        {
            // ParentTask must not be null here, which AllBlank guarantees when it returns true.
            // Each sibling receives this task's start, finish and a new duration copied from this
            // task's duration.
            List<Task> tasks = ParentTask.ChildTasks;
            int countTasks = tasks.Count;
            for (int taskIndex = 0; taskIndex < countTasks; taskIndex++)
            {
                Task task = tasks[taskIndex];
                if (task == this)
                    continue;
                task.EarlyStart.Date = task.Start.Date = Start.Date;
                task.EarlyFinish.Date = task.Finish.Date = Finish.Date;
                task.Duration = new MPPDuration(task.ParentFile, Duration);
            }
        }

        internal void SetMode()
        {
            // A blank manual task loses all manual text entries, and a blank manual summary is
            // switched back to auto scheduling.
            if (IsManual && IsBlank)
            {
                m_ManualDurationText = null;
                m_ManualFinishText = null;
                m_ManualStartText = null;
                if (m_Summary.Bool)
                    m_TaskMode.TaskMode = MPPTaskModeEnum.AUTO_SCHEDULED;
            }
        }

        internal void SetRelMode()
        {
            // Start and finish text are cleared, but duration text is only normalized from empty
            // to null, so a typed duration survives.
            if (IsManual)
            {
                if (string.IsNullOrEmpty(m_ManualDurationText))
                    m_ManualDurationText = null;
                m_ManualFinishText = null;
                m_ManualStartText = null;
            }
        }

        internal void SetScheduled()
        {
            // The manual text is cleared once at most one of the three placeholders remains set on
            // an unscheduled manual task.
            if (IsManual && IsUnscheduled &&
                ((PlaceholderDuration == false && PlaceholderStart == false) ||
                (PlaceholderDuration == false && PlaceholderFinish == false) ||
                (PlaceholderStart == false && PlaceholderFinish == false)))
            {
                ClearManualData();
            }
        }

        private void ClearManualData()
        {
            m_ManualDurationText = null;
            m_ManualStartText = null;
            m_ManualFinishText = null;
        }

        /// <summary>
        /// m_Work is replaced first in both branches. The return value reports whether any
        /// follow-up recalculation ran.
        /// </summary>
        private bool SetWork(MPPWork oldValue, MPPWork newValue)
        {
            bool ret = false;
            m_Work = newValue;

            if (Type.TaskType == MPPTaskTypeEnum.FIXED_DURATION)
            {
                // For fixed-duration tasks, peak units of work assignments scale by the new/old
                // work ratio; for example, 40h raised to 60h turns 1.0 units into 1.5.
                decimal ratio = (decimal)(newValue.MppValue / oldValue.MppValue);
                foreach (ResourceAssignment assignment in m_assignments)
                {
                    if (assignment.isWork)
                    {
                        MPPWork tmpActualWork = assignment.ActualWork;

                        assignment.AssignmentPeakUnits *= ratio;
                        assignment.SetWork();

                        if (tmpActualWork != null ? tmpActualWork.MppValue > 0d : false)
                        {
                            MPPWork tmp3 = assignment.Work;
                            // The percent work complete is recomputed from each assignment's
                            // actual work over its new work, so the last assignment with actual
                            // work sets the task's value.
                            m_PercentWorkComplete.Percent = (decimal)(tmpActualWork.MppValue / tmp3.MppValue) * 100;
                            assignment.SetWorkProgress();
                        }

                        assignment.SetCost();
                        assignment.Resource.SetWorkCost();

                        ret = true;
                    }
                }  // End of foreach
            }
            else
            {
                // Without work, the function returns false, but the new m_Work value has already
                // been stored.
                if (!hasWork)
                    return false;

                foreach (ResourceAssignment assignment in m_assignments)
                    if (assignment.isWork)
                        assignment.AssignmentPeakUnits = assignment.Units.Percent / 100;

                m_splits.Clear();
                // Splits are dropped, and the finish is rebuilt from the start using the new work
                // span.
                m_Finish.Date = getFinishWork((DateTime)m_Start, newValue.Span());

                if (m_PercentComplete.Percent > 0M)
                {
                    // Progress keeps the completed amount of work: 50% of 40h, with work raised to
                    // 80h, becomes 25%. A result of 100 or more is capped and sets the actual
                    // finish.
                    m_PercentComplete.Percent *= (decimal)(oldValue.MppValue > 0 ? oldValue.MppValue /
                        newValue.MppValue : 0);

                    if (m_PercentComplete.Percent >= 100)
                    {
                        m_PercentComplete.Percent = 100;
                        m_ActualFinish.Date = (DateTime)m_Finish;
                    }
                    else
                    {
                        m_ActualFinish.Date = DateTime.MinValue;
                    }

                    m_PercentWorkComplete.Percent = m_PercentComplete.Percent;
                }

                SetDuration();

                ret = true;
            }

            return ret;
        }

        private void SetActualAndRemainingDuration()
        {
            // The actual duration is the duration times the percent; for example, an MppValue of
            // 4800 at 25% gives 1200. The remaining duration is the difference.
            m_ActualDuration = new MPPDuration(m_parentfile, (int)Math.Round(m_Duration.MppValue *
                (double)m_PercentComplete.Percent / 100, 2), m_Duration.TypeAsInt);

            m_RemainingDuration = m_Duration - m_ActualDuration;
            // Non-summary tasks may show 100% only when the actual duration equals the full
            // duration.
            if (!(bool)Summary)
                m_PercentComplete.CanShow100Percent = m_ActualDuration.MppValue ==
                    m_Duration.MppValue;
        }

        /// <summary>
        /// A false result rejects the date. Tasks under a recurring parent accept any date without
        /// an alert.
        /// </summary>
        internal bool CheckDate(DateTime date, bool isStart)
        {
            bool ret = true;
            MPPFile.AlertResult result = MPPFile.AlertResult.DEFAULT_OPTION;

            if (m_parent != null && m_parent.m_Recurring.Bool)
            {
                return ret;
            }

            MPXCalendar cal = (TaskCalendar == null) ? ParentFile.GetProjectCalendar() :
                TaskCalendar;

            if (!cal.isWorkingDate(date))
            {
                // When the file reuses previous answers, a stored answer is returned without
                // raising a new alert.
                if (m_parentfile.UseAlertPreviousResult && m_parentfile.PreviousResult.HasValue)
                {
                    return m_parentfile.PreviousResult.Value;
                }

                result = (MPPFile.AlertResult)m_parentfile.alert(isStart ?
                    MPPFile.AlertType.START_NONWORKINGDAY : MPPFile.AlertType.FINISH_NONWORKINGDAY);

                // Cancel is remembered as false; any other answer is remembered as true.
                if (result == MPPFile.AlertResult.CANCEL)
                {
                    m_parentfile.PreviousResult = false;
                    return false;
                }

                m_parentfile.PreviousResult = true;

                if (result == MPPFile.AlertResult.SECOND_OPTION)
                {
                    // The second option makes the date working by inserting a day exception first
                    // in the calendar's list. Cached task calendars and calendar hours are then
                    // dropped so later calculations see the change.
                    MPXCalendarException ce = cal.getDayException(date, null);
                    cal.Exceptions.Insert(0, ce);
                    InvalidateCachedTaskCalendar();
                    cal.ClearCalendarHoursCache();
                }
            }

            if (isStart && date < m_parentfile.ProjectHeader.StartDate)
            {
                // Because the non-working check above stores true on a non-cancel answer, a date
                // that is both non-working and before the project start returns true here when
                // answers are reused, without a second alert.
                if (m_parentfile.UseAlertPreviousResult && m_parentfile.PreviousResult.HasValue)
                {
                    return m_parentfile.PreviousResult.Value;
                }

                result = (MPPFile.AlertResult)m_parentfile.alert(
                    MPPFile.AlertType.START_BEFOREPROJECTSTART);
                m_parentfile.PreviousResult = true;

                if (result == MPPFile.AlertResult.CANCEL)
                {
                    m_parentfile.PreviousResult = false;
                    return false;
                }
                else if (result == MPPFile.AlertResult.SECOND_OPTION)
                {
                    m_parentfile.PreviousResult = false;
                    return false;
                }
            }

            return ret;
        }

        /// <summary>
        /// Gets the alert that setting the given value on a date field would raise.
        /// </summary>
        /// <param name="field">The int which is used to determine the type of the event of a cell.</param>
        /// <param name="value">The value the cell is going to be changed to.</param>
        public MPPFile.AlertType GetAlertType(int field, string value)
        {
            // Predicts which alert CheckDate would raise, without raising it or touching
            // PreviousResult.
            MPPFile.AlertType ret = MPPFile.AlertType.NONE;

            if (m_parent != null && m_parent.m_Recurring.Bool)
            {
                return ret;
            }
            bool isNonWorkingStart = false;

            switch (field)
            {
                case 35:
                case 36:
                case 1283:
                case 1284:
                    DateTime newDate;
                    // Fields 36 and 1284 are parsed as finish dates, and 35 and 1283 count as
                    // start fields. A value that cannot be parsed yields NONE.
                    bool finish = (field == 36) || (field == 1284);
                    if (!ParseDate(value, out newDate, finish))
                        return ret;

                    MPXCalendar cal = GetCalendar(false, false);
                    isNonWorkingStart = ((field == 35) || (field == 1283));
                    // The non-working test takes precedence, so at most one alert type is
                    // returned.
                    if (!cal.isWorkingDate(newDate))
                    {
                        ret = isNonWorkingStart ?
                            MPPFile.AlertType.START_NONWORKINGDAY : MPPFile.AlertType.FINISH_NONWORKINGDAY;
                    }
                    else if (isNonWorkingStart && newDate < m_parentfile.ProjectHeader.StartDate)
                    {
                        ret = MPPFile.AlertType.START_BEFOREPROJECTSTART;
                    }
                    break;
                default:
                    ret = MPPFile.AlertType.NONE;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Makes the file's alert handler answer the given alert type with the given result.
        /// </summary>
        /// <param name="alertType">The alert type to set the result for.</param>
        /// <param name="alertResult">What alert result to set for it.</param>
        public void SetAlertResult(MPPFile.AlertType alertType, MPPFile.AlertResult alertResult)
        {
            // The file's alert handler is replaced, not extended. Only the given type returns the
            // chosen result, every other type returns 1, and a later call discards this setting.
            m_parentfile.alert = new MPPFile.UserAlert((MPPFile.AlertType type) =>
                type == alertType ? (int)alertResult : 1);
        }

        internal bool IsOverallocated()
        {
            bool ret = false;
            // Null and completed tasks are never reported as overallocated.
            if (IsNull || (m_PercentComplete.Percent == 100M))
                return ret;

            // Only the public resources of the task's assignments that are summary work resources
            // are checked.
            List<Resource> resources = ResourceAssignments.Cast<ResourceAssignment>().Select(ra =>
                ra?.Resource?.GetPublicResource()).Where(r => r != null && r.IsSummary &&
                r.IsWork()).ToList();

            if (resources.Count == 0)
                return ret;

            // The window starts at the resume date when it is later than the start, so time before
            // a split resume is ignored.
            DateTime start = (m_Resume.Date > m_Start.Date) ? m_Resume.Date : m_Start.Date;
            DateTime end = m_Finish.Date;

            foreach (Resource resource in resources)
            {
                // The loop stops at the first overallocated resource.
                ret |= resource.IsOverallocated(start, end);
                if (ret)
                {
                    break;
                }
            }
            return ret;
        }

        internal void RemoveRelation(MPPRelation prel)
        {
            // Both sides of the link are removed: this task's predecessor entry and the matching
            // successor entry on the other task.
            m_Predecessors.remove(prel);
            MPPRelation corsRel = prel.RelTask.Successors.RelationForTask(this);
            prel.RelTask.Successors.remove(corsRel);
        }

        /// <summary>
        /// A value of -1 means the default of 1 unit and no cost. Any other value becomes the cost
        /// for a cost resource, with zero units, or the units for other resources; for example, 2
        /// gives 200%.
        /// </summary>
        internal void CreateAssignment(Resource res, decimal value = -1.0M)
        {
            ResourceAssignment ra;
            decimal units = 1;
            decimal cost = 0M;
            if (res == null)
            {
                // A null resource clears all existing assignments, iterating over a snapshot, and
                // adds one resourceless assignment with zero task work.
                foreach (ResourceAssignment ass in m_assignments.ToList())
                    ass.Remove();

                ra = addResourceAssignment();
                ra.AssignmentUniqueID = m_parentfile.ResourceAssignmentUniqueID;
                m_Work = new MPPWork(m_parentfile, 0L);
            }
            else
            {
                ra = addResourceAssignment(res);
                res.addResourceAssignment(ra);
                // The assignment is registered on the resource and on each of its direct children.
                foreach (Resource tmp in res.Children)
                {
                    tmp.addResourceAssignment(ra);
                }
                units = value != -1.0M ? res.IsCost() ? 0 : value : units;
                cost = value != -1.0M ? res.IsCost() ? value : 0 : cost;
            }

            ra.SetCalendar();
            // The assignment takes the task's current start and finish before its work and cost
            // are computed.
            ra.Start = new MPPDate(m_parentfile, (DateTime)m_Start);
            ra.Finish = new MPPDate(m_parentfile, (DateTime)m_Finish);
            ra.Units = new MPPPercent(m_parentfile, (units * 100.0M));
            ra.AssignmentPeakUnits = units;
            ra.Cost = new MPPCost(m_parentfile, cost);
            ra.SetWork();
            ra.SetCost();
        }

        internal Resource CreateResource(string name, bool isWork, string unitsName)
        {
            // The new resource takes its unique ID and ID from the file and joins AllResources
            // before it is named, typed, scheduled and made public.
            Resource tmp = new Resource();
            tmp.ParentFile = m_parentfile;
            tmp.InitFields();
            tmp.UniqueID = m_parentfile.ResourceUniqueID;
            tmp.Created = new MPPDate(m_parentfile, DateTime.Now);
            tmp.ID = m_parentfile.ResourceID;
            m_parentfile.AllResources.Add(tmp);
            tmp.Name = name;
            // Initials are the first character of the name, or empty for an empty or null name.
            tmp.Initials = string.IsNullOrEmpty(name) ? "" : name.Substring(0, 1);
            tmp.Type.ResourceType = isWork ? MPPResourceTypeEnum.WORK : MPPResourceTypeEnum.MATERIAL;
            // Only material resources carry a units label.
            tmp.MaterialLabel = (isWork ? string.Empty : unitsName);
            tmp.Schedule(true);
            tmp.SetPublicResource();
            return tmp;
        }

        /// <summary>
        /// If the task's calendar is changed via Microsoft Project or otherwise,
        /// this can be used to clear the internal driving calendars that are used when calculating schedule dates,
        /// to ensure they are refreshed.
        /// </summary>
        public void InvalidateCachedTaskCalendar()
        {
            // Both cached calendars are dropped. They are disposed only when they are not base
            // calendars, so base calendars stay usable elsewhere.
            if (m_CachedTaskCalendar != null)
            {
                if (!m_CachedTaskCalendar.IsBaseCalendar)
                {
                    m_CachedTaskCalendar.Dispose();
                }

                m_CachedTaskCalendar = null;
            }

            if (m_CachedTaskCalendarForDuration != null)
            {
                if (!m_CachedTaskCalendarForDuration.IsBaseCalendar)
                {
                    m_CachedTaskCalendarForDuration.Dispose();
                }

                m_CachedTaskCalendarForDuration = null;
            }
        }
    }
}
