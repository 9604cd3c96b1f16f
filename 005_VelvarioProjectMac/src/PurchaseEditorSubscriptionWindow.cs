/*
 * Single shared window controller that offers the editor subscription. It shows localized
 * descriptions, a bulleted feature list, a yearly price built from stored currency and price
 * values, purchase and restore buttons, a more-info link and a subscription-terms button created
 * in code. AwakeFromNib localizes the texts, styles the link-like buttons and builds the price
 * pattern before the first RefreshPrice. It also places the terms button in the restore button's
 * superview. showDialog runs the window modally until WindowWillClose stops the session, then
 * hides the window and refreshes the price for the next showing.
 */
using System;
using System.Text;
using CoreText;
using Foundation;
using AppKit;
using CoreGraphics;
using ObjCRuntime;
using ValdeTra.src.support;

namespace Velvario.ProjectMac
{
	[Register ("PurchaseEditorSubscriptionWindow")]
	public class PurchaseEditorSubscriptionWindow : NSWindowController
	{
	    /// <summary>
	    /// Created on the first access to Instance and reused afterwards, so the nib setup in
	    /// AwakeFromNib runs once while showDialog can be called repeatedly.
	    /// </summary>
	    private static PurchaseEditorSubscriptionWindow instance;

	    public static PurchaseEditorSubscriptionWindow Instance
	    {
	        get
	        {
	            if (instance == null)
	            {
	                instance = new PurchaseEditorSubscriptionWindow ();
	            }
	            return instance;
	        }	
	    }
        String moreInfoUrl = "https://www.productsite.example/articles/macstorepv/";



	    /// <summary>
	    /// The constructors are private, which keeps callers on Instance; this one loads the window
	    /// from the nib of the same name.
	    /// </summary>
	    PurchaseEditorSubscriptionWindow() : base ("PurchaseEditorSubscriptionWindow")
		{
		}

