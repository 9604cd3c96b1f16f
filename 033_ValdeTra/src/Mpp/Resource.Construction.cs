/*
 * Creates and configures a scheduling resource and works out figures from its assignments. Every
 * constructor runs Init to create the time-per-day list and the lookup tables. The constructor
 * then either fills a placeholder "Unassigned" resource with zeroed values or takes IDs from the
 * owning file. CalculateTPD gathers the daily time entries of assignments on active tasks into the
 * resource's own list. IsAvailable turns the resource calendar and the peak figure into minutes
 * for a date, and the rollup groups are built once and kept until a forced refresh.
 */
using System;
using System.Collections.Generic;

using ValdeTra.Support;
using ValdeTra.Support.Collections;
using System.Linq;
using ICloneable = ValdeTra.Support.Collections.ICloneable;


namespace ValdeTra.Mpp
{
    public partial class Resource : ICloneable, IDisposable
    {
        /// <summary>
        /// Assignments linked to this resource; addResourceAssignment keeps an assignment that is
        /// already present from being added twice.
        /// </summary>
        public ArrayList m_assignments = new ArrayList();

        public bool IsDisposed { get; private set; } = false;

        private List<IntervalItem> intervals = new List<IntervalItem>();

        #region Resource Groups
        public List<AssignmentsRollup> RollupAssignmentsGroup = new List<AssignmentsRollup>(10);
        internal List<Resource> Children = new List<Resource>();
        private bool m_IsCreatedByAGroupStyle = false;
        /// <summary>
        /// Set once CalculateRollups has run, so later calls return early unless forceRefresh is
        /// true.
        /// </summary>
        public bool m_Rollup_Calculated = false;
        public void CalculateRollups(bool forceRefresh = false)
        {

            if (m_Rollup_Calculated && !forceRefresh) return;

            // Clearing first keeps the list at exactly ten groups on a forced refresh, instead of
            // appending ten more.
            RollupAssignmentsGroup.Clear();

            // One rollup is built per level index, 0 through 9, matching the capacity of 10 given
            // to the list.
            for (int i = 0; i < 10; i++)
            {

                RollupAssignmentsGroup.Add(new AssignmentsRollup(this, i, false));
            }
            RollupLevel = 0;
            m_Rollup_Calculated = true;
        }

     
        #endregion

        public Resource()
        {
            Init();
        }

        public Resource(MPPFile mFile, bool Unassigned)
        {
            m_file = mFile;
            Init();

            // The placeholder gets ID and UniqueID of -1, a work type, zero costs and work, 100
            // percent max units and minimum actual and baseline dates. Created is the only field
            // set to the current time.
            if (Unassigned)
            {
                Name = "Unassigned";
                ID = UniqueID = -1;
                Type = new MPPResourceType(m_file, MPPResourceTypeEnum.WORK);
                Cost = new MPPCost(m_file, (long)0);
                Work = new MPPWork(m_file, (long)0);
                MaxUnits = new MPPPercent(m_file, 100);
                StandardRate = new MPPRate(m_file, 0d);
                OvertimeRate = new MPPRate(m_file, 0d);
                AccrueAt = new MPPAccrueAt(m_file, 0);
                CostPerUse = new MPPCost(m_file, (long)0);
                this.Group = "";
                ActualStart = new MPPDate(m_file, System.DateTime.MinValue);
                ActualFinish = new MPPDate(m_file, System.DateTime.MinValue);
                ActualCost = new MPPCost(m_file, (long)0);
                ActualWork = new MPPWork(m_file, (long)0);
                RemainingWork = new MPPWork(m_file, (long)0);
                Overallocated = new MPPBool(m_file, false);
                Initials = "";
                Code = "";
                Created = new MPPDate(m_file, System.DateTime.Now);
                LinkedFields = new MPPBool(m_file, false);
                Notes = "";
                Objects = 0;
                OvertimeWork = new MPPWork(m_file, (long)0);
                BaselineStart = new MPPDate(m_file, System.DateTime.MinValue);
                BaselineFinish = new MPPDate(m_file, System.DateTime.MinValue);
                BaselineWork = new MPPWork(m_file, (long)0);
                BaselineCost = new MPPCost(m_file, (long)0);
                PercentWorkComplete = new MPPPercent(m_file, 0);
                Cost1 = new MPPCost(m_file, (long)0);
                Cost2 = new MPPCost(m_file, (long)0);
                Cost3 = new MPPCost(m_file, (long)0);
                Cost4 = new MPPCost(m_file, (long)0);
                Cost5 = new MPPCost(m_file, (long)0);
                Cost6 = new MPPCost(m_file, (long)0);
                Cost7 = new MPPCost(m_file, (long)0);
                Cost8 = new MPPCost(m_file, (long)0);
                Cost9 = new MPPCost(m_file, (long)0);
                Cost10 = new MPPCost(m_file, (long)0);
            }
        }

