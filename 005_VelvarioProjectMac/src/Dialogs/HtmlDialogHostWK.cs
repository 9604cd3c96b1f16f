/*
 * Hosts a WKWebView inside a dialog window that shows either a remote URL or inline HTML, with a
 * header holding close and back buttons and a loading spinner. Navigation and UI delegates route
 * page events back into the controller: finished loads trigger tracking, font fitting and hiding
 * the spinner; disallowed or link-clicked URLs are opened externally; new-window requests open in
 * the system browser. For the UPS variant, an injected script forwards window postMessage events
 * to a native handler that sets flags on the controller or closes it. showDialog runs its own
 * modal session that keeps pumping until Close or windowWillClose clears the shared _running flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using VelvaRa;
using WebKit;
using Velvario.ProjectMac.VelvarioTracking;
using ValdeTra.src.support.Tracking;
using Tracking = ValdeTra.src.support.Tracking.Tracking;

namespace Velvario.ProjectMac.Dialogs
{
    [Register("HtmlDialogHostWK")]
    public partial class HtmlDialogHostWK : NSWindowController
    {
        /// <summary>
        /// Cookie sent on every URL navigation; NavigateToUrl always sets it to "true".
        /// </summary>
        private const string NoHeaderFooterCookie = "noHeaderFooter";

        /// <summary>
        /// An empty value makes AwakeFromNib fall back to Html, and if both are empty nothing is
        /// loaded.
        /// </summary>
        public string Url = string.Empty;
        /// <summary>
        /// Set by showDialog and read by the Size setter, so a resize before the dialog is shown
        /// only stores the value.
        /// </summary>
        public bool _windowIsShowing;
        public bool IsUPSDialog;
        public bool SetAuthCookies;
        /// <summary>
        /// Gates page-load tracking in OnFinishedLoad.
        /// </summary>
        protected bool HTrackEnable;

        public bool ShowChangePlan;
        /// <summary>
        /// When true, a blocked navigation leaves the loading spinner visible instead of hiding it.
        /// </summary>
        public bool ShowOnlyLoading;
        public bool SubscriptionWasCanceled;
        public string ChangePlanText;
        CGSize _size;
        public string Html;
        /// <summary>
        /// Height in points reserved above the web view for the header buttons.
        /// </summary>
        public const int HeaderSize = 44;
        /// <summary>
        /// When set, the next finished navigation closes the dialog instead of processing the page;
        /// NavigateToUrl resets it.
        /// </summary>
        public bool ForceClose;

        public HtmlDialogHostWK() : base("HtmlDialogHostWK")
        {
            Initialize();
        }

        public HtmlDialogHostWK(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public HtmlDialogHostWK(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public HtmlDialogHostWK(string url) : base("HtmlDialogHostWK")
        {
            Url = url;
        }

        void Initialize()
        {
        }

        /// <summary>
        /// Built from two app flags, for example "refApp=HPM_STORE" for a store build in plan mode
        /// or "refApp=PVM" when both flags are false.
        /// </summary>
        public static string FromAppParam
        {
            get { return "refApp=" + (AppDelegate.IsProjectPlan ? "HPM" : "PVM") + (AppDelegate.InStore ? "_STORE" : ""); }
        }

        protected CGSize Size
        {
            get => _size;
            set
            {
                _size = value;
                if (_windowIsShowing)
                {
                    // Applies the new size to the visible window right away.
                    RefreshWindowSize();
                }
            }
        }

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();

            Tracking.Track_DialogOpened(GetType().Name);
        }

        private bool _running;
        private nint _session;
        protected Action OnHideLoading;

        [Export("awakeFromNib")]
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            // Wires the header buttons, centres the spinner on Size, sizes the web view below the
            // header, installs delegates and then loads either Url or Html, with Url taking
            // priority.
            this.backButton.Image = MacUtils.loadImageFromBundle("Images/backButtonTGF.png");
            this.closeButton.Image = MacUtils.loadImageFromBundle("Images/closeButtonTGF.png");

            CGSize activityIndicatorSize = this.activityIndicator.Frame.Size;
            this.activityIndicator.Frame = new CGRect(
                new CGPoint(Size.Width / 2 - activityIndicatorSize.Width / 2,
                    Size.Height / 2 - activityIndicatorSize.Height / 2),
                activityIndicatorSize);

            this.activityIndicator.StartAnimation(this);
            this.backButton.Hidden = true;
            this.backgroundView.backgroundColor = NSColor.White;

            this.closeButton.Activated += (sender, e) => { OnClosePressed(); };
            this.backButton.Activated += (sender, e) => { OnBackPressed(); };


            // The web view fills the full width and everything but the top HeaderSize points of
            // the window.
            this.webView.Frame = new CGRect(new CGPoint(0, 0), new CGSize((nfloat) Window.Frame.Width, (nfloat) (Window.Frame.Height - HeaderSize)));

            this.webView.UIDelegate = new MYWKUIDelegate(this);
            this.webView.NavigationDelegate = new MyIWKNavigationDelegate(this);
            // The UPS variant gives the page the header area and installs a bridge so the page can
            // post messages to native code.
            if (IsUPSDialog)
            {
                ChangeWebViewFrameToRemoveHeader();

                // add function to receive message from JS
                var bridgeScript = new WKUserScript(new NSString(@"
                    (function() {
                        window.addEventListener('message', function(event) {
                            try {
                                if (window.webkit && window.webkit.messageHandlers && window.webkit.messageHandlers.bridge) {
                                    window.webkit.messageHandlers.bridge.postMessage(JSON.stringify(event.data));
                                }
                            } catch (e) {
                                console.error('Bridge error:', e);
                            }
                        });
                    })();"),
                    WKUserScriptInjectionTime.AtDocumentStart,
                    true
                );

                this.webView.Configuration.UserContentController.AddUserScript(bridgeScript);
                this.webView.Configuration.UserContentController.AddScriptMessageHandler(new ScriptMessageHandler(this), "bridge");
            }

            if (!String.IsNullOrEmpty(Url))
            {
                NavigateToUrl();
            }
            else if (!String.IsNullOrEmpty(Html))
            {
                LoadHtml();
            }
            // Runs whether or not any content was loaded.
            ApplyHideHeader();
        }

        // hide close button
        public void HideCloseButton()
        {
            this.closeButton.Hidden = true;
        }

        // show close button
        public void ShowCloseButton()
        {
            this.closeButton.Hidden = false;
        }

        /// <summary>
        /// Hiding or showing the web view always hides the spinner too.
        /// </summary>
        protected void HideWebView(bool hidden)
        {
            this.webView.Hidden = hidden;
            this.activityIndicator.Hidden = true;
        }

        public void ShowLoading()
        {
            this.activityIndicator.Hidden = false;
            activityIndicator.StartAnimation(this);
        }

        public virtual void OnClosePressed()
        {
            Close();
        }

        public virtual void OnBackPressed()
        {
            // Buttons route through these virtual methods so subclasses can replace the close and
            // back behaviour.
            this.webView.GoBack();
        }

        /// <summary>
        /// Cocoa frames grow from the bottom-left, so Y is shifted by the height change to keep the
        /// top edge fixed: Y=100, old height 600 and new height 500 give Y=200, leaving the top at
        /// 700.
        /// </summary>
        public void RefreshWindowSize()
        {
            Window.SetFrame(new CGRect(Window.Frame.X, Window.Frame.Y + Window.Frame.Height - Size.Height, Size.Width, Size.Height), true);
        }

        /// <summary>
        /// Centres the window on its screen (a 1440-wide screen and an 800-wide dialog give x=320),
        /// then blocks the caller in a modal session.
        /// </summary>
        public void showDialog()
        {
            _running = true;
            Window.SetFrame(new CGRect(Window.Screen.Frame.Width / 2 - Size.Width / 2, Window.Screen.Frame.Height / 2 - Size.Height / 2, Size.Width, Size.Height), true);
            _session = NSApplication.SharedApplication.BeginModalSession(Window);

            _windowIsShowing = true;
            // The loop keeps pumping the modal session until the window stops or closes the session.
            int result = (int)NSModalResponse.Continue;
            // Ends when _running goes false through Close or WindowWillClose, or when the session
            // returns a response other than Continue; each pass also runs the current run loop so
            // web view work and events get processed.
            while (_running && result == (int)NSModalResponse.Continue)
            {
                result = (int)NSApplication.SharedApplication.RunModalSession(_session);
                NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
            }

            // Always ends the session that was begun above, whichever way the loop exits.
            NSApplication.SharedApplication.EndModalSession(_session);
        }

        public void NavigateToUrl()
        {
            // Clears any pending close so the new page is processed normally when it finishes.
            ForceClose = false;
            var request = new NSUrlRequest(new NSUrl(Url));
            // Matching cookies are removed from the shared NSHttpCookieStorage, while the cookies
            // below are written to the web view's own cookie store.
            DeleteCookies(new List<string>()
            {
                "UPSEmail",
                "UPSToken",
                "ASP.NET_SessionId",
                "TrialStarted"
            });
            SetCookies(NoHeaderFooterCookie, "true");
            // Email and token cookies are only sent when the helper holds a token; otherwise only
            // the header flag cookie is set.
            if (UPSHelper.Instance.EmailToken != null)
            {
                SetCookies("UPSEmail", UPSHelper.Instance.Email);
                SetCookies("UPSToken", UPSHelper.Instance.Token);
            }
            webView.LoadRequest(request);
        }

        public void DeleteCookies(List<string> cookieNames)
        {
            // Matches by name alone, so a matching cookie is removed for every domain and path; an
            // empty list removes nothing.
            var cookiesToDelete = NSHttpCookieStorage.SharedStorage.Cookies
                .Where(c => cookieNames.Contains(c.Name));

            foreach (var cookie in cookiesToDelete)
            {
                NSHttpCookieStorage.SharedStorage.DeleteCookie(cookie);
            }
        }

        /// <summary>
        /// Writes one cookie with path "/" into the web view's data store under a dot-prefixed
        /// domain, so it applies to every path and subdomain of that domain; the store is updated
        /// asynchronously with no completion callback, and any exception is swallowed.
        /// </summary>
        public void SetCookies(string cookieName, string cookieValue)
        {
            try
            {
                using var storageDict = new NSMutableDictionary();
                storageDict.Add(NSHttpCookie.KeyName, new NSString(cookieName));
                storageDict.Add(NSHttpCookie.KeyValue, new NSString(cookieValue));
                storageDict.Add(NSHttpCookie.KeyPath, new NSString("/"));
                storageDict.Add(NSHttpCookie.KeyDomain, new NSString(".app-portal.example"));

                var cookie = NSHttpCookie.CookieFromProperties(storageDict);
                webView.Configuration.WebsiteDataStore.HttpCookieStore.SetCookie(cookie, null);
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Keeps the origin and grows the height by HeaderSize plus paddingTop, so the view extends
        /// over the header strip; with no padding a 556-point view becomes 600.
        /// </summary>
        public void ChangeWebViewFrameToRemoveHeader(int paddingTop = 0)
        {
            // remove header
            var frame = this.webView.Frame;
            this.webView.Frame = new CGRect(frame.X, frame.Y, frame.Width, frame.Height + HeaderSize + paddingTop);
        }

        public override void Close()
        {
            // Lets the showDialog loop exit after the window closes.
            _running = false;
            base.Close();
        }

        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            // StopModal is only sent on Monterey or later; on every version _running is cleared so
            // the showDialog loop stops.
            if (AppDelegate.IsMonterayOrHigher)
            {
                NSApplication.SharedApplication.StopModal();
            }

            _running = false;
        }

        public void BackToUps()
        {
            Close();
        }

        /// <summary>
        /// Base policy allows every URL; subclasses override it to make
        /// DidStartProvisionalNavigation block and open URLs externally.
        /// </summary>
        public virtual bool IsAllowedUrl(string url)
        {
            return true;
        }

        public void RefreshCanGoBack()
        {
            // The back button stays hidden after every finished load, whatever the history holds.
            this.backButton.Hidden = true;
        }

        /// <summary>
        /// Calls a page-defined JavaScript function; the result is ignored and any exception is
        /// swallowed, so pages without it simply do nothing.
        /// </summary>
        public void RegisterElementsToFitFontSize()
        {
            try
            {
                this.webView.EvaluateJavaScript("RegisterElementsToFitFontSize()", null);
            }
            catch (Exception e)
            {
            }
        }

        public void FitFontSizes()
        {
            try
            {
                this.webView.EvaluateJavaScript("FitFontSizes()", null);
            }
            catch (Exception e)
            {
            }
        }

        public void HideLoading()
        {
            // The subclass hook runs before the spinner is hidden.
            OnHideLoading?.Invoke();
            this.activityIndicator.Hidden = true;
            activityIndicator.StopAnimation(this);
        }

        // when the frame navigation started, but not allowed - return true if need to reload when navigation
        //  not allowed
        public virtual bool ReloadFrameIfNotAllowed()
        {
            return false;
        }

        /// <summary>
        /// Page loads are tracked only when HTrackEnable is set, with the class name and URL joined
        /// by an underscore as the label.
        /// </summary>
        public virtual void OnFinishedLoad(string url)
        {
            if (HTrackEnable)
            {
                HTrack.TrackEventWithUrl(HTrack.Events.HPM_HtmlDialog_PageLoaded, GetType().Name + "_" + url);
            }
        }

        [Outlet]
        private NSProgressIndicator activityIndicator { get; set; }

        [Outlet]
        private NSButton backButton { get; set; }

        [Outlet]
        private CustomBackgroundNSView backgroundView { get; set; }

        [Outlet]
        private NSButton closeButton { get; set; }

        [Outlet]
        private WKWebView webView { get; set; }

        private void ReleaseDesignerOutlets()
        {
            if (activityIndicator != null)
            {
                activityIndicator.Dispose();
                activityIndicator = null;
            }

            if (backButton != null)
            {
                backButton.Dispose();
                backButton = null;
            }

            if (backgroundView != null)
            {
                backgroundView.Dispose();
                backgroundView = null;
            }

            if (closeButton != null)
            {
                closeButton.Dispose();
                closeButton = null;
            }

            if (webView != null)
            {
                webView.Dispose();
                webView = null;
            }
        }
    }

    public class MYWKUIDelegate : WKUIDelegate
    {
        public MYWKUIDelegate(HtmlDialogHostWK d)
        {
        }

        /// <summary>
        /// Called when a page asks for a new window; the URL opens externally and returning null
        /// means no new web view is created.
        /// </summary>
        public override WKWebView CreateWebView(WKWebView webView, WKWebViewConfiguration configuration,
            WKNavigationAction navigationAction, WKWindowFeatures windowFeatures)
        {
            if (navigationAction.Request != null && navigationAction.Request.Url != null)
            {
                MacUtils.OpenUrl(navigationAction.Request.Url.ToString());
            }

            return null;
        }
    }

    public class MyIWKNavigationDelegate : WKNavigationDelegate
    {
        private HtmlDialogHostWK _dialog;

        public MyIWKNavigationDelegate(HtmlDialogHostWK d)
        {
            _dialog = d;
        }

        [Export("webView:didFinishNavigation:")]
        public override void DidFinishNavigation(WKWebView webView, WKNavigation navigation)
        {
            // A requested close takes precedence over all page processing and resets the flag so
            // it fires once.
            if (_dialog.ForceClose)
            {
                _dialog.ForceClose = false;
                _dialog.Close();
                return;
            }

            string url = webView.Url?.AbsoluteString;
            // Order matters: tracking, click handlers and font fitting run on the finished page
            // before the spinner is hidden last.
            _dialog.OnFinishedLoad(url);
            _dialog.RegisterClickHandlers();
            _dialog.RefreshCanGoBack();
            _dialog.RegisterElementsToFitFontSize();
            _dialog.FitFontSizes();
            _dialog.HideLoading();
        }

        [Export("webView:decidePolicyForNavigationAction:decisionHandler:")]
        public override void DecidePolicy(WKWebView webView, WKNavigationAction navigationAction,
            Action<WKNavigationActionPolicy> decisionHandler)
        {
            // User-clicked links open in the default browser and are cancelled here; every other
            // navigation type, such as form posts, reloads or script redirects, is allowed.
            if (navigationAction.NavigationType == WKNavigationType.LinkActivated)
            {
                NSWorkspace.SharedWorkspace.OpenUrl(navigationAction.Request.Url);
                decisionHandler(WKNavigationActionPolicy.Cancel);
            }
            else
            {
                decisionHandler(WKNavigationActionPolicy.Allow);
            }
        }

        [Export("webView:didStartProvisionalNavigation:")]
        public override void DidStartProvisionalNavigation(WKWebView webView, WKNavigation navigation)
        {
            string url = webView.Url?.AbsoluteString;
            // A URL ending with the marker suffix is opened externally without it, so
            // "page?x=1macnewtab" opens "page?x=1", and the in-dialog load is stopped.
            if (url.EndsWith("macnewtab"))
            {
                MacUtils.OpenUrl(url.Substring(0, url.Length - "macnewtab".Length));
                webView.StopLoading();
                _dialog.HideLoading();
                return;
            }

            string origUrl = webView.Url?.AbsoluteString;
            // For a disallowed URL, the Google third-party sign-in URL is not opened externally;
            // any other is, with the app parameter removed from ForgotPassword links.
            if (!_dialog.IsAllowedUrl(url))
            {
                if (!origUrl.StartsWith(SolroTro.src.TgfUrls.Portal.ThirdPartySignIn_Google))
                {
                    string urlToOpen = origUrl;
                    if (urlToOpen.Contains("ForgotPassword") && urlToOpen.Contains(HtmlDialogHost.FromAppParam))
                    {
                        urlToOpen = urlToOpen.Replace(HtmlDialogHost.FromAppParam, String.Empty);
                    }

                    MacUtils.OpenUrl(urlToOpen);
                }

                // The blocked load is always stopped; a subclass may ask for a reload to restore
                // the previous page.
                webView.StopLoading();
                if (_dialog.ReloadFrameIfNotAllowed())
                {
                    webView.Reload();
                }

                if (!_dialog.ShowOnlyLoading)
                {
                    _dialog.HideLoading();
                }

                return;
            }
        }

        public override void DidReceiveServerRedirectForProvisionalNavigation(WKWebView webView,
            WKNavigation navigation)
        {
            // A server redirect onto the portal root, compared case-insensitively, closes the
            // dialog through BackToUps.
            if (webView != null && webView.Url != null &&
                webView.Url.ToString().ToLower().StartsWith("https://www.app-portal.example/"))
            {
                _dialog?.BackToUps();
            }
        }
    }


    /// <summary>
    /// Receives the JSON strings sent by the injected bridge script and applies them to the owning
    /// dialog.
    /// </summary>
    public class ScriptMessageHandler : NSObject, IWKScriptMessageHandler
    {
        private HtmlDialogHostWK _parent;

        public ScriptMessageHandler(HtmlDialogHostWK parent)
        {
            _parent = parent;
        }

        [Export("userContentController:didReceiveScriptMessage:")]
        public void DidReceiveScriptMessage(WKUserContentController userContentController, WKScriptMessage message)
        {
            try
            {
                NSError err;
                // The message body is parsed as JSON and cast to a dictionary; a body that is not
                // a JSON object fails here and is caught below.
                var dict =
                    (NSDictionary)NSJsonSerialization.Deserialize(
                        NSData.FromString(message.Body?.ToString(), NSStringEncoding.UTF8), 0, out err);

                // The dialog gets first refusal; when HandleWindowMessage returns true, the
                // built-in types below are skipped.
                if (_parent.HandleWindowMessage(dict))
                {
                    return;
                }

                // The "type" entry selects the action and "extra" carries its argument; unknown
                // types are ignored.
                var msgType = dict["type"]?.ToString();
                var msgExtra = dict["extra"]?.ToString();
                if (msgType == "buttonCloseClicked")
                {
                    _parent.Close();
                }
                else if (msgType == "showChangePlan")
                {
                    _parent.ShowChangePlan = true;
                    _parent.ChangePlanText = msgExtra;
                }
                else if (msgType == "confirmCancel")
                {
                    _parent.SubscriptionWasCanceled = true;
                }
                else if (msgType == "click")
                {
                    _parent.OnElementClicked(msgExtra);
                }
            }
            catch (Exception e)
            {
                // Any failure is only written to the console, so a malformed message never reaches
                // the page or the dialog.
                Console.WriteLine("Failed to handle postMessage: " + e);
            }
        }
    }
}
