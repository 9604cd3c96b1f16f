using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using AlveTra.GridControl;
using AppKit;
using ValdeTra.Mpp;
using Velvario.ProjectMac;
using Xunit;

namespace Velvario.Tests.App005
{
    /// <summary>
    /// The Task tab's editing jobs, started as the README does on a project of five tasks; the
    /// ribbon's controls are clicked on standard input, and where a job needs a selection or a
    /// typed value a step makes it on the main loop through the grid's own calls, in order with
    /// the lines.
    /// </summary>
    [Collection("Application")]
    public class TaskTabEditTests
    {
        /// <summary>Standard input: each string is a line; each action runs on the main loop after the lines before it.</summary>
        class Steps : TextReader
        {
            readonly Queue<object> steps;
            public Steps(object[] s) => steps = new Queue<object>(s);

            public override string ReadLine()
            {
                // A dialog's loop waiting for the next event wakes for each line, as for a keystroke.
                NSApplication.SharedApplication.BeginInvokeOnMainThread(() => { });
                while (steps.Count > 0 && steps.Peek() is Action step)
                {
                    steps.Dequeue();
                    // Until the main loop runs, an invoke runs at once on the calling thread.
                    for (Thread ran = null; ran == null || ran == Thread.CurrentThread; Thread.Sleep(10))
                        NSApplication.SharedApplication.InvokeOnMainThread(() => ran = Thread.CurrentThread);
                    using (var done = new ManualResetEventSlim())
                    {
                        // Posted again from the loop, so that the lines already typed run first.
                        NSApplication.SharedApplication.InvokeOnMainThread(() => NSApplication.SharedApplication.BeginInvokeOnMainThread(() => { step(); done.Set(); }));
                        done.Wait();
                    }
                }
                return steps.Count > 0 ? (string)steps.Dequeue() : null;
            }
        }

        static MyDocument document;
        static GridControl Grid => ((INewScreen)document.CurrentScreen).GetGridControl();
        static TRow Row(string name) => Grid.TRows.First(r => r.Tag is Task t && t.Name == name);

        /// <summary>Clicks the rows (Cmd-click from the second on).</summary>
        static Action Rows(params string[] names) => () =>
        {
            foreach (var name in names)
            {
                Grid.KeyControl = name != names[0];
                Grid.SelectRow(Row(name));
            }
            Grid.KeyControl = false;
        };

        /// <summary>Drags over the field's cells from one task's row to another's.</summary>
        static Action Cells(int field, string from, string to) => () =>
        {
            int col = Grid.TColumns.FindIndex(c => c.FieldType == field);
            Grid.SelectCell(Row(from).Cells[col]);
            Grid.SelectAreaOfCells(Row(from).Cells[col], Row(to).Cells[col], true);
        };

        /// <summary>Alpha 2d, Bravo 3d, Charlie 1d, Delta 4d, Echo 2d, opened in the application, the steps run, saved and reopened.</summary>
        static MPPFile Run(params object[] steps)
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            foreach (var (name, duration) in new[] { ("Alpha", "2d"), ("Bravo", "3d"), ("Charlie", "1d"), ("Delta", "4d"), ("Echo", "2d") })
                EngineProject.Add(f, name, duration);
            string path = Path.Combine(Path.GetTempPath(), "tasktab-" + Guid.NewGuid().ToString("N") + ".mpp");
            using (var stream = File.Create(path))
                f.Save(stream, "MPP");

            document = null;
            var all = new List<object> { (Action)(() => document = NSDocumentController.SharedDocumentController.Documents.OfType<MyDocument>().Last()) };
            all.AddRange(steps);
            all.AddRange(new[] { "AppDelegate.saveMenuItem", "quit" });
            Console.SetIn(new Steps(all.ToArray()));
            typeof(MainClass).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { new[] { path } });
            return EngineProject.Reopen(File.ReadAllBytes(path), path);
        }

        static string[] Names(MPPFile f) => f.AllTasks.Cast<Task>().Where(t => t.UniqueID != 0).Select(t => t.Name).ToArray();

        [Fact]
        public void DeleteAfterAnIndentRemovesTheSelectedTask()
        {
            var f = Run(Rows("Charlie"), "MyDocument.indentButton", Rows("Delta"), "MyDocument.deleteTaskButton");

            Assert.Equal(new[] { "Alpha", "Bravo", "Charlie", "Echo" }, Names(f));
            Assert.Equal(2, EngineProject.Task(f, "Charlie").OutlineLevel);
        }

        [Fact]
        public void PasteInsertsTheCopiedRowsAtTheSelectedCell()
        {
            var f = Run(Rows("Alpha", "Bravo"), "MyDocument.copyButton", Cells(Column.TASK_NAME, "Delta", "Delta"), "MyDocument.pasteButton");

            Assert.Equal(new[] { "Alpha", "Bravo", "Charlie", "Alpha", "Bravo", "Delta", "Echo" }, Names(f));
        }

        [Fact]
        public void FillDownCopiesTheTopCellIntoTheCellsBelow()
        {
            var f = Run(Cells(Column.TASK_DURATION, "Bravo", "Delta"), "MyDocument.fillTaskButton");

            Assert.Equal(new[] { "2 days", "3 days", "3 days", "3 days", "2 days" }, f.AllTasks.Cast<Task>().Where(t => t.UniqueID != 0).Select(t => t.Duration.ToString()));
        }

        [Fact]
        public void TaskInformationReschedulesTheSuccessors()
        {
            var f = Run("MyDocument.selectAllButton", "MyDocument.linkButton", Rows("Alpha"), "MyDocument.taskinfoButton", (Action)(() =>
            {
                var dialog = (TaskInfoDialog)NSApplication.SharedApplication.ModalWindow.WindowController;
                object Outlet(string name) => typeof(TaskInfoDialog).GetProperty(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
                ((NSView)Outlet("durationGeneral")).Subviews.OfType<NSTextField>().Single().StringValue = "5d";
                ((NSButton)Outlet("okButton")).PerformClick(null);
                if (NSApplication.SharedApplication.ModalWindow != null)
                    dialog.WindowWillClose(null);
            }));

            // Five working days take at least four calendar days; Bravo follows Alpha's new finish.
            Task alpha = EngineProject.Task(f, "Alpha"), bravo = EngineProject.Task(f, "Bravo");
            Assert.True((alpha.Finish.Date - alpha.Start.Date).TotalDays >= 4);
            Assert.True(bravo.Start.Date > alpha.Finish.Date);
        }
    }
}
