using Foundation;

namespace Velvario.ProjectMac
{
	partial class PurchaseOverlayView
	{
		[Outlet]
		AppKit.NSTextField advancedViewerDescription { get; set; }

		[Outlet]
		AppKit.NSTextField advancedViewerList { get; set; }

		[Outlet]
		AppKit.NSTextField advancedViewName { get; set; }

		[Outlet]
		AppKit.NSButton closeButton { get; set; }

		[Outlet]
		AppKit.NSTextField completeEditorName { get; set; }

		[Outlet]
		AppKit.NSTextField editorDescription { get; set; }

		[Outlet]
		AppKit.NSTextField editorList { get; set; }

		[Outlet]
		AppKit.NSTextField editorPrice { get; set; }

		[Outlet]
		AppKit.NSTextField editorPriceDescr { get; set; }

		[Outlet]
		AppKit.NSView mainView { get; set; }

		[Outlet]
		AppKit.NSButton moreInfoButton { get; set; }

		[Outlet]
		AppKit.NSTextField oneMonthEditortitle { get; set; }

		[Outlet]
		AppKit.NSTextField oneMonthViewerTitle { get; set; }

		[Outlet]
		AppKit.NSTextField priceDescr { get; set; }

		[Outlet]
		AppKit.NSButton privacyPolicy { get; set; }

		[Outlet]
		AppKit.NSTextField purchaseAdditionalTitle { get; set; }

		[Outlet]
		AppKit.NSButton purchaseButton { get; set; }

		[Outlet]
		AppKit.NSButton purchaseEditor { get; set; }

		[Outlet]
		AppKit.NSButton restoreEditor { get; set; }

		[Outlet]
		AppKit.NSButton restoreViewer { get; set; }

		[Outlet]
		AppKit.NSTextField start1MonthFreeTitle { get; set; }

		[Outlet]
		AppKit.NSTextField subscriptionTermsText { get; set; }

		[Outlet]
		AppKit.NSButton termsOfUse { get; set; }

		[Outlet]
		AppKit.NSTextField viewerPrice { get; set; }

		[Action ("Purchase:")]
		partial void Purchase (Foundation.NSObject sender);

		[Action ("Restore:")]
		partial void Restore (Foundation.NSObject sender);

		void ReleaseDesignerOutlets ()
		{
			if (advancedViewerDescription != null) {
				advancedViewerDescription.Dispose ();
				advancedViewerDescription = null;
			}

			if (advancedViewerList != null) {
				advancedViewerList.Dispose ();
				advancedViewerList = null;
			}

			if (advancedViewName != null) {
				advancedViewName.Dispose ();
				advancedViewName = null;
			}

			if (closeButton != null) {
				closeButton.Dispose ();
				closeButton = null;
			}

			if (completeEditorName != null) {
				completeEditorName.Dispose ();
				completeEditorName = null;
			}

			if (editorDescription != null) {
				editorDescription.Dispose ();
				editorDescription = null;
			}

			if (editorList != null) {
				editorList.Dispose ();
				editorList = null;
			}

			if (editorPrice != null) {
				editorPrice.Dispose ();
				editorPrice = null;
			}

			if (editorPriceDescr != null) {
				editorPriceDescr.Dispose ();
				editorPriceDescr = null;
			}

			if (mainView != null) {
				mainView.Dispose ();
				mainView = null;
			}

			if (moreInfoButton != null) {
				moreInfoButton.Dispose ();
				moreInfoButton = null;
			}

			if (oneMonthEditortitle != null) {
				oneMonthEditortitle.Dispose ();
				oneMonthEditortitle = null;
			}

			if (oneMonthViewerTitle != null) {
				oneMonthViewerTitle.Dispose ();
				oneMonthViewerTitle = null;
			}

			if (priceDescr != null) {
				priceDescr.Dispose ();
				priceDescr = null;
			}

			if (privacyPolicy != null) {
				privacyPolicy.Dispose ();
				privacyPolicy = null;
			}

			if (purchaseAdditionalTitle != null) {
				purchaseAdditionalTitle.Dispose ();
				purchaseAdditionalTitle = null;
			}

			if (purchaseButton != null) {
				purchaseButton.Dispose ();
				purchaseButton = null;
			}

			if (purchaseEditor != null) {
				purchaseEditor.Dispose ();
				purchaseEditor = null;
			}

			if (restoreEditor != null) {
				restoreEditor.Dispose ();
				restoreEditor = null;
			}

			if (restoreViewer != null) {
				restoreViewer.Dispose ();
				restoreViewer = null;
			}

			if (start1MonthFreeTitle != null) {
				start1MonthFreeTitle.Dispose ();
				start1MonthFreeTitle = null;
			}

			if (termsOfUse != null) {
				termsOfUse.Dispose ();
				termsOfUse = null;
			}

			if (viewerPrice != null) {
				viewerPrice.Dispose ();
				viewerPrice = null;
			}

			if (subscriptionTermsText != null) {
				subscriptionTermsText.Dispose ();
				subscriptionTermsText = null;
			}
		}
	}
}
