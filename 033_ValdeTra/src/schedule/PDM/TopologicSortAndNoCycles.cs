/*
 * Orders a graph topologically with depth-first search and throws CyclicGraphException on any
 * cycle. Each node is pushed onto a stack after all its descendants, and enumerating that stack
 * returns the reverse of the push order, so every node comes before the nodes it points to. The
 * output graph reuses the same node objects, so its edges are those of the input.
 */
using System.Collections.Generic;
using System;

namespace ValdeTra.src.schedule.PDM
{
    public static class TopologicSortAndNoCycles
    {
        public static Graph<T> Sort<T>(Graph<T> graph)
        {
            var visited = new HashSet<GraphNode<T>>();
            var recursiveStack = new Dictionary<GraphNode<T>, bool>();
            var dfsStack = new Stack<GraphNode<T>>();

            graph.ForEachNode(node => 
            {
                recursiveStack[node] = false;
            });
            
            graph.ForEachNode(node =>
            {
                if (!visited.Contains(node))
                    DFS(node, visited, recursiveStack, dfsStack);
            });

            Graph<T> outputGraph = new Graph<T>();
            foreach (var node in dfsStack)
            {
                outputGraph.AddNodeUnsafe(node);
            }
            return outputGraph;
        }

        private static bool DFS<T>(GraphNode<T> node, 
                                            HashSet<GraphNode<T>> visited, 
                                            Dictionary<GraphNode<T>, bool> recursiveStack, 
                                            Stack<GraphNode<T>> dfsStack)
        {
            if (!visited.Contains(node)) 
            {
                visited.Add(node);
                // Marks the node as on the current path; reaching it again from below means a back
                // edge.
                recursiveStack[node] = true;

                foreach (var neighbour in node.Neighbours)
                {
                    if (!visited.Contains(neighbour))
                    {
                        var isDFSCyclic = DFS(neighbour, 
                                                visited, 
                                                recursiveStack, 
                                                dfsStack);
                        if (isDFSCyclic)
                        {
                            throw new CyclicGraphException<T>(node.Data, neighbour.Data);
                        }
                    }
                    else if (recursiveStack[neighbour])
                    {
                        // Names the node and its neighbour that is still on the path; for A->B->A
                        // entered at A this is B and A.
                        throw new CyclicGraphException<T>(node.Data, neighbour.Data);
                    }
                }
            }

            recursiveStack[node] = false;
            // Post-order push: for A->B->C, C is pushed first and A last, so enumeration yields A,
            // B, C.
            dfsStack.Push(node);
            return false;
        }
    }
}
