/*
 * Exception raised on a cycle, holding the data of the source and target nodes of the offending
 * edge.
 */
using System;

namespace ValdeTra.src.schedule.PDM
{
    public class CyclicGraphException<T> : Exception
    {
        public readonly T Node1;
        public readonly T Node2;

        public CyclicGraphException(T node1, T node2)
        {
            Node1 = node1;
            Node2 = node2;
        }
    }
}
