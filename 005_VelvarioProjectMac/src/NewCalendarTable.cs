/*
 * Connects AppKit drawing and mouse input to the calendar table model held by the shared
 * SCalendar. Initialize stores the calendar and document, sizes the drawing surface through
 * Resize, adds a mouse tracking area unless printing, and installs callbacks so the model can
 * request redraws and open the document's dialogs. Mouse events are converted from window
 * coordinates to a top-left origin and checked against the bounds. They are then passed to the
 * model's handlers, after which the cursor is refreshed from the model's Cursor. Vertical
 * scroll-wheel deltas are forwarded through OnDeltaYChanged.
 */
using System;

using Foundation;
using AppKit;
using CoreGraphics;
using Velvario.HPV_Solo.Screens.Calendar;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using AlveTra;
using AlveTra.PseudoDrawing;
using AlveTra.PseudoInteractions;

namespace Velvario.ProjectMac
{
	[Register (nameof (NewCalendarTable))]
	public class NewCalendarTable : NSView
	{
		public SCalendar SCalendar;
		OSXGraphics graph;
		bool forPrint;
		MyDocument document;
		NSTrackingArea trackingArea;
		/// <summary>
		/// Merges redraw requests: it is true from the first queued Invalidate until DrawRect
		/// finishes.
		/// </summary>
		public bool MultipleInvalidate;
		/// <summary>
		/// Receives the raw scroll-wheel DeltaY, but only when its magnitude exceeds 1.
		/// </summary>
		public Action<System.Runtime.InteropServices.NFloat> OnDeltaYChanged;

		public NewCalendarTable ()
		{
		}

		public NewCalendarTable (ObjCRuntime.NativeHandle handler) : base (handler)
		{

		}

		
		public NewCalendarTable (NSCoder coder) : base (coder)
		{

		}

		public NewCalendarTable (CGRect rect) : base (rect)
		{	
		}
					
		public override bool AcceptsFirstResponder ()
		{
			return true;
		}				

		public void Initialize (SCalendar sCalendar, MyDocument document, bool forPrint = false)
		{
			if (this.document == null) {
				this.document = document;
				this.SCalendar = sCalendar;

				AcceptsTouchEvents = true;
				this.forPrint = forPrint;

				Resize ();
					
				// Print views get no tracking area, so no hover, move or cursor-update events
				// arrive for them.
				if (!forPrint) {
					// InVisibleRect makes the area follow the visible rectangle, so it needs no
					// replacement after a resize. ActiveAlways keeps it active even when the
					// window is not key.
					this.trackingArea = new NSTrackingArea (Bounds, NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved
						| NSTrackingAreaOptions.CursorUpdate | NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.InVisibleRect, this, null);
					AddTrackingArea (this.trackingArea);
				}
			}

			SetupCalendarEvents ();
		}

		public void Resize ()
		{
			this.graph = new OSXGraphics (new CGRect(0, 0, Bounds.Width, Bounds.Height));
			this.graph.Clip = new Rectangle (0, 0, (int)Bounds.Width, (int)Bounds.Height);
			this.graph.VisibleClipBounds = new Rectangle (0, 0, (int)Bounds.Width, (int)Bounds.Height);
			this.graph.ClipBounds = new Rectangle (0, 0, (int)Bounds.Width, (int)Bounds.Height);

			// The model keeps its own size, truncated to whole points, so its layout matches the
			// view's area.
			SCalendar.calendarTable.Size = new Size ((int)Bounds.Width, (int)Bounds.Height);

			// For print, the table's resize handler is skipped and only its size is updated.
			if (!forPrint) {				
				SCalendar.calendarTable.CalendarTable_Resize (this, new EventArgs ());
			}
		}

		public override void DrawRect (CGRect dirtyRect)
		{
			base.DrawRect (dirtyRect);

			if (forPrint) {
				this.document.CurrentScreen.BeforePrint ();
			}

			var width = (int)Bounds.Width;
			var height = (int)Bounds.Height;

			this.graph.Clip = new Rectangle (0, 0, width, height);
			this.graph.VisibleClipBounds = new Rectangle (0, 0, width, height);
			this.graph.ClipBounds = new Rectangle (0, 0, width, height);

			// Only the document that AppKit reports as current is painted. Views of other open
			// documents skip OnPaint but still clear MultipleInvalidate.
			if (NSDocumentController.SharedDocumentController.CurrentDocument == document) {
				try {
					SCalendar.calendarTable.OnPaint (new PaintEventArgs (this.graph, this.graph.Clip));
				} catch (Exception ex) {
					MainClass.ShowErrorAtDrawing (ex);
				}
			}

			this.MultipleInvalidate = false;

			if (forPrint) {
				this.document.CurrentScreen.AfterPrint ();
			}
		}

