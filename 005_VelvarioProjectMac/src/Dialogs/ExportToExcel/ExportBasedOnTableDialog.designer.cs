using Foundation;

namespace Velvario.ProjectMac.Dialogs.ExportToExcel
{
	partial class ExportBasedOnTableDialog
	{
		[Outlet]
		AppKit.NSButton cancelButton { get; set; }

		[Outlet]
		AppKit.NSTextField detailsLabel { get; set; }

		[Outlet]
		AppKit.NSButton okButton { get; set; }

		[Outlet]
		AppKit.NSTableView tablesList { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (okButton != null) {
				okButton.Dispose ();
				okButton = null;
			}

			if (cancelButton != null) {
				cancelButton.Dispose ();
				cancelButton = null;
			}

			if (detailsLabel != null) {
				detailsLabel.Dispose ();
				detailsLabel = null;
			}

			if (tablesList != null) {
				tablesList.Dispose ();
				tablesList = null;
			}
		}
	}
}
