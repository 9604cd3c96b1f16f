using Newtonsoft.Json;
using ValdeTra.Mpp;
using ValdeTra.src.schedule;
using ValdeTra.src.schedule.MultipleBaselines;
using ValdeTra.Support.Collections;
using System;
using System.Collections.Generic;

namespace ValdeTra.Mpp
{
    public partial class Task : ValdeTra.Support.Collections.ICloneable, IDisposable
    {
        public bool IsDisposed { get; private set; } = false;

        /// <summary>
        /// Custom and computed WBS codes both start as empty strings, not null, so callers can
        /// compare or concatenate them without a null check.
        /// </summary>
        private String m_CustomWBS = "";
        private String m_ComputedWBS = "";
        /// <summary>
        /// Set to a fresh Guid for every instance that is created, so two tasks never share one
        /// unless code assigns it afterwards.
        /// </summary>
        public Guid GUID = Guid.NewGuid();
        /// <summary>
        /// DateTime.MinValue stands for "no complete-through date"; the bar code for codes 119 and
        /// 372 tests CompleteThrough against MinValue to collapse the bar.
        /// </summary>
        private DateTime m_CompleteThrough = DateTime.MinValue;

        public String TooltipText = "";
        public String BaselineTooltipText = "";

        private int m_OldUniqueID = 0;

        private bool m_IsSubproject = false;
        private bool m_IsSubprojectTask = false;
        private bool m_IsSubprojectLoaded = false;
        private string m_SubprojectName = "";
        private SubprojectInfo m_SubPrjInfo = null;

        internal SubprojectInfo IsFromSubProject = null;

        private bool m_IsCreatedByAGroupStyle = false;

        public ArrayList Nulls = new ArrayList();
        /// <summary>
        /// Starts true, so a new task is marked dirty for overallocation until other code clears
        /// the flag.
        /// </summary>
        internal bool m_IsDirtyOverallocated = true;

        public String TimelineTooltip = "";

        internal string autoWBS = "";
        internal bool hasSuccessorDeadline = false;
        internal bool hasPredecessorALAP = false;
        /// <summary>
        /// Two separately cached calendars, one for general use and one for duration work; both
        /// start null.
        /// </summary>
        private MPXCalendar m_CachedTaskCalendar = null;
        private MPXCalendar m_CachedTaskCalendarForDuration = null;

