/*
 * Hosts a web chat page in a WKWebView inside a 350-point-wide panel, with a green 100-point
 * header above it holding a title, subtitle, logo and exit/unmount/mount buttons. Construction
 * builds the web view first and then the header layout, which adds the web view under the header.
 * Page scripts post to two named handlers: "nativeHandler" reaches DidReceiveMessage, which runs
 * tool calls against the attached project file and posts results back, and "erixLocalBridge"
 * reaches a bridge handler that answers through LocalAppBridge._onMessageReceived.
 * MyNavigationDelegate hands links marked with a "macnewtab" suffix to MacUtils.OpenUrl, injects
 * setup scripts after each load and switches the header to its compact form when the chat page
 * starts loading. Exiting loads an empty page under a marker URL, and the delegate skips the
 * finished-loading callback for that page.
 */
using System;
using System.Drawing;
using Foundation;
using AppKit;
using ObjCRuntime;
using WebKit;
using Newtonsoft.Json;
using CoreGraphics;
using SolroTro;
using GarnoRen.src;
using System.Security.Principal;

namespace Velvario.ProjectMac.CustomViews {
    /// <summary>
    /// Registered with the Objective-C runtime under the name "ErixView", so the class can also be
    /// created from a coder or a native handle.
    /// </summary>
    [Register ("ErixView")]
    public class ErixView : NSView {
        
        /// <summary>
        /// Invoked directly by the exit, unmount and mount button handlers, so the owner has to
        /// assign them before any of those buttons can be clicked.
        /// </summary>
        public System.Action mountAction;
        public System.Action unmountAction;
        public System.Action exitAction;
        /// <summary>
        /// Passed to MyNavigationDelegate, which calls it after each finished load whose URL does
        /// not contain the close marker.
        /// </summary>
        System.Action onFinishLoadingErix;
        
        public WKWebView webview;
        public MyNavigationDelegate.WelcomeView welcomeView;
        NSButton exit;
        NSButton mount;
        NSButton unmount;
        /// <summary>
        /// Becomes true once SetupErixAIHeaderLayout has restyled the header. The exit button
        /// clears it so that the next chat load restyles the header again.
        /// </summary>
        public bool IsErixAiHeader = false;
        /// <summary>
        /// Project handed to tool calls and to the has-project check sent to the page; it may be
        /// null.
        /// </summary>
        public ValdeTra.Mpp.MPPFile mppFile = null;
        
        /// <summary>
        /// Only the CGRect constructor sets this, and it does so before Initialize; with the handle
        /// and coder constructors it is still an empty rectangle when the layouts read its height.
        /// </summary>
        CGRect frameRect;
        NSTextField titleLabel;
        NSTextField subtitleLabel;
        NSButton logo;
        /// <summary>
        /// Set to true after the first load in SetUpWebView.
        /// </summary>
        public bool ErixWasUsed = false;
        /// <summary>
        /// Base URL of the empty page loaded on exit. DidFinishNavigation checks for the same
        /// literal text.
        /// </summary>
        string forceCloseErix = "forceErixToClose";

        /// <summary>
        /// Fields are stored before Initialize because SetUpWebView reads frameRect and
        /// onFinishLoadingErix.
        /// </summary>
        public ErixView(CGRect frameRect, System.Action onFinishLoadingErix, ValdeTra.Mpp.MPPFile file)
        {
            this.mppFile = file;
            this.frameRect = frameRect;
            this.onFinishLoadingErix = onFinishLoadingErix;
            
            Initialize();
        }
        
        public ErixView (NativeHandle handle) : base (handle) {
            Initialize ();
        }
        
        [Export ("initWithCoder:")]
        public ErixView (NSCoder coder) : base (coder)
        {
            Initialize ();
        }
        
        /// <summary>
        /// Order matters: SetupErixHeaderLayout adds and sizes webview, so the web view has to
        /// exist first.
        /// </summary>
        void Initialize () {
            SetUpWebView();
            SetupErixHeaderLayout();
        }

