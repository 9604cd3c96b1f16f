/*
 * Carries OxyPlot's drawing calls over to the Graphics passed to SetGraphicsTarget, turning
 * OxyPlot rectangles, points and colours into float geometry and ARGB colours. SetGraphicsTarget
 * has to run before any draw or measure call, because g is null until then. Each shape sets
 * anti-aliasing from OxyPlot's edge rendering mode, fills before it strokes, and skips an
 * invisible colour or a thickness of zero or less. Text is measured and drawn with the same scaled
 * font and the same rounding, so the layout OxyPlot computes from MeasureText matches what
 * DrawText paints.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OxyPlot;
using AlveTra;
using AlveTra.PseudoDrawing;
using HorizontalAlignment = OxyPlot.HorizontalAlignment;

namespace PrileFen.Reports.NewVisualReports.VisualElements
{
    /// <summary>
    /// Renders OxyPlot models on the drawing layer's Graphics, so charts print and preview on
    /// every platform. Clipping follows the surface's state stack: each pushed clip saves the
    /// state and narrows the clip, each pop restores it.
    /// </summary>
    public class CPGraphicsRenderContext : RenderContextBase
    {
        /// <summary>
        /// Every font size is multiplied by this factor, so an OxyPlot size of 10 is drawn at 8.
        /// </summary>
        private const float FontsizeFactor = 0.8f;

        private Graphics g;
        /// <summary>
        /// Counts the PushClip calls not yet matched by PopClip, and ClipCount reports it back to
        /// OxyPlot.
        /// </summary>
        private int clipCount;

        public void SetGraphicsTarget(Graphics graphics)
        {
            g = graphics;
        }

        public override int ClipCount
        {
            get { return clipCount; }
        }

        public override void DrawEllipse(OxyRect rect, OxyColor fill, OxyColor stroke, double thickness, EdgeRenderingMode edgeRenderingMode)
        {
            // The smoothing mode is set on the shared Graphics at each call and stays in effect
            // until the next draw call sets it again.
            g.SmoothingMode = ShouldUseAntiAliasingForEllipse(edgeRenderingMode) ? SmoothingMode.AntiAlias : SmoothingMode.HighSpeed;
            if (fill.IsVisible())
                g.FillEllipse(new SolidBrush(ToColor(fill)), (float)rect.Left, (float)rect.Top, (float)rect.Width, (float)rect.Height);
            if (stroke.IsVisible() && thickness > 0)
                g.DrawEllipse(new Pen(ToColor(stroke), (float)thickness), (float)rect.Left, (float)rect.Top, (float)rect.Width, (float)rect.Height);
        }

        public override void DrawLine(IList<ScreenPoint> points, OxyColor stroke, double thickness, EdgeRenderingMode edgeRenderingMode, double[] dashArray, LineJoin lineJoin)
        {
            // Fewer than two points cannot form a segment, so nothing is drawn.
            if (stroke.IsInvisible() || thickness <= 0 || points.Count < 2)
                return;
            g.SmoothingMode = ShouldUseAntiAliasingForLine(edgeRenderingMode, points) ? SmoothingMode.AntiAlias : SmoothingMode.HighSpeed;
            g.DrawLines(CreatePen(stroke, thickness, dashArray), ToPoints(points));
        }

        public override void DrawPolygon(IList<ScreenPoint> points, OxyColor fill, OxyColor stroke, double thickness, EdgeRenderingMode edgeRenderingMode, double[] dashArray, LineJoin lineJoin)
        {
            if (points.Count < 2)
                return;
            g.SmoothingMode = ShouldUseAntiAliasingForLine(edgeRenderingMode, points) ? SmoothingMode.AntiAlias : SmoothingMode.HighSpeed;
            PointF[] pts = ToPoints(points);
            // The fill is drawn first so that the outline lies on top of it.
            if (fill.IsVisible())
                g.FillPolygon(new SolidBrush(ToColor(fill)), pts);
            if (stroke.IsVisible() && thickness > 0)
                g.DrawPolygon(CreatePen(stroke, thickness, dashArray), pts);
        }

        public override void DrawRectangle(OxyRect rect, OxyColor fill, OxyColor stroke, double thickness, EdgeRenderingMode edgeRenderingMode)
        {
            g.SmoothingMode = ShouldUseAntiAliasingForRect(edgeRenderingMode) ? SmoothingMode.AntiAlias : SmoothingMode.HighSpeed;
            var r = new RectangleF((float)rect.Left, (float)rect.Top, (float)rect.Width, (float)rect.Height);
            if (fill.IsVisible())
                g.FillRectangle(new SolidBrush(ToColor(fill)), r);
            if (stroke.IsVisible() && thickness > 0)
                g.DrawRectangle(new Pen(ToColor(stroke), (float)thickness), r);
        }

        /// <summary>
        /// The text is placed by moving the origin to the anchor point, turning it by the rotation
        /// and then shifting it by the alignment, so rotated labels keep their anchor.
        /// </summary>
        public override void DrawText(ScreenPoint p, string text, OxyColor fill, string fontFamily, double fontSize, double fontWeight, double rotate, HorizontalAlignment halign, VerticalAlignment valign, OxySize? maxSize)
        {
            if (string.IsNullOrEmpty(text) || fill.IsInvisible())
                return;
            Font font = CreateFont(fontFamily, fontSize, fontWeight);
            SizeF size = g.MeasureString(text, font);
            // Sizes are rounded up, as MeasureText does, so the box is never narrower than the
            // space OxyPlot reserved.
            float width = (float)Math.Ceiling(size.Width);
            float height = (float)Math.Ceiling(size.Height);
            if (maxSize.HasValue)
            {
                // maxSize can only shrink the layout box, never enlarge it.
                width = Math.Min(width, (float)maxSize.Value.Width);
                height = Math.Min(height, (float)maxSize.Value.Height);
            }

            // For example, a centred text 40 wide gets dx = -20, right-aligned text gets -40, and
            // left-aligned text gets 0.
            float dx = halign == HorizontalAlignment.Center ? -width / 2 : halign == HorizontalAlignment.Right ? -width : 0;
            float dy = valign == VerticalAlignment.Middle ? -height / 2 : valign == VerticalAlignment.Bottom ? -height : 0;

            // Save and Restore bracket the two translations and the rotation, so the next draw
            // starts from the untransformed origin. The pair is balanced within this call, so the
            // clip stack is left as it was.
            g.Save();
            g.TranslateTransform((float)p.X, (float)p.Y);
            if (Math.Abs(rotate) > double.Epsilon)
                g.RotateTransform((float)rotate);
            g.TranslateTransform(dx, dy);
            g.DrawString(text, font, new SolidBrush(ToColor(fill)), new RectangleF(0, 0, width, height), new StringFormat());
            g.Restore();
        }

        public override OxySize MeasureText(string text, string fontFamily, double fontSize, double fontWeight)
        {
            if (string.IsNullOrEmpty(text))
                return OxySize.Empty;
            // This uses the same font factor and rounding as DrawText, so measured sizes match
            // drawn ones.
            SizeF size = g.MeasureString(text, CreateFont(fontFamily, fontSize, fontWeight));
            return new OxySize(Math.Ceiling(size.Width), Math.Ceiling(size.Height));
        }

        public override void PushClip(OxyRect clippingRectangle)
        {
            // The state is saved before the clip is set, so the Restore in PopClip brings back the
            // state from before this push.
            g.Save();
            g.SetClip(new RectangleF((float)clippingRectangle.Left, (float)clippingRectangle.Top, (float)clippingRectangle.Width, (float)clippingRectangle.Height));
            clipCount++;
        }

        public override void PopClip()
        {
            // A pop without a matching push would restore a state that PushClip never saved. It
            // throws and leaves the counter unchanged.
            if (clipCount == 0)
                throw new InvalidOperationException("Unbalanced call to PopClip.");
            g.Restore();
            clipCount--;
        }

        private static Font CreateFont(string fontFamily, double fontSize, double fontWeight)
        {
            // A null family falls back to Arial. A weight of 700 or more is bold and anything
            // lighter is regular, so 600 gives Regular. Size 12 becomes 9.6.
            return new Font(fontFamily ?? "Arial", (float)fontSize * FontsizeFactor, fontWeight >= 700 ? FontStyle.Bold : FontStyle.Regular);
        }

        private static Pen CreatePen(OxyColor stroke, double thickness, double[] dashArray)
        {
            var pen = new Pen(ToColor(stroke), (float)thickness);
            // A null or empty dash array leaves a solid pen. Otherwise the dash lengths are passed
            // on unchanged, only converted to float.
            if (dashArray != null && dashArray.Length > 0)
            {
                pen.DashStyle = DashStyle.Custom;
                pen.DashPattern = dashArray.Select(d => (float)d).ToArray();
            }
            return pen;
        }

        private static PointF[] ToPoints(IList<ScreenPoint> points)
        {
            return points.Select(p => new PointF((float)p.X, (float)p.Y)).ToArray();
        }

        private static Color ToColor(OxyColor c)
        {
            // The alpha channel is carried over, so translucent OxyPlot colours stay translucent.
            return Color.FromArgb(c.A, c.R, c.G, c.B);
        }
    }
}
