/*
 * Builds the configuration the calendar's web view is created with and, as a WebViewManager, is
 * tied to one EnhancedCalendarWebView. The configuration connects both directions of traffic.
 * Requests for the pp365 scheme are served from embedded files, and a script injected at document
 * start gives the page window.external.HA_SendMessage and HA_RegisterMessageReceiver. A handler
 * named ecCommunicationManager then passes the page's sent messages to the view.
 */
using Velvario.WebViewCommunication.WebView;
using WebKit;

namespace Velvario.ProjectMac.PVScreens.EnhancedCalendarView.WebView
{
    public class EnhancedCalendarWebViewManager : WebViewManager
    {
        public readonly EnhancedCalendarWebView EnhancedCalendarWebView;

        public EnhancedCalendarWebViewManager(EnhancedCalendarWebView webView) : base(webView)
        {
            EnhancedCalendarWebView = webView;
        }

        public static WKWebViewConfiguration CreateWebViewConfiguration(EnhancedCalendarView enhancedCalendarView)
        {
            var configuration = new WKWebViewConfiguration();
            SetupLocalResourcesHandler(configuration);
            SetupMessagingHelpers(configuration);
            SetupMessagesHandler(configuration, enhancedCalendarView);

            return configuration;
        }

        private static void SetupLocalResourcesHandler(WKWebViewConfiguration configuration)
        {
            var schemeHandler = new EhnancedCalendarLocalResourcesUrlSchemeHandler();
            configuration.SetUrlSchemeHandler(schemeHandler, "pp365");
        }

        private static void SetupMessagingHelpers(WKWebViewConfiguration configuration)
        {
            // HA_SendMessage stringifies its argument, so the native side gets a string body.
            // HA_RegisterMessageReceiver listens for window message events, which
            // PostWindowMessage triggers.
            var userScript = new WKUserScript(new Foundation.NSString(@"
                    window.external = {
                        HA_SendMessage: message => {
                            window.webkit.messageHandlers.ecCommunicationManager.postMessage(JSON.stringify(message));
                        },

                        HA_RegisterMessageReceiver: callback => {
                            window.addEventListener('message', e => callback(e.data));
                        }
                    };
                "), WKUserScriptInjectionTime.AtDocumentStart, true);
            configuration.UserContentController.AddUserScript(userScript);
        }

        private static void SetupMessagesHandler(WKWebViewConfiguration configuration,
            EnhancedCalendarView enhancedCalendarView)
        {
            var messageHandler = new EnhancedWebMessageHandler(enhancedCalendarView);
            // This name must match the messageHandlers name used in the injected script.
            configuration.UserContentController.AddScriptMessageHandler(messageHandler, "ecCommunicationManager");
        }
    }
}
