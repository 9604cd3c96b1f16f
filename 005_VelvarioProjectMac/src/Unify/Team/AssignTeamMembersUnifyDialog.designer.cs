using Foundation;
using AppKit;

namespace Velvario.ProjectMac.Unify.Team
{
	partial class AssignTeamMembersUnifyDialog
	{
		[Outlet]
		AppKit.NSButton addNewMemberButton { get; set; }

		[Outlet]
		AppKit.NSButton assignButton { get; set; }

		[Outlet]
		AppKit.NSTableView assignTableView { get; set; }

		[Outlet]
		AppKit.NSButton cancelButton { get; set; }

		[Outlet]
		AppKit.NSButton helpButton { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (cancelButton != null) {
				cancelButton.Dispose ();
				cancelButton = null;
			}

			if (assignButton != null) {
				assignButton.Dispose ();
				assignButton = null;
			}

			if (helpButton != null) {
				helpButton.Dispose ();
				helpButton = null;
			}

			if (addNewMemberButton != null) {
				addNewMemberButton.Dispose ();
				addNewMemberButton = null;
			}

			if (assignTableView != null) {
				assignTableView.Dispose ();
				assignTableView = null;
			}
		}
	}
}
