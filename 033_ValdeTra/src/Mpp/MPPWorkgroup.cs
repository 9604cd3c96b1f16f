/*
 * Defines the four workgroup values and a field type holding one of them for an MPPFile, in the
 * same pattern as the work contour field. Three constructors hand the enum, int or string form to
 * the MPPEnumField base, and Labels returns a shared static table pairing each member with a
 * key-style name and a display text.
 */
using System.Collections.Generic;

namespace ValdeTra.Mpp
{
    public enum MPPWorkgroupEnum { DEFAULT = 0, NONE = 1, EMAIL = 2, WEB = 3 }

    public class MPPWorkgroup : MPPEnumField<MPPWorkgroupEnum>
    {
        private static readonly IDictionary<MPPWorkgroupEnum, string[]> s_labels = new Dictionary<MPPWorkgroupEnum, string[]>
        {
            { MPPWorkgroupEnum.DEFAULT, new[] { "kWorkgroup_Default", "Default" } },
            { MPPWorkgroupEnum.NONE, new[] { "kWorkgroup_None", "None" } },
            { MPPWorkgroupEnum.EMAIL, new[] { "kWorkgroup_Email", "Email" } },
            { MPPWorkgroupEnum.WEB, new[] { "kWorkgroup_Web", "Web" } },
        };

        public MPPWorkgroup(MPPFile _file, MPPWorkgroupEnum _workgroup) : base(_file, _workgroup) { }
        public MPPWorkgroup(MPPFile _file, int _workgroup) : base(_file, _workgroup) { }
        public MPPWorkgroup(MPPFile _file, string _workgroup) : base(_file, _workgroup) { }

        protected override IDictionary<MPPWorkgroupEnum, string[]> Labels { get { return s_labels; } }

        public MPPWorkgroupEnum Workgroup
        {
            get { return m_value; }
            set { m_value = value; }
        }
    }
}
