/*
 * Draws a custom button: a filled background, a localized label and a circled plus sign, with the
 * colors swapped while the mouse is over it. The tracking area set up in the constructor drives
 * MouseEntered and MouseExited. These flip the hover flag and request a redraw, so DrawRect picks
 * the matching colors.
 */
using AppKit;
using CoreGraphics;
using AlveTra;
using System.Runtime.InteropServices;

namespace Velvario.ProjectMac
{
    public class AddNewTeamMemberButton : ClipToBoundsNSButton
    {
        /// <summary>
        /// Is the mouse inside the bounds of this button?
        /// </summary>
        bool _isMouseInside = false;
        NSStringAttributes attributes = new NSStringAttributes();

        public AddNewTeamMemberButton(CGRect frame) : base(frame)
        {

            // The tracking area covers the bounds at construction time and stays active whatever
            // the window or app state, so hover feedback also works in inactive windows.
            var trackingArea = new NSTrackingArea(this.Bounds, NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.ActiveAlways, this, null);
            this.AddTrackingArea(trackingArea);
        }

        public override void MouseEntered(NSEvent theEvent)
        {
            _isMouseInside = true;
            this.SetNeedsDisplayInRect(this.Bounds);
            base.MouseEntered(theEvent);
        }
        public override void MouseExited(NSEvent theEvent)
        {
            _isMouseInside = false;
            this.SetNeedsDisplayInRect(this.Bounds);
            base.MouseEntered(theEvent);
        }

        public override void DrawRect(CGRect dirtyRect)
        {
            // Black text and strokes go with the light hover fill; the normal state switches them
            // to white on a dark green fill.
            NSColor color = NSColor.Black;
            
            
            if (_isMouseInside)
            {
                NSColor fillColor = NSColor.FromRgb(180, 207, 168);
                fillColor.Set();
            }
            else
            {
                color = NSColor.White;
                NSColor fillColor = NSColor.FromRgb(10, 129, 10);
                fillColor.Set();
            }

            // Only the dirty rect is filled, but both mouse handlers invalidate the whole bounds,
            // so a hover change repaints everything.
            NSGraphics.RectFill(dirtyRect);

            attributes.ParagraphStyle = NSParagraphStyle.Default;
            attributes.ForegroundColor = color;
            attributes.Font = this.Font;
            NSStringDrawing.DrawAtPoint(AppDelegate.lang.ValueForKey("TgfDlg_AddNewMember_AddTeamMember"), new CGPoint(35, 5), attributes);
            color.Set();
            NSBezierPath roundRectPath = new NSBezierPath();
            // The circle is 22 points wide at (4,4), so its center is (15,15), which is where the
            // two strokes below cross to form the plus.
            roundRectPath.AppendPathWithOvalInRect(new CGRect(4, 4, 22, 22));
                                             
            roundRectPath.Stroke();

            NSBezierPath path = new NSBezierPath {LineWidth = (NFloat)1};
            path.MoveTo(new CGPoint(15, 10));
            path.LineTo(new CGPoint(15, 20));
            path.Stroke();

            NSBezierPath path2 = new NSBezierPath {LineWidth = (NFloat)1};
            path2.MoveTo(new CGPoint(10, 15));
            path2.LineTo(new CGPoint(20, 15));
            path2.Stroke();
        }
    }
}
