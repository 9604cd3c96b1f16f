using Foundation;

namespace Velvario.ProjectMac
{
	partial class SelectLanguageDialog
	{
		[Outlet]
		AppKit.NSButton cancelButton { get; set; }

		[Outlet]
		AppKit.NSButton helpBtn { get; set; }

		[Outlet]
		StrictComboBox languageComboBox { get; set; }

		[Outlet]
		AppKit.NSTextField languageLabel { get; set; }

		[Outlet]
		AppKit.NSButton okButton { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (cancelButton != null) {
				cancelButton.Dispose ();
				cancelButton = null;
			}

			if (languageComboBox != null) {
				languageComboBox.Dispose ();
				languageComboBox = null;
			}

			if (languageLabel != null) {
				languageLabel.Dispose ();
				languageLabel = null;
			}

			if (okButton != null) {
				okButton.Dispose ();
				okButton = null;
			}

			if (helpBtn != null) {
				helpBtn.Dispose ();
				helpBtn = null;
			}
		}
	}
}