		PurchaseEditorSubscriptionWindow (NativeHandle handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		PurchaseEditorSubscriptionWindow (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}

        public void SetLanguage()
        {
            // For English nothing is replaced and the nib texts stay as they are; every other
            // language overwrites them from the language dictionary.
            if (AppDelegate.lang.ShortLanguage != "En")
            {
                purchaseAdditionalTitle.StringValue = AppDelegate.lang.HPVDictionary["kSubscription_MAC_PurchaseAdditional"].ToString();
                // These two titles are built by AppDelegate.GetReplacedTextWithTrialDuration from
                // the given key rather than read directly from the dictionary.
                start1MonthFreeTitle.StringValue = AppDelegate.GetReplacedTextWithTrialDuration("kSubscription_MAC_Start1MonthFree_Dynamic_Duration");
                editorDescription.StringValue = AppDelegate.lang.HPVDictionary["kSubscription_MAC_EditorDescription"].ToString();
                // Each AppendLine adds one bullet line ending in a newline, so the label shows ten
                // lines, the last one naming MppPlusUtils.ViewerPlusName.
                StringBuilder editorListString = new StringBuilder();
                editorListString.AppendLine("•  " + AppDelegate.lang.HPVDictionary["kSubscription_MAC_CreateNewProjects"]);
                editorListString.AppendLine("•  " + AppDelegate.lang.HPVDictionary["kSubscription_MAC_EditSaveExisting"]);
                editorListString.AppendLine("•  " + AppDelegate.lang.HPVDictionary["kProject_ChangeWorkingTime"]);
                editorListString.AppendLine("•  " + AppDelegate.lang.HPVDictionary["kSubscription_MAC_SaveBaseline"]);
                editorListString.AppendLine("•  " + AppDelegate.lang.HPVDictionary["kSubscription_MAC_SharePlanWithOthers"]);
                editorListString.AppendLine("•  " + AppDelegate.lang.HPVDictionary["kSubscription_MAC_Customize"] + " " + AppDelegate.lang.HPVDictionary["kView_Gantt_Chart"]);
                editorListString.AppendLine("•  " + AppDelegate.lang.HPVDictionary["kSubscription_MAC_TrackCostandBudgets"]);
                editorListString.AppendLine("•  " + AppDelegate.lang.HPVDictionary["kAssignResources"]);
                editorListString.AppendLine("•  " + AppDelegate.lang.HPVDictionary["kSubscription_MAC_ChangeProjectSettings"]);
                editorListString.AppendLine("•  " + AppDelegate.lang.HPVDictionary["kSubscription_MAC_All"] + " " + MppPlusUtils.ViewerPlusName);
                editorList.StringValue = editorListString.ToString();

                purchaseEditor.Title = AppDelegate.lang.HPVDictionary["kSubscription_MAC_Start"].ToString() + " " + MppPlusUtils.EditorPlusName;
                oneMonthEditortitle.StringValue = AppDelegate.GetReplacedTextWithTrialDuration("kSubscription_MAC_1MonthFree_Dynamic_Duration");
                moreInfoButton.Title = AppDelegate.lang.HPVDictionary["kSubscription_MAC_MoreInfo"].ToString();

                // The word "Editor" is inserted untranslated between the two localized parts.
                restoreEditor.Title = AppDelegate.lang.HPVDictionary["kSubscription_MAC_Restore"].ToString() + " Editor " + AppDelegate.lang.HPVDictionary["kSubscription_MAC_Subscription"];
            }
        }

        private void RefreshPrice()
        {
            // Both values are read from user defaults on every call, so a later showing picks up
            // values stored since the previous call.
            string sign = NSUserDefaults.StandardUserDefaults.StringForKey("EditorCurrencySymbol");
            string price = NSUserDefaults.StandardUserDefaults.StringForKey("EditorPrice");
            // Missing or empty values fall back to "$" and "129.99". Example: with nothing stored
            // and a year text of "Year", the pattern "{0}{1}/Year" gives "$129.99/Year".
            sign = string.IsNullOrEmpty(sign) ? "$" : sign;
            price = string.IsNullOrEmpty(price) ? "129.99" : price;
            editorPrice.StringValue = string.Format(priceTextPattern, sign, price);
        }

        /// <summary>
        /// Static and assigned in AwakeFromNib. RefreshPrice formats with it, and string.Format
        /// throws on a null format, so AwakeFromNib sets it before the first refresh.
        /// </summary>
        private static string priceTextPattern;

        public override void AwakeFromNib ()
        {
            base.AwakeFromNib ();
            SetLanguage();
            backgroundView.backgroundColor = NSColor.White;
            Window.Title = AppDelegate.lang.HPVDictionary["kSubscription_MAC_PurchaseAdditional"].ToString();
            Window.Center();
            priceTextPattern = "{0}{1}/" + AppDelegate.lang.HPVDictionary["kSubscription_MAC_Year"];
            RefreshPrice();
            // Re-sets the label's current text, which SetLanguage leaves as it is in the nib, as
            // an attributed string with a single underline.
            CTStringAttributes underlineAttribute = new CTStringAttributes() { UnderlineStyle = CTUnderlineStyle.Single };
            NSMutableAttributedString attributedString = new NSMutableAttributedString(completeEditorName.StringValue, underlineAttribute);
            completeEditorName.AttributedStringValue = attributedString;

            // The restore and more-info titles are rebuilt after SetLanguage so they keep the
            // localized text. They are drawn in the button's own font and the theme colour,
            // underlined and centred.
            restoreEditor.AttributedTitle = new NSAttributedString (restoreEditor.Title, restoreEditor.Font, AppDelegate.themeColor,
                underlineStyle: NSUnderlineStyle.Single, paragraphStyle: new NSMutableParagraphStyle() { Alignment = NSTextAlignment.Center});
            restoreEditor.Alignment = NSTextAlignment.Center;
            moreInfoButton.AttributedTitle = new NSAttributedString (moreInfoButton.Title, moreInfoButton.Font, AppDelegate.themeColor,
                underlineStyle: NSUnderlineStyle.Single, paragraphStyle: new NSMutableParagraphStyle() { Alignment = NSTextAlignment.Center});
            moreInfoButton.Alignment = NSTextAlignment.Center;

            // Opens the fixed more-info page through the shared workspace.
            moreInfoButton.Activated += (sender, e) => NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(moreInfoUrl));

            purchaseEditor.Activated += (sender, e) => AppDelegate.PurchaseEdtior();
            restoreEditor.Activated += (sender, e) => AppDelegate.RestoreEditor();

            // The terms button takes the purchase button's x and width and the restore button's
            // height, with its y at the restore button's vertical midpoint. Example: a restore
            // frame at y 20 with height 30 and a purchase button at x 40 with width 200 give the
            // rect (40, 35, 200, 30).
            var y = restoreEditor.Frame.Y + restoreEditor.Frame.Height/2;
            CGRect terms = new CGRect(purchaseEditor.Frame.X, y, purchaseEditor.Frame.Width,
                restoreEditor.Frame.Height);

            // Copies the restore button's bezel, border and font so the terms button matches the
            // other link-style buttons.
            NSButton terms1 = new NSButton();
            terms1.BezelStyle = restoreEditor.BezelStyle;
            terms1.Bordered = restoreEditor.Bordered;
            terms1.Font = restoreEditor.Font;
            terms1.AttributedTitle = new NSAttributedString(AppDelegate.lang.ValueForKey("kiOS_SubscriptionTerms"), restoreEditor.Font, AppDelegate.themeColor,
                underlineStyle: NSUnderlineStyle.Single, paragraphStyle: new NSMutableParagraphStyle() { Alignment = NSTextAlignment.Center });
            terms1.Alignment = NSTextAlignment.Center;
            // Each click opens a new SubscriptionTermsDialog modally.
            terms1.Activated += (s, e) => { new SubscriptionTermsDialog().showDialog(); };
            // Added to the restore button's superview so the frame set below is in the same
            // coordinate space as restoreEditor's frame.
            restoreEditor.Superview.AddSubview(terms1);
            terms1.Frame = terms;
        }

