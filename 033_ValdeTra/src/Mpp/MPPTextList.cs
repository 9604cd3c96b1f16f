/*
 * Models a list-valued text field of a task or resource as entries of text plus optional extra
 * data, written as "Name1[50%],Name2". A list is built by parsing that string or from resource
 * assignments, and is read back by text lookup, by enumerating the texts, or through ToString,
 * which rebuilds the same format. Static helpers gather a field's distinct values across rows for
 * filter and AutoFilter lists, splitting text lists into their entries. Comparison, equality and
 * hashing all go through ToString.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// One entry of a text list: the text (a resource name) and its extra data (the units or the
    /// cost shown after it between brackets).
    /// </summary>
    public class MPPTextItem
    {
        public string Text;
        public string ExtData;

        public MPPTextItem(string _text, string _extData)
        {
            Text = _text ?? "";
            ExtData = _extData ?? "";
        }

        public override string ToString()
        {
            // Empty extra data drops the brackets, so parsing the output gives back the entries,
            // e.g. "Ann[50%]" becomes "Ann" and "50%" again.
            return ExtData == "" ? Text : Text + "[" + ExtData + "]";
        }
    }

    //MODELMPP MPPTextList:
    //  Resource Names, Resource Initials, Resource Group ... of a task: "Name1[50%],Name2"
    public class MPPTextList : MPPField, IEnumerable<string>, IComparable
    {
        public const char Separator = ',';

        private readonly List<MPPTextItem> m_items = new List<MPPTextItem>();

        public MPPTextList()
        {
        }

        public MPPTextList(string _list)
        {
            Parse(_list);
        }

        public MPPTextList(MPPFile _file, string _list)
        {
            Parse(_list);
        }

        /// <summary>
        /// The resource names of the assignments, each with its units (work resource not at 100%),
        /// its quantity and material label (material resource) or its cost (cost resource).
        /// </summary>
        public MPPTextList(MPPFile _file, IEnumerable _assignments)
        {
            if (_assignments == null)
                return;
            foreach (ResourceAssignment assignment in _assignments)
            {
                // Null assignments and assignments without a resource add no entry.
                if (assignment == null || assignment.Resource == null)
                    continue;
                string ext = "";
                if (assignment.Resource.IsWork())
                    ext = assignment.Units.Percent == 100m ? "" : assignment.Units.ToString();
                else if (assignment.Resource.IsMaterial())
                    ext = (assignment.Units.Percent / 100m).ToString()
                        + (assignment.Resource.MaterialLabel != String.Empty ? " " + assignment.Resource.MaterialLabel : "");
                else if (assignment.Resource.IsCost() && assignment.Cost.Cost != 0m)
                    ext = assignment.Cost.ToString();
                Add(assignment.Resource.Name, ext);
            }
        }

        private void Parse(string _list)
        {
            // Null or empty input leaves the list empty.
            if (String.IsNullOrEmpty(_list))
                return;
            int depth = 0, start = 0;
            // Runs one position past the end and treats it as a separator, so the last entry is
            // flushed inside the loop.
            for (int i = 0; i <= _list.Length; i++)
            {
                char c = i < _list.Length ? _list[i] : Separator;
                // Bracket depth keeps commas inside extra data, as in "Ann[1,5 t]", from splitting
                // the entry; a ']' at depth 0 is ignored.
                if (c == '[')
                    depth++;
                else if (c == ']' && depth > 0)
                    depth--;
                else if (c == Separator && depth == 0)
                {
                    string entry = _list.Substring(start, i - start).Trim();
                    start = i + 1;
                    // Empty pieces, such as those from ",," or a trailing comma, are dropped.
                    if (entry.Length == 0)
                        continue;
                    int open = entry.IndexOf('[');
                    // Extra data counts only when '[' follows at least one character and ']' ends
                    // the entry: "Ann [50%]" gives "Ann" and "50%", while "[50%]" and "Ann[50%] x"
                    // stay whole as the text.
                    if (open > 0 && entry.EndsWith("]"))
                        Add(entry.Substring(0, open).Trim(), entry.Substring(open + 1, entry.Length - open - 2));
                    else
                        Add(entry, "");
                }
            }
        }

        public int Count
        {
            get { return m_items.Count; }
        }

        public void Add(string _text, string _extData)
        {
            m_items.Add(new MPPTextItem(_text, _extData));
        }

        public bool ContainsExactly(string _text)
        {
            // Ignores case in the current culture, whereas GetExtData and SetExtData compare texts
            // exactly.
            return m_items.Any(i => String.Equals(i.Text, _text, StringComparison.CurrentCultureIgnoreCase));
        }

        public string GetExtData(string _text)
        {
            MPPTextItem item = m_items.FirstOrDefault(i => i.Text == _text);
            // No match gives an empty string, the same result as an entry without extra data.
            return item == null ? string.Empty : item.ExtData;
        }

        public void SetExtData(string _text, string _extData)
        {
            // Updates every entry with that text, not only the first.
            foreach (MPPTextItem item in m_items.Where(i => i.Text == _text))
                item.ExtData = _extData ?? "";
        }

        /// <summary>
        /// The entries, as texts only or with their extra data.
        /// </summary>
        public ValdeTra.Support.Collections.ArrayList GetList(bool _withExtData = false)
        {
            ValdeTra.Support.Collections.ArrayList list = new ValdeTra.Support.Collections.ArrayList();
            foreach (MPPTextItem item in m_items)
                list.Add(_withExtData ? item.ToString() : item.Text);
            return list;
        }

        public Dictionary<string, MPPTextItem> getItems(MPPFile _file)
        {
            Dictionary<string, MPPTextItem> items = new Dictionary<string, MPPTextItem>();
            // Keys are compared exactly; for repeated texts the first entry is kept and later ones
            // are left out.
            foreach (MPPTextItem item in m_items)
                if (!items.ContainsKey(item.Text))
                    items.Add(item.Text, item);
            return items;
        }

        /// <summary>
        /// The distinct entries of the field in all the tasks (or resources) of the file, sorted,
        /// offered as filter values.
        /// </summary>
        public static ValdeTra.Support.Collections.ArrayList GetList(int _fieldID, ClassType _type, MPPFile _file)
        {
            // Removes duplicates and sorts ignoring case in the current culture, so "ann" and
            // "Ann" give one value, the one met first.
            SortedSet<string> texts = new SortedSet<string>(StringComparer.CurrentCultureIgnoreCase);
            IEnumerable rows = _type == ClassType.RESOURCE ? (IEnumerable)_file.AllResources : _file.AllTasks;
            foreach (object row in rows)
            {
                object value = row is Task ? MPPFields.GetTaskPropertyValue(_fieldID, (Task)row)
                    : row is Resource ? MPPFields.GetResourcePropertyValue(_fieldID, (Resource)row) : null;
                // A text list adds the text of each entry without its extra data; any other value
                // adds its text unless that text is empty.
                if (value is MPPTextList)
                    texts.UnionWith(((MPPTextList)value).m_items.Select(i => i.Text));
                else if (value != null && value.ToString() != "")
                    texts.Add(value.ToString());
            }
            return new ValdeTra.Support.Collections.ArrayList(texts.ToList());
        }

        /// <summary>
        /// The distinct values of the field in the rows for the AutoFilter list; a text list gives
        /// one value per entry.
        /// </summary>
        public static AFList GetAFSortedList(int _fieldType, ClassType _classType, ValdeTra.Support.Collections.ArrayList _items, MPPFile _file, bool _groupActive)
        {
            AFList list = new AFList();
            // A null row list gives an empty AFList; rows that are neither tasks nor resources are
            // skipped.
            if (_items == null)
                return list;
            foreach (object row in _items)
            {
                object value;
                if (row is Task)
                    value = MPPFields.GetTaskPropertyValue(_fieldType, (Task)row);
                else if (row is Resource)
                    value = MPPFields.GetResourcePropertyValue(_fieldType, (Resource)row);
                else
                    continue;

                // An empty text list goes to the else branch and is added once with an empty text.
                if (value is MPPTextList && ((MPPTextList)value).Count > 0)
                {
                    foreach (MPPTextItem item in ((MPPTextList)value).m_items)
                        list.Add(item.Text, _fieldType, _classType, item.Text);
                }
                else
                {
                    list.Add(value == null ? "" : value.ToString(), _fieldType, _classType, value);
                }
            }
            return list;
        }

        public IEnumerator<string> GetEnumerator()
        {
            return m_items.Select(i => i.Text).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int CompareTo(object obj)
        {
            return obj == null ? 1 : String.Compare(ToString(), obj.ToString(), StringComparison.CurrentCulture);
        }

        public override bool Equals(object obj)
        {
            // Equal only when the rebuilt texts match exactly, so entry order and case matter:
            // "A,B" differs from "B,A".
            return obj is MPPTextList && ToString() == obj.ToString();
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        public static explicit operator string(MPPTextList _list)
        {
            // A null list converts to null.
            return _list?.ToString();
        }

        public override string ToString()
        {
            return String.Join(Separator.ToString(), m_items.Select(i => i.ToString()));
        }
    }
}
