/*
 * Paints the grid layer behind a Gantt chart: hatched fills for non-working bottom-tier columns,
 * vertical gridlines for the bottom, middle and top timescale tiers, marker lines for project
 * start, project finish, status date and today, and x positions for progress-line items. The
 * public Draw* methods use the origin (0,0), the stored start date and the panel size. They pass a
 * zoom of 100 when mUnitSize is -1. The Print* methods take an explicit origin, start date and
 * zoom instead. Every path maps a date to x as (date − start) / one bottom-tier unit × unit width,
 * so fills and lines line up. The line and progress paths first re-read the shared mView field
 * from Global.app.
 */
using System;
using ValdeTra.Mpp;
using ValdeTra.Support;
using ValdeTra.Support.Collections;
using AlveTra.PseudoDrawing;
using AlveTra.PseudoInteractions;
using Graphics = AlveTra.PseudoDrawing.Graphics;
using PointF = AlveTra.PseudoDrawing.PointF;
using RectangleF = AlveTra.RectangleF;
using SizeF = AlveTra.PseudoDrawing.SizeF;
using SortedList = System.Collections.Generic.SortedList<object, ValdeTra.Mpp.ProgressLineDataItem>;

namespace AlveTra.Gantt_Chart
{
    /// <summary>
    /// Timescale, panel, date pattern, start dates and the mClear, mUnitSize and mView state are
    /// inherited from DrawHeadBack and set by its constructor.
    /// </summary>
    public class DrawBackground : DrawHeadBack
    {
        /// <summary>
        /// When the window is split, true takes gridline settings from the lower pane's view and
        /// false from the upper pane's.
        /// </summary>
        public bool parentIsLowerView = false;
        /// <summary>
        /// Origin for the public Draw* overloads; it is never reassigned in this class, so screen
        /// drawing always starts at (0,0).
        /// </summary>
        private PointF mDrawPoint = new PointF(0, 0);
        /// <summary>
        /// Set only by the parameterless constructor; it makes Draw return right after clearing.
        /// </summary>
        private bool mSkip;

        public DrawBackground(ViewData _View, Timescale _Timescale, DateTime _Start, DateTime _EarliestStartDate, DateTime _ProjectFinishDate, MPPDatePattern _DatePattern, Panel _Panel, float _Height = -1) : base(_View, _Timescale, _Start, _EarliestStartDate, _ProjectFinishDate, _DatePattern, _Panel, _Height)
        {

        }
        /// <summary>
        /// Builds a placeholder whose Draw only fills the surface white; no timescale or panel is
        /// given, and the early return in Draw keeps them from being read.
        /// </summary>
        public DrawBackground()
        {
            mClear = true;
            mSkip = true;
        }

        /// <summary>
        /// The order sets which layer ends on top. With Draw == 1, lines come first and the hatch
        /// fill covers them. With Draw &lt;= 0, the fill comes first and the lines are drawn over
        /// it. With Draw &gt; 1, only the lines are drawn and no fill.
        /// </summary>
        public override void Draw(Graphics g, bool DrawNW)
        {
            if (mClear)
                g.Clear(Color.White);

            if (mSkip)
                return;

            if (mTimescale.Draw == 1)
                DrawLines(g, DrawNW, new SizeF(mPanel.Size.Width, mPanel.Size.Height));

            if (!(mTimescale.Draw > 1))
                DrawBack(g, DrawNW, new SizeF(mPanel.Size.Width, mPanel.Size.Height));

            if (mTimescale.Draw != 1)
                DrawLines(g, DrawNW, new SizeF(mPanel.Size.Width, mPanel.Size.Height));
        }

        /// <summary>
        /// A unit size of -1 means no explicit size, so a zoom of 100 is used; otherwise mUnitSize
        /// serves as the zoom value.
        /// </summary>
        public void DrawLines(Graphics g, bool DrawNW, SizeF AreaSize)
        {
            if (mUnitSize == -1)
                DrawLines(g, mDrawPoint, mStart, DrawNW, 100, AreaSize);
            else
                DrawLines(g, mDrawPoint, mStart, DrawNW, mUnitSize, AreaSize);
        }

