/*
 * A modal purchase panel for AppKit, laid over another view, offering two yearly subscription
 * tiers. AwakeFromNib runs once after the nib loads. It localizes the text, styles the panel and
 * links, wires the button handlers and adds two link buttons built in code. Each time the view is
 * attached to a superview, ViewDidMoveToSuperview refreshes the prices from user defaults, centers
 * the panel and decides whether the close button shows. Empty mouse and key overrides keep input
 * from reaching the views underneath while the overlay is up.
 */
using System;
using Foundation;
using AppKit;
using CoreGraphics;
using System.Drawing;

using CoreText;
using System.Text;

namespace Velvario.ProjectMac
{
	[Register("PurchaseOverlayView")]
	public partial class PurchaseOverlayView : NSView, IRefreshableUPS
	{
		/// <summary>
		/// Opened in the default browser through the shared workspace when the More Info button is
		/// clicked.
		/// </summary>
		private string moreInfoUrl = "https://www.vendor-site.example/articles/macstorepv/";
		private NSButton startTrialCEUps;
		private NSButton purchaseCEUps;
		private NSButton purchaseAVUps;
		private NSButton startTrialAVUps;
		private CGRect startTrialFrameCE;
		private CGRect startTrialFrameAV;
		private CGRect purchaseFrameCE;
		private CGRect purchaseFrameAV;
		private CGRect viewerPriceFrame;
		private CGRect editorPriceFrame;
		private int yOffset = -15;


		/// <summary>
		/// Static, so one AwakeFromNib call sets it for every instance. RefreshPrice passes it to
		/// String.Format, so it must be set before RefreshPrice runs. Placeholder {0} takes the
		/// currency symbol and {1} the amount.
		/// </summary>
		private static string priceTextPattern;
		private static string noInternetConnection;
		/// <summary>
		/// Used when the runtime wraps an existing native object.
		/// </summary>
		public PurchaseOverlayView(ObjCRuntime.NativeHandle handle) : base(handle) {
			this.Initialize();
		}

		/// <summary>
		/// Used when the view is loaded from a nib or storyboard.
		/// </summary>
		[Export("initWithCoder:")]
		public PurchaseOverlayView(NSCoder coder) : base(coder) 
		{
			this.Initialize();
		}

		// Shared initialization code
		void Initialize ()
		{
		}

