namespace ValdeTra.Mpp
{
    /// <summary>
    /// The text style an item (task or resource) sets for itself in a view, for one field or for
    /// the whole row. Cleared marks a field whose own formatting was removed; an unset colour
    /// is taken from the view's style.
    /// </summary>
    public class TextStyleEx : TextStyle
    {
        public bool Cleared = false;
        public bool isTextColorUnset = false;
        public bool isBackColorUnset = false;

        /// <summary>
        /// Set when the items this style stands for differ in bold or italic, so neither is applied.
        /// </summary>
        public bool isStyleUnset = false;

        /// <summary>
        /// Background used in the dark appearance (ARGB).
        /// </summary>
        public int darkBackColor = 0;

        public TextStyleEx()
        {
        }

        public TextStyleEx(string fontName, float fontSize, int color, int backColor, int backPattern, bool bold, bool italic, bool underline, bool strike = false, bool colorRGB = false)
            : base(fontName, fontSize, color, backColor, backPattern, bold, italic, underline, strike, colorRGB)
        {
        }

        public TextStyleEx(TextStyle style)
            : base(style)
        {
            TextStyleEx ex = style as TextStyleEx;
            if (ex != null)
            {
                Cleared = ex.Cleared;
                isTextColorUnset = ex.isTextColorUnset;
                isBackColorUnset = ex.isBackColorUnset;
                darkBackColor = ex.darkBackColor;
            }
        }

        public void SetStyle(bool styleUnset)
        {
            isStyleUnset = styleUnset;
        }

        public override bool Equals(object obj)
        {
            TextStyleEx other = obj as TextStyleEx;
            return other != null && base.Equals(obj) && Cleared == other.Cleared &&
                isTextColorUnset == other.isTextColorUnset && isBackColorUnset == other.isBackColorUnset;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
