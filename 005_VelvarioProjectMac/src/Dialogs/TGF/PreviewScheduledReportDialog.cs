/*
 * Displays a scheduled-report preview at a caller-supplied URL in a 900 by 700 dialog with auth
 * cookies. It allows about:blank besides preview addresses. Each finished load hides the loading
 * indicator and records a dialog-opened event named after the class.
 */
using SolroTro.src;
using System;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac.Dialogs.TGF
{
    public class PreviewScheduledReportDialog : HtmlDialogHost
    {
        public PreviewScheduledReportDialog(string url)
        {
            Url = url;
            Size = new CoreGraphics.CGSize(900, 700);
            SetAuthCookies = true;
        }

        public override bool IsAllowedUrl(string url) {
            if (url.ToString() == "about:blank")
            {
                return true;
            }
            return url.ToString().StartsWith(TgfUrls.Portal.ScheduledReportsPreview);
        }

        public override void OnFinishedLoad(string url)
        {
            HideLoading();
            base.OnFinishedLoad(url);
            Tracking.Track_DialogOpened(GetType().Name);
        }
    }
}
