/*
 * Draws the shared task usage model into an OSXGraphics surface and feeds it mouse-move input in
 * the model's top-left coordinate space. Resize rebuilds the surface and tells the model panel the
 * new size, and DrawRect asks the model to paint. Invalidate coalesces repaint requests through
 * the MultipleInvalidate flag, which DrawRect clears. In print mode, drawing is bracketed by the
 * current screen's BeforePrint and AfterPrint.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using Velvario.HPV_Solo.Screens.Task_Usage;
using Velvario.HPV_Solo.Screens.Team_Planner;
using Velvario.ProjectMac;
using AlveTra;
using AlveTra.PseudoInteractions;
using MouseButtons = AlveTra.PseudoInteractions.MouseButtons;

namespace Velvario.ProjectMac
{
    [Register("NewTaskUsageView")]
    public class NewTaskUsageView : NSView
    {
        public STaskUsage STaskUsage;

        OSXGraphics graph;
        MyDocument document;
        bool forPrint = false;

        /// <summary>
        /// True from the first queued repaint until the next DrawRect; further requests in that
        /// window are dropped.
        /// </summary>
        public bool MultipleInvalidate;

        #region Initializers

        public NewTaskUsageView() { }
        public NewTaskUsageView(NativeHandle handler) : base(handler) { }
        public NewTaskUsageView(NSCoder coder) : base(coder) { }

        public NewTaskUsageView(CGRect rect) : base(rect)
        {

        }

        /// <summary>
        /// Runs once per view, guarded by document being null. Resize is called here so the drawing
        /// surface exists before the first DrawRect.
        /// </summary>
        public void Initialize(STaskUsage sTaskUsage, MyDocument document, bool forPrint = false)
        {
            if (this.document == null)
            // eseguo la prima volta sola
            {
                this.forPrint = forPrint;
                this.document = document;
                STaskUsage = sTaskUsage;

                AcceptsTouchEvents = true;

                Resize();
            }
        }

        #endregion
        #region Resize

        /// <summary>
        /// Rebuilds the surface and its three clip rectangles at the current Bounds, so it must
        /// follow every frame change.
        /// </summary>
        public void Resize()
        {
            graph = new OSXGraphics(new CGRect(0, 0,
                                Bounds.Width, Bounds.Height));

            graph.Clip = new Rectangle(0, 0, (int)Bounds.Width, (int)Bounds.Height);
            graph.VisibleClipBounds = new Rectangle(0, 0,
                                (int)Bounds.Width, (int)Bounds.Height);
            graph.ClipBounds = new Rectangle(0, 0,
                                (int)Bounds.Width, (int)Bounds.Height);

            STaskUsage.panelTaskUsage.Size = new AlveTra.PseudoDrawing.Size((int)Bounds.Width, (int)Bounds.Height);
        }

        public override void DrawRect(CGRect dirtyRect)
        {
            base.DrawRect(dirtyRect);

            if (forPrint)
                document.CurrentScreen.BeforePrint();

            try
            {

                int width = (int)Bounds.Width;
                int height = (int)Bounds.Height;

                // Clips and panel size are reapplied on each draw, so a Bounds change without
                // Resize still clips and sizes at the current bounds.
                graph.Clip = new Rectangle(0, 0, width, height);
                graph.VisibleClipBounds = new Rectangle(0, 0,
                                    width, height);
                graph.ClipBounds = new Rectangle(0, 0,
                                    width, height);

                STaskUsage.panelTaskUsage.Size = new AlveTra.PseudoDrawing.Size(width, height);
                STaskUsage.taskUsage.Draw(graph);
            }
            catch (Exception ex)
            {
                // A failed draw is reported instead of propagating out of the draw cycle; the flag
                // reset and AfterPrint below still run.
                MainClass.ShowErrorAtDrawing(ex);
            }

            MultipleInvalidate = false;

            if (forPrint)
            {
                document.CurrentScreen.AfterPrint();
            }
        }

        public void Invalidate()
        {
            // Moves to the main thread, so callers on any thread can request a repaint; the whole
            // bounds is marked dirty.
            BeginInvokeOnMainThread(() =>
            {
                if (!MultipleInvalidate)
                {
                    MultipleInvalidate = true;

                    SetNeedsDisplayInRect(new CGRect(0, 0,
                                Bounds.Width, Bounds.Height));
                }
            });
        }

        #endregion

        #region Mouse and KeyBoard Events

        public void MouseMoveLogic(NSEvent theEvent)
        {
            // Window coordinates become view coordinates, then Y is flipped for the model.
            var convertedCursor = ConvertPointFromView(theEvent.LocationInWindow, null);
            var location = LocationForPCL(convertedCursor);

            // Outside the view the cursor falls back to the arrow, and the model sees no move.
            if(!ValidateLocation(location))
            {
                NSCursor.ArrowCursor.Set();
                return;
            }

            STaskUsage.MousePosition = location;
            STaskUsage.MouseButtons = MouseButtons.None;

            // The event carries the flipped Y and, as its last argument, the horizontal delta
            // truncated to int.
            STaskUsage.panelTaskUsage_MouseMove(this, new AlveTra.PseudoInteractions.MouseEventArgs(STaskUsage.MouseButtons, (int)theEvent.ClickCount,
                                               (int)convertedCursor.X, (int)(Bounds.Height - (int)convertedCursor.Y), (int)theEvent.DeltaX));

            NSCustomCursors.RefreshCursor(STaskUsage.Cursor);
        }

        /// <summary>
        /// Flips AppKit's bottom-left Y to a top-left Y: with a height of 300, a cursor at y 280
        /// maps to 20.
        /// </summary>
        public AlveTra.PseudoDrawing.Point LocationForPCL(CGPoint cursorLocation)
        {
            return new AlveTra.PseudoDrawing.Point((int)cursorLocation.X, (int)(Bounds.Height - (int)cursorLocation.Y));
        }

        public bool ValidateLocation(AlveTra.PseudoDrawing.Point location)
        {
            // X equal to the width or Y equal to the height still counts as inside. Leaving to the
            // left within the view's height focuses the model's mppTree; any other exit sets the
            // highlighted row to -1.
            if(location.X < 0 || location.Y < 0 || location.X > Bounds.Width || location.Y > Bounds.Height)
            {
                if(location.X < 0 && location.Y >= 0 && location.Y < Bounds.Height)
                    STaskUsage.mppTree.Focus();
                else
                    STaskUsage.HightlightRow = -1;
                return false;
            }
            return true;
        }

        #endregion
    }
}
