/*
 * Layout for the upgrade popup. Like the standard layout, it exposes the action box and close
 * button, and it adds an extra unlock label outlet that the upgrade controller fills. It has no
 * parameterless constructor, so instances come only from the nib or a native handle.
 */
using Foundation;
using AppKit;

namespace Velvario.ProjectMac.CustomViews.BottomPopupAd.Layouts.UpgradeToBusiness
{
    [Register ("UpgradeToBusinessPopupAdView")]
    public partial class UpgradeToBusinessPopupAdView : AbstractAdView
    {
        public override NSBox ActionButton
        {
            get
            {
                return actionButton;
            }
        }

        public override NSButton CloseButton
        {
            get
            {
                return closeButton;
            }
        }

		/// <summary>
		/// Only the upgrade controller writes this label. The standard layout has no equivalent.
		/// </summary>
		public NSTextField UnlockLabel
		{
			get
			{
				return unlockLabel;
			}
		}

		public UpgradeToBusinessPopupAdView(ObjCRuntime.NativeHandle handle) : base(handle)
		{
			Initialize();
		}

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public UpgradeToBusinessPopupAdView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
        }
    }
}
