namespace ValdeTra.support.UserActivity
{
    /// <summary>
    /// The release an activity kind first appeared in; V19 entries are the ones older readers know.
    /// </summary>
    public enum ActivityEntryVersion
    {
        V19,
        V20
    }
}
