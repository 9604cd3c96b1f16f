using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Velvario.EnhancedCalendar.SharedModels.Models;
using ValdeTra.Support.Collections;
using ValdeTra.src.mpp;
using ValdeTra.src.mpp.Agile;
using ValdeTra.src.schedule.PDM;
using ValdeTra.src.support;
using ValdeTra.src.support.ProjectGoals;
using ValdeTra.src.support.RiskManagement;
using ValdeTra.src.support.TaskStatusMethod;
using ValdeTra.support.AiStatusReport;
using ValdeTra.support.CopyPasteCutDelete;
using ValdeTra.support.RestrictProjectEditing;
using ValdeTra.support.UserActivity;

namespace ValdeTra.Mpp
{
    public partial class MPPFile
    {
        /// <summary>
        /// English name given to the views the user creates from the Gantt Chart placeholders.
        /// </summary>
        public const string HPP_CUSTOM_VIEW_TAG = "HPP Custom View";

        /// <summary>
        /// Set when a file could not be opened; read and cleared by the statistics.
        /// </summary>
        public static bool ErrorOnOpen = false;

        /// <summary>
        /// The tasks inserted from a subproject get unique IDs shifted by 4194304 for each
        /// subproject before them, as Microsoft Project numbers inserted projects.
        /// </summary>
        internal int nSP_DelayStart = 0x400000;
        internal int nSP_DelayInc = 0x400000;
        internal int nSP_DelayCurrent = 0;

        private Lang m_lang;

        internal ArrayList m_allTasks = new ArrayList();
        internal ArrayList m_childTasks = new ArrayList();
        public SortedList allTasks = new SortedList();
        private ArrayList m_allResources = new ArrayList();
        private ArrayList m_allResourceAssignments = new ArrayList();
        private ArrayList m_calendars = new ArrayList();
        private ArrayList m_baseCalendars = new ArrayList();
        internal Dictionary<string, ViewData> m_views = new Dictionary<string, ViewData>();
        internal ArrayList m_tables = new ArrayList();
        internal ArrayList m_filters = new ArrayList();
        internal ArrayList m_groups = new ArrayList();

        internal int m_taskID = -1;
        internal int m_resourceID = 0;
        private int m_taskUniqueID = 0;
        private int m_resourceUniqueID = 0;
        private int m_calendarUniqueID = 0;
        private int m_assignmentUniqueID = 0;
        internal int ResourceMergeID = 0;

        internal MPXCalendar m_baseStandardCalendar;
        internal bool _useAlertPreviousResult = false;
        internal bool _MergeResources = false;

        /// <summary>
        /// Creates an empty project: the collections, settings and helpers every other constructor
        /// relies on. The file itself is read by process.
        /// </summary>
        public MPPFile()
        {
            this.IsSubProject = false;
            this.FormatVersion = 14;
            this.ApplicationName = "";
            this.ApplicationBuild = "";
            this.Global98 = new GlobalXml();
            this.undoManager = new UndoRedo(this);
            this.UserActivityHistory = new UserActivityHistory(this);
            this.RiskManagement = new RiskManagementSystem();
            this.Sprints = new Sprints(this);
            this.BoardColumns = new BoardColumns(this);
            this.ProjectTaskStatusMethod = new TaskStatusMethod();
            this.ProjectGoalsList = new ProjectGoals(this);
            this.RestrictionManager = new ProjectRestrictionManager(this);
            this.InitializeCustomGanttPlaceholders();
            this._MergeResources = MasterMergeResources;
        }

        public Lang Lang
        {
            get { return m_lang; }
            set
            {
                m_lang = value;
                if (value != null)
                {
                    Column_Titles = new ColumnTitles(value);
                }
            }
        }

        #region Collections

        public ArrayList AllTasks
        {
            get { return m_allTasks; }
        }

        public ArrayList AllResources
        {
            get { return m_allResources; }
        }

        public ArrayList AllResourceAssignments
        {
            get { return m_allResourceAssignments; }
        }

