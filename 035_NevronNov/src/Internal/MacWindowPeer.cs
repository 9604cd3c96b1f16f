/*
 * Connects a NOV window of type TWindow to a MacPeerView that it creates, in both directions.
 * AppKit events arrive from the view through the overrides here. They are packed by
 * CreateMouseData, CreateKeyData or CreateDragData and handed, with HostedNovWindow, to the static
 * NMouse, NKeyboard and NDragDrop dispatchers; mouse and key events run inside a NativeEventScope
 * for that event. In the other direction, the window calls the short WAO members to read its
 * screen bounds, query and take focus, start or end mouse capture, set the cursor and request
 * repaints. Paint is called from the view's repaint with graphics over its back buffer.
 */
namespace Nevron.Nov.Internal
{
	using System;
	using System.Drawing;
	using Nevron.Nov.Graphics;
	using Nevron.Nov.Mac;
	using Nevron.Nov.UI;

	abstract internal class MacWindowPeer<TWindow> : MacViewPeerBase, WAO where TWindow :
		NWindow
	{
		/// <summary>
		/// The window being hosted; it is also returned as HostedWindow.
		/// </summary>
		internal TWindow HostedNovWindow;

		internal bool StateFlag1;

		internal bool StateFlag2;

		internal System.Drawing.Point Origin;

		public MacWindowPeer(TWindow window)
		{
			HostedNovWindow = window;
			// The view receives this peer and calls it for painting and input. ACM is first given
			// the primary screen's resolution, and the view's DidChangeBackingProperties later
			// calls it again with the backing scale times 96.
			View = new MacPeerView(this);
			Origin = new System.Drawing.Point(0, 0);
			HostedNovWindow.ACM(NScreen.PrimaryScreen.Resolution);
		}

		/// <summary>
		/// Returns false and leaves bounds at default when the view is not in a window. Otherwise
		/// the view rectangle goes from view to window to screen coordinates, and each corner
		/// passes through MacUIService.ToTopLeftOrigin before the bounding box is taken.
		/// </summary>
		public bool Qf(out Nevron.Nov.Graphics.NRectangle bounds)
		{
			bounds = default(NRectangle);

			AppKit.NSWindow window = View.Window;
			if (window == null)
			{
				return false;
			}

			CoreGraphics.CGRect rect = View.Bounds;
			rect = View.ConvertRectToView(rect, window.ContentView);
			rect = window.ConvertRectToScreen(rect);

			// Converting all four corners and taking their bounding box yields a rectangle whose
			// corner is the true top-left, whatever ToTopLeftOrigin does to the axes.
			NPoint[] corners = new NPoint[4]
			{
			new NPoint(rect.X, rect.Y),
			new NPoint(rect.Right, rect.Y),
			new NPoint(rect.Right, rect.Bottom),
			new NPoint(rect.X, rect.Bottom)
			};

			for (int i = 0; i < corners.Length; i++)
			{
				corners[i] = MacUIService.ToTopLeftOrigin(corners[i]);
			}

			bounds = NGeometry2D.GetBoundsRange(corners).ToNRectangle();

			// FromDevice returns its argument, so the bounds stay in the screen units AppKit
			// reported.
			double x = FromDevice(bounds.X);
			double y = FromDevice(bounds.Y);
			double width = FromDevice(bounds.Width);
			double height = FromDevice(bounds.Height);
			bounds = new NRectangle(x, y, width, height);
			return true;
		}

		public bool pf()
		{
			return View != null && View.Window != null;
		}

		public bool Of()
		{
			// The view counts as focused only when it is the window's first responder and that
			// window is key; either condition alone is not enough.
			return View != null && View.Window != null && View == View.Window.FirstResponder && View.Window.IsKeyWindow;
		}

		public bool nf()
		{
			if (View == null || View.Window == null)
			{
				return false;
			}

			// The window is made key before it makes the view its first responder. The return
			// value is read back from Of, so it shows whether focus actually arrived, not whether
			// it was requested.
			View.Window.MakeKeyWindow();
			View.Window.MakeFirstResponder(View);
			return Of();
		}

		public bool Mf()
		{
			return View != null && View.Window != null;
		}

		public bool lf()
		{
			// Capture is global: this peer holds it only when it is the single peer stored in
			// MouseCapture.CapturedPeer.
			return (object)this == MouseCapture.CapturedPeer;
		}

		public bool Kf()
		{
			// Capture can start only while the view is in a window.
			if (!Mf())
			{
				return false;
			}

			MouseCapture.Start(this);
			return true;
		}

		public bool jf()
		{
			// Ending capture reports success whether or not this peer held it.
			MouseCapture.End(this);
			return true;
		}

		public void If()
		{
			// MacPeerView merges repeated requests until the pending paint runs.
			View.RequestRepaint();
		}

		public void hf(Nevron.Nov.UI.NCursor cursor)
		{
			// A cursor with no Mac equivalent clears CustomCursor, so the view's CursorUpdate
			// falls back to AppKit.
			if (CursorConvert.GetMacCursor(cursor, out var nativeCursor))
			{
				View.CustomCursor = nativeCursor;
			}
			else
			{
				View.CustomCursor = null;
			}

			AppKit.NSWindow window = View.Window;
			if (window != null)
			{
				// Asks AppKit to refresh the cursor for the view so the change takes effect.
				window.InvalidateCursorRectsForView(View);
			}
		}

		public bool Gf()
		{
			return false;
		}

		public NSizeI ff()
		{
			return NSizeI.Zero;
		}

		internal override dpxb Paint(Nevron.Nov.Graphics.NGraphics2D g, double resolution, AtYb userData)
		{
			try
			{
				// The paint context carries the resolution, graphics and paint cache into bCM, and
				// the result of dCM goes back to MacPeerView.Repaint.
				rCS paintContext = new rCS(resolution, g, userData);
				HostedNovWindow.bCM(paintContext);
				return paintContext.dCM();
			}
			catch (Exception ex)
			{
				// A failure is traced and null is returned, so Repaint marks no rectangles and
				// still finishes normally.
				NTrace.WriteException("WinForms peer paint failed.", ex);
				return null;
			}
		}

		internal override Nevron.Nov.UI.NWindow HostedWindow => HostedNovWindow;

		internal override void OnMouseEntered(AppKit.NSEvent theEvent)
		{
			using (new NativeEventScope(this, theEvent))
			{
				Nevron.Nov.UI.NMouse.YjO(HostedNovWindow, CreateMouseData(ENMouseButtons.None));
			}
		}

		internal override void OnMouseWheel(AppKit.NSEvent theEvent)
		{
			using (new NativeEventScope(this, theEvent))
			{
				// The wheel delta is DeltaY times 40, truncated toward zero: 1.5 gives 60, -0.5
				// gives -20 and 0.02 gives 0.
				NMouse.vjO(HostedNovWindow, CreateMouseData(ENMouseButtons.None, default(ENMouseButtonState), 0, (int)(theEvent.DeltaY * 40)));
			}
		}

		internal override void OnMouseMoved(AppKit.NSEvent theEvent)
		{
			using (new NativeEventScope(this, theEvent))
			{
				NMouse.MjO(HostedNovWindow, CreateMouseData(ENMouseButtons.None));
			}
		}

		internal override void OnLeftMouseDown(AppKit.NSEvent theEvent)
		{
			using (new NativeEventScope(this, theEvent))
			{
				// The click count comes from the event, so a double click arrives with 2.
				Nevron.Nov.UI.NMouse.pjO(HostedNovWindow, CreateMouseData(ENMouseButtons.Left, ENMouseButtonState.Pressed, (int)theEvent.ClickCount));
			}
		}

		internal override void OnLeftMouseUp(AppKit.NSEvent theEvent)
		{
			using (new NativeEventScope(this, theEvent))
			{
				Nevron.Nov.UI.NMouse.SjO(HostedNovWindow, CreateMouseData(ENMouseButtons.Left, ENMouseButtonState.Released, (int)theEvent.ClickCount));
			}
		}

		internal override void OnRightMouseDown(AppKit.NSEvent theEvent)
		{
			using (new NativeEventScope(this, theEvent))
			{
				Nevron.Nov.UI.NMouse.pjO(HostedNovWindow, CreateMouseData(ENMouseButtons.Right, ENMouseButtonState.Pressed, (int)theEvent.ClickCount));
			}
		}

		internal override void OnRightMouseUp(AppKit.NSEvent theEvent)
		{
			using (new NativeEventScope(this, theEvent))
			{
				Nevron.Nov.UI.NMouse.SjO(HostedNovWindow, CreateMouseData(ENMouseButtons.Right, ENMouseButtonState.Released, (int)theEvent.ClickCount));
			}
		}

		internal override void OnOtherMouseDown(AppKit.NSEvent theEvent)
		{
			// Only AppKit button number 2 is mapped to the middle button; events from other extra
			// buttons are dropped.
			if (theEvent.ButtonNumber == 2)
			{
				using (new NativeEventScope(this, theEvent))
				{
					NMouse.pjO(HostedNovWindow, CreateMouseData(ENMouseButtons.Middle, ENMouseButtonState.Pressed, (int)theEvent.ClickCount));
				}
			}
		}

		internal override void OnOtherMouseUp(AppKit.NSEvent theEvent)
		{
			if (theEvent.ButtonNumber == 2)
			{
				using (new NativeEventScope(this, theEvent))
				{
					NMouse.SjO(HostedNovWindow, CreateMouseData(ENMouseButtons.Middle, ENMouseButtonState.Released, (int)theEvent.ClickCount));
				}
			}
		}

		internal override void OnKeyUp(AppKit.NSEvent theEvent)
		{
			using (new NativeEventScope(this, theEvent))
			{
				NKeyEventData arg = CreateKeyData(theEvent, false);
				NKeyboard.hQO(HostedNovWindow, arg);
			}
		}

		internal override void OnKeyDown(AppKit.NSEvent theEvent)
		{
			using (new NativeEventScope(this, theEvent))
			{
				NKeyEventData arg = CreateKeyData(theEvent, true);
				// When bQO returns false, each UTF-16 char of the event's Characters is sent
				// through EQO in order, so "ab" gives two calls; null Characters sends none.
				if (!NKeyboard.bQO(HostedNovWindow, arg))
				{
					string characters = theEvent.Characters;
					if (characters != null)
					{
						for (int i = 0; i < characters.Length; i++)
						{
							NInputCharEventData arg2 = new NInputCharEventData(characters[i]);
							NKeyboard.EQO(HostedNovWindow, arg2);
						}
					}
				}
			}
		}

		internal override void OnGotFocus()
		{
			NKeyboard.KQO(HostedNovWindow);
		}

		internal override void OnLostFocus()
		{
			NKeyboard.MQO(HostedNovWindow);
		}

		internal override void OnMouseExited(AppKit.NSEvent theEvent)
		{
			using (new NativeEventScope(this, theEvent))
			{
				NMouse.CKO(HostedNovWindow, CreateMouseData(ENMouseButtons.None));
			}
		}

		internal override void OnCaptureStarted()
		{
			NMouse.fKO(HostedNovWindow);
		}

		internal override void OnCaptureEnded()
		{
			NMouse.hKO(HostedNovWindow);
		}

		internal override AppKit.NSDragOperation OnDragEnter(AppKit.INSDraggingInfo draggingInfo)
		{
			NDragEventData nDragEventData = CreateDragData(draggingInfo);
			NDragDrop.CrO(HostedNovWindow, nDragEventData);
			return AppKit.NSDragOperation.None;
		}

		internal override bool OnDragDrop(AppKit.INSDraggingInfo draggingInfo)
		{
			NDragEventData nDragEventData = CreateDragData(draggingInfo);
			return NDragDrop.YQO(HostedNovWindow, nDragEventData);
		}

		internal override AppKit.NSDragOperation OnDragOver(AppKit.INSDraggingInfo draggingInfo)
		{
			NDragEventData nDragEventData = CreateDragData(draggingInfo);
			NDragDrop.vQO(HostedNovWindow, nDragEventData);
			// Handlers may set Effect on the drag data, and it is converted into the operation
			// reported back to AppKit.
			return NativeConvert.ToNSDragOperation(nDragEventData.Effect);
		}

		internal override void OnDragLeave(AppKit.INSDraggingInfo draggingInfo)
		{
			NDragEventData nDragEventData = CreateDragData(draggingInfo);
			NDragDrop.frO(HostedNovWindow, nDragEventData);
		}

		internal double FromDevice(double value)
		{
			// Device and NOV coordinates are treated as equal: FromDevice and ToDevice return
			// their argument, and every conversion helper below goes through them.
			return value;
		}

		internal NPoint PointFromDevice(PointF point)
		{
			return new NPoint(FromDevice(point.X), FromDevice(point.Y));
		}

		internal NSize SizeFromDevice(SizeF size)
		{
			return new NSize(FromDevice(size.Width), FromDevice(size.Height));
		}

		internal NMargins MarginsFromDevice(NMargins margins)
		{
			return new NMargins(FromDevice(margins.Left), FromDevice(margins.Top), FromDevice(margins.Right), FromDevice(margins.Bottom));
		}

		internal NRectangle RectFromDevice(Rectangle rect)
		{
			return new NRectangle(FromDevice(rect.X), FromDevice(rect.Y), FromDevice(rect.Width), FromDevice(rect.Height));
		}

		internal NRectangle RectFromCGRect(CoreGraphics.CGRect rect)
		{
			return new NRectangle(FromDevice(rect.X), FromDevice(rect.Y), FromDevice(rect.Width), FromDevice(rect.Height));
		}

		internal double ToDevice(double value)
		{
			return value;
		}

		internal NPoint PointToDevice(NPoint point)
		{
			return new NPoint(ToDevice(point.X), ToDevice(point.Y));
		}

		internal NSize SizeToDevice(NSize size)
		{
			return new NSize(ToDevice(size.Width), ToDevice(size.Height));
		}

		internal NMargins MarginsToDevice(NMargins margins)
		{
			return new NMargins(ToDevice(margins.Left), ToDevice(margins.Top), ToDevice(margins.Right), ToDevice(margins.Bottom));
		}

		internal NRectangle RectToDevice(NRectangle rect)
		{
			return new NRectangle(ToDevice(rect.X), ToDevice(rect.Y), ToDevice(rect.Width), ToDevice(rect.Height));
		}

		internal WAt CreateMouseData(ENMouseButtons buttons, ENMouseButtonState buttonState = default(ENMouseButtonState), int clickCount = 0, int wheelDelta = 0)
		{
			try
			{
				// The position is the current global mouse location from MacUIService, not a
				// location read from the event.
				NPoint screenLocation = MacUIService.Instance.GetMouseLocation();
				return new WAt(buttons, buttonState, clickCount, wheelDelta, screenLocation);
			}
			catch (Exception ex)
			{
				// On failure the error is traced and null is returned in place of mouse data.
				NTrace.WriteException("Exception in pack mouse data.", ex);
				return null;
			}
		}

		internal NKeyEventData CreateKeyData(AppKit.NSEvent theEvent, bool isPressed)
		{
			try
			{
				ENKeyState state = (isPressed ? ENKeyState.Pressed : ENKeyState.Released);
				// The key is built from the hardware key code together with the characters
				// ignoring modifiers.
				return new NKeyEventData(NativeConvert.ToNKey(theEvent.KeyCode, theEvent.CharactersIgnoringModifiers), state);
			}
			catch (Exception ex)
			{
				NTrace.WriteException("Exception in pack key data.", ex);
				return null;
			}
		}

		private NDragEventData CreateDragData(AppKit.INSDraggingInfo draggingInfo)
		{
			// Data is read from the system drag pasteboard by name; draggingInfo supplies only the
			// source's allowed operations, and the location is the current mouse position.
			NDataObject data = new NDataObject(new NMacClipboardDataObjectConsumer(AppKit.NSPasteboard.FromName((string)AppKit.NSPasteboard.NSDragPasteboardName)));
			ENDragDropEffects effect = NativeConvert.ToDragDropEffects(draggingInfo.DraggingSourceOperationMask);
			NPoint screenLocation = MacUIService.Instance.GetMouseLocation();
			return new NDragEventData(data, effect, ENDragDropEffects.None, screenLocation);
		}
	}
}
