/*
 * A view that fills the area being redrawn with an optional colour and then runs the base drawing.
 * Each constructor turns on clipping to bounds when AppDelegate.IsSonomaOrHigher is true.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Velvario.ProjectMac
{
	[Register("CustomBackgroundNSView")]
	public class CustomBackgroundNSView : ClipToBoundsNSView
	{
		/// <summary>
		/// While this is null the fill is skipped and only the base drawing runs.
		/// </summary>
		public NSColor backgroundColor;


		public CustomBackgroundNSView() : base()
        {
			SetClipsToBounds();
		}

		public CustomBackgroundNSView(NSCoder coder) : base(coder)
        {
			SetClipsToBounds();
		}
		public CustomBackgroundNSView (ObjCRuntime.NativeHandle handle) : base (handle)
		{
			SetClipsToBounds();
		}
		public CustomBackgroundNSView(CGRect frame) : base(frame)
        {
			SetClipsToBounds();
		}

		private void SetClipsToBounds()
        {
			if (AppDelegate.IsSonomaOrHigher)
			{
				ClipsToBounds = true;
			}
		}

		public override void DrawRect(CGRect dirtyRect)
        {
            try
            {
				if (backgroundColor != null)
				{
					backgroundColor.SetFill();
					NSGraphics.RectFill(dirtyRect);
				}
            }
            catch (Exception ex)
            {
                // A drawing failure is reported here, and the base drawing below still runs.
                MainClass.ShowErrorAtDrawing(ex);
            }

			base.DrawRect(dirtyRect);
		}

	}
}
