using ValdeTra.Mpp;

namespace ValdeTra.schedule
{
    /// <summary>
    /// The task fields a SharePoint task list fills, as the task field numbers Task.SetField takes.
    /// </summary>
    public enum FieldTypeEnum
    {
        TASK_FIELD_TITLE = Column.TASK_NAME,
        TASK_FIELD_OUTLINE_LEVEL = Column.TASK_OUTLINE_LEVEL,
        TASK_FIELD_START_DATE = Column.TASK_START,
        TASK_FIELD_FINISH_DATE = Column.TASK_FINISH,
        TASK_FIELD_RESOURCE_NAMES = Column.TASK_RESOURCE_NAMES,
        TASK_FIELD_WORK = Column.TASK_WORK,
        TASK_FIELD_PHYSICAL_PERCENT_COMPLETE = Column.TASK_PHYSICAL_PERCENT_COMPLETE
    }
}
