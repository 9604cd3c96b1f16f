using System;

namespace ValdeTra.Mpp
{
    public static partial class MPPUtility
    {
        /// <summary>
        /// Work is stored as its raw value, one minute being 1000.
        /// </summary>
        public static void setWork(byte[] data, int offset, MPPWork work)
        {
            setDouble(data, offset, work == null ? 0 : work.MppValueRaw);
        }

        /// <summary>
        /// Costs are stored in hundredths of the currency unit.
        /// </summary>
        public static void setCost(byte[] data, int offset, MPPCost cost)
        {
            setDouble(data, offset, cost == null ? 0 : (double)(cost.Cost * 100));
        }

        /// <summary>
        /// Rates are stored as the amount per hour.
        /// </summary>
        public static void setRate(byte[] data, int offset, MPPRate rate)
        {
            setDouble(data, offset, rate == null ? 0 : (double)rate.Cost);
        }

        /// <summary>
        /// Units are stored as the percentage times 100, so 100 % is 10000.
        /// </summary>
        public static void setUnits(byte[] data, int offset, MPPPercent units)
        {
            setDouble(data, offset, units == null ? 0 : (double)(units.Percent * 100));
        }

        /// <summary>
        /// A duration field is stored as its value in tenths of a minute.
        /// </summary>
        public static void setDuration(byte[] data, int offset, MPPDuration duration)
        {
            setInt(data, offset, duration == null ? 0 : (int)Math.Round(duration.MppValue));
        }
    }
}
