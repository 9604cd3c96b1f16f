using System;
using System.Drawing;
using AppKit;
using CoreGraphics;
using Foundation;
using ValdeTra.src.support.Tracking;
using WebKit;

namespace Velvario.ProjectMac.Dialogs.TGF
{
	/// <summary>
	/// Blocks the app with the trial-over HTML page and offers buy, more-info, already-purchased
	/// and sign-out actions, each recorded through Track_TrialOverEnforcement. A single instance is
	/// tracked in the static _dialog: the constructor sets it, Close clears it, and ShowDialog
	/// refocuses a live instance instead of opening another. Menu items are turned off in the
	/// constructor and back on in Close. A native Sign Out link is added over the page after
	/// loading.
	/// </summary>
	public class TrialOverEnforcement : HtmlDialogHost
	{
		/// <summary>
		/// Live instance or null; ShowDialog uses it so at most one of these dialogs is open at a
		/// time.
		/// </summary>
		static TrialOverEnforcement _dialog;

		public TrialOverEnforcement()
		{
			_dialog = this;
			Size = new Size(623, 480);
			Html = ReadHtmlFromProject("TrialOver.html");

			ClickHandlersById.Add("buy-now", BuyNowClick);
			ClickHandlersById.Add("more-info", MoreInformationClick);
			ClickHandlersById.Add("already-purchased-link", AlreadyPurchased);

			AppDelegate.SetMenuItems(false);
		}

		public override void OnFinishedLoad(string url)
		{
			// After load, the buy button is relabelled from the localized strings, page scripts
			// show the already-purchased link and hide the read-only text, and the native Sign Out
			// link is added.
			SetInputValueById("buy-now", AppDelegate.lang.ValueForKey("TgfDlg_SubscriptionExpired_BuyNow"));
				CallJavascript("ShowAlreadyPurchased()");
				CallJavascript("HideReadOnlyText()");
			SetSignOutButton();
		}

		private void SetSignOutButton()
		{
			// From the 623x480 size, the button sits at x 503, y 435, 70 by 30. With AppKit's
			// default bottom-left origin that is near the top-right.
			var toViewButton = new NSButton(new CGRect(this.Size.Width - 120, this.Size.Height - 45, 70, 30))
			{
				Title = "Sign Out",
				Font = NSFont.SystemFontOfSize(14),
			};
			var style = new NSMutableParagraphStyle();
			style.Alignment = NSTextAlignment.Left;
			toViewButton.AttributedTitle = new NSAttributedString(toViewButton.Title, toViewButton.Font, NSColor.Blue,
					paragraphStyle: style,
					strokeColor: null,
					backgroundColor: null,
					underlineColor: null,
					strikethroughColor: null,
					underlineStyle: NSUnderlineStyle.Single,
					strikethroughStyle: 0);
			toViewButton.Alignment = NSTextAlignment.Center;
			toViewButton.Bordered = false;

			toViewButton.Activated += (sender, e) =>
			{
				SignOutButtonClick();
			};
			this.Window.ContentView.AddSubview(toViewButton);
		}

		private void SignOutButtonClick()
		{

			Tracking.Track_TrialOverEnforcement(Tracking.TrackEnforcementAction.SignOut);

			// Closes first so menus are restored and _dialog cleared before sign-out proceeds.
			Close();
			UPSHelper.Instance.SignOut();
		}

		private void BuyNowClick()
		{
			// The dialog is closed, then Purchase is queued on the main thread to run after this
			// handler finishes.
			Close();
			Tracking.Track_TrialOverEnforcement(Tracking.TrackEnforcementAction.Buy);

			BeginInvokeOnMainThread(() =>
			{
				UPSHelper.Instance.Purchase(DirectPurchaseOpenedFrom.TrialOverEnforcement);
			});
		}

		private void MoreInformationClick()
		{
			Tracking.Track_TrialOverEnforcement(Tracking.TrackEnforcementAction.MoreInfo);

			UPSHelper.Instance.ShowAccountInformation();
		}

		private void AlreadyPurchased()
		{
			Tracking.Track_TrialOverEnforcement(Tracking.TrackEnforcementAction.AlreadyPurchase);

			// The server refresh comes before the checks so they see current data. With no active
			// standard or business plan the user gets a message and the dialog remains.
			UPSHelper.Instance.RefreshSubscriptionFromServer(true,true);

			if (!(UPSHelper.Instance.IsActiveStandardPlan() || UPSHelper.Instance.IsActiveBusinessPlan()))
			{
				ErrorHandler.ShowMessage("There are no active subscriptions for this account! Please purchase a subscription.", alertStyle: NSAlertStyle.Informational);
			}
			else
			{
				Close();
			}
		}

		public override void OnClosePressed()
		{
			base.OnClosePressed();
			Tracking.Track_TrialOverEnforcement(Tracking.TrackEnforcementAction.Close);

			AppDelegate.CloseInEnforcement();
		}

		public override void Close()
		{
			// Pairs with the constructor's SetMenuItems(false) and frees the slot so ShowDialog
			// creates a new dialog next time.
			AppDelegate.SetMenuItems(true);
			_dialog = null;
			base.Close();
		}

		public void FocusWindow()
		{
			// Runs on the main thread and does nothing if the window has already been released.
			BeginInvokeOnMainThread(() =>
			{
				if (Window != null)
				{
					NSApplication.SharedApplication.ActivateIgnoringOtherApps(true);
					Window.MakeKeyAndOrderFront(null);
				}
			});
		}

		public static TrialOverEnforcement ShowDialog()
		{
			// Reuses the open dialog by focusing its window rather than constructing a second one.
			if (_dialog != null)
			{
				_dialog.FocusWindow();
				return _dialog;
			}

			var dialog = new TrialOverEnforcement();
			dialog.showDialog();
			return dialog;
		}
	}
}
