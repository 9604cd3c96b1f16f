/*
 * One time-phased period of an assignment: its duration offsets, work, peak units, dates, calendar
 * and owners. Both constructors set up the period, leaving dates at MinValue or taking them from
 * MPPDate values. CalculateStartDate sets Start to the anchor plus LastDuration.
 * CalculateFinishDate then adds Duration - LastDuration, so LastDuration is the offset of the
 * start and Duration the offset of the end from the same anchor. It also checks overallocation,
 * raises the resource peak and registers the period in a resource or task list, only once per
 * period.
 */
namespace ValdeTra.Mpp
{
    public class TPD
    {
        private int m_Duration;
        internal int Duration
        {
            get { return m_Duration; }
            set { m_Duration = value; }
        }

        /// <summary>
        /// Offset of this period's start from its anchor; equals the previous period's Duration
        /// when the two are chained.
        /// </summary>
        private int m_LastDuration;
        internal int LastDuration
        {
            get { return m_LastDuration; }
            set { m_LastDuration = value; }
        }

        private long m_Work;
        internal long Work
        {
            get { return m_Work; }
            set { m_Work = value; }
        }

        private int m_LastWork;
        internal int LastWork
        {
            get { return m_LastWork; }
            set { m_LastWork = value; }
        }

        /// <summary>
        /// A fraction of full units, multiplied by 100 before comparison with percentages; may be
        /// infinite or NaN.
        /// </summary>
        private double m_Peak;
        internal double Peak
        {
            get { return m_Peak; }
            set { m_Peak = value; }
        }

        private System.DateTime m_Start;
        public System.DateTime Start
        {
            get { return m_Start; }
            set { m_Start = value; }
        }

        private System.DateTime m_Finish;
        public System.DateTime Finish
        {
            get { return m_Finish; }
            set { m_Finish = value; }
        }

        private MPXCalendar m_Calendar;
        internal MPXCalendar Calendar
        {
            get { return m_Calendar; }
            set { m_Calendar = value; }
        }

        private ResourceAssignment m_ParentAssignment;
        internal ResourceAssignment ParentAssignment
        { get { return m_ParentAssignment; } }

        private Resource m_ParentResource;
        public Resource ParentResource
        { get { return m_ParentResource; } }

        private bool m_Overallocated;
        public bool Overallocated
        {
            get { return m_Overallocated; }
            set { m_Overallocated = value; }
        }

        /// <summary>
        /// Selects the anchor date in the collection, and disables the overallocation check.
        /// </summary>
        private bool m_IsDataPast;
        internal bool IsDataPast
        {
            get { return m_IsDataPast; }
            set { m_IsDataPast = value; }
        }

        /// <summary>
        /// Guards CalculateFinishDate so the period is dated and registered only once.
        /// </summary>
        private bool m_IsFinishCalculated;
        internal bool IsFinishCalculated
        {
            get { return m_IsFinishCalculated; }
            set { m_IsFinishCalculated = value; }
        }

        public TPD(int _duration, int _work, int _lastduration, int _lastwork, double _peak, bool _isDataPast, MPXCalendar _calendar, ResourceAssignment _parentAssign, Resource _parentRes)
        {
            m_Duration = _duration;
            m_LastDuration = _lastduration;
            m_Work = _work;
            m_LastWork = _lastwork;
            m_Peak = _peak;
            m_Start = System.DateTime.MinValue;
            m_Finish = System.DateTime.MinValue;
            m_Calendar = _calendar;
            m_ParentAssignment = _parentAssign;
            m_ParentResource = _parentRes;
            m_Overallocated = false;
            m_IsFinishCalculated = false;
            m_IsDataPast = _isDataPast;

            // NaN peak becomes 0 only for a zero-duration period; other NaN peaks are kept.
            if ((m_Duration == 0) && (double.IsNaN(m_Peak))) m_Peak = 0;
        }

        internal TPD(int _duration, long _work, int _lastduration, MPPDate start, MPPDate finish, int _lastwork, double _peak, bool _isDataPast, MPXCalendar _calendar, ResourceAssignment _parentAssign, Resource _parentRes)
        {
            m_Duration = _duration;
            m_LastDuration = _lastduration;
            m_Work = _work;
            m_LastWork = _lastwork;
            m_Peak = _peak;
            m_Start = start.Date;
            m_Finish = finish.Date;
            m_Calendar = _calendar;
            m_ParentAssignment = _parentAssign;
            m_ParentResource = _parentRes;
            m_Overallocated = false;
            m_IsFinishCalculated = false;
            m_IsDataPast = _isDataPast;

            if ((m_Duration == 0) && (double.IsNaN(m_Peak))) m_Peak = 0;
        }

        /// <summary>
        /// Returns false without touching the resource when there is no resource or the period is
        /// past data.
        /// </summary>
        internal bool CalculateOverallocation()
        {
            bool isover = false;

            if ((m_ParentResource == null) || (IsDataPast)) return isover;
            decimal res = m_ParentResource.MaxUnits.Percent;
            decimal found;
            found = 0;

            // An infinite peak maps to decimal.MaxValue, which exceeds any MaxUnits and becomes
            // the resource peak.
            if (double.IsInfinity(m_Peak))
            {
                found = decimal.MaxValue;
            }
            else
            {
                found = System.Convert.ToDecimal(m_Peak * 100);
            }

            // Example: Peak 1.5 gives 150, which against MaxUnits 100 flags a work resource; other
            // types are never flagged but still update the peak.
            if ((found > res) && ((m_ParentResource.Type.ResourceType == MPPResourceTypeEnum.WORK)))
            {
                {
                    isover = true;
                    // The resource-wide flag is only ever set here, never cleared.
                    m_ParentResource.Overallocated.Bool = true;
                }
            }
            // Creates the resource peak on first use, then keeps the maximum seen across its
            // periods.
            if (m_ParentResource.Peak == null) m_ParentResource.Peak = new MPPPercent(m_ParentResource.m_file, found);

            if (found > m_ParentResource.Peak.Percent)
                m_ParentResource.Peak.Percent = found;

            return isover;
        }

        internal void CalculateFinishDate()
        {
            if (!m_IsFinishCalculated)
            {
                // Example: LastDuration 480 and Duration 960 put Finish 480 calendar units after
                // Start.
                m_Finish = m_Calendar.GetDate(m_Start, m_Duration - m_LastDuration);
                m_Overallocated = CalculateOverallocation();

                // Lets check for resource == null. In case if ResourceAssignment is Summary - then no resource and thus it doesn't get TPD record in resource TPD list
                if (m_ParentResource != null && !m_ParentResource.ParentFile.IsXML)
                {
                    // Periods with a resource in an XML file are added to no list.
                    m_ParentResource.TPDList.Add(this);
                }
                else if (m_ParentResource == null)
                {
                    // Without a resource the period is registered on the task's list.
                    m_ParentAssignment.Task.TPDList.Add(this);
                }
                // Set after registration so repeated calls never add the period twice.
                m_IsFinishCalculated = true;
            }
        }

        /// <summary>
        /// Sets only Start; Finish and the finished flag are untouched until CalculateFinishDate.
        /// </summary>
        internal void CalculateStartDate(System.DateTime _InitDate)
        {
            m_Start = m_Calendar.GetDate(_InitDate, m_LastDuration);
        }
    }
}
