/*
 * Stores an earned value method, % Complete or Physical % Complete, as an MPPEnumField bound to an
 * MPPFile. The label table gives each of the two values a resource key and an English text,
 * returned through Labels, and EarnedValueMethod reads or writes m_value directly.
 */
using System.Collections.Generic;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Explicit numbers; the int constructor passes such a number on to the base.
    /// </summary>
    public enum MPPEarnedValueMethodEnum { PERCENT_COMPLETE = 0, PHYSICAL_PERCENT_COMPLETE = 1 }

    public class MPPEarnedValueMethod : MPPEnumField<MPPEarnedValueMethodEnum>
    {
        private static readonly IDictionary<MPPEarnedValueMethodEnum, string[]> s_labels = new Dictionary<MPPEarnedValueMethodEnum, string[]>
        {
            { MPPEarnedValueMethodEnum.PERCENT_COMPLETE, new[] { "kEarnedValueMethod_PercentComplete", "% Complete" } },
            { MPPEarnedValueMethodEnum.PHYSICAL_PERCENT_COMPLETE, new[] { "kEarnedValueMethod_PhysicalPercentComplete", "Physical % Complete" } },
        };

        public MPPEarnedValueMethod(MPPFile _file, MPPEarnedValueMethodEnum _method) : base(_file, _method) { }
        public MPPEarnedValueMethod(MPPFile _file, int _method) : base(_file, _method) { }
        public MPPEarnedValueMethod(MPPFile _file, string _method) : base(_file, _method) { }

        protected override IDictionary<MPPEarnedValueMethodEnum, string[]> Labels { get { return s_labels; } }

        public MPPEarnedValueMethodEnum EarnedValueMethod
        {
            get { return m_value; }
            set { m_value = value; }
        }
    }
}
