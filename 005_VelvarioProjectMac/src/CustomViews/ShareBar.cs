/*
 * Green bar stretched across its parent's width, showing "You can Share your project with others."
 * with "Share" in bold, and a "Share Project" button near the right edge.
 */
using AppKit;
using CoreGraphics;
using Foundation;

namespace Velvario.ProjectMac.CustomViews
{
	public class ShareBar : CustomBackgroundNSView
	{
		NSTextField _label;
		NSButton _shareButton;

		public ShareBar (CGRect rect) : base(rect)
		{
			Initialize ();
		}

		void Initialize ()
		{
			backgroundColor = NSColor.Green;
			AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MaxXMargin | NSViewResizingMask.MinYMargin;

			// Label inset 18 points on each side: width minus 36.
			_label = new NSTextField (new CGRect (18, 12, Frame.Width - 36, 17));
			_label.Editable = false;

			var attribString = new NSMutableAttributedString ();

			var attribString1 = new NSAttributedString ("You can ");
			var attribString2 = new NSAttributedString ("Share", NSFont.BoldSystemFontOfSize (NSFont.SystemFontSize));
			var attribString3 = new NSAttributedString (" your project with others.");
			attribString.Append (attribString1);
			attribString.Append (attribString2);
			attribString.Append (attribString3);

			_label.AttributedStringValue = attribString;
			AddSubview (_label);

			var buttonWidth = 112;
			var rightPadding = 46;
			// Button x = width − 112 − 46; for example, a 600-wide bar puts it at 442.
			_shareButton = new NSButton (new CGRect (Frame.Width - buttonWidth - rightPadding, 2, buttonWidth, 32));
			_shareButton.Title = "Share Project";
			_shareButton.AutoresizingMask = NSViewResizingMask.MaxYMargin | NSViewResizingMask.MaxXMargin;

			AddSubview (_shareButton);
		}
	}
}
