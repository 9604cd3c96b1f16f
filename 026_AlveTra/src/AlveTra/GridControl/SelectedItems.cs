/*
 * Holds a duplicate-free set of selected objects and also remembers the first object added since
 * construction or the last Clear. First can then return that object even though HashSet
 * enumeration order is unspecified.
 */
using System.Collections;
using System.Collections.Generic;
using ArrayList = ValdeTra.Support.Collections.ArrayList;

namespace AlveTra.GridControl {
    public class SelectedItems : IEnumerable<object> {
        private readonly HashSet<object> _items = new HashSet<object>();
        private object _firstCell = null;

        public void Add(object item) {
            var added = _items.Add(item);

            // Only a newly added item can become the first cell, so adding an existing item again
            // leaves First unchanged.
            if (added) {
                if (_firstCell == null) {
                    _firstCell = item;
                }
            }
        }

        public bool Contains(object item) {
            return _items.Contains(item);
        }

        public void Clear() {
            _firstCell = null;
            _items.Clear();
        }

        public int Count => _items.Count;

        public IEnumerator<object> GetEnumerator() {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        /// <summary>
        /// Returns null when nothing has been added since construction or the last Clear.
        /// </summary>
        public object First() {
            return _firstCell;
        }

        /// <summary>
        /// The copy follows the set's enumeration order, not insertion order.
        /// </summary>
        public ArrayList ToArrayList() {
            return new ArrayList((IEnumerable<object>)this);
        }
    }
}
