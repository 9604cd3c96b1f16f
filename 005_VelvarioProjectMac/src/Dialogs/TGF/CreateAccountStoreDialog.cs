/*
 * Shows a window that hosts the store create-account and sign-in web pages in an embedded WebKit
 * view, next to a billing-info web view unless the dialog is single-view, and closes once sign-in
 * cookies appear. WindowDidLoad builds the main view, the left web view, the optional right view
 * and a footer, then shows a spinner over them. URL filtering, back-button rules, a 30-second
 * navigation watchdog and failure telemetry sit next to a navigation delegate that is given this
 * dialog. Google sign-in opens an overlay that runs an external authentication session and then
 * loads the resulting token URL in the left view.
 */
using System;
using System.Linq;
using SolroTro.src;
using WebKit;
using Foundation;
using CoreGraphics;
using System.Threading.Tasks;
using AppKit;
using ValdeTra.src.support.Tracking;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ObjCRuntime;
using Velvario.ProjectMac.CustomViews.GoogleSignInControlOverlay;

namespace Velvario.ProjectMac.Dialogs.TGF
{
    /// <summary>
    /// Moves between two layouts: the split layout, with the web views inside _mainView above the
    /// footer, and a full-page sign-in layout. The left web view, _mainView, the back button and
    /// the Google overlay controller are the state that the layout, navigation and close methods
    /// share.
    /// </summary>
    public class CreateAccountStoreDialog : StoreEnforcementDialogBase
    {
        /// <summary>
        /// Width used instead of _dialogWidth when the app runs as the viewer, which shows only the
        /// left web view.
        /// </summary>
        private int _singleViewDialogWidth = 575;

        /// <summary>
        /// Default width is wide enough for the 555-point left view plus the 335-point right view
        /// (890 in total).
        /// </summary>
        private int _dialogWidth = 950;
        /// <summary>
        /// Starts true and is updated by the billing web page through the "optionSelected" script
        /// message. Its value is passed on to sign-in post-processing.
        /// </summary>
        private bool _isBusinessSelected = true;

        public MyDocument Document;

        private NSView _mainView;
        private NSView _leftView;
        private NSView _rightView;
        private FooterView _footerView;
        private WKWebView _leftWebView;
        private WKWebView _rightWebView;
        /// <summary>
        /// Single-shot timer created by StartNavigationTimeoutWatchdog. It is null whenever no
        /// watchdog is running.
        /// </summary>
        private NSTimer _navigationTimeoutTimer;
        /// <summary>
        /// Set by CompleteNavigationWatchdog, so a timer that still fires after completion does
        /// nothing.
        /// </summary>
        private bool _navigationCompleted;
        /// <summary>
        /// Guards against stacking alerts. It is set before the sheet is shown and cleared when the
        /// sheet ends or showing it fails.
        /// </summary>
        private bool _isShowingNavigationErrorMessage;
        /// <summary>
        /// The watchdog covers the whole navigation and is separate from the 12-second limit placed
        /// on each load request.
        /// </summary>
        private const double NavigationTimeoutSeconds = 30.0;
        private const double NavigationRequestTimeoutSeconds = 12.0;
        private static readonly NFloat FullPageSignInTopPadding = 12f;

        /// <summary>
        /// Holds a navigation id, start time, the first and latest URLs and a phase label. Its
        /// string members default to empty or "Unknown" rather than null.
        /// </summary>
        internal sealed class NavigationTelemetryState
        {
            public Guid NavigationId { get; set; }
            public DateTime StartedUtc { get; set; }
            public string InitialUrl { get; set; } = string.Empty;
            public string LastKnownUrl { get; set; } = string.Empty;
            public string Phase { get; set; } = "Unknown";
        }

        internal enum WebViewFailureType
        {
            Unknown,
            Cancelled,
            Timeout,
            CannotFindHost,
            CannotConnectToHost,
            SecureConnectionFailed,
            WebKitNavigationError
        }

        /// <summary>
        /// Constructor used by the native runtime when it creates the managed wrapper from an
        /// existing handle.
        /// </summary>
        public CreateAccountStoreDialog(nint handle) : base(handle)
        {
        }

        /// <summary>
        /// Builds each load request so that locally cached data is ignored and the request gives up
        /// after 12 seconds.
        /// </summary>
        private NSUrlRequest CreateNavigationRequest(string url)
        {
            return new NSUrlRequest(new NSUrl(url), NSUrlRequestCachePolicy.ReloadIgnoringLocalCacheData, NavigationRequestTimeoutSeconds);
        }

