/*
 * Draws the timescale header of the resource usage screen and handles mouse input over it.
 * Initialize stores the screen, document and print flag once and calls Resize, which builds an
 * OSXGraphics the size of the view and sizes the panel header to match. DrawRect clips to the full
 * bounds and draws the header. Invalidate coalesces redraw requests through MultipleInvalidate,
 * which DrawRect clears. Mouse handlers convert the cursor to a top-left origin, ignore points
 * outside the view and open the timescale dialog on a double click.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using Velvario.HPV_Solo.Screens.Resource_Usage;
using Velvario.HPV_Solo.Screens.Team_Planner;
using AlveTra.PseudoInteractions;
using AlveTra.PseudoDrawing;

namespace Velvario.ProjectMac
{
    [Register("NewTimeScaleResourceUsage")]
    public class NewTimeScaleResourceUsage : NSView
    {
        #region Private Variables
        public SResourceUsage SResourceUsage;
        OSXGraphics graph;
        MyDocument document;
        bool forPrint;
        /// <summary>
        /// True from the moment Invalidate schedules a redraw until DrawRect runs; while it is set,
        /// further Invalidate calls do nothing.
        /// </summary>
        public bool MultipleInvalidate;
        #endregion

        #region Constructors

        public NewTimeScaleResourceUsage() : base()
        {
        }

        public NewTimeScaleResourceUsage(NSCoder coder) : base(coder)
        {
        }

        // Called when created in code
        public NewTimeScaleResourceUsage(CGRect rect) : base(rect)
        {
        }

        public NewTimeScaleResourceUsage(NativeHandle handler) : base(handler)
        {
        }
        #endregion

        public override bool AcceptsFirstResponder()
        {
            return true;
        }
        /// <summary>
        /// Only the first call takes effect, because document is set here. SResourceUsage is
        /// assigned before Resize, which reads its panelHeader.
        /// </summary>
        public void Initialize(SResourceUsage sResourceUsage, MyDocument document, bool forPrint = false)
        {
            if (this.document == null)
            {
                this.forPrint = forPrint;
                this.document = document;
                SResourceUsage = sResourceUsage;

                AcceptsTouchEvents = true;
                Resize();                
            }
        }
        /// <summary>
        /// Flips y from AppKit's bottom-left origin and truncates to ints: with Bounds.Height 40, a
        /// cursor at (12.7, 10.2) gives (12, 30).
        /// </summary>
        public AlveTra.PseudoDrawing.Point LocationForPCL(CGPoint cursorLocation){
            return new AlveTra.PseudoDrawing.Point((int)cursorLocation.X, (int)(Bounds.Height - (int)cursorLocation.Y));
        }
        public bool ValidateLocation(AlveTra.PseudoDrawing.Point location){
            // Both edges count as inside. A point left of the view and within its height, such as
            // (-5, 10) when the height is 40, moves focus to the tree beside it before being
            // rejected.
            if (location.X < 0 || location.Y < 0 || location.X > Bounds.Width || location.Y > this.Bounds.Height)
            {
                if (location.X < 0 && location.Y >= 0 && location.Y < Bounds.Height)
                {
                    SResourceUsage.mppTree.Focus();
                }
                return false;
            }
            return true;
        }
        public void MouseMoveLogic(NSEvent theEvent)
        {
            CGPoint cursorLocation = this.ConvertPointFromView(theEvent.LocationInWindow, null);
            AlveTra.PseudoDrawing.Point location = this.LocationForPCL(cursorLocation);
            if (!this.ValidateLocation(location))
            {
                // Outside the view the arrow cursor is set; inside, moving the mouse does nothing
                // more here.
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

			if (theEvent.ClickCount == 2){	
                this.document.ShowTimeScaleDialog(1);
			}
		}
        public void Resize()
        {
            // Bounds are read at call time, so the graphics and the header size reflect the view's
            // size when Resize runs.
            this.graph = new OSXGraphics(new CGRect(0, 0, Bounds.Width, Bounds.Height));
            this.graph.Clip = new AlveTra.Rectangle(0, 0, (int)Bounds.Width, (int)Bounds.Height);
            this.graph.VisibleClipBounds = new AlveTra.Rectangle(0, 0, (int)Bounds.Width, (int)Bounds.Height);
            this.graph.ClipBounds = new AlveTra.Rectangle(0, 0, (int)Bounds.Width, (int)Bounds.Height);
            this.SResourceUsage.panelHeader.Size = new AlveTra.PseudoDrawing.Size((int)Bounds.Width, (int)Bounds.Height);
        }

        public override void DrawRect(CGRect dirtyRect)
        {
            base.DrawRect(dirtyRect);
            if (this.forPrint)
            {
                // In print mode, drawing is wrapped in the current screen's BeforePrint and
                // AfterPrint calls.
                this.document.CurrentScreen.BeforePrint(); 
            }

            int width = (int)this.Bounds.Width; 
            int height = (int)this.Bounds.Height;
            // The whole header is drawn with a full-bounds clip, whatever area dirtyRect covers.
            this.graph.Clip = new AlveTra.Rectangle(0, 0, width, height);
            this.graph.VisibleClipBounds = new AlveTra.Rectangle(0, 0, width, height);
            this.graph.ClipBounds = new AlveTra.Rectangle(0, 0, width, height);
            this.SResourceUsage.resUsage.mHeader.Draw(graph, true);

            this.MultipleInvalidate = false;

            if (this.forPrint)
            {
                this.document.CurrentScreen.AfterPrint();
            }
        }

        public void Invalidate()
        {
            // The check runs on the main thread, so several calls before the next draw queue one
            // full-view redraw.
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
