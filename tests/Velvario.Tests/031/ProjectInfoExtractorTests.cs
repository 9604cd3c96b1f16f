/*
 * Schedules Design (3 days, with Bob) followed by Build (2 days) from 3 March 2025, then sets
 * Text1 on the project summary task and checks the JSON that the extractor makes of that summary
 * task.
 */
using System;
using Newtonsoft.Json.Linq;
using ValdeTra.Mpp;
using Velvario.ProjectSummaries;
using Xunit;

namespace Velvario.Tests.ProjectSummaries031
{
    [Collection("Engine")]
    public class ProjectInfoExtractorTests
    {
        [Fact]
        public void TaskModelJsonHoldsTheProjectSummaryData()
        {
            var project = EngineProject.Create(new DateTime(2025, 3, 3));
            var design = EngineProject.Add(project, "Design", "3d");
            var build = EngineProject.Add(project, "Build", "2d");
            build.SetField(Column.TASK_PREDECESSORS, design.VisibleID.ToString());
            EngineProject.AddResource(project, "Bob");
            design.SetField(Column.TASK_RESOURCE_NAMES, "Bob");
            project.CalculateProject();
            project.ProjectTask.SetField(Column.TASK_TEXT1, "Phase A");

            var json = JObject.Parse(new ProjectInfoExtractor(project).GetTaskModelJson());

            Assert.Equal(0, (int)json["ID"]);
            Assert.Equal(project.ProjectTask.Name, (string)json["Name"]);
            Assert.Equal(new DateTime(2025, 3, 3, 8, 0, 0), (DateTime)json["Start"]);
            Assert.Equal(new DateTime(2025, 3, 7, 17, 0, 0), (DateTime)json["Finish"]);
            // The 5 days are Design's 3 plus Build's 2. The work is 24 hours because only Design,
            // at 3 days of 8 hours, has a resource.
            Assert.Equal(5m, (decimal)json["Duration"]["Duration"]);
            Assert.Equal(24m, (decimal)json["Work"]["Work"]);
            Assert.Equal("0%", (string)json["PercentComplete"]);
            // The Text1 value is expected as the only entry here, given by its field type and its
            // value.
            var other = Assert.Single(json["OtherFieldTypesAndValues"]);
            Assert.Equal(Column.TASK_TEXT1, (int)other["FieldType"]);
            Assert.Equal("Phase A", (string)other["Value"]);
        }
    }
}
