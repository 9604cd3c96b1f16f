/*
 * Hosts a modal web view that loads a remote project-generation page, trades JSON messages with
 * it, and turns a finished generation into a project in the attached document. The static Show
 * creates the dialog, runs it modally, then reads DialogAction, CreateProjectResult and
 * ErrorMessage to either show an error alert or build the result into the document's MPP file.
 * While the dialog is open, AwakeFromNib sets cookies, starts a load timeout and issues the
 * request. OnWindowMessageReceived routes the page's load, generation and file-picker messages to
 * handlers. Close requests during generation, or after two minutes, ask for confirmation in
 * sheets. A generation outcome that arrives while such a sheet is open is stored in the deferred
 * fields and replayed if the user chooses to wait.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using System.Web;
using AppKit;
using CoreGraphics;
using Foundation;
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.CustomViews.CustomControls;
using Velvario.ProjectMac.CustomViews.InAppMessages;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UniformTypeIdentifiers;
using SolroTro.src.Models.Onboarding;

namespace Velvario.ProjectMac.Dialogs.Onboarding
{
    public sealed class ObCreateWithErixWebDialog : HtmlDialogHostWK, IAttachedMpp
    {
        /// <summary>
        /// Seconds the page has, once the request is issued, to send app_loaded before the dialog
        /// ends with a load error.
        /// </summary>
        private const double LoadTimeoutSeconds = 30;
        /// <summary>
        /// Height in points of the header band above the web view. It is subtracted from the
        /// background height when sizing the web view and the white backing view, and added to the
        /// page's preferred height.
        /// </summary>
        private const int HeaderHeight = 56;
        /// <summary>
        /// AppKit reports the first button added to an NSAlert with this response code. Both close
        /// prompts add their confirming choice first, so this value means "close".
        /// </summary>
        private const int FirstAlertButton = 1000;

        /// <summary>
        /// How long the dialog must have been open before a plain close asks whether to abandon the
        /// flow. Closes before this point go through without a prompt.
        /// </summary>
        static readonly TimeSpan AbandonFlowClosePromptDelay = TimeSpan.FromMinutes(2);

        /// <summary>
        /// Where the flow was opened from. It is sent to the page as a query field. Onboarding also
        /// turns on onboarding tracking, saving the file and the share message after acceptance.
        /// </summary>
        public enum ObCreateWithErixFlowInitiator
        {
            NotSet,
            Onboarding,
            ErixApp,
            BHomeTab,
            BNewTab
        }

        /// <summary>
        /// Pending load timeout. StartLoadTimeout replaces it and StopLoadTimeout invalidates and
        /// clears it.
        /// </summary>
        private NSTimer _loadTimeoutTimer;
        /// <summary>
        /// Set when the page reports app_loaded. The timer callback checks it, so a tick that fires
        /// after loading does nothing.
        /// </summary>
        private bool _erixAppLoaded;
        /// <summary>
        /// True from generation_started until a completion or error arrives. Closing while it is
        /// set shows the wait-or-close prompt instead of closing.
        /// </summary>
        private bool _generationInProgress;
        /// <summary>
        /// UTC time of the first AwakeFromNib. The default value means not yet set, and
        /// ShouldConfirmAbandonFlowClose measures elapsed time from it.
        /// </summary>
        private DateTime _enteredDialogAtUtc;
        /// <summary>
        /// Last generation_completed message. AcceptGeneratedProject parses it later, including
        /// when the completion is replayed after the close prompt.
        /// </summary>
        private ErixHostMessage _generationCompletedMessage;
        /// <summary>
        /// Set when the user chose to close during generation. A completion that arrives afterwards
        /// is dropped instead of accepted.
        /// </summary>
        private bool _discardGeneratedProject;
        /// <summary>
        /// True while the generation close sheet is open. It makes repeated close presses return
        /// without stacking a second sheet, and it makes completion and error messages be stored
        /// instead of acted on.
        /// </summary>
        private bool _awaitingGenerationCloseDecision;
        /// <summary>
        /// True while the abandon-flow sheet is open, so further close presses are ignored until it
        /// is answered.
        /// </summary>
        private bool _awaitingAbandonCloseDecision;
        /// <summary>
        /// Outcome that arrived while the generation close sheet was open. The completion and error
        /// handlers clear each other's field, so at most one of these two is set at a time.
        /// </summary>
        private bool _deferredGenerationCompleted;
        private string _deferredGenerationErrorMessage;
        private readonly MyDocument _attachedDocument;
        private readonly ObCreateWithErixFlowInitiator _flowInitiator;

        /// <summary>
        /// Implements IAttachedMpp by exposing the attached document's file. Show refuses a null
        /// document, so the document is present whenever this dialog exists.
        /// </summary>
        public MPPFile MppFile
        {
            get { return _attachedDocument.mppFile; }
        }

        /// <summary>
        /// Results that Show reads after the modal run. DialogAction stays NotSet when the user
        /// simply closes, and a discard reverts AcceptProject back to NotSet.
        /// </summary>
        public ObCreateWithErixDialogActions DialogAction { get; private set; }
        public CreateProjectWithErixResultModel CreateProjectResult { get; private set; }
        /// <summary>
        /// Starts empty. An error exit replaces it with the given message, which may be null.
        /// </summary>
        public string ErrorMessage { get; private set; } = string.Empty;

        /// <summary>
        /// Only Show constructs the dialog. The URL is built here, before the nib loads, so it
        /// carries the flow initiator and a fresh timestamp. The 500 by 560 size is later clamped
        /// to the screen and may be replaced by the page's preferred size.
        /// </summary>
        private ObCreateWithErixWebDialog(MyDocument attachedDocument, ObCreateWithErixFlowInitiator flowInitiator)
        {
            _attachedDocument = attachedDocument;
            _flowInitiator = flowInitiator;
            IsUPSDialog = true;
            ShowOnlyLoading = true;
            Url = BuildErixRemoteUrl();
            Size = new CoreGraphics.CGSize(500, 560);
        }

        /// <summary>
        /// Localized fallback used when a generation error carries no usable text, and when a
        /// completed result can't be parsed or has no tasks.
        /// </summary>
        private static string DefaultGenerationErrorMessage
        {
            get
            {
                return GetLocalizedText("Erix_AI_CP_Error_Generation");
            }
        }

        private static string AttachmentPickerErrorMessage
        {
            get
            {
                return GetLocalizedText("Erix_AI_CP_Error_AttachmentPicker");
            }
        }

        /// <summary>
        /// Text used when the picker fails with an IOException; other picker failures get
        /// AttachmentPickerErrorMessage.
        /// </summary>
        private static string AttachmentPickerFileLockedErrorMessage
        {
            get
            {
                return GetLocalizedText("Erix_AI_CP_Error_AttachmentPicker_FileLocked");
            }
        }

        /// <summary>
        /// Url is emptied for the base call and restored afterwards, so the base setup sees no URL.
        /// The page load itself is started later by LoadInitialErixRequestAsync, after the cookies
        /// are in place.
        /// </summary>
        public override void AwakeFromNib()
        {
            var url = Url;
            Url = string.Empty;
            base.AwakeFromNib();
            Url = url;

            // The header is laid out before the screen clamp. The web view stays hidden until the
            // bridge script has run in OnFinishedLoad.
            SetupErixHeader();
            AdjustDialogSizeToScreen();
            WebView.Hidden = true;

            // Only the first awake records the entry time, so a repeated awake does not restart
            // the two-minute abandon window.
            if (_enteredDialogAtUtc == default(DateTime))
            {
                _enteredDialogAtUtc = DateTime.UtcNow;
            }

            if (_flowInitiator == ObCreateWithErixFlowInitiator.Onboarding)
            {
                UPSHelper.Instance.TrackingClient.TrackOnboardingEvent(OnboardingSteps.CreateWithErix, "OpenDialog");
            }

            // Fire and forget. Any exception is caught inside the method and ends the dialog with
            // LoadError.
            _ = LoadInitialErixRequestAsync();
        }

        /// <summary>
        /// The cookies are awaited before the request so the first navigation already carries them.
        /// The timeout starts only after cookie setup, so slow cookie storage does not use up the
        /// 30 seconds.
        /// </summary>
        private async Task LoadInitialErixRequestAsync()
        {
            try
            {
                ForceClose = false;
                await SetUpsCookiesAsync();
                StartLoadTimeout();
                WebView.LoadRequest(new NSUrlRequest(new NSUrl(Url)));
            }
            catch (Exception e)
            {
                Tracking.TrackError(e);
                EndWithError();
            }
        }

        /// <summary>
        /// Adds the signed-in email and token as cookies for the page's host. Nothing is set when
        /// EmailToken is null, and each cookie is skipped when its value is blank.
        /// </summary>
        private async Task SetUpsCookiesAsync()
        {
            if (UPSHelper.Instance.EmailToken == null)
            {
                return;
            }

            var erixCookieDomain = GetCookieDomain(Url);

            if (!string.IsNullOrWhiteSpace(UPSHelper.Instance.Email))
            {
                await SetCookieAsync(erixCookieDomain, "UPSEmail", UPSHelper.Instance.Email);
            }

            if (!string.IsNullOrWhiteSpace(UPSHelper.Instance.Token))
            {
                await SetCookieAsync(erixCookieDomain, "UPSToken", UPSHelper.Instance.Token);
            }
        }

        /// <summary>
        /// Wraps the callback-based cookie store in a Task. A blank domain or name, a null value,
        /// or properties that produce no cookie all complete at once without storing anything. An
        /// exception while building fails the task, and the awaiting caller turns that into a load
        /// error.
        /// </summary>
        private Task SetCookieAsync(string domain, string cookieName, string cookieValue)
        {
            if (string.IsNullOrWhiteSpace(domain) || string.IsNullOrWhiteSpace(cookieName) || cookieValue == null)
            {
                return Task.CompletedTask;
            }

            TaskCompletionSource<bool> completionSource = new TaskCompletionSource<bool>();
            try
            {
                using (var dictionary = new NSMutableDictionary())
                {
                    dictionary.Add(NSHttpCookie.KeyName, new NSString(cookieName));
                    dictionary.Add(NSHttpCookie.KeyValue, new NSString(cookieValue));
                    dictionary.Add(NSHttpCookie.KeyPath, new NSString("/"));
                    dictionary.Add(NSHttpCookie.KeyDomain, new NSString(domain));

                    var cookie = NSHttpCookie.CookieFromProperties(dictionary);
                    if (cookie == null)
                    {
                        return Task.CompletedTask;
                    }

                    // The completion callback is what lets the caller await the cookie actually
                    // being stored, not just submitted.
                    WebView.Configuration.WebsiteDataStore.HttpCookieStore.SetCookie(cookie, () =>
                    {
                        completionSource.TrySetResult(true);
                    });
                }
            }
            catch (Exception e)
            {
                completionSource.TrySetException(e);
            }

            return completionSource.Task;
        }

        /// <summary>
        /// The URL's host, without scheme, port or path, becomes the cookie domain. An invalid URL
        /// makes the Uri constructor throw, which fails cookie setup and so the load.
        /// </summary>
        private static string GetCookieDomain(string url)
        {
            return new Uri(url).Host;
        }

        /// <summary>
        /// Handles a close request, checked in order. If a result or error is already recorded, it
        /// closes at once. During generation, it shows the wait-or-close prompt unless that prompt
        /// is already open. Otherwise, once the abandon delay has passed, it asks for confirmation,
        /// again only if that prompt isn't already open. In every remaining case it closes.
        /// </summary>
        public override void OnClosePressed()
        {
            if (DialogAction != ObCreateWithErixDialogActions.NotSet)
            {
                CloseDialog();
                return;
            }

            if (_generationInProgress)
            {
                if (_awaitingGenerationCloseDecision)
                {
                    return;
                }

                ShowGenerationInProgressClosePrompt();
                return;
            }

            if (_awaitingAbandonCloseDecision)
            {
                return;
            }

            if (ShouldConfirmAbandonFlowClose())
            {
                ShowAbandonFlowClosePrompt();
                return;
            }

            CloseDialog();
        }

        private void CloseDialog()
        {
            // Dismiss is tracked only for onboarding closes that carry no result or error, so
            // accepted projects and error exits are not counted as dismissals.
            if (DialogAction == ObCreateWithErixDialogActions.NotSet && _flowInitiator == ObCreateWithErixFlowInitiator.Onboarding)
            {
                UPSHelper.Instance.TrackingClient.TrackOnboardingEvent(OnboardingSteps.CreateWithErix, "DismissDialog");
            }

            StopLoadTimeout();
            Close();
        }

        /// <summary>
        /// Runs after each finished navigation and injects the page bridge. HostApp.postMessage
        /// serializes object messages to JSON and forwards them to the native bridge handler when
        /// that handler exists. receiveMessage parses JSON strings and re-dispatches them as a
        /// window message event. A receiveMessage the page already defines is kept, while
        /// postMessage is always replaced.
        /// </summary>
        public override async void OnFinishedLoad(string url)
        {
            base.OnFinishedLoad(url);

            await CallJavascriptAsync(@"
                (function() {
                    console.log('[Native App] Installing window.HostApp interface.');

                    window.HostApp = window.HostApp || {};
                    window.HostApp.postMessage = function(message) {
                        try {
                            var messageJson = typeof message === 'string'
                                ? message
                                : JSON.stringify(message);

                            if (window.webkit &&
                                window.webkit.messageHandlers &&
                                window.webkit.messageHandlers.bridge) {
                                window.webkit.messageHandlers.bridge.postMessage(messageJson);
                            }
                        } catch (error) {
                            console.error('[Native App] Failed to post HostApp message.', error);
                        }
                    };

                    window.ERIX_CP_UI_HOST = window.ERIX_CP_UI_HOST || {};
                    window.ERIX_CP_UI_HOST.receiveMessage = window.ERIX_CP_UI_HOST.receiveMessage || function(message) {
                        var normalizedMessage = message;

                        if (typeof normalizedMessage === 'string') {
                            try {
                                normalizedMessage = JSON.parse(normalizedMessage);
                            } catch (error) {
                            }
                        }

                        if (typeof window.dispatchEvent === 'function' && typeof MessageEvent === 'function') {
                            window.dispatchEvent(new MessageEvent('message', {
                                data: normalizedMessage
                            }));
                        }
                    };

                    console.log('[Native App] Installed window.HostApp interface.');
                })();");

            // The web view becomes visible once the bridge is installed, even before app_loaded.
            // The loading indicator is only hidden by HandleAppLoaded.
            WebView.Hidden = false;
        }

        /// <summary>
        /// Returns true only for a message from the expected page source with one of the listed
        /// types, compared exactly. Unparseable input, another source or an unknown type returns
        /// false.
        /// </summary>
        protected override bool OnWindowMessageReceived(NSDictionary message)
        {
            var hostMessage = ParseWindowMessage(message);
            if (hostMessage == null || !string.Equals(hostMessage.Source, "erix-cp-ui", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            switch (hostMessage.Type)
            {
                case "app_loaded":
                    HandleAppLoaded(hostMessage);
                    return true;
                case "generation_started":
                    HandleGenerationStarted();
                    return true;
                case "generation_completed":
                    HandleGenerationCompleted(hostMessage);
                    return true;
                case "generation_error":
                    HandleGenerationError(hostMessage);
                    return true;
                case "project_documentation_picker_requested":
                case "project_template_picker_requested":
                    // Picker requests are not awaited here, so this method returns at once. The
                    // chosen file goes back to the page later as a separate result message.
                    _ = HandleAttachmentPickerRequestAsync(hostMessage);
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Builds the page URL from fixed flags, the client app name, the flow initiator and a
        /// ticks timestamp. Blank values are dropped, and keys and values are escaped. With beta
        /// services, the path switches to the beta app and debug=1 is added.
        /// </summary>
        private string BuildErixRemoteUrl()
        {
            var queryFields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                ["noHeader"] = "1",
                ["embedded"] = "1",
                ["hostAppVersion"] = "2",
                ["clientAppName"] = GetClientAppName(),
                ["clientFlowInitiator"] = _flowInitiator.ToString(),
                ["t"] = DateTime.UtcNow.Ticks.ToString()
            };

            if (AppDelegate.UseBetaServices)
            {
                queryFields["debug"] = "1";
            }

            // For example, this gives
            // noHeader=1&embedded=1&hostAppVersion=2&clientAppName=PvmSite&clientFlowInitiator=Onboarding&t=<ticks>,
            // in the dictionary's enumeration order.
            var encodedQuery = string.Join(
                "&",
                queryFields
                    .Where(pair => !string.IsNullOrWhiteSpace(pair.Value))
                    .Select(pair => Uri.EscapeDataString(pair.Key) + "=" + Uri.EscapeDataString(pair.Value)));

            var urlBuilder = new UriBuilder(Uri.UriSchemeHttps, "api.assistant-service.example")
            {
                Path = AppDelegate.UseBetaServices
                    ? "egp-beta/embedded/project-generation/app/"
                    : "egp/embedded/project-generation/app/",
                Query = encodedQuery
            };

            return urlBuilder.Uri.ToString();
        }

        /// <summary>
        /// Four possible names from two switches: HPP mode picks the Hpm or Pvm prefix, and InStore
        /// picks the Store or Site suffix.
        /// </summary>
        private static string GetClientAppName()
        {
            if (AppDelegate.HPPMode)
            {
                return AppDelegate.InStore ? "HpmStore" : "HpmSite";
            }

            return AppDelegate.InStore ? "PvmStore" : "PvmSite";
        }

        /// <summary>
        /// Shrinks the dialog to fit the visible frame of the window's screen. An oversized width
        /// becomes the screen width, and an oversized height becomes the screen height minus 30;
        /// for example, a 1000-point height on an 800-point screen becomes 770. Nothing happens
        /// while the window or screen is unavailable, and sizes that already fit are left alone.
        /// </summary>
        private void AdjustDialogSizeToScreen()
        {
            var screenSize = Window?.Screen?.VisibleFrame.Size;
            if (screenSize == null)
            {
                return;
            }

            var width = Size.Width > screenSize.Value.Width ? screenSize.Value.Width : Size.Width;
            var height = Size.Height > screenSize.Value.Height ? screenSize.Value.Height - 30 : Size.Height;
            if (Size.Width != width || Size.Height != height)
            {
                Size = new CoreGraphics.CGSize(width, height);
            }
        }

        /// <summary>
        /// Builds the coloured header. A white backing view fills everything but the top
        /// HeaderHeight points. Title and subtitle labels are inset 40 points from each side and
        /// pinned to the top as the view resizes. The web view is cut to end below the header, and
        /// the close button gets a white image to show on the header colour.
        /// </summary>
        private void SetupErixHeader()
        {
            HeaderColor = NSColor.FromRgb(67, 115, 51);
            var backgroundView = new CustomBackgroundNSView(new CGRect(0, 0, BackgroundView.Frame.Width, BackgroundView.Frame.Height - HeaderHeight))
            {
                backgroundColor = NSColor.White,
                AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable
            };

            // The backing view is inserted below the web view, so the page draws over it and the
            // white only shows where the page is transparent.
            BackgroundView.AddSubview(backgroundView, NSWindowOrderingMode.Below, WebView);

            // AppKit's y axis grows upward, so offsets from the frame height place the title 32
            // points and the subtitle 48 points below the top edge.
            var titleY = BackgroundView.Frame.Height - 28;

            var titleLabel = new TransparentTextField
            {
                StringValue = "✨ Erix.AI",
                Editable = false,
                UsesSingleLineMode = true,
                Alignment = NSTextAlignment.Center,
                TextColor = NSColor.White,
                Frame = new CGRect(40, titleY - 4, BackgroundView.Frame.Width - 80, 20),
                AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MinYMargin
            };

            BackgroundView.AddSubview(titleLabel);

            var subtitleLabel = new TransparentTextField
            {
                StringValue = "Your Project Management Assistant",
                Editable = false,
                UsesSingleLineMode = true,
                Alignment = NSTextAlignment.Center,
                TextColor = NSColor.White,
                Frame = new CGRect(40, titleY - 20, BackgroundView.Frame.Width - 80, 20),
                AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MinYMargin
            };

            BackgroundView.AddSubview(subtitleLabel);
            WebView.Frame = new CGRect(WebView.Frame.X, WebView.Frame.Y, WebView.Frame.Width, BackgroundView.Frame.Height - HeaderHeight);
            CloseButton.Image = MacUtils.loadImageFromBundle("Images/closeButtonTGF-white.png");
        }

        /// <summary>
        /// Restarts the timer: any previous timer is invalidated and the loaded flag reset, so only
        /// the latest load counts. If the page hasn't reported app_loaded 30 seconds later, a
        /// TimeoutException is tracked and the dialog ends with LoadError.
        /// </summary>
        private void StartLoadTimeout()
        {
            StopLoadTimeout();
            _erixAppLoaded = false;

            _loadTimeoutTimer = NSTimer.CreateScheduledTimer(LoadTimeoutSeconds, _ =>
            {
                if (!_erixAppLoaded)
                {
                    Tracking.TrackError(new TimeoutException($"Loading Erix GP timed out after {LoadTimeoutSeconds} seconds."));
                    EndWithError();
                }
            });
        }

        private void StopLoadTimeout()
        {
            _loadTimeoutTimer?.Invalidate();
            _loadTimeoutTimer = null;
        }

        /// <summary>
        /// Marks the page as ready. It stops the timeout, applies the page's requested size, shows
        /// the web view and hides the loading indicator.
        /// </summary>
        private void HandleAppLoaded(ErixHostMessage message)
        {
            _erixAppLoaded = true;
            StopLoadTimeout();
            ApplyPreferredWindowSize(message);
            WebView.Hidden = false;
            HideLoading();
        }

        /// <summary>
        /// Sets the dialog to the page's preferred size plus the header, then clamps it to the
        /// screen; for example, 600 by 700 becomes 600 by 756 before clamping. A missing size or a
        /// non-positive width or height leaves the size unchanged. Parse errors, including a null
        /// payload, are tracked and ignored.
        /// </summary>
        private void ApplyPreferredWindowSize(ErixHostMessage message)
        {
            try
            {
                var payload = message.Payload.ToObject<AppLoadedPayload>();
                var preferredWindowSize = payload.PreferredWindowSize;
                if (preferredWindowSize == null || preferredWindowSize.Width <= 0 || preferredWindowSize.Height <= 0)
                {
                    return;
                }

                Size = new CoreGraphics.CGSize(preferredWindowSize.Width, preferredWindowSize.Height + HeaderHeight);
                AdjustDialogSizeToScreen();
            }
            catch (Exception e)
            {
                Tracking.TrackError(e);
            }
        }

        /// <summary>
        /// Stores the message and, unless the close sheet is open, either accepts it or drops it
        /// because the user already chose to close. While the sheet is open, it only records the
        /// completion and clears any stored error, so the latest outcome wins.
        /// </summary>
        private void HandleGenerationCompleted(ErixHostMessage message)
        {
            _generationInProgress = false;
            _generationCompletedMessage = message;

            if (_awaitingGenerationCloseDecision)
            {
                _deferredGenerationCompleted = true;
                _deferredGenerationErrorMessage = null;
                return;
            }

            if (_discardGeneratedProject)
            {
                DiscardGeneratedProject();
                return;
            }

            AcceptGeneratedProject();
        }

        /// <summary>
        /// Drops any stored completion and resolves the page's error text before the shared error
        /// path.
        /// </summary>
        private void HandleGenerationError(ErixHostMessage message)
        {
            _generationInProgress = false;
            _generationCompletedMessage = null;
            HandleGenerationError(TryExtractGenerationErrorMessage(message));
        }

        /// <summary>
        /// Resets all per-run state, so a new generation starts clean after an earlier error,
        /// discard or deferred outcome.
        /// </summary>
        private void HandleGenerationStarted()
        {
            _generationInProgress = true;
            _generationCompletedMessage = null;
            _deferredGenerationCompleted = false;
            _deferredGenerationErrorMessage = null;
            _discardGeneratedProject = false;
            CreateProjectResult = null;
            ErrorMessage = string.Empty;
        }

        /// <summary>
        /// Takes payload.result when the payload is an object with that key, and otherwise the
        /// payload itself. A string token is parsed as JSON text, and any other token is converted
        /// directly. A null or empty token, or a parse failure, returns false; a failure is also
        /// tracked and clears CreateProjectResult.
        /// </summary>
        private bool TryExtractCreateProjectResult(ErixHostMessage message)
        {
            try
            {
                var resultToken = (message.Payload as JObject)?["result"] ?? message.Payload;
                if (resultToken == null || resultToken.Type == JTokenType.Null)
                {
                    return false;
                }

                if (resultToken.Type == JTokenType.String)
                {
                    var json = resultToken.ToString();
                    if (string.IsNullOrEmpty(json))
                    {
                        return false;
                    }

                    CreateProjectResult = JsonConvert.DeserializeObject<CreateProjectWithErixResultModel>(json);
                }
                else
                {
                    CreateProjectResult = resultToken.ToObject<CreateProjectWithErixResultModel>();
                }

                return CreateProjectResult != null;
            }
            catch (Exception e)
            {
                Tracking.TrackError(e);
                CreateProjectResult = null;
                return false;
            }
        }

        /// <summary>
        /// Accepts the payload either as a JSON string or as an object with a Message field. A null
        /// payload, a blank message or a parse failure all fall back to the default localized text.
        /// </summary>
        private string TryExtractGenerationErrorMessage(ErixHostMessage message)
        {
            try
            {
                if (message?.Payload == null)
                {
                    return DefaultGenerationErrorMessage;
                }

                CreateProjectWithErixGenerationErrorPayload payload;
                if (message.Payload.Type == JTokenType.String)
                {
                    payload = JsonConvert.DeserializeObject<CreateProjectWithErixGenerationErrorPayload>(message.Payload.ToString());
                }
                else
                {
                    payload = message.Payload.ToObject<CreateProjectWithErixGenerationErrorPayload>();
                }

                return string.IsNullOrWhiteSpace(payload?.Message) ? DefaultGenerationErrorMessage : payload.Message;
            }
            catch (Exception e)
            {
                Tracking.TrackError(e);
                return DefaultGenerationErrorMessage;
            }
        }

        /// <summary>
        /// Resolves a blank message to the default. It then either ends the dialog with
        /// GenerationError or, while the close sheet is open, stores the message to replay if the
        /// user chooses to wait.
        /// </summary>
        private void HandleGenerationError(string errorMessage)
        {
            var resolvedErrorMessage = string.IsNullOrWhiteSpace(errorMessage)
                ? DefaultGenerationErrorMessage
                : errorMessage;

            // An error always replaces a stored completion, matching HandleGenerationCompleted,
            // which clears a stored error.
            _deferredGenerationCompleted = false;

            if (_awaitingGenerationCloseDecision)
            {
                _deferredGenerationErrorMessage = resolvedErrorMessage;
                return;
            }

            _deferredGenerationErrorMessage = null;
            EndWithGenerationError(resolvedErrorMessage);
        }

        /// <summary>
        /// Closes with AcceptProject only when the stored message parses into a result whose
        /// project has at least one task. Otherwise the result is cleared and the run goes through
        /// the generation error path with the default text.
        /// </summary>
        private void AcceptGeneratedProject()
        {
            if (!TryExtractCreateProjectResult(_generationCompletedMessage))
            {
                CreateProjectResult = null;
                HandleGenerationError(DefaultGenerationErrorMessage);
                return;
            }

            if (CreateProjectResult?.Project?.Tasks == null || !CreateProjectResult.Project.Tasks.Any())
            {
                CreateProjectResult = null;
                HandleGenerationError(DefaultGenerationErrorMessage);
                return;
            }

            if (_flowInitiator == ObCreateWithErixFlowInitiator.Onboarding)
            {
                UPSHelper.Instance.TrackingClient.TrackOnboardingEvent(OnboardingSteps.CreateWithErix, "AcceptProjectFromErix");
            }

            DialogAction = ObCreateWithErixDialogActions.AcceptProject;
            Close();
        }

        /// <summary>
        /// Marks the run as discarded and clears every stored result and deferred outcome, so a
        /// completion arriving later is dropped. An AcceptProject action is reverted to NotSet, so
        /// Show applies nothing.
        /// </summary>
        private void DiscardGeneratedProject()
        {
            _discardGeneratedProject = true;
            _generationCompletedMessage = null;
            _deferredGenerationCompleted = false;
            _deferredGenerationErrorMessage = null;
            CreateProjectResult = null;

            if (DialogAction == ObCreateWithErixDialogActions.AcceptProject)
            {
                DialogAction = ObCreateWithErixDialogActions.NotSet;
            }
        }

        /// <summary>
        /// Runs the file picker for a page request and replies once with the request's id. Requests
        /// that fail to parse, lack an id or have an unknown type get no reply at all. Picker
        /// exceptions are tracked and shown in a warning alert, and the page still receives a
        /// reply.
        /// </summary>
        private async Task HandleAttachmentPickerRequestAsync(ErixHostMessage message)
        {
            var request = TryParseAttachmentPickerRequest(message);
            var resultMessageType = GetAttachmentPickerResultMessageType(message.Type);
            if (request == null || string.IsNullOrWhiteSpace(request.RequestId) || string.IsNullOrWhiteSpace(resultMessageType))
            {
                return;
            }

            AttachmentPickerSelectedFile selectedFile = null;
            try
            {
                selectedFile = PickAttachmentFile(message.Type, request);
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
                new NSAlert
                {
                    AlertStyle = NSAlertStyle.Warning,
                    MessageText = GetAttachmentPickerFailureMessage(ex)
                }.RunModal();
            }

            // cancelled is true whenever no file came back: the user cancelled, the file failed a
            // check, or the picker threw.
            await PostAttachmentPickerResultAsync(resultMessageType, request.RequestId, selectedFile == null, selectedFile);
        }

        private static string GetAttachmentPickerFailureMessage(Exception ex)
        {
            if (ex is IOException)
            {
                return AttachmentPickerFileLockedErrorMessage;
            }

            return AttachmentPickerErrorMessage;
        }

        private static AttachmentPickerRequestPayload TryParseAttachmentPickerRequest(ErixHostMessage message)
        {
            try
            {
                return message.Payload.ToObject<AttachmentPickerRequestPayload>();
            }
            catch (Exception e)
            {
                Tracking.TrackError(e);
                return null;
            }
        }

        /// <summary>
        /// Shows a single-file open panel filtered to the allowed types, then checks the choice
        /// again before reading it. The file must exist, have an allowed extension and fit the size
        /// limit. A wrong type or size shows an alert and returns null, a missing path or file
        /// returns null silently, and unsupported or multi-select requests throw.
        /// </summary>
        private AttachmentPickerSelectedFile PickAttachmentFile(string requestMessageType, AttachmentPickerRequestPayload request)
        {
            var dialogOptions = ResolveAttachmentPickerOptions(requestMessageType, request);
            if (dialogOptions == null)
            {
                throw new InvalidOperationException("Unsupported attachment picker request.");
            }

            if (request.Multiple)
            {
                throw new InvalidOperationException("Multiple attachment selection is not supported.");
            }

            var panel = NSOpenPanel.OpenPanel;
            panel.CanChooseFiles = true;
            panel.CanChooseDirectories = false;
            panel.AllowsMultipleSelection = false;

            // Extensions are turned into content types without the leading dot. If none resolve,
            // the panel stays unfiltered and the extension check below still applies.
            var contentTypes = dialogOptions.AllowedExtensions
                .Select(@extension => UTType.CreateFromExtension(@extension.TrimStart('.')))
                .Where(contentType => contentType != null)
                .ToArray();
            if (contentTypes.Length > 0)
            {
                panel.AllowedContentTypes = contentTypes;
                panel.AllowsOtherFileTypes = false;
            }

            panel.Title = dialogOptions.Title;

            // A cancelled panel or an empty selection returns null, which the caller reports as
            // cancelled.
            if (panel.RunModal() != (int)NSModalResponse.OK || panel.Urls.Length == 0)
            {
                return null;
            }

            var selectedPath = panel.Urls[0].Path;
            if (string.IsNullOrWhiteSpace(selectedPath))
            {
                return null;
            }

            var fileInfo = new FileInfo(selectedPath);
            if (!fileInfo.Exists)
            {
                return null;
            }

            // The extension is checked again here because the panel filter may be absent, and
            // because AllowsOtherFileTypes is only turned off when a filter was set.
            if (!HasAllowedAttachmentExtension(fileInfo, dialogOptions.AllowedExtensions))
            {
                new NSAlert
                {
                    AlertStyle = NSAlertStyle.Warning,
                    MessageText = "Only " + dialogOptions.AllowedFileTypeDescription + " files are allowed."
                }.RunModal();
                return null;
            }

            // A missing, zero or negative limit becomes 10 MB. For example, a limit of 5 allows 5
            // * 1024 * 1024 = 5,242,880 bytes, and the long factors keep large limits from
            // overflowing int.
            var maxFileSizeMb = request.MaxFileSizeMb.GetValueOrDefault(10);

            if (maxFileSizeMb <= 0)
            {
                maxFileSizeMb = 10;
            }

            var maxFileSizeBytes = maxFileSizeMb * 1024L * 1024L;
            if (fileInfo.Length > maxFileSizeBytes)
            {
                new NSAlert
                {
                    AlertStyle = NSAlertStyle.Warning,
                    MessageText = $"The selected file exceeds the maximum allowed size of {maxFileSizeMb} MB."
                }.RunModal();
                return null;
            }

            // The whole file is read into memory and sent base64 encoded. LastModified is the last
            // write time in Unix milliseconds.
            return new AttachmentPickerSelectedFile
            {
                Name = fileInfo.Name,
                MimeType = ResolveSelectedMimeType(request, fileInfo.Extension),
                LastModified = new DateTimeOffset(fileInfo.LastWriteTimeUtc).ToUnixTimeMilliseconds(),
                Base64Content = Convert.ToBase64String(File.ReadAllBytes(fileInfo.FullName))
            };
        }

        /// <summary>
        /// Either known request type, or an Accept value of exactly .pdf or .mpp, yields the same
        /// options: PDF or .mpp files in a panel titled Select File. Anything else returns null,
        /// which PickAttachmentFile treats as unsupported.
        /// </summary>
        private AttachmentPickerDialogOptions ResolveAttachmentPickerOptions(string requestMessageType, AttachmentPickerRequestPayload request)
        {
            if (request == null)
            {
                return null;
            }

            var normalizedAccept = (request.Accept ?? string.Empty).Trim();
            if (string.Equals(requestMessageType, "project_documentation_picker_requested", StringComparison.OrdinalIgnoreCase)
                || string.Equals(requestMessageType, "project_template_picker_requested", StringComparison.OrdinalIgnoreCase)
                || string.Equals(normalizedAccept, ".pdf", StringComparison.OrdinalIgnoreCase)
                || string.Equals(normalizedAccept, ".mpp", StringComparison.OrdinalIgnoreCase))
            {
                return new AttachmentPickerDialogOptions
                {
                    Title = "Select File",
                    DefaultExtension = ".pdf",
                    AllowedExtensions = new List<string> { ".pdf", ".mpp" },
                    AllowedFileTypeDescription = "PDF (.pdf) or Microsoft Project (.mpp)"
                };
            }

            return null;
        }

        /// <summary>
        /// Chooses the MIME type from the picked file's extension. .mpp gets the project type, and
        /// every other extension, which after the checks above can only be .pdf, gets the PDF type.
        /// </summary>
        private static string ResolveSelectedMimeType(AttachmentPickerRequestPayload request, string selectedExtension)
        {
            if (string.Equals(selectedExtension, ".mpp", StringComparison.OrdinalIgnoreCase))
            {
                return GetPreferredMimeType(request, "application/vnd.ms-project", "application/vnd.ms-project");
            }

            return GetPreferredMimeType(request, "application/pdf", "application/pdf");
        }

        /// <summary>
        /// Returns the first non-blank entry in the page's preferred list that equals the expected
        /// type, ignoring case; with a blank expected type, any non-blank entry matches. If the
        /// page lists the type, its own spelling is returned, and otherwise the fallback is.
        /// </summary>
        private static string GetPreferredMimeType(AttachmentPickerRequestPayload request, string fallbackMimeType, string expectedMimeType)
        {
            var preferredMimeType = request?.PreferredMimeTypes?.FirstOrDefault(mimeType =>
                !string.IsNullOrWhiteSpace(mimeType) &&
                (string.IsNullOrWhiteSpace(expectedMimeType) || string.Equals(mimeType, expectedMimeType, StringComparison.OrdinalIgnoreCase)));

            if (!string.IsNullOrWhiteSpace(preferredMimeType))
            {
                return preferredMimeType;
            }

            return fallbackMimeType;
        }

        /// <summary>
        /// Compares the extension including its dot and ignoring case, so report.PDF matches .pdf.
        /// A null file, a null list or an empty list rejects everything.
        /// </summary>
        private static bool HasAllowedAttachmentExtension(FileInfo fileInfo, IReadOnlyCollection<string> allowedExtensions)
        {
            if (fileInfo == null || allowedExtensions == null || allowedExtensions.Count == 0)
            {
                return false;
            }

            return allowedExtensions.Any(expectedExtension =>
                string.Equals(fileInfo.Extension, expectedExtension, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Maps each request type to its result type. Unknown types give null, and
        /// HandleAttachmentPickerRequestAsync then sends no reply.
        /// </summary>
        private static string GetAttachmentPickerResultMessageType(string requestMessageType)
        {
            if (string.Equals(requestMessageType, "project_documentation_picker_requested", StringComparison.OrdinalIgnoreCase))
            {
                return "project_documentation_picker_result";
            }

            if (string.Equals(requestMessageType, "project_template_picker_requested", StringComparison.OrdinalIgnoreCase))
            {
                return "project_template_picker_result";
            }

            return null;
        }

        /// <summary>
        /// Builds the reply with the request id and the cancel flag. When a file was picked, it
        /// adds the file's name, MIME type, modification time and base64 content, and otherwise
        /// selectedFile is null.
        /// </summary>
        private Task<string> PostAttachmentPickerResultAsync(
            string resultMessageType,
            string requestId,
            bool cancelled,
            AttachmentPickerSelectedFile selectedFile)
        {
            var payload = new
            {
                requestId,
                cancelled,
                selectedFile = selectedFile == null
                    ? null
                    : new
                    {
                        name = selectedFile.Name,
                        mimeType = selectedFile.MimeType,
                        lastModified = selectedFile.LastModified,
                        base64Content = selectedFile.Base64Content
                    }
            };

            return PostWindowMessageAsync(new
            {
                source = "erix-host-app",
                type = resultMessageType,
                payload
            });
        }

        /// <summary>
        /// Asks in a sheet whether to close while generating. The first button discards the run and
        /// closes. The second clears the discard flag and replays any outcome that arrived while
        /// the sheet was open. Without a window no sheet appears, and the close request is ignored.
        /// </summary>
        private void ShowGenerationInProgressClosePrompt()
        {
            var window = Window;
            if (window == null)
            {
                return;
            }

            // Set before the sheet opens, so completion and error messages arriving meanwhile are
            // stored instead of acted on.
            _awaitingGenerationCloseDecision = true;

            var closeAlert = new NSAlert
            {
                AlertStyle = NSAlertStyle.Warning,
                MessageText = GetLocalizedText("Erix_AI_CP_CloseWhileGenerating_Message")
            };
            closeAlert.AddButton(GetLocalizedText("Erix_AI_CP_CloseWhileGenerating_CloseAnyway"));
            closeAlert.AddButton(GetLocalizedText("Erix_AI_CP_CloseWhileGenerating_Wait"));
            closeAlert.BeginSheet(window, response =>
            {
                _awaitingGenerationCloseDecision = false;

                if ((long)response == FirstAlertButton)
                {
                    DiscardGeneratedProject();
                    CloseDialog();
                    return;
                }

                _discardGeneratedProject = false;
                ProcessDeferredGenerationOutcome();
            });
        }

        /// <summary>
        /// True once the dialog has been open for at least AbandonFlowClosePromptDelay. It is false
        /// while the entry time is still unset.
        /// </summary>
        private bool ShouldConfirmAbandonFlowClose()
        {
            return _enteredDialogAtUtc != default(DateTime) &&
                   DateTime.UtcNow - _enteredDialogAtUtc >= AbandonFlowClosePromptDelay;
        }

        /// <summary>
        /// Asks whether to abandon the flow. Yes, the first button, closes; No only dismisses the
        /// sheet and keeps the dialog open. Without a window the close request is ignored.
        /// </summary>
        private void ShowAbandonFlowClosePrompt()
        {
            var window = Window;
            if (window == null)
            {
                return;
            }

            _awaitingAbandonCloseDecision = true;

            var closeAlert = new NSAlert
            {
                AlertStyle = NSAlertStyle.Warning,
                MessageText = GetLocalizedText("Erix_AI_CP_CloseBeforeFinish_Message")
            };
            closeAlert.AddButton(GetLocalizedText("TgfDlg_Yes"));
            closeAlert.AddButton(GetLocalizedText("TgfDlg_No"));

            closeAlert.BeginSheet(window, response =>
            {
                _awaitingAbandonCloseDecision = false;

                if ((long)response == FirstAlertButton)
                {
                    CloseDialog();
                }
            });
        }

        /// <summary>
        /// Replays what arrived while the close sheet was open. A completion is accepted, and an
        /// error ends the dialog. If neither arrived, generation continues and a later message is
        /// handled directly.
        /// </summary>
        private void ProcessDeferredGenerationOutcome()
        {
            if (_deferredGenerationCompleted)
            {
                _deferredGenerationCompleted = false;
                AcceptGeneratedProject();
                return;
            }

            if (_deferredGenerationErrorMessage != null)
            {
                var message = _deferredGenerationErrorMessage;
                _deferredGenerationErrorMessage = null;
                HandleGenerationError(message);
            }
        }

        /// <summary>
        /// Load and timeout failures end with LoadError, which Show reports with a load-specific
        /// default text.
        /// </summary>
        private void EndWithError(string errorMessage = null)
        {
            EndWithDialogError(ObCreateWithErixDialogActions.LoadError, errorMessage);
        }

        private void EndWithGenerationError(string errorMessage = null)
        {
            EndWithDialogError(ObCreateWithErixDialogActions.GenerationError, errorMessage);
        }

        /// <summary>
        /// Every error exit stops the timer, clears the generation flag, records the message for
        /// Show (it may be null), sets the action and closes.
        /// </summary>
        private void EndWithDialogError(ObCreateWithErixDialogActions dialogAction, string errorMessage = null)
        {
            StopLoadTimeout();
            _generationInProgress = false;
            ErrorMessage = errorMessage;
            DialogAction = dialogAction;
            Close();
        }

        /// <summary>
        /// Serializes the native dictionary to JSON and deserializes it into a typed message,
        /// leaving Payload as a raw JToken for each handler to read. Serialization errors, empty
        /// output and parse failures are tracked and give null.
        /// </summary>
        private static ErixHostMessage ParseWindowMessage(NSDictionary message)
        {
            try
            {
                NSError error;
                var jsonData = NSJsonSerialization.Serialize(message, 0, out error);
                if (error != null)
                {
                    throw new InvalidOperationException(error.LocalizedDescription);
                }

                var json = NSString.FromData(jsonData, NSStringEncoding.UTF8)?.ToString();
                if (string.IsNullOrWhiteSpace(json))
                {
                    return null;
                }

                return JsonConvert.DeserializeObject<ErixHostMessage>(json);
            }
            catch (Exception e)
            {
                Tracking.TrackError(e);
                return null;
            }
        }

        private static string GetLocalizedText(string key)
        {
            return AlveTra.Global.app.Lang.ValueForKey(key);
        }

        /// <summary>
        /// Runs the dialog modally and acts on how it ended. Load and generation errors show an
        /// alert, with a default text when the message is blank. An accepted project is built into
        /// the attached document; onboarding flows then save it under the project title and
        /// schedule the share message before the assistant is shown. A plain close does nothing
        /// more.
        /// </summary>
        public static void Show(MyDocument attachedDocument, ObCreateWithErixFlowInitiator flowInitiator)
        {
            try
            {
                if (attachedDocument == null)
                {
                    Tracking.TrackError(new Exception("Attached document is null before opening Create With Erix dialog."));
                    return;
                }

                ObCreateWithErixDialogActions dialogAction = ObCreateWithErixDialogActions.NotSet;
                CreateProjectWithErixResultModel createProjectResult = null;
                string errorMessage = null;

                // The results are copied out inside the using block, so they are read before the
                // dialog is disposed.
                using (var dialog = new ObCreateWithErixWebDialog(attachedDocument, flowInitiator))
                {
                    dialog.showDialog();
                    dialogAction = dialog.DialogAction;
                    createProjectResult = dialog.CreateProjectResult;
                    errorMessage = dialog.ErrorMessage;
                }

                if (dialogAction == ObCreateWithErixDialogActions.LoadError)
                {
                    new NSAlert
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        MessageText = string.IsNullOrWhiteSpace(errorMessage) ? GetLocalizedText("Erix_AI_CP_Error_LoadUrl") : errorMessage
                    }.RunModal();
                    return;
                }

                if (dialogAction == ObCreateWithErixDialogActions.GenerationError)
                {
                    new NSAlert
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        MessageText = string.IsNullOrWhiteSpace(errorMessage) ? DefaultGenerationErrorMessage : errorMessage
                    }.RunModal();
                    return;
                }

                if (dialogAction == ObCreateWithErixDialogActions.AcceptProject)
                {
                    if (createProjectResult == null)
                    {
                        Tracking.TrackError(new Exception("CreateProjectWithErixResult is null on AcceptProject action."));
                        new NSAlert
                        {
                            AlertStyle = NSAlertStyle.Warning,
                            MessageText = DefaultGenerationErrorMessage
                        }.RunModal();
                        return;
                    }

                    // Nothing follows if the document or its file is missing; that case is tracked
                    // inside the call, and no alert is shown.
                    if (!AcceptProjectWithErixResult(attachedDocument, createProjectResult))
                    {
                        return;
                    }

                    if (flowInitiator == ObCreateWithErixFlowInitiator.Onboarding)
                    {
                        // With beta services the current ticks are appended, so a project titled
                        // Plan is saved as Plan_<ticks>.mpp instead of Plan.mpp.
                        var fileName = !AppDelegate.UseBetaServices
                            ? createProjectResult.Project.Title + ".mpp"
                            : $"{createProjectResult.Project.Title}_{DateTime.Now.Ticks}.mpp";

                        attachedDocument.ObSaveFileInDrive365(fileName);
                        ObShareYourProjectInAppMessage.ShowAfter(ObShareYourProjectInAppMessage.ShowDelay);
                    }

                    attachedDocument.ShowErixAssistantAfterCreateWithErix(
                        "Your project is ready! How would you like to proceed?",
                        flowInitiator == ObCreateWithErixFlowInitiator.Onboarding);
                }
            }
            catch (Exception e)
            {
                Tracking.TrackError(e);
            }
        }

        /// <summary>
        /// Builds the generated project into the document's file and refreshes the screen. It
        /// returns false without changing anything when the document, the result or the file is
        /// null.
        /// </summary>
        private static bool AcceptProjectWithErixResult(MyDocument attachedDocument, CreateProjectWithErixResultModel createProjectWithErixResult)
        {
            if (attachedDocument == null)
            {
                Tracking.TrackError(new Exception("Attached document is null while accepting project with Erix."));
                return false;
            }

            if (createProjectWithErixResult == null)
            {
                return false;
            }

            var mppFile = attachedDocument.mppFile;
            if (mppFile == null)
            {
                Tracking.TrackError(new Exception("Attached document MPP file is null while accepting project with Erix."));
                return false;
            }

            mppFile.BuildFromCreateWithErixProject(createProjectWithErixResult);
            attachedDocument.RefreshScreen(true);
            return true;
        }

        private sealed class CreateProjectWithErixGenerationErrorPayload
        {
            public string Message { get; set; }
        }

        /// <summary>
        /// Envelope for every page message. Source is compared ignoring case, Type picks the
        /// handler, and Payload stays raw JSON for the handler to read.
        /// </summary>
        private sealed class ErixHostMessage
        {
            public required string Source { get; set; }
            public required string Type { get; set; }
            public required JToken Payload { get; set; }
            public required string Timestamp { get; set; }
        }

        private sealed class AppLoadedPayload
        {
            public required PreferredWindowSizePayload PreferredWindowSize { get; set; }
        }

        /// <summary>
        /// Size in points that the page asks for, without the header; a non-positive width or
        /// height is ignored.
        /// </summary>
        private sealed class PreferredWindowSizePayload
        {
            public int Width { get; set; }
            public int Height { get; set; }
        }

        /// <summary>
        /// A page's file request. RequestId is echoed in the reply, PreferredMimeTypes can supply
        /// the spelling of the MIME type, MaxFileSizeMb falls back to 10, and Multiple must be
        /// false.
        /// </summary>
        private sealed class AttachmentPickerRequestPayload
        {
            public required string RequestId { get; set; }
            public required string Accept { get; set; }
            public required List<string> PreferredMimeTypes { get; set; }
            public int? MaxFileSizeMb { get; set; }
            public bool Multiple { get; set; }
        }

        /// <summary>
        /// Picker settings. AllowedExtensions include the dot and drive both the panel filter and
        /// the later check, and the description fills the wrong-type alert.
        /// </summary>
        private sealed class AttachmentPickerDialogOptions
        {
            public required string Title { get; set; }
            public required string DefaultExtension { get; set; }
            public required List<string> AllowedExtensions { get; set; }
            public required string AllowedFileTypeDescription { get; set; }
        }

        /// <summary>
        /// File returned to the page: the name with its extension, the MIME type, the write time in
        /// Unix milliseconds and the base64 content.
        /// </summary>
        private sealed class AttachmentPickerSelectedFile
        {
            public required string Name { get; set; }
            public required string MimeType { get; set; }
            public required long LastModified { get; set; }
            public required string Base64Content { get; set; }
        }
    }
}
