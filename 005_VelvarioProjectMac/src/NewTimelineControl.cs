/*
 * Hosts an STimeline in a macOS view. It draws the timeline through an OSXGraphics surface, turns
 * AppKit mouse and wheel events into the timeline's mouse calls, and keeps an NSScroller in step
 * with the timeline's hScrollBar model. Initialize wires the view once: the invalidate hook,
 * sizing, and, unless printing, the scroller, tooltips, a tracking area and the host callbacks in
 * SetEvents. The scroller's 0–1 FloatValue and hScrollBar.Value (0..Maximum) are converted both
 * ways by HScrollerActivated, DeltaXChanged and RefreshRealScroll. Repaints are merged through
 * MultipleInvalidate, which Invalidate sets and DrawRect clears.
 */
using System;
using Foundation;
using AppKit;
using CoreGraphics;
using ObjCRuntime;
using System.Timers;
using AlveTra;
using Velvario.HPV_Solo.Sources.Screens.Timeline;
using AlveTra.PseudoInteractions;
using AlveTra.PseudoDrawing;

using Point = AlveTra.PseudoDrawing.Point;
using Rectangle = AlveTra.Rectangle;
using Size = AlveTra.PseudoDrawing.Size;
using SizeF = AlveTra.PseudoDrawing.SizeF;
using Font = AlveTra.PseudoDrawing.Font;
using Color = AlveTra.PseudoDrawing.Color;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;

namespace Velvario.ProjectMac
{
    [Register("NewTimelineControl")]
    public class NewTimelineControl : NSView
    {
		public STimeline STimeline;
        MyDocument document;
        OSXGraphics graph;
        bool forPrint;
        /// <summary>
        /// Height in points of the horizontal scroller, which Resize places at the view's origin
        /// across the full width.
        /// </summary>
        const int sliderHeight = 15;
        NSScroller _hScroller;
        /// <summary>
        /// Kept by RightMouseDown so the context-menu callbacks can pop up their menus at that
        /// event.
        /// </summary>
        public NSEvent lastEvent;

        /// <summary>
        /// Lets MouseMoved reach this view when no button is held, which hover tooltips and cursor
        /// changes need.
        /// </summary>
        NSTrackingArea trackingArea;
        public NewTimelineControl() { }
        public NewTimelineControl(NativeHandle handler) : base(handler) { }
        public NewTimelineControl(NSCoder coder) : base(coder) { }
        public NewTimelineControl(CGRect rect) : base(rect) { }

        public override bool AcceptsFirstResponder()
        {
            return true;
        }

        /// <summary>
        /// Turns a wheel delta into a scroller move of deltaX / (Maximum / 10). With Maximum 100
        /// the divisor is 10, so deltaX 1 moves FloatValue from 0.5 to 0.4, and the value becomes
        /// 40. When Maximum is 0 the divisor falls back to 1/10. The timeline is scrolled only when
        /// the integer value actually changes.
        /// </summary>
        void DeltaXChanged(nfloat deltaX)
        {
            int cambio = STimeline.hScrollBar.Value;
            _hScroller.FloatValue = _hScroller.FloatValue - (float)(deltaX / ((STimeline.hScrollBar.Maximum > 0 ? STimeline.hScrollBar.Maximum : 1) / 10f));
            int value = (int)(_hScroller.FloatValue * STimeline.hScrollBar.Maximum);
            if (cambio != value)
            {
                STimeline.hScrollBar.Value = value;
                STimeline.Horizontal_Scroll(this, new ScrollEventArgs(value));
            }
        }



