using System;
using ValdeTra.poifs.common;

namespace ValdeTra.util
{

    /// <summary>
    /// A list of ints that automatically grows as new members are added.
    /// </summary>
    /// <remarks>This class is not thread-safe.
    /// </remarks>
    internal class IntList
    {
        /// <summary>
        /// create an IntList of default size
        /// </summary>
        internal IntList() : this(_default_size)
        {
        }

        /// <summary>
        /// create a copy of an existing IntList
        /// </summary>
        /// <param name="list">the existing IntList</param>
        internal IntList(IntList list) : this(list._array.Length)
        {
            // Buffer.BlockCopy counts bytes, so every offset and length in this class is scaled by
            // INT_SIZE. The whole backing array is copied, including unused slots.
            Buffer.BlockCopy(list._array, 0, _array, 0, _array.Length * POIFSConstants_Fields.INT_SIZE);
            _limit = list._limit;
        }

        /// <summary>
        /// create an IntList with a predefined initial size
        /// </summary>
        /// <param name="initialCapacity">the size for the internal array</param>
        internal IntList(int initialCapacity)
        {
            // A capacity of 0 is allowed; growArray adds one slot when doubling would leave the
            // size at 0.
            _array = new int[initialCapacity];
            _limit = 0;
        }

        /// <summary>
        /// An index equal to the count appends; anything larger throws.
        /// </summary>
        internal virtual void add(int index, int value)
        {
            if (index > _limit)
            {
                throw new IndexOutOfRangeException();
            }
            if (index == _limit)
            {
                add(value);
            }
            else
            {
                if (_limit == _array.Length)
                {
                    // Doubling when full, e.g. 128 slots grow to 256.
                    growArray(_limit * 2);
                }
                // Shifts the tail right by one. BlockCopy handles the overlapping source and
                // destination ranges.
                Buffer.BlockCopy(_array, index * POIFSConstants_Fields.INT_SIZE, _array, (index + 1) * POIFSConstants_Fields.INT_SIZE, (_limit - index) * POIFSConstants_Fields.INT_SIZE);
                _array[index] = value;
                _limit++;
            }
        }

        /// <summary>
        /// Appends the specified element to the end of this list.
        /// </summary>
        /// <param name="value">element to be appended to this list.</param>
        /// <returns> <code>true</code> (as per the general contract of
        /// <code>Collection.add</code>).</returns>
        /// <since> JDK1.2
        /// </since>
        internal virtual bool add(int value)
        {
            if (_limit == _array.Length)
            {
                growArray(_limit * 2);
            }
            _array[_limit++] = value;
            return true;
        }

        /// <summary>
        /// Appends all the elements in the specified list to the end of
        /// this list, in the order that they are returned by the
        /// specified list's Iterator.  The behavior of this operation is
        /// undefined if the specified Collection is modified while the
        /// operation is in progress.  (This implies that the behavior of
        /// this call is undefined if the specified list is this list, and
        /// this list is nonempty.)
        /// </summary>
        /// <param name="c">list whose elements are to be added to this list.</param>
        /// <returns> <code>true</code> if this list changed as a result of the call.</returns>
        /// <seealso> add(Object)
        /// </seealso>
        /// <since> JDK1.2
        /// </since>
        internal virtual bool addAll(IntList c)
        {
            if (c._limit != 0)
            {
                // Grows to exactly the combined count, not by doubling. For example, 100 + 50
                // items in 128 slots gives 150 slots.
                if ((_limit + c._limit) > _array.Length)
                {
                    growArray(_limit + c._limit);
                }
                Buffer.BlockCopy(c._array, 0, _array, _limit * POIFSConstants_Fields.INT_SIZE, c._limit * POIFSConstants_Fields.INT_SIZE);
                _limit += c._limit;
            }
            return true;
        }

        /// <summary>
        /// add an array of values at a given index value
        /// </summary>
        /// <param name="index">the index at which to make the insertion</param>
        /// <param name="c">the list to be added</param>
        /// <returns>true if the list changed as a result of the call.</returns>
        /// <seealso cref='add' />
        internal virtual bool addAll(int index, IntList c)
        {
            if (index > _limit)
            {
                throw new IndexOutOfRangeException();
            }
            if (c._limit != 0)
            {
                if ((_limit + c._limit) > _array.Length)
                {
                    growArray(_limit + c._limit);
                }
                // The tail must move before the new values are copied in, or they would overwrite
                // it.
                Buffer.BlockCopy(_array, index * POIFSConstants_Fields.INT_SIZE, _array, (index + c._limit) * POIFSConstants_Fields.INT_SIZE, (_limit - index) * POIFSConstants_Fields.INT_SIZE);
                Buffer.BlockCopy(c._array, 0, _array, index * POIFSConstants_Fields.INT_SIZE, c._limit * POIFSConstants_Fields.INT_SIZE);
                _limit += c._limit;
            }
            return true;
        }

