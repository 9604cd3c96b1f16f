/*
 * Borderless NSButton with a thin gray layer border. Its cell background turns to the app's light
 * theme color while the pointer is inside and back to clear on exit. The tracking area is rebuilt
 * on every UpdateTrackingAreas call so it follows the current bounds.
 */
using AppKit;
using Foundation;
using ObjCRuntime;

namespace Velvario.ProjectMac.CustomViews.CustomControls
{
	[Register("ButtonWithHover")]
	public class ButtonWithHover : NSButton
	{
		#region Constructors

		// Called when created from unmanaged code
		public ButtonWithHover() : base()
		{
		}
		public ButtonWithHover(NativeHandle handle) : base(handle)
		{
		}
		#endregion

		public override void AwakeFromNib() {
			base.AwakeFromNib();
			WantsLayer = true;
            Bordered = false;
			Layer.BorderColor = NSColor.Gray.CGColor;
			Layer.BorderWidth = 0.5f;
		}

		public override void MouseEntered(NSEvent theEvent) {
			// A null event lets code reset the hover color directly; the base handler runs only
			// for real events.
			if (theEvent != null)
				base.MouseEntered(theEvent);
			Cell.BackgroundColor = AppDelegate.themeColorLight;
		}

		public override void MouseExited(NSEvent theEvent) {
			if (theEvent != null)
				base.MouseExited(theEvent);
			Cell.BackgroundColor = NSColor.Clear;
		}

		public override void UpdateTrackingAreas() {
			// Removes every old area first, so a resize does not leave an area covering stale
			// bounds.
			foreach (var trackingArea in TrackingAreas())
				RemoveTrackingArea(trackingArea);

			CreateTrackingArea();

			base.UpdateTrackingAreas();
		}

		// Creates a new area to track the mouse
		void CreateTrackingArea() {
			// ActiveAlways keeps hover working even when the window is not key.
			var options =
				NSTrackingAreaOptions.ActiveAlways |
				NSTrackingAreaOptions.MouseEnteredAndExited;

			//https://devforums.apple.com/message/920230#920230
			NSTrackingArea ntTall = new NSTrackingArea(Bounds, options, this, null);

			AddTrackingArea(ntTall);
		}
	}
}
