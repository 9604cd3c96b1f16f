/*
 * Round-trips a project through MppConvertor. GetProjectModel's result is serialized with Json.NET
 * and read back into a ProjectModel, one task is renamed in the model, and UpdateMpp writes the
 * model into an empty project. The test checks that names, finish dates, the predecessor link and
 * the resource assignment reach the target.
 */
using System.Collections.Generic;
using System.Linq;
using CollaborationService.Shared.Convertors;
using CollaborationService.Shared.Models;
using Newtonsoft.Json;
using ValdeTra.Mpp;
using Xunit;

namespace Velvario.Tests.Collaboration015
{
    public class MppConvertorTests
    {
        [Fact]
        public void ProjectGoesThroughItsModelsAndUpdateMppAppliesAChange()
        {
            var source = EngineProject.Create();
            var design = EngineProject.Add(source, "Design", "3d");
            var build = EngineProject.Add(source, "Build", "2d");
            build.SetField(Column.TASK_PREDECESSORS, design.VisibleID.ToString());
            EngineProject.AddResource(source, "Ann");
            design.SetField(Column.TASK_RESOURCE_NAMES, "Ann");

            // As the collaboration hub hands it on: serialized, then read back on the other side.
            var json = JsonConvert.SerializeObject(new MppConvertor(source).GetProjectModel());
            var model = JsonConvert.DeserializeObject<ProjectModel>(json);
            // Renaming in the model shows that UpdateMpp takes the task's values from the model
            // and not from the source project.
            model.TasksModel.Single(t => t.Name == "Build").Name = "Construct";

            var target = EngineProject.Create();
            // An empty list, so no extra task fields are applied.
            new MppConvertor(target).UpdateMpp(model, new List<TaskOtherFields>());

            // Null rows and the task with UniqueID 0 are dropped, which leaves the two added tasks
            // in order.
            var tasks = target.AllTasks.Cast<Task>().Where(t => !t.IsNull && t.UniqueID != 0).ToList();
            Assert.Equal(new[] { "Design", "Construct" }, tasks.Select(t => t.Name));
            // Finish values are compared by date only.
            Assert.Equal(new[] { design.Finish.Date, build.Finish.Date }, tasks.Select(t => t.Finish.Date));
            Assert.Equal(design.UniqueID, ((MPPRelation)tasks[1].Predecessors[0]).RelTask.UniqueID);
            var assignment = (ResourceAssignment)tasks[0].ResourceAssignments.Cast<ResourceAssignment>().Single();
            Assert.Equal("Ann", assignment.Resource.Name);
            Assert.Equal("Ann", target.AllResources.Cast<Resource>().Single(r => !r.IsNull).Name);
        }
    }
}
