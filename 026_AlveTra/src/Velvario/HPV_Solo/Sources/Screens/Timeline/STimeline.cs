/*
 * Draws a project timeline with three stacked strips: a timescale header, an area where task bars
 * are packed into rows, and an area of movable milestone labels. Start and finish date labels sit
 * on either side. OnPaint drives the layout. When a fill has flagged it, the rows are rebuilt from
 * the tasks in the view's date range; then text is measured, a timescale is fitted or kept, and
 * panel sizes and scrollbar ranges are derived before the panels are placed and drawn. The mouse
 * handlers share milestonesInfo with painting: a press selects a task and moves a selected
 * milestone to the end of the lists, moves drag that last entry, and a release puts it back under
 * its milestone if it was dropped above the milestone strip. Zoom commands pick a format from two
 * fixed tables and refill the screen, and printing reuses the sizes from painting together with a
 * lazily built TimelinePrintComputations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velvario.HPV_Solo.Screens.Print;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using AlveTra;
using AlveTra.Gantt_Chart;
using AlveTra.PseudoDrawing;
using AlveTra.PseudoInteractions;
using AlveTra.Screens;

namespace Velvario.HPV_Solo.Sources.Screens.Timeline
{
    /// <summary>
    /// Host code forwards paint, mouse and resize events to the public handlers here, which take
    /// the mouse point explicitly. It also wires the public Action and Func fields that show
    /// dialogs, menus and tooltips; every call to them goes through ?.Invoke, so a field left null
    /// is skipped.
    /// </summary>
    public class STimeline : ScreenControl, IPrintable
    {
        /// <summary>
        /// Holds the Gantt that draws the task bars; OnPaint sets its height from the row count and
        /// its width from the computed project width.
        /// </summary>
        public AlveTra.PseudoInteractions.PanelDB mainPanel;
        /// <summary>
        /// Header strip, 16 pixels high, whose drawer is rebuilt as a DrawHeader for the current
        /// range whenever the rows are recomputed.
        /// </summary>
        PanelDB timescalePanel;
        /// <summary>
        /// Sits directly below mainPanel; ComputeProjectHeight sets its height to fit the lowest
        /// milestone label.
        /// </summary>
        PanelDB milestonesPanel;

        #region Properties

        /// <summary>
        /// Value is subtracted from every panel's X in OnPaint, and Maximum is the width by which
        /// the laid-out timeline exceeds the control (zero hides the bar).
        /// </summary>
        public HScrollBarAdv hScrollBar;
        /// <summary>
        /// Works the same way vertically; ComputeProjectHeight sets Maximum from projectHeight
        /// minus the control height.
        /// </summary>
        public VScrollBarAdv vScrollBar;
        /// <summary>
        /// Receives the panel and the tooltip text; RemoveToolTip clears whatever was shown before.
        /// </summary>
        public Action<PanelDB, string> AddToolTip;
        public Action RemoveToolTip;

        /// <summary>
        /// Tooltip control holder
        /// </summary>
        Task m_TipTask;
        /// <summary>
        /// Tooltip control holder
        /// </summary>
        Task TipTask
        {
            get => m_TipTask;
            set
            {
                // Assigning the task already shown does nothing, so mouse moves within one task
                // leave the tooltip alone.
                if (value == m_TipTask)
                    return;

                //
                // Remove old
                //
                RemoveToolTip?.Invoke();

                //
                // Assign new
                //
                if (value != null)
                {
                    AddToolTip?.Invoke(mainPanel, value.TimelineTooltip);

                    // Builds the text only once and caches it on the task's TimelineTooltip, so
                    // later hovers reuse it: name, a blank line, then localized start, finish,
                    // duration and percent complete, each on its own line.
                    if (value.TimelineTooltip == string.Empty)
                    {
                        var sb = new System.Text.StringBuilder();
                        sb.Append(value.Name);
                        sb.Append("\n\n");
                        sb.Append(AlveTra.Global.lang.HPVDictionary["kFRMProperties_Startdate"] + " ");
                        sb.Append(value.Start);
                        sb.Append("\n");
                        sb.Append(AlveTra.Global.lang.HPVDictionary["kFRMProperties_Finishdate"] + " ");
                        sb.Append(value.Finish);
                        sb.Append("\n");
                        sb.Append(AlveTra.Global.lang.HPVDictionary["kFRMTaskInfo_Duration"] + " ");
                        sb.Append(value.Duration);
                        sb.Append("\n");
                        sb.Append(AlveTra.Global.lang.HPVDictionary["TASK_PERCENT_COMPLETE"] + ": ");
                        sb.Append(value.PercentComplete);
                        value.TimelineTooltip = sb.ToString();
                    }

                    string value2 = value.TimelineTooltip;
                    AddToolTip?.Invoke(mainPanel, value2);
                }

                // Stored only after the tooltip calls, so the equality check above compares
                // against the previously hovered task.
                m_TipTask = value;
            }
        }

        #region These properties are needed to print timeline
        /// <summary>
        /// Set in OnPaint from the measured two-line label (localized word, line break, date in
        /// dateFont), rounded up; they size the side columns and the printed labels.
        /// </summary>
        public int StartDateStringWidth { get; set; }
        public int FinishDateStringWidth { get; set; }
        public int StartDateStringHeight { get; set; }
        public int FinishDateStringHeight { get; set; }
        

        #endregion

        /// <summary>
        /// Both dates read and write the View directly, so any change here changes the view's range
        /// and is seen by everything that reads the view.
        /// </summary>
        public DateTime startDate
        {
            get => View.StartDate;
            set => View.StartDate = value;
        }
        public DateTime finishDate
        {
            get => View.FinishDate;
            set => View.FinishDate = value;
        }

        #endregion



        #region Constructors

        /// <summary>
        /// Creates the panels and scrollbars, applies the command flags, and starts an empty
        /// milestone list; the timescale format tables are built only by the ViewData constructor.
        /// </summary>
        public STimeline()
        {
            InitializeComponent();
            SetOptions();

            milestonesInfo = new List<MilestoneInfo>();
        }
        /// <summary>
        /// Starts in fit-to-width mode with both layout flags set, so the first paint measures
        /// everything and fits a timescale.
        /// </summary>
        public STimeline(ViewData view) : this()
        {
            AllTasks  = view.AllTasks;

            isEntireProject = true;
            shouldRecalculateSizes = true;
            isResizing = true;
            milestonesInfo = new List<MilestoneInfo>();




            // SetTimescaleEntireProject tries these entries in list order, from one day up to
            // fifty decades, and keeps the first that fits the available width, so the order here
            // decides the result. The third argument is the label ID that
            // IsTimescaleWithinSpecifiedWidth passes to DatePattern.GetIDSize.
            EntireProjectTimescaleFormats = new List<TimescaleFormat>();

            AddToTimescaleFormats(EntireProjectTimescaleFormats, UnitsTypes.DAY, 1, 30,
                            TimescaleStatus.EntireProject);
            AddToTimescaleFormats(EntireProjectTimescaleFormats, UnitsTypes.DAY, 2, 30,
                            TimescaleStatus.EntireProject);
            AddToTimescaleFormats(EntireProjectTimescaleFormats, UnitsTypes.DAY, 4, 30,
                            TimescaleStatus.EntireProject);
            AddToTimescaleFormats(EntireProjectTimescaleFormats, UnitsTypes.DAY, 12, 28,
                            TimescaleStatus.EntireProject);

            AddToTimescaleFormats(EntireProjectTimescaleFormats, UnitsTypes.WEEK, 1, 23,
                            TimescaleStatus.EntireProject);

            AddToTimescaleFormats(EntireProjectTimescaleFormats, UnitsTypes.MONTH, 1, 13,
                            TimescaleStatus.EntireProject);
            AddToTimescaleFormats(EntireProjectTimescaleFormats, UnitsTypes.MONTH, 2, 13,
                            TimescaleStatus.EntireProject);

            AddToTimescaleFormats(EntireProjectTimescaleFormats, UnitsTypes.YEAR, 1, 8,
                            TimescaleStatus.EntireProject);
            AddToTimescaleFormats(EntireProjectTimescaleFormats, UnitsTypes.YEAR, 2, 8,
                            TimescaleStatus.EntireProject);
            AddToTimescaleFormats(EntireProjectTimescaleFormats, UnitsTypes.YEAR, 3, 8,
                            TimescaleStatus.EntireProject);

            AddToTimescaleFormats(EntireProjectTimescaleFormats, UnitsTypes.HALFYEAR, 1, 124,
                            TimescaleStatus.EntireProject);

            AddToTimescaleFormats(EntireProjectTimescaleFormats, UnitsTypes.DECADE, 1, 0,
                            TimescaleStatus.EntireProject);
            AddToTimescaleFormats(EntireProjectTimescaleFormats, UnitsTypes.DECADE, 2, 0,
                            TimescaleStatus.EntireProject);
            AddToTimescaleFormats(EntireProjectTimescaleFormats, UnitsTypes.DECADE, 5, 0,
                            TimescaleStatus.EntireProject);
            AddToTimescaleFormats(EntireProjectTimescaleFormats, UnitsTypes.DECADE, 10, 0,
                            TimescaleStatus.EntireProject);
            AddToTimescaleFormats(EntireProjectTimescaleFormats, UnitsTypes.DECADE, 20, 0,
                            TimescaleStatus.EntireProject);
            AddToTimescaleFormats(EntireProjectTimescaleFormats, UnitsTypes.DECADE, 50, 0,
                            TimescaleStatus.EntireProject);


            // ZoomIn and ZoomOut scan this list from finest to coarsest relative to the current
            // middle tier. The two YEAR entries differ only in label, and their Status makes one
            // usable only when zooming in and the other only when zooming out.
            ZoomTimescaleFormats = new List<TimescaleFormat>();

            AddToTimescaleFormats(ZoomTimescaleFormats, UnitsTypes.MINUTE, 15, 34,
                            TimescaleStatus.ZoomInOut);

            AddToTimescaleFormats(ZoomTimescaleFormats, UnitsTypes.DAY, 2, 31,
                            TimescaleStatus.ZoomInOut);
            AddToTimescaleFormats(ZoomTimescaleFormats, UnitsTypes.DAY, 6, 31,
                            TimescaleStatus.ZoomInOut);

            AddToTimescaleFormats(ZoomTimescaleFormats, UnitsTypes.WEEK, 1, 20,
                            TimescaleStatus.ZoomInOut);
            AddToTimescaleFormats(ZoomTimescaleFormats, UnitsTypes.WEEK, 3, 21,
                            TimescaleStatus.ZoomInOut);

            AddToTimescaleFormats(ZoomTimescaleFormats, UnitsTypes.MONTH, 1, 87,
                            TimescaleStatus.ZoomInOut);

            AddToTimescaleFormats(ZoomTimescaleFormats, UnitsTypes.YEAR, 1, 11,
                            TimescaleStatus.ZoomIn);
            AddToTimescaleFormats(ZoomTimescaleFormats, UnitsTypes.YEAR, 1, 10,
                            TimescaleStatus.ZoomOut);

            AddToTimescaleFormats(ZoomTimescaleFormats, UnitsTypes.QUARTER, 1, 6,
                            TimescaleStatus.ZoomInOut);

            AddToTimescaleFormats(ZoomTimescaleFormats, UnitsTypes.HALFYEAR, 1, 127,
                            TimescaleStatus.ZoomInOut);
        }

        #endregion






        #region Fields

        /// <summary>
        /// These drawing objects are created once and reused on every paint and print; Dispose
        /// releases them.
        /// </summary>
        Font dateFont = new Font("Arial", 8.5f, FontStyle.Regular);
        SolidBrush dateBrush = new SolidBrush(Color.Black);
        /// <summary>
        /// Far alignment right-aligns the start label inside its rectangle, so the text ends next
        /// to the left edge of the bars.
        /// </summary>
        StringFormat dateStringFormat = new StringFormat(StringFormatFlags.LineLimit) { Alignment = StringAlignment.Far };

        /// <summary>
        /// Reused for the main panel border and recomputed on every paint.
        /// </summary>
        Rectangle mainPanelBorders = new Rectangle();
        Pen borderPen = new Pen(Color.DarkSlateGray) { Width = 1 };


        #region 'Add more tasks' values

        Font addTasksFont = new Font("Segoe UI", 15F, FontStyle.Regular, GraphicsUnit.Point);

        /// <summary>
        /// GetCommonTaskStyle returns this when the tasks do not all share one style.
        /// </summary>
        TextStyle defaultTaskStyle = new TextStyle("Arial", 8f, -16777216, -2102281, 1, false, false, false);

        #endregion

        StringFormat addTasksStringFormat = new StringFormat(StringFormatFlags.LineLimit) { Alignment = StringAlignment.Center };
        SolidBrush addTasksBrush = new SolidBrush(Color.DimGray);
        /// <summary>
        /// Non-milestone tasks in the date range, filled by CalculateRows and hit-tested by
        /// GetTask.
        /// </summary>
        List<Task> mainPanelTasks = new List<Task>();
        /// <summary>
        /// Milestones in the date range, kept in the same order as milestonesInfo: both are sorted
        /// by UniqueID and reordered together in OnMouseDown.
        /// </summary>
        List<Task> milestonePanelTasks = new List<Task>();

        List<TimescaleFormat> EntireProjectTimescaleFormats;
        List<TimescaleFormat> ZoomTimescaleFormats;

        /// <summary>
        /// MilestoneInfo is a struct, so each change is made on a copy that must be written back by
        /// index, or it is lost.
        /// </summary>
        List<MilestoneInfo> milestonesInfo;

        /// <summary>
        /// Both paddings are reset to 20 at every layout; ComputeProjectWidth can enlarge them in
        /// zoom mode.
        /// </summary>
        public int leftPadding = 20;
        public int rightPadding = 20;

        /// <summary>
        /// Last mouse position; OnMouseDown seeds it and OnMouseMove turns it into a per-move delta
        /// before updating it.
        /// </summary>
        int moveStartX;
        int moveStartY;
        public int extraLeftPadding;
        public int extraRightPadding;
        public int projectHeight;
        public int projectWidth;
        /// <summary>
        /// One more than the highest TimelineRow, as left by CalculateRows.
        /// </summary>
        int rows;

        /// <summary>
        /// True fits the whole range into the control width; false keeps the zoom format that was
        /// picked, and the timeline may then scroll.
        /// </summary>
        bool isEntireProject;
        bool shouldRecalculateSizes;
        /// <summary>
        /// Set by Init, SetDateRange, RemoveTask and a double click on empty space; the next paint
        /// then rebuilds the rows, resets scrolling and repositions the Gantts at startDate.
        /// </summary>
        bool shouldRecalcultateRows;
        /// <summary>
        /// Set by OnResize and by the ViewData constructor, and cleared once OnPaint has laid out
        /// again.
        /// </summary>
        public bool isResizing;
        /// <summary>
        /// Armed by GetTask when a press lands on a milestone label; OnMouseMove drags only while
        /// it is set.
        /// </summary>
        bool canMoveTask;

        /// <summary>
        /// Taken from the file's default date pattern in Init and used for every date label.
        /// </summary>
        string dateFormat;

        #region Reverences

        /// <summary>
        /// The view's own timescale object, so the zoom code changes the view when it writes tier
        /// units, counts and Size.
        /// </summary>
        Timescale mTimescale;
        MPPFile mFile;
        /// <summary>
        /// The selected task; its borders are drawn, and GetSelectedTask returns it for the
        /// formatting commands.
        /// </summary>
        Task previousTask;

        #endregion

        #endregion

        #region Delegates

        public Action ShowTaskContextMenu;
        public Action ShowCopyTimelineContextMenu;
        public Action changeDateRangeAction;
        public Action RefreshHorizontalScroll;

        /// <summary>
        /// Returns an int that ShowZoom treats as cancelled when it equals int.MinValue.
        /// </summary>
        public Func<Timescale, MPPDatePattern, ArrayList, DateTime, DateTime, int, bool, int> ShowZoomDialog;
        public Action<Task> ShowTaskInfo;
        public Action<Task> ShowTaskNotes;
        public Action<Task, bool> ShowRecurringTaskInfo;
        public Action ShowAddTasksDialog;

        #endregion






        #region Initialize

        /// <summary>
        /// Says which zoom direction may pick a format; EntireProject entries are used only by
        /// fit-to-width mode.
        /// </summary>
        enum TimescaleStatus
        {
            EntireProject,
            ZoomIn,
            ZoomOut,
            ZoomInOut
        };
        /// <summary>
        /// Label is a label ID that is both assigned to the timescale tiers and sized through
        /// DatePattern.GetIDSize.
        /// </summary>
        struct TimescaleFormat
        {
            public UnitsTypes Type { get; set; }
            public int UnitsCount { get; set; }
            public int Label { get; set; }
            public TimescaleStatus Status { get; set; }
        }
        void AddToTimescaleFormats(List<TimescaleFormat> list, UnitsTypes type, int count, int label,
                                           TimescaleStatus status)
        {
            list.Add(new TimescaleFormat
            {
                Type = type,
                UnitsCount = count,
                Label = label,
                Status = status
            });
        }

        /// <summary>
        /// Gives the panels and scrollbars starting sizes and positions; OnPaint moves all three
        /// panels on every paint, so these locations matter only before the first paint. Both
        /// scrollbars step by one pixel.
        /// </summary>
        void InitializeComponent()
        {
            Name = "STimeline";
            Size = new Size(376, 328);

            mainPanel = new PanelDB();
            timescalePanel = new PanelDB();
            milestonesPanel = new PanelDB();
            hScrollBar = new HScrollBarAdv();
            vScrollBar = new VScrollBarAdv();

            // timescalePanel
            timescalePanel.Location = new Point(120, ((Height - 30) / 2) - 16);
            timescalePanel.Name = "timescalePanel";
            timescalePanel.Width = Width;
            timescalePanel.Height = 16;

            // mainPanel
            mainPanel.Location = new Point(120, 416);
            mainPanel.Name = "mainPanel";
            mainPanel.Width = Width - 336;
            mainPanel.Height = 30;

            // milestonesPanel
            milestonesPanel.Location = new Point(120, 437);
            milestonesPanel.Name = "milestonesPanel";
            milestonesPanel.Width = mainPanel.Width;
            milestonesPanel.Height = 200;

            // hScrollBar
            hScrollBar.Name = "hScrollBar";
            hScrollBar.Size = new Size(Width, 16);
            hScrollBar.Maximum = Width;
            hScrollBar.Minimum = 0;
            hScrollBar.SmallChange = 1;
            hScrollBar.LargeChange = 1;
            hScrollBar.Scroll += new ScrollEventHandler(Horizontal_Scroll);

            // vScrollBar
            vScrollBar.Name = "vScrollBar";
            vScrollBar.Size = new Size(16, Height);
            vScrollBar.Maximum = Height;
            vScrollBar.Minimum = 0;
            vScrollBar.SmallChange = 1;
            vScrollBar.LargeChange = 1;
            vScrollBar.Scroll += new ScrollEventHandler(Vertical_Scroll);
        }

        #endregion

        #region Paint

        public void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(Color.White);
            // Forcing this flag on every paint means the measuring and layout blocks below run
            // each time; clearing it further down only affects the rest of this call.
            shouldRecalculateSizes = true;

            #region Recalculate sizes region

            // Full relayout after a fill or range change: both Gantts restart at startDate, the
            // header drawer is rebuilt for the current range, scrolling returns to the origin, and
            // the rows are packed again. The bars get 35 pixels per row; rows is one past the
            // highest row, so tasks in rows 1 and 2 give rows = 3 and a height of 70.
            if (shouldRecalcultateRows)
            {
                shouldRecalcultateRows = false;

                mainPanel.mGantt.mStart = mainPanel.mGantt.mDate = startDate;
                mainPanel.mGantt.mDrawBack.SetDate(startDate);
                milestonesPanel.mGantt.mStart = milestonesPanel.mGantt.mDate = startDate;
                milestonesPanel.mGantt.mDrawBack.SetDate(startDate);
                timescalePanel.mDraw = new DrawHeader(View, mTimescale, startDate, startDate, finishDate, mFile.DatePattern, timescalePanel,
                                                         -1f);

                hScrollBar.Value = 0;
                vScrollBar.Value = 0;

                hScrollBar.Width = Width;
                vScrollBar.Height = Height;

                CalculateRows();
                mainPanel.Height = (rows - 1) * 35;
            }
            if (shouldRecalculateSizes)
            {
                // The label is measured exactly as it is drawn, localized word, line break,
                // formatted date, so the side columns fit the text.
                SizeF sstart = e.Graphics.MeasureString(AlveTra.Global.app.Lang.ValueForKey("kTaskFieldColumn_Start") + "\r\n" + startDate.ToString(dateFormat), dateFont);
                SizeF sfinish = e.Graphics.MeasureString(AlveTra.Global.app.Lang.ValueForKey("kTaskFieldColumn_Finish") + "\r\n" + finishDate.ToString(dateFormat), dateFont);
                StartDateStringWidth = (int)Math.Ceiling(sstart.Width);
                FinishDateStringWidth = (int)Math.Ceiling(sfinish.Width);
                StartDateStringHeight = (int)Math.Ceiling(sstart.Height);
                FinishDateStringHeight = (int)Math.Ceiling(sfinish.Height);
            }
            // Order matters here: milestone sizes feed the height, the available width feeds the
            // timescale fit, and the fitted projectWidth feeds ComputeProjectWidth. The bar area
            // gets the control width minus both paddings, a 10 pixel gap and both labels; with a
            // width of 800, paddings of 20 and labels of 60 and 70 that leaves 620. A control
            // narrower than this minimum leaves 0 instead of a negative width.
            if (shouldRecalculateSizes || isResizing)
            {
                leftPadding = rightPadding = 20;
                ComputeTasksSize(e);
                ComputeProjectHeight();
                int minimumWidth = leftPadding + rightPadding + 10 + StartDateStringWidth + FinishDateStringWidth;
                int availableWidth = (Width < minimumWidth) ? minimumWidth : Width;
                availableWidth -= (leftPadding + rightPadding + 10 + StartDateStringWidth + FinishDateStringWidth);
                projectWidth = availableWidth;
                if (isEntireProject) SetTimescaleEntireProject(availableWidth);
                else SetTimescaleZoom(availableWidth);
                mainPanel.Width = projectWidth;
                timescalePanel.Width = projectWidth;
                ComputeProjectWidth();
            }
            #endregion

            // Centres the timeline vertically when it fits; when it is taller than the control the
            // offset is clamped to 0, and the vertical scrollbar takes over. For a height of 400
            // and projectHeight 300 the offset is 50.
            int Yoffset = (Height - (projectHeight)) / 2;
            if (Yoffset < 0)
                Yoffset = 0;
            // The bars begin after the left padding, a 5 pixel gap and the start label column;
            // ComputeProjectWidth has already added any extra padding, so that padding shifts the
            // bars right.
            int Xoffset = leftPadding + 5 + StartDateStringWidth;
            int verticalOffset = -vScrollBar.Value;
            int horizontalOffset = -hScrollBar.Value;

            // Header on top, bars directly under it, milestones directly under the bars, all three
            // shifted by the negated scroll values.
            timescalePanel.Location = new Point(Xoffset + horizontalOffset, Yoffset + verticalOffset);
            mainPanel.Location = new Point(Xoffset + horizontalOffset, timescalePanel.Location.Y + timescalePanel.Height);
            milestonesPanel.Location = new Point(Xoffset + horizontalOffset, mainPanel.Location.Y + mainPanel.Height);

            if (shouldRecalculateSizes || isResizing)
            {
                isResizing = false;
                shouldRecalculateSizes = false;
            }

            // Runs again on every paint, even when the layout block already ran, refreshing label
            // sizes and the origins of milestones that were never dragged.
            ComputeTasksSize(e);

            // The start label sits at the left padding, its top level with the bars.
            Point dateStartPoint = new Point(leftPadding + horizontalOffset, mainPanel.Location.Y);
            Size dateStartSize = new Size(StartDateStringWidth, StartDateStringHeight);
            Rectangle dateStartRectangle = new Rectangle(dateStartPoint, dateStartSize);

            // Start date label
            e.Graphics.DrawString(AlveTra.Global.app.Lang.ValueForKey("kTaskFieldColumn_Start") + "\r\n" +
                startDate.ToString(dateFormat), dateFont, dateBrush, dateStartRectangle, dateStringFormat);

            // The finish label starts 5 pixels right of the bar area's right edge.
            Point dateFinishPoint = new Point(Xoffset + 5 + mainPanel.Width + horizontalOffset, mainPanel.Location.Y);
            Size dateFinishSize = new Size(FinishDateStringWidth, FinishDateStringHeight);
            Rectangle dateFinishRectangle = new Rectangle(dateFinishPoint, dateFinishSize);

            // Finish date label
            e.Graphics.DrawString(AlveTra.Global.app.Lang.ValueForKey("kTaskFieldColumn_Finish") + "\r\n" +
                finishDate.ToString(dateFormat), dateFont, dateBrush, dateFinishRectangle, null);

            // Draw main panel
            if ((finishDate - startDate).Ticks != 0)
            {
                ((DrawHeader)timescalePanel.mDraw).mDrawPoint.X = timescalePanel.Location.X;
                ((DrawHeader)timescalePanel.mDraw).mDrawPoint.Y = timescalePanel.Location.Y;
                // The header is drawn only for a non-empty range, clipped to its own rectangle.
                e.Graphics.Clip = new Rectangle(timescalePanel.Location.X, timescalePanel.Location.Y, timescalePanel.Width, timescalePanel.Height);
                e.Graphics.ClipBounds = new Rectangle(timescalePanel.Location.X, timescalePanel.Location.Y, timescalePanel.Width, timescalePanel.Height);
                timescalePanel.mDraw.Draw(e.Graphics, timescalePanel.DrawNW);

                // Paints a white 2 pixel line just above the header and a white block 100 pixels
                // wide to its right, over anything the header drew there.
                Pen pen = new Pen(Color.White);
                pen.Width = 2;
                Brush rightBrush = new Brush();
                rightBrush.Color = Color.White;

                e.Graphics.DrawLine(pen, new Point(timescalePanel.Location.X, timescalePanel.Location.Y - 1),
                                         new Point(timescalePanel.Location.X + timescalePanel.Width, timescalePanel.Location.Y - 1));
                e.Graphics.FillRectangle(rightBrush, new Rectangle(timescalePanel.Location.X + timescalePanel.Width, timescalePanel.Location.Y,
                                                                       100, timescalePanel.Height));
            }

            // Draw main panel area
            mainPanelBorders.X = mainPanel.Location.X - (int)borderPen.Width;
            // The border starts one pen width above and left of the panel and is one pixel larger
            // than the panel.
            mainPanelBorders.Y = mainPanel.Location.Y - (int)borderPen.Width;
            mainPanelBorders.Height = mainPanel.Height + 1;
            mainPanelBorders.Width = mainPanel.Width + 1;
            e.Graphics.DrawRectangle(borderPen, mainPanelBorders);

            // With no tasks, a centred prompt fills the bar area in place of the Gantts.
            if (AllTasks.Count == 0)
            {
                PointF dstPoint = new PointF(mainPanel.Location.X, mainPanel.Location.Y);
                RectangleF dstRect = new RectangleF(dstPoint, new SizeF((float)mainPanel.Width, (float)mainPanel.Height));

                e.Graphics.DrawString(AlveTra.Global.app.Lang.ValueForKey("kTimeline_AddTasksLabel"), addTasksFont,
                    addTasksBrush, dstRect, addTasksStringFormat);
            }
            else
            {
                // The bars are drawn first, then every milestone label is placed, then the
                // milestones are drawn with those positions.
                mainPanel.mGantt.Draw(e.Graphics, mainPanel.mGantt.panelTasks.Height);

                for (int i = 0; i < milestonesInfo.Count; i++)
                {
                    MilestoneInfo info = milestonesInfo[i];
                    // A dragged label is placed from its milestone's anchor (DrawOffset.X +
                    // DrawStart, DrawOffset.Y) minus the stored distance, so it follows the
                    // milestone when the layout moves. With an anchor X of 500 and a stored
                    // distance of 40, x is 460.
                    if (info.Task.TimelineOffset != null)
                    {
                        int x = info.Task.DrawOffset.X + info.Task.DrawStart - info.DistanceOriginOffsetX;
                        // A label pushed past the right limit is pinned so its right edge meets
                        // the control width; one left of the start label column is pinned to that
                        // column's left edge. In both cases the distance is recomputed so the
                        // pinned position carries into the next paint.
                        if (x + info.Width > Width + hScrollBar.Maximum)
                        {
                            info.Task.TimelineOffset = new MPPPoint(Width - info.Width, info.OriginY);
                            info.DistanceOriginOffsetX = info.Task.DrawOffset.X + info.Task.DrawStart - info.Task.TimelineOffset.Value.X;
                            info.OriginX = info.Task.TimelineOffset.Value.X;
                        }
                        else if (x < mainPanel.Location.X - leftPadding - 5 - StartDateStringWidth && !(x + info.Width == Width + hScrollBar.Maximum))
                        {
                            info.Task.TimelineOffset = new MPPPoint(mainPanel.Location.X - leftPadding - 5 - StartDateStringWidth, info.OriginY);
                            info.DistanceOriginOffsetX = info.Task.DrawOffset.X + info.Task.DrawStart - info.Task.TimelineOffset.Value.X;
                            info.OriginX = info.Task.TimelineOffset.Value.X;
                        }

                        x = info.Task.DrawOffset.X + info.Task.DrawStart - info.DistanceOriginOffsetX;
                        int y = info.Task.DrawOffset.Y - info.DistanceOriginOffsetY;
                        info.Task.TimelineOffset = new MPPPoint(x, y);
                        info.OriginX = x;
                        info.OriginY = y;
                    }
                    else
                    {
                        // A label that was never dragged is centred under its milestone and sits
                        // 47 pixels below the task's draw offset.
                        info.OriginX = info.Task.DrawOffset.X + info.Task.DrawStart - info.Width / 2;
                        info.OriginY = info.Task.DrawOffset.Y + 47;
                    }

                    // The struct copy has to be written back, or the new origin is lost.
                    milestonesInfo[i] = info;
                }

                milestonesPanel.mGantt.Draw(e.Graphics, milestonesPanel.mGantt.panelTasks.Height);
            }
        }

        #endregion

        #region Events

        #region Mouse Events

        /// <summary>
        /// The previous selection loses its borders, and the milestone lists go back to UniqueID
        /// order, undoing the move-to-end from that selection; the milestone Gantt's list is
        /// reloaded from them.
        /// </summary>
        public void OnMouseDown(MouseEventArgs e, Point point)
        {
            var needToDraw = false;
            if (previousTask != null)
            {
                needToDraw = true;
                previousTask.DrawBorders = false;
                milestonesInfo.Sort(new MilestoneInfoUIDComparer());
                milestonePanelTasks.Sort(new UIDComparer());
                milestonesPanel.mGantt.AllTasks.Clear();
                milestonesPanel.mGantt.AllTasks.AddRange(milestonePanelTasks);
            }

            moveStartX = point.X;
            moveStartY = point.Y;

            // Passing true lets GetTask arm canMoveTask when the press lands on a milestone label.
            previousTask = GetTask(true, point);
            if (previousTask != null)
            {
                RaiseSelectionChanged(e, new ArrayList());
                needToDraw = true;
                previousTask.DrawBorders = true;

                // The selected milestone is moved to the end of milestonesInfo,
                // milestonePanelTasks and the milestone Gantt's list together, so the three stay
                // aligned by index. OnMouseMove and OnMouseUp act on the last entry, which makes
                // this the one that is dragged.
                if (previousTask.Milestone)
                {
                    int index = -1;
                    foreach (MilestoneInfo mi in milestonesInfo)
                    {
                        index++;
                        if (mi.Task == previousTask) { break; }
                    }

                    if (index != -1)
                    {
                        MilestoneInfo tmp = milestonesInfo[index];
                        milestonesInfo.RemoveAt(index);
                        milestonesInfo.Add(tmp);
                        milestonePanelTasks.RemoveAt(index);
                        milestonePanelTasks.Add(previousTask);
                        milestonesPanel.mGantt.AllTasks.RemoveAt(index);
                        milestonesPanel.mGantt.AllTasks.Add(previousTask);
                    }
                }
            }

            // A right press opens the task menu over a task and the copy-timeline menu elsewhere;
            // any other button repaints only when the selection changed.
            if (e.Button == MouseButtons.Right && previousTask != null)
            {
                Invalidate(true);
                ShowTaskContextMenu?.Invoke();
            }
            else if (e.Button == MouseButtons.Right && previousTask == null)
            {
                Invalidate(true);
                ShowCopyTimelineContextMenu?.Invoke();
            }
            else if (needToDraw)
            {
                Invalidate(true);
            }
        }
        public void OnMouseMove(MouseEventArgs e, Point point)
        {
            // Hovering always updates the tooltip task, whether or not a drag is under way.
            TipTask = GetTask(false, point);

            if (canMoveTask)
            {
                int x = point.X;
                int y = point.Y;

                // Works from the movement since the last event, not since the press, and a move of
                // zero returns early.
                int xChange = x - moveStartX;
                int yChange = y - moveStartY;

                moveStartX = x;
                moveStartY = y;

                if (xChange == 0 && yChange == 0)
                    return;

                shouldRecalculateSizes = true;
                int milestoneIndex = milestonesInfo.Count() - 1;

                if (milestoneIndex < milestonesInfo.Count)
                {
                    MilestoneInfo info = milestonesInfo[milestoneIndex];

                    // The drag clamps the label horizontally to between 0 and the control width
                    // minus the label width, but leaves the vertical move unclamped. With a width
                    // of 800, a label 100 wide at OriginX 650 and a move of +80, the right edge
                    // would be 830, so X becomes 700.
                    if (info.OriginX + info.Width + xChange > Width || info.Width > Width)
                        info.Task.TimelineOffset = new MPPPoint(Width - info.Width, info.OriginY + yChange);
                    else if (info.Width <= Width)
                    {
                        if (info.OriginX + xChange < 0)
                            info.Task.TimelineOffset = new MPPPoint(0, info.OriginY + yChange);
                        else
                            info.Task.TimelineOffset = new MPPPoint(info.OriginX + xChange, info.OriginY + yChange);
                    }
                    else if (yChange != 0)
                        info.Task.TimelineOffset = new MPPPoint(info.OriginX, info.OriginY + yChange);

                    // Stores the distance from the anchor to the new position, which OnPaint uses
                    // to keep the label there on later paints.
                    info.DistanceOriginOffsetX = info.Task.DrawOffset.X + info.Task.DrawStart - info.Task.TimelineOffset.Value.X;
                    info.DistanceOriginOffsetY = info.Task.DrawOffset.Y - info.Task.TimelineOffset.Value.Y;

                    milestonesInfo[milestoneIndex] = info;

                    Invalidate(true);
                }
            }
        }
        public void OnMouseUp(MouseEventArgs e)
        {
            if (canMoveTask)
            {
                // Dropping ends the drag. A label whose top ends above the milestone strip is put
                // back at the default spot under its milestone, and TimelineOffset keeps that
                // spot.
                canMoveTask = false;
                int milestoneIndex = milestonesInfo.Count() - 1;

                MilestoneInfo info = milestonesInfo[milestoneIndex];

                if (info.OriginY - milestonesPanel.Location.Y < 0)
                {
                    shouldRecalculateSizes = true;

                    info.Task.TimelineOffset = new MPPPoint(info.Task.DrawOffset.X + info.Task.DrawStart - info.Width / 2, info.Task.DrawOffset.Y + 47);
                    info.DistanceOriginOffsetX = info.Task.DrawOffset.X + info.Task.DrawStart - info.Task.TimelineOffset.Value.X;
                    info.DistanceOriginOffsetY = info.Task.DrawOffset.Y - info.Task.TimelineOffset.Value.Y;

                    milestonesInfo[milestoneIndex] = info;

                    Invalidate(true);
                }
            }
        }
        protected void OnResize(EventArgs e)
        {
            // The next paint lays out again for the new size; both scrollbars are stretched to the
            // control's edges at once.
            isResizing = true;

            hScrollBar.Width = Width;
            vScrollBar.Height = Height;

            Invalidate(true);
        }

        #region Disposing

        // Have to do this if OnPaint() uses disposable objects rather than creating new
        // ones every single time.
        protected void Dispose(bool disposing)
        {
            // Disposes only the two fonts; the brushes, pen and string formats are dropped by
            // nulling the fields, and the lists are cleared first. Painting uses these fields, so
            // it must not run after this.
            if (disposing)
            {
                // Release the brush and pen resources.
                dateFont?.Dispose();
                dateFont = null;
                mainPanelTasks?.Clear();
                mainPanelTasks = null;
                milestonePanelTasks?.Clear();
                milestonePanelTasks = null;
                borderPen = null;
                addTasksBrush = null;
                addTasksFont?.Dispose();
                addTasksFont = null;
                addTasksStringFormat = null;
                dateBrush = null;
                dateStringFormat = null;
                EntireProjectTimescaleFormats?.Clear();
                EntireProjectTimescaleFormats = null;
                ZoomTimescaleFormats?.Clear();
                ZoomTimescaleFormats = null;
            }
        }


        #endregion

        #endregion

        #endregion





        #region Logic

        #region Computing

        /// <summary>
        /// Compute sizes for start and finish milestones
        /// </summary>
        /// <param name="e"></param>
        void ComputeTasksSize(PaintEventArgs e)
        {
            // Does nothing without tasks. Each label is measured as the name plus a second line
            // holding the start date, centred in dateFont, and its origin comes from the stored
            // drag offset when there is one, or from the default spot under the milestone.
            if (AllTasks.Count == 0)
                return;

            string text;
            string date;
            SizeF sizef;

            for (int i = 0; i < milestonesInfo.Count; i++)
            {
                MilestoneInfo info = milestonesInfo[i];

                text = info.Task.Name;
                date = info.Task.Start.Date.ToString(dateFormat);
                sizef = AlveTra.Common.DrawShape.ScreenTimeline.MeasureMilestoneString(e.Graphics, text, "\r\n" + date, dateFont, addTasksStringFormat);

                info.Width = (int)Math.Ceiling(sizef.Width);
                info.Height = (int)Math.Ceiling(sizef.Height);

                if (info.Task.TimelineOffset == null)
                {
                    info.OriginX = info.Task.DrawOffset.X + info.Task.DrawStart - info.Width / 2;
                    info.OriginY = info.Task.DrawOffset.Y + 47;
                }
                else
                {
                    info.OriginX = info.Task.TimelineOffset.Value.X;
                    info.OriginY = info.Task.TimelineOffset.Value.Y;
                }

                milestonesInfo[i] = info;
            }
        }

        /// <summary>
        /// Compute the projectHeight, vertical scrollbar and timelinePanel vertical positions
        /// </summary>
        void ComputeProjectHeight()
        {
            // Without tasks the height covers only the header and the bars, and the milestone
            // strip and scrollbar keep their old values.
            projectHeight = timescalePanel.Height + mainPanel.Height;

            if (AllTasks.Count == 0)
                return;

            var tasksHeight = 0;
            int height;

            // The strip must reach the lowest label: for each one, its height plus how far its top
            // sits below the milestone's draw offset, less 3. An undragged label 30 high sits 47
            // below, giving 30 + 44 = 74.
            for (int i = 0; i < milestonesInfo.Count; i++)
            {
                MilestoneInfo info = milestonesInfo[i];
                height = info.Height + (info.OriginY - info.Task.DrawOffset.Y - 3);
                if (tasksHeight < height)
                {
                    tasksHeight = height;
                }
            }

            milestonesPanel.Height = tasksHeight;
            projectHeight = timescalePanel.Height + mainPanel.Height + milestonesPanel.Height;

            // The vertical scroll range is how far the project is taller than the control, never
            // negative; a range of 0 hides the bar.
            int verticalBarFormula = projectHeight - Height;
            vScrollBar.Maximum = (verticalBarFormula < 0) ? 0 : verticalBarFormula;

            if (vScrollBar.Maximum == 0)
            {
                vScrollBar.Visible = false;
            }
            else
            {
                vScrollBar.Visible = true;
            }
        }

        /// <summary>
        /// Compute the projectWidth, horizontal scrollbar and the padding
        /// </summary>
        void ComputeProjectWidth()
        {
            // Here the minimum width includes projectWidth, so it is the full width of the
            // laid-out timeline before extra padding.
            if (AllTasks.Count == 0)
                return;

            int vWidth = Width;
            extraLeftPadding = 0;
            extraRightPadding = 0;
            int minimumWidth = leftPadding + rightPadding + 10 + StartDateStringWidth + FinishDateStringWidth + projectWidth;

            if (vWidth < minimumWidth)
            {
                vWidth = minimumWidth;
            }

            for (int i = 0; i < milestonesInfo.Count; i++)
            {
                MilestoneInfo info = milestonesInfo[i];

                // Only in zoom mode, each label centred on its milestone is tested for sticking
                // out past the start or finish label columns, and the largest overflow on each
                // side becomes extra padding. With the anchor 10 pixels into the bars, a label 200
                // wide and a start column of 20 + 5 + 60, left = 85 + 10 - 100 = -5, so 5 pixels
                // are added on the left.
                if (!isEntireProject)
                {
                    int left = leftPadding + 5 + StartDateStringWidth + (
                                    info.Task.DrawOffset.X + info.Task.DrawStart - mainPanel.Location.X - info.Width / 2);

                    if (left < 0)
                    {
                        if (extraLeftPadding < Math.Abs(left))
                        {
                            extraLeftPadding = Math.Abs(left);
                        }
                    }

                    int right = (projectWidth + 5 + rightPadding + FinishDateStringWidth + mainPanel.Location.X) - (
                                    info.Task.DrawOffset.X + info.Task.DrawStart + info.Width / 2);

                    if (right < 0)
                    {
                        if (extraRightPadding < Math.Abs(right))
                        {
                            extraRightPadding = Math.Abs(right);
                        }
                    }
                }
            }

            if (!isEntireProject)
            {
                leftPadding += extraLeftPadding;
                rightPadding += extraRightPadding;
            }

            // The scroll range is the padded width minus the control width, never negative, and
            // the milestone strip spans the whole padded width.
            int horizontalBarFormula = minimumWidth + extraLeftPadding + extraRightPadding - Width;
            milestonesPanel.Width = minimumWidth + extraLeftPadding + extraRightPadding;

            hScrollBar.Maximum = (horizontalBarFormula < 0) ? 0 : horizontalBarFormula;

            if (hScrollBar.Maximum == 0)
            {
                hScrollBar.Visible = false;
            }
            else
            {
                hScrollBar.Visible = true;

                // With both bars visible, each range grows by the thickness of the other bar.
                if (vScrollBar.Visible)
                {
                    vScrollBar.Maximum = vScrollBar.Maximum + hScrollBar.Height;
                    hScrollBar.Maximum = hScrollBar.Maximum + vScrollBar.Width;
                }
            }

            RefreshHorizontalScroll?.Invoke();
        }

        #endregion


        #region Zoom

        /// <summary>
        /// Actions on fill - set options
        /// </summary>
        protected override void SetOptions()
        {
            // Of the flags set here, only timescale, zoom, task information, task notes, printing
            // and refilling are turned on.
            CanCollapse = false;
            CanExpand = false;
            CanIndent = false;
            CanOutdent = false;
            HasTimescale = true;

            HasZoom = true;
            CanInsert = false;
            CanSelectAll = false;
            CanFind = false;
            CanGoTo = false;
            CanFilter = false;
            CanAutoFilter = false;
            CanProgressLines = false;
            HasSort = false;
            CanCopy = false;
            CanExport = false;
            CanViewTaskInformation = true;
            CanChangeTable = false;
            CanPrint = true;
            CanScrollToTask = false;
            CanViewTaskNotes = true;
            HasLayout = false;
            HasGridlines = false;
            CanGroup = false;
            CanFillControlsAgain = true;
            HasSplitter = false;
            CanInsertNewTask = false;
            CanShowTimescaleDialog = false;
        }

        void SetTimescaleZoom(int availableWidth)
        {
            // Zoom mode keeps the timescale picked by ZoomIn or ZoomOut and takes whatever width
            // it produces. Without tasks or with an empty range the bar area just takes the
            // available width.
            projectWidth = availableWidth;
            if (AllTasks.Count == 0 || (finishDate - startDate).Ticks == 0)
                return;

            projectWidth = CalculateEntireProjectWidth();
        }
        /// <summary>
        /// Set timescale to fit entire project in screen bounds
        /// </summary>
        /// <param name="availableWidth"></param>
        void SetTimescaleEntireProject(int availableWidth)
        {
            // When no format fits, the loop ends with the last entry tried still set in
            // mTimescale, and projectWidth equal to the available width.
            projectWidth = availableWidth;
            if (AllTasks.Count == 0 || (finishDate - startDate).Ticks == 0)
                return;

            foreach (var format in EntireProjectTimescaleFormats)
            {
                if (IsTimescaleWithinSpecifiedWidth(availableWidth, format.Type, format.UnitsCount, format.Label))
                { break; }
            }
        }

        /// <summary>
        /// Zoom closer until it is within availableWidth
        /// </summary>
        /// <param name="availableWidth"></param>
        /// <param name="type"></param>
        /// <param name="count"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        bool IsTimescaleWithinSpecifiedWidth(int availableWidth, UnitsTypes type, int count, int id)
        {
            // Both tiers get the same units, count and label, which is what
            // CalculateEntireProjectWidth tests when it passes GetStep a flag for equal tiers.
            mTimescale.BottomTier.Label = id;
            mTimescale.BottomTier.Units = type;
            mTimescale.BottomTier.Count = count;
            mTimescale.MiddleTier.Label = id;
            mTimescale.MiddleTier.Units = type;
            mTimescale.MiddleTier.Count = count;

            int unitCount;
            int unitSize;

            // The number of tick units across the range, rounded up: 45 days at DAY with a count
            // of 2 gives ceil(22.5) = 23.
            unitCount = (int)Math.Ceiling(
                GanttUnit.UnitsDif(startDate, finishDate, type)
                / (double)count);

            unitSize = mFile.DatePattern.GetIDSize(id);

            bool isMinute = false;
            int minuteScale = 1;
            // When a DAY format spans no whole units, the range is shorter than a day. One unit is
            // used, and the Size is later multiplied by how many times the range fits into an
            // hour: 0.25 hours gives a factor of 4, and a range of an hour or more gives 1.
            if (unitCount == 0 && type == UnitsTypes.DAY)
            {
                double totalHours = finishDate.Subtract(startDate).TotalHours;
                minuteScale = Math.Max(1, (int)(1.0 / totalHours));
                isMinute = true;
                unitCount = 1;
            }

            // The natural width is measured at Size 100. If it fits, Size grows by the spare width
            // as a percentage of the width of all units, then shrinks by half-steps until the
            // width is within the limit. For 620 available, 400 natural, 23 units of 20: 220 / 460
            // * 100 = 47, so Size becomes 147; if that measures 630, 10 / 460 * 100 = 2 is halved
            // to 1 and taken off.
            mTimescale.Size = 100;
            projectWidth = CalculateEntireProjectWidth();

            if (availableWidth >= projectWidth)
            {
                int difference = availableWidth - projectWidth;
                int scale = (int)((float)difference / (float)(unitCount * unitSize) * 100F);
                mTimescale.Size += scale;
                if (isMinute) { mTimescale.Size *= minuteScale; }

                do
                {
                    projectWidth = CalculateEntireProjectWidth();
                    if (projectWidth > availableWidth)
                    {
                        difference = projectWidth - availableWidth;
                        scale = (int)((float)difference / (float)(unitCount * unitSize) * 100F);
                        // A computed step of 0 is raised to 1, so each pass still shrinks the Size
                        // by at least 1.
                        if (scale == 0) { scale = 1; }
                        mTimescale.Size -= (int)Math.Ceiling(scale / 2d);
                    }
                } while (projectWidth > availableWidth);
                return true;
            }
            else
            {
                projectWidth = availableWidth;
                return false;
            }
        }
        int CalculateEntireProjectWidth()
        {
            // GanttUnit.GetStep receives 100, or 90 when the view's range differs from the open
            // file's full project range.
            int minSize = 100;
            bool isRangeSet = (startDate != AlveTra.Global.app.mFile.EarliestStart ||
                 finishDate != AlveTra.Global.app.mFile.ProjectHeader.FinishDate);
            if (isRangeSet) { minSize = 90; }

            float step = GanttUnit.GetStep(mTimescale, mFile.DatePattern, mTimescale.BottomTier.Units, mTimescale.Size,
                mTimescale.BottomTier.Count, mTimescale.BottomTier.Units == mTimescale.MiddleTier.Units &&
                mTimescale.BottomTier.Count == mTimescale.MiddleTier.Count, minSize);

            // The width is x2 - x1 as returned by SetDrawStartFinish on the first task for the
            // view range and step. Every caller returns early when AllTasks is empty, so index 0
            // exists here.
            double x1 = 0.0;
            double x2 = 0.0;
            ((Task)AllTasks[0]).SetDrawStartFinish(out x1, out x2, startDate, finishDate, step, View);

            return (int)(x2 - x1);
        }

        #endregion

        #region Filtering

        void CalculateRows()
        {
            List<Task> timeline = new List<Task>();
            List<Task> allTasks = new List<Task>();
            mainPanelTasks.Clear();

            Dictionary<int, MilestoneInfo> milestoneInfosDictionary = new Dictionary<int, MilestoneInfo>();

            // Drag state survives a relayout only for milestones that were dragged, keyed by
            // UniqueID; Dictionary.Add throws if two dragged milestones share one. All other
            // milestones get fresh entries below.
            foreach (MilestoneInfo item in milestonesInfo)
            {
                if (item.Task.TimelineOffset != null)
                {
                    milestoneInfosDictionary.Add(item.Task.UniqueID, item);
                }
            }

            milestonesInfo.Clear();
            milestonePanelTasks.Clear();

            rows = 1;
            int milestonesCount = 0;
            foreach (Task t in AllTasks)
            {
                // Keeps tasks that overlap the range widened by one day on each side, so a task
                // finishing half a day before the start still appears.
                if ((t.Finish < startDate.AddDays(-1)) || (t.Start > finishDate.AddDays(1)))
                { continue; }

                // Each task starts in row 1; milestones join allTasks but go to the milestone
                // lists instead of the bar list.
                t.TimelineRow = 1;
                allTasks.Add(t);
                if (t.Milestone)
                {
                    milestonesCount++;
                    MilestoneInfo info;
                    bool contains = milestoneInfosDictionary.TryGetValue(t.UniqueID, out info);
                    if (contains)
                    {
                        milestonesInfo.Add(milestoneInfosDictionary[t.UniqueID]);
                    }
                    else
                    {
                        milestonesInfo.Add(new MilestoneInfo { Task = t });
                    }

                    milestonePanelTasks.Add(t);
                    continue;
                }

                mainPanelTasks.Add(t);
            }

            milestoneInfosDictionary.Clear();

            // Sorted by start day, with UniqueID breaking ties, so the packing below is
            // repeatable.
            allTasks.Sort(CompareDateTasks);
            milestonePanelTasks.Sort(new UIDComparer());
            milestonesInfo.Sort(new MilestoneInfoUIDComparer());

            // Greedy row packing. For each placed bar o that overlaps t by date, t goes below o's
            // row. For one that does not, the most recently placed bar in o's row decides: if t
            // clears it too, t takes that row and the scan stops. Bars touching on a day do not
            // overlap. For A days 1–5 in row 1 and B days 3–6 in row 2, C days 5–8 clears A and
            // lands in row 1. Milestones are skipped and stay in row 1.
            foreach (Task t in allTasks)
            {
                foreach (Task o in timeline)
                {
                    if (t.Milestone || o.Milestone)
                    { continue; }

                    if (t.Finish.Date > o.Start.Date && t.Start.Date < o.Finish.Date)
                    {
                        if (o.TimelineRow >= t.TimelineRow)
                            t.TimelineRow = o.TimelineRow + 1;

                        continue;
                    }

                    bool shouldContinue = true;
                    foreach (Task o2 in Enumerable.Reverse(timeline))
                    {
                        if (o2.Milestone)
                        { continue; }

                        if (o.TimelineRow == o2.TimelineRow)
                        {
                            if (t.Finish.Date > o2.Start.Date && t.Start.Date < o2.Finish.Date)
                            {
                                if (o2.TimelineRow >= t.TimelineRow)
                                    t.TimelineRow = o2.TimelineRow + 1;
                            }
                            else
                            {
                                t.TimelineRow = o2.TimelineRow;
                                shouldContinue = false;
                            }
                            break;
                        }
                    }
                    if (!shouldContinue)
                    { break; }
                }
                timeline.Add(t);
                if (t.TimelineRow > rows) rows = t.TimelineRow;
            }
            // Makes rows one past the highest row used; OnPaint multiplies rows - 1 by the row
            // height.
            rows++;
        }
        static int CompareDateTasks(Task x, Task y)
        {
            int result = x.Start.Date.CompareTo(y.Start.Date);
            if(result == 0) return x.UniqueID.CompareTo(y.UniqueID);
            return result;
        }

        #endregion










        /// <summary>
        /// Binds the screen to the application's open file and to its view before a fill: the
        /// view's timescale, the file's default date format, and a Gantt for the task bars and one
        /// for the milestones, over the screen's tasks. The rows are laid out again at the next
        /// paint.
        /// </summary>
        void Init()
        {
            mFile = AlveTra.Global.app.mFile;
            // Without an open file or a view nothing is rebound, and the previous Gantts and flags
            // stay as they were.
            if (mFile == null || View == null)
                return;
            mTimescale = View.Timescale;
            dateFormat = ((DateFormat)mFile.OptionsViewDate.Patterns[mFile.OptionsViewDate.Default]).ToString();
            mainPanel.mGantt = new Gantt(mFile, View, mainPanel, AllTasks, this);
            milestonesPanel.mGantt = new Gantt(mFile, View, milestonesPanel, AllTasks, this);
            shouldRecalcultateRows = true;
        }

        public override void Fill(MPPFile mFile, string ViewName)
        {
            // Init reads the application's global file, not the mFile argument, and runs before
            // the null check.
            Init();

            if (mFile == null)
            { return; }

            base.Fill(mFile, ViewName);
            // The view gets its own copy of the task list; ArrayList.Clone copies the list but not
            // the tasks in it.
            View.AllTasks = (ArrayList)AllTasks.Clone();

            SetOptions();
            Invalidate(true);
        }

        public override void RefreshScreen(bool newItems, bool preserveFocus = false)
        {
            // Clears Filled and refills from the current file and view name.
            Filled = false;
            Fill(mFile, (string)View.Name);
        }


        /// <summary>
        /// Ask for a zoom action
        /// </summary>
        /// <returns></returns>
        public override void ShowZoom()
        {
            // The dialog gets the timescale, the date pattern, the open file's full project range
            // and the header's client width.
            int? ok = ShowZoomDialog?.Invoke(mTimescale, mFile.DatePattern, new ArrayList(),
                mFile.EarliestStart, mFile.ProjectHeader.FinishDate, timescalePanel.ClientSize.Width, false);

            // A null result, when no delegate is wired, also compares unequal to int.MinValue and
            // takes this branch. After the dialog the screen returns to fit-to-width mode and
            // refills.
            if (ok != int.MinValue)
            {
                isEntireProject = true;
                SetLowerTimescale(true);
                Fill(mFile, (string)View.Name);
            }
        }
        protected override bool ZoomInState()
        {
            return true;
        }
        protected override bool ZoomOutState()
        {
            return true;
        }

        public override void ZoomIn()
        {
            // Size goes back to 100 so the new format is drawn at its natural scale.
            mTimescale.Size = 100;
            TimescaleFormat closest = ZoomTimescaleFormats[0];
            // Walks the zoom-in formats from finest upward and keeps the last one before the first
            // format that GanttUnit.Compare rejects against the current middle tier, or that
            // equals it. If the first eligible format already stops the walk, the table's first
            // entry stays.
            foreach (TimescaleFormat format in ZoomTimescaleFormats)
            {
                if (format.Status != TimescaleStatus.ZoomIn && format.Status != TimescaleStatus.ZoomInOut)
                { continue; }

                if (!GanttUnit.Compare(format.Type, format.UnitsCount, mTimescale.MiddleTier.Units, mTimescale.MiddleTier.Count) ||
                            (format.Type == mTimescale.MiddleTier.Units && format.UnitsCount == mTimescale.MiddleTier.Count))
                {
                    break;
                }
                // else
                closest = format;
            }

            mTimescale.BottomTier.Label = closest.Label;
            mTimescale.BottomTier.Units = closest.Type;
            mTimescale.BottomTier.Count = closest.UnitsCount;
            mTimescale.MiddleTier.Label = closest.Label;
            mTimescale.MiddleTier.Units = closest.Type;
            mTimescale.MiddleTier.Count = closest.UnitsCount;

            // Leaves fit-to-width mode, so the next layout keeps this format through
            // SetTimescaleZoom.
            isEntireProject = false;
            SetLowerTimescale(true);
            ZoomIndex = -1;

            Fill(mFile, (string)View.Name);
        }
        public override void ZoomOut()
        {
            mTimescale.Size = 100;
            TimescaleFormat closest = ZoomTimescaleFormats[0];

            // Takes each zoom-out format in turn and stops on the first that GanttUnit.Compare
            // rejects against the current middle tier, so that format is used; if none is
            // rejected, the last eligible entry is used.
            foreach (TimescaleFormat format in ZoomTimescaleFormats)
            {
                if (format.Status != TimescaleStatus.ZoomOut && format.Status != TimescaleStatus.ZoomInOut)
                { continue; }

                closest = format;

                if (!GanttUnit.Compare(format.Type, format.UnitsCount, mTimescale.MiddleTier.Units, mTimescale.MiddleTier.Count))
                {
                    break;
                }
            }

            mTimescale.BottomTier.Label = closest.Label;
            mTimescale.BottomTier.Units = closest.Type;
            mTimescale.BottomTier.Count = closest.UnitsCount;
            mTimescale.MiddleTier.Label = closest.Label;
            mTimescale.MiddleTier.Units = closest.Type;
            mTimescale.MiddleTier.Count = closest.UnitsCount;

            isEntireProject = false;
            SetLowerTimescale(true);
            ZoomIndex = -1;

            Fill(mFile, (string)View.Name);
        }
        private Color GetColor(int c)
        {
            // Builds an opaque colour that takes red from the lowest byte, green from the next and
            // blue from the third: 0x0000FF gives pure red, 0xFF0000 pure blue.
            return Color.FromArgb(255, c & 0xff, (c & 0xff00) >> 8, (c & 0xff0000) >> 16);
        }

        #endregion

        #region Task formatting

        public override void GetTextStyle(ref TextStyleEx _style)
        {
            // Leaves the style null when no task is selected.
            _style = GetSelectedTask()?.GetTextStyle(View, 65535);
        }
        public override void UpdateTextStyle(TextStyleFields field, object value)
        {
            // Changes a single field of the selected task's style and writes the whole style back.
            // The value must already have the type each case casts to (bool, string, float or
            // int), or the cast throws. An unknown field leaves the style unchanged but still
            // writes it back and marks the file changed.
            Task task = GetSelectedTask();
            if (task != null)
            {
                TextStyleEx rc = task.GetTextStyle(View, 65535);
                switch (field)
                {
                    case TextStyleFields._bold:
                        rc.Bold = (bool)value;
                        break;
                    case TextStyleFields._italic:
                        rc.Italic = (bool)value;
                        break;
                    case TextStyleFields._underline:
                        rc.Underline = (bool)value;
                        break;
                    case TextStyleFields._strike:
                        rc.Strike = (bool)value;
                        break;
                    case TextStyleFields._fontname:
                        rc.FontName = (string)value;
                        break;
                    case TextStyleFields._fontsize:
                        rc.FontSize = (float)value;
                        break;
                    case TextStyleFields._fontcolor:
                        rc.color = (int)value;
                        // The colour is converted through GetColor and stored as ARGB, so 0x0000FF
                        // is stored as opaque red, 0xFFFF0000.
                        rc.color = GetColor(rc.color).ToArgb();
                        break;
                    case TextStyleFields._backcolor:
                        {
                            rc.backColor = (int)value;
                            int x = rc.backColor;
                            rc.backColor = GetColor(x).ToArgb();
                            break;
                        }
                    case TextStyleFields._backpattern:
                        rc.backPattern = (int)value;
                        break;
                    case TextStyleFields._microsoft:
                        rc.colorRGB = (bool)value;
                        break;
                    default:
                        break;
                }

                task.SetTextStyle(View, rc, 65535);
                Invalidate(true);
                AlveTra.Global.app.changesWereMade = true;
            }
        }
        public override void ClearFormatting()
        {
            Task task = GetSelectedTask();
            if (task != null)
            {
                // Works on the selected task only; without a selection nothing changes and the
                // file is not marked changed.
                task.ClearFormatting(View, 65535);
                Invalidate(true);
                AlveTra.Global.app.changesWereMade = true;
            }
        }
        #endregion







        #region Extra methods
        /// <summary>
        /// Handle horizontal scroll
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Horizontal_Scroll(object sender, ScrollEventArgs e)
        {
            // The new value becomes the negative X offset of the panels at the next paint.
            hScrollBar.Value = e.NewValue;
            Invalidate(true);
        }
        /// <summary>
        /// Handle vertical scroll
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Vertical_Scroll(object sender, ScrollEventArgs e)
        {
            vScrollBar.Value = e.NewValue;
            Invalidate(true);
        }
        /// <summary>
        /// Get task that is drawn at given coordinates or null if there's none
        /// </summary>
        /// <returns></returns>
        public Task GetTask(bool onMouseDown = false, Point point = new Point())
        {
            // Returns null without an open file. The milestone pass checks every milestone, so
            // when several match, the last one in the list wins, which after OnMouseDown is the
            // selected one.
            Task task = null;
            if (mFile != null)
            {
                Point location = point;
                Cursor = Cursors.Default;
                foreach (MilestoneInfo mi in milestonesInfo)
                {
                    Task t = mi.Task;
                    // A hit on the label rectangle, edges included, can arm dragging; a hit on the
                    // 14 by 7 pixel box at the milestone's anchor selects the milestone without
                    // arming a drag.
                    if (mi.OriginX <= location.X && mi.OriginX + mi.Width >= location.X &&
                    mi.OriginY <= location.Y && mi.OriginY + mi.Height >= location.Y)
                    {
                        if (onMouseDown)
                        {
                            canMoveTask = true;
                        }
                        task = t;
                    }
                    if (t.DrawOffset.X + t.DrawStart - 7 <= location.X && t.DrawOffset.X + t.DrawStart + 7 >= location.X &&
                    t.DrawOffset.Y <= location.Y && t.DrawOffset.Y + 7 >= location.Y)
                    {
                        task = t;
                    }
                }
                if (task != null)
                {
                    return task;
                }

                // Bars are tested only when no milestone matched, and the first bar whose drawn
                // rectangle contains the point is returned.
                foreach (Task t in mainPanelTasks)
                {
                    if (location.X >= t.DrawStart + t.DrawOffset.X && location.X <= t.DrawFinish + t.DrawOffset.X &&
                    location.Y >= t.DrawOffset.Y && location.Y <= t.DrawHeight + t.DrawOffset.Y)
                    {
                        return t;
                    }
                }
            }
            return task;
        }
        /// <summary>
        /// Get selected task(if there is one)
        /// </summary>
        /// <returns></returns>
        public Task GetSelectedTask()
        {
            return previousTask;
        }
        /// <summary>
        /// Returns some style if all of them are the same or DefaultTaskStyle if there are more than one style
        /// </summary>
        /// <returns></returns>
        public TextStyle GetCommonTaskStyle()
        {
            // Each task's style is compared with the first one's; one difference returns
            // defaultTaskStyle. With no tasks a default TextStyle is returned.
            if (AllTasks.Count > 0)
            {
                TextStyleEx commoneStyle = ((Task)AllTasks[0]).GetTextStyle(View, 65535);
                foreach (Task t in AllTasks)
                {
                    if (!commoneStyle.Equals(t.GetTextStyle(View, 65535)))
                    {
                        return defaultTaskStyle;
                    }
                }
                return new TextStyle(commoneStyle.FontName, commoneStyle.FontSize,
                    commoneStyle.color, commoneStyle.backColor, commoneStyle.darkBackColor, commoneStyle.Bold, commoneStyle.Italic, commoneStyle.Underline);
            }
            return new TextStyle();
        }
        private bool IsInsideContainer(Control container, Point pointerLocation)
        {
            // Points on the container's edges count as inside.
            if (!(container.Location.X > pointerLocation.X || container.Location.X + container.Width < pointerLocation.X
                || container.Location.Y > pointerLocation.Y || container.Location.Y + container.Height < pointerLocation.Y))
                return true;
            // else
            return false;
        }

        #region Event handlers

        public void MainPanel_MouseMove(object sender, MouseEventArgs e, Point point)
        {
            TipTask = GetTask(false, point);
        }

        public void MainPanel_DoubleClick(object sender, MouseEventArgs e, Point point)
        {
            Task task = GetTask(false, point);

            if (task != null)
            {
                // Recurring tasks open the recurring-task dialog only when they also carry a
                // RecurringTask; all others open the plain task information.
                if (task.Recurring == null || !(bool)task.Recurring || task.RecurringTask == null)
                {
                    ShowTaskInfo?.Invoke(task);
                }
                else
                {
                    ShowRecurringTaskInfo?.Invoke(task, true);
                }
            }
            else if (IsInsideContainer(mainPanel, point))
            {
                // A double click on empty bar area flags a row rebuild before the add-tasks dialog
                // opens, so any tasks added get rows at the next paint.
                shouldRecalcultateRows = true;
                ShowAddTasksDialog?.Invoke();
            }
        }

        private void ContextMenu_Popup(object sender, EventArgs e)
        {
            bool taskNotNull = (TipTask != null);
        }

        #endregion

        public void RemoveTask()
        {
            // Acts on the hovered task (TipTask), not on the selected one; the task looked up by
            // ID in the file is what leaves the screen's list, and the refill then rebuilds the
            // rows.
            if (TipTask == null)
                return;

            canMoveTask = false;
            AllTasks.Remove(mFile.GetTaskById(TipTask.ID));
            shouldRecalcultateRows = true;
            Fill(mFile, (string)View.Name);
        }
        public override void TaskInformation()
        {
            if (TipTask == null)
                return;

            // Also uses the hovered task, with the same recurring test as the double click.
            if (TipTask.Recurring == null || !(bool)TipTask.Recurring || TipTask.RecurringTask == null)
            {
                ShowTaskInfo?.Invoke(TipTask);
            }
            else
            {
                ShowRecurringTaskInfo?.Invoke(TipTask, true);
            }
        }
        public override void TaskNotes()
        {
            if (TipTask == null)
                return;

            ShowTaskNotes?.Invoke(TipTask);
        }

        public override void SetDateRange()
        {

            // A new range needs new rows, because CalculateRows picks its tasks by the view dates.
            shouldRecalcultateRows = true;
            Fill(mFile, View.Name);
        }

        #endregion

        #region IPrintable

        #region Printing


        public override bool HasPrintData()
        {
            return AllTasks.Count > 0;
        }


        public override void PrintStart(object sender, PrintEventArgs e)
        {
            base.PrintStart(sender, e);

            // Nothing is printed without tasks. Otherwise fixed heights are reserved for the
            // legend, header and footer.
            if (AllTasks.Count == 0)
            {
                e.Cancel = true;
                return;
            }
            PrintData.LegendHeight = 130;
            PrintData.HeaderHeight = 30;
            PrintData.FooterHeight = 30;
        }



        public override void Print(object sender, PrintPageEventArgs e)
        {
			bool keepLooking;
			// Each pass clears the page graphics, starts a new page in PrintData and frames it.
			// With a SomePages range the pass repeats while the page count is still below
			// FromPage, so only the last page started here stays on the sheet, and output stops
			// once ToPage is reached.
			do 
			{
				e.Graphics.Clear(Color.White);
				PrintData.PrintDirection = PrintUtility.PrintDirection.Horizontal;
				PrintData.StartNewPage(e, out RectangleF r);

				e.Graphics.DrawRectangle(Pens.Black, r.Left, r.Top, r.Width - 1, r.Height - 1);
				if (e.PageSettings.PrinterSettings.PrintRange == AlveTra.PrintRange.SomePages && PrintData.TotalPages >= e.PageSettings.PrinterSettings.ToPage)
					e.HasMorePages =  false;

				keepLooking = e.PageSettings.PrinterSettings.PrintRange == AlveTra.PrintRange.SomePages && PrintData.TotalPages < e.PageSettings.PrinterSettings.FromPage;
			}while (keepLooking);
			// When a run of pages ends, one copy is counted off; while copies remain, printing
			// restarts from PrintStart for the next copy.
			if (!e.HasMorePages)
			{
				AditionalPrintData.Copies--;
				if (AditionalPrintData.Copies > 0)
				{
					e.HasMorePages = true;
					PrintStart(sender, new PrintEventArgs());
				}
			}
		}


        public void Print(Graphics g, DateTime startDate, DateTime endDate, PointF startPoint, float width, float height,
            int zoom, int pageIndex)
        {
            try
            {
                // Page geometry comes from the precomputed page list. The start label is drawn
                // only on the first page and the finish label only on the last column of the first
                // row.
                PageInfoTimeline timelinePageInfo = (PageInfoTimeline)TimelinePrintComputations.PagesInfo[pageIndex];
                if (pageIndex == 0)
                {
                    #region printing start text
                    // The start label uses the startDate argument, while the container below is
                    // drawn from the screen's own startDate.
                    PointF dateStartPoint = new PointF(startPoint.X + extraLeftPadding, startPoint.Y + timescalePanel.Height);
                    SizeF dateStartSize = new SizeF(StartDateStringWidth, StartDateStringHeight);
                    RectangleF dateStartRectangle = new RectangleF(dateStartPoint, dateStartSize);

                    // Start date label
                    g.DrawString(AlveTra.Global.app.Lang.ValueForKey("kTaskFieldColumn_Start") + "\r\n" +
                        startDate.ToString(dateFormat), dateFont, dateBrush, dateStartRectangle, dateStringFormat);
                    #endregion
                }

                PDrawContainer(g, startPoint, timelinePageInfo.ContainerWidth, timelinePageInfo.ContainerHeight, this.startDate, timelinePageInfo.RowIndex,
                    timelinePageInfo.ColumnIndex, width, height);

                if (timelinePageInfo.RowIndex == 0 && timelinePageInfo.ColumnIndex == TimelinePrintComputations.NumberOfColumns - 1)
                {
                    #region printing finish text
                    // The finish label sits 10 pixels past the container width given for this
                    // page.
                    PointF dateFinishPoint = new PointF(startPoint.X + timelinePageInfo.ContainerWidth + 10, startPoint.Y + timescalePanel.Height);
                    SizeF dateFinishSize = new SizeF(FinishDateStringWidth, FinishDateStringHeight);
                    RectangleF dateFinishRectangle = new RectangleF(dateFinishPoint, dateFinishSize);

                    // Finish date label
                    g.DrawString(AlveTra.Global.app.Lang.ValueForKey("kTaskFieldColumn_Finish") + "\r\n" +
                        finishDate.ToString(dateFormat), dateFont, dateBrush, dateFinishRectangle, null);
                    #endregion
                }

            }
            catch (Exception)
            {
            }
        }

        public override void PrintLegend(PrintPageEventArgs e, RectangleF Where)
        {
			PrintUtility.DrawNetworkLegend(e.Graphics, Where, View, AlveTra.Global.HPPMode);
        }

        public override void PrintLegendPage(object sender, PrintPageEventArgs e)
        {
            Rectangle rect = new Rectangle(
                           e.MarginBounds.Left,
                           e.MarginBounds.Bottom - PrintData.FooterHeight - PrintData.LegendHeight,
                           e.MarginBounds.Width,
                           (float)PrintData.LegendHeight);

            PrintUtility.DrawNetworkLegend(e.Graphics, (RectangleF)rect, View, AlveTra.Global.HPPMode);
        }

        public override void PrintEnd(object sender, PrintEventArgs e)
        {
            base.PrintEnd(sender, e);
        }

        private void PDrawContainer(Graphics g, PointF startPoint, float width, float height, DateTime _startDate, int pageRow, int pageColumn,
            float pageWidth, float pageHeight)
        {
            Point origin = new Point(100, 100);

            PointF zero = new PointF(startPoint.X + 1, startPoint.Y);
            // Shifts the drawing origin left by one page width per column and up by one page
            // height per row, so each page shows its own slice, with the start label column added
            // back. With pages 700 wide, column 1 and a label of 60, X moves left by 700 - 60 - 5
            // = 635.
            startPoint.X = startPoint.X - ((pageColumn * (pageWidth)) - StartDateStringWidth - 5 - extraLeftPadding);
            startPoint.Y = startPoint.Y - ((pageRow * (pageHeight)));

            g.Clip = new Rectangle(0, 0, 0, 0);
            milestonesPanel.mGantt.Print(g, new PointF(startPoint.X, startPoint.Y + mainPanel.Height + timescalePanel.Height), new SizeF(milestonesPanel.Size.Width, (float)milestonesPanel.Size.Height),
                origin, milestonesPanel.mGantt.mStart, -1);

            // Dragged labels get their TimelineOffset rebuilt from each milestone's anchor and
            // stored distance, as in OnPaint, but without the edge pinning.
            for (int i = 0; i < milestonesInfo.Count; i++)
            {
                MilestoneInfo info = milestonesInfo[i];
                if (info.Task.TimelineOffset != null)
                {
                    int x = info.Task.DrawOffset.X + info.Task.DrawStart - info.DistanceOriginOffsetX;
                    int y = info.Task.DrawOffset.Y - info.DistanceOriginOffsetY;
                    info.Task.TimelineOffset = new MPPPoint(x, y);
                    milestonesInfo[i] = info;
                }
            }

            // Clips to this page; on the last column of the first row the clip bounds take the
            // container width instead.
            g.Clip = new Rectangle(new Point((int)zero.X, (int)zero.Y), new Size((int)(pageWidth - 1), (int)pageHeight));
            if (pageColumn == TimelinePrintComputations.NumberOfColumns - 1 && pageRow == 0)
            {
                g.ClipBounds = new Rectangle(new Point((int)zero.X, (int)zero.Y), new Size((int)width, (int)pageHeight));
            }

            mainPanel.mGantt.Print(g, startPoint, new SizeF(mainPanel.Width, (float)(mainPanel.Height + timescalePanel.Height)),
                origin, _startDate, -1);

            g.DrawRectangle(borderPen, new Rectangle(startPoint.X, startPoint.Y + timescalePanel.Height, (float)mainPanel.Width, (float)mainPanel.Height));

            milestonesPanel.mGantt.Print(g, new PointF(startPoint.X, startPoint.Y + mainPanel.Height + timescalePanel.Height), new SizeF(milestonesPanel.Size.Width, (float)milestonesPanel.Size.Height),
                origin, milestonesPanel.mGantt.mStart, -1);
        }


        #endregion

        #region IPrintable implementation

        private TimelinePrintComputations _TimelinePrintComputations = null;
        public TimelinePrintComputations TimelinePrintComputations
        {
            // Built on first read from the printable area of the default page settings and from
            // the range chosen by the file's page-setup type: the file's full project range, or
            // the page-setup date range. Every page count and page lookup goes through this
            // property, so reading any of them triggers the computation.
            get
            {
                if (_TimelinePrintComputations == null)
                {
                    SizeF UsefulAreaOfThePage=PrintEngine.GetUsefulAreaOfThePage(base.PageSettings.GetPrinterSettings().DefaultPageSettings).Size;
                    PrintStart(this, ref UsefulAreaOfThePage);
                    DateTime entireProjStartDate = (mFile.PageSetupTimescaleType == PageSetupTimescaleType.EntireProject) ?
                        mFile.EarliestStart : mFile.PageSetupTimescaleDateRangeStart;

                    DateTime entireProjFinishDate = (mFile.PageSetupTimescaleType == PageSetupTimescaleType.EntireProject) ?
                        mFile.ProjectHeader.FinishDate : mFile.PageSetupTimescaleDateRangeFinish;
                    _TimelinePrintComputations = new TimelinePrintComputations(this, UsefulAreaOfThePage, entireProjStartDate, entireProjFinishDate);
                    _TimelinePrintComputations.Compute();
                }
                return _TimelinePrintComputations;
            }
            set
            {
                // A replaced computation is disposed before the new one is stored.
                if (_TimelinePrintComputations != null) _TimelinePrintComputations.Dispose();
                _TimelinePrintComputations = value;
            }
        }

        void IPrintable.PrintStart(RectangleF UsefullPageSize)
        {
            // Drops any cached page computation, so the next read of TimelinePrintComputations
            // rebuilds it for this job.
            ResetPagesCounters();
            Bitmap b = new Bitmap(1, 1);
            Graphics g = AlveTra.PseudoDrawing.Measurement.Graphics;
            g.Dispose();
            b.Dispose();
        }

        void IPrintable.PrintEnd()
        {
            ResetPagesCounters();
        }

        public int NumberOfColumns { get { return TimelinePrintComputations.NumberOfColumns; } }

        /// <summary>
        /// Return true if there are any task in the timeline
        /// </summary>
        public bool HasDataToPrint
        {
            get { return AllTasks.Count > 0; }
        }

        /// <summary>
        /// number of rows in the document
        /// </summary>
        public int NumberOfRows { get { return TimelinePrintComputations.NumberOfRows; } }

        /// <summary>
        /// Reset the internal page counter and any other internal counter
        /// </summary>
        public void ResetPagesCounters()
        {
            // Disposing and clearing the cache makes the next read of TimelinePrintComputations
            // compute the pages again.
            if (_TimelinePrintComputations != null) _TimelinePrintComputations.Dispose();
            _TimelinePrintComputations = null;
        }

        #endregion


        #region IPrintable explicit implementation

        string IPrintable.Name { get { return mFile.ProjectHeader.ProjectTab; } }
       

        void IPrintable.PrintPage(PrintPageEventArgs e, int index)
        {
            // The shared page printing runs first, then the timeline computation draws its own
            // content for this page index.
            PrintPage(this, ref e, this, index);
            TimelinePrintComputations.PrintPage(e, index);
        }

        /// <summary>
        /// Return if the specified apage is empty (i.e. must not be printed)
        /// </summary>
        /// <param name="index">The index of the page to test</param>
        public bool IsPageBlank(int index)
        {
            // The index must be a valid position in PagesInfo, whose entries are cast to
            // PageInfoTimeline.
            return ((PageInfoTimeline)TimelinePrintComputations.PagesInfo[index]).IsBlank;
        }
        /// <summary>
        /// Force the page at index to be blank
        /// </summary>
        /// <param name="index">page index</param>
        public void SetPageIsBlank(int index)
        {
            ((PageInfoTimeline)TimelinePrintComputations.PagesInfo[index]).IsBlank = true;
        }

        /// <summary>
        /// Get the printer settings associated with this object
        /// </summary>
        PageSettings IPrintable.PageSettings { get { return base.PageSettings.GetPrinterSettings().DefaultPageSettings; } }
       

        public int NumberOfPages { get { return TimelinePrintComputations.NumberOfPages; } }

       
       
        #endregion



        #endregion

        #region Helper classes

        /// <summary>
        /// Restores the milestone tasks to UniqueID order, matching MilestoneInfoUIDComparer so
        /// both lists line up again.
        /// </summary>
        private class UIDComparer : IComparer<Task>
        {
            public int Compare(Task x, Task y)
            {
                return x.UniqueID.CompareTo(y.UniqueID);
            }
        }
        private class MilestoneInfoUIDComparer : IComparer<MilestoneInfo>
        {

            public int Compare(MilestoneInfo x, MilestoneInfo y)
            {
                return x.Task.UniqueID.CompareTo(y.Task.UniqueID);
            }
        }
        /// <summary>
        /// Layout state of one milestone label. Width and Height are the measured label size and
        /// OriginX/OriginY its top-left corner. The DistanceOriginOffset pair is the anchor
        /// (DrawOffset.X + DrawStart, DrawOffset.Y) minus the label position, which keeps a dragged
        /// label at the same distance from its milestone.
        /// </summary>
        private struct MilestoneInfo
        {
            public Task Task { get; set; }

            public int Width { get; set; }
            public int Height { get; set; }
            public int OriginX { get; set; }
            public int OriginY { get; set; }
            public int DistanceOriginOffsetX { get; set; }
            public int DistanceOriginOffsetY { get; set; }
        }

        #endregion
    }
}
