/*
 * View that raises WasMouseDown for both left and right presses, in each case after the base
 * handling.
 */
using System;
using AppKit;
using Foundation;
using ObjCRuntime;

namespace Velvario.ProjectMac.CustomViews.CustomControls
{
	[Register("ClickableView")]
	public class ClickableView : NSView
	{
		#region Constructors

		// Called when created from unmanaged code
		public ClickableView() : base()
		{
		}
		public ClickableView(NativeHandle handle) : base(handle)
		{
		}
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public ClickableView(NSCoder coder) : base(coder)
		{
		}
		#endregion

		public Action WasMouseDown;

		public void Initialize()
		{
			// The area is fixed to the bounds at call time, active only in the key window, and
			// each call adds another area.
			NSTrackingArea nSTrackingArea = new NSTrackingArea(Bounds, NSTrackingAreaOptions.ActiveInKeyWindow | NSTrackingAreaOptions.MouseEnteredAndExited, this, null);
			AddTrackingArea(nSTrackingArea);
		}

		public override void MouseDown(NSEvent theEvent)
		{
			base.MouseDown(theEvent);
			WasMouseDown?.Invoke();
		}

		/// <summary>
		/// Right presses use the same callback, so a handler cannot tell which button was pressed.
		/// </summary>
		public override void RightMouseDown(NSEvent theEvent)
		{
			base.RightMouseDown(theEvent);
			WasMouseDown?.Invoke();
		}
	}
}
