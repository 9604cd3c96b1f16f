using Foundation;

namespace Velvario.ProjectMac
{
	partial class ShareLinkDialog
	{
		[Outlet]
		AppKit.NSButton buttonCancel { get; set; }

		[Outlet]
		AppKit.NSButton copyButton { get; set; }

		[Outlet]
		AppKit.NSImageView desktopIcon { get; set; }

		[Outlet]
		AppKit.NSTextField labelDesktopLink { get; set; }

		[Outlet]
		AppKit.NSTextField labelViewDesktop { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (buttonCancel != null) {
				buttonCancel.Dispose ();
				buttonCancel = null;
			}

			if (desktopIcon != null) {
				desktopIcon.Dispose ();
				desktopIcon = null;
			}

			if (labelDesktopLink != null) {
				labelDesktopLink.Dispose ();
				labelDesktopLink = null;
			}

			if (labelViewDesktop != null) {
				labelViewDesktop.Dispose ();
				labelViewDesktop = null;
			}

			if (copyButton != null) {
				copyButton.Dispose ();
				copyButton = null;
			}
		}
	}
}
