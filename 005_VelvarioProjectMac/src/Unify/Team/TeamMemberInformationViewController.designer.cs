using Foundation;

namespace Velvario.ProjectMac.Unify.Team
{
	[Register ("TeamMemberInformationViewController")]
	partial class TeamMemberInformationViewController
	{
		[Outlet]
		StrictComboBox adminComboBox { get; set; }

		[Outlet]
		AppKit.NSTextField adminLabel { get; set; }

		[Outlet]
		AppKit.NSButton advancedButton { get; set; }

		[Outlet]
		AppKit.NSView passwordSectionView { get; set; }

		[Outlet]
		AppKit.NSView advancedView { get; set; }

		[Outlet]
		AppKit.NSButton deleteTimeOffButton { get; set; }

		[Outlet]
		Velvario.ProjectMac.Unify.Divisions.ComboBoxWithDivisions divisionsComboBox { get; set; }

		[Outlet]
		AppKit.NSTextField divisionsLabel { get; set; }

		[Outlet]
		AppKit.NSTextField emailLabel { get; set; }

		[Outlet]
		AppKit.NSTextField emailTextField { get; set; }

		[Outlet]
		AppKit.NSTextField nameLabel { get; set; }

		[Outlet]
		AppKit.NSTextField nameTextField { get; set; }

		[Outlet]
		RolePicker roleComboBox { get; set; }

		[Outlet]
		AppKit.NSTextField roleLabel { get; set; }

		[Outlet]
		StrictComboBox scheduleComboBox { get; set; }

		[Outlet]
		AppKit.NSTextField scheduleLabel { get; set; }

		[Outlet]
		AppKit.NSBox timeOffBox { get; set; }

		[Outlet]
		EditableGrid timeOffgrid { get; set; }

		[Outlet]
		AppKit.NSButton resetButton { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (deleteTimeOffButton != null) {
				deleteTimeOffButton.Dispose ();
				deleteTimeOffButton = null;
			}

			if (adminComboBox != null) {
				adminComboBox.Dispose ();
				adminComboBox = null;
			}

			if (adminLabel != null) {
				adminLabel.Dispose ();
				adminLabel = null;
			}

			if (advancedButton != null) {
				advancedButton.Dispose ();
				advancedButton = null;
			}

			if (passwordSectionView != null) {
				passwordSectionView.Dispose ();
				passwordSectionView = null;
			}

			if (advancedView != null) {
				advancedView.Dispose ();
				advancedView = null;
			}

			if (divisionsComboBox != null) {
				divisionsComboBox.Dispose ();
				divisionsComboBox = null;
			}

			if (divisionsLabel != null) {
				divisionsLabel.Dispose ();
				divisionsLabel = null;
			}

			if (emailLabel != null) {
				emailLabel.Dispose ();
				emailLabel = null;
			}

			if (emailTextField != null) {
				emailTextField.Dispose ();
				emailTextField = null;
			}

			if (nameLabel != null) {
				nameLabel.Dispose ();
				nameLabel = null;
			}

			if (nameTextField != null) {
				nameTextField.Dispose ();
				nameTextField = null;
			}

			if (roleComboBox != null) {
				roleComboBox.Dispose ();
				roleComboBox = null;
			}

			if (roleLabel != null) {
				roleLabel.Dispose ();
				roleLabel = null;
			}

			if (scheduleComboBox != null) {
				scheduleComboBox.Dispose ();
				scheduleComboBox = null;
			}

			if (scheduleLabel != null) {
				scheduleLabel.Dispose ();
				scheduleLabel = null;
			}

			if (timeOffBox != null) {
				timeOffBox.Dispose ();
				timeOffBox = null;
			}

			if (timeOffgrid != null) {
				timeOffgrid.Dispose ();
				timeOffgrid = null;
			}

			if (resetButton != null) {
				resetButton.Dispose ();
				resetButton = null;
			}
		}
	}
}
