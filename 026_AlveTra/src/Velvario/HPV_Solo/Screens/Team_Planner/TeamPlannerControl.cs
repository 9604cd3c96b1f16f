/*
 * Draws a team planner timeline: a header panel that shows the timescale and a tasks panel whose
 * bars are painted by a Gantt object built over a list of resources or unassigned resource
 * assignments. Init chooses those items by the parent panel's name, works out the scrollable date
 * range mStart..mFinish from the file and timescale, and attaches the header drawer, the
 * background drawer and the Gantt to the two panels. Scrolling, zooming and the zoom dialog all
 * change Date, the first visible date, and push it to the Gantt, its background and the header
 * drawer; SetHorizontal then rebuilds the scroll bar from those dates. Mouse handlers find the bar
 * under the pointer with GetAssignment. A left press, a drag and a release move a task's start by
 * whole days, snapped to nearby bars or to the day grid. Two instances live in one STeamPlanner
 * screen and keep each other in step for scrolling and zooming.
 */
using Velvario;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using System;
using System.Collections.Generic;
using Velvario.HPV_Solo.Screens;
using AlveTra;
using AlveTra.Gantt_Chart;
using AlveTra.GridControl;
using AlveTra.PseudoDrawing;
using AlveTra.PseudoInteractions;
using AlveTra.Screens;

namespace Velvario.HPV_Solo.Screens.Team_Planner
{
    public class TeamPlannerControl : AlveTra.Screens.UserControl, IDisposable
    {
        #region Variables

        /// <summary>
        /// panelTasks_MouseMove reads this map with gantt.Action as the key, so every BarAction the
        /// Gantt can hold needs an entry here, or the dictionary lookup throws
        /// KeyNotFoundException.
        /// </summary>
        private static readonly IReadOnlyDictionary<Gantt.BarAction, Cursor> ActionCursors =
            new Dictionary<Gantt.BarAction, Cursor>
            {
                { Gantt.BarAction.DEFAULT, Cursors.Default },
                { Gantt.BarAction.LINKING, CustomCursors.Linking },
                { Gantt.BarAction.MOVE, CustomCursors.CursorMove },
                { Gantt.BarAction.MOVING, CustomCursors.Moving },
                { Gantt.BarAction.PROGRESS, CustomCursors.Progress },
                { Gantt.BarAction.RESIZE, CustomCursors.Resize },
                { Gantt.BarAction.SPLIT, CustomCursors.Split }
            };

        /// <summary>
        /// The host screen. IsLower chooses which timescale Init uses, and the scroll and zoom
        /// synchronization code casts it to STeamPlanner, so those paths expect that screen type.
        /// </summary>
        public ScreenControl         Screen;
        /// <summary>
        /// This stays null until Init runs with a file. Most handlers test it before use, but the
        /// zoom methods and RedrawWindowToAccommodateTimescaleChanges use it directly, so they need
        /// a loaded file.
        /// </summary>
        public AlveTra.Gantt_Chart.Gantt        gantt;
        public GridControl           linkedGrid;
        /// <summary>
        /// Reading gives 0 while there is no Gantt. Writing forwards to gantt and needs it to be
        /// non-null.
        /// </summary>
        public int                   vScroll         { get => gantt?.vScroll ?? 0; set => gantt.vScroll = value; }
        private MPPFile              mFile           = null;
        public MPPFile               File
                                     {
                                         get {return mFile;}
                                         set {mFile = value;}
                                     }
        /// <summary>
        /// Every Date change is copied to gantt.mDate, gantt.mDrawBack and the header drawer, so
        /// all three start drawing at the same left-edge date.
        /// </summary>
        private DateTime Date;           //first Date in the screen
        /// <summary>
        /// mStart and mFinish are aligned to bottom-tier unit boundaries by GanttUnit.SetStartCount
        /// and SetFinishCount. SetHorizontal measures the scroll range between them.
        /// </summary>
        private DateTime             mStart;         //timescale start
        private DateTime             mFinish;        //timescale finish
        /// <summary>
        /// Set only by Init: an empty list without a file, otherwise the file's base calendars.
        /// </summary>
        private ArrayList            mCalendars      = null;
        private int                  mProjectCalendar= 0;
        public DrawHeader            mHeader;
        private DrawBackground       mBackground;
        private ViewData             mView;
        /// <summary>
        /// Chosen in Init from the view (the lower or the normal timescale). In the unassigned
        /// instance, ZoomIn and ZoomOut replace it with the main instance's timescale.
        /// </summary>
        public Timescale             mTimescale;
        public int ZoomX = 100;
        /// <summary>
        /// The element type depends on the layout. Expand and Collapse cast items to Resource by
        /// index, and GetAssignment casts them to Resource or ResourceAssignment by the parent
        /// panel's name, so the list must match the host panel.
        /// </summary>
        public ArrayList AllResources;           //contains Resources and ResourceAssignments
                                                 //List or ResourceAssignments is used in Assignment View
                                                 //List of Resources is used in Resource view
        private ResourceAssignment m_SelectedResourceAssignment = null;
        public Task                  firstTask;
        public Task                  lastTask;
        public bool                  canDrag = false;
        public bool                  MouseDrag = false;
        private int                  mVisibleCount = 0;
        /// <summary>
        /// The setter calls SetVertical only when the count really changes.
        /// </summary>
        private int                  VisibleCount
                                     {
                                         get {return mVisibleCount;}
                                         set
                                         {
                                             if (mVisibleCount != value)
                                             {
                                                 mVisibleCount = value;
                                                 SetVertical();
                                             }
                                         }
                                     }
        /// <summary>
        /// (-1, -1) is the "no tip" sentinel that the Tip setter tests for.
        /// </summary>
        private PointF               mTip = new PointF(-1, -1);
        /// <summary>
        /// Write-only. An unchanged point does nothing, so moving the mouse within the same tip
        /// point does not rebuild the tooltip. A point with both coordinates other than -1 shows
        /// the header drawer's text for that point. Any point with a -1 coordinate removes the
        /// tooltip.
        /// </summary>
        private PointF Tip
        {
            set
            {
                if (mTip.X != value.X || mTip.Y != value.Y)
                {
                    mTip = value;

                    if (mTip.X != -1 && mTip.Y != -1)
                    { AddToolTip?.Invoke(panelHeader, panelHeader.mDraw.GetTipText(mTip)); }
                    else
                    { RemoveToolTip?.Invoke(); }
                }
            }
        }
        /// <summary>
        /// Set in Init as the number of rows that fit the tasks panel. For example, a 300 px panel
        /// with MinRowHeight 20 and a bar height of 25 gives 300 / 25 = 12.
        /// </summary>
        private int                  mVisibleNow = 0;
        /// <summary>
        /// Supplied by the host. The Tip setter invokes these callbacks null-safely, but the TipRA
        /// setter calls them directly, so both must be assigned before the mouse moves over the
        /// tasks panel.
        /// </summary>
        public Action<PanelDB, string> AddToolTip;
        public Action                RemoveToolTip;
        /// <summary>
        /// When false, Expand and Collapse still update the collapsed flag and visible count but do
        /// not repaint panelTasks.
        /// </summary>
        public bool                  AllowExpandCollapseInvalidate = true;
        public HScrollBarAdv         hScrollBar;
        public PanelDB               panelHeader;
        public PanelDB               panelTasks;
        /// <summary>
        /// Raised by panelTasks_DoubleClick with the task of the bar under the pointer.
        /// </summary>
        public Action<Task>          OnShowTaskInfoDialog;
        public Action<string, string> ShowMessageBox;
        public Action                ShowContextMenu;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        public TeamPlannerControl(ScreenControl _Screen)
        {
            // InitializeComponent must run before Init, because Init sizes panelHeader and
            // panelTasks. Init(null, null) sets up a today-based placeholder timescale and drawers
            // before any file is loaded.
            Screen = _Screen;
            InitializeComponent();
            Init(null, null);
            SetLanguage(false);
        }
        #endregion