        public void DrawProgressLinesReferences(Graphics g, SizeF AreaSize, SortedList Dates)
        {
            if (mUnitSize == -1)
                DrawProgressLinesReferences(g, mDrawPoint, mStart, 100, AreaSize, Dates);
            else
                DrawProgressLinesReferences(g, mDrawPoint, mStart, mUnitSize, AreaSize, Dates);
        }

        /// <summary>
        /// Print entry point: the caller supplies origin, start date and zoom, so the result can be
        /// placed on a page instead of the panel.
        /// </summary>
        public void PrintProgressLinesReferences(Graphics g, PointF mStartPoint, DateTime mStartDate, int xZoom, SizeF AreaSize, SortedList Dates)
        {
            DrawProgressLinesReferences(g, mStartPoint, mStartDate, xZoom, AreaSize, Dates);
        }

        public void DrawBack(Graphics g, bool DrawNW, SizeF AreaSize)
        {
            if (mUnitSize == -1)
                DrawBack(g, mDrawPoint, mStart, DrawNW, 100, AreaSize);
            else
                DrawBack(g, mDrawPoint, mStart, DrawNW, mUnitSize, AreaSize);
        }

        /// <summary>
        /// mClear stays false afterwards, so later Draw calls on this object also skip the white
        /// clear.
        /// </summary>
        public void PrintLines(Graphics g, PointF mStartPoint, DateTime mStartDate, int xZoom, SizeF AreaSize)
        {
            mClear = false;
            DrawLines(g, mStartPoint, mStartDate, true, xZoom, AreaSize);
        }

        /// <summary>
        /// Passes DrawNW as true, so non-working fills are drawn whenever Draw &lt; 2.
        /// </summary>
        public void PrintBack(Graphics g, PointF mStartPoint, DateTime mStartDate, int xZoom, SizeF AreaSize)
        {
            mClear = false;
            DrawBack(g, mStartPoint, mStartDate, true, xZoom, AreaSize);
        }

        private void DrawLines(Graphics g, PointF mStartPoint, DateTime mStartDate, bool DrawNW, int xZoom, SizeF AreaSize)
        {

            DrawLines(g, mStartPoint, mStartDate, DrawNW, xZoom, mUnitSize, AreaSize);
        }

        private void DrawProgressLinesReferences(Graphics g, PointF mStartPoint, DateTime mStartDate, int xZoom, SizeF AreaSize, SortedList Dates)
        {

            DrawProgressLinesReferences(g, mStartPoint, mStartDate, xZoom, mUnitSize, AreaSize, Dates);
        }