        /// <summary>
        /// Only the first call does any work, because of the document guard. _hScroller must exist
        /// before Resize, since Resize sets its frame; print copies create it but never add it as a
        /// subview.
        /// </summary>
        public void Initialize(STimeline sTimeline, MyDocument document, bool forPrint = false)
        {
            if (this.document == null)
            {
                this.document = document;
                this.STimeline = sTimeline;
                this.AcceptsTouchEvents = true;
                WantsLayer = true;
                Layer.BorderWidth = 1;
                Layer.BorderColor = NSColor.Black.CGColor;
                this.forPrint = forPrint;

                _hScroller = new NSScroller(new CGRect(0, 0, this.Bounds.Width, sliderHeight));

                // The subscription uses += but is made only once, because of the guard above.
                this.STimeline.OnInvalidate += () =>
                {
                    Invalidate();
                };
                Resize();



                if (!forPrint)
                {
                    _hScroller.ScrollerStyle = NSScrollerStyle.Legacy;

                    AddSubview(_hScroller);
                    _hScroller.Enabled = true;


                    _hScroller.Target = this;



                    _hScroller.FloatValue = 0f;
                    // The knob size is the reciprocal of Maximum; Maximum 4 gives a knob a quarter
                    // of the track.
                    _hScroller.KnobProportion = (nfloat)(1f / (STimeline.hScrollBar.Maximum));


                    // Removing before adding keeps exactly one handler attached. RefreshRealScroll
                    // below is handled the same way.
                    _hScroller.Activated -= HScrollerActivated;
                    _hScroller.Activated += HScrollerActivated;

                    STimeline.hScrollBar.RefreshRealScroll -= RefreshRealScroll;
                    STimeline.hScrollBar.RefreshRealScroll += RefreshRealScroll;





                    // Blank text is ignored. Any other text replaces whatever tooltip was showing,
                    // so only one is active at a time.
                    STimeline.AddToolTip = (panel, text) =>
                    {
                        if (string.IsNullOrWhiteSpace(text))
                            return;

                        RemoveAllToolTips();
                        ToolTip = text;
                    };
                    STimeline.RemoveToolTip = () =>
                    {
                        RemoveAllToolTips();
                    };

                    // InVisibleRect makes the area follow the visible rect, so it stays correct
                    // after resizes without being rebuilt.
                    trackingArea = new NSTrackingArea(Bounds,
                                                      NSTrackingAreaOptions.ActiveAlways |
                                                      NSTrackingAreaOptions.MouseMoved |
                                                      NSTrackingAreaOptions.MouseEnteredAndExited |
                                                      NSTrackingAreaOptions.CursorUpdate |
                                                      NSTrackingAreaOptions.InVisibleRect,
                                                      this,
                                                      null);

                    AddTrackingArea(trackingArea);
                    SetEvents();
                }
            }
        }

        /// <summary>
        /// Sets the scroller frame and the model's width before Refresh, then replaces the drawing
        /// surface at the new size, resizes the timeline and requests a repaint.
        /// </summary>
        public void Resize()
        {
            _hScroller.Frame = new CGRect(0, 0, Bounds.Width, sliderHeight);
            STimeline.hScrollBar.Width = (int)Bounds.Width;
            STimeline.hScrollBar.Refresh();
            graph = new OSXGraphics(new CGRect(0, 0, Bounds.Width, Bounds.Height));
            graph.Clip = new Rectangle(0, 0, (int)Bounds.Width, (int)Bounds.Height);
            graph.VisibleClipBounds = new Rectangle(0, 0, (int)Bounds.Width, (int)Bounds.Height);
            graph.ClipBounds = new Rectangle(0, 0, (int)Bounds.Width, (int)Bounds.Height);
            STimeline.Size = new Size((int)Bounds.Width, (int)Bounds.Height);



            Invalidate();
        }



        public override void DrawRect(CGRect dirtyRect)
        {
            base.DrawRect(dirtyRect);

            if (forPrint)
            {
                document.CurrentScreen.BeforePrint();
            }
            int width = (int)Bounds.Width;
            int height = (int)Bounds.Height;
            // Creates the surface here if Resize has not yet made one.
            if (graph == null)
            {
                graph = new OSXGraphics(new CGRect(0.0f, 0.0f, (float)width, (float)height));

            }
            graph.Clip = new Rectangle(0, 0, width, height);
            graph.VisibleClipBounds = new Rectangle(0, 0, width, height);
            graph.ClipBounds = new Rectangle(0, 0, width, height);
            STimeline.OnPaint(new PaintEventArgs(graph, graph.Clip));

            MultipleInvalidate = false;

            if (forPrint)
            {
                document.CurrentScreen.AfterPrint();
            }
        }


