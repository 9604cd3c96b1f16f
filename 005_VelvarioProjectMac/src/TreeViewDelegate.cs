/*
 * Draws each outline row as a checkbox tied to its TreeNode and turns clicks into state changes
 * through the data source. GetView reuses a cell by identifier or builds a new one holding a
 * ButtonAndTreeNode switch button. It then sets the title and check state from the node on every
 * call. A click flips the node, lets TreeViewDataSource.AfterNodeCheck spread the change, and
 * reloads the whole outline so every row redraws.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Velvario.ProjectMac
{
    public class TreeViewDelegate : NSOutlineViewDelegate
    {
        private const string CellIdentifier = "NodeCell";

        private TreeViewDataSource DataSource;

        public TreeViewDelegate(TreeViewDataSource datasource)
        {
            DataSource = datasource;
        }

        public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
        {
            TreeNode node = item as TreeNode;
            NSTableCellView view = (NSTableCellView)outlineView.MakeView(CellIdentifier, this);
            
            if (view == null)
            {
                view = new NSTableCellView();

                ButtonAndTreeNode btn = new ButtonAndTreeNode(new CGRect(0, 0, 400, 20));
                btn.Node = node;
                
                btn.AutoresizingMask = NSViewResizingMask.WidthSizable;
                btn.SetButtonType(NSButtonType.Switch);
                btn.Tag = (Int32) outlineView.RowForItem(item);

                view.AddSubview(btn);

                btn.Activated += (sender, e) =>
                {
                    TreeNode n = (sender as ButtonAndTreeNode).Node;

                    // Mixed and Checked both become UnChecked; only UnChecked becomes Checked.
                    n.State = n.State != NodeState.UnChecked ? NodeState.UnChecked : NodeState.Checked;
                   
                    DataSource.AfterNodeCheck(n);
                    outlineView.ReloadData();
                };
            }

            view.AutoresizingMask = NSViewResizingMask.WidthSizable;

            // The switch button is the cell's first subview, as added when the cell was created.
            NSButton b = view.Subviews[0] as NSButton;

            b.Title = GetNodeName(node.Name);

            // Only parent nodes and Select All may show the mixed state; leaves show only on or
            // off.
            b.AllowsMixedState = node.IsExpandable || node == DataSource.SelectAllNode;

            b.State = node.State == NodeState.Mixed ? NSCellStateValue.Mixed : node.State == NodeState.Checked ? NSCellStateValue.On : NSCellStateValue.Off;

            return view;
        }

        /// <summary>
        /// Shows only the first line of multi-line text, so "a\nb" becomes "a...".
        /// </summary>
        private string GetNodeName(string name)
        {
            String[] s = name.Split('\n');

            if (s.Length > 1)
            {
                return s[0] + "...";
            }

            return name;
        }
    }
}