        /// <summary>
        /// Every calendar of the project: base calendars and resource calendars.
        /// </summary>
        public ArrayList Calendars
        {
            get { return m_calendars; }
        }

        public ArrayList BaseCalendars
        {
            get { return m_baseCalendars; }
            set { m_baseCalendars = value; }
        }

        public Dictionary<string, ViewData> Views
        {
            get { return m_views; }
            set { m_views = value; }
        }

        public ArrayList Tables
        {
            get { return m_tables; }
            set { m_tables = value; }
        }

        public ArrayList Filters
        {
            get { return m_filters; }
            set { m_filters = value; }
        }

        public ArrayList Groups
        {
            get { return m_groups; }
            set { m_groups = value; }
        }

        /// <summary>
        /// The views of this file while it is shown as a subproject inside a master file.
        /// </summary>
        public SortedDictionary<string, ViewData> subViews = new SortedDictionary<string, ViewData>();

        /// <summary>
        /// Resources of the master file and its subprojects merged by name.
        /// </summary>
        public Dictionary<string, Resource> AllResourcesMerged;

        public SortedList TasksUniqueIDs = new SortedList();
        public ValdeTra.Support.Collections.SortedList<int, Task> TasksIDs = new ValdeTra.Support.Collections.SortedList<int, Task>();
        public Hashtable AssignmentsByAssignID = new Hashtable();

        public SortedList Task_Custom_Fields = new SortedList();
        public SortedList Resource_Custom_Fields = new SortedList();
        public SortedList Task_Enterprise_Fields = new SortedList();
        public SortedList Task_Enterprise_Extra_Fields = new SortedList();
        public SortedList Resource_Enterprise_Extra_Fields = new SortedList();

        public SortedDictionary<int, ColumnTitle> ColumnsTask = new SortedDictionary<int, ColumnTitle>();
        public SortedDictionary<int, ColumnTitle> ColumnsResource = new SortedDictionary<int, ColumnTitle>();
        public ColumnTitles Column_Titles;

        /// <summary>
        /// The task columns a user can pick, in the order of their display text.
        /// </summary>
        public ColumnTitle[] ColumnsTaskTitle
        {
            get { return ShownTitles(ColumnsTask.Values); }
        }

        /// <summary>
        /// The resource columns a user can pick, in the order of their display text.
        /// </summary>
        public ColumnTitle[] ColumnsResourceTitle
        {
            get { return ShownTitles(ColumnsResource.Values); }
        }

        private static ColumnTitle[] ShownTitles(IEnumerable<ColumnTitle> titles)
        {
            ColumnTitle[] result = titles.Where(title => !title.IsNull).ToArray();
            Array.Sort(result);
            return result;
        }

        /// <summary>
        /// Tells this open file apart from every other one in the running application.
        /// </summary>
        public readonly Guid ID = Guid.NewGuid();

        public SortedList SubProjectsInfo = new SortedList();
        public Hashtable SubProjects = new Hashtable();
        public ArrayList ExternalTasks = new ArrayList();
        public SortedList ExternalLinkedTasks = new SortedList();
        public SortedList ResourcePoolColl = new SortedList();
        public ResourcePoolInfo ResourcePool;

        public List<MPXTaskSplit> BaselineTaskSplits = new List<MPXTaskSplit>();

        /// <summary>
        /// When each of the eleven baselines (Baseline, Baseline1 ... Baseline10) was last saved.
        /// </summary>
        public Dictionary<int, DateTime> BaselineLastSaveDate = Enumerable.Range(0, 11).ToDictionary(i => i, i => DateTime.MinValue);

        public ArrayList DefaultVisibleItems;
        public List<Task> PasteTasks = new List<Task>();
        public List<Resource> PasteResources = new List<Resource>();
        public ClipboardData clipboardData;

        public List<Report> CustomReports = new List<Report>();
        public SortedList Reports = new SortedList();
        public SortedList MPPFonts = new SortedList();
        public HashSet<int> TaskUpdateEditableTaskFields = new HashSet<int>();

