/*
 * Holds per-row display state for the task usage grid and provides a typed, array-backed list of
 * those rows. Each TaskUsageInfo stores a task or assignment, its outline and collapse state, its
 * font, its vertical offset and its day cells. Moving the row through YOffset also moves every day
 * cell to the new Y value. TaskUsageInfoCollection grows by doubling and counts changes in a
 * version number, so enumerators can detect that the list changed under them. Read-only and
 * synchronized wrappers are subclasses that forward every call to a wrapped list and never use
 * their own storage.
 */
using System;
using System.Collections;
using ValdeTra.Mpp;
using AlveTra.PseudoDrawing;


namespace Velvario.HPV_Solo.Screens.Task_Usage
{
    /// <summary>
    /// One row of the usage grid. objUsage holds the row's Task or ResourceAssignment, and Parent
    /// links to the row one outline level up.
    /// </summary>
    public class TaskUsageInfo
    {
        public int OutlineLevel=0;
        private bool _isResource;
        private Font _font;
        public bool Collapsed=false;
        public int levelCollapsed=0;
        public float YCoordinateLastTimeDrawing = -1;   //positive value means that row is visibileand dont need to be hidden.
        public Object objUsage;     //MPPUtility.Task or ResourceAssignment
        public ResourceAssignment ResAssign;
        private int _YOffset;

        public bool isVisible;
        public bool isInactive;
        public TaskUsageInfo Parent;  //parent TaskUsageInfo
        public TaskUsageDaysCollection Days;
                      
        

        /// <summary>
        /// Rows start visible, with offset 0, and use an 8 point regular Arial font.
        /// </summary>
        public TaskUsageInfo() : base()
        {
            _YOffset = 0;
            objUsage = null;
            Parent = null;
            _isResource = false;
            Days = new TaskUsageDaysCollection();
            isVisible = true;
            _font = new Font("Arial", 8, FontStyle.Regular, GraphicsUnit.Point);
        }

        /// <summary>
        /// The setter rewrites the location of every day cell, keeping each X and replacing Y.
        /// Setting the offset after the Days are filled keeps the cells aligned with the row.
        /// </summary>
        public int YOffset {
            get{
                return _YOffset;
            }
            set{
                _YOffset = value;
	            for (int i = 0; i < Days.Count; i++)
		            Days.GetByIndex(i).location = new Point(Days.GetByIndex(i).location.X, _YOffset);
            }
        }
        public Font font{
            get{
                return _font;
            }
            set{
                _font = value;
            }
        }
       
        /// <summary>
        /// The setter rebuilds the font with the same name and size but an italic style for
        /// resource rows and a regular style otherwise. Any other style set through font is
        /// replaced.
        /// </summary>
        public bool isResource
        {
            get
            {
                return _isResource;
            }
            set
            {
                _isResource = value;
                if (_isResource)
                    _font = new Font(_font.Name, _font.Size, FontStyle.Italic, GraphicsUnit.Point);
                else
                    _font = new Font(_font.Name, _font.Size, FontStyle.Regular, GraphicsUnit.Point);
            }
        }
    }

