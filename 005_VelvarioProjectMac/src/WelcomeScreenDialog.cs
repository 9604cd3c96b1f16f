/*
 * Runs a modal welcome window that offers a yearly subscription, with a price built from user
 * defaults and buttons for purchase, restore, subscription terms, about and exit. showDialog opens
 * a modal session and keeps pumping it until the running flag is cleared. WindowWillClose clears
 * that flag, stops the modal loop and quits the app unless the delegate's SubscriptionMode is
 * Editor. AwakeFromNib wires each button to AppDelegate actions or child dialogs and restyles the
 * four link-like buttons with underlined, theme-colored titles.
 */
using System;

using AppKit;
using Foundation;
using ObjCRuntime;

namespace Velvario.ProjectMac
{
	[Register ("WelcomeScreenDialog")]
	public class WelcomeScreenDialog : NSWindowController
	{
		/// <summary>
		/// Session handle begun in showDialog, passed to every RunModalSession call, and ended with
		/// EndModalSession once the loops exit.
		/// </summary>
		IntPtr session;
		/// <summary>
		/// Keeps showDialog's loops spinning; showDialog sets it true and only WindowWillClose sets
		/// it false.
		/// </summary>
		bool running;

		public WelcomeScreenDialog () : base ("WelcomeScreenDialog")
		{
			Initialize ();
		}

