using System;
using System.Collections.Generic;
using System.Linq;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Progress, work, cost and earned value of a task, kept in step with its assignments.
    /// </summary>
    public partial class Task : ValdeTra.Support.Collections.ICloneable, IDisposable
    {
        #region Work and cost

        /// <summary>
        /// True when a work resource is assigned to the task.
        /// </summary>
        internal bool hasWork
        {
            get { return m_assignments != null && m_assignments.Cast<ResourceAssignment>().Any(ra => ra.isWork); }
        }

        /// <summary>
        /// True when a baseline start and finish are saved for the task.
        /// </summary>
        internal bool hasBaseline
        {
            get { return m_BaselineStart != null && m_BaselineStart.Date != DateTime.MinValue && m_BaselineFinish != null && m_BaselineFinish.Date != DateTime.MinValue; }
        }

        /// <summary>
        /// Spreads the task's dates over its assignments and works out their work and cost again,
        /// and their resources' totals.
        /// </summary>
        internal void SetAssignments()
        {
            if (m_assignments == null || m_isnull)
            {
                return;
            }
            foreach (ResourceAssignment ra in m_assignments)
            {
                // A contoured assignment's work is not its span at its peak units (a turtle works
                // 70% of it): its units become its work over its span, so it keeps its work.
                if (ra.WorkContour != null && ra.WorkContour.WorkContour != MPPWorkContourEnum.FLAT)
                {
                    TimeSpan span = ra.GetCalendar().getDuration(ra.Start.Date, ra.Finish.Date, m_splits);
                    if (span.Ticks > 0)
                        ra.AssignmentPeakUnits = (decimal)ra.Work.Span().Ticks / span.Ticks;
                }
                ra.Start = new MPPDate(ParentFile, m_Start.Date);
                ra.Finish = new MPPDate(ParentFile, m_Finish.Date);
                ra.SetWork();
                ra.SetCost();
                ra.Resource?.SetWorkCost();
            }
        }

        /// <summary>
        /// Works out the cost of every assignment again, keeping its work, and its resource's totals.
        /// </summary>
        internal void SetAssignmentsCost()
        {
            if (m_assignments == null || m_isnull)
            {
                return;
            }
            foreach (ResourceAssignment ra in m_assignments)
            {
                ra.SetCost();
                ra.Resource?.SetWorkCost();
            }
        }

        /// <summary>
        /// Sets the peak units of every assignment from its work and dates.
        /// </summary>
        internal void SetPeak()
        {
            if (m_assignments == null)
            {
                return;
            }
            foreach (ResourceAssignment ra in m_assignments)
            {
                ra.SetPeak();
            }
        }

        /// <summary>
        /// Task work and cost are the sums over its assignments; the fixed cost is added to the
        /// cost and earned by percent complete. A task with no resource keeps its own work.
        /// </summary>
        internal void SetWorkCost()
        {
            if (m_isnull || m_assignments == null)
            {
                return;
            }
            if (Summary.Bool)
            {
                SetSummaryWorkCost();
                return;
            }
            decimal fixedCost = m_FixedCost != null ? m_FixedCost.Cost : 0m;
            decimal percent = m_PercentComplete != null ? m_PercentComplete.Percent : 0m;
            long work = 0, actualWork = 0;
            decimal cost = 0m, actualCost = 0m;
            bool assigned = false;
            foreach (ResourceAssignment ra in m_assignments)
            {
                if (ra.Resource == null)
                {
                    continue;
                }
                assigned = true;
                if (ra.isWork)
                {
                    work += ra.Work.Span().Ticks;
                    actualWork += ra.ActualWork != null ? ra.ActualWork.Span().Ticks : 0;
                }
                cost += ra.Cost != null ? ra.Cost.Cost : 0m;
                actualCost += ra.ActualCost != null ? ra.ActualCost.Cost : 0m;
            }
            if (assigned)
            {
                m_Work = new MPPWork(ParentFile, new TimeSpan(work));
                m_ActualWork = new MPPWork(ParentFile, new TimeSpan(actualWork));
            }
            else
            {
                m_ActualWork = new MPPWork(ParentFile, new TimeSpan((long)(m_Work.Span().Ticks * percent / 100m)));
            }
            m_RemainingWork = new MPPWork(ParentFile, m_Work.Span() - m_ActualWork.Span());
            m_Cost = new MPPCost(ParentFile, cost + fixedCost);
            m_ActualCost = new MPPCost(ParentFile, actualCost + fixedCost * percent / 100m);
            m_RemainingCost = new MPPCost(ParentFile, m_Cost.Cost - m_ActualCost.Cost);
        }

        private void SetSummaryWorkCost()
        {
            long work = 0, actualWork = 0;
            decimal cost = 0m, actualCost = 0m;
            foreach (Task child in ChildTasks)
            {
                if (child.IsNull || (child.Active != null && !child.Active.Bool))
                {
                    continue;
                }
                work += child.Work.Span().Ticks;
                actualWork += child.ActualWork.Span().Ticks;
                cost += child.Cost.Cost;
                actualCost += child.ActualCost.Cost;
            }
            decimal fixedCost = m_FixedCost != null ? m_FixedCost.Cost : 0m;
            m_Work = new MPPWork(ParentFile, new TimeSpan(work));
            m_ActualWork = new MPPWork(ParentFile, new TimeSpan(actualWork));
            m_RemainingWork = new MPPWork(ParentFile, new TimeSpan(work - actualWork));
            m_Cost = new MPPCost(ParentFile, cost + fixedCost);
            m_ActualCost = new MPPCost(ParentFile, actualCost + fixedCost * m_PercentComplete.Percent / 100m);
            m_RemainingCost = new MPPCost(ParentFile, m_Cost.Cost - m_ActualCost.Cost);
        }

        #endregion

        #region Dates and progress

        /// <summary>
        /// The finish worked out from the start and the duration on the task's calendar. With
        /// fixedDuration false the duration is kept whatever the task type; with true a task that is
        /// not fixed-duration and has work takes the finish its work needs.
        /// </summary>
        internal void SetFinish(bool fixedDuration)
        {
            if (m_isnull || m_Start == null || m_Start.Date == DateTime.MinValue)
            {
                return;
            }
            if (fixedDuration && Type.TaskType != MPPTaskTypeEnum.FIXED_DURATION && hasWork)
            {
                m_Finish.Date = getFinishWork(m_Start.Date, m_Work.Span());
            }
            else
            {
                m_Finish.Date = getFinish(false);
            }
        }

        /// <summary>
        /// The duration worked out from the start and the finish, the splits left out, in the
        /// units the duration had.
        /// </summary>
        internal void SetDuration()
        {
            if (m_isnull || m_Start == null || m_Finish == null)
            {
                return;
            }
            TimeSpan span = GetCalendar(true).getDuration(m_Start.Date, m_Finish.Date, m_splits);
            m_Duration = new MPPDuration(ParentFile, span, m_Duration != null ? m_Duration.Type : ParentFile.Options.Schedule.DurationTypeUnits, m_Duration != null && m_Duration.Estimated);
            SetActualAndRemainingDuration();
        }

        /// <summary>
        /// Splits that begin at or after the end of the duration are dropped.
        /// </summary>
        private void UpdateSplits()
        {
            if (m_splits == null || m_Duration == null)
            {
                return;
            }
            TimeSpan span = m_Duration.Span();
            TimeSpan past = TimeSpan.Zero;
            List<Split> keep = new List<Split>();
            foreach (Split split in m_splits.OrderBy(s => s.fromStart))
            {
                // The offsets count working time with the earlier splits included.
                if (split.fromStart - past >= span)
                {
                    break;
                }
                keep.Add(split);
                past += split.Span();
            }
            if (keep.Count != m_splits.Count)
            {
                m_splits.Clear();
                m_splits.AddRange(keep);
            }
        }

        /// <summary>
        /// Actual and remaining durations, stop and resume dates from percent complete.
        /// </summary>
        internal void RefreshProgress()
        {
            if (m_isnull || m_Duration == null || m_PercentComplete == null)
            {
                return;
            }
            SetActualAndRemainingDuration();
            decimal percent = m_PercentComplete.Percent;
            if (percent <= 0m)
            {
                m_Stop = new MPPDate(ParentFile, DateTime.MinValue);
                m_Resume = new MPPDate(ParentFile, DateTime.MinValue);
                return;
            }
            MPXCalendar cal = GetCalendar();
            DateTime stop = percent >= 100m ? m_Finish.Date : getDate(cal, m_Start.Date, m_ActualDuration.Span(), false, true);
            m_Stop = new MPPDate(ParentFile, stop);
            m_Resume = new MPPDate(ParentFile, percent >= 100m ? DateTime.MinValue : cal.getStart(stop));
        }

        /// <summary>
        /// Sets percent complete with what follows from it: actual start and finish, actual and
        /// remaining duration and work, and the progress of the assignments.
        /// </summary>
        internal void SetPercent(MPPPercent percent)
        {
            decimal value = Math.Max(0m, Math.Min(100m, percent.Percent));
            m_PercentComplete = new MPPPercent(ParentFile, value);
            m_PercentWorkComplete = new MPPPercent(ParentFile, value);
            if (value > 0m)
            {
                if (m_ActualStart == null || m_ActualStart.Date == DateTime.MinValue)
                {
                    m_ActualStart = new MPPDate(ParentFile, m_Start.Date);
                }
                m_ActualFinish = new MPPDate(ParentFile, value >= 100m ? m_Finish.Date : DateTime.MinValue);
            }
            else
            {
                m_ActualStart = new MPPDate(ParentFile, DateTime.MinValue);
                m_ActualFinish = new MPPDate(ParentFile, DateTime.MinValue);
            }
            RefreshProgress();
            if (m_assignments != null)
            {
                foreach (ResourceAssignment ra in m_assignments)
                {
                    ra.SetProgress();
                }
            }
            SetWorkCost();
        }

        /// <summary>
        /// This method is used to set a number of fields in response to an update to this
        /// task's percent complete
        /// </summary>
        private bool SetFieldPercentComplete(string newValue)
        {
            if (String.IsNullOrEmpty(newValue))
            {
                return false;
            }
            return SetFieldPercentComplete(new MPPPercent(ParentFile, newValue.Trim().TrimEnd('%')));
        }

        private bool SetFieldPercentComplete(MPPPercent newPercent)
        {
            if (!IsActive)
            {
                return false;
            }
            if (newPercent.Percent < 0m || newPercent.Percent > 100m)
            {
                throw new FormatException(ParentFile.Lang.ValueForKey("kPercent_ErrorMessage"));
            }
            if (m_PercentComplete != null && m_PercentComplete.Percent == newPercent.Percent && !(Summary.Bool && !IsManual))
            {
                return false;
            }
            if (Summary.Bool)
            {
                // A summary passes its progress down to its children.
                foreach (Task child in ChildTasks)
                {
                    if (!child.IsNull)
                    {
                        child.SetFieldPercentComplete(new MPPPercent(ParentFile, newPercent.Percent));
                    }
                }
            }
            SetPercent(newPercent);
            SetMetrics(false, false);
            return true;
        }

        /// <summary>
        /// This method is used to set a number of fields in response to an update to this
        /// task's work
        /// </summary>
        private bool SetFieldWork(string newValue)
        {
            if (String.IsNullOrEmpty(newValue))
            {
                return false;
            }
            return SetFieldWork(new MPPWork(ParentFile, newValue));
        }

        private bool SetFieldWork(MPPWork newWork)
        {
            if (!IsActive || Summary.Bool)
            {
                return false;
            }
            if (newWork.correct && newWork.Work < 0)
            {
                throw new FormatException(ParentFile.Lang.ValueForKey("kDuration_ErrorMessage"));
            }
            MPPWork oldWork = m_Work;
            if (oldWork != null && oldWork.MppValue == newWork.MppValue)
            {
                return false;
            }
            if (!hasWork || oldWork == null || oldWork.MppValue == 0)
            {
                // Without work resources the work is only kept on the task.
                m_Work = newWork;
                SetWorkCost();
                return true;
            }
            bool ok = SetWork(oldWork, newWork);
            SetAssignments();
            SetWorkCost();
            return ok;
        }

        #endregion

        #region Metrics and earned value

        /// <summary>
        /// Drawing metrics and earned value of the task (of every task with allTasks); progress
        /// also works out actual and remaining durations and stop and resume dates again.
        /// </summary>
        public void SetMetrics(bool allTasks = false, bool progress = false)
        {
            if (progress)
            {
                RefreshProgress();
            }
            if (allTasks)
            {
                foreach (Task t in ParentFile.AllTasks)
                {
                    t.ClearEV();
                }
                ParentFile.SetMetrics();
                return;
            }
            ClearEV();
            ParentFile.SetMetricsForTask(this);
        }

        /// <summary>
        /// Drops the earned-value figures, so that the next read works them out again.
        /// </summary>
        private void ClearEV()
        {
            m_ACWP = null; m_BCWP = null; m_BCWS = null; m_CV = null; m_CVPercent = null; m_EAC = null;
            m_SV = null; m_SVPercent = null; m_SPI = null; m_CPI = null; m_TCPI = null; m_VAC = null;
        }

        /// <summary>
        /// Earned value on the status date (today when none is set): BCWS is the baseline cost
        /// planned by then, BCWP the baseline cost earned by percent complete (or physical percent
        /// complete), ACWP the actual cost; the variances and indices follow from them.
        /// </summary>
        private void SetEV()
        {
            MPPFile file = ParentFile;
            DateTime status = file.ProjectHeader.StatusDate != DateTime.MinValue ? file.ProjectHeader.StatusDate : DateTime.Now;
            decimal bac = m_BaselineCost != null ? m_BaselineCost.Cost : 0m;
            decimal planned = 0m;
            if (hasBaseline && bac != 0m)
            {
                DateTime bStart = m_BaselineStart.Date;
                DateTime bFinish = m_BaselineFinish.Date;
                if (status >= bFinish)
                {
                    planned = bac;
                }
                else if (status > bStart)
                {
                    MPXCalendar cal = GetCalendar(true);
                    double total = cal.getTimeSpan(bStart, bFinish).Ticks;
                    double done = cal.getTimeSpan(bStart, status).Ticks;
                    planned = total > 0 ? bac * (decimal)(done / total) : bac;
                }
            }
            decimal percent = m_EarnedValueMethod != null && m_EarnedValueMethod.EarnedValueMethod == MPPEarnedValueMethodEnum.PHYSICAL_PERCENT_COMPLETE && m_PhysicalPercentComplete != null
                ? m_PhysicalPercentComplete.Percent : (m_PercentComplete != null ? m_PercentComplete.Percent : 0m);
            decimal earned = bac * percent / 100m;
            decimal actual = m_ActualCost != null ? m_ActualCost.Cost : 0m;
            decimal eac = m_Cost != null ? m_Cost.Cost : 0m;

            m_BCWS = new MPPCost(file, planned);
            m_BCWP = new MPPCost(file, earned);
            m_ACWP = new MPPCost(file, actual);
            m_SV = new MPPCost(file, earned - planned);
            m_SVPercent = new MPPPercent(file, planned != 0m ? (earned - planned) / planned * 100m : 0m);
            m_CV = new MPPCost(file, earned - actual);
            m_CVPercent = new MPPPercent(file, earned != 0m ? (earned - actual) / earned * 100m : 0m);
            m_SPI = new MPPNumber(file, planned != 0m ? earned / planned : 0m);
            m_CPI = new MPPNumber(file, actual != 0m ? earned / actual : 0m);
            m_EAC = new MPPCost(file, eac);
            m_VAC = new MPPCost(file, bac - eac);
            m_TCPI = new MPPNumber(file, bac - actual != 0m ? (bac - earned) / (bac - actual) : 0m);
        }

        #endregion
    }
}
