#pragma warning disable 1591
using Foundation;

namespace Velvario.ProjectMac
{
	[Register ("ExceptionDetails")]
	partial class ExceptionDetails
	{
		[Outlet]
		AppKit.NSButton cancelButton { get; set; }

		[Outlet]
		AppKit.NSButton dailyRadioButton { get; set; }

		[Outlet]
		AppKit.NSTextField dayMonthlyMonthsLabel { get; set; }

		[Outlet]
		AppKit.NSTextField dayMonthlyOfEveyLabel { get; set; }

		[Outlet]
		AppKit.NSButton dayMonthlyRadioButton { get; set; }

		[Outlet]
		Velvario.ProjectMac.MPPFieldEditor dayMonthlyStepper { get; set; }

		[Outlet]
		Velvario.ProjectMac.MPPFieldEditor dayMontlyMonthsStepper { get; set; }

		[Outlet]
		AppKit.NSBox dayOfWeekBox { get; set; }

		[Outlet]
		AppKit.NSTextField descriptionLabel { get; set; }

		[Outlet]
		AppKit.NSButton endAfterRadioButton { get; set; }

		[Outlet]
		AppKit.NSButton endByRadioButton { get; set; }

		[Outlet]
		Velvario.ProjectMac.MPPFieldEditor endField { get; set; }

		[Outlet]
		AppKit.NSButton fridayCheck { get; set; }

		[Outlet]
		AppKit.NSButton helpBtn { get; set; }

		[Outlet]
		AppKit.NSButton mondayCheck { get; set; }

		[Outlet]
		AppKit.NSButton monthlyRadioButton { get; set; }

		[Outlet]
		AppKit.NSView monthlyView { get; set; }

		[Outlet]
		AppKit.NSButton nonWorkingRadioButton { get; set; }

		[Outlet]
		Velvario.ProjectMac.MPPFieldEditor occurrences { get; set; }

		[Outlet]
		AppKit.NSTextField occurrencesLabel { get; set; }

		[Outlet]
		AppKit.NSButton okButton { get; set; }

		[Outlet]
		AppKit.NSButton onYearlyRadioButton { get; set; }

		[Outlet]
		AppKit.NSTextField onYearlyTextField { get; set; }

		[Outlet]
		AppKit.NSTextField rangeOfRecurrenceLabel { get; set; }

		[Outlet]
		Velvario.ProjectMac.MPPFieldEditor recurDays { get; set; }

		[Outlet]
		AppKit.NSTextField recurEveryLabel { get; set; }

		[Outlet]
		AppKit.NSTextField recurrenceLabel { get; set; }

		[Outlet]
		AppKit.NSButton saturdayCheck { get; set; }

		[Outlet]
		Velvario.ProjectMac.MPPFieldEditor startField { get; set; }

		[Outlet]
		AppKit.NSTextField startLabel { get; set; }

		[Outlet]
		AppKit.NSTextField suffixOfRecurrencePatttern { get; set; }

		[Outlet]
		AppKit.NSButton sundayCheck { get; set; }

		[Outlet]
		Velvario.ProjectMac.StrictComboBox theMonthlyFirstComboBox { get; set; }

		[Outlet]
		AppKit.NSTextField theMonthlyMonthsLabel { get; set; }

		[Outlet]
		AppKit.NSTextField theMonthlyOfEveryLabel { get; set; }

		[Outlet]
		AppKit.NSButton theMonthlyRadioButton { get; set; }

		[Outlet]
		Velvario.ProjectMac.StrictComboBox theMonthlySecondComboBox { get; set; }

		[Outlet]
		Velvario.ProjectMac.MPPFieldEditor theMonthlyStepper { get; set; }

		[Outlet]
		Velvario.ProjectMac.StrictComboBox theYearlyFirstComboBox { get; set; }

		[Outlet]
		AppKit.NSTextField theYearlyOfLabel { get; set; }

		[Outlet]
		AppKit.NSButton theYearlyRadioButton { get; set; }

