using System;
using System.Collections.Generic;
using System.Collections;
using AppKit;
using Foundation;
using ObjCRuntime;
using Velvario.ProjectMac.Dialogs;
using Velvario.ProjectMac.CustomViews;
using System.Diagnostics;
using System.Threading.Tasks;
using CoreGraphics;
using System.IO;
using System.Linq;
using ValdeTra.Mpp;
using Velvario.ProjectMac.CustomViews.FontController;
using Velvario.ProjectMac.CustomViews.CollaborationControls;
using Velvario.ProjectMac.CustomViews.ViewNames;
using ValdeTra.Support;

using PrinoZa;
using CylaNex;
using Nevron.Nov;
using Velvario.Views.Timeline.TimelineView;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Velvario.KeyValueStore;

#if !NET8_0
#endif

namespace Velvario.ProjectMac
{
    [Register("MyDocument")]
    public partial class MyDocument : NSDocument, IRefreshableUPS
    {
        public Dictionary<string, SubprojectItem> MasterTasksUniqueIdsAndPathList = new Dictionary<string, SubprojectItem>();
        private DateTime subprojectsLastCheckTime = DateTime.MinValue;
        private int refreshSubprojectsIntervalInSeconds = 60;

        private MemoryStream _excelStream;

        #region PROPERTIES

        public bool AppHeaderDoubleClick;
        public bool SwitchSubproject;

        private LeftViewDelegate leftViewDelegate;
        private List<LeftViewItem> leftViewItems = new List<LeftViewItem>();
        private nint LeftViewSelectedIndex = -1;

        public List<LeftViewItem> LeftViewItems
        {
            get
            {
                return leftViewItems;
            }
        }

        public HReports m_Reports;
#region Ribbon buttons

        public List<NSView> HiddenRibbonButtons = new List<NSView>();

        #endregion
        MPPFile.AgileMethodologies _methodology = MPPFile.AgileMethodologies.Scrum;

        public MPPFile.AgileMethodologies Methodology { get => _methodology; set => _methodology = value; }

        public bool IsInTaskUpdateMode;
        public TrialExpiredController TrialController = new TrialExpiredController();
        private bool isInFullScreenMode; // is window in full screen?
        // warning bar
        private WarningBar warningBar;

        #endregion

        #region SharedControllersInstances

        NSObject _eventMonitor;
        NSObject _fullScreenShortcutMonitor;

        public Dictionary<string, AbstractPVScreen> pvScreens = new Dictionary<string, AbstractPVScreen>();

        public MPPFile mppFile;

        public Resource UnassignedRes;

        public ReportBase _report;

        public string SubprojectPath;
        private System.Threading.Tasks.Task subprojectsUpdater;

        #endregion SharedControllersInstances


        #region DocumentProperties

        private bool changesWereMade;
        public bool UntitledDocument = false;
        public bool IsNewFile { get; set; }

        private CollaborationInfoControl _collaborationInfoControl;
        private TaskUpdateEditBar _taskUpdateEditBar;

        FontViewController fontControler;
        public bool WindowLoaded { get; set; }

        public bool SaveWithSuccesFromCloud { get; set; }

        #endregion DocumentProperties

        #region RibbonBarForThisDocument

        private CloudItem _fileLocation;
        public bool ChangesWereMade
        {
            get { return changesWereMade; }
            set
            {
                if (AppDelegate.HPPMode)
                {
                    changesWereMade = value;

                    if (value)
                    {
                        UpdateChangeCount(NSDocumentChangeType.Done);
                    }

                    if (!IsInTaskUpdateMode && _quickAccesToolbarUndo != null)
                    {
                        _quickAccesToolbarUndo.Enabled = mppFile.undoManager.CanUndo;
                        _quickAccesToolbarRedo.Enabled = mppFile.undoManager.CanRedo;
                    }

                    if (!value && IsDrive365FileInReadOnlyModeBecauseOfExclusive)
                    { // case when user saved proj. file
                        IsDrive365FileInReadOnlyModeBecauseOfExclusive = false;
                        UpdateTitle(true);
                    }
                }
            }
        }
        public PrinoZa.CloudItem fileLocation
        {
            get
            {
                return _fileLocation;
            }
            set
            {
                _fileLocation = value;
                if (Buttons.Count > 0)
                    RefreshMenuItemEnableDisable();
                
            }
        }
        public RibbonBarView Ribbon { get { return ribbonBar; } }

