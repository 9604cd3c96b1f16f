/*
 * Holds a chart's time-axis settings: a unit, a date format code, a count, and an optional start
 * and finish. It supplies defaults, copying, value comparison and a hash built from all five
 * fields.
 */
using System;

namespace CylaNex.SharedModels.Models.ReportDefinition.VisualElements
{
    public class ChartTimescale : IDataDefinition
    {
        public ChartTimescaleUnits Units { get; set; }

        public int DateFormat { get; set; }

        public int Count { get; set; }

        public DateTime? Start { get; set; }

        public DateTime? Finish { get; set; }

        public ChartTimescale()
        {
            SetDefault();
        }

        public ChartTimescale(ChartTimescale sourceTimescale)
        {
            // A null source yields the same defaults as the parameterless constructor instead of
            // throwing.
            if (sourceTimescale == null)
            {
                this.SetDefault();
                return;
            }

            this.Units = sourceTimescale.Units;
            this.DateFormat = sourceTimescale.DateFormat;
            this.Count = sourceTimescale.Count;
            this.Start = sourceTimescale.Start;
            this.Finish = sourceTimescale.Finish;
        }

        public void SetDefault()
        {
            this.Units = ChartTimescaleUnits.Days;
            this.DateFormat = 26;
            this.Count = 1;
            this.Start = null;
            this.Finish = null;
        }

        /// <summary>
        /// A null other throws NullReferenceException on the first field access.
        /// </summary>
        public bool HaveTheSameValues(ChartTimescale other)
        {
            if (this.Units != other.Units)
                return false;

            if (this.DateFormat != other.DateFormat)
                return false;

            if (this.Count != other.Count)
                return false;

            // Nullable comparison: two unset values are equal, while an unset value and a set one
            // are not.
            if (this.Start != other.Start)
                return false;

            if (this.Finish != other.Finish)
                return false;

            return true;
        }
        public int GetDataDefinitionHashCode()
        {
            // Hashes the same five fields that HaveTheSameValues compares, so timescales it treats
            // as equal get equal hashes; an unset Start or Finish contributes 0.
            var hashCode = 17;
            hashCode = hashCode * 23 + this.Units.GetHashCode();
            hashCode = hashCode * 23 + this.DateFormat.GetHashCode();
            hashCode = hashCode * 23 + this.Count.GetHashCode();
            hashCode = hashCode * 23 + (Start.HasValue ? Start.GetHashCode() : 0);
            hashCode = hashCode * 23 + (Finish.HasValue ? Finish.GetHashCode() : 0);

            return hashCode;
        }
    }
}
