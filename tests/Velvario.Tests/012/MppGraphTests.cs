/*
 * Runs GraphQL-style query strings through MppGraph against engine projects and checks the
 * answers. FileProvider hands MppGraph the one project each test builds. ExecuteQuery returns data
 * as nested Dictionary<string, object> objects and List<object> lists. Items unpacks a paged
 * "items" list, and Query fails the test on any error before returning the data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.Mpp;
using Velvario.Graph.Mpp;
using Xunit;

namespace Velvario.Tests.Graph012
{
    public class MppGraphTests
    {
        /// <summary>
        /// Returns the same MPPFile on every call, so queries see the project exactly as the test
        /// built it.
        /// </summary>
        sealed class FileProvider : IGraphMppFileProvider
        {
            readonly MPPFile _file;
            public FileProvider(MPPFile file) { _file = file; }
            public MPPFile GetMppFile() => _file;
        }

        [Fact]
        public void QueryAnswersTasksACountAndAFilter()
        {
            var project = EngineProject.Create();
            EngineProject.Add(project, "Design", "3d");
            EngineProject.Add(project, "Build", "5d");
            EngineProject.Add(project, "Launch", "0d");

            // "all" and "found" are aliases, so one query returns the task list twice, filtered
            // once. "UIL" matches only "Build", so contains ignores case.
            var result = new MppGraph(new FileProvider(project)).ExecuteQuery(
                "{ tasksCount all: tasks { totalCount items { name } } " +
                "found: tasks(where: { name: { contains: \"UIL\" } }) { items { name } } }");

            // Errors can be null when there are none, so an empty list stands in for the join.
            Assert.False(result.HasErrors, string.Join("; ", result.Errors ?? new List<string>()));
            Assert.Equal(3, result.Data["tasksCount"]);
            var all = (Dictionary<string, object>)result.Data["all"];
            Assert.Equal(3, all["totalCount"]);
            Assert.Equal(new[] { "Design", "Build", "Launch" },
                ((List<object>)all["items"]).Cast<Dictionary<string, object>>().Select(t => (string)t["name"]));
            var found = ((List<object>)((Dictionary<string, object>)result.Data["found"])["items"]).Cast<Dictionary<string, object>>().Single();
            Assert.Equal("Build", found["name"]);
        }

        /// <summary>
        /// Shared by the later tests: runs the query and asserts no errors before handing back the
        /// data.
        /// </summary>
        static IReadOnlyDictionary<string, object> Query(MPPFile project, string query)
        {
            var result = new MppGraph(new FileProvider(project)).ExecuteQuery(query);
            Assert.False(result.HasErrors, string.Join("; ", result.Errors ?? new List<string>()));
            return result.Data;
        }

        static IEnumerable<Dictionary<string, object>> Items(object segment) =>
            ((List<object>)((Dictionary<string, object>)segment)["items"]).Cast<Dictionary<string, object>>();

        [Fact]
        public void BudgetEmailOfABlankProjectGivesItsCostFields()
        {
            var data = Query(EngineProject.Create(), "{ projectBudgetEmailFields { fieldName value } }");

            var fields = ((List<object>)data["projectBudgetEmailFields"]).Cast<Dictionary<string, object>>();
            // Field names come wrapped in double asterisks, as the email text shows them.
            Assert.Contains("**Cost**", fields.Select(f => (string)f["fieldName"]));
        }

        [Fact]
        public void WorksEmailGivesTheProjectsActualFinishAsItsWorkFinishDate()
        {
            // 14 December 2026 is a Monday, and the actual finish falls on Friday the 18th.
            var project = EngineProject.Create(new DateTime(2026, 12, 14));
            project.ProjectHeader.ActualStart = new DateTime(2026, 12, 14, 8, 0, 0);
            project.ProjectHeader.ActualFinish = new DateTime(2026, 12, 18, 17, 0, 0);

            var fields = ((List<object>)Query(project, "{ projectWorksEmailFields { fieldName value } }")["projectWorksEmailFields"])
                .Cast<Dictionary<string, object>>().ToDictionary(f => (string)f["fieldName"], f => (string)f["value"]);

            // The expected text uses the same DateTime.ToString as the answer, so the check holds
            // under any current culture.
            Assert.Equal(new DateTime(2026, 12, 14, 8, 0, 0).ToString(), fields["**Work Start Date**"]);
            Assert.Equal(new DateTime(2026, 12, 18, 17, 0, 0).ToString(), fields["**Work Finish Date**"]);
        }

        [Fact]
        public void TaskGoingOnIntoTheSecondWeekIsAmongTheResourcesTasksThatWeek()
        {
            var project = EngineProject.Create(new DateTime(2026, 12, 14));
            EngineProject.AddResource(project, "Bob");
            // Eight working days from Monday the 14th run past the first week, so the task is
            // still in progress in week 2.
            EngineProject.Add(project, "Build", "8d").SetField(Column.TASK_RESOURCE_NAMES, "Bob");

            // weekNumber is passed as a string, not a number.
            var data = Query(project, "{ tasksResourceIsWorkingOn(resourceName: \"Bob\", weekNumber: \"2\") { items { name } } }");

            Assert.Equal(new[] { "Build" }, Items(data["tasksResourceIsWorkingOn"]).Select(t => (string)t["name"]));
        }

        [Fact]
        public void UnfinishedTaskHasNoWorkFinishedDate()
        {
            var project = EngineProject.Create(new DateTime(2026, 12, 14));
            EngineProject.Add(project, "Design", "3d");

            var task = Items(Query(project, "{ tasks { items { finishDate workFinishedDate } } }")["tasks"]).Single();

            // Design has no actual finish, so its work-finished date must not copy the planned
            // finish.
            Assert.NotEqual(task["finishDate"], task["workFinishedDate"]);
        }

        [Fact]
        public void ContainsFilterSkipsAResourceWithoutAnEmail()
        {
            var project = EngineProject.Create();
            EngineProject.AddResource(project, "Bob");

            // Bob's resource has no email. The contains filter must skip it rather than fail, and
            // Query already asserts that there are no errors.
            var data = Query(project, "{ resources(where: { email: { contains: \"example\" } }) { items { name } } }");

            Assert.Empty(Items(data["resources"]));
        }
    }
}
