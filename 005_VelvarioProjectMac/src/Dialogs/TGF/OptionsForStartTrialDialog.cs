/*
 * Runs the trial and purchase flow in a 900 by 790 portal dialog that sends auth cookies and adds
 * the app's trial day count as a query parameter. IsAllowedUrl keeps navigation inside a fixed set
 * of portal prefixes. Any other address hides the web view and leaves only the loading indicator.
 * When a loading page or a thank-you page finishes, the subscription is refreshed from the server;
 * the loading page also closes the dialog.
 */
using System;
using Nevron.Nov.UI;
using CoreGraphics;
using AppKit;
using Nevron.Nov.Dom;
using AlveTra;
using Nevron.Nov;
using ObjCRuntime;
using Velvario.ProjectMac.VelvarioTracking;
using System.Linq;
using Foundation;
using System.Drawing;
using SolroTro.src;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac.Dialogs.TGF
{
    public class OptionsForStartTrialDialog : HtmlDialogHost
    {
        /// <summary>
        /// A URL passes IsAllowedUrl if it starts with any entry, so query strings and sub-paths of
        /// these pages are accepted too.
        /// </summary>
        readonly string[] _allowedUrls = {
            TgfUrls.Portal.OptionsForStartTrial, TgfUrls.Portal.PaymentInfoForTrial,
            TgfUrls.Portal.StartTrial, TgfUrls.Portal.PurchaseStandard, TgfUrls.Portal.PurchaseBusiness, TgfUrls.Portal.PlaceOrder,
            TgfUrls.Portal.ThankYouPurchase, TgfUrls.Portal.PurchaseOptions, TgfUrls.Portal.OrderRejected
        };

        public OptionsForStartTrialDialog() : base(TgfUrls.Portal.OptionsForStartTrial)
        {
            Size = new CGSize(900, 790);
            SetAuthCookies = true;
            HTrackEnable = true;
            Url = UPSHelper.AddQueryParameter(Url, "trialDays", AppDelegate.TrialDaysValue.ToString());
        }

        public override void OnFinishedLoad(string url)
        {
            base.OnFinishedLoad(url);

            // The return stops the thank-you check from running for a page that has just closed
            // the dialog.
            if (url.StartsWith(TgfUrls.Portal.Loading))
            {
                UPSHelper.Instance.RefreshSubscriptionFromServer(true, true, true, true);
                Close();
                return;
            }

            // This is a case-insensitive substring test, so any address containing "thank"
            // anywhere hides the back button and triggers a refresh.
            if (url.ToLower().Contains("thank"))
            {
                BackButton.Hidden = true;
                UPSHelper.Instance.RefreshSubscriptionFromServer(true, true, true, true);
            }
        }

        public override bool IsAllowedUrl(string url)
         {
            if (!_allowedUrls.Any(allowedUrl => url.StartsWith(allowedUrl)))
             {
                 HideWebView(true);
                 ShowLoading();
                 ShowOnlyLoading = true;
                 return false;
             }

             return true;
         }

        public override void OnClosePressed()
        {
            base.OnClosePressed();
            Tracking.TrackEvent(Tracking.TrackedEvents.CLOSE_TRIAL_DIALOG_FROM_X_OPTIONS_FOR_START_TRIAL);
        }
    }
}
