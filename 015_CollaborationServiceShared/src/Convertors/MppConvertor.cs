/*
 * Converts an MPPFile's tasks, resources, resource assignments and header data into plain shared
 * model objects, and writes such models back into the same file. The Get methods walk AllTasks,
 * AllResources and AllResourceAssignments in list order and map each object to a model. Tasks,
 * parents, children and assignments are referred to by unique ID. UpdateMpp works in the other
 * direction. It first saves each task's Gantt row count and collapsed flag. It then clears the
 * three lists and rebuilds them in a fixed order: metadata, tasks, resources, assignments, then
 * extra task fields. Dictionaries filled by the earlier passes let the later passes find the new
 * objects by unique ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CollaborationService.Shared.Models;
using ValdeTra.Mpp;
using ValdeTra.support.SharedMPPFieldTypes;
using ValdeTra.Support.Collections;

namespace CollaborationService.Shared.Convertors
{
    /// <summary>
    /// The converter reads and rewrites only the MPPFile it is given. Calendars are never
    /// recreated; they are looked up by unique ID.
    /// </summary>
    public class MppConvertor
    {
        /// <summary>
        /// Marks an assignment model whose task or resource is not set. UpdateResourceAssignments
        /// skips any assignment that carries this value.
        /// </summary>
        private const int UnsetUniqueId = -1;
        /// <summary>
        /// Field type codes used by GetTaskOtherFields. Requesting either text code also pulls in
        /// its paired non-text code, so both values reach the caller.
        /// </summary>
        private const int TaskActualFinishField = 1283;
        private const int TaskActualStartField = 1284;
        private const int TaskActualFinishTextField = 1285;
        private const int TaskActualStartTextField = 1286;

        private readonly MPPFile _file;
        /// <summary>
        /// Re-read from _file on every use, so after UpdateMpp it returns the rebuilt task list
        /// rather than the old one.
        /// </summary>
        private ArrayList MppTasks => _file.AllTasks;

        /// <summary>
        /// Pauses undo registration on the shared file's undo manager. Nothing in this class clears
        /// the flag again.
        /// </summary>
        public MppConvertor(MPPFile file)
        {
            _file = file;
            _file.undoManager.IsRegisteringPaused = true;
        }

        /// <summary>
        /// Each part reads the file's current state. The metadata part includes the undo manager's
        /// CanUndo and CanRedo flags, which UpdateProjectMetaData does not write back.
        /// </summary>
        public ProjectModel GetProjectModel()
        {
            return new ProjectModel
            {
                ProjectMetaDataModel = GetProjectMetaDataModel(),
                TasksModel = GetTasksModel(),
                ResourcesModel = GetResourcesModel(),
                ResourceAssignmentsModel = GetResourceAssignmentsModel()
            };
        }

        /// <summary>
        /// Produces one TaskModel per entry of AllTasks, in list order. UpdateTasks' second pass
        /// matches models to new tasks by position, so this order must be kept when the models are
        /// sent back.
        /// </summary>
        public IEnumerable<TaskModel> GetTasksModel()
        {
            ArrayList mppTasks = MppTasks;
            var result = new List<TaskModel>(mppTasks.Count);
            foreach (Task mppTask in mppTasks)
            {
                List<BarStyleGanttChartEx> barStyleGanttChartExs = null;
                Dictionary<int, TextStyleEx> textStyleExs = null;
                // The Gantt chart Format is looked up under a key taken from the file's language
                // dictionary. Tasks without a Format there get null bar and text styles, and
                // UpdateTasks then leaves their styles alone.
                if (mppTask.Styles[mppTask.ParentFile.Lang.HPVDictionary["kView_Gantt_Chart"]] != null)
                {
                    var format = (Format)mppTask.Styles[mppTask.ParentFile.Lang.HPVDictionary["kView_Gantt_Chart"]];
                    ArrayList barStyles = format.BarStyles;
                    var textStyles = format.TextStyles;
                    // Cast throws InvalidCastException if any bar style is not a
                    // BarStyleGanttChartEx. Text style keys are converted to int to fill a typed
                    // dictionary.
                    barStyleGanttChartExs = barStyles.Cast<BarStyleGanttChartEx>().ToList();
                    textStyleExs = new Dictionary<int, TextStyleEx>();
                    foreach (var textStyle in textStyles)
                        textStyleExs.Add((int)textStyle.Key, (TextStyleEx)textStyle.Value);
                }

                // Wrapped values use ?. so a missing value becomes null. Predecessors, Successors,
                // Milestone, ResourceNames, HideBar and Rollup are read directly, so every task
                // must carry them. Children and ParentTaskUniqueId hold unique IDs, which
                // UpdateTasks resolves against the rebuilt tasks.
                result.Add(new TaskModel
                {
                    ID = mppTask.ID,
                    Work = mppTask.Work != null ? new SWork(mppTask.Work) : null,
                    Name = mppTask.Name,
                    Duration = mppTask.Duration != null ? new SDuration(mppTask.Duration) : null,
                    ScheduledDuration = mppTask.ScheduledDuration != null ? new SDuration(mppTask.ScheduledDuration) : null,
                    PercentComplete = mppTask.PercentComplete?.ToString(),
                    PercentWorkComplete = mppTask.PercentWorkComplete?.ToString(),
                    Start = mppTask.Start?.Date,
                    Finish = mppTask.Finish?.Date,
                    EarlyStart = mppTask.EarlyStart?.Date,
                    EarlyFinish = mppTask.EarlyFinish?.Date,
                    ActualStart = mppTask.ActualStart?.Date,
                    ActualFinish = mppTask.ActualFinish?.Date,
                    OutlineLevel = mppTask.OutlineLevel,
                    OutlineLevelOriginal = mppTask.OutlineLevelOriginal,
                    Summary = mppTask.Summary?.Bool,
                    UniqueID = mppTask.UniqueID,
                    VisibleID = mppTask.VisibleID,
                    Predecessors = mppTask.Predecessors.ToString(),
                    Successors = mppTask.Successors.ToString(),
                    UniqueIDPredecessors = mppTask.UniqueIDPredecessors?.ToString(),
                    UniqueIDSuccessors = mppTask.UniqueIDSuccessors?.ToString(),
                    Milestone = mppTask.Milestone.Bool,
                    ResourceNames = mppTask.ResourceNames.ToString(),
                    BarStyleGanttChartExs = barStyleGanttChartExs,
                    TextStyleExs = textStyleExs,
                    Children = mppTask.ChildTasks.Select(t => t.UniqueID).ToList(),
                    RecurringTask = mppTask.RecurringTask,
                    ConstraintDate = mppTask.ConstraintDate?.Date,
                    Type = mppTask.Type?.TaskType,
                    ConstraintType = mppTask.ConstraintType?.Type,
                    Splits = mppTask.GetSplitsArray(),
                    IsNull = mppTask.IsNull,
                    Recurring = mppTask.Recurring?.Bool,
                    Notes = mppTask.Notes,
                    WBS = mppTask.WBS,
                    CustomWBS = mppTask.CustomWBS,
                    StatusType = mppTask.Status?.StatusType,
                    Mode = mppTask.TaskMode?.TaskMode,
                    ManualDuration = mppTask.ManualDurationText,
                    ManualStart = mppTask.ManualStartText,
                    ManualFinish = mppTask.ManualFinishText,
                    CalendarId = mppTask.TaskCalendar?.UniqueID,
                    HideBar = mppTask.HideBar.Bool,
                    RollUp = mppTask.Rollup.Bool,
                    ParentTaskUniqueId = mppTask.ParentTask?.UniqueID,
                    TotalSlack = mppTask.TotalSlack != null ? new SDuration(mppTask.TotalSlack) : null,
                    Critical = mppTask.Critical?.Bool,
                    Hypelink = mppTask.Hyperlink,
                    Deadline = mppTask.Deadline?.Date,
                    IgnoreResourceCalendar = mppTask.IgnoreResourceCalendar?.Bool,
                    Active = mppTask.Active?.Bool,
                });
            }

            return result;
        }

        /// <summary>
        /// One ResourceModel per entry of AllResources. Type is read directly, so every resource
        /// must have one. MaxUnits is kept as its Percent value, and the calendar is kept only as
        /// its unique ID.
        /// </summary>
        public IEnumerable<ResourceModel> GetResourcesModel()
        {
            var mppResources = _file.AllResources;
            var result = new List<ResourceModel>(mppResources.Count);
            foreach (Resource resource in mppResources)
                result.Add(new ResourceModel
                {
                    UniqueId = resource.UniqueID,
                    Name = resource.Name,
                    EmailAddress = resource.EmailAddress,
                    IsNull = resource.IsNull,
                    MppResourceTypeEnum = resource.Type.ResourceType,
                    MaxUnits = resource.MaxUnits?.Percent,
                    CalendarId = resource.ResourceCalendar?.UniqueID,
                    MaterialLabel = resource.MaterialLabel,
                });
            return result;
        }

        /// <summary>
        /// Units is stored as its string form, which UpdateResourceAssignments passes back into the
        /// MPPPercent constructor. The calendar is kept only as its unique ID.
        /// </summary>
        public IEnumerable<ResourceAssignmentModel> GetResourceAssignmentsModel()
        {
            var mppResourceAssignments = _file.AllResourceAssignments;
            var result = new List<ResourceAssignmentModel>(mppResourceAssignments.Count);
            foreach (ResourceAssignment resourceAssignment in mppResourceAssignments)
            {
                result.Add(new ResourceAssignmentModel
                {
                    AssignmentUniqueID = resourceAssignment.AssignmentUniqueID,
                    TaskUniqueId = resourceAssignment.TaskUniqueId,
                    ResourceUniqueId = resourceAssignment.ResourceUniqueID,
                    Units = resourceAssignment.Units.ToString(),
                    Cost = resourceAssignment.Cost.Cost,
                    CalendarId = resourceAssignment.Calendar?.UniqueID,
                });
            }

            return result;
        }

        /// <summary>
        /// Captures the header values that UpdateProjectMetaData restores, plus the two undo flags,
        /// which are only reported.
        /// </summary>
        public ProjectMetaDataModel GetProjectMetaDataModel()
        {
            return new ProjectMetaDataModel
            {
                EarliestStart = _file.EarliestStart,
                ProjectHeaderFinishDate = _file.ProjectHeader.FinishDate,
                CanUndo = _file.undoManager.CanUndo,
                CanRedo = _file.undoManager.CanRedo,
            };
        }

        /// <summary>
        /// Returns one entry per task holding the values of the requested field codes. An empty
        /// request returns an empty list without touching the tasks.
        /// </summary>
        public List<TaskOtherFields> GetTaskOtherFields(IEnumerable<int> fieldTypes)
        {
            var result = new List<TaskOtherFields>();
            // The codes are copied into a new list so the paired codes below can be added without
            // changing the caller's sequence.
            var fieldTypesList = fieldTypes.ToList();
            if (fieldTypesList.Count <= 0)
                return result;

            // Example: a request of {1285} becomes {1285, 1283}. A request of {1285, 1283} stays
            // as it is, because the pair is already present.
            if (fieldTypesList.Contains(TaskActualFinishTextField) && !fieldTypesList.Contains(TaskActualFinishField))
            {
                fieldTypesList.Add(TaskActualFinishField);
            }

            if (fieldTypesList.Contains(TaskActualStartTextField) && !fieldTypesList.Contains(TaskActualStartField))
            {
                fieldTypesList.Add(TaskActualStartField);
            }

            ArrayList mppTasks = MppTasks;
            foreach (Task mppTask in mppTasks)
            {
                var taskOtherFields = new TaskOtherFields
                {
                    UniqueId = mppTask.UniqueID,
                    FieldTypeAndValues = new List<FieldTypeAndValue>()
                };
                // The entry is added before its values are filled. Every task therefore appears in
                // the result, even when none of its requested fields has a value.
                result.Add(taskOtherFields);
                foreach (var fieldType in fieldTypesList)
                {
                    // Fields whose value is null are left out, so a task's list can be shorter
                    // than the requested codes.
                    var taskPropertyValue = MPPFields.GetTaskPropertyValue(fieldType, mppTask);
                    if (taskPropertyValue != null)
                    {
                        // Falls back to the value's string form when no shared representation is
                        // returned. UpdateTaskOtherFields can parse that string back through
                        // CreateField.
                        var sharedObject = SharedMPPFieldUtils.GetSharedObject(taskPropertyValue) ?? taskPropertyValue.ToString();
                        taskOtherFields.FieldTypeAndValues.Add(new FieldTypeAndValue
                        {
                            FieldType = fieldType,
                            Value = sharedObject
                        });
                    }
                }
                
            }

            return result;
        }


        /// <summary>
        /// Replaces the file's tasks, resources and assignments with those in projectModel and then
        /// applies taskOtherFields. Gantt rows and collapsed state are not part of the model, so
        /// they are carried over from the old tasks by unique ID.
        /// </summary>
        public void UpdateMpp(ProjectModel projectModel, List<TaskOtherFields> taskOtherFields)
        {
            var dictRows = new Dictionary<int, int>();
            var dictCollapsed = new Dictionary<int, bool>();
            var uniqueIdToTask = new Dictionary<int, Task>();
            var uniqueIdToResources = new Dictionary<int, Resource>();
            var uniqueIdToCalendars = new Dictionary<int, MPXCalendar>();

            // Calendars are not cleared. They are indexed here so tasks, resources and assignments
            // can reattach to them by ID. If two calendars share an ID, the later one wins.
            foreach (MPXCalendar mpxCalendar in _file.Calendars)
            {
                uniqueIdToCalendars[mpxCalendar.UniqueID] = mpxCalendar;
            }
            
            // This capture must run before the lists are cleared below; otherwise the old row
            // counts and collapsed flags would be lost.
            foreach (Task mppTask in _file.AllTasks)
            {
                if (mppTask.Styles.ContainsKey(mppTask.ParentFile.Lang.HPVDictionary["kView_Gantt_Chart"]))
                    dictRows[mppTask.UniqueID] =
                        ((Format) mppTask.Styles[mppTask.ParentFile.Lang.HPVDictionary["kView_Gantt_Chart"]]).Rows;
                dictCollapsed[mppTask.UniqueID] = mppTask.Collapsed;
            }

            // Clearing the lists means each Update pass below builds new objects rather than
            // editing the old ones.
            _file.AllTasks.Clear();
            _file.AllResources.Clear();
            _file.AllResourceAssignments.Clear();

            // The order matters. UpdateResourceAssignments needs the task and resource maps filled
            // by the two passes before it. Extra fields come last, so their values overwrite
            // anything UpdateTasks set on the same properties.
            UpdateProjectMetaData(projectModel);
            UpdateTasks(projectModel, uniqueIdToTask, dictRows, dictCollapsed, uniqueIdToCalendars);
            UpdateResources(projectModel, uniqueIdToResources, uniqueIdToCalendars);
            UpdateResourceAssignments(projectModel, uniqueIdToTask, uniqueIdToResources, uniqueIdToCalendars);
            if (taskOtherFields != null && taskOtherFields.Any())
            {
                UpdateTaskOtherFields(taskOtherFields, uniqueIdToTask);
            }
        }

        /// <summary>
        /// Recreates each assignment on its task. Entries that are null, that carry UnsetUniqueId,
        /// or that name a task or resource not rebuilt in this update are skipped without error.
        /// </summary>
        private void UpdateResourceAssignments(ProjectModel projectModel, Dictionary<int, Task> uniqueIdToTask,
            Dictionary<int, Resource> uniqueIdToResources, Dictionary<int, MPXCalendar> uniqueIdToCalendars)
        {
            foreach (var mppResourceAssignment in projectModel.ResourceAssignmentsModel)
            {
                if (mppResourceAssignment == null)
                    continue;

                if (mppResourceAssignment.TaskUniqueId == UnsetUniqueId ||
                    mppResourceAssignment.ResourceUniqueId == UnsetUniqueId)
                {
                    continue;
                }
                if (!uniqueIdToTask.TryGetValue(mppResourceAssignment.TaskUniqueId, out var task))
                {
                    continue;
                }
                if (!uniqueIdToResources.TryGetValue(mppResourceAssignment.ResourceUniqueId, out var resource))
                {
                    continue;
                }

                // addResourceAssignment on the task creates the assignment object. Its ID, units,
                // cost and calendar are then copied from the model.
                var resourceAssignment = task.addResourceAssignment(resource);
                resourceAssignment.AssignmentUniqueID = mppResourceAssignment.AssignmentUniqueID;
                resourceAssignment.Units = new MPPPercent(_file, mppResourceAssignment.Units);
                resourceAssignment.Cost = new MPPCost(_file, mppResourceAssignment.Cost);
                // A calendar ID that matches no known calendar is ignored, and the assignment
                // keeps whatever calendar addResourceAssignment gave it.
                if (mppResourceAssignment.CalendarId.HasValue)
                {
                    if (uniqueIdToCalendars.ContainsKey(mppResourceAssignment.CalendarId.Value))
                    {
                        resourceAssignment.Calendar = uniqueIdToCalendars[mppResourceAssignment.CalendarId.Value];
                    }
                }
            }
        }

        /// <summary>
        /// Sets each listed field on the task with the matching unique ID; unknown IDs are skipped.
        /// The value is first converted with GetMPPObject. If that gives null, it is rebuilt from
        /// the value's string form. The result is stored only if it is not null and, when it is an
        /// MPPField, only if that field reports correct and inrange.
        /// </summary>
        public void UpdateTaskOtherFields(List<TaskOtherFields> taskOtherFields, Dictionary<int, Task> uniqueIdToTask)
        {
            foreach (var taskOtherField in taskOtherFields)
            {
                Task task;
                if (uniqueIdToTask.ContainsKey(taskOtherField.UniqueId))
                {
                    task = uniqueIdToTask[taskOtherField.UniqueId];
                }
                else
                {
                    continue;
                }

                foreach (FieldTypeAndValue fieldTypeAndValue in taskOtherField.FieldTypeAndValues)
                {
                    object mppObject = SharedMPPFieldUtils.GetMPPObject(_file, fieldTypeAndValue.Value, fieldTypeAndValue.FieldType, true);
                    // Date fields are rebuilt by parsing the string form of the converted object.
                    if (mppObject != null && GetFieldType.Task(fieldTypeAndValue.FieldType) == MPPFieldType.MPPDate)
                    {
                        // DateTime.Parse uses the current culture, so the converted object's
                        // string form must be readable in that culture or Parse throws
                        // FormatException.
                        mppObject = new MPPDate(_file, DateTime.Parse(mppObject.ToString()));
                    }
                    
                    // In this fallback the value is turned into a string with ToString, so a null
                    // value here throws NullReferenceException.
                    if (mppObject == null)
                    {
                        // Relation lists are parsed directly from their string form. Every other
                        // field type goes through CreateField for the task class.
                        if (GetFieldType.Task(fieldTypeAndValue.FieldType) == MPPFieldType.MPPRelationList)
                        {
                            mppObject = new MPPRelationList(_file, fieldTypeAndValue.Value.ToString(), null);
                        }
                        else
                            mppObject = MPPField.CreateField(_file, ClassType.Task, fieldTypeAndValue.FieldType, fieldTypeAndValue.Value.ToString(), true);
                    }
                    
                    if (mppObject != null)
                    {
                        // Objects that are not MPPFields are stored without any check. MPPFields
                        // must pass both flags, otherwise the task keeps its current value.
                        if (
                            (!(mppObject is MPPField) || (((MPPField) mppObject).correct && ((MPPField) mppObject).inrange))
                        )
                            MPPFields.SetTaskPropertyValue(fieldTypeAndValue.FieldType, task, mppObject);
                    }
                }
            }
        }


        /// <summary>
        /// Adds one new resource to the file per model and copies its fields. Each resource is
        /// recorded by unique ID for the assignment pass. If two models share an ID, both resources
        /// are added, but only the later one is reachable through the map.
        /// </summary>
        private void UpdateResources(ProjectModel projectModel, Dictionary<int, Resource> uniqueIdToResources, Dictionary<int, MPXCalendar> uniqueIdToCalendars)
        {
            foreach (var mppResourcesModel in projectModel.ResourcesModel)
            {
                var resource = _file.addResource();
                resource.UniqueID = mppResourcesModel.UniqueId;
                resource.Name = mppResourcesModel.Name;
                resource.EmailAddress = mppResourcesModel.EmailAddress;
                resource.IsNull = mppResourcesModel.IsNull;
                resource.Type = new MPPResourceType(_file, mppResourcesModel.MppResourceTypeEnum);
                // A missing MaxUnits is stored as null rather than as zero percent.
                resource.MaxUnits = !mppResourcesModel.MaxUnits.HasValue
                    ? null
                    : new MPPPercent(_file, mppResourcesModel.MaxUnits.Value);
                resource.MaterialLabel = mppResourcesModel.MaterialLabel;
                // A calendar ID that matches no known calendar leaves the resource's calendar as
                // addResource set it.
                if (mppResourcesModel.CalendarId.HasValue)
                {
                    if (uniqueIdToCalendars.ContainsKey(mppResourcesModel.CalendarId.Value))
                        resource.ResourceCalendar = uniqueIdToCalendars[mppResourcesModel.CalendarId.Value];
                }

                uniqueIdToResources[resource.UniqueID] = resource;
            }
        }

        /// <summary>
        /// Works in two passes. The first pass creates every task and copies its scalar fields. The
        /// second pass links predecessors, successors, parent and children. Links are made only
        /// after the pass so that a reference can point to a task that appears later in the model
        /// list.
        /// </summary>
        private void UpdateTasks(ProjectModel projectModel, Dictionary<int, Task> uniqueIdToTask,
            Dictionary<int, int> dictRows, Dictionary<int, bool> dictCollapsed,
            Dictionary<int, MPXCalendar> uniqueIdToCalendars)
        {
            // The file's unique ID and ID indexes are replaced with empty ones, so they end up
            // holding only the tasks rebuilt below.
            _file.TasksUniqueIDs = new SortedList();
            _file.TasksIDs = new ValdeTra.Support.Collections.SortedList<int, Task>();
            _file.allTasks?.Clear();

            foreach (TaskModel tasksModel in projectModel.TasksModel)
            {
                var task = _file.addTask();
                // InitFields runs before any field is set, so the values copied below are not
                // overwritten by defaults.
                task.InitFields(false);
                task.ID = tasksModel.ID;
                task.UniqueID = tasksModel.UniqueID;
                task.VisibleID = tasksModel.VisibleID;
                // The map is filled during this first pass. The second pass, the assignment pass
                // and UpdateTaskOtherFields all rely on it. If two models share a unique ID, the
                // later one wins.
                uniqueIdToTask[tasksModel.UniqueID] = task;

                task.Name = tasksModel.Name;

                if (tasksModel.Active.HasValue)
                    task.Active = new MPPBool(_file, tasksModel.Active.Value);
                
                if (tasksModel.Duration != null)
                    task.Duration = tasksModel.Duration.GetMPPDuration(_file);

                if (tasksModel.ScheduledDuration != null)
                    task.ScheduledDuration = tasksModel.ScheduledDuration.GetMPPDuration(_file);

                if (tasksModel.PercentComplete != null)
                    task.PercentComplete = new MPPPercent(_file, tasksModel.PercentComplete);

                if (tasksModel.PercentWorkComplete != null)
                    task.PercentWorkComplete = new MPPPercent(_file, tasksModel.PercentWorkComplete);

                task.Start = tasksModel.Start.HasValue ? new MPPDate(_file, tasksModel.Start.Value) : null;
                task.Finish = tasksModel.Finish.HasValue ? new MPPDate(_file, tasksModel.Finish.Value) : null;
                task.EarlyStart = tasksModel.EarlyStart.HasValue ? new MPPDate(_file, tasksModel.EarlyStart.Value) : null;
                task.EarlyFinish = tasksModel.EarlyFinish.HasValue ? new MPPDate(_file, tasksModel.EarlyFinish.Value) : null;
                task.OutlineLevel = tasksModel.OutlineLevel;
                task.OutlineLevelOriginal = tasksModel.OutlineLevelOriginal;

                task.Summary = tasksModel.Summary.HasValue ? new MPPBool(_file, tasksModel.Summary.Value) : null;
                if (tasksModel.Work != null)
                    task.Work = tasksModel.Work.GetMPPWork(_file);

                task.ActualStart = tasksModel.ActualStart.HasValue ? new MPPDate(_file, tasksModel.ActualStart.Value) : null;
                task.ActualFinish = tasksModel.ActualFinish.HasValue ? new MPPDate(_file, tasksModel.ActualFinish.Value) : null;

                // Milestone and ResourceNames are always set, since the model holds them as
                // non-null values.
                task.Milestone = new MPPBool(_file, tasksModel.Milestone);
                task.ResourceNames = new MPPTextList(tasksModel.ResourceNames);

                task.ConstraintDate = tasksModel.ConstraintDate.HasValue ? new MPPDate(_file, tasksModel.ConstraintDate.Value) : null;
                task.ConstraintType = tasksModel.ConstraintType.HasValue ? new MPPConstraintType(_file, tasksModel.ConstraintType.Value) : null;
                task.Type = tasksModel.Type.HasValue ? new MPPTaskType(_file, tasksModel.Type.Value) : null;
                task.SetSplitsArray(tasksModel.Splits);
                task.IsNull = tasksModel.IsNull;

                task.Recurring = tasksModel.Recurring.HasValue ? new MPPBool(_file, tasksModel.Recurring.Value) : null;
                task.RecurringTask = tasksModel.RecurringTask;
                task.Notes = tasksModel.Notes;
                task.SetComputedWBS(tasksModel.WBS);
                task.CustomWBS = tasksModel.CustomWBS;

                task.Assignment = tasksModel.Assignment.HasValue ? new MPPBool(_file, tasksModel.Assignment.Value) : null;
                task.Critical = tasksModel.Critical.HasValue ? new MPPBool(_file, tasksModel.Critical.Value) : null;
                // The one model value is written to all three hyperlink properties.
                task.Hyperlink = task.HyperlinkAddress = task.HyperlinkHref = tasksModel.Hypelink;

                task.Deadline = tasksModel.Deadline.HasValue ? new MPPDate(_file, tasksModel.Deadline.Value) : null;
                task.IgnoreResourceCalendar = tasksModel.IgnoreResourceCalendar.HasValue ? new MPPBool(_file, tasksModel.IgnoreResourceCalendar.Value) : null;
                if (tasksModel.CalendarId.HasValue)
                {
                    if (uniqueIdToCalendars.ContainsKey(tasksModel.CalendarId.Value))
                        task.TaskCalendar = uniqueIdToCalendars[tasksModel.CalendarId.Value];
                }
                
                // Rollup, HideBar, Status and TaskMode are changed in place rather than replaced,
                // so the task must already have these objects after InitFields.
                task.Rollup.Bool = tasksModel.RollUp;
                task.HideBar.Bool = tasksModel.HideBar;
                if (tasksModel.StatusType.HasValue)
                    task.Status.StatusType = tasksModel.StatusType.Value;
                if (tasksModel.Mode.HasValue)
                    task.TaskMode.TaskMode = tasksModel.Mode.Value;

                if (tasksModel.TotalSlack != null)
                    task.TotalSlack = tasksModel.TotalSlack.GetMPPDuration(_file);

                // The Gantt Format is rebuilt only when bar styles are present. TextStyleExs must
                // then be non-null too; GetTasksModel always sets both or neither.
                if (tasksModel.BarStyleGanttChartExs != null)
                {
                    task.Styles[task.ParentFile.Lang.HPVDictionary["kView_Gantt_Chart"]] = new Format();
                    ((Format) task.Styles[task.ParentFile.Lang.HPVDictionary["kView_Gantt_Chart"]]).BarStyles = new ArrayList(tasksModel.BarStyleGanttChartExs);
                    ((Format) task.Styles[task.ParentFile.Lang.HPVDictionary["kView_Gantt_Chart"]]).HasBarStyles = tasksModel.BarStyleGanttChartExs.Count > 0;
                    ((Format) task.Styles[task.ParentFile.Lang.HPVDictionary["kView_Gantt_Chart"]]).TextStyles = new Hashtable();
                    foreach (var textStyle in tasksModel.TextStyleExs)
                        ((Format) task.Styles[task.ParentFile.Lang.HPVDictionary["kView_Gantt_Chart"]]).TextStyles[textStyle.Key] = textStyle.Value;
                    ((Format) task.Styles[task.ParentFile.Lang.HPVDictionary["kView_Gantt_Chart"]]).HasTextStyles = tasksModel.TextStyleExs.Count > 0;
                }

                // The manual text fields are copied only for manually scheduled tasks. Other tasks
                // keep what InitFields gave them.
                if (tasksModel.Mode == MPPTaskModeEnum.MANUALLY_SCHEDULED)
                {
                    task.ManualDurationText = tasksModel.ManualDuration;
                    task.ManualStartText = tasksModel.ManualStart;
                    task.ManualFinishText = tasksModel.ManualFinish;
                }
                
                // Restores the collapsed flag captured in UpdateMpp. New tasks with no old
                // counterpart keep their default.
                if (dictCollapsed.ContainsKey(tasksModel.UniqueID))
                    task.Collapsed = dictCollapsed[tasksModel.UniqueID];

                // Only the first task seen for a given unique ID or ID is indexed. A duplicate is
                // still created and mapped, but the index will not find it.
                if (!_file.TasksUniqueIDs.ContainsKey(task.UniqueID))
                    _file.TasksUniqueIDs.Add(task.UniqueID, task);
                if (!_file.TasksIDs.ContainsKey(task.ID))
                    _file.TasksIDs.Add(task.ID, task);

                if (_file.allTasks != null)
                    _file.allTasks.Add(task.UniqueID, task);

                // Every task gets a Gantt Format, so that a row count captured in UpdateMpp has a
                // place to be restored.
                if (!task.Styles.Contains(task.ParentFile.Lang.HPVDictionary["kView_Gantt_Chart"]))
                {
                    task.Styles.Add(task.ParentFile.Lang.HPVDictionary["kView_Gantt_Chart"], new Format());
                }

                // The restored row count is written into whichever Format is present, including
                // one just built from the model's bar styles.
                if (dictRows.ContainsKey(task.UniqueID))
                    ((Format) task.Styles[task.ParentFile.Lang.HPVDictionary["kView_Gantt_Chart"]]).Rows =
                        dictRows[task.UniqueID];
            }

            // Relies on addTask having appended each new task to the cleared AllTasks list, so
            // that index i is the task built from the i-th model. Example: the third model links
            // the third task.
            int i = 0;
            foreach (TaskModel tasksModel in projectModel.TasksModel)
            {
                var task = (Task) _file.AllTasks[i++];
                task.Predecessors = new MPPRelationList(_file, tasksModel.Predecessors, null);
                task.Successors = new MPPRelationList(_file, tasksModel.Successors, null);
                // Parent and child lookups use the dictionary indexer, so a unique ID that no
                // model defines throws KeyNotFoundException.
                if (tasksModel.ParentTaskUniqueId.HasValue)
                    task.ParentTask = uniqueIdToTask[tasksModel.ParentTaskUniqueId.Value];

                if (tasksModel.UniqueIDPredecessors != null)
                    task.UniqueIDPredecessors = new MPPRelationList(_file, tasksModel.UniqueIDPredecessors, null);

                if (tasksModel.UniqueIDSuccessors != null)
                    task.UniqueIDSuccessors = new MPPRelationList(_file, tasksModel.UniqueIDSuccessors, null);

                foreach (int unqiueTaskChildren in tasksModel.Children)
                    task.addChildTask(uniqueIdToTask[unqiueTaskChildren]);
                // SetMetrics runs only after this task's relations, parent and children are set.
                task.SetMetrics(false, true);
            }

            // The task with unique ID 0 becomes the project task, so the models must include it.
            // ResetWBS follows once the whole hierarchy is linked.
            _file.ProjectTask = uniqueIdToTask[0];
            _file.ResetWBS();
        }

        /// <summary>
        /// Restores only the earliest start and the header finish date. The undo flags read by
        /// GetProjectMetaDataModel are not written back.
        /// </summary>
        private void UpdateProjectMetaData(ProjectModel projectModel)
        {
            _file.EarliestStart = projectModel.ProjectMetaDataModel.EarliestStart;
            _file.ProjectHeader.FinishDate = projectModel.ProjectMetaDataModel.ProjectHeaderFinishDate;
        }
    }
}
