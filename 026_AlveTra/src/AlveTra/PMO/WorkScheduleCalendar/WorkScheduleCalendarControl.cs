/*
 * Lays out and draws a one-month calendar grid for a team member and turns mouse and key input
 * into hover and selection state. SetMonth fills a fixed pool of 42 DayCell slots from GetDays and
 * asks the team calendar for each day's status. The draw methods then paint the month scroller,
 * the grid lines, the weekday header and each cell at its stored offset. Mouse and key handlers
 * map positions or arrow keys to cell indexes, update HoveredCell and SelectedDayCell, and call
 * the host-supplied Invalidate to request a repaint, while SelectionChanged and MonthChanged
 * report changes to the host.
 */
using Velvario.TeamScheduling;
using AlveTra.PMO.WorkScheduleCalendar.Models;
using AlveTra.PMO.WorkScheduleCalendar.Renderers;
using AlveTra.PseudoDrawing;
using AlveTra.PseudoInteractions;
using System;
using System.Collections.Generic;

namespace AlveTra.PMO.WorkScheduleCalendar
{
    public class WorkScheduleCalendarControl
    {
        public delegate void InvalidateDelegate();

        public static readonly Color Color_TimeScrollerArrow = Color.FromArgb(255, 112, 112, 112);

        public static readonly Color Color_DayStatus_Free = Color.White;
        public static readonly Color Color_DayStatus_NonWorking = Color.FromArgb(211, 211, 211);
        public static readonly Color Color_DayStatus_TimeOff = Color.FromArgb(107, 149, 160);
        public static readonly Color Color_DayStatus_Assigned = Color.FromArgb(244, 143, 34);
        public static readonly Color Color_DayStatus_Overallocated = Color.FromArgb(209, 68, 68);

        public static readonly Color Color_Border_Normal = Color.FromArgb(159, 159, 159);
        public static readonly Color Color_Border_Over = Color.FromArgb(70, 70, 70);
        public static readonly Color Color_Border_Selected = Color.FromArgb(0, 0, 0);

        /// <summary>
        /// NumberOfRows counts the header row plus the week rows. NumberOfDayRows counts only the
        /// week rows, and 6×7 gives the 42 cells that GetDays always fills.
        /// </summary>
        public const int NumberOfColumns = 7;
        public const int NumberOfRows = 7;
        public const int NumberOfDayRows = 6;
        public const int Margin = 8;

        public const int CalendarGrid_BorderWidth = 1;
        public const int CalendarGrid_CellWidth = 25;
        public const int CalendarGrid_CellHeight = 25;
        public const int CalendarGrid_Header_CellHeight = 16;

        /// <summary>
        /// TimeScrollerHeight is 32. CalendarHeaderHeight is 17: the 16-pixel header plus its lower
        /// grid line.
        /// </summary>
        public const int TimeScrollerHeight = CalendarGrid_Header_CellHeight * 2;
        public const int CalendarHeaderHeight = CalendarGrid_Header_CellHeight+1;

        /// <summary>
        /// Each column is a 25-pixel cell plus a 1-pixel line, and one closing line ends the grid:
        /// 7×26+1 = 183 wide. The height is 1+16+1+6×26 = 174.
        /// </summary>
        public const int CalendarWidth = NumberOfColumns * (CalendarGrid_CellWidth + CalendarGrid_BorderWidth) + CalendarGrid_BorderWidth;
        public const int CalendarHeight = CalendarGrid_BorderWidth + CalendarGrid_Header_CellHeight + CalendarGrid_BorderWidth + NumberOfDayRows * (CalendarGrid_CellWidth + CalendarGrid_BorderWidth);

        /// <summary>
        /// Defaults to a no-op so the control can run before a host assigns its repaint callback.
        /// The host replaces it to request a redraw.
        /// </summary>
        public InvalidateDelegate Invalidate = () => { };

        public DateTime CurrentMonth { get; private set; } = DateTime.Today;

        public DayCell HoveredCell { get; private set; } = null;

        public DayCell SelectedDayCell { get; private set; } = null;

        /// <summary>
        /// Built once. SetMonth rewrites the contents of these cells in place rather than replacing
        /// them.
        /// </summary>
        private readonly IReadOnlyList<DayCell> Cells;

        public WorkScheduleCalendarControl()
        {
            // Every new instance rebuilds the static name arrays. Cells must exist before
            // SetMonth, which writes into them.
            DayOfWeekLetter = GetDayOfWeekLetterArray();
            Months = GetMonthsArray();

            Cells = InitializeCells();
            SetMonth(CurrentMonth);
        }

