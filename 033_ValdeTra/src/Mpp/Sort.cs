/*
 * Holds sort settings: three criteria with ascending flags, an alternate criterion, a class type,
 * and renumbering and resource-grouping options, with KeepOutlineStructure on by default.
 */
using ValdeTra.Support.Collections;

using System;

namespace ValdeTra.Mpp
{
    public class Sort
    {
        public int Sort_Criteria_1;
        public bool Sort_Criteria_1_Ascending;
        public int Sort_Criteria_2;
        public bool Sort_Criteria_2_Ascending;
        public int Sort_Criteria_3;
        public bool Sort_Criteria_3_Ascending;
        internal int Alternate_Criteria;
        internal bool Alternate_Criteria_Ascending;
        internal ClassType Type;
        internal bool PermanentlyRenumberTasks;
        internal bool PermanentlyRenumberResources;
        public bool KeepOutlineStructure = true;
        internal bool SortResourcesByProject;
        internal bool SortResourcesWithTheirAssignmentsByProject;

        public Sort()
        {
        }

        /// <summary>
        /// Returns mItems.Clone() without reordering it; none of the criteria fields are read here.
        /// </summary>
        internal ArrayList SortList(ArrayList mItems)
        {
            ArrayList mItems_returned = (ArrayList)mItems.Clone();
            return mItems_returned;
        }
    }
}
