/*
 * Hosts a NOV window inside an AppKit view. It paints the window into an off-screen bitmap, copies
 * that bitmap to the screen, and forwards mouse, keyboard, focus and drag events to its
 * MacViewPeerBase peer. Repaints are merged through the IsInvalidated flag: RequestRepaint sets it
 * and schedules OnRepaintTimer, which runs Repaint. Repaint sizes the back buffer, lets the peer
 * paint into it and marks the rectangles the peer returns as needing display, and AppKit then
 * calls DrawRect, which draws the stored bitmap. Size and origin changes from the frame and bounds
 * overrides go through CheckBoundsChanged, which requests a repaint and raises BoundsChanged.
 */
namespace Nevron.Nov.Internal
{
	using System;
	using AppKit;
	using CoreGraphics;
	using Nevron.Nov.DataStructures;
	using Nevron.Nov.Graphics;
	using Nevron.Nov.Mac;
	using Nevron.Nov.UI;
	using ObjCRuntime;

	internal class MacPeerView : AppKit.NSView, INEnabledView
	{
		/// <summary>
		/// Off-screen bitmap the peer paints into; it is null until the first paint and whenever
		/// the view has no area.
		/// </summary>
		private NSBitmapImageRep BackBuffer;

		/// <summary>
		/// Pixel size BackBuffer was created at, compared on each paint to decide whether the
		/// bitmap must be recreated.
		/// </summary>
		private NSizeI BackBufferSize;

		/// <summary>
		/// Optional outline applied as an even-odd clip in DrawRect before the bitmap is drawn;
		/// when null the whole bitmap is drawn.
		/// </summary>
		internal NGraphicsPath ClipPath;

		/// <summary>
		/// Cursor applied in CursorUpdate; when null, AppKit chooses the cursor.
		/// </summary>
		public NSCursor CustomCursor;

		private NSTrackingArea TrackingArea;

		private MacPaintCache PaintCache;

		private MacViewPeerBase Peer;

		/// <summary>
		/// Bounds seen by the last CheckBoundsChanged. It starts as an empty rectangle, so the
		/// first non-empty bounds always count as a change.
		/// </summary>
		private CGRect LastBounds;

		private NTimer RepaintTimer;

		/// <summary>
		/// True while a repaint is pending; it lets RequestRepaint merge repeated calls into one
		/// paint.
		/// </summary>
		private bool IsInvalidated;

		/// <summary>
		/// Guards Repaint against re-entry while Peer.Paint is running.
		/// </summary>
		private bool IsPainting;

		/// <summary>
		/// Implements INEnabledView. When false, the mouse and keyboard overrides drop their
		/// events, and AcceptsFirstMouse and AcceptsFirstResponder return false.
		/// </summary>
		public bool Enabled { get; set; }

		public MacPeerView(MacViewPeerBase peer)
		{
			Peer = peer;
			PostsBoundsChangedNotifications = true;
			AcceptsTouchEvents = true;
			Enabled = true;
			RepaintTimer = new NTimer();
			RepaintTimer.Tick += OnRepaintTimer;
			RepaintTimer.Interval = 1;
			// Accepts drags of every clipboard format identifier known at construction.
			RegisterForDraggedTypes(ClipboardFormatHandle.GetIdentifiers());
			// Registered drag types are refreshed whenever ClipboardFormatHandle raises FormatCreated, so formats added
			// later are accepted too.
			WeakReference<MacPeerView> weakView = new WeakReference<MacPeerView>(this);
			// The handler captures a weak reference rather than this, so the static event does not
			// keep the view alive; once the view is collected the handler does nothing.
			ClipboardFormatHandle.FormatCreated += delegate
			{
				if (weakView.TryGetTarget(out MacPeerView view))
				{
					view.RegisterForDraggedTypes(ClipboardFormatHandle.GetIdentifiers());
				}
			};
		}

