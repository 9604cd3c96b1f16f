/*
 * Holds the state of one calendar grid slot: its fixed index and pixel offset, its blank, hover
 * and selection flags, and the date and work status it shows.
 */
using Velvario.TeamScheduling.Models;
using System;

namespace AlveTra.PMO.WorkScheduleCalendar.Models
{
    public class DayCell
    {
        public enum Types
        {
            Empty,
            PreviousMonth,
            CurrentMonth,
            NextMonth,
        }

        public int CellIndex;
        public int X;
        public int Y;

        public bool CurrentMonth = false;
        public bool Empty = true;
        public bool Selected = false;
        public bool Hovered = false;
        public string Text = null;
        public DayStatusValues Status = default(DayStatusValues);
        public DateTime DayDateTime = DateTime.MinValue;

        public DayCell() { }

        /// <summary>
        /// Clears only the transient flags. Empty, Status and DayDateTime are left for the caller
        /// to set.
        /// </summary>
        public void Reset()
        {
            CurrentMonth = false;
            Hovered = false;
            Selected = false;
        }
    }
}
