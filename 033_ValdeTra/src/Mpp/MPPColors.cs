using System;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// Turns the colours the file stores into MPPColor: an index into the 16 colour palette
    /// (0 black ... 15 silver), or with the RGB flag a packed value with red in the low byte.
    /// </summary>
    public static class MPPColors
    {
        private static readonly MPPColor[] m_palette = new MPPColor[]
        {
            MPPColor.Black, MPPColor.Red, MPPColor.Yellow, MPPColor.Lime, MPPColor.Aqua, MPPColor.Blue, MPPColor.Fuchsia, MPPColor.White,
            MPPColor.Maroon, MPPColor.Green, MPPColor.Olive, MPPColor.Navy, MPPColor.Purple, MPPColor.Teal, MPPColor.Gray, MPPColor.Silver
        };

        /// <summary>
        /// A palette index; 255 is white, any other index out of the palette black.
        /// </summary>
        public static MPPColor GetColor(int color)
        {
            if (color >= 0 && color < m_palette.Length)
                return m_palette[color];
            return color == 255 ? MPPColor.White : MPPColor.Black;
        }

        public static MPPColor GetColor(int color, bool isRGB)
        {
            if (isRGB)
                return MPPColor.FromArgb(color & 0xFF, (color >> 8) & 0xFF, (color >> 16) & 0xFF);
            return GetColor(color);
        }

        /// <summary>
        /// A palette index, or auto when the index is out of the palette (16 is "automatic").
        /// </summary>
        public static MPPColor GetColor(int color, MPPColor auto)
        {
            if (color >= 0 && color < m_palette.Length)
                return m_palette[color];
            return auto;
        }

        /// <summary>
        /// Black on light colours, white on dark ones.
        /// </summary>
        public static MPPColor ContrastingColor(MPPColor color)
        {
            int brightness = (color.R * 299 + color.G * 587 + color.B * 114) / 1000;
            return brightness >= 128 ? MPPColor.Black : MPPColor.White;
        }

        /// <summary>
        /// correctionFactor from -1 (black) through 0 (unchanged) to 1 (white).
        /// </summary>
        public static MPPColor ChangeColorBrightness(MPPColor color, float correctionFactor)
        {
            float red = color.R, green = color.G, blue = color.B;
            if (correctionFactor < 0)
            {
                correctionFactor = 1 + correctionFactor;
                red *= correctionFactor;
                green *= correctionFactor;
                blue *= correctionFactor;
            }
            else
            {
                red = (255 - red) * correctionFactor + red;
                green = (255 - green) * correctionFactor + green;
                blue = (255 - blue) * correctionFactor + blue;
            }
            return MPPColor.FromArgb(color.A, (int)red, (int)green, (int)blue);
        }
    }
}
