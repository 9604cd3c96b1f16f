/*
 * Detects a cycle in a directed graph by recursive depth-first search, keeping two flags per node
 * in dictionaries shared across all start nodes: whether it was visited, and whether it is on the
 * current path.
 */
using System.Collections.Generic;

namespace ValdeTra.src.schedule.PDM
{
    public static class CheckForCycles
    {
        /*
        returns whether a DAGraph contains a cycle
        */
        public static bool IsCyclic<T>(Graph<T> graph)
        {
            var visited = new Dictionary<GraphNode<T>, bool>();
            // Both dictionaries are filled only from graph.Nodes, so any neighbour outside that
            // list makes the lookup throw.
            var recursiveStack = new Dictionary<GraphNode<T>, bool>();

            graph.ForEachNode(node =>
            {
                visited[node] = false;
                recursiveStack[node] = false;
            });

            foreach (var node in graph.Nodes)
            {
                if (IsCycle(node, visited, recursiveStack))
                {
                    return true;
                }
            }

            return false;
        }

        private static bool IsCycle<T>(GraphNode<T> node,
                                                Dictionary<GraphNode<T>, bool> visited,
                                                Dictionary<GraphNode<T>, bool> recursiveStack)
        {
            if (!visited[node])
            {
                visited[node] = true;
                recursiveStack[node] = true;

                foreach (var neighbour in node.Neighbours)
                {
                    if (!visited[neighbour] && IsCycle(neighbour, visited, recursiveStack))
                    {
                        return true;
                    }
                    else if (recursiveStack[neighbour])
                    {
                        // A visited neighbour still on the current path closes a back edge, as in
                        // A->B->A, which is a cycle.
                        return true;
                    }
                }
            }

            // Leaving the node takes it off the current path; an early true return skips this
            // because the search ends there.
            recursiveStack[node] = false;

            return false;
        }
    }
}
