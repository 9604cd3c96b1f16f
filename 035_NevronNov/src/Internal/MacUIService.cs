using AppKit;
using Nevron.Nov.Graphics;

namespace Nevron.Nov.Internal
{
	/// <summary>
	/// The UI service of the Mac integration: it publishes the native event being processed and
	/// gives the mouse position in screen coordinates that grow downwards from the top of the
	/// primary screen.
	/// </summary>
	internal sealed class MacUIService : UAS
	{
		private MacUIService()
		{
		}

		/// <summary>
		/// Converts a point in Cocoa screen coordinates, whose origin is the bottom-left corner of
		/// the primary screen, to one whose origin is its top-left corner.
		/// </summary>
		internal static NPoint ToTopLeftOrigin(NPoint point)
		{
			NSScreen screen = NSScreen.MainScreen;
			double height = screen == null ? 0 : (double)screen.Frame.Height;
			return new NPoint(point.X, height - point.Y);
		}

		internal NPoint GetMouseLocation()
		{
			CoreGraphics.CGPoint location = NSEvent.CurrentMouseLocation;
			return ToTopLeftOrigin(new NPoint(location.X, location.Y));
		}

		internal NativeEventScope CurrentEventScope;

		/// <summary>
		/// The unit of view sizes: Cocoa points are device independent pixels of the toolkit.
		/// </summary>
		internal static readonly NUnit ViewUnit = NUnit.DIP;

		internal static readonly MacUIService Instance = new MacUIService();
	}
}