		public void RequestRepaint()
		{
			// Only the first request while a repaint is pending does anything; later ones are
			// merged into it.
			if (!IsInvalidated)
			{
				IsInvalidated = true;
				if (!RepaintTimer.IsStarted)
				{
					RepaintTimer.Start();
				}
				// Besides the timer, the paint is also posted to the application queue. Whichever
				// runs first clears IsInvalidated, and the other then finds nothing to do in
				// Repaint.
				NApplication.BeginInvoke(new Function(OnRepaintTimer), 0);
			}
		}

		private void OnRepaintTimer()
		{
			Repaint(true);
			// The timer keeps running only while a new repaint is pending, for example one
			// re-requested because a paint was already in progress.
			if (!IsInvalidated)
			{
				RepaintTimer.Stop();
			}
		}

		private NSBitmapImageRep GetBackBuffer()
		{
			CGRect bounds = Bounds;
			// An empty view gets no bitmap, and Repaint then paints nothing.
			if (bounds.Width <= 0 || bounds.Height <= 0)
			{
				DisposeBackBuffer();
				return null;
			}

			// Factor from view units to pixels at the window's resolution. Sizes are rounded up so
			// the bitmap covers every partial pixel: a width of 100.3 at factor 2 gives
			// ceil(200.6) = 201, and 101 at factor 1.5 gives ceil(151.5) = 152.
			double num = MacUIService.ViewUnit.ConvertTo(NUnit.Pixel, Peer.HostedWindow.Resolution);
			int num2 = (int)Math.Ceiling((double)bounds.Width * num);
			int num3 = (int)Math.Ceiling((double)bounds.Height * num);
			NSizeI nSizeI = new NSizeI(num2, num3);
			bool flag = false;
			if (BackBuffer == null || BackBufferSize != nSizeI)
			{
				DisposeBackBuffer();
				// RGBA with 8 bits per sample, 32 bits per pixel and rows of 4 × width bytes; the
				// zero plane pointer makes the bitmap allocate its own pixel memory.
				BackBuffer = new NSBitmapImageRep(IntPtr.Zero, num2, num3, 8, 4, true, false, "NSDeviceRGBColorSpace", 4 * num2, 32);
				BackBufferSize = nSizeI;
				flag = true;
			}

			// A fresh bitmap holds none of the earlier drawing, so the whole window is invalidated
			// to be painted again in full.
			if (flag)
			{
				NWindow window = Peer.HostedWindow;
				NSize size = window.Size;
				window.Invalidate(new NRectangle(0.0, 0.0, size.Width, size.Height));
			}

			return BackBuffer;
		}

		private void DisposeBackBuffer()
		{
			if (BackBuffer != null)
			{
				BackBuffer.Dispose();
				BackBuffer = null;
			}
		}

		private void Repaint(bool allowAsyncPainting)
		{
			if (Peer == null || Peer.HostedWindow == null || !IsInvalidated)
			{
				return;
			}

			// Cleared before painting so that any request made during the paint sets it again and
			// is not lost.
			IsInvalidated = false;
			// On a re-entrant call the pending request is restored and left for a later run,
			// instead of painting over the paint already in progress.
			if (IsPainting)
			{
				RequestRepaint();
				return;
			}

			IsPainting = true;
			try
			{
				NSBitmapImageRep bitmap = GetBackBuffer();
				if (bitmap == null)
				{
					return;
				}

				double resolution = Peer.HostedWindow.Resolution;
				bool enableAsyncPainting = allowAsyncPainting && NApplication.EnableMultiThreadedPainting;
				MacPaintCache paintCache = GetPaintCache(resolution);
				// rvxb and tvxb bracket the paint with the same async flag; tvxb sits in a finally
				// so it runs even when painting throws.
				paintCache?.rvxb(enableAsyncPainting);
				dpxb userData;
				try
				{
					using NSGraphicsContext nSGraphicsContext = NSGraphicsContext.FromBitmap(bitmap);
					Nevron.Nov.Graphics.NGraphics2D nGraphics2D;
					// The threaded graphics is used only when the caller allows async painting and
					// NApplication.EnableMultiThreadedPainting is on; both DrawRect and the timer
					// pass true.
					if (enableAsyncPainting)
					{
						nGraphics2D = new ThreadedQuartzGraphics(nSGraphicsContext.GraphicsPort, resolution);
					}
					else
					{
						nGraphics2D = new QuartzGraphics(nSGraphicsContext.GraphicsPort, resolution, true);
					}

					// Ad is paired with YC in the finally below, around the peer's paint.
					nGraphics2D.Ad();
					try
					{
						userData = Peer.Paint(nGraphics2D, resolution, paintCache);
					}
					finally
					{
						nGraphics2D.YC();
					}
				}
				finally
				{
					paintCache?.tvxb(enableAsyncPainting);
				}

				// The peer returns the rectangles it changed, or null when its paint failed. Each
				// rectangle is marked for AppKit redisplay, with scale fixed at 1.0 so the
				// coordinates pass through unchanged.
				if (userData != null)
				{
					NList<NRectangle> nList = new NList<NRectangle>();
					userData.jpxb().WlIb(nList);
					int count = nList.tvx;
					NRectangle[] items = nList.rvx;
					double scale = 1.0;
					for (int i = 0; i < count; i++)
					{
						NRectangle r = items[i];
						CGRect rect = new CGRect((float)(r.X * scale), (float)(r.Y * scale), (float)(r.Width * scale), (float)(r.Height * scale));
						SetNeedsDisplayInRect(rect);
					}
				}
			}
			finally
			{
				IsPainting = false;
			}
		}

