/*
 * Draws each outline row as either a checkbox or a read-only label and keeps TaskNode.Checked in
 * step with the checkboxes. Rows whose task may be related, or already is, get an enabled
 * checkbox; other rows show only the text. In goals mode, checking one box unchecks every other
 * node, reloads the tree and reports the task's UniqueID through OnChecked, which the edit control
 * wires to DismissEditor.
 */
using System;
using AppKit;
using Foundation;
using ValdeTra.Mpp;

namespace Velvario.ProjectMac.CustomViews.TasksPicker.TreeView
{
	public class TasksTreeViewDelegate : NSOutlineViewDelegate
	{
		public Action<int> OnChecked;
		public const string Id = "PredecessorsView";
		private readonly TasksPickerEditControl m_tasksPickerEditCtrl;
		private PickerType pickerType;

		public TasksTreeViewDelegate(TasksPickerEditControl combo, PickerType type)
		{ 
			m_tasksPickerEditCtrl = combo; pickerType = type;
		}

		public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
		{
			var node = item as TaskNode;
			// Cell views are looked up by the PredecessorsView identifier and built on demand. The
			// code below relies on subview 0 being the checkbox and subview 1 the label, in that
			// order.
			var view = (NSTableCellView)outlineView.MakeView(Id, this);
			if (view == null)
			{
				view = new NSTableCellView();

				//// Creting button.
				var button = new NSButton(new CoreGraphics.CGRect(0, 0, 400, 20));
				button.AutoresizingMask = NSViewResizingMask.WidthSizable;
				button.SetButtonType(NSButtonType.Switch);
				view.AddSubview(button);

				//// Creating label.
				var label = new NSTextField(new CoreGraphics.CGRect(0, -2, 400, 20));
				label.AutoresizingMask = NSViewResizingMask.WidthSizable;
				label.Bordered = false;
				label.BackgroundColor = NSColor.FromRgba(0,0,0,0);
				label.Editable = false;
				label.Hidden = true;
				label.Tag = outlineView.RowForItem(item);
				view.AddSubview(label);

				// Adding events.
				button.Activated += CheckBox_Activated;
				
			}

			//// Resizing.
			view.AutoresizingMask = NSViewResizingMask.WidthSizable;

			// Tasks already linked stay enabled (TaskNode starts them checked), so existing links can
			// always be unticked.
			bool isEnabled = false;
			if (pickerType == PickerType.Predecessors)
			{
				if (AlreadyContainsPredecessor(node.Task.UniqueID))
				{
					isEnabled = true;
					// Already-linked rows also make the label editable, although it stays hidden
					// while the checkbox shows.
					if (view.Subviews[1] is NSTextField field)
						field.Editable = true;
				}
				else
				{
					// A new link is offered only where the task model allows the relation, except
					// in goals mode, which offers every task.
					isEnabled = m_tasksPickerEditCtrl.ProjectGoalsFlag || node.Task.CanBePredecessorOf(m_tasksPickerEditCtrl.Task);
				}
			} 
			else 
			{
				if (AlreadyContainsSuccessor(node.Task.UniqueID))
				{
					isEnabled = true;
					if (view.Subviews[1] is NSTextField field)
						field.Editable = true;
				}
				else
				{
					isEnabled = m_tasksPickerEditCtrl.ProjectGoalsFlag || node.Task.CanBeSuccessorOf(m_tasksPickerEditCtrl.Task);
				}
			}

			if (isEnabled)
			{
				//// If we could be predecessor, we show button.
				view.Subviews[0].Hidden = false; 
				view.Subviews[1].Hidden = true;
				var box = view.Subviews[0] as NSButton;
				box.Title = node.Text;
				box.AllowsMixedState = false;
				if(m_tasksPickerEditCtrl.ProjectGoalsFlag)
				{
					// CheckedTask is applied once: the first time its row is drawn, the node is
					// checked and CheckedTask is cleared. Later redraws then follow node.Checked,
					// so a user's change is not overridden.
					if (m_tasksPickerEditCtrl.CheckedTask != null && node.Task.UniqueID == m_tasksPickerEditCtrl.CheckedTask.UniqueID)
					{
						node.Checked = true;
						box.State = NSCellStateValue.On;
						m_tasksPickerEditCtrl.CheckedTask = null;
					}
					else
						box.State = node.Checked ? NSCellStateValue.On : NSCellStateValue.Off;
				}
				else 
				{
					box.State = node.Checked ? NSCellStateValue.On : NSCellStateValue.Off;
				}
			} 
			else
			{
				//// Otherwise we show only text.
				view.Subviews[0].Hidden = true; 
				view.Subviews[1].Hidden = false;
				(view.Subviews[1] as NSTextField).StringValue = node.Text;
			}
			return view;
		}

		/// <summary>
		/// Matches by UniqueID against the edited task's current successors; returns false when
		/// there is no task.
		/// </summary>
		private bool AlreadyContainsSuccessor(int id)
		{
			if (m_tasksPickerEditCtrl.Task == null)
				return false;
			foreach (MPPRelation relation in m_tasksPickerEditCtrl.Task.Successors)
			{
				if (relation.RelTask.UniqueID == id)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Matches by UniqueID against the edited task's current predecessors; returns false when
		/// there is no task.
		/// </summary>
		private bool AlreadyContainsPredecessor(int id)
		{
			if (m_tasksPickerEditCtrl.Task == null)
				return false;
			foreach (MPPRelation relation in m_tasksPickerEditCtrl.Task.Predecessors)
			{
				if (relation.RelTask.UniqueID == id)
					return true;
			}
			return false;
		}

		private void CheckBox_Activated(object sender, EventArgs e)
		{
			var button = sender as NSButton;
			// The node is found from the row that holds the clicked button, since the cell view
			// keeps no reference to its node.
			var node = m_tasksPickerEditCtrl.TreeView.ItemAtRow(m_tasksPickerEditCtrl.TreeView.RowForView(button)) as TaskNode;
			if (node == null)
				return;
			node.Checked = button.State == NSCellStateValue.On;
			
			// In goals mode, checking a box unchecks every other node and reloads the tree so
			// their boxes redraw off, then reports the choice. Unchecking a box only clears this
			// node.
			if(m_tasksPickerEditCtrl.ProjectGoalsFlag && button.State == NSCellStateValue.On)
			{
				foreach (var n in m_tasksPickerEditCtrl.GetAllTaskNodes())
					if (n.Checked && n.Task.UniqueID != node.Task.UniqueID)
						n.Checked = false;

				m_tasksPickerEditCtrl.TreeView.ReloadData();
				OnChecked?.Invoke(node.Task.UniqueID);
			}
		}
	}
}
