using ValdeTra.Mpp;

namespace ValdeTra.src.objects.project.enums
{
    /// <summary>
    /// The task fields the sort popover offers, by their field id.
    /// </summary>
    public enum LiteTaskField
    {
        COST = Column.TASK_COST,
        ID = Column.TASK_ID,
        PRIORITY = Column.TASK_PRIORITY,
        START = Column.TASK_START,
        FINISH = Column.TASK_FINISH
    }
}
