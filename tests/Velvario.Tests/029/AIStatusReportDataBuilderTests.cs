/*
 * Builds a three-task chain from Monday 3 March 2025 (Design for 3 days, then Build for 2 days,
 * then the zero-length Launch), gives Design to Bob and Build to Ann, schedules it, and checks
 * what the status report data builder extracts. Design runs 3 to 5 March and Build 6 to 7 March,
 * so Launch and the project finish both fall on Friday 7 March.
 */
using System;
using System.Linq;
using ValdeTra.Mpp;
using Velvario.AIStatusReport.SharedModels.DataBuilder;
using Xunit;

namespace Velvario.Tests.AIStatusReport029
{
    /// <summary>
    /// Shares the Engine collection with the extractor tests, so xUnit runs them one after another
    /// and not in parallel.
    /// </summary>
    [Collection("Engine")]
    public class AIStatusReportDataBuilderTests
    {
        [Fact]
        public void BuildGivesTheProjectsTasksMilestonesAssignmentsAndResourceOverview()
        {
            var project = EngineProject.Create(new DateTime(2025, 3, 3));
            var design = EngineProject.Add(project, "Design", "3d");
            var build = EngineProject.Add(project, "Build", "2d");
            var launch = EngineProject.Add(project, "Launch", "0d");
            build.SetField(Column.TASK_PREDECESSORS, design.VisibleID.ToString());
            launch.SetField(Column.TASK_PREDECESSORS, build.VisibleID.ToString());
            EngineProject.AddResource(project, "Bob");
            EngineProject.AddResource(project, "Ann");
            design.SetField(Column.TASK_RESOURCE_NAMES, "Bob");
            build.SetField(Column.TASK_RESOURCE_NAMES, "Ann");
            // The status date, 10 March, lies after Launch's scheduled 7 March, and the test
            // expects that milestone to be reported as Late.
            project.ProjectHeader.StatusDate = new DateTime(2025, 3, 10);
            project.CalculateProject();

            var data = AIStatusReportDataBuilder.Build(project);

            Assert.Equal(new[] { "Design", "Build", "Launch" }, data.Tasks);
            Assert.Equal(new DateTime(2025, 3, 3), data.ProjectStartDate?.Date);
            Assert.Equal(new DateTime(2025, 3, 7), data.ProjectFinishDate?.Date);

            var milestone = Assert.Single(data.MilestoneItems);
            Assert.Equal("Launch", milestone.Name);
            Assert.Equal(new DateTime(2025, 3, 7), milestone.ScheduledDate?.Date);
            Assert.Equal("Late", milestone.Status);

            // Resources come back in name order, Ann before Bob, although Bob was added first.
            // Assignments are sorted here, so the builder's order for them is not checked.
            Assert.Equal(new[] { "Ann", "Bob" }, data.Resources);
            Assert.Equal(new[] { "Build - Ann", "Design - Bob" }, data.Assignments.OrderBy(a => a));

            Assert.Equal(new[] { "Ann", "Bob" }, data.ResourceOverview.Select(r => r.Name));
            var bobsTask = Assert.Single(data.ResourceOverview[1].ActiveTasks);
            Assert.Equal("Design", bobsTask.TaskName);
            Assert.Equal(new DateTime(2025, 3, 5), bobsTask.FinishDate?.Date);
            // Launch follows Design only through Build, yet it is expected as Design's first
            // milestone successor.
            Assert.Equal("Launch", bobsTask.FirstMilestoneSuccessor);
            Assert.Equal("Build", Assert.Single(data.ResourceOverview[0].ActiveTasks).TaskName);
        }
    }
}
