using System.Linq;
using ValdeTra.Mpp;
using Velvario.CommonAppLogic;
using Velvario.CommonAppLogic.Useful;
using Xunit;

namespace Velvario.Tests.CommonAppLogic023
{
    public class GanttChartScreenViewModelTests
    {
        sealed class MeasureProvider : ITextMeasureProvider
        {
            public MPPSize measureText(string text, object[] args = null) => new MPPSize { Width = 7 * text.Length, Height = 14 };
        }

        [Fact]
        public void GanttScreenPackageHoldsTheProjectRowsAndBars()
        {
            var project = EngineProject.Create();
            var design = EngineProject.Add(project, "Design", "3d");
            var build = EngineProject.Add(project, "Build", "2d");
            build.SetField(Column.TASK_PREDECESSORS, design.VisibleID.ToString());
            project.ActiveViewData.AllItems = project.ActiveViewData.AllTasks; // as the grid does after inserting a task

            // The blank project holds no tables or bar styles (the application's come from its start
            // file): the grid shows the engine's built-in Entry table, as the reports do, and each
            // task gets its one bar from start to finish.
            var screen = new GanttChartScreenViewModel
            {
                gridViewModel = new GridViewModel { customTable = new Table("Entry", false, EngineProject.Lang) },
                ganttViewModel = new GanttChartViewModel { textMeasureProvider = new MeasureProvider(), timescaleViewModel = new TimescaleViewModel() },
                OnlyOneBar = true
            };
            var package = (GanttChartScreenViewModelPackage)screen.GenerateViewModelPackage(project);

            var rows = package.gridViewPackage.grid;
            Assert.Equal(new object[] { design, build }, package.gridViewPackage.visibleItems);
            Assert.Equal(new[] { "Design", "3 days" }, rows[0].Select(c => c.text).Intersect(new[] { "Design", "3 days" }));
            Assert.Equal(new[] { "Build", "2 days" }, rows[1].Select(c => c.text).Intersect(new[] { "Build", "2 days" }));

            var bars = package.ganttViewpackage.bars;
            Assert.Equal(new[] { design, build }, bars.Select(b => b.task));
            // Build starts after Design ends and is the shorter bar.
            Assert.True(bars[0].offset > 0 && bars[1].offset >= bars[0].offset + bars[0].width);
            Assert.True(bars[0].width > bars[1].width && bars[1].width > 0);
            Assert.True(package.ganttViewpackage.width >= bars[1].offset + bars[1].width);
            var link = package.ganttViewpackage.links.Single();
            Assert.Equal((bars[0], bars[1]), (link.first, link.last));
        }
    }
}
