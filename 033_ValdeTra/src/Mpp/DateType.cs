namespace ValdeTra.Mpp
{
    /// <summary>
    /// Date format IDs of Options / View / Date (OptionsViewDate.Patterns).
    /// </summary>
    public enum DateType
    {
        /// <summary>The day of the month alone ("30").</summary>
        dateTypeMFD = 13
    }
}
