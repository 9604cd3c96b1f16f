/*
 * Builds the cell for each resource row as a checkbox that shows the node's name in its ForeColor
 * and flips the node's State when clicked. Cells are reused by the "NodeCell" identifier. When
 * none is available, a new NSTableCellView holding a ButtonAndResourceNode is built, and each call
 * then rebinds that button to the current node.
 */
using AppKit;
using Foundation;

namespace Velvario.ProjectMac.Dialogs.ResourceLevelling
{
    public class ResourcesListDelegate : NSOutlineViewDelegate
    {
        private const string CellIdentifier = "NodeCell";
        private ResourcesListDataSource _dataSource;

        public ResourcesListDelegate(ResourcesListDataSource datasource)
        {
            _dataSource = datasource;
        }

        public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
        {
            var node = item as ResourcesListNode;
            var view = (NSTableCellView)outlineView.MakeView(CellIdentifier, this);
            if (view == null)
            {
                view = new NSTableCellView();
                var customView = new ButtonAndResourceNode(new CoreGraphics.CGRect(0, 0, 400, 20));
                customView.Node = node;
                customView.AutoresizingMask = NSViewResizingMask.WidthSizable;
                customView.SetButtonType(NSButtonType.Switch);
                customView.Tag = outlineView.RowForItem(item);
                view.AddSubview(customView);
                // Reads the node from the button rather than a captured variable, because a reused
                // cell is rebound to another node below; ReloadData then redraws every row from
                // the updated states.
                customView.Activated += (sender, e) =>
                {
                    var someNode = (sender as ButtonAndResourceNode).Node;
                    someNode.State = someNode.State == NodeState.Checked? NodeState.UnChecked : NodeState.Checked;
                    outlineView.ReloadData();
                };
            }
   
            view.AutoresizingMask = NSViewResizingMask.WidthSizable;
            // Relies on the checkbox being the cell's first subview, as added above.
            var label = view.Subviews[0] as ButtonAndResourceNode;
            label.Title = node.Name;
            label.Node = node;
            label.AllowsMixedState = false;
            label.State = node.State == NodeState.Checked? NSCellStateValue.On : NSCellStateValue.Off;

            // Set after Title so the name is drawn with node.ForeColor as its foreground color,
            // with no font given.
            var attributedTitle = new NSAttributedString(node.Name, (NSFont)null, node.ForeColor, null, null, null, null,
                0, 0, null, 0, null, null, false, null, NSLigatureType.Default, 0, 0, 0, 0, null, null, 0, null, null, false, 0, null, 0);
            label.AttributedTitle = attributedTitle;
            return view;
        }
    }
}
