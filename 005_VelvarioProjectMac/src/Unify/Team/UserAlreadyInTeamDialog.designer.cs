using Foundation;

namespace Velvario.ProjectMac.Unify.Team
{
	partial class UserAlreadyInTeamDialog
	{
		[Outlet]
		AppKit.NSButton cancelButton { get; set; }

		[Outlet]
		AppKit.NSButton inviteButton { get; set; }

		[Outlet]
		AppKit.NSTextField line1Label { get; set; }

		[Outlet]
		AppKit.NSTextField line2Label { get; set; }

		[Outlet]
		AppKit.NSTextField titleLabel { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (inviteButton != null) {
				inviteButton.Dispose ();
				inviteButton = null;
			}

			if (cancelButton != null) {
				cancelButton.Dispose ();
				cancelButton = null;
			}

			if (titleLabel != null) {
				titleLabel.Dispose ();
				titleLabel = null;
			}

			if (line1Label != null) {
				line1Label.Dispose ();
				line1Label = null;
			}

			if (line2Label != null) {
				line2Label.Dispose ();
				line2Label = null;
			}
		}
	}
}
