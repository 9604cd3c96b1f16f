using System;
using System.Linq;
using ValdeTra.Mpp;
using Xunit;

namespace Velvario.Tests.Engine033
{
    public class CalendarArithmeticTests
    {
        static DateTime D(int day, int hour) => new DateTime(2024, 3, day, hour, 0, 0);
        static readonly TimeSpan Day = TimeSpan.FromHours(8);

        [Fact]
        public void WorkingTimeSkipsNightsLunchAndWeekends()
        {
            var f = EngineProject.Create(D(4, 8));
            var cal = f.GetProjectCalendar();

            // Standard calendar: Monday to Friday, 8:00-12:00 and 13:00-17:00.
            Assert.Equal(new[] { false, true, true, true, true, true, false }, Enumerable.Range(1, 7).Select(cal.isWorkingDay));
            Assert.Equal(D(6, 17), cal.getDate(D(4, 8), 3 * Day));
            Assert.Equal(D(4, 14), cal.getDate(D(4, 8), TimeSpan.FromHours(5)));
            Assert.Equal(D(11, 12), cal.getDate(D(8, 13), Day));
            Assert.Equal(D(12, 12), cal.getDate(D(8, 13), 2 * Day));
            Assert.Equal(D(11, 9), cal.getDate(D(8, 17), TimeSpan.FromHours(1)));
            Assert.Equal(D(8, 13), cal.getDate(D(11, 12), -Day));
            Assert.Equal(TimeSpan.FromHours(16), cal.getTimeSpan(D(8, 13), D(12, 12)));
            Assert.False(cal.isWorkingDate(new DateTime(2024, 3, 9)));
            Assert.Equal(D(11, 8), cal.getNextWorkingDate(D(8, 17)));

            // A task given a Friday-afternoon start (typing the Start cell pins it there).
            var t = EngineProject.Add(f, "T", "1d");
            t.SetField(Column.TASK_START, D(8, 13).ToString());
            f.CalculateProject();
            Assert.Equal((D(8, 13), D(11, 12)), (t.Start.Date, t.Finish.Date));
            Assert.Equal(ConstraintTypeEnum.START_NO_EARLIER_THAN, t.ConstraintType.Type);
        }

        [Fact]
        public void ExceptionDayIsSkipped()
        {
            var f = EngineProject.Create(D(4, 8));
            var t = EngineProject.Add(f, "T", "3d");
            var cal = f.GetProjectCalendar();

            // As the Change Working Time dialog adds a one-day exception (non-working by default).
            var holiday = cal.addCalendarException(-1);
            holiday.Name = "Holiday";
            holiday.FromDate = holiday.ToDate = new DateTime(2024, 3, 5);
            f.CalculateProject();

            Assert.False(cal.isWorkingDate(new DateTime(2024, 3, 5)));
            Assert.Equal(D(7, 17), cal.getDate(D(4, 8), 3 * Day));
            Assert.Equal(D(7, 17), cal.GetDate(D(4, 8), 3 * 480)); // in minutes, as compare and time-phased data count
            Assert.Equal(D(6, 8), cal.getNextWorkingDate(D(4, 17)));
            Assert.Equal(3 * Day, cal.getTimeSpan(D(4, 8), D(7, 17)));
            Assert.Equal((D(4, 8), D(7, 17)), (t.Start.Date, t.Finish.Date));
        }

        /// <summary>
        /// A calendar made as a copy of another (Create New Calendar, Make a copy of): a day of its work week made
        /// non-working leaves the original's work week as it was.
        /// </summary>
        [Fact]
        public void ACopiedCalendarsWorkWeekChangesAlone()
        {
            var f = EngineProject.Create(D(4, 8));
            var standard = f.GetProjectCalendar();
            var week = standard.addCalendarWorkWeek();
            week.Name = "March";
            week.FromDate = new DateTime(2024, 3, 1);
            week.ToDate = new DateTime(2024, 3, 31);
            var copy = f.AddCopyOfBaseCalendar(standard, "Copy");

            copy.WorkWeeks[0].SetNonWorkingDay(2);
            Assert.Equal(0, copy.WorkWeeks[0].GetWorkingDay(2));
            Assert.Equal(1, standard.WorkWeeks[0].GetWorkingDay(2));
        }

