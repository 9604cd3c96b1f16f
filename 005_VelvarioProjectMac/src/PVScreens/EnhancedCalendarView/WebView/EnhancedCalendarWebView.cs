/*
 * Adapts WKWebView to the IWebView interface used for page communication. Outgoing messages are
 * posted into the page with window.postMessage. Incoming ones arrive through
 * OnWindowMessageReceived, which EnhancedWebMessageHandler calls, and are raised as
 * WindowMessageReceived along with the current URL. InitializeWebViewManager creates an
 * EnhancedCalendarWebViewManager for this view and keeps it.
 */
using System.IO;
using Velvario.ProjectMac.ReportDesigner.WebView;
using Foundation;
using System.Threading.Tasks;
using Velvario.WebViewCommunication.WebView;
using System;
using CoreGraphics;
using AppKit;
using ValdeTra.src.support.Tracking;
using WebKit;

namespace Velvario.ProjectMac.PVScreens.EnhancedCalendarView.WebView
{
    public class EnhancedCalendarWebView : WKWebView, IWebView
    {
        public bool IsInitialized => false;
        private EnhancedCalendarWebViewManager WebViewManager;


        public event EventHandler<WindowMessageReceivedEventArgs> WindowMessageReceived;
        public event EventHandler NavigationStarted;
        public event EventHandler NavigationFinished;

        public EnhancedCalendarWebView(CGRect frame, WKWebViewConfiguration configuration) : base(frame, configuration)
        { }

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
            WebViewManager = new EnhancedCalendarWebViewManager(this);
            return WebViewManager;
        }

        public void Navigate(string url)
        {
            var request = new NSUrlRequest(new NSUrl(url));
            LoadRequest(request);
        }

        public void PostWindowMessage(string messageJson)
        {
            // The JSON is inserted into the script as is, so it must be a valid JavaScript
            // expression. For example, {"a":1} runs window.postMessage({"a":1}, '*'), which
            // reaches callbacks registered through HA_RegisterMessageReceiver.
            EvaluateJavaScript("window.postMessage(" + messageJson + ", '*');", null);
        }

        internal void OnWindowMessageReceived(NSString message)
        {
            // Uses an empty URL string when no page is loaded.
            var eventArgs = new WindowMessageReceivedEventArgs(this.Url?.ToString() ?? "", message);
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
