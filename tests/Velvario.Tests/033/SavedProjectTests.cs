using System;
using System.IO;
using System.Linq;
using ValdeTra.Mpp;
using ValdeTra.src.schedule.MultipleBaselines;
using Xunit;

namespace Velvario.Tests.Engine033
{
    public class SavedProjectTests
    {
        static readonly DateTime Monday = new DateTime(2024, 3, 4, 8, 0, 0);

        static MPPFile SaveAndOpen(MPPFile f)
        {
            var ms = new MemoryStream();
            f.Save(ms, "MPP");
            // as the application opens a file: read, then scheduled
            var g = EngineProject.Reopen(ms.ToArray(), "plan.mpp");
            g.Import(true);
            return g;
        }

        [Fact]
        public void ASavedProjectOpensOnItsOwnDates()
        {
            var f = EngineProject.Create(Monday);
            var a = EngineProject.Add(f, "A", "3d");
            var b = EngineProject.Add(f, "B", "2d");
            EngineProject.Link(b, a.VisibleID.ToString());

            var g = SaveAndOpen(f);
            Assert.Equal(Monday.Date, g.ProjectHeader.StartDate.Date);
            Assert.Equal(Monday, EngineProject.Task(g, "A").Start.Date);
            Assert.Equal(new DateTime(2024, 3, 8, 17, 0, 0), EngineProject.Task(g, "B").Finish.Date);
        }

        /// <summary>
        /// Notes, baseline 5, a leveling delay, a split, the Gantt chart's bar styles, critical path,
        /// progress lines and timescale, and the view shown come back from the saved file.
        /// </summary>
        [Fact]
        public void ASaveKeepsNotesBaselinesLevelingSplitsViewsAndTheActiveView()
        {
            var f = EngineProject.Create(Monday);
            var a = EngineProject.Add(f, "A", "3d");
            var b = EngineProject.Add(f, "B", "2d");
            var c = EngineProject.Add(f, "C", "4d");
            a.SetField(Column.TASK_NOTES, "Pour the slab");
            f.MergeResources = true;
            f.AllResourcesMerged = new System.Collections.Generic.Dictionary<string, Resource>();
            f.ActiveViewData.InsertResources(0, 1)[0].SetField(Column.RESOURCE_NAME, "Bob");
            a.SetField(Column.TASK_RESOURCE_NAMES, "Bob");
            b.SetField(Column.TASK_RESOURCE_NAMES, "Bob");
            Assert.True(f.LevelProject(new LevelingOptions(f)).Success);
            Assert.True(c.SplitAt(new DateTime(2024, 3, 6, 8, 0, 0), TimeSpan.FromDays(1)));
            BaselineHandler.SetParentProjectBaselineBasedOnModel(new SetBaselineModel { SetBaseline = true, BaselineFieldCategory = BaselineFieldsCategory.Baseline5, ForEntireProject = true }, f);
            var gantt = f.Views[f.Lang.ValueForKey("kView_Gantt_Chart")];
            ((BarStyleGanttChart)gantt.BarStyles[0]).Middle_Color = 0x336699;
            gantt.ToggleCriticalPath();
            gantt.ProgressLines = new ProgressLines(f);
            gantt.ProgressLines.ProgressLinesAlwaysDisplayCurrent.Status = true;
            gantt.Timescale.MiddleTier.Units = UnitsTypes.Months;
            f.ActiveViewData = f.Views[f.Lang.ValueForKey("kView_Task_Sheet")];

            var g = SaveAndOpen(f);
            Task a2 = EngineProject.Task(g, "A"), b2 = EngineProject.Task(g, "B"), c2 = EngineProject.Task(g, "C");
            Assert.Equal("Pour the slab", a2.Notes);
            Assert.Equal(a.Baseline5Start.Date, a2.Baseline5Start.Date);
            Assert.Equal(b.Baseline5Finish.Date, b2.Baseline5Finish.Date);
            Assert.Equal("3 edays", b2.LevelingDelay.ToString());
            Assert.Equal(b.Start.Date, b2.Start.Date);
            Assert.Equal(2, c2.GetSplitsArray().Count);
            Assert.Equal(c.Finish.Date, c2.Finish.Date);
            var gantt2 = g.Views[g.Lang.ValueForKey("kView_Gantt_Chart")];
            Assert.Equal(0x336699, ((BarStyleGanttChart)gantt2.BarStyles[0]).Middle_Color);
            Assert.Equal("Critical Path", ((BarStyleGanttChart)gantt2.BarStyles[gantt2.BarStyles.Count - 1]).Style_Name);
            Assert.True(gantt2.ProgressLines.ProgressLinesAlwaysDisplayCurrent.Status);
            Assert.Equal(UnitsTypes.Months, gantt2.Timescale.MiddleTier.Units);
            Assert.Equal(g.Lang.ValueForKey("kView_Task_Sheet"), g.DefaultViewName);
        }

        /// <summary>
        /// A new project's view shows the template's Milestones filter and Critical group: the
        /// milestone only, under its group row.
        /// </summary>
        [Fact]
        public void AStandardFilterAndGroupAppliedToAProject()
        {
            var f = EngineProject.Create(Monday);
            EngineProject.Add(f, "A", "3d");
            EngineProject.Add(f, "M", "0d");
            var view = f.Views[f.Lang.ValueForKey("kView_Task_Sheet")];
            view.Filter = f.Filters.Cast<Filter>().Single(x => x.Name == f.Lang.ValueForKey("kFilter_Milestones"));
            view.Group = f.Groups.Cast<Group>().Single(x => x.Name == f.Lang.ValueForKey("kGroup_Critical"));
            view.Fill(f, view.Name);

            var rows = view.m_allTasksViewsSortFilter.Cast<Task>().ToArray();
            Assert.Equal(2, rows.Length);
            Assert.True(rows[0].UniqueID < 0);
            Assert.Equal("M", rows[1].Name);
        }

