// WARNING
//
// This file has been generated automatically by Visual Studio to store outlets and
// actions made in the UI designer. If it is removed, they will be lost.
// Manual changes to this file may not be handled correctly.
//
using Foundation;
using System.CodeDom.Compiler;

namespace Velvario.ProjectMac.Unify.Team
{
	[Register ("TeamInformationDialog")]
	partial class TeamInformationDialog
	{
		[Outlet]
		AppKit.NSButton cancelButton { get; set; }

		[Outlet]
		AppKit.NSView contentView { get; set; }

		[Outlet]
		AppKit.NSButton helpButton { get; set; }
		
		[Outlet]
		AppKit.NSImageView loadingImage { get; set; }

		[Outlet]
		AppKit.NSButton okButton { get; set; }


		void ReleaseDesignerOutlets ()
		{
			if (cancelButton != null) {
				cancelButton.Dispose ();
				cancelButton = null;
			}

			if (helpButton != null) {
				helpButton.Dispose ();
				helpButton = null;
			}

			if (okButton != null) {
				okButton.Dispose ();
				okButton = null;
			}

			if (contentView != null) {
				contentView.Dispose ();
				contentView = null;
			}
			
			if (loadingImage != null) {
				loadingImage.Dispose ();
				loadingImage = null;
			}
		}
	}
}
