/*
 * Connects a timeline page hosted in a web view with the host application, which the controller
 * reaches through an IApplicationDriver. Commands from the page are routed to handlers registered
 * at construction, and commands such as initialize, refresh, zoom, undo, redo and export are sent
 * back through the same web view manager. The controller keeps a TimelineDefinition (the task
 * bars, callouts, milestones, timeline bars and options to show) and a TimelineData that
 * TimelineDataExtractor rebuilds from that definition and the project file. OnOpenTimelineScreen
 * navigates to the page, the page reports it has loaded, OnTimelineViewHtmlLoaded sends the first
 * definition and data, and edits made on the page return through OnTimelineDefinitionWebUpdated.
 * Changes made on the host side edit the definition and then call Refresh, or
 * OnUpdateDefinitionFromBackend. Text-formatting calls act on the last task UID the page reported,
 * where -1 means nothing is selected.
 */
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using ValdeTra.src.support.UndoSystem.EditActions.Timeline;
using ValdeTra.src.support.UndoSystem.UndoRedoActions;
using Velvario.Views.Timeline.Commands;
using Velvario.Views.Timeline.Commands.Receive;
using Velvario.Views.Timeline.Commands.Send;
using Velvario.Views.Timeline.src.Commands.Receive;
using Velvario.Views.Timeline.src.Commands.Send;
using Velvario.Views.Timeline.src.Data;
using Velvario.Views.Timeline.SharedModels.Models;
using Velvario.Views.Timeline.TimelineView.ContextMenus.TaskContextMenu;
using Velvario.Views.Timeline.TimelineView.ContextMenus.TimelineContextMenu;
using Velvario.Views.Timeline.TimelineView.TextStyles;
using Velvario.WebViewCommunication.WebView;
using System;
using System.Collections.Generic;
using System.Linq;
using FMathHelper = Velvario.Views.Timeline.TimelineView.TextStyles.FormatHelper;
using TimelineData = Velvario.Views.Timeline.SharedModels.Models.TimelineData;

namespace Velvario.Views.Timeline.TimelineView
{
    /// <summary>
    /// Shared state is the definition, the derived data, the last selection, the scroll offsets and
    /// three flags. The controller itself is passed to context menus, extractor helpers and the
    /// formatting helper so they can act on that state.
    /// </summary>
    public class TimelineViewController
    {
        #region Properties

        /// <summary>
        /// Computed on every read, so a change to the static WebAppProtocol field affects every
        /// navigation made after it.
        /// </summary>
        public static string WebAppUrl
        {
            get
            {
                return $"{ WebAppProtocol }://pp365-timeline-view";
            }
        }

        /// <summary>
        /// Set only by the constructor that takes a web view. Most members that use it throw
        /// NullReferenceException when it is null rather than skipping the work.
        /// </summary>
        private IApplicationDriver _ApplicationDriver;
        public IApplicationDriver ApplicationDriver
        {
            get
            {
                return _ApplicationDriver;
            }
        }

        /// <summary>
        /// The definition says which items are on the timeline and how they look. Several methods
        /// replace this reference rather than editing it in place, so a copy held elsewhere may go
        /// stale.
        /// </summary>
        public TimelineDefinition TimelineDefinition { get; set; }
        /// <summary>
        /// Derived from TimelineDefinition and the project file. The Add methods write into it
        /// without checking it first, so it must already exist before they are called.
        /// </summary>
        public TimelineData TimelineData { get; set; }

        /// <summary>
        /// Created once from the web view in the first constructor. Both directions of page traffic
        /// go through it: handlers registered on it, and commands called on it.
        /// </summary>
        private WebViewManager _WebViewManager;
        /// <summary>
        /// Passed to TimelineContextMenu when the timeline's own menu opens. It stays false until
        /// SetContextMenuInsertTaskFuncsAvailability changes it.
        /// </summary>
        private bool _isContextMenuInsertTaskFuncsAvailable;
        /// <summary>
        /// -1 means no selection, and every formatting handler returns early on it. The page sets
        /// it through OnTimelineDefinitionWebUpdated, and RemoveFromTimelineAction(-1) resets it.
        /// </summary>
        private int _LastSelectedTaskUID = -1;
        /// <summary>
        /// Set by UpdateTextLinesValue, OnTextStyleUpdated and OnTextSizeUpdated, and cleared only
        /// by OnTimelineDefinitionWebUpdated. While it is true, ShowTaskInfoDialogForTask shows
        /// nothing.
        /// </summary>
        private bool _fontUpdated = false;
        /// <summary>
        /// Becomes true when the page answers InitializeTimelineViewCommand. Zoom does nothing
        /// until then.
        /// </summary>
        private bool _timelineViewInitialized = false;
        /// <summary>
        /// The scroll offsets last reported by the page are sent back with every initialize and
        /// refresh command, so a redraw keeps the user's position.
        /// </summary>
        private int _HorizontalScrollValue = 0;
        private int _VerticalScrollValue = 0;

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Makes OnOpenTimelineScreen navigate only on its first call for this controller instance.
        /// </summary>
        private bool firstOpen = true;

        #endregion Constructors

        /// <summary>
        /// The web view manager has to exist before RegisterWebAppCommands runs, because every
        /// handler is registered on it.
        /// </summary>
        public TimelineViewController(IApplicationDriver applicationDriver, IWebView webView)
        {
            this._ApplicationDriver = applicationDriver;
            this._WebViewManager = webView.InitializeWebViewManager();
            this.RegisterWebAppCommands();
        }

        /// <summary>
        /// Sets only the definition and the data, leaving the driver and the web view manager null.
        /// Members that check the driver throw NullReferenceException with an instance built this
        /// way.
        /// </summary>
        public TimelineViewController(TimelineDefinition def, TimelineData data)
        {
            this.TimelineDefinition = def;
            this.TimelineData = data;
        }

        #region Web App Commands

