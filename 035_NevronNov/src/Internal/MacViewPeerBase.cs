/*
 * Declares the contract MacPeerView relies on: painting, mouse, keyboard, focus, capture and drag
 * callbacks, plus the hosted NWindow. The view forwards each AppKit event to the matching abstract
 * member, and reads HostedWindow for resolution, size and invalidation.
 */
namespace Nevron.Nov.Internal
{
	using AppKit;
	using CoreGraphics;
	using Foundation;
	using ObjCRuntime;

	using Graphics;

	abstract internal class MacViewPeerBase
	{
		/// <summary>
		/// The AppKit view this peer drives; subclasses assign it, and the view holds this peer in
		/// return.
		/// </summary>
		internal MacPeerView View;

		/// <summary>
		/// Returns a dpxb whose rectangles MacPeerView marks for redisplay, or null to mark none.
		/// </summary>
		abstract internal dpxb Paint(Nevron.Nov.Graphics.NGraphics2D g, double resolution, AtYb userData);

		abstract internal void OnMouseEntered(AppKit.NSEvent theEvent);

		abstract internal void OnLeftMouseDown(AppKit.NSEvent theEvent);

		abstract internal void OnRightMouseDown(AppKit.NSEvent theEvent);

		abstract internal void OnOtherMouseDown(AppKit.NSEvent theEvent);

		abstract internal void OnMouseWheel(AppKit.NSEvent theEvent);

		abstract internal void OnMouseMoved(AppKit.NSEvent theEvent);

		abstract internal void OnLeftMouseUp(AppKit.NSEvent theEvent);

		abstract internal void OnRightMouseUp(AppKit.NSEvent theEvent);

		abstract internal void OnOtherMouseUp(AppKit.NSEvent theEvent);

		abstract internal void OnMouseExited(AppKit.NSEvent theEvent);

		abstract internal void OnCaptureStarted();

		abstract internal void OnCaptureEnded();

		abstract internal void OnKeyDown(AppKit.NSEvent theEvent);

		abstract internal void OnKeyUp(AppKit.NSEvent theEvent);

		abstract internal void OnLostFocus();

		abstract internal void OnGotFocus();

		abstract internal AppKit.NSDragOperation OnDragEnter(AppKit.INSDraggingInfo draggingInfo);

		abstract internal void OnDragLeave(AppKit.INSDraggingInfo draggingInfo);

		abstract internal bool OnDragDrop(AppKit.INSDraggingInfo draggingInfo);

		abstract internal AppKit.NSDragOperation OnDragOver(AppKit.INSDraggingInfo draggingInfo);

		abstract internal Nevron.Nov.UI.NWindow HostedWindow { get; }
	}
}
