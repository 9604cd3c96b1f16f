/*
 * Orders a view's tasks or resources and stores the result in View.AllItemsSorted, using an
 * MPPComparer built on the view's sort criteria. Task views either keep the outline, where visible
 * tasks are grouped under their visible parents, each group of siblings is quicksorted and the
 * tree is flattened depth-first, or sort flat with the same quicksort. Resource lists and
 * assignment lists are bubble-sorted on field values fetched once per item into parallel key
 * arrays. The task sorts also write ParentItem, a per-view parent keyed by View.Name, so one task
 * can have different parents in different views.
 */
using System;
using System.Collections.Generic;
using ValdeTra;
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
    public class SortFunctions
    {

        /// <summary>
        /// Passed to MPPFields.GetAssignmentPropertyValue when assignment keys are read.
        /// </summary>
        internal ClassType classtype;
        internal MPPFile mFile;

        public SortFunctions(ClassType type, MPPFile mFile)
        {
            this.classtype = type;
            this.mFile = mFile;
        }

        /// <summary>
        /// Tasks are sorted by SortTasks; everything else is treated as resources. Only resource
        /// usage views go on to reorder each resource's assignments, and then only when the file
        /// does not draw its resources from a loaded pool file; in that case assignments keep their
        /// existing order.
        /// </summary>
        public void Sort(ViewData View)
        {
            if (View.ItemsType == ClassType.TASK)
            {
                SortTasks(View);
                if (View.ScreenType == ScreenTypes.TASK_USAGE)
                {
                }
            }
            else
            {
                SortResources(View);
                if (View.ScreenType == ScreenTypes.RESOURCE_USAGE)
                {
                    if (mFile.HasResourcePool && mFile.ResourcePool != null && mFile.ResourcePool.RPFile != null)
                    {
                    }
                    else
                    {
                        try
                        {
                            // Runs after SortResources, so it walks the freshly sorted resources;
                            // a failure for any resource stops the loop and is rethrown with this
                            // method's prefix.
                            foreach (Resource res in View.AllItemsSorted)
                            {
                                SortAssignmentsForResource(View, res);
                            }
                        }
                        catch (Exception ex)
                        {
                            throw new Exception("SortFunctions.SortAssignmentsForResource: " + ex.Message);
                        }
                    }
                }
            }
        }

        internal void SortTasks(ViewData View)
        {
            // Outline order is kept only when it is asked for and no grouping applies; otherwise
            // the flat sort runs.
            if (View.Sort.KeepOutlineStructure && View.HasNoGroup)
                SortTasksKeepOutline(View);
            else
                SortTasksDontKeepOutline(View);
        }

        /// <summary>
        /// Appends ListOfTasks to Result in sorted order, each task directly followed by its sorted
        /// descendants from Children, giving a depth-first flattening. OutlineLevel is rewritten to
        /// the view depth: a child of a parent at level 2 becomes level 3, and a task with no
        /// visible parent takes back OutlineLevelOriginal.
        /// </summary>
        internal void AddAndSortTasksToArray(ViewData View, ArrayList ListOfTasks, Task Parent, Hashtable Children, ArrayList Result)
        {
            ListOfTasks = SortTasksNoOutlineLevelNoStoreQuick(View, ListOfTasks, false);
            foreach (Task t in ListOfTasks)
            {
                Result.Add(t);
                t.ParentItem[View.Name] = Parent;
                if (Parent != null)
                {
                    t.OutlineLevel = Parent.OutlineLevel + 1;
                }
                else
                    t.OutlineLevel = t.OutlineLevelOriginal;
                // Children maps a task to the list of its visible children; a task absent from the
                // map is a leaf and ends the recursion.
                ArrayList children = (ArrayList)Children[t];
                if (children != null)
                    AddAndSortTasksToArray(View, children, t, Children, Result);
            }
        }

        /// <summary>
        /// Rebuilds View.m_allTasksViewsSortFilter in place so that siblings are sorted but every
        /// child still follows its parent, then publishes it as AllItemsSorted and resets
        /// ParentItem to the real parents.
        /// </summary>
        internal void SortTasksKeepOutline(ViewData View)
        {
            try
            {
                bool hasIsNull = false;
                // An empty or missing list is published as an empty list, with no sorting.
                if (View == null || View.m_allTasksViewsSortFilter == null || View.m_allTasksViewsSortFilter.Count == 0)
                {
                    if (View.m_allTasksViewsSortFilter == null)
                        View.m_allTasksViewsSortFilter = new ArrayList();
                    View.AllItemsSorted = View.m_allTasksViewsSortFilter;
                    return;
                }
                MPPComparer mppcomparer = new MPPComparer(View);
                // e is the view's list itself, not a copy, so every removal and the later Clear
                // act on the view.
                ArrayList e = View.m_allTasksViewsSortFilter;
                Task projectsummarytask = mFile.getTaskByUniqueID(0);
                // The project summary task, unique ID 0, is dropped from the view when the header
                // hides it; its children then have no visible parent and become top-level.
                if (!mFile.ProjectHeader.ShowProjectSummaryTask && projectsummarytask != null)
                {
                    if (e.Contains(projectsummarytask))
                    {
                        e.Remove(projectsummarytask);
                    }
                }
                if (e.Count > 0)
                {
                    foreach (Task t in e)
                    {
                        // A task's view parent is its real parent only if that parent is in the
                        // list; a task whose parent was filtered out is treated as top-level.
                        t.ParentItem[View.Name] = t.ParentTask;
                        if (!e.Contains(t.ParentTask))
                            t.ParentItem[View.Name] = null;
                        // IsNull tasks are noted here so they can be taken out of the sort and put
                        // back at their file positions afterwards.
                        if (t.IsNull)
                            hasIsNull = true;
                    }
                }
                Hashtable Children = new Hashtable();

                ArrayList TopLevels = new ArrayList();

                // Splits the tasks into top-level ones and per-parent child lists; each list keeps
                // the input order until AddAndSortTasksToArray sorts it.
                foreach (object res in e)
                {
                    Task t = (Task)res;
                    Task p = (Task)t.ParentItem[View.Name];
                    if (p != null)
                    {
                        if (Children[p] == null)
                            Children[p] = new ArrayList();
                        (Children[p] as ArrayList).Add(t);
                    }
                    else
                    {
                        TopLevels.Add(t);
                    }
                }

                Task[] keys = new Task[Children.Keys.Count];
                Children.Keys.CopyTo(keys, 0);

                // Must come after Children and TopLevels are filled, because e and this list are
                // the same object; the sorted tree is then written back into it.
                View.m_allTasksViewsSortFilter.Clear();

                AddAndSortTasksToArray(View, TopLevels, null, Children, View.m_allTasksViewsSortFilter);
                if (hasIsNull)
                {
                    // Collects the IsNull tasks, which are then removed so their sorted positions
                    // are discarded.
                    System.Collections.Generic.List<object> lstNotNushTask = new System.Collections.Generic.List<object>();
                    lstNotNushTask = View.m_allTasksViewsSortFilter.FindAll(task => ((Task)task).IsNull);

                    View.m_allTasksViewsSortFilter.RemoveAll(task => ((Task)task).IsNull);
                    Task prevtask = null;

                    // Walks a reversed copy of the file's task list, so prevtask is the task that
                    // follows t in file order. Each IsNull task is inserted right before that
                    // follower in the sorted list, or appended if the follower is not there. For
                    // file order A, N1, N2, B, N2 goes before B and then N1 before N2, so blank
                    // rows stay above the task they preceded.
                    ArrayList array = (ArrayList)View.mFile.AllTasks.Clone();
                    array.Reverse();

                    foreach (Task t in array)
                    {
                        if (t.IsNull && lstNotNushTask.Contains(t))
                        {
                            int index = View.m_allTasksViewsSortFilter.IndexOf(prevtask);
                            if (index < 0)
                                View.m_allTasksViewsSortFilter.Add(t);
                            else
                                View.m_allTasksViewsSortFilter.Insert(index, t);
                        }
                        prevtask = t;
                    }
                }

                View.AllItemsSorted = View.m_allTasksViewsSortFilter;

                // After sorting, ParentItem goes back to the real ParentTask, even where that
                // parent is not in the view, except that children of a hidden project summary task
                // get null. e is now the sorted list.
                if (e.Count > 0)
                {
                    foreach (Task t in e)
                    {
                        t.ParentItem[View.Name] = t.ParentTask;
                        if (!mFile.ProjectHeader.ShowProjectSummaryTask && t.ParentTask == projectsummarytask)
                            t.ParentItem[View.Name] = null;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("SortFunctions.SortTasksKeepOutline: " + ex.Message);
            }
        }
        /// <summary>
        /// Gathers the tasks lying between p and t in TheList that are either unnamed or childless
        /// named children of p, moves them out of TopLevel and out of every other child list into
        /// Children[p], and makes sure t itself is in Children[p]. Children must already hold a
        /// list for p and for every key; if p is absent from TheList the scan starts at index 0.
        /// </summary>
        private void reprocessLists(ArrayList TheList, ArrayList TopLevel, Hashtable Children, Task t, Task p)
        {
            int parentIndex = TheList.IndexOf(p);
            int taskIndex = TheList.IndexOf(t);
            ArrayList differentTasks = new ArrayList();
            for (int i = parentIndex + 1; i < taskIndex; i++)
            {
                int diff = computeDifferenceInOutlineLvl(getPrevTask(TheList, i), getNextTask(TheList, i));
                Task taskIntermediate = (Task)TheList[i];
                if (taskIntermediate.Name == "")
                {
                    differentTasks.Add(taskIntermediate);
                }
                else if (taskIntermediate.ChildTaskCount == 0 && taskIntermediate.ParentTask == p && taskIntermediate.Name != "")
                {
                    differentTasks.Add(taskIntermediate);
                }
            }
            Task[] keys = new Task[Children.Keys.Count];
            Children.Keys.CopyTo(keys, 0);

            foreach (Task intermediateTask in differentTasks)
            {
                if (TopLevel.Contains(intermediateTask))
                {
                    TopLevel.Remove(intermediateTask);
                }
                if (!(((ArrayList)Children[p]).Contains(intermediateTask)))
                {
                    foreach (Task x in keys)
                    {
                        if (((ArrayList)Children[x]).Contains(intermediateTask))
                        {
                            ((ArrayList)Children[x]).Remove(intermediateTask);
                        }
                    }
                    ((ArrayList)Children[p]).Add(intermediateTask);
                }
            }
            if (!(((ArrayList)Children[p]).Contains(t)))
            {
                ((ArrayList)Children[p]).Add(t);
            }

        }
        /// <summary>
        /// Positive when the first task is deeper; for levels 3 and 1 the result is 2.
        /// </summary>
        private int computeDifferenceInOutlineLvl(Task task, Task task_2)
        {
            return task.OutlineLevel - task_2.OutlineLevel;
        }
        /// <summary>
        /// Returns the nearest named task before index, skipping unnamed ones; at the start of the
        /// list, or with only unnamed tasks before it, it returns the file's ProjectTask. For [A,
        /// blank, blank] and index 2 it steps back over the blank at 1 and returns A.
        /// </summary>
        private Task getPrevTask(ArrayList TheList, int index)
        {
            if (index == 0)
            {
                return mFile.ProjectTask;
            }
            else
            {
                while (index > 0)
                {
                    if (((Task)TheList[index - 1]).Name == "")
                    {
                        index--;
                    }
                    else
                    {
                        return (Task)TheList[index - 1];
                    }
                }
                return mFile.ProjectTask;
            }
        }
        /// <summary>
        /// Mirror of getPrevTask: scans forward past unnamed tasks for the nearest named one after
        /// index and falls back to ProjectTask when none remains.
        /// </summary>
        private Task getNextTask(ArrayList TheList, int index)
        {
            if (index == TheList.Count)
            {
                if (((Task)TheList[index]).Name != "")
                {
                    return (Task)TheList[index];
                }
                else
                    return getPrevTask(TheList, index);
            }
            else
            {
                while (index < TheList.Count - 1)
                {
                    if (((Task)TheList[index + 1]).Name == "")
                    {
                        index++;
                    }
                    else
                    {
                        return (Task)TheList[index + 1];
                    }
                }
                return mFile.ProjectTask;
            }
        }
        /// <summary>
        /// Sorts a clone, so the view's list is replaced by a new sorted list rather than
        /// rearranged. ParentItem is the real parent when it is visible and null otherwise; the
        /// quicksort is told not to recompute it, and the outline plays no part in the order.
        /// </summary>
        internal void SortTasksDontKeepOutline(ViewData View)
        {
            ArrayList array = (ArrayList)View.m_allTasksViewsSortFilter.Clone();
            if (array.Count > 0)
            {
                foreach (Task t in array)
                {
                    t.ParentItem[View.Name] = t.ParentTask;
                    if (!array.Contains(t.ParentTask))
                        t.ParentItem[View.Name] = null;
                }
            }
            View.m_allTasksViewsSortFilter = SortTasksNoOutlineLevelNoStoreQuick(View, array, false);
            View.AllItemsSorted = View.m_allTasksViewsSortFilter;
        }

        internal static ArrayList SortTasksNoOutlineLevelNoStore(MPPFile mFile, ArrayList Options)
        {
            return null;
        }

        /// <summary>
        /// Returns a new list; null or empty input gives an empty list. With Set_ParentItem, a
        /// task's view parent becomes the latest earlier task in sorted order one level up, tracked
        /// in Parents by level: sorted levels A1, B2, C2, D1, E2 give B and C parent A and E parent
        /// D, while A and D get whatever is stored for level 0, null unless such a task came first.
        /// </summary>
        internal static ArrayList SortTasksNoOutlineLevelNoStoreQuick(ViewData view, ArrayList ListOfTasks, bool Set_ParentItem)
        {
            try
            {
                if (ListOfTasks == null || ListOfTasks.Count == 0)
                    return new ArrayList();
                MPPComparer mppcomparer = new MPPComparer(view);
                // The quicksort works on a typed array; ListOfTasks itself is never reordered.
                Task[] sorted = (Task[])ListOfTasks.ToArray(typeof(Task));
                QuickSort(ref sorted, 0, sorted.Length - 1, mppcomparer);

                Hashtable Parents = new Hashtable();
                ArrayList Result = new ArrayList();
                for (int i = 0; i < sorted.Length; i++)
                {
                    Result.Add(sorted[i]);

                    if (Set_ParentItem)
                    {
                        sorted[i].ParentItem[view.Name] = Parents[sorted[i].OutlineLevel - 1];
                        Parents[sorted[i].OutlineLevel] = sorted[i];
                    }
                }
                return Result;
            }
            catch (Exception ex)
            {
                throw new Exception("SortFunctions.SortTasksNoOutlineLevelNoStoreQuick: " + ex.Message);
            }
        }

        #region Sort Functions

        /// <summary>
        /// In-place quicksort of Objects[left..right] that takes the first element as pivot and
        /// fills the hole it leaves, so elements are moved rather than swapped. Swappable(pivot, x)
        /// true means x belongs before the pivot. Requires left &lt;= right with both in range; the
        /// caller passes 0 and Length - 1 only after checking the array is not empty.
        /// </summary>
        internal static void QuickSort(ref Task[] Objects, int left, int right, MPPComparer mppcomparer)
        {
            int i = left;
            int j = right;
            object temp = Objects[left]; /* pivot element */

            // Each pass moves one element that sorts before the pivot from the right into the hole
            // on the left, then one that sorts after it from the left into the new hole on the
            // right, until the two scans meet.
            while (left < right)
            {
                /* move right while item < pivot */
                while (left < right && !mppcomparer.Swappable(temp, Objects[right]))
                    right--;

                /* if we have reached the pivot, break out of the loop */
                if (left != right)
                {
                    Objects[left] = Objects[right];
                    left++; /* increment left, because Objects[left] >= pivot */
                }

                /* move left while item < pivot */
                while (left < right && !mppcomparer.Swappable(Objects[left], temp))
                    left++;

                /* if we have reached the pivot, break out of the loop */
                if (left != right)
                {
                    Objects[right] = Objects[left];
                    right--; /* decrement right, because Objects[right] <= pivot */
                }
            }

            // left now marks the slot between the two halves; the original bounds are restored
            // from i and j before recursing into each half.
            Objects[left] = (Task)temp; /* put the pivot in its place */
            int pivotpoint = left;
            left = i; right = j;
            /* recursively sort the lower half... */
            if (left < pivotpoint)
                QuickSort(ref Objects, left, pivotpoint - 1, mppcomparer);
            /* ...and the upper half */
            if (right > pivotpoint)
                QuickSort(ref Objects, pivotpoint + 1, right, mppcomparer);
        }

        /// <summary>
        /// Bubble sort on Objects: after each pass the item that sorts last among the remaining
        /// ones is in place, so c shrinks by one; it stops after a pass with no exchanges.
        /// </summary>
        internal static void SortBubbles(object[] Objects, MPPComparer mppcomparer)
        {
            bool completed = false;
            int c = Objects.Length;
            while (!completed)
            {
                completed = true;
                for (int i = 0; i + 1 < c; i++)
                    if (mppcomparer.Swappable(Objects[i], Objects[i + 1]))
                    {
                        completed = false;
                        object temp = Objects[i];
                        Objects[i] = Objects[i + 1];
                        Objects[i + 1] = temp;
                    }
                c--;
            }
        }

        #endregion

        /// <summary>
        /// Both branches run the same bubble sort and differ only in the source list: the pool
        /// file's resources, the view's merged resources, or the file's own. The result is a new
        /// ArrayList in AllItemsSorted.
        /// </summary>
        internal void SortResources(ViewData View)
        {
            try
            {
                MPPComparer mppcomparer = new MPPComparer(View);
                if (mFile.HasResourcePool && mFile.ResourcePool != null && mFile.ResourcePool.RPFile != null)
                {
                    Resource[] sorted = new Resource[mFile.ResourcePool.RPFile.AllResources.Count];
                    object[][] p = new object[mFile.ResourcePool.RPFile.AllResources.Count][];
                    int i = 0;
                    foreach (Resource res in mFile.ResourcePool.RPFile.AllResources)//array output
                    {
                        sorted[i] = res;
                        // Keys are read once per resource into p, slots 0 to 3 for criteria 1, 2,
                        // 3 and the alternate, leaving unused slots null; p[k] is swapped along
                        // with sorted[k] so each key stays with its resource.
                        p[i] = new object[4];
                        if (View.Sort_Criteria_1 != (int)MPPFields.SortCriteria.None)
                        {
                            p[i][0] = MPPFields.GetResourcePropertyValue(View.Sort_Criteria_1, res);
                        }
                        if (View.Sort_Criteria_2 != (int)MPPFields.SortCriteria.None)
                        {
                            p[i][1] = MPPFields.GetResourcePropertyValue(View.Sort_Criteria_2, res);
                        }
                        if (View.Sort_Criteria_3 != (int)MPPFields.SortCriteria.None)
                        {
                            p[i][2] = MPPFields.GetResourcePropertyValue(View.Sort_Criteria_3, res);
                        }
                        if (View.Alternate_Criteria != (int)MPPFields.SortCriteria.None)
                        {
                            p[i][3] = MPPFields.GetResourcePropertyValue(View.Alternate_Criteria, res);
                        }
                        i++;
                    }
                    bool complete = true;
                    // Repeats full passes until one makes no exchange.
                    do
                    {
                        complete = true;
                        for (int k = 0; k < sorted.Length - 1; k++)
                        {
                            // Pairs with a null entry or a negative ID are skipped, so nothing
                            // moves across such an entry: in [R5, X(-1), R2] R2 can never pass X,
                            // and the parts on each side are sorted separately.
                            if (sorted[k] == null || sorted[k + 1] == null)
                                continue;
                            if (sorted[k].ID < 0 || sorted[k + 1].ID < 0)
                                continue;
                            bool swappable = false;
                            swappable = mppcomparer.Swappable(p[k], p[k + 1]);
                            if (swappable)
                            {
                                complete = false;
                                //swap them
                                Resource temp = sorted[k];
                                sorted[k] = sorted[k + 1];
                                sorted[k + 1] = temp;
                                object[] temp2 = p[k];
                                p[k] = p[k + 1];
                                p[k + 1] = temp2;
                            }
                        }
                    }
                    while (!complete);
                    View.AllItemsSorted = new ArrayList();
                    for (int k = 0; k < sorted.Length; k++)
                    {
                        View.AllItemsSorted.Add(sorted[k]);
                    }
                }
                else
                {
                    // _MergeResources picks the view's resource list over the file's.
                    ArrayList resourceslist = mFile._MergeResources ? View.AllResources : mFile.AllResources;
                    Resource[] sorted = new Resource[resourceslist.Count];
                    object[][] p = new object[resourceslist.Count][];
                    int i = 0;
                    foreach (Resource res in resourceslist)//array output
                    {
                        sorted[i] = res;
                        p[i] = new object[4];
                        if (View.Sort_Criteria_1 != (int)MPPFields.SortCriteria.None)
                        {
                            p[i][0] = MPPFields.GetResourcePropertyValue(View.Sort_Criteria_1, res);
                        }
                        if (View.Sort_Criteria_2 != (int)MPPFields.SortCriteria.None)
                        {
                            p[i][1] = MPPFields.GetResourcePropertyValue(View.Sort_Criteria_2, res);
                        }
                        if (View.Sort_Criteria_3 != (int)MPPFields.SortCriteria.None)
                        {
                            p[i][2] = MPPFields.GetResourcePropertyValue(View.Sort_Criteria_3, res);
                        }
                        if (View.Alternate_Criteria != (int)MPPFields.SortCriteria.None)
                        {
                            p[i][3] = MPPFields.GetResourcePropertyValue(View.Alternate_Criteria, res);
                        }
                        i++;
                    }
                    bool complete = true;
                    do
                    {
                        complete = true;
                        for (int k = 0; k < sorted.Length - 1; k++)
                        {
                            if (sorted[k] == null || sorted[k + 1] == null)
                                continue;
                            if (sorted[k].ID < 0 || sorted[k + 1].ID < 0)
                                continue;
                            bool swappable = false;
                            swappable = mppcomparer.Swappable(p[k], p[k + 1]);
                            if (swappable)
                            {
                                complete = false;
                                //swap them
                                Resource temp = sorted[k];
                                sorted[k] = sorted[k + 1];
                                sorted[k + 1] = temp;
                                object[] temp2 = p[k];
                                p[k] = p[k + 1];
                                p[k + 1] = temp2;
                            }
                        }
                    }
                    while (!complete);
                    View.AllItemsSorted = new ArrayList();
                    for (int k = 0; k < sorted.Length; k++)
                    {
                        View.AllItemsSorted.Add(sorted[k]);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("SortFunctions.SortResources: " + ex.Message);
            }
        }

        internal static ArrayList SortResourceAssignment_Tasks(ArrayList ALofRA, ArrayList Options)
        {
            return null;
        }

        /// <summary>
        /// Reorders res.m_assignments by the view's criteria with the same keyed bubble sort as
        /// SortResources, reading keys through GetAssignmentPropertyValue with classtype. Pairs
        /// whose task has a negative ID are skipped and act as fixed points.
        /// </summary>
        internal void SortAssignmentsForResource(ViewData View, Resource res)
        {
            MPPComparer mppcomparer = new MPPComparer(View);
            int i = 0;
            object[][] p = new object[res.m_assignments.Count][];
            ResourceAssignment[] sorted = new ResourceAssignment[res.m_assignments.Count];
            foreach (ResourceAssignment r in res.m_assignments)
            {
                sorted[i] = r;
                p[i] = new object[4];
                if (View.Sort_Criteria_1 != (int)MPPFields.SortCriteria.None)
                {
                    p[i][0] = MPPFields.GetAssignmentPropertyValue(View.Sort_Criteria_1, r, classtype);
                }
                if (View.Sort_Criteria_2 != (int)MPPFields.SortCriteria.None)
                {
                    p[i][1] = MPPFields.GetAssignmentPropertyValue(View.Sort_Criteria_2, r, classtype);
                }
                if (View.Sort_Criteria_3 != (int)MPPFields.SortCriteria.None)
                {
                    p[i][2] = MPPFields.GetAssignmentPropertyValue(View.Sort_Criteria_3, r, classtype);
                }
                if (View.Alternate_Criteria != (int)MPPFields.SortCriteria.None)
                {
                    p[i][3] = MPPFields.GetAssignmentPropertyValue(View.Alternate_Criteria, r, classtype);
                }
                i++;
            }
            bool complete = true;
            do
            {
                complete = true;
                for (int k = 0; k < sorted.Length - 1; k++)
                {
                    if (sorted[k] == null || sorted[k + 1] == null)
                        continue;
                    if (sorted[k].Task.ID < 0 || sorted[k + 1].Task.ID < 0)
                        continue;
                    bool swappable = false;
                    swappable = mppcomparer.Swappable(p[k], p[k + 1]);
                    if (swappable)
                    {
                        complete = false;
                        //swap them
                        ResourceAssignment temp = sorted[k];
                        sorted[k] = sorted[k + 1];
                        sorted[k + 1] = temp;
                        object[] temp2 = p[k];
                        p[k] = p[k + 1];
                        p[k + 1] = temp2;
                    }
                }
            }
            while (!complete);
            // A new list is assigned, so any reference held to the old m_assignments keeps the
            // previous order.
            res.m_assignments = new ArrayList();
            foreach (ResourceAssignment r in sorted)
            {
                res.m_assignments.Add(r);
            }
        }

        /// <summary>
        /// Same keyed bubble sort for a list of unassigned assignments; UnassignedList is only
        /// read, and the sorted copy is returned.
        /// </summary>
        public ArrayList SortUnassignedAssignments(ViewData View, ArrayList UnassignedList)
        {
            MPPComparer mppcomparer = new MPPComparer(View);
            int i = 0;
            object[][] p = new object[UnassignedList.Count][];
            ResourceAssignment[] sorted = new ResourceAssignment[UnassignedList.Count];
            foreach (ResourceAssignment r in UnassignedList)
            {
                sorted[i] = r;
                p[i] = new object[4];
                if (View.Sort_Criteria_1 != (int)MPPFields.SortCriteria.None)
                {
                    p[i][0] = MPPFields.GetAssignmentPropertyValue(View.Sort_Criteria_1, r, classtype);
                }
                if (View.Sort_Criteria_2 != (int)MPPFields.SortCriteria.None)
                {
                    p[i][1] = MPPFields.GetAssignmentPropertyValue(View.Sort_Criteria_2, r, classtype);
                }
                if (View.Sort_Criteria_3 != (int)MPPFields.SortCriteria.None)
                {
                    p[i][2] = MPPFields.GetAssignmentPropertyValue(View.Sort_Criteria_3, r, classtype);
                }
                if (View.Alternate_Criteria != (int)MPPFields.SortCriteria.None)
                {
                    p[i][3] = MPPFields.GetAssignmentPropertyValue(View.Alternate_Criteria, r, classtype);
                }
                i++;
            }
            bool complete = true;
            do
            {
                complete = true;
                for (int k = 0; k < sorted.Length - 1; k++)
                {
                    if (sorted[k] == null || sorted[k + 1] == null)
                        continue;
                    if (sorted[k].Task.ID < 0 || sorted[k + 1].Task.ID < 0)
                        continue;
                    bool swappable = false;
                    swappable = mppcomparer.Swappable(p[k], p[k + 1]);
                    if (swappable)
                    {
                        complete = false;
                        //swap them
                        ResourceAssignment temp = sorted[k];
                        sorted[k] = sorted[k + 1];
                        sorted[k + 1] = temp;
                        object[] temp2 = p[k];
                        p[k] = p[k + 1];
                        p[k + 1] = temp2;
                    }
                }
            }
            while (!complete);
            ArrayList tempAl = new ArrayList();
            foreach (ResourceAssignment r in sorted)
            {
                tempAl.Add(r);
            }
            return tempAl;
        }

        internal static ArrayList OptionsForResources(ArrayList Options)
        {
            return null;
        }
        internal static ArrayList OptionsForTasks(ArrayList Options)
        {
            return null;
        }

    }
}