        /// <summary>
        /// Returns -1 outside the week rows. First row begins at 8+32+17 = 57, so y 58 gives
        /// (58-57)/26 = 0 and y 100 gives 43/26 = 1. Anything at or beyond 57+6×26+1 = 214 is
        /// rejected.
        /// </summary>
        private int GetRowByMousePosition(int mouseY)
        {
            int firstRowBegin = Margin + TimeScrollerHeight + CalendarHeaderHeight;
            int lastRowEnd = Margin + TimeScrollerHeight + CalendarHeaderHeight + NumberOfDayRows * (CalendarGrid_CellHeight + CalendarGrid_BorderWidth) + CalendarGrid_BorderWidth;

            if (mouseY <= firstRowBegin)
                return -1;
            else if (mouseY >= lastRowEnd)
                return -1;

            int row = (mouseY - Margin - TimeScrollerHeight - CalendarHeaderHeight) / (CalendarGrid_BorderWidth + CalendarGrid_CellHeight);
            return row;
        }

        /// <summary>
        /// Returns -1 outside the grid's x range of 8 to 190. x 190 still gives (190-8)/26 = 7, one
        /// past the last column, which the callers' column check rejects.
        /// </summary>
        private int GetColumnByMousePosition(int mouseX)
        {
            if (mouseX <= Margin)
                return -1;
            else if (mouseX >= (Margin + NumberOfColumns * (CalendarGrid_BorderWidth + CalendarGrid_CellWidth) + CalendarGrid_BorderWidth))
                return -1;

            int column = (mouseX - Margin) / (CalendarGrid_BorderWidth + CalendarGrid_CellWidth);
            return column;
        }

        public string TeamMemberEmailAddress
        {
            get => m_TeamMemberEmailAddress;
            // Day statuses depend on this address, so changing it rebuilds the month, which also
            // clears hover and selection.
            set
            {
                m_TeamMemberEmailAddress = value;
                SetMonth(CurrentMonth);
            }
        }
        private Color m_BackgroundColor = Color.White;
        public Color BackgroundColor
        {
            get => m_BackgroundColor;
            set
            {
                m_BackgroundColor = value;
                Invalidate();
            }
        }
        private string m_TeamMemberEmailAddress = null;

        /// <summary>
        /// Does nothing if the cell is already selected. Choosing a blank cell clears the selection
        /// instead of selecting it.
        /// </summary>
        private void SelectDayCell(DayCell cell)
        {
            if (SelectedDayCell == cell)
                return;

            if (SelectedDayCell != null)
                SelectedDayCell.Selected = false;

            if (cell.Empty)
                SelectedDayCell = null;
            else
            {
                SelectedDayCell = cell;
                SelectedDayCell.Selected = true;
            }

            // The event carries the requested cell even when it was blank and the selection became
            // null.
            OnSelectionChanged(new WorkScheduleCalendarSelectionChangedEventArgs(cell));
        }

