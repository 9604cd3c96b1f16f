using System;
using System.IO;
using System.Linq;
using ValdeTra.Mpp;
using Velvario.ProjectMac;
using Xunit;

namespace Velvario.Tests.App005
{
    [Collection("Application")]
    public class AssignResourcesTests
    {
        /// <summary>
        /// Task B's row (after A, which Bob works on) is clicked, Assign Resources opened from the
        /// ribbon and Bob's name cell clicked in the dialog's grid, then Assign and OK; File > Save As
        /// writes the assignment to the file.
        /// </summary>
        [Fact]
        public void AssignsTheResourceClickedInTheDialogsGrid()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            EngineProject.Add(f, "A", "3d").SetField(Column.TASK_RESOURCE_NAMES, "Bob");
            EngineProject.Link(EngineProject.Add(f, "B", "2d"), "1");
            string path = EngineProject.Save(f, "assign");
            string saved = Path.ChangeExtension(path, ".saved.mpp");

            TheApplication.Main(new StringReader("NewGanttChartScreen.gridControl@20,67\nMyDocument.assignResourcesButton\nAssignPopover.resourceButton\n" +
                "AssignResourcesDialog.grid[0,1]\nAssignResourcesDialog.assignBtn\nAssignResourcesDialog.okBtn\nAppDelegate.saveAsMenuItem\n" + saved + "\nquit\n"), path);

            var b = EngineProject.Task(EngineProject.Reopen(File.ReadAllBytes(saved), saved), "B");
            Assert.Equal(new[] { "Bob" }, b.ResourceAssignments.Cast<ResourceAssignment>().Select(a => a.Resource?.Name));
        }

        /// <summary>
        /// Assign Resources opened on tasks A (Bob) and B together: Ann, assigned in the dialog, goes to both, and
        /// Bob, shown as on some of them, stays on A alone.
        /// </summary>
        [Fact]
        public void AssignsTheResourceToEveryTaskTheDialogIsOpenedOn()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            EngineProject.Add(f, "A", "3d").SetField(Column.TASK_RESOURCE_NAMES, "Bob");
            EngineProject.Add(f, "B", "2d");
            EngineProject.AddResource(f, "Ann");
            string path = EngineProject.Save(f, "assignall");
            string saved = Path.ChangeExtension(path, ".saved.mpp");

            TheApplication.Run(path, (Action)(() => AppKit.NSApplication.SharedApplication.BeginInvokeOnMainThread(() =>
            {
                var document = AppKit.NSDocumentController.SharedDocumentController.Documents.OfType<MyDocument>().Single();
                document.ShowAssignResources(document.mppFile, new ValdeTra.Support.Collections.ArrayList { EngineProject.Task(document.mppFile, "A"), EngineProject.Task(document.mppFile, "B") }, true);
            })), "AssignResourcesDialog.grid[2,1]", "AssignResourcesDialog.assignBtn", "AssignResourcesDialog.okBtn", "AppDelegate.saveAsMenuItem", saved, "quit");

            var file = EngineProject.Reopen(File.ReadAllBytes(saved), saved);
            string[] names(string task) => EngineProject.Task(file, task).ResourceAssignments.Cast<ResourceAssignment>().Select(a => a.Resource?.Name).OrderBy(n => n).ToArray();
            Assert.Equal(new[] { "Ann", "Bob" }, names("A"));
            Assert.Equal(new[] { "Ann" }, names("B"));
        }

        /// <summary>
        /// Task B's row is clicked, Task Information opened from the ribbon and Bob's name typed into
        /// the first row of its Resources grid (the resources' combo box), then OK; File > Save As writes
        /// the assignment to the file.
        /// </summary>
        [Fact]
        public void AssignsTheResourceTypedIntoTaskInformationsResourcesGrid()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            EngineProject.Add(f, "A", "3d").SetField(Column.TASK_RESOURCE_NAMES, "Bob");
            EngineProject.Add(f, "B", "2d");
            string path = EngineProject.Save(f, "taskinfo");
            string saved = Path.ChangeExtension(path, ".saved.mpp");

            TheApplication.Main(new StringReader("NewGanttChartScreen.gridControl@20,67\nMyDocument.taskinfoButton\nTaskInfoDialog.resourcesGrid[0,0]=Bob\n" +
                "TaskInfoDialog.okButton\nAppDelegate.saveAsMenuItem\n" + saved + "\nquit\n"), path);

            var b = EngineProject.Task(EngineProject.Reopen(File.ReadAllBytes(saved), saved), "B");
            Assert.Equal(new[] { "Bob" }, b.ResourceAssignments.Cast<ResourceAssignment>().Select(a => a.Resource?.Name));
        }
    }
}
