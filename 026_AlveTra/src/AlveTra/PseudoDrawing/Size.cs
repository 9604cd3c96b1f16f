/*
 * Defines integer and float sizes as mutable value types that pair with Point and PointF. Width
 * and height are stored as given, negatives included, and arithmetic works side by side. Size
 * widens implicitly to SizeF, and Ceiling is the way back, rounding each side up so a fractional
 * measurement never shrinks. Equality compares both sides exactly and agrees with GetHashCode.
 */
using System;

namespace AlveTra.PseudoDrawing
{
    public struct Size : IEquatable<Size>
    {
        public static readonly Size Empty = new Size();

        public Size(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; set; }
        public int Height { get; set; }

        public bool IsEmpty => Width == 0 && Height == 0;

        /// <summary>
        /// Rounds each side up, so 10.1 by 12.0 becomes 11 by 12. Negative values move toward zero,
        /// so -0.5 gives 0.
        /// </summary>
        public static Size Ceiling(SizeF value) => new Size((int)Math.Ceiling(value.Width), (int)Math.Ceiling(value.Height));

        public static Size operator +(Size sz1, Size sz2) => new Size(sz1.Width + sz2.Width, sz1.Height + sz2.Height);
        /// <summary>
        /// The result can go negative: 3x4 minus 5x1 gives -2x3, and nothing clamps it.
        /// </summary>
        public static Size operator -(Size sz1, Size sz2) => new Size(sz1.Width - sz2.Width, sz1.Height - sz2.Height);
        public static bool operator ==(Size left, Size right) => left.Width == right.Width && left.Height == right.Height;
        public static bool operator !=(Size left, Size right) => !(left == right);

        public static implicit operator SizeF(Size s) => new SizeF(s.Width, s.Height);

        public bool Equals(Size other) => this == other;
        public override bool Equals(object obj) => obj is Size s && this == s;
        public override int GetHashCode() => HashCode.Combine(Width, Height);
        public override string ToString() => "{Width=" + Width + ", Height=" + Height + "}";
    }

    public struct SizeF : IEquatable<SizeF>
    {
        public static readonly SizeF Empty = new SizeF();

        public SizeF(float width, float height)
        {
            Width = width;
            Height = height;
        }

        public float Width { get; set; }
        public float Height { get; set; }

        /// <summary>
        /// Empty only when both sides are zero. A zero-width size with a nonzero height is not
        /// empty here, whereas RectangleF.IsEmpty counts any non-positive side as empty.
        /// </summary>
        public bool IsEmpty => Width == 0f && Height == 0f;

        public static SizeF operator +(SizeF sz1, SizeF sz2) => new SizeF(sz1.Width + sz2.Width, sz1.Height + sz2.Height);
        public static SizeF operator -(SizeF sz1, SizeF sz2) => new SizeF(sz1.Width - sz2.Width, sz1.Height - sz2.Height);
        public static bool operator ==(SizeF left, SizeF right) => left.Width == right.Width && left.Height == right.Height;
        public static bool operator !=(SizeF left, SizeF right) => !(left == right);

        public bool Equals(SizeF other) => this == other;
        public override bool Equals(object obj) => obj is SizeF s && this == s;
        public override int GetHashCode() => HashCode.Combine(Width, Height);
        public override string ToString() => "{Width=" + Width + ", Height=" + Height + "}";
    }
}
