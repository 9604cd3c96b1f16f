/*
 * Hosts the time-scale header of a Gantt chart in a macOS view. Initialize binds the view to a
 * chart's GanttControl. Resize rebuilds the OSXGraphics surface and sizes the header panel to the
 * view, and DrawRect has mHeader draw into that surface. Mouse positions are flipped from AppKit's
 * bottom-left origin to a top-left origin, checked against the bounds, and then forwarded.
 * Invalidate merges repaint requests through the MultipleInvalidate flag, which DrawRect clears.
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
using AlveTra.Screens;
using Point = AlveTra.PseudoDrawing.Point;
using Rectangle = AlveTra.Rectangle;
using Size = AlveTra.PseudoDrawing.Size;
using SizeF = AlveTra.PseudoDrawing.SizeF;
using Font = AlveTra.PseudoDrawing.Font;
using Color = AlveTra.PseudoDrawing.Color;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using AlveTra.Gantt_Chart;

namespace Velvario.ProjectMac
{
    [Register("NewTimeScaleGantt")]
    public class NewTimeScaleGantt : NSView
    {
		public SGanttChart sGanttChart;
        public GanttControl ganttControl;
        OSXGraphics graph;
        MyDocument document;
        bool forPrint;
        public NewTimeScaleGantt() { }

        public NewTimeScaleGantt(NativeHandle handler) : base(handler) { }
        public NewTimeScaleGantt(NSCoder coder) : base(coder) { }
        public NewTimeScaleGantt(CGRect rect) : base(rect) { }

        public override bool AcceptsFirstResponder()
        {
            return true;
        }

        /// <summary>
        /// Only the first call has any effect, because document is set inside the guard.
        /// ganttControl must be assigned before Resize, since Resize sizes
        /// ganttControl.panelHeader.
        /// </summary>
        public void Initialize(SGanttChart sGanttChart, MyDocument document, bool forPrint = false)
        {
            if (this.document == null)
            {
                this.forPrint = forPrint;
                this.document = document;
                this.sGanttChart = sGanttChart;
                this.AcceptsTouchEvents = true;
                ganttControl = sGanttChart.ganttControl;
                Resize();

                if (!forPrint)
                {
                    // Routes header invalidations into this view's merged repaint. Print copies
                    // skip this, so they only redraw when printed.
                    ganttControl.panelHeader.OnInvalidate = () =>
                    {
                        Invalidate();
                    };

                }


            }
        }

        /// <summary>
        /// Flips Y so the origin is at the top. With a 40-point-high view, a cursor at Y = 10
        /// becomes Y = 30.
        /// </summary>
        public Point LocationForPCL(CGPoint cursorLocation)
        {
            return new Point((int)cursorLocation.X, (int)(this.Bounds.Height - (int)cursorLocation.Y));
        }

        /// <summary>
        /// The edges count as inside: X equal to the width is still valid. A point left of the view
        /// whose Y lies in [0, height) also moves focus to the grid control before the method
        /// returns false.
        /// </summary>
        public bool ValidateLocation(Point location)
        {
            if (location.X < 0 || location.Y < 0 || location.X > Bounds.Width || location.Y > Bounds.Height)
            {
                if (location.X < 0 && location.Y >= 0)
                {
                    if (location.Y < Bounds.Height)
                    {
                        sGanttChart.gridControl.Focus();
                    }
                }
                return false;
            }
            return true;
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

            // The button state comes from ganttControl.MouseButtons, not from the event, and Y is
            // flipped the same way as in LocationForPCL.
            ganttControl.panelHeader_MouseMove(this, new MouseEventArgs(ganttControl.MouseButtons, (int)theEvent.ClickCount, (int)cursorLocation.X, (int)(this.Bounds.Height - (int)cursorLocation.Y), (int)theEvent.DeltaX));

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

            // Only a double click does anything here. It opens the time-scale dialog; single
            // clicks inside the view are ignored.
            if (theEvent.ClickCount == 2)
            {
                document.ShowTimeScaleDialog(1);
            }
        }

        public void Resize()
        {
            // A new surface is created at the current size, and all three clip rectangles cover
            // the full bounds.
            graph = new OSXGraphics(new CGRect(0, 0, Bounds.Width, Bounds.Height));
            graph.Clip = new Rectangle(0, 0, (int)Bounds.Width, (int)Bounds.Height);
            graph.VisibleClipBounds = new Rectangle(0, 0, (int)Bounds.Width, (int)Bounds.Height);
            graph.ClipBounds = new Rectangle(0, 0, (int)Bounds.Width, (int)Bounds.Height);
            ganttControl.panelHeader.Size = new Size((int)Bounds.Width, (int)Bounds.Height);
        }

        public override void DrawRect(CGRect dirtyRect)
        {


            base.DrawRect(dirtyRect);

            // Print copies wrap drawing in the current screen's BeforePrint/AfterPrint. The
            // try/catch lets AfterPrint and the flag reset still run when drawing throws.
            if (forPrint)
            {
                document.CurrentScreen.BeforePrint();
            }
            try
            {
                int width = (int)Bounds.Width;
                int height = (int)Bounds.Height;
                graph.Clip = new Rectangle(0, 0, width, height);
                graph.VisibleClipBounds = new Rectangle(0, 0, width, height);
                graph.ClipBounds = new Rectangle(0, 0, width, height);
                ganttControl.mHeader.Draw(graph, true);
            }
            catch (Exception ex)
            {
                MainClass.ShowErrorAtDrawing(ex);
            }

            // Clearing the flag lets the next Invalidate schedule another repaint.
            MultipleInvalidate = false;

            if (forPrint)
            {
                document.CurrentScreen.AfterPrint();
            }
        }
        public bool MultipleInvalidate;

        /// <summary>
        /// Runs on the main thread. The first call marks the whole view dirty and sets the flag,
        /// and later calls are dropped until DrawRect clears it.
        /// </summary>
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
    }
}
