using Foundation;
using System.CodeDom.Compiler;

namespace Velvario.ProjectMac
{
	partial class MoreGroupsWindow
	{
		[Outlet]
		AppKit.NSButton applyButton { get; set; }

		[Outlet]
		AppKit.NSButton cancelButton { get; set; }

		[Outlet]
		AppKit.NSTableView groupsList { get; set; }

		[Outlet]
		AppKit.NSTextField groupsTextLabel { get; set; }

		[Outlet]
		AppKit.NSButton helpBtn { get; set; }
		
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

			if (groupsList != null) {
				groupsList.Dispose ();
				groupsList = null;
			}

			if (groupsTextLabel != null) {
				groupsTextLabel.Dispose ();
				groupsTextLabel = null;
			}

			if (helpBtn != null) {
				helpBtn.Dispose ();
				helpBtn = null;
			}
		}
	}
}
