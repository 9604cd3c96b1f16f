/*
 * A layer-backed view that works as a selectable button. Hovering shades it light grey; a single
 * click fires OnMouseUp, marks it selected and shades it darker. While IsSelected is true, enter
 * and exit events leave the colour unchanged. SetDefaultColor clears selection and restores
 * _defaultColor, which AwakeFromNib sets to null, meaning no background.
 */
using System;
using AppKit;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace Velvario.VisualReports
{
	[Register("CustomChartButton")]
	public class CustomChartButton : NSView
	{
		public Action OnMouseUp;
		public Action OnMouseDoubleClick;
		public bool IsSelected = false;
		public NSColor _mouseHoverColor;
		public NSColor _mouseClickColor;
		public NSColor _defaultColor;
		public CustomChartButton(NativeHandle handle) : base(handle)
		{
		}

        [Export("initWithCoder:")]
		public CustomChartButton(NSCoder coder) : base(coder)
		{
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			// Layer is used by every mouse handler and needs the view to be layer-backed.
			WantsLayer = true;
			_mouseHoverColor = NSColor.FromRgba(0.8627451f,0.8627451f,0.8627451f,1);
			_mouseClickColor = NSColor.FromRgba(0.7843137f, 0.7843137f, 0.7843137f, 1);
			_defaultColor = null;
		}

		public override void UpdateTrackingAreas()
		{
			base.UpdateTrackingAreas();

			// Old areas are removed so that each bounds change does not stack another area and
			// repeat enter and exit events.
			foreach (var trackingArea in TrackingAreas())
			{
				RemoveTrackingArea(trackingArea);
			}

			var trackingAreaOptions = NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.ActiveInActiveApp;
			var trackingArea1 = new NSTrackingArea(Bounds, trackingAreaOptions, this, null);
			AddTrackingArea(trackingArea1);
		}

		public override void MouseEntered(NSEvent theEvent)
		{
			base.MouseEntered(theEvent);
			if (IsSelected) {
				return;
			}

			Layer.BackgroundColor = _mouseHoverColor.CGColor;
		}

		public override void MouseExited(NSEvent theEvent)
		{
			base.MouseExited(theEvent);
			if (IsSelected)
			{
				return;
			}
			Layer.BackgroundColor = _defaultColor?.CGColor;
		}

		public void SetDefaultColor()
		{
			IsSelected = false;
			Layer.BackgroundColor = _defaultColor?.CGColor;
		}

		public override void MouseUp(NSEvent theEvent)
		{
			base.MouseUp(theEvent);

			// AppKit delivers a ClickCount 1 mouse-up before the ClickCount 2 one. So by the time
			// OnMouseDoubleClick runs, the first click has already selected the button and fired
			// OnMouseUp.
			if (theEvent.ClickCount == 2)
			{
				OnMouseDoubleClick?.Invoke();
			}
			else
			{
				OnMouseUp?.Invoke();
				IsSelected = true;
				Layer.BackgroundColor = _mouseClickColor.CGColor;
			}
		}

		void ReleaseDesignerOutlets()
		{
		}
	}
}
