using System;
using System.Collections.Generic;
using AlveTra.PseudoDrawing;

namespace Velvario.HPV_Solo.Screens.Task_Usage
{
    /// <summary>
    /// The drawn cell of one time slot of a usage row.
    /// </summary>
    public class TaskUsageDay
    {
        public Point location;
        public Size size;
    }

    /// <summary>
    /// The cells of one usage row, kept in date order.
    /// </summary>
    public class TaskUsageDaysCollection
    {
        private readonly SortedList<DateTime, TaskUsageDay> days = new SortedList<DateTime, TaskUsageDay>();

        public int Count
        {
            get { return days.Count; }
        }

        public void Add(DateTime date, TaskUsageDay day)
        {
            days.Add(date, day);
        }

        public TaskUsageDay GetByIndex(int index)
        {
            return days.Values[index];
        }
    }
}
