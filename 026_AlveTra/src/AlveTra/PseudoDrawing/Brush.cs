/*
 * Reduces every brush to one flat Color, which each subclass sets in its constructor: a solid
 * brush takes its colour, a hatch brush paints as its foreground colour and keeps its style and
 * both colours in fields, and a gradient paints as the mean of its two colours. Brushes builds a
 * new SolidBrush on each read of a property.
 */
using System;

namespace AlveTra.PseudoDrawing
{
    public class Brush : IDisposable
    {
        /// <summary>
        /// The colour a surface fills with when it paints the brush flat.
        /// </summary>
        public Color Color { get; set; }

        /// <summary>
        /// Dispose has no body; it lets brushes be used in using statements.
        /// </summary>
        public void Dispose() { }
    }

    public class SolidBrush : Brush
    {
        public SolidBrush(Color color)
        {
            Color = color;
        }
    }

    public class HatchBrush : Brush
    {
        public HatchStyle mHS;
        public Color mFore;
        public Color mBack;

        public HatchBrush(HatchStyle hatchStyle, Color foreColor, Color backColor)
        {
            mHS = hatchStyle;
            mFore = foreColor;
            mBack = backColor;
            Color = foreColor;
        }
    }

    /// <summary>
    /// A gradient from the first colour to the second; painted flat, it gives the mean of the two.
    /// </summary>
    public class LinearGradientBrush : Brush
    {
        public LinearGradientBrush(RectangleF rect, Color color1, Color color2, float angle)
        {
            // Each channel sum is at most 510, so halving keeps it within FromArgb's 0–255 check;
            // integer division truncates, so opaque red and blue give A=255, R=127, G=0, B=127.
            Color = Color.FromArgb((color1.A + color2.A) / 2, (color1.R + color2.R) / 2, (color1.G + color2.G) / 2, (color1.B + color2.B) / 2);
        }
    }

    public static class Brushes
    {
        /// <summary>
        /// Two reads of the same property return two distinct objects with equal colours.
        /// </summary>
        public static Brush Black => new SolidBrush(Color.Black);
        public static Brush Blue => new SolidBrush(Color.Blue);
        public static Brush DimGray => new SolidBrush(Color.DimGray);
        public static Brush Gainsboro => new SolidBrush(Color.Gainsboro);
        public static Brush Pink => new SolidBrush(Color.Pink);
        public static Brush Red => new SolidBrush(Color.Red);
        public static Brush White => new SolidBrush(Color.White);
        public static Brush WhiteSmoke => new SolidBrush(Color.WhiteSmoke);
    }

    public enum HatchStyle
    {
        Horizontal,
        Cross,
        ForwardDiagonal,
        BackwardDiagonal,
        DiagonalCross,
        Percent25,
        Percent30,
        Percent50,
        Percent70,
        Percent90,
        LightDownwardDiagonal,
        LightUpwardDiagonal,
        DownwardDiagonal,
        UpwardDiagonal,
        LightVertical,
        LightHorizontal,
        DarkVertical,
        DarkHorizontal,
        SmallGrid,
        LargeConfetti,
        Wave,
        OutlinedDiamond
    }
}
