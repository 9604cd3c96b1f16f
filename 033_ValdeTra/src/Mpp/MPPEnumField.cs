/*
 * Holds one enumeration member together with the file it belongs to, and converts between that
 * member and text through the Labels table each subclass supplies. To produce text, it looks up
 * the member's language key in the file's dictionary, or in a given language's, and falls back to
 * the English label. To read text back, it tries either label first, then a number, then the
 * member's identifier. Ordering and equality work on the stored member, not on its text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Base of the field values that hold one member of an enumeration (task type, constraint
    /// type, resource type ...). Shown with the localized label of the member, read back from it.
    /// </summary>
    public abstract class MPPEnumField<T> : MPPField, IComparable where T : struct, Enum
    {
        protected T m_value;
        protected MPPFile m_file;

        protected MPPEnumField(MPPFile _file, T _value)
        {
            m_file = _file;
            m_value = _value;
        }

        protected MPPEnumField(MPPFile _file, int _value)
            : this(_file, (T)Enum.ToObject(typeof(T), _value))
        {
        }

        protected MPPEnumField(MPPFile _file, string _value)
        {
            m_file = _file;
            // m_file is assigned before Parse runs, because Parse matches against labels localized
            // through m_file. The field correct records whether Parse found a member.
            correct = Parse(_value, out m_value);
        }

        public MPPFile ParentFile
        {
            get { return m_file; }
            set { m_file = value; }
        }

        public int Value
        {
            get { return Convert.ToInt32(m_value); }
        }

        /// <summary>
        /// Language key and English label of each member.
        /// </summary>
        protected abstract IDictionary<T, string[]> Labels { get; }

        internal static string GetText(MPPFile _file, string _key, string _default)
        {
            string text = null;
            // A null file, language or dictionary, a missing key or a null dictionary entry all
            // fall back to _default.
            if (_file != null && _file.Lang != null && _file.Lang.HPVDictionary != null
                && _file.Lang.HPVDictionary.TryGetValue(_key, out text) && text != null)
                return text;
            return _default;
        }

        protected string GetText(T _value)
        {
            string[] label;
            if (Labels.TryGetValue(_value, out label))
                return GetText(m_file, label[0], label[1]);
            // A member with no entry in Labels shows as empty text.
            return "";
        }

        private bool Parse(string _text, out T _value)
        {
            string text = _text == null ? "" : _text.Trim();
            // The first key, in Labels order, whose localized label (current culture) or English
            // label (invariant culture) equals the trimmed text ignoring case wins. For example, "
            // Fixed Units " matches an English label "fixed units".
            foreach (T v in Labels.Keys)
            {
                if (String.Compare(text, GetText(v), true, CultureInfo.CurrentCulture) == 0
                    || String.Compare(text, Labels[v][1], true, CultureInfo.InvariantCulture) == 0)
                {
                    _value = v;
                    return true;
                }
            }
            int i;
            // Next comes a number that is a defined member, such as "2" when a member has value 2.
            // Last comes a member identifier, ignoring case. IsDefined rejects numbers and
            // comma-joined flag names that are not a single member.
            if (Int32.TryParse(text, out i) && Enum.IsDefined(typeof(T), i))
            {
                _value = (T)Enum.ToObject(typeof(T), i);
                return true;
            }
            return Enum.TryParse(text, true, out _value) && Enum.IsDefined(typeof(T), _value);
        }

        /// <summary>
        /// The labels of all members, in the order of the enumeration.
        /// </summary>
        protected static ValdeTra.Support.Collections.ArrayList GetList(MPPEnumField<T> _field)
        {
            ValdeTra.Support.Collections.ArrayList list = new ValdeTra.Support.Collections.ArrayList();
            // Members missing from Labels add an empty string, so each list index matches the
            // member's position in Enum.GetValues.
            foreach (T v in Enum.GetValues(typeof(T)))
                list.Add(_field.GetText(v));
            return list;
        }

        public override string ToString()
        {
            return GetText(m_value);
        }

        /// <summary>
        /// The member's label in the given language; a null language gives the file's.
        /// </summary>
        public string ToString(Lang lang)
        {
            string[] label;
            if (lang == null || !Labels.TryGetValue(m_value, out label))
                return ToString();
            string text;
            return lang.HPVDictionary != null && lang.HPVDictionary.TryGetValue(label[0], out text) && text != null ? text : label[1];
        }

        public int CompareTo(object obj)
        {
            MPPEnumField<T> other = obj as MPPEnumField<T>;
            if (other != null)
                return Value.CompareTo(other.Value);
            // Any other non-null object is ranked by text. A null argument ranks this instance
            // higher.
            return obj == null ? 1 : String.Compare(ToString(), obj.ToString(), StringComparison.CurrentCulture);
        }

        public override bool Equals(object obj)
        {
            MPPEnumField<T> other = obj as MPPEnumField<T>;
            // The runtime types must match, so two subclasses that share T and hold the same
            // member are not equal, though CompareTo still ranks them by Value.
            return other != null && other.GetType() == GetType() && m_value.Equals(other.m_value);
        }

        public override int GetHashCode()
        {
            return m_value.GetHashCode();
        }
    }
}