		/// <summary>
		/// Runs only when the short language code is not "En"; in English the text written in the
		/// nib is kept. It must run before the underlined titles are built in AwakeFromNib, which
		/// copy the current Title of the restore and more-info buttons.
		/// </summary>
		public void SetLanguage()
		{
			if (AppDelegate.lang.ShortLanguage != "En") {
				purchaseAdditionalTitle.StringValue = AppDelegate.lang.HPVDictionary["kSubscription_MAC_PurchaseAdditional"].ToString();
				start1MonthFreeTitle.StringValue = AppDelegate.GetReplacedTextWithTrialDuration("kSubscription_MAC_Start1MonthFree_Dynamic_Duration");

				editorDescription.StringValue = AppDelegate.lang.HPVDictionary["kSubscription_MAC_EditorDescription"].ToString();
				advancedViewerDescription.StringValue = AppDelegate.lang.HPVDictionary["kSubscription_MAC_AdvViewerDescription"].ToString();

				// One builder is reused for both feature lists. AppendLine ends every bullet with
				// a newline, including the last one, and Clear empties the builder between the two
				// lists.
				var builder = new StringBuilder();
				builder.AppendLine("•  " + AppDelegate.lang.HPVDictionary["kSubscription_MAC_CreateNewProjects"]);
				builder.AppendLine("•  " + AppDelegate.lang.HPVDictionary["kSubscription_MAC_EditSaveExisting"]);
				builder.AppendLine("•  " + AppDelegate.lang.HPVDictionary["kProject_ChangeWorkingTime"]);
				builder.AppendLine("•  " + AppDelegate.lang.HPVDictionary["kSubscription_MAC_SaveBaseline"]);
				builder.AppendLine("•  " + AppDelegate.lang.HPVDictionary["kSubscription_MAC_SharePlanWithOthers"]);
				builder.AppendLine("•  " + AppDelegate.lang.HPVDictionary["kSubscription_MAC_Customize"] + " " + AppDelegate.lang.HPVDictionary["kView_Gantt_Chart"]);
				builder.AppendLine("•  " + AppDelegate.lang.HPVDictionary["kSubscription_MAC_TrackCostandBudgets"]);
				builder.AppendLine("•  " + AppDelegate.lang.HPVDictionary["kAssignResources"]);
				builder.AppendLine("•  " + AppDelegate.lang.HPVDictionary["kSubscription_MAC_ChangeProjectSettings"]);
				builder.AppendLine("•  " + AppDelegate.lang.HPVDictionary["kSubscription_MAC_All"] + " " + MppPlusUtils.ViewerPlusName);

				editorList.StringValue = builder.ToString();

				builder.Clear();

				builder.AppendLine("•  " + AppDelegate.lang.HPVDictionary["kSubscription_MAC_AdvancedSorting"]);
				builder.AppendLine("•  " + AppDelegate.lang.HPVDictionary["kSubscription_MAC_MoreFilter"]);
				builder.AppendLine("•  " + AppDelegate.lang.HPVDictionary["kSubscription_MAC_Customize"] + " " + AppDelegate.lang.HPVDictionary["kFRMPageSetup_View_Timescale"]);
				builder.AppendLine("•  " + AppDelegate.lang.HPVDictionary["kView_Calendar"]);
				builder.AppendLine("•  " + AppDelegate.lang.HPVDictionary["kSubscription_MAC_MultipleProject"] + " " + AppDelegate.lang.HPVDictionary["kFRMReports"]);
				builder.AppendLine("•  " + AppDelegate.lang.HPVDictionary["kSubscription_MAC_ResourceAndTaskUsage"]);
				builder.AppendLine("•  " + AppDelegate.lang.HPVDictionary["kSubscription_MAC_PrintProjectToPDForPaper"]);
				builder.AppendLine("•  " + AppDelegate.lang.HPVDictionary["kView_Network_Diagram"]);
				builder.AppendLine("•  " + AppDelegate.lang.HPVDictionary["kSubscription_MAC_ExportCapabilites"]);
				builder.AppendLine("•  " + AppDelegate.lang.HPVDictionary["kSubscription_MAC_EnjoyAdFree"]);

				advancedViewerList.StringValue = builder.ToString();

				purchaseButton.Title = AppDelegate.lang.HPVDictionary["kSubscription_MAC_Start"].ToString() + " " + MppPlusUtils.ViewerPlusName;
				purchaseEditor.Title = AppDelegate.lang.HPVDictionary["kSubscription_MAC_Start"].ToString() + " " + MppPlusUtils.EditorPlusName;

				oneMonthViewerTitle.StringValue = AppDelegate.GetReplacedTextWithTrialDuration("kSubscription_MAC_1MonthFree_Dynamic_Duration");
				oneMonthEditortitle.StringValue = AppDelegate.GetReplacedTextWithTrialDuration("kSubscription_MAC_1MonthFree_Dynamic_Duration");

				// These fixed prices are overwritten later in AwakeFromNib by RefreshPrice, which
				// uses stored prices or its own defaults.
				editorPrice.StringValue = "$129.99/" + AppDelegate.lang.HPVDictionary["kSubscription_MAC_Year"];
				viewerPrice.StringValue = "$19.99/" + AppDelegate.lang.HPVDictionary["kSubscription_MAC_Year"];
				moreInfoButton.Title = AppDelegate.lang.HPVDictionary["kSubscription_MAC_MoreInfo"].ToString();
				restoreEditor.Title = AppDelegate.lang.HPVDictionary["kSubscription_MAC_Restore"].ToString() + " Editor " + AppDelegate.lang.HPVDictionary["kSubscription_MAC_Subscription"];
				restoreViewer.Title = AppDelegate.lang.HPVDictionary["kSubscription_MAC_Restore"].ToString() + " " + MppPlusUtils.ViewerPlusName + " " + AppDelegate.lang.HPVDictionary["kSubscription_MAC_Subscription"];
			}
		}


