/*
 * Holds an unchanging font description (family, size, style and unit) whose identity is one string
 * key built once in the constructor. Equality and hashing go only through that key, so two fonts
 * built apart with the same four values are interchangeable in hash lookups. The shorter
 * constructors and the style-copying one all chain into the four-argument constructor. Height asks
 * Measurement.Graphics afresh on each read.
 */
using System;

namespace AlveTra.PseudoDrawing
{
    public class Font : IDisposable
    {
        public Font(string familyName, float emSize) : this(familyName, emSize, FontStyle.Regular) { }

        public Font(string familyName, float emSize, FontStyle style) : this(familyName, emSize, style, GraphicsUnit.Point) { }

        public Font(string familyName, float emSize, FontStyle style, GraphicsUnit unit)
        {
            Name = familyName;
            Size = emSize;
            Style = style;
            Unit = unit;
            // Size is written with the invariant culture, so 9.5 stays "9.5" rather than "9,5" and
            // the key does not change with the thread's locale. Style and unit go in as numbers,
            // so a size-9.5 font in points ends in "|9.5|" followed by the style's number and
            // "|1".
            CacheKey = familyName + "|" + emSize.ToString(System.Globalization.CultureInfo.InvariantCulture) + "|" + (int)style + "|" + (int)unit;
        }

        /// <summary>
        /// Takes the prototype's name, size and unit and replaces only the style. The prototype is
        /// only read.
        /// </summary>
        public Font(Font prototype, FontStyle newStyle) : this(prototype.Name, prototype.Size, newStyle, prototype.Unit) { }

        public string Name { get; }
        public string FontFamily => Name;
        public float Size { get; }
        public FontStyle Style { get; }
        public GraphicsUnit Unit { get; }

        /// <summary>
        /// Equal for fonts of the same family, size, style and unit.
        /// </summary>
        public string CacheKey { get; }

        /// <summary>
        /// Each test masks Style, so a combined style reports every flag that is set.
        /// </summary>
        public bool Bold => (Style & FontStyle.Bold) != 0;
        public bool Italic => (Style & FontStyle.Italic) != 0;
        public bool Underline => (Style & FontStyle.Underline) != 0;
        public bool Strikeout => (Style & FontStyle.Strikeout) != 0;

        /// <summary>
        /// The line height, as the platform's measuring surface gives it.
        /// </summary>
        public int Height => Measurement.Graphics.MeasureHeight(this);

        public void Dispose() { }

        public override bool Equals(object obj) => obj is Font f && f.CacheKey == CacheKey;
        public override int GetHashCode() => CacheKey.GetHashCode();
        public override string ToString() => "[Font: Name=" + Name + ", Size=" + Size + ", Units=" + (int)Unit + ", Style=" + Style + "]";
    }
}