        public List<CustomGanttPlaceholder> customGanttPlaceholders = new List<CustomGanttPlaceholder>();
        public Dictionary<ViewData, CustomGanttPlaceholder> UsedCustomGanttPlaceholders = new Dictionary<ViewData, CustomGanttPlaceholder>();

        /// <summary>
        /// Language keys of the standard views whose layout is written again on each save: those
        /// the writer rewrites (Gantt charts, sheets, calendar, timeline, team planner, usage views'
        /// tables) that the file holds.
        /// </summary>
        internal List<string> customViews => new[] { "kView_Gantt_Chart", "kView_Tracking_Gantt", "kView_Task_Sheet", "kView_Calendar", "kView_Timeline", "kView_Resource_Sheet", "kView_Team_Planner", "kView_Task_Usage", "kView_Resource_Usage" }
            .Where(key => Views.ContainsKey(Lang.ValueForKey(key))).ToList();

        #endregion

        #region Settings and helpers

        public Options Options;
        public OptionsViewDate OptionsViewDate;
        public DefaultSettings DefaultSettings = new DefaultSettings();
        public DateTimeSettings DateTimeSettings = new DateTimeSettings();
        public CurrencySettings CurrencySettings = new CurrencySettings();
        public NumberFormatInfo CurrencyFormat = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
        public MPPDatePattern DatePattern;
        public char Delimiter = ',';

        public OutlineCode Outline_Code = new OutlineCode();
        public WBSCode WBS_Code = new WBSCode();
        public ColumnRelationship ColumnRelationship => ColumnRelationship.Instance;
        public EnterpriseCustomFields ECF;
        internal GlobalXml Global98;

        public UndoRedo undoManager;
        public UserActivityHistory UserActivityHistory;
        public RiskManagementSystem RiskManagement;
        public Sprints Sprints;
        public BoardColumns BoardColumns;
        public AgileMethodologies AgileMethodology = AgileMethodologies.None;
        public TaskStatusMethod ProjectTaskStatusMethod;
        public ProjectGoals ProjectGoalsList;
        public AiStatusReportHistory AiStatusReportHistory;
        public ProjectRestrictionManager RestrictionManager;
        public src.support.Collections.ReportsCollection VisualReports = new src.support.Collections.ReportsCollection();
        public EnhancedCalendarDefinition EnhancedCalendarDefinition;
        public src.support.BubbleView.BubbleViewData BubbleViewData;
        public PageSetupTimescaleType PageSetupTimescaleType;

        public ViewData ActiveViewData;
        internal ViewData defaultView;

        internal TasksGraph PredecessorsTasksGraph;
        internal TasksGraph SuccessorsTasksGraph;

        internal static Func<string> GetSystemUsername => CrossPlatformMethods.GetSystemUsername;

        #endregion

        #region State

        /// <summary>
        /// The project summary task (unique ID 0).
        /// </summary>
        public Task ProjectTask;

        /// <summary>
        /// The task of the master file this file is shown under as a subproject.
        /// </summary>
        public Task ParentTask;

        public bool IsNewFile = false;
        public bool SearchSubfolders = true;
        public bool IsTPDFinishDateCalculated = false;
        public bool refresh = false;

        public bool AutoTaskID = true;
        public bool AutoTaskUniqueID = true;
        public bool AutoOutlineLevel = false;
        public bool AutoOutlineNumber = false;
        public bool AutoWBS = false;
        public bool AutoResourceID = true;
        public bool AutoResourceUniqueID = true;
        public bool AutoCalendarUniqueID = true;

        public bool MergeResources
        {
            get { return _MergeResources; }
            set { _MergeResources = value; }
        }

        public bool? PreviousResult = null;
        public UserAlert alert;
        public ShowWarningDelegate ShowWarning = (key, args) => { };
        public EventHandler OnInvalidateCalendarsCache;

