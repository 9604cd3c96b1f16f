using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlveTra.GridControl;
using AppKit;
using ValdeTra.Mpp;
using Velvario.ProjectMac;
using Xunit;

namespace Velvario.Tests.App005
{
    /// <summary>
    /// The Task tab's editing jobs, started as the README does on a project of five tasks, clicked
    /// and typed on standard input; a range of cells, which no line selects, is selected through
    /// the grid's own calls, in order with the lines.
    /// </summary>
    [Collection("Application")]
    public class TaskTabEditTests
    {
        /// <summary>Drags over the field's cells from one task's row to another's in the Gantt Chart's sheet.</summary>
        static Action Cells(int field, string from, string to) => () =>
        {
            var grid = ((INewScreen)NSDocumentController.SharedDocumentController.Documents.OfType<MyDocument>().Last().CurrentScreen).GetGridControl();
            int col = grid.TColumns.FindIndex(c => c.FieldType == field);
            TCell Cell(string name) => grid.TRows.First(r => r.Tag is Task t && t.Name == name).Cells[col];
            grid.SelectCell(Cell(from));
            grid.SelectAreaOfCells(Cell(from), Cell(to), true);
        };

        /// <summary>Alpha 2d, Bravo 3d, Charlie 1d, Delta 4d, Echo 2d, opened in the application, the steps run, saved and reopened.</summary>
        static MPPFile Run(params object[] steps)
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            foreach (var (name, duration) in new[] { ("Alpha", "2d"), ("Bravo", "3d"), ("Charlie", "1d"), ("Delta", "4d"), ("Echo", "2d") })
                EngineProject.Add(f, name, duration);
            string path = EngineProject.Save(f, "tasktab");

            TheApplication.Run(path, steps.Concat(new[] { "AppDelegate.saveMenuItem", "quit" }).ToArray());
            return EngineProject.Reopen(File.ReadAllBytes(path), path);
        }

        static string[] Names(MPPFile f) => f.AllTasks.Cast<Task>().Where(t => t.UniqueID != 0).Select(t => t.Name).ToArray();

        /// <summary>The sheet's point of a row (from 0) in a column: ID 19, Name 150, Duration 256.</summary>
        static string At(int x, int row) => $"NewGanttChartScreen.gridControl@{x},{45 + 22 * row}";

        [Fact]
        public void DeleteAfterAnIndentRemovesTheSelectedTask()
        {
            var f = Run(At(150, 2), "MyDocument.indentButton", At(19, 3), "MyDocument.deleteTaskButton");

            Assert.Equal(new[] { "Alpha", "Bravo", "Charlie", "Echo" }, Names(f));
            Assert.Equal(2, EngineProject.Task(f, "Charlie").OutlineLevel);
        }

        [Fact]
        public void IndentOfASummaryTakesItsSubtasks()
        {
            var f = Run(At(19, 2), "MyDocument.indentButton", At(19, 1), "MyDocument.indentButton");

            Assert.Equal(new[] { 1, 2, 3, 1 }, new[] { "Alpha", "Bravo", "Charlie", "Delta" }.Select(n => EngineProject.Task(f, n).OutlineLevel));
            Assert.True(EngineProject.Task(f, "Bravo").Summary.Bool);
        }

        /// <summary>
        /// Go To 0 with the project summary task shown and its subtasks hidden: the summary's own row is found, no
        /// warning shows.
        /// </summary>
        [Fact]
        public void GoToFindsTheCollapsedProjectSummary()
        {
            MPPFile f = null;
            string error = TheApplication.StandardError(() => f = Run("MyDocument.projectSummaryTaskCheckbox=on", At(19, 0), "MyDocument.outlineButton",
                "OutlinePopoverVelvario.hideSubtasksButton", "MyDocument.goToButton", "GoToDialog.idTextField=0", "GoToDialog.okButton"));
            Assert.True(f.AllTasks.Cast<Task>().Single(t => t.UniqueID == 0).Collapsed);
            Assert.DoesNotContain(AppDelegate.lang.ValueForKey("kFRMGoTo_Message4").Replace("\\n", "\n"), error);
        }

        [Fact]
        public void PasteInsertsTheCopiedRowAtTheSelectedCell()
        {
            var f = Run(At(19, 0), "MyDocument.copyButton", At(150, 3), "MyDocument.pasteButton");

            Assert.Equal(new[] { "Alpha", "Bravo", "Charlie", "Alpha", "Delta", "Echo" }, Names(f));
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
            var f = Run("MyDocument.selectAllButton", "MyDocument.linkButton", At(150, 0), "MyDocument.taskinfoButton",
                "TaskInfoDialog.durationGeneral=5d", "TaskInfoDialog.okButton");

            // Five working days take at least four calendar days; Bravo follows Alpha's new finish.
            Task alpha = EngineProject.Task(f, "Alpha"), bravo = EngineProject.Task(f, "Bravo");
            Assert.True((alpha.Finish.Date - alpha.Start.Date).TotalDays >= 4);
            Assert.True(bravo.Start.Date > alpha.Finish.Date);
        }

