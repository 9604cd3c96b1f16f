using System;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// The 16-colour palette of the file format and colour helpers for drawing.
    /// </summary>
    public static class MPPColors
    {
        private static readonly MPPColor[] Palette =
        {
            MPPColor.Black, MPPColor.Red, MPPColor.Yellow, MPPColor.Lime,
            MPPColor.Aqua, MPPColor.Blue, MPPColor.Fuchsia, MPPColor.White,
            MPPColor.Maroon, MPPColor.Green, MPPColor.Olive, MPPColor.Navy,
            MPPColor.Purple, MPPColor.Teal, MPPColor.Gray, MPPColor.Silver
        };

        /// <summary>
        /// An ARGB value when isRGB is set, else a palette index; an index outside the palette
        /// (16 is "automatic") gives black.
        /// </summary>
        public static MPPColor GetColor(int color, bool isRGB = false)
        {
            if (isRGB)
                return MPPColor.FromArgb(color);
            if (color >= 0 && color < Palette.Length)
                return Palette[color];
            return MPPColor.Black;
        }

        /// <summary>
        /// Black or white, whichever reads better on the colour.
        /// </summary>
        public static MPPColor ContrastingColor(MPPColor color)
        {
            double luminance = (0.299 * color.R + 0.587 * color.G + 0.114 * color.B) / 255;
            return luminance > 0.5 ? MPPColor.Black : MPPColor.White;
        }

        /// <summary>
        /// Lightens (factor above 0) or darkens (below 0) the colour; factor runs from -1 to 1.
        /// </summary>
        public static MPPColor ChangeColorBrightness(MPPColor color, float factor)
        {
            float red = color.R;
            float green = color.G;
            float blue = color.B;
            if (factor < 0)
            {
                factor = 1 + factor;
                red *= factor;
                green *= factor;
                blue *= factor;
            }
            else
            {
                red = (255 - red) * factor + red;
                green = (255 - green) * factor + green;
                blue = (255 - blue) * factor + blue;
            }
            return MPPColor.FromArgb(color.A, (int)red, (int)green, (int)blue);
        }
    }
}