		public WelcomeScreenDialog (NativeHandle handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public WelcomeScreenDialog (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		// Shared initialization code
		void Initialize ()
		{
		}

		/// <summary>
		/// Blocks the caller until the window closes, driving the modal session by hand instead of
		/// calling RunModalForWindow. The inner loop runs one session pass and then the current run
		/// loop in default mode, and leaves when RunModalSession returns anything other than
		/// Continue or when running goes false. The outer loop resets result and restarts the inner
		/// loop after such a response, so only WindowWillClose clearing running ends the dialog.
		/// EndModalSession is then called with the same handle.
		/// </summary>
		public void showDialog () {
			running = true;
			session = NSApplication.SharedApplication.BeginModalSession(Window);
			int result = (int)NSModalResponse.Continue;
			while (running) {
				result = (int)NSModalResponse.Continue;
				while (running && (result == (int)NSModalResponse.Continue)) {
					result = (int)NSApplication.SharedApplication.RunModalSession(session);
					// spin the runloop for input
					NSRunLoop.Current.RunUntil (NSRunLoopMode.Default, NSDate.DistantFuture);
				}
			}
			NSApplication.SharedApplication.EndModalSession(session);
		}

		[Export ("windowWillClose:")]
		public void WindowWillClose (NSNotification notification)
		{
			// StopModal alone does not end showDialog; its loops exit only because running is
			// cleared on the next line.
			NSApplication.SharedApplication.StopModal ();

			running = false;

			// The delegate is cast with as and used directly, so it is expected to be an
			// AppDelegate. Outside Editor mode, closing this window quits the application; in
			// Editor mode the caller of showDialog resumes.
			if ((NSApplication.SharedApplication.Delegate as AppDelegate).SubscriptionMode != SubscriptionMode.Editor) {
				NSApplication.SharedApplication.Terminate (this);
			}

		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			exitButton.Activated += delegate {
				NSApplication.SharedApplication.Terminate (this);
			};

			// Missing or empty defaults fall back to "$" and "129.99"; with nothing stored the
			// label reads "$129.99/year", and a stored currency "€" with price "99" gives
			// "€99/year".
			var currency = NSUserDefaults.StandardUserDefaults.StringForKey ("EditorCurrencySymbol");
			var price = NSUserDefaults.StandardUserDefaults.StringForKey ("EditorPrice");
			
			currency = String.IsNullOrEmpty (currency) ? "$" : currency;
			price = String.IsNullOrEmpty (price) ? "129.99" : price;
			var priceText = "{0}{1}/year";

			priceEditor.StringValue = String.Format (priceText, currency, price);

			// The description and trial texts come from the app's language resources, not from the
			// nib.
			description.StringValue = AppDelegate.lang.HPVDictionary ["kSubscription_MAC_EditorDescription"].ToString ();
			oneMonthFree.StringValue = AppDelegate.GetReplacedTextWithTrialDuration ("kSubscription_MAC_1MonthFree_Dynamic_Duration");
			
			// Purchase and restore are handed to static AppDelegate methods; this window neither
			// closes nor updates itself afterwards.
			startSubscription.Activated += delegate {
				AppDelegate.PurchaseEdtior();
			};

			restore.Activated += delegate {
				AppDelegate.RestoreEditor();
			};

			// Each click builds a new terms dialog instead of reusing one.
			subscriptionTerms.Activated += delegate {
				var subscritionTerms = new SubscriptionTermsDialog ();
				subscritionTerms.showDialog ();
			};

			aboutButton.Activated += delegate {
				var aboutWindow = new AboutWindowVelvario (false);
				aboutWindow.showDialog ();
			};

			// Customizing button
			restore.AttributedTitle = new NSAttributedString (restore.Title,
			                                                  restore.Font,
			                                                  AppDelegate.themeColor,
			                                                  null,
			                                                  null,
			                                                  null,
			                                                  null,
			                                                  NSUnderlineStyle.Single,
			                                                  NSUnderlineStyle.None,
			                                                  new NSMutableParagraphStyle () { Alignment = NSTextAlignment.Center },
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
			// The centered paragraph style in the attributed title and the button's own alignment
			// are both set, so the two agree.
			restore.Alignment = NSTextAlignment.Center;

			// Customizing button
			subscriptionTerms.AttributedTitle = new NSAttributedString (subscriptionTerms.Title,
				subscriptionTerms.Font,
				AppDelegate.themeColor,
				null,
				null,
				null,
				null,
				NSUnderlineStyle.Single,
				NSUnderlineStyle.None,
				new NSMutableParagraphStyle () { Alignment = NSTextAlignment.Center },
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
			subscriptionTerms.Alignment = NSTextAlignment.Center;

			// Customizing button
			exitButton.AttributedTitle = new NSAttributedString (exitButton.Title,
				exitButton.Font,
				AppDelegate.themeColor,
				null,
				null,
				null,
				null,
				NSUnderlineStyle.Single,
				NSUnderlineStyle.None,
				new NSMutableParagraphStyle () { Alignment = NSTextAlignment.Center },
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
			exitButton.Alignment = NSTextAlignment.Center;

			// Customizing button
			aboutButton.AttributedTitle = new NSAttributedString (aboutButton.Title,
				aboutButton.Font,
				AppDelegate.themeColor,
				null,
				null,
				null,
				null,
				NSUnderlineStyle.Single,
				NSUnderlineStyle.None,
				new NSMutableParagraphStyle () { Alignment = NSTextAlignment.Center },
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
			// aboutButton gets the same single-underline, theme-colored styling as restore,
			// subscriptionTerms and exitButton; keep all four in step when changing the look.
			aboutButton.Alignment = NSTextAlignment.Center;
		}

		#region Outlets

		[Outlet]
		AppKit.NSButton aboutButton { get; set; }

		[Outlet]
		AppKit.NSTextField description { get; set; }

		[Outlet]
		AppKit.NSButton exitButton { get; set; }

		[Outlet]
		AppKit.NSImageView imageView { get; set; }

		[Outlet]
		AppKit.NSTextField oneMonthFree { get; set; }

		[Outlet]
		AppKit.NSTextField priceEditor { get; set; }

		[Outlet]
		AppKit.NSButton restore { get; set; }

		[Outlet]
		AppKit.NSButton startSubscription { get; set; }

		[Outlet]
		AppKit.NSButton subscriptionTerms { get; set; }

		#endregion

		/// <summary>
		/// Disposes the managed wrapper of each outlet and nulls it. The null checks let it run
		/// safely when an outlet was never connected or was already released.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (aboutButton != null) {
				aboutButton.Dispose ();
				aboutButton = null;
			}
			if (exitButton != null)
			{
				exitButton.Dispose();
				exitButton = null;
			}
			if (imageView != null)
			{
				imageView.Dispose();
				imageView = null;
			}
			if (priceEditor != null)
			{
				priceEditor.Dispose();
				priceEditor = null;
			}
			if (restore != null)
			{
				restore.Dispose();
				restore = null;
			}
			if (startSubscription != null)
			{
				startSubscription.Dispose();
				startSubscription = null;
			}
			if (subscriptionTerms != null)
			{
				subscriptionTerms.Dispose();
				subscriptionTerms = null;
			}
			if (description != null)
			{
				description.Dispose();
				description = null;
			}
			if (oneMonthFree != null)
			{
				oneMonthFree.Dispose ();
				oneMonthFree = null;
			}

		}
	}
}
