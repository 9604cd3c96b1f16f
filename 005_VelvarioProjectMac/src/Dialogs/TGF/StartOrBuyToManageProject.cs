/*
 * Shows a modal store dialog that offers a free trial, a new subscription or a Business upgrade.
 * Its window holds a marketing web page on the left, a plan picker web page on the right and a
 * footer underneath. The constructor records the mode flags and the window size. WindowDidLoad
 * builds the views once the app has received its store products, and until then it polls every
 * five seconds. Scripts injected into each page post button and plan clicks back to native
 * handlers, which start a purchase, open a help page or change the selected plan. A purchase
 * completion arrives through AppDelegate.PurchaseRestoreCompleted, which is set when the views are
 * built and cleared when the dialog is closed.
 */
using System;
using System.Runtime.InteropServices;
using AppKit;
using CoreFoundation;
using CoreGraphics;
using Foundation;
using ValdeTra.src.support.Tracking;
using WebKit;

namespace Velvario.ProjectMac.Dialogs.TGF
{
    /// <summary>
    /// Inherits the nib window, the close and back buttons, the Size handling and the modal loop
    /// from StoreEnforcementDialogBase.
    /// </summary>
    public class StartOrBuyToManageProject : StoreEnforcementDialogBase
    {
        #region Private Variables

        private NSView _mainView;
        /// <summary>
        /// Starts at 650 points, and the constructor lowers it to 500 for the expired and upgrade
        /// modes.
        /// </summary>
        private int _dialogHeight = 650;
        private NSView _leftView;
        private NSView _rightView;
        private FooterView _footerView;

        private WKWebView _leftWebView;
        private WKWebView _rightWebView;
        /// <summary>
        /// Query string appended to the learn-more address.
        /// </summary>
        private readonly string NoHeaderFooterParameter = "?noHeaderFooter=true";
        /// <summary>
        /// Defaults to Business. OnOptionSelected updates it from the right page, and
        /// OnStartTrialBuyButtonClick reads it to choose which product to buy.
        /// </summary>
        private bool _isBusinessSelected = true;
        private bool _showSignOut = true;
        /// <summary>
        /// Guard that lets InitializeDialogComponents build the views only once, whether the first
        /// call comes from WindowDidLoad or from the polling timer.
        /// </summary>
        private bool _initializedDialogComponents;
        /// <summary>
        /// Passed to the footer. It also stops OnClosePressed from calling
        /// AppDelegate.CloseInEnforcement.
        /// </summary>
        private bool _skipClosing;
        /// <summary>
        /// When set, closing the dialog reopens the onboarding dialog.
        /// </summary>
        private bool _fromOnboarding;
        /// <summary>
        /// Polling timer. It is non-null only while the dialog waits for store products.
        /// </summary>
        private NSTimer _storeProductsCheckTimer;
        private bool _showStep;
        private bool _isUpgradeToBusiness;
        private bool _isExpired;
        private bool _isExpiredFromSites;
        private bool _isFromInitialEnforcement;

        #endregion

        /// <summary>
        /// Constructor that the native runtime uses to wrap an existing object.
        /// </summary>
        public StartOrBuyToManageProject(nint handle) : base(handle) { }

        /// <summary>
        /// Holds the most recent dialog built by the flag constructor, so that CloseDialogIfIsShown
        /// can close it from static code.
        /// </summary>
        public static StartOrBuyToManageProject Instance { get; private set; }

