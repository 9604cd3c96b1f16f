using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Velvario.GlobalTemplate.Standard;
using Velvario.TeamScheduling.API;
using Velvario.TeamScheduling.API.Models;
using Velvario.TeamScheduling.Metadata;


namespace Velvario.TeamScheduling
{
    /// <summary>
    /// Provides information about the work schedules of team members that are also using MPP365, 
    /// so we can setup new tasks without resource over-allocation.
    /// </summary>
    public sealed class TeamWorkSchedule
    {
        /// <summary>
        /// Returns the team scheduling singleton.
        /// </summary>
        public static TeamWorkSchedule Instance { get => m_Instance.Value; }

        /// <summary>
        /// The refresh interval.
        /// </summary>
        public static readonly TimeSpan UpdateInterval = TimeSpan.FromSeconds(60);

        /// <summary>
        /// Indicates if team scheduling is active.
        /// </summary>
        public static bool Active { get => m_Active; set => SetActive(value); }

        /// <summary>
        /// Event triggered when the team scheduling data has changed.
        /// </summary>
        public event EventHandler DataChanged;

        /// <summary>
        /// Last update time, in UTC.
        /// </summary>
        public DateTime LastUpdate { get; private set; } = DateTime.MinValue;

        /// <summary>
        /// Team Scheduling Calendar.
        /// Provides indexed access to team members' calendars.
        /// </summary>
        public TeamWorkScheduleCalendar TeamCalendar { get; private set; } = new TeamWorkScheduleCalendar();

        // projects indexed by project FileGUID (drive365FileId);
        // we only care about projects that have assignments linked to team members,
        // so many the projects don't even exist in the MPP365 project interface
        // - design decision, we don't show other project tasks in team scheduling queries.
        readonly Dictionary<string, ProjectInfo> m_ProjectsByGuid = new Dictionary<string, ProjectInfo>();

        // local indexes to projects, tasks
        readonly Dictionary<int, TaskInfo> m_TasksById = new Dictionary<int, TaskInfo>();
        /// <summary>
        /// Keyed by Id, which is negative for local projects that were never uploaded; rebuilt from
        /// m_ProjectsByGuid on every data update.
        /// </summary>
        readonly Dictionary<int, ProjectInfo> m_ProjectsById = new Dictionary<int, ProjectInfo>();

        // private singleton constructor
        private TeamWorkSchedule()
        {
        }

        /// <summary>
        /// Start polling the API for updates.
        /// </summary>
        private void StartPollingUpdates()
        {
            // When inactive nothing starts; SetActive calls this only after setting the flag, so
            // the loop below sees Active as true.
            if (!Active)
                return;

            // stop existing thread
            if (m_PollUpdatesTask != null)
                KillPollingUpdatesTask();

            // background task that calls the API to obtain updates every N seconds
            var backgroundSyncTaskScheduler = TaskScheduler.FromCurrentSynchronizationContext();

            // An async lambda wrapped in Action makes the Task complete at the first await, so
            // m_PollUpdatesTask never tracks the loop's lifetime; the loop ends only when Active
            // turns false.
            var callback = new Action(async () =>
            {
                while (Active)
                {
                    try
                    {
                        // Cancellation restarts the loop instead of ending it: the catch swallows
                        // the exception and the while re-checks Active, so KillPollingUpdatesTask
                        // alone stops the loop only once Active is false.
                        m_CancelPoolingUpdatesTokenSource.Token.ThrowIfCancellationRequested();

                        // refresh data
                        await PerformUpdateAsync();

                        // This reads the token source fresh each pass, so after
                        // KillPollingUpdatesTask swaps in a new source the next delay uses the new
                        // token.
                        await Task.Delay(UpdateInterval, m_CancelPoolingUpdatesTokenSource.Token);
                    }
                    catch (OperationCanceledException)
                    {
                        // nothing to do
                    }
                }

                // Cleared so a later StartPollingUpdates does not try to cancel a loop that has
                // already ended.
                m_PollUpdatesTask = null;
            });

            m_PollUpdatesTask = new Task(callback);
            // Runs on the caller's synchronization context, so the update and the dictionaries it
            // touches stay on that thread; this needs a context, which is normally the UI thread.
            m_PollUpdatesTask.Start(backgroundSyncTaskScheduler);
        }

