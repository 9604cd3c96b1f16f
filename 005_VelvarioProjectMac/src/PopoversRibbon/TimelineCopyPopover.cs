/*
 * Ribbon popover view with two buttons that copy the timeline to the clipboard as an image, either
 * the visible part or the full size. AwakeFromNib sets their titles, icons and handlers. Each
 * handler records a tracking event and then asks the document's timeline controller to copy, so
 * the event is still recorded but nothing is copied when that controller is null.
 */
using System;

using Foundation;
using AppKit;

namespace Velvario.ProjectMac.PopoversRibbon
{
	[Register ("TimelineCopyPopover")]
	public class TimelineCopyPopover : NSView
	{
		public MyDocument Document;
		public TimelineCopyPopover (ObjCRuntime.NativeHandle handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public TimelineCopyPopover (NSCoder coder) : base (coder)
		{
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			copyFull.Title = MyDocument.GetRibbonItemText("kTimeline_FullSize", 15);
			copyFull.Image = MacUtils.loadImageFromBundle("Images/Ribbon/TimelineViewCopyFullSize.png");
			copyFull.Activated += CopyFullActivated;

			copyVisible.Title = MyDocument.GetRibbonItemText("kTimeline_Copy_Visible", 15);
			copyVisible.Image = MacUtils.loadImageFromBundle("Images/Ribbon/TimelineViewCopyForEmail.png");
			copyVisible.Activated += CopyVisibleActivated;

			// Both icons are forced to the same 24 by 30 point size after loading, whatever the
			// size of the bundled image.
			var size = new CoreGraphics.CGSize(24, 30);
			copyFull.Image.Size = size;
			copyVisible.Image.Size = size;
		}

		void CopyVisibleActivated (object sender, EventArgs e)
		{
			VelvarioTracking.HTrack.TrackEvent (VelvarioTracking.HTrack.Events.HPM_TM_Copy_Visible);
			document.TimelineScreen.Controller?.CopyAsImageVisibleToClipboard ();
		}

		void CopyFullActivated (object sender, EventArgs e)
		{
			VelvarioTracking.HTrack.TrackEvent (VelvarioTracking.HTrack.Events.HPM_TM_Copy_Full);
			document.TimelineScreen.Controller?.CopyAsImageFullSizeToClipboard ();
		}

		/// <summary>
		/// Set from the nib; both copy handlers reach the timeline controller through this
		/// reference.
		/// </summary>
		[Outlet]
		MyDocument document { get; set; }


		[Outlet]
		LockableButton copyFull { get; set; }

		[Outlet]
		LockableButton copyVisible { get; set; }

		/// <summary>
		/// Disposes and clears each connected outlet, the document reference included.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (document != null) {
				document.Dispose ();
				document = null;
			}

			if (copyFull != null) {
				copyFull.Dispose ();
				copyFull = null;
			}

			if (copyVisible != null) {
				copyVisible.Dispose ();
				copyVisible = null;
			}
		}
	}
}
