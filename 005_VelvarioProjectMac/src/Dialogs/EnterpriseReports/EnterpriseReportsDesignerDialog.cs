/*
 * Hosts a web-based report designer in a window. AwakeFromNib builds a WKWebView with an injected
 * configuration script and two script message handlers, and WindowDidLoad loads Url through
 * NavigateToUrl, which first resets the designer cookies. Messages posted by the page lead to one
 * of two paths. The print path runs a before-print script, the print sheet, then an after-print
 * script through PrintHelper. The image path shows an open panel, checks the file size and injects
 * a data URI. The navigation delegates call Navigated and FinishedLoad, and a navigation to a
 * fixed vendor prefix closes this window and opens the TGF EnterpriseReports dialog instead. The
 * fields _running, _session and _forceClose are shared by ShowDialog's modal loop, the close
 * handlers and OnFinishedLoad.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Foundation;
using AppKit;
using CoreGraphics;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.Dialogs.TGF;
using CylaNex.Helpers;
using ObjCRuntime;
using WebKit;

namespace Velvario.ProjectMac.Dialogs.EnterpriseReports

{
	/// <summary>
	/// Also acts as the WKScriptMessageHandler for the web view, so calls from page JavaScript
	/// arrive in DidReceiveScriptMessage.
	/// </summary>
	public class EnterpriseReportsDesignerDialog : NSWindowController, IWKScriptMessageHandler
    {
        /// <summary>
        /// Lazily created by GetInstance. Instances made with the other constructors are separate
        /// from it.
        /// </summary>
        static EnterpriseReportsDesignerDialog instance;
        /// <summary>
        /// Keeps ShowDialog's modal loop alive. Close, WindowWillClose and the WillClose handler
        /// clear it to end the loop.
        /// </summary>
        bool _running = false;
        /// <summary>
        /// Handle of the modal session begun in ShowDialog and ended after its loop exits.
        /// </summary>
        nint _session;

        public string Url = string.Empty;
        private WKWebView _mainWebView;
        /// <summary>
        /// Set when the window is closing. OnFinishedLoad then closes instead of tracking, and
        /// NavigateToUrl clears it before each load.
        /// </summary>
        bool _forceClose;

        /// <summary>
        /// Both callbacks are invoked by MyIWKNavigationDelegate. AwakeFromNib subscribes
        /// OnNavigated and OnFinishedLoad to them.
        /// </summary>
        public Action<string> Navigated;
        public Action FinishedLoad;

        #region Constructors

        public EnterpriseReportsDesignerDialog() : base("EnterpriseReportsDesignerDialog")
        {
            Initialize();
        }

        // Called when created from unmanaged code
        public EnterpriseReportsDesignerDialog(NativeHandle handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public EnterpriseReportsDesignerDialog(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Stores the address that WindowDidLoad will load. Unlike the other constructors, it does
        /// not call Initialize.
        /// </summary>
        public EnterpriseReportsDesignerDialog(string url) : base("EnterpriseReportsDesignerDialog")
        {
            this.Url = url;
        }

        /// <summary>
        /// Every call after the first returns the same instance, built with the parameterless
        /// constructor, so its Url stays empty until a caller sets it.
        /// </summary>
        public static EnterpriseReportsDesignerDialog GetInstance()
        {
            if (instance == null)
            {
                instance = new EnterpriseReportsDesignerDialog();
            }
            return instance;
        }

        void Initialize()
        {
        }

        public void Set_runningValue(bool value)
        {
            _running = value;
        }

        #endregion

        #region Loading methods

        [Export("awakeFromNib")]
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // Marks the window as closing and stops the modal loop, so a load that finishes
            // afterwards closes the controller instead of recording it as opened.
            this.Window.WillClose += (sender, e) =>
            {
                _forceClose = true;
                Set_runningValue(false);
            };

            this.Window.StyleMask = NSWindowStyle.Titled | NSWindowStyle.Closable | NSWindowStyle.Miniaturizable | NSWindowStyle.Resizable | NSWindowStyle.UnifiedTitleAndToolbar | NSWindowStyle.FullSizeContentView;
            // Places the window at y = 100 with the size of the main screen's visible area.
            // ShowDialog repeats this each time the window is shown.
            this.Window.SetFrame(new CGRect(new CGPoint(0, 100), NSScreen.MainScreen.VisibleFrame.Size), true);
            this.Window.ContentView.Frame = new CGRect(0, 0, this.Window.Frame.Width, this.Window.Frame.Height);

            // The configuration must be built before the WKWebView, because the user script and
            // message handlers are fixed when the view is created.
            var configuration = SetUpWebConfiguration();

            var childWebView =
                new WKWebView(
                    new CGRect(new CGPoint(0, 0),
                        new CGSize(Window.Frame.Width, Window.Frame.Height)),
                    configuration);

            childWebView.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MinXMargin | NSViewResizingMask.MaxXMargin | NSViewResizingMask.MinYMargin | NSViewResizingMask.HeightSizable | NSViewResizingMask.MaxYMargin;
            Window.ContentView.AddSubview(childWebView);
            // The delegates hold a reference back to this controller so that web events reach
            // Navigated, FinishedLoad, BackToUps and the window for sheets.
            childWebView.UIDelegate = new MYWKUIDelegate(this);
            childWebView.NavigationDelegate = new MyIWKNavigationDelegate(this);
            _mainWebView = childWebView;

            // Subscribed here rather than in the constructors, so the handlers are attached only
            // once the nib has loaded.
            Navigated += OnNavigated;
            FinishedLoad += OnFinishedLoad;
        }
        #endregion       

        /// <summary>
        /// Dispatches on the message body only, not on the handler name: the two constants in
        /// EnterpriseReportsWebPostMessageId select the print path or the image path. Any other
        /// body, a non-string body or an exception is ignored without a response.
        /// </summary>
        public void DidReceiveScriptMessage(WKUserContentController userContentController, WKScriptMessage message)
        {
            try
            {
                if (message.Body is NSString body && body != null)
                {
                    if (body.ToString().Equals(EnterpriseReportsWebPostMessageId.PrintPostMessage))
                    {
                        ShowPageSetup(userContentController);
                        return;
                    }
                    if (body.ToString().Equals(EnterpriseReportsWebPostMessageId.InsertImagePostMessage))
                    {
                        OpenImageSelector();
                        return;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Does nothing when the window has not loaded.
        /// </summary>
        public void ShowDialog()
        {
            if (this.Window == null)
                return;

            // On these systems the window runs in a modal session, so this call blocks until the
            // loop ends. On older systems it is shown modelessly and returns at once.
            if (AppDelegate.IsMonterayOrHigher)
            {
                _running = true;

                this.Window.SetFrame(new CGRect(new CGPoint(0, 100), NSScreen.MainScreen.VisibleFrame.Size), true);

                _session = NSApplication.SharedApplication.BeginModalSession(this.Window);
                var returnCode = (int)NSModalResponse.Continue;
                // Repeats until Close or a close notification clears _running, or until
                // RunModalSession returns something other than Continue, for example after
                // StopModal.
                while (_running && returnCode == (int)NSModalResponse.Continue)
                {
                    returnCode = (int)NSApplication.SharedApplication.RunModalSession(_session);

                    NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
                }
                NSApplication.SharedApplication.EndModalSession(_session);
            }
            else
            {
                this.Window.SetFrame(new CGRect(new CGPoint(0, 100), NSScreen.MainScreen.VisibleFrame.Size), true);
                ShowWindow(this);
            }
        }

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();

            if (!string.IsNullOrEmpty(Url))
            {
                NavigateToUrl();
            }
        }

        /// <summary>
        /// The order matters. It clears _forceClose, removes the listed cookies, sets the layout
        /// cookie, adds the credential cookies only when UPSHelper has an EmailToken, and only then
        /// starts the load.
        /// </summary>
        public void NavigateToUrl()
        {
            _forceClose = false;
            NSUrlRequest req = new NSUrlRequest(new NSUrl(this.Url));
            
            List<string> cookiesToDelete = new List<string>()
            {
                "UPSEmail",
                "UPSToken",
                "ASP.NET_SessionId",
                "TrialStarted",
            };

            DeleteCookies(cookiesToDelete);

            SetEnterpriseReportsDesignerCookies("noHeaderFooter", "true");

            if (UPSHelper.Instance.EmailToken != null)
            {
                SetEnterpriseReportsDesignerCookies("UPSEmail", UPSHelper.Instance.Email);
                SetEnterpriseReportsDesignerCookies("UPSToken", UPSHelper.Instance.Token);
            }

            _mainWebView.LoadRequest(req);
        }

        /// <summary>
        /// Compares case-insensitively, by lowering the address before matching the prefix, and
        /// leaves the designer for the TGF dialog.
        /// </summary>
        public void OnNavigated(string url)
        {
            if (url.ToString().ToLower().StartsWith("https://www.scheduling-vendor.example/"))
            {
                BackToUps();
            }
        }

        /// <summary>
        /// Runs after each finished navigation. When the window is closing, it clears the flag and
        /// closes. Otherwise it records the dialog as opened, once per finished load.
        /// </summary>
        public void OnFinishedLoad()
        {
            if (_forceClose)
            {
                _forceClose = false;
                Close();
                return;
            }

            Tracking.Track_DialogOpened(this.GetType().Name);
        }

        private WKWebViewConfiguration SetUpWebConfiguration()
        {
            var configuration = new WKWebViewConfiguration();

            var configurationScript = EnterpriseReportsJScripts.ConfigurationScriptscript;
            // The final true limits the script to the main frame. It runs at document start, so it
            // can register its DOMContentLoaded listener before the page's own scripts run.
            var script = new WKUserScript(new NSString(configurationScript), WKUserScriptInjectionTime.AtDocumentStart, true);
            configuration.UserContentController.AddUserScript(script);
            // These names must match window.webkit.messageHandlers.print and .click in
            // ConfigurationScriptscript. The same object handles both.
            configuration.UserContentController.AddScriptMessageHandler(this, "print");
            configuration.UserContentController.AddScriptMessageHandler(this, "click");

            return configuration;
        }

        /// <summary>
        /// Removes every cookie in the shared NSHttpCookieStorage whose name is in cookieNames,
        /// whatever its domain. Names that are not present are skipped.
        /// </summary>
        public void DeleteCookies(List<string> cookieNames)
        {
            // Get the shared cookie storage for the application
            var cookieStorage = NSHttpCookieStorage.SharedStorage;
            
            // Iterate over cookies and remove the ones you want to delete
            foreach (var cookie in cookieStorage.Cookies.Where(c => cookieNames.Contains(c.Name)))
            {
                cookieStorage.DeleteCookie(cookie);
            }
        }

        /// <summary>
        /// Clears _running first, so a modal loop in ShowDialog exits on its next pass.
        /// </summary>
        public override void Close()
        {
            _running = false;

            base.Close();
        }

        /// <summary>
        /// On systems where ShowDialog runs modally, this stops the modal run before clearing the
        /// loop flag.
        /// </summary>
        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            if (AppDelegate.IsMonterayOrHigher)
                NSApplication.SharedApplication.StopModal();

            _running = false;
        }

        /// <summary>
        /// Closes this window before opening the other dialog. Errors from the other dialog are
        /// only written to the console.
        /// </summary>
        public void BackToUps()
        {
            Close();

            try
            {
                var eb = new Velvario.ProjectMac.Dialogs.TGF.EnterpriseReports();
                eb.showDialog();
            }
            catch (Exception e)
            {
                Console.WriteLine("EnterpriseReports Dialog: {0}", e.Message);
            }
        }

        /// <summary>
        /// Builds a cookie with path "/" and a domain with a leading dot, so it applies to that
        /// domain and its subdomains. It is set in the web view's own cookie store without waiting
        /// for completion, and any exception is swallowed.
        /// </summary>
        public void SetEnterpriseReportsDesignerCookies(string cookieName, string cookieValue)
        {
            try
            {
                using (var dictionary = new NSMutableDictionary())
                {
                    dictionary.Add(NSHttpCookie.KeyName, new NSString(cookieName));
                    dictionary.Add(NSHttpCookie.KeyValue, new NSString(cookieValue));
                    dictionary.Add(NSHttpCookie.KeyPath, new NSString("/"));
                    dictionary.Add(NSHttpCookie.KeyDomain, new NSString(".scheduling-vendor.example"));

                    var cookie = NSHttpCookie.CookieFromProperties(dictionary);
                    _mainWebView.Configuration.WebsiteDataStore.HttpCookieStore.SetCookie(cookie, null);
                }
            }
            catch (Exception)
            {
            }
        }

        #region Enterprise Reports

        /// <summary>
        /// Target of the print sheet's completion selector. It restores the designer layout after
        /// printing, whether or not printing succeeded.
        /// </summary>
        public class PrintHelper : NSObject
        {
            private WKWebView _webview;

            public PrintHelper(WKWebView webview)
            {
                this._webview = webview;
            }

            /// <summary>
            /// The selector string must match PrintOperationDidRunSelector exactly, or AppKit
            /// cannot call back.
            /// </summary>
            [Export ("printOperationDidRun:success:contextInfo:")]
            public void PrintOperationDidRun (nint printOperation, bool success, nint contextInfo)
            {
				_webview.EvaluateJavaScript(EnterpriseReportsJScripts.OnAfterPrintingScript, null);
            }

            public static Selector PrintOperationDidRunSelector = new Selector ("printOperationDidRun:success:contextInfo:");
        }

        #endregion

        #region Insert Image

        /// <summary>
        /// Does nothing when the user cancels or the file is too large, because GetImageDataUri
        /// then returns null.
        /// </summary>
        void OpenImageSelector()
        {
            var dataUri = GetImageDataUri();
            if (string.IsNullOrEmpty(dataUri)) return;

            var nsString = EnterpriseReportsJScripts.CreateInsertImageScript(dataUri);
            _mainWebView.EvaluateJavaScript(nsString, null);
        }

        private string GetImageDataUri()
        {
            // 200 × 1024 = 204800 bytes. A file of exactly 204800 bytes is accepted, and one of
            // 204801 bytes is rejected.
            int maxSize = 200 * 1024;

            NSOpenPanel openDialog = new NSOpenPanel();

            openDialog.AllowedFileTypes = new string[] { "png", "jpg", "jpeg", "gif" }; // Allow only image file types
            openDialog.AllowsMultipleSelection = false;

            // Display the dialog and get the result
            nint result = (int)openDialog.RunModal();

            // Any response other than OK, such as cancel, falls through and returns null.
            if (result == (int)NSModalResponse.OK)
            {
                NSUrl selectedUrl = openDialog.Url;
                byte[] image = NSData.FromUrl(selectedUrl).ToArray();

                // Check if the image is bigger than 200KB
                if (image.Length > maxSize)
                {
                    // Create an alert to inform the user that the image is too large
                    NSAlert alert = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        InformativeText = "The image you have selected is too large. Please choose an image that is under 200KB in size.",
                        MessageText = MyDocument.GetRibbonItemText("Visul_Report_Image_Exceeds_Maximum_Size_Title", 15),
                    };

                    // Show the alert
                    alert.RunModal();
                    return null;
                }

                // Path.GetExtension keeps the dot, for example ".png", and the helper receives it
                // together with the raw file bytes.
                return ImageDataHelpers.GetImageDataUriFromBytes(image, Path.GetExtension(selectedUrl.Path));
            }

            return null;
        }
        #endregion Insert Image

        #region Print

        /// <summary>
        /// The userContentController argument is not used. All exceptions are swallowed, so a
        /// failed print leaves no message.
        /// </summary>
        public void ShowPageSetup(WKUserContentController u)
        {
            try
            {
                // Uses zero margins and a 600 × 900 point paper size, not centred vertically.
                NSPrintInfo printInfo = new NSPrintInfo
                {
                    VerticallyCentered = false,
                    LeftMargin = 0,
                    RightMargin = 0,
                    TopMargin = 0,
                    BottomMargin = 0,
                    PaperSize = new CGSize(600, 900)
                };

                var handler = new EnterpriseReportsDesignerDialog.PrintHelper(_mainWebView);

                var printInfoOperationPanel = _mainWebView.GetPrintOperation(printInfo);
                printInfoOperationPanel.PrintInfo = printInfo;

                // Resizes the page and switches the designer into print mode before the sheet
                // opens. PrintHelper's callback reverses this.
                _mainWebView.EvaluateJavaScript(EnterpriseReportsJScripts.OnBeforePrintingScript, null);

                // Runs as a sheet on this window. When it finishes, AppKit sends the selector to
                // handler with no context pointer.
                printInfoOperationPanel?.RunOperationModal(Window, handler, EnterpriseReportsDesignerDialog.PrintHelper.PrintOperationDidRunSelector, IntPtr.Zero);
            }
            catch (Exception)
            {
            }
        }
        #endregion

        /// <summary>
        /// These values must equal the strings that ConfigurationScriptscript posts to the print
        /// and click handlers.
        /// </summary>
        public static class EnterpriseReportsWebPostMessageId
        {
            public const string PrintPostMessage = "OnWindowPrint";
            public const string InsertImagePostMessage = "OnWindowInsertImage";
        }
    }
}
