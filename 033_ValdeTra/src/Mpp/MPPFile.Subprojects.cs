/*
 * Keeps a project file's derived state in step with its task list and merges other project files
 * into it. SetMetricsForTask turns a task's dates into day offsets from midnight of the earliest
 * start, taken from the root parent file when there is one. updateStructure rebuilds the parent
 * and child links from outline levels and refills each non-timeline view's filter lists. A
 * subproject is merged by shifting its unique IDs by nSP_DelayCurrent and splicing its tasks in
 * right after the task that stands for it; the offset then grows by nSP_DelayInc, so files loaded
 * later get higher ranges. Helpers load a resource pool, rebuild the currency format, escape notes
 * into RTF and report load progress.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Velvario.KeyValueStore;
using ValdeTra.Support.Collections;
using ValdeTra.support.UserActivity;
using ValdeTra.util;

namespace ValdeTra.Mpp
{
    public partial class MPPFile
    {
        /// <summary>
        /// Fills mTask.Metrics with day offsets from a base of midnight on the earliest start. For
        /// example, with an earliest start at 09:00 on some day, a task starting two days later at
        /// 08:00 gets Start 2.0, because both Date values drop the time of day. Values that are
        /// missing or unusable become NaN rather than zero, so they stay apart from a real offset
        /// at the base day. Blank tasks are left as they are.
        /// </summary>
        public void SetMetricsForTask(Task mTask)
        {
            DateTime dtMinDate = mTask.ParentFile.EarliestStart;
            if (mTask.ParentFile.RootParentFile != null) dtMinDate = mTask.ParentFile.RootParentFile.EarliestStart;
            // Rebuilding from Year, Month and Day drops the time of day, so every offset is
            // counted from midnight.
            DateTime startWeek = new DateTime(dtMinDate.Year, dtMinDate.Month, dtMinDate.Day);

            if (!mTask.IsNull)
            {
                mTask.Metrics.Start = (mTask.Start.Date - startWeek).TotalDays;
                mTask.Metrics.Finish = (mTask.Finish.Date - startWeek).TotalDays;

                // A deadline equal to DateTime.MinValue counts as none and gives NaN.
                if (mTask.Deadline != null && mTask.Deadline.Date != System.DateTime.MinValue)
                {
                    mTask.Metrics.Deadline = (mTask.Deadline.Date - startWeek).TotalDays;
                }
                else
                {
                    mTask.Metrics.Deadline = double.NaN;
                }

                bool isFinishBeforeStart = false;
                if (mTask.BaselineStart != null && mTask.BaselineFinish != null)
                {
                    // The flag is true only when both baseline dates exist and the finish is on or
                    // after the start. A reversed pair yields NaN for both baseline offsets
                    // instead of a negative span.
                    isFinishBeforeStart = (mTask.BaselineFinish.Date - mTask.BaselineStart.Date).Ticks >= 0;
                }
                if (isFinishBeforeStart)
                {
                    mTask.Metrics.BaselineStart = (mTask.BaselineStart.Date - startWeek).TotalDays;
                    mTask.Metrics.BaselineFinish = (mTask.BaselineFinish.Date - startWeek).TotalDays;
                }
                else
                {
                    mTask.Metrics.BaselineStart = double.NaN;
                    mTask.Metrics.BaselineFinish = double.NaN;
                }

                if (mTask.PercentComplete != null && mTask.PercentComplete.Percent > Decimal.Zero)
                {
                    // Interpolates along the task's span. For example, Start 10, Finish 20 and 40
                    // percent give 10 + (10 / 100 × 40) = 14. A null percentage or one of zero
                    // gives NaN.
                    mTask.Metrics.CompleteThrough = mTask.Metrics.Start +
                                                    ((mTask.Metrics.Finish - mTask.Metrics.Start) / 100 *
                                                     (double) mTask.PercentComplete.Percent);
                }
                else
                {
                    mTask.Metrics.CompleteThrough = double.NaN;
                }

                // Sorting happens in place on the task's own list, so Metrics.Splits comes out
                // ascending. Split offsets keep the time of day, so a split at 12:00 two days
                // after the base gives 2.5.
                mTask.Splits.Sort();
                mTask.Metrics.Splits = new double[mTask.Splits.Count];
                int i = 0;
                foreach (DateTime splitDateTime in mTask.Splits)
                {
                    mTask.Metrics.Splits[i++] = (splitDateTime - startWeek).TotalDays;
                }

                // Baseline splits are handled the same way: sorted in place, then stored as
                // fractional day offsets.
                mTask.BaselineSplits.Sort();
                mTask.Metrics.BaselineSplits = new double[mTask.BaselineSplits.Count];
                i = 0;
                foreach (DateTime baselineSplitDateTime in mTask.BaselineSplits)
                {
                    mTask.Metrics.BaselineSplits[i++] = (baselineSplitDateTime - startWeek).TotalDays;
                }
            }
        }

        /// <summary>
        /// Rebuilds the task hierarchy from list order and OutlineLevel, then resets the working
        /// lists of every view. Any failure is rethrown as a plain Exception whose message names
        /// the phase, for example "MPPFile.updateStructure (parents): ...".
        /// </summary>
        public void updateStructure()
        {
            // Records which phase is running so that the catch block can report it.
            var step = "";
            try
            {
                step = "parents";
                // With zero or one task the hierarchy is left untouched, and m_childTasks is not
                // cleared either.
                if (m_allTasks.Count > 1)
                {
                    m_childTasks.Clear();

                    Task mTask;
                    Task mParent = null;
                    Task mChild;
                    int lvl;
                    // mParent and curParentLvl hold the reference task (the last non-blank task
                    // seen) and its level. The starting value -1 means there is no reference yet.
                    int curParentLvl = -1;

                    for (var it = m_allTasks.GetEnumerator(); it.MoveNext();)
                    {
                        mTask = (Task) it.Current;
                        // Children are gathered again during this pass. Because a child always
                        // comes after its parent in the list, the parent is cleared before any
                        // child is added back to it.
                        mTask.clearChildTasks();
                        lvl = mTask.OutlineLevel;
                        mChild = null;
                        Task mAbove = mParent;
                        int aboveLvl = curParentLvl;
                        // mChild receives the task that will become the new task's parent. At the
                        // same level as the reference, the new task shares the reference's parent.
                        // One level deeper or more, the reference itself is the parent.
                        if (mParent != null)
                        {
                            if (lvl == curParentLvl)
                            {
                                mChild = mParent.ParentTask;
                            }
                            else if (lvl > curParentLvl)
                            {
                                mChild = mParent;
                            }
                            else
                            {
                                // For a shallower level the walk climbs ParentTask links until it
                                // reaches an ancestor whose level is below lvl. For example, with
                                // levels 1 (A), 2 (B), 3 (C) followed by a task at level 2, the
                                // walk moves to B (level 2) and then to A (level 1) and stops with
                                // A as the parent. It stops at null when there is no such
                                // ancestor.
                                while (lvl <= curParentLvl)
                                {
                                    mChild = mParent.ParentTask;
                                    if (mChild == null) break;
                                    curParentLvl = mChild.OutlineLevel;
                                    mParent = mChild;
                                }
                            }
                        }

                        // The current task is the reference point for the next task in list order. A blank row is
                        // no task: the task above it stays the reference.
                        mParent = mTask.IsNull ? mAbove : mTask;
                        curParentLvl = mTask.IsNull ? aboveLvl : lvl;

                        // WBS codes and outline numbers are derived from the parent just found, so
                        // both depend on this pass running in list order.
                        if (AutoWBS)
                        {
                            mTask.generateWBS(mChild);
                        }
                        if (AutoOutlineNumber)
                        {
                            mTask.generateOutlineNumber(this, mChild);
                        }
                        // Tasks without a parent form the file's top-level children. A parent left from
                        // reading (the summary task read as its own) is dropped, as the walk up above ends at null.
                        if (mChild == null)
                        {
                            m_childTasks.Add(mTask);
                            mTask.ParentTask = null;
                        }
                        else
                        {
                            mChild.addChildTask(mTask);
                        }

                        // Each task that is visited is re-pointed at this file.
                        mTask.m_parentfile = this;
                    }
                }
                // The second phase rebuilds the working lists of each view. A null view ends the
                // whole method with an exception.
                step = "foreach ViewData";
                foreach (ViewData mView in Views.Values)
                {
                    if (mView == null) throw new Exception("mView in Views.Values is null");

                    // Timeline views are skipped, so their lists keep whatever they already held.
                    if (mView.ScreenType == ScreenTypes.TIMELINE)
                    {
                    }
                    else
                    {

                        mView.MakeSureOfReferences();

                        // All five lists are cleared and refilled with every task and resource in
                        // list order. This drops any earlier filtering or sorting held in them.
                        mView.m_allTasksViewsFilter.Clear();
                        mView.m_allTasksViewsSortFilter.Clear();
                        mView.m_allTasksViewsSortFilterAutoFilter.Clear();
                        mView.m_allResourcesViewsFilter.Clear();
                        mView.m_allResourcesViewsSortFilter.Clear();

                        foreach (Task task in AllTasks)
                        {
                            mView.m_allTasksViewsFilter.Add(task);
                            mView.m_allTasksViewsSortFilter.Add(task);
                            mView.m_allTasksViewsSortFilterAutoFilter.Add(task);
                        }
                        foreach (Resource resource in AllResources)
                        {
                            mView.m_allResourcesViewsFilter.Add(resource);
                            mView.m_allResourcesViewsSortFilter.Add(resource);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("MPPFile.updateStructure (" + step + "): " + ex.Message);
            }
        }
        #region SubProject (opening)

        /// <summary>
        /// Opens a subproject stream as a separate MPPFile and returns it. Nothing is merged here.
        /// The result is null when the stream is null or the load fails.
        /// </summary>
        public MPPFile LoadSubproject(
            Stream subStream, 
            MPPFile global = null, 
            DecryptEncryptedMppStreamDelegate decryptEncryptedMppStream = null,
            int subprojectUid = -1)
        {
            MPPFile mSPFile = null;
            if (subStream == null) return mSPFile;
            try
            {
                // The sub file is imported with the same Lang and the given global file, and it
                // inherits this file's OptionsViewDate.
                var subFile = new MPPFile(subStream, "", Lang, true, global);
                subFile.OptionsViewDate = OptionsViewDate;
                subFile.Import(true);

                if (UserActivityHistory.Enable)
                {
                    subFile.UserActivityHistory.Enable = true;
                    subFile.UserActivityHistory.UserName = UserActivityHistory.UserName;
                }

                // The unique ID offset depends on where the subproject task sits among the
                // subproject tasks. For example, order 2 gives 2 × nSP_DelayInc + nSP_DelayStart,
                // so each subproject gets its own range. The value is also stored in
                // nSP_DelayCurrent.
                int subprojOrder = GetSubprojectOrder(subprojectUid);
                nSP_DelayCurrent = subprojOrder*nSP_DelayInc + nSP_DelayStart;
                subFile.uidDelay = nSP_DelayCurrent;
                mSPFile = subFile;
            }
            catch (MPPPasswordException)
            {
                if (decryptEncryptedMppStream == null)
                {
                    return mSPFile;
                }

                try
                {
                    var decryptedStream = decryptEncryptedMppStream(subStream);
                    if (decryptedStream == null)
                    {
                        return mSPFile;
                    }
                    return LoadSubproject(decryptedStream, global, decryptEncryptedMppStream, subprojectUid);
                }
                catch (Exception)
                {
                    return mSPFile;
                }
            }
            catch (Exception)
            {
            }
            return mSPFile;
        }

        /// <summary>
        /// Attaches a loaded sub file to its placeholder task in the master. The sub file's tasks
        /// stay in the sub file; they are only tagged with the SubprojectInfo and the placeholder's
        /// UniqueID. The placeholder is marked as a loaded subproject, takes the info's paths as
        /// its hyperlink and is expanded.
        /// </summary>
        public void ProcessSubproject(MPPFile subFile, SubprojectInfo subInfo, Task subTask)
        {
            subFile.ParentTask = subTask;
            subInfo.subFile = subFile;
            subFile.subViews = new SortedDictionary<string, ViewData>();

            foreach (Task task in subFile.AllTasks)
            {
                task.IsFromSubProject = subInfo;
                task.IsSubprojectTask = true;
                task.MasterTaskUniqueId = subTask.UniqueID;
            }

            subTask.SubPrjInfo = subInfo;
            subTask.IsSubproject = true;
            subTask.IsSubprojectLoaded = true;
            subTask.SubprojectFile = subInfo.VisiblePath;
            subTask.HyperlinkAddress = subTask.HyperlinkHref = subInfo.CloudPath;
            subTask.Hyperlink = subInfo.CloudPath;
            subTask.Collapsed = false;
            subTask.SetFromSubproject();

            // Whether resources are merged follows the sub file's _MergeResources flag, not this
            // file's. When it is set, the resources are merged and everything is calculated again.
            if (subFile._MergeResources)
            {
                MergeAllResources(subFile.AllResources);
                CalculateAll();
            }
        }

        #endregion

        #region SubProject
        /// <summary>
        /// Loads the Sub project from the stream provided in _SPFile
        /// </summary>
        /// <param name="_SPFile">The stream of the subproject file</param>
        public void LoadSubproject(int _TaskUniqueID, int _OldTaskUniqueID, Stream _SPFile, SubprojectInfo _SPInfo,
            Lang lang)
        {
            // Goes through the six-argument stream overload with an empty password.
            LoadSubproject(_TaskUniqueID, _OldTaskUniqueID, _SPFile, _SPInfo, lang, "");
        }

        /// <summary>
        /// Merges an already loaded sub file into this file. Its tasks are spliced in after the
        /// task with UniqueID _TaskUniqueID, and its unique IDs, resources, assignments, baseline
        /// splits and nested subproject infos are shifted by nSP_DelayCurrent. A null sub file
        /// stops the merge after the first progress report.
        /// </summary>
        public void LoadSubproject(MPPFile mSPFile, int _TaskUniqueID, int _OldTaskUniqueID, SubprojectInfo _SPInfo,
            Lang lang, string _Password)
        {
            RaiseLoadProgressChanged(30);

            if (mSPFile == null) return;

            // Registering under the same SubprojectInfo again replaces the earlier file.
            if (SubProjects.ContainsKey(_SPInfo))
            {
                SubProjects[_SPInfo] = mSPFile;
            }
            else
            {
                SubProjects.Add(_SPInfo, mSPFile);
            }

            // A zero offset means no earlier load has set it, so the first merge starts at
            // nSP_DelayStart.
            if (nSP_DelayCurrent == 0) nSP_DelayCurrent = nSP_DelayStart;

            TaskComparer comparer = new TaskComparer();

            // The placeholder task must be registered in TasksUniqueIDs; its ID is the base for
            // renumbering.
            Task _oldTask = (Task) TasksUniqueIDs[_TaskUniqueID];
            Task task = null;
            int parentFileTaskPlusOneID = _oldTask.ID;
            int i = 0;
            int j = 0;

            // Maps the shifted UniqueID of each sub file resource that was merged to the master
            // resource it matched. The assignment pass below uses this map.
            SortedList resources = new SortedList();

            Resource resource;
            for (int r = 0; r < mSPFile.AllResources.Count; r++)
            {
                resource = (Resource) mSPFile.AllResources[r];
                // Resources with a UniqueID of zero or less are skipped altogether.
                if (resource.UniqueID > 0)
                {
                    if (MergeResources)
                    {
                        // A resource counts as a duplicate when name, resource type and group all
                        // match an existing resource. The first match wins, and the duplicate is
                        // not added.
                        bool isMerged = false;

                        resource.UniqueID += nSP_DelayCurrent;
                        foreach (Resource mResource in AllResources)
                        {
                            if (mResource.Name == resource.Name && 
                                mResource.Type.ResourceType == resource.Type.ResourceType &&
                                mResource.Group == resource.Group)
                            {
                                resources.Add(resource.UniqueID, mResource);
                                isMerged = true;
                                break;
                            }
                        }
                        if (!isMerged)
                        {
                            AllResources.Add(resource);
                        }
                    }
                    else
                    {
                        resource.UniqueID += nSP_DelayCurrent;
                        AllResources.Add(resource);
                    }
                }
            }
            RaiseLoadProgressChanged(35);

            // Every master task is renumbered to its list index plus the placeholder's ID, and
            // TasksIDs is overwritten under that ID.
            while (i < m_allTasks.Count)
            {
                task = (Task) m_allTasks[i];
                j = task.ID;
                task.ID = i + parentFileTaskPlusOneID;
                if (TasksIDs.ContainsKey(task.ID)) {
                    TasksIDs[task.ID] = task;
                } else {
                    TasksIDs.Add(task.ID, task);
                }

                // At the placeholder, the sub file's tasks are sorted with TaskComparer and
                // inserted one by one just after it. Because i is raised before each insert, the
                // tasks stay in order. Tasks whose UniqueID is zero or less are left out.
                if (_oldTask.UniqueID == task.UniqueID)
                {
                    mSPFile.m_allTasks.Sort(comparer);

                    int subProjPlusOne = 0;
                    for (int t = 0; t < mSPFile.m_allTasks.Count; t++)
                    {
                        Task newTask = (Task) mSPFile.m_allTasks[t];
                        if (newTask.UniqueID > 0)
                        {
                            i++;
                            subProjPlusOne = i + parentFileTaskPlusOneID - newTask.ID;
                            // Shifting by the offset keeps the imported UniqueIDs clear of the
                            // master's. The sub file's own ID is kept as VisibleID.
                            newTask.UniqueID = newTask.UniqueID + nSP_DelayCurrent;
                            newTask.VisibleID = newTask.ID;
                            newTask.ID = i + parentFileTaskPlusOneID;
                            newTask.ParentFile = this;
                            // Outline levels are made relative to the placeholder. For example, a
                            // level 1 sub task under a placeholder at level 2 becomes level 3.
                            newTask.OutlineLevel += task.OutlineLevel;
                            newTask.IsFromSubProject = _SPInfo;
                            m_allTasks.Insert(i, newTask);
                            // Add is used here, unlike the checked updates to TasksIDs, so the
                            // shifted UniqueID must not already be registered.
                            TasksUniqueIDs.Add(newTask.UniqueID, newTask);
                            if (TasksIDs.ContainsKey(newTask.ID))
                            {
                                TasksIDs[newTask.ID] = newTask;
                            }
                            else
                            {
                                TasksIDs.Add(newTask.ID, newTask);
                            }

                            // Links of the imported tasks are re-pointed at this file.
                            if (newTask.Predecessors != null)
                            {
                                MPPRelation predecessorItem = null;
                                for (var it = newTask.Predecessors.iterator(); it.MoveNext();)
                                {
                                    predecessorItem = (MPPRelation) it.Current;
                                    predecessorItem.ParentFile = this;
                                }
                            }

                            if (newTask.Successors != null)
                            {
                                MPPRelation successorsItem = null;
                                for (var it = newTask.Successors.iterator(); it.MoveNext();)
                                {
                                    successorsItem = (MPPRelation) it.Current;
                                    successorsItem.ParentFile = this;
                                }
                            }

                            // Link colours are set once for each view of this file. Only this
                            // overload does it.
                            foreach (string viewName in Views.Keys)
                            {
                                newTask.SetLinksColor(this, viewName);
                            }
                        }
                    }                    
                    // Steps past the last inserted task, so the outer loop does not visit the
                    // imported tasks again.
                    i++;
                }
                else
                {
                    i++;
                }
            }
            RaiseLoadProgressChanged(45);
            ResourceAssignment ressourceAssignment;
            // Every sub file assignment is added to the master. Its UniqueID is shifted, and a
            // positive resource UniqueID is shifted to match the shifted resources.
            for (int a = 0; a < mSPFile.AllResourceAssignments.Count; a++)
            {
                ressourceAssignment = (ResourceAssignment) mSPFile.AllResourceAssignments[a];
                ressourceAssignment.AssignmentUniqueID += nSP_DelayCurrent;
                if (ressourceAssignment.ResourceUniqueID > 0)
                {
                    ressourceAssignment.ResourceUniqueID += nSP_DelayCurrent;
                    if (MergeResources)
                    {
                        // When the resource was merged into an existing one, the assignment is
                        // re-pointed at that resource's ID and UniqueID and listed under it.
                        if (resources.ContainsKey(ressourceAssignment.ResourceUniqueID))
                        {
                            Resource foundResource = (Resource) resources[ressourceAssignment.ResourceUniqueID];
                            ressourceAssignment.ResourceID = foundResource.ID;
                            ressourceAssignment.ResourceUniqueID = foundResource.UniqueID;
                            foundResource.ResourceAssignments.Add(ressourceAssignment);
                        }
                    }
                }
                AllResourceAssignments.Add(ressourceAssignment);
            }

            RaiseLoadProgressChanged(50);
            MPXTaskSplit taskSplits;
            // Baseline split TaskIds are shifted by the same offset as the task UniqueIDs, so they
            // keep matching.
            for (int p = 0; p < mSPFile.BaselineTaskSplits.Count; p++)
            {
                taskSplits = mSPFile.BaselineTaskSplits[p];
                taskSplits.TaskId += nSP_DelayCurrent;
            }

            SubprojectInfo subProjectFileInfo;
            // Nested subproject infos are shifted and registered in the master under their new
            // TaskUniqueId.
            for (int s = 0; s < mSPFile.SubProjectsInfo.Count; s++)
            {
                subProjectFileInfo = (SubprojectInfo) mSPFile.SubProjectsInfo.GetByIndex(s);

                subProjectFileInfo.TaskUniqueId += nSP_DelayCurrent;
                SubProjectsInfo.Add(subProjectFileInfo.TaskUniqueId, subProjectFileInfo);
            }

            // The placeholder becomes an expanded summary marked as loaded.
            _oldTask.IsSubprojectLoaded = true;
            _oldTask.Summary.Bool = true;
            _oldTask.Collapsed = false;

            RaiseLoadProgressChanged(60);

            mSPFile.Options = Options;

            IsTPDFinishDateCalculated = false;

            // Advances the offset so the next merge gets a separate ID range.
            nSP_DelayCurrent += nSP_DelayInc;
        }

        /// <summary>
        /// Returns how many subproject tasks come before the one with the given UniqueID, in list
        /// order. For example, with subproject tasks whose UIDs are 5, 9 and 12, UID 9 gives 1.
        /// When the UID is zero or less, or is not found, the result is the total count, here 3.
        /// </summary>
        private int GetSubprojectOrder(int subprojectFileTaskUniqueId)
        {
            var subProjectOrder = 0;

            foreach (Task task in m_allTasks)
            {
                if (task.IsSubproject)
                {
                    if (subprojectFileTaskUniqueId > 0 && task.UniqueID == subprojectFileTaskUniqueId)
                    {
                        return subProjectOrder;
                    }
                    subProjectOrder++;
                }
            }

            return subProjectOrder;
        }

        /// <summary>
        /// Opens the stream as a new MPPFile and then merges it the same way as the MPPFile
        /// overload above, except that link colours are not set. The file is registered in
        /// SubProjects only for a non-null stream.
        /// </summary>
        public void LoadSubproject(int _TaskUniqueID, int _OldTaskUniqueID, Stream _SPFile, SubprojectInfo _SPInfo,
            Lang lang, string _Password)
        {
            RaiseLoadProgressChanged(5);

            MPPFile mSPFile = new MPPFile(_SPFile);
            mSPFile.OptionsViewDate = OptionsViewDate;

            RaiseLoadProgressChanged(30);

            if (_SPFile != null)
            {
                if (SubProjects.ContainsKey(_SPInfo))
                {
                    SubProjects[_SPInfo] = mSPFile;
                }
                else
                {
                    SubProjects.Add(_SPInfo, mSPFile);
                }
            }

            // The remaining steps follow the MPPFile overload: the offset starts at
            // nSP_DelayStart, resources are shifted or merged, and the sub tasks are spliced in
            // after the placeholder.
            if (nSP_DelayCurrent == 0) nSP_DelayCurrent = nSP_DelayStart;

            TaskComparer comparer = new TaskComparer();

            Task _oldTask = (Task) TasksUniqueIDs[_TaskUniqueID];
            Task task = null;
            int parentFileTaskPlusOneID = _oldTask.ID;
            int i = 0;
            int j = 0;

            SortedList resources = new SortedList();

            Resource resource;
            for (int r = 0; r < mSPFile.AllResources.Count; r++)
            {
                resource = (Resource) mSPFile.AllResources[r];
                if (resource.UniqueID > 0)
                {
                    if (MergeResources)
                    {
                        bool isMerged = false;

                        resource.UniqueID += nSP_DelayCurrent;
                        foreach (Resource mResource in AllResources)
                        {
                            if (mResource.Name == resource.Name && mResource.Type.ResourceType == resource.Type.ResourceType
                                && mResource.Group == resource.Group)
                            {
                                resources.Add(resource.UniqueID, mResource);
                                isMerged = true;
                                break;
                            }
                        }
                        if (!isMerged)
                        {                            
                            AllResources.Add(resource);
                        }
                    }
                    else
                    {                        
                        resource.UniqueID += nSP_DelayCurrent;                        
                        AllResources.Add(resource);
                    }
                }
            }
            RaiseLoadProgressChanged(35);

            // Renumbers the master tasks and inserts the sorted sub tasks after the placeholder,
            // with shifted UniqueIDs and relative outline levels.
            while (i < m_allTasks.Count)
            {
                task = (Task) m_allTasks[i];
                j = task.ID;
                task.ID = i + parentFileTaskPlusOneID;
                if (TasksIDs.ContainsKey(task.ID)) {
                    TasksIDs[task.ID] = task;
                } else {
                    TasksIDs.Add(task.ID, task);
                }

                if (_oldTask.UniqueID == task.UniqueID)
                {
                    mSPFile.m_allTasks.Sort(comparer);

                    int subProjPlusOne = 0;
                    for (int t = 0; t < mSPFile.m_allTasks.Count; t++)
                    {
                        Task newTask = (Task) mSPFile.m_allTasks[t];
                        if (newTask.UniqueID > 0)
                        {
                            i++;
                            subProjPlusOne = i + parentFileTaskPlusOneID - newTask.ID;
                            newTask.UniqueID = newTask.UniqueID + nSP_DelayCurrent;
                            newTask.VisibleID = newTask.ID;
                            newTask.ID = i + parentFileTaskPlusOneID;
                            newTask.ParentFile = this;
                            newTask.OutlineLevel += task.OutlineLevel;
                            newTask.IsFromSubProject = _SPInfo;
                            m_allTasks.Insert(i, newTask);
                            TasksUniqueIDs.Add(newTask.UniqueID, newTask);
                            if (TasksIDs.ContainsKey(newTask.ID))
                            {
                                TasksIDs[newTask.ID] = newTask;
                            }
                            else
                            {
                                TasksIDs.Add(newTask.ID, newTask);
                            }
                            if (newTask.Predecessors != null)
                            {
                                MPPRelation predecessorItem = null;
                                for (var it = newTask.Predecessors.iterator(); it.MoveNext();)
                                {
                                    predecessorItem = (MPPRelation) it.Current;
                                    predecessorItem.ParentFile = this;
                                }
                            }
                            if (newTask.Successors != null)
                            {
                                MPPRelation successorsItem = null;
                                for (var it = newTask.Successors.iterator(); it.MoveNext();)
                                {
                                    successorsItem = (MPPRelation) it.Current;
                                    successorsItem.ParentFile = this;
                                }
                            }
                        }
                    }                    
                    i++;
                }
                else
                {
                    i++;
                }
            }
            RaiseLoadProgressChanged(45);
            ResourceAssignment ressourceAssignment;
            // Shifts the assignments and re-points any merged ones, as in the overload above.
            for (int a = 0; a < mSPFile.AllResourceAssignments.Count; a++)
            {
                ressourceAssignment = (ResourceAssignment) mSPFile.AllResourceAssignments[a];

                ressourceAssignment.AssignmentUniqueID += nSP_DelayCurrent;
                if (ressourceAssignment.ResourceUniqueID > 0)
                {
                    ressourceAssignment.ResourceUniqueID += nSP_DelayCurrent;
                    if (MergeResources)
                    {
                        if (resources.ContainsKey(ressourceAssignment.ResourceUniqueID))
                        {
                            Resource foundResource = (Resource) resources[ressourceAssignment.ResourceUniqueID];
                            ressourceAssignment.ResourceID = foundResource.ID;
                            ressourceAssignment.ResourceUniqueID = foundResource.UniqueID;
                            foundResource.ResourceAssignments.Add(ressourceAssignment);
                        }
                    }
                }
                AllResourceAssignments.Add(ressourceAssignment);
            }

            RaiseLoadProgressChanged(50);
            MPXTaskSplit taskSplits;
            // Baseline split TaskIds and nested subproject infos get the same offset as the tasks.
            for (int p = 0; p < mSPFile.BaselineTaskSplits.Count; p++)
            {
                taskSplits = mSPFile.BaselineTaskSplits[p];
                taskSplits.TaskId += nSP_DelayCurrent;
            }

            SubprojectInfo subProjectFileInfo;
            for (int s = 0; s < mSPFile.SubProjectsInfo.Count; s++)
            {
                subProjectFileInfo = (SubprojectInfo) mSPFile.SubProjectsInfo.GetByIndex(s);

                subProjectFileInfo.TaskUniqueId += nSP_DelayCurrent;                
                SubProjectsInfo.Add(subProjectFileInfo.TaskUniqueId, subProjectFileInfo);
            }

            _oldTask.IsSubprojectLoaded = true;
            _oldTask.Summary.Bool = true;            
            _oldTask.Collapsed = false;

            RaiseLoadProgressChanged(60);

            mSPFile.Options = Options;

            IsTPDFinishDateCalculated = false;

            // The offset advances for the next subproject.
            nSP_DelayCurrent += nSP_DelayInc;
        }
        #endregion SubProject

        /// <summary>
        /// Loads a resource pool into ResourcePool.RPFile. The pool file is created on first use
        /// and reprocessed from the stream on every call. Afterwards this project's start and
        /// finish are widened so they cover the pool's dates. Password errors are passed on as they
        /// are; other errors are wrapped with the prefix "LoadResourcePool: ".
        /// </summary>
        public void LoadResourcePool(Stream resourcePoolStream, string resourcePoolFile)
        {
            try
            {
                if (ResourcePool.RPFile == null)
                {
                    IsTPDFinishDateCalculated = false;
                    ResourcePool.RPFile = new MPPFile(resourcePoolFile, 53199, Lang, null);
                    ResourcePool.RPFile.OptionsViewDate = OptionsViewDate;
                }
                ResourcePool.RPFile.Reprocess(resourcePoolStream);

                if (ProjectHeader.StartDate > ResourcePool.RPFile.ProjectHeader.StartDate)
                {
                    ProjectHeader.StartDate = ResourcePool.RPFile.ProjectHeader.StartDate;
                }
                if (ProjectHeader.FinishDate < ResourcePool.RPFile.ProjectHeader.FinishDate)
                {
                    ProjectHeader.FinishDate = ResourcePool.RPFile.ProjectHeader.FinishDate;
                }
            }
            catch (MPPPasswordException e)
            {                
                throw e;
            }
            catch (Exception e)
            {
                throw new Exception("LoadResourcePool: " + e.Message);
            }
        }

        /// <summary>
        /// Returns the first view with a matching ID, skipping null entries, or null if none
        /// matches.
        /// </summary>
        internal ViewData GetViewByID(int id)
        {
            ViewData foundView = null;
            foreach (ViewData mView in Views.Values)
            {
                if (mView == null) continue;
                else if (mView.ID == id)
                {
                    foundView = mView;
                    break;
                }
            }
            return foundView;
        }

        /// <summary>
        /// Returns the first filter with a matching ID, skipping null entries, or null if none
        /// matches.
        /// </summary>
        internal Filter GetFilterByID(int id)
        {
            Filter foundFilter = null;
            foreach (Filter mFilter in m_filters)
            {
                if (mFilter == null) continue;
                else if (mFilter.ID == id)
                {
                    foundFilter = mFilter;
                    break;
                }
            }
            return foundFilter;
        }

        /// <summary>
        /// Builds CurrencyFormat from the current culture using the project's currency settings,
        /// then rewrites cost resource amounts stored in the tasks' ResourceNames. oldSymbol is
        /// needed only to re-parse amounts that were stored with a zero cost.
        /// </summary>
        public void UpdateCurrencyFormat(string oldSymbol = "")
        {
            // Caps the stored digit count at 2, so 3 becomes 2 in the settings themselves.
            CurrencySettings.CurrencyDigits = Math.Min(2, CurrencySettings.CurrencyDigits);

            var cloneNumberFormat = (NumberFormatInfo) CultureInfo.CurrentCulture.NumberFormat.Clone();

            cloneNumberFormat.CurrencySymbol = CurrencySettings.CurrencySymbol;
            cloneNumberFormat.CurrencyDecimalDigits = CurrencySettings.CurrencyDigits;
            // SymbolPosition is used directly as the .NET positive currency pattern: 0 is $n, 1 is
            // n$, 2 is $ n and 3 is n $. Values outside 0 to 3 are rejected by NumberFormatInfo.
            cloneNumberFormat.CurrencyPositivePattern = CurrencySettings.SymbolPosition;

            // Picks the negative pattern that places the symbol the same way in parentheses: 0 is
            // ($n), 4 is (n$), 14 is ($ n) and 15 is (n $).
            switch (CurrencySettings.SymbolPosition)
            {
                case 0:
                    cloneNumberFormat.CurrencyNegativePattern = 0;
                    break;
                case 1:
                    cloneNumberFormat.CurrencyNegativePattern = 4;
                    break;
                case 2:
                    cloneNumberFormat.CurrencyNegativePattern = 14;
                    break;
                case 3:
                    cloneNumberFormat.CurrencyNegativePattern = 15;
                    break;
            }
            cloneNumberFormat.NumberDecimalDigits = 2;
            cloneNumberFormat.PercentDecimalDigits = 0;
            // Percent pattern 1 writes n% and -n%, with no decimals.
            cloneNumberFormat.PercentPositivePattern = 1;
            cloneNumberFormat.PercentNegativePattern = 1;

            CurrencyFormat = cloneNumberFormat;
            foreach (ResourceAssignment resourceAssignment in this.AllResourceAssignments)
            {
                if (resourceAssignment != null && resourceAssignment.Resource != null && resourceAssignment.Resource.IsCost())
                {
                    var resourceName = resourceAssignment.Task.ResourceNames.GetExtData(resourceAssignment.ResourceName);
                    // A non-zero cost is written again through Cost.ToString.
                    if (resourceAssignment.Cost.Cost != 0.0m)
                    {
                        resourceAssignment.Task.ResourceNames.SetExtData(resourceAssignment.ResourceName,
                            resourceAssignment.Cost.ToString());
                    }
                    else if (resourceName != string.Empty && oldSymbol != string.Empty)
                    {
                        // Otherwise the stored text is stripped of the old symbol and parsed as a
                        // decimal under the current culture. For example, "€ 12.50" with oldSymbol
                        // "€" gives 12.50, which is then formatted again through MPPCost. Text
                        // that cannot be parsed is left unchanged.
                        try
                        {
                            var digit = decimal.Parse(resourceName.Replace(oldSymbol, "").Trim());
                            var mppCost = new MPPCost(this, digit);
                            resourceAssignment.Task.ResourceNames.SetExtData(resourceAssignment.ResourceName, mppCost.ToString());
                        }
                        catch { } //ignore
                    }
                }                
            }            
        }
        public static string RtfToText(string rtf)
        {                        
            return RichTextStripper.StripRichTextFormat(rtf);
        }

        /// <summary>
        /// Wraps text in a fixed RTF document with a single font at \fs16, which is 8 points since
        /// RTF counts half-points. The text is inserted as it is, so backslashes, braces and
        /// non-ASCII characters must be escaped beforehand, as GetNotesRTF does.
        /// </summary>
        public static string TextToRtf(string text)
        {
            return
                $"{{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang2057{{\\fonttbl{{\\f0\\fnil\\fcharset0 Microsoft Sans Serif;}}}}\\viewkind4\\uc1\\pard\\f0\\fs16 {text}\\par}}";
        }

        /// <summary>
        /// Converts plain note text into RTF. Null or empty input gives null, and trailing CR and
        /// LF characters are removed first.
        /// </summary>
        public string GetNotesRTF(string input)
        {
            if (string.IsNullOrEmpty(input)) return null;

            input = input.TrimEnd('\r', '\n');

            var sb = new StringBuilder(input);

            // Backslashes must be doubled before braces are escaped; otherwise the backslashes
            // added for braces would be doubled too. For example, a{b}\c becomes a\{b\}\\c.
            sb.Replace("\\", "\\\\"); // Replace \ with \\
            sb.Replace("{", "\\{"); // Replace { with \{
            sb.Replace("}", "\\}"); // Replace } with \}

            input = sb.ToString();

            var sb2 = new StringBuilder();

            for (var i = 0; i < input.Length; i++)
            {
                var c = input[i];

                if (c > 127)
                    sb2.Append("\\u" + Convert.ToUInt32(c).ToString() + "?");
                else if (c == '\n')    // Newline to Carriage Return + Newline
                {
                    // A line feed becomes \par followed by CR and LF. A CR that was already in the
                    // input stays, so CR LF turns into CR \par CR LF.
                    sb2.Append(@"\par");
                    sb2.Append('\r');
                    sb2.Append(c);
                }                    
                else
                    sb2.Append(c);
            }
            return TextToRtf(sb2.ToString());
        }

        /// <summary>
        /// Accepts the differences on every external link of every externally linked task. Nothing
        /// happens when there are none.
        /// </summary>
        public void AcceptAllDifferences()
        {
            if (ExternalLinkedTasks == null)
            {                
                return;
            }

            foreach (ExternalLinkedTask elTask in ExternalLinkedTasks.Values)
            {
                foreach (ExternalLink link in elTask.ExternalLinks)
                {
                    link.AcceptDifferences();
                }
            }
        }

        /// <summary>
        /// Returns true as soon as any external link reports visible differences, and false when
        /// there are no linked tasks.
        /// </summary>
        public bool HasVisibleDifferences()
        {
            if (ExternalLinkedTasks == null)
            {
                return false;
            }
            
            foreach (ExternalLinkedTask elTask in ExternalLinkedTasks.Values)
            {
                foreach (ExternalLink link in elTask.ExternalLinks)
                {
                    if (link.HasVisibleDifferences)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        #region Events

        public event LoadProgressChangedDelegate LoadProgressChanged;

        /// <summary>
        /// Invokes LoadProgressChanged only when a handler is attached. The loaders report stages
        /// such as 5, 30, 35, 45, 50 and 60.
        /// </summary>
        protected virtual void OnLoadProgressChanged(int e)
        {
            if (LoadProgressChanged != null)
            {
                LoadProgressChanged(e);
            }
        }

        #endregion Events
        #region Events Launcher

        /// <summary>
        /// Public entry point that lets code outside the class report load progress.
        /// </summary>
        public void RaiseLoadProgressChanged(int e)
        {
            OnLoadProgressChanged(e);
        }

        #endregion Events Launcher
    }
}
