using Foundation;

namespace Velvario.ProjectMac
{
	partial class SortByWindow
	{
		[Outlet]
		AppKit.NSMatrix ascending1Radio { get; set; }

		[Outlet]
		AppKit.NSButtonCell ascending1Text { get; set; }

		[Outlet]
		AppKit.NSMatrix ascending2Radio { get; set; }

		[Outlet]
		AppKit.NSButtonCell ascending2Text { get; set; }

		[Outlet]
		AppKit.NSMatrix ascending3Radio { get; set; }

		[Outlet]
		AppKit.NSButtonCell ascending3Text { get; set; }

		[Outlet]
		AppKit.NSButton cancelButton { get; set; }

		[Outlet]
		StrictComboBox criteria1Combo { get; set; }

		[Outlet]
		StrictComboBox criteria2Combo { get; set; }

		[Outlet]
		StrictComboBox criteria3Combo { get; set; }

		[Outlet]
		AppKit.NSButtonCell descending1Text { get; set; }

		[Outlet]
		AppKit.NSButtonCell descending2Text { get; set; }

		[Outlet]
		AppKit.NSButtonCell descending3Text { get; set; }

		[Outlet]
		AppKit.NSButton helpBtn { get; set; }

		[Outlet]
		AppKit.NSButton keepOutlineCheckbox { get; set; }

		[Outlet]
		AppKit.NSButton resetButton { get; set; }

		[Outlet]
		AppKit.NSButton sortButton { get; set; }

		[Outlet]
		AppKit.NSBox sortByBox { get; set; }

		[Outlet]
		AppKit.NSBox thenBy1Box { get; set; }

		[Outlet]
		AppKit.NSBox thenBy2Box { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (ascending1Radio != null) {
				ascending1Radio.Dispose ();
				ascending1Radio = null;
			}

			if (ascending1Text != null) {
				ascending1Text.Dispose ();
				ascending1Text = null;
			}

			if (ascending2Radio != null) {
				ascending2Radio.Dispose ();
				ascending2Radio = null;
			}

			if (ascending2Text != null) {
				ascending2Text.Dispose ();
				ascending2Text = null;
			}

			if (ascending3Radio != null) {
				ascending3Radio.Dispose ();
				ascending3Radio = null;
			}

			if (ascending3Text != null) {
				ascending3Text.Dispose ();
				ascending3Text = null;
			}

			if (cancelButton != null) {
				cancelButton.Dispose ();
				cancelButton = null;
			}

			if (criteria1Combo != null) {
				criteria1Combo.Dispose ();
				criteria1Combo = null;
			}

			if (criteria2Combo != null) {
				criteria2Combo.Dispose ();
				criteria2Combo = null;
			}

			if (criteria3Combo != null) {
				criteria3Combo.Dispose ();
				criteria3Combo = null;
			}

			if (descending1Text != null) {
				descending1Text.Dispose ();
				descending1Text = null;
			}

			if (descending2Text != null) {
				descending2Text.Dispose ();
				descending2Text = null;
			}

			if (descending3Text != null) {
				descending3Text.Dispose ();
				descending3Text = null;
			}

			if (keepOutlineCheckbox != null) {
				keepOutlineCheckbox.Dispose ();
				keepOutlineCheckbox = null;
			}

			if (resetButton != null) {
				resetButton.Dispose ();
				resetButton = null;
			}

			if (sortButton != null) {
				sortButton.Dispose ();
				sortButton = null;
			}

			if (sortByBox != null) {
				sortByBox.Dispose ();
				sortByBox = null;
			}

			if (thenBy1Box != null) {
				thenBy1Box.Dispose ();
				thenBy1Box = null;
			}

			if (thenBy2Box != null) {
				thenBy2Box.Dispose ();
				thenBy2Box = null;
			}

			if (helpBtn != null) {
				helpBtn.Dispose ();
				helpBtn = null;
			}
		}
	}
}
