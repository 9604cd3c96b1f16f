/*
 * Lays out the tasks of an MPP project as bars in a month calendar grid, one row of seven day
 * columns per week. The constructor fixes the shown range to whole weeks, then Gen cuts each task
 * into one piece per week it spans and stores the pieces in WeekTasks. GetSubRow stacks bars into
 * sub-rows by first fit over the whole timeline, keeping those rows in Order. Hit tests read Order
 * to turn a click or hover into a task ID and cursor state. DrawWeekTasks renders one week, sets
 * SelectedTask from the selected ID, and marks days whose bars do not fit.
 */
using System;
using ValdeTra.Mpp;
using ValdeTra.Support.Collections;
using AlveTra;
using static AlveTra.Common.DrawShape;
using AlveTra.PseudoDrawing;
using AlveTra.PseudoInteractions;

namespace Velvario.HPV_Solo.Screens.Calendar
{
    /// <summary>
    /// Positions throughout are in days as doubles: per-week pieces are measured from their week's
    /// start, while sub-row intervals are measured from StartDate.
    /// </summary>
    public class CalendarMPP
    {
        /// <summary>
        /// -1 means nothing is selected; selection is kept by task ID so every weekly piece of a
        /// multi-week task shows it.
        /// </summary>
        public int mSelectedID = -1;
        /// <summary>
        /// Only filled in by DrawWeekTasks when a piece with mSelectedID is painted, so it lags a
        /// new selection until the next redraw.
        /// </summary>
        public Task SelectedTask;

        public int SelectedID { get => mSelectedID; set => mSelectedID = value; }

        MPPFile mFile;
        ArrayList Tasks;
        MPXCalendar MCalendar;
        public CalendarTable Table;

        /// <summary>
        /// One entry per week from StartDate; an entry stays null until a task piece falls in that
        /// week.
        /// </summary>
        ArrayList[] WeekTasks;

        /// <summary>
        /// Index is the sub-row; each element is an ArrayList of SR intervals already placed in
        /// that row.
        /// </summary>
        ArrayList Order;

        /// <summary>
        /// Set when the project calendar matches the standard calendar; GetDistance then uses its
        /// fixed 8-to-12 and 13-to-17 working hours instead of the calendar's day table.
        /// </summary>
        internal bool HoursAsStandard = false;

        private DateTime StartDate;
        private DateTime FinishDate;
        private int Weeks;

        /// <summary>
        /// The second argument is null for the general dialog or "Notes" from ShowNotes.
        /// </summary>
        public Action<Task, dynamic> ShowTaskInfoDialog = null;
        public Action<Task> ShowReccuringTaskInfoDialog = null;
        /// <summary>
        /// Only widens the range, never narrows it; a start with zero ticks (DateTime.MinValue) is
        /// treated as unset and ignored.
        /// </summary>
        private void RecalculateStartFinish()
        {
            foreach (Task t in Tasks)
            {
                if (StartDate.Ticks > t.Start.Ticks && t.Start.Ticks > 0) StartDate = t.Start.Date;
                if (FinishDate.Ticks < t.Finish.Ticks) FinishDate = t.Finish.Date;

            }

        }
        /// <summary>
        /// Wraps SelectedTask as a list with zero or one element.
        /// </summary>
        public ArrayList selectedTask
        {
            get
            {
                ArrayList returnTask = new ArrayList();
                if (SelectedTask != null) returnTask.Add(SelectedTask);

                return returnTask; 
            }
        }

        /// <summary>
        /// Called by SetCalendar with the project's calendars, the project calendar ID and the
        /// current calendar ID, and returns the chosen calendar ID.
        /// </summary>
        public Func<ArrayList, int, int, int> ShowTimescale = null;

