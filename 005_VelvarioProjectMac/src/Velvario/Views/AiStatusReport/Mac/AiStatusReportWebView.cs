/*
 * Puts the AI status report page into a WKWebView behind IWebView. Script messages come in through
 * OnWindowMessageReceived and go out again as WindowMessageReceived, and replies go into the page
 * through PostWindowMessage. PrintHtmlToPdfAsync renders given HTML to PDF bytes in a second,
 * off-screen view, so the visible page is left as it is. PNG export and stream printing throw
 * NotSupportedException.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using CoreGraphics;
using Foundation;
using Velvario.ProjectMac.ReportDesigner.WebView;
using Velvario.WebViewCommunication.WebView;
using WebKit;

namespace Velvario.Views.AiStatusReport.Mac
{
    /// <summary>
    /// The web view of the AI status report screen; the page's messages come in through
    /// AiStatusReportMessageHandler.
    /// </summary>
    public class AiStatusReportWebView : WKWebView, IWebView
    {
        public bool IsInitialized => false;
        /// <summary>
        /// Holds the manager made by InitializeWebViewManager and stays null until that method is
        /// called.
        /// </summary>
        private AiStatusReportWebViewManager WebViewManager;

        public event EventHandler<WindowMessageReceivedEventArgs> WindowMessageReceived;
        public event EventHandler NavigationStarted;
        public event EventHandler NavigationFinished;

        public AiStatusReportWebView(CGRect frame, WKWebViewConfiguration configuration) : base(frame, configuration)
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
            WebViewManager = new AiStatusReportWebViewManager(this);
            return WebViewManager;
        }

        public void Navigate(string url)
        {
            LoadRequest(new NSUrlRequest(new NSUrl(url)));
        }

        public void PostWindowMessage(string messageJson)
        {
            // messageJson is put into the script as it stands, so it has to be a valid JavaScript
            // expression such as a JSON literal. The null completion handler drops the script's
            // result.
            EvaluateJavaScript("window.postMessage(" + messageJson + ", '*');", null);
        }

        public void OnWindowMessageReceived(string message)
        {
            // Passes the current URL with the message, or an empty string while no page has
            // loaded.
            WindowMessageReceived?.Invoke(this, new WindowMessageReceivedEventArgs(Url?.ToString() ?? "", message));
        }

        /// <summary>
        /// Lays the HTML out in a web view of this one's size, off screen, and returns it as PDF.
        /// </summary>
        public async Task<byte[]> PrintHtmlToPdfAsync(string htmlDocument)
        {
            // With RunContinuationsAsynchronously, the code after "await loaded.Task" is not run
            // inline inside the navigation delegate's callback.
            var loaded = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            using (var printView = new WKWebView(Bounds, new WKWebViewConfiguration()))
            {
                printView.NavigationDelegate = new PrintNavigationDelegate(loaded);
                // Passing this view's Url as the base URL lets relative references in the HTML
                // resolve the way they do for the page shown.
                printView.LoadHtmlString(htmlDocument, Url);
                // Waits for DidFinishNavigation. A failed load rethrows its
                // InvalidOperationException here, and the using block still disposes the print
                // view.
                await loaded.Task;

                using (var data = await printView.CreatePdfAsync(new WKPdfConfiguration()))
                {
                    // Returns null when CreatePdfAsync yields no data.
                    return data?.ToArray();
                }
            }
        }

        public Task<Stream> PrintToPdfStream()
        {
            throw new NotSupportedException();
        }

        public Task<Stream> ExportToPng(bool fullsize = true)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Completes the load task once. The TrySet calls ignore any later callback, so a finish
        /// that follows a failure, or the other way round, does not throw.
        /// </summary>
        sealed class PrintNavigationDelegate : WKNavigationDelegate
        {
            readonly TaskCompletionSource<bool> _loaded;

            public PrintNavigationDelegate(TaskCompletionSource<bool> loaded)
            {
                _loaded = loaded;
            }

            public override void DidFinishNavigation(WKWebView webView, WKNavigation navigation)
            {
                _loaded.TrySetResult(true);
            }

            public override void DidFailNavigation(WKWebView webView, WKNavigation navigation, NSError error)
            {
                _loaded.TrySetException(new InvalidOperationException(error?.LocalizedDescription));
            }

            public override void DidFailProvisionalNavigation(WKWebView webView, WKNavigation navigation, NSError error)
            {
                _loaded.TrySetException(new InvalidOperationException(error?.LocalizedDescription));
            }
        }
    }
}
