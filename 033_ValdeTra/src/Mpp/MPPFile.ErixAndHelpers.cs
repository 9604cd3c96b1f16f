/*
 * Provides helper operations on a loaded project: managing a parent task's descendants in display
 * lists, linking tasks, deriving timeline date settings, and filling the project from a
 * CreateProjectWithErixResultModel. Child handling relies on m_allTasks being in outline order, so
 * a parent's descendants are the contiguous run after it with a greater OutlineLevel. The Erix
 * import inserts tasks through ActiveViewData under one shared unit-of-work Guid. It then sets the
 * predecessors once every task exists and recalculates the project at the end. The remaining
 * members are small queries over paste lists, subprojects, default visible items and the file
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolroTro.src.Models.Onboarding;
using ValdeTra.Support.Collections;
using ValdeTra.src.support.Tracking;
using Newtonsoft.Json;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;
using System.Globalization;
using Velvario.Views.Timeline.SharedModels.Models;
using System.Runtime.Serialization;
using Velvario.KeyValueStore;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// This class represents a the structure of a MPP file
    /// </summary>
    public partial class MPPFile
    {
        /// <summary>
        /// Removes the child tasks from the the list if the child tasks exist.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="List">The list.</param>
        public void RemoveChildTasksFromTheList(Task parent, ArrayList List)
        {
            // Walks the contiguous run of descendants after parent in m_allTasks; if parent is not
            // there, List is left unchanged.
            int parentIndex = m_allTasks.IndexOf(parent);
            int listParentIndex = List.IndexOf(parent);
            
            if (parentIndex == -1)
            {
                return;
            }
            else
            {
                Task task;
                for (int i = parentIndex + 1; i < m_allTasks.Count; i++)
                {
                    task = (Task)(m_allTasks[i]);
                    // The first task at the same or a shallower level ends the run: with parent at
                    // level 1 on index 4 and levels 2, 3, 1 on indexes 5 to 7, only tasks 5 and 6
                    // are removed.
                    if (task.OutlineLevel <= parent.OutlineLevel)
                        break;
                    // ArrayList.Remove drops the first matching entry and ignores tasks not in
                    // List, so collapsing an already hidden branch does nothing.
                    List.Remove(task);
                }
            }
        }
        /// <summary>
        /// Adds the child Tasks to the list if exist.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="List">The list.</param>
        public void AddChildTasksToTheList(Task parent, ArrayList List, ViewData View)
        {
            int parentIndex = m_allTasks.IndexOf(parent);
            // The parent's position in List anchors the insertions; if parent is absent this is -1
            // and the descendants are inserted from position 0.
            int listParentIndex = List.IndexOf(parent);
            
            if (parentIndex == -1)
            {
                return;
            }
            else
            {
                Task task;
                for (int i = parentIndex + 1; i < m_allTasks.Count; i++)
                {
                    task = (Task)m_allTasks[i];
                    if (task.OutlineLevel <= parent.OutlineLevel)
                        break;
                    // The offset i - parentIndex keeps master order directly after the parent:
                    // parent at list index 2 and master index 10 puts master 11 at list index 3
                    // and master 12 at index 4.
                    List.Insert(listParentIndex + i - parentIndex, task);
                    // Records each inserted task's ParentTask under the view's name, so per-view
                    // parent lookups follow the expanded branch.
                    task.ParentItem[View.Name] = task.ParentTask;
                }
            }
        }
        /// <summary>
        /// Count the number of child elements for a parent task by their their OutlineLevel.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public int NumberOfChildrenForTaskByOutlineLevel(Task parent)
        {
            int parentIndex = m_allTasks.IndexOf(parent);

            if (parentIndex == -1)
            {
                return 0;
            }
            else
            {
                Task task;
                for (int i = parentIndex + 1; i < m_allTasks.Count; i++)
                {
                    task = (Task)m_allTasks[i];
                    if (task.OutlineLevel <= parent.OutlineLevel)
                        return i - parentIndex - 1;
                }
                // The descendant run reaches the end of the list, so every later task counts.
                return m_allTasks.Count - parentIndex - 1;
            }
        }
        /// <summary>
        /// Returns the text between the last backslash and the last dot, so "C:\\Plans\\Build.mpp"
        /// gives "Build". Null or empty input, a path without a backslash, or a dot before the last
        /// backslash returns the input unchanged.
        /// </summary>
        public string GetProjectFromPath(string path)
        {
            var projectName = path;

            if (!string.IsNullOrEmpty(path))
            {
                var last = path.LastIndexOf(".");
                var lastSlash = path.LastIndexOf("\\");

                if (last > lastSlash && lastSlash > -1)
                    projectName = path.Substring(lastSlash + 1, last - lastSlash - 1);
            }

            return projectName;
        }

        private void SetPageSetupTimescaleDateRangeValues()
        {            
            if (ProjectHeader == null)
                return;

            // Dates is chosen only when both range ends are set and at least one differs from the
            // project's start or finish. Unset ends, or a range equal to the project span, give
            // All.
            if ((PageSetupTimescaleDateRangeStart != DateTime.MinValue && PageSetupTimescaleDateRangeFinish != DateTime.MinValue) && (PageSetupTimescaleDateRangeStart != ProjectHeader.StartDate || PageSetupTimescaleDateRangeFinish != ProjectHeader.FinishDate))
            {
                PageSetupTimescaleType = ValdeTra.Mpp.PageSetupTimescaleType.Dates;
            }
            else
            {
                PageSetupTimescaleType = ValdeTra.Mpp.PageSetupTimescaleType.All;
            }
        }

        /// <summary>
        /// Adds the new connection between two tasks.
        /// </summary>
        /// <param name="fTask">The f task.</param>
        /// <param name="lTask">The l task.</param>
        /// <param name="type">The type.</param>
        public void AddLink(Task fTask, Task lTask, RelationEnum type, MPPDuration lag)
        {
            // Records the link on both tasks with the same type and lag: a predecessor on lTask
            // pointing at fTask and a successor on fTask pointing at lTask. It then assigns the
            // resulting lists to the UniqueID properties.
            MPPRelation rel = lTask.addPredecessor(fTask, this);
            rel.Type = type;
            rel.RelTask = fTask;
            rel.Duration = lag;

            MPPRelation rel2 = fTask.addSuccessor(lTask, this);
            rel2.Type = type;
            rel2.RelTask = lTask;
            rel2.Duration = lag;

            lTask.UniqueIDPredecessors = lTask.Predecessors;
            fTask.UniqueIDSuccessors = fTask.Successors;
        }

        public Action<Task, int, string> TaskSetFieldAction { get; set; }
        public Action<string> ShowPredecessorsExceptionMessageForTasks { get; set; }

        internal MPPFile VisibleParent
        {
            get
            {
                MPPFile parentFile = this;
                // Climbs through ParentTask.ParentFile until reaching a file with no parent task;
                // a top-level file returns itself.
                while (parentFile.ParentTask != null)
                {
                    parentFile = parentFile.ParentTask.ParentFile;
                }
                return parentFile;
            }
        }

        public TimelineRegionalSettings GetRegionalSettings()
        {
            if (Lang == null)
            {
                // Lang is needed for the localized week word, so a missing Lang throws before any
                // settings are built.
                throw new NullReferenceException("Lang");
            }

            var weekWordLocalized = Lang.ValueForKey("kDate_0_Wk").ToUpper();
            var dateSeparator = MPPDatePattern.GetDateSeparator(CultureInfo.CurrentCulture.DateTimeFormat);
            var allFormats = OptionsViewDate.Patterns.Select(pair => new { DateFormatId = (int)pair.Key, DateFormat = (DateFormat)pair.Value });
            // Only format ids up to 20 go into the map, each keyed by id with its FullPattern.
            var dateFormats = allFormats.Where(df => df.DateFormatId <= 20).ToArray();
            var timelineDateFormats = new Dictionary<int, string>();

            foreach (var dateFormat in dateFormats)
            {
                timelineDateFormats[dateFormat.DateFormatId] = dateFormat.DateFormat.FullPattern;
            }

            // The time pattern comes from format 0 when present, otherwise from the current
            // culture's short time pattern.
            var timePattern = dateFormats.FirstOrDefault(df => df.DateFormatId == 0)?.DateFormat.TimePattern
                              ?? CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;

            // Ids 18 and 19 are overwritten with week-based patterns; a week word "Wk" and
            // separator "/" give "WKww/dd".
            timelineDateFormats[18] = $"{weekWordLocalized}ww{dateSeparator}dd";
            timelineDateFormats[19] = $"{weekWordLocalized}ww{dateSeparator}dd{dateSeparator}yy {timePattern}";

            return new TimelineRegionalSettings
            {
                WeekStartDay = (DayOfWeek) ProjectHeader.WeekStartDay,
                DateFormats = timelineDateFormats,
                DefaultDateFormatId = OptionsViewDate.Default
            };
        }

        public void BuildFromCreateWithErixProject(CreateProjectWithErixResultModel model)
        {
            // Each guard below returns silently, so an incomplete, failed or empty result leaves
            // the project untouched.
            if (model == null)
            {
                return;
            }

            if (!model.Completed)
            {
                return;
            }

            if (!model.Success)
            {
                return;
            }

            if (model.Project == null)
            {
                return;
            }

            try
            {
                //First we update the project name and start time
                DateTime oldProjectStartDate = this.ProjectHeader.StartDate;
                // Keeps the old start's hour and minute and takes the date from the model, with
                // seconds zeroed: an old start at 08:00 becomes the model's date at 08:00.
                var newProjectStartDate = new DateTime(model.Project.StartDate.Year, model.Project.StartDate.Month, model.Project.StartDate.Day, oldProjectStartDate.Hour, oldProjectStartDate.Minute, 0);

                SetProjectName(model.Project.Title, false);
                SetStartDate(newProjectStartDate);

                // The name and start date are already applied when the model has no tasks.
                if (!model.Project.Tasks.Any())
                {
                    return;
                }

                //Set up the UnitOfWork identification
                var UnitOfWork = Guid.NewGuid();
                
                //Now we need to add all the tasks into the loaded MPP project
                CreateProjectWithErixTaskModel[] sortedTasks = model.Project.GetTasksOrderedByHierarchy();
                // ToDictionary throws on duplicate task ids; the outer catch tracks it after the
                // name and start date were already changed.
                Dictionary<int, CreateProjectWithErixTaskModel> taskLocalIdMap = model.Project.Tasks.ToDictionary(t => t.Id, t => t);

                //We'll map the erix task id to the new mmp id for when assigning dependencies
                Dictionary<int, Task> mppTaskMap = new Dictionary<int, Task>();

                //This will be the last id of a top level project (outline level 0)
                int lastVisibleId = -1;
                int currentSubOutline=-1;
                int? lastParentId = null;
                foreach (var erixTask in sortedTasks)
                {
                    
                    // The child counter restarts whenever the parent differs from the previous
                    // task's, so children of one parent must be consecutive to get increasing
                    // positions.
                    if (lastParentId!=erixTask.ParentTaskId)
                    {
                        currentSubOutline = -1;
                    }

                    int visibleId;
                    if (erixTask.ParentTaskId == null)
                    {
                        // Top-level tasks take consecutive positions from 0, since lastVisibleId
                        // starts at -1.
                        visibleId = lastVisibleId+1;
                        lastVisibleId++;
                        currentSubOutline = -1;
                    }
                    else
                    {
                        if (currentSubOutline<0)
                        {
                            currentSubOutline = 0;
                            // Recalculates before the first child of a run so the parent's
                            // VisibleID reflects the tasks inserted so far.
                            CalculateProject();
                        }
                        // The parent must already be in mppTaskMap, which the hierarchy ordering
                        // provides; otherwise KeyNotFoundException reaches the outer catch.
                        var parentTask = mppTaskMap[erixTask.ParentTaskId.Value];
                        // Children of a parent with VisibleID 5 are inserted at positions 5, 6, 7
                        // and so on.
                        visibleId = parentTask.VisibleID+ currentSubOutline;
                        currentSubOutline++;
                    }
                    
                    var addedTask = ActiveViewData.InsertTask(visibleId, UnitOfWork);
                    mppTaskMap[erixTask.Id] = addedTask;
                    addedTask.SetField((int)DataType.Name, erixTask.Name, true, false, UnitOfWork);
                    int outlineInt = erixTask.GetOutlineLevel(taskLocalIdMap);
                    addedTask.SetField((int)DataType.OUTLINE_LEVEL, outlineInt.ToString(), true, false, UnitOfWork);

                    if (!string.IsNullOrEmpty(erixTask.Notes))
                    {
                        addedTask.SetField((int)DataType.NOTES, erixTask.Notes, true, false, UnitOfWork);
                    }
                    // A task is a summary when any task names it as parent; summaries get no
                    // duration or resources here.
                    bool isSummary = sortedTasks.Any(t => t.ParentTaskId == erixTask.Id);
                      

                    if (!isSummary)
                    {
                        // The model's duration is taken as hours.
                        var duration = new MPPDuration(this,(decimal)erixTask.Duration, TimeUnitsEnum.HOURS);

                        addedTask.SetField((int)DataType.DURATION, duration.ToString(), true, false, UnitOfWork);

                        var joinedResources = string.Join(",", erixTask.ResourceNames);

                        if (!string.IsNullOrEmpty(joinedResources))
                        {
                            addedTask.SetField((int)DataType.RESOURCE_NAMES, joinedResources, true, false, UnitOfWork);
                        }
                    }

                    // Milestones get an explicit start, formatted with DateTime.ToString under the
                    // current culture.
                    if (erixTask.IsMilestone == true)
                    {
                        addedTask.SetField((int)DataType.START, erixTask.StartDate.ToString(), true, false, UnitOfWork);
                    }

                    //we'll wait for predecessors

                    lastParentId = erixTask.ParentTaskId;
                }

                //Now the dependencies
                foreach (var kvp in mppTaskMap)
                {
                    try
                    {
                        var task = sortedTasks.FirstOrDefault(t => t.Id == kvp.Key);
                        if (task == null)
                        {
                            continue;
                        }

                        Task mppTask = kvp.Value;
                        // IsSummary reflects the outline levels set above, so parents get no
                        // predecessors.
                        if (mppTask.IsSummary)
                        {
                            continue;
                        }

                        if (task.Predecessors.Any())
                        {
                            // Predecessor model ids are sorted and mapped to MPP IDs, so model ids
                            // 3 and 1 give "ID(1),ID(3)".
                            var mppPredecessors = task
                                .Predecessors
                                .OrderBy(id=>id)
                                .Select(erixTaskId => mppTaskMap[erixTaskId].ID);

                            // An id absent from mppTaskMap throws here, when the Select runs, and
                            // the catch skips only this task's predecessors.
                            var joinedPreds = string.Join(",", mppPredecessors);
                            if (!string.IsNullOrEmpty(joinedPreds))
                            {
                                mppTask.SetField((int)Field.Predecessor, joinedPreds, true, false, UnitOfWork);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        
                    }
                }

                // The final recalculation applies the inserted fields and links.
                CalculateProject();
            }
            catch (Exception e)
            {
                // Errors are tracked and not rethrown, so the tasks added before the failure stay
                // in the project.
                Tracking.TrackError(e);
            }
        }

        /// <summary>Determines whether [use alert previous result] [the specified value].</summary>
        public bool UseAlertPreviousResult {
            get
            {
                return _useAlertPreviousResult;
            }
            set
            {
                _useAlertPreviousResult = value;
                // Turning the flag off also clears PreviousResult.
                if (!_useAlertPreviousResult)
                    PreviousResult = null;
            }
        }

        /// <summary>Returns a value indicating if any of the tasks has columns to paste</summary>
        /// <returns>true if there is at least one task with the PasteTask property difeferent than null.</returns>
        public bool HasPasteTasks()
        {
            return this.PasteTasks.Count > 0;
        }

        /// <summary>Returns a value indicating if any of the tasks has table to paste</summary>
        /// <returns>true if there is at least one task with the PasteTask property difeferent than null.</returns>
        public bool HasPasteResources()
        {
            return this.PasteResources.Count > 0;
        }

        /// <summary>Returns if the project has structure.
        /// </summary>
        /// <returns></returns>
        public bool HasTasksWithSubprjInfo()
        {
            return AllTasks.Any(t => ((Task)t).SubPrjInfo != null);
        }

        public bool HasSubsprojects()
        {
            // Unlike HasTasksWithSubprjInfo, this also requires the subproject file to be loaded.
            return AllTasks.Any(t => ((Task)t).SubPrjInfo != null && ((Task)t).SubPrjInfo.subFile != null);
        }
        
        public bool HasDefaultItems()
        {
            // All conditions must hold: default items resolve, there are no subprojects, and the
            // default view is active without highlight. The view's filter must also be present
            // with RequestValues set.
            return GetDefaultVisibleItems().Count > 0 && !HasSubsprojects() && ActiveViewData.Name == DefaultViewName && !ActiveViewData.Highlight && ActiveViewData.Filter != null && ActiveViewData.Filter.RequestValues;
        }

        public ArrayList GetDefaultVisibleItems(bool reset = false)
        {
            ArrayList result = new ArrayList();

            if (DefaultVisibleItems == null || ActiveViewData == null) return result;
            object item;
            // Resolves each stored uid in the active view and skips uids with no matching item.
            foreach (int id in DefaultVisibleItems)
            {
                item = ActiveViewData.GetItemByUid(id);
                if (item != null) result.Add(item);
            }

            // With reset, later calls return an empty list until DefaultVisibleItems is set again.
            if (reset) DefaultVisibleItems = null;

            return result;
        }
        
        public bool IsDefault
        {
            get
            {
                // This and the two properties below compare the file name exactly and
                // case-sensitively.
                return (this.mFileName == "Project1");
            }
        }
        public bool IsSample
        {
            get
            {
                return (this.mFileName == "sample");
            }
        }
        public bool IsTemplate
        {
            get
            {
                return (this.mFileName == "template");
            }
        }        

        public ViewData DefaultView
        {
            get
            {
                return this.defaultView;
            }
        }
    }    
}
