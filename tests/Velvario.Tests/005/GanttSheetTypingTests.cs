using System;
using System.IO;
using System.Reflection;
using Velvario.ProjectMac;
using Xunit;

namespace Velvario.Tests.App005
{
    [Collection("Application")]
    public class GanttSheetTypingTests
    {
        /// <summary>
        /// The second row of the Gantt Chart's sheet is clicked in its Name and then its Duration
        /// cell (below the 34-point headings, rows of 22 points) and a task's name and duration typed
        /// there; File > Save As writes them to the file.
        /// </summary>
        [Fact]
        public void TypesATaskNameAndDurationIntoTheSheetAndSavesThem()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            EngineProject.Add(f, "Design", "2d");
            string path = Path.Combine(Path.GetTempPath(), "sheet-" + Guid.NewGuid().ToString("N") + ".mpp");
            using (var stream = File.Create(path))
                f.Save(stream, "MPP");
            string saved = Path.ChangeExtension(path, ".saved.mpp");

            Console.SetIn(new StringReader("NewGanttChartScreen.gridControl@150,67=Build\nNewGanttChartScreen.gridControl@256,67=3d\nAppDelegate.saveAsMenuItem\n" + saved + "\nquit\n"));
            typeof(MainClass).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { new[] { path } });

            var build = EngineProject.Task(EngineProject.Reopen(File.ReadAllBytes(saved), saved), "Build");
            Assert.NotNull(build);
            Assert.Equal("3 days", build.Duration.ToString());
        }
    }
}
