/*
 * Turns scroll-wheel input into clamped horizontal scrolling of the current ribbon tab, and hides
 * the arrow buttons at either end. ScrollWheel filters the events. CanScrollContent checks the
 * current X offset against the tab's width and may hide the left or right button. HandleScroll
 * closes popovers and moves the content view's origin. Document supplies the current tab, the
 * tooltip and the scrolling manager, and it is read without a null check everywhere except
 * HandleScroll, so it must be assigned before the first wheel event.
 */
using System;
using System.Runtime.InteropServices;
using AppKit;
using Foundation;
using ObjCRuntime;

//objc using your custom NSScrollView subclass
namespace Velvario.ProjectMac
{
    //subclass of ScrollView with custom scrolling behaviour
    [Register("CustomRibbonScrollView")]
    public class CustomRibbonScrollView : NSScrollView
    {
        public MyDocument Document;

        public Action<bool> OnScroll = null;

        public CustomRibbonScrollView(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public CustomRibbonScrollView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public CustomRibbonScrollView(CoreGraphics.CGRect frameRect) : base(frameRect)
        {
            Initialize();
        }

        public CustomRibbonScrollView() : base()
        {
            Initialize(); 
        }

        public string Title = "Task";

        void Initialize()
        {
        }

        /// <summary>
        /// Draws no border and allows horizontal scrolling only, with the horizontal scroller
        /// hidden until needed.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            this.WantsLayer = true; // Ensure to use layers
            if (this.Layer != null)
            {
                this.Layer.BorderColor = NSColor.White.CGColor; // Set border color
                this.Layer.BorderWidth = 0; // Set border width
                this.BorderType = NSBorderType.NoBorder; // Remove any additional borders                                                         
            }

            this.HasHorizontalScroller = true;
            this.ContentView.AccessibilityOrientation = NSAccessibilityOrientation.Horizontal;
            this.HasVerticalScroller = false;
            this.AutohidesScrollers = true;
            this.BorderType = NSBorderType.NoBorder;
        }

        /// <summary>
        /// The base method is never called, so the default vertical and horizontal wheel handling
        /// is replaced entirely. An event counts as horizontal only when DeltaX is non-zero and
        /// differs from DeltaY. For example, DeltaX 3 and DeltaY 0 scrolls, while DeltaX 2 and
        /// DeltaY 2 only hides the tooltip.
        /// </summary>
        public override void ScrollWheel(NSEvent theEvent)
        {
            if (theEvent.DeltaX != 0 && !theEvent.DeltaX.Equals(theEvent.DeltaY))
            {
                if (CanScrollContent((float)theEvent.DeltaX))
                {
                    HandleScroll((float)theEvent.DeltaX);
                }
            }
            else
            {
                Document.CustomButtonTooltip.HideTooltip();
            }
        }

        /// <summary>
        /// A positive delta moves toward the origin, so that direction stops at X = 0. The other
        /// direction stops at endX. For example, a tab 1200 wide in an 800-wide viewport gives endX
        /// 400, and at X 400 the right button is hidden and false is returned.
        /// </summary>
        private bool CanScrollContent(float deltaX)
        {
            var currentPoint = this.ContentView.Bounds.Location.X;
            // Returns true if scrolls should still be possible in the given direction

            if (deltaX > 0)
            {
                var shouldMove = currentPoint > 0;
                if (!shouldMove)
                {
                    Document.RibbonScrollingManager.LeftButton.Hidden = true;
                }
                return shouldMove;
            }

            var visibleRect = this.VisibleRect();

            var currentTab = Document.GetCurrentCustomRibbonTab();
            // Without a current tab, the scroll view's own frame width stands in for the content
            // width.
            var endX = (currentTab != null ? currentTab.Frame.Width : Frame.Width) - visibleRect.Width;

            var shouldMove2 = currentPoint < endX;

            if (!shouldMove2)
            {
                Document.RibbonScrollingManager.RightButton.Hidden = true;
            }

            return shouldMove2;
        }

        /// <summary>
        /// The new X is the current X minus 2.5 times the delta, clamped to [0, endX]. For example,
        /// X 100 with delta -20 gives 150. If the tab is narrower than the viewport, endX is
        /// negative and the Max step pins X to 0.
        /// </summary>
        private void HandleScroll(float deltaX)
        {
            if (Document != null && Document.RibbonScrollingManager != null)
            {
                CustomPopover.CloseAllPopovers(Document);

                // Runs before the move, so button visibility is re-evaluated on every accepted
                // scroll.
                Document.RibbonScrollingManager.AdjustArrowButtonsVisibility(false);

                var holder = Document.GetCurrentCustomRibbonTab();
                if (holder != null)
                {
                    var currentPoint = this.ContentView.Bounds.Location;
                    // The range comes from the current tab's width, as in CanScrollContent.
                    var frameWidth = holder.Frame.Width;

                    var viewPortWidth = VisibleRect().Width;
                    var endX2 = frameWidth - viewPortWidth;

                    double inertialMultiplier = 2.5;

                    var applyRatioDeltaX = (NFloat)Math.Max(0, Math.Min((double)endX2, (double)currentPoint.X - deltaX * inertialMultiplier));

                    // Y is always forced to 0, so the content never drifts vertically.
                    var newPoint = new CoreGraphics.CGPoint(applyRatioDeltaX, (NFloat)0);
                    this.ContentView.ScrollToPoint(newPoint);
                }
            }
        }
    }
}
