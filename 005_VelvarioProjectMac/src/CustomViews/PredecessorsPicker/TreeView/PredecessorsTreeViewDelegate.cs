/*
 * Draws each task row as a checkbox, or as a read-only label when the task can't be a predecessor
 * of the edited task, and turns checkbox clicks into TaskNode.Checked changes. In goals mode a
 * click that checks a box unchecks every other node and raises OnChecked with the task's UniqueID.
 * The edit control subscribes to OnChecked only in goals mode.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using System;

namespace Velvario.ProjectMac.CustomViews.PredecessorsPicker.TreeView
{
    public class PredecessorsTreeViewDelegate : NSOutlineViewDelegate
    {
        /// <summary>
        /// Receives the checked task's UniqueID, and only when a box is checked in goals mode.
        /// </summary>
        public Action<int> OnChecked;
        public const string Id = "PredecessorsView";

        private readonly PredecessorsPickerEditControl m_PredecessorsPickerEditCtrl;

        public PredecessorsTreeViewDelegate(PredecessorsPickerEditControl combo)
        {
            m_PredecessorsPickerEditCtrl = combo;
        }

        public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
        {
            var node = item as TaskNode;

            // The later code relies on a fixed layout of subviews: the checkbox at index 0 and the
            // label at index 1.
            var cellView = (NSTableCellView)outlineView.MakeView(Id, this);
            if (cellView == null)
            {
                cellView = new NSTableCellView();

                var checkBox = new NSButton(new CGRect(0, 0, 400, 20))
                {
                    AutoresizingMask = NSViewResizingMask.WidthSizable
                };
				checkBox.SetButtonType(NSButtonType.Switch);

                cellView.AddSubview(checkBox);

                var label = new NSTextField(new CGRect(0, -2, 400, 20))
                {
                    AutoresizingMask = NSViewResizingMask.WidthSizable,
                    Bordered = false,
                    BackgroundColor = NSColor.FromRgba(0,0,0,0),
                    Editable = false,
                    Hidden = true,
                    Tag = outlineView.RowForItem(item)
                };

                cellView.AddSubview(label);
                checkBox.Activated+= CheckBox_Activated;
            }
			

            cellView.AutoresizingMask = NSViewResizingMask.WidthSizable;
            // In goals mode every task is checkable; otherwise a task that CanBePredecessorOf
            // rejects is shown as plain text and cannot be checked.
            if (m_PredecessorsPickerEditCtrl.ProjectGoalsFlag || node.Task.CanBePredecessorOf(m_PredecessorsPickerEditCtrl.Task))
            {
                cellView.Subviews[0].Hidden = false;
                cellView.Subviews[1].Hidden = true;
                var button = (NSButton)cellView.Subviews[0];
                button.Title = node.Text;

				button.AllowsMixedState = false;
                if (m_PredecessorsPickerEditCtrl.ProjectGoalsFlag)
                {
                    // The preset CheckedTask is applied once and then set to null, so later
                    // redraws show node.Checked and a user's uncheck is kept.
                    if (m_PredecessorsPickerEditCtrl.CheckedTask != null && node.Task.UniqueID == m_PredecessorsPickerEditCtrl.CheckedTask.UniqueID)
                    {
                        node.Checked = true;
                        button.State = NSCellStateValue.On;
                        m_PredecessorsPickerEditCtrl.CheckedTask = null;
                    }
                    else
                    {
                        button.State = node.Checked ? NSCellStateValue.On : NSCellStateValue.Off;
                    }
                }
                else
                {
                    button.State = node.Checked ? NSCellStateValue.On : NSCellStateValue.Off;
                }
            }
            else
            {
                cellView.Subviews[0].Hidden = true;
                cellView.Subviews[1].Hidden = false;
                ((NSTextField)cellView.Subviews[1]).StringValue = node.Text;
            }

            return cellView;
        }

        /// <summary>
        /// Finds the node by the checkbox's current row, saves the check state and redraws.
        /// </summary>
        private void CheckBox_Activated(object sender, System.EventArgs e)
        {
            var button = sender as NSButton;
            // The row is looked up from the button when it is clicked, not from the tag.
            var itemToReload = m_PredecessorsPickerEditCtrl.TreeView.ItemAtRow(m_PredecessorsPickerEditCtrl.TreeView.RowForView(button)) as TaskNode;
            if (itemToReload == null)
            {
                return;
            }
            itemToReload.Checked = button.State == NSCellStateValue.On;
            // Reloads once so the tree shows the new state, and reloads again below after the
            // other nodes are cleared in goals mode.
            m_PredecessorsPickerEditCtrl.TreeView.ReloadData();
            if (m_PredecessorsPickerEditCtrl.ProjectGoalsFlag &&button.State == NSCellStateValue.On)
            {
                var allNodes = m_PredecessorsPickerEditCtrl.GetAllTaskNodes();
                foreach(var node  in allNodes)
                {
                    // Nodes are compared by UniqueID, so in goals mode at most one node stays
                    // checked.
                    if (node.Checked && node.Task.UniqueID != itemToReload.Task.UniqueID)
                    {
                        node.Checked = false;
                    }
                }
                m_PredecessorsPickerEditCtrl.TreeView.ReloadData();
                OnChecked?.Invoke(itemToReload.Task.UniqueID);
            }
        }
    }
}
