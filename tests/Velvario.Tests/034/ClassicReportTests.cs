/*
 * Checks the standard reports built over the small project that ReportPages.Project() returns.
 * Each test gets a report by its ReportsStandardEnum value or by name, and then does one of three
 * things: prints it to a flat list of texts, exports it as CSV into a MemoryStream, or lays it out
 * with PrintStart on a page rectangle and inspects the page count, page indices and draw offsets.
 * Some tests first change the project, by renaming a task or removing a group, table or filters,
 * to check how the report copes. The expected dates and costs are fixed in US formats, while CSV
 * fields are joined with the current culture's list separator.
 */
using System.Globalization;
using System.Linq;
using System.IO;
using System.Text;
using CylaNex;
using PrileFen.Reports.NewVisualReports;
using PrileFen.Reports.NewVisualReports.VisualElements;
using ValdeTra.Mpp;
using Xunit;

namespace Velvario.Tests.Reports
{
    public class ClassicReportTests
    {
        [Fact]
        public void TaskReportPrintsEachTaskWithItsDates()
        {
            var texts = ReportPages.Print(ReportPages.Reports(ReportPages.Project()).GetReport(ReportsStandardEnum.Task));
            // The expected texts list each ID and cell value before its column header on the first
            // row only: task A runs 3 days from 12/14/26 8:00 AM to 12/16/26 5:00 PM, and B starts
            // the next working morning with predecessor 1.
            Assert.Equal(new[] { "1", "ID", "A", "Name", "3 days", "Duration", "12/14/26 8:00 AM", "Start", "12/16/26 5:00 PM", "Finish",
                "2", "B", "2 days", "12/17/26 8:00 AM", "12/18/26 5:00 PM",
                "", "Predecessors", "Bob", "Resource Names", "1", "" }, texts);
        }

        [Fact]
        public void CashFlowReportPrintsEachTasksCostInItsWeek()
        {
            var texts = ReportPages.Print(ReportPages.Reports(ReportPages.Project()).GetReport(ReportsStandardEnum.CashFlow));
            // A costs $240.00 in the week of 12/13/26, and that amount is also its total; B's
            // expected row repeats the same $240.00.
            Assert.Equal(new[] { "12/13/26", "Total", "A", "$240.00", "$240.00", "B", "Total", "$240.00", "$240.00" }, texts);
        }

        [Fact]
        public void TaskUsageReportPrintsTheAssignmentsWork()
        {
            var texts = ReportPages.Print(ReportPages.Reports(ReportPages.Project()).GetReport(ReportsStandardEnum.TaskUsage));
            // A's 24 hours (3 days of 8) appear once for the task and again under Bob, the
            // assigned resource.
            Assert.Equal(new[] { "12/13/26", "Total", "A", "24 hrs", "24 hrs", "Bob", "24 hrs", "24 hrs", "B", "Total", "24 hrs", "24 hrs" }, texts);
        }

        [Fact]
        public void TaskReportExportsItsRowsAsCsv()
        {
            var report = ReportPages.Reports(ReportPages.Project()).GetReport(ReportsStandardEnum.Task);
            var stream = new MemoryStream();
            report.Export("Task.csv", stream);
            // The narrow no-break space that some culture data puts before AM/PM is turned into a
            // plain space so the times compare as typed; rows are split on '\n' and any trailing
            // '\r' is trimmed afterwards.
            var lines = Encoding.UTF8.GetString(stream.ToArray()).Replace('\u202f', ' ').Split('\n');
            var sep = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
            Assert.Equal(string.Join(sep, "ID", "(Indicators)", "Name", "Duration", "Start", "Finish", "Predecessors", "Resource Names"), lines[3].TrimEnd('\r'));
            Assert.Equal(string.Join(sep, "\"1\"", "\"\"", "\"A\"", "\"3 days\"", "\"12/14/26 8:00 AM\"", "\"12/16/26 5:00 PM\"", "\"\"", "\"Bob\""), lines[4].TrimEnd('\r'));
            Assert.Equal(string.Join(sep, "\"2\"", "\"\"", "\"B\"", "\"2 days\"", "\"12/17/26 8:00 AM\"", "\"12/18/26 5:00 PM\"", "\"1\"", "\"\""), lines[5].TrimEnd('\r'));
        }

