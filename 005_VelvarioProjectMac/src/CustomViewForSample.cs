/*
 * Draws a preview of a TextStyleEx: the style's background fills the area being redrawn, then the
 * sample text "AaBbYyZz" is drawn centred in the style's font, colour, weight, slant, underline
 * and strikethrough. With no style set nothing beyond the base drawing happens. Any exception
 * during drawing is passed to MainClass.ShowErrorAtDrawing.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using ValdeTra.Mpp;
using ObjCRuntime;
using System;
using static ValdeTra.Mpp.MPPFile;

namespace Velvario.ProjectMac
{    
    [Register("CustomViewForSample")]
    public class CustomViewForSample : NSView
    {
        public TextStyleEx TextStyle { get; set; }

        public CustomViewForSample()
        {
        }

        public CustomViewForSample(NativeHandle handle) : base(handle)
        {
        }

        public void ForceDraw()
        {
            // Invalidates the whole frame size from the origin, so the next DrawRect repaints the
            // full sample after TextStyle has changed.
            SetNeedsDisplayInRect(new CGRect(0, 0, Frame.Width, Frame.Height));
        }

        public override void DrawRect(CGRect dirtyRect)
        {
            base.DrawRect(dirtyRect);

            if (TextStyle == null)
            {
                return;
            }

            try
            {
                GetColorBk(TextStyle.backColor).SetFill();
                NSGraphics.RectFill(dirtyRect);

                // An empty font name leaves only the background, with no sample text.
                if (TextStyle.FontName == "")
                {
                    return;
                }
                NSTextFieldCell cell = new NSTextFieldCell("AaBbYyZz");
                cell.BackgroundStyle = NSBackgroundStyle.Normal;
                cell.Bezeled = false;
                cell.Bordered = false;
                cell.CellType = NSCellType.Text;
                cell.LineBreakMode = NSLineBreakMode.Clipping;
                cell.Alignment = NSTextAlignment.Center;
                cell.UsesSingleLineMode = true;
                cell.Editable = false;

                cell.TextColor = MacUtils.GetColorAsNSColor(TextStyle.color);
                cell.Font = MacUtils.getFont(TextStyle.FontName, (int)TextStyle.FontSize, TextStyle.Bold, TextStyle.Italic, false);

                // The attributed string carries its own font and colour, so both are copied from
                // the cell before the underline and strikethrough styles are added.
                NSStringAttributes strikethroughAttributes = new NSStringAttributes();
                strikethroughAttributes.Font = cell.Font;
                strikethroughAttributes.ForegroundColor = cell.TextColor;
                if (TextStyle.Underline)
                {
                    strikethroughAttributes.SetUnderlineStyle(NSUnderlineStyle.Single, NSUnderlinePattern.Solid, false);
                }
                if (TextStyle.Strike)
                {
                    strikethroughAttributes.SetStrikethroughStyle(NSUnderlineStyle.Single, NSUnderlinePattern.Solid, false);
                }
                cell.AttributedStringValue = new NSAttributedString("AaBbYyZz", strikethroughAttributes);

                // The text frame starts at half the redrawn height minus a third of the font size.
                // For example, a height of 40 and size 12 gives 20 - 4 = 16.
                cell.DrawWithFrame(new CGRect(0, (dirtyRect.Height / 2) - (TextStyle.FontSize / 3f), dirtyRect.Width, dirtyRect.Height), this);
            }
            catch (Exception ex)
            {
                MainClass.ShowErrorAtDrawing(ex);
            }
        }

        /// <summary>
        /// The value 0xff000000 is drawn as white; any other value is converted by
        /// MacUtils.GetColorAsNSColor.
        /// </summary>
        NSColor GetColorBk(int c)
        {
            if (c == unchecked((int)0xff000000))
            {
                return NSColor.White;
            } else
            {
                return MacUtils.GetColorAsNSColor(c);
            }
        }
    }
}
