namespace ValdeTra.Mpp
{
    /// <summary>
    /// Task field IDs by name, as SetField takes them.
    /// </summary>
    public enum DataType
    {
        Name = Column.TASK_NAME,
        DURATION = Column.TASK_DURATION,
        START = Column.TASK_START,
        RESOURCE_NAMES = Column.TASK_RESOURCE_NAMES,
        OUTLINE_LEVEL = Column.TASK_OUTLINE_LEVEL,
        NOTES = Column.TASK_NOTES
    }

    public enum Field
    {
        Predecessor = Column.TASK_PREDECESSORS
    }
}
