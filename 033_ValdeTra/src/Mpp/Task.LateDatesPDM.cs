/*
 * Computes late dates, scheduled dates and manual-task dates for tasks in a precedence-diagram
 * pass, plus helpers that walk the task tree and its links, clone tasks, and check whether a new
 * link is allowed. The static SetLateDatesPDM clears every task's hasSuccessorDeadline flag and
 * then runs the instance SetLateDatesPDM on each task in the order given. Each task reads the
 * LateStart and LateFinish already stored on its successors and can raise hasSuccessorDeadline on
 * its automatic predecessors, so the order the caller supplies decides which values are seen.
 * SetScheduledDatesPDM then derives scheduled dates from the early and late dates.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValdeTra.Mpp
{
    public partial class Task : ValdeTra.Support.Collections.ICloneable, IDisposable
    {
        /// <summary>
        /// Sets ScheduledStart and ScheduledFinish from the early or late dates. A summary spans
        /// its children, and a leaf uses its early dates or, when it is as late as possible, its
        /// late dates. Null and subproject tasks keep their current values.
        /// </summary>
        internal void SetScheduledDatesPDM()
        {
            if (IsNull)
            {
                return;
            }

            if (IsSubproject)
            {
                return;
            }

            if (Summary.Bool)
            {
                // The sentinels are inverted (start at MaxValue, finish at MinValue) so the first
                // child that counts always narrows them. Any remaining sentinel after the loop
                // means no child contributed.
                ScheduledStart.Date = DateTime.MaxValue;
                ScheduledFinish.Date = DateTime.MinValue;
                foreach (Task task in ChildTasks)
                {
                    // Inactive children are skipped only while this summary is active. An inactive
                    // summary still spans its inactive children.
                    if (!task.IsActive && IsActive)
                    {
                        continue;
                    }

                    if (task.IsManual && task.Summary.Bool)
                    {
                        // For a manual summary child without a placeholder start, the earlier of
                        // its early and scheduled start counts. For example, early 3 March and
                        // scheduled 1 March contribute 1 March.
                        if (!task.PlaceholderStart)
                        {
                            DateTime dateTime = (task.EarlyStart.Date <= task.ScheduledStart.Date) ? task.EarlyStart.Date : task.ScheduledStart.Date;
                            if (ScheduledStart.Date > dateTime)
                            {
                                ScheduledStart.Date = dateTime;
                            }
                        }
                        else
                        {
                            if (ScheduledStart.Date > task.ScheduledStart.Date)
                            {
                                ScheduledStart.Date = task.ScheduledStart.Date;
                            }
                        }

                        // Mirrors the start case: without a placeholder finish, the later of early
                        // and scheduled finish counts toward this summary's finish.
                        if (!task.PlaceholderFinish)
                        {
                            DateTime dateTime2 = (task.EarlyFinish.Date >= task.ScheduledFinish.Date) ? task.EarlyFinish.Date : task.ScheduledFinish.Date;
                            if (ScheduledFinish.Date < dateTime2)
                            {
                                ScheduledFinish.Date = dateTime2;
                            }
                        }
                        else
                        {
                            if (ScheduledFinish.Date < task.ScheduledFinish.Date)
                            {
                                ScheduledFinish.Date = task.ScheduledFinish.Date;
                            }
                        }
                    }
                    else
                    {
                        // An automatic as-late-as-possible child contributes its late dates, and
                        // every other child contributes its early dates. A leveling delay moves
                        // the early start only when early dates are used.
                        bool flag = !task.IsManual && task.ConstraintType.Type == ConstraintTypeEnum.AS_LATE_AS_POSSIBLE;
                        DateTime t = (flag)? task.LateStart.Date: task.EarlyStart.Date;
                        DateTime t2 = (flag)? task.LateFinish.Date : task.EarlyFinish.Date;
                        if (!flag && task.hasLevelingDelay)
                        {
                            t = t.Add(task.LevelingDelay.Span());
                        }
                        if (ScheduledStart.Date > t)
                        {
                            ScheduledStart.Date = t;
                        }
                        if (ScheduledFinish.Date < t2)
                        {
                            ScheduledFinish.Date = t2;
                        }
                    }
                }

                // No child lowered the start or raised the finish, for example when every child
                // was skipped, so the summary falls back to its own early dates.
                if (ScheduledStart.Date == DateTime.MaxValue)
                {
                    ScheduledStart.Date = EarlyStart.Date;
                }

                if (ScheduledFinish.Date == DateTime.MinValue)
                {
                    ScheduledFinish.Date = EarlyFinish.Date;
                }
            }
            else
            {
                // ComputeDelayedStartPDM receives the early start and finish and may return a
                // different start, while the finish stays at EarlyFinish.
                if (ConstraintType.Type != ConstraintTypeEnum.AS_LATE_AS_POSSIBLE)
                {
                    DateTime date = EarlyStart.Date;
                    DateTime date2 = EarlyFinish.Date;
                    date = ComputeDelayedStartPDM(date, date2);
                    ScheduledStart.Date = date;
                    ScheduledFinish.Date = date2;
                }
                else
                {
                    ScheduledStart.Date = LateStart.Date;
                    ScheduledFinish.Date = LateFinish.Date;
                }
            }

            // For automatic tasks, Start and Finish are pointed at the scheduled date objects
            // themselves rather than given copies of their values.
            if (!IsManual) { Start = ScheduledStart; Finish = ScheduledFinish; }
        }

        /// <summary>
        /// Collects the span of all subtasks, placeholders included, for a summary's late dates.
        /// Manual subtasks contribute early dates and automatic ones contribute late dates. The
        /// start can only be lowered from MaxValue, and the finish only raised from this task's own
        /// EarlyFinish.
        /// </summary>
        private void GetLateDatesFromSubtasks(out DateTime start, out DateTime finish)
        {
            start = DateTime.MaxValue;
            finish = EarlyFinish.Date;
            List<Task> allSubtasks = GetAllSubtasksPDM(includePlaceholders: true);
            foreach (Task item in allSubtasks)
            {
                DateTime it;
                DateTime t3;
                if (item.IsManual)
                {
                    it = item.EarlyStart.Date;
                    t3 = item.EarlyFinish.Date;
                }
                else
                {
                    it = item.LateStart.Date;
                    t3 = item.LateFinish.Date;
                }

                if (start > it)
                {
                    start = it;
                }

                // A MaxValue late finish means the subtask has no real late finish yet, so it is
                // ignored rather than stretching the summary to the end of time.
                if (finish < t3 && t3 < DateTime.MaxValue)
                {
                    finish = t3;
                }
            }

            // The late start is never allowed before this summary's early start. A start still at
            // MaxValue, meaning no subtask existed, also falls back to EarlyStart.
            if (start == DateTime.MaxValue || start < EarlyStart.Date)
            {
                start = EarlyStart.Date;
            }

            if (finish == DateTime.MinValue)
            {
                finish = EarlyFinish.Date;
            }
        }

        /// <summary>
        /// Clearing hasSuccessorDeadline on all tasks first is needed because the per-task pass
        /// only ever sets the flag on predecessors. Without the reset, flags from a previous run
        /// would survive. An empty sequence returns before anything changes.
        /// </summary>
        public static void SetLateDatesPDM(MPPFile projectFile, IEnumerable<Task> tasks)
        {
            if (tasks.Count() == 0)
            {
                return;
            }

            foreach (Task task in tasks)
            {
                task.hasSuccessorDeadline = false;
            }

            foreach (Task task in tasks)
            {
                task.SetLateDatesPDM();
            }
        }

        /// <summary>
        /// Computes LateStart and LateFinish for this task. Summaries take the span of their
        /// children, and leaves work backwards from successors, the project finish and constraints.
        /// The result is then capped by the project finish and the deadline and overridden by
        /// actual dates. Null, subproject and inactive tasks are left untouched.
        /// </summary>
        public void SetLateDatesPDM()
        {
            if (IsNull)
            {
                return;
            }

            if (IsSubproject)
            {
                return;
            }

            if (Active != null && !Active.Bool)
            {
                return;
            }

            DateTime start = LateStart.Date;
            DateTime finish = LateFinish.Date;
            MPXCalendar calendar = GetCalendar();
            // Duration.MppValue is held in tenths of a minute, so a stored 4800 becomes 480
            // minutes (8 hours).
            TimeSpan span = TimeSpan.FromMinutes((double)(Duration.MppValue/10));
            if (Summary.Bool)
            {
                // A summary holding placeholders takes the earliest early start and latest early
                // finish of its manual descendants. With no manual descendants it keeps its own
                // early dates.
                if (HasPlaceholder)
                {
                    List<Task> list = ((IEnumerable<Task>)GetAllChildrenPDM()).Where((Task task) => task.IsManual).ToList();
                    if (!list.Any())
                    {
                        start = EarlyStart.Date;
                        finish = EarlyFinish.Date;
                    }
                    else
                    {
                        start = list[0].EarlyStart;
                        finish = list[0].EarlyFinish;
                        foreach (Task item in list)
                        {
                            if (start > item.EarlyStart.Date)
                            {
                                start = item.EarlyStart.Date;
                            }

                            if (finish < item.EarlyFinish.Date)
                            {
                                finish = item.EarlyFinish.Date;
                            }
                        }
                    }
                }
                else
                {
                    List<Task> allSubtasksPDM = GetAllSubtasksPDM();
                    start = DateTime.MaxValue;
                    finish = EarlyFinish.Date;
                    // The out parameters overwrite start and finish completely, so only
                    // GetLateDatesFromSubtasks decides the summary's late dates here.
                    GetLateDatesFromSubtasks(out start, out finish);
                }
            }
            else
            {
                List<MPPRelation> successorsLateDates = GetSuccessorsLateDates();
                // With no driving successors, the task is placed as late as the project allows: it
                // finishes on the project finish date, and its start is derived by passing the
                // negated duration to getDate.
                if (successorsLateDates.Count == 0)
                {
                    finish = ParentFile.ProjectHeader.FinishDate;
                    start = getDate(calendar, finish, span.Negate(), asStart: false);
                }
                else if (!PercentComplete.IsCompleted)
                {
                    // Completed tasks skip successor analysis, so their start stays at the stored
                    // LateStart. If that is MaxValue, the block below places them against the
                    // project finish.
                    LateDatesSuccesors(calendar, span, ref start, ref finish, successorsLateDates);
                }

                // Unstarted Tasks with no successors that drive it (not even to project)
                if (start == DateTime.MaxValue)
                {
                    finish = ParentFile.ProjectHeader.FinishDate;
                    // A manual parent's late finish caps the finish when it is earlier than the
                    // project finish.
                    Task manualParent = GetManualParent();
                    if (manualParent != null)
                    {
                        if ((manualParent.LateFinish.Date < finish))
                        {
                            finish = manualParent.LateFinish.Date;
                        }
                    }
                    start = getDate(calendar, finish, span.Negate(), asStart: false);
                }

                // Each check tests a different value of the same constraint type, so at most one
                // of these five branches runs. The start constraints move the start and derive the
                // finish, and the finish constraints do the reverse.
                if (m_ConstraintType.Type == ConstraintTypeEnum.MUST_START_ON)
                {
                    start = (DateTime)m_ConstraintDate;
                    finish = getDate(calendar, start, span, asStart: false);
                }

                if (m_ConstraintType.Type == ConstraintTypeEnum.START_NO_EARLIER_THAN && start < (DateTime)m_ConstraintDate)
                {
                    start = (DateTime)m_ConstraintDate;
                    finish = getDate(calendar, start, span, asStart: false);
                }

                if (m_ConstraintType.Type == ConstraintTypeEnum.START_NO_LATER_THAN && start > (DateTime)m_ConstraintDate)
                {
                    start = (DateTime)m_ConstraintDate;
                    finish = getDate(calendar, start, span, asStart: false);
                }

                if (m_ConstraintType.Type == ConstraintTypeEnum.MUST_FINISH_ON)
                {
                    finish = (DateTime)m_ConstraintDate;
                    start = getDate(calendar, finish, span.Negate(), asStart: false);
                }

                if (m_ConstraintType.Type == ConstraintTypeEnum.FINISH_NO_LATER_THAN && finish > (DateTime)m_ConstraintDate)
                {
                    finish = (DateTime)m_ConstraintDate;
                    start = getDate(calendar, finish, span.Negate(), asStart: false);
                }
            }

            // Only automatic leaf tasks with a positive duration are snapped to working time
            // through the calendar. Zero-duration tasks keep the exact computed instants.
            if (!IsManual && !Summary.Bool)
            {
                if(Duration.MppValue>0)
                {
                    start = calendar.getStart(start);
                    finish = calendar.getFinish(finish);
                }
            }

            LateStart.Date = start;
            LateFinish.Date = finish;
            if (!Summary.Bool)
            {
                // A leaf's late finish may not pass the project finish. Its start is then
                // rederived from the capped finish.
                if (LateFinish > ParentFile.ProjectHeader.FinishDate)
                {
                    LateFinish.Date = ParentFile.ProjectHeader.FinishDate;
                    LateStart.Date = getDate(calendar, LateFinish.Date, span.Negate(), asStart: false);
                }
                if (!IsManual)
                {
                    // A deadline earlier than the late finish pulls the finish back to the
                    // deadline. The flag is set so that predecessors inherit the deadline
                    // pressure.
                    if (Deadline != null && Deadline.Date != DateTime.MinValue
                        && LateFinish.Date > Deadline.Date)
                    {
                        LateFinish.Date = Deadline.Date;
                        LateStart.Date = getDate(calendar, LateFinish.Date, m_Duration.Span().Negate(), asStart: false);
                        hasSuccessorDeadline = true;
                    }
                }

                // A task under deadline pressure passes the flag to its automatic predecessors and
                // keeps a late finish that may be earlier than its early finish. Any other task
                // whose late finish falls before its early finish is reset to its early dates, so
                // its slack is never negative.
                if (hasSuccessorDeadline)
                {
                    foreach (MPPRelation relation in Predecessors)
                    {
                        if (!relation.RelTask.IsManual)
                        {
                            relation.RelTask.hasSuccessorDeadline = true;
                        }
                    }
                }
                else
                {
                    if (LateFinish.Date < EarlyFinish.Date)
                    {
                        LateStart.Date = EarlyStart.Date;
                        LateFinish.Date = EarlyFinish.Date;
                    }
                }
            }
            else
            {
                // Only non-empty manual summaries get the negative-slack reset. Automatic
                // summaries keep whatever span their children produced.
                if (IsManual && !IsEmpty)
                {
                    if (LateFinish.Date < EarlyFinish.Date)
                    {
                        LateStart.Date = EarlyStart.Date;
                        LateFinish.Date = EarlyFinish.Date;
                    }
                }
            }

            // The && operators bind before ||, so this reads as (automatic with progress, or
            // manual and completed) and not a summary. Recorded actual dates then replace the late
            // dates, and a task with an actual finish is marked not critical.
            if ((!IsManual && PercentComplete.Percent > 0 || (IsManual && PercentComplete.IsCompleted)) && !Summary.Bool)
            {
                if (m_ActualStart.Date != DateTime.MinValue)
                {
                    m_LateStart.Date = m_ActualStart.Date;
                }

                if (m_ActualFinish.Date != DateTime.MinValue)
                {
                    m_LateFinish.Date = m_ActualFinish.Date;
                    m_Critical.Bool = false;
                }
            }
        }

        /// <summary>
        /// Collects the relations that drive this task's late dates. These are its own successors
        /// plus those of every ancestor up to the root. Ancestors' start-to-start and
        /// start-to-finish links are skipped, and so are this task's own ones when it is manual.
        /// Links to tasks with placeholders are always dropped.
        /// </summary>
        internal List<MPPRelation> GetSuccessorsLateDates()
        {
            Task task = this;
            List<MPPRelation> list = new List<MPPRelation>();
            while (task != null)
            {
                foreach (MPPRelation item in task.Successors)
                {
                    if ((task.IsManual || task != this) && (item.Type == RelationEnum.START_START || item.Type == RelationEnum.START_FINISH))
                    {
                        continue;
                    }

                    if (item.RelTask.HasPlaceholder)
                    {
                        continue;
                    }
                    list.Add(item);
                }

                task = task.ParentTask;
                if (task == null)
                {
                    break;
                }
            }

            return list;
        }

        /// <summary>
        /// Lowers start and finish by each successor relation in turn. Start-based links (FS, SS,
        /// SF) win when they give an earlier start, and finish-finish wins when it gives an earlier
        /// finish. Because start and finish come in by ref, the incoming LateStart and LateFinish
        /// values act as the initial bounds.
        /// </summary>
        private void LateDatesSuccesors(MPXCalendar calendar, TimeSpan span, ref DateTime start, ref DateTime finish, IEnumerable<MPPRelation> relations)
        {

            foreach (MPPRelation item in relations)
            {
                DateTime dateTime = DateTime.MaxValue;
                DateTime dateTime2 = DateTime.MaxValue;
                // Successors at 100 percent complete impose no late-date limit, and continue here
                // moves on to the next relation.
                switch ((int)item.RelTask.PercentComplete)
                {
                    case 100:
                        continue;
                        
                }

                switch (item.Type)
                {
                    case RelationEnum.FINISH_START:
                        // The lag is stored in tenths of a minute and is subtracted. A lag of 1200
                        // moves the successor's late start back 120 minutes. For non-elapsed lags,
                        // the successor's completed share of its duration is added back: 50
                        // percent of 4800 adds 240 minutes.
                        if (item.Duration.IsElapsed())
                        {
                            dateTime2 = item.RelTask.LateStart.Date + TimeSpan.FromMinutes((double)(-item.Duration.MppValue)/10);
                        }
                        else
                        {
                            dateTime2 = getDate(calendar, item.RelTask.LateStart, TimeSpan.FromMinutes((double)(-item.Duration.MppValue)/10) + TimeSpan.FromMinutes((double)item.RelTask.PercentComplete.Percent / 100d * item.RelTask.Duration.MppValue / 10d), asStart: false);
                        }

                        // The finish is fixed from the link, and the start comes from passing the
                        // negated duration to getDate. Both are adopted only when the start is
                        // earlier than the best one so far.
                        dateTime = getDate(calendar, dateTime2, span.Negate(), asStart: false);
                        if (start > dateTime)
                        {
                            start = dateTime;
                            finish = dateTime2;
                        }

                        break;
                    case RelationEnum.START_START:
                        // A started successor on a start-start link with no positive lag no longer
                        // constrains this task's start.
                        if ((int)item.RelTask.PercentComplete > 0 && item.Duration.MppValue <= 0)
                        {
                            continue;
                        }

                        if (item.Duration.IsElapsed())
                        {
                            dateTime = item.RelTask.LateStart.Date + TimeSpan.FromMinutes((double)(-item.Duration.MppValue)/10);
                        }
                        else
                        {
                            dateTime = getDate(calendar, item.RelTask.LateStart, TimeSpan.FromMinutes((double)(-item.Duration.MppValue)/10) + TimeSpan.FromMinutes((double)item.RelTask.PercentComplete.Percent / 100d * item.RelTask.Duration.MppValue / 10d), asStart: false);
                        }

                        dateTime2 = getDate(calendar, dateTime, span, asStart: false);
                        if (start > dateTime)
                        {
                            start = dateTime;
                            finish = dateTime2;
                        }

                        break;
                    case RelationEnum.START_FINISH:
                        // Any progress on the successor removes a start-finish link from
                        // consideration.
                        if ((int)item.RelTask.PercentComplete > 0)
                        {
                            continue;
                        }
                        
                        if (item.Duration.IsElapsed())
                        {
                            dateTime = item.RelTask.LateFinish.Date + TimeSpan.FromMinutes((double)(-item.Duration.MppValue)/10);
                        }
                        else
                        {
                            // Unlike the start-based cases, no completed share of the successor's
                            // duration is added here, so only the lag moves the date.
                            dateTime = getDate(calendar, item.RelTask.LateFinish, TimeSpan.FromMinutes((double)(-item.Duration.MppValue)/10), asStart: false);
                        }

                        dateTime2 = getDate(calendar, dateTime, span, asStart: false);
                        if (start > dateTime)
                        {
                            start = dateTime;
                            finish = dateTime2;
                        }

                        break;
                    case RelationEnum.FINISH_FINISH:
                        if (item.Duration.IsElapsed())
                        {
                            dateTime2 = item.RelTask.LateFinish.Date + TimeSpan.FromMinutes((double)(-item.Duration.MppValue)/10);
                        }
                        else
                        {
                            dateTime2 = getDate(calendar, item.RelTask.LateFinish, TimeSpan.FromMinutes((double)(-item.Duration.MppValue)/10), asStart: false);
                        }

                        dateTime = getDate(calendar, dateTime2, span.Negate(), asStart: false);
                        // Finish-finish links compare on finish, not on start as the other types
                        // do. The pair is taken only when the proposed finish is strictly earlier
                        // than the current one.
                        if (!(finish > dateTime2))
                        {
                            continue;
                        }

                        start = dateTime;
                        finish = dateTime2;
                        // A proposed finish beyond the project finish is clamped, and the start is
                        // rederived from the clamped value.
                        if (finish > ParentFile.ProjectHeader.FinishDate)
                        {
                            finish = ParentFile.ProjectHeader.FinishDate;
                            start = getDate(calendar, finish, span.Negate(), asStart: false);
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Sets the scheduled dates of a manual task. The sources are tried in priority order:
        /// actual dates, then a must-start-on or must-finish-on constraint, and otherwise the
        /// project start, moved by a manual parent, widened by children or replaced by
        /// ComputeEarlyDatesPDM, and then bounded by soft constraints. Automatic and null tasks
        /// return at once.
        /// </summary>
        public void CalculateScheduledDatesForManual()
        {
            if (IsNull || !IsManual)
            {
                return;
            }

            DateTime start = ParentFile.ProjectHeader.StartDate;
            DateTime finish = DateTime.MinValue;
            bool fromStart = false;
            bool fromFinish = false;
            // An actual start with no actual finish leaves finish at MinValue. The check near the
            // end then derives the finish from the start plus the duration.
            if (ActualStart.Date != DateTime.MinValue)
            {
                start = ActualStart.Date;
                fromStart = true;
                if (ActualFinish.Date != DateTime.MinValue)
                {
                    finish = ActualFinish.Date;
                    fromFinish = true;
                }
            }
            else
            {
                if (ConstraintType.Type == ConstraintTypeEnum.MUST_START_ON)
                {
                    start = ConstraintDate.Date;
                    finish = GetDateStartingFrom(start, Duration.Span());
                    fromStart = true;
                }
                else
                {
                    if (ConstraintType.Type == ConstraintTypeEnum.MUST_FINISH_ON)
                    {
                        finish = ConstraintDate.Date;
                        start = GetDateStartingFrom(finish, Duration.Span().Negate());
                        fromFinish = true;
                    }
                }
            }

            if (!fromStart && !fromFinish)
            {
                MPXCalendar calendar = GetCalendar();
                // Under an automatic parent, the default start from the project start is snapped
                // to working time first.
                if (ParentTask != null && !ParentTask.IsManual && !fromStart)
                {
                    start = calendar.getStart(start);
                }

                Task manualParent = GetManualParent();
                if (manualParent != null)
                {
                    // A manual parent replaces the start with its own scheduled start, unless all
                    // three of its placeholder flags are set.
                    if (!manualParent.PlaceholderStart || !manualParent.PlaceholderFinish || !manualParent.PlaceholderDuration)
                    {
                        start = manualParent.ScheduledStart.Date;
                    }
                }

                
                finish = GetDateStartingFrom(start, Duration.Span());
                // A manual summary's span grows to cover the early dates of its non-null, active
                // children. A child whose start, finish and duration are all placeholders is left
                // out.
                if (Summary.Bool)
                {
                    
                    foreach (Task childTask in ChildTasks)
                    {
                        if (childTask.IsNull || childTask.Active != null && !childTask.Active.Bool || childTask.PlaceholderStart && childTask.PlaceholderFinish && childTask.PlaceholderDuration)
                        {
                            continue;
                        }

                        if (childTask.EarlyStart.Date < start)
                        {
                            start = childTask.EarlyStart.Date;
                        }

                        if (childTask.EarlyFinish.Date > finish)
                        {
                            finish = childTask.EarlyFinish.Date;
                        }
                    }
                }
                else
                {
                    DateTime calculateStart = start;
                    DateTime calculateFinish = finish;
                    bool fromStart2 = false;
                    bool forswitching = false;
                    ComputeEarlyDatesPDM(out calculateStart, out calculateFinish, ref fromStart2, out forswitching, start, finish);
                    
                    // ComputeEarlyDatesPDM signals no result with a MinValue start, and in that
                    // case the dates computed above are kept.
                    if (calculateStart!= DateTime.MinValue)
                    {
                        start = calculateStart;
                        finish = calculateFinish;
                    }
                }

                // The soft constraints act only when violated. For example, a
                // start-no-earlier-than constraint of 5 May with a computed start of 2 May moves
                // the start to 5 May and rederives the finish from the duration.
                switch (ConstraintType.Type)
                {
                    case ConstraintTypeEnum.START_NO_EARLIER_THAN:
                        if (start < ConstraintDate.Date)
                        {
                            start = ConstraintDate.Date;
                            finish = GetDateStartingFrom(start, Duration.Span());
                        }
                        break;
                    case ConstraintTypeEnum.START_NO_LATER_THAN:
                        if (start > ConstraintDate.Date)
                        {
                            start = ConstraintDate.Date;
                            finish = GetDateStartingFrom(start, Duration.Span());
                        }
                        break;
                    case ConstraintTypeEnum.FINISH_NO_EARLIER_THAN:
                        if (finish < ConstraintDate.Date)
                        {
                            finish = ConstraintDate.Date;
                            start = GetDateStartingFrom(finish, Duration.Span().Negate());
                        }
                        break;
                    case ConstraintTypeEnum.FINISH_NO_LATER_THAN:
                        if (finish > ConstraintDate.Date)
                        {
                            finish = ConstraintDate.Date;
                            start = GetDateStartingFrom(finish, Duration.Span().Negate());
                        }
                        break;
                }
            }

            // Sentinel values mean nothing produced a real date, so the task falls back to its
            // early dates. After that, a finish that is still missing is derived from the start
            // and the duration.
            if (start == DateTime.MinValue || start == DateTime.MaxValue)
            {
                start = EarlyStart.Date;
                finish = EarlyFinish.Date;
            }

            if (finish == DateTime.MinValue || finish == DateTime.MaxValue)
            {
                finish = GetDateStartingFrom(start, Duration.Span());
            }

            // When ScheduledStart equals Start, ScheduledStart is given a fresh MPPDate rather
            // than having its Date set. This leaves whatever object Start holds unchanged. The
            // finish below follows the same rule.
            if((IsManual)&&!PlaceholderStart && ScheduledStart ==Start)
            {
                ScheduledStart = new MPPDate(ParentFile,start);
            }
            else
            {
                ScheduledStart.Date = start;
            }

            if ((IsManual) && (!PlaceholderFinish) && (ScheduledFinish == Finish))
            {
                ScheduledFinish = new MPPDate(ParentFile,finish);
            }
            else
            {
                ScheduledFinish.Date = finish;
            }
        }

        /// <summary>
        /// Lists descendants for inspection, recursing only into manual summaries. Each child is
        /// listed unless it is a manual summary whose start, finish and duration are all
        /// placeholders.
        /// </summary>
        public List<Task> GetAllSubtasksPDMTest()
        {
            List<Task> list = new List<Task>();
            foreach (Task childTask in ChildTasks)
            {
                if (!(childTask.IsManual && childTask.Summary.Bool && childTask.PlaceholderStart
                    && childTask.PlaceholderFinish && childTask.PlaceholderDuration))
                {
                    list.Add(childTask);
                }

                if (childTask.IsManual && childTask.Summary.Bool)
                {
                    list.AddRange(childTask.GetAllSubtasksPDMTest());
                }
            }

            return list;
        }

        /// <summary>
        /// Recurses into every child at every depth, whether or not that child was listed.
        /// Placeholder children are listed only when includePlaceholders is true or their
        /// ManualStartText is null.
        /// </summary>
        public List<Task> GetAllSubtasksPDM(bool includePlaceholders = false)
        {
            List<Task> list = new List<Task>();
            foreach (Task childTask in ChildTasks)
            {
                if (includePlaceholders || !childTask.HasPlaceholder || (childTask.HasPlaceholder && childTask.ManualStartText == null && childTask.ManualStartText == null))
                {
                    list.Add(childTask);
                }

               list.AddRange(childTask.GetAllSubtasksPDM(includePlaceholders));
            }

            return list;
        }

        /// <summary>
        /// Returns all descendants in depth-first pre-order: each child comes before its own
        /// subtree.
        /// </summary>
        public List<Task> GetAllChildrenPDM()
        {
            List<Task> list = new List<Task>();
            foreach (Task childTask in ChildTasks)
            {
                list.Add(childTask);
                list.AddRange(childTask.GetAllChildrenPDM());
            }

            return list;
        }

        /// <summary>
        /// Returns this task's predecessor links plus those inherited from automatic ancestors. The
        /// walk stops at the first manual ancestor or at an ancestor whose ID is 0. Links from
        /// placeholder tasks are always dropped.
        /// </summary>
        public List<MPPRelation> GetAllPredecessors2PDM()
        {
            List<MPPRelation> list = new List<MPPRelation>();

            foreach (MPPRelation item in Predecessors)
            {
                if(!item.RelTask.HasPlaceholder)
                list.Add(item);
            }

            for (Task task = ParentTask; task != null && task.ID != 0; task = task.ParentTask)
            {
                if (task.IsManual)
                    break;
                if (task.Predecessors.Count() > 0 && !task.IsManual)
            {
                    foreach (MPPRelation relation in task.Predecessors)
                {
                        if (!relation.RelTask.HasPlaceholder)
                    {
                        list.Add(relation);
                    }
                }
            }
            }

            return list;
        }

        /// <summary>
        /// Returns this task's successor links plus the links of the nearest ancestor that has at
        /// least one successor without a placeholder. Ancestors above that one are not visited.
        /// </summary>
        public List<MPPRelation> GetAllSuccessors2PDM()
        {
            List<MPPRelation> list = new List<MPPRelation>();
            foreach (MPPRelation successor in Successors)
            {
                if (!successor.RelTask.HasPlaceholder)
                    list.Add(successor);
            }

            //add "summary" relations 
            for (Task task = ParentTask; task != null; task = task.ParentTask)
            {
                bool countFlag = false;
                if (task.Successors.Count() > 0)
                {
                    foreach (MPPRelation relation in task.Successors)
                    {
                        if (!relation.RelTask.HasPlaceholder)
                        {
                            countFlag = true;
                            list.Add(relation);
                        }
                    }
                }
                if (countFlag)
                    break;
            }
            return list;
        }

        /// <summary>
        /// Walks up the parent chain comparing UniqueID. A task is therefore not a subtask of
        /// itself, and a root task is not a subtask of anything.
        /// </summary>
        internal bool IsSubtaskOf(Task task)
        {
            for (Task task2 = ParentTask; task2 != null; task2 = task2.ParentTask)
            {
                if (task.UniqueID == task2.UniqueID)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Creates a light copy that carries only the file, parent, UniqueID and ID. All other task
        /// data stays at the values of a new Task.
        /// </summary>
        public object Clone()
        {
            return new Task
            {
                ParentFile = ParentFile,
                ParentTask = ParentTask,
                UniqueID = UniqueID,
            ID=ID
            };
        }

        /// <summary>
        /// Copies every field index from 0 through 1335 inclusive through MPPFields getters and
        /// setters. ParentFile is assigned first, before any field is set.
        /// </summary>
        public Task CloneTask()
        {
            Task task = new Task();
            task.ParentFile = ParentFile;
            for (int i = 0; i <= 1335; i++)
            {
                object taskPropertyValue = MPPFields.GetTaskPropertyValue(i, this);
                MPPFields.SetTaskPropertyValue(i, task, taskPropertyValue);
            }

            return task;
        }

        public bool IsFixed
        {
            get
            {
                return IsSubproject || IsSubprojectTask;
            }
        }

        /// <summary>
        /// Rejects a link when it would join a task to itself, or when this task is an ancestor of
        /// task (matched by ID). It also rejects a link when appending task's ID to this task's
        /// predecessor text parses back to the unchanged list, or when the file reports a cycle
        /// between the two.
        /// </summary>
        public bool CanBePredecessorOf(Task task)
        {
            if (this == task)
            {
                return false;
            }

            if (task.ParentTask != null)
            {
                HashSet<int> idSet = new HashSet<int>();

                Task pTask = task.ParentTask;
                while (pTask != null)
                {
                    idSet.Add(pTask.ID);
                    pTask = pTask.ParentTask;
                }

                if (idSet.Contains(this.ID))
                {
                    return false;
                }
            }

            // adding one more predecessor
            MPPRelationList relationList = new MPPRelationList(m_parentfile, m_Predecessors.ToString() + "," + task.ID.ToString(), null);
            // comparing with current predecessor list
            if (relationList.ToString() == m_Predecessors.ToString())
            {
                return false;
            }

            if (m_parentfile.CheckForCicles(task, this))
            {
                return false;
            }
            return true;
        }

        public bool IsPredecessorOf(Task task)
        {
            return task.Predecessors.Contains(this);
        }

        /// <summary>
        /// Applies the same checks as CanBePredecessorOf, but on the successor text: self-links,
        /// ancestry by ID, an unchanged reparsed list and a reported cycle all give false.
        /// </summary>
        public bool CanBeSuccessorOf(Task task)
        {
            if (this == task)
            {
                return false;
            }
            if (task.ParentTask != null)
            {
                HashSet<int> idSet = new HashSet<int>();

                Task pTask = task.ParentTask;
                while (pTask != null)
                {
                    idSet.Add(pTask.ID);
                    pTask = pTask.ParentTask;
                }

                if (idSet.Contains(this.ID))
                {
                    return false;
                }
            }

            // adding one more successor
            MPPRelationList relationList = new MPPRelationList(m_parentfile, m_Successors.ToString() + "," + task.ID.ToString(), null);
            // comparing with current successor list
            if (relationList.ToString() == m_Successors.ToString())
            {
                return false;
            }

            if (m_parentfile.CheckForCicles(task, this))
            {
                return false;
            }
            return true;
        }

        public bool IsSuccessorOf(Task task)
        {
            return task.Successors.Contains(this);
        }

        /// <summary>
        /// Recomputes a manual task's early dates with ComputeEarlyDatesPDM, starting from MinValue
        /// and the current early finish. A non-MinValue result is written to both the early and the
        /// current dates.
        /// </summary>
        private void ChangeEarlyDatesForManual()
        {
            DateTime earlyCalculatedStart = DateTime.MinValue;
            DateTime earlyCalculatedFinish = DateTime.MinValue;
            bool forward = false;
            bool forcalculate = false;
            ComputeEarlyDatesPDM(out earlyCalculatedStart, out earlyCalculatedFinish, ref forward, out forcalculate, DateTime.MinValue, (DateTime)m_EarlyFinish);
            if (earlyCalculatedStart != DateTime.MinValue)
            {
                m_Start.Date = m_EarlyStart.Date = earlyCalculatedStart;
                m_Finish.Date = m_EarlyFinish.Date = earlyCalculatedFinish;
            }

            // For a task already in progress with a recorded actual start, the actual start
            // follows the new Start, and SetMetrics is then called to refresh values that depend
            // on the dates.
            if (PercentComplete != null && PercentComplete.Percent != 0m && ActualStart != null && ActualStart.Date != DateTime.MinValue)
            {
                ActualStart.Date = Start.Date;
                SetMetrics();
            }
        }
    }
}
