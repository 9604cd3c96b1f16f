/*
 * Draws table header cells as a flat white box with light gray right and bottom lines, clearing
 * the title, border and background at construction.
 */
using AppKit;
using System;

namespace Velvario.ProjectMac
{
    public class MyTableHeaderCell : NSTableHeaderCell
    {
        public MyTableHeaderCell(ObjCRuntime.NativeHandle handle) : base(handle)
        {
            init();
        }

        public MyTableHeaderCell() : base()
        {
            init();
        }

        public MyTableHeaderCell(Foundation.NSCoder coder) : base(coder)
        {
            init();
        }

        private void init()
        {
            DrawsBackground = false;
            StringValue = "";
            Bordered = false;
        }

        public override void DrawWithFrame(CoreGraphics.CGRect cellFrame, NSView inView)
        {
            NSColor.White.Set();
            NSGraphics.RectFill(cellFrame);
            NSColor.LightGray.Set();
            // The right line sits on the cell's last point column, e.g. x=99 for a cell spanning 0
            // to 100. Both lines and the interior use the full header view height rather than the
            // cell's own height.
            NSGraphics.RectFill(new CoreGraphics.CGRect((nfloat)(cellFrame.Right - 1), 0, 1, inView.Frame.Height));
            NSGraphics.RectFill(new CoreGraphics.CGRect(cellFrame.Left, (nfloat)(inView.Frame.Bottom - 1), cellFrame.Width, 1));
            DrawInteriorWithFrame(new CoreGraphics.CGRect(cellFrame.Left, 0, cellFrame.Width, inView.Frame.Height), inView);
        }
    }
}
