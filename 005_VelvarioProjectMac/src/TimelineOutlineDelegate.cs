/*
 * Outline view delegate that draws each node as a checkbox titled with the node's name. The
 * checkbox is disabled for tasks that cannot be placed on the timeline. Tags are resolved to tasks
 * through the main file and the subproject task list given at construction. Clicking a checkbox
 * toggles the node's State and reloads the outline.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using ValdeTra.Mpp;
using System;
using System.Collections.Generic;
using Velvario.Views.Timeline.src.Data;

namespace Velvario.ProjectMac
{
    public class TimelineOutlineDelegate : NSOutlineViewDelegate
	{
        private const string CellIdentifier = "NodeCell";

        private TimelineOutlineDataSource _dataSource;
        private MPPFile _mppFile;
        private List<Task> _subprojectsTasks = new List<Task>();

        public TimelineOutlineDelegate(TimelineOutlineDataSource datasource, MPPFile file, List<Task> subprojectsTasks)
        {
            _dataSource = datasource;
            _mppFile = file;
            this._subprojectsTasks = subprojectsTasks;
        }

        public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
        {
            var node = item as TimelineOutlineNode;
            NSTableCellView nSTableCellView = (NSTableCellView) ((NSTableView) outlineView).MakeView(CellIdentifier, this);
            bool hideCheckbox = ShouldHideCheckboxForItem(node);

            // A new cell gets a switch-style button, 400 by 20, that widens with the cell. Its
            // click handler is attached only if this first item's checkbox is not hidden.
            if (nSTableCellView == null)
            {
                nSTableCellView = new NSTableCellView();

                var btn = new ButtonAndTimelineNode(new CGRect(0, 0, 400, 20));
                btn.Node = node;
                btn.AutoresizingMask = NSViewResizingMask.WidthSizable;
                btn.SetButtonType(NSButtonType.Switch);
                btn.Tag = outlineView.RowForItem(item);

                nSTableCellView.AddSubview(btn);

                if (!hideCheckbox)
                {
                    btn.Activated += (sender, e) =>
                    {
                        // The handler reads the node from the button rather than the captured
                        // item, because the button's Node is reassigned every time the cell is
                        // configured.
                        var node2 = (sender as ButtonAndTimelineNode).Node;
                        // State 0, the enum's default, toggles to Checked, and any other state
                        // toggles to UnChecked.
                        node2.State = ((int) node2.State == 0 ? NodeState.Checked : NodeState.UnChecked);
                        
                        outlineView.ReloadData();
                    };
                }
            }
            nSTableCellView.AutoresizingMask = NSViewResizingMask.WidthSizable;
            var button = (nSTableCellView.Subviews[0] as ButtonAndTimelineNode);
            button.Title = GetNodeName(node.Name);
            button.Node = node;
            button.AllowsMixedState = false;
            button.State = node.State == NodeState.Checked ? NSCellStateValue.On : NSCellStateValue.Off;
			var attr = new NSAttributedString (GetNodeName(node.Name), foregroundColor: node.ForeColor);
			button.AttributedTitle = attr;
			// Hidden checkboxes are drawn unchecked and disabled, whatever the node's State is.
			if (hideCheckbox)
            {
                button.AllowsMixedState = false;
                button.State = NSCellStateValue.Off;
                button.Enabled = false;
            }

            return nSTableCellView;
        }
        
        /// <summary>
        /// Shows only the first line of a multi-line name. For example, "Design\nPhase 2" becomes
        /// "Design...".
        /// </summary>
        private string GetNodeName(string name)
        {
            string[] nodeName = name.Split('\n');
            if (nodeName.Length > 1)
            {
                return nodeName[0] + "...";
            }

            return name;
        }

        private bool ShouldHideCheckboxForItem(TimelineOutlineNode node)
        {
            // Without a file, every checkbox is shown.
            if (this._mppFile == null) return false;
            var tag = (int) node.Tag;
            // The Tag is always resolved through GetTaskFromMainFile, whatever the HPP mode is.
            // Unresolved or inactive tasks get no checkbox.
            var task = TimelineDataExtractor.GetTaskFromMainFile(this._mppFile, this._subprojectsTasks, tag);
            if (task == null) return true;
            if (!task.IsActive) return true;

            if (task.IsManual)
            {
                // A manual task is hidden when its start is manual but its finish is not, or when
                // both manual date texts are set.
                if (task.Start.IsManualValue() && !task.Finish.IsManualValue()) return true;
                if (task.ManualStartText != null && task.ManualFinishText != null) return true;
            }

            return false;
        }
    }
}