        [Fact]
        public void TaskReportExportsANameWithQuotesInOneCsvField()
        {
            var f = ReportPages.Project();
            EngineProject.Task(f, "A").SetField(Column.TASK_NAME, "Lay 6\" pipe, north");
            var stream = new MemoryStream();
            ReportPages.Reports(f).GetReport(ReportsStandardEnum.Task).Export("Task.csv", stream);
            var sep = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
            // As in CSV, the embedded quote is doubled and the whole field is quoted, so the comma
            // in "pipe, north" stays inside one field instead of splitting it.
            Assert.StartsWith(string.Join(sep, "\"1\"", "\"\"", "\"Lay 6\"\" pipe, north\"", "\"3 days\""),
                Encoding.UTF8.GetString(stream.ToArray()).Split('\n')[4]);
        }

        [Fact]
        public void CriticalTasksReportWhoseGroupTheFileLacksDrawsItsChartUngrouped()
        {
            var f = ReportPages.Project();
            // Removes the project's "Critical" group so the report has to draw its chart without
            // grouping; the first four texts are the title, both tasks and the chart label.
            f.Groups.Remove(f.Groups.Cast<Group>().Single(g => g.Name == "Critical"));
            var texts = ReportPages.Print(ReportPages.Reports(f).GetReport(ReportsStandardEnum.CriticalTasks));
            Assert.Equal(new[] { "Critical tasks", "A", "B", "Critical Tasks" }, texts.Take(4));
        }

        [Fact]
        public void CriticalTasksReportExportsAQuoteInATaskNameDoubled()
        {
            var f = ReportPages.Project();
            EngineProject.Task(f, "A").SetField(Column.TASK_NAME, "6\" pipe");
            var stream = new MemoryStream();
            ReportPages.Reports(f).GetReport(ReportsStandardEnum.CriticalTasks).Export("Critical.csv", stream);
            Assert.Contains("\"6\"\" pipe\"", Encoding.UTF8.GetString(stream.ToArray()));
        }

        [Fact]
        public void UnstartedTasksReportTakesItsFilterFromTheGlobalTemplate()
        {
            var f = ReportPages.Project();
            // With the project's own filters cleared, the report's filter can only come from the
            // global template; neither task has started, so both A and B must appear.
            f.Filters.Clear();
            var texts = ReportPages.Print(ReportPages.Reports(f).GetReport(ReportsStandardEnum.UnstartedTasks));
            Assert.Equal(new[] { "A", "B" }, texts.Where(t => t == "A" || t == "B"));
        }

        [Fact]
        public void BudgetReportTakesTheCostTableFromTheGlobalTemplate()
        {
            var f = ReportPages.Project();
            // Removes only the task Cost table (ResourceFlag false), leaving any resource table of
            // that name. The printed columns still follow the Cost table layout: Fixed Cost, Fixed
            // Cost Accrual and Cost.
            f.Tables.Remove(f.Tables.Cast<Table>().Single(t => t.Name == "Cost" && !t.ResourceFlag));
            var texts = ReportPages.Print(ReportPages.Reports(f).GetReport(ReportsStandardEnum.BudgetReport));
            Assert.Equal(new[] { "1", "ID", "A", "Name", "$0.00", "Fixed Cost", "", "Fixed Cost Accrual", "$240.00", "Cost" }, texts.Take(10));
        }

        [Fact]
        public void OverbudgetResourcesReportListsTheResourcesCostingMoreThanTheirBaseline()
        {
            var f = ReportPages.Project();
            // Ann is added without any assignment, so she has no cost; only Bob, with $240.00, is
            // expected among the listed resources.
            EngineProject.AddResource(f, "Ann");
            var texts = ReportPages.Print(ReportPages.Reports(f).GetReport(ReportsStandardEnum.OverbudgetResources));
            Assert.Equal(new[] { "Bob", "$240.00" }, texts.Where(t => t == "Ann" || t == "Bob" || t == "$240.00").Take(2));
            Assert.DoesNotContain("Ann", texts);
        }

        class NoSize : AlveTra.PseudoDrawing.Image
        {
            public int Width { get; set; }
            public int Height { get; set; }
            public void Dispose() { }
        }

        /// <summary>Indicator images without a size (this source ships none) take the icon width the report counts.</summary>
        [Fact]
        public void TaskReportDrawsIndicatorsWithoutASize()
        {
            var f = ReportPages.Project();
            EngineProject.Task(f, "A").SetField(Column.TASK_NOTES, "Pour the slab");
            var images = RIndicators.miscellaneous;
            // The static image list is swapped for four size-less images and restored in finally,
            // so later tests still see the original list.
            RIndicators.miscellaneous = new AlveTra.PseudoDrawing.ImageList { Images = new AlveTra.PseudoDrawing.Image[] { new NoSize(), new NoSize(), new NoSize(), new NoSize() } };
            try
            {
                Assert.Contains("A", ReportPages.Print(ReportPages.Reports(f).GetReport(ReportsStandardEnum.Task)));
            }
            finally
            {
                RIndicators.miscellaneous = images;
            }
        }

