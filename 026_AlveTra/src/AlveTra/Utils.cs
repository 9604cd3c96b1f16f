using System;
using AlveTra.PseudoDrawing;

namespace AlveTra
{
    public static class Utils
    {
        /// <summary>
        /// True when the segment from p1 to p2 touches the rectangle: an end lies inside it or the
        /// segment crosses one of its sides.
        /// </summary>
        public static bool LineIntersectsRect(PointF p1, PointF p2, RectangleF r)
        {
            if (r.Contains(p1) || r.Contains(p2))
                return true;
            PointF lt = new PointF(r.Left, r.Top), rt = new PointF(r.Right, r.Top);
            PointF lb = new PointF(r.Left, r.Bottom), rb = new PointF(r.Right, r.Bottom);
            return LineIntersectsLine(p1, p2, lt, rt) || LineIntersectsLine(p1, p2, rt, rb) ||
                   LineIntersectsLine(p1, p2, rb, lb) || LineIntersectsLine(p1, p2, lb, lt);
        }

        private static bool LineIntersectsLine(PointF a1, PointF a2, PointF b1, PointF b2)
        {
            float d = (a2.X - a1.X) * (b2.Y - b1.Y) - (a2.Y - a1.Y) * (b2.X - b1.X);
            if (d == 0)
                return false;
            float t = ((b1.X - a1.X) * (b2.Y - b1.Y) - (b1.Y - a1.Y) * (b2.X - b1.X)) / d;
            float u = ((b1.X - a1.X) * (a2.Y - a1.Y) - (b1.Y - a1.Y) * (a2.X - a1.X)) / d;
            return t >= 0 && t <= 1 && u >= 0 && u <= 1;
        }
    }
}
