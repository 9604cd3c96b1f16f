/*
 * Renders a tree of named nodes as an outline view in which leaf nodes appear as checkboxes and
 * nodes with children appear as plain labels. GetView builds or reuses a cell holding both
 * controls and shows one of them per node. A checkbox click is mapped back to its node through the
 * outline view's row lookup, the node's Checked flag is updated, the view reloaded, and the
 * optional callback told which node changed.
 */
using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Velvario.ProjectMac {
    public class CustomFieldsTreeViewDelegate : NSOutlineViewDelegate {
        /// <summary>
        /// Kept because the click handler receives only the button and needs the outline view to
        /// find the row and node it belongs to.
        /// </summary>
        private readonly NSOutlineView treeView;
        /// <summary>
        /// Invoked after a node's Checked flag has changed and the tree has been reloaded; may be
        /// left null.
        /// </summary>
        public Action<CustomFieldsTreeViewNode> OnUpdateNodeState;

        public CustomFieldsTreeViewDelegate(NSOutlineView tree) {
            treeView = tree;
        }

        public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item) {
            var model = item as CustomFieldsTreeViewNode;
            // The column title serves as the reuse identifier; a null result means no reusable
            // cell exists and one is built below.
            var view = (NSTableCellView)outlineView.MakeView(tableColumn.Title, this);

            if (view == null) {
                //first time this cell is being used, create button etc
                view = new NSTableCellView();

                var checkbox = new NSButton(new CGRect(0, 0, 400, 20)) {
                    AutoresizingMask = NSViewResizingMask.WidthSizable
                };

                checkbox.SetButtonType(NSButtonType.Switch);
                // Subview order is relied on later: index 0 is the checkbox and index 1 the label.
                view.AddSubview(checkbox);
                // The handler is attached only when a cell is created, so a reused cell keeps its
                // single subscription.
                checkbox.Activated += CheckBoxActivated;

                var label = new NSTextField(new CGRect(0, -2, 400, 20)) {
                    AutoresizingMask = NSViewResizingMask.WidthSizable,
                    Bordered = false,
                    BackgroundColor = NSColor.FromRgba(0, 0, 0, 0),
                    Editable = false,
                    Hidden = true,
                    Tag = outlineView.RowForItem(item)
                };
                view.AddSubview(label);
            }

            view.AutoresizingMask = NSViewResizingMask.WidthSizable;

            // A node counts as a leaf when it has no children; Nodes is never null for these nodes
            // because the list is initialized inline and is readonly.
            if (model.Nodes == null || model.Nodes.Count == 0) {
                //has no children, display checkbox
                view.Subviews[0].Hidden = false;
                view.Subviews[1].Hidden = true;
                var button = view.Subviews[0] as NSButton;
                button.Title = model.Text;
                // Mixed state is disabled so the checkbox only toggles between on and off,
                // matching the boolean Checked.
                button.AllowsMixedState = false;
                button.State = model.Checked ? NSCellStateValue.On : NSCellStateValue.Off;
            } else {
                //group node, display label
                view.Subviews[0].Hidden = true;
                view.Subviews[1].Hidden = false;
                var label = view.Subviews[1] as NSTextField;
                label.StringValue = model.Text;
            }
        
            return view;
        }

        /// <summary>
        /// Maps the clicked checkbox back to its node through the row currently holding its view, then
        /// reloads so every cell reflects the new state.
        /// </summary>
        private void CheckBoxActivated(object sender, System.EventArgs e) {
            var button = sender as NSButton;
            var model = treeView.ItemAtRow(treeView.RowForView(button)) as CustomFieldsTreeViewNode;

            // A view not found in the current rows gives no node, and the click is ignored.
            if (model == null) {
                return;
            }

            // The node copies the state the button already took from the click, and the callback
            // runs last, after the tree shows the change.
            model.Checked = button.State == NSCellStateValue.On;
            treeView.ReloadData();
            OnUpdateNodeState?.Invoke(model);
        }
    }

    /// <summary>
    /// Tree node for the outline, holding the display text, an id for the related field, the child
    /// list and the flags the delegate reads and writes.
    /// </summary>
    public class CustomFieldsTreeViewNode : NSObject {
        public readonly string Text;
        public readonly List<CustomFieldsTreeViewNode> Nodes = new List<CustomFieldsTreeViewNode>();
        public bool Expanded;
        public bool Checked;

        /// <summary>
        /// The -1 default is always replaced, since the only constructor assigns the id argument.
        /// </summary>
        public int AssociatedFieldId = -1;

        public CustomFieldsTreeViewNode(String text, int id, List<CustomFieldsTreeViewNode> nodesToAdd) {
            AssociatedFieldId = id;
            Text = text;

            // A node built with a null or empty child list keeps Checked and Expanded false; only
            // nodes given children start checked and expanded.
            if (nodesToAdd != null && nodesToAdd.Count > 0) {
                Initialize(nodesToAdd);
            }
        }

        void Initialize(List<CustomFieldsTreeViewNode> nodes) {
            //check boxes with items on startup
            this.Checked = true;
            
            foreach (CustomFieldsTreeViewNode node in nodes) {
                Nodes.Add(node);
            }

            if (Nodes.Count > 0) {
                this.Expanded = true;
            }
        }
    }
}
