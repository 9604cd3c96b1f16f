/*
 * Draws the right part of a resource graph through the shared model's right panel, with the same
 * Initialize guard, repaint coalescing and two-way sync between the scroller and the model's right
 * scroll bar. Unlike the left view, Resize also regenerates the model's resource graph at the new
 * panel size. Scroll input only sets the model's Value with RaiseEvents on and never calls a
 * value-changed handler directly. The Alt modifier is tracked from modifier and key events and
 * combined with translated arrow and Escape keys. A double-click near the top edge asks the model
 * to show the timescale.
 */
using Foundation;
using System;
using AppKit;
using CoreGraphics;
using AlveTra;
using AlveTra.PseudoDrawing;
using AlveTra.PseudoInteractions;
using AlveTra.Screens;
using Rectangle = AlveTra.Rectangle;

namespace Velvario.ProjectMac
{
	[Register("NewResourceGraphRightControl")]
	public class NewResourceGraphRightControl : NSView
	{
		/// <summary>
		/// Null until Initialize; every draw, scroll and key path dereferences it.
		/// </summary>
		public Velvario.HPV_Solo.Screens.Resource_Graph.SResourceGraph SResourceGraph;
		MyDocument document;

		/// <summary>
		/// Recreated by Resize and reused by every DrawRect.
		/// </summary>
		OSXGraphics graph;

		const int sliderHeight = 15;
		bool forPrint;
		private NSScroller _hScroller;

		public NewResourceGraphRightControl()
		{
		}

		public NewResourceGraphRightControl(ObjCRuntime.NativeHandle handler) : base(handler)
		{
		}

		public NewResourceGraphRightControl(NSCoder coder) : base(coder)
		{
		}

		public NewResourceGraphRightControl(CGRect rect) : base(rect)
		{
		}

		public override bool AcceptsFirstResponder()
		{
			return true;
		}

		/// <summary>
		/// Moves the model by one unit per wheel event, and a negative delta raises it; for
		/// example, deltaX 1.5 lowers Value by 1. Setting Value with RaiseEvents on is the only
		/// notification.
		/// </summary>
		void DeltaXChanged(nfloat deltaX)
		{
			var scrollUp = deltaX < 0;

			_hScroller.FloatValue += (scrollUp ? 1 : -1);
			SResourceGraph.hScrollBarRight.RaiseEvents = true;
			SResourceGraph.hScrollBarRight.Value += (scrollUp ? 1 : -1);
		}

		/// <summary>
		/// Runs its setup once; a call with a null document leaves the guard open, so a later call
		/// runs setup again.
		/// </summary>
		public void Initialize(Velvario.HPV_Solo.Screens.Resource_Graph.SResourceGraph sResourceGraph, MyDocument document, bool forPrint = false)
		{
			if (this.document == null)
			{
				this.document = document;
				SResourceGraph = sResourceGraph;

				AcceptsTouchEvents = true;
				WantsLayer = true;
				Layer.BorderWidth = 1;
				Layer.BorderColor = NSColor.Black.CGColor;
				this.forPrint = forPrint;

				// Hooked before Resize so that repaint requests raised during regeneration are
				// coalesced.
				SResourceGraph.controlRight.OnInvalidate += () =>
				{
					Invalidate();
				};

				// Created before Resize, which sizes it, even in print mode, where it is never
				// shown.
				_hScroller = new NSScroller(new CGRect(0, 0, Bounds.Width, sliderHeight));
				Resize();

				if (!forPrint)
				{
					_hScroller.ScrollerStyle = NSScrollerStyle.Legacy;
					AddSubview(_hScroller);

					_hScroller.Enabled = true;
					_hScroller.Target = this;
					_hScroller.FloatValue = 0;
					// Maximum 0 gives an infinite knob proportion here, because this path has no
					// guard of its own.
					_hScroller.KnobProportion = 1F/SResourceGraph.hScrollBarRight.Maximum;

					// Remove-then-add keeps exactly one subscription.
					_hScroller.Activated -= HScrollerActivated;
					_hScroller.Activated += HScrollerActivated;

					SResourceGraph.hScrollBarRight.RefreshRealScroll -= RefreshRealScroll;
					SResourceGraph.hScrollBarRight.RefreshRealScroll += RefreshRealScroll;

					// Mouse-moved and enter/exit events arrive whether or not the window is
					// active, and the area follows the visible rect.
					trackingArea = new NSTrackingArea(Bounds,
						NSTrackingAreaOptions.MouseMoved |
						NSTrackingAreaOptions.MouseEnteredAndExited |
						NSTrackingAreaOptions.ActiveAlways |
						NSTrackingAreaOptions.CursorUpdate |
						NSTrackingAreaOptions.InVisibleRect,
						this, null);
					AddTrackingArea(trackingArea);

					SetEvents();
				}
			}
		}

