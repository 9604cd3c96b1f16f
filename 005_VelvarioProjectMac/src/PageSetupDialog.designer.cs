using Foundation;
using System.CodeDom.Compiler;

namespace Velvario.ProjectMac
{
	[Register ("PageSetupDialog")]
	public partial class PageSetupDialog
	{
		[Outlet]
		AppKit.NSButton buttonCancel { get; set; }

		[Outlet]
		AppKit.NSButton buttonOk { get; set; }

		[Outlet]
		AppKit.NSButton calendarAfterEveryRadioButton { get; set; }

		[Outlet]
		AppKit.NSButton calendarAfterLastRadioButton { get; set; }

		[Outlet]
		AppKit.NSTextField calendarDetailsLabel { get; set; }

		[Outlet]
		AppKit.NSTextField calendarMonthsPerPageLabel { get; set; }

		[Outlet]
		AppKit.NSButton calendarOneMonthRadioButton { get; set; }

		[Outlet]
		AppKit.NSTextField calendarPrintLabel { get; set; }

		[Outlet]
		AppKit.NSButton calendarPrintTitleCheckBox { get; set; }

		[Outlet]
		AppKit.NSButton calendarShowAdditionalCheckBox { get; set; }

		[Outlet]
		AppKit.NSButton calendarTwoMonthsRadioButton { get; set; }

		[Outlet]
		AppKit.NSView footerContentView { get; set; }

		[Outlet]
		AppKit.NSView footerPreviewContainer { get; set; }

		[Outlet]
		AppKit.NSTextField footerPreviewLabel { get; set; }

		[Outlet]
		AppKit.NSTabViewItem footerTabItem { get; set; }

		[Outlet]
		AppKit.NSView headerContentView { get; set; }

		[Outlet]
		AppKit.NSView headerPreviewContainer { get; set; }

		[Outlet]
		AppKit.NSTextField headerPreviewLabel { get; set; }

		[Outlet]
		AppKit.NSTabViewItem headerTabItem { get; set; }

		[Outlet]
		AppKit.NSButton helpBtn { get; set; }

		[Outlet]
		AppKit.NSView legendContentView { get; set; }

		[Outlet]
		AppKit.NSTextField legendDetailsLabel { get; set; }

		[Outlet]
		AppKit.NSButton legendEveryRadioButton { get; set; }

		[Outlet]
		AppKit.NSButton legendNoneRadioButton { get; set; }

		[Outlet]
		AppKit.NSButton legendPageRadioButton { get; set; }

		[Outlet]
		AppKit.NSView legendPreviewContainer { get; set; }

		[Outlet]
		AppKit.NSTextField legendPreviewLabel { get; set; }

		[Outlet]
		AppKit.NSTabViewItem legendTabItem { get; set; }

		[Outlet]
		AppKit.NSTextField marginsBordersAroundLabel { get; set; }

		[Outlet]
		AppKit.NSTextField marginsBottomInchesLabel { get; set; }

		[Outlet]
		AppKit.NSTextField marginsBottomLabel { get; set; }

		[Outlet]
		MPPFieldEditor marginsBottomMppEditor { get; set; }

		[Outlet]
		AppKit.NSButton marginsEveryRadioButton { get; set; }

		[Outlet]
		AppKit.NSTextField marginsLeftInchesLabel { get; set; }

		[Outlet]
		AppKit.NSTextField marginsLeftLabel { get; set; }

		[Outlet]
		MPPFieldEditor marginsLeftMppEditor { get; set; }

		[Outlet]
		AppKit.NSButton marginsNoneRadioButton { get; set; }

		[Outlet]
		AppKit.NSTextField marginsRightInchesLabel { get; set; }

		[Outlet]
		AppKit.NSTextField marginsRightLabel { get; set; }

		[Outlet]
		MPPFieldEditor marginsRightMppEditor { get; set; }

		[Outlet]
		AppKit.NSTabViewItem marginsTabItem { get; set; }

		[Outlet]
		AppKit.NSTextField marginsTopInchesLabel { get; set; }

		[Outlet]
		AppKit.NSTextField marginsTopLabel { get; set; }

		[Outlet]
		MPPFieldEditor marginsTopMppEditor { get; set; }

		[Outlet]
		AppKit.NSButton printButton { get; set; }