		/// <summary>
		/// The order matters: localize first, then set the price pattern and refresh prices, then
		/// turn the localized titles into attributed ones.
		/// </summary>
		public override void AwakeFromNib() {
			base.AwakeFromNib();
			SetLanguage();

			// Hidden by default; ViewDidMoveToSuperview shows it only inside an AbstractPVScreen.
			this.closeButton.Hidden = true;

			this.WantsLayer = true;
			// Assumes the nib gives the view at least one subview; Subviews[0] is the panel that
			// gets the translucent black fill and is centered later.
			this.Subviews[0].WantsLayer = true;

			this.Subviews[0].Layer.BackgroundColor = NSColor.FromCalibratedWhite(0, 0.3f).CGColor;
			// Z positions stack the layers: panel at 1000, mainView's container at 1010, close
			// button at 2000, so the close button draws on top.
			this.Subviews[0].Layer.ZPosition = 1000;

			priceTextPattern = "{0}{1}/" + AppDelegate.lang.HPVDictionary["kSubscription_MAC_Year"];
			RefreshPrice();

			mainView.WantsLayer = true;
			mainView.Layer.BackgroundColor = NSColor.White.CGColor;
			mainView.Superview.Layer.ZPosition = 1010;


			// Replaces the plain text with the same string underlined via a CoreText attribute.
			NSMutableAttributedString str = new NSMutableAttributedString(advancedViewName.StringValue, new CTStringAttributes() { UnderlineStyle = CTUnderlineStyle.Single });

			advancedViewName.AttributedStringValue = str;

			NSMutableAttributedString str2 = new NSMutableAttributedString(completeEditorName.StringValue, new CTStringAttributes() { UnderlineStyle = CTUnderlineStyle.Single });

			completeEditorName.AttributedStringValue = str2;
			closeButton.Image = MacUtils.loadImageFromBundle("Images/close.png");
			closeButton.Layer.ZPosition = 2000;
			// DocumentForWindow plus an 'as' cast yields null when the window has no MyDocument.
			// Any exception from that lookup or from SwitchToGantt is caught and ignored, so the
			// click then does nothing.
			closeButton.Activated += (sender, e) => {

				try
				{
				(NSDocumentController.SharedDocumentController.DocumentForWindow(Window) as MyDocument).SwitchToGantt();
				}
				catch(Exception) {
				}

			};

			// Builds an underlined, theme-colored, centered title. In the long positional
			// constructor, the first NSUnderlineStyle is the underline and the second, None, is
			// strikethrough. The button's Alignment is set to center as well.
			restoreEditor.AttributedTitle = new NSAttributedString(restoreEditor.Title, restoreEditor.Font, AppDelegate.themeColor, null, null, null, null,  NSUnderlineStyle.Single, NSUnderlineStyle.None, new NSMutableParagraphStyle() { Alignment = NSTextAlignment.Center }, 0, null, null, false, null, NSLigatureType.Default, 0, 0, 0, 0, null, null, 0, null, null, false, NSTextLayoutOrientation.Horizontal, null, 0);
			restoreEditor.Alignment = NSTextAlignment.Center;
			restoreViewer.AttributedTitle = new NSAttributedString(restoreViewer.Title, restoreViewer.Font, AppDelegate.themeColor, null, null, null, null,  NSUnderlineStyle.Single, NSUnderlineStyle.None, new NSMutableParagraphStyle() { Alignment = NSTextAlignment.Center }, 0, null, null, false, null, NSLigatureType.Default, 0, 0, 0, 0, null, null, 0, null, null, false, NSTextLayoutOrientation.Horizontal, null, 0);
			restoreViewer.Alignment = NSTextAlignment.Center;
			moreInfoButton.AttributedTitle = new NSAttributedString(moreInfoButton.Title, moreInfoButton.Font, AppDelegate.themeColor, null, null, null, null, NSUnderlineStyle.Single, NSUnderlineStyle.None, new NSMutableParagraphStyle() { Alignment = NSTextAlignment.Center }, 0, null, null, false, null, NSLigatureType.Default, 0, 0, 0, 0, null, null, 0, null, null, false, NSTextLayoutOrientation.Horizontal, null, 0);            moreInfoButton.Alignment = NSTextAlignment.Center;
			moreInfoButton.Activated += (sender, e) =>
			{
            	NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(moreInfoUrl));
			};
			// The editor buttons are wired here in code, while the viewer buttons reach Purchase
			// and Restore through nib actions.
			purchaseEditor.Activated += (sender, e) => {  
               AppDelegate.PurchaseEdtior();
            };
			restoreEditor.Activated += (sender, e) => {  
               AppDelegate.RestoreEditor();
            };  

