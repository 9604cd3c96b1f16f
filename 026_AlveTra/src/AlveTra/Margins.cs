using System;

namespace AlveTra
{

    /// <summary>
    /// Mimicks the silverlight margin class
    /// </summary>
    public class Margins : ICloneable
    {
        /// <summary>
        /// The top margin.
        /// </summary>
        public int Top { get; set; }

        /// <summary>
        /// The bottom margin.
        /// </summary>
        public int Bottom { get; set; }

        /// <summary>
        /// The left margin.
        /// </summary>
        public int Left { get; set; }

        /// <summary>
        /// The right margin.
        /// </summary>
        public int Right { get; set; }

        public Margins()
        {
            Top = 0;
            Left = 0;
            Bottom = 0;
            Right = 0;
        }

        /// <summary>
        /// Argument order is left, right, top, bottom; Clone relies on it.
        /// </summary>
        public Margins(int left, int right, int top, int bottom)
        {
            Top = top;
            Left = left;
            Bottom = bottom;
            Right = right;
        }

        /// <summary>
        /// Fractions are truncated toward zero, so 10.9 becomes 10 and -0.5 becomes 0.
        /// </summary>
        public Margins(float left, float right, float top, float bottom)
        {
            Top = (int)top;
            Left = (int)left;
            Bottom = (int)bottom;
            Right = (int)right;
        }

        /// <summary>
        /// Override the existing Equals Method
        /// </summary>
        public override bool Equals(object obj)
        {
            // Only another Margins with all four sides equal compares equal; null and other types
            // give false.
            if (!(obj is Margins))
                return false;

            var castedObj = (Margins)obj;

            return castedObj.Left == this.Left && castedObj.Right == this.Right &&
                castedObj.Top == this.Top && castedObj.Bottom == this.Bottom;
        }

        /// <summary>
        /// Gives a true comparison of a Margin against Margin.of the same value.
        /// </summary>
        /// <param name="left">Left margin</param>
        /// <param name="right">Right margin</param>
        /// <returns>A bool value True or False</returns>
        public static bool operator ==(Margins left, Margins right)
        {
            // Two nulls compare equal; a null against a non-null does not.
            if (ReferenceEquals(left, right))
                return true;
            if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
                return false;

            return left.Left == right.Left && left.Right == right.Right &&
                left.Top == right.Top && left.Bottom == right.Bottom;
        }
        /// <summary>
        /// Gives a true comparison of a Margin against another Margin of a different value.
        /// </summary>
        /// <param name="left">Left margin</param>
        /// <param name="right">Right margin</param>
        /// <returns>A bool value True or False</returns>
        public static bool operator !=(Margins left, Margins right)
        {
            return !(left == right);
        }

        public override int GetHashCode()
        {
            // Every side but Left is rotated by a different amount before the XOR, so equal values
            // on different sides do not cancel; without the rotation, Left 5 and Right 5 would
            // hash to 0. The hash reads mutable properties, so a margin changed while used as a
            // dictionary key is not found again.
            return Left ^ ((Right << 13) | (int)((uint)Right >> 19)) ^
                ((Top << 26) | (int)((uint)Top >> 6)) ^ ((Bottom << 7) | (int)((uint)Bottom >> 25));
        }

        public object Clone()
        {
            // Returns a separate Margins with the same four sides, so changing one leaves the
            // other as it was.
            return new Margins(Left, Right, Top, Bottom);
        }
    }
}
