namespace ValdeTra.Mpp
{
    /// <summary>
    /// Whether a raw MPX duration value is a duration in tenths of a minute or work.
    /// </summary>
    public enum DurationType
    {
        MPPMinutes,
        Work
    }
}
