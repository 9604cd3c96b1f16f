/*
 * Shows a modal dialog of Project Plan subscription terms, with the Standard and Business prices
 * filled into a terms text. Prices and currency symbols come from user defaults, and each falls
 * back to a built-in value when missing or empty. Each price is then joined with a localized
 * per-year suffix. Three link-styled buttons open the URL held in their own titles. OK closes the
 * window, which ends the modal session started by showDialog.
 */
using System;
using Foundation;
using AppKit;
using ValdeTra.src.support.Tracking;

namespace Velvario.ProjectMac
{
	[Register ("SubscriptionTermsDialog")]
	public class SubscriptionTermsDialog : NSWindowController
	{
		/// <summary>
		/// This is a format string: {0} takes the Standard price text and {1} the Business price
		/// text, as built in AwakeFromNib.
		/// </summary>
		string _projectPlanSubscriptionTermsText =
			"- The length of Project Plan subscriptions is 1 year each;\n" +
			"- Price of Project Plan Standard subscription is {0};\n" + 
			"- Price of Project Plan Business subscription is {1};\n" + 
			"- Payment will be charged to iTunes Account at confirmation of purchase;\n" +
			"- Subscriptions automatically renew unless auto-renew is turned off at least 24-hours before the end of the current period;\n" +
			"- Account will be charged for renewal within 24-hours prior to the end of the current period, and identify the cost of the renewal;\n" +
			"- Subscriptions may be managed by the user and auto-renewal may be turned off by going to the user's Account Settings after purchase;\n" + 
			"- Any unused portion of a free trial period, if offered, will be forfeited when the user purchases a subscription to that publication, where applicable.";

		string _projectViewerSubscriptionsTermsText =
			"- The length of Project Viewer 365 subscriptions are 1 year each\n" +
			"- Price of Standard Editor subscription is {0};\n" +
			"- Price of Business Editor subscription is {1};\n" + 
			"- Price of Advanced Viewer subscription is {2};\n" + 
			"- Payment will be charged to iTunes Account at confirmation of purchase\n" +
			"- Subscription automatically renews unless auto-renew is turned off at least 24-hours before the end of the current period\n" + 
			"- Account will be charged for renewal within 24-hours prior to the end of the current period, and identify the cost of the renewal\n" + 
			"- Subscriptions may be managed by the user and auto-renewal may be turned off by going to the user's Account Settings after purchase\n" + 
			"- Any unused portion of a free trial period, if offered, will be forfeited when the user purchases a subscription to that publication, where applicable";  

		#region Constructors
		public SubscriptionTermsDialog () : base("SubscriptionTermsDialog")
		{
		}

