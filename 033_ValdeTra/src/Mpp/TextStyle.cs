using System;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Font and colours of a text item (a row, a cell, a bar label or a timescale tier). A colour
    /// is an index in the 16-colour palette unless colorRGB is set, then it is an ARGB value.
    /// </summary>
    public class TextStyle
    {
        public const int AUTOMATIC_COLOR = 16;
        public const int AUTOMATIC_COLOR_RGB = -16777216;

        public string FontName = "Arial";
        public float FontSize = 8f;
        public int color = 0;
        public int backColor = AUTOMATIC_COLOR;
        public int backPattern = 1;
        public bool Bold = false;
        public bool Italic = false;
        public bool Underline = false;
        public bool Strike = false;
        public bool colorRGB = false;

        /// <summary>
        /// Neither bold nor italic; setting it clears both.
        /// </summary>
        public bool Regular
        {
            get { return !Bold && !Italic; }
            set { if (value) Bold = Italic = false; }
        }

        public TextStyle()
        {
        }

        public TextStyle(string fontName, float fontSize, int color, int backColor, int backPattern, bool bold, bool italic, bool underline, bool strike = false, bool colorRGB = false)
        {
            FontName = fontName;
            FontSize = fontSize;
            this.color = color;
            this.backColor = backColor;
            this.backPattern = backPattern;
            Bold = bold;
            Italic = italic;
            Underline = underline;
            Strike = strike;
            this.colorRGB = colorRGB;
        }

        public TextStyle(TextStyle style)
        {
            if (style != null)
                CopyFrom(style);
        }

        /// <summary>
        /// The item style over a base style: a colour the item leaves unset comes from the base
        /// style, in the base style's colour mode.
        /// </summary>
        public TextStyle(TextStyleEx style, TextStyle baseStyle)
            : this(style)
        {
            if (baseStyle == null || style == null)
                return;
            if (style.isTextColorUnset || style.isBackColorUnset)
            {
                UpdateColors();
                TextStyle b = new TextStyle(baseStyle);
                b.UpdateColors();
                if (style.isTextColorUnset) color = b.color;
                if (style.isBackColorUnset)
                {
                    backColor = b.backColor;
                    backPattern = b.backPattern;
                }
            }
        }

        protected void CopyFrom(TextStyle style)
        {
            FontName = style.FontName;
            FontSize = style.FontSize;
            color = style.color;
            backColor = style.backColor;
            backPattern = style.backPattern;
            Bold = style.Bold;
            Italic = style.Italic;
            Underline = style.Underline;
            Strike = style.Strike;
            colorRGB = style.colorRGB;
        }

        /// <summary>
        /// Turns palette colours into stored RGB values (red in the low byte), so the style reads the same in any file.
        /// </summary>
        public void UpdateColors()
        {
            if (colorRGB)
                return;
            color = (color == AUTOMATIC_COLOR) ? MPPColor.Black.ToArgb() : MPPColors.GetColor(color, false).MPPRGB();
            backColor = (backColor == AUTOMATIC_COLOR) ? MPPColor.White.ToArgb() : MPPColors.GetColor(backColor, false).MPPRGB();
            colorRGB = true;
        }

        /// <summary>
        /// The text colour; "automatic" reads black.
        /// </summary>
        public MPPColor CellColor
        {
            get { return MPPColors.GetColor(color, colorRGB); }
        }

        /// <summary>
        /// The font with this style's weight, slant, underline and strike-through.
        /// </summary>
        public MPPFont CellFont
        {
            get
            {
                MPPFontStyle style = MPPFontStyle.Regular;
                if (Bold) style |= MPPFontStyle.Bold;
                if (Italic) style |= MPPFontStyle.Italic;
                if (Underline) style |= MPPFontStyle.Underline;
                if (Strike) style |= MPPFontStyle.Strikeout;
                return MPPFont.Get(FontName, FontSize, style);
            }
        }

        /// <summary>
        /// The cell fill: the back colour in the back pattern over white; "automatic" is white.
        /// </summary>
        public MPPBackground CellBackground
        {
            get
            {
                MPPColor back = IsAutoColor(backColor, colorRGB) ? MPPColor.White : MPPColors.GetColor(backColor, colorRGB);
                return new MPPBackground(back, MPPColor.White, backPattern);
            }
        }

        /// <summary>
        /// True when the colour stands for "automatic" rather than a chosen colour.
        /// </summary>
        public bool IsAutoColor(int colorValue, bool rgb)
        {
            return rgb ? colorValue == AUTOMATIC_COLOR_RGB : colorValue == AUTOMATIC_COLOR;
        }

        public override bool Equals(object obj)
        {
            TextStyle other = obj as TextStyle;
            if (other == null || other.GetType() != GetType())
                return false;
            return FontName == other.FontName && FontSize == other.FontSize && color == other.color &&
                backColor == other.backColor && backPattern == other.backPattern && Bold == other.Bold &&
                Italic == other.Italic && Underline == other.Underline && Strike == other.Strike && colorRGB == other.colorRGB;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(FontName, FontSize, color, backColor, backPattern, Bold, Italic, HashCode.Combine(Underline, Strike, colorRGB));
        }
    }
}