        public void showDialog()
        {
            NSApplication.SharedApplication.RunModalForWindow(Window);
            Window.OrderOut(this);
            // Runs after the modal session ends, so price values stored in user defaults while the
            // window was open appear the next time it is shown.
            this.RefreshPrice();
        }

        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            NSApplication.SharedApplication.StopModal();
        }

        [Outlet]
        CustomBackgroundNSView backgroundView { get; set; }

        [Outlet]
        NSTextField completeEditorName { get; set; }

        [Outlet]
        NSTextField editorDescription { get; set; }

        [Outlet]
        NSTextField editorList { get; set; }

        [Outlet]
        NSTextField editorPrice { get; set; }

        [Outlet]
        NSButton moreInfoButton { get; set; }

        [Outlet]
        NSTextField oneMonthEditortitle { get; set; }

        [Outlet]
        NSTextField purchaseAdditionalTitle { get; set; }

        [Outlet]
        NSButton purchaseEditor { get; set; }

        [Outlet]
        NSButton restoreEditor { get; set; }

        [Outlet]
        NSTextField start1MonthFreeTitle { get; set; }

        /// <summary>
        /// Disposes and clears each outlet that is set, so repeated calls do nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (backgroundView != null)
            {
                backgroundView.Dispose();
                backgroundView = null;
            }

            if (purchaseAdditionalTitle != null)
            {
                purchaseAdditionalTitle.Dispose();
                purchaseAdditionalTitle = null;
            }

            if (start1MonthFreeTitle != null)
            {
                start1MonthFreeTitle.Dispose();
                start1MonthFreeTitle = null;
            }

            if (editorDescription != null)
            {
                editorDescription.Dispose();
                editorDescription = null;
            }

            if (editorList != null)
            {
                editorList.Dispose();
                editorList = null;
            }

            if (oneMonthEditortitle != null)
            {
                oneMonthEditortitle.Dispose();
                oneMonthEditortitle = null;
            }

            if (moreInfoButton != null)
            {
                moreInfoButton.Dispose();
                moreInfoButton = null;
            }

            if (restoreEditor != null)
            {
                restoreEditor.Dispose();
                restoreEditor = null;
            }

            if (purchaseEditor != null)
            {
                purchaseEditor.Dispose();
                purchaseEditor = null;
            }

            if (completeEditorName != null)
            {
                completeEditorName.Dispose();
                completeEditorName = null;
            }

            if (editorPrice != null)
            {
                editorPrice.Dispose();
                editorPrice = null;
            }
        }
    }
}