        #region Init

        /// <summary>
        /// Builds the item list and passes it on to the three-argument Init. When a file is given,
        /// Parent must already be set, because its Name selects the layout.
        /// </summary>
        public void Init(MPPFile mppFile, ViewData View)
        {
            var Items_Arr = new ArrayList();

            //for the Team Planner view get only unassigned and those with work
            if (mppFile != null)
            {
                // Resource layout: only work resources from the view's resource list are kept.
                if (Parent.Name == "panelGantt")
                {
                    ArrayList defaultResources = (ArrayList)View.AllResources.Clone();

                    foreach (Resource r in defaultResources)
                        if (r.IsWork()) Items_Arr.Add(r);
                }
                else
                {
                    // Assignment layout: unassigned active assignments from the file.
                    foreach (ResourceAssignment NewRa in mppFile.GetAllUnassignedActiveOnly())
                    {
                        if (NewRa.Task == null) continue;   //don't add assignments with no task
                                                            //don't add assignments that have a resource and it's not unscheduled
                        if (NewRa.Resource == null && !NewRa.IsUnscheduled && (NewRa.Task.Milestone != null && !(bool)NewRa.Task.Milestone))
                        {
                            Task ti = NewRa.Task;
                            // A Rollup of 0 shows tasks at their own level. Otherwise the code
                            // climbs to the ancestor at the Rollup level, and never above level 1.
                            // For example, Rollup 2 with a task at level 4 climbs 4→3→2. Rollup 1
                            // with a task at level 3 climbs to level 1.
                            if (View.TPLayout.Rollup != 0)
                                while (View.TPLayout.Rollup < ti.OutlineLevel && ti.OutlineLevel > 1)
                                    ti = ti.ParentTask;
                            // When the task was rolled up, a new assignment built from the
                            // ancestor and the original is listed; otherwise the original is
                            // listed as is.
                            ResourceAssignment ra = NewRa.Task != ti ? new ResourceAssignment(ti, NewRa) : NewRa;
                            Items_Arr.Add(ra);
                        }
                    }
                }
            }

            Init(mppFile, View, Items_Arr);
        }
        /// <summary>
        /// Stores the file, view and items, then builds the timescale range, the Gantt (only with a
        /// file), the scroll bar and the header drawer in that order. SetHorizontal needs mStart,
        /// mFinish, Date and mTimescale to be set first.
        /// </summary>
        public void Init(MPPFile mppFile, ViewData View, ArrayList Items)
        {
            mFile = mppFile;
            mView = View;
            AllResources = Items;

            DateTime firstDate;
            DateTime lastDate;
            MPPDatePattern datepattern;

            // Without a file there is no Gantt. The range is three months starting at the
            // bottom-tier unit that contains today, with a unit count of 1.
            if (mFile == null)
            {
                mTimescale = new Timescale();
                firstDate = DateTime.Today;
                lastDate = DateTime.Today;

                mStart = AlveTra.Gantt_Chart.GanttUnit.SetStartCount(firstDate, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, 1);
                mFinish = mStart.AddMonths(3);
                Date = mStart;

                mCalendars = new ArrayList();

                gantt = null;
                datepattern = new MPPDatePattern(Global.app.Lang);
                panelHeader.Height = mTimescale.Height;
                panelTasks.Top = mTimescale.Height;
                panelTasks.Height = Height - mTimescale.Height;
                mBackground = new DrawBackground(View, mTimescale, Date, firstDate, lastDate, datepattern, panelTasks);
            }
            else
            {
                firstDate = mFile.EarliestStart;
                lastDate = mFile.ProjectHeader.FinishDate;
                datepattern = mFile.DatePattern;

                // Lower-view screens draw with the view's LowerTimescale so that both views can
                // have different scales.
                mTimescale = Screen.IsLower ? mView.LowerTimescale : mView.Timescale;

                // The main planner shows the timescale header and puts the tasks panel under it.
                if (Parent.Name == "panelGantt")
                {
                    panelHeader.Height = mTimescale.Height;
                    panelTasks.Top = mTimescale.Height;
                    panelTasks.Height = Height - mTimescale.Height;
                }

                else if (Parent.Name == "panelGanttUnassigned")
                {
                    // The unassigned planner hides its header by giving it a zero size, and the
                    // tasks panel fills the control height from a fixed top of 23.
                    panelHeader.Size = new Size(0, 0);
                    panelTasks.Top = 23;
                    panelTasks.Height = Height;
                }

                // Show 1 makes all three tiers equal to the middle tier. Show 2 copies only the
                // top tier, so the range and scroll units below always come from BottomTier.
                if (mTimescale.Show == 1)       //top tier only
                {
                    mTimescale.BottomTier = mTimescale.MiddleTier;
                    mTimescale.TopTier    = mTimescale.MiddleTier;
                }
                if (mTimescale.Show == 2)       //middle tier only
                {
                    mTimescale.TopTier    = mTimescale.MiddleTier;
                }
                // The start is aligned to the project's earliest start, and the finish to the
                // project finish date, both in bottom-tier steps of BottomTier.Count units.
                mStart = AlveTra.Gantt_Chart.GanttUnit.SetStartCount(firstDate, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
                mFinish = AlveTra.Gantt_Chart.GanttUnit.SetFinishCount(mStart, mFile.ProjectHeader.FinishDate, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
                Date = mStart;
                mCalendars = mFile.BaseCalendars;

                mProjectCalendar = mFile.GetProjectCalendar().UniqueID;

                // The Gantt draws into panelTasks from the same items list and starts at Date. Its
                // background gets the same date and is told whether the screen is the lower view.
                gantt = new AlveTra.Gantt_Chart.Gantt(mFile, mView, panelTasks, AllResources, Screen);
                gantt.mDate  = gantt.mStart = Date;
                gantt.mDrawBack.SetDate(Date);
                gantt.linkedGrid = linkedGrid;
                gantt.mDrawBack.parentIsLowerView = Screen.IsLower;
                // Rows that fit the panel height, using the larger of the minimum row height and
                // the team planner bar height.
                mVisibleNow = panelTasks.Size.Height / Math.Max(mView.MinRowHeight, mView.TPLayout.BarHeightTeamPlanner);
                VisibleCount = gantt.mVisibleCount;
            }

            SetHorizontal();

            // The header drawer is built in both branches. mBackground is built only in the
            // no-file branch, so after a file Init panelTasks.mDraw gets the background kept from
            // the earlier Init(null, null), while bars use gantt's own mDrawBack.
            mHeader = new DrawHeader(View, mTimescale, Date, firstDate, lastDate, datepattern, panelHeader);

            panelHeader.mDraw = mHeader;
            panelTasks.mDraw = mBackground;
            panelTasks.mGantt = gantt;
        }

        #endregion

        #region Controls

        /// <summary>
        /// Default layout of 320 × 329: a 51 px header at the top, a 262 px tasks panel below it,
        /// and a 16 px scroll bar at 313 (51 + 262 = 313, 313 + 16 = 329). Only the scroll bar's
        /// Scroll and the control's Resize events are attached here.
        /// </summary>
        private void InitializeComponent()
        {
            hScrollBar  = new AlveTra.PseudoInteractions.HScrollBarAdv();
            panelTasks  = new AlveTra.PseudoInteractions.PanelDB();
            panelHeader = new AlveTra.PseudoInteractions.PanelDB();

            //hScrollBar
            hScrollBar.Location = new Point(0, 313);
            hScrollBar.Name = "hScrollBar";
            hScrollBar.Size = new Size(320, 16);
            hScrollBar.Scroll += new ScrollEventHandler(hScrollBar_Scroll);
            //panelTasks
            panelTasks.Location = new Point(0, 51);
            panelTasks.Name = "panelTasks";
            panelTasks.Size = new Size(320, 262);

            //panelHeader
            panelHeader.Location = new Point(0, 0);
            panelHeader.Name = "panelHeader";
            panelHeader.Size = new Size(320, 51);

            Size = new Size(320, 329);
            Resize += new EventHandler(GanttControl_Resize);
        }

        private void panelHeader_DoubleClick(object sender, EventArgs e)
        {
            // Opens the timescale settings of the active application view.
            Global.app.activeView.ShowTimescale();
        }

        public void panelTasks_DoubleClick(object sender, EventArgs e)
        {
            // The first press of the double click may have started a MOVE. Whether or not a bar
            // was hit, the drag state is cleared afterwards so no move is left pending.
            ResourceAssignment ra = GetAssignment();

            if (ra != null)
            {
                OnShowTaskInfoDialog?.Invoke(ra.Task);
            }

            if (gantt != null)
            {
                gantt.Action = AlveTra.Gantt_Chart.Gantt.BarAction.DEFAULT;
                m_SelectedResourceAssignment = null;
                gantt.FirstTask = new Rectangle();
            }
        }

        /// <summary>
        /// Returns the bar under the mouse pointer, in this control's client coordinates, or null
        /// without a file. A bar spans DrawStart..DrawFinish horizontally and DrawHeight
        /// vertically, shifted by DrawOffset. For example, start 100, finish 160, offset (10, 40)
        /// and height 12 hit X 110..170 and Y 40..52. When bars overlap, the one with the higher
        /// Row wins.
        /// </summary>
        public ResourceAssignment GetAssignment()
        {
            ResourceAssignment ra = null;

            if (mFile != null)
            {
                Point p;                    //mouse point
                Point pBar = new Point(0,0);//bar point
                p = PointToClient(MousePosition);

                // Resource layout: the scheduled rollup assignments of each resource are tested.
                if (Parent.Name == "panelGantt")
                {
                    foreach (Resource res in AllResources)
                    {
                        foreach (ResourceAssignment ara in res.RollupAssignments.Scheduled)
                        {
                            if (p.X >= pBar.X            + ara.DrawStart + ara.DrawOffset.X &&
                                p.X <= pBar.X            + ara.DrawFinish + ara.DrawOffset.X &&
                                p.Y >= pBar.Y            + ara.DrawOffset.Y &&
                                p.Y <= pBar.Y            + ara.DrawHeight + ara.DrawOffset.Y)
                            {
                                if (ra != null)
                                {
                                    if (ara.Row > ra.Row)
                                        ra = ara;
                                }
                                else
                                {
                                    ra = ara;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Assignment layout: the point is moved up 21 pixels before testing, and the
                    // list items are tested directly as assignments.
                    p.Y -= 21;

                    foreach (ResourceAssignment ara in AllResources)
                    {
                        if (p.X >= pBar.X            + ara.DrawStart + ara.DrawOffset.X &&
                            p.X <= pBar.X            + ara.DrawFinish + ara.DrawOffset.X &&
                            p.Y >= pBar.Y            + ara.DrawOffset.Y &&
                            p.Y <= pBar.Y            + ara.DrawHeight + ara.DrawOffset.Y)
                        {
                            if (ra != null)
                            {
                                if (ara.Row > ra.Row)
                                    ra = ara;
                            }
                            else
                            {
                                ra = ara;
                            }
                        }
                    }
                }
            }
            return ra;
        }

        /// <summary>
        /// Squared Euclidean distance, without the square root. For example, (0, 0) to (3, 4) gives
        /// 25.
        /// </summary>
        public static float DistancePow(float x1, float y1, int x2, int y2)
        {
            return (float)(Math.Pow(x1 - x2, 2) + Math.Pow(y1 - y2, 2));
        }

        #endregion

        #region Events

        private void GanttControl_Resize(object sender, EventArgs e)
        {
            // Both panels are fully repainted, children included, so drawing follows the new size.
            panelHeader.Invalidate(true);
            panelTasks.Invalidate(true);
        }

        //=========================================================
        public void NumberOfRowsForRowChanged(int RowRealIndex, int NewNumberOfRows)
        {
            // Does nothing until a Gantt exists.
            if (gantt != null)
                gantt.NumberOfRowsForRowChanged(RowRealIndex, NewNumberOfRows);
        }

        public void Expand(int index, int count)
        {
            if (gantt != null)
            {
                // The index must point at a Resource in AllResources, so this works only in the
                // resource layout. The flag is set before the Gantt recounts rows, and
                // VisibleCount then takes the Gantt's new count.
                Resource res  = (Resource)AllResources[index];
                res.Collapsed = false;
                gantt.Expand(index, count);
                VisibleCount  = gantt.mVisibleCount;
                if (AllowExpandCollapseInvalidate)
                    panelTasks.Invalidate(true);
            }
        }

        public void Collapse(int index, int count)
        {
            if (gantt != null)
            {
                // Mirror of Expand: marks the resource collapsed, hides its rows in the Gantt and
                // takes the reduced visible count.
                Resource res  = (Resource)AllResources[index];
                res.Collapsed = true;
                gantt.Collapse(index, count);
                VisibleCount  = gantt.mVisibleCount;
                if (AllowExpandCollapseInvalidate)
                    panelTasks.Invalidate(true);
            }
        }

        //==========================================================
        public void vScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            if (gantt != null)
            {
            }
        }

        public void ScrollVTo(int index)
        {
            if (gantt != null)
            {
                // Sets the Gantt's first visible row directly. Update then forces an immediate
                // repaint instead of waiting for the next paint message.
                gantt.vScroll = (index);
                panelTasks.Invalidate(true);
                panelTasks.Update();
            }
        }

        private void SetVertical()
        {

        }

        //==========================================================
        private void hScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            //to synchronize scrolling
            ((STeamPlanner)Screen).synchronizeScrolls(this, e);

            // The screen has already mirrored the event to the other planner instance. This
            // instance then scrolls itself, and in split-window mode the upper view's timescale
            // follows the same position.
            ScrollHTo(e.NewValue);

            if (Global.app.IsWindowSplit)
            {
                Global.app.upperView.ScrollTimescaleTo(e.NewValue);
            }
        }

        public void ScrollLeft()
        {
            // Moves one position; ScrollHTo ignores the move at either end of the range.
            ScrollHTo(hScrollBar.Value - 1);
        }

        public void ScrollRight()
        {
            ScrollHTo(hScrollBar.Value + 1);
        }

        /// <summary>
        /// Moves the timeline to scroll position NewValue. Date is shifted by the position
        /// difference times BottomTier.Count units, so it must be computed before hScrollBar.Value
        /// changes. For example, moving from 3 to 5 with a count of 2 days adds 4 days. The new
        /// Date then goes to the Gantt, both panel drawers and the view's ScrollDate.
        /// </summary>
        public void ScrollHTo(int NewValue)
        {
            // Maximum - LargeChange + 1 is the highest value the thumb can reach. For example,
            // with minimum -5, maximum 100 and large change 10, positions -5..91 are accepted;
            // anything else returns without changes.
            if (NewValue < hScrollBar.Minimum || NewValue > hScrollBar.Maximum - hScrollBar.LargeChange + 1)
                return;

            int units = (NewValue - hScrollBar.Value) * mTimescale.BottomTier.Count;
            Date = AlveTra.Gantt_Chart.GanttUnit.AddUnit(Date, mTimescale.BottomTier.Units, units);

            hScrollBar.Value = NewValue;

            if (gantt != null)
            {
                gantt.mDate = Date;
                gantt.mDrawBack.SetDate(Date);
            }
            if (panelHeader.mDraw != null)
            {
                panelHeader.mDraw.SetDate(Date);
                panelHeader.Invalidate(true);
            }
            if (panelTasks.mDraw != null)
            {
                panelTasks.mDraw.SetDate(Date);
                panelTasks.Invalidate(true);
            }

            if (mView != null)
                mView.ScrollDate = Date;
        }

        /// <summary>
        /// Rebuilds the scroll range from mStart, mFinish and Date. The minimum of -5 allows up to
        /// five positions before mStart. Value is set to 0 first so that it stays inside the range
        /// while the range is rebuilt.
        /// </summary>
        public void SetHorizontal()
        {
            hScrollBar.Minimum = -5;
            hScrollBar.Value = 0;

            // When Date has moved past mFinish, the finish is recomputed from mStart and the
            // project finish date.
            if (Date > mFinish && mFile != null && mTimescale != null)
            {
                mFinish = AlveTra.Gantt_Chart.GanttUnit.SetFinishCount(mStart, mFile.ProjectHeader.FinishDate, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
            }
            // One position per bottom-tier step, plus 9 + 10 positions of padding. For example, 30
            // steps between mStart and mFinish give a maximum of -5 + 30 + 19 = 44.
            hScrollBar.Maximum = hScrollBar.Minimum + AlveTra.Gantt_Chart.GanttUnit.UnitsDifCount(mStart, mFinish, mTimescale.BottomTier.Units, mTimescale.BottomTier.Count) + 9 + 10;
            // The thumb lands on Date's distance from mStart in steps, so Date equal to mStart
            // gives 0.
            hScrollBar.Value = AlveTra.Gantt_Chart.GanttUnit.UnitsDifCount(mStart, Date, mTimescale.BottomTier.Units, mTimescale.BottomTier.Count);
        }

        //=============================================
        public void panelTasks_MouseClick(object sender, EventArgs e)
        {
            // Only marks the Gantt; nothing else happens here.
            if (gantt != null)
                gantt.MouseDrag = true;
        }

        /// <summary>
        /// Returns false when there is no selected assignment or task. For each predecessor, the
        /// date is compared with the day part of its finish. The first predecessor that finishes on
        /// a later day shows a message and blocks the move. A predecessor that finishes later on
        /// the same day does not block it.
        /// </summary>
        private bool CanConstrainAtDate(DateTime constraintDate)
        {
            if (m_SelectedResourceAssignment == null || m_SelectedResourceAssignment.Task == null)
            {
                return false;
            }

            foreach (MPPRelation relation in m_SelectedResourceAssignment.Task.Predecessors)
            {
                if (constraintDate < relation.RelTask.Finish.Date)
                {
                    ShowMessageBox?.Invoke(string.Format(mFile.Lang.ValueForKey("kTeamPlanner_Predecessors_Msg"), m_SelectedResourceAssignment.TaskName), Global.ProductName);

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Ends the press, drag and release sequence started in panelTasks_MouseDown. A press
        /// without a drag (MOVE) only clears the selection. A drag (MOVING) may reschedule the
        /// task. In all cases the drag state is then reset and the screen and linked grid are
        /// repainted.
        /// </summary>
        public void panelTasks_MouseUp(object sender, EventArgs e)
        {
            if (gantt == null)
                return;

            switch (gantt.Action)
            {
                case Gantt.BarAction.MOVE:
                    m_SelectedResourceAssignment = null;
                    break;
                case Gantt.BarAction.MOVING :
                    // Only tasks without actual duration can be moved; panelTasks_MouseMove
                    // already cancels the drag for the others.
                    if (m_SelectedResourceAssignment != null && m_SelectedResourceAssignment.Task.ActualDuration.Duration == 0)
                    {
                        // The offset comes from the last MouseMove location, not the release
                        // point. One Step of pixels counts as one day. For example, a diffX of 45
                        // with Step 20 gives 2.25, which rounds to a move of 2 days.
                        int diffX   = gantt.MouseLocation.X - gantt.MouseDownLocation.X;
                        float      newStartUnits = (float)diffX / gantt.Step;
                        Task       task    = m_SelectedResourceAssignment.Task;
                        DateTime   newDateTime = task.Start.Date.AddDays(Math.Round(newStartUnits));
                        bool       isWorkInGivenDay = task.GetCalendar().isWorkingDate(newDateTime);

                        // Nothing changes when the rounded date equals the current start or falls
                        // on a non-working day of the task's calendar.
                        if ((newDateTime != task.Start.Date) && isWorkInGivenDay)
                        {
                            if (CanConstrainAtDate(newDateTime))
                            {
                                // Manual tasks take the new Start directly. Automatic tasks get a
                                // Start No Earlier Than constraint on the new date, and the
                                // scheduler places them.
                                if (task.IsManual)
                                {
                                    task.SetField(Column.TASK_START, newDateTime.ToString());
                                }
                                else
                                {
                                    task.SetField(Column.TASK_CONSTRAINT_DATE, newDateTime.ToString());
                                    task.SetField(Column.TASK_CONSTRAINT_TYPE, ConstraintTypeEnum.START_NO_EARLIER_THAN.ToString());
                                }

                                // Rebuilds the resource rollups before the screen is refilled from
                                // the application's file, so the bars reflect the new dates.
                                m_SelectedResourceAssignment.Resource?.CalculateRollups(true);

                                Screen.Fill(Global.app.mFile, Screen.View.Name);
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
            
            // The reset runs for every action, including a press that never turned into a drag.
            gantt.Action = Gantt.BarAction.DEFAULT;
            m_SelectedResourceAssignment = null;
            gantt.FirstTask = new Rectangle();

            Screen.RefreshScreenControl();
            gantt.linkedGrid.Invalidate(true);
        }

        /// <summary>
        /// The right button opens the host's context menu. The left button may select a bar for
        /// dragging.
        /// </summary>
        public void panelTasks_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                ShowContextMenu?.Invoke();

            // panelTasks_MouseMove and the header tooltip handlers act only while the linked grid
            // has focus, so a press must give it focus.
            linkedGrid.Focus();

            // A drag starts only with a loaded file in HPP mode. Bars without a task, or with an
            // unassigned task, cannot be picked.
            if (e.Button == MouseButtons.Left && mFile != null && Global.HPPMode)
            {
                ResourceAssignment ra = GetAssignment();
                if (ra == null || ra.Task == null || ra.Task.IsUnassigned)
                {
                    return;
                }
                m_SelectedResourceAssignment = ra;

                // Records the press point and enters MOVE. FirstTask is the bar's rectangle, in
                // the same coordinates GetAssignment uses, and it is drawn as the drag outline.
                gantt.MouseDownLocation = e.Location;
                gantt.Action            = Gantt.BarAction.MOVE;
                gantt.FirstTask = new Rectangle(ra.DrawOffset.X + ra.DrawStart,
                    ra.DrawOffset.Y, ra.DrawFinish - ra.DrawStart,
                    ra.DrawHeight);
                gantt.panelTasks.Invalidate(true);
            }
        }
        private void panelTasks_MouseEnter(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// The assignment whose tooltip is currently shown, or null.
        /// </summary>
        private ResourceAssignment m_TipRA = null;
        /// <summary>
        /// Write-only. A new value removes the old tooltip and shows the new assignment's
        /// TooltipText, or nothing for null. The same value does nothing, so the tooltip is not
        /// rebuilt on every mouse move over one bar.
        /// </summary>
        private ResourceAssignment TipRA
        {
            set
            {
                if (value != m_TipRA)
                {
                    RemoveToolTip();
                    if (value != null)
                    {
                        AddToolTip(panelTasks, value.TooltipText);
                    }

                    m_TipRA = value;
                }
            }
        }
        /// <summary>
        /// Records the pointer location and updates the bar tooltip on every move. The drag logic
        /// runs only when there is a Gantt and the linked grid has focus.
        /// </summary>
        public void panelTasks_MouseMove(object sender, MouseEventArgs e)
        {
            if (gantt != null)
                gantt.MouseLocation = e.Location;

            TipRA = GetAssignment();

            if (gantt == null || !linkedGrid.Focused)
            {
                return;
            }

            // A press becomes a drag only after the pointer has moved more than 2 pixels
            // horizontally, so a click with a small jitter does not move a task.
            if (gantt.Action == Gantt.BarAction.MOVE)
            {
                const int MIN_MOVE = 2;  //(pixels)
                int distance = Math.Abs(gantt.MouseDownLocation.X - gantt.MouseLocation.X);
                if (distance > MIN_MOVE)
                {
                    gantt.Action = Gantt.BarAction.MOVING;
                }
            }
            
            // MOVING is reached only through MOVE, which MouseDown sets together with
            // m_SelectedResourceAssignment, so that field is non-null here.
            if (gantt.Action == Gantt.BarAction.MOVING)
            {
                // A task with actual duration cannot be dragged. The drag is cancelled and the
                // user is told why.
                if (m_SelectedResourceAssignment.Task.ActualDuration.Duration > 0)
                {
                    gantt.Action = Gantt.BarAction.DEFAULT;
                    m_SelectedResourceAssignment = null;
                    gantt.FirstTask = new Rectangle();

                    ShowMessageBox?.Invoke(mFile.Lang.ValueForKey("kTeamPlanner_ActualWork_Msg"), Global.ProductName);
                    return;
                }

                const int SNAP = 5; //(pixels)
                // newX is the bar's original left edge plus the horizontal mouse offset.
                int diffX = gantt.MouseLocation.X - gantt.MouseDownLocation.X;
                int newX  = m_SelectedResourceAssignment.DrawStart + m_SelectedResourceAssignment.DrawOffset.X + diffX;
                bool lockX = false;
              
                //snap
                if (m_SelectedResourceAssignment.Resource != null)
                foreach (ResourceAssignment assignment in m_SelectedResourceAssignment.Resource.ResourceAssignments)
                {
                    
                    if (assignment == m_SelectedResourceAssignment)
                    {
                        //if start of object is near the start of another object, it is better to snap.
                        int newStart = assignment.DrawOffset.X + assignment.DrawStart;
                        if (Math.Abs(Math.Abs(newX) - Math.Abs(newStart)) <= SNAP)
                        {
                            lockX = true;
                            newX = newStart;
                        }
                    }
                    else
                    {
                        //if start of object is near the finish of another object, it is better to snap.
                        int newFinish = assignment.DrawOffset.X + assignment.DrawFinish;
                        const int JUST_MY_FINGER_FACTOR = 10;
                        if (Math.Abs(Math.Abs(newX) - Math.Abs(newFinish)) <= (SNAP + JUST_MY_FINGER_FACTOR))
                        {
                            lockX = true;
                            newX = newFinish;
                        }
                    }
                }

                // Without a snap, the left edge is rounded to the day grid. For example, newX 133
                // with Step 20 gives 6.65, which rounds to 7, so X is 140. An exact .5 rounds to
                // the even number.
                if (!lockX)
                {
                    newX = (int)(Math.Round((float)newX / gantt.Step) * gantt.Step);
                }
                gantt.FirstTask.X = newX;
            }

            // The cursor shows the current action. Refresh repaints the tasks panel right away so
            // the outline follows the mouse.
            Cursor = ActionCursors[gantt.Action];
            gantt.panelTasks.Refresh();
        }

        private void panelTasks_MouseLeave(object sender, EventArgs e)
        {
        }

        private void panelHeader_MouseDown(object sender, EventArgs e)
        {
        }

        //===============================================================
        public void ScrollHTo(DateTime mDate)
        {
            // Aligns the requested date to the start of its bottom-tier unit, using the project's
            // week start, and pushes it to every drawer. SetHorizontal then extends mFinish if
            // needed and places the thumb at Date. Unlike the int overload, this does not update
            // the view's ScrollDate.
            Date = AlveTra.Gantt_Chart.GanttUnit.SetStart(mDate, mTimescale.BottomTier.Units, 0, mFile.ProjectHeader.WeekStartDay);
            if (gantt != null)
            {
                gantt.mDate = Date;
                gantt.mDrawBack.SetDate(Date);
            }
            if (panelHeader.mDraw != null)
            {
                panelHeader.mDraw.SetDate(Date);
                panelHeader.Invalidate(true);
            }
            if (panelTasks.mDraw != null)
            {
                panelTasks.mDraw.SetDate(Date);
                panelTasks.Invalidate(true);
            }

            SetHorizontal();
        }

        //===============================================================
        public void RedrawWindowToAccommodateTimescaleChanges()
        {
            // The current scroll position is kept as a number of steps before the range is rebuilt
            // from the changed timescale. Restoring the same number at the end can show a
            // different date when the unit size has changed, and a position outside the new range
            // leaves the view at mStart.
            int Start = hScrollBar.Value;

            mStart  = AlveTra.Gantt_Chart.GanttUnit.SetStartCount(mFile.EarliestStart, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
            mFinish = AlveTra.Gantt_Chart.GanttUnit.SetFinishCount(mStart, mFile.ProjectHeader.FinishDate, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
            Date     = mStart;
            gantt.mDate = Date;
            gantt.mDrawBack.SetDate(Date);

            // Only the control with this name moves its tasks panel below the new header height.
            if (Name == "teamPlannerControl")
            {
                panelHeader.Height = mTimescale.Height;
                panelTasks.Top = mTimescale.Height;
                panelTasks.Height = Height - mTimescale.Height;
            }
            panelHeader.mDraw.SetDate(Date);
            SetHorizontal();
            panelHeader.Invalidate(true);
            panelTasks.Invalidate(true);

            // SetHorizontal has just reset the thumb to 0 (Date equals mStart), so this moves
            // forward by the saved number of steps.
            ScrollHTo(Start);
        }

        public void ShowProgressLines()
        {
        }

        //===============================================================
        public void ShowLayout()
        {

        }

        public void ShowGridlines()
        {

        }

        private void menuContextGridlines_Click(object sender, EventArgs e)
        {
            // Forwards the menu click to ShowGridlines.
            ShowGridlines();
        }
        private void menuContextNonworking_Click(object sender, EventArgs e)
        {

        }

        //========================================================================
        public void panelHeader_MouseMove(object sender, MouseEventArgs e)
        {
            // Header tooltips appear only while the linked grid has focus. The Tip setter skips
            // points that have not changed.
            if (!linkedGrid.Focused)
                return;
            Tip = panelHeader.mDraw.GetTipPoint(e.X, e.Y);
        }

        private void panelHeader_MouseLeave(object sender, EventArgs e)
        {
            if (!linkedGrid.Focused)
                return;

            // The sentinel point removes the header tooltip.
            Tip = new PointF(-1, -1);
        }

        //===============================================================
        public void ZoomIn()
        {
            // The unassigned instance takes the main instance's timescale. Through
            // synchronizeZoomIn the main instance zooms first, and the second instance then uses
            // the main one's result.
            if (Parent.Name == "panelGanttUnassigned")
            {
                mTimescale = ((STeamPlanner)Screen).teamPlannerControl.mTimescale;
            }
            else
            {
                // Each tier moves one unit value finer, assuming lower UnitsTypes values are
                // finer. The top tier moves only while it differs from the middle tier, the middle
                // tier only while it differs from the bottom tier, and the bottom tier stops at
                // IntMinute. For example, values 5/4/3 become 4/3/2, and 4/4/3 becomes 4/3/2.
                if (mTimescale.TopTier.Units != mTimescale.MiddleTier.Units)
                {
                    mTimescale.TopTier.Units = (UnitsTypes)((int)mTimescale.TopTier.Units - 1);
                    mTimescale.TopTier.Label = mFile.DatePattern.GetTimescaleDefaultID(3, mTimescale.TopTier.Units);
                }
                if (mTimescale.MiddleTier.Units != mTimescale.BottomTier.Units)
                {
                    mTimescale.MiddleTier.Units = (UnitsTypes)((int)mTimescale.MiddleTier.Units - 1);
                    mTimescale.MiddleTier.Label = mFile.DatePattern.GetTimescaleDefaultID(2, mTimescale.MiddleTier.Units);
                }
                if ((int)mTimescale.BottomTier.Units > (int)UnitsTypes.IntMinute)
                {
                    mTimescale.BottomTier.Units = (UnitsTypes)((int)mTimescale.BottomTier.Units - 1);
                    mTimescale.BottomTier.Label = mFile.DatePattern.GetTimescaleDefaultID(1, mTimescale.BottomTier.Units);
                }
                // When GanttUnit.Compare rejects the bottom unit and count against the middle
                // tier, the bottom count is set to the middle count.
                if (!AlveTra.Gantt_Chart.GanttUnit.Compare(mTimescale.BottomTier.Units, mTimescale.BottomTier.Count, mTimescale.MiddleTier.Units, mTimescale.MiddleTier.Count))
                {
                    mTimescale.BottomTier.Count = mTimescale.MiddleTier.Count;
                }
            }

            // After a zoom the range is rebuilt and Date goes back to mStart, so the view returns
            // to the project start. Only the main instance asks the screen to zoom the other one.
            mStart  = AlveTra.Gantt_Chart.GanttUnit.SetStartCount(mFile.EarliestStart, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
            mFinish = AlveTra.Gantt_Chart.GanttUnit.SetFinishCount(mStart, mFile.ProjectHeader.FinishDate, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
            Date     = mStart;
            gantt.mDate = Date;
            gantt.mDrawBack.SetDate(Date);
            panelHeader.mDraw.SetDate(Date);
            SetHorizontal();
            if (Parent.Name == "panelGantt")
                ((STeamPlanner)Screen).synchronizeZoomIn();
            panelHeader.Invalidate(true);
            panelTasks.Invalidate(true);
        }

        public void ZoomOut()
        {
            if (Parent.Name == "panelGanttUnassigned")
            {
                mTimescale = ((STeamPlanner)Screen).teamPlannerControl.mTimescale;
            }
            else
            {
                // Each tier moves one unit value coarser. The bottom tier moves only while it
                // differs from the middle tier, and the middle and top tiers stop at IntYear. For
                // example, 4/3/2 becomes 5/4/3.
                if (mTimescale.BottomTier.Units != mTimescale.MiddleTier.Units)
                {
                    mTimescale.BottomTier.Units = (UnitsTypes)((int)mTimescale.BottomTier.Units + 1);
                    mTimescale.BottomTier.Label = mFile.DatePattern.GetTimescaleDefaultID(1, mTimescale.BottomTier.Units);
                }
                if (mTimescale.MiddleTier.Units != UnitsTypes.IntYear)
                {
                    mTimescale.MiddleTier.Units = (UnitsTypes)((int)mTimescale.MiddleTier.Units + 1);
                    mTimescale.MiddleTier.Label = mFile.DatePattern.GetTimescaleDefaultID(2, mTimescale.MiddleTier.Units);
                }
                if (mTimescale.TopTier.Units != UnitsTypes.IntYear)
                {
                    mTimescale.TopTier.Units = (UnitsTypes)((int)mTimescale.TopTier.Units + 1);
                    mTimescale.TopTier.Label = mFile.DatePattern.GetTimescaleDefaultID(3, mTimescale.TopTier.Units);
                }
                if (!AlveTra.Gantt_Chart.GanttUnit.Compare(mTimescale.BottomTier.Units, mTimescale.BottomTier.Count, mTimescale.MiddleTier.Units, mTimescale.MiddleTier.Count))
                {
                    mTimescale.BottomTier.Count = mTimescale.MiddleTier.Count;
                }
            }

            mStart  = AlveTra.Gantt_Chart.GanttUnit.SetStartCount(mFile.EarliestStart, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
            mFinish = AlveTra.Gantt_Chart.GanttUnit.SetFinishCount(mStart, mFile.ProjectHeader.FinishDate, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
            Date     = mStart;
            gantt.mDate = Date;
            gantt.mDrawBack.SetDate(Date);
            panelHeader.mDraw.SetDate(Date);
            SetHorizontal();

            if (Parent.Name == "panelGantt")
                ((STeamPlanner)Screen).synchronizeZoomOut();

            panelHeader.Invalidate(true);
            panelTasks.Invalidate(true);
        }

        public bool ZoomInState()
        {
            // Zoom in stays available until the middle tier reaches minutes.
            bool state = mTimescale.MiddleTier.Units != UnitsTypes.IntMinute;

            return state;
        }

        public bool ZoomOutState()
        {
            // Zoom out stays available until the bottom tier reaches years.
            bool state = mTimescale.BottomTier.Units != UnitsTypes.IntYear;

            return state;
        }
        /// <summary>
        /// Host callback that shows the zoom dialog for the timescale, selection, project dates and
        /// header width. It returns an offset in bottom-tier units, or int.MinValue when there is
        /// nothing to apply. A missing handler gives null.
        /// </summary>
        public Func<Timescale, MPPDatePattern, ArrayList, DateTime, DateTime, int, bool, int> ShowZoomGantt;
        /// <summary>
        /// Nothing happens while the header is 100 px wide or less.
        /// </summary>
        public void Zoom(ArrayList mSelectedItems)
        {
            // the width of the bottom screen, which is
            // normally the Gantt chart is used for the zoom window
            if (panelHeader.ClientSize.Width > 100)
            {
                int? offSet = ShowZoomGantt?.Invoke(mTimescale, mFile.DatePattern, mSelectedItems, mFile.EarliestStart, mFile.ProjectHeader.FinishDate, panelHeader.ClientSize.Width, false);

                if (offSet != null && offSet != int.MinValue)
                {
                    AfterShowZoom((int)offSet);
                }
            }
        }

        /// <summary>
        /// Rebuilds the range for the timescale chosen in the dialog and starts Date unitsOffSet
        /// bottom-tier units after mStart. For example, an offset of 7 with day units starts one
        /// week after mStart.
        /// </summary>
        public void AfterShowZoom(int unitsOffSet)
        {
            //redraw on same screen after setting a new zoom
            mStart  = AlveTra.Gantt_Chart.GanttUnit.SetStartCount(mFile.EarliestStart, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
            mFinish = AlveTra.Gantt_Chart.GanttUnit.SetFinishCount(mStart, mFile.ProjectHeader.FinishDate, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
            Date = mStart;
            // redo the start to deal with any unitsOffSet
            Date = AlveTra.Gantt_Chart.GanttUnit.AddUnit(Date, mTimescale.BottomTier.Units, unitsOffSet);

            gantt.mDate = Date;
            gantt.mDrawBack.SetDate(Date);
            panelHeader.mDraw.SetDate(Date);
            SetHorizontal();
            panelHeader.Invalidate(true);
            panelTasks.Invalidate(true);

            // to synchronize the lower view
            if (Parent.Name == "panelGantt")
            {
                // The main instance copies its range and Date straight into the unassigned
                // instance and redraws it, instead of running a second zoom there.
                TeamPlannerControl upperTp = ((STeamPlanner)Screen).teamPlannerControlUnassigned;
                upperTp.mStart = mStart;
                upperTp.mFinish = mFinish;
                upperTp.Date = Date;
                upperTp.gantt.mDate = Date;
                upperTp.gantt.mDrawBack.SetDate(Date);
                upperTp.panelHeader.mDraw.SetDate(Date);
                upperTp.SetHorizontal();
                upperTp.panelHeader.Invalidate(true);
                upperTp.panelTasks.Invalidate(true);
            }

            Screen.SetLowerTimescale(true);
        }


        /// <summary>
        /// Delegates one page to the Gantt. The result is the Gantt's answer, named
        /// continueprinting, and false when there is no Gantt.
        /// </summary>
        public bool Print(Graphics g, PointF startPoint, int startTask, int tasksCount,
                          int pWidth, int pHeight, DateTime DateFrom, DateTime DateTo, Point Zoom, int HeaderHeight100Percent)
        {
            //=================
            bool continueprinting = false;
            if (gantt != null)
            {
                continueprinting = gantt.Print(g, startPoint, startTask, tasksCount, pWidth, pHeight, DateFrom, DateTo, Zoom, HeaderHeight100Percent);
            }

            return continueprinting;
        }

        public void SetPrintStart()
        {
            // Resets the Gantt's mPrevLine to -1; has no effect without a Gantt.
            if (gantt != null)
                gantt.mPrevLine = -1;
        }

        /// <summary>
        /// The int parameters mStart and mFinish hide the date fields of the same names. Only the
        /// Gantt's print rows change. Without a range, every task of the view is printed.
        /// </summary>
        public void SetPrintRange(bool mRange, int mStart, int mFinish)
        {
            if (gantt != null)
            {
                if (mRange)
                {
                    gantt.mPrintStartTask = mStart;
                    gantt.mPrintFinishTask = mFinish;
                }
                else
                {
                    gantt.mPrintStartTask = 0;
                    gantt.mPrintFinishTask = mView.AllTasks.Count;
                }
            }
        }

        /// <summary>
        /// Returns the largest zoom percent, from 100 down to 10, at which the date span fits the
        /// first page width plus (mPages - 1) further page widths with one unit to spare; otherwise
        /// 10. For example, a span of 40 units with 2 pages, 30 units on the first page and 12 on
        /// the next gives 42 &gt; 41, so that percent is returned. The parameters hide the fields
        /// of the same names.
        /// </summary>
        public int ZoomFit(DateTime mStart, DateTime mFinish, float mFirstWidth, float mOthersWidth, int mPages)
        {
            //=================
            //we have the length of the project and the width available for printing
            //see how many units can fit in the size available
            DateTime ProjectStart;
            DateTime ProjectFinish;
            
            // When both dates are DateTime.MinValue, the project's own range is used, widened by
            // one bottom-tier step on each side.
            if (mStart.Ticks == DateTime.MinValue.Ticks && mFinish.Ticks == DateTime.MinValue.Ticks)
            {
                ProjectStart  = AlveTra.Gantt_Chart.GanttUnit.SetStartCount(mFile.EarliestStart, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
                ProjectFinish = AlveTra.Gantt_Chart.GanttUnit.SetFinishCount(ProjectStart, mFile.ProjectHeader.FinishDate,  mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
                ProjectStart  = AlveTra.Gantt_Chart.GanttUnit.AddUnit(ProjectStart,  mTimescale.BottomTier.Units, mTimescale.BottomTier.Count * -1);
                ProjectFinish = AlveTra.Gantt_Chart.GanttUnit.AddUnit(ProjectFinish, mTimescale.BottomTier.Units, mTimescale.BottomTier.Count);
            }
            else
            {
                ProjectStart  = AlveTra.Gantt_Chart.GanttUnit.SetStartCount(mStart, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
                ProjectFinish = AlveTra.Gantt_Chart.GanttUnit.SetFinishCount(ProjectStart, mFinish, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
            }

            int UnitsDif  = AlveTra.Gantt_Chart.GanttUnit.UnitsDifCount(ProjectStart, ProjectFinish, mTimescale.BottomTier.Units, mTimescale.BottomTier.Count);

            // project can be draw on "mPages" containers of mFirstWidth+mOthersWidth size each one,
            // if ZoomX == 100 means that a day have this size, but it can be smaller (ZomX==10 means 1/10 of the normal size)
            //==============================
            //we have to find the minimum zoom value
            
            // first loop
            // from 100 to 10 to match one day in the initial area
            for (int i = 100; i >= 10; i--)
            {
                // how long (in inches) is the unit at the actual Zoom factor?
                float unitsize  = AlveTra.Gantt_Chart.GanttUnit.GetUnitSize(mTimescale, mFile.DatePattern, i);
                
                // how many units will fit in the first page?
                float firstUnit  = mFirstWidth  / unitsize;
                
                // how many units will fit in the next pages?
                float otherUnit  = mOthersWidth / unitsize;

                // the last page will have could be smaller than expected
                // we should only loose one unit in this calculation
                // how many units will definitaly fit in the total required space?
                // (+1 is due because imprecision in GanttUnit.UnitsDifCount)
                if ((firstUnit + (mPages-1) * otherUnit) > (UnitsDif+1))
                    //we can match the project with this Zoom.
                    return i;
            }

            return 10;
        }

        //==============================
        void IDisposable.Dispose()
        {
            // Disposes only the Gantt, when there is one.
            if (gantt != null)
                gantt.Dispose();
        }

        public void SetLanguage(bool ByPass)
        {

        }
        //==========
        private void menuSplit_Click(object sender, EventArgs e)
        {


        }

        private void GanttContextMenu_Popup(object sender, EventArgs e)
        {

        }
        #endregion
    }
}
