/*
 * Builds the WKWebViewConfiguration for the report designer page and serves as the WebViewManager
 * bound to one ReportDesignerWebView. The configuration maps the pp365 scheme to embedded
 * resources, injects a script that defines the page's messaging helpers, and registers the native
 * handler that those helpers post to.
 */
using Foundation;
using Velvario.WebViewCommunication.WebView;
using WebKit;

namespace Velvario.ProjectMac.ReportDesigner.WebView
{
    public class ReportDesignerWebViewManager : WebViewManager
    {
        public readonly ReportDesignerWebView ReportDesignerWebView;

        public ReportDesignerWebViewManager(ReportDesignerWebView webView) : base(webView)
        {
            this.ReportDesignerWebView = webView;
        }

        public static WKWebViewConfiguration CreateWebViewConfiguration(ReportDesignerView reportDesignerView)
        {
            var webViewConfiguration = new WKWebViewConfiguration();
            SetupLocalResourcesHandler(webViewConfiguration);
            SetupMessagingHelpers(webViewConfiguration);
            SetupMessagesHandler(webViewConfiguration, reportDesignerView);
            // debugging console
            webViewConfiguration.Preferences.SetValueForKey(NSObject.FromObject(true), new NSString("developerExtrasEnabled"));

            return webViewConfiguration;
        }

        private static void SetupLocalResourcesHandler(WKWebViewConfiguration configuration)
        {
            var handler = new LocalResourcesUrlSchemeHandler();
            configuration.SetUrlSchemeHandler(handler, "pp365");
        }

        private static void SetupMessagingHelpers(WKWebViewConfiguration configuration)
        {
            // HA_SendMessage stringifies each message, so the native handler always receives a
            // string body. The handler name rdCommunicationManager must match the one registered
            // in SetupMessagesHandler.
            const string messagingHelperScript = @"
                    window.external = {
                        HA_SendMessage: message => {
                            window.webkit.messageHandlers.rdCommunicationManager.postMessage(JSON.stringify(message));
                        },

                        HA_RegisterMessageReceiver: callback => {
                            window.addEventListener('message', e => callback(e.data));
                        }
                    };
                ";

            // Injected at document start so window.external exists before page scripts run; the
            // true argument limits the script to the main frame.
            var userScript = new WKUserScript((NSString)messagingHelperScript, WKUserScriptInjectionTime.AtDocumentStart, true);
            configuration.UserContentController.AddUserScript(userScript);
        }

        private static void SetupMessagesHandler(WKWebViewConfiguration configuration, ReportDesignerView reportDesignerView)
        {
            var messagesHandler = new ReportDesignerWebMessageHandler(reportDesignerView);
            // Registered under the name the injected script posts to, so each HA_SendMessage call
            // reaches DidReceiveScriptMessage.
            configuration.UserContentController.AddScriptMessageHandler(messagesHandler, "rdCommunicationManager");
        }
    }
}
