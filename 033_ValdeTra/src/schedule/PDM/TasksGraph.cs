using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.Mpp;

namespace ValdeTra.src.schedule.PDM
{
    /// <summary>
    /// Wraps Graph with a task-to-node map. Every mutation made through this class clears the
    /// cached topological order, so the next GetTopologicalSort call rebuilds it.
    /// </summary>
    public class TasksGraph
    {
        public Dictionary<Task, GraphNode<Task>> MappingTaskToNode = new Dictionary<Task, GraphNode<Task>>();

        public Graph<Task> Graph = new Graph<Task>();

        /// <summary>
        /// Adds task to the graph
        /// </summary>
        /// <param name="task"></param>
        /// <returns></returns>
        public GraphNode<Task> AddTask(Task task)
        {
            // A duplicate add returns the existing node and leaves the graph and the cache
            // untouched.
            if (!MappingTaskToNode.ContainsKey(task))
            {
                GraphNode<Task> newNode = new GraphNode<Task>(task);
                Graph.AddNodeUnsafe(newNode);
                MappingTaskToNode[task] = newNode;
                _topologicalSortCache = null;
                return newNode;
            }
            return MappingTaskToNode[task];
        }

        /// <summary>
        /// Removes task (makes sense only in data acquiring process)
        /// </summary>
        /// <param name="task"></param>
        public void RemoveTask(Task task)
        {
            // A task that is not in the graph is ignored and no exception is thrown.
            if (MappingTaskToNode.ContainsKey(task))
            {
                var node = MappingTaskToNode[task];
                Graph.RemoveNode(node);
                MappingTaskToNode.Remove(task);
                _topologicalSortCache = null;
            }
        }

        /// <summary>
        /// Adds edge (not arc)
        /// </summary>
        /// <param name="t1"></param>
        /// <param name="t2"></param>
        public void AddEdge(Task t1, Task t2)
        {
            // Both endpoints must already have nodes, which is why the builders add every task
            // before adding any edge.
            if (!MappingTaskToNode.ContainsKey(t1) || !MappingTaskToNode.ContainsKey(t2))
            {
                throw new ArgumentException("Tasks t1 or t2 are not in graph");
            }

            MappingTaskToNode[t1].AddEdge(MappingTaskToNode[t2]);
            _topologicalSortCache = null;
        }

        /// <summary>
        /// Removes edge (not arc)
        /// </summary>
        /// <param name="t1"></param>
        /// <param name="t2"></param>
        public void RemoveEdge(Task t1, Task t2)
        {
            if (!MappingTaskToNode.ContainsKey(t1) || !MappingTaskToNode.ContainsKey(t2))
            {
                throw new ArgumentException("Tasks t1 or t2 are not in graph");
            }

            // Only the arc t1 -> t2 is removed. Any reverse arc t2 -> t1 stays.
            MappingTaskToNode[t1].Neighbours.Remove(MappingTaskToNode[t2]);
            _topologicalSortCache = null;
        }

        /// <summary>
        /// Constructs hierarchy tree (from task tree in MS Project).
        /// Hierarchies are not transitive.
        /// </summary>
        /// <param name="tasks">List of task.</param>
        /// <returns></returns>
        public static TasksGraph ConstructHierarchyGraph(IEnumerable<Task> tasks)
        {
            var tasksGraph = new TasksGraph();
            if (tasks.Count() == 0)
            {
                return tasksGraph;
            }

            // All nodes are added first because AddEdge throws for a task that has no node yet.
            foreach (var task in tasks)
            {
                tasksGraph.AddTask(task);
            }

            foreach (var task in tasks)
            {
                // Every returned subtask must also be in tasks, or AddEdge throws.
                var childrenList = task.GetAllSubtasksPDM(true);
                foreach (var c in childrenList)
                {
                    tasksGraph.AddEdge(task, c);
                }
            }

            return tasksGraph;
        }

