/*
 * Keeps two switches, events and crash reports, which Setup and the Set*Enabled methods set while
 * raising hooks the host wires to its services. TrackEvent and the Track_* helpers build an event
 * name plus string properties, log the line locally, merge in the licence properties and raise
 * OnTrackEvent only while events are on. Local log lines go into a bounded in-memory queue and,
 * when enabled with a path, to a file through FileHelper.Api. IsEditEvent, IsPrintEvent and
 * IsExportEvent sort an event by its name and its Button or Action property. Both switches start
 * false, so nothing is raised until Setup or a setter turns one on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace ValdeTra.src.support.Tracking
{
    /// <summary>
    /// Analytics facade: raises events that the application wires to its analytics and crash
    /// services, and writes local log lines through FileHelper.Api.
    /// </summary>
    public static class Tracking
    {
        /// <summary>
        /// The values combine as bits, so Events | Errors, which is 3, turns both switches on in
        /// Setup.
        /// </summary>
        [Flags]
        public enum Features
        {
            Events = 1,
            Errors = 2
        }

        /// <summary>
        /// Raised by every Setup call, with a null sender.
        /// </summary>
        public static event EventHandler OnStart;
        /// <summary>
        /// Receives the event name and the merged properties, licence values first and then the
        /// caller's own.
        /// </summary>
        public static event Action<string, IDictionary<string, string>> OnTrackEvent;
        /// <summary>
        /// Receives the exception and the caller's properties only, without the licence values that
        /// events carry.
        /// </summary>
        public static event Action<Exception, IDictionary<string, string>> OnTrackError;
        public static event Action OnDisableEventsTracking;
        public static event Action OnDisableCrashReports;
        /// <summary>
        /// Raised when a disable call leaves both events and crash reports off.
        /// </summary>
        public static event Action OnDisableComplete;

        /// <summary>
        /// Both are written only by Setup and the two setters.
        /// </summary>
        public static bool EventsTrackingEnabled { get; private set; }
        public static bool CrashesTrackingEnabled { get; private set; }

        /// <summary>
        /// True only when local logs were enabled with a non-empty path.
        /// </summary>
        static bool _localLogsEnabled;
        static string _localLogsFilePath;
        /// <summary>
        /// Replaced as a whole by SetLicenseInfo. It starts empty, so events raised before that
        /// call carry only their own properties.
        /// </summary>
        static Dictionary<string, string> _licenseInfo = new Dictionary<string, string>();

        /// <summary>
        /// File access supplied by the host application.
        /// </summary>
        public class FileHelper
        {
            /// <summary>
            /// The one instance whose delegates the host assigns. A delegate stays null until
            /// assigned.
            /// </summary>
            public static readonly FileHelper Api = new FileHelper();

            public Func<string, bool> FileExists;
            /// <summary>
            /// WriteLocalLogLine calls only this delegate, and it skips the file write while the
            /// delegate is null.
            /// </summary>
            public Action<string, string> FileAppendAllText;
            public Func<string, StreamReader> FileOpenText;
        }

        /// <summary>
        /// The last lines logged, sent along with error reports.
        /// </summary>
        public static class LogsQueue
        {
            /// <summary>
            /// Once 100 lines are held, each new line drops the oldest first, so the queue never
            /// holds more than 100.
            /// </summary>
            const int MaxLines = 100;
            static readonly Queue<string> _lines = new Queue<string>();

            /// <summary>
            /// Off by default. While off, Add drops new lines, and lines already held stay in the
            /// queue.
            /// </summary>
            public static bool Enabled { get; set; }

            public static void Add(string line)
            {
                if (!Enabled)
                    return;
                // The lock covers both the count check and the enqueue, and GetLogs takes the same
                // lock, so a concurrent add never yields a torn copy or more than 100 lines.
                lock (_lines)
                {
                    if (_lines.Count == MaxLines)
                        _lines.Dequeue();
                    _lines.Enqueue(line);
                }
            }

            public static string[] GetLogs()
            {
                lock (_lines)
                {
                    // Returns a copy, oldest line first, so later adds do not change the array a
                    // caller holds.
                    return _lines.ToArray();
                }
            }
        }

        /// <summary>
        /// A member's name is the event name sent, through ToString in TrackEvent, so renaming a
        /// member changes the name analytics receives.
        /// </summary>
        public enum TrackedEvents
        {
            CLOSE_SAVE_FOR_SHARE,
            CLOSE_SAVE_TO_DRIVE365,
            CLOSE_TRIAL_DIALOG_FROM_X_OPTIONS_FOR_START_TRIAL,
            ImportTeam,
            OPEN_SUBPROJECT,
            ProtectedProject,
            PurchaseDialog_Dismissed,
            ShareCancel,
            ShareView,
            SubprojectRefresh,
            SurveyClose,
            SurveyCloseError,
            TGF_SignIn,
            TeamMembersDialogCancel,
            TellMeTap,
            Tracking_TGF_BillingDialogCloseButton,
            Tracking_TGF_EnterpriseReports_Close,
            Tracking_TGF_FewMoreDetailsDialogCloseButton,
            Tracking_TGF_GetStarted_Close,
            Tracking_TGF_GetStarted_ContinueFreeReadonly,
            Tracking_TGF_GetStarted_StartTrial,
            Tracking_TGF_ImportTeamMembers_Cancel,
            Tracking_TGF_ImportTeamMembers_Import,
            Tracking_TGF_PVM_GetStarted_Close,
            Tracking_TGF_PVM_GetStarted_ContinueFreeReadonly,
            Tracking_TGF_PVM_GetStarted_StartTrial,
            TrialOverClose,
            UnlockedField,
            UnprotectProject,
            UpgradePage_Dismissed,
            UpgradeToBusinessPlanDialogBusinessPlan,
            UpgradeToBusinessPlanDialogCancel,
            WelcomeSurvey_Closed,
            WelcomeSurvey_NewTask,
            WelcomeSurvey_OpenFile,
            WhatsNewCloseButtonPressed,
            chat_with_erix_clicked,
            downloadErixClick,
            fileOpen,
            fileSave,
            kTrackingAddNewTeamMemberSuccess,
            kTrackingAddPeopleToTeam,
            kTrackingClosePeopleDialog,
            purchaseClick
        }

        /// <summary>
        /// The member name becomes the Button property in Track_ClickFromRibbon. EditRibbonButtons
        /// and the MS_Export_ prefix test in IsExportEvent match against those names.
        /// </summary>
        public enum RibbonButtons
        {
            Agile_Scrum,
            ChangeView,
            Copy_ForEmail,
            Copy_ForPresentation,
            Copy_FullSize,
            FullScreen,
            INSERT_CHART,
            INSERT_IMAGE,
            INSERT_TABLE,
            INSERT_TEXT_BOX,
            MORE_FILTERS,
            MPP_Ribbon_ViewTab_ZoomIn,
            MPP_Ribbon_ViewTab_ZoomOut,
            MS_Export_Calendar,
            MS_Export_Dashboard,
            MS_Export_Excel,
            MS_Export_Image,
            MS_Export_MPP,
            MS_Export_PDF,
            MS_Export_XML,
            MarkOnTrack,
            MoreViews,
            More_Assign,
            More_AssignTeamMember,
            NewBlankReport,
            NewChartReport,
            NewTableReport,
            Other,
            Other_resource_graph,
            OutlineShowTasks_1,
            OutlineShowTasks_2,
            OutlineShowTasks_3,
            OutlineShowTasks_4,
            OutlineShowTasks_5,
            OutlineShowTasks_6,
            OutlineShowTasks_7,
            OutlineShowTasks_8,
            OutlineShowTasks_9,
            OutlineSubtasks_Hide,
            OutlineSubtasks_Show,
            OutlineSubtasks_ShowAll,
            OutlineSymbol_Hide,
            OutlineSymbol_Show,
            PAGE_BREAKS,
            PAGE_SETUP,
            RENAME_REPORT,
            REPORTS_ORGANIZER,
            Ribbon_Advanced_WorkingTime,
            Ribbon_Find_Find,
            Ribbon_Find_Replace,
            Ribbon_Format_Bar,
            Ribbon_Format_BarStyles,
            Ribbon_Format_ColumnSettings,
            Ribbon_Format_GridLines,
            Ribbon_Format_HideColumn,
            Ribbon_Format_InsertColumn,
            Ribbon_Format_ProgressLines,
            Ribbon_Format_SelectLanguage,
            Ribbon_Format_TextLayout,
            Ribbon_Format_TextStyles,
            Ribbon_Format_Timescale,
            Ribbon_Groups_MoreGroups,
            Ribbon_Home_Copy,
            Ribbon_Home_CustomFields,
            Ribbon_Home_Cut,
            Ribbon_Home_DeleteTask,
            Ribbon_Home_Fill,
            Ribbon_Home_Find,
            Ribbon_Home_GoTo,
            Ribbon_Home_Indent,
            Ribbon_Home_InsertMilestone,
            Ribbon_Home_InsertSummarytask,
            Ribbon_Home_InsertTask,
            Ribbon_Home_LinkTask,
            Ribbon_Home_Outdent,
            Ribbon_Home_Paste,
            Ribbon_Home_Redo,
            Ribbon_Home_ScrollHere,
            Ribbon_Home_SelectAll,
            Ribbon_Home_SplitTask,
            Ribbon_Home_TaskInfo,
            Ribbon_Home_TaskNotes,
            Ribbon_Home_Undo,
            Ribbon_Home_UnlinkTask,
            Ribbon_Performance_AboutProjectViewer,
            Ribbon_Performance_ChatWithErix,
            Ribbon_Performance_OnlineHelp,
            Ribbon_Performance_Register,
            Ribbon_Performance_Training,
            Ribbon_Project_MoveProject,
            Ribbon_Share_ShareLink,
            Ribbon_SwitchView_TaskUpdates,
            Ribbon_Tasks_MarkOnTrack,
            Ribbon_Tasks_UpdateTask,
            Ribbon_Team_AddMember,
            Ribbon_Team_ClearLeveling,
            Ribbon_Team_DeleteMember,
            Ribbon_Team_ImportTeam,
            Ribbon_Team_LevelAll,
            Ribbon_Team_LevelResource,
            Ribbon_Team_ManageAccount,
            Ribbon_Team_ManageTeam,
            Ribbon_Team_ResourceInfo,
            Ribbon_Team_ResourceNotes,
            Ribbon_View_AgileProject,
            Ribbon_View_AutoFilter,
            Ribbon_View_CriticalPath,
            Ribbon_View_ProjectGoals,
            Ribbon_View_ProjectInformation,
            Ribbon_View_ShowProjectSummaryTask,
            Ribbon_View_ShowTaskIds,
            Ribbon_View_ViewBar,
            Ribbon_View_Zoom,
            Table_Fill_Down,
            Table_Fill_Up,
            TaskBoardView,
            TaskSheetView,
            TeamMemberPlanner,
            ViewsMore,
            WorkScheduleCalendar,
            insertBlankButton_Click,
            insertButton_Click,
            insertRecurringButton_Click,
            kBaselineClear,
            kBaselineSet,
            kRBTN_SortAndFilters_ByCost,
            kRBTN_SortAndFilters_ByFinish,
            kRBTN_SortAndFilters_ByID,
            kRBTN_SortAndFilters_ByPriority,
            kRBTN_SortAndFilters_ByStart,
            kRBTN_SortAndFilters_SortBy,
            kRBTN_Subprojects_Insert_Drive,
            kRBTN_Subprojects_Insert_Local,
            kRBTN_ViewsMore,
            kViewsMoreViews,
            moreViewsButton_Click,
            morefiltersbutton_Click,
            riskManagementButton_Click,
            trackingGanttButton_Click
        }

        /// <summary>
        /// IsPrintEvent matches Print and PrintPreview exactly. IsExportEvent matches every name
        /// starting with Export, which here means Export, ExportDashboard, ExportExcel,
        /// ExportImage, ExportMPP, ExportPDF and ExportXml.
        /// </summary>
        public enum BackstageButtons
        {
            Account,
            AdvancedProperties,
            Backstage_Box,
            Backstage_Computer,
            Backstage_Drive365,
            Backstage_Dropbox,
            Backstage_GoogleDrive,
            Backstage_ICloud,
            Backstage_New_AgileKanban,
            Backstage_New_AgileScrum,
            Backstage_New_AgileWaterfall,
            Backstage_New_Blank,
            Backstage_New_Blank_GlobalSettings,
            Backstage_New_Existing,
            Backstage_New_NewFromExcel,
            Backstage_OneDrive,
            Backstage_ServerPO,
            Backstage_SharePoint,
            Blank_Project,
            Blank_Project_Global_Settings,
            Box,
            ClickTogglelProjectGoals,
            CliskFileProps,
            Close,
            Computer,
            Dashboards,
            Drive365,
            Dropbox,
            EnterpriseReports,
            Export,
            ExportDashboard,
            ExportExcel,
            ExportImage,
            ExportMPP,
            ExportPDF,
            ExportXml,
            GoogleDrive,
            ICloud,
            Import,
            ImportExcel,
            ImportMindManager,
            ImportSmartSheet,
            ImportXMind,
            ImportXml,
            ManageTeam,
            MyTasks,
            NewFromExcel,
            New_AnnualReport,
            New_Blank,
            New_BusinessPlan,
            New_Construction,
            New_Customer,
            New_Existing,
            New_Kanban,
            New_Management,
            New_Market,
            New_Merger,
            New_PMO,
            New_Residential,
            New_Scrum,
            New_Software,
            New_Stagegate,
            New_Training,
            New_Waterfall,
            OneDrive,
            Open_Recent,
            Options,
            PageSetup,
            Portfolios,
            Print,
            PrintPreview,
            ProjectActivityLog,
            ProjectGoals,
            ProjectInformation,
            ProjectOptions,
            ProjectServer,
            ProjectStatistics,
            ProjectStatusReport,
            Projects,
            QAT_MyTasks,
            Save,
            SaveAs_Recents,
            Save_As_recent_folders,
            Share,
            ShareLink,
            SharePoint,
            Siri,
            URL,
            backstage_account_buymoresubscriptions,
            backstage_account_cancelbusinesstrial,
            backstage_account_cancelsubscription,
            backstage_account_changepassword,
            backstage_account_purchase,
            backstage_account_renewsubscription,
            backstage_account_restoresubscription,
            backstage_account_upgradetobusiness,
            backstage_organization_globalsettings,
            backstage_organization_managedivisions,
            backstage_organization_manageportfolios,
            backstage_organization_manageteam,
            backstage_organization_purchase,
            btn_newFromOrganizationTemplate,
            btn_organizationTemplate,
            share
        }

        /// <summary>
        /// Six of these ten count as edits in IsEditEvent: Cut, Paste, Insert, FillDown,
        /// ClearContent and Assign.
        /// </summary>
        public enum ContextMenuActions
        {
            AddToCalendar,
            Assign,
            ClearContent,
            Cut,
            FillDown,
            Insert,
            Paste,
            ScrollTo,
            TaskInformation,
            TaskNotes
        }

        public enum SwitchViewTrigger
        {
            ApplicationUI,
            BottomTabBar,
            ChangeViewLeftMenu,
            DESIGNER_RIBBON_REPORTS_REMOVING,
            MoreViewsDialog,
            OPTIONS,
            Other,
            Popover,
            Popup,
            ResourceSheet,
            Ribbon,
            RibbonButton,
            RibbonClick,
            ShortcutMenu,
            SwitchViewDefault,
            fromRibbonButton,
            kSwitchViewActivateFromRibbon,
            kUndoRedoPopover,
            other
        }

        /// <summary>
        /// Sent as the Action property of the VisualReports event by Track_VisualReports.
        /// </summary>
        public enum VisulReports
        {
            BubbleView_CategoryModelChanged,
            BubbleView_ChartbyModelChanged,
            BubbleView_FilterbyModelChanged,
            BubbleView_OutlineLevelModelChanged,
            BubbleView_ShowHierarchyModelChanged,
            BubbleView_SortbyModelChanged,
            CustomizeBackground,
            CustomizeColor,
            CustomizeHeader,
            CustomizeStyle,
            CustomizeThickness
        }

        /// <summary>
        /// Sent as the Action property of the AiStatusReportAction event by
        /// Track_AiStatusReportAction.
        /// </summary>
        public enum AiStatusReportActions
        {
            COPY_RESULT_TO_CLIPBOARD_MENU_ITEM,
            COPY_RESULT_TO_CLIPBOARD_MENU_ITEM_FAILED,
            COPY_RESULT_TO_CLIPBOARD_MENU_ITEM_YES,
            ClickCloseSavePromptDialog,
            ClickCloseSaveToDrive365AfterScheduleReportDialog,
            ClickCloseScheduleAfterAIReportSaveDialog,
            ClickCloseTopRightMessage,
            ClickGenerateFromSavePromptDialog,
            ClickNoScheduleAfterAIReportSaveDialog,
            ClickNotNowFromSaveToDrive365AfterScheduleReportDialog,
            ClickSaveFromSaveToDrive365AfterScheduleReportDialog,
            ClickShowReport,
            ClickYesScheduleAfterAIReportSaveDialog,
            DISCARD_REPORT_DIALOG_NO,
            DISCARD_REPORT_DIALOG_YES,
            EXPORT_PDF_BUTTON,
            EXPORT_PDF_BUTTON_NO,
            EXPORT_PDF_BUTTON_YES,
            KEEP_REPORT_BUTTON,
            KEEP_REPORT_BUTTON_CANCEL,
            KEEP_REPORT_BUTTON_NO,
            KEEP_REPORT_BUTTON_YES,
            NEW_REPORT_CREATE,
            NEW_REPORT_GENERATE,
            NEW_REPORT_GENERATE_FAILURE,
            NEW_REPORT_GENERATE_SUCCESS,
            SAVED_REPORT_LIST_GET,
            SAVED_REPORT_LIST_GET_ERROR,
            SAVED_REPORT_MENU_DELETE_BUTTON,
            SAVED_REPORT_MENU_DELETE_BUTTON_CANCEL,
            SAVED_REPORT_MENU_DELETE_BUTTON_DELETE,
            SAVED_REPORT_MENU_RENAME_BUTTON,
            SAVED_REPORT_MENU_RENAME_BUTTON_CANCEL,
            SAVED_REPORT_MENU_RENAME_BUTTON_SAVE,
            SAVE_NOT_NEEDED_CLOSE,
            SAVE_REPORT_DIALOG_CANCEL,
            SAVE_REPORT_DIALOG_SAVE,
            SAVE_REPORT_DIALOG_YES,
            SAVE_REPORT_MENU_ITEM,
            SAVE_REPORT_MENU_ITEM_ERROR,
            SAVE_REPORT_MENU_ITEM_YES,
            ShowSavePromptDialog,
            ShowSaveToDrive365AfterScheduleReportDialog,
            ShowScheduleAfterAIReportSaveDialog,
            ShowTopRightMessage
        }

        /// <summary>
        /// The member name becomes the Source property of the InsertTask, InsertResource and
        /// InsertRecurringTask events.
        /// </summary>
        public enum InsertNewItemSources
        {
            CONTEXT_MENU,
            Dialog,
            Grid,
            column
        }

        public enum AddTeamMemberSources
        {
            FromImportTeamMembersDialog,
            ResourceComboBox,
            TaskComboBox,
            TeamMemberColumnDropdown
        }

        public enum RefreshTeamMembersSources
        {
            ResourceComboBox,
            TaskComboBox
        }

        public enum ExportTeamMemberSources
        {
            ResourcePage
        }

        public enum BuyNowSources
        {
            SubscriptionIsOverDialog,
            TrialAlmostOver,
            TrialOver
        }

        public enum SignInSources
        {
            FromGetStartedToPlanHomePage,
            FromGetStartedToViewerHomePage,
            Ribbon
        }

        public enum ShareProjectLocations
        {
            Backstage,
            Ribbon,
            ShareProjectBar
        }

        public enum RealTimeCollaborationLocations
        {
            Ribbon,
            RibbonBar
        }

        public enum SaveToDrive365Sources
        {
            FROM_SHARE,
            FROM_VIEW
        }

        /// <summary>
        /// Shared by the trial-over, subscription-expired and why-upgrade trackers, which differ
        /// only in the event name they send.
        /// </summary>
        public enum TrackEnforcementAction
        {
            AlreadyPurchase,
            Buy,
            Close,
            KeepReadOnlyClicked,
            LearnMoreClicked,
            MoreInfo,
            SignOut,
            SignOutClicked,
            StartTrialClicked
        }

        public enum TrackStoreEnforcementAction
        {
            CloseDialogStartToManageProject,
            CloseExpiredDialogStartToManageProject,
            ExpiredLearnMore,
            ExpiredSignOut,
            ExpiredStartSubscription,
            ExpiredStartSubscriptionClick,
            LearnMoreSelectToManageProject,
            LearnMoreToManageProjectFromStartToManageProject,
            RenewalSitesStartSubscription,
            ShowExpiredDialogStartToManageProject,
            ShowStartToManageProject,
            ShowStore,
            ShowUpgradeDialogStartToManageProject,
            SignInSignUpSuccess,
            SignOut,
            StarToManageProjectClick,
            StartUpgradeToBusinessFromStartToManageProject,
            StartUpgradeToBusinessFromStartToManageProjectClick,
            StoreEnforcement_Footer_PrivacyPolicy_Clicked,
            StoreEnforcement_Footer_Restore_Clicked,
            StoreEnforcement_Footer_SubscriptionTerms_Clicked,
            StoreEnforcement_Footer_TermsOfUse_Clicked,
            SuccessStartToManageProject,
            UserCloseStore
        }

        /// <summary>
        /// Sets both switches from the flags, so Features.Events alone turns crash reports off.
        /// OnStart is raised on every call, and unlike the setters, Setup raises no disable hook
        /// for a flag that is absent.
        /// </summary>
        public static void Setup(Features features)
        {
            EventsTrackingEnabled = features.HasFlag(Features.Events);
            CrashesTrackingEnabled = features.HasFlag(Features.Errors);
            OnStart?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>
        /// Turning events on raises nothing. Turning them off raises OnDisableEventsTracking every
        /// time, even when they were already off, and also raises OnDisableComplete when crash
        /// reports are off too.
        /// </summary>
        public static void SetEventsTrackingEnabled(bool enabled)
        {
            EventsTrackingEnabled = enabled;
            if (!enabled)
            {
                OnDisableEventsTracking?.Invoke();
                if (!CrashesTrackingEnabled)
                    OnDisableComplete?.Invoke();
            }
        }

        /// <summary>
        /// Mirrors SetEventsTrackingEnabled with the roles swapped: OnDisableCrashReports fires on
        /// each disable, then OnDisableComplete if events are already off.
        /// </summary>
        public static void SetCrashesTrackingEnabled(bool enabled)
        {
            CrashesTrackingEnabled = enabled;
            if (!enabled)
            {
                OnDisableCrashReports?.Invoke();
                if (!EventsTrackingEnabled)
                    OnDisableComplete?.Invoke();
            }
        }

        public static void SetEnableLocalLogs(bool enabled, string filePath)
        {
            // A null or empty path keeps file logging off even when enabled is true. The path is
            // stored either way.
            _localLogsEnabled = enabled && !string.IsNullOrEmpty(filePath);
            _localLogsFilePath = filePath;
        }

        /// <summary>
        /// The license state is sent with every event from now on.
        /// </summary>
        public static void SetLicenseInfo(bool isLoggedIn, string role, string plan, bool isPurchased, bool isLicenseKeyPurchase,
            bool isTeamOwner, bool isInTrial, bool isTrialExpired, bool isSubscriptionExpired, bool isFreeReadOnly, string industry)
        {
            // Each bool is sent as "True" or "False", and each null string as an empty one. A new
            // dictionary replaces the old one, so no value from an earlier call is left behind.
            _licenseInfo = new Dictionary<string, string>
            {
                { "IsLoggedIn", isLoggedIn.ToString() },
                { "Role", role ?? string.Empty },
                { "Plan", plan ?? string.Empty },
                { "IsPurchased", isPurchased.ToString() },
                { "IsLicenseKeyPurchase", isLicenseKeyPurchase.ToString() },
                { "IsTeamOwner", isTeamOwner.ToString() },
                { "IsInTrial", isInTrial.ToString() },
                { "IsTrialExpired", isTrialExpired.ToString() },
                { "IsSubscriptionExpired", isSubscriptionExpired.ToString() },
                { "IsFreeReadOnly", isFreeReadOnly.ToString() },
                { "Industry", industry ?? string.Empty }
            };
        }

        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            // The local log line is written before the switch is checked, so an event still leaves
            // a local trace while analytics is off.
            WriteLocalLogLine("Event: " + name + FormatProperties(properties));
            if (!EventsTrackingEnabled)
                return;
            // Copies the licence values, so adding the caller's entries leaves _licenseInfo
            // untouched.
            var allProperties = new Dictionary<string, string>(_licenseInfo);
            if (properties != null)
            {
                // A caller key equal to a licence key wins: passing "Plan" replaces the licence
                // Plan in this one event.
                foreach (var property in properties)
                    allProperties[property.Key] = property.Value;
            }
            OnTrackEvent?.Invoke(name, allProperties);
        }

        public static void TrackEvent(TrackedEvents trackedEvent, bool showInDebug = true, IDictionary<string, string> properties = null)
        {
            // Debug.WriteLine is compiled only into debug builds, so showInDebug has no effect in
            // release builds.
            if (showInDebug)
                Debug.WriteLine("Tracking: " + trackedEvent);
            TrackEvent(trackedEvent.ToString(), properties);
        }

        /// <summary>
        /// Nothing is written to the local log here; WriteLocalLogError does that as a separate
        /// call. Only the crash switch is checked.
        /// </summary>
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            if (CrashesTrackingEnabled)
                OnTrackError?.Invoke(exception, properties);
        }

        public static void WriteLocalLogLine(string line, bool addTimestamp = true, bool addToLogsQueue = true)
        {
            // The timestamp is local time as year-month-day hour:minute:second.milliseconds,
            // followed by one space and the line.
            var text = addTimestamp ? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + line : line;
            if (addToLogsQueue)
                LogsQueue.Add(text + Environment.NewLine);
            // Writes to the file only when logging was enabled with a path and the host has set
            // the append delegate.
            if (_localLogsEnabled && FileHelper.Api.FileAppendAllText != null)
                FileHelper.Api.FileAppendAllText(_localLogsFilePath, text + Environment.NewLine);
        }

        public static void WriteLocalLogError(Exception exception, IDictionary<string, string> properties = null)
        {
            WriteLocalLogLine("Error: " + exception + FormatProperties(properties));
        }

        static string FormatProperties(IDictionary<string, string> properties)
        {
            // Null or empty properties add nothing, so the line ends with the name. For A=1 and
            // B=2 the text added is " {A=1, B=2}".
            if (properties == null || properties.Count == 0)
                return string.Empty;
            return " {" + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)) + "}";
        }

        /// <summary>
        /// The three insert events always count as edits. ClickFromRibbon counts only when its
        /// Button is in EditRibbonButtons, and ClickFromContextMenu only when its Action is in
        /// EditContextMenuActions. For example, Button=Ribbon_Home_Paste gives true, while
        /// Ribbon_Home_Copy gives false.
        /// </summary>
        public static bool IsEditEvent(string name, IDictionary<string, string> properties)
        {
            if (name == "InsertTask" || name == "InsertResource" || name == "InsertRecurringTask")
                return true;
            string value = null;
            // TryGetValue always assigns its out value, so value is null when there is no Button
            // key.
            properties?.TryGetValue("Button", out value);
            // A ribbon click returns here in every case, so its Action property never makes it an
            // edit.
            if (name == "ClickFromRibbon")
                return value != null && EditRibbonButtons.Contains(value);
            // This second lookup overwrites value, so a Button read above never stands in for a
            // missing Action.
            properties?.TryGetValue("Action", out value);
            return name == "ClickFromContextMenu" && value != null && EditContextMenuActions.Contains(value);
        }

        public static bool IsPrintEvent(string name, IDictionary<string, string> properties)
        {
            string button = null;
            properties?.TryGetValue("Button", out button);
            // The comparison is exact and case-sensitive against the enum member names.
            return name == "ClickFromBackstage" && (button == nameof(BackstageButtons.Print) || button == nameof(BackstageButtons.PrintPreview));
        }

        public static bool IsExportEvent(string name, IDictionary<string, string> properties)
        {
            string button = null;
            properties?.TryGetValue("Button", out button);
            if (button == null)
                return false;
            // On the ribbon side only names with the MS_Export_ prefix count: MS_Export_PDF gives
            // true, while a ribbon Button named ExportPDF gives false.
            return (name == "ClickFromBackstage" && button.StartsWith("Export")) || (name == "ClickFromRibbon" && button.StartsWith("MS_Export_"));
        }

        /// <summary>
        /// Built with nameof, so the strings follow any rename of these members at compile time.
        /// </summary>
        static readonly HashSet<string> EditRibbonButtons = new HashSet<string>
        {
            nameof(RibbonButtons.Ribbon_Home_Paste), nameof(RibbonButtons.Ribbon_Home_Cut), nameof(RibbonButtons.Ribbon_Home_Outdent),
            nameof(RibbonButtons.Ribbon_Home_Indent), nameof(RibbonButtons.Ribbon_Home_SplitTask), nameof(RibbonButtons.Ribbon_Home_LinkTask),
            nameof(RibbonButtons.Ribbon_Home_UnlinkTask), nameof(RibbonButtons.Ribbon_Home_InsertTask), nameof(RibbonButtons.Ribbon_Home_InsertMilestone),
            nameof(RibbonButtons.Ribbon_Home_InsertSummarytask), nameof(RibbonButtons.Ribbon_Home_DeleteTask), nameof(RibbonButtons.Ribbon_Home_Fill),
            nameof(RibbonButtons.Ribbon_Team_AddMember), nameof(RibbonButtons.Ribbon_Team_DeleteMember), nameof(RibbonButtons.Table_Fill_Down),
            nameof(RibbonButtons.Table_Fill_Up)
        };

        static readonly HashSet<string> EditContextMenuActions = new HashSet<string>
        {
            nameof(ContextMenuActions.Cut), nameof(ContextMenuActions.Paste), nameof(ContextMenuActions.Insert),
            nameof(ContextMenuActions.FillDown), nameof(ContextMenuActions.ClearContent), nameof(ContextMenuActions.Assign)
        };

        /// <summary>
        /// A null value leaves the properties empty: Track_Click_RefreshTeamMembers() with no
        /// source sends its event without a Source key. For enum values, ToString gives the member
        /// name.
        /// </summary>
        static void Track(string name, string key, object value)
        {
            var properties = new Dictionary<string, string>();
            if (value != null)
                properties[key] = value.ToString();
            TrackEvent(name, properties);
        }

        public static void Track_App_Initialization(string language, bool isFirstLaunch)
        {
            // A null language is sent as an empty string, while IsFirstLaunch is sent as "True" or
            // "False".
            TrackEvent("App_Initialization", new Dictionary<string, string> { { "Language", language ?? string.Empty }, { "IsFirstLaunch", isFirstLaunch.ToString() } });
        }

        public static void Track_ClickFromRibbon(RibbonButtons button) => Track("ClickFromRibbon", "Button", button);
        public static void Track_ClickFromBackstage(BackstageButtons button) => Track("ClickFromBackstage", "Button", button);
        public static void Track_ClickFromContextMenu(ContextMenuActions action) => Track("ClickFromContextMenu", "Action", action);
        /// <summary>
        /// ReportsWindow passes GetType().Name here, so a MoreReportsWindow is tracked as
        /// "MoreReportsWindow".
        /// </summary>
        public static void Track_DialogOpened(string dialogName) => Track("DialogOpened", "Dialog", dialogName);
        public static void Track_VisualReports(VisulReports action) => Track("VisualReports", "Action", action);
        public static void Track_AiStatusReportAction(AiStatusReportActions action) => Track("AiStatusReportAction", "Action", action);
        public static void Track_InsertTask(InsertNewItemSources source) => Track("InsertTask", "Source", source);
        public static void Track_InsertResource(InsertNewItemSources source) => Track("InsertResource", "Source", source);
        public static void Track_InsertRecurringTask(InsertNewItemSources source) => Track("InsertRecurringTask", "Source", source);
        public static void Track_Click_AddTeamMember(AddTeamMemberSources source) => Track("Click_AddTeamMember", "Source", source);
        public static void Track_Click_RefreshTeamMembers(RefreshTeamMembersSources? source = null) => Track("Click_RefreshTeamMembers", "Source", source);
        public static void Track_Show_ExportTeamMembers(ExportTeamMemberSources source) => Track("Show_ExportTeamMembers", "Source", source);
        public static void Track_Click_BuyNow(BuyNowSources source) => Track("Click_BuyNow", "Source", source);
        public static void Track_Click_SubscriptionMoreInformation(BuyNowSources source) => Track("Click_SubscriptionMoreInformation", "Source", source);
        public static void Track_SignIn(SignInSources source) => Track("SignIn", "Source", source);
        public static void Track_Click_Share_ShareProject(ShareProjectLocations location) => Track("Click_Share_ShareProject", "Location", location);
        public static void Track_Click_Share_CopyLink(string details) => Track("Click_Share_CopyLink", "Details", details);
        public static void Track_Click_Share_SendAsMpp(string details) => Track("Click_Share_SendAsMpp", "Details", details);
        public static void Track_Click_Share_SendAsPdf(string details) => Track("Click_Share_SendAsPdf", "Details", details);
        public static void Track_Click_RealTimeCollab(RealTimeCollaborationLocations location) => Track("Click_RealTimeCollab", "Location", location);
        public static void Track_Click_SaveToDrive365(SaveToDrive365Sources source) => Track("Click_SaveToDrive365", "Source", source);
        /// <summary>
        /// Sends a TrackedEvents member as the Action property of the ProjectRestrictions event,
        /// not as the event name.
        /// </summary>
        public static void Track_ProjectRestrictions(TrackedEvents action) => Track("ProjectRestrictions", "Action", action);
        public static void Track_TrialOverEnforcement(TrackEnforcementAction action) => Track("TrialOverEnforcement", "Action", action);
        public static void Track_SubscriptionExpiredEnforcement(TrackEnforcementAction action) => Track("SubscriptionExpiredEnforcement", "Action", action);
        public static void Track_WhyUpgradeEnforcement(TrackEnforcementAction action) => Track("WhyUpgradeEnforcement", "Action", action);
        public static void Track_StoreEnforcement(TrackStoreEnforcementAction action) => Track("StoreEnforcement", "Action", action);
        public static void Track_ProjectsExplorerSearch(string searchText) => Track("ProjectsExplorerSearch", "SearchText", searchText);

        public static void Track_ProjectsExplorerNewProject(string fileName, string pickerName)
        {
            // Null file or picker names are sent as empty strings, so both keys are always
            // present.
            TrackEvent("ProjectsExplorerNewProject", new Dictionary<string, string> { { "FileName", fileName ?? string.Empty }, { "Picker", pickerName ?? string.Empty } });
        }

        public static void Track_SwitchTable(string tableName, bool isResource) => TrackSwitch("SwitchTable", tableName, isResource);
        public static void Track_SwitchFilter(string filterName, bool isResource) => TrackSwitch("SwitchFilter", filterName, isResource);
        public static void Track_SwitchGroup(string groupName, bool isResource) => TrackSwitch("SwitchGroup", groupName, isResource);

        /// <summary>
        /// For example, Track_SwitchFilter("Critical", false) sends the SwitchFilter event with
        /// Name=Critical and IsResource=False. A null name is sent as an empty string.
        /// </summary>
        static void TrackSwitch(string name, string itemName, bool isResource)
        {
            TrackEvent(name, new Dictionary<string, string> { { "Name", itemName ?? string.Empty }, { "IsResource", isResource.ToString() } });
        }
    }
}