		[Outlet]
		MPPFieldEditor scalingAdjustToMppEditor { get; set; }

		[Outlet]
		AppKit.NSButton scalingAdjustToRadioButton { get; set; }

		[Outlet]
		MPPFieldEditor scalingFitTallMppEditor { get; set; }

		[Outlet]
		AppKit.NSButton scalingFitToRadioButton { get; set; }

		[Outlet]
		MPPFieldEditor scalingFitWideMppEditor { get; set; }

		[Outlet]
		AppKit.NSTextField scalingNormalSizeLabel { get; set; }

		[Outlet]
		AppKit.NSTextField scalingPagesWideLabel { get; set; }

		[Outlet]
		AppKit.NSTabViewItem scalingTabItem { get; set; }

		[Outlet]
		AppKit.NSTextField scalingTallLabel { get; set; }

		[Outlet]
		AppKit.NSTabView tabView { get; set; }

		[Outlet]
		AppKit.NSButton timescaleAllRadioButton { get; set; }

		[Outlet]
		AppKit.NSButton timescaleDatesRadioButton { get; set; }

		[Outlet]
		AppKit.NSTextField timescaleFromLabel { get; set; }

		[Outlet]
		MPPFieldEditor timescaleFromMppEditor { get; set; }

		[Outlet]
		AppKit.NSTabViewItem timescaleTabItem { get; set; }

		[Outlet]
		AppKit.NSTextField timescaleToLabel { get; set; }

		[Outlet]
		MPPFieldEditor timescaleToMppEditor { get; set; }

		[Outlet]
		AppKit.NSTabViewItem viewCalendarTabItem { get; set; }

		[Outlet]
		AppKit.NSTextField viewColumnsLabel { get; set; }

		[Outlet]
		AppKit.NSButton viewPrintAllCheckBox { get; set; }

		[Outlet]
		AppKit.NSButton viewPrintBlankCheckBox { get; set; }

		[Outlet]
		AppKit.NSButton viewPrintFirstCheckBox { get; set; }

		[Outlet]
		MPPFieldEditor viewPrintFirstMppEditor { get; set; }

		[Outlet]
		AppKit.NSButton viewPrintNotesCheckBox { get; set; }

		[Outlet]
		AppKit.NSTabViewItem viewTabItem { get; set; }
		
		[Action ("CalendarAdditionalRadioButtonChanged:")]
		partial void CalendarAdditionalRadioButtonChanged (AppKit.NSButton sender);

		[Action ("CalendarMonthsRadioButtonChanged:")]
		partial void CalendarMonthsRadioButtonChanged (AppKit.NSButton sender);

		[Action ("LegendRadioButtonChanged:")]
		partial void LegendRadioButtonChanged (AppKit.NSButton sender);

		[Action ("MarginsBorderRadioButtonChanged:")]
		partial void MarginsBorderRadioButtonChanged (AppKit.NSButton sender);

		[Action ("ScalingRadioButtonChanged:")]
		partial void ScalingRadioButtonChanged (AppKit.NSButton sender);

		[Action ("TimescaleRadioButtonChanged:")]
		partial void TimescaleRadioButtonChanged (AppKit.NSButton sender);
		
