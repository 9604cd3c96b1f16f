/*
 * Holds a colour as one int with alpha in the top byte, then red, green and blue, and reads each
 * channel back by shifting and casting to a byte. The four-argument FromArgb and the overloads
 * built on it check that every channel is within 0–255 and throw otherwise, while FromArgb(int)
 * takes any int. Named colours are shared static instances, and equality, the operators and the
 * hash all use the packed int, so a built colour equals a named one with the same bits.
 */
using System;

namespace AlveTra.PseudoDrawing
{
    /// <summary>
    /// A 32-bit ARGB colour. Colours are immutable and compare by value.
    /// </summary>
    public sealed class Color : IEquatable<Color>
    {
        private readonly int argb;

        private Color(int argb)
        {
            this.argb = argb;
        }

        /// <summary>
        /// Shifting a negative argb fills with sign bits, but the byte cast keeps only the low
        /// eight: for CornflowerBlue, 0xFF6495ED, A is 255, R 100, G 149 and B 237.
        /// </summary>
        public byte A => (byte)(argb >> 24);
        public byte R => (byte)(argb >> 16);
        public byte G => (byte)(argb >> 8);
        public byte B => (byte)argb;

        public int ToArgb() => argb;

        /// <summary>
        /// Every int is a valid packed colour, so no check is made here.
        /// </summary>
        public static Color FromArgb(int argb) => new Color(argb);

        public static Color FromArgb(int alpha, Color baseColor) => FromArgb(alpha, baseColor.R, baseColor.G, baseColor.B);

        public static Color FromArgb(int red, int green, int blue) => FromArgb(255, red, green, blue);

        public static Color FromArgb(int alpha, int red, int green, int blue)
        {
            CheckByte(alpha, nameof(alpha));
            CheckByte(red, nameof(red));
            CheckByte(green, nameof(green));
            CheckByte(blue, nameof(blue));
            // The checks keep each value within eight bits, so the shifted fields never overlap;
            // an alpha of 128 or more sets the sign bit. FromArgb(255, 100, 149, 237) gives
            // 0xFF6495ED and equals CornflowerBlue.
            return new Color(alpha << 24 | red << 16 | green << 8 | blue);
        }

        private static void CheckByte(int value, string name)
        {
            // Both bounds are allowed: 255 passes, while 256 and -1 throw.
            if (value < 0 || value > 255)
            {
                throw new ArgumentException("Value of '" + value + "' is not valid for '" + name + "'. '" + name + "' should be greater than or equal to 0 and less than or equal to 255.");
            }
        }

        /// <summary>
        /// The lightness of the HSL model: the mean of the largest and smallest of R, G and B, from 0 to 1.
        /// </summary>
        public float GetBrightness()
        {
            int max = Math.Max(R, Math.Max(G, B));
            int min = Math.Min(R, Math.Min(G, B));
            // 510 is twice 255, so the mean lands in 0 to 1: red has max 255 and min 0, giving
            // 0.5; white gives 1 and black 0.
            return (max + min) / 510f;
        }

        /// <summary>
        /// Transparent keeps white's RGB with alpha 0, so it does not equal FromArgb(0, 0, 0, 0).
        /// </summary>
        public static Color Transparent { get; } = new Color(0x00FFFFFF);
        /// <summary>
        /// Hex values above int.MaxValue are uint constants; unchecked lets the cast keep their
        /// bits as a negative int.
        /// </summary>
        public static Color Aqua { get; } = new Color(unchecked((int)0xFF00FFFF));
        public static Color Black { get; } = new Color(unchecked((int)0xFF000000));
        public static Color Blue { get; } = new Color(unchecked((int)0xFF0000FF));
        public static Color Brown { get; } = new Color(unchecked((int)0xFFA52A2A));
        public static Color CornflowerBlue { get; } = new Color(unchecked((int)0xFF6495ED));
        public static Color DarkGray { get; } = new Color(unchecked((int)0xFFA9A9A9));
        public static Color DarkGreen { get; } = new Color(unchecked((int)0xFF006400));
        public static Color DarkSlateGray { get; } = new Color(unchecked((int)0xFF2F4F4F));
        public static Color DimGray { get; } = new Color(unchecked((int)0xFF696969));
        public static Color Fuchsia { get; } = new Color(unchecked((int)0xFFFF00FF));
        public static Color Gainsboro { get; } = new Color(unchecked((int)0xFFDCDCDC));
        public static Color Gray { get; } = new Color(unchecked((int)0xFF808080));
        public static Color Green { get; } = new Color(unchecked((int)0xFF008000));
        public static Color Lavender { get; } = new Color(unchecked((int)0xFFE6E6FA));
        public static Color LightCyan { get; } = new Color(unchecked((int)0xFFE0FFFF));
        public static Color LightGray { get; } = new Color(unchecked((int)0xFFD3D3D3));
        public static Color LightPink { get; } = new Color(unchecked((int)0xFFFFB6C1));
        public static Color Lime { get; } = new Color(unchecked((int)0xFF00FF00));
        public static Color Maroon { get; } = new Color(unchecked((int)0xFF800000));
        public static Color Navy { get; } = new Color(unchecked((int)0xFF000080));
        public static Color Olive { get; } = new Color(unchecked((int)0xFF808000));
        public static Color OrangeRed { get; } = new Color(unchecked((int)0xFFFF4500));
        public static Color Pink { get; } = new Color(unchecked((int)0xFFFFC0CB));
        public static Color Purple { get; } = new Color(unchecked((int)0xFF800080));
        public static Color Red { get; } = new Color(unchecked((int)0xFFFF0000));
        public static Color Silver { get; } = new Color(unchecked((int)0xFFC0C0C0));
        public static Color Teal { get; } = new Color(unchecked((int)0xFF008080));
        public static Color White { get; } = new Color(unchecked((int)0xFFFFFFFF));
        public static Color WhiteSmoke { get; } = new Color(unchecked((int)0xFFF5F5F5));
        public static Color Yellow { get; } = new Color(unchecked((int)0xFFFFFF00));

        /// <summary>
        /// Two nulls are equal and null never equals a colour, without calling Equals on null.
        /// </summary>
        public static bool operator ==(Color left, Color right) => left is null ? right is null : left.Equals(right);
        public static bool operator !=(Color left, Color right) => !(left == right);

        public bool Equals(Color other) => other is not null && argb == other.argb;
        public override bool Equals(object obj) => obj is Color c && argb == c.argb;
        public override int GetHashCode() => argb;
        public override string ToString() => "Color [A=" + A + ", R=" + R + ", G=" + G + ", B=" + B + "]";
    }

    public static class SystemColors
    {
        /// <summary>
        /// Each read builds a new instance, but it compares equal to every other read.
        /// </summary>
        public static Color Control => Color.FromArgb(unchecked((int)0xFFF0F0F0));
        public static Color Window => Color.White;
    }
}
