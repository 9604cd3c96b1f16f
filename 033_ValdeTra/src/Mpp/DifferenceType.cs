namespace ValdeTra.Mpp
{
    /// <summary>
    /// What differs between a cross-project link and the task it points to.
    /// </summary>
    public enum DifferenceType
    {
        Name,
        StartDate,
        FinishDate,
        Lag,
        FileNotFound,
        CreateExternal
    }
}
