/*
 * Draws a 0.7-point light-gray vertical line at x 0 as a separator, paints its layer white and
 * re-positions its own frame on each draw. Custom picks a span and frame offset.
 */
using CoreGraphics;
using AppKit;
using Foundation;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
    [Register("LineSeparatorView")]
    public class LineSeparatorView : NSView
    {
        
        public LineSeparatorView(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public LineSeparatorView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public LineSeparatorView(CGRect frameRect) : base(frameRect)
        {
            Initialize();
        }

        public LineSeparatorView() : base()
        {
            Initialize();
        }
        public bool Custom;
        void Initialize()
        {
            
        }

        public override void DrawRect(CGRect dirtyRect)
        {
            base.DrawRect(dirtyRect);            
            NSColor.LightGray.SetStroke();

            CGPath path = new CGPath();

            if (Custom)
            {
                // Custom draws from y 4 to 74 and sets the frame Y to 0; the default draws from 0
                // to 70 and sets the frame Y to 5.
                path.MoveToPoint(new CGPoint(0, 4));
                path.AddLineToPoint(new CGPoint(0, 74));
            }
            else
            {
                path.MoveToPoint(new CGPoint(0, 0));
                path.AddLineToPoint(new CGPoint(0, 70));
            }
            using (CGContext ctx = NSGraphicsContext.CurrentContext.CGContext)
          	{
                ctx.AddPath(path);
                ctx.SetLineWidth(0.7f);
                ctx.DrawPath(CGPathDrawingMode.Stroke);
            }

            if (Layer != null)
            {
                // The white background is applied only when the view has a layer.
                Layer.BackgroundColor = NSColor.White.CGColor;
            }   
            Frame = new CGRect(Frame.X, (Custom)?0:5, Frame.Width, Frame.Height);
        }

    }
}
