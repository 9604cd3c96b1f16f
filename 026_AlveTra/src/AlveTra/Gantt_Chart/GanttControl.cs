using System;
using System.Collections.Generic;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using AlveTra.PseudoDrawing;
using AlveTra.PseudoInteractions;
using AlveTra.Screens;

namespace AlveTra.Gantt_Chart
{
    /// <summary>
    /// Chart part of the Gantt chart screen: the timescale header, the bars drawn by a Gantt over
    /// the screen's tasks, and the horizontal scroll bar. The bars are edited with the mouse: a
    /// bar is moved to a new start, stretched at its right end to a new finish, its progress is
    /// dragged at the end of its completed part, and a mostly vertical drag from one bar to
    /// another links the two.
    /// </summary>
    public class GanttControl : UserControl, IDisposable
    {
        #region Variables

        /// <summary>
        /// Maps every Gantt.BarAction to its cursor. MouseMove indexes this table directly, so any
        /// new BarAction value needs an entry here or the lookup throws.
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
        /// Half the width, in pixels, of the handles at the right end of a bar and at the end of
        /// its completed part.
        /// </summary>
        private const int HANDLE = 4;

        public ScreenControl Screen;
        public Gantt gantt;
        public GridControl.GridControl linkedGrid;
        public int vScroll { get => gantt?.vScroll ?? 0; set => gantt.vScroll = value; }
        private MPPFile mFile = null;
        public MPPFile File
        {
            get { return mFile; }
            set { mFile = value; }
        }
        /// <summary>
        /// Left edge of the visible timescale. Scrolling and zooming move it in bottom-tier units,
        /// and every drawer gets a copy of it through SetDate.
        /// </summary>
        private DateTime Date;
        private DateTime mStart;
        private DateTime mFinish;
        public DrawHeader mHeader;
        private DrawBackground mBackground;
        private ViewData mView;
        public Timescale mTimescale;
        public int ZoomX = 100;
        public ArrayList AllTasks;
        private Task m_SelectedTask = null;
        private int m_Highlight = -1;
        /// <summary>
        /// The highlighted row, kept for the next Gantt when none exists yet.
        /// </summary>
        public int Highlight
        {
            get { return gantt != null ? gantt.Highlight : m_Highlight; }
            set
            {
                m_Highlight = value;
                if (gantt != null && gantt.Highlight != value)
                {
                    gantt.HighlightOld = gantt.Highlight;
                    gantt.Highlight = value;
                    panelTasks.Invalidate(true);
                }
            }
        }
        private PointF mTip = new PointF(-1, -1);
        /// <summary>
        /// (-1, -1) means "no tip". A tooltip is added or removed only when the point changes, so
        /// mouse moves inside the same header cell do not keep recreating it.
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
        private Task m_TipTask = null;
        /// <summary>
        /// The tooltip is replaced only when the bar under the mouse changes; its text is built
        /// once and kept on the task.
        /// </summary>
        private Task TipTask
        {
            set
            {
                if (value == m_TipTask)
                    return;
                RemoveToolTip?.Invoke();
                if (value != null)
                {
                    if (value.TooltipText == string.Empty)
                    {
                        var sb = new System.Text.StringBuilder();
                        sb.Append(value.Name);
                        sb.Append("\n\n");
                        sb.Append(Global.lang.HPVDictionary["kFRMProperties_Startdate"] + " ");
                        sb.Append(value.Start);
                        sb.Append("\n");
                        sb.Append(Global.lang.HPVDictionary["kFRMProperties_Finishdate"] + " ");
                        sb.Append(value.Finish);
                        sb.Append("\n");
                        sb.Append(Global.lang.HPVDictionary["kFRMTaskInfo_Duration"] + " ");
                        sb.Append(value.Duration);
                        sb.Append("\n");
                        sb.Append(Global.lang.HPVDictionary["TASK_PERCENT_COMPLETE"] + ": ");
                        sb.Append(value.PercentComplete);
                        value.TooltipText = sb.ToString();
                    }
                    AddToolTip?.Invoke(panelTasks, value.TooltipText);
                }
                m_TipTask = value;
            }
        }
        public Action<PanelDB, string> AddToolTip;
        public Action RemoveToolTip;
        public bool AllowExpandCollapseInvalidate = true;
        public HScrollBarAdv hScrollBar;
        public PanelDB panelHeader;
        public PanelDB panelTasks;
        public Action<Task> OnShowTaskInfoDialog;
        public Action<Task> OnShowBarStyleDialog;
        public Action OnShowBarStylesDialog;
        public Action<Task, Task> OnShowTaskDependency;
        public Action<string, string> ShowMessageBox;
        public Action ShowContextMenu;
        public Func<Timescale, MPPDatePattern, ArrayList, DateTime, DateTime, int, bool, int> ShowZoomGantt;
        #endregion

