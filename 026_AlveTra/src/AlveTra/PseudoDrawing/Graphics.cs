/*
 * Declares the platform-neutral drawing surface. Each platform subclass supplies the abstract
 * primitives, while the concrete overloads at the end only reshape their arguments and forward to
 * one abstract overload: points become coordinates, coordinates become rectangles, and a rectangle
 * becomes four floats. A subclass therefore gets those overloads without writing them. The clip
 * and bounds properties are plain stored values that nothing here applies to drawing. Font and
 * TextRenderer reach the measuring members for line heights and text sizes.
 */
using System;

namespace AlveTra.PseudoDrawing
{
    /// <summary>
    /// The drawing surface the views paint on; each platform implements the primitives. Coordinates
    /// are top-left based.
    /// </summary>
    public abstract class Graphics : IDisposable
    {
        /// <summary>
        /// Setting these only stores the rectangle. SetClip is the abstract route to the platform's
        /// clip.
        /// </summary>
        public Rectangle Clip { get; set; }
        public Rectangle ClipBounds { get; set; }
        public Rectangle VisibleClipBounds { get; set; }
        public SmoothingMode SmoothingMode { get; set; }

        public abstract void Clear(Color color);

        public abstract void DrawLine(Pen pen, float x1, float y1, float x2, float y2);
        public abstract void DrawLines(Pen pen, Point[] points);
        public abstract void DrawLines(Pen pen, PointF[] points);

        public abstract void DrawRectangle(Pen pen, Rectangle rect);
        public abstract void DrawRectangle(Pen pen, RectangleF rect);
        public abstract void FillRectangle(Brush brush, Rectangle rect);
        public abstract void FillRectangle(Brush brush, RectangleF rect);

        public abstract void DrawPolygon(Pen pen, Point[] points);
        public abstract void DrawPolygon(Pen pen, PointF[] points);
        public abstract void FillPolygon(Brush brush, Point[] points);
        public abstract void FillPolygon(Brush brush, PointF[] points);

        public abstract void DrawEllipse(Pen pen, int x, int y, int width, int height);
        public abstract void DrawEllipse(Pen pen, float x, float y, float width, float height);
        public abstract void FillEllipse(Brush brush, int x, int y, int width, int height);
        public abstract void FillEllipse(Brush brush, float x, float y, float width, float height);

        public abstract void DrawArc(Pen pen, Rectangle rect, float startAngle, float sweepAngle);
        public abstract void DrawArc(Pen pen, RectangleF rect, float startAngle, float sweepAngle);
        public abstract void FillPie(Brush brush, Rectangle rect, float startAngle, float sweepAngle);
        public abstract void FillPie(Brush brush, RectangleF rect, float startAngle, float sweepAngle);

        public abstract void DrawPath(Pen pen, GraphicsPath graphicsPath);
        public abstract void FillPath(Brush brush, GraphicsPath graphicsPath);

        public abstract void DrawImage(Image img, int x, int y);
        public abstract void DrawImage(Image img, float x, float y);
        public abstract void DrawImage(Image img, float x, float y, float width, float height);
        public abstract void DrawImage(Image img, int x, int y, Rectangle srcRect, GraphicsUnit srcUnit);
        public abstract void DrawImage(Image img, float x, float y, RectangleF srcRect, GraphicsUnit srcUnit);
        public abstract void DrawImageUnscaled(Bitmap hdr_Image, int x, int y);

        /// <summary>
        /// forPrinting and isUsingFontForPrinting default to 0 and false. What they change is left
        /// to the implementing platform.
        /// </summary>
        public abstract void DrawString(string text, Font font, Brush brush, RectangleF rect, StringFormat format, int forPrinting = 0, bool isUsingFontForPrinting = false);
        /// <summary>
        /// format defaults to null here, and the implementation decides how a null format lays out
        /// the text.
        /// </summary>
        public abstract void DrawString(string text, Font font, Brush brush, float x, float y, float width, float height, StringFormat format = null);
        public abstract void DrawString(string text, Font font, Brush brush, Point point);
        public abstract void DrawString(string text, Font font, Brush brush, PointF point);

