using System;
using System.Collections.Generic;
using ValdeTra.Mpp;

namespace Velvario.CommonAppLogic
{
    /// <summary>
    /// Lays the visible tasks of the active view out on a month calendar: one row a week from the
    /// Sunday before the project start, each task cut into one bar a week, bars of a week stacked
    /// so that no two share a day in the same slot.
    /// </summary>
    public class CalendarViewModel : IViewModel
    {
        public IViewModelPackage GenerateViewModelPackage(MPPFile mppFile)
        {
            CalendarViewModelPackage package = new CalendarViewModelPackage();
            package.nonWorkingColumns = new List<int>();
            package.barsPerWeek = new List<List<CalendarViewModelPackage.CalendarBarViewModelPackage>>();
            package.barsPerTask = new Dictionary<int, List<CalendarViewModelPackage.CalendarBarViewModelPackage>>();

            MPXCalendar calendar = mppFile.GetProjectCalendar();
            for (int i = 0; i < 7; i++)
            {
                // Calendar days run 1 (Sunday) to 7 (Saturday), the columns 0 to 6.
                if (!calendar.isWorkingDay(i + 1))
                {
                    package.nonWorkingColumns.Add(i);
                }
            }

            List<Task> tasks = new List<Task>();
            DateTime first = ((DateTime)mppFile.ProjectTask.Start).Date;
            DateTime last = mppFile.ProjectHeader.FinishDate.Date;
            foreach (object item in mppFile.ActiveViewData.AllItems)
            {
                Task task = item as Task;
                if (task == null || task.IsNull || task.IsHidden)
                {
                    continue;
                }
                tasks.Add(task);
                if (((DateTime)task.Start).Date < first) first = ((DateTime)task.Start).Date;
                if (((DateTime)task.Finish).Date > last) last = ((DateTime)task.Finish).Date;
            }
            package.firstDate = first.AddDays(-(int)first.DayOfWeek);
            package.weeks = (last - package.firstDate).Days / 7 + 1;

            // For each week, the days each slot already holds.
            List<List<bool[]>> slots = new List<List<bool[]>>();
            for (int i = 0; i < package.weeks; i++)
            {
                package.barsPerWeek.Add(new List<CalendarViewModelPackage.CalendarBarViewModelPackage>());
                slots.Add(new List<bool[]>());
            }

            foreach (Task task in tasks)
            {
                DateTime start = (DateTime)task.Start;
                DateTime finish = (DateTime)task.Finish;
                double startOffset = GetDayPart(calendar, start);
                double finishOffset;
                DateTime finishDay;
                // A finish at midnight closes the day before.
                if (finish.TimeOfDay == TimeSpan.Zero && finish > start)
                {
                    finishDay = finish.Date.AddDays(-1);
                    finishOffset = 1;
                }
                else
                {
                    finishDay = finish.Date;
                    finishOffset = GetDayPart(calendar, finish);
                }
                int startDay = (start.Date - package.firstDate).Days;
                int lastDay = Math.Max(startDay, (finishDay - package.firstDate).Days);

                List<CalendarViewModelPackage.CalendarBarViewModelPackage> taskBars = new List<CalendarViewModelPackage.CalendarBarViewModelPackage>();
                for (int week = startDay / 7; week <= lastDay / 7; week++)
                {
                    CalendarViewModelPackage.CalendarBarViewModelPackage bar = new CalendarViewModelPackage.CalendarBarViewModelPackage();
                    bar.text = task.Name;
                    bar.calendarRow = week + 1;
                    bar.startColumn = week == startDay / 7 ? startDay % 7 : 0;
                    bar.startOffset = week == startDay / 7 ? (float)startOffset : 0;
                    bar.finishColumn = week == lastDay / 7 ? lastDay % 7 : 6;
                    bar.finishOffset = week == lastDay / 7 ? (float)finishOffset : 1;
                    bar.taskUniqueId = task.UniqueID;
                    bar.isMilestone = task.Milestone;
                    bar.rowIndex = TakeSlot(slots[week], bar.startColumn, bar.finishColumn);
                    package.barsPerWeek[week].Add(bar);
                    taskBars.Add(bar);
                }
                package.barsPerTask[task.UniqueID] = taskBars;
            }
            return package;
        }

        /// <summary>
        /// The first slot of the week free on every day from startColumn to finishColumn, marked
        /// as taken on those days.
        /// </summary>
        private static int TakeSlot(List<bool[]> weekSlots, int startColumn, int finishColumn)
        {
            int slot = 0;
            for (; slot < weekSlots.Count; slot++)
            {
                bool free = true;
                for (int i = startColumn; i <= finishColumn && free; i++)
                {
                    free = !weekSlots[slot][i];
                }
                if (free) break;
            }
            if (slot == weekSlots.Count)
            {
                weekSlots.Add(new bool[7]);
            }
            for (int i = startColumn; i <= finishColumn; i++)
            {
                weekSlots[slot][i] = true;
            }
            return slot;
        }

        /// <summary>
        /// Where the moment falls in its day cell, 0 to 1, the day's working hours spread over the
        /// whole cell; on a day without working hours, the share of the day gone.
        /// </summary>
        private static double GetDayPart(MPXCalendar calendar, DateTime date)
        {
            double part = date.TimeOfDay.TotalDays;
            MPXCalendarHours hours = calendar.getCalHours(date);
            if (hours != null && hours.IntervalTotal > 0)
            {
                DateTime from = hours.GetMinValue();
                DateTime to = hours.GetMaxValue();
                double min = from.TimeOfDay.TotalDays;
                double max = to.TimeOfDay.TotalDays + (to.Date - from.Date).Days;
                if (max > min)
                {
                    part = Math.Min(1, Math.Max(0, (part - min) / (max - min)));
                }
            }
            return part;
        }
    }
}
