/*
 * Shows a strip whose content is an HTML page from an embedded resource, hosted in a WebView that
 * fills the view. Text, OptionsText, AlreadyPurchasedText, HideCloseButton and
 * ForceDisableAlreadyPurchased are only pushed into the page by script once loading finishes, so
 * they must be set before LoadInformation. After load, WarningBarWebViewDelegate makes each
 * element listed in ClickHandlersById navigate to its own id when clicked, then catches that
 * navigation at its start, stops it and runs the mapped C# action.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using SolroTro;
using WebKit;
using SolroTro.Funks;

namespace Velvario.ProjectMac
{
    public class WarningBar : NSView
    {
        public WebView webView;        
        public bool HideCloseButton;

        public event EventHandler OptionsClicked;
        public event EventHandler CloseClicked;

        /// <summary>
        /// Element id to handler; an id appears in both the injected onclick script and the URL
        /// match, so a new entry gets both.
        /// </summary>
        public readonly Dictionary<string, Action> ClickHandlersById = new Dictionary<string, Action>();

        private string m_Text = string.Empty;
        private string m_OptionsText = "Options";
        private string m_AlreadyPurchasedText = "Already Purchased?";
        public bool ForceDisableAlreadyPurchased = false;
        bool m_ShowAlreadyPurchased;

        public string Text
        {
            get =>  m_Text;
            set
            {
                m_Text = value;
            }
        }

        public string OptionsText
        {
            get => m_OptionsText;            
            set
            {
                m_OptionsText = value;
            }
        }

        public string AlreadyPurchasedText
        {
            get => m_AlreadyPurchasedText;
            set
            {
                m_AlreadyPurchasedText = value;
            }
        }

        public WarningBar(NativeHandle handle) : base(handle)
        {
            Initialize();
        }
        
        [Export("initWithCoder:")]
        public WarningBar(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// The frame is reset to the origin, keeping only its size.
        /// </summary>
        public WarningBar(CGRect frame) : base(frame)
        {
            Frame = new CGRect(0, 0, frame.Width, frame.Height);
            AutoresizingMask = NSViewResizingMask.HeightSizable | NSViewResizingMask.WidthSizable;

            Initialize();
        }

        void Initialize()
        {
            webView = new WebView(Frame);
            webView.AutoresizingMask = NSViewResizingMask.HeightSizable | NSViewResizingMask.WidthSizable;
            // The delegate keeps a reference to this bar so it can read ClickHandlersById and call
            // OnFinishedLoad.
            webView.FrameLoadDelegate = new WarningBarWebViewDelegate(this);
            AddSubview(webView);

            ClickHandlersById.Add("options-btn", OnOptionsClicked);
            ClickHandlersById.Add("close-btn", OnCloseClicked);
            ClickHandlersById.Add("TgfDlg_AlreadyPurchased", AlreadyPurchasedClick);

            m_ShowAlreadyPurchased = true;
        }
        public void LoadInformation()
        {                     
            // Loads the resource HTML with an empty base URL; the text fields are filled in later
            // by OnFinishedLoad.
            webView.MainFrame.LoadHtmlString(ReadHtmlFromProject(), new NSUrl(string.Empty));
        }

        void OnOptionsClicked()
        {
            OptionsClicked?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Reads the options label back from the page, so it only returns the current text after
        /// the page has loaded.
        /// </summary>
        public string GetOptionsText()
        {
            var text = webView.StringByEvaluatingJavaScriptFromString("document.getElementById('options-text').innerHTML;");            
            return text;
        }

        protected void OnCloseClicked()
        {
            CloseClicked?.Invoke(this, EventArgs.Empty);
        }

        void AlreadyPurchasedClick()
        {
            var link = ExternalFunkLinkBuilder.GetLink(326);
            MacUtils.OpenUrl(link);
        }

        /// <summary>
        /// The resource is read from the assembly that contains AccountClient, and its {trial-days}
        /// placeholder is replaced with AppDelegate.TrialDaysValue.
        /// </summary>
        static string ReadHtmlFromProject()
        {
            string html = null;
            using (var stream = typeof(AccountClient).GetTypeInfo().Assembly.GetManifestResourceStream("SolroTro.src.LocalDialogs.WarningBar.html"))
            using (var reader = new StreamReader(stream))
                html = reader.ReadToEnd();

            // надо "разметить" информацию
            html = html.Replace("{trial-days}", AppDelegate.TrialDaysValue.ToString());

            return html;
        }

        /// <summary>
        /// Values are put inside single-quoted script literals, so a null becomes empty and
        /// backslashes are escaped first, before the later replacements add their own. Example:
        /// It's becomes It\'s.
        /// </summary>
        static string EscapeForJs(string value)
        {
            if (value == null)
                return string.Empty;

            return value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        public void OnFinishedLoad(string url)
        {
            webView.StringByEvaluatingJavaScriptFromString("document.getElementById('TgfDlg_AlreadyPurchased').innerHTML='" + EscapeForJs(m_AlreadyPurchasedText) + "'");
            // The element is hidden when ForceDisableAlreadyPurchased is set or
            // m_ShowAlreadyPurchased is false; an empty style shows it.
            var display = ForceDisableAlreadyPurchased || !m_ShowAlreadyPurchased ? "display:none" : "";
            webView.StringByEvaluatingJavaScriptFromString("document.getElementById('TgfDlg_AlreadyPurchased').style='" + display + "'");            
            webView.StringByEvaluatingJavaScriptFromString("document.getElementById('bar-text').innerHTML='" + EscapeForJs(m_Text) + "'");
            webView.StringByEvaluatingJavaScriptFromString("document.getElementById('options-text').innerHTML='" + EscapeForJs(m_OptionsText) + "'");

            if (HideCloseButton)
                webView.StringByEvaluatingJavaScriptFromString("HideCloseBtn();");
            else
                webView.StringByEvaluatingJavaScriptFromString("ShowCloseBtn();");
        }
    }

    /// <summary>
    /// Turns page clicks into calls on the bar by watching navigations that the injected onclick
    /// scripts start.
    /// </summary>
    class WarningBarWebViewDelegate : WebFrameLoadDelegate
    {
        WarningBar barView;

        public WarningBarWebViewDelegate(WarningBar warningBar)
        {
            barView = warningBar;
        }

        public override void FinishedLoad(WebView sender, WebFrame forFrame)
        {
            // Each onclick sets window.location to the element's id, so a click starts a load
            // whose URL contains that id.
            foreach (var element in barView.ClickHandlersById)
            {
                sender.StringByEvaluatingJavaScriptFromString(
                    "document.getElementById('" 
                    + element.Key + "').onclick = function() { window.location = '" 
                    + element.Key + "';};");                
            }

            // Runs after the handlers are attached, so the texts are filled in on a page whose
            // buttons already respond.
            barView.OnFinishedLoad(sender.MainFrameUrl);
        }

        public override void StartedProvisionalLoad(WebView sender, WebFrame forFrame)
        {
            foreach (var element in barView.ClickHandlersById)
            {
                // Matches by substring on the main frame URL; only the first matching id in
                // ClickHandlersById is handled.
                if (sender.MainFrameUrl.Contains(element.Key))
                {
                    // Stopping the load keeps the bar on its page instead of navigating to the id.
                    forFrame.StopLoading();
                    element.Value?.Invoke();
                    break;
                }
            }
        }
    }
}
