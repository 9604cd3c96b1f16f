/*
 * Draws the stored Image scaled into the view's bounds over a white layer background.
 */
using AppKit;
using CoreGraphics;
using Foundation;


namespace Velvario.ProjectMac
{
    [Register("PrintPreview")]
    public class PrintPreview : ClipToBoundsNSView
    {
        public NSImage Image { get; set; } = new NSImage();

        public PrintPreview()
        {
            // Clipping is turned on only when IsSonomaOrHigher is true; otherwise it stays as the
            // base class sets it.
            if (AppDelegate.IsSonomaOrHigher)
            {
                ClipsToBounds = true;
            }
        }

        public override void DrawRect(CGRect dirtyRect)
        {
            base.DrawRect(dirtyRect);
            WantsLayer = true;
            Layer.BackgroundColor = NSColor.White.CGColor;
            Image.Draw(Bounds);
        }
    }
}
