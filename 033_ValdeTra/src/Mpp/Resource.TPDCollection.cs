/*
 * Builds a resource's load profile from the time-phased entries of its assignments. Add and Remove
 * keep a list of paired start and finish events, one pair per assignment. ProcessIntervalItems
 * sorts the events and sweeps them in date order, keeping a running peak. Each stretch between
 * event dates where that peak is above zero becomes one combined TPD in the base collection.
 * GetIntervalPeak and GetIntervalOverallocation read those combined TPDs, so they reflect only
 * what the last sweep produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValdeTra.Mpp
{
    public class ResourceTPDCollection : TPDCollection
    {
        private Resource m_ParentResource;

        /// <summary>
        /// Holds two events per added TPD. Each event's Tag is its source TPD, which Remove uses to
        /// match by assignment.
        /// </summary>
        public List<ResourceIntervalItem> m_IntervalItems;

        internal Resource ParentResource
        {
            get { return m_ParentResource; }
        }

        internal ResourceTPDCollection(Resource _res)
        {
            m_ParentResource = _res;
            m_IntervalItems = new List<ResourceIntervalItem>();
        }

        /// <summary>
        /// Removing first makes Add a replacement: any events already held for the same
        /// ParentAssignment are dropped before the new start and finish pair goes in.
        /// </summary>
        public void Add(TPD _tpd)
        {
            Remove(_tpd);

            m_IntervalItems.Add(new ResourceIntervalItem(_tpd.Start, _tpd.Peak, IntervalItemTypes.Start, _tpd.IsDataPast, _tpd));
            m_IntervalItems.Add(new ResourceIntervalItem(_tpd.Finish, _tpd.Peak, IntervalItemTypes.Finish, _tpd.IsDataPast, _tpd));
        }

        public void Remove(TPD _tpd)
        {
            // Keeps only events whose source TPD belongs to another assignment. The combined TPDs
            // already built in the base collection stay as they are.
            m_IntervalItems = new List<ResourceIntervalItem>(m_IntervalItems.Where(x => ((TPD)x.Tag).ParentAssignment != _tpd.ParentAssignment).ToList());
        }

        public void ClearAll()
        {
            Clear();
            m_IntervalItems.Clear();
        }

        /// <summary>
        /// Example: A starts at 8 and ends at 12 with peak 1, and B starts at 10 and ends at 14
        /// with peak 0.5. The sweep emits 8–10 at 1, 10–12 at 1.5 and 12–14 at 0.5.
        /// </summary>
        public void ProcessIntervalItems()
        {
            if (m_IntervalItems.Count < 2)
                return;

            m_IntervalItems.Sort(new IntervalItemComparer());

            // The first event is counted here rather than in the loop, so the loop can begin at
            // index 1.
            double lastPeak = m_IntervalItems[0].PeakValue;
            DateTime lastDate = m_IntervalItems[0].DateValue;

            DateTime thisDate;

            TPD tpd;

            ResourceIntervalItem intervalItem;
            // These count the events that are currently open, split by whether they are past data.
            // A segment is marked past only when no non-past event is open.
            int isPastCount = 0;
            int isNotPastCount = 0;

            if (m_IntervalItems[0].IsDataPast)
            {
                isPastCount++;
            }
            else
            {
                isNotPastCount++;
            }

            for (int i = 1; i < m_IntervalItems.Count; i++)
            {
                intervalItem = m_IntervalItems[i];

                thisDate = intervalItem.DateValue;

                // No segment is made when two events share a date, so there are no zero-length
                // pieces. None is made for gaps where the running peak is zero.
                if (thisDate.Ticks > lastDate.Ticks && lastPeak > 0)
                {
                    tpd = new TPD(0, 0, 0, 0, lastPeak, false, m_ParentResource.ResourceCalendar, null, m_ParentResource);
                    tpd.Start = lastDate;
                    tpd.Finish = thisDate;
                    tpd.IsFinishCalculated = true;

                    // Overallocation is worked out only for segments that contain non-past load.
                    // Past-only segments are always reported as not overallocated.
                    if (isNotPastCount > 0)
                    {
                        tpd.IsDataPast = false;
                        tpd.Overallocated = tpd.CalculateOverallocation();
                    }
                    else
                    {
                        tpd.IsDataPast = true;
                        tpd.Overallocated = false;
                    }

                    base.Add(tpd);
                }

                lastDate = thisDate;

                if (intervalItem.Type == IntervalItemTypes.Start)
                {
                    lastPeak += intervalItem.PeakValue;

                    if (intervalItem.IsDataPast)
                    {
                        isPastCount++;
                    }
                    else
                    {
                        isNotPastCount++;
                    }
                }
                else
                {
                    lastPeak -= intervalItem.PeakValue;

                    if (intervalItem.IsDataPast)
                    {
                        isPastCount--;
                    }
                    else
                    {
                        isNotPastCount--;
                    }
                }
            }
        }
        public bool GetIntervalOverallocation(DateTime _start, DateTime _finish)
        {
            bool thingToReturn = false;

            foreach (TPD tpd in this)
            {
                // The overlap test is strict, so a segment that only touches _start or _finish at
                // an endpoint is skipped.
                if (tpd.Finish.Ticks <= _start.Ticks || tpd.Start.Ticks >= _finish.Ticks)
                    continue;

                if (tpd.Overallocated)
                {
                    thingToReturn = true;
                    break;
                }
            }
            return thingToReturn;
        }
        /// <summary>
        /// Returns the highest peak among the segments that overlap the range, or 0 when none
        /// overlap.
        /// </summary>
        public double GetIntervalPeak(DateTime _start, DateTime _finish)
        {
            double peak = 0;

            foreach (TPD tpd in this)
            {
                if (tpd.Finish.Ticks <= _start.Ticks || tpd.Start.Ticks >= _finish.Ticks)
                    continue;

                peak = Math.Max(peak, tpd.Peak);
            }
            return peak;
        }
    }

    public class ResourceIntervalItem : IntervalItem
    {
        private bool m_IsDataPast;
        private Object m_Tag;
        internal bool IsDataPast
        {
            get { return m_IsDataPast; }
            set { m_IsDataPast = value; }
        }

        internal Object Tag
        {
            get { return m_Tag; }
        }

        internal ResourceIntervalItem(DateTime _date, double _peak, IntervalItemTypes _type, bool _isPast)
        {
            m_DateValue = _date;
            m_PeakValue = _peak;
            m_Type = _type;
            m_IsDataPast = _isPast;
        }

        internal ResourceIntervalItem(DateTime _date, double _peak, IntervalItemTypes _type, bool _isPast, object _tag)
        {
            m_DateValue = _date;
            m_PeakValue = _peak;
            m_Type = _type;
            m_IsDataPast = _isPast;
            m_Tag = _tag;
        }
    }

    internal class ResourceAvailability
    {
        internal DateTime From;
        internal DateTime To;
        internal long Units;

        /// <summary>
        /// By default the window covers every date, from MinValue to MaxValue, with Units set to
        /// 100.
        /// </summary>
        internal ResourceAvailability()
        {
            From = DateTime.MinValue;
            To = DateTime.MaxValue;
            Units = 100;
        }
    }
}
