/*
 * Supplies the outline view with TaskNode items. The roots are the non-null tasks at outline level
 * 1, or level 0 in goals mode, and each root builds its own subtree. A null item means the
 * invisible root, so counts and children then come from Nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Foundation;
using ObjCRuntime;
using ValdeTra.Mpp;

namespace Velvario.ProjectMac.CustomViews.PredecessorsPicker.TreeView
{
    public class PredecessorsTreeViewDataSource : NSOutlineViewDataSource
    {
        private readonly PredecessorsPickerEditControl m_PredecessorsPickerEditCtrl;

        public readonly List<TaskNode> Nodes = new List<TaskNode>();

        public PredecessorsTreeViewDataSource(PredecessorsPickerEditControl predecessorsPickerEditCtrl)
        {
            m_PredecessorsPickerEditCtrl = predecessorsPickerEditCtrl;            
            // Goals mode starts the tree one outline level higher than predecessor mode.
            foreach (Task task in predecessorsPickerEditCtrl.Task.ParentFile.GetAllTasks().Where(t => ((Task)t).OutlineLevel == (predecessorsPickerEditCtrl.ProjectGoalsFlag ? 0 : 1)))
            {
                if (!task.IsNull)
                {
                    Nodes.Add(new TaskNode(task, predecessorsPickerEditCtrl.Task));

                }
            }
        }

        [Export ("outlineView:numberOfChildrenOfItem:")]
        public nint GetChildrenCount (NSOutlineView outlineView, [NullAllowed] NSObject item)
        {
            // A null item stands for the invisible root, so the roots come from this list and
            // every deeper level comes from the node's own Nodes.
            return item == null ? Nodes.Count : ((TaskNode)item).Nodes.Count;
        }

        [Export ("outlineView:child:ofItem:")]
        public NSObject GetChild (NSOutlineView outlineView, nint childIndex, [NullAllowed] NSObject item)
        {
            return item == null ? Nodes[(int)childIndex] : ((TaskNode)item).Nodes[(int)childIndex];
        }

        [Export ("outlineView:isItemExpandable:")]
        public bool ItemExpandable (NSOutlineView outlineView, [NullAllowed] NSObject item)
        {
            // Only a node with child nodes shows a disclosure triangle.
            return item == null ? false : ((TaskNode)item).Nodes.Count > 0;
        }
    }
}
