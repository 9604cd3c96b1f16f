/*
 * Hosts the portal's account-deletion request pages in a 500 by 430 dialog with auth cookies,
 * allowing only the request, response, success and keep-account prefixes. Every finished load
 * hides the back button. The keep-account page closes the dialog. The success page first stores a
 * per-email flag in user defaults and then closes.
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
using Foundation;
using System.Drawing;
using SolroTro.src;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac.Dialogs.TGF
{
	public class RequestDeleteAccountDialog : HtmlDialogHost
	{
        public RequestDeleteAccountDialog()
        {
            Url = TgfUrls.Portal.RequestDeleteAccountFromApp;
            Size = new CGSize(500, 430);
            SetAuthCookies = true;
        }

        /// <summary>
        /// Mark to not show again delete account modal after request is processed
        /// </summary>
        void MarkDeleteAccountSuccesRequest()
        {
            try {
                if (!string.IsNullOrEmpty(UPSHelper.Instance.Email)) {
                    // The key is the email followed by _SuccessDeleteAccountRequest, so each
                    // account keeps its own flag; with no email nothing is written.
                    NSUserDefaults.StandardUserDefaults.SetBool(true, UPSHelper.Instance.Email + "_SuccessDeleteAccountRequest");
                }
            }
            catch (Exception)
            {
            }
        }

        public override void OnFinishedLoad(string url)
        {
            BackButton.Hidden = true;

            if (url.StartsWith(TgfUrls.Portal.KeepAccount))
            {
                Close();
            }

            if (url.StartsWith(TgfUrls.Portal.SuccessProcessDeleteAccountRequest))
            {
                MarkDeleteAccountSuccesRequest();
                Close();
            }
		}

        public override bool IsAllowedUrl(string url)
        {
            return url.StartsWith(TgfUrls.Portal.RequestDeleteAccountFromApp) || url.StartsWith(TgfUrls.Portal.ResponseDeleteAccountRequest) || url.StartsWith(TgfUrls.Portal.SuccessProcessDeleteAccountRequest) || url.StartsWith(TgfUrls.Portal.KeepAccount);
        }
    }
}
