using System;
using ValdeTra.Mpp;

namespace ValdeTra
{
    /// <summary>
    /// Compares field values of any of the field types with each other and with the plain numbers,
    /// dates and texts that filters and sort keys hold.
    /// </summary>
    public static class MPPTypes
    {
        /// <summary>
        /// Returns -1, 0 or 1. A null sorts before any value. Amounts compare by number (work and
        /// durations in their stored units, so a day and eight hours are equal), dates by date,
        /// other values by their own order, else by their text.
        /// </summary>
        public static int Compare(object x, object y)
        {
            if (x == null || y == null)
                return x == null ? (y == null ? 0 : -1) : 1;

            double a = Amount(x), b = Amount(y);
            if (!double.IsNaN(a) && !double.IsNaN(b))
                return a.CompareTo(b);

            DateTime? d1 = AsDate(x), d2 = AsDate(y);
            if (d1.HasValue && d2.HasValue)
                return d1.Value.CompareTo(d2.Value);

            if (x is IComparable && x.GetType() == y.GetType())
                return Math.Sign(((IComparable)x).CompareTo(y));

            return Math.Sign(String.Compare(x.ToString(), y.ToString(), StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// The number a value shows (cost, work or duration in its units, percent, number) in Value,
        /// NaN when it has none; its text in RText.
        /// </summary>
        public static void GetValue(object obj, ref double Value, ref string RText)
        {
            Value = double.NaN;
            RText = obj == null ? "" : obj.ToString();
            if (obj is MPPWork)
                Value = (double)((MPPWork)obj).Work;
            else if (obj is MPPDuration)
                Value = (double)((MPPDuration)obj).Duration;
            else if (obj != null)
                Value = Amount(obj);
        }

        private static double Amount(object obj)
        {
            if (obj is MPPCost) return (double)((MPPCost)obj).Cost;
            if (obj is MPPRate) return (double)((MPPRate)obj).Cost;
            if (obj is MPPWork) return ((MPPWork)obj).MppValue;
            if (obj is MPPDuration) return ((MPPDuration)obj).MppValue;
            if (obj is MPPDurationVariance) return (double)((MPPDurationVariance)obj).Duration;
            if (obj is MPPPercent) return (double)((MPPPercent)obj).Percent;
            if (obj is MPPUnits) return (double)((MPPUnits)obj).Percent;
            if (obj is MPPNumber) return (double)((MPPNumber)obj).Number;
            if (obj is MPPBool) return ((MPPBool)obj).Bool ? 1 : 0;
            if (obj is bool) return (bool)obj ? 1 : 0;
            if (obj is Enum || obj is string || obj is char || obj is DateTime) return double.NaN;
            if (obj is IConvertible) return Convert.ToDouble(obj);
            return double.NaN;
        }

        private static DateTime? AsDate(object obj)
        {
            if (obj is MPPDate) return ((MPPDate)obj).Date;
            if (obj is DateTime) return (DateTime)obj;
            return null;
        }
    }
}
