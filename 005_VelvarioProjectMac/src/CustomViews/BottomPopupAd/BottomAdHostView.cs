using AppKit;
using CoreGraphics;
using Foundation;

namespace Velvario.ProjectMac.CustomViews.BottomPopupAd
{
    /// <summary>
    /// A container view for hosting ad content.
    /// </summary>
    public class BottomAdHostView : NSView
    {
        public BottomAdHostView()
        { }

        public BottomAdHostView(CGRect frame) : base(frame)
        { }
    }
}
