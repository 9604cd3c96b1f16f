/*
 * Shows a blocking HTML dialog for an expired subscription, with buy, more-info, already-purchased
 * and sign-out actions that are each tracked. At most one instance is kept: the constructor stores
 * itself in the static _dialog, Close clears it, and ShowDialog either refocuses the stored dialog
 * or creates and shows a new one. App menu items are disabled in the constructor and stay disabled
 * until Close runs. The sign-out link is a native button laid over the page once the HTML has
 * loaded.
 */
using System;
using System.Drawing;
using AppKit;
using CoreGraphics;
using Foundation;
using ValdeTra.src.support.Tracking;
using WebKit;

namespace Velvario.ProjectMac.Dialogs.TGF
{
	public class SubscriptionExpiredEnforcement : HtmlDialogHost
	{
		/// <summary>
		/// The open instance, or null after Close; ShowDialog checks it so a second copy is never
		/// stacked on the first.
		/// </summary>
		static SubscriptionExpiredEnforcement _dialog;

		public SubscriptionExpiredEnforcement()
		{
			_dialog = this;
			Size = new Size(623, 480);
			Html = ReadHtmlFromProject("SubscriptionExpired.html");

			ClickHandlersById.Add("buy-now", BuyClick);
			ClickHandlersById.Add("more-info", MoreInfo);
			ClickHandlersById.Add("already-purchased-link", AlreadyPurchased);

			AppDelegate.SetMenuItems(false);
		}

		public override void OnFinishedLoad(string url)
		{
			// After the page loads, the buy button gets its localized label and page scripts
			// reveal the already-purchased link and hide the read-only text before the native Sign
			// Out button is added.
			SetInputValueById("buy-now", AppDelegate.lang.ValueForKey("TgfDlg_SubscriptionExpired_BuyNow"));
				CallJavascript("ShowAlreadyPurchased()");
				CallJavascript("HideReadOnlyText()");
			SetSignOutButton();
		}

		private void SetSignOutButton()
		{
			// With the 623x480 size from the constructor, this frame is x 503, y 435, 70 by 30;
			// AppKit views measure y from the bottom by default, so the link lands near the
			// top-right corner.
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

			Tracking.Track_SubscriptionExpiredEnforcement(Tracking.TrackEnforcementAction.SignOut);

			// Close runs first, restoring menus and clearing _dialog, and only then is the user
			// signed out.
			Close();
			UPSHelper.Instance.SignOut();
		}

		private void BuyClick()
		{
			// The dialog is closed before buying starts; BeginInvokeOnMainThread queues Purchase
			// to run after this click handler returns rather than inside it.
			Close();
			Tracking.Track_SubscriptionExpiredEnforcement(Tracking.TrackEnforcementAction.Buy);

			BeginInvokeOnMainThread(() =>
			{
					UPSHelper.Instance.Purchase(DirectPurchaseOpenedFrom.SubscriptionExpiredEnforcement);
				});
		}

		private void MoreInfo()
		{
			Tracking.Track_SubscriptionExpiredEnforcement(Tracking.TrackEnforcementAction.MoreInfo);

			UPSHelper.Instance.ShowAccountInformation();
		}

		private void AlreadyPurchased()
		{
			Tracking.Track_SubscriptionExpiredEnforcement(Tracking.TrackEnforcementAction.AlreadyPurchase);

			// Subscription state is refreshed from the server before the plan checks. If neither a
			// standard nor a business plan is active, the message is shown and the dialog stays
			// open.
			UPSHelper.Instance.RefreshSubscriptionFromServer(true, true);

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
			Tracking.Track_SubscriptionExpiredEnforcement(Tracking.TrackEnforcementAction.Close);

			AppDelegate.CloseInEnforcement();
		}

		public override void Close()
		{
			// Undoes the SetMenuItems(false) from the constructor and clears the stored instance,
			// so the next ShowDialog builds a fresh dialog.
			AppDelegate.SetMenuItems(true);
			_dialog = null;
			base.Close();
		}

		public void FocusWindow()
		{
			// Activation is queued on the main thread and is skipped if the window is already
			// gone.
			BeginInvokeOnMainThread(() =>
			{
				if (Window != null)
				{
					NSApplication.SharedApplication.ActivateIgnoringOtherApps(true);
					Window.MakeKeyAndOrderFront(null);
				}
			});
		}

		public static SubscriptionExpiredEnforcement ShowDialog()
		{
			// A second call while the dialog is open brings the existing window to front and
			// returns it.
			if (_dialog != null)
			{
				_dialog.FocusWindow();
				return _dialog;
			}

			var dialog = new SubscriptionExpiredEnforcement();
			dialog.showDialog();
			return dialog;
		}
	}
}
