/*
 * Test drawing surface that replaces Graphics. It records text with the point where it was drawn,
 * records filled rectangles, and counts drawing calls. Text is measured at fixed ratios of the
 * font size, so widths are predictable. The static helpers set the application's globals
 * (platform, language, measuring surface, column images), make a view active on a project, and
 * hand a screen to the application. SetUp fills the globals that text measuring and the grid's
 * columns read.
 */
using System;
using System.Collections.Generic;
using AlveTra;
using AlveTra.PseudoDrawing;
using AlveTra.Screens;
using ValdeTra.Mpp;
using Graphics = AlveTra.PseudoDrawing.Graphics;
using Image = AlveTra.PseudoDrawing.Image;

namespace Velvario.Tests
{
    /// <summary>
    /// A surface that keeps what is drawn on it: text with where it went, filled rectangles and a
    /// count of every call. Text is measured as the Mac surface does, at 0.6 em a character.
    /// </summary>
    class RecordingGraphics : Graphics
    {
        /// <summary>
        /// Each DrawString overload adds its text with the top-left x and y of its rectangle or
        /// point.
        /// </summary>
        public readonly List<(string Text, float X, float Y)> Strings = new List<(string, float, float)>();
        /// <summary>
        /// Filled only by the two FillRectangle overloads, with an integer rectangle converted to
        /// float.
        /// </summary>
        public readonly List<RectangleF> Fills = new List<RectangleF>();
        /// <summary>
        /// Counts drawing, text, Clear, transform, Save and Restore calls. Measuring, SetClip and
        /// Dispose do not count.
        /// </summary>
        public int Calls;

        public RecordingGraphics(int width, int height)
        {
            // All three clip bounds cover the whole surface.
            Clip = ClipBounds = VisibleClipBounds = new Rectangle(0, 0, width, height);
        }

        /// <summary>
        /// The start-up the application makes before its first screen: language, platform, the
        /// surface that measures text and the indicators column's heading image.
        /// </summary>
        public static void SetUp()
        {
            Global.Platform = Platform.OSX;
            Global.lang = EngineProject.Lang;
            Global.app.Lang = EngineProject.Lang;
            Global.HPPMode = true;
            // A 1 by 1 surface is enough because it is only used to measure text.
            Measurement.Graphics = new RecordingGraphics(1, 1);
            // One blank 16 by 16 bitmap as the column image list.
            AlveTra.GridControl.TColumn.ColumnImages = new ImageList { Images = new Image[] { new Bitmap(16, 16) } };
        }

        /// <summary>As each New*Screen does before it fills its screen.</summary>
        public static void Show(MPPFile f, ScreenControl screen)
        {
            // Sets the file and makes the screen both the active and the upper view.
            Global.app.mFile = f;
            Global.app.activeView = screen;
            Global.app.upperView = screen;
        }

        /// <summary>
        /// Makes the view active, adding it and its built-in table as the application's global
        /// template (InitResources/start*.dat, not in this source) would hold them.
        /// </summary>
        public static ViewData View(MPPFile f, string key, ScreenTypes type, string table, bool resourceTable)
        {
            // The view's name is the localized text for key. An existing view with that name is
            // reused, or else a new one is registered.
            string name = EngineProject.Lang.ValueForKey(key);
            if (!f.Views.TryGetValue(name, out var view))
                f.Views[name] = view = new ViewData { Name = name, ScreenType = type, mFile = f };
            // A new built-in table named table is added to the project and becomes the view's
            // table.
            f.Tables.Add(new Table(table, resourceTable, EngineProject.Lang));
            view.TableName = table;
            // SetRel ties the view to the project before it is made active.
            view.SetRel(f);
            // The assignment's value is the view, so the active view is returned.
            return f.ActiveViewData = view;
        }

        /// <summary>
        /// True when some drawn text matches exactly.
        /// </summary>
        public bool Drew(string text) => Strings.Exists(s => s.Text == text);

        void Text(string text, float x, float y) { Calls++; Strings.Add((text, x, y)); }
        void Call() => Calls++;

