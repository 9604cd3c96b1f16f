/*
 * An NSView registered as ResourceGraphView that saves its size when a live resize starts and,
 * when the resize ends, adds the height change to verticalTranslateFix. DrawRect only calls the
 * base.
 */
using System.Runtime.InteropServices;

using Foundation;
using AppKit;
using CoreGraphics;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
	[Register ("ResourceGraphView")]
	public class ResourceGraphView : NSView
	{
		CGSize sizeBeforeResize;

		public ResourceGraphView (NativeHandle handle) : base (handle)
		{
		}

		public ResourceGraphView ()
		{
		}

		public override void ViewWillStartLiveResize ()
		{
			base.ViewWillStartLiveResize ();
			sizeBeforeResize = Bounds.Size;
		}

		NFloat verticalTranslateFix = 0;

		public override void ViewDidEndLiveResize ()
		{
			base.ViewDidEndLiveResize ();
			// For example, a resize from 300 to 360 adds 60, and later resizes keep adding to the
			// total.
			verticalTranslateFix += (Bounds.Height - sizeBeforeResize.Height);
		}

		public override void DrawRect (CGRect dirtyRect)
		{
			base.DrawRect (dirtyRect);
		}
	}
}
