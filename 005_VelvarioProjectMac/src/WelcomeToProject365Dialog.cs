/*
 * Runs a modal sign-up window that creates an account and moves an existing Apple subscription
 * onto it. AwakeFromNib gives three buttons a link-style look, points terms and privacy at pages
 * chosen by AppDelegate.IsProjectPlan, passes sign-in to UPSHelper after closing, and wires the
 * sign-up button. Sign-up reads a stored receipt, checks that the two passwords match, and calls
 * UPSHelper.SignUp unless an earlier attempt succeeded, caching the response. An error-free
 * response leads to MigrateSubscriptionToApple, which signs in with the returned token, adds the
 * receipt, refreshes and closes. showDialog blocks in RunModalForWindow until WindowWillClose
 * stops the modal loop.
 */
using System;
using System.Text;

using AppKit;
using Foundation;
using ObjCRuntime;

using SolroTro.Models;

namespace Velvario.ProjectMac
{
	[Register ("WelcomeToProject365Dialog")]
	public class WelcomeToProject365Dialog : NSWindowController
	{
		#region Constructors
		/// <summary>
		/// Becomes true only when a sign-up response has no errors. Later clicks then skip SignUp
		/// and reuse the cached response, so a failed migration can be retried without signing up
		/// again.
		/// </summary>
		private bool _signUpWasDone = false;
		/// <summary>
		/// Last response returned by SignUp. MigrateSubscriptionToApple reads its email and token,
		/// and ShowErrorsFromSignUpResponse reads its error list; it is null until SignUp returns
		/// something.
		/// </summary>
		private SignUpResponse _signUpResponse;

		public WelcomeToProject365Dialog () : base ("WelcomeToProject365Dialog")
		{
			Initialize ();
		}

