/*
 * Lays out a project's visible tasks as a network diagram on an integer grid of columns and rows,
 * and returns the nodes together with predecessor-to-successor links. GenerateViewModelPackage
 * walks the tasks in order and places each node next to its outline parent, its previous sibling
 * or its predecessor. While it does so, sizeBlocks tracks the largest column and row used so far.
 * SetPositionAndChildrenForPredecessor pushes a node and its subtree to the right of a
 * predecessor, and SetOnPositionNotOccupied moves a node down until its cell is free; both return
 * the grown extents, which callers must store back into sizeBlocks. A final pass repeats until
 * every link points rightwards, then shifts rows so the smallest is zero.
 */
using System.Collections.Generic;
using System.Linq;
using Velvario.CommonAppLogic.Useful;
using ValdeTra.Mpp;

namespace Velvario.CommonAppLogic
{
    public class NetworkDiagramViewModel : IViewModel
    {
        /// <summary>
        /// Optional label source handed to every node; when it is null, nodes use built-in English
        /// labels.
        /// </summary>
        private Lang lang;

        public NetworkDiagramViewModel(Lang lang = null)
        {
            this.lang = lang;
        }

        /// <summary>
        /// Moves task one column to the right of predecessor when it is not already to its right,
        /// then does the same for each child with task as the new predecessor, so a subtree keeps
        /// its left-to-right order. Example: predecessor at column 3, task at 2 and child at 3 give
        /// task 4 and child 5. Returns sizeBlocks unchanged when no move is needed, otherwise the
        /// extents grown by every moved node.
        /// </summary>
        public MPPPoint SetPositionAndChildrenForPredecessor(List<NetworkDiagramViewModelPackage.NetworkDiagramNodeViewModelPackage> tasks, NetworkDiagramViewModelPackage.NetworkDiagramNodeViewModelPackage task, NetworkDiagramViewModelPackage.NetworkDiagramNodeViewModelPackage predecessor, MPPPoint sizeBlocks)
        {
            var returnSizeBlocks = new MPPPoint(sizeBlocks.X, sizeBlocks.Y);
            if (predecessor.gridCoordinates.X >= task.gridCoordinates.X)
            {
                task.gridCoordinates = new MPPPoint(predecessor.gridCoordinates.X + 1, task.gridCoordinates.Y);
                foreach (var child in task.children)
                {
                    returnSizeBlocks = SetPositionAndChildrenForPredecessor(tasks, child, task, returnSizeBlocks);
                }
                // Collisions are resolved only after the children have moved, since the task's new
                // cell may already be taken.
                returnSizeBlocks = SetOnPositionNotOccupied(tasks, task, returnSizeBlocks);
            }
            return returnSizeBlocks;
        }
        /// <summary>
        /// Steps the task down one row at a time, keeping its column, while another node with a
        /// non-null task holds the same cell. Returns a copy of sizeBlocks whose X and Y are raised
        /// to the task's final column and row wherever those exceed them.
        /// </summary>
        private MPPPoint SetOnPositionNotOccupied(List<NetworkDiagramViewModelPackage.NetworkDiagramNodeViewModelPackage> tasks, NetworkDiagramViewModelPackage.NetworkDiagramNodeViewModelPackage task, MPPPoint sizeBlocks)
        {
            var returnSizeBlocks = new MPPPoint(sizeBlocks.X, sizeBlocks.Y);
            bool bal;
            do
            {
                bal = false;
                if (PositionOccupied(tasks, task))
                {
                    bal = true;
                    task.gridCoordinates = new MPPPoint(task.gridCoordinates.X, task.gridCoordinates.Y + 1);
                }
            } while (bal);
            if (task.gridCoordinates.Y > sizeBlocks.Y)
            {
                returnSizeBlocks.Y = task.gridCoordinates.Y;
            }
            if (task.gridCoordinates.X > sizeBlocks.X)
            {
                returnSizeBlocks.X = task.gridCoordinates.X;
            }
            return returnSizeBlocks;
        }

        /// <summary>
        /// True when any node other than task itself, whose task is not null, has coordinates equal
        /// by == to task's; the reference check keeps a node from colliding with itself.
        /// </summary>
        private bool PositionOccupied(List<NetworkDiagramViewModelPackage.NetworkDiagramNodeViewModelPackage> tasks, NetworkDiagramViewModelPackage.NetworkDiagramNodeViewModelPackage task)
        {
            for (int i = 0; i < tasks.Count; i++)
            {
                if (tasks[i].gridCoordinates == task.gridCoordinates && !ReferenceEquals(task, tasks[i]) && !tasks[i].task.IsNull)
                {
                    return true;
                }
            }


            return false;
        }