        /// <summary>
        /// The mUnitSize parameter hides the field of the same name; both private overloads pass
        /// the field's value.
        /// </summary>
        private void DrawLines(Graphics g, PointF mStartPoint, DateTime mStartDate, bool DrawNW, int xZoom, int mUnitSize, SizeF AreaSize)
        {
            // Picks the view whose gridline settings apply. If the chosen pane has no view, mView
            // keeps whatever it held before.
            if (Global.app.IsWindowSplit)
            {
                if (parentIsLowerView)
                {
                    if (Global.app.lowerView.View != null)
                        mView = Global.app.lowerView.View;
                }
                else
                {
                    if (Global.app.upperView.View != null)
                        mView = Global.app.upperView.View;
                }
            }
            else
            {
                if (Global.app.activeView.View != null)
                    mView = Global.app.activeView.View;
            }

            DateTime mMStart, mMFinish, mTStart, mTFinish, mBStart, mBFinish;
            float mHSize, mx, mLeft, mRight, mWidth, mHeight, mLastX, mLastX2, mFirstX, mFirstX2;
            double mIntW;
            // Pen width and line offset grow with zoom but are capped at 1, e.g. xZoom 50 gives
            // 0.5 and xZoom 150 gives 1.
            float mXzoom = xZoom / 100f < 1 ? xZoom / 100f : 1;

            // Middle and top tier starts are first aligned to a tier boundary at or before
            // MEarliestStart, then moved forward in whole tier steps toward mStartDate.
            mBStart = mStartDate; mMStart = GanttUnit.SetStartCount(MEarliestStart, mTimescale.MiddleTier.Units,  mTimescale.MiddleYearStartMonth, mTimescale.WeekStart, mTimescale.MiddleTier.Count);
            mTStart = GanttUnit.SetStartCount(MEarliestStart, mTimescale.TopTier.Units, mTimescale.MiddleYearStartMonth, mTimescale.WeekStart, mTimescale.TopTier.Count);
            // nDif counts whole middle-tier steps between the aligned start and mStartDate. For
            // example, with months of count 1 and a gap of three months, the start moves three
            // months ahead.
            int nDif = GanttUnit.UnitsDifCount(mMStart, mStartDate, mTimescale.MiddleTier.Units, mTimescale.MiddleTier.Count);
            mMStart = GanttUnit.AddUnit(mMStart, mTimescale.MiddleTier.Units, mTimescale.MiddleTier.Count*nDif);


            nDif = GanttUnit.UnitsDifCount(mTStart, mStartDate, mTimescale.TopTier.Units, mTimescale.TopTier.Count);
            mTStart = GanttUnit.AddUnit(mTStart, mTimescale.TopTier.Units, mTimescale.TopTier.Count * nDif);

            // Each tier keeps a running [start, finish) interval, and the loop below advances it
            // one unit at a time.
            mBFinish = GanttUnit.AddUnit(mBStart, mTimescale.BottomTier.Units, mTimescale.BottomTier.Count);
            mMFinish = GanttUnit.AddUnit(mMStart, mTimescale.MiddleTier.Units, mTimescale.MiddleTier.Count);
            mTFinish = GanttUnit.AddUnit(mTStart, mTimescale.TopTier.Units, mTimescale.TopTier.Count);
            // Pixel width of one bottom-tier column at this zoom.
            mHSize = GanttUnit.GetUnitSize(mTimescale, mDatePattern, xZoom, !(mUnitSize == -1), mUnitSize);

            long mBs = mBStart.Ticks;
            // mIntW is the tick length of one bottom unit, measured by stepping back one unit from
            // the start. For days this is 864,000,000,000 ticks. Boundary offsets are divided by
            // it to turn ticks into column widths.
            long ds = GanttUnit.AddUnit(mBStart, mTimescale.BottomTier.Units, mTimescale.BottomTier.Count * -1).Ticks;
            mIntW = mBs- ds;
            mWidth = AreaSize.Width;
            mHeight = AreaSize.Height;

            // The extra column covers a partial column at the right edge.
            float mUnits = mWidth / mHSize + 1;
            mRight = mLeft = 0;
            mFirstX = mLastX = mLeft - (int)((mBStart.Ticks - mMStart.Ticks) / mIntW * mHSize);
            mFirstX2 = mLastX2 = mLeft - (int)((mBStart.Ticks - mTStart.Ticks) / mIntW * mHSize);

            // The middle-tier pen defaults to a dotted silver line. The other pens default to
            // transparent, so without gridline settings only middle-tier lines show.
            Pen mMColumnLinePen = new Pen(Color.Silver);
            mMColumnLinePen.DashPattern = new float[] { 1, 1 };

            Pen pRowsPen = new Pen(Color.Transparent, mXzoom);
            Pen pTColumnPen = new Pen(Color.Transparent, mXzoom);
            Pen pCurrentDatePen = new Pen(Color.Transparent, mXzoom);
            Pen pStartPen = new Pen(Color.Transparent, mXzoom);
            Pen pFinishPen = new Pen(Color.Transparent, mXzoom);
            Pen pStatusPen = new Pen(Color.Transparent, mXzoom);
            Pen pLinePen = new Pen(Color.Transparent, mXzoom);

            // Gridline pens are read from mView only when the active view has a view object. Each
            // pen width is set to the zoom-scaled width.
            if (Global.app.activeView.View != null)
            {
                pRowsPen = Common.DrawShape.ScreenGantt.GetPen(mView.GGridlines.BottomTierColumn.Color, mView.GGridlines.BottomTierColumn.Type, mView.GGridlines.ColorRGB);
                pRowsPen.Width = mXzoom;

                mMColumnLinePen = Common.DrawShape.ScreenGantt.GetPen(mView.GGridlines.MiddleTierColumn.Color, mView.GGridlines.MiddleTierColumn.Type, mView.GGridlines.ColorRGB);
                mMColumnLinePen.Width = mXzoom;

                pCurrentDatePen = Common.DrawShape.ScreenGantt.GetPen(mView.GGridlines.CurrentDate.Color, mView.GGridlines.CurrentDate.Type, mView.GGridlines.ColorRGB);
                pCurrentDatePen.Width =  mXzoom;

                pStartPen = Common.DrawShape.ScreenGantt.GetPen(mView.GGridlines.ProjectStart.Color, mView.GGridlines.ProjectStart.Type, mView.GGridlines.ColorRGB);
                pStartPen.Width =  mXzoom;

                pFinishPen = Common.DrawShape.ScreenGantt.GetPen(mView.GGridlines.ProjectFinish.Color, mView.GGridlines.ProjectFinish.Type, mView.GGridlines.ColorRGB);
                pFinishPen.Width =  mXzoom;

                pStatusPen = Common.DrawShape.ScreenGantt.GetPen(mView.GGridlines.StatusDate.Color, mView.GGridlines.StatusDate.Type, mView.GGridlines.ColorRGB);
                pStatusPen.Width =  mXzoom;

                pTColumnPen = Common.DrawShape.ScreenGantt.GetPen(mView.GGridlines.TopTierColumn.Color, mView.GGridlines.TopTierColumn.Type, mView.GGridlines.ColorRGB);
                pTColumnPen.Width =  mXzoom;

            }
            // Column i spans x from i·h to (i+1)·h, where h is mHSize. mRight = (i+1)·h is the x
            // of mBStart once mBStart has advanced, so dates map to x as (date − start) / unit ×
            // h.
            for (int i = 0; i < mUnits; i++)
            {
                mLeft = mRight;
                mRight = mLeft + mHSize;
                // On the first pass mBStart becomes start + 1 unit, which matches mRight = h.
                mBStart = mBFinish;
                mBFinish = GanttUnit.AddUnit(mBStart, mTimescale.BottomTier.Units, mTimescale.BottomTier.Count);
                bool skipLines = false;
                mx = 0;

                // project start
                    if (mView != null && mBStart.Date <= mView.mFile.EarliestStart.Date && mBFinish.Date >= mView.mFile.EarliestStart.Date)
                    {
                        // Draws the project start marker when the bottom interval contains the
                        // earliest start day.
                        pLinePen = pStartPen;
                        DateTime dts;
                        // With RoundBars, the marker snaps to midnight of the start day, matching
                        // bars drawn on whole days.
                        if (mView.GLayout.RoundBars)
                            dts = new DateTime(mView.mFile.EarliestStart.Year, mView.mFile.EarliestStart.Month, mView.mFile.EarliestStart.Day, 0, 0, 0, 0);
                        else
                            dts = mView.mFile.EarliestStart;
                        // mx is the fraction of the interval before the marker. For example, 06:00
                        // inside a one-day interval gives 0.25, and with h = 40 the line sits 10
                        // px past mRight.
                        mx = (float)((dts.Ticks - mBStart.Ticks) / (float)(mBFinish.Ticks - mBStart.Ticks));
                        skipLines = true;
                        // All lines are shifted left by the pen width so they end inside the
                        // column edge. Each runs the full area height.
                        g.DrawLine(pLinePen, mRight - mXzoom + mStartPoint.X + mHSize * mx, 0 + mStartPoint.Y, mRight - mXzoom + mStartPoint.X + mHSize * mx, mHeight - mXzoom + mStartPoint.Y);
                    }
                    // project finish
                    if (mView != null && mBStart.Date <= mView.mFile.ProjectHeader.FinishDate.Date.AddDays(1.0) && mBFinish.Date >= mView.mFile.ProjectHeader.FinishDate.Date.AddDays(1.0))
                    {
                        pLinePen = pFinishPen;
                        DateTime dts;

                        // With RoundBars, the finish marker goes at the following midnight, the
                        // end of the finish day. Otherwise it uses the exact finish time.
                        if (mView.GLayout.RoundBars)
                            dts = new DateTime(mView.mFile.ProjectHeader.FinishDate.Year, mView.mFile.ProjectHeader.FinishDate.Month, mView.mFile.ProjectHeader.FinishDate.Day, 0, 0, 0, 0).AddDays(1);
                        else
                            dts = mView.mFile.ProjectHeader.FinishDate;
                        mx = (float)((dts.Ticks - mBStart.Ticks) / (float)(mBFinish.Ticks - mBStart.Ticks));
                        skipLines = true;
                        g.DrawLine(pLinePen, mRight - mXzoom + mStartPoint.X + mHSize * mx, 0 + mStartPoint.Y, mRight - mXzoom + mStartPoint.X + mHSize * mx, mHeight - mXzoom + mStartPoint.Y);
                    }
                    // status date
                    if (mView != null && mBStart.Date <= mView.mFile.ProjectHeader.StatusDate.Date.AddDays(1.0) && mBFinish.Date >= mView.mFile.ProjectHeader.StatusDate.Date.AddDays(1.0))
                    {
                        pLinePen = pStatusPen;
                        // The status-date line is placed one day later, at the end of the status
                        // day.
                        DateTime dts = mView.mFile.ProjectHeader.StatusDate.AddDays(1.0);
                        mx = (float)((dts.Ticks - mBStart.Ticks) / (float)(mBFinish.Ticks - mBStart.Ticks));
                        skipLines = true;
                        g.DrawLine(pLinePen, mRight - mXzoom + mStartPoint.X + mHSize * mx, 0 + mStartPoint.Y, mRight - mXzoom + mStartPoint.X + mHSize * mx, mHeight - mXzoom + mStartPoint.Y);

                    }
                // current date
                    if (mBStart <= DateTime.Today && mBFinish >= DateTime.Today)
                    {
                        pLinePen = pCurrentDatePen;
                        // Today is taken at midnight, so the line marks the start of the current
                        // day. A date that falls on an interval boundary can match two intervals,
                        // but both compute the same x.
                        DateTime dts = DateTime.Today;
                        mx = (float)((dts.Ticks - mBStart.Ticks) / (float)(mBFinish.Ticks - mBStart.Ticks));
                        skipLines = true;
                        g.DrawLine(pLinePen, mRight - mXzoom + mStartPoint.X + mHSize * mx, 0 + mStartPoint.Y, mRight - mXzoom + mStartPoint.X + mHSize * mx, mHeight - mXzoom + mStartPoint.Y);

                    }
                // If no middle boundary falls before this column's end, the bottom gridline is
                // drawn at mBStart. Otherwise the middle loop draws the line at that spot with its
                // own pen.
                if (mMFinish.Ticks >= mBFinish.Ticks)
                {
                    pLinePen = pRowsPen;

                    g.DrawLine(pLinePen, mRight - mXzoom + mStartPoint.X , 0 + mStartPoint.Y, mRight - mXzoom + mStartPoint.X , mHeight - mXzoom + mStartPoint.Y);
                    
                }

                // Draws each middle-tier boundary inside this bottom interval. The loop can run
                // several times when middle units are shorter than bottom units.
                while (mMFinish.Ticks < mBFinish.Ticks)
                {
                    // The boundary offset is converted from ticks to pixels and truncated to whole
                    // pixels. For example, half a unit at h = 40 gives 20.
                    int tmpx = (int)((mMFinish.Ticks - mBStart.Ticks) / mIntW * mHSize);
                    
                    mFirstX = mLastX;
                    mLastX = mRight + tmpx;

                    g.DrawLine(mMColumnLinePen, mLastX - mXzoom + mStartPoint.X, 0 + mStartPoint.Y, mLastX - mXzoom + mStartPoint.X, mHeight - mXzoom + mStartPoint.Y);

                      mMStart = mMFinish;
                      mMFinish = GanttUnit.AddUnit(mMStart, mTimescale.MiddleTier.Units, mTimescale.MiddleTier.Count);
                  }


                  // Top-tier boundaries are drawn after the middle ones, so a shared boundary
                  // shows the top-tier pen.
                  while (mTFinish.Ticks < mBFinish.Ticks)
                  {
                      int tmpx = (int)((mTFinish.Ticks - mBStart.Ticks) / mIntW * mHSize);
                      mFirstX2 = mLastX2;
                      mLastX2 = mRight + tmpx;

                      g.DrawLine(pTColumnPen, mLastX2 - mXzoom + mStartPoint.X, 0 + mStartPoint.Y, mLastX2 - mXzoom + mStartPoint.X, mHeight - mXzoom + mStartPoint.Y);

                      mTStart = mTFinish;
                      mTFinish = GanttUnit.AddUnit(mTStart, mTimescale.TopTier.Units, mTimescale.TopTier.Count);
                  }
                
            }
        }

