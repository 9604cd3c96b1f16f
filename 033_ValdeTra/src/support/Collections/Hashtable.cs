/*
 * A Dictionary keyed and valued by object that reads like the non-generic Hashtable: a missing key
 * reads as null instead of throwing, setting a key adds or replaces it, and Clone copies the
 * entries into a new table with the same key comparer.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ValdeTra.Support.Collections
{
    public class Hashtable : Dictionary<object, object>, ICloneable
    {
        public Hashtable()
        {
        }

        public Hashtable(int capacity) : base(capacity)
        {
        }

        /// <summary>
        /// The non-generic comparer is wrapped in KeyComparer so the generic Dictionary can use it
        /// for both equality and hashing.
        /// </summary>
        public Hashtable(IEqualityComparer equalityComparer) : base(new KeyComparer(equalityComparer))
        {
        }

        public Hashtable(IDictionary<object, object> d) : base(d)
        {
        }

        public Hashtable(IDictionary<object, object> d, IEqualityComparer<object> comparer) : base(d, comparer)
        {
        }

        /// <summary>
        /// A null result means either a missing key or a key stored with a null value; use Contains
        /// to tell them apart.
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
        /// Passing Comparer keeps the KeyComparer or any other comparer, so the clone matches keys
        /// as the original does.
        /// </summary>
        public virtual object Clone()
        {
            return new Hashtable(this, Comparer);
        }

        private sealed class KeyComparer : IEqualityComparer<object>
        {
            private readonly IEqualityComparer m_comparer;

            public KeyComparer(IEqualityComparer comparer)
            {
                m_comparer = comparer;
            }

            public new bool Equals(object x, object y)
            {
                return m_comparer.Equals(x, y);
            }

            public int GetHashCode(object obj)
            {
                return m_comparer.GetHashCode(obj);
            }
        }
    }
}
