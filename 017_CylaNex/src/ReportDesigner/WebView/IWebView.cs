/*
 * Platform web view that WebViewManager drives. It supplies a dispatcher and an async Initialize,
 * which the manager awaits before any Navigate or PostWindowMessage, and raises
 * WindowMessageReceived for CommunicationManager.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using CylaNex.Core;

namespace CylaNex.ReportDesigner.WebView
{
	public interface IWebView
	{
		bool IsInitialzed { get; }

		WebViewManager InitializeWebViewManager();

		Dispatcher CreateWebViewDispatcher();

		Task Initialize();

		void Navigate(String url);
		void PostWindowMessage(String messageJson);

		event EventHandler<WindowMessageReceivedEventArgs> WindowMessageReceived;
		event EventHandler NavigationStarted;
		event EventHandler NavigationFinished;

		Task<Stream> PrintToPdfStream();

		Task<Stream> ExportToPng(Boolean fullsize = true);
	}
}
