/*
 * Takes a reflection snapshot of one object and later writes it back onto that same instance. The
 * constructor reads every instance field that GetFields lists, including those of base classes. It
 * also copies the contents of lists and dictionaries and, at the top level only, of MPPField,
 * MPPRelationList and MPPRelation values. Restore sets the fields back in the same order and
 * refills those containers in place. The undo steps take a fresh snapshot before calling Restore,
 * so the two snapshots can be swapped back and forth.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ValdeTra.Mpp;

namespace ValdeTra.src.support.UndoSystem
{
    /// <summary>
    /// The values of every instance field of one object, taken at a moment. The contents of the
    /// lists and maps it holds are kept too, and so are field values (MPPField) and relation
    /// lists, which the engine changes in place. Restore writes all of it back into the same
    /// objects, so whatever else holds them sees the earlier state.
    /// </summary>
    internal sealed class ObjectState
    {
        /// <summary>
        /// Built once per type and shared by every snapshot; the constructor and Restore both index
        /// into it, so index i must name the same field in both.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, FieldInfo[]> s_fields = new ConcurrentDictionary<Type, FieldInfo[]>();

        private readonly object m_target;
        private readonly object[] m_values;
        private readonly Dictionary<int, object> m_contents = new Dictionary<int, object>();

        public ObjectState(object target, bool nested = true)
        {
            m_target = target;
            FieldInfo[] fields = GetFields(target.GetType());
            m_values = new object[fields.Length];
            for (int i = 0; i < fields.Length; i++)
            {
                object value = fields[i].GetValue(target);
                m_values[i] = value;
                // Arrays keep only their reference. The nested snapshot is made with nested false,
                // so its own engine objects are not snapshotted in turn and the depth stays one
                // level.
                if (value is IDictionary dictionary)
                    m_contents[i] = dictionary.Keys.Cast<object>().Select(key => new DictionaryEntry(key, dictionary[key])).ToArray();
                else if (value is IList list && !(value is Array))
                    m_contents[i] = list.Cast<object>().ToArray();
                else if (nested && (value is MPPField || value is MPPRelationList || value is MPPRelation))
                    m_contents[i] = new ObjectState(value, false);
            }
        }

        public object Target => m_target;

        public void Restore()
        {
            FieldInfo[] fields = GetFields(m_target.GetType());
            for (int i = 0; i < fields.Length; i++)
            {
                // Readonly fields keep their current reference, so a readonly list or dictionary
                // gets its earlier items back only through the refill below.
                if (!fields[i].IsInitOnly)
                    fields[i].SetValue(m_target, m_values[i]);

                object contents;
                if (!m_contents.TryGetValue(i, out contents))
                    continue;

                if (contents is ObjectState state)
                {
                    state.Restore();
                }
                else if (m_values[i] is IDictionary dictionary)
                {
                    // Refilling the same instance rather than replacing it keeps every other
                    // holder in step; afterwards the dictionary holds exactly the captured keys.
                    dictionary.Clear();
                    foreach (DictionaryEntry entry in (DictionaryEntry[])contents)
                        dictionary[entry.Key] = entry.Value;
                }
                else if (m_values[i] is IList list && !list.IsReadOnly && !list.IsFixedSize)
                {
                    // Read-only or fixed-size lists are skipped here and keep only their restored
                    // reference.
                    list.Clear();
                    foreach (object item in (object[])contents)
                        list.Add(item);
                }
            }
        }

        private static FieldInfo[] GetFields(Type type)
        {
            return s_fields.GetOrAdd(type, t =>
            {
                List<FieldInfo> result = new List<FieldInfo>();
                // Walks up to, but not including, object; DeclaredOnly lists each level's fields
                // once, and delegate fields such as event backing fields are left out, so
                // subscribers are neither captured nor restored.
                for (Type current = t; current != null && current != typeof(object); current = current.BaseType)
                    result.AddRange(current.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !typeof(Delegate).IsAssignableFrom(f.FieldType)));
                return result.ToArray();
            });
        }
    }
}
