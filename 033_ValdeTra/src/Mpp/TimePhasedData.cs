/*
 * Holds one time-phased value: its type, peak and minutes over a start to end range. The
 * constructor always sets Unit to 2.
 */
using System;

namespace ValdeTra.Mpp
{
    internal class TimePhasedData
    {
        internal DateTime startDate;
        internal DateTime endDate;
        internal double Minutes;
        internal int Type;
        internal int Unit;
        internal double Peak;

        internal TimePhasedData(int type, double peak, double minutes, DateTime start, DateTime end)
        {
            startDate = start;
            endDate = end;
            Minutes = minutes;
            Type = type;
            Unit = 2;
            Peak = peak;
        }
    }
}
