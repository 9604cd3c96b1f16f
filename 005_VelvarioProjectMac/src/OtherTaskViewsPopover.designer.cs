using Foundation;

namespace Velvario.ProjectMac
{
	partial class OtherTaskViewsPopover
	{
		[Outlet]
		MyDocument document { get; set; }

		[Outlet]
		LockableButton moreViewsButton { get; set; }

		[Outlet]
		LockableButton taskBoardButton { get; set; }

		[Outlet]
		LockableButton taskSheetButton { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (taskBoardButton != null) {
				taskBoardButton.Dispose ();
				taskBoardButton = null;
			}

			if (document != null) {
				document.Dispose ();
				document = null;
			}

			if (moreViewsButton != null) {
				moreViewsButton.Dispose ();
				moreViewsButton = null;
			}

			if (taskSheetButton != null) {
				taskSheetButton.Dispose ();
				taskSheetButton = null;
			}
		}
	}
}