        /// <summary>
        /// Each Register call binds one message type from the page to a handler on this controller.
        /// A page message that is not listed here has no handler on the host side.
        /// </summary>
        private void RegisterWebAppCommands()
        {
            TimelineViewHtmlLoaded.Register(this._WebViewManager, this.OnTimelineViewHtmlLoaded);
            UpdateDefinitionWebCommand.Register(this._WebViewManager, this.OnTimelineDefinitionWebUpdated);
            ShowTaskInfoDialogCommand.Register(this._WebViewManager, this.ShowTaskInfoDialogForTask);
            ReceiveCurrentSelectedElementCommand.Register(
                this._WebViewManager, this.ReceiveCurrentSelectedElementCommandAction);
            ShowContextMenuForElemet.Register(this._WebViewManager, this.ShowContextMenuForElemetAction);
            OnUndoStepRegisteredInWebCommand.Register(this._WebViewManager, this.OnUndoStepRegisteredInWeb);
            ReceiveTimelineEditingAction.Register(this._WebViewManager, this.OnReceiveTimelineEditingAction);
            OnDoubleClickOnTimeline.Register(this._WebViewManager, this.OnDoubleClickOnTimelineAction);
            ForwardUndoShortcutCommandReceiver.Register(this._WebViewManager, this.OnWebUndoShortcutForwarded);
            ForwardRedoShortcutCommandReceiver.Register(this._WebViewManager, this.OnWebRedoShortcutForwarded);
        }

