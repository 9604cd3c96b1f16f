/*
 * Popup that offers the plan subscription. It colors the product name in a centered label. A click
 * on the action tracks the event and opens the direct purchase dialog, marked as opened from
 * "Other". Dismissal is tracked separately, after the base controller has removed the view and
 * raised OnDismissed.
 */
using Foundation;
using AppKit;
using CoreGraphics;
using Velvario.ProjectMac.CustomViews.BottomPopupAd.Layouts;
using Velvario.ProjectMac.VelvarioTracking;

namespace Velvario.ProjectMac.CustomViews.BottomPopupAd
{
    public class PurchasePP365Popup : BottomPopupAdViewController
    {
        public PurchasePP365Popup() : base()
        {
        }

        protected override void InitializeAd()
        {
            NSMutableAttributedString str = new NSMutableAttributedString("Purchase Project Plan 365 Subscription Now!");
            // Index 9 skips "Purchase " and the length 16 covers the product name. Both numbers
            // must match the text above.
            str.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.FromRgb(17, 9, 121), new NSRange(9, 16));

            str.AddAttribute(NSStringAttributeKey.ParagraphStyle, new NSMutableParagraphStyle { Alignment = NSTextAlignment.Center }, new NSRange(0, str.MutableString.Length));
            View.SetActionButtonText(str);
        }

        protected override void OnActionClicked(object sender)
        {
            HTrack.TrackEvent(HTrack.Events.HPM_Ads_PurchasePP365Popup_ClickPurchase);

            AppDelegate.Instance.ShowDirectPurchaseDialog(Dialogs.TGF.DirectPurchaseOpenedFrom.Other);
        }

        protected override void OnDismissClicked(object sender)
        {
            HTrack.TrackEvent(HTrack.Events.HPM_Ads_PurchasePP365Popup_Dismiss);
        }
    }
}