			// Moves More Info 100 points right and Restore Editor 100 points left from their nib
			// positions.
			this.moreInfoButton.Frame = new CGRect(this.moreInfoButton.Frame.X + 100, this.moreInfoButton.Frame.Y, this.moreInfoButton.Frame.Width, this.moreInfoButton.Frame.Height);
			this.restoreEditor.Frame = new CGRect(this.restoreEditor.Frame.X - 100, this.restoreEditor.Frame.Y, this.restoreEditor.Frame.Width, this.restoreEditor.Frame.Height);

			// The terms button takes the termsOfUse frame moved 203 points right. That frame is
			// applied after the button is added to restoreEditor's superview.
			CGRect termsFrame = new CGRect(this.termsOfUse.Frame.X + 203, this.termsOfUse.Frame.Y, this.termsOfUse.Frame.Width, this.termsOfUse.Frame.Height);
			NSButton termsButton = new NSButton();
			termsButton.BezelStyle = this.restoreEditor.BezelStyle;
			termsButton.Bordered = this.restoreEditor.Bordered;
			termsButton.Font = this.restoreEditor.Font;
			termsButton.AttributedTitle = new NSAttributedString(AppDelegate.lang.ValueForKey("kiOS_SubscriptionTerms"), restoreEditor.Font, AppDelegate.themeColor, null, null, null, null,  NSUnderlineStyle.Single, NSUnderlineStyle.None, new NSMutableParagraphStyle() { Alignment = NSTextAlignment.Center }, 0, null, null, false, null, NSLigatureType.Default, 0, 0, 0, 0, null, null, 0, null, null, false, NSTextLayoutOrientation.Horizontal, null, 0);            termsButton.Alignment = NSTextAlignment.Center;
			termsButton.Activated += (sender, e) => {
				SubscriptionTermsDialog dialog = new SubscriptionTermsDialog();
				dialog.showDialog();
			};
			restoreEditor.Superview.AddSubview(termsButton);
			termsButton.Frame = termsFrame;
			privacyPolicy.AttributedTitle = new NSAttributedString(privacyPolicy.Title, privacyPolicy.Font, AppDelegate.themeColor, null, null, null, null,  NSUnderlineStyle.Single, NSUnderlineStyle.None, new NSMutableParagraphStyle() { Alignment = NSTextAlignment.Center }, 0, null, null, false, null, NSLigatureType.Default, 0, 0, 0, 0, null, null, 0, null, null, false, NSTextLayoutOrientation.Horizontal, null, 0);            privacyPolicy.Alignment = NSTextAlignment.Center;
			termsOfUse.AttributedTitle = new NSAttributedString(termsOfUse.Title, termsOfUse.Font, AppDelegate.themeColor, null, null, null, null, NSUnderlineStyle.Single, NSUnderlineStyle.None, new NSMutableParagraphStyle() { Alignment = NSTextAlignment.Center }, 0, null, null, false, null, NSLigatureType.Default, 0, 0, 0, 0, null, null, 0, null, null, false, NSTextLayoutOrientation.Horizontal, null, 0);            termsOfUse.Alignment = NSTextAlignment.Center;

			string termsUrl = "https://www.vendor-site.example/about/terms.html";
			string privacyUrl = "https://www.vendor-site.example/about/privacy.html";

