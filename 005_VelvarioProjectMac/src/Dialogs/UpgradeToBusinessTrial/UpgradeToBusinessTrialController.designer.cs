// WARNING
//
// This file has been generated automatically by Xamarin Studio from the outlets and
// actions declared in your storyboard file.
// Manual changes to this file will not be maintained.
//
using Foundation;
using System.CodeDom.Compiler;

namespace Velvario.ProjectMac.Dialogs.UpgradeToBusinessTrial
{
	partial class UpgradeToBusinessTrialController
	{
		[Outlet]
		AppKit.NSButton helpButton { get; set; }

		[Outlet]
		AppKit.NSImageView hppImageView { get; set; }

		[Outlet]
		AppKit.NSTextField infoTextField { get; set; }

		[Outlet]
		AppKit.NSButton noButton { get; set; }

		[Outlet]
		AppKit.NSButton yesButton { get; set; }
		
		void ReleaseDesignerOutlets ()
		{
			if (yesButton != null) {
				yesButton.Dispose ();
				yesButton = null;
			}

			if (noButton != null) {
				noButton.Dispose ();
				noButton = null;
			}

			if (helpButton != null) {
				helpButton.Dispose ();
				helpButton = null;
			}

			if (infoTextField != null) {
				infoTextField.Dispose ();
				infoTextField = null;
			}

			if (hppImageView != null) {
				hppImageView.Dispose ();
				hppImageView = null;
			}
		}
	}
}
