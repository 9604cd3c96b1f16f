using System;
using Foundation;
using Velvario.ProjectMac.PVScreens.AiStatusReport;
using Velvario.WebViewCommunication.WebView;
using WebKit;

namespace Velvario.Views.AiStatusReport.Mac
{
    public class AiStatusReportWebViewManager : WebViewManager
    {
        public readonly AiStatusReportWebView AiStatusReportWebView;

        public AiStatusReportWebViewManager(AiStatusReportWebView webView) : base(webView)
        {
            AiStatusReportWebView = webView;
        }

        /// <summary>
        /// The page is served from the embedded resources at AiStatusReportViewController.WebAppUrl,
        /// and its messages reach the screen's web view.
        /// </summary>
        public static WKWebViewConfiguration CreateConfiguration(AiStatusReportScreen screen)
        {
            var configuration = new WKWebViewConfiguration();
            configuration.SetUrlSchemeHandler(new AiStatusReportResourceHandler(), new Uri(AiStatusReportViewController.WebAppUrl).Scheme);

            // Injected at document start into every frame, so page scripts find window.external
            // before they run; messages go out as JSON strings and replies come back through
            // window.postMessage.
            var userScript = new WKUserScript(new NSString(@"
                    window.external = {
                        HA_SendMessage: message => {
                            window.webkit.messageHandlers.aiStatusReport.postMessage(JSON.stringify(message));
                        },

                        HA_RegisterMessageReceiver: callback => {
                            window.addEventListener('message', e => callback(e.data));
                        }
                    };
                "), WKUserScriptInjectionTime.AtDocumentStart, true);
            configuration.UserContentController.AddUserScript(userScript);
            configuration.UserContentController.AddScriptMessageHandler(new AiStatusReportMessageHandler(screen), "aiStatusReport");

            return configuration;
        }
    }
}
