using System;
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

        public Hashtable(IDictionary<object, object> d) : base(d)
        {
        }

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

        public virtual object Clone()
        {
            return new Hashtable(this);
        }
    }
}
