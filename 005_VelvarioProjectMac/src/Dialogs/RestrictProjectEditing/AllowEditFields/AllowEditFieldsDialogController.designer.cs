using Foundation;

namespace Velvario.ProjectMac.Dialogs.RestrictProjectEditing.AllowEditFields
{
	partial class AllowEditFieldsDialogController
	{
		[Outlet]
		AppKit.NSButton cancelButton { get; set; }

		[Outlet]
		AppKit.NSButton deleteButton { get; set; }

		[Outlet]
		AppKit.NSTextField descriptionLabel { get; set; }

		[Outlet]
		AppKit.NSTableView fieldsTableView { get; set; }

		[Outlet]
		AppKit.NSButton helpButton { get; set; }

		[Outlet]
		AppKit.NSButton modifyButton { get; set; }

		[Outlet]
		AppKit.NSButton newButton { get; set; }

		[Outlet]
		AppKit.NSButton okButton { get; set; }

		[Outlet]
		AppKit.NSButton permissionsButton { get; set; }

		[Outlet]
		AppKit.NSTextField permissionsLabel { get; set; }

		[Outlet]
		AppKit.NSButton protectButton { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (cancelButton != null) {
				cancelButton.Dispose ();
				cancelButton = null;
			}

			if (deleteButton != null) {
				deleteButton.Dispose ();
				deleteButton = null;
			}

			if (descriptionLabel != null) {
				descriptionLabel.Dispose ();
				descriptionLabel = null;
			}

			if (helpButton != null) {
				helpButton.Dispose ();
				helpButton = null;
			}

			if (modifyButton != null) {
				modifyButton.Dispose ();
				modifyButton = null;
			}

			if (newButton != null) {
				newButton.Dispose ();
				newButton = null;
			}

			if (okButton != null) {
				okButton.Dispose ();
				okButton = null;
			}

			if (permissionsButton != null) {
				permissionsButton.Dispose ();
				permissionsButton = null;
			}

			if (permissionsLabel != null) {
				permissionsLabel.Dispose ();
				permissionsLabel = null;
			}

			if (protectButton != null) {
				protectButton.Dispose ();
				protectButton = null;
			}

			if (fieldsTableView != null) {
				fieldsTableView.Dispose ();
				fieldsTableView = null;
			}
		}
	}
}