        /// <summary>
        /// The sign-in and expiry states are read from UPSHelper once, here, so later changes to
        /// them do not alter an open dialog. For example, an expired account gets a 950 by 500
        /// window with the default dialogWidth, and any other case gets 950 by 650.
        /// </summary>
        public StartOrBuyToManageProject(bool isBusinessSelected = true, bool showStep = false, bool isUpgradeToBusiness = false, bool isExpiredFromSites = false, bool isFromInitialEnforcement = false, bool skipClosing = false, bool fromOnboarding = false)
        {
            Instance = this;
            _showStep = showStep;
            _isBusinessSelected = isBusinessSelected;
            _showSignOut = UPSHelper.Instance.IsLoggedIn();
            _isExpired = UPSHelper.Instance.IsExpired();
            _isUpgradeToBusiness = isUpgradeToBusiness;
            _isExpiredFromSites = isExpiredFromSites;
            _isFromInitialEnforcement = isFromInitialEnforcement;
            _skipClosing = skipClosing;
            _fromOnboarding = fromOnboarding;

            if (_isExpired || isUpgradeToBusiness) _dialogHeight = 500;
            Size = new CGSize(dialogWidth, _dialogHeight);
        }

        /// <summary>
        /// Static entry point for the dialog. An expired subscription that did not come from the
        /// store is sent to the sites-expired dialog instead. Otherwise a new dialog is built and
        /// showDialog is called, which blocks in the base class's modal loop until the window is
        /// closed.
        /// </summary>
        public static void ShowStoreStartTrialToManageProjectsDialog(
            bool isBusinessSelected = true,
            bool showStep = false,
            bool isUpgradeToBusiness = false,
            bool isExpiredFromSites = false,
            bool isFromInitialEnforcement = false,
            bool skipClosing = false,
            bool fromOnboarding = false)
        {
            if (UPSHelper.Instance.IsExpired() && !UPSHelper.Instance.IsSubscriptionFromStore())
            {
                UPSHelper.Instance.ShowSitesExpiredDialog();
                return;
            }

            var dialog = new StartOrBuyToManageProject(isBusinessSelected, showStep, isUpgradeToBusiness, isExpiredFromSites, isFromInitialEnforcement, skipClosing, fromOnboarding);
            dialog.showDialog();
        }

        /// <summary>
        /// The close button is wired here. If store products have not arrived yet, the window stays
        /// empty, showing the base class spinner, until the polling timer succeeds.
        /// </summary>
        public override void WindowDidLoad()
        {
            base.WindowDidLoad();
            BackButton.Hidden = true;
            CloseButton.Hidden = false;
            CloseButton.Activated += (s, e) => OnClosePressed();
            if (!TryToInitializeDialog())
            {
                StartStoreProductsCheckTimer();
            }
        }

        private void StartStoreProductsCheckTimer()
        {
            // Repeats every 5 seconds on the current run loop, which the base showDialog loop
            // pumps in default mode. The timer stops itself on the first successful attempt.
            _storeProductsCheckTimer = NSTimer.CreateRepeatingScheduledTimer(5.0, timer =>
            {
                if (TryToInitializeDialog())
                {
                    StopStoreProductsCheckTimer();
                }
            });
        }

        /// <summary>
        /// Returns false and does nothing until AppDelegate.DidReceiveStoreProducts is true. After
        /// that it builds the views and returns true. Later calls return true without building
        /// anything again.
        /// </summary>
        private bool TryToInitializeDialog()
        {
            if (!AppDelegate.DidReceiveStoreProducts)
            {
                return false;
            }

            InitializeDialogComponents();
            return true;
        }

        /// <summary>
        /// Does nothing when no timer is active, so both the timer callback and OnClosePressed can
        /// call it.
        /// </summary>
        private void StopStoreProductsCheckTimer()
        {
            if (_storeProductsCheckTimer != null)
            {
                _storeProductsCheckTimer.Invalidate();
                _storeProductsCheckTimer = null;
            }
        }

        /// <summary>
        /// The order of steps matters. The main view must exist before the left, right and footer
        /// views add themselves to it. The sign-out button reads the main view's width. The
        /// purchase handler is registered last, so purchases are routed here only once the dialog
        /// is fully built.
        /// </summary>
        private void InitializeDialogComponents()
        {
            if (_initializedDialogComponents)
            {
                return;
            }
            _initializedDialogComponents = true;
            InitializeMainView();
            InitializeLeftView();
            InitializeRightView();
            InitializeFooterView();
            Window.ContentView.AddSubview(_mainView);
            if (_showSignOut) AddSignOutButton();
            AddShowDialogTracking();
            AppDelegate.Instance.PurchaseRestoreCompleted = OnPurchaseCompletedHandler;
        }

