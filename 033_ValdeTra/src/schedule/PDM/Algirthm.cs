/*
 * Walks a graph depth first from one start node without recursion, using an explicit stack, and
 * calls the callback once for each node reachable through neighbour links, the start node
 * included.
 */
using System.Collections.Generic;
using System;

namespace ValdeTra.src.schedule.PDM
{
    public static class Algirthm
    {
        public static void DepthFirstSearchIterative<T>(Graph<T> graph, GraphNode<T> startNode, Action<GraphNode<T>> visit)
        {
            var stack = new Stack<GraphNode<T>>();
            var visitedNodes = new HashSet<GraphNode<T>>();

            stack.Push(startNode);

            while (stack.Count > 0)
            {
                var node = stack.Pop();
                // A node can be pushed once for each incoming path, so repeats are skipped here.
                if (visitedNodes.Contains(node))
                {
                    continue;
                }

                visitedNodes.Add(node);

                visit(node);

                foreach (var neighbour in node.Neighbours)
                {
                    stack.Push(neighbour);
                }
            }
        }
    }
}
