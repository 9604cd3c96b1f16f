/*
 * Shows an HTML page or an HTML string in a window with a web view, close and back buttons and a
 * spinner, and runs that window as a modal session. AwakeFromNib wires the buttons, attaches
 * MyWebViewDelegate, prepares cookies and loads Url or Html. The delegate then calls back into the
 * host at the start and end of each load. When a load starts it sends "macnewtab" links and
 * disallowed URLs to MacUtils.OpenUrl and routes registered element ids to C# actions. When a load
 * finishes it pushes language strings and font fitting into the page. showDialog blocks in a loop
 * until Close or WindowWillClose clears the running flag. AwakeFromNib reads Url, Html, Size and
 * the flags, so set them before the nib awakes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using AppKit;
using CoreGraphics;
using Foundation;
using Velvario.ProjectMac.VelvarioTracking;

using ValdeTra.src.support;
using ValdeTra.src.support.Tracking;

using ObjCRuntime;
using SolroTro;
using WebKit;

using Newtonsoft.Json;
using System.Web;
using System.Runtime.InteropServices;

namespace Velvario.ProjectMac.Dialogs
{
    [Register("HtmlDialogHost")]
    public class HtmlDialogHost : NSWindowController
    {
        private const string NoHeaderFooterCookie = "noHeaderFooter";

        /// <summary>
        /// Set to true by showDialog once the modal session has begun; until then the Size setter
        /// only stores the value.
        /// </summary>
        public bool _windowIsShowing = false;

        public bool IsUPSDialog = false;

        /// <summary>
        /// Backing field for Size, which centers the spinner in AwakeFromNib and sizes the window
        /// in showDialog and RefreshWindowSize.
        /// </summary>
        private CGSize _size;

        /// <summary>
        /// When non-empty, AwakeFromNib loads this URL and ignores Html.
        /// </summary>
        public string Url = string.Empty;

        public string Html;

        /// <summary>
        /// Takes effect only if the helper's EmailToken is non-null, and only for the load started
        /// in AwakeFromNib.
        /// </summary>
        public bool SetAuthCookies = false;
        /// <summary>
        /// When true, AwakeFromNib routes the page's confirm and alert calls to sheets on this
        /// window.
        /// </summary>
        public bool AddUIRunJavaScriptConfirmationPanelEvent = false;
        public bool AddUIRunJavaScriptAlertPanel = false;

        /// <summary>
        /// Maps element ids to actions. After each load the element's onclick navigates to the id,
        /// and StartedProvisionalLoad catches any URL containing that id and runs the action
        /// instead of loading it.
        /// </summary>
        public readonly Dictionary<string, Action> ClickHandlersById = new Dictionary<string, Action>();

        public const int HeaderSize = 44;

        /// <summary>
        /// When true, open, close and page-loaded events are sent with the concrete type name.
        /// </summary>
        protected bool HTrackEnable = false;

        /// <summary>
        /// When true, a blocked URL leaves the spinner running.
        /// </summary>
        public bool ShowOnlyLoading = false;

        /// <summary>
        /// Handle from BeginModalSession; showDialog passes it back to RunModalSession and
        /// EndModalSession.
        /// </summary>
        private nint
            session;

        /// <summary>
        /// Loop condition for showDialog; Close and WindowWillClose clear it to end the modal loop.
        /// </summary>
        private bool running = false;

        /// <summary>
        /// Runs before the spinner is hidden on every HideLoading call, including the calls made by
        /// the delegate.
        /// </summary>
        protected Action OnHideLoading = null;

        public NSButton BackButton
        {
            get
            {
                return backButton;
            }
        }

        public HtmlDialogHost() : base("HtmlDialogHost")
        {
            Initialize();
        }

        public HtmlDialogHost(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public HtmlDialogHost(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Loads the same nib as the parameterless constructor; the Url stored here is what
        /// AwakeFromNib later requests.
        /// </summary>
        public HtmlDialogHost(string url) : base("HtmlDialogHost")
        {
            Url = url;
        }

        void Initialize()
        {
        }

        /// <summary>
        /// Examples: IsProjectPlan true and InStore false give "refApp=HPM"; IsProjectPlan false
        /// and InStore true give "refApp=PVM_STORE". The delegate strips this text from
        /// ForgotPassword links.
        /// </summary>
        public static string FromAppParam
        {
            get
            {
                return "refApp=" + (AppDelegate.IsProjectPlan ? "HPM" : "PVM") + (AppDelegate.InStore ? "_STORE" : "");
            }
        }

        protected CGSize Size
        {
            get
            {
                return _size;
            }
            // While the window is showing, a new size is applied at once; before that it waits for
            // showDialog.
            set
            {
                _size = value;
                if (_windowIsShowing)
                {
                    RefreshWindowSize();
                }
            }
        }

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();

            Tracking.Track_DialogOpened(GetType().Name);

            if (HTrackEnable)
            {
                HTrack.TrackEventWithUrl(HTrack.Events.HPM_HtmlDialog_Open, GetType().Name);
            }
        }

        [Export("awakeFromNib")]
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            backButton.Image = MacUtils.loadImageFromBundle("Images/backButtonTGF.png");
            closeButton.Image = MacUtils.loadImageFromBundle("Images/closeButtonTGF.png");

            //loading
            var loadingFrameSize = activityIndicator.Frame.Size;
            // Centers the spinner in Size. With Size 600x400 and a 32x32 spinner, the origin is
            // (284,184). If Size is still zero, the origin becomes (-16,-16).
            activityIndicator.Frame = new CGRect(new CGPoint(Size.Width / 2 - loadingFrameSize.Width / 2, Size.Height / 2 - loadingFrameSize.Height / 2), loadingFrameSize);
            activityIndicator.StartAnimation(this);
            backButton.Hidden = true;

            backgroundView.backgroundColor = NSColor.White;

            closeButton.Activated += (sender, e) =>
            {
                OnClosePressed();
            };

            backButton.Activated += (sender, e) =>
            {
                OnBackPressed();
            };

            // The delegate keeps a reference to this dialog and drives all load callbacks,
            // including spinner hiding.
            webView.FrameLoadDelegate = new MyWebViewDelegate(this);

            if (!String.IsNullOrEmpty(Url))
            {
                // These cookies are removed first, so the email and token reach the page only when
                // SetAuthCookies re-adds them below.
                this.DeleteCookies(new List<string> { "UPSEmail", "UPSToken", "ASP.NET_SessionId", "TrialStarted" });

                this.SetCookie(NoHeaderFooterCookie, "true");
                var headerFooterCookie = new NSHttpCookie(NoHeaderFooterCookie, "true", "/", "www.planner-vendor.example");
                NSHttpCookieStorage.SharedStorage.SetCookie(headerFooterCookie);

                // The request is built before the auth cookies are written, but cookies are read
                // from shared storage when the load starts, so they still apply.
                NSUrlRequest nsUrlRequest = new NSUrlRequest(new NSUrl(Url));

                if (SetAuthCookies && UPSHelper.Instance.EmailToken != null)
                {
                    SetCookie("UPSEmail", UPSHelper.Instance.Email);
                    SetCookie("UPSToken", UPSHelper.Instance.Token);
                }

                webView.MainFrame.LoadRequest(nsUrlRequest);
            }
            else if (!String.IsNullOrEmpty(Html))
            {
                if (SetAuthCookies && UPSHelper.Instance.EmailToken != null)
                {
                    SetCookie("UPSEmail", UPSHelper.Instance.Email);
                    SetCookie("UPSToken", UPSHelper.Instance.Token);
                }

                // Html is used only when Url is empty. On this path no cookies are deleted and the
                // header cookie is not set.
                webView.MainFrame.LoadHtmlString(Html, new NSUrl(Url));
            }
            if (AddUIRunJavaScriptConfirmationPanelEvent)
            {
                // The page's confirm() gets true only for the first button, "Yes". "No" or any
                // other response gives false.
                webView.UIRunJavaScriptConfirmationPanel += (
                    WebView sender,
                    string withMessage,
                    WebFrame initiatedByFrame
                ) =>
                {
                    var alert = new NSAlert()
                    {
                        MessageText = withMessage
                    };
                    alert.AddButton("Yes");
                    alert.AddButton("No");

                    // Blocks until the user answers the sheet.
                    var response = alert.RunSheetModal(Window);

                    if (response == (int)NSAlertButtonReturn.First)
                        return true;
                    return false;
                };
            }
            if (AddUIRunJavaScriptAlertPanel)
            {
                // A single-button alert whose result is ignored. The page resumes once it is
                // dismissed.
                webView.UIRunJavaScriptAlertPanelMessage += (object sender, WebViewJavaScriptFrameEventArgs e) =>
                 {
                     var alert = new NSAlert()
                     {
                         MessageText = e.WithMessage
                     };
                     alert.AddButton("Yes");
                     alert.RunSheetModal(Window);
                 };
            }
        }

        public void HideCloseButton()
        {
            closeButton.Hidden = true;
        }
        public void ShowCloseButton()
        {
            closeButton.Hidden = false;
        }

        /// <summary>
        /// Grows the web view's height without moving its origin. For example, a height of 500 with
        /// paddingTop 6 becomes 550, and each further call adds the same amount again.
        /// </summary>
        public void ChangeWebViewFrameToRemoveHeader(int paddingTop = 0)
        {
            var f = webView.Frame;
            webView.Frame = new CGRect(f.X, f.Y, f.Width, f.Height + HeaderSize + paddingTop);
        }

        /// <summary>
        /// Returns an empty string when the web view outlet is not connected, for example after
        /// ReleaseDesignerOutlets.
        /// </summary>
        public string CallJavascript(string script)
        {
            if (webView != null)
            {
                return this.webView.StringByEvaluatingJavaScriptFromString(script);
            }
            return string.Empty;

        }

        /// <summary>
        /// The id is escaped for a single-quoted JavaScript literal, so quotes in it cannot end the
        /// string.
        /// </summary>
        public string GetValueFromInputById(string inputId)
        {
            return webView.StringByEvaluatingJavaScriptFromString($"document.getElementById('{HttpUtility.JavaScriptStringEncode(inputId)}').value");
        }

        public void SetInputValueById(string inputId, string value)
        {
            webView.StringByEvaluatingJavaScriptFromString($"document.getElementById('{HttpUtility.JavaScriptStringEncode(inputId)}').value='{HttpUtility.JavaScriptStringEncode(value)}'");
        }

        /// <summary>
        /// Any exception is swallowed so it cannot break the finished-load sequence in
        /// MyWebViewDelegate.
        /// </summary>
        public void RegisterElementsToFitFontSize()
        {
            try
            {
                webView.StringByEvaluatingJavaScriptFromString("RegisterElementsToFitFontSize()");
            }
            catch (Exception)
            {
                //ignore
            }
        }

        public void FitFontSizes()
        {
            try
            {
                webView.StringByEvaluatingJavaScriptFromString("FitFontSizes()");
            }
            catch(Exception)
            {
                //ignore
            }
        }

        /// <summary>
        /// Close clears running, which ends the showDialog loop on its next turn.
        /// </summary>
        public virtual void OnClosePressed()
        {
            Close();
        }

        /// <summary>
        /// The resulting load finishes through the delegate, which then recomputes back-button
        /// visibility.
        /// </summary>
        public virtual void OnBackPressed()
        {
            webView.GoBack();
        }

        public void RefreshCanGoBack()
        {
            backButton.Hidden = !webView.CanGoBack();
        }
        public void ShowBackButton(bool show)
        {
            backButton.Hidden = !show;
        }

        /// <summary>
        /// Keeps the top edge fixed: y becomes oldY + oldHeight - newHeight. For example, y 100 and
        /// height 400 resized to 500 give y 0, so the top stays at 500.
        /// </summary>
        public void RefreshWindowSize()
        {
            this.Window.SetFrame(new CGRect(Window.Frame.X, Window.Frame.Y + Window.Frame.Height - Size.Height, Size.Width, Size.Height), true);
        }

        /// <summary>
        /// Reads an embedded resource from the assembly that contains AccountClient. For example,
        /// "Welcome.html" becomes the resource "SolroTro.src.LocalDialogs.Welcome.html".
        /// </summary>
        protected static string ReadHtmlFromProject(string file)
        {
            var result = (string)null;
            using (var stream = typeof(AccountClient).GetTypeInfo().Assembly.GetManifestResourceStream("SolroTro.src.LocalDialogs." + file))
            {
                using (var sr = new StreamReader(stream))
                {
                    result = sr.ReadToEnd();
                }
            }
            return result;
        }

        /// <summary>
        /// Blocks the caller until the dialog closes, but keeps processing events for the modal
        /// window.
        /// </summary>
        public void showDialog()
        {
            if (this is TGF.GetStartedDialog)
            {
                HTrack.TrackEvent(HTrack.Events.HPM_GetStarted_Open);
            }
            running = true;
            // Centers on the screen's size; for example, screen width 1440 and Size width 600 give
            // x 420.
            this.Window.SetFrame(new CoreGraphics.CGRect(this.Window.Screen.Frame.Width / 2 - this.Size.Width / 2, this.Window.Screen.Frame.Height / 2 - this.Size.Height / 2, this.Size.Width, this.Size.Height), true);
            this.session = NSApplication.SharedApplication.BeginModalSession(this.Window);
            _windowIsShowing = true;
            var response = (int)NSRunResponse.Continues;
            // The loop stops when running is cleared or RunModalSession reports anything other
            // than Continues, such as after StopModal.
            while (running && response == (int)NSRunResponse.Continues)
            {
                response = (int)NSApplication.SharedApplication.RunModalSession(this.session);
                // Waits for the next run-loop input instead of spinning the loop at full speed.
                NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
            }
            NSApplication.SharedApplication.EndModalSession(session);
        }

        /// <summary>
        /// Clears the flag first so the modal loop exits even if closing raises further window
        /// callbacks.
        /// </summary>
        public override void Close()
        {
            this.running = false;
            if (HTrackEnable)
            {
                HTrack.TrackEventWithUrl(HTrack.Events.HPM_HtmlDialog_Close, GetType().Name);
            }
            base.Close();
        }
        /// <summary>
        /// Also covers windows closed by other routes than Close. StopModal ends the session
        /// response, and clearing running ends the loop.
        /// </summary>
        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            NSApplication.SharedApplication.StopModal();
            this.running = false;
        }

        public void ShowLoading()
        {
            activityIndicator.Hidden = false;
            activityIndicator.StartAnimation(this);
        }

        public void HideLoading()
        {
            OnHideLoading?.Invoke();
            activityIndicator.Hidden = true;
            activityIndicator.StopAnimation(this);
        }

        /// <summary>
        /// The spinner is hidden for either argument, but it is not stopped.
        /// </summary>
        protected void HideWebView(bool hidden)
        {
            webView.Hidden = hidden;
            activityIndicator.Hidden = true;
        }

        /// <summary>
        /// Unlike AwakeFromNib, this sets or clears no cookies before loading.
        /// </summary>
        protected void LoadUrl(string url)
        {
            webView.MainFrame.LoadRequest(new NSUrlRequest(new NSUrl(url)));
        }

        /// <summary>
        /// The delegate calls this after the language strings are set and before font fitting.
        /// Overrides should call base to keep the page-loaded tracking.
        /// </summary>
        public virtual void OnFinishedLoad(string url)
        {
            if (HTrackEnable)
            {
                HTrack.TrackEventWithUrl(HTrack.Events.HPM_HtmlDialog_PageLoaded, GetType().Name + "_" + url);
            }
        }

        /// <summary>
        /// Called by SetLangStrings just before the strings are pushed. This is the place for
        /// SetPlaceholder calls.
        /// </summary>
        public virtual void OnPreparePlaceholders()
        {
            //override
        }

        /// <summary>
        /// Reached only when the URL is allowed and no click-handler id matched it.
        /// </summary>
        public virtual void StartedProvisionalLoad(string url)
        {
            //override
        }

        /// <summary>
        /// The default keeps every navigation inside the web view.
        /// </summary>
        public virtual bool IsAllowedUrl(string url)
        {
            return true;
        }

        public virtual bool ShouldSetBackOldUrlIfUrlIsNotAllowed()
        {
            return false;
        }

        public virtual bool ReloadFrameIfNotAllowed()
        {
            return false;
        }

        /// <summary>
        /// Always scoped to one fixed domain with path "/", whatever page is loaded.
        /// </summary>
        public void SetCookie(string cookieName, string cookieValue)
        {
            var headerFooterCookie = new NSHttpCookie(cookieName, cookieValue, "/", "www.planner-vendor.example");
            NSHttpCookieStorage.SharedStorage.SetCookie(headerFooterCookie);
        }

        /// <summary>
        /// Matches by name alone across every domain in shared storage; the first match wins.
        /// </summary>
        public bool IsCookieSet(string cookieName)
        {
            var cookie = NSHttpCookieStorage.SharedStorage.Cookies.FirstOrDefault(c => c.Name == cookieName);

            return cookie != null;
        }

        public string GetCookieValue(string cookieName)
        {
            var cookie = NSHttpCookieStorage.SharedStorage.Cookies.FirstOrDefault(c => c.Name == cookieName);

            if (cookie == null)
            {
                return null;
            }

            return cookie.Value;
        }

        /// <summary>
        /// Deletes every cookie whose name is listed, whatever its domain.
        /// </summary>
        public void DeleteCookies(List<string> cookieNames)
        {
            foreach (var mcookie in NSHttpCookieStorage.SharedStorage.Cookies.Where(c => cookieNames.Contains(c.Name)))
            {
                NSHttpCookieStorage.SharedStorage.DeleteCookie(mcookie);
            }
        }

        /// <summary>
        /// Both arguments are escaped for double-quoted JavaScript literals.
        /// </summary>
        protected void SetPlaceholder(string placeholder, string value)
        {
            CallJavascript($"SetPlaceholderValue(\"{HttpUtility.JavaScriptStringEncode(placeholder)}\", \"{HttpUtility.JavaScriptStringEncode(value)}\")");
        }

        /// <summary>
        /// For example, key "title" with value "Join {team-name}" and team name "Blue" gives
        /// [{"name":"title","value":"Join Blue"}]. Any exception yields "[]".
        /// </summary>
        public static string LangKeysAsJsonString()
        {
            try
            {
                return JsonConvert.SerializeObject(
                    AppDelegate.lang
                    .GetTgfDialogStringKeys()
                    .Select(pair => new { name = pair.Key, value = pair.Value.Replace("{team-name}", UPSHelper.Instance.TeamName) })
                    .ToList()
                );
            }
            catch (Exception)
            {
                return "[]";
            }
        }

        public void SetLangStrings()
        {
            try
            {
                OnPreparePlaceholders();
                // The JSON is passed as an escaped string literal, so the page receives text
                // rather than an object.
                CallJavascript($"Lang_SetStrings(\"{HttpUtility.JavaScriptStringEncode(LangKeysAsJsonString())}\")");
            }
            catch (Exception)
            {
                //ignore
            }
        }

        /// <summary>
        /// Discards the result and, unlike CallJavascript, does not check for a null web view.
        /// </summary>
        protected void RunCustomJs(string script)
        {
            this.webView.StringByEvaluatingJavaScriptFromString(script);
        }

        [Outlet]
        NSProgressIndicator activityIndicator { get; set; }

        [Outlet]
        NSButton backButton { get; set; }

        [Outlet]
        CustomBackgroundNSView backgroundView { get; set; }

        [Outlet]
        NSButton closeButton { get; set; }

        [Outlet]
        WebView webView { get; set; }

        /// <summary>
        /// Disposes each connected outlet and nulls it. Afterwards CallJavascript returns an empty
        /// string.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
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

            if (activityIndicator != null)
            {
                activityIndicator.Dispose();
                activityIndicator = null;
            }
        }
    }

    internal class MyWebViewDelegate : WebFrameLoadDelegate
    {
        private HtmlDialogHost dialog;

        /// <summary>
        /// Main-frame URL of the last finished load. Blocked navigations restore it.
        /// </summary>
        string oldUrl = string.Empty;

        public MyWebViewDelegate(HtmlDialogHost webWindow)
        {
            this.dialog = webWindow;
        }

        public override void FinishedLoad(WebView sender, WebFrame forFrame)
        {
            // For example, id "btnSave" makes a click navigate to "btnSave". The resulting URL
            // contains the key and is caught in StartedProvisionalLoad.
            foreach (var myVar in this.dialog.ClickHandlersById)
            {
                sender.StringByEvaluatingJavaScriptFromString(
                    "document.getElementById('" + myVar.Key + "').onclick = " +
                    "function() { window.location = '" + myVar.Key + "';}" +
                    ";");
            }

            //launch new tab bugfix from tgf dialog scheduled reports
            var js = "var allLinks = document.getElementsByTagName('a'); " +
                "if (allLinks) {" +
                   "var i;" +
                   "for (i=0; i<allLinks.length; i++) {" +
                      "var link = allLinks[i];" +
                      "var target = link.getAttribute('target'); " +
                      "if (target && target == '_blank') {" +
                         "link.setAttribute('target','_self');" +
                         "link.href = link.href+'macnewtab';" +
                      "}" +
                   "}" +
                "}";
            // Turns every _blank link into a same-frame link with "macnewtab" appended, such as
            // "/report" becoming "/reportmacnewtab". StartedProvisionalLoad strips the suffix and
            // opens the link externally.
            sender.StringByEvaluatingJavaScriptFromString(js);

            dialog.RefreshCanGoBack();

            // Strings are set before OnFinishedLoad so overrides see translated text. Font fitting
            // runs after, on the final text, and the spinner is hidden last.
            dialog.SetLangStrings();
            dialog.RegisterElementsToFitFontSize();

            dialog.OnFinishedLoad(sender.MainFrameUrl);

            dialog.FitFontSizes();

            dialog.HideLoading();

            oldUrl = sender.MainFrameUrl;
        }

        /// <summary>
        /// Checks run in order: macnewtab links, the preview exception, disallowed URLs,
        /// click-handler ids, then the subclass hook. Each earlier match returns early.
        /// </summary>
        public override void StartedProvisionalLoad(WebView sender, WebFrame forFrame)
        {
            if (sender.MainFrameUrl.EndsWith("macnewtab"))
            {
                // Strips the nine-character suffix so the external URL matches the page's original
                // href.
                MacUtils.OpenUrl(sender.MainFrameUrl.Substring(0, sender.MainFrameUrl.Length - "macnewtab".Length));
                forFrame.StopLoading();

                //if we're on a new tab but still loading, we should hide loading and stop loading what we've been loading so far
                dialog.HideLoading();
                return;
            }

            //work around tgf scheduled report open preview in bronwser bug
            if(dialog is Dialogs.TGF.ScheduledReports && sender.MainFrameUrl.StartsWith(SolroTro.src.TgfUrls.Portal.ScheduledReportsPreview))
            {
                // Only the ScheduledReports dialog lets preview URLs load in place. It skips the
                // allow check and the click handlers.
                return;
            }

            if (!this.dialog.IsAllowedUrl(sender.MainFrameUrl))
            {
                // In other dialogs a disallowed preview URL is put back to oldUrl without stopping
                // the frame or hiding the spinner.
                if (sender.MainFrameUrl.StartsWith(SolroTro.src.TgfUrls.Portal.ScheduledReportsPreview))
                {
                    sender.MainFrameUrl = oldUrl;
                    return;
                }
                else if (!sender.MainFrameUrl.StartsWith(SolroTro.src.TgfUrls.Portal.ThirdPartySignIn_Google))
                {
                    // Other disallowed URLs, except Google sign-in, open externally. For example,
                    // "…ForgotPassword?refApp=PVM" loses its "refApp=PVM" text first.
                    string newurl = sender.MainFrameUrl;
                    if (newurl.Contains("ForgotPassword") && newurl.Contains(HtmlDialogHost.FromAppParam))
                    {
                        newurl = newurl.Replace(HtmlDialogHost.FromAppParam, string.Empty);
                    }

                    MacUtils.OpenUrl(newurl);

                    if (dialog.ShouldSetBackOldUrlIfUrlIsNotAllowed() && !string.IsNullOrEmpty(oldUrl))
                    {
                        sender.MainFrameUrl = oldUrl;
                    }
                }

                // Google sign-in URLs skip the external open but are still stopped here.
                forFrame.StopLoading();

                if (dialog.ReloadFrameIfNotAllowed())
                {
                    forFrame.Reload();
                }

                if (!dialog.ShowOnlyLoading)
                {
                    dialog.HideLoading();
                }

                return;
            }

            // The first id found anywhere in the URL wins. The match is by substring, and
            // Dictionary order decides which id wins when several match.
            foreach (var myVar in this.dialog.ClickHandlersById)
            {
                if (sender.MainFrameUrl.Contains(myVar.Key))
                {
                    forFrame.StopLoading();
                    dialog.HideLoading();
                    myVar.Value?.Invoke();
                    return;
                }
            }
            dialog.StartedProvisionalLoad(sender.MainFrameUrl);
        }
    }
}
