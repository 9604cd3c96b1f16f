/*
 * A custom-drawn button with a hover state. A tracking area added in the constructor delivers
 * mouse enter and exit events, which set _isMouseInside and request a redraw. DrawRect then fills
 * the dirty area with a green or white background and draws a localized label. Next to the label
 * it draws a circle with two V-shaped strokes near its left and right edges, all in the text
 * color.
 */
using AppKit;
using CoreGraphics;

namespace Velvario.ProjectMac
{
    public class RefreshTeamMembersButton : ClipToBoundsNSButton
    {
        private bool _isMouseInside;
        private NSStringAttributes attributes = new NSStringAttributes();

        public RefreshTeamMembersButton(CGRect frame) : base(frame)
        {
            // ActiveAlways makes hover events arrive even when the window is not key, and the area
            // covers the bounds as they are at construction.
            var trackingArea = new NSTrackingArea(Bounds, NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.MouseEnteredAndExited, this, null);
            AddTrackingArea(trackingArea);
        }

        public override void MouseEntered(NSEvent theEvent)
        {
            _isMouseInside = true;
            // The whole bounds are invalidated so that DrawRect repaints both the background and
            // the label in the new colors.
            SetNeedsDisplayInRect(Bounds);
            base.MouseEntered(theEvent);
        }

        public override void MouseExited(NSEvent theEvent)
        {
            _isMouseInside = false;
            SetNeedsDisplayInRect(Bounds);
            base.MouseExited(theEvent);
        }

        public override void DrawRect(CGRect dirtyRect)
        {

            // When hovered, the text is black on an RGB(180,207,168) fill; otherwise it uses the
            // theme color on white. Set() makes the fill color current for the RectFill below.
            NSColor textColor = NSColor.Black;
            if (_isMouseInside)
            {
                NSColor.FromRgb(180, 207, 168).Set();
            }
            else
            {
                textColor = AppDelegate.themeColor;
                NSColor.White.Set();
            }
            NSGraphics.RectFill(dirtyRect);


            // The attributes field is reused and rebuilt on every draw, so it follows the current
            // Font and hover color.
            attributes.ParagraphStyle = NSParagraphStyle.Default;
            attributes.ForegroundColor = textColor;
            attributes.Font = Font;
            // The text starts at x=35, to the right of the icon, which spans x 0 to 28.
            NSStringDrawing.DrawAtPoint(AppDelegate.lang.ValueForKey("kTgf_RefreshTeamMembers"), new CGPoint(35, 5), attributes);

            // The icon strokes use the text color, so they change with the hover state too.
            textColor.Set();
            NSBezierPath path = new NSBezierPath() { LineWidth = 2 };
            path.AppendPathWithOvalInRect(new CGRect(4, 4, 20, 20));
            path.Stroke();

            // Each stroke is a separate 2-point path. The pair meeting at (24,17) forms a V near
            // the circle's right edge, and the pair meeting at (4,11) forms one near its left
            // edge.
            NSBezierPath pathCA = new NSBezierPath() { LineWidth = 2 };
            pathCA.MoveTo(new CGPoint(24f, 17f));
            pathCA.LineTo(new CGPoint(20f, 11f));
            pathCA.Stroke();

            NSBezierPath pathCB = new NSBezierPath() { LineWidth = 2 };
            pathCB.MoveTo(new CGPoint(24f, 17f));
            pathCB.LineTo(new CGPoint(28f, 11f));
            pathCB.Stroke();

            NSBezierPath pathDA = new NSBezierPath() { LineWidth = 2 };
            pathDA.MoveTo(new CGPoint(4f, 11f));
            pathDA.LineTo(new CGPoint(0f, 17f));
            pathDA.Stroke();

            NSBezierPath pathDB = new NSBezierPath() { LineWidth = 2 };
            pathDB.MoveTo(new CGPoint(4f, 11f));
            pathDB.LineTo(new CGPoint(8f, 17f));
            pathDB.Stroke();


        }
    }
}