        /// <summary>
        /// Perform a team scheduling update.
        /// </summary>
        private async Task PerformUpdateAsync(bool forceUpdate = false)
        {
            if (!Active)
                return;

            try
            {
                // A poll and a manual trigger close together would refetch twice; with LastUpdate
                // at MinValue the first call always passes.
                if (!forceUpdate && DateTime.UtcNow - LastUpdate < UpdateInterval)
                    return;

                // ensure GTPCL is setup
                if (!Global.HasSettings)
                    await Global.RefreshSettingsAsync(TeamSchedulingAppInterop.GetUpsEmail(), TeamSchedulingAppInterop.GetUpsToken(), 0);

                // obtain existing projects data
                var currentProjectsGuid = m_ProjectsByGuid.Keys.ToArray();

                // last project update - based on the projects we already have
                var lastProjectUpdate = DateTime.MinValue;

                // last update when we already have data
                if (m_ProjectsByGuid.Count > 1)
                {
                    // The open file counts as today because its metadata is rebuilt locally, so it
                    // never drags the maximum back; other projects use their service timestamp.
                    lastProjectUpdate = m_ProjectsByGuid.Values.Max(project => 
                    {
                        // hack: GetProjectFile() only caches for the current day, so changes during the day won't be reflected
                        var drive365FileId = TeamSchedulingAppInterop.GetDrive365FileId();
                        if (string.IsNullOrEmpty(drive365FileId))
                            drive365FileId = "local-file";

                        var isCurrentFile = project.GUID == "local-file" || project.GUID == drive365FileId;

                        if (isCurrentFile)
                            return DateTime.Today;

                        return project.UpdatedAt;
                    });

                    // don't fetch if we already have current data
                    if (lastProjectUpdate < DateTime.Today)
                        lastProjectUpdate = DateTime.Today;
                }
                else
                {
                    // else, update from last available date
                    lastProjectUpdate = LastUpdate;
                }

                // Returns an empty array when no credentials are stored; HTTP and parse failures
                // end up in the catch below, which leaves LastUpdate unchanged so the next pass
                // retries.
                var updates = await TeamSchedulingClient.GetTeamSchedulingUpdates(currentProjectsGuid, lastProjectUpdate);

                // hack: inject the current project (open in MS Project) to include any changes not yet reflected in the APIs
                var currentProject = TeamSchedulingAppInterop.GetProjectFile();
                if (currentProject != null)
                {
                    var drive365FileId = TeamSchedulingAppInterop.GetDrive365FileId();
                    if (string.IsNullOrEmpty(drive365FileId))
                        drive365FileId = "local-file";

                    // update current project
                    var currentProjectInfo = ProjectFileProcessor.ExtractProjectMetadata(currentProject, TeamSchedulingAppInterop.GetTeamMembersEmail(), drive365FileId);

                    // Copied to a list so the service's entry for the open file can be swapped for
                    // the locally extracted one.
                    var updatesList = new List<UpdateResponse>(updates);

                    // remove from response if it exists
                    var currentProjectUpdate = updatesList.FirstOrDefault(u => u.Project.GUID == drive365FileId);

                    if (currentProjectUpdate != null)
                        updatesList.Remove(currentProjectUpdate);

                    // add new version
                    updatesList.Add(new UpdateResponse { Type = UpdateTypes.Modify, Project = currentProjectInfo });

                    // replace
                    updates = updatesList.ToArray();
                }

                // Runs before LastUpdate is set, so a throw here also leaves the data due for a
                // retry.
                SetTeamSchedulingData(updates);

                LastUpdate = DateTime.UtcNow;
            }
            catch (Exception)
            {
                // swallow
            }
        }

        /// <summary>
        /// Kill the update calling task.
        /// </summary>
        private void KillPollingUpdatesTask()
        {
            // stop existing thread
            if (m_PollUpdatesTask == null)
                return;

            // A cancelled source cannot be reset, so a new one is created for the next loop.
            m_CancelPoolingUpdatesTokenSource.Cancel();
            m_CancelPoolingUpdatesTokenSource = new CancellationTokenSource();
        }