        /// <summary>
        /// Order of steps matters: the range must be widened and snapped to whole weeks before
        /// Weeks and WeekTasks are sized, and Gen needs both in place.
        /// </summary>
        public CalendarMPP(MPPFile mPPFile, ArrayList allTasks)
        {
            mFile = mPPFile;
            Tasks = allTasks;
            MCalendar = mFile.GetProjectCalendar();
            StartDate = mFile.EarliestStart;
            FinishDate = mFile.ProjectHeader.FinishDate;
            MPXCalendar standCalendar = new MPXCalendar(mPPFile);
            standCalendar.SetStandard();
            // The comparison is against a freshly built standard calendar, so only a project
            // calendar with the same settings switches GetDistance to the fixed-hours model.
            if (MCalendar != null && MCalendar.SameCalendar(standCalendar)) HoursAsStandard = true;
            // With no usable dates the range collapses to today, and task dates may still widen it
            // below.
            if (StartDate == DateTime.MinValue || FinishDate == DateTime.MinValue)
            {
                StartDate = DateTime.Today;
                FinishDate = StartDate;
            }
            RecalculateStartFinish();
            // Snaps back to the first day of the week; with WeekStartDay 1 a Wednesday shifts back
            // 2 days to Monday, and the time is then cleared to midnight.
            StartDate = StartDate.AddDays(-1 * ShiftedDayOfWeek(StartDate));
            StartDate = new DateTime(StartDate.Year, StartDate.Month, StartDate.Day, 0, 0, 0, 0);
            // Moves forward to the last day of the finish week: a Wednesday gets -2 + 6 = +4 days,
            // landing on Sunday.
            FinishDate = FinishDate.AddDays(-1 * ShiftedDayOfWeek(FinishDate) + 6);
            // A Monday start and a Sunday finish 13 days later give 13 / 7 + 1 = 2 weeks.
            Weeks = FinishDate.Subtract(StartDate).Days / 7 + 1;
            WeekTasks = new ArrayList[Weeks];
            Order = new ArrayList();
            Gen(Tasks);
            format = new StringFormat();
            format.Trimming = StringTrimming.Character;
            format.Alignment = StringAlignment.Center;
        }
        /// <summary>
        /// Returns how many days the date lies after the project's week start day, in 0..6, and 0
        /// when no MPP is open. With Wednesday (3) and WeekStartDay 1 it gives (3 + 6) % 7 = 2.
        /// </summary>
        public int ShiftedDayOfWeek(DateTime date)
        {
            if (!Global.app.mppIsOpen)
                return 0;
            return ((int)date.DayOfWeek + (7 - Global.app.mFile.ProjectHeader.WeekStartDay)) % 7;
        }

        /// <summary>
        /// One week's piece of a task bar. Start, Finish and Duration are in days from that week's
        /// start, and Duration is cut at the week end (7).
        /// </summary>
        private class CTask
        {
            public Task MPPTask;
            public double Start;
            public double Finish;
            public double Duration;
            public int ID;
            public TaskType Type;
            public ArrayList Splits;
            public int SubRow;

            public CTask()
            {
            }
        }

        enum TaskType
        {
            ProjectSummary,
            Milestone,
            Normal,
            Split
        }

