/*
 * One row of the predecessor tree, holding a task, its display text, its check state and child
 * nodes built recursively from the task's child tasks.
 */
using Foundation;
using ValdeTra.Mpp;
using System.Collections.Generic;
using System.Linq;

namespace Velvario.ProjectMac.CustomViews.PredecessorsPicker.TreeView
{
    public class TaskNode : NSObject
    {
        public readonly Task Task;
        public readonly string Text;
        public bool Checked;
        public bool Expanded { get; private set; }

        public readonly List<TaskNode> Nodes = new List<TaskNode>();

        public TaskNode(Task task, Task selectedTask)
        {
            Task = task;
            // Task ID 7 named " Build " shows as "7    Build", with four spaces, and a null name
            // shows only the ID.
            Text = string.Format("{0}    {1}", task.ID, (task.Name?.Trim() ?? string.Empty));
            Initialize(selectedTask);
        }

        private void Initialize(Task selectedTask)
        {
            // A node starts checked when its task already precedes the task being edited.
            Checked = Task.IsPredecessorOf(selectedTask);
            // Children are sorted by ID and null tasks are skipped, and each child repeats this
            // for its own subtree.
            foreach (var task in Task.ChildTasks.OrderBy(t => t.ID))
            {
                if (!task.IsNull)
                {
                    Nodes.Add(new TaskNode(task, selectedTask));
                }
            }
            
            // Any node that has children is marked Expanded when it is built.
            if (Nodes.Count > 0)
            {
                Expand();
            }

        }

        public void Expand()
        {
            Expanded = true;
        }
    }
}
