/*
 * Copies an image of the timeline to the clipboard at one of three widths. AwakeFromNib builds a
 * TimelineCopy for the document and wires the full size, email and presentation buttons. Each
 * click records the ribbon click, resizes the current timeline screen, renders and copies the
 * image, resizes again and closes the popover. When the document has no project file or is marked
 * corrupted, setup stops early.
 */
using Foundation;
using AppKit;
using ObjCRuntime;
using Velvario.ProjectMac.ContextMenus.ContextMenuForTimeline;
using ValdeTra.src.support.Tracking;
using ValdeTra.Mpp;

namespace Velvario.ProjectMac.PopoversRibbon
{
	[Register("CopyTimelinePopover")]
	public class CopyTimelinePopover : NSView
	{
		#region Constructors

		public CopyTimelinePopover(NativeHandle handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public CopyTimelinePopover(Foundation.NSCoder coder) : base(coder)
		{
			Initialize();
		}

		private void Initialize()
		{
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			// Returning here leaves timelineCopy null and attaches no handlers, titles or images,
			// so the buttons do nothing when clicked.
			if (document.mppFile == null || document.CorruptedMpp)
				return;

			// One TimelineCopy per popover, shared by all three handlers.
			timelineCopy = new TimelineCopy(document);

			fullSize.Title = MyDocument.GetRibbonItemText("kTimeline_FullSize", 15);
			fullSize.Image = MacUtils.loadImageFromBundle("Images/Ribbon/TimelineViewCopyFullSize.png");
			fullSize.Activated += (sender, e) =>
			{
				// The current screen must be a NewTimelineScreen; the casts in this handler throw
				// InvalidCastException otherwise.
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Copy_FullSize);

				((NewTimelineScreen)document.CurrentScreen).Resize();
				// Full size uses the main screen's visible frame width; for example, a 1440 point
				// wide frame gives a 1440 wide image.
				timelineCopy.CopyImageToClipboard(
					timelineCopy.GetImageForDesiredSizes((int)AppKit.NSScreen.MainScreen.VisibleFrame.Width));
				((NewTimelineScreen)document.CurrentScreen).Resize();

				// The popover is closed only after the copy and the second resize have finished.
				document.CopyTimelinePopover.Close();
			};

			forEmail.Title = MyDocument.GetRibbonItemText("kTimeline_ForEmail", 15);
			forEmail.Image = MacUtils.loadImageFromBundle("Images/Ribbon/TimelineViewCopyForEmail.png");
			forEmail.Activated += (sender, e) =>
			{
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Copy_ForEmail);

				((NewTimelineScreen)document.CurrentScreen).Resize();
				// The width is cast to int before halving, so integer division applies: a 1441
				// point frame gives 720. The presentation button uses this same half width.
				timelineCopy.CopyImageToClipboard(
					timelineCopy.GetImageForDesiredSizes((int)AppKit.NSScreen.MainScreen.VisibleFrame.Width / 2));
				((NewTimelineScreen)document.CurrentScreen).Resize();

				document.CopyTimelinePopover.Close();
			};

			forPresentation.Title = MyDocument.GetRibbonItemText("kTimeline_ForPresentation", 15);
			forPresentation.Image = MacUtils.loadImageFromBundle("Images/Ribbon/TimelineViewCopyForPresentation.png");
			forPresentation.Activated += (sender, e) =>
			{
				Tracking.Track_ClickFromRibbon(Tracking.RibbonButtons.Copy_ForPresentation);

				((NewTimelineScreen)document.CurrentScreen).Resize();
				timelineCopy.CopyImageToClipboard(
					timelineCopy.GetImageForDesiredSizes((int)AppKit.NSScreen.MainScreen.VisibleFrame.Width / 2));
				((NewTimelineScreen)document.CurrentScreen).Resize();

				document.CopyTimelinePopover.Close();
			};
		}

		#region Private Members

		// ReSharper disable once InconsistentNaming
		private TimelineCopy timelineCopy;

		#endregion Private Members

		#endregion

		#region Properties
		[Outlet]
		MyDocument document { get; set; }

		[Outlet]
		LockableButton fullSize { get; set; }
		[Outlet]
		LockableButton forEmail { get; set; }
		[Outlet]
		LockableButton forPresentation { get; set; }

		#endregion

		private void ReleaseDesignerOutlets()
		{
			if (document != null)
			{
				document.Dispose();
				document = null;
			}

			if (fullSize != null)
			{
				fullSize.Dispose();
				fullSize = null;
			}

			if (forEmail != null)
			{
				forEmail.Dispose();
				forEmail = null;
			}

			if (forPresentation != null)
			{
				forPresentation.Dispose();
				forPresentation = null;
			}
		}
	}
}
