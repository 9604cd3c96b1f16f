/*
 * Outline view data source over a tree of TimelineOutlineNode objects. A null item stands for the
 * root: its children are the Nodes list. Every other item is cast to a node and answered from its
 * ChildNodes.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;
using ValdeTra.Mpp;
using ValdeTra.Support;
using SolroTro.Funks;

namespace Velvario.ProjectMac
{
    public class TimelineOutlineDataSource : NSOutlineViewDataSource
    {
        public List<TimelineOutlineNode> Nodes = new List<TimelineOutlineNode>();

        public TimelineOutlineDataSource() { }

        public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
        {
            if (item == null)
            {
                return Nodes.Count;
            }

            var node = (TimelineOutlineNode) item;
            return node.ChildNodes.Count;
        }

        public override NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
        {
            if (item == null)
            {
                return Nodes[(int) childIndex];
            }

            var node = (TimelineOutlineNode) item;
            return node.ChildNodes[(int) childIndex];
        }

        public override bool ItemExpandable(NSOutlineView outlineView, NSObject item)
        {
            if (item == null)
            {
                // For the root, it reports the first top-level node's expandability.
                return Nodes[0].IsExpandable;
            }

            var node = (TimelineOutlineNode) item;

            return node.IsExpandable;
        }
    }
}
