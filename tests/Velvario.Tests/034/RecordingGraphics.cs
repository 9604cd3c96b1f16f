/*
 * Stands in for a real drawing surface. Every shape and image call does nothing, and each
 * DrawString call adds its text to a list. Every measurement comes from one fixed formula, so
 * report layout and paging depend only on string lengths and font sizes. Tests read Texts after
 * printing to see what each page drew, in drawing order.
 */
using System.Collections.Generic;
using AlveTra;
using AlveTra.PseudoDrawing;

namespace Velvario.Tests.Reports
{
    /// <summary>
    /// A surface that keeps the texts drawn on it; text measures 0.6 em a character, 1.2 em a line.
    /// </summary>
    class RecordingGraphics : Graphics
    {
        /// <summary>
        /// Holds one entry per DrawString call, in call order, with the text as it was passed, so a
        /// null or empty text is recorded too.
        /// </summary>
        public readonly List<string> Texts = new List<string>();

        /// <summary>
        /// For example, "Hello" in a 10-point font measures 5 × 10 × 0.6 = 30 wide and 12 high.
        /// Null or empty text measures 0 × 0.
        /// </summary>
        static SizeF Size(string text, Font font) =>
            string.IsNullOrEmpty(text) ? new SizeF(0, 0) : new SizeF(text.Length * font.Size * 0.6f, font.Size * 1.2f);

        /// <summary>
        /// Drawing calls that are not text leave no trace, so only drawn texts can be checked.
        /// </summary>
        public override void Clear(Color color) { }
        public override void DrawLine(Pen pen, float x1, float y1, float x2, float y2) { }
        public override void DrawLines(Pen pen, Point[] points) { }
        public override void DrawLines(Pen pen, PointF[] points) { }
        public override void DrawRectangle(Pen pen, Rectangle rect) { }
        public override void DrawRectangle(Pen pen, RectangleF rect) { }
        public override void FillRectangle(Brush brush, Rectangle rect) { }
        public override void FillRectangle(Brush brush, RectangleF rect) { }
        public override void DrawPolygon(Pen pen, Point[] points) { }
        public override void DrawPolygon(Pen pen, PointF[] points) { }
        public override void FillPolygon(Brush brush, Point[] points) { }
        public override void FillPolygon(Brush brush, PointF[] points) { }
        public override void DrawEllipse(Pen pen, int x, int y, int width, int height) { }
        public override void DrawEllipse(Pen pen, float x, float y, float width, float height) { }
        public override void FillEllipse(Brush brush, int x, int y, int width, int height) { }
        public override void FillEllipse(Brush brush, float x, float y, float width, float height) { }
        public override void DrawArc(Pen pen, Rectangle rect, float startAngle, float sweepAngle) { }
        public override void DrawArc(Pen pen, RectangleF rect, float startAngle, float sweepAngle) { }
        public override void FillPie(Brush brush, Rectangle rect, float startAngle, float sweepAngle) { }
        public override void FillPie(Brush brush, RectangleF rect, float startAngle, float sweepAngle) { }
        public override void DrawPath(Pen pen, GraphicsPath graphicsPath) { }
        public override void FillPath(Brush brush, GraphicsPath graphicsPath) { }
        public override void DrawImage(Image img, int x, int y) { }
        public override void DrawImage(Image img, float x, float y) { }
        public override void DrawImage(Image img, float x, float y, float width, float height) { }
        public override void DrawImage(Image img, int x, int y, Rectangle srcRect, GraphicsUnit srcUnit) { }
        public override void DrawImage(Image img, float x, float y, RectangleF srcRect, GraphicsUnit srcUnit) { }
        public override void DrawImageUnscaled(Bitmap hdr_Image, int x, int y) { }

        /// <summary>
        /// Position, font, brush and format are ignored, so the list shows what was drawn but not
        /// where it was drawn.
        /// </summary>
        public override void DrawString(string text, Font font, Brush brush, RectangleF rect, StringFormat format, int forPrinting = 0, bool isUsingFontForPrinting = false) => Texts.Add(text);
        public override void DrawString(string text, Font font, Brush brush, float x, float y, float width, float height, StringFormat format = null) => Texts.Add(text);
        public override void DrawString(string text, Font font, Brush brush, Point point) => Texts.Add(text);
        public override void DrawString(string text, Font font, Brush brush, PointF point) => Texts.Add(text);

        /// <summary>
        /// The width, size and format arguments are ignored, so text never wraps. It is always
        /// measured as one line, even when it is wider than the space allowed.
        /// </summary>
        public override SizeF MeasureString(string text, Font font) => Size(text, font);
        public override SizeF MeasureString(string text, Font font, int width) => Size(text, font);
        public override SizeF MeasureString(string text, Font font, float width) => Size(text, font);
        public override SizeF MeasureString(string text, Font font, int maxValue, StringFormat stringFormat) => Size(text, font);
        public override SizeF MeasureString(string text, Font font, SizeF size, StringFormat stringFormat, out int mCharsCount, out int mLinesCount)
        {
            // Reports that every character fits on a single line, or on no line when the text is
            // empty, whatever size is given.
            mCharsCount = text?.Length ?? 0;
            mLinesCount = mCharsCount == 0 ? 0 : 1;
            return Size(text, font);
        }
        public override SizeF MeasureStringExact(string text, Font font) => Size(text, font);
        /// <summary>
        /// The value is truncated to an integer: a 9-point font gives 10.8, which becomes 10.
        /// MeasureHeightFloat keeps 10.8.
        /// </summary>
        public override int MeasureHeight(Font font) => (int)(font.Size * 1.2f);
        public override float MeasureHeightFloat(Font font, bool isUsingFontForPrinting = false) => font.Size * 1.2f;

        /// <summary>
        /// Only this overload keeps the rectangle in Clip, so code that reads Clip back sees it.
        /// The RectangleF overload drops its argument.
        /// </summary>
        public override void SetClip(Rectangle oldClip, CombineMode combineMode = CombineMode.Replace) => Clip = oldClip;
        public override void SetClip(RectangleF oldClip) { }
        /// <summary>
        /// Transforms are not applied, and Save and Restore keep no state, which fits the fact that
        /// positions are never recorded.
        /// </summary>
        public override void TranslateTransform(int x, int y) { }
        public override void TranslateTransform(float x, float y) { }
        public override void RotateTransform(float rotate) { }
        public override void Save() { }
        public override void Restore() { }
        /// <summary>
        /// Each image gets a new surface with its own Texts list, so text drawn into an image is
        /// not in this instance's list.
        /// </summary>
        public override Graphics FromImage(Bitmap bitmapForGraphics) => new RecordingGraphics();
        public override Graphics FromImage(Image image) => new RecordingGraphics();
        /// <summary>
        /// Disposing frees nothing, so the surface and its recorded texts stay readable afterward.
        /// </summary>
        public override void Dispose() { }
    }
}
