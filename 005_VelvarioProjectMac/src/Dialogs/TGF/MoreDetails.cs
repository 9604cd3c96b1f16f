/*
 * Loads a portal page in an 800 by 500 dialog, passing the signed-in user's email as a query value
 * and recording an open event. IsAllowedUrl accepts only the two portal prefixes it checks. The
 * dialog closes itself once a page under the completion prefix finishes loading.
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
using System.Web;

namespace Velvario.ProjectMac.Dialogs.TGF
{
	public class MoreDetails : HtmlDialogHost
	{
		public MoreDetails()
		{
            HTrack.TrackEvent(HTrack.Events.HPM_MoreDetailsOpen);
            // UrlEncode escapes characters such as @ and + so the email cannot break the query
            // string.
            Url = TgfUrls.Portal.MoreDetailsView + "?email=" + HttpUtility.UrlEncode(UPSHelper.Instance.Email);
            Size = new CGSize(800, 500);
        }

        public override bool IsAllowedUrl(string url) {
            if (url.ToString().StartsWith(TgfUrls.Portal.MoreDetailsView) ||
                url.ToString().StartsWith(TgfUrls.Portal.MoreDetails))
            {
                return true;
            }
            return false;
        }

        public override void OnFinishedLoad(string url)
        {
            if (url.ToString().StartsWith(TgfUrls.Portal.MoreDetailsCompleteView))
            {
                Close();
            }
            ShowBackButton(false);
            base.OnFinishedLoad(url);
        }


	}
}
