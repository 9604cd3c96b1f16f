/*
 * Shows the portal page for stopping automatic renewal, with auth cookies, and records in
 * SubscriptionWasCanceled how the user left it. Navigation is limited to four portal prefixes. A
 * loaded URL containing "subscriptioncanceled" in any letter case sets the flag and hides Back,
 * while the keep-auto-renew page clears it and closes.
 */
using System;
using AppKit;
using CoreGraphics;
using SolroTro.src;

namespace Velvario.ProjectMac.Dialogs.TGF
{
	public class StopAutoRenewDialog : HtmlDialogHost
	{
		public bool SubscriptionWasCanceled
		{
			get;
			set;
		}

		public StopAutoRenewDialog()
		{
			Url = TgfUrls.Portal.StopAutomaticRenewalFromApp;
			Size = new CGSize(600, 650);
			SetAuthCookies = true;
		}

		public override void OnFinishedLoad(string url)
		{
			if (url.ToLowerInvariant().Contains("subscriptioncanceled"))
			{
				BackButton.Hidden = true;
				SubscriptionWasCanceled = true;
			}
			else if (url.StartsWith(TgfUrls.Portal.KeepAutoRenew))
			{
				SubscriptionWasCanceled = false;
				Close();
			}
		}

		public override bool IsAllowedUrl(string url)
		{
			if (url.StartsWith(TgfUrls.Portal.StopAutomaticRenewalFromApp) 
			    || url.StartsWith(TgfUrls.Portal.StopAutomaticRenewalReasonFromApp) 
			    || url.StartsWith(TgfUrls.Portal.KeepAutoRenew)  || url.StartsWith(TgfUrls.Portal.SubscriptionCanceled))
			{
				return true;
			}
			return false;
		}
	}
}
