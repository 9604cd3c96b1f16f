/*
 * Draws and prints a Gantt chart panel: row gridlines, timescale shading, task, resource or
 * assignment bars, separators between bar rows, dependency links, attached drawings and progress
 * lines. Draw paints these layers in a fixed order for the screen, and two Print overloads do the
 * same for paper. AllTasks and mCollapsed are parallel arrays sharing one real row index;
 * mCollapsed holds each row's hidden level and its number among shown rows. Every pass stacks row
 * heights from a first shown row until the area is full. DrawTasks stores drawn extents that the
 * blank test and task-attached drawings read.
 */
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using System;
using System.Collections.Generic;
using Collections = System.Collections;

using AlveTra.Common;
using AlveTra.GridControl;
using AlveTra.PseudoInteractions;
using AlveTra.Screens;
using static AlveTra.Common.DrawShape;

namespace AlveTra.Gantt_Chart
{
    public class Gantt : IDisposable
    {
        /// <summary>
        /// Host panel control; Init reads IsLower to choose between the view's lower and upper
        /// timescale, and DrawTasks reads its View to detect the timeline layout.
        /// </summary>
        private ScreenControl Screen;

        /// <summary>
        /// Timescale bound in Init from the view; Init and Draw both write its MinSize, and every
        /// unit-width calculation reads its bottom and middle tiers.
        /// </summary>
        public Timescale mTimescale;

        /// <summary>
        /// Background and gridline painter built in Init starting at mDate; Draw uses its Draw*
        /// methods and both Print overloads use its Print* methods.
        /// </summary>
        public DrawBackground mDrawBack;
        /// <summary>
        /// Number of the first shown row, compared with mCollapsed Index; Draw passes it as the
        /// start row to every layer, and RowIndexForYPosition starts counting from it.
        /// </summary>
        public int vScroll = 0;
        public int hScroll = 0;
        public bool OnlyDrawHighlight = false;
        public int HighlightOld = -1;
        /// <summary>
        /// Real row index (position in AllTasks) whose whole row DrawTasks fills with the highlight
        /// brush; -1 matches no row.
        /// </summary>
        public int Highlight = -1;
        public bool MouseDrag = false;

        /// <summary>
        /// Grid shown beside the chart; DrawBarRows reads its TRowEmpty height to continue bar-row
        /// separators below the last task, so it must be assigned before the first Draw.
        /// </summary>
        public GridControl.GridControl linkedGrid;

        /// <summary>
        /// Date at the chart's left edge on screen; the constructor sets it and mStart to the
        /// file's earliest start before Init builds the background from it.
        /// </summary>
        public DateTime mDate;
        public DateTime mStart;

        /// ---  Basic coordinates
        private int mStartTask;
        /// <summary>
        /// mStartTask and mFinishTask are set in Init to span the whole list; the drawing methods
        /// take their own start-row parameter of the same name instead.
        /// </summary>
        private int mFinishTask;

        /// ---  Print range
        public int mPrintStartTask;

        /// <summary>
        /// Print row range, set in Init to the whole list.
        /// </summary>
        public int mPrintFinishTask;

        /// ---  Print coordinates
        public DateTime mPrintStart;

        /// <summary>
        /// End of the date range the paged Print covers; it and mPrintStart are recomputed whenever
        /// the paged Print is called with a new start row.
        /// </summary>
        public DateTime mPrintFinish;
        /// <summary>
        /// Left-edge date of the page being printed; each paged Print call snaps it to a unit
        /// boundary and then advances it by the units that fitted.
        /// </summary>
        public DateTime mPrintDate;
        /// <summary>
        /// Header painter for paged printing, rebuilt with mPrintBack whenever the print range is
        /// recomputed; the first Print overload also replaces it with its own header.
        /// </summary>
        private DrawHeader mPrintHead;
        private DrawBackground mPrintBack;

        /// ---  Screen options
        private string ViewName;

        private string Name = "Gantt class";

        /// <summary>
        /// Init stores the result of Clone on the caller's list; items are Task, Resource or
        /// ResourceAssignment depending on the view, and each position pairs with the same position
        /// in mCollapsed.
        /// </summary>
        public ArrayList AllTasks;
        /// <summary>
        /// Target panel; its Size bounds the screen drawing area, and its Name, "mainPanel" or
        /// "milestonesPanel", selects which timeline items are drawn and where.
        /// </summary>
        public PanelDB panelTasks;

        /// <summary>
        /// 1 when Init hides a project summary row at position 0, else 0; Expand and Collapse add
        /// it to the caller's index and start renumbering from it, so the hidden summary keeps its
        /// Index of -1.
        /// </summary>
        private int mDStart = 0;

        public enum BarAction
        { DEFAULT, RESIZE, MOVE, PROGRESS, MOVING, LINKING, SPLIT }

        public BarAction Action = BarAction.DEFAULT;

        /// <summary>
        /// Endpoints of the line Draw paints while Link is not empty: from where the mouse was
        /// pressed to where it is now.
        /// </summary>
        public PseudoDrawing.Point MouseDownLocation;
        public PseudoDrawing.Point MouseLocation;
        /// <summary>
        /// FirstTask and SecondTask outline the two bars being linked; Draw strokes each with a
        /// 2-pixel gray pen when it is not empty, one pixel shorter than its stored height.
        /// </summary>
        public Rectangle FirstTask;
        public Rectangle SecondTask;
        public Rectangle Link;

        /// <summary>
        /// Relations drawn in the last DrawLinks2 pass, each carrying the path built for it; Init
        /// and every DrawLinks2 call clear it before filling.
        /// </summary>
        public ArrayList allRelations = new ArrayList();
        /// <summary>
        /// False only for the team planner view; it picks between the task loops and the resource
        /// or assignment loops in every drawing method.
        /// </summary>
        private bool taskItems = true;

        public bool isSplitting;

        /// <summary>
        /// Number of rows whose Level is 0; Init starts from the list count less a hidden summary
        /// row, and Expand and Collapse recount it after renumbering.
        /// </summary>
        public int mVisibleCount;

        /// ---  Number of visible rows drawn
        public int mVisNow = 0;

        private MPPFile mFile;

        private ViewData mView;

        /// <summary>
        /// True when the first list item is a Resource; with taskItems false it selects the
        /// resource loops, and otherwise the assignment loops run.
        /// </summary>
        private bool resourceItems;

        /// <summary>
        /// Row state parallel to AllTasks: Level 0 means shown and any other value hidden, Index is
        /// the row's number among shown rows; DrawLinks2 and NumberOfRowsForRowChanged require both
        /// lengths to match.
        /// </summary>
        public Collaps[] mCollapsed;

        /// <summary>
        /// Pixel width of one timescale step from the last DrawTasks call; 16 until the first call.
        /// </summary>
        public float Step = 16;

        /// <summary>
        /// Start row of the last paged Print call; a different start row makes the next call
        /// recompute the date range and restart from its left edge.
        /// </summary>
        public int mPrevLine = -1;

        /// <summary>
        /// Both dates are set before Init because Init builds the background painter from mDate.
        /// </summary>
        public Gantt(MPPFile File, ViewData View, PanelDB panelTasks, ArrayList AllTasks, ScreenControl _Screen)
        {
            mDate = File.EarliestStart;
            mStart = File.EarliestStart;

            Init(File, View, panelTasks, AllTasks, _Screen);
        }

        /// <summary>
        /// Maps a y offset within the chart to a real row index in AllTasks by stacking shown rows
        /// from vScroll downward, each RowHeight times its row count high; returns -1 when y falls
        /// below the stacked rows, past VisibleHeightPixels or past the last row. Example:
        /// RowHeight 20, one row per task, vScroll 0 and y 45 land in the third shown row, which
        /// spans 40 to 60.
        /// </summary>
        public int RowIndexForYPosition(int y, int VisibleHeightPixels)
        {
            int index = vScroll;
            // Pixel height of one sub-row: the larger of the view's minimum row height and its bar
            // height, e.g. max(18, 12) = 18.
            int RowHeight = Math.Max(mView.MinRowHeight, mView.GLayout.BarHeight);

            int i;

            // Rows the bar layout needs: one per bar row plus one for each text line above or
            // below a bar row. Example: BarRows 2, TextTop {1,0}, TextBottom {0,1} gives 2 + 1 + 1
            // = 4.
            int linkrowheight = mView.BarRows;


            for (i = 0; i < mView.BarRows; i++)
            {
                linkrowheight = linkrowheight + mView.TextTop[i] + mView.TextBottom[i];
            }

            int PosY, realValue;

            PosY = 0;
            realValue = 0;
            int curIndex = -1;

            while (realValue < mCollapsed.Length && PosY < VisibleHeightPixels)
            {
                // Hidden rows take no height, so they are passed over without moving PosY.
                if (mCollapsed[realValue].Level != 0)
                {
                    realValue++;
                    continue;
                }
                curIndex++;
                // Rows scrolled above vScroll also take no height; realValue still advances so it
                // stays aligned with AllTasks.
                if (mCollapsed[realValue].Index < index)
                {
                    realValue++;
                    continue;
                }
                var temp = (Task)AllTasks[realValue];
                int ntr = 0;
                if (temp.Styles.Contains(mView.Name))
                    ntr = ((Format)temp.Styles[mView.Name]).Rows;
                // A task's row count is at least the bar layout's rows; a Format entry for this
                // view replaces the table row height as the other bound. Example: linkrowheight 4
                // with Format Rows 2 gives 4; Rows 0 with table RowHeight 5 gives 5.
                int NumberOfTaskRows = ntr == 0 ? Math.Max(linkrowheight, mView.Table.RowHeight) : Math.Max(linkrowheight, ntr);

                int PixelHeightPerTask = RowHeight * NumberOfTaskRows;

                // Half-open range: a y equal to a row's bottom edge belongs to the next row.
                if (PosY <= y && y < PosY + PixelHeightPerTask)
                    return realValue;

                PosY += PixelHeightPerTask;

                realValue++;
            }

            return -1;
        }


        /// <summary>
        /// Rebinds the chart to a file, view and item list: picks the item kind, seeds mCollapsed
        /// with every row shown and numbered, optionally hides a project summary row, binds the
        /// timescale and background painter, and gives every task a link colour for this view.
        /// Calling it again rebuilds mCollapsed and clears allRelations.
        /// </summary>
        public void Init(MPPFile File, ViewData View, PanelDB panelTasks, ArrayList AllTasks, ScreenControl _Screen)
        {
            taskItems = View.ScreenType != ScreenTypes.TEAM_PLANNER_VIEW;
            // An empty list counts as not holding resources.
            resourceItems = AllTasks.Count > 0 ? AllTasks[0] is Resource : false;

            Screen = _Screen;

            int I = 0;			/// Separator counter

            mView = View; mFile = File;
            this.panelTasks = panelTasks;
            this.AllTasks = (ArrayList)AllTasks.Clone();

            mVisibleCount = AllTasks.Count;
            mCollapsed = new Collaps[mVisibleCount];
            // Only task lists are checked: a first task with UniqueID 0 while the project header
            // hides the summary task is treated as the summary row.
            if (AllTasks.Count > 0)
                if (taskItems)
                    if (((Task)AllTasks[0]).UniqueID == 0 && !mFile.ProjectHeader.ShowProjectSummaryTask)
                    {
                        I = -1;
                        mDStart = 1;
                    }
            // Example with five tasks and a hidden summary: Index becomes -1, 0, 1, 2, 3, Level[0]
            // becomes -1 so row 0 is hidden, and mVisibleCount becomes 4.
            for (int i = 0; i < mCollapsed.Length; i++)
            {
                mCollapsed[i].Level = 0;
                mCollapsed[i].Index = i + I;
            }
            mVisibleCount += I;
            if (mCollapsed.Length != 0)
                mCollapsed[0].Level += I; /// Hide separator

            // The pane's position decides which of the view's two timescales this chart draws
            // against.
            mTimescale = Screen.IsLower ? mView.LowerTimescale : mView.Timescale;
            mTimescale.MinSize = Timescale.GANTT_DEFAULT_SIZE;

            mDrawBack = new DrawBackground(mView, mTimescale,
                mDate, mFile.EarliestStart,
                mFile.ProjectHeader.FinishDate,
                mFile.DatePattern, panelTasks, -1);

            mStartTask = 0;
            mFinishTask = AllTasks.Count;
            mPrintStartTask = 0;
            mPrintFinishTask = AllTasks.Count;

            ViewName = mView.Name;

            // Relations are cleared before the team-planner return, so that view starts with none.
            allRelations.Clear();
            // The team planner returns here, before the loop below casts every item to Task.
            if (mView.ScreenType == ScreenTypes.TEAM_PLANNER_VIEW)
                return;

            foreach (Task T in AllTasks)
            {
                // Link colours are cached per view name; only tasks lacking an entry for this view
                // are filled, and DrawLinks2 repeats this check for each predecessor it draws.
                if (!T.LinkColor.ContainsKey(mView.Name))
                {
                    T.SetLinksColor(mFile, mView.Name);
                }
            }
        }


