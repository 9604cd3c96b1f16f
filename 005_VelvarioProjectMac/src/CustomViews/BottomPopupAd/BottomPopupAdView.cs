/*
 * Concrete layout for the standard bottom popup, loaded from the BottomPopupAdView nib. It exposes
 * its action box and close button outlets through the abstract members of AbstractAdView. Both
 * outlets must be connected, because AbstractAdView.AwakeFromNib sets the close button image and
 * SetActionButtonText walks into the action box.
 */
using Foundation;
using AppKit;
using Velvario.ProjectMac.CustomViews.BottomPopupAd.Layouts;

namespace Velvario.ProjectMac.CustomViews.BottomPopupAd
{
    [Register ("BottomPopupAdView")]
    public partial class BottomPopupAdView : AbstractAdView
    {
        public override NSBox ActionButton
        {
            get
            {
                return actionButton;
            }
        }

        public override NSButton CloseButton
        {
            get
            {
                return closeButton;
            }
        }
        public BottomPopupAdView () : base()
		{

        }

        public BottomPopupAdView (ObjCRuntime.NativeHandle handle) : base (handle)
        {
        }

        [Export ("initWithCoder:")]
        public BottomPopupAdView (NSCoder coder) : base (coder)
        {
        }
    }
}