        public static MyDocument CurrentDocument
        {
            get
            {
                return NSDocumentController.SharedDocumentController.CurrentDocument as MyDocument;
            }
        }

        #endregion RibbonBarForThisDocument


        #region RibbonClickCommands

        public Action<object, EventArgs> SortAction;
        public Action<object, EventArgs> FilterAction;
        public Action<object, EventArgs> AutoFilterAction;
        public Action<object, EventArgs> OutlineAction;
        public Action<object, EventArgs> TablesAction;
        public Action<object, EventArgs> TimescaleAction;
        public Action ResourceInfoAction;
        public Action ResourceNotesAction;
        public Action TaskInfoAction;
        public Action TaskNotesAction;
        public Action UndoAction;
        public Action RedoAction;
        public Action PasteAction;
        public Action CutAction;
        public Action CopyAction;

        public Action SelectAllAction;
        public Action LinkAction;
        public Action UnlinkAction;
        public Action InsertTaskAction;
        public Action InsertSummaryTaskAction;
        public Action InsertBlankTaskAction;
        public Action InsertResourceAction;
        public Action OutdentAction;
        public Action IndentAction;
        public Action DeleteAction;
        public Action InsertColumnAction;
        public Action HideColumnAction;
        public Action InsertAction;
        public Action FillDown;
        public Action FillUp;
        public Action OnEnterInFullScreen;
        public Action<NSEvent, MyNSWindow> OnMouseDown;
        public Action<NSEvent, MyNSWindow> OnKeyUp;
        public Action<Velvario.Views.Timeline.TimelineView.TimelineViewController.TaskType> TimelineViewInsertTaskAction;
        public Action<Velvario.Views.Timeline.TimelineView.TimelineViewController.TaskType> InsertMilestoneFromTaskTab;
        #endregion


        private bool _wasExcelOpened;


        public ValdeTra.Mpp.EnterpriseCustomFields _ecf;

        private bool isErixInitialShow;
        private ErixChatUnmounted erixChatUnmountedView; //should be hidden from outside

        private ErixView erixView;
        private bool buttonsAreHidden;
        private bool _isDesignerTabVisible;
        private bool _isTimelineTabVisible;
        private NSView _currentTab;
        private NSButton _currentButton;

        #region Constants
        public bool ToShowShareBar = false;
        private string _cloudExcelFileName;
        private Stream _cloudExcelFileStream;
        private static Action<MyDocument> AfterOpenTemplate;

        private bool isDrive365FileInReadOnlyModeBecauseOfExclusive = false;


        public bool IsViewBarDisplayed = false;
        public Action<NSButton> buttonActivated;
        public Action<nint> listViewItemSelected;

        #endregion


        private NSView previousContentView = null;
        private BackStageViewController backStageController = null;

        public  AbstractPVScreen _currentScreen;
        #region PublicProperites
        public NSMenu gridHeaderMenu
        {
            get
            {
                return gridHeaderContextMenu;
            }
        }
        public NSMenu TablesContextMenu
        {
            get
            {
                return tablesContextMenu;
            }
        }