		[Outlet]
		Velvario.ProjectMac.StrictComboBox theYearlySecondComboBox { get; set; }

		[Outlet]
		Velvario.ProjectMac.StrictComboBox theYearlyThirdComboBox { get; set; }

		[Outlet]
		AppKit.NSButton thursdayCheck { get; set; }

		[Outlet]
		AppKit.NSButton tuesdayCheck { get; set; }

		[Outlet]
		AppKit.NSButton wednesdayCheck { get; set; }

		[Outlet]
		AppKit.NSButton weeklyRadioButton { get; set; }

		[Outlet]
		Velvario.ProjectMac.EditableGrid workingTimesGrid { get; set; }

		[Outlet]
		AppKit.NSButton workingTimesRadioButton { get; set; }

		[Outlet]
		AppKit.NSButton yearlyRadioButton { get; set; }

		[Outlet]
		AppKit.NSView yearlyView { get; set; }
		
		[Action ("monthlyRadioButtonActivated:")]
		partial void monthlyRadioButtonActivated (Foundation.NSObject sender);
		
		[Action ("recurrencePatternAction:")]
		partial void recurrencePatternAction (Foundation.NSObject sender);
		
		[Action ("workingTimesAction:")]
		partial void workingTimesAction (Foundation.NSObject sender);
		
		[Action ("yearlyRadioButtonActivated:")]
		partial void yearlyRadioButtonActivated (Foundation.NSObject sender);
		