        /// <summary>
        /// Removes all of the elements from this list.  The list will
        /// be empty after this call returns.
        /// </summary>
        internal virtual void clear()
        {
            // Only the count resets; capacity and old values stay in the array.
            _limit = 0;
        }

        /// <summary>
        /// Returns <code>true</code> if this list contains the specified element.
        /// </summary>
        /// <param name="o">element whose presence in this list is to be tested.</param>
        internal virtual bool contains(int o)
        {
            bool rval = false;
            for (int j = 0; !rval && j < _limit; j++)
            {
                if (_array[j] == o)
                {
                    rval = true;
                }
            }
            return rval;
        }

        /// <summary>
        /// Returns <code>true</code> if this list contains all of the elements of the
        /// specified list
        /// </summary>
        /// <param name="c">list to be checked for containment in this list.</param>
        internal virtual bool containsAll(IntList c)
        {
            bool rval = true;
            // Duplicates in c need just one matching element here, so [5] contains all of [5,5].
            if (this != c)
            {
                for (int j = 0; rval && j < c._limit; j++)
                {
                    if (!contains(c._array[j]))
                    {
                        rval = false;
                    }
                }
            }
            return rval;
        }

        /// <summary>
        /// Equal means same runtime type, same count and same elements in order; capacity is
        /// ignored.
        /// </summary>
        public override bool Equals(object o)
        {
            bool rval = this == o;
            if (!rval && o != null)
            {
                if (o.GetType() == this.GetType())
                {
                    IntList otherList = (IntList)o;
                    if (otherList._limit == _limit)
                    {
                        rval = true;
                        for (int j = 0; rval && j < _limit; j++)
                        {
                            rval = _array[j] == otherList._array[j];
                        }
                    }
                }
            }
            return rval;
        }

        /// <summary>
        /// Tests if this list has no elements.
        /// </summary>
        /// <returns> <tt>true</tt> if this list has no elements;
        /// <tt>false</tt> otherwise. </returns>
        internal virtual bool Empty
        {
            get
            {
                return _limit == 0;
            }
        }

        /// <summary>
        /// Returns the element at the specified position in this list,
        /// or END_BLOCK if the position is beyond the end of the list.
        /// </summary>
        /// <param name="index">index of element to return.</param>
        internal virtual int get(int index)
        {
            // A stored value equal to END_BLOCK cannot be told apart from an out-of-range read.
            if (index >= _limit)
            {
                return POIFSConstants_Fields.END_BLOCK;
            }
            return _array[index];
        }

        public override int GetHashCode()
        {
            int rval = 0;
            for (int j = 0; j < _limit; j++)
            {
                // Only the first _limit elements are hashed, matching Equals. [1,2] gives 31*1+2 =
                // 33. Overflow wraps silently.
                rval = 31 * rval + _array[j];
            }
            return rval;
        }

        /// <summary>
        /// Returns the index in this list of the first occurrence of the
        /// specified element, or -1 if this list does not contain this
        /// element.
        /// </summary>
        /// <param name="o">element to search for.</param>
        internal virtual int indexOf(int o)
        {
            int i = 0;
            for (; i < _limit; i++)
            {
                if (o == _array[i])
                {
                    break;
                }
            }
            if (i == _limit)
            {
                i = -1;
            }
            return i;
        }

        /// <summary>
        /// Returns the index in this list of the last occurrence of the
        /// specified element, or -1 if this list does not contain this
        /// element.
        /// </summary>
        /// <param name="o">element to search for.</param>
        internal virtual int lastIndexOf(int o)
        {
            // The loop ends at -1 when there is no match, which is the not-found result.
            int i = _limit - 1;
            for (; i >= 0; i--)
            {
                if (o == _array[i])
                {
                    break;
                }
            }
            return i;
        }

        /// <summary>
        /// Removes the element at the specified position in this list.
        /// Shifts any subsequent elements to the left (subtracts one from their indices).
        /// Returns the element that was removed from the list.
        /// </summary>
        /// <param name="index">the index of the element to removed</param>
        /// <exception cref="IndexOutOfRangeException"></exception>
        internal virtual int remove(int index)
        {
            if (index >= _limit)
            {
                throw new IndexOutOfRangeException();
            }
            int rval = _array[index];
            // Shifts the tail left by one over the removed slot.
            Buffer.BlockCopy(_array, (index + 1) * POIFSConstants_Fields.INT_SIZE, _array, index * POIFSConstants_Fields.INT_SIZE, (_limit - index - 1) * POIFSConstants_Fields.INT_SIZE);
            _limit--;
            return rval;
        }