        public NSPopover BaselinePopover
        {
            get
            {
                return baselinePopover;
            }
        }
        public NSPopover FindReplacePopover
        {
            get
            {
                return findPopover;
            }
        }
        public NSPopover MarkOnTrackPopover
        {
            get
            {
                return markOnTrackPopover;
            }
        }
        public NSPopover InsertPopover
        {
            get
            {
                return insertPopover;
            }
        }
        public NSPopover GanttChartPopover
        {
            get
            {
                return ganttChartPopover;
            }
        }
        public NSPopover TaskUsagePopover
        {
            get
            {
                return taskUsagePopover;
            }
        }
        public NSPopover NetworkDiagramPopover
        {
            get
            {
                return networkDiagramPopover;
            }
        }
        public NSPopover CalendarPopover
        {
            get
            {
                return calendarPopover;
            }
        }
        public NSPopover OtherTaskViewsPopover
        {
            get
            {
                return otherTaskViewsPopover;
            }
        }
        public NSPopover CopyTimelinePopover
        {
            get
            {
                return copyTimelinePopover;
            }
        }
        public NSPopover ResourceSheetPopover
        {
            get
            {
                return resourceSheetPopover;
            }
        }
        public NSPopover ResourceUsagePopover
        {
            get
            {
                return resourceUsagePopover;
            }
        }
        public NSPopover TeamPlannerPopover
        {
            get
            {
                return teamPlannerPopover;
            }
        }
        public NSPopover ZoomPopover
        {
            get
            {
                return zoomPopover;
            }
        }
        public NSPopover FillPopover
        {
            get
            {
                return fillPopover;
            }
        }

        public NSPopover SprintPopover
        {
            get
            {
                return sprintPopover;
            }
        }
        public NSPopover PlanningPopover
        {
            get
            {
                return planningPopover;
            }
        }
        public NSPopover BacklogPopover
        {
            get
            {
                return backlogPopover;
            }
        }


        public GanttChartScreen GanttChartScreen
        {
            get { return ganttChartScreen; }
        }
        #endregion

        #region Custom tooltips stuff
        private TellMeMoreControlController _tellMeControlController;
        private CGRect _tellMeControlViewInitialFrame = CGRect.Empty;
        private CGRect _ribbonBarTaskInitialSize;
        private CGRect _ribbonBarTeamInitialSize;
        private CGRect _ribbonBarProjectInitialSize;
        private CGRect _ribbonBarViewInitialSize;
        private CGRect _ribbonBarShareInitialSize;
        private CGRect _ribbonBarFormatInitialSize;
        private CGRect _ribbonBarHelpInitialSize;
        private CGRect _ribbonBarWindowInitialSize;

        private CGRect _ribbonBarKanbanInitialSize;
        private CGRect _ribbonBarScrumInitialSize;


        private List<CGRect> _ribbonBarTaskInitialItemsFrames = new List<CGRect>();
        private List<CGRect> _ribbonBarTeamInitialItemsFrames = new List<CGRect>();
        private List<CGRect> _ribbonBarProjectInitialItemsFrames = new List<CGRect>();
        private List<CGRect> _ribbonBarViewInitialItemsFrames = new List<CGRect>();
        private List<CGRect> _ribbonBarShareInitialItemsFrames = new List<CGRect>();
        private List<CGRect> _ribbonBarFormatInitialItemsFrames = new List<CGRect>();
        private List<CGRect> _ribbonBarWindowInitialItemsFrames = new List<CGRect>();
        private List<CGRect> _ribbonBarHelpInitialItemsFrames = new List<CGRect>();
        
        private List<CGRect> _ribbonBarKanbanInitialItemsFrames = new List<CGRect>();
       
        private List<CGRect> _ribbonBarScrumInitialItemsFrames = new List<CGRect>();
        private ViewNamesControlController _viewNamesControlController;
        #endregion

        #region View Names
        private RibbonScrollerManager _ribbonScrollingManager;
        #endregion


        private CustomButtonTooltip _customButtonTooltip;

        private bool _isPopoverShown;

        private System.Timers.Timer autoCloseTimer = new System.Timers.Timer();
        private AutoCloseMonitor autoCloseMonitor;
        private bool isAutoCloseExecuting = false;

        public bool OpenNotWithDoubleClickOnNewFile { get; set; }

