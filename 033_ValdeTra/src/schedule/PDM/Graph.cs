/*
 * Directed graph stored as a list of nodes whose edges live in each node's neighbour set, with
 * duplicate checks comparing node data by Equals. Reduce drops edges that a longer path already
 * implies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
  
namespace ValdeTra.src.schedule.PDM
{
    public class Graph<T> : IEnumerable<T>
    {
        private List<GraphNode<T>> nodes = new List<GraphNode<T>>();

        public List<GraphNode<T>> Nodes => this.nodes;

        public GraphNode<T> AddNode(T node)
        {
            // Returns null instead of a node when a node with equal data already exists.
            if (this.Contains(node))
            {
                return null;
            }

            var graphNode = new GraphNode<T>(node);
            this.nodes.Add(graphNode);
            return graphNode;
        }

        public void AddNode(GraphNode<T> node)
        {
            if (this.Contains(node))
            {
                return;
            }

            this.nodes.Add(node);
        }

        /// <summary>
        /// Skips the duplicate check, so equal data can end up in the list twice.
        /// </summary>
        public GraphNode<T> AddNodeUnsafe(T node)
        {
            var graphNode = new GraphNode<T>(node);
            this.nodes.Add(graphNode);
            return graphNode;
        }

        public void AddNodeUnsafe(GraphNode<T> node)
        {
            this.nodes.Add(node);
        }

        public void RemoveNode(GraphNode<T> node)
        {
            if (this.Contains(node))
            {
                // Incoming edges from every node go first, so no neighbour set still points at the
                // removed node.
                foreach (var n in this.Nodes)
                {
                    n.Neighbours.Remove(node);
                }

                this.Nodes.Remove(node);
            }
        }

        public bool Contains(GraphNode<T> node)
        {
            return this.Contains(node.Data);
        }

        public bool Contains(T node)
        {
            return this.nodes.Any(n => n.Data.Equals(node));
        }

        public void ForEachNode(Action<GraphNode<T>> action)
        {
            foreach (var node in this.nodes)
            {
                action(node);
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            foreach (var node in this.nodes)
            {
                yield return node.Data;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.nodes.GetEnumerator();
        }

        /// <summary>
        /// For each direct neighbour, every node reachable from it other than the neighbour itself
        /// also has a longer path, so a direct edge to it is dropped; with A-&gt;B, B-&gt;C and
        /// A-&gt;C, the search from B reaches C and A-&gt;C is removed.
        /// </summary>
        public void Reduce()
        {
            ForEachNode(node => 
            {
                var neighboursToRemove = new List<GraphNode<T>>();
                foreach (var neighbour in node.Neighbours)
                {
                    Algirthm.DepthFirstSearchIterative(this, neighbour, (visitedNode) =>
                    {
                        if (visitedNode == neighbour)
                        {
                            return;
                        }

                        neighboursToRemove.Add(visitedNode);
                    });
                }

                // Edges are removed only after the searches, since changing Neighbours while
                // enumerating it would throw.
                foreach (var neighbour in neighboursToRemove)
                {
                    node.RemoveEdge(neighbour);
                }
            });
        }
    }
}
