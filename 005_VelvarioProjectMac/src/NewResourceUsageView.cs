/*
 * Hosts a resource-usage screen inside an AppKit view. Initialize binds the screen object and
 * document once. Resize builds an OSXGraphics surface matching the view bounds and sizes the
 * screen's panel to it. DrawRect redraws the screen through that surface. Invalidate coalesces
 * redraw requests through the MultipleInvalidate flag, which DrawRect clears. Mouse moves are
 * converted from AppKit's bottom-up Y axis to top-down points, rejected when outside the bounds,
 * and passed to the screen's handler before the cursor is refreshed.
 */
using System;
using System.Drawing;

using Foundation;
using AppKit;
using ObjCRuntime;

using CoreGraphics;
using AlveTra.PseudoDrawing;
using AlveTra.PseudoInteractions;
using AlveTra.Screens;
using Velvario.HPV_Solo.Screens.Resource_Usage;


namespace Velvario.ProjectMac
{
    [Foundation.Register("NewResourceUsageView")]
    public class NewResourceUsageView : AppKit.NSView
    {
        public SResourceUsage SResourceUsage;
        OSXGraphics graph;
        MyDocument document;
        /// <summary>
        /// When true, DrawRect wraps each pass in the current screen's BeforePrint and AfterPrint
        /// calls.
        /// </summary>
        bool forPrint;
        /// <summary>
        /// Set while a redraw is queued and cleared at the end of DrawRect, so repeated Invalidate
        /// calls in between queue nothing more.
        /// </summary>
        public bool MultipleInvalidate;

        public NewResourceUsageView()
        {
        }

        public NewResourceUsageView(ObjCRuntime.NativeHandle handler) : base(handler)
        {
        }

        public NewResourceUsageView(Foundation.NSCoder coder) : base(coder)
        {
        }

        public NewResourceUsageView(CoreGraphics.CGRect rect) : base(rect)
        {
        }

        public void Initialize(SResourceUsage sResourceUsage, MyDocument document, bool forPrint = false)
        {
            // A null document marks an uninitialized view, so only the first call takes effect and
            // later arguments are ignored.
            if (this.document == null)
            {
                this.forPrint = forPrint;

                this.document = document;
                SResourceUsage = sResourceUsage;

                AcceptsTouchEvents = true;

                // Resize reads SResourceUsage, so it must follow the assignment above.
                Resize();
            }
        }

        public void Resize()
        {
            // DrawRect reuses this surface and only resets its clips, so Resize must run again
            // after the size changes.
            graph = new OSXGraphics(new CoreGraphics.CGRect(0, 0, Bounds.Width, Bounds.Height));
            graph.Clip = new AlveTra.Rectangle(0, 0, (int)Bounds.Width, (int)Bounds.Height);
            graph.VisibleClipBounds = new AlveTra.Rectangle(0, 0, (int)Bounds.Width, (int)Bounds.Height);
            graph.ClipBounds = new AlveTra.Rectangle(0, 0, (int)Bounds.Width, (int)Bounds.Height);

            SResourceUsage.panelResUsage.Size = new AlveTra.PseudoDrawing.Size((int)Bounds.Width, (int)Bounds.Height);
        }

        public override void DrawRect(CGRect dirtyRect)
        {
            base.DrawRect(dirtyRect);

            if (forPrint)
            {
                // The exception is caught below, so AfterPrint still runs when drawing throws.
                document.CurrentScreen.BeforePrint();
            }

            try
            {
                var width = (int)Bounds.Width;
                var height = (int)Bounds.Height;

                graph.Clip = new AlveTra.Rectangle(0, 0, width, height);
                graph.VisibleClipBounds = new AlveTra.Rectangle(0, 0, width, height);
                graph.ClipBounds = new AlveTra.Rectangle(0, 0, width, height);

                // Reapplied each pass so the panel lays out to the current bounds; the int casts
                // truncate, so a width of 300.7 becomes 300.
                SResourceUsage.panelResUsage.Size = new AlveTra.PseudoDrawing.Size(width, height);

                SResourceUsage.resUsage.Draw(graph);
            }
            catch (Exception e)
            {
                MainClass.ShowErrorAtDrawing(e);
            }
            // Clearing here lets the next Invalidate queue a new redraw.
            MultipleInvalidate = false;

            if (forPrint)
            {
                document.CurrentScreen.AfterPrint();
            }

        }

        public void Invalidate()
        {
            // The flag is checked and set on the main thread, so concurrent callers are serialized
            // there.
            BeginInvokeOnMainThread(() =>
            {
                if (!MultipleInvalidate)
                {
                    MultipleInvalidate = true;
                    SetNeedsDisplayInRect(new CoreGraphics.CGRect(0, 0, this.Bounds.Width, this.Bounds.Height));
                }
            });
        }

        public void MouseMoveLogic(AppKit.NSEvent theEvent)
        {
            // Passing null converts from window coordinates into this view's coordinates.
            CoreGraphics.CGPoint cursorLocation = this.ConvertPointFromView(theEvent.LocationInWindow, null);
            AlveTra.PseudoDrawing.Point point = LocationForPCL(cursorLocation);
            if (!ValidateLocation(point))
            {
                NSCursor.ArrowCursor.Set();
                return;
            }
            SResourceUsage.MousePosition = point;
            // Moves are reported with no button pressed.
            SResourceUsage.MouseButtons = 0;
            var cursorLocationX = (int)cursorLocation.X;
            var cursorLocationY = (int)(this.Bounds.Height - (int)cursorLocation.Y);
            var deltaX = (int)theEvent.DeltaX;
            var e = new AlveTra.PseudoInteractions.MouseEventArgs(SResourceUsage.MouseButtons, (int)theEvent.ClickCount, cursorLocationX, cursorLocationY, deltaX);
            SResourceUsage.panelResUsage_MouseMove(this, e);

            NSCustomCursors.RefreshCursor(SResourceUsage.Cursor);
        }

        public AlveTra.PseudoDrawing.Point LocationForPCL(CoreGraphics.CGPoint cursorLocation)
        {
            // Flips Y to a top origin: in a view 400 high, an AppKit y of 100 becomes 300.
            return new AlveTra.PseudoDrawing.Point((int)cursorLocation.X, (int)(this.Bounds.Height - (int)cursorLocation.Y));
        }

        public bool ValidateLocation(AlveTra.PseudoDrawing.Point location)
        {
            // Points exactly on the right or bottom edge still count as inside.
            if (location.X < 0 || location.Y < 0 || location.X > this.Bounds.Width || location.Y > this.Bounds.Height)
            {
                //Grid and tree keyboard focus problem
                if (location.X < 0 && location.Y >= 0 && location.Y < this.Bounds.Height)
                {
                    // A point left of the view but within its height gives the tree focus; any
                    // other outside point clears the row highlight.
                    SResourceUsage.mppTree.Focus();
                }
                else
                {
                    SResourceUsage.HightlightRow = -1;
                }
                return false;
            }

            return true;
        }
    }
}