        NSButton _titleBarSaveButton;
        NSButton _quickAccesToolbarUndo;
        NSButton _quickAccesToolbarRedo;

        private ChatWithErixButtonView _chatWithErixButtonView;

        #region Reports

        public static float printScalingFactor;

        #endregion

        #region Export

        public bool CorruptedMpp = false;

        #endregion

        #region Open with enterprise option
        public bool ReadFromFile = false;
        public bool ZeroBytes;
        #endregion


        #region Open method

        bool flagExport = false;

        #endregion

        #region Save on icon and drag and drop
        public bool DoNotTriggerFileWasSaved;


        public bool SaveAllSelectedInCanCloseDocument = false;


        public bool SaveSelectedInSaveAlertForHasSubprojectsCase = false;


        public bool SaveAllSelectedInSaveAlertForHasSubprojectsCase = false;

        #endregion


        #region Save As

        private bool wasInSaveAs = false;

        public bool IsBeforeEnterInRealTimeCollaborationCancelSelect;
        public bool IsBeforeEnterInRealTimeCollaboration;
        public bool ComesFromBackstageSave;
        #endregion



        #region SharedStuff

        private static string kBaseURL;
        const string kDomain = "https%3A%2F%2Fwww.planner-app.example";
        const string kPageIPhoneURL = "pviews.aspx";
        const string kPageIPadURL = "tviews.aspx";
        const string kPageUploadURL = "files/uploader.asmx";
        const string kParamsURL = "?mppfile=";
        private static string kViewsURL;
        private static string kWSUploadURL;
        private static string kWSViewURL;
        private static string kSoapMessageFormat;

        private static NSImage halfSizedLockIcon;
        public static readonly CGSize UpImageSize = new CGSize(20, 20);
        public static readonly CGSize LeftImageSize = new CGSize(10, 22);
        #endregion


        private static bool AutoRenewRequestWasDone = false;

        public bool OptionsDialogWasPresented = false;

        #region Updated save here

        private bool wasInSave = false;

        private bool _shouldAddFileToRecentList = true;

        private bool _shouldAddRecentFolder = true;

        public int menuForColumn;

        #endregion


        #region Interface implementation

        bool mounted = true;

        #endregion

        #region Buttons

        public Dictionary<RibbonButtonEnum, NSButton> Buttons = new Dictionary<RibbonButtonEnum, NSButton>();
        List<NSButton> GanttStylesButtons = new List<NSButton>();

        #endregion


        #region ZoomViewOrTimescale
        Dictionary<TabType, CustomRibbonTab> RibbonTabsDictionary = new Dictionary<TabType, CustomRibbonTab>();
        RibbonTabType _ribbonTabType;

        public bool DontShowExportNewTeamMembers = false;

        #endregion

        #region Filters
        string msgGroup = "Group By invalid for current view\n\nThe Group By definition you selected only applies to assignments in a usage view.\nPlease choose another Group By definition.";
        public bool firstFilter = true;
        private bool ResetFilter_ = true;

        private bool ResetDefaultFilter = true;

        private bool autoFilterButtonChecked;
        private int lastValue = -1;

        #endregion

        #region FilterDictionary
        private Dictionary<int, AbstractPVScreen> DictIndexOfPvScreen = new Dictionary<int, AbstractPVScreen>();
        #endregion

        private ValdeTra.Support.Collections.ArrayList checkedOut = new ValdeTra.Support.Collections.ArrayList();

        public MyDocument()
        {
        }

        public MyDocument(NativeHandle handle) : base(handle)
        {

        }

