/*
 * Supplies the outline view's rows from a TaskNode tree built once in the constructor from the
 * edited task's file. A null item stands for the invisible root, whose children are the top-level
 * nodes; every other item must be a TaskNode.
 */
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Foundation;
using ValdeTra.Mpp;

namespace Velvario.ProjectMac.CustomViews.TasksPicker.TreeView
{
	public class TasksTreeViewDataSource : NSOutlineViewDataSource
	{
		private readonly TasksPickerEditControl m_tasksPickerEditCtrl;
		private PickerType pickerType;
		public readonly List<TaskNode> Nodes = new List<TaskNode>();

		public TasksTreeViewDataSource(TasksPickerEditControl tasksPickerEditCtrl, PickerType type)
		{
			m_tasksPickerEditCtrl = tasksPickerEditCtrl;
			pickerType = type;

			// Goals mode roots the tree at outline level 0 and other modes at level 1; nested
			// tasks enter through TaskNode's children.
			var topLevel = m_tasksPickerEditCtrl.ProjectGoalsFlag ? 0 : 1;
			foreach (Task t in m_tasksPickerEditCtrl.Task.ParentFile.GetAllTasks().Where(t => ((Task)t).OutlineLevel == topLevel))
			{
				if (!t.IsNull)
					Nodes.Add(new TaskNode(t, m_tasksPickerEditCtrl.Task, pickerType));
			}
		}

		[Export("outlineView:numberOfChildrenOfItem:")]
		public nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
		{
			if (item == null)
				return Nodes.Count;	
			return (item as TaskNode).Nodes.Count;
		}

		[Export("outlineView:child:ofItem:")]
		public NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
		{
			if (item == null)
				return Nodes[(int)childIndex];
			return (item as TaskNode).Nodes[(int)childIndex];
		}

		[Export("outlineView:isItemExpandable:")]
		public bool ItemExpandable(NSOutlineView outlineView, NSObject item)
		{
			// The root itself is never reported as expandable; a task row is expandable only when
			// it has child nodes.
			if (item == null)
				return false;
			return (item as TaskNode).Nodes.Count > 0;
		}
	}
}
