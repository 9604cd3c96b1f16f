namespace ValdeTra.src.util
{
    /// <summary>
    /// Date display formats by the pattern number OptionsViewDate keeps them under.
    /// </summary>
    public enum DateType
    {
        /// <summary>
        /// Day of the month alone ("28").
        /// </summary>
        dateTypeMFD = 13
    }
}