        public System.Collections.Generic.List<BaselineFieldPair> ManuallySetBaselineFields { get; set; } = new List<BaselineFieldPair>();
        internal System.Collections.Generic.List<Task.Split> m_splits = new System.Collections.Generic.List<Task.Split>();
        public Task()
        {
            Init();
        }
        /// <summary>
        /// Creates every collection, so no list or table is null after construction, and sets the
        /// default row height of 17. The six Metrics values become NaN, so until a layout pass
        /// fills them, any bar built from Metrics fails the NaN checks in SetDrawStartFinish and is
        /// not drawn.
        /// </summary>
        private void Init()
        {
            m_ResourceGroup = new MPPTextList();
            m_ResourceInitials = new MPPTextList();
            m_ResourceNames = new MPPTextList();
            m_ResourcePhonetics = new MPPTextList();
            m_styles = new Hashtable();
            m_children = new System.Collections.Generic.List<Task>();
            m_assignments = new ArrayList();
            m_height = 17;
            Metrics.Start
                = Metrics.Finish
                = Metrics.Deadline
                = Metrics.CompleteThrough
                = Metrics.BaselineStart
                = Metrics.BaselineFinish
                = double.NaN;

            Metrics.ShapeStart = new Dictionary<string, int>();
            Metrics.ShapeMiddle = new Dictionary<string, int>();
            Metrics.ShapeFinish = new Dictionary<string, int>();
            
            m_RollupTasks = new List<Task>();
            m_Splits = new ArrayList();
            m_BaselineSplits = new ArrayList();
            m_TPDList = new TaskTPDCollection(this);
            m_Baseline_TPDList = new TaskTPDCollection(this);
            m_LinkColor = new System.Collections.Generic.Dictionary<string, MPPColor>();
            m_LinkRow = new Hashtable();
            m_Highlighted = new ArrayList();
            m_ParentItem = new Hashtable();
            m_islast = false;
            m_ProgressLineStart = new ProgressLineInfo(this);
            m_Predecessors = new MPPRelationList();
            m_Successors = new MPPRelationList();
        }
        /// <summary>
        /// Builds a child task under parent. When AutoOutlineLevel is on, parent must be non-null
        /// because its OutlineLevel is read, and the child goes one level deeper. Each Auto flag of
        /// the file decides whether the outline number, level, unique ID and ID are assigned here
        /// or left to the caller. New tasks get a creation time of now and start auto-scheduled.
        /// </summary>
        public Task(MPPFile _file, Task parent)
        {
            ProgressLineStart = new ProgressLineInfo(this);
            Init();
            m_parent = parent;
            m_parentfile = _file;
            if (_file.AutoOutlineNumber)
            {
                generateOutlineNumber(_file, parent);
            }
            if (_file.AutoOutlineLevel)
            {
                OutlineLevel = parent.OutlineLevel + 1;
            }
            if (_file.AutoTaskUniqueID)
            {
                UniqueID = _file.TaskUniqueID;
            }
            if (_file.AutoTaskID)
            {
                ID = _file.TaskID;
            }
            Status = new MPPStatus(_file);
            Created = new MPPDate(_file, DateTime.Now);
            TaskMode = new MPPTaskMode(_file, MPPTaskModeEnum.AUTO_SCHEDULED);
        }
        /// <summary>
        /// Builds a top-level task with no parent: the outline number is generated against null and
        /// the level is 1. Unlike the parent constructor, it sets no Created date and no TaskMode,
        /// so IsManual stays false until a mode is assigned.
        /// </summary>
        internal Task(MPPFile _file)
        {
            ProgressLineStart = new ProgressLineInfo(this);
            Init();
            m_parentfile = _file;
            if (_file.AutoOutlineNumber)
            {
                generateOutlineNumber(_file, null);
            }
            if (_file.AutoOutlineLevel)
            {
                OutlineLevel = 1;
            }
            if (_file.AutoTaskUniqueID)
            {
                UniqueID = _file.TaskUniqueID;
            }
            if (_file.AutoTaskID)
            {
                ID = _file.TaskID;
            }
            Status = new MPPStatus(_file);
        }
        /// <summary>
        /// Sorts a shallow copy of the assignment list, so the stored order of m_assignments is
        /// left as it is and the same assignment objects are shared.
        /// </summary>
        public ArrayList ResourceAssignmentsSorted()
        {
            ArrayList sorted = (ArrayList)m_assignments.Clone();
            sorted.Sort(new ResourceAssignmentComparer());
            return sorted;
        }
        /// <summary>
        /// Joins the resource unique IDs of all assignments with commas and skips negative IDs. For
        /// IDs 3, -1 and 7 the result is "3,7"; with no assignments, or only negative IDs, it is an
        /// empty string.
        /// </summary>
        internal virtual String ResourceUniqueIDs
        {
            get
            {
                String result = "";
                foreach (ResourceAssignment ra in (ArrayList)ResourceAssignments)
                {
                    if (ra.ResourceUniqueID < 0) continue;
                    if (result != "") result += ",";
                    result += ra.ResourceUniqueID;
                }
                return result;
            }
        }
        /// <summary>
        /// Converts the RTF notes to plain text lazily and caches the result. The conversion runs
        /// only while the cache is null and RTF notes exist. Setting null therefore forces a fresh
        /// conversion on the next read, and a set value is returned as it is.
        /// </summary>
        public virtual String NotesText
        {
            get
            {
                if (m_notestext == null && m_Notes != null)
                    m_notestext = MPPFile.RtfToText(m_Notes);
                return m_notestext;
            }
            set
            {
                m_notestext = value;
            }
        }
        /// <summary>
        /// A task with unique ID 0 is hidden only when the project header turns the project summary
        /// off. Any other task is hidden when some ancestor in the VisibleParentTask chain is
        /// collapsed. The walk stops if a task names itself as its own visible parent, which would
        /// otherwise loop forever.
        /// </summary>
        public bool IsHidden
        {
            get
            {
                if (UniqueID == 0)
                {
                    return !ParentFile.ProjectHeader.ShowProjectSummaryTask;
                }
                Task t = VisibleParentTask;
                while (t != null)
                {
                    if (t == t.VisibleParentTask) break;
                    if (t.Collapsed) return true;
                    t = t.VisibleParentTask;
                }
                return false;
            }
        }
        /// <summary>
        /// Same answer as IsUnscheduled: true when at least one of duration, start or finish is a
        /// placeholder.
        /// </summary>
        public bool HasPlaceholder
        {
            get
            {
                return IsUnscheduled;
            }
        }
        public bool IsUnscheduled
        {
            get
            {
                return (PlaceholderDuration ||
                    PlaceholderStart) ||
                    PlaceholderFinish;
            }
        }
        /// <summary>
        /// True only when all three placeholders are set, while IsUnscheduled needs just one.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return (PlaceholderDuration && PlaceholderStart && PlaceholderFinish);
            }
        }
        /// <summary>
        /// Compares the manual texts with string.Empty, so a null text is not treated as blank.
        /// </summary>
        public bool IsBlank
        {
            get
            {
                return (m_ManualDurationText == string.Empty && m_ManualStartText == string.Empty && m_ManualFinishText == string.Empty);
            }
        }
        public bool IsManual
        {
            get
            {
                // A missing task mode counts as not manual, so new tasks without a mode behave as
                // auto-scheduled here.
                return (m_TaskMode != null && m_TaskMode.TaskMode == MPPTaskModeEnum.MANUALLY_SCHEDULED);
            }
        }
        public bool IsFixedDuration
        {
            get
            {
                return (m_Type != null && m_Type.TaskType == MPPTaskTypeEnum.FIXED_DURATION);
            }
        }
        internal bool IsFixedWork
        {
            get
            {
                return (m_Type != null && m_Type.TaskType == MPPTaskTypeEnum.FIXED_WORK);
            }
        }
        internal bool IsFixedUnits
        {
            get
            {
                return (m_Type != null && m_Type.TaskType == MPPTaskTypeEnum.FIXED_UNITS);
            }
        }
        internal bool IsSummary
        {
            get
            {
                return (m_Summary != null && m_Summary.Bool);
            }
        }
        /// <summary>
        /// Unlike the other flags, a null Active field counts as active.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return (m_Active == null || m_Active.Bool);
            }
        }
        public bool IsGroup
        {
            get
            {
                return (m_UniqueID < 0);
            }
        }
        public bool IsCreatedByAGroupStyle
        {
            get
            {
                return m_IsCreatedByAGroupStyle;
            }
            set
            {
                m_IsCreatedByAGroupStyle = value;
            }
        }
        /// <summary>
        /// Walks the ParentTask chain, not VisibleParentTask as IsHidden does, and has no
        /// self-reference guard, so it relies on the chain ending in null.
        /// </summary>
        internal bool HasACollapsedParent
        {
            get
            {
                Task parent = ParentTask;
                while (parent != null)
                {
                    if (parent.Collapsed) return true;
                    parent = parent.ParentTask;
                }
                return false;
            }
        }
        /// <summary>
        /// Recomputes the cached _IsUnassigned field on every read. Null and summary tasks are
        /// never unassigned. Any other task is unassigned only if it has assignments and none of
        /// them has both a Resource and a Task set. A task with no assignments at all therefore
        /// reports false.
        /// </summary>
        public bool IsUnassigned
        {
            get
            {
                _IsUnassigned = false;
                if (!IsNull && !Summary.Bool)
                {
                    bool updateField = ResourceAssignments.Count > 0;
                    if (updateField) 
                    {

                        foreach (ResourceAssignment ass in ResourceAssignments) 
                            if (ass.Resource != null && ass.Task != null) 
                        {
                            updateField = false;
                            break;
                        }
                    }
                    _IsUnassigned = updateField;
                }
                return _IsUnassigned;
            }
        }

        /// <summary>
        /// Widens the recorded horizontal extent to cover a new bar. DrawStart of 0 is treated as
        /// unset and replaced, otherwise the smaller start wins, and the larger finish wins. Offset
        /// and height are overwritten with the latest values. For a milestone both ends move 5
        /// further out, for example 100 to 120 becomes 95 to 125.
        /// </summary>
        public void SetDrawProps(int mDS, int mDF, MPPPoint mDO, int mDH, bool mMilestone)
        {
            if (DrawStart == 0) DrawStart = mDS;
            else if (DrawStart > mDS) DrawStart = mDS;
            if (DrawFinish < mDF) DrawFinish = mDF;
            DrawOffset = mDO;
            DrawHeight = mDH;
            if (mMilestone)
            {
                DrawStart -= 5;
                DrawFinish += 5;
            }
        }
        /// <summary>
        /// Horizontal extent in drawing units, kept up to date by SetDrawProps; a value of 0 counts
        /// as not yet set.
        /// </summary>
        public int DrawStart = 0;
        public int DrawFinish = 0;
        public MPPPoint DrawOffset = new MPPPoint(0, 0);
        public MPPPoint? TimelineOffset = null;
        public int DrawHeight = 0;
        /// <summary>
        /// -1 marks a bar text length that has not been measured yet.
        /// </summary>
        public int LeftBarTextLength = -1;
        public int RightBarTextLength = -1;

        /// <summary>
        /// Moves a date by whole weekdays, jumping over Saturdays and Sundays only; no project
        /// calendar is consulted. The constant is the number of ticks in one day. A Friday moved by
        /// 1 lands on Saturday, then Sunday, then the following Monday. Minus 1 from a Monday
        /// passes Sunday and Saturday to reach Friday. With 0 the loop does not run and the date is
        /// returned unchanged, even on a weekend.
        /// </summary>
        private DateTime AddDays(DateTime date, int days)
        {
            int multiply = (days > 0) ? 1 : -1;
            days = days * multiply;
            const Int64 oneDay = 864000000000L;
            Int64 oneDayStep = oneDay * multiply;
            Int64 dateTicks = date.Ticks;
            for (int i = 0; i < days; i++)
            {
                dateTicks += oneDayStep;
                // The day is taken straight from the tick count and compared with DayOfWeek
                // values, which avoids building a DateTime on each step.
                int day = MPXCalendar.GetDayOfWeekFromTicks(dateTicks);
                while (day == ((int)DayOfWeek.Saturday) || day == ((int)DayOfWeek.Sunday))
                {
                    dateTicks += oneDayStep;
                    day = MPXCalendar.GetDayOfWeekFromTicks(dateTicks);
                }
            }
            return new DateTime(dateTicks);
        }

        /// <summary>
        /// Maps a bar style's from and to codes to task dates and returns each as days after
        /// EarliestStart, scaled by mStep. Unknown codes leave a value at NaN, and the method
        /// returns true only if both ends are numbers after the suppression rules below. Codes that
        /// read Metrics use the stored values as they are, with no subtraction of EarliestStart.
        /// </summary>
        public static bool SetDrawStartFinish(Task mTask, out double mStart, out double mFinish, int mStyleFrom, int mStyleTo, float mStep, bool mShowDeadline)
        {
            mStart = double.NaN;
            mFinish = double.NaN;
            // From codes 21 and 22 fall through without setting mStart, so any style that starts
            // from them gets a NaN start and returns false.
            switch (mStyleFrom)
            {
                case 52:
                    mStart = (mTask.Start1.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 55:
                    mStart = (mTask.Start2.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 58:
                    mStart = (mTask.Start3.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 61:
                    mStart = (mTask.Start4.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 64:
                    mStart = (mTask.Start5.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 282:
                    mStart = (mTask.Start6.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 284:
                    mStart = (mTask.Start7.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 286:
                    mStart = (mTask.Start8.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 288:
                    mStart = (mTask.Start9.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 53:
                    mStart = (mTask.Finish1.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 56:
                    mStart = (mTask.Finish2.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 59:
                    mStart = (mTask.Finish3.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 62:
                    mStart = (mTask.Finish4.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 65:
                    mStart = (mTask.Finish5.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 283:
                    mStart = (mTask.Finish6.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 285:
                    mStart = (mTask.Finish7.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 287:
                    mStart = (mTask.Finish8.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 289:
                    mStart = (mTask.Finish9.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 37:
                    mStart = (mTask.EarlyStart.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 38:
                    mStart = (mTask.EarlyFinish.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 39:
                    mStart = (mTask.LateStart.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 40:
                    mStart = (mTask.LateFinish.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 42:
                    mStart = (mTask.ActualFinish.Date - mTask.EarliestStart).TotalDays;
                    break;
                // Starts at ActualStart and moves forward by the completed share of the span
                // between the actual dates. For example, ActualStart 10 days after EarliestStart,
                // actual dates 4 days apart and 50 percent complete give 10 + 4 × 0.5 = 12.
                case 32:
                    mStart = (mTask.ActualStart.Date - mTask.EarliestStart).TotalDays;
                    mStart += ((double)(mTask.ActualFinish.Date - mTask.ActualStart.Date).TotalDays) * (double)mTask.PercentComplete.Percent / 100d;
                    break;
                case 21:
                    break;
                // A start is produced only for negative total slack; the task Start is moved back
                // by that many weekdays. The cast truncates any fraction, and the duration is used
                // as stored without converting its units.
                case 116:
                    if (mTask.TotalSlack.Duration < 0)
                        mStart = (mTask.AddDays(mTask.Start.Date, (int)mTask.TotalSlack.Duration) - mTask.EarliestStart).TotalDays;
                    break;
                case 22:
                    break;
                case 35:
                    mStart = mTask.Metrics.Start;
                    break;
                case 1283:
                    mStart = (mTask.ScheduledStart.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 1284:
                    mStart = (mTask.ScheduledFinish.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 41:
                    mStart = (mTask.ActualStart.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 36:
                    mStart = mTask.Metrics.Finish;
                    break;
                // Two codes share each branch from here on, so either code of a pair yields the
                // same date.
                case 119:
                case 372:
                    mStart = mTask.Metrics.CompleteThrough;
                    break;
                case 437:
                    mStart = mTask.Metrics.Deadline;
                    break;
                case 43:
                case 1299:
                    mStart = mTask.Metrics.BaselineStart;
                    break;
                case 44:
                case 1300:
                    mStart = mTask.Metrics.BaselineFinish;
                    break;
                case 482:
                case 1302:
                    mStart = (mTask.Baseline1Start.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 483:
                case 1303:
                    mStart = (mTask.Baseline1Finish.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 493:
                case 1305:
                    mStart = (mTask.Baseline2Start.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 494:
                case 1306:
                    mStart = (mTask.Baseline2Finish.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 504:
                case 1308:
                    mStart = (mTask.Baseline3Start.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 505:
                case 1309:
                    mStart = (mTask.Baseline3Finish.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 515:
                case 1311:
                    mStart = (mTask.Baseline4Start.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 516:
                case 1312:
                    mStart = (mTask.Baseline4Finish.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 526:
                case 1314:
                    mStart = (mTask.Baseline5Start.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 527:
                case 1315:
                    mStart = (mTask.Baseline5Finish.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 544:
                case 1317:
                    mStart = (mTask.Baseline6Start.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 545:
                case 1318:
                    mStart = (mTask.Baseline6Finish.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 555:
                case 1320:
                    mStart = (mTask.Baseline7Start.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 556:
                case 1321:
                    mStart = (mTask.Baseline7Finish.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 566:
                case 1323:
                    mStart = (mTask.Baseline8Start.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 567:
                case 1324:
                    mStart = (mTask.Baseline8Finish.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 577:
                case 1326:
                    mStart = (mTask.Baseline9Start.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 578:
                case 1327:
                    mStart = (mTask.Baseline9Finish.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 588:
                case 1329:
                    mStart = (mTask.Baseline10Start.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 589:
                case 1330:
                    mStart = (mTask.Baseline10Finish.Date - mTask.EarliestStart).TotalDays;
                    break;
            }
            switch (mStyleTo)
            {
                case 52:
                    mFinish = (mTask.Start1.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 55:
                    mFinish = (mTask.Start2.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 58:
                    mFinish = (mTask.Start3.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 61:
                    mFinish = (mTask.Start4.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 64:
                    mFinish = (mTask.Start5.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 282:
                    mFinish = (mTask.Start6.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 284:
                    mFinish = (mTask.Start7.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 286:
                    mFinish = (mTask.Start8.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 288:
                    mFinish = (mTask.Start9.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 53:
                    mFinish = (mTask.Finish1.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 56:
                    mFinish = (mTask.Finish2.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 59:
                    mFinish = (mTask.Finish3.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 62:
                    mFinish = (mTask.Finish4.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 65:
                    mFinish = (mTask.Finish5.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 283:
                    mFinish = (mTask.Finish6.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 285:
                    mFinish = (mTask.Finish7.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 287:
                    mFinish = (mTask.Finish8.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 289:
                    mFinish = (mTask.Finish9.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 37:
                    mFinish = (mTask.EarlyStart.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 38:
                    mFinish = (mTask.EarlyFinish.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 39:
                    mFinish = (mTask.LateStart.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 40:
                    mFinish = (mTask.LateFinish.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 42:
                    mFinish = (mTask.ActualFinish.Date - mTask.EarliestStart).TotalDays;
                    break;
                // Unlike the start case, this uses ActualDuration converted to days, not the span
                // between the actual dates.
                case 32:
                    mFinish = (mTask.ActualStart.Date - mTask.EarliestStart).TotalDays;
                    MPPDuration ad = new MPPDuration(mTask.ParentFile, mTask.ActualDuration);
                    ad.ChangeUnits(TimeUnitsEnum.DAYS);
                    mFinish += ((double)ad.Duration) * (double)mTask.PercentComplete.Percent / 100d;
                    break;
                // Free slack is converted to days first and then added to Finish as weekdays, so
                // the bar runs from Finish to the end of the slack.
                case 21:
                    if (mTask.FreeSlack != null)
                    {
                        MPPDuration d = new MPPDuration(mTask.ParentFile, mTask.FreeSlack);
                        d.ChangeUnits(TimeUnitsEnum.DAYS);
                        mFinish = (mTask.AddDays(mTask.Finish.Date, (int)d.Duration) - mTask.EarliestStart).TotalDays;
                    }
                    break;
                case 116:
                    break;
                case 22:
                    // Only positive total slack extends past Finish. Zero or negative slack leaves
                    // mFinish NaN, so no bar is drawn.
                    if (mTask.TotalSlack.Duration > 0)
                    {
                        mFinish = (mTask.AddDays(mTask.Finish.Date, (int)mTask.TotalSlack.Duration) - mTask.EarliestStart).TotalDays;
                    }
                    break;
                case 35:
                    mFinish = mTask.Metrics.Start;
                    break;
                case 1283:
                    mFinish = (mTask.ScheduledStart.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 1284:
                    mFinish = (mTask.ScheduledFinish.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 41:
                    mFinish = (mTask.ActualStart.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 36:
                    mFinish = mTask.Metrics.Finish;
                    break;
                // Without a complete-through date the finish is set equal to the start. With
                // differing from and to codes, the zero-width rule below then suppresses the bar.
                case 119:
                case 372:
                    if (mTask.CompleteThrough == DateTime.MinValue)
                    {
                        mFinish = mStart;
                    }
                    else
                    {
                        mFinish = (mTask.CompleteThrough - mTask.EarliestStart).TotalDays;
                    }
                    break;
                case 437:
                    mFinish = mTask.Metrics.Deadline;
                    break;
                case 43:
                case 1299:
                    mFinish = mTask.Metrics.BaselineStart;
                    break;
                case 44:
                case 1300:
                    mFinish = mTask.Metrics.BaselineFinish;
                    break;
                case 482:
                case 1302:
                    mFinish = (mTask.Baseline1Start.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 483:
                case 1303:
                    mFinish = (mTask.Baseline1Finish.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 493:
                case 1305:
                    mFinish = (mTask.Baseline2Start.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 494:
                case 1306:
                    mFinish = (mTask.Baseline2Finish.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 504:
                case 1308:
                    mFinish = (mTask.Baseline3Start.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 505:
                case 1309:
                    mFinish = (mTask.Baseline3Finish.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 515:
                case 1311:
                    mFinish = (mTask.Baseline4Start.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 516:
                case 1312:
                    mFinish = (mTask.Baseline4Finish.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 526:
                case 1314:
                    mFinish = (mTask.Baseline5Start.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 527:
                case 1315:
                    mFinish = (mTask.Baseline5Finish.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 544:
                case 1317:
                    mFinish = (mTask.Baseline6Start.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 545:
                case 1318:
                    mFinish = (mTask.Baseline6Finish.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 555:
                case 1320:
                    mFinish = (mTask.Baseline7Start.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 556:
                case 1321:
                    mFinish = (mTask.Baseline7Finish.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 566:
                case 1323:
                    mFinish = (mTask.Baseline8Start.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 567:
                case 1324:
                    mFinish = (mTask.Baseline8Finish.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 577:
                case 1326:
                    mFinish = (mTask.Baseline9Start.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 578:
                case 1327:
                    mFinish = (mTask.Baseline9Finish.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 588:
                case 1329:
                    mFinish = (mTask.Baseline10Start.Date - mTask.EarliestStart).TotalDays;
                    break;
                case 589:
                case 1330:
                    mFinish = (mTask.Baseline10Finish.Date - mTask.EarliestStart).TotalDays;
                    break;
            }
            // A deadline-to-deadline style is removed entirely when deadlines are not shown.
            if (!mShowDeadline && mStyleFrom == 437 && mStyleFrom == mStyleTo)
            {
                mStart = double.NaN;
                mFinish = double.NaN;
            }
            // A style whose from and to codes differ but give the same position would draw a
            // zero-width bar, so it is dropped unless the task is a milestone. NaN never equals
            // NaN, so this rule does not apply to undefined values.
            if (mStyleFrom != mStyleTo && mStart == mFinish && !(bool)mTask.Milestone && (mStyleFrom != 437 || !(mStyleFrom == mStyleTo)))
            {
                mStart = double.NaN;
                mFinish = double.NaN;
            }
            // A bar is dropped only when both ends lie before EarliestStart; a bar with just its
            // start before it is kept and crosses the left edge. NaN compares false, so NaN values
            // pass through unchanged.
            if (mStart < 0d && mFinish < 0d)
            {
                mStart = double.NaN;
                mFinish = double.NaN;
            }
            // Days are converted to drawing units here, as the last step, so every earlier rule
            // works in days.
            if (!double.IsNaN(mStart)) mStart = mStart * mStep;
            if (!double.IsNaN(mFinish)) mFinish = mFinish * mStep;
            return !double.IsNaN(mStart) && !double.IsNaN(mFinish);
        }
        /// <summary>
        /// Places an explicit date range inside a view. A start at or before the view start is
        /// clamped to 0, and the finish is clamped to the view finish but not to the view start.
        /// Because TotalDays never yields NaN, the result is always true. If the scaled bar is
        /// wider than one unit, the finish is pulled back by one unit. For example, mStep 20, a
        /// start 2 days in and a finish 5 days in give 40 and 99.
        /// </summary>
        public bool SetDrawStartFinish(out double mStart, out double mFinish, System.DateTime StartDate, System.DateTime FinishDate, float mStep, ViewData mView)
        {
            mStart = double.NaN;
            mFinish = double.NaN;
            if (StartDate <= mView.StartDate) mStart = 0d;
            else mStart = (StartDate - mView.StartDate).TotalDays;
            if (FinishDate > mView.FinishDate) FinishDate = mView.FinishDate;
            TimeSpan span = FinishDate - mView.StartDate;
            mFinish = (span).TotalDays;

            if (!double.IsNaN(mStart)) mStart = mStart * mStep;
            if (!double.IsNaN(mFinish))
            {
                mFinish = mFinish * mStep;
                if (mFinish > mStart + 1d) mFinish = mFinish - 1d;
            }
            return !double.IsNaN(mStart) && !double.IsNaN(mFinish);
        }
        /// <summary>
        /// Uses the task's Metrics start and finish directly, which are day offsets already. It
        /// applies the same negative-range and scaling rules as the static overload but no style or
        /// deadline rules.
        /// </summary>
        private bool SetDrawStartFinish(Task mTask, out double mStart, out double mFinish, float mStep)
        {
            mStart = mTask.Metrics.Start;
            mFinish = mTask.Metrics.Finish;
            if (mStart < 0d && mFinish < 0d)
            {
                mStart = double.NaN;
                mFinish = double.NaN;
            }
            if (!double.IsNaN(mStart)) mStart = mStart * mStep;
            if (!double.IsNaN(mFinish)) mFinish = mFinish * mStep;
            return !double.IsNaN(mStart) && !double.IsNaN(mFinish);
        }
        /// <summary>
        /// A style applies only if the show mask and the hide mask both pass; the show check runs
        /// first and short-circuits.
        /// </summary>
        public static bool CheckStyleGantt(Task mTask, long mShowType, long mHideType)
        {
            return CheckStyleGanttShow(mTask, mShowType) && CheckStyleGanttHide(mTask, mHideType);
        }
        /// <summary>
        /// Each set bit in the mask adds a condition, and the task must meet all of them. A mask of
        /// 0 rejects only tasks whose HideBar is set. Any of bits 51 to 54, 26, 41, 42, 45 or 50
        /// rejects every task outright.
        /// </summary>
        public static bool CheckStyleGanttShow(Task mTask, long mType)
        {
            bool result = true;
            if ((mType & ((long)1 << 53)) == ((long)1 << 53)) return false;
            if ((mType & ((long)1 << 51)) == ((long)1 << 51)) return false;
            if ((mType & ((long)1 << 52)) == ((long)1 << 52)) return false;
            if ((mType & ((long)1 << 54)) == ((long)1 << 54)) return false;
            // Bit value 8 requires a critical task and 16 requires a non-critical one, so setting
            // both matches nothing.
            if ((mType & 8) == 8) if (!mTask.Critical.Bool) return false;
            if ((mType & 16) == 16) if (mTask.Critical.Bool) return false;
            // Bit value 1 matches only plain tasks: not summary, not milestone, not subproject and
            // not the project summary with unique ID 0.
            if ((mType & 1) == 1) if (!((!(mTask.Summary.Bool)) && (!(mTask.Milestone.Bool)) && !mTask.IsSubproject) || mTask.UniqueID == 0) return false;
            if ((mType & 2) == 2) if (!(mTask.Milestone.Bool)) return false;
            // Bit value 4 matches summaries, the project summary and subprojects, but only with a
            // non-negative unique ID, which excludes group rows, and never for recurring tasks.
            if ((mType & 4) == 4) if (!((mTask.Summary.Bool || mTask.UniqueID == 0 || mTask.IsSubproject) && mTask.UniqueID >= 0) || mTask.Recurring.Bool) return false;
            // Bit 27 keeps only the project summary, with unique ID 0, and subprojects.
            if ((mType & ((long)1 << 27)) == ((long)1 << 27)) if (mTask.UniqueID != 0 && !mTask.IsSubproject) return false;
            if ((mType & ((long)1 << 40)) == ((long)1 << 40)) if (!(mTask.UniqueID < 0)) return false;
            if ((mType & ((long)1 << 28)) == ((long)1 << 28)) if (mTask.Splits.Count == 0) return false;
            if ((mType & 32) == 32) if (!mTask.Marked.Bool) return false;
            // A null ExternalTask field counts as not external, so bit 29 rejects the task.
            if ((mType & ((long)1 << 29)) == ((long)1 << 29))
            {
                if (mTask.ExternalTask == null || !mTask.ExternalTask.Bool) return false;
            }
            // Bits 16 to 25 require Flag1 to Flag10 and bits 30 to 39 require Flag11 to Flag20,
            // each to be true.
            if ((mType & ((long)1 << 16)) == ((long)1 << 16)) if (!mTask.Flag1.Bool) return false;
            if ((mType & ((long)1 << 17)) == ((long)1 << 17)) if (!mTask.Flag2.Bool) return false;
            if ((mType & ((long)1 << 18)) == ((long)1 << 18)) if (!mTask.Flag3.Bool) return false;
            if ((mType & ((long)1 << 19)) == ((long)1 << 19)) if (!mTask.Flag4.Bool) return false;
            if ((mType & ((long)1 << 20)) == ((long)1 << 20)) if (!mTask.Flag5.Bool) return false;
            if ((mType & ((long)1 << 21)) == ((long)1 << 21)) if (!mTask.Flag6.Bool) return false;
            if ((mType & ((long)1 << 22)) == ((long)1 << 22)) if (!mTask.Flag7.Bool) return false;
            if ((mType & ((long)1 << 23)) == ((long)1 << 23)) if (!mTask.Flag8.Bool) return false;
            if ((mType & ((long)1 << 24)) == ((long)1 << 24)) if (!mTask.Flag9.Bool) return false;
            if ((mType & ((long)1 << 25)) == ((long)1 << 25)) if (!mTask.Flag10.Bool) return false;
            if ((mType & ((long)1 << 30)) == ((long)1 << 30)) if (!mTask.Flag11.Bool) return false;
            if ((mType & ((long)1 << 31)) == ((long)1 << 31)) if (!mTask.Flag12.Bool) return false;
            if ((mType & ((long)1 << 32)) == ((long)1 << 32)) if (!mTask.Flag13.Bool) return false;
            if ((mType & ((long)1 << 33)) == ((long)1 << 33)) if (!mTask.Flag14.Bool) return false;
            if ((mType & ((long)1 << 34)) == ((long)1 << 34)) if (!mTask.Flag15.Bool) return false;
            if ((mType & ((long)1 << 35)) == ((long)1 << 35)) if (!mTask.Flag16.Bool) return false;
            if ((mType & ((long)1 << 36)) == ((long)1 << 36)) if (!mTask.Flag17.Bool) return false;
            if ((mType & ((long)1 << 37)) == ((long)1 << 37)) if (!mTask.Flag18.Bool) return false;
            if ((mType & ((long)1 << 38)) == ((long)1 << 38)) if (!mTask.Flag19.Bool) return false;
            if ((mType & ((long)1 << 39)) == ((long)1 << 39)) if (!mTask.Flag20.Bool) return false;
            if ((mType & ((long)1 << 26)) == ((long)1 << 26)) return false;
            if ((mType & ((long)1 << 41)) == ((long)1 << 41)) return false;
            if ((mType & ((long)1 << 42)) == ((long)1 << 42)) return false;
            // Bit 44 keeps only tasks with a mode that is not auto-scheduled; a task without a
            // mode is rejected.
            if ((mType & ((long)1 << 44)) == ((long)1 << 44)) if (mTask.TaskMode == null || mTask.TaskMode.TaskMode == MPPTaskModeEnum.AUTO_SCHEDULED) return false;
            if ((mType & ((long)1 << 49)) == ((long)1 << 49)) if (mTask.HasPlaceholder) return false;
            // Bit 48 passes only when start and finish are both placeholders and duration is not.
            // Given a placeholder and no duration placeholder, at least one of start or finish is
            // set, and the exclusive-or then requires both.
            if ((mType & ((long)1 << 48)) == ((long)1 << 48)) if (!((!mTask.PlaceholderDuration) && mTask.HasPlaceholder) || mTask.PlaceholderStart ^ (bool)mTask.PlaceholderFinish) return false;
            // Bit 46 passes when some placeholder exists but start is not one, meaning a duration
            // or finish placeholder.
            if ((mType & ((long)1 << 46)) == ((long)1 << 46)) if (mTask.PlaceholderStart || !mTask.HasPlaceholder) return false;
            // Bit 47 passes only when start is a placeholder and finish is not, whatever the
            // duration placeholder is.
            if ((mType & ((long)1 << 47)) == ((long)1 << 47)) if (!((!mTask.PlaceholderFinish) && mTask.HasPlaceholder) || mTask.PlaceholderDuration && !mTask.PlaceholderStart) return false;
            if ((mType & ((long)1 << 45)) == ((long)1 << 45)) return false;
            if ((mType & ((long)1 << 50)) == ((long)1 << 50)) return false;
            // HideBar is checked last and applies to every mask, including a mask of 0.
            if (mTask.HideBar.Bool) return false;

            return result;
        }
    }
}
