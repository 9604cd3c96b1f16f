/*
 * Shows a 623x514 HTML warning that the trial is nearly over, with buy, more-information and
 * already-purchased actions. Each action is sent both to Tracking and to HTrack. Buy only closes
 * the dialog and sets BuyWasPressed, leaving the purchase itself to whoever opened the dialog.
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
	public class TrialAlmostOverDialog : HtmlDialogHost
	{
		/// <summary>
		/// Set only by the buy button. The caller reads it after the dialog closes to decide
		/// whether to start a purchase.
		/// </summary>
		public bool BuyWasPressed;

		public TrialAlmostOverDialog()
		{
			Size = new Size(623, 514);
			Html = ReadHtmlFromProject("TrialAlmostOver.html");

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

			// Closes before tracking, so the flag is already set when the dialog is gone.
			Close();
			Tracking.Track_Click_BuyNow(Tracking.BuyNowSources.TrialAlmostOver);
			HTrack.TrackEvent(HTrack.Events.HPM_Ads_TrialAlmostOver_ClickBuyNow);
		}

		void MoreInformationClick()
		{
			Tracking.Track_Click_SubscriptionMoreInformation(Tracking.BuyNowSources.TrialAlmostOver);
			HTrack.TrackEvent(HTrack.Events.HPM_Ads_TrialAlmostOver_ClickMoreInformation);
			UPSHelper.Instance.ShowAccountInformation();
		}

		void AlreadyPurchased()
		{
			// Opens an external information link in the browser and leaves the dialog open.
			var url = SolroTro.Funks.ExternalFunkLinkBuilder.GetLink(ExternalFunkLinkBuilder.FunkId.TrialSubscriptionKeyExpirationInformation);
			MacUtils.OpenUrl(url);

			HTrack.TrackEvent(HTrack.Events.HPM_Ads_TrialAlmostOver_ClickAlreadyPurchased);
		}

		public override void OnClosePressed()
		{
			base.OnClosePressed();
			// Dismissal is tracked under the TrialOverClose event together with this dialog's own
			// HTrack dismiss event.
			Tracking.TrackEvent(Tracking.TrackedEvents.TrialOverClose);
			HTrack.TrackEvent(HTrack.Events.HPM_Ads_TrialAlmostOver_Dismiss);
		}
	}
}
