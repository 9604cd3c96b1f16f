/*
 * Builds and paints a resource usage grid with one row per resource, per task assignment and per
 * task in an "Unassigned" group, and one cell per bottom-tier timescale step showing the work
 * cached for that period. The constructor picks a timescale and aligns mStart and mFinish to
 * bottom-tier steps. It then creates the RUCachedColumns cache and the header and background
 * drawers, and fills RUInfoCol through GenerateResUsageInfo. DrawResourceUsage walks RUInfoCol,
 * the cache and a calendar to fill cells and grid lines. Expand and Collapse change row visibility
 * and YOffset values, while the zoom and scroll methods realign the dates, rebuild the cache and
 * invalidate both panels.
 */
namespace Velvario.HPV_Solo.Screens.Resource_Usage
{
    using System;
    using System.Globalization;
    using System.Linq;
    using AlveTra;
    using AlveTra.Gantt_Chart;
    using T = AlveTra.PseudoDrawing;
    using P = AlveTra.PseudoInteractions;
    using AlveTra.Screens;
    using Velvario.HPV_Solo.Screens.Task_Usage;
    using static AlveTra.Common.DrawShape;
    using ValdeTra.Mpp;
    using ValdeTra.Support.Collections;
    using AlveTra.Common;
    using ValdeTra.Support;

    /// <summary>
    /// Owns Cache and RUInfoCol; Dispose disposes the cache and clears the row list, so neither
    /// should be used afterwards.
    /// </summary>
    public class ResourceUsageGen : IDisposable
    {
        public ScreenControl Screen;
        public DrawHeader mHeader;
        public Timescale mTimescale;
        public P.PanelDB panelHeader;
        public PanelResUsage panelUsage;
        /// <summary>
        /// mEarliestStart and mProjectFinish are copied from the file only when a view is passed to
        /// the constructor; Date is the date the header is aligned to and is reset to mStart
        /// whenever the bottom tier is realigned.
        /// </summary>
        public DateTime mEarliestStart, mProjectFinish, Date;
        public DateTime mStart, mFinish;     //pane  start and finish times
        public DrawBackground mBackground;
        /// <summary>
        /// Disposed and replaced every time the start, finish or tiers are recomputed;
        /// DrawResourceUsage asks it for the duration of each cell by row object and column
        /// start/end.
        /// </summary>
        public RUCachedColumns Cache;
        public MPPFile mFile;		//master file with header and tie to file i/o
        public ViewData mView = null;	  //current view data
        public DateTime startDate;
        public DateTime endDate;
        /// <summary>
        /// 1 only when the project summary task is hidden and the first task in AllTasks has
        /// UniqueID 0, otherwise 0.
        /// </summary>
        int mppNumDiff;
        public UnitUsage unit;
        DateTime hDate;

        public P.HScrollBarAdv hScrollBar;
        public ArrayList mCalendars = null;
        public int mProjectCalendar = 0;
        /// <summary>
        /// Flat row list in display order: a resource row is followed by its assignment rows, whose
        /// Parent refers back to that resource row; hidden rows stay in the list with isVisible
        /// false.
        /// </summary>
        public TaskUsageInfoCollection RUInfoCol;
        private T.PointF hPoint = new T.PointF(0, 0);
        public int ZoomX = 100;
        private int m_hScroll = 0;
        public int vScroll = 0;
        /// <summary>
        /// After generation this equals RUInfoCol.Count; Collapse and Expand then lower or raise it
        /// by the number of rows they actually hide or show.
        /// </summary>
        public int numberVisibleTasks = 30;
        private int pXOffset = 0;
        private int pixelStart = 0;
        private T.Font font = new T.Font("Arial", 8.0f);
        /// <summary>
        /// Assigned to a row's font when that row is inactive and first shows a value in
        /// DrawResourceUsage.
        /// </summary>
        private T.Font inactiveFont = new T.Font("Arial", 8.0f, T.FontStyle.Strikeout);
        private T.Point pBackPoint;
        private string Name = "ResourceUsageGen";
        /// <summary>
        /// A US culture whose short date pattern the constructor sets to month/day/year.
        /// </summary>
        CultureInfo en = new CultureInfo("en-us");
        public int gWidth = 0;
        public int prevLine = -1;
        /// <summary>
        /// Stays true until the constructor has built the row list; Expand returns at once while it
        /// is set.
        /// </summary>
        public bool firstTime = true;
        /// <summary>
        /// Index into RUInfoCol of the highlighted row, -1 when none; DrawResourceUsage fills that
        /// row with redBrush on screen.
        /// </summary>
        private int _Highlight = -1;
        public Zoom zoom;

        public ScreenControl ScreenControlParent;
        /// <summary>
        /// When either flag is set, GenerateResUsageInfo drops task rows by remaining work and then
        /// drops resource rows left without children.
        /// </summary>
        bool workComplete;
        bool workIncomplete;

        public int mPrevLine;
        public DateTime mPrintStart;
        public DateTime mPrintFinish;
        public DateTime mPrintDate;
        public DrawHeader mPrintHead;
        public DrawBackground mPrintBack;

        /// <summary>
        /// Called by Zoom; a null result (no callback) or Int32.MinValue means nothing is applied,
        /// any other value is passed to AfterShowZoom as a bottom-tier step offset.
        /// </summary>
        public Func<Timescale, MPPDatePattern, ArrayList, DateTime, DateTime, int, bool, int> ShowZoomDialog;

