namespace ValdeTra.Mpp
{
    /// <summary>
    /// Resource field numbers of the fields an assignment row shares with its task.
    /// </summary>
    public enum MppResourceField2
    {
        AssignmentUnits = Column.RESOURCE_ASSIGNMENT_UNITS
    }
}
