/*
 * Base view for every bottom popup layout. A back-reference to the controller that owns the view
 * lets the ad manager call Remove and subscribe to events from the view alone. Subclasses supply
 * the action box and close button from their outlets. Empty mouse overrides keep clicks on the
 * popup from reaching whatever lies beneath it.
 */
using Foundation;
using AppKit;

namespace Velvario.ProjectMac.CustomViews.BottomPopupAd.Layouts
{
    public abstract class AbstractAdView : NSView
    {
        /// <summary>
        /// Set by each controller's Initialize. It is null until then.
        /// </summary>
        public IAdViewController ViewController
        {
            get;
            set;
        }

        public abstract NSBox ActionButton
        {
            get;
        }

        public abstract NSButton CloseButton
        {
            get;
        }

        #region Constructors

        public AbstractAdView()
        {
            Initialize();
        }

        // Called when created from unmanaged code
        public AbstractAdView(ObjCRuntime.NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public AbstractAdView(NSCoder coder) : base(coder) { Initialize(); }

        void Initialize()
        {
        }
        #endregion

        public override void AwakeFromNib()
        {
            // This runs after the outlets are connected, so CloseButton is not yet available in
            // the constructors.
            CloseButton.Image = MacUtils.loadImageFromBundle("Images/Ribbon/CloseIcon.png");
        }

        /// <summary>
        /// Expects the box's content view to have an NSTextField as its first subview. Otherwise
        /// the cast throws.
        /// </summary>
        public void SetActionButtonText(NSMutableAttributedString str)
        {
            ((NSTextField)ActionButton.Subviews[0].Subviews[0]).AttributedStringValue = str;
        }

        /// <summary>
        /// Returning true means the first click in an inactive window reaches the popup instead of
        /// only activating the window.
        /// </summary>
        public override bool AcceptsFirstMouse(NSEvent theEvent)
        {
            return true;
        }

        /// <summary>
        /// Not calling base keeps mouse events from passing further up the responder chain.
        /// </summary>
        public override void MouseDown(NSEvent theEvent)
        {
        }

        public override void MouseUp(NSEvent theEvent)
        {
        }

        public override void MouseEntered(NSEvent theEvent)
        {
        }

        public override void MouseExited(NSEvent theEvent)
        {
        }
    }
}
