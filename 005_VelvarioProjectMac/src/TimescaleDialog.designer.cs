using AppKit;
using Foundation;

namespace Velvario.ProjectMac
{
	partial class TimescaleDialog
	{
		[Outlet]
		AppKit.NSPopUpButton alignBottomTierDropdown { get; set; }

		[Outlet]
		AppKit.NSTextField alignBottomTierLabel { get; set; }

		[Outlet]
		AppKit.NSPopUpButton alignMiddleTierDropdown { get; set; }

		[Outlet]
		AppKit.NSTextField alignMiddleTierLabel { get; set; }

		[Outlet]
		AppKit.NSPopUpButton alignTopTierDropdown { get; set; }

		[Outlet]
		AppKit.NSTextField alignTopTierLabel { get; set; }

		[Outlet]
		AppKit.NSButton behindTasksNonWorkingRadio { get; set; }

		[Outlet]
		AppKit.NSTextField bottomTierFormatingLabel { get; set; }

		[Outlet]
		AppKit.NSTabViewItem bottomTierViewItem { get; set; }

		[Outlet]
		AppKit.NSPopUpButton bottomUnitsDropdown { get; set; }

		[Outlet]
		AppKit.NSPopUpButton calendarNonWorkingDropdown { get; set; }

		[Outlet]
		AppKit.NSTextField calendarNonWorkingLabel { get; set; }

		[Outlet]
		AppKit.NSButton cancelButton { get; set; }

		[Outlet]
		AppKit.NSColorWell colorNonWorkingColorWell { get; set; }

		[Outlet]
		AppKit.NSTextField colorNonWorkingLabel { get; set; }

		[Outlet]
		AppKit.NSTextField countBottomLabel { get; set; }

		[Outlet]
		MPPFieldEditor countBottomStepper { get; set; }

		[Outlet]
		AppKit.NSTextField countMiddleLabel { get; set; }

		[Outlet]
		MPPFieldEditor countMiddleStepper { get; set; }

		[Outlet]
		MPPFieldEditor countTopStepper { get; set; }

		[Outlet]
		AppKit.NSTextField countTopTierLabel { get; set; }

		[Outlet]
		AppKit.NSButton doNotDrawNonWorkingRadio { get; set; }

		[Outlet]
		AppKit.NSTextField drawNonWorkingLabel { get; set; }

		[Outlet]
		AppKit.NSTextField formattingOptionsNonWorkingLabel { get; set; }

		[Outlet]
		AppKit.NSButton helpBtn { get; set; }

		[Outlet]
		AppKit.NSButton inFrontOftasksNonWorkingRadio { get; set; }

		[Outlet]
		AppKit.NSPopUpButton labelBottomTierDropdown { get; set; }

		[Outlet]
		AppKit.NSTextField labelBottomTierLabel { get; set; }

		[Outlet]
		AppKit.NSPopUpButton labelMiddleTierDropdown { get; set; }

		[Outlet]
		AppKit.NSTextField labelMiddleTierLabel { get; set; }

		[Outlet]
		AppKit.NSPopUpButton labelTopTierDropdown { get; set; }

		[Outlet]
		AppKit.NSTextField labelTopTierLabel { get; set; }

		[Outlet]
		AppKit.NSTextField middleTierFormatingLabel { get; set; }

		[Outlet]
		AppKit.NSTabViewItem middleTierViewItem { get; set; }

		[Outlet]
		AppKit.NSPopUpButton middleUnitsDropdown { get; set; }

		[Outlet]
		AppKit.NSTabViewItem nonWorkingTimeViewItem { get; set; }

		[Outlet]
		AppKit.NSButton okButton { get; set; }

		[Outlet]
		AppKit.NSPopUpButton patternNonWorkingDropdown { get; set; }

		[Outlet]
		AppKit.NSTextField patternNonWorkingLabel { get; set; }

		[Outlet]
		AppKit.NSTextField previewLabel { get; set; }

		[Outlet]
		AppKit.NSView previewView { get; set; }

		[Outlet]
		AppKit.NSButton scaleSeparatorCheckBox { get; set; }

		[Outlet]
		AppKit.NSPopUpButton showDropdown { get; set; }

		[Outlet]
		AppKit.NSTextField showLabel { get; set; }

		[Outlet]
		AppKit.NSTextField sizeLabel { get; set; }

		[Outlet]
		MPPFieldEditor sizeStepper { get; set; }

		[Outlet]
		AppKit.NSTabView tabView { get; set; }