        public void SetMonth(DateTime dateTime, bool invalidate = true)
        {
            // Only Year and Month are used to build cells, but the full value is kept.
            // OnMouseUp_TimeScroller therefore steps from whatever day it holds.
            CurrentMonth = dateTime;
            // Hover and selection are cleared directly, so SelectionChanged is not raised for
            // this.
            if (HoveredCell != null)
            {
                HoveredCell.Hovered = false;
                HoveredCell = null;
            }
            if (SelectedDayCell != null)
            {
                SelectedDayCell.Selected = false;
                SelectedDayCell = null;
            }

            var calendar = TeamWorkSchedule.Instance.TeamCalendar;
            // GetDays returns one entry per cell, in the same order as Cells, with -1 marking a
            // blank slot.
            var days = GetDays(CurrentMonth, calendar.FirstDayOfWeek);
            for (int i = 0; i < days.Length; i++)
            {
                DayCell cell = Cells[i];

                int day = days[i];
                if (day == -1)
                {
                    // Reset leaves Status and DayDateTime from the previous month in blank slots;
                    // setting Empty makes the renderer ignore them.
                    cell.Reset();
                    cell.Empty = true;
                }
                else
                {
                    cell.Reset();
                    cell.Empty = false;
                    cell.DayDateTime = new DateTime(CurrentMonth.Year, CurrentMonth.Month, day);
                    cell.Status = calendar.GetDayStatus(TeamMemberEmailAddress, cell.DayDateTime, out string reason);
                }
            }

            // Passing false skips only the repaint request. MonthChanged is raised either way.
            if (invalidate)
                Invalidate?.Invoke();

            MonthChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Up moves one week back, 7 slots earlier in the row-major pool. A target above row 0 or
        /// in the leading blanks is refused, so the selection stays inside the month.
        /// </summary>
        private void OnKeyDown_Up()
        {
            int row = SelectedDayCell.CellIndex;
            int targetIndex = row - 7;
            if (targetIndex >= Cells.Count || targetIndex < 0)
                return;

            var cell = Cells[targetIndex];
            if (cell.Empty) return;

            SelectDayCell(cell);
        }

        /// <summary>
        /// Down moves 7 slots forward. A target past slot 41 or in the trailing blanks is refused.
        /// </summary>
        private void OnKeyDown_Down()
        {
            int row = SelectedDayCell.CellIndex;
            int targetIndex = row + 7;
            if (targetIndex >= Cells.Count || targetIndex < 0)
                return;

            var cell = Cells[targetIndex];
            if (cell.Empty) return;

            SelectDayCell(cell);
        }

        /// <summary>
        /// Index 0 is refused by the bounds check. Otherwise Left runs across rows: index 7 moves
        /// to 6, the last slot of the previous week.
        /// </summary>
        private void OnKeyDown_Left()
        {
            int row = SelectedDayCell.CellIndex;
            int targetIndex = row - 1;
            if (targetIndex >= Cells.Count || targetIndex < 0)
                return;


            var cell = Cells[targetIndex];
            if (cell.Empty) return;

            SelectDayCell(cell);
        }

        private void OnKeyDown_Right()
        {
            // CellIndex is never negative, so index+1 needs only the upper bound check.
            int row = SelectedDayCell.CellIndex;
            int targetIndex = row + 1;
            if (targetIndex >= Cells.Count)
                return;


            var cell = Cells[targetIndex];
            if (cell.Empty) return;

            SelectDayCell(cell);
        }

        public void OnKeyDown(Keys key)
        {
            // Arrow navigation needs a selection, made by a click, as its starting point.
            if (SelectedDayCell == null)
                return;

            if (key.HasFlag(Keys.Modifiers))
                return;

            // The switch matches exact key values, so every other key does nothing.
            switch (key)
            {
                case Keys.Up: OnKeyDown_Up(); break;
                case Keys.Down: OnKeyDown_Down(); break;
                case Keys.Left: OnKeyDown_Left(); break;
                case Keys.Right: OnKeyDown_Right(); break;
            }
        }

        public void OnMouseMove(int x, int y)
        {
            // Vertical bands in control coordinates: y below 40 is the month scroller, 40 to 56
            // the weekday header, and below that the day grid.
            if (y < (Margin + TimeScrollerHeight))
            {
                OnMouseMove_TimeScroller(x, y);
                return;
            }

            if (y < (Margin + TimeScrollerHeight + CalendarHeaderHeight))
                return;

            int row = GetRowByMousePosition(y);
            int col = GetColumnByMousePosition(x);

            // When row or col is -1, idx is meaningless. validIndex rejects it before Cells is
            // indexed. Without the col check, col 7 would wrap into the next row.
            int idx = row * 7 + col;

            bool validIndex = idx < Cells.Count && row < NumberOfDayRows && col < NumberOfColumns && col >= 0 && row >= 0;
            if (!validIndex)
            {//not hovering over the calendar
                if (HoveredCell != null)
                {
                    HoveredCell.Hovered = false;
                    HoveredCell = null;
                    Invalidate();
                }
                return;
            }

            DayCell cell = Cells[idx];
            bool hadPreviousHover = HoveredCell != null;

            // Moving within the same cell returns without a repaint.
            if (HoveredCell == cell)
                return;

            if (HoveredCell != null)
                HoveredCell.Hovered = false;

            // Hovering a blank cell clears the highlight. The old cell's flag was already reset
            // just above.
            if (cell.Empty)
            {
                if (HoveredCell != null)
                {
                    HoveredCell = null;
                    Invalidate();
                }
                return;
            }

            cell.Hovered = true;
            HoveredCell = cell;

            Invalidate();
        }

        private void OnMouseUp_TimeScroller(int x, int y)
        {
            // The left hit zone runs from x 8 to 33.
            int month_threshold0 = Margin;
            int month_threshold1 = Margin + 25;
            if (x >= month_threshold0 && x <= month_threshold1)
                SetMonth(CurrentMonth.AddMonths(-1));

            // The right zone is 27 pixels wide and ends at 8+183-1 = 190, so it covers x 164 to
            // 190. The two zones don't overlap, so a click steps at most one month. AddMonths
            // clamps the day to the target month's length.
            int size = 25 + (1 + 1);
            int year_threshold0 = 8 + CalendarWidth - size;
            int year_threshold1 = 8 + CalendarWidth - 1;
            if (x >= year_threshold0 && x <= year_threshold1)
                SetMonth(CurrentMonth.AddMonths(1));
        }

        private void OnMouseMove_TimeScroller(int x, int y)
        {
        }

        public void OnMouseUp(int x, int y)
        {
            // Bounds are strict here, so y up to 8 falls through to the grid lookup, where row -1
            // clears the selection.
            if (y > Margin && y < (Margin + TimeScrollerHeight))
            {
                OnMouseUp_TimeScroller(x, y);
                return;
            }

            if (y > Margin && y < (Margin + TimeScrollerHeight + CalendarHeaderHeight))
                return;

            int row = GetRowByMousePosition(y);
            int col = GetColumnByMousePosition(x);

            int idx = row * 7 + col;

            bool validIndex = idx < Cells.Count && row < NumberOfDayRows && col < NumberOfColumns && col >= 0 && row >= 0;
            // A click off the grid clears the selection and repaints but raises no
            // SelectionChanged. A click on a blank cell goes through SelectDayCell, which does
            // raise it.
            if (!validIndex)
            {//not hovering over the calendar
                if (SelectedDayCell != null)
                {
                    SelectedDayCell.Selected = false;
                    SelectedDayCell = null;
                    Invalidate();
                }
                return;
            }

            DayCell cell = Cells[idx];

            SelectDayCell(cell);
        }

        public event EventHandler<WorkScheduleCalendarSelectionChangedEventArgs> SelectionChanged;
        /// <summary>
        /// The repaint is requested before handlers run. Handlers see the already-updated
        /// SelectedDayCell.
        /// </summary>
        private void OnSelectionChanged(WorkScheduleCalendarSelectionChangedEventArgs e)
        {
            Invalidate();
            SelectionChanged?.Invoke(this, e);
        }

        public event EventHandler MonthChanged;

        /// <summary>
        /// Everything is offset by Margin, and the day grid is shifted a further TimeScrollerHeight
        /// down. Each Save is paired with a Restore in nested order so both offsets unwind.
        /// </summary>
        public void Draw(Graphics graphics)
        {
            graphics.Save();
            graphics.TranslateTransform(Margin, Margin);
            graphics.Clear(BackgroundColor);
            DrawTimeScroller(graphics);
            graphics.Save();
            graphics.TranslateTransform(0, TimeScrollerHeight);
            DrawCalendar(graphics);
            graphics.Restore();
            graphics.Restore();
        }

        /// <summary>
        /// Tip at the left middle, base at x+width, so the triangle points left.
        /// </summary>
        private static void DrawArrow(Graphics graphics, int x, int y, int width, int height)
        {
            graphics.FillPolygon(new SolidBrush(Color_TimeScrollerArrow), new Point[] { new Point(x, y + height / 2), new Point(x + width, y), new Point(x + width, y + height) });
        }

        private void DrawTimeScroller(Graphics graphics)
        {
            int arrow_width = 6;
            int arrow_height = 12;
            int arrow_x = Margin;
            // arrow_y is 16-6 = 10, so the 12-pixel arrow is centred on y 16, the middle of the
            // 32-pixel scroller.
            int arrow_y = CalendarGrid_Header_CellHeight - arrow_height / 2;
            DrawArrow(graphics, arrow_x, arrow_y, arrow_width, arrow_height);

            graphics.Save();
            // Rotating 180° around (91,16) mirrors the left arrow onto the right side, pointing
            // right: x 8 maps to 182-8 = 174.
            graphics.TranslateTransform(CalendarWidth / 2, CalendarGrid_Header_CellHeight);
            graphics.RotateTransform(180);
            graphics.TranslateTransform(-CalendarWidth / 2, -CalendarGrid_Header_CellHeight);
            DrawArrow(graphics, arrow_x, arrow_y, arrow_width, arrow_height);
            graphics.Restore();

            // The title box starts after one cell at x 26 and is 183-26-26 = 131 wide, leaving a
            // cell's width for each arrow. Long titles end with an ellipsis.
            int threshold0 = CalendarGrid_CellWidth + CalendarGrid_BorderWidth;
            int threshold1 = CalendarWidth - threshold0 - CalendarGrid_CellWidth - CalendarGrid_BorderWidth;
            int threshold2 = TimeScrollerHeight;

            graphics.DrawString(FormatTimeScrollerTitle(CurrentMonth),
                new Font(Global.GetUiFontName(), (float)12, FontStyle.Bold),
                Brushes.Black,
                threshold0,
                0,
                threshold1,
                threshold2,
                new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter });
        }

