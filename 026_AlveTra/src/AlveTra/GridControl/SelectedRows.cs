/*
 * Keeps selected rows in insertion order in an ArrayList and mirrors them in a HashSet for fast
 * Contains checks. Add, Remove and Clear update both collections, while enumeration, indexing and
 * Count read only the list.
 */
using System.Collections;
using System.Collections.Generic;
using ArrayList = ValdeTra.Support.Collections.ArrayList;

namespace AlveTra.GridControl {
    public class SelectedRows : IEnumerable<object> {
        private readonly ArrayList _arrayList = new ArrayList();
        private readonly HashSet<object> _hashSet = new HashSet<object>();

        public IEnumerator<object> GetEnumerator() {
            // The list is viewed as a List<object> for enumeration, removal, indexing and
            // counting.
            return ((List<object>)_arrayList).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        public bool Contains(object item) {
            return _hashSet.Contains(item);
        }

        /// <summary>
        /// A duplicate is appended to the list again, but the set keeps one entry. Removing one
        /// copy then makes Contains return false while another copy stays in the list.
        /// </summary>
        public int Add(object item) {
            _hashSet.Add(item);
            return _arrayList.Add(item);
        }

        public bool Remove(object item) {
            _hashSet.Remove(item);
            return ((List<object>)_arrayList).Remove(item);
        }

        public void Clear() {
            _hashSet.Clear();
            ((List<object>)_arrayList).Clear();
        }

        public object this[int index] => ((List<object>)_arrayList)[index];

        public int Count => ((List<object>)_arrayList).Count;

        public ArrayList Clone() {
            return (ArrayList)_arrayList.Clone();
        }

        /// <summary>
        /// Returns the internal list itself, so items added or removed through the result leave the
        /// set unchanged.
        /// </summary>
        public static implicit operator ArrayList(SelectedRows rows) {
            return rows._arrayList;
        }
    }
}
