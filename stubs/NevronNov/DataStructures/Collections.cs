// Stands in for the collections of Nevron.Nov.DataStructures (NList, NMap, NStack, NUniqueSet, NStringSet, iterators), over the BCL collections.
using System.Collections.Generic;

namespace Nevron.Nov.DataStructures
{
    public interface INIterator<T>
    {
        T Current { get; }
        bool MoveNext();
    }

    public interface INIterable<T>
    {
        INIterator<T> GetIterator();
    }

    public interface INSet<T> : INIterable<T>
    {
        int Count { get; }
        bool Contains(T item);
    }

    sealed class NEnumeratorIterator<T> : INIterator<T>
    {
        public NEnumeratorIterator(IEnumerator<T> enumerator)
        {
            m_Enumerator = enumerator;
        }

        public T Current
        {
            get { return m_Enumerator.Current; }
        }

        public bool MoveNext()
        {
            return m_Enumerator.MoveNext();
        }

        readonly IEnumerator<T> m_Enumerator;
    }

    public class NList<T> : List<T>, INIterable<T>
    {
        public NList()
        {
        }

        public NList(int capacity) : base(capacity)
        {
        }

        public NList(IEnumerable<T> items) : base(items)
        {
        }

        public T[] Items => ToArray();

        public void AddFast(T item)
        {
            Add(item);
        }

        /// <summary>The count; setting a smaller one drops the items past it.</summary>
        internal int tvx
        {
            get { return Count; }
            set
            {
                if (value < Count)
                    RemoveRange(value, Count - value);
            }
        }

        /// <summary>The items.</summary>
        internal T[] rvx => ToArray();

        public INIterator<T> GetIterator()
        {
            return new NEnumeratorIterator<T>(GetEnumerator());
        }
    }

    public class NStack<T> : Stack<T>
    {
    }

    public class NMap<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public void Set(TKey key, TValue value)
        {
            this[key] = value;
        }

        public bool TryGet(TKey key, out TValue value)
        {
            return TryGetValue(key, out value);
        }

        public new void Add(TKey key, TValue value)
        {
            this[key] = value;
        }
    }

    public class NUniqueSet<T> : HashSet<T>, INSet<T>
    {
        public NUniqueSet()
        {
        }

        public NUniqueSet(IEqualityComparer<T> comparer) : base(comparer)
        {
        }

        public INIterator<T> GetIterator()
        {
            return new NEnumeratorIterator<T>(GetEnumerator());
        }
    }

    public class NStringSet : NUniqueSet<string>
    {
        public NStringSet(bool caseSensitive) : base(caseSensitive ? System.StringComparer.Ordinal : System.StringComparer.OrdinalIgnoreCase)
        {
        }
    }

    public struct NKeyValuePair<TKey, TValue>
    {
        public NKeyValuePair(TKey key, TValue value)
        {
            Key = key;
            Value = value;
        }

        public TKey Key;
        public TValue Value;
    }

    public static class NArrayHelpers<T>
    {
        public static readonly T[] ErY = new T[0];

        public static void Copy(T[] source, T[] destination, int length)
        {
            System.Array.Copy(source, destination, length);
        }
    }
}
