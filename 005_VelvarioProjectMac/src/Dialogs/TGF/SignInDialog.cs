/*
 * Runs the account sign-in and sign-up web page inside a dialog and captures the resulting email
 * and token. After each page load it checks for the UPSEmail and UPSToken cookies and closes once
 * both exist. IsAllowedUrl steers navigation: Google sign-in is diverted to a system web
 * authentication session shown under an overlay, and trial account creation is diverted to a
 * background task on _refocusUtils. The static _dialog allows only one open instance, which
 * ShowSignInDialog reuses and Close clears.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using AppKit;
using CoreGraphics;
using Foundation;
using ValdeTra.src.support.Tracking;
using Velvario.ProjectMac.CustomViews.GoogleSignInControlOverlay;
using PrinoZa.Utils.Authorization;
using SolroTro.src;

namespace Velvario.ProjectMac.Dialogs.TGF
{
    public class SignInDialog : HtmlDialogHost
    {
        private string _trialGuid;
		/// <summary>
		/// Id of the document open when the dialog was created, or Guid.Empty if none; passed to
		/// OnFinishSignIn when the trial account flow completes.
		/// </summary>
		private Guid documentFileId;

		public string Email { get; private set; }
		public string Token { get; private set; }

		public readonly string SignInUrl = TgfUrls.Portal.SignIn;
		public readonly string SignUpUrl = TgfUrls.Portal.SignUp;

		private RefocusUtils _refocusUtils = new RefocusUtils();

		/// <summary>
		/// Set by the constructor and cleared by Close, so ShowSignInDialog refocuses an open
		/// dialog instead of creating a second one.
		/// </summary>
		private static SignInDialog _dialog;

		/// <summary>
		/// URL prefixes on the product site that the web view may load; IsAllowedUrl refuses any
		/// other page on that site.
		/// </summary>
		private readonly string[] _allowedUrls =
			{
				TgfUrls.Portal.SignIn, 
				TgfUrls.Portal.SignUp,
				TgfUrls.Portal.ThirdPartySignIn_Apple, 
				TgfUrls.Portal.ThirdPartySignIn_Google,
                TgfUrls.Portal.ThirdPartySignIn_GoogleFromApps,
				TgfUrls.Portal.ThirdPartySignIn_Microsoft,
				TgfUrls.Portal.ThirdPartySignIn_LinkedIn,
				TgfUrls.Portal.ThirdPartySignIn_EnterEmail,
				TgfUrls.Portal.Home
			};

		public bool TrialStarted;
        private bool _showSkip;
		private GoogleSignInOverlayViewControllerController _googleSignInController;

		public SignInDialog(bool signUp = false, bool trial = false, bool showSkip = false)
		{
			_dialog = this;
			// For example, signUp false and trial true give the sign-in URL, "?", FromAppParam,
			// "&startTrial=true&createAccount=true", then "&trialDays=" and
			// AppDelegate.TrialDaysValue.
			Url = (signUp ? SignUpUrl : SignInUrl) + "?" + FromAppParam + (trial ? "&startTrial=true" : "") + "&createAccount=true";
			Url = Url + "&trialDays=" + AppDelegate.TrialDaysValue;

            _showSkip = showSkip;

            if (_showSkip)
            {
                Size = new CGSize(800, 740);
            }
            else
            {
                Size = new CGSize(800, 700);
            }
			// Clamps the size to the screen's visible frame. A 740-high dialog on a 700-high
			// visible area becomes 670, leaving 30 points spare, while the width is clamped with
			// no margin.
			nfloat maxWidth = Size.Width > Window.Screen.VisibleFrame.Size.Width ? Window.Screen.VisibleFrame.Size.Width : Size.Width;
			nfloat maxHeight = Size.Height > Window.Screen.VisibleFrame.Size.Height ? Window.Screen.VisibleFrame.Size.Height - 30 : Size.Height;
			if (Size.Width != maxWidth || Size.Height != maxHeight)
			{
				Size = new CGSize(maxWidth, maxHeight);
			}

			documentFileId = MyDocument.CurrentDocument != null ? MyDocument.CurrentDocument.mppFile.ID : Guid.Empty;

			// Menu items stay disabled until Close re-enables them.
			AppDelegate.SetMenuItems(false);
		}

		public void FocusWindow()
		{
			// Runs on the main thread because AppKit windows are activated and ordered there; does
			// nothing if the window is gone.
			BeginInvokeOnMainThread(() =>
				{
					if (Window != null)
					{
						NSApplication.SharedApplication.ActivateIgnoringOtherApps(true);
						Window.MakeKeyAndOrderFront(null);   
					}
				});
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
            if (_showSkip)
            {
                SetSkipThisStepButton();
            }
		}

        private void SetSkipThisStepButton()
        {
            // Hide the close button
            HideCloseButton();

            // Create and Add the Skip this Step Button to the UI
            NSButton buttonSkipThisStep = new NSButton(new CGRect(
                    (Size.Width - 100) / 2, 
                    10, 
                    150, 
                    30));
            buttonSkipThisStep.Font = NSFont.SystemFontOfSize(14);
            buttonSkipThisStep.Title = "Skip this step";
            buttonSkipThisStep.AttributedTitle = new NSAttributedString(
                    buttonSkipThisStep.Title,
                    buttonSkipThisStep.Font,
                    AppDelegate.themeColor,
                    null, null, null, null,
                    NSUnderlineStyle.Single, NSUnderlineStyle.None,
                    new NSMutableParagraphStyle
                    {
                        Alignment = NSTextAlignment.Left
                    }
                );
            buttonSkipThisStep.Alignment = NSTextAlignment.Center;
            buttonSkipThisStep.Bordered = false;
            // Skipping follows the same path as the close button, including dismissal tracking and
            // subscription enforcement.
            buttonSkipThisStep.Activated += (sender, e) =>
            {
                OnClosePressed();
            };
            Window.ContentView.AddSubview(buttonSkipThisStep);
        }

		public override void OnFinishedLoad(string url)
		{
			// Runs after every page load; the dialog closes only once both cookies are present, so
			// pages without them leave it open.
			if (IsCookieSet("UPSEmail") && IsCookieSet("UPSToken"))
			{
				Email = GetCookieValue("UPSEmail");
				Token = GetCookieValue("UPSToken");

                if (IsCookieSet("TrialStarted") && GetCookieValue("TrialStarted") == "true")
				{
					TrialStarted = true;
				}

                Close();
			}
		}

		public override bool IsAllowedUrl(string url)
		{
			if (string.IsNullOrEmpty(url)) return true;
			// Google sign-in URLs other than the from-apps variant are not loaded here. The
			// overlay flow obtains an id token and later loads the from-apps URL, which this
			// branch lets through.
			if (url.StartsWith(TgfUrls.Portal.ThirdPartySignIn_Google))
			{
				if (!url.StartsWith(TgfUrls.Portal.ThirdPartySignIn_GoogleFromApps))
				{
					StartSignInWithGoogleExternalWebBrowser();
					return false;
				}
				return true;
			}

			// The guid query value is kept and the page is not loaded; account creation finishes
			// in the background task instead.
			if (url.StartsWith(TgfUrls.Portal.TrialCreateAccount))
			{
				var uri = new Uri(url);
				_trialGuid = HttpUtility.ParseQueryString(uri.Query).Get("guid");

				HandleCreateAccount();
				return false;
			}

			if (url.StartsWith("https://www.scheduler-app.example") 
			    && !_allowedUrls.Any(allowedUrl => url.StartsWith(allowedUrl)))
			{
				return false;
			}

			return true;
		}

		private void HandleCreateAccount()
		{
			// The completion callback moves to the main thread before copying Email and Token and
			// closing. Close disposes the helper's timer before OnFinishSignIn receives the
			// captured document id.
			_refocusUtils.StartBackgroundTask(_trialGuid,
				() =>
				{
					BeginInvokeOnMainThread(() =>
						{
							Email = _refocusUtils.Email;
							Token = _refocusUtils.Token;
							
							Close();
							
							_refocusUtils.OnFinishSignIn(documentFileId);
						});
				});
		}

		private void StartSignInWithGoogleExternalWebBrowser()
		{
			BackButton.Hidden = false;
			HideWebView(true);
			_googleSignInController = new GoogleSignInOverlayViewControllerController();
			var popup = _googleSignInController.View;
			var parentWindow = Window.ContentView;
			// Centers the overlay; for an 800x700 dialog and a 400x300 overlay the origin is (200,
			// 200).
			_googleSignInController.View.Frame = new CGRect((Size.Width - popup.Frame.Width) / 2,
				(Size.Height - popup.Frame.Height) / 2,
				popup.Frame.Width,
				popup.Frame.Height);
			Window.ContentView.AddSubview(popup);
			Task.Run(async () =>
			{
				// The loading-message callback uses ?. because Back or Close may already have
				// disposed the overlay when it fires.
				var authorizationTokensModel = await _googleSignInController
					.GetAuthorizationResponseModelUsingASWebAuthSession(
						AuthorizationScope.email.ToString(),
						() => InvokeOnMainThread(() => 
							_googleSignInController?.SetLoadingMessage()));

				if (authorizationTokensModel != null)
				{
					InvokeOnMainThread(() =>
					{
						DisposeGoogleSignIn();
						NSApplication.SharedApplication.ActivateIgnoringOtherApps(true);
						Window.MakeKeyAndOrderFront(this);
						LoadUrl(TgfUrls.Portal.ThirdPartySignIn_GoogleFromApps
						        + "?idToken=" + authorizationTokensModel.IdToken);
					});
				}
				else
				{
					// A null model goes through OnBackPressed, which removes the overlay and shows
					// the web view again.
					InvokeOnMainThread(OnBackPressed);
				}
			});
		}

		private void DisposeGoogleSignIn()
		{
			if (_googleSignInController != null)
			{
				_googleSignInController.View.Hidden = true;
				_googleSignInController.Dispose();
				_googleSignInController = null;
				HideWebView(false);
			}
		}

		public override void OnBackPressed()
		{
			if (_googleSignInController != null)
			{
				DisposeGoogleSignIn();
			}
			else
			{
				base.OnBackPressed();
			}
		}

		public override void OnClosePressed()
		{
			// While the overlay is open, Close only dismisses the overlay; the dialog close,
			// tracking and enforcement handling run only on a later press.
			var disposedGoogleSignIn = _googleSignInController != null;
			DisposeGoogleSignIn();
			
			if (!disposedGoogleSignIn)
			{
				base.OnClosePressed();
                
                Tracking.TrackEvent(Tracking.TrackedEvents.UpgradePage_Dismissed);
                
				if (AppDelegate.SubscriptionEnforcement)
				{
					AppDelegate.CloseInEnforcement();
				}
			}
		}

		public override void Close()
		{
			try
			{
				_refocusUtils.DisposeOfTimer();
			}
			catch (Exception e)
			{
				// Timer disposal failures are reported to tracking, except TaskCanceledException,
				// and never stop the close.
				if (!(e is TaskCanceledException))
					Tracking.TrackError(e);
			}
			AppDelegate.SetMenuItems(true);
			_dialog = null;
			base.Close();
		}

		public static SignInDialog ShowSignInDialog(bool signUp = false, bool trial = false, bool showSkip = false)
		{
			// Returns the open instance after refocusing it; the flags passed are ignored in that
			// case.
			if (_dialog != null)
			{
				_dialog.FocusWindow();
			    return _dialog;
			}
			var dialog = new SignInDialog(signUp, trial, showSkip);
			dialog.showDialog();
		    return dialog;
		}
	}
}
