/*
 * Runs the options window for one project document, moving values between the project file, user
 * defaults and app-wide settings. The four-argument constructor stores the project file, the
 * owning document and the tab to open, and Initialize reads localized calendar names and the
 * currency table. AwakeFromNib then calls SetLanguage, fills every control from the project file
 * and NSUserDefaults, and attaches the handlers. The OK handler writes the controls back in a
 * fixed order, fires OkButtonWasPressed and closes the window. ShowDialog runs the window in a
 * modal session that ends when WindowWillClose clears _running.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Foundation;
using AppKit;
using ObjCRuntime;
using System.Linq;
using System.Globalization;
using Velvario.ProjectMac.VelvarioTracking;
using Velvario.ProjectMac.Dialogs.MppPassword;
using Velvario.ProjectMac.Dialogs.MppPassword.RemovePassword;
using Velvario.ProjectMac.Dialogs.SaveMpp.SaveOptions;
using Velvario.ProjectMac.CustomViews.ChatWithErixAd;
using ValdeTra.Mpp;
using ValdeTra.src.support.TaskStatusMethod;
using ValdeTra.src.support.Collections;
using static MppPlusUtils;
using System.Drawing;
using AlveTra;
using ValdeTra.src.support.Tracking;
using System.IO;
using CoreGraphics;
using static Velvario.CommonAppLogic.GridViewModelPackage;
using System.Xml;
using SolroTro.Funks;
using Mpp = ValdeTra.Mpp;
 
namespace Velvario.ProjectMac
{
    [Register("OptionsDialog")]
    public partial class OptionsDialog : NSWindowController
    {
        /// <summary>
        /// Ten task field IDs offered as the risk field. riskFieldComboBox is filled in this
        /// array's order, so a combo index i always stands for _outlineColumns[i]. The OK handler
        /// relies on this when it calls RiskManagement.Enable and SetRiskField with
        /// _outlineColumns[riskFieldComboBox.SelectedIndex].
        /// </summary>
        static readonly int[] _outlineColumns = new int[] {
         416,
         418,
         420,
         422,
         424,
         426,
         428,
         430,
         432,
         434
        };

        /// <summary>
        /// Only the four-argument constructor sets this. SetLanguage and AwakeFromNib dereference
        /// it without checks, so the window has to be built through that constructor before it
        /// loads.
        /// </summary>
        ValdeTra.Mpp.MPPFile _mppFile;

        /// <summary>
        /// Set by SetSelectedLanguage when the language combo text differs from the current
        /// language. It is read at the end of the OK handler to decide whether to show the restart
        /// notice.
        /// </summary>
        bool languageWasChanged;
        /// <summary>
        /// When true, AwakeFromNib hides defAdditionalButton.
        /// </summary>
        private bool _isShownFromChangeWorkingTime;
        /// <summary>
        /// Holds the calendar checkbox value read when the window loaded. On OK, the default is
        /// rewritten and the views switched only when the checkbox differs from this value, so
        /// leaving it alone causes no view switch.
        /// </summary>
        bool _initialShowMSCalendarValue;

        /// <summary>
        /// Localized names of three predefined calendars. RefreshCalendarDescription compares the
        /// text of the selected calendar item with these to pick a description.
        /// </summary>
        string _standardCalendar;
        string _nightShiftCalendar;
        string _24HoursCalendar;

        /// <summary>
        /// Ten task field IDs listed in maxCostFieldComboBox. The code assumes position i matches
        /// the title TASK_COST plus (i + 1). For example, combo index 4 is looked up as
        /// "TASK_COST5", and MaxCostFieldId is stored as index + 1.
        /// </summary>
        static readonly int[] CostColumns = new int[]
        {
            106,
            107,
            108,
            258,
            259,
            260,
            261,
            262,
            263,
            264,
        };

        /// <summary>
        /// Prefix joined with a 1-based number to build a task column title for GetFieldIDByTitle,
        /// for example TaskCostString + 3 gives "TASK_COST3".
        /// </summary>
        public static string TaskCostString = "TASK_COST";
        /// <summary>
        /// The localized name given to the custom cost field chosen as the max cost field. Because
        /// it is static, it holds the ribbon text in effect when the class was first used.
        /// CheckTextAlreadyUsed and the FindIndex in ManageMaxCostDependingTaskMethod search for
        /// this exact text.
        /// </summary>
        public static string MaxCostString = MyDocument.GetRibbonText("kMax_Cost");

        /// <summary>
        /// Set only when the user clicks autoSaveCheck. When the box ends up unchecked, the OK
        /// handler writes the "disabled" defaults only if this flag is set, so an untouched box
        /// never overwrites the stored state.
        /// </summary>
        private bool _checkWasChanged;
        /// <summary>
        /// Same role as _checkWasChanged, for autoSaveCloseCheck and the AutoSaveCloseEnabledByUser
        /// default.
        /// </summary>
        private bool _autoSaveCloseCheckWasChanged;

        /// <summary>
        /// Header cell models of the risk grid. AddItemInRiskGrid copies their widths into each
        /// row, so SetupRiskGrid creates both before it adds any rows.
        /// </summary>
        GridCellViewModelPackage _riskNumberColumn;
        GridCellViewModelPackage _riskLevelColumn;

        /// <summary>
        /// Only Tab.RISK_MANAGEMENT causes a tab to be selected in AwakeFromNib. Any other value
        /// leaves the tab view on its loaded selection.
        /// </summary>
        Tab _selectedTab;

        /// <summary>
        /// Both flags are set together in Initialize. AwakeFromNib uses them to remove the usage
        /// data tab or only its analytics controls, and the OK handler skips the tracking writes
        /// when they are false.
        /// </summary>
        bool _hasUsageDataTab;
        bool _hasAnalytics;

        /// <summary>
        /// Invoked after every value has been written back and before the window closes.
        /// </summary>
        public Action OkButtonWasPressed;
        /// <summary>
        /// Invoked with true when defAdditionalButton is clicked. The owner decides what the flag
        /// means.
        /// </summary>
        public Action<bool> ShowAdditionalCalendars;

        /// <summary>
        /// Index of the task status method currently in effect: 1 for deadline and max cost, 0
        /// otherwise. UpdateProjectTaskStatusMethodOnOkPress compares the combo selection with it
        /// to detect a change, then stores the new value so a second call does nothing.
        /// </summary>
        public int TaskStatusMethodIndex;

        /// <summary>
        /// Values read from defaults when the window loaded. On OK, a difference from the checkbox
        /// state sets the matching "ChangedByUser" default, which AwakeFromNib later uses to decide
        /// whether to trust the stored list settings.
        /// </summary>
        bool initialUseRecentlyUsedFileList;
        bool initialUseRecentlyUsedFolderList;

        #region Constructors

        public OptionsDialog() : base("OptionsDialog")
        {
            // This constructor and the next two leave _mppFile, document and _selectedTab unset.
            // The loading code dereferences _mppFile and document, so they suit only paths that
            // assign those fields some other way.
            Initialize();
        }

        // Called when created from unmanaged code
        public OptionsDialog(NativeHandle handle) : base(handle)
        {
            Initialize();
        }
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public OptionsDialog(NSCoder coder) : base(coder)
        {
            Initialize();
        }
        // Call to load from the XIB/NIB file
        public OptionsDialog(ValdeTra.Mpp.MPPFile mppFile, MyDocument document, Tab selectedTab = Tab.GENERAL_SETTINGS, bool isShownFromChangeWorkingTime = false) : base("OptionsDialog")
        {
            // The fields are only stored here. AwakeFromNib reads them when the window loads,
            // which happens after this constructor returns.
            this.document = document;
            _mppFile = mppFile;
            _selectedTab = selectedTab;
            _isShownFromChangeWorkingTime = isShownFromChangeWorkingTime;

            Initialize();
        }

        #endregion

        public Action<string> FileNameChanged;
         
        void Initialize()
        {
            // Enterprise builds, and viewer builds outside the store, get neither the usage data
            // tab nor the analytics option. Every other build gets both.
            if (AppDelegate.Enterprise || (AppDelegate.IsProjectViewer && !AppDelegate.InStore))
            {
                _hasUsageDataTab = false;
                _hasAnalytics = false;
            }
            else
            {
                _hasUsageDataTab = true;
                _hasAnalytics = true;
            }

            // These localized names have to match the strings produced for the calendar combo;
            // otherwise RefreshCalendarDescription finds no match and shows an empty description.
            _standardCalendar = AppDelegate.lang.HPVDictionary["kcalendar_standard"].ToString();
            _nightShiftCalendar = AppDelegate.lang.HPVDictionary["kcalendar_nightsft"].ToString();
            _24HoursCalendar = AppDelegate.lang.HPVDictionary["kcalendar_24hrs"].ToString();

            // currencyNames must be filled before the currency combo's SelectionChanged handler
            // runs, because that handler indexes the dictionary by the selected currency name.
            SetCurrencyNameDictionary();
        }

        private void RefreshCalendarDescription()
        {
            // Compares the selected item text with the three localized predefined names. Any other
            // calendar, such as a user-defined one, leaves an empty description. SelectedIndex is
            // cast straight to a list index, so the combo needs a valid selection before this
            // runs.
            if (projectCalendarComboBox.items[(int)projectCalendarComboBox.SelectedIndex] == _standardCalendar)
            {
                calendarDescriptionLabel.StringValue = AppDelegate.lang.HPVDictionary["kPredefinedCalendars_Description_Standard"].ToString();
            }
            else if (projectCalendarComboBox.items[(int)projectCalendarComboBox.SelectedIndex] == _24HoursCalendar)
            {
                calendarDescriptionLabel.StringValue = AppDelegate.lang.HPVDictionary["kPredefinedCalendars_Description_24Hours"].ToString();
            }
            else if (projectCalendarComboBox.items[(int)projectCalendarComboBox.SelectedIndex] == _nightShiftCalendar)
            {
                calendarDescriptionLabel.StringValue = AppDelegate.lang.HPVDictionary["kPredefinedCalendars_Description_NightShift"].ToString();
            }
            else
            {
                calendarDescriptionLabel.StringValue = "";
            }
        }

        public void SetLanguage()
        {
            // Label localization runs only for languages other than "En"; in English, only
            // defAdditionalButton gets a new title, split over two lines. The block after the else
            // runs for every language.
            if (AppDelegate.lang.ShortLanguage != "En")
            {
                Window.Title = MyDocument.GetRibbonText("kTools_OptionsTitle");

                okButton.Title = MyDocument.GetRibbonText("kOK");
                cancelButton.Title = MyDocument.GetRibbonText("kCancel");
                helpBtn.Title = MyDocument.GetRibbonText("kHelp");

                generalSettingsTabItem.Label = MyDocument.GetRibbonText("kTools_Options_GeneralSettings");
                projectInfoTabItem.Label = MyDocument.GetRibbonText("kTools_Options_ProjectInfo");
                scheduleTabItem.Label = MyDocument.GetRibbonText("kTools_Options_Schedule");
                advancedTabItem.Label = MyDocument.GetRibbonText("kTools_Options_Advanced");
                riskManagementTabItem.Label = MyDocument.GetRibbonText("kRiskMngRiskMng");
                usageDataTabItem.Label = MyDocument.GetRibbonText("kTracking_UsageData");

                //-->General Settings
                languageLabel.StringValue = MyDocument.GetRibbonText("kFRMSelectLanguage_Language");
                // Localized text for the language section; the language change itself is applied
                // only through SetSelectedLanguage on OK.
                languageDetailsLabel.StringValue = MyDocument.GetRibbonText("kLanguage_Restart");

                dateFormatLabel.StringValue = MyDocument.GetRibbonText("kTools_Options_View_DateFormat");
                viewOptionsForUnitsLabel.StringValue = MyDocument.GetRibbonText("kTools_Options_General_ViewOptions");

                minutesLabel.StringValue = MyDocument.GetRibbonText("kTools_Options_General_Minutes");
                hoursLabel.StringValue = MyDocument.GetRibbonText("kTools_Options_General_Hours");
                daysLabel.StringValue = MyDocument.GetRibbonText("kTools_Options_General_Days");
                weeksLabel.StringValue = MyDocument.GetRibbonText("kTools_Options_General_Weeks");
                monthsLabel.StringValue = MyDocument.GetRibbonText("kTools_Options_General_Months");
                yearsLabel.StringValue = MyDocument.GetRibbonText("kTools_Options_General_Years");
                addSpaceCheck.Title = MyDocument.GetRibbonText("kTools_Options_General_AddSpace");

                timeoutLabel.StringValue = MyDocument.GetRibbonText("kCollaboration_Timeout");
                timeoutMinutesLabel.StringValue = MyDocument.GetRibbonText("kDate_2_Mins");

                //--> Project Info
                projectNameTextLabel.StringValue = MyDocument.GetRibbonText("kFRMODBC_CP_ProjectName");
                // Project info labels; the matching text fields are filled in AwakeFromNib from
                // ProjectHeader.
                managerTextLabel.StringValue = MyDocument.GetRibbonText("kFRMProperties_Manager");
                companyTextLabel.StringValue = MyDocument.GetRibbonText("kFRMProperties_Company");
                commentsTextLabel.StringValue = MyDocument.GetRibbonText("kFRMProperties_Comments");
                startDateLabel.StringValue = MyDocument.GetRibbonText("kFRMProperties_Startdate");

                //--> Schedule
                defAdditionalButton.Title = MyDocument.GetRibbonItemText("kTools_Options_DefineAdditionalCalendars", 15);

                // Schedule tab labels; the calendar combo items themselves come from the project
                // file in AwakeFromNib.
                projectCalendarLabel.StringValue = MyDocument.GetRibbonText("kFRMProperties_Calendar");
                weekStartsOnLabel.StringValue = MyDocument.GetRibbonText("kTools_Options_Calendar_WeekStarts");

                defaultStartTimeLabel.StringValue = MyDocument.GetRibbonText("kTools_Options_Calendar_DefaultStart");
                defaultEndTimeLabel.StringValue = MyDocument.GetRibbonText("kTools_Options_Calendar_DefaultEnd");

                hoursPerDayLabel.StringValue = MyDocument.GetRibbonText("kTools_Options_Calendar_HoursPerDay");
                hoursPerWeekLabel.StringValue = MyDocument.GetRibbonText("kTools_Options_Calendar_HoursPerWeek");
                daysPerMonthLabel.StringValue = MyDocument.GetRibbonText("kTools_Options_Calendar_DaysPerMonth");

                durationEnteredLabel.StringValue = MyDocument.GetRibbonText("kTools_Options_View_DurationIsEnteredIn");
                workEnteredLabel.StringValue = MyDocument.GetRibbonText("kTools_Options_View_WorkIsEnteredIn");
                defaultTaskTypeLabel.StringValue = MyDocument.GetRibbonText("kTools_Options_Schedule_TaskType");
                newTasksCreatedLabel.StringValue = MyDocument.GetRibbonText("kTools_Options_Schedule_TaskMode");

                currencyOptionsLabel.StringValue = MyDocument.GetRibbonText("kTools_Options_View_CurrencyOptions");
                symbolLabel.StringValue = MyDocument.GetRibbonText("kTools_Options_View_Symbol");
                placementLabel.StringValue = MyDocument.GetRibbonText("kTools_Options_View_Placement");
                decimalDigitsLabel.StringValue = MyDocument.GetRibbonText("kTools_Options_View_DecimalDigits");
                currencyLabel.StringValue = MyDocument.GetRibbonText("kTools_Options_View_CurrencyOptions");

                outlineOptionsLabel.StringValue = MyDocument.GetRibbonText("kTools_Options_View_OutlineOptions");
                showProjectSummaryTaskCheck.Title = MyDocument.GetRibbonText("kTools_Options_View_ShowProjectSummary");
                checkboxHideScheduleTimeOffHoliday.Title = MyDocument.GetRibbonText("kTeamScheduling_TimeOffAlert_Option");

                generalOptionsLabel.StringValue = MyDocument.GetRibbonText("kTools_Options_General_GeneralOptions");
                minutesAutoSaveLabel.StringValue = MyDocument.GetRibbonText("kDate_2_Mins");
                minutesAutoSaveCloseLabel.StringValue = MyDocument.GetRibbonText("kAutosaveAndClose_Minutes");
                autoSaveCheck.Title = MyDocument.GetRibbonText("kAutosave_Interval");
                autoSaveCloseCheck.Title = MyDocument.GetRibbonText("kAutosaveAndClose_Interval");
                globalSettingsCheck.Title = MyDocument.GetRibbonText("kGlobalSettings_Use");

                //--> Advanced
                generalOptionsAdvancedLabel.StringValue = MyDocument.GetRibbonText("kTools_Options_General_GeneralOptions");
                // CheckSizesForAutoSaveAndClose is called after autoSaveCloseCheck.Title and
                // minutesAutoSaveCloseLabel have been localized above, so it measures the
                // translated text rather than the loaded text.
                showHighlightCheck.Title = MyDocument.GetRibbonText("kTools_Options_General_ShowHighligh");
                CheckSizesForAutoSaveAndClose();

                indentNameCheck.Title = MyDocument.GetRibbonText("kTools_Options_View_IndentName");
                showOutlineSymbolCheck.Title = MyDocument.GetRibbonText("kTools_Options_View_ShowOutlineSymbol");
                showOutlineNumberCheck.Title = MyDocument.GetRibbonText("kTools_Options_View_ShowOutlineNumber");
                showSummaryTasksCheck.Title = MyDocument.GetRibbonText("kTools_Options_View_ShowSummaryTasks");

                recentlyUsedCheck.Title = MyDocument.GetRibbonText("kTools_Options_General_Recently");
                entriesLabel.StringValue = MyDocument.GetRibbonText("kTools_Options_General_Entries");

                labelDefaultWorkingDays.StringValue = MyDocument.GetRibbonText("kTools_Options_Schedule_DefaultWorkingDays");
                cbMon.Title = MyDocument.GetRibbonText("kDay_Monday");
                cbTue.Title = MyDocument.GetRibbonText("kDay_Tuesday");
                cbWed.Title = MyDocument.GetRibbonText("kDay_Wednesday");
                cbThu.Title = MyDocument.GetRibbonText("kDay_Thursday");
                cbFri.Title = MyDocument.GetRibbonText("kDay_Friday");
                cbSat.Title = MyDocument.GetRibbonText("kDay_Saturday");
                cbSun.Title = MyDocument.GetRibbonText("kDay_Sunday");
                checkSpellingCheckBox.Title = MyDocument.GetRibbonText("kTools_Options_Advanced_CheckSpelling");

                taskStatusMethodLabel.StringValue = MyDocument.GetRibbonText("kTask_Status_Method");
                // A colon is added here because the localized text is shared with places that show
                // it without one.
                maxCostFieldLabel.StringValue = MyDocument.GetRibbonText("kMax_Cost_Field") + ":";

                enableRiskManagementCheck.Title = MyDocument.GetRibbonText("kRiskMngEnableSystem");
                riskFieldLabel.StringValue = MyDocument.GetRibbonText("kRiskMngRiskField");

                //--> Tracking
                usageDataHelpUsImproveLabel.StringValue = string.Format(MyDocument.GetRibbonText("kTracking_HelpUsImprove"), AppDelegate.ApplicationName);
                // The help-us-improve text is a format string whose placeholder receives
                // AppDelegate.ApplicationName.
                usageDataErrorReportsCheck.Title = MyDocument.GetRibbonText("kTracking_ErrorReports");
                usageDataAnalyticsDataCheck.Title = MyDocument.GetRibbonText("kTracking_AnalyticsData");
                troubleshootingLabel.StringValue = MyDocument.GetRibbonText("kOptions_Troubleshooting");
                localLogsCheckBox.Title = MyDocument.GetRibbonText("kOptions_EnableLocalLogs");
                localLogsLabel.StringValue = MyDocument.GetRibbonText("kOptions_LocalLogsFile");
                localLogsBrowseButton.Title = MyDocument.GetRibbonText("kOptions_LocalLogsFileBrowse");
                recentlyUsedFoldersCheck.Title = MyDocument.GetRibbonText("kSaveAs_RecentFolderList");
                recentlyUsedFoldersEntriesLabel.StringValue = MyDocument.GetRibbonText("kSaveAs_Folders");
                showErixCheckBox.Title = MyDocument.GetRibbonText("kShow_Erix");

                //--> Schedule
                hideOverallocationAlertsCheck.Title = MyDocument.GetRibbonText("kResourceLeveling_HideAlerts");
                // Schedule checkboxes whose states are read from user defaults in AwakeFromNib.
                showMSCalendarCheckbox.Title = MyDocument.GetRibbonText("kShowMSCalendar");

            }
            else
            {
                defAdditionalButton.Title = "Define additional\ncalendars";
            }
            // These detail labels and the password texts are set for every language, including
            // English.
            usageDataErrorReportDetailsLabel.StringValue = MyDocument.GetRibbonText("kTracking_ErrorReportsDetails_NoAnon");
            usageDataAnalyticsDataDetailsLabel.StringValue = MyDocument.GetRibbonText("kTracking_AnalyticsDataDetails_NoAnon");
            mppPass_EncryptContentLabel.StringValue = MyDocument.GetRibbonText("kSaveOptions_GroupTitle");
            mppPass_PasswordLabel.StringValue = MyDocument.GetRibbonText("kSaveOptions_Password");
            // Replace removes the two-character sequence backslash-n as it appears in the
            // localized text, not real line breaks.
            mppPass_CautionLabel.StringValue = MyDocument.GetRibbonText("kProtectEditing_CautionMessage").Replace("\\n", "");

            protectPlanTabItem.Label = MyDocument.GetRibbonText("kProtectEditing_ProtectPlan");
            protectEditingLabel.StringValue = MyDocument.GetRibbonText("kProtectEditing_ProtectEditing");
            // The button title toggles between protect and unprotect according to whether the
            // project currently has any editing restriction.
            protectEditingButton.Title = _mppFile.RestrictionManager.AreAnyRestriction ? MyDocument.GetRibbonText("kProtectEditing_UnprotectEditing") : MyDocument.GetRibbonText("kProtectEditing_ProtectEditing");
            allowEditFieldsButton.Title =  MyDocument.GetRibbonText("kProtectEditing_AllowEdit");
            protectEditingDetailsLabel.StringValue = MyDocument.GetRibbonText("kProtectEditing_ProtectPlanDescription");
            protectWarningLabel.StringValue = MyDocument.GetRibbonText("kProtectEditing_MakeChange");

            // Weekday names and time unit forms are refreshed last, and SetLanguage runs at the
            // top of AwakeFromNib, so both are ready before the combo boxes are filled from them.
            InitializeWeekDaysValues();
            InitializeTimeUnits();
        }

        void CheckSizesForAutoSaveAndClose()
        {
            // The title is measured with the checkbox's own font so the width matches what the
            // button draws.
            NSMutableDictionary attributes = new NSMutableDictionary();
            attributes.Add(NSStringAttributeKey.Font, autoSaveCloseCheck.Font);
            CGSize textSize = NSStringDrawing.StringSize(autoSaveCloseCheck.Title, attributes);

            // The width is compared with the autoSaveCheck frame, and the layout below changes
            // only when the measured title is wider.
            if (textSize.Width > autoSaveCheck.Frame.Width)
            {
                // The checkbox gets 21 points beyond the text width. For example, with text 200
                // points wide the checkbox becomes 221 points wide.
                autoSaveCloseCheck.Frame = new CGRect(autoSaveCloseCheck.Frame.X, autoSaveCloseCheck.Frame.Y, textSize.Width + 21, textSize.Height);

                // The stepper starts 28 points past the text width, and the minutes label 5 points
                // after the stepper. For example, with the checkbox at X = 20, text 200 wide and a
                // stepper 60 wide, the stepper moves to X = 248 and the label to X = 313.
                autoSaveCloseStepper.Frame = new CGRect(autoSaveCloseCheck.Frame.X + textSize.Width + 28, autoSaveCloseStepper.Frame.Y, autoSaveCloseStepper.Frame.Width, autoSaveCloseStepper.Frame.Height);

                minutesAutoSaveCloseLabel.Frame = new CGRect(autoSaveCloseStepper.Frame.X + autoSaveCloseStepper.Frame.Width + 5, minutesAutoSaveCloseLabel.Frame.Y, minutesAutoSaveCloseLabel.Frame.Width, minutesAutoSaveCloseLabel.Frame.Height);
            }

            // The minutes label is measured with the checkbox font attributes and only ever grows
            // to fit; a shorter text never shrinks it.
            CGSize minuteLabelSize = NSStringDrawing.StringSize(minutesAutoSaveCloseLabel.StringValue, attributes);
            if (minuteLabelSize.Width > minutesAutoSaveCloseLabel.Frame.Width)
            {
                minutesAutoSaveCloseLabel.Frame = new CGRect(minutesAutoSaveCloseLabel.Frame.Location, minuteLabelSize);
            }
        }

        /// <summary>
        /// English fallbacks that InitializeWeekDaysValues overwrites. weekStartComboBox lists them
        /// Sunday first, so ProjectHeader.WeekStartDay is used directly as an index into that
        /// order.
        /// </summary>
        string m_Sunday = "Sunday";
        string m_Monday = "Monday";
        string m_Tuesday = "Tuesday";
        string m_Wednesday = "Wednesday";
        string m_Thursday = "Thursday";
        string m_Friday = "Friday";
        string m_Saturday = "Saturday";

        /// <summary>
        /// Each lookup indexes HPVDictionary without a ContainsKey check, so the language file is
        /// expected to hold all seven day keys.
        /// </summary>
        void InitializeWeekDaysValues()
        {
            m_Sunday = AppDelegate.lang.HPVDictionary["kDay_Sunday"].ToString();
            m_Monday = AppDelegate.lang.HPVDictionary["kDay_Monday"].ToString();
            m_Tuesday = AppDelegate.lang.HPVDictionary["kDay_Tuesday"].ToString();
            m_Wednesday = AppDelegate.lang.HPVDictionary["kDay_Wednesday"].ToString();
            m_Thursday = AppDelegate.lang.HPVDictionary["kDay_Thursday"].ToString();
            m_Friday = AppDelegate.lang.HPVDictionary["kDay_Friday"].ToString();
            m_Saturday = AppDelegate.lang.HPVDictionary["kDay_Saturday"].ToString();
        }

        /// <summary>
        /// Three abbreviation forms for each time unit. The combo index chosen for each unit is
        /// what the OK handler stores in Options.Edit.TimeUnits_*, so the list order defines the
        /// stored meaning.
        /// </summary>
        string[] m_TimeUnitsMinutes = { "m", "min", "minute"};
        string[] m_TimeUnitsHours = { "h", "hr", "hour" };
        string[] m_TimeUnitsDays = { "d", "dy", "day" };
        string[] m_TimeUnitsWeeks = { "w", "wk", "week" };
        string[] m_TimeUnitsMonths = { "mo", "mon", "month" };
        string[] m_TimeUnitsYears = { "y", "yr", "year" };

        void InitializeTimeUnits()
        {
            // The arrays are rebuilt from the English forms on every call, so an earlier call that
            // shortened a list does not carry over.
            m_TimeUnitsMinutes = new string[] { "m", "min", "minute" };
            m_TimeUnitsHours = new string[] { "h", "hr", "hour" };
            m_TimeUnitsDays = new string[] { "d", "dy", "day" };
            m_TimeUnitsWeeks = new string[] { "w", "wk", "week" };
            m_TimeUnitsMonths = new string[] { "mo", "mon", "month" };
            m_TimeUnitsYears = new string[] { "y", "yr", "year" };

            // For each position i from 0 to 2, the key "kDate_" + i + suffix replaces that form.
            // For example, with i = 1 the key "kDate_1_Hr" replaces m_TimeUnitsHours[1].
            for (int i = 0; i <= 2; i++)
            {
                if (AppDelegate.lang.HPVDictionary.ContainsKey("kDate_" + i + "_Min"))
                {
                    m_TimeUnitsMinutes[i] = AppDelegate.lang.HPVDictionary["kDate_" + i + "_Min"].ToString();
                }
                else
                {
                    // A missing key replaces the list with its first two entries, so that unit's
                    // combo offers only two forms. SetTimeUnitsSelectedIndex then falls back to
                    // its default index when the stored one is past the end.
                    m_TimeUnitsMinutes = new string[] { m_TimeUnitsMinutes[0], m_TimeUnitsMinutes[1] };
                }

                if (AppDelegate.lang.HPVDictionary.ContainsKey("kDate_" + i + "_Hr"))
                {
                    m_TimeUnitsHours[i] = AppDelegate.lang.HPVDictionary["kDate_" + i + "_Hr"].ToString();
                }
                else
                {
                    m_TimeUnitsHours = new string[] { m_TimeUnitsHours[0], m_TimeUnitsHours[1] };
                }

                if (AppDelegate.lang.HPVDictionary.ContainsKey("kDate_" + i + "_Day"))
                {
                    m_TimeUnitsDays[i] = AppDelegate.lang.HPVDictionary["kDate_" + i + "_Day"].ToString();
                }
                else
                {
                    m_TimeUnitsDays = new string[] { m_TimeUnitsDays[0], m_TimeUnitsDays[1] };
                }

                if (AppDelegate.lang.HPVDictionary.ContainsKey("kDate_" + i + "_Wk"))
                {
                    m_TimeUnitsWeeks[i] = AppDelegate.lang.HPVDictionary["kDate_" + i + "_Wk"].ToString();
                }
                else
                {
                    m_TimeUnitsWeeks = new string[] { m_TimeUnitsWeeks[0], m_TimeUnitsWeeks[1] };
                }

                if (AppDelegate.lang.HPVDictionary.ContainsKey("kDate_" + i + "_Mon"))
                {
                    m_TimeUnitsMonths[i] = AppDelegate.lang.HPVDictionary["kDate_" + i + "_Mon"].ToString();
                }
                else
                {
                    m_TimeUnitsMonths = new string[] { m_TimeUnitsMonths[0], m_TimeUnitsMonths[1] };
                }

                if (AppDelegate.lang.HPVDictionary.ContainsKey("kDate_" + i + "_Yr"))
                {
                    m_TimeUnitsYears[i] = AppDelegate.lang.HPVDictionary["kDate_" + i + "_Yr"].ToString();
                }
                else
                {
                    m_TimeUnitsYears = new string[] { m_TimeUnitsYears[0], m_TimeUnitsYears[1] };
                }
            }
        }

        void SetSelectedLanguage()
        {
            // Every language file in the app's Languages folder is scanned again on each OK to map
            // the displayed language name back to its file.
            DirectoryInfo di = new DirectoryInfo(ValdeTra.Mpp.MPPFile.AppPath + "/Languages");
            FileInfo[] rgFiles = di.GetFiles();
            XmlDocument xmlDoc = new XmlDocument();
            string langName;

            // languageWasChanged is based only on the display name differing from
            // AppDelegate.lang.Language, independent of whether a default gets written below.
            if (languageComboBox.StringValue != AppDelegate.lang.Language)
            {
                this.languageWasChanged = true;
            }

            for (int i = 0; i < rgFiles.Length; i++)
            {
                // Only non-empty files with an .xml extension (any letter case) are loaded. The
                // one XmlDocument is reused, and each Load replaces its previous content.
                if (rgFiles[i].Extension.ToLower() == ".xml" && rgFiles[i].Length > 0)
                {
                    xmlDoc.Load(rgFiles[i].FullName);
                    langName = xmlDoc.SelectSingleNode("//Root/Info/LangName").InnerText;
                    // A match is found by the long LangName text shown in the combo. When that
                    // file's short name differs from the running language, its long LangName is
                    // written to the "language" default.
                    if (languageComboBox.StringValue == langName)
                    {
                        string slangName = xmlDoc.SelectSingleNode("//Root/Info/SLangName").InnerText;

                        if (xmlDoc.SelectSingleNode("//Root/Info/SLangName").InnerText != AppDelegate.lang.ShortLanguage)
                        {
                            string newLanguage = xmlDoc.SelectSingleNode("//Root/Info/LangName").InnerText;

                            NSUserDefaults.StandardUserDefaults.SetString(newLanguage, "language");
                        }
                    }
                }
            }
        }

        private bool CheckTextAlreadyUsed()
        {
            // Every task custom field value is cast to CustomField and compared by exact,
            // case-sensitive name with MaxCostString. The first match returns true.
            foreach (KeyValuePair<object, object> kvp in _mppFile.Task_Custom_Fields)
            {
                if (((CustomField)kvp.Value).Name.Equals(MaxCostString))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Static so other code can build the same labels from any file. The list order follows
        /// CostColumns, which keeps index i tied to TASK_COST(i + 1).
        /// </summary>
        public static List<string> GetMaxCostItemsList(MPPFile file)
        {
            List<string> items = new List<string>();
            foreach (var colId in CostColumns)
            {
                // First throws InvalidOperationException if the file has no column title with that
                // ID, so every CostColumns ID has to exist in ColumnsTaskTitle.
                var column = file.ColumnsTaskTitle.First(c => c.ID == colId);
                // Renamed columns show as custom name plus the base name, for example "Budget (
                // Cost5 )". Other columns use their ToString text.
                items.Add(column.HasCustom ? column.CustomName + " ( " + column.Name + " )" : column.ToString());
            }
            return items;
        }

        /// <summary>
        /// Renames task cost custom fields only when no other custom field already holds the max
        /// cost name, or when this dialog found one in the list (OldMaxCostCustomField &gt;= 0). The
        /// rename happens only for the deadline and max cost method (index 1). The previous field
        /// loses its name before the new field takes it.
        /// </summary>
        private void SetMaxCostFieldOnOkPress()
        {
            if (!CheckTextAlreadyUsed() || OldMaxCostCustomField >= 0)
            {
                if (taskStatusMethodComboBox.SelectedIndex == 1)
                {
                    if (OldMaxCostCustomField >= 0)
                    {
                        // The old field's title comes from the list position found when the window
                        // loaded; position 2, for example, gives "TASK_COST3". It is cleared
                        // before the new name is set, so if old and new are the same field, the
                        // field still ends up named.
                        var oldMaxCostField = _mppFile.Column_Titles.GetFieldIDByTitle(ClassType.Task, TaskCostString + (OldMaxCostCustomField + 1));
                        ((CustomField)_mppFile.Task_Custom_Fields[oldMaxCostField]).Name = "";
                    }
                    // The new field comes from the combo position, for example index 4 gives
                    // "TASK_COST5", and it takes the localized max cost name.
                    var newMaxCostCustomField = _mppFile.Column_Titles.GetFieldIDByTitle(ClassType.Task, TaskCostString + (maxCostFieldComboBox.SelectedIndex + 1));
                    ((CustomField)_mppFile.Task_Custom_Fields[newMaxCostCustomField]).Name = MaxCostString;

                    // Passing true makes the status method update run even when the method index
                    // did not change, so a new max cost field alone still updates the model and
                    // rebuilds the status table.
                    UpdateProjectTaskStatusMethodOnOkPress(true);
                }
            }
        }

        private void ManageUIBelowTaskMethod(bool hideMaxCost)
        {
            // One assignment hides or shows both the label and the combo, so they never differ in
            // visibility.
            maxCostFieldLabel.Hidden = maxCostFieldComboBox.Hidden = hideMaxCost;

            // The working-day block moves by fixed amounts: the label sits at 40 or 15, Monday to
            // Thursday at 49 or 25, and Friday to Sunday at 30 or 7, depending on whether the max
            // cost row is hidden. Only Y changes; X and size are kept.
            labelDefaultWorkingDays.Frame = new CGRect(new CGPoint(labelDefaultWorkingDays.Frame.X, hideMaxCost ? 40 : 15), labelDefaultWorkingDays.Frame.Size);
            cbMon.Frame = new CGRect(new CGPoint(cbMon.Frame.X, hideMaxCost ? 49 : 25), cbMon.Frame.Size);
            cbTue.Frame = new CGRect(new CGPoint(cbTue.Frame.X, hideMaxCost ? 49 : 25), cbTue.Frame.Size);
            cbWed.Frame = new CGRect(new CGPoint(cbWed.Frame.X, hideMaxCost ? 49 : 25), cbWed.Frame.Size);
            cbThu.Frame = new CGRect(new CGPoint(cbThu.Frame.X, hideMaxCost ? 49 : 25), cbThu.Frame.Size);
            cbFri.Frame = new CGRect(new CGPoint(cbFri.Frame.X, hideMaxCost ? 30 : 7),  cbFri.Frame.Size);
            cbSat.Frame = new CGRect(new CGPoint(cbSat.Frame.X, hideMaxCost ? 30 : 7), cbSat.Frame.Size);
            cbSun.Frame = new CGRect(new CGPoint(cbSun.Frame.X, hideMaxCost ? 30 : 7), cbSun.Frame.Size);
        }
        
        public void InitializeProjectTaskStatusMethod()
        {
            // The file's boolean is mapped to index 1 for deadline and max cost, else 0. Storing
            // it in TaskStatusMethodIndex sets the baseline that the OK handler compares against.
            TaskStatusMethodIndex = _mppFile.ProjectTaskStatusMethod.IsDeadlineAndMaxCostAsTaskMethod ? 1 : 0;
            taskStatusMethodComboBox.SelectItem(TaskStatusMethodIndex);
        }

        public void UpdateProjectTaskStatusMethodOnOkPress(bool updatedMaxCostCustomField = false)
        {
            int selectedTaskMethod = (int)taskStatusMethodComboBox.SelectedIndex;
            // Work happens only when the selection differs from the stored baseline or the caller
            // forces it after renaming the max cost field.
            if (TaskStatusMethodIndex != selectedTaskMethod || updatedMaxCostCustomField)
            {
                // Switching to method 0 clears the name of the field recorded as the max cost
                // field, using the old MaxCostCustomFieldId before SetTaskStatusMethod replaces
                // the model.
                if(selectedTaskMethod == 0)
                {
                    ((CustomField)_mppFile.Task_Custom_Fields[_mppFile.ProjectTaskStatusMethod.MaxCostCustomFieldId]).Name = "";
                }
                // The baseline is updated first, so the second call made later in the OK handler
                // finds no difference and does nothing.
                TaskStatusMethodIndex = selectedTaskMethod;
                // MaxCostFieldId is stored 1-based from the combo even for method 0, and
                // StatusTableId is carried over from the current model unchanged.
                _mppFile.ProjectTaskStatusMethod.SetTaskStatusMethod(new TaskStatusMethodModel()
                {
                    TaskStatusMethodType = selectedTaskMethod == 0 ? ProjectTaskStatusMethod.StatusDateAndPercentCompleteAsTaskMethod : ProjectTaskStatusMethod.DeadlineAndMaxCostAsTaskMethod,
                    MaxCostFieldId = (int)(maxCostFieldComboBox.SelectedIndex + 1),
                    StatusTableId = _mppFile.ProjectTaskStatusMethod.StatusTableId
                });
                // Column titles are recomputed before the status table is initialized again under
                // its current name, so the table is built after the renamed fields are in place.
                _mppFile.SetColumnsTitle();
                _mppFile.InitStatusTable(_mppFile.GetStatusTableName(), false);
            }
        }

        private void ManageMaxCostDependingTaskMethod(bool hide)
        {
            // The list is rebuilt from the file each time so custom names shown in the combo are
            // current.
            var maxCostItems = GetMaxCostItemsList(_mppFile);
            maxCostFieldComboBox.items = maxCostItems;
            // FindIndex uses Contains, so a label such as "<max cost name> ( Cost3 )" matches, and
            // the result is that item's position, or -1 when no label contains the name.
            // SetMaxCostFieldOnOkPress uses it to find the field to clear.
            OldMaxCostCustomField = maxCostItems.FindIndex(x => x.Contains(MaxCostString));
            // With the row hidden, item 8 is selected; otherwise the stored 1-based MaxCostFieldId
            // minus one is used, so a stored 3 selects item 2.
            maxCostFieldComboBox.SelectItem(hide ? 8 : _mppFile.ProjectTaskStatusMethod.MaxCostFieldId - 1);

            ManageUIBelowTaskMethod(hide);
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // SetLanguage runs first because it fills the weekday names and time unit lists that
            // the combos below read.
            this.SetLanguage();
            // The delegate can veto selection of the risk management tab; see
            // NSTabOptionsDelegate.
            tabView.Delegate = new NSTabOptionsDelegate();


            // The risk tab is selected here without going through the delegate's check.
            if (_selectedTab == Tab.RISK_MANAGEMENT)
            {
                tabView.Select(riskManagementTabItem);
            }

            List<string> itemsDates = new List<string>();
            int x = 0;
            int selected = 0;
            // The date formats are listed in the order of OrderList.Values, and x counts the
            // position. For example, if Default equals the third value, selected becomes 2. On OK,
            // GetID maps the selected position back to an ID.
            foreach (int place in _mppFile.OptionsViewDate.OrderList.Values)
            {
                var text = _mppFile.OptionsViewDate.GetDate(_mppFile.OptionsViewDate.DateTemplate, place, _mppFile);
                itemsDates.Add(text);
                if (place == _mppFile.OptionsViewDate.Default)
                {
                    selected = x;
                }

                x++;
            }

            dateFormatComboBox.items = itemsDates;
            dateFormatComboBox.SelectItem(selected);

            // The default indices passed here (1, or 2 for days) are used when the stored unit
            // index is outside the list, for example after InitializeTimeUnits shortened a list.
            minutesComboBox.items = m_TimeUnitsMinutes.ToList();
            SetTimeUnitsSelectedIndex(minutesComboBox, _mppFile.Options.Edit.TimeUnits_Minutes, 1);

            hoursComboBox.items = m_TimeUnitsHours.ToList();
            SetTimeUnitsSelectedIndex(hoursComboBox, _mppFile.Options.Edit.TimeUnits_Hours, 1);

            daysComboBox.items = m_TimeUnitsDays.ToList();
            SetTimeUnitsSelectedIndex(daysComboBox, _mppFile.Options.Edit.TimeUnits_Days, 2);

            weeksComboBox.items = m_TimeUnitsWeeks.ToList();
            SetTimeUnitsSelectedIndex(weeksComboBox, _mppFile.Options.Edit.TimeUnits_Weeks, 1);

            monthsComboBox.items = m_TimeUnitsMonths.ToList();
            SetTimeUnitsSelectedIndex(monthsComboBox, _mppFile.Options.Edit.TimeUnits_Months, 1);

            yearsComboBox.items = m_TimeUnitsYears.ToList();
            SetTimeUnitsSelectedIndex(yearsComboBox, _mppFile.Options.Edit.TimeUnits_Years, 1);

            addSpaceCheck.State = _mppFile.Options.Edit.TimeUnits_AddSpaceBeforeLabel ? NSCellStateValue.On : NSCellStateValue.Off;

            //Calendar tab;
            projectCalendarComboBox.items = MPPFieldEditor.getStringValuesForEnumerableMPPType(_mppFile, Mpp.MPPFieldType.MPXCalendar, 0);

            // The calendar combo is filled from the file's calendar names. IndexOf gives -1 when
            // the header's calendar is not among them, and if selecting throws, the first calendar
            // is selected instead.
            try
            {
                projectCalendarComboBox.SelectItem(projectCalendarComboBox.items.IndexOf(_mppFile.ProjectHeader.Calendar));
            }
            catch
            {
                projectCalendarComboBox.SelectItem(0);
            }

            // The description is set once here and again whenever the calendar combo is activated.
            this.RefreshCalendarDescription();

            weekStartComboBox.items = new List<string>()
            {
                m_Sunday, m_Monday, m_Tuesday, m_Wednesday, m_Thursday, m_Friday, m_Saturday
            };

            // WeekStartDay is used as an index into the Sunday-first list built just above.
            weekStartComboBox.SelectItem(_mppFile.ProjectHeader.WeekStartDay);

            // The five unit names are in the order that the OK handler casts back to
            // TimeUnitsEnum, so this list order has to match that enum's numeric order for the
            // load and save to agree.
            durationComboBox.items = new List<string>()
            {
                AppDelegate.lang.HPVDictionary["kDate_2_Mins"].ToString(), 
                AppDelegate.lang.HPVDictionary["kDate_2_Hrs"].ToString(), 
                AppDelegate.lang.HPVDictionary["kDate_2_Days"].ToString(), 
                AppDelegate.lang.HPVDictionary["kDate_2_Wks"].ToString(), 
                AppDelegate.lang.HPVDictionary["kDate_2_Mons"].ToString()
            };

            durationComboBox.SelectItem((int)_mppFile.Options.Schedule.DurationTypeUnits);

            workComboBox.items = new List<string>()
            {
                AppDelegate.lang.HPVDictionary["kDate_2_Mins"].ToString(),
                AppDelegate.lang.HPVDictionary["kDate_2_Hrs"].ToString(),
                AppDelegate.lang.HPVDictionary["kDate_2_Days"].ToString(),
                AppDelegate.lang.HPVDictionary["kDate_2_Wks"].ToString(),
                AppDelegate.lang.HPVDictionary["kDate_2_Mons"].ToString()
            };

            workComboBox.SelectItem((int)_mppFile.Options.Schedule.WorkTypeUnits);

            // Same rule as the unit combos: the index is cast to and from MPPTaskTypeEnum, so the
            // list order fixes the meaning.
            taskTypeComboBox.items = new List<string>
            {
                AppDelegate.lang.ValueForKey("kTaskType_units"),
                AppDelegate.lang.ValueForKey("kTaskType_duration"),
                AppDelegate.lang.ValueForKey("kTaskType_work")
            };

            taskTypeComboBox.SelectItem((int)_mppFile.DefaultSettings.DefaultTaskType);

            // The index is cast to and from MPPTaskModeEnum.
            taskModeComboBox.items = new List<string>
            {
                AppDelegate.lang.ValueForKey("kTaskMode_Auto"),
                AppDelegate.lang.ValueForKey("kTaskMode_Manually")
            };

            // Day numbers run 1 = Sunday to 7 = Saturday in these calls, the same numbering the OK
            // handler uses with SetWorkingDay. The calendar is read through document.mppFile
            // rather than _mppFile.
            if (document.mppFile != null)
            {
                MPXCalendar calendarDays = document.mppFile.GetProjectCalendar();
                cbSun.State = calendarDays.isWorkingDay(1) ? NSCellStateValue.On : NSCellStateValue.Off;
                cbMon.State = calendarDays.isWorkingDay(2) ? NSCellStateValue.On : NSCellStateValue.Off;
                cbTue.State = calendarDays.isWorkingDay(3) ? NSCellStateValue.On : NSCellStateValue.Off;
                cbWed.State = calendarDays.isWorkingDay(4) ? NSCellStateValue.On : NSCellStateValue.Off;
                cbThu.State = calendarDays.isWorkingDay(5) ? NSCellStateValue.On : NSCellStateValue.Off;
                cbFri.State = calendarDays.isWorkingDay(6) ? NSCellStateValue.On : NSCellStateValue.Off;
                cbSat.State = calendarDays.isWorkingDay(7) ? NSCellStateValue.On : NSCellStateValue.Off;
            }

            int indexOfTaskMode = _mppFile == null ? 0 : (int)_mppFile.DefaultSettings.DefaultTaskMode;
            taskModeComboBox.SelectItem(indexOfTaskMode);

            taskStatusMethodComboBox.items = new List<string>()
            {
                AppDelegate.lang.ValueForKey("kPComplete_Statusdate"),
                AppDelegate.lang.ValueForKey("kDeadline_Maxcost")
            };

            // The baseline is set before the combo gets its handler, so loading the selection does
            // not count as a change.
            InitializeProjectTaskStatusMethod();
            if (_mppFile.IsDashboardFile)
            {
                taskStatusMethodComboBox.Enabled = false;
            }
            else
            {
                // On files that are not dashboards, changing the method shows or hides the max
                // cost row at once; index 0 hides it.
                taskStatusMethodComboBox.SelectionChanged += (object sender, EventArgs e) =>
                {
                    ManageUIBelowTaskMethod(taskStatusMethodComboBox.SelectedIndex == 0);
                };
            }

            // The max cost list, the previous max cost position and the layout are set once at
            // load, whatever the method.
            ManageMaxCostDependingTaskMethod(taskStatusMethodComboBox.SelectedIndex == 0);
            
            // Times are shown with the current culture's short time pattern, and the OK handler
            // parses them back with DateTime.TryParse under the same culture.
            startTimeTextField.StringValue = _mppFile.DateTimeSettings.DefaultStartTimeAsDate.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
            endTimeTextField.StringValue = _mppFile.DateTimeSettings.DefaultEndTimeAsDate.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);

            // A stored value of zero or less is shown as 8 hours; for example, 0 displays as 8.
            // The stepper allows 0 to 24 in steps of 1.
            decimal hoursPerDayValue = (decimal)_mppFile.DefaultSettings.DefaultHoursInDay > 0 ? (decimal)_mppFile.DefaultSettings.DefaultHoursInDay : 8;
            hoursPerDayEditor.mppData = new TextFieldWithStepper.StepperModel { Min = 0, Max = 24, Increment = 1, Value = (double)hoursPerDayValue, SpaceBeforeSuffix = false };
            hoursPerDayEditor.mppDataType = MPPFieldType.MPPNumber;
            hoursPerDayEditor.parentFile = _mppFile;
            hoursPerDayEditor.SetText(hoursPerDayEditor.mppData.ToString());
            hoursPerDayEditor.IsPlaceHolderShown = false;

            // Zero or less is shown as 40. The range is 0 to 168 hours per week.
            decimal hourPerWeekValue = (decimal)_mppFile.DefaultSettings.DefaultHoursInWeek > 0 ? (decimal)_mppFile.DefaultSettings.DefaultHoursInWeek : 40;
            hoursPerWeekEditor.mppData = new TextFieldWithStepper.StepperModel { Min = 0, Max = 168, Increment = 1, Value = (double)hourPerWeekValue, SpaceBeforeSuffix = false };
            hoursPerWeekEditor.mppDataType = MPPFieldType.MPPNumber;
            hoursPerWeekEditor.parentFile = _mppFile;
            hoursPerWeekEditor.SetText(hoursPerWeekEditor.mppData.ToString());
            hoursPerWeekEditor.IsPlaceHolderShown = false;

            // The stored value is cast to int before the check, so 20.5 displays as 20, and
            // anything that truncates to zero or less displays as 20.
            int daysPerMonthValue = ((int)_mppFile.DefaultSettings.DefaultDaysPerMonth) > 0 ? (int)_mppFile.DefaultSettings.DefaultDaysPerMonth : 20;
            daysPerMonthEditor.mppData = new TextFieldWithStepper.StepperModel { Min = 0, Max = 100, Increment = 1, Value = daysPerMonthValue, SpaceBeforeSuffix = false };
            daysPerMonthEditor.mppDataType = MPPFieldType.MPPNumber;
            daysPerMonthEditor.parentFile = _mppFile;
            daysPerMonthEditor.SetText(daysPerMonthEditor.mppData.ToString());
            daysPerMonthEditor.IsPlaceHolderShown = false;

            //Schedule
            decimalDigitsEditor.mppData = new TextFieldWithStepper.StepperModel { Min = 0, Max = 2, Increment = 1, Value = _mppFile.CurrencySettings.CurrencyDigits, SpaceBeforeSuffix = false }; //Number
            // The decimal digits stepper allows 0 to 2, the same range the OK handler clamps to.
            decimalDigitsEditor.mppDataType = MPPFieldType.MPPNumber;
            decimalDigitsEditor.parentFile = _mppFile;
            decimalDigitsEditor.SetText(decimalDigitsEditor.mppData.ToString());
            decimalDigitsEditor.IsPlaceHolderShown = false;
    
            symbolTextField.StringValue = _mppFile.CurrencySettings.CurrencySymbol;
            // The placement list is rebuilt from the current symbol before the stored position (0
            // to 3) is selected, so the selection indexes the new items.
            SetCurrencyPlacement(_mppFile.CurrencySettings.CurrencySymbol);

            placementComboBox.SelectItem(_mppFile.CurrencySettings.SymbolPosition);

            // The stored currency is selected by matching its name against the list from
            // CurrencySettings.CURRENCIES.
            currencyComboBox.items = CurrencySettings.CURRENCIES.ToList();
            currencyComboBox.SelectItem(currencyComboBox.items.IndexOf(_mppFile.CurrencySettings.getCurrencyName()));

            // IntForKey returns 0 for an absent key, which is turned into 30 minutes below.
            int autoSaveMinutes = (int)NSUserDefaults.StandardUserDefaults.IntForKey("AutoSaveMinutes");
            bool autoSaveDisabledByUser = NSUserDefaults.StandardUserDefaults.BoolForKey("AutoSaveDisabledByUser");
            // Autosave shows as on unless the user explicitly turned it off, because BoolForKey
            // returns false for an absent key.
            autoSaveCheck.State = autoSaveDisabledByUser ? NSCellStateValue.Off : NSCellStateValue.On;
            // The default stores the negated setting, so an absent "NotHighLight" key shows the
            // highlight option as on.
            showHighlightCheck.State = !NSUserDefaults.StandardUserDefaults.BoolForKey("NotHighLight") ? NSCellStateValue.On : NSCellStateValue.Off;
            hideOverallocationAlertsCheck.State = NSUserDefaults.StandardUserDefaults.BoolForKey("HideOverallocation") ? NSCellStateValue.On : NSCellStateValue.Off;
            checkboxHideScheduleTimeOffHoliday.State = NSUserDefaults.StandardUserDefaults.BoolForKey("HideScheduleDuringTimeOffHoliday") ? NSCellStateValue.On : NSCellStateValue.Off;

            // The time-off option is hidden when the app cannot use team scheduling; the OK
            // handler still saves its state.
            if (!AlveTra.Global.app.CanUseTeamScheduling())
            {
                checkboxHideScheduleTimeOffHoliday.Hidden = true;
            }

            // Clicking records that the user toggled autosave and enables the minutes stepper only
            // while the box is checked.
            autoSaveCheck.Activated += (object sender, EventArgs e) =>
            {
                _checkWasChanged = true;

                if (autoSaveCheck.State == NSCellStateValue.On)
                {
                    autoSaveStepper.Enabled = true;
                }
                else
                {
                    autoSaveStepper.Enabled = false;
                }
            };

            int autoSaveStepperValue = autoSaveMinutes == 0 ? 30 : autoSaveMinutes;
            // Minutes run from 5 to 99999 in steps of 5, and a stored 0 shows as 30.
            autoSaveStepper.mppData = new TextFieldWithStepper.StepperModel { Min = 5, Max = 99999, Increment = 5, Value = autoSaveStepperValue, SpaceBeforeSuffix = false };
            autoSaveStepper.mppDataType = MPPFieldType.MPPNumber;
            autoSaveStepper.parentFile = _mppFile;
            autoSaveStepper.SetText(autoSaveStepperValue.ToString());
            autoSaveStepper.IsPlaceHolderShown = false;

            // The stepper's enabled state is set from the loaded checkbox, because the handler
            // above runs only on later clicks.
            if (autoSaveCheck.State == NSCellStateValue.On)
            {
                autoSaveStepper.Enabled = true;
            }
            else
            {
                autoSaveStepper.Enabled = false;
            }

            //AutoSave and close
            int autoSaveCloseMinutes = (int)NSUserDefaults.StandardUserDefaults.IntForKey("AutoSaveCloseMinutes");
            // Autosave-and-close is off unless the user enabled it, the reverse of plain autosave
            // above.
            bool autoSaveCloseEnabledByUser = NSUserDefaults.StandardUserDefaults.BoolForKey("AutoSaveCloseEnabledByUser");
            autoSaveCloseCheck.State = autoSaveCloseEnabledByUser ? NSCellStateValue.On : NSCellStateValue.Off;

            // Clicking records the toggle and enables the close stepper only while the box is
            // checked.
            autoSaveCloseCheck.Activated += (object sender, EventArgs e) =>
            {
                _autoSaveCloseCheckWasChanged = true;
                if (autoSaveCloseCheck.State == NSCellStateValue.On)
                {
                    autoSaveCloseStepper.Enabled = true;
                }
                else
                {
                    autoSaveCloseStepper.Enabled = false;
                }
            };

            // The stepper model takes the stored minutes as they are, while the text shown turns a
            // stored 0 into 60. The range is 5 to 180 in steps of 5.
            autoSaveCloseStepper.mppData = new TextFieldWithStepper.StepperModel { Min = 5, Max = 180, Increment = 5, Value = autoSaveCloseMinutes, SpaceBeforeSuffix = false };
            autoSaveCloseStepper.mppDataType = MPPFieldType.MPPNumber;
            autoSaveCloseStepper.parentFile = _mppFile;

            int autoSaveCloseStepperValue = autoSaveCloseMinutes == 0 ? 60 : autoSaveCloseMinutes;

            autoSaveCloseStepper.SetText(autoSaveCloseStepperValue.ToString());
            autoSaveCloseStepper.IsPlaceHolderShown = false;

            // The enabled state mirrors the loaded checkbox for the same reason as the autosave
            // stepper.
            if (autoSaveCloseCheck.State == NSCellStateValue.On)
            {
                autoSaveCloseStepper.Enabled = true;
            }
            else
            {
                autoSaveCloseStepper.Enabled = false;
            }

            // The global settings checkbox reflects a plain default; whether it is enabled is
            // decided near the end of this method.
            bool globalSettingsEnabledByUser = NSUserDefaults.StandardUserDefaults.BoolForKey("GlobalSettingsEnabledByUser");
            globalSettingsCheck.State = globalSettingsEnabledByUser ? NSCellStateValue.On : NSCellStateValue.Off;

            // The calendar checkbox baseline is read here and compared on OK.
            _initialShowMSCalendarValue = NSUserDefaults.StandardUserDefaults.BoolForKey("ShowMSCalendarEnabledByUser");
            showMSCalendarCheckbox.State = _initialShowMSCalendarValue ? NSCellStateValue.On : NSCellStateValue.Off;
            // The start date editor wraps the header's start date in an MPPDate so the editor
            // formats it for this file.
            startDate.mppData = new MPPDate(_mppFile, _mppFile.ProjectHeader.StartDate);
            startDate.mppDataType = MPPFieldType.MPPDate;
            startDate.parentFile = _mppFile;
            startDate.SetText(startDate.mppData.ToString());
            startDate.IsPlaceHolderShown = false;

            // ProjectTab is set from the name of the task with unique ID 0 before the project name
            // field is filled, so the field shows that task's name. This write happens at load,
            // whether or not OK is pressed later.
            if (_mppFile != null)
            {
                ValdeTra.Mpp.Task myTask = _mppFile.getTaskByUniqueID(0);
                _mppFile.ProjectHeader.ProjectTab = myTask.Name;
            }

            companyTextBox.StringValue = _mppFile.ProjectHeader.Company ?? "";
            managerTextBox.StringValue = _mppFile.ProjectHeader.Manager ?? "";
            projectNameTextBox.StringValue = _mppFile.ProjectHeader.ProjectTab ?? "";
            // InsertText adds the notes at the text view's insertion point; a null NotesText
            // inserts an empty string.
            commentsTextView.InsertText((NSString)((_mppFile.getTaskByUniqueID(0).NotesText == null) ? "" : _mppFile.getTaskByUniqueID(0).NotesText));

            SetupLanguageComboBox();

            showProjectSummaryTaskCheck.State = _mppFile.ProjectHeader.ShowProjectSummaryTask ? NSCellStateValue.On : NSCellStateValue.Off;

            // Both handlers go through the document-level callbacks and refresh the description;
            // neither writes any project value.
            defAdditionalButton.Activated += (object sender, EventArgs e) =>
            {
                ShowAdditionalCalendars?.Invoke(true);
            };

            projectCalendarComboBox.Activated += (object sender, EventArgs e) =>
            {
                this.RefreshCalendarDescription();
            };
            // Picking a currency takes its symbol from currencyNames by the displayed name,
            // rebuilds the placement list for that symbol, and selects the current placement index
            // again so the choice carries over to the new items.
            currencyComboBox.SelectionChanged += (object sender, EventArgs e) =>
            {
                symbolTextField.StringValue = currencyNames[currencyComboBox.items[(int)currencyComboBox.SelectedIndex]];
                SetCurrencyPlacement(symbolTextField.StringValue);
                placementComboBox.SelectItem(placementComboBox.SelectedIndex);
            };
            
            // With no file, outline numbers show as off and the other three options show as on.
            showOutlineNumberCheck.State = (_mppFile == null) || !_mppFile.ProjectHeader.ShowOutlineNumber ? NSCellStateValue.Off : NSCellStateValue.On;
            showOutlineSymbolCheck.State = (_mppFile == null) || _mppFile.ProjectHeader.ShowOutlineSymbol ? NSCellStateValue.On : NSCellStateValue.Off;
            showSummaryTasksCheck.State = (_mppFile == null) || _mppFile.ProjectHeader.ShowSummaryTasks ? NSCellStateValue.On : NSCellStateValue.Off;
            indentNameCheck.State = (_mppFile == null) || _mppFile.ProjectHeader.IndentName ? NSCellStateValue.On : NSCellStateValue.Off;

            // The default stores the negated setting, so an absent key shows spell checking as on.
            checkSpellingCheckBox.State = !NSUserDefaults.StandardUserDefaults.BoolForKey("SpellCheckWasDisabledByUser") ? NSCellStateValue.On : NSCellStateValue.Off;
            showErixCheckBox.State = !AppDelegate.IsErixHidden ? NSCellStateValue.On : NSCellStateValue.Off;

            bool useRecentlyUsedFileListValueSetByUser;
            try
            {
                // The try/catch blocks fall back to "never changed" and "enabled" if reading the
                // defaults throws.
                useRecentlyUsedFileListValueSetByUser = NSUserDefaults.StandardUserDefaults.BoolForKey("UseRecentlyUsedFileListChangedByUser");
            }
            catch
            {
                useRecentlyUsedFileListValueSetByUser = false;
            }

            try
            {
                initialUseRecentlyUsedFileList = NSUserDefaults.StandardUserDefaults.BoolForKey("UseRecentlyUsedFileList");
            }
            catch
            {
                initialUseRecentlyUsedFileList = true;
            }

            // Until the user has changed the setting once, the recent files box shows as checked
            // whatever the stored value.
            if (!useRecentlyUsedFileListValueSetByUser)
            {
                recentlyUsedCheck.State = NSCellStateValue.On;
            }
            else
            {
                recentlyUsedCheck.State = initialUseRecentlyUsedFileList ? NSCellStateValue.On : NSCellStateValue.Off;
            }

            // Checking the box sets the count to 9; unchecking sets it to 0.
            recentlyUsedCheck.Activated += (object sender, EventArgs e) =>
            {
                recentlyUsedStepper.StringValue = recentlyUsedCheck.State == NSCellStateValue.On ? "9" : "0";
            };
                
            int howManyFiles;
            try
            {
                howManyFiles = (int)NSUserDefaults.StandardUserDefaults.IntForKey("RecentlyFileNumber");

                // Stored counts outside 0 to 9 become 9, and a stored 0 becomes 9 while the user
                // has never changed the setting. For example, 0 stays 0 only after the user
                // changed it, and 12 always becomes 9.
                if (howManyFiles > 9 || howManyFiles < 0 || (howManyFiles == 0 && !useRecentlyUsedFileListValueSetByUser))
                {
                    howManyFiles = 9;
                }
            }
            catch
            {
                howManyFiles = 9;
            }

            recentlyUsedStepper.Data = new TextFieldWithStepper.StepperModel { Min = 0, Max = 9, Increment = 1, Value = howManyFiles, SpaceBeforeSuffix = false };
            // Stepper clicks keep the checkbox in step with the count: 0 unchecks it and any other
            // value checks it.
            recentlyUsedStepper.StepperWasChanged += SetRecentlyUsedListCheck;

            recentlyUsedStepper.OnKeyUp += (obj) =>
            {
                try
                {
                    // Typed values outside 0 to 9 show an alert and reset to 9. Non-numeric text
                    // makes int.Parse throw, and the empty catch ignores it, leaving the text as
                    // typed.
                    if (int.Parse(recentlyUsedStepper.StringValue) > 9 || int.Parse(recentlyUsedStepper.StringValue) < 0)
                    {
                        NSAlert alert = new NSAlert
                        {
                            MessageText = MyDocument.GetRibbonText("kRecentList_MaxValue_Message"),
                        };
                        alert.RunModal();
                        recentlyUsedStepper.StringValue = "9";
                    }
                    else
                    {
                        SetRecentlyUsedListCheck();
                    }
                }
                catch (Exception)
                {

                }
            };

            //Recently Used Folders
            bool useRUListFoldersValueSetByUser;
            try
            {
                // The recent folders settings repeat the recent files logic with their own default
                // keys.
                useRUListFoldersValueSetByUser = NSUserDefaults.StandardUserDefaults.BoolForKey("UseRecentlyUsedFolderListChangedByUser");
            }
            catch
            {
                useRUListFoldersValueSetByUser = false;
            }

            try
            {
                initialUseRecentlyUsedFolderList = NSUserDefaults.StandardUserDefaults.BoolForKey("UseRecentlyUsedFolderList");
            }
            catch
            {
                initialUseRecentlyUsedFolderList = true;
            }

            if (!useRUListFoldersValueSetByUser)
            {
                recentlyUsedFoldersCheck.State = NSCellStateValue.On;
            }
            else
            {
                recentlyUsedFoldersCheck.State = initialUseRecentlyUsedFolderList ? NSCellStateValue.On : NSCellStateValue.Off;
            }

            recentlyUsedFoldersCheck.Activated += (object sender, EventArgs e) =>
            {
                recentlyUsedFoldersStepper.StringValue = recentlyUsedFoldersCheck.State == NSCellStateValue.On ? "9" : "0";
            };

            int howManyFolders;
            try
            {
                howManyFolders = (int)NSUserDefaults.StandardUserDefaults.IntForKey("RecentlyFolderNumber");

                // Same clamp as for files: outside 0 to 9, or 0 when never changed by the user,
                // gives 9.
                if (howManyFolders > 9 || howManyFolders < 0 || (howManyFolders == 0 && !useRUListFoldersValueSetByUser))
                {
                    howManyFolders = 9;
                }
            }
            catch
            {
                howManyFolders = 9;
            }
            recentlyUsedFoldersStepper.Data = new TextFieldWithStepper.StepperModel { Min = 0, Max = 9, Increment = 1, Value = howManyFolders, SpaceBeforeSuffix = false };
            // Folder stepper changes update the folder checkbox the same way.
            recentlyUsedFoldersStepper.StepperWasChanged += SetRecentlyUsedFolderListCheck;

            recentlyUsedFoldersStepper.OnKeyUp += (obj) =>
            {
                try
                {
                    // Same typed-input check as the files stepper, resetting to 9 on out-of-range
                    // input.
                    if (int.Parse(recentlyUsedFoldersStepper.StringValue) > 9 || int.Parse(recentlyUsedFoldersStepper.StringValue) < 0)
                    {
                        NSAlert alert = new NSAlert
                        {
                            MessageText = MyDocument.GetRibbonText("kRecentList_MaxValue_Message"),
                        };
                        alert.RunModal();
                        recentlyUsedFoldersStepper.StringValue = "9";
                    }
                    else
                    {
                        SetRecentlyUsedFolderListCheck();
                    }
                }
                catch (Exception)
                {

                }
            };

            int rTcTimeout;
            try
            {
                // IntForKey gives 0 for an absent key. The fallback of 5 applies only if the read
                // throws; the clamp below turns 0 into 5 as well.
                rTcTimeout = (int)NSUserDefaults.StandardUserDefaults.IntForKey("rTcTimeout");
            }
            catch
            {
                rTcTimeout = 5;
            }

            // The stored timeout is clamped to 5 through 120 minutes, so 0 shows as 5 and 200 as
            // 120.
            rTcTimeoutStepper.Data = new TextFieldWithStepper.StepperModel { Min = 5, Max = 120, Increment = 1, Value = Math.Min(Math.Max(rTcTimeout, 5), 120) };

            rTcTimeoutStepper.OnKeyUp += (obj) =>
            {
                try
                {
                    // Typing checks only the upper bound, resetting anything above 120 to 120. The
                    // lower bound is enforced only by the clamp on OK.
                    if (int.Parse(rTcTimeoutStepper.StringValue) > 120)
                    {
                        NSAlert alert = new NSAlert
                        {
                            MessageText = MyDocument.GetRibbonText("kCollaboration_Timeout_Message"),
                        };
                        alert.RunModal();
                        rTcTimeoutStepper.StringValue = "120";
                    }
                }
                catch (Exception)
                {

                }
            };

            //Risk Management
            if (AppDelegate.HPPMode)
            {
                // Outside HPPMode, the risk controls stay unwired and the checkbox is forced off.
                // This also keeps the OK handler's enable branch from running.
                SetRiskManagementTabComponents();
            }
            else
            {
                enableRiskManagementCheck.State = NSCellStateValue.Off;
            }

            //Tracking tab
            usageDataErrorReportsCheck.State = AppDelegate.TrackingErrorsEnabled ? NSCellStateValue.On : NSCellStateValue.Off;
            // The tracking checkboxes reflect the app's current flags; the OK handler compares
            // them against the same flags.
            usageDataAnalyticsDataCheck.State = AppDelegate.TrackingEventsEnabled ? NSCellStateValue.On : NSCellStateValue.Off;

            // The button opens the privacy page through MacUtils.OpenUrl.
            usageDataPrivcyPolicyButton.Activated += (sender, e) => {
                MacUtils.OpenUrl("https://www.vendor.example/privacy/");
            };

            if (!_hasUsageDataTab)
            {
                // The tab is removed through its own TabView, so it cannot be selected.
                usageDataTabItem.TabView.Remove(usageDataTabItem);
            }

            if (_hasUsageDataTab && !_hasAnalytics)
            {
                // Without analytics, the analytics checkbox, its details label and the first NSBox
                // among its sibling views are removed from their superview.
                NSView previousLabelSubView = usageDataAnalyticsDataCheck.Superview?.Subviews.FirstOrDefault(v => v is NSBox);
                previousLabelSubView?.RemoveFromSuperview();
                usageDataAnalyticsDataCheck.RemoveFromSuperview();
                usageDataAnalyticsDataDetailsLabel.RemoveFromSuperview();
            }

            localLogsCheckBox.State = AppDelegate.EnableLocalLogs ? NSCellStateValue.On : NSCellStateValue.Off;
            // The log path controls are enabled only while local logging is checked; the handler
            // further down keeps this in step with clicks.
            localLogsLabel.Enabled = localLogsCheckBox.State == NSCellStateValue.On;
            localLogsPathTextField.Enabled = localLogsCheckBox.State == NSCellStateValue.On;
            localLogsBrowseButton.Enabled = localLogsCheckBox.State == NSCellStateValue.On;
            localLogsPathTextField.StringValue = AppDelegate.LocalLogsFilePath;

            // A missing file or password shows as an empty field. The formatter governs what can
            // be typed.
            mppPass_PasswordTextField.StringValue = _mppFile?.PasswordProtection ?? string.Empty;
            mppPass_PasswordTextField.Formatter = new MppPasswordTextFormatter();

            // When the localized title does not fit the button's frame exactly, the title is also
            // set as the tooltip so the full text can still be read.
            if (protectEditingButton.FittingSize.Width != protectEditingButton.Frame.Width)
            {
                protectEditingButton.ToolTip = protectEditingButton.Title;
            }

            if (allowEditFieldsButton.FittingSize.Width != allowEditFieldsButton.Frame.Width)
            {
                allowEditFieldsButton.ToolTip = allowEditFieldsButton.Title;
            }

            // The options window closes first, then the document opens its protect editing dialog.
            protectEditingButton.Activated += (sender, e) =>
            {
                this.Close();
                document.ShowProtectEditingDialog(true);
            };

            // The window closes only when the project has no restrictions; the allow-edit dialog
            // opens in both cases.
            allowEditFieldsButton.Activated += (sender, e) =>
            {
                if (!_mppFile.RestrictionManager.AreAnyRestriction)
                {
                    this.Close();
                }
                document.ShowAllowEditFieldsDialog(true);
            };

            okButton.Activated += (sender, e) =>
            {
                // Password handling runs first, and its early returns leave the window open with
                // nothing else saved. A change needs the two values to differ and at least one to
                // be non-empty, so a null stored password with an empty field is skipped.
                if (_mppFile != null)
                {
                    string lastPassword = _mppFile.PasswordProtection;
                    string newPassword = mppPass_PasswordTextField.StringValue;

                    if (newPassword != lastPassword)
                    {
                        if (!string.IsNullOrEmpty(newPassword) || !string.IsNullOrEmpty(lastPassword))
                        {
                            if (string.IsNullOrEmpty(newPassword))
                            {
                                // Clearing the password needs confirmation. Any answer other than
                                // Yes puts the stored password back in the field and stops the OK.
                                var removePasswordDialog = new RemovePasswordDialog();
                                var removePasswordDialogResult = removePasswordDialog.ShowDialog();
                                if (removePasswordDialogResult == RemovePasswordDialog.Results.Yes)
                                {
                                    _mppFile.PasswordProtection = null;
                                }
                                else
                                {
                                    mppPass_PasswordTextField.StringValue = _mppFile.PasswordProtection;

                                    return;
                                }
                            }
                            else
                            {
                                // A new password has to be confirmed in the save options dialog. A
                                // non-Ok result, or a confirmed password different from the typed
                                // one, stops the OK; the mismatch also shows a critical alert.
                                var saveOptionsController = new SaveOptionsDialog(_mppFile, true);
                                saveOptionsController.ShowDialog();
                                if (saveOptionsController.Result != SaveOptionsDialog.Results.Ok) return;
                                if (saveOptionsController.Password != newPassword)
                                {
                                    NSAlert alert = new NSAlert
                                    {
                                        MessageText = MyDocument.GetRibbonText("kProtectEditing_ConfirmationPasswordIncorrect"),
                                        AlertStyle = NSAlertStyle.Critical
                                    };
                                    alert.RunModal();

                                    return;
                                }
                                _mppFile.PasswordProtection = newPassword;
                            }
                        }
                    }
                }

                // Moving first responder to the content view ends any editing in progress, so the
                // StringValue reads below see the text just typed.
                Window.MakeFirstResponder(Window.ContentView);
                
                // The combo position is mapped back to a format ID, which is stored in the project
                // and also in the app-wide "dateFormat" default.
                _mppFile.OptionsViewDate.Default = _mppFile.OptionsViewDate.GetID((int)dateFormatComboBox.SelectedIndex);
                NSUserDefaults.StandardUserDefaults.SetInt(_mppFile.OptionsViewDate.Default, "dateFormat");

                // Combo indices are stored as they are; their meaning is the order of the unit
                // forms built by InitializeTimeUnits.
                _mppFile.Options.Edit.TimeUnits_Minutes = (int)minutesComboBox.SelectedIndex;
                _mppFile.Options.Edit.TimeUnits_Hours = (int)hoursComboBox.SelectedIndex;
                _mppFile.Options.Edit.TimeUnits_Days = (int)daysComboBox.SelectedIndex;
                _mppFile.Options.Edit.TimeUnits_Weeks = (int)weeksComboBox.SelectedIndex;
                _mppFile.Options.Edit.TimeUnits_Months = (int)monthsComboBox.SelectedIndex;
                _mppFile.Options.Edit.TimeUnits_Years = (int)yearsComboBox.SelectedIndex;
                _mppFile.Options.Edit.TimeUnits_AddSpaceBeforeLabel = addSpaceCheck.State == NSCellStateValue.On ? true : false;

                // The calendar change is logged with the old and new names before the header is
                // overwritten, so the old name is still available.
                if (_mppFile.ProjectHeader.Calendar != projectCalendarComboBox.StringValue)
                {
                    _mppFile.UserActivityHistory.AddChangeProjectCalendarActivity(_mppFile.ProjectHeader.Calendar, projectCalendarComboBox.StringValue);
                }

                _mppFile.ProjectHeader.Calendar = projectCalendarComboBox.StringValue;

                // An empty or non-numeric digits field keeps the current value. A number is
                // clamped to 0 to 2, so "5" becomes 2 and "-1" becomes 0.
                int currencyDigitsValue = -1;
                if (!string.IsNullOrEmpty(decimalDigitsEditor.StringValue) && int.TryParse(decimalDigitsEditor.StringValue, out currencyDigitsValue))
                {
                    currencyDigitsValue = Math.Clamp(currencyDigitsValue, 0, 2);
                }
                else
                {
                    currencyDigitsValue = _mppFile.CurrencySettings.CurrencyDigits;
                }

                // The old symbol is kept so UpdateCurrencyFormat can tell what to replace after
                // the new symbol is stored.
                string previousCurrencySymbol = _mppFile.CurrencySettings.CurrencySymbol;
                _mppFile.CurrencySettings.CurrencyDigits = currencyDigitsValue;
                _mppFile.CurrencySettings.CurrencySymbol = symbolTextField.StringValue;
                _mppFile.CurrencySettings.SymbolPosition = (int)placementComboBox.SelectedIndex;
                // The currency is stored as its index in the currency list, not as its name.
                _mppFile.CurrencySettings.CurrencyName = (int)currencyComboBox.SelectedIndex;

                _mppFile.UpdateCurrencyFormat(previousCurrencySymbol);
                _mppFile.ProjectHeader.ShowProjectSummaryTask = showProjectSummaryTaskCheck.State == NSCellStateValue.On ? true : false;
                _mppFile.ProjectHeader.IndentName = indentNameCheck.State == NSCellStateValue.On;
                _mppFile.ProjectHeader.ShowOutlineNumber = showOutlineNumberCheck.State == NSCellStateValue.On;
                _mppFile.ProjectHeader.ShowOutlineSymbol = showOutlineSymbolCheck.State == NSCellStateValue.On;
                _mppFile.ProjectHeader.ShowSummaryTasks = showSummaryTasksCheck.State == NSCellStateValue.On;

                // The document's own outline number and summary task checkboxes are set to match,
                // so they agree with the options just saved.
                document.outlineNumberCheckbox.State = showOutlineNumberCheck.State;
                document.projectSummaryTaskCheckbox.State = showProjectSummaryTaskCheck.State;

                // The "ChangedByUser" flag is raised only when the box differs from its loaded
                // value. Nothing here ever sets it back to false.
                if (initialUseRecentlyUsedFileList != (recentlyUsedCheck.State == NSCellStateValue.On))
                {
                    NSUserDefaults.StandardUserDefaults.SetBool(true, "UseRecentlyUsedFileListChangedByUser");
                }

                if (initialUseRecentlyUsedFolderList != (recentlyUsedFoldersCheck.State == NSCellStateValue.On))
                {
                    NSUserDefaults.StandardUserDefaults.SetBool(true, "UseRecentlyUsedFolderListChangedByUser");
                }

                // The visibility flag is read before the defaults are written, so it can be
                // compared with a second read after them.
                bool previousErixAdShown = !AppDelegate.IsErixHidden;

                NSUserDefaults.StandardUserDefaults.SetBool(recentlyUsedCheck.State == NSCellStateValue.On, "UseRecentlyUsedFileList");
                // The count is stored only when the stepper text parses; otherwise the previous
                // count stays.
                if (int.TryParse(recentlyUsedStepper.StringValue, out int recentFilesNumber))
                {
                    NSUserDefaults.StandardUserDefaults.SetInt(recentFilesNumber, "RecentlyFileNumber");
                }

                NSUserDefaults.StandardUserDefaults.SetBool(recentlyUsedFoldersCheck.State == NSCellStateValue.On, "UseRecentlyUsedFolderList");
                if (int.TryParse(recentlyUsedFoldersStepper.StringValue, out int recentFoldersNumber))
                {
                    NSUserDefaults.StandardUserDefaults.SetInt(recentFoldersNumber, "RecentlyFolderNumber");
                }

                // The stepper model's value is clamped to 5 through 120 before it is stored.
                NSUserDefaults.StandardUserDefaults.SetInt(Math.Min(Math.Max(int.Parse(rTcTimeoutStepper.Data.ToString()), 5), 120), "rTcTimeout");

                //SPELL CHECK
                NSUserDefaults.StandardUserDefaults.SetBool(!(checkSpellingCheckBox.State == NSCellStateValue.On), "SpellCheckWasDisabledByUser");

                //ERIX
                NSUserDefaults.StandardUserDefaults.SetBool(true, "HideErixSetByUser");
                // The "set by user" flag is written as true on every OK, even when the checkbox
                // was not changed; the visibility default stores the negated checkbox.
                NSUserDefaults.StandardUserDefaults.SetBool(!(showErixCheckBox.State == NSCellStateValue.On), "HideErixButton");

                //GLOBAL SETTINGS
                NSUserDefaults.StandardUserDefaults.SetBool(globalSettingsCheck.State == NSCellStateValue.On, "GlobalSettingsEnabledByUser");

              
                // Only a change from the loaded value is acted on. Turning it on tracks an event
                // and switches to the view named by kView_Calendar; turning it off switches to the
                // one named by kView_EnhancedCalendar. Both then rebuild the left side views.
                bool shouldShowMSCalendar = showMSCalendarCheckbox.State == NSCellStateValue.On;
                if ((_initialShowMSCalendarValue != shouldShowMSCalendar))
                {
                    NSUserDefaults.StandardUserDefaults.SetBool(shouldShowMSCalendar, "ShowMSCalendarEnabledByUser");

                    if (shouldShowMSCalendar)
                    {
                        HTrack.TrackEvent(HTrack.Events.HPM_EC_CheckMSCalendar);
                        document.SwitchToView(_mppFile.Lang.ValueForKey("kView_Calendar"), false, Tracking.SwitchViewTrigger.OPTIONS);
                    }
                    else
                    {
                        document.SwitchToView(_mppFile.Lang.ValueForKey("kView_EnhancedCalendar"), false, Tracking.SwitchViewTrigger.OPTIONS);
                    }

                    document.InitLeftSideViews(true);
                }

                // If the flag changed and the result is hidden, the chat ad manager is dismissed;
                // a change to visible needs no action here.
                bool currentErixAdShown = !AppDelegate.IsErixHidden;
                if (previousErixAdShown != currentErixAdShown)
                {

                    if (AppDelegate.IsErixHidden)
                    {
                        ChatWithErixAdManager.Instance.Dismiss(false);
                    }
                }

                // The changed flags are computed before the new units are assigned and later
                // passed to UpdateUnits.
                var durationUnits = (TimeUnitsEnum)(int)durationComboBox.SelectedIndex;
                var durationChanged = (_mppFile.Options.Schedule.DurationTypeUnits != durationUnits);
                _mppFile.Options.Schedule.DurationTypeUnits = durationUnits;

                var workUnits = (TimeUnitsEnum)(int)workComboBox.SelectedIndex;
                var workChanged = (_mppFile.Options.Schedule.WorkTypeUnits != workUnits);
                _mppFile.Options.Schedule.WorkTypeUnits = workUnits;

                // Indices are cast straight to the enums, following the list order built in
                // AwakeFromNib.
                _mppFile.DefaultSettings.DefaultTaskType = (MPPTaskTypeEnum)(int)taskTypeComboBox.SelectedIndex;
                _mppFile.DefaultSettings.DefaultTaskMode = (MPPTaskModeEnum)(int)taskModeComboBox.SelectedIndex;
                // Only the time of day is kept: new DateTime(TimeOfDay.Ticks) puts that time on
                // DateTime's first calendar day. Text that does not parse leaves the stored time
                // unchanged.
                if (DateTime.TryParse(startTimeTextField.StringValue, out DateTime startTimeFormatted))
                {
                    _mppFile.DateTimeSettings.setDefaultStartTime = new DateTime(startTimeFormatted.TimeOfDay.Ticks);
                }
                if (DateTime.TryParse(endTimeTextField.StringValue, out DateTime endTimeFormatted))
                {
                    _mppFile.DateTimeSettings.setDefaultEndTime = new DateTime(endTimeFormatted.TimeOfDay.Ticks);
                }

                // The comparison uses the values stored before they are overwritten below.
                // CommonConvertToSingle accepts a comma as the decimal mark, so "7,5" compares as
                // 7.5.
                bool workingDayChanged = !(_mppFile.DefaultSettings.DefaultHoursInDay == CommonConvertToSingle(hoursPerDayEditor.StringValue)
                    && _mppFile.DefaultSettings.DefaultHoursInWeek == CommonConvertToSingle(hoursPerWeekEditor.StringValue)
                    && _mppFile.DefaultSettings.DefaultDaysPerMonth == CommonConvertToSingle(daysPerMonthEditor.StringValue));

                // The week start goes into the header and into every view that has a timescale, so
                // all timescales agree.
                _mppFile.ProjectHeader.WeekStartDay = (int)weekStartComboBox.SelectedIndex;

                foreach (ViewData view in _mppFile.Views.Values)
                {
                    if (view != null && view.Timescale != null)
                    {
                        view.Timescale.WeekStart = (int)weekStartComboBox.SelectedIndex;
                    }
                }
                // end set Calendar tab

                _mppFile.DefaultSettings.DefaultHoursInDay = CommonConvertToSingle(hoursPerDayEditor.StringValue);
                // UpdateUnits runs only after all three default values and both unit types have
                // been stored, so it sees the final settings.
                _mppFile.DefaultSettings.DefaultHoursInWeek = CommonConvertToSingle(hoursPerWeekEditor.StringValue);
                _mppFile.DefaultSettings.DefaultDaysPerMonth = CommonConvertToSingle(daysPerMonthEditor.StringValue);

                _mppFile.UpdateUnits(durationChanged, workChanged, workingDayChanged);

                // The language is resolved after the project values, and only records a default;
                // the restart notice comes at the end.
                this.SetSelectedLanguage();

                //set Project Info
                _mppFile.ProjectHeader.Company = companyTextBox.StringValue;
                // Company and manager are written back as typed, including empty strings.
                _mppFile.ProjectHeader.Manager = managerTextBox.StringValue;

                // The start date is derived from the editor's date value and text through
                // MacUtils, and any change is logged before the header is overwritten.
                DateTime projectStartDate = MacUtils.SetCorrectProjectStartDate((DateTime)startDate.DateValue, _mppFile, startDate.StringValue);

                if (_mppFile.ProjectHeader.StartDate != projectStartDate)
                {
                    _mppFile.UserActivityHistory.AddSetStartDateActivity(_mppFile.ProjectHeader.StartDate, projectStartDate);
                }
                _mppFile.ProjectHeader.StartDate = projectStartDate;

                // The project name and comments go both to the header and to the task with unique
                // ID 0, whose notes are stored as RTF and as plain text.
                _mppFile.ProjectHeader.ProjectTab = projectNameTextBox.StringValue;
                _mppFile.ProjectHeader.Comments = commentsTextView.Value;

                ValdeTra.Mpp.Task myTask = _mppFile.getTaskByUniqueID(0);
                myTask.Name = _mppFile.ProjectHeader.ProjectTab;
                myTask.Notes = _mppFile.GetNotesRTF(commentsTextView.Value);
                myTask.NotesText = commentsTextView.Value;
                //end set Project Info Tab

                SetMaxCostFieldOnOkPress();

                // After SetMaxCostFieldOnOkPress has applied the method, the baseline already
                // equals the selection, so this call acts only when the method changed without a
                // max cost rename.
                UpdateProjectTaskStatusMethodOnOkPress();

                //adjust week days
                MPXCalendar projectCalendar = _mppFile.GetProjectCalendar();
                // Each weekday is written only when its checkbox differs from the calendar, using
                // 1 = Sunday to 7 = Saturday as at load.
                if (projectCalendar.isWorkingDay(2) != (cbMon.State == NSCellStateValue.On))
                {
                    projectCalendar.SetWorkingDay(2, (cbMon.State == NSCellStateValue.On), true);
                }
                if (projectCalendar.isWorkingDay(3) != (cbTue.State == NSCellStateValue.On))
                {
                    projectCalendar.SetWorkingDay(3, (cbTue.State == NSCellStateValue.On), true);
                }
                if (projectCalendar.isWorkingDay(4) != (cbWed.State == NSCellStateValue.On))
                {
                    projectCalendar.SetWorkingDay(4, (cbWed.State == NSCellStateValue.On), true);
                }
                if (projectCalendar.isWorkingDay(5) != (cbThu.State == NSCellStateValue.On))
                {
                    projectCalendar.SetWorkingDay(5, (cbThu.State == NSCellStateValue.On), true);
                }
                if (projectCalendar.isWorkingDay(6) != (cbFri.State == NSCellStateValue.On))
                {
                    projectCalendar.SetWorkingDay(6, (cbFri.State == NSCellStateValue.On), true);
                }
                if (projectCalendar.isWorkingDay(7) != (cbSat.State == NSCellStateValue.On))
                {
                    projectCalendar.SetWorkingDay(7, (cbSat.State == NSCellStateValue.On), true);
                }
                if (projectCalendar.isWorkingDay(1) != (cbSun.State == NSCellStateValue.On))
                {
                    projectCalendar.SetWorkingDay(1, (cbSun.State == NSCellStateValue.On), true);
                }
                //end adjust week days

                if (AppDelegate.HPPMode)
                {
                    // Autosave settings are written only in HPPMode, and any exception is
                    // swallowed. A non-numeric minutes text, for example, makes Convert.ToInt32
                    // throw and skips the rest of this block, including the autosave-and-close
                    // part.
                    try
                    {
                        if (autoSaveCheck.State == NSCellStateValue.On)
                        {
                            NSUserDefaults.StandardUserDefaults.SetInt(Convert.ToInt32(autoSaveStepper.StringValue), "AutoSaveMinutes");
                            NSUserDefaults.StandardUserDefaults.SetBool(false, "AutoSaveDisabledByUser");
                        }
                        else
                        {
                            // An unchecked box writes "disabled" and 0 minutes only when the user
                            // actually toggled it during this session.
                            if (_checkWasChanged)
                            {
                                NSUserDefaults.StandardUserDefaults.SetBool(true, "AutoSaveDisabledByUser");
                                NSUserDefaults.StandardUserDefaults.SetInt(0, "AutoSaveMinutes");
                            }
                        }
                        // SetAutosave is called after the defaults are written, so it applies the
                        // new values.
                        GlobalMac.SetAutosave();

                        //SetAutoSaveAndClose
                        if (autoSaveCloseCheck.State == NSCellStateValue.On)
                        {
                            NSUserDefaults.StandardUserDefaults.SetInt(Convert.ToInt32(autoSaveCloseStepper.StringValue), "AutoSaveCloseMinutes");
                            NSUserDefaults.StandardUserDefaults.SetBool(true, "AutoSaveCloseEnabledByUser");
                        }
                        else
                        {
                            if (_autoSaveCloseCheckWasChanged)
                            {
                                NSUserDefaults.StandardUserDefaults.SetBool(false, "AutoSaveCloseEnabledByUser");
                            }
                        }

                        // A stored close interval of 0 forces autosave-and-close off, even if the
                        // checkbox was on.
                        if (NSUserDefaults.StandardUserDefaults.IntForKey("AutoSaveCloseMinutes") == 0)
                        {
                            NSUserDefaults.StandardUserDefaults.SetBool(false, "AutoSaveCloseEnabledByUser");
                        }
                        GlobalMac.SetAutosaveAndClose();

                    }
                    catch
                    {

                    }
                }

                //Advanced tab
                if (showHighlightCheck.State == NSCellStateValue.On)
                {
                    // The highlight default is stored negated, and AppSettings.ShowHighlight is
                    // then read back from that default.
                    NSUserDefaults.StandardUserDefaults.SetBool(false, "NotHighLight");
                }
                else
                {
                    NSUserDefaults.StandardUserDefaults.SetBool(true, "NotHighLight");
                }

                AlveTra.Global.app.AppSettings.ShowHighlight = !NSUserDefaults.StandardUserDefaults.BoolForKey("NotHighLight");

                if (hideOverallocationAlertsCheck.State == NSCellStateValue.On)
                {
                    // The two alert options are written to defaults, then copied into AppSettings
                    // from those defaults.
                    NSUserDefaults.StandardUserDefaults.SetBool(true, "HideOverallocation");
                }
                else
                {
                    NSUserDefaults.StandardUserDefaults.SetBool(false, "HideOverallocation");
                }

                if (checkboxHideScheduleTimeOffHoliday.State == NSCellStateValue.On)
                {
                    NSUserDefaults.StandardUserDefaults.SetBool(true, "HideScheduleDuringTimeOffHoliday");
                }
                else
                {
                    NSUserDefaults.StandardUserDefaults.SetBool(false, "HideScheduleDuringTimeOffHoliday");
                }

                AlveTra.Global.app.AppSettings.HideOverallocationAlerts = NSUserDefaults.StandardUserDefaults.BoolForKey("HideOverallocation");
                AlveTra.Global.app.AppSettings.HideScheduleDuringTimeOffHoliday = NSUserDefaults.StandardUserDefaults.BoolForKey("HideScheduleDuringTimeOffHoliday");

                // Risk Management 
                bool forceRiskViewUpdate = false;
                // Enabling applies only when the file had risk management off. It uses the field
                // at the combo position, refreshes the document buttons, switches to the risk view
                // and forces the risk level update below. Outside HPPMode the checkbox was forced
                // off at load, so this branch is not reached there.
                if (enableRiskManagementCheck.State == NSCellStateValue.On && !_mppFile.RiskManagement.Enabled)
                {
                    forceRiskViewUpdate = true;
                    _mppFile.RiskManagement.Enable(_outlineColumns[riskFieldComboBox.SelectedIndex]);
                    document.RefreshEnableDisableButtons();
                    document.SwitchToView(_mppFile.Lang.ValueForKey("kRiskMngRiskView"), false, Tracking.SwitchViewTrigger.OPTIONS);
                }
                else if (AppDelegate.HPPMode && enableRiskManagementCheck.State != NSCellStateValue.On && _mppFile.RiskManagement.Enabled)
                {
                    // Disabling returns the document to the file's default view.
                    _mppFile.RiskManagement.Disable();
                    document.SwitchToView(_mppFile.DefaultViewName, false, Tracking.SwitchViewTrigger.OPTIONS);
                }
                if (AppDelegate.HPPMode && _mppFile.RiskManagement.Enabled)
                {
                    // The risk levels are rewritten from the grid's non-empty rows, and the risk
                    // field is changed only when the selection differs from the current one.
                    _mppFile.RiskManagement.UpdateRiskLevels(GetRiskGridData(), forceRiskViewUpdate);

                    var selectedFieldId = _outlineColumns[riskFieldComboBox.SelectedIndex];
                    if (selectedFieldId != _mppFile.RiskManagement.RiskFieldId)
                    {
                        _mppFile.RiskManagement.SetRiskField(selectedFieldId);
                    }
                }

                // Changes to tracking also raise the restart notice that is shown for a language
                // change.
                bool showLanguageNotification = false;
                if (_hasUsageDataTab)
                {
                    //Tracking tab
                    bool wasErrorTrackingEnabled = usageDataErrorReportsCheck.State == NSCellStateValue.On;
                    // Turning error reports off also stops crash tracking at once; turning them on
                    // only updates the flag.
                    if (wasErrorTrackingEnabled != AppDelegate.TrackingErrorsEnabled)
                    {
                        AppDelegate.TrackingErrorsEnabled = wasErrorTrackingEnabled;
                        showLanguageNotification = true;

                        if (!wasErrorTrackingEnabled)
                        {
                            Tracking.SetCrashesTrackingEnabled(false);
                        }
                    }

                    if (_hasAnalytics)
                    {
                        // The analytics flag follows the same pattern. HTrack is always set to the
                        // resulting flag while the analytics option is present.
                        bool wasEventTrackingEnabled = usageDataAnalyticsDataCheck.State == NSCellStateValue.On;
                        if (wasEventTrackingEnabled != AppDelegate.TrackingEventsEnabled)
                        {
                            AppDelegate.TrackingEventsEnabled = wasEventTrackingEnabled;
                            showLanguageNotification = true;

                            if (!wasEventTrackingEnabled)
                            {
                                Tracking.SetEventsTrackingEnabled(false);
                            }
                        }

                        HTrack.SetEnabled(AppDelegate.TrackingEventsEnabled);

                        // The local log settings are written only inside the analytics branch, so
                        // without analytics they are not saved. The path is stored only while
                        // logging is on, but SetEnableLocalLogs always receives the field text.
                        if ((localLogsCheckBox.State == NSCellStateValue.On) != AppDelegate.EnableLocalLogs || localLogsPathTextField.StringValue != AppDelegate.LocalLogsFilePath)
                        {
                            AppDelegate.EnableLocalLogs = localLogsCheckBox.State == NSCellStateValue.On;
                            if (localLogsCheckBox.State == NSCellStateValue.On)
                            {
                                AppDelegate.LocalLogsFilePath = localLogsPathTextField.StringValue;
                            }
                            Tracking.SetEnableLocalLogs(localLogsCheckBox.State == NSCellStateValue.On, localLogsPathTextField.StringValue);
                        }
                    }
                }

                ((AppDelegate)NSApplication.SharedApplication.Delegate).RefreshRecentFoldersMenu();
                // The recent folders menu and the chat button are refreshed after the defaults
                // they depend on were written.
                document.DisplayErixButton(true);
                
                // The callback runs before Close, while the window is still open.
                this.OkButtonWasPressed?.Invoke();

                this.Close();

                // The notice is shown after Close, so the options window is already gone when it
                // appears.
                if (this.languageWasChanged || showLanguageNotification)
                {
                    NSAlert alert = new NSAlert
                    {
                        MessageText = AppDelegate.lang.ValueForKey("kLanguage_Restart"),
                        AlertStyle = NSAlertStyle.Informational
                    };
                    alert.RunModal();
                }
            };

            cancelButton.Activated += (sender, e) =>
            {
                // Cancel writes nothing back, though ProjectTab was already set from the first
                // task's name during loading.
                this.Close();
            };

            helpBtn.Activated += (sender, e) =>
            {
                // The help link depends on the selected tab's label: advanced, risk management, or
                // the general project options link for any other tab.
                string url = SolroTro.Funks.ExternalFunkLinkBuilder.GetLink(ExternalFunkLink.project_options);
                if (tabView.Selected.Label == advancedTabItem.Label)
                {
                    url = SolroTro.Funks.ExternalFunkLinkBuilder.GetLink(ExternalFunkLink.advanced_options);
                }
                else if (tabView.Selected.Label == riskManagementTabItem.Label)
                {
                    url = SolroTro.Funks.ExternalFunkLinkBuilder.GetLink(ExternalFunkLink.risk_management_settings_options);
                }

                MacUtils.OpenUrl(url);
            };

            localLogsCheckBox.Activated += (sender, e) =>
            {
                // The three log path controls are enabled together with the checkbox.
                localLogsLabel.Enabled = localLogsCheckBox.State == NSCellStateValue.On;
                localLogsPathTextField.Enabled = localLogsCheckBox.State == NSCellStateValue.On;
                localLogsBrowseButton.Enabled = localLogsCheckBox.State == NSCellStateValue.On;
            };

            localLogsBrowseButton.Activated += (sender, e) =>
            {
                // A save panel limited to the txt type proposes a default file name. Only a
                // non-empty path from an Ok response is copied into the field.
                NSSavePanel panel = NSSavePanel.SavePanel;
                panel.NameFieldStringValue = "LocalLogs.txt";
                panel.AllowedFileTypes = new string[] { "txt" };
                if (panel.RunModal() == (int)NSPanelButtonType.Ok)
                {
                    NSUrl url = panel.Url;
                    if (url != null && url.Path != "")
                    {
                        localLogsPathTextField.StringValue = url.Path;
                    }
                }
            };

            if (_isShownFromChangeWorkingTime)
            {
                // Opened from the working time dialog, the define-calendars button is hidden.
                defAdditionalButton.Hidden = true;
            }

            if (!AppDelegate.HPPMode)
            {
                // Outside HPPMode, the schedule, risk and protect tabs are removed and the project
                // info fields are read-only.
                tabView.Remove(scheduleTabItem);

                projectCalendarComboBox.Enabled = false;
                projectNameTextBox.Enabled = false;
                managerTextBox.Enabled = false;
                companyTextBox.Enabled = false;
                commentsTextView.Editable = false;
                commentsTextView.TextColor = NSColor.DisabledControlText;
                commentsTextView.Selectable = false;
                startDate.Editable = false;
                defAdditionalButton.Hidden = true;
                showProjectSummaryTaskCheck.Enabled = false;

                //General Settings
                autoSaveCheck.Hidden = true;
                // The autosave controls and their section heading are hidden.
                autoSaveCloseCheck.Hidden = true;
                generalOptionsLabel.Hidden = true;
                generalOptionsHorizontalLine.Hidden = true;
                minutesAutoSaveLabel.Hidden = true;
                minutesAutoSaveCloseLabel.Hidden = true;
                autoSaveStepper.Hidden = true;
                autoSaveCloseStepper.Hidden = true;

                //Advanced 
                checkSpellingCheckBox.Hidden = true;

                // Recent folders, spelling and the timeout controls are hidden too.
                recentlyUsedFoldersCheck.Hidden = true;
                recentlyUsedFoldersEntriesLabel.Hidden = true;
                recentlyUsedFoldersStepper.Hidden = true;

                // showMSCalendarCheckbox takes the origin of the hidden section heading, so no gap
                // is left where it was.
                showMSCalendarCheckbox.Frame = new CGRect(generalOptionsLabel.Frame.X, generalOptionsLabel.Frame.Y, showMSCalendarCheckbox.Frame.Width, showMSCalendarCheckbox.Frame.Height);

                //Risk Management
                tabView.Remove(riskManagementTabItem);
                // The lock image is hidden along with the risk tab; the lock check further down
                // then depends only on the viewer condition.
                riskLockImage.Hidden = true;

                //Global Settings
                globalSettingsCheck.Hidden = true;
                // The overallocation checkbox moves to the hidden spelling checkbox's origin.
                hideOverallocationAlertsCheck.Frame = new CGRect(checkSpellingCheckBox.Frame.X, checkSpellingCheckBox.Frame.Y, hideOverallocationAlertsCheck.Frame.Width, hideOverallocationAlertsCheck.Frame.Height);

                // The chat checkbox moves to the hidden recent folders checkbox's origin.
                showErixCheckBox.Frame = new CGRect(recentlyUsedFoldersCheck.Frame.X, recentlyUsedFoldersCheck.Frame.Y, showErixCheckBox.Frame.Width, showErixCheckBox.Frame.Height);

                // The protect plan tab is removed, so its password and protection controls cannot
                // be reached.
                tabView.Remove(protectPlanTabItem);

                rTcTimeoutStepper.Hidden = true;
                timeoutLabel.Hidden = true;
                timeoutMinutesLabel.Hidden = true;
            }

            // This overrides the Enabled state only; SetFieldsAccessForProtectedProject below may
            // disable it again, and the Enterprise check hides it.
            globalSettingsCheck.Enabled = UPSHelper.Instance.IsTeamTypeBusiness();

            if (document.mppFile.IsDashboardFile)
            {
                // Dashboard files never show the risk tab or its lock image, whatever the mode.
                tabView.Remove(riskManagementTabItem);
                riskLockImage.Hidden = true;
            }

            if (!(riskLockImage?.Hidden ?? true) || (AppDelegate.IsProjectViewer && AppDelegate.InStore && !AppDelegate.BusinessSubscriptionMode && !UPSHelper.Instance.IsActiveBusinessPlan()))
            {
                // The lock moves left by half the usage tab's label width plus 110 points, or 75
                // without that tab, and 5 points along Y. For example, with a label 80 wide and
                // the tab present, X drops by 150.
                riskLockImage.Frame = new CGRect((double)(riskLockImage.Frame.X - (usageDataTabItem.SizeOfLabel(false).Width / 2)  - (!_hasUsageDataTab ? 75 : 110)), (double)(riskLockImage.Frame.Y + 5), (double)(riskLockImage.Frame.Width), (double)riskLockImage.Frame.Height);
            }

            if (_mppFile != null && _mppFile.RestrictionManager.AreAnyRestriction)
            {
                // Projects with editing restrictions get their editable controls disabled after
                // everything else was set up, so this overrides earlier enabled states.
                SetFieldsAccessForProtectedProject(false);
            }

            // Making the advanced tab's view first responder keeps focus away from the text fields
            // when the window opens.
            Window.MakeFirstResponder(advancedTabItem.View);

            if (AppDelegate.Enterprise)
            {
                // Enterprise builds hide these two options last, after any earlier visibility
                // changes.
                globalSettingsCheck.Hidden = true;
                checkboxHideScheduleTimeOffHoliday.Hidden = true;
            }
        }

        void SetFieldsAccessForProtectedProject(bool enabled)
        {
            // Every listed control is set to the given state. The comments text color becomes the
            // disabled color whatever the argument.
            weekStartComboBox.Enabled = enabled;
            startTimeTextField.Enabled = enabled;
            endTimeTextField.Enabled = enabled;
            hoursPerDayEditor.Enabled = enabled;
            hoursPerWeekEditor.Enabled = enabled;
            daysPerMonthEditor.Enabled = enabled;
            durationComboBox.Enabled = enabled;
            workComboBox.Enabled = enabled;
            taskTypeComboBox.Enabled = enabled;
            taskModeComboBox.Enabled = enabled;
            taskStatusMethodComboBox.Enabled = enabled;
            cbMon.Enabled = enabled;
            cbSun.Enabled = enabled;
            cbTue.Enabled = enabled;
            cbWed.Enabled = enabled;
            cbThu.Enabled = enabled;
            cbFri.Enabled = enabled;
            cbSat.Enabled = enabled;
            projectCalendarComboBox.Enabled = enabled;
            projectNameTextBox.Enabled = enabled;
            managerTextBox.Enabled = enabled;
            companyTextBox.Enabled = enabled;
            commentsTextView.Editable = enabled;
            commentsTextView.TextColor = NSColor.DisabledControlText;
            commentsTextView.Selectable = enabled;
            startDate.Editable = enabled;
            defAdditionalButton.Enabled = enabled;
            showProjectSummaryTaskCheck.Enabled = enabled;
            autoSaveCheck.Enabled = enabled;
            autoSaveCloseCheck.Enabled = enabled;
            generalOptionsLabel.Enabled = enabled;
            minutesAutoSaveLabel.Enabled = enabled;
            autoSaveStepper.Enabled = enabled;
            minutesAutoSaveCloseLabel.Enabled = enabled;
            autoSaveCloseStepper.Enabled = enabled;
            checkSpellingCheckBox.Enabled = enabled;
            rTcTimeoutStepper.Enabled = enabled;
            riskFieldComboBox.Enabled = enabled;
            riskGrid.Enabled = enabled;
            enableRiskManagementCheck.Enabled = enabled;
            globalSettingsCheck.Enabled = enabled;

            // Outside the viewer, the warning's visibility follows the project's restriction state
            // rather than the argument.
            if(!AppDelegate.IsProjectViewer)
                protectWarningLabel.Hidden = !_mppFile.RestrictionManager.AreAnyRestriction;
        }

        float CommonConvertToSingle(string value)
        {
            // Commas are turned into dots and the text is parsed with the invariant culture. "7,5"
            // gives 7.5, while "1,000.5" becomes "1.000.5", and Convert.ToSingle throws a
            // FormatException for it.
            return Convert.ToSingle(value.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
        }

        void SetRecentlyUsedListCheck()
        {
            int value;
            try
            {
                // Text that does not parse counts as 9, which leaves the checkbox on; only exactly
                // 0 turns it off.
                value = int.Parse(recentlyUsedStepper.StringValue);
            }
            catch
            {
                value = 9;
            }

            recentlyUsedCheck.State = value == 0 ? NSCellStateValue.Off : NSCellStateValue.On;
        }

        void SetRecentlyUsedFolderListCheck()
        {
            int value;
            try
            {
                // Same rule as for the files list: unparsable text counts as 9, and 0 unchecks the
                // folders box.
                value = int.Parse(recentlyUsedFoldersStepper.StringValue);
            }
            catch
            {
                value = 9;
            }

            recentlyUsedFoldersCheck.State = value == 0 ? NSCellStateValue.Off : NSCellStateValue.On;
        }

        void SetRiskManagementTabComponents()
        {
            // Clicking enables the risk field combo and grid editing only while the box is
            // checked.
            enableRiskManagementCheck.Activated += (object sender, EventArgs e) =>
            {
                riskFieldComboBox.Enabled = enableRiskManagementCheck.State == NSCellStateValue.On ? true : false;
                riskGrid.CanEdit = enableRiskManagementCheck.State == NSCellStateValue.On ? true : false;
            };

            enableRiskManagementCheck.State = _mppFile.RiskManagement.Enabled ? NSCellStateValue.On : NSCellStateValue.Off;
            riskFieldComboBox.Enabled = enableRiskManagementCheck.State == NSCellStateValue.On ? true : false;

            // The grid is built before the combo so its header widths exist when rows are added.
            SetupRiskGrid();

            var outlineItems = new List<string>();

            // Enterprise always has the feature. Otherwise a logged-in user needs an active
            // business plan, and a logged-out user needs BusinessSubscriptionValid(true).
            bool isFeatureEnabled = AppDelegate.Enterprise || (UPSHelper.Instance.IsLoggedIn()
                                                                 ? UPSHelper.Instance.IsActiveBusinessPlan()
                                                                 : AppDelegate.Instance.BusinessSubscriptionValid(true));

            enableRiskManagementCheck.Enabled = isFeatureEnabled;
            riskFieldLabel.Enabled = isFeatureEnabled;
            // The combo and grid are editable only when the feature is available and the box is
            // checked, which overrides the simpler assignment above.
            riskFieldComboBox.Enabled = isFeatureEnabled && enableRiskManagementCheck.State == NSCellStateValue.On;

            riskGrid.CanEdit = isFeatureEnabled && enableRiskManagementCheck.State == NSCellStateValue.On;

            // Items follow _outlineColumns order, which keeps each index tied to its field ID.
            foreach (var colId in _outlineColumns)
            {
                var column = _mppFile.ColumnsTaskTitle.First(c => c.ID == colId);
                outlineItems.Add(column.HasCustom ? column.CustomName + " ( " + column.Name + " )" : column.ToString());
            }

            riskFieldComboBox.items = outlineItems;

            if (_mppFile.RiskManagement.Enabled)
            {
                // The file's risk field is selected by its position in _outlineColumns; FindIndex
                // returns -1 if that ID is not listed.
                riskFieldComboBox.SelectItem(System.Array.FindIndex(_outlineColumns, (id) => { return id == _mppFile.RiskManagement.RiskFieldId; }));
            }
            else
            {
                // With risk management off, the field 428 is preselected, which is index 6 of
                // _outlineColumns.
                riskFieldComboBox.SelectItem(System.Array.FindIndex(_outlineColumns, (id) => { return id == 428; }));
            }
        }

        void SetupRiskGrid()
        {
            // The grid is limited to single-cell selection, with fixed, non-reorderable columns.
            riskGrid.canReorderRowsByDraggingColumn = -1;
            riskGrid.canResizeColumns = false;
            riskGrid.canReorderColumns = false;
            riskGrid.canSelectCells = true;
            riskGrid.canSelectMultipleCells = false;
            riskGrid.canSelectColumns = false;
            riskGrid.canSelectMultipleCells = false;
            riskGrid.parentFile = _mppFile;

            //Content
            riskGrid.gridContent = new List<List<GridCellViewModelPackage>>();

            //Header
            riskGrid.headerContent = new List<GridCellViewModelPackage>();

            // The row number column is 25 points wide and cannot be selected or edited.
            _riskNumberColumn = new GridCellViewModelPackage
            {
                text = "",
                width = 25,
                isEditable = false,
                Selectable = false,
            };

            // The level column fills the scroll view minus 45 points; a 300-point scroll view
            // gives 255.
            _riskLevelColumn = new GridCellViewModelPackage
            {
                text = MyDocument.ValueForKeyWithoutAmp("kRiskMngRiskLevel"),
                width = (int)riskGrid.EnclosingScrollView.Frame.Width - 45,
                dataType = Mpp.MPPFieldType.STRING,
                isEditable = true
            };

            riskGrid.RowHeight = 26;

            riskGrid.headerContent.Add(_riskNumberColumn);
            riskGrid.headerContent.Add(_riskLevelColumn);
            riskGrid.headerHeight = 22;
            riskGrid.headerContent.ForEach((GridCellViewModelPackage header) =>
            {
                header.isEditable = header.isEditable;
            });

            // Rows come from AlveTra.Global.app.mFile rather than _mppFile. An enabled file lists
            // its stored risk levels, each linked to its outline definition.
            if (AlveTra.Global.app.mFile.RiskManagement.Enabled)
            {
                // The lookup table key combines a fixed value with the low 16 bits of the risk
                // field ID. Rows are numbered from 1.
                var outlineColumnItems = AlveTra.Global.app.mFile.Outline_Code.LookupTables[188743680 | (AlveTra.Global.app.mFile.RiskManagement.RiskFieldId & 0xffff)];

                for (int i = 0; i < outlineColumnItems.Count; i++)
                {
                    AddItemInRiskGrid(i + 1, outlineColumnItems[i].Value, outlineColumnItems[i]);
                }
            }
            else
            {
                // Without risk management, the grid shows the default levels with no outline
                // definitions attached.
                var defaultRiskLevels = AlveTra.Global.app.mFile.RiskManagement.GetDefaultRiskLevels(AppDelegate.lang);

                for (int i = 0; i < defaultRiskLevels.Length; i++)
                {
                    AddItemInRiskGrid(i + 1, defaultRiskLevels[i], null);
                }
            }
            
            // Populate runs after all rows are added to gridContent.
            riskGrid.Populate();

            riskGrid.editingEnded = (int row, int column, string newValue) =>
            {
                // Values over 200 characters show a message and are not stored.
                if (newValue.Length > 200)
                {
                    ErrorHandler.ShowMessage(AlveTra.Global.app.mFile.Lang.ValueForKey("kRiskMngErrTooLong"), NSAlertStyle.Informational);
                    return;
                }

                for (int i = 0; i < riskGrid.gridContent.Count; i++)
                {
                    var currentRow = riskGrid.gridContent[i];
                    // A value equal to another non-empty row, ignoring case and outer spaces, is
                    // rejected. For example, " high " is refused when another row holds "High".
                    if (i != row && !string.IsNullOrEmpty(currentRow[1].text) && currentRow[1].text.ToLower().Trim().Equals(newValue.ToLower().Trim()))
                    {
                        ErrorHandler.ShowMessage(AlveTra.Global.app.mFile.Lang.ValueForKey("kRiskMngErrDuplicated"), NSAlertStyle.Informational);
                        return;
                    }
                }

                // An empty value is ignored, leaving the cell as it was. Editing the level column
                // also sets the number cell to the 1-based row number.
                if (newValue != "")
                {
                    riskGrid.SetValueForCell(row, column, newValue, _textStyle);
                    if (column == 1)
                    {
                        riskGrid.gridContent[row][0].text = (row + 1).ToString();
                    }
                    riskGrid.ReloadData();
                }
            };
        }

        /// <summary>
        /// One shared text style for all risk grid cells.
        /// </summary>
        TextStyle _textStyle = new TextStyle("Verdana", 8, 0, 16, 1, false, false, false);

        public Tuple<string, ValdeTra.Mpp.OutlineCode.OutlineDefinition>[] GetRiskGridData()
        {
            // Rows with empty level text are skipped and the grid order is kept. Rows without a
            // linked outline definition, such as default or edited rows, get null as the second
            // value.
            var riskLevelValues = new List<Tuple<string, ValdeTra.Mpp.OutlineCode.OutlineDefinition>>();

            for (int i = 0; i < riskGrid.gridContent.Count; i++)
            {
                var rowContent = riskGrid.gridContent[i];

                if (!string.IsNullOrEmpty(rowContent[1].text))
                {
                    riskLevelValues.Add(Tuple.Create(rowContent[1].text, rowContent[1].mppItem as Mpp.OutlineCode.OutlineDefinition));
                }
            }

            return riskLevelValues.ToArray();
        }

        void AddItemInRiskGrid(int riskLevelNumber, string riskLevelValue, Mpp.OutlineCode.OutlineDefinition outlineDefinition)
        {
            List<GridCellViewModelPackage> values = new List<GridCellViewModelPackage>();

            // Each row has two cells in a fixed order: the number at position 0 and the level at
            // position 1. GetRiskGridData and editingEnded read index 1 as the level.
            for (int i = 0; i < 2; i++)
            {
                GridCellViewModelPackage currentPackage = new GridCellViewModelPackage();
                currentPackage.textStyle = _textStyle;
                values.Add(currentPackage);
                currentPackage.textAlignment = 1;
                switch (i)
                {
                    case 0:
                        currentPackage.text = riskLevelNumber + "";
                        currentPackage.isEditable = false;
                        // Widths are copied from the header models, so _riskNumberColumn and
                        // _riskLevelColumn have to exist before any row is added.
                        currentPackage.width = _riskNumberColumn.width;
                        break;
                    case 1:
                        currentPackage.dataType = Mpp.MPPFieldType.STRING;
                        currentPackage.text = riskLevelValue;
                        currentPackage.isEditable = true;
                        currentPackage.mppItem = outlineDefinition;
                        currentPackage.width = _riskLevelColumn.width;
                        break;
                }
            }
            riskGrid.gridContent.Add(values);
        }

        string GetProjectNameValue()
        {
            // A null file gives an empty name. Everything up to the last backslash is removed and
            // a trailing ".mpp" is cut, case-sensitively. For example, "C:\plans\Build.mpp" gives
            // "Build".
            string resultInit = _mppFile != null ? _mppFile.FileName : "";
            int finalPos = resultInit.LastIndexOf("\\");
            if (finalPos >= 0)
            {
                resultInit = resultInit.Remove(0, finalPos + 1);
            }
            if (resultInit.EndsWith(".mpp"))
            {
                resultInit = resultInit.Substring(0, resultInit.Length - 4);
            }

            return resultInit;
        }

        void SetupLanguageComboBox()
        {
            DirectoryInfo di = new DirectoryInfo(ValdeTra.Mpp.MPPFile.AppPath + "/Languages");
            FileInfo[] rgFiles = di.GetFiles();
            XmlDocument xmlDoc = new XmlDocument();
            string langName = "";
            string langNameSelectedByUser = AppDelegate.lang.ShortLanguage;
            List<string> items = new List<string>();
            string selectedLangName = "";

            // Items follow the order the directory returns the files in. The item selected is the
            // one whose short name matches the running language; with no match, IndexOf gives -1.
            for (int i = 0; i < rgFiles.Length; i++)
            {
                if (rgFiles[i].Extension.ToLower() == ".xml" && rgFiles[i].Length > 0)
                {
                    xmlDoc.Load(rgFiles[i].FullName);
                    langName = xmlDoc.SelectSingleNode("//Root/Info/LangName").InnerText;

                    items.Add(langName);

                    var sLangName = xmlDoc.SelectSingleNode("//Root/Info/SLangName").InnerText;
                    if (sLangName == langNameSelectedByUser)
                    {
                        selectedLangName = langName;
                    }
                }
            }

            languageComboBox.items = items;
            languageComboBox.SelectItem(items.IndexOf(selectedLangName));
        }

        /// <summary>
        /// Keyed by the currency display names; the currency SelectionChanged handler indexes it
        /// with the selected item text, so every listed currency needs an entry.
        /// </summary>
        Dictionary<string, string> currencyNames;

        void SetCurrencyNameDictionary()
        {
            currencyNames = CurrencySettings.GetCurrenciesDictionary();
        }

        void SetCurrencyPlacement(string _symbol)
        {
            // Four placements in a fixed order. For "$" the items are "$1", "1$", "$ 1" and "1 $",
            // and SymbolPosition is the index into this order.
            List<string> newPlacement = new List<string>() { _symbol + "1", "1" + _symbol, _symbol + " 1", "1 " + _symbol };
            placementComboBox.items = newPlacement;
        }

        void SetTimeUnitsSelectedIndex(StrictComboBox _cbo, int _NewSI, int _DefaultSI)
        {
            // An empty combo is left with nothing selected. Otherwise an index outside the items
            // falls back to the default; for example, a stored 3 with three items selects the
            // default.
            if (_cbo.items.Count <= 0) return;

            if (_NewSI < _cbo.items.Count && _NewSI >= 0)
            {
                _cbo.SelectItem(_NewSI);
            }
            else
            {
                _cbo.SelectItem(_DefaultSI);
            }
        }

        /// <summary>
        /// Owning document; it supplies the rights check and the dialogs and view switches the
        /// handlers call.
        /// </summary>
        MyDocument document;

        /// <summary>
        /// Modal session handle used from BeginModalSession to EndModalSession; _running is cleared
        /// by WindowWillClose to end the loop.
        /// </summary>
        nint _session;
        bool _running = false;

        /// <summary>
        /// Position of the current max cost field in the max cost combo list, or -1 when none has
        /// the name; set when the window loads.
        /// </summary>
        int OldMaxCostCustomField = -1;

        /// <summary>
        /// Runs the window as a modal session, not with RunModalForWindow. The loop keeps pumping
        /// while RunModalSession returns Continue. It also stops when
        /// WindowWillClose clears _running, so closing the window is the only normal exit. If the
        /// rights check fails, nothing is shown and the call returns at once.
        /// </summary>
        public void ShowDialog()
        {
            // Without the right for the options window, nothing is shown and the session is never
            // started.
            if (!document.CheckRightsForFunc(ToggleableFunctionalities.optionsWindow)) return;

            // _running is set before the session starts so the loop condition holds on its first
            // pass.
            _running = true;

            _session = NSApplication.SharedApplication.BeginModalSession(Window);

            var result = (int)NSModalResponse.Continue;

            while (_running && result == (int)NSModalResponse.Continue)
            {
                result = (int)NSApplication.SharedApplication.RunModalSession(_session);
                // Runs the current run loop in the default mode with no time limit between session
                // passes, so the loop waits for events rather than polling RunModalSession without
                // pause.
                NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
            }

            // Reached only after the loop exits, normally after Close has triggered
            // WindowWillClose.
            NSApplication.SharedApplication.EndModalSession(_session);
        }

        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
           // Every close path, OK, cancel or the protect buttons, marks the dialog as presented on
           // the document and stops the modal loop.
           document.OptionsDialogWasPresented = true;
           _running = false;
        }

        public override void WindowDidLoad()
        {
            base.WindowDidLoad();

            // Focus starts on the content view rather than in a text field. The open event is
            // tracked under the class name.
            Window.MakeFirstResponder(Window.ContentView);

            Tracking.Track_DialogOpened(GetType().Name);
        }


        public override void KeyDown(NSEvent theEvent)
        {
            // The risk grid gets the key event first; only unhandled keys reach the base window
            // controller.
            if (this.riskGrid.PerformKeyDown(theEvent))
            {
                return;
            }
            base.KeyDown(theEvent);

        }

        /// <summary>
        /// Decides whether a tab may be selected. The risk management tab is refused when the
        /// business plan upgrade prompt is shown for it, and every other tab is always allowed.
        /// </summary>
        public class NSTabOptionsDelegate : NSTabViewDelegate
        {
            public Action<NSTabViewItem> TabChanged;

            public override bool ShouldSelectTabViewItem(NSTabView tabView, NSTabViewItem item)
            {
                // The risk tab is recognized by its localized label, the same text SetLanguage
                // gives riskManagementTabItem.
                if (item.Label == MyDocument.GetRibbonText("kRiskMngRiskMng"))
                {
                    if (AppDelegate.Instance.ShowBusinessPlanUpgrade(HTrack.Events.HPM_WhyUpgrade_RiskView))
                    {
                        return false;
                    }
                }

                return true;
            }
        }
    }
}
