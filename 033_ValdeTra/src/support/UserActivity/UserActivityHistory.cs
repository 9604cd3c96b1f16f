/*
 * Collects user activity entries for one project file in a bounded first-in, first-out queue and
 * turns them into display rows, local log lines and a compressed JSON stream. Each public
 * recording method builds one entry, stamped with the given user or with UserName, and hands it to
 * AddUserActivity, which drops it unless Enable is true. Build restores a history from such a
 * stream, pruning JSON elements whose $type does not resolve to a type in this assembly before
 * deserializing. Field names in descriptions come first from the file's own column definitions and
 * fall back to language-specific column titles.
 */
using ValdeTra.Mpp;
using ValdeTra.src.support.Tracking;
using ValdeTra.support.Compressor;
using ValdeTra.support.UserActivity.Activities;
using LevelingResult = ValdeTra.support.UserActivity.Activities.LevelingResult;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace ValdeTra.support.UserActivity
{
    public class UserActivityHistory
    {
        /// <summary>
        /// Oldest entry sits at the head; Build and DeleteAllActivities replace the whole queue
        /// rather than clearing it.
        /// </summary>
        private Queue<UserActivityEntry> _entries = new Queue<UserActivityEntry>();
        /// <summary>
        /// Supplies the column display names and the language used for fallback titles in
        /// descriptions.
        /// </summary>
        private MPPFile _file;
        /// <summary>
        /// Last name passed to AddSwitchViewActivity, used to drop repeated switches to the same
        /// view.
        /// </summary>
        private string _lastViewName = null;
        /// <summary>
        /// Created lazily on the first fallback title lookup, from the file's Lang, and then
        /// reused.
        /// </summary>
        private Mpp.ColumnTitles _columnTitles = null;
        /// <summary>
        /// When false, the recording methods still build entries but AddUserActivity discards them.
        /// </summary>
        public bool Enable { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// Application and Version are copied only onto open-project entries.
        /// </summary>
        public string Application { get; set; }
        public string Version { get; set; }

        /// <summary>
        /// Cap on retained entries; once it is reached the oldest entries are dropped to make room.
        /// </summary>
        private const int MaxNumberOfActivities = 100000;

        public UserActivityHistory(MPPFile file)
        {
            _file = file;
        }

        public bool HasEntries()
        {
            return _entries.Count > 0;
        }


        /// <summary>
        /// Appends one entry and writes one local log line; with 100000 entries already queued, one
        /// is dequeued first so the count stays at 100000.
        /// </summary>
        private void AddUserActivity(UserActivityEntry entry)
        {
            if (!Enable)
                return;

            // A loop rather than a single check, so a queue already above the cap, as Build can
            // leave it, is cut back to the cap minus one before the new entry goes in.
            while (_entries.Count + 1 > MaxNumberOfActivities)
            {
                _entries.Dequeue();
            }

            _entries.Enqueue(entry);



            // Logging is best effort: the entry is already queued, and any exception from building
            // the line, including from GetDetails, is swallowed.
            try
            {
                // Line format is "UA | user | action | description", with "-" when the user is
                // null or empty.
                Tracking.WriteLocalLogLine($"UA | {(string.IsNullOrEmpty(entry.User) ? "-" : entry.User)} | {entry.GetAction()} | {GetActivityDescription(entry)}", true, false);
            }
            catch (Exception) { }
        }

        // Task
        public void AddSetTaskFieldActivity(string user, int uniqueId, int fieldType, string oldValue, string newValue)
        {
            AddUserActivity(new SetTaskFieldActivity(user) { UniqueId = uniqueId, FieldType = fieldType, OldValue = oldValue, NewValue = newValue });
        }
        /// <summary>
        /// Each recording method comes as an overload taking an explicit user and one using
        /// UserName; both paths end in AddUserActivity.
        /// </summary>
        public void AddSetTaskFieldActivity(int uniqueId, int fieldType, string oldValue, string newValue)
        {
            AddUserActivity(new SetTaskFieldActivity(UserName) { UniqueId = uniqueId, FieldType = fieldType, OldValue = oldValue, NewValue = newValue });
        }
        public void InsertTaskActivity(string user, int uniqueId)
        {
            AddUserActivity(new InsertTaskActivity(user) { UniqueId = uniqueId });
        }
        public void InsertTaskActivity(int uniqueId)
        {
            AddUserActivity(new InsertTaskActivity(UserName) { UniqueId = uniqueId });
        }
        /// <summary>
        /// The list is stored by reference, so later changes to it by the caller show up in this
        /// entry's details and serialized form.
        /// </summary>
        public void DeleteTasksActivity(string user, List<int> uniqueIds)
        {
            AddUserActivity(new DeleteTasksActivity(user) { UniqueIds = uniqueIds });
        }
        public void DeleteTasksActivity(List<int> uniqueIds)
        {
            AddUserActivity(new DeleteTasksActivity(UserName) { UniqueIds = uniqueIds });
        }
        public void IndentTasksActivity(string user, List<int> uniqueIds)
        {
            AddUserActivity(new IndentTasksActivity(user) { UniqueIds = uniqueIds });
        }
        public void IndentTasksActivity(List<int> uniqueIds)
        {
            AddUserActivity(new IndentTasksActivity(UserName) { UniqueIds = uniqueIds });
        }
        public void OutdentTasksActivity(string user, List<int> uniqueIds)
        {
            AddUserActivity(new OutdentTasksActivity(user) { UniqueIds = uniqueIds });
        }
        public void OutdentTasksActivity(List<int> uniqueIds)
        {
            AddUserActivity(new OutdentTasksActivity(UserName) { UniqueIds = uniqueIds });
        }
        public void MoveTaskActivity(string user, int fromTaskUniqueId, int afterTaskUniqueId)
        {
            AddUserActivity(new MoveTaskActivity(user) { FromTaskUniqueId = fromTaskUniqueId, AfterTaskUniqueId = afterTaskUniqueId });
        }
        public void MoveTaskActivity(int fromTaskUniqueId, int afterTaskUniqueId)
        {
            AddUserActivity(new MoveTaskActivity(UserName) { FromTaskUniqueId = fromTaskUniqueId, AfterTaskUniqueId = afterTaskUniqueId });
        }

        /// <summary>
        /// Undo and Redo record only that the command was used, with no further details.
        /// </summary>
        public void Undo(string user)
        {
            AddUserActivity(new UndoActivity(user));
        }
        public void Undo()
        {
            AddUserActivity(new UndoActivity(UserName));
        }

        public void Redo(string user)
        {
            AddUserActivity(new RedoActivity(user));
        }
        public void Redo()
        {
            AddUserActivity(new RedoActivity(UserName));
        }

        // Resource
        public void InsertResourceActivity(string user, int uniqueId)
        {
            AddUserActivity(new InsertResourceActivity(user) { UniqueId = uniqueId });
        }
        public void InsertResourceActivity(int uniqueId)
        {
            AddUserActivity(new InsertResourceActivity(UserName) { UniqueId = uniqueId });
        }
        public void AddSetResourceFieldActivity(string user, int uniqueId, int fieldType, string oldValue, string newValue)
        {
            AddUserActivity(new SetResourceFieldActivity(user) { UniqueId = uniqueId, FieldType = fieldType, OldValue = oldValue, NewValue = newValue });
        }
        public void AddSetResourceFieldActivity(int uniqueId, int fieldType, string oldValue, string newValue)
        {
            AddUserActivity(new SetResourceFieldActivity(UserName) { UniqueId = uniqueId, FieldType = fieldType, OldValue = oldValue, NewValue = newValue });
        }
        public void DeleteResourcesActivity(string user, List<int> uniqueIds)
        {
            AddUserActivity(new DeleteResourcesActivity(user) { UniqueIds = uniqueIds });
        }
        public void DeleteResourcesActivity(List<int> uniqueIds)
        {
            AddUserActivity(new DeleteResourcesActivity(UserName) { UniqueIds = uniqueIds });
        }

        /// <summary>
        /// Maps known storage keys case-insensitively to display names, e.g. "GoogleDrive" gives
        /// "Google Drive"; other keys pass through unchanged, and location must not be null.
        /// </summary>
        private string CorrectLocationName (string location)
        {
            switch (location.ToLower())
            {
                case "drive365": return "Drive 365";
                case "googledrive": return "Google Drive";
                case "projectonline": return "Project Online";
                default: return location;
            }
        }

        public void AddSaveActivity(string format, string location)
        {
            AddUserActivity(new SaveProjectActivity(UserName) { Format = format, Location = CorrectLocationName(location) });
        }

        public void AddMoveProjectActivity(DateTime fromDate, DateTime toDate)
        {
            AddUserActivity(new MoveProjectActivity(UserName) { FromDate = fromDate, ToDate = toDate });
        }

        /// <summary>
        /// Nothing is recorded when the start date did not actually change.
        /// </summary>
        public void AddSetStartDateActivity(DateTime fromDate, DateTime toDate)
        {
            if (fromDate != toDate)
                AddUserActivity(new SetStartDateActivity(UserName) { FromDate = fromDate, ToDate = toDate });
        }

        /// <summary>
        /// Unlike the start date, the status date is recorded even when both dates are equal.
        /// </summary>
        public void AddSetStatusDateActivity(DateTime fromDate, DateTime toDate)
        {
            AddUserActivity(new SetStatusDateActivity(UserName) { FromDate = fromDate, ToDate = toDate });
        }

        public void AddChangeProjectCalendarActivity(string from, string to)
        {
            AddUserActivity(new ChangeProjectCalendarActivity(UserName) { From = from, To = to });
        }

        public void AddCreateCalendarActivity(string name)
        {
            AddUserActivity(new CreateCalendarActivity(UserName) { Name = name });
        }

        public void AddSetCriticalPathActivity(string viewName)
        {
            AddUserActivity(new CriticalPathActivity(UserName) { Activated = true, ViewName = viewName });
        }

        public void AddClearCriticalPathActivity(string viewName)
        {
            AddUserActivity(new CriticalPathActivity(UserName) { Activated = false, ViewName = viewName });
        }
        /// <summary>
        /// Baseline number 0 is the default and shows as the unnumbered baseline in the action
        /// text.
        /// </summary>
        public void AddSetBaselineActivity(int baselineNumber = 0)
        {
            AddUserActivity(new BaselineActivity(UserName) { Set = true, BaselineNumber = baselineNumber });
        }
        public void AddClearBaselineActivity(int baselineNumber = 0)
        {
            AddUserActivity(new BaselineActivity(UserName) { Set = false, BaselineNumber = baselineNumber });
        }
        public void AddSetBaselineSelectionActivity(int[] tasksId, int baselineNumber = 0)
        {
            AddUserActivity(new BaselineSelectionActivity(UserName) { Set = true, SelectedTasks = tasksId, BaselineNumber = baselineNumber });
        }
        public void AddClearBaselineSelectionActivity(int[] tasksId, int baselineNumber = 0)
        {
            AddUserActivity(new BaselineSelectionActivity(UserName) { Set = false, SelectedTasks = tasksId, BaselineNumber = baselineNumber });
        }

        public void AddSetInterimPlanActivity(string interimName)
        {
            AddUserActivity(new InterimPlanActivity(UserName) { Set = true, InterimName = interimName });
        }
        public void AddClearInterimPlanActivity(string interimName)
        {
            AddUserActivity(new InterimPlanActivity(UserName) { Set = false, InterimName = interimName });
        }
        /// <summary>
        /// Parameters here are name then tasks, the reverse order of
        /// AddClearInterimPlanSelectionActivity.
        /// </summary>
        public void AddSetInterimPlanSelectionActivity(string interimName, int[] tasksId)
        {
            AddUserActivity(new InterimPlanSelectionActivity(UserName) { Set = true, SelectedTasks = tasksId , InterimName = interimName});
        }

        public void AddClearInterimPlanSelectionActivity(int[] tasksId, string interimName)
        {
            AddUserActivity(new InterimPlanSelectionActivity(UserName) { Set = false, SelectedTasks = tasksId, InterimName = interimName });
        }

        public void AddExpandTaskActivity(int uniqueId)
        {
            AddUserActivity(new ExpandTaskActivity(UserName) { UniqueId = uniqueId });
        }
        public void AddCollapseTaskActivity(int uniqueId)
        {
            AddUserActivity(new CollapseTaskActivity(UserName) { UniqueId = uniqueId });
        }
        public void AddSplitTaskActivity(int uniqueId)
        {
            AddUserActivity(new SplitTaskActivity(UserName) { UniqueId = uniqueId });
        }
        public void AddInsertSubProjectActivity(string name, string location)
        {
            AddUserActivity(new InsertSubProjectActivity(UserName) { Name = name, Location = location });
        }
        public void AddNewCustomViewActivity(string name)
        {
            AddUserActivity(new CreateNewCustomViewActivity(UserName) { Name = name });
        }

        public void AddNewTableActivity(string name)
        {
            AddUserActivity(new CreateNewTableActivity(UserName) { Name = name });
        }
        /// <summary>
        /// Single-field sort, always ascending; the second and third criteria are not set here.
        /// </summary>
        public void AddSortByActivity(int fieldId, bool isResource = false)
        {
            AddUserActivity(new SortByActivity(UserName) { Criteria1 = fieldId, Criteria1Ascending = true, IsResource = isResource });
        }
        public void AddSortByActivity(int criteria1, bool criteria1Ascending, int criteria2, bool criteria2Ascending, int criteria3, bool criteria3Ascending, bool isResource = false)
        {
            AddUserActivity(new SortByActivity(UserName) { Criteria1 = criteria1, Criteria1Ascending = criteria1Ascending, Criteria2 = criteria2, Criteria2Ascending = criteria2Ascending, Criteria3 = criteria3, Criteria3Ascending = criteria3Ascending, IsResource = isResource });
        }
        /// <summary>
        /// Location is normalized the same way as for saves.
        /// </summary>
        public void AddOpenProjectActivity(string format, string location, bool newFile, bool recent = false, bool doubleClick = false, bool dragAndDrop = false, bool newFromTemplate = false, bool newFromOrganizationalTemplate = false)
        {
            AddUserActivity(new OpenProjectActivity(UserName) { Format = format, Location = CorrectLocationName(location), NewFile = newFile, Recent = recent, DoubleClick = doubleClick, DragAndDrop = dragAndDrop, Application = Application, Version = Version,NewFromTemplate = newFromTemplate, NewFromOrganizationalTemplate = newFromOrganizationalTemplate });
        }
        public void AddPrintActivity()
        {
            AddUserActivity(new PrintActivity(UserName));
        }
        public void AddExportToActivity(string format)
        {
            AddUserActivity(new ExportActivity(UserName) { Format = format });
        }
        /// <summary>
        /// Records a view switch only when the name differs from the previous call, so the same
        /// name twice in a row gives one entry; the name is remembered even when recording is
        /// disabled.
        /// </summary>
        public void AddSwitchViewActivity(string name)
        {
            if (_lastViewName == null || _lastViewName != name)
                AddUserActivity(new SwitchViewActivity(UserName) { Name = name });
            _lastViewName = name;
        }
        public void AddApplyTableActivity(string tableName)
        {
            AddUserActivity(new SwitchTableActivity(UserName) { Name = tableName });
        }
        public void AddFilterByActivity(string filterName, bool highlight)
        {
            AddUserActivity(new FilterByActivity(UserName) { Name = filterName, Highlight = highlight });
        }
        public void AddGroupByActivity(string groupName)
        {
            AddUserActivity(new GroupByActivity(UserName) { Name = groupName });
        }

        /// <summary>
        /// Leveling entries keep the list reference as passed; for a clear with selected tasks, a
        /// null list gives an empty detail.
        /// </summary>
        public void AddLevelAllActivity(Mpp.LevelingOptions.LevelingGroup levelingOption, List<int> selectedTasks)
        {
            AddUserActivity(new LevelAllActivity(UserName) { LevelingOption = levelingOption, SelectedTasks = selectedTasks });
        }
        public void AddClearLevelingActivity(Mpp.LevelingOptions.LevelingGroup levelingOption, List<int> selectedTasks)
        {
            AddUserActivity(new ClearLevelingActivity(UserName) { LevelingOption = levelingOption, SelectedTasks = selectedTasks });
        }
        public void AddLevelingResultActivity(LevelingResult levelingResult)
        {
            AddUserActivity(new LevelingResultActivity(UserName) { LevelingResult = levelingResult });
        }
        public void AddLevelTaskActivity(List<int> selectedTasks)
        {
            AddUserActivity(new LevelTaskActivity(UserName) { SelectedTasks = selectedTasks });
        }
        public void AddLevelResourcesActivity(List<string> selectedResources)
        {
            AddUserActivity(new LevelResourcesActivity(UserName) { SelectedResources = selectedResources });
        }
        /// <summary>
        /// Password entries carry only the user and time stamp; nothing about the password itself
        /// is passed in.
        /// </summary>
        public void AddPasswordActivity()
        {
            AddUserActivity(new PasswordActivity(UserName));
        }
        public void AddSetPasswordActivity()
        {
            AddUserActivity(new SetPasswordActivity(UserName));
        }
        public void AddRemovePasswordActivity()
        {
            AddUserActivity(new RemovePasswordActivity(UserName));
        }

        /// <summary>
        /// Serializes only the V19 entries, such as the delete entries, then compresses the JSON;
        /// Auto type handling writes a $type for each subclass entry so Build can restore the right
        /// class.
        /// </summary>
        public MemoryStream ToMemoryStreamNoNewActivities()
        {
            var compressed = StringCompressor.CompressString(JsonConvert.SerializeObject(_entries.Where(a => a.Version == ActivityEntryVersion.V19).ToList(), new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto }));
            return new MemoryStream(compressed);
        }
        /// <summary>
        /// Same format with every queued entry; Build reads either form back.
        /// </summary>
        public MemoryStream ToMemoryStream()
        {
            var compressed = StringCompressor.CompressString(JsonConvert.SerializeObject(_entries.ToList(), new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto }));
            return new MemoryStream(compressed);
        }

        /// <summary>
        /// Reads the whole stream, decompresses it to JSON and strips elements whose type names do
        /// not resolve into this assembly before turning the rest into entries.
        /// </summary>
        public static UserActivityHistory Build(MPPFile mppfile, Stream stream)
        {
            var compressed = ReadFully(stream);
            var decompressed = StringCompressor.DecompressString(compressed);
            var token = JToken.Parse(decompressed);
            // Each array element with an unknown type is removed; ToList snapshots the elements so
            // removing one does not disturb the loop.
            if (token is JArray array)
            {
                foreach (var element in array.ToList())
                {
                    if (!HasKnownTypes(element, true))
                        element.Remove();
                }
            }
            else if (!HasKnownTypes(token, false))
            {
                // A non-array root with any unknown type is replaced by an empty array, giving an
                // empty history.
                token = new JArray();
            }
            // Auto type handling honours the $type names that survived pruning; the error handler
            // marks every error handled, so the serializer moves past failing members instead of
            // aborting the load.
            var entriesList = token.ToObject<List<UserActivityEntry>>(JsonSerializer.Create(new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto, Error = (sender, args) => { args.ErrorContext.Handled = true; } }));
            var history = new UserActivityHistory(mppfile);
            // The restored queue is not trimmed to MaxNumberOfActivities here; the next
            // AddUserActivity cuts it back.
            history._entries = new Queue<UserActivityEntry>(entriesList);
            return history;
        }

        /// <summary>
        /// Walks a token tree: each object with $type must name a type from this assembly, and at
        /// entry level that type must derive from UserActivityEntry; child values and array items
        /// are checked recursively with isEntry false. Objects without $type and plain values pass.
        /// </summary>
        private static bool HasKnownTypes(JToken token, bool isEntry)
        {
            if (token is JObject obj)
            {
                var typeToken = obj["$type"];
                if (typeToken != null)
                {
                    // A $type that is not a string counts as unknown.
                    var type = typeToken.Type == JTokenType.String ? ResolveOwnType((string)typeToken) : null;
                    if (type == null || (isEntry && !typeof(UserActivityEntry).IsAssignableFrom(type)))
                        return false;
                }
                return obj.Properties().All(p => HasKnownTypes(p.Value, false));
            }
            if (token is JArray arr)
                return arr.All(t => HasKnownTypes(t, false));
            return true;
        }

        /// <summary>
        /// Splits an assembly-qualified name at its first comma outside brackets, e.g. "Ns.Entry,
        /// Asm, Culture=neutral" gives type "Ns.Entry" and assembly "Asm". Returns null when there
        /// is no such comma, the assembly is not this one, or the type is not found.
        /// </summary>
        private static Type ResolveOwnType(string name)
        {
            Assembly ownAssembly = typeof(UserActivityEntry).Assembly;
            int depth = 0;
            int comma = -1;
            // Depth counts square brackets, so commas inside generic argument lists do not end the
            // type part.
            for (int i = 0; i < name.Length; i++)
            {
                char c = name[i];
                if (c == '[') depth++;
                else if (c == ']') depth--;
                else if (c == ',' && depth == 0) { comma = i; break; }
            }
            if (comma < 0)
                return null;
            string typePart = name.Substring(0, comma).Trim();
            // Only the text up to the next comma is compared as the simple assembly name; version,
            // culture and key parts are ignored.
            string assemblyPart = name.Substring(comma + 1).Split(',')[0].Trim();
            if (assemblyPart != ownAssembly.GetName().Name)
                return null;
            Type type = ownAssembly.GetType(typePart, false);
            // A generic type from this assembly is still rejected if any of its type arguments
            // comes from another assembly.
            if (type != null && type.IsGenericType && type.GetGenericArguments().Any(a => a.Assembly != ownAssembly))
                return null;
            return type;
        }

        /// <summary>
        /// The buffer is sized from Length and filled by one Read call, so the stream must support
        /// Length.
        /// </summary>
        private static byte[] ReadFully(Stream input)
        {
            byte[] buffer = new byte[input.Length];
            input.Read(buffer, 0, (int)input.Length);
            return buffer;
        }

        /// <summary>
        /// Builds display rows newest first by walking the queue in reverse, with descriptions
        /// built as in the log line.
        /// </summary>
        public UserActivityHistoryViewModel GetViewModel()
        {
            UserActivityHistoryViewModel result = new UserActivityHistoryViewModel();
            foreach (var activity in _entries.Reverse())
            {
                result.UserActivities.Add(new UserActivityViewModel()
                {
                    Date = activity.TimeStamp,
                    User = activity.User,
                    Action = activity.GetAction(),
                    Description = GetActivityDescription(activity)
                });
            }

            return result;
        }

        /// <summary>
        /// Starts from the entry's own GetDetails and replaces it for field changes and sorts,
        /// whose text needs column names from the file.
        /// </summary>
        private string GetActivityDescription(UserActivityEntry userActivityEntry)
        {
            var desc = userActivityEntry.GetDetails();
            if (userActivityEntry is SetTaskFieldActivity)
            {
                var activity = (SetTaskFieldActivity)userActivityEntry;
                desc = $"Change {GetFieldTypeTextForTask(activity.FieldType)} from \"{activity.OldValue}\" to \"{activity.NewValue}\" for task with unique ID {activity.UniqueId}";
            }
            else if (userActivityEntry is SetResourceFieldActivity)
            {
                var activity = (SetResourceFieldActivity)userActivityEntry;
                desc = $"Change {GetFieldTypeTextForResource(activity.FieldType)} from \"{activity.OldValue}\" to \"{activity.NewValue}\" for resource with unique ID {activity.UniqueId}";
            }
            else if (userActivityEntry is SortByActivity)
            {
                var activity = (SortByActivity)userActivityEntry;
                var sb = new StringBuilder();
                // Example: Criteria1 12 descending with Criteria2 and Criteria3 at 0 gives the
                // name for field 12 followed by " Desc".
                if (activity.Criteria1 != 65535)    // No Sort
                {
                    sb.Append(activity.IsResource ? GetFieldTypeTextForResource(activity.Criteria1) : GetFieldTypeTextForTask(activity.Criteria1));
                    if (!activity.Criteria1Ascending)
                    {
                        sb.Append(" Desc");
                    }
                }

                // Criteria 2 and 3 are skipped when 0 or 65535; a present one adds " then by" and
                // its name, so fields A ascending and B descending read "A then by B Desc".
                if (activity.Criteria2 != 0 && activity.Criteria2 != 65535)    // no sort
                {
                    sb.Append(" then by " + (activity.IsResource ? GetFieldTypeTextForResource(activity.Criteria2) : GetFieldTypeTextForTask(activity.Criteria2)));
                    if (!activity.Criteria2Ascending)
                    {
                        sb.Append(" Desc");
                    }
                }

                if (activity.Criteria3 != 0 && activity.Criteria3 != 65535)    // no sort
                {
                    sb.Append(" then by " + (activity.IsResource ? GetFieldTypeTextForResource(activity.Criteria3) : GetFieldTypeTextForTask(activity.Criteria3)));
                    if (!activity.Criteria3Ascending)
                    {
                        sb.Append(" Desc");
                    }
                }

                desc = sb.ToString();
            }

            return desc;
        }

        /// <summary>
        /// Fallback title by field ID in the file's language; 28673 always returns "Collapsed", and
        /// any lookup failure, such as an ID missing from the table, yields an empty string.
        /// </summary>
        private string TaskColumnTitle(int fieldId)
        {
            if (_columnTitles == null)
            {
                _columnTitles = new Mpp.ColumnTitles(_file.Lang);
            }
            if (fieldId == 28673)
            {
                return "Collapsed";
            }
            try
            {
                return _columnTitles.TASK_COLUMNS[fieldId];
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Fallback title by resource field ID; any lookup failure yields an empty string instead
        /// of an exception.
        /// </summary>
        private string ResourceColumnTitle(int fieldId)
        {
            if (_columnTitles == null)
            {
                _columnTitles = new Mpp.ColumnTitles(_file.Lang);
            }
            try
            {
                return _columnTitles.RESOURCE_COLUMNS[fieldId];
            }
            catch (Exception)
            {
                return "";
            }
        }

        private string GetFieldTypeTextForTask(int fieldType)
        {
            // IDs 1283 and 1284 are looked up as 35 and 36, in both the file's columns and the
            // fallback titles.
            if (fieldType == 1283) fieldType = 35;
            else if (fieldType == 1284) fieldType = 36;
            // A display name from the file's own task columns wins over the built-in title.
            if (_file.ColumnsTask.ContainsKey(fieldType))
                return _file.ColumnsTask[fieldType].DisplayName;
            else
                return TaskColumnTitle(fieldType);
        }

        private string GetFieldTypeTextForResource(int fieldType)
        {
            // A display name from the file's own resource columns wins over the built-in title.
            if (_file.ColumnsResource.ContainsKey(fieldType))
                return _file.ColumnsResource[fieldType].DisplayName;
            else
                return ResourceColumnTitle(fieldType);
        }

        /// <summary>
        /// Replaces the queue but keeps the last view name, so switching again to the same view
        /// still records nothing.
        /// </summary>
        public void DeleteAllActivities()
        {
            _entries = new Queue<UserActivityEntry>();
        }
    }
}
