using System;
using System.IO;
using System.Linq;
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
            string path = EngineProject.Save(f, "sheet");
            string saved = Path.ChangeExtension(path, ".saved.mpp");

            TheApplication.Main(new StringReader("NewGanttChartScreen.gridControl@150,67=Build\nNewGanttChartScreen.gridControl@256,67=3d\nAppDelegate.saveAsMenuItem\n" + saved + "\nquit\n"), path);

            var build = EngineProject.Task(EngineProject.Reopen(File.ReadAllBytes(saved), saved), "Build");
            Assert.NotNull(build);
            Assert.Equal("3 days", build.Duration.ToString());
        }

        /// <summary>
        /// A duration typed into the first row's Duration cell moves that task's finish and its
        /// successor's start; File > Save As writes them.
        /// </summary>
        [Fact]
        public void ADurationTypedIntoTheSheetReschedulesTheProject()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            var design = EngineProject.Add(f, "Design", "2d");
            EngineProject.Link(EngineProject.Add(f, "Build", "3d"), design.VisibleID.ToString());
            string path = EngineProject.Save(f, "sheet");
            string saved = Path.ChangeExtension(path, ".saved.mpp");

            TheApplication.Main(new StringReader("NewGanttChartScreen.gridControl@256,45=5d\nAppDelegate.saveAsMenuItem\n" + saved + "\nquit\n"), path);

            var g = EngineProject.Reopen(File.ReadAllBytes(saved), saved);
            Assert.Equal(new DateTime(2026, 12, 18, 17, 0, 0), (DateTime)EngineProject.Task(g, "Design").Finish);
            Assert.Equal(new DateTime(2026, 12, 21, 8, 0, 0), (DateTime)EngineProject.Task(g, "Build").Start);
        }

        /// <summary>A column inserted at the Name cell with text typed for its width: it is inserted at the width offered, 10.</summary>
        [Fact]
        public void AColumnInsertedWithAWidthNotANumberKeepsTheWidthOffered()
        {
            var f = EngineProject.Build();
            int[] Widths(ValdeTra.Mpp.MPPFile p) => p.Views[EngineProject.Lang.ValueForKey("kView_Gantt_Chart")].Table.Columns.Cast<ValdeTra.Mpp.Column>().Select(c => c.Width).OrderBy(w => w).ToArray();
            string path = EngineProject.Save(f, "sheet");
            string error = TheApplication.StandardError(() => TheApplication.Main(new StringReader("NewGanttChartScreen.gridControl@150,45\nMyDocument.insertColumnButton\n" +
                "ColumnDefinitionWindow.widthStepper=abc\nColumnDefinitionWindow.okButton\nAppDelegate.saveMenuItem\nquit\n"), path));

            Assert.DoesNotContain("An error has occurred", error);
            Assert.Equal(Widths(f).Append(10).OrderBy(w => w), Widths(EngineProject.Reopen(File.ReadAllBytes(path), path)));
        }
    }
}
