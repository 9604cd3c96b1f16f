/*
 * Owns a web view together with its dispatcher and CommunicationManager, and starts the view's
 * asynchronous initialization in the constructor. Navigate and PostWindowMessage queue work on the
 * dispatcher that first awaits that initialization, so calls made early are carried out once setup
 * has finished. Derived classes customize setup through the protected virtual hooks.
 */
using System.Threading.Tasks;
using Velvario.WebViewCommunication.Communication;
using System;

namespace Velvario.WebViewCommunication.WebView
{
    public abstract class WebViewManager
    {
        public readonly IWebView WebView;
        public readonly CommunicationManager CommunicationManager;
        public readonly Dispatcher WebViewDispatcher;

        readonly Task<bool> _WebViewInitializationTask;

        public WebViewManager(IWebView webView)
        {
            WebView = webView;
            WebViewDispatcher = webView.CreateWebViewDispatcher();
            // CommunicationManager subscribes to the view's messages in its own constructor, so
            // routing is active from this point on.
            CommunicationManager = new CommunicationManager(this);
            // Runs synchronously up to the first await that has not completed, so the virtual
            // hooks can run before a derived class's constructor body.
            _WebViewInitializationTask = InitializeWebView();
        }

        async Task<bool> InitializeWebView()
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

        void SetupEvents()
        {
        }

        public virtual void PostWindowMessage(string message)
        {
            // Not awaited: the message is sent later on the dispatcher thread, once initialization
            // has completed.
            WebViewDispatcher.InvokeAsync(async () =>
            {
                var isInitialized = await _WebViewInitializationTask;
                if (isInitialized) {
                    WebView.PostWindowMessage (message);
                } else {
                }
            });
        }

        public void Navigate(string url)
        {
            if (string.IsNullOrEmpty(url)) {
                throw new ArgumentNullException ("Argument 'url' cannot be null or empty!");
            }

            if (_WebViewInitializationTask == null) {
                throw new InvalidOperationException ("Web View initialization was not started!");
            }

            WebViewDispatcher.InvokeAsync(async () =>
            {
                var isInitialized = await _WebViewInitializationTask;
                if (isInitialized) {
                    WebView.Navigate (url);
                } else {
                }
            });
        }
    }
}
