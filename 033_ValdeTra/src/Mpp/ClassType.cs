namespace ValdeTra.Mpp
{
    /// <summary>
    /// Kind of item a view, filter, group or edit applies to; task 0 and resource 1 are the codes
    /// the file stores, -1 is none.
    /// </summary>
    public enum ClassType
    {
        NONE = -1,
        TASK = 0,
        RESOURCE = 1,
        ResourceAssignment = 2,
        PROJECT = 3,
        ReportClass = 4,
        None = NONE,
        No_Task = NONE,
        __Unknown = NONE,
        Task = TASK,
        task = TASK,
        Tasks = TASK,
        TASKS = TASK,
        CLASS_TASK = TASK,
        MPP_TASK = TASK,
        MPP_TASK_TYPE = TASK,
        ClassTypeTask = TASK,
        clTypeTask = TASK,
        CLASS_TYPE_TASK = TASK,
        Resource = RESOURCE,
        resource = RESOURCE,
        RESOURCES = RESOURCE,
        __Resource = RESOURCE,
        MPP_RESOURCE = RESOURCE,
        MPP_RESOURCE_TYPE = RESOURCE,
        MPPResource = RESOURCE,
        ClassTypeResource = RESOURCE,
        clTypeResource = RESOURCE,
        CLASS_TYPE_RESOURCE = RESOURCE,
        ttResource = RESOURCE,
        RClassResource = RESOURCE,
        MPP_ResourceAssignment_TYPE = ResourceAssignment,
        TaskAndAssignment = ResourceAssignment
    }
}
