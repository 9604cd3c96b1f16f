/*
 * Renders the timescale header above the task usage grid and responds to mouse input over it.
 * Initialize runs once: it keeps the screen, document and print flag and calls Resize to fit both
 * a new OSXGraphics and the screen's panel header to the view. DrawRect clips to the whole view
 * and draws the task usage header. Invalidate posts at most one redraw at a time through
 * MultipleInvalidate, which DrawRect resets. Mouse events are mapped to a top-left origin, points
 * outside the view are dropped, and a double click opens the timescale dialog.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using Velvario.HPV_Solo.Screens.Task_Usage;
using Velvario.HPV_Solo.Screens.Team_Planner;
using AlveTra.PseudoInteractions;
using AlveTra.PseudoDrawing;

namespace Velvario.ProjectMac
{
    [Register("NewTimeScaleTaskUsage")]
    public class NewTimeScaleTaskUsage : NSView
    {
        #region Private Variables
        public STaskUsage STaskUsage;
        OSXGraphics graph;
        MyDocument document;
        bool forPrint;
        /// <summary>
        /// Set when a redraw is queued and cleared by DrawRect, so repeated Invalidate calls
        /// collapse into one.
        /// </summary>
        public bool MultipleInvalidate;
        #endregion

        #region Constructors

        public NewTimeScaleTaskUsage() : base()
        {
        }

        public NewTimeScaleTaskUsage(NSCoder coder) : base(coder)
        {
        }

        // Called when created in code
        public NewTimeScaleTaskUsage(CGRect rect) : base(rect)
        {
        }

        public NewTimeScaleTaskUsage(NativeHandle handler) : base(handler)
        {
        }
        #endregion

        public override bool AcceptsFirstResponder()
        {
            return true;
        }
        /// <summary>
        /// Guarded by document being null, so later calls with another screen are ignored.
        /// STaskUsage is set before Resize because Resize uses its panelHeader.
        /// </summary>
        public void Initialize(STaskUsage sTaskUsage, MyDocument document, bool forPrint = false)
        {
            if (this.document == null)
            {
                this.forPrint = forPrint;
                this.document = document;
                STaskUsage = sTaskUsage;

                AcceptsTouchEvents = true;
                Resize();                
            }
        }
        /// <summary>
        /// Converts to a top-left origin with integer truncation; for a view 60 high, a cursor at
        /// (5.9, 20.0) maps to (5, 40).
        /// </summary>
        public AlveTra.PseudoDrawing.Point LocationForPCL(CGPoint cursorLocation){
            return new AlveTra.PseudoDrawing.Point((int)cursorLocation.X, (int)(Bounds.Height - (int)cursorLocation.Y));
        }
        public bool ValidateLocation(AlveTra.PseudoDrawing.Point location){
            // Edges are inclusive. If the point lies left of the view but within its height, the
            // tree gets focus before false is returned.
            if (location.X < 0 || location.Y < 0 || location.X > Bounds.Width || location.Y > this.Bounds.Height)
            {
                if (location.X < 0 && location.Y >= 0 && location.Y < Bounds.Height)
                {
                    STaskUsage.mppTree.Focus();
                }
                return false;
            }
            return true;
        }
        public void MouseMoveLogic(NSEvent theEvent)
        {
            CGPoint cursorLocation = this.ConvertPointFromView(theEvent.LocationInWindow, null);
            AlveTra.PseudoDrawing.Point location = this.LocationForPCL(cursorLocation);
            // Only the outside case has an effect here: the cursor is reset to the arrow.
            if (!this.ValidateLocation(location))
            {
                NSCursor.ArrowCursor.Set();
                return;
            }
        }
		public void MouseUpLogic(NSEvent theEvent)
		{
											
			CGPoint cursorLocation = this.ConvertPointFromView(theEvent.LocationInWindow, null);
			AlveTra.PseudoDrawing.Point location = this.LocationForPCL(cursorLocation);
			if (!this.ValidateLocation(location))
			{
				NSCursor.ArrowCursor.Set();
				return;
			}

			// Only a double click opens the dialog; single clicks fall through.
			if (theEvent.ClickCount == 2){
				this.document.ShowTimeScaleDialog(1);
			}
		}
        public void Resize()
        {
            // A new graphics object is made on each call from the current bounds.
            this.graph = new OSXGraphics(new CGRect(0, 0, Bounds.Width, Bounds.Height));
            this.graph.Clip = new AlveTra.Rectangle(0, 0, (int)Bounds.Width, (int)Bounds.Height);
            this.graph.VisibleClipBounds = new AlveTra.Rectangle(0, 0, (int)Bounds.Width, (int)Bounds.Height);
            this.graph.ClipBounds = new AlveTra.Rectangle(0, 0, (int)Bounds.Width, (int)Bounds.Height);
            this.STaskUsage.panelHeader.Size = new AlveTra.PseudoDrawing.Size((int)Bounds.Width, (int)Bounds.Height);
        }

        public override void DrawRect(CGRect dirtyRect)
        {
            base.DrawRect(dirtyRect);
            // When the view is built for printing, BeforePrint and AfterPrint on the current
            // screen bracket the drawing.
            if (this.forPrint)
            {
                this.document.CurrentScreen.BeforePrint(); 
            }

            int width = (int)this.Bounds.Width; 
            int height = (int)this.Bounds.Height;
            // The clip is reset to the full view on every draw, and the header is drawn whole
            // regardless of dirtyRect.
            this.graph.Clip = new AlveTra.Rectangle(0, 0, width, height);
            this.graph.VisibleClipBounds = new AlveTra.Rectangle(0, 0, width, height);
            this.graph.ClipBounds = new AlveTra.Rectangle(0, 0, width, height);
            this.STaskUsage.taskUsage.mHeader.Draw(graph, true);

            this.MultipleInvalidate = false;

            if (this.forPrint)
            {
                this.document.CurrentScreen.AfterPrint();
            }
        }

        public void Invalidate()
        {
            // The flag is read and set on the main thread, so calls made in quick succession
            // schedule a single full redraw.
            this.BeginInvokeOnMainThread(delegate
            {
                if (!this.MultipleInvalidate)
                {
                    this.MultipleInvalidate = true;
                    this.SetNeedsDisplayInRect(new CGRect(0, 0, Bounds.Width, Bounds.Height));
                }
            });
        }
    }
}
