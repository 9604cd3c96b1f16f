/*
 * Shows a bundled HTML notice that the subscription has expired, with buy, more-information and
 * already-purchased actions wired by element id. The caller reads BuyWasPressed to learn whether
 * buying was chosen. Each action and each dismissal reports tracking events.
 */
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.VelvarioTracking;
using AppKit;

namespace Velvario.ProjectMac.Dialogs.TGF
{
    public class SubscriptionExpiredDialog : HtmlDialogHost
    {
        public bool BuyWasPressed;

        public SubscriptionExpiredDialog()
        {
            Size = new System.Drawing.Size(623, 524);
            Html = ReadHtmlFromProject("SubscriptionExpired.html");
            ClickHandlersById.Add("buy-now", BuyClick);
            ClickHandlersById.Add("more-info", MoreInfo);
            ClickHandlersById.Add("already-purchased-link", AlreadyPurchased);
        }

        public override void OnFinishedLoad(string url)
        {
            // After each load the buy button label is set from the localized string table and the
            // already-purchased link is made visible.
            SetInputValueById("buy-now", AppDelegate.lang.ValueForKey("TgfDlg_SubscriptionExpired_BuyNow"));
            CallJavascript("ShowAlreadyPurchased()");
        }

        private void BuyClick()
        {
            // The flag is set before Close so it is already true when the dialog ends; tracking
            // follows.
            BuyWasPressed = true;
            Close();
            Tracking.Track_Click_BuyNow(Tracking.BuyNowSources.SubscriptionIsOverDialog);
            HTrack.TrackEvent(HTrack.Events.HPM_Ads_SubscriptionExpired_ClickBuyNow);
        }

        private void MoreInfo()
        {
            Tracking.Track_Click_SubscriptionMoreInformation(Tracking.BuyNowSources.SubscriptionIsOverDialog);
            HTrack.TrackEvent(HTrack.Events.HPM_Ads_SubscriptionExpired_ClickMoreInformation);
            UPSHelper.Instance.ShowAccountInformation();
        }

        private void AlreadyPurchased()
        {
            MacUtils.OpenUrl(SolroTro.Funks.ExternalFunkLinkBuilder.GetLink((int)SolroTro.Funks.ExternalFunkLinkBuilder.Funk.AlreadyPurchasedApp));
            HTrack.TrackEvent(HTrack.Events.HPM_Ads_SubscriptionExpired_ClickAlreadyPurchased);
        }

        public override void OnClosePressed()
        {
            // Closing the dialog this way is tracked as a purchase dialog dismissal. The buy path
            // calls Close directly, so this tracking does not run for it.
            base.OnClosePressed();
            Tracking.TrackEvent(Tracking.TrackedEvents.PurchaseDialog_Dismissed);
            
            HTrack.TrackEvent(HTrack.Events.HPM_Ads_SubscriptionExpired_Dismiss);
        }
    }
}