		public WelcomeToProject365Dialog (NativeHandle handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public WelcomeToProject365Dialog (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		// Shared initialization code
		void Initialize ()
		{
		}
		#endregion

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			// Link-style buttons share one look: link color, no underline, left alignment in both
			// the attributed title and the button itself.
			termsOfUseButton.AttributedTitle = new NSAttributedString (termsOfUseButton.Title,
			                                                           termsOfUseButton.Font,
			                                                           AppDelegate.linkColor,
			                                                           null,
			                                                           null,
			                                                           null,
			                                                           null,
			                                                           NSUnderlineStyle.None,
			                                                           NSUnderlineStyle.None, 
			                                                           new NSMutableParagraphStyle () { Alignment = NSTextAlignment.Left },
			                                                           0,
			                                                           null,
			                                                           null,
			                                                           false,
			                                                           null,
			                                                           NSLigatureType.Default,
			                                                           0,
			                                                           0,
			                                                           0,
			                                                           0,
			                                                           null,
			                                                           null,
			                                                           0,
			                                                           null,
			                                                           null,
			                                                           false,
			                                                           NSTextLayoutOrientation.Horizontal,
			                                                           null,
			                                                           NSSpellingState.None);

			termsOfUseButton.Alignment = NSTextAlignment.Left;
			// AppDelegate.IsProjectPlan decides which of the two sites' terms pages opens; the
			// privacy button below makes the same choice.
			termsOfUseButton.Activated += delegate
			{
				MacUtils.OpenUrl(AppDelegate.IsProjectPlan ? "https://www.product.example/about/terms.html" : 
					                                         "http://www.companion.example/about/terms.html");
			};

			privacyPolicyButton.AttributedTitle = new NSAttributedString (privacyPolicyButton.Title,
			                                                              privacyPolicyButton.Font,
			                                                              AppDelegate.linkColor,
			                                                              null,
			                                                              null,
			                                                              null,
			                                                              null,
			                                                              NSUnderlineStyle.None,
			                                                              NSUnderlineStyle.None,
			                                                              new NSMutableParagraphStyle () { Alignment = NSTextAlignment.Left },
			                                                              0,
			                                                              null,
			                                                              null,
			                                                              false,
			                                                              null,
			                                                              NSLigatureType.Default,
			                                                              0,
			                                                              0,
			                                                              0,
			                                                              0,
			                                                              null,
			                                                              null,
			                                                              0,
			                                                              null,
			                                                              null,
			                                                              false,
			                                                              NSTextLayoutOrientation.Horizontal,
			                                                              null,
			                                                              NSSpellingState.None);
			privacyPolicyButton.Alignment = NSTextAlignment.Left;
			privacyPolicyButton.Activated += delegate
			{
				MacUtils.OpenUrl(AppDelegate.IsProjectPlan ? "https://www.product.example/about/privacy.html" : 
					                                         "http://www.companion.example/about/privacy.html");
			};

			signInButton.AttributedTitle = new NSAttributedString (signInButton.Title,
			                                                       signInButton.Font,
			                                                       AppDelegate.linkColor,
			                                                       null,
			                                                       null,
			                                                       null,
			                                                       null,
			                                                       NSUnderlineStyle.None,
			                                                       NSUnderlineStyle.None,
			                                                       new NSMutableParagraphStyle () { Alignment = NSTextAlignment.Left },
			                                                       0,
			                                                       null,
			                                                       null,
			                                                       false,
			                                                       null,
			                                                       NSLigatureType.Default,
			                                                       0,
			                                                       0,
			                                                       0,
			                                                       0,
			                                                       null,
			                                                       null,
			                                                       0,
			                                                       null,
			                                                       null,
			                                                       false,
			                                                       NSTextLayoutOrientation.Horizontal,
			                                                       null,
			                                                       NSSpellingState.None);
			signInButton.Alignment = NSTextAlignment.Left;
			// Close comes first, so WindowWillClose can end this dialog's modal loop before the
			// sign-in flow begins.
			signInButton.Activated += delegate
			{
				Close();
				UPSHelper.Instance.SignIn();
			};

			signUpButton.Activated += delegate
			{
				// Without a stored receipt nothing is sent and an alert is shown. The stored value
				// goes through AppDelegate.Decrypt, and the result is what gets migrated later.
				var receipt = NSUserDefaults.StandardUserDefaults.StringForKey("latest_receipt");
				if (receipt != null)
				{
					var base64receipt = AppDelegate.Decrypt(receipt);
					var email = emailTextField.StringValue;
					var password = passwordTextField.StringValue;
					var confirmPassword = confirmPasswordTextField.StringValue;
					var mailingList = mailingListCheck.State == NSCellStateValue.On;

					// The only check made before the request is that the passwords match; empty
					// fields are not rejected here and go to SignUp as typed.
					if (password != confirmPassword)
					{
						ErrorHandler.ShowMessage("Passwords don't match", NSAlertStyle.Critical);
						return;
					}
					
					// SignUp request
					if (!_signUpWasDone)
					{
						// A thrown exception and a null response both count as failure and share
						// one alert; the exception itself is discarded.
						bool exceptionThrown = false;
						try
						{
							_signUpResponse = UPSHelper.Instance.SignUp(email, password, mailingList);
							if (_signUpResponse == null)
								exceptionThrown = true;
						}
						catch (Exception)
						{
							exceptionThrown = true;
						}

						if (exceptionThrown)
						{
							ErrorHandler.ShowMessage("There was a problem trying to Sign Up. If this happens again, please contact us at contact@vendor.example .", NSAlertStyle.Critical);
						}

						// With no response there is nothing to inspect, so the click ends here and
						// the user can press sign-up again.
						if (_signUpResponse == null) { return; }
					}

					// An error-free response marks sign-up as done before migrating, so a later
					// click retries only the migration. A response with errors leaves the flag
					// false and lists them; for example, two errors appear as two lines in a
					// single alert.
					if (_signUpResponse.Errors.Count == 0)
					{
						_signUpWasDone = true;
						MigrateSubscriptionToApple(base64receipt);
					}
					else
					{
						ShowErrorsFromSignUpResponse();
					}
				}
				else
				{
					ErrorHandler.ShowMessage("Receipt couldn't be found. If this happens again, please contact us at contact@vendor.example .", NSAlertStyle.Critical);
				}
			};
		}

		/// <summary>
		/// Needs _signUpResponse to be set, since its email and token are used for sign-in. An
		/// exception from AddAppleSubscriptionToUps counts as a false result. On success the
		/// subscription is refreshed from the server, the UI refreshed and this window closed. On
		/// failure an alert is shown and the window stays open for another sign-up click.
		/// </summary>
		void MigrateSubscriptionToApple(string base64receipt)
		{
			// The outcome of this sign-in is not checked; the add call below runs regardless.
			UPSHelper.Instance.SignInAndRefreshSubscription(_signUpResponse.Email, _signUpResponse.Token, false, false);

			// Migrate subscription to UPS
			bool migrationResult = false;
			try
			{
				migrationResult = UPSHelper.Instance.AddAppleSubscriptionToUps(base64receipt);
			}
			catch (Exception)
			{
				migrationResult = false;
			}

			if (migrationResult)
			{
				UPSHelper.Instance.RefreshSubscriptionFromServer(false, false, false, true);

				UPSHelper.Instance.RefreshUI();

				Close();
			}
			else
			{
				ErrorHandler.ShowMessage("There was a problem adding subscription in Universal Platform Subscription. If this happens again, please contact us at contact@vendor.example .", NSAlertStyle.Critical);
			}
		}

		/// <summary>
		/// Appends every error followed by a newline, leaving a trailing one, and shows them
		/// together in one critical alert.
		/// </summary>
		void ShowErrorsFromSignUpResponse()
		{
			var sb = new StringBuilder();
			foreach (var error in _signUpResponse.Errors)
			{
				sb.Append(error);
				sb.Append(Environment.NewLine);
			}

			ErrorHandler.ShowMessage(sb.ToString(), NSAlertStyle.Critical);
		}

		/// <summary>
		/// Blocks until StopModal is called from WindowWillClose, then orders the window out. The
		/// cached sign-up state stays on this instance, so showing the same instance again keeps
		/// it.
		/// </summary>
		public void showDialog()
		{
			NSApplication.SharedApplication.RunModalForWindow(this.Window);

			Window.OrderOut(this);
		}

		[Export ("windowWillClose:")]
		public void WindowWillClose (NSNotification notification)
		{
			// Whatever closes the window, including the Close calls in the button handlers, ends
			// the RunModalForWindow call in showDialog.
			NSApplication.SharedApplication.StopModal ();
		}

		#region Outlets

		[Outlet]
		AppKit.NSTextField agreementTextField { get; set; }

		[Outlet]
		AppKit.NSSecureTextField confirmPasswordTextField { get; set; }

		[Outlet]
		AppKit.NSTextField emailTextField { get; set; }

		[Outlet]
		AppKit.NSButton mailingListCheck { get; set; }

		[Outlet]
		AppKit.NSSecureTextField passwordTextField { get; set; }

		[Outlet]
		AppKit.NSButton privacyPolicyButton { get; set; }

		[Outlet]
		AppKit.NSButton signInButton { get; set; }

		[Outlet]
		AppKit.NSButton signUpButton { get; set; }

		[Outlet]
		AppKit.NSButton termsOfUseButton { get; set; }

		#endregion

		/// <summary>
		/// Disposes each outlet wrapper that is set and clears its reference.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (agreementTextField != null) {
				agreementTextField.Dispose ();
				agreementTextField = null;
			}
			if (emailTextField != null) {
				emailTextField.Dispose ();
				emailTextField = null;
			}
			if (passwordTextField != null) {
				passwordTextField.Dispose ();
				passwordTextField = null;
			}
			if (privacyPolicyButton != null) {
				privacyPolicyButton.Dispose ();
				privacyPolicyButton = null;
			}
			if (signUpButton != null) {
				signUpButton.Dispose ();
				signUpButton = null;
			}
			if (termsOfUseButton != null) {
				termsOfUseButton.Dispose ();
				termsOfUseButton = null;
			}
			if (signInButton != null) {
				signInButton.Dispose ();
				signInButton = null;
			}
			if (confirmPasswordTextField != null) {
				confirmPasswordTextField.Dispose ();
				confirmPasswordTextField = null;
			}
			if (mailingListCheck != null) {
				mailingListCheck.Dispose ();
				mailingListCheck = null;
			}
		}
	}
}
