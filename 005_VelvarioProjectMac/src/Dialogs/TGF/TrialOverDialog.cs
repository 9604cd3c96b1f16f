/*
 * Shows a 623x524 HTML notice that the trial has ended, with buy, more-information and
 * already-purchased actions, each tracked in both Tracking and HTrack. Buying only closes the
 * dialog and raises BuyWasPressed for the caller. The other actions open account information or an
 * external link and leave the dialog open.
 */
using CoreGraphics;
using Foundation;
using AppKit;
using SolroTro.Models;
using ValdeTra.src.support.Tracking;
using SolroTro.Funks;
using Velvario.ProjectMac.VelvarioTracking;
using System.Drawing;

namespace Velvario.ProjectMac.Dialogs.TGF
{
	public class TrialOverDialog : HtmlDialogHost
	{
		/// <summary>
		/// Raised only by the buy button, for the code that opened the dialog to check after it
		/// closes.
		/// </summary>
		public bool BuyWasPressed;

		public TrialOverDialog()
		{
			Size = new Size(623, 524);
			Html = ReadHtmlFromProject("TrialOver.html");

			ClickHandlersById.Add("buy-now", BuyNowClick);
			ClickHandlersById.Add("more-info", MoreInformationClick);
			ClickHandlersById.Add("already-purchased-link", AlreadyPurchased);
		}

		public override void OnFinishedLoad(string url)
		{
			SetInputValueById("buy-now", AppDelegate.lang.ValueForKey("TgfDlg_SubscriptionExpired_BuyNow"));

			CallJavascript("ShowAlreadyPurchased()");
		}

		void BuyNowClick()
		{
			BuyWasPressed = true;

			// Closing comes first; both buy events are tracked afterwards.
			Close();
			Tracking.Track_Click_BuyNow(Tracking.BuyNowSources.TrialOver);
			HTrack.TrackEvent(HTrack.Events.HPM_Ads_TrialOver_ClickBuyNow);
		}

		void MoreInformationClick()
		{
			Tracking.Track_Click_SubscriptionMoreInformation(Tracking.BuyNowSources.TrialOver);
			HTrack.TrackEvent(HTrack.Events.HPM_Ads_TrialOver_ClickMoreInformation);
			UPSHelper.Instance.ShowAccountInformation();
		}
		void AlreadyPurchased()
		{
			// Opens an external page about trial and subscription expiry without closing the
			// dialog.
			var url = SolroTro.Funks.ExternalFunkLinkBuilder.GetLink(ExternalFunkLinkBuilder.FunkId.TrialSubscriptionKeyExpirationInformation);
			MacUtils.OpenUrl(url);

			HTrack.TrackEvent(HTrack.Events.HPM_Ads_TrialOver_ClickAlreadyPurchased);
		}

		public override void OnClosePressed()
		{
			base.OnClosePressed();
			Tracking.TrackEvent(Tracking.TrackedEvents.TrialOverClose);
			HTrack.TrackEvent(HTrack.Events.HPM_Ads_TrialOver_Dismiss);
		}
	}
}
