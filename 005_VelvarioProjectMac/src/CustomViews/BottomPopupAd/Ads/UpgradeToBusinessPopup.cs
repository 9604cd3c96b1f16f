/*
 * Fills the upgrade popup's layout with its two labels and handles its buttons. A click on the
 * action area tracks the event and starts the upgrade flow. A click on close only tracks the
 * dismissal, because the base controller has already removed the view and raised OnDismissed
 * before calling OnDismissClicked.
 */
using AppKit;
using Foundation;
using Velvario.ProjectMac.VelvarioTracking;

namespace Velvario.ProjectMac.CustomViews.BottomPopupAd.Ads
{
    public class UpgradeToBusinessPopup : Layouts.UpgradeToBusiness.UpgradeToBusinessPopupAdViewController
    {
        public UpgradeToBusinessPopup() : base()
        {
        }
        protected override void InitializeAd()
        {
            // normal label

            NSMutableAttributedString str = new NSMutableAttributedString("Upgrade to Business Subscription Now!");
            // The range starts after the 11 characters of "Upgrade to " and covers the 21
            // characters of "Business Subscription". If the text changes, both numbers must be
            // recounted.
            str.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.FromRgb(17, 9, 121), new NSRange(11, 21));

            // Centering is applied over the full length, so it covers the text whatever its size.
            str.AddAttribute(NSStringAttributeKey.ParagraphStyle, new NSMutableParagraphStyle { Alignment = NSTextAlignment.Center }, new NSRange(0, str.MutableString.Length));
            View.SetActionButtonText(str);

            // unlock label

            NSMutableAttributedString unlockStr = new NSMutableAttributedString("Unlock ALL Product Features");
            // The unlock line gets no attributes, so it keeps the styling the layout defines for
            // the label.
            View.UnlockLabel.AttributedStringValue = unlockStr;


        }

        protected override void OnActionClicked(object sender)
        {
            HTrack.TrackEvent(HTrack.Events.HPM_Ads_Popup_UpgradeToBusiness_Click);

            AppDelegate.UpgradeToBusiness();
        }

        protected override void OnDismissClicked(object sender)
        {
            HTrack.TrackEvent(HTrack.Events.HPM_Ads_Popup_UpgradeToBusiness_Dismiss);
        }
    }
}
