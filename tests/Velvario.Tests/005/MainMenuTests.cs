using System;
using System.IO;
using System.Linq;
using ValdeTra.Mpp;
using Velvario.ProjectMac;
using Xunit;

namespace Velvario.Tests.App005
{
    [Collection("Application")]
    public class MainMenuTests
    {
        /// <summary>
        /// The main menu's Edit > Undo takes back a task inserted through the ribbon, its row and its
        /// name in one step. Quit saves the project (the save prompt's first button).
        /// </summary>
        [Fact]
        public void EditUndoTakesBackAnInsertedTask()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            EngineProject.Add(f, "Design", "2d");
            string path = EngineProject.Save(f, "undo");

            TheApplication.Main(new StringReader("MyDocument.insertTaskButton\nAppDelegate.undoMenuItem\nquit\n"), path);

            var names = EngineProject.Reopen(File.ReadAllBytes(path), path).AllTasks.Cast<Task>().Where(t => t.ID > 0).Select(t => t.Name);
            Assert.Equal(new[] { "Design" }, names.ToArray());
        }

        /// <summary>
        /// The application menu's About shows the logo chosen for the product mode: outside the free
        /// HPP mode, bigLogo.
        /// </summary>
        [Fact]
        public void AboutShowsTheLogoOfTheProductMode()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            string path = EngineProject.Save(f, "about");
            string logo = null;

            TheApplication.Run(path, "AppDelegate.aboutMenuItem", (Action)(() =>
            {
                var about = (AboutWindowVelvario)AppKit.NSApplication.SharedApplication.ModalWindow.WindowController;
                logo = ((AppKit.NSImageView)typeof(AboutWindowVelvario).GetProperty("imageView", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(about)).Image.Name;
            }), "AboutWindowVelvario.okButton", "quit");

            Assert.EndsWith("/Images/bigLogo.png", logo);
        }
    }
}