        private void StoreRibbonBarsSize()
        {
            _ribbonBarTaskInitialSize = taskTab.Frame;
            _ribbonBarTeamInitialSize = teamTab.Frame;
            _ribbonBarShareInitialSize = shareTab.Frame;
            _ribbonBarProjectInitialSize = projectTab.Frame;
            _ribbonBarViewInitialSize = viewTab.Frame;
            _ribbonBarFormatInitialSize = formatTab.Frame;
            _ribbonBarHelpInitialSize = helpTab.Frame;
            _ribbonBarWindowInitialSize = windowTab.Frame;
            _ribbonBarKanbanInitialSize = kanbanTab.Frame;
            _ribbonBarScrumInitialSize = scrumTab.Frame;
        }

        private void RestoreRibbonBarsInitialSize()
        {
            taskTab.Frame = _ribbonBarTaskInitialSize;
            teamTab.Frame = _ribbonBarTeamInitialSize;
            shareTab.Frame = _ribbonBarShareInitialSize;
            projectTab.Frame = _ribbonBarProjectInitialSize;
            viewTab.Frame = _ribbonBarViewInitialSize;
            formatTab.Frame = _ribbonBarFormatInitialSize;
            helpTab.Frame = _ribbonBarHelpInitialSize;
            windowTab.Frame = _ribbonBarWindowInitialSize;
            kanbanTab.Frame = _ribbonBarKanbanInitialSize;
            scrumTab.Frame = _ribbonBarScrumInitialSize;
        }

        private void AddRibbonBarItemsFramesInList(NSBox ribbonTab, List<CGRect> list)
        {
            foreach (var obj in ribbonTab.Subviews[AppDelegate.IsMojaveOrHigher ? ribbonTab.Subviews.Length - 1 : 0].Subviews)
            {
                list.Add(obj.Frame);
            }
        }

        private void SetRibbonBarItemsFramesBasedOnList(NSBox ribbonTab, List<CGRect> list)
        {
            var tabItemsContainerView = ribbonTab.Subviews[AppDelegate.IsMojaveOrHigher ? ribbonTab.Subviews.Length - 1 : 0];
            for (int i = 0; i < list.Count && i < tabItemsContainerView.Subviews.Count(); i++)
            {
                tabItemsContainerView.Subviews[i].Frame = list[i];
            }
        }

        private void StoreRibbonBarsItemsFrames()
        {
            AddRibbonBarItemsFramesInList(taskTab, _ribbonBarTaskInitialItemsFrames);
            AddRibbonBarItemsFramesInList(teamTab, _ribbonBarTeamInitialItemsFrames);
            AddRibbonBarItemsFramesInList(shareTab, _ribbonBarShareInitialItemsFrames);
            AddRibbonBarItemsFramesInList(projectTab, _ribbonBarProjectInitialItemsFrames);
            AddRibbonBarItemsFramesInList(viewTab, _ribbonBarViewInitialItemsFrames);
            AddRibbonBarItemsFramesInList(formatTab, _ribbonBarFormatInitialItemsFrames);
            AddRibbonBarItemsFramesInList(helpTab, _ribbonBarHelpInitialItemsFrames);
            AddRibbonBarItemsFramesInList(windowTab, _ribbonBarWindowInitialItemsFrames);
            AddRibbonBarItemsFramesInList(kanbanTab, _ribbonBarKanbanInitialItemsFrames);
            AddRibbonBarItemsFramesInList(scrumTab, _ribbonBarScrumInitialItemsFrames);
        }

        private void RestoreRibbonBarsInitialItemsFrames()
        {
            SetRibbonBarItemsFramesBasedOnList(taskTab, _ribbonBarTaskInitialItemsFrames);
            SetRibbonBarItemsFramesBasedOnList(teamTab, _ribbonBarTeamInitialItemsFrames);
            SetRibbonBarItemsFramesBasedOnList(shareTab, _ribbonBarShareInitialItemsFrames);
            SetRibbonBarItemsFramesBasedOnList(projectTab, _ribbonBarProjectInitialItemsFrames);
            SetRibbonBarItemsFramesBasedOnList(viewTab, _ribbonBarViewInitialItemsFrames);
            SetRibbonBarItemsFramesBasedOnList(formatTab, _ribbonBarFormatInitialItemsFrames);
            SetRibbonBarItemsFramesBasedOnList(helpTab, _ribbonBarHelpInitialItemsFrames);
            SetRibbonBarItemsFramesBasedOnList(windowTab, _ribbonBarWindowInitialItemsFrames);
            SetRibbonBarItemsFramesBasedOnList(kanbanTab, _ribbonBarKanbanInitialItemsFrames);
            SetRibbonBarItemsFramesBasedOnList(scrumTab, _ribbonBarScrumInitialItemsFrames);
        }