        /// <summary>
        /// Trigger an update in background.
        /// </summary>
        private void TriggerUpdate(bool forceUpdate = false)
        {
            // Must be called from a thread with a synchronization context, such as the UI thread.
            var backgroundSyncTaskScheduler = TaskScheduler.FromCurrentSynchronizationContext();

            var callback = new Action(async () =>
            {
                await PerformUpdateAsync(forceUpdate);

                // update ui
                TeamSchedulingAppInterop.RefreshScreen();
            });

            var task = new Task(callback);
            task.Start(backgroundSyncTaskScheduler);
        }

        /// <summary>
        /// Reset scheduling data.
        /// </summary>
        public void ClearData()
        {
            // tasks and assignments
            m_TasksById.Clear();

            // projects
            m_ProjectsById.Clear();
            // Clearing by GUID too means the next SetTeamSchedulingData starts from nothing.
            m_ProjectsByGuid.Clear();

            // calendar
            TeamCalendar.SetTeamMembers(new string[0]);
        }

        /// <summary>
        /// Get the next local project id.
        /// </summary>
        /// <returns></returns>
        private int GetNextLocalProjectId()
        {
            // DefaultIfEmpty adds a 0 that the filter drops. Example: with ids 5, -1 and -3 the
            // next id is -4.
            var negatives = m_ProjectsById.Keys.DefaultIfEmpty().Where(id => id < 0).ToArray();

            if (negatives.Length == 0)
                return -1;

            return negatives.Min() - 1;
        }

        /// <summary>
        /// Local project has changed.
        /// </summary>
        public void OnLocalProjectChanged()
        {
            if (!Active)
                return;

            var projectFile = TeamSchedulingAppInterop.GetProjectFile();

            if (projectFile == null)
                return;

            var drive365FileId = TeamSchedulingAppInterop.GetDrive365FileId();
            if (string.IsNullOrEmpty(drive365FileId))
                drive365FileId = "local-file";

            // this object can also provide team scheduling metadata
            var projectInfo = ProjectFileProcessor.ExtractProjectMetadata(projectFile, TeamSchedulingAppInterop.GetTeamMembersEmail(), drive365FileId);

            // namely, we need to assign the id of the project, by searching for a project previously created, or generating a new one
            var previousProject = GetProjectByGuid(drive365FileId);

            if (previousProject != null)
            {
                // Keeps the existing id so task and assignment ids stay stable between edits.
                ProjectInfo.SetProjectId(projectInfo, previousProject.Id);
            }
            else
            {
                var projectId = GetNextLocalProjectId();
                ProjectInfo.SetProjectId(projectInfo, projectId);
            }

            // simulate an api update
            var updates = new[]
            {
                // remove current project id
                new UpdateResponse { Type = UpdateTypes.Delete, Project = new ProjectInfo { GUID = drive365FileId } },

                // remove local-file
                new UpdateResponse { Type = UpdateTypes.Delete, Project = new ProjectInfo { GUID = "local-file" } },

                // add our current info
                new UpdateResponse { Type = UpdateTypes.Modify, Project = projectInfo }
            };

            // The Delete entries run first, so a Modify for the same GUID replaces the entry
            // instead of merging with it; the "local-file" entry is dropped in case the file now
            // has a cloud id.
            SetTeamSchedulingData(updates);
        }

        /// <summary>
        /// Local project has closed.
        /// </summary>
        public void OnProjectClosed(bool changesWereMade)
        {
            // the project is unloaded before the close event is triggered,
            // meaning we are unable to send information, so we must delete it
            RemoveCurrentProjectInfo();
        }

        /// <summary>
        /// Removes current project information.
        /// </summary>
        private void RemoveCurrentProjectInfo()
        {
            // we also have to remove data from the previous file
            var drive365FileId = TeamSchedulingAppInterop.GetDrive365FileId();

            if (string.IsNullOrEmpty(drive365FileId))
                drive365FileId = "local-file";

            RemoveProjectInfo(drive365FileId);
        }

        /// <summary>
        /// Removes specific project information.
        /// </summary>
        private void RemoveProjectInfo(string fileGuid)
        {
            // simulate an api update
            var updates = new[]
            {
                // remove current project id
                new UpdateResponse { Type = UpdateTypes.Delete, Project = new ProjectInfo {  GUID = fileGuid } },

                // remove local-file
                new UpdateResponse { Type = UpdateTypes.Delete, Project = new ProjectInfo { GUID = "local-file" } }
            };

            // Both the given GUID and any "local-file" entry are dropped.
            SetTeamSchedulingData(updates);
        }