        /// <summary>
        /// A resource whose Monday holds only an afternoon shift, kept as the day's second interval: the
        /// task it works on keeps that afternoon as working time.
        /// </summary>
        [Fact]
        public void AResourcesSecondShiftAloneStaysWorkingTime()
        {
            var f = EngineProject.Create(D(4, 8));
            var t = EngineProject.Add(f, "T", "1d");
            var r = EngineProject.AddResource(f, "R");
            t.SetField(Column.TASK_RESOURCE_NAMES, "R");
            r.ResourceCalendar.addCalendarHours(2).SetInterval(new DateTime(1, 1, 1, 13, 0, 0), new DateTime(1, 1, 1, 17, 0, 0), IntervalType.Interval_2);
            Assert.Equal(4.0, t.GetCalendar(refresh: true).getCalendarHours(2).IntervalTotal);
        }

        /// <summary>
        /// Walking back from Tuesday 9:00 past its first working hour ends in Monday's afternoon
        /// interval, counted back from its end.
        /// </summary>
        [Fact]
        public void WalkingBackIntoAnEarlierDaysAfternoon()
        {
            var cal = EngineProject.Create(D(4, 8)).GetProjectCalendar();
            Assert.Equal(D(4, 16), cal.GetDateNegative(D(5, 9), -120));
        }

        /// <summary>
        /// A Monday of three shifts, 8-12, 13-17 and 18-20: walking back two hours from 19:00 takes
        /// the hour since 18:00, then the last hour of the afternoon.
        /// </summary>
        [Fact]
        public void WalkingBackFromTheThirdShift()
        {
            var cal = EngineProject.Create(D(4, 8)).GetProjectCalendar();
            var h = cal.addCalendarHours(2);
            h.SetInterval(new DateTime(1, 1, 1, 8, 0, 0), new DateTime(1, 1, 1, 12, 0, 0), IntervalType.Interval_1);
            h.SetInterval(new DateTime(1, 1, 1, 13, 0, 0), new DateTime(1, 1, 1, 17, 0, 0), IntervalType.Interval_2);
            h.SetInterval(new DateTime(1, 1, 1, 18, 0, 0), new DateTime(1, 1, 1, 20, 0, 0), IntervalType.Interval_3);
            Assert.Equal(D(4, 16), cal.GetDateNegative(D(4, 19), -120));
            Assert.Equal(D(4, 16), cal.GetDateTimeNegative(D(4, 19), -120));
            Assert.Equal(D(4, 11), cal.GetDateNegative(D(4, 19), -360));
        }

        /// <summary>
        /// A Monday worked 8:00-12:30 and 13:30-17:00: walking back into the morning counts back
        /// from 12:30.
        /// </summary>
        [Fact]
        public void WalkingBackIntoAMorningThatEndsOnTheHalfHour()
        {
            var cal = EngineProject.Create(D(4, 8)).GetProjectCalendar();
            var h = cal.addCalendarHours(2);
            h.SetInterval(new DateTime(1, 1, 1, 8, 0, 0), new DateTime(1, 1, 1, 12, 30, 0), IntervalType.Interval_1);
            h.SetInterval(new DateTime(1, 1, 1, 13, 30, 0), new DateTime(1, 1, 1, 17, 0, 0), IntervalType.Interval_2);
            var halfPastEleven = D(4, 11).AddMinutes(30);
            Assert.Equal(halfPastEleven, cal.GetDateNegative(D(4, 14).AddMinutes(30), -120));
            Assert.Equal(halfPastEleven, cal.GetDateTimeNegative(D(4, 14).AddMinutes(30), -120));
            Assert.Equal(halfPastEleven, cal.GetDateNegative(D(5, 9), -330));
        }

        /// <summary>
        /// A task worked by a resource on the standard week and one working Mondays 10-14: the task
        /// works Monday from 8:00 to 17:00, the union of both.
        /// </summary>
        [Fact]
        public void TwoResourcesOverlappingHoursJoin()
        {
            var f = EngineProject.Create(D(4, 8));
            var t = EngineProject.Add(f, "T", "1d");
            EngineProject.AddResource(f, "R1");
            var r2 = EngineProject.AddResource(f, "R2");
            r2.ResourceCalendar.addCalendarHours(2).SetInterval(new DateTime(1, 1, 1, 10, 0, 0), new DateTime(1, 1, 1, 14, 0, 0), IntervalType.Interval_1);
            t.SetField(Column.TASK_RESOURCE_NAMES, "R1,R2");
            var h = t.GetCalendar(refresh: true).getCalendarHours(2);
            Assert.Equal((new DateTime(1, 1, 1, 8, 0, 0), new DateTime(1, 1, 1, 17, 0, 0), 9.0), (h.FromTime1, h.ToTime1, h.IntervalTotal));
        }

        /// <summary>A calendar made without a file (the US standard week) can be disposed.</summary>
        [Fact]
        public void ACalendarWithoutAFileDisposes()
        {
            var cal = new MPXCalendar();
            cal.Dispose();
            Assert.True(cal.IsDisposed);
        }
    }
}