        private void MakeTabItemsVisible(NSBox tab)
        {
            foreach (var obj in tab.Subviews[AppDelegate.IsMojaveOrHigher ? tab.Subviews.Length - 1 : 0].Subviews)
            {
                obj.Hidden = false;
            }
        }

        private void MakeAllTabItemsVisible()
        {
            MakeTabItemsVisible(taskTab);
            MakeTabItemsVisible(teamTab);
            MakeTabItemsVisible(shareTab);
            MakeTabItemsVisible(projectTab);
            MakeTabItemsVisible(viewTab);
            MakeTabItemsVisible(formatTab);
            MakeTabItemsVisible(helpTab);
            MakeTabItemsVisible(windowTab);

        }

        public void ChangeMode()
        {
            RestoreRibbonBarsInitialItemsFrames();
            RestoreRibbonBarsInitialSize();
            MakeAllTabItemsVisible();

            AppDelegate appDelegate = NSApplication.SharedApplication.Delegate as AppDelegate;

            appDelegate.SetStateAccordingToSubscriptionMode(false);
            ((NSControl)taskUpdateButton).Enabled = true;
            /// change mode from edit to taskupdate if mode value is task update
            if (AppDelegate.LicenseMode == LicenseModeEnum.EDIT || AppDelegate.LicenseMode == LicenseModeEnum.READONLY)
            {
                AppDelegate.HPPMode = true;
                AppDelegate.ProjectIsEditable = true;
            }
            else
            {
                AppDelegate.HPPMode = false;
                AppDelegate.ProjectIsEditable = false;
                appDelegate.SetStateAccordingToSubscriptionMode(true);
            }
            //HARD CODED
            if ((int)AppDelegate.LicenseMode == 0)
            {
                ((NSControl)taskUpdateButton).Enabled = false;
            }
            MPPFile.MasterMergeResources = AppDelegate.HPPMode;

            _taskUpdateEditBar.Hidden = !(fileLocation != null && fileLocation.cloudConsumer == "Drive365" && AppDelegate.LicenseMode == LicenseModeEnum.TASKUPDATE);
            buttonsAreHidden = false;
            SetupButtonsPositions();
            AppDelegate.Instance.OpenUnsavedProjectMenuItem.Hidden = !AppDelegate.HPPMode;
            if (AppDelegate.LicenseMode != LicenseModeEnum.EDIT)
            {
                AppDelegate.Instance.OpenUnsavedProjectMenuItem.Hidden = true;
            }
            backStageController.SetOpenUnsavedProject();
            backStageController.InitMenu(true);
        }

        public void InitOpenAndSaveAs(bool shouldAddDrive365)
        {
            backStageController.InitOpenAndSaveAs(shouldAddDrive365);
        }
        public void UpdateBackstageAccountPageUI(bool refreshSelection)
        {
            BeginInvokeOnMainThread(() => { backStageController.View?.UpdateAccountPageMainMenu(refreshSelection); });
        }

        public void SetAutosaveAndClose()
        {
            autoCloseTimer.Stop();
            if (NSUserDefaults.StandardUserDefaults.BoolForKey("AutoSaveCloseEnabledByUser"))
            {
                autoCloseTimer.Interval = 10 * 1000;
                autoCloseTimer.Elapsed += autoCloseTimer_Tick;
                autoCloseTimer.Start();
                autoCloseMonitor = new AutoCloseMonitor(this);
            }
            else
            {
                autoCloseMonitor?.StopMonitoring();
            }
        }
        void autoCloseTimer_Tick(object sender, EventArgs e)
        {
            if (!isAutoCloseExecuting)
            {
                AutoClose();
            }
        }

