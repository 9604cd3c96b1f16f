namespace ValdeTra.Support
{
    /// <summary>
    /// The singular and plural label of a duration unit, such as "day" and "days".
    /// </summary>
    public class DurationTimeUnits
    {
        public DurationTimeUnits(string singular, string plural)
        {
            Singular = singular;
            Plural = plural;
        }

        public string Singular { get; }

        public string Plural { get; }
    }
}
