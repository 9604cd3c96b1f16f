/*
 * Hosts an optional original view with an image snapshot drawn over it, both stretched to this
 * view's bounds. The constructor only stores the snapshot image. CreateSubviews must run next: it
 * adds the original view and then the snapshot view, and every resize re-applies the bounds to
 * both. RemoveOriginalView detaches the original view and hands it back to the caller.
 */
using Nevron.Nov.Graphics;
using Nevron.Nov.Internal;
namespace Nevron.Nov.Mac
{
	public class NMacDisableWindowView : AppKit.NSView
	{
		#region Constructors

		public NMacDisableWindowView(AppKit.NSImage originalViewSnapshot)
		{
			PostsBoundsChangedNotifications = true;
			AcceptsTouchEvents = false;

			m_NSImage = originalViewSnapshot;
		}

		#endregion

		#region Public Methods

		public AppKit.NSView RemoveOriginalView()
		{
			// Returns null when there is no original view, including on a second call after it was
			// already removed.
			if (m_OriginalView == null)
				return null;

			AppKit.NSView originalView = m_OriginalView;

			// Remove original view
			originalView.RemoveFromSuperview();
			m_OriginalView = null;

			return originalView;
		}

		public void CreateSubviews(AppKit.NSView originalView)
		{
			m_OriginalView = originalView;
			m_SnapshotView = new NMacSnapshotView(m_NSImage);

			if (m_OriginalView != null)
				AddSubview(m_OriginalView);
			// Added last, so the snapshot lies above the original view.
			AddSubview(m_SnapshotView);

			UpdateFrames();
		}

		#endregion

		#region Protected Overrides

		public override void ResizeSubviewsWithOldSize(CoreGraphics.CGSize oldSize)
		{
			base.ResizeSubviewsWithOldSize(oldSize);
			UpdateFrames();
		}

		public override void ResizeWithOldSuperviewSize(CoreGraphics.CGSize oldSize)
		{
			base.ResizeWithOldSuperviewSize(oldSize);
			UpdateFrames();
		}

		#endregion

		#region Implementation

		private void UpdateFrames()
		{
			CoreGraphics.CGRect viewBounds = Bounds;

			// Set frame to window's content view
			if (m_OriginalView != null)
				m_OriginalView.Frame = viewBounds;

			if (m_SnapshotView != null)
			{
				m_SnapshotView.Frame = viewBounds;
				// A new frame size needs the snapshot image drawn again, so a redraw is requested.
				m_SnapshotView.NeedsDisplay = true;
			}
		}

		#endregion

		#region Fields

		private AppKit.NSView m_OriginalView;
		private NMacSnapshotView m_SnapshotView;
		private AppKit.NSImage m_NSImage;

		#endregion
	}
}