        /// <summary>
        /// Paints one screen frame at 100% zoom starting from row vScroll and date mDate: row
        /// gridlines, rear shading, timescale lines, rear drawings, bars, front shading, bar-row
        /// separators, links, front drawings and progress lines, then the link-drag overlay. The
        /// timeline view draws bars only. An exception anywhere is caught at the end, leaving the
        /// layers painted before it.
        /// </summary>
        public void Draw(PseudoDrawing.Graphics g, int Height)
        {
            // A disposed view paints nothing and leaves g untouched.
            if (mView.IsDisposed())
            {
                return;
            }

            try
            {
                PseudoDrawing.Point Zoom = new PseudoDrawing.Point(100, 100);

#pragma warning disable 0219
                PseudoDrawing.PointF mPoint = new PseudoDrawing.PointF();
                mDrawBack.mClear = false;

                // The timeline view is not cleared here, so its panels paint over what g already
                // holds.
                if (mView.ScreenType != ScreenTypes.TIMELINE_VIEW)
                {
                    g.Clear(AlveTra.PseudoDrawing.Color.White);
                }

                // MinSize is reset each frame, so a split-window adjustment from an earlier frame
                // does not carry over.
                mTimescale.MinSize = Timescale.GANTT_DEFAULT_SIZE;

                if (Global.app.IsWindowSplit)
                {
                    ScreenTypes up = Global.app.upperView.View.ScreenType;
                    ScreenTypes low = Global.app.lowerView.View.ScreenType;

                    // When one pane shows the Gantt chart and the other a task or resource usage
                    // view, this chart takes the usage default minimum size instead.
                    if ((up == ScreenTypes.GANTT_CHART_VIEW) && ((low == ScreenTypes.USAGE_VIEW) || (low == ScreenTypes.TASK_USAGE_VIEW)) ||
                        ( (low == ScreenTypes.GANTT_CHART_VIEW) && ((up == ScreenTypes.USAGE_VIEW) || (up == ScreenTypes.TASK_USAGE_VIEW)) )
                        )
                    {
                        mTimescale.MinSize = Timescale.USAGE_DEFAULT_SIZE;
                    }
                }

                if (mView.ScreenType != ScreenTypes.TIMELINE_VIEW)
                {
                    // Unscaled sub-row height; DrawGanttRows and DrawTasks zoom it by Zoom.Y
                    // themselves, while DrawBarRows and DrawLinks2 take their height as given,
                    // which at 100% is the same value.
                    int tmphght = Math.Max(mView.MinRowHeight, mView.GLayout.BarHeight);

                    DrawGanttRows(g, new PseudoDrawing.PointF(0, 0), vScroll, mDate, Highlight, Zoom, tmphght, false, new PseudoDrawing.SizeF(panelTasks.Size.Width, panelTasks.Size.Height));

                    // Timescale Draw 0 paints the shading behind the bars; Draw 1, below, paints
                    // it after the bars and so over them.
                    if (mTimescale.Draw == 0)
                        mDrawBack.DrawBack(g, true, new PseudoDrawing.SizeF(panelTasks.Size.Width, panelTasks.Size.Height));

                    mDrawBack.DrawLines(g, true, new PseudoDrawing.SizeF(panelTasks.Size.Width, panelTasks.Size.Height));

                    // Drawings with ZOrder 0 are painted behind the bars; those with ZOrder 1 are
                    // painted after the links.
                    if (mView.GLayout.ShowDrawings) DrawDrawings(g, mPoint, new PseudoDrawing.SizeF(panelTasks.Size.Width, panelTasks.Size.Height), Zoom, mDate, vScroll, 0);

                    DrawTasks(g, new PseudoDrawing.PointF(0, 0), vScroll, mDate, Highlight, Zoom, Math.Max(mView.MinRowHeight, mView.GLayout.BarHeight), false, new PseudoDrawing.SizeF(panelTasks.Size.Width, panelTasks.Size.Height));

                    if (mTimescale.Draw == 1)
                        mDrawBack.DrawBack(g, true, new PseudoDrawing.SizeF(panelTasks.Size.Width, panelTasks.Size.Height));

                    // Bar-row separators are painted after the bars and the front shading, so they
                    // appear over both.
                    DrawBarRows(g, new PseudoDrawing.PointF(0, 0), vScroll, mDate, Highlight, Zoom, Math.Max(mView.MinRowHeight, mView.GLayout.BarHeight), false, new PseudoDrawing.SizeF(panelTasks.Size.Width, panelTasks.Size.Height));

                    // Links take vScroll as the first shown row and the Height argument as the
                    // visible height, not the panel's own height.
                    if (mView.GLayout.LinkType != LinkTypeEnum.NONE)
                        DrawLinks2(g, mPoint, vScroll, Height, mDate, Zoom, Math.Max(mView.MinRowHeight, mView.GLayout.BarHeight));

                    if (mView.GLayout.ShowDrawings)
                        DrawDrawings(g, new PseudoDrawing.PointF(0, 0), new PseudoDrawing.SizeF(panelTasks.Size.Width, panelTasks.Size.Height), Zoom, mDate, vScroll, 1);

                    // Progress-line date markers are painted first, then the lines, whose task
                    // points DrawProgressLines gathers from the rows on screen.
                    if (mView.ProgressLines != null)
                    {
                        mDrawBack.DrawProgressLinesReferences(g, new PseudoDrawing.SizeF(panelTasks.Size.Width, panelTasks.Size.Height), mView.ProgressLines.ProgressLineDates);
                        DrawProgressLines(g, new PseudoDrawing.PointF(0, 0), vScroll, mDate, Zoom, Math.Max(mView.MinRowHeight, mView.GLayout.BarHeight), new PseudoDrawing.SizeF(panelTasks.Size.Width, panelTasks.Size.Height));
                    }


                }
                else
                {
                    // Timeline rows use a fixed 35-pixel height and start at the panel's own
                    // location rather than at the origin.
                    int tmptaskheight = 35;

                    PseudoDrawing.PointF p = new PseudoDrawing.PointF(panelTasks.Location.X, panelTasks.Location.Y);

                    DrawTasks(g, p, vScroll, mDate, Highlight, Zoom, tmptaskheight, false, new PseudoDrawing.SizeF(panelTasks.Size.Width, panelTasks.Size.Height));
                }

                OnlyDrawHighlight = false;


                PseudoDrawing.Pen pen;
                pen = new PseudoDrawing.Pen(PseudoDrawing.Color.Gray, 2);

                // Drag overlay: outlines of the two bars being linked and the line from the press
                // point to the mouse, each drawn only when its rectangle is not empty.
                if (!FirstTask.IsEmpty)
                    g.DrawRectangle(pen, new Rectangle(FirstTask.X, FirstTask.Y, FirstTask.Width, FirstTask.Height - 1));

                if (!SecondTask.IsEmpty)
                    g.DrawRectangle(pen, new Rectangle(SecondTask.X, SecondTask.Y, SecondTask.Width, SecondTask.Height - 1));

                if (!Link.IsEmpty)
                    g.DrawLine(pen, MouseDownLocation, MouseLocation);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Print Gantt
        /// </summary>
        public bool Print(PseudoDrawing.Graphics g,
            PseudoDrawing.PointF startPoint,
            PseudoDrawing.SizeF size,
            PseudoDrawing.Point Zoom,
            DateTime start, int startTask)
        {
            // Prints one block of rows from startTask and date start into startPoint and size, in
            // Draw's layer order but through the Print variants, and returns true when no drawn
            // bar rectangle fell inside the area, meaning the block printed blank. A header is
            // printed above the grid unless this is a timeline panel other than mainPanel.
            mDrawBack.mClear = false;

            /// Print Header
            //
            if (mView.ScreenType != ScreenTypes.TIMELINE_VIEW
                || mView.ScreenType == ScreenTypes.TIMELINE_VIEW && panelTasks.Name == "mainPanel")
            {
                // Header height is the active view's timescale height zoomed by Zoom.Y; e.g. 40 px
                // at 150% gives 60.
                mPrintHead = new DrawHeader(mView, mTimescale,
                    start, mFile.EarliestStart,
                    mFile.ProjectHeader.FinishDate,
                    mFile.DatePattern, null,
                    Global.app.activeView.View.Timescale.Height * Zoom.Y / 100f);

                if (mView.ScreenType == ScreenTypes.TIMELINE_VIEW && panelTasks.Name == "mainPanel")
                {

                    // For the main timeline panel the header is anchored at the print start point.
                    mPrintHead.mDrawPoint.X = startPoint.X;
                    mPrintHead.mDrawPoint.Y = startPoint.Y;
                }

                mPrintHead.Print(g, startPoint, start, Zoom.X, Zoom.Y, 34 * Zoom.Y / 100f / 2f, true);

                // The grid area starts directly below the header.
                startPoint.Offset(0, Global.app.activeView.View.Timescale.Height * Zoom.Y / 100f);
            }

            /// Print grid
            //
            if (mView.ScreenType != ScreenTypes.TIMELINE_VIEW)
            {
                // Outside the timeline the grid loses the header's height, so header and grid
                // together fit the given size.
                size.Height -= Global.app.activeView.View.Timescale.Height * Zoom.Y / 100f;
            }

            bool eof;
            // The caller's clip is saved and later restored with Replace, so clipping the grid
            // does not leak out of this call.
            Rectangle r = g.Clip;

            if (mView.ScreenType != ScreenTypes.TIMELINE_VIEW)
            {
                // Clipping to the grid area cuts off bars, links and drawings that extend past its
                // edges.
                g.SetClip(new RectangleF(startPoint, size));
            }

            int tmphght = Math.Max(mView.MinRowHeight, mView.GLayout.BarHeight);

            if (mView.ScreenType != ScreenTypes.TIMELINE_VIEW)
            {
                DrawGanttRows(g, startPoint, startTask, start, -1, Zoom, tmphght, true, size);

                if (mTimescale.Draw == 0)
                    mDrawBack.PrintBack(g, startPoint, start, Zoom.X, size);

                mDrawBack.PrintLines(g, startPoint, start, Zoom.X, size);


                if (mView.GLayout.ShowDrawings) DrawDrawings(g, startPoint, size, Zoom, start, startTask, 0);

                DrawTasks(g, startPoint, startTask, start, -1, Zoom, Math.Max(mView.MinRowHeight, mView.GLayout.BarHeight), true, size, out eof);

                if (mTimescale.Draw == 1)
                    mDrawBack.PrintBack(g, startPoint, start, Zoom.X, size);

                // DrawBarRows, DrawLinks2 and DrawProgressLines take an already zoomed row height,
                // while DrawGanttRows and DrawTasks take the unscaled one and zoom it themselves;
                // e.g. 20 px rows at 50% reach these three as 10.
                DrawBarRows(g, startPoint, startTask, start, -1, Zoom, Math.Max(mView.MinRowHeight, mView.GLayout.BarHeight) * Zoom.Y / 100f, true, size);

                if (mView.GLayout.LinkType != LinkTypeEnum.NONE)
                    DrawLinks2(g, startPoint, startTask, size.Height, start, Zoom, Math.Max(mView.MinRowHeight, mView.GLayout.BarHeight) * Zoom.Y / 100f);


                if (mView.GLayout.ShowDrawings) DrawDrawings(g, startPoint, size, Zoom, start, startTask, 1);

                if (mView.ProgressLines != null)
                {
                    mDrawBack.PrintProgressLinesReferences(g, startPoint, start, Zoom.X, size, mView.ProgressLines.ProgressLineDates);
                    DrawProgressLines(g, startPoint, startTask, start, Zoom, Math.Max(mView.MinRowHeight, mView.GLayout.BarHeight) * Zoom.Y / 100f, size);
                }

            }
            else
            {
                int tmptskhght = 35;

                PseudoDrawing.PointF p = new PseudoDrawing.PointF(startPoint.X, startPoint.Y);

                // Timeline rows print at 35 px zoomed by Zoom.Y.
                DrawTasks(g, p, startTask, start, -1, Zoom, tmptskhght * Zoom.Y / 100, true, size, out eof);

            }

            if (mView.ScreenType != ScreenTypes.TIMELINE_VIEW)
            {
                g.SetClip(r, PseudoDrawing.CombineMode.Replace);
            }

            // eof is DrawTasks' blank result from whichever branch ran.
            return eof;
        }

        /// <summary>
        /// Print Gantt page by page, returns true while there is more to print
        /// </summary>
        public bool Print(PseudoDrawing.Graphics g,
            PseudoDrawing.PointF startPoint,
            int startTask, int tasksCount,
            int pWidth, int pHeight,
            DateTime DateFrom, DateTime DateTo,
            PseudoDrawing.Point Zoom, int HeaderHeight100Percent)
        {
            // Prints one page of the rows from startTask: header, shading, lines, bars and links
            // for the dates from mPrintDate that fit pWidth, then moves mPrintDate past them.
            // Calling again with the same startTask walks rightward across the dates; a new
            // startTask restarts at the left of a freshly computed range. Returns true while dates
            // remain, false at the end or on any exception.
            try
            {
                // Zoom.X below 10 is raised to 10 before any unit width is computed.
                if (Zoom.X < 10) Zoom.X = 10;
                // These throws land in the catch at the end, which reports no more pages.
                if (mFile == null) throw new Exception("no file");
                if (mTimescale == null) throw new Exception("no timescale");

                startTask = Math.Max(0, startTask);

                bool hasMore;
                float unitsCount, mUnitSize, areaWidth, areaHeight;
                RectangleF oldClip, clip;
                // headerHeight is zoomed, but areaHeight subtracts the unscaled header height from
                // the page height.
                int headerHeight = HeaderHeight100Percent * Zoom.Y / 100;
                areaHeight = pHeight - HeaderHeight100Percent;

                // The range is computed on the first call and whenever the row band changes;
                // otherwise the previous page's mPrintDate carries on.
                if (mPrevLine != startTask || mPrintHead == null)
                {
                    mPrevLine = startTask;

                    // With no dates given (both MinValue) the range spans the bars: start at the
                    // file's earliest start aligned to the bottom tier, finish Bar.Height tier
                    // steps later, then move the start by Bar.Width steps, which is at most -1 and
                    // so moves it left. Example: Count 1 and Bar (-1, 30) give a finish 30 units
                    // after the aligned start and a start one unit before it.
                    if (DateFrom.Ticks == DateTime.MinValue.Ticks && DateTo.Ticks == DateTime.MinValue.Ticks)
                    {
                        PseudoDrawing.Size Bar = GetPrintStartFinish(g);
                        mPrintStart = GanttUnit.SetStartCount(mFile.EarliestStart, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
                        mPrintFinish = GanttUnit.AddUnit(mPrintStart, mTimescale.BottomTier.Units, mTimescale.BottomTier.Count * Bar.Height);
                        mPrintFinish = GanttUnit.SetFinishCount(mPrintStart, mPrintFinish, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
                        mPrintStart = GanttUnit.AddUnit(mPrintStart, mTimescale.BottomTier.Units, mTimescale.BottomTier.Count * Bar.Width);
                        mPrintDate = mPrintStart;
                    }
                    else
                    {
                        // Otherwise the given dates are aligned to bottom-tier unit boundaries.
                        mPrintStart = GanttUnit.SetStartCount(DateFrom, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
                        mPrintFinish = GanttUnit.SetFinishCount(mPrintStart, DateTo, mTimescale.BottomTier.Units, mTimescale.BottomYearStartMonth, mTimescale.WeekStart, mTimescale.BottomTier.Count);
                        mPrintDate = mPrintStart;
                    }

                    mPrintHead = new DrawHeader(mView, mTimescale,
                        mPrintStart, mFile.EarliestStart,
                        mFile.ProjectHeader.FinishDate,
                        mFile.DatePattern, null, headerHeight);

                    mPrintBack = new DrawBackground(mView, mTimescale,
                        mPrintStart, mFile.EarliestStart,
                        mFile.ProjectHeader.FinishDate,
                        mFile.DatePattern, (Panel)null, areaHeight);
                }

                // Each page's left date is snapped to the start of its bottom-tier unit, with
                // weeks starting on the project's week start day.
                mPrintDate = GanttUnit.SetStart(mPrintDate, mTimescale.BottomTier.Units, 0, mFile.ProjectHeader.WeekStartDay);

                mUnitSize = GanttUnit.GetUnitSize(mTimescale, mFile.DatePattern, Zoom.X);
                if (mUnitSize <= 0)
                    throw new Exception("Gantt.Print: mUnitSize is <=0 (Zoom.X=" + Zoom.X + ")");

                // unitsCount may be fractional; e.g. 800 px at 24 px per unit gives 33.3 units.
                unitsCount = pWidth / mUnitSize;
                // A non-positive count prints nothing and returns true.
                if (unitsCount <= 0) return true;

                /// Last page: fit the remaining units into the page width
                if (GanttUnit.AddUnit(mPrintDate, mTimescale.BottomTier.Units, (int)(mTimescale.BottomTier.Count * unitsCount)) > mPrintFinish)
                {
                    // On the last page the count becomes the units left up to mPrintFinish, at
                    // least 1, and the zoom is then searched so that these units fill the page
                    // width.
                    unitsCount = GanttUnit.UnitsDifCount(mPrintDate, mPrintFinish, mTimescale.BottomTier.Units, mTimescale.BottomTier.Count);
                    if (unitsCount <= 0) unitsCount = 1;

                    // Zoom.X climbs from 10 until the remaining units reach pWidth or the zoom
                    // reaches 1001, then steps back one. Example: 5 units with pWidth 500, where
                    // zoom 60 gives 480 px and zoom 61 gives 510 px, ends at zoom 60.
                    Zoom.X = 9;
                    do
                    {
                        Zoom.X++;
                        mUnitSize = GanttUnit.GetUnitSize(mTimescale, mFile.DatePattern, Zoom.X);
                    }
                    while (mUnitSize * unitsCount < pWidth && Zoom.X < 1001);

                    Zoom.X--;
                    mUnitSize = GanttUnit.GetUnitSize(mTimescale, mFile.DatePattern, Zoom.X);
                }

                areaWidth = mUnitSize * unitsCount;
                // A width beyond the page throws, which the catch turns into false.
                if (areaWidth > pWidth) throw new Exception("Gantt.Print: mWidth > pWidth");

                // The caller's clip is restored after the header and grid are printed.
                oldClip = (RectangleF)g.ClipBounds;
                PseudoDrawing.SizeF areaSize = new PseudoDrawing.SizeF(areaWidth, areaHeight);

                /// Print Header
                clip = new RectangleF(startPoint.X, startPoint.Y, areaWidth, headerHeight);
                g.SetClip(clip);

                if (mPrintHead == null) throw new Exception("mPrintHead is null");
                mPrintHead.Print(g, startPoint, mPrintDate, Zoom.X, Zoom.Y, headerHeight / 2, false);

                /// Print grid
                PseudoDrawing.PointF areaPoint = new PseudoDrawing.PointF(startPoint.X, startPoint.Y + headerHeight);
                // The grid sits directly below the header and is clipped to the width actually
                // used.
                clip = new RectangleF(areaPoint.X, areaPoint.Y, areaWidth, areaHeight);
                g.SetClip(clip);

                if (mTimescale.Draw == 0)
                    mDrawBack.PrintBack(g, areaPoint, mPrintDate, Zoom.X, areaSize);

                mDrawBack.PrintLines(g, areaPoint, mPrintDate, Zoom.X, areaSize);

                // Bars get the unscaled row height, which DrawTasks zooms, and isPrinting false;
                // links below get the zoomed height.
                DrawTasks(g, areaPoint, startTask, mPrintDate, -1, Zoom, Math.Max(mView.MinRowHeight, mView.GLayout.BarHeight), false, new PseudoDrawing.SizeF(areaWidth, areaHeight));

                if (mTimescale.Draw == 1)
                    mDrawBack.PrintBack(g, areaPoint, mPrintDate, Zoom.X, areaSize);

                if (mView.GLayout.LinkType != LinkTypeEnum.NONE)
                    DrawLinks2(g, areaPoint, startTask, areaHeight, mPrintDate, Zoom, Math.Max(mView.MinRowHeight, mView.GLayout.BarHeight) * Zoom.Y / 100);

                g.SetClip(oldClip);

                // The next page begins where this page's fitted units end.
                mPrintDate = GanttUnit.AddUnit(mPrintDate, mTimescale.BottomTier.Units, (int)(mTimescale.BottomTier.Count * unitsCount));

                // More pages remain only while the new left date lies before mPrintFinish and the
                // unit count up to it is not negative.
                hasMore = mPrintDate.Ticks < mPrintFinish.Ticks
                    && !(0 > GanttUnit.UnitsDifCount(mPrintDate, mPrintFinish, mTimescale.BottomTier.Units, mTimescale.BottomTier.Count));
                return hasMore;
            }
            catch (Exception)
            {
                // Any exception ends paging by reporting no further pages.
                return false;
            }
        }

        /// <summary>
        /// Get Start and Finish of tasks for printing 
        /// </summary>
        private PseudoDrawing.Size GetPrintStartFinish(PseudoDrawing.Graphics g)
        {
            // Gathers over shown tasks the smallest left extent into Width and the largest right
            // extent into Height, as DrawTask.GetMinMax returns them at a 100% unit width.
            // Starting from (-1, 1) keeps Width at most -1 and Height at least 1, so an empty
            // chart still yields a range from one unit before to one unit after the aligned start.
            PseudoDrawing.Size Bar = new PseudoDrawing.Size(-1, 1);
            PseudoDrawing.Size TmpBar;
            int n = -1;
            float mUnitSize = GanttUnit.GetStep(mTimescale, mFile.DatePattern,
                mTimescale.BottomTier.Units, mTimescale.Size,
                mTimescale.BottomTier.Count,
                mTimescale.BottomTier.Units == mTimescale.MiddleTier.Units && mTimescale.BottomTier.Count == mTimescale.MiddleTier.Count,
                100);
            int n_SCF = Global.app.OptionsViewDate.Default;
            float MinUnitSize = GanttUnit.GetUnitSize(mTimescale, mFile.DatePattern, 100, false);

            // Every item is cast to Task, and n indexes mCollapsed in step with the list.
            foreach (Task T in AllTasks)
            {
                n++;
                if (mCollapsed[n].Level != 0) continue;
                TmpBar = Common.DrawTask.GetMinMax(T, g, (MPPFile)mFile, Global.app.activeView.View.Name, new PseudoDrawing.SizeF(mUnitSize, Math.Max(mView.MinRowHeight, mView.GLayout.BarHeight)),
                    n_SCF, Global.lang, MinUnitSize);
                Bar.Width = Math.Min(Bar.Width, TmpBar.Width);
                Bar.Height = Math.Max(Bar.Height, TmpBar.Height);
            }
            return Bar;
        }

        /// <summary>
        /// Fill Rows with BackColor
        /// </summary>
        private int DrawGanttRows(PseudoDrawing.Graphics g,
            PseudoDrawing.PointF mPoint, int mStartTask, DateTime mSDate, int Highlight,
            PseudoDrawing.Point Zoom, int unscaledTaskHeight, bool isPrinting, PseudoDrawing.SizeF AreaSize)
        {
            // Draws the horizontal gridline under each shown row from mStartTask downward, returns
            // the y reached and sets mVisNow to the rows drawn. Task rows are as tall as the bar
            // layout needs; resource rows take their rollup row count.
            int scale = Zoom.X;
            // Line width: Zoom.Y/100 capped at 1, e.g. 0.5 at 50% and 1 at 150%.
            float mScaleY = Zoom.Y / 100f < 1 ? Zoom.Y / 100f : 1;

            int n = -1;
            int j = 0;
            int j1 = 0;
            float PosI, mUnitSize, mMinUnitSize, idx;

            float TaskTop = mPoint.Y;
            int n_SCF = mView.GLayout.DateFormatType == 255 ? Global.app.OptionsViewDate.Default : mView.GLayout.DateFormatType;
            float gw, gh, barhght;

            float b = TaskTop;

            // Zoomed sub-row height, e.g. 18 px at 150% gives 27.
            var mTaskHeight = unscaledTaskHeight * Zoom.Y / 100f;

            bool newv = true;

            // Here the stopping height comes from g's clip bounds rather than from AreaSize.
            gw = g.ClipBounds.Width;
            gh = g.ClipBounds.Height;

            RectangleF vp = new RectangleF(mPoint, AreaSize);

            PseudoDrawing.SolidBrush rBack = new PseudoDrawing.SolidBrush(PseudoDrawing.XPTheme.SystemColors_CellBackground);

#pragma warning disable 0168, 0219
            mUnitSize = GanttUnit.GetStep(mTimescale, mFile.DatePattern,
                mTimescale.BottomTier.Units, mTimescale.Size,
                mTimescale.BottomTier.Count,
                mTimescale.BottomTier.Units == mTimescale.MiddleTier.Units && mTimescale.BottomTier.Count == mTimescale.MiddleTier.Count,
                scale);

#pragma warning restore 0168, 0219

            // A zero minimum row height is replaced by 18 on the view itself, so later passes and
            // RowIndexForYPosition see 18.
            if (mView.MinRowHeight == 0) mView.MinRowHeight = 18;
            mMinUnitSize = Math.Min(mUnitSize, GanttUnit.GetUnitSize(mTimescale, mFile.DatePattern, scale, false));

            PseudoDrawing.Pen p;
            p = new PseudoDrawing.Pen(PseudoDrawing.Color.Transparent);

            int linkrowheight = mView.BarRows;
            for (int i = 0; i < mView.BarRows; i++)
            {
                linkrowheight = linkrowheight + mView.TextTop[i] + mView.TextBottom[i];
            }

            n = -1; // current index in the loop

            if (taskItems)
            {

                foreach (Task T in AllTasks)
                {
                    n++; /// index

                    if (mCollapsed[n].Level != 0) continue;

                    // idx is the row's position relative to the first row to draw; rows above it
                    // are skipped without adding height.
                    idx = mCollapsed[n].Index - mStartTask;

                    if (idx < 0) continue;

                    int tmpr = 0;
                    if (T.Styles.Contains(mView.Name))
                        tmpr = ((Format)T.Styles[mView.Name]).Rows;
                    barhght = tmpr == 0 ? Math.Max(linkrowheight, mView.Table.RowHeight) : Math.Max(linkrowheight, tmpr);

                    int nj1 = 0;
                    // Stops once the stacked rows exceed the area's height; the row that crosses
                    // the edge is still drawn.
                    if (TaskTop - mPoint.Y > gh) break;

                    j1++;
                    // Walks the row's sub-rows: each bar sub-row adds one height, and a text line
                    // above or below it (only the first four are checked) adds another and counts
                    // toward barhght through nj1. Example: barhght 3 with only TextTop[0] set adds
                    // a text row and a bar row for j2 0 and one bar row for j2 1, three heights in
                    // all.
                    for (int j2 = 0; j2 + nj1 < barhght; j2++)
                    {
                        if (j2 < 4 && mView.TextTop[j2] == 1)
                        {
                            TaskTop = TaskTop + mTaskHeight;
                            nj1++;
                            if (j2 + nj1 >= barhght) break;
                        }

                        TaskTop += mTaskHeight;
                        if (T.IsNull == false)
                        {
                            if (TaskTop > gh + mPoint.Y + mTaskHeight) break;

                            PosI = (float)((((DateTime)T.Start).Ticks - mSDate.Ticks) / (TimeSpan.TicksPerDay - T.Metrics.Start) * mUnitSize);
                            PosI += mPoint.X;
                            PseudoDrawing.PointF p26 = new PseudoDrawing.PointF(PosI, (int)(TaskTop - mTaskHeight + ((mTaskHeight - mView.GLayout.BarHeight * Zoom.Y / 100f) / 2)));


                            if (newv && T.IsNull == false)
                            {
                                Rectangle trect = new Rectangle((float)(T.DrawStart + T.DrawOffset.X - T.LeftBarTextLength), p26.Y, (float)(T.DrawFinish - T.DrawStart + T.LeftBarTextLength + T.RightBarTextLength), mTaskHeight);
                                if (vp.IntersectsWith((RectangleF)trect))
                                    newv = false;
                            }

                        }

                        if (j2 < 4 && mView.TextBottom[j2] == 1)
                        {
                            TaskTop = TaskTop + mTaskHeight;
                            nj1++;
                            if (j2 + nj1 >= barhght) break;
                        }
                    }

                    j++;

                    float totalheight = barhght * mTaskHeight;
                    // b tracks the row's full barhght height apart from TaskTop, so the gridline
                    // lands at the row's full bottom even when the sub-row walk stopped early.
                    b += totalheight;

                    // Every SInterval-th drawn row uses the secondary colour and type; e.g.
                    // SInterval 3 marks rows 3, 6, 9, and 0 turns this off.
                    if (mView.GGridlines.GanttRows.SInterval > 0 && j % mView.GGridlines.GanttRows.SInterval == 0)
                        p = ScreenGantt.GetPen(mView.GGridlines.GanttRows.SColor  ,mView.GGridlines.GanttRows.SType , mView.GGridlines.ColorRGB);
                    else
                        p = ScreenGantt.GetPen(mView.GGridlines.GanttRows.Color,mView.GGridlines.GanttRows.Type , mView.GGridlines.ColorRGB);

                    p.Width = mScaleY;

                    // The line is raised by its own width so it stays inside the row's bottom
                    // edge, and it spans the clip's full width.
                    g.DrawLine(p, g.ClipBounds.X, b - mScaleY, gw + g.ClipBounds.X, b - mScaleY);


                    continue;
                }
            }
            else if (resourceItems)
            {
                // Resource rows are not filtered by Level here; each takes its RollupAssignments
                // row count.
                foreach (Resource T in AllTasks)
                {
                    n++; /// index

                    idx = mCollapsed[n].Index - mStartTask;
                    if (idx < 0) continue;

                    int nj1 = 0;
                    barhght = T.RollupAssignments.Rows;
                    int nj2 = 0;
                    if (TaskTop - mPoint.Y > gh) break;

                    j1++;
                    for (int nj3 = 0; nj3 + nj2 < barhght; nj3++)
                    {
                        TaskTop += mTaskHeight;
                        if (TaskTop > gh + mPoint.Y + mTaskHeight) break;
                    }
                    j++;

                    if (mView.GGridlines.GanttRows.SInterval > 0 && j % mView.GGridlines.GanttRows.SInterval == 0)
                        p = ScreenGantt.GetPen(mView.GGridlines.GanttRows.SColor,mView.GGridlines.GanttRows.SType , mView.GGridlines.ColorRGB);
                    else
                        p = ScreenGantt.GetPen(mView.GGridlines.GanttRows.Color,mView.GGridlines.GanttRows.Type , mView.GGridlines.ColorRGB);

                    p.Width = mScaleY;

                    // For resources the line goes at TaskTop, the bottom of the sub-rows just
                    // stacked.
                    g.DrawLine(p, g.ClipBounds.X, TaskTop - mScaleY, gw + g.ClipBounds.X, TaskTop - mScaleY);

                    continue;

                }
            }

            mVisNow = j;
            return (int)TaskTop;
        }

        /// <summary>
        /// Draw lines between bar rows
        /// </summary>
        private int DrawBarRows(PseudoDrawing.Graphics g,
            PseudoDrawing.PointF mPoint, int mStartTask, DateTime mSDate, int Highlight,
            PseudoDrawing.Point Zoom, float mTaskHeight, bool isPrinting, PseudoDrawing.SizeF AreaSize)
        {
            // Draws separators between a task's bar rows with the BarRows gridline pen, then
            // continues them through empty grid rows below the last task down to the area's
            // bottom. mTaskHeight arrives already zoomed.
            int scale = Zoom.X;
            float mScaleY = Zoom.Y / 100f < 1 ? Zoom.Y / 100f : 1;

            int n = -1;
            int j = 0;
            int j1 = 0;
            float PosI, idx, mUnitSize, mMinUnitSize, barhght;

            float TaskTop = mPoint.Y;
            int n_SCF = mView.GLayout.DateFormatType == 255 ? Global.app.OptionsViewDate.Default : mView.GLayout.DateFormatType;
            float gw, gh;

            bool newv = true;

            // The pen width is the same capped zoom factor used for row gridlines.
            PseudoDrawing.Pen PenLevel = new PseudoDrawing.Pen(PseudoDrawing.Color.Transparent, mScaleY);
            PenLevel = ScreenGantt.GetPen(mView.GGridlines.BarRows.Color, mView.GGridlines.BarRows.Type, mView.GGridlines.ColorRGB);
            PenLevel.Width = mScaleY;

            // Unlike DrawGanttRows, width and height here come from AreaSize.
            gw = AreaSize.Width;
            gh = AreaSize.Height;

            RectangleF vp = new RectangleF(mPoint, AreaSize);

            PseudoDrawing.SolidBrush rBack = new PseudoDrawing.SolidBrush(PseudoDrawing.XPTheme.SystemColors_CellBackground);

            mUnitSize = GanttUnit.GetStep(mTimescale, mFile.DatePattern,
                mTimescale.BottomTier.Units, mTimescale.Size,
                mTimescale.BottomTier.Count,
                mTimescale.BottomTier.Units == mTimescale.MiddleTier.Units && mTimescale.BottomTier.Count == mTimescale.MiddleTier.Count,
                scale);

            if (mView.MinRowHeight == 0) mView.MinRowHeight = 18;
            mMinUnitSize = Math.Min(mUnitSize, GanttUnit.GetUnitSize(mTimescale, mFile.DatePattern, scale, false));

            int linkrowheight = mView.BarRows;
            for (int i = 0; i < mView.BarRows; i++)
            {
                linkrowheight = linkrowheight + mView.TextTop[i] + mView.TextBottom[i];
            }

            n = -1; // current index in the loop

            if (taskItems)
            {
                foreach (Task T in AllTasks)
                {
                    n++; /// index

                    if (mCollapsed[n].Level != 0) continue;

                    idx = mCollapsed[n].Index - mStartTask;

                    if (idx < 0) continue;

                    int tmpr = 0;
                    if (T.Styles.Contains(mView.Name))
                        tmpr = ((Format)T.Styles[mView.Name]).Rows;
                    barhght = tmpr == 0 ? Math.Max(linkrowheight, mView.Table.RowHeight) : Math.Max(linkrowheight, tmpr);

                    int nj1 = 0;
                    if (TaskTop - mPoint.Y > gh) break;

                    bool IsInHighlightRow = true;

                    j1++;
                    // Same sub-row walk as DrawGanttRows: text rows above or below a bar row add
                    // height and count toward barhght.
                    for (int j2 = 0; j2 + nj1 < barhght; j2++)
                    {
                        if (j2 < 4 && mView.TextTop[j2] == 1)
                        {
                            TaskTop = TaskTop + mTaskHeight;
                            nj1++;
                            if (j2 + nj1 >= barhght) break;
                        }

                        TaskTop += mTaskHeight;
                        if (T.IsNull == false)
                        {
                            if (TaskTop > gh + mPoint.Y + mTaskHeight) break;

                            PosI = (float)((((DateTime)T.Start).Ticks - mSDate.Ticks) / (TimeSpan.TicksPerDay - T.Metrics.Start) * mUnitSize);
                            PosI += mPoint.X;
                            PseudoDrawing.PointF p26 = new PseudoDrawing.PointF(PosI, (int)(TaskTop - mTaskHeight + ((mTaskHeight - mView.GLayout.BarHeight * Zoom.Y / 100f) / 2)));
                            if (IsInHighlightRow && T.IsNull == false)
                            {

                                // A separator is drawn at the top of every sub-row after the first
                                // and within the bar layout's rows, at p26.Y less the bar's
                                // centring offset. Example: 20 px sub-row, 12 px bar at 100%:
                                // p26.Y is the row top plus 4, and the line is drawn at the row
                                // top.
                                if (j2 < linkrowheight && j2 > 0)
                                    g.DrawLine(PenLevel, g.ClipBounds.X, p26.Y - (mTaskHeight - mView.GLayout.BarHeight * Zoom.Y / 100f) / 2, gw + g.ClipBounds.X, p26.Y - (mTaskHeight - mView.GLayout.BarHeight * Zoom.Y / 100f) / 2);
                            }

                            if (newv && T.IsNull == false)
                            {
                                Rectangle trect = new Rectangle((float)(T.DrawStart + T.DrawOffset.X - T.LeftBarTextLength), p26.Y, (float)(T.DrawFinish - T.DrawStart + T.LeftBarTextLength + T.RightBarTextLength), mTaskHeight);
                                if (vp.IntersectsWith((RectangleF)trect))
                                    newv = false;
                            }
                        }

                        if (j2 < 4 && mView.TextBottom[j2] == 1)
                        {
                            TaskTop = TaskTop + mTaskHeight;
                            nj1++;
                            if (j2 + nj1 >= barhght) break;
                        }
                    }
                    j++;

                }
            }

            { // Draw bar rows where there are no tasks
                GridControl.TRow rowEmpty = linkedGrid.TRowEmpty;
                float gy = TaskTop; // draw with row shift
                // Runs for every item kind, starting after the task rows, or at mPoint.Y when none
                // were stacked; each pass moves gy down by one empty-row height.
                while (gy - mPoint.Y <= gh)
                {
                    float gy0 = gy;
                    for (int j2 = 1; j2 < mView.BarRows; j2++)
                    {
                        gy += (mView.TextTop[j2 - 1] + mView.TextBottom[j2 - 1] + 1) * mTaskHeight;
                        g.DrawLine(PenLevel, 0, gy, gw, gy);
                    }
                    gy = gy0 + rowEmpty.Height;
                }

            }


            mVisNow = j;
            return (int)TaskTop;
        }

        /// <summary>
        /// Draw Tasks
        /// </summary>
        private int DrawTasks(PseudoDrawing.Graphics g,
            PseudoDrawing.PointF mPoint, int mStartTask, DateTime mSDate, int Highlight,
            PseudoDrawing.Point Zoom, int unscaledTaskHeight, bool isPrinting, PseudoDrawing.SizeF AreaSize)
        {
            // Same as the overload with IsBlank, discarding the blank result.
            bool x;
            return DrawTasks(g, mPoint, mStartTask, mSDate, Highlight,
                Zoom,
                unscaledTaskHeight, isPrinting, AreaSize, out x);
        }

        /// <summary>
        /// Draw ProgressLines
        /// </summary>
        private int DrawProgressLines(PseudoDrawing.Graphics g,
            PseudoDrawing.PointF mPoint, int mStartTask, DateTime mSDate,
            PseudoDrawing.Point Zoom, float mTaskHeight, PseudoDrawing.SizeF AreaSize)
        {
            // Records where each shown task sits for progress lines, then has ProgressLinesDraw
            // connect them. A shown task's ProgressLineStart gets TaskVisible, Top and Bottom for
            // its whole row, and Middle from the bar's start point when the chosen relation yields
            // a metric.
            int scale = Zoom.X;

            int n = -1;
            float idx, mUnitSize, mMinUnitSize, barhght;

            float TaskTop = mPoint.Y;
            float gh;

            gh = AreaSize.Height;

            mUnitSize = GanttUnit.GetStep(mTimescale, mFile.DatePattern,
                mTimescale.BottomTier.Units, mTimescale.Size,
                mTimescale.BottomTier.Count,
                mTimescale.BottomTier.Units == mTimescale.MiddleTier.Units && mTimescale.BottomTier.Count == mTimescale.MiddleTier.Count,
                scale);

            if (mView.MinRowHeight == 0) mView.MinRowHeight = 18;
            mMinUnitSize = Math.Min(mUnitSize, GanttUnit.GetUnitSize(mTimescale, mFile.DatePattern, scale, false));

            int linkrowheight = mView.BarRows;
            for (int i = 0; i < mView.BarRows; i++) linkrowheight = linkrowheight + mView.TextTop[i] + mView.TextBottom[i];

            n = -1; // current index in the loop

            #region ProgressLines
            // Every task is first marked not visible, so tasks scrolled out or collapsed since the
            // last pass are left out of the line.
            foreach (Task T in AllTasks)
            {
                T.ProgressLineStart.TaskVisible = false;
            }

            foreach (Task T in AllTasks)
            {
                n++; /// index

                if (mCollapsed[n].Level != 0) continue;

                idx = mCollapsed[n].Index - mStartTask;

                if (idx < 0) continue;

                int tmpr = 0;
                if (T.Styles.Contains(mView.Name))
                    tmpr = ((Format)T.Styles[mView.Name]).Rows;
                barhght = tmpr == 0 ? Math.Max(linkrowheight, mView.Table.RowHeight) : Math.Max(linkrowheight, tmpr);

                int nj1 = 0;
                if (TaskTop - mPoint.Y > gh) break;

                // Top and Bottom span barhght zoomed sub-rows from the row's top, taken before the
                // sub-row walk moves TaskTop.
                T.ProgressLineStart.TaskVisible = true;
                T.ProgressLineStart.Top = TaskTop;
                T.ProgressLineStart.Bottom = TaskTop + mTaskHeight * barhght;

                for (int j2 = 0; j2 + nj1 < barhght; j2++)
                {
                    if (j2 < 4 && mView.TextTop[j2] == 1)
                    {
                        TaskTop = TaskTop + mTaskHeight;
                        nj1++;
                        if (j2 + nj1 >= barhght) break;
                    }

                    TaskTop += mTaskHeight;
                    if (T.IsNull == false)
                    {
                        if (TaskTop > gh + mPoint.Y + mTaskHeight) break;

                        MPPDate StartDate = T.ProgressLineStart.Start(mView.ProgressLines.ProgressLinesRelationTo.Value);
                        double StartMetrics = T.ProgressLineStart.MetricStart(mView.ProgressLines.ProgressLinesRelationTo.Value);

                        // A NaN metric gives no start point for this relation setting, and Middle
                        // keeps its earlier value.
                        if (!Double.IsNaN(StartMetrics))
                        {
                            // x is the day offset from mSDate less the task's start metric, times
                            // the unit width, plus the area's left; y centres the bar in its
                            // sub-row.
                            var a = ((StartDate.Ticks - mSDate.Ticks) / TimeSpan.TicksPerDay - StartMetrics) * mUnitSize + mPoint.X; // relative to diagram ,not to screen
                            var b = TaskTop - mTaskHeight + ((mTaskHeight - mView.GLayout.BarHeight * Zoom.Y / 100f) / 2);

                            PseudoDrawing.PointF p = new PseudoDrawing.PointF((float)a, (float)b);
                            PseudoDrawing.PointF p1;
                            // GetTaskStartPoint reports whether it found a point; only then is
                            // Middle updated.
                            if (Common.DrawTask.GetTaskStartPoint(T, (MPPFile)mFile, (ViewData)mView, mUnitSize, p, j2, mMinUnitSize, Zoom, out p1))
                                T.ProgressLineStart.Middle = ConvertMPP.MPPPointF(p1);
                        }

                    }

                    if (j2 < 4 && mView.TextBottom[j2] == 1)
                    {
                        TaskTop = TaskTop + mTaskHeight;
                        nj1++;
                        if (j2 + nj1 >= barhght) break;
                    }
                }

            }



            // All collected points are drawn in one call after the walk.
            Common.DrawProgressLines.ProgressLinesDraw(mView.ProgressLines, (MPPFile)mFile, g, (ViewData)mView,
                AreaSize, mUnitSize, mMinUnitSize, Zoom);

            #endregion
            return (int)TaskTop;
        }

        /// <summary>
        /// Draw Tasks
        /// </summary>
        private int DrawTasks(PseudoDrawing.Graphics g,
            PseudoDrawing.PointF mPoint, int mStartTask, DateTime mSDate, int Highlight,
            PseudoDrawing.Point Zoom, int unscaledTaskHeight, bool isPrinting, PseudoDrawing.SizeF AreaSize, out bool IsBlank)
        {
#pragma warning disable 168
            // Draws every shown item's bar from row mStartTask and date mSDate, and sets IsBlank
            // false once any drawn task rectangle meets the area. It first zeroes the drawn
            // extents of the items, so anything not drawn this pass reads as all zero, which
            // DrawDrawings treats as hidden. Returns the y reached and sets mVisNow and Step.
            int scale = Zoom.X;

            int n = -1;
            int j = 0;
            int j1 = 0;
            float PosI, idx, mUnitSize, mMinUnitSize;
            var barhght = 0;

            float TaskTop = mPoint.Y;
            int n_SCF = mView.GLayout.DateFormatType == 255 ? Global.app.OptionsViewDate.Default : mView.GLayout.DateFormatType;
            float gw, gh;

            // Zoomed sub-row height, e.g. 20 px at 75% gives 15.
            var mTaskHeight = unscaledTaskHeight * Zoom.Y / 100f;


            IsBlank = true;
            gw = AreaSize.Width;
            gh = AreaSize.Height;

            RectangleF r = new RectangleF(mPoint, AreaSize);

            PseudoDrawing.SolidBrush rBack = new PseudoDrawing.SolidBrush(PseudoDrawing.XPTheme.SystemColors_CellBackground);


            mUnitSize = GanttUnit.GetStep(mTimescale, mFile.DatePattern,
                mTimescale.BottomTier.Units, mTimescale.Size,
                mTimescale.BottomTier.Count,
                mTimescale.BottomTier.Units == mTimescale.MiddleTier.Units && mTimescale.BottomTier.Count == mTimescale.MiddleTier.Count,
                scale);
            // The step width is kept in Step for code that reads it after drawing.
            Step = mUnitSize;


            if (mView.MinRowHeight == 0) mView.MinRowHeight = 18;
            mMinUnitSize = Math.Min(mUnitSize, GanttUnit.GetUnitSize(mTimescale, mFile.DatePattern, scale, false));

            if (taskItems)
            {
                /// Clear previous Draw
                if (mView.ScreenType == ScreenTypes.TIMELINE_VIEW
                    && panelTasks.Name == "milestonesPanel")
                {/// keep DrawStart, DrawFinish of the mainPanel
                }
                else
                {
                    foreach (Task T in AllTasks)
                    {
                        T.DrawStart = 0;
                        T.DrawFinish = 0;
                        T.DrawOffset = new MPPPoint(0, 0);
                        T.DrawHeight = 0;
                    }
                }
            }
            else if (resourceItems)
            {
                // For resource lists the extents of every scheduled assignment of every resource
                // in the file are cleared, not only those of listed rows.
                foreach (Resource R in mFile.GetAllResources())
                {
                    foreach (ResourceAssignment item in R.ResourceAssignments)
                    {
                        if (!item.IsUnscheduled)
                        {
                            item.DrawStart = 0;
                            item.DrawFinish = 0;
                            item.DrawOffset = new MPPPoint(0, 0);
                            item.DrawHeight = 0;
                        }
                    }
                }
            }
            else
            {
                foreach (ResourceAssignment T in AllTasks)
                {
                    if (!T.IsUnscheduled)
                    {
                        T.DrawStart = 0;
                        T.DrawFinish = 0;
                        T.DrawOffset = new MPPPoint(0, 0);
                        T.DrawHeight = 0;
                    }
                }
            }


            int linkrowheight = mView.BarRows;
            for (int i = 0; i < mView.BarRows; i++)
            {
                linkrowheight = linkrowheight + mView.TextTop[i] + mView.TextBottom[i];
            }

            n = -1; // current index in the loop

            if (taskItems)
            {  // draw tasks bars
                // Timeline layout: each task sits on its own TimelineRow instead of stacking, and
                // only tasks whose milestone flag suits the panel are drawn.
                if (Screen.View.ScreenType == ScreenTypes.TIMELINE_VIEW)
                {
                    foreach (Task T in AllTasks)
                    {
                        n++; /// index

                        if (mCollapsed[n].Level != 0) continue;

                        idx = mCollapsed[n].Index - mStartTask;
                        if (idx < 0) continue;

                        // A timeline task occupies one row.
                        barhght = 1;
                        int nj1 = 0;
                        // Only the main panel stops at the area's bottom; the milestone panel
                        // walks every task.
                        if (panelTasks.Name == "mainPanel")
                            if (TaskTop - mPoint.Y > gh) break;

                        bool IsInHighlightRow = true;

                        j1++;

                        for (int j2 = 0; j2 + nj1 < barhght; j2++)
                        {

                            // TaskTop comes from TimelineRow rather than accumulating, so shown
                            // tasks may share a row.
                            TaskTop = mPoint.Y + T.TimelineRow * mTaskHeight;
                            if (T.IsNull == false)
                            {
                                if (TaskTop > gh + mPoint.Y + mTaskHeight) break;

                                // StartDate is never earlier than mSDate; a task starting at or
                                // before mSDate gets PosI 0 from the branch below.
                                DateTime StartDate = mSDate > (DateTime)T.Start ? mSDate : (DateTime)T.Start;

                                if (StartDate.Ticks - mSDate.Ticks == 0) PosI = 0;
                                else
                                {
                                    var a = ((DateTime)T.Start - mSDate).TotalDays;
                                    PosI = (int)(((StartDate.Ticks - mSDate.Ticks) / (float)TimeSpan.TicksPerDay - a) * mUnitSize);
                                }

                                PosI += mPoint.X;
                                PseudoDrawing.PointF p25 = new PseudoDrawing.PointF(PosI, (int)(TaskTop - mTaskHeight));

                                if (IsInHighlightRow)
                                {
                                    if (mView.ScreenType == ScreenTypes.TIMELINE_VIEW)
                                    {
                                        if ((bool)T.Milestone)
                                        {
                                            if (panelTasks.Name == "mainPanel")
                                            {
                                                p25.Y = mPoint.Y + AreaSize.Height; //Milestone is not drawn in mainPanel
                                            }
                                            else if (panelTasks.Name == "milestonesPanel")
                                            {
                                                p25.Y = mPoint.Y;
                                            }
                                        }

                                        // Non-milestones draw only in the main panel and
                                        // milestones only in the milestone panel.
                                        if (panelTasks.Name == "mainPanel" && !(bool)T.Milestone
                                            || panelTasks.Name == "milestonesPanel" && (bool)T.Milestone)
                                        {
                                            Common.DrawTask.DrawBar3D(T, g, (MPPFile)mFile,
                                                isPrinting, (ViewData)mView,
                                                new PseudoDrawing.SizeF((float)mUnitSize, mTaskHeight * Zoom.Y / 100f), p25, n_SCF,
                                                T.TimelineRow, true, mMinUnitSize, (mCollapsed[n].Level == 0),
                                                Zoom);
                                        }
                                    }
                                }
                            }
                        }

                        j++;
                    }
                }
                else
                {
                    foreach (Task T in AllTasks)
                    {
                        n++; /// index


                        if (mCollapsed[n].Level != 0) continue;

                        idx = mCollapsed[n].Index - mStartTask;
                        if (idx < 0) continue;

                        int tmpr = 0;

                        if (T.Styles.Contains(mView.Name))
                            tmpr = ((Format)T.Styles[mView.Name]).Rows;

                        barhght = tmpr == 0 ? Math.Max(linkrowheight, mView.Table.RowHeight) : Math.Max(linkrowheight, tmpr);

                        int nj1 = 0;

                        if (TaskTop - mPoint.Y > gh) break;

                        bool IsInHighlightRow = true;

                        // The highlight fills the whole row, all barhght sub-rows, when the
                        // setting is on and no grid cell is printing.
                        if (n == Highlight && Global.app.AppSettings.ShowHighlight && !GridControl.TCell.IsForPrint)
                        {

                            // The highlight starts at x 0 and spans the area width.
                            Rectangle rtH = new Rectangle(0, (int)TaskTop, gw, mTaskHeight * barhght);
                            g.FillRectangle(rBack, rtH);
                        }

                        j1++;


                        // Same sub-row walk as the other row methods: text rows above or below a
                        // bar row add height and count toward barhght.
                        for (int j2 = 0; j2 + nj1 < barhght; j2++)
                        {
                            if (j2 < 4 && mView.TextTop[j2] == 1)
                            {
                                TaskTop = TaskTop + mTaskHeight;
                                nj1++;
                                if (j2 + nj1 >= barhght) break;
                            }

                            TaskTop += mTaskHeight;
                            if (T.IsNull == false)
                            {
                                if (TaskTop > gh + mPoint.Y + mTaskHeight) break;

                                // x is days from mSDate less the task's start metric, times unit
                                // width. y centres the bar: a 20 px sub-row with a 12 px bar at
                                // 100% puts it 4 px below the sub-row top.
                                PosI = (float)(((((DateTime)T.Start).Ticks - mSDate.Ticks) / (float)TimeSpan.TicksPerDay - T.Metrics.Start) * mUnitSize);
                                PosI += mPoint.X;
                                PseudoDrawing.PointF p26 = new PseudoDrawing.PointF(PosI, TaskTop - mTaskHeight + ((mTaskHeight - mView.GLayout.BarHeight * Zoom.Y / 100f) / 2));

                                if (IsInHighlightRow)
                                {

                                    // A hidden bar is skipped unless it is a rollup; the continue
                                    // also skips the blank test and the text-below step for this
                                    // sub-row.
                                    if ((bool)T.HideBar && !(bool)T.Rollup)
                                        continue;  /// --- bar is hidden

                                    // 3D or flat bars by application setting; the team planner
                                    // takes its bar height from TPLayout instead of GLayout.
                                    if (Global.app.AppSettings.is3D)
                                    {
                                        if (mView.ScreenType == ScreenTypes.TEAM_PLANNER_VIEW)
                                        {
                                            Common.DrawTask.DrawBar3D(T, g, (MPPFile)mFile,
                                            isPrinting, (ViewData)mView,
                                            new PseudoDrawing.SizeF((float)mUnitSize, mView.TPLayout.BarHeightTeamPlanner * Zoom.Y / 100f), p26, n_SCF,
                                            j2, true, mMinUnitSize, (mCollapsed[n].Level == 0),
                                            Zoom);
                                        }
                                        else
                                        {
                                            Common.DrawTask.DrawBar3D(T, g, (MPPFile)mFile,
                                               isPrinting, (ViewData)mView,
                                               new PseudoDrawing.SizeF((float)mUnitSize, mView.GLayout.BarHeight * Zoom.Y / 100f), p26, n_SCF,
                                               j2, true, mMinUnitSize, (mCollapsed[n].Level == 0),
                                               Zoom);
                                        }

                                    }
                                    else
                                    {
                                        if (mView.ScreenType == ScreenTypes.TEAM_PLANNER_VIEW)
                                        {
                                            Common.DrawTask.DrawBar(T, g, (MPPFile)mFile,
                                            isPrinting, (ViewData)mView,
                                            new PseudoDrawing.SizeF((float)mUnitSize, mView.TPLayout.BarHeightTeamPlanner * Zoom.Y / 100f), p26, n_SCF,
                                            j2, true, mMinUnitSize, (mCollapsed[n].Level == 0),
                                            Zoom);
                                        }
                                        else
                                        {
                                            Common.DrawTask.DrawBar(T, g, (MPPFile)mFile,
                                               isPrinting, (ViewData)mView,
                                               new PseudoDrawing.SizeF((float)mUnitSize, mView.GLayout.BarHeight * Zoom.Y / 100f), p26, n_SCF,
                                               j2, true, mMinUnitSize, (mCollapsed[n].Level == 0),
                                               Zoom);
                                        }

                                    }
                                }

                                // The blank test uses the extents the bar drawer just wrote,
                                // widened by the text drawn left and right of the bar.
                                if (IsBlank && T.IsNull == false)
                                {
                                    Rectangle trect = new Rectangle((float)(T.DrawStart + T.DrawOffset.X - T.LeftBarTextLength), p26.Y, (float)(T.DrawFinish - T.DrawStart + T.LeftBarTextLength + T.RightBarTextLength), mTaskHeight);
                                    if (r.IntersectsWith((RectangleF)trect)) IsBlank = false;
                                }
                            }

                            if (j2 < 4 && mView.TextBottom[j2] == 1)
                            {
                                TaskTop = TaskTop + mTaskHeight;
                                nj1++;
                                if (j2 + nj1 >= barhght) break;
                            }
                        }


                        if (barhght > 1)
                            TaskTop += (barhght - 1) * (unscaledTaskHeight * Zoom.Y / 100f - mTaskHeight);

                        j++;

                    }
                }
            }
            else
            { /// Views other then Default


                /// Resource Usage
                if (resourceItems)
                {


                    // Each resource takes RollupAssignments.Rows sub-rows; its bars are drawn only
                    // in the team planner.
                    foreach (Resource T in AllTasks)
                    {
                        n++; /// index

                        if (mCollapsed[n].Level != 0) continue;

                        idx = mCollapsed[n].Index - mStartTask;
                        if (idx < 0) continue;

                        int nj1 = 0;

                        barhght = T.RollupAssignments.Rows;

                        int nj2 = 0;

                        if (TaskTop - mPoint.Y > gh) break;

                        bool IsInHighlightRow = true;

                        j1++;


                        for (int nj3 = 0; nj3 + nj2 < barhght; nj3++)
                        {

                            TaskTop = TaskTop + mTaskHeight;
                            if (TaskTop > gh + mPoint.Y + mTaskHeight) break;

                            // The x origin is the project's earliest start day, converted to
                            // pixels from mSDate.
                            PosI = (float)((((DateTime)T.ParentFile.EarliestStart.Date).Ticks - mSDate.Ticks) / (float)TimeSpan.TicksPerDay * mUnitSize);
                            PosI += mPoint.X;
                            PseudoDrawing.PointF p26 = new PseudoDrawing.PointF(PosI, (int)(TaskTop - mTaskHeight));


                            if (IsInHighlightRow)
                            {
                                if (mView.ScreenType == ScreenTypes.TEAM_PLANNER_VIEW)
                                {
                                    Common.DrawResource.DrawBar(T, g, (MPPFile)mFile,
                                                isPrinting, (ViewData)mView,
                                                new PseudoDrawing.SizeF((float)mUnitSize, mView.TPLayout.BarHeightTeamPlanner * Zoom.Y / 100f), p26, n_SCF,
                                                nj3, true, mMinUnitSize, true, true, Zoom);

                                }
                            }

                        }

                        j++;
                    }
                }
                else
                {/// Assignment usage
                    // Each unscheduled assignment without a resource reserves one row above the
                    // list before any assignment is drawn.
                    foreach (ResourceAssignment T in mFile.GetAllUnassigned())
                    {
                        if ((T.Resource == null) && T.IsUnscheduled)
                            TaskTop = TaskTop + mTaskHeight;
                    }

                    // Assignments are not filtered by Level; each takes exactly one row.
                    foreach (ResourceAssignment T in AllTasks)
                    {
                        n++; /// index
                        idx = mCollapsed[n].Index - mStartTask;
                        if (idx < 0) continue;


                        int nj1 = 0;
                        barhght = 1; //1 Assignment means 1 bar
                        int nj2 = 0;

                        if (TaskTop - mPoint.Y > gh) break;

                        bool IsInHighlightRow = true;

                        j1++;


                        for (int nj3 = 0; nj3 + nj2 < barhght; nj3++)
                        {

                            TaskTop = TaskTop + mTaskHeight;
                            if (TaskTop > gh + mPoint.Y + mTaskHeight) break;


                            PosI = (int)((((DateTime)T.ParentFile.EarliestStart.Date).Ticks - mSDate.Ticks) / (float)TimeSpan.TicksPerDay * mUnitSize);
                            PosI += mPoint.X;
                            PseudoDrawing.PointF p26 = new PseudoDrawing.PointF(PosI, (int)(TaskTop - mTaskHeight));


                            if (IsInHighlightRow)
                            {
                                if (mView.ScreenType == ScreenTypes.TEAM_PLANNER_VIEW)
                                {
                                    Common.DrawAssignment.DrawBar(T, g, (MPPFile)mFile,
                                                isPrinting, (ViewData)mView,
                                                new PseudoDrawing.SizeF((float)mUnitSize, (int)(mView.TPLayout.BarHeightTeamPlanner * Zoom.Y / 100)), p26, n_SCF,
                                                nj3, true, mMinUnitSize, true, true, Zoom);

                                }
                            }

                        }

                        j++;
                    }
                }
            }

            mVisNow = j;
            return (int)TaskTop;
        }

        /// <summary>
        /// Draw Subtask marker
        /// </summary>
        private void DrawSubtasks(Task xTask, PseudoDrawing.Graphics g,
            MPPFile mFile,
            bool isPrinting,
            ViewData mView,
            PseudoDrawing.SizeF mSize,
            PseudoDrawing.Point mOffset,
            string mDatePattern, int mRow,
            bool mShowDeadline, float mUnitSize)
        {
            return;
        }





        /// <summary>
        /// Draw Links
        /// </summary>
        private void DrawLinks2(PseudoDrawing.Graphics g,
            PseudoDrawing.PointF mPoint,
            float mStartVisibleTask, float VisibleHeightPixels, DateTime mSDate,
            PseudoDrawing.Point Zoom, float mRowHeight)
        {
            // Draws dependency links in two passes: the first records each row's link-row y and
            // its position among on-screen rows, the second draws each successor relation as lines
            // and an arrowhead by relation type and link style, appending segments to the
            // relation's RelRegion path and listing it in allRelations. mRowHeight arrives zoomed;
            // the pen width is Zoom.Y/100 capped at 1.
            float scale = Zoom.Y / 100f < 1 ? Zoom.Y / 100f : 1;

            allRelations.Clear();
            int Scale = Zoom.X;
            int linkrowheight = mView.BarRows;


            // AllTasks and mCollapsed must be the same length; otherwise a red notice is drawn at
            // the area origin and no links are drawn.
            if (((System.Collections.Generic.List<object>)AllTasks).Count != mCollapsed.Length)
            {
                g.DrawString("DrawLinks2: AllTasks.Count != mCollapsed.Length",
                    new PseudoDrawing.Font("Arial", 10f, PseudoDrawing.FontStyle.Bold),
                    PseudoDrawing.Brushes.Red, mPoint);
                return;
            }

            /// Make hash for performance and ignore collapsed tasks in link
            Dictionary<Task, int> HashTask = new Dictionary<Task, int>();

            // Maps each task to its real index so a successor's row is found without a scan; a
            // task listed twice keeps its last index.
            for (int j = 0; j < AllTasks.Count; j++)
            {
                Task T = AllTasks[j] as Task;
                HashTask[T] = j;
            }

            for (int i = 0; i < mView.BarRows; i++) linkrowheight = linkrowheight + mView.TextTop[i] + mView.TextBottom[i];

            // linkStartRow and linkFinishRow bound, by real index, the first and last rows on
            // screen; relations with both ends above or both below this span are skipped later.
            int linkStartRow = -1;
            int linkFinishRow = -1;
            LinksStructure[] mLinksStructure = new LinksStructure[mCollapsed.Length];

            int i1 = -1; // current index in the loop
            int indexInVisibleRows = -1;
            int indexInScreen = -1;
            float totalheight = 0;
            foreach (Task T in AllTasks)
            {
                i1++;
                var c = mCollapsed[i1];

                if (c.Level == 0)
                {
                    indexInVisibleRows++;
                }

                // Default y: just above the top edge (-mRowHeight) while nothing has been stacked,
                // i.e. for rows before the first on-screen one, and 0 otherwise.
                float TM = 0;
                if (totalheight == 0) TM = -mRowHeight;

                // Rows reached after the stack passes the visible height get a y just below the
                // bottom edge, so links to them run off the screen downward.
                bool above_bottom = totalheight > VisibleHeightPixels;
                if (above_bottom) TM = VisibleHeightPixels + mRowHeight;

                /// Take first visible task
                if (linkStartRow == -1 && indexInVisibleRows == mStartVisibleTask) linkStartRow = i1;

                // Only shown rows from the first on-screen row onward, while the stack is within
                // the visible height, get an on-screen index and a computed y.
                if (c.Level == 0 && linkStartRow > -1 && totalheight <= VisibleHeightPixels)
                {

                    indexInScreen++;
                    linkFinishRow = i1;

                    int tmpr = 0;
                    if (T.Styles.Contains(mView.Name))
                        tmpr = ((Format)T.Styles[mView.Name]).Rows;
                    int barhght = tmpr != 0 ? Math.Max(linkrowheight, tmpr) : Math.Max(linkrowheight, mView.Table.RowHeight);

                    int vlh = 0;
                    float textheight = 0;

                    for (int x2 = 0; x2 + vlh < barhght; x2++)
                    {

                        if (x2 < 4 && mView.TextTop[x2] == 1)
                        {
                            totalheight += mRowHeight;
                            textheight += mRowHeight;
                            vlh++;

                            if (x2 + vlh >= barhght) break;
                        }


                        // The link leaves from the sub-row stored in LinkRow for this view,
                        // sub-row 0 when none is stored.
                        int linkRowCandidate = T.LinkRow.Contains(mView.Name)
                            ? (int)T.LinkRow[mView.Name]
                            : 0;

                        // y is the height stacked above this sub-row with its text-row part
                        // rescaled by Zoom.Y. Example: 20 px rows, one text row above, zoom 100:
                        // 20 - 20 + 20 = 20; at zoom 50 it is 20 - 20 + 10 = 10.
                        if (linkRowCandidate == x2)
                        {
                            // row with the link is found
                            TM = totalheight - textheight + textheight * Zoom.Y / 100f;
                        }

                        totalheight += mRowHeight;
                        if (x2 < 4 && mView.TextBottom[x2] == 1)
                        {
                            totalheight += mRowHeight;
                            textheight += mRowHeight;
                            vlh++;
                            if (x2 + vlh >= barhght) break;
                        }
                    }

                }

                // Every row gets an entry, hidden rows included, so entries line up with
                // mCollapsed.
                mLinksStructure[i1] = new LinksStructure();
                mLinksStructure[i1].mTask = T;
                mLinksStructure[i1].IndexInScreen = indexInScreen;
                mLinksStructure[i1].Y = TM;


            }

            PseudoDrawing.PointF[] p11 = new PseudoDrawing.PointF[3];

            /// For each visible task
            int n = -1; // current index in the loop

            Rectangle ClipBounds = g.ClipBounds;
            float gw, gh;
            gw = ClipBounds.Width;
            gh = VisibleHeightPixels;

#pragma warning disable 168
            float b = 0;
            // b converts days to pixels: every bar end below is its day offset from mSDate times
            // b.
            b = GanttUnit.GetStep(mTimescale, mFile.DatePattern,
                mTimescale.BottomTier.Units, mTimescale.Size,
                mTimescale.BottomTier.Count, mTimescale.Same, Scale);


            // At 100% zoom the pen term PenW is 2, the arrowhead 10 px wide and 6 px long, the
            // bend offset 10 px and the minimum gap 6 px; at 50% they halve to 1, 5, 3, 5 and 3.
            float PenW = 2 * Zoom.Y / 100f;
            float pw = 10 * Zoom.Y / 100f; // width of arrow
            float ah = 6 * Zoom.Y / 100f; // length of arrow
            float pw2 = 10 * Zoom.Y / 100f; // offset of link bend
            float ah2 = 6 * Zoom.Y / 100f; // minimal gap of link
            n = -1; // current index in the loop

            foreach (Task A in (ArrayList)AllTasks)
            {
                n++; /// index
                var collapsed = mCollapsed[n];
                // Predecessors that are hidden or have HideBar set draw no links.
                if (collapsed.Level != 0 
                    || A.HideBar == true)
                    continue;

                if (!A.LinkColor.ContainsKey(mView.Name))
                {
                    A.SetLinksColor(mFile, mView.Name);
                }


                /// draw links
                if (A.UniqueIDSuccessors != null)
                {
                    /// ForEach link
                    LinksStructure ls = mLinksStructure[n];
                    int TFIS = ls.IndexInScreen;
                    foreach (MPPRelation tt in A.UniqueIDSuccessors)
                    {
                        Task B = tt.RelTask;
                        // Each relation gets a fresh path in every pass. Segments of this pass are
                        // added to it.
                        tt.RelRegion = ScreenGantt.CreateGraphicsPath();

                        if (B.LinkColor.ContainsKey((System.String)mView.Name) == false)
                            continue;

                        if (!A.LinkColor.ContainsKey((System.String)mView.Name))
                            continue;

                        var indexTask = -1;
                        // Successors outside the list, hidden, or with HideBar set draw nothing;
                        // their relation keeps the empty path just created and is not added to
                        // allRelations.
                        if (!HashTask.TryGetValue(B, out indexTask)) continue;
                        if (!(indexTask >= 0 && mCollapsed[indexTask].Level == 0) || B.HideBar == true) continue;



                        LinksStructure yt = mLinksStructure[indexTask];

                        int indexRelationTaskInScreen = yt.IndexInScreen;

                        // A link is kept when at least one end lies between the first and last
                        // on-screen rows or the two ends straddle the screen.
                        if (n < linkStartRow && indexTask < linkStartRow) continue;
                        if (n > linkFinishRow && indexTask > linkFinishRow) continue;

                        /// Common draw line variables
                        float TY = mPoint.Y + ls.Y;
                        // TY and TM2 are the predecessor's and successor's link-row tops within
                        // the area; TFIS and TIS are their on-screen indexes, negative for rows
                        // above the screen.
                        float TIS = indexRelationTaskInScreen;
                        float TM2 = mPoint.Y + yt.Y;
                        float TX1, TY2;
                        int barTA, barTF, barTM;
                        int barRA, barRF, barRM;
                        PseudoDrawing.Color RelationLinkColor = ConvertMPP.Color(A.LinkColor[mView.Name]);

                        // Per-view shape flags for each bar end; below they widen the link anchors
                        // by ah2 per unit.
                        barTA = A.Metrics.ShapeStart[mView.Name];
                        barTF = A.Metrics.ShapeFinish[mView.Name];
                        barTM = A.Metrics.ShapeMiddle[mView.Name];
                        barRA = B.Metrics.ShapeStart[mView.Name];
                        barRF = B.Metrics.ShapeFinish[mView.Name];
                        barRM = B.Metrics.ShapeMiddle[mView.Name];

                        // Bar ends in pixels from mSDate; e.g. a finish 3.5 days after mSDate with
                        // b 24 gives AF 84.
                        float AS = (((DateTime)A.Start).Ticks - mSDate.Ticks) / (float)TimeSpan.TicksPerDay * b;
                        float AF = (((DateTime)A.Finish).Ticks - mSDate.Ticks) / (float)TimeSpan.TicksPerDay * b;
                        float RS = (((DateTime)B.Start).Ticks - mSDate.Ticks) / (float)TimeSpan.TicksPerDay * b;
                        float RF = (((DateTime)B.Finish).Ticks - mSDate.Ticks) / (float)TimeSpan.TicksPerDay * b;

                        // round values to parts of day
                        if (mView.GLayout.RoundBars && mTimescale.BottomTier.Units <= UnitsTypes.Days)
                        {
                            // With round bars and a bottom tier at or below Days, ends at the
                            // default start time snap down to a multiple of sy1, ends at the
                            // default end time round up, and zero-length or milestone ends snap
                            // together. Example: sy1 20, AF 47 at default end becomes 60; AS 47 at
                            // default start becomes 40.
                            float sy1 = Math.Min(b, GanttUnit.GetUnitSize(mTimescale, mFile.DatePattern, Scale));
                            if (AS == AF || (bool)A.Milestone)
                            {
                                if (A.Start.Date.Hour == mFile.DateTimeSettings.DefaultStartTimeAsDate.Hour
                                    && A.Start.Date.Minute == mFile.DateTimeSettings.DefaultStartTimeAsDate.Minute)
                                {
                                    AS = (int)(AS / sy1) * sy1;
                                    AF = AS;
                                }
                                else
                                {
                                    // A milestone not at the default start time rounds its finish
                                    // up and puts both ends there.
                                    AS = -0f + (int)((AF) / sy1 + ((int)((AF) / sy1) != (AF) / sy1 ? 1 : 0)) * sy1;
                                    AF = AS;
                                }
                            }
                            else
                            {
                                if (A.Finish.Date.Hour == mFile.DateTimeSettings.DefaultEndTimeAsDate.Hour
                                    && A.Finish.Date.Minute == mFile.DateTimeSettings.DefaultEndTimeAsDate.Minute)
                                {
                                    AF = (int)((AF) / sy1 + ((int)((AF) / sy1) != (AF) / sy1 ? 1 : 0)) * sy1;
                                }

                                if (A.Start.Date.Hour == mFile.DateTimeSettings.DefaultStartTimeAsDate.Hour
                                    && A.Start.Date.Minute == mFile.DateTimeSettings.DefaultStartTimeAsDate.Minute)
                                {
                                    AS = (int)(AS / sy1) * sy1;
                                }
                            }

                            if (RS == RF || (bool)B.Milestone)
                            {
                                if (B.Start.Date.Hour == mFile.DateTimeSettings.DefaultStartTimeAsDate.Hour
                                    && B.Start.Date.Minute == mFile.DateTimeSettings.DefaultStartTimeAsDate.Minute)
                                {
                                    RS = (int)(RS / sy1) * sy1;
                                    RF = RS;
                                }
                                else
                                {
                                    RF = -0f + (int)((RF) / sy1 + ((int)((RF) / sy1) != (RF) / sy1 ? 1 : 0)) * sy1;
                                    RS = RF;
                                }
                            }
                            else
                            {
                                if (B.Finish.Date.Hour == mFile.DateTimeSettings.DefaultEndTimeAsDate.Hour
                                    && B.Finish.Date.Minute == mFile.DateTimeSettings.DefaultEndTimeAsDate.Minute)
                                {
                                    RF = (int)((RF) / sy1 + ((int)((RF) / sy1) != (RF) / sy1 ? 1 : 0)) * sy1;
                                }

                                if (B.Start.Date.Hour == mFile.DateTimeSettings.DefaultStartTimeAsDate.Hour
                                    && B.Start.Date.Minute == mFile.DateTimeSettings.DefaultStartTimeAsDate.Minute)
                                {
                                    RS = (int)(RS / sy1) * sy1;
                                }
                            }

                        }

                        // A bar with neither a middle nor a finish shape is treated as ah2 wide
                        // from its start.
                        if (barTM == 0 && barTF == 0) AF = AS + 1 * ah2;
                        if (barRM == 0 && barRF == 0) RF = RS + 1 * ah2;

                        // Starts move left and finishes right by ah2 per shape unit; e.g. barTA 1
                        // at 100% moves AS 6 px left.
                        AS = AS + barTA * ah2 * -1;
                        AF = AF + barTF * ah2;
                        RS = RS + barRA * ah2 * -1;
                        RF = RF + barRF * ah2;

                        /// offset to diagram
                        AS = AS + mPoint.X;
                        AF = AF + mPoint.X;
                        RS = RS + mPoint.X;
                        RF = RF + mPoint.X;

                        // Segments appended below go into the fresh path made for this relation.
                        PseudoDrawing.GraphicsPath path = (PseudoDrawing.GraphicsPath)tt.RelRegion;

                        switch (tt.Type)
                        {
                            case RelationEnum.FINISH_TO_FINISH:
                                // Finish to finish: out from A's finish to pw2 past the later
                                // finish, vertically to B's link row, then back pw2 to an
                                // arrowhead pointing left.
                                TY = TY + mRowHeight / 2;
                                TX1 = (RF > AF) ? RF : AF;
                                TX1 = TX1 + pw2;

                                // Segments at the predecessor end are drawn only when its row is
                                // on screen; the vertical is always drawn and left to the clip.
                                if (TFIS >= 0 && TY <= gh + mPoint.Y)
                                {
                                    path.AddLine(AF, TY, TX1, TY);
                                    g.DrawLine(new PseudoDrawing.Pen(RelationLinkColor, scale), AF, TY, TX1, TY);
                                }

                                TY2 = TM2 + mRowHeight / 2;
                                path.AddLine(TX1, TY, TX1, TY);
                                g.DrawLine(new PseudoDrawing.Pen(RelationLinkColor, scale), TX1, TY, TX1, TY2);
                                // The successor-end segment and arrowhead appear only when B's row
                                // is on screen.
                                if (TIS >= 0 && TM2 <= gh + mPoint.Y)
                                {

                                    path.AddLine(TX1, TY2, TX1 - pw2, TY2);
                                    g.DrawLine(new PseudoDrawing.Pen(RelationLinkColor, scale), TX1, TY2, TX1 - pw2, TY2);

                                    // Arrowhead: a triangle with its tip at TX1 - pw2 and its
                                    // pw-wide base ah to the right.
                                    p11[0].X = TX1 - pw2 + ah;
                                    p11[0].Y = TY2 - pw / 2;

                                    p11[1].X = TX1 - pw2 + ah;
                                    p11[1].Y = TY2 + pw / 2;

                                    p11[2].X = TX1 - pw2;
                                    p11[2].Y = TY2;

                                    path.AddPolygon(p11);
                                    g.FillPolygon(new PseudoDrawing.SolidBrush(RelationLinkColor), p11);
                                }
                                break;
                            case RelationEnum.FINISH_TO_START:
                                // Boxed style draws a plain right-angle path when the gap RS - AF
                                // exceeds 2·ah2, 12 px at 100%.
                                if (mView.GLayout.LinkType == LinkTypeEnum.BOXED)
                                {
                                    if ((RS - AF) > ah2 * 2)
                                    {
                                        TY = TY + mRowHeight / 2;
                                        TX1 = (RS > AF) ? RS : AF;
                                        // The horizontal stops pw2 short of B's start, where the
                                        // vertical drop runs.
                                        TX1 = TX1 - pw2;

                                        if (TFIS >= 0 && TY <= gh + mPoint.Y)
                                            g.DrawLine(new PseudoDrawing.Pen(RelationLinkColor, scale), AF, TY, TX1, TY);

                                        /// Line from TY down to the successor row
                                        g.DrawLine(new PseudoDrawing.Pen(RelationLinkColor, scale), RS - pw2, TY, RS - pw2, TM2 + mRowHeight / 2);

                                        if (TIS >= 0 && TM2 <= gh + mPoint.Y)
                                        {
                                            g.DrawLine(new PseudoDrawing.Pen(RelationLinkColor, scale), RS - pw2, TM2 + mRowHeight / 2, RS, TM2 + mRowHeight / 2);

                                            TX1 = RS;
                                            TY2 = TM2 + mRowHeight / 2;

                                            p11[0].X = TX1 - ah;
                                            p11[0].Y = TY2 - pw / 2;

                                            p11[1].X = TX1 - ah;
                                            p11[1].Y = TY2 + pw / 2;

                                            p11[2].X = TX1;
                                            p11[2].Y = TY2;

                                            g.FillPolygon(new PseudoDrawing.SolidBrush(RelationLinkColor), p11);
                                        }
                                    }
                                    else
                                    {
                                        /// Make bend outside the task
                                        TY = TY + mRowHeight / 2;
                                        // Too small a gap: go pw2/2 past the later of RS and AF,
                                        // half a row toward B (h is +1, downward, when B is lower
                                        // on screen), back left to RS - pw2, then down to B.
                                        TX1 = (RS > AF) ? RS : AF;
                                        TX1 = TX1 + pw2 / 2;

                                        if (TFIS >= 0 && TY <= gh + mPoint.Y)
                                            g.DrawLine(new PseudoDrawing.Pen(RelationLinkColor, scale), AF, TY, TX1, TY);

                                        int h = (TFIS < TIS) ? 1 : -1;

                                        if (TFIS >= 0 && TY <= gh + mPoint.Y)
                                        {
                                            g.DrawLine(new PseudoDrawing.Pen(RelationLinkColor, scale), TX1, TY, TX1, TY + mRowHeight / 2 * h);
                                            TY = TY + mRowHeight / 2 * h; /// offset from center(task row)
                                            g.DrawLine(new PseudoDrawing.Pen(RelationLinkColor, scale), RS - pw2, TY, TX1, TY);
                                        }

                                        g.DrawLine(new PseudoDrawing.Pen(RelationLinkColor), RS - pw2, TY, RS - pw2, TM2 + mRowHeight / 2);

                                        if (TIS >= 0 && TM2 <= gh + mPoint.Y)
                                        {
                                            g.DrawLine(new PseudoDrawing.Pen(RelationLinkColor, scale), RS - pw2, TM2 + mRowHeight / 2, RS, TM2 + mRowHeight / 2);

                                            TX1 = RS;
                                            TY2 = TM2 + mRowHeight / 2;

                                            p11[0].X = TX1 - ah;
                                            p11[0].Y = TY2 - pw / 2;

                                            p11[1].X = TX1 - ah;
                                            p11[1].Y = TY2 + pw / 2;

                                            p11[2].X = TX1;
                                            p11[2].Y = TY2;

                                            g.FillPolygon(new PseudoDrawing.SolidBrush(RelationLinkColor), p11);

                                        }
                                    }
                                }
                                else
                                {
                                    // Standard style: horizontal from A's finish to pw2/2 past the
                                    // later of RS and AF.
                                    TY = TY + mRowHeight / 2;
                                    TX1 = (RS > AF) ? RS : AF;
                                    TX1 = TX1 + pw2 / 2;

                                    if (TFIS >= 0 && TY <= gh + mPoint.Y)
                                    {
                                        path.AddLine(AF, TY, TX1, TY);
                                        g.DrawLine(new PseudoDrawing.Pen(RelationLinkColor, scale), AF, TY, TX1, TY);
                                    }

                                    // When B starts no more than 2·ah2 left of A's finish the link
                                    // drops straight to B's bar, otherwise it bends back around.
                                    // Example at 100%: AF 100 and RS 92 drop straight; RS 80
                                    // bends.
                                    if ((RS - AF) > ah2 * (-2))
                                    {
                                        /********** Finish to Start, arrow down ***********/
                                        TY2 = (TFIS < TIS) ? TM2 : TM2 + mRowHeight;

                                        // TY2 is the top of B's row when B is below A on screen,
                                        // else its bottom, so the arrow meets the near edge.
                                        g.DrawLine(new PseudoDrawing.Pen(RelationLinkColor, scale), TX1, TY, TX1, TY2);

                                        if (TIS >= 0 && TM2 <= gh + mPoint.Y)
                                        {
                                            // jj points the arrowhead down when B is below, up
                                            // otherwise; q1 shifts an upward arrow by one pixel.
                                            int jj = (TFIS < TIS) ? 1 : -1;
                                            int q1 = (TFIS < TIS) ? 0 : -1;

                                            p11[0].X = TX1 - (pw / 2);
                                            p11[0].Y = TY2 + (PenW - ah) * jj + q1;

                                            p11[1].X = TX1 + (pw / 2);
                                            p11[1].Y = TY2 + (PenW - ah) * jj + q1;

                                            p11[2].X = TX1;
                                            p11[2].Y = TY2 + PenW * jj + q1;

                                            path.AddPolygon(p11);

                                            g.FillPolygon(new PseudoDrawing.SolidBrush(RelationLinkColor), p11);
                                        }
                                    }
                                    else
                                    {
                                        /********** Finish to Start with bend ***********/
                                        int h = (TFIS < TIS) ? 1 : -1;
                                        if (TFIS >= 0 && TY <= gh + mPoint.Y)
                                        {
                                            path.AddLine(TX1, TY, TX1, TY + mRowHeight / 2 * h);
                                            g.DrawLine(new PseudoDrawing.Pen(RelationLinkColor, scale), TX1, TY, TX1, TY + mRowHeight / 2 * h);
                                            TY = TY + mRowHeight / 2 * h;

                                            path.AddLine(RS - pw2, TY, TX1, TY);
                                            g.DrawLine(new PseudoDrawing.Pen(RelationLinkColor, scale), RS - pw2, TY, TX1, TY);
                                        }

                                        path.AddLine(RS - pw2, TY, RS - pw2, TM2 + mRowHeight / 2);
                                        g.DrawLine(new PseudoDrawing.Pen(RelationLinkColor, scale), RS - pw2, TY, RS - pw2, TM2 + mRowHeight / 2);

                                        if (TIS >= 0 && TM2 <= gh + mPoint.Y)
                                        {
                                            path.AddLine(RS - pw2, TM2 + mRowHeight / 2, RS, TM2 + mRowHeight / 2);
                                            g.DrawLine(new PseudoDrawing.Pen(RelationLinkColor, scale), RS - pw2, TM2 + mRowHeight / 2, RS, TM2 + mRowHeight / 2);

                                            TX1 = RS;
                                            TY2 = TM2 + mRowHeight / 2;


                                            p11[0].X = TX1 - ah;
                                            p11[0].Y = TY2 - pw / 2;

                                            p11[1].X = TX1 - ah;
                                            p11[1].Y = TY2 + pw / 2;

                                            p11[2].X = TX1;
                                            p11[2].Y = TY2;

                                            path.AddPolygon(p11);
                                            g.FillPolygon(new PseudoDrawing.SolidBrush(RelationLinkColor), p11);
                                        }
                                    }
                                }

                                break;
                            case RelationEnum.START_TO_FINISH:
                                // Start to finish: left pw2 from A's start, half a row toward B,
                                // across to pw2 past B's finish, vertically to B's link row, then
                                // left pw2 to an arrowhead at RF.
                                TY = TY + mRowHeight / 2;
                                TX1 = AS - pw2;

                                if (TFIS >= 0 && TY <= gh + mPoint.Y)
                                {
                                    path.AddLine(AS, TY, TX1, TY);
                                    g.DrawLine(new PseudoDrawing.Pen(RelationLinkColor, scale), AS, TY, TX1, TY);

                                    float TY3 = (TFIS < TIS) ? TY + mRowHeight / 2 : TY - mRowHeight / 2;

                                    path.AddLine(TX1, TY, TX1, TY3);
                                    g.DrawLine(new PseudoDrawing.Pen(RelationLinkColor, scale), TX1, TY, TX1, TY3);

                                    path.AddLine(TX1, TY3, RF + pw2, TY3);
                                    g.DrawLine(new PseudoDrawing.Pen(RelationLinkColor, scale), TX1, TY3, RF + pw2, TY3);
                                }

                                // TY moves half a row toward B whether or not the predecessor end
                                // was drawn, so the vertical starts at the bend level.
                                TY = (TFIS < TIS) ? TY + mRowHeight / 2 : TY - mRowHeight / 2;
                                TX1 = RF + pw2;
                                TY2 = TM2 + mRowHeight / 2;

                                path.AddLine(TX1, TY, TX1, TY2);
                                g.DrawLine(new PseudoDrawing.Pen(RelationLinkColor, scale), TX1, TY, TX1, TY2);

                                if (TIS >= 0 && TM2 <= gh + mPoint.Y)
                                {
                                    path.AddLine(TX1, TY2, TX1 - pw2, TY2);
                                    g.DrawLine(new PseudoDrawing.Pen(RelationLinkColor, scale), TX1, TY2, TX1 - pw2, TY2);

                                    p11[0].X = TX1 - pw2 + ah;
                                    p11[0].Y = TY2 - pw / 2;

                                    p11[1].X = TX1 - pw2 + ah;
                                    p11[1].Y = TY2 + pw / 2;

                                    p11[2].X = TX1 - pw2;
                                    p11[2].Y = TY2;

                                    path.AddPolygon(p11);
                                    g.FillPolygon(new PseudoDrawing.SolidBrush(RelationLinkColor), p11);
                                }
                                break;
                            case RelationEnum.START_TO_START:
                                // Start to start: left from A's start to pw2 before the earlier
                                // start, vertically to B's link row, then right to an arrowhead at
                                // RS.
                                TY = TY + mRowHeight / 2;
                                TX1 = (RS < AS) ? RS : AS;
                                TX1 = TX1 - pw2;

                                if (TFIS >= 0 && TY <= gh + mPoint.Y)
                                {
                                    path.AddLine(AS, TY, TX1, TY);
                                    g.DrawLine(new PseudoDrawing.Pen(RelationLinkColor, scale), AS, TY, TX1, TY);
                                }

                                TY2 = TM2 + mRowHeight / 2;
                                path.AddLine(TX1, TY, TX1, TY2);
                                g.DrawLine(new PseudoDrawing.Pen(RelationLinkColor, scale), TX1, TY, TX1, TY2);

                                if (TIS >= 0 && TM2 <= gh + mPoint.Y)
                                {
                                    path.AddLine(TX1, TY2, RS, TY2);
                                    g.DrawLine(new PseudoDrawing.Pen(RelationLinkColor, scale), TX1, TY2, RS, TY2);

                                    TX1 = RS - pw2;

                                    p11[0].X = TX1 + pw2 - ah;
                                    p11[0].Y = TY2 - pw / 2;

                                    p11[1].X = TX1 + pw2 - ah;
                                    p11[1].Y = TY2 + pw / 2;

                                    p11[2].X = TX1 + pw2;
                                    p11[2].Y = TY2;

                                    path.AddPolygon(p11);
                                    g.FillPolygon(new PseudoDrawing.SolidBrush(RelationLinkColor), p11);
                                }
                                break;
                        }

                        // Only relations that reached the drawing switch are listed.
                        allRelations.Add(tt);

                    }
                }
            }

        }

        /// <summary>
        /// Draw Drawings
        /// </summary>        
        private void DrawDrawings(PseudoDrawing.Graphics g, PseudoDrawing.PointF startPoint, PseudoDrawing.SizeF size,
            PseudoDrawing.Point Zoom, DateTime start, int startTask, int inFront)
        {
            // Paints the view's drawings whose ZOrder equals inFront: timescale-attached ones at a
            // date and a stored y moved up by the height of rows above startTask, and
            // task-attached ones relative to the extents DrawTasks last stored on the task.
            if (mView.Drawings == null) return;


            float mUnitSize = GanttUnit.GetStep(mTimescale, mFile.DatePattern,
                mTimescale.BottomTier.Units, mTimescale.Size,
                mTimescale.BottomTier.Count,
                mTimescale.BottomTier.Units == mTimescale.MiddleTier.Units && mTimescale.BottomTier.Count == mTimescale.MiddleTier.Count,
                Zoom.X);

            foreach (Drawing D in mView.Drawings)
            {
                if (inFront != D.ZOrder) continue;

                if (D.AttachedToTimescale) /// scope by TIMESCALE
                {
                    PseudoDrawing.PointF p = new PseudoDrawing.PointF(0, 0);

                    // x is the time from start to the drawing's date in days, times the unit
                    // width, truncated to whole pixels.
                    p.X = startPoint.X + (int)((D.Pos_Date_Tml.Ticks - start.Ticks) / (8.64E+11f) * mUnitSize);

                    int Tasks_Before_startTask_Height_Pix = 0;

                    /// Calculate y coordinate
                    int n = -1; // current index in the loop
                    foreach (Task T in AllTasks)
                    {
                        n++; /// real index
                        // Only rows before startTask are summed; the comparison uses the real loop
                        // index n.
                        if (n == startTask) break; /// n is index of task in view (linkedGrid.FirstVisibleRow)

                        if (mCollapsed[n].Level != 0) continue;

#pragma warning disable 168
                        int mTaskHeight = Math.Max(mView.MinRowHeight, mView.GLayout.BarHeight);

                        int tmpr = 0;
                        int linkrowheight = mView.BarRows;
                        for (int i = 0; i < mView.BarRows; i++)
                            linkrowheight += mView.TextTop[i] + mView.TextBottom[i];

                        if (T.Styles.Contains(mView.Name))
                            tmpr = ((Format)T.Styles[mView.Name]).Rows;

                        int barhght = tmpr == 0 ? Math.Max(linkrowheight, mView.Table.RowHeight) : Math.Max(linkrowheight, tmpr);

                        // Each shown row above adds barhght × sub-row height × Zoom.Y / 100 in
                        // integer arithmetic; e.g. 4 rows of 20 px at 50% add 40.
                        Tasks_Before_startTask_Height_Pix += barhght * mTaskHeight * Zoom.Y / 100;
                    }

                    p.Y = startPoint.Y + D.Pos_V_Tml - Tasks_Before_startTask_Height_Pix;

                    DrawDrawing.Draw(D, g, p, Zoom);
                }
                else
                {
                    // Drawings whose task id maps to null are skipped.
                    Task T = mFile.TasksIDs[D.Pos_ID_Task];
                    if (T == null) continue;

                    PseudoDrawing.PointF p = new PseudoDrawing.PointF(0, 0);

                    /// Calculate x
                    p.X = T.DrawOffset.X;
                    p.Y = T.DrawOffset.Y;
                    // AttachmentPoint 1 anchors at the bar's start; any other value anchors at its
                    // finish.
                    if (D.AttachmentPoint == 1) p.X += T.DrawStart; else p.X += T.DrawFinish;
                    p.X += D.Pos_H_Task + startPoint.X;

                    /// Calculate y
                    p.Y += D.Pos_V_Task + startPoint.Y;

                    // All-zero extents mean DrawTasks did not draw the task. Draw and the first
                    // Print call the rear drawings before DrawTasks, so these read the extents
                    // left by the previous DrawTasks call.
                    if (T.DrawFinish == 0 && T.DrawOffset.X == 0 && T.DrawOffset.Y == 0 && T.DrawStart == 0)
                    { /// --- hidden subtask
                    }
                    else
                    {
                        DrawDrawing.Draw(D, g, p, Zoom);
                    }
                }
            }

        }

        /// <summary>
        /// Row state: Level counts the collapses hiding the row (0 shown; Init uses -1 for a hidden
        /// summary row), and Index is the row's number among shown rows.
        /// </summary>
        public struct Collaps
        {
            public int Level;
            public int Index;
        }

        /// <summary>
        /// RealIndexForCollapsedWithIndexField gets the actual index into mCollapsed[] for 
        /// a particular value of mCollapsed[i].Index.
        /// (The complexity here has to do with hidden rows, which are totally ignored in determining 
        /// visible row height)
        /// </summary>
        /// <param name="index"></param>
        ///<Returns>
        /// True index of mCollapsed that has the index field value "index" or -1 if no index found.
        /// </Returns>
        public int RealIndexForCollapsedWithIndexField(int index)
        {
            // Linear scan returning the first match; after Expand or Collapse hidden rows repeat
            // the Index of the shown row before them, so the first match is that shown row.
            int i = -1;
            foreach (Collaps c in mCollapsed)
            {
                i += 1;
                if (c.Index == index) return i;
            }

            return -1;
        }

        /// <summary>
        /// Stores a new row count for one task row in its per-view Format, which the row-height
        /// sums in RowIndexForYPosition and the drawing methods read. Does nothing outside task
        /// lists; a length mismatch between AllTasks and mCollapsed or an out-of-range index
        /// throws.
        /// </summary>
        public void NumberOfRowsForRowChanged(int RowRealIndex, int NewNumberOfRows)
        {
            if (!taskItems) 
                return;

            if (AllTasks.Count != mCollapsed.Length)
                throw new Exception("Gantt.NumberOfRowsForRowChanged: AllTasks.Count - mCollapsed.Length = " + (AllTasks.Count - mCollapsed.Length));

            if (0 <= RowRealIndex && RowRealIndex < mCollapsed.Length)
            {
                Collaps c = mCollapsed[RowRealIndex];
                int i = RowRealIndex; // RowRealIndex is the index within both mCollapsed and AllTasks
                if (0 <= i && i < AllTasks.Count)
                {
                    Task T = (Task)AllTasks[i];
                    // An existing Format is edited in place; otherwise a new one holding only Rows
                    // is stored under the view name.
                    if (T.Styles.Contains(ViewName))
                    {
                        Format f = (Format)T.Styles[mView.Name];
                        f.Rows = NewNumberOfRows;
                    }
                    else
                    {
                        Format f = new Format();
                        f.Rows = NewNumberOfRows;
                        T.Styles[ViewName] = f;
                    }
                }
                else 
                    throw new Exception("Gantt.NumberOfRowsForRowChanged: index=" + i + "  mCollapsed.Length=" + mCollapsed.Length);
            }
            else 
                throw new Exception("Gantt.NumberOfRowsForRowChanged: RowRealIndex="+RowRealIndex+"  mCollapsed.Length="+mCollapsed.Length);
        }

        /// <summary>
        /// Expand
        /// </summary>
        public void Expand(int index, int count)
        {
            // Lowers Level for the count rows after index (shifted by mDStart), then renumbers
            // Index over all rows from mDStart and recounts mVisibleCount. Example with mDStart 0:
            // Collapse(1, 2) followed by Expand(1, 2) returns rows 2 and 3 to Level 0.
            try
            {
                int i;
                // An index past the end throws midway; the catch keeps the Levels already changed
                // and skips the renumbering.
                for (i = 1; i <= count; i++)
                {
                    // A row hidden under two collapsed parents has Level 2 and needs two expands
                    // to show again.
                    mCollapsed[index + mDStart + i].Level--; /// "minus" means "show"
                }
                int n = -1;

                // A shown row takes the next number and a hidden row repeats the last one; Levels
                // 0,0,1,1,0 give Index 0,1,1,1,2 and mVisibleCount 3.
                for (i = mDStart; i < mCollapsed.Length; i++)
                {
                    if (mCollapsed[i].Level == 0) n++;
                    mCollapsed[i].Index = n;
                }
                mVisibleCount = (n) + 1;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Collapse
        /// </summary>
        public void Collapse(int index, int count)
        {
            // Mirror of Expand: raises Level for the count rows after index, then renumbers the
            // same way. Example with mDStart 0: Collapse(1, 2) on five shown rows hides rows 2 and
            // 3, giving Index 0,1,1,1,2 and mVisibleCount 3.
            try
            {
                int i;
                for (i = 1; i <= count; i++)
                {
                    mCollapsed[index + mDStart + i].Level++; /// "plus" means "hide"
                }
                int n = -1;

                for (i = mDStart; i < mCollapsed.Length; i++)
                {
                    if (mCollapsed[i].Level == 0) n++;
                    mCollapsed[i].Index = n;
                }
                mVisibleCount = (n) + 1;
            }
            catch (Exception) { }
        }

        public void Dispose()
        {
            // Only mCollapsed is released; the other fields keep their references.
            mCollapsed = null;
        }



        #region "structure"
        /// <summary>
        /// Per-row result of DrawLinks2's first pass: the task, its index among on-screen rows (-1
        /// before the first), and the y of its link row relative to the area top.
        /// </summary>
        public class LinksStructure
        {
            public Task mTask;
            public int IndexInScreen;
            public float Y;
        }
        #endregion
    }
}
