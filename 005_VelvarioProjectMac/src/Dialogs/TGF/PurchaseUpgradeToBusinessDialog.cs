/*
 * Runs the upgrade purchase flow in a 900 by 780 portal dialog with auth cookies and reports
 * success through HasPurchased. IsAllowedUrl accepts a fixed list of purchase-related prefixes and
 * otherwise hides the web view behind the loading indicator. A finished page whose address
 * contains "thank" sets HasPurchased and hides the back button. Landing on the portal base URL
 * sets HasPurchased and closes the dialog.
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
	public class PurchaseUpgradeToBusinessDialog : HtmlDialogHost
	{
        public bool HasPurchased { get; set; }

        public PurchaseUpgradeToBusinessDialog()
        {
            Url = TgfUrls.Portal.UpgradeToBusiness;
            Size = new CGSize(900, 780);
            SetAuthCookies = true;
        }



        public override void OnFinishedLoad(string url)
        {
            if (url.ToLower().Contains("thank"))
            {
                BackButton.Hidden = true;
                HasPurchased = true;
                return;
            }

            // This is an exact comparison, with or without a trailing slash; a base URL followed
            // by a query or path does not match.
            if (url == TgfUrls.Portal.BaseUrl || url == TgfUrls.Portal.BaseUrl + "/")
            {
                HasPurchased = true;
                Close();
            }
        }

        public override bool IsAllowedUrl(string url)
        {
            if (url.StartsWith(TgfUrls.Portal.UpgradeToBusiness) || url.StartsWith(TgfUrls.Portal.PlaceOrder) || url.StartsWith(TgfUrls.Portal.ThankYouPurchase) || url.StartsWith(TgfUrls.Portal.PurchaseOptions) || url.StartsWith(TgfUrls.Portal.OrderRejected) || url.StartsWith(TgfUrls.Portal.UpgradeToBusinessWhileInTrial) || url.StartsWith(TgfUrls.Portal.UpgradeToBusinessWhileInTrialAutocompleted))
            {
                return true;
            }

            HideWebView(true);
            ShowLoading();
            ShowOnlyLoading = true;
            return false;
        }
    }
}