    /// <summary>
    /// A strongly typed list of TaskUsageInfo kept in m_array. Only the first m_count slots hold
    /// items. m_version rises on each change so that open enumerators can detect modification.
    /// </summary>
    public class TaskUsageInfoCollection
        : System.Collections.ICollection,
            System.Collections.IEnumerable,
            System.Collections.IList,
            ValdeTra.Support.Collections.ICloneable
    {
        public interface ITaskUsageInfoCollectionEnumerator
        {
            TaskUsageInfo Current{ get;}
            bool MoveNext();
            void Reset();
        }

        /// <summary>
        /// The returned wrapper locks on list.SyncRoot around each forwarded call, and changes made
        /// through it reach the original list.
        /// </summary>
        public static TaskUsageInfoCollection Synchronized(TaskUsageInfoCollection list)
        {
            if (list == null)
                throw new System.ArgumentNullException("list");
            return new SyncTaskUsageInfoCollection(list);
        }

        /// <summary>
        /// The returned wrapper shares the original list's items and throws NotSupportedException
        /// on every mutating member.
        /// </summary>
        public static TaskUsageInfoCollection ReadOnly(TaskUsageInfoCollection list)
        {
            if (list == null)
                throw new System.ArgumentNullException("list");
            return new ReadOnlyTaskUsageInfoCollection(list);
        }

        private const int DEFAULT_CAPACITY = 16;
        /// <summary>
        /// Tag lets the wrapper subclasses choose a constructor that allocates no array.
        /// </summary>
        protected enum Tag{Default}
        private int m_count = 0;
        private int m_version = 0;
        private TaskUsageInfo[] m_array;

        /// <summary>
        /// Fails fast: it stores the list's version at creation, and MoveNext throws once that
        /// version changes.
        /// </summary>
        private class Enumerator : System.Collections.IEnumerator, ITaskUsageInfoCollectionEnumerator
        {
            private TaskUsageInfoCollection m_collection;
            private int   m_index;
            private int   m_version;

            internal Enumerator(TaskUsageInfoCollection tc)
            {

                m_collection = tc;
                m_index = -1;
                m_version = tc.m_version;
            }

            public TaskUsageInfo Current
            {
                // Current does not check the version. Reading it before the first MoveNext, or
                // after MoveNext has returned false, throws from the index check.
                get{return m_collection[m_index];}
            }

            // IEnumerator
            public bool MoveNext()
            {
                if (m_version != m_collection.m_version)
                    throw new System.InvalidOperationException
                    ("Collection was modified; enumeration operation may not execute.");
                // The index starts at -1, so the first MoveNext moves to item 0. On an empty list
                // it returns false straight away.
                ++m_index;
                return (m_index < m_collection.Count) ? true : false;
            }

            public void Reset()
            {
                m_index = -1;
            }


            object System.Collections.IEnumerator.Current
            {
                get{return(Current);}
            }
        }

        public TaskUsageInfoCollection()
        {
            m_array = new TaskUsageInfo[DEFAULT_CAPACITY];
        }

        /// <summary>
        /// A capacity of 0 is allowed. The first Add then grows the array to DEFAULT_CAPACITY
        /// through EnsureCapacity.
        /// </summary>
        public TaskUsageInfoCollection(int capacity)
        {
            m_array = new TaskUsageInfo[capacity];
        }

        /// <summary>
        /// The array is sized to the source's count, and AddRange then copies the items in. When c
        /// is empty the array still grows to DEFAULT_CAPACITY, because AddRange's check is 0 &gt;=
        /// 0.
        /// </summary>
        public TaskUsageInfoCollection(TaskUsageInfoCollection c)
        {
            m_array = new TaskUsageInfo[c.Count];
            AddRange(c);
        }

        public TaskUsageInfoCollection(TaskUsageInfo[] a)
        {
            m_array = new TaskUsageInfo[a.Length];
            AddRange(a);
        }

        /// <summary>
        /// Used only by the wrappers. m_array stays null, so any member a wrapper does not override
        /// would fail on it.
        /// </summary>
        protected TaskUsageInfoCollection(Tag t)
        {
            m_array = null;
        }

        // ICollection
        public virtual int Count
        {
            get{return m_count;}
        }

        public virtual void CopyTo(TaskUsageInfo[] array)
        {
            CopyTo(array, 0);
        }

        /// <summary>
        /// GetUpperBound(0) + 1 is the array length. For example, 5 items need start &lt;= length -
        /// 5 or this throws. Only the m_count live slots are copied.
        /// </summary>
        public virtual void CopyTo(TaskUsageInfo[] array, int start)
        {
            if (m_count > array.GetUpperBound(0) + 1 - start)
                throw new System.ArgumentException
                    ("Destination array was not long enough.");
            System.Array.Copy(this.m_array, 0, array, start, m_count);
        }

        public virtual bool IsSynchronized
        {
            get{return false;}
        }

        /// <summary>
        /// The base list returns itself, so Synchronized(list) locks on the list instance.
        /// </summary>
        public virtual object SyncRoot
        {
            // The locked wrapper locks on this list object, which stays the same for its lifetime.
            get{return this;}
        }

        // IList
        public virtual TaskUsageInfo this[int index]
        {
            get
            {
                ValidateIndex(index);
                return m_array[index];
            }
            set
            {
                ValidateIndex(index);
                ++m_version;
                m_array[index] = value;
            }
        }

        /// <summary>
        /// Grows the array only when it is exactly full, writes the item into slot m_count, and
        /// returns the index the item landed at.
        /// </summary>
        public virtual int Add(TaskUsageInfo item)
        {
            if (m_count == m_array.Length)
                EnsureCapacity(m_count + 1);
            m_array[m_count] = item;
            m_version++;
            return m_count++;
        }

        /// <summary>
        /// Replaces the array with a fresh one of DEFAULT_CAPACITY instead of clearing the old one,
        /// so any earlier capacity is dropped.
        /// </summary>
        public virtual void Clear()
        {
            ++m_version;
            m_array = new TaskUsageInfo[DEFAULT_CAPACITY];
            m_count = 0;
        }

        /// <summary>
        /// The clone's array is exactly Count long and takes over the version number. The items are
        /// the same object references, not copies of them.
        /// </summary>
        public virtual Object Clone()
        {
            int count = this.Count;
            TaskUsageInfoCollection NewColl = new TaskUsageInfoCollection(count);
            this.CopyTo(NewColl.m_array, 0);
            NewColl.m_count = count;
            NewColl.m_version = m_version;
            return NewColl;
        }

        /// <summary>
        /// Equals is called on each stored item, so these searches need every stored slot to be
        /// non-null.
        /// </summary>
        public virtual bool Contains(TaskUsageInfo item)
        {
            for (int i=0; i != m_count; ++i)
                if (m_array[i].Equals(item))
                    return true;
            return false;
        }

        public virtual int IndexOf(TaskUsageInfo item)
        {
            for (int i=0; i != m_count; ++i)
                if (m_array[i].Equals(item))
                    return i;
            return -1;
        }

        /// <summary>
        /// Index equal to Count appends to the end. Otherwise the tail is shifted right by one
        /// before the item is written.
        /// </summary>
        public virtual void Insert(int index, TaskUsageInfo item)
        {
            ValidateIndex(index, true); // allow setting at Count
            if (m_count == m_array.Length)
                EnsureCapacity(m_count + 1);
            if (index < m_count)
            {
                System.Array.Copy(m_array, index, m_array, index + 1, m_count - index);
            }
            m_array[index] = item;
            m_count++;
            m_version++;
        }

        /// <summary>
        /// Throws when the item is absent. RemoveAt raises the version again, so one removal adds 2
        /// to it.
        /// </summary>
        public virtual void Remove(TaskUsageInfo item)
        {
            int i = IndexOf(item);
            if (i < 0)
                throw new System.ArgumentException
                    ("Cannot remove the specified item because it was not found " +
                     "in the specified Collection.");
            ++m_version;
            RemoveAt(i);
        }

        /// <summary>
        /// Example: with 3 items, removing index 0 sets the count to 2, shifts slots 1–2 down to
        /// 0–1, and then clears slot 2.
        /// </summary>
        public virtual void RemoveAt(int index)
        {
            ValidateIndex(index); // throws

            m_count--;

            if (index < m_count)
            {
                Array.Copy(m_array, index + 1, m_array, index, m_count - index);
            }
            
            // We can't set the deleted entry equal to null, because it might be a value type.
            // Instead, we'll create an empty single-element array of the right type and copy it 
            // over the entry we want to erase.
            TaskUsageInfo[] temp = new TaskUsageInfo[1];
            Array.Copy(temp, 0, m_array, m_count, 1);
            m_version++;
        }

        // System.Collections.IList
        public virtual bool IsFixedSize
        {
            get{return false;}
        }

        public virtual bool IsReadOnly
        {
            get{return false;}
        }

        public virtual ITaskUsageInfoCollectionEnumerator GetEnumerator()
        {
            return new Enumerator(this);
        }

        // method for keeping track of the list capacity as it grows
        public virtual int Capacity
        {
            get{return m_array.Length;}

            // Values below Count are raised to Count. A resulting value of 0 resets the array to
            // DEFAULT_CAPACITY, so TrimToSize on an empty list leaves 16 slots.
            set
            {
                if (value < m_count)
                    value = m_count;

                if (value != m_array.Length)
                {
                    if (value > 0)
                    {
                        TaskUsageInfo[] temp = new TaskUsageInfo[value];
                        Array.Copy(this.m_array, temp, m_count);
                        m_array = temp;
                    }
                    else
                    {
                        m_array = new TaskUsageInfo[DEFAULT_CAPACITY];
                    }
                }
            }
        }

        /// <summary>
        /// Grows when the sum reaches the array length, even on an exact fit. For example, 22 items
        /// plus 10 in 32 slots grows the array to 64.
        /// </summary>
        public virtual int AddRange(TaskUsageInfoCollection x)
        {
            if (m_count + x.Count >= m_array.Length)
                EnsureCapacity(m_count + x.Count);
            x.CopyTo(m_array, m_count);
            m_count += x.Count;
            m_version++;
            return m_count;
        }

        /// <summary>
        /// Same growth rule as the collection overload. The items are copied straight from x, null
        /// slots included.
        /// </summary>
        public virtual int AddRange(TaskUsageInfo[] x)
        {
            if (m_count + x.Length >= m_array.Length)
                EnsureCapacity(m_count + x.Length);
            System.Array.Copy(x, 0, m_array, m_count, x.Length);
            m_count += x.Length;
            m_version++;
            return m_count;
        }

        public virtual void TrimToSize()
        {
            this.Capacity = m_count;
        }


        // ---------- ---------------------
        // Private Support Methods
        // ---------- ---------------------

        // throws ArgumentOutOfRange Exception if index out of range.
        private void ValidateIndex(int i)
        {
            ValidateIndex(i, false);
        }

        /// <summary>
        /// allowEqualEnd widens the valid range to 0..Count, which only Insert needs.
        /// </summary>
        private void ValidateIndex(int i, bool allowEqualEnd)
        {
            int max = (allowEqualEnd) ? (m_count) : (m_count-1);
            if (i < 0 || i > max)
                throw new System.ArgumentOutOfRangeException
                    ("Index was out of range.  Must be non-negative and less than the size of the collection.", i, "Specified argument was out of the range of valid values.");
        }
        /// <summary>
        /// Doubles the array length, or uses DEFAULT_CAPACITY when the length is 0, and takes min
        /// if that is larger. For example, length 16 with min 40 gives 40.
        /// </summary>
        private void EnsureCapacity(int min)
        {
            int newCapacity = (m_array.Length == 0? DEFAULT_CAPACITY : m_array.Length * 2);
            if (newCapacity < min)
                newCapacity = min;
            Capacity = newCapacity;
        }

        // ---------- ---------------------
        // Explicit interface implementation
        // ---------- ---------------------

        void System.Collections.ICollection.CopyTo(System.Array array, int start)
        {
            // Copies through a typed buffer first, so a destination array of an incompatible type
            // fails in Array.Copy.
            TaskUsageInfo[] items = new TaskUsageInfo[this.Count];
            this.CopyTo(items, 0);
            System.Array.Copy(items, 0, array, start, items.Length);
        }

        object System.Collections.IList.this[int i]
        {
            get{return(this[i]);}
            // The casts here and in the members below throw InvalidCastException for objects that
            // are not TaskUsageInfo.
            set{this[i] = (TaskUsageInfo)value;}
        }

        int System.Collections.IList.Add(Object x)
        {
            return(Add((TaskUsageInfo)x));
        }

        bool System.Collections.IList.Contains(Object x)
        {
            return(Contains((TaskUsageInfo)x));
        }
        int System.Collections.IList.IndexOf(Object x)
        {
            return(IndexOf((TaskUsageInfo)x));
        }

        void System.Collections.IList.Insert(int pos, Object x)
        {
            Insert(pos, (TaskUsageInfo)x);
        }

        void System.Collections.IList.Remove(Object x)
        {
            Remove((TaskUsageInfo)x);
        }

        void System.Collections.IList.RemoveAt(int pos)
        {
            RemoveAt(pos);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return (System.Collections.IEnumerator)(this.GetEnumerator());
        }

        // Nested Class for ReadOnly Collection
        private class ReadOnlyTaskUsageInfoCollection : TaskUsageInfoCollection
        {
            private TaskUsageInfoCollection m_collection;

            internal ReadOnlyTaskUsageInfoCollection(TaskUsageInfoCollection list)
            : base(Tag.Default)
            {
                m_collection = list;
            }

            public override void CopyTo(TaskUsageInfo[] array)
            {
                m_collection.CopyTo(array);
            }

            public override void CopyTo(TaskUsageInfo[] array, int start)
            {
                m_collection.CopyTo(array, start);
            }

            public override int Count
            {
                get{return m_collection.Count;}
            }

            public override bool IsSynchronized
            {
                get{return m_collection.IsSynchronized;}
            }

            public override object SyncRoot
            {
                get{return m_collection.SyncRoot;}
            }

            public override TaskUsageInfo this[int i]
            {
                get{ return m_collection[i]; }
                set{ throw new System.NotSupportedException("This is a Read Only Collection and can not be modified"); }
            }

            public override int Add(TaskUsageInfo x)
            {
                throw new System.NotSupportedException("This is a Read Only Collection and can not be modified");
            }

            public override void Clear()
            {
                throw new System.NotSupportedException("This is a Read Only Collection and can not be modified");
            }

            public override bool Contains(TaskUsageInfo x)
            {
                return m_collection.Contains(x);
            }

            public override int IndexOf(TaskUsageInfo x)
            {
                return m_collection.IndexOf(x);
            }

            public override void Insert(int pos, TaskUsageInfo x)
            {
                throw new System.NotSupportedException("This is a Read Only Collection and can not be modified");
            }

            public override void Remove(TaskUsageInfo x)
            {
                throw new System.NotSupportedException("This is a Read Only Collection and can not be modified");
            }

            public override void RemoveAt(int pos)
            {
                throw new System.NotSupportedException("This is a Read Only Collection and can not be modified");
            }

            public override bool IsFixedSize
            {
                get{return true;}
            }

            public override bool IsReadOnly
            {
                get{return true;}
            }

            /// <summary>
            /// Returns the wrapped list's own enumerator, so it fails if the original list is
            /// changed during the iteration.
            /// </summary>
            public override ITaskUsageInfoCollectionEnumerator GetEnumerator()
            {
                return m_collection.GetEnumerator();
            }

            public override int Capacity
            {
                get{return m_collection.Capacity;}
                set{throw new System.NotSupportedException("This is a Read Only Collection and can not be modified");}
            }

            public override int AddRange(TaskUsageInfoCollection x)
            {
                throw new System.NotSupportedException("This is a Read Only Collection and can not be modified");
            }

            public override int AddRange(TaskUsageInfo[] x)
            {
                throw new System.NotSupportedException("This is a Read Only Collection and can not be modified");
            }
        }

        // Nested Class for Synchronized Collection
        private class SyncTaskUsageInfoCollection : TaskUsageInfoCollection
        {
            private TaskUsageInfoCollection m_collection;
            private object m_root;

            internal SyncTaskUsageInfoCollection(TaskUsageInfoCollection list)
                : base(Tag.Default)
            {
                // Taking the wrapped list's SyncRoot means wrapping a wrapper still locks the
                // innermost list.
                m_root = list.SyncRoot;
                m_collection = list;
            }

            public override void CopyTo(TaskUsageInfo[] array)
            {
                lock(this.m_root)
                {
                    m_collection.CopyTo(array);
                }
            }

            public override void CopyTo(TaskUsageInfo[] array, int start)
            {
                lock(this.m_root)
                {
                    m_collection.CopyTo(array, start);
                }
            }

            public override int Count
            {
                get{lock(this.m_root){return (m_collection.Count);}}
            }

            public override bool IsSynchronized
            {
                get{return true;}
            }

            public override object SyncRoot
            {
                get{return this.m_root;}
            }

            public override TaskUsageInfo this[int i]
            {
                get{lock(this.m_root){return m_collection[i];}}
                set{lock(this.m_root){m_collection[i] = value;}}
            }

            public override int Add(TaskUsageInfo x)
            {
                lock (this.m_root)
                {
                    return m_collection.Add(x);
                }
            }

            public override void Clear()
            {
                lock (m_root)
                {
                    m_collection.Clear();
                }
            }

            public override bool Contains(TaskUsageInfo x)
            {
                lock (m_root)
                {
                    return m_collection.Contains(x);
                }
            }

            public override int IndexOf(TaskUsageInfo x)
            {
                lock (m_root)
                {
                    return m_collection.IndexOf(x);
                }
            }

            public override void Insert(int pos, TaskUsageInfo x)
            {
                lock (m_root)
                {
                    m_collection.Insert(pos, x);
                }
            }

            public override void Remove(TaskUsageInfo x)
            {
                lock (m_root)
                {
                    m_collection.Remove(x);
                }
            }

            public override void RemoveAt(int pos)
            {
                lock (m_root)
                {
                    m_collection.RemoveAt(pos);
                }
            }

            public override bool IsFixedSize
            {
                get {return m_collection.IsFixedSize;}
            }

            public override bool IsReadOnly
            {
                get {return m_collection.IsReadOnly;}
            }

            /// <summary>
            /// The lock covers only creating the enumerator. Later MoveNext calls run without it.
            /// </summary>
            public override ITaskUsageInfoCollectionEnumerator GetEnumerator()
            {
                lock (m_root)
                {
                    return m_collection.GetEnumerator();
                }
            }

            public override int Capacity
            {
                get {lock (m_root){return m_collection.Capacity;}}
                set {lock (m_root){m_collection.Capacity = value;}}
            }

            public override int AddRange(TaskUsageInfoCollection x)
            {
                lock (this.m_root)
                {
                    return m_collection.AddRange(x);
                }
            }

            public override int AddRange(TaskUsageInfo[] x)
            {
                lock (this.m_root)
                {
                    return m_collection.AddRange(x);
                }
            }


        }
    }
}
