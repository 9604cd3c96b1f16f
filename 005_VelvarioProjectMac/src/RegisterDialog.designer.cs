using Foundation;

namespace Velvario.ProjectMac
{
	partial class RegisterDialog
	{
		[Outlet]
		AppKit.NSButton cancelButton { get; set; }

		[Outlet]
		AppKit.NSTextField description { get; set; }

		[Outlet]
		AppKit.NSButton helpBtn { get; set; }

		[Outlet]
		AppKit.NSTextField keyTextField { get; set; }

		[Outlet]
		AppKit.NSTextField nameAndVersion { get; set; }

		[Outlet]
		AppKit.NSButton registerButton { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (cancelButton != null) {
				cancelButton.Dispose ();
				cancelButton = null;
			}

			if (description != null) {
				description.Dispose ();
				description = null;
			}

			if (keyTextField != null) {
				keyTextField.Dispose ();
				keyTextField = null;
			}

			if (nameAndVersion != null) {
				nameAndVersion.Dispose ();
				nameAndVersion = null;
			}

			if (registerButton != null) {
				registerButton.Dispose ();
				registerButton = null;
			}

			if (helpBtn != null) {
				helpBtn.Dispose ();
				helpBtn = null;
			}
		}
	}
}
