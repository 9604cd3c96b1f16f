/*
 * Builds the nodes of a filter tree (a TreeViewDataSource) from a list of tasks or resources for
 * one field, then restores check marks from the active view's stored filter list for that field.
 * CreateNodes branches on the static ClassType and the field: task names become an outline
 * hierarchy, start and finish dates become a year, month and day tree, and other fields become a
 * flat, sorted list of distinct values. State is shared through static members: ClassType must be
 * set before CreateNodes is called, m_TaskItems is stored before the task-name recursion reads it,
 * and IsBlankInTaskName persists between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ValdeTra.Mpp;
using static ValdeTra.Mpp.MPPRelation;
using static ValdeTra.Mpp.TreeFilterEngine;
using ValdeTra.Support.Collections;
using AlveTra;
using AlveTra.PseudoDrawing;

namespace Velvario.ProjectMac
{
    public static class TreeViewNodesCreator
    {
        /// <summary>
        /// Chooses whether CreateNodes treats its list as tasks or as resources; with any other
        /// value no nodes are built, but the check-state step still runs.
        /// </summary>
        public static ClassType ClassType { get; set; }

        /// <summary>
        /// Holds the list passed for the task-name field so the recursive child builder can skip
        /// child tasks that are not in that list.
        /// </summary>
        private static ArrayList m_TaskItems;

        /// <summary>
        /// Entry point: fills the data source from arrayList, then marks nodes from the stored
        /// filter list, or checks the select-all node when no list is stored for fieldType.
        /// </summary>
        public static void CreateNodes(ArrayList arrayList, int fieldType, TreeViewDataSource treeViewDataSource,
            bool includeAssignments = false)
        {
            switch (ClassType)
            {
                case ClassType.MPP_TASK_TYPE:
                    CreateNodesForTask(arrayList, fieldType, treeViewDataSource, includeAssignments);
                    break;
                case ClassType.MPP_RESOURCE_TYPE:
                    CreateNodesForResource(arrayList, fieldType, treeViewDataSource, includeAssignments);
                    break;
            }

            // A non-null list from GetList means a filter on this field is already active, so its
            // values are re-checked instead of selecting everything.
            if (Global.app.mFile.ActiveViewData.AutoFilter.TreeFilterInstance.GetList(fieldType) != null)
                CheckNodesForTask(fieldType, treeViewDataSource);
            else if (Global.app.mFile.ActiveViewData.AutoFilter.TreeFilterInstance.GetList(fieldType) != null)
                CheckNodesForResource(fieldType, treeViewDataSource);
            else
            {
                // With no stored list, every value starts selected; AfterCheckOnSelectAllNode is
                // called after the state is set on the select-all node.
                treeViewDataSource.SelectAllNode.State = NodeState.Checked;
                treeViewDataSource.AfterCheckOnSelectAllNode();
            }
        }

        /// <summary>
        /// Top-level nodes are only switched to Checked here, never to UnChecked. Their descendants
        /// get both states in AddNodeRecursive, and SetStateToSelectAll runs last, after every node
        /// has its state.
        /// </summary>
        private static void CheckNodesForTask(int fieldType, TreeViewDataSource treeViewDataSource)
        {
            var checkedValues = Global.app.mFile.ActiveViewData.AutoFilter.TreeFilterInstance.GetList(fieldType);
            foreach (var childNode in treeViewDataSource.Nodes)
            {
                // Tags are matched with MppFieldEqualityComparer rather than default equality, the
                // same comparer used when values were collected.
                if (checkedValues.Contains(childNode.Tag, new MppFieldEqualityComparer()))
                    childNode.State = NodeState.Checked;
                AddNodeRecursive(childNode, fieldType);
            }
            treeViewDataSource.SetStateToSelectAll();
        }

        /// <summary>
        /// Same body as CheckNodesForTask: checks top-level nodes whose tag is in the stored list,
        /// recurses, then updates the select-all node.
        /// </summary>
        private static void CheckNodesForResource(int fieldType, TreeViewDataSource treeViewDataSource)
        {
            var checkedValues = Global.app.mFile.ActiveViewData.AutoFilter.TreeFilterInstance.GetList(fieldType);
            foreach (var childNode in treeViewDataSource.Nodes)
            {
                if (checkedValues.Contains(childNode.Tag, new MppFieldEqualityComparer()))
                    childNode.State = NodeState.Checked;
                AddNodeRecursive(childNode, fieldType);
            }
            treeViewDataSource.SetStateToSelectAll();
        }

        /// <summary>
        /// Resource start and finish dates go to the date tree; every other resource field becomes
        /// a flat value list.
        /// </summary>
        private static void CreateNodesForResource(ArrayList arrayList, int fieldType, TreeViewDataSource treeViewDataSource, bool includeAssignments = false)
        {
            switch (fieldType)
            {
                case Column.RESOURCE_FINISH:
                case Column.RESOURCE_START:
                    CreateNodesForDate(arrayList, fieldType, treeViewDataSource, includeAssignments);
                    break;
                default:
                    CreateResourceNodes(arrayList, fieldType, treeViewDataSource, includeAssignments);
                    break;
            }
        }

        /// <summary>
        /// The task-name field needs the full list stored in m_TaskItems first, because
        /// AddChildrenInTreeForTaskName tests child tasks against it.
        /// </summary>
        private static void CreateNodesForTask(ArrayList arrayList, int fieldType, TreeViewDataSource treeViewDataSource, bool includeAssignments = false)
        {
            switch (fieldType)
            {
                case Column.TASK_NAME:
                    m_TaskItems = arrayList;
                    CreateNodesForTaskName(arrayList, treeViewDataSource, includeAssignments);
                    break;
                case Column.TASK_START:
                case Column.TASK_FINISH:
                    CreateNodesForDate(arrayList, fieldType, treeViewDataSource, includeAssignments);
                    break;
                default:
                    CreateTaskNodes(arrayList, fieldType, treeViewDataSource, includeAssignments);
                    break;
            }
        }
        
        /// <summary>
        /// Collects the distinct values of fieldType over the resources, plus optionally their
        /// assignments, and turns them into flat nodes.
        /// </summary>
        private static void CreateResourceNodes(ArrayList arrayList, int fieldType,
            TreeViewDataSource treeViewDataSource, bool includeAssignments = false)
        {
            var values = new List<object>();
            // Sorting the ArrayList in place also reorders the caller's list.
            arrayList.Sort(new MppFieldsComparer(fieldType));

            if (includeAssignments)
            {
                // Assignments with no resource are added first, except those whose task has
                // UniqueID 0.
                var notAssigned = Global.app.mFile.GetAllUnassigned().Where(ra =>
                    ra.Resource == null && ra.Task.UniqueID != 0);
                AddAssignmentsValuesIfNotExists(values, notAssigned, fieldType, ClassType.MPP_RESOURCE_TYPE);
            }

            foreach (Resource r in arrayList)
            {
                // A null property value adds nothing for the resource itself, but its assignments
                // are still scanned when requested.
                var value = MPPFields.GetResourcePropertyValue(fieldType, r);
                if (value != null)
                    AddValueIfNotExists(values, value);
                if (includeAssignments)
                {
                    var assignments = r.ResourceAssignments.Cast<ResourceAssignment>();
                    AddAssignmentsValuesIfNotExists(values, assignments, fieldType, ClassType.MPP_RESOURCE_TYPE);
                }
            }

            AddNodesInTreeFromValues(treeViewDataSource, values);
        }

        /// <summary>
        /// Sets each descendant's state from the stored filter list, recurses depth first, and
        /// after each child calls SetStateForParent so this node reflects its children's states.
        /// </summary>
        private static void AddNodeRecursive(TreeNode node, int fieldType)
        {
            // The stored list is fetched again at every level of the recursion instead of being
            // passed down.
            var checkedValues = Global.app.mFile.ActiveViewData.AutoFilter.TreeFilterInstance.GetList(fieldType);
            foreach (var childNode in node.ChildNodes)
            {
                if (checkedValues.Contains(childNode.Tag, new MppFieldEqualityComparer()))
                    childNode.State = NodeState.Checked;
                else childNode.State = NodeState.UnChecked;

                AddNodeRecursive(childNode, fieldType);
                node.SetStateForParent();
            }
        }


        /// <summary>
        /// Builds the flat value list for task fields other than name and dates, with special
        /// handling for a few field numbers.
        /// </summary>
        private static void CreateTaskNodes(ArrayList arrayList, int fieldType,
            TreeViewDataSource treeViewDataSource, bool includeAssignments)
        {
            var values = new List<object>();
            arrayList.Sort(new MppFieldsComparer(fieldType));
            // Without assignments, tasks with equal field values are dropped first. Distinct keeps
            // the first of each group in the sorted order.
            if (includeAssignments == false)
            {
                arrayList =
                    new ArrayList(arrayList.Distinct(new MppFieldsComparer(fieldType))
                        .ToList());
            }

            // A SortedSet removes duplicate texts and keeps them ordered; they are added to values
            // only after every task has been read.
            SortedSet<string> blankTexts = new SortedSet<string>();

            foreach (Task task in arrayList)
            {
                var value = MPPFields.GetTaskPropertyValue(fieldType, task);
                if (value != null)
                {
                    // For field 49 the value is an MPPTextList: each entry is collected
                    // separately, and an empty list records an empty string, which later shows as
                    // "(blank)".
                    if (fieldType.Equals(49))
                    {
                        
                        // Only the contents of GetList(false) are used as entries.
                        ArrayList list = ((MPPTextList)value).GetList(false);
                        foreach (var text in list)
                            blankTexts.Add(text.ToString());
                        if (list.Count == 0)
                            blankTexts.Add(string.Empty);
                    }
                    else if (fieldType.Equals(543)
                             && task.ParentFile.ProjectTaskStatusMethod
                                 .IsDeadlineAndMaxCostAsTaskMethod)
                    {
                        var statusType = task.Status.MppStatusTypeToString();
                        var statusBudgetType = task.Status.MppBudgetStatusTypeToString();

                        if (!string.IsNullOrEmpty(statusType))
                            AddValueIfNotExists(values, statusType);

                        if (!string.IsNullOrEmpty(statusBudgetType))
                            AddValueIfNotExists(values, statusBudgetType);
                    }
                    else
                    {
                        // For field 94 the value is passed through MPPFile.RtfToText, so the plain
                        // text is stored and compared rather than the raw string.
                        if (fieldType.Equals(94))
                        {
                            value = MPPFile.RtfToText(value.ToString());
                        }

                        AddValueIfNotExists(values, value);
                    }


                    // Assignments are read only when the task's own value was non-null.
                    if (includeAssignments)
                    {
                        var assignments = task.ResourceAssignments.Cast<ResourceAssignment>();
                        AddAssignmentsValuesIfNotExists(values, assignments, fieldType, ClassType.MPP_TASK_TYPE);
                    }
                }
            }
            // The collected texts are merged last, so a text already present in values is not
            // added twice.
            if (fieldType.Equals(49))
            {
                foreach (var text in blankTexts)
                {
                    AddValueIfNotExists(values, text);
                }
            }

            AddNodesInTreeFromValues(treeViewDataSource, values);
        }

        /// <summary>
        /// Values are sorted with TreeFilterEngine.MppFieldComparer before nodes are created, so
        /// node order follows that comparer and not insertion order. Each node keeps the original
        /// value in Tag for later matching.
        /// </summary>
        private static void AddNodesInTreeFromValues(TreeViewDataSource treeView, List<object> values)
        {
            values.Sort(new TreeFilterEngine.MppFieldComparer());
            foreach (var value in values)
            {
                // An empty string becomes a node labelled "(blank)". Any other value is labelled
                // with its first line, so "Alpha\nBeta" shows as "Alpha...".
                var node = value.ToString() == ""
                    ? new TreeNode("(blank)")
                    : new TreeNode(GetNodeName( value.ToString()));
                node.Tag = value;
                treeView.Nodes.Add(node);
            }
        }

        /// <summary>
        /// Each call scans the whole list with MppFieldEqualityComparer, so collecting n values
        /// takes on the order of n² comparisons.
        /// </summary>
        private static void AddValueIfNotExists(List<object> values, object value)
        {
            if (!values.Contains(value, new MppFieldEqualityComparer()))
            {
                values.Add(value);
            }
        }

        /// <summary>
        /// Adds each assignment's value for fieldType when it is non-null and IsItemValidExcepField
        /// accepts the assignment for this field; classType is passed through to
        /// GetAssignmentPropertyValue.
        /// </summary>
        private static void AddAssignmentsValuesIfNotExists(
            List<object> values, IEnumerable<ResourceAssignment> assignments, int fieldType, ClassType classType)
        {
            foreach (var assignment in assignments)
            {
                var value = MPPFields.GetAssignmentPropertyValue(fieldType, assignment, classType);
                if (value != null &&
                    Global.app.activeView.View.AutoFilter.TreeFilterInstance.IsItemValidExcepField(assignment, fieldType,
                        false, ClassType.MPP_ResourceAssignment_TYPE))
                {
                    AddValueIfNotExists(values, value);
                }
            }
        }

        /// <summary>
        /// Splits only on '\n'. A name with no line break is returned unchanged.
        /// </summary>
        private static string GetNodeName(string name)
        {
            var segments = name.Split('\n');
            if (segments.Length > 1)
                return segments[0] + "...";
            return name;
        }

        /// <summary>
        /// Pairs a day of the month with the date it came from, so the same day within one month
        /// appears only once in the HashSet.
        /// </summary>
        public class DayAndMPPDate
        {
            public int Day { get; set; }
            public MPPDate MppDate { get; set; }

            /// <summary>
            /// Two items are equal when their Day matches and the day, month and year of
            /// MppDate.Date match; the time of day is ignored.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj == null || this.GetType() != obj.GetType())
                {
                    return false;
                }
                else
                {
                    var item = obj as DayAndMPPDate;
                    if (item.Day != Day)
                        return false;

                    var b1 = MppDate.Date.Day.Equals(item.MppDate.Date.Day);
                    var b2 = MppDate.Date.Month.Equals(item.MppDate.Date.Month);
                    var b3 = MppDate.Date.Year.Equals(item.MppDate.Date.Year);
                    return b1 & b2 & b3;
                }
            }

            /// <summary>
            /// Hashing by Day alone agrees with Equals, because equal items always have equal Day.
            /// </summary>
            public override int GetHashCode()
            {
                return Day;
            }
        }

        /// <summary>
        /// When any date is not available, a single localized node tagged with an MPPDate of
        /// DateTime.MaxValue is added before the year nodes, so it appears first.
        /// </summary>
        private static void CreateNodesForDate(ArrayList arrayList, int fieldType, TreeViewDataSource treeViewDataSource, bool includeAssignments = false)
        {
            var monthOnYear = new Dictionary<int, HashSet<int>>();
            var daysPerMonthAndYear = new Dictionary<Point, HashSet<DayAndMPPDate>>();
            var hasNa = AddDictionaryValues(arrayList, fieldType, monthOnYear, daysPerMonthAndYear, includeAssignments);
            if (hasNa)
            {
                var nodeNa = new TreeNode(Global.app.mFile.Lang.HPVDictionary["kDate_NotAvailable"].ToString());
                nodeNa.Tag = new MPPDate(Global.app.mFile, DateTime.MaxValue);
                treeViewDataSource.Nodes.Add(nodeNa);
            }
            AddTreeNodes(treeViewDataSource, monthOnYear, daysPerMonthAndYear);
        }

        /// <summary>
        /// Adds one node per year in ascending order, month nodes sorted by number under each year,
        /// and day nodes sorted ascending under each month. Only day nodes get a Tag and a
        /// DataSource.
        /// </summary>
        private static void AddTreeNodes(TreeViewDataSource treeViewDataSource,
            Dictionary<int, HashSet<int>> monthOnYear, Dictionary<Point, HashSet<DayAndMPPDate>> daysPerMonthAndYear)
        {
            var monthNames = CultureInfo.CurrentCulture.DateTimeFormat.MonthNames;
            foreach (var y in monthOnYear.Keys.OrderBy(y => y))
            {
                var year = new TreeNode(y.ToString());
                var months = monthOnYear[y].ToList();
                months.Sort();
                treeViewDataSource.Nodes.Add(year);

                foreach (var m in months)
                {
                    // Month m (1–12) maps to index m − 1 of the current culture's MonthNames, so
                    // month 3 gives the third name.
                    var monthNode = new TreeNode(monthNames[m - 1]);
                    year.ChildNodes.Add(monthNode);

                    Point p = new Point(y, m);
                    // The (year, month) key is always present here, because AddDateInDictionary
                    // fills both dictionaries together for each date.
                    var listOfDays = daysPerMonthAndYear[p].ToList();
                    // Subtracting the days gives the ascending order; for example 3 − 17 is
                    // negative, so day 3 sorts before day 17.
                    listOfDays.Sort((date, mppDate) => date.Day - mppDate.Day);
                    foreach (var d in listOfDays)
                    {
                        var dayNode = new TreeNode(d.Day.ToString());
                        dayNode.Tag = d.MppDate;
                        dayNode.DataSource = treeViewDataSource;
                        monthNode.ChildNodes.Add(dayNode);
                    }
                }
            }
        }

        /// <summary>
        /// Walks tasks and resources, adds each available date to the two dictionaries, and returns
        /// whether any date was not available. Assignments are read only for resources, and only
        /// when includeAssignments is true.
        /// </summary>
        private static bool AddDictionaryValues(ArrayList arrayList, int fieldType,
            Dictionary<int, HashSet<int>> monthOnYear, Dictionary<Point, HashSet<DayAndMPPDate>> daysPerMonthAndYear, bool includeAssignments = false)
        {
            var hasNa = false;
            foreach (var item in arrayList)
            {
                // Items that are neither Task nor Resource are ignored.
                if (item is Task)
                {
                    var task = (Task)item;
                    var mppDate = (MPPDate) MPPFields.GetTaskPropertyValue(fieldType, task);
                    if (TreeFilterEngine.IsDateNa(mppDate.Date))
                    {
                        hasNa = true;
                    }
                    else AddDateInDictionary(monthOnYear, daysPerMonthAndYear, mppDate);
                }
                else if (item is Resource)
                {
                    var resource = (Resource)item;
                    var mppDate = (MPPDate) MPPFields.GetResourcePropertyValue(fieldType, resource);
                    if (TreeFilterEngine.IsDateNa(mppDate.Date))
                    {
                        hasNa = true;
                    }
                    else AddDateInDictionary(monthOnYear, daysPerMonthAndYear, mppDate);
                    if (includeAssignments)
                    {
                        var assignments = resource.ResourceAssignments.Cast<ResourceAssignment>();
                        foreach (var assignment in assignments)
                        {
                            if (Global.app.activeView.View.AutoFilter.TreeFilterInstance.IsItemValidExcepField(
                                assignment, fieldType, false, ClassType.MPP_ResourceAssignment_TYPE))
                            {
                                // Assignment dates are read with MPP_RESOURCE_TYPE, and only for
                                // assignments that pass IsItemValidExcepField.
                                mppDate = (MPPDate)MPPFields.GetAssignmentPropertyValue(fieldType, assignment,
                                    ClassType.MPP_RESOURCE_TYPE);
                                if (TreeFilterEngine.IsDateNa(mppDate.Date))
                                {
                                    hasNa = true;
                                }
                                else
                                    AddDateInDictionary(monthOnYear, daysPerMonthAndYear, mppDate);
                            }
                        }
                    }
                }
            }
            return hasNa;
        }

        /// <summary>
        /// Records the date's month under its year and the (day, date) pair under (year, month).
        /// For example, 2021-03-05 adds 3 to the set for year 2021 and day 5 to the set for key
        /// (2021, 3).
        /// </summary>
        private static void AddDateInDictionary(
            Dictionary<int, HashSet<int>> monthOnYear, 
            Dictionary<Point, HashSet<DayAndMPPDate>> daysPerMonthAndYear, MPPDate mppDate)
        {
            DateTime date = mppDate.Date;
            if (monthOnYear.ContainsKey(date.Year))
            {
                monthOnYear[date.Year].Add(date.Month);
            }
            else monthOnYear[date.Year] = new HashSet<int> { date.Month };

            if (daysPerMonthAndYear.ContainsKey(new Point(date.Year, date.Month)))
            {
                daysPerMonthAndYear[new Point(date.Year, date.Month)].Add(new DayAndMPPDate() { Day = date.Day, MppDate = mppDate });
            }
            else daysPerMonthAndYear[new Point(date.Year, date.Month)] = new HashSet<DayAndMPPDate>() { new DayAndMPPDate() { Day = date.Day, MppDate = mppDate} };
        }

        // ReSharper disable once MethodTooLong
        private static void CreateNodesForTaskName(ArrayList arrayList, TreeViewDataSource treeViewDataSource, bool includeAssignments)
        {
            // Enumerable.Min throws on an empty sequence, so an empty list returns before the
            // outline-level minimum is taken.
            if (arrayList.Count == 0)
                return;
           
            // Only tasks at the shallowest outline level in the list become top-level nodes;
            // deeper tasks are reached through the recursion from their parents.
            var minTaskOutlineLevel = arrayList.Cast<Task>().Select(task => task.OutlineLevel).Min();
            // Top-level tasks are visited in name order, so node order is alphabetical.
            foreach (var task in arrayList.Cast<Task>().OrderBy(t => t.Name))
            {
                // Subproject tasks are skipped at the top level.
                if (task.OutlineLevel == minTaskOutlineLevel 
                    && task.IsSubprojectTask == false)
                {
                    
                    TreeNode node;
                    // The first blank-named task creates the single "(blank)" node at index 1 of
                    // the top-level nodes and sets IsBlankInTaskName. Its Tag is the task's empty
                    // or null name.
                    if (IsBlankInTaskName == false)
                    {
                        if (string.IsNullOrEmpty(task.Name))
                        {
                            IsBlankInTaskName = true;
                            node = new TreeNode("(blank)");
                            treeViewDataSource.Nodes.Insert(1, node);
                        }
                        else
                        {
                            node = new TreeNode(task.Name);
                            treeViewDataSource.Nodes.Add(node);
                        }
                        node.Tag = task.Name;
                        node.DataSource = treeViewDataSource;

                        AddChildrenInTreeForTaskName(task, node, includeAssignments);

                    }
                    else if (string.IsNullOrEmpty(task.Name) == false)
                    {
                        node = new TreeNode(task.Name);
                        node.Tag = task.Name;
                        node.DataSource = treeViewDataSource;
                        
                        treeViewDataSource.Nodes.Add(node);

                        AddChildrenInTreeForTaskName(task, node, includeAssignments);
                    }
                    else
                    {
                        // A later blank-named task gets no node of its own; its children are added
                        // under the last node in the top-level list.
                        AddChildrenInTreeForTaskName(task, treeViewDataSource.Nodes[treeViewDataSource.Nodes.Count - 1], includeAssignments);
                    }
                   

                }
            }
        }

        /// <summary>
        /// Shared across calls and set by both name builders; once true, blank names no longer
        /// create a "(blank)" node.
        /// </summary>
        public static bool IsBlankInTaskName { get; set; }
        
        // ReSharper disable once MethodTooLong
        private static void AddChildrenInTreeForTaskName(Task task, TreeNode parentNode, bool includeAssignments)
        {
            if (task == null)
                return;
            if (task.ChildTasks.Count > 0)
            {
                // A node whose task has children gets a null Tag, so only leaf tasks carry a name
                // to match against the filter.
                parentNode.Tag = null;
            }
            
            if (includeAssignments)
            {
                // Resource names of assignments are added in name order as leaf nodes, tagged with
                // the resource name. Field 14 and the MPP_TASK_TYPE class are passed to
                // IsItemValidExcepField, and assignments without a resource are skipped.
                foreach (var resourceAssignment in task.ResourceAssignmentsSorted().Cast<ResourceAssignment>().OrderBy(ra => ra.ResourceName))
                {
                    if (Global.app.activeView.View.AutoFilter.TreeFilterInstance.IsItemValidExcepField(
                        resourceAssignment, 14,
                        true, ClassType.MPP_TASK_TYPE)
                        && resourceAssignment.Resource != null)
                    {
                        var node = new TreeNode(resourceAssignment.Resource.Name);
                        node.Tag = resourceAssignment.Resource.Name;
                        parentNode.ChildNodes.Add(node);
                    }
                }
            }
           

            var childTaskList = task.ChildTasks;
            // For a loaded subproject, the children come from every task of the sub-file, not from
            // ChildTasks, with the UniqueID 0 task removed.
            if (task.IsSubproject && task.IsSubprojectLoaded)
            {
                childTaskList = task.SubPrjInfo.subFile.AllTasks.Cast<Task>().ToList();
                childTaskList.Remove(childTaskList.Find(t => t.UniqueID == 0));
            }

            // Enumerable.Min would throw on an empty list, so the minimum is only taken when
            // children exist. With no children, the zero default is never used.
            int minChildOutlineLevel = 0;
            if (childTaskList.Count != 0)
            {
                 minChildOutlineLevel = childTaskList.Cast<Task>().Select(child => child.OutlineLevel).Min();
            }

            foreach (Task child in childTaskList.Cast<Task>().OrderBy(t => t.Name))
            {
                // Only subproject tasks at the shallowest level are taken as direct children;
                // deeper ones are reached by recursing from them.
                if (task.IsSubproject && task.IsSubprojectLoaded && child.OutlineLevel != minChildOutlineLevel)
                    continue;
                // A child gets a node only if it is in the list passed for the task-name field and
                // is not hidden. Skipping a child also skips all its descendants.
                if (m_TaskItems.Contains(child) && child.IsHidden == false)
                {
                    TreeNode node;
                    if (IsBlankInTaskName == false)
                    {
                        if (string.IsNullOrEmpty(child.Name))
                        {
                            IsBlankInTaskName = true;
                            node = new TreeNode("(blank)");
                            parentNode.DataSource.Nodes.Insert(1, node);
                        }
                        else
                        {
                            node = new TreeNode(child.Name);
                            parentNode.ChildNodes.Add(node);
                        }
                        node.Tag = child.Name;
                        node.DataSource = parentNode.DataSource;
                        AddChildrenInTreeForTaskName(child, node, includeAssignments);
                    }
                    else if (string.IsNullOrEmpty(child.Name) == false)
                    {
                        node = new TreeNode(child.Name);
                        node.Tag = child.Name;
                        node.DataSource = parentNode.DataSource;
                        parentNode.ChildNodes.Add(node);

                        AddChildrenInTreeForTaskName(child, node, includeAssignments);
                    }
                    else
                    {
                        // Once a "(blank)" node exists, a blank-named child's own children are
                        // attached to the last top-level node of the data source, not under
                        // parentNode.
                        AddChildrenInTreeForTaskName(child, parentNode.DataSource.Nodes[parentNode.DataSource.Nodes.Count - 1], includeAssignments);
                    }
                }
            }
        }
    }
}
