/*
 * Topologically orders a whole graph, or only the part reachable from one node, with recursive
 * depth-first search that pushes each node onto a stack after its descendants. Enumerating the
 * stack lists nodes from roots to leaves, and the output graph reuses the input node objects.
 * Cycles are not detected: nodes on a cycle still appear once each, but their order cannot satisfy
 * every edge.
 */
using System.Collections.Generic;

namespace ValdeTra.src.schedule.PDM
{
    public static class TopologicalSort
    {
        public static Graph<T> Sort<T>(Graph<T> graph)
        {
            var sortedNodes = new Stack<GraphNode<T>>();
            var visitedNodes = new HashSet<GraphNode<T>>();

            graph.ForEachNode(node =>
            {
                if (!visitedNodes.Contains(node))
                {
                    Visit(node, sortedNodes, visitedNodes);
                }
            });

            Graph<T> outputGraph = new Graph<T>();
            foreach (var node in sortedNodes)
            {
                outputGraph.AddNodeUnsafe(node);
            }

            return outputGraph;
        }

        /*
        Example incoming graph:
                     A -> B -> C -> D
                     |
                     E -> F
                     |
                     G
        Example retruned graph (starting node is B):
                     B -> C -> D
        */
        public static Graph<T> SortForASubgraph<T>(Graph<T> graph, GraphNode<T> startingNode)
        {
            var sortedNodes = new Stack<GraphNode<T>>();
            var visitedNodes = new HashSet<GraphNode<T>>();

            Visit(startingNode, sortedNodes, visitedNodes);

            Graph<T> outputGraph = new Graph<T>();
            foreach (var node in sortedNodes)
            {
                outputGraph.AddNodeUnsafe(node);
            }

            return outputGraph;
        }

        private static void Visit<T>(GraphNode<T> node, Stack<GraphNode<T>> stack, HashSet<GraphNode<T>> visited)
        {
            // Marking before recursing keeps a cycle from recursing forever; recursion depth grows
            // with the longest path.
            visited.Add(node);
            foreach (var neighbour in node.Neighbours)
            {
                if (!visited.Contains(neighbour))
                {
                    Visit(neighbour, stack, visited);
                }
            }

            stack.Push(node);
        }
    }
}
