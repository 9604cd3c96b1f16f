/*
 * Supplies the autofilter outline view with its tree of TreeNode items and keeps check states
 * consistent after each click. The root list starts with a "(Select All)" node, and AppKit passes
 * a null item to mean the root. AfterNodeCheck is the entry point after a node changes: it syncs
 * ancestors and descendants, then copies the change onto same-named nodes, or onto every node for
 * Select All. It also refreshes Select All from the top-level nodes and finally raises
 * OnNodeStateChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using AppKit;

using ValdeTra.Mpp;

namespace Velvario.ProjectMac
{
    public class TreeViewDataSource : NSOutlineViewDataSource
    {
        NSOutlineView _outlineView;

        public List<TreeNode> Nodes = new List<TreeNode>();

        public TreeNode SelectAllNode { get; } = new TreeNode();

        public int FieldType { get; set; }

        /// <summary>
        /// Set while AfterNodeCheck runs. The nested AfterNodeCheck calls made by SetIdenticalNodes
        /// then only resync parents and children and stop there.
        /// </summary>
        public bool IgnoreActionsAfterCheck { get; set; } = false;

        public System.Action OnNodeStateChanged = null;

        public TreeViewDataSource(NSOutlineView outlineView)
        {
            _outlineView = outlineView;

            SelectAllNode.Name = "(Select All)";
            Nodes.Add(SelectAllNode);
        }

        public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
        {
            if (item == null) return Nodes.Count;

            return ((TreeNode)item).ChildNodes.Count;
        }

        public override NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
        {
            if (item == null) return Nodes[(int)childIndex];

            return ((TreeNode)item).ChildNodes[(int)childIndex];
        }

        public override Boolean ItemExpandable(NSOutlineView outlineView, NSObject item)
        {
            // Root expandability is taken from the first node, which is Select All as added by the
            // constructor.
            if (item == null) return Nodes[0].IsExpandable;

            return ((TreeNode)item).IsExpandable;
        }

        public void SetStateToAllElements(NodeState state)
        {
            foreach (TreeNode node in Nodes)
            {
                node.State = state;
                node.SetStateForChildren();
            }
        }

        /// <summary>
        /// Walks up through the outline view's parents, recomputing each one from its children; a
        /// top-level node has no parent, which ends the walk.
        /// </summary>
        private void SetStateForParentRecursive(TreeNode node)
        {
            var parent = _outlineView.GetParent(node) as TreeNode;
            if (parent != null)
            {
                parent.SetStateForParent();
                node.SetStateForChildren();
                SetStateForParentRecursive(parent);
            }
        }

        public void AfterNodeCheck(TreeNode node)
        {
            SetStateForParentRecursive(node);
            node.SetStateForChildren();

            if (IgnoreActionsAfterCheck) return;

            IgnoreActionsAfterCheck = true;

            // Select All pushes its state onto every node. Any other node copies its state to
            // same-named nodes, after which Select All is recomputed.
            if (node.Equals(SelectAllNode))
            {
                AfterCheckOnSelectAllNode();
            }
            else
            {
                SetIdenticalNodes(node);
                SetStateToSelectAll();
            }

            IgnoreActionsAfterCheck = false;
            OnNodeStateChanged?.Invoke();
        }

        private void SetIdenticalNodes(TreeNode node)
        {
            decimal result;
            // Mirroring is skipped for names that parse as decimals and for the duration, regular
            // duration and notes fields.
            if (decimal.TryParse(node.Name, out result)) return;

            if (FieldType == (int)Fields.Duration || FieldType == (int)Fields.RegularDuration) return;

            if (FieldType == (int)Fields.TaskNotes || FieldType == (int)Fields.ResourceNotes) return;

            // Count() forces the lazy query to run, so each same-named node anywhere in the tree
            // takes this node's state and has its own parents and children resynced.
            Nodes.Cast<TreeNode>().SelectMany(GetNodeBranch).Where(n => n != node && n.Name == node.Name)
            .Select(n =>
            {
                n.State = node.State;
                AfterNodeCheck(n);
                return n;
            }).Count();
        }

        /// <summary>
        /// Yields a node first, then all of its descendants depth-first.
        /// </summary>
        private IEnumerable<TreeNode> GetNodeBranch(TreeNode node)
        {
            yield return node;
            foreach (var child in node.ChildNodes)
                foreach (var tn in GetNodeBranch(child))
                    yield return tn;
        }

        private void SetSelectAllNodeWhenANodeIsUnChecked()
        {
            var availableElements = Nodes.Cast<TreeNode>().Where(node => !node.Equals(SelectAllNode));

            Boolean allFCreateElementsHaveBeenUnchched = availableElements.All(node => node.State == NodeState.UnChecked);

            if (allFCreateElementsHaveBeenUnchched)
            {
                SelectAllNode.State = NodeState.UnChecked;
            }
            else
            {
                SelectAllNode.State = NodeState.Mixed;
            }
        }

        private void SetSelectAllNodeWhenANodeIsChecked()
        {
            var availableElements = Nodes.Cast<TreeNode>().Where(node => !node.Equals(SelectAllNode));

            Boolean allFCreateElementsHaveBeenChecked = availableElements.All(node => node.State == NodeState.Checked);

            if (allFCreateElementsHaveBeenChecked)
            {
                SelectAllNode.State = NodeState.Checked;
            }
            else
            {
                SelectAllNode.State = NodeState.Mixed;
            }
        }

        public void AfterCheckOnSelectAllNode()
        {
            // Any state other than Checked, including Mixed, unchecks every node, Select All
            // included.
            if (SelectAllNode.State == NodeState.Checked)
            {
                SetStateToAllElements(NodeState.Checked);
            }
            else
            {
                SetStateToAllElements(NodeState.UnChecked);
            }
        }

        /// <summary>
        /// Only top-level nodes are counted. When Select All is the only node, All is true for the
        /// empty set, so Select All becomes Checked.
        /// </summary>
        public void SetStateToSelectAll()
        {
            var availableElements = Nodes.Cast<TreeNode>().Where(node => !node.Equals(SelectAllNode));

            Boolean allFCreateElementsHaveBeenChecked = availableElements.All(node => node.State == NodeState.Checked);
            Boolean allFCreateElementsHaveBeenUncheched = availableElements.All(node => node.State == NodeState.UnChecked);

            if (allFCreateElementsHaveBeenChecked)
            {
                SelectAllNode.State = NodeState.Checked;
            }
            else if (allFCreateElementsHaveBeenUncheched)
            {
                SelectAllNode.State = NodeState.UnChecked;
            }
            else
            {
                SelectAllNode.State = NodeState.Mixed;
            }
        }
    }
}
