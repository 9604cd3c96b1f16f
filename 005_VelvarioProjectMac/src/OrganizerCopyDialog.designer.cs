using Foundation;

namespace Velvario.ProjectMac
{
	[Register("OrganizerCopyDialog")]
	partial class OrganizerCopyDialog
	{
		[Outlet]
		AppKit.NSTextField infoLabel { get; set; }

		[Outlet]
		AppKit.NSButton noButton { get; set; }

		[Outlet]
		AppKit.NSTextField questionLabel { get; set; }

		[Outlet]
		AppKit.NSButton renameButton { get; set; }

		[Outlet]
		AppKit.NSButton yesButton { get; set; }

		void ReleaseDesignerOutlets()
		{
			if (infoLabel != null)
			{
				infoLabel.Dispose();
				infoLabel = null;
			}

			if (questionLabel != null)
			{
				questionLabel.Dispose();
				questionLabel = null;
			}

			if (yesButton != null)
			{
				yesButton.Dispose();
				yesButton = null;
			}

			if (noButton != null)
			{
				noButton.Dispose();
				noButton = null;
			}

			if (renameButton != null)
			{
				renameButton.Dispose();
				renameButton = null;
			}
		}
	}
}
