namespace ValdeTra.Mpp
{
    /// <summary>
    /// The parts of a text style that a formatting command changes one at a time. The views name
    /// the same parts in three ways; the names of one part share its value.
    /// </summary>
    public enum TextStyleFields
    {
        Bold,
        Italic,
        Underline,
        Strike,
        FontName,
        FontSize,
        Color,
        BackColor,
        BackPattern,
        ColorRGB,

        _bold = Bold,
        _italic = Italic,
        _underline = Underline,
        _strike = Strike,
        _fontname = FontName,
        _fontsize = FontSize,
        _fontcolor = Color,
        _backcolor = BackColor,
        _backpattern = BackPattern,
        _microsoft = ColorRGB,

        TextStyleBold = Bold,
        TextStyleItalic = Italic,
        TextStyleUnderline = Underline,
        TextStyleStrike = Strike,
        TextStyleName = FontName,
        TextStyleSize = FontSize,
        TextStyleColor = Color,
        TextStylebackColor = BackColor
    }
}
