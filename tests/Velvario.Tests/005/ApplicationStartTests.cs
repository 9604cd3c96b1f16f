using System;
using System.IO;
using System.Linq;
using AppKit;
using ValdeTra.Mpp;
using Velvario.ProjectMac;
using Xunit;

namespace Velvario.Tests.App005
{
    /// <summary>
    /// The application's start changes the process-wide state the other tests build on: it runs alone, and
    /// makes its own start-up of the grids, which the screen tests have made without the application.
    /// </summary>
    [CollectionDefinition("Application", DisableParallelization = true)]
    public class ApplicationCollection : ICollectionFixture<ApplicationCollection>
    {
        public ApplicationCollection()
        {
            AlveTra.Global.lang = null;
        }
    }

    [Collection("Application")]
    public class ApplicationStartTests
    {
        /// <summary>
        /// Starts the application as the README does, on a project file the engine wrote; a click on the
        /// ribbon's Insert Task and then quit come on standard input. Quit asks to save the edited project
        /// (the alert's first button, Save) and closes it.
        /// </summary>
        [Fact]
        public void StartsOnAFileInsertsATaskAndQuitSavingIt()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            EngineProject.Add(f, "Design", "2d");
            EngineProject.Add(f, "Build", "3d");
            string path = EngineProject.Save(f, "start");

            TheApplication.Main(new StringReader("MyDocument.insertTaskButton\nquit\n"), path);

            Assert.Empty(NSDocumentController.SharedDocumentController.Documents);
            var names = EngineProject.Reopen(File.ReadAllBytes(path), path).AllTasks.Cast<Task>().Where(t => t.ID > 0).Select(t => t.Name).ToArray();
            Assert.Equal(3, names.Length);
            Assert.Equal(new[] { "Design", "Build" }, names.Where(n => n == "Design" || n == "Build").ToArray());
        }
    }
}
