/*
 * Holds text layout options as settable properties. Unless changed, alignment is Near on both axes
 * and trimming is by Character, and the flags constructor sets only FormatFlags. Clone copies
 * every property into a new object, so changing the copy leaves the original as it was.
 */
using System;

namespace AlveTra.PseudoDrawing
{
    public class StringFormat : IDisposable
    {
        public StringFormat() { }

        public StringFormat(StringFormatFlags options)
        {
            FormatFlags = options;
        }

        public StringAlignment Alignment { get; set; } = StringAlignment.Near;
        public StringAlignment LineAlignment { get; set; } = StringAlignment.Near;
        public StringTrimming Trimming { get; set; } = StringTrimming.Character;
        public StringFormatFlags FormatFlags { get; set; }

        public StringFormat Clone() => (StringFormat)MemberwiseClone();

        public void Dispose() { }
    }

    [Flags]
    public enum StringFormatFlags
    {
        FitBlackBox = 0x1,
        NoClip = 0x2,
        NoWrap = 0x4,
        LineLimit = 0x8,
        MeasureTrailingSpaces = 0x10
    }
}
