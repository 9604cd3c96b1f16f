/*
 * MPPColor is an immutable colour packed into a single int, alpha in the high byte and blue in the
 * low one. It is built through FromArgb, FromHtml or the named colours, and A, R, G and B unpack
 * the channels. MPPRGB repacks the channels with red and blue swapped for the file's layout.
 * Equality and hashing compare the whole int, alpha included, so default(MPPColor) (all bits
 * clear) is not equal to Black, which is opaque.
 */
using System;
using System.Globalization;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// An ARGB colour of the project model (bar styles, text styles, link colours), kept apart from
    /// any drawing library.
    /// </summary>
    public struct MPPColor
    {
        private readonly int m_argb;

        private MPPColor(int argb)
        {
            m_argb = argb;
        }

        /// <summary>
        /// Each channel is shifted down and masked: 0xFF336699 gives A 255, R 51, G 102, B 153.
        /// </summary>
        public byte A { get { return (byte)((m_argb >> 24) & 0xFF); } }
        public byte R { get { return (byte)((m_argb >> 16) & 0xFF); } }
        public byte G { get { return (byte)((m_argb >> 8) & 0xFF); } }
        public byte B { get { return (byte)(m_argb & 0xFF); } }

        public int ToArgb()
        {
            return m_argb;
        }

        /// <summary>
        /// The packed value the file stores: alpha, blue, green, red from the high byte down.
        /// </summary>
        public int MPPRGB()
        {
            // For 0xFF336699 the result is 0xFF996633, with red moved to the low byte.
            return (A << 24) | (B << 16) | (G << 8) | R;
        }

        public static MPPColor FromArgb(int argb)
        {
            return new MPPColor(argb);
        }

        public static MPPColor FromArgb(int red, int green, int blue)
        {
            return FromArgb(255, red, green, blue);
        }

        public static MPPColor FromArgb(int alpha, int red, int green, int blue)
        {
            // Each part is masked to 8 bits, so an out-of-range channel wraps instead of throwing:
            // red 300 becomes 44.
            return new MPPColor(((alpha & 0xFF) << 24) | ((red & 0xFF) << 16) | ((green & 0xFF) << 8) | (blue & 0xFF));
        }

        /// <summary>
        /// "#RRGGBB", "#AARRGGBB" or "#RGB".
        /// </summary>
        public static MPPColor FromHtml(string html)
        {
            // Null becomes empty text, and every leading '#' is removed; empty text makes
            // Int32.Parse throw FormatException.
            string hex = (html ?? "").Trim().TrimStart('#');
            if (hex.Length == 3)
                hex = new string(new[] { hex[0], hex[0], hex[1], hex[1], hex[2], hex[2] });
            int value = Int32.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            // Only eight digits keep their own alpha; any other length is ORed with opaque alpha,
            // so "FF00AA" gives 0xFFFF00AA, and more than eight digits overflow in Int32.Parse.
            return hex.Length == 8 ? new MPPColor(value) : new MPPColor(unchecked((int)0xFF000000) | value);
        }

        /// <summary>
        /// Eight hex digits, alpha first, without the "#" that FromHtml takes before them.
        /// </summary>
        public static string ToHtml(MPPColor color)
        {
            // Prefixing "#" to this result and passing it to FromHtml gives back an equal colour.
            return color.ToArgb().ToString("X8", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The named colours go through the three-argument FromArgb, so each one has alpha 255.
        /// </summary>
        public static MPPColor Black { get { return FromArgb(0, 0, 0); } }
        public static MPPColor White { get { return FromArgb(255, 255, 255); } }
        public static MPPColor Red { get { return FromArgb(255, 0, 0); } }
        public static MPPColor Lime { get { return FromArgb(0, 255, 0); } }
        public static MPPColor Blue { get { return FromArgb(0, 0, 255); } }
        public static MPPColor Yellow { get { return FromArgb(255, 255, 0); } }
        public static MPPColor Aqua { get { return FromArgb(0, 255, 255); } }
        public static MPPColor Fuchsia { get { return FromArgb(255, 0, 255); } }
        public static MPPColor Maroon { get { return FromArgb(128, 0, 0); } }
        public static MPPColor Green { get { return FromArgb(0, 128, 0); } }
        public static MPPColor Navy { get { return FromArgb(0, 0, 128); } }
        public static MPPColor Olive { get { return FromArgb(128, 128, 0); } }
        public static MPPColor Teal { get { return FromArgb(0, 128, 128); } }
        public static MPPColor Purple { get { return FromArgb(128, 0, 128); } }
        public static MPPColor Gray { get { return FromArgb(128, 128, 128); } }
        public static MPPColor Silver { get { return FromArgb(192, 192, 192); } }

        /// <summary>
        /// Task bar colours of the ribbon's Gantt style presets, one a style button: a light tint of
        /// the preset's link colour.
        /// </summary>
        public static MPPColor SStyleButton1 { get { return FromArgb(146, 189, 233); } }
        public static MPPColor SStyleButton2 { get { return FromArgb(156, 138, 193); } }
        public static MPPColor SStyleButton3 { get { return FromArgb(140, 136, 164); } }
        public static MPPColor SStyleButton4 { get { return FromArgb(137, 159, 196); } }
        public static MPPColor SStyleButton5 { get { return FromArgb(165, 165, 165); } }
        public static MPPColor SStyleButton6 { get { return FromArgb(127, 171, 202); } }
        public static MPPColor SStyleButton7 { get { return FromArgb(140, 205, 220); } }
        public static MPPColor SStyleButton8 { get { return FromArgb(127, 161, 210); } }
        public static MPPColor SStyleButton9 { get { return FromArgb(127, 159, 199); } }
        public static MPPColor SStyleButton10 { get { return FromArgb(127, 158, 212); } }
        public static MPPColor SStyleButton11 { get { return FromArgb(231, 178, 127); } }
        public static MPPColor SStyleButton12 { get { return FromArgb(127, 171, 190); } }

        public override bool Equals(object obj)
        {
            // The whole packed int is compared, so two colours with the same RGB but different
            // alpha are unequal.
            return obj is MPPColor && ((MPPColor)obj).m_argb == m_argb;
        }

        public override int GetHashCode()
        {
            return m_argb;
        }

        public static bool operator ==(MPPColor c1, MPPColor c2)
        {
            return c1.m_argb == c2.m_argb;
        }

        public static bool operator !=(MPPColor c1, MPPColor c2)
        {
            return c1.m_argb != c2.m_argb;
        }

        public override string ToString()
        {
            // The output has the form "#AARRGGBB", which FromHtml reads back unchanged.
            return "#" + m_argb.ToString("X8", CultureInfo.InvariantCulture);
        }
    }
}