        [Fact]
        public void WhoDoesWhatWhenPrintsEachDaysWorkInHours()
        {
            var texts = ReportPages.Print(ReportPages.Reports(ReportPages.Project()).GetReport(ReportsStandardEnum.WhoDoesWhatWhen));
            // Five day columns, 12/14 to 12/18; Bob and task A each show 8 hrs on the three days A
            // runs.
            Assert.Equal(new[] { "12/14", "12/15", "12/16", "12/17", "12/18", "Bob", "8 hrs", "8 hrs", "8 hrs", "A", "8 hrs", "8 hrs", "8 hrs" }, texts);
        }

        /// <summary>Working Days for a calendar with more exceptions than a page holds: the next page goes on with them.</summary>
        [Fact]
        public void WorkingDaysPrintsTheLastExceptionOfACalendarLongerThanAPage()
        {
            var f = ReportPages.Project();
            MPXCalendarException exception = null;
            // Adds 150 one-day exceptions from 2027-01-04 onward. Each ends 1 ms before the next
            // midnight, so no two of them overlap.
            for (int i = 0; i < 150; i++)
            {
                exception = f.GetProjectCalendar().addCalendarException();
                exception.FromDate = new System.DateTime(2027, 1, 4).AddDays(i);
                exception.ToDate = exception.FromDate.AddDays(1).AddMilliseconds(-1);
            }
            var texts = ReportPages.Print(ReportPages.Reports(f).GetReport(ReportsStandardEnum.WorkingDays));
            // Only the last exception's date, formatted as the project shows dates, is checked,
            // since it falls on a later page.
            Assert.Contains(f.OptionsViewDate.GetDefaultDate(exception.FromDate, f).Replace('\u202f', ' ').Trim(), texts);
        }

        /// <summary>Critical Tasks on a 5 by 3 inch card, the whole sheet in points as the print renderer gives it: a row taller than a page's room takes a page.</summary>
        [Fact]
        public void CriticalTasksReportPaginatesOnACard()
        {
            var report = (AlveTra.IPrintable)ReportPages.Reports(ReportPages.Project()).GetReport(ReportsStandardEnum.CriticalTasks);
            // 360 by 216 points is 5 by 3 inches at 72 points an inch. Running on a task with
            // Wait(10000) means a layout that never finishes fails the test instead of stalling
            // the run.
            var pages = System.Threading.Tasks.Task.Run(() => { report.PrintStart(new AlveTra.RectangleF(0, 0, 360, 216)); return report.NumberOfPages; });
            Assert.True(pages.Wait(10000));
            Assert.True(pages.Result > 2);
        }

        /// <summary>Completed Tasks with no task completed, on a page its title and both charts fit across: that page is printed.</summary>
        [Fact]
        public void CompletedTasksReportWithNoCompletedTaskPrintsItsTitleAndCharts()
        {
            var report = (AlveTra.IPrintable)ReportPages.Reports(ReportPages.Project()).GetReport(ReportsStandardEnum.CompletedTasks);
            // On a 900 by 900 page the title and both charts fit together, so exactly one page is
            // expected even with no completed task.
            report.PrintStart(new AlveTra.RectangleF(0, 0, 900, 900));
            Assert.Equal(1, report.NumberOfPages);
        }

        /// <summary>Three charts on a tall page one chart wide: each chart that wraps starts below the one above it.</summary>
        [Fact]
        public void VisualReportStacksEachWrappedChartBelowTheOneAbove()
        {
            var f = ReportPages.Project();
            var report = (VisualTableReport)ReportPages.Reports(f).GetReport(ReportsStandardEnum.CriticalTasks);
            // Adds another chart built from the definition's first chart; the expected three
            // ChartElements on page 0 are each drawn 300 points below the previous one (42, 342,
            // 642).
            report.m_Charts.Add(new ChartElement(f, report.MppReportDefinition.Charts[0]));
            report.PrintStart(new AlveTra.RectangleF(0, 0, 650, 1500));
            Assert.Equal(new[] { 42f, 342f, 642f }, report.Computations.PagesInfo[0].VisualElements.Where(e => e.VisualElement is ChartElement).Select(e => e.DrawOffset.Y));
        }

        /// <summary>Critical Tasks on a wide, low page: the chart after a full page starts at the next page's top left.</summary>
        [Fact]
        public void CriticalTasksReportStartsTheChartAfterAFullPageAtItsTopLeft()
        {
            var report = (VisualTableReport)ReportPages.Reports(ReportPages.Project()).GetReport(ReportsStandardEnum.CriticalTasks);
            report.PrintStart(new AlveTra.RectangleF(0, 0, 900, 600));
            // PointF.Empty is (0, 0): the first element on the second page sits at that page's
            // top-left corner.
            Assert.Equal(AlveTra.PseudoDrawing.PointF.Empty, report.Computations.PagesInfo[1].VisualElements[0].DrawOffset);
        }

