/*
 * Represents the platform web view that WebViewManager drives: it supplies a dispatcher,
 * initializes asynchronously, navigates, exchanges window message strings with the page and
 * renders the page to PDF or PNG streams.
 */
using System;
using System.Threading.Tasks;
using System.IO;

namespace Velvario.WebViewCommunication.WebView
{
    public interface IWebView
    {
        bool IsInitialized { get; }

        WebViewManager InitializeWebViewManager();

        Dispatcher CreateWebViewDispatcher();

        Task Initialize();

        void Navigate(string url);

        void PostWindowMessage(string messageJson);

        event EventHandler<WindowMessageReceivedEventArgs> WindowMessageReceived;
		event EventHandler NavigationStarted;
		event EventHandler NavigationFinished;

		Task<Stream> PrintToPdfStream ();
		Task<Stream> ExportToPng (bool fullsize = true);
    }
}
