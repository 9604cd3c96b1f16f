/*
 * Builds the WKWebView configuration for the timeline view. It registers a handler for the pp365
 * URL scheme that serves local resources, injects a script that gives pages a window.external
 * bridge, and adds a script message handler that passes posted messages to the TimelineScreenView.
 * The manager itself only keeps the web view it was constructed with.
 */
using Foundation;
using WebKit;
using Velvario.WebViewCommunication.WebView;
using Path = System.IO.Path;
using Velvario.ProjectMac.TimelineView;

namespace Velvario.ProjectMac.TimelineView.WebView
{ 
    public class TimelineViewWebViewManager: WebViewManager
    {
        public readonly TimelineWebView ReportDesignerWebView;

        public TimelineViewWebViewManager(TimelineWebView webView) : base(webView)
        {
            ReportDesignerWebView = webView;
        }

		public static WKWebViewConfiguration CreateWebViewConfiguration(TimelineScreenView tv)
        {
			WKWebViewConfiguration configuration = new WKWebViewConfiguration();

			SetupLocalResourcesHandler(configuration);
			SetupMessagingHelpers(configuration);
            SetupMessagesHandler(configuration, tv);

			// Turns on WebKit's developer extras for views built from this configuration.
			configuration.Preferences.SetValueForKey(NSObject.FromObject(true), new NSString("developerExtrasEnabled"));
			return configuration;
        }

		private static void SetupLocalResourcesHandler(WKWebViewConfiguration configuration)
		{
			var handler = new TimelineViewLocalResourcesUrlSchemeHandler();
			configuration.SetUrlSchemeHandler(handler, "pp365");
		}

		private static void SetupMessagingHelpers(WKWebViewConfiguration configuration)
		{
			// Injected at document start and into the main frame only, so the bridge exists before
			// page scripts run. HA_SendMessage posts the message as a JSON string to the handler
			// registered below under rdCommunicationManager, so the two names must match.
			var userScript = new WKUserScript(new NSString(@"
                    window.external = {
                        HA_SendMessage: message => {
                            window.webkit.messageHandlers.rdCommunicationManager.postMessage(JSON.stringify(message));
                        },

                        HA_RegisterMessageReceiver: callback => {
                            window.addEventListener('message', e => callback(e.data));
                        }
                    };
                "), WKUserScriptInjectionTime.AtDocumentStart, true);

			configuration.UserContentController.AddUserScript(userScript);
		}

        private static void SetupMessagesHandler(WKWebViewConfiguration configuration, TimelineScreenView reportDesignerView)
        {
            var handler = new TimelineViewWebMessageHandler(reportDesignerView);

            configuration.UserContentController.AddScriptMessageHandler(handler, "rdCommunicationManager");
        }
    }
}
