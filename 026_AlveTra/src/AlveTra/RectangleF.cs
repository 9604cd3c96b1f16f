/*
 * Defines the float rectangle with the same stored fields, exclusive right and bottom edges,
 * half-open containment and in-place mutators as Rectangle, and converts from Rectangle
 * implicitly. Unlike Rectangle it has no Union, and IsEmpty looks only at the size, not the
 * position. Equality compares the floats exactly.
 */
using System;
using AlveTra.PseudoDrawing;

namespace AlveTra
{
    public struct RectangleF : IEquatable<RectangleF>
    {
        public static readonly RectangleF Empty = new RectangleF();

        public RectangleF(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public RectangleF(PointF location, SizeF size) : this(location.X, location.Y, size.Width, size.Height) { }

        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }

        public float Left => X;
        public float Top => Y;
        public float Right => X + Width;
        public float Bottom => Y + Height;

        public PointF Location
        {
            get => new PointF(X, Y);
            set { X = value.X; Y = value.Y; }
        }

        public SizeF Size
        {
            get => new SizeF(Width, Height);
            set { Width = value.Width; Height = value.Height; }
        }

        /// <summary>
        /// Any non-positive side counts as empty wherever the rectangle sits, so (5, 5, 0, 10) is
        /// empty. A negative width from FromLTRB is also empty, as is the bounds
        /// GraphicsPath.GetBounds gives for a single point.
        /// </summary>
        public bool IsEmpty => Width <= 0 || Height <= 0;

        /// <summary>
        /// FromLTRB(1.5, 2, 4, 6) gives (1.5, 2, 2.5, 4).
        /// </summary>
        public static RectangleF FromLTRB(float left, float top, float right, float bottom) => new RectangleF(left, top, right - left, bottom - top);

        public bool Contains(float x, float y) => X <= x && x < X + Width && Y <= y && y < Y + Height;
        public bool Contains(PointF pt) => Contains(pt.X, pt.Y);
        public bool Contains(RectangleF rect) => X <= rect.X && rect.X + rect.Width <= X + Width && Y <= rect.Y && rect.Y + rect.Height <= Y + Height;

        public bool IntersectsWith(RectangleF rect) => rect.X < X + Width && X < rect.X + rect.Width && rect.Y < Y + Height && Y < rect.Y + rect.Height;

        /// <summary>
        /// As with Rectangle, inputs that touch at an edge give a zero-size result, which IsEmpty
        /// here reports as empty. A gap gives Empty.
        /// </summary>
        public static RectangleF Intersect(RectangleF a, RectangleF b)
        {
            float x1 = Math.Max(a.X, b.X);
            float x2 = Math.Min(a.X + a.Width, b.X + b.Width);
            float y1 = Math.Max(a.Y, b.Y);
            float y2 = Math.Min(a.Y + a.Height, b.Y + b.Height);
            if (x2 >= x1 && y2 >= y1)
            {
                return new RectangleF(x1, y1, x2 - x1, y2 - y1);
            }
            return Empty;
        }

        public void Intersect(RectangleF rect) => this = Intersect(rect, this);

        /// <summary>
        /// Each side moves outward, so each dimension grows by twice the amount: (0, 0, 4, 4)
        /// inflated by 0.5, 1 becomes (-0.5, -1, 5, 6).
        /// </summary>
        public void Inflate(float x, float y)
        {
            X -= x;
            Y -= y;
            Width += 2 * x;
            Height += 2 * y;
        }

        public void Offset(float x, float y)
        {
            X += x;
            Y += y;
        }

        /// <summary>
        /// Implicit because the ints become floats, and values above 2^24 can round.
        /// </summary>
        public static implicit operator RectangleF(Rectangle r) => new RectangleF(r.X, r.Y, r.Width, r.Height);

        public static bool operator ==(RectangleF left, RectangleF right) => left.X == right.X && left.Y == right.Y && left.Width == right.Width && left.Height == right.Height;
        public static bool operator !=(RectangleF left, RectangleF right) => !(left == right);

        public bool Equals(RectangleF other) => this == other;
        public override bool Equals(object obj) => obj is RectangleF r && this == r;
        public override int GetHashCode() => HashCode.Combine(X, Y, Width, Height);
        public override string ToString() => "{X=" + X + ",Y=" + Y + ",Width=" + Width + ",Height=" + Height + "}";
    }
}