        /// <summary>
        /// Draws nothing: it only sets Visible and Left on each item in Dates.
        /// </summary>
        private void DrawProgressLinesReferences(Graphics g, PointF mStartPoint, DateTime mStartDate, int xZoom, int mUnitSize, SizeF AreaSize, SortedList Dates)
        {
            float mXzoom = xZoom / 100f < 1 ? xZoom / 100f : 1;

            // Uses the same view selection as DrawLines, so mView matches the pane being drawn.
            if (Global.app.IsWindowSplit)
            {
                if (parentIsLowerView)
                {
                    if (Global.app.lowerView.View != null)
                        mView = Global.app.lowerView.View;
                }
                else
                {
                    if (Global.app.upperView.View != null)
                        mView = Global.app.upperView.View;
                }
            }
            else
            {
                if (Global.app.activeView.View != null)
                    mView = Global.app.activeView.View;
            }

            // The step width comes from GetStep, with a flag for whether the bottom and middle
            // tiers share units and count. It is later multiplied by a whole-day count.
            var mHSize = GanttUnit.GetStep(mTimescale, mDatePattern, mTimescale.BottomTier.Units, mTimescale.Size, mTimescale.BottomTier.Count, (mTimescale.BottomTier.Units == mTimescale.MiddleTier.Units && mTimescale.BottomTier.Count == mTimescale.MiddleTier.Count), xZoom);


            // Items are updated in place; nothing is drawn here.
            foreach (ProgressLineDataItem ddt in Dates.Values) {

                // 864,000,000,000 ticks is one day. The long division truncates to whole days
                // toward zero, and one day is added first. For example, start + 3.25 days gives 4,
                // and start − 1.5 days gives 0.
                float dfml = (ddt.Data.Ticks - mStartDate.Ticks + 864000000000) / 864000000000;
                // Only items two or more days before the start become hidden.
                if (dfml < 0)
                    ddt.Visible = false;
                else {
                    ddt.Visible = true;
                    // x is days × step, moved left by the pen width and offset by the origin.
                    ddt.Left =( dfml)*mHSize -1f*mXzoom + mStartPoint.X;
                }
            }

        }

