/*
 * Holds a cost rate table choice, A to E or NONE, as an MPPEnumField, with a label table giving
 * each lettered table a resource key and an English text. It can be built from the enum or an int
 * together with a file, or from a string alone, in which case no MPPFile is attached.
 */
using System.Collections.Generic;

namespace ValdeTra.Mpp
{
    public enum MPPCostRateTableEnum { A = 0, B = 1, C = 2, D = 3, E = 4, NONE = 5 }

    public class MPPCostRateTable : MPPEnumField<MPPCostRateTableEnum>
    {
        /// <summary>
        /// Only A to E have entries; NONE = 5 has none in this table.
        /// </summary>
        private static readonly IDictionary<MPPCostRateTableEnum, string[]> s_labels = new Dictionary<MPPCostRateTableEnum, string[]>
        {
            { MPPCostRateTableEnum.A, new[] { "kCostRateTable_A", "A" } },
            { MPPCostRateTableEnum.B, new[] { "kCostRateTable_B", "B" } },
            { MPPCostRateTableEnum.C, new[] { "kCostRateTable_C", "C" } },
            { MPPCostRateTableEnum.D, new[] { "kCostRateTable_D", "D" } },
            { MPPCostRateTableEnum.E, new[] { "kCostRateTable_E", "E" } },
        };

        public MPPCostRateTable(MPPFile _file, MPPCostRateTableEnum _table) : base(_file, _table) { }
        public MPPCostRateTable(MPPFile _file, int _table) : base(_file, _table) { }
        public MPPCostRateTable(string _table) : base(null, _table) { }

        protected override IDictionary<MPPCostRateTableEnum, string[]> Labels { get { return s_labels; } }

        public MPPCostRateTableEnum CostRateTable
        {
            get { return m_value; }
            set { m_value = value; }
        }
    }
}
