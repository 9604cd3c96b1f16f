/*
 * Graph vertex holding a value and its outgoing directed edges; the neighbour set uses reference
 * equality, so adding the same node object twice keeps one edge, and removing an absent edge does
 * nothing.
 */
using System.Collections.Generic;
using System.Collections;

namespace ValdeTra.src.schedule.PDM
{
    public class GraphNode<T>
    {
        public readonly T Data;
        public readonly HashSet<GraphNode<T>> Neighbours = new HashSet<GraphNode<T>>();

        public GraphNode(T data)
        {
            Data = data;
        }

        public void AddEdge(GraphNode<T> to)
        {
            Neighbours.Add(to);
        }

        public void AddEdges(IEnumerable<GraphNode<T>> to)
        {
            foreach (var node in to)
            {
                AddEdge(node);
            }
        }

        public void RemoveEdge(GraphNode<T> to)
        {
            Neighbours.Remove(to);
        }
    }
}
