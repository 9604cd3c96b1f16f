using System;
using System.Linq;
using ValdeTra.Mpp;
using ValdeTra.src.schedule.ProjectUpdate;
using ValdeTra.src.schedule.ProjectUpdate.Models;
using Xunit;

namespace Velvario.Tests.Engine033
{
    public class ProjectUpdateJobTests
    {
        static DateTime D(int day, int hour) => new DateTime(2024, 3, day, hour, 0, 0);

        [Fact]
        public void UpdateProjectSetsProgressThroughADateThenReschedulesTheRest()
        {
            // A Mon 4 - Wed 6, B Thu 7 - Tue 12 after A, C Wed 13 - Thu 14 after B, D alone on Mon 4.
            var f = EngineProject.Create(D(4, 8));
            var a = EngineProject.Add(f, "A", "3d");
            var b = EngineProject.Add(f, "B", "4d");
            var c = EngineProject.Add(f, "C", "2d");
            var d = EngineProject.Add(f, "D", "1d");
            EngineProject.Link(b, "1");
            EngineProject.Link(c, "2");

            // Selected A, B, C complete through Thursday evening: A done, B one day of four.
            var update = ProjectUpdate.UpdateProject(f, new[] { a, b, c }, D(7, 17), ProjectUpdateActions.Update0To100, false, false);
            Assert.Equal(new[] { TaskUpdateResults.Success, TaskUpdateResults.Success, TaskUpdateResults.NotChanged },
                update.TaskUpdateResults.Select(r => r.Result));
            Assert.Equal((100m, D(4, 8), D(6, 17)), (a.PercentComplete.Percent, a.ActualStart.Date, a.ActualFinish.Date));
            Assert.Equal((25m, D(7, 8), DateTime.MinValue), (b.PercentComplete.Percent, b.ActualStart.Date, b.ActualFinish.Date));
            Assert.Equal((0m, DateTime.MinValue), (c.PercentComplete.Percent, c.ActualStart.Date));
            Assert.Equal(0m, d.PercentComplete.Percent);

            // Uncompleted work after Thursday 14: B pauses Fri 8 - Wed 13 and ends Mon 18, C follows,
            // D not started is held on the date by a constraint.
            var reschedule = ProjectUpdate.UpdateProject(f, f.AllTasks.Cast<Task>().ToArray(), D(14, 8), ProjectUpdateActions.Reschedule, true, true);
            Assert.Equal(TaskUpdateResults.ShouldHaveConstraints, reschedule.TaskUpdateResults.Single(r => r.Task == d).Result);
            Assert.Equal((D(4, 8), D(6, 17)), (a.Start.Date, a.Finish.Date));
            Assert.Equal((D(7, 8), D(18, 17)), (b.Start.Date, b.Finish.Date));
            Assert.Equal(2, b.GetSplitsArray().Count);
            Assert.Equal((D(19, 8), D(20, 17)), (c.Start.Date, c.Finish.Date));
            Assert.Equal((D(14, 8), D(14, 17)), (d.Start.Date, d.Finish.Date));
            Assert.Equal(ConstraintTypeEnum.START_NO_EARLIER_THAN, d.ConstraintType.Type);

            // The reschedule is one undo step.
            f.undoManager.Undo();
            Assert.Equal((D(12, 17), D(4, 8)), (b.Finish.Date, d.Start.Date));
        }

        [Fact]
        public void UpdateTasksKeepsThePercentTypedBesideTheDurationsShown()
        {
            var f = EngineProject.Create(D(4, 8));
            var a = EngineProject.Add(f, "A", "2d");
            // The dialog sends every field it shows; only the % complete was typed.
            var model = new UpdateTasksModel { PercentComplete = "40%", ActualDuration = a.ActualDuration.ToString(), RemainingDuration = a.RemainingDuration.ToString() };

            Assert.True(ProjectUpdate.UpdateTasks(f, new[] { a }, model));
            Assert.Equal(40m, a.PercentComplete.Percent);
        }
    }
}
