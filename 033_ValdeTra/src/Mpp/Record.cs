using System;
using System.Globalization;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// One record of an MPX file split into its fields. A field that is missing or empty reads
    /// as null, 0 or DateTime.MinValue.
    /// </summary>
    internal sealed class Record
    {
        /// <summary>
        /// A record with no fields, used to build an object with its default values.
        /// </summary>
        internal static readonly Record EMPTY_RECORD = new Record(new string[0]);

        private readonly string[] m_fields;

        private Record(string[] fields)
        {
            m_fields = fields;
        }

        internal string getString(int field)
        {
            if (field < m_fields.Length && !string.IsNullOrEmpty(m_fields[field]))
            {
                return m_fields[field];
            }
            return null;
        }

        internal int getInteger(int field)
        {
            string value = getString(field);
            return value == null ? 0 : int.Parse(value, NumberStyles.Integer, CultureInfo.CurrentCulture);
        }

        internal DateTime getDate(int field)
        {
            string value = getString(field);
            return value == null ? DateTime.MinValue : DateTime.Parse(value, CultureInfo.CurrentCulture);
        }
    }
}
