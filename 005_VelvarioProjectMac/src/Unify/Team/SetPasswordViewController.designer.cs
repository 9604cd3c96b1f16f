using Foundation;

namespace Velvario.ProjectMac.Unify.Team
{
	partial class SetPasswordViewController
	{
		[Outlet]
		AppKit.NSTextField lblSettings { get; set; }

		[Outlet]
		AppKit.NSButton radioLink { get; set; }

		[Outlet]
		AppKit.NSButton radioPassword { get; set; }

		[Outlet]
		AppKit.NSTextField lblPassword { get; set; }

		[Outlet]
		AppKit.NSTextField txtPassword { get; set; }

		[Outlet]
		AppKit.NSTextField lblPasswordMsg { get; set; }

		[Outlet]
		AppKit.NSButton chkSend { get; set; }

		[Outlet]
		AppKit.NSTextField lblRecipients { get; set; }

		[Outlet]
		AppKit.NSTextField txtRecipients { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (lblSettings != null) {
				lblSettings.Dispose ();
				lblSettings = null;
			}

			if (radioLink != null) {
				radioLink.Dispose ();
				radioLink = null;
			}

			if (radioPassword != null) {
				radioPassword.Dispose ();
				radioPassword = null;
			}

			if (lblPassword != null) {
				lblPassword.Dispose ();
				lblPassword = null;
			}

			if (txtPassword != null) {
				txtPassword.Dispose ();
				txtPassword = null;
			}

			if (lblPasswordMsg != null) {
				lblPasswordMsg.Dispose ();
				lblPasswordMsg = null;
			}

			if (chkSend != null) {
				chkSend.Dispose ();
				chkSend = null;
			}

			if (lblRecipients != null) {
				lblRecipients.Dispose ();
				lblRecipients = null;
			}

			if (txtRecipients != null) {
				txtRecipients.Dispose ();
				txtRecipients = null;
			}
		}
	}
}