        /// <summary>
        /// The top file of the master chain when this file is a subproject, else null.
        /// </summary>
        public MPPFile RootParentFile
        {
            get
            {
                if (ParentTask == null) return null;
                MPPFile result = this;
                while (result.ParentTask != null && result.ParentTask.ParentFile != null)
                {
                    result = result.ParentTask.ParentFile;
                }
                return result;
            }
        }

        internal int ChildTaskCount
        {
            get { return m_childTasks.Count; }
        }

        #endregion

        #region Counters

        /// <summary>
        /// The next task ID; ResetIDs starts the count again.
        /// </summary>
        public int TaskID
        {
            get { return ++m_taskID; }
        }

        public int ResourceID
        {
            get { return ++m_resourceID; }
        }

        /// <summary>
        /// The next unique ID above every unique ID in use.
        /// </summary>
        public int TaskUniqueID
        {
            get
            {
                foreach (Task t in m_allTasks)
                {
                    if (t.UniqueID > m_taskUniqueID) m_taskUniqueID = t.UniqueID;
                }
                return ++m_taskUniqueID;
            }
        }

        public int ResourceUniqueID
        {
            get
            {
                foreach (Resource r in m_allResources)
                {
                    if (r.UniqueID > m_resourceUniqueID) m_resourceUniqueID = r.UniqueID;
                }
                return ++m_resourceUniqueID;
            }
        }

        public int CalendarUniqueID
        {
            get
            {
                foreach (MPXCalendar c in m_calendars)
                {
                    if (c.UniqueID > m_calendarUniqueID) m_calendarUniqueID = c.UniqueID;
                }
                return ++m_calendarUniqueID;
            }
        }

        public int ResourceAssignmentUniqueID
        {
            get
            {
                foreach (ResourceAssignment ra in m_allResourceAssignments)
                {
                    if (ra.AssignmentUniqueID > m_assignmentUniqueID) m_assignmentUniqueID = ra.AssignmentUniqueID;
                }
                return ++m_assignmentUniqueID;
            }
        }

        #endregion

        #region Lookups

        public Task getTaskByUniqueID(int uniqueID)
        {
            foreach (Task t in m_allTasks)
            {
                if (t.UniqueID == uniqueID) return t;
            }
            return null;
        }

        public Task getTaskByID(int id)
        {
            foreach (Task t in m_allTasks)
            {
                if (t.ID == id) return t;
            }
            return null;
        }

        public Task GetTaskById(int id)
        {
            return getTaskByID(id);
        }

        public Resource getResourceByUniqueID(int uniqueID)
        {
            foreach (Resource r in m_allResources)
            {
                if (r.UniqueID == uniqueID) return r;
            }
            return null;
        }

        public Resource getResourceByID(int id)
        {
            foreach (Resource r in m_allResources)
            {
                if (r.ID == id) return r;
            }
            return null;
        }

        public ResourceAssignment getAssignmentByUniqueID(int uniqueID)
        {
            foreach (ResourceAssignment ra in m_allResourceAssignments)
            {
                if (ra.AssignmentUniqueID == uniqueID) return ra;
            }
            return null;
        }

        public MPXCalendar getBaseCalendar(string name)
        {
            foreach (MPXCalendar c in m_baseCalendars)
            {
                if (c.Name == name) return c;
            }
            return null;
        }

        public MPXCalendar getBaseCalendarByUniqueID(int uniqueID)
        {
            foreach (MPXCalendar c in m_baseCalendars)
            {
                if (c.UniqueID == uniqueID) return c;
            }
            return null;
        }

        /// <summary>
        /// A base or resource calendar of the project.
        /// </summary>
        public MPXCalendar getCalendarByUniqueID(int uniqueID)
        {
            foreach (MPXCalendar c in m_calendars)
            {
                if (c.UniqueID == uniqueID) return c;
            }
            return getBaseCalendarByUniqueID(uniqueID);
        }

