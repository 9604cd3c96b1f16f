namespace ValdeTra.Mpp
{
    /// <summary>
    /// Task field numbers of the fields an assignment row shares with its resource.
    /// </summary>
    public enum MppTaskField2
    {
        AssignmentUnits = Column.TASK_ASSIGNMENT_UNITS
    }
}
