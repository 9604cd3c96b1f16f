/*
 * Draws the gantt bars through an OSXGraphics surface and turns AppKit mouse events into the
 * pointer handlers of the shared ganttControl's task panel. Initialize takes the ganttControl from
 * the SGanttChart and calls Resize, which builds the graphics surface and sets the panel size from
 * the bounds; DrawRect then paints through that surface. Each mouse logic method flips the point
 * to a top-left origin, rejects points outside the view, records position and button on
 * ganttControl, calls the matching panelTasks handler and refreshes the cursor. Redraw requests
 * from Invalidate are coalesced with MultipleInvalidate until the next DrawRect clears it.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using AlveTra.Gantt_Chart;

namespace Velvario.ProjectMac
{
	/// <summary>
	/// Represents a Gantt chart.
	/// </summary>
	[Register("NewGanttView")]
	public class NewGanttView : NSView
	{
        #region Fields

        public AlveTra.Screens.SGanttChart sGanttChart;
        public GanttControl ganttControl;

        /// <summary>
        /// Rebuilt by Resize at the view's size; DrawRect needs it, so Resize must run first.
        /// </summary>
        private OSXGraphics graph;
        /// <summary>
        /// When set, drawing is bracketed by the screen's BeforePrint and AfterPrint, and
        /// task-panel invalidation is not wired.
        /// </summary>
        private bool forPrint;
        private MyDocument document;
        /// <summary>
        /// True from the moment a redraw is queued until DrawRect runs, so further Invalidate calls
        /// in between add no extra redraw.
        /// </summary>
        public bool MultipleInvalidate;
        /// <summary>
        /// Set once a drag leaves the view so only one synthetic mouse-up is sent; cleared on each
        /// mouse-down.
        /// </summary>
        private bool dragEndedOutside;
        #endregion

        #region Constructors

		public NewGanttView()
		{
		}

		public NewGanttView(NativeHandle handler) : base(handler)
		{
		}

		public NewGanttView(NSCoder coder) : base(coder)
		{
		}

		public NewGanttView(CGRect rect) : base(rect)
		{
		}
        #endregion

        #region Initialization

        /// <summary>Handles the first responder concept when a mouse event happens over this object.</summary>
		public override bool AcceptsFirstResponder()
		{
			return true;
		}

        /// <summary>
		/// Initializes this object based on an existing <see cref="SGanttChart"/>.
		/// </summary>
		/// <param name="sGanttChart">Gantt screen.</param>
		/// <param name="document">Document to create the control.</param>
		/// <param name="forPrint">Whether or not, this view is for print.</param>
		public void Initialize(AlveTra.Screens.SGanttChart sGanttChart, MyDocument document, bool forPrint = false)
		{
			// Only the first call takes effect.
			if (this.document == null)
			{
                this.forPrint = forPrint;
				this.document = document;
				this.sGanttChart = sGanttChart;
                AcceptsTouchEvents = true;
				ganttControl = sGanttChart.ganttControl;

				// Resize runs before the invalidate hook is wired, so graph exists by the time a
				// redraw is requested.
				Resize();

				if (!forPrint)
				{
					ganttControl.panelTasks.OnInvalidate = () =>
					{
						Invalidate();
					};
                }
			}						
		}
        #endregion

        #region Mouse

        /// <summary>
        /// Converts a <see cref="CGPoint"/> to a <see cref="AlveTra.PseudoDrawing.Point"/>.
        /// </summary>
        /// <param name="cursorLocation"><see cref="CGPoint"/> to be converted.</param>
        /// <returns><see cref="AlveTra.PseudoDrawing.Point"/> with the same coordinates as the <see cref="CGPoint"/>.</returns>
        public AlveTra.PseudoDrawing.Point LocationForPCL(CGPoint cursorLocation)
        {
            return new AlveTra.PseudoDrawing.Point((int)cursorLocation.X,
                                                  (int)(Bounds.Height - (int)cursorLocation.Y));
        }

        /// <summary>
        /// Validates if the mouse is inside the visible part of the view.
        /// </summary>
        /// <param name="location"><see cref="AlveTra.PseudoDrawing.Point"/> to be validated.</param>
        /// <returns>True if the object is inside the visible part of the view, false otherwise.</returns>
        public bool ValidateLocation(AlveTra.PseudoDrawing.Point location)
        {
            if (location.X < 0 || location.Y < 0 || location.X > Bounds.Width || location.Y > Bounds.Height)
            {
                // A point left of the view within its height hands focus to the grid; any other
                // outside point clears the highlighted row. Edges are inclusive.
                if (location.X < 0 && location.Y >= 0 && location.Y < Bounds.Height)
                    sGanttChart.gridControl.Focus();
                else
                    sGanttChart.HightlightRow = -1;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Logic when a mouse up occurs.
        /// </summary>
        /// <param name="theEvent">Event args.</param>
        public void MouseUpLogic(NSEvent theEvent)
		{
            CGPoint nsLocation = ConvertPointFromView(theEvent.LocationInWindow, null);
            AlveTra.PseudoDrawing.Point location = LocationForPCL(nsLocation);
            if (!ValidateLocation(location))
            {
                NSCursor.ArrowCursor.Set();
                return;
            }
            ganttControl.MousePosition = location;
            ganttControl.MouseButtons = AlveTra.PseudoInteractions.MouseButtons.Left;
			// Runs before the handlers so a pending bar action is reset before the mouse-up can
			// apply it.
			CancelBarActionIfNotEditable();

			// Only a ClickCount of exactly 2 is a double click; a third click in a series goes to
			// panelTasks_MouseUp.
			if (theEvent.ClickCount == 2)
			{
				ganttControl.panelTasks_DoubleClick(this, new AlveTra.PseudoInteractions.MouseEventArgs(ganttControl.MouseButtons, (int)theEvent.ClickCount, (int)nsLocation.X, (int)(Bounds.Height - (int)nsLocation.Y), (int)theEvent.DeltaX));
			}
			else
			{
                ganttControl.panelTasks_MouseUp(this, new AlveTra.PseudoInteractions.MouseEventArgs(ganttControl.MouseButtons, (int)theEvent.ClickCount, (int)nsLocation.X, (int)(Bounds.Height - (int)nsLocation.Y), (int)theEvent.DeltaX));
			}
            Velvario.ProjectMac.NSCustomCursors.RefreshCursor(ganttControl.Cursor);
		}

		private void CancelBarActionIfNotEditable()
		{
			// A bar action other than DEFAULT is pending. The protection warning is checked first
			// and the subproject warning only if that returned false; either returning true resets
			// the action.
			if (ganttControl?.gantt?.Action != AlveTra.Gantt_Chart.Gantt.BarAction.DEFAULT && document != null)
			{
				if (document.ShowProjectIsProtectedWarning() || document.ShowCannotEditSubprojectTask())
				{
					ganttControl.gantt.Action = AlveTra.Gantt_Chart.Gantt.BarAction.DEFAULT;
				}
			}
		}

		/// <summary>
		/// Logic when a mouse down occurs.
		/// </summary>
		/// <param name="theEvent">Event args.</param>
		public void MouseDownLogic(NSEvent theEvent)
		{
            // Each press starts with the outside-drag flag cleared.
            dragEndedOutside = false;
            CGPoint nsLocation = ConvertPointFromView(theEvent.LocationInWindow, null);
            AlveTra.PseudoDrawing.Point location = LocationForPCL(nsLocation);
            if (!ValidateLocation(location))
            {
                NSCursor.ArrowCursor.Set();
                return;
            }
            ganttControl.MousePosition = location;
            ganttControl.MouseButtons = AlveTra.PseudoInteractions.MouseButtons.Left;
            // A press sends MouseDown and then MouseClick; the release is handled separately by
            // MouseUpLogic.
            ganttControl.panelTasks_MouseDown(this, new AlveTra.PseudoInteractions.MouseEventArgs(ganttControl.MouseButtons, (int)theEvent.ClickCount, (int)nsLocation.X, (int)(Bounds.Height - (int)nsLocation.Y), (int)theEvent.DeltaX));
            ganttControl.panelTasks_MouseClick(this, new AlveTra.PseudoInteractions.MouseEventArgs(ganttControl.MouseButtons, (int)theEvent.ClickCount, (int)nsLocation.X, (int)(Bounds.Height - (int)nsLocation.Y), (int)theEvent.DeltaX));
            Velvario.ProjectMac.NSCustomCursors.RefreshCursor(ganttControl.Cursor);
		}

        /// <summary>
        /// Logic when a mouse dragged occurs.
        /// </summary>
        /// <param name="theEvent">Event args.</param>
        public void MouseDraggedLogic(NSEvent theEvent)
		{
            CGPoint nsLocation = ConvertPointFromView(theEvent.LocationInWindow, null);
            AlveTra.PseudoDrawing.Point location = LocationForPCL(nsLocation);
            if (!ValidateLocation(location))
            {
                // Dragging outside the view ends the drag by sending one mouse-up at the outside
                // point.
                if (!dragEndedOutside)
                {
                    dragEndedOutside = true;
                    ganttControl.MousePosition = location;
                    ganttControl.MouseButtons = AlveTra.PseudoInteractions.MouseButtons.Left;
                    CancelBarActionIfNotEditable();
                    ganttControl.panelTasks_MouseUp(this, new AlveTra.PseudoInteractions.MouseEventArgs(ganttControl.MouseButtons, (int)theEvent.ClickCount, (int)nsLocation.X, (int)(Bounds.Height - (int)nsLocation.Y), (int)theEvent.DeltaX));
                }
                NSCursor.ArrowCursor.Set();
                return;
            }
            // Inside the view a drag is reported as a move with the left button held, which is
            // what separates it from a hover in MouseMoveLogic.
            ganttControl.MousePosition = location;
            ganttControl.MouseButtons = AlveTra.PseudoInteractions.MouseButtons.Left;
            ganttControl.panelTasks_MouseMove(this, new AlveTra.PseudoInteractions.MouseEventArgs(ganttControl.MouseButtons, (int)theEvent.ClickCount, (int)nsLocation.X, (int)(Bounds.Height - (int)nsLocation.Y), (int)theEvent.DeltaX));
            Velvario.ProjectMac.NSCustomCursors.RefreshCursor(ganttControl.Cursor);
        }

		/// <summary>
		/// Logic when a mouse moved occurs.
		/// </summary>
		/// <param name="theEvent">Event args.</param>
		public void MouseMoveLogic(NSEvent theEvent)
		{
            CGPoint nsLocation = ConvertPointFromView(theEvent.LocationInWindow, null);
            AlveTra.PseudoDrawing.Point location = LocationForPCL(nsLocation);
            if (!ValidateLocation(location))
            {
                NSCursor.ArrowCursor.Set();
                return;
            }
            ganttControl.MousePosition = location;
            // No button is set, so the gantt treats this as hover.
            ganttControl.MouseButtons = AlveTra.PseudoInteractions.MouseButtons.None;
            ganttControl.panelTasks_MouseMove(this, new AlveTra.PseudoInteractions.MouseEventArgs(ganttControl.MouseButtons, (int)theEvent.ClickCount, (int)nsLocation.X, (int)(Bounds.Height - (int)nsLocation.Y), (int)theEvent.DeltaX));
            Velvario.ProjectMac.NSCustomCursors.RefreshCursor(ganttControl.Cursor);
		}

        #endregion

        #region Process

        /// <summary>
        /// Updates the graph.
        /// </summary>
        public void Resize()
		{
			// Creates a fresh surface for the current bounds; clip, visible clip bounds and clip
			// bounds all cover the whole view from origin 0,0.
			graph = new OSXGraphics(new CGRect(0, 0, Bounds.Width, Bounds.Height));
			graph.Clip = new AlveTra.Rectangle(0, 0, (int)Bounds.Width, (int)Bounds.Height);
			graph.VisibleClipBounds = new AlveTra.Rectangle(0, 0, (int)Bounds.Width, (int)Bounds.Height);
			graph.ClipBounds = new AlveTra.Rectangle(0, 0, (int)Bounds.Width, (int)Bounds.Height);

            // Keeps the task panel's size equal to the view.
            ganttControl.panelTasks.Size = new AlveTra.PseudoDrawing.Size((int)Bounds.Width, (int)Bounds.Height);
        }

        /// <summary>
		/// Refresh some portion of this object and it's childrens.
		/// </summary>
		public override void DrawRect(CGRect dirtyRect)
		{
			base.DrawRect(dirtyRect);
			// For print the screen is prepared first and restored at the end; since exceptions are
			// caught, AfterPrint still runs after a failed draw.
			if (forPrint) { document.CurrentScreen.BeforePrint(); }
			try
			{
				int FormWidth = (int)Bounds.Width;
				int FormHeight = (int)Bounds.Height;

				// Clip and panel size are reset on each draw in case the bounds changed without a
				// Resize call.
				graph.Clip = new AlveTra.Rectangle(0, 0, FormWidth, FormHeight);
				graph.VisibleClipBounds = new AlveTra.Rectangle(0, 0, FormWidth, FormHeight);
				graph.ClipBounds = new AlveTra.Rectangle(0, 0, FormWidth, FormHeight);

                ganttControl.panelTasks.Size = new AlveTra.PseudoDrawing.Size(FormWidth, FormHeight);
                ganttControl.gantt.Draw(graph, FormHeight);
			}
			catch (Exception error)
			{
                // Errors are reported rather than thrown out of AppKit's drawing.
                MainClass.ShowErrorAtDrawing(error);
			}
			// Cleared after every draw, failed or not, so the next Invalidate queues a new redraw.
			MultipleInvalidate = false;
			if (forPrint) { document.CurrentScreen.AfterPrint(); }
		}

		/// <summary>
        /// Refresh some portion of this object and it's childrens.
		/// </summary>
		public void Invalidate()
		{
			// Dispatched to the main thread, so it may be called from any thread; the flag is
			// checked there, and the whole bounds are marked dirty.
			BeginInvokeOnMainThread(() =>
			{
                if (!MultipleInvalidate)
                {
                    MultipleInvalidate = true;
                    SetNeedsDisplayInRect(new CGRect(0, 0, Bounds.Width, Bounds.Height));
                }
			});
		}

        #endregion
    }
}