        private void DrawCalendar(Graphics graphics)
        {
            // Grid lines come first. Cell fills sit between them, from offset 1 for 25 pixels. The
            // selected outline is drawn after the hover outline so it stays on top when both mark
            // the same cell.
            DrawCalendarGrid(graphics);
            DrawCalendarHeader(graphics);

            for (int i = 0; i < Cells.Count; i++)
            {
                DayCell cell = Cells[i];
                graphics.Save();
                graphics.TranslateTransform(cell.X, cell.Y);
                WorkScheduleCalendarDayCellRenderer.DrawDayCell(graphics, cell);
                graphics.Restore();
            }

            if (HoveredCell != null)
            {
                graphics.Save();
                graphics.TranslateTransform(HoveredCell.X, HoveredCell.Y);
                WorkScheduleCalendarDayCellRenderer.DrawHighlightHoveredDayCell(graphics, HoveredCell);
                graphics.Restore();
            }
            if (SelectedDayCell != null)
            {
                graphics.Save();
                graphics.TranslateTransform(SelectedDayCell.X, SelectedDayCell.Y);
                WorkScheduleCalendarDayCellRenderer.DrawHighlightSelectedDayCell(graphics, SelectedDayCell);
                graphics.Restore();
            }
        }

        private void DrawCalendarGrid(Graphics graphics)
        {
            Pen pen = new Pen(Color_Border_Normal, 1);

            graphics.Save();
            // Clipped to the 183×174 calendar box. Horizontal lines fall at y 0, 17, 43 … 147 and
            // a last one at 173; verticals at x 0, 26 … 156 and a last one at 182, the final pixel
            // row and column inside the clip.
            graphics.SetClip(new Rectangle(0, 0, CalendarWidth, CalendarHeight), CombineMode.Replace);
            // draw rows
            {
                int x = 0, y = 0;
                graphics.DrawLine(pen, x, y, CalendarWidth, y);

                y += CalendarHeaderHeight;
                for (int i = 1; i < NumberOfRows; i++)
                {
                    graphics.DrawLine(pen, x, y, CalendarWidth, y);

                    y += CalendarGrid_CellHeight + CalendarGrid_BorderWidth;
                }

                // last
                graphics.DrawLine(pen, x, y, CalendarWidth, y);
            }

            // draw cols
            {
                int x = 0, y = 0;
                for (int i = 0; i < NumberOfColumns; i++)
                {
                    graphics.DrawLine(pen, x, y, x, CalendarHeight);

                    x += CalendarGrid_CellWidth + CalendarGrid_BorderWidth;
                }

                // last
                graphics.DrawLine(pen, x, y, x, CalendarHeight);
            }

            graphics.Restore();

        }