		/// <summary>
		/// Flipped coordinates put the origin at the top-left, with y growing downward.
		/// </summary>
		public override bool IsFlipped => true;

		/// <summary>
		/// Because the view is not opaque, AppKit draws whatever lies behind it wherever the bitmap
		/// is transparent.
		/// </summary>
		public override bool IsOpaque => false;

		public override void DrawRect(CGRect dirtyRect)
		{
			// Paints first if no bitmap exists yet or a repaint is pending, so the drawing below
			// uses current content.
			if (BackBuffer == null || IsInvalidated)
			{
				Repaint(true);
			}

			if (BackBuffer != null)
			{
				CGContext graphicsPort = NSGraphicsContext.CurrentContext.GraphicsPort;
				if (ClipPath != null)
				{
					CGPath cGPath = NativeConvert.ToCGPath(ClipPath);
					graphicsPort.BeginPath();
					graphicsPort.AddPath(cGPath);
					// Even-odd clip: regions covered by an even number of subpaths are left out.
					graphicsPort.EOClip();
					cGPath.Dispose();
				}

				CGRect bounds = Bounds;
				// The bitmap is sized in pixels but drawn into the bounds in points, so a 200×100
				// pixel buffer fills a 100×50 view.
				BackBuffer.DrawInRect(new CGRect(0, 0, bounds.Width, bounds.Height));
			}
		}

		/// <summary>
		/// This override and the two after it are empty, so nothing is drawn for the sheet border,
		/// focus ring mask or page border.
		/// </summary>
		public override void DrawSheetBorder(CGSize borderSize)
		{
		}

		public override void DrawFocusRingMask()
		{
		}

		public override void DrawPageBorder(CGSize borderSize)
		{
		}

		public override bool AcceptsFirstMouse(NSEvent theEvent)
		{
			if (!Enabled)
			{
				return false;
			}

			return true;
		}

		public override void MouseEntered(NSEvent theEvent)
		{
			if (!Enabled)
			{
				return;
			}

			// While any peer holds mouse capture, enter and exit are not forwarded to this peer.
			if (MouseCapture.CapturedPeer == null)
			{
				Peer.OnMouseEntered(theEvent);
			}
		}

		public override void MouseDown(NSEvent theEvent)
		{
			if (Enabled)
			{
				Peer.OnLeftMouseDown(theEvent);
			}
		}

		/// <summary>
		/// Dragging with any button is reported to the peer as a plain mouse move.
		/// </summary>
		public override void MouseDragged(NSEvent theEvent)
		{
			if (Enabled)
			{
				Peer.OnMouseMoved(theEvent);
			}
		}

		public override void RightMouseDragged(NSEvent theEvent)
		{
			if (Enabled)
			{
				Peer.OnMouseMoved(theEvent);
			}
		}

