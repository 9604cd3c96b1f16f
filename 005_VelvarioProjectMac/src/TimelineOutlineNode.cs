/*
 * Tree node for the task outline. It derives from NSObject so it can serve as an outline view
 * item. It carries a display name, a Tag that the dialog fills with a task id, a check State and a
 * text colour. It is expandable exactly when it has child nodes.
 */
using System.Collections.Generic;
using AppKit;
using Foundation;

namespace Velvario.ProjectMac
{
    public class TimelineOutlineNode : NSObject
    {
        public string Name { get; set; } = "";
        public object Tag { get; set; }
        public List<TimelineOutlineNode> ChildNodes = new List<TimelineOutlineNode>();
        public NSColor ForeColor { get; set; }
        public bool IsExpandable
        {
            get
            {
                return this.ChildNodes.Count > 0;
            }
        }

        public NodeState State { get; set; }

        private NSColor foreColor = NSColor.Black;

        public TimelineOutlineNode() { }
        public TimelineOutlineNode(string name)
        {
            Name = name;
        }
        public TimelineOutlineNode(string name, NodeState state)
        {
            Name = name;
            State = state;
        }
    }
}