        private void DrawBack(Graphics g, PointF mStartPoint, DateTime mStartDate, bool DrawNW, int xZoom, SizeF AreaSize)
        {
            DrawBack(g, mStartPoint, mStartDate, DrawNW, xZoom, mUnitSize, AreaSize);
        }

        private void DrawBack(Graphics g, PointF mStartPoint, DateTime mStartDate, bool DrawNW, int xZoom, int mUnitSize, SizeF AreaSize)
        {
            float mx = 0;
            DateTime MStart, MFinish;
            MStart = mStartDate;
            MFinish = mStartDate;
            float mUnits, mHSize, mWidth, mHeight;
            Color BLColor = Color.Black, WLColor = Color.White;
            float mXzoom = xZoom / 100f < 1 ? xZoom / 100f : 1;

            mWidth = AreaSize.Width;
            mHeight = AreaSize.Height;
            mHSize = GanttUnit.GetUnitSize(mTimescale, mDatePattern, xZoom, !(mUnitSize == -1), mUnitSize);
            mUnits = mWidth / mHSize + 1;
            // A base colour of exactly 247,247,247 is darkened to 243 on Windows only. The hatch
            // brush call may then rewrite both colours through ref.
            BLColor = TimescaleDialog.GetColor(mTimescale.Color, mTimescale.ColorRGB);
            if(Global.Platform == Platform.Windows && BLColor.R == 247 && BLColor.G == 247 && BLColor.B == 247 && BLColor.A == 255)
            {
                BLColor = Color.FromArgb(255, 243, 243, 243);
            }
            HatchBrush hb = Common.DrawShape.ScreenGantt.GetHatchBrush(mTimescale.Pattern, ref BLColor, ref WLColor);

            // Non-working time comes from the base calendar chosen in the timescale. If there is
            // no file or no such calendar, a weekend check is used instead.
            ValdeTra.Mpp.MPXCalendar mcalendar = null;
            if (mTimescale != null && Global.app.mFile != null)
            {
               mcalendar = Global.app.mFile.getBaseCalendarByUniqueID(mTimescale.Calendar);
            }
            // Column i covers [start + i units, start + (i+1) units) at x = i·h. This matches the
            // date mapping in DrawLines.
            for (int i = 0; i < mUnits; i++)
            {
                if (DrawNW == true)
                {
                    // Hatching is skipped when Draw >= 2. In that case, and when DrawNW is false,
                    // the dates stay put and only x advances.
                    if (mTimescale.Draw < 2)
                    {
                        MStart = MFinish;
                        MFinish = GanttUnit.AddUnit(MStart, mTimescale.BottomTier.Units, mTimescale.BottomTier.Count);
                        
                        if (mcalendar != null)
                        {
                            if (mcalendar.isWorkingRange(MStart, MFinish) == false)
                            {
                                // The fill starts one pen width left and is that much wider, so it
                                // meets the gridline at the column's left edge.
                                g.FillRectangle(hb, new RectangleF(mx - mXzoom + mStartPoint.X , 0 + mStartPoint.Y, mHSize + mXzoom, mHeight));
                            }
                        }
                        else
                        {
                            // Without a calendar, only the interval's first day counts. A
                            // week-long column starting on Monday is never hatched.
                            if (MStart.DayOfWeek == DayOfWeek.Saturday || MStart.DayOfWeek == DayOfWeek.Sunday)
                            {
                                g.FillRectangle(hb, new RectangleF(mx - mXzoom + mStartPoint.X, 0 + mStartPoint.Y, mHSize + mXzoom, mHeight));
                            }
                        }

                    }
                }
                

                // x advances every pass so the column position stays correct even when no fill is
                // drawn.
                mx += mHSize;
            }
        }
    }
}