        void AutoClose()
        {
            if (isAutoCloseExecuting)
            {
                return;
            }
            isAutoCloseExecuting = true;
            var autoSaveCloseTimeout = NSUserDefaults.StandardUserDefaults.IntForKey("AutoSaveCloseMinutes");
            if ((DateTime.UtcNow - autoCloseMonitor.LastUserInteraction).TotalMilliseconds < autoSaveCloseTimeout * 60 * 1000)
            {
                isAutoCloseExecuting = false;
                return;
            }
            try
            {
                if ((AppDelegate.IsEmptyProject(mppFile)) || (IsDrive365FileInReadOnlyModeBecauseOfExclusive)
                    || ShouldShowSaveProjectBeforeAutoClosing())
                {
                    isAutoCloseExecuting = false;
                    return;
                }
                autoCloseTimer.Stop();

                if (!AppDelegate.AutoSaveAndCloseDialogIsShown)
                {
                    AppDelegate.AutoSaveAndCloseMutex.WaitOne();
                    AppDelegate.AutoSaveAndCloseDialogIsShown = true;
                    AppDelegate.SaveAndCloseProjectDialogClosedEvent.Reset();
                    AppDelegate.AutoSaveAndCloseMutex.ReleaseMutex();

                    BeginInvokeOnMainThread(() =>
                    {
                        AppDelegate.AutoSaveAndCloseFiles = false;
                        var saveAndCloseViewController = new SaveAndCloseProject();
                        saveAndCloseViewController.showDialog();

                        bool wasAutoCloseClosedWithSucces = false;

                        if (saveAndCloseViewController.TimeOutClose)
                        {
                            wasAutoCloseClosedWithSucces = AutoCloseSaveProject();
                        }
                        if (!wasAutoCloseClosedWithSucces)
                        {
                            autoCloseTimer.Start();
                            autoCloseMonitor.LastUserInteraction = DateTime.UtcNow;
                        }
                        AppDelegate.AutoSaveAndCloseDialogIsShown = false;
                    });
                }
                else
                {
                    System.Threading.Tasks.Task.Run(() =>
                    {
                        AppDelegate.SaveAndCloseProjectDialogClosedEvent.WaitOne();
                        BeginInvokeOnMainThread(() =>
                        {
                            bool wasAutoCloseClosedWithSucces = false;
                            if (AppDelegate.AutoSaveAndCloseFiles == true)
                            {
                                wasAutoCloseClosedWithSucces = AutoCloseSaveProject();
                            }
                            if (!wasAutoCloseClosedWithSucces)
                            {
                                autoCloseTimer.Start();
                                autoCloseMonitor.LastUserInteraction = DateTime.UtcNow;
                            }
                        });
                    });
                }
            }
            catch (Exception)
            {
                autoCloseTimer.Stop();
                ErrorHandler.ShowMessage("Something went wrong while saving document!", NSAlertStyle.Informational);
                autoCloseTimer.Start();
            }
            isAutoCloseExecuting = false;
        }

        private bool AutoCloseSaveProject()
        {
            #region force save current file without Export New Team Members Dialog at autoclosing
            DontShowExportNewTeamMembers = true;
            AppDelegate.ShouldDisplaySaveAlert = false;
            #endregion
            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            SaveDocument(this);
            stopWatch.Stop();

            if (stopWatch.Elapsed.TotalMilliseconds < 180000)
            {
                Close();
                if (((NSDocumentController.SharedDocumentController as MyDocumentController).Documents.Length) == 0)
                {
                    (NSApplication.SharedApplication.Delegate as AppDelegate).OpenNewMpp();
                }
                return true;
            }
            else
            {//timeout exceeded
                return false;
            }
        }
    }
}