        /// <summary>
        /// Skips loaded subprojects, hidden bars and null tasks. It keeps normal tasks and the
        /// project summary (UniqueID 0) when the header asks for it. Each kept task becomes a first
        /// piece in its start week plus continuation pieces for the following weeks.
        /// </summary>
        private void Gen(ArrayList Tasks)
        {
            int week;
            DateTime resDate;
            CTask t;
            TaskType tType;
            foreach (Task mt in Tasks)
            {
                if (mt.IsSubproject && mt.IsSubprojectLoaded)
                {
                    continue;
                }
                if ((bool)mt.HideBar)
                {
                    continue;
                }
                // Summary tasks other than the project summary are never drawn.
                if ((!mt.Summary.Bool || (mt.UniqueID == 0 && mFile.ProjectHeader.ShowProjectSummaryTask)) && !mt.IsNull)
                {
                    t = new CTask();
                    t.MPPTask = mt;
                    week = GetWeek(t.MPPTask.Start.Date);
                    resDate = GetWeekStart(week);
                    // Tasks starting before StartDate (week -1) or past the last week are dropped.
                    if (week >= 0 && (week < WeekTasks.Length))
                    {
                        t.ID = mt.ID;
                        // SetSplits runs only for non-summary, non-milestone tasks and fills
                        // t.Splits as a side effect.
                        if (mt.UniqueID == 0)
                            tType = TaskType.ProjectSummary;
                        else if (mt.Milestone.Bool)
                            tType = TaskType.Milestone;
                        else if (SetSplits(t))
                            tType = TaskType.Split;
                        else
                            tType = TaskType.Normal;

                        t.Type = tType;
                        if (t.MPPTask.Milestone.Bool)
                        {
                            // Milestones use whole days and always take one full day column.
                            t.Start = t.MPPTask.Start.Date.Subtract(resDate).Days;
                            t.Duration = 1;
                            t.Finish = t.Start + t.Duration;
                        }
                        else
                        {
                            t.Start = GetDistance(resDate, t.MPPTask.Start.Date);
                            t.Finish = GetDistance(resDate, t.MPPTask.Finish.Date);
                            // Finish is left uncut so the loop below can tell how far the bar runs
                            // into later weeks.
                            t.Duration = ((t.Finish <= 7) ? t.Finish : 7) - t.Start;
                        }
                        // The uncut Finish reserves the sub-row for the whole span, so the
                        // continuation pieces can reuse the same SubRow safely.
                        t.SubRow = GetSubRow(t.Start, t.Finish, week, t);
                        if (WeekTasks[week] == null) WeekTasks[week] = new ArrayList();
                        WeekTasks[week].Add(t);
                        // Example: Start 5 and Finish 16.5 give Duration 2 in this week, then a
                        // piece with Finish 9.5 and Duration 7, then one with Finish 2.5 and
                        // Duration 2.5.
                        double finish = t.Finish - 7;
                        while (finish > 0)
                        {
                            CTask t2 = new CTask();
                            week++;
                            if (WeekTasks[week] == null) WeekTasks[week] = new ArrayList();
                            t2.MPPTask = t.MPPTask;
                            t2.Start = 0;
                            t2.Finish = finish;
                            t2.Duration = ((t2.Finish <= 7) ? t2.Finish : 7) - t2.Start;
                            t2.SubRow = t.SubRow;
                            t2.Type = t.Type;
                            t2.Splits = t.Splits;
                            t2.ID = t.ID;
                            WeekTasks[week].Add(t2);
                            finish -= 7;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A sub-row reservation in days from StartDate, with the task ID and task used by the hit
        /// tests.
        /// </summary>
        public class SR
        {
            public double Start;
            public double Finish;
            public int SubRow;
            public int ID;
            public Task task;
        }
        /// <summary>
        /// One split segment in a given week, in days from that week's start.
        /// </summary>
        public class Split
        {
            public int Week;
            public double Start;
            public double Finish;
            public double Duration;
        }

        /// <summary>
        /// Whole days since StartDate divided by 7: day 0 to 6 is week 0, day 7 is week 1, and
        /// dates before the range give -1.
        /// </summary>
        public int GetWeek(DateTime date)
        {
            if (date < StartDate) return -1;
            return date.Subtract(StartDate).Days / 7;
        }
        public DateTime GetWeekStart(int week)
        {
            DateTime date = StartDate.AddDays(week * 7);
            date = new DateTime(date.Year, date.Month, date.Day, 0, 0, 0, 0);
            return date;
        }
        /// <summary>
        /// First-fit placement: returns the lowest row in Order where the interval overlaps no
        /// reserved interval, and adds a new row when none fits. Touching ends do not count as
        /// overlap, so [2,5] and [5,6] can share a row; [4,6] would go to the next row.
        /// </summary>
        private int GetSubRow(double Start, double Finish, int Week, CTask cTask)
        {
            int result = -1;
            int row = 0;
            // Converts week-relative days to days from StartDate so rows are compared across
            // weeks.
            double s = Start + Week * 7;
            double f = Finish + Week * 7;
            foreach (ArrayList at in Order)
            {
                bool ok = true;
                foreach (SR sr in at)
                {
                    if (!(s >= sr.Finish || f <= sr.Start))
                    {
                        ok = false;
                    }
                }
                if (ok)
                {
                    SR sr = new SR();
                    sr.Start = s;
                    sr.Finish = f;
                    sr.SubRow = row;
                    sr.ID = cTask.ID;
                    sr.task = cTask.MPPTask;
                    at.Add(sr);
                    result = row;
                    break;
                }
                row++;
            }
            // Here row equals Order.Count, so the new row's index matches its position.
            if (result == -1)
            {
                ArrayList at = new ArrayList();
                SR sr = new SR();
                sr.Start = s;
                sr.Finish = f;
                sr.SubRow = row;
                sr.ID = cTask.ID;
                sr.task = cTask.MPPTask;
                at.Add(sr);
                Order.Add(at);
                result = row;
            }
            return result;
        }
        /// <summary>
        /// Whole days from start to date, plus a fraction for the hour; minutes are ignored.
        /// </summary>
        public double GetDistance(DateTime start, DateTime date)
        {
            double result;
            result = (date.Subtract(start)).Days;
            // With a non-standard calendar, the hour counts as hour / 24 only when the calendar's
            // Days entry for that weekday is above 0.
            if (MCalendar != null && !HoursAsStandard)
            {
                int dayOfWeek = (int)date.DayOfWeek;
                if (MCalendar.Days[dayOfWeek] > 0)
                {
                    result += (date.Hour / 24.0);
                }
            }
            else
            {
                // Standard day: morning hours 8 to 12 and afternoon 13 to 17, each clamped to 0..4
                // and summed over 8. At 10:00 this gives 2 / 8 = 0.25, at 15:00 (4 + 2) / 8 =
                // 0.75, and from 17:00 on 1.0.
                double r = (date.Hour - 8 < 4) ? ((date.Hour - 8 > 0) ? (date.Hour - 8) : 0) : 4;
                r += (date.Hour - 13 < 4) ? ((date.Hour - 13 > 0) ? (date.Hour - 13) : 0) : 4;
                result += r / 8;
            }
            return result;
        }
        /// <summary>
        /// Collects every split of the task by UniqueID and cuts each into week pieces the same way
        /// Gen cuts bars. Returns true once the first split creates the list, so true means at
        /// least one split exists.
        /// </summary>
        private bool SetSplits(CTask cTask)
        {
            bool r = false;
            for (int i = 0; i < mFile.TaskSplits.Count; i++)
            {
                MPXTaskSplit t = mFile.TaskSplits[i];
                if (t.TaskId == cTask.MPPTask.UniqueID)
                {
                    if (cTask.Splits == null)
                    {
                        cTask.Splits = new ArrayList();
                        r = true;
                    }
                    Split tm = new Split();
                    int week = GetWeek(t.Start);
                    tm.Week = week;
                    tm.Start = GetDistance(GetWeekStart(tm.Week), t.Start);
                    tm.Finish = GetDistance(GetWeekStart(tm.Week), t.Finish);
                    tm.Duration = ((tm.Finish <= 7) ? tm.Finish : 7) - tm.Start;

                    cTask.Splits.Add(tm);
                    double finish = tm.Finish - 7;
                    while (finish > 0)
                    {
                        Split tm2 = new Split();
                        week++;
                        tm2.Week = week;
                        tm2.Start = 0;
                        tm2.Finish = finish;
                        tm2.Duration = ((tm2.Finish <= 7) ? tm2.Finish : 7) - tm2.Start;
                        cTask.Splits.Add(tm2);
                        finish -= 7;
                    }
                }
            }
            return r;
        }

        /// <returns>returns true when a task is selected</returns>
        public bool SelectTask(DateTime date, int subRow, double xOffset)
        {
            bool r = false;
            int week = GetWeek(date);
            mSelectedID = -1;
            if (week != -1)
            {
                // Absolute position in days from StartDate: the week offset, plus the day within
                // the week, plus xOffset as the part of the day.
                double coord = (week * 7 + xOffset + date.Subtract(GetWeekStart(week)).Days);
                if (subRow < Order.Count)
                {
                    foreach (SR sr in ((ArrayList)Order[subRow]))
                    {
                        // Inclusive on both ends, so at a boundary the first reservation in the
                        // row wins.
                        if (sr.Start <= coord && sr.Finish >= coord)
                        {
                            mSelectedID = sr.ID;
                            r = true;
                            break;
                        }
                    }
                }
            }
            // A hit leaves SelectedTask as it was; DrawWeekTasks replaces it on the next redraw.
            if (!r) SelectedTask = null;
            return r;
        }


        /// <summary>
        /// метод для выделения задачи
        /// </summary>
        /// <param name="date"> - день на котором мыша кликнула (или передвигается на контроле InfoCalendar, где CalendarTable)</param>
        /// <param name="subRow"> - строка в таблице задач,  Y-грани подстроки равны (высоте прямоугольника календаря - высота "дней недели") :  число строк (=16), все делить на количество подстрок)</param>
        /// <param name="xOffset"> - грань правая текущего дня в календаре)</param>
        public int GetTaskIdByDateAndSubRow(DateTime date, int subRow, double xOffset)
        {
            int week = GetWeek(date);
            if (week != -1)
            {
                // Same hit test as SelectTask, but it also sets the table's cursor and drag and
                // resize states.
                double coord = (week * 7 + xOffset + date.Subtract(GetWeekStart(week)).Days);
                if (subRow < Order.Count)
                {
                    foreach (SR sr in ((ArrayList)Order[subRow]))
                    {
                        if (sr.Start <= coord && sr.Finish >= coord)
                        {
                            var t = sr.task;
                            // conditions for changing of cursor
                            if (t == null || t.IsFixed)
                            {
                                Table.CanResize = false;
                                Table.draggingState = CalendarTable.DraggingState.CANNOT_DRAG;
                                Table.resizingState = CalendarTable.ResizingState.CANNOT_RESIZE;

                            }
                            else if (sr.Finish - coord <= 0.02 && !(bool)t.Milestone)
                            {
                                Table.Cursor = Table.ResizeCursor;
                                Table.CanResize = true;
                                Table.draggingState = CalendarTable.DraggingState.CANNOT_DRAG;
                            }
                            else
                            {
                                Table.Cursor = Table.MoveCursor; 
                                Table.resizingState = CalendarTable.ResizingState.CANNOT_RESIZE;
                                Table.CanResize = false;
                            }
                            return sr.ID;
                        }
                    }
                }
            }
            Table.Cursor = Cursors.Default;
            Table.resizingState = CalendarTable.ResizingState.CANNOT_RESIZE;
            Table.CanResize = false;
            return -1;
        }
        public void SetNotSelected()
        {
            mSelectedID = -1;
        }
        /// <summary>
        /// Recurring tasks open their own dialog. For other tasks in HPP mode the table is rebuilt
        /// from the open file and the selection cleared afterward, because the dialog may have
        /// changed the task.
        /// </summary>
        public void ShowTaskInfo()
        {
            if (mSelectedID != -1 && SelectedTask != null)
            {
                if (SelectedTask.Recurring == null || !(bool)SelectedTask.Recurring || SelectedTask.RecurringTask==null)
                {
                    ShowTaskInfoDialog?.Invoke(SelectedTask, null);
                    if (!Global.HPPMode) return;
                    Table.Process(Global.app.mFile);
                    Table.Invalidate(true);
                    SelectedTask = null;
                    SelectedID = -1;
                }
                else
                {
                    ShowReccuringTaskInfoDialog?.Invoke(SelectedTask);
                }
            }

        }

        public void ShowNotes()
        {
            if (mSelectedID != -1 && SelectedTask != null)
            {
                ShowTaskInfoDialog?.Invoke(SelectedTask, "Notes");
            }
        }

        public bool HasInfo()
        {
            return (mSelectedID != -1 && SelectedTask != null);
        }

        public bool HasNotes()
        {
            return (mSelectedID != -1 && SelectedTask != null && SelectedTask.Notes != "");
        }

        /// <summary>
        /// Returns true only when the handler gives a nonzero ID that differs from the current
        /// calendar. A null (no handler) or 0 keeps the calendar. WeekTasks and Order are not
        /// rebuilt here, so the drawn layout stays as it was.
        /// </summary>
        public bool SetCalendar()
        {
            bool r = false;
            var calendarId = ShowTimescale?.Invoke(mFile.Calendars, mFile.GetProjectCalendar().UniqueID, MCalendar.UniqueID);
            if ((calendarId != null) && (calendarId != 0) && calendarId != MCalendar.UniqueID)
            {
                MCalendar = mFile.getCalendarByUniqueID(calendarId.Value);
                r = true;
            }
            return r;
        }
        public bool WorkingDay(DateTime date)
        {
            return MCalendar.isWorkingDate(date);
        }

        /// <summary>
        /// Shared across draw calls; the overflow marker reuses the last font or creates one.
        /// </summary>
        StringFormat format;
        Font font;
        /// <summary>
        /// Draws every piece stored for the week containing date. Highlighted pieces use the
        /// calendar bar style colour (entry 5) and the first text style colour, falling back to
        /// blue and white.
        /// </summary>
        public void DrawWeekTasks(Graphics g, DateTime date, float RowHeight, float ColumnWidth, PointF start, bool printing)
        {
            SolidBrush back;
            if (Global.app.upperView.View.BarStyles != null && Global.app.upperView.View.BarStyles.Count > 5)
            {
                back = new SolidBrush(ScreenGantt.GetColor((Global.app.upperView.View.BarStyles[5] as ValdeTra.Mpp.BarStyleCalendar).Color));
            }
            else
            {
                back = new SolidBrush(Color.Blue);
            }
            SolidBrush pen;
            if (Global.app.upperView.View.TextStyles != null && Global.app.upperView.View.TextStyles.Length > 0 && Global.app.upperView.View.TextStyles[0] != null)
                pen = new SolidBrush(ScreenGantt.GetColor(Global.app.upperView.View.TextStyles[0].color));
            else
            {
                pen = new SolidBrush(Color.White);
            }

            bool highlight;
            int week, heightByRows, i;
            string s;
            bool[] inBlock = new bool[7];
            week = GetWeek(date);
            // Number of 16-pixel sub-rows that fit under a 30-pixel header: RowHeight 110 gives 80
            // / 16 = 5.
            heightByRows = (int)(RowHeight - 30) / 16;
            if (week >= 0 && (week < WeekTasks.Length))
            {
                if (WeekTasks[week] != null)
                {
                    Rectangle srect;
                    foreach (CTask t in WeekTasks[week])
                    {
                        highlight = t.MPPTask.Highlighted.Contains(Global.app.upperView.View.Name);
                        if (t.SubRow <= heightByRows)
                        {
                            // The bar starts ColumnWidth * Start from the cell's left and sits one
                            // 16-pixel line below the top per sub-row. It is 14 pixels high and 2
                            // pixels narrower than its days.
                            srect = new Rectangle(start.X + (int)(ColumnWidth * t.Start), start.Y + 16 + t.SubRow * 16, (int)(ColumnWidth * t.Duration) - 2, 14);
                            s = t.MPPTask.Name;
                            int w;
                            int d;
                            switch (t.Type)
                            {
                                case TaskType.ProjectSummary:
                                    s += ", " + t.MPPTask.Duration.ToString(Global.lang);
                                    font = new Font("Arial", 8, FontStyle.Bold);
                                    g.DrawString(s, font, Brushes.Blue, srect, format);
                                    w = (int)g.MeasureString(s, font).Width;
                                    // Space left on each side of the centred text: width 200 and
                                    // text 80 give d = 60, filled by a line from each edge at
                                    // mid-height.
                                    d = (srect.Width - w) / 2;
                                    if (d > 0)
                                    {
                                        g.DrawLine(Pens.Black, srect.X, (srect.Y + 7), srect.X + d, srect.Y + 7);
                                        g.DrawLine(Pens.Black, (srect.X + srect.Width - d), srect.Y + 7, (srect.X + srect.Width), (srect.Y + 7));
                                    }
                                    break;
                                case TaskType.Milestone:
                                    font = new Font("Arial", 8, FontStyle.Bold);
                                    SolidBrush bb = highlight ? back : (SolidBrush)Brushes.Black;
                                    g.FillRectangle(bb, srect);
                                    bb = highlight ? pen : (SolidBrush)Brushes.White;
                                    g.DrawString(s, font, bb, srect, format);
                                    break;
                                case TaskType.Normal:
                                    s += ", " + t.MPPTask.Duration.ToString(Global.lang);
                                    font = new Font("Arial", 8);
                                    bb = highlight ? back : (SolidBrush)Brushes.White;
                                    g.FillRectangle(bb, srect);
                                    g.DrawRectangle(Pens.Blue, srect);
                                    bb = highlight ? pen : (SolidBrush)Brushes.Black;
                                    g.DrawString(s, font, bb, srect, format);
                                    break;
                                case TaskType.Split:
                                    s += ", " + t.MPPTask.Duration.ToString(Global.lang);
                                    font = new Font("Arial", 8);
                                    g.FillRectangle(Brushes.White, srect);
                                    g.DrawRectangle(Pens.Blue, srect);
                                    Pen p = new Pen(Color.White);
                                    p.DashPattern = new float[] { 4, 4 };
                                    // Only splits in this week are drawn. The right edge is
                                    // clamped to the bar, and splits wider than 10 pixels get
                                    // white dashes over the top and bottom border, 5 pixels in
                                    // from each side.
                                    foreach (Split split in t.Splits)
                                    {
                                        if (split.Week == week)
                                        {
                                            float x1 = (start.X + (int)(ColumnWidth * split.Start) - 1);
                                            float x2 = (start.X + (int)(ColumnWidth * split.Start) - 1) + (int)(split.Duration * ColumnWidth);
                                            if (x2 > srect.X + srect.Width) x2 = (srect.X + srect.Width);
                                            g.DrawLine(Pens.Blue, x1, srect.Y, x1, srect.Y + srect.Height);
                                            g.DrawLine(Pens.Blue, x2, srect.Y, x2, srect.Y + srect.Height);
                                            if (x2 - x1 > 10)
                                            {
                                                x1 = x1 + 5;
                                                x2 = x2 - 5;
                                                g.DrawLine(p, x1, srect.Y, x2, srect.Y);
                                                g.DrawLine(p, x1, srect.Y + srect.Height, x2, srect.Y + srect.Height);
                                            }
                                        }
                                    }
                                    g.DrawString(s, font, Brushes.Black, srect, format);
                                    break;
                                default:
                                    break;
                            }
                            //SRect for Change task selecting  

                            if (t.ID == mSelectedID && !printing)
                            {
                                g.DrawRectangle(Pens.Gray, srect);
                                g.DrawRectangle(Pens.Gray, new Rectangle(srect.X + 1, srect.Y + 1, srect.Width - 2, srect.Height - 2));
                                //setting only when redrawing
                                SelectedTask = t.MPPTask;
                            }
                        }

                        // Marks the days a hidden piece covers: Start 2.5 and Finish 4.25 mark
                        // days 2 to 4, and a Finish past the week is capped at day 6.
                        if (t.SubRow >= heightByRows)
                        {
                            int q = (int)Math.Floor(t.Start);
                            int w = (int)Math.Floor(t.Finish);
                            if (w > 6) w = 6;
                            for (i = q; i <= w; i++)
                                inBlock[i] = true;
                        }
                    }
                    // Each marked day gets "..." and a small down arrow: a 4-pixel-wide shaft from
                    // y + 2 to y + 8 and a head from x + 3 to x + 11 with its tip at (x + 7, y +
                    // 12).
                    for (i = 0; i < 7; i++)
                    {
                        if (inBlock[i])
                        {
                            if (font == null) font = new Font("Arial", 8);
                            float x1 = (start.X + (int)(ColumnWidth * i));
                            float y1 = (start.Y);
                            g.DrawString("...", font, Brushes.Black, x1 + 10, y1 + 1);
                            PointF[] p = new PointF[7];
                            p[0].X = x1 + 5;
                            p[0].Y = y1 + 2;
                            p[1].X = p[0].X;
                            p[1].Y = p[0].Y + 6;
                            p[2].X = p[1].X - 2;
                            p[2].Y = p[1].Y;
                            p[3].X = p[2].X + 4;
                            p[3].Y = p[2].Y + 4;
                            p[4].X = p[3].X + 4;
                            p[4].Y = p[3].Y - 4;
                            p[5].X = p[4].X - 2;
                            p[5].Y = p[4].Y;
                            p[6].X = p[5].X;
                            p[6].Y = p[5].Y - 6;
                            g.FillPolygon(Brushes.Black, p);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Uses the same row limit as DrawWeekTasks to gather the week's hidden tasks into
        /// overflows, keyed by task ID. This way each task appears once across its weekly pieces
        /// and across repeated weeks.
        /// </summary>
        public void AddOverflowForWeek(DateTime currentDate, SortedList overflows, float RowHeight)
        {
            int heightByRows;
            int week;
            week = GetWeek(currentDate);
            heightByRows = (int)(RowHeight - 30) / 16;
            if (week >= 0 && (week < WeekTasks.Length))
            {
                if (WeekTasks[week] != null)
                {
                    foreach (CTask t in WeekTasks[week])
                    {
                        if (t.SubRow >= heightByRows)
                        {
                            // Without this check, SortedList.Add would throw on the second piece
                            // of the same task.
                            if (!overflows.Contains(t.ID))
                            {
                                OverflowTask of = new OverflowTask();
                                of.ID = t.MPPTask.VisibleID.ToString();
                                of.Name = t.MPPTask.Name;
                                of.StartDate = t.MPPTask.Start.ToString();
                                of.FinishDate = t.MPPTask.Finish.ToString();
                                overflows.Add(t.ID, of);
                            }
                        }
                    }
                }
            }
        }
    }
}
