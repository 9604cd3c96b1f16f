using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using AppKit;
using ValdeTra.Mpp;
using Velvario.ProjectMac;
using Xunit;

namespace Velvario.Tests.App005
{
    /// <summary>The View, Resource and Project tabs, clicked on standard input.</summary>
    [Collection("Application")]
    public class ViewResourceProjectTabsTests
    {
        /// <summary>
        /// Standard input that types each line given and, for a check given between the lines, waits until the
        /// application's run loop has run the lines before it and runs the check there.
        /// </summary>
        class Script : TextReader
        {
            readonly Queue<object> steps;
            public Exception Failed;

            public Script(object[] steps) { this.steps = new Queue<object>(steps); }

            public override string ReadLine()
            {
                while (steps.Count > 0 && steps.Peek() is Action check)
                {
                    steps.Dequeue();
                    // Before the run loop starts, work sent to the main thread runs at once on this one.
                    Thread ran;
                    do
                    {
                        ran = null;
                        NSApplication.SharedApplication.InvokeOnMainThread(() => ran = Thread.CurrentThread);
                        if (ran == Thread.CurrentThread) Thread.Sleep(20);
                    }
                    while (ran == Thread.CurrentThread);
                    NSApplication.SharedApplication.InvokeOnMainThread(() => { try { check(); } catch (Exception e) { Failed ??= e; } });
                }
                return steps.Count > 0 ? (string)steps.Dequeue() : null;
            }
        }

        /// <summary>Starts the application on the project with the script on standard input.</summary>
        static void Run(MPPFile project, params object[] steps)
        {
            string path = Path.Combine(Path.GetTempPath(), "tabs-" + Guid.NewGuid().ToString("N") + ".mpp");
            using (var stream = File.Create(path))
                project.Save(stream, "MPP");
            var script = new Script(steps);
            Console.SetIn(script);
            typeof(MainClass).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { new[] { path } });
            if (script.Failed != null) throw script.Failed;
        }

        static MyDocument Document => NSDocumentController.SharedDocumentController.Documents.OfType<MyDocument>().Single();

        /// <summary>The task names in the rows of the shown screen's grid.</summary>
        static string[] Rows() =>
            ((INewScreen)Document.CurrentScreen).GetGridControl().TRows.Cast<AlveTra.GridControl.TRow>().Select(r => (r.Tag as Task)?.Name).ToArray();

        [Fact]
        public void TaskSheetShowsTheProjectsTasks()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            EngineProject.Add(f, "A", "3d");
            EngineProject.Add(f, "B", "2d");
            string[] rows = null;
            Run(f, "OtherTaskViewsPopover.taskSheetButton", (Action)(() => rows = Rows()), "quit");
            Assert.Equal(new[] { "A", "B" }, rows);
        }

        [Fact]
        public void SortByFinishFromTheRibbon()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            EngineProject.Add(f, "A", "3d");
            EngineProject.Link(EngineProject.Add(f, "B", "2d"), "1");
            EngineProject.Add(f, "C", "1d");
            string[] rows = null;
            bool shown = false;
            Run(f, "MyDocument.sortButton", (Action)(() => shown = Document.sortTasksPopover.Shown),
                "SortTasksPopover.sortFinishButton", (Action)(() => rows = Rows()), "quit");
            Assert.True(shown);
            Assert.Equal(new[] { "C", "A", "B" }, rows);
        }
    }
}