        /// <summary>
        /// MS Project XML of one task opened, Fill Up on the blank row below it, saved as .mpp: the save's check
        /// reads the file back without walking up from the summary task, read as its own parent, for ever.
        /// </summary>
        [Fact]
        public void FillUpOnTheBlankRowOfAnXmlProjectSavesAsMpp()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            EngineProject.Add(f, "Alpha", "2d");
            string xml = Path.Combine(Path.GetTempPath(), "fillup-" + Guid.NewGuid().ToString("N") + ".xml"), mpp = Path.ChangeExtension(xml, ".mpp");
            using (var stream = File.Create(xml))
                f.Save(stream, "XML");

            var run = System.Threading.Tasks.Task.Run(() => TheApplication.Main(new StringReader(string.Join("\n", At(20, 1),
                "MyDocument.fillDownTriangle", "FillPopover.fillUpButton", "AppDelegate.saveAsMenuItem", mpp, "quit\n")), xml));
            Assert.True(run.Wait(TimeSpan.FromMinutes(2)), "the save never ended");
            Assert.Equal(new[] { "Alpha" }, Names(EngineProject.Reopen(File.ReadAllBytes(mpp), mpp)).Where(n => n != "").ToArray());
        }

        /// <summary>Task Information renames a task whose Active flag is unset, as a Project 2000-2007 file leaves it.</summary>
        [Fact]
        public void TaskInformationEditsATaskWithNoActiveFlag()
        {
            Action unset = () => EngineProject.Task(NSDocumentController.SharedDocumentController.Documents.OfType<MyDocument>().Last().mppFile, "Alpha").Active = null;
            var f = Run(unset, At(150, 0), "MyDocument.taskinfoButton", "TaskInfoDialog.nameGeneral=Design", "TaskInfoDialog.okButton");

            Assert.Equal("Design", Names(f)[0]);
        }

        /// <summary>0d typed into the Duration cell of a task 50% complete: a 0-day task, 100% complete.</summary>
        [Fact]
        public void ZeroDurationTypedOnAStartedTaskCompletesIt()
        {
            var f = Run(At(150, 0), "MyDocument.taskinfoButton", "TaskInfoDialog.percentComplete=50%", "TaskInfoDialog.okButton", At(256, 0) + "=0d");

            Task alpha = EngineProject.Task(f, "Alpha");
            Assert.Equal("0 days", alpha.Duration.ToString());
            Assert.Equal(100.0M, alpha.PercentComplete.Percent);
        }

        /// <summary>
        /// Update Tasks on every task with an actual finish typed as a date alone: each task finishes at the end of
        /// that day, as one task alone does.
        /// </summary>
        [Fact]
        public void UpdateTasksOfSeveralTasksFinishesThemAtTheEndOfTheDayTyped()
        {
            var f = Run("MyDocument.selectAllButton", "MyDocument.markOnTrackDownTriangle", "MarkOnTrackPopover.updateTasksButton",
                "UpdateTasksDialog.actualFinish=12/15/2026", "UpdateTasksDialog.btnOk");

            Assert.Equal(ValdeTra.src.util.DateUtil.AddDefaultStartOrEndTimeOfDay(f, new DateTime(2026, 12, 15), true), EngineProject.Task(f, "Alpha").ActualFinish.Date);
        }

        /// <summary>
        /// A recurring task every 2 days on workdays, ended by a date: its occurrences start every other day from
        /// the 8 AM start, not drifting by the time of day.
        /// </summary>
        [Fact]
        public void RecurringTaskEveryTwoWorkdaysUntilADateKeepsItsInterval()
        {
            var f = Run("MyDocument.insertDownTriangle", "InsertPopover.insertRecurringButton", "RecurringTaskInfo.taskNameField=Sync",
                "RecurringTaskInfo.dailyRadio", "RecurringTaskInfo.workdaysRadio", "RecurringTaskInfo.everyEditor=2",
                "RecurringTaskInfo.endByRadio", "RecurringTaskInfo.endByEditor=12/24/2026", "RecurringTaskInfo.okButton");

            Assert.Equal(new[] { 14, 16, 18, 22, 24 }, EngineProject.Task(f, "Sync").ChildTasks.Cast<Task>().Select(t => ((DateTime)t.Start).Day));
        }

        /// <summary>
        /// A task, a milestone and a summary inserted at a clicked Name cell are each taken back by one Undo (each
        /// click on another cell: a click on the focused one opens its editor, and Undo waits for the edit).
        /// </summary>
        [Fact]
        public void OneUndoTakesBackATaskMilestoneOrSummaryInsertedAtACell()
        {
            var f = Run(At(150, 2), "MyDocument.insertTaskButton", "AppDelegate.undoMenuItem", At(150, 3), "MyDocument.insertMilestoneButton",
                "AppDelegate.undoMenuItem", At(150, 2), "MyDocument.insertSummaryButton", "AppDelegate.undoMenuItem");

            Assert.Equal(new[] { "Alpha", "Bravo", "Charlie", "Delta", "Echo" }, Names(f));
            Assert.Equal(1, EngineProject.Task(f, "Charlie").OutlineLevel);
        }

        [Fact]
        public void PasteOfACutSummaryKeepsItsSubtasksInOrder()
        {
            // the view is shown afresh, so its rows lack the hidden project summary that an indent puts back
            var f = Run(At(150, 1), "MyDocument.indentButton", At(150, 2), "MyDocument.indentButton", At(150, 3), "MyDocument.indentButton",
                "MyDocument.viewGanttChartButton", At(20, 0), "MyDocument.cutButton", At(20, 1), "MyDocument.pasteButton");

            Assert.Equal(new[] { "Echo", "Alpha", "Bravo", "Charlie", "Delta" }, Names(f));
            Assert.Equal(2, EngineProject.Task(f, "Bravo").OutlineLevel);
        }

        [Fact]
        public void PasteOfACutSummaryBelowABlankRowKeepsItsSubtask()
        {
            // pasted past the last task, a blank row fills the gap; the subtask's indent gave it a parent
            var f = Run(At(150, 1), "MyDocument.indentButton", At(20, 0), "MyDocument.cutButton", At(20, 4), "MyDocument.pasteButton");

            Assert.Equal(new[] { "Charlie", "Delta", "Echo", "", "Alpha", "Bravo" }, Names(f));
            Assert.Equal(2, EngineProject.Task(f, "Bravo").OutlineLevel);
        }

        /// <summary>
        /// The untitled project: Design typed in the first row, Build in the third, the second left blank; Build indented
        /// goes under Design, the nearest task above it, and the blank row stays a blank row.
        /// </summary>
        [Fact]
        public void IndentBelowABlankRowMakesTheTaskAboveASummary()
        {
            string path = Path.Combine(Path.GetTempPath(), "blankindent-" + Guid.NewGuid().ToString("N") + ".mpp");
            TheApplication.Main(new StringReader(string.Join("\n", At(150, 0) + "=Design", At(150, 2) + "=Build", At(20, 2), "MyDocument.indentButton",
                "AppDelegate.saveAsMenuItem", path, "quit\n")));

            var f = EngineProject.Reopen(File.ReadAllBytes(path), path);
            Assert.Equal(new[] { "Design", "", "Build" }, Names(f));
            Assert.True(((Task)f.AllTasks[2]).IsNull);
            Assert.True(EngineProject.Task(f, "Design").Summary.Bool);
            Assert.Equal("Design", EngineProject.Task(f, "Build").ParentTask.Name);
        }

        /// <summary>
        /// P, A, B, a blank row and C: B indented under A, C twice under B; A indented takes B and C, past the blank
        /// row, one level down with it.
        /// </summary>
        [Fact]
        public void IndentingASummaryTakesItsSubtasksBelowABlankRow()
        {
            string path = Path.Combine(Path.GetTempPath(), "blanksummary-" + Guid.NewGuid().ToString("N") + ".mpp");
            TheApplication.Main(new StringReader(string.Join("\n", At(150, 0) + "=P", At(150, 1) + "=A", At(150, 2) + "=B", At(150, 4) + "=C",
                At(20, 2), "MyDocument.indentButton", At(20, 4), "MyDocument.indentButton", "MyDocument.indentButton",
                At(20, 1), "MyDocument.indentButton", "AppDelegate.saveAsMenuItem", path, "quit\n")));

            var f = EngineProject.Reopen(File.ReadAllBytes(path), path);
            Assert.Equal(new[] { 1, 2, 3, 4 }, new[] { "P", "A", "B", "C" }.Select(n => EngineProject.Task(f, n).OutlineLevel));
            Assert.Equal("B", EngineProject.Task(f, "C").ParentTask.Name);
        }
    }
}
