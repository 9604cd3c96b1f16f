/*
 * Represents one task in the picker tree and builds its child nodes recursively. Each node starts
 * checked when its task already relates to the edited task, and it holds its display text and
 * child nodes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Foundation;
using ValdeTra.Mpp;

namespace Velvario.ProjectMac.CustomViews.TasksPicker.TreeView
{
	public class TaskNode : NSObject
	{
		private readonly PickerType nodeType;
		public readonly Task Task;
		public readonly string Text;
		public readonly List<TaskNode> Nodes = new List<TaskNode>();
		public bool Checked;
		public bool Expanded { get; private set; }

		public TaskNode(Task task, Task selectedTask, PickerType type)
		{
			nodeType = type;
			Task = task;
			// Task 7 named " Build " shows as "7    Build"; a null name leaves only the ID and the
			// spaces.
			Text = string.Format("{0}    {1}", task.ID, task.Name?.Trim() ?? string.Empty);
			Initialize(selectedTask);
		}

		private void Initialize(Task selectedTask)
		{
			Checked = nodeType == PickerType.Predecessors ? Task.IsPredecessorOf(selectedTask) : Task.IsSuccessorOf(selectedTask);
			// Children are ordered by ID and null tasks are skipped; any node that has children is
			// marked expanded.
			foreach (var t in Task.ChildTasks.OrderBy(t => t.ID))
			{
				if (!t.IsNull)
					Nodes.Add(new TaskNode(t, selectedTask, nodeType));
			}
			if (Nodes.Count > 0) Expand();
		}

		public void Expand()
		{
			Expanded = true;
		}
	}
}