		public void Invalidate ()
		{
			// The test and the set happen on the main thread together with DrawRect. Calls from
			// other threads may queue several lambdas, but only the first one before a draw marks
			// the view dirty.
			base.BeginInvokeOnMainThread (() => {
				if (!this.MultipleInvalidate) {
					this.MultipleInvalidate = true;
					this.SetNeedsDisplayInRect (new CGRect (0, 0, Bounds.Width, Bounds.Height));
				}
			});
		}

		public override void ScrollWheel (NSEvent theEvent)
		{
			base.ScrollWheel (theEvent);
			var height = theEvent.DeltaY;

			// Small wheel deltas are ignored. For example, a DeltaY of 0.5 is dropped while -3 is
			// passed on.
			if (Math.Abs ((double)height) > 1) {
				OnDeltaYChanged?.Invoke (height);
			}
		}

		public override void MouseUp (NSEvent theEvent)
		{
			base.MouseUp (theEvent);
			// Tooltips are removed on press, release and drag, but not on a plain move.
			RemoveAllToolTips ();
			MouseUpLogic (theEvent);
		}

		public override void MouseDown (NSEvent theEvent)
		{
			base.MouseDown (theEvent);
			RemoveAllToolTips ();
			MouseDownLogic (theEvent);
		}

		public override void MouseDragged (NSEvent theEvent)
		{
			base.MouseDragged (theEvent);
			RemoveAllToolTips ();
			MouseDraggedLogic (theEvent);
		}

		public override void MouseMoved (NSEvent theEvent)
		{
			base.MouseMoved (theEvent);
			MouseMoveLogic (theEvent);
		}

		public Point LocationForPCL (CGPoint cursorLocation)
		{
			// Flips y from AppKit's bottom-left origin to a top-left origin. In a 200-high view, a
			// cursor at y 150.7 becomes 200 - 150 = 50; x is truncated.
			return new Point((int)cursorLocation.X, (int)(Bounds.Height - (int)cursorLocation.Y));
		}

