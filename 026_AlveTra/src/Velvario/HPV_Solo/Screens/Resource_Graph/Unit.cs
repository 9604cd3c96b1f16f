/*
 * Lays out and paints a two-tier date timescale header for a resource graph, on screen and for
 * printing, and converts between dates and pixel offsets on it. Unit indices 0 to 3 mean year,
 * month, week and day. The bottom index picks the cell width from widths, scaled by the size
 * percentage, and the top index picks how the upper tier groups those cells. Screen dates flow
 * from hDate to hDateBottom to hDateTop through property setters. Print dates flow from pDate
 * through SetPDateBottom and then SetPDateTop, which reads the pDateBottom the first one leaves.
 * Drawing and distance methods read these dates with width, pZoom and, when an MPP file is given,
 * its week start day and project calendar.
 */
using System;
using System.ComponentModel;
using Velvario.TeamScheduling;
using ValdeTra.Mpp;
using Velvario.HPV_Solo.Screens.Network_Diagram;
using AlveTra;
using AlveTra.PseudoDrawing;

namespace Velvario.HPV_Solo.Screens.Resource_Graph
{
    /// <summary>
    /// Holds the timescale settings in two forms, its own indices and flags and the MPP Timescale
    /// object, and copies them either way through FromTimescale and ToTimescale.
    /// </summary>
    public class Unit 
    {
        private string Name = "Units class";

        /// <summary>
        /// Methods that wrap their work in try/catch report failures here as (Name, method name,
        /// exception message). When nothing is assigned, the error is dropped and the method keeps
        /// whatever result it had built so far.
        /// </summary>
        public Action<string, string, string> ShowErrorMessage;

        public int typeTop = 2;
        public int typeBottom = 3;

        /// <summary>
        /// Backing fields for the unit properties. Index 0 is year, 1 month, 2 week and 3 day, the
        /// same mapping ConvertType uses. They are written directly only here; elsewhere the
        /// setters keep width and the header dates in step with them.
        /// </summary>
        private int m_topUnitsIndex = 2;
        private int m_bottomUnitsIndex = 3;
        private int m_topAlignIndex = 0;
        private int m_bottomAlignIndex = 0;
        /// <summary>
        /// Index into sizeItems. Its setter turns it into the scale factor.
        /// </summary>
        private int m_sizeIndex;

        /// <summary>
        /// m_width is the unscaled width of one bottom cell taken from widths. width is that value
        /// times scale, truncated to whole pixels, and is what the distance and drawing methods
        /// use.
        /// </summary>
        public int m_width = 20;
        public int width = 20;

        /// <summary>
        /// height is the screen tier and row height, and heights accumulates it. pHeight is the
        /// printed tier height before the vertical print zoom pZoomV is applied.
        /// </summary>
        public double height = 17.1;
        public int pHeight = 17;

        private double scale = 1;

        /// <summary>
        /// Base cell width per unit index: year 80, month 60, week 40, day 20. The constructor
        /// raises the day entry to 40 when non-working shading is off. The array belongs to this
        /// instance, so that change does not reach other Unit objects.
        /// </summary>
        public int[] widths = new int[] { 80, 60, 40, 20 };

        /// <summary>
        /// Row tops in screen pixels, built from the running sum of height and truncated, so
        /// heights[2] is 34, which is 17.1 times 2 with the fraction dropped. Drawing code uses
        /// heights[2] as the y just below the two header tiers. pHeights uses a flat 17 per row for
        /// printing.
        /// </summary>
        public int[] heights = new int[300];
        public int[] pHeights = new int[300];

        /// <summary>
        /// Zoom percentages chosen by sizeIndex. Convert.ToInt32 accepts the leading space, so "
        /// 50" parses to 50. Index 2 is 100 percent.
        /// </summary>
        private string[] sizeItems = new string[] { " 50", " 75", "100", "150", "200", "300" };

        /// <summary>
        /// Tick line between top-tier spans, tick line between bottom-tier cells, and the
        /// horizontal line separating the two tiers.
        /// </summary>
        public bool topLine;
        public bool bottomLine;
        public bool separatorLine;

        /// <summary>
        /// Choose whether non-working-day shading is painted before the header, after it, or not at
        /// all. The constructor forces nwNotDraw when shading is disabled.
        /// </summary>
        public bool nwDrawBehind;
        public bool nwDrawInFront;
        public bool nwNotDraw;

        private bool unitsException = false;

        private SolidBrush headerBrushBack;
        private SolidBrush pHeaderBrushBack;

        private SolidBrush headerBrushText;

        private StringFormat headerFormatTextTop;
        private StringFormat headerFormatTextBottom;

        private Pen headerPenLine;

        private Font headerFont;

        private SolidBrush backBrush;
        private Pen backPen;

        /// <summary>
        /// Origin passed to the drawing methods by the preview paint handler.
        /// </summary>
        public PointF hPoint;

        /// <summary>
        /// m_hDate is the screen anchor date. hDateBottom is that date moved back to the start of
        /// its bottom unit, and hDateTop is hDateBottom moved back to the start of its top unit, so
        /// hDateTop is never later than hDateBottom.
        /// </summary>
        private DateTime m_hDate;
        private DateTime hDateTop;
        public DateTime hDateBottom;

        /// <summary>
        /// Snapshot of the settings taken in Unit_Load. Unit_Closed writes them back when okExit is
        /// false.
        /// </summary>
        private int topUnitsIndex_s;
        private int bottomUnitsIndex_s;
        private int topAlignIndex_s;
        private int bottomAlignIndex_s;
        private int sizeIndex_s;

        private bool topLine_s;
        private bool bottomLine_s;
        private bool separatorLine_s;

        private bool nwDrawBehind_s;
        private bool nwDrawInFront_s;
        private bool nwNotDraw_s;

        private int m_nwColor = 0;
        private int nwColor_s;

        private bool inDialog = false;
        private bool okExit = false;

        private SolidBrush backWhiteBrush = new SolidBrush(Color.White);

        /// <summary>
        /// Count produced by SetDateTop for the week top tier. DrawHeader starts its weekN counter
        /// from it.
        /// </summary>
        private int weekTop = 0;

