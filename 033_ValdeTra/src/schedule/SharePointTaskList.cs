/*
 * Converts between SharePoint task list items and the tasks of an MPP project file held in _mFile,
 * which the second constructor sets. GenerateMppFromTaskList reads a JSON array of list items in
 * two passes. The first pass inserts each item as a task in the Gantt view and sets its fields.
 * The second pass finds those tasks again and links predecessors and successors. GenerateTasksJson
 * goes the other way, serializing each project task into one JSON string, and both directions read
 * the Has flags, ListItemEntityType and SiteUsers, which must be set first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;


namespace ValdeTra.schedule
    {
    public class SharePointTaskList
        {
        public class AssignedToId
            {
            public List<int> results { get; set; }
            }
        public class PredecessorsId
            {
            public List<int> results { get; set; }
            }
        public class MetaData
            {
            public string type;
            }
        /// <summary>
        /// Shape of one list item as GenerateTasksJson serializes it; property names become the
        /// JSON keys, and ParentIDId is nullable so it can be left out for tasks without a parent.
        /// </summary>
        public class TaskListItem
            {
            public MetaData __metadata {get;set;}
            public int Id {get;set;}
            public string Title {get;set; }
            public PredecessorsId PredecessorsId { get; set; }
            public AssignedToId AssignedToId { get; set; }
            public decimal PercentComplete { get; set; }
            public string StartDate { get; set; }
            public string DueDate { get; set; }
            public string Notes { get; set; }
            public string Work { get; set; }
            public int TaskUID { get; set; }
            public int ID { get; set; }
            public int? ParentIDId { get; set; }
            }

        public string Title;
        public string Url;
        public string AuthorizeUri;
        public string ListItemEntityType;
        public bool HasNotes;
        /// <summary>
        /// When set, items are sorted by TaskUID before import, tasks take TaskUID as their unique
        /// ID, and parent and predecessor references resolve to TaskUID instead of the list item
        /// ID.
        /// </summary>
        public bool HasTaskUid;
        public bool HasWork;
        public bool HasSprint; // Could just be Group or WBS Name, too
        public bool HasSprintFinish;
        public bool HasParentID;

        /// <summary>
        /// Maps a resource name to a SharePoint user id; GenerateTasksJson drops assignments whose
        /// resource name is not a key here.
        /// </summary>
        public Dictionary<string, int> SiteUsers;
        /// <summary>
        /// Rebuilt by each GenerateMppFromTaskList call, mapping each item's metadata uri to its
        /// metadata id.
        /// </summary>
        public Dictionary<string, string> TasksAPIUrls;


        public MPPFile _mFile;
        public SharePointTaskList()
            {
            }

        /// <summary>
        /// Refills AllTasks from a shallow copy of itself, so it ends up with the same tasks in the
        /// same order.
        /// </summary>
        public SharePointTaskList(MPPFile mFile)
            {
            _mFile = mFile;
            var origTasks = (ArrayList) mFile.AllTasks.Clone();
            _mFile.AllTasks.Clear();
            foreach (var task in origTasks)
                {
                _mFile.AllTasks.Add(task);
                }
            }

        /// <summary>
        /// Undo registration is paused for the whole import. Each item has its own try, so an item
        /// that throws keeps whatever was already set on its task, and the loop moves on to the
        /// next item.
        /// </summary>
        public void GenerateMppFromTaskList(JArray taskList)
            {
            UndoRedo undoManager = _mFile.undoManager;
            undoManager.IsRegisteringPaused = true;
            string str = _mFile.Lang.ValueForKey("kView_Gantt_Chart");
            ViewData gvd = (_mFile.Views.ContainsKey("Gantt Chart")) ? _mFile.Views["Gantt Chart"] : _mFile.Views[str];

            _mFile.DefaultSettings.DefaultTaskMode = MPPTaskModeEnum.MANUALLY_SCHEDULED;
            // Next insertion position; it advances for every item that reaches an insert, child
            // items included.
            int i = 0;


            JArray tempTaskList;
            try
                {
                // If any item lacks a TaskUID or holds null there, the cast throws while the
                // sorted array is built and the original order is used.
                tempTaskList = (HasTaskUid)
                    ? new JArray(taskList.OrderBy(task => (int) task["TaskUID"]))
                    : taskList;
                }
            catch (Exception ex)
                {
                tempTaskList = taskList;
                }


            TasksAPIUrls = new Dictionary<string, string>();
            foreach (JObject task in tempTaskList)
                {
                try
                    {
                    Task mppTask;

                    if (HasParentID &&
                        task["ParentID"].Type != JTokenType.Null &&
                        task["ParentID"]["Id"] != null)
                        {
                        // The parent is looked up by list item ID in the unsorted input; if none
                        // matches, First throws and the item is skipped.
                        var parentItem = taskList.First(item => (int) item["ID"] == (int) task["ParentID"]["Id"]);
                        int parentUniqueId = (HasTaskUid)
                               ? (int) parentItem["TaskUID"]
                               : (int) parentItem["ID"];

                        Task parentTask = _mFile.getTaskByUniqueID(parentUniqueId);
                        // A parent before the current position puts the child at the parent's ID
                        // plus its child count, e.g. ID 3 with 2 children gives 5; otherwise the
                        // current position is used.
                        if (parentTask.ID < i)
                            {
                            int afterTaskID = (parentTask.ID + parentTask.ChildTaskCount);
                            mppTask = gvd.InsertTask(afterTaskID);
                            }
                        else
                            {
                            mppTask = gvd.InsertTask(i);
                            }
                        mppTask.SetField((int) (FieldTypeEnum.TASK_FIELD_OUTLINE_LEVEL),
                            (parentTask.OutlineLevel + 1).ToString());
                        i++;
                        }
                    else
                        {

                        mppTask = gvd.InsertTask(i++);
                        mppTask.SetField((int) (FieldTypeEnum.TASK_FIELD_OUTLINE_LEVEL), "1");
                        }

                    mppTask.SetField((int) (FieldTypeEnum.TASK_FIELD_TITLE), task["Title"].ToString());

                    // Sets the unique ID to TaskUID so the second pass and child items can find
                    // this task by that value.
                    if (this.HasTaskUid && (task["TaskUID"].Type != JTokenType.Null))
                        mppTask.UniqueID = (int) task["TaskUID"];

                    // Only the calendar day is kept and the file's default start hour is applied,
                    // so with a default of 8 any start time becomes 08:00.
                    if (task["StartDate"].Type != JTokenType.Null)
                        {
                        DateTime mppDate = Convert.ToDateTime(task["StartDate"].ToString());
                        mppDate = mppDate.Date.AddHours(_mFile.DateTimeSettings.DefaultStartTimeAsDate.Hour);
                        mppTask.SetField((int) (FieldTypeEnum.TASK_FIELD_START_DATE), mppDate.ToString());
                        }

                    // The due date moves back one day before the default end hour is applied: with
                    // an end hour of 17, a due date on day 10 becomes day 9 at 17:00.
                    if (task["DueDate"].Type != JTokenType.Null)
                        {
                        DateTime mppDate = Convert.ToDateTime(task["DueDate"].ToString())
                            .Date;
                        mppDate = mppDate.AddDays(-1);
                        mppDate = mppDate.AddHours(_mFile.DateTimeSettings.DefaultEndTimeAsDate.Hour);
                        mppTask.SetField((int) (FieldTypeEnum.TASK_FIELD_FINISH_DATE), mppDate.ToString());
                        }

                    if (task["AssignedTo"].Type != JTokenType.Null &&
                        task["AssignedTo"]["results"] != null &&
                        task["AssignedTo"]["results"].HasValues)
                        {
                        // Joins the Title of each assigned user with commas, e.g. "A,B"; an empty
                        // result leaves the resource field unset.
                        string resources = string.Empty;
                        foreach (var t in task["AssignedTo"]["results"])
                            {
                            if (resources != string.Empty)
                                {
                                resources += ",";
                                }

                            resources += t["Title"].ToString();
                            }

                        if (resources != string.Empty)
                            mppTask.SetField((int) (FieldTypeEnum.TASK_FIELD_RESOURCE_NAMES), resources);
                        }

                    if (task["Work"] != null)
                        {
                        if (task["Work"].Type != JTokenType.Null)
                            mppTask.SetField((int) (FieldTypeEnum.TASK_FIELD_WORK), task["Work"].ToString());
                        }


                    if (task["PercentComplete"].Type != JTokenType.Null)
                    {
                        // The list stores progress as a fraction, so 0.25 is written as 25
                        // percent; zero is not written.
                        var compPer = (decimal)task["PercentComplete"];
                        if (compPer != 0)
                        {
                            compPer = compPer * 100;
                            mppTask.SetField((int)(FieldTypeEnum.TASK_FIELD_PHYSICAL_PERCENT_COMPLETE),
                                compPer + "%");
                        }
                    }


                    if (task["Notes"] != null)
                    {
                        if (task["Notes"].Type != JTokenType.Null)
                        {
                            if (!string.IsNullOrWhiteSpace(task["Notes"].ToString()))
                            {
                                MPPNote myNote = new MPPNote(task["Notes"].ToString(), false);
                                mppTask.Notes = myNote.RTFText;
                                mppTask.NotesText = myNote.PlainText;
                            }
                        }
                    }

                    // Dictionary.Add throws on a repeated uri, and the catch swallows it, so that
                    // task stays inserted but unrecorded.
                    TasksAPIUrls.Add(task["__metadata"]["uri"].ToString(), task["__metadata"]["id"].ToString());
                    }
                catch (Exception ex)
                    {

                    }
                }

            //end first pass
            i = 1;
            foreach (JObject task in tempTaskList)
                { // second pass
                try
                    {
                    // Without a usable TaskUID, the task is found by the item's position counted
                    // from 1, which i tracks.
                    Task mppTask = HasTaskUid && task["TaskUID"].Type != JTokenType.Null
                        ? _mFile.getTaskByUniqueID((int) task["TaskUID"])
                        : _mFile.getTaskByUniqueID(i);
                    i++;


                    if (task["PredecessorsId"].Type != JTokenType.Null)
                        {
                        if (task["PredecessorsId"]["results"].HasValues)
                            {
                            string predSeq = string.Empty;

                            foreach (var t in task["PredecessorsId"]["results"])
                                {
                                if (predSeq != string.Empty)
                                    {
                                    predSeq += ",";
                                    }

                                // Each predecessor id is a list item ID mapped to that item's
                                // TaskUID or ID: items 4 and 7 with TaskUID 12 and 15 give "12,15"
                                // for MPPRelationList to parse.
                                var predItem = taskList.First(item => (int) item["ID"] == (int) t);
                                var predecessorTask = (HasTaskUid)
                                    ? predItem["TaskUID"]
                                    : predItem["ID"];

                                predSeq += predecessorTask.ToString();
                                }

                            var predecessorRelations =
                                new MPPRelationList(_mFile, predSeq);
                            foreach (MPPRelation predRel in predecessorRelations)
                                {
                                // Each relation is mirrored on the predecessor task as a successor
                                // with the same duration and type, so both directions agree.
                                mppTask.Predecessors.add(predRel);
                                // now do successor link to this one
                                MPPRelation succRel = new MPPRelation(_mFile)
                                    {Duration = predRel.Duration, RelTask = mppTask, Type = predRel.Type};
                                predRel.RelTask.Successors.add(succRel);
                                }
                            }
                        }
                    }
                catch (Exception ex)
                    {
                    }
                }

            undoManager.IsRegisteringPaused = false;
            }
        // end GenerateMppFromTaskList



        public List<string> GenerateTasksJson()
        {
            // Returns one JSON string per task in AllTasks order; an exception outside the
            // predecessor try ends the call.
            List<string> tasksJson = new List <string>();
            try
                {
                MetaData md = new MetaData {type = ListItemEntityType};


                foreach (Task task in _mFile.AllTasks) // need to skip task 0, otherwise there's an exception.
                    {
                    if (task.UniqueID == 0)
                        {
                        continue;
                        }

                    // Manual tasks with placeholder dates get null dates, which are dropped from
                    // the output; other dates are written as midnight of their day in round-trip
                    // format. PercentComplete is divided by 100, the reverse of the import's
                    // scaling.
                    var tli = new TaskListItem
                        {
                        Id = task.ID,
                        ID = task.ID,
                        Title = task.Name,
                        StartDate = (task.IsManual && task.PlaceholderStart) ? null : task.Start?.Date.ToString("o"),
                        DueDate = (task.IsManual && task.PlaceholderFinish) ? null : task.Finish?.Date.ToString("o"),
                        Notes = task.NotesText,
                        Work = task.Work?.ToString(),
                        PercentComplete = task.PercentComplete.Percent/100,
                        TaskUID = task.UniqueID,
                        PredecessorsId = new PredecessorsId(),
                        AssignedToId = new AssignedToId(),
                        __metadata = md
                        };


                    // Predecessors are written as task IDs, and relations without a related task
                    // are skipped. If reading them throws, the IDs already collected are kept.
                    var preds = new List<int>();

                    if (task.Predecessors != null && task.Predecessors.Count > 0)
                        {
                        try
                            {
                            foreach (MPPRelation rel in task.Predecessors)
                                if (rel.RelTask != null)
                                    preds.Add(rel.RelTask.ID);
                            }
                        catch (Exception ex)
                            {
                            }
                        }

                    tli.PredecessorsId.results = preds;

                    // Top-level tasks, whose parent has ID 0, keep ParentIDId null so it is
                    // omitted.
                    if (task.ParentTask != null && task.ParentTask.ID != 0)
                        {
                        tli.ParentIDId = task.ParentTask.ID;
                        }


                    tli.AssignedToId.results = new List<int>();
                    foreach (ResourceAssignment assn in task.ResourceAssignments)
                        {
                        if (assn == null || assn.Resource == null)
                            {
                            continue;
                            }

                        // SiteUsers must be non-null once any task has an assigned resource.
                        if (SiteUsers.ContainsKey(assn.Resource.Name))
                            {
                            int? spId = SiteUsers[assn.Resource.Name];
                            if (spId.HasValue)
                                tli.AssignedToId.results.Add(spId.Value);
                            }
                        }


                    // Ignoring nulls leaves null dates, notes, work and ParentIDId out of the JSON
                    // instead of writing them as null.
                    var ss = new JsonSerializerSettings
                        {
                        NullValueHandling = NullValueHandling.Ignore,
                        MissingMemberHandling = MissingMemberHandling.Ignore
                        };

                    string dataBlock = JsonConvert.SerializeObject(
                        tli, ss);


                    tasksJson.Add(dataBlock);
                    }
                }
            catch
                {
                throw;
                }

            return tasksJson;
            }

        /// <summary>
        /// Builds the list item type name from Title: "my tasks" gives "SP.Data.MytasksListItem",
        /// uppercasing the first character and removing spaces from the rest. A null or blank title
        /// is returned unchanged.
        /// </summary>
        public string GetItemTypeForListTitle()
        {
            if (string.IsNullOrWhiteSpace(Title))
                return Title;
            return "SP.Data." + Title.Substring(0, 1).ToUpperInvariant() +
                   Title.Replace(" ", "").Substring(1) + "ListItem";
        }




        }

    }
