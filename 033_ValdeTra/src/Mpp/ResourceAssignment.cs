/*
 * Represents one link between a task and a resource. It holds the link's work, cost, date, text
 * and hyperlink values as wrapper objects bound to the owning project file, plus drawing, tooltip
 * and split state for a team planner view. It derives values from its task and resource:
 * SetCalendar and GetCalendar pick the calendar, SetUnits and SetPeak set AssignmentPeakUnits, and
 * SetWork turns calendar time into work and rebuilds TPDList. SetCost turns work into cost using
 * the resource's rates, and SetCostProgress and getACWP reuse the two cost parts SetCost stores,
 * so SetWork must run before SetCost. For saving, SetData computes progress flags, appends fixed,
 * fixed2 and variable records for the assignment to the "TBkndAssn" entries of the file, and then
 * restores the work value.
 */
using System;
using System.Text;
using ValdeTra.Support.Collections;
using System.Collections.Generic;
using ValdeTra.Mpp;
using System.Linq;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// This class represents an assignment (link) between a task and resource.
    /// </summary>
    public class ResourceAssignment : IDisposable
    {
        public object Tag;

        /// <summary>
        /// Retrieves assignment's task 
        /// </summary>
        public virtual Task Task
        {
            get
            {
                // Returns the stored task. The resource-and-dates constructor never sets it, so
                // for such assignments it is null.
                return this.m_task;
            }
        }

        /// <summary>
        /// Date that resource is resumed working on task
        /// </summary>
        public DateTime DrawResumeDate
        {
            get
            {
                // Prefers the task's Resume date whenever the task has one. It only falls back to
                // the resumeDate field, which the constructors copy and SetValues fills in.
                if (this.Task != null && this.Task.Resume != null)
                    return this.Task.Resume.Date;
                return this.resumeDate;
            }
        }

        /// <summary>
        /// Retrieves assignment's resource
        /// </summary>
        public virtual Resource Resource
        {
            get
            {
                // Looks up the resource lazily by ResourceUniqueID through the parent file and
                // caches it. If the lookup yields null, the field stays null and the next read
                // looks again.
                if (this.m_ParentResource == null)
                {
                    this.m_ParentResource = this.m_file.getResourceByUniqueID(ResourceUniqueID);
                }
                return this.m_ParentResource;
            }
        }

        /// <summary>
        /// Reads and writes the task's own UniqueID, so setting it renumbers the task itself for
        /// every assignment that shares it. It throws when the task is null.
        /// </summary>
        public int TaskUniqueId
        {
            get { return this.m_task.UniqueID; }
            set { this.m_task.UniqueID = value; }
        }

        /// <summary>
        /// Retrives workgroup assignment fields
        /// </summary>
        internal virtual ResourceAssignmentWorkgroupFields WorkgroupAssignment
        {
            get
            {
                // Null until one of the addWorkgroupAssignment overloads creates it.
                return this.m_workgroup;
            }
        }

        /// <summary>
        /// Every constructor sets this to -1. SetFixedField and SetVarMetaField write it minus
        /// 1048576 into the saved records.
        /// </summary>
        public virtual int AssignmentUniqueID
        {
            set
            {
                this.m_AssignmentUniqueID = value;
            }
            get
            {
                return this.m_AssignmentUniqueID;
            }
        }

        /// <summary>
        /// Key used by the Resource getter's lookup. Setting it does not clear an already cached
        /// m_ParentResource, so the previously resolved resource keeps being returned.
        /// </summary>
        public virtual int ResourceUniqueID
        {
            set
            {
                this.m_ResourceUniqueID = value;
            }
            get
            {
                return this.m_ResourceUniqueID;
            }
        }

        /// <summary>
        /// The getter prefers the resolved resource's ID, so the stored value is only returned when
        /// no resource resolves. Equals compares assignments through this value.
        /// </summary>
        public virtual int ResourceID
        {
            set
            {
                this.m_ResourceID = value;
            }
            get
            {
                return this.Resource != null ? this.Resource.ID : this.m_ResourceID;
            }
        }

        /// <summary>
        /// Retrieves resource name
        /// </summary>
        public virtual string ResourceName
        {
            get
            {
                // Yields an empty string when there is no resource. The setter writes straight
                // through to the resource's Name.
                return (this.Resource != null ? this.Resource.Name : "");
            }
            set
            {
                this.Resource.Name = value;
            }
        }

        public virtual string TaskName
        {
            get
            {
                return ((this.Task != null ? this.Task.Name : ""));
            }
        }

        /// <summary>
        /// Percentage form of the units. SetUnits stores the fraction times 100, so 0.75 becomes
        /// 75.
        /// </summary>
        public virtual MPPPercent Units
        {
            set
            {
                this.m_Units = value;
            }
            get
            {
                return this.m_Units;
            }
        }

        /// <summary>
        /// Replaced by SetWork. SetCost, SetWorkProgress, CreateTPD and the record writers read it.
        /// </summary>
        public virtual MPPWork Work
        {
            set
            {
                this.m_Work = value;
            }
            get
            {
                return this.m_Work;
            }
        }

        internal virtual MPPWork PlannedWork
        {
            set
            {
                this.m_PlannedWork = value;
            }
            get
            {
                return this.m_PlannedWork;
            }
        }

        /// <summary>
        /// SetWorkProgress derives this as Work minus ActualWork.
        /// </summary>
        public virtual MPPWork RemainingWork
        {
            set
            {
                this.m_RemainingWork = value;
            }
            get
            {
                return this.m_RemainingWork;
            }
        }

        /// <summary>
        /// SetWorkProgress recomputes this from the task's percent complete. The constructors copy
        /// it from the task or from the source assignment.
        /// </summary>
        public virtual MPPWork ActualWork
        {
            set
            {
                this.m_ActualWork = value;
            }
            get
            {
                return this.m_ActualWork;
            }
        }

        public virtual MPPWork BaselineWork
        {
            set
            {
                this.m_BaselineWork = value;
            }
            get
            {
                return this.m_BaselineWork;
            }
        }

        public virtual MPPWork OvertimeWork
        {
            set
            {
                this.m_OvertimeWork = value;
            }
            get
            {
                return this.m_OvertimeWork;
            }
        }

        /// <summary>
        /// For a cost resource, SetUnits stores the entered amount here, and SetCost then carries
        /// it over as StdRateCalculated before replacing the field with the total.
        /// </summary>
        public virtual MPPCost Cost
        {
            set
            {
                this.m_Cost = value;
            }
            get
            {
                return this.m_Cost;
            }
        }

        public virtual MPPDate Created
        {
            set
            {
                this.m_Created = value;
            }
            get
            {
                return this.m_Created;
            }
        }

        public virtual MPPBool LinkedFields
        {
            set
            {
                this.m_LinkedFields = value;
            }
            get
            {
                return this.m_LinkedFields;
            }
        }

        internal virtual MPPCost PlannedCost
        {
            set
            {
                this.m_PlannedCost = value;
            }
            get
            {
                return this.m_PlannedCost;
            }
        }

        public virtual MPPCost RemainingCost
        {
            set
            {
                this.m_RemainingCost = value;
            }
            get
            {
                return this.m_RemainingCost;
            }
        }

        public virtual MPPCost ACWP
        {
            get
            {
                return this.m_ACWP;
            }
        }

        public virtual MPPCost ActualCost
        {
            set
            {
                this.m_ActualCost = value;
            }
            get
            {
                return this.m_ActualCost;
            }
        }

        public virtual MPPCost BaselineCost
        {
            set
            {
                this.m_BaselineCost = value;
            }
            get
            {
                return this.m_BaselineCost;
            }
        }

        /// <summary>
        /// GetCalendar, SetWork, CreateTPD and SetFixedField read this. The constructors copy it
        /// from the task or from the source assignment.
        /// </summary>
        public virtual MPPDate Start
        {
            set
            {
                this.m_Start = value;
            }
            get
            {
                return this.m_Start;
            }
        }

        public virtual MPPDate BaselineStart
        {
            set
            {
                this.m_BaselineStart = value;
            }
            get
            {
                return this.m_BaselineStart;
            }
        }

        public virtual MPPDate ActualStart
        {
            set
            {
                this.m_ActualStart = value;
            }
            get
            {
                return this.m_ActualStart;
            }
        }

        public virtual MPPDate Finish
        {
            set
            {
                this.m_Finish = value;
            }
            get
            {
                return this.m_Finish;
            }
        }

        public virtual MPPDate ActualFinish
        {
            set
            {
                this.m_ActualFinish = value;
            }
            get
            {
                return this.m_ActualFinish;
            }
        }

        public virtual MPPDate BaselineFinish
        {
            set
            {
                this.m_BaselineFinish = value;
            }
            get
            {
                return this.m_BaselineFinish;
            }
        }

        public string Notes
        {
            set
            {
                this.m_Notes = value;
            }
            get
            {
                return this.m_Notes;
            }
        }

        /// <summary>
        /// On first read, converts the RTF in Notes to plain text and caches the result. A later
        /// change to Notes leaves the cached text unchanged unless NotesText is set to null.
        /// </summary>
        public virtual string NotesText
        {
            set
            {
                this.m_notestext = value;
            }
            get
            {
                if (this.m_notestext == null && this.m_Notes != null)
                    this.m_notestext = MPPFile.RtfToText(this.m_Notes);
                return this.m_notestext;
            }
        }

        public string Text1
        {
            set
            {
                this.m_Text1 = value;
            }
            get
            {
                return this.m_Text1;
            }
        }

        public string Text2
        {
            set
            {
                this.m_Text2 = value;
            }
            get
            {
                return this.m_Text2;
            }
        }

        public string Text3
        {
            set
            {
                this.m_Text3 = value;
            }
            get
            {
                return this.m_Text3;
            }
        }

        public string Text4
        {
            set
            {
                this.m_Text4 = value;
            }
            get
            {
                return this.m_Text4;
            }
        }
        /// <summary>
        /// True when any one of the four hyperlink parts is non-null; an empty string counts as
        /// present.
        /// </summary>
        public bool HasHypelink
        {
            get
            {
                bool noHyperlinkPart = (m_Hyperlink == null);
                noHyperlinkPart = noHyperlinkPart && (m_HyperlinkAddress == null);
                noHyperlinkPart = noHyperlinkPart && (m_HyperlinkHref == null);
                noHyperlinkPart = noHyperlinkPart && (m_HyperlinkSubAddress == null);
                return (!noHyperlinkPart);
            }
        }
        public string Hyperlink
        {
            set
            {
                this.m_Hyperlink = value;
            }
            get
            {
                return this.m_Hyperlink;
            }
        }
        public string HyperlinkAddress
        {
            set
            {
                this.m_HyperlinkAddress = value;
            }
            get
            {
                return this.m_HyperlinkAddress;
            }
        }
        public string HyperlinkHref
        {
            set
            {
                this.m_HyperlinkHref = value;
            }
            get
            {
                return this.m_HyperlinkHref;
            }
        }
        public string HyperlinkSubAddress
        {
            set
            {
                this.m_HyperlinkSubAddress = value;
            }
            get
            {
                return this.m_HyperlinkSubAddress;
            }
        }

        public virtual MPPDuration Delay
        {
            set
            {
                this.m_Delay = value;
            }
            get
            {
                return this.m_Delay;
            }
        }

        /// <summary>
        /// SetCalendar fills this. GetCalendar builds the effective calendar from it, and SetPeak,
        /// CreateTPD, getRemainingWork and the split setters use it directly.
        /// </summary>
        public virtual MPXCalendar Calendar
        {
            set
            {
                this.m_Calendar = value;
            }
            get
            {
                return this.m_Calendar;
            }
        }

        /// <summary>
        /// Changing this changes the file that new wrapper values bind to and the file that the
        /// Resource lookup searches.
        /// </summary>
        public virtual MPPFile ParentFile
        {
            set
            {
                this.m_file = value;
            }
            get
            {
                return this.m_file;
            }
        }

        /// <summary>
        /// False when the assignment has no task.
        /// </summary>
        public virtual bool IsUnscheduled
        {
            get
            {
                return (this.Task != null ? this.Task.IsUnscheduled : false);
            }
        }

        /// <summary>
        /// Every constructor initialises this to zero percent. It is read-only and is not the same
        /// value as AssignmentPeakUnits.
        /// </summary>
        public virtual MPPPercent Peak
        {
            get
            {
                return this.m_Peak;
            }
        }

        public virtual MPPBool Overallocated
        {
            get
            {
                return this.m_Overallocated;
            }
        }

        internal ArrayList Highlighted
        {
            get
            {
                return this.m_Highlighted;
            }
        }
        /// <summary>
        /// Units as a fraction, so 1 matches 100 percent in SetUnits. SetWork, SetPeak, CreateTPD,
        /// getACWP, getRemainingWork and the byte builders all read it. The value it holds when
        /// SetWork runs decides the work.
        /// </summary>
        public decimal AssignmentPeakUnits = 0;

		#region TeamPlanner
		/// <summary>
		/// Dispose clears this list but keeps it.
		/// </summary>
		internal SortedList TimePhasedAssignments = new SortedList();
		/// <summary>
		/// DurationOverTimespan enumerates the values of this list as TimePhasedData, so any other
		/// value type there throws InvalidCastException. Dispose clears it.
		/// </summary>
		internal SortedList TimePhasedAssignmentsIntervals = new SortedList();
		#endregion
        #region Write
        internal const double DEFAULT_UNITS = 100;
        /// <summary>
        /// Field ids of the variable-data records. GetValue switches on the same literal numbers,
        /// so the constants and the switch cases must stay in step.
        /// </summary>
        private const int ASSIGNMENT_DATA_REMAINING = 49;
	    private const int ASSIGNMENT_DATA_PAST = 50;
	    private const int ASSIGNMENT_DATA_CREATED = 634;
	    private const int ASSIGNMENT_COMPLETED = 667;
        /// <summary>
        /// Set once by Dispose so that repeated Dispose calls do nothing.
        /// </summary>
        public bool IsDisposed { get; private set; } = false;

        /// <summary>
        /// Gap intervals for the assignment, filled by addSplit, setStartSplit and setFinishSplit
        /// and searched by containsSplit and combineSplit.
        /// </summary>
        internal List<Split> Splits = new List<Split>();
        /// <summary>
        /// Candidate gaps at the start and at the finish of a completed task. The hasStartSplit and
        /// hasFinishSplit getters reset them to MinValue when they fail their checks.
        /// </summary>
        internal Split startSplit = new Split();
        internal Split finishSplit = new Split();

        /// <summary>
        /// A pair of dates that only counts as an interval when the finish lies strictly after the
        /// start.
        /// </summary>
        internal class Split
        {
            internal DateTime StartDate;
            internal DateTime FinishDate;

            internal bool valid
            {
                get { return FinishDate > StartDate; }
            }

            /// <summary>
            /// Returns the intersection of the two intervals. Example: Mon 08:00–Wed 17:00 combined
            /// with Tue 08:00–Fri 17:00 gives Tue 08:00–Wed 17:00. Disjoint inputs give a finish
            /// before the start, so valid is false.
            /// </summary>
            internal Split combine (Split split)
            {
                Split combined = new Split();
                combined.StartDate = new DateTime(Math.Max(StartDate.Ticks, split.StartDate.Ticks));
                combined.FinishDate = new DateTime(Math.Min(FinishDate.Ticks, split.FinishDate.Ticks));
                return combined;
            }
        }

        /// <summary>
        /// SetValues(true) fills these flags and the meta and data writers read them. They stay
        /// false until SetData runs.
        /// </summary>
        private bool hasProgress = false;
        private bool hasResource = false;
        private bool hasCompleted = false;
        private bool hasCost = false;
        #endregion
        /// <summary>
        /// Takes a resource as given and leaves ResourceUniqueID at 0, so a null mRes makes the
        /// Resource getter look up unique ID 0. This is the only overload that creates ParentItem,
        /// and it leaves TPDList null, so CreateTPD cannot run on such an assignment.
        /// </summary>
        internal ResourceAssignment(MPPFile mFile, Task mTask, Resource mRes)
        {
            this.m_Peak = new MPPPercent(mFile, 0.0m);
            this.m_Overallocated = new MPPBool(mFile, false);
            this.m_Highlighted = new ArrayList();

            this.m_ParentResource = mRes;
            this.m_task = mTask;
            this.m_file = mFile;
            this.AssignmentUniqueID = -1;
            ParentItem = new Hashtable();
        }

        /// <summary>
        /// Starts without a resource. ResourceUniqueID -1 is the key the Resource getter will look
        /// up until another id is set.
        /// </summary>
        internal ResourceAssignment(MPPFile file, Task task)
        {
            this.m_Peak = new MPPPercent(file, 0.0m);
            this.m_Overallocated = new MPPBool(file, false);
            this.m_Highlighted = new ArrayList();

            this.m_ParentResource = null;
            this.m_task = task;
            this.m_file = file;
            this.ResourceUniqueID = -1;
            this.AssignmentUniqueID = -1;
            TPDList = new AssignmentTPDCollection(this);
        }

        /// <summary>
        /// Copies the task's start, finish and actual work, and takes the task's Stop date as the
        /// resume date, so the new assignment starts out matching the task.
        /// </summary>
        public ResourceAssignment(Task mTask, Resource mRes)
        {
            this.m_Peak = new MPPPercent(mTask.ParentFile, 0.0m);
            this.m_Overallocated = new MPPBool(mTask.ParentFile, false);
            this.m_Highlighted = new ArrayList();

            this.m_ParentResource = mRes;
            this.m_task = mTask;
            this.m_file = mTask.ParentFile;
            this.ResourceUniqueID = mRes.UniqueID;
            this.AssignmentUniqueID = -1;
            TPDList = new AssignmentTPDCollection(this);

            this.Start = new MPPDate(m_file, (DateTime)this.m_task.Start);
            this.Finish = new MPPDate(m_file, (DateTime)this.m_task.Finish);
            this.ActualWork = new MPPWork(m_file, this.m_task.ActualWork.MppValueRaw);
            this.resumeDate = this.m_task.Stop.Date;
        }

        /// <summary>
        /// Builds a resource-only assignment over the given dates with no task. TaskName,
        /// IsUnscheduled and DrawResumeDate fall back to defaults, but members that use Task
        /// without a check, such as TaskUniqueId and SetTooltipText's body, throw or stop early.
        /// </summary>
        public ResourceAssignment(Resource resource, DateTime start, DateTime finish)
        {
            this.m_Peak = new MPPPercent(resource.ParentFile, 0.0m);
            this.m_Overallocated = new MPPBool(resource.ParentFile, false);
            this.m_Highlighted = new ArrayList();

            this.m_ParentResource = resource;
            this.m_file = resource.ParentFile;
            this.ResourceUniqueID = resource.UniqueID;
            this.AssignmentUniqueID = -1;
            TPDList = new AssignmentTPDCollection(this);

            this.Start = new MPPDate(m_file, start);
            this.Finish = new MPPDate(m_file, finish);
        }

        /// <summary>
        /// Re-targets a copy of ra at mTask. The TPDList reference is shared with ra, not copied,
        /// so clearing or rebuilding it, or disposing either assignment, affects both.
        /// </summary>
        public ResourceAssignment(Task mTask, ResourceAssignment ra)
        {
            this.m_Peak = new MPPPercent(ra.m_file, 0.0m);
            this.m_Overallocated = new MPPBool(ra.m_file, false);
            this.m_Highlighted = new ArrayList();

            this.m_ParentResource = ra.m_ParentResource;
            this.m_task = mTask;
            this.m_file = ra.m_file;
            this.ResourceUniqueID = ra.m_ResourceUniqueID;
            this.AssignmentUniqueID = -1;
            this.TPDList = ra.TPDList;
            this.Start = new MPPDate(m_file, (DateTime)ra.Start);
            this.Finish = new MPPDate(m_file, (DateTime)ra.Finish);
            // ActualWork is only copied when the source has one, so it can stay null here.
            if (ra.m_ActualWork != null)
            {
                this.ActualWork = new MPPWork(m_file, ra.ActualWork.MppValueRaw);
            }
            this.resumeDate = ra.resumeDate;
            // Runs last because the tooltip reads the task, dates and resume date set above.
            this.SetTooltipText();
        }
        /// <summary>
        /// Builds a multi-line tooltip from the task and assignment values. Any exception inside
        /// the try is swallowed, and TooltipText then holds only the lines appended before the
        /// failure.
        /// </summary>
        public void SetTooltipText()
        {
            StringBuilder text = new StringBuilder();

            try
            {
                // Uses the project status date, or today's date when none is set.
                DateTime statusDate = (ParentFile.ProjectHeader.DateStatus != DateTime.MinValue ? ParentFile.ProjectHeader.DateStatus : DateTime.Today);

                // Counts as late only when the start lies before the status date and the resume
                // date is before both the finish and the status date. Example: status date the
                // 10th, start the 5th, finish the 20th, resume date MinValue gives "'Name' is
                // late".
                bool onSchedule = ((Start.Date >= statusDate) || (resumeDate >= Finish.Date) || (resumeDate != DateTime.MinValue && resumeDate >= statusDate));

                if (onSchedule)
                    text.Append(Task.Name);
                else
                    text.Append("'" + Task.Name + "' is late");

                text.Append("\n\n");
                text.Append("Task Mode: ");
                // A missing task mode and mode 0 are both shown as auto scheduled.
                text.Append(Task.TaskMode == null ? "Auto Scheduled" : (Task.TaskMode.TaskMode == 0 ? "Auto Scheduled" : "Manually Scheduled"));
                text.Append("\n");
                text.Append("Start: ");
                text.Append(Start.ToString());
                text.Append("\n");
                text.Append("Finish: ");
                text.Append(Finish.ToString());
                text.Append("\n");
                text.Append("Duration: ");
                text.Append(Task.Duration.ToString());
                text.Append("\n\n");
                text.Append("% Complete: ");
                text.Append(Task.PercentComplete.ToString());
                text.Append("\n");
                text.Append("Work: ");
                text.Append(Task.Work.ToString());
                text.Append("\n");
                text.Append("Remaining Work: ");
                text.Append(Task.RemainingWork.ToString());
                text.Append("\n\n");

                string taskPath = Task.Name;
                Task summary = Task.ParentTask;
                // Prepends each ancestor's name with " > ", giving for example "Phase > Design >
                // Draft". The path is only built when the task has a name.
                if (taskPath != null)
                {
                    while (summary != null)
                    {
                        taskPath = taskPath.Insert(0, summary.Name + " > ");
                        summary = summary.ParentTask;
                    }
                }

                text.Append("Constraint Type: ");
                text.Append(Task.ConstraintType.ToString());
                text.Append("\n");
                text.Append("Task Path: ");
                text.Append(taskPath);
            }
            catch
            {

            }
            // Assigned even after an exception, so the tooltip is never left unset.
            TooltipText = text.ToString();
        }

        /// <summary>
        ///  This method retrieves the AssignmentUniqueID
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The unique ID followed directly by the workgroup text, with no separator, when
            // workgroup fields exist.
            StringBuilder buf = new StringBuilder();

            buf.Append(this.m_AssignmentUniqueID);

            if (this.m_workgroup != null)
            {
                buf.Append(this.m_workgroup.ToString());
            }
            return buf.ToString();
        }

        /// <summary>
        /// This method compares a ResourceAssignment with another using ResourceID and TaskUniqueId
        /// </summary>
        /// <param name="o">ResourceAssignment object</param>
        /// <returns>result of comparison</returns>
        public override bool Equals(object o)
        {
            // Two assignments are equal when ResourceID and TaskUniqueId match. TaskUniqueId
            // throws when either task is null.
            if (o == null)
            {
                return false;
            }

            ResourceAssignment t = o as ResourceAssignment;
            if (t == null)
            {
                return false;
            }
            return ((this.ResourceID == t.ResourceID) && (this.TaskUniqueId == t.TaskUniqueId));
        }

		/// <summary>
		/// Starts at true and clears the flag for specific style kinds. IsLate always gives false,
		/// and any style not tested here gives true.
		/// </summary>
		public bool CheckStyleTeamPlanner(long mType)
		{
			bool check = true;
            // Only the IsCompleted test uses this date.
            DateTime statusDate = (ParentFile.ProjectHeader.DateStatus != DateTime.MinValue ? ParentFile.ProjectHeader.DateStatus : DateTime.Today);

			if (mType == (int)TaskStyle.checkStyleEnum.IsLate)
				check = false;
			
			if (mType == (int)TaskStyle.checkStyleEnum.IsSeriouslyBehind)
				if (ActualWork.Work == 0)
					check = false;

			if (mType == (int)TaskStyle.checkStyleEnum.IsOff)
				if ((Task.ExternalTask != null && !Task.ExternalTask.Bool))
					check = false;

			if (mType == (int)TaskStyle.checkStyleEnum.IsAutomated)
				if (Task.TaskMode == null || Task.TaskMode.TaskMode == MPPTaskModeEnum.AUTO_SCHEDULED)
					check = false;

			if (mType == (int)TaskStyle.checkStyleEnum.IsManual)
				if (Task.TaskMode != null && Task.TaskMode.TaskMode != MPPTaskModeEnum.AUTO_SCHEDULED)
					check = false;

			// Stays true only when the task started before the status date and has no stop date,
			// or a stop date before it. A stop date on or after the status date gives false.
			if (mType == (int)TaskStyle.checkStyleEnum.IsCompleted)
				if (Task.Start != null && Task.Stop != null)
					if ((Task.Start.Date >= statusDate) || (Task.Stop.Date != DateTime.MinValue && Task.Stop.Date >= statusDate))
						check = false;

			return check;
		}

        /// <summary>
        /// Converts two dates into day offsets from the project's earliest start, multiplied by
        /// mStep. Returns true when both results are numbers.
        /// </summary>
        private bool SetDrawStartFinish(out double mStart, out double mFinish, DateTime StartDate, DateTime FinishDate, float mStep, ViewData mView)
        {
            mStart = Double.NaN;
            mFinish = Double.NaN;
            DateTime projStart = ParentFile.EarliestStart.Date;

            // Applies only when the bottom timescale unit is Hour or a later enumeration value. A
            // start before, or exactly at, the default start time snaps to midnight, and a finish
            // in or after the default end hour moves to the next midnight.
            if (mView.Timescale.BottomTier.Units >= TimescaleUnit.Hour)
            {
                if (StartDate.Hour < ParentFile.DateTimeSettings.DefaultStartTimeAsDate.Hour || (StartDate.Hour == ParentFile.DateTimeSettings.DefaultStartTimeAsDate.Hour && StartDate.Minute == ParentFile.DateTimeSettings.DefaultStartTimeAsDate.Minute && StartDate.Second == ParentFile.DateTimeSettings.DefaultStartTimeAsDate.Second))
                    StartDate = StartDate.Date;

                if (FinishDate.Hour >= ParentFile.DateTimeSettings.DefaultEndTimeAsDate.Hour)
                    FinishDate = FinishDate.Date.AddDays(1);
            }

            mStart = (StartDate - projStart).TotalDays;
            mFinish = (FinishDate - projStart).TotalDays;

            if (!Double.IsNaN(mStart))
                mStart = (mStart * mStep);

            if (!Double.IsNaN(mFinish))
            {
                mFinish = (mFinish * mStep);
                // Example: step 10, project start Jan 1 00:00, start Jan 3 08:00 at an 08:00
                // default, finish Jan 4 17:00 at a 17:00 end hour. This gives 2 and 4 days, so 20
                // and 40, and the finish is trimmed to 39 because it exceeds 21.
                if (mFinish > (mStart + 1))
                    mFinish = mFinish - 1;
            }

            return (!Double.IsNaN(mStart) && !Double.IsNaN(mFinish));
        }

        /// <summary>
        /// Calling it again after the first time does nothing. TPDList is cleared and dropped, so a
        /// copy made by the copy constructor loses the same data; the time-phased lists are cleared
        /// but kept.
        /// </summary>
        public void Dispose()
        {
            if (IsDisposed)
                return;
            IsDisposed = true;

            if (TPDList != null)
            {
                TPDList.Clear();
                TPDList = null;
            }

            if (TimePhasedAssignmentsIntervals != null)
            {
                TimePhasedAssignmentsIntervals.Clear();
            }

            if (TimePhasedAssignments != null)
            {
                TimePhasedAssignments.Clear();
            }

        }

    #region Assignments
        // properties
        public DateTime resumeDate;
        /// <summary>
        /// getACWP writes this on each call through GetStopDate.
        /// </summary>
        public DateTime stopDate;
        public byte[] dataPast;
        public byte[] dataRemaining;
        /// <summary>
        /// Rebuilt by both CreateTPD overloads. It is null for the first internal constructor and
        /// after Dispose.
        /// </summary>
        public AssignmentTPDCollection TPDList;
        private Task m_task;
        private MPPFile m_file;
        public int Row = 0;
        /// <summary>
        /// Cache behind the Resource getter. Being public, it can be set around the
        /// ResourceUniqueID lookup.
        /// </summary>
        public Resource m_ParentResource;
        public MPPWorkContour WorkContour;
        private ResourceAssignmentWorkgroupFields m_workgroup;
        private int m_AssignmentUniqueID;
        private int m_ResourceUniqueID;
        private int m_ResourceID;
        private MPPPercent m_Units;
        private MPPWork m_Work;
        private MPPWork m_PlannedWork;
        private MPPWork m_ActualWork;
        private MPPWork m_RemainingWork;
        private MPPWork m_BaselineWork;
        private MPPWork m_OvertimeWork;
        private MPPCost m_Cost;
        private MPPDate m_Created;
        private MPPBool m_LinkedFields;
        private MPPCost m_PlannedCost;
        private MPPCost m_ACWP;
        private MPPCost m_ActualCost;
        private MPPCost m_RemainingCost;
        private MPPCost m_BaselineCost;
        private MPPDate m_Start;
        private MPPDate m_ActualStart;
        private MPPDate m_BaselineStart;
        private MPPDate m_Finish;
        private MPPDate m_ActualFinish;
        private MPPDate m_BaselineFinish;
        private string m_Notes;
        public string m_notestext;
        private string m_Text1;
        private string m_Text2;
        private string m_Text3;
        private string m_Text4;
        private string m_Hyperlink;
        private string m_HyperlinkAddress;
        private string m_HyperlinkHref;
        private string m_HyperlinkSubAddress;
        private MPPDuration m_Delay;
        private MPXCalendar m_Calendar;
        public bool isHyperlinkHrefDangerous;
        private ArrayList m_Highlighted;
        private readonly MPPPercent m_Peak;
        private readonly MPPBool m_Overallocated;

		#region TeamPlanner
		public Hashtable ParentItem;
		public int DrawStart = 0;
		public int DrawFinish = 0;
		public MPPPoint DrawOffset = new MPPPoint(0, 0);
		public int DrawHeight = 0;
		/// <summary>
		/// Filled by SetTooltipText.
		/// </summary>
		public string TooltipText = "";
		public Hashtable Styles = new Hashtable();
		#endregion

        /// <summary>
        /// Only one set of workgroup fields is allowed. A second call throws MPXException with the
        /// localised "kException_Maximum" message.
        /// </summary>
        internal ResourceAssignmentWorkgroupFields addWorkgroupAssignment()
        {
            if (this.m_workgroup != null)
            {
                throw new MPXException(ParentFile.Lang.ValueForKeyNewLine("kException_Maximum"));
            }
            this.m_workgroup = new ResourceAssignmentWorkgroupFields(this.m_file);
            return this.m_workgroup;
        }

        /// <summary>
        /// Same rule as the overload above, but the fields are built from a Record.
        /// </summary>
        internal ResourceAssignmentWorkgroupFields addWorkgroupAssignment(Record record)
        {
            if (this.m_workgroup != null)
            {
                throw new MPXException(ParentFile.Lang.ValueForKeyNewLine("kException_Maximum"));
            }
            this.m_workgroup = new ResourceAssignmentWorkgroupFields(this.m_file, record);
            return this.m_workgroup;
        }

        /// <summary>
        /// Reports the runtime type of the field's current value, so a field whose value is null
        /// reports object whatever it would hold otherwise.
        /// </summary>
        public Type GetAssignmentFieldType(int fieldid, ClassType classType)
        {
            object value = MPPFields.GetAssignmentPropertyValue(fieldid, this, classType);
            Type type = typeof(object);
            if (value != null)
                type = value.GetType();
            return type;
        }


        /// <summary>
        /// Reads the field from this instance and returns its ToString text, or an empty string
        /// when the value or its text is null.
        /// </summary>
        public string GetAssignmentFieldText(int fieldid, ResourceAssignment resAssignment, ClassType classType, int mPattern, Lang mLang)
        {
            string retvalue = "";
            object value = MPPFields.GetAssignmentPropertyValue(fieldid, this, classType);
            if (value != null)
            {
                retvalue = value.ToString();
            }
            if (retvalue == null)
                retvalue = "";
            return retvalue;
        }

        /// <summary>
        /// Convenience overload that discards the intersect count and the text.
        /// </summary>
        internal MPXDuration DurationOverTimespan(DateTime start, DateTime finish)
        {
            int intervals;
            string text = "";
            return DurationOverTimespan(start, finish, out intervals, ref text);
        }

        /// <summary>
        /// Adds each time-phased interval's minutes in proportion to how much of it lies inside the
        /// window. Example: a 240-minute interval 08:00–12:00 and a window 10:00–17:00 overlap for
        /// 2 of 4 hours, which adds 120 minutes. Overlaps of one second or less are ignored.
        /// </summary>
        internal MPXDuration DurationOverTimespan(DateTime tsstart, DateTime tsfinish, out int IntervalsThatIntersected, ref string text)
        {
            IntervalsThatIntersected = 0;
            MPXDuration total = new MPXDuration(0, 0);
            foreach (TimePhasedData tpd in TimePhasedAssignmentsIntervals.Values)
            {
                DateTime overlapStart = new DateTime(Math.Max(tpd.startDate.Ticks, tsstart.Ticks));
                DateTime overlapFinish = new DateTime(Math.Min(tpd.endDate.Ticks, tsfinish.Ticks));
                TimeSpan overlap = overlapFinish - overlapStart;
                if (overlapStart.Ticks < overlapFinish.Ticks && overlap.TotalSeconds > 1)
                {
                    TimeSpan interval = tpd.endDate - tpd.startDate;
                    // The Math.Min caps the fraction at 1, so an interval never adds more than its
                    // own minutes.
                    total += new MPXDuration(tpd.Minutes * Math.Min(1d, (double)overlap.Ticks / (double)interval.Ticks), 0);
                    IntervalsThatIntersected++;
                }
            }
            return total;
        }

		#region TeamPlanner
		/// <summary>
		/// SetCost sets both parts, and SetCostProgress and getACWP reuse them. When there is no
		/// resource, SetCost leaves them unchanged.
		/// </summary>
		public decimal CostPerUseCalculated { get; private set; }
		public decimal StdRateCalculated { get; private set; }

        /// <summary>
        /// Returns the calendar to schedule with. A task that ignores resource calendars gets its
        /// own calendar at once. Otherwise a task calendar is merged with the assignment calendar.
        /// For manual tasks, a start or finish outside working time is covered by one-day work
        /// weeks added to a new calendar.
        /// </summary>
        internal MPXCalendar GetCalendar()
        {
            MPXCalendar calendar = this.Calendar;
            if (this.Task != null)
            {
                if (this.Task.IgnoreResourceCalendar?.Bool ?? false)
                {
                    return this.Task.GetCalendar(false, false);
                }

                if (this.Task.TaskCalendar != null)
                {
                    calendar = new MPXCalendar(this.Calendar, this.Task.TaskCalendar);
                }
            }

            if (this.Task != null && Task.IsManual)
            {
                bool extendStart = !calendar.IsInsideOfWorkingInterval(m_Start.Date);
                bool extendFinish = !calendar.IsInsideOfWorkingInterval(m_Finish.Date);

                // The one-day weeks go into a new MPXCalendar built from the current one, not into
                // the calendar obtained above.
                if (extendStart || extendFinish)
                    calendar = new MPXCalendar(calendar);

                if (extendStart)
                {
                    // The new week covers only the start date. Days are numbered DayOfWeek + 1, so
                    // Sunday is 1 and Saturday is 7. The day's normal three intervals are copied
                    // in first.
                    MPXCalendarWorkWeek week = calendar.addCalendarWorkWeek(-1);
                    week.FromDate = m_Start.Date.Date;
                    week.ToDate = m_Start.Date.Date;
                    week.SetWorkingDay((int)(m_Start.Date.DayOfWeek) + 1, true);
                    MPXCalendarHours hours = week.addCalendarHours((int)(m_Start.Date.DayOfWeek) + 1);
                    MPXCalendarHours prev = calendar.getCalendarHours((int)(m_Start.Date.DayOfWeek) + 1);
                    hours.SetInterval(prev.FromTime1, prev.ToTime1, ValdeTra.Mpp.IntervalType.Interval_1);
                    hours.SetInterval(prev.FromTime2, prev.ToTime2, ValdeTra.Mpp.IntervalType.Interval_2);
                    hours.SetInterval(prev.FromTime3, prev.ToTime3, ValdeTra.Mpp.IntervalType.Interval_3);

                    DateTime dt = DateTime.MinValue;
                    // Calendar hours are kept as times on the MinValue date, so the start is moved
                    // onto that date for a time-only comparison.
                    DateTime ts = dt.Add(m_Start.Date.TimeOfDay);
                    // A start before the first interval pulls that interval earlier. Otherwise the
                    // last defined interval ending before the start is stretched to midnight.
                    // Example: hours 08–12 and 13–17 with a start at 18:30 stretch the second
                    // interval to the end of the day.
                    if (hours.FromTime1 != DateTime.MinValue && ts < hours.FromTime1)
                    {
                        hours.FromTime1 = ts;
                    }
                    else if (hours.ToTime3 != DateTime.MinValue && ts > hours.ToTime3)
                    {
                        dt = DateTime.MinValue;
                        hours.ToTime3 = dt.AddDays(1);
                    }
                    else if (hours.ToTime2 != DateTime.MinValue && ts > hours.ToTime2)
                    {
                        dt = DateTime.MinValue;
                        hours.ToTime2 = dt.AddDays(1);
                    }
                    else if (hours.ToTime1 != DateTime.MinValue && ts > hours.ToTime1)
                    {
                        dt = DateTime.MinValue;
                        hours.ToTime1 = dt.AddDays(1);
                    }
                    hours.CalculateIntervals();
                }
                if (extendFinish)
                {
                    // Same approach for the finish date, but the latest defined interval is
                    // stretched only up to the finish time. Example: 08–12 and 13–17 with a finish
                    // at 19:00 give a second interval of 13–19.
                    MPXCalendarWorkWeek week = calendar.addCalendarWorkWeek(-1);
                    week.FromDate = m_Finish.Date.Date;
                    week.ToDate = m_Finish.Date.Date;
                    week.SetWorkingDay((int)(m_Finish.Date.DayOfWeek) + 1, true);
                    MPXCalendarHours hours = week.addCalendarHours((int)(m_Finish.Date.DayOfWeek) + 1);
                    MPXCalendarHours prev = calendar.getCalendarHours((int)(m_Finish.Date.DayOfWeek) + 1);
                    hours.SetInterval(prev.FromTime1, prev.ToTime1, ValdeTra.Mpp.IntervalType.Interval_1);
                    hours.SetInterval(prev.FromTime2, prev.ToTime2, ValdeTra.Mpp.IntervalType.Interval_2);
                    hours.SetInterval(prev.FromTime3, prev.ToTime3, ValdeTra.Mpp.IntervalType.Interval_3);
                    DateTime dt = DateTime.MinValue;
                    DateTime ts = dt.Add(m_Finish.Date.TimeOfDay);
                    // A finish before the first interval moves that interval's start back to
                    // midnight.
                    if (ts < hours.FromTime1)
                    {
                        hours.FromTime1 = DateTime.MinValue;
                    }
                    else if (hours.ToTime3 != DateTime.MinValue && ts > hours.ToTime3)
                    {
                        hours.ToTime3 = ts;
                    }
                    else if (hours.ToTime2 != DateTime.MinValue && ts > hours.ToTime2)
                    {
                        hours.ToTime2 = ts;
                    }
                    else if (hours.ToTime1 != DateTime.MinValue && ts > hours.ToTime1)
                    {
                        hours.ToTime1 = ts;
                    }
                    hours.CalculateIntervals();
                }
            }

            return calendar;
        }

        internal void SetWork()
        {
			// Peak units above 1250000 are reset to 1 before work is computed.
			if (AssignmentPeakUnits > 1250000m) AssignmentPeakUnits = 1;
            // Working time between start and finish on the effective calendar, with the task's
            // splits taken into account.
            TimeSpan d = GetCalendar().getDuration((DateTime)m_Start, (DateTime)m_Finish, this.Task.m_splits);
            MPPWork workPlanned = new MPPWork(m_file, d);

			Resource r = Resource;
			// A work resource gets the calendar work times peak units; for example, 16 with 0.5
			// gives 8. A material resource gets its units fraction as a quantity, a cost resource
			// gets 0, and no resource takes the task's work.
			decimal w = (r != null ? (r.IsWork() ? workPlanned.Work * AssignmentPeakUnits :
				(r.IsMaterial() ? Units.Percent / 100m : 0))
				: Task.Work.Work);

			m_Work = new MPPWork(m_file, w);
            // For material, peak units become quantity per working hour. Example: 10 over 20 hours
            // gives 0.5, and with zero working hours the quantity itself is used.
            if (isMaterial)
            {
                if (d.TotalHours != 0)
                    AssignmentPeakUnits = w / (decimal)d.TotalHours;
                else
                    AssignmentPeakUnits = w;
			}

            // Progress and time-phased data are rebuilt from the new work, in that order.
            SetWorkProgress();
            CreateTPD(d);
        }

        internal void SetWorkProgress()
        {
            // Splits work by the task's percent complete. Example: 8 hours at 25 percent gives 2
            // hours actual and 6 hours remaining.
            m_ActualWork = new MPPWork(m_file, new TimeSpan((long)(m_Work.Span().Ticks * Task.PercentComplete.Percent / 100)));
            m_RemainingWork = new MPPWork(m_file, m_Work.Span() - m_ActualWork.Span());
        }

        internal void SetCost()
        {
			decimal c = 0;
			TimeSpan workTimePlanned = m_Work.Span();
			Resource r = Resource;
			if (r != null)
			{
				// Per-use cost is 0 for a cost resource and is scaled by the units fraction for a
				// work resource. Other resources get the full per-use cost.
				CostPerUseCalculated = (r.IsCost() ? 0 :
					r.CostPerUse.Cost * (r.IsWork() ? Units.Percent / 100m : 1));

				// A cost resource keeps its entered amount from m_Cost. Others pay work hours
				// times the standard rate. Example: 8 hours at rate 50 with per-use 20 and units
				// 50 percent gives 10 + 400 = 410.
				StdRateCalculated = (r.IsCost() ? m_Cost.Cost : (decimal)workTimePlanned.TotalHours * r.StandardRate.Cost);

				c = CostPerUseCalculated + StdRateCalculated;
			}
			m_Cost = new MPPCost(m_file, c);
            SetCostProgress();
        }

        internal void SetCostProgress()
        {
            // Uses the task's percent complete, except for a cost assignment on a task that also
            // has a non-cost assignment, which gets 0. Example: the 410 case at 25 percent gives
            // actual 10 + 100 = 110 and remaining 300.
            decimal percent = (!isCost || !Task.ResourceAssignments.Any(ra => !((ResourceAssignment)ra).isCost) ? Task.PercentComplete.Percent : 0);
			decimal actCost = (percent > 0 ? CostPerUseCalculated + StdRateCalculated * percent / 100 : 0);
			m_ActualCost = new MPPCost(m_file, actCost);
            m_RemainingCost = new MPPCost(m_file, m_Cost.Cost - m_ActualCost.Cost);
        }

        /// <summary>
        /// Re-derives actual and remaining values from the current totals without recomputing work
        /// or cost.
        /// </summary>
        internal void SetProgress()
        {
            SetWorkProgress();
            SetCostProgress();
        }

        internal DateTime GetStopDate()
        {
            // Falls back to the assignment start when the task has no stop date (MinValue).
            return (m_task.Stop.Date == DateTime.MinValue ? (DateTime)m_Start : m_task.Stop.Date);
        }

        /// <summary>
        /// Returns 0 for dates after the cutoff, which is the status date or tomorrow. Per-use cost
        /// counts once the date passes the start. The standard-rate part grows with the hours
        /// worked up to the earliest of the stop date, the cutoff and the given date.
        /// </summary>
        internal decimal getACWP(DateTime date)     // Actual Cost of Work Performed
        {
            DateTime dsd = (m_file.ProjectHeader.StatusDate == DateTime.MinValue ? DateTime.Today.AddDays(1) : m_file.ProjectHeader.StatusDate);
            stopDate = GetStopDate();
            DateTime ts = stopDate > dsd ? dsd : stopDate;

            decimal value = 0;
            if (date > dsd) return value;

            if (date > (DateTime)m_Start)
			{
				value = CostPerUseCalculated;
            }

            if (date < ts) ts = date;

            if (ts != DateTime.MinValue && ts > (DateTime)m_Start)
			{
				// Example: work 8 hours, peak 1 and standard-rate part 400. If the TPD duration up
				// to the cutoff is 4 hours, then 4 / 8 = 0.5 adds 200.
				decimal duration = (decimal)TPDList.GetDurationForInterval((DateTime)m_Start, ts, false).getDuration(TimeUnit.Hours);
				duration *= AssignmentPeakUnits;
				decimal workHours = (decimal)m_Work.Span().TotalHours;
				if (workHours > 0)
				{
					// The cost fraction is the worked hours at peak units divided by the work
					// hours. Only a positive work total is used as the divisor.
					decimal workTime = duration / workHours;
					value += StdRateCalculated * workTime;
				}
			}
            return value;
        }

        /// <summary>
        /// Re-applies the current units as a fraction.
        /// </summary>
        internal void SetUnits() { SetUnits(Units.Percent / 100); }
        internal void SetUnits(decimal value)
        {
            // Work resources and the fall-through branch (material or no resource) store the
            // fraction times 100 as units, with the same fraction as peak; 0.75 gives 75 percent
            // and peak 0.75. A cost resource zeroes both and keeps the value as its cost.
            if (isWork)
            {
                m_Units = new MPPPercent(m_file, value * 100.0m);
                AssignmentPeakUnits = value;
            }
            else if (isCost)
            {
                m_Units = new MPPPercent(m_file, 0);
                AssignmentPeakUnits = 0;
                m_Cost = new MPPCost(m_file, value);
            }
            else
            {
                m_Units = new MPPPercent(m_file, value * 100.0m);
                AssignmentPeakUnits = value;
            }
        }

        /// <summary>
        /// Changes peak units only for work resources. Summary and fixed-units tasks take the units
        /// fraction. Fixed-work tasks scale the current peak. Fixed-duration tasks reset only when
        /// the computed finish runs past the stored one.
        /// </summary>
        internal void SetPeak()
        {
            if (isWork)
            {
                if (Task.IsSummary)
                {
                    AssignmentPeakUnits = m_Units.Percent / 100.0m;
                }
                else if (Task.IsFixedWork)
                {
                    TimeSpan d = Calendar.getDuration((DateTime)m_Start, (DateTime)m_Finish, Task.m_splits);
                    TimeSpan d1 = Calendar.getDuration((DateTime)m_Start, Task.getFinish(false), Task.m_splits);
                    if (d1.Ticks > 0)
                    {
						// Ratio of the assignment's working time to the time from its start to the
						// task's computed finish. Example: 8 of 16 hours with peak 1 gives 0.5. A
						// zero ratio falls back to the units fraction, and a zero span sets 0.
						decimal ratio = ((decimal)d.Ticks / (decimal)d1.Ticks);
						AssignmentPeakUnits = (ratio > 0 ? AssignmentPeakUnits * ratio :
							m_Units.Percent / 100.0m);
					}
					else
					{
						AssignmentPeakUnits = 0.0m;
					}
                }
                else if (Task.IsFixedDuration)
                {
                    if (Task.getFinish(false) > Task.Finish.Date)
                        AssignmentPeakUnits = m_Units.Percent / 100.0m;
                }
                else
                {
                    AssignmentPeakUnits = m_Units.Percent / 100.0m;
                }
            }
        }

        /// <summary>
        /// Cost resources get no time-phased data. Otherwise one TPD is built from the duration
        /// minutes, work times 60, the dates, peak units and calendar, and it replaces the whole of
        /// TPDList.
        /// </summary>
        internal void CreateTPD(MPPDuration duration)
        {
			Resource r = Resource;
			if ((r != null) && r.IsCost()) return;
			
            TPD d = new TPD((int)duration.Span().TotalMinutes,
                               (int)(Work.Work * 60), 0,
                               Start, Finish, 0,
                               (double)AssignmentPeakUnits, false,
                               Calendar, this, r);

            TPDList.Clear();
            TPDList.addIntervals(d);
        }

        /// <summary>
        /// Same as the overload above, but takes a TimeSpan and passes the work minutes as a long.
        /// </summary>
        internal void CreateTPD(TimeSpan span)
        {
			Resource r = Resource;
			if (r!= null && r.IsCost()) return;
			
            TPD d = new TPD((int)span.TotalMinutes,
                               (long)(Work.Work * 60), 0,
                               Start, Finish, 0,
                               (double)AssignmentPeakUnits, false,
                               Calendar, this, r);

            TPDList.Clear();
            TPDList.addIntervals(d);
        }

        internal void SetCalendar()
        {
            if (this.Resource == null)
            {
                // Without a resource, the task calendar is used, or the project calendar when the
                // task has none.
                this.Calendar = (Task.TaskCalendar != null ? Task.TaskCalendar : ParentFile.GetProjectCalendar());
            }
            else
            {
                // With a resource, a task calendar is merged with the resource calendar. Otherwise
                // the resource calendar is used, and the project calendar when neither exists.
                this.Calendar = (Task.TaskCalendar != null ? new MPXCalendar(Task.TaskCalendar, this.Resource.ResourceCalendar) : (this.Resource.ResourceCalendar != null ? this.Resource.ResourceCalendar : ParentFile.GetProjectCalendar()));
            }
        }

        internal double getRemainingWork(DateTime start)
        {
            // The calendar's remaining work from start, scaled by peak units.
            return (this.Calendar.getRemainingWork(start) * (double)AssignmentPeakUnits);
        }
        #endregion

        /// <summary>
        /// Forwards a field edited on one side to the other: a task field goes to the resource and
        /// a resource field to the task. Only AssignmentUnits has a mapping, so every other field,
        /// or a missing target, returns false.
        /// </summary>
        public bool SetField(ClassType type, int field, string value)
        {
            if (type == ClassType.TASK)
            {
                if (Resource == null) return false;
                field = ConvertField(type, field);
                if (field != -1) return this.Resource.SetField(field, value, null, false);
            }
            else if (type == ClassType.RESOURCE)
            {
                if (Task == null) return false;
                field = ConvertField(type, field);
                if (field != -1) return this.Task.SetField(field, value, true, false);
            }

            return false;
        }
        /// <summary>
        /// Maps AssignmentUnits between the task and resource field enumerations and returns -1 for
        /// anything else.
        /// </summary>
        private int ConvertField(ClassType type, int field)
        {
            int retval = -1;
            if (type == ClassType.TASK)
            {
                switch (field)
                {
                    case (int)MppTaskField2.AssignmentUnits:
                        {
                            retval = (int)MppResourceField2.AssignmentUnits;
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }

            if (type == ClassType.RESOURCE)
            {
                switch (field)
                {
                    case (int)MppResourceField2.AssignmentUnits:
                        {
                            retval = (int)MppTaskField2.AssignmentUnits;
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }

            return retval;
        }

        bool hasSplit { get { return Task.hasSplit; } }
        /// <summary>
        /// Each of these is false when there is no resource.
        /// </summary>
        bool isCost { get { return (this.Resource != null && this.Resource.IsCost()); } }
        bool isMaterial { get { return (this.Resource != null && this.Resource.IsMaterial()); } }
        internal bool isWork { get { return (this.Resource != null && this.Resource.IsWork()); } }
        internal bool isAssigned { get { return (this.Resource != null); } }
        internal bool canSplit { get { return Task.canSplit; } }
        /// <summary>
        /// Needs percent complete strictly between 0 and 100 and a positive duration.
        /// </summary>
        internal bool inProgress { get { return (Task.PercentComplete.Percent > 0 && Task.PercentComplete.Percent < 100 && Task.Duration.Duration > 0); } }

        #region Write
        // set all assignment values
        protected void SetValues(bool set)
        {
            // With set true, prepares every value and flag the record writers read. With false, it
            // only resets work to 0 for unassigned assignments after saving.
            if (set)
            {
                Task.RefreshProgress();
                // Both split getters may clear their split as a side effect. The task's resume
                // date is only taken when neither split is valid.
                if (!hasStartSplit && !hasFinishSplit)
                    resumeDate = Task.Resume.Date;
                this.m_Created = new MPPDate(m_file, Task.Created.Date);

                // Unassigned and cost assignments copy the task dates, and their work is the task
                // duration at peak 1.
                if (Resource == null || isCost)
                {
                    this.m_Start.Date = Task.Start.Date;
                    this.m_Finish.Date = Task.Finish.Date;
                    TimeSpan d = Task.GetDuration().Span();
                    m_Work = new MPPWork(m_file, d);
                    AssignmentPeakUnits = 1;
                }

                // A missing resume date defaults to the start.
                if (resumeDate == DateTime.MinValue)
                    resumeDate = m_Start.Date;

                SetProgress();

                hasProgress = (m_ActualWork.Work > 0 || m_task.PercentComplete.Percent > 0);
                hasResource = (this.Resource != null);
                // Complete means no remaining work and 100 percent.
                hasCompleted = (m_RemainingWork.Work == 0 && m_task.PercentComplete.Percent == 100);

                // Cost assignments never write progress. Their units are set to 0.06 percent, so
                // peak becomes 0.0006, and work is scaled by that peak.
                if (isCost)
                {
                    hasCost = (m_Cost.Cost != 0);
                    hasProgress = false;
                    hasCompleted = false;
                    m_Units = new MPPPercent(m_file, 0.06);
                    AssignmentPeakUnits = m_Units.Percent / 100;
                    double work = (double)m_Work.MppValueRaw * (double)AssignmentPeakUnits;
                    m_Work = new MPPWork(m_file, work, Resource);
                    m_RemainingWork = new MPPWork(m_file, work, Resource);
                }
            }
            else
            {
                if (this.Resource == null) { this.m_Work = new MPPWork(m_file, 0); }
            }
        }

        internal void SetData()
        {
            // Flags must exist before the writers run. Each meta entry is written before its data,
            // and the variable meta before the variable data, because the meta steps read running
            // offsets that the data is later laid out against.
            SetValues(true);

            AddAssignmentFixedMeta();
            AddAssignmentFixedData();

            AddAssignmentFixed2Meta();
            AddAssignmentFixed2Data();

            AddAssignmentVarMeta();
            AddAssignmentVar2Data();

            SetValues(false);
        }

        #region FixedData
        // fixed assignment data
        internal void AddAssignmentFixedData()
        {
            // Writes a copy of the stored template, so the template in ParentFile.Items stays
            // unchanged. The field ids passed below are byte offsets into the record.
            string dir = "TBkndAssn";
            string file = "FixedData";
            byte[] Meta = m_file.GetDocumentEntry(1, dir, file);
            byte[] FixedData = (byte[])ParentFile.Items["Assignment_" + file].Clone();
            SetFixedField(0, FixedData);
            SetFixedField(4, FixedData);
            SetFixedField(8, FixedData);
            SetFixedField(12, FixedData);
            SetFixedField(16, FixedData);
            SetFixedField(20, FixedData);
            SetFixedField(36, FixedData);
            SetFixedField(54, FixedData);
            SetFixedField(62, FixedData);
            SetFixedField(46, FixedData);
            SetFixedField(86, FixedData);
            SetFixedField(94, FixedData);
            m_file.SetDocumentEntry(1, dir, file, Meta, FixedData);
        }

        internal void AddAssignmentFixedMeta()
        {
            string dir = "TBkndAssn";
            string file = "FixedMeta";
            byte[] Meta = m_file.GetDocumentEntry(1, dir, file);
            // The running offset is read before it is advanced, so this record gets the previous
            // total. Example: 220 at offset 12 gives this record 220 and leaves 330 for the next
            // one.
            int i = MPPUtility.getInt(Meta, 12);
            MPPUtility.IntAdd(Meta, 8, 1);
            MPPUtility.IntAdd(Meta, 12, 110);

            byte[] FixedMeta = (byte[])ParentFile.Items["Assignment_" + file].Clone();
            // The three flag bytes are 2, 35 and 2 without progress, 4, 43 and 14 in progress, and
            // 3, 59 and 6 when complete.
            MPPUtility.setByte(FixedMeta, 2, (byte)(hasProgress ? (hasCompleted ? 3 : 4) : 2));
            MPPUtility.setInt(FixedMeta, 4, i);
            MPPUtility.setByte(FixedMeta, 10, (byte)(hasProgress ? (hasCompleted ? 59 : 43) : 35));
            MPPUtility.setShort(FixedMeta, 13, (byte)(hasResource ? 129 : 1));
            MPPUtility.setShort(FixedMeta, 14, (byte)(hasProgress ? (hasCompleted ? 6 : 14) : 2));
            MPPUtility.setByte(FixedMeta, 32, (byte)(hasResource ? 0 : 64));

            if (hasSplit)
                MPPUtility.setFlag(FixedMeta, 10, (byte)4);
            // Unassigned rows lose this flag when the file has unassigned rows collapsed.
            if (!isAssigned && ParentFile.UnassignedCollapsed)
                MPPUtility.removeFlag(FixedMeta, 11, (byte)128);

            m_file.SetDocumentEntry(1, dir, file, Meta, FixedMeta);
        }

        // fixed 2 assignment data
        internal void AddAssignmentFixed2Data()
        {
            // The Fixed2 record is written exactly as the template holds it.
            string dir = "TBkndAssn";
            string file = "Fixed2Data";
            byte[] Meta = m_file.GetDocumentEntry(1, dir, file);
            byte[] FixedData = (byte[])ParentFile.Items["Assignment_" + file].Clone();
            m_file.SetDocumentEntry(1, dir, file, Meta, FixedData);
        }

        internal void AddAssignmentFixed2Meta()
        {
            string dir = "TBkndAssn";
            string file = "Fixed2Meta";
            byte[] Meta = m_file.GetDocumentEntry(1, dir, file);
            // Same running-offset pattern as the fixed meta, advanced by 48 per record.
            int i = MPPUtility.getInt(Meta, 12);
            MPPUtility.IntAdd(Meta, 8, 1);
            MPPUtility.IntAdd(Meta, 12, 48);

            byte[] FixedMeta = (byte[])ParentFile.Items["Assignment_" + file].Clone();
            MPPUtility.setInt(FixedMeta, 4, i);
            m_file.SetDocumentEntry(1, dir, file, Meta, FixedMeta);
        }

        // var metadata
        internal void AddAssignmentVarMeta()
        {
            // Adds one 12-byte entry per field whose value is not empty.
            string dir = "TBkndAssn";
            string file = "VarMeta";
            byte[] Meta = m_file.GetDocumentEntry(1, dir, file);
            SetVarMetaField(ASSIGNMENT_DATA_REMAINING, ref Meta);
            SetVarMetaField(ASSIGNMENT_DATA_PAST, ref Meta);
            SetVarMetaField(ASSIGNMENT_DATA_CREATED, ref Meta);
            SetVarMetaField(ASSIGNMENT_COMPLETED, ref Meta);
            m_file.SetDocumentEntry(1, dir, file, Meta);
        }

        // var 2 data
        internal void AddAssignmentVar2Data()
        {
            // Appends the values in the same order and with the same skips as the variable meta,
            // so the offsets recorded there line up. GetValue runs twice per field and must give
            // the same length both times.
            string dir = "TBkndAssn";
            string file = "Var2Data";
            byte[] Meta = m_file.GetDocumentEntry(1, dir, file);
            byte[] Data = new byte[0];
            SetVarField(ASSIGNMENT_DATA_REMAINING, ref Data);
            SetVarField(ASSIGNMENT_DATA_PAST, ref Data);
            SetVarField(ASSIGNMENT_DATA_CREATED, ref Data);
            SetVarField(ASSIGNMENT_COMPLETED, ref Data);
            m_file.SetDocumentEntry(1, dir, file, Meta, Data);
        }

        /// <summary>
        /// Each id is also the byte offset it writes at, and unknown ids are ignored. An unassigned
        /// row writes -65535 as the resource id.
        /// </summary>
        internal void SetFixedField(int fieldId, byte[] data)
        {
            switch (fieldId)
            {
                case 0:
                    MPPUtility.setInt(data, 0, m_AssignmentUniqueID - 1048576);
                    break;
                case 4:
                    MPPUtility.setInt(data, 4, Task.UniqueID);
                    break;
                case 8:
                    int ruid = (this.Resource != null ? this.Resource.UniqueID : -65535);
                    MPPUtility.setInt(data, 8, ruid);
                    break;
                case 12:
                    MPPUtility.setDate(data, 12, m_Start.Date);
                    break;
                case 16:
                    MPPUtility.setDate(data, 16, m_Finish.Date);
                    break;
                case 20:
                    MPPUtility.setDate(data, 20, resumeDate);
                    break;
                case 36:
                    MPPUtility.setDate(data, 36, resumeDate);
                    break;
                case 54:
                    MPPUtility.setWork(data, 54, m_Work);
                    break;
                case 62:
                    MPPUtility.setWork(data, 62, m_ActualWork);
                    break;
                case 46:
                    MPPUtility.setUnits(data, 46, m_Units);
                    break;
                case 86:
                    MPPUtility.setCost(data, 86, m_Cost);
                    break;
                case 94:
                    MPPUtility.setCost(data, 94, m_ActualCost);
                    break;
            }
        }
        #endregion

        #region VarData

        internal void SetVarField(int fieldId, ref byte[] data)
        {
            byte[] value = GetValue(fieldId);
            // Empty values add nothing, which matches the skip in SetVarMetaField.
            if (value.Length == 0) return;
            addKey(ref data, value);
        }

        internal void SetVarMetaField(int fieldId, ref byte[] oldData)
        {
            byte[] value = GetValue(fieldId);
            if (value.Length == 0) return;
            byte[] newData = new byte[12];

            // The entry records the data offset as it stands before this value. The total then
            // grows by the value length plus the 4-byte prefix that addKey writes. Example: offset
            // 100 and a 44-byte value record 100 and leave 148.
            int v = MPPUtility.getInt(oldData, 20);
            MPPUtility.setInt(newData, 0, m_AssignmentUniqueID - 1048576);
            MPPUtility.setInt(newData, 4, v);
            MPPUtility.setShort(newData, 10, 3904);
            MPPUtility.IntAdd(oldData, 8, 1);
            MPPUtility.IntAdd(oldData, 20, value.Length + 4);
            MPPUtility.setShort(newData, 8, (short)fieldId);

            byte[] comb = new byte[oldData.Length + newData.Length];
            Buffer.BlockCopy(oldData, 0, comb, 0, oldData.Length);
            Buffer.BlockCopy(newData, 0, comb, oldData.Length, newData.Length);
            oldData = comb;
        }

        /// <summary>
        /// Appends a 4-byte length and then the bytes, returning the growth. A 44-byte value adds
        /// 48.
        /// </summary>
        internal int addKey(ref byte[] data, byte[] value)
        {
            int added = value.Length + 4;
            byte[] comb = new byte[data.Length + added];
            Buffer.BlockCopy(data, 0, comb, 0, data.Length);
            MPPUtility.setInt(comb, data.Length, value.Length);
            Buffer.BlockCopy(value, 0, comb, data.Length + 4, value.Length);
            data = comb;
            return added;
        }

        /// <summary>
        /// An empty array means the field is skipped. Remaining data is always written, past data
        /// only with progress, the creation timestamp always, and completed data only for
        /// fixed-duration tasks with a resource.
        /// </summary>
        internal byte[] GetValue(int field)
        {
            byte[] value = new byte[0];

            switch (field)
            {
                case 49:
                    value = GetRemainingData();
                    break;
                case 50:
                    if (hasProgress)
                        value = GetPastData();
                    break;
                case 634:
                    value = new byte[4];
                    MPPUtility.setTimestamp(value, 0, m_Created.Date);
                    break;
                case 667:
                    if (Task.IsFixedDuration && Resource != null)
                        value = GetCompletedData();
                    break;
            }

            return value;
        }

        internal byte[] GetRemainingData()
        {
            List<Task.Split> splits = GetSplits(false);
            int splitCount = splits.Count;

            // With task splits, the record is 44 header bytes plus two 28-byte blocks per split
            // and one final block, so 72 + 56 per split. Without splits, it is 44 bytes in
            // progress and 72 otherwise.
            int len = (hasSplit ? 72 + (splitCount * 56) : (hasProgress && !hasCompleted ? 44 : 72));
            byte[] value = new byte[len];

            double totalWork = 0;
            double Units = 1;
            int duration = 0;
            MPPUtility.setShort(value, 2, 32);
            MPPUtility.setShort(value, 4, 44);

            if (splitCount > 0)
            {
                int index = 44;
                int blockLen = 28;
                // Each split adds a block at its start with peak units and one at its end with
                // zero units, plus a final block; 3 blocks for one split.
                short count = (short)(splitCount * 2 + 1);
                int previous = 0;
                double actualWork = 0;
                foreach (Task.Split split in splits)
                {
                    duration = (int)split.fromStart.TotalMinutes;
                    Units = (double)AssignmentPeakUnits;
                    // Work grows only over the working gaps. Example: peak 1 and a split at
                    // 240–480 minutes give blocks at 240 and 480, each with work 240.
                    totalWork += (duration - previous) * Units;
                    SetTPU_Remaining(value, index, duration, totalWork, Units);
                    index += blockLen;

                    duration = (int)split.toFinish.TotalMinutes;
                    Units = 0;
                    SetTPU_Remaining(value, index, duration, totalWork, Units);
                    index += blockLen;
                    previous = duration;
                    actualWork += split.Span().TotalMinutes;
                }
                // The final point is the remaining minutes at peak plus all split spans. Example:
                // 480 + 240 = 720, adding (720 − 480) × 1 for a total of 480.
                duration = (int)(m_RemainingWork.Span().TotalMinutes / (double)AssignmentPeakUnits + actualWork);
                if (Task.IsFixedDuration)
                    duration = (int)Task.RemainingDuration.Span().TotalMinutes;
                Units = (double)AssignmentPeakUnits;
                totalWork += (duration - previous) * Units;
                SetTPU_Remaining(value, index, duration, totalWork, Units);

                MPPUtility.setShort(value, 0, count);
                // These are scaled like the blocks, so the header matches the last block.
                duration *= 80;
                totalWork *= 1000;
                Units *= 160000;
            }
            else
            {
                if (hasCompleted)
                {
                    Units = 0;
                    if (!Task.IsFixedDuration || Resource == null)
                        MPPUtility.setShort(value, 64, 4);
                    else
                    {
                        // Completed fixed-duration assignments with a resource get fixed literal
                        // values at these offsets.
                        MPPUtility.setShort(value, 69, 150);
                        double u = 100;
                        u *= 1600;
                        double d = 6;
                        d *= 80000;
                        int dd = 72;
                        MPPUtility.setDouble(value, 52, u);
                        MPPUtility.setDouble(value, 44, d);
                        MPPUtility.setInt(value, 60, dd);
                    }
                    MPPUtility.setInt(value, 32, 1);
                }
                else
                {
                    // Here the values are built already scaled: remaining raw work divided by peak
                    // and 1000, then times 80. Zero peak gives duration 0.
                    duration = (AssignmentPeakUnits != 0 ? (int)(m_RemainingWork.MppValueRaw / (double)AssignmentPeakUnits / 1000 * 80) : 0);
                    if (Task.IsFixedDuration)
                        duration = (int)Task.RemainingDuration.Span().TotalMinutes * 80;
                    Units = (double)AssignmentPeakUnits * 160000;
                    totalWork = m_RemainingWork.MppValueRaw;

					if (isMaterial && m_RemainingWork.Work > 0 && Task.Duration.Duration > 0)
					{
						// For material, units are remaining minutes per task minute, and the
						// duration is recomputed from that.
						Units = m_RemainingWork.Span().TotalMinutes / Task.Duration.Span().TotalMinutes;
						duration = (int)(totalWork / Units / 1000 * 80);
						Units *= 160000;
					}

                    MPPUtility.setInt(value, 32, 1);

                    // Only the 72-byte layout has room at offset 48.
                    if (len > 48)
                        MPPUtility.setInt(value, 48, -1);
                }
            }
            MPPUtility.setDouble(value, 8, Units);
            MPPUtility.setDouble(value, 16, totalWork);
            MPPUtility.setInt(value, 24, duration);

            return value;
        }

        /// <summary>
        /// Splits the task's splits into the worked part (past true) and the remaining part,
        /// shifted to start after the actual work. Fixed-duration tasks cut at the task's actual
        /// duration; others cut at actual work divided by peak units.
        /// </summary>
        private List<Task.Split> GetSplits(bool past)
        {
            List<Task.Split> splits = new List<Task.Split>();
            if (Task.Type.TaskType != MPPTaskTypeEnum.FIXED_DURATION)
            {
                double actualDuration = (AssignmentPeakUnits != 0 ? m_ActualWork.Span().TotalMinutes / (double)AssignmentPeakUnits : 0);
                double offset = actualDuration;
                double workedDuration = 0;
                double previousFinish = 0;
                foreach (Task.Split split in Task.m_splits)
                {
                    // Working time before a split is the sum of gaps between consecutive splits.
                    // Example: actual 120 minutes and a split at 240–480 give no past split and a
                    // remaining split at 120–360.
                    workedDuration += split.fromStart.TotalMinutes - previousFinish;
                    previousFinish = split.toFinish.TotalMinutes;
                    if (past)
                    {
                        if (workedDuration < actualDuration)
                            splits.Add(split);
                    }
                    else
                    {
                        if (workedDuration >= actualDuration)
                        {
                            TimeSpan shift = TimeSpan.FromMinutes(-offset);
                            splits.Add(new Task.Split(split.fromStart.Add(shift), split.toFinish.Add(shift)));
                        }
                        else
                        {
                            offset += split.Span().TotalMinutes;
                        }
                    }
                }
            }
            else
            {
                // A split that straddles the actual duration is clipped. Example: actual 300 and a
                // split at 240–480 give 240–300 as past and 0–180 as remaining.
                TimeSpan actual = Task.ActualDuration.Span();
                foreach (Task.Split split in Task.m_splits)
                {
                    if (past)
                    {
                        if (split.toFinish < actual)
                            splits.Add(split);
                        else if (split.fromStart < actual)
                            splits.Add(new Task.Split(split.fromStart, actual));
                    }
                    else
                    {
                        if (split.fromStart >= actual)
                            splits.Add(new Task.Split(split.fromStart - actual, split.toFinish - actual));
                        else if (split.toFinish > actual)
                            splits.Add(new Task.Split(TimeSpan.Zero, split.toFinish - actual));
                    }
                }
            }
            return splits;
        }

        /// <summary>
        /// Scales one 28-byte block: duration times 80, work times 1000, units times 160000. Work
        /// goes at +0, units at +8 and duration at +24. The scaling only affects the local copies.
        /// </summary>
        private void SetTPU_Remaining(byte[] data, int index, int duration, double work, double units)
        {
            duration *= 80;
            work *= 1000;
            units *= 160000;
            MPPUtility.setDouble(data, index + 8, units);
            MPPUtility.setDouble(data, index + 0, work);
            MPPUtility.setInt(data, index + 24, duration);
        }

        /// <summary>
        /// The 20-byte past block scales units by 10000 instead and puts the duration at +16.
        /// </summary>
        private void SetTPU_Past(byte[] data, int index, int duration, double work, double units)
        {
            duration *= 80;
            work *= 1000;
            units *= 10000;
            MPPUtility.setDouble(data, index + 8, units);
            MPPUtility.setDouble(data, index + 0, work);
            MPPUtility.setInt(data, index + 16, duration);
        }

        /// <summary>
        /// Same block pattern as the remaining data, but with 20-byte blocks from offset 36. The
        /// record is 56 bytes plus 40 per split.
        /// </summary>
        internal byte[] GetPastData()
        {
            List<Task.Split> splits = GetSplits(true);
            int splitCount = splits.Count;

            int len = (hasSplit ? 56 + (splitCount * 40) : 56);
            byte[] value = new byte[len];

            int index = 36;
            int blockLen = 20;
            short count = (short)(splitCount * 2 + 1);
            int previous = 0;
            double actualWork = 0;
            double actualDuration = 0;
            int duration = 0;
            double Units = 1;

            MPPUtility.setShort(value, 0, 1);
            MPPUtility.setShort(value, 2, 24);
            MPPUtility.setShort(value, 4, 36);
			foreach (Task.Split split in splits)
			{
				duration = (int)split.fromStart.TotalMinutes;
				Units = (double)AssignmentPeakUnits;
				actualWork += (duration - previous) * Units;
				SetTPU_Past(value, index, duration, actualWork, Units);
				index += blockLen;

				duration = (int)split.toFinish.TotalMinutes;
				Units = 0;
				SetTPU_Past(value, index, duration, actualWork, Units);
				index += blockLen;
				previous = duration;
				actualDuration += split.Span().TotalMinutes;
			}
			// The end point is actual minutes at peak plus split spans. Zero peak gives 0, and
			// fixed-duration tasks use the task's actual duration.
			duration = (AssignmentPeakUnits != 0 ? (int)(m_ActualWork.Span().TotalMinutes / (double)AssignmentPeakUnits + actualDuration) : 0);
			if (Task.IsFixedDuration)
				duration = (int)Task.ActualDuration.Span().TotalMinutes;
			Units = (hasProgress ? (double)AssignmentPeakUnits : 0);
			actualWork += (duration - previous) * Units;
			SetTPU_Past(value, index, duration, actualWork, Units);

			// Overwrites the 1 written above with 2 × splits + 1.
			MPPUtility.setShort(value, 0, count);
			duration *= 80;
			actualWork *= 1000;
			Units *= 10000;

			MPPUtility.setDouble(value, 8, Units);
			MPPUtility.setDouble(value, 16, actualWork);
			MPPUtility.setInt(value, 24, duration);

			// Writes 300 when complete, 600 in progress and 0 otherwise, except for fixed-duration
			// assignments that have a resource.
			int value2 = (hasCompleted ? 300 : (hasProgress ? 600 : 0));
			if (!Task.IsFixedDuration || Resource == null)
				MPPUtility.setInt(value, 28, value2);

			return value;
		}

		internal byte[] GetCompletedData()
		{
			// Always 16 zero bytes.
			byte[] value = new byte[16];
			return value;
		}
        #endregion
        #endregion
    #endregion

    #region Split
        internal bool hasStartSplit
        {
            get
            {
                // Valid only for a non-empty split on a task at 100 percent that starts at the
                // actual start and ends before the actual finish. Reading the property clears the
                // split when it is invalid.
                bool valid = startSplit.valid
                    && Task.PercentComplete.Percent == 100
                    && startSplit.StartDate == Task.ActualStart.Date
                    && startSplit.FinishDate < Task.ActualFinish.Date;
                if (!valid) startSplit.StartDate = startSplit.FinishDate = DateTime.MinValue;
                return valid;
            }
        }

        internal bool hasFinishSplit
        {
            get
            {
                // Mirrors hasStartSplit: the split must start after the actual start and end at
                // the actual finish.
                bool valid = finishSplit.valid
                    && Task.PercentComplete.Percent == 100
                    && finishSplit.StartDate > Task.ActualStart.Date
                    && finishSplit.FinishDate == Task.ActualFinish.Date;
                if (!valid) finishSplit.StartDate = finishSplit.FinishDate = DateTime.MinValue;
                return valid;
            }
        }


        /// <summary>
        /// No check for validity or duplicates; containsSplit tests for an exact match.
        /// </summary>
        internal void addSplit(DateTime start, DateTime finish)
        {
            Split split = new Split();
            split.StartDate = start;
            split.FinishDate = finish;
            Splits.Add(split);
        }

        internal bool containsSplit(Split split)
        {
            return Splits.Any(s => (s.StartDate == split.StartDate) && (s.FinishDate == split.FinishDate));
        }

        internal Split combineSplit(Split split)
        {
            Split combined = new Split();
            // First tries the gap from the later of the assignment finish and the split start up
            // to the split finish. Example: finish the 10th and split 12th–15th give 12th–15th.
            combined.StartDate = new DateTime(Math.Max(Finish.Date.Ticks, split.StartDate.Ticks));
            combined.FinishDate = split.FinishDate;
            // When that gap is invalid, returns the first stored split's intersection that is
            // valid. If none is valid, it returns the last invalid attempt.
            if (!combined.valid)
            {
                foreach (Split s in Splits)
                {
                    combined = s.combine(split);
                    if (combined.valid) break;
                }
            }
            return combined;
        }

        internal void setStartSplit()
        {
            // When the task starts before the assignment and the calendar has working time between
            // them, the gap becomes a split. A valid start split blocks this.
            if (hasStartSplit) return;
            if (Task.Start.Date < Start.Date && Calendar.getTimeSpan(Task.Start.Date, Start.Date, false) != TimeSpan.Zero)
            {
                Split split = new Split();
                split.StartDate = Task.Start.Date;
                split.FinishDate = Start.Date;
                Splits.Add(split);
            }
        }

        internal void setFinishSplit()
        {
            if (hasFinishSplit) return;
            // Only fixed-units tasks get a finish gap.
            if (!Task.IsFixedUnits) return;
            if (Finish.Date < Task.Finish.Date && Calendar.getTimeSpan(Finish.Date, Task.Finish.Date, false) != TimeSpan.Zero)
            {
                Split split = new Split();
                split.StartDate = Finish.Date;
                split.FinishDate = Task.Finish.Date;
                Splits.Add(split);
            }
        }

        internal void Schedule()
        {

        }

        internal bool Remove()
        {
            // Detaches from the file, task and resource lists, then recomputes the resource's
            // work, cost and dates. It returns true in every case.
            ParentFile.AllResourceAssignments.Remove(this);
            Task.ResourceAssignments.Remove(this);
            if (Resource != null)
            {
                Resource.ResourceAssignments.Remove(this);
                Resource.SetWorkCost();
                Resource.SetStartFinish();
            }
            return true;
        }
    #endregion
    }

}
