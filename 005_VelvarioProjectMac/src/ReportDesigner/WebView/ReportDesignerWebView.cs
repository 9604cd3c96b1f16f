/*
 * A WKWebView that implements IWebView for the shared web view communication layer. Outgoing
 * messages are posted into the page as window message events. Incoming ones arrive through
 * ReportDesignerWebMessageHandler and are raised again as WindowMessageReceived.
 */
using CoreGraphics;
using Foundation;
using Velvario.WebViewCommunication.WebView;
using System;
using System.IO;
using System.Threading.Tasks;
using WebKit;

namespace Velvario.ProjectMac.ReportDesigner.WebView
{
    public class ReportDesignerWebView : WKWebView, IWebView
    {
        private ReportDesignerWebViewManager WebViewManager;

        public bool IsInitialized => false;

        public event EventHandler<WindowMessageReceivedEventArgs> WindowMessageReceived;
        public event EventHandler NavigationStarted;
        public event EventHandler NavigationFinished;

        public ReportDesignerWebView(CGRect frame, WKWebViewConfiguration configuration)
            : base(frame, configuration)
        {
        }

        public Dispatcher CreateWebViewDispatcher()
        {
            return new WebViewDispatcher();
        }

        public Task Initialize()
        {
            return Task.CompletedTask;
        }

        public WebViewManager InitializeWebViewManager()
        {
            WebViewManager = new ReportDesignerWebViewManager(this);

            return WebViewManager;
        }

        /// <summary>
        /// URLs that use the pp365 scheme are answered from embedded resources by
        /// LocalResourcesUrlSchemeHandler.
        /// </summary>
        public void Navigate(string url)
        {
            var request = new NSUrlRequest(new NSUrl(url));

            base.LoadRequest(request);
        }

        public void PostWindowMessage(string messageJson)
        {
            // messageJson is inserted into the script text as it is, so it must be a valid
            // JavaScript expression; page code receives it through the listener registered by
            // HA_RegisterMessageReceiver.
            base.EvaluateJavaScript($"window.postMessage({messageJson}, '*');", null);
        }

        internal void OnWindowMessageReceived(NSString message)
        {
            // A page that has not loaded has a null Url, which becomes an empty source string.
            WindowMessageReceivedEventArgs eventArgs = new WindowMessageReceivedEventArgs(this.Url?.ToString() ?? "", message);
            WindowMessageReceived?.Invoke(this, eventArgs);
        }

        public Task<Stream> PrintToPdfStream()
        {
            throw new NotSupportedException();
        }

        public Task<Stream> ExportToPng(bool fullsize = true)
        {
            throw new NotSupportedException();
        }
    }
}
