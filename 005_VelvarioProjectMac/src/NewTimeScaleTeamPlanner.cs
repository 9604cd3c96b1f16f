/*
 * Draws the timescale header of the team planner and passes mouse movement over it to the team
 * planner control. Initialize runs once: it stores the screen, document and print flag and takes
 * the screen's teamPlannerControl. It then calls Resize to fit a new OSXGraphics and the control's
 * panel header to the view. Outside print mode, it also routes the panel header's OnInvalidate to
 * this view's Invalidate. Invalidate coalesces redraws through MultipleInvalidate, which DrawRect
 * clears after drawing the control's header. Mouse handlers flip the cursor to a top-left origin,
 * drop points outside the view, forward moves and open the timescale dialog on a double click.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using Velvario.HPV_Solo.Screens.Team_Planner;
using AlveTra.PseudoInteractions;
using AlveTra.PseudoDrawing;

namespace Velvario.ProjectMac
{
    [Register("NewTimeScaleTeamPlanner")]
    public class NewTimeScaleTeamPlanner : NSView
    {
        #region Private Variables
        public STeamPlanner sTeamPlanner;
        /// <summary>
        /// Taken from sTeamPlanner in Initialize; Resize and DrawRect both read it, so they depend
        /// on Initialize having run.
        /// </summary>
        public TeamPlannerControl teamPlannerControl;
        OSXGraphics graph;
        MyDocument document;
        bool forPrint;
        /// <summary>
        /// True while a redraw is pending; set by Invalidate and cleared by DrawRect.
        /// </summary>
        public bool MultipleInvalidate;
        #endregion

        #region Constructors

        public NewTimeScaleTeamPlanner() : base()
        {
        }

        public NewTimeScaleTeamPlanner(NSCoder coder) : base(coder)
        {
        }

        // Called when created in code
        public NewTimeScaleTeamPlanner(CGRect rect) : base(rect)
        {
        }

        public NewTimeScaleTeamPlanner(NativeHandle handler) : base(handler)
        {
        }
        #endregion

        public override bool AcceptsFirstResponder()
        {
            return true;
        }
        public void Initialize(STeamPlanner sTeamPlanner, MyDocument document, bool forPrint = false)
        {
            // The null check on document turns every later call into a no-op.
            if (this.document == null)
            {
                this.forPrint = forPrint;
                this.document = document;
                this.sTeamPlanner = sTeamPlanner;

                AcceptsTouchEvents = true;
                // Must be assigned before Resize, which sizes this control's panelHeader.
                this.teamPlannerControl = sTeamPlanner.teamPlannerControl;
                Resize();                

                // Only views not built for printing hook the header's OnInvalidate, so changes in
                // the header trigger a redraw of this view.
                if (!forPrint)
                {
                    this.teamPlannerControl.panelHeader.OnInvalidate = delegate
                    {
                        Invalidate();
                    };
                }
            }
        }
        public AlveTra.PseudoDrawing.Point LocationForPCL(CGPoint cursorLocation){
            // Flips y and truncates: with a height of 30, a cursor at (8.4, 6.0) gives (8, 24).
            return new AlveTra.PseudoDrawing.Point((int)cursorLocation.X, (int)(Bounds.Height - (int)cursorLocation.Y));
        }
        public bool ValidateLocation(AlveTra.PseudoDrawing.Point location){
            // Edges count as inside. A point left of the view within its height, such as (-3, 12)
            // at height 30, hands focus to the grid before false is returned.
            if (location.X < 0 || location.Y < 0 || location.X > Bounds.Width || location.Y > this.Bounds.Height)
            {
                if (location.X < 0 && location.Y >= 0 && location.Y < Bounds.Height)
                {
                    sTeamPlanner.gridControl.Focus();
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
                NSCursor.ArrowCursor.Set();
                return;
            }
            // Coordinates are recomputed with the same flip as LocationForPCL, and the current
            // mouse buttons, click count and horizontal delta are passed along.
            this.teamPlannerControl.panelHeader_MouseMove(this, new MouseEventArgs(this.teamPlannerControl.MouseButtons, (int)theEvent.ClickCount, (int)cursorLocation.X, (int)(Bounds.Height - (int)cursorLocation.Y), (int)theEvent.DeltaX));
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

            // Only a double click opens the timescale dialog; other clicks are ignored here.
            if (theEvent.ClickCount == 2){						
                this.document.ShowTimeScaleDialog(1);
            }
        }
        public void Resize()
        {
            this.graph = new OSXGraphics(new CGRect(0, 0, Bounds.Width, Bounds.Height));
            this.graph.Clip = new AlveTra.Rectangle(0, 0, (int)Bounds.Width, (int)Bounds.Height);
            this.graph.VisibleClipBounds = new AlveTra.Rectangle(0, 0, (int)Bounds.Width, (int)Bounds.Height);
            this.graph.ClipBounds = new AlveTra.Rectangle(0, 0, (int)Bounds.Width, (int)Bounds.Height);
            // The header gets the view's full size, matching the graphics created above.
            this.teamPlannerControl.panelHeader.Size = new AlveTra.PseudoDrawing.Size((int)Bounds.Width, (int)Bounds.Height);
        }
        public override void DrawRect(CGRect dirtyRect)
        {
            base.DrawRect(dirtyRect);
            // In print mode, the current screen's BeforePrint and AfterPrint surround the drawing.
            if (this.forPrint)
            {
                this.document.CurrentScreen.BeforePrint(); 
            }

            int width = (int)this.Bounds.Width; 
            int height = (int)this.Bounds.Height;
            this.graph.Clip = new AlveTra.Rectangle(0, 0, width, height);
            this.graph.VisibleClipBounds = new AlveTra.Rectangle(0, 0, width, height);
            this.graph.ClipBounds = new AlveTra.Rectangle(0, 0, width, height);
            // The header is drawn whole with a full-bounds clip, whatever dirtyRect covers.
            this.teamPlannerControl.mHeader.Draw(graph, true);

            this.MultipleInvalidate = false;

            if (this.forPrint)
            {
                this.document.CurrentScreen.AfterPrint();
            }
        }

        public void Invalidate()
        {
            // Queued to the main thread, where the flag check lets only the first of several calls
            // request a redraw.
            this.BeginInvokeOnMainThread(delegate
            {
                if (this.MultipleInvalidate == false)
                {
                    this.MultipleInvalidate = true;
                    this.SetNeedsDisplayInRect(new CGRect(0, 0, Bounds.Width, Bounds.Height));
                }
            });
        }
    }
}
