using System;
using System.Linq;
using AlveTra;
using AlveTra.Gantt_Chart;
using AlveTra.GridControl;
using AlveTra.PseudoDrawing;
using AlveTra.Screens;
using Velvario.HPV_Solo.Screens.Calendar;
using Velvario.HPV_Solo.Screens.Network_Diagram;
using Velvario.HPV_Solo.Screens.Resource_Usage;
using Velvario.HPV_Solo.Screens.Task_Usage;
using Velvario.HPV_Solo.Screens.Team_Planner;
using Velvario.HPV_Solo.src.Screens.Task_Board;
using ValdeTra.Mpp;
using Xunit;

namespace Velvario.Tests
{
    [Collection("AlveTra.Global")]
    public class ScreensTests
    {
        /// <summary>As NewGanttChartScreen.Fill, then NewGanttView and NewTimeScaleGantt paint.</summary>
        static SGanttChart FillGantt(MPPFile f)
        {
            RecordingGraphics.SetUp();
            var s = new SGanttChart();
            RecordingGraphics.Show(f, s);
            s.gridControl.Size = new Size(400, 300);
            s.ganttControl.Size = new Size(400, 300);
            s.View = RecordingGraphics.View(f, "kView_Gantt_Chart", ScreenTypes.GANTT_CHART, "Entry", false);
            s.View.MinRowHeight = 22;
            s.Fill(f, EngineProject.Lang.ValueForKey("kView_Gantt_Chart"));
            s.ActionsAfterActivated();
            return s;
        }

        /// <summary>
        /// The Gantt screen fills its grid with one row per task and its timescale header with
        /// the project's dates, and paints (as NewGanttView does) one bar per task with the
        /// template's bar styles, each running from its start to its finish on the timescale.
        /// </summary>
        [Fact]
        public void GanttFillsOneRowPerTaskUnderTheProjectsTimescale()
        {
            var f = EngineProject.Build();
            var s = FillGantt(f);
            var header = new RecordingGraphics(800, 40);
            s.ganttControl.mHeader.Draw(header, true);
            var chart = new RecordingGraphics(400, 300);
            var gantt = s.ganttControl.gantt;
            s.ganttControl.panelTasks.Size = new Size(400, 300);
            gantt.Draw(chart, 300);

            Task a = EngineProject.Task(f, "A"), b = EngineProject.Task(f, "B");
            Assert.Equal(new object[] { a, b }, s.gridControl.TRows.Cast<TRow>().Select(r => r.Tag));
            Assert.Equal(new DateTime(2026, 12, 14), gantt.mDate);
            Assert.Contains(header.Strings, x => x.Text.Contains("14"));

            var ts = s.View.Timescale;
            float step = GanttUnit.GetStep(ts, f.DatePattern, ts.BottomTier.Units, ts.Size, ts.BottomTier.Count, false, 100);
            float X(DateTime date) => (float)(date - gantt.mDate).TotalDays * step;
            foreach (var t in new[] { a, b })
            {
                Assert.Equal(X(t.Start), t.DrawOffset.X + t.DrawStart, 0);
                Assert.Equal(X(t.Finish), t.DrawOffset.X + t.DrawFinish, 0);
                Assert.Single(chart.Fills, r => Math.Abs(r.X - X(t.Start)) <= 1 && Math.Abs(r.Right - X(t.Finish)) <= 1);
            }
            Assert.True(a.DrawOffset.Y < b.DrawOffset.Y);
        }
    
        /// <summary>
        /// Typing into the Duration cell of task A (as NewGridControl does: the key opens the
        /// editor, Return commits through the grid) changes the task, and Undo (as
        /// MyDocument.UndoActionImpl makes it) restores it.
        /// </summary>
        [Fact]
        public void GridEditChangesTheTasksFieldAndUndoRestoresIt()
        {
            var f = EngineProject.Build();
            var s = FillGantt(f);
            var grid = s.gridControl;
            var a = EngineProject.Task(f, "A");
            var cell = grid.TRows.Cast<TRow>().Single(r => r.Tag == a).Cells.Single(c => c.PColumn?.FieldType == Column.TASK_DURATION);
            string typed = "5d";
            grid.ExistEditControl = () => true;
            grid.GetTextEditControl = () => typed;

            grid.SelectCell(cell);
            grid.ShowEditControl(grid.FocusedCell, '5');
            grid.EditControl_KeyDown(grid, new AlveTra.PseudoInteractions.KeyEventArgs { KeyData = AlveTra.PseudoInteractions.Keys.Return });
            Assert.Equal("5 days", a.Duration.ToString());

            f.undoManager.Undo();
            Assert.Equal("3 days", a.Duration.ToString());
        }

