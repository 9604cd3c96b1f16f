/*
 * Defines the nine work contour values and a field type that holds one of them for an MPPFile. The
 * field can be built from the enum member, an int or a string, each handed to the MPPEnumField
 * base. A shared static table pairs each member with two strings, a key-style name and a display
 * text, and the base reaches it through the Labels override.
 */
using System.Collections.Generic;

namespace ValdeTra.Mpp
{
    public enum MPPWorkContourEnum
    {
        FLAT = 0,
        BACK_LOADED = 1,
        FRONT_LOADED = 2,
        DOUBLE_PEAK = 3,
        EARLY_PEAK = 4,
        LATE_PEAK = 5,
        BELL = 6,
        TURTLE = 7,
        CONTOURED = 8
    }

    public class MPPWorkContour : MPPEnumField<MPPWorkContourEnum>
    {
        /// <summary>
        /// The table is static and read-only, so every instance shares one copy. A member added to
        /// the enum without an entry here has no pair in this table.
        /// </summary>
        private static readonly IDictionary<MPPWorkContourEnum, string[]> s_labels = new Dictionary<MPPWorkContourEnum, string[]>
        {
            { MPPWorkContourEnum.FLAT, new[] { "kWorkContour_Flat", "Flat" } },
            { MPPWorkContourEnum.BACK_LOADED, new[] { "kWorkContour_BackLoaded", "Back Loaded" } },
            { MPPWorkContourEnum.FRONT_LOADED, new[] { "kWorkContour_FrontLoaded", "Front Loaded" } },
            { MPPWorkContourEnum.DOUBLE_PEAK, new[] { "kWorkContour_DoublePeak", "Double Peak" } },
            { MPPWorkContourEnum.EARLY_PEAK, new[] { "kWorkContour_EarlyPeak", "Early Peak" } },
            { MPPWorkContourEnum.LATE_PEAK, new[] { "kWorkContour_LatePeak", "Late Peak" } },
            { MPPWorkContourEnum.BELL, new[] { "kWorkContour_Bell", "Bell" } },
            { MPPWorkContourEnum.TURTLE, new[] { "kWorkContour_Turtle", "Turtle" } },
            { MPPWorkContourEnum.CONTOURED, new[] { "kWorkContour_Contoured", "Contoured" } },
        };

        public MPPWorkContour(MPPFile _file, MPPWorkContourEnum _contour) : base(_file, _contour) { }
        public MPPWorkContour(MPPFile _file, int _contour) : base(_file, _contour) { }
        public MPPWorkContour(MPPFile _file, string _contour) : base(_file, _contour) { }

        protected override IDictionary<MPPWorkContourEnum, string[]> Labels { get { return s_labels; } }

        /// <summary>
        /// Typed view of the base's m_value. The setter writes it directly, with no check against
        /// the label table.
        /// </summary>
        public MPPWorkContourEnum WorkContour
        {
            get { return m_value; }
            set { m_value = value; }
        }
    }
}
