/*
 * Exposes a task's scheduling, cost, baseline, earned-value, agile and numbered field data as
 * properties over m_-prefixed backing fields. Most accessors return and store the same object they
 * are given, with no validation or recalculation. A few differ. The earned-value getters call
 * SetEV when their own field is null. Baseline date setters rebuild the date against m_parentfile.
 * CostVariance, DurationVariance and StatusDate compute a fresh value on every read.
 * PercentComplete copies the summary flag into the percent it stores.
 */
using ValdeTra.src.support;
using System;
using System.Linq;
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
    public partial class Task : Support.Collections.ICloneable, IDisposable
    {
        /// <summary>
        /// Auto-property with no backing field and no logic, so it holds only what callers assign.
        /// </summary>
        public bool HasPageBreak { get; set; }

        /// <summary>
        /// True in two cases: m_notestext is non-empty, or m_Notes is non-empty and contains the
        /// literal \pict\ marker. Text in m_Notes without that marker does not count by itself.
        /// Examples: m_notestext "x" gives true whatever m_Notes holds. An empty m_notestext with
        /// m_Notes holding \pict\ also gives true. An empty m_notestext with m_Notes holding any
        /// other text gives false.
        /// </summary>
        public bool HasNotes
        {
            get
            {
                // The IsNullOrEmpty test on m_Notes short-circuits first, so Contains is never
                // called on a null string.
                return !string.IsNullOrEmpty(m_notestext) || (!string.IsNullOrEmpty(m_Notes) && m_Notes.Contains(@"\pict\"));
            }
        }


        #region "Agile"

        /// <summary>
        /// Stored and returned unchanged. None of the board or sprint properties below consult it,
        /// so they can be set whatever it holds.
        /// </summary>
        public MPPBool Agile
        {
            get { return m_Agile; }
            set { m_Agile = value; }
        }

        #region "BoardStatus"

        /// <summary>
        /// Held as given. The two ordering ids below are separate fields and are not updated when
        /// the column changes.
        /// </summary>
        public src.mpp.Agile.BoardColumn BoardStatus
        {
            get { return m_BoardStatus; }
            set { m_BoardStatus = value; }
        }

        /// <summary>
        /// Stored as a double, so ids between existing ones, such as 1.5 between 1 and 2, are
        /// representable. Nothing here derives it from BoardStatus.
        /// </summary>
        public double BoardStatusColumnOrderingId
        {
            get { return this.m_BoardStatusColumnOrderingId; }
            set { this.m_BoardStatusColumnOrderingId = value; }
        }

        /// <summary>
        /// Never derived here from BoardStatusColumnOrderingId or from the column, so it changes
        /// only when a caller sets it.
        /// </summary>
        public double NextAvailableBoardStatusColumnOrderingId
        {
            get { return this.m_NextAvailableBoardStatusColumnOrderingId; }
            set { this.m_NextAvailableBoardStatusColumnOrderingId = value; }
        }

        #endregion //"BoardStatus"

        #region "Sprint"

        /// <summary>
        /// SprintStart and SprintFinish read through this reference, so it has to be assigned
        /// before either of them is read.
        /// </summary>
        public src.mpp.Agile.Sprint Sprint
        {
            get { return m_Sprint; }
            set { m_Sprint = value; }
        }

        /// <summary>
        /// Same shape as the board ordering pair, but kept for the sprint. Both doubles are stored
        /// independently of Sprint and of each other.
        /// </summary>
        public double SprintColumnOrderingId
        {
            get { return m_SprintColumnOrderingId; }
            set { m_SprintColumnOrderingId = value; }
        }

        public double NextAvailableSprintColumnOrderingId
        {
            get { return m_NextAvailableSprintColumnOrderingId; }
            set { m_NextAvailableSprintColumnOrderingId = value; }
        }

        /// <summary>
        /// Reads Sprint.Start on every call, with no copy or cache, so it always reflects the
        /// sprint's current start. When Sprint is null the member access fails with
        /// NullReferenceException.
        /// </summary>
        public MPPDate SprintStart
        {
            get { return Sprint.Start; }
        }

        /// <summary>
        /// Finish counterpart of SprintStart, with the same reliance on Sprint being assigned.
        /// </summary>
        public MPPDate SprintFinish
        {
            get { return Sprint.Finish; }
        }

        #endregion //"Sprint"

        #endregion //"Agile"

        /// <summary>
        /// Returns the parent task's Name, or an empty string in two cases: there is no parent, or
        /// the parent's UniqueID is 0. Example: a task whose parent has UniqueID 0 gets "". A task
        /// under a parent named Design with UniqueID 5 gets "Design".
        /// </summary>
        public string TaskSummaryName
        {
            get
            {
                // Tested first so that the UniqueID read below never runs on a null parent.
                if (this.ParentTask == null)
                {
                    return "";
                }
                else if (ParentTask.UniqueID == 0)
                {
                    // A parent with UniqueID 0 is handled the same as having no parent at all.
                    return "";
                }
                else
                {
                    // Returns the parent's Name as stored, so the result can still be null or
                    // empty here.
                    return ParentTask.Name;
                }
            }
        }

        /// <summary>
        /// Stores the percent object and tags it with the task's summary state at the moment it is
        /// assigned.
        /// </summary>
        public MPPPercent PercentComplete
        { 
            get { return m_PercentComplete; }
            set
            {
                m_PercentComplete = value;
                // Copies m_Summary.Bool into IsFromSummary only when m_Summary is non-null, so the
                // flag reflects m_Summary at assignment time. When m_Summary is null the flag is
                // left as it came in. While m_Summary is set, this line dereferences the new
                // value, so the value must be non-null then.
                if(m_Summary != null) m_PercentComplete.IsFromSummary = m_Summary.Bool;
            }
        }

        /// <summary>
        /// Unlike PercentComplete, this setter stores the value as given and never touches a
        /// summary flag.
        /// </summary>
        public MPPPercent PercentWorkComplete
        {
            get { return m_PercentWorkComplete; }
            set { m_PercentWorkComplete = value; }
        }

        public MPPBool Active
        {
            get { return m_Active; }
            set { m_Active = value; }
        }

        /// <summary>
        /// The Actual* properties each store the value given with no recalculation. For example,
        /// setting ActualWork does not update ActualCost, ActualDuration or PercentWorkComplete.
        /// </summary>
        public MPPCost ActualCost
        {
            get { return m_ActualCost; }
            set { m_ActualCost = value; }
        }

        public MPPDuration ActualDuration
        {
            get { return m_ActualDuration; }
            set { m_ActualDuration = value; }
        }

        public MPPDate ActualFinish
        {
            get { return m_ActualFinish; }
            set { m_ActualFinish = value; }
        }

        public MPPCost ActualOvertimeCost
        {
            get { return m_ActualOvertimeCost; }
            set { m_ActualOvertimeCost = value; }
        }

        /// <summary>
        /// A separate field from ActualOvertimeWorkProtected. These accessors never copy one into
        /// the other.
        /// </summary>
        public MPPWork ActualOvertimeWork
        {
            get { return m_ActualOvertimeWork; }
            set { m_ActualOvertimeWork = value; }
        }

        public MPPWork ActualOvertimeWorkProtected
        {
            get { return m_ActualOvertimeWorkProtected; }
            set { m_ActualOvertimeWorkProtected = value; }
        }

        public MPPDate ActualStart
        {
            get { return m_ActualStart; }
            set { m_ActualStart = value; }
        }

        /// <summary>
        /// ActualWork and ActualWorkProtected are kept apart in the same way; assigning one leaves
        /// the other as it was.
        /// </summary>
        public MPPWork ActualWork
        {
            get { return m_ActualWork; }
            set { m_ActualWork = value; }
        }

        public MPPWork ActualWorkProtected
        {
            get { return m_ActualWorkProtected; }
            set { m_ActualWorkProtected = value; }
        }

        /// <summary>
        /// The only date here typed as a plain DateTime rather than MPPDate. It is a value type, so
        /// it cannot be null and is not bound to m_parentfile.
        /// </summary>
        public DateTime CompleteThrough
        {
            get { return m_CompleteThrough; }
            set { m_CompleteThrough = value; }
        }

        /// <summary>
        /// Filled lazily. When m_ACWP is null the getter calls SetEV, then returns whatever m_ACWP
        /// holds afterward, which is still null if SetEV leaves it unset. Assigning a value through
        /// the setter stops the recompute. Assigning null makes the next read call SetEV again.
        /// </summary>
        public MPPCost ACWP
        {
            get {
                // The null test is the only cache check, so every read made while the field stays
                // null repeats the SetEV call.
                if (m_ACWP == null) SetEV();
                return m_ACWP; 
            }
            set { m_ACWP = value; }
        }

        public MPPBool Assignment
        {
            get { return m_Assignment; }
            set { m_Assignment = value; }
        }

        public MPPDuration AssignmentDelay
        {
            get { return m_AssignmentDelay; }
            set { m_AssignmentDelay = value; }
        }

        public MPPPercent AssignmentUnits
        {
            get { return m_AssignmentUnits; }
            set { m_AssignmentUnits = value; }
        }

        /// <summary>
        /// Subtracted from Cost in CostVariance. Because that variance is computed on each read, a
        /// new baseline cost shows up in it immediately.
        /// </summary>
        public MPPCost BaselineCost
        {
            get { return m_BaselineCost; }
            set { m_BaselineCost = value; }
        }

        /// <summary>
        /// Subtracted from Duration in DurationVariance, so changing it changes the next variance
        /// read.
        /// </summary>
        public MPPDuration BaselineDuration
        {
            get { return m_BaselineDuration; }
            set { m_BaselineDuration = value; }
        }

        /// <summary>
        /// Baseline date setters do not store the caller's object. They build a new MPPDate from
        /// value.Date bound to m_parentfile, so the stored date belongs to this task's file.
        /// Reading value.Date requires a non-null value.
        /// </summary>
        public MPPDate BaselineFinish
        {
            get { return m_BaselineFinish; }
            set { m_BaselineFinish = new MPPDate(m_parentfile, value.Date); }
        }

        /// <summary>
        /// Same rebuild as BaselineFinish. The getter hands back the rebuilt object, not the one
        /// that was passed in.
        /// </summary>
        public MPPDate BaselineStart
        {
            get { return m_BaselineStart; }
            set { m_BaselineStart = new MPPDate(m_parentfile, value.Date); }
        }

        /// <summary>
        /// Baseline work and cost, unlike the baseline dates, are stored exactly as passed.
        /// </summary>
        public MPPWork BaselineWork
        {
            get { return m_BaselineWork; }
            set { m_BaselineWork = value; }
        }

        /// <summary>
        /// Baseline1 through Baseline10 repeat the five-field pattern of the unnumbered baseline.
        /// Cost, duration and work are stored as passed; start and finish are rebuilt against
        /// m_parentfile. None of the numbered sets feeds CostVariance or DurationVariance, which
        /// use only the unnumbered baseline.
        /// </summary>
        public MPPCost Baseline1Cost
        {
            get { return m_Baseline1Cost; }
            set { m_Baseline1Cost = value; }
        }

        public MPPDuration Baseline1Duration
        {
            get { return m_Baseline1Duration; }
            set { m_Baseline1Duration = value; }
        }

        public MPPDate Baseline1Finish
        {
            get { return m_Baseline1Finish; }
            // As with every baseline finish, the setter keeps only value.Date, wrapped in a new
            // MPPDate for m_parentfile.
            set { m_Baseline1Finish = new MPPDate(m_parentfile, value.Date); }
        }

        public MPPDate Baseline1Start
        {
            get { return m_Baseline1Start; }
            set { m_Baseline1Start = new MPPDate(m_parentfile, value.Date); }
        }

        public MPPWork Baseline1Work
        {
            get { return m_Baseline1Work; }
            set { m_Baseline1Work = value; }
        }

        public MPPCost Baseline2Cost
        {
            get { return m_Baseline2Cost; }
            set { m_Baseline2Cost = value; }
        }

        public MPPDuration Baseline2Duration
        {
            get { return m_Baseline2Duration; }
            set { m_Baseline2Duration = value; }
        }

        public MPPDate Baseline2Finish
        {
            get { return m_Baseline2Finish; }
            set { m_Baseline2Finish = new MPPDate(m_parentfile, value.Date); }
        }

        public MPPDate Baseline2Start
        {
            get { return m_Baseline2Start; }
            set { m_Baseline2Start = new MPPDate(m_parentfile, value.Date); }
        }

        public MPPWork Baseline2Work
        {
            get { return m_Baseline2Work; }
            set { m_Baseline2Work = value; }
        }

        public MPPCost Baseline3Cost
        {
            get { return m_Baseline3Cost; }
            set { m_Baseline3Cost = value; }
        }

        public MPPDuration Baseline3Duration
        {
            get { return m_Baseline3Duration; }
            set { m_Baseline3Duration = value; }
        }

        public MPPDate Baseline3Finish
        {
            get { return m_Baseline3Finish; }
            set { m_Baseline3Finish = new MPPDate(m_parentfile, value.Date); }
        }

        public MPPDate Baseline3Start
        {
            get { return m_Baseline3Start; }
            set { m_Baseline3Start = new MPPDate(m_parentfile, value.Date); }
        }

        public MPPWork Baseline3Work
        {
            get { return m_Baseline3Work; }
            set { m_Baseline3Work = value; }
        }

        public MPPCost Baseline4Cost
        {
            get { return m_Baseline4Cost; }
            set { m_Baseline4Cost = value; }
        }

        public MPPDuration Baseline4Duration
        {
            get { return m_Baseline4Duration; }
            set { m_Baseline4Duration = value; }
        }

        public MPPDate Baseline4Finish
        {
            get { return m_Baseline4Finish; }
            // Same rebuild again: any other state carried by the passed MPPDate beyond its Date is
            // not kept.
            set { m_Baseline4Finish = new MPPDate(m_parentfile, value.Date); }
        }

        public MPPDate Baseline4Start
        {
            get { return m_Baseline4Start; }
            set { m_Baseline4Start = new MPPDate(m_parentfile, value.Date); }
        }

        public MPPWork Baseline4Work
        {
            get { return m_Baseline4Work; }
            set { m_Baseline4Work = value; }
        }

        public MPPCost Baseline5Cost
        {
            get { return m_Baseline5Cost; }
            set { m_Baseline5Cost = value; }
        }

        public MPPDuration Baseline5Duration
        {
            get { return m_Baseline5Duration; }
            set { m_Baseline5Duration = value; }
        }

        public MPPDate Baseline5Finish
        {
            get { return m_Baseline5Finish; }
            set { m_Baseline5Finish = new MPPDate(m_parentfile, value.Date); }
        }

        public MPPDate Baseline5Start
        {
            get { return m_Baseline5Start; }
            set { m_Baseline5Start = new MPPDate(m_parentfile, value.Date); }
        }

        public MPPWork Baseline5Work
        {
            get { return m_Baseline5Work; }
            set { m_Baseline5Work = value; }
        }

        public MPPCost Baseline6Cost
        {
            get { return m_Baseline6Cost; }
            set { m_Baseline6Cost = value; }
        }

        public MPPDuration Baseline6Duration
        {
            get { return m_Baseline6Duration; }
            set { m_Baseline6Duration = value; }
        }

        public MPPDate Baseline6Finish
        {
            get { return m_Baseline6Finish; }
            set { m_Baseline6Finish = new MPPDate(m_parentfile, value.Date); }
        }

        public MPPDate Baseline6Start
        {
            get { return m_Baseline6Start; }
            set { m_Baseline6Start = new MPPDate(m_parentfile, value.Date); }
        }

        public MPPWork Baseline6Work
        {
            get { return m_Baseline6Work; }
            set { m_Baseline6Work = value; }
        }

        public MPPCost Baseline7Cost
        {
            get { return m_Baseline7Cost; }
            set { m_Baseline7Cost = value; }
        }

        public MPPDuration Baseline7Duration
        {
            get { return m_Baseline7Duration; }
            set { m_Baseline7Duration = value; }
        }

        public MPPDate Baseline7Finish
        {
            get { return m_Baseline7Finish; }
            // The numbered baseline dates follow the unnumbered pattern, so a null argument fails
            // here on the value.Date read as well.
            set { m_Baseline7Finish = new MPPDate(m_parentfile, value.Date); }
        }

        public MPPDate Baseline7Start
        {
            get { return m_Baseline7Start; }
            set { m_Baseline7Start = new MPPDate(m_parentfile, value.Date); }
        }

        public MPPWork Baseline7Work
        {
            get { return m_Baseline7Work; }
            set { m_Baseline7Work = value; }
        }

        public MPPCost Baseline8Cost
        {
            get { return m_Baseline8Cost; }
            set { m_Baseline8Cost = value; }
        }

        public MPPDuration Baseline8Duration
        {
            get { return m_Baseline8Duration; }
            set { m_Baseline8Duration = value; }
        }

        public MPPDate Baseline8Finish
        {
            get { return m_Baseline8Finish; }
            set { m_Baseline8Finish = new MPPDate(m_parentfile, value.Date); }
        }

        public MPPDate Baseline8Start
        {
            get { return m_Baseline8Start; }
            set { m_Baseline8Start = new MPPDate(m_parentfile, value.Date); }
        }

        public MPPWork Baseline8Work
        {
            get { return m_Baseline8Work; }
            set { m_Baseline8Work = value; }
        }

        public MPPCost Baseline9Cost
        {
            get { return m_Baseline9Cost; }
            set { m_Baseline9Cost = value; }
        }

        public MPPDuration Baseline9Duration
        {
            get { return m_Baseline9Duration; }
            set { m_Baseline9Duration = value; }
        }

        public MPPDate Baseline9Finish
        {
            get { return m_Baseline9Finish; }
            set { m_Baseline9Finish = new MPPDate(m_parentfile, value.Date); }
        }

        public MPPDate Baseline9Start
        {
            get { return m_Baseline9Start; }
            set { m_Baseline9Start = new MPPDate(m_parentfile, value.Date); }
        }

        public MPPWork Baseline9Work
        {
            get { return m_Baseline9Work; }
            set { m_Baseline9Work = value; }
        }

        public MPPCost Baseline10Cost
        {
            get { return m_Baseline10Cost; }
            set { m_Baseline10Cost = value; }
        }

        public MPPDuration Baseline10Duration
        {
            get { return m_Baseline10Duration; }
            set { m_Baseline10Duration = value; }
        }

        public MPPDate Baseline10Finish
        {
            get { return m_Baseline10Finish; }
            // Last numbered baseline finish, rebuilt against m_parentfile like the others.
            set { m_Baseline10Finish = new MPPDate(m_parentfile, value.Date); }
        }

        public MPPDate Baseline10Start
        {
            get { return m_Baseline10Start; }
            set { m_Baseline10Start = new MPPDate(m_parentfile, value.Date); }
        }

        public MPPWork Baseline10Work
        {
            get { return m_Baseline10Work; }
            set { m_Baseline10Work = value; }
        }

        /// <summary>
        /// Same lazy pattern as ACWP: a null m_BCWP triggers SetEV before the return.
        /// </summary>
        public MPPCost BCWP
        {
            get {
                if (m_BCWP == null) SetEV();
                return m_BCWP; 
            }
            set { m_BCWP = value; }
        }

        /// <summary>
        /// Checks only m_BCWS, so a null m_BCWS triggers SetEV even if another earned-value getter
        /// has just called it.
        /// </summary>
        public MPPCost BCWS
        {
            get {
                if (m_BCWS == null) SetEV();
                return m_BCWS; 
            }
            set { m_BCWS = value; }
        }

        /// <summary>
        /// Read-only. With no setter, m_BCWS_S is filled only by SetEV or other code inside Task,
        /// and the getter returns null if neither assigns it.
        /// </summary>
        public MPPCost BCWS_S
        {
            get {
                if (m_BCWS_S == null) SetEV();
                return m_BCWS_S; 
            }
        }

        public MPPBookingType BookingType
        {
            get { return m_BookingType; }
            set { m_BookingType = value; }
        }

        public MPPBool Confirmed
        {
            get { return m_Confirmed; }
            set { m_Confirmed = value; }
        }

        /// <summary>
        /// Stored as passed, unlike the baseline dates, so the caller's own MPPDate object is kept.
        /// </summary>
        public MPPDate ConstraintDate
        {
            get { return m_ConstraintDate; }
            set { m_ConstraintDate = value; }
        }

        /// <summary>
        /// Independent of ConstraintDate. Setting either one neither checks nor changes the other.
        /// </summary>
        public MPPConstraintType ConstraintType
        {
            get { return m_ConstraintType; }
            set { m_ConstraintType = value; }
        }

        /// <summary>
        /// Plain string field. Null and empty are both stored and returned unchanged.
        /// </summary>
        public string Contact
        {
            get { return m_Contact; }
            set { m_Contact = value; }
        }

        /// <summary>
        /// Subtracted from in CostVariance. A new Cost appears in the next CostVariance read
        /// because that value is computed each time, not cached.
        /// </summary>
        public MPPCost Cost
        {
            get { return m_Cost; }
            set { m_Cost = value; }
        }

        /// <summary>
        /// Computed on every read, with no backing field and no setter. When m_isnull is true it
        /// returns null. Otherwise it applies MPPCost's subtraction operator to m_Cost and
        /// m_BaselineCost. Example: Cost 500 with BaselineCost 400 asks the operator for 500 minus
        /// 400.
        /// </summary>
        public MPPCost CostVariance
        {
            get {
                return m_isnull == true ? null : m_Cost - m_BaselineCost;
            }
        }

        /// <summary>
        /// Cost1 to Cost10 are numbered slots stored as passed, with no link to Cost, BaselineCost
        /// or to each other.
        /// </summary>
        public MPPCost Cost1
        {
            get { return m_Cost1; }
            set { m_Cost1 = value; }
        }

        public MPPCost Cost2
        {
            get { return m_Cost2; }
            set { m_Cost2 = value; }
        }

        public MPPCost Cost3
        {
            get { return m_Cost3; }
            set { m_Cost3 = value; }
        }

        public MPPCost Cost4
        {
            get { return m_Cost4; }
            set { m_Cost4 = value; }
        }

        public MPPCost Cost5
        {
            get { return m_Cost5; }
            set { m_Cost5 = value; }
        }

        public MPPCost Cost6
        {
            get { return m_Cost6; }
            set { m_Cost6 = value; }
        }

        public MPPCost Cost7
        {
            get { return m_Cost7; }
            set { m_Cost7 = value; }
        }

        public MPPCost Cost8
        {
            get { return m_Cost8; }
            set { m_Cost8 = value; }
        }

        public MPPCost Cost9
        {
            get { return m_Cost9; }
            set { m_Cost9 = value; }
        }

        public MPPCost Cost10
        {
            get { return m_Cost10; }
            set { m_Cost10 = value; }
        }

        /// <summary>
        /// Lazy like the other earned-value getters, but typed MPPNumber rather than MPPCost.
        /// </summary>
        public MPPNumber CPI
        {
            get {
                if (m_CPI == null) SetEV();
                return m_CPI; 
            }
            set { m_CPI = value; }
        }

        public MPPDate Created
        {
            get { return m_Created; }
            set { m_Created = value; }
        }

        public MPPBool Critical
        {
            get { return m_Critical; }
            set { m_Critical = value; }
        }

        /// <summary>
        /// Reads only m_CV, so it is separate from CostVariance, which subtracts BaselineCost from
        /// Cost instead of going through SetEV.
        /// </summary>
        public MPPCost CV
        {
            get {
                if (m_CV == null) SetEV();
                return m_CV; 
            }
            set { m_CV = value; }
        }

        /// <summary>
        /// Lazy percent counterpart of CV. Each of the two calls SetEV when its own field is null.
        /// </summary>
        public MPPPercent CVPercent
        {
            get {
                if (m_CVPercent == null) SetEV();
                return m_CVPercent; 
            }
            set { m_CVPercent = value; }
        }

        /// <summary>
        /// Date1 to Date10 keep the caller's MPPDate exactly as passed, unlike the baseline dates,
        /// which are rebuilt against m_parentfile.
        /// </summary>
        public MPPDate Date1
        {
            get { return m_Date1; }
            set { m_Date1 = value; }
        }

        public MPPDate Date2
        {
            get { return m_Date2; }
            set { m_Date2 = value; }
        }

        public MPPDate Date3
        {
            get { return m_Date3; }
            set { m_Date3 = value; }
        }

        public MPPDate Date4
        {
            get { return m_Date4; }
            set { m_Date4 = value; }
        }

        public MPPDate Date5
        {
            get { return m_Date5; }
            set { m_Date5 = value; }
        }

        public MPPDate Date6
        {
            get { return m_Date6; }
            set { m_Date6 = value; }
        }

        public MPPDate Date7
        {
            get { return m_Date7; }
            set { m_Date7 = value; }
        }

        public MPPDate Date8
        {
            get { return m_Date8; }
            set { m_Date8 = value; }
        }

        public MPPDate Date9
        {
            get { return m_Date9; }
            set { m_Date9 = value; }
        }

        public MPPDate Date10
        {
            get { return m_Date10; }
            set { m_Date10 = value; }
        }

        /// <summary>
        /// Stored as passed. Nothing here compares it with the finish or early dates.
        /// </summary>
        public MPPDate Deadline
        {
            get { return m_Deadline; }
            set { m_Deadline = value; }
        }

        /// <summary>
        /// Built afresh on every read from the project header's StatusDate and bound to
        /// m_parentfile. With no field or setter, it changes only when the header does. It needs
        /// m_parentfile and its ProjectHeader to be non-null.
        /// </summary>
        public MPPDate StatusDate
        {
            get { return new MPPDate(m_parentfile, m_parentfile.ProjectHeader.StatusDate); }
        }

        /// <summary>
        /// The value that BaselineDuration is subtracted from in DurationVariance.
        /// </summary>
        public MPPDuration Duration
        {
            get { return m_Duration; }
            set { m_Duration = value; }
        }

        /// <summary>
        /// Computed on each read through MPPDuration's subtraction operator. Unlike CostVariance it
        /// has no m_isnull guard, so it always attempts the subtraction. Example: Duration 10 days
        /// with BaselineDuration 8 days asks the operator for 10 minus 8.
        /// </summary>
        public MPPDuration DurationVariance
        {
            get
            {
                return m_Duration - m_BaselineDuration;
            }
        }

        /// <summary>
        /// Duration1 to Duration10 are independent slots stored as passed. None of them enters
        /// DurationVariance.
        /// </summary>
        public MPPDuration Duration1
        {
            get { return m_Duration1; }
            set { m_Duration1 = value; }
        }

        public MPPDuration Duration2
        {
            get { return m_Duration2; }
            set { m_Duration2 = value; }
        }

        public MPPDuration Duration3
        {
            get { return m_Duration3; }
            set { m_Duration3 = value; }
        }

        public MPPDuration Duration4
        {
            get { return m_Duration4; }
            set { m_Duration4 = value; }
        }

        public MPPDuration Duration5
        {
            get { return m_Duration5; }
            set { m_Duration5 = value; }
        }

        public MPPDuration Duration6
        {
            get { return m_Duration6; }
            set { m_Duration6 = value; }
        }

        public MPPDuration Duration7
        {
            get { return m_Duration7; }
            set { m_Duration7 = value; }
        }

        public MPPDuration Duration8
        {
            get { return m_Duration8; }
            set { m_Duration8 = value; }
        }

        public MPPDuration Duration9
        {
            get { return m_Duration9; }
            set { m_Duration9 = value; }
        }

        public MPPDuration Duration10
        {
            get { return m_Duration10; }
            set { m_Duration10 = value; }
        }

        /// <summary>
        /// Lazy like the other earned-value getters. A value set here is returned as is and is not
        /// checked against Cost or the Actual fields.
        /// </summary>
        public MPPCost EAC
        {
            get {
                if (m_EAC == null) SetEV();
                return m_EAC; 
            }
            set { m_EAC = value; }
        }

        /// <summary>
        /// EarlyFinish and EarlyStart are stored as passed. They are not derived here from
        /// Duration, ConstraintDate or the baseline.
        /// </summary>
        public MPPDate EarlyFinish
        {
            get { return m_EarlyFinish; }
            set { m_EarlyFinish = value; }
        }

        public MPPDate EarlyStart
        {
            get { return m_EarlyStart; }
            set { m_EarlyStart = value; }
        }

        /// <summary>
        /// Stored as given. Changing it does not clear the earned-value fields, so values SetEV has
        /// already filled stay until each is set back to null.
        /// </summary>
        public MPPEarnedValueMethod EarnedValueMethod
        {
            get { return m_EarnedValueMethod; }
            set { m_EarnedValueMethod = value; }
        }

        /// <summary>
        /// Stored as given. These setters do not rebalance work or duration according to it.
        /// </summary>
        public MPPBool EffortDriven
        {
            get { return m_EffortDriven; }
            set { m_EffortDriven = value; }
        }

        /// <summary>
        /// EnterpriseCost1 to EnterpriseCost10 follow the plain stored-as-passed pattern and share
        /// no storage with Cost1 to Cost10.
        /// </summary>
        public MPPCost EnterpriseCost1
        {
            get { return m_EnterpriseCost1; }
            set { m_EnterpriseCost1 = value; }
        }

        public MPPCost EnterpriseCost2
        {
            get { return m_EnterpriseCost2; }
            set { m_EnterpriseCost2 = value; }
        }

        public MPPCost EnterpriseCost3
        {
            get { return m_EnterpriseCost3; }
            set { m_EnterpriseCost3 = value; }
        }

        public MPPCost EnterpriseCost4
        {
            get { return m_EnterpriseCost4; }
            set { m_EnterpriseCost4 = value; }
        }

        public MPPCost EnterpriseCost5
        {
            get { return m_EnterpriseCost5; }
            set { m_EnterpriseCost5 = value; }
        }

        public MPPCost EnterpriseCost6
        {
            get { return m_EnterpriseCost6; }
            set { m_EnterpriseCost6 = value; }
        }

        public MPPCost EnterpriseCost7
        {
            get { return m_EnterpriseCost7; }
            set { m_EnterpriseCost7 = value; }
        }

        public MPPCost EnterpriseCost8
        {
            get { return m_EnterpriseCost8; }
            set { m_EnterpriseCost8 = value; }
        }

        public MPPCost EnterpriseCost9
        {
            get { return m_EnterpriseCost9; }
            set { m_EnterpriseCost9 = value; }
        }

        public MPPCost EnterpriseCost10
        {
            get { return m_EnterpriseCost10; }
            set { m_EnterpriseCost10 = value; }
        }

        /// <summary>
        /// EnterpriseDate1 onward keep the caller's MPPDate as is, with no rebuild against
        /// m_parentfile.
        /// </summary>
        public MPPDate EnterpriseDate1
        {
            get { return m_EnterpriseDate1; }
            set { m_EnterpriseDate1 = value; }
        }

        public MPPDate EnterpriseDate2
        {
            get { return m_EnterpriseDate2; }
            set { m_EnterpriseDate2 = value; }
        }

        public MPPDate EnterpriseDate3
        {
            get { return m_EnterpriseDate3; }
            set { m_EnterpriseDate3 = value; }
        }

        public MPPDate EnterpriseDate4
        {
            get { return m_EnterpriseDate4; }
            set { m_EnterpriseDate4 = value; }
        }

        public MPPDate EnterpriseDate5
        {
            get { return m_EnterpriseDate5; }
            set { m_EnterpriseDate5 = value; }
        }

        public MPPDate EnterpriseDate6
        {
            get { return m_EnterpriseDate6; }
            set { m_EnterpriseDate6 = value; }
        }

        public MPPDate EnterpriseDate7
        {
            get { return m_EnterpriseDate7; }
            set { m_EnterpriseDate7 = value; }
        }

        public MPPDate EnterpriseDate8
        {
            get { return m_EnterpriseDate8; }
            set { m_EnterpriseDate8 = value; }
        }

        public MPPDate EnterpriseDate9
        {
            get { return m_EnterpriseDate9; }
            set { m_EnterpriseDate9 = value; }
        }

        public MPPDate EnterpriseDate10
        {
            get { return m_EnterpriseDate10; }
            set { m_EnterpriseDate10 = value; }
        }

        /// <summary>
        /// Enterprise dates continue the same numbering up to thirty, while the enterprise cost and
        /// duration sets here stop at ten.
        /// </summary>
        public MPPDate EnterpriseDate11
        {
            get { return m_EnterpriseDate11; }
            set { m_EnterpriseDate11 = value; }
        }

        public MPPDate EnterpriseDate12
        {
            get { return m_EnterpriseDate12; }
            set { m_EnterpriseDate12 = value; }
        }

        public MPPDate EnterpriseDate13
        {
            get { return m_EnterpriseDate13; }
            set { m_EnterpriseDate13 = value; }
        }

        public MPPDate EnterpriseDate14
        {
            get { return m_EnterpriseDate14; }
            set { m_EnterpriseDate14 = value; }
        }

        public MPPDate EnterpriseDate15
        {
            get { return m_EnterpriseDate15; }
            set { m_EnterpriseDate15 = value; }
        }

        public MPPDate EnterpriseDate16
        {
            get { return m_EnterpriseDate16; }
            set { m_EnterpriseDate16 = value; }
        }

        public MPPDate EnterpriseDate17
        {
            get { return m_EnterpriseDate17; }
            set { m_EnterpriseDate17 = value; }
        }

        public MPPDate EnterpriseDate18
        {
            get { return m_EnterpriseDate18; }
            set { m_EnterpriseDate18 = value; }
        }

        public MPPDate EnterpriseDate19
        {
            get { return m_EnterpriseDate19; }
            set { m_EnterpriseDate19 = value; }
        }

        public MPPDate EnterpriseDate20
        {
            get { return m_EnterpriseDate20; }
            set { m_EnterpriseDate20 = value; }
        }

        /// <summary>
        /// Like the other numbered dates, each of these has its own field with no ordering check
        /// against its neighbours.
        /// </summary>
        public MPPDate EnterpriseDate21
        {
            get { return m_EnterpriseDate21; }
            set { m_EnterpriseDate21 = value; }
        }

        public MPPDate EnterpriseDate22
        {
            get { return m_EnterpriseDate22; }
            set { m_EnterpriseDate22 = value; }
        }

        public MPPDate EnterpriseDate23
        {
            get { return m_EnterpriseDate23; }
            set { m_EnterpriseDate23 = value; }
        }

        public MPPDate EnterpriseDate24
        {
            get { return m_EnterpriseDate24; }
            set { m_EnterpriseDate24 = value; }
        }

        public MPPDate EnterpriseDate25
        {
            get { return m_EnterpriseDate25; }
            set { m_EnterpriseDate25 = value; }
        }

        public MPPDate EnterpriseDate26
        {
            get { return m_EnterpriseDate26; }
            set { m_EnterpriseDate26 = value; }
        }

        public MPPDate EnterpriseDate27
        {
            get { return m_EnterpriseDate27; }
            set { m_EnterpriseDate27 = value; }
        }

        public MPPDate EnterpriseDate28
        {
            get { return m_EnterpriseDate28; }
            set { m_EnterpriseDate28 = value; }
        }

        public MPPDate EnterpriseDate29
        {
            get { return m_EnterpriseDate29; }
            set { m_EnterpriseDate29 = value; }
        }

        public MPPDate EnterpriseDate30
        {
            get { return m_EnterpriseDate30; }
            set { m_EnterpriseDate30 = value; }
        }

        /// <summary>
        /// EnterpriseDuration1 to EnterpriseDuration10 are independent of Duration and of Duration1
        /// to Duration10. None of them enters DurationVariance.
        /// </summary>
        public MPPDuration EnterpriseDuration1
        {
            get { return m_EnterpriseDuration1; }
            set { m_EnterpriseDuration1 = value; }
        }

        public MPPDuration EnterpriseDuration2
        {
            get { return m_EnterpriseDuration2; }
            set { m_EnterpriseDuration2 = value; }
        }

        public MPPDuration EnterpriseDuration3
        {
            get { return m_EnterpriseDuration3; }
            set { m_EnterpriseDuration3 = value; }
        }

        public MPPDuration EnterpriseDuration4
        {
            get { return m_EnterpriseDuration4; }
            set { m_EnterpriseDuration4 = value; }
        }

        public MPPDuration EnterpriseDuration5
        {
            get { return m_EnterpriseDuration5; }
            set { m_EnterpriseDuration5 = value; }
        }

        public MPPDuration EnterpriseDuration6
        {
            get { return m_EnterpriseDuration6; }
            set { m_EnterpriseDuration6 = value; }
        }

        public MPPDuration EnterpriseDuration7
        {
            get { return m_EnterpriseDuration7; }
            set { m_EnterpriseDuration7 = value; }
        }

        public MPPDuration EnterpriseDuration8
        {
            get { return m_EnterpriseDuration8; }
            set { m_EnterpriseDuration8 = value; }
        }

        public MPPDuration EnterpriseDuration9
        {
            get { return m_EnterpriseDuration9; }
            set { m_EnterpriseDuration9 = value; }
        }

        public MPPDuration EnterpriseDuration10
        {
            get { return m_EnterpriseDuration10; }
            set { m_EnterpriseDuration10 = value; }
        }

        /// <summary>
        /// Enterprise flags are MPPBool values stored as passed. Each slot is its own field with no
        /// shared storage.
        /// </summary>
        public MPPBool EnterpriseFlag1
        {
            get { return m_EnterpriseFlag1; }
            set { m_EnterpriseFlag1 = value; }
        }

        public MPPBool EnterpriseFlag2
        {
            get { return m_EnterpriseFlag2; }
            set { m_EnterpriseFlag2 = value; }
        }

        public MPPBool EnterpriseFlag3
        {
            get { return m_EnterpriseFlag3; }
            set { m_EnterpriseFlag3 = value; }
        }

        public MPPBool EnterpriseFlag4
        {
            get { return m_EnterpriseFlag4; }
            set { m_EnterpriseFlag4 = value; }
        }

        public MPPBool EnterpriseFlag5
        {
            get { return m_EnterpriseFlag5; }
            set { m_EnterpriseFlag5 = value; }
        }

        public MPPBool EnterpriseFlag6
        {
            get { return m_EnterpriseFlag6; }
            set { m_EnterpriseFlag6 = value; }
        }

        public MPPBool EnterpriseFlag7
        {
            get { return m_EnterpriseFlag7; }
            set { m_EnterpriseFlag7 = value; }
        }

        public MPPBool EnterpriseFlag8
        {
            get { return m_EnterpriseFlag8; }
            set { m_EnterpriseFlag8 = value; }
        }

        public MPPBool EnterpriseFlag9
        {
            get { return m_EnterpriseFlag9; }
            set { m_EnterpriseFlag9 = value; }
        }

        public MPPBool EnterpriseFlag10
        {
            get { return m_EnterpriseFlag10; }
            set { m_EnterpriseFlag10 = value; }
        }

        /// <summary>
        /// Flags past ten continue the same numbering with the same plain accessor shape.
        /// </summary>
        public MPPBool EnterpriseFlag11
        {
            get { return m_EnterpriseFlag11; }
            set { m_EnterpriseFlag11 = value; }
        }

        public MPPBool EnterpriseFlag12
        {
            get { return m_EnterpriseFlag12; }
            set { m_EnterpriseFlag12 = value; }
        }

        public MPPBool EnterpriseFlag13
        {
            get { return m_EnterpriseFlag13; }
            set { m_EnterpriseFlag13 = value; }
        }

        public MPPBool EnterpriseFlag14
        {
            get { return m_EnterpriseFlag14; }
            set { m_EnterpriseFlag14 = value; }
        }

        public MPPBool EnterpriseFlag15
        {
            get { return m_EnterpriseFlag15; }
            set { m_EnterpriseFlag15 = value; }
        }

        public MPPBool EnterpriseFlag16
        {
            get { return m_EnterpriseFlag16; }
            set { m_EnterpriseFlag16 = value; }
        }

        /// <summary>
        /// Like every flag above, it neither validates nor copies the assigned value.
        /// </summary>
        public MPPBool EnterpriseFlag17
        {
            get { return m_EnterpriseFlag17; }
            set { m_EnterpriseFlag17 = value; }
        }
    }
}
