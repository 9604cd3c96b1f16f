// Stands in for Apple's CoreGraphics framework (points, sizes, rectangles) on this host.
using System;

namespace CoreGraphics
{
	public struct CGPoint : IEquatable<CGPoint>
	{
		public static readonly CGPoint Empty = default;

		public CGPoint (nfloat x, nfloat y)
		{
			X = x;
			Y = y;
		}

		public CGPoint (double x, double y) : this ((nfloat) x, (nfloat) y)
		{
		}

		public nfloat X { get; set; }
		public nfloat Y { get; set; }

		public bool IsEmpty => X == 0 && Y == 0;

		public static implicit operator CGPoint (System.Drawing.PointF point) => new CGPoint (point.X, point.Y);

		public static bool operator == (CGPoint l, CGPoint r) => l.X == r.X && l.Y == r.Y;
		public static bool operator != (CGPoint l, CGPoint r) => !(l == r);
		public bool Equals (CGPoint other) => this == other;
		public override bool Equals (object obj) => obj is CGPoint p && this == p;
		public override int GetHashCode () => HashCode.Combine (X, Y);
		public override string ToString () => $"{{X={X}, Y={Y}}}";
	}

	public struct CGSize : IEquatable<CGSize>
	{
		public static readonly CGSize Empty = default;

		public CGSize (nfloat width, nfloat height)
		{
			Width = width;
			Height = height;
		}

		public CGSize (double width, double height) : this ((nfloat) width, (nfloat) height)
		{
		}

		public nfloat Width { get; set; }
		public nfloat Height { get; set; }

		public bool IsEmpty => Width == 0 && Height == 0;

		public static implicit operator CGSize (System.Drawing.Size size) => new CGSize (size.Width, size.Height);

		public static bool operator == (CGSize l, CGSize r) => l.Width == r.Width && l.Height == r.Height;
		public static bool operator != (CGSize l, CGSize r) => !(l == r);
		public bool Equals (CGSize other) => this == other;
		public override bool Equals (object obj) => obj is CGSize s && this == s;
		public override int GetHashCode () => HashCode.Combine (Width, Height);
		public override string ToString () => $"{{Width={Width}, Height={Height}}}";
	}

	public struct CGRect : IEquatable<CGRect>
	{
		public static readonly CGRect Empty = default;

		public CGRect (nfloat x, nfloat y, nfloat width, nfloat height)
		{
			Location = new CGPoint (x, y);
			Size = new CGSize (width, height);
		}

		public CGRect (double x, double y, double width, double height) : this ((nfloat) x, (nfloat) y, (nfloat) width, (nfloat) height)
		{
		}

		public CGRect (CGPoint location, CGSize size)
		{
			Location = location;
			Size = size;
		}

		public CGPoint Location { get; set; }
		public CGSize Size { get; set; }

		public nfloat X { get => Location.X; set => Location = new CGPoint (value, Y); }
		public nfloat Y { get => Location.Y; set => Location = new CGPoint (X, value); }
		public nfloat Width { get => Size.Width; set => Size = new CGSize (value, Height); }
		public nfloat Height { get => Size.Height; set => Size = new CGSize (Width, value); }

		public nfloat Left => X;
		public nfloat Top => Y;
		public nfloat Right => X + Width;
		public nfloat Bottom => Y + Height;

		public bool IsEmpty => Width <= 0 || Height <= 0;

		public bool Contains (CGPoint point) => point.X >= X && point.X < Right && point.Y >= Y && point.Y < Bottom;

		public CGRect Inset (nfloat dx, nfloat dy) => new CGRect (X + dx, Y + dy, Width - 2 * dx, Height - 2 * dy);

		public void Inflate (nfloat x, nfloat y)
		{
			Location = new CGPoint (X - x, Y - y);
			Size = new CGSize (Width + 2 * x, Height + 2 * y);
		}

		public void Offset (nfloat dx, nfloat dy) => Location = new CGPoint (X + dx, Y + dy);

		// Becomes the overlap of both rectangles, or Empty where they do not meet.
		public void Intersect (CGRect rect)
		{
			nfloat left = nfloat.Max (X, rect.X), top = nfloat.Max (Y, rect.Y);
			nfloat right = nfloat.Min (Right, rect.Right), bottom = nfloat.Min (Bottom, rect.Bottom);
			this = right < left || bottom < top ? Empty : new CGRect (left, top, right - left, bottom - top);
		}

		public CGRect UnionWith (CGRect rect)
		{
			nfloat left = nfloat.Min (X, rect.X), top = nfloat.Min (Y, rect.Y);
			return new CGRect (left, top, nfloat.Max (Right, rect.Right) - left, nfloat.Max (Bottom, rect.Bottom) - top);
		}

		public static bool operator == (CGRect l, CGRect r) => l.Location == r.Location && l.Size == r.Size;
		public static bool operator != (CGRect l, CGRect r) => !(l == r);
		public bool Equals (CGRect other) => this == other;
		public override bool Equals (object obj) => obj is CGRect r && this == r;
		public override int GetHashCode () => HashCode.Combine (Location, Size);
		public override string ToString () => $"{{X={X},Y={Y},Width={Width},Height={Height}}}";
	}
}