        public abstract SizeF MeasureString(string text, Font font);
        public abstract SizeF MeasureString(string text, Font font, int width);
        public abstract SizeF MeasureString(string text, Font font, float width);
        public abstract SizeF MeasureString(string text, Font font, int maxValue, StringFormat stringFormat);
        /// <summary>
        /// The implementation fills the two out values alongside the returned size.
        /// </summary>
        public abstract SizeF MeasureString(string text, Font font, SizeF size, StringFormat stringFormat, out int mCharsCount, out int mLinesCount);
        public abstract SizeF MeasureStringExact(string text, Font font);
        public abstract int MeasureHeight(Font font);
        public abstract float MeasureHeightFloat(Font font, bool isUsingFontForPrinting = false);

        /// <summary>
        /// combineMode defaults to Replace, so a one-argument call replaces the clip rather than
        /// combining with it.
        /// </summary>
        public abstract void SetClip(Rectangle oldClip, CombineMode combineMode = CombineMode.Replace);
        public abstract void SetClip(RectangleF oldClip);

        public abstract void TranslateTransform(int x, int y);
        public abstract void TranslateTransform(float x, float y);
        public abstract void RotateTransform(float rotate);
        public abstract void Save();
        public abstract void Restore();

        /// <summary>
        /// These are instance methods, so an existing surface is needed to create one over a bitmap
        /// or image.
        /// </summary>
        public abstract Graphics FromImage(Bitmap bitmapForGraphics);
        public abstract Graphics FromImage(Image image);

        public abstract void Dispose();

        /// <summary>
        /// Splits each point into coordinates and forwards to the four-float DrawLine. Integer
        /// coordinates widen to float.
        /// </summary>
        public void DrawLine(Pen pen, Point pt1, Point pt2) => DrawLine(pen, pt1.X, pt1.Y, pt2.X, pt2.Y);
        public void DrawLine(Pen pen, PointF pt1, PointF pt2) => DrawLine(pen, pt1.X, pt1.Y, pt2.X, pt2.Y);

        /// <summary>
        /// Packs the coordinates into a Rectangle or RectangleF, so the int overload reaches the
        /// integer abstract overload and the float overload reaches the float one.
        /// </summary>
        public void DrawRectangle(Pen pen, int x, int y, int width, int height) => DrawRectangle(pen, new Rectangle(x, y, width, height));
        public void DrawRectangle(Pen pen, float x, float y, float width, float height) => DrawRectangle(pen, new RectangleF(x, y, width, height));

        /// <summary>
        /// Draws each rectangle with its own DrawRectangle call, in array order. An empty array
        /// draws nothing, and a null array throws in foreach.
        /// </summary>
        public void DrawRectangles(Pen pen, Rectangle[] rects)
        {
            foreach (var rect in rects)
            {
                DrawRectangle(pen, rect);
            }
        }

        public void DrawRectangles(Pen pen, RectangleF[] rects)
        {
            foreach (var rect in rects)
            {
                DrawRectangle(pen, rect);
            }
        }

        /// <summary>
        /// Packs the coordinates into a rectangle in the same way as the DrawRectangle helpers.
        /// </summary>
        public void FillRectangle(Brush brush, int x, int y, int width, int height) => FillRectangle(brush, new Rectangle(x, y, width, height));
        public void FillRectangle(Brush brush, float x, float y, float width, float height) => FillRectangle(brush, new RectangleF(x, y, width, height));

        /// <summary>
        /// Unpacks the rectangle. For a Rectangle, the ints widen to floats and reach the float x,
        /// y, width, height overload, because no four-int overload exists.
        /// </summary>
        public void DrawImage(Image img, Rectangle rect) => DrawImage(img, rect.X, rect.Y, rect.Width, rect.Height);
        public void DrawImage(Image img, RectangleF rect) => DrawImage(img, rect.X, rect.Y, rect.Width, rect.Height);

        /// <summary>
        /// Passes a new StringFormat, so the text gets Near alignment on both axes and Character
        /// trimming.
        /// </summary>
        public void DrawString(string text, Font font, Brush brush, RectangleF rect) => DrawString(text, font, brush, rect, new StringFormat());
        /// <summary>
        /// Goes to the PointF overload, so no box and no StringFormat are passed.
        /// </summary>
        public void DrawString(string text, Font font, Brush brush, float x, float y) => DrawString(text, font, brush, new PointF(x, y));
    }

    /// <summary>
    /// Font defaults to Point and stores the unit in its key as 0 for Pixel and 1 for Point.
    /// </summary>
    public enum GraphicsUnit
    {
        Pixel,
        Point
    }
}
