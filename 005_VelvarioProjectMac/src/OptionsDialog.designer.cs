using Foundation;
using AppKit;

namespace Velvario.ProjectMac
{
    partial class OptionsDialog
    {
        [Outlet]
        NSButton addSpaceCheck { get; set; }

        [Outlet]
        NSTabViewItem advancedTabItem { get; set; }

        [Outlet]
        NSButton allowEditFieldsButton { get; set; }

        [Outlet]
        NSButton autoSaveCheck { get; set; }

        [Outlet]
        NSButton autoSaveCloseCheck { get; set; }

        [Outlet]
        MPPFieldEditor autoSaveCloseStepper { get; set; }

        [Outlet]
        MPPFieldEditor autoSaveStepper { get; set; }

        [Outlet]
        NSTextField calendarDescriptionLabel { get; set; }

        [Outlet]
        NSButton cancelButton { get; set; }

        [Outlet]
        NSButton cbFri { get; set; }

        [Outlet]
        NSButton cbMon { get; set; }

        [Outlet]
        NSButton cbSat { get; set; }

        [Outlet]
        NSButton cbSun { get; set; }

        [Outlet]
        NSButton cbThu { get; set; }

        [Outlet]
        NSButton cbTue { get; set; }

        [Outlet]
        NSButton cbWed { get; set; }

        [Outlet]
        NSButton checkboxHideScheduleTimeOffHoliday { get; set; }

        [Outlet]
        NSButton checkSpellingCheckBox { get; set; }

        [Outlet]
        NSTextField commentsTextLabel { get; set; }

        [Outlet]
        NSTextView commentsTextView { get; set; }

        [Outlet]
        NSTextField companyTextBox { get; set; }

        [Outlet]
        NSTextField companyTextLabel { get; set; }

        [Outlet]
        StrictComboBox currencyComboBox { get; set; }

        [Outlet]
        NSTextField currencyLabel { get; set; }

        [Outlet]
        NSTextField currencyOptionsLabel { get; set; }

        [Outlet]
        StrictComboBox dateFormatComboBox { get; set; }

        [Outlet]
        NSTextField dateFormatLabel { get; set; }

        [Outlet]
        StrictComboBox daysComboBox { get; set; }

        [Outlet]
        NSTextField daysLabel { get; set; }

        [Outlet]
        MPPFieldEditor daysPerMonthEditor { get; set; }

        [Outlet]
        NSTextField daysPerMonthLabel { get; set; }

        [Outlet]
        MPPFieldEditor decimalDigitsEditor { get; set; }

        [Outlet]
        NSTextField decimalDigitsLabel { get; set; }

        [Outlet]
        NSButton defAdditionalButton { get; set; }

        [Outlet]
        NSTextField defaultEndTimeLabel { get; set; }

        [Outlet]
        NSTextField defaultStartTimeLabel { get; set; }

        [Outlet]
        NSTextField defaultTaskTypeLabel { get; set; }

        [Outlet]
        StrictComboBox durationComboBox { get; set; }

        [Outlet]
        NSTextField durationEnteredLabel { get; set; }

        [Outlet]
        NSButton enableRiskManagementCheck { get; set; }

        [Outlet]
        NSTextField endTimeTextField { get; set; }

        [Outlet]
        NSTextField entriesLabel { get; set; }

        [Outlet]
        NSTextField generalOptionsAdvancedLabel { get; set; }

        [Outlet]
        NSBox generalOptionsHorizontalLine { get; set; }

        [Outlet]
        NSTextField generalOptionsLabel { get; set; }

        [Outlet]
        NSTabViewItem generalSettingsTabItem { get; set; }

        [Outlet]
        NSButton globalSettingsCheck { get; set; }

        [Outlet]
        NSButton helpBtn { get; set; }

        [Outlet]
        NSButton hideOverallocationAlertsCheck { get; set; }

        [Outlet]
        StrictComboBox hoursComboBox { get; set; }

        [Outlet]
        NSTextField hoursLabel { get; set; }

