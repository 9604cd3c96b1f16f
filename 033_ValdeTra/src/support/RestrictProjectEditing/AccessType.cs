namespace ValdeTra.support.RestrictProjectEditing
{
    /// <summary>
    /// What a restriction lets a user do with a field or a project.
    /// </summary>
    public enum AccessType
    {
        Undefined,
        Allowed,
        Forbidden,
        Locked,
        Unlocked,
        CanUnlock
    }
}
