using Foundation;

namespace Velvario.ProjectMac
{
	[Register("OrganizerRenameDialog")]
	partial class OrganizerRenameDialog
	{
		[Outlet]
		AppKit.NSButton cancelButton { get; set; }

		[Outlet]
		AppKit.NSTextField newNameLabel { get; set; }

		[Outlet]
		AppKit.NSTextField newNameTextField { get; set; }

		[Outlet]
		AppKit.NSButton okButton { get; set; }

		void ReleaseDesignerOutlets()
		{
			if (newNameLabel != null)
			{
				newNameLabel.Dispose();
				newNameLabel = null;
			}

			if (newNameTextField != null)
			{
				newNameTextField.Dispose();
				newNameTextField = null;
			}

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
		}
	}
}