		public override void RightMouseDown(NSEvent theEvent)
		{
			if (Enabled)
			{
				Peer.OnRightMouseDown(theEvent);
			}
		}

		public override void OtherMouseDown(NSEvent theEvent)
		{
			if (Enabled)
			{
				Peer.OnOtherMouseDown(theEvent);
			}
		}

		public override void OtherMouseUp(NSEvent theEvent)
		{
			if (Enabled)
			{
				Peer.OnOtherMouseUp(theEvent);
			}
		}

		public override void OtherMouseDragged(NSEvent theEvent)
		{
			if (Enabled)
			{
				Peer.OnMouseMoved(theEvent);
			}
		}

		public override void ScrollWheel(NSEvent theEvent)
		{
			if (Enabled)
			{
				Peer.OnMouseWheel(theEvent);
			}
		}

		public override void MouseMoved(NSEvent theEvent)
		{
			if (Enabled)
			{
				Peer.OnMouseMoved(theEvent);
			}
		}

		public override void MouseUp(NSEvent theEvent)
		{
			if (Enabled)
			{
				Peer.OnLeftMouseUp(theEvent);
			}
		}

		public override void RightMouseUp(NSEvent theEvent)
		{
			if (Enabled)
			{
				Peer.OnRightMouseUp(theEvent);
			}
		}

		public override void MouseExited(NSEvent theEvent)
		{
			if (!Enabled)
			{
				return;
			}

			if (MouseCapture.CapturedPeer == null)
			{
				Peer.OnMouseExited(theEvent);
			}
		}

		public override bool AcceptsFirstResponder()
		{
			if (!Enabled)
			{
				return false;
			}

			return true;
		}

		public override void KeyDown(NSEvent theEvent)
		{
			if (Enabled)
			{
				Peer.OnKeyDown(theEvent);
			}
		}

		public override bool PerformKeyEquivalent(NSEvent theEvent)
		{
			if (!Enabled)
			{
				return false;
			}

			// When AppKit does not handle the key equivalent, the peer receives it as a key down.
			// Either way true is returned, so the event counts as handled.
			if (!base.PerformKeyEquivalent(theEvent))
			{
				Peer.OnKeyDown(theEvent);
			}

			return true;
		}

		public override void KeyUp(NSEvent theEvent)
		{
			if (Enabled)
			{
				Peer.OnKeyUp(theEvent);
			}
		}

		public override bool BecomeFirstResponder()
		{
			// The peer hears of focus changes only when AppKit accepts them.
			if (base.BecomeFirstResponder())
			{
				Peer.OnGotFocus();
				return true;
			}

			return false;
		}

		public override bool ResignFirstResponder()
		{
			if (base.ResignFirstResponder())
			{
				Peer.OnLostFocus();
				return true;
			}

			return false;
		}

		public override void ResizeSubviewsWithOldSize(CGSize oldSize)
		{
			// This override and the five like it that follow all funnel into CheckBoundsChanged
			// after the base call.
			base.ResizeSubviewsWithOldSize(oldSize);
			CheckBoundsChanged();
		}

		public override void ResizeWithOldSuperviewSize(CGSize oldSize)
		{
			base.ResizeWithOldSuperviewSize(oldSize);
			CheckBoundsChanged();
		}

		public override void SetBoundsOrigin(CGPoint newOrigin)
		{
			base.SetBoundsOrigin(newOrigin);
			CheckBoundsChanged();
		}

		public override void SetBoundsSize(CGSize newSize)
		{
			base.SetBoundsSize(newSize);
			CheckBoundsChanged();
		}

		public override void SetFrameOrigin(CGPoint newOrigin)
		{
			base.SetFrameOrigin(newOrigin);
			CheckBoundsChanged();
		}

		public override void SetFrameSize(CGSize newSize)
		{
			base.SetFrameSize(newSize);
			CheckBoundsChanged();
		}

		public override void UpdateTrackingAreas()
		{
			// Bounds are rechecked and the tracking area is rebuilt each time AppKit asks, so the
			// area follows the current size.
			CheckBoundsChanged();
			RecreateTrackingArea();
			base.UpdateTrackingAreas();
		}

