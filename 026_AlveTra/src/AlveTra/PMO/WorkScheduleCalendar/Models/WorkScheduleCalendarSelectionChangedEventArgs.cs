/*
 * Event data carrying the cell a selection change was made for, which can be a blank cell when the
 * selection was cleared.
 */
using System;

namespace AlveTra.PMO.WorkScheduleCalendar.Models
{
    public class WorkScheduleCalendarSelectionChangedEventArgs: EventArgs
    {
        public DayCell CurrentCell { get; private set; }

        public WorkScheduleCalendarSelectionChangedEventArgs (DayCell currentCell)
        {
            CurrentCell = currentCell;
        }
    }
}