        /// <summary>
        /// The calendar named in the project header, else the standard base calendar, else the
        /// first base calendar.
        /// </summary>
        public MPXCalendar GetProjectCalendar()
        {
            MPXCalendar result = getBaseCalendar(ProjectHeader.Calendar);
            if (result == null) result = getBaseCalendar(MPXCalendar.DEFAULT_BASE_CALENDAR_NAME);
            if (result == null && m_baseCalendars.Count > 0) result = (MPXCalendar)m_baseCalendars[0];
            return result;
        }

        public static Task[] ToArrayOfTasks(ArrayList tasks)
        {
            return tasks.Cast<Task>().ToArray();
        }

        #endregion

        #region Adding

        public Task addTask()
        {
            Task task = new Task(this, (Task)null);
            m_allTasks.Add(task);
            return task;
        }

        public Resource addResource()
        {
            Resource resource = new Resource(this);
            m_allResources.Add(resource);
            return resource;
        }

        public MPXCalendar addBaseCalendar()
        {
            MPXCalendar calendar = new MPXCalendar(this, -1);
            m_baseCalendars.Add(calendar);
            return calendar;
        }

        /// <summary>
        /// Removes a base calendar; the calendars built on it take the project calendar as their base.
        /// </summary>
        public void DeleteBaseCalendar(MPXCalendar calendar)
        {
            m_baseCalendars.Remove(calendar);
            m_calendars.Remove(calendar);
            MPXCalendar projectCalendar = GetProjectCalendar();
            foreach (MPXCalendar c in m_calendars)
            {
                if (!c.IsBaseCalendar && c.BaseCalendar == calendar) c.BaseCalendar = projectCalendar;
            }
        }

        /// <summary>
        /// A base calendar named Standard: Monday to Friday with the default hours.
        /// </summary>
        public MPXCalendar addDefaultBaseCalendar()
        {
            MPXCalendar calendar = addBaseCalendar();
            calendar.Name = MPXCalendar.DEFAULT_BASE_CALENDAR_NAME;
            calendar.addDefaultCalendarHours();
            return calendar;
        }

        public MPXCalendar addResourceCalendar(int baseCalendarID)
        {
            return new MPXCalendar(this, baseCalendarID);
        }

        /// <summary>
        /// A resource calendar taking every day and hour from its base calendar.
        /// </summary>
        public MPXCalendar addDefaultResourceCalendar(int baseCalendarID)
        {
            MPXCalendar calendar = addResourceCalendar(baseCalendarID);
            for (int day = 1; day <= 7; day++)
            {
                calendar.SetWorkingDay(day, MPXCalendar.DEFAULT);
            }
            return calendar;
        }

        /// <summary>
        /// Creates the own calendar of a work resource, on the project calendar, and adds it to
        /// the project.
        /// </summary>
        public MPXCalendar AddResourceCalendar(Resource resource)
        {
            MPXCalendar baseCalendar = GetProjectCalendar();
            MPXCalendar calendar = addDefaultResourceCalendar(baseCalendar != null ? baseCalendar.UniqueID : -1);
            calendar.UniqueID = CalendarUniqueID;
            calendar.ResourceID = resource.UniqueID;
            calendar.Name = resource.Name ?? string.Empty;
            m_calendars.Add(calendar);
            return calendar;
        }

        #endregion

        #region Scheduling

        /// <summary>
        /// Sets the dates again after the given tasks changed.
        /// </summary>
        public void SetDates(IEnumerable<Task> tasks, bool refreshData = true)
        {
            if (!tasks.Any()) return;
            PDM.SetDates(this, refreshData);
        }

        public void SetStartDate(DateTime start)
        {
            PDM.SetStartDate(this, start);
        }

        /// <summary>
        /// Builds again the precedence and successor graphs the link levels are read from.
        /// </summary>
        public void SetLinkLevel()
        {
            RefreshPredecessorsSuccessorsGraphs();
        }