        /// <summary>
        /// Opens the add-existing-tasks dialog when the timeline shows nothing, and the date range
        /// dialog otherwise. Any failure, including a null item list, is caught and tracked.
        /// </summary>
        private void OnDoubleClickOnTimelineAction()
        {
            try
            {
                TimelineDefinition timelineDef = this._ApplicationDriver.GetTimelineDefinition();
                if (timelineDef != null)
                {
                    // The three lookups only test for existence: an item counts if it has a
                    // non-negative UID and is on the timeline. For example, one hidden task bar
                    // plus one visible milestone with UID 3 makes the date range dialog open.
                    TaskBarDefinition isTaskBarRendered = timelineDef.Tasks.Find(
                        t => t.TaskUniqueID >= 0 && t.OnTimeline);

                    CalloutDefinition isCalloutRendered = timelineDef.Callouts.Find(
                        t => t.TaskUniqueID >= 0 && t.OnTimeline);

                    MilestoneDefinition isMilestoneRendered = timelineDef.Milestones.Find(
                        t => t.TaskUniqueID >= 0 && t.OnTimeline);

                    if (isTaskBarRendered == null && isCalloutRendered == null && isMilestoneRendered == null)
                    {
                        this._ApplicationDriver.ShowAddExistingTasksDialog();
                    }
                    else
                    {
                        this._ApplicationDriver.ShowDateRangeDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }
        }

        /// <summary>
        /// Forwards a tracking action reported by the page to the driver unchanged.
        /// </summary>
        private void OnReceiveTimelineEditingAction(
            TimelineDataExtractor.TimelineTrackingActions timelineEditingAction)
        {
            if (this._ApplicationDriver == null)
            {
                throw new NullReferenceException(nameof(this._ApplicationDriver));
            }

            this._ApplicationDriver.RegisterTimelineEditingAction(timelineEditingAction);
        }

        #endregion Web App Commands

        /// <summary>
        /// Ties an undo step created on the page, identified by undoStepId, to an edit action
        /// registered against the project file. Undo and redo performed on that action are then
        /// mirrored back into the page. Without a project file nothing is registered, and the step
        /// stays on the page only.
        /// </summary>
        private void OnUndoStepRegisteredInWeb(long undoStepId)
        {
            if (this._ApplicationDriver == null)
            {
                throw new NullReferenceException(nameof(this._ApplicationDriver));
            }

            MPPFile projectFile = this._ApplicationDriver.GetProjectFile();
            if (projectFile == null)
            {
                return;
            }

            UpdateTimelineDefinitionFromWebEditAction
                editAction = UpdateTimelineDefinitionFromWebEditAction.Register(undoStepId, projectFile);
            // These subscriptions are what make a host-side undo or redo of this step reach the
            // page. Without them the page would keep showing the edited state.
            editAction.UndoPerformed += this.UpdateUndoStep_UndoPerformed;
            editAction.RedoPerformed += this.UpdateUndoStep_RedoPerformed;
        }

        /// <summary>
        /// Tells the page to undo its own step. There is no step id in the command, so the page
        /// decides which step it reverts. Nothing is sent when there is no manager.
        /// </summary>
        private void UpdateUndoStep_UndoPerformed(object sender, EventArgs e)
        {
            if (this._WebViewManager == null)
            {
                return;
            }

            UndoCommand.SetArguments()
                .Call(this._WebViewManager);
        }

        /// <summary>
        /// Redo counterpart of the undo handler, with the same skip when there is no manager.
        /// </summary>
        private void UpdateUndoStep_RedoPerformed(object sender, EventArgs e)
        {
            if (this._WebViewManager == null)
            {
                return;
            }

            RedoCommand.SetArguments()
                .Call(this._WebViewManager);
        }

        /// <summary>
        /// Undo pressed inside the web view is handed to the driver, so it acts on the host's undo.
        /// The driver is not null-checked here.
        /// </summary>
        private void OnWebUndoShortcutForwarded()
        {
            this._ApplicationDriver.Undo();
        }

        /// <summary>
        /// Redo counterpart of the forwarded undo shortcut. The driver is not null-checked here
        /// either.
        /// </summary>
        private void OnWebRedoShortcutForwarded()
        {
            this._ApplicationDriver.Redo();
        }

        /// <summary>
        /// Later calls do nothing because the flag is cleared before navigating. The tick count
        /// makes each navigated URL different from any earlier one.
        /// </summary>
        public void OnOpenTimelineScreen()
        {
            if (this.firstOpen)
            {
                this.firstOpen = false;
                _WebViewManager.Navigate(
                    $"{WebAppUrl}/TimelineView.html?t={DateTime.Now.Ticks}");
            }
        }

        /// <summary>
        /// Returns the UID the page last reported, or -1 when none is selected.
        /// </summary>
        public int GetLastSelectedTaskUID()
        {
            return this._LastSelectedTaskUID;
        }


        /// <summary>
        /// Rebuilds TimelineData from the definition and the project file, prunes definition
        /// entries whose tasks no longer exist in that file, then sends the pruned definition, the
        /// data, the regional settings and the scroll offsets to the page.
        /// OnTimelineDefinitionWebUpdated passes true for skipUndoRedo; every other caller uses
        /// false.
        /// </summary>
        public void Refresh(bool skipUndoRedo = false)
        {
            if (this._ApplicationDriver == null)
            {
                throw new NullReferenceException(nameof(this._ApplicationDriver));
            }

            // Loads the definition from the driver only when none is held, so an existing local
            // definition takes precedence over the driver's copy.
            if (this.TimelineDefinition == null)
            {
                this.TimelineDefinition = this._ApplicationDriver.GetTimelineDefinition();
            }
            MPPFile mppFile = this._ApplicationDriver.GetProjectFile();
            // Callers that wrap Refresh in try/catch, such as AddNewTaskBarToDefinition, turn this
            // exception into a tracked error.
            if (mppFile == null)
            {
                throw new NullReferenceException("mpp");
            }

            this.TimelineData = TimelineDataExtractor.CreateTimelineDataBasedOnDefinition(
                this.TimelineDefinition, this._ApplicationDriver.GetProjectFile());

            TimelineRegionalSettings timelineRegionalSettings = this._ApplicationDriver.GetRegionalSettings();

            // The result replaces the held definition, so entries for tasks that are gone from the
            // file disappear from it and are not merely hidden.
            this.TimelineDefinition = TimelineDataExtractor.RemoveUnexistingTasksFromDefinition(
                this.TimelineDefinition, mppFile);

            RefreshTimelineCommand
                .SetArguments(
                this.TimelineDefinition, TimelineData, timelineRegionalSettings,
                this._HorizontalScrollValue, this._VerticalScrollValue, skipUndoRedo)
                .Call(this._WebViewManager);
        }

        /// <summary>
        /// Resends the current definition and data as they are, without rebuilding or pruning, and
        /// with skipUndoRedo false. AddNewTasksToTimeline relies on this after the Add methods have
        /// already rebuilt the data.
        /// </summary>
        public void OnUpdateDefinitionFromBackend()
        {
            TimelineRegionalSettings timelineRegionalSettings = this._ApplicationDriver.GetRegionalSettings();

            RefreshTimelineCommand
                .SetArguments(this.TimelineDefinition, TimelineData, timelineRegionalSettings,
                this._HorizontalScrollValue, this._VerticalScrollValue, false)
                .Call(this._WebViewManager);
        }

        /// <summary>
        /// Adds tasks of one kind and pushes the result to the page. Task bars and milestones get
        /// keepIntialList true; callouts have no such flag.
        /// </summary>
        public void AddNewTasksToTimeline(List<Task> tasks, TaskType taskType)
        {
            MPPFile mppFile = this._ApplicationDriver.GetProjectFile();
            if (mppFile == null)
            {
                return;
            }

            // Computed once and passed to whichever Add method runs.
            List<Task> subprojectsTasks = TimelineDataExtractor.GetSubprojectsTasks(mppFile);

            // A taskType outside the three cases changes nothing, but the current state is still
            // sent to the page afterwards.
            switch (taskType)
            {
                case TaskType.TaskBar:
                    {
                        this.AddTaskBars(tasks, mppFile, subprojectsTasks, true);
                        break;
                    }
                case TaskType.Callout:
                    {
                        this.AddCallouts(tasks, mppFile, subprojectsTasks);
                        break;
                    }
                case TaskType.Milestone:
                    {
                        this.AddMilestones(tasks, mppFile, subprojectsTasks, true);
                        break;
                    }
            }

            this.OnUpdateDefinitionFromBackend();
        }

        /// <summary>
        /// Same dispatch as AddNewTasksToTimeline, but it passes keepIntialList false and sends
        /// nothing to the page. The change only shows after a later Refresh or
        /// OnUpdateDefinitionFromBackend.
        /// </summary>
        public void AddExistingTasksToTimeline(List<Task> tasks, TaskType taskType)
        {
            MPPFile mppFile = this._ApplicationDriver.GetProjectFile();
            if (mppFile == null)
            {
                return;
            }

            List<Task> subprojectsTasks = TimelineDataExtractor.GetSubprojectsTasks(mppFile);

            switch (taskType)
            {
                case TaskType.TaskBar:
                    {
                        this.AddTaskBars(tasks, mppFile, subprojectsTasks, false);
                        break;
                    }
                case TaskType.Callout:
                    {
                        this.AddCallouts(tasks, mppFile, subprojectsTasks);
                        break;
                    }
                case TaskType.Milestone:
                    {
                        this.AddMilestones(tasks, mppFile, subprojectsTasks, false);
                        break;
                    }
            }
        }

        
        /// <summary>
        /// Hands the dialog's selection to three extractor helpers in order: task bars, callouts,
        /// milestones. Each receives this controller so it can edit TimelineDefinition. Refresh
        /// then rebuilds the data and pushes it to the page.
        /// </summary>
        public void AddExistingTasksToTimelineDialogAction(
            ValdeTra.Support.Collections.ArrayList tasks)
        {
            TimelineDataExtractor.AddExistingTaskBarsToDefinition(this, tasks);
            TimelineDataExtractor.RemoveCalloutsFromDefinitionList(this, tasks);
            TimelineDataExtractor.AddExistingMilestonesToDefinition(this, tasks);

            this.Refresh();
        }

        /// <summary>
        /// Creates an empty definition when none exists, replaces its Tasks list with the
        /// extractor's result, then recomputes TaskBarsData from the whole definition.
        /// </summary>
        public void AddTaskBars(List<Task> tasks, MPPFile file, List<Task> subprojectsTasks, bool keepIntialList = true)
        {
            if (TimelineDefinition == null)
            {
                TimelineDefinition = new TimelineDefinition();
            }

            TimelineDefinition.Tasks = TimelineDataExtractor.GetTaskBarsDefinition(
                tasks, TimelineDefinition, keepIntialList);

            TimelineData.TaskBarsData = TimelineDataExtractor.GetTaskBarsDataFromDefinition(
                TimelineDefinition, file, subprojectsTasks);
        }

        /// <summary>
        /// Replaces the Callouts list and recomputes CalloutsData. Unlike the task bar and
        /// milestone paths, it has no keep-initial-list flag.
        /// </summary>
        public void AddCallouts(List<Task> tasks, MPPFile file, List<Task> subprojectsTasks)
        {
            if (this.TimelineDefinition == null)
            {
                this.TimelineDefinition = new TimelineDefinition();
            }

            this.TimelineDefinition.Callouts = TimelineDataExtractor.GetCalloutsDefinition(tasks, this.TimelineDefinition);
            this.TimelineData.CalloutsData = TimelineDataExtractor.GetCalloutsDataFromDefinition(
                this.TimelineDefinition, file, subprojectsTasks);
        }

        /// <summary>
        /// Replaces the Milestones list and recomputes MilestonesData, with the same lazy
        /// definition creation as AddTaskBars.
        /// </summary>
        public void AddMilestones(List<Task> tasks, MPPFile file, List<Task> subprojectsTasks, bool keepIntialList = true)
        {
            if (this.TimelineDefinition == null)
            {
                this.TimelineDefinition = new TimelineDefinition();
            }

            TimelineDefinition.Milestones = TimelineDataExtractor.GetMilestonesDefinition(tasks, this.TimelineDefinition, keepIntialList);
            TimelineData.MilestonesData = TimelineDataExtractor.GetMilestonesDataFromDefinition(this.TimelineDefinition, file, subprojectsTasks);
        }

        /// <summary>
        /// Concatenates UIDs from task bars, callouts and milestones in that order. Hidden entries
        /// are included and duplicates are kept. A callout added by AddNewCalloutToDefinition with
        /// UID 7 also gets a task bar, so 7 appears twice. With no definition the list is empty.
        /// </summary>
        public List<long> CreateTimelineUnifiedTasksIdsList()
        {
            List<long> tasksUniqueIds = new List<long>();

            if (this.TimelineDefinition != null)
            {
                if (this.TimelineDefinition.Tasks != null)
                {
                    for (int i = 0; i < this.TimelineDefinition.Tasks.Count; i++)
                    {
                        tasksUniqueIds.Add(this.TimelineDefinition.Tasks[i].TaskUniqueID);
                    }
                }

                if (this.TimelineDefinition.Callouts != null)
                {
                    for (int i = 0; i < this.TimelineDefinition.Callouts.Count; i++)
                    {
                        tasksUniqueIds.Add(this.TimelineDefinition.Callouts[i].TaskUniqueID);
                    }
                }

                if (this.TimelineDefinition.Milestones != null)
                {
                    for (int i = 0; i < this.TimelineDefinition.Milestones.Count; i++)
                    {
                        tasksUniqueIds.Add(this.TimelineDefinition.Milestones[i].TaskUniqueID);
                    }
                }
            }

            return tasksUniqueIds;
        }

        /// <summary>
        /// Runs when the page reports its HTML is loaded. It needs a definition from the driver and
        /// throws without one. It then replaces both local fields and sends the initialize command,
        /// whose callback sets the initialized flag.
        /// </summary>
        public void OnTimelineViewHtmlLoaded()
        {
            TimelineDefinition timelineDefinition = this._ApplicationDriver.GetTimelineDefinition();
            if (timelineDefinition == null)
            {
                throw new NullReferenceException(nameof(timelineDefinition));
            }

            this.TimelineDefinition = timelineDefinition;

            MPPFile file = this._ApplicationDriver.GetProjectFile();

            this.TimelineData = TimelineDataExtractor.CreateTimelineDataBasedOnDefinition(
                timelineDefinition, file);

            TimelineRegionalSettings timelineRegionalSettings = this._ApplicationDriver.GetRegionalSettings();

            InitializeTimelineViewCommand
                .SetArguments(TimelineDefinition, TimelineData, timelineRegionalSettings,
                this._HorizontalScrollValue, this._VerticalScrollValue)
                .Call(this._WebViewManager, this.OnTimelineViewInitializationFinished);
            // Runs right after the command is sent, without waiting for the page's callback.
            this.SetFontControllerState();
        }

        /// <summary>
        /// Scroll offsets and the selection are stored first, even when the page sends no
        /// definition. A non-null definition is written to the driver, read back, and refreshed.
        /// Either way the font flag is cleared afterwards.
        /// </summary>
        public void OnTimelineDefinitionWebUpdated(TimelineDefinition timelineDefinition,
            int lastSelectedTaskUID, int horizontalScrollValue, int verticalScrollValue)
        {
            this._HorizontalScrollValue = horizontalScrollValue;
            this._VerticalScrollValue = verticalScrollValue;
            this._LastSelectedTaskUID = lastSelectedTaskUID;

            if (timelineDefinition != null)
            {
                this._ApplicationDriver.SetTimelineDefinition(timelineDefinition);

                // Reading back means the controller holds whatever the driver keeps after the set,
                // not the object the page sent.
                TimelineDefinition timelineDefinitionUpdated = this._ApplicationDriver.GetTimelineDefinition();
                if (timelineDefinitionUpdated == null)
                {
                    throw new NullReferenceException(nameof(timelineDefinitionUpdated));
                }

                this.TimelineDefinition = timelineDefinitionUpdated;

                MPPFile file = this._ApplicationDriver.GetProjectFile();

                this.TimelineData = TimelineDataExtractor.CreateTimelineDataBasedOnDefinition(
                    timelineDefinitionUpdated, file);

                // Passes true because the change came from the page, which registers its own undo
                // step through OnUndoStepRegisteredInWeb.
                this.Refresh(true);
            }

            // This is the only place the flag is cleared, which re-enables
            // ShowTaskInfoDialogForTask.
            this._fontUpdated = false;
            this.SetFontControllerState();
        }

        /// <summary>
        /// Does nothing while the font flag is set. A UID above -1 opens the dialog for that task.
        /// A UID of -1 opens it with -1 only when no item with a non-negative UID is on the
        /// timeline. A UID of -2 or lower does nothing.
        /// </summary>
        public void ShowTaskInfoDialogForTask(int taskUniqueId)
        {
            if (this._fontUpdated)
            {
                return;
            }

            try
            {
                this._fontUpdated = false;

                if (taskUniqueId > -1)
                {
                    this._ApplicationDriver.ShowTaskInfoDialogForTask(taskUniqueId);
                }
                else if (taskUniqueId == -1)
                {
                    TimelineDefinition timelineDef = this._ApplicationDriver.GetTimelineDefinition();
                    if (timelineDef != null)
                    {
                        var check1 = timelineDef.Tasks.Find(t => t.TaskUniqueID >= 0 && t.OnTimeline);

                        var check2 = timelineDef.Callouts.Find(t => t.TaskUniqueID >= 0 && t.OnTimeline);

                        var check3 = timelineDef.Milestones.Find(t => t.TaskUniqueID >= 0 && t.OnTimeline);

                        if (check1 == null && check2 == null && check3 == null)
                        {
                            this._ApplicationDriver.ShowTaskInfoDialogForTask(-1);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }
        }

        /// <summary>
        /// Unlike the info dialog, there is no UID check and no font-flag check. Failures are
        /// tracked and not rethrown.
        /// </summary>
        public void ShowTaskNotesDialogForTask(int taskUniqueId)
        {
            try
            {
                this._ApplicationDriver.ShowTaskNotesDialogForTask(taskUniqueId);
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }
        }

        /// <summary>
        /// The success value is ignored, so any answer from the page marks the view as initialized.
        /// </summary>
        private void OnTimelineViewInitializationFinished(bool success)
        {
            this._timelineViewInitialized = true;
        }

        /// <summary>
        /// Sends no task id; the command carries no arguments from the host.
        /// </summary>
        public void DisplayAsCallout()
        {
            DisplayAsCalloutCommand.SetArguments().Call(this._WebViewManager);
        }

        /// <summary>
        /// Task bar counterpart of DisplayAsCallout, also sent without arguments.
        /// </summary>
        public void DisplayAsTaskBar()
        {
            DisplayAsTaskBarCommand.SetArguments().Call(this._WebViewManager);
        }

        /// <summary>
        /// Zoom requests made before the page answers initialization are dropped. No callback is
        /// passed, and the font controller state is set with true, whereas SetFontControllerState
        /// always passes false.
        /// </summary>
        public void Zoom(TimelineDataExtractor.ZoomType zoom)
        {
            if (!this._timelineViewInitialized)
            {
                return;
            }

            ZoomCommand.SetArguments(zoom)
                .Call(this._WebViewManager, null);

            this._ApplicationDriver.SetFontControllerState(true);
        }

        /// <summary>
        /// Matches on the task's VisibleUniqueID. An existing entry is switched on and the method
        /// returns without Refresh, so the page changes only on a later refresh. With no definition
        /// nothing happens.
        /// </summary>
        public void AddNewTaskBarToDefinition(Task task)
        {
            try
            {
                if (this.TimelineDefinition != null)
                {
                    if (this.TimelineDefinition.Tasks == null)
                    {
                        this.TimelineDefinition.Tasks = new List<TaskBarDefinition>();
                    }

                    TaskBarDefinition taskAvailableInDefinition = this.TimelineDefinition.Tasks.Find(
                        t => t.TaskUniqueID == task.VisibleUniqueID);

                    if (taskAvailableInDefinition != null)
                    {
                        if (taskAvailableInDefinition.OnTimeline == false)
                        {
                            taskAvailableInDefinition.OnTimeline = true;
                        }

                        return;
                    }

                    // New task bars start with no row, no format and no UID source, on timeline
                    // bar 1.
                    TaskBarDefinition newTaskBarInfo = new TaskBarDefinition()
                    {
                        TaskUniqueID = task.VisibleUniqueID,
                        Id = task.GUID,
                        RowIndex = null,
                        FormatId = null,
                        OnTimeline = true,
                        TimelineBarId = 1,
                        UniqueIdSource = null
                    };

                    this.TimelineDefinition.Tasks.Add(newTaskBarInfo);

                    this.Refresh();
                }
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }
        }

        /// <summary>
        /// Works like AddNewTaskBarToDefinition, including the early return without Refresh for an
        /// existing entry. A new callout also needs a matching task bar entry.
        /// </summary>
        public void AddNewCalloutToDefinition(Task task)
        {
            try
            {
                if (this.TimelineDefinition != null)
                {
                    if (this.TimelineDefinition.Callouts == null)
                    {
                        this.TimelineDefinition.Callouts = new List<CalloutDefinition>();
                    }

                    CalloutDefinition calloutAvailableInDefinition = this.TimelineDefinition.Callouts.Find(
                        c => c.TaskUniqueID == task.VisibleUniqueID);

                    if (calloutAvailableInDefinition != null)
                    {
                        if (calloutAvailableInDefinition.OnTimeline == false)
                        {
                            calloutAvailableInDefinition.OnTimeline = true;
                        }

                        return;
                    }

                    // New callouts start below the timeline on bar 1 with height 15 at position
                    // 0,0, with no format or UID source.
                    CalloutDefinition newCalloutInfo = new CalloutDefinition()
                    {
                        TaskUniqueID = task.VisibleUniqueID,
                        Id = task.GUID,
                        FormatId = null,
                        OnTimeline = true,
                        TimelineBarId = 1,
                        AboveTimeline = false,
                        UniqueIdSource = null,
                        Height = 15,
                        X = 0,
                        Y = 0,
                    };

                    this.TimelineDefinition.Callouts.Add(newCalloutInfo);

                    // A callout needs a matching task bar entry, so one is created from the
                    // callout when missing. A missing task bar list is created first.
                    if (this.TimelineDefinition.Tasks == null)
                    {
                        this.TimelineDefinition.Tasks = new List<TaskBarDefinition>();
                    }

                    // Any task bar with the UID counts, whether visible or not, and its OnTimeline
                    // is left as it is.
                    bool check = this.TimelineDefinition.Tasks.Any(t => t.TaskUniqueID == newCalloutInfo.TaskUniqueID);
                    if (!check)
                    {
                        TaskBarDefinition taskBar = TaskBarDefinition.FromCallout(newCalloutInfo);
                        this.TimelineDefinition.Tasks.Add(taskBar);
                    }

                    this.Refresh();
                }
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }
        }

        /// <summary>
        /// Works like the task bar case. It creates no companion task bar, unlike
        /// AddNewCalloutToDefinition.
        /// </summary>
        public void AddNewMilestoneToDefinition(Task task)
        {
            try
            {
                if (this.TimelineDefinition != null)
                {
                    if (this.TimelineDefinition.Milestones == null)
                    {
                        this.TimelineDefinition.Milestones = new List<MilestoneDefinition>();
                    }

                    MilestoneDefinition milestoneAvailableInDefinition = this.TimelineDefinition.Milestones.Find(
                        m => m.TaskUniqueID == task.VisibleUniqueID);

                    if (milestoneAvailableInDefinition != null)
                    {
                        if (milestoneAvailableInDefinition.OnTimeline == false)
                        {
                            milestoneAvailableInDefinition.OnTimeline = true;
                        }

                        return;
                    }

                    // New milestones start below the timeline on bar 1 at position 0,0, with no
                    // format or UID source.
                    MilestoneDefinition newMilestoneInfo = new MilestoneDefinition()
                    {
                        TaskUniqueID = task.VisibleUniqueID,
                        Id = task.GUID,
                        FormatId = null,
                        OnTimeline = true,
                        TimelineBarId = 1,
                        AboveTimeline = false,
                        UniqueIdSource = null,
                        X = 0,
                        Y = 0,
                    };

                    this.TimelineDefinition.Milestones.Add(newMilestoneInfo);

                    this.Refresh();
                }
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }
        }

        /// <summary>
        /// Asks the extractor about the driver's definition, not the local one. Returns false when
        /// that definition is null or when any exception is tracked.
        /// </summary>
        public bool CheckIfTaskAddedToTimeline(int taskUniqueId)
        {
            try
            {
                TimelineDefinition timelineDefinition = this._ApplicationDriver.GetTimelineDefinition();

                if (timelineDefinition != null)
                {
                    return TimelineDataExtractor.CheckIfTaskAddedToTimeline(
                        timelineDefinition, taskUniqueId);
                }
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }

            return false;
        }

        /// <summary>
        /// Only the first timeline bar is changed. DateTime.MinValue in either argument clears both
        /// dates and turns custom dates off. For example, start MinValue with finish set to any
        /// real date still clears both. Without timeline bars nothing is changed or refreshed; a
        /// null definition throws and is tracked.
        /// </summary>
        public void UpDateDefinitionDates(DateTime start, DateTime finish)
        {
            try
            {
                if (this.TimelineDefinition.TimelineBars.Count > 0)
                {
                    TimelineBarDefinition timelineBar = this.TimelineDefinition.TimelineBars[0];

                    if (start == DateTime.MinValue || finish == DateTime.MinValue)
                    {
                        timelineBar.StartDate = null;
                        timelineBar.FinishDate = null;
                        timelineBar.UseCustomDates = false;
                    }
                    else
                    {
                        // Both dates are stored after conversion by GetDateTimeAsUtc, which is the
                        // form the timeline bar keeps.
                        timelineBar.StartDate = TimelineDataExtractor.GetDateTimeAsUtc(start);
                        timelineBar.FinishDate = TimelineDataExtractor.GetDateTimeAsUtc(finish);
                        timelineBar.UseCustomDates = true;
                    }

                    this.Refresh();
                }
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }
        }

        /// <summary>
        /// Copies the five settings into the options and refreshes. When the definition or its
        /// options are null nothing changes and no refresh happens.
        /// </summary>
        public void UpdateDateFormatOptions(
            int format, bool today, bool timescale, bool progress, bool dates)
        {
            try
            {
                if (this.TimelineDefinition != null && this.TimelineDefinition.Options != null)
                {
                    this.TimelineDefinition.Options.ShowToday = today;
                    this.TimelineDefinition.Options.ShowDates = dates;
                    this.TimelineDefinition.Options.DateFormat = format;
                    this.TimelineDefinition.Options.ShowTimescale = timescale;
                    this.TimelineDefinition.Options.ShowTaskProgress = progress;

                    this.Refresh();
                }
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }
        }

        /// <summary>
        /// The font flag is set before the null check, so it is set even when the options are
        /// missing and nothing changes.
        /// </summary>
        public void UpdateTextLinesValue(int value)
        {
            try
            {
                this._fontUpdated = true;

                if (this.TimelineDefinition != null && this.TimelineDefinition.Options != null)
                {
                    this.TimelineDefinition.Options.TextLines = value;
                    this.Refresh();
                }
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }
        }

        /// <summary>
        /// Asks the page for its selected element. The page answers through
        /// ReceiveCurrentSelectedElementCommandAction with forRemove echoed back.
        /// </summary>
        public void RequestCurrentSelectedElement(bool forRemove)
        {
            try
            {
                GetCurrentSelectedElement
                .SetArguments(forRemove)
                .Call(this._WebViewManager);
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }
        }

        /// <summary>
        /// With forRemove the UID is hidden from the timeline; otherwise it goes to the info
        /// dialog, which applies its own -1 and font-flag rules.
        /// </summary>
        public void ReceiveCurrentSelectedElementCommandAction(int taskUniqueId, bool forRemove)
        {
            try
            {
                if (forRemove)
                {
                    this.RemoveFromTimelineAction(taskUniqueId);
                }
                else
                {
                    this.ShowTaskInfoDialogForTask(taskUniqueId);
                }
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }
        }

        /// <summary>
        /// Delegates straight to the web view's PDF printing. There is no manager check here,
        /// unlike ExportToPng.
        /// </summary>
        public System.Threading.Tasks.Task<System.IO.Stream> ExportToPdf()
        {
            return this._WebViewManager.WebView.PrintToPdfStream();
        }

        /// <summary>
        /// A TaskCompletionSource turns the page's callback into a task, so the returned task
        /// completes only when the page answers. If decoding the reply fails, the task completes
        /// with null after tracking. If sending the command fails, the task faults with that
        /// exception.
        /// </summary>
        public System.Threading.Tasks.Task<byte[]> ExportToPng(bool onlyVisible = false)
        {
            if (_WebViewManager == null)
            {
                throw new NullReferenceException(nameof(_WebViewManager));
            }

            System.Threading.Tasks.TaskCompletionSource<byte[]> tcs = new System.Threading.Tasks.TaskCompletionSource<byte[]>();
            System.Threading.Tasks.Task<byte[]> pngDataTask = tcs.Task;

            try
            {
                ExportToImageCommand.OnResultReceivedDelegate callback = (string base64ImageDataString) =>
                {
                    try
                    {
                        string base64 = ExtractBase64FromDataUrl(base64ImageDataString);
                        byte[] pngData = Convert.FromBase64String(base64);
                        tcs.SetResult(pngData);
                    }
                    catch (Exception ex)
                    {
                        Tracking.TrackError(ex);
                        tcs.SetResult(null);
                    }
                };

                ExportToImageCommand.SetArguments(onlyVisible).Call(_WebViewManager, callback);
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
                tcs.SetException(ex);
            }

            return pngDataTask;
        }



        /// <summary>
        /// Public and mutable; WebAppUrl reads it on every access.
        /// </summary>
        public static string WebAppProtocol = "https";

        /// <summary>
        /// Returns what follows the first comma, so a data URL such as data:image/png;base64,AAAA
        /// yields AAAA. Null or empty input comes back unchanged, as does a string without a comma.
        /// </summary>
        private static string ExtractBase64FromDataUrl(string dataUrl)
        {
            if (String.IsNullOrEmpty(dataUrl))
            {
                return dataUrl;
            }

            var commaIndex = dataUrl.IndexOf(',');
            if (commaIndex != -1)
            {
                return dataUrl.Substring(commaIndex + 1);
            }

            return dataUrl;
        }

        /// <summary>
        /// A UID of -1 only clears the selection and the font controller state. Otherwise every
        /// matching task bar, callout and milestone in the driver's definition is hidden, not
        /// deleted. A delete is then tracked, the definition is stored locally and the view is
        /// refreshed.
        /// </summary>
        public void RemoveFromTimelineAction(int taskUniqueId)
        {
            try
            {
                if (taskUniqueId == -1)
                {
                    this._LastSelectedTaskUID = -1;
                    this.SetFontControllerState();
                    return;
                }

                TimelineDefinition timelineDefinition = this._ApplicationDriver.GetTimelineDefinition();
                if (timelineDefinition == null)
                {
                    throw new NullReferenceException(nameof(timelineDefinition));
                }

                TaskBarDefinition taskDef = timelineDefinition.Tasks.Find(
                    t => t.TaskUniqueID == taskUniqueId);

                if (taskDef != null)
                {
                    int index = timelineDefinition.Tasks.IndexOf(taskDef);
                    timelineDefinition.Tasks[index].OnTimeline = false;
                }

                CalloutDefinition calloutDef = timelineDefinition.Callouts.Find(
                    t => t.TaskUniqueID == taskUniqueId);

                if (calloutDef != null)
                {
                    int index = timelineDefinition.Callouts.IndexOf(calloutDef);
                    timelineDefinition.Callouts[index].OnTimeline = false;
                }

                MilestoneDefinition milestoneDef = timelineDefinition.Milestones.Find(
                    t => t.TaskUniqueID == taskUniqueId);

                if (milestoneDef != null)
                {
                    int index = timelineDefinition.Milestones.IndexOf(milestoneDef);
                    timelineDefinition.Milestones[index].OnTimeline = false;
                }

                // The delete is tracked even when no list held the UID.
                this._ApplicationDriver.RegisterTimelineEditingAction(
                    TimelineDataExtractor.TimelineTrackingActions.DeleteItem);

                this.TimelineDefinition = timelineDefinition;

                this.Refresh();
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }
        }

        /// <summary>
        /// The context-menu action is tracked before dispatch, even when the chosen method ends up
        /// showing no menu.
        /// </summary>
        public void ShowContextMenuForElemetAction(float x, float y,
            float px, float py, int taskUid, TimelineDataExtractor.ContextMenuFor forElement)
        {
            this._ApplicationDriver.RegisterTimelineEditingAction(TimelineDataExtractor.TimelineTrackingActions.ShowContextMenu);

            switch (forElement)
            {
                case TimelineDataExtractor.ContextMenuFor.Timeline:
                    this.ShowContextMenuForTimeline(x, y, px, py);
                    break;
                case TimelineDataExtractor.ContextMenuFor.TaskBar:
                    this.ShowContextMenuForTaskBar(x, y, px, py, taskUid);
                    break;
                case TimelineDataExtractor.ContextMenuFor.Callout:
                    this.ShowContextMenuForCallout(x, y, px, py, taskUid);
                    break;
                case TimelineDataExtractor.ContextMenuFor.Milestone:
                    this.ShowContextMenuForMilestone(x, y, px, py, taskUid);
                    break;
            }
        }

        /// <summary>
        /// The menu uses the project file's language and the insert-task flag. There is no
        /// try/catch here, so a missing project file throws to the caller.
        /// </summary>
        public void ShowContextMenuForTimeline(float x, float y, float px, float py)
        {
            MPPFile mpp = this._ApplicationDriver.GetProjectFile();
            if (mpp == null)
            {
                throw new NullReferenceException(nameof(mpp));
            }

            TimelineContextMenu menu = new TimelineContextMenu(this, mpp.Lang,
                this._isContextMenuInsertTaskFuncsAvailable);

            menu.Show(x, y, this._WebViewManager.WebView);
        }

        /// <summary>
        /// Shows the menu only when the UID is in the driver's task bar list, whether visible or
        /// not. A missing file or definition is thrown and then tracked by the catch below.
        /// </summary>
        public void ShowContextMenuForTaskBar(float x, float y, float px, float py, int taskUid)
        {
            try
            {
                MPPFile mpp = this._ApplicationDriver.GetProjectFile();
                if (mpp == null)
                {
                    throw new NullReferenceException(nameof(mpp));
                }

                TimelineDefinition timelineDefinition = this._ApplicationDriver.GetTimelineDefinition();
                if (timelineDefinition == null)
                {
                    throw new NullReferenceException(nameof(timelineDefinition));
                }

                TaskBarDefinition taskDef = timelineDefinition.Tasks.Find(t => t.TaskUniqueID == taskUid);
                if (taskDef != null)
                {
                    TaskContextMenu menu = new TaskContextMenu(taskUid, this, mpp.Lang);
                    menu.Show(x, y, this._WebViewManager.WebView);
                }
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }
        }

        /// <summary>
        /// Same pattern as the task bar menu, checked against the Callouts list.
        /// </summary>
        public void ShowContextMenuForCallout(float x, float y, float px, float py, int taskUid)
        {
            try
            {
                MPPFile mpp = this._ApplicationDriver.GetProjectFile();
                if (mpp == null)
                {
                    throw new NullReferenceException(nameof(mpp));
                }

                TimelineDefinition timelineDefinition = this._ApplicationDriver.GetTimelineDefinition();
                if (timelineDefinition == null)
                {
                    throw new NullReferenceException(nameof(timelineDefinition));
                }


                CalloutDefinition calloutDef = timelineDefinition.Callouts.Find(
                    t => t.TaskUniqueID == taskUid);

                if (calloutDef != null)
                {
                    CalloutContextMenu menu = new CalloutContextMenu(taskUid, this, mpp.Lang);
                    menu.Show(x, y, this._WebViewManager.WebView);
                }
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }
        }

        /// <summary>
        /// Same pattern as the task bar menu, checked against the Milestones list.
        /// </summary>
        public void ShowContextMenuForMilestone(float x, float y, float px, float py, int taskUid)
        {
            try
            {
                MPPFile mpp = this._ApplicationDriver.GetProjectFile();
                if (mpp == null)
                {
                    throw new NullReferenceException(nameof(mpp));
                }

                TimelineDefinition timelineDefinition = this._ApplicationDriver.GetTimelineDefinition();
                if (timelineDefinition == null)
                {
                    throw new NullReferenceException(nameof(timelineDefinition));
                }

                MilestoneDefinition milestoneDef = timelineDefinition.Milestones.Find(
                    t => t.TaskUniqueID == taskUid);

                if (milestoneDef != null)
                {
                    MilestoneContextMenu menu = new MilestoneContextMenu(taskUid, this, mpp.Lang);
                    menu.Show(x, y, this._WebViewManager.WebView);
                }
            }
            catch (Exception ex)
            {
                Tracking.TrackError(ex);
            }
        }

        /// <summary>
        /// Only the timeline's own context menu reads this setting, and only when it opens.
        /// </summary>
        public void SetContextMenuInsertTaskFuncsAvailability(bool enable)
        {
            this._isContextMenuInsertTaskFuncsAvailable = enable;
        }

        /// <summary>
        /// This and the following dialog and insert wrappers check the driver and hand the request
        /// on without doing anything else.
        /// </summary>
        public void ShowTextStylesDialog()
        {
            if (this._ApplicationDriver == null)
            {
                throw new NullReferenceException(nameof(this._ApplicationDriver));
            }

            this._ApplicationDriver.ShowTextStylesDialog();
        }

        public void ShowAddExistingTasksDialog()
        {
            if (this._ApplicationDriver == null)
            {
                throw new NullReferenceException(nameof(this._ApplicationDriver));
            }

            this._ApplicationDriver.ShowAddExistingTasksDialog();
        }

        public void InsertNewTimelineTask()
        {
            if (this._ApplicationDriver == null)
            {
                throw new NullReferenceException(nameof(this._ApplicationDriver));
            }

            this._ApplicationDriver.InsertNewTimelineTask();
        }

        public void InsertNewTimelineCallout()
        {
            if (this._ApplicationDriver == null)
            {
                throw new NullReferenceException(nameof(this._ApplicationDriver));
            }

            this._ApplicationDriver.InsertNewTimelineCallout();
        }

        public void InsertNewTimelineMilestone()
        {
            if (this._ApplicationDriver == null)
            {
                throw new NullReferenceException(nameof(this._ApplicationDriver));
            }

            this._ApplicationDriver.InsertNewTimelineMilestone();
        }


        /// <summary>
        /// Awaits a full-size PNG and hands the bytes to the driver. A decode failure in
        /// ExportToPng yields null, which is passed on as it is.
        /// </summary>
        public async System.Threading.Tasks.Task CopyAsImageFullSizeToClipboard()
        {
            if (this._ApplicationDriver == null)
            {
                throw new NullReferenceException(nameof(this._ApplicationDriver));
            }

            byte[] imageData = await this.ExportToPng(false);
            this._ApplicationDriver.CopyImageToClipboard(imageData);
        }

        /// <summary>
        /// Same as the full-size copy, but asks the page for the visible area only.
        /// </summary>
        public async System.Threading.Tasks.Task CopyAsImageVisibleToClipboard()
        {
            if (this._ApplicationDriver == null)
            {
                throw new NullReferenceException(nameof(this._ApplicationDriver));
            }

            byte[] imageData = await this.ExportToPng(true);
            this._ApplicationDriver.CopyImageToClipboard(imageData);
        }

        /// <summary>
        /// Always passes false; Zoom is the only shown caller that passes true.
        /// </summary>
        public void SetFontControllerState()
        {
            if (this._ApplicationDriver == null)
            {
                throw new NullReferenceException(nameof(this._ApplicationDriver));
            }

            this._ApplicationDriver.SetFontControllerState(false);
        }

        /// <summary>
        /// Each formatting handler returns early without a selection, otherwise it delegates to the
        /// helper aliased as FMathHelper with this controller and the selected UID.
        /// </summary>
        public void OnBoldActivated(bool bold)
        {
            if (this._LastSelectedTaskUID == -1)
            {
                return;
            }

            FMathHelper.OnTypographicalStyleActivated(
                this, bold, this._LastSelectedTaskUID, FMathHelper.TypographicalStyleType.Bold);

        }

        /// <summary>
        /// Same pattern as bold, with the Italic style type.
        /// </summary>
        public void OnItalicActivated(bool italic)
        {
            if (this._LastSelectedTaskUID == -1)
            {
                return;
            }

            FMathHelper.OnTypographicalStyleActivated(
                this, italic, this._LastSelectedTaskUID, FMathHelper.TypographicalStyleType.Italic);
        }

        /// <summary>
        /// Same pattern as bold, with the Underline style type.
        /// </summary>
        public void OnUnderlineActivated(bool underline)
        {
            if (this._LastSelectedTaskUID == -1)
            {
                return;
            }

            FMathHelper.OnTypographicalStyleActivated(
                this, underline, this._LastSelectedTaskUID, FMathHelper.TypographicalStyleType.Underline);
        }

        /// <summary>
        /// Same pattern as bold, with the Strikethrough style type.
        /// </summary>
        public void OnStrikethroughActivated(bool strikethrough)
        {
            if (this._LastSelectedTaskUID == -1)
            {
                return;
            }

            FMathHelper.OnTypographicalStyleActivated(
                this, strikethrough, this._LastSelectedTaskUID, FMathHelper.TypographicalStyleType.Strikethrough);
        }

        /// <summary>
        /// Color changes do not set the font flag.
        /// </summary>
        public void OnColorUpdated(string value)
        {
            if (this._LastSelectedTaskUID == -1)
            {
                return;
            }

            FMathHelper.OnFontTextStyleActivated(this, value,
                this._LastSelectedTaskUID, FMathHelper.FontTextStyle.Color);
        }

        /// <summary>
        /// Font and size changes set the flag, so task info requests are ignored until the page
        /// next sends a definition update.
        /// </summary>
        public void OnTextStyleUpdated(string value)
        {
            if (this._LastSelectedTaskUID == -1)
            {
                return;
            }

            this._fontUpdated = true;

            FMathHelper.OnFontTextStyleActivated(this, value,
                this._LastSelectedTaskUID, FMathHelper.FontTextStyle.Font);
        }

        /// <summary>
        /// Same as the font handler, for font size; it sets the flag too.
        /// </summary>
        public void OnTextSizeUpdated(string value)
        {
            if (this._LastSelectedTaskUID == -1)
            {
                return;
            }

            this._fontUpdated = true;

            FMathHelper.OnFontTextStyleActivated(this, value,
                this._LastSelectedTaskUID, FMathHelper.FontTextStyle.FontSize);
        }

        /// <summary>
        /// Background color, like text color, leaves the font flag untouched.
        /// </summary>
        public void OnBackGroundUpdated(string value)
        {
            if (this._LastSelectedTaskUID == -1)
            {
                return;
            }

            FMathHelper.OnFontTextStyleActivated(this, value,
                this._LastSelectedTaskUID, FMathHelper.FontTextStyle.BackColor);
        }

        /// <summary>
        /// Clears formatting through the helper for the selected UID only.
        /// </summary>
        public void ClearFormatting()
        {
            if (this._LastSelectedTaskUID == -1)
            {
                return;
            }

            FMathHelper.ClearFormatting(this, this._LastSelectedTaskUID);
        }

        /// <summary>
        /// The optional definition is forwarded as given, including null.
        /// </summary>
        public void UpdateDefinitionDefaultStyle(TextStyle style, TextStyleTypes type, TimelineDefinition timelineDefinition = null)
        {
            FMathHelper.UpdateDefinitionDefaultStyle(this, type, style, timelineDefinition);
        }

        /// <summary>
        /// Selects which Add method AddNewTasksToTimeline and AddExistingTasksToTimeline call.
        /// </summary>
        public enum TaskType
        {
            TaskBar = 0,
            Callout = 1,
            Milestone = 2,
        }
    }
}