        /// <summary>
        /// Constructs precedence graph from list of tasks (tasks that do not have dependencies are cut off).
        /// Remember that it doesn't work without considering 
        /// (for function to work you need this to be true for all tasks: if task t1 is in taskList and task2 is parent of t1, then t2 has to be in taskList)
        /// </summary>
        /// <param name="tasks"></param>
        /// <returns></returns>
        public static TasksGraph ConstructPrecedenceGraph(IEnumerable<Task> tasks)
        {
            var tasksGraph = new TasksGraph();

            // The input is materialised once because it is walked twice below.
            var taskList = tasks as IList<Task> ?? tasks.ToList();
            if (taskList.Count == 0)
            {
                return tasksGraph;
            }

            foreach (var task in taskList)
            {
                // Manual and IsNull tasks get no node. Every edge below therefore skips manual
                // endpoints, since an edge to a missing node throws.
                if (task.IsManual) { continue; }
                if (task.IsNull) { continue; }
                tasksGraph.AddTask(task);
            }

            foreach (var task in taskList)
            {
                if (task.IsManual) { continue; }

                if (task.IsNull) { continue; }
                if (task.Summary.Bool && !task.HasPlaceholder) //  t edges added in order e0 -> p0, e1 -> p0, ... where e1 is end of subtask 1
                {
                    if (task.IsManual)
                    {
                        var subtaskList = task.GetAllSubtasksPDM(false);
                        foreach (var subtask in subtaskList)
                        {
                            if (subtask.Summary.Bool) { continue; }
                            tasksGraph.AddEdge(task, subtask);
                        }
                    }
                    else {
                        foreach (var childTask in task.ChildTasks)
                        {
                            if (childTask.IsManual) { continue; }
                            if (childTask.IsManual && childTask.HasPlaceholder)
                            {
                                tasksGraph.AddEdge(task, childTask);
                            }
                            else
                            {
                                // Arc child -> summary, so a summary's node depends on its
                                // children.
                                tasksGraph.AddEdge(childTask, task);
                            }
                        }
                    }
                }
                else if (!task.HasPlaceholder) // p edges added 
                {
                    var parentTasks = task.GetAllParents();
                    foreach (var child in parentTasks)
                    {
                        // ID 0 and manual ancestors are skipped. Ancestors with ID 0 have no edge
                        // here, and manual ones have no node.
                        if (child.ID == 0 || child.IsManual) { continue; }
                        // Arc task -> each qualifying ancestor, so every outline level above a
                        // leaf depends on it.
                        tasksGraph.AddEdge(task, child);
                    }
                }

                // s edges
                var predecessors = task.GetAllPredecessors2PDM();
                foreach (var successor in predecessors)
                {
                    if (successor.RelTask.IsManual) { continue; }
                    // Arc predecessor -> task, so a task is ordered after the tasks it depends on.
                    tasksGraph.AddEdge(successor.RelTask, task);
                }

            }

            return tasksGraph;
        }

        /// <summary>
        /// Constructs successors graph from list of tasks (tasks that do not have dependencies are cut off).
        /// Remember that it doesn't work without considering 
        /// (for function to work you need this to be true for all tasks: if task t1 is in taskList and task2 is a child of t1, then t2 has to be in taskList)
        /// </summary>
        /// <param name="tasks"></param>
        /// <returns></returns>
        public static TasksGraph ConstructSuccesorsGraph(IEnumerable<Task> tasks)
        {
            var tasksGraph = new TasksGraph();

            var taskList = tasks as IList<Task> ?? tasks.ToList();
            if (taskList.Count() == 0)
            {
                return tasksGraph;
            }

            foreach (var task in taskList)
            {
                // Unlike the precedence graph, manual tasks are kept here. Only IsNull tasks are
                // excluded.
                if (task.IsNull) { continue; }
                tasksGraph.AddTask(task);
            }

            foreach (var task in taskList)
            {
                if (task.IsNull) { continue; }
                if (task.Summary.Bool && !task.HasPlaceholder) //  t edges added in order e0 -> p0, e1 -> p0, ... where e1 is end of subtask 1
                {
                    if (task.IsManual)
                    {
                        var subtaskList = task.GetAllSubtasksPDM(false);
                        foreach (var subtask in subtaskList)
                        {
                            // For a manual summary, every subtask returned links to it, not only
                            // direct children.
                            tasksGraph.AddEdge(subtask, task);
                        }
                    }
                    else
                    {
                        foreach (var childTask in task.ChildTasks)
                        {
                            if (childTask.HasPlaceholder)
                            {
                                // A placeholder child gets the reverse arc, summary -> child.
                                tasksGraph.AddEdge(task, childTask);
                            }
                            else
                            {
                                tasksGraph.AddEdge(childTask, task);
                            }
                        }
                    }
                }
                else if (!task.HasPlaceholder) // p edges added 
                {
                    var parentTasks = task.GetAllParents();
                    foreach (var child in parentTasks)
                    {
                        if (child.ID == 0 || child.IsManual) { continue; }
                        tasksGraph.AddEdge(task, child);
                    }
                }

                // s edges
                var successors = task.GetSuccessorsLateDates();
                foreach (var successor in successors)
                {
                    // Arc successor -> task, so a task comes after its successors, which late-date
                    // calculation needs.
                    tasksGraph.AddEdge(successor.RelTask, task);
                }

            }

            return tasksGraph;
        }

        /// <summary>
        /// Null means stale. It is rebuilt on the next GetTopologicalSort call.
        /// </summary>
        private List<Task> _topologicalSortCache;

        /// <summary>
        /// Needed when the graph changes outside this class, for example through the public Graph
        /// or MappingTaskToNode fields, which do not clear the cache themselves.
        /// </summary>
        public void InvalidateCache()
        {
            _topologicalSortCache = null;
        }

        /// <summary>
        /// Returns topological sort of graph (order in which in task should be viewed).
        /// </summary>
        /// <returns></returns>
        public List<Task> GetTopologicalSort()
        {
            if (_topologicalSortCache == null)
            {
                // Computed at most once per invalidation. Every caller receives the same list
                // instance, so changing it changes the cached order.
                _topologicalSortCache = TopologicalSort.Sort(Graph).ToList();
            }
            return _topologicalSortCache;
        }
    }

}
