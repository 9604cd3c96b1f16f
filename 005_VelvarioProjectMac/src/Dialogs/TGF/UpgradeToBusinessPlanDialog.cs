using System;
using CoreGraphics;
using Foundation;
using AppKit;
using CollaborationService.Shared;
using ValdeTra.src.support.Tracking;
using System.Drawing;
using SolroTro.Models;

namespace Velvario.ProjectMac.Dialogs.TGF
{
	public class UpgradeToBusinessPlanDialog : HtmlDialogHost
	{
		/// <summary>
		/// Set for the caller to open the purchase flow after this dialog closes.
		/// </summary>
		public bool ShowPurchaseDialog;

		public UpgradeToBusinessPlanDialog()
		{
			ClickHandlersById.Add("moreinfo-business", MoreInfoBusinessPlan);
			ClickHandlersById.Add("continue-standard", ContinueStandard);

			// Only team owners get the upgrade and already-purchased actions; other users see a
			// page naming their team.
			if (UPSHelper.Instance.IsTeamOwner())
			{
				ClickHandlersById.Add("upgrade-to-business", UpgradeToBusiness);
				ClickHandlersById.Add("already-purchased-link", AlreadyPurchased);

				Size = new Size(520, 414);
				Html = ReadHtmlFromProject("UpgradeToBusiness.html");
			}
			else
			{
				// Stays empty when there is no subscription response or organization name, so the
				// placeholder disappears.
				string teamName = string.Empty;
				if ((UPSHelper.Instance.SubscriptionResponse != null) && (UPSHelper.Instance.SubscriptionResponse.OrganizationName != null))
				{
					teamName = UPSHelper.Instance.SubscriptionResponse.OrganizationName;
				}

				Size = new Size(520, 374);
				Html = ReadHtmlFromProject("UpgradeToBusinessNotOwner.html").Replace("{team-name}", teamName);
			}
		}

		public override void OnPreparePlaceholders()
		{
			try
			{
				SetPlaceholder("{team-name}", UPSHelper.Instance.TeamName);
			}
			catch (Exception) { }
		}

		public override void OnFinishedLoad(string url)
		{
			// The button label depends on trial state: trial users are offered a trial-to-business
			// upgrade.
			if (!UPSHelper.Instance.IsInTrial())
			{
				SetInputValueById("upgrade-to-business", AppDelegate.lang.ValueForKey("TgfDlg_UpgradeToBusiness_UpgradeToBusinessPlan"));
			}
			else
			{
				SetInputValueById("upgrade-to-business", AppDelegate.lang.ValueForKey("TgfDlg_UpgradeToBusiness_UpgradeTrialToBusinessPlan"));
			}

			CallJavascript("ShowAlreadyPurchased()");
		}

		void MoreInfoBusinessPlan()
		{
			MacUtils.OpenUrl(SolroTro.src.TgfUrls.MoreInfoBusinessPlan);
		}

		void AlreadyPurchased()
		{
			var url = SolroTro.Funks.ExternalFunkLinkBuilder.GetLink(SolroTro.Funks.ExternalFunkLinkBuilder.FunkId.AccountInformation);
			MacUtils.OpenUrl(url);
		}

		void ContinueStandard()
		{
			Close();
		}

		private void UpgradeToBusiness()
		{
			Tracking.TrackEvent(Tracking.TrackedEvents.UpgradeToBusinessPlanDialogBusinessPlan);
			// Closed before the network calls, so errors below are reported with a separate alert.
			Close();
			try
			{
				// A user who already had a business trial, or is in a trial with auto-renew on,
				// goes to purchase instead of a new trial.
				if (UPSHelper.Instance.UserAlreadyHadBusinessTrial())
				{
					ShowPurchaseDialog = true;
				}
				else
				{
					if (UPSHelper.Instance.IsInTrial() && UPSHelper.Instance.IsAutoRenewEnabled())
					{
						ShowPurchaseDialog = true;
					}
					else
					{
						UPSHelper.Instance.StartBusinessTrialWithDays();
						// Refresh after starting the trial so the app sees the business plan
						// before the confirmation shows.
						UPSHelper.Instance.RefreshSubscriptionFromServer(true, force: true);
						ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKey("kStartBusinessTrialConfirmation_Info"), alertStyle: NSAlertStyle.Informational);
					}
				}
			}
			catch (Exception)
			{
				// Exceptions are reported only when the internet is unreachable; other failures
				// pass silently.
				if (!MacUtils.isInternetAvailable(false))
				{
					new NSAlert
					{
						MessageText = "Your internet conection was interrupted."
					}.RunModal();
				}
			}
		}

		public override void OnClosePressed()
		{
			base.OnClosePressed();
			Tracking.TrackEvent(Tracking.TrackedEvents.UpgradeToBusinessPlanDialogCancel);
		}
	}
}