		private void CheckBoundsChanged()
		{
			CGRect bounds = Bounds;
			// Only real changes go on, so several notifications for the same bounds raise one
			// OnBoundsChanged.
			if (bounds != LastBounds)
			{
				LastBounds = bounds;
				OnBoundsChanged();
			}
		}

		public override void CursorUpdate(NSEvent theEvent)
		{
			// Uses the cursor set through the peer's hf; without one, AppKit picks the cursor.
			if (CustomCursor != null)
			{
				CustomCursor.Set();
			}
			else
			{
				base.CursorUpdate(theEvent);
			}
		}

		public override NSDragOperation DraggingEntered(INSDraggingInfo sender)
		{
			return Peer.OnDragEnter(sender);
		}

		public override void DraggingExited(INSDraggingInfo sender)
		{
			Peer.OnDragLeave(sender);
		}

		public override NSDragOperation DraggingUpdated(INSDraggingInfo sender)
		{
			return Peer.OnDragOver(sender);
		}

		public override bool PerformDragOperation(INSDraggingInfo sender)
		{
			Peer.OnDragDrop(sender);
			return true;
		}

		public override void ViewDidMoveToWindow()
		{
			base.ViewDidMoveToWindow();
			// Removal from a window ends any capture this peer holds, so capture does not stay
			// with a view that is no longer shown.
			if (Window == null && MouseCapture.IsCapturedBy(Peer))
			{
				MouseCapture.End(Peer);
			}

			RecreateTrackingArea();
		}

		public override void DidChangeBackingProperties()
		{
			base.DidChangeBackingProperties();
			// Converting a 1×1 size to backing pixels yields the backing scale. The larger axis
			// times 96 is passed to ACM, so a scale of 2 gives 192.
			CGSize sz = ConvertSizeToBacking(new CGSize(1f, 1f));
			double num = Math.Max((double)sz.Width, (double)sz.Height);
			Peer.HostedWindow.ACM(num * 96.0);
		}

		internal void RecreateTrackingArea()
        {
            DestroyTrackingArea();
            CreateTrackingArea();
        }

        private void CreateTrackingArea()
        {
            // Keeps at most one tracking area; RecreateTrackingArea destroys the old one first.
            if (TrackingArea != null)
            {
                return;
            }

            // With InVisibleRect, AppKit ignores the rectangle argument and tracks the visible
            // part of the view.
            NSTrackingAreaOptions options = NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.CursorUpdate | NSTrackingAreaOptions.ActiveInActiveApp | NSTrackingAreaOptions.InVisibleRect;
            TrackingArea = new NSTrackingArea(Bounds, options, this, null);
            AddTrackingArea(TrackingArea);
        }

        private void DestroyTrackingArea()
        {
            if (TrackingArea == null)
            {
                return;
            }

            // The area is removed from the view before it is disposed.
            RemoveTrackingArea(TrackingArea);
            TrackingArea.Dispose();
            TrackingArea = null;
        }

        internal MacPaintCache GetPaintCache(double resolution)
        {
            // With the cache disabled, an existing cache is dropped. The later checks are then
            // always skipped.
            if (!NApplication.vMhb)
            {
                PaintCache = null;
                return null;
            }

            // A cache whose AWxb.Wjl differs from the requested resolution is discarded, for
            // example one made at 96 when the window now reports 192.
            if (PaintCache != null && PaintCache.AWxb.Wjl != resolution)
            {
                PaintCache = null;
            }

            if (PaintCache == null)
            {
                PaintCache = new MacPaintCache(Peer.HostedWindow, bUxb<MacPaintCacheItemFactory, MacPaintCachePainter, MacPaintCacheItem>.xUxb<MacPaintCacheSettings>(resolution));
            }

            return PaintCache;
        }

        public event Function<MacPeerView> BoundsChanged;

		protected virtual void OnBoundsChanged()
		{
			// A repaint is requested before subscribers run.
			RequestRepaint();
			if (BoundsChanged != null)
			{
				BoundsChanged(this);
			}
		}
	}
}
