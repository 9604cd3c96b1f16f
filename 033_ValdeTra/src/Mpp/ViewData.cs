/*
 * Holds one project view's display settings and the working lists of tasks or resources it shows,
 * and performs that view's row edits and its save into an MPPFile. SetRel binds the view to a file
 * by resolving its group, table, filter, timescale, AutoFilter and sort from stored names and by
 * seeding each item's ParentItem entry under the view's Name. Fill then copies the file's tasks or
 * resources, sorts them through SortFunctions, and runs filtering and grouping into the stage
 * lists that AllTasks and AllResources expose. Insert, delete, move, indent, copy and paste keep
 * those view lists and the file's own lists in step, renumber IDs and recalculate the project.
 * Timeline views hold three lazily rebuilt forms of the same data, and setting one form discards
 * the others. On save, AddViewVar2Data reads this view's blocks from the file's view streams,
 * patches keyed records from the fields, writes them back and shifts the stream index by the size
 * change.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValdeTra.Support.Collections;

using ValdeTra.src.schedule.TimelineXmlStructure;
using ValdeTra.support.CopyPasteCutDelete;
using ValdeTra.Enums;
using ValdeTra.poifs.filesystem;
using ValdeTra.src.support.Tracking;


using Velvario.Views.Timeline.SharedModels.Models;
using ValdeTra.src.util;

using Models = Velvario.Views.Timeline.SharedModels.Models;
using TimelineXml = ValdeTra.src.schedule.TimelineXmlStructure;


namespace ValdeTra.Mpp
{
    /// <summary>
    /// Most state is public and written directly by loaders and UI code. The methods below expect
    /// SetRel to have run first, because Fill, the insert and delete paths and the save path use
    /// mFile, Filter, Group, Sort and Table directly.
    /// </summary>
    public class ViewData : IDisposable, ValdeTra.Support.Collections.ICloneable
    {
        #region Public

        /// <summary>
        /// Kind tag for ItemObject; FillAllItems sets only TASK or RESOURCE, never ASSIGNMENT.
        /// </summary>
        public enum ItemsTypes { TASK = 0, RESOURCE = 1, ASSIGNMENT = 2 };

        /// <summary>
        /// CombinationView makes SetRel resolve ViewTop and ViewBottom from mFile.Views and take
        /// ItemsType from the top pane; SingleView skips that step.
        /// </summary>
        public enum LayoutType { SingleView, CombinationView };

        /// <summary>
        /// Node of the parent/subitem tree that FillAllItems builds: Item holds the Task or
        /// Resource and UID its UniqueID, while Parent and SubItems link tasks whose ParentTask is
        /// also in the tree.
        /// </summary>
        public class ItemObject
        {
            public ItemsTypes Type;
            public int UID;
            public object Item;
            /// <summary>
            /// Stays null for roots, which are tasks whose parent UniqueID is not in the tree and
            /// every resource.
            /// </summary>
            public ItemObject Parent;
            /// <summary>
            /// Filled only on task screens; resource screens leave every node's list empty.
            /// </summary>
            public ArrayList SubItems = new ArrayList();
        }

        #region Text style
        //007
        public TextStyle[] TextStyles;
        //009
        public ArrayList BarStyles;
        //010
        public ArrayList BoxStyles;
        #endregion
        #region Timescale

        /// <summary>
        /// Written to the split-and-sort record only for Gantt charts; the constructor starts it at
        /// 256.
        /// </summary>
        public int Split;

        /// <summary>
        /// The constructor starts every view as SingleView; loaders change it for combination
        /// views.
        /// </summary>
        public LayoutType Layout;

        /// <summary>
        /// Starts at 1 in the constructor and is copied by Clone.
        /// </summary>
        public int BarRows;

        /// <summary>
        /// Four entries zeroed by the constructor; Clone gives the copy its own array instead of
        /// sharing this one.
        /// </summary>
        public int[] TextTop;

        public int[] TextBottom;

        /// <summary>
        /// Dispose sets this to null, and Clone does not copy it.
        /// </summary>
        public Timescale LowerTimescale;

        #endregion
        #region Vars
        /// <summary>
        /// True when EnglishName is null, empty or the literal "hcv", which is the same literal
        /// AddViewVar2Data writes as the name record for views mapped to a custom Gantt
        /// placeholder.
        /// </summary>
        public bool IsCustom
        {
            get { return string.IsNullOrEmpty(EnglishName) || EnglishName == "hcv"; }
        }

        public bool ShowSummaryTasks = true;
        /// <summary>
        /// Each instance gets a fresh Guid; SetRel compares it with Utils.TeamMembersPlannerGuid to
        /// pick the Team Members Planner table for team planner screens.
        /// </summary>
        public Guid Guid = Guid.NewGuid();
        /// <summary>
        /// Key for this view in each task's and resource's ParentItem, Highlighted and Styles
        /// collections and in subproject files' subViews, so entries stored under an old Name are
        /// not found after a rename.
        /// </summary>
        public string Name;
        public ScreenTypes ScreenType;
        /// <summary>
        /// Resolved against mFile.Tables in SetRel; a null or empty value is replaced there by the
        /// localized entry table name.
        /// </summary>
        public string TableName;
        /// <summary>
        /// Resolved against mFile.Groups in SetRel; the fallback lookup can overwrite it with the
        /// name of the group actually chosen.
        /// </summary>
        public string GroupName;
        /// <summary>
        /// Resolved against mFile.Filters in SetRel; like GroupName, it is overwritten when the
        /// fallback filter is chosen.
        /// </summary>
        public string FilterName;
        /// <summary>
        /// Saved as one byte at offset 24 of the print-settings record.
        /// </summary>
        public LegendType LegendType = Mpp.LegendType.Undefined;
        public MPPColor LegendBarLabelsColor = MPPColor.Black;
        public double LegendWidth = 2d;
        public MPPFont LegendBarLabelsFont = null;
        /// <summary>
        /// When set, Fill and FillCollaborative copy it into Highlight so the filter marks matches
        /// instead of removing non-matches; it is also saved as byte 7 of the split-and-sort
        /// record.
        /// </summary>
        public bool HighlightFilter;
        public bool ShowInMenu;
        /// <summary>
        /// Set by SetRel for combination views whose top pane is missing or where either pane is a
        /// timeline; SetRel then stops before parents, tables, filters and the AutoFilter are set
        /// up.
        /// </summary>
        public bool Deleted;
        /// <summary>
        /// The constructor starts both Top and Bottom at -2.
        /// </summary>
        public int Top;
        public int Bottom;
        /// <summary>
        /// Name of the upper pane's view in a combination layout; SetRel looks it up in mFile.Views
        /// and uses it for the lower pane too when ViewBottom does not resolve.
        /// </summary>
        public string ViewTop;
        public string ViewBottom;
        #endregion
        /// <summary>
        /// Filled by SetLegacyTimelineData from timeline bars that use custom dates; with several
        /// such bars the last one wins, and an unparsable string leaves DateTime.MinValue.
        /// </summary>
        public DateTime StartDate;
        public DateTime FinishDate;
        #region HeaderFooter
        /// <summary>
        /// The nine header, footer and legend strings start empty in the constructor; SetVarRtf
        /// saves them in this field order and writes nothing but a zero length for empty ones.
        /// </summary>
        public string Header_RTF_Left;
        public string Header_RTF_Center;
        public string Header_RTF_Right;
        public string Footer_RTF_Left;
        public string Footer_RTF_Center;
        public string Footer_RTF_Right;
        public string Legend_RTF_Left;
        public string Legend_RTF_Center;
        public string Legend_RTF_Right;
        #endregion
        #region PrintSettings
        /// <summary>
        /// Stored inverted in the print-settings record: byte 26 is 0 for landscape and 1 for
        /// portrait.
        /// </summary>
        public bool IsLandscape;
        /// <summary>
        /// -1 until set; saved as a short at offset 964 of the print-settings record.
        /// </summary>
        public int PaperSizeRawKind = -1;
        /// <summary>
        /// Percentage scale saved as an int at offset 38; calendar screens do not write it.
        /// </summary>
        public int AdjustTo = 100;
        /// <summary>
        /// Stored inverted at byte 27: 0 when scaling by AdjustTo, 1 when fitting to pages.
        /// </summary>
        public bool IsScaledToAdjust = true;
        /// <summary>
        /// FitToXPagesWide and FitByYTall are saved as shorts at offsets 34 and 36, except on
        /// calendar screens.
        /// </summary>
        public int FitToXPagesWide = 1;
        public int FitByYTall = 1;
        public bool BordersAroundEveryPage = true;
        /// <summary>
        /// Saved through a byte cast, which keeps only the low 8 bits, so only 0 to 255 round-trip.
        /// </summary>
        public int PrintFirstXColumns = 3;
        public bool PrintAllSheetColumns;
        public bool PrintFirstColumns;
        public bool PrintBlankPages = true;
        public bool PrintNotes;
        /// <summary>
        /// Used only on calendar screens, saved as byte 42 of the print-settings record.
        /// </summary>
        public int PrintMonthsPerPage = 1;
        /// <summary>
        /// Only false is written: it clears flag 0x40 at offset 40; true leaves whatever flag the
        /// record already held.
        /// </summary>
        public bool PrintCalendarTitle = true;
        /// <summary>
        /// Like PrintCalendarTitle, only false is written, clearing flag 0x80 at offset 40.
        /// </summary>
        public bool PrintAdditionalTasks = true;
        /// <summary>
        /// Calendar screens save it as byte 41 of the print-settings record.
        /// </summary>
        public Enums.PrintEnums.AdditionalType PrintAdditionalType = Enums.PrintEnums.AdditionalType.AfterEveryPage;
        #endregion
        #region SortFilter
        //076
        public int Sort_Criteria_1;
        /// <summary>
        /// Each sort criterion is a field number, with DATA_DRAWING (65535) meaning none; the
        /// constructor sets all three to none and ascending, and SetRel replaces an all-none sort
        /// with Alternate_Criteria.
        /// </summary>
        public bool Sort_Criteria_1_Ascending;
        //078
        public int Sort_Criteria_2;
        public bool Sort_Criteria_2_Ascending;
        //080
        public int Sort_Criteria_3;
        public bool Sort_Criteria_3_Ascending;
        //084
        public int Alternate_Criteria;
        /// <summary>
        /// SetRel sets Alternate_Criteria to 23 for task views and 0 for resource views, always
        /// ascending, and Clone copies both.
        /// </summary>
        public bool Alternate_Criteria_Ascending;
        #endregion
        //085
        public AutoFilter AutoFilter;
        //086
        public ProgressLines ProgressLines;
        public Filter NewFilter;
        public bool NewHighlight;
        public ArrayList Drawings = null;
        //---
        public object AdvancedPrintSettings;
        //---

        public int ID;

        /// <summary>
        /// Set by SetRel from mFile.Tables by name and resource flag; team planner screens get a
        /// freshly built table instead. GetMatrix and the AutoFilter column sync read its columns.
        /// </summary>
        public Table Table;

        /// <summary>
        /// Must be set before Fill, FilterTasks, FilterAllResources or PrepareSubviews, which call
        /// it directly; SetRel falls back to the first filter of this item type with no rows.
        /// </summary>
        public Filter Filter;

        /// <summary>
        /// When true, filtering adds Name to each match's Highlighted set and keeps the whole list;
        /// when false, only matches remain and their marks for this view are removed.
        /// </summary>
        public bool Highlight;

        /// <summary>
        /// A null group or one flagged as no-group makes HasNoGroup true, which changes row
        /// insertion, the above-task lookup and ParentItem bookkeeping.
        /// </summary>
        public Group Group;

        /// <summary>
        /// Created by the constructor; SetRel recreates it with KeepOutlineStructure when it was
        /// nulled, for example by Dispose.
        /// </summary>
        public Sort Sort;

        /// <summary>
        /// Chooses task or resource handling throughout the class; for combination views SetRel
        /// copies it from the top pane.
        /// </summary>
        public ClassType ItemsType;

        /// <summary>
        /// SetRel creates it when missing and always overwrites its week start and fiscal year from
        /// the project header; Clone deep-copies it.
        /// </summary>
        public Timescale Timescale;

        /// <summary>
        /// Gantt layout options: AlwaysRollup makes SetRollupTasks link every ancestor, and the
        /// Gantt save writes its link type, date format, bar height index and flags.
        /// </summary>
        public GanttLayout GLayout = new GanttLayout();

        /// <summary>
        /// Team planner layout; SetRel fills in text lines, bar height and rollup when Textlines is
        /// still 0.
        /// </summary>
        public TPLayout TPLayout = new TPLayout();

        /// <summary>
        /// Gantt gridline settings, saved field by field into the format-and-layout record for
        /// Gantt charts.
        /// </summary>
        public Gridlines GGridlines = new Gridlines();

        /// <summary>
        /// When set, Fill delegates to FillCollaborative instead of its normal path.
        /// </summary>
        public bool InCollaboration = false;

        #region View data
        /// <summary>
        /// Type keys for this view's blocks in the view data stream: DATA_VIEW holds the keyed
        /// settings records, DATA_RTF the header, footer and legend block, and DATA_XML the
        /// timeline block.
        /// </summary>
        internal const int DATA_VIEW = 6;
        internal const int DATA_RTF = 20;
        internal const int DATA_XML = 47;
        /// <summary>
        /// 65535 is used as the "no field" marker in sort and bar-style fields and as the row-wide
        /// key in a Format's TextStyles, which GetTaskTextStyle falls back to when a field has no
        /// entry.
        /// </summary>
        public const int DATA_DRAWING = 65535;
        /// <summary>
        /// Keys of the sub-records inside a view's DATA_VIEW block, located by the key scan in
        /// getData and replaceData.
        /// </summary>
        private const int SPLIT_AND_SORT = 574619655;
        private const int FORMAT_STYLES_AND_LAYOUT = 574619656;
        private const int PRINT_SETTINGS = 574619657;
        private const int TABLE = 574619658;
        private const int FILTER = 574619659;
        private const int AUTOFILTER = 574619669;
        private const int GROUP = 574619672;
        private const int TEXT_STYLES_EX = 574619660;
        private const int BAR_STYLES_EX = 574619661;
        private const int PROGRESS_LINES = 574619671;
        private const int TIERS = 574619678;
        private const int TIMELINE_DATA = 574619695;
        #endregion

        /// <summary>
        /// Shared between GetViewVarData, SetViewVarData and SetViewVarMeta: the read records the
        /// block's offset and size, the write records the stream's size change, and the meta update
        /// applies it. Each block must go through read, write and meta update before the next read
        /// overwrites these fields.
        /// </summary>
        private int var2DataOffset = 0;
        private int var2DataSize = 0;
        private int var2DataDiff = 0;

        /// <summary>
        /// English view name that GetSaveID looks up in the format file when the view is not mapped
        /// to a custom placeholder.
        /// </summary>
        internal string EnName;

        #endregion

        #region Private
        /// <summary>
        /// Paired by index with _SavedKeys: ReplaceKeys turns "&amp;[Page]" into "&amp;P",
        /// "&amp;[Pages]" into "&amp;2", "&amp;[Project Title]" into "&amp;p" and so on, so both
        /// arrays must keep the same order and length.
        /// </summary>
        private string[] _GeneralKeys = new string[]
        {
            "Page", "Pages",  "Project Title",  "Company",  "Manager",  "Start Date",  "Finish Date",  "Current Date", "Status Date",
            "View",  "Report",  "Filter",  "Group name",  "File",  "File Name and Path",  "Saved Date", "Date", "Time", "Subject", "Author", "Keyword"
        };

        private string[] _SavedKeys = new string[]
        {
            "&P", "&2",  "&p","&c","&m","&s","&f","&d","&t",  "&v","&r","&1",  "&N181&","&F","&N23&","&3","&D","&T","&S","&A","&K"
        };
        #endregion

        /// <summary>
        /// Owning file; SetRel and Fill set it, Dispose clears it, and most methods dereference it
        /// without checking.
        /// </summary>
        private MPPFile _mFile = null;
        public MPPFile mFile
        {
            get
            {
                return _mFile;
            }
            set
            {
                _mFile = value;
            }
        }

        /// <summary>
        /// Set only through SetTimelineTimescale; ComputeTimelineDefinition copies it into the
        /// definition and SetTimelineFormatStylesLayout writes it on save.
        /// </summary>
        public ZoomlLevel TimelineTimescaleZoomLevel { get; private set; }

        /// <summary>
        /// Legacy form of the timeline. TimelineViewDataMpp, TimelineDefinition and TimelineData
        /// are lazy: a getter that finds null rebuilds its form from another one, and each Set...
        /// method nulls the others so they are rebuilt from the form set last.
        /// </summary>
        private TimelineViewData m_TimelineViewDataMpp = null;
        public TimelineViewData TimelineViewDataMpp
        {
            get
            {
                // For non-timeline screens the compute method returns without assigning, so the
                // getter returns null.
                if (m_TimelineViewDataMpp == null)
                {
                    ComputeMppTimelineViewData();
                }
                return m_TimelineViewDataMpp;
            }
            set { m_TimelineViewDataMpp = value; }
        }

        private TimelineDefinition m_TimelineDefinition = null;
        public TimelineDefinition TimelineDefinition
        {
            get
            {
                // ComputeTimelineDefinition reads the legacy backing field rather than the
                // property, so this getter and the legacy one never trigger each other.
                if (m_TimelineDefinition == null)
                {
                    ComputeTimelineDefinition();
                }
                return m_TimelineDefinition;
            }
            private set { m_TimelineDefinition = value; }
        }

        private Models.TimelineData m_TimelineData = null;
        public Models.TimelineData TimelineData
        {
            get
            {
                // ComputeTimelineData reads TimelineDefinition through its getter, so the first
                // read here may also build the definition; non-timeline screens leave this null.
                if (m_TimelineData == null)
                {
                    ComputeTimelineData();
                }
                return m_TimelineData;
            }
            private set { m_TimelineData = value; }
        }

        /// <summary>
        /// -- all tasks as they appear in this view
        /// </summary>
        public ArrayList AllItemsSorted = new ArrayList();

        /// <summary>
        /// Stage lists for tasks: sorted, filtered, sorted and filtered, and the final list that
        /// AllTasks exposes. Dispose clears and nulls the last three, and IsDisposed checks them.
        /// </summary>
        private ArrayList m_allTasksViewsSort = new ArrayList();
        public ArrayList m_allTasksViewsFilter = new ArrayList();
        public ArrayList m_allTasksViewsSortFilter = new ArrayList();
        public ArrayList m_allTasksViewsSortFilterAutoFilter = new ArrayList();
        /// <summary>
        /// The task rows this view displays and edits; insert, delete and move update it together
        /// with mFile.AllTasks so positions in the two lists stay related.
        /// </summary>
        public virtual ArrayList AllTasks
        {
            get
            {
                return m_allTasksViewsSortFilterAutoFilter;
            }
            set
            {
                m_allTasksViewsSortFilterAutoFilter = value;
            }
        }

        /// <summary>
        /// Exposes m_allTasksViewsFilter, which holds the filter result, or the whole list when
        /// Highlight is on.
        /// </summary>
        public virtual ArrayList AllFiltredTasks
        {
            get
            {
                return m_allTasksViewsFilter;
            }
            set
            {
                m_allTasksViewsFilter = value;
            }
        }

        /// <summary>
        /// Stage lists for resources, parallel to the task lists above.
        /// </summary>
        private ArrayList m_allResourcesViewsSort = new ArrayList();
        public ArrayList m_allResourcesViewsFilter = new ArrayList();
        public ArrayList m_allResourcesViewsSortFilter = new ArrayList();
        public ArrayList m_allResourcesViewsSortAutoFilter = new ArrayList();

        /// <summary>
        /// The resource rows this view displays and edits, kept in step with mFile.AllResources by
        /// the resource insert and delete methods.
        /// </summary>
        public virtual ArrayList AllResources
        {
            get
            {
                return m_allResourcesViewsSortAutoFilter;
            }
            set
            {
                m_allResourcesViewsSortAutoFilter = value;
            }
        }

        /// <summary>
        /// Exposes m_allResourcesViewsSortFilter, the list FilterAllResources fills, rather than
        /// m_allResourcesViewsFilter.
        /// </summary>
        public virtual ArrayList AllFiltredResource
        {
            get
            {
                return m_allResourcesViewsSortFilter;
            }
            set
            {
                m_allResourcesViewsSortFilter = value;
            }
        }

        //rowheight
        public int MinRowHeight = 19;

        /// <summary>
        /// Dirty flags consumed by FillItems, which clears all three; SetRel raises Regroup and
        /// Resort.
        /// </summary>
        public bool Regroup;
        public bool Refilter;
        public bool Resort;

        /// <summary>
        /// -- just all
        /// </summary>
        public ArrayList AllItems = new ArrayList();
        /// <summary>
        /// Working list that FillItems filters and sorts; it must hold items before FillItems runs
        /// with Refilter or Resort set.
        /// </summary>
        public ArrayList Items;

        /// <summary>
        /// Clone sets this true on every copy.
        /// </summary>
        public bool ScreenReconstruct;

        public object Tag;
        public int UpsLockedIndex;
        public int ScrollIndex;
        public DateTime ScrollDate;

        #region Contructors
        /// <summary>
        /// Builds empty stage lists and default settings; references to file objects stay null
        /// until SetRel binds the view.
        /// </summary>
        public ViewData()
        {
            m_allTasksViewsSort = new ArrayList();
            m_allTasksViewsFilter = new ArrayList();
            m_allTasksViewsSortFilter = new ArrayList();
            m_allTasksViewsSortFilterAutoFilter = new ArrayList();
            m_allResourcesViewsSort = new ArrayList();
            m_allResourcesViewsFilter = new ArrayList();
            m_allResourcesViewsSortFilter = new ArrayList();
            m_allResourcesViewsSortAutoFilter = new ArrayList();

            HighlightFilter = false;
            // Top and Bottom start at -2.
            Top = -2;
            Bottom = -2;
            Layout = LayoutType.SingleView;
            Split = 256;
            Header_RTF_Left = "";
            Header_RTF_Center = "";
            Header_RTF_Right = "";
            Footer_RTF_Left = "";
            Footer_RTF_Center = "";
            Footer_RTF_Right = "";
            Legend_RTF_Center = "";
            Legend_RTF_Left = "";
            Legend_RTF_Right = "";
            // All three criteria start as DATA_DRAWING, so a view that loads no sort gets
            // Alternate_Criteria as its first criterion in SetRel.
            Sort_Criteria_1 = DATA_DRAWING;
            Sort_Criteria_1_Ascending = true;
            Sort_Criteria_2 = DATA_DRAWING;
            Sort_Criteria_2_Ascending = true;
            Sort_Criteria_3 = DATA_DRAWING;
            Sort_Criteria_3_Ascending = true;
            TextTop = new int[4];
            TextTop.Initialize();
            TextBottom = new int[4];
            TextBottom.Initialize();
            BarRows = 1;
            // A Sort object exists from construction, so PrepareSubviews can set
            // KeepOutlineStructure on new subviews without a null check.
            this.Sort = new Sort();


            MinRowHeight = 19;
        }
        #endregion

        #region UpdateReferences
        /// <summary>
        /// Binds the view to a file after loading: resolves combination panes, group, table,
        /// filter, timescale, AutoFilter and sort from stored names, and records each item's parent
        /// under this view's Name. It raises Regroup and Resort so the next FillItems reapplies
        /// them. Combination views marked Deleted stop after the group step.
        /// </summary>
        public void SetRel(MPPFile mFile)
        {
            _mFile = mFile;

            if (Layout == LayoutType.CombinationView)
            {
                ViewData vTop;
                // A null pane name is looked up as an empty string, so the lookup never receives a
                // null key.
                mFile.Views.TryGetValue(ViewTop == null ? string.Empty : ViewTop, out vTop);
                ViewData vBottom;
                mFile.Views.TryGetValue(ViewBottom == null ? string.Empty : ViewBottom, out vBottom);
                if (vTop != null)
                {
                    ItemsType = vTop.ItemsType;
                    // When only the top pane resolves it stands in for both panes, which keeps
                    // vBottom non-null for the timeline check below.
                    if (vBottom == null)
                    {
                        ViewBottom = ViewTop;
                        vBottom = vTop;
                    }
                    // A combination with a timeline in either pane is marked Deleted; otherwise
                    // Deleted is cleared.
                    Deleted = vTop.ScreenType == ScreenTypes.TIMELINE || vBottom.ScreenType == ScreenTypes.TIMELINE;
                }
                else
                {
                    // An unresolvable top pane marks the view Deleted whatever the bottom pane is.
                    Deleted = true;
                }
            }

            // The group must match both the item type and the stored name; the first match in file
            // order wins.
            foreach (Group g in mFile.Groups)
            {
                if (g.Type == ItemsType && g.Name == GroupName)
                {
                    this.Group = g;
                    break;
                }
            }

            // Fallback to the first group of this type with no rows; GroupName is rewritten to it,
            // so the next save stores the group actually used.
            if (this.Group == null)
            {
                foreach (Group g in mFile.Groups)
                {
                    if (g.Type == ItemsType && g.Rows.Count == 0)
                    {
                        this.Group = g;
                        GroupName = this.Group.Name;
                        break;
                    }
                }
            }

            // Any real grouping sets the file-wide flag; nothing here clears it again.
            if (!HasNoGroup)
                mFile.UsesGroupByFeature = true;

            Regroup = true;

            bool isTask = ItemsType == ClassType.TASK;

            // Deleted combination views stop here, after the group has been resolved.
            if (Layout == LayoutType.CombinationView && Deleted)
                return;

            if (isTask)
            {
                foreach (Task aT in mFile.AllTasks)
                {
                    // The "" entry is added only for an item with no ParentItem entries yet,
                    // recording its outline parent as the first entry.
                    if (aT.ParentItem.Count == 0)
                    {
                        if (aT.ParentItem.ContainsKey(""))
                        {
                            aT.ParentItem[""] = aT.ParentTask;
                        }
                        else
                        {
                            aT.ParentItem.Add("", aT.ParentTask);
                        }
                    }

                    // Each bind overwrites this view's entry with the outline parent, replacing
                    // any grouping parent stored by an earlier fill.
                    if (aT.ParentItem.ContainsKey(Name))
                    {
                        aT.ParentItem[Name] = aT.ParentTask;
                    }
                    else
                    {
                        aT.ParentItem.Add(Name, aT.ParentTask);
                    }
                }
            }
            else
            {
                // Resources have no outline parent, so both their default and per-view entries are
                // null.
                foreach (Resource aR in mFile.AllResources)
                {
                    if (aR.ParentItem.Count == 0)
                    {
                        if (aR.ParentItem.ContainsKey(""))
                        {
                            aR.ParentItem[""] = null;
                        }
                        else
                        {
                            aR.ParentItem.Add("", null);
                        }
                    }

                    if (aR.ParentItem.ContainsKey(Name))
                    {
                        aR.ParentItem[Name] = null;
                    }
                    else
                    {
                        aR.ParentItem.Add(Name, null);
                    }
                }
            }

            // An unset table name falls back to the localized name of the entry table.
            if (TableName == null || TableName == string.Empty)
                TableName = mFile.Lang.HPVDictionary["kTable_Entry"].ToString();
            foreach (Table t in mFile.Tables)
            {
                // ResourceFlag must be the opposite of the task flag, so task and resource tables
                // with the same name never match each other.
                if (t.Name == TableName && t.ResourceFlag == !isTask)
                {
                    this.Table = t;
                    break;
                }
            }

            if (ScreenType == ScreenTypes.TEAM_PLANNER)
            {
                // Team planner screens ignore the stored table and build one; the Guid selects the
                // Team Members Planner variant.
                if (Guid == src.util.Utils.TeamMembersPlannerGuid)
                {
                    Table t = new Table("Team Members Planner", true, mFile.Lang);
                    TableName = "Team Members Planner";
                    this.Table = t;
                    // Textlines 0 marks an unset layout, so these defaults apply only once;
                    // MinRowHeight follows the bar height value of 1.
                    if (TPLayout.Textlines == 0)
                    {
                        TPLayout.Textlines = 2;
                        TPLayout.BarHeightTeamPlanner = 1;
                        MinRowHeight = TPLayout.BarHeightTeamPlanner;
                        TPLayout.Rollup = 0; //currently not saved in file
                    }
                }
                else
                {
                    Table t = new Table("Team Planner", true, mFile.Lang);
                    // With unscheduled tasks hidden, the third column is removed when the table
                    // has more than two.
                    if (TPLayout.HideUnscheduled && t.Columns.Count > 2)
                        t.Columns.RemoveAt(2);
                    TableName = "Team Planner";
                    this.Table = t;
                    if (TPLayout.Textlines == 0)
                    {
                        TPLayout.Textlines = 2;
                        TPLayout.BarHeightTeamPlanner = 1;
                        MinRowHeight = TPLayout.BarHeightTeamPlanner;
                        TPLayout.Rollup = 0; //currently not saved in file
                    }
                }
            }

            // The alternate criterion is reset on every bind: 23 for task views, 0 for resource
            // views.
            Alternate_Criteria = isTask ? 23 : 0;
            Alternate_Criteria_Ascending = true;

            // Only an all-unset sort takes the alternate criterion; one set criterion keeps all
            // three stored ones.
            if (Sort_Criteria_1 == DATA_DRAWING && Sort_Criteria_2 == DATA_DRAWING && Sort_Criteria_3 == DATA_DRAWING)
            {
                Sort_Criteria_1 = Alternate_Criteria;
                Sort_Criteria_1_Ascending = Alternate_Criteria_Ascending;
            }

            if (this.Timescale == null)
            {
                this.Timescale = new Timescale();
            }
            // Week start and fiscal year are copied from the project header on every bind,
            // overriding values read with the timescale.
            this.Timescale.WeekStart = mFile.ProjectHeader.WeekStartDay;
            this.Timescale.YearStart = mFile.ProjectHeader.FiscalYear;

            // Filter lookup mirrors the group lookup: item type and name must both match, first
            // match wins.
            foreach (Filter f in mFile.Filters)
            {
                if (f.Type == ItemsType && f.Name == FilterName)
                {
                    this.Filter = f;
                    break;
                }
            }

            // Fallback to the first filter of this type with no rows, rewriting FilterName to
            // match.
            if (this.Filter == null)
            {
                foreach (Filter f in mFile.Filters)
                {
                    if (f.Type == ItemsType && f.Rows.Count == 0)
                    {
                        Filter = f;
                        FilterName = this.Filter.Name;
                        break;
                    }
                }
            }

            //var2 data may not contain autofilter data but use e.g. the legacy AutoFilterInfoFields are pasted into the file
            //if so, the project acts wrongly
            try
            {
                // A new AutoFilter is built when none was read or ID is -1. Any exception in this
                // block is caught and ignored, leaving the AutoFilter in whatever state it had
                // reached.
                if (this.AutoFilter == null || ID == -1)
                    this.AutoFilter = new AutoFilter(mFile);

                // Summary-row display follows the project header on every bind.
                this.AutoFilter.ShowSummaryRows = mFile.ProjectHeader.ShowSummaryTasks;

                //for new or updated existing table fields, update autofilter columns list
                if (this.Table != null)
                {
                    // Table columns missing from the AutoFilter get an "all items" column filter,
                    // so new columns become filterable while existing column settings stay.
                    foreach (Column col in this.Table.Columns)
                    {
                        if (!this.AutoFilter.Columns.ContainsKey(col.FieldType))
                        {
                            ColumnAutoFilter colAutoFilter = new ColumnAutoFilter(mFile, AutoFilterListItemGenericTag.GenericInformationTypes.All, col.FieldType, ItemsType, ScreenType);
                            this.AutoFilter.AddColumn(col.FieldType, colAutoFilter);
                        }
                    }
                }
            }
            catch
            {
            }

            //View sort
            if (this.Sort == null)
            {
                // Recreated only when something nulled it after construction; KeepOutlineStructure
                // is turned on for the new instance.
                this.Sort = new Sort();
                this.Sort.KeepOutlineStructure = true;
            }

            Resort = true;
        }

        /// <summary>
        /// Recreates any nulled stage list and resets a zero MinRowHeight to 19; Clone calls it on
        /// each copy.
        /// </summary>
        public void MakeSureOfReferences()
        {
            if (m_allTasksViewsSort == null)
                m_allTasksViewsSort = new ArrayList();
            if (m_allTasksViewsFilter == null)
                m_allTasksViewsFilter = new ArrayList();
            if (m_allTasksViewsSortFilter == null)
                m_allTasksViewsSortFilter = new ArrayList();
            if (m_allTasksViewsSortFilterAutoFilter == null)
                m_allTasksViewsSortFilterAutoFilter = new ArrayList();

            if (m_allResourcesViewsSort == null)
                m_allResourcesViewsSort = new ArrayList();
            if (m_allResourcesViewsFilter == null)
                m_allResourcesViewsFilter = new ArrayList();
            if (m_allResourcesViewsSortFilter == null)
                m_allResourcesViewsSortFilter = new ArrayList();

            if (MinRowHeight == 0)
            {
                MinRowHeight = 19;
            }
        }
        #endregion

        /// <summary>
        /// True with no group or a group flagged as no-group; insert, the above-task lookup and
        /// ProcessTask branch on it.
        /// </summary>
        public bool HasNoGroup
        {
            get { return (this.Group == null || this.Group.IsNoGroup); }
        }

        /// <summary>
        /// True only when a group is set and flagged as a risk group.
        /// </summary>
        public bool IsRisk
        {
            get
            {
                return (this.Group != null && this.Group.IsRisk);
            }
        }

        /// <summary>
        /// Get all items in a parent/subitem structure
        /// </summary>
        public void FillAllItems()
        {
            //----------------- Fill parent/subitem list

            ItemObject AllItem;

            // Maps UniqueID to node so parents can be linked in a second pass. Hashtable.Add
            // throws on a repeated key, so two items with the same UniqueID stop the build. Screen
            // types not listed below leave AllItems empty.
            Hashtable hash = new Hashtable();
            AllItems.Clear();

            switch (ScreenType)
            {
                #region Task

                case ScreenTypes.GANTT_CHART:
                case ScreenTypes.TASK_SHEET:
                case ScreenTypes.CALENDAR:

                    //Make List of All tasks with their Unique ID
                    foreach (Task aTask in mFile.AllTasks)
                    {
                        // The project summary task (UniqueID 0) is included only when the header
                        // shows it.
                        if (aTask.UniqueID != 0 || mFile.ProjectHeader.ShowProjectSummaryTask)
                        {
                            AllItem = new ItemObject();
                            AllItem.Item = aTask;
                            AllItem.UID = aTask.UniqueID;
                            AllItem.Type = ItemsTypes.TASK;

                            AllItems.Add(AllItem);
                            hash.Add(AllItem.UID, AllItem);
                        }
                    }

                    //Tell each one who it's parent is.
                    foreach (ItemObject Item in AllItems)
                    {
                        // A parent is linked only when its node exists, so children of an excluded
                        // project summary become roots.
                        int pUID = ((Task)Item.Item).ParentTask.UniqueID;

                        if (hash.Contains(pUID))
                        {
                            Item.Parent = (ItemObject)hash[pUID];

                            Item.Parent.SubItems.Add(Item);
                        }
                    }
                    break;
                #endregion
                #region Resource
                // Resource sheets, graphs and team planners produce a flat list; resources get no
                // parent links.
                case ScreenTypes.RESOURCE_SHEET:
                case ScreenTypes.RESOURCE_GRAPH:
                case ScreenTypes.TEAM_PLANNER:

                    //Make List of All resources with their Unique ID
                    foreach (Resource aRess in mFile.AllResources)
                    {
                        AllItem = new ItemObject();
                        AllItem.Item = aRess;
                        AllItem.UID = aRess.UniqueID;
                        AllItem.Type = ItemsTypes.RESOURCE;

                        AllItems.Add(AllItem);
                        hash.Add(AllItem.UID, AllItem);
                    }
                    break;
                #endregion
                #region Resource Usage
                // Resource usage skips the map because no linking pass follows.
                case ScreenTypes.RESOURCE_USAGE:

                    //Make List of All resources with their Unique ID
                    foreach (Resource aRess in mFile.AllResources)
                    {
                        AllItem = new ItemObject();
                        AllItem.Item = aRess;
                        AllItem.UID = aRess.UniqueID;
                        AllItem.Type = ItemsTypes.RESOURCE;

                        AllItems.Add(AllItem);
                    }
                    break;
                #endregion
                #region Task Usage
                // Task usage builds the same tree as the task screens above.
                case ScreenTypes.TASK_USAGE:

                    //Make List of All tasks with their Unique ID
                    foreach (Task aTask in mFile.AllTasks)
                    {
                        if (aTask.UniqueID != 0 || mFile.ProjectHeader.ShowProjectSummaryTask)
                        {
                            AllItem = new ItemObject();
                            AllItem.Item = aTask;
                            AllItem.UID = aTask.UniqueID;
                            AllItem.Type = ItemsTypes.TASK;

                            AllItems.Add(AllItem);
                            hash.Add(AllItem.UID, AllItem);
                        }
                    }

                    //Tell each one who it's parent is.
                    foreach (ItemObject Item in AllItems)
                    {
                        int pUID = ((Task)Item.Item).ParentTask.UniqueID;

                        if (hash.Contains(pUID))
                        {
                            Item.Parent = (ItemObject)hash[pUID];

                            Item.Parent.SubItems.Add(Item);
                        }
                    }
                    break;
                    #endregion
            }
        }

        /// <summary>
        /// Copy all to Items and filter/sort
        /// </summary>
        public void FillItems()
        {
            if (Regroup)
            {
            }

            // Filtering and sorting each replace Items with their result; all three flags are
            // cleared afterwards whether or not anything ran.
            if (Refilter)
            {
                this.Items = this.Filter.FilterList(Items, Highlight, Name);
            }

            if (Resort)
            {
                this.Items = this.Sort.SortList(Items);
            }

            Regroup = false;
            Refilter = false;
            Resort = false;
        }

        /// <summary>
        /// Refills from the bound file and the view's own Name.
        /// </summary>
        public virtual void Fill()
        {
            Fill(mFile, Name);
        }

        /// <summary>
        /// Task path: copy the file's tasks, drop the project summary if hidden, sort through
        /// SortFunctions, filter or highlight, then group into m_allTasksViewsSortFilter. Resource
        /// path: sort, group a copy of AllItemsSorted, then filter or highlight into AllResources.
        /// </summary>
        public virtual void Fill(MPPFile mFile, string ViewName)
        {
            if (InCollaboration)
            {
                FillCollaborative();
                return;
            }

            if (mFile == null)
                throw new Exception("ViewData.Fill: mFile is null");

            // An already bound file is kept; the argument only fills a null binding.
            if (this.mFile == null)
                this.mFile = mFile;

            if (this.mFile == null)
                throw new Exception("ViewData.Fill: this.mFile is null");

            // Highlight is only raised here, never lowered, so clearing HighlightFilter alone does
            // not turn highlighting off.
            if (HighlightFilter)
            {
                Highlight = HighlightFilter;
            }

            ArrayList list;
            //Task View
            if (ItemsType == ClassType.TASK)
            {
                // ArrayList.Clone is shallow, so removing the summary from this copy leaves
                // mFile.AllTasks untouched while the Task objects stay shared.
                list = (ArrayList)mFile.AllTasks.Clone();

                if (!mFile.ProjectHeader.ShowProjectSummaryTask)
                {
                    // TasksUniqueIDs maps unique ids to tasks; id 0 is the project summary.
                    if (mFile.TasksUniqueIDs.Contains(0))
                    {
                        Task projTask = (Task)mFile.TasksUniqueIDs[0];
                        list.Remove(projTask);
                    }
                }

                // AllTasks holds the candidate list before sorting and is read back afterwards, so
                // the list below is whatever order Sort left in it.
                AllTasks = list;

                SortFunctions sort = new SortFunctions(ItemsType, mFile);
                sort.Sort(this);

                list = AllTasks;

                // Highlight mode keeps every task in the filter stage and adds Name to the
                // Highlighted set of each match.
                if (Highlight)
                {
                    ArrayList Filter_Tasks = this.Filter.FilterList(list, Highlight, Name);
                    m_allTasksViewsFilter = list;
                    AllItems = list;
                    foreach (Task t in Filter_Tasks)
                    {
                        t.Highlighted.Add(Name);
                    }
                }
                else
                {
                    // Filter mode keeps only matches and removes Name from their Highlighted sets.
                    m_allTasksViewsFilter = this.Filter.FilterList(list, Highlight, Name);
                    AllItems = list;
                    foreach (Task t in m_allTasksViewsFilter)
                    {
                        t.Highlighted.Remove(Name);
                    }
                }

                // Grouping runs last, on the filtered list, and fills the sort-filter stage.
                m_allTasksViewsSortFilter = this.Group.GroupList(m_allTasksViewsFilter, mFile, Name);
            }
            //Resource view
            else
            {
                SortFunctions sort = new SortFunctions(ItemsType, mFile);
                sort.Sort(this);

                //clone/use the unfiltered resources
                list = (ArrayList)AllItemsSorted.Clone();
                // Resources are grouped before filtering, the reverse of the task order, starting
                // from a copy of the sorted list AllItemsSorted.
                list = this.Group.GroupList(list, mFile, Name);

                if (Highlight)
                {
                    ArrayList Filter_Resources = this.Filter.FilterList(list, Highlight, Name);
                    AllResources = list;
                    foreach (Resource r in Filter_Resources)
                    {
                        r.Highlighted.Add(Name);
                    }
                }
                else
                {
                    AllResources = this.Filter.FilterList(list, Highlight, Name);
                    // The type check lets the list carry objects other than Resource, which are
                    // skipped.
                    foreach (object obj in AllResources)
                    {
                        if (obj is Resource)
                        {
                            Resource r = (Resource)obj;
                            r.Highlighted.Remove(Name);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Collaboration variant of Fill: it rewrites ParentItem for this view, applies the
        /// AutoFilter when the file has it active, and filters starting from AllItemsSorted; task
        /// lists are not grouped here.
        /// </summary>
        public void FillCollaborative()
        {

            if (mFile == null)
                throw new Exception("ViewData.Fill: mFile is null");

            if (mFile == null)
                mFile = this.mFile;

            if (mFile == null)
                throw new Exception("ViewData.Fill: this.mFile is null");

            if (HighlightFilter)
            {
                Highlight = HighlightFilter;
            }

            ArrayList list;
            //Task View
            if (ItemsType == ClassType.TASK)
            {
                // Set when the project summary is removed, so its direct children get a null
                // parent for this view and show at the top level.
                bool TBSP = false;
                list = (ArrayList)mFile.AllTasks.Clone();

                if (!mFile.ProjectHeader.ShowProjectSummaryTask)
                {
                    if (mFile.TasksUniqueIDs.Contains(0))
                    {
                        Task projTask = (Task)mFile.TasksUniqueIDs[0];
                        list.Remove(projTask);
                        TBSP = true;
                    }
                }

                foreach (Task t in list)
                {
                    // Every task's entry for this view is reset to its outline parent before
                    // sorting.
                    t.ParentItem[Name] = t.ParentTask;
                    if (t.ParentTask != null && t.ParentTask.UniqueID == 0 && TBSP)
                    {
                        t.ParentItem[Name] = null;
                    }
                }

                AllTasks = list;
                // Snapshot of the unsorted list, which the AutoFilter result replaces when the
                // file has auto-filtering active.
                m_allTasksViewsSortFilter = (ArrayList)AllTasks.Clone();
                SortFunctions sort = new SortFunctions(ItemsType, mFile);
                sort.Sort(this);


                // The filter input is the sorted list unless the AutoFilter result replaces it.
                list = AllItemsSorted;

                if (mFile.AutoFilterActive)
                {
                    m_allTasksViewsSortFilter = this.AutoFilter.AutoFilterList(m_allTasksViewsSortFilter, Name);
                    list = m_allTasksViewsSortFilter;
                }

                // Highlight and filter handling match Fill's task path.
                if (Highlight)
                {
                    ArrayList Filter_Tasks = this.Filter.FilterList(list, Highlight, Name);
                    m_allTasksViewsFilter = list;
                    AllItems = list;
                    foreach (Task t in Filter_Tasks)
                    {
                        t.Highlighted.Add(Name);
                    }
                }
                else
                {
                    m_allTasksViewsFilter = this.Filter.FilterList(list, Highlight, Name);
                    AllItems = list;
                    foreach (Task t in m_allTasksViewsFilter)
                    {
                        t.Highlighted.Remove(Name);
                    }
                }
            }
            //Resource view
            else
            {
                // Resource handling matches Fill's resource path.
                SortFunctions sort = new SortFunctions(ItemsType, mFile);
                sort.Sort(this);

                //clone/use the unfiltered resources
                list = (ArrayList)AllItemsSorted.Clone();
                list = this.Group.GroupList(list, mFile, Name);

                if (Highlight)
                {
                    ArrayList Filter_Resources = this.Filter.FilterList(list, Highlight, Name);
                    AllResources = list;
                    foreach (Resource r in Filter_Resources)
                    {
                        r.Highlighted.Add(Name);
                    }
                }
                else
                {
                    AllResources = this.Filter.FilterList(list, Highlight, Name);
                    foreach (object obj in AllResources)
                    {
                        if (obj is Resource)
                        {
                            Resource r = (Resource)obj;
                            r.Highlighted.Remove(Name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// go through all tasks and link them in rollup tasks
        /// </summary>
        public void SetRollupTasks()
        {
            // Clearing the project summary's parent makes every ancestor walk below end at it.
            Task sumTaskZero = mFile.getTaskByUniqueID(0);

            if (sumTaskZero != null)
            {
                sumTaskZero.ParentTask = null;
            }

            // Links each real, non-summary, non-subproject task to every ancestor that rolls up,
            // or to every ancestor when GLayout.AlwaysRollup is set. Contains prevents duplicates,
            // so repeated calls add nothing twice but keep links from earlier calls;
            // SetRollupTasks(true) clears first.
            foreach (Task t in AllTasks)
            {
                if (!t.IsNull) //and not summary task
                {
                    if (!t.Summary.Bool && !t.IsSubproject)
                    {
                        // Example: for a task under B under A with only A flagged Rollup, the task
                        // is added to A's RollupTasks and not to B's.
                        for (Task parent = t.ParentTask; parent != null; parent = parent.ParentTask)
                        {
                            if (parent.Rollup.Bool || GLayout.AlwaysRollup)
                            {
                                if (!parent.RollupTasks.Contains(t))
                                {
                                    parent.RollupTasks.Add(t);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears existing rollup links first when asked, then relinks.
        /// </summary>
        public void SetRollupTasks(bool clearExisting)
        {
            if (clearExisting)
            {
                ClearRollupTasks();
            }
            SetRollupTasks();
        }

        public void ClearRollupTasks()
        {
            // Null rows and tasks without a RollupTasks list are skipped.
            foreach (Task t in AllTasks)
            {
                if (t.IsNull || t.RollupTasks == null)
                    continue;
                t.RollupTasks.Clear();
            }
        }
        public override string ToString()
        {
            return (Name != string.Empty) ? Name : "";
        }

        /// <summary>
        /// True only when all six filter-stage lists are null, which Dispose produces.
        /// </summary>
        public bool IsDisposed()
        {
            return (
                m_allResourcesViewsFilter == null
                && m_allResourcesViewsSortFilter == null
                && m_allResourcesViewsSortAutoFilter == null
                && m_allTasksViewsFilter == null
                && m_allTasksViewsSortFilter == null
                && m_allTasksViewsSortFilterAutoFilter == null
                );
        }

        /// <summary>
        /// ArrayList.Clear empties each shared instance before the field is nulled, so a caller
        /// still holding AllTasks, AllResources or Items sees it empty. The view must be rebound
        /// with SetRel before any further use.
        /// </summary>
        public void Dispose()
        {
            if (m_allResourcesViewsFilter != null)
            {
                m_allResourcesViewsFilter.Clear();
                m_allResourcesViewsFilter = null;
            }
            if (m_allResourcesViewsSortFilter != null)
            {
                m_allResourcesViewsSortFilter.Clear();
                m_allResourcesViewsSortFilter = null;
            }
            if (m_allResourcesViewsSortAutoFilter != null)
            {
                m_allResourcesViewsSortAutoFilter.Clear();
                m_allResourcesViewsSortAutoFilter = null;
            }

            if (m_allTasksViewsFilter != null)
            {
                m_allTasksViewsFilter.Clear();
                m_allTasksViewsFilter = null;
            }
            if (m_allTasksViewsSortFilter != null)
            {
                m_allTasksViewsSortFilter.Clear();
                m_allTasksViewsSortFilter = null;
            }
            if (m_allTasksViewsSortFilterAutoFilter != null)
            {
                m_allTasksViewsSortFilterAutoFilter.Clear();
                m_allTasksViewsSortFilterAutoFilter = null;
            }

            if (Items != null)
            {
                Items.Clear();
                Items = null;
            }
            if (AllItems != null)
            {
                AllItems.Clear();
                AllItems = null;
            }
            if (AllItemsSorted != null)
            {
                AllItemsSorted.Clear();
                AllItemsSorted = null;
            }
            // AutoFilterAllTasks may hand this same AutoFilter to subproject views, so disposing
            // it here affects them too.
            if (this.AutoFilter != null)
            {
                this.AutoFilter.Dispose();
                this.AutoFilter = null;
            }

            _mFile = null;

            this.ProgressLines = null;
            this.Table = null;
            this.Filter = null;
            this.Group = null;
            this.Sort = null;
            this.Timescale = null;
            LowerTimescale = null;
        }

        //Clone
        #region ICloneable Members

        public object Clone()
        {
            // Copies settings, not content: stage lists, file binding, table, filter, group and
            // AutoFilter are not copied, the copy keeps its own new Guid and Sort, and print
            // options after PrintBlankPages keep their defaults.
            ViewData clone = new ViewData();

            clone.Layout = Layout;
            clone.Name = Name;
            clone.ScreenType = ScreenType;
            clone.TableName = TableName;
            clone.GroupName = GroupName;
            clone.FilterName = FilterName;
            clone.HighlightFilter = HighlightFilter;
            clone.ShowInMenu = ShowInMenu;
            clone.Top = Top;
            clone.Bottom = Bottom;
            clone.ViewTop = ViewTop;
            clone.ViewBottom = ViewBottom;
            clone.Header_RTF_Left = Header_RTF_Left;
            clone.Header_RTF_Center = Header_RTF_Center;
            clone.Header_RTF_Right = Header_RTF_Right;
            clone.Footer_RTF_Left = Footer_RTF_Left;
            clone.Footer_RTF_Center = Footer_RTF_Center;
            clone.Footer_RTF_Right = Footer_RTF_Right;
            clone.Legend_RTF_Left = Legend_RTF_Left;
            clone.Legend_RTF_Center = Legend_RTF_Center;
            clone.Legend_RTF_Right = Legend_RTF_Right;
            clone.IsLandscape = IsLandscape;
            clone.PaperSizeRawKind = PaperSizeRawKind;
            clone.AdjustTo = AdjustTo;
            clone.IsScaledToAdjust = IsScaledToAdjust;
            clone.FitToXPagesWide = FitToXPagesWide;
            clone.FitByYTall = FitByYTall;
            clone.BordersAroundEveryPage = BordersAroundEveryPage;
            clone.PrintFirstXColumns = PrintFirstXColumns;
            clone.PrintFirstColumns = PrintFirstColumns;
            clone.PrintAllSheetColumns = PrintAllSheetColumns;
            clone.PrintNotes = PrintNotes;
            clone.PrintBlankPages = PrintBlankPages;
            clone.Sort_Criteria_1 = Sort_Criteria_1;
            clone.Sort_Criteria_1_Ascending = Sort_Criteria_1_Ascending;
            clone.Sort_Criteria_2 = Sort_Criteria_2;
            clone.Sort_Criteria_2_Ascending = Sort_Criteria_2_Ascending;
            clone.Sort_Criteria_3 = Sort_Criteria_3;
            clone.Sort_Criteria_3_Ascending = Sort_Criteria_3_Ascending;
            clone.Alternate_Criteria = Alternate_Criteria;
            clone.Alternate_Criteria_Ascending = Alternate_Criteria_Ascending;
            clone.ID = ID;
            clone.ItemsType = ItemsType;
            clone.Split = Split;
            clone.BarRows = BarRows;

            // The timescale is cloned; array and list clones below are shallow, so the style
            // objects inside are shared with the original.
            clone.Timescale = this.Timescale != null ? (Timescale)this.Timescale.Clone() : null;
            // GLayout and GGridlines are assigned by reference, so changing them on either view
            // changes both.
            clone.GLayout = GLayout;
            clone.GGridlines = GGridlines;
            clone.TextStyles = TextStyles != null ? (TextStyle[])TextStyles.Clone() : null;
            clone.BarStyles = BarStyles != null ? (ArrayList)BarStyles.Clone() : null;
            clone.BoxStyles = BoxStyles != null ? (ArrayList)BoxStyles.Clone() : null;
            clone.TextTop = TextTop != null ? (int[])TextTop.Clone() : null;
            clone.TextBottom = TextBottom != null ? (int[])TextBottom.Clone() : null;
            clone.ScreenReconstruct = true;



            // Ensures the copy's stage lists exist and its row height is non-zero.
            clone.MakeSureOfReferences();
            return clone;
        }
        #endregion

        #region Timeline Getter/Setter
        public void SetTimelineTimescale(ZoomlLevel zoomLevel)
        {
            TimelineTimescaleZoomLevel = zoomLevel;
        }

        /// <summary>
        /// Makes the legacy data the source: the other two forms are nulled so their getters
        /// rebuild from it, and the legacy task list and caption styles are imported. Non-timeline
        /// screens ignore the call.
        /// </summary>
        public void SetMppTimelineViewData(TimelineViewData mppTimelineViewData)
        {
            if (ScreenType != ScreenTypes.TIMELINE)
                return;

            TimelineViewDataMpp = mppTimelineViewData;
            TimelineDefinition = null;
            TimelineData = null;

            SetLegacyTimelineData();
        }

        /// <summary>
        /// Imports bar ID from the old XML format block TLVD into a list of tasks (AllTasks)
        /// </summary>
        private void SetLegacyTimelineData()
        {

            // Rebuilds AllTasks from the legacy timeline, bars first in TaskSet order and then
            // callouts, and stores a per-view caption style on each bar's task. Without a bound
            // file nothing changes.
            if (mFile == null)
                return;


            // The displayed list is emptied in place, so any holder of AllTasks sees the rebuild.
            AllTasks.Clear();

            //get the tasks on the timeline, maintaining the original order to help restore the exact order in file save.
            var tasks = TimelineViewDataMpp.TaskSet.Tasks.Where(t => t.OnTimeline == 1).ToArray();

            //we assume that the milestones will come after the tasks when exported and that the tasks may also contain the 
            //"callouts" which're bars that lack a corresponding definition in the TaskSet.Tasks list.
            var milestones = TimelineViewDataMpp.MilestoneSet.Milestones.Where(m => m.OnTimeline == 1).ToArray();


            // Only bars flagged for custom dates with both date strings present count; each one
            // overwrites StartDate and FinishDate.
            TimelineBar[] bars = TimelineViewDataMpp.TimelineBarSet.TimelineBars;
            foreach (TimelineBar bar in bars)
            {
                if (bar.UseCustomDates != 1)
                {
                    continue;
                }

                if (string.IsNullOrEmpty(bar.StartDate))
                {
                    continue;
                }

                if (string.IsNullOrEmpty(bar.FinishDate))
                {
                    continue;
                }

                DateTime start = DateTime.MinValue;
                DateTime.TryParse(bar.StartDate, out start);

                DateTime finish = DateTime.MinValue;
                DateTime.TryParse(bar.FinishDate, out finish);

                StartDate = start;

                FinishDate = finish;

            }
            var taskIDs = (from t in tasks select new { id = t.UniqueId, fmt = t.Format }).Concat(from t in tasks select new { id = t.UniqueId, fmt = t.Format });

            var orderedIds = (from o in taskIDs select new { id = o.id, fmt = o.fmt }).ToArray();

            // Counts resolved tasks so that only the first tasks.Length of them enter AllTasks;
            // the style step below still runs for every entry.
            int taskIdx = 0;
            foreach (var tid in orderedIds)
            {
                long uid = tid.id;

                // Unique ids are narrowed to int for the lookup; an id with no task is skipped and
                // does not advance the counter.
                Task t = mFile.getTaskByUniqueID((int)uid);


                if(t == null)
                {
                    continue;
                }


                // taskIdx++ compares the old count: with three timeline tasks, entries counted 0,
                // 1 and 2 are added and later ones only receive styles.
                if (taskIdx++ < tasks.Length)
                {
                    AllTasks.Add(t);
                }


                // An entry without a format id gets no style; so does one whose id is not in
                // FormatSet.
                int? fmtStr = tid.fmt;
                if (fmtStr == null)
                    continue;

                string taskFmtForegroundColor = "";
                string taskFmtForegroundDarkColor = "";


                // Fetch style information for bar caption
                string colorChange = "";
                string font = "";
                string styleSize = "";
                string underline = "";
                string italic = "";
                string bold = "";
                string strikethru = "";
                int labelStyleType = -1;
                int labelStyleId = -1;
                List<TimelineXml.Style> styleList = new List<TimelineXml.Style>();
                TimelineXml.Format fmt = TimelineViewDataMpp.FormatSet.Formats.FirstOrDefault(fmt1 => fmt1.Id == fmtStr.GetValueOrDefault());
                if (fmt == null)
                    continue;

                if (fmt.Color != null)
                {
                    taskFmtForegroundColor = fmt.Color;
                }

                if (fmt.DarkColor != null)
                {
                    taskFmtForegroundDarkColor = fmt.DarkColor;
                }

                // A label style id of -1 means none, so no text style is looked up.
                if (fmt.LabelTextStyleId != -1)
                {
                    labelStyleId = fmt.LabelTextStyleId;
                }

                TimelineXml.Style textStyle = null;

                if (labelStyleId != -1)
                {
                    textStyle = TimelineViewDataMpp.TextStyleSet.TextStyles.FirstOrDefault(s => s.Id == labelStyleId);
                }

                if (textStyle != null)
                {
                    if (textStyle.Type != -1)
                    {
                        labelStyleType = textStyle.Type;
                    }

                    // The shared base style (Shared == 0) of the same Type goes first and the
                    // specific style second, so the loop below ends on the specific style.
                    TimelineXml.Style commonStyle = TimelineViewDataMpp.TextStyleSet.TextStyles.FirstOrDefault(s => s.Shared == 0 && s.Type == labelStyleType);

                    if (commonStyle != null)
                    {
                        styleList.Add(commonStyle);
                    }

                    styleList.Add(textStyle);
                }


                // Without any style the task keeps whatever Styles entry it already had for this
                // view.
                if (styleList.Count == 0)
                {
                    continue;
                }

                // Read styling details. Assumption is that last style item (most override
                // specific) has the final value(s), so we read them one after another.
                foreach (var aS in styleList)
                {
                    // Every property is reassigned on each pass, to empty when the style leaves it
                    // unset, so only the last style's values remain after the loop.
                    colorChange = aS.Color != null ? aS.Color : string.Empty;
                    styleSize = aS.Size.HasValue ? aS.Size.ToString() : string.Empty;
                    italic = aS.Italic.HasValue ? aS.Italic.ToString() : string.Empty;
                    bold = aS.Bold.HasValue ? aS.Bold.ToString() : string.Empty;
                    underline = aS.Underline.HasValue ? aS.Underline.ToString() : string.Empty;
                    strikethru = aS.Strikethrough.HasValue ? aS.Strikethrough.ToString() : string.Empty;
                    font = aS.Font != null ? aS.Font : string.Empty;
                }

                #region Set the Custom Styles into TextStyle(s) for barStyles
                // A fresh Format replaces any existing entry for this view; its single text style
                // is keyed DATA_DRAWING, the row-wide fallback used for every field.
                Format Tfmt = new Format();

                Tfmt.HasTextStyles = true;

                TextStyleEx TextStyle = new TextStyleEx();

                Tfmt.TextStyles.Add(DATA_DRAWING, TextStyle);

                if (!t.Styles.Contains(Name))
                {
                    t.Styles.Add(Name, Tfmt);
                }
                else
                {
                    t.Styles[Name] = Tfmt;
                }

                // Only the text "1" turns a flag on; empty or any other text leaves it off.
                TextStyle.Bold = bold == "1";
                TextStyle.Italic = italic == "1";
                TextStyle.Underline = underline == "1";
                TextStyle.Strike = strikethru == "1";

                // Colors arrive as hex strings without the leading '#'; without a text color the
                // fixed ARGB value below is used.
                if (colorChange != "")
                {
                    TextStyle.color = MPPColor.FromHtml("#" + colorChange).ToArgb();
                }
                else
                {
                    TextStyle.color = unchecked((int)0xFF000000);
                }
                if (taskFmtForegroundColor != "")
                {
                    TextStyle.backColor = MPPColor.FromHtml("#" + taskFmtForegroundColor).ToArgb();
                }
                if (taskFmtForegroundDarkColor != "")
                {
                    TextStyle.darkBackColor = MPPColor.FromHtml("#" + taskFmtForegroundDarkColor).ToArgb();
                }
                else
                {
                    TextStyle.backColor = unchecked((int)0xFFDFEBF7);
                }
                TextStyle.colorRGB = true;
                TextStyle.FontName = font;
                // float.Parse reads the size with the current culture's number format.
                if (styleSize != string.Empty)
                    TextStyle.FontSize = float.Parse(styleSize);

                #endregion
            }

            // Add logic to support the callouts
            var calloutTasks = TimelineViewDataMpp.CalloutSet.Callouts.Where(ct => ct.OnTimeline == 1).ToArray();

            // Callouts on the timeline are appended after the bars and get no styles.
            foreach (var ct in calloutTasks)
            {
                Task t = mFile.getTaskByUniqueID((int)ct.UniqueId);

                if (t != null)
                {
                    AllTasks.Add(t);
                }
            }

        }

        /// <summary>
        /// Makes the given definition the source: its zoom is stored unless zoom-to-screen is on,
        /// and the legacy and display forms are nulled so they are rebuilt from it. Non-timeline
        /// screens ignore the call.
        /// </summary>
        public void SetTimelineDefinition(TimelineDefinition timelineDefinition)
        {
            if (ScreenType != ScreenTypes.TIMELINE)
                return;

            TimelineDefinition = timelineDefinition;

            if (!timelineDefinition.Options.ZoomToScreen)
            {
                if (timelineDefinition.Options.TimescaleConfiguration != null)
                {
                    SetTimelineTimescale(timelineDefinition.Options.TimescaleConfiguration);
                }
            }

            TimelineViewDataMpp = null;
            TimelineData = null;
        }

        /// <summary>
        /// Replaces the display data and nulls the legacy form; the definition is kept.
        /// </summary>
        public void SetTimelineDate(Models.TimelineData timelineData)
        {
            if (ScreenType != ScreenTypes.TIMELINE)
                return;

            TimelineData = timelineData;

            TimelineViewDataMpp = null;
        }

        /// <summary>
        /// m_TimelineDefinition has already been set before this call
        /// </summary>
        private void ComputeMppTimelineViewData()
        {
            // Converts the definition into legacy form. With no definition the result is an empty
            // legacy object, and non-timeline screens produce nothing.
            if (ScreenType != ScreenTypes.TIMELINE)
            {
                return;
            }


            if (m_TimelineDefinition == null)
            {
                TimelineViewDataMpp = new TimelineViewData();

                return;
            }


            if (!TimelineDefinition.Options.ZoomToScreen)
            {

                // A definition that is not zoom-to-screen but has no zoom level is switched to
                // zoom-to-screen.
                if (TimelineDefinition.Options.TimescaleConfiguration == null)
                {
                    TimelineDefinition.Options.ZoomToScreen = true;
                }
                else
                {
                    // Otherwise the zoom's unit, count and label are copied into all three tiers
                    // of Timescale, which must already exist.
                    ZoomlLevel zoomLevel = TimelineDefinition.Options.TimescaleConfiguration;

                    SetTimelineTimescale(zoomLevel);

                    // The chained assignment gives the top, middle and bottom tiers the same
                    // value.
                    Timescale.TopTier.Units = Timescale.MiddleTier.Units = Timescale.BottomTier.Units = (UnitsTypes)zoomLevel.Unit;

                    Timescale.TopTier.Count = Timescale.MiddleTier.Count = Timescale.BottomTier.Count = zoomLevel.Count;

                    Timescale.TopTier.Label = Timescale.MiddleTier.Label = Timescale.BottomTier.Label = (int)zoomLevel.Label;

                    Timescale.TopTier.Align = Timescale.MiddleTier.Align = Timescale.BottomTier.Align = 0;

                    Timescale.TopTier.TickLines = Timescale.MiddleTier.TickLines = Timescale.BottomTier.TickLines = true;


                    Timescale.TopTier.UseFiscalYear = Timescale.MiddleTier.UseFiscalYear = Timescale.BottomTier.UseFiscalYear = true;

                    // As when you change back to project zoom, then select the timeline zoom and save

                    Timescale.Show = (int)TimescaleValues.ShowOptions.Middle_Bottom;

                    // The timescale is fixed to one row of height.
                    Timescale.HeightRows = 1;
                    Timescale.HeightFixed = true;
                }
            }

            TimelineViewDataMpp = TimelineDefinitionConvertor.ToMppTimelineViewData(TimelineDefinition);
        }

        /// <summary>
        /// when opening a new instance of this file, m_TimelineViewDataMpp has already been set before this call
        /// </summary>
        private void ComputeTimelineDefinition()
        {
            // Without legacy data an empty definition results; otherwise it is converted and,
            // unless zoom-to-screen, given the stored zoom level.
            if (ScreenType != ScreenTypes.TIMELINE)
            {
                return;
            }



            if (m_TimelineViewDataMpp == null)
            {
                TimelineDefinition = new TimelineDefinition();

                return;
            }

            TimelineDefinition = TimelineDefinitionConvertor.ToNewTimelineDefinition(m_TimelineViewDataMpp);

            if (!TimelineDefinition.Options.ZoomToScreen)
            {
                TimelineDefinition.Options.TimescaleConfiguration = TimelineTimescaleZoomLevel;
            }
        }

        /// <summary>
        /// Builds display data from the definition: each task, callout and milestone entry is
        /// resolved by unique id in mFile, so an id with no matching task makes the conversion
        /// throw. Non-timeline screens return without building anything.
        /// </summary>
        public void ComputeTimelineData()
        {
            if (ScreenType != ScreenTypes.TIMELINE)
            {
                return;
            }

            if (mFile == null)
            {
                throw new NullReferenceException("mFile");
            }

            // Reading TimelineDefinition here may first build it from legacy data through the lazy
            // getter.
            if (TimelineDefinition == null)
            {
                throw new NullReferenceException("TimelineDefinition");
            }

            Models.TimelineData timelineData = new Models.TimelineData();

            timelineData.ProjectStart = mFile.ProjectHeader.StartDate;

            timelineData.ProjectFinish = mFile.ProjectHeader.FinishDate;

            timelineData.TaskBarsData = TimelineDefinition.Tasks
                                                .Select(t =>
                                                {
                                                    Task task = mFile.getTaskByUniqueID((int)t.TaskUniqueID);

                                                    // Progress is Percent times 100 truncated toward
                                                    // zero: 0.456 gives 45. Duration joins the value and
                                                    // unit text with a space.
                                                    Models.TaskData data = new Models.TaskData
                                                    {
                                                        TaskUniqueID = task.UniqueID,
                                                        Name = task.Name,
                                                        Start = (DateTime)task.Start,
                                                        Finish = (DateTime)task.Finish,
                                                        Progress = (int)(task.PercentComplete.Percent * 100),
                                                        Duration = task.Duration.GetDurationAsString() + " " + task.Duration.GetTypeAsString()
                                                    };

                                                    return data;
                                                })
                                                .ToArray();

            timelineData.CalloutsData = TimelineDefinition.Callouts
                                                  .Select(t =>
                                                  {
                                                      Task task = mFile.getTaskByUniqueID((int)t.TaskUniqueID);

                                                      Models.TaskData data = new Models.TaskData
                                                      {
                                                          TaskUniqueID = task.UniqueID,
                                                          Name = task.Name,
                                                          Start = (DateTime)task.Start,
                                                          Finish = (DateTime)task.Finish,
                                                          Progress = (int)(task.PercentComplete.Percent * 100),
                                                          Duration = task.Duration.GetDurationAsString() + " " + task.Duration.GetTypeAsString()
                                                      };

                                                      return data;
                                                  })
                                                  .ToArray();

            // Milestone entries carry only a start; Finish and Duration keep their defaults.
            timelineData.MilestonesData = TimelineDefinition.Milestones
                                                  .Select(t =>
                                                  {
                                                      Task task = mFile.getTaskByUniqueID((int)t.TaskUniqueID);

                                                      Models.TaskData data = new Models.TaskData
                                                      {
                                                          TaskUniqueID = task.UniqueID,
                                                          Name = task.Name,
                                                          Start = (DateTime)task.Start,
                                                          Progress = (int)(task.PercentComplete.Percent * 100)
                                                      };

                                                      return data;
                                                  })
                                                  .ToArray();


            // Stored through the private setter, so the next getter read returns it without
            // recomputing.
            TimelineData = timelineData;
        }
        #endregion

        #region Project Web Access Support

        /// <summary>
        /// Creates or refreshes a same-named ViewData in each subproject file's subViews, copying
        /// item type, highlight, sort criteria and a clone of the filter. SortAllTasks,
        /// FilterAllTasks and AutoFilterAllTasks index subViews[Name] directly, so this must run
        /// first.
        /// </summary>
        public void PrepareSubviews()
        {
            List<MPPFile> subFiles = mFile.GetAllSubprojects().Select(s => s.subFile).ToList();
            foreach (MPPFile f in subFiles)
            {
                ViewData v;
                if (f.subViews.ContainsKey(Name))
                {
                    v = f.subViews[Name];
                }
                else
                {
                    v = new ViewData();
                    v.Name = Name;
                    v.mFile = f;
                    f.subViews.Add(Name, v);
                }

                v.ItemsType = ItemsType;
                v.Highlight = Highlight;

                if (v.ItemsType == ClassType.TASK)
                {
                    // Every subproject task except its project summary; each stage gets its own
                    // shallow copy so editing one stage list does not change another.
                    ArrayList al = new ArrayList(f.AllTasks.Where(t => ((Task)t).UniqueID != 0).ToList());

                    v.AllItems = (ArrayList)al.Clone();
                    v.AllTasks = (ArrayList)al.Clone();
                    v.m_allTasksViewsSort = (ArrayList)al.Clone();
                    v.m_allTasksViewsFilter = (ArrayList)al.Clone();
                    v.m_allTasksViewsSortFilter = (ArrayList)al.Clone();

                }
                // Subview Sort objects take only KeepOutlineStructure; the criteria fields are
                // copied separately below.
                v.Sort.KeepOutlineStructure = this.Sort.KeepOutlineStructure;

                v.Sort_Criteria_1 = Sort_Criteria_1;
                v.Sort_Criteria_1_Ascending = Sort_Criteria_1_Ascending;
                v.Sort_Criteria_2 = Sort_Criteria_2;
                v.Sort_Criteria_2_Ascending = Sort_Criteria_2_Ascending;
                v.Sort_Criteria_3 = Sort_Criteria_3;
                v.Sort_Criteria_3_Ascending = Sort_Criteria_3_Ascending;
                // Each subview gets its own filter copy, so the filters can be changed
                // independently.
                v.Filter = (Filter)Filter.Clone();
            }
        }

        /// <summary>
        /// Sorts this view, then each subproject's same-named view.
        /// </summary>
        public void SortAllTasks()
        {
            SortTasks();

            List<MPPFile> subFiles = mFile.GetAllSubprojects().Select(s => s.subFile).ToList();
            foreach (MPPFile f in subFiles)
            {
                f.subViews[Name].SortTasks();
            }
        }

        public void SortTasks()
        {
            SortFunctions sort = new SortFunctions(ItemsType, mFile);
            sort.Sort(this);
            // After sorting, the displayed list becomes a copy of the sort-filter stage list.
            AllTasks = (ArrayList)m_allTasksViewsSortFilter.Clone();
        }

        /// <summary>
        /// Subprojects are filtered in reverse GetAllSubprojects order before the master, which
        /// filters last. A file with default items uses its default visible list instead. With
        /// summary tasks hidden, summaries and hidden tasks are then dropped from the result.
        /// </summary>
        public void FilterAllTasks()
        {
            if (!mFile.HasDefaultItems())
            {
                List<MPPFile> subFiles = mFile.GetAllSubprojects().Select(s => s.subFile).ToList();
                subFiles.Reverse();

                foreach (MPPFile f in subFiles)
                {
                    f.subViews[Name].FilterTasks(true);
                }

                FilterTasks(false);
            }
            else
            {
                m_allTasksViewsSortFilter = mFile.GetDefaultVisibleItems(true);
            }
            if (!mFile.ProjectHeader.ShowSummaryTasks)
                m_allTasksViewsSortFilter = new ArrayList(((System.Collections.IEnumerable)m_allTasksViewsSortFilter).Cast<Task>().Where(t => !t.IsSummary && !t.IsHidden).ToList());
        }

        /// <summary>
        /// Filters a copy of AllTasks into the filter and sort-filter stages. For subprojects,
        /// ParentItem holds ParentTask while the filter runs and VisibleParentTask afterwards.
        /// </summary>
        public void FilterTasks(bool subproject = false)
        {
            ArrayList list = (ArrayList)AllTasks.Clone();

            if (subproject)
            {
                foreach (Task t in list)
                    t.ParentItem[Name] = t.ParentTask;
            }

            if (Highlight)
            {
                ArrayList Filter_Tasks = this.Filter.FilterList(list, Highlight, Name);
                m_allTasksViewsFilter = list;
                AllItems = list;
                foreach (Task t in Filter_Tasks)
                {
                    t.Highlighted.Add(Name);
                }
            }
            else
            {
                m_allTasksViewsFilter = this.Filter.FilterList(list, Highlight, Name);
                AllItems = list;
                // Unlike Fill, highlight marks are removed from every task in the list, not only
                // from matches.
                foreach (Task t in list)
                {
                    t.Highlighted.Remove(Name);
                }
            }

            if (subproject)
            {
                foreach (Task t in list)
                    t.ParentItem[Name] = t.VisibleParentTask;
            }

            // The sort-filter stage becomes a copy of the filter result.
            m_allTasksViewsSortFilter = (ArrayList)m_allTasksViewsFilter.Clone();
        }

        /// <summary>
        /// Acts only when the file has subprojects: each subview shares this view's AutoFilter and
        /// is auto-filtered in reverse subproject order, then the master; without subprojects
        /// nothing changes.
        /// </summary>
        public void AutoFilterAllTasks()
        {
            if (mFile.HasSubsprojects())
            {
                List<MPPFile> subFiles = mFile.GetAllSubprojects().Select(s => s.subFile).ToList();
                subFiles.Reverse();

                foreach (MPPFile f in subFiles)
                {
                    ViewData v = f.subViews[Name];

                    ArrayList al = new ArrayList(f.AllTasks.Where(t => ((Task)t).UniqueID != 0).ToList());

                    v.AllItems = (ArrayList)al.Clone();

                    // The same AutoFilter instance is shared, so every subview filters with the
                    // master's column settings.
                    v.AutoFilter = this.AutoFilter;

                    v.AutoFilterTasks(true);
                }

                AutoFilterTasks(false);

                if (!mFile.ProjectHeader.ShowSummaryTasks)
                    m_allTasksViewsSortFilter = new ArrayList(((System.Collections.IEnumerable)m_allTasksViewsSortFilter).Cast<Task>().Where(t => !t.IsSummary && !t.IsHidden).ToList());
            }
        }

        /// <summary>
        /// AutoFilter counterpart of FilterTasks, with the same ParentItem swap around the filter
        /// call.
        /// </summary>
        public void AutoFilterTasks(bool subproject = false)
        {
            ArrayList list = (ArrayList)AllTasks.Clone();
            if (subproject)
            {
                foreach (Task t in list)
                    t.ParentItem[Name] = t.ParentTask;
            }
            m_allTasksViewsFilter = this.AutoFilter.AutoFilterList(list, Name);
            AllItems = list;

            if (subproject)
            {
                foreach (Task t in list)
                    t.ParentItem[Name] = t.VisibleParentTask;
            }

            m_allTasksViewsSortFilter = (ArrayList)m_allTasksViewsFilter.Clone();
        }
        #endregion

        /// <summary>
        /// Unique ids above 1048576 are looked up as assignments whatever the view type; lower ids
        /// go to tasks or resources by ItemsType, and with merged resources to the merged entry
        /// whose originalUniqueId matches.
        /// </summary>
        internal object GetItemByUid(int uid)
        {
            object item = null;

            // task assignment
            if (uid > 1048576)
            {
                item = mFile.getAssignmentByUniqueID(uid);
            }
            else if (ItemsType == ClassType.TASK)
                item = mFile.getTaskByUniqueID(uid);
            else if (!mFile._MergeResources || mFile.AllResourcesMerged == null)
                item = mFile.getResourceByUniqueID(uid);
            else
                item = mFile.AllResourcesMerged.Values.Where(r => r.originalUniqueId == uid).FirstOrDefault();
            return item;
        }

        /// <summary>
        /// Toggles by looking only at the last bar style: one named "Critical Path" is removed,
        /// otherwise a new one is appended, and then every file task's link colors are refreshed.
        /// BarStyles must be non-empty.
        /// </summary>
        public void ToggleCriticalPath()
        {
            BarStyleGanttChart bsgc = (BarStyleGanttChart)BarStyles[BarStyles.Count - 1];
            string cp = "Critical Path";
            if (bsgc.Style_Name == cp)
            {
                mFile.UserActivityHistory.AddClearCriticalPathActivity(Name);
                BarStyles.Remove(bsgc);
            }
            else
            {
                mFile.UserActivityHistory.AddSetCriticalPathActivity(Name);
                // The Tracking Gantt view passes DATA_DRAWING for this argument, other views 49.
                int cpColor = EnglishName == "Tracking Gantt" ? DATA_DRAWING : 49;
                BarStyleGanttChart bsgc2 = new BarStyleGanttChart(0, 0, 0, 1, 1, 255, 0, 0, 0, DATA_DRAWING, cpColor, DATA_DRAWING, DATA_DRAWING, DATA_DRAWING, cp, 9, 0, 35, 36, 1, true);
                BarStyles.Add(bsgc2);
            }
            foreach (Task t in mFile.AllTasks)
            {
                t.SetLinksColor(mFile, Name);
            }
        }

        /// <summary>
        /// Finds the first bar style named "Task" or text; when found, its middle color holds the
        /// link color while SetLinksColor runs for this view's tasks, then takes the bar color, and
        /// every file task is flagged for a bar refresh.
        /// </summary>
        public void SetBarColor(MPPFile mppFile, MPPColor colorBar, MPPColor colorLink, ViewData view, string text)
        {
            var items = view.BarStyles.OfType<BarStyleGanttChart>().Where(item => (item.Style_Name == "Task" || item.Style_Name == text));
            BarStyleGanttChart bsgc = items.FirstOrDefault();
            if (bsgc != null)
            {
                // Colors pack as A<<24 + B<<16 + G<<8 + R: opaque red (A=255, R=255, others 0)
                // gives 0xFF0000FF.
                bsgc.Middle_Color = (colorLink.A << 24) + (colorLink.B << 16) + (colorLink.G << 8) + colorLink.R;
                foreach (Task t in AllTasks)
                {
                    t.SetLinksColor(mppFile, view.Name);
                }
                bsgc.Middle_Color = (colorBar.A << 24) + (colorBar.B << 16) + (colorBar.G << 8) + colorBar.R;
                ArrayList tasks = mppFile.AllTasks;
                foreach (Task tt in tasks)
                    tt.BarRefresh = true;
            }
        }

        /// <summary>
        /// AllTasks without hidden tasks, in order; the index-based insert, delete, move and copy
        /// methods count rows in this list.
        /// </summary>
        public List<Task> GetVisibleTasks()
        {
            List<Task> lstTasks = new List<Task>();
            foreach (Task task in AllTasks)
            {
                if (!task.IsHidden)
                {
                    lstTasks.Add(task);
                }
            }
            return lstTasks;
        }

        #region Get Tasks
        /// <summary>
        /// Flattens loaded subprojects inline: each task is followed by its subproject's
        /// sort-filter tasks, recursively, skipping each subproject's summary task.
        /// </summary>
        public ArrayList GetAllTasks()
        {
            ArrayList lstTasks = new ArrayList();
            foreach (Task task in AllTasks)
            {
                ProcessTask(task, ref lstTasks);
            }
            return lstTasks;
        }

        /// <summary>
        /// Without grouping, the visible parent is written into this view's ParentItem entry as a
        /// side effect.
        /// </summary>
        private void ProcessTask(Task task, ref ArrayList list)
        {
            if (HasNoGroup)
                task.ParentItem[Name] = task.VisibleParentTask;
            list.Add(task);

            if (task.IsSubprojectLoaded)
            {
                if (task.SubPrjInfo.subFile != null && task.SubPrjInfo.subFile.subViews.ContainsKey(Name))
                {
                    foreach (Task s in task.SubPrjInfo.subFile.subViews[Name].m_allTasksViewsSortFilter)
                    {
                        if (s.UniqueID == 0) continue;
                        ProcessTask(s, ref list);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Subtracts the hidden tasks among positions 0..index: index 3 with only task 1 hidden
        /// gives 2. The post-decrement tests the old value, so index+1 tasks are examined; resource
        /// views return index unchanged.
        /// </summary>
        public int IndexToVisibleIndex(int index)
        {
            int newIndex = index;
            if (ItemsType == ClassType.TASK)
            {
                foreach (Task t in AllTasks)
                {
                    if ((index--) < 0)
                    {
                        break;
                    }
                    if (t.IsHidden)
                    {
                        newIndex--;
                    }
                }
            }
            return newIndex;
        }

        /// <summary>
        /// Indices outside the source list are dropped; repeated indices add the same item again.
        /// (int)ItemsType 0 selects AllTasks, anything else AllResources.
        /// </summary>
        public ArrayList ConvertIndexToItems(List<int> index)
        {
            ArrayList items = new ArrayList();
            ArrayList source = ((int)ItemsType == 0) ? AllTasks : AllResources;

            foreach (int i in index)
                if ((i < source.Count) && (i >= 0))
                    items.Add(source[i]);

            return items;
        }

         /// <summary>
         /// Looks up by VisibleID across the whole file rather than list position: the visible,
         /// non-null task with the greatest VisibleID below the given one, or the project summary
         /// when none exists.
         /// </summary>
         private Task GetFirstTaskAbove(Task task)
        {
            Task result = mFile.AllTasks.Cast<Task>()
                           .Where(t => !t.IsNull && !t.IsHidden && t.VisibleID < task.VisibleID)
                            .OrderByDescending(t => t.VisibleID)
                             .FirstOrDefault();

            if (result == null)
            {
                result = mFile.getTaskByUniqueID(0);
            }
            return result;
        }

        /// <summary>
        /// With a group or an active filter, the row above comes from VisibleID order; otherwise
        /// from position in GetVisibleTasks. A subproject task can be delegated to its subproject's
        /// view when checkSubproject is set.
        /// </summary>
        internal Task AboveTask(Task task, bool checkSubproject = false)
        {
            Task above = null;

            var filterIsApplied = (((this.Filter != null) && (!this.Filter.IsNoFilter)));

            if ((!(HasNoGroup)) || filterIsApplied)
            {
                return GetFirstTaskAbove(task);
            }
            else
            {
                if (checkSubproject)
                {
                    if (task.IsSubprojectTask)
                    {
                        ViewData v = task.ParentFile.subViews[Name];
                        above = v.AboveTask(task, false);
                    }
                    else checkSubproject = false;
                }

                // Reached only when no subproject delegation happened.
                if (!checkSubproject)
                {
                    List<Task> tasks = GetVisibleTasks();
                    int index = tasks.IndexOf(task);
                    above = AboveTask(index, tasks, checkSubproject);
                }
            }
            return above;
        }

        /// <summary>
        /// Scans back from index-1 for the first non-null task; with none, or with index 0, returns
        /// the project summary, or null when the file has none.
        /// </summary>
        internal Task AboveTask(int index, List<Task> tasks, bool skipExternal = false)
        {
            Task above = mFile.getTaskByUniqueID(0);
            for (int i = index - 1; i >= 0; i--)
            {
                Task task = tasks[i];
                if (!task.IsNull)
                {
                    above = task;
                    break;
                }
            }
            return above;
        }

        /// <summary>
        /// The next visible task after the given one, or null when it is last or not visible.
        /// </summary>
        internal Task BelowTask(Task task)
        {
            List<Task> tasks = GetVisibleTasks();
            int index = tasks.IndexOf(task);
            if (index >= 0)
            {
                if (index < tasks.Count - 1)
                    return tasks[index + 1];
            }
            return null;
        }

        /// <summary>
        /// Last non-null, non-hidden file task other than excludeTask, or the project summary when
        /// none qualifies.
        /// </summary>
        internal Task LastTask(Task excludeTask = null)
        {
            Task last = mFile.AllTasks.Cast<Task>().Where(t => !t.IsNull && !t.IsHidden && (t != excludeTask)).LastOrDefault();
            if (last == null) last = mFile.getTaskByUniqueID(0);
            return last;
        }

        /// <summary>
        /// Inserts through the subproject's own view; on a subproject row, insertion happens after
        /// that subproject's summary task. The subview's sort-filter list is then refreshed, the
        /// task named unless blank, and the undo history reset.
        /// </summary>
        public Task InsertSubTask(Task task, bool blank = false)
        {
            Task newTask = null;

            if (task.IsSubproject)
                task = task.SubPrjInfo.subFile.getTaskByUniqueID(0);

            ViewData v = task.ParentFile.subViews[Name];
            newTask = v.InsertTask(task);

            if (newTask != null)
            {
                newTask.IsSubprojectTask = true;
            }
            v.m_allTasksViewsSortFilter = (ArrayList)v.AllTasks.Clone();
            if (!blank) newTask.SetField(14, "<New Task>", true, false, null);

            mFile.undoManager.ResetActions();
            return newTask;
        }

        #region Task Methods
        /// <summary>
        /// Registers one undo action, chooses the row list, inserts and recomputes WBS codes. The
        /// list choice depends on the file's active view: calendar and timeline use the flattened
        /// GetAllTasks, other screens the visible tasks.
        /// </summary>
        public Task InsertTask(int index, Guid? bulkOperationGuid = null)
        {
            if (index == -1) return null;

            ValdeTra.src.support.Tracking.Tracking.Track_InsertTask(ValdeTra.src.support.Tracking.Tracking.InsertNewItemSources.Grid);

            mFile.undoManager.RegisterAction(UndoRedo.ActionType.Row, null, ClassType.NONE, DATA_DRAWING, bulkOperationGuid);

            List<Task> tasks;
            if (mFile.ActiveViewData.ScreenType == ScreenTypes.CALENDAR || mFile.ActiveViewData.ScreenType == ScreenTypes.TIMELINE)
            {
                tasks = GetAllTasks().Cast<Task>().ToList();
            }
            else
            {
                tasks = GetVisibleTasks();
            }

            Task newTask = InsertTask(index, tasks);

            mFile.UpdateWBSCode();

            return newTask;
        }

        /// <summary>
        /// Inserts right after afterTask. An afterTask not in the visible list gives index 0, which
        /// inserts at the top or returns null when the project summary is shown.
        /// </summary>
        public Task InsertTask(Task afterTask)
        {
            List<Task> tasks = GetVisibleTasks();

            int index = tasks.IndexOf(afterTask) + 1;


            Task newTask = InsertTask(index, tasks);

            mFile.UpdateWBSCode();

            return newTask;
        }

        /// <summary>
        /// Registers one undo action for the batch, then pauses registration for the loop; the
        /// finally block recalculates and resumes even if an insert throws. All rows go in at the
        /// same index, so each new task lands above the one inserted before it.
        /// </summary>
        public void InsertTasks(int index, int count, bool blank = false)
        {

            if (index == -1) return;

            try
            {
                mFile.undoManager.RegisterAction(UndoRedo.ActionType.Row, null, ClassType.NONE, DATA_DRAWING, null);
                mFile.undoManager.IsRegisteringPaused = true;
                for (int i = 0; i < count; i++)
                {
                    Task newTask = InsertTask(index);
                    if (!blank) newTask.SetField(14, "<New Task>", false, false, null);
                }
            }
            finally
            {
                mFile.CalculateProject();
                mFile.undoManager.IsRegisteringPaused = false;
            }
        }

        /// <summary>
        /// Core insert. index is a row in tasks, and index equal to the count appends after
        /// LastTask. The new task takes the displaced row's ID and every later file task shifts up
        /// one. It ends as a null row with InitFields and Schedule applied.
        /// </summary>
        public Task InsertTask(int index, List<Task> tasks)
        {
            if (index == -1) return null;
            // Row 0 is refused while the project summary is shown, except in the three views whose
            // localized names are compared here.
            if (index == 0 && mFile.ProjectHeader.ShowProjectSummaryTask && Name != mFile.Lang.ValueForKey("kView_Current_Sprint_Sheet") && Name != mFile.Lang.ValueForKey("kView_Current_Sprint_Board") && Name != mFile.Lang.ValueForKey("kRiskMngRiskView"))
                return null;

            // With grouping, rows under collapsed parents are removed from the caller's list, so
            // index counts only expanded rows.
            if (!HasNoGroup)
                tasks.RemoveAll(t => t.ParentItem.ContainsKey(Name) && t.ParentItem[Name] != null && ((Task)t.ParentItem[Name]).Collapsed);

            // An index past the end first inserts at index-1, recursively: index 7 on a 5-row list
            // creates three tasks, at rows 5, 6 and 7.
            if (index > tasks.Count)
            {
                InsertTask(index - 1, tasks); // this completes collapsed summary tasks
            }

            if (index <= tasks.Count) //if the task is subproject we still continue after adition in ViewData! is it normal?
            {
                Task newTask = new Task();
                newTask.ParentFile = mFile;
                // Unique id and ID come from the file's counters; ID is replaced below when
                // inserting before an existing row.
                newTask.UniqueID = mFile.TaskUniqueID;
                newTask.ID = mFile.TaskID;
                newTask.Created = new MPPDate(mFile, DateTime.Now); 

                //insert task into Allasks list
                if (index < tasks.Count)
                {
                    Task currentTask = tasks[index];
                    // The new task takes the displaced row's ID; the loop further down shifts that
                    // row and all later IDs up one.
                    newTask.ID = currentTask.ID;

                    if (mFile.ProjectHeader.ShowSummaryTasks)
                    {
                        // With summaries shown, the row above decides the parent; at row 0 that is
                        // the project summary or null, at level 1.
                        if (index == 0)
                        {
                            Task above = AboveTask(index, tasks);
                            newTask.OutlineLevel = 1;
                            newTask.ParentTask = above;
                        }
                        else
                        {
                            Task above = AboveTask(index, tasks);
                            // A row above without a Summary value aborts before anything is
                            // inserted.
                            if (above.Summary == null)
                                return null;
                            // Below an expanded summary S at level 2 the new task becomes S's
                            // child at level 3; below a plain task T at level 2 it becomes T's
                            // sibling at level 2.
                            if ((above.Summary.Bool && !above.Collapsed) || above.UniqueID == 0)
                            {
                                newTask.ParentTask = above;
                                newTask.OutlineLevel = above.OutlineLevel + 1;
                            }
                            else
                            {
                                newTask.ParentTask = above.ParentTask;
                                newTask.OutlineLevel = above.OutlineLevel;
                            }
                        }
                    }
                    else
                    {
                        // With summaries hidden, the new task copies the displaced row's parent
                        // and level.
                        newTask.ParentTask = currentTask.ParentTask;
                        newTask.OutlineLevel = currentTask.OutlineLevel;
                    }

                    // Placed before the displaced row in both the view list and the file list.
                    AllTasks.Insert(AllTasks.IndexOf(currentTask), newTask);

                    ArrayList allTasks = mFile.AllTasks;
                    int iindex = allTasks.IndexOf(currentTask);
                    if (iindex < 0) return null;
                    allTasks.Insert(iindex, newTask);

                    foreach (Task t in mFile.AllTasks)
                    {
                        // Inserting at ID 4 moves existing tasks 4, 5 and 6 to 5, 6 and 7;
                        // VisibleID is set equal to the new ID.
                        if ((t.ID >= newTask.ID) && (t != newTask))
                        {
                            t.ID++;
                            t.VisibleID = t.ID;
                        }
                    }
                }
                else
                {
                    // Appending: the parent is LastTask's parent, or LastTask itself when it has
                    // none, one level deeper; a collapsed project summary is expanded so the new
                    // row shows.
                    Task projectTask = LastTask();

                    AllTasks.Add(newTask);
                    mFile.AllTasks.Add(newTask);

                    newTask.ParentTask = (projectTask.ParentTask != null) ? projectTask.ParentTask : projectTask;
                    newTask.OutlineLevel = newTask.ParentTask.OutlineLevel + 1;
                    if (newTask.ParentTask.UniqueID == 0)
                        newTask.ParentTask.Collapsed = false;
                }


                // Every path ends with the parent holding the new child and marked as a summary.
                newTask.ParentTask.ChildTasks.Add(newTask);
                newTask.ParentTask.Summary.Bool = true;
                newTask.VisibleID = newTask.ID;
                newTask.OutlineLevelOriginal = newTask.OutlineLevel;

                // Fields are initialised and dates scheduled before the task is turned into a null
                // row, the state AboveTask, GetSubTasks and the delete helpers test with IsNull.
                newTask.InitFields(false);
                newTask.Schedule(); //schedule after Insert would have calculated the Task start/finish dates
                // The task is appended to the caller's row list rather than placed at its
                // position, so a later call with the same list sees one more row.
                tasks.Add(newTask);

                newTask.SetNull(true);
                // With grouping, the outline level is raised by the number of group rows.
                if (!HasNoGroup)
                    newTask.OutlineLevel += this.Group.Rows.Count;

                mFile.UserActivityHistory.InsertTaskActivity(newTask.UniqueID);

                return newTask;
            }

            return null;
        }

        /// <summary>
        /// Inserts one row and fills it from recurringInfo: name, a true flag field, the calendar
        /// name, a hidden bar and the recurring markers. An oldTask passes on its outline level,
        /// notes and Styles, the last by reference.
        /// </summary>
        public Task InsertRecurringSummaryTask(int index, RecurringTask recurringInfo, Task oldTask = null)
        {
            Task t = InsertTask(index);
            t.SetField(14, recurringInfo.Name, true, false, null);
            t.SetField(82, "true", true, false, null);
            t.SetField(402, recurringInfo.CalendarName, true, false, null);
            t.HideBar = new MPPBool(mFile, true);
            t.Recurring = new MPPBool(mFile, true);
            t.RecurringTask = recurringInfo;

            if (oldTask != null)
            {
                t.SetField(85, oldTask.OutlineLevel.ToString(), true, false, null);
                if (oldTask.Notes != null)
                    t.SetField(94, oldTask.Notes, true, false, null);
                t.Styles = oldTask.Styles;
            }

            return t;
        }

        /// <summary>
        /// Inserts one child per date at consecutive rows, one level below the summary, named with
        /// a 1-based number plus nameOffset: nameOffset 2 names the first child "Name 3". Duplicate
        /// dates get the number of their first occurrence. The project is recalculated once at the
        /// end.
        /// </summary>
        public void InsertRecurringSubTasks(Task summaryTask, int rowIndex, ArrayList taskDates, RecurringTask recurringInfo, string duration, int nameOffset = 0)
        {
            int outlineLevel = summaryTask.OutlineLevel;
            foreach (DateTime date in taskDates)
            {
                Task newTask = InsertTask(rowIndex++);
                newTask.SetField(85, (outlineLevel + 1).ToString(), false, false, null);
                newTask.SetField(14, recurringInfo.Name + " " + (taskDates.IndexOf(date) + nameOffset + 1), false, false, null);
                newTask.SetField(82, "true", false, false, null);
                newTask.SetField(402, recurringInfo.CalendarName, false, false, null);
                newTask.SetField(35, date.ToString(), false, false, null);
                newTask.SetField(29, duration, false, false, null);
                newTask.Recurring = new MPPBool(mFile, true);
            }

            mFile.CalculateProject();
        }

        // Filter duplicate/excess tasks
        private static ICollection<Task> FilterChildrenFromTasksList(ICollection<Task> tasks)
        {
            // Drops every task that has an ancestor in the set, so an indent or outdent moves a
            // subtree once through its top node: selecting A and its child B leaves only A. A set
            // of zero or one task is returned unchanged.
            if (tasks.Count <=1)//Indent/outdent: Indent the subtask and then click on outdent action after selecting the subtask
                return tasks;
            var tasksClone = new HashSet<Task>(tasks);
            ICollection<Task> result = new HashSet<Task>();
            foreach (Task i in tasks)
            {
                var toAdd = true;
                Task t = i;

                // The walk ends at the root or at a task that is its own parent.
                while ((t != null) && (t != t.ParentTask))
                {
                    t = t.ParentTask;
                    if (tasksClone.Contains(t))
                    {
                        toAdd = false;
                        break;
                    }
                }
                if (toAdd)
                    result.Add(i);
            }
            return result;
        }

        /// <summary>
        /// Repeats the one-level change levels times, sharing one bulk Guid when several tasks are
        /// selected. Undo is paused after each pass, so only the first pass registers, and resumed
        /// at the end only if it was not already paused on entry.
        /// </summary>
        private bool ChangeOutlineForTasks(List<Task> tasks, bool outdent, int levels)
        {
            bool isChanged = false;
            bool registerUndo = !mFile.undoManager.IsRegisteringPaused;
            var bulkOperationGuid = tasks.Count > 1 ? (Guid?)Guid.NewGuid() : null;
            for (var i = 0; i < levels; i++)
            {
                isChanged |= ChangeOutlineForTasks(tasks, outdent, bulkOperationGuid);
                mFile.undoManager.Pause();
            }
            if (registerUndo)
                mFile.undoManager.Resume();
            return isChanged;
        }

        /// <summary>
        /// Removes null rows from the caller's list, keeps only the top selected tasks, writes each
        /// one's outline field one level up or down, drops relations between a task and its parent,
        /// and recalculates. The return value comes from the last task processed.
        /// </summary>
        public bool ChangeOutlineForTasks(List<Task> tasks, bool outdent, Guid? bulkOperationGuid)
        {
            bool wereOutlineFieldsChanged = false;

            tasks.RemoveAll(x => x.IsNull);

            ICollection<Task> selectedTasks = FilterChildrenFromTasksList(tasks);

            if (selectedTasks.Count == 0)
                return wereOutlineFieldsChanged;

            int outlineLevel = selectedTasks.First().OutlineLevel;

            // All tasks are lowered first only when outdenting a selection that shares one level;
            // each is raised back just before its own field is written, so tasks later in the loop
            // are still lowered while earlier ones change.
            bool decreaseLevel = selectedTasks.Count > 0 && outdent && selectedTasks.All(x => x.OutlineLevel == outlineLevel);

            if (decreaseLevel)
                selectedTasks.All(x => { x.OutlineLevel -= 1; return true; });

            foreach (Task task in selectedTasks)
            {
                if (decreaseLevel)
                    task.OutlineLevel++;
                outlineLevel = task.OutlineLevel;

                // Field 85 holds the outline level as text, as in the recurring and paste helpers.
                task.SetField(85, (outlineLevel + (outdent ? -1 : 1)).ToString(), false, false, bulkOperationGuid);

                RemoveTaskIncorrectSuccessorRelationsIfExist(task);

                wereOutlineFieldsChanged = !(task.OutlineLevel == outlineLevel);
            }

            mFile.CalculateProject();

            return wereOutlineFieldsChanged;
        }

        /// <summary>
        /// Kanban. This function is used when
        /// demoting tasks after indent and outdent. If such action 
        /// results in parent task becoming the successor or the
        /// predecessor of it's child, this function removes
        /// corresponding relations.
        /// </summary>
        /// <param name="task"></param>
        public void RemoveTaskIncorrectSuccessorRelationsIfExist(Task task)
        {
            // A parent that is the task's predecessor is as incorrect, and that relation is
            // removed the same way.
            if (task.ParentTask != null && task.Predecessors.Cast<MPPRelation>().Any(r => r.RelTask.UniqueID == task.ParentTask.UniqueID))
            {
                // Predecessor relations to the parent are dropped by rewriting field 47 with the
                // others, or with an empty string when none remain.
                MPPRelationList validPredecessors = new MPPRelationList();
                foreach (MPPRelation relation in task.Predecessors)
                    if (relation.RelTask.UniqueID != task.ParentTask.UniqueID)
                        validPredecessors.add(relation);
                task.SetField(47, validPredecessors.Count > 0 ? validPredecessors.ToString() : "", true, false, null);
            }

            /* If task has no successors, no need to check for incorrect
             * successor relations
             */
            if (task.Successors.Count == 0)
            {
                return;
            }

            Task parentTask = task.ParentTask;

            MPPRelationList validRelationsList = new MPPRelationList();

            /* In order to know, if we made changes, we need to track our
             * changes */
            bool incorrectRelationRemoved = false;

            // Successor relations to the parent are left out; field 48 is rewritten only when at
            // least one was removed.
            foreach (MPPRelation relation in task.Successors)
            {
                // if the task is not the successor of its parent task
                // let's keep this relation alive
                if (parentTask.UniqueID != relation.RelTask.UniqueID)
                {
                    validRelationsList.add(relation);
                }
                else
                {
                    incorrectRelationRemoved = true;
                }

            }

            if (incorrectRelationRemoved)
            {
                task.SetField(48, validRelationsList.Count > 0 ? validRelationsList.ToString() : "",
                    true, false, null);
            }
        }

        /// <summary>
        /// Records the activity with the selected unique ids before the outline change is applied.
        /// </summary>
        public bool OutdentTasks(List<Task> tasks, int levels = 1)
        {
            mFile.UserActivityHistory.OutdentTasksActivity(tasks.Select(t => t.UniqueID).ToList());
            return ChangeOutlineForTasks(tasks, true, levels);
        }

        /// <summary>
        /// Same as OutdentTasks in the other direction.
        /// </summary>
        public bool IndentTasks(List<Task> tasks, int levels = 1)
        {
            mFile.UserActivityHistory.IndentTasksActivity(tasks.Select(t => t.UniqueID).ToList());
            return ChangeOutlineForTasks(tasks, false, levels);
        }

        /// <summary>
        /// Only subproject tasks: deletes through the subproject's view, refreshes its sort-filter
        /// list and resets the undo history.
        /// </summary>
        public void DeleteSubTask(Task task)
        {
            if (!task.IsSubprojectTask) return;

            ViewData v = task.ParentFile.subViews[Name];
            v.DeleteTask(task);
            v.m_allTasksViewsSortFilter = (ArrayList)v.AllTasks.Clone();

            mFile.undoManager.ResetActions();
        }

        /// <summary>
        /// Deletes the visible row with its whole subtree, shifts later IDs down by the number
        /// removed and rolls the file's ID counter back: deleting ID 5 with two children removes 3
        /// tasks, so ID 8 becomes 5. The project summary is never deleted.
        /// </summary>
        public void DeleteTask(int index)
        {
            if (index == -1) return;

            mFile.undoManager.RegisterAction(UndoRedo.ActionType.Row, null, ClassType.NONE, DATA_DRAWING, null);

            List<Task> lstTasks = GetVisibleTasks();
            Task selectedTask = lstTasks[index];
            if (selectedTask.UniqueID == 0) return;

            lstTasks.Clear();
            lstTasks.Add(selectedTask);
            int deleted = 0;
            // Each round removes one generation and refills the list with the next, so deleted
            // accumulates the subtree size.
            while (lstTasks.Count > 0)
            {
                deleted += DeleteTask(lstTasks);
            }
            foreach (Task t in mFile.AllTasks)
            {
                if (t.ID >= selectedTask.ID)
                {
                    t.ID -= deleted;
                    t.VisibleID = t.ID;
                }
            }
            mFile.m_taskID -= deleted;

            mFile.UpdateWBSCode();
            mFile.CalculateProject();
        }

        /// <summary>
        /// Same as DeleteTask(int) for a given task, without registering an undo action.
        /// </summary>
        public void DeleteTask(Task task)
        {
            List<Task> lstTasks = new List<Task>();
            Task selectedTask = task;
            if (selectedTask.UniqueID == 0) return;
            lstTasks.Clear();
            lstTasks.Add(selectedTask);
            int deleted = 0;
            while (lstTasks.Count > 0)
            {
                deleted += DeleteTask(lstTasks);
            }
            foreach (Task t in mFile.AllTasks)
            {
                if (t.ID >= selectedTask.ID)
                {
                    t.ID -= deleted;
                    t.VisibleID = t.ID;
                }
            }
            mFile.m_taskID -= deleted;

            mFile.UpdateWBSCode();
            mFile.CalculateProject();
        }

        /// <summary>
        /// Deletes each selected task with its subtree, registering one undo action at the first
        /// real deletion; null entries and the project summary are skipped. IDs shift after each
        /// task, so later selections see updated IDs. Trailing null rows are then removed too.
        /// </summary>
        public void DeleteTasks(ArrayList selectedTasks)
        {
            List<Task> deletedTasks = new List<Task>();

            bool registerUndo = false;
            foreach (Task task in selectedTasks)
            {
                if (task == null || task.UniqueID == 0) continue;
                if (!registerUndo)
                {
                    mFile.undoManager.RegisterAction(UndoRedo.ActionType.Row, null, ClassType.NONE, DATA_DRAWING, null);
                    registerUndo = true;
                }
                deletedTasks.Clear();
                deletedTasks.Add(task);

                int deleted = 0;

                while (deletedTasks.Count > 0)
                {
                    // The activity is logged for each generation of the subtree.
                    _mFile.UserActivityHistory.DeleteTasksActivity(deletedTasks.Select(t => t.UniqueID).ToList());
                    deleted += DeleteTask(deletedTasks);
                }

                foreach (Task t in mFile.AllTasks)
                {
                    if (t.ID >= task.ID)
                    {
                        t.ID -= deleted;
                        t.VisibleID = t.ID;
                    }
                }
                mFile.m_taskID -= deleted;

                mFile.UpdateWBSCode();

            }
            mFile.CalculateProject();

            // Walks the file list from the end and collects null rows until the first real task.
            ArrayList excludedTasks = (ArrayList)mFile.AllTasks.Clone();
            excludedTasks.Reverse();
            deletedTasks.Clear();
            foreach (Task task in excludedTasks)
            {
                if (task.IsNull)
                    deletedTasks.Add(task);
                else
                    break;
            }
            if (deletedTasks.Count > 0)
            {
                int deleted = DeleteTask(deletedTasks);
                mFile.m_taskID -= deleted;
            }
        }

        /// <summary>
        /// Removes one generation: each task leaves both lists, counted once if it was in either,
        /// is unlinked from its parent, whose Summary flag follows whether children remain (the
        /// project summary's is left alone), and has its fields cleared. Their children are
        /// returned in the same list for the next round.
        /// </summary>
        private int DeleteTask(List<Task> tasks)
        {
            int deleted = 0;
            List<Task> queue = new List<Task>();
            foreach (Task task in tasks)
            {
                if (AllTasks.Contains(task) || mFile.AllTasks.Contains(task))
                {
                    deleted++;
                    AllTasks.Remove(task);
                    mFile.AllTasks.Remove(task);
                }

                // Null rows are removed but not unlinked from their parent.
                if (!task.IsNull)
                {
                    if (task.ParentTask != null)
                    {
                        task.ParentTask.ChildTasks.Remove(task);
                        if (task.ParentTask != null && task.ParentTask.UniqueID > 0)
                        {
                            task.ParentTask.Summary.Bool = (task.ParentTask.ChildTasks.Count > 0);
                        }
                        task.ClearFields();
                    }
                }

                queue.AddRange(task.ChildTasks.Cast<Task>());
            }
            tasks.Clear();
            tasks.AddRange(queue);
            return deleted;
        }

        /// <summary>
        /// Moves the visible row fromRow with its subtree to just after afterRow, or to the top for
        /// -1, in both file and view lists, then shifts outline levels and reparents the top task.
        /// A collapsed summary target receives the block after its last descendant.
        /// </summary>
        public void MoveTask(int fromRow, int afterRow)
        {
            List<Task> visible = GetVisibleTasks();
            // Row -1 is refused when the project summary is the first visible row.
            if (afterRow == -1 && visible.Count > 0 && visible[0].UniqueID == 0)
                return;

            mFile.undoManager.RegisterAction(UndoRedo.ActionType.Row, null, ClassType.NONE, DATA_DRAWING, null);

            Task from = visible[fromRow];
            Task afterTask = (afterRow >= 0) ? visible[afterRow] : mFile.getTaskByUniqueID(0);

            /* Entire copy to be inserted under 'to' (whole expanded tree).
             * And real last visible tread, include subtrees, for chiping leaf in the tree
             */
            Task above = AboveTask(afterRow + 1, visible);
            List<Task> allTasks = mFile.AllTasks.Cast<Task>().ToList();
            // For a collapsed summary the target becomes its last descendant in file order.
            Task to = ((afterTask.Summary.Bool && afterTask.Collapsed) ? GetSubTasks(afterTask, allTasks, true).Last() : afterTask);

            if (from.UniqueID == 0) return; // can't work with summary task

            // The moved block: the task and its contiguous descendants in file order. A move into
            // that block is refused.
            visible = GetSubTasks(from, allTasks, true);
            if (visible.Contains(afterTask)) return;
            mFile.UserActivityHistory.MoveTaskActivity(from.UniqueID, afterTask.UniqueID);

            // RemoveRange takes the block as contiguous from the moved task in both lists.
            mFile.AllTasks.RemoveRange(mFile.AllTasks.IndexOf(from), visible.Count);
            mFile.AllTasks.InsertRange(mFile.AllTasks.IndexOf(to) + 1, visible);

            // Move inside AllTasks (replace)
            AllTasks.RemoveRange(AllTasks.IndexOf(from), visible.Count);
            AllTasks.InsertRange(AllTasks.IndexOf(to) + 1, visible);

            if (!from.IsNull)
            {
                //update outlineLevel
                int abovelevel = above.OutlineLevel + (((!(above.Summary.Bool) || above.Collapsed) && above.UniqueID != 0) ? 0 : 1);

                // Target level is the above row's level, plus one when it is an expanded summary
                // or the project summary: a level-3 block dropped under an expanded level-1
                // summary gets delta 2 - 3 = -1.
                int delta = abovelevel - from.OutlineLevel;
                foreach (Task t in visible)
                {
                    t.OutlineLevel += delta;
                    t.OutlineLevelOriginal += delta;
                }

                Task parent = (above.ParentTask != null) ? above.ParentTask : mFile.getTaskByUniqueID(0);

                /* update parent if needed */
                if (from.ParentTask != parent)
                {
                    // from's level was already updated, so this picks the row above exactly when
                    // it gained a child level, and otherwise the above row's parent.
                    Task newParent = (above.OutlineLevel != from.OutlineLevel) ? above : parent;
                    from.ParentTask.ChildTasks.Remove(from);
                    newParent.ChildTasks.Add(from);
                    from.ParentTask = newParent;
                }
            }

            // IDs, WBS codes and the schedule are rebuilt from the new order.
            mFile.ResetIDs();
            mFile.UpdateWBSCode();
            mFile.CalculateProject();
        }

        /// <summary>
        /// Copy and then delete the same visible row.
        /// </summary>
        public void CutTask(int index)
        {
            if (index == -1) return;

            CopyTask(index);
            DeleteTask(index);
        }

        /// <summary>
        /// Copies the selection to the paste buffer, then deletes it.
        /// </summary>
        public void CutTasks(ArrayList selectedTasks)
        {
            CopyTasks(selectedTasks);
            DeleteTasks(selectedTasks);
        }

        /// <summary>
        /// Fills the file's paste buffer: a collapsed summary brings its whole subtree sorted into
        /// file order, any other row only itself.
        /// </summary>
        public void CopyTask(int index)
        {
            if (index == -1) return;

            mFile.PasteTasks.Clear();
            List<Task> tasks = GetVisibleTasks();
            Task task = tasks[index];
            tasks.Clear();
            if (task.Summary.Bool && task.Collapsed)
                tasks = GetSubTasks(task, true).OrderBy(t => mFile.AllTasks.IndexOf(t)).ToList();
            else
                tasks.Add(task);
            mFile.PasteTasks.AddRange(tasks);
        }

        /// <summary>
        /// Same rules as CopyTask for each selected task, skipping nulls.
        /// </summary>
        public void CopyTasks(ArrayList selectedTasks)
        {
            mFile.PasteTasks.Clear();
            List<Task> tasks = new List<Task>();
            foreach (Task task in selectedTasks)
            {
                if (task == null) continue;

                // Child tasks are recursively copied in the GetSubTasks method. Adding them individually causes
                // duplicates and exceptions later.
                if (task.Summary.Bool && task.Collapsed)
                    tasks.AddRange(GetSubTasks(task, true).OrderBy(t => mFile.AllTasks.IndexOf(t)));
                else
                    tasks.Add(task);
            }
            mFile.PasteTasks.AddRange(tasks);
        }

        /// <summary>
        /// Inserts one row per buffered task from index downward, copies fields into it and empties
        /// the buffer. Registration is paused after the first insert's undo action, so the paste
        /// undoes as one step; the finally block resumes it.
        /// </summary>
        public void PasteTask(int index)
        {
            if (!mFile.HasPasteTasks()) return;

            try
            {
                Task previousSource = null;

                foreach (Task source in mFile.PasteTasks)
                {
                    Task destination = InsertTask(index++);

                    // Don't register undo events until we set all the pasted values.
                    mFile.undoManager.IsRegisteringPaused = true;

                    SetTaskPasteData(source, destination, previousSource);

                    previousSource = source;
                }

                mFile.PasteTasks.Clear();
            }
            finally
            {
                mFile.undoManager.IsRegisteringPaused = false;
            }
        }

        /// <summary>
        /// Copies name, constraint, calendar, notes, duration, resource names and predecessors as
        /// text fields. From the second task on, the source's level change from the previous source
        /// is kept: sources at levels 2 then 3 make the second destination one deeper than its
        /// inserted level.
        /// </summary>
        internal void SetTaskPasteData(Task sourceTask, Task destTask, Task prevTask)
        {
            if (prevTask != null)
            {
                // Preserve the relative outline offset from previous task in our "clipboard".
                destTask.SetField(85, (destTask.OutlineLevel + sourceTask.OutlineLevel - prevTask.OutlineLevel).ToString(), true, false, null);
            }
            destTask.SetField(14, sourceTask.Name, true, false, null);
            destTask.SetField(18, sourceTask.ConstraintDate.Date.ToString("o"), true, false, null);
            destTask.SetField(17, sourceTask.ConstraintType.Type.ToString(), true, false, null);
            if (sourceTask.TaskCalendar != null) destTask.SetField(402, sourceTask.TaskCalendar.Name, true, false, null);
            if (!String.IsNullOrEmpty(sourceTask.Notes)) destTask.SetField(94, sourceTask.Notes, true, false, null);
            destTask.SetField(29, sourceTask.Duration.ToString(), true, false, null);
            destTask.SetField(49, sourceTask.ResourceNames.ToString(), true, false, null);
            destTask.SetField(47, sourceTask.Predecessors.ToString(), true, false, null);

        }

        /// <summary>
        /// Contiguous descendants: tasks after parent in list order up to the first non-null task
        /// at or above parent's level. Null rows in between are included, but the block is kept
        /// only if it holds a real task; otherwise only the parent is returned, when requested.
        /// </summary>
        internal List<Task> GetSubTasks(Task parent, List<Task> allTasks, bool includeParent)
        {
            List<Task> parents = new List<Task>();
            if(includeParent)
                parents.Add(parent);

            if (!allTasks.Contains(parent))
                return parents;
            List<Task> chaildren = new List<Task>();


            foreach (var task in allTasks.SkipWhile(task => task != parent).Skip(1))
            {
                if ((!task.IsNull) && (task.OutlineLevel <= parent.OutlineLevel))
                {
                    break;
                }

                chaildren.Add(task);
            }

            if (chaildren.Any(t => !t.IsNull))
                parents.AddRange(chaildren);
            return parents;
        }

        /// <summary>
        /// Same scan over the file list, returning only the null rows inside the parent's block.
        /// </summary>
        public List<Task> GetNullSubTasks(Task parent)
        {
            List<Task> nullTasks = new List<Task>();

            if (!mFile.AllTasks.Contains(parent))
                return nullTasks;

            foreach (Task task in mFile.AllTasks.SkipWhile(task => task != parent).Skip(1))
            {
                if ((!task.IsNull) && (task.OutlineLevel <= parent.OutlineLevel))
                {
                    break;
                }

                if (task.IsNull)
                {
                    nullTasks.Add(task);
                }
            }

            return nullTasks;
        }

        /// <summary>
        /// Breadth-first through ChildTasks: the result is the task, then its children, then
        /// grandchildren, not file order, which is why CopyTask sorts it by file index.
        /// </summary>
        internal List<Task> GetSubTasks(Task task, bool includeParent)
        {
            List<Task> queue = new List<Task>();
            List<Task> result = new List<Task>();
            queue.Add(task);

            while (queue.Count > 0)
            {
                GetSubTasks(queue, result);
            }

            // The task itself is always first, so RemoveAt(0) drops exactly it.
            if (!includeParent)
                result.RemoveAt(0);

            return result;
        }

        /// <summary>
        /// Moves one generation into allTasks and replaces tasks with the next generation; children
        /// of null rows are not followed.
        /// </summary>
        internal void GetSubTasks(List<Task> tasks, List<Task> allTasks)
        {
            List<Task> queue = new List<Task>();
            foreach (Task t in tasks)
            {
                allTasks.Add(t);

                // Don't recurse into null sub tasks
                if (!t.IsNull)
                    queue.AddRange(t.ChildTasks.Cast<Task>());
            }
            tasks.Clear();
            tasks.AddRange(queue);
        }
        #endregion

        /// <summary>
        /// Sorts, then shows a copy of AllItemsSorted.
        /// </summary>
        public void SortResources()
        {
            SortFunctions sort = new SortFunctions(ItemsType, mFile);
            sort.Sort(this);
            AllResources = (ArrayList)AllItemsSorted.Clone();
        }

        /// <summary>
        /// The parameter shadows the field, so this.AllItems receives the passed list. Without
        /// default items the filter result becomes the shown list and highlight marks are removed;
        /// otherwise the file's default visible list is shown.
        /// </summary>
        public void FilterAllResources(ArrayList AllItems)
        {
            if (!mFile.HasDefaultItems())
            {
                m_allResourcesViewsSortFilter = this.Filter.FilterList(AllItems, Highlight, Name);
                AllResources = m_allResourcesViewsSortFilter;
                this.AllItems = AllItems;
                foreach (object obj in AllResources)
                {
                    if (obj is Resource)
                    {
                        Resource r = (Resource)obj;
                        r.Highlighted.Remove(Name);
                    }
                }
            }
            else
            {
                m_allResourcesViewsSortFilter = mFile.GetDefaultVisibleItems(true);
                AllResources = m_allResourcesViewsSortFilter;
                this.AllItems = AllItems;
            }
        }

        /// <summary>
        /// With merged resources, each merged entry is recalculated (CalculateTPD first on resource
        /// screens, rollups when asked) and returned; otherwise the file's resources are returned
        /// as they are.
        /// </summary>
        public ArrayList GetAllResources(bool refreshRollup = false)
        {
            ArrayList items = new ArrayList();
            if (mFile.AllResourcesMerged != null)
            {
                foreach (Resource r in mFile.AllResourcesMerged.Values)
                {
                    if (ScreenType == ScreenTypes.RESOURCE_USAGE || ScreenType == ScreenTypes.RESOURCE_GRAPH || ScreenType == ScreenTypes.TEAM_PLANNER || ScreenType == ScreenTypes.RESOURCE_SHEET)
                        r.CalculateTPD();
                    r.Calculate();
                    if (refreshRollup)
                        r.CalculateRollups(true);
                    items.Add(r);
                }
            }
            else
            {
                items.AddRange(mFile.AllResources);
            }
            return items;
        }

        /// <summary>
        /// Clones of resources whose lower-cased email passes AppInterop.IsTeamMember; Distinct
        /// runs before cloning and uses the resources' own equality.
        /// </summary>
        public Resource[] GetAllAssignedTeamMembers()
        {
            Resource[] tms = mFile.GetAllResources().Cast<Resource>()
                .Where(r => (!(string.IsNullOrEmpty(r.EmailAddress))) && ValdeTra.src.support.AppInterop.IsTeamMember(r.EmailAddress.ToLower())).Distinct()
                .Select(r => r.Clone() as Resource).ToArray();
            return tms;
        }

        /// <summary>
        /// Unlike tasks, every displayed resource counts as visible.
        /// </summary>
        public List<Resource> GetVisibleResources()
        {
            List<Resource> resources = new List<Resource>();
            foreach (Resource resource in AllResources)
            {
                resources.Add(resource);
            }
            return resources;
        }

        #region Resource Methods
        /// <summary>
        /// Registers undo, inserts at the row through the merge or simple path and logs the new
        /// unique id when the insert succeeds.
        /// </summary>
        public Resource InsertResource(int index)
        {
            if (index == -1) return null;

            mFile.undoManager.RegisterAction(UndoRedo.ActionType.Row, null, ClassType.NONE, DATA_DRAWING, null);

            List<Resource> resources = GetVisibleResources();
            Resource newResource = InsertResource(index, resources);

            if (newResource != null)
            {
                mFile.UserActivityHistory.InsertResourceActivity(newResource.UniqueID);
            }

            return newResource;
        }

        private Resource InsertResource(int index, List<Resource> resources)
        {
            return mFile._MergeResources ? InsertResourceMerge(index, resources) : InsertResourceSimple(index, resources);
        }

        /// <summary>
        /// Merged path: builds a resource named by GetNextResourceName, merges it, puts the merged
        /// entry into the view and the new resource into the file at a mapped position, then
        /// renumbers merged entries. Returns the merged entry, or null when merging fails.
        /// </summary>
        private Resource InsertResourceMerge(int index, List<Resource> resources)
        {
            if (!HasNoGroup)
                resources.RemoveAll(r => r.ParentItem.ContainsKey(Name) && r.ParentItem[Name] != null && ((Resource)r.ParentItem[Name]).Collapsed);

            // As with tasks, an index past the end inserts earlier rows first.
            if (index > resources.Count)
            {
                InsertResource(index - 1, resources);
            }

            if (index <= resources.Count)
            {
                Resource newResource = new Resource();
                newResource.ParentFile = mFile;
                newResource.InitFields();
                newResource.Created = new MPPDate(mFile, DateTime.Now);

                newResource.UniqueID = mFile.ResourceUniqueID;

                newResource.ID = mFile.ResourceID;
                newResource.Schedule(true);

                newResource.Name = GetNextResourceName();

                Resource xyz = mFile.MergeResource(newResource, false);
                if (xyz == null)
                    return null;

                //insert resource into AllResources list
                if (index < resources.Count) //is subproject refresh before insertion
                {
                    Resource currentResource = resources[index];
                    xyz.ID = currentResource.ID;
                    AllResources.Insert(AllResources.IndexOf(currentResource), xyz);

                    // The file position comes from the nearest earlier view row that has a child
                    // in this file.
                    int mergeIndex = GetResourceIndex(mFile, index, resources);
                    mFile.AllResources.Insert(mergeIndex, newResource);

                    // renumber all resources
                    foreach (Resource r in mFile.AllResourcesMerged.Values)
                    {
                        if ((r.ID >= xyz.ID) && (r != xyz))
                        {
                            r.ID++;
                        }

                        // UniqueID is set equal to ID for every merged resource and its children,
                        // including those not shifted.
                        r.UniqueID = r.ID;
                        foreach (Resource re in r.Children)
                            re.UniqueID = re.ID = r.ID;
                    }
                }
                else
                {
                    AllResources.Add(xyz);
                    mFile.AllResources.Add(newResource);
                }
                resources.Add(newResource);

                return xyz;
            }
            return null;
        }

        /// <summary>
        /// Plain path: takes the displaced row's ID and shifts later IDs up, or appends; fields and
        /// scheduling are initialised after placement.
        /// </summary>
        private Resource InsertResourceSimple(int index, List<Resource> resources)
        {
            if (index > resources.Count)
            {
                InsertResource(index - 1, resources);
            }
            if (index <= resources.Count)
            {
                Resource newResource = new Resource();
                newResource.ParentFile = mFile;
                newResource.UniqueID = mFile.ResourceUniqueID;
                newResource.ID = mFile.ResourceID;
                newResource.Created = new MPPDate(mFile, DateTime.Now);

                //insert resource into AllResources list
                if (index < resources.Count) //is subproject refresh before insertion
                {
                    Resource currentResource = resources[index];
                    newResource.ID = currentResource.ID;
                    AllResources.Insert(AllResources.IndexOf(currentResource), newResource);
                    mFile.AllResources.Insert(mFile.AllResources.IndexOf(currentResource), newResource);

                    foreach (Resource r in mFile.AllResources)
                    {
                        if ((r.ID >= newResource.ID) && (r != newResource))
                        {
                            r.ID++;
                        }
                    }
                }
                else
                {
                    AllResources.Add(newResource);
                    mFile.AllResources.Add(newResource);
                }

                newResource.InitFields();
                newResource.Schedule(true);

                resources.Add(newResource);

                return newResource;
            }
            return null;
        }

        /// <summary>
        /// Maps a view row to a file index: row 0 gives 0, past the end gives the count, otherwise
        /// one after the in-file child of the nearest earlier row. With rows A, B, C, D, row 3 and
        /// B's child at file index 4 gives 5; no such child gives 0.
        /// </summary>
        private int GetResourceIndex(MPPFile @file, int viewIndex, List<Resource> viewRes)
        {
            int ret = 0;

            if (viewIndex == 0)
            {
                ret = 0;
            }
            else if (viewIndex >= viewRes.Count)
            {
                ret = @file.AllResources.Count;
            }
            else
            {
                viewRes = viewRes.GetRange(0, viewIndex);
                viewRes.Reverse();

                foreach (Resource res in viewRes)
                {

                    Resource resSub = res.Children.Where(r => r.ParentFile == @file).FirstOrDefault();
                    if (resSub != null)
                    {
                        ret = @file.AllResources.IndexOf(resSub) + 1;
                        break;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Inserts count rows at consecutive indices under one undo action and skips failed
        /// inserts. Only non-merged resources get the placeholder name here; merged ones are named
        /// when created.
        /// </summary>
        public List<Resource> InsertResources(int index, int count)
        {
            List<Resource> newResources = new List<Resource>();

            if (index == -1) return newResources;

            try
            {
                mFile.undoManager.RegisterAction(UndoRedo.ActionType.Row, null, ClassType.NONE, DATA_DRAWING, null);
                mFile.undoManager.IsRegisteringPaused = true;
                for (int i = 0; i < count; i++)
                {
                    Resource newResource = InsertResource(index++);
                    if (newResource == null)
                    {
                        continue;
                    }
                    newResources.Add(newResource);
                    if (!mFile._MergeResources)
                        newResource.SetField(1, "<New Resource>");
                }
            }
            finally
            {
                mFile.undoManager.IsRegisteringPaused = false;
            }

            return newResources;
        }

        /// <summary>
        /// First unused "&lt;New Resource n&gt;" in the merged table, counting from 1: with 1 and 2
        /// taken it returns "&lt;New Resource 3&gt;". AllResourcesMerged must be set.
        /// </summary>
        public string GetNextResourceName()
        {
            int counter = 1;
            string name;
            do
            {
                name = "<New Resource " + counter + ">";
                counter++;
            }
            while (mFile.AllResourcesMerged.ContainsKey(name));

            return name;
        }

        /// <summary>
        /// Removes the visible row from both lists, shifts later IDs down one, rolls the ID counter
        /// back and clears its fields.
        /// </summary>
        public void DeleteResource(int index)
        {
            if (index == -1) return;

            mFile.undoManager.RegisterAction(UndoRedo.ActionType.Row, null, ClassType.NONE, DATA_DRAWING, null);

            List<Resource> resources = GetVisibleResources();
            Resource selectedResource = resources[index];

            AllResources.Remove(selectedResource);
            mFile.AllResources.Remove(selectedResource);

            foreach (Resource r in mFile.AllResources)
            {
                if (r.ID >= selectedResource.ID)
                {
                    r.ID--;
                }
            }
            mFile.m_resourceID--;

            selectedResource.ClearFields();
        }

        /// <summary>
        /// After either path, every task is flagged to recompute over-allocation.
        /// </summary>
        public void DeleteResources(ArrayList selectedResources)
        {
            if (mFile._MergeResources)
                DeleteResourcesMerge(selectedResources);
            else
                DeleteResourcesSimple(selectedResources);

            foreach (Task t in mFile.AllTasks)
            {
                t.m_IsDirtyOverallocated = true;
            }
        }

        /// <summary>
        /// Per resource: logs it, removes it from the view and from the merged table by name,
        /// decrements both counters, renumbers the rest with UniqueID equal to ID, and removes each
        /// child from its own file.
        /// </summary>
        public void DeleteResourcesMerge(ArrayList selectedResources)
        {
            bool registerUndo = false;
            foreach (Resource resource in selectedResources)
            {
                if (resource == null)
                    continue;

                if (!registerUndo)
                {
                    mFile.undoManager.RegisterAction(UndoRedo.ActionType.Row, null, ClassType.NONE, DATA_DRAWING, null);
                    registerUndo = true;
                }

                resource.m_file.UserActivityHistory.DeleteResourcesActivity(new List<int> { resource.UniqueID });

                AllResources.Remove(resource);
                mFile.m_resourceID--;
                resource.ClearFields();
                mFile.AllResourcesMerged.Remove(resource.Name);
                mFile.ResourceMergeID--;
                //recalculate all id
                foreach (Resource res in mFile.GetAllResources())
                {
                    if (res.ID >= resource.ID)
                    {
                        res.ID--;
                    }

                    res.UniqueID = res.ID;

                    foreach (Resource r in res.Children)
                        r.UniqueID = r.ID = res.ID;
                }
                foreach (Resource subres in resource.Children)
                {
                    subres.m_file.AllResources.Remove(subres);
                    subres.ClearFields();
                }
            }
        }

        /// <summary>
        /// Per resource: removes it from both lists, shifts later IDs down one, rolls the counter
        /// back and clears its fields; one undo action covers the batch.
        /// </summary>
        public void DeleteResourcesSimple(ArrayList selectedResources)
        {
            bool registerUndo = false;
            foreach (Resource resource in selectedResources)
            {
                if (resource == null)
                    continue;

                if (!registerUndo)
                {
                    mFile.undoManager.RegisterAction(UndoRedo.ActionType.Row, null, ClassType.NONE, DATA_DRAWING, null);
                    registerUndo = true;
                }

                resource.m_file.UserActivityHistory.DeleteResourcesActivity(new List<int> { resource.UniqueID });

                AllResources.Remove(resource);
                mFile.AllResources.Remove(resource);

                foreach (Resource r in mFile.AllResources)
                {
                    if (r.ID >= resource.ID)
                    {
                        r.ID--;
                    }
                }
                mFile.m_resourceID--;

                resource.ClearFields();
            }
        }

        /// <summary>
        /// Buffers a single visible resource for pasting.
        /// </summary>
        public void CopyResource(int index)
        {
            if (index == -1) return;

            mFile.PasteResources.Clear();
            List<Resource> resources = GetVisibleResources();
            Resource resource = resources[index];
            resources.Clear();
            resources.Add(resource);
            mFile.PasteResources.AddRange(resources);
        }

        /// <summary>
        /// Buffers the selected resources, skipping nulls.
        /// </summary>
        public void CopyResources(ArrayList selectedResources)
        {
            mFile.PasteResources.Clear();
            List<Resource> resources = new List<Resource>();
            foreach (Resource resource in selectedResources)
            {
                if (resource == null) continue;

                resources.Add(resource);
            }
            mFile.PasteResources.AddRange(resources);
        }

        /// <summary>
        /// Like PasteTask: one inserted row per buffered resource, with undo paused after the first
        /// insert.
        /// </summary>
        public void PasteResource(int index)
        {
            if (!mFile.HasPasteResources()) return;

            try
            {
                foreach (Resource source in mFile.PasteResources)
                {
                    Resource destination = InsertResource(index++);

                    // Don't register undo events until we set all the pasted values.
                    mFile.undoManager.IsRegisteringPaused = true;

                    SetResourcePasteData(source, destination);
                }

                mFile.PasteResources.Clear();
            }
            finally
            {
                mFile.undoManager.IsRegisteringPaused = false;
            }
        }

        /// <summary>
        /// Copies name (when present), group, code, initials, material label, type, base calendar
        /// (only when a calendar is set), notes, cost per use and standard rate as text fields.
        /// </summary>
        internal void SetResourcePasteData(Resource sourceResource, Resource destResource)
        {
            if (!string.IsNullOrEmpty(sourceResource.Name)) destResource.SetField(1, sourceResource.Name, null);
            destResource.SetField(3, sourceResource.Group, null);
            destResource.SetField(10, sourceResource.Code, null);
            destResource.SetField(2, sourceResource.Initials, null);
            destResource.SetField(299, sourceResource.MaterialLabel, null);
            destResource.SetField(300, sourceResource.Type.ToString(), null);
            if (sourceResource.ResourceCalendar != null) destResource.SetField(5, sourceResource.BaseCalendar, null);
            if (!String.IsNullOrEmpty(sourceResource.Notes)) destResource.SetField(28, sourceResource.Notes, null);
            destResource.SetField(18, sourceResource.CostPerUse.ToString(), null);
            destResource.SetField(6, sourceResource.StandardRate.ToString(), null);
        }

        /// <summary>
        /// Copy and then delete the same row.
        /// </summary>
        public void CutResource(int index)
        {
            if (index == -1) return;

            CopyResource(index);
            DeleteResource(index);
        }

        /// <summary>
        /// Copies the selection, then deletes it.
        /// </summary>
        public void CutResources(ArrayList selectedResources)
        {
            CopyResources(selectedResources);
            DeleteResources(selectedResources);
        }

        /// <summary>
        /// Replaces the file's clipboard with text only.
        /// </summary>
        public void SetClipboardData(string text)
        {
            mFile.clipboardData = new ClipboardData();
            mFile.clipboardData.UnicodeText = text;
        }

        /// <summary>
        /// Selects whole rows and stores the clipboard form; a selection the manager rejects leaves
        /// the previous clipboard in place.
        /// </summary>
        public void CopyRows(List<int> rows)
        {
            BitMatrix matrix = GetMatrix(rows, null);
            try
            {
                mFile.clipboardData = CopyPasteManager.ClipboardDataForSelection(this, matrix, false);
            }
            catch (SelectionException)
            {
            }
        }

        /// <summary>
        /// Rows are deleted only after the clipboard was built; a rejected selection deletes
        /// nothing.
        /// </summary>
        public void CutRows(List<int> rows)
        {
            BitMatrix matrix = GetMatrix(rows, null);
            try
            {
                mFile.clipboardData = CopyPasteManager.ClipboardDataForSelection(this, matrix, true);
            }
            catch (SelectionException)
            {
                return;
            }
            ArrayList items = ConvertIndexToItems(rows);
            if (ItemsType == ClassType.TASK)
                DeleteTasks(items);
            else
                DeleteResources(items);
        }

        /// <summary>
        /// Pastes at a one-row selection at index; a rejected selection or empty clipboard does
        /// nothing.
        /// </summary>
        public void PasteRows(int index)
        {
            ClipboardData data = mFile.clipboardData;
            try
            {
                if (data != null)
                {
                    List<int> list = new List<int>();
                    list.Add(index);
                    BitMatrix matrix = GetMatrix(list, null);
                    CopyPasteManager.Paste(data, this, matrix, null);
                }
            }
            catch (SelectionException)
            {
            }
        }

        /// <summary>
        /// Same as PasteRows with a one-column selection.
        /// </summary>
        public void PasteColumn(int index)
        {
            ClipboardData data = mFile.clipboardData;
            try
            {
                if (data != null)
                {
                    List<int> list = new List<int>();
                    list.Add(index);
                    BitMatrix matrix = GetMatrix(null, list);
                    CopyPasteManager.Paste(data, this, matrix, null);
                }
            }
            catch (SelectionException)
            {
            }
        }

        /// <summary>
        /// Selection grid of rows by table columns. Each requested column is set whole plus cell
        /// (0, c), each row whole; Table must be set.
        /// </summary>
        public BitMatrix GetMatrix(List<int> rows, List<int> columns)
        {
            BitMatrix matrix = new BitMatrix(((int)ItemsType == 0) ? AllTasks.Count : AllResources.Count, this.Table.Columns.Count);

            if (columns != null)
            {
                foreach (int c in columns)
                {
                    matrix.SetColumn(c, true);
                    matrix.Set(0, c, true);
                }
            }

            if (rows != null)
            {
                foreach (int r in rows)
                {
                    matrix.SetRow(r, true);
                }
            }

            return matrix;
        }

        #endregion

        #region Styling

        /// <summary>
        /// Picks a base style by precedence, later checks winning: milestone, summary, project
        /// summary or subproject, marked, external, then inactive if the array is long enough; else
        /// critical or normal; highlight overrides all. A per-view Format then overlays or replaces
        /// it, and negative-id group rows use their group style.
        /// </summary>
        public TextStyle GetTaskTextStyle(Task task, int field, bool fixedCell, bool allowHighlight)
        {
            TextStyle style = null;
            if (fixedCell)
            {
                style = TextStyles[((ScreenType == ScreenTypes.GANTT_CHART) ? (1) : (1))];
            }
            else
            {
                if (task != null && !task.IsNull)
                {
                    if (task.Milestone.Bool)
                        style = TextStyles[((ScreenType == ScreenTypes.GANTT_CHART) ? (5) : (5))];
                    if (task.Summary.Bool)
                        style = TextStyles[((ScreenType == ScreenTypes.GANTT_CHART) ? (4) : (4))];
                    if (task.UniqueID == 0 || task.IsSubproject)
                        style = TextStyles[((ScreenType == ScreenTypes.GANTT_CHART) ? (14) : (7))];
                    if (task.Marked.Bool)
                        style = TextStyles[((ScreenType == ScreenTypes.GANTT_CHART) ? (13) : (6))];
                    if (task.ExternalTask.Bool)
                        style = TextStyles[((ScreenType == ScreenTypes.GANTT_CHART) ? (15) : (8))];
                    // Set when the inactive style applies; it stops the row-wide custom style from
                    // replacing it, though a field-specific one still does.
                    bool clear = false;
                    if (!task.IsActive)
                    {
                        if (TextStyles.Length > ((ScreenType == ScreenTypes.GANTT_CHART) ? (18) : (10)))
                        {
                            style = TextStyles[((ScreenType == ScreenTypes.GANTT_CHART) ? (18) : (10))];
                            clear = true;
                        }
                    }
                    if (style == null)
                    {
                        if (task.Critical.Bool)
                            style = TextStyles[((ScreenType == ScreenTypes.GANTT_CHART) ? (3) : (3))];
                        else
                            style = TextStyles[((ScreenType == ScreenTypes.GANTT_CHART) ? (2) : (2))];

                    }

                    if ((task.Highlighted.Contains(Name)) && (allowHighlight))
                    {
                        style = TextStyles[((ScreenType == ScreenTypes.GANTT_CHART) ? (0) : (0))];
                    }

                    Format format;
                    TextStyleEx value = null;

                    // Custom formats are stored per view under Name; the field's own entry wins
                    // over the row-wide DATA_DRAWING entry.
                    format = (Format)task.Styles[Name];

                    bool _hasTextStyles = (format != null) && format.HasTextStyles;
                    if (_hasTextStyles)
                    {
                        if (format.TextStyles.ContainsKey(field))
                        {
                            value = (TextStyleEx)format.TextStyles[field];
                        }
                        else if (format.TextStyles.ContainsKey(DATA_DRAWING) && !clear)
                        {
                            value = (TextStyleEx)format.TextStyles[DATA_DRAWING];
                        }
                        if (value != null && !value.Cleared)
                        {
                            // Inactive tasks keep the strike and underline of the base style,
                            // applied to a copy so the stored custom style stays unchanged.
                            if (!task.IsActive)
                            {
                                value = new TextStyleEx(value);
                                value.Strike = style.Strike;
                                value.Underline = style.Underline;
                            }
                            // When the custom style leaves the text or back color unset, the base
                            // style supplies it.
                            if (value.isTextColorUnset || value.isBackColorUnset)
                            {
                                style = new TextStyle(value, style);
                            }
                            else
                            {
                                style = new TextStyle(value);
                            }
                        }
                    }
                    // Highlight
                    if (task.UniqueID < 0 && task.GroupStyle != null)
                    {
                        // Rows with a negative unique id and a GroupStyle use that style,
                        // overriding everything above.
                        style = task.GroupStyle.Style;
                    }
                }
            }
            // Never returns null: without any match a new default TextStyle is returned.
            if (style == null)
                style = new TextStyle();
            return style;
        }

        /// <summary>
        /// Dispatches to the Task or Resource; null or any other type gives null.
        /// </summary>
        public TextStyleEx GetItemTextStyle(object item, int field = DATA_DRAWING)
        {
            TextStyleEx style = null;
            if (item != null)
                if (item is Task)
                    style = ((Task)item).GetTextStyle(this, field);
                else if (item is Resource)
                    style = ((Resource)item).GetTextStyle(this, field);
            return style;
        }

        /// <summary>
        /// Dispatches to the Task or Resource; other types are ignored.
        /// </summary>
        public void SetItemTextStyle(object item, TextStyleEx style, int field = DATA_DRAWING)
        {
            if (item != null)
                if (item is Task)
                    ((Task)item).SetTextStyle(this, style, field);
                else if (item is Resource)
                    ((Resource)item).SetTextStyle(this, style, field);
        }

        /// <summary>
        /// Dispatches to the Task or Resource; other types are ignored.
        /// </summary>
        public void ClearFormatting(object item, int field = DATA_DRAWING)
        {
            if (item != null)
                if (item is Task)
                    ((Task)item).ClearFormatting(this, field);
                else if (item is Resource)
                    ((Resource)item).ClearFormatting(this, field);
        }

        /// <summary>
        /// Copies the current text style of the item, changes one of its fields and sets it back.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="field"></param>
        public void UpdateItemTextStyle(object item, TextStyleFields _field, object value, int field = DATA_DRAWING)
        {
            // Builds a fresh style, copies the current font, flags, colors and pattern, changes
            // one property and writes it back. value must box the exact type cast below (bool,
            // string, float or int), so a double passed for FontSize throws an
            // InvalidCastException.
            if (item != null)
            {
                TextStyleEx ts = new TextStyleEx();
                TextStyleEx cts = GetItemTextStyle(item, field);
                if (cts != null)
                {
                    ts.FontName = cts.FontName;
                    ts.FontSize = cts.FontSize;
                    ts.Bold = cts.Bold;
                    ts.Italic = cts.Italic;
                    ts.Underline = cts.Underline;
                    ts.Strike = cts.Strike;
                    ts.color = cts.color;
                    ts.backColor = cts.backColor;
                    ts.backPattern = cts.backPattern;
                }
                switch (_field)
                {
                    case TextStyleFields.Bold: ts.Bold = (bool)value; break;
                    case TextStyleFields.Italic: ts.Italic = (bool)value; break;
                    case TextStyleFields.Underline: ts.Underline = (bool)value; break;
                    case TextStyleFields.Strike: ts.Strike = (bool)value; break;
                    case TextStyleFields.FontName: ts.FontName = (string)value; break;
                    case TextStyleFields.FontSize: ts.FontSize = (float)value; break;
                    case TextStyleFields.Color: ts.color = (int)value; break;
                    case TextStyleFields.BackColor: ts.backColor = (int)value; break;
                    case TextStyleFields.BackPattern: ts.backPattern = (int)value; break;
                    case TextStyleFields.ColorRGB: ts.colorRGB = (bool)value; break;
                }

                SetItemTextStyle(item, ts, field);
            }
        }
        #endregion

        #region Save
        #region Bar Height
        /// <summary>
        /// For the "row heights in points" options
        /// </summary>
        public static int[] BarHeightList = new int[] { 6, 8, 10, 12, 14, 18, 24 };

        /// <summary>
        /// For 1-point increments in selection box for setting height of scheduled and bar row heights, Team Planner
        /// </summary>
        public static int[] BarHeightListTeamPlanner = new int[] { 24, 42, 60, 78, 96, 114, 132, 150, 168, 186 };

        /// <summary>
        /// For 1-point increments in selection box for setting height of unscheduled row heights, Team Planner
        /// </summary>
        public static int[] BarHeightListUnscheduled = new int[] { 18, 36, 54, 72, 90, 108, 126, 144, 162, 180 };
        #endregion

        /// <summary>
        /// English name is hardcoded in some views as default name, all other translations will probably be the same as the English name, however
        /// since we can't be 100% sure of that, assume the English name for those views.
        /// </summary>
        public string EnglishName { get; set; }

        /// <summary>
        ///  Maps ScreenType to the view identifier.
        /// </summary>
        public string GetScreenTypeIdentifier()
        {
            // Only timeline screens have an identifier; every other screen returns null.
            switch (ScreenType)
            {
                case ScreenTypes.TIMELINE:
                    return "Timeline";
            }
            return null;
        }

        internal void SetData()
        {

            AddViewVar2Data();

        }

        /// <summary>
        /// Save: reads this view's DATA_VIEW block, rewrites the records that apply to its
        /// ScreenType, writes it back with its header adjusted and shifts the index; then does the
        /// same for the RTF block and, for timelines, the XML block. Each read depends on the
        /// previous meta update.
        /// </summary>
        internal void AddViewVar2Data()
        {
            byte[] varData = GetViewVarData(DATA_VIEW);

            // Views mapped to a custom Gantt placeholder get their name record replaced and the
            // name written into the fixed data at the placeholder's offset.
            bool replaceHCV = mFile.UsedCustomGanttPlaceholders.ContainsKey(this);

            //Name
            if (ScreenType == ScreenTypes.GANTT_CHART)
            {
                if (replaceHCV)
                {
                    // RemoveKey changes the old name entry's key, so replaceData's scan passes it
                    // and fills the empty entry addKey appends.
                    RemoveKey(ref varData, 574619690, 16);
                    addKey(ref varData, 574619690);
                    // Three two-byte characters plus a two-byte terminator: 8 bytes.
                    byte[] newName = new byte[3 * 2 + 2];
                    MPPUtility.setUnicode(newName, 0, "hcv");
                    replaceData(ref varData, 574619690, 16, newName);
                    MPPFile.CustomGanttPlaceholder pl = mFile.UsedCustomGanttPlaceholders[this];
                    byte[] buffer = mFile.GetDocumentEntry(2, "CV_iew", "FixedData");
                    // Appending "\0" writes the terminator together with the name.
                    MPPUtility.setUnicode(buffer, pl.NameOffset, Name + "\0");
                    mFile.SetDocumentEntry(2, "CV_iew", "FixedData", buffer);
                }
                //Print Settings
                SetVarField(ref varData, PRINT_SETTINGS);
                //Split and Sort
                SetVarField(ref varData, SPLIT_AND_SORT);
                //Format Styles and Layout
                SetVarField(ref varData, FORMAT_STYLES_AND_LAYOUT);
                //Table
                SetVarField(ref varData, TABLE);
                //Group By
                SetVarField(ref varData, GROUP);
                //Filter (only if not highlight filter (stored in var1 file))
                SetVarField(ref varData, FILTER);
                //Text Styles Ex
                SetVarField(ref varData, TEXT_STYLES_EX);
                //Bar Styles Ex
                SetVarField(ref varData, BAR_STYLES_EX);
                //Progress Lines
                SetVarField(ref varData, PROGRESS_LINES);
                //AutoFilter
                SetVarField(ref varData, AUTOFILTER);
            }
            // Task and resource sheets write the same records as Gantt charts except bar styles
            // and progress lines.
            if (ScreenType == ScreenTypes.TASK_SHEET || ScreenType == ScreenTypes.RESOURCE_SHEET)
            {
                //Print Settings
                SetVarField(ref varData, PRINT_SETTINGS);
                //Split and Sort
                SetVarField(ref varData, SPLIT_AND_SORT);
                //Format Styles and Layout
                SetVarField(ref varData, FORMAT_STYLES_AND_LAYOUT);
                //Table
                SetVarField(ref varData, TABLE);
                //Group By
                SetVarField(ref varData, GROUP);
                //Filter (only if not highlight filter (stored in var1 file))
                SetVarField(ref varData, FILTER);
                //Text Styles Ex
                SetVarField(ref varData, TEXT_STYLES_EX);
                //AutoFilter
                SetVarField(ref varData, AUTOFILTER);
            }
            // Calendars write print settings, sort, layout and filter only.
            if (ScreenType == ScreenTypes.CALENDAR)
            {
                //Print Settings
                SetVarField(ref varData, PRINT_SETTINGS);
                //Split and Sort
                SetVarField(ref varData, SPLIT_AND_SORT);
                //Format Styles and Layout
                SetVarField(ref varData, FORMAT_STYLES_AND_LAYOUT);
                //Filter (only if not highlight filter (stored in var1 file))
                SetVarField(ref varData, FILTER);
            }

            // Timeline views write print settings, the zoom into the layout record, and the
            // timeline record.
            if (ScreenType == ScreenTypes.TIMELINE)
            {
                SetVarField(ref varData, PRINT_SETTINGS);
                SetTimelineFormatStylesLayout(ref varData);
                SetVarField(ref varData, TIMELINE_DATA);
            }

            // Usage screens rewrite only their table record.
            if (ScreenType == ScreenTypes.TASK_USAGE || ScreenType == ScreenTypes.RESOURCE_USAGE)
                SetVarField(ref varData, TABLE);

            if (ScreenType == ScreenTypes.TEAM_PLANNER)
            {
                //Print Settings
                SetVarField(ref varData, PRINT_SETTINGS);
                //Split and Sort
                SetVarField(ref varData, SPLIT_AND_SORT);
                //Format Styles and Layout
                SetVarField(ref varData, FORMAT_STYLES_AND_LAYOUT);
                //Group By
                SetVarField(ref varData, GROUP);
            }
            // Passing true adjusts the block's own header counters by the size change.
            SetViewVarData(varData, true);
            SetViewVarMeta();

            // Header and footer
            if (ScreenType == ScreenTypes.GANTT_CHART || ScreenType == ScreenTypes.CALENDAR || ScreenType == ScreenTypes.TASK_SHEET || ScreenType == ScreenTypes.RESOURCE_SHEET || ScreenType == ScreenTypes.TEAM_PLANNER)
            {
                // SetVarRtf rebuilds this block from the fields, so the bytes just read only serve
                // to record its offset and size.
                varData = GetViewVarData(DATA_RTF);
                SetVarRtf(ref varData);
                SetViewVarData(varData, false);
                SetViewVarMeta();
            }

            if (ScreenType == ScreenTypes.TIMELINE)
            {
                varData = GetViewVarData(DATA_XML);
                SetVarXml(ref varData);
                SetViewVarData(varData, false);
                SetViewVarMeta();

                varData = GetViewVarData(DATA_RTF);
                SetVarRtf(ref varData);
                SetViewVarData(varData, false);
                SetViewVarMeta();
            }
        }

        /// <summary>
        /// Adds the last size change to the total at offset 20 and to every 12-byte entry from
        /// offset 28 whose offset lies past the rewritten block: growing a block at 1000 by 40
        /// moves an entry at 1200 to 1240 and leaves one at 800 or 1000 alone.
        /// </summary>
        internal void SetViewVarMeta()
        {
            string systemName = "CV_iew";
            string metaName = "VarMeta";
            //get meta data and change offsets
            byte[] metaData = mFile.GetDocumentEntry(2, systemName, metaName);
            MPPUtility.IntAdd(metaData, 20, var2DataDiff);
            for (int i = 28; i < metaData.Length; i += 12)
            {
                if (MPPUtility.getInt(metaData, i) > var2DataOffset)
                {
                    MPPUtility.IntAdd(metaData, i, var2DataDiff);
                }
            }
            mFile.SetDocumentEntry(2, systemName, metaName, metaData);
        }

        /// <summary>
        /// Parses the index with 12-byte entries and the data stream, records where this view's
        /// block of the given type starts and how long it is, and returns its bytes. GetSaveID
        /// supplies the view id, or -1.
        /// </summary>
        internal byte[] GetViewVarData(int type)
        {
            byte[] varData;
            int id = GetSaveID();
            string systemName = "CV_iew";
            VarMeta vm = new VarMeta(new DocumentInputStream(mFile.GetDocumentEntry("2", systemName, "VarMeta")), 12);
            Var2Data var2 = new Var2Data(vm, new DocumentInputStream(mFile.GetDocumentEntry("2", systemName, "Var2Data")));
            var2DataOffset = vm.getOffset(id, type);
            varData = var2.getArray(id, type);
            var2DataSize = varData.Length;

            return varData;
        }

        /// <summary>
        /// Splices data into the stream: the bytes before the block, a 4-byte length, the new data,
        /// then everything after the old block. var2DataDiff keeps the size change for
        /// SetViewVarMeta: a 100-byte block rewritten as 140 bytes gives +40.
        /// </summary>
        internal void SetViewVarData(byte[] data, bool setSize)
        {
            string systemName = "CV_iew";

            //get var2 stream
            byte[] var2 = mFile.GetDocumentEntry(2, systemName, "Var2Data");

            //create output var2
            byte[] output = new byte[var2.Length - var2DataSize + data.Length];

            //record var2 difference
            var2DataDiff = output.Length - var2.Length;

            //set var2 size
            MPPUtility.setInt(output, var2DataOffset, data.Length);

            // Done before the copy, so the adjusted header ints are what lands in the output.
            if (setSize)
            {
                //update var2 header
                MPPUtility.IntAdd(data, 0, var2DataDiff); //update header
                MPPUtility.IntAdd(data, 4, var2DataDiff); //update header (used block bytes)
            }

            //copy output
            Buffer.BlockCopy(var2, 0, output, 0, var2DataOffset);
            // The 4-byte length at var2DataOffset precedes the data and is not part of the block
            // size, hence the +4 offsets.
            Buffer.BlockCopy(data, 0, output, var2DataOffset + 4, data.Length);
            Buffer.BlockCopy(var2, var2DataOffset + var2DataSize + 4, output, var2DataOffset + data.Length + 4, var2.Length - var2DataOffset - var2DataSize - 4);

            //set file
            mFile.SetDocumentEntry(2, systemName, "Var2Data", output);
        }

        /// <summary>
        /// Walks keyed entries after a header: each has a 12-byte head (size, key, flags) and a
        /// payload padded to even length. With header 16 and a first size of 5, the next entry
        /// starts at 16 + 12 + 6 = 34. A match gets key 0xFFFFFF; no match changes nothing.
        /// </summary>
        internal static void RemoveKey(ref byte[] data, int key, int header)
        {
            byte[] new_data = new byte[0];
            int offset = header;
            int iKey = 0;
            int iSize = -12;

            while (iKey != key)
            {
                offset += 12 + iSize;
                if (offset == data.Length)
                {
                    break;
                }
                iSize = MPPUtility.getInt(data, offset);
                if (iSize % 2 == 1)
                    iSize++;
                iKey = MPPUtility.getInt(data, offset + 4);
                int iFlags = MPPUtility.getInt(data, offset + 8);
            }

            if (iKey == key)
            {
                MPPUtility.setInt(data, offset + 4, 0xFFFFFF);
            }
        }

        /// <summary>
        /// Same walk as RemoveKey, returning a copy of the matching entry's padded payload, or an
        /// empty array when the key is absent.
        /// </summary>
        internal byte[] getData(byte[] data, int key, int header)
        {
            byte[] new_data = new byte[0];
            int offset = header;
            int iKey = 0;
            int iSize = -12;

            while (iKey != key)
            {
                offset += 12 + iSize;
                if (offset == data.Length)
                {
                    break;
                }
                iSize = MPPUtility.getInt(data, offset);
                if (iSize % 2 == 1)
                    iSize++;
                iKey = MPPUtility.getInt(data, offset + 4);
                int iFlags = MPPUtility.getInt(data, offset + 8);
            }

            if (iKey == key)
            {
                new_data = new byte[iSize];
                Buffer.BlockCopy(data, offset + 12, new_data, 0, new_data.Length);
            }
            return new_data;
        }

        /// <summary>
        /// Replaces the first entry with the key and returns the byte difference. The walk has no
        /// end check, so the key must exist. Old payload 6 bytes, new 9: size field becomes 9,
        /// padded 10, difference +4.
        /// </summary>
        internal int replaceData(ref byte[] data, int key, int header, byte[] newValue)
        {
            int offset = header;
            int iKey = 0;
            int iSize = -12; //for start

            while (iKey != key)
            {
                offset += 12 + iSize;
                iSize = MPPUtility.getInt(data, offset);
                if (iSize % 2 == 1)
                    iSize++;
                iKey = MPPUtility.getInt(data, offset + 4);
                int iFlags = MPPUtility.getInt(data, offset + 8);
            }

            //save and replace sizes
            int oldSize = iSize;
            int newSize = newValue.Length;

            if (oldSize != newSize)
            {
                MPPUtility.setInt(data, offset, newSize);
            }

            if (newSize % 2 == 1)
                newSize++;

            int diff = newSize - oldSize;

            //remove old data
            byte[] newData = new byte[data.Length + diff];
            // Everything up to and including the entry's 12-byte head is kept.
            Buffer.BlockCopy(data, 0, newData, 0, offset + 12); //no keys
            Buffer.BlockCopy(data, offset + 12 + oldSize, newData, offset + 12 + newSize, newData.Length - offset - 12 - newSize);

            //insert new data
            Buffer.BlockCopy(newValue, 0, newData, offset + 12, newValue.Length);
            data = newData;
            return diff;
        }

        /// <summary>
        /// Appends an empty 12-byte entry with the key and flag 1; its size field stays zero.
        /// </summary>
        internal void addKey(ref byte[] data, int key)
        {
            byte[] newData = new byte[data.Length + 12];
            int offset = data.Length;
            MPPUtility.setInt(newData, offset + 4, key);
            MPPUtility.setInt(newData, offset + 8, 1); //bit flags
            // The header int at offset 12 is raised by one before the copy, so the new buffer
            // carries the raised value.
            MPPUtility.IntAdd(data, 12, 1);
            Buffer.BlockCopy(data, 0, newData, 0, offset);
            data = newData;
        }

        #region Set Formating and Layout Timeline
        /// <summary>
        /// Zoom-to-screen writes nothing. Without a stored zoom the definition is switched to
        /// zoom-to-screen and the legacy form dropped so it is rebuilt. Otherwise the zoom's unit,
        /// count and label are written into the middle and bottom tier bytes that the Gantt save
        /// also uses.
        /// </summary>
        private void SetTimelineFormatStylesLayout(ref byte[] data)
        {
            if (ScreenType != ScreenTypes.TIMELINE)
            {
                return;
            }

            if (TimelineDefinition.Options.ZoomToScreen)
            {

                // For now, not much action here - just return
                return;

            }
            else if (TimelineTimescaleZoomLevel == null)
            {
                TimelineDefinition.Options.ZoomToScreen = true;

                TimelineViewDataMpp = null;

                return;
            }
            else
            {


                const int headerSizeInBytes = 16;

                byte[] baseData = getData(data, FORMAT_STYLES_AND_LAYOUT, headerSizeInBytes);


                ZoomlLevel selectedTimelineZoomLevel = TimelineTimescaleZoomLevel;

                MPPUtility.setByte(baseData, 1152, (byte)(selectedTimelineZoomLevel.Unit));
                MPPUtility.setByte(baseData, 1154, (byte)(selectedTimelineZoomLevel.Unit));

                MPPUtility.setByte(baseData, 1156, (byte)(selectedTimelineZoomLevel.Count));
                MPPUtility.setByte(baseData, 1158, (byte)(selectedTimelineZoomLevel.Count));

                MPPUtility.setByte(baseData, 1160, (byte)(selectedTimelineZoomLevel.Label));
                MPPUtility.setByte(baseData, 1162, (byte)(selectedTimelineZoomLevel.Label));

                MPPUtility.setByte(baseData, 1168, (byte)1);


                replaceData(ref data, FORMAT_STYLES_AND_LAYOUT, headerSizeInBytes, baseData);
            }
        }
        #endregion

        /// <summary>
        /// Rewrites one keyed record: fetches its payload after the 16-byte header, patches it from
        /// the view's fields by key, and replaces it when non-empty. Keys without a case here are
        /// written back unchanged.
        /// </summary>
        internal void SetVarField(ref byte[] data, int field)
        {
            int headerSize = 16;
            byte[] baseData = getData(data, field, headerSize);
            switch (field)
            {
                case PRINT_SETTINGS:
                    MPPUtility.setByte(baseData, 24, (byte)LegendType);
                    MPPUtility.setByte(baseData, 26, (byte)(IsLandscape ? 0 : 1));
                    MPPUtility.setShort(baseData, 964, (short)PaperSizeRawKind);
                    // Calendar screens skip scaling and column options and write months per page,
                    // title and extra-task settings instead.
                    if (ScreenType != ScreenTypes.CALENDAR)
                    {
                        MPPUtility.setInt(baseData, 38, AdjustTo);
                        MPPUtility.setByte(baseData, 27, (byte)(IsScaledToAdjust ? 0 : 1));
                        MPPUtility.setShort(baseData, 34, (short)FitToXPagesWide);
                        MPPUtility.setShort(baseData, 36, (short)FitByYTall);
                    }
                    MPPUtility.setByte(baseData, 25, (byte)(BordersAroundEveryPage ? 1 : 0));
                    if (ScreenType != ScreenTypes.CALENDAR)
                    {
                        MPPUtility.setByte(baseData, 32, (byte)PrintFirstXColumns);
                        MPPUtility.setByte(baseData, 28, (byte)(PrintAllSheetColumns ? 1 : 0));
                        MPPUtility.setByte(baseData, 29, (byte)(PrintFirstColumns ? 1 : 0));
                        MPPUtility.setByte(baseData, 30, (byte)(PrintBlankPages ? 1 : 0));
                        MPPUtility.setByte(baseData, 31, (byte)(PrintNotes ? 1 : 0));
                    }
                    else
                    {
                        MPPUtility.setByte(baseData, 42, (byte)(PrintMonthsPerPage));
                        if (!PrintCalendarTitle)
                            MPPUtility.removeFlag(baseData, 40, 0x40);
                        if (!PrintAdditionalTasks)
                            MPPUtility.removeFlag(baseData, 40, 0x80);
                        MPPUtility.setByte(baseData, 41, (byte)PrintAdditionalType);

                    }
                    break;
                case SPLIT_AND_SORT:
                    // Sort criteria start at offset 6; the split position is written only for
                    // Gantt charts, and Gantt charts and task sheets also store the project's
                    // outline options at byte 30.
                    SetSort(baseData, 6);
                    if (ScreenType == ScreenTypes.GANTT_CHART)
                    {
                        MPPUtility.setShort(baseData, 35, (short)Split);
                    }
                    MPPUtility.setByte(baseData, 7, (byte)(HighlightFilter ? 1 : 0)); //is 0 if not highlight filter

                    if (ScreenType == ScreenTypes.GANTT_CHART || ScreenType == ScreenTypes.TASK_SHEET)
                    {
                        baseData[30] = _mFile.ProjectHeader.GetSaveDataForViewOutlineOptions();
                    }
                    break;
                case FORMAT_STYLES_AND_LAYOUT:
                    int id = 0;
                    // Sort criteria at offset 0, then text styles in 32-byte slots from 26, so
                    // style 3 starts at 26 + 96 = 122; team planners skip the text styles.
                    SetSort(baseData, id);
                    //TimeScale
                    int offset;
                    if (this.ScreenType != ScreenTypes.TEAM_PLANNER)
                    {
                        offset = 32;
                        id = 26;
                        if (TextStyles != null)
                        {
                            for (int i = 0; i < TextStyles.Length; i++)
                            {
                                SetTextStyle(baseData, id + i * offset, TextStyles[i]);
                            }
                        }
                    }
                    //Gantt Chart Layout
                    if (ScreenType == ScreenTypes.GANTT_CHART)
                    {
                        // Timescale tiers, bar styles, layout and gridlines are written only for
                        // Gantt charts, at fixed positions in this record.
                        MPPUtility.setByte(baseData, 0xa15f, (byte)this.Timescale.TopTier.Units);
                        MPPUtility.setByte(baseData, 1152, (byte)this.Timescale.MiddleTier.Units);
                        MPPUtility.setByte(baseData, 1154, (byte)this.Timescale.BottomTier.Units);
                        MPPUtility.setByte(baseData, 0xa161, (byte)this.Timescale.TopTier.Count);
                        MPPUtility.setByte(baseData, 1156, (byte)this.Timescale.MiddleTier.Count);
                        MPPUtility.setByte(baseData, 1158, (byte)this.Timescale.BottomTier.Count);
                        MPPUtility.setByte(baseData, 0xa163, (byte)this.Timescale.TopTier.Label);
                        MPPUtility.setByte(baseData, 1160, (byte)this.Timescale.MiddleTier.Label);
                        MPPUtility.setByte(baseData, 1162, (byte)this.Timescale.BottomTier.Label);
                        MPPUtility.setByte(baseData, 1168, (byte)((this.Timescale.Show == 1) ? 1 : 0));
                        MPPUtility.setByte(baseData, 0xa12f, (byte)((this.Timescale.Show == 1) ? 1 : 0));
                        MPPUtility.setByte(baseData, 0xa187, (byte)(((this.Timescale.Show == 3) ? 0 : 1)));
                        MPPUtility.setByte(baseData, 0xa127, (byte)this.Timescale.Show);
                        MPPUtility.setInt(baseData, 2223, this.Timescale.Color);
                        MPPUtility.setByte(baseData, 2222, (byte)this.Timescale.Draw);
                        MPPUtility.setShort(baseData, 1180, (short)this.Timescale.Size);
                        MPPUtility.setByte(baseData, 2235, (byte)this.Timescale.Pattern);
                        MPPUtility.setUnicode(baseData, 0x58e, this.Timescale.CalendarName);

                        id = 0xc3;
                        offset = 2243;
                        // Bar style count and count minus one, then 195-byte entries from 12 bytes
                        // later: the third style sits at 2255 + 390 = 2645.
                        byte count_of_barstyles = (byte)BarStyles.Count;
                        MPPUtility.setByte(baseData, offset, count_of_barstyles);
                        MPPUtility.setByte(baseData, (offset + 2), (byte)(count_of_barstyles - 1));
                        offset += 12;

                        id = 0;
                        foreach (BarStyleGanttChart bsgc in this.BarStyles)
                        {
                            SetBarStyle(baseData, id * 195 + offset, bsgc);
                            id++;
                        }

                        MPPUtility.setByte(baseData, 0x8bc, (byte)this.GLayout.LinkType);
                        MPPUtility.setByte(baseData, 0x8c7, (byte)this.GLayout.DateFormatType);
                        // Bar height is stored as its index in BarHeightList; a height not in the
                        // list gives -1, which the byte cast stores as 255.
                        MPPUtility.setByte(baseData, 0x8c4, (byte)Array.FindIndex(BarHeightList, (entry) => entry == this.GLayout.BarHeight));
                        MPPUtility.setByte(baseData, 0x8cb, (byte)(this.GLayout.AlwaysRollup ? 1 : 0));
                        MPPUtility.setByte(baseData, 0x8cd, (byte)(this.GLayout.HideRollup ? 1 : 0));
                        MPPUtility.setByte(baseData, 0x8bf, (byte)(this.GLayout.RoundBars ? 1 : 0));
                        MPPUtility.setByte(baseData, 0x8c1, (byte)(this.GLayout.ShowSplit ? 1 : 0));
                        MPPUtility.setByte(baseData, 0x8bd, (byte)(this.GLayout.ShowDrawings ? 1 : 0));

                        // Gridlines
                        MPPUtility.setByte(baseData, 0x35c, (byte)this.GGridlines.GanttRows.Type);
                        MPPUtility.setInt(baseData, 0x34f, this.GGridlines.GanttRows.Color);
                        MPPUtility.setByte(baseData, 0x35d, (byte)this.GGridlines.GanttRows.SInterval);
                        MPPUtility.setByte(baseData, 0x35e, (byte)this.GGridlines.GanttRows.SType);
                        MPPUtility.setInt(baseData, 0x35f, this.GGridlines.GanttRows.SColor);
                        MPPUtility.setByte(baseData, 0x37a, (byte)this.GGridlines.BarRows.Type);
                        MPPUtility.setInt(baseData, 0x36d, this.GGridlines.BarRows.Color);
                        MPPUtility.setByte(baseData, 0x320, (byte)this.GGridlines.MiddleTierColumn.Type);
                        MPPUtility.setInt(baseData, 0x313, this.GGridlines.MiddleTierColumn.Color);
                        MPPUtility.setByte(baseData, 0x33e, (byte)this.GGridlines.BottomTierColumn.Type);
                        MPPUtility.setInt(baseData, 0x331, this.GGridlines.BottomTierColumn.Color);
                        MPPUtility.setByte(baseData, 0x398, (byte)this.GGridlines.CurrentDate.Type);
                        MPPUtility.setInt(baseData, 0x38B, this.GGridlines.CurrentDate.Color);
                        MPPUtility.setByte(baseData, 0x2A8, (byte)this.GGridlines.SheetRows.Type);
                        MPPUtility.setInt(baseData, 0x29B, this.GGridlines.SheetRows.Color);
                        MPPUtility.setByte(baseData, 0x2a9, (byte)this.GGridlines.SheetRows.SInterval);
                        MPPUtility.setByte(baseData, 0x2aa, (byte)this.GGridlines.SheetRows.SType);
                        MPPUtility.setInt(baseData, 0x2ab, this.GGridlines.SheetRows.SColor);
                        MPPUtility.setByte(baseData, 0x2C6, (byte)this.GGridlines.SheetColumns.Type);
                        MPPUtility.setInt(baseData, 0x2B9, this.GGridlines.SheetColumns.Color);
                        MPPUtility.setByte(baseData, 0x2C7, (byte)this.GGridlines.SheetColumns.SInterval);
                        MPPUtility.setByte(baseData, 0x2c8, (byte)this.GGridlines.SheetColumns.SType);
                        MPPUtility.setInt(baseData, 0x2c9, this.GGridlines.SheetColumns.SColor);
                        MPPUtility.setByte(baseData, 0x2E4, (byte)this.GGridlines.TitleVertical.Type);
                        MPPUtility.setInt(baseData, 0x2D7, this.GGridlines.TitleVertical.Color);
                        MPPUtility.setByte(baseData, 0x302, (byte)this.GGridlines.TitleHorizontal.Type);
                        MPPUtility.setInt(baseData, 0x2f5, this.GGridlines.TitleHorizontal.Color);

                        MPPUtility.setByte(baseData, 0x3b6, (byte)this.GGridlines.PageBreaks.Type);
                        MPPUtility.setInt(baseData, 0x3a9, this.GGridlines.PageBreaks.Color);

                        MPPUtility.setByte(baseData, 0x3D4, (byte)this.GGridlines.ProjectStart.Type);
                        MPPUtility.setInt(baseData, 0x3c7, this.GGridlines.ProjectStart.Color);

                        MPPUtility.setByte(baseData, 0x3F2, (byte)this.GGridlines.ProjectFinish.Type);
                        MPPUtility.setInt(baseData, 0x3e5, this.GGridlines.ProjectFinish.Color);

                        MPPUtility.setByte(baseData, 0x410, (byte)this.GGridlines.StatusDate.Type);
                        MPPUtility.setInt(baseData, 0x403, this.GGridlines.StatusDate.Color);

                        MPPUtility.setByte(baseData, 0x42e, (byte)this.GGridlines.TopTierColumn.Type);
                        MPPUtility.setInt(baseData, 0x421, this.GGridlines.TopTierColumn.Color);
                    }
                    break;
                case TABLE: //Table
                    // The table record is replaced by the serialized table named TableName.
                    baseData = mFile.getData(this.TableName, true);

                    break;
                case GROUP: //Group

                    //by default no Group Name should be defined in the mpp, therefore, a hardcoded name is used
                    string Group_Name = "&No Group";
                    // Groups are saved under the full name of the format-file group with the same
                    // English name and type; otherwise the literal "&No Group" name is used.
                    if (this.Group != null && !this.Group.IsNoGroup && !string.IsNullOrEmpty(this.Group.EnglishName))
                    {
                        Group gr_temp = mFile.formatFile.Groups.Cast<Group>().Where(g => g.EnglishName == this.Group.EnglishName && g.Type == this.Group.Type).FirstOrDefault();
                        if (gr_temp != null && !string.IsNullOrEmpty(gr_temp.FullName))
                            Group_Name = gr_temp.FullName;
                    }

                    baseData = mFile.getData(Group_Name, true);
                    break;
                case FILTER: //Filter
                    string Filter_Name = "";
                    if (this.Filter != null)
                    {
                        Filter temp = null;
                        // Filters resolve by English name and type in the format file, then fall
                        // back to the localized work-incomplete filter of the same type; no match
                        // leaves an empty payload, which the final check never writes.
                        if (!String.IsNullOrEmpty(this.Filter.EnglishName))
                            temp = mFile.formatFile.Filters.Cast<Filter>().Where(f => f.EnglishName == this.Filter.EnglishName && f.Type == this.Filter.Type).FirstOrDefault();
                        if (temp == null)
                            temp = mFile.formatFile.Filters.Cast<Filter>().Where(f => f.Name == mFile.Lang.ValueForKey("kFilter_Work_Incomplete") && f.Type == this.Filter.Type).FirstOrDefault();
                        if (temp != null)
                            Filter_Name = temp.FullName;
                    }
                    baseData = string.IsNullOrEmpty(Filter_Name) ? new byte[] { } : mFile.getData(Filter_Name, true);
                    break;
                case TEXT_STYLES_EX: //TextStyles

                    if (ItemsType == ClassType.TASK)
                    {
                        // Text styles are appended in unique-id order, each Format's entries in
                        // field order; task fields go through SwitchScheduled first, so the order
                        // follows the saved field numbers.
                        foreach (Task t in mFile.AllTasks.OrderBy(x => ((Task)x).UniqueID).ToList())
                        {
                            if (t.Styles.Contains(Name))
                            {
                                Format format = (Format)t.Styles[Name];
                                if (format.HasTextStyles)
                                {
                                    SortedDictionary<int, TextStyleEx> sorted = new SortedDictionary<int, TextStyleEx>();
                                    foreach (KeyValuePair<object, object> kvp in format.TextStyles)
                                    {
                                        sorted.Add(SwitchScheduled((int)kvp.Key), (TextStyleEx)kvp.Value);
                                    }
                                    foreach (KeyValuePair<int, TextStyleEx> kvp in sorted)
                                    {
                                        SetTextStyleEx(ref baseData, t.UniqueID, kvp.Key, kvp.Value);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Resources use their field numbers unchanged.
                        foreach (Resource r in mFile.AllResources.OrderBy(x => ((Resource)x).UniqueID).ToList())
                        {
                            if (r.Styles.Contains(Name))
                            {
                                Format format = (Format)r.Styles[Name];
                                if (format.HasTextStyles)
                                {
                                    SortedDictionary<int, TextStyleEx> sorted = new SortedDictionary<int, TextStyleEx>();
                                    foreach (KeyValuePair<object, object> kvp in format.TextStyles)
                                    {
                                        sorted.Add((int)kvp.Key, (TextStyleEx)kvp.Value);
                                    }
                                    foreach (KeyValuePair<int, TextStyleEx> kvp in sorted)
                                    {
                                        SetTextStyleEx(ref baseData, r.UniqueID, kvp.Key, kvp.Value);
                                    }
                                }
                            }
                        }
                    }
                    if (baseData.Length != 0)
                        addKey(ref data, field);
                    break;
                case BAR_STYLES_EX: //BarStyles
                    if (ScreenType == ScreenTypes.GANTT_CHART)
                    {
                        foreach (Task t in mFile.AllTasks.OrderBy(x => ((Task)x).UniqueID).ToList())
                        {
                            if (t.Styles.Contains(Name))
                            {
                                Format format = (Format)t.Styles[Name];
                                if (format.HasBarStyles)
                                {
                                    foreach (BarStyleGanttChartEx bsgcEx in format.BarStyles)
                                    {
                                        SetBarStyleEx(ref baseData, t.UniqueID, bsgcEx);
                                    }
                                }
                            }
                        }
                    }
                    if (baseData.Length != 0)
                        addKey(ref data, field);
                    break;
                case PROGRESS_LINES:
                    // Only Gantt charts with progress lines. A missing record is created at 144
                    // bytes plus two per date, so three dates give 150 bytes, with the dates
                    // stored from offset 144.
                    if (ScreenType == ScreenTypes.GANTT_CHART)
                    {
                        if (this.ProgressLines != null)
                        {
                            //  Write Progress lines
                            byte nrOfPDates = (this.ProgressLines.ProgressLinesDateList.List != null) ? (byte)this.ProgressLines.ProgressLinesDateList.List.Count : (byte)0;
                            if (baseData.Length == 0)
                            {
                                int size = 144 + nrOfPDates * 2;
                                baseData = new byte[size];
                            }
                            MPPUtility.setByte(baseData, 0, (byte)(this.ProgressLines.ProgressLinesAlwaysDisplayCurrent.Status ? 1 : 0));
                            MPPUtility.setByte(baseData, 2, (byte)(this.ProgressLines.ProgressLinesAlwaysDisplayCurrent.Value));
                            MPPUtility.setByte(baseData, 4, (byte)(this.ProgressLines.ProgressLinesRecurringInterval.Status ? 1 : 0));
                            MPPUtility.setByte(baseData, 6, (byte)((int)this.ProgressLines.ProgressLinesRecurringInterval.Value));

                            MPPUtility.setByte(baseData, 8, (byte)this.ProgressLines.ProgressLinesRecurringInterval.IntervalDaily.Every);
                            MPPUtility.setByte(baseData, 10, (byte)this.ProgressLines.ProgressLinesRecurringInterval.IntervalDaily.Day);

                            MPPUtility.setByte(baseData, 12, (byte)this.ProgressLines.ProgressLinesRecurringInterval.IntervalWeekly.Every);
                            MPPUtility.setByte(baseData, 14, (byte)(this.ProgressLines.ProgressLinesRecurringInterval.IntervalWeekly.Sun ? 1 : 0));
                            MPPUtility.setByte(baseData, 16, (byte)(this.ProgressLines.ProgressLinesRecurringInterval.IntervalWeekly.Mon ? 1 : 0));
                            MPPUtility.setByte(baseData, 18, (byte)(this.ProgressLines.ProgressLinesRecurringInterval.IntervalWeekly.Tue ? 1 : 0));
                            MPPUtility.setByte(baseData, 20, (byte)(this.ProgressLines.ProgressLinesRecurringInterval.IntervalWeekly.Wed ? 1 : 0));
                            MPPUtility.setByte(baseData, 22, (byte)(this.ProgressLines.ProgressLinesRecurringInterval.IntervalWeekly.Thu ? 1 : 0));
                            MPPUtility.setByte(baseData, 24, (byte)(this.ProgressLines.ProgressLinesRecurringInterval.IntervalWeekly.Fri ? 1 : 0));
                            MPPUtility.setByte(baseData, 26, (byte)(this.ProgressLines.ProgressLinesRecurringInterval.IntervalWeekly.Sat ? 1 : 0));

                            MPPUtility.setByte(baseData, 32, (byte)((int)this.ProgressLines.ProgressLinesRecurringInterval.IntervalMonthly.Value));
                            MPPUtility.setByte(baseData, 28, (byte)this.ProgressLines.ProgressLinesRecurringInterval.IntervalMonthly.DayEvery);
                            MPPUtility.setByte(baseData, 30, (byte)this.ProgressLines.ProgressLinesRecurringInterval.IntervalMonthly.Every);
                            MPPUtility.setByte(baseData, 34, (byte)this.ProgressLines.ProgressLinesRecurringInterval.IntervalMonthly.DayValue);
                            MPPUtility.setByte(baseData, 36, (byte)((int)this.ProgressLines.ProgressLinesRecurringInterval.IntervalMonthly.Type));
                            // The monthly "when" value is saved as 1 for FIRST and 5 for anything
                            // else.
                            MPPUtility.setByte(baseData, 40, (byte)(this.ProgressLines.ProgressLinesRecurringInterval.IntervalMonthly.When == ProgressLinesRecurringIntervals.RecurringMonthly.WhenEnum.FIRST ? 1 : 5));

                            MPPUtility.setByte(baseData, 44, (byte)((int)this.ProgressLines.ProgressLinesRecurringInterval.BeginAt.Begin));
                            MPPUtility.setDate(baseData, 46, this.ProgressLines.ProgressLinesRecurringInterval.BeginAt.DateCustom);

                            MPPUtility.setByte(baseData, 48, (byte)(this.ProgressLines.ProgressLinesDateList.Status ? 1 : 0));
                            MPPUtility.setByte(baseData, 52, (byte)((int)this.ProgressLines.ProgressLinesRelationTo.Value));

                            if (this.ProgressLines.ProgressLinesDateList.List != null)
                            {
                                MPPUtility.setByte(baseData, 50, nrOfPDates);
                                int i = 0;
                                foreach (DateTime dt in this.ProgressLines.ProgressLinesDateList.List)
                                {
                                    MPPUtility.setDateShort(baseData, 144 + i * 2, dt);
                                    i++;
                                }
                            }

                            MPPUtility.setByte(baseData, 54, (byte)((int)this.ProgressLines.ProgressLinesType.Type));

                            MPPUtility.setInt(baseData, 92, this.ProgressLines.ProgressLinesLineStyle.LineColorCurrent);
                            MPPUtility.setByte(baseData, 104, (byte)((int)this.ProgressLines.ProgressLinesLineStyle.LineTypeCurrent));
                            MPPUtility.setInt(baseData, 105, this.ProgressLines.ProgressLinesLineStyle.LinePointColorCurrent);
                            MPPUtility.setByte(baseData, 117, (byte)((int)this.ProgressLines.ProgressLinesLineStyle.LinePointShapeCurrent));

                            MPPUtility.setInt(baseData, 118, this.ProgressLines.ProgressLinesLineStyle.LineColorAllOther);
                            MPPUtility.setByte(baseData, 130, (byte)((int)this.ProgressLines.ProgressLinesLineStyle.LineTypeAllOther));
                            MPPUtility.setInt(baseData, 99, this.ProgressLines.ProgressLinesLineStyle.LinePointColorAllOther);
                            MPPUtility.setByte(baseData, 143, (byte)((int)this.ProgressLines.ProgressLinesLineStyle.LinePointShapeAllOther));

                            MPPUtility.setByte(baseData, 56, (byte)(this.ProgressLines.ProgressLinesDateDisplay.Show ? 1 : 0));
                            MPPUtility.setByte(baseData, 58, (byte)(this.ProgressLines.ProgressLinesDateDisplay.Value));

                            // Format
                            byte seltextstyle = 0;
                            // Label font: style bits bold 1, italic 2, underline 4, strikeout 8 at
                            // byte 63, and its font table id at byte 60.
                            MPPFont font = this.ProgressLines.ProgressLinesDateDisplay.Label;
                            if (font.Style.HasFlag(MPPFontStyle.Bold))
                                seltextstyle |= 1;
                            if (font.Style.HasFlag(MPPFontStyle.Italic))
                                seltextstyle |= 2;
                            if (font.Style.HasFlag(MPPFontStyle.Underline))
                                seltextstyle |= 4;
                            if (font.Style.HasFlag(MPPFontStyle.Strikeout))
                                seltextstyle |= 8;
                            MPPUtility.setByte(baseData, 60, (byte)GetFontID(font.Name, font.Size));
                            MPPUtility.setByte(baseData, 63, seltextstyle);

                            addKey(ref data, field);
                        }
                    }
                    break;
                case TIMELINE_DATA:
                    // The timeline record is rebuilt entirely from the current timeline data.
                    SetVarXml(ref baseData);
                    break;
                case AUTOFILTER:
                    // An empty payload means the record does not exist yet. AutoFilter data is
                    // written for existing records and for new Gantt or task sheet views not tied
                    // to a custom placeholder, which also get their key appended.
                    bool newView = (baseData.Length == 0);

                    bool isCustomView = mFile.UsedCustomGanttPlaceholders.ContainsKey(this);
                    bool isFileView = false;

                    if (newView && !isCustomView)
                        if (ScreenType == ScreenTypes.GANTT_CHART || ScreenType == ScreenTypes.TASK_SHEET)
                            isFileView = true;

                    bool addAutoFilter = !(newView) || isFileView;

                    //get old autofilter data to update its changes

                    if (addAutoFilter)
                        this.AutoFilter.SetData(ref baseData, ItemsType);

                    if (isFileView)
                        addKey(ref data, field);
                    break;
                //----Not implemented
                case 574619662: //TIMESCALE, DATA_TIMESCALE2
                    break;
                case 574619663:
                    break;
                case 574619664: //MISC
                    break;
                case 574619665:
                    break;
                case 574619666: //Box Styles
                    break;
                case 574619667:
                    break;
                case 574619668:
                    break;
                case 574619670:
                    break;
                    //--------
            }

            // Empty payloads are never written back, so a record missing from the file stays
            // missing.
            if (baseData.Length != 0)
                replaceData(ref data, field, headerSize, baseData);
        }

        /// <summary>
        /// For task views, swaps three field numbers with their counterparts in both directions, so
        /// applying it twice returns the input: 0x23 becomes 1285 and 1285 becomes 0x23. Resource
        /// views and other fields pass through.
        /// </summary>
        private int SwitchScheduled(int field)
        {
            int fieldrez = field;
            if (ItemsType == ClassType.TASK)
            {
                switch (field)
                {
                    case 0x23: //start1 ... (start)
                        fieldrez = 1285;
                        break;
                    case 0x24:
                        fieldrez = 1286;
                        break;
                    case 0x1D:
                        fieldrez = 1287;
                        break;
                    case 1285:
                        fieldrez = 0x23;
                        break;
                    case 1286:
                        fieldrez = 0x24;
                        break;
                    case 1287:
                        fieldrez = 0x1D;
                        break;
                }
            }
            return fieldrez;
        }

        /// <summary>
        /// One-way mapping used for bar from/to fields: only 0x23 and 0x24 change, to 1283 and
        /// 1284.
        /// </summary>
        private int SwitchScheduledBar(int field)
        {
            int fieldrez = field;
            switch (field)
            {
                case 0x23: //start1 ... (start)
                    fieldrez = 1283;
                    break;
                case 0x24:
                    fieldrez = 1284;
                    break;
            }
            return fieldrez;
        }

        /// <summary>
        /// Placeholder id for custom Gantt views, else the format file's id for EnName, else -1.
        /// </summary>
        internal int GetSaveID()
        {
            int viewID;
            if (mFile.UsedCustomGanttPlaceholders.ContainsKey(this))
            {
                viewID = mFile.UsedCustomGanttPlaceholders[this].Id;
            }
            else
            {
                viewID = -1;
                string viewENName = EnName;
                if (mFile.formatFile.Views.ContainsKey(viewENName))
                    viewID = mFile.formatFile.Views[viewENName].ID;
            }
            return viewID;
        }

        /// <summary>
        /// Three criteria in 6-byte slots: field number after SwitchScheduled, a short that is
        /// DATA_DRAWING for an unset criterion and otherwise 2880 for tasks or 3136 for resources,
        /// and an ascending byte. With offset 6, criterion 2 uses bytes 14, 16 and 18.
        /// </summary>
        private void SetSort(byte[] data, int offset)
        {
            int noGroupID = ItemsType == ClassType.TASK ? 2880 : 3136;

            MPPUtility.setShort(data, offset + 2, (short)SwitchScheduled(this.Sort_Criteria_1));
            MPPUtility.setShort(data, offset + 4, (short)(Sort_Criteria_1 == DATA_DRAWING ? DATA_DRAWING : noGroupID));
            MPPUtility.setByte(data, offset + 6, (byte)(this.Sort_Criteria_1_Ascending ? 1 : 0));

            MPPUtility.setShort(data, offset + 8, (short)SwitchScheduled(this.Sort_Criteria_2));
            MPPUtility.setShort(data, offset + 10, (short)(Sort_Criteria_2 == DATA_DRAWING ? DATA_DRAWING : noGroupID));
            MPPUtility.setByte(data, offset + 12, (byte)(this.Sort_Criteria_2_Ascending ? 1 : 0));

            MPPUtility.setShort(data, offset + 14, (short)SwitchScheduled(this.Sort_Criteria_3));
            MPPUtility.setShort(data, offset + 16, (short)(Sort_Criteria_3 == DATA_DRAWING ? DATA_DRAWING : noGroupID));
            MPPUtility.setByte(data, offset + 18, (byte)(this.Sort_Criteria_3_Ascending ? 1 : 0));
        }

        /// <summary>
        /// Fills one 32-byte slot: font table id, style bits (bold 1, italic 2, underline 4, strike
        /// 8), text color, back color and pattern.
        /// </summary>
        private void SetTextStyle(byte[] data, int offset, TextStyle style)
        {
            //Font
            byte seltextstyle = 0;
            if (style.Bold)
                seltextstyle |= 1;
            if (style.Italic)
                seltextstyle |= 2;
            if (style.Underline)
                seltextstyle |= 4;
            if (style.Strike)
                seltextstyle |= 8;

            MPPUtility.setByte(data, offset + 0, (byte)GetFontID(style.FontName, style.FontSize));
            MPPUtility.setByte(data, offset + 3, seltextstyle);
            MPPUtility.setInt(data, offset + 4, style.color);
            MPPUtility.setInt(data, offset + 16, style.backColor);
            MPPUtility.setByte(data, offset + 28, (byte)style.backPattern);
        }

        /// <summary>
        /// Appends a 44-byte entry: item id, field, the 2880/3136 companion value, font id, style
        /// bits, text color, back color, pattern, and two bytes flagging properties that differ
        /// from the values compared here. A cleared style writes fixed values instead.
        /// </summary>
        private void SetTextStyleEx(ref byte[] data, int id, int field, TextStyleEx style)
        {
            //Font
            byte seltextstyle = 0;
            byte textstyle1 = 0;
            byte textstyle2 = 0;
            byte fnt = 0x01;
            byte fnb = 0x02;
            byte fnu = 0x04;
            byte fng = 0x08;
            byte fsi = 0x10;
            byte fsz = 0x10;
            byte fbp = 0x80;
            byte fbc = 0x40;
            int noGroupID = ItemsType == ClassType.TASK ? 2880 : 3136;

            if (style.Strike)
                textstyle2 |= 0x01;
            if (style.Bold)
                textstyle1 |= fnt;
            if (style.Underline)
                textstyle1 |= fnb;
            if (style.Italic)
                textstyle1 |= fnu;
            if (style.color != 16)
                textstyle1 |= fng;
            if (style.FontName != "Calibri")
                textstyle1 |= fsi;
            if (style.FontSize != 11)
                textstyle1 |= fsz;
            if (style.backPattern != 1)
                textstyle1 |= fbp;
            if (style.backColor != 16)
                textstyle1 |= fbc;

            byte[] newData = new byte[data.Length + 44];

            int offset = data.Length;
            int fontId = GetFontID(style.FontName, style.FontSize);
            if (style.Bold)
                seltextstyle |= 1;
            if (style.Italic)
                seltextstyle |= 2;
            if (style.Underline)
                seltextstyle |= 4;
            if (style.Strike)
                seltextstyle |= 8;

            if (style.Cleared)
            {
                seltextstyle = 0x1f;
                textstyle1 = 0x40; //some font
                textstyle2 = 0x00;
                fontId = 0x3f; //font dialog
            }

            Buffer.BlockCopy(data, 0, newData, 0, data.Length);
            MPPUtility.setShort(newData, offset, (short)id); //28 id
            MPPUtility.setShort(newData, offset + 4, (short)field);
            MPPUtility.setShort(newData, offset + 6, (short)(field == DATA_DRAWING ? DATA_DRAWING : noGroupID));
            MPPUtility.setByte(newData, offset + 8, (byte)fontId);
            MPPUtility.setByte(newData, offset + 11, seltextstyle);
            // Only the low 24 bits of the text color are kept.
            MPPUtility.setInt(newData, offset + 12, style.color & 0xffffff);
            MPPUtility.setInt(newData, offset + 24, style.backColor);
            MPPUtility.setByte(newData, offset + 36, (byte)style.backPattern);
            MPPUtility.setByte(newData, offset + 40, textstyle1);
            MPPUtility.setByte(newData, offset + 41, textstyle2);

            data = newData;
        }

        /// <summary>
        /// Writes one 195-byte bar style in place: middle, start and end shape, pattern and colors,
        /// from/to fields, show and hide masks, row, five text positions and the name. Start and
        /// end type are added to the shape byte in steps of 25, so shape 2 with type 1 gives 27.
        /// </summary>
        private void SetBarStyle(byte[] newData, int offset, BarStyleGanttChart style)
        {
            byte textstyle = 0;
            if (style.Bar_Left != DATA_DRAWING)
                textstyle |= 1;
            if (style.Bar_Right != DATA_DRAWING)
                textstyle |= 1;
            if (style.Bar_Top != DATA_DRAWING)
                textstyle |= 1;
            if (style.Bar_Bottom != DATA_DRAWING)
                textstyle |= 1;
            if (style.Bar_Inside != DATA_DRAWING)
                textstyle |= 1;

            MPPUtility.setByte(newData, offset + 0, (byte)style.Middle_Shape);
            MPPUtility.setByte(newData, offset + 1, (byte)style.Middle_Pattern);
            MPPUtility.setInt(newData, offset + 2, style.Middle_Color);

            MPPUtility.setByte(newData, offset + 15, (byte)style.Start_Shape);
            MPPUtility.ByteAdd(newData, offset + 15, style.Start_Type * 25);
            MPPUtility.setInt(newData, offset + 16, style.Start_Color);

            MPPUtility.setByte(newData, offset + 28, (byte)style.End_Shape);
            MPPUtility.ByteAdd(newData, offset + 28, style.End_Type * 25);
            MPPUtility.setInt(newData, offset + 29, style.End_Color);

            MPPUtility.setShort(newData, offset + 41, (short)SwitchScheduledBar(style.Style_From));
            MPPUtility.setShort(newData, offset + 43, (short)(style.Style_From == DATA_DRAWING ? DATA_DRAWING : 2880));
            MPPUtility.setShort(newData, offset + 45, (short)SwitchScheduledBar(style.Style_To));
            MPPUtility.setShort(newData, offset + 47, (short)(style.Style_To == DATA_DRAWING ? DATA_DRAWING : 2880));
            MPPUtility.setLong(newData, offset + 49, style.Style_ShowForTasks);
            MPPUtility.setLong(newData, offset + 57, style.Style_HideForTasks);
            MPPUtility.setByte(newData, offset + 65, (byte)style.Style_Row);
            MPPUtility.setShort(newData, offset + 67, (short)SwitchScheduled(style.Bar_Left));
            MPPUtility.setShort(newData, offset + 69, (short)(style.Bar_Left == DATA_DRAWING ? DATA_DRAWING : 2880));
            MPPUtility.setShort(newData, offset + 71, (short)SwitchScheduled(style.Bar_Right));
            MPPUtility.setShort(newData, offset + 73, (short)(style.Bar_Right == DATA_DRAWING ? DATA_DRAWING : 2880));
            MPPUtility.setShort(newData, offset + 75, (short)SwitchScheduled(style.Bar_Top));
            MPPUtility.setShort(newData, offset + 77, (short)(style.Bar_Top == DATA_DRAWING ? DATA_DRAWING : 2880));
            MPPUtility.setShort(newData, offset + 79, (short)SwitchScheduled(style.Bar_Bottom));
            MPPUtility.setShort(newData, offset + 81, (short)(style.Bar_Bottom == DATA_DRAWING ? DATA_DRAWING : 2880));
            MPPUtility.setShort(newData, offset + 83, (short)SwitchScheduled(style.Bar_Inside));
            MPPUtility.setShort(newData, offset + 85, (short)(style.Bar_Inside == DATA_DRAWING ? DATA_DRAWING : 2880));
            MPPUtility.setByte(newData, offset + 87, textstyle);
            MPPUtility.setShort(newData, offset + 89, (short)style.Bar_Type);
            MPPUtility.setUnicode(newData, offset + 91, style.Style_Name);
        }

        /// <summary>
        /// Appends a 71-byte per-task bar style; each text position in use sets its own bit in byte
        /// 69: left 1, right 2, top 4, bottom 8, inside 0x10.
        /// </summary>
        private void SetBarStyleEx(ref byte[] data, int id, BarStyleGanttChartEx style)
        {
            byte textstyle = 0;
            byte[] newData = new byte[data.Length + 71];
            int offset = data.Length;

            if (style.Bar_Left != DATA_DRAWING)
                textstyle |= 1;
            if (style.Bar_Right != DATA_DRAWING)
                textstyle |= 2;
            if (style.Bar_Top != DATA_DRAWING)
                textstyle |= 4;
            if (style.Bar_Bottom != DATA_DRAWING)
                textstyle |= 8;
            if (style.Bar_Inside != DATA_DRAWING)
                textstyle |= 0x10;

            Buffer.BlockCopy(data, 0, newData, 0, data.Length);
            MPPUtility.setShort(newData, offset, (short)id); //28
            MPPUtility.setShort(newData, offset + 4, (short)style.Bar_Type);
            MPPUtility.setByte(newData, offset + 6, (byte)style.Middle_Shape);
            MPPUtility.setByte(newData, offset + 7, (byte)style.Middle_Pattern);
            MPPUtility.setInt(newData, offset + 8, style.Middle_Color);

            MPPUtility.setByte(newData, offset + 20, (byte)style.Start_Shape);
            MPPUtility.ByteAdd(newData, offset + 20, style.Start_Type * 25);
            MPPUtility.setInt(newData, offset + 21, style.Start_Color);

            MPPUtility.setByte(newData, offset + 33, (byte)style.End_Shape);
            MPPUtility.ByteAdd(newData, offset + 33, style.End_Type * 25);
            MPPUtility.setInt(newData, offset + 34, style.End_Color);

            MPPUtility.setShort(newData, offset + 49, (short)SwitchScheduled(style.Bar_Left));
            MPPUtility.setShort(newData, offset + 51, (short)(style.Bar_Left == DATA_DRAWING ? DATA_DRAWING : 2880));
            MPPUtility.setShort(newData, offset + 53, (short)SwitchScheduled(style.Bar_Right));
            MPPUtility.setShort(newData, offset + 55, (short)(style.Bar_Right == DATA_DRAWING ? DATA_DRAWING : 2880));
            MPPUtility.setShort(newData, offset + 57, (short)SwitchScheduled(style.Bar_Top));
            MPPUtility.setShort(newData, offset + 59, (short)(style.Bar_Top == DATA_DRAWING ? DATA_DRAWING : 2880));
            MPPUtility.setShort(newData, offset + 61, (short)SwitchScheduled(style.Bar_Bottom));
            MPPUtility.setShort(newData, offset + 63, (short)(style.Bar_Bottom == DATA_DRAWING ? DATA_DRAWING : 2880));
            MPPUtility.setShort(newData, offset + 65, (short)SwitchScheduled(style.Bar_Inside));
            MPPUtility.setShort(newData, offset + 67, (short)(style.Bar_Inside == DATA_DRAWING ? DATA_DRAWING : 2880));
            MPPUtility.setByte(newData, offset + 69, textstyle);
            data = newData;
        }

        /// <summary>
        /// Finds the font table key for this name and size, the last match winning, and adds a new
        /// regular font under a key equal to the current count when none matches, so saving can
        /// grow mFile.MPPFonts.
        /// </summary>
        private int GetFontID(string name, float size)
        {
            int f_id = -1;
            foreach (KeyValuePair<object, object> kvp in mFile.MPPFonts)
            {
                MPPFont font = (MPPFont)kvp.Value;
                if (font.Name == name && font.Size == size)
                {
                    f_id = (int)kvp.Key;
                }
            }
            if (f_id == -1)
            {
                f_id = mFile.MPPFonts.Count;
                MPPFont font = MPPFont.Get(name, size, MPPFontStyle.Regular);
                mFile.MPPFonts.Add(f_id, font);
            }
            return f_id;
        }

        /// <summary>
        /// Builds the block as nine 4-byte lengths (36 bytes) followed by each non-empty string's
        /// serialized data in field order. With only Footer_RTF_Center set, its length sits at
        /// offset 16 and its data starts at 36.
        /// </summary>
        private void SetVarRtf(ref byte[] data)
        {
            int count = 36;
            int offset = 0;
            data = new byte[count];

            List<string> keylist = new List<string>();
            keylist.Add(Header_RTF_Left);
            keylist.Add(Header_RTF_Center);
            keylist.Add(Header_RTF_Right);
            keylist.Add(Footer_RTF_Left);
            keylist.Add(Footer_RTF_Center);
            keylist.Add(Footer_RTF_Right);
            keylist.Add(Legend_RTF_Left);
            keylist.Add(Legend_RTF_Center);
            keylist.Add(Legend_RTF_Right);

            foreach (string key in keylist)
            {
                byte[] temp;
                if (key != string.Empty)
                {
                    string rez = ReplaceKeys(key);
                    temp = mFile.getData(rez, false);
                    MPPUtility.setInt(data, offset, temp.Length);
                    ConcatData(ref data, temp);
                }
                offset += 4;
            }
        }

        /// <summary>
        /// Replaces data entirely with the timeline's serialized form; the incoming bytes are not
        /// read.
        /// </summary>
        private void SetVarXml(ref byte[] data)
        {
            TimelineData timelineData = new TimelineData(mFile, this);

            data = timelineData.GetData();
        }

        /// <summary>
        /// Turns bracketed display names into saved codes: first the general keys, then
        /// MPPFields.HF_TASKS names into the HF_KEYS entry at the same index. "Page &amp;[Page] of
        /// &amp;[Pages]" becomes "Page &amp;P of &amp;2".
        /// </summary>
        private string ReplaceKeys(string sSource)
        {
            string temMtn = sSource;
            for (int i = 0; i < _SavedKeys.Length; i++)
            {
                string temMth = "&[" + _GeneralKeys[i] + "]";
                if (temMtn.IndexOf(temMth) >= 0)
                {
                    temMtn = temMtn.Replace(temMth, _SavedKeys[i]);
                }
            }
            for (int i = 0; i < MPPFields.HF_KEYS.Length; i++)
            {
                string temMth = "&[" + MPPFields.HF_TASKS[i] + "]";
                if (temMtn.IndexOf(temMth) >= 0)
                {
                    temMtn = temMtn.Replace(temMth, MPPFields.HF_KEYS[i]);
                }
            }
            return temMtn;
        }

        /// <summary>
        /// Returns a new, longer array through the ref parameter; callers must use the updated
        /// reference.
        /// </summary>
        private void ConcatData(ref byte[] data, byte[] extraData)
        {
            byte[] newBytes = new byte[data.Length + extraData.Length];
            Buffer.BlockCopy(data, 0, newBytes, 0, data.Length);
            Buffer.BlockCopy(extraData, 0, newBytes, data.Length, extraData.Length);
            data = newBytes;
        }
        #endregion

    }
}