        /// <summary>
        /// Copying the Name cell of task A in the Task Usage sheet (as the Copy menu item reaches
        /// the screen shown) puts its text, and a line break, on the project's clipboard, where a
        /// paste into another sheet reads it.
        /// </summary>
        [Fact]
        public void TaskUsageCopyPutsTheCellsTextOnTheClipboard()
        {
            var f = EngineProject.Build();
            RecordingGraphics.SetUp();
            Global.app.SwitchFill = true;
            try
            {
                string name = EngineProject.Lang.ValueForKey("kView_Task_Usage");
                f.ActiveViewData = f.Views[name];
                var s = new STaskUsage();
                RecordingGraphics.Show(f, s);
                s.mppTree.Size = s.panelTaskUsage.Size = new Size(400, 300);
                s.View = f.ActiveViewData;
                s.View.MinRowHeight = 22;
                s.Fill(f, name);
                var a = EngineProject.Task(f, "A");
                s.mppTree.SelectCell(s.mppTree.TRows.Cast<TRow>().First(r => r.Tag == a).Cells.Single(c => c.PColumn?.FieldType == Column.TASK_NAME));

                Assert.True(s.CopyToClipboard());
                Assert.Equal("A" + Environment.NewLine, f.clipboardData?.UnicodeText);
            }
            finally { Global.app.SwitchFill = false; }
        }

        /// <summary>
        /// Printing the Gantt chart of 40 one-day tasks on Letter paper (as the Page Setup dialog
        /// gives the view its settings and the print view drives the screen as IPrintable) splits
        /// the rows into bands of what fits under the page's header and footer, each page printing
        /// its own rows.
        /// </summary>
        [Fact]
        public void GanttPrintPaginatesTheRowsByThePageHeight()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            for (int i = 1; i <= 40; i++) EngineProject.Add(f, "T" + i, "1d");
            var s = FillGantt(f);
            s.PageSettings = new AdvancedPrintSettings(SettingType.View, s.View.ScreenType, s.View) { PrinterSettings = new PrinterSettings() };
            IPrintable doc = s;
            var area = PrintEngine.GetUsefulAreaOfThePage(doc.PageSettings);
            doc.PrintStart(area);

            // Letter at one-inch margins: 1100 - 2 * 96 high, less the 50 header and 50 footer and
            // the column headings; then 22 a row.
            int rowsPerPage = (1100 - 2 * 96 - 100 - s.gridControl.TColumns.Height) / 22;
            Assert.Equal(35, rowsPerPage);
            Assert.Equal(2, doc.NumberOfPages);
            for (int page = 0; page < 2; page++)
            {
                var g = new RecordingGraphics(850, 1100);
                doc.PrintPage(new PrintPageEventArgs(g, area, doc.PageSettings.Bounds, doc.PageSettings), page);
                int first = page * rowsPerPage + 1, last = Math.Min(40, first + rowsPerPage - 1);
                Assert.True(g.Drew("T" + first) && g.Drew("T" + last) && !g.Drew("T" + (last + 1)) && !g.Drew("T" + (first - 1)), "page " + page);
            }
            doc.PrintEnd();
        }

        /// <summary>
        /// Adds a view as the global template would hold it, with its item type and the
        /// template's "all items" filter and "no group" (a new project has neither), then makes
        /// it active.
        /// </summary>
        static ViewData View(MPPFile f, string key, ScreenTypes type, string table, bool resources)
        {
            var items = resources ? ClassType.RESOURCE : ClassType.TASK;
            f.Filters.Add(new Filter { Name = "All", Type = items });
            f.Groups.Add(new Group { Name = "No Group", Type = items });
            string name = EngineProject.Lang.ValueForKey(key);
            f.Views[name] = new ViewData { Name = name, ScreenType = type, mFile = f, ItemsType = items };
            return RecordingGraphics.View(f, key, type, table, resources);
        }

        static string Name(object item) => (item as Task)?.Name ?? (item as Resource)?.Name ?? ((ResourceAssignment)item).Task.Name;

