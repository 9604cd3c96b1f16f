/*
 * Holds one checkable entry of the autofilter tree: a display Name, an arbitrary Tag, child nodes
 * and a three-way check State. It derives from NSObject so AppKit outline views can take it as an
 * item. SetStateForParent works out a node's state from its direct children, while
 * SetStateForChildren pushes a definite state down the whole subtree, and callers use both to keep
 * parents and children consistent.
 */
using System;
using System.Collections.Generic;
using Foundation;
using AppKit;

namespace Velvario.ProjectMac
{
    public class TreeNode : NSObject
    {
        public TreeViewDataSource DataSource { get; set; }

        public string Name { get; set; } = "";

        public Object Tag { get; set; }

        public List<TreeNode> ChildNodes = new List<TreeNode>();

        /// <summary>
        /// Only nodes that have children can expand; the outline data source asks this for every
        /// row.
        /// </summary>
        public Boolean IsExpandable
        {
            get { return ChildNodes.Count > 0; }
        }

        public NodeState State { get; set; }

        public TreeNode()
        {
        }

        public TreeNode(string name)
        {
            this.Name = name;
        }

        public TreeNode(string name, NodeState state)
        {
            this.Name = name;
            this.State = state;
        }

        /// <summary>
        /// Checked when every direct child is checked, UnChecked when every one is unchecked, Mixed
        /// otherwise; for example, Checked and UnChecked children give Mixed. A leaf keeps its own
        /// state.
        /// </summary>
        public void SetStateForParent()
        {
            if (ChildNodes.Count > 0)
            {
                if (ChildNodes.TrueForAll(x => x.State == NodeState.Checked))
                {
                    State = NodeState.Checked;
                }
                else if (ChildNodes.TrueForAll(x => x.State == NodeState.UnChecked))
                {
                    State = NodeState.UnChecked;
                }
                else
                {
                    State = NodeState.Mixed;
                }
            }
        }

        /// <summary>
        /// Only Checked and UnChecked are pushed down; a Mixed node leaves its descendants as they
        /// are.
        /// </summary>
        public void SetStateForChildren()
        {
            if (ChildNodes.Count > 0)
            {
                if (State == NodeState.Checked)
                {
                    SetSameStateForAllChildren(this, NodeState.Checked);
                }
                else if (State == NodeState.UnChecked)
                {
                    SetSameStateForAllChildren(this, NodeState.UnChecked);
                }
            }
        }

        private void SetSameStateForAllChildren(TreeNode parentNode, NodeState state)
        {
            foreach (TreeNode node in parentNode.ChildNodes)
            {
                node.State = state;
                SetSameStateForAllChildren(node, state);
            }
        }
    }
}
