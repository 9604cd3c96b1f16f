using System;

namespace AlveTra.PseudoDrawing
{
    public class Pen : IDisposable
    {
        public Pen(Color color) : this(color, 1f) { }

        public Pen(Brush brush, float width) : this(brush.Color, width) { }

        public Pen(Color color, float width)
        {
            Color = color;
            Width = width;
        }

        public Color Color { get; set; }
        public float Width { get; set; }
        public DashStyle DashStyle { get; set; } = DashStyle.Solid;

        /// <summary>
        /// Lengths of the dashes and gaps in turn; null draws the line by its DashStyle.
        /// </summary>
        public float[] DashPattern { get; set; }

        public void Dispose() { }
    }

    /// <summary>
    /// One-wide pens of the named colours; each call gives a new pen, so changing it changes no other.
    /// </summary>
    public static class Pens
    {
        public static Pen Black => new Pen(Color.Black);
        public static Pen Blue => new Pen(Color.Blue);
        public static Pen Gray => new Pen(Color.Gray);
        public static Pen LightGray => new Pen(Color.LightGray);
        public static Pen Red => new Pen(Color.Red);
        public static Pen Silver => new Pen(Color.Silver);
        public static Pen White => new Pen(Color.White);
    }
}