        /// <summary>
        /// Switching to the network diagram, resource usage and team planner (as the New*Screen
        /// Fill methods do) fills each with the project's items: a box per task, the resources
        /// with their assignments under them, and the team planner's work resources and
        /// unassigned tasks.
        /// </summary>
        [Fact]
        public void NetworkDiagramResourceUsageAndTeamPlannerFillWithTheProjectsItems()
        {
            var f = EngineProject.Build();
            RecordingGraphics.SetUp();
            Global.app.SwitchFill = true;
            try
            {
                var nd = new SNetworkDiagram();
                RecordingGraphics.Show(f, nd);
                nd.View = View(f, "kView_Network_Diagram", ScreenTypes.NETWORK_DIAGRAM, "Entry", false);
                nd.View.MinRowHeight = 22;
                nd.Fill(f, EngineProject.Lang.ValueForKey("kView_Network_Diagram"));
                Assert.Equal(new[] { "A", "B" }, nd.panelNetwork.networkDiagram.Tasks.Cast<NetworkDiagram.NetworkTask>().Select(t => t.MppTask.Name));

                var ru = new SResourceUsage();
                RecordingGraphics.Show(f, ru);
                ru.mppTree.Size = ru.panelResUsage.Size = new Size(400, 300);
                ru.View = View(f, "kView_Resource_Usage", ScreenTypes.RESOURCE_USAGE, "Usage", true);
                ru.View.MinRowHeight = 22;
                ru.Fill(f, EngineProject.Lang.ValueForKey("kView_Resource_Usage"));
                Assert.Equal(new[] { Global.app.UnassignedRes.Name, "B", "Bob", "A" }, ru.mppTree.TRows.Cast<TRow>().Select(r => Name(r.Tag)));

                var tp = new STeamPlanner();
                RecordingGraphics.Show(f, tp);
                tp.gridControl.Size = new Size(400, 300);
                tp.View = View(f, "kView_Team_Planner", ScreenTypes.TEAM_PLANNER, "Entry", true);
                tp.View.MinRowHeight = 22;
                tp.Fill(f, EngineProject.Lang.ValueForKey("kView_Team_Planner"));
                Assert.Equal(new[] { "Bob" }, tp.gridControl.TRows.Cast<TRow>().Select(r => Name(r.Tag)));
                Assert.Equal(new[] { "B" }, tp.teamPlannerControlUnassigned.AllResources.Cast<object>().Select(Name));
            }
            finally { Global.app.SwitchFill = false; }
        }

        /// <summary>
        /// Printing the calendar (as NewCalendarScreen fills it and the print view drives it as
        /// IPrintable) of a project whose one task falls on Monday 30 March 2026 prints March down
        /// to its last week, 29 to 31 March, with the task in it.
        /// </summary>
        [Fact]
        public void CalendarPrintShowsTheMonthsLastDaysWithTheirTasks()
        {
            var f = EngineProject.Create(new DateTime(2026, 3, 30));
            EngineProject.Add(f, "Launch", "1d");
            RecordingGraphics.SetUp();
            Global.app.SwitchFill = true;
            try
            {
                string name = EngineProject.Lang.ValueForKey("kView_Calendar");
                f.ActiveViewData = f.Views[name];
                var s = new SCalendar();
                RecordingGraphics.Show(f, s);
                s.View = f.ActiveViewData;
                s.View.MinRowHeight = 22;
                s.Fill(f, name);
                s.PageSettings = new AdvancedPrintSettings(SettingType.View, s.View.ScreenType, s.View) { PrinterSettings = new PrinterSettings() };
                IPrintable doc = s;
                var area = PrintEngine.GetUsefulAreaOfThePage(doc.PageSettings);
                doc.PrintStart(area);
                var g = new RecordingGraphics(850, 1100);
                doc.PrintPage(new PrintPageEventArgs(g, area, doc.PageSettings.Bounds, doc.PageSettings), 0);
                doc.PrintEnd();

                Assert.True(g.Drew("30") && g.Drew("31"));
                Assert.Contains(g.Strings, t => t.Text.StartsWith("Launch"));
            }
            finally { Global.app.SwitchFill = false; }
        }

        /// <summary>
        /// On the task board (as NewTaskBoardScreen fills it and NewTaskBoardControl passes the
        /// mouse on), a card picked up and let go over the column headings, where no drop place is
        /// shown, stays in its column.
        /// </summary>
        [Fact]
        public void TaskBoardCardLetGoOverTheHeadingsStaysInItsColumn()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            f.AgileMethodology = MPPFile.AgileMethodologies.Kanban;
            var a = EngineProject.Add(f, "A", "3d");
            var column = a.BoardStatus;
            RecordingGraphics.SetUp();
            f.ActiveViewData = f.Views["TaskBoard"];
            var s = new STaskBoard(f.ActiveViewData);
            RecordingGraphics.Show(f, s);
            s.Size = new Size(800, 600);
            s.View = f.ActiveViewData;
            s.View.MinRowHeight = 22;
            s.Fill(f, "TaskBoard");
            var g = new RecordingGraphics(800, 600);
            s.OnPaint(new PaintEventArgs(g, new Rectangle(0, 0, 800, 600)));

            var card = g.Strings.First(t => t.Text == "A");
            var down = new Point((int)card.X + 2, (int)card.Y + 2);
            var heading = new Point(down.X, 40);
            s.OnMouseDown(new AlveTra.PseudoInteractions.MouseEventArgs(AlveTra.PseudoInteractions.MouseButtons.Left, 1, down.X, down.Y, 0), down);
            s.OnMouseMove(new AlveTra.PseudoInteractions.MouseEventArgs(AlveTra.PseudoInteractions.MouseButtons.Left, 1, heading.X, heading.Y, 0), heading);
            s.OnMouseUp(new AlveTra.PseudoInteractions.MouseEventArgs(AlveTra.PseudoInteractions.MouseButtons.Left, 1, heading.X, heading.Y, 0), heading);

            Assert.Same(column, a.BoardStatus);
        }
    }
}
