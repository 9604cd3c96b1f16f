/*
 * Builds the JSON data for a bubble diagram of a project's tasks. Nested tasks become nested
 * bubbles, and they can optionally be regrouped by status, risk level, board column, criticality,
 * resource, progress or milestone. SetMppFile binds the file, loads the persisted BubbleViewData,
 * picks a filter, builds the groupings, and then either seeds defaults on first use or restores
 * the saved grouping. GetJsonData rebuilds the task list through the selected grouping, colours
 * each bubble from format rules and serializes everything together with a legend. Collapse state
 * is kept per grouping in collapseFlags, and some editing calls index it directly, so a grouping
 * must be selected first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.Mpp;
using ValdeTra.src.support.BubbleView;
using ValdeTra.src.mpp.Agile;
using AlveTra.BubbleView.Grouping;
using ValdeTra.src.support;
using Newtonsoft.Json;

namespace AlveTra.BubbleView
{
    public class SBubbleView
    {
        /// <summary>
        /// Keys shared by m_Data.GroupUniqueId, FormattingRules.ByGroup and collapseFlags. The
        /// summary key has no grouping object in m_Groups; it stands for m_Group being null.
        /// </summary>
        private const string SummaryGroupUniqueId = "SummaryGroup";
        private const string StatusGroupUniqueId = "StatusGroup";
        private const string CriticalGroupUniqueId = "CriticalGroup";
        private const string ProgressGroupUniqueId = "ProgressGroup";
        private const string MilestonesGroupUniqueId = "MilestonesGroup";
        private const string RiskGroupUniqueId = "RiskGroup";
        private const string BoardStatusGroupUniqueId = "BoardStatusGroup";
        private const string ResourcesGroupUniqueId = "ResourcesGroup";

        /// <summary>
        /// Assigned only by SetMppFile. Almost every method dereferences it, so SetMppFile must run
        /// before any of them.
        /// </summary>
        private MPPFile m_MppFile;

        public ViewData ViewData { get; private set; }

        /// <summary>
        /// The constructor creates a placeholder. SetMppFile replaces it with the file's own
        /// BubbleViewData, so the chosen grouping and formatting rules are stored with the file.
        /// </summary>
        private BubbleViewData m_Data = null;
        /// <summary>
        /// Sent to the client as PlayFirstView. It starts from the loaded IsFirstTime flag and is
        /// cleared by AfterInitialize.
        /// </summary>
        private bool m_PlayFirstView = true;

        /// <summary>
        /// InitGroups fills this in a fixed order: status, risk, agile, critical, resources,
        /// progress, milestones. Rebuilding the risk, agile or resources grouping moves that
        /// grouping to the end of the list.
        /// </summary>
        private readonly List<AbstractGrouping> m_Groups = new List<AbstractGrouping>();
        /// <summary>
        /// Null means the summary view: the plain outline with no regrouping.
        /// </summary>
        private AbstractGrouping m_Group = null;
        /// <summary>
        /// These three are kept so that a rebuild can remove the previous instance from m_Groups
        /// before adding the new one.
        /// </summary>
        private AbstractGrouping m_RiskGrouping = null;
        private AbstractGrouping m_AgileGrouping = null;
        private AbstractGrouping m_ResourcesGrouping = null;
        private string m_GroupName = "";

        /// <summary>
        /// Bubbles for the current grouping, rebuilt by RefreshTasksList. After a refresh the list
        /// holds at least the project task.
        /// </summary>
        private readonly List<Task> m_Tasks = new List<Task>();

        /// <summary>
        /// Maps a grouping unique id to a map from task UniqueID to collapsed state. A missing
        /// grouping or task reads as collapsed in IsBubbleCollapsed.
        /// </summary>
        private Dictionary<string, Dictionary<int, bool>> collapseFlags = new Dictionary<string, Dictionary<int, bool>>();

        /// <summary>
        /// Fallback colours for group bubbles that no rule coloured. Each entry pairs a background
        /// with a text colour chosen to stay readable on it. GetJsonData walks the pool in steps of
        /// three.
        /// </summary>
        private static BubbleColors[] ColorsPool =
        {
            new BubbleColors("#0078d4", "#FFFFFF"),
            new BubbleColors("#ffdd32", "#000000"),
            new BubbleColors("#f5bb00", "#000000"),
            new BubbleColors("#ec9f05", "#000000"),
            new BubbleColors("#bbdef0", "#000000"),
            new BubbleColors("#00c3d4", "#FFFFFF"),
            new BubbleColors("#7fb7be", "#FFFFFF"),
            new BubbleColors("#2d728f", "#FFFFFF"),
            new BubbleColors("#9dbbae", "#000000"),
            new BubbleColors("#70ae6e", "#FFFFFF"),
            new BubbleColors("#06a77d", "#FFFFFF"),
            new BubbleColors("#297373", "#FFFFFF"),
            new BubbleColors("#d5d6aa", "#000000"),
            new BubbleColors("#8ea604", "#FFFFFF"),
            new BubbleColors("#9d69a3", "#FFFFFF"),
            new BubbleColors("#8f2d56", "#FFFFFF")
        };

        /// <summary>
        /// Fills in the view metadata and placeholder data so the object exists before a file is
        /// bound. m_MppFile stays null until SetMppFile.
        /// </summary>
        public SBubbleView()
        {
            ViewData = new ViewData();
            ViewData.ItemsType = ClassType.Tasks;
            ViewData.Name = "Bubble View";
            ViewData.EnglishName = "Bubble View";
            ViewData.ScreenType = ScreenTypes.BubbleView;
            m_Data = new BubbleViewData()
            {
                FormattingRules = new FormattingRules(),
                CollapsedFlags = new Dictionary<int, bool>()
            };
        }

        /// <summary>
        /// After this call, later JSON no longer asks the client to play the first-view animation.
        /// </summary>
        public void AfterInitialize()
        {
            m_PlayFirstView = false;
        }

        #region Formatting rules initialization

        /// <summary>
        /// Appends a rule to the named grouping's list and creates the list on first use. Order
        /// matters: GetTaskData lets a later matching rule overwrite an earlier one.
        /// </summary>
        private void AddGroupFormatRule(string groupUniqueId, FormatRule rule)
        {
            List<FormatRule> list = null;

            if (!m_Data.FormattingRules.ByGroup.TryGetValue(groupUniqueId, out list))
            {
                list = new List<FormatRule>();
                m_Data.FormattingRules.ByGroup.Add(groupUniqueId, list);
            }

            list.Add(rule);
        }

        /// <summary>
        /// Seeds the default colour rules for each grouping. It runs only on the first-time path of
        /// SetMppFile, after m_MppFile is set, because the rule values come from the file's
        /// language strings and risk settings. Rules are appended, not replaced.
        /// </summary>
        private void InitDefaultGroupFormats()
        {
            // In the summary view, critical tasks are drawn red. Value1 holds the yes string from
            // the file's Lang.
            AddGroupFormatRule(SummaryGroupUniqueId, new FormatRule()
            {
                BackgroundColor = "#ff0000",
                TextColor = "#ffffff",
                Field = Column.TASK_CRITICAL,
                Test = (int)TestType.is_equal,
                Value1 = m_MppFile.Lang.ValueForKey("kBool_yes")
            });
            // The three risk rules below index entries 0, 1 and 2, so at least three default risk
            // levels are needed here.
            string[] defaultRiskLevels = m_MppFile.RiskManagement.GetDefaultRiskLevels();

            AddGroupFormatRule(RiskGroupUniqueId, new FormatRule()
            {
                Field = m_MppFile.RiskManagement.RiskFieldId,
                Test = (int)TestType.is_equal,
                Value1 = defaultRiskLevels[0],
                BackgroundColor = "#ffdd32",
                TextColor = "#000000"
            });
            AddGroupFormatRule(RiskGroupUniqueId, new FormatRule()
            {
                Field = m_MppFile.RiskManagement.RiskFieldId,
                Test = (int)TestType.is_equal,
                Value1 = defaultRiskLevels[1],
                BackgroundColor = "#ffa432",
                TextColor = "#000000"
            });
            AddGroupFormatRule(RiskGroupUniqueId, new FormatRule()
            {
                Field = m_MppFile.RiskManagement.RiskFieldId,
                Test = (int)TestType.is_equal,
                Value1 = defaultRiskLevels[2],
                BackgroundColor = "#c5303f",
                TextColor = "#FFFFFF"
            });

            // One rule per task status, using the same localized status names that name the status
            // groups in AddStatusGrouping.
            AddGroupFormatRule(StatusGroupUniqueId, new FormatRule()
            {
                Field = Column.TASK_STATUS,
                Test = (int)TestType.is_equal,
                Value1 = m_MppFile.Lang.ValueForKey("kTaskStatus_Complete"),
                BackgroundColor = "#31752f",
                TextColor = "#000000"
            });
            AddGroupFormatRule(StatusGroupUniqueId, new FormatRule()
            {
                Field = Column.TASK_STATUS,
                Test = (int)TestType.is_equal,
                Value1 = m_MppFile.Lang.ValueForKey("kTaskStatus_OnSchedule"),
                BackgroundColor = "#53c750",
                TextColor = "#FFFFFF"
            });
            AddGroupFormatRule(StatusGroupUniqueId, new FormatRule()
            {
                Field = Column.TASK_STATUS,
                Test = (int)TestType.is_equal,
                Value1 = m_MppFile.Lang.ValueForKey("kTaskStatus_Late"),
                BackgroundColor = "#c5303f",
                TextColor = "#FFFFFF"
            });

            AddGroupFormatRule(StatusGroupUniqueId, new FormatRule()
            {
                Field = Column.TASK_STATUS,
                Test = (int)TestType.is_equal,
                Value1 = m_MppFile.Lang.ValueForKey("kTaskStatus_FutureTask"),
                BackgroundColor = "#0078d4",
                TextColor = "#FFFFFF"
            });

            // Not started and backlog share one colour; next up, in progress and done each have
            // their own.
            AddGroupFormatRule(BoardStatusGroupUniqueId, new FormatRule()
            {
                Field = Column.TASK_BOARD_STATUS,
                Test = (int)TestType.is_equal,
                Value1 = m_MppFile.Lang.ValueForKey("kAgileNotStarted"),
                BackgroundColor = "#f5bb00",
                TextColor = "#000000"
            });

            AddGroupFormatRule(BoardStatusGroupUniqueId, new FormatRule()
            {
                Field = Column.TASK_BOARD_STATUS,
                Test = (int)TestType.is_equal,
                Value1 = m_MppFile.Lang.ValueForKey("kAgileBacklog"),
                BackgroundColor = "#f5bb00",
                TextColor = "#000000"
            });

            AddGroupFormatRule(BoardStatusGroupUniqueId, new FormatRule()
            {
                Field = Column.TASK_BOARD_STATUS,
                Test = (int)TestType.is_equal,
                Value1 = m_MppFile.Lang.ValueForKey("kAgileNextUp"),
                BackgroundColor = "#0078d4",
                TextColor = "#FFFFFF"
            });

            AddGroupFormatRule(BoardStatusGroupUniqueId, new FormatRule()
            {
                Field = Column.TASK_BOARD_STATUS,
                Test = (int)TestType.is_equal,
                Value1 = m_MppFile.Lang.ValueForKey("kAgileInProgress"),
                BackgroundColor = "#53c750",
                TextColor = "#FFFFFF"
            });

            AddGroupFormatRule(BoardStatusGroupUniqueId, new FormatRule()
            {
                Field = Column.TASK_BOARD_STATUS,
                Test = (int)TestType.is_equal,
                Value1 = m_MppFile.Lang.ValueForKey("kAgileDone"),
                BackgroundColor = "#31752f",
                TextColor = "#000000"
            });


            // Critical and non-critical tasks are told apart by comparing the critical field with
            // the yes and no strings.
            AddGroupFormatRule(CriticalGroupUniqueId, new FormatRule()
            {
                Field = Column.TASK_CRITICAL,
                Test = (int)TestType.is_equal,
                Value1 = m_MppFile.Lang.ValueForKey("kBool_yes"),
                BackgroundColor = "#c5303f",
                TextColor = "#FFFFFF"
            });
            AddGroupFormatRule(CriticalGroupUniqueId, new FormatRule()
            {
                Field = Column.TASK_CRITICAL,
                Test = (int)TestType.is_equal,
                Value1 = m_MppFile.Lang.ValueForKey("kBool_no"),
                BackgroundColor = "#ec9f05",
                TextColor = "#000000"
            });

            // Three rules cover the progress range: exactly 0, between 1 and 99, and exactly 100.
            // These are the values AddProgressGrouping writes onto its group tasks, so each
            // progress group bubble matches one rule.
            AddGroupFormatRule(ProgressGroupUniqueId, new FormatRule()
            {
                Field = Column.TASK_PERCENT_COMPLETE,
                Test = (int)TestType.is_equal,
                Value1 = "0",
                BackgroundColor = "#0078d4",
                TextColor = "#FFFFFF",
            });
            AddGroupFormatRule(ProgressGroupUniqueId, new FormatRule()
            {
                Field = Column.TASK_PERCENT_COMPLETE,
                Test = (int)TestType.is_between,
                Value1 = "1",
                Value2 = "99",
                BackgroundColor = "#53c750",
                TextColor = "#FFFFFF"
            });
            AddGroupFormatRule(ProgressGroupUniqueId, new FormatRule()
            {
                Field = Column.TASK_PERCENT_COMPLETE,
                Test = (int)TestType.is_equal,
                Value1 = "100",
                BackgroundColor = "#31752f",
                TextColor = "#000000",
                BorderColor = "#000000",
            });
        }

        #endregion Formatting rules initialization

        /// <summary>
        /// Binding the same file again returns at once, so selection and collapse state survive
        /// repeated calls. The later steps depend on their order: data, filter and ViewData
        /// grouping first, then InitGroups, then the first-time or restore branch, which may
        /// refresh the task list.
        /// </summary>
        public void SetMppFile(MPPFile mppFile)
        {
            if (mppFile == m_MppFile)
                return;
            m_MppFile = mppFile;
            m_Data = m_MppFile.BubbleViewData;
            m_PlayFirstView = m_Data.IsFirstTime;

            ViewData.SetRel(mppFile);

            // The filter is chosen in this order: the saved filter name, else a filter whose Name
            // is "All Tasks", else the one whose EnglishName is "All Tasks". The last case covers
            // files whose filter names are localized.
            var filterName = string.IsNullOrEmpty(m_Data.FilterName) ? "All Tasks" : m_Data.FilterName;
            var selectedFilter = (Filter)m_MppFile.Filters.FirstOrDefault(a => ((Filter)a).Name == filterName);
            if (selectedFilter == null)
            {
                selectedFilter = (Filter)m_MppFile.Filters.FirstOrDefault(a => ((Filter)a).EnglishName == "All Tasks");
            }
            ViewData.FilterName = selectedFilter.Name;
            ViewData.Filter = selectedFilter;

            // ViewData is put on the file's no-group group. Regrouping here is done by this
            // class's own groupings in RefreshTasksList, not by ViewData.
            var selectedGroup = (ValdeTra.Mpp.Group)m_MppFile.Groups.FirstOrDefault(a => ((ValdeTra.Mpp.Group)a).IsNoGroup);
            ViewData.GroupName = selectedGroup.Name;
            ViewData.Group = selectedGroup;
            // InitGroups reads language strings, risk settings, board columns and resources from
            // m_MppFile, so it must follow the assignment above.
            InitGroups();

            ViewData.Fill(m_MppFile, "Bubble View");

            if (!m_Data.IsFirstTime)
            {
                m_PlayFirstView = false;
            }

            // First-time path. The flag is cleared so the next load takes the restore path. The
            // status grouping is preferred and summary is the fallback. ShowOutlineLevel(0) then
            // creates this grouping's collapse entry and marks every summary collapsed, because
            // every outline level is at least 0.
            if (m_Data.IsFirstTime)
            {
                m_Data.IsFirstTime = false;

                // m_GroupName gets the summary text here even when the status grouping is selected
                // below.
                m_GroupName = m_MppFile.Lang.ValueForKey("kBubbleView_Group_Summary");
                m_Group = m_Groups.FirstOrDefault(g => g.UniqueId == SBubbleView.StatusGroupUniqueId);

                if (m_Group == null)
                {
                    m_GroupName = m_MppFile.Lang.ValueForKey("kBubbleView_Group_Summary");
                    m_Data.GroupUniqueId = SBubbleView.SummaryGroupUniqueId;
                }
                else
                {
                    m_Data.GroupUniqueId = m_Group.UniqueId;
                }
                RefreshTasksList();
                ShowOutlineLevel(0);

                InitDefaultGroupFormats();
            }
            else
            {
                // Restore path. A saved id that matches no grouping falls back to summary. The
                // summary id itself also lands there, since it has no entry in m_Groups.
                var g = m_Groups.FirstOrDefault(b => b.UniqueId == m_Data.GroupUniqueId);

                if (g == null)
                {
                    SwitchToGroup(SBubbleView.SummaryGroupUniqueId);
                }
                else
                {
                    SwitchToGroup(g.UniqueId);
                }
            }
        }

        /// <summary>
        /// Rebuilds every grouping from the current file and drops the current selection. The
        /// caller selects a grouping again afterwards, as SetMppFile does.
        /// </summary>
        private void InitGroups()
        {
            m_Groups.Clear();
            m_Group = null;

            AddStatusGrouping();
            AddRiskGrouping();
            AddAgileGrouping();
            AddCriticalGrouping();
            AddResourcesGrouping();
            AddProgressGrouping();
            AddMilestonesGrouping();
        }

        /// <summary>
        /// The summary id clears m_Group. Any other id must match a grouping in m_Groups, because
        /// m_Group.UniqueId is read without a null check. A collapse entry is created only if none
        /// exists, so a grouping's collapse state survives switching away and back.
        /// </summary>
        public void SwitchToGroup(string groupUniqueId)
        {
            var group = m_Groups.FirstOrDefault(g => g.UniqueId == groupUniqueId);
            m_GroupName = group?.Name ?? m_MppFile.Lang.ValueForKey("kBubbleView_Group_Summary");
            if (groupUniqueId == SBubbleView.SummaryGroupUniqueId)
            {
                m_Group = null;
                m_Data.GroupUniqueId = SBubbleView.SummaryGroupUniqueId;
            }
            else
            {
                m_Group = group;
                m_Data.GroupUniqueId = m_Group.UniqueId;
            }
            RefreshTasksList();
            if (!collapseFlags.ContainsKey(groupUniqueId))
            {
                collapseFlags.Add(groupUniqueId, new Dictionary<int, bool>());
            }
        }

        private string GetGroupUniqueId()
        {
            return m_Group == null ? SummaryGroupUniqueId : m_Group.UniqueId;
        }

        /// <summary>
        /// Falls back to collapsed in two cases: the current grouping has no collapse map, or the
        /// task has no entry in it. For example, a bubble never toggled by SetCollapsed or
        /// ShowOutlineLevel is reported as collapsed.
        /// </summary>
        private bool IsBubbleCollapsed(Task task)
        {
            Dictionary<int, bool> collapseFlag = null;
            var g = GetGroupUniqueId();
            if (!collapseFlags.TryGetValue(g, out collapseFlag))
            {
                return true;
            }
            if (!collapseFlag.ContainsKey(task.UniqueID))
            {
                return true;
            }
            return collapseFlag[task.UniqueID];
        }

        /// <summary>
        /// Replaces the current grouping's collapse state using the tasks in m_Tasks, so
        /// RefreshTasksList must have run for that grouping. Only summary tasks get an entry; other
        /// tasks fall back to the collapsed default.
        /// </summary>
        public void ShowOutlineLevel(int outlineLevel)
        {
            Dictionary<int, bool> collapseFlag = null;
            var g = GetGroupUniqueId();
            if (!collapseFlags.TryGetValue(g, out collapseFlag))
            {
                collapseFlag = new Dictionary<int, bool>();
                collapseFlags.Add(g, collapseFlag);
            }
            collapseFlag.Clear();

            foreach (Task task in m_Tasks)
            {

                if (!task.Summary)
                {
                    continue;
                }

                // A summary is expanded when its outline level is below outlineLevel, and
                // collapsed otherwise. With outlineLevel 2, level-1 summaries are expanded and
                // summaries at level 2 or deeper are collapsed.
                bool flag = true;
                if (task.OutlineLevel < outlineLevel)
                {
                    flag = false;
                }
                if (task.OutlineLevel >= outlineLevel)
                {
                    flag = true;
                }
                if (!collapseFlag.ContainsKey(task.UniqueID))
                {
                    collapseFlag.Add(task.UniqueID, flag);
                }
                else
                {
                    collapseFlag[task.UniqueID] = flag;
                }
            }
        }

        #region Task Modification Operations

        /// <summary>
        /// Appends new task after last one
        /// </summary>
        public Task AddTask()
        {
            Task task = null;

            // The new task goes after the last visible task, or at index 0 when nothing is
            // visible.
            var visibleTasks = ViewData.GetVisibleTasks().ToList();
            if (visibleTasks.Count == 0)
            {
                task = ViewData.InsertTask(0);
            }
            else
            {
                task = ViewData.InsertTask(visibleTasks.Last());
            }
            // new task is a subtask of root task

            task.SetField(Column.TASK_NAME, "<New Task>");
            // Outline level 1 puts the task at the top of the outline. ViewData is then refilled
            // so the new task appears in its lists.
            task.SetField(Column.TASK_OUTLINE_LEVEL, "1");
            ViewData.Fill(m_MppFile, "Bubble View");

            return task;
        }

        public bool LinkBubbles(int subtaskUniqueId, int parentTaskUniqueId)
        {
            var subTask = m_MppFile.getTaskByUniqueID(subtaskUniqueId);
            var parentTask = m_MppFile.getTaskByUniqueID(parentTaskUniqueId);

            Task lastSubTask = null;

            if (!parentTask.Summary)
            {
                lastSubTask = parentTask;
            }
            else
            {
                // The subtask is moved after the parent's last visible descendant (a collapsed
                // summary stands for its hidden subtasks), or after the parent itself if it has no
                // children yet. The outline level is then set to one below the parent.
                // ChildTasks.Last() throws if a summary has no children.
                lastSubTask = LastShownTaskOfBranch(parentTask.ChildTasks.Last());
            }

            // move in order to make it a subtask
            MoveTaskAfter(subTask, lastSubTask);

            // then promote to a rango compatible with parent task
            subTask.SetField(Column.TASK_OUTLINE_LEVEL, (parentTask.OutlineLevel + 1).ToString());
            // Refilling ViewData makes the visible order and parent links reflect both the move
            // and the new outline level.
            ViewData.Fill(m_MppFile, "Bubble View");

            return false;
        }

        /// <summary>
        /// The last task shown in the branch of the given task; a collapsed summary stands for its
        /// hidden subtasks.
        /// </summary>
        private static Task LastShownTaskOfBranch(Task task)
        {
            // Walks down through last children while the task is an expanded summary that has
            // children. Example: A (expanded) has last child B, a collapsed summary; the result is
            // B, which stands for B's hidden subtasks.
            while (task.Summary.Bool && !task.Collapsed && task.ChildTasks.Any())
                task = task.ChildTasks.Last();
            return task;
        }

        /// <summary>
        /// The source index is found by reference in the visible list and the destination by
        /// UniqueID. Both tasks are expected to be in ViewData's visible list.
        /// </summary>
        private void MoveTaskAfter(Task task, Task lastTask)
        {
            var visibleTasks = ViewData.GetVisibleTasks();
            int originalIndex = visibleTasks.IndexOf(task);
            IList<int> visibleTasksIds = visibleTasks.Select(t => t.UniqueID).ToList();
            int destIndex = visibleTasksIds.IndexOf(lastTask.UniqueID);
            ViewData.MoveTask(originalIndex, destIndex);
        }

        public void UnlinkBubble(int taskUniqueId)
        {
            var subTask = m_MppFile.getTaskByUniqueID(taskUniqueId);

            // move it after the last task of its top level branch, so following siblings keep their parent
            Task topTask = subTask;
            // Climbs to the top-level ancestor. A task whose parent is the project summary
            // (UniqueID 0), or which has no parent, counts as top level.
            while (topTask.ParentTask != null && topTask.ParentTask.UniqueID != 0)
                topTask = topTask.ParentTask;
            Task lastTask = LastShownTaskOfBranch(topTask);
            Task t = lastTask;
            // Checks whether the branch's last shown task is subTask itself or lies inside
            // subTask's subtree. In that case subTask already ends the branch and is not moved.
            // Example: top task T with children S1 and S2. Unlinking S1 moves it after S2, so S2
            // stays under T. Unlinking S2 leaves it in place.
            while (t != null && t != subTask)
                t = t.ParentTask;
            if (t == null)
                MoveTaskAfter(subTask, lastTask);

            // promote it in outline structure in order to put it in rango 1
            subTask.SetField(Column.TASK_OUTLINE_LEVEL, "1");
            ViewData.Fill(m_MppFile, "Bubble View");
        }

        public void DeleteBubble(int taskUniqueId)
        {
            var subTask = m_MppFile.getTaskByUniqueID(taskUniqueId);

            // The current grouping's collapse map is indexed directly, so it must already exist,
            // as it does after SwitchToGroup or ShowOutlineLevel. Removing the entry keeps no
            // collapse state for the deleted task.
            var c = collapseFlags[GetGroupUniqueId()];
            if (c.ContainsKey(subTask.UniqueID))
            {
                c.Remove(subTask.UniqueID);
            }

            ViewData.DeleteTask(subTask);
            ViewData.Fill(m_MppFile, "Bubble View");
        }

        public void SetCollapsed(int taskUniqueId, bool collapsed)
        {
            // Same precondition as DeleteBubble: the current grouping must have a collapse map.
            // Otherwise the indexer throws. The call adds or overwrites the flag.
            Dictionary<int, bool> c = collapseFlags[GetGroupUniqueId()];
            if (!c.ContainsKey(taskUniqueId))
            {
                c.Add(taskUniqueId, collapsed);
            }
            else
            {
                c[taskUniqueId] = collapsed;
            }
        }

        #endregion Task Modification Operations

        /// <summary>
        /// Serialized as JsonData.ViewLegend. Each item is a colour swatch with its label.
        /// </summary>
        public class ViewLegendData
        {
            public bool Collapsed = false;
            public ViewLegendItem[] Items = new ViewLegendItem[0];
            public class ViewLegendItem
            {
                public string BubbleBackgroundColor;
                public string BubbleBorderColor;
                public string Text;
            }
        }

        /// <summary>
        /// The summary view gets one default item. A grouped view gets one item per coloured group
        /// bubble, with the border set to the background. Rules are listed next: the grouping's own
        /// rules, then general rules. Rules on the grouped field, or on the risk field under risk
        /// grouping, are left out because the group bubbles already show those colours. GetJsonData
        /// passes bubbles after pool colours are assigned.
        /// </summary>
        public ViewLegendData GetViewLegendData(BubbleData[] bubbles)
        {
            List<ViewLegendData.ViewLegendItem> items = new List<ViewLegendData.ViewLegendItem>();
            bool defaultGrouping = m_Group == null;

            if(m_Group == null)
            {               
                ViewLegendData.ViewLegendItem item = new ViewLegendData.ViewLegendItem()
                {
                    BubbleBackgroundColor = "#0078d4",
                    BubbleBorderColor = null,
                    Text = m_MppFile.Lang.ValueForKey("kDefault")
                };
                items.Add(item);
            }
            else
            {
                foreach (var b in bubbles.Where(b => b.IsGroup))
                {
                    if (!b.HasCustomColors)
                        continue;
                    ViewLegendData.ViewLegendItem item = new ViewLegendData.ViewLegendItem()
                    {
                        BubbleBackgroundColor = b.CustomColors.Background,
                        BubbleBorderColor = b.CustomColors.Background,
                        Text = b.Name
                    };
                    items.Add(item);                    
                }
            }            

            // add formatting rules by group
            string groupUniqueId = m_Group != null ? m_Group.UniqueId : SBubbleView.SummaryGroupUniqueId;
            List<FormatRule> rulesByGroup = null;
            // Only the current grouping's rules are listed here, the same set GetFormatRules
            // reads.
            if (m_Data.FormattingRules.ByGroup.TryGetValue(groupUniqueId, out rulesByGroup))
            {
                foreach (var rule in rulesByGroup)
                {
                    // formatting rules applied to fields used in groups are not displayed
                    if (!defaultGrouping && (rule.Field == m_Group.Field || m_Group.IsRiskGrouping && rule.Field == m_MppFile.RiskManagement.RiskFieldId))
                        continue;

                    items.Add(new ViewLegendData.ViewLegendItem()
                    {
                        BubbleBackgroundColor = rule.BackgroundColor,
                        BubbleBorderColor = null,
                        Text = rule.ToViewLegendText(m_MppFile)
                    });
                }
            }           

            // add general formatting rules
            foreach (var rule in m_Data.FormattingRules.General)
            {
                // formatting rules applied to general risk field are not displayed when grouped by risk
                if (!defaultGrouping && (m_Group.IsRiskGrouping && rule.Field == m_MppFile.RiskManagement.RiskFieldId))
                    continue;
                items.Add(new ViewLegendData.ViewLegendItem()
                {
                    BubbleBackgroundColor = rule.BackgroundColor,
                    BubbleBorderColor = null,
                    Text = rule.ToViewLegendText(m_MppFile)
                });
            }

            return new ViewLegendData()
            {
                Collapsed = false,
                Items = items.ToArray()
            };
        }

        /// <summary>
        /// Builds the ordered rule list that GetTaskData evaluates. Since the last match wins
        /// there, later rules take priority. The order is: grouping rules on the grouped field,
        /// then the grouping's other rules, then the general rules. For example, a general rule
        /// overrides a status rule for the same task.
        /// </summary>
        private FormatRule[] GetFormatRules()
        {
            LinkedList<FormatRule> allRules = new LinkedList<FormatRule>();
            bool defaultGrouping = m_Group == null;

            string groupUniqueId = m_Group == null ? SummaryGroupUniqueId : m_Group.UniqueId;
            var selectedRules = m_Data.FormattingRules.ByGroup.ContainsKey(groupUniqueId) ? m_Data.FormattingRules.ByGroup[groupUniqueId] : null;

            if (selectedRules != null)
            {
                if (defaultGrouping)
                {
                    foreach (var item in selectedRules)
                    {
                        allRules.AddLast(item);
                    }
                }
                else
                {
                    // Both queries keep the list order, so within each part the rules keep the
                    // order they were added or set in.
                    var sameFieldRules = selectedRules.Where(rule => rule.Field == m_Group.Field);
                    var otherFieldRules = selectedRules.Where(rule => rule.Field != m_Group.Field);

                    foreach (var item in sameFieldRules)
                    {
                        allRules.AddLast(item);
                    }

                    foreach (var item in otherFieldRules)
                    {
                        allRules.AddLast(item);
                    }
                }
            }

            // General rules apply in every grouping except the one case skipped below.
            foreach (var rule in m_Data.FormattingRules.General)
            {
                // discard formatting applied to risk general field when already grouped by risk
                if (!defaultGrouping && (m_Group.IsRiskGrouping && rule.Field == m_MppFile.RiskManagement.RiskFieldId))
                    continue;
                allRules.AddLast(rule);
            }

            return allRules.ToArray();
        }

        private int GetSubtasksCount(Task task)
        {
            // Non-summary tasks report 0. For a summary, each direct child counts once, whether or
            // not it is itself a summary; deeper descendants are not counted.
            if (!task.Summary.Bool) return 0;

            int count = 0;
            var childTasks = task.ChildTasks;
            foreach (var item in childTasks)
            {
                if (item.Summary)
                {
                    count++;
                }
                else
                {
                    count++;
                }
            }
            return count;
        }

        public BubbleData GetTaskData(Task task)
        {
            float durationInDays = 0;
            var cal = task.GetCalendar();
            // Summaries with a non-negative UniqueID and group tasks use Start and Finish. All
            // other tasks use ScheduledStart and ScheduledFinish. In each case the calendar's
            // Duration value is stored as returned.
            if (task.Summary.Bool && task.UniqueID >= 0)
            {
                durationInDays = (float)cal.getDurationInMinutes(task.Start, task.Finish).Duration;
            }
            else if (task.IsGroup)
            {
                durationInDays = (float)cal.getDurationInMinutes(task.Start, task.Finish).Duration;
            }
            else
            {
                durationInDays = (float)cal.getDurationInMinutes(task.ScheduledStart, task.ScheduledFinish).Duration;
            }

            BubbleColors customColors = null;

            // Each rule is tested in GetFormatRules order, and a match overwrites customColors, so
            // the last matching rule decides the colours. When no rule matches, customColors stays
            // null.
            bool defaultGrouping = m_Group == null;
            bool isRiskGrouping = !defaultGrouping && m_Group.IsRiskGrouping;
            int field = defaultGrouping ? -1 : m_Group.Field;
            var rules = GetFormatRules();
            foreach (var rule in rules)
            {
                // In a grouped view, group bubbles only take colours from rules on the grouped
                // field.
                if (!defaultGrouping && task.IsGroup)
                {
                    if (rule.Field != field)
                        continue;
                }
                // This branch applies only when the risk grouping's field id is -1. Group bubbles
                // are then matched by comparing their name with the rule's Value1, and Matches is
                // never called for such rules.
                if (isRiskGrouping && field == -1 && rule.Field == -1 && task.IsGroup)
                {
                    if (task.Name == rule.Value1)
                    {
                        customColors = new BubbleColors()
                        {
                            Background = rule.BackgroundColor,
                            Text = rule.TextColor
                        };
                    }
                    continue;
                }
                // Rules whose field is -1 are skipped for every other task.
                if (rule.Field == -1)
                    continue;
                if (rule.Matches(task))
                {
                    customColors = new BubbleColors()
                    {
                        Background = rule.BackgroundColor,
                        Text = rule.TextColor
                    };
                }
            }

            // In the summary view every bubble without a matching rule ends up with the default
            // blue and white colours. In grouped views, unmatched bubbles keep null here, and
            // GetJsonData later gives group bubbles pool colours.
            if (defaultGrouping && customColors == null)
            {
                // apply default format            
                if (task.ParentTask == null || task.ParentTask.UniqueID == 0)
                {
                    customColors = new BubbleColors()
                    {
                        Background = "#0078d4",
                        Text = "#FFFFFF"
                    };
                }
            }

            if (defaultGrouping && customColors == null)
            {
                // apply default format                           
                customColors = new BubbleColors()
                {
                    Background = "#0078d4",
                    Text = "#FFFFFF"
                };
            }

            string name = task.Name;

            // Read from the current grouping's collapse map, with collapsed as the default.
            bool collapsed = IsBubbleCollapsed(task);

            // BubbleId comes from the task GUID. ParentBubbleId is the GUID of the parent in this
            // view, or "no-parent", and GetJsonData counts children by matching it.
            BubbleData data = new BubbleData()
            {
                BubbleId = task.GUID.ToString(),
                TaskId = task.ID,
                UniqueId = task.UniqueID,
                ParentBubbleId = GetParentTask(task)!=null ? GetParentTask(task).GUID.ToString() : "no-parent",
                Name = task.Name.Trim(),
                Start = task.Start.ToString(),
                Finish = task.Finish.ToString(),
                Duration = task.Duration.ToString(),
                ResourceNames = task.ResourceNames.ToString(),
                Cost = task.Cost.ToString(),
                PercentComplete = (float)task.PercentComplete.Percent,
                PercentCompleteText = task.PercentComplete.ToString(),
                IsSummary = task.Summary.Bool,
                Collapsed = collapsed,
                Critical = task.Critical.Bool,
                Status = task.Status.ToString(),
                DurationInDays = durationInDays,
                IsGroup = task.IsGroup,
                GroupName = name,
                HasCustomColors = customColors != null,
                CustomColors = customColors,
                TotalNumberOfSubtasks = GetSubtasksCount(task)
            };
            return data;
        }

        #region Groups Definition

        private void AddStatusGrouping()
        {
            // Four groups, one per status type. Each OnCreateGroupTask stamps the status onto the
            // group task, so the TASK_STATUS rules in InitDefaultGroupFormats can colour the group
            // bubble.
            Grouping.Grouping statusGrouping = new Grouping.Grouping(StatusGroupUniqueId, 0, m_MppFile.Lang.ValueForKey("kBubbleView_Group_Status"), Column.TASK_STATUS);

            statusGrouping.AddGroup(new Grouping.Group()
            {
                // Filter
                Name = m_MppFile.Lang.ValueForKey("kTaskStatus_Late"),
                Predicate = task => task.Status.StatusType == MPPStatusTypeEnum.LATE,
                // Group Task customization
                OnCreateGroupTask = (task) => task.Status = new MPPStatus(m_MppFile)
                {
                    StatusType = MPPStatusTypeEnum.LATE
                },
            });

            statusGrouping.AddGroup(new Grouping.Group()
            {
                // Filter
                Name = m_MppFile.Lang.ValueForKey("kTaskStatus_OnSchedule"),
                Predicate = task => task.Status.StatusType == MPPStatusTypeEnum.ON_SCHEDULE,
                // Group Task customization
                OnCreateGroupTask = (task) => task.Status = new MPPStatus(m_MppFile)
                {
                    StatusType = MPPStatusTypeEnum.ON_SCHEDULE
                }
            });

            statusGrouping.AddGroup(new Grouping.Group()
            {
                // Filter
                Name = m_MppFile.Lang.ValueForKey("kTaskStatus_Complete"),
                Predicate = task => task.Status.StatusType == MPPStatusTypeEnum.COMPLETE,
                // Group Task customization
                OnCreateGroupTask = (task) => task.Status = new MPPStatus(m_MppFile)
                {
                    StatusType = MPPStatusTypeEnum.COMPLETE
                }
            });

            statusGrouping.AddGroup(new Grouping.Group()
            {
                // Filter
                Name = m_MppFile.Lang.ValueForKey("kTaskStatus_FutureTask"),
                Predicate = task => task.Status.StatusType == MPPStatusTypeEnum.FUTURE_TASK,
                // Group Task customization
                OnCreateGroupTask = (task) => task.Status = new MPPStatus(m_MppFile)
                {
                    StatusType = MPPStatusTypeEnum.FUTURE_TASK
                }
            });

            m_Groups.Add(statusGrouping);
        }

        /// <summary>
        /// Replaces any previous risk grouping so the groups follow the file's current risk
        /// settings. The IsRiskGrouping flag changes how GetViewLegendData, GetFormatRules and
        /// GetTaskData treat the risk field.
        /// </summary>
        private void AddRiskGrouping()
        {
            if (m_RiskGrouping != null)
            {
                m_Groups.Remove(m_RiskGrouping);
            }

            // Create the new grouping using specific risk field
            m_RiskGrouping = new Grouping.Grouping(RiskGroupUniqueId, 0, m_MppFile.Lang.ValueForKey("kBubbleView_Group_Risk"), m_MppFile.RiskManagement.RiskFieldId)
            {
                IsRiskGrouping = true
            };

            // Enabled risk management gives one group per entry of the risk field's outline-code
            // lookup table. The key is 0x0B400000 OR'd with the low 16 bits of RiskFieldId,
            // because & binds tighter than |.
            if (m_MppFile.RiskManagement.Enabled)
            {
                // user defined risk levels should be highlighted
                var outlineCode = m_MppFile.Outline_Code.LookupTables[0x0B400000 | m_MppFile.RiskManagement.RiskFieldId & 0xFFFF];
                for (int i = 0; i < outlineCode.Count; i++)
                {
                    // Copying the entry's value into a loop-local variable gives each group's
                    // lambdas their own level name.
                    string riskLevelName = outlineCode[i].Value;
                    m_RiskGrouping.AddGroup(new Grouping.Group()
                    {
                        Name = riskLevelName,
                        Predicate = task => task.GetTaskFieldText(m_MppFile.RiskManagement.RiskFieldId, 0, m_MppFile.Lang) == riskLevelName,
                        OnCreateGroupTask = task => task.SetField(m_MppFile.RiskManagement.RiskFieldId, riskLevelName)
                    });
                }
            }
            else
            {
                // default risk levels are displayed, all of them are shown, even if no related tasks are found
                foreach (var riskLevel in m_MppFile.RiskManagement.GetDefaultRiskLevels())
                {
                    // Disabled risk management gives one group per default level. The predicate
                    // matches nothing, so these groups hold no tasks, and there is no
                    // OnCreateGroupTask.
                    m_RiskGrouping.AddGroup(new Grouping.Group()
                    {
                        Name = riskLevel,
                        Predicate = (task) => false
                    });
                }
            }

            m_Groups.Add(m_RiskGrouping);
        }

        private void AddAgileGrouping()
        {
            if (m_AgileGrouping != null)
            {
                m_Groups.Remove(m_AgileGrouping);
            }
            // Rebuilt on each call so the groups follow the file's current board columns.
            m_AgileGrouping = new Grouping.Grouping(BoardStatusGroupUniqueId, 0, m_MppFile.Lang.ValueForKey("kBubbleView_Group_Agile"), Column.TASK_BOARD_STATUS);

            for (int i = 0; i < m_MppFile.BoardColumns.Count; i++)
            {
                // A fresh variable per iteration, so each lambda captures its own column. Tasks
                // are matched to columns by reference.
                BoardColumn column = m_MppFile.BoardColumns[i];
                m_AgileGrouping.AddGroup(new Grouping.Group()
                {
                    Name = column.Title,
                    Predicate = (task) => task.BoardStatus == column,
                    OnCreateGroupTask = (task) => task.BoardStatus = column
                });
            }

            m_Groups.Add(m_AgileGrouping);
        }

        private void AddCriticalGrouping()
        {
            Grouping.Grouping criticalGrouping = new Grouping.Grouping(CriticalGroupUniqueId, 0, m_MppFile.Lang.ValueForKey("kBubbleView_Group_Critical"), Column.TASK_CRITICAL);

            // Two groups split tasks on the critical flag. Each group task gets the matching flag
            // so the critical rules can colour it.
            criticalGrouping.AddGroup(new Grouping.Group()
            {
                // Filter
                Name = m_MppFile.Lang.ValueForKey("kBubbleView_Critical_Critical"),
                Predicate = (task) => task.Critical,
                // Group Task customization
                OnCreateGroupTask = (task) => task.Critical.Bool = true
            });

            criticalGrouping.AddGroup(new Grouping.Group()
            {
                // Filter
                Name = m_MppFile.Lang.ValueForKey("kBubbleView_Critical_NonCritical"),
                Predicate = (task) => !task.Critical,
                // Group Task customization
                OnCreateGroupTask = (task) => task.Critical.Bool = false
            });

            m_Groups.Add(criticalGrouping);
        }

        private void AddResourcesGrouping()
        {
            if (m_ResourcesGrouping != null)
            {
                m_Groups.Remove(m_ResourcesGrouping);
            }

            // Rebuilt on each call so the groups follow the file's current resources.
            // ResourcesGrouping is a subclass, and GetJsonData checks for it.
            m_ResourcesGrouping = new ResourcesGrouping(ResourcesGroupUniqueId, 0, m_MppFile.Lang.ValueForKey("kBubbleView_Group_Resources"), Column.TASK_RESOURCE_NAMES);

            // Added first, before any resource group. It holds non-summary tasks whose resource
            // names are empty. GetJsonData takes the first group bubble as this group.
            m_ResourcesGrouping.AddGroup(new Grouping.Group()
            {
                // Filter
                Name = m_MppFile.Lang.ValueForKey("kBubbleView_Resources_Unassigned"),
                Predicate = (task) => (string)task.ResourceNames == "" && !task.Summary,
            });

            // Create a group for each resource
            var resources = m_MppFile.GetAllResources();
            foreach (Resource item in resources)
            {
                var assigns = item.ResourceAssignments.Cast<ResourceAssignment>().ToList();
                // Totals are computed once, when the grouping is built, by summing assignment work
                // in milliseconds. A missing value counts as 0.
                var totalWork = assigns.Select(ra => ra.Work?.Span().TotalMilliseconds ?? 0).DefaultIfEmpty(0).Sum();
                var totalActualWork = assigns.Select(ra => ra.ActualWork?.Span().TotalMilliseconds ?? 0).DefaultIfEmpty(0).Sum();

                // A task belongs to this resource's group when any of its assignments points to
                // the resource, either by reference or by equal UniqueID.
                m_ResourcesGrouping.AddGroup(new Grouping.Group()
                {
                    // Filter
                    Name = item.Name,
                    Predicate = (task) => task.ResourceAssignments.Cast<ResourceAssignment>().Any(ra => ra.Resource == item || ra.Resource?.UniqueID == item?.UniqueID),
                    // Group task customization
                    OnCreateGroupTask = (task) =>
                    {
                        task.Start = item.Start;
                        task.Finish = item.Finish;
                        // Percent complete is actual work over work, times 100, and 0 when there
                        // is no work. Example: 8 hours of work with 2 hours actual gives 25. Cost
                        // is the sum of the assignment costs.
                        task.PercentComplete = new MPPPercent(m_MppFile, (totalWork > 0 ? totalActualWork / totalWork * 100 : 0));
                        task.Cost = new MPPCost(m_MppFile, assigns.Select(ra => ra.Cost?.Cost ?? 0).DefaultIfEmpty(0).Sum());
                    }
                });
            }

            m_Groups.Add(m_ResourcesGrouping);
        }

        private void AddProgressGrouping()
        {
            Grouping.Grouping progressGrouping = new Grouping.Grouping(ProgressGroupUniqueId, 0, m_MppFile.Lang.ValueForKey("kBubbleView_Group_Progress"), Column.TASK_PERCENT_COMPLETE);

            // The three progress groups are: exactly 0%, above 0 but not completed, and completed.
            // The group tasks get 0, 1% and 100%, which match the three progress rules. The last
            // two groups also set the same value through OnInitEmptyGroupTask.
            progressGrouping.AddGroup(new Grouping.Group()
            {
                // Filter
                Name = m_MppFile.Lang.ValueForKey("TASK_NOT_STARTED") + " (0%)",
                Predicate = task => task.PercentComplete.Percent == 0,
                // Group Task customization
                OnCreateGroupTask = (task) => task.PercentComplete = new MPPPercent(m_MppFile, 0)
            });

            progressGrouping.AddGroup(new Grouping.Group()
            {
                // Filter
                Name = m_MppFile.Lang.ValueForKey("TASK_IN_PROGRESS") + " (1-99%)",
                Predicate = task => task.PercentComplete.Percent > 0 && !task.PercentComplete.IsCompleted,
                // Group Task customization
                OnCreateGroupTask = (task) => task.PercentComplete = new MPPPercent(m_MppFile, "1%"),
                // empty group task customization
                OnInitEmptyGroupTask = (task) => task.PercentComplete = new MPPPercent(m_MppFile, "1%")
            });

            progressGrouping.AddGroup(new Grouping.Group()
            {
                //Filter
                Name = m_MppFile.Lang.ValueForKey("TASK_FINISHED") + " (100%)",
                Predicate = task => task.PercentComplete.IsCompleted,
                // Group Task customization
                OnCreateGroupTask = (task) => task.PercentComplete = new MPPPercent(m_MppFile, "100%"),
                // empty group task customization
                OnInitEmptyGroupTask = (task) => task.PercentComplete = new MPPPercent(m_MppFile, "100%")
            });

            m_Groups.Add(progressGrouping);
        }

        private void AddMilestonesGrouping()
        {
            Grouping.Grouping milestonesGrouping = new Grouping.Grouping(MilestonesGroupUniqueId, 0, m_MppFile.Lang.ValueForKey("kBubbleView_Group_Milestones"), Column.TASK_MILESTONE);

            // A single group that collects every milestone.
            milestonesGrouping.AddGroup(new Grouping.Group()
            {
                // Filter
                Name = m_MppFile.Lang.ValueForKey("kBubbleView_Milestones_AllMilestones"),
                Predicate = task => task.Milestone,
                // Group task customization
                OnCreateGroupTask = (task) => task.Milestone = new MPPBool(m_MppFile, true)
            });

            m_Groups.Add(milestonesGrouping);
        }

        #endregion Groups Definition

        private void RefreshTasksList()
        {
            // Refills ViewData, then takes its sorted and filtered task list, keeping active,
            // non-null tasks. Under a grouping, PerformGrouping turns that list into the grouped
            // bubble list.
            ViewData.Fill(m_MppFile, "Bubble View");

            // Get the tasks from the viewdata
            var localTasks = ViewData.m_allTasksViewsSortFilter.Cast<Task>().ToList().Where((task) => task.IsActive && !task.IsNull).ToList();
            if (m_Group != null)
            {
                localTasks = m_Group.PerformGrouping(m_MppFile, localTasks);
            }

            m_Tasks.Clear();
            m_Tasks.AddRange(localTasks);
            // An empty result is replaced by the project task, so the view always has at least one
            // bubble.
            if (m_Tasks.Count == 0)
            {
                m_Tasks.Add(m_MppFile.ProjectTask);
            }
        }

        private static string GetBubbleIdentifier(Task task)
        {
            // Builds an identifier of the form "parentUniqueId,uniqueId,name", with "-" when the
            // task has no parent in this view. Example: task 7 named "Build" under task 3 gives
            // "3,7,Build".
            string id = "-";
            Task parentTask = GetParentTask(task);
            if (parentTask != null)
            {
                id = parentTask.UniqueID.ToString();
            }
            return $"{id},{task.UniqueID},{task.Name}";
        }

        public string GetJsonData()
        {
            // Any exception thrown while building the data makes the method return an empty
            // string.
            try
            {
                RefreshTasksList();
                var taskDataArray = m_Tasks.Select(task =>
                {
                    var data = GetTaskData(task);
                    return data;
                }
                ).ToArray();

                // set color and text color for task groups (any task that makes a group on itself)
                var groupTasks = m_Tasks.Where(t => t.IsGroup);
                // bubbleGroups is a deferred query, but it yields the same BubbleData objects from
                // taskDataArray each time. Changes made through ElementAt therefore stick in the
                // array that gets serialized.
                var bubbleGroups = taskDataArray.Where(b => b.IsGroup);
                for (int i = 0; i < bubbleGroups.Count(); i++)
                {
                    var groupBubble = bubbleGroups.ElementAt(i);
                    if (groupBubble.CustomColors == null)
                    {
                        // Group bubbles without rule colours get pool entries at index (i * 3) %
                        // 16. For example, i = 0 gives 0, i = 5 gives 15 and i = 6 gives 2.
                        groupBubble.CustomColors = ColorsPool[(i * 3) % ColorsPool.Length]; // we are using only those colors that are most recognizable from others
                        groupBubble.HasCustomColors = true;
                    }
                }

                // Group bubbles are ranked by descending number of direct child bubbles, with ties
                // broken by descending UniqueId. Each rank from 0 is written to OrderingId; other
                // bubbles keep -1.
                var groupBubbles = bubbleGroups.OrderByDescending(b => taskDataArray.Count(t => t.ParentBubbleId == b.BubbleId)).ThenByDescending(b => b.UniqueId);
                for (int i = 0; i < groupBubbles.Count(); i++)
                {
                    groupBubbles.ElementAt(i).OrderingId = i;
                }

                // Under the resources grouping, the first group bubble (the unassigned group) is
                // sent expanded when it has children and the user never set its collapse state.
                if (m_Group is ResourcesGrouping)
                {
                    BubbleData unassigned = bubbleGroups.ElementAt(0);
                    if (taskDataArray.Any(t => t.ParentBubbleId == unassigned.BubbleId))
                    {
                        var c = collapseFlags[GetGroupUniqueId()];
                        if (!c.ContainsKey(unassigned.UniqueId))
                        {
                            unassigned.Collapsed = false;
                        }
                    }
                }

                // Root bubbles are aligned only in a grouped view with fewer than 10 group tasks,
                // all of them collapsed.
                var align = m_Group != null && groupTasks.Count() < 10 && groupTasks.All(t => IsBubbleCollapsed(t));

                // The total duration uses the task with ID 0 and its scheduled start and finish.
                var projectTask = m_MppFile.getTaskByID(0);
                var cal = projectTask.GetCalendar();

                string jsonString = JsonConvert.SerializeObject(new JsonData()
                {
                    ProjectTotalDuration = (float)cal.getDurationInMinutes(projectTask.ScheduledStart, projectTask.ScheduledFinish).Duration,
                    Tasks = taskDataArray,
                    SelectedGroup = GetGroupUniqueId(),
                    PlayFirstView = m_PlayFirstView,
                    AlignRootBubbles = align,
                    FormattingRules = GetFormattingRulesJson(),
                    ViewLegend = GetViewLegendData(taskDataArray)
                });
                return jsonString;
            }
            catch (Exception)
            {

            }
            return "";
        }

        public string GetSupportedGroupsJson()
        {
            LinkedList<GroupInfo> list = new LinkedList<GroupInfo>();

            // Summary is always the first entry and carries Id 0.
            list.AddLast(new GroupInfo()
            {
                Id = 0,
                UniqueId = SummaryGroupUniqueId,
                DisplayName = m_MppFile.Lang.ValueForKey("kBubbleView_Group_Summary"),
                Selected = m_Group == null
            });

            // Rebuilds these three groupings so the list reflects the file's current risk levels,
            // board columns and resources. This moves them to the end of m_Groups.
            AddRiskGrouping();
            AddAgileGrouping();
            AddResourcesGrouping();

            foreach (var g in m_Groups)
            {
                // An entry is marked selected when its id matches the current grouping's id.
                bool selected = (m_Group == null ? SummaryGroupUniqueId : m_Group.UniqueId) == g.UniqueId;
                list.AddLast(new GroupInfo()
                {
                    Id = g.Id,
                    UniqueId = g.UniqueId,
                    DisplayName = g.Name,
                    Selected = selected
                });
            }

            string jsonString = JsonConvert.SerializeObject(list);
            return jsonString;
        }

        public string GetColumnsJson()
        {
            Dictionary<string, ColumnTitle> columns = new Dictionary<string, ColumnTitle>();
            ColumnTitle column;
            foreach (var entry in m_MppFile.ColumnsTask)
            {
                try
                {
                    column = entry.Value;
                    // A column with a custom name is listed twice, as "Custom ( Name ) " and "Name
                    // ( Custom )". The first form ends with a space.
                    if (column.HasCustom)
                    {
                        // Dictionary.Add throws on a duplicate key. The catch drops that entry,
                        // and for a custom column also the second entry when the first one fails.
                        columns.Add(column.CustomName + " ( " + column.Name + " ) ", column);
                        columns.Add(column.Name + " ( " + column.CustomName + " )", column);
                    }
                    else
                    {
                        columns.Add(column.Name, column);
                    }
                }
                catch (Exception)
                {
                }
            }
            // Each entry is sent as the column ID with its display name, sorted by name.
            string jsonString = JsonConvert.SerializeObject(columns.Select(c => new { Value = c.Value.ID, Name = c.Key }).OrderBy(c => c.Name));
            return jsonString;
        }

        private static Task GetParentTask(Task task)
        {
            // The parent is looked up under "Bubble View", the same name passed to ViewData.Fill,
            // so parent links follow this view, including group tasks.
            var parentTask = task.ParentItem["Bubble View"] as Task;
            return parentTask;
        }

        private Task[] GetSubTasks(Task task, List<Task> allTasks)
        {
            if (!task.Summary.Bool)
                return new Task[0];
            // Children of a group summary are found by scanning the view's task list for tasks
            // whose Bubble View parent is this task. Other summaries use ChildTasks.
            if (task.GroupBySummary?.Bool ?? false)
            {
                return ViewData.m_allTasksViewsSortFilter.Cast<Task>().Where((t) =>
                {
                    if (t == task)
                        return false;
                    return t.ParentItem["Bubble View"] == task;
                }).ToArray();
            }
            else
                return task.ChildTasks.ToArray();
        }
        public void SetFormattingRules(string formattingRulesJson)
        {
            // Replaces the general rules and the current grouping's rules wholesale with the
            // deserialized lists. Rules of other groupings are left untouched.
            var data = JsonConvert.DeserializeObject<FormattingRuleJson>(formattingRulesJson);

            m_Data.FormattingRules.General.Clear();
            m_Data.FormattingRules.General.AddRange(data.General);

            string groupUniqueId = m_Group == null ? SummaryGroupUniqueId : m_Group.UniqueId;
            List<FormatRule> rulesForGroup = null;
            if (!m_Data.FormattingRules.ByGroup.TryGetValue(groupUniqueId, out rulesForGroup))
            {
                rulesForGroup = new List<FormatRule>();
                m_Data.FormattingRules.ByGroup.Add(groupUniqueId, rulesForGroup);
            }
            rulesForGroup.Clear();
            rulesForGroup.AddRange(data.ByGroup);
        }

        public string GetFormattingRulesJson()
        {
            string groupUniqueId = m_Group == null ? SummaryGroupUniqueId : m_Group.UniqueId;
            FormatRule[] generalRules = m_Data.FormattingRules.General.ToArray();
            FormatRule[] rulesForGroup = m_Data.FormattingRules.ByGroup.ContainsKey(groupUniqueId) ?
                m_Data.FormattingRules.ByGroup[groupUniqueId].ToArray() :
                new FormatRule[0];
            var data = new FormattingRuleJson()
            {
                General = generalRules,
                ByGroup = rulesForGroup
            };
            // The result is also embedded in JsonData.FormattingRules as a string, so clients
            // receive it as JSON text inside the JSON.
            return JsonConvert.SerializeObject(data);
        }

        public void Reset()
        {
            // Clears only the current grouping's collapse state, so all of its bubbles read as
            // collapsed again.
            string groupId = GetGroupUniqueId();
            if (collapseFlags.ContainsKey(groupId))
            {
                collapseFlags[groupId].Clear();
            }
        }

        public KeyValuePair<string, string>[] GetLangStrings()
        {
            return m_MppFile.Lang.GetBubbleViewStringKeys().ToArray();
        }

        /// <summary>
        /// One entry of GetSupportedGroupsJson. Selected marks the current grouping.
        /// </summary>
        public class GroupInfo
        {
            public int Id;
            public string UniqueId;
            public string DisplayName;
            public bool Selected;
        }

        /// <summary>
        /// The serialized form of one bubble. GetTaskData fills most fields, and GetJsonData may
        /// later set CustomColors, HasCustomColors, OrderingId and Collapsed.
        /// </summary>
        public class BubbleData
        {
            public string BubbleId;
            public int TaskId;
            public int UniqueId;
            public string ParentBubbleId;

            /// <summary>
            /// GetTaskData sets this to the untrimmed task name, while Name holds the trimmed one.
            /// </summary>
            public string GroupName = string.Empty;

            public string Name;
            public string Start;
            public string Finish;
            public string Duration;
            public string ResourceNames;
            public string Cost;

            public float PercentComplete;
            public string PercentCompleteText;

            public bool IsSummary;
            public bool Collapsed;
            public bool AutoExpand = false;

            /// <summary>
            /// Omitted from the JSON while it holds its default null.
            /// </summary>
            [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
            public FormatRule FormatRule = null;

            public bool Critical;
            public string Status;
            public float DurationInDays;

            /// <summary>
            /// Set true whenever CustomColors is assigned, by GetTaskData or by GetJsonData's pool
            /// fallback.
            /// </summary>
            public bool HasCustomColors = false;

            public BubbleColors CustomColors = null;
            public bool IsGroup = false;

            /// <summary>
            /// Stays -1 for bubbles that are not groups. Group bubbles get their rank from
            /// GetJsonData.
            /// </summary>
            public int OrderingId = -1;

            /// <summary>
            /// Direct children only, from GetSubtasksCount.
            /// </summary>
            public int TotalNumberOfSubtasks = 0;
        }

        /// <summary>
        /// Top-level payload of GetJsonData. IsEditable and ShowCriticalPath are never set there,
        /// so they are sent as false.
        /// </summary>
        public class JsonData
        {
            public string FormattingRules;
            public float ProjectTotalDuration;
            public BubbleData[] Tasks;
            public bool IsEditable = false;
            public string SelectedGroup = SummaryGroupUniqueId;
            public bool ShowCriticalPath = false;
            public bool PlayFirstView = false;
            public bool AlignRootBubbles = false;
            public ViewLegendData ViewLegend = new ViewLegendData();
        }

        /// <summary>
        /// Background and text colours for a bubble. They come from a format rule, the default blue
        /// or ColorsPool.
        /// </summary>
        public class BubbleColors
        {
            public string Background;
            public string Text;

            /// <summary>
            /// The parameterless constructor serves the object initializers in GetTaskData.
            /// </summary>
            public BubbleColors() { }

            public BubbleColors(string background, string text)
            {
                Background = background;
                Text = text;
            }
        }

        /// <summary>
        /// Shape exchanged by SetFormattingRules and GetFormattingRulesJson. ByGroup holds only the
        /// current grouping's rules.
        /// </summary>
        public class FormattingRuleJson
        {
            public FormatRule[] General;
            public FormatRule[] ByGroup;
        }
    }
}
