/*
 * Hosts a web calendar page in a web view and keeps it in step with a project file. The
 * constructor takes the project file from the driver, points the web view at the calendar page and
 * binds page messages to handler methods. When the page reports that it has loaded, the controller
 * builds the stored calendar definition if it is missing, extracts the calendar data and sends
 * both to the page. Page events change the project file or the definition and mostly reply with a
 * command that carries refreshed tasks and an error flag. Public methods push host-side changes to
 * the page: filters, calendar, styles, deletion, navigation and export. The shared state is the
 * project file's EnhancedCalendarDefinition and the EnhancedCalendarData cache; several methods
 * create either one when it is null, but the page handlers use them directly and rely on the load
 * handler having run first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Velvario.EnhancedCalendar.SharedModels.Enums;
using Velvario.EnhancedCalendar.SharedModels.Models;
using Velvario.EnhancedCalendarView.Commands;
using Velvario.EnhancedCalendarView.Commands.Receiver;
using ValdeTra.Mpp;
using CylaNex.ReportDesigner.Models;
using Velvario.WebViewCommunication.WebView;

namespace Velvario.EnhancedCalendarView.Web
{
    public class EnhancedCalendarViewController
    {
        /// <summary>
        /// Both are static and mutable; WebAppUrl is rebuilt on every read, so a protocol set
        /// before a controller is constructed changes the address that controller navigates to.
        /// </summary>
        public static string WebAppProtocol = "https";
        public static string WebAppUrl => WebAppProtocol + "://pp365-enhanced-calendar";

        /// <summary>
        /// Supplies the project file, UI language and editability, and carries out host actions
        /// such as undo, save, print, the task dialog and task insertion.
        /// </summary>
        private IApplicationEnhancedCalendarDriver _applicationDriver;

        private WebViewCommunication.WebView.WebViewManager _webViewManager;
        /// <summary>
        /// Taken from the driver once in the constructor and kept; only ApplyFilter fetches it
        /// again, and only when it is null.
        /// </summary>
        private ValdeTra.Mpp.MPPFile _projectFile;

        /// <summary>
        /// Set to Letter, 8.5 by 11, in the constructor, so it is never null after construction
        /// unless a caller assigns null.
        /// </summary>
        private PaperSize _ExportPaperSize;
        public PaperSize ExportPaperSize
        {
            get { return _ExportPaperSize; }
            set { _ExportPaperSize = value; }
        }

        /// <summary>
        /// Starts as true, so by default the Letter page above is used in landscape.
        /// </summary>
        private bool _ExportPaperIsLandscape = true;
        public bool ExportPaperIsLandscape
        {
            get { return _ExportPaperIsLandscape; }
            set { _ExportPaperIsLandscape = value; }
        }

        /// <summary>
        /// Cache of what the page shows. It is replaced whole by ExtractData, or in parts (Tasks,
        /// Resources, NonWorkingTimeEvents) by later handlers, and it stays null until the load
        /// handler or one of the lazy paths fills it.
        /// </summary>
        public EnhancedCalendarData EnhancedCalendarData { get; set; }

        #region Initializer methods
        /// <summary>
        /// Navigation is requested before the receivers are registered, and nothing is sent to the
        /// page here; the calendar data is built only when the page's load message reaches
        /// Web_OnEnhancedCalendarHtmlLoaded.
        /// </summary>
        public EnhancedCalendarViewController(IApplicationEnhancedCalendarDriver applicationDriver, IWebView webView)
        {
            _applicationDriver = applicationDriver;
            _projectFile = _applicationDriver.GetProjectFile();
            _webViewManager = webView.InitializeWebViewManager();

            _webViewManager.Navigate(WebAppUrl + "/EnhancedCalendarView.html");

            RegisterWebAppCommands();

            _ExportPaperSize = new PaperSize("Letter", 8.5, 11);

        }
        #endregion

        #region Register Webview commands
        /// <summary>
        /// Each Register call binds one page message to a handler in this class. The five Forward
        /// receivers pass undo, redo, save, open and print shortcuts pressed inside the web view on
        /// to the host application through the driver.
        /// </summary>
        void RegisterWebAppCommands()
        {
            EnhancedCalendaHtmlLoadedReceiver.Register(_webViewManager, Web_OnEnhancedCalendarHtmlLoaded);
            ToggleLeftSideViewReceiver.Register(_webViewManager, Web_OnToggleLeftSideView);
            FilterByResourceReceiver.Register(_webViewManager, Web_OnFilterByResource);
            MoveTaskStartDateReceiver.Register(_webViewManager, Web_OnMoveTaskStartDate);
            MoveTaskFinishDateReceiver.Register(_webViewManager, Web_OnMoveTaskFinishDate);
            TaskInfoReceiver.Register(_webViewManager, Web_OnTaskInfo);
            InsertTaskReceiver.Register(_webViewManager, Web_OnInsertTask);
            SelectEventReceiver.Register(_webViewManager, Web_OnSelectEvent);

            ForwardUndoShortcutCommandReceiver.Register(_webViewManager, Web_OnUndoShortcutForwarded);
            ForwardRedoShortcutCommandReceiver.Register(_webViewManager, Web_OnRedoShortcutForwarded);
            ForwardSaveShortcutCommandReceiver.Register(_webViewManager, Web_OnSaveShortcutForwarded);
            ForwardOpenShortcutCommandReceiver.Register(_webViewManager, Web_OnOpenShortcutForwarded);
            ForwardPrintShortcutCommandReceiver.Register(_webViewManager, Web_OnPrintShortcutForwarded);
        }

        /// <summary>
        /// Builds the page's first full state: the definition, the extracted data, the marked
        /// resources, any stored filter, the task ids for the resource filter, and editability, all
        /// sent in a single initialize command.
        /// </summary>
        void Web_OnEnhancedCalendarHtmlLoaded()
        {
            var projectCalendar = _projectFile.GetProjectCalendar();

            // Must come before ExtractData, because that call reads Styles from the definition,
            // which would be null for a file that has never shown this view.
            SetCalendarDefinitionIfNull(projectCalendar);

            EnhancedCalendarData = ProjectDataExtractor.ExtractData(_projectFile,
                                                                    GetCalendarTasks(_projectFile),
                                                                    _projectFile.EnhancedCalendarDefinition.Styles, 
                                                                    _projectFile.ProjectHeader.ShowProjectSummaryTask);

            // Each stored selected resource is marked in the freshly extracted resource list. If a
            // stored Id is no longer in that list, FirstOrDefault returns null and that entry is
            // skipped.
            foreach (var res in _projectFile.EnhancedCalendarDefinition.SelectedResources)
            {
                var selectableResource = EnhancedCalendarData.Resources.FirstOrDefault(r => r.Resource.Id == res.Id);
                if (selectableResource != null)
                    selectableResource.Selected = true;
            }

            var lang = _applicationDriver.GetGlobalLanguage();    

            // When a filter name is stored, Tasks from the full extraction above is replaced with
            // events for the tasks that FilterTasks is given, here every task in the file.
            if(_projectFile.EnhancedCalendarDefinition.FilterName != "")
            {
                FilterTasks(_projectFile.AllTasks);
            }
            // Ids of tasks assigned to any selected resource; empty when no resource is selected.
            var filteredTaskIdByResources = GetFilteredTasksByResourceAssign();

            var editable = _applicationDriver.IsViewEditable();

            var projectStart = _projectFile.ProjectHeader.StartDate;

            InitializeEnhancedCalendarCommand.SetArguments(_projectFile.EnhancedCalendarDefinition, EnhancedCalendarData, lang, filteredTaskIdByResources, editable, projectStart).Call(_webViewManager);
        }

        /// <summary>
        /// Creates the definition only when it is missing, so an existing definition, including its
        /// calendar name and selections, is left unchanged. SelectedEvent -1 is the same "nothing
        /// selected" value that the insert and delete paths write back.
        /// </summary>
        private void SetCalendarDefinitionIfNull(MPXCalendar projectCalendar)
        {
            if (_projectFile.EnhancedCalendarDefinition == null)
            {
                _projectFile.EnhancedCalendarDefinition = new EnhancedCalendarDefinition
                {
                    CalendarName = projectCalendar.Name,
                    ShowCriticalPath = false,
                    FilterName = "",
                    FilterValues = null,
                    HideLeftSideElements = false,
                    SelectedResources = new List<EnhancedCalendarResource>(),
                    Styles = GetDefaultStyles(),
                    WorkingDays = GetWorkingDays(projectCalendar),
                    WeekStartsOn = _projectFile.ProjectHeader.WeekStartDay,
                    SelectedEvent = -1
                };
            }
        }

        /// <summary>
        /// Only the stored flag is flipped; no command is sent back, whereas ToggleSideView both
        /// sets the flag and tells the page.
        /// </summary>
        void Web_OnToggleLeftSideView()
        {
            _projectFile.EnhancedCalendarDefinition.HideLeftSideElements = !_projectFile.EnhancedCalendarDefinition.HideLeftSideElements;
        }

        void Web_OnUndoShortcutForwarded()
        {
            _applicationDriver.Undo();
        }

        void Web_OnRedoShortcutForwarded()
        {
            _applicationDriver.Redo();
        }

        void Web_OnSaveShortcutForwarded()
        {
            _applicationDriver.Save();
        }

        void Web_OnOpenShortcutForwarded()
        {
            _applicationDriver.Open();
        }

        void Web_OnPrintShortcutForwarded()
        {
            _applicationDriver.Print();
        }

        /// <summary>
        /// Toggles Selected on the cached resource and keeps SelectedResources in step: the
        /// resource is added when selected and removed by Id when cleared. An Id that is not in the
        /// list gives index -1, and nothing is removed. The recomputed task ids are then sent. For
        /// example, with resource 5 selected and assigned to tasks 10 and 12, the page gets [10,
        /// 12]; a task assigned to two selected resources appears twice, because the list is not
        /// deduplicated.
        /// </summary>
        void Web_OnFilterByResource(int resourceId)
        {
            var clickedResorce = EnhancedCalendarData.Resources.FirstOrDefault(res => res.Resource.Id == resourceId);
            clickedResorce.Selected = !clickedResorce.Selected;

            if (clickedResorce.Selected)
            {
                _projectFile.EnhancedCalendarDefinition.SelectedResources.Add(clickedResorce.Resource);
            }
            else
            {
                var index = _projectFile.EnhancedCalendarDefinition.SelectedResources.FindIndex(
                    resource => resource.Id == clickedResorce.Resource.Id);

                if (index != -1)
                {
                    _projectFile.EnhancedCalendarDefinition.SelectedResources.RemoveAt(index);
                }
            }

            var filteredTaskIdByResources = GetFilteredTasksByResourceAssign();

            FilterByResourceCommand.SetArguments(filteredTaskIdByResources).Call(_webViewManager);
        }

        /// <summary>
        /// The new date is turned into local time and then into a string with the current culture
        /// before it is written to the start field. Events are then rebuilt from every task in the
        /// file, because a start change can move other tasks as well.
        /// </summary>
        void Web_OnMoveTaskStartDate(int taskId, DateTime newStartDate)
        {
            var isErrorOnTryUpdate = false;
            try
            {
                _projectFile.GetTaskById(taskId).SetField((int)Column.TASK_START, newStartDate.ToLocalTime().ToString(), true);

                EnhancedCalendarData.Tasks = ProjectDataExtractor.GetEvents(_projectFile,
                                                                            GetCalendarTasks(_projectFile),
                                                                            _projectFile.EnhancedCalendarDefinition.Styles, 
                                                                            _projectFile.ProjectHeader.ShowProjectSummaryTask);
            }
            catch
            {
                // Any exception from the task lookup, the field write or the extraction ends up
                // here. Tasks then keeps its earlier list, which is sent with the flag, so the
                // page gets a reply either way.
                isErrorOnTryUpdate = true;
            }

            MoveTaskStartDateCommand.SetArguments(EnhancedCalendarData.Tasks, isErrorOnTryUpdate).Call(_webViewManager);   
        }

        /// <summary>
        /// Same flow as the start-date handler, but writes the finish field, and errors are handled
        /// the same way.
        /// </summary>
        void Web_OnMoveTaskFinishDate(int taskId, DateTime newFinishDate)
        {
            var isErrorOnTryUpdate = false;
            try
            {
                _projectFile.GetTaskById(taskId).SetField((int)Column.TASK_FINISH, newFinishDate.ToLocalTime().ToString(), true);

                EnhancedCalendarData.Tasks = ProjectDataExtractor.GetEvents(_projectFile,
                                                                            GetCalendarTasks(_projectFile),
                                                                            _projectFile.EnhancedCalendarDefinition.Styles, 
                                                                            _projectFile.ProjectHeader.ShowProjectSummaryTask);
            }
            catch
            {
                isErrorOnTryUpdate = true;
            }

            MoveTaskFinishDateCommand.SetArguments(EnhancedCalendarData.Tasks, isErrorOnTryUpdate).Call(_webViewManager);           
        }

        /// <summary>
        /// Looks the task up by ID among all tasks, giving null when none matches, and shows the
        /// host dialog for it. OnTaskInfo then rebuilds that one event from the task as it stands
        /// after the dialog call and sends it.
        /// </summary>
        public void Web_OnTaskInfo(int taskId)
        {
            var tasks = _projectFile.GetAllTasks().Cast<ValdeTra.Mpp.Task>().ToList();
            var task = tasks.FirstOrDefault(t => t.ID == taskId);

            _applicationDriver.ShowTaskInfoDialog(task);

            OnTaskInfo(taskId, task);
        }
        /// <summary>
        /// Clears the selection and hands the date to the host. This handler adds nothing to Tasks;
        /// InsertTask below converts a new task, adds it and tells the page.
        /// </summary>
        void Web_OnInsertTask(DateTime startDate)
        {
            _projectFile.EnhancedCalendarDefinition.SelectedEvent = -1;
            _applicationDriver.InsertNewTask(startDate);
        }

        /// <summary>
        /// Stores the clicked event's id, which DeleteTask later reads as the task to remove.
        /// </summary>
        void Web_OnSelectEvent(int eventId)
        {
            _projectFile.EnhancedCalendarDefinition.SelectedEvent = eventId;
        }

        #endregion

        #region Enhanced Calendar Methods
        /// <summary>
        /// The definition stores "hide" while the command carries "show", so the flag is inverted
        /// on the way out: hideSideView true sends false.
        /// </summary>
        public void ToggleSideView(bool hideSideView)
        {
            _projectFile.EnhancedCalendarDefinition.HideLeftSideElements = hideSideView;
            ToggleLeftSideViewCommand.SetArguments(!_projectFile.EnhancedCalendarDefinition.HideLeftSideElements).Call(_webViewManager);
        }

        /// <summary>
        /// When the definition is null, nothing happens and the filter name is not stored.
        /// Otherwise the name is kept so that the load handler reapplies it, and the page gets
        /// events built from the given tasks only.
        /// </summary>
        public void ApplyFilter(ValdeTra.Support.Collections.ArrayList tasks, string filterName)
        {
            if (_projectFile == null)
            {
                _projectFile = _applicationDriver.GetProjectFile();
            }
            if (_projectFile.EnhancedCalendarDefinition != null)
            {
                _projectFile.EnhancedCalendarDefinition.FilterName = filterName;
                FilterTasks(tasks);
                FilterCommand.SetArguments(EnhancedCalendarData.Tasks).Call(_webViewManager);
            }
        }

        /// <summary>
        /// If GetTask throws, null is sent; if the Add throws, the converted task is sent but is
        /// not in the cache. In both cases the error flag is set.
        /// </summary>
        public void InsertTask(ValdeTra.Mpp.Task newTask)
        {
            var hasError = false;
            EnhancedCalendarTask newEnhancedTask = null;
            try
            {
                newEnhancedTask = ProjectDataExtractor.GetTask(_projectFile, _projectFile.EnhancedCalendarDefinition.Styles, newTask);
                EnhancedCalendarData.Tasks.Add(newEnhancedTask);
            }
            catch
            {
                hasError = true;
            }

            InsertTaskCommand.SetArguments(newEnhancedTask, hasError).Call(_webViewManager);
        }

        /// <summary>
        /// Rebuilds the event for the given task and puts it in place of the cached event whose
        /// UniqueId equals taskId. If no event matches, FindIndex returns -1, the indexer throws,
        /// and the catch reports the error with whatever updatedTask holds.
        /// </summary>
        public void OnTaskInfo(int taskId, ValdeTra.Mpp.Task task)
        {
            var hasError = false;
            EnhancedCalendarTask updatedTask = null;
            try
            {
                updatedTask = ProjectDataExtractor.GetTask(_projectFile, _projectFile.EnhancedCalendarDefinition.Styles, task);
                var index = EnhancedCalendarData.Tasks.FindIndex(t => t.UniqueId == taskId);
                EnhancedCalendarData.Tasks[index] = updatedTask;
            }
            catch
            {
                hasError = true;
            }

            TaskInfoCommand.SetArguments(updatedTask, hasError).Call(_webViewManager);
        }

        /// <summary>
        /// Toggles the stored flag and sends the new value, so two calls in a row return the page
        /// to its first state.
        /// </summary>
        public void ShowCriticalPath()
        {
            _projectFile.EnhancedCalendarDefinition.ShowCriticalPath = !_projectFile.EnhancedCalendarDefinition.ShowCriticalPath;
            ShowCriticalPathCommand.SetArguments(_projectFile.EnhancedCalendarDefinition.ShowCriticalPath).Call(_webViewManager);
        }

        /// <summary>
        /// A definition created here already uses this calendar, yet the name and working days are
        /// written again, which also covers the case where the definition already existed. The data
        /// is extracted only if the cache is still empty; after that, only its non-working events
        /// are replaced.
        /// </summary>
        public void ChangeCalendar(MPXCalendar projectCalendar)
        {
            SetCalendarDefinitionIfNull(projectCalendar);

            _projectFile.EnhancedCalendarDefinition.CalendarName = projectCalendar.Name;
            _projectFile.EnhancedCalendarDefinition.WorkingDays = GetWorkingDays(projectCalendar);

            if(EnhancedCalendarData == null)
                EnhancedCalendarData = ProjectDataExtractor.ExtractData(_projectFile,
                                                                        GetCalendarTasks(_projectFile),
                                                                        _projectFile.EnhancedCalendarDefinition.Styles, 
                                                                        _projectFile.ProjectHeader.ShowProjectSummaryTask);

            EnhancedCalendarData.NonWorkingTimeEvents = ProjectDataExtractor.GetNonWorkingTimesEvents(projectCalendar);

            // The week start is read from the project header again, so a change made there reaches
            // the page along with the new calendar.
            _projectFile.EnhancedCalendarDefinition.WeekStartsOn = _projectFile.ProjectHeader.WeekStartDay;

            ChangeCalendarCommand.SetArguments(EnhancedCalendarData.NonWorkingTimeEvents, 
                                               _projectFile.EnhancedCalendarDefinition.WorkingDays, 
                                               _projectFile.EnhancedCalendarDefinition.WeekStartsOn).Call(_webViewManager);
        }

        /// <summary>
        /// Deletes the task whose ID equals the selected event id, finding its row in the active
        /// view's task list, and returns true on success. On success the selection is reset to -1
        /// and all events are rebuilt. On failure the selection is kept and the cached tasks,
        /// whatever they now hold, are sent with the error flag.
        /// </summary>
        public bool DeleteTask()
        {
            var hasError = false;
            var selectedEventId = _projectFile.EnhancedCalendarDefinition.SelectedEvent;
            try
            {
                var tasks = _projectFile.ActiveViewData.AllTasks.Cast<ValdeTra.Mpp.Task>().ToList();

                int taskRowIndex = tasks.FindIndex(t => t.ID == selectedEventId);
                _projectFile.ActiveViewData.DeleteTask(taskRowIndex); 
                EnhancedCalendarData.Tasks.RemoveAll(task => task.UniqueId == selectedEventId);

                _projectFile.EnhancedCalendarDefinition.SelectedEvent = -1;

                EnhancedCalendarData.Tasks = ProjectDataExtractor.GetEvents(_projectFile,
                                                                            GetCalendarTasks(_projectFile),
                                                                            _projectFile.EnhancedCalendarDefinition.Styles, 
                                                                            _projectFile.ProjectHeader.ShowProjectSummaryTask);
            }
            catch
            {
                hasError = true;
            }

            DeleteTaskCommand.SetArguments(EnhancedCalendarData.Tasks, hasError).Call(_webViewManager);

            return !hasError;
        }

        /// <summary>
        /// Scrolls the page to an event by id; the overload below scrolls to a date.
        /// </summary>
        public void GoTo(int id)
        {
            GoToCommand.SetArguments(id).Call(_webViewManager);
        }

        public void GoTo(DateTime date)
        {
            GoToCommand.SetArguments(date).Call(_webViewManager);
        }

        /// <summary>
        /// Sends the height only when asked to; when shouldResizeCalendar is false, this call does
        /// nothing.
        /// </summary>
        public void ResizeCalendarSizeForPrint(int fullHeight, bool shouldResizeCalendar)
        {
            if (shouldResizeCalendar)
            {
                ResizeCalendarCommand.SetArguments(fullHeight).Call(_webViewManager);
            }
        }

        /// <summary>
        /// Replaces the stored styles, then recomputes each cached event's title from the first
        /// style of the same Type and from the file task whose ID equals the event's UniqueId.
        /// Either lookup can return null, and that null is passed on to SetTitle.
        /// </summary>
        public void SetTaskStyles(List<EnhancedCalendarTaskTextStyle> styles)
        {
            _projectFile.EnhancedCalendarDefinition.Styles = styles;
            foreach (var task in EnhancedCalendarData.Tasks)
            {
                var styleByTask = _projectFile.EnhancedCalendarDefinition.Styles.FirstOrDefault(m => m.Type == task.Type);
                var taskById = GetCalendarTasks(_projectFile).FirstOrDefault(t => t.ID == task.UniqueId);
                task.Title = ProjectDataExtractor.SetTitle(styleByTask, taskById, _projectFile);
            }

            SetTasksStylesCommand.SetArguments(styles, EnhancedCalendarData.Tasks).Call(_webViewManager);
        }


        /// <summary>
        /// Builds working days for the page. Days 1 to 7 are checked with isWorkingDay, Hours is
        /// read at i-1, and the output uses 0 to 6. Each day lists start and end times as HH:mm
        /// strings, one pair for each interval whose value is nonzero.
        /// </summary>
        private List<EnhancedCalendarWorkingDay> GetWorkingDays(MPXCalendar calendar)
        {
            var workingDays = new List<EnhancedCalendarWorkingDay>();
            for (var i = 1; i <= 7; i++)
            {
                if (calendar.isWorkingDay(i))
                {
                    var currentDayCalendar = calendar.Hours[i-1];
                    // Picks the highest interval that is in use, so that only that interval's end
                    // time can be shifted back from midnight. With intervals 1 and 2 set and 3 at
                    // zero, this gives 2.
                    int endTimeIndex = currentDayCalendar.Interval3 != 0 ? 3 : currentDayCalendar.Interval2 != 0 ? 2 : 1;

                    var startTimes = new List<string>();
                    var endTimes = new List<string>();

                    if (currentDayCalendar.Interval1 != 0)
                    {
                        AddNewWorkingHour(startTimes, endTimes, currentDayCalendar.FromTime1,
                            currentDayCalendar.ToTime1, endTimeIndex, 1);
                    }
                    if (currentDayCalendar.Interval2 != 0)
                    {
                        AddNewWorkingHour(startTimes, endTimes, currentDayCalendar.FromTime2,
                            currentDayCalendar.ToTime2, endTimeIndex, 2);
                    }
                    if (currentDayCalendar.Interval3 != 0)
                    {
                        AddNewWorkingHour(startTimes, endTimes, currentDayCalendar.FromTime3,
                            currentDayCalendar.ToTime3, endTimeIndex, 3);
                    }

                    var calendarWorkingDay = new EnhancedCalendarWorkingDay
                    {
                        WorkingDay = i - 1,
                        FromTimes = startTimes,
                        ToTimes = endTimes
                    };

                    workingDays.Add(calendarWorkingDay);
                }
            }

            return workingDays;
        }

        /// <summary>
        /// HH:mm is a 24-hour format. A midnight end on the day's last interval becomes one minute
        /// earlier: 13:00 to 00:00 as the last interval gives "13:00" and "23:59". A midnight end
        /// on an earlier interval stays "00:00".
        /// </summary>
        private void AddNewWorkingHour(List<string> startTimes, List<string> endTimes, DateTime fromTime, DateTime toTime, int endTimeIndex, int intervalIndex)
        {
            startTimes.Add(fromTime.ToString("HH:mm"));

            var endTime = toTime;
            if (endTimeIndex == intervalIndex && toTime.TimeOfDay == TimeSpan.Zero)
                endTime = toTime.AddMinutes(-1);

            endTimes.Add(endTime.ToString("HH:mm"));
        }

        /// <summary>
        /// Both exports return the web view's task unchanged, so the image or PDF reflects whatever
        /// the page is showing when the call is made.
        /// </summary>
        public System.Threading.Tasks.Task<Stream> ExportToPng(bool fullsize = true)
        {
            return _webViewManager.WebView.ExportToPng(fullsize);
        }

        public System.Threading.Tasks.Task<Stream> ExportToPdf()
        {
            return _webViewManager.WebView.PrintToPdfStream();
        }
        #endregion

        #region Auxiliar methods
        /// <summary>
        /// Makes sure the definition and the data exist, then lets the extractor refresh the cached
        /// resources. Only when that call returns true is the list sorted by resource name and sent
        /// to the page, together with the task ids for the current resource filter.
        /// </summary>
        public void RefreshResources()
        {
            SetCalendarDefinitionIfNull(_projectFile.GetProjectCalendar());

            if(EnhancedCalendarData == null)
                EnhancedCalendarData = ProjectDataExtractor.ExtractData(_projectFile,
                                                                        GetCalendarTasks(_projectFile),
                                                                        _projectFile.EnhancedCalendarDefinition.Styles, 
                                                                        _projectFile.ProjectHeader.ShowProjectSummaryTask);

            if (ProjectDataExtractor.RefreshResources(_projectFile, EnhancedCalendarData.Resources))
            {
                var lang = _applicationDriver.GetGlobalLanguage();

                EnhancedCalendarData.Resources = EnhancedCalendarData.Resources.OrderBy(x => x.Resource.ResourceName).ToList();

                RefreshResourcesCommand
                    .SetArguments(EnhancedCalendarData.Resources,
                        GetFilteredTasksByResourceAssign()).Call(_webViewManager);
            }
        }

        /// <summary>
        /// Every item from GetAllTasks is cast to Task; an item of another type makes the cast
        /// throw InvalidCastException.
        /// </summary>
        private List<ValdeTra.Mpp.Task> GetCalendarTasks(ValdeTra.Mpp.MPPFile projectFile)
        {
            return projectFile.GetAllTasks().Cast<ValdeTra.Mpp.Task>().ToList();
        }

        /// <summary>
        /// Keeps each assignment whose ResourceID matches a selected resource's Id and yields its
        /// task's ID, one entry per matching assignment.
        /// </summary>
        private List<int> GetFilteredTasksByResourceAssign()
        {
            return _projectFile.GetAllAssignments()
                .Where(assign => _projectFile.EnhancedCalendarDefinition.SelectedResources.Any(res => res.Id == assign.ResourceID))
                .Select(assign => assign.Task.ID)
                .ToList();
        }

        /// <summary>
        /// If the cache is empty, it is first filled from every task so that resources and other
        /// parts exist. Only Tasks is then rebuilt from the given subset.
        /// </summary>
        private void FilterTasks(ValdeTra.Support.Collections.ArrayList tasks)
        {
            var filteredTasks = tasks.Cast<ValdeTra.Mpp.Task>().ToList();

            if (EnhancedCalendarData == null)
                EnhancedCalendarData = ProjectDataExtractor.ExtractData(_projectFile,
                                                                        GetCalendarTasks(_projectFile),
                                                                        _projectFile.EnhancedCalendarDefinition.Styles, 
                                                                        _projectFile.ProjectHeader.ShowProjectSummaryTask);

            EnhancedCalendarData.Tasks = ProjectDataExtractor.GetEvents(_projectFile,
                                                                        filteredTasks,
                                                                        _projectFile.EnhancedCalendarDefinition.Styles, 
                                                                        _projectFile.ProjectHeader.ShowProjectSummaryTask);
        }

        /// <summary>
        /// These are the fallback text styles for a new definition. Colours are hex RGB with no
        /// "#", and FieldsList holds the task field ids whose text makes up the event title.
        /// </summary>
        private List<EnhancedCalendarTaskTextStyle> GetDefaultStyles()
        {
            // Default VALUES
            return new List<EnhancedCalendarTaskTextStyle>()
            {
                //priority 0
                new EnhancedCalendarTaskTextStyle()
                {
                    // Each of the four styles has its own Type, so while these defaults are in
                    // use, the FirstOrDefault lookup by type in SetTaskStyles finds exactly one
                    // entry for each type.
                    Type = EnhancedCalendarTextStyleTypeEnum.All,
                    HtmlTextColor = "000000",
                    HtmlBackgroundColor = "FFFFFF",
                    Bold = false,
                    Italic = false,
                    Underline = false,
                    Strike = false,
                    FontName = "Calibri",
                    FontSize = "12",
                    FieldsList = new List<int>
                    {
                        (int) Column.TASK_NAME,
                        (int) Column.TASK_RESOURCE_NAMES
                    }
                },
                //priority 1
                new EnhancedCalendarTaskTextStyle()
                {
                    Type = EnhancedCalendarTextStyleTypeEnum.MilestoneTasks,
                    HtmlTextColor = "FFFFFF",
                    HtmlBackgroundColor = "FF5050",
                    Bold = true,
                    Italic = false,
                    Underline = false,
                    Strike = false,
                    FontName = "Calibri",
                    FontSize = "12",
                    FieldsList = new List<int>
                    {
                        (int) Column.TASK_NAME
                    }
                },
                //priority 2
                new EnhancedCalendarTaskTextStyle()
                {
                    Type = EnhancedCalendarTextStyleTypeEnum.CriticalTasks,
                    HtmlTextColor = "FF0000",
                    HtmlBackgroundColor = "FFFF00",
                    Bold = true,
                    Italic = true,
                    Underline = false,
                    Strike = false,
                    FontName = "Calibri",
                    FontSize = "13",
                    FieldsList = new List<int>
                    {
                        (int) Column.TASK_NAME
                    }
                },
                //priority 3
                new EnhancedCalendarTaskTextStyle()
                {
                    Type = EnhancedCalendarTextStyleTypeEnum.InactiveTasks,
                    HtmlTextColor = "000000",
                    HtmlBackgroundColor = "D3D3D3",
                    Bold = false,
                    Italic = true,
                    Underline = false,
                    Strike = true,
                    FontName = "Calibri",
                    FontSize = "12",
                    FieldsList = new List<int>
                    {
                        (int) Column.TASK_NAME
                    }
                }
            };
        }

        #endregion
    }
}