        private void InitializeMainView()
        {
            // Spans the dialog width and leaves marginTop plus 10 points free at the top. For
            // example, a 650-point content view with marginTop 20 gives a height of 620.
            // MinYMargin keeps the view pinned to the top when the window height changes.
            _mainView = new NSView
            {
                Frame = new CGRect(0, 0, dialogWidth, Window.ContentView.Bounds.Height - (marginTop + 10)),
                AutoresizingMask = NSViewResizingMask.MinYMargin,
            };
        }

        private void InitializeLeftView()
        {
            var leftViewConfig = new WKWebViewConfiguration();
            var userContentController = new WKUserContentController();
            // The script runs at document start and only registers a DOMContentLoaded listener.
            // That listener sets the page flags and hooks up the two buttons.
            var userScript = new WKUserScript(
                new NSString(StoreBillingInfoHelper.GetStartToManageProjectDialogScript(_isUpgradeToBusiness, _isExpired, _showStep)),
                WKUserScriptInjectionTime.AtDocumentStart,
                true
            );

            userContentController.AddUserScript(userScript);
            // The name must match the messageHandlers.buttonClickEvent name used in the injected
            // script, or button clicks never reach native code.
            userContentController.AddScriptMessageHandler(
                new ButtonClickScriptMessageHandler(OnStartTrialBuyButtonClick, OnLearnMoreButtonClick),
                "buttonClickEvent"
            );
            leftViewConfig.UserContentController = userContentController;
            // Turns on the WebKit developer extras for this web view.
            leftViewConfig.Preferences.SetValueForKey(
                NSNumber.FromBoolean(true),
                new NSString("developerExtrasEnabled")
            );
            _leftWebView = new WKWebView(
                new CGRect(0, 0, 555, Window.Frame.Height - (marginTop)),
                leftViewConfig
            );

            // The resource is read as text, its placeholders are filled in and its images are
            // inlined, then it is loaded with an empty base address.
            string htmlContent = StoreBillingInfoHelper.ReadHtmlFromVelvarioLocalDialogs("StoreEnforcement.StartTrialManageProjects.html");
            htmlContent = SetPlaceholders(htmlContent);
            htmlContent = StoreBillingInfoHelper.EmbedImagesAsBase64(htmlContent);
            _leftWebView.LoadHtmlString(htmlContent, new NSUrl(""));
            _leftWebView.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;

            // The container starts at y 30, which leaves the bottom 30-point strip of the main
            // view for the footer.
            _leftView = new NSView
            {
                Frame = new CGRect(0, 30, 555, Window.Frame.Height - (marginTop)),
                AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable
            };
            _leftView.AddSubview(_leftWebView);
            _mainView.AddSubview(_leftView);
        }

        /// <summary>
        /// Builds the plan picker web view. It is 335 points wide and sits at x 555, directly right
        /// of the 555-point left column, so together they span 890 points.
        /// </summary>
        private void InitializeRightView()
        {
            var rightViewConfig = new WKWebViewConfiguration();
            var userContentController = new WKUserContentController();
            var userScript = new WKUserScript(
                new NSString(StoreBillingInfoHelper.GetBillingInfoSetupScript(_isBusinessSelected, _isUpgradeToBusiness, _isExpired)),
                WKUserScriptInjectionTime.AtDocumentStart,
                true
            );

            userContentController.AddUserScript(userScript);
            // The name must match the messageHandlers.optionSelected name used in the billing
            // setup script.
            userContentController.AddScriptMessageHandler(
                new ScriptMessageHandler(OnOptionSelected),
                "optionSelected"
            );
            rightViewConfig.UserContentController = userContentController;
            _rightWebView = new WKWebView(
                new CGRect(0, 0, 335, Window.Frame.Height - (marginTop)),
                rightViewConfig
            );
            _rightWebView.LoadHtmlString(StoreBillingInfoHelper.LoadBillingInfoView(), new NSUrl(""));
            _rightWebView.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;

            _rightView = new NSView
            {
                Frame = new CGRect(555, 30, 335, Window.Frame.Height - (marginTop)),
                AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable
            };
            _rightView.AddSubview(_rightWebView);
            _mainView.AddSubview(_rightView);
        }

