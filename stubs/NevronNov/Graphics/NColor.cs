// Stands in for Nevron.Nov.Graphics.NColor, NColorValue3F and NFont: a packed ARGB colour, its components and a font description.
namespace Nevron.Nov.Graphics
{
    public struct NColor
    {
        public NColor(byte r, byte g, byte b) : this(r, g, b, 255)
        {
        }

        public NColor(byte r, byte g, byte b, byte a)
        {
            ColorInt = ((uint)a << 24) | ((uint)r << 16) | ((uint)g << 8) | b;
            Palette = null;
        }

        public uint ColorInt;
        public NColorPalette Palette;

        public static readonly NColor Black = new NColor(0, 0, 0);
        public static readonly NColor White = new NColor(255, 255, 255);
        public static readonly NColor Transparent = new NColor(255, 255, 255, 0);

        public NColorValue3F GetRGB()
        {
            const float t = 1f / 255f;
            return new NColorValue3F(((ColorInt >> 16) & 0xFF) * t, ((ColorInt >> 8) & 0xFF) * t, (ColorInt & 0xFF) * t, ((ColorInt >> 24) & 0xFF) * t);
        }
    }

    /// <summary>Three colour components and alpha, from 0 to 1.</summary>
    public struct NColorValue3F
    {
        public NColorValue3F(float c1, float c2, float c3, float alpha)
        {
            C1 = c1;
            C2 = c2;
            C3 = c3;
            Alpha = alpha;
        }

        public float C1;
        public float C2;
        public float C3;
        public float Alpha;
    }

    public class NColorPalette
    {
    }

    public class NFont
    {
        public NFont(string name, double size)
        {
            Name = name;
            Size = size;
        }

        public string Name { get; set; }

        public double Size { get; set; }
    }
}