        /// <summary>
        /// Deltas at or below 0.1 are ignored as jitter. A diagonal scroll can fire both branches:
        /// vertical goes to OnDeltaYChanged when it is set, and horizontal goes through
        /// DeltaXChanged.
        /// </summary>
        public override void ScrollWheel(NSEvent theEvent)
        {



            base.ScrollWheel(theEvent);

            nfloat deltaY = theEvent.DeltaY;
            nfloat deltaX = theEvent.DeltaX;

            if (Math.Abs(deltaY) > 0.1)
            {

                if (OnDeltaYChanged!=null)
                    OnDeltaYChanged(deltaY);
            }

            if (Math.Abs(deltaX) > 0.1)
            {
                DeltaXChanged(deltaX);
            }



        }




        /// <summary>
        /// Mirrors the model into the scroller, with a Maximum of 0 treated as 1. With Value 30 and
        /// Maximum 120, FloatValue becomes 0.25 and the knob becomes 1/120, and the scroller is
        /// hidden whenever the model is not visible.
        /// </summary>
        public void RefreshRealScroll(Object sender, EventArgs e)
        {
            _hScroller.Hidden = !STimeline.hScrollBar.Visible;
            _hScroller.KnobProportion = (nfloat)(1f / (STimeline.hScrollBar.Maximum > 0 ? STimeline.hScrollBar.Maximum : 1));
            _hScroller.FloatValue = (float)((float)STimeline.hScrollBar.Value / (float)(STimeline.hScrollBar.Maximum > 0 ? STimeline.hScrollBar.Maximum : 1));

        }

        /// <summary>
        /// Converts the scroller back to a model value: FloatValue 0.25 with Maximum 120 gives 30.
        /// The model is updated before Horizontal_Scroll so the handler sees the new value.
        /// </summary>
        public void HScrollerActivated(Object sender, EventArgs e)
        {
            int value = (int)(_hScroller.FloatValue * STimeline.hScrollBar.Maximum);
            ScrollEventHandler scrollDelegate = STimeline.Horizontal_Scroll;
            STimeline.hScrollBar.Value = value;
            scrollDelegate(this, new ScrollEventArgs(value));
        }

        public bool MultipleInvalidate;
        /// <summary>
        /// Optional receiver for vertical wheel deltas; when it is null, vertical scrolling does
        /// nothing in this view.
        /// </summary>
        public Action<nfloat> OnDeltaYChanged;

