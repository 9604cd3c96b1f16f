using Foundation;

namespace Velvario.ProjectMac.Dialogs.RestrictProjectEditing
{
	partial class UnprotectEditingDialogController
	{
		[Outlet]
		AppKit.NSButton cancelButton { get; set; }

		[Outlet]
		AppKit.NSTextField confirmationLabel { get; set; }

		[Outlet]
		AppKit.NSButton helpButton { get; set; }

		[Outlet]
		AppKit.NSButton okButton { get; set; }

		[Outlet]
		AppKit.NSSecureTextField passwordInput { get; set; }

		[Outlet]
		AppKit.NSTextField passwordLabel { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (helpButton != null) {
				helpButton.Dispose ();
				helpButton = null;
			}

			if (cancelButton != null) {
				cancelButton.Dispose ();
				cancelButton = null;
			}

			if (okButton != null) {
				okButton.Dispose ();
				okButton = null;
			}

			if (passwordLabel != null) {
				passwordLabel.Dispose ();
				passwordLabel = null;
			}

			if (passwordInput != null) {
				passwordInput.Dispose ();
				passwordInput = null;
			}

			if (confirmationLabel != null) {
				confirmationLabel.Dispose ();
				confirmationLabel = null;
			}
		}
	}
}
