using Foundation;
using System.CodeDom.Compiler;

namespace Velvario.ProjectMac.CustomViews.BottomPopupAd.Layouts.UpgradeToBusiness
{
    partial class UpgradeToBusinessPopupAdView
    {
        [Outlet]
        AppKit.NSBox actionButton { get; set; }

        [Outlet]
        AppKit.NSButton closeButton { get; set; }

        [Outlet]
        AppKit.NSTextField unlockLabel { get; set; }

        void ReleaseDesignerOutlets ()
        {
            if (actionButton != null) {
                actionButton.Dispose ();
                actionButton = null;
            }

            if (closeButton != null) {
                closeButton.Dispose ();
                closeButton = null;
            }

            if (unlockLabel != null) {
                unlockLabel.Dispose ();
                unlockLabel = null;
            }
        }
    }
}
