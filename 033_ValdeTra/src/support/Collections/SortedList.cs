/*
 * Sorted lists that can be cloned, plus an object-keyed variant that reads like the non-generic
 * SortedList. A missing key reads as null, and entries can be reached by position in key order.
 */
using System;
using System.Collections.Generic;

namespace ValdeTra.Support.Collections
{
    public class SortedList<TKey, TValue> : System.Collections.Generic.SortedList<TKey, TValue>, ICloneable
    {
        public SortedList()
        {
        }

        public SortedList(IComparer<TKey> comparer) : base(comparer)
        {
        }

        public SortedList(IDictionary<TKey, TValue> d) : base(d)
        {
        }

        public SortedList(IDictionary<TKey, TValue> d, IComparer<TKey> comparer) : base(d, comparer)
        {
        }

        /// <summary>
        /// Copies the entries into a new list with the same comparer, so the clone sorts its keys
        /// in the same way.
        /// </summary>
        public virtual object Clone()
        {
            return new SortedList<TKey, TValue>(this, Comparer);
        }
    }

    public class SortedList : SortedList<object, object>
    {
        public SortedList()
        {
        }

        public SortedList(IComparer<object> comparer) : base(comparer)
        {
        }

        public SortedList(IDictionary<object, object> d) : base(d)
        {
        }

        public SortedList(IDictionary<object, object> d, IComparer<object> comparer) : base(d, comparer)
        {
        }

        /// <summary>
        /// A null result means either a missing key or a stored null; setting adds the key in
        /// sorted position or replaces its value.
        /// </summary>
        public new object this[object key]
        {
            get
            {
                object value;
                return TryGetValue(key, out value) ? value : null;
            }
            set
            {
                base[key] = value;
            }
        }

        public bool Contains(object key)
        {
            return ContainsKey(key);
        }

        /// <summary>
        /// Positions follow key order, not insertion order: with keys "b" then "a" added, index 0
        /// holds the value under "a".
        /// </summary>
        public object GetByIndex(int index)
        {
            return Values[index];
        }

        public object GetKey(int index)
        {
            return Keys[index];
        }

        /// <summary>
        /// Only the value under the key at that position changes, so the positions of all entries
        /// stay the same.
        /// </summary>
        public void SetByIndex(int index, object value)
        {
            base[Keys[index]] = value;
        }

        /// <summary>
        /// Keys is a live view: it follows later changes to the list.
        /// </summary>
        public IList<object> GetKeyList()
        {
            return Keys;
        }

        public IList<object> GetValueList()
        {
            return Values;
        }

        /// <summary>
        /// Returns the object-keyed type, so a clone can be cast back to SortedList.
        /// </summary>
        public override object Clone()
        {
            return new SortedList(this, Comparer);
        }
    }
}