        /// <summary>
        /// Either file or view can be null: with no file only the default date range and UnitUsage
        /// are set up, and with no view the timescale, cache and drawers are not created.
        /// </summary>
        public ResourceUsageGen(MPPFile mFile_ref, ViewData _View, PanelResUsage panelResUsageGen, ScreenControl _Screen)
        {
            Screen = _Screen;
            en.DateTimeFormat.ShortDatePattern = "MM/dd/yyyy";
            mFile = mFile_ref;
            mView = _View;
            // Without a file the range defaults to today through one month later.
            if (mFile == null)
            {
                startDate = DateTime.Today;
                endDate = DateTime.Today.AddMonths(1);
            }
            else
            {
                if (_View != null)
                {
                    mEarliestStart = mFile.EarliestStart;
                    mProjectFinish = mFile.ProjectHeader.FinishDate;
                    // The lower pane of a split screen reads the view's LowerTimescale instead of
                    // its main timescale.
                    mTimescale = Screen.IsLower ? _View.LowerTimescale : _View.Timescale;
                    // When the view has no timescale, the first Gantt view that has one is used; a
                    // Clone of it is stored on the active view, so edits below go to the clone and
                    // not to that Gantt view's object.
                    if (mTimescale == null)
                    {
                        ViewData vd = null;
                        foreach (ViewData _vd in mFile.Views.Values)
                        {
                            if (_vd != null && _vd.Timescale != null && _vd.ScreenType == ScreenTypes.Gantt)
                            {
                                vd = _vd;
                                break;
                            }
                        }
                        if (vd == null) throw new Exception("can't find gantt view");
                        mTimescale = vd.Timescale;
                        if (mTimescale == null) throw new Exception("null timescale");
                        mTimescale = (Timescale)mTimescale.Clone();
                        Global.app.activeView.View.Timescale = mTimescale;
                    }

                    // When Show is 1, the bottom tier takes the middle tier's settings, so cells
                    // follow the middle tier.
                    if (mTimescale.Show == 1)
                    {
                        mTimescale.BottomTier = mTimescale.MiddleTier;
                    }

                    mTimescale.MinSize = Timescale.USAGE_DEFAULT_SIZE;

                    // mStart is computed from the earliest start with the bottom tier's units,
                    // count, year start month and week start, and mFinish from mStart to the
                    // project finish with the same settings, so both lie on bottom-tier steps.
                    mStart = GanttUnit.SetStartCount(mEarliestStart, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
                    mFinish = GanttUnit.SetFinishCount(mStart, mFile.ProjectHeader.FinishDate, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
                    Date = mStart;

                    if (Cache != null) Cache.Dispose();
                    Cache = new RUCachedColumns(mFile, Screen);

                    mCalendars = mFile.BaseCalendars;

                    // The timescale's calendar is forced to the project calendar, and its name is
                    // copied with it.
                    MPXCalendar pcal = mFile.GetProjectCalendar();
                    mProjectCalendar = pcal.UniqueID;
                    if (mProjectCalendar != mTimescale.Calendar)
                    {
                        mTimescale.Calendar = mProjectCalendar;
                        mTimescale.CalendarName = pcal.Name;
                    }

                    mHeader = new DrawHeader(_View, mTimescale, Date, mEarliestStart, mProjectFinish, mFile.DatePattern, (P.PanelDB)panelHeader, -1.0f);
                    mHeader.SetDate(Date);
                    mBackground = new DrawBackground(_View, mTimescale, mStart, mFile.EarliestStart, mFile.ProjectHeader.FinishDate, mFile.DatePattern, panelUsage, -1.0f);
                    mBackground.SetDate(Date);

                    this.ScreenControlParent = _Screen;
                }

                // startDate is cut to midnight and endDate becomes midnight after the finish day,
                // so a finish at 14:30 on the 10th gives an endDate of midnight on the 11th.
                startDate = mFile.EarliestStart;
                startDate = new DateTime(startDate.Year, startDate.Month, startDate.Day);
                endDate = mFile.ProjectHeader.FinishDate;
                endDate = new DateTime(endDate.Year, endDate.Month, endDate.Day);
                endDate = endDate.AddDays(1);
                // A file with no tasks is treated as no file: mFile becomes null, so no rows are
                // generated and Draw paints only the cleared surface.
                if (mFile.AllTasks.Count > 0)
                {
                    if (mFile.ProjectHeader.ShowProjectSummaryTask)
                        mppNumDiff = 0;
                    else
                    {
                        if (((Task)mFile.AllTasks[0]).UniqueID == 0)
                            mppNumDiff = 1;
                        else
                            mppNumDiff = 0;
                    }
                }
                else
                    mFile = null;
            }

            if (mFile != null)
            {
                firstTime = true;
            }

            // Negative when mppNumDiff is 1; GenerateResUsageInfo overwrites it with the row count
            // when a file is present.
            numberVisibleTasks = (int)(0 - mppNumDiff);

            // A zero start date, which EarliestStart can give, falls back to the current time.
            if (startDate.Ticks == 0)
                startDate = DateTime.Now;

            hDate = new DateTime(startDate.Ticks);
            unit = new UnitUsage(mFile, startDate, true);
            zoom = new Zoom(unit);
            pBackPoint = new T.Point(0, 0);
            // Rows are generated only when a file with tasks remains, and firstTime is cleared
            // after that so Expand calls made during generation do nothing.
            if (mFile != null)
            {
                GenerateResUsageInfo(panelResUsageGen, true);
                firstTime = false;
            }
        }

        /// <summary>
        /// Clears to white and sets unit.width from GanttUnit.GetStep, or 50 when there is no
        /// timescale or file. It then paints from the current hPoint and mStart with vScroll as the
        /// first row index, at 100 percent zoom, not printing; exceptions are caught here.
        /// </summary>
        public void Draw(T.Graphics g)
        {
            try
            {
                g.Clear(T.Color.White);
                unit.width = mTimescale != null && mFile != null
                    ? (int)GanttUnit.GetStep((Timescale)mTimescale, mFile.DatePattern, mTimescale.BottomTier.Units, mTimescale.Size, mTimescale.BottomTier.Count, mTimescale.BottomTier.Units == mTimescale.MiddleTier.Units && mTimescale.BottomTier.Count == mTimescale.MiddleTier.Count)
                    : 50;
                if (mFile != null)
                {
                    DrawResourceUsage(g, hPoint, mStart, mFinish, panelUsage.Width, panelUsage.Height, vScroll, 100, 100, false);
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Paints rows from index taskStart and columns from mStart. It returns true when no cell
        /// had a positive duration and false once any value was written. On screen it keeps adding
        /// rows until the panel height is filled, painting background only past the list end; when
        /// printing it stops at the list end or when another row would not fit.
        /// </summary>
        public bool DrawResourceUsage(T.Graphics g, T.PointF hPoint, DateTime mStart, DateTime mFinish, float hWidth, float hHeight, float taskStart, int ZoomX, int ZoomY, bool IsPrinting)
        {
            bool done = true;

            try
            {
                if (mTimescale == null || Cache == null) return done;

                // A zero MinRowHeight is replaced by 18 on the view itself, so the default
                // persists.
                if (mView.MinRowHeight == 0) mView.MinRowHeight = 18;
                // For example MinRowHeight 18 at ZoomY 150 gives rows 27 high.
                float rowHeight = mView.MinRowHeight * ZoomY / 100.0f;

                float x = 0;
                float y = 0;

                RectangleF r;
                // Line width follows ZoomY but is capped at 1: ZoomY 50 gives 0.5, ZoomY 200 gives
                // 1.
                float wight = ZoomY / 100f < 1 ? (ZoomY / 100f) : 1.0f;
                T.StringFormat sf = new T.StringFormat();
                sf.Alignment = T.StringAlignment.Far;
                sf.Trimming = T.StringTrimming.Character;
                sf.FormatFlags = T.StringFormatFlags.NoWrap;
                T.Pen p = new T.Pen(T.Brushes.Black, wight);
                p.DashStyle = T.DashStyle.Dot;

                float unitSize = GanttUnit.GetUnitSize((Timescale)mTimescale, mFile.DatePattern, ZoomX, false);

                // The calendar comes from the application's file by the timescale's calendar ID;
                // when not found the project calendar is used and its ID is written back to the
                // timescale.
                MPXCalendar cal = null;
                if (mTimescale != null && Global.app.mFile != null)
                {
                    cal = Global.app.mFile.getCalendarByUniqueID(mTimescale.Calendar);
                }
                if (cal == null)
                {
                    cal = Global.app.mFile.GetProjectCalendar();
                    if (mTimescale != null)
                    {
                        mTimescale.Calendar = cal.UniqueID;
                    }
                }

                TaskUsageInfo tuInfo;
                T.Font f = null;
                DateTime TaskStart;
                DateTime TaskEnd;
                MPXDuration d;
                int workState;
                T.Color col1 = T.Color.Black, col2 = T.Color.White;
                col1 = TimescaleDialog.GetColor(mTimescale.Color, mTimescale.ColorRGB);
                bool lockX = false;

                string s;
                // Brush for task and assignment rows in working periods
                T.Brush shadeBrush = new T.HatchBrush(T.HatchStyle.Cross, T.Color.White, T.Color.White);
                // Brush for other rows in working periods
                T.Brush workBrush = new T.HatchBrush(T.HatchStyle.Percent25, T.Color.Yellow, T.Color.White);
                if (IsPrinting)
                {
                    // When printing, the hatched working-period brush is replaced by a solid pale
                    // fill.
                    workBrush = new T.Brush(){Color = T.Color.FromArgb(255, 245, 245, 205)};
                }
                // Hatch brush for non-working columns, built from the timescale's pattern and
                // colours.
                T.Brush Brux = ScreenGantt.GetHatchBrush(mTimescale.Pattern, ref col1, ref col2);
                T.Brush redBrush = new T.SolidBrush(T.XPTheme.SystemColors_CellBackground);
                T.Brush b;
                // Maps a column start date to its working state, so the calendar is asked once per
                // column per paint and not once per cell.
                Hashtable hashYears = new Hashtable();

                // y starts one row above the top because each painted row adds rowHeight before
                // drawing; on screen the header height plus 1 is added so rows begin below the
                // header.
                y = hPoint.Y - rowHeight;
                if (!IsPrinting)
                {
                    y += panelHeader.Height + 1;
                }
                // Both counters start at 1: rows gains one per painted row, and columns gains one
                // per cell only while rows is 2, that is during the first painted row.
                int columns = 1;
                int rows = 1;

                int i = (int)taskStart;
                // Hidden rows are skipped without moving y, so collapsed rows take no space.
                while (IsPrinting ? i < RUInfoCol.Count && (y + (2 * rowHeight)) <= (hPoint.Y + hHeight) : y < hPoint.Y + hHeight)
                {
                    tuInfo = i < RUInfoCol.Count ? RUInfoCol[i] : null;

                    if (tuInfo != null && !tuInfo.isVisible)
                    {
                        // Do nothing
                    }
                    else
                    {
                        // Rows whose object is a Task are shaded like assignment rows; resource
                        // and group rows use workBrush.
                        lockX = tuInfo != null && tuInfo.objUsage is Task;

                        f = null;
                        x = hPoint.X;
                        y += rowHeight;
                        rows++;

                        TaskStart = mStart;
                        while (IsPrinting ? x + unitSize <= hPoint.X + hWidth : x < hPoint.X + hWidth)
                        {
                            // Each cell spans one bottom-tier step of BottomTier.Count units from
                            // TaskStart.
                            TaskEnd = GanttUnit.AddUnit(TaskStart, mTimescale.BottomTier.Units, mTimescale.BottomTier.Count);

                            //If its assigned get the start dates for the current col
                            d = (tuInfo != null && (tuInfo.objUsage != null || tuInfo.ResAssign != null))
                                ? Cache.GetDuration(tuInfo.ResAssign != null ? tuInfo.ResAssign : tuInfo.objUsage, TaskStart, TaskEnd)
                                : null;

                            // If it is not assigned or the above failed, go get "Unassigned" times for the col.
                            if (d == null && tuInfo != null)
                            {
                                // The group row with neither object nor assignment is looked up
                                // under the "Unassigned" key; other rows retry with their own
                                // object.
                                d = Cache.GetDuration(tuInfo.objUsage == null && tuInfo.ResAssign == null ? "Unassigned" : (object)tuInfo.objUsage, TaskStart, TaskEnd);
                            }

                            //now finally, is it a work period? 0 = working, 2 = non-working
                            if (!hashYears.Contains(TaskStart))
                            {
                                // The range is shortened by one second at each end, so only the
                                // inside of the column is tested and neighbouring boundaries do
                                // not count.
                                workState = cal.isWorkingRange(TaskStart.AddSeconds(1), TaskEnd.AddSeconds(-1)) ? 0 : 2;
                                hashYears.Add(TaskStart, workState);
                            }
                            else
                            {
                                workState = (int)hashYears[TaskStart];
                            }

                            // Only 0 and 2 are stored above; 1 is mapped like working time.
                            switch (workState)
                            {
                                case 0:
                                case 1:
                                    b = (tuInfo != null && tuInfo.ResAssign != null) || lockX ? shadeBrush : workBrush;
                                    break;
                                default:
                                    b = Brux;
                                    break;
                            }

                            // Cells are shifted up and left by the line width so their edges meet
                            // the grid lines drawn at the same offset.
                            r = new RectangleF(x - 1 * wight, y - 1 * wight, unitSize, rowHeight);

                            g.FillRectangle((i == _Highlight && !IsPrinting && Global.app.AppSettings.ShowHighlight) ? redBrush : b, r);

                            if (d != null && d.Duration > 0)
                            {
                                done = false;
                                // After convertToUnits(1), Duration is treated as minutes: MPPWork
                                // receives it multiplied by
                                // NumberConstants.MILLISECONDS_IN_A_MINUTE.
                                d.convertToUnits(1);
                                // A non-empty ResourceMaterialLabel shows the value as a number in
                                // the file's CurrencyFormat; otherwise it is shown as short work
                                // text in the application language.
                                if (d.ResourceMaterialLabel != String.Empty)
                                {
                                    s = MPPUtility.FormatNumber((decimal)d.Duration, mFile.CurrencyFormat);
                                }
                                else
                                {
                                    MPPWork work = new MPPWork(mFile, d.Duration * NumberConstants.MILLISECONDS_IN_A_MINUTE);
                                    s = work.ToStringShort(Global.app.Lang);
                                }

                                // The font is resolved once per row at its first value: inactive
                                // rows get the strikeout font stored on the row, and any ZoomY
                                // other than 100 scales its size, for example 8 point at ZoomY 150
                                // becomes 12.
                                if (f == null)
                                {
                                    if (tuInfo.isInactive)
                                    {
                                        tuInfo.font = inactiveFont;
                                    }
                                    f = tuInfo.font;
                                    if (ZoomY != 100)
                                    {
                                        f = new T.Font(tuInfo.font.Name, tuInfo.font.Size * ZoomY / 100.0f, tuInfo.font.Style, T.GraphicsUnit.Point);
                                    }
                                }

                                // Overallocated values are red; on inactive rows dim gray wins
                                // over both red and black.
                                if (d.Overallocated)
                                {
                                    g.DrawString(s, f, tuInfo.isInactive ? T.Brushes.DimGray : T.Brushes.Red, r, sf);
                                }
                                else
                                {
                                    g.DrawString(s, f, tuInfo.isInactive ? T.Brushes.DimGray : T.Brushes.Black, r, sf);
                                }
                            }
                            x += unitSize;

                            // Only the first painted row counts columns, so the vertical grid
                            // lines match the cells of one row.
                            if (rows == 2) columns++;

                            TaskStart = TaskEnd;
                        }
                    }

                    i++;
                }

                // Grid lines use the same origin and offset as the cells: columns plus one
                // vertical lines and rows plus one horizontal lines span the painted area.
                x = hPoint.X - 1 * wight;
                y = hPoint.Y - 1 * wight;
                if (!IsPrinting)
                {
                    y -= rowHeight;
                    y += panelHeader.Height + 1;
                }

                float y1 = y + rowHeight * rows;
                float x1 = x + unitSize * columns;

                for (int l = 0; l <= columns; l++)
                {
                    g.DrawLine(p, x, y, x, y1);
                    x += unitSize;
                }

                // Horizontal lines start one pixel left of hPoint.X, not at the line-width offset
                // used for the verticals.
                x = hPoint.X - 1.0f;
                for (int l = 0; l <= rows; l++)
                {
                    g.DrawLine(p, x, y, x1, y);
                    y += rowHeight;
                }
            }
            catch (Exception e)
            {
            }

            return done;
        }

        /// <summary>
        /// Returns the index of the row whose Resource has the given UniqueID; an ID of 0 or less
        /// matches the first row with no object, the Unassigned group row. When nothing matches, or
        /// an exception is caught, 0 is returned.
        /// </summary>
        int FindParentResource(int resourceUniqueID)
        {
            try
            {
                for (int i = 0; i < RUInfoCol.Count; i++)
                {
                    if (resourceUniqueID > 0)
                    {
                        if (RUInfoCol[i].objUsage is Resource)
                        {
                            if (((Resource)RUInfoCol[i].objUsage).UniqueID == resourceUniqueID) return i;
                        }
                    }
                    else
                    {
                        if (RUInfoCol[i].objUsage == null) return i;
                    }
                }
            }
            catch (Exception e)
            {
            }
            return 0;
        }

        /// <summary>
        /// Returns true only when the unassigned resource passes the view filter and autofilter, no
        /// grouping is applied, in the lower pane it is among AllResources, and some non-summary
        /// task has no assignment with both a Resource and a Task.
        /// </summary>
        bool ShowUnassigned()
        {
            bool found = false;
            bool show = true;

            Resource res = Global.app.UnassignedRes;
            show = Global.app.activeView.View.Filter.Passes(res);
            show = show && Global.app.activeView.View.AutoFilter.Passes(res);
            show = show && Global.app.activeView.View.Group.IsNoGroup;
            if (Screen.IsLower) show = show && Screen.AllResources.Contains(res);

            if (show)
            {
                ArrayList unassigned = new ArrayList();
                foreach (Task tSummary in Global.app.mFile.AllTasks)
                    if (!tSummary.IsNull && !tSummary.Summary.Bool)
                    {
                        // A task with no assignments counts at once; otherwise it counts only if
                        // every assignment lacks a Resource or a Task, and the first such task
                        // ends the search.
                        found = tSummary.ResourceAssignments.Count == 0;
                        if (!found)
                        {
                            found = true;
                            foreach (ResourceAssignment assi in tSummary.ResourceAssignments)
                                if (assi.Resource != null && assi.Task != null)
                                {
                                    found = false;
                                    break;
                                }
                        }
                        if (found) break;
                    }
            }
            if (!found) return false;
            else return true;
        }

        /// <summary>
        /// Rebuilds RUInfoCol from scratch and sets numberVisibleTasks to its count. With
        /// assignment grouping it copies Screen.AllResources in order; otherwise it builds an
        /// Unassigned group and one block per resource, then prunes them.
        /// </summary>
        private void GenerateResUsageInfo(PanelResUsage panel, bool first)
        {
            TaskUsageInfo summary;
            TaskUsageInfo resource;
            TaskUsageInfo assignment;

            try
            {
                // Under grouping, AllResources is a mixed list of Resource and ResourceAssignment
                // items; each assignment row takes the most recent resource row as Parent, or null
                // if none came before.
                if (Screen.HasGroupAssignmentsApplied)
                {
                    Resource res = null;
                    summary = null;
                    resource = null;
                    assignment = null;
                    // The first row is placed at three row heights, since the offset starts at two
                    // and each row adds one; with a height of 17 the first row sits at 51.
                    int yOffs = 2 * unit.height;

                    numberVisibleTasks = 0;

                    if (mFile.EarliestStart.Ticks == 0)
                        unit.hDate = DateTime.Now;
                    else
                        unit.hDate = new DateTime(mFile.EarliestStart.Ticks);

                    RUInfoCol = new TaskUsageInfoCollection();

                    foreach (object o in Screen.AllResources)
                    {
                        numberVisibleTasks++;
                        yOffs = yOffs + unit.height;
                        
                        if (o is Resource)
                        {
                            res = (Resource)o;

                            summary = new TaskUsageInfo();
                            summary.objUsage = res;
                            summary.YOffset = yOffs;
                            summary.isResource = false;
                            summary.font = font;
                            summary.Parent = null;
                            RUInfoCol.Add(summary);
                        }
                        else
                        {
                            ResourceAssignment ass = (ResourceAssignment)o;
                            TaskUsageInfo tuInfo_t = new TaskUsageInfo();
                            tuInfo_t.objUsage = ass.Task;
                            tuInfo_t.font = font;
                            tuInfo_t.isResource = true;
                            tuInfo_t.YOffset = yOffs;
                            tuInfo_t.Parent = summary;
                            tuInfo_t.ResAssign = ass;
                            tuInfo_t.isInactive = (ass != null) && (ass.Task != null) && !ass.Task.Active.Bool;
                            RUInfoCol.Add(tuInfo_t);
                        }
                    }
                }
                else
                {
                    bool showUnassigned = ShowUnassigned();

                    if (mFile.EarliestStart.Ticks == 0)
                        unit.hDate = DateTime.Now;
                    else
                        unit.hDate = new DateTime(mFile.EarliestStart.Ticks);

                    RUInfoCol = new TaskUsageInfoCollection();
                    
                    int yOffset = 2 * unit.height;
                    
                    // The loop runs Count plus one times: pass 0 builds the Unassigned group, and
                    // pass i handles AllResources[i - 1].
                    for (int i = 0; i <= Screen.AllResources.Count; i++)
                    {
                        if (i == 0)
                        {
                            numberVisibleTasks++;
                            yOffset = yOffset + unit.height;

                            TaskUsageInfo unassTuInfo_t = new TaskUsageInfo();
                            unassTuInfo_t.objUsage = null;
                            unassTuInfo_t.YOffset = yOffset;
                            unassTuInfo_t.isResource = false;
                            unassTuInfo_t.font = font;
                            unassTuInfo_t.Parent = null;
                            RUInfoCol.Add(unassTuInfo_t);
                            ArrayList unassignedAssignments = new ArrayList();

                            // An unassigned task is kept only if every assignment passes the
                            // autofilter and none has both a Resource and a Task.
                            var tasks = Global.app.mFile.GetAllUnassignedTasks();
                            foreach (Task tuTask_t in tasks)
                                if (!tuTask_t.IsNull && !tuTask_t.Summary.Bool)
                                {
                                    bool unAssign = true;
                                    if (unAssign)
                                    {
                                        unAssign = true;
                                        foreach (ResourceAssignment assi in tuTask_t.ResourceAssignments)
                                        {
                                            if (!mView.AutoFilter.Passes(assi))
                                            {
                                                unAssign = false;
                                                break;
                                            }
                                            if (assi.Resource != null && assi.Task != null)
                                            {
                                                unAssign = false;
                                                break;
                                            }
                                        }
                                    }
                                    if (unAssign)
                                    {
                                        TaskUsageInfo tuInfo_t = new TaskUsageInfo();
                                        tuInfo_t.objUsage = tuTask_t;
                                        tuInfo_t.font = font;
                                        tuInfo_t.isResource = false;
                                        // Task rows reuse the group row's YOffset here; all
                                        // offsets are recomputed after pruning.
                                        tuInfo_t.YOffset = yOffset;
                                        tuInfo_t.Parent = unassTuInfo_t;
                                        tuInfo_t.ResAssign = null;
                                        RUInfoCol.Add(tuInfo_t);
                                    }
                                }
                        }
                        else
                        {
                                Resource res = (Resource)Screen.AllResources[i - 1];
                                numberVisibleTasks++;
                                yOffset = yOffset + unit.height;

                                TaskUsageInfo resTuInfo_t = new TaskUsageInfo();
                                resTuInfo_t.objUsage = res;
                                resTuInfo_t.YOffset = yOffset;
                                resTuInfo_t.isResource = false;
                                resTuInfo_t.font = font;
                                resTuInfo_t.Parent = null;
                                RUInfoCol.Add(resTuInfo_t);

                                // An assignment is listed when it has a Resource, or for the
                                // resource with UniqueID 0, and only if it passes the autofilter.
                                foreach (ResourceAssignment ra in res.ResourceAssignments)
                                    if (ra.Resource != null || res.UniqueID == 0)
                                    {
                                        if (!mView.AutoFilter.Passes(ra))
                                        {
                                            continue;
                                        }
                                        TaskUsageInfo tuInfo_t = new TaskUsageInfo();
                                        tuInfo_t.objUsage = ra.Task;
                                        tuInfo_t.font = font;
                                        tuInfo_t.isResource = true;
                                        tuInfo_t.YOffset = yOffset;

                                        tuInfo_t.Parent = resTuInfo_t;

                                        tuInfo_t.ResAssign = ra;
                                        tuInfo_t.isInactive = (ra != null) && (ra.Task != null) && !ra.Task.Active.Bool;
                                        RUInfoCol.Add(tuInfo_t);
                                    }
                        }
                    }

                    // When unassigned work is shown, the group row is still removed if the next
                    // row is a resource, that is when no unassigned task rows follow it; with
                    // [Unassigned, Task X, Res A] it stays.
                    if (showUnassigned)
                    {
                        if (RUInfoCol.Count > 1)
                        {
                            if (RUInfoCol[1].objUsage is Resource)
                            {
                                RUInfoCol.RemoveAt(0);
                            }
                        }
                    }
                    else
                    {
                        // When unassigned work is hidden, the group row and all its task rows
                        // before the first resource row are removed.
                        if (RUInfoCol.Count > 0) RUInfoCol.RemoveAt(0);

                        if (RUInfoCol.Count > 0)
                            while (!(RUInfoCol[0].objUsage is Resource))
                            {
                                RUInfoCol.RemoveAt(0);
                                if (RUInfoCol.Count == 0) break;
                            }
                    }

                    int removed = 0;
                    int r;
                    int count = RUInfoCol.Count;

                    // Incomplete Work pressed
                    if (workComplete || workIncomplete)
                    {
                        // r counts positions in the original list and r - removed is the current
                        // index after earlier removals; workComplete removes rows with remaining
                        // work above 0, workIncomplete removes rows with none.
                        for (r = 0; r < count; r++)
                        {
                            if (!(RUInfoCol[r - removed].objUsage is Resource))
                            {
                                Task tuTask_t = (Task)RUInfoCol[r - removed].objUsage;

                                if ((workComplete && tuTask_t.RemainingWork.Work > 0) || (workIncomplete && tuTask_t.RemainingWork.Work == 0))
                                {
                                    RUInfoCol.RemoveAt(r - removed);
                                    removed++;
                                }
                            }
                        }
                        // A resource row directly followed by another resource row has no children
                        // left and is removed, and so is a resource row at the end; [R1, T1, R2,
                        // R3, T3, R4] becomes [R1, T1, R3, T3].
                        count = RUInfoCol.Count - 1;
                        removed = 0;
                        for (r = 0; r < count; r++)
                        {
                            if (RUInfoCol[r - removed].objUsage is Resource && RUInfoCol[r - removed + 1].objUsage is Resource)
                            {
                                RUInfoCol.RemoveAt(r - removed);
                                removed++;
                            }
                        }
                        if (RUInfoCol.Count - 1 >= 0)
                        {
                            if (RUInfoCol[RUInfoCol.Count - 1].objUsage is Resource)
                                RUInfoCol.RemoveAt(RUInfoCol.Count - 1);
                        }
                    }

                    // Offsets are restacked in list order, so row i sits at (3 + i) times
                    // unit.height.
                    yOffset = 2 * unit.height;
                    for (int i = 0; i < RUInfoCol.Count; i++)
                    {
                        yOffset = yOffset + unit.height;
                        RUInfoCol[i].YOffset = yOffset;
                    }

                }
                numberVisibleTasks = RUInfoCol.Count;
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Compares outline levels of neighbouring tasks in mFile.AllTasks, not rows of RUInfoCol:
        /// true when the next task is deeper, false for the last task.
        /// </summary>
        bool HasChilds(int index)
        {
            if (index == mFile.AllTasks.Count - 1) return false;
            else return ((Task)mFile.AllTasks[index]).OutlineLevel < ((Task)mFile.AllTasks[index + 1]).OutlineLevel;
        }

        /// <summary>
        /// Maps index from visible position to list index and marks the rows after it, up to count
        /// - 1 of them, visible. It then restacks every later row at 17 steps from that row's
        /// YOffset; unlike Expand it leaves levelCollapsed and numberVisibleTasks as they are.
        /// </summary>
        public void Expand1(int index, int count)
        {
            try
            {
				index = FindVisibleIndex(index);
                // count is clamped so the range ends at the list end.
                if (index + count > RUInfoCol.Count) count = RUInfoCol.Count - index;
                int yOffset = 2 * 17;
				yOffset = RUInfoCol[index].YOffset;
                for (int i = index + 1; i < index + count; i++)
                {
                    RUInfoCol[i].isVisible = true;
                }
                for (int i = index + 1; i < RUInfoCol.Count; i++)
                {
                    yOffset = yOffset + 17;
                    RUInfoCol[i].YOffset = yOffset;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Maps index from visible position, hides up to count - 1 rows after it, then restacks the
        /// rows from index + count onward at 17 steps each; levelCollapsed and numberVisibleTasks
        /// are not changed.
        /// </summary>
        public void Collapse1(int index, int count)
        {
            try
            {
				index = FindVisibleIndex(index);
                if (index + count > RUInfoCol.Count) count = RUInfoCol.Count - index;
                int yOffset = 2 * 17;
				// The base offset comes from the row before the mapped index, so restacking
				// starts two steps (34 pixels) below it.
				if (index > 0)
					yOffset = RUInfoCol[index - 1].YOffset;
                for (int i = index + 1; i < index + count; i++)
                {
                    RUInfoCol[i].isVisible = false;
                }
                yOffset = yOffset + 17;
                if (index + count < RUInfoCol.Count)
                {
                    for (int i = index + count; i < RUInfoCol.Count; i++)
                    {
                        yOffset = yOffset + 17;
                        RUInfoCol[i].YOffset = yOffset;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Collapses the rows after a visible row using a per-row collapse counter, so nested
        /// collapses are undone one level at a time by Expand. Only rows that go from 0 to 1 are
        /// hidden, and only they shift later rows up by 17 each.
        /// </summary>
        public void Collapse(int index, int count)
        {
            try
            {
                int countOrg = count;
                index = FindVisibleIndex(index);
                if (index + count >= RUInfoCol.Count) countOrg = count = RUInfoCol.Count - index - 1;
                // This range includes index + count, so count is clamped to the rows that follow
                // index.
                for (int i = index + 1; i <= index + count; i++)
                {
                    // With count 3 where one row was already collapsed, countOrg ends at 2: later
                    // rows move up 34 and numberVisibleTasks drops by 2.
                    RUInfoCol[i].levelCollapsed++;
                    if (RUInfoCol[i].levelCollapsed > 1)
                    {
                        countOrg--;
                    }
                    else
                    {
                        RUInfoCol[i].isVisible = false;
                    }
                }
                for (int i = index + count + 1; i < RUInfoCol.Count; i++)
                {
                    RUInfoCol[i].YOffset -= (int)countOrg * 17;
                }
                numberVisibleTasks -= countOrg;
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Mirror of Collapse: each row in range loses one collapse level and is shown only when it
        /// reaches 0; only those rows push later rows down by 17 each and raise numberVisibleTasks.
        /// </summary>
        public void Expand(int index, int count)
        {
            if (firstTime)
                return;
            try
            {
                int countOrg = count;
                // count is clamped to the rows that follow index, so the loop below never reads
                // past the list end.
                index = FindVisibleIndex(index);
                if (index + count >= RUInfoCol.Count) countOrg = count = RUInfoCol.Count - index - 1;
                for (int i = index + 1; i < index + count + 1; i++)
                {
                    RUInfoCol[i].levelCollapsed--;
                    if (RUInfoCol[i].levelCollapsed > 0)
                    {
                        countOrg--;
                    }
                    else
                    {
                        RUInfoCol[i].isVisible = true;
                    }
                }
                for (int i = index + count + 1; i < RUInfoCol.Count; i++)
                {
                    RUInfoCol[i].YOffset += countOrg * 17;
                }
                numberVisibleTasks += countOrg;
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Turns a position among visible rows into a list index: with visibility [yes, no, no,
        /// yes, yes], position 2 gives 4. A position past the last visible row is returned
        /// unchanged.
        /// </summary>
        private int FindVisibleIndex(int index)
        {
            try
            {
                int j = 0;
                for (int i = 0; i < RUInfoCol.Count; i++)
                {
                    if (RUInfoCol[i].isVisible)
                    {
                        if (j == index) return i;
                        j++;
                    }
                }
            }
            catch
            {
            }
            return index;
        }

        public int HightlightedRow
        {
            set
            {
                // Invalidation happens only when the value changes and highlighting is turned on
                // in the settings.
                bool redraw = (_Highlight != value);
                _Highlight = value;
                if (redraw && Global.app.AppSettings.ShowHighlight)
                    panelUsage.Invalidate(true);
            }
            get { return _Highlight; }
        }

        public int hScroll
        {
            set
            {
                m_hScroll = value;
                // pixelStart follows the scroll position in whole cells: a value of 3 with cells
                // 50 wide gives 150.
                pixelStart = m_hScroll * unit.width;
            }
            get { return m_hScroll; }
        }

        /// <summary>
        /// Without a file it returns 100; otherwise (gWidth - sWidth) / unit.width + 1, so gWidth
        /// 1000, sWidth 400 and width 50 give 13.
        /// </summary>
        public int GetHSteps(int sWidth)
        {
            if (mFile == null) return 100;

            CalculateGWidth();
            return (gWidth - sWidth) / unit.width + 1;
        }

        /// <summary>
        /// gWidth becomes the largest right edge, location.X plus size.Width, over all Days of all
        /// rows, or 0 when there are none.
        /// </summary>
        public void CalculateGWidth()
        {
            try
            {
                int maxX = 0;
                int x = 0;
                for (int i = 0; i < RUInfoCol.Count; i++)
                {
                    for (int j = 0; j < RUInfoCol[i].Days.Count; j++)
                    {
                        x = RUInfoCol[i].Days.GetByIndex(j).location.X + RUInfoCol[i].Days.GetByIndex(j).size.Width;
                        if (x > maxX) maxX = x;
                    }
                }
                gWidth = maxX;
            }
            catch (Exception e)
            {
            }
        }

        public void panelHeader_DoubleClick(object sender, EventArgs e)
        {
            Global.app.activeView.ShowTimescale();
        }

        /// <summary>
        /// Recomputes mStart, mFinish and Date with the current tiers, rebuilds the cache, resets
        /// the header date and scroll range, and resizes both panels to the timescale height. It
        /// then scrolls back to the previous position when that position is still in range.
        /// </summary>
        public void RedrawWindowToAccommodateTimescaleChanges()
        {
            int scrollVal = hScrollBar.Value;

            mStart = GanttUnit.SetStartCount(mFile.EarliestStart, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
            mFinish = GanttUnit.SetFinishCount(mStart, mFile.ProjectHeader.FinishDate, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
            Date = mStart;

            if (Cache != null) Cache.Dispose();
            Cache = new RUCachedColumns(mFile, Screen);

            panelHeader.mDraw.SetDate(Date);
            SetHorizontal();
            panelHeader.Height = mTimescale.Height;
            int usageBottom = panelUsage.Top + panelUsage.Height;
            panelUsage.Top = mTimescale.Height;
            // The usage panel keeps its bottom edge, so its height changes by the amount its top
            // moves.
            panelUsage.Height = usageBottom - mTimescale.Height;
            panelHeader.Invalidate(true);
            panelUsage.Invalidate(true);
            ScrollHTo(scrollVal);
        }

        /// <summary>
        /// Ignores the current value and values outside the reachable range, whose top is Maximum -
        /// LargeChange + 1. Otherwise it moves mStart by the difference times the bottom tier's
        /// count: going from 2 to 5 with a count of 2 moves it 6 units.
        /// </summary>
        private void ScrollHTo(int NewValue)
        {
            if (NewValue == hScrollBar.Value) return;
            if (NewValue < hScrollBar.Minimum || NewValue > hScrollBar.Maximum - hScrollBar.LargeChange + 1) return;

            int offset = (NewValue - hScrollBar.Value) * mTimescale.BottomTier.Count;
            mStart = GanttUnit.AddUnit(mStart, mTimescale.BottomTier.Units, offset);
            hScrollBar.Value = NewValue;

            if (panelHeader.mDraw != null)
            {
                panelHeader.mDraw.SetDate(mStart);
                panelHeader.Invalidate(true);
            }
            if (panelUsage != null)
            {
                // The usage panel's own mStart and startDate are set to the new start before it
                // repaints.
                panelUsage.resUsage.mStart = panelUsage.resUsage.startDate = mStart;
                panelUsage.Invalidate(true);
            }
        }

        /// <summary>
        /// The range runs from -5 to -5 plus the number of bottom-tier steps between mStart and
        /// mFinish plus 19, so 30 steps give a maximum of 44. Value is the step count from mStart
        /// to Date, clamped to that range.
        /// </summary>
        public void SetHorizontal()
        {
            if (mTimescale != null)
            {
                hScrollBar.Minimum = -5;
                hScrollBar.Value = 0;
                hScrollBar.Maximum = hScrollBar.Minimum + GanttUnit.UnitsDifCount(mStart, mFinish, mTimescale.BottomTier.Units, mTimescale.BottomTier.Count) + 9 + 10;
                hScrollBar.Value = Math.Min(Math.Max(GanttUnit.UnitsDifCount(mStart, Date, mTimescale.BottomTier.Units, mTimescale.BottomTier.Count), hScrollBar.Minimum), hScrollBar.Maximum);
            }
        }
        /// <summary>
        /// Each tier steps one unit finer: top only while it differs from middle, middle only while
        /// it differs from bottom, bottom down to 0. Labels reset to their defaults, and the bottom
        /// count takes the middle count when GanttUnit.Compare fails. Dates, cache, header and
        /// scroll range are then rebuilt.
        /// </summary>
        public void ZoomIn()
        {
            if (mTimescale.TopTier.Units != mTimescale.MiddleTier.Units)
            {
                mTimescale.TopTier.Units = mTimescale.TopTier.Units - 1;
                mTimescale.TopTier.Label = mFile.DatePattern.GetTimescaleDefaultID(3, mTimescale.TopTier.Units);
            }
            if (mTimescale.MiddleTier.Units != mTimescale.BottomTier.Units)
            {
                mTimescale.MiddleTier.Units = mTimescale.MiddleTier.Units - 1;
                mTimescale.MiddleTier.Label = mFile.DatePattern.GetTimescaleDefaultID(2, mTimescale.MiddleTier.Units);
            }
            if (mTimescale.BottomTier.Units != 0)
            {
                mTimescale.BottomTier.Units = mTimescale.BottomTier.Units - 1;
                mTimescale.BottomTier.Label = mFile.DatePattern.GetTimescaleDefaultID(1, mTimescale.BottomTier.Units);
            }
            if (!GanttUnit.Compare(mTimescale.BottomTier.Units, mTimescale.BottomTier.Count, mTimescale.MiddleTier.Units, mTimescale.MiddleTier.Count))
            {
                mTimescale.BottomTier.Count = mTimescale.MiddleTier.Count;
            }
            if (Cache != null) Cache.Dispose();
            Cache = new RUCachedColumns(mFile, Screen);
            mStart = GanttUnit.SetStartCount(mFile.EarliestStart, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
            mFinish = GanttUnit.SetFinishCount(mStart, mFile.ProjectHeader.FinishDate, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
            Date = mStart;
            panelHeader.mDraw.SetDate(Date);
            SetHorizontal();
            panelHeader.Invalidate(true);
            panelUsage.Invalidate(true);
        }
        /// <summary>
        /// Each tier steps one unit coarser: bottom only while it differs from middle, middle and
        /// top up to YEARS. Labels reset and the bottom count is synced with the middle as in
        /// ZoomIn before everything is rebuilt.
        /// </summary>
        public void ZoomOut()
        {
            if (mTimescale.BottomTier.Units != mTimescale.MiddleTier.Units)
            {
                mTimescale.BottomTier.Units = mTimescale.BottomTier.Units + 1;
                mTimescale.BottomTier.Label = mFile.DatePattern.GetTimescaleDefaultID(1, mTimescale.BottomTier.Units);
            }
            if (mTimescale.MiddleTier.Units != UnitsTypes.YEARS)
            {
                mTimescale.MiddleTier.Units = mTimescale.MiddleTier.Units + 1;
                mTimescale.MiddleTier.Label = mFile.DatePattern.GetTimescaleDefaultID(2, mTimescale.MiddleTier.Units);
            }
            if (mTimescale.TopTier.Units != UnitsTypes.YEARS)
            {
                mTimescale.TopTier.Units = mTimescale.TopTier.Units + 1;
                mTimescale.TopTier.Label = mFile.DatePattern.GetTimescaleDefaultID(3, mTimescale.TopTier.Units);
            }
            if (!GanttUnit.Compare(mTimescale.BottomTier.Units, mTimescale.BottomTier.Count, mTimescale.MiddleTier.Units, mTimescale.MiddleTier.Count))
            {
                mTimescale.BottomTier.Count = mTimescale.MiddleTier.Count;
            }
            if (Cache != null) Cache.Dispose();
            Cache = new RUCachedColumns(mFile, Screen);
            mStart = GanttUnit.SetStartCount(mFile.EarliestStart, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
            mFinish = GanttUnit.SetFinishCount(mStart, mFile.ProjectHeader.FinishDate, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
            Date = mStart;
            panelHeader.mDraw.SetDate(Date);
            SetHorizontal();
            panelHeader.Invalidate(true);
            panelUsage.Invalidate(true);
        }
        /// <summary>
        /// Zooming in stays enabled while the middle tier is not at MINUTES.
        /// </summary>
        public bool ZoomInState()
        {
            bool b = mTimescale.MiddleTier.Units != UnitsTypes.MINUTES;
            return b;
        }
        /// <summary>
        /// Zooming out stays enabled while the bottom tier is not at YEARS.
        /// </summary>
        public bool ZoomOutState()
        {
            bool b = mTimescale.BottomTier.Units != UnitsTypes.YEARS;
            return b;
        }

        public void Zoom(ArrayList mSelectedItems)
        {
            // The dialog is shown only when the header is wider than 100 pixels.
            if (panelHeader.ClientSize.Width > 100)
            {
                var unitsOffSet = this.ShowZoomDialog?.Invoke(mTimescale, mFile.DatePattern, mSelectedItems, mFile.EarliestStart, mFile.ProjectHeader.FinishDate, panelHeader.ClientSize.Width, true);

                if (unitsOffSet != null && unitsOffSet != Int32.MinValue)
                {
                    AfterShowZoom((int)unitsOffSet);
                }
            }
        }

        /// <summary>
        /// Realigns mStart and mFinish and rebuilds the cache, then moves Date by unitsOffSet
        /// bottom-tier units, not multiplied by the count. Header, scroll bar and both panels
        /// follow Date, and the lower pane's timescale is synced last.
        /// </summary>
        public void AfterShowZoom(int unitsOffSet)
        {
            mStart = GanttUnit.SetStartCount(mFile.EarliestStart, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
            mFinish = GanttUnit.SetFinishCount(mStart, mFile.ProjectHeader.FinishDate, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
            Date = mStart;
            if (Cache != null) Cache.Dispose();
            Cache = new RUCachedColumns(mFile, Screen);
            Date = GanttUnit.AddUnit(Date, mTimescale.BottomTier.Units, unitsOffSet);
            panelHeader.mDraw.SetDate(Date);
            SetHorizontal();
            panelHeader.Invalidate(true);
            panelUsage.Invalidate(true);
            Screen.SetLowerTimescale(true);
        }

        /// <summary>
        /// Returns the horizontal zoom percentage at which a date range fits across mPages pages,
        /// the first mFirstWidth wide and the others mOthersWidth wide. It returns 9 when no width
        /// fits.
        /// </summary>
        public int ZoomFit(DateTime mStart, DateTime mFinish, int mFirstWidth, int mOthersWidth, int mPages)
        {
            int zoomX = 9;

            DateTime lstart, lfinish;
            // When both dates are MinValue the whole project is used, widened by one bottom-tier
            // step at each end.
            if (mStart.Ticks == DateTime.MinValue.Ticks && mFinish.Ticks == DateTime.MinValue.Ticks)
            {
                lstart = GanttUnit.SetStartCount(mFile.EarliestStart, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
                lfinish = GanttUnit.SetFinishCount(lstart, mFile.ProjectHeader.FinishDate, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
                lstart = GanttUnit.AddUnit(lstart, mTimescale.BottomTier.Units, mTimescale.BottomTier.Count * -1);
                lfinish = GanttUnit.AddUnit(lfinish, mTimescale.BottomTier.Units, mTimescale.BottomTier.Count);
            }
            else
            {
                lstart = GanttUnit.SetStartCount(mStart, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
                lfinish = GanttUnit.SetFinishCount(lstart, mFinish, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
            }
            int dif = GanttUnit.UnitsDifCount(lstart, lfinish, mTimescale.BottomTier.Units, mTimescale.BottomTier.Count);
            float unitSize = GanttUnit.GetUnitSize((Timescale)mTimescale, mFile.DatePattern, 100);

            int pixelWidth = (int)((mFirstWidth + mOthersWidth * (mPages - 1)) / (double)dif);

            // Searches downward from the average width for the largest cell width whose whole
            // cells across all pages cover dif columns. With widths 800 and 700 over 2 pages and
            // dif 30, 50 pixels gives 16 + 14 = 30 cells. The percentage is then lowered until the
            // unit size is at most that width.
            for (int i = pixelWidth; i > 0; i--)
            {
                if ((int)mFirstWidth / i + (int)mOthersWidth / i * (mPages - 1) >= dif)
                {
                    zoomX = (int)(i / unitSize * 100);

                    while (GanttUnit.GetUnitSize((Timescale)mTimescale, mFile.DatePattern, zoomX) > i)
                        zoomX--;
                    break;
                }
            }
            return zoomX;
        }

        public void SetPrintRange(bool mRange, int mStart, int mFinish)
        {
        }

        public void Dispose()
        {
            if (Cache != null) Cache.Dispose();
            if (RUInfoCol != null) RUInfoCol.Clear();
        }
    }
}
