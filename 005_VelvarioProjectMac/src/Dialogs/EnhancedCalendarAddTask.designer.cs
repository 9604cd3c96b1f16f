using Foundation;
using System.CodeDom.Compiler;

namespace Velvario.ProjectMac.Dialogs
{
	partial class EnhancedCalendarAddTask
	{
		[Outlet]
		AppKit.NSButton cancelButton { get; set; }

		[Outlet]
		MPPFieldEditor finishDateFieldEditor { get; set; }

		[Outlet]
		AppKit.NSTextField finishLabel { get; set; }

		[Outlet]
		AppKit.NSTextField nameField { get; set; }

		[Outlet]
		AppKit.NSTextField nameLabel { get; set; }

		[Outlet]
		AppKit.NSButton okButton { get; set; }

		[Outlet]
		MPPFieldEditor startDateFieldEditor { get; set; }

		[Outlet]
		AppKit.NSTextField startLabel { get; set; }
		
		void ReleaseDesignerOutlets ()
		{
			if (cancelButton != null) {
				cancelButton.Dispose ();
				cancelButton = null;
			}

			if (startDateFieldEditor != null) {
				startDateFieldEditor.Dispose ();
				startDateFieldEditor = null;
			}

			if (finishDateFieldEditor != null) {
				finishDateFieldEditor.Dispose ();
				finishDateFieldEditor = null;
			}

			if (nameField != null) {
				nameField.Dispose ();
				nameField = null;
			}

			if (nameLabel != null) {
				nameLabel.Dispose ();
				nameLabel = null;
			}

			if (startLabel != null) {
				startLabel.Dispose ();
				startLabel = null;
			}

			if (finishLabel != null) {
				finishLabel.Dispose ();
				finishLabel = null;
			}

			if (okButton != null) {
				okButton.Dispose ();
				okButton = null;
			}
		}
	}
}