        public void SetUpWebView()
        {
            var configuration = new WKWebViewConfiguration();
            var userContentController = new WKUserContentController();
            
            // The wrapper forwards every "nativeHandler" post to DidReceiveMessage; the script
            // injected in DidFinishNavigation posts to this same handler name.
            var handler = new ScriptMessageHandler();
            handler.OnMessageReceived = DidReceiveMessage;
            userContentController.AddScriptMessageHandler(handler, "nativeHandler");
            
            // Init Erix Engine for Mac
            userContentController.AddScriptMessageHandler(new ErixLocalBridgeMessageHandler(), "erixLocalBridge");
            
            configuration.UserContentController = userContentController;
                
            // Only the height follows the superview; the width stays fixed and the layout methods
            // set it to 350.
            webview = new WKWebView(frameRect, configuration)
            {
                AutoresizingMask = NSViewResizingMask.HeightSizable,
            };
            // The delegate keeps this view so it can restyle the header and read mppFile when
            // pages load.
            webview.NavigationDelegate = new MyNavigationDelegate(this, onFinishLoadingErix);
            
            // Injected at document start into the main frame only, so ErixLocalBridge exists
            // before page scripts run. SendMessage posts to the "erixLocalBridge" handler, and the
            // page can store a window reference and set or read a flag here.
            WKUserScript userScript = new WKUserScript(new NSString(@"
                var ErixLocalBridge = {
                    _erixWindow: null,

                    _mustOpenOnProjectInfo: false,

                    Setup: function (erixWindowRef) {
                        ErixLocalBridge._erixWindow = erixWindowRef;
                    },

                    SendMessage: function (messageStr) {
                        window.webkit.messageHandlers.erixLocalBridge.postMessage(messageStr);
                    },

                    SetMustOpenOnProjectInfo: function (val) {
                        ErixLocalBridge._mustOpenOnProjectInfo = val;
                    },

                    MustOpenOnProjectInfo: function () {
                        return ErixLocalBridge._mustOpenOnProjectInfo;
                    }
                };
            "), WKUserScriptInjectionTime.AtDocumentStart, true);

            webview.Configuration.UserContentController.AddUserScript(userScript);

            // VELVARIO_ERIX_URL overrides the built-in chat address when it is set.
            var request = new NSMutableUrlRequest (url: new NSUrl(Environment.GetEnvironmentVariable("VELVARIO_ERIX_URL") ?? "https://www.erix-assistant.example/erix/Chat/v2"))
            {
                HttpMethod = "GET"
            };
            
            // Both cookies are written to the shared cookie storage before the request is issued.
            SetEmailCookie();
            SetPlatformCookie();
            // On a later call while the empty marker page is showing, the request is loaded and
            // the method returns without touching the flag; in every other case it loads and marks
            // the view as used.
            if(ErixWasUsed)
            {
                if(webview.Url?.AbsoluteString.Contains(forceCloseErix) == true)
                {
                    webview.LoadRequest(request);
                    return;
                }
            }

            webview.LoadRequest(request);
            ErixWasUsed = true;
        }

        /// <summary>
        /// The marker URL lets DidFinishNavigation recognise this blank page and skip
        /// onFinishLoadingErix, and lets SetUpWebView recognise it on the next call.
        /// </summary>
        public void LoadEmptyRequest()
        {
            webview.LoadHtmlString("", new NSUrl(forceCloseErix));
        }

        /// <summary>
        /// Gates tool calls. Each of the three configured chat URLs is parsed, and the origin
        /// matches when both scheme and host are equal, ignoring case; ports are not compared.
        /// Example: an allowed URL parsing to scheme "https" with host H matches an origin with
        /// protocol "HTTPS" and host "h". A null origin, or no matching entry, gives false, and
        /// entries that fail to parse are skipped.
        /// </summary>
        private static bool IsTrustedErixOrigin(WKSecurityOrigin origin)
        {
            if (origin == null)
                return false;

            foreach (var allowed in new[] { ErixHelper.ErixAIAppChatUrl, ErixHelper.ErixAIAppChatUrlBeta, ErixHelper.ErixAIAppChatLocalUrl })
            {
                if (Uri.TryCreate(allowed, UriKind.Absolute, out var allowedUri) &&
                    string.Equals(allowedUri.Scheme, origin.Protocol, StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(allowedUri.Host, origin.Host, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Handles posts to "nativeHandler". Only dictionary bodies are read, and their "action"
        /// entry picks the branch; other actions and body types are ignored. Any exception is
        /// caught and discarded, so a failing tool call sends no callback to the page.
        /// </summary>
        public void DidReceiveMessage(WKUserContentController userContentController, WKScriptMessage message)
        {
            try
            {
                if (message.Body is NSDictionary errorPayload)
                {
                    // The NSString casts give null when a key is missing or holds another type,
                    // and a null action matches neither branch.
                    string action = errorPayload["action"] as NSString;
                    string id = errorPayload["callbackId"] as NSString;
                    if(action == ErixHelper.Erix3CallToolActioName)
                    {
                        // Tool calls run only for frames whose security origin matches one of the
                        // configured chat URLs; the help action below has no such check.
                        if (!IsTrustedErixOrigin(message.FrameInfo?.SecurityOrigin))
                            return;

                        string toolName = errorPayload["toolName"] as NSString;
                        NSDictionary toolArgs = errorPayload["toolArgs"] as NSDictionary;

                        // The tool runs against the project attached to this view, which may be
                        // null.
                        object result = ErixHelper.Erix_CallTool(toolName, toolArgs, this.mppFile);

                        // Both values pass through JsonConvert, so they enter the script as
                        // JavaScript literals, and a missing id becomes "". Example: id "7" and
                        // result 42 give callbackId: "7" and data: 42, which lets the page match
                        // the reply to its request.
                        string script = $@"
                            window.postMessage(
                                {{
                                    action: 'callback',
                                    callbackId: {JsonConvert.SerializeObject(id ?? "")},
                                    result: {{
                                        data: {JsonConvert.SerializeObject(result)}
                                    }}
                                }}
                            );";

                        message.WebView.EvaluateJavaScript(script, null);
                    }
                    else if (action == ErixHelper.HelpButtonActionName)
                    {
                        MacUtils.OpenUrl(ErixHelper.ErixAiHelpPageUrl);
                    }
                }
                
            }
            catch (Exception)
            {
            }
        }
        
        /// <summary>
        /// The email comes from UPSHelper, or is empty when that is null. The leading dot in the
        /// domain lets the cookie apply to subdomains, and the expiry is 60·60·24·7 = 604800
        /// seconds from now.
        /// </summary>
        void SetEmailCookie()
        {
            var email = UPSHelper.Instance.Email??"";
            
            // Create a cookie dictionary
            var props = new NSDictionary (
                NSHttpCookie.KeyName,   new NSString ("UPSEmail"),
                NSHttpCookie.KeyValue,  new NSString (email),
                NSHttpCookie.KeyPath,   new NSString ("/"),
                NSHttpCookie.KeyDomain, new NSString (".erix-assistant.example"),
                NSHttpCookie.KeySecure, NSNumber.FromBoolean (false),
                NSHttpCookie.KeyExpires, NSDate.FromTimeIntervalSinceNow (60 * 60 * 24 * 7) // expires 7 days
            );
            
            // Create the cookie
            var cookie = new NSHttpCookie (props);
            
            // Set the cookie
            NSHttpCookieStorage.SharedStorage.SetCookie (cookie);
        }

        void SetPlatformCookie()
        {
            // The value is "HPM" or "PVM", plus "_STORE" for store builds; for example, HPPMode
            // false with InStore true gives "PVM_STORE".
            var platform = (AppDelegate.HPPMode ? "HPM" : "PVM") +
                                  (AppDelegate.InStore ? "_STORE" : "");
            
            // Create a cookie dictionary
            var props = new NSDictionary(
                NSHttpCookie.KeyName, new NSString("ErixFrom"),
                NSHttpCookie.KeyValue, new NSString(platform),
                NSHttpCookie.KeyPath, new NSString("/"),
                NSHttpCookie.KeyDomain, new NSString(".erix-assistant.example"),
                NSHttpCookie.KeySecure, NSNumber.FromBoolean(false),
                NSHttpCookie.KeyExpires, NSDate.FromTimeIntervalSinceNow(60 * 60 * 24 * 7) // expires 7 days
            );

            // Create the cookie
            var cookie = new NSHttpCookie(props);

            // Set the cookie
            NSHttpCookieStorage.SharedStorage.SetCookie(cookie);
        }

        /// <summary>
        /// Switches the header to the compact chat form; it is called from
        /// DidStartProvisionalNavigation and runs once until the exit button clears the flag. It
        /// reads the labels and welcomeView, so SetupErixHeaderLayout has to have run first.
        /// </summary>
        public void SetupErixAIHeaderLayout() 
        {
            if(IsErixAiHeader)
                return;

            IsErixAiHeader = true;
            
            SetFrameOrigin(new CGPoint(0, 0));
            SetFrameSize(new CGSize(350, frameRect.Height));
            AutoresizingMask = NSViewResizingMask.HeightSizable;

            titleLabel.StringValue = "✨ " + MyDocument.GetRibbonText("Erix_AI");
            titleLabel.SizeToFit();

            // Centres the title horizontally: a 350-wide header and a 150-wide title give x = 100,
            // and y = 100 − 45 = 55.
            titleLabel.SetFrameOrigin(new CGPoint((welcomeView.Frame.Width - titleLabel.Frame.Width) / 2, welcomeView.Frame.Height - 45));
        
            
            // The subtitle is centred the same way, 25 points lower, and the logo is hidden
            // because the centred text takes its place.
            subtitleLabel.StringValue = MyDocument.GetRibbonText("Erix_AI_YourAssistant");
            subtitleLabel.SizeToFit();
            subtitleLabel.SetFrameOrigin(new CGPoint((welcomeView.Frame.Width - subtitleLabel.Frame.Width) / 2, welcomeView.Frame.Height - 70));
            logo.Hidden = true;
            
            webview.SetFrameOrigin(new CGPoint(0, 0));
            // Keeps the web view filling the panel below the 100-point header.
            webview.SetFrameSize(new CGSize(350, Frame.Height - 100));
        }

        /// <summary>
        /// Builds the header once per view. With AppKit's default bottom-left origin, y = height −
        /// 100 puts the header at the top, and MinYMargin keeps it pinned there while the panel
        /// height changes.
        /// </summary>
        public void SetupErixHeaderLayout() 
        {
            SetFrameOrigin(new CGPoint(0, 0));
            SetFrameSize(new CGSize(350, frameRect.Height));
            AutoresizingMask = NSViewResizingMask.HeightSizable;

            welcomeView = new MyNavigationDelegate.WelcomeView();
            welcomeView.BackgroundColor = NSColor.FromRgb(49, 117, 40);
            welcomeView.SetFrameOrigin(new CGPoint(0, frameRect.Height - 100));
            welcomeView.SetFrameSize(new CGSize(350, 100));
            welcomeView.AutoresizingMask = NSViewResizingMask.MinYMargin;
            AddSubview(welcomeView);
  
            titleLabel = new NSTextField {
                StringValue = "HI, I'm Erix, ",
            };
            // This x position is only the initial one; SetupErixAIHeaderLayout later recentres the
            // title.
            titleLabel.SetFrameOrigin(new CGPoint(155, welcomeView.Frame.Height - 45));
            titleLabel.TextColor = NSColor.White;
            titleLabel.Bezeled = false;
            titleLabel.BackgroundColor = NSColor.Clear;
            titleLabel.Editable = false;
            titleLabel.Font = NSFont.SystemFontOfSize(15);
            titleLabel.SizeToFit();
            welcomeView.AddSubview(titleLabel);


            subtitleLabel = new NSTextField {
                StringValue = "Your Virtual Project Manager Assistant. ", 
            };
            subtitleLabel.SetFrameOrigin(new CGPoint(10, welcomeView.Frame.Height - 70));
            subtitleLabel.TextColor = NSColor.White;
            subtitleLabel.Bezeled = false;
            subtitleLabel.BackgroundColor = NSColor.Clear;
            subtitleLabel.Editable = false;
            subtitleLabel.SizeToFit();
            welcomeView.AddSubview(subtitleLabel);

            logo = new NSButton();
            logo.Image = MacUtils.loadImageFromBundle("Images/Erix.png");
            logo.ImagePosition = NSCellImagePosition.ImageOnly;
            logo.Bordered = false;
            // The logo sits 10 points right of the subtitle's right edge, so it follows the
            // subtitle's fitted width.
            logo.SetFrameOrigin(new CGPoint(subtitleLabel.Frame.Width + subtitleLabel.Frame.X + 10, 25));
            logo.SetFrameSize(new CGSize(45, 45));
            welcomeView.AddSubview(logo);

            exit = new NSButton();
            exit.Image = MacUtils.loadImageFromBundle("Images/exitErixBtn.png");
            exit.ImagePosition = NSCellImagePosition.ImageOnly;
            exit.Bordered = false;
            // The three buttons share the top-right corner at x offsets −25, −35 and −50. Mount
            // starts hidden, and SetButtonsForMount and SetButtonsForUnmount switch between the
            // two sets.
            exit.SetFrameOrigin(new CGPoint(welcomeView.Frame.Width - 25, welcomeView.Frame.Height - 20));
            exit.SetFrameSize(new CGSize(16,16));
            // Clears the flag so the next chat load restyles the header, runs the owner's exit
            // callback, then loads the marker page.
            exit.Activated += (sender, e) =>{
                IsErixAiHeader = false;

                exitAction();
                LoadEmptyRequest();
            };
            welcomeView.AddSubview(exit);

            unmount = new NSButton();
            unmount.Image = MacUtils.loadImageFromBundle("Images/unmountErixBtn.png");
            unmount.ImagePosition = NSCellImagePosition.ImageOnly;
            unmount.Bordered = false;
            unmount.SetFrameOrigin(new CGPoint(welcomeView.Frame.Width - 50, welcomeView.Frame.Height - 20));
            unmount.SetFrameSize(new CGSize(16,16));
            unmount.Activated += (sender, e) =>{
                unmountAction();
            };
            welcomeView.AddSubview(unmount);
            
            mount = new NSButton();
            mount.Image = MacUtils.loadImageFromBundle("Images/mountErixBtn.png");
            mount.ImagePosition = NSCellImagePosition.ImageOnly;
            mount.Bordered = false;
            mount.SetFrameOrigin(new CGPoint(welcomeView.Frame.Width - 35, welcomeView.Frame.Height - 20));
            mount.SetFrameSize(new CGSize(16,16));
            mount.Hidden = true;
            mount.Activated += (sender, e) =>{
                mountAction();
            };
            welcomeView.AddSubview(mount);
            
            // Frame.Height here is frameRect.Height, set at the top of this method.
            AddSubview(webview);
            webview.SetFrameOrigin(new CGPoint(0, 0));
            webview.SetFrameSize(new CGSize(350, Frame.Height - 100));
        }
        
        /// <summary>
        /// Owner-driven toggles: unmount hides the unmount and exit buttons and shows mount, and
        /// SetButtonsForMount does the reverse.
        /// </summary>
        public void SetButtonsForUnmount()
        {
            unmount.Hidden = true;
            exit.Hidden = true;
            mount.Hidden = false;
        }
        
        public void SetButtonsForMount()
        {
            unmount.Hidden = false;
            exit.Hidden = false;
            mount.Hidden = true;
        }
    }
    
    /// <summary>
    /// Receives strings sent by the injected ErixLocalBridge.SendMessage. Only bodies that
    /// ErixLocalBridge.IsLocalBridgeUrl accepts are handled. A non-null result's ToJson output is
    /// serialized by JsonConvert and then decoded with JSON.parse in the page before it reaches
    /// LocalAppBridge._onMessageReceived. Exceptions are reported to Tracking.
    /// </summary>
    public class ErixLocalBridgeMessageHandler : NSObject, IWKScriptMessageHandler
    {
        public void DidReceiveScriptMessage(WKUserContentController userContentController, WKScriptMessage message)
        {
            try
            {
                var webView = message.WebView;
                // Without the sending web view there is nowhere to post a reply.
                if (webView == null)
                    return;

                var messageStr = message.Body.ToString();
                if (GarnoRen.src.ErixLocalBridge.IsLocalBridgeUrl(messageStr))
                {
                    ErixMessageHandler.MessageResult result = GarnoRen.src.ErixLocalBridge.HandleMessageFromErix(messageStr);
                    if (result != null)
                    {
                        String script = "LocalAppBridge._onMessageReceived(JSON.parse(" + JsonConvert.SerializeObject(result.ToJson()) + "))";
                        webView.EvaluateJavaScript(script, null);
                    }
                }
            }
            catch (System.Exception exception)
            {
                ValdeTra.src.support.Tracking.Tracking.TrackError(exception);
            }
        }
    }
    
    /// <summary>
    /// Forwards each script message to OnMessageReceived and ignores it when that is unset;
    /// ErixView points it at DidReceiveMessage.
    /// </summary>
    public class ScriptMessageHandler : NSObject, IWKScriptMessageHandler
    {
        public Action<WKUserContentController, WKScriptMessage> OnMessageReceived;

        public void DidReceiveScriptMessage(WKUserContentController userContentController, WKScriptMessage message)
        {
            // Handle the message here
            OnMessageReceived?.Invoke(userContentController, message);
        }
    }
    
    /// <summary>
    /// Navigation delegate for the chat web view; it keeps the owning ErixView so it can restyle
    /// its header and read its project.
    /// </summary>
    public class MyNavigationDelegate : WKNavigationDelegate
    {
        private ErixView erixView;
        private readonly Action onFinishLoadingErix;

        public MyNavigationDelegate(ErixView view, Action onFinishLoading) {
            erixView = view;
            onFinishLoadingErix = onFinishLoading;
        }
        
        /// <summary>
        /// These three senders post window.postMessage with target '*' and a named action. Values
        /// are serialized by JsonConvert, and script failures are reported to Tracking.
        /// </summary>
        public void ErixAI_SendCurrentUserInfo(WKWebView webView, SubscriptionResponse.TeamMember userInfo)
        {
            try
            {
                string script = $@"
                window.postMessage(
                    {{
                        action: 'SetCurrentUserInfo',
                        data: {{
                            CurrentUserInfo: {JsonConvert.SerializeObject(userInfo)}
                        }}
                    }}, '*');
                ";
                webView.EvaluateJavaScript(script, null);
            }
            catch(Exception exception)
            {
                ValdeTra.src.support.Tracking.Tracking.TrackError(exception);
            }
        }
        
        public void ErixAI_SendCurrentPlatform(WKWebView webView)
        {
            try
            {
                string script = $@"
                window.postMessage(
                    {{
                        action: 'SetCurrentPlatform',
                        data: {{
                           CurrentPlatform: {JsonConvert.SerializeObject(Velvario.Graph.Mpp.Models.PlatformType.MacOS.ToString())}
                        }}
                    }}, '*');
                ";
                webView.EvaluateJavaScript(script, null);
            }
            catch(Exception exception)
            {
                ValdeTra.src.support.Tracking.Tracking.TrackError(exception);
            }
        }
        
        public void ErixAI_SendHasProjectOpened(WKWebView webView, bool hasProjectOpened)
        {
            try
            {
                // bool.ToString gives "True" or "False", so lowering it yields the JavaScript
                // literals true or false.
                string booleanStringValue = hasProjectOpened.ToString().ToLower();
                string script = $@"
                window.postMessage(
                    {{
                        action: 'SetHasProjectOpened',
                        data: {{
                            HasProjectOpened: {booleanStringValue}
                        }}
                    }}, '*');
                ";
                webView.EvaluateJavaScript(script, null);
            }
            catch(Exception exception)
            {
                ValdeTra.src.support.Tracking.Tracking.TrackError(exception);
            }
        }

        /// <summary>
        /// Each path calls decisionHandler once. Article and how-do-I links are cancelled and
        /// opened externally after removing "/macnewtab". Any URL ending in "macnewtab" is
        /// cancelled and opened without the suffix; for example, "…/guidemacnewtab" opens
        /// "…/guide". Everything else, including an exception thrown before a decision, falls
        /// through to Allow.
        /// </summary>
        public override void DecidePolicy(WKWebView webView, WKNavigationAction navigationAction,
            Action<WKNavigationActionPolicy> decisionHandler)
        {
            try
            {
                var url = navigationAction.Request.Url?.AbsoluteString ?? string.Empty;
                
                if (url.Contains(ErixHelper.ArticlesPageUrl) || url.Contains(ErixHelper.HowDoIPageUrl))
                {
                    decisionHandler(WKNavigationActionPolicy.Cancel);
                    
                    if (url.Contains("/macnewtab"))
                    {
                        url = url.Replace("/macnewtab", "");
                    }
                    MacUtils.OpenUrl(url);
                    return;
                }
                
                if (url.EndsWith("macnewtab", StringComparison.Ordinal))
                {
                    var newUrl = url.Substring(0, url.Length - "macnewtab".Length);
                    decisionHandler(WKNavigationActionPolicy.Cancel);
                    MacUtils.OpenUrl(newUrl);
                    return;
                }
            }
            catch(Exception exception)
            {
                ValdeTra.src.support.Tracking.Tracking.TrackError(exception);
            }

            decisionHandler(WKNavigationActionPolicy.Allow);
        }
        
        /// <summary>
        /// Substring match against the three configured chat URLs; null or empty input gives false.
        /// </summary>
        private bool IsNavigatigToErixAi(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }
            
            return url.Contains(ErixHelper.ErixAIAppChatLocalUrl) ||
                   url.Contains(ErixHelper.ErixAIAppChatUrlBeta) ||
                   url.Contains(ErixHelper.ErixAIAppChatUrl) ;
        }

        /// <summary>
        /// Runs after every completed load. It rewrites links, adds the custom button, connects the
        /// page to the native handler, pushes app state on the chat page, fires the owner's
        /// callback and hooks the input field.
        /// </summary>
        public override void DidFinishNavigation (WKWebView webView, WKNavigation navigation)
        {
            if (webView == null)
                return;

            // Observes direct children added under the 'content' element. When a bot answer or the
            // 'answerHelpful' node appears, every _blank link is switched to _self and gets the
            // "macnewtab" suffix, so DecidePolicy sends it outside the web view.
            var openLinkInMacScript = $@"
                target = document.getElementById('content');
                config = {{ childList: true }};
                function subscriber(mutations) {{
                    mutations.forEach((mutation) => {{
                        for (i = 0; i < mutation.addedNodes.length; i++) {{
                            className = mutation.addedNodes[i].className;
                            id = mutation.addedNodes[i].id;
                            if (className == 'botAnswerMessage' || id == 'answerHelpful') {{
                                var allLinks = document.getElementsByTagName('a');
                                if (allLinks) {{
                                    for (var i = 0; i < allLinks.length; i++) {{
                                        var link = allLinks[i];
                                        var target = link.getAttribute('target');
                                        if (target && target == '_blank') {{
                                            link.setAttribute('target', '_self');
                                            link.href = link.href + 'macnewtab';
                                        }}
                                    }}
                                }}
                            }}
                        }}
                    }});
                }}

                observer = new MutationObserver(subscriber);
                observer.observe(target, config);
            ";

            webView.EvaluateJavaScript(openLinkInMacScript, null);
            
            // Applies the same rewrite once to the links already present when the page finishes
            // loading.
            var openLinkInMac2String = $@"
                var allLinks = document.getElementsByTagName('a');
                if (allLinks) {{
                    for (var i = 0; i < allLinks.length; i++) {{
                        var link = allLinks[i];
                        var target = link.getAttribute('target');
                        if (target && target == '_blank') {{
                            link.setAttribute('target', '_self');
                            link.href = link.href + 'macnewtab';
                        }}
                    }}
                }}
            ";

            webView.EvaluateJavaScript(openLinkInMac2String, null);
            
            if (ErixHelper.CanAddErixAi())
            {
                string buttonScript = ErixHelper.Scripts.GetCustomButtonScript(MyDocument.GetRibbonText("Erix_AI_Try"));
                webView.EvaluateJavaScript(buttonScript, null);

                var url = webView.Url?.AbsoluteString ?? string.Empty;
                if (IsNavigatigToErixAi(url))
                {
                    // Points the page's LocalAppBridge sender at the "nativeHandler" handler, then
                    // announces the connection so the page can start sending.
                    string scriptLocalEngine = $@"
                    LocalAppBridge.SendMessageToLocalApp = (message) => {{
                        window.webkit.messageHandlers.nativeHandler.postMessage(message, '*');
                    }};

                    window.postMessage(
                        {{
                            action: 'LocalAppBridgeConnected'
                        }}, '*'
                    );";
                    webView.EvaluateJavaScript(scriptLocalEngine, null);
                    
                    // Pushes project state, user info and platform only after the bridge is
                    // announced.
                    ErixAI_SendHasProjectOpened(webView, ErixHelper.HasProjectOpened(erixView.mppFile));
                    ErixAI_SendCurrentUserInfo(webView, ErixHelper.GetUserInfo());
                    ErixAI_SendCurrentPlatform(webView); 
           
                    // Hides the page's own chat header and its try button on the chat page.
                    webView.EvaluateJavaScript(@"
                var elements = document.getElementsByClassName('chat-window-header');
                for (var i = 0; i < elements.length; i++) {
                    elements[i].style.display = 'none';
                }
            ", null);

                    webView.EvaluateJavaScript(@"
                var tryErixbutton = document.getElementById('tryErixAIButton');
                if (tryErixbutton !== null && tryErixbutton !== undefined) {
                    tryErixbutton.style.display = 'none'; // Hide the button
                }
            ", null);
                }
            }
            
            // The blank marker page loaded on exit must not count as a finished chat load.
            if (!(webView.Url.AbsoluteString.Contains("forceErixToClose")))
            {
                onFinishLoadingErix?.Invoke();
            }
            
            // Clicking the input blurs it and refocuses it after 100 ms. The dataset flag stops
            // the listener from being added twice when this script runs again on later loads.
            webView.EvaluateJavaScript(@"  
                var inputElement = document.getElementById('inputField'); 
    
                if (inputElement && !inputElement.dataset.listenerAdded) {
                    inputElement.dataset.listenerAdded = 'true';
        
                    inputElement.addEventListener('click', function () {
                        this.blur();
            
                        setTimeout(() => {
                            this.focus();
                        }, 100);
                    });
                } else {
                    console.log('Input field not found or listener already added.');
                }", null);
        }

        /// <summary>
        /// Reads the web view's current URL. A chat URL switches the header to the compact form.
        /// Local bridge paths are answered in process and end the method. A URL ending in
        /// "macnewtab" stops the load, opens the URL without the suffix externally and reloads the
        /// page.
        /// </summary>
        public override void DidStartProvisionalNavigation (WKWebView webView, WKNavigation navigation)
        {
            if(webView == null)
                return;
            
            var url = webView.Url?.AbsoluteString ?? string.Empty;
            if (IsNavigatigToErixAi(url))
            {
                erixView.SetupErixAIHeaderLayout();
            }
            
            string path;
            try
            {
                // new Uri throws on an empty string; that is tracked, and the method goes on to
                // the suffix check.
                path = new Uri(url).PathAndQuery;
                
                if(GarnoRen.src.ErixLocalBridge.IsLocalBridgeUrl(path))
                {
                    ErixMessageHandler.MessageResult result = GarnoRen.src.ErixLocalBridge.HandleMessageFromErix(path);
                    if (result != null)
                    {
                        String script = "LocalAppBridge._onMessageReceived(JSON.parse(" + JsonConvert.SerializeObject(result.ToJson()) + "))";
                        webView.EvaluateJavaScript(script, null);
                    }
                    return;
                }
            }
            catch (System.Exception exception)
            {
                ValdeTra.src.support.Tracking.Tracking.TrackError(exception);
            }
            
            if (url != null && url.ToString().EndsWith("macnewtab", StringComparison.Ordinal))
            {
                var newUrl = url.Substring(0, url.Length - "macnewtab".Length);
                
                webView.StopLoading();
                MacUtils.OpenUrl(newUrl);
                webView.Reload();
                
                return;
            }
        }
        
        /// <summary>
        /// Header strip that paints its BackgroundColor. Clipping to bounds is turned on only when
        /// AppDelegate reports Sonoma or higher.
        /// </summary>
        public class WelcomeView : ClipToBoundsNSView
        {
            public NSColor BackgroundColor { get; set; }
            
            public WelcomeView() 
            {
                Initialize();
            }

            public WelcomeView(nint handle) : base(handle)
            {
                Initialize();
            }
            
            public WelcomeView(NSCoder coder) : base(coder)
            {
                Initialize();
            }

            public WelcomeView(CGRect frameRect) : base(frameRect)
            {
                Initialize();
            }

            private void Initialize()
            {
                if (AppDelegate.IsSonomaOrHigher)
                {
                    ClipsToBounds = true;
                }
            }

            /// <summary>
            /// Fills only the dirty rectangle, and only when a color is set. Drawing errors go to
            /// MainClass.ShowErrorAtDrawing, and base drawing still runs afterwards.
            /// </summary>
            public override void DrawRect(CGRect dirtyRect)
            {
                try
                {
                    if (BackgroundColor != null)
                    {
                        BackgroundColor.SetFill();
                        NSGraphics.RectFill(dirtyRect);
                    }
                }
                catch (Exception e)
                {
                    MainClass.ShowErrorAtDrawing(e);
                }


                base.DrawRect(dirtyRect);
            }
        }
    }
}
