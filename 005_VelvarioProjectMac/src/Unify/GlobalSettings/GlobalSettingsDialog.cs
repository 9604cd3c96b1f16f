/*
 * Drives a modal macOS window that edits organization-wide scheduling defaults, a holiday list,
 * and the calendars, tables and reports held either in the current project file or in the shared
 * global store. AwakeFromNib localizes the controls and wires handlers, then loads the settings
 * off the main thread and fills the schedule controls, holiday grid and organizer lists back on
 * the main thread, keeping the tab view hidden behind a spinner until that finishes. Edits are
 * staged in the controls and in in-memory lists, where removal only sets Deleted; OK copies them
 * into UPSHelper.Instance.GlobalSettings and the project file, then starts an asynchronous save.
 * Which list a copy, rename or delete button acts on depends on the selected organizer tab, the
 * task/resource toggle and a per-tab file-or-global flag.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Foundation;
using AppKit;
using ObjCRuntime;
using CoreGraphics;
using SolroTro;
using SolroTro.Models;
using Funks = SolroTro.Funks;
using static SolroTro.Models.TemplateOptions;
using Velvario.GlobalTemplate.Standard;
using Global = Velvario.GlobalTemplate.Standard.Global;
using MyTable = SolroTro.Models.TemplateOptions.Table;
using MyReport = SolroTro.Models.TemplateOptions.Report;
using MyCalendar = SolroTro.Models.TemplateOptions.Calendar;
using MPPDate = ValdeTra.Mpp.MPPDate;
using MPPBool = ValdeTra.Mpp.MPPBool;
using MPPUtility = ValdeTra.Mpp.MPPUtility;
using MPPFieldType = ValdeTra.Mpp.MPPFieldType;
using MPPFile = ValdeTra.Mpp.MPPFile;
using GridCellViewModelPackage = Velvario.CommonAppLogic.GridViewModelPackage.GridCellViewModelPackage;
using BitMatrix = ValdeTra.BitMatrix;

namespace Velvario.ProjectMac.Unify.GlobalSettings
{
    [Register("GlobalSettingsDialog")]
    public class GlobalSettingsDialog : NSWindowController
    {
        /// <summary>
        /// Read only in AwakeFromNib, so it must be set before Window is first accessed, which
        /// ShowDialog does. When true, the report tab of the organizer and the third tab of the
        /// main tab view are preselected.
        /// </summary>
        public bool SelectReportsTab;

        /// <summary>
        /// Project file whose calendars, tables, reports, language dictionary and date view options
        /// the dialog reads and writes; it is assigned only by the constructor that takes a file.
        /// </summary>
        MPPFile file;
        MyDocument document;
        /// <summary>
        /// Each list ending in All holds every item loaded for one side and kind, including items
        /// flagged Deleted. The filtered properties below derive the visible lists from them, and
        /// copies are appended to them, so they are the dialog's staged organizer state until OK.
        /// </summary>
        List<OrganizerItem> FileCalendarsAll;
        List<OrganizerItem> GlobalCalendarsAll;
        List<OrganizerItem> FileTaskTablesAll;
        List<OrganizerItem> FileResourceTablesAll;
        List<OrganizerItem> GlobalTaskTablesAll;
        List<OrganizerItem> GlobalResourceTablesAll;
        List<OrganizerItem> FileReportsAll;
        List<OrganizerItem> GlobalReportsAll;
        /// <summary>
        /// Modal session handle and loop flag used by ShowDialog; WindowWillClose clears running so
        /// the loop can end.
        /// </summary>
        nint session;
        bool running;

        /// <summary>
        /// Prefix joined with a number from 1 to 10 to form the keys looked up in
        /// file.Lang.HPVDictionary when the max cost field list is built, for example TASK_COST3.
        /// </summary>
        public static string TaskCostString = "TASK_COST";

        /// <summary>
        /// Localized label filled by SetLanguage and prefixed to the entry of the currently stored
        /// max cost field. It is static, so it holds the text set by the most recent dialog that
        /// ran SetLanguage.
        /// </summary>
        public static string MaxCostString;

        /// <summary>
        /// Raised when a file report is deleted so the caller can see that the file's visual
        /// reports changed; nothing in this class clears it.
        /// </summary>
        public bool UpdateVisualReport;

        /// <summary>
        /// Working copy of the global holidays loaded by SetHolidaysGrid. Grid edits and deletes
        /// change this list in place, and OK assigns the whole list to the settings.
        /// </summary>
        private List<SolroTro.Models.TemplateOptions.Holiday> holidays;

        #region Controls Logic

        /// <summary>
        /// These flags decide which list the shared organizer helpers use: the organizer tab picks
        /// calendars, tables or reports, and on the tables tab the task toggle picks task or
        /// resource tables.
        /// </summary>
        private bool calendarsSelected => organizerTabView.Selected == calendarsTabViewItem;
        private bool reportsSelected => organizerTabView.Selected == reportTabViewItem;
        private bool taskSelected => taskButton.State == NSCellStateValue.On;
        /// <summary>
        /// Each organizer tab keeps its own file-or-global flag, set when one of its tables is
        /// clicked. All three start true, so the file side is the target until the global table is
        /// clicked.
        /// </summary>
        private bool fileSelected => reportsSelected ? fileReportsSelected  : (calendarsSelected ? fileCalendarSelected : fileTableSelected);

        /// <summary>
        /// Evaluated once when the instance is created. A non-admin gets a read-only dialog in
        /// which OK only closes the window.
        /// </summary>
        private bool isEditable = UPSHelper.Instance.IsAdmin();
        /// <summary>
        /// Cleared by the background load task after SetData finishes; while it is true, OK closes
        /// the window without saving anything.
        /// </summary>
        private bool isLoading = true;
        private bool fileCalendarSelected = true;
        private bool fileTableSelected = true;
        private bool fileReportsSelected = true;

        /// <summary>
        /// Deleted is a nullable soft-delete flag: null or false keeps an item visible, only true
        /// hides it. Each access builds a new filtered list, so a row index matches it only while
        /// the table is bound to the same filtered view.
        /// </summary>
        private List<OrganizerItem> FileReports => FileReportsAll.Where(r => !r.Deleted.HasValue || !r.Deleted.Value).ToList();
        private List<OrganizerItem> GlobalReports => GlobalReportsAll.Where(r => !r.Deleted.HasValue || !r.Deleted.Value).ToList();
        private List<OrganizerItem> GlobalCalendars => GlobalCalendarsAll.Where(c => !c.Deleted.HasValue || !c.Deleted.Value).ToList();
        private List<OrganizerItem> GlobalTaskTables => GlobalTaskTablesAll.Where(t => !t.Deleted.HasValue || !t.Deleted.Value).ToList();
        private List<OrganizerItem> GlobalResourceTables => GlobalResourceTablesAll.Where(t => !t.Deleted.HasValue || !t.Deleted.Value).ToList();
        /// <summary>
        /// Any toggle state other than task being On counts as resource, for both the visible and
        /// the full lists.
        /// </summary>
        private List<OrganizerItem> GlobalTables => taskSelected ? GlobalTaskTables : GlobalResourceTables;
        private List<OrganizerItem> GlobalTablesAll => taskSelected ? GlobalTaskTablesAll : GlobalResourceTablesAll;
        private List<OrganizerItem> FileCalendars => FileCalendarsAll.Where(c => !c.Deleted.HasValue || !c.Deleted.Value).ToList();
        private List<OrganizerItem> FileTaskTables => FileTaskTablesAll.Where(t => !t.Deleted.HasValue || !t.Deleted.Value).ToList();
        private List<OrganizerItem> FileResourceTables => FileResourceTablesAll.Where(t => !t.Deleted.HasValue || !t.Deleted.Value).ToList();
        private List<OrganizerItem> FileTables => taskSelected ? FileTaskTables : FileResourceTables;
        private List<OrganizerItem> FileTablesAll => taskSelected ? FileTaskTablesAll : FileResourceTablesAll;
        /// <summary>
        /// These resolve to the lists of the organizer tab now selected; the calendars tab is
        /// tested first, then reports, and any other tab is treated as tables.
        /// </summary>
        private List<OrganizerItem> GlobalItems => GetGlobalItems();
        private List<OrganizerItem> GlobalItemsAll => GetGlobalItemsAll();
        private List<OrganizerItem> FileItems => GetFileItems();
        private List<OrganizerItem> FileItemsAll => GetFileItemsAll();
        /// <summary>
        /// Selected is the side whose table was last clicked on the current tab and NotSelected the
        /// other one. A copy goes from the former into NotSelectedListItemsAll; for example, on the
        /// calendars tab after a click in the global table, NotSelectedListItemsAll is
        /// FileCalendarsAll.
        /// </summary>
        private List<OrganizerItem> SelectedListItems => fileSelected ? FileItems : GlobalItems;
        private List<OrganizerItem> NotSelectedListItems => fileSelected ? GlobalItems : FileItems;

        private List<OrganizerItem> SelectedListItemsAll => fileSelected ? FileItemsAll : GlobalItemsAll;
        private List<OrganizerItem> NotSelectedListItemsAll => fileSelected ? GlobalItemsAll : FileItemsAll;

        private List<OrganizerItem> GetGlobalItems()
        {
            if (calendarsSelected)
                return GlobalCalendars;
            if (reportsSelected)
                return GlobalReports;
            return GlobalTables;
        }

        /// <summary>
        /// The All variants return the stored lists themselves, so adding to or flagging items in
        /// their result changes the dialog's state, while the filtered variants return throwaway
        /// copies.
        /// </summary>
        private List<OrganizerItem> GetGlobalItemsAll()
        {
            if (calendarsSelected)
                return GlobalCalendarsAll;
            if (reportsSelected)
                return GlobalReportsAll;
            return GlobalTablesAll;
        }

        private List<OrganizerItem> GetFileItems()
        {
            if (calendarsSelected)
                return FileCalendars;
            if (reportsSelected)
                return FileReports;
            return FileTables;
        }

        private List<OrganizerItem> GetFileItemsAll()
        {
            if (calendarsSelected)
                return FileCalendarsAll;
            if (reportsSelected)
                return FileReportsAll;
            return FileTablesAll;
        }

        /// <summary>
        /// Cell last selected in the holidays grid. Every cell's mppItem is the Holiday of its row,
        /// which is what the delete button removes.
        /// </summary>
        GridCellViewModelPackage _currentCellPackage;

        /// <summary>
        /// Display texts for the max cost combo box, built by InitializeMaxCostComponents and
        /// assigned to its items.
        /// </summary>
        private List<string> maxCostComboboxItems = new List<string>();
        #endregion

        #region Initial Procedures

        /// <summary>
        /// Runs the window in a manual modal session. Each pass lets the session handle pending
        /// window events, then runs the current run loop in default mode until an input source
        /// fires. The loop stops only once running is false and RunModalSession reports something
        /// other than Continue, which WindowWillClose brings about by clearing running and calling
        /// StopModal; the session is then ended.
        /// </summary>
        public void ShowDialog()
        {
            running = true;
            session = NSApplication.SharedApplication.BeginModalSession(Window);
            long result = (long)NSModalResponse.Continue;
            while (running || result == (long)NSModalResponse.Continue)
            {
                result = NSApplication.SharedApplication.RunModalSession(session);
                NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
            }
            NSApplication.SharedApplication.EndModalSession(session);
        }

        /// <summary>
        /// Exported under the windowWillClose: selector. Clearing running before StopModal is what
        /// lets the loop in ShowDialog leave after the session stops, whichever way the window was
        /// closed.
        /// </summary>
        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification)
        {
            running = false;
            NSApplication.SharedApplication.StopModal();
        }

        /* Called when created from unmanaged code */
        public GlobalSettingsDialog(NativeHandle handle) : base(handle)
        {
            Initialize();
        }
        /* Called when created directly from a XIB file */
        [Export("initWithCoder:")]
        public GlobalSettingsDialog(NSCoder coder) : base(coder)
        {
            Initialize();
        }
        /* Call to load from the XIB/NIB file */
        public GlobalSettingsDialog(MPPFile _file, MyDocument _document) : base("GlobalSettingsDialog")
        {
            file = _file;
            document = _document;
        }
        void Initialize()
        {
        }

        /// <summary>
        /// Name given to new holidays and to holidays whose name is left blank in the grid.
        /// </summary>
        private readonly string noName = "[Unnamed]";

        /// <summary>
        /// Order matters here: SetLanguage fills the combo boxes and MaxCostString, which
        /// SetControlValues later reads, and SetActions hooks the button handlers before any data
        /// arrives. The data load runs as a thread-pool task whose UI work is marshalled back
        /// inside LoadGlobalSettingsData, so the tab selection below happens right away while the
        /// content is still hidden.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            SetLoadingIndicator();
            SetLanguage();
            SetActions();
            Task.Run(async () =>
            {
                await SetData();
                isLoading = false;
            });
            mainTabView.Delegate = new NSTabGlobalSettingsDelegate(this);
            // SelectAt picks the main tab by position, so reordering the tabs in the nib changes
            // which one this shows.
            if (SelectReportsTab)
            {
                organizerTabView.Select(reportTabViewItem);
                mainTabView.SelectAt(2);
            }
        }

        /// <summary>
        /// Sizes the spinner to 25 by 25 points at its current origin, then hides the tab view and
        /// starts the animation until loading ends.
        /// </summary>
        private void SetLoadingIndicator()
        {
            loadingIndicator.Frame = new CGRect(loadingIndicator.Frame.X, loadingIndicator.Frame.Y, 25, 25);
            ToggleContentVisibility(true);
        }

        /// <summary>
        /// InvokeOnMainThread inside LoadGlobalSettingsData waits for its block to run, so the
        /// controls are filled before this queues the spinner's removal.
        /// </summary>
        private async Task SetData()
        {
            await LoadGlobalSettingsData();
            
            ToggleContentVisibilityMain(false);
        }

        private async Task LoadGlobalSettingsData()
        {
            // Refreshes the cached settings before any control reads
            // UPSHelper.Instance.GlobalSettings.
            await UPSHelper.Instance.RefreshGlobalSettingsAsync();
            // All control and table setup runs on the main thread. SetControlValues runs before
            // SetMode, the holiday grid is built next, and the organizer lists are loaded and
            // wired last.
            InvokeOnMainThread(() =>
            {
                SetControlValues();
                SetMode();
                SetHolidaysGrid();
                SetOrganizerTables();
            });
        }

        private void SetControlValues()
        {
            var settings = UPSHelper.Instance.GlobalSettings;
            // One business name feeds the name field on each of the three tabs; a null name shows
            // as empty text.
            nameHolidaysTextEdit.StringValue = nameOrganizerTextEdit.StringValue = nameScheduleTextEdit.StringValue = settings.BusinessName ?? string.Empty;

            // The indexes from the settings select items in the order added by SetLanguage; for
            // example a week start of 1 selects Monday.
            modeCombo.SelectItem(settings.GetTaskMode());
            riskCombo.SelectItem(settings.GetRiskManagement());
            summaryCombo.SelectItem(settings.GetProjectSummary());
            typeCombo.SelectItem(settings.GetTaskType());
            weekCombo.SelectItem(settings.GetWeekStart());
            currencyCombo.SelectItem(settings.GetCurrencyIndex());

            fridayButton.State = GetState(settings.GetWorkingFriday());
            mondayButton.State = GetState(settings.GetWorkingMonday());
            saturdayButton.State = GetState(settings.GetWorkingSaturday());
            sundayButton.State = GetState(settings.GetWorkingSunday());
            thursdayButton.State = GetState(settings.GetWorkingThursday());
            tuesdayButton.State = GetState(settings.GetWorkingTuesday());
            wednesdayButton.State = GetState(settings.GetWorkingWednesday());
            taskmethodCombox.SelectItem(settings.GetTaskStatusMethod());

            // Needs file.Lang and MaxCostString; the stored id decides which entry is labelled and
            // selected. The max cost controls' visibility and the working-day layout then follow
            // the selected task status method.
            InitializeMaxCostComponents(settings.GetMaxCostFieldId()); 
            ManageUIBelowTaskStatusMethodCbx();
        }

        /// <summary>
        /// Copies the controls and staged lists into the cached global settings without saving
        /// them; OkButton_Activated starts the save afterwards. Combo selections are stored as
        /// plain indexes, so their meaning follows the item order set in SetLanguage.
        /// </summary>
        private void SetGlobalValues()
        {
            var settings = UPSHelper.Instance.GlobalSettings;

            // Update items that the user saves on MPPFile object level
            settings.SetTaskMode((int)modeCombo.SelectedIndex);
            settings.SetRiskManagement((int)riskCombo.SelectedIndex);
            settings.SetProjectSummary((int)summaryCombo.SelectedIndex);
            settings.SetTaskType((int)typeCombo.SelectedIndex);
            settings.SetWeekStart((int)weekCombo.SelectedIndex);
            settings.SetCurrency((int)currencyCombo.SelectedIndex);
            settings.SetWorkingFriday(GetState(fridayButton.State));
            settings.SetWorkingMonday(GetState(mondayButton.State));
            settings.SetWorkingSaturday(GetState(saturdayButton.State));
            settings.SetWorkingSunday(GetState(sundayButton.State));
            settings.SetWorkingThursday(GetState(thursdayButton.State));
            settings.SetWorkingTuesday(GetState(tuesdayButton.State));
            settings.SetWorkingWednesday(GetState(wednesdayButton.State));
            settings.SetTaskStatusMethod((int)taskmethodCombox.SelectedIndex);
            // The max cost id is 0 when the first task status method is selected and otherwise the
            // combo index plus one, which InitializeMaxCostComponents reverses: choosing index 2
            // stores 3, and on the next load id 3 selects index 2 again, the TASK_COST3 entry.
            settings.SetMaxCostFieldId(taskmethodCombox.SelectedIndex == 0? 0: (int)maxcostCombox.SelectedIndex + 1);

            // Only the schedule tab's field is read; NameTextEdit_EditingEnded keeps the three
            // name fields equal.
            settings.BusinessName = nameScheduleTextEdit.StringValue;

            settings.Holidays = holidays;

            // Only organizer items whose ID is -1 and that are not flagged Deleted are written;
            // items with any other ID are left out. Task and resource tables are stored together
            // in one Tables list.
            settings.OrganizerData.Calendars = GlobalCalendarsAll.Where(c => c.ID == -1 && (!c.Deleted.HasValue || !c.Deleted.Value)).Cast<MyCalendar>().ToList();
            settings.OrganizerData.Tables = GlobalTaskTablesAll.Concat(GlobalResourceTablesAll).Where(t => t.ID == -1 && (!t.Deleted.HasValue || !t.Deleted.Value)).Cast<MyTable>().ToList();
            settings.OrganizerData.Reports = GlobalReportsAll.Where(r => r.ID == -1 && (!r.Deleted.HasValue || !r.Deleted.Value)).Cast<MyReport>().ToList();
            settings.SetByUser = true;
        }

        /// <summary>
        /// Writes the file's visible calendars, tables and reports back into the file, so items
        /// flagged Deleted drop out and copies added from the global side are included. Task and
        /// resource tables are joined into one list.
        /// </summary>
        private void SetFileValues()
        {
            Global.SetFileCalendars(file, FileCalendars.Cast<MyCalendar>().ToList());
            Global.SetFileTables(file, FileTaskTables.Concat(FileResourceTables).Cast<MyTable>().ToList());
            Global.SetFileReports(file, FileReports.Cast<MyReport>().ToList());
        }

        /// <summary>
        /// Must run before SetControlValues: the combo boxes receive their items here, and the
        /// order of the Add calls fixes the index each choice is stored as, for example week start
        /// 0 for Sunday through 6 for Saturday, and task type 0 duration, 1 work, 2 units.
        /// </summary>
        private void SetLanguage()
        {
            Window.Title = MyDocument.GetRibbonText("kFileAccount_GlobalSettings");
            // For non-admins the OK button is labelled Close; it still goes through
            // OkButton_Activated, which then only closes.
            okButton.Title = MyDocument.GetRibbonText(isEditable ? "kOK" : "kClose");
            cancelButton.Title = MyDocument.GetRibbonText("kCancel");
            helpButton.Title = MyDocument.GetRibbonText("kHelp");

            holidaysTabViewItem.Label = MyDocument.GetRibbonText("kGlobalSettings_Holidays");
            scheduleTabViewItem.Label = MyDocument.GetRibbonText("kTools_Options_Schedule");
            organizerTabViewItem.Label = MyDocument.GetRibbonText("kFRMOrganizer");
            calendarsTabViewItem.Label = MyDocument.GetRibbonText("kFRMOrganizer_Calendars");
            tablesTabViewItem.Label = MyDocument.GetRibbonText("kFRMOrganizer_Tables");
            reportTabViewItem.Label = MyDocument.GetRibbonText("kReports");

            modeText.StringValue = MyDocument.GetRibbonText("kTools_Options_Schedule_TaskMode");
            riskText.StringValue = MyDocument.GetRibbonText("kGlobalSettings_Risk");
            summaryText.StringValue = MyDocument.GetRibbonText("kTools_Options_View_ShowProjectSummary") + ":";
            typeText.StringValue = MyDocument.GetRibbonText("kTools_Options_Schedule_TaskType");
            weekText.StringValue = MyDocument.GetRibbonText("kTools_Options_Calendar_WeekStarts");
            currencyText.StringValue = MyDocument.GetRibbonText("kDashboard_Currency");
            daysText.StringValue = MyDocument.GetRibbonText("kFRMRep_WorkingDays");

            fridayButton.Title = MyDocument.GetRibbonText("kDay_Friday");
            mondayButton.Title = MyDocument.GetRibbonText("kDay_Monday");
            saturdayButton.Title = MyDocument.GetRibbonText("kDay_Saturday");
            sundayButton.Title = MyDocument.GetRibbonText("kDay_Sunday");
            thursdayButton.Title = MyDocument.GetRibbonText("kDay_Thursday");
            tuesdayButton.Title = MyDocument.GetRibbonText("kDay_Tuesday");
            wednesdayButton.Title = MyDocument.GetRibbonText("kDay_Wednesday");

            nameScheduleText.StringValue = MyDocument.GetRibbonText("kFileAccount_BussinesName");
            nameHolidaysText.StringValue = MyDocument.GetRibbonText("kFileAccount_BussinesName");
            nameOrganizerText.StringValue = MyDocument.GetRibbonText("kFileAccount_BussinesName");

            deleteHolidayButton.Title = MyDocument.GetRibbonText("kGlobalSettings_Delete");

            copyCalendarButton.Title = MyDocument.GetRibbonText("kGlobalSettings_Copy");
            deleteCalendarButton.Title = MyDocument.GetRibbonText("kGlobalSettings_Delete");
            renameCalendarButton.Title = MyDocument.GetRibbonText("kGlobalSettings_Rename");

            copyTableButton.Title = MyDocument.GetRibbonText("kGlobalSettings_Copy");
            deleteTableButton.Title = MyDocument.GetRibbonText("kGlobalSettings_Delete");
            renameTableButton.Title = MyDocument.GetRibbonText("kGlobalSettings_Rename");

            copyReportsButton.Title = MyDocument.GetRibbonText("kGlobalSettings_Copy");
            deleteReportsButton.Title = MyDocument.GetRibbonText("kGlobalSettings_Delete");
            renameReportsButton.Title = MyDocument.GetRibbonText("kGlobalSettings_Rename");

            resourceButton.Title = MyDocument.GetRibbonText("kFRMTableMore_Resource");
            taskButton.Title = MyDocument.GetRibbonText("kFRMTableMore_Task");

            currentCalendarText.StringValue = MyDocument.GetRibbonText("kGlobalSettings_Project");
            globalCalendarText.StringValue = MyDocument.GetRibbonText("kGlobalSettings_Global");

            currentTableText.StringValue = MyDocument.GetRibbonText("kGlobalSettings_Project");
            globalTableText.StringValue = MyDocument.GetRibbonText("kGlobalSettings_Global");

            currentReportsLabel.StringValue = MyDocument.GetRibbonText("kGlobalSettings_Project");
            globalReportsLabel.StringValue = MyDocument.GetRibbonText("kGlobalSettings_Global");

            taskStatusMethodLabel.StringValue = MyDocument.GetRibbonText("kTask_Status_Method") + ":";
            maxCostFieldLabel.StringValue = MyDocument.GetRibbonText("kMax_Cost_Field") + ":";

            modeCombo.RemoveAll();
            modeCombo.Add(GetLanguageText("kTaskMode_Auto"));
            modeCombo.Add(GetLanguageText("kTaskMode_Manually"));

            riskCombo.RemoveAll();
            riskCombo.Add(GetLanguageText("kBool_no"));
            riskCombo.Add(GetLanguageText("kBool_yes"));

            summaryCombo.RemoveAll();
            summaryCombo.Add(GetLanguageText("kBool_no"));
            summaryCombo.Add(GetLanguageText("kBool_yes"));

            typeCombo.RemoveAll();
            typeCombo.Add(GetLanguageText("kTaskType_duration"));
            typeCombo.Add(GetLanguageText("kTaskType_work"));
            typeCombo.Add(GetLanguageText("kTaskType_units"));

            weekCombo.RemoveAll();
            weekCombo.Add(GetLanguageText("kDay_Sunday"));
            weekCombo.Add(GetLanguageText("kDay_Monday"));
            weekCombo.Add(GetLanguageText("kDay_Tuesday"));
            weekCombo.Add(GetLanguageText("kDay_Wednesday"));
            weekCombo.Add(GetLanguageText("kDay_Thursday"));
            weekCombo.Add(GetLanguageText("kDay_Friday"));
            weekCombo.Add(GetLanguageText("kDay_Saturday"));

            // Currency entries are literal codes and symbols, not localized text; their index is
            // what SetCurrency stores, from 0 for USD to 6 for AUD.
            currencyCombo.RemoveAll();
            currencyCombo.Add(GetTextObject("USD ($)"));
            currencyCombo.Add(GetTextObject("EUR (€)"));
            currencyCombo.Add(GetTextObject("GBP (£)"));
            currencyCombo.Add(GetTextObject("JPY (¥)"));
            currencyCombo.Add(GetTextObject("CHF (CHF)"));
            currencyCombo.Add(GetTextObject("CAD ($)"));
            currencyCombo.Add(GetTextObject("AUD ($)"));

            taskmethodCombox.RemoveAll();
            // This combo box is filled through its items list rather than Add. Selecting its first
            // entry hides the max cost controls and stores a max cost id of 0.
            taskmethodCombox.items = new List<string>() { GetLanguageText("kPComplete_Statusdate").ToString(), GetLanguageText("kDeadline_Maxcost").ToString() };
            // Set here so that InitializeMaxCostComponents, called later from SetControlValues,
            // can prefix the stored entry with it.
            MaxCostString = GetLanguageText("kMax_Cost").ToString();
        }

        /// <summary>
        /// Applies isEditable to the schedule controls, the name fields, the holiday delete button
        /// and the calendar and table buttons; the calendar and table buttons are set again by
        /// their own state methods when the organizer is wired right after this. The report buttons
        /// are not touched here and take their state from SetReportsButton. Cancel is hidden for
        /// non-admins, leaving only the Close-labelled OK button.
        /// </summary>
        private void SetMode()
        {
            modeCombo.Enabled = isEditable;
            riskCombo.Enabled = isEditable;
            summaryCombo.Enabled = isEditable;
            typeCombo.Enabled = isEditable;
            weekCombo.Enabled = isEditable;
            currencyCombo.Enabled = isEditable;

            fridayButton.Enabled = isEditable; 
            mondayButton.Enabled = isEditable;
            saturdayButton.Enabled = isEditable;
            sundayButton.Enabled = isEditable;
            thursdayButton.Enabled = isEditable;
            tuesdayButton.Enabled = isEditable;
            wednesdayButton.Enabled = isEditable;

            nameScheduleTextEdit.Enabled = isEditable; 
            nameHolidaysTextEdit.Enabled = isEditable;
            nameOrganizerTextEdit.Enabled = isEditable;

            taskmethodCombox.Enabled = isEditable;
            maxcostCombox.Enabled = isEditable;

            deleteHolidayButton.Enabled = isEditable;
            
            copyCalendarButton.Enabled = isEditable;
            renameCalendarButton.Enabled = isEditable;
            deleteCalendarButton.Enabled = isEditable;
            
            copyTableButton.Enabled = isEditable;
            renameTableButton.Enabled = isEditable;
            deleteTableButton.Enabled = isEditable;

            cancelButton.Hidden = !isEditable;
        }

        /// <summary>
        /// Convert between checkbox states and the working-day flags; any state other than On,
        /// including Mixed, reads as false.
        /// </summary>
        private NSCellStateValue GetState(bool value) => value? NSCellStateValue.On : NSCellStateValue.Off;
        private bool GetState(NSCellStateValue value) => value == NSCellStateValue.On;
        /// <summary>
        /// Wrap strings as NSObject for NSComboBox.Add; GetLanguageText looks the key up in the
        /// ribbon text table first.
        /// </summary>
        private NSObject GetTextObject(string text) => NSObject.FromObject(text);
        private NSObject GetLanguageText(string key) => NSObject.FromObject(MyDocument.GetRibbonText(key));

        /// <summary>
        /// Shows either the spinner or the tab view, never both at once.
        /// </summary>
        private void ToggleContentVisibility(bool showLoading)
        {
            mainTabView.Hidden = showLoading;

            if (showLoading)
            {
                loadingIndicator.StartAnimation(this);
            }
            else
            {
                loadingIndicator.StopAnimation(this);
            }
        }

        /// <summary>
        /// Queues the toggle on the main thread without waiting, for callers running on a
        /// background thread such as SetData.
        /// </summary>
        private void ToggleContentVisibilityMain(bool showLoading)
        {
            BeginInvokeOnMainThread(() =>
            {
                ToggleContentVisibility(showLoading);
            });
        }

        #endregion

        #region Actions

        /// <summary>
        /// Runs once from AwakeFromNib. The holiday, calendar, table and report handlers are
        /// attached by their own setup methods, each time those methods run.
        /// </summary>
        private void SetActions()
        {
            cancelButton.Activated += CancelButton_Activated;
            okButton.Activated += OkButton_Activated;
            helpButton.Activated += HelpButton_Activated;

            taskButton.Activated += TaskButton_Activated;
            resourceButton.Activated += ResourceButton_Activated;

            nameScheduleTextEdit.EditingEnded += NameTextEdit_EditingEnded;
            nameHolidaysTextEdit.EditingEnded += NameTextEdit_EditingEnded;
            nameOrganizerTextEdit.EditingEnded += NameTextEdit_EditingEnded;

            // Changing the task status method shows or hides the max cost controls and moves the
            // working-day checkboxes to match.
            taskmethodCombox.SelectionChanged += (sender, e) =>
            {
                ManageUIBelowTaskStatusMethodCbx();
            };
        }

        /// <summary>
        /// Builds ten entries from the file language dictionary keys TASK_COST1 to TASK_COST10; the
        /// entry whose number equals maxCostId is shown as MaxCostString followed by the field name
        /// in parentheses. The selection is maxCostId minus one, so id 4 selects index 3, while an
        /// id of 0 or less selects index 8, the TASK_COST9 entry.
        /// </summary>
        private void InitializeMaxCostComponents(int maxCostId)
        {
            for (int indxMaxCost = 1; indxMaxCost <= 10; indxMaxCost++)
            {
                string maxcostText;
                if (indxMaxCost == maxCostId)
                {
                    maxcostText = MaxCostString + " (" + (file.Lang.HPVDictionary[TaskCostString + indxMaxCost.ToString()]).ToString() + ")";
                }
                else
                {
                    maxcostText = (file.Lang.HPVDictionary[TaskCostString + indxMaxCost.ToString()]).ToString();
                }
                maxCostComboboxItems.Add(maxcostText);
            }
            maxcostCombox.items = maxCostComboboxItems;
            maxcostCombox.SelectItem((maxCostId > 0) ? maxCostId - 1 : 8);
        }

        /// <summary>
        /// The first task status method hides the max cost label and combo box. The working-day
        /// label and checkboxes then take a fixed y for each state, hidden versus shown: the label
        /// 75 versus 48, the row of Monday, Tuesday, Wednesday and Sunday 46 versus 25, and the row
        /// of Thursday, Friday and Saturday 20 versus 5. Their x and size are kept.
        /// </summary>
        private void ManageUIBelowTaskStatusMethodCbx()
        {
            bool HideMaxCostControls = (taskmethodCombox.SelectedIndex == 0) ? true : false;
            maxCostFieldLabel.Hidden = maxcostCombox.Hidden = HideMaxCostControls;

            daysText.Frame = new CGRect(new CGPoint(daysText.Frame.X, HideMaxCostControls ? 75 : 48), daysText.Frame.Size);

            mondayButton.Frame = new CGRect(new CGPoint(mondayButton.Frame.X, HideMaxCostControls ? 46 : 25), mondayButton.Frame.Size);
            tuesdayButton.Frame = new CGRect(new CGPoint(tuesdayButton.Frame.X, HideMaxCostControls ? 46 : 25), tuesdayButton.Frame.Size);
            wednesdayButton.Frame = new CGRect(new CGPoint(wednesdayButton.Frame.X, HideMaxCostControls ? 46 : 25), wednesdayButton.Frame.Size);

            thursdayButton.Frame = new CGRect(new CGPoint(thursdayButton.Frame.X, HideMaxCostControls ? 20 : 5), thursdayButton.Frame.Size);
            fridayButton.Frame = new CGRect(new CGPoint(fridayButton.Frame.X, HideMaxCostControls ? 20 : 5), fridayButton.Frame.Size);
            saturdayButton.Frame = new CGRect(new CGPoint(saturdayButton.Frame.X, HideMaxCostControls ? 20 : 5), saturdayButton.Frame.Size);

            sundayButton.Frame = new CGRect(new CGPoint(sundayButton.Frame.X, HideMaxCostControls ? 46 : 25), sundayButton.Frame.Size);
        }

        /// <summary>
        /// Copies the field that finished editing into all three name fields, so the schedule field
        /// read by SetGlobalValues matches what was typed on any tab. Nothing is copied when the
        /// sender does not resolve to a text field.
        /// </summary>
        private void NameTextEdit_EditingEnded(object sender, EventArgs e)
        {
            var textField = (sender as NSNotification)?.Object as NSTextField;
            if (textField != null)
            {
                nameHolidaysTextEdit.StringValue = nameOrganizerTextEdit.StringValue = nameScheduleTextEdit.StringValue = textField.StringValue;
            }
        }

        /// <summary>
        /// The task and resource buttons work as a pair: turning one on clears the other, and both
        /// lists are rebound because FileTables and GlobalTables follow taskSelected.
        /// </summary>
        private void ResourceButton_Activated(object sender, EventArgs e)
        {
            taskButton.State = NSCellStateValue.Off;
            RefreshFileList();
            RefreshGlobalList();
        }

        private void TaskButton_Activated(object sender, EventArgs e)
        {
            resourceButton.State = NSCellStateValue.Off;
            RefreshFileList();
            RefreshGlobalList();
        }

        private void HelpButton_Activated(object sender, EventArgs e)
        {
            MacUtils.OpenUrl(Funks.ExternalFunkLinkBuilder.GetLink(Funks.ExternalFunks.OpenSolutionOverviewPage));
        }

        /// <summary>
        /// Non-admins and clicks made while loading only close. Otherwise the steps run in order:
        /// holiday validation keeps the window open on overlap, global and file values are staged,
        /// the window closes, and the save task is then started without being awaited.
        /// </summary>
        private void OkButton_Activated(object sender, EventArgs e)
        {
            if (isLoading || !isEditable)
            {
                Close();
                return;
            }
            if (!AreHolidaysValid())
                return;

            SetGlobalValues();
            SetFileValues();

            Close();

            UPSHelper.Instance.SaveGlobalSettingsAsync();
        }

        /// <summary>
        /// The overlap check runs only while the holidays tab is selected; on failure the message
        /// is shown through ErrorHandler and false keeps the dialog open.
        /// </summary>
        public bool AreHolidaysValid()
        {
            if (mainTabView.Selected == holidaysTabViewItem && Global.IsOverlapping(holidays))
            {
                ErrorHandler.ShowMessage(AppDelegate.lang.ValueForKeyNewLine("kGlobalSettings_HolidayOverlap"), NSAlertStyle.Informational);
                return false;
            }
            return true;
        }

        private void CancelButton_Activated(object sender, EventArgs e)
        {
            Close();
        }

        #endregion

        #region Holidays Grid 

        /// <summary>
        /// Loads the holiday list afresh from Global and configures the grid for single-cell
        /// selection with fixed, non-reorderable columns, editable only by admins.
        /// </summary>
        private void SetHolidaysGrid()
        {
            holidays = Global.GetGlobalHolidays();

            holidaysTableView.CanEdit = isEditable;
            holidaysTableView.canReorderRowsByDraggingColumn = -1;
            holidaysTableView.canResizeColumns = false;
            holidaysTableView.canReorderColumns = false;
            holidaysTableView.canSelectCells = true;
            holidaysTableView.canSelectMultipleCells = false;
            holidaysTableView.canSelectColumns = false;
            holidaysTableView.canSelectMultipleCells = false;
            holidaysTableView.parentFile = file;

            holidaysTableView.headerContent = new List<GridCellViewModelPackage>();
            var headerName = new GridCellViewModelPackage { text = AppDelegate.lang.ValueForKey("kCalendar_Name") };
            var headerStart = new GridCellViewModelPackage { text = AppDelegate.lang.ValueForKey("kCalendar_Start") };
            var headerFinish = new GridCellViewModelPackage { text = AppDelegate.lang.ValueForKey("kCalendar_Finish") };
            // Header packages carry each column's data type, date format and a default mppData;
            // the two date columns default to today at midnight as an MPPDate of this file.
            headerStart.mppData = new MPPDate(file, new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day));
            headerFinish.mppData = new MPPDate(file, new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day));
            headerStart.dateFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            headerFinish.dateFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            headerStart.datePickerShowsClock = false;
            headerFinish.datePickerShowsClock = false;
            var headerYearly = new GridCellViewModelPackage { text = AppDelegate.lang.ValueForKey("kRecurring_Yearly") };

            // Column widths come from eighths of the scroll view width minus 20, with the last
            // column taking what integer division leaves. Example: a 425-point view gives 405,
            // eighths of 50, so name 150, start 100, finish 100 and yearly 405 minus 350, which is
            // 55.
            var tblWidth = (int)holidaysTableView.EnclosingScrollView.Frame.Width - 20;
            var tblRowWidth = tblWidth / 8;
            headerName.width = tblRowWidth * 3;
            headerStart.width = tblRowWidth * 2;
            headerFinish.width = tblRowWidth * 2;
            headerYearly.width = tblWidth - tblRowWidth * 7;
            holidaysTableView.RowHeight = 24;
            holidaysTableView.headerContent.Add(headerName);
            holidaysTableView.headerContent.Add(headerStart);
            holidaysTableView.headerContent.Add(headerFinish);
            holidaysTableView.headerContent.Add(headerYearly);
            holidaysTableView.headerHeight = 22;
            holidaysTableView.headerContent.ForEach(header =>
            {
                header.textAlignment = 1;
                header.isEditable = isEditable;
            });
            headerName.dataType = MPPFieldType.STRING;
            // This literal is the same text as noName, which blank names are replaced with.
            headerName.mppData = "[Unnamed]";
            headerStart.dataType = MPPFieldType.MPPDate;
            headerFinish.dataType = MPPFieldType.MPPDate;
            headerYearly.dataType = MPPFieldType.MPPBool;
            headerYearly.mppData = new MPPBool(file, false);

            holidaysTableView.CanDelete = false;
            // selectionChanged keeps the delete button's target current, and editingEnded sends
            // each committed cell edit into the holidays list.
            holidaysTableView.selectionChanged = HolidaysGridSelectionChanged;
            holidaysTableView.editingEnded = HolidaysGridEditingEnded;

            SetHolidaysGridCells();
            // Attached here, so running SetHolidaysGrid a second time would attach a second
            // handler.
            deleteHolidayButton.Activated += DeleteHolidayButton_Activated;
        }

        /// <summary>
        /// Removes the holiday behind the last selected cell by reference, then rebuilds the grid.
        /// With no selected cell, or a cell without a holiday, nothing happens.
        /// </summary>
        private void DeleteHolidayButton_Activated(object sender, EventArgs e)
        {
            var holiday = _currentCellPackage?.mppItem as SolroTro.Models.TemplateOptions.Holiday;
            if (holiday == null)
                return;
            holidays.Remove(holiday);
            SetHolidaysGridCells();
        }

        /// <summary>
        /// Column order of the holidays grid. The values serve as column indexes in the edit
        /// handler and as the loop bounds when cells are built, so they must match the header order
        /// set in SetHolidaysGrid.
        /// </summary>
        internal enum ColumnHoliday
        {
            Name,
            StartDate,
            FinishDate,
            Yearly
        }

        private void HolidaysGridSelectionChanged()
        {
            RefreshDeleteButton(holidaysTableView);
        }

        /// <summary>
        /// A row counts as new when it lies past the built rows or its first cell has no holiday. A
        /// new row gets a fresh Holiday from CreateHoliday, which is added to the list only if the
        /// edit changed something.
        /// </summary>
        private void HolidaysGridEditingEnded(int row, int column, String value)
        {
            var newRow = row >= holidaysTableView.gridContent.Count || holidaysTableView.gridContent[row][0].mppItem == null;
            var changed = false;

            var holiday = newRow ? CreateHoliday() : holidaysTableView.gridContent[row][0].mppItem as SolroTro.Models.TemplateOptions.Holiday;
            DateTime tmpDate;
            switch (column)
            {
                //Edit Name
                case (int)ColumnHoliday.Name:
                    // A blank or whitespace name becomes noName; on a new row the name is always
                    // applied, even when it equals the default.
                    if (string.IsNullOrWhiteSpace(value))
                        value = noName;
                    if (newRow || value != holiday.Name)
                    {
                        holiday.Name = value;
                        changed = true;
                    }
                    break;
                //Edit start date
                case (int)ColumnHoliday.StartDate:
                    // Text that fails to parse gives DateTime.MinValue and the edit is ignored. On
                    // a new row the date sets both ends, so the holiday spans that single day.
                    tmpDate = ParseEnteredDate(value).Date;
                    if (tmpDate != DateTime.MinValue)
                    {
                        if (newRow)
                        {
                            holiday.SetStartDate(tmpDate);
                            holiday.SetFinishDate(tmpDate);
                            changed = true;
                        }
                        else
                        {
                            // Moving the start past the finish drags the finish along: a holiday
                            // from day 10 to day 12 whose start is set to day 15 becomes day 15 to
                            // day 15.
                            if (tmpDate != holiday.GetStartDate())
                            {
                                holiday.SetStartDate(tmpDate);
                                if (DateTime.Compare(holiday.GetStartDate(), holiday.GetFinishDate()) > 0)
                                {
                                    holiday.SetFinishDate(holiday.GetStartDate());
                                }
                                changed = true;
                            }
                        }
                    }
                    break;
                //Edit end date
                case (int)ColumnHoliday.FinishDate:
                    tmpDate = ParseEnteredDate(value).Date;
                    if (tmpDate != DateTime.MinValue)
                    {
                        if (newRow)
                        {
                            holiday.SetStartDate(tmpDate);
                            holiday.SetFinishDate(tmpDate);
                            changed = true;
                        }
                        else
                        {
                            // Mirror rule for the finish: setting day 8 on a day 10 to day 12
                            // holiday moves the start too, giving day 8 to day 8.
                            if (tmpDate != holiday.GetFinishDate())
                            {
                                holiday.SetFinishDate(tmpDate);
                                if (DateTime.Compare(holiday.GetStartDate(), holiday.GetFinishDate()) > 0)
                                {
                                    holiday.SetStartDate(holiday.GetFinishDate());
                                }
                                changed = true;
                            }
                        }
                    }
                    break;
                //Edit yearly
                case (int)ColumnHoliday.Yearly:
                    // The entered text is parsed through MPPBool for this file, the same type the
                    // grid cells use to show the yearly value.
                    var isYearly = new MPPBool(file, value).Bool;
                    if (newRow || isYearly != holiday.GetYearly())
                    {
                        holiday.SetYearly(isYearly);
                        changed = true;
                    }
                    break;
            }

            // Any change resets Id to -1, the value CreateHoliday also gives new holidays.
            if (changed)
            {
                holiday.Id = -1;
                if (newRow)
                    holidays.Add(holiday);
            }

            // Rebuilt even when nothing changed, so an ignored entry is replaced by the stored
            // value on screen.
            SetHolidaysGridCells();
        }

        /// <summary>
        /// Rebuilds every row from holidays in list order. Each cell points at its holiday through
        /// mppItem, which is how edits and deletes find the holiday, and cells are editable only
        /// for admins.
        /// </summary>
        private void SetHolidaysGridCells()
        {
            holidaysTableView.gridContent = new List<List<GridCellViewModelPackage>>();
            foreach (var holiday in holidays)
            {
                var cellList = new List<GridCellViewModelPackage>();
                for (ColumnHoliday i = 0; i <= ColumnHoliday.Yearly; i++)
                {
                    var cell = new GridCellViewModelPackage();
                    cell.mppItem = holiday;
                    cell.isEditable = isEditable;
                    cellList.Add(cell);
                    switch (i)
                    {
                        case ColumnHoliday.Name:
                            cell.text = holiday.Name;
                            break;
                        case ColumnHoliday.StartDate:
                        case ColumnHoliday.FinishDate:
                            SetDateTimeCell(cell, i == ColumnHoliday.StartDate ? holiday.GetStartDate() : holiday.GetFinishDate());
                            break;
                        case ColumnHoliday.Yearly:
                            var yearly = new MPPBool(file, holiday.GetYearly());
                            cell.text = yearly.ToString();
                            cell.dataType = MPPFieldType.MPPBool;
                            cell.mppData = yearly;
                            break;
                    }
                }
                holidaysTableView.gridContent.Add(cellList);
            }
            holidaysTableView.Populate();
            holidaysView.SetNeedsDisplayInRect(new CGRect(0, 0, holidaysView.Frame.Width, holidaysView.Frame.Height));
        }

        /// <summary>
        /// The cell text uses the file's default date view format, while the date picker and
        /// ParseEnteredDate use the current culture's short date pattern.
        /// </summary>
        public void SetDateTimeCell(GridCellViewModelPackage currentCell, DateTime date)
        {
            currentCell.mppData = new MPPDate(file, date);
            currentCell.text = (currentCell.mppData as MPPDate).ToString(file.OptionsViewDate.Default);
            currentCell.dataType = MPPFieldType.MPPDate;
            currentCell.dateFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            currentCell.datePickerShowsClock = false;
        }

        /// <summary>
        /// Parses strictly against the current culture's short date pattern with invariant-culture
        /// symbols; any failure, including null or text in another order or separator, returns
        /// DateTime.MinValue, which the callers treat as no date.
        /// </summary>
        private DateTime ParseEnteredDate(string value)
        {
            DateTime result = DateTime.MinValue;
            try
            {
                result = DateTime.ParseExact(value, CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern, CultureInfo.InvariantCulture);
            }
            catch { }
            return result;
        }

        /// <summary>
        /// New holidays default to a single day, today, named noName, not yearly, with Id -1.
        /// </summary>
        SolroTro.Models.TemplateOptions.Holiday CreateHoliday()
        {
            var holiday = new SolroTro.Models.TemplateOptions.Holiday();
            holiday.Id = -1;
            holiday.SetStartDate(DateTime.Today);
            holiday.SetFinishDate(DateTime.Today);
            holiday.Name = noName;
            holiday.SetYearly(false);
            return holiday;
        }

        /// <summary>
        /// Takes the first selected cell; a row past the built content counts as no selection. The
        /// delete button is then enabled only for admins who have a target cell.
        /// </summary>
        private void RefreshDeleteButton(EditableGrid grid)
        {
            var cell = grid.selectionMatrix?.GetSelectedCells()?.FirstOrDefault();
            if (cell != null && cell.row < grid.gridContent.Count)
            {
                _currentCellPackage = grid.gridContent[cell.row][cell.col];
            }
            else
            {
                _currentCellPackage = null;
            }
            deleteHolidayButton.Enabled = isEditable && (_currentCellPackage != null);
        }

        #endregion

        #region Organizer Tables

        /// <summary>
        /// Table data source over a list of organizer items, showing each item's ToString as the
        /// row text. A null list shows zero rows, and refreshes swap in a new instance rather than
        /// changing this one.
        /// </summary>
        public class OrganizerDataSource : NSTableViewDataSource
        {
            public List<OrganizerItem> DataSource;

            public override nint GetRowCount(NSTableView tableView)
            {
                return DataSource?.Count ?? 0;
            }

            public override NSObject GetObjectValue(NSTableView tableView, NSTableColumn tableColumn, nint row)
            {
                return new NSString(DataSource[(int) row].ToString());
            }
        } 

        /// <summary>
        /// Loads and wires calendars, tables and reports; each Init method attaches its handlers,
        /// so this runs once per dialog.
        /// </summary>
        private void SetOrganizerTables()
        {
            InitCalendars();
            InitTables();
            InitReports();
        }

        private void InitReports()
        {
            InitReportsLists();
            InitReportsEvents();
        }

        /// <summary>
        /// Reloads both report lists from the file and the global store and binds the tables to the
        /// full lists, including items flagged Deleted. It also runs after a file report is renamed
        /// or deleted, and since it replaces GlobalReportsAll too, the global reports are then
        /// reloaded from the store. All three buttons start disabled.
        /// </summary>
        private void InitReportsLists()
        {
            FileReportsAll = Global.GetFileReports(file);
            GlobalReportsAll = Global.GetGlobalReports();

             var fileDataSource = new OrganizerDataSource {DataSource = FileReportsAll};
             var globalDataSource = new OrganizerDataSource {DataSource = GlobalReportsAll};

             fileReportsTableView.DataSource = fileDataSource;
             globalReportTableView.DataSource = globalDataSource;

             copyReportsButton.Enabled = renameReportsButton.Enabled = deleteReportsButton.Enabled = false;
        }

        /// <summary>
        /// A selection change in the file table recomputes all three report buttons, while one in
        /// the global table only disables rename and delete. Clicks set fileReportsSelected, which
        /// the copy, rename and delete handlers read.
        /// </summary>
        private void InitReportsEvents()
        {
            fileReportsTableView.SelectionDidChange += (s, e) =>
            {
                SetReportsButton();
            };

            globalReportTableView.SelectionDidChange += (s, e) =>
            {
                renameReportsButton.Enabled = deleteReportsButton.Enabled = false;
            };

            fileReportsTableView.Activated += FileReportsTableView_Activated;
            globalReportTableView.Activated += GlobalReportsTableView_Activated;

            copyReportsButton.Activated += CopyReportButton_Activated;
            deleteReportsButton.Activated += DeleteReportButton_Activated;
            renameReportsButton.Activated += RenameReportButton_Activated;
        }

        /// <summary>
        /// A file-side report is renamed on the file's VisualReports entry with the same Guid
        /// through ReportNameDialog, so the new title lands in the file at once rather than on OK.
        /// Global-side reports go through the staged organizer rename.
        /// </summary>
        private void RenameReportButton_Activated(object sender, EventArgs e)
        {
            try
            {
                if (fileReportsSelected)
                {
                    var targetItem = GetFileSelectedReportItem();
                    if (targetItem != null && targetItem is MyReport)
                    {
                        var currentReport = file.VisualReports.FirstOrDefault(r => r.Guid == (targetItem as MyReport).Guid);
                        if (currentReport == null)
                            return;
                        var dialog = new ReportNameDialog(document, currentReport.Title);
                        // Runs when the name dialog confirms; an unchanged name does nothing,
                        // otherwise the lists are reloaded so the new title shows and rename and
                        // delete are enabled again.
                        dialog.OkButtonClick += newName =>
                        {
                            if (currentReport.Title == newName)
                                return;
                            currentReport.Title = newName;
                            InitReportsLists();
                            RefreshFileList();
                            renameReportsButton.Enabled = deleteReportsButton.Enabled = true;
                        };
                        dialog.ShowDialog();
                    }
                }
                else
                {
                    RenameOrganizerItem();
                }
            }
            catch (Exception)
            {
            }
        }

        private OrganizerItem GetFileSelectedReportItem()
        {
            if (!reportsSelected || file == null)
                return null;

            // This index is used against the list the file reports table is currently bound to.
            var targetItemIndex = (int) fileReportsTableView.SelectedRow;
            var boundReports = (fileReportsTableView.DataSource as OrganizerDataSource)?.DataSource ?? FileReportsAll;
            if (targetItemIndex >= 0 && targetItemIndex < boundReports.Count)
                return boundReports[targetItemIndex];
            return null;
        }

        /// <summary>
        /// Indexes the full global report list, the same list InitReportsLists binds to the global
        /// table.
        /// </summary>
        private OrganizerItem GetGlobalSelectedReportItem()
        {
            if (!reportsSelected || file == null)
                return null;

            var targetItemIndex = (int) globalReportTableView.SelectedRow;
            if (targetItemIndex >= 0 && targetItemIndex < GlobalReportsAll.Count)
                return GlobalReportsAll[targetItemIndex];
            return null;
        }

        /// <summary>
        /// A file-side report is removed from file.VisualReports by Guid immediately, so Cancel
        /// does not bring it back, and UpdateVisualReport is raised for the caller. Global-side
        /// reports are only flagged Deleted through DeleteOrganizerItem.
        /// </summary>
        private void DeleteReportButton_Activated(object sender, EventArgs e)
        {
            try
            {
                if (fileReportsSelected)
                {
                    var targetItem = GetFileSelectedReportItem();
                    if (targetItem != null && targetItem is MyReport)
                    {
                        var guid = (targetItem as MyReport).Guid;
                        file.VisualReports.RemoveReport(guid);
                        InitReportsLists();
                        RefreshFileList();
                        UpdateVisualReport = true;
                    }
                }
                else
                {
                    DeleteOrganizerItem();
                }
            }
            catch (Exception)
            {
            }
        }

        private void CopyReportButton_Activated(object sender, EventArgs e)
        {
            CopyOrganizerItem();
        }

        /// <summary>
        /// With a file report selected, copy needs admin rights while rename and delete are enabled
        /// for everyone. With only a global report selected, all three follow isEditable. With
        /// neither selected, the buttons keep their current state.
        /// </summary>
        private void SetReportsButton()
        {
            if (GetFileSelectedReportItem() != null)
            {
                copyReportsButton.Enabled = isEditable;
                renameReportsButton.Enabled = deleteReportsButton.Enabled = true;
            }
            else if (GetGlobalSelectedReportItem() != null)
            {
                copyReportsButton.Enabled = renameReportsButton.Enabled = deleteReportsButton.Enabled = isEditable;
            }
        }

        /// <summary>
        /// A click makes the file side the target of the report buttons.
        /// </summary>
        private void FileReportsTableView_Activated(object sender, EventArgs e)
        {
            fileReportsSelected = true;
            SetReportsButton();
            globalCalendarsTableView.DeselectAll(this);
        }

        /// <summary>
        /// A click makes the global side the target and enables all three report buttons without
        /// consulting isEditable.
        /// </summary>
        private void GlobalReportsTableView_Activated(object sender, EventArgs e)
        {
            fileReportsSelected = false;
            copyReportsButton.Enabled = renameReportsButton.Enabled = deleteReportsButton.Enabled = true;
            fileCalendarsTableView.DeselectAll(this);
        }

        /// <summary>
        /// Loads both calendar lists and binds the tables to their non-deleted views; handlers are
        /// attached each time this runs.
        /// </summary>
        private void InitCalendars()
        {
            FileCalendarsAll = Global.GetFileCalendars(file);
            GlobalCalendarsAll = Global.GetGlobalCalendars();

            var fileDataSource = new OrganizerDataSource();
            var globalDataSource = new OrganizerDataSource();

            fileDataSource.DataSource = FileCalendars;
            globalDataSource.DataSource = GlobalCalendars;

            fileCalendarsTableView.DataSource = fileDataSource;
            globalCalendarsTableView.DataSource = globalDataSource;

            fileCalendarsTableView.SelectionDidChange += FileCalendarsTableView_SelectionDidChange;
            fileCalendarsTableView.Activated += FileCalendarsTableView_Activated;

            globalCalendarsTableView.SelectionDidChange += GlobalCalendarsTableView_SelectionDidChange;
            globalCalendarsTableView.Activated += GlobalCalendarsTableView_Activated;
            copyCalendarButton.Activated += CopyCalendarButton_Activated;
            deleteCalendarButton.Activated += DeleteCalendarButton_Activated;
            renameCalendarButton.Activated += RenameCalendarButton_Activated;
            SetCalendarButtonsState();
        }

        private void RenameCalendarButton_Activated(object sender, EventArgs e)
        {
            RenameOrganizerItem();
        }

        private void DeleteCalendarButton_Activated(object sender, EventArgs e)
        {
            DeleteOrganizerItem();
        }

        private void CopyCalendarButton_Activated(object sender, EventArgs e)
        {
            CopyOrganizerItem();
        }

        private void GlobalCalendarsTableView_SelectionDidChange(object sender, EventArgs e)
        {
            SetCalendarButtonsState();
        }

        private void FileCalendarsTableView_SelectionDidChange(object sender, EventArgs e)
        {
            SetCalendarButtonsState();
        }

        /// <summary>
        /// Clicking a calendar table makes its side the target and clears the other table's
        /// selection, so a single selection drives the buttons.
        /// </summary>
        private void FileCalendarsTableView_Activated(object sender, EventArgs e)
        {
            fileCalendarSelected = true;
            globalCalendarsTableView.DeselectAll(this);
            SetCalendarButtonsState();
        }

        private void GlobalCalendarsTableView_Activated(object sender, EventArgs e)
        {
            fileCalendarSelected = false;
            fileCalendarsTableView.DeselectAll(this);
            SetCalendarButtonsState();
        }

        /// <summary>
        /// File calendars can only be copied to the global side. Rename and delete apply to global
        /// calendars only, and every button needs admin rights and a selected row in the target
        /// table.
        /// </summary>
        private void SetCalendarButtonsState()
        {
            if (fileCalendarSelected)
            {
                copyCalendarButton.Enabled = isEditable && fileCalendarsTableView.SelectedRow != -1;
                renameCalendarButton.Enabled = false;
                deleteCalendarButton.Enabled = false;
            }
            else
            {
                copyCalendarButton.Enabled = isEditable && globalCalendarsTableView.SelectedRow != -1;
                renameCalendarButton.Enabled = isEditable && globalCalendarsTableView.SelectedRow != -1;
                deleteCalendarButton.Enabled = isEditable && globalCalendarsTableView.SelectedRow != -1;
            }
        }

        /// <summary>
        /// Loads four table lists, task and resource for each side, and binds each table to the
        /// kind the task toggle currently shows.
        /// </summary>
        private void InitTables()
        {
            FileTaskTablesAll = Global.GetFileTaskTables(file);
            FileResourceTablesAll = Global.GetFileResourceTables(file);
            GlobalTaskTablesAll = Global.GetGlobalTaskTables();
            GlobalResourceTablesAll = Global.GetGlobalResourceTables();

            var fileDataSource = new OrganizerDataSource();
            var globalDataSource = new OrganizerDataSource();

            fileDataSource.DataSource = FileTables;
            globalDataSource.DataSource = GlobalTables;

            fileTablesTableView.DataSource = fileDataSource;
            globalTablesTableView.DataSource = globalDataSource;

            fileTablesTableView.SelectionDidChange += FileTablesTableView_SelectionDidChange;
            fileTablesTableView.Activated += FileTablesTableView_Activated;

            globalTablesTableView.SelectionDidChange += GlobalTablesTableView_SelectionDidChange;
            globalTablesTableView.Activated += GlobalTablesTableView_Activated;
            copyTableButton.Activated += CopyTableButton_Activated;
            deleteTableButton.Activated += DeleteTableButton_Activated;
            renameTableButton.Activated += RenameTableButton_Activated;
            SetTableButtonsState();
        }

        private void RenameTableButton_Activated(object sender, EventArgs e)
        {
            RenameOrganizerItem();
        }

        private void DeleteTableButton_Activated(object sender, EventArgs e)
        {
            DeleteOrganizerItem();
        }

        private void CopyTableButton_Activated(object sender, EventArgs e)
        {
            CopyOrganizerItem();
        }

        /// <summary>
        /// For tables, a selection change in either list clears the other list's selection, not
        /// only a click.
        /// </summary>
        private void GlobalTablesTableView_SelectionDidChange(object sender, EventArgs e)
        {
            fileTablesTableView.DeselectAll(this);
            SetTableButtonsState();
        }

        private void FileTablesTableView_SelectionDidChange(object sender, EventArgs e)
        {
            globalTablesTableView.DeselectAll(this);
            SetTableButtonsState();
        }

        private void FileTablesTableView_Activated(object sender, EventArgs e)
        {
            fileTableSelected = true;
            globalTablesTableView.DeselectAll(this);
            SetTableButtonsState();
        }

        private void GlobalTablesTableView_Activated(object sender, EventArgs e)
        {
            fileTableSelected = false;
            fileTablesTableView.DeselectAll(this);
            SetTableButtonsState();
        }
        
        /// <summary>
        /// Same rule as for calendars: file tables can only be copied, and global tables can be
        /// copied, renamed or deleted by admins with a row selected.
        /// </summary>
        private void SetTableButtonsState()
        {
            if (fileTableSelected)
            {
                copyTableButton.Enabled = isEditable && fileTablesTableView.SelectedRow != -1;
                renameTableButton.Enabled = false;
                deleteTableButton.Enabled = false;
            }
            else
            {
                copyTableButton.Enabled = isEditable && globalTablesTableView.SelectedRow != -1;
                renameTableButton.Enabled = isEditable && globalTablesTableView.SelectedRow != -1;
                deleteTableButton.Enabled = isEditable && globalTablesTableView.SelectedRow != -1;
            }
        }

        /// <summary>
        /// On the reports tab these resolve to the tables views; RefreshFileList and
        /// RefreshGlobalList route reports to their own tables instead.
        /// </summary>
        private NSTableView FileTable => calendarsSelected ? fileCalendarsTableView : fileTablesTableView;
        private NSTableView GlobalTable => calendarsSelected ? globalCalendarsTableView : globalTablesTableView;

        /// <summary>
        /// Rebinds the current tab's file table to a fresh non-deleted snapshot; used after copies,
        /// task/resource toggles and file report changes.
        /// </summary>
        private void RefreshFileList()
        {
            var dataSource = new OrganizerDataSource();
            dataSource.DataSource = FileItems;
            if (reportsSelected)
            {
                fileReportsTableView.DataSource = dataSource;
            }
            else
            {
                FileTable.DataSource = dataSource;
            }
        }

        /// <summary>
        /// Rebinds the current tab's global table to a fresh non-deleted snapshot; used after
        /// deletes, renames, copies and toggles.
        /// </summary>
        private void RefreshGlobalList()
        {
            var dataSource = new OrganizerDataSource();
            dataSource.DataSource = GlobalItems;
            if (reportsSelected)
            {
                globalReportTableView.DataSource = dataSource;
            }
            else
            {
                GlobalTable.DataSource = dataSource;
            }
        }

        /// <summary>
        /// Copies the selected item to the other side as a clone. A twin is searched among the
        /// other side's visible items by name, or for tables by English name. A calendar or report
        /// twin triggers a confirmation, while a table twin is replaced without asking. On copy the
        /// clone is appended to the other side's full list and the twin is flagged Deleted, so the
        /// visible list then shows only the copy.
        /// </summary>
        private void CopyOrganizerItem()
        {
            var originalItem = GetSelectedItem();
            if (originalItem == null)
                return;

            OrganizerItem existsItem = null;
            bool allowedToCopy = true;
            existsItem = FindItem(originalItem, NotSelectedListItems);

            //if item is duplicate, display confirmation message
            if (existsItem != null)
            {
                if (existsItem is SolroTro.Models.TemplateOptions.Calendar)
                {
                    var confirmDialog = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        MessageText = GetText("kDuplicate_Calendar_Alert_Msg").Replace("%1", originalItem.Name),
                        InformativeText = GetText("kFileAccount_GlobalSettings")
                    };
                    confirmDialog.AddButton(GetText("kBool_yes"));
                    confirmDialog.AddButton(GetText("kBool_no"));

                    // Yes is added first, so the first-button return means the copy goes ahead.
                    allowedToCopy = confirmDialog.RunModal() == (int)NSAlertButtonReturn.First;
                }
                else if (existsItem is SolroTro.Models.TemplateOptions.Report)
                {
                    var confirmDialog = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        MessageText = GetText("kDuplicate_Gloabl_Report_Alert_Msg").Replace("%1", originalItem.Name),
                        InformativeText = GetText("kFileAccount_GlobalSettings")
                    };
                    confirmDialog.AddButton(GetText("kBool_yes"));
                    confirmDialog.AddButton(GetText("kBool_no"));

                    allowedToCopy = confirmDialog.RunModal() == (int)NSAlertButtonReturn.First;
                }
            }

            //if the copy is allowed
            if (allowedToCopy)
            {
                NotSelectedListItemsAll.Add(originalItem.Clone());
                if (existsItem != null)
                {
                    existsItem.Deleted = true;
                }

                // Only the destination side is rebound, chosen from the current target side.
                RefreshListCopy();
            }
        }

        /// <summary>
        /// Looks the key up in the app language table and passes the text through
        /// MPPUtility.RemoveAmp before it is shown in the alert.
        /// </summary>
        private string GetText(string key)
        {
            return MPPUtility.RemoveAmp(AppDelegate.lang.ValueForKey(key));
        }

        /// <summary>
        /// Soft delete: the item stays in its full list flagged Deleted and drops out of the
        /// visible views and of what OK writes. Only the global list is rebound, the side on which
        /// calendar and table delete is enabled.
        /// </summary>
        private void DeleteOrganizerItem()
        {
            var selectedItem = GetSelectedItem();
            if (selectedItem == null)
                return;

            selectedItem.Deleted = true;
            RefreshGlobalList();
        }

        /// <summary>
        /// Opens GlobalSettingsRenameDialog and waits for it; an empty result or one rejected by
        /// ValidateName leaves the item unchanged. A renamed table loses its EnglishName, so
        /// FindItem can afterwards match it only by its new name.
        /// </summary>
        private void RenameOrganizerItem()
        {
            var selectedItem = GetSelectedItem();
            if (selectedItem == null)
                return;

            var renameDialog = new GlobalSettingsRenameDialog(selectedItem.Name);
            renameDialog.ShowDialog();

            if (!string.IsNullOrEmpty(renameDialog.NewName) && ValidateName(selectedItem.Name, renameDialog.NewName))
            {
                selectedItem.Name = renameDialog.NewName;
                selectedItem.Renamed = true;

                if (selectedItem is SolroTro.Models.TemplateOptions.Table)
                {
                    (selectedItem as SolroTro.Models.TemplateOptions.Table).EnglishName = string.Empty;
                }
                else if (selectedItem is SolroTro.Models.TemplateOptions.Report)
                {
                    (selectedItem as SolroTro.Models.TemplateOptions.Report).Name = selectedItem.Name;
                }
            }
            RefreshGlobalList();
        }

        /// <summary>
        /// Rejects an unchanged name, any name already used by a visible item of the current global
        /// list, and, on the calendars tab, the name Standard. The comparisons are exact and
        /// case-sensitive.
        /// </summary>
        private bool ValidateName(string oldName, string newName)
        {
            if (newName == oldName)
                return false;

            if (GlobalItems.Any(i => i.Name == newName))
                return false;
            if (calendarsSelected && newName == "Standard")
                return false;
            return true;
        }

        /// <summary>
        /// A copy lands on the side opposite the current target, so that side is the one rebound.
        /// </summary>
        private void RefreshListCopy()
        {
            if (fileSelected)
                RefreshGlobalList();
            else
                RefreshFileList();
        }

        /// <summary>
        /// Maps the selected row to an item in the non-deleted view of the current target side. For
        /// reports, a row outside that view returns null; for calendars and tables, no selection
        /// (-1) returns null and any other row indexes FileItems or GlobalItems directly.
        /// </summary>
        private OrganizerItem GetSelectedItem()
        {
            if(reportsSelected)
            {
                if (fileReportsSelected)
                {
                    var targetItemIndex = (int)fileReportsTableView.SelectedRow;
                    if (targetItemIndex >= 0 && targetItemIndex < FileReports.Count)
                        return FileReports[targetItemIndex];
                }
                else
                {
                    var targetItemIndex = (int)globalReportTableView.SelectedRow;
                    if (targetItemIndex >= 0 && targetItemIndex < GlobalReports.Count)
                        return GlobalReports[targetItemIndex];
                }

                return null;
            }

            var selectedIndex = (int) (fileSelected ? FileTable.SelectedRow : GlobalTable.SelectedRow);
            if (selectedIndex == -1)
                return null;
            return fileSelected ? FileItems[selectedIndex] : GlobalItems[selectedIndex];
        }

        /// <summary>
        /// A name match comes first. When there is none and the item is a table with a non-empty
        /// EnglishName, the search falls back to EnglishName, so two tables with different names
        /// but the same EnglishName count as the same item.
        /// </summary>
        private OrganizerItem FindItem(OrganizerItem item, List<OrganizerItem> list)
        {
            var result = list.Where(i => i.Name == item.Name).FirstOrDefault();
            if (result == null)
            {
                if (item is MyTable)
                {
                    var table = item as MyTable;
                    if (!string.IsNullOrEmpty(table.EnglishName))
                        result = list.Cast<MyTable>().Where(i => i.EnglishName == table.EnglishName).FirstOrDefault();
                }
                else if (item is MyReport)
                {
                    var report = item as MyReport;
                    if (!string.IsNullOrEmpty(report.Name))
                        result = list.Cast<MyReport>().Where(i => i.Name == report.Name).FirstOrDefault();
                }
            }
            
            
            return result;
        }

        #endregion

        #region Outlets

        [Outlet]
        NSTabViewItem calendarsTabViewItem { get; set; }

        [Outlet]
        NSButton cancelButton { get; set; }

        [Outlet]
        NSButton copyCalendarButton { get; set; }

        [Outlet]
        NSButton copyReportsButton { get; set; }

        [Outlet]
        NSButton copyTableButton { get; set; }

        [Outlet]
        NSComboBox currencyCombo { get; set; }

        [Outlet]
        NSTextField currencyText { get; set; }

        [Outlet]
        NSTextField currentCalendarText { get; set; }

        [Outlet]
        NSTextField currentReportsLabel { get; set; }

        [Outlet]
        NSTextField currentTableText { get; set; }

        [Outlet]
        NSTextField daysText { get; set; }

        [Outlet]
        NSButton deleteCalendarButton { get; set; }

        [Outlet]
        NSButton deleteHolidayButton { get; set; }

        [Outlet]
        NSButton deleteReportsButton { get; set; }

        [Outlet]
        NSButton deleteTableButton { get; set; }

        [Outlet]
        NSTableView fileCalendarsTableView { get; set; }

        [Outlet]
        NSTableView fileReportsTableView { get; set; }

        [Outlet]
        NSTableView fileTablesTableView { get; set; }

        [Outlet]
        NSButton fridayButton { get; set; }

        [Outlet]
        NSTableView globalCalendarsTableView { get; set; }

        [Outlet]
        NSTextField globalCalendarText { get; set; }

        [Outlet]
        NSTextField globalReportsLabel { get; set; }

        [Outlet]
        NSTableView globalReportTableView { get; set; }

        [Outlet]
        NSTableView globalTablesTableView { get; set; }

        [Outlet]
        NSTextField globalTableText { get; set; }

        [Outlet]
        NSButton helpButton { get; set; }

        /// <summary>
        /// Custom grid the holiday code drives through headerContent, gridContent, Populate and its
        /// selection and editing callbacks.
        /// </summary>
        [Outlet]
        EditableGrid holidaysTableView { get; set; }

        [Outlet]
        NSTabViewItem holidaysTabViewItem { get; set; }

        [Outlet]
        NSView holidaysView { get; set; }

        [Outlet]
        NSProgressIndicator loadingIndicator { get; set; }

        [Outlet]
        NSTabView mainTabView { get; set; }

        /// <summary>
        /// Filled through its items property and read through SelectedIndex, like the task status
        /// method combo box.
        /// </summary>
        [Outlet]
        StrictComboBox maxcostCombox { get; set; }

        [Outlet]
        NSTextField maxCostFieldLabel { get; set; }

        [Outlet]
        NSComboBox modeCombo { get; set; }

        [Outlet]
        NSTextField modeText { get; set; }

        [Outlet]
        NSButton mondayButton { get; set; }

        [Outlet]
        NSTextField nameHolidaysText { get; set; }

        [Outlet]
        NSTextField nameHolidaysTextEdit { get; set; }

        [Outlet]
        NSTextField nameOrganizerText { get; set; }

        [Outlet]
        NSTextField nameOrganizerTextEdit { get; set; }

        [Outlet]
        NSTextField nameScheduleText { get; set; }

        [Outlet]
        NSTextField nameScheduleTextEdit { get; set; }

        [Outlet]
        NSButton okButton { get; set; }

        [Outlet]
        NSTabView organizerTabView { get; set; }

        [Outlet]
        NSTabViewItem organizerTabViewItem { get; set; }

        [Outlet]
        NSButton renameCalendarButton { get; set; }

        [Outlet]
        NSButton renameReportsButton { get; set; }

        [Outlet]
        NSButton renameTableButton { get; set; }

        [Outlet]
        NSTabViewItem reportTabViewItem { get; set; }

        [Outlet]
        NSButton resourceButton { get; set; }

        [Outlet]
        NSComboBox riskCombo { get; set; }

        [Outlet]
        NSTextField riskText { get; set; }

        [Outlet]
        NSButton saturdayButton { get; set; }

        [Outlet]
        NSTabViewItem scheduleTabViewItem { get; set; }

        [Outlet]
        NSComboBox summaryCombo { get; set; }

        [Outlet]
        NSTextField summaryText { get; set; }

        [Outlet]
        NSButton sundayButton { get; set; }

        [Outlet]
        NSTabViewItem tablesTabViewItem { get; set; }

        [Outlet]
        NSButton taskButton { get; set; }

        [Outlet]
        StrictComboBox taskmethodCombox { get; set; }

        [Outlet]
        NSComboBox taskStatusMethodCombox { get; set; }

        [Outlet]
        NSTextField taskStatusMethodLabel { get; set; }

        [Outlet]
        NSButton thursdayButton { get; set; }

        [Outlet]
        NSButton tuesdayButton { get; set; }

        [Outlet]
        NSComboBox typeCombo { get; set; }

        [Outlet]
        NSTextField typeText { get; set; }

        [Outlet]
        NSButton wednesdayButton { get; set; }

        [Outlet]
        NSComboBox weekCombo { get; set; }

        [Outlet]
        NSTextField weekText { get; set; }

        /// <summary>
        /// Disposes each connected outlet and clears its reference; the null checks skip outlets
        /// that were never connected or are already released.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (calendarsTabViewItem != null)
            {
                calendarsTabViewItem.Dispose();
                calendarsTabViewItem = null;
            }

            if (cancelButton != null)
            {
                cancelButton.Dispose();
                cancelButton = null;
            }

            if (copyCalendarButton != null)
            {
                copyCalendarButton.Dispose();
                copyCalendarButton = null;
            }

            if (copyTableButton != null)
            {
                copyTableButton.Dispose();
                copyTableButton = null;
            }

            if (currencyCombo != null)
            {
                currencyCombo.Dispose();
                currencyCombo = null;
            }

            if (currencyText != null)
            {
                currencyText.Dispose();
                currencyText = null;
            }

            if (currentCalendarText != null)
            {
                currentCalendarText.Dispose();
                currentCalendarText = null;
            }

            if (currentTableText != null)
            {
                currentTableText.Dispose();
                currentTableText = null;
            }

            if (daysText != null)
            {
                daysText.Dispose();
                daysText = null;
            }

            if (deleteCalendarButton != null)
            {
                deleteCalendarButton.Dispose();
                deleteCalendarButton = null;
            }

            if (deleteHolidayButton != null)
            {
                deleteHolidayButton.Dispose();
                deleteHolidayButton = null;
            }

            if (deleteTableButton != null)
            {
                deleteTableButton.Dispose();
                deleteTableButton = null;
            }

            if (fileCalendarsTableView != null)
            {
                fileCalendarsTableView.Dispose();
                fileCalendarsTableView = null;
            }

            if (fileTablesTableView != null)
            {
                fileTablesTableView.Dispose();
                fileTablesTableView = null;
            }

            if (fridayButton != null)
            {
                fridayButton.Dispose();
                fridayButton = null;
            }

            if (globalCalendarsTableView != null)
            {
                globalCalendarsTableView.Dispose();
                globalCalendarsTableView = null;
            }

            if (globalCalendarText != null)
            {
                globalCalendarText.Dispose();
                globalCalendarText = null;
            }

            if (globalTablesTableView != null)
            {
                globalTablesTableView.Dispose();
                globalTablesTableView = null;
            }

            if (globalTableText != null)
            {
                globalTableText.Dispose();
                globalTableText = null;
            }

            if (helpButton != null)
            {
                helpButton.Dispose();
                helpButton = null;
            }

            if (holidaysTableView != null)
            {
                holidaysTableView.Dispose();
                holidaysTableView = null;
            }

            if (holidaysTabViewItem != null)
            {
                holidaysTabViewItem.Dispose();
                holidaysTabViewItem = null;
            }

            if (holidaysView != null)
            {
                holidaysView.Dispose();
                holidaysView = null;
            }

            if (loadingIndicator != null)
            {
                loadingIndicator.Dispose();
                loadingIndicator = null;
            }

            if (mainTabView != null)
            {
                mainTabView.Dispose();
                mainTabView = null;
            }

            if (maxcostCombox != null)
            {
                maxcostCombox.Dispose();
                maxcostCombox = null;
            }

            if (maxCostFieldLabel != null)
            {
                maxCostFieldLabel.Dispose();
                maxCostFieldLabel = null;
            }

            if (modeCombo != null)
            {
                modeCombo.Dispose();
                modeCombo = null;
            }

            if (modeText != null)
            {
                modeText.Dispose();
                modeText = null;
            }

            if (mondayButton != null)
            {
                mondayButton.Dispose();
                mondayButton = null;
            }

            if (nameHolidaysText != null)
            {
                nameHolidaysText.Dispose();
                nameHolidaysText = null;
            }

            if (nameHolidaysTextEdit != null)
            {
                nameHolidaysTextEdit.Dispose();
                nameHolidaysTextEdit = null;
            }

            if (nameOrganizerText != null)
            {
                nameOrganizerText.Dispose();
                nameOrganizerText = null;
            }

            if (nameOrganizerTextEdit != null)
            {
                nameOrganizerTextEdit.Dispose();
                nameOrganizerTextEdit = null;
            }

            if (nameScheduleText != null)
            {
                nameScheduleText.Dispose();
                nameScheduleText = null;
            }

            if (nameScheduleTextEdit != null)
            {
                nameScheduleTextEdit.Dispose();
                nameScheduleTextEdit = null;
            }

            if (okButton != null)
            {
                okButton.Dispose();
                okButton = null;
            }

            if (organizerTabView != null)
            {
                organizerTabView.Dispose();
                organizerTabView = null;
            }

            if (organizerTabViewItem != null)
            {
                organizerTabViewItem.Dispose();
                organizerTabViewItem = null;
            }

            if (renameCalendarButton != null)
            {
                renameCalendarButton.Dispose();
                renameCalendarButton = null;
            }

            if (renameTableButton != null)
            {
                renameTableButton.Dispose();
                renameTableButton = null;
            }

            if (reportTabViewItem != null)
            {
                reportTabViewItem.Dispose();
                reportTabViewItem = null;
            }

            if (resourceButton != null)
            {
                resourceButton.Dispose();
                resourceButton = null;
            }

            if (riskCombo != null)
            {
                riskCombo.Dispose();
                riskCombo = null;
            }

            if (riskText != null)
            {
                riskText.Dispose();
                riskText = null;
            }

            if (saturdayButton != null)
            {
                saturdayButton.Dispose();
                saturdayButton = null;
            }

            if (scheduleTabViewItem != null)
            {
                scheduleTabViewItem.Dispose();
                scheduleTabViewItem = null;
            }

            if (summaryCombo != null)
            {
                summaryCombo.Dispose();
                summaryCombo = null;
            }

            if (summaryText != null)
            {
                summaryText.Dispose();
                summaryText = null;
            }

            if (sundayButton != null)
            {
                sundayButton.Dispose();
                sundayButton = null;
            }

            if (tablesTabViewItem != null)
            {
                tablesTabViewItem.Dispose();
                tablesTabViewItem = null;
            }

            if (taskButton != null)
            {
                taskButton.Dispose();
                taskButton = null;
            }

            if (taskmethodCombox != null)
            {
                taskmethodCombox.Dispose();
                taskmethodCombox = null;
            }

            if (taskStatusMethodCombox != null)
            {
                taskStatusMethodCombox.Dispose();
                taskStatusMethodCombox = null;
            }

            if (taskStatusMethodLabel != null)
            {
                taskStatusMethodLabel.Dispose();
                taskStatusMethodLabel = null;
            }

            if (thursdayButton != null)
            {
                thursdayButton.Dispose();
                thursdayButton = null;
            }

            if (tuesdayButton != null)
            {
                tuesdayButton.Dispose();
                tuesdayButton = null;
            }

            if (typeCombo != null)
            {
                typeCombo.Dispose();
                typeCombo = null;
            }

            if (typeText != null)
            {
                typeText.Dispose();
                typeText = null;
            }

            if (wednesdayButton != null)
            {
                wednesdayButton.Dispose();
                wednesdayButton = null;
            }

            if (weekCombo != null)
            {
                weekCombo.Dispose();
                weekCombo = null;
            }

            if (weekText != null)
            {
                weekText.Dispose();
                weekText = null;
            }

            // The report outlets are released in the same way at the end.
            if (copyReportsButton != null)
            {
                copyReportsButton.Dispose();
                copyReportsButton = null;
            }

            if (renameReportsButton != null)
            {
                renameReportsButton.Dispose();
                renameReportsButton = null;
            }

            if (deleteReportsButton != null)
            {
                deleteReportsButton.Dispose();
                deleteReportsButton = null;
            }

            if (currentReportsLabel != null)
            {
                currentReportsLabel.Dispose();
                currentReportsLabel = null;
            }

            if (globalReportsLabel != null)
            {
                globalReportsLabel.Dispose();
                globalReportsLabel = null;
            }

            if (globalReportTableView != null)
            {
                globalReportTableView.Dispose();
                globalReportTableView = null;
            }

            if (fileReportsTableView != null)
            {
                fileReportsTableView.Dispose();
                fileReportsTableView = null;
            }
        }

        #endregion
    }
}
