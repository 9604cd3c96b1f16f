/*
 * Forwards each script message the report page posts to the screen's web view as a string, and
 * drops any message whose body is not an NSString.
 */
using Foundation;
using Velvario.Views.AiStatusReport.Common;
using WebKit;

namespace Velvario.ProjectMac.PVScreens.AiStatusReport
{
    public sealed class AiStatusReportMessageHandler : WKScriptMessageHandler
    {
        readonly AiStatusReportScreen _screen;

        public AiStatusReportMessageHandler(AiStatusReportScreen screen)
        {
            _screen = screen;
        }

        public override void DidReceiveScriptMessage(WKUserContentController userContentController, WKScriptMessage message)
        {
            if (message.Body is NSString body)
            {
                _screen.WebView.OnWindowMessageReceived(body.ToString());
            }
        }
    }
}
