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
