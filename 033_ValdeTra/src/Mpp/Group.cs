/*
 * Turns a flat list of tasks or resources into a grouped list for one view. Each GroupBy row in
 * Rows is applied in turn (plus a fixed outline row when MaintainHierarchy is set), inserting
 * synthetic header tasks or resources ahead of their members and recording in the members'
 * ParentItem, keyed by the view name, the header they belong to. GroupList drives the passes: it
 * splits each pass's input at headers made by the previous pass and hands the runs between them to
 * GroupSubList, which buckets items by the row's GroupOn mode. Insert builds each header and
 * ComputeGroup rolls up its dates, cost and work from its members. GroupList must run first,
 * because it resets the UniqueID counter that gives headers their negative IDs and sets
 * Column_Titles, which Insert and ComputeGroup read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.Mpp;
using ValdeTra.Support;
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Holds one group definition (its rows and display flags) and applies it to item lists. When
    /// GroupAssignments is set, GroupList replaces Rows with a trimmed list, so that change stays
    /// on the instance.
    /// </summary>
    public class Group : ValdeTra.Support.Collections.ICloneable
    {
        /// <summary>
        /// Values are banded by tens per data kind. GroupSubList builds headers only for
        /// GroupOnEachValue, GroupOnInterval and GroupOnPct1_99; every other value yields an empty
        /// list.
        /// </summary>
        public enum GroupOn
        {
            GroupOnEachValue = 0,
            GroupOnInterval = 1,

            // Date
            GroupOnDateEachValue = 10,
            GroupOnDateMinute = 11,
            GroupOnDateHour = 12,
            GroupOnDateDay = 13,
            GroupOnDateWeek = 14,
            GroupOnDateThirdOfMonth = 15,
            GroupOnDateMonth = 16,
            GroupOnDateQtr = 17,
            GroupOnDateYear = 18,

            // Duration
            GroupOnDurationEachValue = 20,
            GroupOnDurationMinutes = 21,
            GroupOnDurationHours = 22,
            GroupOnDurationDays = 23,
            GroupOnDurationWeeks = 24,
            GroupOnDurationMonths = 25,

            // Outline
            GroupOnOutlineEachValue = 30,
            GroupOnOutlineLevel = 31,

            // Percent
            GroupOnPctEachValue = 40,
            GroupOnPctInterval = 41,
            GroupOnPct1_99 = 42,
            GroupOnPct1_50 = 43,
            GroupOnPct1_25 = 44,
            GroupOnPct1_10 = 45,

            // Text
            GroupOnTextEachValue = 50,
            GroupOnTextPrefix = 51
        };

        /// <summary>
        /// In the GroupOnInterval case, StartAt and Interval are read back by unboxing to int, so
        /// they must hold boxed ints there.
        /// </summary>
        public class GroupInterval
        {
            public GroupOn GroupOn;
            public object StartAt;
            public object Interval;
        }

        /// <summary>
        /// One grouping level. FieldName is a field id passed to the MPPFields lookups. FieldType
        /// is compared with TaskFieldType and AssignmentFieldType. Order false reverses the sorted
        /// header order. Interval.GroupOn picks the bucketing mode. Insert stores the row on each
        /// header as GroupStyle.
        /// </summary>
        public class GroupBy
        {
            public int FieldName;
            public int FieldType;
            public bool Order;
            public GroupInterval Interval;
            public TextStyle Style;
            public int CellBackground;
            public int Pattern;
            public bool ColorRGB;
        }

        /// <summary>
        /// Compared both with (int)Type and with GroupBy.FieldType to decide whether tasks or
        /// resources are being grouped.
        /// </summary>
        private const int TaskFieldType = 0;
        private const int AssignmentFieldType = 1;
        /// <summary>
        /// These field ids switch GroupSubList from value buckets to rebuilding the outline
        /// hierarchy. They also make Insert name headers after a summary task.
        /// </summary>
        private const int NamesField = 102;
        private const int GroupingDisplayNameField = 442;

        /// <summary>
        /// Together with a row's FieldType, decides between task and resource handling.
        /// </summary>
        public ClassType Type;
        public string Name;
        public string FullName;
        public string EnglishName;
        public int ID;
        public bool ShowInMenu;
        public bool ShowSummaryTasks;
        public bool MaintainHierarchy;
        /// <summary>
        /// When set, GroupList trims Rows before the passes and converts task headers into
        /// ResourceAssignment wrappers after them.
        /// </summary>
        public bool GroupAssignments;
        public ArrayList Rows;
        public bool IsRisk;
        /// <summary>
        /// Copied from the file at the start of GroupList; Insert and ComputeGroup iterate its
        /// column lists.
        /// </summary>
        private ColumnTitles Column_Titles;
        /// <summary>
        /// Header ID counter. GroupList resets it to 0 and each Insert decrements it, so headers
        /// get -1, -2, -3 and so on; any negative ID marks a header.
        /// </summary>
        private int UniqueID;

        /// <summary>
        /// Rows starts empty, so a new Group reports IsNoGroup as true.
        /// </summary>
        public Group()
        {
            Rows = new ArrayList();
        }

        /// <summary>
        /// True when the definition has no grouping rows.
        /// </summary>
        public bool IsNoGroup
        {
            get
            {
                return Rows.Count == 0;
            }
        }


        /// <summary>
        /// Applies every row to mItems and returns the grouped list. The result for one row becomes
        /// the input for the next, so later rows nest inside earlier headers. An empty input comes
        /// back at once, before Column_Titles is read. ViewName keys every ParentItem entry
        /// written, so several views can hold different parents for the same item.
        /// </summary>
        public ArrayList GroupList(ArrayList mItems, MPPFile mFile, String ViewName)
        {
            UniqueID = 0;

            ArrayList NewList = new ArrayList();
            ArrayList Groups1 = new ArrayList();
            ArrayList TList = new ArrayList();
            ArrayList NList = new ArrayList();

            // The passes reorder and clear NewList, so they work on the list returned by
            // mItems.Clone() rather than on mItems itself.
            NewList = (ArrayList)mItems.Clone();

            if (NewList.Count == 0)
                return NewList;

            object LastRow = null;

            int ID;
            object TheRow;

            Column_Titles = mFile.Column_Titles;
            int LastOutlineLevel = 1;

            // Clear out some values
            if (Rows.Count == 0)
            {
                // With no rows, the resources' parent entry for this view is set to null; task
                // entries are left as they are.
                if (Type == ClassType.RESOURCE)
                {
                    foreach (Resource R in mItems)
                    {
                        R.ParentItem[ViewName] = null;
                    }
                }
            }

            if (GroupAssignments)
            {
                // Keeps rows up to and including the first whose FieldType equals (int)Type and
                // drops the rest; if none matches, all rows stay. The trimmed list is stored back
                // into Rows.
                int taskOrResource = (int)Type;

                ArrayList grpRows = new ArrayList();

                foreach (GroupBy row in Rows)
                {
                    grpRows.Add(row);
                    if (row.FieldType == taskOrResource)
                    {
                    break;
                    }
                }

                Rows = grpRows;
            }

            bool isGroupingValues = false;

            List<GroupBy> rows = Rows.Cast<GroupBy>().ToList();
            // MaintainHierarchy adds the static outlineRow as a final pass, so the outline is
            // rebuilt inside the innermost groups. outlineRow is not in Rows, so Rows.IndexOf
            // returns -1 for it below.
            if (MaintainHierarchy)
                rows.Add(outlineRow);

            foreach (GroupBy Row in rows)
            {
                // Each pass consumes the previous pass's output and refills NewList.
                TList = (ArrayList)NewList.Clone();
                NewList.Clear();

                // Only the row at index Rows.Count - 2 makes GroupSubList expand resources into
                // their assignments. For example, with three rows only the second pass does; with
                // one row the flag is never set.
                if (GroupAssignments && Rows.IndexOf(Row) == Rows.Count - 2)
                    isGroupingValues = true;
                else
                     isGroupingValues = false;

                if (TList.Count > 0)
                {
                    // The first item tells whether the list holds headers yet. A non-negative ID
                    // means only real items, which is the case on the first pass; a negative ID
                    // means a header from an earlier pass leads the list. Here the first item is
                    // read as a Task, or else as a Resource.
                    object valueObj = TList[0];

                    if (valueObj is Task)
                        ID = ((Task)valueObj).UniqueID;
                    else
                        ID = ((Resource)valueObj).UniqueID;


                    if (ID >= 0)     // group contains only valid items
                    {
                        // No headers yet, so the whole list is grouped at outline level 1 with no
                        // parent.
                        Groups1 = GroupSubList(Row, TList, mFile, ViewName, 1, null, isGroupingValues);
                        NewList = (ArrayList)Groups1.Clone();
                    }
                    else
                    {
                        // Headers present: walk the list, collecting runs of real items and
                        // grouping each run under the header seen just before it. For example,
                        // [H-1, T5, T7, H-2, T9] groups T5 and T7 under H-1, copies H-2 through,
                        // then groups T9 under H-2 after the loop.
                        LastRow = TheRow = TList[0];

                        if (TheRow is Task)
                        {
                            // The level is taken once from the leading header and used for every
                            // run in this pass.
                            LastOutlineLevel = ((Task)TheRow).OutlineLevel + 1;
                        }

                        NList.Clear();

                        foreach (object row in TList)
                        {
                            // Assignments carry no ID here, so their task's UniqueID is used
                            // instead.
                            if (row is Task)
                                ID = ((Task)row).UniqueID;
                            else if (row is Resource)
                                ID = ((Resource)row).UniqueID;
                            else
                                ID = ((ResourceAssignment)row).Task.UniqueID;

                            if (ID >= 0)     // group contains only valid items
                            {
                                NList.Add(row);
                            }
                            else                                    // group contains an invalid item
                            {
                                if (NList.Count > 0)
                                {
                                    Groups1 = GroupSubList(Row, NList, mFile, ViewName, LastOutlineLevel, LastRow, isGroupingValues);
                                    NList.Clear();
                                    foreach (object AL in Groups1)
                                        NewList.Add(AL);
                                }

                                // A header is copied through unchanged and becomes the parent for
                                // the next run.
                                NewList.Add(row);

                                LastRow = row;
                            }
                        }

                        // Handle the last record

                        if (NList.Count > 0)
                        {
                            Groups1 = GroupSubList(Row, NList, mFile, ViewName, LastOutlineLevel, LastRow, isGroupingValues);
                            NList.Clear();
                            foreach (object AL in Groups1)
                                NewList.Add(AL);
                        }
                    }
                }
            } // foreach

            // After all passes, rebuilds the list for assignment grouping. Each Task in it becomes
            // a new ResourceAssignment tied to the most recent Resource, Resources pass through,
            // and existing assignments are hung under the last wrapper created.
            if (GroupAssignments)
            {
                ArrayList grpList = new ArrayList();
                ArrayList subList = new ArrayList();
                Resource lastResource = null;
                ResourceAssignment lastAssignment = null;

                // Maps each original row to the object that replaces it, so a wrapper's parent can
                // be looked up from its task's old parent. This relies on a parent appearing
                // before its children in NewList.
                Hashtable newParents = new Hashtable();

                foreach (object row in NewList)
                {
                    if (row is Task)
                    {
                        // The wrapper's view parent is the replacement recorded for the task's old
                        // view parent.
                        ResourceAssignment assignment = new ResourceAssignment(mFile, (Task)row, lastResource);
                        subList.Add(assignment);
                        grpList.Add(assignment);
                        lastAssignment = assignment;
                        assignment.ParentItem.Add(ViewName, newParents[((Task)row).ParentItem[ViewName]]);
                        newParents.Add(row, assignment);
                    }


                    if (row is Resource)
                    {
                        lastResource = (Resource)row;
                        // A new resource starts a new run of wrappers.
                        subList.Clear();
                        grpList.Add(row);
                        newParents.Add(row, row);
                    }

                    if (row is ResourceAssignment)
                    {
                        grpList.Add(row);
                        ResourceAssignment asgn = (ResourceAssignment)row;
                        asgn.ParentItem[ViewName] = lastAssignment;

                        // Every wrapper made since the last resource gets this assignment's
                        // time-phased lists. If several assignments follow, the last one's lists
                        // are what remain.
                        foreach (ResourceAssignment A in subList)
                        {
                            A.TPDList = asgn.TPDList;
                            A.TimePhasedAssignments = asgn.TimePhasedAssignments;
                            A.TimePhasedAssignmentsIntervals = asgn.TimePhasedAssignmentsIntervals;
                        }
                    }
                }

                // update any true subtasks
                Task root = mFile.getTaskByUniqueID(0);
                // GroupSubList marks top-level assignment tasks by making each its own parent.
                // Here that marker is turned back into the root task (UniqueID 0).
                foreach (Task T in mFile.AllTasks)
                {
                    if (T == T.ParentTask)
                        T.ParentTask = root;
                }

                NewList = grpList;
            }

            return NewList;
        }

        /// <summary>
        /// Groups one run of items by one row and returns headers interleaved with members.
        /// OutlineLevel is the header level used when pGroup is null, and pGroup is the header from
        /// an earlier pass that new headers hang under. mGroupAssignments is read only in the
        /// resource branch, where it swaps each resource for its assignments.
        /// </summary>
        private ArrayList GroupSubList(GroupBy mGroupBy, ArrayList mItems, MPPFile mFile, String ViewName, int OutlineLevel, object pGroup, bool mGroupAssignments)
        {
            ArrayList NewList = new ArrayList();
            Hashtable MappedResAssignment;
            ArrayList NewMappedList;

            // Only the GroupOn value picks the branch; the other row fields act inside it.
            switch (mGroupBy.Interval.GroupOn)
            {
                case GroupOn.GroupOnEachValue:
                    // Keys are matched ignoring case, so "Done" and "done" fall into one group,
                    // labelled with the spelling seen first.
                    MappedResAssignment = new Hashtable(StringComparer.OrdinalIgnoreCase);
                    NewMappedList = new ArrayList();
                    
                    String EmptyText = "No Value";
                    String Key = "";
                    String SortPrefix = "";

                    // Tasks are grouped when the view is a task view or the row is an assignment
                    // field; otherwise resources are.
                    if ((int)Type == TaskFieldType || mGroupBy.FieldType == AssignmentFieldType)
                    {
                        
                        // add summary tasks to assignment table
                        if ((mGroupBy.FieldName == NamesField || (mGroupBy.FieldType == AssignmentFieldType && mGroupBy.FieldName == GroupingDisplayNameField)))
                        {
                            // Maps each task to the first assignment seen for it. It is filled
                            // only for assignment rows, and is used later to reach the
                            // per-assignment parent slot and to swap tasks back to assignments.
                            Hashtable SUMTable = new Hashtable();
                            if (mGroupBy.FieldType == AssignmentFieldType)
                            {
                                ArrayList TasksList = new ArrayList();
                                // Reduces the assignments to their distinct tasks, in first-seen
                                // order. A task directly under the root is made its own parent;
                                // this marker is used below and undone at the end of GroupList.
                                foreach (ResourceAssignment A in mItems)
                                {
                                    if (!SUMTable.Contains(A.Task))
                                    {
                                        SUMTable.Add(A.Task, A);
                                        TasksList.Add(A.Task);
                                        if (A.Task != null && A.Task.ParentTask != null && A.Task.ParentTask.UniqueID == 0) A.Task.ParentTask = A.Task;
                                    }
                                }
                                mItems = TasksList;
                            }


                            Hashtable SumList = new Hashtable();
                            ArrayList TList = new ArrayList();
                            Task Tsk = null;

                            List<Task> GroupedFields =
                                new List<Task>();

                            // Add ONLY detail tasks into TList
                            foreach (Task T in mItems)
                            {
                                if (T.IsNull)
                                    continue;

                                // Un-grouping requires that summary tasks don't get regrouped
                                if (T.Summary.Bool && (mGroupBy.FieldType == TaskFieldType))
                                    continue; // So, skip this to make sure that we only get the detail tasks

                                TList.Add(T);

                            }

                            // Place the summary tasks into SumList
                            foreach (Task T in TList)
                            {
                                // Starts at the parent, or at the task itself when the parent is
                                // the root, and climbs until it reaches the root (UniqueID 0), a
                                // null parent or a self-parent. For T under S2 under S1 under the
                                // root, SumList gets S2 and S1; a self-parented top-level task
                                // adds only itself.
                                Tsk = ((T.ParentTask.UniqueID > 0) ? T.ParentTask : T);

                                while (Tsk != null && Tsk.UniqueID > 0)
                                {
                                    if (!SumList.Contains(Tsk.UniqueID))
                                    {
                                        SumList.Add(Tsk.UniqueID, Tsk);
                                    }

                                    if (Tsk == Tsk.ParentTask)
                                        break;

                                    Tsk = Tsk.ParentTask;
                                }
                            }

                            // Now build parent list
                            Hashtable ParentList = (Hashtable)SumList.Clone();
                            ArrayList STList = new ArrayList();
                            ArrayList MList = new ArrayList();

                            object LParent = pGroup;

                            // get ordered summary tasks for task ParentTask
                            foreach (Task T in TList)
                            {
                                STList.Clear();
                                Tsk = ((T.ParentTask.UniqueID > 0) ? T.ParentTask : T);

                                // Collects the ancestors not yet given a header, outermost first,
                                // and removes them from SumList so each summary gets one header.
                                // For sibling tasks T1 and T2 under S2 under S1, T1 yields [S1,
                                // S2] and T2 yields nothing.
                                while (Tsk != null && SumList.Contains(Tsk.UniqueID))
                                {
                                    STList.Insert(0, Tsk);
                                    SumList.Remove(Tsk.UniqueID);
                                    Tsk = Tsk.ParentTask;
                                }

                                // found summary tasks..  first or later
                                if (STList.Count > 0)
                                {
                                    LParent = pGroup;
                                }

                                foreach (Task T1 in STList) 
                                {
                                    MList.Clear();
                                    MList.Add(T1);

                                    // A top-level summary or a self-parented one hangs under
                                    // pGroup. A deeper one hangs under its parent's header,
                                    // falling back to pGroup when none is found.
                                    if (T1.OutlineLevel == 1)              // if top level of new summary tasks
                                    {
                                        LParent = pGroup;
                                    }
                                    else                                  // subsequent new summary tasks
                                    {
                                        if ((T1.UniqueID == T1.ParentTask.UniqueID))
                                            LParent = pGroup;
                                        else
                                            LParent = ParentList[T1.ParentTask.UniqueID];

                                        if (LParent == null)
                                            LParent = pGroup;
                                    }

                                    // The outline level counts from the summary task's own depth,
                                    // offset by the level this pass starts at.
                                    LParent = Insert(mFile, NewList, mGroupBy.FieldName, "", MList, T1.OutlineLevel + OutlineLevel - 1, LParent, ViewName, mGroupBy);
                                    // Records the header so this summary's sub-summaries and
                                    // detail tasks find it.
                                    ParentList[T1.UniqueID] = LParent;
                                    // For the names field, headers are gathered so their rollups
                                    // can be recomputed from their real children below.
                                    if (mGroupBy.FieldName == NamesField 
                                        && LParent is Task)
                                        GroupedFields.Add((Task)LParent);
                                }

                                // Finds the header for the task's own parent, or for the task
                                // itself when it sits directly under the root.
                                LParent = null;

                                if (T.ParentTask != null)
                                {
                                    Task ParentTask = T.ParentTask.UniqueID > 0 ? T.ParentTask : T;
                                    LParent = ParentList[ParentTask.UniqueID];
                                }

                                if (LParent != null)
                                {
                                    // Normal case: the task goes one level below its header. If
                                    // the view slot holds a Hashtable (made per assignment in the
                                    // resource branch), only the entry for this task's assignment
                                    // is updated.
                                    if (!(T == T.ParentTask))
                                    {
                                        T.OutlineLevel = ((Task)LParent).OutlineLevel + 1;
                                        if (T.ParentItem[ViewName] is Hashtable)
                                            ((Hashtable)T.ParentItem[ViewName])[SUMTable[T]] = LParent;
                                        else
                                            T.ParentItem[ViewName] = LParent;

                                        if (GroupedFields.Contains(LParent))
                                            ((Task)LParent).ChildTasks.Add(T);
                                    }
                                    else
                                    {
                                        // Self-parented task: it takes its own header's level and
                                        // parent and replaces that header in the list, so no
                                        // separate header is shown for it.
                                        T.OutlineLevel = ((Task)LParent).OutlineLevel;
                                        if (T.ParentItem[ViewName] is Hashtable
                                            && SUMTable[T] != null)
                                            ((Hashtable)T.ParentItem[ViewName])[SUMTable[T]] = ((Task)LParent).ParentItem[ViewName];
                                        else
                                            T.ParentItem[ViewName] = ((Task)LParent).ParentItem[ViewName];

                                        NewList.Remove(LParent);
                                    }
                                    // Only tasks that found a header are added; a task whose
                                    // ParentTask is null is not added to NewList.
                                    NewList.Add(T);
                                }
                            }



                            // Links each gathered header to its parent header. Rollups are then
                            // recomputed deepest level first, so a parent header sums children
                            // whose values are already final; ChildTasks is cleared afterwards.
                            foreach (Task T in GroupedFields)
                                if (T.ParentItem.ContainsKey(ViewName))
                                {
                                    object oParentTask = T.ParentItem[ViewName];
                                    if (oParentTask is Task && GroupedFields.Contains(oParentTask))
                                        ((Task)oParentTask).ChildTasks.Add(T);
                                }
                            foreach (Task T in
                                GroupedFields.OrderByDescending(x => x.OutlineLevel))
                            {
                                ComputeGroup(T, T.ChildTasks, mFile);
                                T.ChildTasks.Clear();
                            }


                            // Moves detail tasks ahead of headers that share their parent. For
                            // each pair, if the earlier entry is a summary or has a negative ID
                            // and the later one is a real detail task, the later one is moved into
                            // the earlier slot and the entries between shift down one. For [H, D]
                            // under one parent the result is [D, H].
                            Task[] TArray = (Task[])NewList.ToArray(typeof(Task));  // Convert To An Array

                            for (int c = 0; c < TArray.Length - 1; c++)
                            {
                                for (int r = c + 1; r < TArray.Length; r++)
                                {
                                    object earlierParents = null;
                                    object laterParents = null;

                                    // In the plain case earlierParents is the whole ParentItem
                                    // map, and the test compares the two maps' ViewName entries.
                                    // In the per-assignment case it is the parent object itself,
                                    // and the test passes only if that object is a Hashtable.
                                    if (TArray[c].ParentItem[ViewName] is Hashtable)
                                    {
                                        if (SUMTable[TArray[c]] != null)
                                            earlierParents = ((Hashtable)TArray[c].ParentItem[ViewName])[SUMTable[TArray[c]]];
                                    }
                                    else
                                        earlierParents = TArray[c].ParentItem;

                                    if (TArray[r].ParentItem[ViewName] is Hashtable)
                                    {
                                        if (SUMTable[TArray[r]] != null)
                                            laterParents = ((Hashtable)TArray[r].ParentItem[ViewName])[SUMTable[TArray[r]]];
                                    }
                                    else
                                        laterParents = TArray[r].ParentItem;

                                    bool test = !(earlierParents == null) && !(laterParents == null) && earlierParents is Hashtable && laterParents is Hashtable;
                                    test = test && ((Hashtable)earlierParents)[ViewName] == ((Hashtable)laterParents)[ViewName];

                                    if (test)
                                    {
                                        if ((TArray[c].Summary.Bool || TArray[c].UniqueID < 0) && (!TArray[r].Summary.Bool && TArray[r].UniqueID > 0))
                                        {
                                            Task T = TArray[r];

                                            for (int c1 = r; c1 > c; c1--)
                                            {
                                                TArray[c1] = TArray[c1 - 1];
                                            }

                                            TArray[c] = T;
                                        }
                                    }
                                }
                            }

                            NewList.Clear();

                            for (int c = 0; c < TArray.Length; c++)
                            {
                                NewList.Add(TArray[c]);
                            }

                            // For assignment rows, each task is swapped back for its assignment
                            // from SUMTable; headers have no assignment and stay as tasks.
                            if (mGroupBy.FieldType == AssignmentFieldType)
                            {
                                ArrayList TListMap = new ArrayList();

                                // Now load summary tasks into the list
                                foreach (Task T in NewList)
                                {
                                    if (SUMTable.Contains(T))
                                    {
                                        Task CTsk = null;

                                        // A summary task with an assignment gets an extra header,
                                        // a copy made by Insert, placed just before its
                                        // assignment. The assignment is then parented to that
                                        // header.
                                        if (T.Summary.Bool)
                                        {
                                            ArrayList grpList = new ArrayList();
                                            object _parent = null;

                                            grpList.Add(T);
                                            if (T.ParentItem[ViewName] is Hashtable)
                                                _parent = ((Hashtable)T.ParentItem[ViewName])[SUMTable[T]];
                                            else
                                                _parent = T.ParentItem[ViewName];
                                            CTsk = (Task)Insert(mFile, TListMap, mGroupBy.FieldName, "", grpList, T.OutlineLevel + OutlineLevel - 1, _parent, ViewName, mGroupBy);
                                        }

                                        ((ResourceAssignment)SUMTable[T]).ParentItem = (Hashtable)T.ParentItem.Clone();
                                        
                                        if (CTsk != null)
                                        {
                                            ((ResourceAssignment)SUMTable[T]).ParentItem[ViewName] = CTsk;
                                        }

                                        TListMap.Add(SUMTable[T]);
                                    }
                                    else
                                    {
                                        TListMap.Add(T);
                                    }
                                }

                                NewList = TListMap;
                            }



                        }
                        else  // Task Group by Values
                        {
                            foreach (Task T in mItems)
                            {
                                if (T.IsNull)
                                    continue;

                                // Summary tasks are skipped, so only detail tasks are bucketed.
                                if (T.Summary.Bool)
                                    continue;

                                object tObj = MPPFields.GetTaskPropertyValue(mGroupBy.FieldName, T);

                                // Null or empty values share the "No Value" bucket. Other values
                                // use the field's display text, and durations use their own
                                // ToString(true) text.
                                if (tObj == null || tObj.ToString() == String.Empty)
                                {
                                    Key = EmptyText;
                                }
                                else
                                {
                                    Key = T.GetTaskFieldText(mGroupBy.FieldName, T.ParentFile.OptionsViewDate.Default, T.ParentFile.Lang);

                                    // A boolean value puts a "0"/"1" in front of the sort key, so
                                    // false sorts before true. SortPrefix is never reset, so a
                                    // "No Value" key added after it gets the last prefix and one
                                    // added before it gets none; the strip below removes the prefix
                                    // only from keys that carry one.
                                    if (tObj is MPPBool)
                                        SortPrefix = Convert.ToByte(((MPPBool)tObj).Bool).ToString();
                                    else if (tObj is MPPDuration)
                                        Key = ((MPPDuration)tObj).ToString(true);
                                }

                                // The first item with a given key creates its bucket and records
                                // the label for sorting.
                                if (!MappedResAssignment.Contains(Key))
                                {
                                    MappedResAssignment.Add(Key, new ArrayList());
                                    NewMappedList.Add(SortPrefix + Key);
                                }

                                ((ArrayList)MappedResAssignment[Key]).Add(T);
                            }

                            ((List<object>)NewMappedList).Sort(new NamesComparer());

                            if (SortPrefix != String.Empty)
                            {
                                for (int c = 0; c < NewMappedList.Count; c++)
                                {
                                    // Removes the one-character sort prefix from prefixed keys, so
                                    // the keys match MappedResAssignment again.
                                    if (!MappedResAssignment.Contains(NewMappedList[c]))
                                        NewMappedList[c] = ((string)NewMappedList[c]).Remove(0, 1);
                                }
                            }

                            // Order false reverses the sorted labels, giving descending groups.
                            if (!mGroupBy.Order)
                                NewMappedList.Reverse();

                            // Each label produces a header at OutlineLevel under pGroup, followed
                            // by its members one level deeper with their view parent set to that
                            // header.
                            foreach (String s in NewMappedList)
                            {
                                object NTsk = Insert(mFile, NewList, mGroupBy.FieldName, s, (ArrayList)MappedResAssignment[s], OutlineLevel, pGroup, ViewName, mGroupBy);

                                foreach (Task T in (ArrayList)MappedResAssignment[s])
                                {
                                    T.ParentItem[ViewName] = NTsk;
                                    T.OutlineLevel = ((Task)NTsk).OutlineLevel + 1;
                                    NewList.Add(T);
                                }
                            }
                        }

                    }

                    else  // Resource Group by Values
                    {
                        foreach (Resource R in mItems)
                        {
                            if (R.IsNull)
                                continue;

                            // Resource values are keyed by their plain ToString text.
                            object tObj = MPPFields.GetResourcePropertyValue(mGroupBy.FieldName, R);

                            if (tObj == null || tObj.ToString() == String.Empty)
                            {
                                Key = EmptyText;
                            }
                            else
                            {
                                Key = tObj.ToString();
                            }

                            if (!MappedResAssignment.Contains(Key))
                            {
                                MappedResAssignment.Add(Key, new ArrayList());
                                NewMappedList.Add(Key);
                            }


                            ((ArrayList)MappedResAssignment[Key]).Add(R);
                        }

                        ((List<object>)NewMappedList).Sort(new NamesComparer());

                        // "No Value" is moved to the front after sorting; with Order false, the
                        // reversal then puts it last.
                        if (NewMappedList.Contains(EmptyText))
                        {
                            NewMappedList.Remove(EmptyText);
                            NewMappedList.Insert(0, EmptyText);
                        }

                        if (!mGroupBy.Order)
                            NewMappedList.Reverse();

                        foreach (String s in NewMappedList)
                        {
                            // When expanding to assignments, a group whose resources have no
                            // assignments gets no header at all.
                            if (mGroupAssignments)
                            {
                                bool isWork = false;
                                foreach (Resource T in ((ArrayList)MappedResAssignment[s]))
                                {
                                    if (T.ResourceAssignments.Count > 0)
                                    {
                                        isWork = true;
                                        break;
                                    }
                                }

                                if (!isWork)
                                    continue;
                            }

                            object NTsk = Insert(mFile, NewList, mGroupBy.FieldName, s, (ArrayList)MappedResAssignment[s], OutlineLevel, pGroup, ViewName, mGroupBy);


                            foreach (Resource R in (ArrayList)MappedResAssignment[s])
                            {
                                if (mGroupAssignments)
                                {
                                    ArrayList Group0 = new ArrayList();

                                    foreach (ResourceAssignment RsAs in R.ResourceAssignments)
                                    {
                                        // A task assigned to several resources can sit under
                                        // several headers, so its view slot becomes a Hashtable
                                        // from assignment to header. For a task assigned to R1 in
                                        // group A and to R2 in group B, the slot holds A's header
                                        // for R1's assignment and B's header for R2's.
                                        if (RsAs.Task.ResourceAssignments.Count > 1)
                                        {
                                            if (!(RsAs.Task.ParentItem[ViewName] is Hashtable))
                                                RsAs.Task.ParentItem[ViewName] = new Hashtable();

                                            if (((Hashtable)RsAs.Task.ParentItem[ViewName]).Contains(RsAs))
                                                ((Hashtable)RsAs.Task.ParentItem[ViewName])[RsAs] = NTsk;
                                            else
                                                ((Hashtable)RsAs.Task.ParentItem[ViewName]).Add(RsAs, NTsk);
                                        }
                                        else
                                            RsAs.Task.ParentItem[ViewName] = NTsk;

                                        Group0.Add((ResourceAssignment)RsAs);
                                    }

                                    // Orders the resource's assignments by their task's VisibleID,
                                    // ascending, using pairwise swaps before appending them. The
                                    // resource row itself is not added in this mode.
                                    ResourceAssignment[] Group1 = (ResourceAssignment[])Group0.ToArray(typeof(ResourceAssignment));

                                    for (int C = 0; C < Group1.Length - 1; C++)
                                        for (int r = C + 1; r < Group1.Length; r++)
                                            if (Group1[C].Task.VisibleID > Group1[r].Task.VisibleID)
                                            {
                                                ResourceAssignment RA = Group1[C];
                                                Group1[C] = Group1[r];
                                                Group1[r] = RA;
                                            }

                                    for (int i = 0; i < Group1.Length; i++)
                                    {
                                        NewList.Add(Group1[i]);
                                    }
                                }
                                else
                                {
                                    // Without assignment expansion, the resource itself goes under
                                    // the header.
                                    R.ParentItem[ViewName] = NTsk;
                                    NewList.Add(R);
                                }
                            }
                        }

                    } // Group by Values

                    break;

                case GroupOn.GroupOnInterval:
                    
                    // Buckets numeric task values into fixed-width ranges. Only task views are
                    // handled, so a resource list yields no rows.
                    Hashtable IList = new Hashtable();
                    ArrayList ISort = new ArrayList();

                    String Text = "";
                    String RText = "";
                    double Value = 0;

                    if (Type == ClassType.TASK)
                    {
                        foreach (Task T in mItems)
                        {
                            if (T.IsNull)
                                continue;

                            if (T.Summary.Bool)
                                continue;

                            object fieldValue = MPPFields.GetTaskPropertyValue(mGroupBy.FieldName, T);

                            // Items with no value or a NaN value are left out of every bucket and
                            // so out of the result.
                            if (fieldValue == null)
                                continue;

                            MPPTypes.GetValue(fieldValue, ref Value, ref RText);
                            if (!Double.IsNaN(Value))
                            {
                                // An interval of 0 is replaced by 1 and written back into the row,
                                // so the change stays on the GroupBy.
                                if ((int)mGroupBy.Interval.Interval == 0)
                                    mGroupBy.Interval.Interval = 1;

                                // Computes the bucket bounds. With Value 17, StartAt 10 and
                                // Interval 5: i1 is 7, i2 is 1, start is 15 and end is 19, giving
                                // "15-19". Division truncates toward zero, so Value 7 gives i1 -3
                                // and i2 0, and lands in "10-14". The value is truncated to int
                                // first.
                                int i1 = ((int)Value - ((int)mGroupBy.Interval.StartAt));
                                int i2 = (i1 / (int)mGroupBy.Interval.Interval);
                                int start = (i2 * (int)mGroupBy.Interval.Interval) + (int)mGroupBy.Interval.StartAt;
                                int end = start + (int)mGroupBy.Interval.Interval - 1;
                                Text = start.ToString() + "-" + end.ToString();

                                if (!IList.Contains(Text))
                                {
                                    IList.Add(Text, new ArrayList());
                                    ISort.Add(Text);
                                }
                                ((ArrayList)IList[Text]).Add(T);
                            }

                        }

                        ((List<object>)ISort).Sort(new NamesComparer());
                        // Labels are sorted as text with NamesComparer, then reversed when Order
                        // is false.
                        if (!mGroupBy.Order)
                            ISort.Reverse();

                        foreach (String s in ISort)
                        {

                            object NTsk = Insert(mFile, NewList, mGroupBy.FieldName, s, (ArrayList)IList[s], OutlineLevel, pGroup, ViewName, mGroupBy);

                            foreach (Task T in (ArrayList)IList[s])
                            {
                                T.ParentItem[ViewName] = NTsk;
                                T.OutlineLevel = ((Task)NTsk).OutlineLevel + 1;
                                NewList.Add(T);
                            }
                        }

                    } // Task



                    break;

                // These modes add nothing, so GroupSubList returns an empty list for them and the
                // items of that pass are missing from its result.
                case GroupOn.GroupOnDateEachValue:
                    break;

                case GroupOn.GroupOnDateMinute:
                    break;

                case GroupOn.GroupOnDateHour:
                    break;


                case GroupOn.GroupOnDateDay:
                    break;


                case GroupOn.GroupOnDateWeek:
                    break;


                case GroupOn.GroupOnDateThirdOfMonth:
                    break;


                case GroupOn.GroupOnDateMonth:
                    break;


                case GroupOn.GroupOnDateQtr:
                    break;


                case GroupOn.GroupOnDateYear:
                    break;


                case GroupOn.GroupOnDurationEachValue:
                    break;


                case GroupOn.GroupOnDurationMinutes:
                    break;


                case GroupOn.GroupOnDurationHours:
                    break;


                case GroupOn.GroupOnDurationDays:
                    break;


                case GroupOn.GroupOnDurationWeeks:
                    break;


                case GroupOn.GroupOnDurationMonths:
                    break;


                case GroupOn.GroupOnOutlineEachValue:
                    break;


                case GroupOn.GroupOnOutlineLevel:
                    break;


                case GroupOn.GroupOnPctEachValue:
                    break;


                case GroupOn.GroupOnPctInterval:
                    break;


                case GroupOn.GroupOnPct1_99:

                    // Three fixed buckets chosen by MPPTypes.Compare: equal to 0, below 100, and
                    // the rest. For example, 0 goes to "0%", 45 to "1% - 99%" and 100 to "100%".
                    ArrayList[] P = new ArrayList[3];
                    for (int i = 0; i < P.Length; i++)
                    {
                        P[i] = new ArrayList();
                    }

                    if (Type == ClassType.TASK)
                    {
                        foreach (Task T in mItems)
                        {
                            if (T.IsNull)
                                continue;

                            if (T.Summary.Bool)
                                continue;

                            object fieldValue = MPPFields.GetTaskPropertyValue(mGroupBy.FieldName, T);

                            if (MPPTypes.Compare(fieldValue, 0) == 0)
                            {
                                P[0].Add(T);
                            }
                            else if (MPPTypes.Compare(fieldValue, 100) == -1)
                            {
                                P[1].Add(T);
                            }
                            else
                            {
                                P[2].Add(T);

                            }
                        }

                        // Empty buckets get no header. Headers come out in the fixed order 0%,
                        // 1%-99%, 100%, and Order is not consulted.
                        if (P[0].Count > 0)
                        {
                            object NTsk = Insert(mFile, NewList, mGroupBy.FieldName, "0%", P[0], OutlineLevel, pGroup, ViewName, mGroupBy);

                            foreach (Task T in P[0])
                            {
                                T.ParentItem[ViewName] = NTsk;
                                T.OutlineLevel = ((Task)NTsk).OutlineLevel + 1;
                                NewList.Add(T);
                            }
                        }


                        if (P[1].Count > 0)
                        {
                            object NTsk = Insert(mFile, NewList, mGroupBy.FieldName, "1% - 99%", P[1], OutlineLevel, pGroup, ViewName, mGroupBy);

                            foreach (Task T in P[1])
                            {
                                T.ParentItem[ViewName] = NTsk;
                                T.OutlineLevel = ((Task)NTsk).OutlineLevel + 1;
                                NewList.Add(T);
                            }
                        }


                        if (P[2].Count > 0)
                        {
                            object NTsk = Insert(mFile, NewList, mGroupBy.FieldName, "100%", P[2], OutlineLevel, pGroup, ViewName, mGroupBy);

                            foreach (Task T in P[2])
                            {
                                T.ParentItem[ViewName] = NTsk;
                                T.OutlineLevel = ((Task)NTsk).OutlineLevel + 1;
                                NewList.Add(T);
                            }
                        }

                    } // Task
                    else // Resource
                    {
                        // Resources use the same buckets; unlike tasks, their OutlineLevel is not
                        // set.
                        foreach (Resource R in mItems)
                        {
                            if (R.IsNull)
                                continue;

                            object fieldValue = MPPFields.GetResourcePropertyValue(mGroupBy.FieldName, R);

                            if (MPPTypes.Compare(fieldValue, 0) == 0)
                            {
                                P[0].Add(R);
                            }
                            else if (MPPTypes.Compare(fieldValue, 100) == -1)
                            {
                                P[1].Add(R);
                            }
                            else
                            {
                                P[2].Add(R);

                            }
                        }

                        if (P[0].Count > 0)
                        {
                            object NRsc = Insert(mFile, NewList, mGroupBy.FieldName, "0%", P[0], OutlineLevel, pGroup, ViewName, mGroupBy);

                            foreach (Resource R in P[0])
                            {
                                R.ParentItem[ViewName] = NRsc;
                                NewList.Add(R);
                            }
                        }

                        if (P[1].Count > 0)
                        {
                            object NRsc = Insert(mFile, NewList, mGroupBy.FieldName, "1% - 99%", P[1], OutlineLevel, pGroup, ViewName, mGroupBy);

                            foreach (Resource R in P[1])
                            {
                                R.ParentItem[ViewName] = NRsc;
                                NewList.Add(R);
                            }
                        }


                        if (P[2].Count > 0)
                        {
                            object NRsc = Insert(mFile, NewList, mGroupBy.FieldName, "100%", P[2], OutlineLevel, pGroup, ViewName, mGroupBy);

                            foreach (Resource R in P[2])
                            {
                                R.ParentItem[ViewName] = NRsc;
                                NewList.Add(R);
                            }
                        }

                    } // Resource
                    break;


                // Like the other modes with no handling, these return an empty list.
                case GroupOn.GroupOnPct1_50:
                    break;


                case GroupOn.GroupOnPct1_25:
                    break;


                case GroupOn.GroupOnPct1_10:
                    break;


                case GroupOn.GroupOnTextEachValue:
                    break;


                case GroupOn.GroupOnTextPrefix:
                    break;

            }

            return NewList;
        }


        /// <summary>
        /// Creates one header for mGroup, appends it to mItems and returns it. Each call takes the
        /// next negative ID from the UniqueID counter. The resource branch and the two name
        /// branches read mGroup[0], and every caller passes a non-empty group.
        /// </summary>
        private object Insert(MPPFile mFile, ArrayList mItems, int FieldID, String mValue, ArrayList mGroup, int OutlineLevel, object pGroup, String ViewName, GroupBy mGroupBy)
        {
            object Grp = null;
            UniqueID--;

            // A task header is made when the view is a task view or the row is an assignment
            // field, the same test GroupSubList uses.
            if ((int)Type == TaskFieldType || mGroupBy.FieldType == AssignmentFieldType)       // Task Group
            {
                Task Tsk = new Task();
                Tsk.m_parentfile = mFile;

                // For display-name assignment rows, the header copies every task column from the
                // first member, then that member's Metrics dates, and is named after the member's
                // outline number and name.
                if (mGroupBy.FieldType == AssignmentFieldType && mGroupBy.FieldName == GroupingDisplayNameField)
                {
                    // create summary task containing copy of first task in group
                    for (int i = 0; i < Column_Titles.TASK_COLUMNS.Count; i++)
                    {
                        object test = MPPFields.GetTaskPropertyValue(i, (Task)mGroup[0]);
                        MPPFields.SetTaskPropertyValue(i, Tsk, test);
                    }
                    Task T = (Task)mGroup[0];
                    Tsk.Metrics.Start = T.Metrics.Start;
                    Tsk.Metrics.Finish = T.Metrics.Finish;
                    Tsk.Name = T.OutlineNumber + " " + T.Name;
                }
                else if (mGroupBy.FieldName == NamesField)
                {
                    // For the names field, the header takes only the summary task's outline number
                    // and name.
                    Task T = (Task)mGroup[0];
                    Tsk.Name = T.OutlineNumber + " " + T.Name;
                }
                else
                {
                    // Create group name based on column chooser custom name if exist
                    String colName = "";
                    // Other rows are named "column: value", using the column's custom name when
                    // the file defines one for this field.
                    if (mFile.ColumnsTask.ContainsKey(FieldID))
                    {
                        ColumnTitle ct = mFile.ColumnsTask[FieldID];
                        colName = ct.HasCustom ? ct.CustomName : ct.Name;
                    }
                    else
                    {
                        // Without a ColumnsTask entry, the title comes from the file's
                        // Column_Titles, indexed by FieldID.
                        colName = mFile.Column_Titles.TASK_COLUMNS[FieldID];
                    }

                    Tsk.Name = colName + ": " + mValue;
                }
                // A Task parent sets the level one deeper than the parent. A parent that is not a
                // Task, such as a resource header, gives level 2. The OutlineLevel argument is
                // used only when there is no parent.
                if (pGroup != null)
                {
                    if (pGroup is Task)
                    {
                        Tsk.OutlineLevel = ((Task)pGroup).OutlineLevel + 1;
                    }
                    else
                    {
                        Tsk.OutlineLevel = 2;
                    }
                }
                else
                {
                    Tsk.OutlineLevel = OutlineLevel;
                }

                Tsk.ParentItem[ViewName] = pGroup;
                // The negative ID set here is how GroupList and GroupSubList tell headers apart
                // from real items.
                Tsk.VisibleID = Tsk.UniqueID = UniqueID;

                Tsk.GroupStyle = mGroupBy;
                Tsk.IsCreatedByAGroupStyle = true;
                // Rolls up the members before the header is appended to mItems, so the header sits
                // ahead of the members the caller adds next.
                ComputeGroup(Tsk, mGroup.Cast<Task>().ToList(), mFile);
                mItems.Add(Tsk);
                Grp = Tsk;

            }
            else                                  // Resource Group
            {
                Resource R = new Resource();
                R.m_file = mFile;
                // The resource header starts as a copy of every column of the first member.
                for (int i = 0; i < Column_Titles.RESOURCE_COLUMNS.Count; i++)
                {
                    object test = MPPFields.GetResourcePropertyValue(i, (Resource)mGroup[0]);
                    MPPFields.SetResourcePropertyValue(i, R, test);
                }

                // The name is set only when the field has a key; otherwise the first member's
                // copied name stays.
                if (ColumnTitles.RESOURCE_COLUMNS_KEYS[FieldID] != null)
                {
                    R.Name = Column_Titles.RESOURCE_COLUMNS[FieldID] + ": " + mValue;
                }

                bool FirstRecord = true;
                bool resWork = false;

                // Every member after the first adds its MPPWork columns into the header's totals;
                // other columns are written back unchanged. Any work resource among the members
                // makes the header a work resource.
                foreach (Resource T in mGroup)
                {
                    if (T.IsWork())
                        resWork = true;

                    if (!FirstRecord)
                    {
                        for (int i = 0; i < Column_Titles.RESOURCE_COLUMNS.Count; i++)
                        {
                            object memberValue = MPPFields.GetResourcePropertyValue(i, T);
                            object totalValue = MPPFields.GetResourcePropertyValue(i, R);

                            if (memberValue is MPPWork && totalValue is MPPWork)
                            {
                                MPPWork W = (MPPWork)totalValue;
                                W += (MPPWork)memberValue;
                                totalValue = W;
                            }

                            MPPFields.SetResourcePropertyValue(i, R, totalValue);
                        }
                    }
                    else
                    {
                        FirstRecord = false;
                    }
                }

                R.ParentItem[ViewName] = pGroup;
                R.ID = R.UniqueID = UniqueID;

                R.GroupStyle = mGroupBy;
                R.IsCreatedByAGroupStyle = true;
                if (resWork)
                    R.Type = new MPPResourceType(R.ParentFile, MPPResourceTypeEnum.WORK);
                // Rollups are recalculated once the summed columns and the type are in place.
                R.CalculateRollups(false);

                mItems.Add(R);
                Grp = R;
            }


            return Grp;
        }


        /// <summary>
        /// Fills a task header from subTasks. The start is the earliest member start and the finish
        /// the latest member finish, both cut to the date; the duration comes from the project
        /// calendar, and cost and work columns are summed. With no subTasks, start and finish stay
        /// at DateTime.MaxValue and DateTime.MinValue.
        /// </summary>
        private void ComputeGroup(Task groupTask, List<Task> subTasks, MPPFile mFile)
        {
            groupTask.InitFields(false);


            MPPDate NewEnd;
            MPPDate NewStart;
            MPPWork NewWork;
            MPPDuration NewDuration;

            DateTime start = DateTime.MaxValue;
            DateTime end = DateTime.MinValue;
            NewWork = groupTask.Work;
            NewDuration = groupTask.Duration;

            foreach (Task subTask in subTasks)
            {
                if (subTask.Start.Ticks < start.Ticks)
                    start = subTask.Start.Date;

                if (subTask.Finish.Ticks > end.Ticks)
                    end = subTask.Finish.Date;
            }

            NewStart = new MPPDate(mFile, start);
            NewEnd = new MPPDate(mFile, end);

            // A zero duration between those dates makes the header a milestone.
            NewDuration = new MPPDuration(mFile, (DateTime)NewStart, (DateTime)NewEnd, mFile.GetProjectCalendar(), -1);
    if (NewDuration.Duration != 0)
    {
        groupTask.Milestone = new MPPBool(mFile, false);
    }
    else
    {
        groupTask.Milestone = new MPPBool(mFile, true);
    }
            groupTask.GroupBySummary = new MPPBool(mFile, true);

            // Metrics hold day offsets from midnight of the project start date, so a header
            // starting two days after it gets 2.
            DateTime tDate = mFile.ProjectHeader.StartDate;
            DateTime origin = new DateTime(tDate.Year, tDate.Month, tDate.Day);
            groupTask.Start = NewStart;
            groupTask.Finish = NewEnd;
        groupTask.Duration = NewDuration;
            groupTask.Metrics.Start = (groupTask.Start.Date - origin).TotalDays;
        groupTask.Metrics.Finish = (groupTask.Finish.Date - origin).TotalDays;
        groupTask.Summary = new MPPBool(mFile, true);
        groupTask.InitAgileFields();

        // For each column where the header has a value, adds every member's MPPCost or MPPWork
        // value into it. Null values are skipped, and other types leave the total as it was.
        for (int i = 0; i < Column_Titles.TASK_COLUMNS.Count; i++)
            {
                object totalValue = MPPFields.GetTaskPropertyValue(i, groupTask);
                if (totalValue == null) continue;
                foreach (Task subTask in subTasks)
                {
                    object subTaskValue = MPPFields.GetTaskPropertyValue(i, subTask);
                    if (subTaskValue == null) continue;
                    if (subTaskValue is MPPCost)
                    {
                        MPPCost oc = (MPPCost)totalValue;
                        oc += (MPPCost)subTaskValue;
                        totalValue=oc;
                    }
                    if (subTaskValue is MPPWork)
                    {
                        MPPWork ow = (MPPWork)totalValue;
                        ow += (MPPWork)subTaskValue;
                        totalValue = ow;
                    }
                }
                MPPFields.SetTaskPropertyValue(i, groupTask, totalValue);
            }


        }



        public override String ToString()
        {
            return Name;
        }

        /// <summary>
        /// Fixed row appended by GroupList when MaintainHierarchy is set: outline grouping on the
        /// names field, ascending, with fixed formatting values. It is static, so one object serves
        /// every Group.
        /// </summary>
        static GroupBy outlineRow = new GroupBy
        {
            CellBackground = 16772818,
            ColorRGB = true,
            FieldName = NamesField,
            Interval = new GroupInterval { GroupOn = GroupOn.GroupOnEachValue },
            Order = true,
            Pattern = 1,
            Style = new TextStyle("Segoe UI", 10f, 0, 16777215, 1, true, false, false, false, true)
        };

        /// <summary>
        /// Copies ID, Name, Type, the two Show flags and a clone of Rows. FullName, EnglishName,
        /// the grouping flags, IsRisk and the private state are left at their defaults, and a null
        /// Rows stays null in the copy.
        /// </summary>
        public object Clone()
        {
            Group g = new Group();
            g.ID = ID;
            g.Name = Name;
            g.Rows = Rows != null ? (ArrayList)Rows.Clone() : null;
            g.ShowInMenu = ShowInMenu;
            g.ShowSummaryTasks = ShowSummaryTasks;
            g.Type = this.Type;         
            return g;
        }
    }

}