        [Outlet]
        MPPFieldEditor hoursPerDayEditor { get; set; }

        [Outlet]
        NSTextField hoursPerDayLabel { get; set; }

        [Outlet]
        MPPFieldEditor hoursPerWeekEditor { get; set; }

        [Outlet]
        NSTextField hoursPerWeekLabel { get; set; }

        [Outlet]
        NSButton indentNameCheck { get; set; }

        [Outlet]
        NSTextField labelDefaultWorkingDays { get; set; }

        [Outlet]
        StrictComboBox languageComboBox { get; set; }

        [Outlet]
        NSTextField languageDetailsLabel { get; set; }

        [Outlet]
        NSTextField languageLabel { get; set; }

        [Outlet]
        NSButton localLogsBrowseButton { get; set; }

        [Outlet]
        NSButton localLogsCheckBox { get; set; }

        [Outlet]
        NSTextField localLogsLabel { get; set; }

        [Outlet]
        NSTextField localLogsPathTextField { get; set; }

        [Outlet]
        NSTextField managerTextBox { get; set; }

        [Outlet]
        NSTextField managerTextLabel { get; set; }

        [Outlet]
        StrictComboBox maxCostFieldComboBox { get; set; }

        [Outlet]
        NSTextField maxCostFieldLabel { get; set; }

        [Outlet]
        NSTextField minutesAutoSaveCloseLabel { get; set; }

        [Outlet]
        NSTextField minutesAutoSaveLabel { get; set; }

        [Outlet]
        StrictComboBox minutesComboBox { get; set; }

        [Outlet]
        NSTextField minutesLabel { get; set; }

        [Outlet]
        StrictComboBox monthsComboBox { get; set; }

        [Outlet]
        NSTextField monthsLabel { get; set; }

        [Outlet]
        NSTextField mppPass_CautionLabel { get; set; }

        [Outlet]
        NSTextField mppPass_EncryptContentLabel { get; set; }

        [Outlet]
        NSTextField mppPass_PasswordLabel { get; set; }

        [Outlet]
        NSSecureTextField mppPass_PasswordTextField { get; set; }

        [Outlet]
        NSTextField newTasksCreatedLabel { get; set; }

        [Outlet]
        NSButton okButton { get; set; }

        [Outlet]
        NSTextField outlineOptionsLabel { get; set; }

        [Outlet]
        StrictComboBox placementComboBox { get; set; }

        [Outlet]
        NSTextField placementLabel { get; set; }

        [Outlet]
        StrictComboBox projectCalendarComboBox { get; set; }

        [Outlet]
        NSTextField projectCalendarLabel { get; set; }

        [Outlet]
        NSTabViewItem projectInfoTabItem { get; set; }

        [Outlet]
        NSTextField projectNameTextBox { get; set; }

        [Outlet]
        NSTextField projectNameTextLabel { get; set; }

        [Outlet]
        NSButton protectEditingButton { get; set; }

        [Outlet]
        NSTextField protectEditingDetailsLabel { get; set; }

        [Outlet]
        NSTextField protectEditingLabel { get; set; }

        [Outlet]
        NSTabViewItem protectPlanTabItem { get; set; }

        [Outlet]
        NSTextField protectWarningLabel { get; set; }

        [Outlet]
        NSButton recentlyUsedCheck { get; set; }

        [Outlet]
        NSButton recentlyUsedFoldersCheck { get; set; }

        [Outlet]
        NSTextField recentlyUsedFoldersEntriesLabel { get; set; }

        [Outlet]
        TextFieldWithStepper recentlyUsedFoldersStepper { get; set; }

        [Outlet]
        TextFieldWithStepper recentlyUsedStepper { get; set; }

        [Outlet]
        StrictComboBox riskFieldComboBox { get; set; }

        [Outlet]
        NSTextField riskFieldLabel { get; set; }

        [Outlet]
        EditableGrid riskGrid { get; set; }

        [Outlet]
        NSImageView riskLockImage { get; set; }

