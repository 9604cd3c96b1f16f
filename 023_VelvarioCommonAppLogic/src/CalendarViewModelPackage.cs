/*
 * Holds only public fields for a calendar view: a start date, a week count, a list of int columns
 * and bars. Bars appear in two groupings, a list of lists and a dictionary of lists keyed by int.
 */
using System;
using System.Collections.Generic;

namespace Velvario.CommonAppLogic
{
    public class CalendarViewModelPackage : IViewModelPackage
    {
        public class CalendarBarViewModelPackage : IViewModelPackage
        {
            public string text;
            public int calendarRow;
            public int startColumn;
            public int finishColumn;
            public float startOffset;
            public float finishOffset;
            public int rowIndex;
            public int taskUniqueId;
            public bool isMilestone;
        }

        public DateTime firstDate;
        public int weeks;
        public List<int> nonWorkingColumns;
        public List<List<CalendarBarViewModelPackage>> barsPerWeek;
        public Dictionary<int, List<CalendarBarViewModelPackage>> barsPerTask;
    }
}
