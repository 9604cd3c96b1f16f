/*
 * Shows the portal's scheduled reports list in a 900 by 700 dialog with auth cookies and
 * JavaScript alert and confirm panels. A second constructor appends schedule settings as
 * URL-encoded JSON plus a lowercase showImmediately flag. A preview address is intercepted: it
 * opens a separate preview dialog and is refused here. Other addresses must stay under the
 * scheduled reports URL.
 */
using SolroTro.src;
using AppKit;
using System;
using System.Web;
using Newtonsoft.Json;
using SolroTro.src.Models;

namespace Velvario.ProjectMac.Dialogs.TGF
{
    public class ScheduledReports : HtmlDialogHost
    {
        public ScheduledReports()
        {
            Url = TgfUrls.Portal.ScheduledReports;
            Size = new CoreGraphics.CGSize(900, 700);
            SetAuthCookies = true;
            AddUIRunJavaScriptConfirmationPanelEvent = true;
            AddUIRunJavaScriptAlertPanel = true;
        }

        /// <summary>
        /// Opens the list with the settings of a new schedule filled in; with showImmediately the
        /// schedule form is shown at once.
        /// </summary>
        public ScheduledReports(CreateCopilotScheduleSettingsRequest request, bool showImmediately) : this()
        {
            // bool.ToString yields "True", so ToLowerInvariant turns it into showImmediately=true.
            Url += "?settings=" + HttpUtility.UrlEncode(JsonConvert.SerializeObject(request)) + "&showImmediately=" + showImmediately.ToString().ToLowerInvariant();
        }

        public override bool IsAllowedUrl(string url)
        {
            if (url.StartsWith(TgfUrls.Portal.ScheduledReportsPreview))
            {
                PreviewScheduledReportDialog fd = new PreviewScheduledReportDialog(url.ToString());
                fd.showDialog();
                return false;
            }
            else
            {
                return url.ToString().StartsWith(TgfUrls.Portal.ScheduledReports);
            }            
        }
    }
}