		public SubscriptionTermsDialog (ObjCRuntime.NativeHandle handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public SubscriptionTermsDialog (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}
		#endregion

		#region public void showDialog()
		/// <summary>
		/// Blocks in a modal loop until WindowWillClose calls StopModal, then hides the window.
		/// </summary>
		public void showDialog()
		{
			_ = NSApplication.SharedApplication.RunModalForWindow (Window);
			Window.OrderOut (this);  // hide window
		}
		#endregion

		#region do something when the window has closed
		/// <summary>
		/// when the window has been closed,
		/// don't wait for more inputs
		/// </summary>
		/// <param name="notification">Notification.</param>
		[Export ("windowWillClose:")]
		public void WindowWillClose(NSNotification notification)
		{
			// Without this stop, RunModalForWindow in showDialog would not return after the window
			// closes.
			NSApplication.SharedApplication.StopModal();
		}
		#endregion

		public override void WindowDidLoad ()
		{
			base.WindowDidLoad ();

			// Logged under the class name "SubscriptionTermsDialog".
			Tracking.Track_DialogOpened (GetType ().Name);
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			Window.Center ();

			// This is the composite format for one price: currency symbol, amount, a slash and the
			// localized year word. For example, "$" and "129.99" yield "$129.99/" followed by that
			// word.
			var ret0 = "{0}{1}/" + AppDelegate.lang.HPVDictionary["kSubscription_MAC_Year"];

			var viewerCurrencySymbol = NSUserDefaults.StandardUserDefaults.StringForKey ("ViewerCurrencySymbol");
			var viewerPrice = NSUserDefaults.StandardUserDefaults.StringForKey ("ViewerPrice");
			// Null or empty defaults fall back to "$" and "19.99". The editor and business pairs
			// below do the same with "$" and "129.99".
			viewerCurrencySymbol = string.IsNullOrEmpty(viewerCurrencySymbol) ? "$" : viewerCurrencySymbol;
			viewerPrice = string.IsNullOrEmpty (viewerPrice) ? "19.99" : viewerPrice;

			var editorCurrencySymbol = NSUserDefaults.StandardUserDefaults.StringForKey ("EditorCurrencySymbol");
			var editorPrice = NSUserDefaults.StandardUserDefaults.StringForKey ("EditorPrice");
			editorCurrencySymbol = string.IsNullOrEmpty (editorCurrencySymbol) ? "$" : editorCurrencySymbol;
			editorPrice = string.IsNullOrEmpty (editorPrice) ? "129.99" : editorPrice;

			var businessCurrencySymbol = NSUserDefaults.StandardUserDefaults.StringForKey ("BusinessCurrencySymbol");
			var businessPrice = NSUserDefaults.StandardUserDefaults.StringForKey ("BusinessPrice");
			businessCurrencySymbol = string.IsNullOrEmpty (businessCurrencySymbol) ? "$" : businessCurrencySymbol;
			businessPrice = string.IsNullOrEmpty (businessPrice) ? "129.99" : businessPrice;

			// Each tier is formatted separately, so each can carry its own currency symbol.
			var ret1 = string.Format (ret0, viewerCurrencySymbol, viewerPrice);
			var ret2 = string.Format (ret0, editorCurrencySymbol, editorPrice);
			var ret3 = string.Format (ret0, businessCurrencySymbol, businessPrice);

			Window.Title = "Project Plan Subscription Terms";
			// The editor price fills the Standard slot and the business price the Business slot of
			// the terms text.
			description.StringValue = string.Format (_projectPlanSubscriptionTermsText, ret2, ret3);

			// Rebuilds the title from its current text in the app's link color with a single
			// underline and left-aligned paragraph style, so the button reads as a hyperlink.
			termsButton.AttributedTitle = new NSAttributedString (termsButton.Title,
				termsButton.Font,
				AppDelegate.linkColor,
				null,
				null,
				null,
				null,
				NSUnderlineStyle.Single,
				NSUnderlineStyle.None,
				new AppKit.NSMutableParagraphStyle() { Alignment = NSTextAlignment.Left } );
			// Sets the control's own alignment to match the paragraph style.
			termsButton.Alignment = AppKit.NSTextAlignment.Left;

			privacyButton.AttributedTitle = new NSAttributedString (privacyButton.Title,
				privacyButton.Font,
				AppDelegate.linkColor,
				null,
				null,
				null,
				null,
				NSUnderlineStyle.Single,
				NSUnderlineStyle.None,
				new AppKit.NSMutableParagraphStyle() { Alignment = NSTextAlignment.Left } );
			privacyButton.Alignment = AppKit.NSTextAlignment.Left;

			moreInfoButton.AttributedTitle = new NSAttributedString (moreInfoButton.Title,
				termsButton.Font,
				AppDelegate.linkColor,
				null,
				null,
				null,
				null,
				NSUnderlineStyle.Single,
				NSUnderlineStyle.None,
				new AppKit.NSMutableParagraphStyle() { Alignment = NSTextAlignment.Left } );
			moreInfoButton.Alignment = AppKit.NSTextAlignment.Left;

			// Terms Button
			termsButton.Activated += (sender, e) =>
			{
				// The button's title is the address passed to OpenUrl, so the nib title must be a
				// complete URL.
				MacUtils.OpenUrl(termsButton.Title);
			};

			// Privacy Button
			privacyButton.Activated += (sender, e) =>
			{
				MacUtils.OpenUrl(privacyButton.Title);
			};

			// More Info button
			moreInfoButton.Activated += (sender, e) => 
			{
				MacUtils.OpenUrl(moreInfoButton.Title);
			};

			// OK button
			okButton.Activated += (sender, e) =>
			{
				// Close leads to WindowWillClose, whose StopModal lets showDialog return.
				this.Close();
			};
		}

		#region outlets
		[Outlet]
		NSTextField description { get; set; }

		[Outlet]
		NSButton moreInfoButton { get; set; }

		[Outlet]
		NSButton okButton { get; set; }

		[Outlet]
		NSButton privacyButton { get; set; }

		[Outlet]
		NSButton termsButton { get; set; }

		[Outlet]
		NSTextField titleLabel { get; set; }

		/// <summary>
		/// Disposes each outlet's wrapper and clears the property. Null outlets are skipped.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (titleLabel != null) {
				titleLabel.Dispose ();
				titleLabel = null;
			}

			if (description != null) {
				description.Dispose ();
				description = null;
			}

			if (privacyButton != null) {
				privacyButton.Dispose ();
				privacyButton = null;
			}

			if (termsButton != null) {
				termsButton.Dispose ();
				termsButton = null;
			}

			if (moreInfoButton != null) {
				moreInfoButton.Dispose ();
				moreInfoButton = null;
			}

			if (okButton != null) {
				okButton.Dispose ();
				okButton = null;
			}
		}
		#endregion
	}
}
