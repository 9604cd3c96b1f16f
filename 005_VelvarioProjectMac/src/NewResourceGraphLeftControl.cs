/*
 * Draws the left part of a resource graph by handing an OSXGraphics surface to the shared screen
 * model's left panel, and keeps a native horizontal scroller in step with the model's left scroll
 * bar. Initialize must run first: it stores the model, routes the panel's repaint requests to
 * Invalidate, sizes the drawing surface, and, when not printing, wires up the scroller, a tracking
 * area and the scroll-change event. Scrolling flows both ways. Scroller and wheel input write the
 * model's Value and call its value-changed handler, while the model's refresh and change events
 * write a 0..1 position back into the scroller. Repaints are coalesced through MultipleInvalidate,
 * which DrawRect clears.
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
	[Register("NewResourceGraphLeftControl")]
	public class NewResourceGraphLeftControl : NSView
	{
		/// <summary>
		/// Shared screen model whose left scroll bar, left panel and key handling this view drives;
		/// null until Initialize runs.
		/// </summary>
		public Velvario.HPV_Solo.Screens.Resource_Graph.SResourceGraph SResourceGraph;
		/// <summary>
		/// Besides holding the document, a non-null value marks Initialize as done.
		/// </summary>
		MyDocument document;

		/// <summary>
		/// Rebuilt by Resize for the current bounds and reused by every DrawRect, so Resize must
		/// run before the first paint.
		/// </summary>
		OSXGraphics graph;

		const int sliderHeight = 15;
		bool forPrint;
		private NSScroller _hScroller;

		public NewResourceGraphLeftControl()
		{
		}

		public NewResourceGraphLeftControl(ObjCRuntime.NativeHandle handler) : base(handler)
		{
		}

		public NewResourceGraphLeftControl(NSCoder coder) : base(coder)
		{
		}

		public NewResourceGraphLeftControl(CGRect rect) : base(rect)
		{
		}

		public override bool AcceptsFirstResponder()
		{
			return true;
		}

		/// <summary>
		/// Each wheel event moves the graph by exactly one unit, however large the delta; a
		/// negative delta raises the value. For example, deltaX -2.3 adds 1 to both the scroller
		/// and the model, and then the value-changed handler is called directly.
		/// </summary>
		void DeltaXChanged(nfloat deltaX)
		{
			var scrollUp = deltaX < 0;

			_hScroller.FloatValue += (scrollUp ? 1 : -1);
			SResourceGraph.hScrollBarLeft.RaiseEvents = true;
			SResourceGraph.hScrollBarLeft.Value += (scrollUp ? 1 : -1);

			SResourceGraph.hScrollBarLeft_ValueChanged(this, new EventArgs());
		}

		/// <summary>
		/// Only the first call with a non-null document does any setup; later calls return without
		/// effect, so handlers are not subscribed twice.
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

				// The scroller is created even in print mode so that Resize can always size it,
				// but it is only added as a subview when not printing.
				_hScroller = new NSScroller(new CGRect(0, 0, Bounds.Width, sliderHeight));

				SResourceGraph.controlLeft.OnInvalidate += () =>
				{
					Invalidate();
				};

				// Needs SResourceGraph to be assigned above so the panel's ClientSize gets set.
				Resize();

				if (!forPrint)
				{
					_hScroller.ScrollerStyle = NSScrollerStyle.Legacy;
					AddSubview(_hScroller);

					_hScroller.Enabled = true;
					_hScroller.Target = this;
					_hScroller.FloatValue = 0;
					// The knob covers one unit of the range: Maximum 4 gives a quarter of the
					// track. With Maximum 0, the float division yields infinity rather than
					// throwing.
					_hScroller.KnobProportion = 1F/SResourceGraph.hScrollBarLeft.Maximum;

					// Removing the handler before adding it keeps a single subscription.
					_hScroller.Activated -= HScrollerActivated;
					_hScroller.Activated += HScrollerActivated;

					SResourceGraph.hScrollBarLeft.RefreshRealScroll -= RefreshRealScroll;
					SResourceGraph.hScrollBarLeft.RefreshRealScroll += RefreshRealScroll;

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
		/// Call after the bounds change. The null checks let it run before Initialize, and the int
		/// casts truncate sizes, so a width of 300.7 becomes 300.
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
				SResourceGraph.controlLeft.panel.ClientSize = new Size((int) Bounds.Width, (int) Bounds.Height);
		}

		/// <summary>
		/// Ignores dirtyRect and repaints the whole bounds, resetting the clip to the full view
		/// before the panel paints.
		/// </summary>
		public override void DrawRect(CGRect dirtyRect)
		{
			base.DrawRect(dirtyRect);

			var w = (int) Bounds.Width;
			var h = (int) Bounds.Height;
			graph.Clip = new Rectangle(0, 0, w, h);
			graph.VisibleClipBounds = new Rectangle(0, 0, w, h);
			graph.ClipBounds = new Rectangle(0, 0, w, h);

			SResourceGraph.controlLeft.panel.OnPaint(new PaintEventArgs(graph, graph.Clip));
			// Clearing the flag after painting lets the next Invalidate schedule another display.
			MultipleInvalidate = false;
		}

		public bool MultipleInvalidate = false;
		/// <summary>
		/// Always marshals to the main thread. The first request marks the whole view for display,
		/// and further requests are dropped until DrawRect clears the flag.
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
		/// Horizontal deltas of 0.1 or less are ignored, so vertical-only gestures and trackpad
		/// jitter do not move the graph.
		/// </summary>
		public override void ScrollWheel(NSEvent theEvent)
		{
			base.ScrollWheel(theEvent);

			var deltaX = theEvent.DeltaX;
			if (Math.Abs(deltaX) > 0.1)
				DeltaXChanged(deltaX);
		}
		
		/// <summary>
		/// Copies the model position into the scroller. For example, Value 3 with Maximum 12 gives
		/// FloatValue 0.25 and a knob of 1/12. Maximum 0 returns early to avoid dividing by zero.
		/// </summary>
		public void RefreshRealScroll(object sender, EventArgs e)
		{
			if (SResourceGraph.hScrollBarLeft.Maximum == 0)
				return;

			_hScroller.KnobProportion = 1F/SResourceGraph.hScrollBarLeft.Maximum;
			_hScroller.FloatValue = (float)SResourceGraph.hScrollBarLeft.Value / (float)SResourceGraph.hScrollBarLeft.Maximum;
		}

		/// <summary>
		/// Maps the scroller fraction back to a whole model value with truncation: 0.5 × 12 gives
		/// 6, and 0.99 × 12 = 11.88 gives 11.
		/// </summary>
		public void HScrollerActivated(object sender, EventArgs e)
		{
			var val = (int) (_hScroller.FloatValue * SResourceGraph.hScrollBarLeft.Maximum);

			SResourceGraph.hScrollBarLeft.RaiseEvents = true;
			SResourceGraph.hScrollBarLeft.Value = (val);

			SResourceGraph.hScrollBarLeft_ValueChanged(this, new EventArgs());
		}

		Keys k;
		public NSEvent lastEvent;
		NSTrackingArea trackingArea;

		/// <summary>
		/// Only Escape and the four arrow keys are translated; any other key reaches
		/// ProcessDialogKey as 0 combined with k.
		/// </summary>
		public override void KeyDown(NSEvent theEvent)
		{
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
		/// Converts a model scroll value into a scroller fraction, so scrollValue 5 with Maximum 20
		/// gives 0.25. It is subscribed once because the body of Initialize runs once.
		/// </summary>
		void SetEvents()
		{
			SResourceGraph.LeftScrollWasChanged += (scrollValue) =>
			{
				_hScroller.FloatValue = (float) scrollValue / (float) SResourceGraph.hScrollBarLeft.Maximum;
			};
		}
	}
}
