using System;
using System.IO;
using System.Linq;
using System.Reflection;
using AppKit;
using ValdeTra.Mpp;
using Velvario.ProjectMac;
using Xunit;

namespace Velvario.Tests.App005
{
    [Collection("Application")]
    public class MainMenuTests
    {
        /// <summary>
        /// The main menu's Edit > Undo takes back a task inserted through the ribbon: the first its
        /// name, the second the row.
        /// </summary>
        [Fact]
        public void EditUndoTakesBackAnInsertedTask()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            EngineProject.Add(f, "Design", "2d");
            string path = Path.Combine(Path.GetTempPath(), "undo-" + Guid.NewGuid().ToString("N") + ".mpp");
            using (var stream = File.Create(path))
                f.Save(stream, "MPP");

            Console.SetIn(new StringReader("MyDocument.insertTaskButton\nAppDelegate.undoMenuItem\nAppDelegate.undoMenuItem\nquit\n"));
            typeof(MainClass).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { new[] { path } });

            var document = NSDocumentController.SharedDocumentController.Documents.OfType<MyDocument>().Single(d => d.FileUrl?.Path == path);
            NSDocumentController.SharedDocumentController.RemoveDocument(document);
            Assert.Equal(new[] { "Design" }, document.mppFile.AllTasks.Cast<Task>().Where(t => t.ID > 0).Select(t => t.Name).ToArray());
        }
    }
}