        private void DrawCalendarHeader(Graphics graphics)
        {
            var firstDayWeek = TeamWorkSchedule.Instance.TeamCalendar.FirstDayOfWeek;
            var font = new Font(Global.GetUiFontName(), 11, FontStyle.Regular);
            var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };

            for (int i = 0; i < 7; i++)
            {
                // DayOfWeekLetter is ordered Sunday first, like DayOfWeek. Adding the configured
                // first day rotates the header: with Monday (1), i 0 shows index 1 and i 6 wraps
                // to 0, Sunday.
                int index = ((int)firstDayWeek + i) % 7;

                int x = 1 + i * (1 + 25);
                int y = 1;

                graphics.DrawString(DayOfWeekLetter[index], font, Brushes.Black, (float)x, (float)y, CalendarGrid_CellWidth, CalendarGrid_Header_CellHeight, sf);
            }
        }

        /// <summary>
        /// Builds 42 cells row by row, so CellIndex equals i*7+j, the same index used for Cells and
        /// for the GetDays output. Y starts at 17 so row 0 sits under the header. Each offset is
        /// the cell's top-left grid line.
        /// </summary>
        private DayCell[] InitializeCells()
        {
            var arr = new List<DayCell>();
            int reset_row = 0;
            for (int i = 0; i < NumberOfDayRows; i++)
            {
                for (int j = 0; j < NumberOfColumns; reset_row++, j++)
                {
                    var cell = new DayCell
                    {
                        CellIndex = reset_row,
                        X = j * (1 + 25),
                        Y = CalendarHeaderHeight + i * (1 + 25)
                    };
                    arr.Add(cell);
                }
            }
            return arr.ToArray();
        }

