/*
 * Table view that hands mouse-move and mouse-down events to optional callbacks, after the base
 * handling has run. Initialize adds the tracking area that makes move events arrive.
 */
using System;
using CoreGraphics;
using AppKit;
using Foundation;
using ObjCRuntime;

namespace Velvario.ProjectMac.CustomViews.CustomControls
{
	[Register("CustomTableViewWithMouseEvents")]
	public class CustomTableViewWithMouseEvents : NSTableView
	{
		/// <summary>
		/// Public delegate fields: null means no listener, and assigning a new one replaces the
		/// previous one.
		/// </summary>
		public Action<NSEvent> OnMouseMoved;
		public Action<NSEvent> OnMouseDown;

		#region Constructors

		// Called when created from unmanaged code
		public CustomTableViewWithMouseEvents() : base()
		{
		}
		public CustomTableViewWithMouseEvents(NativeHandle handle) : base(handle)
		{
		}
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public CustomTableViewWithMouseEvents(NSCoder coder) : base(coder)
		{
		}
		#endregion

		public void Initialize()
		{
			// The MouseMoved option is what makes MouseMoved get called; the area is fixed to the
			// bounds at call time and works only in the key window.
			NSTrackingArea nSTrackingArea = new NSTrackingArea(Bounds, NSTrackingAreaOptions.ActiveInKeyWindow | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.MouseEnteredAndExited, this, null);
			AddTrackingArea(nSTrackingArea);
		}

		public override void MouseMoved(NSEvent theEvent)
		{
			base.MouseMoved(theEvent);
			OnMouseMoved?.Invoke(theEvent);
		}

		public override void MouseDown(NSEvent theEvent)
		{
			base.MouseDown(theEvent);
			OnMouseDown?.Invoke(theEvent);
		}
	}
}
