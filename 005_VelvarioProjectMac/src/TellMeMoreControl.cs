/*
 * Styles a view loaded from a nib as a fixed-size, rounded box with a light gray border and
 * near-white fill; the constructors add nothing else.
 */
using Foundation;
using AppKit;
using CoreGraphics;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
	[Register("TellMeMoreControl")]
  public class TellMeMoreControl : NSView
	{
		public TellMeMoreControl (NativeHandle handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public TellMeMoreControl (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			// Keeps the nib's origin but forces a 205 by 25 size.
			Frame = new CGRect (Frame.Location, new CGSize (205, 25));

			WantsLayer = true;
			Layer.BorderColor = NSColor.LightGray.CGColor;
			Layer.CornerRadius = 5;
			Layer.BorderWidth = 0.8f;
			Layer.BackgroundColor = NSColor.FromRgb (250, 250, 250).CGColor;
		}
	}
}
