/*
 * Tests leveling and clearing it, a view's filter, sort, group and AutoFilter, grouping by outline
 * number, and comparing two projects. Each test builds a project from Monday 8:00 with
 * EngineProject. The view tests give the view's lists values directly and then call filter, sort
 * and group in the order the view engine uses. Reopen turns one saved stream into independent
 * projects, so the comparison can change one copy and leave the other as it was.
 */
using System;
using System.IO;
using System.Linq;
using ValdeTra.Mpp;
using Xunit;

namespace Velvario.Tests.Engine033
{
    public class ProjectJobTests
    {
        static readonly DateTime Monday = new DateTime(2024, 3, 4, 8, 0, 0);

        static MPPFile Reopen(MemoryStream saved, string name)
        {
            // ToArray copies the saved bytes, so each reopened project reads its own stream and
            // the saved stream can be reopened again.
            var f = new MPPFile(new MemoryStream(saved.ToArray()), name, EngineProject.Lang, false, null);
            // The view is looked up by its localized name.
            f.ActiveViewData = f.Views[f.Lang.ValueForKey("kView_Gantt_Chart")];
            return f;
        }

        [Fact]
        public void LevelAnOverallocatedResourceAndClearTheLeveling()
        {
            var f = EngineProject.Create(Monday);
            var a = EngineProject.Add(f, "A", "3d");
            var b = EngineProject.Add(f, "B", "2d");
            // leveling works on the merged (public) resources, as the application's files keep them
            f.MergeResources = true;
            // The merged-resource dictionary is created empty before Bob is inserted.
            f.AllResourcesMerged = new System.Collections.Generic.Dictionary<string, Resource>();
            var bob = f.ActiveViewData.InsertResources(0, 1)[0];
            bob.SetField(Column.RESOURCE_NAME, "Bob");
            a.SetField(Column.TASK_RESOURCE_NAMES, "Bob");
            b.SetField(Column.TASK_RESOURCE_NAMES, "Bob");
            Assert.Equal("Bob", ((ResourceAssignment)b.ResourceAssignments[0]).Resource.Name);
            f.CalculateProject();
            // Before leveling, both of Bob's tasks start Monday and overlap.
            Assert.Equal(Monday, b.Start);

            var result = f.LevelProject(new LevelingOptions(f));
            Assert.True(result.Success);
            Assert.False(result.Empty);
            Assert.Equal(Monday, a.Start);
            // Leveling delays B until A is done: A runs Monday to Wednesday, so B takes Thursday
            // 8:00 to Friday 17:00.
            Assert.Equal(new DateTime(2024, 3, 7, 8, 0, 0), b.Start);
            Assert.Equal(new DateTime(2024, 3, 8, 17, 0, 0), b.Finish);

            // Clearing the leveling puts B back on Monday with its two days, finishing Tuesday
            // 17:00.
            f.LevelClear(new LevelingOptions(f));
            Assert.Equal(Monday, b.Start);
            Assert.Equal(new DateTime(2024, 3, 5, 17, 0, 0), b.Finish);
        }

        [Fact]
        public void FilterSortAndGroupAView()
        {
            var f = EngineProject.Create(Monday);
            var v = f.ActiveViewData;
            foreach (var (name, text1) in new[] { ("Alpha", "x"), ("Beta", "y"), ("Bravo", "x"), ("Bison", "y") })
                EngineProject.Add(f, name, "1d").SetField(Column.TASK_TEXT1, text1);
            // a filter, a group and a sort as the Filter, Group and Sort dialogs define them
            var filter = new Filter { Name = "B tasks", Type = ClassType.TASK, Rows = new ValdeTra.Support.Collections.ArrayList() };
            var row = new Filter.Row { FieldID = Column.TASK_NAME, Test = Filter.TestTypes.EQUALS };
            // With the value "B*", the EQUALS test keeps Beta, Bravo and Bison and drops Alpha.
            row.Values.Add(new FilterValue { ValueType = FilterValue.ValueTypes.VALUE, DataType = FilterValue.DataTypes.STRING, Value = "B*" });
            filter.Rows.Add(row);
            var group = new Group { Name = "By Text1", Type = ClassType.TASK, ShowSummaryTasks = true, Rows = new ValdeTra.Support.Collections.ArrayList() };
            group.Rows.Add(new Group.GroupBy { FieldName = Column.TASK_TEXT1, Order = true, Interval = new Group.GroupInterval { GroupOn = Group.GroupOn.GroupOnEachValue, Interval = 0, StartAt = 0 } });
            v.FilterName = filter.Name;
            v.Filter = filter;
            v.Group = group;
            v.Sort_Criteria_1 = Column.TASK_NAME;
            v.Sort_Criteria_1_Ascending = false;

            // as the view engine fills a task view: filter, sort, group
            v.AllTasks = new ValdeTra.Support.Collections.ArrayList(f.AllTasks.Cast<Task>().Where(t => t.UniqueID != 0).ToList());
            // The filter and sort change this separate clone, not AllTasks.
            v.m_allTasksViewsSortFilter = (ValdeTra.Support.Collections.ArrayList)v.AllTasks.Clone();
            v.FilterAllTasks();
            v.SortAllTasks();
            // Filtering runs first and the descending name sort second, which gives Bravo, Bison,
            // Beta.
            Assert.Equal(new[] { "Bravo", "Bison", "Beta" }, v.m_allTasksViewsSortFilter.Cast<Task>().Select(t => t.Name));
            var grouped = v.Group.GroupList(v.m_allTasksViewsSortFilter, f, v.Name);
            // Grouping by Text1 ascending inserts a group row before each value's tasks and keeps
            // the sort order within each group.
            Assert.Equal(new[] { "Text1: x", "Bravo", "Text1: y", "Bison", "Beta" }, grouped.Cast<Task>().Select(t => t.Name));

            // the Text1 column's AutoFilter set to "y"
            var y = new AutoFilterListItemValueTag(Column.TASK_TEXT1, ClassType.TASK, null, AutoFilter.FilterType.FilterTypesEnum.EQUALS, "y", AutoFilter.AndOrEnum.DEFAULT, AutoFilter.FilterType.FilterTypesEnum.NONE, null);
            v.AutoFilter.AddColumn(Column.TASK_TEXT1, new ColumnAutoFilter(f, y, Column.TASK_TEXT1, ClassType.TASK, v.ScreenType));
            // The AutoFilter works on the filtered and sorted list, so Text1 = "y" keeps Bison and
            // Beta in their sorted order.
            Assert.Equal(new[] { "Bison", "Beta" }, v.AutoFilter.AutoFilterList(v.m_allTasksViewsSortFilter, v.Name).Cast<Task>().Select(t => t.Name));
        }