        /// <summary>Critical Tasks on a Letter sheet: the page its charts fill comes first, then the grid's two pages across.</summary>
        [Fact]
        public void CriticalTasksReportNumbersItsChartPageFirst()
        {
            var report = (VisualTableReport)ReportPages.Reports(ReportPages.Project()).GetReport(ReportsStandardEnum.CriticalTasks);
            report.PrintStart(new AlveTra.RectangleF(100, 100, 650, 900));
            // Page indices are expected as 1, 3 and 4, with the chart page listed first.
            Assert.Equal(new[] { 1, 3, 4 }, report.Computations.PagesInfo.Select(p => p.PageIndex));
        }

        /// <summary>Completed Tasks and Critical Tasks are found by the names they carry.</summary>
        [Fact]
        public void CompletedAndCriticalTasksReportsAreFoundByTheirNames()
        {
            var reports = ReportPages.Reports(ReportPages.Project());
            // Each report's Name is read from its enum lookup and then used to look the report up
            // again by name, which must succeed and count as customizable.
            foreach (var name in new[] { ReportsStandardEnum.CompletedTasks, ReportsStandardEnum.CriticalTasks }.Select(t => reports.GetReport(t).Name))
            {
                Assert.NotNull(reports.GetReport(name));
                Assert.True(reports.IsCustomizableReport(name));
            }
        }

        /// <summary>Critical Tasks on US Legal less 1 inch margins: each chart ends above the bottom of its page.</summary>
        [Fact]
        public void CriticalTasksReportEndsEachChartAboveItsPagesBottom()
        {
            var report = (VisualTableReport)ReportPages.Reports(ReportPages.Project()).GetReport(ReportsStandardEnum.CriticalTasks);
            // 412 + 2 × 100 = 612 and 808 + 2 × 100 = 1008, which is US Legal's 8.5 by 14 inches
            // at 72 points an inch. The check requires each chart's top offset plus its height to
            // stay within PageSize.Height.
            report.PrintStart(new AlveTra.RectangleF(100, 100, 412, 808));
            var computations = report.Computations;
            Assert.All(computations.PagesInfo.SelectMany(p => p.VisualElements).Where(e => e.VisualElement is ChartElement),
                e => Assert.True(e.DrawOffset.Y + e.VisualElement.Rectangle.Height <= computations.PageSize.Height));
        }

        [Fact]
        public void CashFlowExportsEachTasksCostInTheWeeksItRunsBesideItsSummary()
        {
            // 2026-12-14 is a Monday. Design (3 days) runs Monday to Wednesday, and Build (4
            // days), linked after it, runs Thursday to the next Tuesday.
            var f = EngineProject.Create(new System.DateTime(2026, 12, 14));
            EngineProject.Add(f, "Phase", null);
            var design = EngineProject.Add(f, "Design", "3d");
            var build = EngineProject.Add(f, "Build", "4d");
            f.ActiveViewData.IndentTasks(new System.Collections.Generic.List<Task> { design, build });
            // Ann's standard rate is entered as "50": Design's 24 hours cost 24 × 50 = $1,200, and
            // Build's 32 hours cost $1,600, split as 16 hours ($800) in each week.
            EngineProject.AddResource(f, "Ann").SetField(Column.RESOURCE_STANDARD_RATE, "50");
            EngineProject.Link(build, design.VisibleID.ToString());
            design.SetField(Column.TASK_RESOURCE_NAMES, "Ann");
            build.SetField(Column.TASK_RESOURCE_NAMES, "Ann");
            var stream = new MemoryStream();
            ReportPages.Reports(f).GetReport(ReportsStandardEnum.CashFlow).Export("CashFlow.csv", stream);
            var sep = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
            // Each row holds the cost for week one, the cost for week two, the total and a
            // trailing empty field; everything after the first line is compared once blank lines
            // are dropped.
            Assert.Equal(new[] { string.Join(sep, "\"Design\"", "\"$1,200.00\"", "\"$0.00\"", "\"$1,200.00\"", ""),
                string.Join(sep, "\"Build\"", "\"$800.00\"", "\"$800.00\"", "\"$1,600.00\"", "") },
                Encoding.UTF8.GetString(stream.ToArray()).Split('\n').Skip(1).Select(l => l.TrimEnd('\r')).Where(l => l != ""));
        }
    }
}
