/*
 * Holds one point on a timeline, a date with a peak value and a Start or Finish type, and orders
 * such points. IntervalItemComparer sorts by date ticks, and at equal times puts a Start before a
 * Finish.
 */
using System;
using System.Collections.Generic;

namespace ValdeTra.Mpp
{
    public class IntervalItem
    {
        protected IntervalItemTypes m_Type;
        protected DateTime m_DateValue;
        protected double m_PeakValue;

        internal IntervalItemTypes Type { get => m_Type; set => m_Type = value; }
        internal DateTime DateValue { get => m_DateValue; set => m_DateValue = value; }
        internal double PeakValue { get => m_PeakValue; set => m_PeakValue = value; }

        internal IntervalItem() { }
        internal IntervalItem(DateTime _date, double _peak, IntervalItemTypes _type)
        {
            m_DateValue = _date;
            m_PeakValue = _peak;
            m_Type = _type;
        }
    }

    /// <summary>
    /// Two items at the same instant, one Start and one Finish, compare as Start first, so an
    /// interval beginning when another ends is ordered before that end.
    /// </summary>
    internal class IntervalItemComparer : IComparer<IntervalItem>
    {
        // sort by date first, then sort id's into start, finish
        public int Compare(IntervalItem x, IntervalItem y)
        {
            long first = x.DateValue.Ticks;
            long next = y.DateValue.Ticks;
            if (first > next)
            {
                return 1;
            }
            else if (first < next)
            {
                return -1;
            }


            // need to check for ties - start comes before finish
            IntervalItemTypes first_type = x.Type;
            IntervalItemTypes next_type = y.Type;
            if (first_type == IntervalItemTypes.Start && next_type == IntervalItemTypes.Finish)
            {
                return -1;
            }
            if (first_type == IntervalItemTypes.Finish && next_type == IntervalItemTypes.Start)
            {
                return 1;
            }

            // Same date with the same type, or any other type pairing, compares as equal.
            return 0;
        }
    }
}
