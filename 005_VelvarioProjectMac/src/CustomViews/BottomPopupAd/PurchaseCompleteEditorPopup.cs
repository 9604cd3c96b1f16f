/*
 * Popup that urges viewer users to buy the editor subscription. It colors two words of its
 * centered label. A click on the action tracks the event and calls AppDelegate.PurchaseEdtior. A
 * dismissal is tracked under its own event, after the base controller has already removed the
 * view.
 */
using Foundation;
using AppKit;
using CoreGraphics;
using Velvario.ProjectMac.CustomViews.BottomPopupAd.Layouts;
using Velvario.ProjectMac.VelvarioTracking;

namespace Velvario.ProjectMac.CustomViews.BottomPopupAd
{
    public class PurchaseCompleteEditorPopup : BottomPopupAdViewController
    {
        public PurchaseCompleteEditorPopup() : base()
        {
        }

        protected override void InitializeAd()
        {
            NSMutableAttributedString str = new NSMutableAttributedString("Purchase Standard Editor Subscription Now!");
            // Index 9 skips "Purchase " and the 15 characters cover "Standard Editor". Recount
            // both numbers if the text changes.
            str.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.FromRgb(17, 9, 121), new NSRange(9, 15));

            str.AddAttribute(NSStringAttributeKey.ParagraphStyle, new NSMutableParagraphStyle { Alignment = NSTextAlignment.Center }, new NSRange(0, str.MutableString.Length));
            View.SetActionButtonText(str);
        }

        protected override void OnActionClicked(object sender)
        {
            HTrack.TrackEvent(HTrack.Events.HPM_Ads_PurchaseCompleteEditorPopup_ClickPurchase);
            AppDelegate.PurchaseEdtior();
        }

        protected override void OnDismissClicked(object sender)
        {
            HTrack.TrackEvent(HTrack.Events.HPM_Ads_PurchaseCompleteEditorPopup_Dismiss);
        }
    }
}
