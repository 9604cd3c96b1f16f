/*
 * Carries the graphics surface and clip rectangle given to paint handlers; both stay settable
 * after construction.
 */
using AlveTra.PseudoDrawing;

namespace AlveTra
{
    public class PaintEventArgs
    {
        public PaintEventArgs(Graphics graphics, Rectangle rectangle)
        {
            ClipRectangle = rectangle;
            Graphics = graphics;
        }

        public Rectangle ClipRectangle { get; set; }

        public Graphics Graphics { get; set; }
    }
}
