// Stands in for the document object model of Nevron.Nov.Dom (NNode, NElement, NSchema, NProperty, NChild, NElementCollection, events, NTheme): a tree of nodes whose values are kept.
using System;
using System.Collections.Generic;

namespace Nevron.Nov.Dom
{
    public class NEvent
    {
        public NEvent(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class NEventArgs : EventArgs
    {
        public NEventArgs(NEvent ev, NNode target)
        {
            Event = ev;
            TargetNode = target;
        }

        public NEvent Event { get; private set; }

        public NNode TargetNode { get; private set; }
    }

    public class NValueChangeEventArgs : NEventArgs
    {
        public NValueChangeEventArgs(NEvent ev, NNode target, NProperty property, object oldValue, object newValue) : base(ev, target)
        {
            Property = property;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public NProperty Property { get; private set; }
        public object OldValue { get; private set; }
        public object NewValue { get; private set; }
    }

    public class NSchema
    {
        NSchema(Type type, NSchema baseSchema)
        {
            Type = type;
            BaseSchema = baseSchema;
        }

        public Type Type { get; private set; }
        public NSchema BaseSchema { get; private set; }
        public bool IsContainer { get; private set; }

        public static NSchema Create(Type type, NSchema baseSchema)
        {
            return new NSchema(type, baseSchema);
        }

        public void MakeContainer()
        {
            IsContainer = true;
        }

        public NChild AddChild(string name, Type type)
        {
            return new NChild(this, name, type);
        }

        public NProperty AddSlot(string name, Type type, object defaultValue)
        {
            return new NProperty(this, name, type, defaultValue);
        }

        public NProperty AddSlot(string name, NDomType type, object defaultValue)
        {
            return new NProperty(this, name, type.Type, defaultValue);
        }

        internal static NSchema For(Type type)
        {
            lock (s_Schemas)
            {
                NSchema schema;
                if (!s_Schemas.TryGetValue(type, out schema))
                {
                    schema = new NSchema(type, null);
                    s_Schemas[type] = schema;
                }
                return schema;
            }
        }

        static readonly Dictionary<Type, NSchema> s_Schemas = new Dictionary<Type, NSchema>();
    }

    public class NProperty
    {
        internal NProperty(NSchema schema, string name, Type type, object defaultValue)
        {
            Schema = schema;
            Name = name;
            Type = type;
            m_DefaultValue = defaultValue;
        }

        public NSchema Schema { get; private set; }
        public string Name { get; private set; }
        public Type Type { get; private set; }

        public void SetDefaultValue(NSchema schema, object value)
        {
            m_Defaults[schema] = value;
        }

        public object GetDefaultValue(NNode node)
        {
            for (Type type = node.GetType(); type != null; type = type.BaseType)
            {
                foreach (KeyValuePair<NSchema, object> entry in m_Defaults)
                {
                    if (entry.Key.Type == type)
                        return entry.Value;
                }
            }
            return m_DefaultValue;
        }

        readonly object m_DefaultValue;
        readonly Dictionary<NSchema, object> m_Defaults = new Dictionary<NSchema, object>();
    }

    public sealed class NDomType
    {
        NDomType(Type type)
        {
            Type = type;
        }

        public Type Type { get; private set; }

        public static readonly NDomType Boolean = new NDomType(typeof(bool));
        public static readonly NDomType NRectangle = new NDomType(typeof(Nevron.Nov.Graphics.NRectangle));
    }

    public class NChild
    {
        internal NChild(NSchema schema, string name, Type type)
        {
            Schema = schema;
            Name = name;
            Type = type;
        }

        public NSchema Schema { get; private set; }
        public string Name { get; private set; }
        public Type Type { get; private set; }
    }

    public class NNode
    {
        public NNode Parent { get; private set; }

        public event Function<NEventArgs> Changed;

        public virtual int GetChildrenCount()
        {
            return m_Children.Count;
        }

        public virtual NNode GetChildAt(int index)
        {
            return m_Children[index];
        }

        public object GetValue(NProperty property)
        {
            object value;
            return m_Values.TryGetValue(property, out value) ? value : property.GetDefaultValue(this);
        }

        public void SetValue(NProperty property, object value)
        {
            object oldValue = GetValue(property);
            m_Values[property] = value;
            OnChanged(new NValueChangeEventArgs(new NEvent(GetType().FullName + "." + property.Name + "ValueChanged"), this, property, oldValue, value));
        }

        public void ClearValue(NProperty property)
        {
            m_Values.Remove(property);
        }

        public string GetPath(string separator)
        {
            string text = ToString();
            return Parent == null || Parent.Parent == null ? text : Parent.GetPath(separator) + separator + text;
        }

        protected void OnChanged(NEventArgs args)
        {
            Changed?.Invoke(args);
            if (Parent != null && args.TargetNode == this)
                Parent.Changed?.Invoke(args);
        }

        internal void InsertChildNode(int index, NNode child)
        {
            if (child.Parent != null)
                child.Parent.RemoveChildNode(child);
            child.Parent = this;
            m_Children.Insert(index, child);
            OnChildAdded(child);
        }

        internal bool RemoveChildNode(NNode child)
        {
            if (!m_Children.Remove(child))
                return false;
            child.Parent = null;
            OnChildRemoved(child);
            return true;
        }

        internal virtual void OnChildAdded(NNode child)
        {
        }

        internal virtual void OnChildRemoved(NNode child)
        {
        }

        internal readonly List<NNode> m_Children = new List<NNode>();
        readonly Dictionary<NProperty, object> m_Values = new Dictionary<NProperty, object>();
    }

    public class NElement : NNode
    {
        public NNode GetChild(NChild child)
        {
            NNode node;
            return m_NamedChildren.TryGetValue(child, out node) ? node : null;
        }

        public void SetChild(NChild child, NNode node)
        {
            NNode old = GetChild(child);
            if (old != null)
                RemoveChildNode(old);
            m_NamedChildren[child] = node;
            if (node != null)
                InsertChildNode(m_Children.Count, node);
        }

        readonly Dictionary<NChild, NNode> m_NamedChildren = new Dictionary<NChild, NNode>();
    }

    public class NElementCollection<T> : NElement, IEnumerable<T> where T : NNode
    {
        public static readonly NSchema NElementCollectionSchema = NSchema.For(typeof(NElementCollection<T>));

        public int Count
        {
            get { return m_Children.Count; }
        }

        public T this[int index]
        {
            get { return (T)m_Children[index]; }
        }

        public void Add(T item)
        {
            InsertChildNode(m_Children.Count, item);
        }

        public void Insert(int index, T item)
        {
            InsertChildNode(index, item);
        }

        public bool Remove(T item)
        {
            return RemoveChildNode(item);
        }

        public void Clear()
        {
            while (m_Children.Count > 0)
                RemoveChildNode(m_Children[m_Children.Count - 1]);
        }

        public IEnumerator<T> GetEnumerator()
        {
            foreach (NNode node in m_Children.ToArray())
                yield return (T)node;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class NTheme
    {
        public NTheme(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