        /// <summary>
        /// Places a blue, borderless button to the left of the close button. Its x is the main
        /// width minus the button width, the close button width and 40. For example, 950 − 55 − 20
        /// − 40 gives 835. Its y is 38 points below the top of the dialog.
        /// </summary>
        public void AddSignOutButton()
        {
            CGRect closeButtonFrame = CloseButton.Frame;
            NSButton signOutButton = new NSButton
            {
                Title = "Sign Out",
                Bordered = false,
                BezelStyle = NSBezelStyle.RegularSquare,
                Font = NSFont.SystemFontOfSize(12),
                TranslatesAutoresizingMaskIntoConstraints = false
            };
            var attributedTitle = new NSMutableAttributedString("Sign Out");
            attributedTitle.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.SystemBlue, new NSRange(0, attributedTitle.Length));
            signOutButton.AttributedTitle = attributedTitle;
            signOutButton.SizeToFit();
            var distanceBetweenButtons = 40;
            var buttonX = _mainView.Frame.Width - signOutButton.Frame.Width - closeButtonFrame.Width - distanceBetweenButtons;
            signOutButton.Frame = new CGRect(buttonX, Size.Height - 38, signOutButton.Frame.Width, 30);
            Window.ContentView.AddSubview(signOutButton);
            // The click is tracked before the dialog closes, and the account is signed out last.
            signOutButton.Activated += (object sender, EventArgs e) =>
            {
                SignOutTracking();
                Close();
                UPSHelper.Instance.SignOut();
            };
        }

        /// <summary>
        /// The expired mode wins over the upgrade mode. For example, an expired upgrade dialog
        /// shows "Start Subscription" and "Your subscription expired". The title is built with
        /// TrialDuration, so with 14 days it reads "Start a 14-day trial to Manage Projects".
        /// </summary>
        private string SetPlaceholders(string leftViewHTML)
        {
            var mainButtonText = _isExpired ? "Start Subscription" : (_isUpgradeToBusiness ? "Upgrade to Business" : "Start Free Trial");
            var mainTitle = _isExpired
                ? "Your subscription expired"
                : (_isUpgradeToBusiness ? "Unlock this feature with a Business subscription" : $"Start a {StoreBillingInfoHelper.TrialDuration}-day trial to Manage Projects");

            return leftViewHTML
                .Replace("{main-button}", mainButtonText)
                .Replace("{trial-days}", StoreBillingInfoHelper.TrialDuration.ToString())
                .Replace("{main-title}", mainTitle);
        }

        /// <summary>
        /// Assigned to AppDelegate.Instance.PurchaseRestoreCompleted. The event is tracked and the
        /// next rate prompt is skipped right away. The dialog closes on the main queue. An upgrade,
        /// or a flow that did not start from the initial enforcement, then sets up the store app.
        /// Otherwise a survey check is scheduled 0.1 seconds later.
        /// </summary>
        public void OnPurchaseCompletedHandler()
        {
            SuccesPurchaseTracking();
            AppDelegate.SkipNextAutomaticRatePrompt();
            DispatchQueue.MainQueue.DispatchAsync(() =>
            {
                InvokeOnMainThread(() =>
                {
                    Close();
                    OnboardingHelper.ResetValues(false);
                    if (_isUpgradeToBusiness || !_isFromInitialEnforcement)
                    {
                        UPSHelper.Instance.SetupStoreAppAfterEnforcementFlow(false);
                        return;
                    }

                    NSTimer.CreateScheduledTimer(0.1, _ =>
                    {
                        UPSHelper.Instance.ShowSurveyIfNeed();
                    });
                });
            });
        }

