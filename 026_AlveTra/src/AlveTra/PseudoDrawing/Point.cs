/*
 * Defines integer and float 2-D points as mutable value types. Offset and the setters change the
 * point in place, so changing a copy, such as one read from a property, leaves the source
 * unchanged. Point widens implicitly to PointF, while going back to Point needs Round, Truncate or
 * Ceiling to choose the rounding. Adding or subtracting a size shifts the point by its width and
 * height.
 */
using System;

namespace AlveTra.PseudoDrawing
{
    public struct Point : IEquatable<Point>
    {
        public static readonly Point Empty = new Point();

        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; set; }
        public int Y { get; set; }

        /// <summary>
        /// True only at the origin, so Empty and new Point(0, 0) both count as empty.
        /// </summary>
        public bool IsEmpty => X == 0 && Y == 0;

        public void Offset(int dx, int dy)
        {
            X += dx;
            Y += dy;
        }

        /// <summary>
        /// Math.Round rounds halves to even by default, so 2.5 gives 2 and 3.5 gives 4. Truncate
        /// goes toward zero, so -1.7 gives -1. Ceiling goes up, so 1.2 gives 2 and -1.7 gives -1.
        /// </summary>
        public static Point Round(PointF value) => new Point((int)Math.Round(value.X), (int)Math.Round(value.Y));
        public static Point Truncate(PointF value) => new Point((int)value.X, (int)value.Y);
        public static Point Ceiling(PointF value) => new Point((int)Math.Ceiling(value.X), (int)Math.Ceiling(value.Y));

        public static Point operator +(Point pt, Size sz) => new Point(pt.X + sz.Width, pt.Y + sz.Height);
        public static Point operator -(Point pt, Size sz) => new Point(pt.X - sz.Width, pt.Y - sz.Height);
        public static bool operator ==(Point left, Point right) => left.X == right.X && left.Y == right.Y;
        public static bool operator !=(Point left, Point right) => !(left == right);

        /// <summary>
        /// Implicit because every int fits a float, though ints above 2^24 can lose precision.
        /// </summary>
        public static implicit operator PointF(Point p) => new PointF(p.X, p.Y);

        public bool Equals(Point other) => this == other;
        public override bool Equals(object obj) => obj is Point p && this == p;
        public override int GetHashCode() => HashCode.Combine(X, Y);
        public override string ToString() => "{X=" + X + ",Y=" + Y + "}";
    }

    public struct PointF : IEquatable<PointF>
    {
        public static readonly PointF Empty = new PointF();

        public PointF(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; set; }
        public float Y { get; set; }

        public bool IsEmpty => X == 0f && Y == 0f;

        public void Offset(float dx, float dy)
        {
            X += dx;
            Y += dy;
        }

        public static PointF operator +(PointF pt, SizeF sz) => new PointF(pt.X + sz.Width, pt.Y + sz.Height);
        public static PointF operator -(PointF pt, SizeF sz) => new PointF(pt.X - sz.Width, pt.Y - sz.Height);
        /// <summary>
        /// Compares exactly, so 0.1f + 0.2f need not equal 0.3f, and a NaN coordinate never
        /// compares equal, not even to itself.
        /// </summary>
        public static bool operator ==(PointF left, PointF right) => left.X == right.X && left.Y == right.Y;
        public static bool operator !=(PointF left, PointF right) => !(left == right);

        public bool Equals(PointF other) => this == other;
        public override bool Equals(object obj) => obj is PointF p && this == p;
        public override int GetHashCode() => HashCode.Combine(X, Y);
        public override string ToString() => "{X=" + X + ", Y=" + Y + "}";
    }
}