        /// <summary>
        /// Ups info has changed.
        /// </summary>
        public void OnUpsInfoChanged()
        {
            // Clears first so data fetched for the previous account does not remain under the new
            // team member list.
            ClearData();

            // add new calendar data
            TeamCalendar.SetTeamMembers(TeamSchedulingAppInterop.GetTeamMembersEmail());

            if (Active)
                TriggerUpdate(true);
        }

        /// <summary>
        /// Returns a task by id.
        /// </summary>
        public TaskInfo GetTaskById(int id)
        {
            m_TasksById.TryGetValue(id, out var task);
            return task;
        }

        /// <summary>
        /// Returns a project by id.
        /// </summary>
        public ProjectInfo GetProjectById(int id)
        {
            m_ProjectsById.TryGetValue(id, out var project);
            return project;
        }

        /// <summary>
        /// Returns a project by guid.
        /// </summary>
        public ProjectInfo GetProjectByGuid(string guid)
        {
            m_ProjectsByGuid.TryGetValue(guid, out var project);
            return project;
        }

        /// <summary>
        /// Update team scheduling data.
        /// </summary>
        private void SetTeamSchedulingData(UpdateResponse[] updates)
        {
            // Id indexes are rebuilt from scratch; only m_ProjectsByGuid carries state between
            // calls.
            m_TasksById.Clear();
            m_ProjectsById.Clear();

            foreach (var update in updates)
            {
                // Entries are applied in order, so a later entry for the same GUID wins.
                if (update.Type == UpdateTypes.Delete || update.Type == UpdateTypes.Modify)
                {
                    if (m_ProjectsByGuid.ContainsKey(update.Project.GUID))
                    {
                        // keep assigned id
                        if (update.Type == UpdateTypes.Modify)
                        {
                            // The service id of the stored project is copied onto the new data,
                            // except for -1, which marks a file that was never uploaded.
                            var zombie = m_ProjectsByGuid[update.Project.GUID];
                            
                            // it is possible for the local file to be projectId -1 because it was never uploaded
                            if ( zombie.Id != -1)
                                ProjectInfo.SetProjectId(update.Project, zombie.Id);
                        }

                        m_ProjectsByGuid.Remove(update.Project.GUID);
                    }
                }

                // New and Modify both add the project; Delete only removes it.
                if (update.Type == UpdateTypes.Delete)
                    continue;

                m_ProjectsByGuid[update.Project.GUID] = update.Project;
            }

            // reindex everything
            var projects = m_ProjectsByGuid.Values.ToArray();

            foreach (var project in projects)
            {
                m_ProjectsById[project.Id] = project;

                foreach (var task in project.Tasks)
                {
                    // Duplicate ids across projects overwrite each other; SetProjectId puts the
                    // project id into task ids to keep them apart.
                    m_TasksById[task.Id] = task;
                }
            }

            // update calendar
            TeamCalendar.SetTeamSchedulingData(projects);

            // fire event so programmer knows what happened
            DataChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Deactivation always cancels the loop but refreshes the screen only when state actually
        /// changed; activating twice does not start a second loop.
        /// </summary>
        private static void SetActive(bool active)
        {
            if (!active)
            {
                var wasActive = m_Active;

                m_Active = false;

                // stop background task
                Instance.KillPollingUpdatesTask();

                // update ui
                if (wasActive)
                    TeamSchedulingAppInterop.RefreshScreen();

                return;
            }

            if ((m_Active != true) && (active == true))
            {
                m_Active = true;

                // start background update task
                Instance.StartPollingUpdates();

                return;
            }
        }

        // key team scheduling data
        static readonly Lazy<TeamWorkSchedule> m_Instance = new Lazy<TeamWorkSchedule>(() => new TeamWorkSchedule());

        // are we active?
        static bool m_Active = false;

        // internal cancelation token for our update task;
        private CancellationTokenSource m_CancelPoolingUpdatesTokenSource = new CancellationTokenSource();

        // background task that constantly pulls updates from the API
        Task m_PollUpdatesTask = null;
    }
}