		public bool ValidateLocation (Point location)
		{
			// Edges count as inside, so x from 0 to Width and y from 0 to Height both pass,
			// inclusive of the ends.
			if (location.X < 0 || location.Y < 0 || location.X > Bounds.Width || location.Y > Bounds.Height) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Mouses up logic.
		/// </summary>
		/// <param name="theEvent">The event.</param>
		public void MouseUpLogic (NSEvent theEvent)
		{
			// Passing null converts the point from window coordinates into this view's
			// coordinates.
			CGPoint cursorLocation = ConvertPointFromView (theEvent.LocationInWindow, null);
			Point loc = this.LocationForPCL (cursorLocation);

			if (!ValidateLocation (loc)) {
				NSCursor.ArrowCursor.Set ();
				return;
			}

			SCalendar.calendarTable.MousePosition = loc;
			// The button is always reported as Left, because AppKit routes MouseUp, MouseDown and
			// MouseDragged from the left button.
			SCalendar.calendarTable.MouseButtons = MouseButtons.Left;

			// The second click of a double-click goes to OnDoubleClick instead of OnMouseUp, so
			// the model gets no mouse-up for that click.
			if (theEvent.ClickCount == 2) {
				SCalendar.calendarTable.OnDoubleClick (new EventArgs ());
			} else {
				// The event arguments recompute the same flipped position as LocationForPCL and
				// pass DeltaX as the last argument.
				SCalendar.calendarTable.OnMouseUp (new MouseEventArgs (SCalendar.calendarTable.MouseButtons, (int)theEvent.ClickCount, (int)cursorLocation.X, (int)(Bounds.Height - (int)cursorLocation.Y), (int)theEvent.DeltaX));
			}

			NSCustomCursors.RefreshCursor (SCalendar.calendarTable.Cursor);
		}

		/// <summary>
		/// Mouses down at logic.
		/// </summary>
		/// <param name="theEvent">The event.</param>
		public void MouseDownLogic (NSEvent theEvent)
		{
			CGPoint cursorLocation = ConvertPointFromView (theEvent.LocationInWindow, null);
			Point loc = this.LocationForPCL (cursorLocation);

			if (!ValidateLocation (loc)) {
				NSCursor.ArrowCursor.Set ();
				return;
			}

			SCalendar.calendarTable.MousePosition = loc;
			SCalendar.calendarTable.MouseButtons = MouseButtons.Left;

			SCalendar.calendarTable.OnMouseDown (new MouseEventArgs (SCalendar.calendarTable.MouseButtons, (int)theEvent.ClickCount, (int)cursorLocation.X, (int)(Bounds.Height - (int)cursorLocation.Y), (int)theEvent.DeltaX));

			NSCustomCursors.RefreshCursor (SCalendar.calendarTable.Cursor);
		}

		/// <summary>
		/// Mouses dragged logic.
		/// </summary>
		/// <param name="theEvent">The event.</param>
		public void MouseDraggedLogic (NSEvent theEvent)
		{
			CGPoint cursorLocation = ConvertPointFromView (theEvent.LocationInWindow, null);
			Point loc = this.LocationForPCL (cursorLocation);

			// Dragging outside the bounds ends the drag. The model gets a mouse-up at the outside
			// position, and the cursor resets to the arrow.
			if (!ValidateLocation (loc)) {
				SCalendar.calendarTable.MousePosition = loc;
				SCalendar.calendarTable.MouseButtons = MouseButtons.Left;

				SCalendar.calendarTable.OnMouseUp (new MouseEventArgs (SCalendar.calendarTable.MouseButtons, (int)theEvent.ClickCount, (int)cursorLocation.X, (int)(Bounds.Height - (int)cursorLocation.Y), (int)theEvent.DeltaX));
				NSCursor.ArrowCursor.Set ();
				return;
			}

			SCalendar.calendarTable.MousePosition = loc;
			SCalendar.calendarTable.MouseButtons = MouseButtons.Left;

			// Inside the bounds, a drag goes to the same move handler as a hover. The two are told
			// apart only by MouseButtons, which is Left here and None in MouseMoveLogic.
			SCalendar.calendarTable.CalendarTable_MouseMove (this, new MouseEventArgs (SCalendar.calendarTable.MouseButtons, (int)theEvent.ClickCount, (int)cursorLocation.X, (int)(Bounds.Height - (int)cursorLocation.Y), (int)theEvent.DeltaX));

			NSCustomCursors.RefreshCursor (SCalendar.calendarTable.Cursor);
		}

		/// <summary>
		/// Mouses move logic.
		/// </summary>
		/// <param name="theEvent">The event.</param>
		public void MouseMoveLogic (NSEvent theEvent)
		{
			CGPoint cursorLocation = ConvertPointFromView (theEvent.LocationInWindow, null);
			Point loc = this.LocationForPCL (cursorLocation);

			if (!ValidateLocation (loc)) {
				NSCursor.ArrowCursor.Set ();
				return;
			}

			SCalendar.calendarTable.MousePosition = loc;
			SCalendar.calendarTable.MouseButtons = MouseButtons.None;

			SCalendar.calendarTable.CalendarTable_MouseMove (this, new MouseEventArgs (SCalendar.calendarTable.MouseButtons, (int)theEvent.ClickCount, (int)cursorLocation.X, (int)(Bounds.Height - (int)cursorLocation.Y), (int)theEvent.DeltaX));

			NSCustomCursors.RefreshCursor (SCalendar.calendarTable.Cursor);
		}

		private void SetupCalendarEvents ()
		{
			// Lets the model ask for a redraw; routing through Invalidate merges repeated requests
			// and runs them on the main thread.
			SCalendar.calendarTable.OnInvalidate += () => {
				Invalidate ();
			};
			SCalendar.calendarTable.ShowTaskInfoDialog = delegate (Task task, object obj) {				
				var show = false;

				// Only the exact string "Notes" opens the notes dialog; any other object, or null,
				// opens the general task info dialog.
				if (obj != null && obj is string && ((string)obj == "Notes")) {
					this.document.ShowTaskNotesDialog (task, AppDelegate.HPPMode);
					show = true;
				}

				if (!show) {
					this.document.ShowTaskInfoDialog (task, AppDelegate.HPPMode);
				}
			};
			SCalendar.calendarTable.ShowReccuringTaskInfoDialog = delegate (Task task) {
				this.document.ShowExistingRecurringTaskInfo (task, AppDelegate.HPPMode);				
			};
			// The document's return value is handed back to the model, and ShowZoomCalendar does
			// the same below.
			SCalendar.calendarTable.ShowCalendarTimescale = delegate (ArrayList calendars, int projectCalendar, int currentCalendar) {
				return this.document.ShowCalendarTimescale (calendars, projectCalendar, currentCalendar);
			};
			// This callback is set on SCalendar itself rather than on its table.
			SCalendar.ShowZoomCalendar = delegate(DateTime startDate, int weeks, MPPFile file) {
				return this.document.ShowZoomCalendar (startDate, weeks, file);
			};
		}
	}
}