			privacyPolicy.Activated += (sender, e) =>
			{
				NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(privacyUrl));
			};
			termsOfUse.Activated += (sender, e) => 
			{
				NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(termsUrl));
			};

            // {0} is filled with the application name by the next line.
            string subTermsText = "The length of {0} subscriptions are 1 year each. Payment will be charged to iTunes Account at confirmation of purchase. Subscription automatically renews unless auto-renew is turned off at least 24-hours before the end of the current period. Account will be charged for renewal within 24-hours prior to the end of the current period, and identify the cost of the renewal. Subscriptions may be managed by the user and auto-renewal may be turned off by going to the user's Account Settings after purchase.";
            subscriptionTermsText.StringValue = String.Format(subTermsText, AppDelegate.ApplicationName);

            var upsButton = new NSButton();
			var parentView = restoreEditor.Superview;
            upsButton.BezelStyle = this.restoreEditor.BezelStyle;
            upsButton.Bordered = this.restoreEditor.Bordered;
            upsButton.Font = this.restoreEditor.Font;
            upsButton.AttributedTitle = new NSAttributedString(AppDelegate.lang.ValueForKey("kUPS_SignIn"), restoreEditor.Font, AppDelegate.themeColor, null, null, null, null,  NSUnderlineStyle.Single, NSUnderlineStyle.None, new NSMutableParagraphStyle() { Alignment = NSTextAlignment.Center }, 0, null, null, false, null, NSLigatureType.Default, 0, 0, 0, 0, null, null, 0, null, null, false, NSTextLayoutOrientation.Horizontal, null, 0);            upsButton.Alignment = NSTextAlignment.Center;
            upsButton.Activated += (sender, e) => {
                UPSHelper.Instance.SignIn();
            };
            // In AppKit's default bottom-left origin this places an 80×24 button at the top-right
            // of the parent. For example, a 700×500 parent gives an origin of (620, 460).
            upsButton.Frame = new CGRect(parentView.Frame.Width - 80, parentView.Frame.Height - 40, 80, 24);
            parentView.AddSubview(upsButton);
		}

		/// <summary>
		/// Reads the currency symbol and amount for each tier from user defaults. A null or empty
		/// value falls back to "$" and the fixed amount. With nothing stored, the viewer label
		/// becomes "$19.99/" followed by the localized year word, since the symbol is placed
		/// directly before the amount.
		/// </summary>
		void RefreshPrice()
        {
            String priceCurrencyViewer = Foundation.NSUserDefaults.StandardUserDefaults.StringForKey("ViewerCurrencySymbol");
            String priceViewer = Foundation.NSUserDefaults.StandardUserDefaults.StringForKey("ViewerPrice");

            priceCurrencyViewer = String.IsNullOrEmpty(priceCurrencyViewer) ? "$" : priceCurrencyViewer;
            priceViewer = String.IsNullOrEmpty(priceViewer) ? "19.99" : priceViewer;

            String priceCurrencyEditor = Foundation.NSUserDefaults.StandardUserDefaults.StringForKey("EditorCurrencySymbol");
            String priceEditor = Foundation.NSUserDefaults.StandardUserDefaults.StringForKey("EditorPrice");

            priceCurrencyEditor = String.IsNullOrEmpty(priceCurrencyEditor) ? "$" : priceCurrencyEditor;
            priceEditor = String.IsNullOrEmpty(priceEditor) ? "129.99" : priceEditor;

            viewerPrice.StringValue = String.Format(priceTextPattern, priceCurrencyViewer, priceViewer);
            editorPrice.StringValue = String.Format(priceTextPattern, priceCurrencyEditor, priceEditor);
        }

		/// <summary>
		/// Runs on every attach or reparent, so prices picked up in the meantime appear each time
		/// the overlay is shown.
		/// </summary>
		public override void ViewDidMoveToSuperview()
		{
			base.ViewDidMoveToSuperview();

            RefreshPrice();

            // This only ever shows the button; moving the view to another kind of superview does
            // not hide it again here.
            if (Superview is AbstractPVScreen)
            {
				this.closeButton.Hidden = false;
            }

            // Centers the panel within this view's bounds and keeps its size. For example, bounds
            // of 1000×800 and a panel of 600×400 give an origin of (200, 200).
            this.Subviews[0].Frame = new CoreGraphics.CGRect(new CoreGraphics.CGPoint((this.Bounds.Width - this.Subviews[0].Frame.Width) / 2, (this.Bounds.Height - this.Subviews[0].Frame.Height) / 2), this.Subviews[0].Frame.Size);

            this.RefreshUIUPS();

        }

		/// <summary>
		/// These empty overrides consume the events instead of passing them up the responder chain,
		/// so clicks, scrolling and keys do not reach the content under the overlay.
		/// </summary>
		public override void MouseDown (NSEvent theEvent) { }
		public override void MouseMoved (NSEvent theEvent) { }
		public override void MouseUp (NSEvent theEvent) { }
		public override void ScrollWheel (NSEvent theEvent) { }
		public override void KeyUp (NSEvent theEvent) { }
		public override void KeyDown (NSEvent theEvent) { }

        public void RefreshUIUPS()
        {
        }

		/// <summary>
		/// Implements the nib action "Purchase:" declared in the designer partial.
		/// </summary>
		partial void Purchase(NSObject sender)
		{
			AppDelegate.PurchaseViewer();
		}

		/// <summary>
		/// Implements the nib action "Restore:" declared in the designer partial.
		/// </summary>
		partial void Restore(NSObject sender)
		{
			AppDelegate.RestoreViewer();
		}
	}
}
