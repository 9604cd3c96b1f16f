namespace ValdeTra.Mpp
{
    /// <summary>
    /// The look of one timeline bar: ARGB colours of the bar, its text and its completed part, and
    /// the font of its text. An empty FontName leaves the choice of font to the drawing.
    /// </summary>
    public class BarStyleTimeline
    {
        public int Fill_Color;
        public int Text_Color;
        public int Percent_Fill_Color;
        public string FontName = "";
        public float FontSize;
        public bool IsBold;
        public bool IsItalic;
        public bool IsUnderline;
        public bool IsStrikeout;
    }
}
