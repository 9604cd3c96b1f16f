/*
 * Checks how predecessor links, lags and constraints set task dates. Each test builds a project
 * that starts Monday 8:00, links tasks by predecessor text, recalculates, then compares start and
 * finish times and the link's display text. Other cases are links the engine refuses without a
 * warning: circular ones, and ones between a summary and its own subtask. A link is also dropped
 * when its successor is indented under its predecessor.
 */
using System;
using ValdeTra.Mpp;
using Xunit;

namespace Velvario.Tests.Engine033
{
    public class LinkAndConstraintTests
    {
        /// <summary>
        /// Builds a time on the given day of the month that every test uses; day 4 is a Monday, and
        /// hours 8 and 17 are the start and end of a working day.
        /// </summary>
        static DateTime D(int day, int hour) => new DateTime(2024, 3, day, hour, 0, 0);

        [Fact]
        public void LinkTypesAndLags()
        {
            var f = EngineProject.Create(D(4, 8));
            EngineProject.Add(f, "P", "3d"); // Mon 8:00 - Wed 17:00
            // Each case gives the predecessor text typed, the successor's duration, the expected
            // start and finish, and how the link is displayed. Task 1 is P. For example, "1FS+2d":
            // P ends Wednesday 17:00, the lag takes Thursday and Friday, so the successor starts
            // Monday 8:00.
            var cases = new (string preds, string duration, DateTime start, DateTime finish, string shown)[]
            {
                ("1", "2d", D(7, 8), D(8, 17), "1"),
                ("1FS+2d", "2d", D(11, 8), D(12, 17), "1FS+2 days"),
                ("1FS-2d", "2d", D(5, 8), D(6, 17), "1FS-2 days"),
                ("1SS+1d", "2d", D(5, 8), D(6, 17), "1SS+1 day"),
                ("1SS+4h", "1d", D(4, 13), D(5, 12), "1SS+4 hrs"),
                ("1FF+1d", "2d", D(6, 8), D(7, 17), "1FF+1 day"),
                ("1FF-2d", "4h", D(4, 13), D(4, 17), "1FF-2 days"),
                ("1SF+4d", "1d", D(7, 8), D(7, 17), "1SF+4 days"),
                ("1SF", "1d", D(4, 8), D(4, 17), "1SF"),
                // a percent lag is that share of the predecessor's duration; an elapsed lag counts calendar time
                ("1SS+50%", "1d", D(5, 13), D(6, 12), "1SS+1.5 days"),
                ("1SS+20eh", "1d", D(5, 8), D(5, 17), "1SS+20 ehrs"),
                ("1FS+3ed", "1d", D(11, 8), D(11, 17), "1FS+3 edays"),
            };
            var tasks = new Task[cases.Length];
            for (int i = 0; i < cases.Length; i++)
            {
                // Each successor is added and linked on its own row. Every case refers to P as
                // "1", so the cases don't affect one another.
                tasks[i] = EngineProject.Add(f, "S" + i, cases[i].duration);
                EngineProject.Link(tasks[i], cases[i].preds);
            }
            // One recalculation runs after all links are in place, and the dates are read only
            // after it.
            f.CalculateProject();
            for (int i = 0; i < cases.Length; i++)
            {
                // The predecessor text appears on both sides, so a failing assertion shows which
                // case failed.
                Assert.Equal((cases[i].preds, cases[i].start, cases[i].finish), (cases[i].preds, tasks[i].Start.Date, tasks[i].Finish.Date));
                Assert.Equal(cases[i].shown, tasks[i].Predecessors.ToString());
            }
        }

