using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ValdeTra.Mpp;
using Xunit;

namespace Velvario.Tests.Engine033
{
    public class TaskEditingTests
    {
        static readonly DateTime Monday = new DateTime(2024, 3, 4, 8, 0, 0);

        [Fact]
        public void InsertIndentLinkOutdentUnlink()
        {
            var f = EngineProject.Create(Monday);
            var view = f.ActiveViewData;
            var a = EngineProject.Add(f, "A", "3d");
            var b = EngineProject.Add(f, "B", "2d");
            var c = EngineProject.Add(f, "C", "1d");
            var x = view.InsertTask(1, (Guid?)null);
            x.SetField(Column.TASK_NAME, "X");
            Assert.Equal(new[] { "A", "X", "B", "C" }, view.GetVisibleTasks().Select(t => t.Name));
            Assert.Equal(new[] { 1, 2, 3, 4 }, new[] { a, x, b, c }.Select(t => t.ID));

            // Indent B and C under X, as the ribbon's Indent does with the selected rows.
            x.SetField(Column.TASK_DURATION, "5d");
            Assert.True(view.IndentTasks(new List<Task> { b, c }));
            Assert.True(x.Summary.Bool);
            Assert.Equal(new[] { 2, 2 }, new[] { b.OutlineLevel, c.OutlineLevel });
            Assert.Same(x, b.ParentTask);
            Assert.Equal(Monday.AddDays(1).AddHours(9), x.Finish.Date);

            // Link B -> C, as GridControl.LinkTasks chains the selection; the summary follows.
            c.SetField(Column.TASK_PREDECESSORS, b.VisibleID.ToString(), true);
            Assert.Equal(b.VisibleID.ToString(), c.Predecessors.ToString());
            Assert.Equal(new DateTime(2024, 3, 6, 8, 0, 0), c.Start.Date);
            Assert.Equal(new DateTime(2024, 3, 6, 17, 0, 0), x.Finish.Date);

            // Outdent C: it leaves X, which now ends with B; the link stays.
            Assert.True(view.OutdentTasks(new List<Task> { c }));
            Assert.Equal(1, c.OutlineLevel);
            Assert.NotSame(x, c.ParentTask);
            Assert.Equal(new DateTime(2024, 3, 5, 17, 0, 0), x.Finish.Date);
            Assert.Equal(new DateTime(2024, 3, 6, 8, 0, 0), c.Start.Date);

            // Unlink B and C, as GridControl.UnlinkTasks removes the links among the selection.
            var preds = new MPPRelationList(f, c.Predecessors.ToString());
            Assert.Equal(1, preds.RemoveIf(rel => rel.RelTask == b));
            c.SetField(Column.TASK_PREDECESSORS, preds.ToString(), true);
            Assert.Equal("", c.Predecessors.ToString());
            Assert.Equal(0, b.Successors.Count);
            Assert.Equal(Monday, c.Start.Date);
        }

        /// <summary>A negative fixed cost typed as the sheet shows it, in brackets, is kept.</summary>
        [Fact]
        public void ANegativeFixedCostTypedAsTheSheetShowsItIsKept()
        {
            var a = EngineProject.Add(EngineProject.Create(Monday), "A", "1d");
            a.SetField(Column.TASK_FIXED_COST, "($50.00)");
            Assert.Equal(-50m, a.FixedCost.Cost);
        }

        /// <summary>
        /// The 2000-2007 readers leave a task's Active unset, which counts as active: a task typed in
        /// under such a parent (the project's summary) is active too.
        /// </summary>
        [Fact]
        public void TaskAddedUnderAParentWithNoActiveValueIsActive()
        {
            var f = EngineProject.Create(Monday);
            f.ProjectTask.Active = null;
            Assert.True(EngineProject.Add(f, "A", "1d").IsActive);
        }