        public override void Clear(Color color) => Call();
        public override void DrawLine(Pen pen, float x1, float y1, float x2, float y2) => Call();
        public override void DrawLines(Pen pen, Point[] points) => Call();
        public override void DrawLines(Pen pen, PointF[] points) => Call();
        public override void DrawRectangle(Pen pen, Rectangle rect) => Call();
        public override void DrawRectangle(Pen pen, RectangleF rect) => Call();
        public override void FillRectangle(Brush brush, Rectangle rect) { Call(); Fills.Add(new RectangleF(rect.X, rect.Y, rect.Width, rect.Height)); }
        public override void FillRectangle(Brush brush, RectangleF rect) { Call(); Fills.Add(rect); }
        public override void DrawPolygon(Pen pen, Point[] points) => Call();
        public override void DrawPolygon(Pen pen, PointF[] points) => Call();
        public override void FillPolygon(Brush brush, Point[] points) => Call();
        public override void FillPolygon(Brush brush, PointF[] points) => Call();
        public override void DrawEllipse(Pen pen, int x, int y, int width, int height) => Call();
        public override void DrawEllipse(Pen pen, float x, float y, float width, float height) => Call();
        public override void FillEllipse(Brush brush, int x, int y, int width, int height) => Call();
        public override void FillEllipse(Brush brush, float x, float y, float width, float height) => Call();
        public override void DrawArc(Pen pen, Rectangle rect, float startAngle, float sweepAngle) => Call();
        public override void DrawArc(Pen pen, RectangleF rect, float startAngle, float sweepAngle) => Call();
        public override void FillPie(Brush brush, Rectangle rect, float startAngle, float sweepAngle) => Call();
        public override void FillPie(Brush brush, RectangleF rect, float startAngle, float sweepAngle) => Call();
        public override void DrawPath(Pen pen, GraphicsPath graphicsPath) => Call();
        public override void FillPath(Brush brush, GraphicsPath graphicsPath) => Call();
        public override void DrawImage(Image img, int x, int y) => Call();
        public override void DrawImage(Image img, float x, float y) => Call();
        public override void DrawImage(Image img, float x, float y, float width, float height) => Call();
        public override void DrawImage(Image img, int x, int y, Rectangle srcRect, GraphicsUnit srcUnit) => Call();
        public override void DrawImage(Image img, float x, float y, RectangleF srcRect, GraphicsUnit srcUnit) => Call();
        public override void DrawImageUnscaled(Bitmap hdr_Image, int x, int y) => Call();
        public override void DrawString(string text, Font font, Brush brush, RectangleF rect, StringFormat format, int forPrinting = 0, bool isUsingFontForPrinting = false) => Text(text, rect.X, rect.Y);
        public override void DrawString(string text, Font font, Brush brush, float x, float y, float width, float height, StringFormat format = null) => Text(text, x, y);
        public override void DrawString(string text, Font font, Brush brush, Point point) => Text(text, point.X, point.Y);
        public override void DrawString(string text, Font font, Brush brush, PointF point) => Text(text, point.X, point.Y);

        /// <summary>
        /// Null or empty text measures 0 by 0. "Design" at font size 10 is 6 × 10 × 0.6 = 36 wide
        /// and 12 high. The width and format arguments of the overloads below are ignored.
        /// </summary>
        static SizeF Measure(string text, Font font) =>
            string.IsNullOrEmpty(text) ? new SizeF(0, 0) : new SizeF(text.Length * font.Size * 0.6f, font.Size * 1.2f);
        public override SizeF MeasureString(string text, Font font) => Measure(text, font);
        public override SizeF MeasureString(string text, Font font, int width) => Measure(text, font);
        public override SizeF MeasureString(string text, Font font, float width) => Measure(text, font);
        public override SizeF MeasureString(string text, Font font, int maxValue, StringFormat stringFormat) => Measure(text, font);
        public override SizeF MeasureString(string text, Font font, SizeF size, StringFormat stringFormat, out int mCharsCount, out int mLinesCount)
        {
            // The whole text counts as fitting on one line, whatever size is given.
            mCharsCount = text?.Length ?? 0;
            mLinesCount = mCharsCount == 0 ? 0 : 1;
            return Measure(text, font);
        }
        public override SizeF MeasureStringExact(string text, Font font) => Measure(text, font);
        /// <summary>
        /// Font size 9 gives (int)10.8 + 1 = 11.
        /// </summary>
        public override int MeasureHeight(Font font) => (int)(font.Size * 1.2f) + 1;
        public override float MeasureHeightFloat(Font font, bool isUsingFontForPrinting = false) => font.Size * 1.2f;

        /// <summary>
        /// Stores the rectangle as the clip, and combineMode is ignored.
        /// </summary>
        public override void SetClip(Rectangle oldClip, CombineMode combineMode = CombineMode.Replace) => Clip = oldClip;
        /// <summary>
        /// The float rectangle is truncated to integers.
        /// </summary>
        public override void SetClip(RectangleF oldClip) => Clip = new Rectangle((int)oldClip.X, (int)oldClip.Y, (int)oldClip.Width, (int)oldClip.Height);
        public override void TranslateTransform(int x, int y) => Call();
        public override void TranslateTransform(float x, float y) => Call();
        public override void RotateTransform(float rotate) => Call();
        public override void Save() => Call();
        public override void Restore() => Call();
        /// <summary>
        /// Returns a new recording surface the size of the bitmap, whose records are separate from
        /// this one's.
        /// </summary>
        public override Graphics FromImage(Bitmap bitmapForGraphics) => new RecordingGraphics(bitmapForGraphics.Width, bitmapForGraphics.Height);
        public override Graphics FromImage(Image image) => new RecordingGraphics(image.Width, image.Height);
        /// <summary>
        /// Dispose does nothing, so what was recorded can still be read after the surface is used.
        /// </summary>
        public override void Dispose() { }
    }
}
