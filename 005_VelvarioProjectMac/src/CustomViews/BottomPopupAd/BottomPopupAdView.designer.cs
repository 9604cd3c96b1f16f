using Foundation;
using System.CodeDom.Compiler;

namespace Velvario.ProjectMac.CustomViews.BottomPopupAd
{
    partial class BottomPopupAdView
    {
        [Outlet]
        AppKit.NSBox actionButton { get; set; }

        [Outlet]
        AppKit.NSButton closeButton { get; set; }

        void ReleaseDesignerOutlets ()
        {
            if (closeButton != null) {
                closeButton.Dispose ();
                closeButton = null;
            }

            if (actionButton != null) {
                actionButton.Dispose ();
                actionButton = null;
            }
        }
    }
}
