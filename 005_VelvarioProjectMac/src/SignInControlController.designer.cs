// WARNING
//
// This file has been generated automatically by Xamarin Studio from the outlets and
// actions declared in your storyboard file.
// Manual changes to this file will not be maintained.
//
using Foundation;
using System.CodeDom.Compiler;

namespace Velvario.ProjectMac
{
	[Register ("SignInControlController")]
	partial class SignInControlController
	{
		[Outlet]
		AppKit.NSButton accountIconButton { get; set; }

		[Outlet]
		AppKit.NSButton dropDownButton { get; set; }

		[Outlet]
		AppKit.NSTextField emailPopover { get; set; }

		[Outlet]
		Velvario.ProjectMac.TextFieldWithEvents leftLabel { get; set; }

		[Outlet]
		AppKit.NSButton manageAccount { get; set; }

		[Outlet]
		AppKit.NSButton myTasksButton { get; set; }

		[Outlet]
		AppKit.NSButton signInButton { get; set; }

		[Outlet]
		AppKit.NSPopover signInPopover { get; set; }

		[Outlet]
		AppKit.NSButton signOutButton { get; set; }

		[Outlet]
		AppKit.NSButton teamMembersButton { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (accountIconButton != null) {
				accountIconButton.Dispose ();
				accountIconButton = null;
			}

			if (dropDownButton != null) {
				dropDownButton.Dispose ();
				dropDownButton = null;
			}

			if (emailPopover != null) {
				emailPopover.Dispose ();
				emailPopover = null;
			}

			if (leftLabel != null) {
				leftLabel.Dispose ();
				leftLabel = null;
			}

			if (manageAccount != null) {
				manageAccount.Dispose ();
				manageAccount = null;
			}

			if (myTasksButton != null) {
				myTasksButton.Dispose ();
				myTasksButton = null;
			}

			if (signInButton != null) {
				signInButton.Dispose ();
				signInButton = null;
			}

			if (signInPopover != null) {
				signInPopover.Dispose ();
				signInPopover = null;
			}

			if (signOutButton != null) {
				signOutButton.Dispose ();
				signOutButton = null;
			}

			if (teamMembersButton != null) {
				teamMembersButton.Dispose ();
				teamMembersButton = null;
			}
		}
	}
}
