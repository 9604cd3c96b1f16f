// Stands in for Nevron.Nov.Graphics.NColor and NFont: a packed ARGB colour and a font description.
namespace Nevron.Nov.Graphics
{
    public struct NColor
    {
        public NColor(byte r, byte g, byte b) : this(255, r, g, b)
        {
        }

        public NColor(byte a, byte r, byte g, byte b)
        {
            ColorInt = ((uint)a << 24) | ((uint)r << 16) | ((uint)g << 8) | b;
            Palette = null;
        }

        public uint ColorInt;
        public NColorPalette Palette;

        public byte A
        {
            get { return (byte)(ColorInt >> 24); }
        }

        public byte R
        {
            get { return (byte)(ColorInt >> 16); }
        }

        public byte G
        {
            get { return (byte)(ColorInt >> 8); }
        }

        public byte B
        {
            get { return (byte)ColorInt; }
        }

        public static readonly NColor Black = new NColor(0, 0, 0);
        public static readonly NColor White = new NColor(255, 255, 255);
        public static readonly NColor Transparent = new NColor(0, 0, 0, 0);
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
