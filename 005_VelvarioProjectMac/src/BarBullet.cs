/*
 * Draws an 11×11 tinted bullet image centred on a given point, for the ends of a bar. Shapes above
 * 24 become 0, and shape 0 produces no image and leaves the frame at its default.
 */
using CoreGraphics;
using Foundation;
using AppKit;

namespace Velvario.ProjectMac
{
    public class BarBullet : NSImageView
    {
        public int shape;
        public NSColor color;
        NSImage img;

        public BarBullet(CGPoint location, int shape, int type, NSColor color)
        {
            if (shape > 24)
                shape = 0;

            this.shape = shape;
            this.color = color;

            if (shape != 0)
            {
                img = MacUtils.createColoredImage("Images/BarBullets/Shape=" + shape + "Type=" + type + ".png", color);

                img.Size = new CGSize(11, 11);
                img.ResizingMode = NSImageResizingMode.Tile;

                // The centre is converted to an integer origin by truncation. For example, a
                // location of (10, 5.5) gives (4.5, 0) and then a frame of (4, 0, 11, 11).
                this.Frame = new CGRect((int)(location.X - img.Size.Width / 2), (int)(location.Y - img.Size.Height / 2), img.Size.Width, img.Size.Height);
                Image = img;

            }
        }
    }
}