        #region Constructor

        public GanttControl(ScreenControl _Screen)
        {
            Screen = _Screen;
            InitializeComponent();
            Init(null, null);
            SetLanguage(false);
        }
        #endregion

        #region Init

        /// <summary>
        /// Shows the screen's tasks.
        /// </summary>
        public void Init(MPPFile mppFile, ViewData View)
        {
            Init(mppFile, View, mppFile != null && Screen.AllTasks != null ? Screen.AllTasks : new ArrayList());
        }

        /// <summary>
        /// With a null file the control shows a placeholder. The timescale starts today and spans
        /// three months, there is no gantt, and a plain background is drawn. With a file, the range
        /// runs from the project's earliest start to its finish, aligned to bottom-tier boundaries.
        /// </summary>
        public void Init(MPPFile mppFile, ViewData View, ArrayList Items)
        {
            mFile = mppFile;
            mView = View;
            AllTasks = Items;

            DateTime firstDate;
            DateTime lastDate;
            MPPDatePattern datepattern;

            if (mFile == null)
            {
                mTimescale = new Timescale();
                firstDate = DateTime.Today;
                lastDate = DateTime.Today;

                mStart = GanttUnit.SetStartCount(firstDate, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, 1);
                mFinish = mStart.AddMonths(3);
                Date = mStart;

                gantt = null;
                datepattern = new MPPDatePattern(Global.app.Lang);
                mBackground = new DrawBackground(View, mTimescale, Date, firstDate, lastDate, datepattern, panelTasks);
            }
            else
            {
                firstDate = mFile.EarliestStart;
                lastDate = mFile.ProjectHeader.FinishDate;
                datepattern = mFile.DatePattern;

                // The lower pane of a split window has its own timescale, so the two panes can
                // zoom independently.
                mTimescale = Screen.IsLower ? mView.LowerTimescale : mView.Timescale;

                // Show 1 and Show 2 reduce the number of tiers by copying the middle tier into the
                // hidden ones.
                if (mTimescale.Show == 1)
                {
                    mTimescale.BottomTier = mTimescale.MiddleTier;
                    mTimescale.TopTier = mTimescale.MiddleTier;
                }
                if (mTimescale.Show == 2)
                {
                    mTimescale.TopTier = mTimescale.MiddleTier;
                }
                mStart = GanttUnit.SetStartCount(firstDate, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
                mFinish = GanttUnit.SetFinishCount(mStart, mFile.ProjectHeader.FinishDate, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
                Date = mStart;

                gantt = new Gantt(mFile, mView, panelTasks, AllTasks, Screen);
                gantt.mDate = gantt.mStart = Date;
                gantt.mDrawBack.SetDate(Date);
                gantt.linkedGrid = linkedGrid;
                gantt.mDrawBack.parentIsLowerView = Screen.IsLower;
                gantt.Highlight = m_Highlight;
                mBackground = gantt.mDrawBack;
            }

            panelHeader.Height = mTimescale.Height;
            panelTasks.Top = mTimescale.Height;
            panelTasks.Height = Height - mTimescale.Height;

            // This must run after Date, mStart and mFinish are set, because it derives the scroll
            // range and position from them.
            SetHorizontal();

            mHeader = new DrawHeader(View, mTimescale, Date, firstDate, lastDate, datepattern, panelHeader);

            panelHeader.mDraw = mHeader;
            panelTasks.mDraw = mBackground;
            panelTasks.mGantt = gantt;
        }

        /// <summary>
        /// Builds the chart again over the screen's tasks, which may have been sorted, filtered,
        /// added or removed, and keeps the scroll position.
        /// </summary>
        public void RefreshItems(bool newItems)
        {
            if (mFile == null)
            {
                Invalidate(true);
                return;
            }
            int hValue = hScrollBar.Value;
            int vValue = vScroll;
            Init(mFile, mView);
            ScrollHTo(hValue);
            if (gantt != null)
                gantt.vScroll = vValue;
            panelHeader.Invalidate(true);
            panelTasks.Invalidate(true);
        }

        #endregion

        #region Controls

        private void InitializeComponent()
        {
            hScrollBar = new HScrollBarAdv();
            panelTasks = new PanelDB();
            panelHeader = new PanelDB();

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

        /// <summary>
        /// The task whose drawn bars, widened by the handle width, hold the point. When bars
        /// overlap, the one drawn last wins.
        /// </summary>
        private Task GetTask(Point p)
        {
            Task found = null;
            if (gantt == null)
                return null;
            foreach (object item in gantt.AllTasks)
            {
                Task t = item as Task;
                if (t == null || t.IsNull || t.DrawHeight == 0)
                    continue;
                if (p.X >= t.DrawOffset.X + t.DrawStart - HANDLE && p.X <= t.DrawOffset.X + t.DrawFinish + HANDLE &&
                    p.Y >= t.DrawOffset.Y && p.Y <= t.DrawOffset.Y + t.DrawHeight)
                    found = t;
            }
            return found;
        }

        /// <summary>
        /// The gesture a press at the point starts on the task's bar: the progress handle first,
        /// then the right end, then the bar itself. Summary tasks are not dragged, and milestones
        /// have neither a finish nor a progress handle.
        /// </summary>
        private Gantt.BarAction GetBarAction(Task t, Point p)
        {
            if (t == null || t.Summary.Bool)
                return Gantt.BarAction.DEFAULT;
            int left = t.DrawOffset.X + t.DrawStart;
            int right = t.DrawOffset.X + t.DrawFinish;
            if (!t.Milestone.Bool)
            {
                int percentX = left + (int)((right - left) * (float)t.PercentComplete.Percent / 100f);
                if (p.X <= percentX + HANDLE && p.X > percentX - HANDLE)
                    return Gantt.BarAction.PROGRESS;
                if (p.X < right + HANDLE && p.X > right - HANDLE)
                    return Gantt.BarAction.RESIZE;
            }
            return Gantt.BarAction.MOVE;
        }

        private bool CanEdit
        {
            get { return mFile != null && linkedGrid != null && linkedGrid.IsEditable(); }
        }

        /// <summary>
        /// Squared distance with no square root. It is good enough for comparing distances, but it
        /// is not a length.
        /// </summary>
        public static float DistancePow(float x1, float y1, int x2, int y2)
        {
            return (float)(Math.Pow(x1 - x2, 2) + Math.Pow(y1 - y2, 2));
        }

        #endregion

        #region Events

        private void GanttControl_Resize(object sender, EventArgs e)
        {
            panelHeader.Invalidate(true);
            panelTasks.Invalidate(true);
        }

        public void HighlightEventHandler(object sender, HighlightEventArgs e)
        {
            Highlight = e.HighlightedRow;
        }

        public void NumberOfRowsForRowChanged(int RowRealIndex, int NewNumberOfRows)
        {
            if (gantt != null)
                gantt.NumberOfRowsForRowChanged(RowRealIndex, NewNumberOfRows);
        }

        public void Expand(int index, int count)
        {
            if (gantt != null)
            {
                gantt.Expand(index, count);
                if (AllowExpandCollapseInvalidate)
                    panelTasks.Invalidate(true);
            }
        }

        public void Collapse(int index, int count)
        {
            if (gantt != null)
            {
                gantt.Collapse(index, count);
                if (AllowExpandCollapseInvalidate)
                    panelTasks.Invalidate(true);
            }
        }

        /// <summary>
        /// The index is handed to gantt as is. Update forces the repaint at once rather than on the
        /// next idle paint.
        /// </summary>
        public void ScrollVTo(int index)
        {
            if (gantt != null)
            {
                gantt.vScroll = index;
                panelTasks.Invalidate(true);
                panelTasks.Update();
            }
        }

        private void hScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            ScrollHTo(e.NewValue);

            // The upper pane of a split window follows the lower one.
            if (Global.app.IsWindowSplit && Screen.IsLower)
            {
                Global.app.upperView.ScrollTimescaleTo(e.NewValue);
            }
        }

        public void ScrollLeft()
        {
            ScrollHTo(hScrollBar.Value - 1);
        }

        public void ScrollRight()
        {
            ScrollHTo(hScrollBar.Value + 1);
        }

        /// <summary>
        /// Values outside [Minimum, Maximum - LargeChange + 1] are ignored. Date moves by the
        /// change in scroll value times the bottom-tier count.
        /// </summary>
        public void ScrollHTo(int NewValue)
        {
            if (NewValue < hScrollBar.Minimum || NewValue > hScrollBar.Maximum - hScrollBar.LargeChange + 1)
                return;

            // The date shift is taken from the old scroll value, so hScrollBar.Value must be
            // updated only after this step.
            int units = (NewValue - hScrollBar.Value) * mTimescale.BottomTier.Count;
            Date = GanttUnit.AddUnit(Date, mTimescale.BottomTier.Units, units);

            hScrollBar.Value = NewValue;

            SetDrawersDate();

            if (mView != null)
                mView.ScrollDate = Date;
        }

        public void ScrollHTo(DateTime mDate)
        {
            SetHorizontal(mDate);
        }

        private void SetDrawersDate()
        {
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
        }

        /// <summary>
        /// The scroll range starts 5 steps before the project start, so the chart can show a little
        /// time before the first task, and leaves 19 steps past the finish.
        /// </summary>
        public void SetHorizontal()
        {
            hScrollBar.Minimum = -5;
            hScrollBar.Value = 0;

            // If Date has gone past the stored finish, the finish is counted again from the
            // project finish date.
            if (Date > mFinish && mFile != null && mTimescale != null)
            {
                mFinish = GanttUnit.SetFinishCount(mStart, mFile.ProjectHeader.FinishDate, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
            }
            hScrollBar.Maximum = hScrollBar.Minimum + GanttUnit.UnitsDifCount(mStart, mFinish, mTimescale.BottomTier.Units, mTimescale.BottomTier.Count) + 9 + 10;
            hScrollBar.Value = GanttUnit.UnitsDifCount(mStart, Date, mTimescale.BottomTier.Units, mTimescale.BottomTier.Count);
        }

        /// <summary>
        /// Puts the left edge of the chart at the start of the bottom-tier unit holding the date.
        /// </summary>
        public void SetHorizontal(DateTime date)
        {
            if (mFile == null)
                return;
            Date = GanttUnit.SetStart(date, mTimescale.BottomTier.Units, 0, mFile.ProjectHeader.WeekStartDay);
            SetDrawersDate();
            SetHorizontal();
            if (mView != null)
                mView.ScrollDate = Date;
        }

        public void panelTasks_MouseClick(object sender, MouseEventArgs e)
        {
            if (gantt != null)
                gantt.MouseDrag = true;
        }

        /// <summary>
        /// A right click raises the context menu. A left click in split mode splits the task under
        /// the mouse there and ends that mode; any other left press on an editable bar starts the
        /// gesture its place calls for.
        /// </summary>
        public void panelTasks_MouseDown(object sender, MouseEventArgs e)
        {
            Focus();
            if (e.Button == MouseButtons.Right)
            {
                ShowContextMenu?.Invoke();
                return;
            }
            if (gantt == null || e.Button != MouseButtons.Left)
                return;

            if (gantt.isSplitting)
            {
                gantt.isSplitting = false;
                gantt.Action = Gantt.BarAction.DEFAULT;
                Cursor = ActionCursors[gantt.Action];
                // The task under the mouse pauses there for one working day.
                Task split = GetTask(e.Location);
                if (CanEdit && split != null && gantt.Step > 0)
                {
                    DateTime date = split.Start.Date.AddDays((e.X - split.DrawOffset.X - split.DrawStart) / gantt.Step);
                    if (mTimescale.BottomTier.Units >= UnitsTypes.Days)
                        date = date.Date;
                    if (split.SplitAt(date, TimeSpan.FromHours(mFile.DefaultSettings.DefaultHoursInDay)))
                    {
                        Global.app.changesWereMade = true;
                        Screen.RefreshScreen(false);
                    }
                }
                return;
            }
            if (!CanEdit)
                return;

            Task t = GetTask(e.Location);
            Gantt.BarAction action = GetBarAction(t, e.Location);
            if (action == Gantt.BarAction.DEFAULT)
                return;

            m_SelectedTask = t;
            gantt.MouseDownLocation = e.Location;
            gantt.MouseLocation = e.Location;
            gantt.Action = action;
            // The outline starts on the bar's drawn bounds and follows the gesture.
            gantt.FirstTask = new Rectangle(t.DrawOffset.X + t.DrawStart, t.DrawOffset.Y, t.DrawFinish - t.DrawStart, t.DrawHeight);
            panelTasks.Invalidate(true);
        }

        /// <summary>
        /// Without a gesture, the cursor shows what a press would do and the tooltip names the
        /// bar. During a gesture the outline follows the mouse: a pressed bar becomes a move once
        /// the mouse has gone more than 6 pixels, a link when mostly vertically.
        /// </summary>
        public void panelTasks_MouseMove(object sender, MouseEventArgs e)
        {
            if (gantt == null)
                return;
            gantt.MouseLocation = e.Location;

            if (m_SelectedTask == null)
            {
                Task t = GetTask(e.Location);
                TipTask = t;
                if (gantt.isSplitting)
                    Cursor = ActionCursors[Gantt.BarAction.SPLIT];
                else
                    Cursor = ActionCursors[CanEdit ? GetBarAction(t, e.Location) : Gantt.BarAction.DEFAULT];
                return;
            }

            int dX = e.X - gantt.MouseDownLocation.X;
            int dY = e.Y - gantt.MouseDownLocation.Y;
            int left = m_SelectedTask.DrawOffset.X + m_SelectedTask.DrawStart;
            int width = m_SelectedTask.DrawFinish - m_SelectedTask.DrawStart;

            if (gantt.Action == Gantt.BarAction.MOVE && Math.Abs(dX) + Math.Abs(dY) > 6)
            {
                gantt.Action = Math.Abs(dY) > Math.Abs(dX) ? Gantt.BarAction.LINKING : Gantt.BarAction.MOVING;
            }

            switch (gantt.Action)
            {
                case Gantt.BarAction.MOVING:
                    gantt.FirstTask.X = left + dX;
                    break;
                case Gantt.BarAction.RESIZE:
                    gantt.FirstTask.Width = Math.Max(0, e.X - left);
                    break;
                case Gantt.BarAction.PROGRESS:
                    gantt.FirstTask.Width = Math.Min(Math.Max(0, e.X - left), width);
                    break;
                case Gantt.BarAction.LINKING:
                    Task target = GetTask(e.Location);
                    gantt.Link = new Rectangle(gantt.MouseDownLocation.X, gantt.MouseDownLocation.Y, dX, dY);
                    gantt.SecondTask = target != null && target != m_SelectedTask
                        ? new Rectangle(target.DrawOffset.X + target.DrawStart, target.DrawOffset.Y, target.DrawFinish - target.DrawStart, target.DrawHeight)
                        : new Rectangle();
                    break;
            }

            Cursor = ActionCursors[gantt.Action];
            panelTasks.Invalidate(true);
        }

        /// <summary>
        /// Ends a bar gesture and writes its result: a new start for a move, a new finish for a
        /// stretch (no further than the start, it makes the task a milestone), a new percent
        /// complete, or a finish-to-start link to the bar the mouse is released on. The
        /// outlines and the gesture are cleared whatever happens.
        /// </summary>
        public void panelTasks_MouseUp(object sender, MouseEventArgs e)
        {
            if (gantt == null)
                return;
            Task task = m_SelectedTask;
            Gantt.BarAction action = gantt.Action;
            gantt.MouseLocation = e.Location;

            gantt.Action = gantt.isSplitting ? Gantt.BarAction.SPLIT : Gantt.BarAction.DEFAULT;
            gantt.FirstTask = new Rectangle();
            gantt.SecondTask = new Rectangle();
            gantt.Link = new Rectangle();
            m_SelectedTask = null;

            if (task == null || gantt.Step <= 0)
            {
                panelTasks.Invalidate(true);
                return;
            }

            int left = task.DrawOffset.X + task.DrawStart;
            int width = task.DrawFinish - task.DrawStart;
            bool wholeDays = mTimescale.BottomTier.Units >= UnitsTypes.Days;
            bool changed = false;

            switch (action)
            {
                case Gantt.BarAction.MOVING:
                {
                    DateTime start = task.Start.Date.AddDays((e.X - gantt.MouseDownLocation.X) / gantt.Step);
                    if (wholeDays)
                        start = start.Date;
                    if (start != task.Start.Date)
                        changed = task.SetField(Column.TASK_SCHEDULED_START, mFile.OptionsViewDate.GetDate(start, 8, mFile));
                    break;
                }
                case Gantt.BarAction.RESIZE:
                {
                    int newWidth = e.X - left;
                    if (newWidth <= 5)
                    {
                        changed = task.SetField(Column.TASK_DURATION, "0");
                    }
                    else
                    {
                        // The finish is the day, or the time, under the last pixel of the bar.
                        DateTime finish = task.Start.Date.AddDays((newWidth - 1) / gantt.Step);
                        if (wholeDays)
                            finish = finish.Date;
                        changed = task.SetField(Column.TASK_SCHEDULED_FINISH, mFile.OptionsViewDate.GetDate(finish, 8, mFile));
                    }
                    break;
                }
                case Gantt.BarAction.PROGRESS:
                {
                    int percent = width <= 0 ? 0 : (int)(100f * Math.Min(Math.Max(0, e.X - left), width) / width);
                    changed = task.SetField(Column.TASK_PERCENT_COMPLETE, percent + "%");
                    break;
                }
                case Gantt.BarAction.LINKING:
                {
                    Task target = GetTask(e.Location);
                    if (target == null || target == task)
                        break;
                    try
                    {
                        target.addPredecessor(task, mFile);
                        // The predecessor text is cleared and written back so that the field
                        // setter runs again on the link just added.
                        string text = target.GetTaskFieldText(Column.TASK_PREDECESSORS, mFile.OptionsViewDate.Default, mFile.Lang);
                        target.SetField(Column.TASK_PREDECESSORS, "");
                        target.SetField(Column.TASK_PREDECESSORS, text);
                        changed = true;
                    }
                    catch (MPPPredecessorsException predEx)
                    {
                        ShowMessageBox?.Invoke(predEx.GetPredecessorExceptionMessage(mFile.Lang), Global.ProductName);
                    }
                    break;
                }
            }

            if (changed)
            {
                Screen.RefreshScreen(false);
            }
            panelTasks.Invalidate(true);
            linkedGrid?.Invalidate(true);
        }

        /// <summary>
        /// On a bar, an editable chart opens the bar format of the task and a read-only one the
        /// task information. On a link line the dependency of its two tasks opens, and elsewhere
        /// the bar styles.
        /// </summary>
        public void panelTasks_DoubleClick(object sender, MouseEventArgs e)
        {
            if (gantt == null)
                return;
            gantt.Action = Gantt.BarAction.DEFAULT;
            gantt.FirstTask = new Rectangle();
            m_SelectedTask = null;

            Task t = GetTask(e.Location);
            if (t != null)
            {
                if (CanEdit)
                    OnShowBarStyleDialog?.Invoke(t);
                else
                    OnShowTaskInfoDialog?.Invoke(t);
                return;
            }
            Task successor;
            Task predecessor = GetLink(e.Location, out successor);
            if (predecessor != null)
            {
                OnShowTaskDependency?.Invoke(predecessor, successor);
                return;
            }
            if (Global.HPPMode)
                OnShowBarStylesDialog?.Invoke();
        }

        /// <summary>
        /// The predecessor of the link whose line passes within the handle width of the point, and
        /// its successor. A link is drawn from the end of its predecessor's bar to the start of
        /// its successor's, so the point is tested against the two legs of that path.
        /// </summary>
        private Task GetLink(Point p, out Task successor)
        {
            successor = null;
            foreach (object item in gantt.AllTasks)
            {
                Task succ = item as Task;
                if (succ == null || succ.IsNull || succ.DrawHeight == 0 || succ.Predecessors == null)
                    continue;
                foreach (MPPRelation relation in succ.Predecessors)
                {
                    Task pred = relation.RelTask;
                    if (pred == null || pred.DrawHeight == 0)
                        continue;
                    float x1 = pred.DrawOffset.X + pred.DrawFinish;
                    float y1 = pred.DrawOffset.Y + pred.DrawHeight / 2f;
                    float x2 = succ.DrawOffset.X + succ.DrawStart;
                    float y2 = succ.DrawOffset.Y;
                    bool onHorizontal = p.X >= Math.Min(x1, x2) - HANDLE && p.X <= Math.Max(x1, x2) + HANDLE && Math.Abs(p.Y - y1) <= HANDLE;
                    bool onVertical = Math.Abs(p.X - x2) <= HANDLE && p.Y >= Math.Min(y1, y2) - HANDLE && p.Y <= Math.Max(y1, y2) + HANDLE;
                    if (onHorizontal || onVertical)
                    {
                        successor = succ;
                        return pred;
                    }
                }
            }
            return null;
        }

        private void panelHeader_DoubleClick(object sender, EventArgs e)
        {
            Global.app.activeView.ShowTimescale();
        }

        public void panelHeader_MouseMove(object sender, MouseEventArgs e)
        {
            if (panelHeader.mDraw == null)
                return;
            Tip = panelHeader.mDraw.GetTipPoint(e.X, e.Y);
        }

        private void panelHeader_MouseLeave(object sender, EventArgs e)
        {
            Tip = new PointF(-1, -1);
        }

        /// <summary>
        /// The next press on the chart ends the split mode.
        /// </summary>
        public void StartSplit()
        {
            if (gantt == null)
                return;
            gantt.isSplitting = true;
            gantt.Action = Gantt.BarAction.SPLIT;
            Cursor = ActionCursors[gantt.Action];
        }

        /// <summary>
        /// The view's progress lines, bar layout or gridlines have changed: the chart is drawn
        /// again with them.
        /// </summary>
        public void ShowProgressLines()
        {
            panelTasks.Invalidate(true);
        }

        public void ShowLayout()
        {
            RefreshItems(false);
        }

        public void ShowGridlines()
        {
            panelHeader.Invalidate(true);
            panelTasks.Invalidate(true);
        }

        #endregion

        #region Zoom

        /// <summary>
        /// Each tier moves one unit finer, down to minutes; the view goes back to the project
        /// start.
        /// </summary>
        public void ZoomIn()
        {
            if (mFile == null)
                return;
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
            if (!GanttUnit.Compare(mTimescale.BottomTier.Units, mTimescale.BottomTier.Count, mTimescale.MiddleTier.Units, mTimescale.MiddleTier.Count))
            {
                mTimescale.BottomTier.Count = mTimescale.MiddleTier.Count;
            }
            AfterShowZoom(0);
        }

        /// <summary>
        /// Each tier moves one unit coarser. The bottom tier stops once it equals the middle tier,
        /// and the upper tiers stop at years.
        /// </summary>
        public void ZoomOut()
        {
            if (mFile == null)
                return;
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
            if (!GanttUnit.Compare(mTimescale.BottomTier.Units, mTimescale.BottomTier.Count, mTimescale.MiddleTier.Units, mTimescale.MiddleTier.Count))
            {
                mTimescale.BottomTier.Count = mTimescale.MiddleTier.Count;
            }
            AfterShowZoom(0);
        }

        /// <summary>
        /// Zooming in is allowed until the middle tier is in minutes. Zooming out is allowed until
        /// the bottom tier is in years.
        /// </summary>
        public bool ZoomInState()
        {
            return mTimescale.MiddleTier.Units != UnitsTypes.IntMinute;
        }

        public bool ZoomOutState()
        {
            return mTimescale.BottomTier.Units != UnitsTypes.IntYear;
        }

        /// <summary>
        /// The zoom dialog is skipped when the header is 100 px wide or less. A null or
        /// int.MinValue result means it was cancelled.
        /// </summary>
        public void Zoom(ArrayList mSelectedItems)
        {
            if (mFile != null && panelHeader.ClientSize.Width > 100)
            {
                int? offSet = ShowZoomGantt?.Invoke(mTimescale, mFile.DatePattern, mSelectedItems, mFile.EarliestStart, mFile.ProjectHeader.FinishDate, panelHeader.ClientSize.Width, false);

                if (offSet != null && offSet != int.MinValue)
                {
                    AfterShowZoom((int)offSet);
                }
            }
        }

        /// <summary>
        /// The range is rebuilt for the new timescale, and the left edge is put the given number
        /// of bottom-tier units after the project start.
        /// </summary>
        public void AfterShowZoom(int unitsOffSet)
        {
            mStart = GanttUnit.SetStartCount(mFile.EarliestStart, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
            mFinish = GanttUnit.SetFinishCount(mStart, mFile.ProjectHeader.FinishDate, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
            Date = GanttUnit.AddUnit(mStart, mTimescale.BottomTier.Units, unitsOffSet);

            SetDrawersDate();
            SetHorizontal();
            panelHeader.Invalidate(true);
            panelTasks.Invalidate(true);

            Screen.SetLowerTimescale(true);
        }

        #endregion

        #region Print

        public bool Print(Graphics g, PointF startPoint, int startTask, int tasksCount,
                          int pWidth, int pHeight, DateTime DateFrom, DateTime DateTo, Point Zoom, int HeaderHeight100Percent)
        {
            bool continueprinting = false;
            if (gantt != null)
            {
                continueprinting = gantt.Print(g, startPoint, startTask, tasksCount, pWidth, pHeight, DateFrom, DateTo, Zoom, HeaderHeight100Percent);
            }
            return continueprinting;
        }

        public void SetPrintStart()
        {
            if (gantt != null)
                gantt.mPrevLine = -1;
        }

        /// <summary>
        /// Without a range, every task in the view is printed.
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
        /// Returns the largest zoom from 100 down to 10 at which the range fits on the given pages,
        /// and 10 if none fits. With both dates at MinValue, the whole project is used with one
        /// extra bottom unit on each side.
        /// </summary>
        public int ZoomFit(DateTime mStart, DateTime mFinish, float mFirstWidth, float mOthersWidth, int mPages)
        {
            DateTime ProjectStart;
            DateTime ProjectFinish;

            if (mStart.Ticks == DateTime.MinValue.Ticks && mFinish.Ticks == DateTime.MinValue.Ticks)
            {
                ProjectStart = GanttUnit.SetStartCount(mFile.EarliestStart, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
                ProjectFinish = GanttUnit.SetFinishCount(ProjectStart, mFile.ProjectHeader.FinishDate, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
                ProjectStart = GanttUnit.AddUnit(ProjectStart, mTimescale.BottomTier.Units, mTimescale.BottomTier.Count * -1);
                ProjectFinish = GanttUnit.AddUnit(ProjectFinish, mTimescale.BottomTier.Units, mTimescale.BottomTier.Count);
            }
            else
            {
                ProjectStart = GanttUnit.SetStartCount(mStart, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
                ProjectFinish = GanttUnit.SetFinishCount(ProjectStart, mFinish, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
            }

            int UnitsDif = GanttUnit.UnitsDifCount(ProjectStart, ProjectFinish, mTimescale.BottomTier.Units, mTimescale.BottomTier.Count);

            // The first page and the following ones together must hold every unit of the range
            // (+1 for the imprecision of UnitsDifCount).
            for (int i = 100; i >= 10; i--)
            {
                float unitsize = GanttUnit.GetUnitSize(mTimescale, mFile.DatePattern, i);
                float firstUnit = mFirstWidth / unitsize;
                float otherUnit = mOthersWidth / unitsize;
                if ((firstUnit + (mPages - 1) * otherUnit) > (UnitsDif + 1))
                    return i;
            }

            return 10;
        }

        #endregion

        void IDisposable.Dispose()
        {
            if (gantt != null)
                gantt.Dispose();
        }

        public void SetLanguage(bool ByPass)
        {
        }
    }
}
