/*
 * Tests the grid's copy, cut, paste, delete and fill on small projects from EngineProject. It also
 * checks that a copied collapsed summary pastes with its subtree, and that undo still works after
 * a refused paste. A selection is a BitMatrix passed to the manager classes: Cells marks chosen
 * fields of chosen tasks, and Rows marks whole rows. In both, a task's row is its position in
 * v.AllTasks. Names reads back the real task names after each step. In the first test each step
 * works on the result of the one before, so the order of steps matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra;
using ValdeTra.Mpp;
using ValdeTra.support.CopyPasteCutDelete;
using ValdeTra.support.Fill;
using Xunit;

namespace Velvario.Tests.Engine033
{
    /// <summary>The grid's copy, cut, paste, delete and fill, made as GridControl makes them on a cell selection.</summary>
    public class GridEditJobTests
    {
        /// <summary>
        /// FindIndex gives -1 when the view's table has no column with that FieldType, so Cells
        /// needs a table that holds every field it is asked for.
        /// </summary>
        static int Col(ViewData v, int field) =>
            v.Table.Columns.Cast<Column>().ToList().FindIndex(c => c.FieldType == field);

        static BitMatrix Cells(ViewData v, IEnumerable<Task> rows, params int[] fields)
        {
            // The matrix has one row more than the view has tasks and one column per table column.
            var m = new BitMatrix(v.AllTasks.Count + 1, v.Table.Columns.Count);
            // When rows is empty, no cell is set; the refused-paste test relies on this.
            foreach (var t in rows)
                foreach (var field in fields) m.Set(v.AllTasks.IndexOf(t), Col(v, field), true);
            return m;
        }

        static BitMatrix Rows(ViewData v, params Task[] rows)
        {
            var m = new BitMatrix(v.AllTasks.Count + 1, v.Table.Columns.Count);
            foreach (var t in rows) m.SetRow(v.AllTasks.IndexOf(t), true);
            return m;
        }

        /// <summary>
        /// Skips the task with UniqueID 0 and null rows, so only real tasks are compared, in list
        /// order.
        /// </summary>
        static string[] Names(MPPFile f) =>
            f.AllTasks.Cast<Task>().Where(t => t.UniqueID != 0 && !t.IsNull).Select(t => t.Name).ToArray();

        [Fact]
        public void CopyPasteCutDeleteAndFillASelection()
        {
            var f = EngineProject.Create(new DateTime(2024, 3, 4, 8, 0, 0));
            AnalysisJobTests.GiveEntryTable(f);
            var v = f.ActiveViewData;
            var a = EngineProject.Add(f, "A", "3d");
            var b = EngineProject.Add(f, "B", "2d");
            var c = EngineProject.Add(f, "C", "1d");

            // Copying A's name and duration cells gives one tab-separated line that ends with a
            // newline.
            var copied = CopyPasteManager.ClipboardDataForSelection(v, Cells(v, new[] { a }, Column.TASK_NAME, Column.TASK_DURATION));
            Assert.Equal("A\t3 days" + Environment.NewLine, copied.UnicodeText);
            // Pasting over C's name and duration cells turns C into a copy of A. It is three days
            // from Monday 8:00, so it finishes Wednesday 17:00.
            CopyPasteManager.Paste(copied, v, Cells(v, new[] { c }, Column.TASK_NAME, Column.TASK_DURATION));
            Assert.Equal(new[] { "A", "B", "A" }, Names(f));
            Assert.Equal(new DateTime(2024, 3, 6, 17, 0, 0), c.Finish);

            // Filling down B's two-day duration into C moves C's finish back to Tuesday 17:00.
            FillManager.FillForSelection(v, new List<object> { b }, new List<object> { c }, new List<int> { Column.TASK_DURATION }, FillType.Down);
            Assert.Equal(new DateTime(2024, 3, 5, 17, 0, 0), c.Finish);

            // Cutting B's whole row removes it from the project and returns the data that is
            // pasted next.
            var cut = CutManager.CutSelection(v, Rows(v, b));
            Assert.Equal(new[] { "A", "A" }, Names(f));
            // A whole-row cut pasted on A's name cell is inserted as a new row above A and leaves
            // A in place, giving B, A, A.
            CopyPasteManager.Paste(cut, v, Cells(v, new[] { a }, Column.TASK_NAME));
            Assert.Equal(new[] { "B", "A", "A" }, Names(f));

            // Deletes C, the third row and the second "A", by its row.
            DeleteManager.DeteleForSelection(v, Rows(v, c));
            Assert.Equal(new[] { "B", "A" }, Names(f));
        }

        /// <summary>
        /// A collapsed summary copied as GridControl copies a row in HPP mode pastes with its subtree
        /// in outline order: a subtask's own subtask stays under it.
        /// </summary>
        [Fact]
        public void CopiedCollapsedSummaryPastesItsSubtreeInOutlineOrder()
        {
            var f = EngineProject.Create(new DateTime(2024, 3, 4, 8, 0, 0));
            var v = f.ActiveViewData;
            var s = EngineProject.Add(f, "S", "1d");
            var a = EngineProject.Add(f, "A", "1d");
            var a1 = EngineProject.Add(f, "A1", "1d");
            var b = EngineProject.Add(f, "B", "1d");
            // The first indent puts A, A1 and B under S; the second puts A1 under A, giving three
            // outline levels.
            Assert.True(v.IndentTasks(new List<Task> { a, a1, b }));
            Assert.True(v.IndentTasks(new List<Task> { a1 }));
            s.Collapsed = true;

            // S is collapsed, so its subtasks are not visible rows, yet copying S's visible row
            // still carries all three of them.
            v.CopyTask(v.GetVisibleTasks().IndexOf(s));
            v.PasteTask(v.GetVisibleTasks().Count);
            // The paste goes at the end of the visible list, so the four original tasks come first
            // and are skipped.
            var pasted = f.AllTasks.Cast<Task>().Where(t => t.UniqueID != 0 && !t.IsNull).Skip(4).ToList();
            Assert.Equal(new[] { "S", "A", "A1", "B" }, pasted.Select(t => t.Name));
            Assert.Equal("A", pasted[2].ParentTask.Name);
            Assert.Equal("S", pasted[3].ParentTask.Name);
        }

        /// <summary>A paste refused for want of a selected cell leaves undo recording: the next edit undoes on its own.</summary>
        [Fact]
        public void PasteWithNoSelectedCellLeavesUndoRecording()
        {
            var f = EngineProject.Create(new DateTime(2024, 3, 4, 8, 0, 0));
            AnalysisJobTests.GiveEntryTable(f);
            var v = f.ActiveViewData;
            var a = EngineProject.Add(f, "A", "3d");

            var copied = CopyPasteManager.ClipboardDataForSelection(v, Cells(v, new[] { a }, Column.TASK_NAME));
            // An empty selection has no target cell, so Paste throws SelectionException.
            Assert.Throws<SelectionException>(() => CopyPasteManager.Paste(copied, v, Cells(v, new Task[0], Column.TASK_NAME)));
            a.SetField(Column.TASK_NAME, "B");
            a.SetField(Column.TASK_NAME, "C");
            // Only the last name edit is undone. The two edits stayed separate undo steps after
            // the refused paste.
            f.undoManager.Undo();
            Assert.Equal(new[] { "B" }, Names(f));
        }
    }
}
