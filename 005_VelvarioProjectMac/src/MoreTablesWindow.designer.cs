using Foundation;
using System.CodeDom.Compiler;

namespace Velvario.ProjectMac
{
	partial class MoreTablesWindow
	{
		[Outlet]
		AppKit.NSButton applyButton { get; set; }

		[Outlet]
		AppKit.NSButton cancelButton { get; set; }

		[Outlet]
		AppKit.NSButton copyTableButton { get; set; }

		[Outlet]
		AppKit.NSButton editTableButton { get; set; }

		[Outlet]
		AppKit.NSButton helpBtn { get; set; }

		[Outlet]
		AppKit.NSButton newTableButton { get; set; }

		[Outlet]
		AppKit.NSTableView tablesList { get; set; }

		[Outlet]
		AppKit.NSTextField tablesTextLabel { get; set; }
		
		void ReleaseDesignerOutlets ()
		{
			if (applyButton != null) {
				applyButton.Dispose ();
				applyButton = null;
			}

			if (cancelButton != null) {
				cancelButton.Dispose ();
				cancelButton = null;
			}

			if (copyTableButton != null) {
				copyTableButton.Dispose ();
				copyTableButton = null;
			}

			if (editTableButton != null) {
				editTableButton.Dispose ();
				editTableButton = null;
			}

			if (newTableButton != null) {
				newTableButton.Dispose ();
				newTableButton = null;
			}

			if (tablesList != null) {
				tablesList.Dispose ();
				tablesList = null;
			}

			if (tablesTextLabel != null) {
				tablesTextLabel.Dispose ();
				tablesTextLabel = null;
			}

			if (helpBtn != null) {
				helpBtn.Dispose ();
				helpBtn = null;
			}
		}
	}
}
