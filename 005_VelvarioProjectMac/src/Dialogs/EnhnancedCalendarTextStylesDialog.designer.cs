using Foundation;
using System.CodeDom.Compiler;

namespace Velvario.ProjectMac.Dialogs
{
	partial class EnhnancedCalendarTextStylesDialog
	{
		[Outlet]
		AppKit.NSButton cancelButton { get; set; }

		[Outlet]
		FieldsComboBox comboBoxFields { get; set; }

		[Outlet]
		ComboBoxWithAutoComplete comboBoxStyles { get; set; }

		[Outlet]
		AppKit.NSTextField fieldsLabel { get; set; }

		[Outlet]
		AppKit.NSView fontAndColorView { get; set; }

		[Outlet]
		AppKit.NSButton helpBtn { get; set; }

		[Outlet]
		AppKit.NSTextField itemsChangeLabel { get; set; }

		[Outlet]
		AppKit.NSButton okButton { get; set; }
		
		void ReleaseDesignerOutlets ()
		{
			if (cancelButton != null) {
				cancelButton.Dispose ();
				cancelButton = null;
			}

			if (comboBoxFields != null) {
				comboBoxFields.Dispose ();
				comboBoxFields = null;
			}

			if (comboBoxStyles != null) {
				comboBoxStyles.Dispose ();
				comboBoxStyles = null;
			}

			if (fieldsLabel != null) {
				fieldsLabel.Dispose ();
				fieldsLabel = null;
			}

			if (fontAndColorView != null) {
				fontAndColorView.Dispose ();
				fontAndColorView = null;
			}

			if (helpBtn != null) {
				helpBtn.Dispose ();
				helpBtn = null;
			}

			if (itemsChangeLabel != null) {
				itemsChangeLabel.Dispose ();
				itemsChangeLabel = null;
			}

			if (okButton != null) {
				okButton.Dispose ();
				okButton = null;
			}
		}
	}
}
