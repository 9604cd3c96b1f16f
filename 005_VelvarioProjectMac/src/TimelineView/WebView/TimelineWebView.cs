/*
 * Lets the shared web-view communication code drive the timeline page. Navigate loads a URL and
 * PostWindowMessage sends a message into the page. WindowMessageReceived reports the messages the
 * page sends back through TimelineViewWebMessageHandler.
 */
using System;
using System.IO;
using CoreGraphics;
using Foundation;
using Velvario.ProjectMac.ReportDesigner.WebView;
using Velvario.WebViewCommunication.WebView;
using WebKit;

namespace Velvario.ProjectMac.TimelineView.WebView {

    public class TimelineWebView : WKWebView, IWebView {
        private TimelineViewWebViewManager WebViewManager;

        /// <summary>
        /// Always false; Initialize has no work and returns a completed task.
        /// </summary>
        public bool IsInitialized => false;

        public event EventHandler<WindowMessageReceivedEventArgs> WindowMessageReceived;
        public event EventHandler NavigationStarted;
        public event EventHandler NavigationFinished;

        public TimelineWebView(CGRect frame, WKWebViewConfiguration configuration) :
            base(frame, configuration) {

        }

        public Dispatcher CreateWebViewDispatcher() {
            return new WebViewDispatcher();
        }

        public System.Threading.Tasks.Task Initialize() {
            return System.Threading.Tasks.Task.CompletedTask;
        }

        /// <summary>
        /// The manager is kept in a field for the web view's lifetime and also returned to the
        /// caller.
        /// </summary>
        public WebViewManager InitializeWebViewManager() {
            WebViewManager = new TimelineViewWebViewManager(this);
            return WebViewManager;
        }

        public void Navigate(string url) {
            var request = new NSUrlRequest(new NSUrl(url));
            LoadRequest(request);
        }

        /// <summary>
        /// messageJson is pasted into the script as an expression, so it must be valid JavaScript
        /// such as a JSON object. The '*' target origin does not restrict delivery, and the null
        /// completion handler means script errors are not reported.
        /// </summary>
        public void PostWindowMessage(string messageJson) {
            EvaluateJavaScript("window.postMessage(" + messageJson + ", '*');", null);
        }

        internal void OnWindowMessageReceived(NSString message) {
            // The current page URL goes with the message, or an empty string before anything has
            // loaded.
            var args = new WindowMessageReceivedEventArgs(Url?.ToString() ?? "", message);

            WindowMessageReceived?.Invoke(this, args);
        }

        public System.Threading.Tasks.Task<Stream> PrintToPdfStream() {
            throw new NotSupportedException();
        }

        public System.Threading.Tasks.Task<Stream> ExportToPng(bool fullsize = true) {
            throw new NotSupportedException();
        }
    }
}