		/// <summary>
		/// After setting the panel to the view size, the graph is regenerated with those same
		/// dimensions, so a 640×200 view regenerates at 640×200. It does nothing to the model
		/// before Initialize.
		/// </summary>
		public void Resize()
		{
			if (_hScroller != null)
				_hScroller.Frame = new CGRect(0, 0, Bounds.Width, sliderHeight);

			graph = new OSXGraphics(new CGRect(0, 0, Bounds.Width, Bounds.Height));
			graph.Clip = new Rectangle(0, 0, (int) Bounds.Width, (int) Bounds.Height);
			graph.VisibleClipBounds = new Rectangle(0, 0, (int)Bounds.Width, (int)Bounds.Height);
			graph.ClipBounds = new Rectangle(0, 0, (int)Bounds.Width, (int)Bounds.Height);
			if (SResourceGraph != null)
			{
				SResourceGraph.controlRight.panel.ClientSize = new Size((int) Bounds.Width, (int) Bounds.Height);
				if (SResourceGraph.resGraph != null)
					SResourceGraph.resGraph.Generate(SResourceGraph.controlRight.panel.ClientSize.Width, SResourceGraph.controlRight.panel.ClientSize.Height, true);
			}
		}

		/// <summary>
		/// Repaints the full bounds whatever dirtyRect is, after restoring a full-view clip.
		/// </summary>
		public override void DrawRect(CGRect dirtyRect)
		{
			base.DrawRect(dirtyRect);

			var w = (int) Bounds.Width;
			var h = (int) Bounds.Height;
			graph.Clip = new Rectangle(0, 0, w, h);
			graph.VisibleClipBounds = new Rectangle(0, 0, w, h);
			graph.ClipBounds = new Rectangle(0, 0, w, h);

			SResourceGraph.controlRight.panel.OnPaint(new PaintEventArgs(graph, graph.Clip));
			MultipleInvalidate = false;
		}

		public bool MultipleInvalidate = false;
		/// <summary>
		/// Coalesces repaint requests on the main thread until the next DrawRect resets the flag.
		/// </summary>
		public void Invalidate()
		{
			BeginInvokeOnMainThread(() =>
			{
				if(!MultipleInvalidate)
				{
					MultipleInvalidate = true;
					SetNeedsDisplayInRect(new CGRect(0, 0, Bounds.Width, Bounds.Height));
				}
			});
		}

		/// <summary>
		/// Deltas at or below 0.1 are treated as no horizontal scroll.
		/// </summary>
		public override void ScrollWheel(NSEvent theEvent)
		{
			base.ScrollWheel(theEvent);

			var deltaX = theEvent.DeltaX;
			if (Math.Abs(deltaX) > 0.1)
				DeltaXChanged(deltaX);
		}
		
		/// <summary>
		/// Model to scroller: Value 6 with Maximum 24 gives FloatValue 0.25. Maximum 0 is skipped.
		/// </summary>
		public void RefreshRealScroll(object sender, EventArgs e)
		{
			if (SResourceGraph.hScrollBarRight.Maximum == 0)
				return;

			_hScroller.KnobProportion = 1F/SResourceGraph.hScrollBarRight.Maximum;
			_hScroller.FloatValue = (float)SResourceGraph.hScrollBarRight.Value / (float)SResourceGraph.hScrollBarRight.Maximum;
		}
		
		/// <summary>
		/// Scroller to model with truncation: 0.75 × 10 gives 7.
		/// </summary>
		public void HScrollerActivated(object sender, EventArgs e)
		{
			var val = (int) (_hScroller.FloatValue * SResourceGraph.hScrollBarRight.Maximum);

			SResourceGraph.hScrollBarRight.RaiseEvents = true;
			SResourceGraph.hScrollBarRight.Value = (val);
		}

