using Foundation;

namespace Velvario.ProjectMac.Unify.Team
{
	[Register ("SetCustomScheduleDialog")]
	partial class SetCustomScheduleDialog
	{
		[Outlet]
		AppKit.NSButton cancelButton { get; set; }

		[Outlet]
		AppKit.NSTextField fridayLabel { get; set; }

		[Outlet]
		MPPFieldEditor fridayStepper { get; set; }

		[Outlet]
		AppKit.NSTextField mondayLabel { get; set; }

		[Outlet]
		MPPFieldEditor mondayStepper { get; set; }

		[Outlet]
		AppKit.NSButton okButton { get; set; }

		[Outlet]
		AppKit.NSTextField saturdayLabel { get; set; }

		[Outlet]
		MPPFieldEditor saturdayStepper { get; set; }

		[Outlet]
		AppKit.NSTextField sundayLabel { get; set; }

		[Outlet]
		MPPFieldEditor sundayStepper { get; set; }

		[Outlet]
		AppKit.NSTextField thursdayLabel { get; set; }

		[Outlet]
		MPPFieldEditor thursdayStepper { get; set; }

		[Outlet]
		AppKit.NSTextField tuesdayLabel { get; set; }

		[Outlet]
		MPPFieldEditor tuesdayStepper { get; set; }

		[Outlet]
		AppKit.NSTextField wednesdayLabel { get; set; }

		[Outlet]
		MPPFieldEditor wednesdayStepper { get; set; }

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

			if (sundayLabel != null) {
				sundayLabel.Dispose ();
				sundayLabel = null;
			}

			if (mondayLabel != null) {
				mondayLabel.Dispose ();
				mondayLabel = null;
			}

			if (tuesdayLabel != null) {
				tuesdayLabel.Dispose ();
				tuesdayLabel = null;
			}

			if (wednesdayLabel != null) {
				wednesdayLabel.Dispose ();
				wednesdayLabel = null;
			}

			if (thursdayLabel != null) {
				thursdayLabel.Dispose ();
				thursdayLabel = null;
			}

			if (fridayLabel != null) {
				fridayLabel.Dispose ();
				fridayLabel = null;
			}

			if (saturdayLabel != null) {
				saturdayLabel.Dispose ();
				saturdayLabel = null;
			}

			if (mondayStepper != null) {
				mondayStepper.Dispose ();
				mondayStepper = null;
			}

			if (tuesdayStepper != null) {
				tuesdayStepper.Dispose ();
				tuesdayStepper = null;
			}

			if (wednesdayStepper != null) {
				wednesdayStepper.Dispose ();
				wednesdayStepper = null;
			}

			if (thursdayStepper != null) {
				thursdayStepper.Dispose ();
				thursdayStepper = null;
			}

			if (fridayStepper != null) {
				fridayStepper.Dispose ();
				fridayStepper = null;
			}

			if (saturdayStepper != null) {
				saturdayStepper.Dispose ();
				saturdayStepper = null;
			}

			if (sundayStepper != null) {
				sundayStepper.Dispose ();
				sundayStepper = null;
			}
		}
	}
}
