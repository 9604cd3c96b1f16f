/*
 * Draws a read-only timescale header for a Unit: a white background, then the header across the
 * view's full bounds at the Unit's own hDate and hPoint, so it shows whatever has been written
 * into the Unit.
 */
using CoreGraphics;
using AppKit;
using Velvario.HPV_Solo.Screens.Resource_Graph;

namespace Velvario.ProjectMac.Dialogs
{
    public class ResourceGraphTimescalePreview : NSView
    {
        Unit _unit;
        public ResourceGraphTimescalePreview(Unit unit)
        {
            _unit = unit;
        }

        public override void DrawRect(CGRect dirtyRect)
        {
            base.DrawRect(dirtyRect);

            OSXGraphics graphics = new OSXGraphics(new CGRect(0, 0, Bounds.Width, Bounds.Height));
            // The clip is the view's bounds, and the header is then drawn at that clip's
            // height.
            var clip = new AlveTra.Rectangle(0, 0, (int)Bounds.Width, (int)Bounds.Height);


            graphics.Clip = clip;
            graphics.VisibleClipBounds = clip;
            graphics.ClipBounds = clip;

            // Background first so the header draws over it.
            _unit.DrawWhiteBackground(graphics);
            _unit.DrawHeader(graphics, _unit.hDate, _unit.hPoint, graphics.VisibleClipBounds.Width, (float)graphics.VisibleClipBounds.Height, false, false);
        }
    }
}
