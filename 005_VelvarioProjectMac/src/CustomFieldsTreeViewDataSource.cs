/*
 * Builds the tree of selectable report fields shown in an AppKit outline view and keeps each
 * field's check state in step with the panel controller's selected Fields. The constructor reads
 * the tree, category, class type and visual element from the controller. It builds the node
 * hierarchy, then checks every leaf whose id appears in the selection. The shape of the tree
 * depends on three things: the class type (Goal, Task or Resource), whether the element is a table
 * or a chart, and for task charts whether the category is Time. Usually a table starts with flat
 * default-field leaves, then group headings that can hold baseline, custom or enterprise
 * subheadings ahead of their own leaves. The outline view reads Nodes through the three data
 * source overrides. Check changes leave through OnUpdateNode, and come back in through
 * UpdateNodeStateOnListDeleteItem and ReinitializeTreeOnCategory, each of which reloads the view
 * after changing the nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using AppKit;
using Foundation;

using ValdeTra.Mpp;
using ValdeTra.src.support.ProjectGoals;
using ValdeTra.src.support.VisualReports.FieldsPanelLists;
using CylaNex.SharedModels.Models.ReportDefinition.Fields;
using CylaNex.SharedModels.Models.ReportDefinition.VisualElements;

namespace Velvario.ProjectMac
{
	/// <summary>
	/// Data source for the panel's outline view. It owns the root node list and rebuilds it from
	/// static field-id lists whenever the category changes.
	/// </summary>
	public class CustomFieldsTreeViewDataSource : NSOutlineViewDataSource
	{
        /// <summary>
        /// Only its Lang member is used here, to turn field and heading keys into localized titles.
        /// </summary>
        private MPPFile _mppFile;

        private NSOutlineView _tree;
        /// <summary>
        /// Set once at construction. It picks both the layout branch in InitializeFieldsNode and
        /// the title lookup used for leaves in CreateParendNodeAndAddChilds.
        /// </summary>
        private FieldTypes _classType;
        /// <summary>
        /// Copied from the panel model at construction and replaced only by
        /// ReinitializeTreeOnCategory. Only FieldCategory.Time changes behaviour in this code: the
        /// task chart layout and the rule for which task ids become leaves.
        /// </summary>
        private FieldCategory _category;
        private CustomFieldsPanelController _controller;
        /// <summary>
        /// Only ever Table or Chart, fixed at construction.
        /// </summary>
        private ReportVisualElementTypes _visualElementType;

        /// <summary>
        /// Root-level rows of the outline view. The reference is readonly, but the contents are
        /// cleared and rebuilt on every initialization. Heading nodes carry field id -1, and leaves
        /// carry their real field id.
        /// </summary>
        public readonly List<CustomFieldsTreeViewNode> Nodes = new List<CustomFieldsTreeViewNode>();

        /// <summary>
        /// Raised with a leaf's field id and its new checked state when the user toggles a node
        /// through the tree delegate.
        /// </summary>
        public Action<int, bool> OnUpdateNode;

        public CustomFieldsTreeViewDataSource(CustomFieldsPanelController controller, MPPFile mfile)
        {
            _mppFile = mfile;
            _controller = controller;
            _tree = _controller.Tree;
            _category = _controller.FieldsPanelModel.Category;
            _classType = _controller.ClassType;
            // A null visual element, or any element that is not a ChartVisualElement, is treated
            // as a Table, because the `as` cast yields null in both cases.
            _visualElementType = (_controller.VisualElement as ChartVisualElement == null) ?  ReportVisualElementTypes.Table : ReportVisualElementTypes.Chart;

            // The delegate is expected to be a CustomFieldsTreeViewDelegate. Its node-state
            // callback is how user toggles reach this class.
            if (_tree.Delegate != null)
            {
                var del = _tree.Delegate as CustomFieldsTreeViewDelegate;

                // The handler is attached only if the delegate has none yet. If a second data
                // source is built against the same delegate, it adds no handler, and toggles keep
                // being forwarded through the first instance's OnUpdateNode.
                if (del.OnUpdateNodeState == null)
                {
                    del.OnUpdateNodeState += (node) =>
                    {
                        // The null-conditional call means toggles are simply dropped until a
                        // listener assigns OnUpdateNode.
                        OnUpdateNode?.Invoke(node.AssociatedFieldId, node.Checked);
                    };
                }
            }

            // Nodes must exist before CheckNodes walks them, so this order is required.
            InitializeFieldsNode();
            CheckNodes();
        }

        /// <summary>
        /// Applies the controller's selected Fields to the tree. When Fields is null or empty
        /// nothing is touched, so every node keeps the Checked value it was created with.
        /// </summary>
        public void CheckNodes()
        {
            if (_controller.Fields != null && _controller.Fields.Count > 0)
            {
                // Root nodes are passed a null parent, so a checked root-level leaf expands
                // nothing.
                foreach (var n in Nodes)
                {
                    FindAndCheckLeafNodeIfNeed(n, null);
                }
            }
        }

        /// <summary>
        /// Recursive walk that sets Checked only on nodes with no children, leaving headings
        /// untouched. A leaf not in Fields is set to false, so earlier checks are cleared. Only the
        /// direct parent of a checked leaf is expanded. For example, a checked leaf under Baseline
        /// under Duration expands Baseline but not Duration. A heading whose id list produced no
        /// children counts as a leaf here, and is checked only if Fields contains -1.
        /// </summary>
        private void FindAndCheckLeafNodeIfNeed(CustomFieldsTreeViewNode node, CustomFieldsTreeViewNode parentNode)
        {
            if (node.Nodes.Count == 0)
            {
                var check = _controller.Fields.Contains(node.AssociatedFieldId);
                node.Checked = check;
                if (check && parentNode != null)
                {
                    parentNode.Expanded = true;
                }
            }
            else
            {
                foreach (var n in node.Nodes)
                {
                    FindAndCheckLeafNodeIfNeed(n, node);
                }
            }
        }

        /// <summary>
        /// Unchecks the field after it has been removed from the selected list elsewhere. The
        /// whole tree is searched, so a field nested under a heading is found as well.
        /// </summary>
        public void UpdateNodeStateOnListDeleteItem(int id)
        {
            // Any exception from the search or the reload is swallowed, so a failure leaves the
            // tree as it was.
            try
            {
                // Returns the first node with this id in depth-first order. Every heading has id
                // -1, so a call with -1 would uncheck the first heading found.
                var node = FindNodeById(Nodes, id);
                if (node != null)
                {
                    node.Checked = false;
                    // The whole outline is reloaded so the cleared checkbox is redrawn.
                    _controller.Tree.ReloadData();
                }
            } catch { }
        }

        /// <summary>
        /// Depth-first, pre-order search: each node is tested before its children, and the first
        /// match ends the search. Returns null when no node in the subtree has the id.
        /// </summary>
        private CustomFieldsTreeViewNode FindNodeById(IEnumerable<CustomFieldsTreeViewNode> nodes, int id)
        {
            foreach (var n in nodes)
            {
                if (n.AssociatedFieldId == id)
                    return n;
                var found = FindNodeById(n.Nodes, id);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Rebuilds the whole tree for a new category. The category is stored first because
        /// InitializeFieldsNode and CreateParendNodeAndAddChilds both read it. Checks are then
        /// re-applied from the controller's Fields, which replaces any in-tree state, and the view
        /// is reloaded last.
        /// </summary>
        public void ReinitializeTreeOnCategory(FieldCategory category)
        {
            _category = category;
            InitializeFieldsNode();
            CheckNodes();
            _tree.ReloadData();
        }

        /// <summary>
        /// Layout for a goal table: default leaves at the root, then Duration, Cost, Date, Work,
        /// Number, Flag and Other headings. Heading titles are localized from the same keys the
        /// task and resource branches use.
        /// </summary>
        private void InitializeGoalTableFieldsNode()
        {
            var goalBaselineFieldsKey = _mppFile.Lang.ValueForKey("kTable_Baseline");
            var goalCustomFieldsKey = _mppFile.Lang.ValueForKey("kCustom");
            var goalCostFieldsKey = _mppFile.Lang.ValueForKey("TASK_COST");
            var goalDurationFieldsKey = _mppFile.Lang.ValueForKey("TASK_DURATION");
            var goalWorkFieldsKey = _mppFile.Lang.ValueForKey("TASK_WORK");
            var goalNumberFieldsKey = _mppFile.Lang.ValueForKey("kCustomFieldNumber");
            var goalDateFieldsKey = _mppFile.Lang.ValueForKey("kiOS_Date");
            var goalFlagFieldsKey = _mppFile.Lang.ValueForKey("kCustomFieldFlag");
            var goalTaskEnterpriseFieldsKey = _mppFile.Lang.ValueForKey("RESOURCE_ENTERPRISE");
            var otherFieldsKey = _mppFile.Lang.ValueForKey("Fields_Panel_Other_Fields");

            // One leaf per default goal field. If building a leaf throws, the error is reported
            // through Tracking and the id is skipped, so the remaining ids are still added.
            foreach (var id in GoalTableElementFieldsLists.GOAL_TABLE_DEFAULT_FIELDS)
            {
                try
                {
                    var node = new CustomFieldsTreeViewNode(GoalTableElementFieldsLists.GetFieldName(id, _mppFile.Lang), id, null);
                    Nodes.Add(node);
                }
                catch (Exception e)
                {
                    ValdeTra.src.support.Tracking.Tracking.TrackError(e, null);
                }
            }

            // Duration
            var goalDurationBaseLineNode = CreateParendNodeAndAddChilds(goalBaselineFieldsKey, GoalTableElementFieldsLists.GOAL_TABLE_TASK_DURATION_BASELINE_FIELDS);
            var goalDurationCustomNode = CreateParendNodeAndAddChilds(goalCustomFieldsKey, GoalTableElementFieldsLists.GOAL_TABLE_TASK_DURATION_CUSTOM_FIELDS);
            // Subheadings are built first and passed in as childNodeChilds, so they appear above
            // the Duration heading's own leaves: Baseline, then Custom, then the duration fields.
            var goalDurationFieldsNode = CreateParendNodeAndAddChilds(goalDurationFieldsKey, GoalTableElementFieldsLists.GOAL_TABLE_TASK_DURATION_FIELDS, new List<CustomFieldsTreeViewNode>() { goalDurationBaseLineNode, goalDurationCustomNode });
            Nodes.Add(goalDurationFieldsNode);

            // Cost
            var goalCostBaseLineNode = CreateParendNodeAndAddChilds(goalBaselineFieldsKey, GoalTableElementFieldsLists.GOAL_TABLE_TASK_COST_BASELINE_FIELDS);
            var goalCostCustomNode = CreateParendNodeAndAddChilds(goalCustomFieldsKey, GoalTableElementFieldsLists.GOAL_TABLE_TASK_COST_CUSTOM_FIELDS);
            var goalCostFieldsNode = CreateParendNodeAndAddChilds(goalCostFieldsKey, GoalTableElementFieldsLists.GOAL_TABLE_TASK_COST_FIELDS,  new List<CustomFieldsTreeViewNode>() { goalCostBaseLineNode, goalCostCustomNode });
            Nodes.Add(goalCostFieldsNode);

            // Date group, built the same way as Duration and Cost, with Baseline and Custom
            // subheadings.
            var goalDateBaseLineNode = CreateParendNodeAndAddChilds(goalBaselineFieldsKey, GoalTableElementFieldsLists.GOAL_TABLE_TASK_DATE_BASELINE_FIELDS);
            var goalDateCustomNode = CreateParendNodeAndAddChilds(goalCustomFieldsKey, GoalTableElementFieldsLists.GOAL_TABLE_TASK_DATE_CUSTOM_FIELDS);
            var goalDateFieldsNode = CreateParendNodeAndAddChilds(goalDateFieldsKey, GoalTableElementFieldsLists.GOAL_TABLE_TASK_DATE_FIELDS,  new List<CustomFieldsTreeViewNode>() { goalDateBaseLineNode, goalDateCustomNode });
            Nodes.Add(goalDateFieldsNode);

            // Work
            var goalWorkBaseLineNode = CreateParendNodeAndAddChilds(goalBaselineFieldsKey, GoalTableElementFieldsLists.GOAL_TABLE_TASK_WORK_BASELINE_FIELDS);
            // Work has only a Baseline subheading.
            var goalWorkFieldsNode = CreateParendNodeAndAddChilds(goalWorkFieldsKey, GoalTableElementFieldsLists.GOAL_TABLE_TASK_WORK_FIELDS, new List<CustomFieldsTreeViewNode>() { goalWorkBaseLineNode });
            Nodes.Add(goalWorkFieldsNode);

            // Number Fields
            var goalNumberCustomNode = CreateParendNodeAndAddChilds(goalCustomFieldsKey, GoalTableElementFieldsLists.GOAL_TABLE_TASK_NUMBER_CUSTOM_FIELDS);
            var goalNumberFieldsNode = CreateParendNodeAndAddChilds(goalNumberFieldsKey, GoalTableElementFieldsLists.GOAL_TABLE_TASK_NUMBER_FIELDS, new List<CustomFieldsTreeViewNode>() { goalNumberCustomNode });
            Nodes.Add(goalNumberFieldsNode);

            // Flag Fields
            var goalFlagCustomNode = CreateParendNodeAndAddChilds(goalCustomFieldsKey, GoalTableElementFieldsLists.GOAL_TABLE_TASK_FLAG_CUSTOM_FIELDS);
            var goalFlagFieldsNode = CreateParendNodeAndAddChilds(goalFlagFieldsKey, GoalTableElementFieldsLists.GOAL_TABLE_TASK_FLAG_FIELDS, new List<CustomFieldsTreeViewNode>() { goalFlagCustomNode });
            Nodes.Add(goalFlagFieldsNode);

            // Other Fields
            var goalTaskEnterpriseFieldsNode = CreateParendNodeAndAddChilds(goalTaskEnterpriseFieldsKey, GoalTableElementFieldsLists.GOAL_TABLE_TASK_OTHER_FIELDS_ENTERPRISE_FIELDS);
            var goalOtherCustomNode = CreateParendNodeAndAddChilds(goalCustomFieldsKey, GoalTableElementFieldsLists.GOAL_TABLE_TASK_OTHER_FIELDS_CUSTOM_FIELDS);
            // Custom comes before the enterprise subheading here, the reverse of the order in
            // which they were built.
            var goalOtherRecourceFieldsNode = CreateParendNodeAndAddChilds(otherFieldsKey, GoalTableElementFieldsLists.GOAL_TABLE_TASK_OTHER_FIELDS,  new List<CustomFieldsTreeViewNode>() { goalOtherCustomNode, goalTaskEnterpriseFieldsNode });
            Nodes.Add(goalOtherRecourceFieldsNode);
        }

        /// <summary>
        /// Clears Nodes and fills it for the current class type, element type and category. Each
        /// branch returns once its layout is complete. A class type other than Goal, Task or
        /// Resource leaves Nodes empty.
        /// </summary>
        private void InitializeFieldsNode()
        {
            // Without clearing, a rebuild from ReinitializeTreeOnCategory would append a second
            // copy of every node.
            if (Nodes != null && Nodes.Count > 0)
            {
                Nodes.Clear();
            }

            // True for any table element, including goal and resource tables, not only task
            // tables.
            var isTaskTable = _visualElementType == ReportVisualElementTypes.Table;

            if (_classType == FieldTypes.Goal)
            {
                if (isTaskTable)
                {
                    InitializeGoalTableFieldsNode();
                    return;
                }

                // A goal chart gets a flat list of six leaves with ids 1 through 6 and no
                // headings. Titles come from ProjectGoalFields keys.
                for (var id = 1; id < 6 + 1; id++)
                {
                    var node = new CustomFieldsTreeViewNode(_mppFile.Lang.ValueForKey(ProjectGoalFields.GetFieldKey(id)), id, null);
                    Nodes.Add(node);
                }

                return;
            }

            // Heading titles shared by the Task and Resource branches below. They are looked up
            // once per rebuild.
            var baselineFieldsKey = _mppFile.Lang.ValueForKey("kTable_Baseline");
            var customFieldsKey = _mppFile.Lang.ValueForKey("kCustom");
            var costFieldsKey = _mppFile.Lang.ValueForKey("TASK_COST");
            var durationFieldsKey = _mppFile.Lang.ValueForKey("TASK_DURATION");
            var workFieldsKey = _mppFile.Lang.ValueForKey("TASK_WORK");
            var numberFieldsKey = _mppFile.Lang.ValueForKey("kCustomFieldNumber");
            var dateFieldsKey = _mppFile.Lang.ValueForKey("kiOS_Date");
            var flagFieldsKey = _mppFile.Lang.ValueForKey("kCustomFieldFlag");
            var recourceEnterpriseFieldsKey = _mppFile.Lang.ValueForKey("RESOURCE_ENTERPRISE");
            var otherFieldsKey = _mppFile.Lang.ValueForKey("Fields_Panel_Other_Fields");
            

            if (_classType == FieldTypes.Task)
            {
                if (isTaskTable)
                {
                    foreach (var id in TaskTableElementFieldsLists.TASK_TABLE_DEFAULT_FIELDS)
                    {
                        try
                        {
                            // An id whose task column key is null is skipped. An exception from
                            // the lookup also skips that id silently.
                            if (ColumnTitles.TASK_COLUMNS_KEYS[id] != null)
                            {
                                var node = new CustomFieldsTreeViewNode(_mppFile.Lang.ValueForKey(ColumnTitles.TASK_COLUMNS_KEYS[id]), id, null);
                                Nodes.Add(node);
                            }
                        }
                        catch {}
                    }

                    // Duration
                    var durationBaseLineNode = CreateParendNodeAndAddChilds(baselineFieldsKey, TaskTableElementFieldsLists.TASK_TABLE_DURATION_BASELINE_FIELDS);
                    var durationCustomNode = CreateParendNodeAndAddChilds(customFieldsKey, TaskTableElementFieldsLists.TASK_TABLE_DURATION_CUSTOM_FIELDS);
                    var durationFieldsNode = CreateParendNodeAndAddChilds(durationFieldsKey, TaskTableElementFieldsLists.TASK_TABLE_DURATION_FIELDS, new List<CustomFieldsTreeViewNode>() { durationBaseLineNode, durationCustomNode});
                    Nodes.Add(durationFieldsNode);

                    // Cost
                    var costBaseLineNode = CreateParendNodeAndAddChilds(baselineFieldsKey, TaskTableElementFieldsLists.TASK_TABLE_COST_BASELINE_FIELDS);
                    var costCustomNode = CreateParendNodeAndAddChilds(customFieldsKey, TaskTableElementFieldsLists.TASK_TABLE_COST_CUSTOM_FIELDS);
                    var costFieldsNode = CreateParendNodeAndAddChilds(costFieldsKey, TaskTableElementFieldsLists.TASK_TABLE_COST_FIELDS, new List<CustomFieldsTreeViewNode>() { costBaseLineNode, costCustomNode});
                    Nodes.Add(costFieldsNode);

                    var dateBaseLineNode = CreateParendNodeAndAddChilds(baselineFieldsKey, TaskTableElementFieldsLists.TASK_TABLE_DATE_BASELINE_FIELDS);
                    var dateCustomNode = CreateParendNodeAndAddChilds(customFieldsKey, TaskTableElementFieldsLists.TASK_TABLE_DATE_CUSTOM_FIELDS);
                    var dateFieldsNode = CreateParendNodeAndAddChilds(dateFieldsKey, TaskTableElementFieldsLists.TASK_TABLE_DATE_FIELDS, new List<CustomFieldsTreeViewNode>() { dateBaseLineNode, dateCustomNode });
                    Nodes.Add(dateFieldsNode);

                    // Work
                    var workBaseLineNode = CreateParendNodeAndAddChilds(baselineFieldsKey, TaskTableElementFieldsLists.TASK_TABLE_WORK_BASELINE_FIELDS);
                    var workFieldsNode = CreateParendNodeAndAddChilds(workFieldsKey, TaskTableElementFieldsLists.TASK_TABLE_WORK_FIELDS, new List<CustomFieldsTreeViewNode>() { workBaseLineNode});
                    Nodes.Add(workFieldsNode);

                    // Number
                    var numberCustomNode = CreateParendNodeAndAddChilds(customFieldsKey, TaskTableElementFieldsLists.TASK_TABLE_NUMBER_CUSTOM_FIELDS);
                    var numberFieldsNode = CreateParendNodeAndAddChilds(numberFieldsKey, TaskTableElementFieldsLists.TASK_TABLE_NUMBER_FIELDS, new List<CustomFieldsTreeViewNode>() { numberCustomNode });
                    Nodes.Add(numberFieldsNode);

                    // Flag
                    var flagCustomNode = CreateParendNodeAndAddChilds(customFieldsKey, TaskTableElementFieldsLists.TASK_TABLE_FLAG_CUSTOM_FIELDS);
                    var flagFieldsNode = CreateParendNodeAndAddChilds(flagFieldsKey, TaskTableElementFieldsLists.TASK_TABLE_FLAG_FIELDS, new List<CustomFieldsTreeViewNode>() { flagCustomNode });
                    Nodes.Add(flagFieldsNode);

                    var recourceEnterpriseFieldsNode = CreateParendNodeAndAddChilds(recourceEnterpriseFieldsKey, TaskTableElementFieldsLists.TASK_TABLE_OTHER_FIELDS_ENTERPRISE_FIELDS);
                    var otherCustomNode = CreateParendNodeAndAddChilds(customFieldsKey, TaskTableElementFieldsLists.TASK_TABLE_OTHER_FIELDS_CUSTOM_FIELDS);
                    var otherRecourceFieldsNode = CreateParendNodeAndAddChilds(otherFieldsKey, TaskTableElementFieldsLists.TASK_TABLE_OTHER_FIELDS, new List<CustomFieldsTreeViewNode>() { otherCustomNode, recourceEnterpriseFieldsNode });
                    Nodes.Add(otherRecourceFieldsNode);

                    return;
                }
                else
                {
                    // Task charts use different groups depending on the category. Time gets Cost,
                    // Number with Baseline, and Work with Baseline. Every other category gets
                    // Duration and Cost (each with Baseline and Custom), Work with Baseline, and
                    // Number with Custom.
                    if (_category == FieldCategory.Time)
                    {
                        // With the Time category, CreateParendNodeAndAddChilds validates task ids
                        // with IsVaildTaskTimeField and uses timephased titles instead of column
                        // keys.
                        var costFieldsNode = CreateParendNodeAndAddChilds(costFieldsKey, TaskChartElementFieldsLists.TASK_CHART_TIME_COST_FIELDS);
                        Nodes.Add(costFieldsNode);

                        var numberBaseLineNode = CreateParendNodeAndAddChilds(baselineFieldsKey, TaskChartElementFieldsLists.TASK_CHART_TIME_NUMBER_BASELINE_FIELDS);
                        var numberFieldsNode = CreateParendNodeAndAddChilds(numberFieldsKey, TaskChartElementFieldsLists.TASK_CHART_TIME_NUMBER_FIELDS, new List<CustomFieldsTreeViewNode>() { numberBaseLineNode });
                        Nodes.Add(numberFieldsNode);

                        var workBaseLineNode = CreateParendNodeAndAddChilds(baselineFieldsKey, TaskChartElementFieldsLists.TASK_CHART_TIME_WORK_BASELINE_FIELDS);
                        var workFieldsNode = CreateParendNodeAndAddChilds(workFieldsKey, TaskChartElementFieldsLists.TASK_CHART_TIME_WORK_FIELDS, new List<CustomFieldsTreeViewNode>() { workBaseLineNode });
                        Nodes.Add(workFieldsNode);
                    }
                    else
                    {
                        var durationBaseLineNode = CreateParendNodeAndAddChilds(baselineFieldsKey, TaskChartElementFieldsLists.TASK_CHART_DURATION_BASELINE_FIELDS);
                        var durationCustomNode = CreateParendNodeAndAddChilds(customFieldsKey, TaskChartElementFieldsLists.TASK_CHART_DURATION_CUSTOM_FIELDS);
                        var durationFieldsNode = CreateParendNodeAndAddChilds(durationFieldsKey, TaskChartElementFieldsLists.TASK_CHART_DURATION_FIELDS, new List<CustomFieldsTreeViewNode>() { durationBaseLineNode, durationCustomNode });
                        Nodes.Add(durationFieldsNode);

                        var costBaseLineNode = CreateParendNodeAndAddChilds(baselineFieldsKey, TaskChartElementFieldsLists.TASK_CHART_COST_BASELINE_FIELDS);
                        var costCustomNode = CreateParendNodeAndAddChilds(customFieldsKey, TaskChartElementFieldsLists.TASK_CHART_COST_CUSTOM_FIELDS);
                        var costFieldsNode = CreateParendNodeAndAddChilds(costFieldsKey, TaskChartElementFieldsLists.TASK_CHART_COST_FIELDS, new List<CustomFieldsTreeViewNode>() { costBaseLineNode, costCustomNode });
                        Nodes.Add(costFieldsNode);

                        var workBaseLineNode = CreateParendNodeAndAddChilds(baselineFieldsKey, TaskChartElementFieldsLists.TASK_CHART_WORK_BASELINE_FIELDS);
                        var workFieldsNode = CreateParendNodeAndAddChilds(workFieldsKey, TaskChartElementFieldsLists.TASK_CHART_WORK_FIELDS, new List<CustomFieldsTreeViewNode>() { workBaseLineNode });
                        Nodes.Add(workFieldsNode);

                        var numberCustomNode = CreateParendNodeAndAddChilds(customFieldsKey, TaskChartElementFieldsLists.TASK_CHART_NUMBER_CUSTOM_FIELDS);
                        var numberFieldsNode = CreateParendNodeAndAddChilds(numberFieldsKey, TaskChartElementFieldsLists.TASK_CHART_NUMBER_FIELDS, new List<CustomFieldsTreeViewNode>() { numberCustomNode });
                        Nodes.Add(numberFieldsNode);
                    }

                    return;
                }
            }
            // Resource layouts mirror the task table layout but have no Duration group and use
            // resource column keys for leaf titles.
            if (_classType == FieldTypes.Resource)
            {
                if (isTaskTable)
                {
                    foreach (var id in ResourceTableElementFieldsLists.RESOURCE_TABLE_DEFAULT_FIELDS)
                    {
                        try
                        {
                            // Ids with no resource column key are skipped, and exceptions are
                            // swallowed the same way as in the task branch.
                            if (ColumnTitles.RESOURCE_COLUMNS_KEYS[id] != null)
                            {
                                var node = new CustomFieldsTreeViewNode(_mppFile.Lang.ValueForKey(ColumnTitles.RESOURCE_COLUMNS_KEYS[id]), id, null);
                                Nodes.Add(node);
                            }
                        }
                        catch {}
                    }

                    var costBaseLineNode = CreateParendNodeAndAddChilds(baselineFieldsKey, ResourceTableElementFieldsLists.RESOURCE_TABLE_COST_BASELINE_FIELDS);
                    var costCustomNode = CreateParendNodeAndAddChilds(customFieldsKey , ResourceTableElementFieldsLists.RESOURCE_TABLE_COST_CUSTOM_FIELDS);
                    var costFieldsNode = CreateParendNodeAndAddChilds(costFieldsKey, ResourceTableElementFieldsLists.RESOURCE_TABLE_COST_FIELDS, new List<CustomFieldsTreeViewNode>() { costBaseLineNode, costCustomNode});
                    Nodes.Add(costFieldsNode);

                    var dateBaseLineNode = CreateParendNodeAndAddChilds(baselineFieldsKey, ResourceTableElementFieldsLists.RESOURCE_TABLE_DATE_BASELINE_FIELDS);
                    var dateCustomNode = CreateParendNodeAndAddChilds(customFieldsKey, ResourceTableElementFieldsLists.RESOURCE_TABLE_DATE_CUSTOM_FIELDS);
                    var dateFieldsNode = CreateParendNodeAndAddChilds(dateFieldsKey, ResourceTableElementFieldsLists.RESOURCE_TABLE_DATE_FIELDS, new List<CustomFieldsTreeViewNode>() { dateBaseLineNode, dateCustomNode });
                    Nodes.Add(dateFieldsNode);

                    // Work
                    var workBaseLineNode = CreateParendNodeAndAddChilds(baselineFieldsKey, ResourceTableElementFieldsLists.RESOURCE_TABLE_WORK_BASELINE_FIELDS);
                    var workFieldsNode = CreateParendNodeAndAddChilds(workFieldsKey, ResourceTableElementFieldsLists.RESOURCE_TABLE_WORK_FIELDS, new List<CustomFieldsTreeViewNode>() { workBaseLineNode });
                    Nodes.Add(workFieldsNode);

                    // Number
                    var numberCustomNode = CreateParendNodeAndAddChilds(customFieldsKey, ResourceTableElementFieldsLists.RESOURCE_TABLE_NUMBER_CUSTOM_FIELDS);
                    var numberFieldsNode = CreateParendNodeAndAddChilds(numberFieldsKey, ResourceTableElementFieldsLists.RESOURCE_TABLE_NUMBER_FIELDS, new List<CustomFieldsTreeViewNode>() { numberCustomNode });
                    Nodes.Add(numberFieldsNode);

                    // Flag
                    var flagCustomNode = CreateParendNodeAndAddChilds(customFieldsKey, ResourceTableElementFieldsLists.RESOURCE_TABLE_FLAG_CUSTOM_FIELDS);
                    var flagFieldsNode = CreateParendNodeAndAddChilds(flagFieldsKey, ResourceTableElementFieldsLists.RESOURCE_TABLE_FLAG_FIELDS, new List<CustomFieldsTreeViewNode>() { flagCustomNode });
                    Nodes.Add(flagFieldsNode);

                    var recourceEnterpriseFieldsNode = CreateParendNodeAndAddChilds(recourceEnterpriseFieldsKey, ResourceTableElementFieldsLists.RESOURCE_TABLE_OTHER_FIELDS_ENTERPRISE_FIELDS);
                    var otherCustomNode = CreateParendNodeAndAddChilds(customFieldsKey, ResourceTableElementFieldsLists.RESOURCE_TABLE_OTHER_FIELDS_CUSTOM_FIELDS);
                    var otherRecourceFieldsNode = CreateParendNodeAndAddChilds(otherFieldsKey, ResourceTableElementFieldsLists.RESOURCE_TABLE_OTHER_FIELDS, new List<CustomFieldsTreeViewNode>() { otherCustomNode, recourceEnterpriseFieldsNode });
                    Nodes.Add(otherRecourceFieldsNode);

                    return;
                }
                else
                {
                    // Resource charts ignore the category and always get Cost, Work and Number
                    // groups.
                    var costBaseLineNode = CreateParendNodeAndAddChilds(baselineFieldsKey, ResourceChartElementFieldsLists.RESOURCE_CHART_COST_BASELINE_FIELDS);
                    var costCustomNode = CreateParendNodeAndAddChilds(customFieldsKey, ResourceChartElementFieldsLists.RESOURCE_CHART_COST_CUSTOM_FIELDS);
                    var costFieldsNode = CreateParendNodeAndAddChilds(costFieldsKey, ResourceChartElementFieldsLists.RESOURCE_CHART_COST_FIELDS, new List<CustomFieldsTreeViewNode>() { costBaseLineNode, costCustomNode  });
                    Nodes.Add(costFieldsNode);

                    var workBaseLineNode = CreateParendNodeAndAddChilds(baselineFieldsKey, ResourceChartElementFieldsLists.RESOURCE_CHART_WORK_BASELINE_FIELDS);
                    var workFieldsNode = CreateParendNodeAndAddChilds(workFieldsKey, ResourceChartElementFieldsLists.RESOURCE_CHART_WORK_FIELDS, new List<CustomFieldsTreeViewNode>() { workBaseLineNode });
                    Nodes.Add(workFieldsNode);

                    var numberCustomNode = CreateParendNodeAndAddChilds(customFieldsKey, ResourceChartElementFieldsLists.RESOURCE_CHART_NUMBER_CUSTOM_FIELDS);
                    var numberFieldsNode = CreateParendNodeAndAddChilds(numberFieldsKey, ResourceChartElementFieldsLists.RESOURCE_CHART_NUMBER_FIELDS, new List<CustomFieldsTreeViewNode>() { numberCustomNode });
                    Nodes.Add(numberFieldsNode);
                    return;
                }
            }
        }

        /// <summary>
        /// Builds one heading node with id -1. Its children are the given subheadings first, in
        /// list order, then a leaf for each id in fieldsIds that passes the class-type rule, in the
        /// set's enumeration order. The rules are: Task ids need a timephased match under the Time
        /// category, or a non-null task column key otherwise. Goal ids are always added. Any other
        /// class type uses resource column keys. A heading is returned even when it ends up with no
        /// children.
        /// </summary>
        private CustomFieldsTreeViewNode CreateParendNodeAndAddChilds(string maintitle, HashSet<int> fieldsIds, List<CustomFieldsTreeViewNode> childNodeChilds = null)
        {
            var chidlNodes = new List<CustomFieldsTreeViewNode>();

            if (childNodeChilds != null)
            {
                // Copies the subheadings into a new list, so the caller's list is not stored as
                // the heading's children.
                foreach(var n in childNodeChilds)
                {
                    chidlNodes.Add(n);
                }
            }

            if (_classType == FieldTypes.Task)
            {
                foreach (var id in fieldsIds)
                {
                    try
                    {
                        bool validField = false;
                        var fName = String.Empty;
                        // Only the category is consulted here, not the element type, so a Time
                        // category also changes which ids qualify for task table headings.
                        if (_category == FieldCategory.Time)
                        {
                            validField = TaskChartElementFieldsLists.IsVaildTaskTimeField(id);
                            if (validField)
                            {
                                fName = _mppFile.Lang.GetTaskTimephasedFieldTitle((TaskTimephasedFields)id);
                            }
                        }
                        else
                        {
                            // A null column key marks an id that has no column, and that id is
                            // left out of the heading.
                            validField = ColumnTitles.TASK_COLUMNS_KEYS[id] != null;
                            if (validField)
                            {
                                fName = _mppFile.Lang.ValueForKey(ColumnTitles.TASK_COLUMNS_KEYS[id]);
                            }
                        }

                        if (validField)
                        {
                            var node = new CustomFieldsTreeViewNode(fName, id, null);
                            chidlNodes.Add(node);
                        }
                    }
                    catch { }
                }
            }
            else if (_classType == FieldTypes.Goal)
            {
                foreach (var id in fieldsIds)
                {
                    try
                    {
                        // Goal ids are not filtered. A failure in GetFieldName skips that id only.
                        var node = new CustomFieldsTreeViewNode(GoalTableElementFieldsLists.GetFieldName(id, _mppFile.Lang), id, null);
                        chidlNodes.Add(node);
                    }
                    catch {}
                }
            }
            else
            {
                foreach (var id in fieldsIds)
                {
                    try
                    {
                        // This branch covers Resource and any other non-Task, non-Goal class type.
                        if (ColumnTitles.RESOURCE_COLUMNS_KEYS[id] != null)
                        {
                            var node = new CustomFieldsTreeViewNode(_mppFile.Lang.ValueForKey(ColumnTitles.RESOURCE_COLUMNS_KEYS[id]), id, null);
                            chidlNodes.Add(node);
                        }
                    }
                    catch {}
                }
            }

            // The -1 id keeps headings from matching a real field in CheckNodes and in
            // FindNodeById searches for positive ids.
            return new CustomFieldsTreeViewNode(maintitle, -1, chidlNodes);
        }

        #region tree data source

        /// <summary>
        /// AppKit passes a null item to ask for root-level rows, which come from Nodes. Any other
        /// item is one of the nodes returned by GetChild.
        /// </summary>
        public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
		{
			if (item == null)
				return Nodes.Count;

			CustomFieldsTreeViewNode e = item as CustomFieldsTreeViewNode;

			// Leaves report zero children.
			return e.Nodes.Count;
		}

		public override NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
		{
			// The index comes from AppKit within the count returned by GetChildrenCount and is
			// narrowed from nint to int.
			if (item == null)
				return Nodes [(int)childIndex];

			var c = item as CustomFieldsTreeViewNode;

			return c.Nodes [(int)childIndex];
		}

		/// <summary>
		/// The root query returns false. A node shows a disclosure triangle only if it has
		/// children, so a heading whose lists produced no leaves appears as a plain row.
		/// </summary>
		public override bool ItemExpandable(NSOutlineView outlineView, NSObject item)
		{
			if (item == null)
				return false;

			var c = item as CustomFieldsTreeViewNode;

			return c.Nodes.Count > 0;
		}
		#endregion
	}
}
