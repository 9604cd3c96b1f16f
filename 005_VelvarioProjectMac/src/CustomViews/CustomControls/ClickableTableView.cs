/*
 * Table view that raises WasRightMouseDown after the default right-click handling has run.
 */
using System;
using AppKit;
using Foundation;
using ObjCRuntime;

namespace Velvario.ProjectMac.CustomViews.CustomControls
{
	[Register("ClickableTableView")]
	public class ClickableTableView : NSTableView
	{
		#region Constructors

		// Called when created from unmanaged code
		public ClickableTableView() : base()
		{
		}
		public ClickableTableView(NativeHandle handle) : base(handle)
		{
		}
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public ClickableTableView(NSCoder coder) : base(coder)
		{
		}
		#endregion

		public Action WasRightMouseDown;

		public void Initialize()
		{
			// The area covers the bounds at the time of the call and is not updated afterwards; it
			// tracks only while the window is key, and each call adds another area.
			NSTrackingArea nSTrackingArea = new NSTrackingArea(Bounds, NSTrackingAreaOptions.ActiveInKeyWindow | NSTrackingAreaOptions.MouseEnteredAndExited, this, null);
			AddTrackingArea(nSTrackingArea);
		}

		public override void RightMouseDown(NSEvent theEvent)
		{
			base.RightMouseDown(theEvent);
			WasRightMouseDown?.Invoke();
		}
	}
}
