/*
 * MPPBookingType is an enum field for a booking, either committed (0) or proposed (1). It is bound
 * to an MPPFile, and its labels pair a key-style string with an English word, as the accrue fields
 * do.
 */
using System.Collections.Generic;

namespace ValdeTra.Mpp
{
    public enum MPPBookingTypeEnum { COMMITTED = 0, PROPOSED = 1 }

    public class MPPBookingType : MPPEnumField<MPPBookingTypeEnum>
    {
        private static readonly IDictionary<MPPBookingTypeEnum, string[]> s_labels = new Dictionary<MPPBookingTypeEnum, string[]>
        {
            { MPPBookingTypeEnum.COMMITTED, new[] { "kBookingType_Committed", "Committed" } },
            { MPPBookingTypeEnum.PROPOSED, new[] { "kBookingType_Proposed", "Proposed" } },
        };

        public MPPBookingType(MPPFile _file, MPPBookingTypeEnum _type) : base(_file, _type) { }
        public MPPBookingType(MPPFile _file, int _type) : base(_file, _type) { }
        /// <summary>
        /// The string form goes straight to MPPEnumField; its parsing happens there.
        /// </summary>
        public MPPBookingType(MPPFile _file, string _type) : base(_file, _type) { }

        protected override IDictionary<MPPBookingTypeEnum, string[]> Labels { get { return s_labels; } }

        public MPPBookingTypeEnum BookingType
        {
            // The property exposes the base's m_value with no check, so any MPPBookingTypeEnum
            // value may be set.
            get { return m_value; }
            set { m_value = value; }
        }
    }
}