        /// <summary>
        /// Removes the first element equal to <code>o</code> from this list,
        /// shifting any subsequent elements to the left.
        /// </summary>
        /// <param name="o">element to be removed</param>
        /// <returns>true if the value was removed from the list</returns>
        internal virtual bool removeValue(int o)
        {
            // Removes only the first match.
            bool rval = false;
            for (int j = 0; !rval && j < _limit; j++)
            {
                if (o == _array[j])
                {
                    Buffer.BlockCopy(_array, (j + 1) * POIFSConstants_Fields.INT_SIZE, _array, j * POIFSConstants_Fields.INT_SIZE, (_limit - j - 1) * POIFSConstants_Fields.INT_SIZE);
                    _limit--;
                    rval = true;
                }
            }
            return rval;
        }

        /// <summary>
        /// Removes the first occurrences of the elements held in common
        /// with the specified list. Shifts; does not leave holes.
        /// </summary>
        /// <param name="c">list of elements to be removed. If the same value occurs
        /// multiple times then the number of occurrences removed from this list
        /// is the lesser of the number of occurrences in list1 to number of occurrences in
        /// list2</param>
        /// <returns>true if any element is removed from the list</returns>
        internal virtual bool removeAll(IntList c)
        {
            bool rval = false;
            // Each element of c removes one occurrence. For example, [5,5,6] minus [5] gives
            // [5,6].
            for (int j = 0; j < c._limit; j++)
            {
                if (removeValue(c._array[j]))
                {
                    rval = true;
                }
            }
            return rval;
        }

        /// <summary>
        /// Retains only the elements in this list that are contained in the
        /// specified list (optional operation).  In other words, removes from
        /// this list all the elements that are not contained in the specified
        /// list.
        /// </summary>
        /// <param name="c">list to elements to be retained</param>
        /// <returns>true if the list has been altered as a result of this call</returns>
        internal virtual bool retainAll(IntList c)
        {
            bool rval = false;
            int j = 0;
            // j stays put after a removal because the next element shifts into slot j.
            while (j < _limit)
            {
                if (!c.contains(_array[j]))
                {
                    remove(j);
                    rval = true;
                }
                else
                {
                    j++;
                }
            }
            return rval;
        }

        /// <summary>
        /// Replaces the element at the specified position in this list with the
        /// specified element (optional operation).
        /// </summary>
        /// <param name="index">index of element to replace.</param>
        /// <param name="element">element to be stored at the specified position.</param>
        /// <returns>the element previously at the specified position</returns>
        /// <exception cref="IndexOutOfRangeException"></exception>
        internal virtual int set(int index, int element)
        {
            if (index >= _limit)
            {
                throw new IndexOutOfRangeException();
            }
            int rval = _array[index];
            _array[index] = element;
            return rval;
        }

        /// <summary>
        /// Returns the number of elements in this list.
        /// </summary>
        /// <returns> the number of elements in this list.</returns>
        internal virtual int size()
        {
            return _limit;
        }

        /// <summary>
        /// Returns an int array containing all of the elements in this
        /// list in the correct order.
        /// </summary>
        internal virtual int[] toArray()
        {
            int[] copy = new int[_limit];
            Buffer.BlockCopy(_array, 0, copy, 0, _limit * POIFSConstants_Fields.INT_SIZE);
            return copy;
        }

        /// <summary>
        /// Returns an int array containing all of the elements in this
        /// list in the correct order, just as toArray. However, if the
        /// supplied array has exactly the size of the list, it is used
        /// instead. Otherwise a new int array is allocated and returned,
        /// as per toArray.
        /// </summary>
        /// <param name="a">the array to store the result in, if its size matches</param>
        /// <returns>an int array containing the result</returns>
        internal virtual int[] toArray(int[] a)
        {
            int[] rval;
            // Only an exact-length array is filled and returned; otherwise a is left untouched.
            if (a.Length == _limit)
            {
                Buffer.BlockCopy(_array, 0, a, 0, _limit * POIFSConstants_Fields.INT_SIZE);
                rval = a;
            }
            else
            {
                rval = toArray();
            }
            return rval;
        }

        // Private field

        private int[] _array;
        /// <summary>
        /// Number of elements in use; slots from here to the end of _array hold stale values.
        /// </summary>
        private int _limit;

        /// <summary>
        /// default initial capacity
        /// </summary>
        private const int _default_size = 128;
        private void growArray(int new_size)
        {
            // Guards the case where doubling does not grow the array, as with 0 * 2 = 0. The extra
            // slot makes room for at least one element.
            int blocksize = (new_size == _array.Length) ? new_size + 1 : new_size;
            int[] new_array = new int[blocksize];
            Buffer.BlockCopy(_array, 0, new_array, 0, _limit * POIFSConstants_Fields.INT_SIZE);
            _array = new_array;
        }
    }
}
