/*
 * Gives List<object> the non-generic ArrayList members that callers use: an Add that returns an
 * index, range and sort methods that take a non-generic IEnumerable or IComparer, a typed ToArray
 * and Clone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ValdeTra.Support.Collections
{
    public class ArrayList : List<object>, ICloneable
    {
        public ArrayList()
        {
        }

        public ArrayList(int capacity) : base(capacity)
        {
        }

        public ArrayList(IEnumerable c) : base(c.Cast<object>())
        {
        }

        public new int Add(object value)
        {
            base.Add(value);
            // Index of the new item: on a list of three items, the new one is at 3.
            return Count - 1;
        }

        public void AddRange(IEnumerable c)
        {
            base.AddRange(c.Cast<object>());
        }

        public void InsertRange(int index, IEnumerable c)
        {
            base.InsertRange(index, c.Cast<object>());
        }

        public void Sort(IComparer comparer)
        {
            base.Sort(comparer == null ? null : Comparer<object>.Create(comparer.Compare));
        }

        public new ArrayList GetRange(int index, int count)
        {
            return new ArrayList(base.GetRange(index, count));
        }

        public Array ToArray(Type type)
        {
            // Every element must be assignable to type, or the copy throws.
            Array array = Array.CreateInstance(type, Count);
            ((ICollection)this).CopyTo(array, 0);
            return array;
        }

        public virtual object Clone()
        {
            // Shallow copy: a new list holding the same element references.
            return new ArrayList(this);
        }
    }
}
