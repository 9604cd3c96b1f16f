using System;

namespace AlveTra.PseudoDrawing
{
    /// <summary>
    /// An off-screen image of a given size, for measuring on and for pages drawn before printing.
    /// </summary>
    public class Bitmap : Image, IDisposable
    {
        public Bitmap(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; set; }
        public int Height { get; set; }

        public void Dispose() { }
    }
}