		/// <summary>
		/// Holds Keys.Alt while Alt is down, otherwise 0; it is combined into every translated key.
		/// </summary>
		Keys k;
		public NSEvent lastEvent;
		NSTrackingArea trackingArea;

		/// <summary>
		/// Modifier presses and releases arrive here instead of in KeyDown, so this keeps k
		/// current.
		/// </summary>
		public override void FlagsChanged(NSEvent theEvent)
		{
			base.FlagsChanged(theEvent);
			NSEventModifierMask flags = theEvent.ModifierFlags;

			if (theEvent.Type == NSEventType.FlagsChanged)
				SetAltControl(flags);
		}

		/// <summary>
		/// Resets k on every call so that releasing Alt clears it; other modifiers are ignored.
		/// </summary>
		void SetAltControl(NSEventModifierMask flags)
		{
			k = 0;
			if (flags.HasFlag(NSEventModifierMask.AlternateKeyMask))
				k = k | Keys.Alt;
		}

		/// <summary>
		/// Refreshes k from the key event's own flags first. For example, Alt+Left reaches the
		/// model as Keys.Left | Keys.Alt.
		/// </summary>
		public override void KeyDown(NSEvent theEvent)
		{
			SetAltControl(theEvent.ModifierFlags);

			if (theEvent.Type == NSEventType.KeyDown)
			{
				Keys extendedKeyCode = 0;
				if (theEvent.KeyCode == (int)NSKey.Escape)
					extendedKeyCode = Keys.Escape;
				
				if (theEvent.KeyCode == (int) NSKey.LeftArrow)
					extendedKeyCode = Keys.Left;
				else if (theEvent.KeyCode == (int) NSKey.RightArrow)
					extendedKeyCode = Keys.Right;
				else if (theEvent.KeyCode == (int) NSKey.UpArrow)
					extendedKeyCode = Keys.Up;
				else if (theEvent.KeyCode == (int) NSKey.DownArrow)
					extendedKeyCode = Keys.Down;

				extendedKeyCode |= k;

				SResourceGraph.ProcessDialogKey(extendedKeyCode);
			}
		}

		/// <summary>
		/// Converts model scroll values to scroller fractions: 10 of 40 gives 0.25.
		/// </summary>
		void SetEvents()
		{
			SResourceGraph.RightScrollWasChanged += (scrollValue) =>
			{
				_hScroller.FloatValue = (float) scrollValue / (float) SResourceGraph.hScrollBarRight.Maximum;
			};
		}

		public override void MouseUp(NSEvent theEvent)
		{
			MouseUpLogic(theEvent);
		}

		/// <summary>
		/// Flips AppKit's bottom-left origin to a top-left, y-down point. For example, with a
		/// height of 200, a cursor at y 190 becomes Y 10.
		/// </summary>
		public Point LocationForPCL(CGPoint cursorLocation)
		{
			return new Point((int) cursorLocation.X, (int) (Bounds.Height - (int) cursorLocation.Y));
		}

		/// <summary>
		/// The edges are inclusive, so a point with X equal to the width still counts as inside.
		/// </summary>
		public bool ValidateLocation(Point location)
		{
			if (location.X < 0 || location.Y < 0 || (nfloat) location.X > Bounds.Width || (nfloat) location.Y > Bounds.Height)
				return false;
			return true;
		}

		/// <summary>
		/// Passing null converts from window coordinates to this view's coordinates. A release
		/// outside the view resets the arrow cursor and does nothing else.
		/// </summary>
		public void MouseUpLogic(NSEvent theEvent)
		{
			var cursorLocation = ConvertPointFromView(theEvent.LocationInWindow, null);
			var location = LocationForPCL(cursorLocation);
			var validate = ValidateLocation(location);
			if (!validate)
			{
				NSCursor.ArrowCursor.Set();
				return;
			}
			
			// Only a double-click whose flipped Y is below 34 triggers the timescale; single
			// clicks do nothing.
			if (theEvent.ClickCount == 2 && location.Y < 34)
				SResourceGraph.ShowTimescale();
		}
	}
}
