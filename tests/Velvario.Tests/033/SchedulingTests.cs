/*
 * Checks the engine's scheduling on projects built through EngineProject: tasks are typed in,
 * linked through the predecessors cell, and recalculated, and their dates, slack and totals are
 * then compared with values worked out by hand. The hand-worked dates use a working day from 8:00
 * to 17:00, Monday to Friday. Dates are built with the D helper.
 */
using System;
using System.Linq;
using ValdeTra.Mpp;
using Xunit;

namespace Velvario.Tests.Engine033
{
    public class SchedulingTests
    {
        /// <summary>
        /// March 4, 2024 is a Monday, so D(4, 8) is the first working morning of the week. Every
        /// test starts its project there.
        /// </summary>
        static DateTime D(int day, int hour) => new DateTime(2024, 3, day, hour, 0, 0);

        [Fact]
        public void ScheduleReadsDatesAndProjectFinish()
        {
            var f = EngineProject.Create(D(4, 8));
            var a = EngineProject.Add(f, "A", "3d");
            var b = EngineProject.Add(f, "B", "4d");
            var c = EngineProject.Add(f, "C", "2h");
            // The text "1" names the task with visible ID 1, so B follows A and C follows B.
            EngineProject.Link(b, "1");
            EngineProject.Link(c, "2");
            f.CalculateProject();

            // A Mon-Wed; B Thu, Fri, Mon, Tue over the weekend; C the first two hours of Wednesday.
            Assert.Equal((D(4, 8), D(6, 17)), (a.Start.Date, a.Finish.Date));
            Assert.Equal((D(7, 8), D(12, 17)), (b.Start.Date, b.Finish.Date));
            // C lasts two hours, so it runs from 8:00 to 10:00 on the Wednesday after B finishes.
            Assert.Equal((D(13, 8), D(13, 10)), (c.Start.Date, c.Finish.Date));
            Assert.Equal((D(7, 8), D(12, 17)), (b.EarlyStart.Date, b.EarlyFinish.Date));
            // C ends last, so the project's finish is C's finish. The summary task and the header
            // both carry that date.
            Assert.Equal(D(13, 10), f.ProjectTask.Finish.Date);
            Assert.Equal(D(13, 10), f.ProjectHeader.FinishDate);
        }

        [Fact]
        public void TasksStartOnTheProjectStartWhateverTheOthersDo()
        {
            var f = EngineProject.Create(D(4, 8));
            var a = EngineProject.Add(f, "A", "3d");
            // A is moved to Friday the 8th, so its three days are Friday, Monday and Tuesday. B
            // has no link, so it still starts on the project start.
            a.SetField(Column.TASK_START, D(8, 8).ToString());
            var b = EngineProject.Add(f, "B", "2d");
            Assert.Equal((D(8, 8), D(12, 17)), (a.Start.Date, a.Finish.Date));
            Assert.Equal((D(4, 8), D(5, 17)), (b.Start.Date, b.Finish.Date));
            Assert.Equal(D(4, 8), f.ProjectTask.Start.Date);
        }

        [Fact]
        public void CriticalPathAndTotalSlack()
        {
            var f = EngineProject.Create(D(4, 8));
            var a = EngineProject.Add(f, "A", "3d");
            var b = EngineProject.Add(f, "B", "2d");
            var c = EngineProject.Add(f, "C", "4d");
            var d = EngineProject.Add(f, "D", "1d");
            EngineProject.Link(b, "1");
            EngineProject.Link(c, "1");
            // "2,3" gives D two predecessors, B and C. D waits for the later of the two, which is
            // C.
            EngineProject.Link(d, "2,3");
            f.CalculateProject();

            // A (Mon-Wed) -> C (Thu-Tue) -> D (Wed) is the longest path; B (Thu-Fri) may slip to Mon-Tue.
            Assert.Equal(D(13, 17), d.Finish.Date);
            Assert.Equal(new[] { true, false, true, true }, new[] { a, b, c, d }.Select(t => t.Critical.Bool));
            // B finishes early on Friday the 8th and late on Tuesday the 12th, which leaves Monday
            // and Tuesday: 2 working days of slack.
            Assert.Equal(new[] { 0m, 2m, 0m, 0m }, new[] { a, b, c, d }.Select(t => t.TotalSlack.Duration));
            Assert.Equal(TimeUnitsEnum.DAYS, b.TotalSlack.Type);
            Assert.Equal(2m, b.FreeSlack.Duration);
            Assert.Equal((D(11, 8), D(12, 17)), (b.LateStart.Date, b.LateFinish.Date));
            Assert.Equal((D(7, 8), D(12, 17)), (c.LateStart.Date, c.LateFinish.Date));
        }

        [Fact]
        public void ResourceTotalsTheWorkAndCostOfItsAssignments()
        {
            var f = EngineProject.Create(D(4, 8));
            var a = EngineProject.Add(f, "A", "2d");
            var r = EngineProject.AddResource(f, "R");
            a.SetField(Column.TASK_RESOURCE_NAMES, "R");
            r.SetField(Column.RESOURCE_STANDARD_RATE, "50");
            // Two days of 8 hours make 16 hours of work. At a rate of 50, that is 16 × 50 = 800.
            Assert.Equal((16m, 800m), (r.Work.Work, r.Cost.Cost));
        }
    }
}