        /// <summary>
        /// Print-side dates. pDate is the anchor, and pDateBottom and pDateTop are derived by
        /// SetPDateBottom and SetPDateTop, mirroring the screen dates.
        /// </summary>
        public DateTime pDate;
        public DateTime pDateTop;
        public DateTime pDateBottom;
        private int pWeekTop = 0;
        private string[] days = new string[] { "S", "M", "T", "W", "T", "F", "S" };
        private string[] daysMed = new string[] { "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat" };
        private string[] months = new string[] { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };
        private string[] monthsLong = new string[] { "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };

        /// <summary>
        /// Print zooms in percent. pZoom scales the printed cell width (width * pZoom / 100) and
        /// pZoomV scales the printed tier height (pHeight * pZoomV / 100).
        /// </summary>
        public int pZoom = 100;
        public int pZoomV = 100;

        /// <summary>
        /// Builds the default layout: week over day, top text left-aligned, bottom text centred,
        /// 100 percent size, all lines on, shading behind the chart. The assignments run in an
        /// order where each setter finds the objects and fields it reads already set.
        /// </summary>
        public Unit(MPPFile mFile_ref, DateTime startDate, bool nonWorkingEnabled)
        {
            // Widens day cells from 20 to 40 pixels when non-working shading is off. This runs
            // before the unit setters read widths[3].
            if (!nonWorkingEnabled) {
                widths[3] = 40;
            }
            inDialog = false;
            try
            {
                // Must come first: the align setters and nwColor write into the StringFormat and
                // brush objects created here, and would throw on null otherwise.
                InitStyles();
                nwEnabled = nonWorkingEnabled;
                // mFile is assigned before hDate because the hDate setter runs SetDateBottom and
                // SetDateTop, which read the file's week start day.
                mFile = mFile_ref;
                // A default DateTime has zero ticks, so an unset start date falls back to the
                // current time.
                if (startDate.Ticks == 0) startDate = DateTime.Now;
                // At this point the unit fields still hold their initial values, 2 and 3, so the
                // header dates are computed for week over day. The unit setters below compute them
                // again.
                hDate = new DateTime(startDate.Ticks);
                pDate = new DateTime(startDate.Ticks);
                // Fills both row tables for 300 rows. For example, row 3 gets heights 51 (51.3
                // truncated) and pHeights 51.
                double h = 0;
                for(int i=0; i<300;i++)
                {
                    heights[i] = (int)h;
                    h = h + height;
                    pHeights[i] = i * 17;
                }
                // Top is set before bottom so that the bottom setter, which runs last, computes
                // width and both header dates with both indices already final.
                topUnitsIndex = 2;
                bottomUnitsIndex = 3;

                topAlignIndex = 0;
                bottomAlignIndex = 1;

                // Index 2 parses to 100, so scale becomes 1.0 and width equals m_width.
                sizeIndex = 2;
                topLine = true;
                bottomLine = true;
                separatorLine = true;

                nwDrawBehind = true;
                nwDrawInFront = false;
                nwNotDraw = false;

                nwColor = 0;

                hPoint = new PointF(0f, 0f);
                // With shading disabled, the drawing flags are overridden so that only nwNotDraw
                // is set.
                if (!nwEnabled)
                {
                    nwDrawBehind = false;
                    nwDrawInFront = false;
                    nwNotDraw = true;
                    nwColor = 0;
                }
            }
            catch (Exception er)
            {
                ShowErrorMessage?.Invoke(Name, "Constructor", er.Message);
            }
        }

        /// <summary>
        /// Stores the top unit, then recomputes the cell width from the bottom unit, because the
        /// width is per bottom cell. When both tiers use the same unit, the cell is widened so that
        /// one label fits. Only hDateTop is recomputed, since hDateBottom does not depend on the
        /// top unit.
        /// </summary>
        public int topUnitsIndex
        {
            get { return m_topUnitsIndex; }
            set
            {
                unitsException = false;
                m_topUnitsIndex = value;

                m_width = widths[m_bottomUnitsIndex];
                // Same-unit multipliers are day x4, week x3, month x2, year x1. For example, day
                // over day at 20 gives m_width 80, and at 150 percent width becomes 120.
                if (m_bottomUnitsIndex == m_topUnitsIndex)
                {
                    if (m_bottomUnitsIndex == 3) m_width *= 4;
                    if (m_bottomUnitsIndex == 2) m_width *= 3;
                    if (m_bottomUnitsIndex == 1) m_width *= 2;
                    if (m_bottomUnitsIndex == 0) m_width = m_width;
                }

                // Applies the current scale, so the result depends on whichever sizeIndex was set
                // last.
                width = (int)(scale * m_width);
                SetDateTop();
            }
        }

        /// <summary>
        /// Stores the bottom unit and recomputes the cell width as the top setter does. It then
        /// rebuilds hDateBottom before hDateTop, because hDateTop is derived from hDateBottom.
        /// </summary>
        public int bottomUnitsIndex
        {
            get { return m_bottomUnitsIndex; }
            set
            {
                unitsException = false;
                m_bottomUnitsIndex = value;

                m_width = widths[m_bottomUnitsIndex];
                if (m_bottomUnitsIndex == m_topUnitsIndex)
                {
                    if (m_bottomUnitsIndex == 3) m_width *= 4;
                    if (m_bottomUnitsIndex == 2) m_width *= 3;
                    if (m_bottomUnitsIndex == 1) m_width *= 2;
                    if (m_bottomUnitsIndex == 0) m_width = m_width;
                }

                width = (int)(scale * m_width);
                SetDateBottom();
                SetDateTop();
            }
        }

        /// <summary>
        /// Values 0, 1 and 2 map to near, centre and far alignment of the top-tier text. Any other
        /// value is stored, but the alignment is left as it was.
        /// </summary>
        public int topAlignIndex
        {
            get { return m_topAlignIndex; }
            set
            {
                m_topAlignIndex = value;
                switch (value)
                {
                    case 0: headerFormatTextTop.Alignment = StringAlignment.Near;
                            break;
                    case 1: headerFormatTextTop.Alignment = StringAlignment.Center;
                            break;
                    case 2: headerFormatTextTop.Alignment = StringAlignment.Far;
                            break;
                }
            }
        }


        /// <summary>
        /// Same mapping as topAlignIndex, applied to the bottom-tier text format.
        /// </summary>
        public int bottomAlignIndex
        {
            get { return m_bottomAlignIndex; }
            set
            {
                m_bottomAlignIndex = value;
                switch (value)
                {
                    case 0:
                        headerFormatTextBottom.Alignment = StringAlignment.Near;
                        break;
                    case 1:
                        headerFormatTextBottom.Alignment = StringAlignment.Center;
                        break;
                    case 2:
                        headerFormatTextBottom.Alignment = StringAlignment.Far;
                        break;
                }
            }
        }

        /// <summary>
        /// Parses the chosen percentage into scale and rescales the current m_width. For example,
        /// index 3 gives " 150", so scale is 1.5, and m_width 20 becomes width 30. An index outside
        /// 0 to 5 throws here, as nothing catches it.
        /// </summary>
        public int sizeIndex
        {
            get { return m_sizeIndex; }
            set
            {
                m_sizeIndex = value;
                scale = Convert.ToInt32(sizeItems[m_sizeIndex]) / 100.0;
                width = (int)(m_width * scale);
            }
        }

        /// <summary>
        /// Sets the colour used to shade non-working days: 0 gives WhiteSmoke and 1 gives Lavender.
        /// Other values are stored, but the brush colour is left unchanged.
        /// </summary>
        private int nwColor
        {
            get { return m_nwColor; }
            set
            {
                m_nwColor = value;
                switch (m_nwColor)
                {
                    case 0:
                        backBrush.Color = Color.WhiteSmoke;
                        break;
                    case 1:
                        backBrush.Color = Color.Lavender;
                        break;
                }
            }
        }

        private MPPFile mFile;
        private bool nwEnabled;
        /// <summary>
        /// Every assignment moves the screen header: hDateBottom is rebuilt first, then hDateTop
        /// from it.
        /// </summary>
        public DateTime hDate
        {
            get { return m_hDate; }
            set
            {
                m_hDate = value;

                SetDateBottom();
                SetDateTop();
            }
        }

        /// <summary>
        /// Creates the header and shading drawing objects. The fonts and colours set here are the
        /// starting values that later setters and draw calls overwrite.
        /// </summary>
        private void InitStyles()
        {
            headerFormatTextTop = new StringFormat();
            headerFormatTextTop.Alignment = StringAlignment.Near;
            headerFormatTextTop.LineAlignment = StringAlignment.Center;

            headerFormatTextBottom = new StringFormat();
            headerFormatTextBottom.Alignment = StringAlignment.Center;
            headerFormatTextBottom.LineAlignment = StringAlignment.Center;

            headerBrushBack = new SolidBrush(SystemColors.Control);
            pHeaderBrushBack = new SolidBrush(Color.White);

            headerPenLine = new Pen(Color.DarkGray);

            headerBrushText = new SolidBrush(Color.Black);

            headerFont = new Font("Arial", 8);

            backBrush = new SolidBrush(Color.WhiteSmoke);
            backPen = new Pen(Color.LightGray);
        }

        /// <summary>
        /// Returns a DateTime built from pDateBottom's ticks. Built this way, its Kind is
        /// Unspecified.
        /// </summary>
        public DateTime retPDB()
        {
            return new DateTime(pDateBottom.Ticks);
        }

        /// <summary>
        /// Moves hDateBottom back to the start of the top unit: the same day, the most recent week
        /// start day, the first of the month, or 1 January. Time of day is kept throughout.
        /// </summary>
        private void SetDateTop()
        {
            try
            {
                switch (topUnitsIndex)
                {
                    case 3:
                        hDateTop = new DateTime(hDateBottom.Ticks);
                        break;
                    case 2:
                        int sd = 0;
                        if (mFile != null) sd = mFile.ProjectHeader.WeekStartDay;
                        // The sum sd - dayOfWeek - 7 lies between -13 and -1, and C# % keeps the
                        // sign, so the offset is 0 to -6 days. For example, with weeks starting
                        // Monday (sd 1) and a Wednesday (3), -9 % 7 is -2, which lands on Monday.
                        hDateTop = hDateBottom.AddDays((sd - Convert.ToInt32(hDateBottom.DayOfWeek) - 7) % 7);
                        break;
                    case 1:
                        hDateTop = hDateBottom.AddDays(-1 * hDateBottom.Day + 1);
                        break;
                    case 0:
                        hDateTop = hDateBottom.AddMonths(-1 * hDateBottom.Month + 1);
                        hDateTop = hDateTop.AddDays(-1 * hDateTop.Day + 1);
                        break;
                }

                // For week tops, starts a probe hDateBottom.Day + 1 days after hDateTop, advances
                // it to the week start day, then counts 7-day steps while the probe is not later
                // than hDateTop. The count goes to weekTop.
                if (topUnitsIndex == 2)
                {
                    int sd = 0;
                    if (mFile != null) sd = mFile.ProjectHeader.WeekStartDay;
                    DateTime date = hDateTop.AddDays(hDateBottom.Day + 1);
                    while (Convert.ToInt32(date.DayOfWeek) != sd)
                    {
                        date = date.AddDays(1);
                    }
                    weekTop = 0;
                    while (date.Ticks <= hDateTop.Ticks)
                    {
                        weekTop += 1;
                        date = date.AddDays(7);
                    }
                }
            }
            catch (Exception er)
            {
                ShowErrorMessage?.Invoke(Name, "SetDateTop", er.Message);
            }
        }

        /// <summary>
        /// Moves hDate back to the start of the bottom unit: a copy of the day, the most recent
        /// week start day (0 when there is no file), the first of the month, or 1 January of the
        /// year.
        /// </summary>
        private void SetDateBottom()
        {
            try
            {
                switch (bottomUnitsIndex)
                {
                    case 3:
                        hDateBottom = new DateTime(hDate.Ticks);
                        break;
                    case 2:

                        int sd = 0;
                        hDateBottom = hDate;
                        if (mFile != null) sd = mFile.ProjectHeader.WeekStartDay;
                        // Same week-start offset as in SetDateTop, computed from hDate's own
                        // weekday. hDateBottom was set to hDate on the line before, so the weekday
                        // is the same.
                        hDateBottom = hDate.AddDays((sd - Convert.ToInt32(hDateBottom.DayOfWeek) - 7) % 7);

                        break;
                    case 1:
                        hDateBottom = hDate.AddDays(-1 * hDate.Day + 1);
                        break;
                    case 0:
                        hDateBottom = hDate.AddMonths(-1 * hDate.Month + 1);
                        hDateBottom = hDateBottom.AddDays(-1 * hDateBottom.Day + 1);
                        break;
                }
            }
            catch (Exception er)
            {
                ShowErrorMessage?.Invoke(Name, "SetDateBottom", er.Message);
            }
        }

        /// <summary>
        /// Print counterpart of SetDateTop. It derives pDateTop from pDateBottom, so SetPDateBottom
        /// has to run first for the two to agree.
        /// </summary>
        public void SetPDateTop()
        {
            try
            {
                switch (topUnitsIndex)
                {
                    case 3:
                        pDateTop = new DateTime(pDateBottom.Ticks);
                        break;
                    case 2:
                        int sd = 0;
                        if (mFile != null) sd = mFile.ProjectHeader.WeekStartDay;
                        pDateTop = pDateBottom.AddDays((sd - Convert.ToInt32(pDateBottom.DayOfWeek) - 7) % 7);
                        break;
                    case 1:
                        pDateTop = pDateBottom.AddDays(-1 * pDateBottom.Day + 1);
                        break;
                    case 0:
                        pDateTop = pDateBottom.AddMonths(-1 * pDateBottom.Month + 1);
                        pDateTop = pDateTop.AddDays(-1 * pDateTop.Day + 1);
                        break;
                }

                if (topUnitsIndex == 2)
                {
                    int sd = 0;
                    if (mFile != null) sd = mFile.ProjectHeader.WeekStartDay;
                    // The week probe here is offset by pDateTop's day of month, where the screen
                    // version uses hDateBottom's. The counted steps go to pWeekTop.
                    DateTime date = pDateTop.AddDays(pDateTop.Day + 1);
                    while (Convert.ToInt32(date.DayOfWeek) != sd)
                    {
                        date = date.AddDays(1);
                    }
                    pWeekTop = 0;
                    while (date.Ticks <= pDateTop.Ticks)
                    {
                        pWeekTop += 1;
                        date = date.AddDays(7);
                    }
                }
            }
            catch (Exception er)
            {
                ShowErrorMessage?.Invoke(Name, "SetPDsteTop", er.Message);
            }
        }

        /// <summary>
        /// Print counterpart of SetDateBottom, working from pDate. With IsGantt, the start is
        /// pushed back two bottom units: 2 days, 14 days, 2 months or 2 years.
        /// </summary>
        public void SetPDateBottom(bool IsGantt)
        {
            try
            {
                switch (bottomUnitsIndex)
                {
                    case 3:
                        pDateBottom = new DateTime(pDate.Ticks);
                        if (IsGantt) pDateBottom = pDateBottom.AddDays(-2);
                        break;
                    case 2:
                        int sd = 0;
                        pDateBottom = pDate;
                        if (mFile != null) sd = mFile.ProjectHeader.WeekStartDay;
                        pDateBottom = pDate.AddDays((sd - Convert.ToInt32(pDateBottom.DayOfWeek) - 7) % 7);
                        if (IsGantt) pDateBottom = pDateBottom.AddDays(-14);
                        break;
                    case 1:
                        pDateBottom = pDate.AddDays(-1 * pDate.Day + 1);
                        if (IsGantt) pDateBottom = pDateBottom.AddMonths(-2);
                        break;
                    case 0:
                        pDateBottom = pDate.AddMonths(-1 * pDate.Month + 1);
                        pDateBottom = pDateBottom.AddDays(-1 * pDateBottom.Day + 1);
                        if (IsGantt) pDateBottom = pDateBottom.AddYears(-2);
                        break;
                }
            }
            catch (Exception er)
            {
                ShowErrorMessage?.Invoke(Name, "SetPDateBottom", er.Message);
            }
        }

        /// <summary>
        /// Uses the project calendar when a file is loaded. Otherwise it treats Saturday and Sunday
        /// as non-working. If the calendar call throws, the day counts as working.
        /// </summary>
        private bool NonWorkingDay(DateTime dayNW)
        {
            bool outVal = false;
            try
            {
                if (mFile == null)
                {
                    // Enum.ToString returns the member name, so this comparison does not depend on
                    // the current culture.
                    outVal = (dayNW.DayOfWeek.ToString() == "Sunday" || dayNW.DayOfWeek.ToString() == "Saturday");
                }
                else
                {
                    outVal = !mFile.GetProjectCalendar().isWorkingDate(dayNW);
                }
            }
            catch (Exception er)
            {
                ShowErrorMessage?.Invoke(Name, "NonWorkingDay", er.Message);
            }
            return outVal;
        }

        /// <summary>
        /// Scrolls the screen header by step bottom units. A negative step goes back. The hDate
        /// setter then rebuilds both header dates, and step 0 returns without touching them.
        /// </summary>
        public void ChangeDate(int step)
        {
            try
            {
                if (step == 0) return;
                switch (bottomUnitsIndex)
                {
                    case 3:
                        hDate = hDate.AddDays(step);
                        break;
                    case 2:
                        hDate = hDate.AddDays(7 * step);
                        break;
                    case 1:
                        hDate = hDate.AddMonths(step);
                        break;
                    case 0:
                        hDate = hDate.AddYears(step);
                        break;
                }
            }
            catch (Exception er)
            {
                ShowErrorMessage?.Invoke(Name, "ChangeDate", er.Message);
            }

        }

        /// <summary>
        /// Returns the first point on a grid that starts at startDate's calendar day (with
        /// endDate's time of day) and advances step bottom units at a time, that is not earlier
        /// than endDate. For example, for days with step 1, start 3rd 09:00 and end 5th 17:00, the
        /// grid runs 2nd, 3rd, 4th, 5th at 17:00, and the 5th at 17:00 is returned.
        /// </summary>
        public DateTime NormalizeEndDate(DateTime startDate, DateTime endDate, int step)
        {
            try
            {
                if (step == 0) return endDate;
                // Takes year, month and day from the start and the time from the end, so the
                // result keeps endDate's time of day.
                DateTime newDate = new DateTime(startDate.Year, startDate.Month, startDate.Day, endDate.Hour, endDate.Minute, endDate.Second, endDate.Millisecond);
                switch (bottomUnitsIndex)
                {
                    case 3:
                        // Starts one unit before the start day. If endDate falls on the start day
                        // before the grid time, the loop advances once and returns the start day
                        // itself. If endDate is earlier than that, the returned date is one unit
                        // before the start.
                        newDate = newDate.AddDays(-1);
                        break;
                    case 2:
                        newDate = newDate.AddDays(-7);
                        break;
                    case 1:
                        newDate = newDate.AddMonths(-1);
                        break;
                    case 0:
                        newDate = newDate.AddYears(-1);
                        break;
                }

                // Each pass advances by step units. The loop ends only once the date reaches
                // endDate, so it relies on step moving the date forward.
                while (newDate.Ticks < endDate.Ticks)
                {
                    switch (bottomUnitsIndex)
                    {
                        case 3:
                            newDate = newDate.AddDays(step);
                            break;
                        case 2:
                            newDate = newDate.AddDays(7 * step);
                            break;
                        case 1:
                            newDate = newDate.AddMonths(step);
                            break;
                        case 0:
                            newDate = newDate.AddYears(step);
                            break;
                    }
                }

                return newDate;
            }
            catch (Exception er)
            {
                ShowErrorMessage?.Invoke(Name, "NormalizeEndDate", er.Message);
                return endDate;
            }
        }

        /// <summary>
        /// Moves the print start forward by as many whole zoomed cells as fit in pWidth. For
        /// example, width 20 and pZoom 150 give w 30, and pWidth 700 gives 23 cells, so 23 days for
        /// a day scale. If w truncates to 0, the division throws and the error is reported.
        /// pDateTop is not recomputed here.
        /// </summary>
        public void AddPDateBottom(float pWidth)
        {
            try
            {
                int w = width;
                w = (width * pZoom) / 100;
                int distance = (int)pWidth / w;
                switch (bottomUnitsIndex)
                {
                    case 3:
                        pDateBottom = pDateBottom.AddDays(distance);
                        break;
                    case 2:
                        pDateBottom = pDateBottom.AddDays(7 * distance);
                        break;
                    case 1:
                        pDateBottom = pDateBottom.AddMonths(distance);
                        break;
                    case 0:
                        pDateBottom = pDateBottom.AddYears(distance);
                        break;
                }
            }
            catch (Exception er)
            {
                ShowErrorMessage?.Invoke(Name, "AddPDateBottom", er.Message);

            }
        }

        /// <summary>
        /// Counts bottom-unit cells touched by the range, counting both ends. Start is set to
        /// midnight and end to 01:01:01, so both are whole-day aligned. The same day gives 1 day,
        /// the same month gives 1 month, and the same year gives 1 year. An unknown index gives 0.
        /// </summary>
        public int GetDistanceInUnits(DateTime startDate, DateTime endDate)
        {
            int outVal = 0;
            DateTime start = new DateTime(startDate.Year, startDate.Month, startDate.Day, 0, 0, 0);
            DateTime end = new DateTime(endDate.Year, endDate.Month, endDate.Day, 1, 1, 1);
            switch (bottomUnitsIndex)
            {
                case 3:
                    outVal = end.Subtract(start).Days + 1;
                    break;
                case 2:
                    int sd = 0;
                    if (mFile != null) sd = mFile.ProjectHeader.WeekStartDay;
                    // Snaps the end forward 1 to 7 days to the next week start, and the start back
                    // 0 to 6 days. For example, with Sunday weeks, a Wednesday start and the
                    // following Tuesday end become Sunday and the Sunday after next: 14 days, so 2
                    // weeks.
                    end = end.AddDays((sd - (int)end.DayOfWeek - 7) % 7 + 7);
                    start = start.AddDays((sd - (int)start.DayOfWeek - 7) % 7);
                    outVal = end.Subtract(start).Days / 7;
                    break;
                case 1:
                    outVal = (end.Year - start.Year)*12 + (end.Month - start.Month) + 1;
                    break;
                case 0:
                    outVal = (end.Year - start.Year) + 1;
                    break;
            }
            return outVal;
        }

        /// <summary>
        /// Converts a time span into pixels on the screen scale. The span in days comes from the
        /// project calendar's getDistance when a file is loaded, or from raw ticks otherwise, then
        /// is divided by 1, 7, 30 or 365 days per cell and multiplied by width. For example, 10
        /// days on a week scale at width 40 gives 57.
        /// </summary>
        public int GetDistance(DateTime startDateP, DateTime endDateP)
        {
            if (startDateP.Ticks == endDateP.Ticks) return 0;
            else
            {
                int outVal = 0;
                double temp = 0;
                try
                {
                    if (mFile != null) temp = mFile.GetProjectCalendar().getDistance(startDateP, endDateP);
                    else
                    {
                        temp = endDateP.Ticks - startDateP.Ticks;
                        temp = temp / TimeSpan.TicksPerDay;
                    }
                    switch (bottomUnitsIndex)
                    {
                        case 3:
                            outVal = (int)(temp * width);
                            break;
                        case 2:
                            temp = temp / 7;
                            outVal = (int)(temp * width);
                            break;
                        case 1:
                            temp = temp / 30;
                            outVal = (int)(temp * width);
                            break;
                        case 0:
                            temp = temp / 365;
                            outVal = (int)(temp * width);
                            break;
                    }
                }
                catch (Exception er)
                {
                    ShowErrorMessage?.Invoke(Name, "GetDistance", er.Message);
                }
                return outVal;
            }
        }

        /// <summary>
        /// Approximate days per bottom cell, matching the divisors used by GetDistance and Size. It
        /// defaults to 1 for an unknown index.
        /// </summary>
        public float GetZoom()
        {
            float outVal = 1;
            switch (bottomUnitsIndex)
            {
                case 3:
                    outVal = 1;
                    break;
                case 2:
                    outVal = 7;
                    break;
                case 1:
                    outVal = 30;
                    break;
                case 0:
                    outVal = 365;
                    break;
            }
            return outVal;
        }

        /// <summary>
        /// Pixel length of a date range that includes the whole end day, since the end is moved one
        /// day past endDate. For example, on a day scale the same start and end day gives 20 pixels
        /// at width 20. On a month scale from the 10th to the 20th, (21 - 10) / 31 of a 60-pixel
        /// cell gives 21.
        /// </summary>
        public int GetDistanceDeadline(DateTime startDate, DateTime endDate)
        {
            double outVal = 0;
            DateTime start = new DateTime(startDate.Year, startDate.Month, startDate.Day, 0, 0, 0);
            DateTime end = new DateTime(endDate.Year, endDate.Month, endDate.Day, 1, 1, 1);
            end = end.AddDays(1);
            switch (bottomUnitsIndex)
            {
                case 3:
                    outVal = (end.Subtract(start).Days);
                    break;
                case 2:
                    outVal = (end.Subtract(start).Days / 7.0);
                    break;
                case 1:
                    outVal = (end.Year - start.Year) * 12 + (end.Month - start.Month) + ((end.Day - start.Day) / 31.0);
                    break;
                case 0:
                    outVal = (end.Year - start.Year) + ((end.Month - start.Month) / 12.0) + ((end.Day - start.Day) / 365.0);
                    break;
            }
            return (int)(outVal * width);
        }

        /// <summary>
        /// Pixel offset between two dates counted in whole bottom units, using the zoomed width
        /// when printing. Months and years ignore the day, and weeks truncate days * w / 7.
        /// DrawHeader uses it to start the top tier to the left of the first bottom cell when
        /// hDateTop is earlier than hDateBottom.
        /// </summary>
        public int GetDistanceTop(DateTime startDateP, DateTime endDateP, bool IsPrinting)
        {
            if (startDateP.Ticks == endDateP.Ticks) return 0;
            else
            {
                int w = width;
                if (IsPrinting)
                {
                    w = (width * pZoom) / 100;
                }
                switch (bottomUnitsIndex)
                {
                    case 3:
                        return (endDateP.Subtract(startDateP).Days) * w;
                    case 2:
                        return (endDateP.Subtract(startDateP).Days) * w / 7;
                    case 1:
                        return ((endDateP.Year - startDateP.Year) * 12 + (endDateP.Month - startDateP.Month)) * w;
                    case 0:
                        return (endDateP.Year - startDateP.Year) * w;
                }
                return 0;
            }
        }

        /// <summary>
        /// Paints both header tiers and, below them, vertical grid lines at each top-tier boundary.
        /// The bottom tier is laid out first, and the date just past its last cell bounds how far
        /// the top tier is drawn. When printing, it uses the print dates, zoomed sizes and a font
        /// fitted to the printed tier height. On screen, it uses the screen dates, a fixed 17-pixel
        /// tier and Arial 8.
        /// </summary>
        public void DrawHeader(Graphics g, DateTime hStartDate, PointF dStart, float hWidth, float hHeight, bool IsPrinting, bool peakUnits)
        {
            try
            {
                int w = width;
                int gheight;
                DateTime sdate;
                SolidBrush headerBrush;
                int maxMax;
                if (IsPrinting)
                {
                    sdate = new DateTime(pDateBottom.Ticks);
                    w = (width * pZoom) / 100;
                    headerBrush = pHeaderBrushBack;
                    // Printing fits only whole cells into hWidth. The screen version adds one cell
                    // so that a partly visible last cell is still labelled.
                    maxMax = (int)hWidth / w;
                    gheight = (pHeight*pZoomV)/100;
                    headerFont = NetworkDiagram.FontForHeight(g, gheight, pZoomV, false);
                }
                else
                {
                    sdate = new DateTime(hDateBottom.Ticks);
                    headerBrush = backWhiteBrush;
                    maxMax = (int)hWidth / w + 1;
                    gheight = 17;
                    headerFont = new Font("Arial", 8);
                }

                float xScreenSkip = dStart.X;
                float Y = dStart.Y;
                int separatorLineE = Convert.ToInt32(separatorLine);
                int topLineE = Convert.ToInt32(topLine);
                int bottomLineE = Convert.ToInt32(bottomLine);

                String s;
                String s2;

                RectangleF ir = new RectangleF(0f, 0f, 0f, 0f);
                RectangleF irThin = new RectangleF(0f, 0f, 0f, 0f);
                int month;

                month = sdate.Month;
                // The top band is one pixel shorter when the separator line is on, so that row
                // shows through as a gap. The bottom band ends one pixel short of the line drawn
                // under the header.
                g.FillRectangle(headerBrush, xScreenSkip, Y, hWidth, gheight- separatorLineE);
                g.FillRectangle(headerBrush, xScreenSkip, Y+ gheight, hWidth, gheight - 1);
                g.DrawLine(headerPenLine, xScreenSkip, Y + gheight * 2 - 1, xScreenSkip + hWidth, Y + gheight * 2 - 1);

                if (IsPrinting)
                {
                    // Shifts the first top span left by the distance from the top date to the
                    // bottom date. For example, with a week top over Sunday-start days and a
                    // Wednesday bottom start, it shifts 3 * w so that the week label spans from
                    // its Sunday.
                    ir.X = xScreenSkip - GetDistanceTop(pDateTop, pDateBottom, true);
                }
                else
                {
                    ir.X = xScreenSkip - GetDistanceTop(hDateTop, hDateBottom, false);
                }
                ir.Y = Y;
                ir.Height = gheight-1;
                ir.Width = w;

                irThin.X = xScreenSkip;
                irThin.Y = Y+gheight;
                irThin.Height = gheight - 1;
                irThin.Width = w;
                // Date order option read once per call. Orders 0, 3 and 4 put the month before the
                // day in the bottom tier's week labels.
                int order = Global.app.OptionsViewDate.Order;
                string separator = Global.app.OptionsViewDate.Separator;

                // One label per cell, advancing sdate by one bottom unit each pass. After the
                // loop, sdate is the start of the first cell not drawn.
                for (int i = 0; i < maxMax; i++)
                {
                    switch (bottomUnitsIndex)
                    {
                        case 3:
                            // "ddddd" formats the full weekday name, so only its first letter is
                            // shown, in upper case.
                            s2 = sdate.ToString("ddddd").ToUpper();
                            s2 = s2[0].ToString();
                            sdate = sdate.AddDays(1);
                            break;
                        case 2:
                            string day = sdate.ToString("dd");
                            string month1 = sdate.ToString("MM");
                            s2 = (order == 0 || order == 3 || order == 4) ? month1 + separator + day : day + separator + month1;
                            sdate = sdate.AddDays(7);
                            break;
                        case 1:
                            s2 = sdate.ToString("MMM");
                            sdate = sdate.AddMonths(1);
                            break;
                        case 0:
                            // Years show as an apostrophe and two digits.
                            s2 = "'" + sdate.ToString("yy");
                            sdate = sdate.AddYears(1);
                            break;
                        default:
                            s2 = "";
                            break;
                    }

                    g.DrawString(s2, headerFont, headerBrushText, irThin, headerFormatTextBottom, 0, false);

                    irThin.X += w;
                    if (bottomLine)
                    {
                        g.DrawLine(headerPenLine, irThin.X, irThin.Y, irThin.X, irThin.Y + gheight - 1);
                    }
                }

                //Draw Tier1 of headers
                DateTime tempDate;
                // weekN starts from the count SetDateTop or SetPDateTop left, rises by one per
                // week span and resets to 1 when a span moves into a new month.
                int weekN;
                if (IsPrinting)
                {
                    tempDate = new DateTime(pDateTop.Ticks);
                    weekN = pWeekTop;
                }
                else
                {
                    tempDate = new DateTime(hDateTop.Ticks);
                    weekN = weekTop;
                }
                int month2 = tempDate.Month;
                int headerW = 0;
                // Draws top spans until they reach the end of the bottom tier. Each case builds
                // the label, sets headerW to the span's pixel width for the current bottom unit,
                // and advances tempDate by one top unit.
                while (tempDate.Ticks < sdate.Ticks)
                {
                    switch (topUnitsIndex)
                    {
                        case 3:
                            s = tempDate.ToString("ddd") + ", ";
                            string day = tempDate.ToString("dd");
                            string month1 = tempDate.ToString("MMM");
                            s = (order == 0 || order == 3 || order == 4) ? s + month1 + " " + day : s + day + " " + month1;
                            // headerW is set only for the listed bottom units. For any other
                            // pairing it keeps the previous span's width, which starts at 0.
                            if (bottomUnitsIndex == 3)
                            {
                                headerW = w;
                            }
                            tempDate = tempDate.AddDays(1);
                            break;
                        case 2:
                            string day1 = tempDate.ToString("dd") + ",";
                            string month2a = tempDate.ToString("MMM");
                            string year2 = "'" + tempDate.ToString("yy");
                            string outs = "";
                            // Week spans are labelled with day, month and two-digit year in the
                            // order set by the option. For example, order 0 gives "Mar 04, '24"
                            // and order 1 gives "04, Mar '24".
                            if (order == 0) outs = month2a + " " + day1 + " " + year2;
                            if (order == 1) outs = day1 + " " + month2a + " " + year2;
                            if (order == 2) outs = day1 + " " + year2 + " " + month2a;
                            if (order == 3) outs = month2a + " " + year2 + " " + day1;
                            if (order == 4) outs = year2 + " " + month2a + " " + day1;
                            if (order == 5) outs = year2 + " " + day1 + " " + month2a;
                            // Orders 3 and 4 end with the day and its comma, so that trailing
                            // comma is dropped.
                            if (outs[outs.Length - 1] == ',') outs = outs.Substring(0, outs.Length - 1);
                            s = outs;
                            tempDate = tempDate.AddDays(7);
                            weekN = weekN + 1;
                            if (month2 != tempDate.Month)
                            {
                                month2 = tempDate.Month;
                                weekN = 1;
                            }
                            if (bottomUnitsIndex == 3)
                            {
                                headerW = w * 7;
                            }
                            if (bottomUnitsIndex == 2)
                            {
                                headerW = w;
                            }
                            break;
                        case 1:
                            string month4n = tempDate.ToString("MMM");
                            string day4n = tempDate.ToString("yyyy");

                            // Orders 0, 1 and 3 show month before year, as in "Mar, 2024". The
                            // others give "2024, Mar".
                            string month5n = (order == 0 || order == 1 || order == 3) ? month4n + ", " + day4n : day4n + ", " + month4n;
                            s = month5n;
                            DateTime sdatenm = tempDate.AddMonths(1);
                            // Span width follows the real month length. For example, 31 days on a
                            // day scale at w 20 is 620 pixels.
                            TimeSpan tspanm = sdatenm.Subtract(tempDate);
                            if (bottomUnitsIndex == 3)
                            {
                                headerW = w * tspanm.Days;
                            }
                            if (bottomUnitsIndex == 2)
                            {
                                // Weeks in a month are integer-divided after multiplying. For
                                // example, 31 days at w 40 gives 1240 / 7 = 177 pixels.
                                headerW = w * tspanm.Days / 7;
                            }
                            if (bottomUnitsIndex == 1)
                            {
                                headerW = w;
                            }
                            tempDate = sdatenm;
                            break;
                        case 0:
                            s = tempDate.ToString("yyyy");
                            DateTime sdatey = tempDate.AddYears(1);
                            // Span width follows the real year length, so a leap year gives 366
                            // day cells.
                            TimeSpan tspany = sdatey.Subtract(tempDate);
                            if (bottomUnitsIndex == 3)
                            {
                                headerW = w * tspany.Days;
                            }
                            if (bottomUnitsIndex == 2)
                            {
                                headerW = w * tspany.Days / 7;
                            }
                            if (bottomUnitsIndex == 1)
                            {
                                headerW = w * 12;
                            }
                            if (bottomUnitsIndex == 0)
                            {
                                headerW = w;
                            }
                            tempDate = sdatey;
                            break;
                        default:
                            s = "";
                            break;
                    }
                    ir.Width = headerW;
                    if (IsPrinting)
                    {
                        // When printing, a label is skipped if its span starts more than 90 pixels
                        // left of the drawing area. Tick and grid lines are skipped past the right
                        // edge.
                        if (ir.X > dStart.X - 90)
                        {
                            g.DrawString(s, headerFont, headerBrushText, ir, headerFormatTextTop, 0, false);
                        }

                    }
                    else
                    {
                        g.DrawString(s, headerFont, headerBrushText, ir, headerFormatTextTop, 0, false);
                    }
                    ir.X += headerW;
                    if (topLine)
                    {
                        if (IsPrinting)
                        {
                            if (ir.X < dStart.X + hWidth)
                            {
                                g.DrawLine(headerPenLine, ir.X, ir.Y, ir.X, ir.Y + gheight - 1);
                            }
                        }
                        else
                        {
                            g.DrawLine(headerPenLine, ir.X, ir.Y, ir.X, ir.Y + gheight - 1);
                        }
                    }
                    // Grid lines start at heights[2], just below the two tiers. With peakUnits
                    // they stop short of the bottom by 15 pixels when printing or 32 on screen.
                    // Otherwise they run past hHeight.
                    if (peakUnits)
                    {
                        if (IsPrinting)
                        {
                            if (ir.X < dStart.X + hWidth)
                            {
                                g.DrawLine(backPen, ir.X, ir.Y + heights[2], ir.X, ir.Y + hHeight - 15);
                            }
                        }
                        else
                        {
                            g.DrawLine(backPen, ir.X, ir.Y + heights[2], ir.X, ir.Y + hHeight - 32);
                        }
                    }
                    else
                    {
                        if (IsPrinting)
                        {
                            if (ir.X < dStart.X + hWidth)
                            {
                                g.DrawLine(backPen, ir.X, ir.Y + heights[2], ir.X, ir.Y + hHeight + gheight*2);
                            }
                        }
                        else
                        {
                            g.DrawLine(backPen, ir.X, ir.Y + heights[2], ir.X, ir.Y + hHeight + heights[2]);
                        }
                    }
                }
            }
            catch (Exception er)
            {
                ShowErrorMessage?.Invoke(Name, "DrawHeader", er.Message);
            }

        }

        /// <summary>
        /// Shades non-working days as full-height columns, and only when the bottom unit is day. It
        /// walks one cell per day from the bottom-tier start date, with one extra cell so a partly
        /// visible column is covered.
        /// </summary>
        public void DrawBackground(Graphics g, DateTime hStartDate, PointF dStart, float hWidth, float hHeight, bool IsPrinting)
        {
            try
            {
                int w = width;
                if (IsPrinting)
                {
                    w = (width * pZoom) / 100;
                }
                if (bottomUnitsIndex == 3)
                {
                    DateTime sdate;
                    if (IsPrinting)
                    {
                        sdate = new DateTime(pDateBottom.Ticks);
                    }
                    else
                    {
                        sdate = new DateTime(hDateBottom.Ticks);
                    }

                    int maxMax = (int)hWidth / w + 1;
                    RectangleF ir = new RectangleF(0f, 0f, 0f, 0f);
                    ir.X = dStart.X;
                    if (IsPrinting)
                    {
                        ir.Y = dStart.Y;
                    }
                    else
                    {
                        // On screen the shading starts below the two header tiers, at 34 pixels.
                        // When printing it starts at dStart.Y.
                        ir.Y = dStart.Y + (int)height * 2;
                    }

                    ir.Height = hHeight;
                    ir.Width = w;

                    for (int i = 0; i < maxMax; i++)
                    {
                        if (NonWorkingDay(sdate))
                        {
                            g.FillRectangle(backBrush, ir);
                        }
                        sdate = sdate.AddDays(1);
                        ir.X += w;
                    }
                }
            }
            catch (Exception er)
            {
                ShowErrorMessage?.Invoke(Name, "DrawBackground", er.Message);
            }
        }

        /// <summary>
        /// Whitens everything below y 34, the height of the two screen header tiers.
        /// </summary>
        public void DrawWhiteBackground(Graphics g)
        {
            try
            {
                g.FillRectangle(backWhiteBrush, 0, 34, g.VisibleClipBounds.Width, g.VisibleClipBounds.Height);
            }
            catch (Exception er)
            {
                ShowErrorMessage?.Invoke(Name, "DrawWhiteBackground", er.Message);
            }
        }

        /// <summary>
        /// Saves every setting into the _s fields so that Unit_Closed can restore them, and clears
        /// okExit.
        /// </summary>
        private void Unit_Load(object sender, EventArgs e)
        {
            topUnitsIndex_s = topUnitsIndex;
            bottomUnitsIndex_s = bottomUnitsIndex;

            topAlignIndex_s = topAlignIndex;
            bottomAlignIndex_s = bottomAlignIndex;

            sizeIndex_s = sizeIndex;
            topLine_s = topLine;
            bottomLine_s = bottomLine;

            nwDrawBehind_s = nwDrawBehind;
            nwDrawInFront_s = nwDrawInFront;
            nwNotDraw_s = nwNotDraw;

            separatorLine_s = separatorLine;

            nwColor_s = nwColor;

            inDialog = true;
            okExit = false;
        }

        /// <summary>
        /// Paints the preview with shading behind or in front of the header according to the flags.
        /// With nwNotDraw set, neither draws shading.
        /// </summary>
        private void panelPreview_Paint(object sender, PaintEventArgs e)
        {
            if (nwDrawBehind) DrawBackground(e.Graphics, hDate, hPoint, e.Graphics.VisibleClipBounds.Width, e.Graphics.VisibleClipBounds.Height, false);
            DrawHeader(e.Graphics, hDate, hPoint, e.Graphics.VisibleClipBounds.Width, e.Graphics.VisibleClipBounds.Height, false, false);
            if (nwDrawInFront) DrawBackground(e.Graphics, hDate, hPoint, e.Graphics.VisibleClipBounds.Width, e.Graphics.VisibleClipBounds.Height, false);
        }

        private void Unit_Closing(object sender, CancelEventArgs e)
        {
            inDialog = false;
        }

        /// <summary>
        /// Unless okExit is set, restores the saved settings. Units come first and sizeIndex after
        /// them, so that the final width combines the restored m_width with the restored scale.
        /// </summary>
        private void Unit_Closed(object sender, EventArgs e)
        {
            if (!okExit)
            {
                topUnitsIndex = topUnitsIndex_s;
                bottomUnitsIndex = bottomUnitsIndex_s;
                topAlignIndex = topAlignIndex_s;
                bottomAlignIndex = bottomAlignIndex_s;
                sizeIndex = sizeIndex_s;
                topLine = topLine_s;
                bottomLine = bottomLine_s;
                nwDrawBehind = nwDrawBehind_s;
                nwDrawInFront = nwDrawInFront_s;
                nwNotDraw = nwNotDraw_s;
                separatorLine = separatorLine_s;
                nwColor = nwColor_s;
            }
        }

        /// <summary>
        /// True when compDate is earlier than midnight of the first printed day, meaning it lies
        /// before the printed range.
        /// </summary>
        public bool IsOver(DateTime compDate)
        {
            if (new DateTime(pDateBottom.Year, pDateBottom.Month, pDateBottom.Day, 0, 0, 0).Ticks > compDate.Ticks)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Variant of DrawHeader for integer coordinates. It fills the screen header with the
        /// system control colour, draws the separator as a line under the top tier rather than a
        /// gap, and draws no grid lines below the header.
        /// </summary>
        public void ReDrawHeader(Graphics g, DateTime hStartDate, Point dStart, int hWidth, int hHeight, bool IsPrinting, bool peakUnits)
        {
            try
            {
                int w = width;
                int gheight;
                DateTime sdate;
                SolidBrush headerBrush;
                int maxMax;
                if (IsPrinting)
                {
                    sdate = new DateTime(pDateBottom.Ticks);
                    w = (width * pZoom) / 100;
                    headerBrush = pHeaderBrushBack;
                    maxMax = (int)hWidth / w;
                    gheight = (pHeight * pZoomV) / 100;
                    headerFont = NetworkDiagram.FontForHeight(g, gheight, pZoomV, false);
                }
                else
                {
                    sdate = new DateTime(hDateBottom.Ticks);
                    headerBrush = headerBrushBack;
                    maxMax = hWidth / w + 1;
                    // height 17.1 truncates to a 17-pixel tier, the same as DrawHeader's fixed
                    // screen value.
                    gheight = (int)height;
                    headerFont = new Font("Arial", 8);
                }

                int xScreenSkip = dStart.X;
                int Y = dStart.Y;
                int separatorLineE = Convert.ToInt32(separatorLine);
                int topLineE = Convert.ToInt32(topLine);
                int bottomLineE = Convert.ToInt32(bottomLine);

                String s;
                String s2;

                RectangleF ir = new RectangleF(0f, 0f, 0f, 0f);
                RectangleF irThin = new RectangleF(0f, 0f, 0f, 0f);
                int month;

                month = sdate.Month;
                g.FillRectangle(headerBrush, xScreenSkip, Y, hWidth, gheight);
                g.FillRectangle(headerBrush, xScreenSkip, Y + gheight, hWidth, gheight - 1);
                // A white line is drawn and then covered by the gray one at the same position,
                // under the bottom tier.
                g.DrawLine(Pens.White, xScreenSkip, Y + gheight * 2 - 1, xScreenSkip + hWidth, Y + gheight * 2 - 1);
                if (separatorLine)
                {
                    g.DrawLine(headerPenLine, xScreenSkip, Y + gheight - 1, xScreenSkip + hWidth, Y + gheight - 1);
                }
                g.DrawLine(headerPenLine, xScreenSkip, Y + gheight * 2 - 1, xScreenSkip + hWidth, Y + gheight * 2 - 1);

                if (IsPrinting)
                {
                    ir.X = xScreenSkip - GetDistanceTop(pDateTop, pDateBottom, true);
                }
                else
                {
                    ir.X = xScreenSkip - GetDistanceTop(hDateTop, hDateBottom, false);
                }
                ir.Y = Y;
                ir.Height = gheight - 1;
                ir.Width = w;

                irThin.X = xScreenSkip;
                irThin.Y = Y + gheight;
                irThin.Height = gheight - 1;
                irThin.Width = w;
                int order = Global.app.OptionsViewDate.Order;
                string separator = Global.app.OptionsViewDate.Separator;

                for (int i = 0; i < maxMax; i++)
                {
                    switch (bottomUnitsIndex)
                    {
                        case 3:
                            s2 = sdate.ToString("ddddd").ToUpper();
                            s2 = s2[0].ToString();
                            sdate = sdate.AddDays(1);
                            break;
                        case 2:
                            string day = sdate.ToString("dd");
                            string month1 = sdate.ToString("MM");
                            s2 = (order == 0 || order == 3 || order == 4) ? month1 + separator + day : day + separator + month1;
                            sdate = sdate.AddDays(7);
                            break;
                        case 1:
                            s2 = sdate.ToString("MMM");
                            sdate = sdate.AddMonths(1);
                            break;
                        case 0:
                            s2 = "'" + sdate.ToString("yy");
                            sdate = sdate.AddYears(1);
                            break;
                        default:
                            s2 = "";
                            break;
                    }

                    g.DrawString(s2, headerFont, headerBrushText, irThin, headerFormatTextBottom, 0, false);

                    irThin.X += w;
                    if (bottomLine)
                    {
                        g.DrawLine(headerPenLine, irThin.X, irThin.Y, irThin.X, irThin.Y + gheight - 1);
                    }
                }

                //Draw Tier1 of headers
                DateTime tempDate;
                int weekN;
                if (IsPrinting)
                {
                    tempDate = new DateTime(pDateTop.Ticks);
                    weekN = pWeekTop;
                }
                else
                {
                    tempDate = new DateTime(hDateTop.Ticks);
                    weekN = weekTop;
                }
                int month2 = tempDate.Month;
                int headerW = 0;
                while (tempDate.Ticks < sdate.Ticks)
                {
                    switch (topUnitsIndex)
                    {
                        case 3:
                            s = tempDate.ToString("ddd") + ", ";
                            string day = tempDate.ToString("dd");
                            string month1 = tempDate.ToString("MMM");
                            s = (order == 0 || order == 3 || order == 4) ? s + month1 + " " + day : s + day + " " + month1;
                            if (bottomUnitsIndex == 3)
                            {
                                headerW = w;
                            }
                            tempDate = tempDate.AddDays(1);
                            break;
                        case 2:
                            string day1 = tempDate.ToString("dd") + ",";
                            string month2a = tempDate.ToString("MMM");
                            string year2 = "'" + tempDate.ToString("yy");
                            string outs = "";
                            if (order == 0) outs = month2a + " " + day1 + " " + year2;
                            if (order == 1) outs = day1 + " " + month2a + " " + year2;
                            if (order == 2) outs = day1 + " " + year2 + " " + month2a;
                            if (order == 3) outs = month2a + " " + year2 + " " + day1;
                            if (order == 4) outs = year2 + " " + month2a + " " + day1;
                            if (order == 5) outs = year2 + " " + day1 + " " + month2a;
                            if (outs[outs.Length - 1] == ',') outs = outs.Substring(0, outs.Length - 1);
                            s = outs;
                            tempDate = tempDate.AddDays(7);
                            weekN = weekN + 1;
                            if (month2 != tempDate.Month)
                            {
                                month2 = tempDate.Month;
                                weekN = 1;
                            }
                            if (bottomUnitsIndex == 3)
                            {
                                headerW = w * 7;
                            }
                            if (bottomUnitsIndex == 2)
                            {
                                headerW = w;
                            }
                            break;
                        case 1:
                            string month4n = tempDate.ToString("MMM");
                            string day4n = tempDate.ToString("yyyy");

                            string month5n = (order == 0 || order == 1 || order == 3) ? month4n + ", " + day4n : day4n + ", " + month4n;
                            s = month5n;
                            DateTime sdatenm = tempDate.AddMonths(1);
                            TimeSpan tspanm = sdatenm.Subtract(tempDate);
                            if (bottomUnitsIndex == 3)
                            {
                                headerW = w * tspanm.Days;
                            }
                            if (bottomUnitsIndex == 2)
                            {
                                headerW = w * tspanm.Days / 7;
                            }
                            if (bottomUnitsIndex == 1)
                            {
                                headerW = w;
                            }
                            tempDate = sdatenm;
                            break;
                        case 0:
                            s = tempDate.ToString("yyyy");
                            DateTime sdatey = tempDate.AddYears(1);
                            TimeSpan tspany = sdatey.Subtract(tempDate);
                            if (bottomUnitsIndex == 3)
                            {
                                headerW = w * tspany.Days;
                            }
                            if (bottomUnitsIndex == 2)
                            {
                                headerW = w * tspany.Days / 7;
                            }
                            if (bottomUnitsIndex == 1)
                            {
                                headerW = w * 12;
                            }
                            if (bottomUnitsIndex == 0)
                            {
                                headerW = w;
                            }
                            tempDate = sdatey;
                            break;
                        default:
                            s = "";
                            break;
                    }
                    ir.Width = headerW;
                    if (IsPrinting)
                    {
                        if (ir.X > dStart.X - 90)
                        {
                            g.DrawString(s, headerFont, headerBrushText, ir, headerFormatTextTop, 0, false);
                        }

                    }
                    else
                    {
                        g.DrawString(s, headerFont, headerBrushText, ir, headerFormatTextTop, 0, false);
                    }
                    ir.X += headerW;
                    if (topLine)
                    {
                        if (IsPrinting)
                        {
                            if (ir.X < dStart.X + hWidth)
                            {
                                g.DrawLine(headerPenLine, ir.X, ir.Y, ir.X, ir.Y + gheight - 1);
                            }
                        }
                        else
                        {
                            g.DrawLine(headerPenLine, ir.X, ir.Y, ir.X, ir.Y + gheight - 1);
                        }
                    }
                }

            }
            catch (Exception er)
            {
                ShowErrorMessage?.Invoke(Name, "ReDrawHeader", er.Message);
            }
        }

        /// <summary>
        /// Pixel length of a time span for any unit and size level, from the widths table rather
        /// than this instance's width. The same-unit multipliers and level factors match the unit
        /// setters and sizeItems. For example, 3 days at widths[3] = 20, level 3 gives 3 * 20 * 1.5
        /// = 90.
        /// </summary>
        public int Size(TimeSpan ts, int bottomUnit, int scaleLevel, bool sameUnit)
        {
            double outs = 0;
            switch (bottomUnit)
            {
                case 3:
                    outs = ts.TotalDays;
                    if (sameUnit) outs = outs * 4;
                    outs *= widths[bottomUnit];
                    break;
                case 2:
                    outs = ts.TotalDays / 7;
                    if (sameUnit) outs = outs * 3;
                    outs *= widths[bottomUnit];
                    break;
                case 1:
                    outs = ts.TotalDays / 30;
                    if (sameUnit) outs = outs * 2;
                    outs *= widths[bottomUnit];
                    break;
                case 0:
                    outs = ts.TotalDays / 365;
                    if (sameUnit) outs = outs * 1;
                    outs *= widths[bottomUnit];
                    break;
            }
            switch (scaleLevel)
            {
                case 0:
                    outs *= 0.5;
                    break;
                case 1:
                    outs *= 0.75;
                    break;
                case 2:
                    outs *= 1;
                    break;
                case 3:
                    outs *= 1.5;
                    break;
                case 4:
                    outs *= 2;
                    break;
                case 5:
                    outs *= 3;
                    break;
            }
            return (int)outs;
        }

        /// <summary>
        /// Loads settings from an MPP timescale. topUnitsIndex is set first with the old bottom
        /// unit still in place; bottomUnitsIndex then recomputes width and both dates with both
        /// tiers final, and sizeIndex rescales last.
        /// </summary>
        public void FromTimescale(ValdeTra.Mpp.Timescale timescale)
        {
            separatorLine = timescale.ScaleSeparator;

            topLine = timescale.MiddleTier.TickLines;
            topAlignIndex = timescale.MiddleTier.Align;
            topUnitsIndex = ConvertType(timescale.MiddleTier.Units);

            bottomLine = timescale.BottomTier.TickLines;
            bottomAlignIndex = timescale.BottomTier.Align;
            bottomUnitsIndex = ConvertType(timescale.BottomTier.Units);

            sizeIndex = ConvertSizeIndex(timescale.Size);
        }

        /// <summary>
        /// Writes the current settings into the MPP timescale's middle and bottom tiers, converting
        /// unit indices to UnitsTypes and the size index to a percentage.
        /// </summary>
        public void ToTimescale(ValdeTra.Mpp.Timescale timescale)
        {
            timescale.Draw = 2;

            timescale.ScaleSeparator = separatorLine;

            timescale.MiddleTier.TickLines = topLine;
            timescale.MiddleTier.Align = topAlignIndex;
            timescale.MiddleTier.Units = ConvertType(topUnitsIndex);

            timescale.BottomTier.TickLines = bottomLine;
            timescale.BottomTier.Align = bottomAlignIndex;
            timescale.BottomTier.Units = ConvertType(bottomUnitsIndex);

            timescale.Size = ConvertSize(sizeIndex);

        }

        /// <summary>
        /// Maps 0 to 3 to Year, Month, Week and Day. Any other index gives Week.
        /// </summary>
        private UnitsTypes ConvertType(int type)
        {
            UnitsTypes outPut = UnitsTypes.Week;
            switch (type)
            {
                case 0:
                    outPut = UnitsTypes.Year;
                    break;
                case 1:
                    outPut = UnitsTypes.Month;
                    break;
                case 2:
                    outPut = UnitsTypes.Week;
                    break;
                case 3:
                    outPut = UnitsTypes.Day;
                    break;
            }
            return outPut;
        }

        /// <summary>
        /// Collapses the richer MPP unit set onto the four indices: Decade to year, HalfYear to
        /// month, TwoWeeks to week, and Third and Quarter to day. Unlisted types fall back to week,
        /// so a round trip through ToTimescale can change the stored unit.
        /// </summary>
        private int ConvertType(UnitsTypes type)
        {
            int outPut = 2;
            switch (type)
            {
                case UnitsTypes.Decade:
                case UnitsTypes.Year:
                    outPut = 0;
                    break;
                case UnitsTypes.HalfYear:
                case UnitsTypes.Month:
                    outPut = 1;
                    break;
                case UnitsTypes.TwoWeeks:
                case UnitsTypes.Week:
                    outPut = 2;
                    break;
                case UnitsTypes.Third:
                case UnitsTypes.Quarter:
                case UnitsTypes.Day:
                    outPut = 3;
                    break;
            }
            return outPut;
        }

        /// <summary>
        /// Size level to percentage: 50, 75, 100, 150, 200 or 300. Any other level gives 100.
        /// </summary>
        private int ConvertSize(int scaleLevel)
        {
            double outP = 100;
            switch (scaleLevel)
            {
                case 0:
                    outP *= 0.5;
                    break;
                case 1:
                    outP *= 0.75;
                    break;
                case 2:
                    outP *= 1;
                    break;
                case 3:
                    outP *= 1.5;
                    break;
                case 4:
                    outP *= 2;
                    break;
                case 5:
                    outP *= 3;
                    break;
            }
            return (int)outP;
        }

        /// <summary>
        /// Rounds a percentage up to the nearest listed size. For example, 120 gives index 3 (150),
        /// and anything above 200 gives index 5 (300).
        /// </summary>
        private int ConvertSizeIndex(int size)
        {
            if (size <= 50) return 0;
            if (size <= 75) return 1;
            if (size <= 100) return 2;
            if (size <= 150) return 3;
            if (size <= 200) return 4;
            return 5;
        }
    }
}
