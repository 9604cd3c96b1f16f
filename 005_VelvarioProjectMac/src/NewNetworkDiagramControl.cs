/*
 * An AppKit view that hosts a network diagram screen. It forwards native paint, mouse,
 * scroll-wheel and keyboard events to SNetworkDiagram and its panelNetwork, and keeps a native
 * NSScroller in step with the diagram's horizontal scroll model. Initialize must run before any
 * drawing, resizing or input handling: it stores the diagram, creates the scroller, routes the
 * panel's repaint requests to Invalidate and sizes everything through Resize. When not printing,
 * it also adds the scroller subview, a tracking area and the dialog and menu callbacks. Mouse
 * handlers flip the y axis and reject points outside the bounds. In range, they record position
 * and buttons on the diagram, call its matching handler and refresh the cursor from the diagram's
 * Cursor.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using Velvario.HPV_Solo.Screens.Network_Diagram;
using AlveTra.PseudoInteractions;
using AlveTra.Screens;
using ObjCRuntime;
using PointF = AlveTra.PseudoDrawing.Point;
using CGPoint = CoreGraphics.CGPoint;
using AlveTra.PseudoDrawing;
using System.Collections.Concurrent;
using TaskCT = ValdeTra.Mpp.Task;

namespace Velvario.ProjectMac
{
	/// <summary>
	/// Holds a CGRect struct in a reference type, so every holder of the same instance sees changes
	/// made to rect.
	/// </summary>
	class CGRectClass
	{
		public CGRect rect;
	}

	[Register("NewNetworkDiagramControl")]
	public class NewNetworkDiagramControl : ClipToBoundsNSView
	{
		/// <summary>
		/// Every event handler, DrawRect and Resize dereference this, so it must be set by
		/// Initialize before the view receives input or is drawn.
		/// </summary>
		public SNetworkDiagram SNetworkDiagram;

        /// <summary>
        /// Also serves as Initialize's "already done" marker: once it is non-null, later Initialize
        /// calls return at once.
        /// </summary>
        private MyDocument document;
		/// <summary>
		/// Rebuilt by Resize at the current bounds size and reused by each DrawRect, so a size
		/// change needs Resize before the next paint.
		/// </summary>
		private OSXGraphics graph;
		/// <summary>
		/// When true, Initialize skips the scroller subview, tracking area and callbacks, and
		/// DrawRect wraps the paint in the current screen's BeforePrint/AfterPrint.
		/// </summary>
		private bool forPrint;
		/// <summary>
		/// Height in points of the horizontal scroller, which is placed along the view's y = 0
		/// edge.
		/// </summary>
		private const int sliderHeight = 15;
        private NSScroller _hScroller;
		/// <summary>
		/// Modifier flags built by SetShiftControl and OR'd into the key passed to ProcessKey in
		/// KeyDown.
		/// </summary>
		private Keys k;
		private bool shift;
		private bool control;
		/// <summary>
		/// Right-click event kept so the context menus opened from SetEvents' callbacks can be
		/// positioned with NSMenu.PopUpContextMenu.
		/// </summary>
		public NSEvent lastEvent;
        private NSTrackingArea trackingArea;
        /// <summary>
        /// True while a redraw is pending: Invalidate sets it and DrawRect clears it, so several
        /// requests before the next draw cause one SetNeedsDisplayInRect.
        /// </summary>
        public bool MultipleInvalidate;
        /// <summary>
        /// Vertical scrolling is not handled here; ScrollWheel hands vertical deltas to this
        /// callback when one is set.
        /// </summary>
        public Action<nfloat> OnDeltaYChanged;

		public NewNetworkDiagramControl() : base()
		{
			this.SetClipsToBounds();
		}

		public NewNetworkDiagramControl(NativeHandle handler) : base(handler)
		{
			this.SetClipsToBounds();
		}

        public NewNetworkDiagramControl(NSCoder coder) : base(coder)
        {
			this.SetClipsToBounds();
		}

        public NewNetworkDiagramControl(CGRect rect) : base(rect)
        {
			this.SetClipsToBounds();
		}

		/// <summary>
		/// ClipsToBounds is set only when AppDelegate reports Sonoma or later; on older systems the
		/// default is left as is.
		/// </summary>
		void SetClipsToBounds()
		{
			if (AppDelegate.IsSonomaOrHigher)
			{
				this.ClipsToBounds = true;
			}
		}

		/// <summary>
		/// Returning true lets the view become first responder, which it needs in order to get
		/// KeyDown and FlagsChanged.
		/// </summary>
		public override bool AcceptsFirstResponder()
		{
			return true;
		}

		/// <summary>
		/// Moves the scroller by the wheel delta scaled by a tenth of the range, then pushes the
		/// integer result to the diagram. Example: Maximum 100, FloatValue 0.5, deltaX 2 gives 0.5
		/// - 2/10 = 0.3, so Value becomes 30. The diagram is notified only when the integer value
		/// actually changes.
		/// </summary>
		void DeltaXChanged(nfloat deltaX)
		{
			var oldValue = SNetworkDiagram.hScrollBarNetwork.Value;
            _hScroller.FloatValue -= (float)(deltaX / (SNetworkDiagram.hScrollBarNetwork.Maximum / 10));
			var newValue = (int)(_hScroller.FloatValue * SNetworkDiagram.hScrollBarNetwork.Maximum);
			if(oldValue != newValue)
			{
				SNetworkDiagram.hScrollBarNetwork.Value = newValue;
				SNetworkDiagram.hScrollBarNetwork_ValueChanged(this, new EventArgs());
			}
		}

		/// <summary>
		/// Runs once per view. The scroller must exist before Resize is called, because Resize sets
		/// its frame.
		/// </summary>
		public void Initialize(SNetworkDiagram sNetworkDiagram, MyDocument document, bool forPrint = false)
		{
			if(this.document != null)
			{
				return;
			}

			this.document = document;

            this.SNetworkDiagram = sNetworkDiagram;
			this.AcceptsTouchEvents = true;
			// The view must be layer-backed before Layer is used for the one-point black border.
			this.WantsLayer = true;
            this.Layer.BorderWidth = 1;
            this.Layer.BorderColor = NSColor.Black.CGColor;
			this.forPrint = forPrint;
            // Created even when printing, because Resize always sets its frame.
            _hScroller = new NSScroller(new CGRect(0, 0, this.Bounds.Width, sliderHeight));

			// Panel repaint requests may arrive from any thread; Invalidate moves them to the main
			// thread and merges them.
			this.SNetworkDiagram.panelNetwork.OnInvalidate += () =>
			{
				Invalidate();
			};

			this.Resize();

            if (!forPrint)
            {
                _hScroller.ScrollerStyle = NSScrollerStyle.Legacy;
                this.AddSubview(_hScroller);

                this._hScroller.Enabled = true;
                this._hScroller.Target = this;

				this._hScroller.FloatValue = 0;
                this._hScroller.KnobProportion = (nfloat)(1.0f / SNetworkDiagram.vScrollBarNetwork.Maximum);
				// Removing the handler before adding it keeps a single subscription.
				this._hScroller.Activated -= HScrollerActivated;
				this._hScroller.Activated += HScrollerActivated;

				SNetworkDiagram.hScrollBarNetwork.RefreshRealScroll -= RefreshRealScroll;
				SNetworkDiagram.hScrollBarNetwork.RefreshRealScroll += RefreshRealScroll;

                // InVisibleRect makes AppKit track the visible rect, not the rect passed here, so
                // the area follows resizes; MouseMoved delivers hover events with no button held.
                trackingArea = new NSTrackingArea(this.Bounds,
                                                   NSTrackingAreaOptions.ActiveAlways |
                                                   NSTrackingAreaOptions.InVisibleRect |
                                                   NSTrackingAreaOptions.MouseEnteredAndExited |
                                                   NSTrackingAreaOptions.MouseMoved |
                                                   NSTrackingAreaOptions.CursorUpdate,
                                                   this, null);
                
                AddTrackingArea(trackingArea);

				this.SetEvents();
			}
		}

		/// <summary>
		/// Call after the bounds change. It lays out the scroller, lets the diagram's scroll bar
		/// recompute, rebuilds the graphics at the new size and gives the panel the size truncated
		/// to whole points.
		/// </summary>
		public void Resize()
		{
			this._hScroller.Frame = new CGRect(0, 0, this.Bounds.Width, sliderHeight);
			this.SNetworkDiagram.hScrollBarNetwork_Resize(this, new EventArgs());

            graph = new OSXGraphics(new CoreGraphics.CGRect(0, 0, this.Bounds.Width, this.Bounds.Height));
			graph.Clip = new AlveTra.Rectangle(0, 0, (int)this.Bounds.Width, (int)this.Bounds.Height);
			graph.VisibleClipBounds = new AlveTra.Rectangle(0, 0, (int)this.Bounds.Width, (int)this.Bounds.Height);
			graph.ClipBounds = new AlveTra.Rectangle(0, 0, (int)this.Bounds.Width, (int)this.Bounds.Height);

            this.SNetworkDiagram.panelNetwork.Size = new Size((int)this.Bounds.Width, (int)this.Bounds.Height);
		}

		/// <summary>
		/// Paints the whole bounds regardless of dirtyRect, resetting the clip each time because
		/// panel painting may change it.
		/// </summary>
		public override void DrawRect(CGRect dirtyRect)
        {
			base.DrawRect(dirtyRect);

			if (forPrint == true)
			{
				this.document.CurrentScreen.BeforePrint();
			}

			int width = (int)Bounds.Width;
			int height = (int)Bounds.Height;

			graph.Clip = new AlveTra.Rectangle(0, 0, width, height);
			graph.VisibleClipBounds = new AlveTra.Rectangle(0, 0, width, height);
			graph.ClipBounds = new AlveTra.Rectangle(0, 0, width, height);

			SNetworkDiagram.panelNetwork.OnPaint(new AlveTra.PaintEventArgs(graph, graph.Clip));
			// Cleared after painting, so the next Invalidate schedules a new display.
			MultipleInvalidate = false;

			if (forPrint == true)
			{
				this.document.CurrentScreen.AfterPrint();
			}
		}

        /// <summary>
        /// Safe to call from any thread: the flag is checked and set only inside the main-thread
        /// block. Example: three calls before the next draw cause one SetNeedsDisplayInRect.
        /// </summary>
        public void Invalidate()
        {
            BeginInvokeOnMainThread(() =>
            {
                if (MultipleInvalidate == false)
                {
                    MultipleInvalidate = true;
                    this.SetNeedsDisplayInRect(new CGRect(0, 0, this.Bounds.Width, this.Bounds.Height));
                }
            });
        }

        public override void ScrollWheel(NSEvent theEvent)
        {
            base.ScrollWheel(theEvent);
            var deltaY = theEvent.DeltaY;
            var deltaX = theEvent.DeltaX;

            // The 0.1 threshold ignores tiny trackpad jitter. One event can scroll on both axes.
            if (Math.Abs((double)deltaY) > 0.1)
            {
                OnDeltaYChanged?.Invoke(deltaY);
            }

            if (Math.Abs((double)deltaX) > 0.1)
            {
                DeltaXChanged(deltaX);
            }
        }

        /// <summary>
        /// Maps the diagram's integer position onto the scroller's 0–1 range. Example: Value 25,
        /// Maximum 100 gives FloatValue 0.25 and a knob 1/100 of the track.
        /// </summary>
        public void RefreshRealScroll(object sender, EventArgs e)
        {
            _hScroller.KnobProportion = (nfloat)(1.0f / SNetworkDiagram.hScrollBarNetwork.Maximum);
            _hScroller.FloatValue = (float)SNetworkDiagram.hScrollBarNetwork.Value / (float)SNetworkDiagram.hScrollBarNetwork.Maximum;
        }

		/// <summary>
		/// The reverse of RefreshRealScroll. Example: FloatValue 0.37, Maximum 200 gives Value 74,
		/// truncated. Unlike DeltaXChanged, it notifies even when the value is unchanged.
		/// </summary>
		public void HScrollerActivated(object sender, EventArgs e)
		{
			int newValue = (int)(_hScroller.FloatValue * SNetworkDiagram.hScrollBarNetwork.Maximum);
			SNetworkDiagram.hScrollBarNetwork.Value = newValue;
			SNetworkDiagram.hScrollBarNetwork_ValueChanged(this, new EventArgs());
		}

		// used to detect shift and control modifier keys
		public override void FlagsChanged(NSEvent theEvent)
		{
			base.FlagsChanged(theEvent);

			var flags = theEvent.ModifierFlags;

            if(theEvent.Type == NSEventType.FlagsChanged)
            {
                SetShiftControl(flags);
            }
        }

		/// <summary>
		/// Rebuilds k from zero each time, so released modifiers clear. The Command key is reported
		/// to the diagram as Control.
		/// </summary>
		private void SetShiftControl(NSEventModifierMask flags)
		{
			k = 0;

			if ((flags & NSEventModifierMask.ShiftKeyMask) > 0)
			{
				k |= Keys.Shift;
				shift = true;
			}
			else
			{
				shift = false;
			}

			if ((flags & NSEventModifierMask.CommandKeyMask) > 0)
			{
				k |= Keys.Control;
				control = true;
			}
			else
			{
				control = false;
			}

			SNetworkDiagram.KeyControl = control;
			SNetworkDiagram.KeyShift = shift;
			SNetworkDiagram.ModifierKeys = k;
		}

		/// <summary>
		/// Modifiers are refreshed first so the key carries the current Shift and Command state.
		/// Keys other than Escape and the four arrows become Keys.None plus modifiers and are still
		/// passed to ProcessKey. base.KeyDown is not called.
		/// </summary>
		public override void KeyDown(NSEvent theEvent)
		{
			SetShiftControl(theEvent.ModifierFlags);

            if (theEvent.Type == NSEventType.KeyDown)
			{
				Keys key = Keys.None;

				  // 53 is the macOS virtual key code for Escape, and 123–126 are the arrow keys.
				  if (theEvent.KeyCode == 53)
				{
					key = Keys.Escape;
				}


				if (theEvent.KeyCode == 123)
				{
					key = Keys.Left;
				}

				if (theEvent.KeyCode == 124)
				{
					key = Keys.Right;
				}
				if (theEvent.KeyCode == 126)
				{
					key = Keys.Up;
				}

				if (theEvent.KeyCode == 125)
				{
					key = Keys.Down;
				}

                key |= k;

				SNetworkDiagram.panelNetwork.ProcessKey(key);
            }
		}
		
		public override void MouseUp(NSEvent theEvent)
		{
            base.MouseUp(theEvent);
			// Tooltips are removed before button and drag handling. MouseMoved leaves them in
			// place.
			RemoveAllToolTips();
            MouseUpLogic(theEvent);
        }

        public override void MouseDown(NSEvent theEvent)
        {
            base.MouseDown(theEvent);
            RemoveAllToolTips();
            MouseDownLogic(theEvent);
        }

        public override void MouseDragged(NSEvent theEvent)
        {
            base.MouseDragged(theEvent);
            RemoveAllToolTips();
            MouseDraggedLogic(theEvent);
        }

        public override void MouseMoved(NSEvent theEvent)
		{
            base.MouseMoved(theEvent);
            MouseMoveLogic(theEvent);
		}

        /// <summary>
        /// Handled like a left press, but records the Right button. lastEvent is stored before the
        /// diagram's MouseDown, so a context menu opened during that call uses this event.
        /// </summary>
        public override void RightMouseDown(NSEvent theEvent)
        {
            base.MouseDown(theEvent);
            var loc = this.ConvertPointFromView(theEvent.LocationInWindow, null);
            var locationForPCL = LocationForPCL(loc);
            if (!ValidateLocation(locationForPCL))
            {
                NSCursor.ArrowCursor.Set();
                return;
            }

            SNetworkDiagram.MousePosition = locationForPCL;
            SNetworkDiagram.MouseButtons = MouseButtons.Right;

            lastEvent = theEvent;

			SNetworkDiagram.panelNetwork_MouseDown
			(
				this,
				new AlveTra.PseudoInteractions.MouseEventArgs
				(
					SNetworkDiagram.MouseButtons, (int)theEvent.ClickCount,
					(int)loc.X, (int)(this.Bounds.Height - (int)loc.Y), (int)theEvent.DeltaX
				),
				new AlveTra.PseudoDrawing.Point((int)loc.X, (int)(this.Bounds.Height - (int)loc.Y))
			);

            NSCustomCursors.RefreshCursor(SNetworkDiagram.Cursor);
		}

        /// <summary>
        /// Converts view coordinates, whose origin is bottom-left, to the diagram's top-left origin
        /// and truncates to ints. Example: height 400, loc.Y 100 gives Y 300.
        /// </summary>
        public Point LocationForPCL(CGPoint cursorLocation)
        {
            return new Point((int)cursorLocation.X, (int)(Bounds.Height - (int)cursorLocation.Y));
        }

        public bool ValidateLocation(Point location)
        {
            // Edges are inclusive: X equal to the width or Y equal to the height is still
            // accepted.
            if (location.X < 0 || location.Y < 0 || location.X > this.Bounds.Width || location.Y > this.Bounds.Height)
            {
                return false;
            }
            return true;
        }

        public void MouseUpLogic(NSEvent theEvent)
        {
            var loc = this.ConvertPointFromView(theEvent.LocationInWindow, null);
            var locationForPCL = LocationForPCL(loc);
            if (!ValidateLocation(locationForPCL))
            {
                NSCursor.ArrowCursor.Set();
                return;
            }

            SNetworkDiagram.MousePosition = locationForPCL;
            SNetworkDiagram.MouseButtons = MouseButtons.Left;

            // The release of a second click goes to DoubleClick instead of MouseUp, so that
            // release produces no MouseUp.
            if (theEvent.ClickCount == 2)
            {
				SNetworkDiagram.panelNetwork_DoubleClick(this, new AlveTra.PseudoInteractions.MouseEventArgs(SNetworkDiagram.MouseButtons, (int)theEvent.ClickCount, (int)loc.X, (int)(this.Bounds.Height - (int)loc.Y), (int)theEvent.DeltaX), new AlveTra.PseudoDrawing.Point((int)loc.X, (int)(this.Bounds.Height - (int)loc.Y)));
			}
				
			else
			{
				SNetworkDiagram.panelNetwork_MouseUp(this, new AlveTra.PseudoInteractions.MouseEventArgs(SNetworkDiagram.MouseButtons, (int)theEvent.ClickCount, (int)loc.X, (int)(this.Bounds.Height - (int)loc.Y), (int)theEvent.DeltaX), new AlveTra.PseudoDrawing.Point((int)loc.X, (int)(this.Bounds.Height - (int)loc.Y)));
			}

            NSCustomCursors.RefreshCursor(SNetworkDiagram.Cursor);
        }

        public void MouseDownLogic(NSEvent theEvent)
        {
            var loc = this.ConvertPointFromView(theEvent.LocationInWindow, null);
            var locationForPCL = LocationForPCL(loc);
            if (!ValidateLocation(locationForPCL))
            {
                NSCursor.ArrowCursor.Set();
                return;
            }

            SNetworkDiagram.MousePosition = locationForPCL;
            SNetworkDiagram.MouseButtons = MouseButtons.Left;

			SNetworkDiagram.panelNetwork_MouseDown(
				this,
				new AlveTra.PseudoInteractions.MouseEventArgs(SNetworkDiagram.MouseButtons, (int)theEvent.ClickCount, (int)loc.X, (int)(this.Bounds.Height - (int)loc.Y), (int)theEvent.DeltaX),
				new AlveTra.PseudoDrawing.Point((int)loc.X, (int)(this.Bounds.Height - (int)loc.Y)));

            NSCustomCursors.RefreshCursor(SNetworkDiagram.Cursor);
        }

        /// <summary>
        /// Dragging past the bounds sends a MouseUp at the outside point to end the drag. This
        /// repeats for each further drag event outside.
        /// </summary>
        public void MouseDraggedLogic(NSEvent theEvent)
        {
            var loc = this.ConvertPointFromView(theEvent.LocationInWindow, null);
            var locationForPCL = LocationForPCL(loc);
            if(!ValidateLocation(locationForPCL))
            {
                SNetworkDiagram.MousePosition = locationForPCL;
                SNetworkDiagram.MouseButtons = MouseButtons.Left;
                SNetworkDiagram.panelNetwork_MouseUp(this, new AlveTra.PseudoInteractions.MouseEventArgs(SNetworkDiagram.MouseButtons, (int)theEvent.ClickCount, (int)loc.X, (int)(this.Bounds.Height - (int)loc.Y), (int)theEvent.DeltaX), new AlveTra.PseudoDrawing.Point((int)loc.X, (int)(this.Bounds.Height - (int)loc.Y)));
                NSCursor.ArrowCursor.Set();
                return;
            }

            SNetworkDiagram.MousePosition = locationForPCL;
            SNetworkDiagram.MouseButtons = MouseButtons.Left;

            SNetworkDiagram.panelNetwork_MouseMove(this, new AlveTra.PseudoInteractions.MouseEventArgs(SNetworkDiagram.MouseButtons, (int)theEvent.ClickCount, (int)loc.X, (int)(this.Bounds.Height - (int)loc.Y), (int)theEvent.DeltaX), new AlveTra.PseudoDrawing.Point((int)loc.X, (int)(this.Bounds.Height - (int)loc.Y)));

            NSCustomCursors.RefreshCursor(SNetworkDiagram.Cursor);
        }

        public void MouseMoveLogic(NSEvent theEvent)
        {
            var loc = this.ConvertPointFromView(theEvent.LocationInWindow, null);
            var locationForPCL = LocationForPCL(loc);
            if (!ValidateLocation(locationForPCL))
            {
                NSCursor.ArrowCursor.Set();
                return;            
            }
            

            SNetworkDiagram.MousePosition = locationForPCL;
            // No button is reported, so the diagram treats this as hover.
            SNetworkDiagram.MouseButtons = MouseButtons.None;
            SNetworkDiagram.panelNetwork_MouseMove(this, new AlveTra.PseudoInteractions.MouseEventArgs(SNetworkDiagram.MouseButtons, (int)theEvent.ClickCount, (int)loc.X, (int)(this.Bounds.Height - (int)loc.Y), (int)theEvent.DeltaX), new AlveTra.PseudoDrawing.Point((int)loc.X, (int)(this.Bounds.Height - (int)loc.Y)));

            NSCustomCursors.RefreshCursor(SNetworkDiagram.Cursor);
        }
		#region Common Code For ALL Timeline Views

		/// <summary>
		/// Connects the diagram's UI callbacks to the document's dialogs and to native context
		/// menus. The menus use lastEvent from the latest right-click.
		/// </summary>
		private void SetEvents()
		{
			SNetworkDiagram.ShowTaskInfoDialog = (task, obj) =>
			{
				var changed = false;

				// Only the string "Notes" opens the notes dialog. Any other value, including null,
				// opens the task info dialog.
				if (obj != null && obj is string && (string)obj == "Notes")
				{
					document.ShowTaskNotesDialog(task, true);
					changed = true;
				}

				if (!changed)
				{
					document.ShowTaskInfoDialog(task, true);
				}
			};

			SNetworkDiagram.ShowTaskDependencyDialog = (file, fromTask, toTask) =>
			{
				// The file argument is ignored; only the two tasks reach the document.
				document.ShowTaskDependency(fromTask, toTask);
			};

            SNetworkDiagram.ShowZoomNetworkDiagram = (panelNetwork, networkDiagram, file) => 
            {

                return this.document.ShowZoomNetworkDiagram(panelNetwork, networkDiagram, file);
            };
            SNetworkDiagram.ShowTaskContextMenu = () =>
            {
                NSMenu.PopUpContextMenu(new ContextMenus.ContextMenusForNetworkDiagram.ContextMenuForTask(), lastEvent, this);
            };
            SNetworkDiagram.ShowContextMenuForScreen = () =>
            {
                NSMenu.PopUpContextMenu(new ContextMenus.ContextMenusForNetworkDiagram.ContextMenuForScreen(), lastEvent, this);
            };
        }

		#endregion
	}
}
