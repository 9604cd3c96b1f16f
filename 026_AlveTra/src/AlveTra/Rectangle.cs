/*
 * Defines an integer rectangle as a mutable value type stored as X, Y, Width and Height, with
 * Right and Bottom as exclusive edges. Containment counts the left and top edges as inside and the
 * right and bottom edges as outside. Intersect, Inflate, Offset and the Location and Size setters
 * change the value in place, so they act on a local or a field, not on a copy read from a
 * property. RectangleF converts from it implicitly.
 */
using System;
using AlveTra.PseudoDrawing;

namespace AlveTra
{
    public struct Rectangle : IEquatable<Rectangle>
    {
        public static readonly Rectangle Empty = new Rectangle();

        public Rectangle(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Truncates each value to a whole number.
        /// </summary>
        public Rectangle(float x, float y, float width, float height) : this((int)x, (int)y, (int)width, (int)height) { }

        public Rectangle(Point location, Size size) : this(location.X, location.Y, size.Width, size.Height) { }

        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }

        public int Left => X;
        public int Top => Y;
        public int Right => X + Width;
        public int Bottom => Y + Height;

        public Point Location
        {
            get => new Point(X, Y);
            set { X = value.X; Y = value.Y; }
        }

        public Size Size
        {
            get => new Size(Width, Height);
            set { Width = value.Width; Height = value.Height; }
        }

        /// <summary>
        /// Empty only when all four values are zero, so a zero-size rectangle away from the origin,
        /// such as (5, 5, 0, 0), is not empty.
        /// </summary>
        public bool IsEmpty => X == 0 && Y == 0 && Width == 0 && Height == 0;

        /// <summary>
        /// Right and bottom are exclusive: FromLTRB(2, 3, 10, 8) gives width 8 and height 5. A
        /// right edge left of the left edge gives a negative width.
        /// </summary>
        public static Rectangle FromLTRB(int left, int top, int right, int bottom) => new Rectangle(left, top, right - left, bottom - top);

        /// <summary>
        /// Half-open: for (0, 0, 10, 10), the point (9, 9) is inside and (10, 0) is not. A zero or
        /// negative width contains nothing.
        /// </summary>
        public bool Contains(int x, int y) => X <= x && x < X + Width && Y <= y && y < Y + Height;
        public bool Contains(Point pt) => Contains(pt.X, pt.Y);
        public bool Contains(Rectangle rect) => X <= rect.X && rect.X + rect.Width <= X + Width && Y <= rect.Y && rect.Y + rect.Height <= Y + Height;

        /// <summary>
        /// The comparisons are strict, so rectangles that only share an edge, such as (0, 0, 10,
        /// 10) and (10, 0, 5, 5), do not intersect.
        /// </summary>
        public bool IntersectsWith(Rectangle rect) => rect.X < X + Width && X < rect.X + rect.Width && rect.Y < Y + Height && Y < rect.Y + rect.Height;

        /// <summary>
        /// Touching rectangles give a zero-width or zero-height result rather than Empty: (0, 0,
        /// 10, 10) and (10, 0, 5, 5) give (10, 0, 0, 5). Only a gap gives Empty.
        /// </summary>
        public static Rectangle Intersect(Rectangle a, Rectangle b)
        {
            int x1 = Math.Max(a.X, b.X);
            int x2 = Math.Min(a.X + a.Width, b.X + b.Width);
            int y1 = Math.Max(a.Y, b.Y);
            int y2 = Math.Min(a.Y + a.Height, b.Y + b.Height);
            if (x2 >= x1 && y2 >= y1)
            {
                return new Rectangle(x1, y1, x2 - x1, y2 - y1);
            }
            return Empty;
        }

        /// <summary>
        /// Replaces this value with the overlap, or with Empty when the two are apart.
        /// </summary>
        public void Intersect(Rectangle rect) => this = Intersect(rect, this);

        /// <summary>
        /// Always spans both inputs, Empty ones included, so a union with Empty reaches back to the
        /// origin: (5, 5, 2, 2) with Empty gives (0, 0, 7, 7).
        /// </summary>
        public static Rectangle Union(Rectangle a, Rectangle b)
        {
            int x1 = Math.Min(a.X, b.X);
            int x2 = Math.Max(a.X + a.Width, b.X + b.Width);
            int y1 = Math.Min(a.Y, b.Y);
            int y2 = Math.Max(a.Y + a.Height, b.Y + b.Height);
            return new Rectangle(x1, y1, x2 - x1, y2 - y1);
        }

        /// <summary>
        /// Moves each side outward, so each dimension grows by twice the amount: (10, 10, 20, 20)
        /// inflated by 2, 3 becomes (8, 7, 24, 26). Negative amounts shrink it.
        /// </summary>
        public void Inflate(int width, int height)
        {
            X -= width;
            Y -= height;
            Width += 2 * width;
            Height += 2 * height;
        }

        public void Offset(int x, int y)
        {
            X += x;
            Y += y;
        }

        public static bool operator ==(Rectangle left, Rectangle right) => left.X == right.X && left.Y == right.Y && left.Width == right.Width && left.Height == right.Height;
        public static bool operator !=(Rectangle left, Rectangle right) => !(left == right);

        public bool Equals(Rectangle other) => this == other;
        public override bool Equals(object obj) => obj is Rectangle r && this == r;
        public override int GetHashCode() => HashCode.Combine(X, Y, Width, Height);
        public override string ToString() => "{X=" + X + ",Y=" + Y + ",Width=" + Width + ",Height=" + Height + "}";
    }
}
