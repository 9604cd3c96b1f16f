/*
 * Maps text calls with flags and colours onto Graphics. Measuring rounds the measured size up to
 * whole units, and each drawing call wraps its colour in a new SolidBrush.
 */
namespace AlveTra.PseudoDrawing
{
    /// <summary>
    /// Measures and draws text in one colour through a Graphics.
    /// </summary>
    public static class TextRenderer
    {
        /// <summary>
        /// A measured 40.2 by 13.6 becomes 41 by 14.
        /// </summary>
        public static Size MeasureText(Graphics g, string text, Font font) => Size.Ceiling(g.MeasureString(text, font));

        public static void DrawText(Graphics g, string text, Font font, RectangleF rect, Color color, TextFormatFlags flags)
        {
            // HorizontalCenter wins over Right when both flags are set. Only alignment and
            // trimming come from the flags, so vertical placement stays Near.
            var format = new StringFormat
            {
                Alignment = flags.HasFlag(TextFormatFlags.HorizontalCenter) ? StringAlignment.Center
                    : flags.HasFlag(TextFormatFlags.Right) ? StringAlignment.Far : StringAlignment.Near,
                Trimming = flags.HasFlag(TextFormatFlags.WordBreak) ? StringTrimming.Word : StringTrimming.Character
            };
            g.DrawString(text, font, new SolidBrush(color), rect, format);
        }

        public static void DrawText(Graphics g, string text, Font font, float x, float y, float width, float height, Color color, StringFormat format)
        {
            g.DrawString(text, font, new SolidBrush(color), x, y, width, height, format);
        }
    }
}