        /// <summary>
        /// Buys Business when Business is selected or in upgrade mode. Any other case buys the
        /// other product.
        /// </summary>
        public void OnStartTrialBuyButtonClick()
        {
            StartButtonClickTracking();
            if (_isBusinessSelected || _isUpgradeToBusiness)
            {
                AppDelegate.PurchaseBusiness();
                return;
            }

            AppDelegate.PurchaseEdtior();
        }

        /// <summary>
        /// Tracks the click, then opens the subscription comparison page outside the dialog.
        /// </summary>
        public void OnLearnMoreButtonClick()
        {
            LearnMoreTracking();
            MacUtils.OpenUrl("https://www.vendor.example/articles/comparison-subscriptions/" + NoHeaderFooterParameter);
        }

        /// <summary>
        /// The footer fills the 30-point strip at the bottom of the main view. Its terms or restore
        /// action closes the dialog. The footer receives the upgrade flag after it is constructed.
        /// </summary>
        private void InitializeFooterView()
        {
            CoreGraphics.CGRect frame = new CoreGraphics.CGRect(0, 0, (nfloat)dialogWidth, 30);
            _footerView = new FooterView(frame, false, _skipClosing, _fromOnboarding);

            _mainView.AddSubview(_footerView);
            _footerView.OnTermsRestoreClick += () =>
            {
                Close();
            };

            _footerView.IsUpgradeToBusiness = _isUpgradeToBusiness;
        }

        /// <summary>
        /// Called from the right page's optionSelected messages, where true means Business. It
        /// keeps the footer's selection in step with the page.
        /// </summary>
        private void OnOptionSelected(bool isBusiness)
        {
            _isBusinessSelected = isBusiness;
            _footerView.IsBusinessSelected = isBusiness;
        }

        #region Common

        /// <summary>
        /// The purchase handler is cleared first, so a purchase that completes later is not routed
        /// to this closed dialog. After closing, the upgrade mode does nothing more. The onboarding
        /// flow reopens onboarding. An active enforcement ends through
        /// AppDelegate.CloseInEnforcement unless _skipClosing is set.
        /// </summary>
        public void OnClosePressed()
        {
            AppDelegate.Instance.PurchaseRestoreCompleted = null;
            StopStoreProductsCheckTimer();
            CloseDialogTracking();
            Close();

            if (_isUpgradeToBusiness)
            {
                return;
            }

            if (_fromOnboarding)
            {
                new OnboardingDialog().showDialog();
                return;
            }

            if (AppDelegate.SubscriptionEnforcement && !_skipClosing)
            {
                AppDelegate.CloseInEnforcement();
            }
        }

