/*
 * Shows the portal portfolios page in an 1100 by 700 dialog that sends auth cookies and handles
 * JavaScript confirm and alert panels. Navigation is limited to addresses under the portfolios
 * URL.
 */
using SolroTro.src;
using AppKit;
using System;

namespace Velvario.ProjectMac.Dialogs.TGF
{
    public class PortfoliosDialog : HtmlDialogHost
    {
        public PortfoliosDialog()
        {
            Url = TgfUrls.Portal.Portfolios;
            Size = new CoreGraphics.CGSize(1100, 700);
            SetAuthCookies = true;
            AddUIRunJavaScriptConfirmationPanelEvent = true;
            AddUIRunJavaScriptAlertPanel = true;
        }

        public override bool IsAllowedUrl(string url)
        {
            return url.ToString().StartsWith(TgfUrls.Portal.Portfolios);
        }
    }
}
