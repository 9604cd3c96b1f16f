/*
 * Holds the initialisation and roll-up logic for a project resource. InitFields and Schedule give
 * a new resource its starting values, and SetWorkCost and SetStartFinish total its own
 * assignments. Calculate builds a summary resource from its children: it adds their totals,
 * averages their rates and copies most other fields from the first child. GetPeak fills the shared
 * intervals list, and IsOverallocated(start, finish) later reads that same list, so GetPeak
 * (called from Calculate) must run first. GetTextStyle picks a display style from the resource's
 * per-view formats, then from its state, then falls back to a default.
 */
using ValdeTra.Support;
using ValdeTra.Support.Collections;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ValdeTra.Mpp {
    public partial class Resource : ValdeTra.Support.Collections.ICloneable, IDisposable {
        /// <summary>
        /// Each hasBaselineNAny is true when baseline N has non-zero work or non-zero cost. The
        /// matching Cost and Work checks treat a null field and a zero value alike, so a resource
        /// right after InitBaselines1_10 reports false for all ten.
        /// </summary>
        internal bool hasBaseline1Any { get { return hasBaseline1Work || hasBaseline1Cost; } }
        /// <summary>
        /// Work and cost are tested separately. A baseline with zero work but a cost of 5 still
        /// counts through hasBaseline1Any.
        /// </summary>
        internal bool hasBaseline1Cost { get { return m_Baseline1Cost != null && m_Baseline1Cost.Cost != 0; } }
        internal bool hasBaseline1Work { get { return m_Baseline1Work != null && m_Baseline1Work.Work != 0; } }
        internal bool hasBaseline2Any { get { return hasBaseline2Work || hasBaseline2Cost; } }
        internal bool hasBaseline2Cost { get { return m_Baseline2Cost != null && m_Baseline2Cost.Cost != 0; } }
        internal bool hasBaseline2Work { get { return m_Baseline2Work != null && m_Baseline2Work.Work != 0; } }
        internal bool hasBaseline3Any { get { return hasBaseline3Work || hasBaseline3Cost; } }
        internal bool hasBaseline3Cost { get { return m_Baseline3Cost != null && m_Baseline3Cost.Cost != 0; } }
        internal bool hasBaseline3Work { get { return m_Baseline3Work != null && m_Baseline3Work.Work != 0; } }
        internal bool hasBaseline4Any { get { return hasBaseline4Work || hasBaseline4Cost; } }
        internal bool hasBaseline4Cost { get { return m_Baseline4Cost != null && m_Baseline4Cost.Cost != 0; } }
        internal bool hasBaseline4Work { get { return m_Baseline4Work != null && m_Baseline4Work.Work != 0; } }
        internal bool hasBaseline5Any { get { return hasBaseline5Work || hasBaseline5Cost; } }
        internal bool hasBaseline5Cost { get { return m_Baseline5Cost != null && m_Baseline5Cost.Cost != 0; } }
        internal bool hasBaseline5Work { get { return m_Baseline5Work != null && m_Baseline5Work.Work != 0; } }
        internal bool hasBaseline6Any { get { return hasBaseline6Work || hasBaseline6Cost; } }
        internal bool hasBaseline6Cost { get { return m_Baseline6Cost != null && m_Baseline6Cost.Cost != 0; } }
        internal bool hasBaseline6Work { get { return m_Baseline6Work != null && m_Baseline6Work.Work != 0; } }
        internal bool hasBaseline7Any { get { return hasBaseline7Work || hasBaseline7Cost; } }
        internal bool hasBaseline7Cost { get { return m_Baseline7Cost != null && m_Baseline7Cost.Cost != 0; } }
        internal bool hasBaseline7Work { get { return m_Baseline7Work != null && m_Baseline7Work.Work != 0; } }
        internal bool hasBaseline8Any { get { return hasBaseline8Work || hasBaseline8Cost; } }
        internal bool hasBaseline8Cost { get { return m_Baseline8Cost != null && m_Baseline8Cost.Cost != 0; } }
        internal bool hasBaseline8Work { get { return m_Baseline8Work != null && m_Baseline8Work.Work != 0; } }
        internal bool hasBaseline9Any { get { return hasBaseline9Work || hasBaseline9Cost; } }

        internal bool hasBaseline9Cost { get { return m_Baseline9Cost != null && m_Baseline9Cost.Cost != 0; } }
        internal bool hasBaseline9Work { get { return m_Baseline9Work != null && m_Baseline9Work.Work != 0; } }
        internal bool hasBaseline10Any { get { return hasBaseline10Work || hasBaseline10Cost; } }
        internal bool hasBaseline10Cost { get { return m_Baseline10Cost != null && m_Baseline10Cost.Cost != 0; } }
        internal bool hasBaseline10Work { get { return m_Baseline10Work != null && m_Baseline10Work.Work != 0; } }


        /// <summary>
        /// Gives every custom, note, cost and baseline field a fresh zero, empty or false value
        /// bound to m_file. Each wrapper is a new object, so later changes to one field never show
        /// through another.
        /// </summary>
        public void InitFields() {
            m_ActualStart = new ValdeTra.Mpp.MPPDate(m_file, DateTime.MinValue);
            m_ActualFinish = new ValdeTra.Mpp.MPPDate(m_file, DateTime.MinValue);
            // The chained assignment sets m_Notes, m_MaterialLabel, m_Code, m_Group and m_Initials
            // to the empty string in one statement.
            m_Notes = m_Notes = m_MaterialLabel = m_Code = m_Group = m_Initials = string.Empty;
            m_Overallocated = new ValdeTra.Mpp.MPPBool(m_file, false);
            m_Peak = new ValdeTra.Mpp.MPPPercent(m_file, 0);
            m_Type = new ValdeTra.Mpp.MPPResourceType(m_file, MPPResourceTypeEnum.WORK);
            m_Text1 = string.Empty;
            m_Text2 = string.Empty;
            m_Text3 = string.Empty;
            m_Text4 = string.Empty;
            m_Text5 = string.Empty;
            m_Text6 = string.Empty;
            m_Text7 = string.Empty;
            m_Text8 = string.Empty;
            m_Text9 = string.Empty;
            m_Text10 = string.Empty;
            m_Text11 = string.Empty;
            m_Text12 = string.Empty;
            m_Text13 = string.Empty;
            m_Text14 = string.Empty;
            m_Text15 = string.Empty;
            m_Text16 = string.Empty;
            m_Text17 = string.Empty;
            m_Text18 = string.Empty;
            m_Text19 = string.Empty;
            m_Text20 = string.Empty;
            m_Text21 = string.Empty;
            m_Text22 = string.Empty;
            m_Text23 = string.Empty;
            m_Text24 = string.Empty;
            m_Text25 = string.Empty;
            m_Text26 = string.Empty;
            m_Text27 = string.Empty;
            m_Text28 = string.Empty;
            m_Text29 = string.Empty;
            m_Text30 = string.Empty;
            m_Flag1 = new MPPBool(m_file, false);
            m_Flag2 = new MPPBool(m_file, false);
            m_Flag3 = new MPPBool(m_file, false);
            m_Flag4 = new MPPBool(m_file, false);
            m_Flag5 = new MPPBool(m_file, false);
            m_Flag6 = new MPPBool(m_file, false);
            m_Flag7 = new MPPBool(m_file, false);
            m_Flag8 = new MPPBool(m_file, false);
            m_Flag9 = new MPPBool(m_file, false);
            m_Flag10 = new MPPBool(m_file, false);
            m_Flag11 = new MPPBool(m_file, false);
            m_Flag12 = new MPPBool(m_file, false);
            m_Flag13 = new MPPBool(m_file, false);
            m_Flag14 = new MPPBool(m_file, false);
            m_Flag15 = new MPPBool(m_file, false);
            m_Flag16 = new MPPBool(m_file, false);
            m_Flag17 = new MPPBool(m_file, false);
            m_Flag18 = new MPPBool(m_file, false);
            m_Flag19 = new MPPBool(m_file, false);
            m_Flag20 = new MPPBool(m_file, false);
            m_Number1 = new MPPNumber(m_file, 0.0);
            m_Number2 = new MPPNumber(m_file, 0.0);
            m_Number3 = new MPPNumber(m_file, 0.0);
            m_Number4 = new MPPNumber(m_file, 0.0);
            m_Number5 = new MPPNumber(m_file, 0.0);
            m_Number6 = new MPPNumber(m_file, 0.0);
            m_Number7 = new MPPNumber(m_file, 0.0);
            m_Number8 = new MPPNumber(m_file, 0.0);
            m_Number9 = new MPPNumber(m_file, 0.0);
            m_Number10 = new MPPNumber(m_file, 0.0);
            m_Number11 = new MPPNumber(m_file, 0.0);
            m_Number12 = new MPPNumber(m_file, 0.0);
            m_Number13 = new MPPNumber(m_file, 0.0);
            m_Number14 = new MPPNumber(m_file, 0.0);
            m_Number15 = new MPPNumber(m_file, 0.0);
            m_Number16 = new MPPNumber(m_file, 0.0);
            m_Number17 = new MPPNumber(m_file, 0.0);
            m_Number18 = new MPPNumber(m_file, 0.0);
            m_Number19 = new MPPNumber(m_file, 0.0);
            m_Number20 = new MPPNumber(m_file, 0.0);
            m_Date1 = new ValdeTra.Mpp.MPPDate(m_file, DateTime.MinValue);
            m_Date2 = new ValdeTra.Mpp.MPPDate(m_file, DateTime.MinValue);
            m_Date3 = new ValdeTra.Mpp.MPPDate(m_file, DateTime.MinValue);
            m_Date4 = new ValdeTra.Mpp.MPPDate(m_file, DateTime.MinValue);
            m_Date5 = new ValdeTra.Mpp.MPPDate(m_file, DateTime.MinValue);
            m_Date6 = new ValdeTra.Mpp.MPPDate(m_file, DateTime.MinValue);
            m_Date7 = new ValdeTra.Mpp.MPPDate(m_file, DateTime.MinValue);
            m_Date8 = new ValdeTra.Mpp.MPPDate(m_file, DateTime.MinValue);
            m_Date9 = new ValdeTra.Mpp.MPPDate(m_file, DateTime.MinValue);
            m_Date10 = new ValdeTra.Mpp.MPPDate(m_file, DateTime.MinValue);
            m_Start1 = new ValdeTra.Mpp.MPPDate(m_file, DateTime.MinValue);
            m_Start2 = new ValdeTra.Mpp.MPPDate(m_file, DateTime.MinValue);
            m_Start3 = new ValdeTra.Mpp.MPPDate(m_file, DateTime.MinValue);
            m_Start4 = new ValdeTra.Mpp.MPPDate(m_file, DateTime.MinValue);
            m_Start5 = new ValdeTra.Mpp.MPPDate(m_file, DateTime.MinValue);
            m_Start6 = new ValdeTra.Mpp.MPPDate(m_file, DateTime.MinValue);
            m_Start7 = new ValdeTra.Mpp.MPPDate(m_file, DateTime.MinValue);
            m_Start8 = new ValdeTra.Mpp.MPPDate(m_file, DateTime.MinValue);
            m_Start9 = new ValdeTra.Mpp.MPPDate(m_file, DateTime.MinValue);
            m_Start10 = new ValdeTra.Mpp.MPPDate(m_file, DateTime.MinValue);
            m_Finish1 = new ValdeTra.Mpp.MPPDate(m_file, DateTime.MinValue);
            m_Finish2 = new ValdeTra.Mpp.MPPDate(m_file, DateTime.MinValue);
            m_Finish3 = new ValdeTra.Mpp.MPPDate(m_file, DateTime.MinValue);
            m_Finish4 = new ValdeTra.Mpp.MPPDate(m_file, DateTime.MinValue);
            m_Finish5 = new ValdeTra.Mpp.MPPDate(m_file, DateTime.MinValue);
            m_Finish6 = new ValdeTra.Mpp.MPPDate(m_file, DateTime.MinValue);
            m_Finish7 = new ValdeTra.Mpp.MPPDate(m_file, DateTime.MinValue);
            m_Finish8 = new ValdeTra.Mpp.MPPDate(m_file, DateTime.MinValue);
            m_Finish9 = new ValdeTra.Mpp.MPPDate(m_file, DateTime.MinValue);
            m_Finish10 = new ValdeTra.Mpp.MPPDate(m_file, DateTime.MinValue);
            // Each custom duration starts at zero in the unit read from the file's schedule
            // options, so m_file and its Options must already be set before InitFields runs.
            m_Duration1 = new ValdeTra.Mpp.MPPDuration(m_file, 0.0m, m_file.Options.Schedule.DurationTypeUnits);
            m_Duration2 = new ValdeTra.Mpp.MPPDuration(m_file, 0.0m, m_file.Options.Schedule.DurationTypeUnits);
            m_Duration3 = new ValdeTra.Mpp.MPPDuration(m_file, 0.0m, m_file.Options.Schedule.DurationTypeUnits);
            m_Duration4 = new ValdeTra.Mpp.MPPDuration(m_file, 0.0m, m_file.Options.Schedule.DurationTypeUnits);
            m_Duration5 = new ValdeTra.Mpp.MPPDuration(m_file, 0.0m, m_file.Options.Schedule.DurationTypeUnits);
            m_Duration6 = new ValdeTra.Mpp.MPPDuration(m_file, 0.0m, m_file.Options.Schedule.DurationTypeUnits);
            m_Duration7 = new ValdeTra.Mpp.MPPDuration(m_file, 0.0m, m_file.Options.Schedule.DurationTypeUnits);
            m_Duration8 = new ValdeTra.Mpp.MPPDuration(m_file, 0.0m, m_file.Options.Schedule.DurationTypeUnits);
            m_Duration9 = new ValdeTra.Mpp.MPPDuration(m_file, 0.0m, m_file.Options.Schedule.DurationTypeUnits);
            m_Duration10 = new ValdeTra.Mpp.MPPDuration(m_file, 0.0m, m_file.Options.Schedule.DurationTypeUnits);
            m_Cost1 = new ValdeTra.Mpp.MPPCost(m_file, 0);
            m_Cost2 = new ValdeTra.Mpp.MPPCost(m_file, 0);
            m_Cost3 = new ValdeTra.Mpp.MPPCost(m_file, 0);
            m_Cost4 = new ValdeTra.Mpp.MPPCost(m_file, 0);
            m_Cost5 = new ValdeTra.Mpp.MPPCost(m_file, 0);
            m_Cost6 = new ValdeTra.Mpp.MPPCost(m_file, 0);
            m_Cost7 = new ValdeTra.Mpp.MPPCost(m_file, 0);
            m_Cost8 = new ValdeTra.Mpp.MPPCost(m_file, 0);
            m_Cost9 = new ValdeTra.Mpp.MPPCost(m_file, 0);
            m_Cost10 = new ValdeTra.Mpp.MPPCost(m_file, 0);
            m_OutlineCode1 = string.Empty;
            m_OutlineCode2 = string.Empty;
            m_OutlineCode3 = string.Empty;
            m_OutlineCode4 = string.Empty;
            m_OutlineCode5 = string.Empty;
            m_OutlineCode6 = string.Empty;
            m_OutlineCode7 = string.Empty;
            m_OutlineCode8 = string.Empty;
            m_OutlineCode9 = string.Empty;
            m_OutlineCode10 = string.Empty;
            m_Notes = string.Empty;
            m_notestext = string.Empty;
            // The totals are zeroed here, and SetWorkCost later replaces them with sums over the
            // assignments.
            m_Cost = new ValdeTra.Mpp.MPPCost(m_file, 0);
            m_ActualCost = new ValdeTra.Mpp.MPPCost(m_file, 0);
            m_RemainingCost = new ValdeTra.Mpp.MPPCost(m_file, 0);
            m_PercentWorkComplete = new ValdeTra.Mpp.MPPPercent(m_file, 0);
            m_BaselineCost = new ValdeTra.Mpp.MPPCost(m_file, 0);
            m_BaselineFinish = new ValdeTra.Mpp.MPPDate(m_file, DateTime.MinValue);
            m_BaselineStart = new ValdeTra.Mpp.MPPDate(m_file, DateTime.MinValue);
            m_BaselineWork = new ValdeTra.Mpp.MPPWork(m_file, 0);
            // Runs last, so the ten numbered baselines are also zeroed and every hasBaselineN
            // property reads false afterwards.
            InitBaselines1_10();
        }

        /// <summary>
        /// Replaces all twenty numbered baseline cost and work fields with zero-valued objects. It
        /// is public, so it can also be called on its own to reset only the numbered baselines.
        /// </summary>
        public void InitBaselines1_10() {
            m_Baseline1Cost = new ValdeTra.Mpp.MPPCost(m_file, 0);
            m_Baseline1Work = new ValdeTra.Mpp.MPPWork(m_file, 0);
            m_Baseline2Cost = new ValdeTra.Mpp.MPPCost(m_file, 0);
            m_Baseline2Work = new ValdeTra.Mpp.MPPWork(m_file, 0);
            m_Baseline3Cost = new ValdeTra.Mpp.MPPCost(m_file, 0);
            m_Baseline3Work = new ValdeTra.Mpp.MPPWork(m_file, 0);
            m_Baseline4Cost = new ValdeTra.Mpp.MPPCost(m_file, 0);
            m_Baseline4Work = new ValdeTra.Mpp.MPPWork(m_file, 0);
            m_Baseline5Cost = new ValdeTra.Mpp.MPPCost(m_file, 0);
            m_Baseline5Work = new ValdeTra.Mpp.MPPWork(m_file, 0);
            m_Baseline6Cost = new ValdeTra.Mpp.MPPCost(m_file, 0);
            m_Baseline6Work = new ValdeTra.Mpp.MPPWork(m_file, 0);
            m_Baseline7Cost = new ValdeTra.Mpp.MPPCost(m_file, 0);
            m_Baseline7Work = new ValdeTra.Mpp.MPPWork(m_file, 0);
            m_Baseline8Cost = new ValdeTra.Mpp.MPPCost(m_file, 0);
            m_Baseline8Work = new ValdeTra.Mpp.MPPWork(m_file, 0);
            m_Baseline9Cost = new ValdeTra.Mpp.MPPCost(m_file, 0);
            m_Baseline9Work = new ValdeTra.Mpp.MPPWork(m_file, 0);
            m_Baseline10Cost = new ValdeTra.Mpp.MPPCost(m_file, 0);
            m_Baseline10Work = new ValdeTra.Mpp.MPPWork(m_file, 0);
        }

        /// <summary>
        /// Resets the main baseline cost, work, start and finish to zero or DateTime.MinValue. On a
        /// summary resource it repeats the reset for every child, so a whole branch is cleared in
        /// one call.
        /// </summary>
        internal void BaselineClear() {
            m_BaselineCost = new ValdeTra.Mpp.MPPCost(m_file, 0);
            m_BaselineFinish = new ValdeTra.Mpp.MPPDate(m_file, DateTime.MinValue);
            m_BaselineStart = new ValdeTra.Mpp.MPPDate(m_file, DateTime.MinValue);
            m_BaselineWork = new ValdeTra.Mpp.MPPWork(m_file, 0);
            // Recursion goes through Children only when IsSummary is true. A leaf resource stops
            // here.
            if (IsSummary) {
                foreach (Resource r in Children)
                    r.BaselineClear();
            }
        }

        /// <summary>
        /// Captures the current m_Cost and m_Work values as the baseline and applies the same to
        /// children of a summary. Baseline start and finish are left unchanged. m_Cost and m_Work
        /// must be non-null, as they are after Schedule or SetWorkCost.
        /// </summary>
        internal void BaselineSet() {
            // A new object is built from the current value, so later recalculation of m_Cost
            // replaces that field and does not change the stored baseline.
            m_BaselineCost = new ValdeTra.Mpp.MPPCost(m_file, m_Cost.Cost);
            m_BaselineWork = new ValdeTra.Mpp.MPPWork(m_file, m_Work.Work);
            if (IsSummary) {
                foreach (Resource r in Children)
                    r.BaselineSet();
            }
        }

        /// <summary>
        /// Detaches this resource from all of its tasks. Each assignment is removed from the
        /// file-wide list and from its task. Each affected task then has its names and totals
        /// rebuilt, and at the end the file reschedules those tasks.
        /// </summary>
        public void ClearFields() {
            List<ValdeTra.Mpp.Task> taskList = new List<ValdeTra.Mpp.Task>();
            // ResourceAssignments is only read in this loop. The removals act on
            // m_file.AllResourceAssignments and on each task's own list.
            foreach (ResourceAssignment ra in ResourceAssignments) {
                m_file.AllResourceAssignments.Remove(ra);
                ra.Task.ResourceAssignments.Remove(ra);

                // Keeps each task only once, so a task with two assignments to this resource is
                // recalculated once.
                if (!taskList.Contains(ra.Task))
                    taskList.Add(ra.Task);
            }

            foreach (ValdeTra.Mpp.Task t in taskList) {
                // A task whose last assignment was this resource gets zero work and a new
                // assignment from CreateAssignment(null, -1), so no task is left with an empty
                // assignment list.
                if (t.ResourceAssignments.Count == 0) {
                    t.Work = new ValdeTra.Mpp.MPPWork(m_file, 0);
                    t.CreateAssignment(null, -1);
                }
                // Rebuilds the task's resource-name text from the assignments that remain. This
                // has to follow the removals above, or the removed resource would still appear.
                t.ResourceNames = new ValdeTra.Mpp.MPPTextList(m_file, t.ResourceAssignments);
                t.SetWorkCost();
            }

            // Removes the resource's own calendar only for a work resource whose calendar is not a
            // base calendar. A null calendar gives null, which is not equal to false, so nothing
            // is removed then.
            if (IsWork() && ResourceCalendar?.IsBaseCalendar == false)
                m_file.Calendars.Remove(ResourceCalendar);

            // Rescheduling comes last, after every task's work and cost have been recomputed.
            m_file.SetDates(taskList, false);
        }

        /// <summary>
        /// Sets the starting scheduling values: creation time now, zero rates and cost per use,
        /// 100% max units, prorated accrual and zero work totals. Pass false to skip making a
        /// calendar, for example when one is assigned afterwards.
        /// </summary>
        public void Schedule(bool createCalendar = true) {
            m_Created = new ValdeTra.Mpp.MPPDate(m_file, DateTime.Now);
            m_StandardRate = new ValdeTra.Mpp.MPPRate(m_file, 0.0);
            m_OvertimeRate = new ValdeTra.Mpp.MPPRate(m_file, 0.0);
            // 100 here is a percent. IsOverallocated and IsOverallocated(start, finish) compare
            // peak usage against this value.
            m_MaxUnits = new ValdeTra.Mpp.MPPPercent(m_file, 100);
            m_CostPerUse = new ValdeTra.Mpp.MPPCost(m_file, 0);
            m_AccrueAt = new ValdeTra.Mpp.MPPAccrueAt(m_file, MPPAccrueAtEnum.PRORATED);
            m_Work = new ValdeTra.Mpp.MPPWork(m_file, 0);
            m_ActualWork = new ValdeTra.Mpp.MPPWork(m_file, 0);
            m_RemainingWork = new ValdeTra.Mpp.MPPWork(m_file, 0);

            if (createCalendar)
                CreateCalendar();
        }

        /// <summary>
        /// Only work resources get their own calendar. For other types m_BaseCalendar and
        /// m_ResourceCalendar keep their previous values.
        /// </summary>
        internal void CreateCalendar() {
            if (IsWork()) {
                MPXCalendar c = m_file.AddResourceCalendar(this);
                // The resource stores both the base calendar name and the calendar object the file
                // returns for this resource.
                m_BaseCalendar = c.BaseCalendarName;
                m_ResourceCalendar = c;
            }
        }

        /// <summary>
        /// Tries three parsings in turn and returns true on the first success. The first is the
        /// file's default view date pattern, the second is the round-trip "o" format, and the last
        /// is a culture-aware TryParse. When all fail, newDate is DateTime.MinValue from TryParse
        /// and the result is false.
        /// </summary>
        internal bool ParseDate(string date, out DateTime newDate) {
            bool b = false;

            // The pattern is the DateFormat stored under the default index of the view-date
            // patterns, turned to text. A format that does not match makes ParseExact throw, which
            // moves on to the fallbacks.
            string pattern = ((ValdeTra.Mpp.DateFormat)m_file.OptionsViewDate.Patterns[m_file.OptionsViewDate.Default]).ToString();
            try {
                newDate = DateTime.ParseExact(date, pattern, CultureInfo.CurrentCulture);
                b = true;
            } catch {
                try {
                    // On success this path returns at once. Only the last fallback reaches the
                    // shared return below.
                    newDate = DateTime.ParseExact(date, "o", CultureInfo.CurrentCulture);
                    return true;
                } catch { }
                // This also assigns newDate, which the out parameter needs on the failure paths.
                b = DateTime.TryParse(date, out newDate);
            }

            return b;
        }

        /// <summary>
        /// Recomputes each assignment's cost, reschedules the tasks involved, and then rebuilds
        /// this resource's totals. SetWorkCost runs last so the totals use the newly computed
        /// assignment costs.
        /// </summary>
        internal void SetDates() {
            List<ValdeTra.Mpp.Task> taskList = new List<ValdeTra.Mpp.Task>();
            foreach (ResourceAssignment ra in m_assignments) {
                // SetCost must run before SetWorkCost below, which sums ra.Cost.
                ra.SetCost();
                taskList.Add(ra.Task);
            }

            // taskList is not de-duplicated here, so a task assigned twice to this resource is
            // passed twice.
            m_file.SetDates(taskList, false);

            SetWorkCost();
        }

        /// <summary>
        /// Adds up work, actual work, cost and actual cost over this resource's assignments and
        /// stores the totals as new objects. It also derives remaining values and percent complete.
        /// Example: assignments of 24 and 16 work with 10 actual give Work 40, ActualWork 10,
        /// RemainingWork 30 and 25% complete.
        /// </summary>
        internal void SetWorkCost() {
            decimal w = 0;
            decimal aw = 0;
            decimal c = 0;
            decimal ac = 0;

            // The flag is cleared here and not recomputed by this method. Calculate is where it is
            // set again from the peak.
            m_Overallocated.Bool = false;

            foreach (ResourceAssignment ra in m_assignments) {
                // An assignment is skipped only when its task exists and carries an Active flag
                // that is false. A missing task or a missing flag still counts.
                if (ra.Task != null && ra.Task.Active != null && !ra.Task.Active.Bool)
                    continue;

                w += ra.Work.Work;
                // ActualWork may be null and is then treated as zero. Cost and ActualCost are read
                // without a null check.
                if (ra.ActualWork != null)
                    aw += ra.ActualWork.Work;
                c += ra.Cost.Cost;
                ac += ra.ActualCost.Cost;
            }

            m_Work = new ValdeTra.Mpp.MPPWork(m_file, w, this);
            m_ActualWork = new ValdeTra.Mpp.MPPWork(m_file, aw, this);
            // Remaining values are plain differences. If actual exceeds the total, the result is
            // negative, for example 10 - 12 = -2.
            m_RemainingWork = new ValdeTra.Mpp.MPPWork(m_file, w - aw, this);
            m_Cost = new ValdeTra.Mpp.MPPCost(m_file, c);
            m_ActualCost = new ValdeTra.Mpp.MPPCost(m_file, ac);
            m_RemainingCost = new ValdeTra.Mpp.MPPCost(m_file, c - ac);

            // Percent is derived only after m_Work and m_ActualWork hold the new totals.
            SetPercent();
        }

        /// <summary>
        /// Percent of work complete is ActualWork × 100 / Work, rounded to a whole number. When
        /// Work is zero the result is 0.
        /// </summary>
        private void SetPercent() {
            if (m_Work == null || m_ActualWork == null)
                return;

            // Math.Round on a decimal rounds halves to even, so 12.5 becomes 12 and 13.5 becomes
            // 14. A zero or negative Work gives 0 and avoids a division by zero.
            m_PercentWorkComplete = new ValdeTra.Mpp.MPPPercent(m_file, Math.Round(m_Work.Work > 0 ? m_ActualWork.Work * 100 / m_Work.Work : 0));
        }

        /// <summary>
        /// The resource spans from the earliest assignment start to the latest assignment finish.
        /// Each assignment's Start and Finish must be non-null.
        /// </summary>
        internal void SetStartFinish() {
            DateTime start = DateTime.MaxValue;
            DateTime finish = DateTime.MinValue;

            foreach (ResourceAssignment assignment in m_assignments) {
                if (assignment.Start.Date < start)
                    start = assignment.Start.Date;

                if (assignment.Finish.Date > finish)
                    finish = assignment.Finish.Date;
            }

            // With no assignments, start would stay at DateTime.MaxValue. It is set to MinValue so
            // both ends read as unset, while finish stays at MinValue.
            if (start == DateTime.MaxValue)
                start = DateTime.MinValue;

            m_Start = new ValdeTra.Mpp.MPPDate(m_file, start);
            m_Finish = new ValdeTra.Mpp.MPPDate(m_file, finish);
        }

        internal void SetTPD() {
        }

        /// <summary>
        /// Moves every assignment of res onto this resource by changing its parent and adding it to
        /// this list. The collection of res itself is not changed here.
        /// </summary>
        internal void Merge(Resource res) {
            foreach (ResourceAssignment ra in res.ResourceAssignments) {
                // Sets the parent before the add, so the assignment already points at this
                // resource when it joins the list.
                ra.m_ParentResource = this;
                ResourceAssignments.Add(ra);
            }
        }

        /// <summary>
        /// Rebuilds a summary resource from its children. Totals are added, rates are averaged, the
        /// span covers all children, and most other fields come from the first child. Non-summary
        /// resources return at once. At least one child is required, because both averages divide
        /// by Children.Count and Children[0] is read.
        /// </summary>
        internal void Calculate() {
            if (!IsSummary)
                return;

            decimal rate = 0;
            decimal perUse = 0;

            // The existing value objects are zeroed in place, so Work, Cost and their companions
            // must already be non-null here.
            Work.Work = ActualWork.Work = RemainingWork.Work = 0;
            Cost.Cost = ActualCost.Cost = RemainingCost.Cost = 0;
            // Assignments are rebuilt from scratch with the children's lists, so calling Calculate
            // twice does not add duplicates.
            ResourceAssignments.Clear();

            // Missing dates are created before their .Date values are written below.
            if (Start == null)
                Start = new ValdeTra.Mpp.MPPDate(ParentFile, DateTime.MinValue);
            if (Finish == null)
                Finish = new ValdeTra.Mpp.MPPDate(ParentFile, DateTime.MaxValue);

            // The start and finish are set to opposite extremes so the first child always replaces
            // both. A child start earlier than the current start lowers it, and a later finish
            // raises it.
            Start.Date = DateTime.MaxValue;
            Finish.Date = DateTime.MinValue;

            foreach (Resource r in Children) {
                // The operators return new objects, so these references are replaced and not
                // changed in place.
                Work += r.Work;
                ActualWork += r.ActualWork;
                RemainingWork += r.RemainingWork;
                Cost += r.Cost;
                ActualCost += r.ActualCost;
                RemainingCost += r.RemainingCost;

                ResourceAssignments.AddRange(r.ResourceAssignments);

                // A child with no dates is given MinValue and MaxValue. That widens this summary's
                // span to the full range.
                if (r.Start == null)
                    r.Start = new ValdeTra.Mpp.MPPDate(r.ParentFile, DateTime.MinValue);
                if (r.Finish == null)
                    r.Finish = new ValdeTra.Mpp.MPPDate(r.ParentFile, DateTime.MaxValue);

                if (r.Start.Date < Start.Date)
                    Start.Date = r.Start.Date;

                if (r.Finish.Date > Finish.Date)
                    Finish.Date = r.Finish.Date;

                // Rates and cost per use are summed here and averaged after the loop. Example: two
                // children with standard rates 40 and 60 give 50.
                rate += r.StandardRate.Cost;
                perUse += r.CostPerUse.Cost;
            }

            // Decimal division by zero throws, so an empty Children list fails at this point.
            rate /= Children.Count;
            perUse /= Children.Count;

            StandardRate.Cost = rate;
            CostPerUse.Cost = perUse;
            // GetPeak returns usage as a fraction, which is stored here as a percent. Example: a
            // peak of 1.5 becomes 150.
            Peak.Percent = (decimal)(GetPeak() * 100);

            Resource firstChild = Children[0];

            MaxUnits.Percent = firstChild.MaxUnits.Percent;
            // IsOverallocated compares m_Peak with m_MaxUnits, so it comes after Peak is set and
            // MaxUnits is copied from the first child.
            Overallocated.Bool = IsOverallocated();
            Initials = firstChild.Initials;
            Code = firstChild.Code;
            Group = firstChild.Group;
            EmailAddress = firstChild.EmailAddress;
            MaterialLabel = firstChild.MaterialLabel;

            // A single-child summary copies that child's percent directly. Otherwise the percent
            // is derived from the summed work totals.
            if (IsSummarySingle)
                PercentWorkComplete.Percent = firstChild.PercentWorkComplete.Percent;
            else
                SetPercent();

            // Fix the [No Material Label...] issue when rolling up multiple material resources
            if (IsMaterial()) {
                // Material rates here are shown without units, and the work labels take the
                // material label.
                StandardRate.HasUnits = false;
                // An empty label is replaced by a single space, so the three work fields always
                // receive a non-empty label.
                Work.ResourceMaterialLabel =
                    ActualWork.ResourceMaterialLabel =
                    RemainingWork.ResourceMaterialLabel =
                    string.IsNullOrEmpty(MaterialLabel) ? " " : MaterialLabel;
            }

            // When the first child has no base calendar, a calendar is created for this summary
            // and handed to that child. CreateCalendar does nothing for non-work resources, so the
            // child then receives this resource's current calendar values.
            if (firstChild.BaseCalendar == null) {
                CreateCalendar();
                firstChild.BaseCalendar = m_BaseCalendar;
                firstChild.ResourceCalendar = m_ResourceCalendar;
            } else {
                // Here only the calendar name is copied. ResourceCalendar is not changed.
                BaseCalendar = firstChild.BaseCalendar;
            }

            Notes = firstChild.Notes;
            NotesText = firstChild.NotesText;

            // Baseline values come from the first child alone and are not summed like the work and
            // cost totals above.
            BaselineCost.Cost = firstChild.BaselineCost.Cost;
            BaselineWork.Work = firstChild.BaselineWork.Work;
            BaselineStart.Date = firstChild.BaselineStart.Date;
            BaselineFinish.Date = firstChild.BaselineFinish.Date;

            Baseline1Cost.Cost = firstChild.Baseline1Cost.Cost;
            Baseline1Work.Work = firstChild.Baseline1Work.Work;

            Baseline2Cost.Cost = firstChild.Baseline2Cost.Cost;
            Baseline2Work.Work = firstChild.Baseline2Work.Work;

            Baseline3Cost.Cost = firstChild.Baseline3Cost.Cost;
            Baseline3Work.Work = firstChild.Baseline3Work.Work;

            Baseline4Cost.Cost = firstChild.Baseline4Cost.Cost;
            Baseline4Work.Work = firstChild.Baseline4Work.Work;

            Baseline5Cost.Cost = firstChild.Baseline5Cost.Cost;
            Baseline5Work.Work = firstChild.Baseline5Work.Work;

            Baseline6Cost.Cost = firstChild.Baseline6Cost.Cost;
            Baseline6Work.Work = firstChild.Baseline6Work.Work;

            Baseline7Cost.Cost = firstChild.Baseline7Cost.Cost;
            Baseline7Work.Work = firstChild.Baseline7Work.Work;

            Baseline8Cost.Cost = firstChild.Baseline8Cost.Cost;
            Baseline8Work.Work = firstChild.Baseline8Work.Work;

            Baseline9Cost.Cost = firstChild.Baseline9Cost.Cost;
            Baseline9Work.Work = firstChild.Baseline9Work.Work;

            Baseline10Cost.Cost = firstChild.Baseline10Cost.Cost;
            Baseline10Work.Work = firstChild.Baseline10Work.Work;

            // Custom values are copied into the existing objects, so each one must be non-null on
            // both this resource and the first child.
            Cost1.Cost = firstChild.Cost1.Cost;
            Cost2.Cost = firstChild.Cost2.Cost;
            Cost3.Cost = firstChild.Cost3.Cost;
            Cost4.Cost = firstChild.Cost4.Cost;
            Cost5.Cost = firstChild.Cost5.Cost;
            Cost6.Cost = firstChild.Cost6.Cost;
            Cost7.Cost = firstChild.Cost7.Cost;
            Cost8.Cost = firstChild.Cost8.Cost;
            Cost9.Cost = firstChild.Cost9.Cost;
            Cost10.Cost = firstChild.Cost10.Cost;

            Text1 = firstChild.Text1;
            Text2 = firstChild.Text2;
            Text3 = firstChild.Text3;
            Text4 = firstChild.Text4;
            Text5 = firstChild.Text5;
            Text6 = firstChild.Text6;
            Text7 = firstChild.Text7;
            Text8 = firstChild.Text8;
            Text9 = firstChild.Text9;
            Text10 = firstChild.Text10;
            Text11 = firstChild.Text11;
            Text12 = firstChild.Text12;
            Text13 = firstChild.Text13;
            Text14 = firstChild.Text14;
            Text15 = firstChild.Text15;
            Text16 = firstChild.Text16;
            Text17 = firstChild.Text17;
            Text18 = firstChild.Text18;
            Text19 = firstChild.Text19;
            Text20 = firstChild.Text20;
            Text21 = firstChild.Text21;
            Text22 = firstChild.Text22;
            Text23 = firstChild.Text23;
            Text24 = firstChild.Text24;
            Text25 = firstChild.Text25;
            Text26 = firstChild.Text26;
            Text27 = firstChild.Text27;
            Text28 = firstChild.Text28;
            Text29 = firstChild.Text29;
            Text30 = firstChild.Text30;

            Date1.Date = firstChild.Date1.Date;
            Date2.Date = firstChild.Date2.Date;
            Date3.Date = firstChild.Date3.Date;
            Date4.Date = firstChild.Date4.Date;
            Date5.Date = firstChild.Date5.Date;
            Date6.Date = firstChild.Date6.Date;
            Date7.Date = firstChild.Date7.Date;
            Date8.Date = firstChild.Date8.Date;
            Date9.Date = firstChild.Date9.Date;
            Date10.Date = firstChild.Date10.Date;

            Start1.Date = firstChild.Start1.Date;
            Start2.Date = firstChild.Start2.Date;
            Start3.Date = firstChild.Start3.Date;
            Start4.Date = firstChild.Start4.Date;
            Start5.Date = firstChild.Start5.Date;
            Start6.Date = firstChild.Start6.Date;
            Start7.Date = firstChild.Start7.Date;
            Start8.Date = firstChild.Start8.Date;
            Start9.Date = firstChild.Start9.Date;
            Start10.Date = firstChild.Start10.Date;

            Finish1.Date = firstChild.Finish1.Date;
            Finish2.Date = firstChild.Finish2.Date;
            Finish3.Date = firstChild.Finish3.Date;
            Finish4.Date = firstChild.Finish4.Date;
            Finish5.Date = firstChild.Finish5.Date;
            Finish6.Date = firstChild.Finish6.Date;
            Finish7.Date = firstChild.Finish7.Date;
            Finish8.Date = firstChild.Finish8.Date;
            Finish9.Date = firstChild.Finish9.Date;
            Finish10.Date = firstChild.Finish10.Date;

            Number1.Number = firstChild.Number1.Number;
            Number2.Number = firstChild.Number2.Number;
            Number3.Number = firstChild.Number3.Number;
            Number4.Number = firstChild.Number4.Number;
            Number5.Number = firstChild.Number5.Number;
            Number6.Number = firstChild.Number6.Number;
            Number7.Number = firstChild.Number7.Number;
            Number8.Number = firstChild.Number8.Number;
            Number9.Number = firstChild.Number9.Number;
            Number10.Number = firstChild.Number10.Number;
            Number11.Number = firstChild.Number11.Number;
            Number12.Number = firstChild.Number12.Number;
            Number13.Number = firstChild.Number13.Number;
            Number14.Number = firstChild.Number14.Number;
            Number15.Number = firstChild.Number15.Number;
            Number16.Number = firstChild.Number16.Number;
            Number17.Number = firstChild.Number17.Number;
            Number18.Number = firstChild.Number18.Number;
            Number19.Number = firstChild.Number19.Number;
            Number20.Number = firstChild.Number20.Number;

            Flag1.Bool = firstChild.Flag1.Bool;
            Flag2.Bool = firstChild.Flag2.Bool;
            Flag3.Bool = firstChild.Flag3.Bool;
            Flag4.Bool = firstChild.Flag4.Bool;
            Flag5.Bool = firstChild.Flag5.Bool;
            Flag6.Bool = firstChild.Flag6.Bool;
            Flag7.Bool = firstChild.Flag7.Bool;
            Flag8.Bool = firstChild.Flag8.Bool;
            Flag9.Bool = firstChild.Flag9.Bool;
            Flag10.Bool = firstChild.Flag10.Bool;
            Flag11.Bool = firstChild.Flag11.Bool;
            Flag12.Bool = firstChild.Flag12.Bool;
            Flag13.Bool = firstChild.Flag13.Bool;
            Flag14.Bool = firstChild.Flag14.Bool;
            Flag15.Bool = firstChild.Flag15.Bool;
            Flag16.Bool = firstChild.Flag16.Bool;
            Flag17.Bool = firstChild.Flag17.Bool;
            Flag18.Bool = firstChild.Flag18.Bool;
            Flag19.Bool = firstChild.Flag19.Bool;
            Flag20.Bool = firstChild.Flag20.Bool;

            // Durations are built as new objects from the child's values, so this summary does not
            // share the child's duration instances.
            Duration1 = new ValdeTra.Mpp.MPPDuration(m_file, firstChild.Duration1);
            Duration2 = new ValdeTra.Mpp.MPPDuration(m_file, firstChild.Duration2);
            Duration3 = new ValdeTra.Mpp.MPPDuration(m_file, firstChild.Duration3);
            Duration4 = new ValdeTra.Mpp.MPPDuration(m_file, firstChild.Duration4);
            Duration5 = new ValdeTra.Mpp.MPPDuration(m_file, firstChild.Duration5);
            Duration6 = new ValdeTra.Mpp.MPPDuration(m_file, firstChild.Duration6);
            Duration7 = new ValdeTra.Mpp.MPPDuration(m_file, firstChild.Duration7);
            Duration8 = new ValdeTra.Mpp.MPPDuration(m_file, firstChild.Duration8);
            Duration9 = new ValdeTra.Mpp.MPPDuration(m_file, firstChild.Duration9);
            Duration10 = new ValdeTra.Mpp.MPPDuration(m_file, firstChild.Duration10);

            OutlineCode1 = firstChild.OutlineCode1;
            OutlineCode2 = firstChild.OutlineCode2;
            OutlineCode3 = firstChild.OutlineCode3;
            OutlineCode4 = firstChild.OutlineCode4;
            OutlineCode5 = firstChild.OutlineCode5;
            OutlineCode6 = firstChild.OutlineCode6;
            OutlineCode7 = firstChild.OutlineCode7;
            OutlineCode8 = firstChild.OutlineCode8;
            OutlineCode9 = firstChild.OutlineCode9;
            OutlineCode10 = firstChild.OutlineCode10;

            // Styles are taken last, after all data fields have been set.
            SetStyle();
        }

        /// <summary>
        /// Finds the highest combined usage, as a fraction of full time, across this resource's
        /// timephased data. It leaves the merged intervals in the shared intervals field for
        /// IsOverallocated(start, finish).
        /// </summary>
        private double GetPeak() {
            // The shared list is cleared even on the early returns below, so a stale interval list
            // never outlives a new peak calculation.
            intervals.Clear();

            if (IsWork()) {
                // A work resource whose assigned tasks are all 100% complete has a peak of zero.
                // All() is true for an empty sequence, so a work resource with no assignments also
                // returns 0 here.
                if (ResourceAssignments.Cast<ResourceAssignment>().Select(ra => ra.Task).All(t => t.PercentComplete.Percent == 100))
                    return 0.0;
            }

            foreach (ResourceAssignment ra in ResourceAssignments) {
                // The filter tests only the task and not the tpd. An inactive task therefore drops
                // all of that assignment's timephased data.
                IEnumerable<TPD> param = ra.TPDList.Where(tpd => ra.Task.IsActive);
                foreach (TPD tpd in param) {
                    intervals.AddRange(getInterval(tpd));
                }
            }

            // With no intervals there is nothing to process, and the peak is zero.
            if (intervals.Count == 0)
                return 0;

            // processIntervals fills in each item's PeakValue, and the maximum below reads from
            // it.
            processIntervals(intervals);

            // DefaultIfEmpty makes Max return 0 and not throw when the list is empty.
            return intervals.Select(i => i.PeakValue).DefaultIfEmpty().Max();
        }

        /// <summary>
        /// Only work resources can be overallocated. Both values are percents, so a peak of 150
        /// against max units of 100 gives true.
        /// </summary>
        private bool IsOverallocated() {
            return IsWork() && (m_Peak.Percent > m_MaxUnits.Percent);
        }

        /// <summary>
        /// Determine if this resource is overallocated during a specified timeframe
        /// </summary>
        /// <param name="start">Time start</param>
        /// <param name="finish">Time finish</param>
        internal bool IsOverallocated(DateTime start, DateTime finish) {

            // An empty or reversed range has no time to be overallocated in.
            if (finish <= start)
                return false;

            // When the overall peak does not exceed max units, no sub-range can, so the interval
            // walk is skipped.
            if (!IsOverallocated())
                return false;

            DateTime intervalStart = DateTime.MaxValue;
            DateTime intervalFinish = DateTime.MinValue;
            // Converted to the same fraction scale as PeakValue. Example: max units 100 becomes
            // 1.0.
            double maxUnits = (double)m_MaxUnits.Percent / 100;

            // Walks the intervals list left by the last GetPeak call. Each Start item opens an
            // interval and the next end item closes it, and only the end item's PeakValue is
            // tested.
            foreach (IntervalItem iitem in intervals) {
                if (iitem.Type == IntervalItemTypes.Start) {
                    // Start of a new interval
                    intervalStart = iitem.DateValue;
                } else {
                    // End of interval
                    intervalFinish = iitem.DateValue;

                    // The overlap test is inclusive, so an interval that only touches the range at
                    // start or finish still counts. An end item seen before any Start item has
                    // intervalStart at MaxValue and is skipped.
                    if (intervalStart > finish || intervalFinish < start) {
                        continue;
                    }

                    // Example: with max units 1.0, an overlapping interval peaking at 1.25 makes
                    // the result true.
                    if (iitem.PeakValue > maxUnits)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks for overallocation using a private interval list, so the shared intervals field
        /// is not changed. It includes every assignment's timephased data with no active or
        /// completion filter, and it returns true as soon as any interval's peak exceeds max units.
        /// </summary>
        private bool GetOverallocation() {
            bool ol = false;

            if (!IsWork())
                return ol;

            double mu = (double)MaxUnits.Percent / 100;
            List<IntervalItem> intvs = new List<IntervalItem>();

            // Unlike GetPeak, tasks are not filtered by IsActive here.
            foreach (ResourceAssignment ra in ResourceAssignments) {
                foreach (TPD tpd in ra.TPDList)
                    intvs.AddRange(getInterval(tpd));
            }

            processIntervals(intvs);

            // The loop stops at the first interval over the limit, because one is enough to
            // answer.
            foreach (IntervalItem i in intvs)
                if (i.PeakValue > mu) {
                    ol = true;
                    break;
                }

            return ol;
        }

        /// <summary>
        /// Takes the Styles of the resource found by GetLocalResource. When none is found, the
        /// current styles stay in place.
        /// </summary>
        private void SetStyle() {
            Resource r = GetLocalResource();

            if (r != null)
                Styles = r.Styles;
        }

        /// <summary>
        /// Gets the text style for the specified field in the specified view.
        /// </summary>
        /// <param name="view">The view to get the text style for.</param>
        /// <param name="field">The field to get the text style for.</param>
        /// <returns>The resource's text style for the specified view and field.</returns>
        /// <remarks>
        /// If no text style is set for a view and field, default text styles 
        /// are returned based on resource state.
        /// If all else fails, a default TextStyleEx is returned.
        /// </remarks>
        public TextStyleEx GetTextStyle(ViewData view, int field = 65535) {
            // A style is chosen in three steps: the resource's own format for this view, then a
            // state-based style from the view, and finally a new default.
            TextStyleEx ts = null;
            Format f = null;

            Resource r = this;

            // Styles is keyed by view name and must be non-null.
            if (r.Styles.Contains(view.Name)) {
                f = (Format)r.Styles[view.Name];
            }

            // The second if is the body of the first. A field-specific style wins, and otherwise
            // the entry under 65535 is used, which is also the key searched when no field is
            // passed.
            if (f != null && f.HasTextStyles)
            if (f.TextStyles.ContainsKey(field)) ts = (TextStyleEx)f.TextStyles[field]; else if (f.TextStyles.ContainsKey(65535)) ts = (TextStyleEx)f.TextStyles[65535];

            // A cleared own style counts as absent. For null resources the state-based step is
            // skipped, so they fall through to the default.
            if ((ts == null || ts.Cleared) && !r.IsNull) {
                TextStyle vts;
                if (r.Overallocated.Bool) {
                    vts = view.TextStyles[3]; // overallocated
                } else {
                    vts = view.TextStyles[2]; // not overallocated
                }

                // Highlighting takes precedence over the overallocation choice made just above.
                if (r.Highlighted.Contains(view.Name)) {
                    vts = view.TextStyles[0]; // highlight
                }

                // The view may hold no style at that index, in which case ts stays as it was.
                if (vts != null)
                    ts = new TextStyleEx(vts);
            }

            // The method never returns null. The last fallback is a new TextStyleEx.
            if (ts == null) {
                ts = new TextStyleEx();
            }

            return ts;
        }
    }
}