        [Fact]
        public void GroupingByOutlineNumberIndentsEachSummaryRowByItsOwnLevel()
        {
            var f = EngineProject.Create(Monday);
            var v = f.ActiveViewData;
            EngineProject.Add(f, "S", "1d");
            var c = EngineProject.Add(f, "C", "1d");
            var d = EngineProject.Add(f, "D", "1d");
            v.IndentTasks(new System.Collections.Generic.List<Task> { c, d });
            // S holds C, and C holds D, giving outline numbers 1, 1.1 and 1.1.1.
            v.IndentTasks(new System.Collections.Generic.List<Task> { d });
            var group = new Group { Name = "By Outline Number", Type = ClassType.TASK, ShowSummaryTasks = true, Rows = new ValdeTra.Support.Collections.ArrayList() };
            group.Rows.Add(new Group.GroupBy { FieldName = Column.TASK_OUTLINE_NUMBER, Order = true, Interval = new Group.GroupInterval { GroupOn = Group.GroupOn.GroupOnEachValue, Interval = 0, StartAt = 0 } });

            var grouped = group.GroupList(new ValdeTra.Support.Collections.ArrayList(f.AllTasks.Cast<Task>().Where(t => t.UniqueID != 0).ToList()), f, v.Name);
            // Group rows are named by outline number and task name and sit at the level of that
            // task, while D, which has no subtasks, is listed as itself at level 3.
            Assert.Equal(new[] { "1 S@1", "1.1 C@2", "D@3" }, grouped.Cast<Task>().Select(t => t.Name + "@" + t.OutlineLevel));
        }

        [Fact]
        public void CompareTwoProjects()
        {
            var f = EngineProject.Create(Monday);
            EngineProject.Add(f, "A", "3d");
            EngineProject.Add(f, "B", "2d");
            var saved = new MemoryStream();
            f.Save(saved, "MPP");
            // Both projects come from the same saved bytes; only current is changed below.
            var current = Reopen(saved, "current.mpp");
            var previous = Reopen(saved, "previous.mpp");
            var lang = current.Lang;
            // the Task Sheet view the merged list is shown in
            var sheet = current.Views[lang.ValueForKey("kView_Task_Sheet")];

            Task Named(string name) => current.AllTasks.Cast<Task>().Single(t => t.Name == name);
            Named("B").SetField(Column.TASK_NAME, "B2");
            // B2 is linked after A through A's ID in current.
            EngineProject.Link(Named("B2"), Named("A").ID.ToString());
            EngineProject.Add(current, "C", "1d");

            // Comparing against the Entry table writes the results into the Task Sheet view's task
            // list, read below.
            current.Compare(previous, lang.ValueForKey("kTable_Entry"));

            var rows = sheet.AllTasks.Cast<Task>().ToList();
            Assert.Equal(new[] { "A", "B2", "C" }, rows.Select(t => t.Name));
            // The merged list numbers its rows 1 to 3 in order.
            Assert.Equal(new[] { 1, 2, 3 }, rows.Select(t => t.VisibleID));
            Assert.Equal("", rows[0].Text30);
            // Text30 holds each row's status: empty for an unchanged task, the difference text
            // followed by the old name for a renamed one, and the current-only text with the
            // project name for a task that exists only in current.
            Assert.Equal(lang.ValueForKey("kCompare_Project_Diff") + "B", rows[1].Text30);
            Assert.Equal(lang.ValueForKey("kCompare_Project_Current").Replace("%1", current.Project), rows[2].Text30);
            // the Entry table's predecessors: this project's, the other's, and whether they differ
            Assert.Equal(new[] { "", "1", "" }, rows.Select(t => t.Text13));
            // Only B2 has a predecessor in current, and neither project has one in previous, so
            // the compare marks B2 as different, A as equal, and leaves C blank.
            Assert.Equal(new[] { "", "", "" }, rows.Select(t => t.Text14));
            Assert.Equal(new[] { lang.ValueForKey("kCompare_Value_Equal"), lang.ValueForKey("kCompare_Value_Diff"), "" }, rows.Select(t => t.Text15));
        }
    }
}
