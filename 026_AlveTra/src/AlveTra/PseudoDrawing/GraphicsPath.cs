using System;
using System.Collections.Generic;
using System.Linq;

namespace AlveTra.PseudoDrawing
{
    /// <summary>
    /// An outline of lines and arcs, kept as the list of its points; platforms may also build a native
    /// path beside it.
    /// </summary>
    public class GraphicsPath : IDisposable
    {
        public List<PointF> Points = new List<PointF>();

        public PointF[] PathPoints => Points.ToArray();

        public virtual void AddLine(float x1, float y1, float x2, float y2)
        {
            Points.Add(new PointF(x1, y1));
            Points.Add(new PointF(x2, y2));
        }

        public void AddLine(PointF pt1, PointF pt2) => AddLine(pt1.X, pt1.Y, pt2.X, pt2.Y);

        /// <summary>
        /// Adds the start and end points of the arc of the ellipse bounded by x, y, width, height;
        /// angles are in degrees, clockwise from the x axis.
        /// </summary>
        public virtual void AddArc(float x, float y, float width, float height, float startAngle, float sweepAngle)
        {
            Points.Add(ArcPoint(x, y, width, height, startAngle));
            Points.Add(ArcPoint(x, y, width, height, startAngle + sweepAngle));
        }

        private static PointF ArcPoint(float x, float y, float width, float height, float angle)
        {
            double a = angle * Math.PI / 180;
            return new PointF((float)(x + width / 2 * (1 + Math.Cos(a))), (float)(y + height / 2 * (1 + Math.Sin(a))));
        }

        public virtual void AddPolygon(Point[] points)
        {
            foreach (var p in points)
            {
                Points.Add(p);
            }
        }

        public virtual void AddPolygon(PointF[] points)
        {
            Points.AddRange(points);
        }

        public virtual void CloseFigure() { }

        public virtual RectangleF GetBounds()
        {
            if (Points.Count == 0)
            {
                return new RectangleF(0, 0, 0, 0);
            }
            return RectangleF.FromLTRB(Points.Min(p => p.X), Points.Min(p => p.Y), Points.Max(p => p.X), Points.Max(p => p.Y));
        }

        public virtual void Dispose() { }
    }
}