        /// <summary>
        /// Prefix test against the Apple-hosted sign-in host, ignoring case. Null or empty input
        /// returns false.
        /// </summary>
        public bool IsAppleHostedSignInUrl(string url)
        {
            return !string.IsNullOrEmpty(url)
                && url.StartsWith("https://appleid.apple.com", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// True for the Microsoft and LinkedIn sign-in prefixes and for Apple-hosted pages. These
        /// are the pages for which HideBack keeps the back button visible.
        /// </summary>
        public bool IsFullPageThirdPartySignInUrl(string url)
        {
            return !string.IsNullOrEmpty(url)
                && (url.StartsWith(TgfUrls.Portal.ThirdPartySignIn_Microsoft, StringComparison.OrdinalIgnoreCase)
                    || url.StartsWith(TgfUrls.Portal.ThirdPartySignIn_LinkedIn, StringComparison.OrdinalIgnoreCase)
                    || IsAppleHostedSignInUrl(url));
        }
        internal void SetBackButtonVisibility(bool hide = false)
        {
            BackButton.Hidden = hide;
        }

        /// <summary>
        /// A null URL becomes an empty string, so it matches neither the create-account nor the
        /// sign-in store prefix.
        /// </summary>
        internal bool IsInitialUrl(NSUrl url)
        {
            var urlString = url?.AbsoluteString ?? string.Empty;
            return urlString.StartsWith(TgfUrls.Portal.CreateAccountStore, StringComparison.OrdinalIgnoreCase)
                || urlString.StartsWith(TgfUrls.Portal.SignInStore, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns true when the back button should be hidden. Full-page third-party sign-in pages
        /// always keep it. Otherwise it is hidden when the web view is missing, has no history, or
        /// is on a start page.
        /// </summary>
        internal bool HideBack(NSUrl url)
        {
            var urlString = url?.AbsoluteString ?? string.Empty;
            if (IsFullPageThirdPartySignInUrl(urlString))
            {
                return false;
            }

            return _leftWebView == null || !_leftWebView.CanGoBack || IsInitialUrl(url);
        }
        /// <summary>
        /// Viewer builds use the 575-point width. The height is always 650, so the window is either
        /// 950x650 or 575x650.
        /// </summary>
        public CreateAccountStoreDialog()
        {
            IsSingleViewDialog = AppDelegate.IsProjectViewer;
            if (IsSingleViewDialog)
            {
                _dialogWidth = _singleViewDialogWidth;
            }
            Size = new CGSize(_dialogWidth, 650);
            
        }

        /// <summary>
        /// Checks run in order and the first match wins. Empty input is allowed. Google URLs are
        /// checked before any allow-list. The store list is matched by substring anywhere in the
        /// URL. On the portal host, a URL is allowed only if it starts with an AllowedUrls entry.
        /// Any other host is allowed.
        /// </summary>
        public bool IsAllowedUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
                return true;
            
            if (url.StartsWith(TgfUrls.Portal.ThirdPartySignIn_Google))
            {
                // A Google sign-in URL that does not start with the from-apps prefix is blocked
                // here, and the Google overlay is started as a side effect. Each such call opens a
                // new overlay.
                if (!url.StartsWith(TgfUrls.Portal.ThirdPartySignIn_GoogleFromApps))
                {
                    StartSignInWithGoogleExternalWebBrowser();
                    return false;
                }
                return true;
            }
            
            if (StoreAllowedUrls.Any(u => url.Contains(u)))
                return true;

            // allow the loading page after create account without sign in
            if (url.StartsWith(TgfUrls.Portal.TrialLoading) || url.StartsWith(TgfUrls.Portal.CreateAccountStore))
            {
                return true;
            }

            // Example: a portal URL that matches no AllowedUrls prefix is refused. The same path
            // on an unrelated host falls through and is allowed.
            if (url.StartsWith("https://www.portal-site.example") && !AllowedUrls.Any(u => url.StartsWith(u)))
                return false;

            return true;
        }

        public static void ShowCreateAccountStoreDialog()
        {
            var dialog = new CreateAccountStoreDialog();
            dialog.showDialog();
        }

        /// <summary>
        /// Combines two app flags. For example, a project-plan build sold in the store gives
        /// "HPM_STORE", and a non-store viewer gives "PVM".
        /// </summary>
        public string AppName => (AppDelegate.IsProjectPlan ? "HPM" : "PVM") + (AppDelegate.InStore ? "_STORE" : "");

        public string FromAppParam => "refApp=" + AppName;

        /// <summary>
        /// Start URL for the left web view, for example the create-account address followed by
        /// "?refApp=HPM_STORE".
        /// </summary>
        string CreateAccountStoreURL => TgfUrls.Portal.CreateAccountStore + "?refApp=" + AppName;


        /// <summary>
        /// Prefix allow-list used only for URLs on the portal host in IsAllowedUrl.
        /// </summary>
        public readonly string[] AllowedUrls = new[]
        {
            TgfUrls.Portal.ThirdPartySignIn_Apple,
            TgfUrls.Portal.ThirdPartySignIn_Google,
            TgfUrls.Portal.ThirdPartySignIn_GoogleFromApps,
            TgfUrls.Portal.ThirdPartySignIn_Microsoft,
            TgfUrls.Portal.ThirdPartySignIn_LinkedIn,
            TgfUrls.Portal.ThirdPartySignIn_EnterEmail,
            TgfUrls.Portal.TrialLoading,
            TgfUrls.Portal.CreateAccountStore,
            TgfUrls.Portal.SignInStore,
            TgfUrls.Portal.ThirdPartySignIn,
            TgfUrls.Portal.SignUpEnforcementStore,
            TgfUrls.Portal.SignInEnforcementStore
        };

        /// <summary>
        /// Matched with Contains rather than StartsWith, so these fragments are allowed wherever
        /// they appear in a URL.
        /// </summary>
        public readonly string[] StoreAllowedUrls = new[]
        {
            TgfUrls.Portal.ThirdPartySignIn,
            TgfUrls.Portal.SignUpEnforcementStore,
            TgfUrls.Portal.SignInEnforcementStore
        };
        
        /// <summary>
        /// Filled from the "UPSEmail" cookie by CheckEmailTokenCookies. An earlier value is kept if
        /// a later cookie read does not include it.
        /// </summary>
        public string Email
        {
            get; private set;
        }
        
        public string Token
        {
            get; private set;
        }
        
        /// <summary>
        /// Order matters here. _mainView must exist before the left, right and footer views add
        /// themselves to it. StartAnimation needs the left view and footer, and the right view
        /// unless single-view. The close button is re-stacked after _mainView is added so it stays
        /// on top.
        /// </summary>
        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            InitializeMainView();
            InitializeLeftView();
            if (!IsSingleViewDialog)
            {
                InitializeRightView();
            }
            InitializeFooterView();

            Window.ContentView.AddSubview(_mainView);

            CloseButton.Activated += (s, e) => OnClosePressed();

            EnsureCloseButtonOnTop();

            BackButton.Hidden = true;
            BackButton.Activated += (sender, e) => GoBack();

            StartAnimation();
            // Written to the WebKit default data store, which the web views share, before the
            // first page finishes loading.
            SetCookie("noHeaderFooter", "true", "www.portal-site.example");
            Tracking.Track_StoreEnforcement(Tracking.TrackStoreEnforcementAction.ShowStore);
        }

        /// <summary>
        /// Pins the close button 20 points from the top-right corner. Content bounds of 950x650 and
        /// a 30x30 button give an origin of (900, 600), since AppKit measures y from the bottom.
        /// Min-X and min-Y margins keep it there when the window resizes.
        /// </summary>
        public void EnsureCloseButtonOnTop()
        {
            var contentView = Window?.ContentView;
            if (contentView == null) return;

            // Ensure frame stays in a consistent location (top-right)
            var currentFrame = this.CloseButton.Frame;
            var bounds = contentView.Bounds;
            this.CloseButton.Frame = new CGRect(bounds.Width - currentFrame.Width - 20, bounds.Height - currentFrame.Height - 20, currentFrame.Width, currentFrame.Height);
            this.CloseButton.AutoresizingMask = NSViewResizingMask.MinXMargin | NSViewResizingMask.MinYMargin;

            // Keep it above the other views in z-order
            this.CloseButton.WantsLayer = true;
            var layer = this.CloseButton.Layer;
            if (layer != null)
                layer.ZPosition = 2000;

            // The button is removed and added again so it sits above views added later, such as
            // the Google overlay, which calls this method again.
            this.CloseButton.RemoveFromSuperview();
            contentView.AddSubview(this.CloseButton, NSWindowOrderingMode.Above, null);
            this.CloseButton.Hidden = false;
        }

        private void InitializeMainView()
        {
            // Height-sizable only, so the split layout keeps its fixed width when the window
            // grows.
            _mainView = new NSView
            {
                Frame = new CGRect(0, 0, _dialogWidth, Window.ContentView.Bounds.Height - marginTop - 10),
                AutoresizingMask = NSViewResizingMask.HeightSizable
            };
        }

        /// <summary>
        /// The request starts before the delegate is attached, but it runs asynchronously, so the
        /// delegate is already set when the navigation callbacks arrive.
        /// </summary>
        private void InitializeLeftView()
        {
            var config = new WKWebViewConfiguration();

            _leftWebView = new WKWebView(new CGRect(0, 0, 555,
                Window.Frame.Height - marginTop), config);

            _leftWebView.LoadRequest(this.CreateNavigationRequest(CreateAccountStoreURL));

            _leftWebView.AutoresizingMask = NSViewResizingMask.HeightSizable | NSViewResizingMask.WidthSizable;

            _leftWebView.NavigationDelegate = new WebViewNavigationDelegate(this);

            // Placed at y = 30 so it sits just above the 30-point footer at the bottom of
            // _mainView.
            _leftView = new NSView
            {
                Frame = new CGRect(0, 30, 555, Window.Frame.Height - marginTop),
                AutoresizingMask = NSViewResizingMask.HeightSizable | NSViewResizingMask.WidthSizable
            };

            _leftView.AddSubview(_leftWebView);
            _mainView.AddSubview(_leftView);
        }

        private void OnOptionSelected(bool isBusiness)
        {
            _isBusinessSelected = isBusiness;
        }

        /// <summary>
        /// Stops the watchdog first, so a pending timer cannot show an error on a closed window.
        /// Then it removes any Google overlay, records the close and closes the window. When
        /// subscription enforcement is on, sign-in is started again.
        /// </summary>
        public void OnClosePressed()
        {
            StopNavigationTimeoutWatchdog();

            if (_googleSignInController != null)
                DisposeGoogleSignIn();
            
            Tracking.Track_StoreEnforcement(Tracking.TrackStoreEnforcementAction.UserCloseStore);
            Close();

            if (AppDelegate.SubscriptionEnforcement)
            {
                UPSHelper.Instance.SignIn();
            }
        }

        /// <summary>
        /// Sets up the billing-info web view. The setup script is built with the current
        /// _isBusinessSelected value and injected at document start into the main frame only. The
        /// page reports later choices through the "optionSelected" handler.
        /// </summary>
        private void InitializeRightView()
        {
            var config = new WKWebViewConfiguration();

            var userContentController = new WKUserContentController();

            var script = new WKUserScript(new NSString(StoreBillingInfoHelper.GetBillingInfoSetupScript(_isBusinessSelected, false, false)),
                WKUserScriptInjectionTime.AtDocumentStart, true);
            userContentController.AddUserScript(script);

            userContentController.AddScriptMessageHandler(new ScriptMessageHandler(OnOptionSelected), "optionSelected");
            config.UserContentController = userContentController;

            _rightWebView = new WKWebView(new CGRect(0, 0, 335,
                Window.Frame.Height - marginTop), config);

            // The HTML is loaded from a string with an empty base URL, so it has no server origin
            // of its own.
            _rightWebView.LoadHtmlString(StoreBillingInfoHelper.LoadBillingInfoView(), new NSUrl(""));
            _rightWebView.AutoresizingMask = NSViewResizingMask.HeightSizable | NSViewResizingMask.WidthSizable;
            _rightView = new NSView
            {
                Frame = new CGRect(555, 30, 335, Window.Frame.Height - marginTop),
                AutoresizingMask = NSViewResizingMask.HeightSizable | NSViewResizingMask.WidthSizable
            };

            _rightView.AddSubview(_rightWebView);
            _mainView.AddSubview(_rightView);
        }

        /// <summary>
        /// Spans the full dialog width at y = 0. The web views sit above it at y = 30.
        /// </summary>
        private void InitializeFooterView()
        {
            CGRect viewFrame = new CGRect(0, 0, _dialogWidth, 30);
            _footerView = new FooterView(viewFrame, false, false, false);
            _mainView.AddSubview(_footerView);
        }

        /// <summary>
        /// Sizes the left view to the window width and the content height minus 50, hides the right
        /// column, and shows the back button. _mainView, which contains the left view, stays hidden
        /// until OnHandleNavigatingToNewFullPageSignin shows it again.
        /// </summary>
        public void OnHandleBeforeNavigatingToNewFullPageSignin()
        {
            var newFrame = new CGRect(0, 0, Size.Width, Window.ContentView.Frame.Height - 50);
            _leftView.Frame = newFrame;
            _leftWebView.Frame = newFrame;
            if (!IsSingleViewDialog)
            {
                _rightView.Hidden = true;
                _rightWebView.Hidden = true;
            }
            _mainView.Hidden = true;

            BackButton.Hidden = false;
        }

        /// <summary>
        /// Gives the left container the full-page frame and fills it with the web view from the
        /// container's own origin.
        /// </summary>
        public void UpdateWebviewPosition()
        {
            var newFrame = GetFullPageSignInFrame();
            _leftView.Frame = newFrame;
            _leftWebView.Frame = new CGRect(0, 0, newFrame.Width, newFrame.Height);
        }

        /// <summary>
        /// Uses _mainView's size, or the content bounds if that is zero, and then caps the height
        /// at the close button's y minus 12. Example: with a host of 950x600 and a close button at
        /// y = 560, the height becomes 548. Negative results become 0.
        /// </summary>
        private CGRect GetFullPageSignInFrame()
        {
            var viewportFrame = Window?.ContentView?.Bounds ?? CGRect.Empty;
            var hostBounds = _mainView?.Bounds ?? CGRect.Empty;
            var width = hostBounds.Width > 0 ? hostBounds.Width : viewportFrame.Width;
            var height = hostBounds.Height > 0 ? hostBounds.Height : viewportFrame.Height;

            if (CloseButton != null && viewportFrame.Height > 0)
            {
                var maxHeightAboveCloseButton = CloseButton.Frame.Y - FullPageSignInTopPadding;
                if (maxHeightAboveCloseButton < height)
                {
                    height = maxHeightAboveCloseButton;
                }
            }

            if (height < 0)
            {
                height = 0;
            }

            return new CGRect(0, 0, width, height);
        }

        /// <summary>
        /// Brings back the split layout: the back button is hidden, _mainView is shown, and the
        /// left view returns to y = 30 above the footer. Single-view dialogs use the 575-point
        /// width and skip the right column, which was never created.
        /// </summary>
        public void ShowAllComponentsIfGoBack()
        {
            BackButton.Hidden = true;
            _mainView.Hidden = false;
            if (IsSingleViewDialog)
            {
                _leftView.Frame =  new CGRect(0, 30, _singleViewDialogWidth,
                    Window.Frame.Height - marginTop);
                _leftWebView.Frame = new CGRect(0, 0, _singleViewDialogWidth,
                    Window.Frame.Height - marginTop);
                    
                return;
            }

            _leftView.Frame = new CGRect(0, 30, 555, Window.Frame.Height - marginTop);
            _leftWebView.Frame = new CGRect(0, 0, 555, Window.Frame.Height - marginTop);

            if (_rightView != null && _rightWebView != null)
            {
                _rightView.Hidden = false;
                _rightWebView.Hidden = false;
            }
        }

        public void OnHandleNavigatingToNewFullPageSignin()
        {
            _mainView.Hidden = false;
        }

        /// <summary>
        /// Spinner state. The base loading view is hidden, the activity indicator is shown, and the
        /// left view, footer and right column (when it exists) are hidden. StopAnimation reverses
        /// only the view visibility.
        /// </summary>
        public void StartAnimation()
        {
            HideLoading();

            ActivityIndicator.StartAnimation(null);
            ActivityIndicator.Hidden = false;
            if (!IsSingleViewDialog)
            {
                _rightView.Hidden = true;
            }
            
            _footerView.Hidden = _leftView.Hidden = true;
        }

        public void StopAnimation()
        {
            ActivityIndicator.StopAnimation(null);
            ActivityIndicator.Hidden = true;
            if (!IsSingleViewDialog)
            {
                _rightView.Hidden = false;
            }
            _footerView.Hidden = _leftView.Hidden = false;
        }

        /// <summary>
        /// Writes the cookie to the shared NSHttpCookieStorage, not to the WebKit data store that
        /// SetCookie uses.
        /// </summary>
        internal void SetNoHeaderFooterCookie()
        {
            var noHeaderFooterCookie = new NSHttpCookie(new NSDictionary(
                        NSHttpCookie.KeyName, new NSString("noHeaderFooter"),
                        NSHttpCookie.KeyValue, new NSString("true"),
                        NSHttpCookie.KeyPath, new NSString("/"),
                        NSHttpCookie.KeyDomain, new NSString("www.portal-site.example")));
            NSHttpCookieStorage.SharedStorage.SetCookie(noHeaderFooterCookie);
        }

        /// <summary>
        /// Calls a function that the loaded page itself must define. Any failure from the call is
        /// ignored.
        /// </summary>
        internal void RegisterElementsToFitFontSize()
        {
            try
            {
                _leftWebView?.EvaluateJavaScript("RegisterElementsToFitFontSize()", null);
            }
            catch (Exception)
            {
            }
        }

        internal void FitFontSizes()
        {
            try
            {
                _leftWebView?.EvaluateJavaScript("FitFontSizes()", null);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Maps an NSError to a category. Only five URL-loading codes are mapped, and other codes
        /// in that domain give Unknown. Either WebKit domain gives WebKitNavigationError, and a
        /// null error or any other domain gives Unknown.
        /// </summary>
        internal static WebViewFailureType GetFailureType(NSError error)
        {
            if (error == null)
                return WebViewFailureType.Unknown;

            var domain = error.Domain ?? string.Empty;
            var code = (long)error.Code;

            if (domain == "NSURLErrorDomain")
            {
                switch (code)
                {
                    case (long)NSUrlError.Cancelled:
                        return WebViewFailureType.Cancelled;
                    case (long)NSUrlError.TimedOut:
                        return WebViewFailureType.Timeout;
                    case (long)NSUrlError.CannotFindHost:
                        return WebViewFailureType.CannotFindHost;
                    case (long)NSUrlError.CannotConnectToHost:
                        return WebViewFailureType.CannotConnectToHost;
                    case (long)NSUrlError.SecureConnectionFailed:
                        return WebViewFailureType.SecureConnectionFailed;
                }
                return WebViewFailureType.Unknown;
            }

            if (domain == "WKErrorDomain" || domain == "WebKitErrorDomain")
            {
                return WebViewFailureType.WebKitNavigationError;
            }
            return WebViewFailureType.Unknown;
        }

        /// <summary>
        /// Sends one telemetry event with every field as a string. Any exception from building or
        /// sending it is reported as an error instead of being thrown to the caller.
        /// </summary>
        internal void TrackWebViewNavigationFailure(string phase, NSError error, string initialUrl, string lastKnownUrl, double elapsedMs)
        {
            try
            {
                string failingUrl = null;
                if (error?.UserInfo != null)
                {
                    // The failing URL is read from three error user-info keys in turn. The first
                    // one present wins.
                    failingUrl = error.UserInfo[new NSString("NSErrorFailingURLStringKey")]?.ToString()
                                 ?? error.UserInfo[new NSString("NSURLErrorFailingURLStringErrorKey")]?.ToString()
                                 ?? error.UserInfo[new NSString("NSErrorFailingURLKey")]?.ToString();
                }

                if (string.IsNullOrEmpty(failingUrl))
                {
                    // An empty lastKnownUrl is not null, so an empty string there is used instead
                    // of initialUrl.
                    failingUrl = lastKnownUrl ?? initialUrl ?? string.Empty;
                }

                // The watchdog passes no error, so its events are labelled Timeout with domain
                // "Watchdog" and code "0", and 30 seconds is reported as 30000 ms.
                var failureType = (error == null && phase == "WatchdogTimeout")
                    ? WebViewFailureType.Timeout
                    : GetFailureType(error);

                Tracking.TrackEvent("WKWebView_CreateAccountStore_NavigationFailure", new Dictionary<string, string>
                {
                    ["Dialog"] = nameof(CreateAccountStoreDialog),
                    ["ErrorDomain"] = error?.Domain ?? "Watchdog",
                    ["ErrorCode"] = error != null ? ((long)error.Code).ToString() : "0",
                    ["ErrorDescription"] = error?.LocalizedDescription ?? string.Empty,
                    ["FailingUrl"] = failingUrl,
                    ["InitialUrl"] = initialUrl ?? string.Empty,
                    ["LastKnownUrl"] = lastKnownUrl ?? string.Empty,
                    ["NavigationPhase"] = phase ?? string.Empty,
                    ["TimeElapsedMs"] = ((long)elapsedMs).ToString(),
                    ["TimestampUtc"] = DateTime.UtcNow.ToString("o"),
                    ["ErrorCategory"] = failureType.ToString()
                });
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }
        }

        internal void TrackWebViewNavigationSuccess(string phase, string initialUrl, string lastKnownUrl, double elapsedMs)
        {
            try
            {
                Tracking.TrackEvent("WKWebView_CreateAccountStore_NavigationSuccess", new Dictionary<string, string>
                {
                    ["Dialog"] = nameof(CreateAccountStoreDialog),
                    ["InitialUrl"] = initialUrl ?? string.Empty,
                    ["LastKnownUrl"] = lastKnownUrl ?? string.Empty,
                    ["NavigationPhase"] = phase ?? string.Empty,
                    ["TimeElapsedMs"] = ((long)elapsedMs).ToString(),
                    ["TimestampUtc"] = DateTime.UtcNow.ToString("o")
                });
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }
        }

        /// <summary>
        /// Any earlier timer is stopped first, so at most one watchdog runs at a time. The timer is
        /// scheduled once and is not repeated.
        /// </summary>
        internal void StartNavigationTimeoutWatchdog(string url)
        {
            StopNavigationTimeoutWatchdog();

            _navigationCompleted = false;
            _navigationTimeoutTimer = NSTimer.CreateScheduledTimer(NavigationTimeoutSeconds, _ =>
            {
                try
                {
                    if (_navigationCompleted)
                    {
                        return;
                    }

                    const WebViewFailureType failureType = WebViewFailureType.Timeout;
                    // The URL passed in is reported as the initial URL, and the web view's current
                    // URL as the last known one.
                    TrackWebViewNavigationFailure("WatchdogTimeout", null, url, _leftWebView?.Url?.AbsoluteString, NavigationTimeoutSeconds * 1000);
                    StopAnimation();
                    // Passing false shows the back button, so the user can leave the stalled page.
                    SetBackButtonVisibility(false);
                    ShowUserFriendlyNavigationError(failureType);
                }
                catch (Exception ex)
                {
                    Tracking.TrackError(ex);
                }
            });
        }

        /// <summary>
        /// Invalidate removes the timer from the run loop. Disposing it and clearing the field lets
        /// the next watchdog start fresh.
        /// </summary>
        private void StopNavigationTimeoutWatchdog()
        {
            if (_navigationTimeoutTimer != null)
            {
                _navigationTimeoutTimer.Invalidate();
                _navigationTimeoutTimer.Dispose();
                _navigationTimeoutTimer = null;
            }
        }

        /// <summary>
        /// The flag is set before the timer is stopped, so a tick already under way returns without
        /// reporting.
        /// </summary>
        internal void CompleteNavigationWatchdog()
        {
            _navigationCompleted = true;
            StopNavigationTimeoutWatchdog();
        }

        /// <summary>
        /// Only timeout, unreachable-host and failed-connection errors get a message. Every other
        /// category returns null, and no alert is shown for it.
        /// </summary>
        private static string GetUserFriendlyErrorMessage(WebViewFailureType type)
        {
            switch (type)
            {
                case WebViewFailureType.Timeout:
                case WebViewFailureType.CannotFindHost:
                case WebViewFailureType.CannotConnectToHost:
                    return "The sign-in page could not be reached. This may be caused by antivirus web protection, VPN, firewall, proxy, or corporate network restrictions. Please temporarily disable antivirus web protection or try signing in from a different network. If this issue persists please contact us at: contact@vendor-support.example.";
                case WebViewFailureType.SecureConnectionFailed:
                    return "Secure connection could not be established. This is often caused by antivirus web protection or corporate network restrictions. Please temporarily disable antivirus web protection or try signing in from a different network. If this issue persists please contact us at: contact@vendor-support.example.";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns early if an alert is already up or the category has no message. Otherwise it
        /// shows a warning sheet on the main thread, and the flag is cleared when the sheet ends.
        /// </summary>
        internal void ShowUserFriendlyNavigationError(WebViewFailureType failureType)
        {
            try
            {
                if (_isShowingNavigationErrorMessage)
                {
                    return;
                }

                var message = GetUserFriendlyErrorMessage(failureType);
                if (string.IsNullOrEmpty(message))
                {
                    return;
                }

                _isShowingNavigationErrorMessage = true;
                BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        SetBackButtonVisibility(false);
                        var alert = new NSAlert
                        {
                            AlertStyle = NSAlertStyle.Warning,
                            MessageText = "Sign in failed",
                            InformativeText = message
                        };
                        alert.AddButton("OK");
                        alert.BeginSheet(Window, (_) =>
                        {
                            _isShowingNavigationErrorMessage = false;
                        });
                    }
                    catch (Exception ex)
                    {
                        Tracking.TrackError(ex);
                        _isShowingNavigationErrorMessage = false;
                    }
                });
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
                _isShowingNavigationErrorMessage = false;
            }
        }

        /// <summary>
        /// Does nothing unless the base flag `running` is set. Both values must be non-empty before
        /// the dialog closes. The pair, together with the business choice, is then handed to
        /// post-processing.
        /// </summary>
        public void CheckEmailTokenCookies()
        {
            if (!running) return;
            WKWebsiteDataStore.DefaultDataStore.HttpCookieStore.GetAllCookies(cookies =>
            {
                // A cookie that is missing from this read leaves the earlier Email or Token value
                // in place.
                foreach (var cookie in cookies)
                {
                    if (cookie.Name == "UPSEmail")
                        Email = cookie.Value;
                    if (cookie.Name == "UPSToken")
                        Token = cookie.Value;
                }

                if (!string.IsNullOrEmpty(Email) && !string.IsNullOrEmpty(Token))
                {
                    Tracking.Track_StoreEnforcement(Tracking.TrackStoreEnforcementAction.SignInSignUpSuccess);
                    Close();
                    
                    UPSHelper.Instance.SignInSignUpStorePostProcessing(Email, Token, _isBusinessSelected,true, true);
                }
             
            });
        }
        
        public void SetCookie(string name, string value, string domain)
        {
           
            // Host-only cookie for the given domain with path "/" and cookie version 0.
            var cookieProperties = new NSMutableDictionary
            {
                [NSHttpCookie.KeyName] = new NSString(name),
                [NSHttpCookie.KeyValue] = new NSString(value),
                [NSHttpCookie.KeyDomain] = new NSString(domain),
                [NSHttpCookie.KeyPath] = new NSString("/"),
                [NSHttpCookie.KeyVersion] = new NSNumber(0)
            };

            var cookie = new NSHttpCookie(cookieProperties);
            
            WKWebsiteDataStore.DefaultDataStore.HttpCookieStore.SetCookie(cookie,  null);
        }

        GoogleSignInOverlayViewControllerController _googleSignInController;

        /// <summary>
        /// Hides the overlay before disposing of it, then shows _mainView again. It is safe to call
        /// when no overlay exists.
        /// </summary>
        private void DisposeGoogleSignIn()
        {
            if (_googleSignInController != null)
            {
                _googleSignInController.View.Hidden = true;
                _googleSignInController.Dispose();
                _googleSignInController = null;
            }
            _mainView.Hidden = false;
        }

        /// <summary>
        /// Picks one of three back actions. An open Google overlay is removed. On an Apple-hosted
        /// page, the split layout and spinner are restored and the start URL is reloaded instead of
        /// going back in history. Otherwise the web view goes back one history step.
        /// </summary>
        public void GoBack()
        {
            if (_googleSignInController != null)
                DisposeGoogleSignIn();
            else if (IsAppleHostedSignInUrl(_leftWebView?.Url?.AbsoluteString ?? string.Empty))
            {
                ShowAllComponentsIfGoBack();
                StartAnimation();
                _leftWebView?.LoadRequest(CreateNavigationRequest(CreateAccountStoreURL));
            }
            else
                _leftWebView?.GoBack();
        }


        /// <summary>
        /// Shows a centred overlay over the hidden _mainView, runs the external authentication
        /// session in the background, and returns to the main thread for every UI change.
        /// </summary>
        private void StartSignInWithGoogleExternalWebBrowser()
        {
            _googleSignInController = new GoogleSignInOverlayViewControllerController();
            _mainView.Hidden = true;

            var googleSignInView = _googleSignInController.View;

            // Centres the overlay in the dialog. For example, a 950x650 dialog with a 400x300 view
            // gives an origin of (275, 175).
            _googleSignInController.View.Frame = new CGRect(
                (Size.Width - googleSignInView.Frame.Width) / 2,
                (Size.Height - googleSignInView.Frame.Height) / 2,
                googleSignInView.Frame.Width,
                googleSignInView.Frame.Height);



            Window.ContentView.AddSubview(googleSignInView);

            EnsureCloseButtonOnTop();

            _ = Task.Run
            (
                async () =>
                {
                    var result = await _googleSignInController.GetAuthorizationResponseModelUsingASWebAuthSession("email", () =>
                    {
                        InvokeOnMainThread(() => { _googleSignInController?.SetLoadingMessage(); });
                    });
                    if (result != null)
                    {
                        // The id token is appended as a query parameter to the from-apps sign-in
                        // URL. IsAllowedUrl lets that prefix through.
                        var link = TgfUrls.Portal.ThirdPartySignIn_GoogleFromApps + "?idToken=" + result.IdToken;
                        InvokeOnMainThread(() =>
                        {
                            DisposeGoogleSignIn();
                            // Brings the app and window back to the front after the external
                            // session, then loads the link without the cache policy or timeout
                            // from CreateNavigationRequest.
                            NSApplication.SharedApplication.ActivateIgnoringOtherApps(true);
                            Window.MakeKeyAndOrderFront(this);
                            _leftWebView.LoadRequest(new NSUrlRequest(new NSUrl(link)));
                        });
                    }
                    else
                    {
                        // A null result goes through GoBack, which sees the overlay is still open
                        // and removes it.
                        InvokeOnMainThread(GoBack);
                    }
                }
            );
        }
    }
}