        public void Invalidate()
        {
            this.BeginInvokeOnMainThread(() =>
            {
                if (!MultipleInvalidate)
                {
                    MultipleInvalidate = true;
                    SetNeedsDisplayInRect(new CGRect(0, 0, Bounds.Width, Bounds.Height));
                }
            });



        }
        /// <summary>
        /// Each mouse override first clears tooltips, so a stale tip does not stay up during clicks
        /// or drags.
        /// </summary>
        public override void MouseUp(NSEvent theEvent)
        {
            base.MouseUp(theEvent);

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
        /// Records lastEvent and marks the right button before forwarding OnMouseDown. The timeline
        /// can then ask for a context menu, which SetEvents anchors at that event.
        /// </summary>
        public override void RightMouseDown(NSEvent theEvent)
        {
            base.MouseDown(theEvent);
            CGPoint cursorLocation = ConvertPointFromView(theEvent.LocationInWindow, null);
            Point cl = LocationForPCL(cursorLocation);
            if (!ValidateLocation(cl))
            {
                NSCursor.ArrowCursor.Set();
                return;
            }
            STimeline.MousePosition = cl;
            STimeline.MouseButtons = MouseButtons.Right;



            lastEvent = theEvent;


            STimeline.OnMouseDown(new MouseEventArgs(STimeline.MouseButtons, (int)theEvent.ClickCount, (int)cursorLocation.X, (int)(this.Bounds.Height - (int)cursorLocation.Y), (int)theEvent.DeltaX), new Point((int)cursorLocation.X, (int)(this.Bounds.Height - (int)cursorLocation.Y)));
            NSCustomCursors.RefreshCursor(STimeline.Cursor);

        }



        public  AlveTra.PseudoDrawing.Point LocationForPCL(CGPoint cursorLocation)
        {
            return new AlveTra.PseudoDrawing.Point((int)cursorLocation.X, (int)(this.Bounds.Height - (int)cursorLocation.Y));

        }

        /// <summary>
        /// The edges count as inside, so X equal to the width is still accepted.
        /// </summary>
        public bool ValidateLocation(AlveTra.PseudoDrawing.Point location)
        {
            if (location.X < 0 || location.Y < 0 || location.X > Bounds.Width || location.Y > Bounds.Height)
            {
                return false;
            }
            return true;
        }


        public void MouseUpLogic(NSEvent theEvent)
        {
            CGPoint cursorLocation = ConvertPointFromView(theEvent.LocationInWindow, null);
            Point cl = LocationForPCL(cursorLocation);
            if (!ValidateLocation(cl))
            {
                NSCursor.ArrowCursor.Set();
                return;
            }
            STimeline.MousePosition = cl;
            STimeline.MouseButtons = MouseButtons.Left;

            // A double click goes to MainPanel_DoubleClick instead of OnMouseUp, so that click
            // sends no ordinary mouse-up.
            if (theEvent.ClickCount == 2)
            {
                STimeline.MainPanel_DoubleClick(this, new MouseEventArgs(STimeline.MouseButtons, (int)theEvent.ClickCount, (int)cursorLocation.X, (int)(this.Bounds.Height - (int)cursorLocation.Y), (int)theEvent.DeltaX), new Point((int)cursorLocation.X, (int)(this.Bounds.Height - (int)cursorLocation.Y)));
            }
            else
            {
                STimeline.OnMouseUp(new MouseEventArgs(STimeline.MouseButtons, (int)theEvent.ClickCount, (int)cursorLocation.X, (int)(this.Bounds.Height - (int)cursorLocation.Y), (int)theEvent.DeltaX));
            }
            NSCustomCursors.RefreshCursor(STimeline.Cursor);
        }


        public void MouseDownLogic(NSEvent theEvent)
        {
            CGPoint cursorLocation = ConvertPointFromView(theEvent.LocationInWindow, null);

            Point cl = LocationForPCL(cursorLocation);
            if (!ValidateLocation(cl))
            {
                NSCursor.ArrowCursor.Set();
                return;
            }


            STimeline.MousePosition = cl;
            STimeline.MouseButtons = MouseButtons.Left;

            STimeline.OnMouseDown(new MouseEventArgs(STimeline.MouseButtons, (int)theEvent.ClickCount, (int)cursorLocation.X, (int)(this.Bounds.Height - (int)cursorLocation.Y), (int)theEvent.DeltaX), new Point((int)cursorLocation.X, (int)(this.Bounds.Height - (int)cursorLocation.Y)));


            NSCustomCursors.RefreshCursor(STimeline.Cursor);
        }

        /// <summary>
        /// Dragging outside the bounds sends OnMouseUp with the outside position. This ends the
        /// drag rather than leaving the timeline mid-gesture.
        /// </summary>
        public void MouseDraggedLogic(NSEvent theEvent)
        {

            CGPoint cursorLocation = ConvertPointFromView(theEvent.LocationInWindow, null);
            Point cl = LocationForPCL(cursorLocation);
            if (!ValidateLocation(cl))
            {
                STimeline.MousePosition = cl;
                STimeline.MouseButtons = MouseButtons.Left;
                STimeline.OnMouseUp(new MouseEventArgs(STimeline.MouseButtons, (int)theEvent.ClickCount, (int)cursorLocation.X, (int)(this.Bounds.Height - (int)cursorLocation.Y), (int)theEvent.DeltaX));
                NSCursor.ArrowCursor.Set();
                return;
            }

            STimeline.MousePosition = cl;
            STimeline.MouseButtons = MouseButtons.Left;
            STimeline.OnMouseMove(new MouseEventArgs(STimeline.MouseButtons, (int)theEvent.ClickCount, (int)cursorLocation.X, (int)(this.Bounds.Height - (int)cursorLocation.Y), (int)theEvent.DeltaX), new Point((int)cursorLocation.X, (int)(this.Bounds.Height - (int)cursorLocation.Y)));

            NSCustomCursors.RefreshCursor(STimeline.Cursor);


        }

        public void MouseMoveLogic(NSEvent theEvent)
        {
            CGPoint cursorLocation = ConvertPointFromView(theEvent.LocationInWindow, null);
            Point cl = LocationForPCL(cursorLocation);
            if (!ValidateLocation(cl))
            {
                NSCursor.ArrowCursor.Set();
                return;
            }




            STimeline.MousePosition = cl;
            // None marks a plain hover, so the timeline can tell it apart from a left-button drag
            // sent through the same OnMouseMove.
            STimeline.MouseButtons = MouseButtons.None;
            STimeline.OnMouseMove(new MouseEventArgs(STimeline.MouseButtons, (int)theEvent.ClickCount, (int)cursorLocation.X, (int)(this.Bounds.Height - (int)cursorLocation.Y), (int)theEvent.DeltaX), new Point((int)cursorLocation.X, (int)(this.Bounds.Height - (int)cursorLocation.Y)));

            NSCustomCursors.RefreshCursor(STimeline.Cursor);

        }

          /// <summary>
          /// Installs the callbacks through which the timeline asks this host for dialogs, menus,
          /// zooming and scroller refreshes. It is called only for non-print views.
          /// </summary>
          void SetEvents()
        {
            STimeline.ShowTaskInfo = (task) =>
            {
                document.ShowTaskInfoDialog(task, true);
            };
            STimeline.ShowTaskNotes = (task) =>
            {
                document.ShowTaskNotesDialog(task, true);
            };
            STimeline.ShowRecurringTaskInfo = (task, readOnly) =>
            {
                document.ShowExistingRecurringTaskInfo(task,readOnly);
            };
            STimeline.ShowAddTasksDialog = () =>
            {
            
                AddTasksToTimeline addTasksToTimeline = new AddTasksToTimeline(document);
                // After OK, the timeline reloads every task from the active view's sorted list and
                // refills for its current view name.
                addTasksToTimeline.OkButtonWasPressed += delegate (ArrayList tasks)
                {
                    STimeline.AllTasks = Global.app.mFile.ActiveViewData.AllItemsSorted;
                    STimeline.Fill(Global.app.mFile, STimeline.View.Name);

                };
                addTasksToTimeline.showDialog();


            };

            STimeline.ShowTaskContextMenu = () =>
            {
                NSMenu.PopUpContextMenu(new ContextMenuForTimelineTask(), lastEvent, this);
            };

            STimeline.ShowCopyTimelineContextMenu = () =>
            {
                // Without a recorded right-click there is no event to anchor the copy menu, so
                // nothing is shown.
                if (lastEvent == null)
                    return;

                NSMenu.PopUpContextMenu(new ContextMenuForTimelineCopy(document), lastEvent, this);
            };

            STimeline.changeDateRangeAction = () =>
            {
                STimeline.SetDateRange();
            };


			// Passes the zoom request to the document with a final true and returns its result to
			// the timeline.
			STimeline.ShowZoomDialog = (timescale, datePattern, tasks, earliestStart, projectFinish, widthZoom, usage) =>
			{
				return document.ShowZoom(timescale, datePattern, tasks, earliestStart, projectFinish, widthZoom, usage, true);
			};

			// Lets the timeline push its scroll state back into the scroller after it changes
			// hScrollBar itself.
			STimeline.RefreshHorizontalScroll = () =>
			{
				RefreshRealScroll(this, new EventArgs());
			};
        }
    }
}
