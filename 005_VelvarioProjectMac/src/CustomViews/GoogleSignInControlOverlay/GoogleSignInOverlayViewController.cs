/*
 * An AppKit view registered with the Objective-C runtime under its class name. It has the two
 * constructors AppKit uses, one for a native handle and one for nib archives, and both run an
 * empty setup step.
 */
using Foundation;
using AppKit;
using ObjCRuntime;
using WebKit;
using CoreGraphics;

namespace Velvario.ProjectMac.CustomViews.GoogleSignInControlOverlay
{
	[Register("GoogleSignInOverlayViewController")]
    public class GoogleSignInOverlayViewController : NSView
    {
        public GoogleSignInOverlayViewController(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public GoogleSignInOverlayViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {

        }
    }
}