        [Fact]
        public void CircularAndSummaryLinksAreRefused()
        {
            var f = EngineProject.Create(D(4, 8));
            var a = EngineProject.Add(f, "A", "3d");
            // M has no duration of its own. Indenting B and C under it makes M their summary, and
            // the IDs are A 1, M 2, B 3, C 4.
            var m = EngineProject.Add(f, "M", null);
            var b = EngineProject.Add(f, "B", "2d");
            var c = EngineProject.Add(f, "C", "1d");
            f.ActiveViewData.IndentTasks(new System.Collections.Generic.List<Task> { b, c });
            EngineProject.Link(m, "1");
            var warnings = 0;
            // Counts warnings, so the assertions below can show that each refusal is silent.
            f.ShowWarning = (key, args) => warnings++;

            Assert.False(a.SetField(Column.TASK_PREDECESSORS, "2"));  // A -> M -> A
            Assert.False(a.SetField(Column.TASK_PREDECESSORS, "3"));  // A -> M -> B -> A
            Assert.False(b.SetField(Column.TASK_PREDECESSORS, "2"));  // summary before its subtask
            Assert.False(m.SetField(Column.TASK_SUCCESSORS, "4"));    // and after it
            Assert.True(c.SetField(Column.TASK_PREDECESSORS, "3"));   // between subtasks
            // Setting A as M's predecessor again with a lag is accepted. The dates below show the
            // existing link now carries a one-day lag.
            Assert.True(m.SetField(Column.TASK_PREDECESSORS, "1FS+1d"));  // the same link again, another lag

            Assert.Equal(0, warnings);
            // The refused edits left A with no predecessor.
            Assert.Equal("", a.Predecessors.ToString());
            Assert.Equal((D(8, 8), D(12, 17)), (m.Start.Date, m.Finish.Date));  // A Mon-Wed, lag Thu, B Fri-Mon, C Tue
        }

        [Fact]
        public void IndentingATaskUnderItsPredecessorDropsTheLink()
        {
            var f = EngineProject.Create(D(4, 8));
            var a = EngineProject.Add(f, "A", "1d");
            var b = EngineProject.Add(f, "B", "3d");
            EngineProject.Link(b, "1");
            // Indenting B under A makes A a summary, and the A-to-B link would then run from a
            // summary to its own subtask.
            f.ActiveViewData.IndentTasks(new System.Collections.Generic.List<Task> { b });

            Assert.Equal("", b.Predecessors.ToString());
            Assert.Equal((D(4, 8), D(6, 17)), (a.Start.Date, a.Finish.Date));  // the summary spans B, Mon-Wed
        }

        [Fact]
        public void ConstraintsMoveOrPinTheDates()
        {
            // P (2d, Mon-Tue) -> X (1d, Wed as soon as possible); L (8d) sets the project finish, Wed 13th.
            var cases = new (ConstraintTypeEnum type, DateTime date, DateTime start)[]
            {
                (ConstraintTypeEnum.START_NO_EARLIER_THAN, D(11, 8), D(11, 8)),
                (ConstraintTypeEnum.START_NO_EARLIER_THAN, D(5, 8), D(6, 8)),
                (ConstraintTypeEnum.MUST_START_ON, D(5, 8), D(5, 8)),
                (ConstraintTypeEnum.MUST_START_ON, D(12, 8), D(12, 8)),
                (ConstraintTypeEnum.MUST_FINISH_ON, D(8, 17), D(8, 8)),
                (ConstraintTypeEnum.FINISH_NO_EARLIER_THAN, D(8, 17), D(8, 8)),
                (ConstraintTypeEnum.FINISH_NO_LATER_THAN, D(15, 17), D(6, 8)),
                (ConstraintTypeEnum.FINISH_NO_LATER_THAN, D(5, 17), D(5, 8)),
                (ConstraintTypeEnum.START_NO_LATER_THAN, D(5, 8), D(5, 8)),
                (ConstraintTypeEnum.AS_LATE_AS_POSSIBLE, DateTime.MinValue, D(13, 8)),
            };
            // Each case builds a fresh project, so constraints from one case cannot carry into the
            // next.
            foreach (var c in cases)
            {
                // For example, START_NO_EARLIER_THAN Tuesday is earlier than the link allows, so X
                // still starts Wednesday. MUST_START_ON Tuesday overrides the link.
                // AS_LATE_AS_POSSIBLE pushes X to end with L, so it starts Wednesday the 13th.
                var f = EngineProject.Create(D(4, 8));
                EngineProject.Add(f, "P", "2d");
                var x = EngineProject.Add(f, "X", "1d");
                EngineProject.Add(f, "L", "8d");
                EngineProject.Link(x, "1");
                // As the grid's Constraint Type cell and Task Information write them: the date, then the type.
                x.SetField(Column.TASK_CONSTRAINT_DATE, c.date.ToString(), true, false);
                x.SetField(Column.TASK_CONSTRAINT_TYPE, c.type.ToString(), true, false);
                f.CalculateProject();
                // The expected finish is the start plus nine hours, so each one-day X starts at
                // 8:00 and finishes at 17:00.
                Assert.Equal((c.type, c.date, c.start, c.start.AddHours(9)), (x.ConstraintType.Type, c.date, x.Start.Date, x.Finish.Date));
            }
        }
    }
}
