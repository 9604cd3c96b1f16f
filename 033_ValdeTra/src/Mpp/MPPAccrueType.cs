/*
 * Two enum-backed fields record when a cost accrues: MPPAccrueType for a task's fixed cost, built
 * with no file, and MPPAccrueAt for a resource, bound to an MPPFile. Each constructor passes the
 * file and the value, given as an enum, an int or a string, to MPPEnumField. Each class supplies
 * its own label table through the Labels override. The Type and AccrueAt properties read and write
 * the base's m_value directly, with no range check.
 */
using System.Collections.Generic;

namespace ValdeTra.Mpp
{
    public enum MPPAccrueAtEnum { START = 1, END = 2, PRORATED = 3 }

    /// <summary>
    /// How the fixed cost of a task accrues. Held without a file, so always shown with the
    /// English labels.
    /// </summary>
    public class MPPAccrueType : MPPEnumField<AccrueTypeEnum>
    {
        /// <summary>
        /// Each value maps to two strings: a k-prefixed key of the same form MPPBool passes to
        /// Lang.ValueForKey, then an English word. Being internal, the table can also be read by
        /// other code in the assembly.
        /// </summary>
        internal static readonly IDictionary<AccrueTypeEnum, string[]> s_labels = new Dictionary<AccrueTypeEnum, string[]>
        {
            { AccrueTypeEnum.START, new[] { "kAccrue_Start", "Start" } },
            { AccrueTypeEnum.END, new[] { "kAccrue_Finish", "End" } },
            { AccrueTypeEnum.PRORATED, new[] { "kAccrue_Prorated", "Prorated" } },
        };

        /// <summary>
        /// A null file is always passed, so no instance ever carries a file.
        /// </summary>
        public MPPAccrueType(AccrueTypeEnum _type) : base(null, _type) { }
        public MPPAccrueType(int _type) : base(null, _type) { }
        public MPPAccrueType(string _type) : base(null, _type) { }

        protected override IDictionary<AccrueTypeEnum, string[]> Labels { get { return s_labels; } }

        public AccrueTypeEnum Type
        {
            // This returns the base's stored value exactly as it was set.
            get { return m_value; }
            set { m_value = value; }
        }
    }

    /// <summary>
    /// How the costs of a resource accrue.
    /// </summary>
    public class MPPAccrueAt : MPPEnumField<MPPAccrueAtEnum>
    {
        /// <summary>
        /// These entries hold the same strings as MPPAccrueType's table, keyed by MPPAccrueAtEnum,
        /// whose values start at 1.
        /// </summary>
        private static readonly IDictionary<MPPAccrueAtEnum, string[]> s_labels = new Dictionary<MPPAccrueAtEnum, string[]>
        {
            { MPPAccrueAtEnum.START, new[] { "kAccrue_Start", "Start" } },
            { MPPAccrueAtEnum.END, new[] { "kAccrue_Finish", "End" } },
            { MPPAccrueAtEnum.PRORATED, new[] { "kAccrue_Prorated", "Prorated" } },
        };

        public MPPAccrueAt(MPPFile _file, MPPAccrueAtEnum _type) : base(_file, _type) { }
        public MPPAccrueAt(MPPFile _file, int _type) : base(_file, _type) { }
        public MPPAccrueAt(MPPFile _file, string _type) : base(_file, _type) { }

        protected override IDictionary<MPPAccrueAtEnum, string[]> Labels { get { return s_labels; } }

        public MPPAccrueAtEnum AccrueAt
        {
            get { return m_value; }
            set { m_value = value; }
        }
    }
}
