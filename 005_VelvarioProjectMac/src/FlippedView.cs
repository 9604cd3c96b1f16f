/*
 * A view that reports itself as flipped, so its origin is the top-left corner and y grows
 * downward. Its constructors only pass their arguments to NSView.
 */
using AppKit;
using CoreGraphics;
using Foundation;

namespace Velvario.ProjectMac
{    
    [Register("FlippedView")]
    public class FlippedView : NSView
    {
        public FlippedView()
        {
        }

        public FlippedView(CGRect frameRect) : base(frameRect)
        {
        }
        public FlippedView(NSCoder coder) : base(coder)
        {
        }
        public FlippedView(NSObjectFlag t) : base(t)
        {
        }
        public FlippedView(ObjCRuntime.NativeHandle handle) : base(handle)
        {
        }

        public override bool IsFlipped => true;
    }
}
