/*
 * A list of TPD entries; addIntervals clears the list and leaves the given TPD as its only
 * element.
 */
using System.Collections.Generic;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Summary description for TPDCollection.
    /// </summary>
    public class TPDCollection : List<TPD>
    {
        private bool reprocess;

        private List<IntervalItem> m_Intervals = new List<IntervalItem>();

        public TPDCollection() { }

        internal void addIntervals(TPD tpd)
        {
            Clear();
            Add(tpd);
        }
    }
}
