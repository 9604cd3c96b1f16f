/*
 * Runs the client side of a collaborative editing session for an MPP project over a SignalR hub.
 * Init must be called before Start, because Start and every later step use the chart, info and
 * dialog objects that Init stores. Start routes task field writes to SetField and connects on a
 * background task. Connect joins the project and pulls its state; server pushes ("updateProject",
 * "updateUsers" and others) then trigger fresh pulls, which are applied to the file under
 * MppLocker. Edit methods first check CanSendRequest, then send one hub call each, and an
 * inactivity timer can end an idle session through a countdown dialog.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using ValdeTra.Mpp;
using AlveTra.GridControl;
using AlveTra.PseudoDrawing;
using AlveTra.PseudoInteractions;
using AlveTra.Utility;
using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json;
using CollaborationService.Shared.Convertors;
using CollaborationService.Shared.Models;
using ValdeTra.support.Compressor;
using ValdeTra.support.CopyPasteCutDelete;
using ValdeTra.support.SharedMPPFieldTypes;
using Task = System.Threading.Tasks.Task;
using MppTask = ValdeTra.Mpp.Task;

namespace AlveTra.Collaborative_Gantt_Chart
{
    public class CollaborationManager
    {
        #region params
        /// <summary>
        /// Held while the convertor writes server data into the shared file. Those writes run on
        /// background tasks started from hub callbacks, so any other code touching the same MPP
        /// objects can lock this same object.
        /// </summary>
        public static readonly object MppLocker = new object();                  // MPP is not threadsafe
        /// <summary>
        /// Read when the singleton is built. The constructor overwrites it when the beta flag is
        /// set, so the beta flag takes precedence over the environment variable.
        /// </summary>
        private string ServerUrl = Environment.GetEnvironmentVariable("VELVARIO_COLLABORATION_URL") ?? "https://www.service.example/collaborationservice";
        private static readonly object SyncRoot = new object();
        /// <summary>
        /// How long the auto-close dialog waits for an answer before it closes the session itself:
        /// 180 s, which becomes a 180000 ms timer delay.
        /// </summary>
        public const int SecondsForAutoCloseDialog = 180;
        /// <summary>
        /// Read only on the first access to Instance, so changing it after the singleton exists has
        /// no effect.
        /// </summary>
        public static bool UseBetaServer = true;

        #region User
        /// <summary>
        /// Idle threshold in seconds. Start overwrites it with rTcTimeout, and the inactivity timer
        /// uses it as its first delay in milliseconds, so the default 300 gives 300000 ms.
        /// </summary>
        public int SecondsForInactivity = 300;

        /// <summary>
        /// Stays -1 until JoinMpp returns a non-negative id. UpdateUsers uses it to keep the local
        /// user out of the coloured list of other users.
        /// </summary>
        public int UserId = -1;

        /// <summary>
        /// Set true right after the hub starts. It is cleared by Disconnect (only when it was true)
        /// and by either HubConnectionOnClosed overload.
        /// </summary>
        public bool Connected { get; set; } = false;

        /// <summary>
        /// The host supplies the password UI and must call exactly one of the two callbacks. The
        /// default lambda calls neither, so a password-protected file then goes no further.
        /// </summary>
        public delegate void RequestPasswordDelegate(PasswordProvidedDelegate onPasswordProvided, PasswordNotProvidedDelegate onPasswordNotProvided);

        public delegate void PasswordProvidedDelegate(string password);

        public delegate void PasswordNotProvidedDelegate();

        public RequestPasswordDelegate RequestPassword = (p1, p2) => { };

        /// <summary>
        /// Stamp of the last project model applied. UpdateProject skips the download when the
        /// server reports the same stamp, and ConnectInBackground resets it to MinValue to force a
        /// full load.
        /// </summary>
        private DateTime _latestProjectModelTimeStamp = DateTime.MinValue;
        #endregion

        #region Client
        public delegate void ShowWarningDelegate(string warningMessage);

        public ShowWarningDelegate ShowWarning = s => { };

        /// <summary>
        /// True from the moment an edit request is sent until its continuation runs
        /// SetDefaultCursor.
        /// </summary>
        public bool WaitEditResponse { get; set; } = false;

        #endregion
        #region OnlineUsers
        /// <summary>
        /// Serializes the rebuild of OnlineUsers and the name/colour list when several
        /// "updateUsers" pushes overlap.
        /// </summary>
        private object usersUpdateLocker = new object();
        /// <summary>
        /// Keyed by server user id. Unlike NameAndColors, it also contains the local user.
        /// </summary>
        public ConcurrentDictionary<int, UserModel> OnlineUsers = new ConcurrentDictionary<int, UserModel>();
        #endregion
        
        #region Private params
        /// <summary>
        /// Replaced by each call to Connect. Disconnect and MakeSurePerviousHubIsClosed work on a
        /// captured copy.
        /// </summary>
        private HubConnection _hubConnection;
        private IHubProxy _hubProxy;
        private MppConvertor _convertor;

        private CollaborativeGanttChart _collaborativeGanttChart;
        private ICollaborationInfo _collaborationInfo;

        private string _name;
        private string _drive365FileId;
        private MPPFile _file;

        private ICollaborationInfoDialog _collaborationDialog;

        /// <summary>
        /// Last moment of user activity. Edit requests refresh it, and focus selection does too
        /// when UseTimeStampFromSelectCell is set; the inactivity timer compares against it.
        /// </summary>
        private DateTime _timeStampLastRequest;
        private ITaskUpdateAutoCloseSessionDialog _autoCloseDialog;
        #endregion

        #region Private helpers
        public Action<bool> RefreshTaskUpdateUI;
        public Action CloseFile;
        public Action OpenNewFile;

        /// <summary>
        /// Created anew on each successful connect and stopped by Disconnect.
        /// </summary>
        private Timer _timerCheckTimeStamp;
        #endregion

        #region Invoker
        /// <summary>
        /// Hub callbacks and timers run off the UI thread, so dialog work that must run on the UI
        /// thread is passed through this delegate.
        /// </summary>
        public Action<Action> InvokeOnMainThread;
        #endregion
        #endregion params

        #region singleton
        /// <summary>
        /// Volatile so the double-checked lock in Instance never hands out a reference before
        /// construction has finished.
        /// </summary>
        private static volatile CollaborationManager _instance;

        /// <summary>
        /// Private so instances come only from Instance, which passes UseBetaServer in.
        /// </summary>
        private CollaborationManager(bool useBetaService = false)
        {
            if (useBetaService)
            {
                ServerUrl = "https://www.service.example/collaborationbeta";
            }
        }
        #endregion singleton

        #region Init
        /// <summary>
        /// Only stores the UI collaborators; nothing connects here. Start and every handler
        /// dereference these fields, so this call must come first.
        /// </summary>
        public void Init(CollaborativeGanttChart collaborativeGanttChart, ICollaborationInfo collaborationInfo,
            ICollaborationInfoDialog collaborationDialog, ITaskUpdateAutoCloseSessionDialog autoCloseDialog)
        {
            _collaborativeGanttChart = collaborativeGanttChart;
            _collaborationInfo = collaborationInfo;
            _collaborationDialog = collaborationDialog;
            _autoCloseDialog = autoCloseDialog;
        }

        /// <summary>
        /// Flags the app, view and grid as collaborative, creates the convertor for this file and
        /// takes the inactivity timeout. It then hooks every task field write on the file to
        /// SetField, keyed by the task's UniqueID.
        /// </summary>
        public void Start(MPPFile file, string name, string drive365FileId, int rTcTimeout)
        {
            Global.app.InCollaboration = true;

            _collaborativeGanttChart.View.InCollaboration = true;
            _collaborativeGanttChart.gridControl.IsCollaborative = true;

            _file = file;
            _name = name;
            _drive365FileId = drive365FileId;

            _convertor = new MppConvertor(file);

            SecondsForInactivity = rTcTimeout;

            _file.TaskSetFieldAction = (task, i, v) => SetField(task.UniqueID, i, v);

            // Closes a dialog left over from an earlier session before its cancel and connect
            // actions are rebound.
            _collaborationDialog.CloseDialog();
            _collaborationDialog.SetActionOnCancel(() => { DisconnectAndExitFromTaskUpdate(); });
            // The dialog's Connect button drops the current hub and runs the whole connect flow
            // again with the stored name and file id.
            _collaborationDialog.SetActionOnConnect(() =>
            {
                _collaborationDialog.CloseDialog();
                Disconnect();
                ConnectInBackground(_name, _drive365FileId);
            });

            ConnectInBackground(name, drive365FileId);
        }

        /// <summary>
        /// Undoes what Start set up: clears the collaborative flags and unhooks TaskSetFieldAction
        /// so later field writes no longer reach the hub. It then asks the host to open a new file.
        /// </summary>
        public void DisconnectAndExitFromTaskUpdate()
        {
            _collaborationDialog.CloseDialog();
            Instance.Disconnect();

            RefreshTaskUpdateUI?.Invoke(false);

            Global.app.InCollaboration = false;
            _collaborativeGanttChart.gridControl.IsCollaborative = false;
            _collaborativeGanttChart.View.InCollaboration = false;
            
            _file.TaskSetFieldAction = null;
            OpenNewFile?.Invoke();
        }

        #endregion Init

        #region Connect/ReConnect

        /// <summary>
        /// Runs the whole connect flow on the thread pool. It shows a progress dialog, disposes the
        /// previous hub if it was disconnected, awaits Connect and then acts on the result.
        /// mppPassword is null on the first attempt and set only when ConnectWithPassword re-enters
        /// here.
        /// </summary>
        private void ConnectInBackground(string name, string drive365FileId, bool reconnect = false,
            string mppPassword = null)
        {
            Task.Run(async () =>
            {
                _collaborationDialog.SetMainText(reconnect
                    ? _file.Lang.ValueForKey("kCollaborate_Reconnecting...")
                    : _file.Lang.ValueForKey("kCollaborate_Loading..."));
                _collaborationDialog.ConnectIsShown = false;
                _collaborationDialog.ShowDialogNonBlocking();

                // Captures the old hub before Connect replaces _hubConnection.
                var connectedHub = _hubConnection;
                MakeSurePerviousHubIsClosed(connectedHub);
                _latestProjectModelTimeStamp = DateTime.MinValue;  // always update project
                var pair = await Connect(name, drive365FileId, mppPassword);
                var result = pair.Item1;
                switch (result)
                {
                    case ConnectResult.Success:
                        // Connect has already pulled the initial project, users and focus cells,
                        // so these handlers only react to later server pushes.
                        _hubProxy.On("updateProject", async () =>
                        {
                            await UpdateProject();
                        });
                        _hubProxy.On<IEnumerable<FocusCellModel>>("updateFocusCells", (focusedCells) =>
                        {
                            _collaborativeGanttChart.UpdateFocusCells(focusedCells, true);
                        });
                        // A user change refreshes the user list first, then refetches the focus
                        // cells.
                        _hubProxy.On("updateUsers", async () =>
                        {
                            await UpdateUsers();
                            await UpdateFocusCells();
                        });
                        _hubProxy.On<bool>("projectSaveStatus", (saving) =>
                        {
                            SetUIForSaving(saving);
                        });

                        // The inactivity timer starts only after a successful connect.
                        SetTimerForAutoCloseSession();

                        // If a Disconnect ran while the connect was in progress (for example from
                        // the Reconnecting handler), the new session is torn down at once.
                        if (!CanSendRequest)
                        {
                            Disconnect();
                        }
                        _collaborationDialog.CloseDialog();
                        break;
                    // Connect returns a null JoinMppResult here, and the Connect button is hidden
                    // because retrying would hit the same limit.
                    case ConnectResult.MaxUsersExceeded:
                        Disconnect();
                        HubConnectionOnClosed(_file.Lang.ValueForKey("kCollaborate_ReachMaximumUsers"), false);
                        break;
                    // Connect returns its JoinMppResult for both of its FileOpenError cases, so
                    // Item2 is not null here.
                    case ConnectResult.FileOpenError:
                        Disconnect();
                        var joinMppResult = pair.Item2;
                        // With no password sent yet, the user is asked for one. If a password was
                        // already sent, it was wrong, so the session is left and a warning is
                        // shown.
                        if (joinMppResult.ErrorCode == JoinMppResult.ErrorCodes.MppPasswordRequired)
                        {
                            HubConnectionOnClosed(false);
                            if (string.IsNullOrEmpty(mppPassword)) ConnectWithPassword(name, drive365FileId, reconnect);
                            else // user provided incorrect password
                            {
                                InvokeOnMainThread.Invoke(DisconnectAndExitFromTaskUpdate);
                                // Replace strips the literal backslash-n sequence from the
                                // localized text.
                                ShowWarning?.Invoke(_file.Lang.ValueForKey("kException_IncorectPass").Replace("\\n", ""));
                            }
                        }

                        else
                            HubConnectionOnClosed(
                                joinMppResult.UserNameForExclusive == null
                                    ? _file.Lang.ValueForKey("kCollaborate_CantOpenFile")
                                    : string.Format(
                                        _file.Lang.ValueForKey("kCollaborate_ProjectIsOpenExclusiveBy"),
                                        joinMppResult.UserNameForExclusive), false);
                        break;
                    // Network and unknown errors keep the Connect button shown (the default true)
                    // so the user can retry.
                    case ConnectResult.NetworkError:
                        Disconnect();
                        HubConnectionOnClosed(_file.Lang.ValueForKey("kCollaborate_CantConnectToServerCheckInternet"));
                        break;
                    case ConnectResult.UnknownError:
                        Disconnect();
                        HubConnectionOnClosed(_file.Lang.ValueForKey("kCollaborate_CantConnectToServerUnknownError"));
                        break;
                }
            });
        }

        /// <summary>
        /// A supplied password reruns the full connect with the same reconnect flag. Cancelling
        /// leaves collaboration altogether.
        /// </summary>
        private void ConnectWithPassword(string name, string drive365FileId, bool reconnect)
        {
            RequestPassword?.Invoke(
                password => { ConnectInBackground(name, drive365FileId, reconnect, password); },
                () => DisconnectAndExitFromTaskUpdate());
        }

        /// <summary>
        /// Acts only after a Disconnect. It unhooks the old hub's events so its shutdown cannot
        /// fire Closed or Reconnecting logic against the new session, and disposes it on a
        /// background task, swallowing any exceptions.
        /// </summary>
        private void MakeSurePerviousHubIsClosed(HubConnection hub)
        {
            if (WasDisconnected)
            {
                hub.Closed -= OnHubConnectionOnClosed;
                hub.Reconnected -= OnHubConnectionOnReconnected;
                hub.Reconnecting -= OnHubConnectionOnReconnecting;

                Task.Run(() =>
                {
                    try
                    {
                        hub.Dispose();
                    }
                    catch (Exception) { }
                });
            }

            // Clearing the flag re-enables CanSendRequest for the coming Connect; left true, every
            // request would be refused.
            WasDisconnected = false;
        }

        /// <summary>
        /// Sets WasDisconnected first so in-flight flows that check CanSendRequest stop early. It
        /// then stops the inactivity timer and unhooks events, so disposing the hub does not bring
        /// up the Closed dialog.
        /// </summary>
        public void Disconnect()
        {
            WasDisconnected = true;
            _timerCheckTimeStamp?.Stop();
            var hub = _hubConnection;
            if (hub != null)
            {
                hub.Closed -= OnHubConnectionOnClosed;
                hub.Reconnected -= OnHubConnectionOnReconnected;
                hub.Reconnecting -= OnHubConnectionOnReconnecting;
                
                // may be problem when dispose and Stop work
                // so we should Stop only if we are Connected!
                if (Connected)
                {
                    Task.Run(() => { hub.Dispose(); });
                    // When not Connected, the hub is not disposed here;
                    // MakeSurePerviousHubIsClosed disposes it on the next connect.
                    Connected = false;
                }
            }
        }

        /// <summary>
        /// Records a fresh activity stamp so the first check measures idle time from the moment of
        /// connecting.
        /// </summary>
        private void SetTimerForAutoCloseSession()
        {
            _timeStampLastRequest = DateTime.Now;
            _timerCheckTimeStamp = new Timer();
            _timerCheckTimeStamp.Elapsed = () => Task.Run(() =>
            {
                // The check only fires once the inactivity delay has passed. A request within the
                // inactivity period keeps the session open, and the timer keeps ticking each second.
                // With the default 300 the first check is at 300 s.
                if ((DateTime.Now - _timeStampLastRequest).TotalSeconds < SecondsForInactivity) return;
                // Stopping before the dialog keeps the per-second ticks from opening it again
                // while it is shown.
                _timerCheckTimeStamp.Stop();
                ShowDialogForAutoCloseSession();
            });
            _timerCheckTimeStamp.Delay = SecondsForInactivity * 1000;
            _timerCheckTimeStamp.Interval = 1000;
            _timerCheckTimeStamp.Start();
        }

        /// <summary>
        /// A second timer gives the user SecondsForAutoCloseDialog to answer. Yes stops that timer
        /// and resumes the inactivity timer; No or the timeout ends the session.
        /// </summary>
        private void ShowDialogForAutoCloseSession()
        {
            var seconds = SecondsForAutoCloseDialog;
            var timerForDialog = new Timer(1000);
            timerForDialog.Delay = seconds * 1000;
            _autoCloseDialog.SetActionOnYes(() =>
            {
                timerForDialog.Stop();
                _autoCloseDialog.CloseDialog();
                _timerCheckTimeStamp.Start();
            });
            // Shared by the No button and the timeout. It disconnects immediately, then closes the
            // dialog and exits collaboration on the main thread.
            Action closeSessionAction = () =>
            {
                timerForDialog.Stop();
                Task.Run(() =>
                {
                    InvokeOnMainThread?.Invoke(() => _autoCloseDialog.CloseDialog());
                });
                Disconnect();
                Task.Run(() =>
                {
                    InvokeOnMainThread?.Invoke(() => { DisconnectAndExitFromTaskUpdate(); });
                });
            };
            _autoCloseDialog.SetActionOnNo(closeSessionAction);
            timerForDialog.Elapsed = () => Task.Run(() => { closeSessionAction.Invoke(); });
            timerForDialog.Start();
            // Called from a timer task, so the dialog is initialized and shown through
            // InvokeOnMainThread.
            Task.Run(() =>
            {
                InvokeOnMainThread?.Invoke(() =>
                {
                    _autoCloseDialog.Initalize(seconds);
                    _autoCloseDialog.ShowDialog();
                });
            });
        }
        #endregion Connect/ReConnect

        #region Update from server
        /// <summary>
        /// Gathers every task field id the current view depends on: grid columns, table columns,
        /// filter rows, sort and alternate criteria, and bar text positions from per-task and view
        /// bar styles. Values equal to 0xFFFF are skipped, and the HashSet removes duplicates.
        /// </summary>
        private HashSet<int> GetOtherFieldsWeNeed()
        {
            var list = new HashSet<int>();

            foreach (var column in _collaborativeGanttChart.gridControl.TColumns) list.Add(column.FieldType);

            foreach (Column column in _file.ActiveViewData.Table.Columns) list.Add(column.FieldType);

            foreach (Filter.Row row in _collaborativeGanttChart.View.Filter.Rows) list.Add(row.FieldID);

            if (_collaborativeGanttChart.View.Sort_Criteria_1 != 0xFFFF)
                list.Add(_collaborativeGanttChart.View.Sort_Criteria_1);
            if (_collaborativeGanttChart.View.Sort_Criteria_2 != 0xFFFF)
                list.Add(_collaborativeGanttChart.View.Sort_Criteria_2);
            if (_collaborativeGanttChart.View.Sort_Criteria_3 != 0xFFFF)
                list.Add(_collaborativeGanttChart.View.Sort_Criteria_3);
            if (_collaborativeGanttChart.View.Alternate_Criteria != 0xFFFF)
                list.Add(_collaborativeGanttChart.View.Alternate_Criteria);

            foreach (MppTask t in _file.ActiveViewData.AllTasks)
            {
                // Only tasks with a style entry under the active view's name add their bar text
                // fields.
                var bh = t.Styles.Contains(_file.ActiveViewData.Name) ? (Format) t.Styles[_file.ActiveViewData.Name] : null;
                if (bh == null) continue;
                foreach (BarStyleGanttChartEx x in bh.BarStyles)
                {
                    if (x.Bar_Left != 0xFFFF) list.Add(x.Bar_Left);
                    if (x.Bar_Right != 0xFFFF) list.Add(x.Bar_Right);
                    if (x.Bar_Top != 0xFFFF) list.Add(x.Bar_Top);
                    if (x.Bar_Bottom != 0xFFFF) list.Add(x.Bar_Bottom);
                    if (x.Bar_Inside != 0xFFFF) list.Add(x.Bar_Inside);
                }
            }
            foreach (BarStyleGanttChart barStyle in _file.ActiveViewData.BarStyles)
            {
                if (barStyle.Bar_Left != 0xFFFF) list.Add(barStyle.Bar_Left);
                if (barStyle.Bar_Right != 0xFFFF) list.Add(barStyle.Bar_Right);
                if (barStyle.Bar_Top != 0xFFFF) list.Add(barStyle.Bar_Top);
                if (barStyle.Bar_Bottom != 0xFFFF) list.Add(barStyle.Bar_Bottom);
                if (barStyle.Bar_Inside != 0xFFFF) list.Add(barStyle.Bar_Inside);
            }

            return list;
        }

        /// <summary>
        /// Both halves are needed. After Disconnect, WasDisconnected blocks requests even if
        /// Connected was still true, and Connected blocks them before Start or after the hub
        /// reports Closed.
        /// </summary>
        private bool CanSendRequest => Connected && !WasDisconnected;

        /// <summary>
        /// First asks only for the model's timestamp and returns if it matches the last one
        /// applied. Otherwise it downloads the compressed model, fetches fields not carried by
        /// TaskModel, updates undo/redo availability, writes everything into the file under
        /// MppLocker and refreshes the chart.
        /// </summary>
        private async Task UpdateProject()
        {
            if (!CanSendRequest) return;

            var projectModelTimeStampTask = _hubProxy.Invoke<DateTime>("GetProjectModelTimeStamp");
            await projectModelTimeStampTask;
            var projectModelTimeStamp = projectModelTimeStampTask.Result;
            if (_latestProjectModelTimeStamp == projectModelTimeStamp)
            {
                return; //  no need to update because our project is actual
            }
            _latestProjectModelTimeStamp = projectModelTimeStamp;
            
            // The download is started before the second CanSendRequest check, so a disconnect in
            // between only abandons its result.
            var getProjectCompressed = _hubProxy.Invoke<string>("GetProjectModelCompressed");
            if (!CanSendRequest) return;

            await getProjectCompressed;
            // Decoding order: Base64 to bytes, decompress to a string, then JSON to ProjectModel.
            var projectModel =
                JsonConvert.DeserializeObject<ProjectModel>(
                    StringCompressor.DecompressString(Convert.FromBase64String(getProjectCompressed.Result)));

            // Except drops fields TaskModel already carries. If nothing is left, the extra call is
            // skipped and UpdateMpp gets an empty list.
            var otherTaskFields = GetOtherFieldsWeNeed().Except(TaskModel.FieldTypes);

            var taskOtherFieldsValues = new List<TaskOtherFields>();
            if (otherTaskFields.Any())
            {
                taskOtherFieldsValues = await GetOtherTaskFields(otherTaskFields);
            }

            var canUndo = projectModel.ProjectMetaDataModel.CanUndo;
            var canRedo = projectModel.ProjectMetaDataModel.CanRedo;
            Global.app.SetUndoRedoEnable(canUndo, canRedo);

            lock (MppLocker)
            {
                try
                {
                    var startDate = DateTime.Now;
                    _convertor.UpdateMpp(projectModel, taskOtherFieldsValues);
                }

                catch (Exception)
                {
                    throw;
                }
            }

            _collaborativeGanttChart.CollaborativeRefresh(false, false);
        }

        /// <summary>
        /// Uses the same Base64, compressed JSON encoding as the project model.
        /// </summary>
        private async Task<List<TaskOtherFields>> GetOtherTaskFields(IEnumerable<int> otherTaskFields)
        {
            var getOtherFields = _hubProxy.Invoke<string>("GetOtherTaskFieldsCompressed", otherTaskFields);
            await getOtherFields;
            var taskOtherFieldsValues =
                JsonConvert.DeserializeObject<List<TaskOtherFields>>(
                    StringCompressor.DecompressString(Convert.FromBase64String(getOtherFields.Result)));
            return taskOtherFieldsValues;
        }

        /// <summary>
        /// Public entry for refetching only the extra task fields, for example after the view's
        /// needs change. The chart is refreshed even when no extra fields are needed.
        /// </summary>
        public async Task UpdateTaskOtherFields(bool fill = false)
        {
            if (!CanSendRequest) return;

            var otherTaskFields = GetOtherFieldsWeNeed().Except(TaskModel.FieldTypes);

            if (otherTaskFields.Any())
            {
                var taskOtherFieldsValues = await GetOtherTaskFields(otherTaskFields);

                lock (MppLocker)
                {
                    // Built under the lock so the task set cannot change while it is read. A
                    // repeated UniqueID keeps the last task seen.
                    var uniqueIdToTask = new Dictionary<int, MppTask>();
                    foreach (MppTask task in _file.AllTasks)
                    {
                        uniqueIdToTask[task.UniqueID] = task;
                    }
                    _convertor.UpdateTaskOtherFields(taskOtherFieldsValues, uniqueIdToTask);
                }
            }

            _collaborativeGanttChart.CollaborativeRefresh(true, fill);
        }

        /// <summary>
        /// Rebuilds both user lists under usersUpdateLocker. The local user is listed first, in
        /// dark green under the local name; other users follow with their server ARGB colour. An
        /// exception from GetUsers leaves the previous lists untouched.
        /// </summary>
        private async Task UpdateUsers()
        {
            if (!CanSendRequest) return;

            try
            {
                var users = await _hubProxy.Invoke<IEnumerable<UserModel>>("GetUsers");
                lock (usersUpdateLocker)
                {
                    _collaborationInfo.NameAndColors = new List<NameAndColor>
                        {new NameAndColor {Name = _name, Color = Color.DarkGreen}};
                    OnlineUsers.Clear();
                    foreach (var userModel in users)
                    {
                        OnlineUsers[userModel.Id] = userModel;
                        // The local user stays in OnlineUsers but is not added to the coloured
                        // list a second time.
                        if (userModel.Id == UserId) continue;
                        _collaborationInfo.NameAndColors.Add(new NameAndColor
                            {Name = userModel.Name, Color = Color.FromArgb(userModel.Color)});
                    }
                    _collaborationInfo.RefreshOnlineUsers();
                }
            }
            catch (Exception)
            {
            }
        }

        private async Task UpdateFocusCells()
        {
            if (!CanSendRequest) return;
            var focusedCells = await _hubProxy.Invoke<IEnumerable<FocusCellModel>>("GetFocusCells");
            _collaborativeGanttChart.UpdateFocusCells(focusedCells, true);
        }

        /// <summary>
        /// Creates a new hub and proxy and subscribes its events before Start so a drop during
        /// startup is handled. It then joins the project and, if admitted, pulls the initial state.
        /// WebException maps to NetworkError and any other exception, including one from the
        /// initial pulls, to UnknownError.
        /// </summary>
        private async Task<Tuple<ConnectResult, JoinMppResult>> Connect(string name, string drive365FileId, string mppPassword = null)
        {
            try
            {
                _hubConnection = new HubConnection(ServerUrl);
                _hubProxy = _hubConnection.CreateHubProxy("mppHub");
                _hubConnection.Closed += OnHubConnectionOnClosed;
                _hubConnection.Reconnected += OnHubConnectionOnReconnected;
                _hubConnection.Reconnecting += OnHubConnectionOnReconnecting;
                await _hubConnection.Start();

                _collaborationInfo.SetRightText("Connected");
                Connected = true;

                var joinMpp = _hubProxy.Invoke<JoinMppResult>("JoinMpp", drive365FileId, name, false, mppPassword);
                // If Disconnect ran right after the join was sent, the result is not awaited and
                // the attempt is reported as NetworkError.
                if (!CanSendRequest)
                {
                    return new Tuple<ConnectResult, JoinMppResult>(ConnectResult.NetworkError, null);
                }

                await joinMpp;
                if (joinMpp.Result.MaxUsersExceeded)
                {
                    return new Tuple<ConnectResult, JoinMppResult>(ConnectResult.MaxUsersExceeded, null);
                }
                if (joinMpp.Result.ErrorCode == JoinMppResult.ErrorCodes.MppPasswordRequired)
                {
                    return new Tuple<ConnectResult, JoinMppResult>(ConnectResult.FileOpenError, joinMpp.Result);
                }

                // A negative id without a specific error code is treated as a plain open failure;
                // the result is passed back so the caller can show the exclusive owner.
                if (joinMpp.Result.UserId < 0)
                {
                    return new Tuple<ConnectResult, JoinMppResult>(ConnectResult.FileOpenError, joinMpp.Result);
                }

                UserId = joinMpp.Result.UserId;
                
                
                // Initial state is pulled in this order: save status, project model, users, then
                // focus cells.
                await UpdateSaveStatusAsync();
                await UpdateProject();
                await UpdateUsers();
                await UpdateFocusCells();
            }
            catch (WebException)
            {
                return new Tuple<ConnectResult, JoinMppResult>(ConnectResult.NetworkError, null);
            }
            catch (Exception)
            {
                return new Tuple<ConnectResult, JoinMppResult>(ConnectResult.UnknownError, null);
            }
            return new Tuple<ConnectResult, JoinMppResult>(ConnectResult.Success, null);
        }

        private async Task UpdateSaveStatusAsync()
        {
            if (!CanSendRequest) return;
            var saving = await _hubProxy.Invoke<bool>("IsProjectSaving");
            SetUIForSaving(saving);
        }
        #endregion Update from server

        #region Handlers
        /// <summary>
        /// Set by Disconnect and cleared only by MakeSurePerviousHubIsClosed at the start of the
        /// next connect.
        /// </summary>
        public bool WasDisconnected { get; set; }
        
        /// <summary>
        /// Drops the current hub instead of letting the client reconnect it, then runs a full
        /// connect with reconnect true, which rejoins the project and reloads it from scratch.
        /// </summary>
        private void OnHubConnectionOnReconnecting()
        {
            _collaborationInfo.SetRightText(_file.Lang.ValueForKey("kCollaborate_Reconnecting..."));
            Disconnect();
            ConnectInBackground(_name, _drive365FileId, true);
        }

        /// <summary>
        /// A completed client-side reconnect also ends the session and shows a disconnected message
        /// with a Connect button.
        /// </summary>
        private void OnHubConnectionOnReconnected()
        {
            Disconnect();
            HubConnectionOnClosed(_file.Lang.ValueForKey("kCollaborate_YouWereDisconnected"));
        }

        private void OnHubConnectionOnClosed()
        {
            _collaborationInfo.SetRightText("Connection Closed!");

            HubConnectionOnClosed(_file.Lang.ValueForKey("kCollaborate_Disconnect"));
        }

        /// <summary>
        /// Resets state and closes the dialog without showing any message; used before the password
        /// prompt.
        /// </summary>
        private void HubConnectionOnClosed(bool connectIsShown = true)
        {
            Connected = false;
            _collaborationDialog.CloseDialog();
            _collaborationDialog.ConnectIsShown = connectIsShown;
        }

        /// <summary>
        /// Same reset, but reopens the dialog with the given text. connectIsShown defaults to true
        /// so the user can retry.
        /// </summary>
        private void HubConnectionOnClosed(string text, bool connectIsShown = true)
        {
            Connected = false;

            _collaborationDialog.CloseDialog();

            _collaborationDialog.SetMainText(text);
            _collaborationDialog.ConnectIsShown = connectIsShown;

            _collaborationDialog.ShowDialogNonBlocking();
        }
        #endregion Handlers

        #region Singleton


        /// <summary>
        /// Double-checked lock: the outer check avoids locking once the instance exists, and the
        /// inner check stops two threads from both constructing it.
        /// </summary>
        public static CollaborationManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                            _instance = new CollaborationManager(UseBetaServer);
                    }
                }
                return _instance;
            }
        }
        #endregion Singleton

        /// <summary>
        /// When true, selecting a focus cell counts as activity for the auto-close timer.
        /// </summary>
        public bool UseTimeStampFromSelectCell { get; set; }
        #region Server functions


        /// <summary>
        /// Paired with SetDefaultCursor in each edit call's continuation. It also serves as the
        /// activity mark for auto-close.
        /// </summary>
        private void SetWaitCursorAndSetLastRequestTimeStamp()
        {
            WaitEditResponse = true;
            _collaborativeGanttChart.Cursor = Cursors.WaitCursor;
            _timeStampLastRequest = DateTime.Now; // this timestamp uses for autoclosing

        }
        /// <summary>
        /// Runs in a ContinueWith continuation, which fires whether the hub call succeeded, failed
        /// or was cancelled, so the wait cursor is restored in every case.
        /// </summary>
        private void SetDefaultCursor()
        {
            CollaborationManager.Instance.WaitEditResponse = false;
            _collaborativeGanttChart.Cursor = Cursors.Default;
        }

        private void SetUIForSaving(bool saving)
        {
            _collaborationInfo.SetRightText(saving
                ? _file.Lang.ValueForKey("kCollaborate_Saving...")
                : _file.Lang.ValueForKey("kCollaborate_AllChangesSaved"));
        }

        /// <summary>
        /// Fire-and-forget: no wait cursor, and the activity stamp is refreshed only when
        /// UseTimeStampFromSelectCell is set.
        /// </summary>
        public void SelectFocusCell(int uniqueId, int fieldType, bool inEdit)
        {
            if (!CanSendRequest) return;
            if (UseTimeStampFromSelectCell) _timeStampLastRequest = DateTime.Now;
            _hubProxy.Invoke("SelectFocusCell", uniqueId, fieldType, inEdit);

        }

        /// <summary>
        /// Same as SelectFocusCell but addresses an empty grid row by its index, since there is no
        /// task id yet.
        /// </summary>
        public void SelectFocusCellEmptyTRow(int emptyRowIndex, int fieldType, bool inEdit)
        {
            if (!CanSendRequest) return;
            if (UseTimeStampFromSelectCell) _timeStampLastRequest = DateTime.Now;
            _hubProxy.Invoke("SelectFocusCellEmptyTRow", emptyRowIndex, fieldType, inEdit);
        }

        /// <summary>
        /// Returns the UniqueID the server assigns to the new task, or -1 when offline or when a
        /// filter is active.
        /// </summary>
        public async Task<int> InsertTaskOnEmptyRows(int rowIndex)
        {
            if (!CanSendRequest) return -1;

            if (_collaborativeGanttChart.IsFilterOrAutoFilterUsed)
            {
                _collaborativeGanttChart.gridControl.ShowMessageBox?.Invoke(_file.Lang.ValueForKey("kCollaborate_CantAddTasksFilteredTasks"), Global.ProductName);
                return -1;
            }

            var uniqueId = await _hubProxy.Invoke<int>("InsertTaskOnEmptyRows", rowIndex);

            return uniqueId;
        }

        /// <summary>
        /// Builds a local MPPField from the text first. If that field reports itself incorrect,
        /// null is sent in its place; the raw text and optional team members are sent along with
        /// it.
        /// </summary>
        public void SetField(int uniqueId, int fieldType, string text, Global.TeamMember[] teamMembers = null)
        {
            if (!CanSendRequest) return;
            object field = MPPField.CreateField(_file, ClassType.Task, fieldType, text, true);
            if (field is MPPField)
            {
                //no response from server if not correct field
                if (!((MPPField)field).correct) field = null;
            }

            var sharedObject = SharedMPPFieldUtils.GetSharedObject(field);

            SetWaitCursorAndSetLastRequestTimeStamp();
            _hubProxy.Invoke("SetField", uniqueId, fieldType, text, sharedObject, teamMembers).ContinueWith(task => SetDefaultCursor());
        }

        /// <summary>
        /// Adding tasks is refused while a filter or auto-filter is active, with the same message
        /// used by InsertTaskOnEmptyRows and InsertTask.
        /// </summary>
        public void AddTaskAbove(int uniqueId, int count, bool blank)
        {
            if (!CanSendRequest) return;
            if (_collaborativeGanttChart.IsFilterOrAutoFilterUsed)
            {
                _collaborativeGanttChart.gridControl.ShowMessageBox?.Invoke(_file.Lang.ValueForKey("kCollaborate_CantAddTasksFilteredTasks"), Global.ProductName);
                return;
            }

            SetWaitCursorAndSetLastRequestTimeStamp();
            _hubProxy.Invoke("AddTaskAbove", uniqueId, count, blank).ContinueWith(task => SetDefaultCursor());
        }


        /// <summary>
        /// Follows the same pattern as the other edit calls: check the connection, mark the
        /// request, invoke the hub and restore the cursor when it completes. The server's later
        /// "updateProject" push carries the result back.
        /// </summary>
        public void DeleteTasks(List<int> uniqueTasksId)
        {
            if (!CanSendRequest) return;
            SetWaitCursorAndSetLastRequestTimeStamp();
            _hubProxy.Invoke("DeleteTasks", uniqueTasksId).ContinueWith(task => SetDefaultCursor());
        }

        public void Indent(List<int> uniqueTasksId)
        {
            if (!CanSendRequest) return;
            SetWaitCursorAndSetLastRequestTimeStamp();
            _hubProxy.Invoke("Indent", uniqueTasksId).ContinueWith(task => SetDefaultCursor());
        }
        public void Outdent(List<int> uniqueTasksId)
        {
            if (!CanSendRequest) return;
            SetWaitCursorAndSetLastRequestTimeStamp();
            _hubProxy.Invoke("Outdent", uniqueTasksId).ContinueWith(task => SetDefaultCursor());
        }

        /// <summary>
        /// Calls the hub method "MoveTask" with the task to move and the task it should follow.
        /// </summary>
        public void MoveTasks(int fromTaskUniqueId, int afterTaskUniqueId)
        {
            if (!CanSendRequest) return;
            SetWaitCursorAndSetLastRequestTimeStamp();
            _hubProxy.Invoke("MoveTask", fromTaskUniqueId, afterTaskUniqueId).ContinueWith(task => SetDefaultCursor());
        }

        /// <summary>
        /// Clipboard data, view model and shared objects are passed to the hub call without local
        /// processing.
        /// </summary>
        public void Paste(ClipboardData clipboard, CollaborationViewModel collaborativeViewData, Dictionary<string, Dictionary<int, object>> sharedObjectsDictionary)
        {
            if (!CanSendRequest) return;
            SetWaitCursorAndSetLastRequestTimeStamp();
            _hubProxy.Invoke("Paste", clipboard, collaborativeViewData, sharedObjectsDictionary).ContinueWith(task => SetDefaultCursor());
        }

        public void Delete(CollaborationViewModel collaborativeViewData)
        {
            if (!CanSendRequest) return;
            SetWaitCursorAndSetLastRequestTimeStamp();
            _hubProxy.Invoke("Delete", collaborativeViewData).ContinueWith(t => SetDefaultCursor());
        }

        /// <summary>
        /// Subject to the same filter guard as the other insert paths before the request is sent.
        /// </summary>
        public void InsertTask(CollaborationViewModel collaborativeViewData, int rowIndex, bool setNameToNewTask)
        {
            if (!CanSendRequest) return;
            if (_collaborativeGanttChart.IsFilterOrAutoFilterUsed)
            {
                _collaborativeGanttChart.gridControl.ShowMessageBox?.Invoke(_file.Lang.ValueForKey("kCollaborate_CantAddTasksFilteredTasks"), Global.ProductName);
                return;
            }
            SetWaitCursorAndSetLastRequestTimeStamp();
            _hubProxy.Invoke("InsertTask", collaborativeViewData, rowIndex, setNameToNewTask).ContinueWith(t => SetDefaultCursor());
        }

        /// <summary>
        /// Applies one text style to every cell in the list, each named by task UniqueID and field
        /// type.
        /// </summary>
        public void SetTextStyle(TextStyleEx textStyleEx, List<UniqueIdAndFieldType> listUniqueIdAndFieldTypes)
        {
            if (!CanSendRequest) return;
            SetWaitCursorAndSetLastRequestTimeStamp();
            _hubProxy.Invoke("SetTextStyle", textStyleEx, listUniqueIdAndFieldTypes).ContinueWith(t => SetDefaultCursor());
        }

        public void SetBarStyle(int taskUniqueId, BarStyleGanttChartEx style)
        {
            if (!CanSendRequest) return;
            SetWaitCursorAndSetLastRequestTimeStamp();
            _hubProxy.Invoke("SetBarStyle", taskUniqueId, style).ContinueWith(t => SetDefaultCursor());
        }

        public void ResetBarStyle(int taskUniqueId)
        {
            if (!CanSendRequest) return;
            SetWaitCursorAndSetLastRequestTimeStamp();
            _hubProxy.Invoke("ResetBarStyle", taskUniqueId).ContinueWith(t => SetDefaultCursor());
        }

        /// <summary>
        /// The client sends the days moved and the dates it computed for the split segment; the
        /// updated project comes back through UpdateProject.
        /// </summary>
        public void GanttBarActionMovingOnSplit(int taskUniqueId, double days, DateTime newLeftSplitFinishDate,
            DateTime finishDate, int barSegmentIndex, bool lastBarSegment)
        {
            if (!CanSendRequest) return;
            SetWaitCursorAndSetLastRequestTimeStamp();
            _hubProxy.Invoke("GanttBarActionMovingOnSplit", taskUniqueId, days, newLeftSplitFinishDate, finishDate,
                barSegmentIndex, lastBarSegment).ContinueWith(t => SetDefaultCursor());
        }

        /// <summary>
        /// Resizes one split segment, named by splitIndex, to totalDays.
        /// </summary>
        public void GanttBarActionResizeOnSplit(int taskUniqueId, double totalDays, int splitIndex)
        {
            if (!CanSendRequest) return;
            SetWaitCursorAndSetLastRequestTimeStamp();
            _hubProxy.Invoke("GanttBarActionResizeOnSplit", taskUniqueId, totalDays, splitIndex).ContinueWith((t) => SetDefaultCursor());
        }

        /// <summary>
        /// Whether Undo and Redo are enabled comes from the CanUndo and CanRedo metadata applied in
        /// UpdateProject.
        /// </summary>
        public void Undo()
        {
            if (!CanSendRequest) return;
            SetWaitCursorAndSetLastRequestTimeStamp();
            _hubProxy.Invoke("Undo").ContinueWith(t => SetDefaultCursor());
        }

        public void Redo()
        {
            if (!CanSendRequest) return;
            SetWaitCursorAndSetLastRequestTimeStamp();
            _hubProxy.Invoke("Redo").ContinueWith(t => SetDefaultCursor());
        }

        /// <summary>
        /// Sends the selection view and fill parameters in one hub call.
        /// </summary>
        public void Fill(CollaborationViewModel collaborativeViewData, FillViewModel fillViewModel)
        {
            if (!CanSendRequest) return;
            SetWaitCursorAndSetLastRequestTimeStamp();
            _hubProxy.Invoke("Fill", collaborativeViewData, fillViewModel).ContinueWith(t => SetDefaultCursor());
        }
    #endregion Server functions
    }
}
