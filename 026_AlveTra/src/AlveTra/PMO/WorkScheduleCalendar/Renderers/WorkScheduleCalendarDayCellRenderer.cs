/*
 * Draws one calendar day cell and its hover and selection outlines, in coordinates relative to the
 * cell's top-left grid line, so the caller must translate the graphics to the cell's offset first.
 * The fill color comes from the day's status and the day number is centred over it. The outlines
 * are separate calls so the control can draw them after all cells are filled.
 */
using Velvario.TeamScheduling.Models;
using AlveTra.PMO.WorkScheduleCalendar.Models;
using AlveTra.PseudoDrawing;

namespace AlveTra.PMO.WorkScheduleCalendar.Renderers
{
    internal static class WorkScheduleCalendarDayCellRenderer
    {
        /// <summary>
        /// Fills from (1,1) so the 25×25 fill sits inside the surrounding 1-pixel grid lines. A
        /// blank cell gets only a white fill and no number.
        /// </summary>
        public static void DrawDayCell(Graphics graphics, DayCell dayCell)
        {
            if(dayCell.Empty)
            {
                graphics.FillRectangle(Brushes.White, 1, 1, WorkScheduleCalendarControl.CalendarGrid_CellWidth, WorkScheduleCalendarControl.CalendarGrid_CellHeight);
                return;
            }

            Brush brush = Brushes.White;

            // A status matching none of these branches keeps the shared white brush.
            if (dayCell.Status == DayStatusValues.Free)
                brush = new SolidBrush(WorkScheduleCalendarControl.Color_DayStatus_Free);
            else if (dayCell.Status == DayStatusValues.TimeOff)
                brush = new SolidBrush(WorkScheduleCalendarControl.Color_DayStatus_TimeOff);
            else if (dayCell.Status == DayStatusValues.NonWorking)
                brush = new SolidBrush(WorkScheduleCalendarControl.Color_DayStatus_NonWorking);
            else if (dayCell.Status == DayStatusValues.Assigned)
                brush = new SolidBrush(WorkScheduleCalendarControl.Color_DayStatus_Assigned);
            else if (dayCell.Status == DayStatusValues.Overallocated)
                brush = new SolidBrush(WorkScheduleCalendarControl.Color_DayStatus_Overallocated);

            graphics.FillRectangle(brush, 1, 1, WorkScheduleCalendarControl.CalendarGrid_CellWidth, WorkScheduleCalendarControl.CalendarGrid_CellHeight);
            // Only brushes created above are disposed; the shared Brushes.White is left alone.
            if (brush != Brushes.White)
                brush.Dispose();
            // The day number is centred in a 25×25 box at the same origin as the fill.
            using (var font = new Font(Global.GetUiFontName(), (float)11))
            using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                graphics.DrawString(dayCell.DayDateTime.Day.ToString(),
                        font,
                        Brushes.Black, 1f, 1f, 25f, 25f, format);
        }

        /// <summary>
        /// The 1-pixel outline from (0,0) at size 26 lies on the grid lines around the cell, so it
        /// darkens the border rather than covering the fill.
        /// </summary>
        public static void DrawHighlightHoveredDayCell(Graphics graphics, DayCell dayCell)
        {
            if (!dayCell.Hovered)
                return;

            var pen = new Pen(WorkScheduleCalendarControl.Color_Border_Over, 1);
            graphics.DrawRectangle(pen, 0, 0, /*W*/26, /*H*/26);
        }

        /// <summary>
        /// The 2-pixel pen at size 27 gives a heavier frame than the hover outline, and it is drawn
        /// after the hover outline.
        /// </summary>
        public static void DrawHighlightSelectedDayCell(Graphics graphics, DayCell dayCell)
        {
            if (!dayCell.Selected)
                return;

            var pen = new Pen(WorkScheduleCalendarControl.Color_Border_Selected, 2);
            graphics.DrawRectangle(pen, 0, 0, /*W*/27, /*H*/27);
        }
    }
}