        /// <summary>
        /// Always returns 42 entries: leading -1 blanks, the day numbers 1 to n, then trailing -1
        /// blanks.
        /// </summary>
        private int[] GetDays(DateTime month, DayOfWeek firstDayOfWeek)
        {
            DateTime firstDayMonth = new DateTime(month.Year, month.Month, 1);
            List<int> arr = new List<int>();
            int numOfCells = 42;

            // A month starting Wednesday (3) in a Monday-first week gives (7+3-1)%7 = 2 blanks.
            // The most possible is 6 blanks plus 31 days = 37, which always fits in 42.
            int howManyNullsBeforeFirstDayWeek = (7 + ((int)firstDayMonth.DayOfWeek - (int)firstDayOfWeek)) % 7;
            for (int i = 0; i < howManyNullsBeforeFirstDayWeek; i++)
                arr.Add(-1);

            int daysInMonth = DateTime.DaysInMonth(month.Year, month.Month);
            for (int i = 0; i < daysInMonth; i++)
                arr.Add(i + 1);

            for (int i = arr.Count; i < numOfCells; i++)
                arr.Add(-1);

            return arr.ToArray();
        }

        /// <summary>
        /// Static, so all instances share it and each constructor overwrites it.
        /// </summary>
        private static string[] DayOfWeekLetter;

        private string FormatTimeScrollerTitle(DateTime date)
        {
            // Months is indexed from 0, hence Month-1.
            return $"{Months[date.Month - 1]} {date.Year.ToString()}";
        }

        private static string[] Months;

        /// <summary>
        /// Takes the first character of each localized day name, Sunday to Saturday. Falls back to
        /// English letters when no language table is loaded.
        /// </summary>
        private static string[] GetDayOfWeekLetterArray()
        {
            if (Global.lang == null) return new string[] { "S", "M", "T", "W", "T", "F", "S" };

            return new string[] 
            {
                Global.lang.ValueForKey("kDay_Sunday").Substring(0,1),
                Global.lang.ValueForKey("kDay_Monday").Substring(0,1),
                Global.lang.ValueForKey("kDay_Tuesday").Substring(0,1),
                Global.lang.ValueForKey("kDay_Wednesday").Substring(0,1),
                Global.lang.ValueForKey("kDay_Thursday").Substring(0,1),
                Global.lang.ValueForKey("kDay_Friday").Substring(0,1),
                Global.lang.ValueForKey("kDay_Saturday").Substring(0,1)
            };
        }

        /// <summary>
        /// Month names run January first, matching the Month-1 index in FormatTimeScrollerTitle.
        /// Falls back to English when no language table is loaded.
        /// </summary>
        private static string[] GetMonthsArray()
        {
            if (Global.lang == null) return new string[]
                                            {
                                                "January",
                                                "February",
                                                "March",
                                                "April",
                                                "May",
                                                "June",
                                                "July",
                                                "August",
                                                "September",
                                                "October",
                                                "November",
                                                "December"
                                            };

            return new string[]
                {
                    Global.lang.ValueForKey("kMth_January"),
                    Global.lang.ValueForKey("kMth_February"),
                    Global.lang.ValueForKey("kMth_March"),
                    Global.lang.ValueForKey("kMth_April"),
                    Global.lang.ValueForKey("kMth_May"),
                    Global.lang.ValueForKey("kMth_June"),
                    Global.lang.ValueForKey("kMth_July"),
                    Global.lang.ValueForKey("kMth_August"),
                    Global.lang.ValueForKey("kMth_September"),
                    Global.lang.ValueForKey("kMth_October"),
                    Global.lang.ValueForKey("kMth_November"),
                    Global.lang.ValueForKey("kMth_December")
                };
        }
    }
}