        /// <summary>
        /// Closes the most recent dialog if one was created. Any exception from Close is swallowed.
        /// </summary>
        public static void CloseDialogIfIsShown()
        {
            try
            {
                if (Instance is null)
                {
                    return;
                }
                Instance.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Picks one event. The expired mode wins over the upgrade mode, and the upgrade mode wins
        /// over the default.
        /// </summary>
        private void AddShowDialogTracking()
        {
            if (_isExpired)
            {
                Tracking.Track_StoreEnforcement(Tracking.TrackStoreEnforcementAction.ShowExpiredDialogStartToManageProject);
                return;
            }

            if (_isUpgradeToBusiness)
            {
                Tracking.Track_StoreEnforcement(Tracking.TrackStoreEnforcementAction.ShowUpgradeDialogStartToManageProject);
                return;
            }

            Tracking.Track_StoreEnforcement(Tracking.TrackStoreEnforcementAction.ShowStartToManageProject);
        }

        /// <summary>
        /// Unlike the other tracking methods, the expired case does not return. An expired dialog
        /// opened from sites therefore records both ExpiredStartSubscription and
        /// RenewalSitesStartSubscription.
        /// </summary>
        private void SuccesPurchaseTracking()
        {
            if (_isExpired)
            {
                Tracking.Track_StoreEnforcement(Tracking.TrackStoreEnforcementAction.ExpiredStartSubscription);
            }

            if (_isExpiredFromSites)
            {
                Tracking.Track_StoreEnforcement(Tracking.TrackStoreEnforcementAction.RenewalSitesStartSubscription);
                return;
            }

            if (_isUpgradeToBusiness)
            {
                Tracking.Track_StoreEnforcement(Tracking.TrackStoreEnforcementAction.StartUpgradeToBusinessFromStartToManageProject);
                return;
            }

            Tracking.Track_StoreEnforcement(Tracking.TrackStoreEnforcementAction.SuccessStartToManageProject);
        }

        private void StartButtonClickTracking()
        {
            if (_isExpired)
            {
                Tracking.Track_StoreEnforcement(Tracking.TrackStoreEnforcementAction.ExpiredStartSubscriptionClick);
                return;
            }

            if (_isUpgradeToBusiness)
            {
                Tracking.Track_StoreEnforcement(Tracking.TrackStoreEnforcementAction.StartUpgradeToBusinessFromStartToManageProjectClick);
                return;
            }

            Tracking.Track_StoreEnforcement(Tracking.TrackStoreEnforcementAction.StarToManageProjectClick);
        }

        private void LearnMoreTracking()
        {
            if (_isExpired)
            {
                Tracking.Track_StoreEnforcement(Tracking.TrackStoreEnforcementAction.ExpiredLearnMore);
                return;
            }

            if (_isUpgradeToBusiness)
            {
                Tracking.Track_StoreEnforcement(Tracking.TrackStoreEnforcementAction.LearnMoreToManageProjectFromStartToManageProject);
                return;
            }

            Tracking.Track_StoreEnforcement(Tracking.TrackStoreEnforcementAction.LearnMoreSelectToManageProject);
        }

        private void SignOutTracking()
        {
            if (_isExpired)
            {
                Tracking.Track_StoreEnforcement(Tracking.TrackStoreEnforcementAction.ExpiredSignOut);
                return;
            }
            Tracking.Track_StoreEnforcement(Tracking.TrackStoreEnforcementAction.SignOut);
        }

        private void CloseDialogTracking()
        {
            if (_isExpired)
            {
                Tracking.Track_StoreEnforcement(Tracking.TrackStoreEnforcementAction.CloseExpiredDialogStartToManageProject);
                return;
            }
            Tracking.Track_StoreEnforcement(Tracking.TrackStoreEnforcementAction.CloseDialogStartToManageProject);
        }

        #endregion

        #region Nested type: ButtonClickScriptMessageHandler

        /// <summary>
        /// Receives the left page's buttonClickEvent messages. A true body starts a purchase, a
        /// false body opens the learn-more page, and a body that is not a number is ignored.
        /// </summary>
        public class ButtonClickScriptMessageHandler : NSObject, IWKScriptMessageHandler
        {
            private readonly Action _onStartBuyClick;
            private readonly Action _onLearnMoreButtonClick;

            public ButtonClickScriptMessageHandler(Action startBuyClick, Action learnMoreButtonClick)
            {
                _onStartBuyClick = startBuyClick;
                _onLearnMoreButtonClick = learnMoreButtonClick;
            }

            /// <summary>
            /// The Objective-C selector that WebKit calls on each message.
            /// </summary>
            [Export("userContentController:didReceiveScriptMessage:")]
            public void DidReceiveScriptMessage(WKUserContentController userContentController, WKScriptMessage message)
            {
                if (message.Name == "buttonClickEvent")
                {
                    if (message.Body is not NSNumber payload)
                    {
                        return;
                    }
                    var isStartBuyClick = payload.BoolValue;

                    if (isStartBuyClick)
                    {
                        _onStartBuyClick?.Invoke();
                        return;
                    }
                    _onLearnMoreButtonClick?.Invoke();
                }
            }
        }

        #endregion
    }
}
