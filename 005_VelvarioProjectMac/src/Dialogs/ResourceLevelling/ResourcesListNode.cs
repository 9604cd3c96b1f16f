/*
 * One row of the resource checkbox list: an NSObject so NSOutlineView can take it as an item, with
 * a name, a text color and a checked State that the list's delegate and data source read and
 * change.
 */
using AppKit;
using Foundation;

namespace Velvario.ProjectMac.Dialogs.ResourceLevelling
{
    public class ResourcesListNode : NSObject
    {
        public object Tag { set; get; }
        public string Name { get; set; } = "";
        public NSColor ForeColor { get; set; }
        public bool IsExpandable { get => false; }
        public NodeState State { get; set; }
        NSColor foreColor = NSColor.Black;

        public ResourcesListNode()
        {

        }
        public ResourcesListNode(string name)
        {
            Name = name;
        }
        public ResourcesListNode(string name, NodeState state)
        {
            Name = name;
            State = state;
        }
    }
}
