/*
 * Runs one shared window that shows the current subscription status and lets the user buy or
 * restore a subscription in three tiers, with links to the terms, the privacy statement and store
 * management. The window is loaded from the SubscriptionWindow nib. AwakeFromNib then sets the
 * localized titles through SetLanguage, fills the status line and button states through
 * RefreshData, wires each button to an AppDelegate action or a URL, and fills the terms text
 * through SetSubscriptionTerms. showDialog runs the window modally, and WindowWillClose stops that
 * modal loop, so closing the window by any route returns control to the caller. Prices and
 * currency symbols come from user defaults, with fixed fallbacks when they are missing.
 */
using System;
using Foundation;
using AppKit;
using ObjCRuntime;
using Newtonsoft.Json;

namespace Velvario.ProjectMac
{
	/// <summary>
	/// Registers the class with the Objective-C runtime under this name, so the nib and native code
	/// can refer to the controller by it.
	/// </summary>
	[Register("SubscriptionWindow")]
	public class SubscriptionWindow : NSWindowController
	{
		/// <summary>
		/// Stays null until Instance is first read. CloseDialogIfIsShown reads this field directly
		/// so that checking for the window never creates it.
		/// </summary>
		private static SubscriptionWindow instance;
		/// <summary>
		/// Creates the controller on first read and returns the same object afterwards, so every
		/// caller shares one window, its outlets and its handlers.
		/// </summary>
		public static SubscriptionWindow Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new SubscriptionWindow();
				}
				return instance;
			}
		}

		/// <summary>
		/// Terms template with two placeholders, filled by SetSubscriptionTerms: {0} is the
		/// Standard price text and {1} is the Business price text.
		/// </summary>
		private string _projectPlanSubscriptionTermsText = "- The length of Project Plan subscriptions is 1 year each;\n- Price of Project Plan Standard subscription is {0};\n- " +
			"Price of Project Plan Business subscription is {1};\n- Payment will be charged to iTunes Account at confirmation of purchase;\n- Subscriptions automatically renew unless" +
			" auto-renew is turned off at least 24-hours before the end of the current period;\n- Account will be charged for renewal within 24-hours prior to the end of the current period, and identify the " +
			"cost of the renewal;\n- Subscriptions may be managed by the user and auto-renewal may be turned off by going to the user's Account Settings after purchase;\n- Any " +
			"unused portion of a free trial period, if offered, will be forfeited when the user purchases a subscription to that publication, where applicable.";

		        /// <summary>
		        /// Terms template with three placeholders, in order: Standard Editor, Business
		        /// Editor and Advanced Viewer prices.
		        /// </summary>
		        private string _projectViewerSubscriptionsTermsText = "- The length of Project Viewer 365 subscriptions are 1 year each;\n- Price of Standard Editor subscription is {0};\n" +
			"- Price of Business Editor subscription is {1};\n- Price of Advanced Viewer subscription is {2};\n- Payment will be charged to iTunes Account at confirmation of purchase;\n- Subscription " +
			"automatically renews unless auto-renew is turned off at least 24-hours before the end of the current period;\n- Account will be charged for renewal within 24-hours prior to the end of the current " +
			"period, and identify the cost of the renewal;\n- Subscriptions may be managed by the user and auto-renewal may be turned off by going to the user's Account Settings after " +
			"purchase;\n- Any unused portion of a free trial period, if offered, will be forfeited when the user purchases a subscription to that publication, where applicable;";

		/// <summary>
		/// Loads the nib named SubscriptionWindow. The constructor is private, so managed code gets
		/// the window only through Instance.
		/// </summary>
		private SubscriptionWindow() : base("SubscriptionWindow")
		{
			// Every constructor calls Initialize, which has an empty body. Setup that needs
			// outlets is done in AwakeFromNib, because outlets are not connected yet at this
			// point.
			Initialize();
		}
		// Called when created from unmanaged code
		private SubscriptionWindow(NativeHandle handle) : base(handle)
		{
			Initialize();
		}
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		private SubscriptionWindow(NSCoder coder) : base(coder)
		{
			Initialize();
		}
		// Shared initialization code
		void Initialize()
		{
		}
		/// <summary>
		/// Rebuilds the status line and the enabled state of the six purchase and restore buttons.
		/// SetLanguage and AwakeFromNib's handlers stay as they are.
		/// </summary>
		public void RefreshData()
		{
			// The outlets are null until the nib has loaded, so a call made before that does
			// nothing.
			if (purchaseViewer == null)
			{
				return;
			}

			string subscriptionStatus = "";

			AppDelegate currentDelegate = NSApplication.SharedApplication.Delegate as AppDelegate;
			// In Free mode the status is only the localized free-subscription text, and no license
			// lookup is made.
			if (currentDelegate.SubscriptionMode == SubscriptionMode.Free)
			{
				subscriptionStatus = AppDelegate.lang.HPVDictionary ["kSubscription_MAC_FreeSubscription"].ToString ();
			}
			else
			{
				string name;
				string productId;
				string subTypeStr;
				string expiration;

                // Fills the four strings from the current license. They are joined below into one
                // status line.
                AboutWindowVelvario.GetLicenseInfo(out name, out productId, out subTypeStr, out expiration);
				// "NA" means no expiration date is shown, so nothing is appended after the
				// colon-free join below.
				if (expiration == "NA")
				{
					expiration = "";
				}
                else if (expiration != "" && !expiration.Contains(AppDelegate.lang.ValueForKey("kUPS_To")))
                {
                    // A single date X, which does not contain the localized kUPS_To text, becomes
                    // ": <active until> X". Text that already contains kUPS_To falls to the else
                    // branch and keeps its wording.
                    expiration = ": " + AppDelegate.lang.HPVDictionary["kSubscription_MAC_activeUntil"] + " " + expiration;
                }
				else
				{
					// An empty expiration also reaches this branch, so the status then ends in ":
					// ".
					expiration = ": " + expiration;
				}
				// For example, subTypeStr S, productId P, name N and expiration ": E" give "S P N
				// : E". In the "NA" case the line ends in a space.
				subscriptionStatus = subTypeStr + " " + productId + " " + name + " " + expiration;
			}

			// Activate Viewer and Editor operations
			subscriptionText.StringValue = subscriptionStatus;
			// All six buttons are enabled first, and each check below only disables. The checks
			// never re-enable a button, so a later check cannot undo an earlier one.
			purchaseViewer.Enabled = true;
			restoreViewer.Enabled = true;

			purchaseEditor.Enabled = true;
			restoreEditor.Enabled = true;

			purchaseBusiness.Enabled = true;
			restoreBusiness.Enabled = true;

			// Deactivate sections already covered by the current subscription
			if (currentDelegate.SubscriptionMode == SubscriptionMode.ViewerPlus)
			{
				purchaseViewer.Enabled = false;
				restoreViewer.Enabled = false;
			}

			// A valid Editor subscription also covers the Viewer tier, so both rows are disabled.
			if (AppDelegate.Instance.EditorSubscriptionValid(true))
			{
				purchaseViewer.Enabled = false;
				restoreViewer.Enabled = false;
				purchaseEditor.Enabled = false;
				restoreEditor.Enabled = false;
			}
			// A valid Business subscription covers all three tiers.
			if (AppDelegate.Instance.BusinessSubscriptionValid(true))
			{
				purchaseViewer.Enabled = false;
				restoreViewer.Enabled = false;
				purchaseEditor.Enabled = false;
				restoreEditor.Enabled = false;
				purchaseBusiness.Enabled = false;
				restoreBusiness.Enabled = false;
			}

			// Deactivate all sections if the subscription is not managed by the store
			if (UPSHelper.Instance.IsLoggedIn() && !UPSHelper.Instance.IsSubscriptionFromStore())
			{
				// This check runs last. When the user is logged in through UPSHelper and the
				// subscription did not come from the store, it disables every button whatever the
				// checks above decided.
				purchaseViewer.Enabled = false;
				restoreViewer.Enabled = false;
				purchaseEditor.Enabled = false;
				restoreEditor.Enabled = false;
				purchaseBusiness.Enabled = false;
				restoreBusiness.Enabled = false;
			}

		}
		/// <summary>
		/// Each tier gets a "Start &lt;name&gt; Subscription" title and a "Restore &lt;name&gt;
		/// Subscription" title, built from localized words around a product name taken from
		/// MppPlusUtils.
		/// </summary>
		public void SetLanguage()
		{
			okButton.Title = MyDocument.GetRibbonText("kOK");

			//Viewer
			purchaseViewer.Title = AppDelegate.lang.HPVDictionary ["kSubscription_MAC_Start"].ToString() + " " +
							  MppPlusUtils.ViewerPlusName + " " + AppDelegate.lang.HPVDictionary ["kSubscription_MAC_Subscription"];
			// The Viewer tier uses ViewerPlusName in both products. Only the Editor and Business
			// names depend on the product.
			restoreViewer.Title = AppDelegate.lang.HPVDictionary ["kSubscription_MAC_Restore"].ToString() + " " +
							 MppPlusUtils.ViewerPlusName + " " + AppDelegate.lang.HPVDictionary ["kSubscription_MAC_Subscription"];
			
			// The rest is common for any Product Type
			moreInformation.Title = AppDelegate.lang.HPVDictionary ["kSubscription_MAC_MoreInfoAboutSubscriptions"].ToString();
			manageSubscriptions.Title = AppDelegate.lang.HPVDictionary ["kSubscription_MAC_CancelSubscriptions"].ToString();
			statusTitle.StringValue = AppDelegate.lang.HPVDictionary ["kSubscription_MAC_Status"].ToString() + ":";

			clearCacheForSubscriptions.Title = MyDocument.GetRibbonText ("kSubscription_MAC_ClearCache");

			// Editor and Business titles depend on the product
			if (AppDelegate.IsProjectPlan)
			{
				// IsProjectPlan selects StandardName and BusinessName. Otherwise EditorPlusName
				// and BusinessPlusName are used.
				purchaseEditor.Title = AppDelegate.lang.HPVDictionary ["kSubscription_MAC_Start"].ToString() + " " +
								  MppPlusUtils.StandardName + " " + AppDelegate.lang.HPVDictionary ["kSubscription_MAC_Subscription"];
				restoreEditor.Title = AppDelegate.lang.HPVDictionary ["kSubscription_MAC_Restore"].ToString() + " " +
								 MppPlusUtils.StandardName + " " + AppDelegate.lang.HPVDictionary ["kSubscription_MAC_Subscription"];

				purchaseBusiness.Title = AppDelegate.lang.HPVDictionary ["kSubscription_MAC_Start"].ToString() + " " +
								  MppPlusUtils.BusinessName + " " + AppDelegate.lang.HPVDictionary ["kSubscription_MAC_Subscription"];
				restoreBusiness.Title = AppDelegate.lang.HPVDictionary ["kSubscription_MAC_Restore"].ToString() + " " +
								 MppPlusUtils.BusinessName + " " + AppDelegate.lang.HPVDictionary ["kSubscription_MAC_Subscription"];
			}
			else
			{
				purchaseEditor.Title = AppDelegate.lang.HPVDictionary ["kSubscription_MAC_Start"].ToString() + " " +
								  MppPlusUtils.EditorPlusName + " " + AppDelegate.lang.HPVDictionary ["kSubscription_MAC_Subscription"];
				restoreEditor.Title = AppDelegate.lang.HPVDictionary ["kSubscription_MAC_Restore"].ToString() + " " +
								 MppPlusUtils.EditorPlusName + " " + AppDelegate.lang.HPVDictionary ["kSubscription_MAC_Subscription"];

				purchaseBusiness.Title = AppDelegate.lang.HPVDictionary ["kSubscription_MAC_Start"].ToString() + " " +
								  MppPlusUtils.BusinessPlusName + " " + AppDelegate.lang.HPVDictionary ["kSubscription_MAC_Subscription"];
				restoreBusiness.Title = AppDelegate.lang.HPVDictionary ["kSubscription_MAC_Restore"].ToString() + " " +
								 MppPlusUtils.BusinessPlusName + " " + AppDelegate.lang.HPVDictionary ["kSubscription_MAC_Subscription"];
			}
		}

		/// <summary>
		/// Runs once the nib outlets are connected. SetLanguage and RefreshData both write to
		/// outlets, so they must not run earlier.
		/// </summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			Window.Center();
			Window.Title = AppDelegate.lang.ValueForKey ("kSubscription_MAC_Subscriptions");
			SetLanguage();
			okButton.Activated += (sender, e) =>
			{
				// Closing sends windowWillClose:, whose handler calls StopModal and so ends the
				// loop in showDialog.
				Close();
			};
			RefreshData();

			purchaseViewer.Activated += (sender, e) =>
			{
				// Each purchase and restore button calls the matching static AppDelegate action.
				// The window does not refresh itself afterwards; RefreshData has to be called
				// again to update it.
				AppDelegate.PurchaseViewer();
			};
			purchaseEditor.Activated += (sender, e) =>
			{
				AppDelegate.PurchaseEdtior();
			};

            purchaseBusiness.Activated += (sender, e) =>
            {
                AppDelegate.PurchaseBusiness();
            };

            restoreViewer.Activated += (sender, e) =>
			{
				AppDelegate.RestoreViewer();
			};
			restoreEditor.Activated += (sender, e) =>
			{
				AppDelegate.RestoreEditor();
			};
		    restoreBusiness.Activated += (sender, e) =>
            {
                AppDelegate.RestoreBusiness();
            };

			moreInformation.Activated += (sender, e) =>
			{
				// Opens the vendor's article page in the default browser.
				NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl("https://www.vendor.example/articles/macstorepv/"));
			};

			manageSubscriptions.Activated += (sender, e) =>
			{
                // Opens the platform's help page on managing subscriptions.
                NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl("https://support.apple.com/en-us/HT202039"));
			};
            clearCacheForSubscriptions.Activated += (sender, e) =>
            {
                // Asks for confirmation before the cached subscriptions are deleted. The first
                // added button is yes.
                NSAlert aler = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Informational,
                    MessageText = AppDelegate.lang.ValueForKey("kSubscription_MAC_ClearCacheAlert")
                };
                aler.AddButton(AppDelegate.lang.ValueForKey("kBool_yes"));
                aler.AddButton(AppDelegate.lang.ValueForKey("kBool_no"));

                // RunSheetModal returns 1000, the AppKit code for the first added button, when the
                // user picks yes. No does nothing.
                if (aler.RunSheetModal(this.Window) == 1000)
                {
                    (NSApplication.SharedApplication.Delegate as AppDelegate).DeleteSubscriptions();

                    // Deleting subscriptions does not restart the app. This alert only tells the
                    // user to restart.
                    NSAlert aler1 = new NSAlert()
                    {
                        MessageText = AppDelegate.lang.ValueForKey("kSubscription_MAC_RestartTheApp")
                    };
                    aler1.RunModal();
                }

            };

			// Runs last, after the other buttons are wired. It adds the handlers for the three
			// link buttons.
			SetSubscriptionTerms();

		}

		/// <summary>
		/// Fills the terms description with localized prices and styles the terms, privacy and
		/// more-info buttons as links that open their own titles.
		/// </summary>
		private void SetSubscriptionTerms()
		{
			// Per-year price template. For example, "$" and "129.99" with the localized year word
			// Y give "$129.99/Y".
			string viewerLocalize = "{0}{1}/" + AppDelegate.lang.HPVDictionary ["kSubscription_MAC_Year"];

			// Each tier's currency and price are stored as strings in user defaults. A missing or
			// empty value falls back to "$" and that tier's fixed price.
			string viewerCurr = NSUserDefaults.StandardUserDefaults.StringForKey ("ViewerCurrencySymbol");
			string viewerPrice = NSUserDefaults.StandardUserDefaults.StringForKey ("ViewerPrice");
			viewerCurr = string.IsNullOrEmpty (viewerCurr) ? "$" : viewerCurr;
			viewerPrice = string.IsNullOrEmpty (viewerPrice) ? "19.99" : viewerPrice;

			string editorCurr = NSUserDefaults.StandardUserDefaults.StringForKey ("EditorCurrencySymbol");
			string editorPrice = NSUserDefaults.StandardUserDefaults.StringForKey ("EditorPrice");
			editorCurr = string.IsNullOrEmpty (editorCurr) ? "$" : editorCurr;
			editorPrice = string.IsNullOrEmpty (editorPrice) ? "129.99" : editorPrice;

            string businessCurr = NSUserDefaults.StandardUserDefaults.StringForKey ("BusinessCurrencySymbol");
            string businessPrice = NSUserDefaults.StandardUserDefaults.StringForKey ("BusinessPrice");
            businessCurr = string.IsNullOrEmpty (businessCurr) ? "$" : businessCurr;
            businessPrice = string.IsNullOrEmpty (businessPrice) ? "199.99" : businessPrice;

            // All three tiers share the same per-year template.
            string viewerText = string.Format (viewerLocalize, viewerCurr, viewerPrice);
			string editorText = string.Format (viewerLocalize, editorCurr, editorPrice);
            string businessText = string.Format (viewerLocalize, businessCurr, businessPrice);

			// The description uses the Project Plan template, with the editor text as {0} and the
			// business text as {1}.
			description.StringValue = string.Format (_projectPlanSubscriptionTermsText, editorText, businessText);

			// Link styling
			termsButton.AttributedTitle = new NSAttributedString
				(termsButton.Title, termsButton.Font, AppDelegate.linkColor, null, null, null, null, NSUnderlineStyle.Single, NSUnderlineStyle.None, new NSMutableParagraphStyle
				 { Alignment = NSTextAlignment.Left });
			// Each attributed title keeps the button's current text, colored with
			// AppDelegate.linkColor and underlined once, so it reads as a hyperlink. The control's
			// own alignment is set to left as well as the paragraph style.
			termsButton.Alignment = NSTextAlignment.Left;

			privacyButton.AttributedTitle = new NSAttributedString
				(privacyButton.Title, privacyButton.Font, AppDelegate.linkColor, null, null, null, null, NSUnderlineStyle.Single, NSUnderlineStyle.None, new NSMutableParagraphStyle
				 { Alignment = NSTextAlignment.Left });
			privacyButton.Alignment = NSTextAlignment.Left;

			moreInfoButton.AttributedTitle = new NSAttributedString
				(moreInfoButton.Title, termsButton.Font, AppDelegate.linkColor, null, null, null, null, NSUnderlineStyle.Single, NSUnderlineStyle.None, new NSMutableParagraphStyle
				 { Alignment = NSTextAlignment.Left });
			moreInfoButton.Alignment = NSTextAlignment.Left;

			// Handle Buttons for terms and privacy statement
			termsButton.Activated += (sender, e) =>
			{
				// The button's title is passed as the URL, so the visible text in the nib is the
				// address that gets opened.
				MacUtils.OpenUrl(termsButton.Title);
			};
			privacyButton.Activated += (sender, e) =>
			{
				MacUtils.OpenUrl(privacyButton.Title);
			};

			moreInfoButton.Activated += (sender, e) =>
			{
				MacUtils.OpenUrl(moreInfoButton.Title);
			};
		}
		/// <summary>
		/// Blocks in the app's modal loop until WindowWillClose calls StopModal, then hides the
		/// window. The shared instance stays alive for reuse.
		/// </summary>
		public void showDialog()
		{
			NSApplication.SharedApplication.RunModalForWindow(Window);
			this.Window.OrderOut(this);
		}

		/// <summary>
		/// Closes the shared window when it is on screen; a window never created stays uncreated.
		/// </summary>
		public static void CloseDialogIfIsShown()
		{
			// IsWindowLoaded is checked first because reading Window on an NSWindowController
			// loads the nib. Without the check, a window that was never loaded would be created
			// just to be closed.
			if (instance != null && instance.IsWindowLoaded && instance.Window.IsVisible)
				instance.Close();
		}

		/// <summary>
		/// Shows the subscriptions, where a purchase can be restored; true when a subscription is
		/// active once the window closes.
		/// </summary>
		public static bool ShowSubscriptionDialogAndRestore()
		{
			// Returns only after the user closes the window, so any restore done meanwhile is
			// already reflected in SubscriptionMode.
			Instance.showDialog();
			SubscriptionMode mode = (NSApplication.SharedApplication.Delegate as AppDelegate).SubscriptionMode;
			// Only ViewerPlus and Editor count as active here. Any other mode returns false.
			return mode == SubscriptionMode.ViewerPlus || mode == SubscriptionMode.Editor;
		}

		/// <summary>
		/// Receives the window's windowWillClose: delegate message. StopModal ends the loop started
		/// by RunModalForWindow, whether the window was closed with the OK button or from the title
		/// bar.
		/// </summary>
		[Export("windowWillClose:")]
		public void WindowWillClose(NSNotification notification)
		{
			NSApplication.SharedApplication.StopModal();
		}

		/// <summary>
		/// Outlets are connected when the nib loads and are null before that, which RefreshData
		/// relies on for its early return.
		/// </summary>
		[Outlet]
		NSButton clearCacheForSubscriptions { get; set; }

		[Outlet]
		NSTextField description { get; set; }

		[Outlet]
		NSButton manageSubscriptions { get; set; }

		[Outlet]
		NSButton moreInfoButton { get; set; }

		[Outlet]
		NSButton moreInformation { get; set; }

		[Outlet]
		NSButton okButton { get; set; }

		[Outlet]
		NSButton privacyButton { get; set; }

		[Outlet]
		NSButton purchaseBusiness { get; set; }

		[Outlet]
		NSButton purchaseEditor { get; set; }

		[Outlet]
		NSButton purchaseViewer { get; set; }

		[Outlet]
		NSButton restoreBusiness { get; set; }

		[Outlet]
		NSButton restoreEditor { get; set; }

		[Outlet]
		NSButton restoreViewer { get; set; }

		[Outlet]
		NSTextField statusTitle { get; set; }

		[Outlet]
		NSBox subscriptionTermsBox { get; set; }

		[Outlet]
		NSTextField subscriptionText { get; set; }

		[Outlet]
		NSButton termsButton { get; set; }

		/// <summary>
		/// Disposes each native wrapper and sets the property to null. The null checks make a
		/// second call do nothing.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (purchaseBusiness != null)
			{
				purchaseBusiness.Dispose();
				purchaseBusiness = null;
			}
			if (restoreBusiness != null)
			{
				restoreBusiness.Dispose();
				restoreBusiness = null;
			}
			if (clearCacheForSubscriptions != null)
			{
				clearCacheForSubscriptions.Dispose();
				clearCacheForSubscriptions = null;
			}
			if (description != null)
			{
				description.Dispose();
				description = null;
			}
			if (manageSubscriptions != null)
			{
				manageSubscriptions.Dispose();
				manageSubscriptions = null;
			}
			if (moreInfoButton != null)
			{
				moreInfoButton.Dispose();
				moreInfoButton = null;
			}
			if (moreInformation != null)
			{
				moreInformation.Dispose();
				moreInformation = null;
			}
			if (okButton != null)
			{
				okButton.Dispose();
				okButton = null;
			}
			if (privacyButton != null)
			{
				privacyButton.Dispose();
				privacyButton = null;
			}
			if (purchaseEditor != null)
			{
				purchaseEditor.Dispose();
				purchaseEditor = null;
			}
			if (purchaseViewer != null)
			{
				purchaseViewer.Dispose();
				purchaseViewer = null;
			}
			if (restoreEditor != null)
			{
				restoreEditor.Dispose();
				restoreEditor = null;
			}
			if (restoreViewer != null)
			{
				restoreViewer.Dispose();
				restoreViewer = null;
			}
			if (statusTitle != null)
			{
				statusTitle.Dispose();
				statusTitle = null;
			}
			if (subscriptionTermsBox != null)
			{
				subscriptionTermsBox.Dispose();
				subscriptionTermsBox = null;
			}
			if (subscriptionText != null)
			{
				subscriptionText.Dispose();
				subscriptionText = null;
			}
			if (termsButton != null)
			{
				termsButton.Dispose();
				termsButton = null;
			}
		}
	}
}