        [Outlet]
        NSTabViewItem riskManagementTabItem { get; set; }

        [Outlet]
        TextFieldWithStepper rTcTimeoutStepper { get; set; }

        [Outlet]
        NSTabViewItem scheduleTabItem { get; set; }

        [Outlet]
        NSButton showErixCheckBox { get; set; }

        [Outlet]
        NSButton showHighlightCheck { get; set; }

        [Outlet]
        NSButton showMSCalendarCheckbox { get; set; }

        [Outlet]
        NSButton showOutlineNumberCheck { get; set; }

        [Outlet]
        NSButton showOutlineSymbolCheck { get; set; }

        [Outlet]
        NSButton showProjectSummaryTaskCheck { get; set; }

        [Outlet]
        NSButton showSummaryTasksCheck { get; set; }

        [Outlet]
        MPPFieldEditor startDate { get; set; }

        [Outlet]
        NSTextField startDateLabel { get; set; }

        [Outlet]
        NSTextField startTimeTextField { get; set; }

        [Outlet]
        NSTextField symbolLabel { get; set; }

        [Outlet]
        NSTextField symbolTextField { get; set; }

        [Outlet]
        NSTabView tabView { get; set; }

        [Outlet]
        StrictComboBox taskModeComboBox { get; set; }

        [Outlet]
        StrictComboBox taskStatusMethodComboBox { get; set; }

        [Outlet]
        NSTextField taskStatusMethodLabel { get; set; }

        [Outlet]
        StrictComboBox taskTypeComboBox { get; set; }

        [Outlet]
        NSTextField timeoutLabel { get; set; }

        [Outlet]
        NSTextField timeoutMinutesLabel { get; set; }

        [Outlet]
        NSTextField troubleshootingLabel { get; set; }

        [Outlet]
        NSButton usageDataAnalyticsDataCheck { get; set; }

        [Outlet]
        NSTextField usageDataAnalyticsDataDetailsLabel { get; set; }

        [Outlet]
        NSTextField usageDataErrorReportDetailsLabel { get; set; }

        [Outlet]
        NSButton usageDataErrorReportsCheck { get; set; }

        [Outlet]
        NSTextField usageDataHelpUsImproveLabel { get; set; }

        [Outlet]
        NSTextField usageDataPrivacyPolicyLabel { get; set; }

        [Outlet]
        NSButton usageDataPrivcyPolicyButton { get; set; }

        [Outlet]
        NSTabViewItem usageDataTabItem { get; set; }

        [Outlet]
        NSTextField viewOptionsForUnitsLabel { get; set; }

        [Outlet]
        NSTextField viewOptionsLabel { get; set; }

        [Outlet]
        StrictComboBox weeksComboBox { get; set; }

        [Outlet]
        NSTextField weeksLabel { get; set; }

        [Outlet]
        StrictComboBox weekStartComboBox { get; set; }

        [Outlet]
        NSTextField weekStartsOnLabel { get; set; }

        [Outlet]
        StrictComboBox workComboBox { get; set; }

        [Outlet]
        NSTextField workEnteredLabel { get; set; }

        [Outlet]
        StrictComboBox yearsComboBox { get; set; }

