using Foundation;
using AppKit;

namespace Velvario.ProjectMac
{
	[Register ("TextViewsControlForPrintController")]
	partial class TextViewsControlForPrintController
	{
		[Outlet]
		NSButton addGeneralButton { get; set; }

		[Outlet]
		NSButton addImageButton { get; set; }

		[Outlet]
		NSButton addProjectFieldsButton { get; set; }

		[Outlet]
		NSView centerCustomView { get; set; }

		[Outlet]
		NSTabViewItem centerTabItem { get; set; }

		[Outlet]
		NSButton currentDateButton { get; set; }

		[Outlet]
		NSButton currentTimeButton { get; set; }

		[Outlet]
		NSButton fileNameButton { get; set; }

		[Outlet]
		StrictComboBox generalComboBox { get; set; }

		[Outlet]
		NSTextField generalLabel { get; set; }

		[Outlet]
		NSView leftCustomView { get; set; }

		[Outlet]
		NSTabViewItem leftTabItem { get; set; }

		[Outlet]
		NSButton pageNumberButton { get; set; }

		[Outlet]
		StrictComboBox projectFieldsComboBox { get; set; }

		[Outlet]
		NSTextField projectFieldsLabel { get; set; }

		[Outlet]
		NSView rightCustomView { get; set; }

		[Outlet]
		NSTabViewItem rightTabItem { get; set; }

		[Outlet]
		NSTabView tabView { get; set; }

		[Outlet]
		NSButton totalPageCountButton { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (leftCustomView != null) {
				leftCustomView.Dispose ();
				leftCustomView = null;
			}

			if (centerCustomView != null) {
				centerCustomView.Dispose ();
				centerCustomView = null;
			}

			if (rightCustomView != null) {
				rightCustomView.Dispose ();
				rightCustomView = null;
			}

			if (addImageButton != null) {
				addImageButton.Dispose ();
				addImageButton = null;
			}

			if (addGeneralButton != null) {
				addGeneralButton.Dispose ();
				addGeneralButton = null;
			}

			if (addProjectFieldsButton != null) {
				addProjectFieldsButton.Dispose ();
				addProjectFieldsButton = null;
			}

			if (centerTabItem != null) {
				centerTabItem.Dispose ();
				centerTabItem = null;
			}

			if (currentDateButton != null) {
				currentDateButton.Dispose ();
				currentDateButton = null;
			}

			if (currentTimeButton != null) {
				currentTimeButton.Dispose ();
				currentTimeButton = null;
			}

			if (fileNameButton != null) {
				fileNameButton.Dispose ();
				fileNameButton = null;
			}

			if (generalComboBox != null) {
				generalComboBox.Dispose ();
				generalComboBox = null;
			}

			if (generalLabel != null) {
				generalLabel.Dispose ();
				generalLabel = null;
			}

			if (leftTabItem != null) {
				leftTabItem.Dispose ();
				leftTabItem = null;
			}

			if (pageNumberButton != null) {
				pageNumberButton.Dispose ();
				pageNumberButton = null;
			}

			if (projectFieldsComboBox != null) {
				projectFieldsComboBox.Dispose ();
				projectFieldsComboBox = null;
			}

			if (projectFieldsLabel != null) {
				projectFieldsLabel.Dispose ();
				projectFieldsLabel = null;
			}

			if (rightTabItem != null) {
				rightTabItem.Dispose ();
				rightTabItem = null;
			}

			if (tabView != null) {
				tabView.Dispose ();
				tabView = null;
			}

			if (totalPageCountButton != null) {
				totalPageCountButton.Dispose ();
				totalPageCountButton = null;
			}
		}
	}
}
