/*
 * An AppKit view that hosts a cross-platform team planner control. It draws the planner's gantt
 * through an OSXGraphics surface sized to the view, and turns native mouse and scroll events into
 * the planner's own mouse events with the Y axis flipped. Initialize must run before drawing: it
 * stores the planner, control and document, builds the drawing surface and wires the control's
 * callbacks back to this view. Redraw requests are coalesced through the MultipleInvalidate flag,
 * which Invalidate sets and DrawRect clears.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using AlveTra.PseudoDrawing;
using AlveTra.PseudoInteractions;
using ObjCRuntime;
using Size = AlveTra.PseudoDrawing.Size;
using AlveTra.Screens;
using ValdeTra.Support.Collections;
using ValdeTra.Mpp;
using AlveTra;
using Microsoft.AppCenter.Analytics;

namespace Velvario.ProjectMac
{
    /// <summary>
    /// Register exposes the class to the Objective-C runtime under this name, which is what lets
    /// AppKit create it natively through the handle and NSCoder constructors.
    /// </summary>
    [Register("NewTeamPlannerView")]
    public class NewTeamPlannerView : NSView
    {
        public Velvario.HPV_Solo.Screens.Team_Planner.STeamPlanner STeamPlanner;
        
        public Velvario.HPV_Solo.Screens.Team_Planner.TeamPlannerControl teamPlannerControl;

        /// <summary>
        /// Drawing surface built by Resize; it stays null until Initialize or the end of a live
        /// resize calls Resize.
        /// </summary>
        private OSXGraphics graph;

        /// <summary>
        /// Also serves as the guard in Initialize: once set, later Initialize calls do nothing.
        /// </summary>
        private MyDocument document;

        /// <summary>
        /// When true, Initialize skips the scroller, callbacks and tracking area, and DrawRect
        /// brackets drawing with BeforePrint and AfterPrint.
        /// </summary>
        private bool forPrint;

        public NSScroller hScroller;

        /// <summary>
        /// Height in points of the horizontal scroller frame; Initialize sets it to 0 for print
        /// views.
        /// </summary>
        private int sliderHeight = 15;

        private NSTrackingArea trackingArea;

        /// <summary>
        /// True from the moment a redraw is queued until DrawRect services it, so that further
        /// Invalidate calls in between add nothing.
        /// </summary>
        public bool MultipleInvalidate;

		public NewTeamPlannerView()
		{
		}

		public NewTeamPlannerView(NativeHandle handler) : base(handler)
		{
		}

		public NewTeamPlannerView(Foundation.NSCoder coder) : base(coder)
		{
		}

		public NewTeamPlannerView(CoreGraphics.CGRect rect) : base(rect)
		{
		}
        
        /// <summary>
        /// showHorizontalBar only takes effect when forPrint is false. The tooltip, focus,
        /// task-info and zoom callbacks are wired only inside that branch, so without the bar the
        /// control keeps whatever handlers it already had for them.
        /// </summary>
        public void Initialize(Velvario.HPV_Solo.Screens.Team_Planner.STeamPlanner sTeamPlanner, MyDocument document, Velvario.HPV_Solo.Screens.Team_Planner.TeamPlannerControl control, bool forPrint = false, bool showHorizontalBar = false)
        {
            if (this.document == null)
            {
                this.forPrint = forPrint;
                this.document = document;

                STeamPlanner = sTeamPlanner;
                AcceptsTouchEvents = true;

                teamPlannerControl = control;
                // The control may raise this off the main thread, so the warning alert is
                // marshalled there and shown as a sheet on the view's window.
                teamPlannerControl.ShowMessageBox = (details, title) =>
                {
                    InvokeOnMainThread(() =>
                    {
                        new NSAlert() { MessageText = details, AlertStyle = NSAlertStyle.Warning }.RunSheetModal(Window);
                    });
                };
                
                // Builds the graphics surface for the current bounds so DrawRect can draw.
                // hScroller is still null here, so the sliderHeight change below does not affect
                // this call.
                Resize();

                if (forPrint)
                {
                    sliderHeight = 0;
                }

                if (!forPrint)
                {
                    // Panel repaint requests go through Invalidate, which coalesces them into one
                    // redraw.
                    teamPlannerControl.panelTasks.OnInvalidate = () =>
                    {
                        Invalidate();
                    };

                    if (showHorizontalBar)
                    {
                        // The scroller spans the full view width at the view's origin; Resize
                        // keeps this frame in step with later bounds changes.
                        hScroller = new NSScroller(new CGRect(0, 0, (int)Bounds.Width, sliderHeight));
                        hScroller.ScrollerStyle = NSScrollerStyle.Legacy;
                        AddSubview(hScroller);
                        hScroller.Enabled = true;
                        hScroller.Target = this;
                        hScroller.Activated += (sender, e) =>
                        {
                            // The scroller's 0..1 position is scaled over Maximum + 5 and shifted
                            // down by 5. For example, with Maximum 95: FloatValue 0.5 gives
                            // (int)(0.5 * 100) - 5 = 45, FloatValue 1 gives 95 and FloatValue 0
                            // gives -5.
                            var value = (int)(hScroller.FloatValue * (int)(sTeamPlanner.teamPlannerControl.hScrollBar.Maximum + 5)) - 5;
                            sTeamPlanner.teamPlannerControl.hScrollBar.RaiseEvents = true;
                            // Both the assigned and the unassigned planner controls receive the
                            // same value, so they stay horizontally aligned.
                            sTeamPlanner.teamPlannerControl.hScrollBar.Value = value;
                            sTeamPlanner.teamPlannerControlUnassigned.hScrollBar.RaiseEvents = true;
                            sTeamPlanner.teamPlannerControlUnassigned.hScrollBar.Value = value;
                        };
                        

                        // Blank or whitespace text leaves any current tooltip in place. Otherwise
                        // all existing tooltips are removed first, so only the new text remains.
                        teamPlannerControl.AddToolTip = (panel, text) =>
                        {
                            if (string.IsNullOrWhiteSpace(text))
                            {
                                return;
                            }

                            RemoveAllToolTips();

                            ToolTip = text;
                        };

                        teamPlannerControl.RemoveToolTip = () =>
                        {
                            RemoveAllToolTips();
                        };
                        
                        //for blinking cursor
                        teamPlannerControl.OnFocus = () =>
                        {
                            // Window is null while the view is not in a window; in that case only
                            // BecomeFirstResponder is called.
                            Window?.MakeFirstResponder(this);
                            BecomeFirstResponder();
                        };

                        teamPlannerControl.OnShowTaskInfoDialog = task =>
                        {
                            document.ShowTaskInfoDialog(task, true);
                        };

                        teamPlannerControl.ShowZoomGantt = (timescale, datePattern, tasks, earliestStart, projectFinish, widthZoom, usage) =>
                        {
                            // The final false is passed through to the document's ShowZoom
                            // unchanged.
                            return document.ShowZoom(timescale, datePattern, tasks, earliestStart, projectFinish, widthZoom, usage, false);
                        };
                    }

                    {
                        // A tracking area is required for AppKit to deliver MouseMoved to this
                        // view. InVisibleRect makes it follow the visible rect rather than the
                        // Bounds captured here.
                        trackingArea = new NSTrackingArea(Bounds, (NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.CursorUpdate | NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.InVisibleRect  ), this, null);
                        AddTrackingArea(trackingArea);
                    }
                }   
            }
        }

        /// <summary>
        /// The tracking area is replaced with one built on the new bounds; unlike the one made in
        /// Initialize, it omits CursorUpdate. It is created even for print views. Resize then
        /// rebuilds the drawing surface at the new size.
        /// </summary>
        public override void ViewDidEndLiveResize()
        {
            base.ViewDidEndLiveResize();

            if (trackingArea != null)
            {
                RemoveTrackingArea(trackingArea);
            }

            trackingArea = new NSTrackingArea(Bounds, NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.InVisibleRect, this, null);
            AddTrackingArea(trackingArea);

            Resize();
        }

        public void Resize()
        {
            if (hScroller != null)
            {
                hScroller.Frame = new CGRect(0, 0, (int)Bounds.Width, sliderHeight);
            }

            // A new surface is allocated on each call, sized to the current bounds.
            graph = new OSXGraphics(new CGRect(0, 0, Bounds.Width, Bounds.Height));

            graph.Clip = new Rectangle(0, 0, (int)Bounds.Width, (int)Bounds.Height);
            graph.VisibleClipBounds = new Rectangle(0, 0, (int)Bounds.Width, (int)Bounds.Height);
            graph.ClipBounds = new Rectangle(0, 0, (int)Bounds.Width, (int)Bounds.Height);
        }

        public override void DrawRect(CGRect dirtyRect)
        {
            base.DrawRect(dirtyRect);

            // BeforePrint runs before drawing and AfterPrint after it, even when the drawing
            // throws, because the exception is caught below.
            if (forPrint) document.CurrentScreen.BeforePrint();

            try
            {
                var width = (int)Bounds.Width;
                var height = (int)Bounds.Height;

                // Clip rectangles are reset from the current bounds on every draw, so drawing
                // matches the view's size even if the bounds changed since the surface was last
                // built.
                graph.Clip = new Rectangle(0, 0, width, height);
                graph.VisibleClipBounds = new Rectangle(0, 0, width, height);
                graph.ClipBounds = new Rectangle(0, 0, width, height);

                // The panel is given the view's size before drawing, so the gantt lays out to the
                // view's current dimensions.
                teamPlannerControl.panelTasks.Size = new Size(width, height);

                // The whole view is redrawn; dirtyRect does not limit what is drawn.
                teamPlannerControl.gantt.Draw(graph, height);
            }
            catch (Exception ex)
            {
                // Drawing errors are reported through MainClass.ShowErrorAtDrawing and do not
                // escape DrawRect, so the flag reset and AfterPrint still run.
                MainClass.ShowErrorAtDrawing(ex);
            }

            // Clearing the flag lets the next Invalidate queue a new redraw.
            MultipleInvalidate = false;

            if (forPrint) document.CurrentScreen.AfterPrint();
        }

        /// <summary>
        /// Safe to call from any thread: the flag check runs inside the main-thread block, so
        /// several calls made before a draw produce a single SetNeedsDisplayInRect covering the
        /// whole view.
        /// </summary>
        public void Invalidate()
        {
            BeginInvokeOnMainThread(() =>
            {
                if (!MultipleInvalidate)
                {
                    MultipleInvalidate = true;
                    SetNeedsDisplayInRect(new CGRect(0, 0, Bounds.Width, Bounds.Height));
                }

            });
        }

		/// <summary>
		/// Deltas of 0.1 or less are ignored. For example, DeltaX 0.05 is dropped, while DeltaY -3
		/// is forwarded to OnDeltaYChanged. Either handler may be null.
		/// </summary>
		public override void ScrollWheel(NSEvent theEvent)
		{
            base.ScrollWheel(theEvent);

            if(DisableEvents)
            {
                return;
            }

            var deltaX = theEvent.DeltaX;
            if (Math.Abs(deltaX) > 0.1)
            {
                DeltaXChanged(deltaX);
            }

			var deltaY = theEvent.DeltaY;
			if (Math.Abs(deltaY) > 0.1)
			{
				DeltaYChanged(deltaY);
			}
		}

        /// <summary>
        /// When true, scroll and mouse input is not forwarded to the planner; the base handlers
        /// still run first.
        /// </summary>
        public bool DisableEvents { get; set; }

		public Action<nfloat> OnDeltaYChanged;

		private void DeltaXChanged(nfloat deltaX)
		{
            OnDeltaXChanged?.Invoke(deltaX);
        }

        public Action<nfloat> OnDeltaXChanged;

        private void DeltaYChanged(nfloat deltaY)
		{
            OnDeltaYChanged?.Invoke(deltaY);
        }

		public override void MouseUp(NSEvent theEvent)
		{
			base.MouseUp(theEvent);

			if (DisableEvents)
			{
				return;
			}

			// Tooltips are cleared on every press, release and drag so stale text does not linger.
			RemoveAllToolTips();

			MouseUpLogic(theEvent);
		}

		public override void MouseDown(NSEvent theEvent)
		{
			base.MouseDown(theEvent);

			if (DisableEvents)
			{
				return;
			}

			RemoveAllToolTips();

			MouseDownLogic(theEvent);
		}

        public override void MouseDragged(NSEvent theEvent)
        {
            base.MouseDragged(theEvent);

            if (DisableEvents)
            {
                return;
            }

            RemoveAllToolTips();

            MouseDraggedLogic(theEvent);
        }

        public override void MouseMoved(NSEvent theEvent)
        {
            base.MouseMoved(theEvent);

            if (DisableEvents)
            {
                // Hover is not passed to the planner while events are disabled.
                return;
            }

            MouseMoveLogic(theEvent);
        }

		/// <summary>
		/// The window point is converted to view coordinates (a null view means window
		/// coordinates), then flipped. Outside the view, only the arrow cursor is set. ClickCount 2
		/// sends a double-click instead of a mouse-up; either way the event args carry the flipped
		/// coordinates and the integer DeltaX.
		/// </summary>
		public void MouseUpLogic(NSEvent theEvent)
		{
			CGPoint cursorLocation = ConvertPointFromView(theEvent.LocationInWindow, null);

			var locationPCL = LocationForPCL(cursorLocation);
			if (!ValidateLocation(locationPCL))
			{
				NSCursor.ArrowCursor.Set();
				return;
			}

			teamPlannerControl.MousePosition = locationPCL;
			teamPlannerControl.MouseButtons = AlveTra.PseudoInteractions.MouseButtons.Left;

			if (theEvent.ClickCount == 2)
			{
				teamPlannerControl.panelTasks_DoubleClick(this, new AlveTra.PseudoInteractions.MouseEventArgs(teamPlannerControl.MouseButtons, (int)theEvent.ClickCount, ((int)cursorLocation.X), (int)(Bounds.Height - (int)cursorLocation.Y), (int)theEvent.DeltaX));
			}
			else
			{
				teamPlannerControl.panelTasks_MouseUp(this, new AlveTra.PseudoInteractions.MouseEventArgs(teamPlannerControl.MouseButtons, (int)theEvent.ClickCount, ((int)cursorLocation.X), (int)(Bounds.Height - (int)cursorLocation.Y), (int)theEvent.DeltaX));
			}

            NSCustomCursors.RefreshCursor(teamPlannerControl.Cursor);
		}
        
		/// <summary>
		/// Each accepted press sends both MouseDown and MouseClick to the panel, in that order,
		/// with the same arguments.
		/// </summary>
		public void MouseDownLogic(NSEvent theEvent)
		{
			CGPoint cursorLocation = ConvertPointFromView(theEvent.LocationInWindow, null);

			var locationPCL = LocationForPCL(cursorLocation);
			if (!ValidateLocation(locationPCL))
			{
				NSCursor.ArrowCursor.Set();
				return;
			}

			teamPlannerControl.MousePosition = locationPCL;
			teamPlannerControl.MouseButtons = AlveTra.PseudoInteractions.MouseButtons.Left;

			teamPlannerControl.panelTasks_MouseDown(this, new AlveTra.PseudoInteractions.MouseEventArgs(teamPlannerControl.MouseButtons, (int)theEvent.ClickCount, ((int)cursorLocation.X), (int)(Bounds.Height - (int)cursorLocation.Y), (int)theEvent.DeltaX));

			teamPlannerControl.panelTasks_MouseClick(this, new AlveTra.PseudoInteractions.MouseEventArgs(teamPlannerControl.MouseButtons, (int)theEvent.ClickCount, ((int)cursorLocation.X), (int)(Bounds.Height - (int)cursorLocation.Y), (int)theEvent.DeltaX));

            NSCustomCursors.RefreshCursor(teamPlannerControl.Cursor);
		}


        /// <summary>
        /// If a drag leaves the view, a mouse-up is sent to the panel at the outside position so
        /// the drag ends there. This repeats for each drag event received while outside.
        /// </summary>
        public void MouseDraggedLogic(NSEvent theEvent)
        {
            CGPoint cursorLocation = ConvertPointFromView(theEvent.LocationInWindow, null);

            var locationPCL = LocationForPCL(cursorLocation);
            var valid = ValidateLocation(locationPCL);
            if (!valid)
            {
                teamPlannerControl.MousePosition = locationPCL;
                teamPlannerControl.MouseButtons = AlveTra.PseudoInteractions.MouseButtons.Left;
                //Set to up event
                teamPlannerControl.panelTasks_MouseUp(this, new AlveTra.PseudoInteractions.MouseEventArgs(teamPlannerControl.MouseButtons, (int)theEvent.ClickCount, ((int)cursorLocation.X), (int)(Bounds.Height - (int)cursorLocation.Y), (int)theEvent.DeltaX));

                NSCursor.ArrowCursor.Set();
                return;
            }

            teamPlannerControl.MousePosition = locationPCL;
            teamPlannerControl.MouseButtons = AlveTra.PseudoInteractions.MouseButtons.Left;

            teamPlannerControl.panelTasks_MouseMove(this, new AlveTra.PseudoInteractions.MouseEventArgs(teamPlannerControl.MouseButtons, (int)theEvent.ClickCount, ((int)cursorLocation.X), (int)(Bounds.Height - (int)cursorLocation.Y), (int)theEvent.DeltaX));

            NSCustomCursors.RefreshCursor(teamPlannerControl.Cursor);
        }

        /// <summary>
        /// Hover reports MouseButtons.None, which distinguishes it from a drag, since drags send
        /// MouseMove with Left.
        /// </summary>
        public void MouseMoveLogic(NSEvent theEvent)
        {
            CGPoint cursorLocation = ConvertPointFromView(theEvent.LocationInWindow, null);

            var locationPCL = LocationForPCL(cursorLocation);
            if (!ValidateLocation(locationPCL))
            {
                NSCursor.ArrowCursor.Set();
                return;
            }

            teamPlannerControl.MousePosition = locationPCL;
            teamPlannerControl.MouseButtons = AlveTra.PseudoInteractions.MouseButtons.None;

            teamPlannerControl.panelTasks_MouseMove(this, new AlveTra.PseudoInteractions.MouseEventArgs(teamPlannerControl.MouseButtons, (int)theEvent.ClickCount, ((int)cursorLocation.X), (int)(Bounds.Height - (int)cursorLocation.Y), (int)theEvent.DeltaX));

            NSCustomCursors.RefreshCursor(teamPlannerControl.Cursor);
        }

		/// <summary>
		/// AppKit measures Y up from the bottom, while the planner measures Y down from the top.
		/// For example, with a height of 400, a cursor at y = 100 becomes Y = 300.
		/// </summary>
		public Point LocationForPCL(CGPoint cursorLocation)
		{
			return new Point((int)cursorLocation.X, (int)(Bounds.Height - (int)cursorLocation.Y));
		}

		/// <summary>
		/// Bounds are inclusive on both ends. With a width of 300, X = 300 is accepted and X = 301
		/// is rejected; any negative coordinate is rejected.
		/// </summary>
		public bool ValidateLocation(Point location)
		{
			if (location.X < 0 || location.Y < 0 || location.X > Bounds.Width || location.Y > Bounds.Height)
			{
				return false;
			}

			return true;
		}
    }
}
