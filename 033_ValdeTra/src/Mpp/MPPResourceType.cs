/*
 * Resource type field: the enum of material, work and cost values, and a MPPEnumField subclass
 * that gives each value a text key and a display text, takes the value as an enum, int or string,
 * and exposes it as ResourceType.
 */
using System.Collections.Generic;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Numbers are fixed, with COST at -1, so they are not positions in the enum.
    /// </summary>
    public enum MPPResourceTypeEnum { MATERIAL = 1, WORK = 2, COST = -1 }

    public class MPPResourceType : MPPEnumField<MPPResourceTypeEnum>
    {
        private static readonly IDictionary<MPPResourceTypeEnum, string[]> s_labels = new Dictionary<MPPResourceTypeEnum, string[]>
        {
            { MPPResourceTypeEnum.MATERIAL, new[] { "kResourceType_Material", "Material" } },
            { MPPResourceTypeEnum.WORK, new[] { "kResourceType_Work", "Work" } },
            { MPPResourceTypeEnum.COST, new[] { "kResourceType_Cost", "Cost" } },
        };

        public MPPResourceType(MPPFile _file, MPPResourceTypeEnum _type) : base(_file, _type) { }
        public MPPResourceType(MPPFile _file, int _type) : base(_file, _type) { }
        public MPPResourceType(MPPFile _file, string _type) : base(_file, _type) { }

        protected override IDictionary<MPPResourceTypeEnum, string[]> Labels { get { return s_labels; } }

        public MPPResourceTypeEnum ResourceType
        {
            get { return m_value; }
            set { m_value = value; }
        }
    }
}
