/*
 * MPPBool wraps a bool together with the file whose Lang supplies its Yes and No words. Parsing
 * text tries, in turn, the file's yes word and no word, ignoring case, then "1" or "0", then
 * Boolean.TryParse. Output goes back through the same kBool keys and falls back to English when
 * there is no file or no Lang. Comparison, equality and hashing use only the bool value, and a
 * null MPPBool converts to false.
 */
using System;
using System.Globalization;
using ValdeTra.Support.Collections;

namespace ValdeTra.Mpp
{
    //MODELMPP MPPBool:
    //  shown as the localized Yes / No
    public class MPPBool : MPPField, IComparable
    {
        private bool m_bool;
        private MPPFile m_file;

        public MPPBool(MPPFile _file, bool _bool)
        {
            Init(_file, _bool);
        }

        public MPPBool(MPPFile _file, string _bool)
        {
            m_file = _file;
            // A null input is treated as empty text; unless a Lang word matches it, it ends in
            // TryParse, which fails.
            string text = _bool == null ? "" : _bool.Trim();
            // The yes word is tested before the no word, with case ignored under the current
            // culture, so "YES" matches a yes word of "Yes".
            if (m_file != null && m_file.Lang != null
                && String.Compare(text, m_file.Lang.ValueForKey("kBool_yes"), true, CultureInfo.CurrentCulture) == 0)
                m_bool = true;
            else if (m_file != null && m_file.Lang != null
                && String.Compare(text, m_file.Lang.ValueForKey("kBool_no"), true, CultureInfo.CurrentCulture) == 0)
                m_bool = false;
            else if (text == "1" || text == "0")
                m_bool = text == "1";
            else
                correct = Boolean.TryParse(text, out m_bool);
        }

        private void Init(MPPFile _file, bool _bool)
        {
            m_file = _file;
            m_bool = _bool;
        }

        public bool Bool
        {
            get { return m_bool; }
            set { m_bool = value; }
        }

        public MPPFile ParentFile
        {
            get { return m_file; }
            set { m_file = value; }
        }

        public override string ToString()
        {
            // Without a file or a Lang, the fixed English words are returned.
            if (m_file == null || m_file.Lang == null)
                return m_bool ? "Yes" : "No";
            return m_file.Lang.ValueForKey(m_bool ? "kBool_yes" : "kBool_no");
        }

        public string ToString(Lang lang)
        {
            // A given lang takes precedence over the file's; a null one falls back to the
            // file-based ToString.
            if (lang == null)
                return ToString();
            return lang.ValueForKey(m_bool ? "kBool_yes" : "kBool_no");
        }

        /// <summary>
        /// The values offered in the filter and field editors: Yes, No.
        /// </summary>
        public static ArrayList GetList(MPPFile _file)
        {
            ArrayList list = new ArrayList();
            // The list holds Yes first, then No, in the file's language.
            list.Add(new MPPBool(_file, true).ToString());
            list.Add(new MPPBool(_file, false).ToString());
            return list;
        }

        public int CompareTo(object obj)
        {
            // false sorts before true, matching Boolean.CompareTo.
            if (obj is MPPBool)
                return m_bool.CompareTo(((MPPBool)obj).m_bool);
            if (obj is bool)
                return m_bool.CompareTo((bool)obj);
            // Any other object is compared by its text under the current culture; null sorts
            // first, since this value then counts as greater.
            return obj == null ? 1 : String.Compare(ToString(), obj.ToString(), StringComparison.CurrentCulture);
        }

        public override bool Equals(object obj)
        {
            // Only an MPPBool or a bool can be equal; a string such as "Yes" never is.
            if (obj is MPPBool)
                return m_bool == ((MPPBool)obj).m_bool;
            if (obj is bool)
                return m_bool == (bool)obj;
            return false;
        }

        public override int GetHashCode()
        {
            return m_bool.GetHashCode();
        }

        public static implicit operator bool(MPPBool _mppbool)
        {
            // The null check lets a missing value be used in a condition as false.
            return _mppbool != null && _mppbool.m_bool;
        }
    }
}