        /// <summary>
        /// Every constructor calls this before anything else, so TPDList and the tables are never
        /// null after construction. TPDList is bound to this resource.
        /// </summary>
        private void Init()
        {
             TPDList = new ResourceTPDCollection(this);

            m_Highlighted = new ArrayList();
            m_ParentItem = new Hashtable();
            m_styles = new Hashtable();
        }



        internal Resource(MPPFile file)
        {
            m_file = file;
            Init();

            // IDs are taken from the file only when its matching auto flag is on; otherwise they
            // keep their defaults.
            if (file.AutoResourceUniqueID)
            {
                UniqueID = file.ResourceUniqueID;
            }
            if (file.AutoResourceID)
            {
                ID = file.ResourceID;
            }
        }

        #region Work Time Per Day
        /// <summary>
        /// Rebuilds from scratch: the list is cleared, each TPD of every assignment on an active
        /// task is added, and ProcessIntervalItems runs once after all items are in.
        /// </summary>
        public void CalculateTPD()
        {
            TPDList.ClearAll();
            foreach (ResourceAssignment ra in ResourceAssignments)
            {
                // The filter tests the assignment's task rather than the TPD, so an inactive task
                // skips all of its entries at once.
                foreach (TPD tpd in ra.TPDList.Where(tpd => ra.Task.IsActive))
                {
                    TPDList.Add(tpd);
                }
            }
            TPDList.ProcessIntervalItems();
        }
        #endregion Work Time Per Day

        /// <summary>
        /// A null resource counts as work, while IsCost and IsMaterial return false for it without
        /// reading Type.
        /// </summary>
        public bool IsWork()
        {
            return IsNull || Type.ResourceType == MPPResourceTypeEnum.WORK;
        }

        public bool IsCost()
        {
            return !IsNull && Type.ResourceType == MPPResourceTypeEnum.COST;
        }

        public bool IsMaterial()
        {
            return !IsNull && Type.ResourceType == MPPResourceTypeEnum.MATERIAL;
        }

        /// <summary>
        /// Checks with Resource Calendar and Peak availability when deciding how much of an allocation can be handled within _date.
        /// Returns # of minutes according to Resource Calendar and Peak availability.
        /// </summary>
        internal int IsAvailable(DateTime _date)
        {
            var available_from = AvailableFrom.Date;
            var available_to = AvailableTo.Date;

            // A bound with a year before 1984 is treated as open, so the start widens to MinValue
            // and the finish to MaxValue.
            if (available_from.Year < 1984)
            {
                available_from = DateTime.MinValue;
            }

            if (available_to.Year < 1984)
            {
                available_to = DateTime.MaxValue;
            }

            int retMinutes = 0;
            // Both bounds are inclusive but cut to midnight, while _date keeps its time of day. A
            // date outside the bounds, or a missing calendar, yields 0.
            if ((available_from.Ticks <= _date.Ticks) && (available_to.Ticks >= _date.Ticks))
            {
                if (ResourceCalendar != null)
                {
                    retMinutes = (int)(ResourceCalendar.getCalHours(_date).IntervalTotal * 60);
                    // Example: 7.5 calendar hours give 450 minutes, which are then scaled by
                    // Peak.Percent and truncated to int again.
                    retMinutes = (int)((decimal)retMinutes * Peak.Percent);
                }
            }
            return retMinutes;
        }

        #region ResourceAssignments
        public ResourceAssignment addResourceAssignment(ResourceAssignment ra)
        {
            // Contains uses Equals, so adding an assignment already present leaves the list
            // unchanged; the argument is returned either way.
            if (!m_assignments.Contains(ra))
                m_assignments.Add(ra);
            return ra;
        }
        #endregion ResourceAssignments
    }
}
