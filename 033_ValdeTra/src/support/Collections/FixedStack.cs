using System;
using System.Collections.Generic;

namespace ValdeTra.src.support.Collections
{
    /// <summary>
    /// A stack holding at most Capacity items: pushing onto a full stack drops the oldest item.
    /// Peek on an empty stack gives the default value; Pop on an empty stack throws.
    /// </summary>
    public class FixedStack<T>
    {
        private readonly LinkedList<T> m_items = new LinkedList<T>();

        public FixedStack(int capacity)
        {
            Capacity = capacity;
        }

        public int Capacity { get; private set; }

        public int Count => m_items.Count;

        public void Push(T item)
        {
            m_items.AddLast(item);
            TrimBottom();
        }

        public T Pop()
        {
            if (m_items.Count == 0)
                throw new InvalidOperationException("Stack empty.");
            T item = m_items.Last.Value;
            m_items.RemoveLast();
            return item;
        }

        public T Peek()
        {
            return m_items.Count == 0 ? default(T) : m_items.Last.Value;
        }

        public void Clear()
        {
            m_items.Clear();
        }

        public void ResizeKeepTop(int capacity)
        {
            Capacity = capacity;
            TrimBottom();
        }

        private void TrimBottom()
        {
            while (m_items.Count > Math.Max(Capacity, 0))
                m_items.RemoveFirst();
        }
    }
}
