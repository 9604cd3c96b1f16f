using Foundation;
using AppKit;

namespace Velvario.ProjectMac.Unify.Team
{
	partial class ResetPasswordDialog
	{
		[Outlet]
		AppKit.NSButton btnOk { get; set; }

		[Outlet]
		AppKit.NSButton btnCancel { get; set; }

		[Outlet]
		AppKit.NSTextField lblEmail { get; set; }

		[Outlet]
		AppKit.NSTextField txtEmail { get; set; }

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
			if (btnOk != null) {
				btnOk.Dispose ();
				btnOk = null;
			}

			if (btnCancel != null) {
				btnCancel.Dispose ();
				btnCancel = null;
			}

			if (lblEmail != null) {
				lblEmail.Dispose ();
				lblEmail = null;
			}

			if (txtEmail != null) {
				txtEmail.Dispose ();
				txtEmail = null;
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
