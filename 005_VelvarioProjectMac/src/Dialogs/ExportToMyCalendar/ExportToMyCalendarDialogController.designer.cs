using Foundation;

namespace Velvario.ProjectMac.Dialogs.ExportToMyCalendar
{
	partial class ExportToMyCalendarDialogController
	{
		[Outlet]
		AppKit.NSButton beforeRadio { get; set; }

		[Outlet]
		AppKit.NSButton cancelButton { get; set; }

		[Outlet]
		AppKit.NSTextField criteriaLabel { get; set; }

		[Outlet]
		AppKit.NSButton criteriaRadio { get; set; }

		[Outlet]
		AppKit.NSTextField detailsLabel { get; set; }

		[Outlet]
		AppKit.NSButton futureRadio { get; set; }

		[Outlet]
		AppKit.NSButton helpBtn { get; set; }

		[Outlet]
		AppKit.NSTextField itemsLabel { get; set; }

		[Outlet]
		AppKit.NSButton milestoneRadio { get; set; }

		[Outlet]
		AppKit.NSButton noneRadio { get; set; }

		[Outlet]
		AppKit.NSButton notesCheckBox { get; set; }

		[Outlet]
		AppKit.NSButton okButton { get; set; }

		[Outlet]
		AppKit.NSButton projectRadio { get; set; }

		[Outlet]
		AppKit.NSTextField reminderLabel { get; set; }

		[Outlet]
		AppKit.NSButton resourceNamesCheckBox { get; set; }

		[Outlet]
		AppKit.NSButton selectedRadio { get; set; }

		[Outlet]
		AppKit.NSButton startRadio { get; set; }

		[Outlet]
		AppKit.NSButton taskNamesCheckBox { get; set; }

		[Outlet]
		AppKit.NSButton viewRadio { get; set; }

		[Action ("CriteriaChanged:")]
		partial void CriteriaChanged (NSObject sender);

		[Action ("ItemsChanged:")]
		partial void ItemsChanged (NSObject sender);

		[Action ("ReminderChanged:")]
		partial void ReminderChanged (NSObject sender);

		void ReleaseDesignerOutlets ()
		{
			if (beforeRadio != null) {
				beforeRadio.Dispose ();
				beforeRadio = null;
			}

			if (cancelButton != null) {
				cancelButton.Dispose ();
				cancelButton = null;
			}

			if (criteriaLabel != null) {
				criteriaLabel.Dispose ();
				criteriaLabel = null;
			}

			if (criteriaRadio != null) {
				criteriaRadio.Dispose ();
				criteriaRadio = null;
			}

			if (detailsLabel != null) {
				detailsLabel.Dispose ();
				detailsLabel = null;
			}

			if (futureRadio != null) {
				futureRadio.Dispose ();
				futureRadio = null;
			}

			if (itemsLabel != null) {
				itemsLabel.Dispose ();
				itemsLabel = null;
			}

			if (milestoneRadio != null) {
				milestoneRadio.Dispose ();
				milestoneRadio = null;
			}

			if (noneRadio != null) {
				noneRadio.Dispose ();
				noneRadio = null;
			}

			if (notesCheckBox != null) {
				notesCheckBox.Dispose ();
				notesCheckBox = null;
			}

			if (okButton != null) {
				okButton.Dispose ();
				okButton = null;
			}

			if (projectRadio != null) {
				projectRadio.Dispose ();
				projectRadio = null;
			}

			if (reminderLabel != null) {
				reminderLabel.Dispose ();
				reminderLabel = null;
			}

			if (resourceNamesCheckBox != null) {
				resourceNamesCheckBox.Dispose ();
				resourceNamesCheckBox = null;
			}

			if (selectedRadio != null) {
				selectedRadio.Dispose ();
				selectedRadio = null;
			}

			if (startRadio != null) {
				startRadio.Dispose ();
				startRadio = null;
			}

			if (taskNamesCheckBox != null) {
				taskNamesCheckBox.Dispose ();
				taskNamesCheckBox = null;
			}

			if (viewRadio != null) {
				viewRadio.Dispose ();
				viewRadio = null;
			}

			if (helpBtn != null) {
				helpBtn.Dispose ();
				helpBtn = null;
			}
		}
	}
}
