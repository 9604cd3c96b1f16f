/*
 * Wraps an IWebView and owns its dispatcher and CommunicationManager. The constructor starts
 * initialization at once and keeps the task. Navigate and PostWindowMessage queue dispatcher work
 * that first awaits that task, so early calls are delayed rather than lost. Subclasses customize
 * setup through the virtual hooks, which run in a fixed order after WebView.Initialize.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using CylaNex.Core;

namespace CylaNex.ReportDesigner.WebView
{
	public abstract class WebViewManager
	{
		public readonly IWebView WebView;
		public readonly Communication.CommunicationManager CommunicationManager;
		public readonly Dispatcher WebViewDispatcher;

		private readonly Task<bool> _WebViewInitializationTask;

		public WebViewManager(IWebView webView)
		{
			WebView = webView;

			// Created first because CommunicationManager and the queued Navigate and
			// PostWindowMessage work rely on it.
			WebViewDispatcher = webView.CreateWebViewDispatcher();

			CommunicationManager = new Communication.CommunicationManager(this);

			_WebViewInitializationTask = InitializeWebView();
		}

		private async Task<bool> InitializeWebView()
		{
			await WebView.Initialize();

			ApplyDefaultWebViewSettings();

			SetupWebResourceLoading();

			await SetupAgnosticWindowMessageProtocol();

			SetupEvents();

			return true;
		}

		protected virtual void ApplyDefaultWebViewSettings()
		{
           
		}

		protected virtual void SetupWebResourceLoading()
		{
            
		}

		protected virtual Task SetupAgnosticWindowMessageProtocol()
		{
			return Task.Run(() =>
			{

			});
		}
        
		private void SetupEvents()
		{

		}

		public void PostWindowMessage(string message)
		{
			// Returns as soon as the work is queued, before the message is delivered.
			WebViewDispatcher.InvokeAsync(async () =>
			{
				bool isInitialized = await _WebViewInitializationTask;

				if (isInitialized)
				{
					WebView.PostWindowMessage(message);
				}
				else
				{
					Debug.WriteLine("WebViewManager | Tried to PostWindowMessage, but the Web View is not initialized!");
				}
			});
		}

		public void Navigate(string url)
		{
			// Null or empty URLs are rejected synchronously, before anything is queued.
			if (string.IsNullOrEmpty(url))
			{
				throw new ArgumentNullException("Argument 'url' cannot be null or empty!");
			}

			if (_WebViewInitializationTask == null)
			{
				throw new InvalidOperationException("Web View initialization was not started!");
			}

			WebViewDispatcher.InvokeAsync(async () =>
			{
				bool isInitialized = await _WebViewInitializationTask;

				if (isInitialized)
				{
					WebView.Navigate(url);
				}
				else
				{
					Debug.WriteLine("WebViewManager | Tried to navigate to '" + url + "', but the Web View is not initialized!");
				}
			});
		}
	}
}
