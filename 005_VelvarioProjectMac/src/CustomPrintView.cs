/*
 * During a print operation, draws the value stored under the geoSetting key of the print info
 * dictionary, in 70-point red text at (0, 200). Each draw also stores this view in the static View
 * field. Pagination is fixed: AppKit is told there are pages 1 and 2, and every page uses the same
 * 400 by 400 rectangle.
 */
using Foundation;
using ValdeTra.Mpp;
using System;
using System.Collections.Generic;
using CoreGraphics;

namespace Velvario.ProjectMac
{
    public class CustomPrintView : AppKit.NSView
    {
        public static CustomPrintView View; 
        public CustomPrintView(CoreGraphics.CGRect rect) : base(rect)
        {
        }
        public CustomPrintView()
        {
        }
        public override CGRect RectForPage(nint pageNumber)
        {
            return new CGRect(0, 0, 400, 400);
        }
        public override void DrawRect(CGRect dirtyRect)
        {
            View = this;
            if (AppKit.NSPrintOperation.CurrentOperation != null)
            {
                NSObject str = AppKit.NSPrintOperation.CurrentOperation.PrintInfo.Dictionary.ValueForKey(new NSString("geoSetting"));
                if (str != null)
                {
                    AppKit.NSStringDrawing_NSAttributedString.DrawAtPoint(new NSAttributedString(str.ToString(), AppKit.NSFont.LabelFontOfSize(70), AppKit.NSColor.Red), new CGPoint(0, 200));
                }
            }
            base.DrawRect(dirtyRect);
        }
        public override bool KnowsPageRange(ref NSRange aRange)
        {
            AppKit.NSPrintInfo printInfo= AppKit.NSPrintOperation.CurrentOperation.PrintInfo;
            // Returning true makes AppKit use this range instead of working out pages by itself.
            aRange.Location = 1;
            aRange.Length = 2;
            
            return true;
        }
    }
}