        /// <summary>
        /// A task read with its resource and made a summary by indenting a later task under it keeps
        /// the assignment through a save as .mpp: the summary's assignment follows the summary's dates.
        /// </summary>
        [Fact]
        public void ReadAssignmentOfATaskMadeSummaryIsSaved()
        {
            var f = EngineProject.Create(Monday);
            var a = EngineProject.Add(f, "A", "2d");
            EngineProject.Add(f, "X", "1d");
            EngineProject.Link(EngineProject.Add(f, "B", "1d"), a.VisibleID.ToString());
            EngineProject.AddResource(f, "Bob");
            EngineProject.Task(f, "X").SetField(Column.TASK_RESOURCE_NAMES, "Bob");
            var g = EngineProject.Reopen(File.ReadAllBytes(EngineProject.Save(f, "read")), "read.mpp");
            g.ActiveViewData = g.Views[g.Lang.ValueForKey("kView_Gantt_Chart")];

            Assert.True(g.ActiveViewData.IndentTasks(new List<Task> { EngineProject.Task(g, "B") }));
            var x = EngineProject.Task(EngineProject.Reopen(File.ReadAllBytes(EngineProject.Save(g, "summary")), "summary.mpp"), "X");
            Assert.True(x.Summary.Bool);
            Assert.Equal("Bob", x.ResourceAssignments.Cast<ResourceAssignment>().Single().Resource.Name);
        }

        /// <summary>Work typed in years is that many working months of work, and the task lasts them.</summary>
        [Fact]
        public void WorkTypedInYearsKeepsItsAmount()
        {
            var f = EngineProject.Build();
            var a = EngineProject.Task(f, "A");
            a.SetField(Column.TASK_WORK, "1yr");
            Assert.Equal(12 * 20 * 8.0, a.Work.Span().TotalHours);
            Assert.Equal("240 days", a.Duration.ToString());
        }

        /// <summary>
        /// A task dragged below a collapsed summary whose first subtask has subtasks of its own lands
        /// after the whole hidden subtree, not inside it.
        /// </summary>
        [Fact]
        public void TaskMovedBelowACollapsedSummaryLandsAfterItsSubtree()
        {
            var f = EngineProject.Create(Monday);
            var view = f.ActiveViewData;
            EngineProject.Add(f, "X", "1d");
            var s = EngineProject.Add(f, "S", "1d");
            var a = EngineProject.Add(f, "A", "1d");
            var a1 = EngineProject.Add(f, "A1", "1d");
            var b = EngineProject.Add(f, "B", "1d");
            Assert.True(view.IndentTasks(new List<Task> { a, a1, b }));
            Assert.True(view.IndentTasks(new List<Task> { a1 }));
            s.Collapsed = true;
            var visible = view.GetVisibleTasks();
            view.MoveTask(visible.FindIndex(t => t.Name == "X"), visible.FindIndex(t => t.Name == "S"));
            Assert.Equal(new[] { "S", "A", "A1", "B", "X" }, f.AllTasks.Cast<Task>().Where(t => t.UniqueID != 0 && !t.IsNull).Select(t => t.Name));
            Assert.Equal(1, EngineProject.Task(f, "X").OutlineLevel);
        }

        /// <summary>Clearing an actual start typed in the Tracking table keeps a manual task's start and clears the project's.</summary>
        [Fact]
        public void ClearingAnActualStartKeepsTheStart()
        {
            var f = EngineProject.Create(Monday);
            var a = EngineProject.Add(f, "A", "3d");
            a.TaskMode = new MPPTaskMode(f, MPPTaskModeEnum.MANUALLY_SCHEDULED);
            a.SetField(Column.TASK_ACTUAL_START, "3/5/2024");
            a.SetField(Column.TASK_ACTUAL_START, "NA");
            Assert.Equal((DateTime.MinValue, DateTime.MinValue), (a.ActualStart.Date, ((Task)f.AllTasks[0]).ActualStart.Date));
            Assert.Equal(Monday.AddDays(1), a.Start.Date);
        }

        /// <summary>The user date format shows its own slash in a region whose dates use dots.</summary>
        [Fact]
        public void UserDateFormatKeepsItsSlash()
        {
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal("3/4/2024", new OptionsViewDate(EngineProject.Lang, true).GetDate(Monday, 1, null));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
