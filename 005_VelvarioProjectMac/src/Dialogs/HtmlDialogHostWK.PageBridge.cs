using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using AppKit;
using Foundation;
using Newtonsoft.Json;
using VelvarioUPS_LocalDialogs;
using WebKit;

namespace Velvario.ProjectMac.Dialogs
{
    public partial class HtmlDialogHostWK
    {
        /// <summary>
        /// Handlers of the page's elements by their id; a click on the element runs its handler.
        /// </summary>
        public readonly Dictionary<string, Action> ClickHandlersById = new Dictionary<string, Action>();

        bool _hideHeader;

        protected CustomBackgroundNSView BackgroundView => backgroundView;

        protected WKWebView WebView => webView;

        protected NSButton CloseButton => closeButton;

        protected WKWebView GetWebView()
        {
            return webView;
        }

        protected NSColor HeaderColor
        {
            get => backgroundView.backgroundColor;
            set => backgroundView.backgroundColor = value;
        }

        /// <summary>
        /// Hides the header's back and close buttons; the page then draws its own header.
        /// </summary>
        public bool HideHeader
        {
            get => _hideHeader;
            set
            {
                _hideHeader = value;
                ApplyHideHeader();
            }
        }

        void ApplyHideHeader()
        {
            if (closeButton == null)
                return;
            closeButton.Hidden = _hideHeader;
            if (_hideHeader)
                backButton.Hidden = true;
        }

        protected static string ReadHtmlFromVelvarioLocalDialogs(string file)
        {
            using (Stream s = typeof(UPSLocalDialogs).GetTypeInfo().Assembly.GetManifestResourceStream($"{nameof(VelvarioUPS_LocalDialogs)}.LocalDialogs." + file))
            {
                if (s == null)
                {
                    throw new InvalidOperationException($"Unable to load embedded html resource: {file}");
                }
                using (var reader = new StreamReader(s))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        void LoadHtml()
        {
            webView.LoadHtmlString(Html, new NSUrl("about:blank"));
        }

        /// <summary>
        /// Each registered element posts a click message with its id through the bridge.
        /// </summary>
        internal void RegisterClickHandlers()
        {
            foreach (var id in ClickHandlersById.Keys)
            {
                var jsId = JsonConvert.SerializeObject(id);
                webView.EvaluateJavaScript(
                    "(function() { var e = document.getElementById(" + jsId + "); if (e) { e.onclick = function() { " +
                    "window.webkit.messageHandlers.bridge.postMessage(JSON.stringify({ type: 'click', extra: " + jsId + " })); }; } })();",
                    null);
            }
        }

        internal void OnElementClicked(string id)
        {
            if (id != null && ClickHandlersById.TryGetValue(id, out var handler))
            {
                handler?.Invoke();
            }
        }

        /// <summary>
        /// A message the page posted to the window; true when it was handled here, false leaves it
        /// to the dialog's own handling.
        /// </summary>
        protected virtual bool OnWindowMessageReceived(NSDictionary message)
        {
            return false;
        }

        internal bool HandleWindowMessage(NSDictionary message)
        {
            return OnWindowMessageReceived(message);
        }

        protected async Task<string> CallJavascriptAsync(string script)
        {
            var result = await webView.EvaluateJavaScriptAsync(script);
            return result?.ToString();
        }

        /// <summary>
        /// Calls a function of the page with the arguments given as JSON values and returns its
        /// result as text.
        /// </summary>
        protected Task<string> CallJavascriptFunctionAsync(string functionName, params object[] args)
        {
            var arguments = string.Join(", ", args.Select(a => JsonConvert.SerializeObject(a)));
            return CallJavascriptAsync(functionName + "(" + arguments + ")");
        }

        protected Task<string> PostWindowMessageAsync(object message)
        {
            return CallJavascriptAsync("window.postMessage(" + JsonConvert.SerializeObject(message) + ", '*')");
        }
    }
}