        /// <summary>
        /// True when linking predecessor before successor closes a cycle: the predecessor is the
        /// successor itself, one of its summaries or subtasks, or follows it through the links. A
        /// task drives its successors and its subtasks, and through its summaries' finish their
        /// successors, not their other subtasks.
        /// </summary>
        public bool CheckForCicles(Task predecessor, Task successor)
        {
            HashSet<Task> visited = new HashSet<Task>();
            Stack<Task> stack = new Stack<Task>();
            stack.Push(successor);
            while (stack.Count > 0)
            {
                Task current = stack.Pop();
                if (current == predecessor || current.IsSubtaskOf(predecessor)) return true;
                if (!visited.Add(current)) continue;
                for (Task t = current; t != null; t = t.ParentTask)
                {
                    if (t.Successors == null) continue;
                    foreach (MPPRelation relation in t.Successors)
                    {
                        if (relation.RelTask != null) stack.Push(relation.RelTask);
                    }
                }
                foreach (Task child in current.ChildTasks)
                {
                    stack.Push(child);
                }
            }
            return false;
        }

        #endregion

        /// <summary>
        /// The language, global template and display settings of a new project.
        /// </summary>
        public void SetDefaults(Lang lang, MPPFile global)
        {
            this.Lang = lang;
            this.Global = global;
            this.OptionsViewDate = new OptionsViewDate(lang);
            this.DatePattern = new MPPDatePattern(lang);
            if (global != null)
            {
                this.Global98.Init(global, false);
            }
        }

        /// <summary>
        /// Makes a read file ready to show: numbering, outline and resource data, and with
        /// calculate a full schedule pass over it and its subprojects. A new file, read from a
        /// template, starts today at the default start time.
        /// </summary>
        public void Import(bool calculate)
        {
            if (this.IsNewFile)
            {
                this.ProjectHeader.StartDate = ValdeTra.src.util.DateUtil.AddDefaultStartOrEndTimeOfDay(this, DateTime.Today, false);
            }
            if (this.DatePattern == null)
            {
                this.DatePattern = new MPPDatePattern(this.Lang);
            }
            if (this.OptionsViewDate == null)
            {
                this.OptionsViewDate = new OptionsViewDate(this.Lang);
            }
            this.InitProject();
            this.IsImported = true;
            if (calculate)
            {
                this.CalculateAll();
            }
            else
            {
                this.reprocessResourceData();
            }
        }

        /// <summary>
        /// Titles of every task and resource column, with the names given to the custom fields.
        /// </summary>
        public void SetColumnsTitle()
        {
            if (Column_Titles == null) Column_Titles = new ColumnTitles(Lang);
            ColumnsTask.Clear();
            ColumnsResource.Clear();
            for (int id = 0; id < ColumnTitles.TASK_COLUMNS_KEYS.Length; id++)
            {
                if (ColumnTitles.TASK_COLUMNS_KEYS[id] == null) continue;
                ColumnsTask[id] = new ColumnTitle(Column_Titles, id, false, false, Task_Custom_Fields, Task_Enterprise_Extra_Fields, Task_Enterprise_Fields);
            }
            foreach (int id in Task_Enterprise_Extra_Fields.Keys.Cast<int>())
            {
                ColumnsTask[id] = new ColumnTitle(Column_Titles, id, false, false, Task_Custom_Fields, Task_Enterprise_Extra_Fields, Task_Enterprise_Fields);
            }
            for (int id = 0; id < ColumnTitles.RESOURCE_COLUMNS_KEYS.Length; id++)
            {
                if (ColumnTitles.RESOURCE_COLUMNS_KEYS[id] == null) continue;
                ColumnsResource[id] = new ColumnTitle(Column_Titles, id, true, false, Resource_Custom_Fields, Resource_Enterprise_Extra_Fields);
            }
            foreach (int id in Resource_Enterprise_Extra_Fields.Keys.Cast<int>())
            {
                ColumnsResource[id] = new ColumnTitle(Column_Titles, id, true, false, Resource_Custom_Fields, Resource_Enterprise_Extra_Fields);
            }
        }
    }
}