        [Outlet]
        NSTextField yearsLabel { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (showMSCalendarCheckbox != null) { showMSCalendarCheckbox.Dispose(); showMSCalendarCheckbox = null; }
            if (addSpaceCheck != null) { addSpaceCheck.Dispose(); addSpaceCheck = null; }
            if (advancedTabItem != null) { advancedTabItem.Dispose(); advancedTabItem = null; }
            if (allowEditFieldsButton != null) { allowEditFieldsButton.Dispose(); allowEditFieldsButton = null; }
            if (autoSaveCheck != null) { autoSaveCheck.Dispose(); autoSaveCheck = null; }
            if (autoSaveCloseCheck != null) { autoSaveCloseCheck.Dispose(); autoSaveCloseCheck = null; }
            if (autoSaveCloseStepper != null) { autoSaveCloseStepper.Dispose(); autoSaveCloseStepper = null; }
            if (autoSaveStepper != null) { autoSaveStepper.Dispose(); autoSaveStepper = null; }
            if (calendarDescriptionLabel != null) { calendarDescriptionLabel.Dispose(); calendarDescriptionLabel = null; }
            if (cancelButton != null) { cancelButton.Dispose(); cancelButton = null; }
            if (cbFri != null) { cbFri.Dispose(); cbFri = null; }
            if (cbMon != null) { cbMon.Dispose(); cbMon = null; }
            if (cbSat != null) { cbSat.Dispose(); cbSat = null; }
            if (cbSun != null) { cbSun.Dispose(); cbSun = null; }
            if (cbThu != null) { cbThu.Dispose(); cbThu = null; }
            if (cbTue != null) { cbTue.Dispose(); cbTue = null; }
            if (cbWed != null) { cbWed.Dispose(); cbWed = null; }
            if (checkboxHideScheduleTimeOffHoliday != null) { checkboxHideScheduleTimeOffHoliday.Dispose(); checkboxHideScheduleTimeOffHoliday = null; }
            if (checkSpellingCheckBox != null) { checkSpellingCheckBox.Dispose(); checkSpellingCheckBox = null; }
            if (commentsTextLabel != null) { commentsTextLabel.Dispose(); commentsTextLabel = null; }
            if (commentsTextView != null) { commentsTextView.Dispose(); commentsTextView = null; }
            if (companyTextBox != null) { companyTextBox.Dispose(); companyTextBox = null; }
            if (companyTextLabel != null) { companyTextLabel.Dispose(); companyTextLabel = null; }
            if (currencyComboBox != null) { currencyComboBox.Dispose(); currencyComboBox = null; }
            if (currencyLabel != null) { currencyLabel.Dispose(); currencyLabel = null; }
            if (currencyOptionsLabel != null) { currencyOptionsLabel.Dispose(); currencyOptionsLabel = null; }
            if (dateFormatComboBox != null) { dateFormatComboBox.Dispose(); dateFormatComboBox = null; }
            if (dateFormatLabel != null) { dateFormatLabel.Dispose(); dateFormatLabel = null; }
            if (daysComboBox != null) { daysComboBox.Dispose(); daysComboBox = null; }
            if (daysLabel != null) { daysLabel.Dispose(); daysLabel = null; }
            if (daysPerMonthEditor != null) { daysPerMonthEditor.Dispose(); daysPerMonthEditor = null; }
            if (daysPerMonthLabel != null) { daysPerMonthLabel.Dispose(); daysPerMonthLabel = null; }
            if (decimalDigitsEditor != null) { decimalDigitsEditor.Dispose(); decimalDigitsEditor = null; }
            if (decimalDigitsLabel != null) { decimalDigitsLabel.Dispose(); decimalDigitsLabel = null; }
            if (defAdditionalButton != null) { defAdditionalButton.Dispose(); defAdditionalButton = null; }
            if (defaultEndTimeLabel != null) { defaultEndTimeLabel.Dispose(); defaultEndTimeLabel = null; }
            if (defaultStartTimeLabel != null) { defaultStartTimeLabel.Dispose(); defaultStartTimeLabel = null; }
            if (defaultTaskTypeLabel != null) { defaultTaskTypeLabel.Dispose(); defaultTaskTypeLabel = null; }
            if (durationComboBox != null) { durationComboBox.Dispose(); durationComboBox = null; }
            if (durationEnteredLabel != null) { durationEnteredLabel.Dispose(); durationEnteredLabel = null; }
            if (enableRiskManagementCheck != null) { enableRiskManagementCheck.Dispose(); enableRiskManagementCheck = null; }
            if (endTimeTextField != null) { endTimeTextField.Dispose(); endTimeTextField = null; }
            if (entriesLabel != null) { entriesLabel.Dispose(); entriesLabel = null; }
            if (generalOptionsAdvancedLabel != null) { generalOptionsAdvancedLabel.Dispose(); generalOptionsAdvancedLabel = null; }
            if (generalOptionsHorizontalLine != null) { generalOptionsHorizontalLine.Dispose(); generalOptionsHorizontalLine = null; }
            if (generalOptionsLabel != null) { generalOptionsLabel.Dispose(); generalOptionsLabel = null; }
            if (generalSettingsTabItem != null) { generalSettingsTabItem.Dispose(); generalSettingsTabItem = null; }
            if (globalSettingsCheck != null) { globalSettingsCheck.Dispose(); globalSettingsCheck = null; }
            if (helpBtn != null) { helpBtn.Dispose(); helpBtn = null; }
            if (hideOverallocationAlertsCheck != null) { hideOverallocationAlertsCheck.Dispose(); hideOverallocationAlertsCheck = null; }
            if (hoursComboBox != null) { hoursComboBox.Dispose(); hoursComboBox = null; }
            if (hoursLabel != null) { hoursLabel.Dispose(); hoursLabel = null; }
            if (hoursPerDayEditor != null) { hoursPerDayEditor.Dispose(); hoursPerDayEditor = null; }
            if (hoursPerDayLabel != null) { hoursPerDayLabel.Dispose(); hoursPerDayLabel = null; }
            if (hoursPerWeekEditor != null) { hoursPerWeekEditor.Dispose(); hoursPerWeekEditor = null; }
            if (hoursPerWeekLabel != null) { hoursPerWeekLabel.Dispose(); hoursPerWeekLabel = null; }
            if (indentNameCheck != null) { indentNameCheck.Dispose(); indentNameCheck = null; }
            if (labelDefaultWorkingDays != null) { labelDefaultWorkingDays.Dispose(); labelDefaultWorkingDays = null; }
            if (languageComboBox != null) { languageComboBox.Dispose(); languageComboBox = null; }
            if (languageDetailsLabel != null) { languageDetailsLabel.Dispose(); languageDetailsLabel = null; }
            if (languageLabel != null) { languageLabel.Dispose(); languageLabel = null; }
            if (localLogsBrowseButton != null) { localLogsBrowseButton.Dispose(); localLogsBrowseButton = null; }
            if (localLogsCheckBox != null) { localLogsCheckBox.Dispose(); localLogsCheckBox = null; }
            if (localLogsLabel != null) { localLogsLabel.Dispose(); localLogsLabel = null; }
            if (localLogsPathTextField != null) { localLogsPathTextField.Dispose(); localLogsPathTextField = null; }
            if (managerTextBox != null) { managerTextBox.Dispose(); managerTextBox = null; }
            if (managerTextLabel != null) { managerTextLabel.Dispose(); managerTextLabel = null; }
            if (maxCostFieldComboBox != null) { maxCostFieldComboBox.Dispose(); maxCostFieldComboBox = null; }
            if (maxCostFieldLabel != null) { maxCostFieldLabel.Dispose(); maxCostFieldLabel = null; }
            if (minutesAutoSaveCloseLabel != null) { minutesAutoSaveCloseLabel.Dispose(); minutesAutoSaveCloseLabel = null; }
            if (minutesAutoSaveLabel != null) { minutesAutoSaveLabel.Dispose(); minutesAutoSaveLabel = null; }
            if (minutesComboBox != null) { minutesComboBox.Dispose(); minutesComboBox = null; }
            if (minutesLabel != null) { minutesLabel.Dispose(); minutesLabel = null; }
            if (monthsComboBox != null) { monthsComboBox.Dispose(); monthsComboBox = null; }
            if (monthsLabel != null) { monthsLabel.Dispose(); monthsLabel = null; }
            if (mppPass_CautionLabel != null) { mppPass_CautionLabel.Dispose(); mppPass_CautionLabel = null; }
            if (mppPass_EncryptContentLabel != null) { mppPass_EncryptContentLabel.Dispose(); mppPass_EncryptContentLabel = null; }
            if (mppPass_PasswordLabel != null) { mppPass_PasswordLabel.Dispose(); mppPass_PasswordLabel = null; }
            if (mppPass_PasswordTextField != null) { mppPass_PasswordTextField.Dispose(); mppPass_PasswordTextField = null; }
            if (newTasksCreatedLabel != null) { newTasksCreatedLabel.Dispose(); newTasksCreatedLabel = null; }
            if (okButton != null) { okButton.Dispose(); okButton = null; }
            if (outlineOptionsLabel != null) { outlineOptionsLabel.Dispose(); outlineOptionsLabel = null; }
            if (placementComboBox != null) { placementComboBox.Dispose(); placementComboBox = null; }
            if (placementLabel != null) { placementLabel.Dispose(); placementLabel = null; }
            if (projectCalendarComboBox != null) { projectCalendarComboBox.Dispose(); projectCalendarComboBox = null; }
            if (projectCalendarLabel != null) { projectCalendarLabel.Dispose(); projectCalendarLabel = null; }
            if (projectInfoTabItem != null) { projectInfoTabItem.Dispose(); projectInfoTabItem = null; }
            if (projectNameTextBox != null) { projectNameTextBox.Dispose(); projectNameTextBox = null; }
            if (projectNameTextLabel != null) { projectNameTextLabel.Dispose(); projectNameTextLabel = null; }
            if (protectEditingButton != null) { protectEditingButton.Dispose(); protectEditingButton = null; }
            if (protectEditingDetailsLabel != null) { protectEditingDetailsLabel.Dispose(); protectEditingDetailsLabel = null; }
            if (protectEditingLabel != null) { protectEditingLabel.Dispose(); protectEditingLabel = null; }
            if (protectPlanTabItem != null) { protectPlanTabItem.Dispose(); protectPlanTabItem = null; }
            if (protectWarningLabel != null) { protectWarningLabel.Dispose(); protectWarningLabel = null; }
            if (recentlyUsedCheck != null) { recentlyUsedCheck.Dispose(); recentlyUsedCheck = null; }
            if (recentlyUsedFoldersCheck != null) { recentlyUsedFoldersCheck.Dispose(); recentlyUsedFoldersCheck = null; }
            if (recentlyUsedFoldersEntriesLabel != null) { recentlyUsedFoldersEntriesLabel.Dispose(); recentlyUsedFoldersEntriesLabel = null; }
            if (recentlyUsedFoldersStepper != null) { recentlyUsedFoldersStepper.Dispose(); recentlyUsedFoldersStepper = null; }
            if (recentlyUsedStepper != null) { recentlyUsedStepper.Dispose(); recentlyUsedStepper = null; }
            if (riskFieldComboBox != null) { riskFieldComboBox.Dispose(); riskFieldComboBox = null; }
            if (riskFieldLabel != null) { riskFieldLabel.Dispose(); riskFieldLabel = null; }
            if (riskGrid != null) { riskGrid.Dispose(); riskGrid = null; }
            if (riskLockImage != null) { riskLockImage.Dispose(); riskLockImage = null; }
            if (riskManagementTabItem != null) { riskManagementTabItem.Dispose(); riskManagementTabItem = null; }
            if (rTcTimeoutStepper != null) { rTcTimeoutStepper.Dispose(); rTcTimeoutStepper = null; }
            if (scheduleTabItem != null) { scheduleTabItem.Dispose(); scheduleTabItem = null; }
            if (showErixCheckBox != null) { showErixCheckBox.Dispose(); showErixCheckBox = null; }
            if (showHighlightCheck != null) { showHighlightCheck.Dispose(); showHighlightCheck = null; }
            if (showOutlineNumberCheck != null) { showOutlineNumberCheck.Dispose(); showOutlineNumberCheck = null; }
            if (showOutlineSymbolCheck != null) { showOutlineSymbolCheck.Dispose(); showOutlineSymbolCheck = null; }
            if (showProjectSummaryTaskCheck != null) { showProjectSummaryTaskCheck.Dispose(); showProjectSummaryTaskCheck = null; }
            if (showSummaryTasksCheck != null) { showSummaryTasksCheck.Dispose(); showSummaryTasksCheck = null; }
            if (startDate != null) { startDate.Dispose(); startDate = null; }
            if (startDateLabel != null) { startDateLabel.Dispose(); startDateLabel = null; }
            if (startTimeTextField != null) { startTimeTextField.Dispose(); startTimeTextField = null; }
            if (symbolLabel != null) { symbolLabel.Dispose(); symbolLabel = null; }
            if (symbolTextField != null) { symbolTextField.Dispose(); symbolTextField = null; }
            if (tabView != null) { tabView.Dispose(); tabView = null; }
            if (taskModeComboBox != null) { taskModeComboBox.Dispose(); taskModeComboBox = null; }
            if (taskStatusMethodComboBox != null) { taskStatusMethodComboBox.Dispose(); taskStatusMethodComboBox = null; }
            if (taskStatusMethodLabel != null) { taskStatusMethodLabel.Dispose(); taskStatusMethodLabel = null; }
            if (taskTypeComboBox != null) { taskTypeComboBox.Dispose(); taskTypeComboBox = null; }
            if (timeoutLabel != null) { timeoutLabel.Dispose(); timeoutLabel = null; }
            if (timeoutMinutesLabel != null) { timeoutMinutesLabel.Dispose(); timeoutMinutesLabel = null; }
            if (troubleshootingLabel != null) { troubleshootingLabel.Dispose(); troubleshootingLabel = null; }
            if (usageDataAnalyticsDataCheck != null) { usageDataAnalyticsDataCheck.Dispose(); usageDataAnalyticsDataCheck = null; }
            if (usageDataAnalyticsDataDetailsLabel != null) { usageDataAnalyticsDataDetailsLabel.Dispose(); usageDataAnalyticsDataDetailsLabel = null; }
            if (usageDataErrorReportDetailsLabel != null) { usageDataErrorReportDetailsLabel.Dispose(); usageDataErrorReportDetailsLabel = null; }
            if (usageDataErrorReportsCheck != null) { usageDataErrorReportsCheck.Dispose(); usageDataErrorReportsCheck = null; }
            if (usageDataHelpUsImproveLabel != null) { usageDataHelpUsImproveLabel.Dispose(); usageDataHelpUsImproveLabel = null; }
            if (usageDataPrivacyPolicyLabel != null) { usageDataPrivacyPolicyLabel.Dispose(); usageDataPrivacyPolicyLabel = null; }
            if (usageDataPrivcyPolicyButton != null) { usageDataPrivcyPolicyButton.Dispose(); usageDataPrivcyPolicyButton = null; }
            if (usageDataTabItem != null) { usageDataTabItem.Dispose(); usageDataTabItem = null; }
            if (viewOptionsForUnitsLabel != null) { viewOptionsForUnitsLabel.Dispose(); viewOptionsForUnitsLabel = null; }
            if (viewOptionsLabel != null) { viewOptionsLabel.Dispose(); viewOptionsLabel = null; }
            if (weeksComboBox != null) { weeksComboBox.Dispose(); weeksComboBox = null; }
            if (weeksLabel != null) { weeksLabel.Dispose(); weeksLabel = null; }
            if (weekStartComboBox != null) { weekStartComboBox.Dispose(); weekStartComboBox = null; }
            if (weekStartsOnLabel != null) { weekStartsOnLabel.Dispose(); weekStartsOnLabel = null; }
            if (workComboBox != null) { workComboBox.Dispose(); workComboBox = null; }
            if (workEnteredLabel != null) { workEnteredLabel.Dispose(); workEnteredLabel = null; }
            if (yearsComboBox != null) { yearsComboBox.Dispose(); yearsComboBox = null; }
            if (yearsLabel != null) { yearsLabel.Dispose(); yearsLabel = null; }
        }
    }
}