		void ReleaseDesignerOutlets ()
		{
			if (cancelButton != null) {
				cancelButton.Dispose ();
				cancelButton = null;
			}

			if (dailyRadioButton != null) {
				dailyRadioButton.Dispose ();
				dailyRadioButton = null;
			}

			if (dayMonthlyMonthsLabel != null) {
				dayMonthlyMonthsLabel.Dispose ();
				dayMonthlyMonthsLabel = null;
			}

			if (dayMonthlyOfEveyLabel != null) {
				dayMonthlyOfEveyLabel.Dispose ();
				dayMonthlyOfEveyLabel = null;
			}

			if (dayMonthlyRadioButton != null) {
				dayMonthlyRadioButton.Dispose ();
				dayMonthlyRadioButton = null;
			}

			if (dayMonthlyStepper != null) {
				dayMonthlyStepper.Dispose ();
				dayMonthlyStepper = null;
			}

			if (dayMontlyMonthsStepper != null) {
				dayMontlyMonthsStepper.Dispose ();
				dayMontlyMonthsStepper = null;
			}

			if (dayOfWeekBox != null) {
				dayOfWeekBox.Dispose ();
				dayOfWeekBox = null;
			}

			if (descriptionLabel != null) {
				descriptionLabel.Dispose ();
				descriptionLabel = null;
			}

			if (endAfterRadioButton != null) {
				endAfterRadioButton.Dispose ();
				endAfterRadioButton = null;
			}

			if (endByRadioButton != null) {
				endByRadioButton.Dispose ();
				endByRadioButton = null;
			}

			if (endField != null) {
				endField.Dispose ();
				endField = null;
			}

			if (fridayCheck != null) {
				fridayCheck.Dispose ();
				fridayCheck = null;
			}

			if (mondayCheck != null) {
				mondayCheck.Dispose ();
				mondayCheck = null;
			}

			if (monthlyRadioButton != null) {
				monthlyRadioButton.Dispose ();
				monthlyRadioButton = null;
			}

			if (monthlyView != null) {
				monthlyView.Dispose ();
				monthlyView = null;
			}

			if (nonWorkingRadioButton != null) {
				nonWorkingRadioButton.Dispose ();
				nonWorkingRadioButton = null;
			}

			if (occurrences != null) {
				occurrences.Dispose ();
				occurrences = null;
			}

			if (occurrencesLabel != null) {
				occurrencesLabel.Dispose ();
				occurrencesLabel = null;
			}

			if (okButton != null) {
				okButton.Dispose ();
				okButton = null;
			}

			if (onYearlyRadioButton != null) {
				onYearlyRadioButton.Dispose ();
				onYearlyRadioButton = null;
			}

			if (onYearlyTextField != null) {
				onYearlyTextField.Dispose ();
				onYearlyTextField = null;
			}

			if (rangeOfRecurrenceLabel != null) {
				rangeOfRecurrenceLabel.Dispose ();
				rangeOfRecurrenceLabel = null;
			}

			if (recurDays != null) {
				recurDays.Dispose ();
				recurDays = null;
			}

			if (recurEveryLabel != null) {
				recurEveryLabel.Dispose ();
				recurEveryLabel = null;
			}

			if (recurrenceLabel != null) {
				recurrenceLabel.Dispose ();
				recurrenceLabel = null;
			}

			if (saturdayCheck != null) {
				saturdayCheck.Dispose ();
				saturdayCheck = null;
			}

			if (startField != null) {
				startField.Dispose ();
				startField = null;
			}

			if (startLabel != null) {
				startLabel.Dispose ();
				startLabel = null;
			}

			if (suffixOfRecurrencePatttern != null) {
				suffixOfRecurrencePatttern.Dispose ();
				suffixOfRecurrencePatttern = null;
			}

			if (sundayCheck != null) {
				sundayCheck.Dispose ();
				sundayCheck = null;
			}

			if (theMonthlyFirstComboBox != null) {
				theMonthlyFirstComboBox.Dispose ();
				theMonthlyFirstComboBox = null;
			}

			if (theMonthlyMonthsLabel != null) {
				theMonthlyMonthsLabel.Dispose ();
				theMonthlyMonthsLabel = null;
			}

			if (theMonthlyOfEveryLabel != null) {
				theMonthlyOfEveryLabel.Dispose ();
				theMonthlyOfEveryLabel = null;
			}

			if (theMonthlyRadioButton != null) {
				theMonthlyRadioButton.Dispose ();
				theMonthlyRadioButton = null;
			}

			if (theMonthlySecondComboBox != null) {
				theMonthlySecondComboBox.Dispose ();
				theMonthlySecondComboBox = null;
			}

			if (theMonthlyStepper != null) {
				theMonthlyStepper.Dispose ();
				theMonthlyStepper = null;
			}

			if (theYearlyFirstComboBox != null) {
				theYearlyFirstComboBox.Dispose ();
				theYearlyFirstComboBox = null;
			}

			if (theYearlyOfLabel != null) {
				theYearlyOfLabel.Dispose ();
				theYearlyOfLabel = null;
			}

			if (theYearlyRadioButton != null) {
				theYearlyRadioButton.Dispose ();
				theYearlyRadioButton = null;
			}

			if (theYearlySecondComboBox != null) {
				theYearlySecondComboBox.Dispose ();
				theYearlySecondComboBox = null;
			}

			if (theYearlyThirdComboBox != null) {
				theYearlyThirdComboBox.Dispose ();
				theYearlyThirdComboBox = null;
			}

			if (thursdayCheck != null) {
				thursdayCheck.Dispose ();
				thursdayCheck = null;
			}

			if (tuesdayCheck != null) {
				tuesdayCheck.Dispose ();
				tuesdayCheck = null;
			}

			if (wednesdayCheck != null) {
				wednesdayCheck.Dispose ();
				wednesdayCheck = null;
			}

			if (weeklyRadioButton != null) {
				weeklyRadioButton.Dispose ();
				weeklyRadioButton = null;
			}

			if (workingTimesGrid != null) {
				workingTimesGrid.Dispose ();
				workingTimesGrid = null;
			}

			if (workingTimesRadioButton != null) {
				workingTimesRadioButton.Dispose ();
				workingTimesRadioButton = null;
			}

			if (yearlyRadioButton != null) {
				yearlyRadioButton.Dispose ();
				yearlyRadioButton = null;
			}

			if (yearlyView != null) {
				yearlyView.Dispose ();
				yearlyView = null;
			}

			if (helpBtn != null) {
				helpBtn.Dispose ();
				helpBtn = null;
			}
		}
	}
}
#pragma warning restore 1591
