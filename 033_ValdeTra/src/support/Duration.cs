using System.Globalization;

namespace ValdeTra.Support
{
    /// <summary>
    /// A typed amount of time: the number and the unit labels it was entered with.
    /// </summary>
    public class Duration
    {
        public Duration(float time, DurationTimeUnits timeUnits)
        {
            Time = time;
            TimeUnits = timeUnits;
        }

        public float Time { get; }

        public DurationTimeUnits TimeUnits { get; }

        /// <summary>
        /// The number followed by the singular label for 1 and the plural label otherwise; a
        /// bare number when the unit has no labels.
        /// </summary>
        public override string ToString()
        {
            string label = Time == 1 ? TimeUnits.Singular : TimeUnits.Plural;
            string number = Time.ToString(CultureInfo.CurrentCulture);
            return label == null ? number : number + " " + label;
        }
    }
}