        /// <summary>An outline code typed on a task (the field risk management keeps a risk in) is kept.</summary>
        [Fact]
        public void ASaveKeepsAnOutlineCode()
        {
            var f = EngineProject.Create(Monday);
            EngineProject.Add(f, "A", "2d").SetField(Column.TASK_OUTLINE_CODE1, "High");

            Assert.Equal("High", EngineProject.Task(SaveAndOpen(f), "A").OutlineCode1);
        }

        /// <summary>
        /// A file opened takes the filters of the global template it lacks (a Microsoft Project file
        /// carries only those it used), as the filter lists offer them.
        /// </summary>
        [Fact]
        public void AFileOpenedTakesTheGlobalFiltersItLacks()
        {
            var f = EngineProject.Create(Monday);
            var keyDates = (Filter)f.Global.Filters.Cast<Filter>().Single(x => x.Name == f.Lang.ValueForKey("kFilter_Milestones")).Clone();
            keyDates.Name = "Key dates";
            f.Global.Filters.Add(keyDates);
            var ms = new MemoryStream();
            f.Save(ms, "MPP");

            var g = new MPPFile(new MemoryStream(ms.ToArray()), "plan.mpp", f.Lang, false, f.Global);
            Assert.Contains(g.Filters.Cast<Filter>(), x => x.Name == "Key dates");
        }

        /// <summary>
        /// With merging on, a name and rate typed on the resource sheet's new row are the saved
        /// resource's, the one a task assigned by that name gets.
        /// </summary>
        [Fact]
        public void AMergedResourceKeepsTheNameAndRateTypedOnTheSheet()
        {
            var f = EngineProject.Create(Monday);
            var a = EngineProject.Add(f, "A", "2d");
            f.MergeResources = true;
            f.AllResourcesMerged = new System.Collections.Generic.Dictionary<string, Resource>();
            var bob = f.ActiveViewData.InsertResources(0, 1)[0];
            bob.SetField(Column.RESOURCE_NAME, "Bob");
            bob.SetField(Column.RESOURCE_STANDARD_RATE, "50");
            a.SetField(Column.TASK_RESOURCE_NAMES, "Bob");

            var g = SaveAndOpen(f);
            Assert.Equal(new[] { "Bob" }, g.AllResources.Cast<Resource>().Select(r => r.Name));
            Assert.Equal(800m, EngineProject.Task(g, "A").Cost.Cost);
        }

        /// <summary>Opened with merging on, a resource assigned beyond its max units is overallocated.</summary>
        [Fact]
        public void AnOpenedResourceAssignedBeyondItsMaxUnitsIsOverallocated()
        {
            var f = EngineProject.Create(Monday);
            EngineProject.AddResource(f, "Bob").SetField(Column.RESOURCE_MAX_UNITS, "50%");
            EngineProject.Add(f, "A", "3d").SetField(Column.TASK_RESOURCE_NAMES, "Bob");
            var ms = new MemoryStream();
            f.Save(ms, "MPP");
            // as the application opens a file with merging on: read, merged, then scheduled
            var g = EngineProject.Reopen(ms.ToArray(), "plan.mpp");
            g.MergeResources = true;
            g.AllResourcesMerged = new System.Collections.Generic.Dictionary<string, Resource>();
            g.MergeAllResources(g.AllResources);
            g.Import(true);
            Assert.True(g.AllResourcesMerged["Bob"].Overallocated.Bool);
        }

        /// <summary>A new project starts today at the default start time, and keeps it saved.</summary>
        [Fact]
        public void ANewProjectStartsTodayAtTheDefaultStartTime()
        {
            var g = SaveAndOpen(EngineProject.Create());
            Assert.Equal(DateTime.Today.AddHours(8), g.ProjectHeader.StartDate);
        }

        [Fact]
        public void ASaveKeepsTheAutoFilterOn()
        {
            var f = EngineProject.Create(Monday);
            EngineProject.Add(f, "A", "3d");
            EngineProject.Add(f, "B", "2d");
            // as the AutoFilter button and the Name column's list with only A checked do
            f.AutoFilterActive = true;
            f.ActiveViewData.AutoFilter.TreeFilterInstance.ModifyFilter(Column.TASK_NAME, new System.Collections.Generic.List<object> { "A" });

            Assert.True(SaveAndOpen(f).AutoFilterActive);
        }

        /// <summary>
        /// A second save leaves the project with as many calendar listeners as the first did: the
        /// standard week a save builds to compare each calendar against is let go.
        /// </summary>
        [Fact]
        public void ASecondSaveLeavesNoMoreCalendarListeners()
        {
            var f = EngineProject.Create(Monday);
            f.Save(new MemoryStream(), "MPP");
            int listeners = f.OnInvalidateCalendarsCache.GetInvocationList().Length;
            f.Save(new MemoryStream(), "MPP");
            Assert.Equal(listeners, f.OnInvalidateCalendarsCache.GetInvocationList().Length);
        }
    }
}
