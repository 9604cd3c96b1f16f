/*
 * Represents a constraint type as an MPPEnumField tied to an MPPFile. The eight enum values carry
 * explicit numbers, and a static table pairs each of them with a resource key and an English text,
 * which reaches the base class through the Labels override. Instances can be built from the enum,
 * from an int or from a string, and Type reads or writes the stored m_value directly.
 */
using System.Collections.Generic;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// The explicit numbers 0 to 7 are what the int constructor passes on, so renumbering or
    /// reordering members changes which constraint a stored number means.
    /// </summary>
    public enum ConstraintTypeEnum
    {
        AS_SOON_AS_POSSIBLE = 0,
        AS_LATE_AS_POSSIBLE = 1,
        MUST_START_ON = 2,
        MUST_FINISH_ON = 3,
        START_NO_EARLIER_THAN = 4,
        START_NO_LATER_THAN = 5,
        FINISH_NO_EARLIER_THAN = 6,
        FINISH_NO_LATER_THAN = 7
    }

    public class MPPConstraintType : MPPEnumField<ConstraintTypeEnum>
    {
        /// <summary>
        /// One static table shared by all instances; each array holds the resource key first and
        /// the English text second, and each of the eight values has an entry.
        /// </summary>
        private static readonly IDictionary<ConstraintTypeEnum, string[]> s_labels = new Dictionary<ConstraintTypeEnum, string[]>
        {
            { ConstraintTypeEnum.AS_SOON_AS_POSSIBLE, new[] { "kConstraintType_ASAP", "As Soon As Possible" } },
            { ConstraintTypeEnum.AS_LATE_AS_POSSIBLE, new[] { "kConstraintType_ALAP", "As Late As Possible" } },
            { ConstraintTypeEnum.MUST_START_ON, new[] { "kConstraintType_MSO", "Must Start On" } },
            { ConstraintTypeEnum.MUST_FINISH_ON, new[] { "kConstraintType_MFO", "Must Finish On" } },
            { ConstraintTypeEnum.START_NO_EARLIER_THAN, new[] { "kConstraintType_SNET", "Start No Earlier Than" } },
            { ConstraintTypeEnum.START_NO_LATER_THAN, new[] { "kConstraintType_SNLT", "Start No Later Than" } },
            { ConstraintTypeEnum.FINISH_NO_EARLIER_THAN, new[] { "kConstraintType_FNET", "Finish No Earlier Than" } },
            { ConstraintTypeEnum.FINISH_NO_LATER_THAN, new[] { "kConstraintType_FNLT", "Finish No Later Than" } },
        };

        public MPPConstraintType(MPPFile _file, ConstraintTypeEnum _type) : base(_file, _type) { }
        public MPPConstraintType(MPPFile _file, int _type) : base(_file, _type) { }
        public MPPConstraintType(MPPFile _file, string _type) : base(_file, _type) { }

        protected override IDictionary<ConstraintTypeEnum, string[]> Labels { get { return s_labels; } }

        /// <summary>
        /// Gets or sets m_value with no check, so an int cast to the enum outside 0 to 7 can be
        /// stored here.
        /// </summary>
        public ConstraintTypeEnum Type
        {
            get { return m_value; }
            set { m_value = value; }
        }
    }
}