		[Outlet]
		AppKit.NSButton tickLinesBottomTierCheckBox { get; set; }

		[Outlet]
		AppKit.NSButton tickLinesMiddleTierCheckBox { get; set; }

		[Outlet]
		AppKit.NSButton tickLinesTopTierCheckBox { get; set; }

		[Outlet]
		AppKit.NSTextField timescaleOptionsLabel { get; set; }

		[Outlet]
		AppKit.NSView timescaleOptionsView { get; set; }

		[Outlet]
		AppKit.NSTextField topTierFormatingLabel { get; set; }

		[Outlet]
		AppKit.NSTabViewItem topTierViewItem { get; set; }

		[Outlet]
		AppKit.NSPopUpButton topUnitsDropdown { get; set; }

		[Outlet]
		AppKit.NSTextField unitsBottomLabel { get; set; }

		[Outlet]
		AppKit.NSTextField unitsMiddleLabel { get; set; }

		[Outlet]
		AppKit.NSTextField unitsTopTierLabel { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (alignBottomTierDropdown != null) {
				alignBottomTierDropdown.Dispose ();
				alignBottomTierDropdown = null;
			}

			if (alignBottomTierLabel != null) {
				alignBottomTierLabel.Dispose ();
				alignBottomTierLabel = null;
			}

			if (alignMiddleTierDropdown != null) {
				alignMiddleTierDropdown.Dispose ();
				alignMiddleTierDropdown = null;
			}

			if (alignMiddleTierLabel != null) {
				alignMiddleTierLabel.Dispose ();
				alignMiddleTierLabel = null;
			}

			if (alignTopTierDropdown != null) {
				alignTopTierDropdown.Dispose ();
				alignTopTierDropdown = null;
			}

			if (alignTopTierLabel != null) {
				alignTopTierLabel.Dispose ();
				alignTopTierLabel = null;
			}

			if (behindTasksNonWorkingRadio != null) {
				behindTasksNonWorkingRadio.Dispose ();
				behindTasksNonWorkingRadio = null;
			}

			if (bottomTierFormatingLabel != null) {
				bottomTierFormatingLabel.Dispose ();
				bottomTierFormatingLabel = null;
			}

			if (bottomTierViewItem != null) {
				bottomTierViewItem.Dispose ();
				bottomTierViewItem = null;
			}

			if (bottomUnitsDropdown != null) {
				bottomUnitsDropdown.Dispose ();
				bottomUnitsDropdown = null;
			}

			if (calendarNonWorkingDropdown != null) {
				calendarNonWorkingDropdown.Dispose ();
				calendarNonWorkingDropdown = null;
			}

			if (calendarNonWorkingLabel != null) {
				calendarNonWorkingLabel.Dispose ();
				calendarNonWorkingLabel = null;
			}

			if (cancelButton != null) {
				cancelButton.Dispose ();
				cancelButton = null;
			}

			if (colorNonWorkingColorWell != null) {
				colorNonWorkingColorWell.Dispose ();
				colorNonWorkingColorWell = null;
			}

			if (colorNonWorkingLabel != null) {
				colorNonWorkingLabel.Dispose ();
				colorNonWorkingLabel = null;
			}

			if (countBottomLabel != null) {
				countBottomLabel.Dispose ();
				countBottomLabel = null;
			}

			if (countBottomStepper != null) {
				countBottomStepper.Dispose ();
				countBottomStepper = null;
			}

			if (countMiddleLabel != null) {
				countMiddleLabel.Dispose ();
				countMiddleLabel = null;
			}

			if (countMiddleStepper != null) {
				countMiddleStepper.Dispose ();
				countMiddleStepper = null;
			}

			if (countTopStepper != null) {
				countTopStepper.Dispose ();
				countTopStepper = null;
			}

			if (countTopTierLabel != null) {
				countTopTierLabel.Dispose ();
				countTopTierLabel = null;
			}

			if (doNotDrawNonWorkingRadio != null) {
				doNotDrawNonWorkingRadio.Dispose ();
				doNotDrawNonWorkingRadio = null;
			}

			if (drawNonWorkingLabel != null) {
				drawNonWorkingLabel.Dispose ();
				drawNonWorkingLabel = null;
			}

			if (formattingOptionsNonWorkingLabel != null) {
				formattingOptionsNonWorkingLabel.Dispose ();
				formattingOptionsNonWorkingLabel = null;
			}

			if (inFrontOftasksNonWorkingRadio != null) {
				inFrontOftasksNonWorkingRadio.Dispose ();
				inFrontOftasksNonWorkingRadio = null;
			}

			if (labelBottomTierDropdown != null) {
				labelBottomTierDropdown.Dispose ();
				labelBottomTierDropdown = null;
			}

			if (labelBottomTierLabel != null) {
				labelBottomTierLabel.Dispose ();
				labelBottomTierLabel = null;
			}

			if (labelMiddleTierDropdown != null) {
				labelMiddleTierDropdown.Dispose ();
				labelMiddleTierDropdown = null;
			}

			if (labelMiddleTierLabel != null) {
				labelMiddleTierLabel.Dispose ();
				labelMiddleTierLabel = null;
			}

			if (labelTopTierDropdown != null) {
				labelTopTierDropdown.Dispose ();
				labelTopTierDropdown = null;
			}

			if (labelTopTierLabel != null) {
				labelTopTierLabel.Dispose ();
				labelTopTierLabel = null;
			}

			if (middleTierFormatingLabel != null) {
				middleTierFormatingLabel.Dispose ();
				middleTierFormatingLabel = null;
			}

			if (middleTierViewItem != null) {
				middleTierViewItem.Dispose ();
				middleTierViewItem = null;
			}

			if (middleUnitsDropdown != null) {
				middleUnitsDropdown.Dispose ();
				middleUnitsDropdown = null;
			}

			if (nonWorkingTimeViewItem != null) {
				nonWorkingTimeViewItem.Dispose ();
				nonWorkingTimeViewItem = null;
			}

			if (okButton != null) {
				okButton.Dispose ();
				okButton = null;
			}

			if (patternNonWorkingDropdown != null) {
				patternNonWorkingDropdown.Dispose ();
				patternNonWorkingDropdown = null;
			}

			if (patternNonWorkingLabel != null) {
				patternNonWorkingLabel.Dispose ();
				patternNonWorkingLabel = null;
			}

			if (previewLabel != null) {
				previewLabel.Dispose ();
				previewLabel = null;
			}

			if (previewView != null) {
				previewView.Dispose ();
				previewView = null;
			}

			if (scaleSeparatorCheckBox != null) {
				scaleSeparatorCheckBox.Dispose ();
				scaleSeparatorCheckBox = null;
			}

			if (showDropdown != null) {
				showDropdown.Dispose ();
				showDropdown = null;
			}

			if (showLabel != null) {
				showLabel.Dispose ();
				showLabel = null;
			}

			if (sizeLabel != null) {
				sizeLabel.Dispose ();
				sizeLabel = null;
			}

			if (sizeStepper != null) {
				sizeStepper.Dispose ();
				sizeStepper = null;
			}

			if (tabView != null) {
				tabView.Dispose ();
				tabView = null;
			}

			if (tickLinesBottomTierCheckBox != null) {
				tickLinesBottomTierCheckBox.Dispose ();
				tickLinesBottomTierCheckBox = null;
			}

			if (tickLinesMiddleTierCheckBox != null) {
				tickLinesMiddleTierCheckBox.Dispose ();
				tickLinesMiddleTierCheckBox = null;
			}

			if (tickLinesTopTierCheckBox != null) {
				tickLinesTopTierCheckBox.Dispose ();
				tickLinesTopTierCheckBox = null;
			}

			if (timescaleOptionsLabel != null) {
				timescaleOptionsLabel.Dispose ();
				timescaleOptionsLabel = null;
			}

			if (timescaleOptionsView != null) {
				timescaleOptionsView.Dispose ();
				timescaleOptionsView = null;
			}

			if (topTierFormatingLabel != null) {
				topTierFormatingLabel.Dispose ();
				topTierFormatingLabel = null;
			}

			if (topTierViewItem != null) {
				topTierViewItem.Dispose ();
				topTierViewItem = null;
			}

			if (topUnitsDropdown != null) {
				topUnitsDropdown.Dispose ();
				topUnitsDropdown = null;
			}

			if (unitsBottomLabel != null) {
				unitsBottomLabel.Dispose ();
				unitsBottomLabel = null;
			}

			if (unitsMiddleLabel != null) {
				unitsMiddleLabel.Dispose ();
				unitsMiddleLabel = null;
			}

			if (unitsTopTierLabel != null) {
				unitsTopTierLabel.Dispose ();
				unitsTopTierLabel = null;
			}

			if (helpBtn != null) {
				helpBtn.Dispose ();
				helpBtn = null;
			}
		}
	}
}