        public IViewModelPackage GenerateViewModelPackage(MPPFile mppFile)
        {
            // Hidden and null tasks are dropped here, so they get no node, cannot act as a parent
            // and are skipped as predecessors.
            var visibleTasks = new List<ValdeTra.Mpp.Task>();
            // Maps VisibleUniqueID to node so predecessor relations can be resolved;
            // Dictionary.Add throws if two visible tasks share an ID.
            var layoutTasks = new Dictionary<int, NetworkDiagramViewModelPackage.NetworkDiagramNodeViewModelPackage>();
            var sizeBlocks = new MPPPoint(0, 0);
            foreach (ValdeTra.Mpp.Task task in mppFile.ActiveViewData.AllItems)
            {
                if (!task.IsHidden && !task.IsNull)
                {
                    visibleTasks.Add(task);
                }
            }
            var networkDiagramViewModelPackage = new NetworkDiagramViewModelPackage();
            // Indexed by outline level rather than by task: each slot holds the most recent node
            // seen at that level, so slot level-1 is the current task's parent. The array length
            // bounds which levels are tracked.
            var nodes = new NetworkDiagramViewModelPackage.NetworkDiagramNodeViewModelPackage[visibleTasks.Count];
            // All nodes are built first so that predecessors later in the list can be found during
            // placement.
            for (int i = 0; i < visibleTasks.Count; i++)
            {
                NetworkDiagramViewModelPackage.NetworkDiagramNodeViewModelPackage taskView = new NetworkDiagramViewModelPackage.NetworkDiagramNodeViewModelPackage(visibleTasks[i], lang);
                networkDiagramViewModelPackage.nodes.Add(taskView);
                layoutTasks.Add(visibleTasks[i].VisibleUniqueID, taskView);
            }
            for (int i = 0; i < visibleTasks.Count; i++)
            {
                ValdeTra.Mpp.Task task = visibleTasks[i];
                var taskView = networkDiagramViewModelPackage.nodes[i];
                if (!taskView.task.IsNull)
                {
                    NetworkDiagramViewModelPackage.NetworkDiagramNodeViewModelPackage previousSibling = null;
                    // A parent exists only if a node has been recorded at the level just above;
                    // otherwise the task is placed as top-level.
                    if (taskView.task.VisibleOutlineLevel - 1 >= 0 && taskView.task.VisibleOutlineLevel - 1 < nodes.Length && nodes[taskView.task.VisibleOutlineLevel - 1] != null)
                    {
                        int parentLevel = taskView.task.VisibleOutlineLevel - 1;
                        taskView.parent = nodes[parentLevel];
                        nodes[parentLevel].children.Add(taskView);
                        // A child starts one column to the right of its parent, on the parent's
                        // row.
                        taskView.gridCoordinates = new MPPPoint(nodes[parentLevel].gridCoordinates.X + 1, nodes[parentLevel].gridCoordinates.Y);
                        if (nodes[parentLevel].children.Count > 1)
                        {
                            previousSibling = nodes[parentLevel].children[nodes[parentLevel].children.Count - 2];
                            // Later siblings go below the previous sibling's whole subtree; for
                            // example, a sibling at row 2 whose Height is 3 puts this node at row
                            // 5 or lower.
                            taskView.gridCoordinates = new MPPPoint(taskView.gridCoordinates.X, System.Math.Max(taskView.gridCoordinates.Y, previousSibling.gridCoordinates.Y + previousSibling.Height));
                        }
                        if (i > 0)
                        {
                            // The node is never placed above the lowest row used so far, so a
                            // subtree does not overlap rows already filled.
                            taskView.gridCoordinates = new MPPPoint(taskView.gridCoordinates.X, System.Math.Max(taskView.gridCoordinates.Y, sizeBlocks.Y));
                        }
                    }
                    else
                    {
                        // Top-level tasks start a new row in column 0, one below the current
                        // extent; the decrement after the layout removes this extra row.
                        taskView.gridCoordinates = new MPPPoint(0, 1 + sizeBlocks.Y);
                    }
                    // Placement from predecessors overrides the outline-based cell chosen above.
                    if (task.UniqueIDPredecessors != null && task.UniqueIDPredecessors.Count > 0)
                    {
                        List<int> dependentLayoutIds = new List<int>();
                        foreach (MPPRelation pred in task.UniqueIDPredecessors)
                        {
                            // Predecessors are looked up by VisibleUniqueID; those without a node,
                            // such as hidden tasks, are skipped below.
                            dependentLayoutIds.Add(pred.RelTask.VisibleUniqueID);
                        }
                        var wtf = new bool[dependentLayoutIds.Count];
                        for (int i2 = 0; i2 < dependentLayoutIds.Count; i2++)
                        {
                            wtf[i2] = false;
                            if (layoutTasks.ContainsKey(dependentLayoutIds[i2]))
                            {
                                var predecessor = layoutTasks[dependentLayoutIds[i2]];
                                int predecessorID = predecessor.task.ID;
                                if (previousSibling != null)
                                {
                                    // When the predecessor is the previous sibling, or the task
                                    // itself, the node is chained to the right of that sibling on
                                    // its row.
                                    if (predecessorID == taskView.task.ID || predecessorID == previousSibling.task.ID)
                                    {
                                        taskView.gridCoordinates = new MPPPoint(previousSibling.gridCoordinates.X + 1, previousSibling.gridCoordinates.Y);
                                        networkDiagramViewModelPackage.links.Add(new System.Tuple<NetworkDiagramViewModelPackage.NetworkDiagramNodeViewModelPackage, NetworkDiagramViewModelPackage.NetworkDiagramNodeViewModelPackage>(previousSibling, taskView));
                                        wtf[i2] = true;
                                        continue;
                                    }
                                }
                                NetworkDiagramViewModelPackage.NetworkDiagramNodeViewModelPackage predecessorTask;
                                // When the node just before in list order is the predecessor and
                                // its ID is exactly one less, the node continues that row; for
                                // example, task ID 8 after predecessor ID 7 at column 2, row 4
                                // goes to column 3, row 4.
                                if (i - 1 >= 0 && i - 1 < networkDiagramViewModelPackage.nodes.Count && networkDiagramViewModelPackage.nodes[i - 1].task.ID == predecessorID && predecessorID == taskView.task.ID - 1)
                                {
                                    predecessorTask = networkDiagramViewModelPackage.nodes[i - 1];
                                    taskView.gridCoordinates = new MPPPoint(predecessorTask.gridCoordinates.X + 1, predecessorTask.gridCoordinates.Y);
                                }
                                else
                                {
                                    predecessorTask = predecessor;
                                    // A predecessor under the same parent shares its row; one
                                    // under another parent sets only the column, keeping the row
                                    // from the outline placement.
                                    if (predecessorTask != null && ReferenceEquals(predecessorTask.parent, taskView.parent))
                                    {
                                        taskView.gridCoordinates = new MPPPoint(predecessorTask.gridCoordinates.X + 1, predecessorTask.gridCoordinates.Y);
                                    }
                                    else
                                    {
                                        taskView.gridCoordinates = new MPPPoint(1 + predecessorTask.gridCoordinates.X, taskView.gridCoordinates.Y);
                                    }
                                }
                                // Each resolved predecessor adds a link, and later predecessors
                                // overwrite the cell set by earlier ones.
                                networkDiagramViewModelPackage.links.Add(new System.Tuple<NetworkDiagramViewModelPackage.NetworkDiagramNodeViewModelPackage, NetworkDiagramViewModelPackage.NetworkDiagramNodeViewModelPackage>(predecessorTask, taskView));
                                wtf[i2] = true;
                            }
                        }
                        // Only the first predecessor that has a node is used to push this node and
                        // its children to its right.
                        for (int i2 = 0; i2 < dependentLayoutIds.Count; i2++)
                        {
                            if (layoutTasks.ContainsKey(dependentLayoutIds[i2]))
                            {
                                var predecessor = layoutTasks[dependentLayoutIds[i2]];
                                sizeBlocks = SetPositionAndChildrenForPredecessor(networkDiagramViewModelPackage.nodes, taskView, predecessor, sizeBlocks );
                                break;
                            }
                        }
                    }
                    // Every node ends in a free cell before it is recorded as the latest node at
                    // its outline level.
                    sizeBlocks = SetOnPositionNotOccupied(networkDiagramViewModelPackage.nodes, taskView, sizeBlocks);
                    if (!taskView.task.IsNull && taskView.task.VisibleOutlineLevel < nodes.Length)
                    {
                        nodes[taskView.task.VisibleOutlineLevel] = taskView;
                    }
                }
            }
            //Reestructura
            bool moved;
            // Later placements can move a predecessor to or past its successor's column, so this
            // pass repeats over all links until one full pass finds each source strictly left of
            // its target.
            do
            {
                moved = true;
                foreach (var item in networkDiagramViewModelPackage.links)
                {
                    if (item.Item1.gridCoordinates.X >= item.Item2.gridCoordinates.X)
                    {
                        sizeBlocks = SetPositionAndChildrenForPredecessor(networkDiagramViewModelPackage.nodes, item.Item2, item.Item1, sizeBlocks);
                        moved = false;
                    }
                }
            } while (!moved);

            foreach (var item in networkDiagramViewModelPackage.nodes)
            {
                // Undoes the one-row offset given to top-level tasks, so the first top-level row
                // becomes 0.
                item.gridCoordinates.Y--;
            }

            // Only negative rows count, so minY stays 0 when there are none. Example: rows -1, 0
            // and 2 give minY -1 and become 0, 1 and 3.
            int minY = 0;
            foreach (var item in networkDiagramViewModelPackage.nodes)
            {
                if (item.gridCoordinates.Y < 0 && minY > item.gridCoordinates.Y)
                {
                    minY = item.gridCoordinates.Y;
                }
            }
            if (minY < 0)
            {
                foreach (var item in networkDiagramViewModelPackage.nodes)
                {
                    item.gridCoordinates.Y -= minY;
                }
            }

            return networkDiagramViewModelPackage;
        }
    }
}
