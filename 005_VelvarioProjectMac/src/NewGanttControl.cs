/*
 * Hosts a Gantt chart on macOS by stacking three areas inside one bordered view: a horizontal
 * scroller strip at the bottom, a NewGanttView for the bars in the middle and a NewTimeScaleGantt
 * across the top, all laid out from the shared ganttControl taken from the SGanttChart screen.
 * Initialize must run before the mouse, resize and invalidate paths, since it creates the child
 * views and wires ganttControl's callbacks for scrolling, redraw, tooltips, focus, dialogs and the
 * context menu to this view and the document. Mouse events arriving here go to the child views'
 * logic methods unless DisableEvents is set or the grid has an EditControl open. Wheel movement
 * drives the scroller horizontally and the OnDeltaYChanged callback vertically.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using System;
using AlveTra.PseudoInteractions;
using MouseEventArgs = AlveTra.PseudoInteractions.MouseEventArgs;

namespace Velvario.ProjectMac
{
	/// <summary>
	/// Represents the view that contains the <see cref="NewGanttView"/> and the <see cref="NewTimeScaleGantt"/>.
	/// </summary>
	[Register("NewGanttControl")]
	public class NewGanttControl : NSView
	{
        #region Fields

		/// <summary>
		/// Height in points of the scroller strip at the bottom; Initialize sets it to 0 for print
		/// so the chart fills the whole height.
		/// </summary>
		private int sliderHeight = 15;
		public AlveTra.Screens.SGanttChart sGanttChart;
		public AlveTra.Gantt_Chart.GanttControl ganttControl;
		/// <summary>
		/// Created only when not printing; kept in step with ganttControl.hScrollBar in both
		/// directions.
		/// </summary>
		private NSScroller hScroller;

        /// <summary>
        /// Non-null once Initialize has run, which is how repeated Initialize calls are detected.
        /// </summary>
        private MyDocument document;
        private NewGanttView ganttView;
        private NewTimeScaleGantt timeScaleView;
        private NewGridControl gridView;

        /// <summary>
        /// Right-click event stored by RightMouseDown and read by the ShowContextMenu callback.
        /// </summary>
        private NSEvent lastEvent;
        /// <summary>
        /// Delivers MouseMoved and enter/exit events; replaced after each live resize so it matches
        /// the new bounds.
        /// </summary>
        private NSTrackingArea trackingArea;
		
        #endregion

        #region Constructors

		public NewGanttControl()
		{
		}

		public NewGanttControl(NativeHandle handler) : base(handler)
		{
		}

		public NewGanttControl(NSCoder coder) : base(coder)
		{
		}

		public NewGanttControl(CGRect rect) : base(rect)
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
		/// <param name="gridView">Grid view.</param>
		public void Initialize(AlveTra.Screens.SGanttChart sGanttChart, MyDocument document, NewGridControl gridView, bool forPrint = false)
		{
			// Setup runs only on the first call; later calls skip straight to the knob update at
			// the end.
			if (this.document == null)
			{
				this.document = document;
                this.sGanttChart = sGanttChart;
                ganttControl = sGanttChart.ganttControl;
                this.gridView = gridView;

				this.AcceptsTouchEvents = true;
				this.WantsLayer = true;
				this.Layer.BorderWidth = 1;
				this.Layer.BorderColor = NSColor.Black.CGColor;

				int width = (int)this.Bounds.Width;
                // For print there is no scroller, so the gantt and time scale take the full height
                // starting from y = 0.
                if (forPrint){sliderHeight = 0;}

                if (!forPrint)
                {
                    hScroller = new NSScroller(new CGRect(0, 0, width, sliderHeight));
                    hScroller.ScrollerStyle = NSScrollerStyle.Legacy;
                    AddSubview(hScroller);
                    (hScroller as NSControl).Enabled = true;
                    (hScroller as NSControl).Target = this;
                    (hScroller as NSControl).Activated += (sender, e) => {
                        // Maps the scroller fraction onto the range -5 to Maximum; with Maximum
                        // 95, a FloatValue of 0.5 gives 0.5 * 100 - 5 = 45 and a FloatValue of 1
                        // gives 95.
                        int value = (int)((hScroller as NSControl).FloatValue * (ganttControl.hScrollBar.Maximum + 5)) - 5;
                        ganttControl.hScrollBar.RaiseEvents = true;
                        ganttControl.hScrollBar.Value = value;
                    };
                    ganttControl.hScrollBar.RefreshRealScroll += (sender, e) => {
                        // Mirrors the gantt scroll bar back into the scroller; the float casts
                        // avoid integer division, so Value 30 of Maximum 60 gives 0.5 rather than
                        // 0, and Maximum 4 gives a knob one quarter of the track.
                        hScroller.KnobProportion = 1f / ganttControl.hScrollBar.Maximum;
                        hScroller.FloatValue = (float)ganttControl.hScrollBar.Value / (float)ganttControl.hScrollBar.Maximum;
                    };

                    // The gantt's client area excludes the scroller strip.
                    ganttControl.ClientRectangle = new AlveTra.Rectangle(0, 0, width, (int)(Bounds.Height - sliderHeight));
                    ganttControl.OnInvalidate = () =>
                    {
                        Invalidate();
                    };
                }

                // AppKit's origin is bottom-left, so the bars sit just above the scroller and end
                // where the time scale begins; with a height of 400, slider 15 and time scale 40
                // this gives y 15 and height 345, and the time scale then spans y 360 to 400.
                ganttView = new NewGanttView(new CGRect(0, sliderHeight, width, Bounds.Height - sliderHeight - ganttControl.gantt.mTimescale.Height));
				ganttView.Initialize(sGanttChart, document, forPrint);
                AddSubview(ganttView);

                timeScaleView = new NewTimeScaleGantt(new CGRect(0, Bounds.Height - ganttControl.gantt.mTimescale.Height, width, ganttControl.gantt.mTimescale.Height));
                timeScaleView.Initialize(sGanttChart, document, forPrint);
                AddSubview(timeScaleView);

                if (!forPrint)
                {
                    // Whitespace-only text leaves the current tooltip in place; otherwise existing
                    // tips are cleared so only the new text shows.
                    ganttControl.AddToolTip = (panel, text) =>
					{
						if (string.IsNullOrWhiteSpace(text))
							return;

						RemoveAllToolTips();
						ToolTip = text;
                    };
                    ganttControl.RemoveToolTip = () =>
                    {
						RemoveAllToolTips();
                    };

					
                    // Makes this view the window's first responder so it receives input after the
                    // gantt asks for focus.
                    ganttControl.OnFocus = () =>
					{
						Window?.MakeFirstResponder(this);
						BecomeFirstResponder();
                    };

                    // Set context menu constructors.
                    ganttControl.OnShowBarStyleDialog = task =>
					{
						document.ShowFormatBar(sGanttChart.View, task);
                    };
                    ganttControl.OnShowBarStylesDialog = () =>
					{
						document.ShowBarStylesDialog();
                    };
                    ganttControl.OnShowTaskInfoDialog = task =>
					{
						document.ShowTaskInfoDialog(task, sGanttChart.gridControl.IsEditable());
                    };
                    ganttControl.OnShowTaskDependency = (fromTask, toTask) =>
					{
						document.ShowTaskDependency(fromTask, toTask);
                    };
                    ganttControl.ShowZoomGantt = (timescale, datePattern, tasks, earliestStart, projectFinish, widthZoom, usage) =>
                    {
                        return document.ShowZoom(timescale, datePattern, tasks, earliestStart, projectFinish, widthZoom, usage, false);
                    };
                    // Pops the gantt context menu at the position of lastEvent, relative to this
                    // view.
                    ganttControl.ShowContextMenu = () =>
                    {
                        NSMenu.PopUpContextMenu(new Velvario.ProjectMac.ContextMenus.ContextMenusForGantt.ContextMenuForGanttChart(document), lastEvent, this);
                    };

		            // The MouseMoved option makes AppKit send MouseMoved here without a button
		            // held; InVisibleRect makes the area follow the visible rectangle.
		            trackingArea = new NSTrackingArea(Bounds, NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.InVisibleRect | NSTrackingAreaOptions.CursorUpdate, this, null);
		            AddTrackingArea(trackingArea);
		        }
		    }
            // Runs on every call, including repeat calls, so the knob size follows the current
            // scroll bar Maximum.
            if(!forPrint){ hScroller.KnobProportion = 1f / ganttControl.hScrollBar.Maximum; }
        }

        /// <summary>
        /// Prepares the tracking area to be inicialized after the view is resized.
        /// </summary>
        public override void ViewDidEndLiveResize()
        {
            base.ViewDidEndLiveResize();
            if (trackingArea != null)
                RemoveTrackingArea(trackingArea);
            // Rebuilt from the resized Bounds before the children are laid out again.
            trackingArea = new NSTrackingArea(Bounds, NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.InVisibleRect, this, null);
            AddTrackingArea(trackingArea);
            Resize();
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
            // Flips Y from AppKit's bottom-left origin to the top-left origin the gantt code uses;
            // with a height of 400, a point at Y 100 becomes Y 300. Both coordinates are truncated
            // to int.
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
            // Edges are inclusive, so X equal to Width still counts as inside. A point left of the
            // view with Y inside the height gives focus to the grid control; every outside point
            // returns false.
            if (location.X < 0 || location.Y < 0 || location.X > Bounds.Width || location.Y > Bounds.Height)
            {
                if (location.X < 0 && location.Y >= 0)
                {
                    if (location.Y < Bounds.Height)
                        sGanttChart.gridControl.Focus();
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Logic when a mouse up occurs.
        /// </summary>
        /// <param name="theEvent">Event args.</param>
        public override void MouseUp(NSEvent theEvent)
        {
			base.MouseUp(theEvent);
			if (DisableEvents)
			{
				return;
			}

			// Tooltips are cleared on every press, drag and release so a stale tip does not stay
			// over the chart.
			RemoveAllToolTips();
			// No gantt interaction happens while the grid has an EditControl open. The time scale
			// gets the mouse-up before the gantt view does.
			if (gridView.EditControl == null)
			{
				timeScaleView.MouseUpLogic(theEvent);
				ganttView.MouseUpLogic(theEvent);
			}
		}

        /// <summary>
        /// Logic when a mouse down occurs.
        /// </summary>
        /// <param name="theEvent">Event args.</param>
        public override void MouseDown(NSEvent theEvent)
        {
			base.MouseDown(theEvent);
			if (DisableEvents)
			{
				return;
			}

			RemoveAllToolTips();
			if (gridView.EditControl == null)
			{
				ganttView.MouseDownLogic(theEvent);
			}
		}

        /// <summary>
        /// Logic when a mouse dragged occurs.
        /// </summary>
        /// <param name="theEvent">Event args.</param>
        public override void MouseDragged(NSEvent theEvent)
        {
			base.MouseDragged(theEvent);
			if (DisableEvents)
			{
				return;
			}

			RemoveAllToolTips();
			if (gridView.EditControl == null)
			{
				ganttView.MouseDraggedLogic(theEvent);
			}
		}

        /// <summary>
        /// Logic when a mouse moved occurs.
        /// </summary>
        /// <param name="theEvent">Event args.</param>
        public override void MouseMoved(NSEvent theEvent)
        {
			base.MouseMoved(theEvent);
			if (DisableEvents)
			{
				return;
			}

			// Moves do not clear tooltips, so hover tips raised by the gantt stay visible.
			if (gridView.EditControl == null)
			{
				timeScaleView.MouseMoveLogic(theEvent);
				ganttView.MouseMoveLogic(theEvent);
			}
		}

        /// <summary>
		/// Occurs when a right mouse button gets pressed.
		/// </summary>
		public override void RightMouseDown(NSEvent theEvent)
        {
			base.RightMouseDown(theEvent);
			if (DisableEvents)
			{
				return;
			}

			RemoveAllToolTips();
			if (gridView.EditControl == null)
			{
				// Unlike left-button events, which each child converts in its own frame, the right
				// click is converted and checked against this whole control, including the
				// scroller strip and time scale.
				CGPoint nsLocation = ConvertPointFromView(theEvent.LocationInWindow, null);
				AlveTra.PseudoDrawing.Point location = LocationForPCL(nsLocation);
				if (!ValidateLocation(location))
				{
					NSCursor.ArrowCursor.Set();
					return;
				}
				ganttControl.MousePosition = location;
				ganttControl.MouseButtons = AlveTra.PseudoInteractions.MouseButtons.Right;
				// Stored before the gantt handles the press, since that handler may call
				// ShowContextMenu, which reads lastEvent.
				lastEvent = theEvent;
				ganttControl.panelTasks_MouseDown(this, new MouseEventArgs(ganttControl.MouseButtons, (int)theEvent.ClickCount, (int)nsLocation.X, (int)(Bounds.Height - (int)nsLocation.Y), (int)theEvent.DeltaX));
				Velvario.ProjectMac.NSCustomCursors.RefreshCursor(ganttControl.Cursor);
			}
		}

        #endregion

        #region Process

        /// <summary>
        /// Updates this object and it's sub-views after a resize occurs.
        /// </summary>
        public void Resize()
        {
			// Does nothing until Initialize has created the child views; the layout repeats the
			// one in Initialize for the new bounds.
			if (ganttView != null && timeScaleView != null)
			{
				int width = (int)Bounds.Width;

				hScroller.Frame = new CGRect(0, 0, width, sliderHeight);

				ganttView.Frame = new CGRect(0, sliderHeight, width, Bounds.Height - sliderHeight - ganttControl.gantt.mTimescale.Height);
				ganttView.Resize();

                timeScaleView.Frame = new CGRect(0, Bounds.Height - ganttControl.gantt.mTimescale.Height, width, ganttControl.gantt.mTimescale.Height);
                timeScaleView.Resize();
			}
		}

		/// <summary>
        /// Refresh some portion of this object and it's childrens.
		/// </summary>
		public void Invalidate()
		{
			// Each child queues its own redraw.
			ganttView.Invalidate();
			timeScaleView.Invalidate();
		}

		#endregion

		#region OS Events

		/// <summary>
        /// Occurs when the user moves a headWheel or gesutres on the trackpad.
		/// </summary>
		/// <param name="theEvent">Event occurred.</param>
		public override void ScrollWheel(NSEvent theEvent)
		{
			base.ScrollWheel(theEvent);
			if (DisableEvents)
			{
				return;
			}

			var deltaX = theEvent.DeltaX;
			// Deltas of 0.1 or less are ignored so small movement on one axis does not also scroll
			// the other.
			if (Math.Abs((double)deltaX) > .1)
			{
				DeltaXChanged(deltaX);
			}

			var deltaY = theEvent.DeltaY;
			if (Math.Abs((double)deltaY) > .1)
			{
				DeltaYChanged(deltaY);
			}
        }

        /// <summary>
        /// X axis movement of the mouse wheel.
        /// </summary>
        /// <param name="deltaX">Movement distance.</param>
        private void DeltaXChanged(nfloat deltaX)
        {
            int oldValue = ganttControl.hScrollBar.Value;
            // Moves the scroller by deltaX / (2 * Maximum) of its range, with positive deltas
            // moving toward the start; with Maximum 50, deltaX 10 and a FloatValue of 0.5 this
            // gives 0.4 and a newValue of 20.
            hScroller.FloatValue -= (float)(deltaX / (ganttControl.hScrollBar.Maximum * 2));
            int newValue = (int)(hScroller.FloatValue * ganttControl.hScrollBar.Maximum);
            // The scroll bar is touched only when the integer position changes, and reaching the
            // scroller's start snaps the value to Minimum.
            if (oldValue != newValue)
            {
                ganttControl.hScrollBar.RaiseEvents = true;
                if (hScroller.FloatValue == 0)
                    newValue = ganttControl.hScrollBar.Minimum;
                ganttControl.hScrollBar.Value = newValue;
            }
		}

        /// <summary>
        /// When true, every mouse and scroll-wheel override returns right after calling its base.
        /// </summary>
        public bool DisableEvents { get; set; }
        /// <summary>
        /// Receives vertical wheel movement; this control does not scroll vertically itself.
        /// </summary>
        public Action<nfloat> OnDeltaYChanged;

		/// <summary>
        /// Y axis movement of the mouse wheel.
		/// </summary>
		private void DeltaYChanged(nfloat deltaY)
		{
            OnDeltaYChanged?.Invoke(deltaY);
        }

        #endregion
    }
}
