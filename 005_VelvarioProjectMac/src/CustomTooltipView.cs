/*
 * The tooltip panel view, which records whether the pointer is over it. Its tracking area covers
 * its bounds and is rebuilt whenever AppKit updates tracking areas. Entering sets MouseIn, which
 * CustomTooltipHelper's timers check to keep the tooltip open; leaving clears MouseIn and hides
 * the tooltip for ParentDocument at once.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
    [Register ("CustomTooltipView")]

    public class CustomTooltipView : NSView
    {
        #region Constructors
        public CustomTooltipView(CGRect frame) : base(frame)
        {
            
        }

        public CustomTooltipView(NSCoder coder) : base(coder)
        {
            
        }

        private MyDocument _parentDocument;
        public MyDocument ParentDocument
        {
            get { return _parentDocument; }
            set { _parentDocument = value; }
        }
        

        #endregion

        public override void MouseEntered(NSEvent theEvent)
        {
            base.MouseEntered(theEvent);
            _mouseIn = true;
        }

        public override void MouseExited(NSEvent theEvent)
        {
            base.MouseExited(theEvent);
            _mouseIn = false;
            
            // Leaving the panel hides it without waiting for a timer.
            CustomTooltipHelper.HideTooltip(_parentDocument);
        }

        private bool _mouseIn = false;
        public bool MouseIn
        {
            get { return _mouseIn; }
            set { _mouseIn = value; }
        }

        NSTrackingArea trackingArea;
        
        private void AddTrackingArea()
        {
            // ActiveAlways delivers enter and exit events even when the window is not key.
            trackingArea = new NSTrackingArea (Bounds,
                NSTrackingAreaOptions.ActiveAlways
                | NSTrackingAreaOptions.MouseEnteredAndExited,
                this,
                null);
            AddTrackingArea (trackingArea);
        }
        
        /// <summary>
        /// Replaces the old area so that it matches the current Bounds after a resize.
        /// </summary>
        public override void UpdateTrackingAreas()
        {
            base.UpdateTrackingAreas();
            if (trackingArea != null)
                RemoveTrackingArea(trackingArea);
           AddTrackingArea ();
        }
    }
}