		void ReleaseDesignerOutlets ()
		{
			if (buttonCancel != null) {
				buttonCancel.Dispose ();
				buttonCancel = null;
			}

			if (buttonOk != null) {
				buttonOk.Dispose ();
				buttonOk = null;
			}

			if (calendarAfterEveryRadioButton != null) {
				calendarAfterEveryRadioButton.Dispose ();
				calendarAfterEveryRadioButton = null;
			}

			if (calendarAfterLastRadioButton != null) {
				calendarAfterLastRadioButton.Dispose ();
				calendarAfterLastRadioButton = null;
			}

			if (calendarDetailsLabel != null) {
				calendarDetailsLabel.Dispose ();
				calendarDetailsLabel = null;
			}

			if (calendarMonthsPerPageLabel != null) {
				calendarMonthsPerPageLabel.Dispose ();
				calendarMonthsPerPageLabel = null;
			}

			if (calendarOneMonthRadioButton != null) {
				calendarOneMonthRadioButton.Dispose ();
				calendarOneMonthRadioButton = null;
			}

			if (calendarPrintLabel != null) {
				calendarPrintLabel.Dispose ();
				calendarPrintLabel = null;
			}

			if (calendarPrintTitleCheckBox != null) {
				calendarPrintTitleCheckBox.Dispose ();
				calendarPrintTitleCheckBox = null;
			}

			if (calendarShowAdditionalCheckBox != null) {
				calendarShowAdditionalCheckBox.Dispose ();
				calendarShowAdditionalCheckBox = null;
			}

			if (calendarTwoMonthsRadioButton != null) {
				calendarTwoMonthsRadioButton.Dispose ();
				calendarTwoMonthsRadioButton = null;
			}

			if (footerContentView != null) {
				footerContentView.Dispose ();
				footerContentView = null;
			}

			if (footerPreviewContainer != null) {
				footerPreviewContainer.Dispose ();
				footerPreviewContainer = null;
			}

			if (footerPreviewLabel != null) {
				footerPreviewLabel.Dispose ();
				footerPreviewLabel = null;
			}

			if (footerTabItem != null) {
				footerTabItem.Dispose ();
				footerTabItem = null;
			}

			if (headerContentView != null) {
				headerContentView.Dispose ();
				headerContentView = null;
			}

			if (headerPreviewContainer != null) {
				headerPreviewContainer.Dispose ();
				headerPreviewContainer = null;
			}

			if (headerPreviewLabel != null) {
				headerPreviewLabel.Dispose ();
				headerPreviewLabel = null;
			}

			if (headerTabItem != null) {
				headerTabItem.Dispose ();
				headerTabItem = null;
			}

			if (legendContentView != null) {
				legendContentView.Dispose ();
				legendContentView = null;
			}

			if (legendDetailsLabel != null) {
				legendDetailsLabel.Dispose ();
				legendDetailsLabel = null;
			}

			if (legendEveryRadioButton != null) {
				legendEveryRadioButton.Dispose ();
				legendEveryRadioButton = null;
			}

			if (legendNoneRadioButton != null) {
				legendNoneRadioButton.Dispose ();
				legendNoneRadioButton = null;
			}

			if (legendPageRadioButton != null) {
				legendPageRadioButton.Dispose ();
				legendPageRadioButton = null;
			}

			if (legendPreviewContainer != null) {
				legendPreviewContainer.Dispose ();
				legendPreviewContainer = null;
			}

			if (legendPreviewLabel != null) {
				legendPreviewLabel.Dispose ();
				legendPreviewLabel = null;
			}

			if (legendTabItem != null) {
				legendTabItem.Dispose ();
				legendTabItem = null;
			}

			if (marginsBordersAroundLabel != null) {
				marginsBordersAroundLabel.Dispose ();
				marginsBordersAroundLabel = null;
			}

			if (marginsBottomInchesLabel != null) {
				marginsBottomInchesLabel.Dispose ();
				marginsBottomInchesLabel = null;
			}

			if (marginsBottomLabel != null) {
				marginsBottomLabel.Dispose ();
				marginsBottomLabel = null;
			}

			if (marginsBottomMppEditor != null) {
				marginsBottomMppEditor.Dispose ();
				marginsBottomMppEditor = null;
			}

			if (marginsEveryRadioButton != null) {
				marginsEveryRadioButton.Dispose ();
				marginsEveryRadioButton = null;
			}

			if (marginsLeftInchesLabel != null) {
				marginsLeftInchesLabel.Dispose ();
				marginsLeftInchesLabel = null;
			}

			if (marginsLeftLabel != null) {
				marginsLeftLabel.Dispose ();
				marginsLeftLabel = null;
			}

			if (marginsLeftMppEditor != null) {
				marginsLeftMppEditor.Dispose ();
				marginsLeftMppEditor = null;
			}

			if (marginsNoneRadioButton != null) {
				marginsNoneRadioButton.Dispose ();
				marginsNoneRadioButton = null;
			}

			if (marginsRightInchesLabel != null) {
				marginsRightInchesLabel.Dispose ();
				marginsRightInchesLabel = null;
			}

			if (marginsRightLabel != null) {
				marginsRightLabel.Dispose ();
				marginsRightLabel = null;
			}

			if (marginsRightMppEditor != null) {
				marginsRightMppEditor.Dispose ();
				marginsRightMppEditor = null;
			}

			if (marginsTabItem != null) {
				marginsTabItem.Dispose ();
				marginsTabItem = null;
			}

			if (marginsTopInchesLabel != null) {
				marginsTopInchesLabel.Dispose ();
				marginsTopInchesLabel = null;
			}

			if (marginsTopLabel != null) {
				marginsTopLabel.Dispose ();
				marginsTopLabel = null;
			}

			if (marginsTopMppEditor != null) {
				marginsTopMppEditor.Dispose ();
				marginsTopMppEditor = null;
			}

			if (printButton != null) {
				printButton.Dispose ();
				printButton = null;
			}

			if (scalingAdjustToMppEditor != null) {
				scalingAdjustToMppEditor.Dispose ();
				scalingAdjustToMppEditor = null;
			}

			if (scalingAdjustToRadioButton != null) {
				scalingAdjustToRadioButton.Dispose ();
				scalingAdjustToRadioButton = null;
			}

			if (scalingFitTallMppEditor != null) {
				scalingFitTallMppEditor.Dispose ();
				scalingFitTallMppEditor = null;
			}

			if (scalingFitToRadioButton != null) {
				scalingFitToRadioButton.Dispose ();
				scalingFitToRadioButton = null;
			}

			if (scalingFitWideMppEditor != null) {
				scalingFitWideMppEditor.Dispose ();
				scalingFitWideMppEditor = null;
			}

			if (scalingNormalSizeLabel != null) {
				scalingNormalSizeLabel.Dispose ();
				scalingNormalSizeLabel = null;
			}

			if (scalingPagesWideLabel != null) {
				scalingPagesWideLabel.Dispose ();
				scalingPagesWideLabel = null;
			}

			if (scalingTabItem != null) {
				scalingTabItem.Dispose ();
				scalingTabItem = null;
			}

			if (scalingTallLabel != null) {
				scalingTallLabel.Dispose ();
				scalingTallLabel = null;
			}

			if (tabView != null) {
				tabView.Dispose ();
				tabView = null;
			}

			if (timescaleAllRadioButton != null) {
				timescaleAllRadioButton.Dispose ();
				timescaleAllRadioButton = null;
			}

			if (timescaleDatesRadioButton != null) {
				timescaleDatesRadioButton.Dispose ();
				timescaleDatesRadioButton = null;
			}

			if (timescaleFromLabel != null) {
				timescaleFromLabel.Dispose ();
				timescaleFromLabel = null;
			}

			if (timescaleFromMppEditor != null) {
				timescaleFromMppEditor.Dispose ();
				timescaleFromMppEditor = null;
			}

			if (timescaleTabItem != null) {
				timescaleTabItem.Dispose ();
				timescaleTabItem = null;
			}

			if (timescaleToLabel != null) {
				timescaleToLabel.Dispose ();
				timescaleToLabel = null;
			}

			if (timescaleToMppEditor != null) {
				timescaleToMppEditor.Dispose ();
				timescaleToMppEditor = null;
			}

			if (viewCalendarTabItem != null) {
				viewCalendarTabItem.Dispose ();
				viewCalendarTabItem = null;
			}

			if (viewColumnsLabel != null) {
				viewColumnsLabel.Dispose ();
				viewColumnsLabel = null;
			}

			if (viewPrintAllCheckBox != null) {
				viewPrintAllCheckBox.Dispose ();
				viewPrintAllCheckBox = null;
			}

			if (viewPrintBlankCheckBox != null) {
				viewPrintBlankCheckBox.Dispose ();
				viewPrintBlankCheckBox = null;
			}

			if (viewPrintFirstCheckBox != null) {
				viewPrintFirstCheckBox.Dispose ();
				viewPrintFirstCheckBox = null;
			}

			if (viewPrintFirstMppEditor != null) {
				viewPrintFirstMppEditor.Dispose ();
				viewPrintFirstMppEditor = null;
			}

			if (viewPrintNotesCheckBox != null) {
				viewPrintNotesCheckBox.Dispose ();
				viewPrintNotesCheckBox = null;
			}

			if (viewTabItem != null) {
				viewTabItem.Dispose ();
				viewTabItem = null;
			}

			if (helpBtn != null) {
				helpBtn.Dispose ();
				helpBtn = null;
			}
		}
	}
}
