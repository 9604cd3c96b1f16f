using Foundation;

namespace Velvario.ProjectMac.Dialogs
{
	partial class PasswordDialog
	{
		[Outlet]
		AppKit.NSButton okButton { get; set; }

		[Outlet]
		AppKit.NSButton cancelButton { get; set; }

		[Outlet]
		AppKit.NSButton helpButton { get; set; }

		[Outlet]
		AppKit.NSTextField pathLabel { get; set; }

		[Outlet]
		AppKit.NSTextField passwordLabel { get; set; }

		[Outlet]
		AppKit.NSSecureTextField passwordText { get; set; }

		void ReleaseDesignerOutlets()
		{
			if (okButton != null)
			{
				okButton.Dispose();
				okButton = null;
			}

			if (cancelButton != null)
			{
				cancelButton.Dispose();
				cancelButton = null;
			}

			if (helpButton != null)
			{
				helpButton.Dispose();
				helpButton = null;
			}

			if (pathLabel != null)
			{
				pathLabel.Dispose();
				pathLabel = null;
			}

			if (passwordLabel != null)
			{
				passwordLabel.Dispose();
				passwordLabel = null;
			}

			if (passwordText != null)
			{
				passwordText.Dispose();
				passwordText = null;
			}
		}
	}
}
