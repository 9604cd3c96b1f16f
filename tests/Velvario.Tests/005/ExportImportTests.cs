using System;
using System.IO;
using System.Linq;
using System.Threading;
using AppKit;
using ClosedXML.Excel;
using Foundation;
using ValdeTra.Mpp;
using Velvario.ProjectMac;
using Xunit;

namespace Velvario.Tests.App005
{
    [Collection("Application")]
    public class ExportImportTests
    {
        /// <summary>
        /// The lines typed on standard input; before the first, once the document is open and the main
        /// loop runs, what the user did first (a licence bought, a dialog opened) is done on that loop.
        /// </summary>
        class Input : StringReader
        {
            Action<MyDocument> before;

            public Input(Action<MyDocument> before, params string[] lines) : base(string.Join("\n", lines) + "\nquit\n")
            {
                this.before = before;
            }

            public override string ReadLine()
            {
                if (before != null)
                {
                    var reader = Thread.CurrentThread;
                    bool onLoop = false, done = false;
                    SpinWait.SpinUntil(() => NSDocumentController.SharedDocumentController.Documents.Length > 0);
                    while (!onLoop)
                    {
                        new NSObject().BeginInvokeOnMainThread(() => onLoop = Thread.CurrentThread != reader);
                        Thread.Sleep(20);
                    }
                    var action = before;
                    before = null;
                    new NSObject().BeginInvokeOnMainThread(() => { done = true; action(NSDocumentController.SharedDocumentController.Documents.OfType<MyDocument>().Single()); });
                    SpinWait.SpinUntil(() => done);
                }
                return base.ReadLine();
            }
        }

        static void Run(string path, Input input)
        {
            TheApplication.Main(input, path == null ? new string[0] : new[] { path });
        }

        static string Temp(string extension) => Path.Combine(Path.GetTempPath(), "r18-" + Guid.NewGuid().ToString("N") + extension);

        /// <summary>
        /// Export to Excel, behind the editor licence it asks for: the wizard's tasks and resources,
        /// each mapped on the first table offered, are the workbook written.
        /// </summary>
        [Fact]
        public void ExportToExcelWritesTheWizardsWorkbook()
        {
            string project = Temp(".mpp"), workbook = Temp(".xlsx");
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            EngineProject.Add(f, "A", "3d").SetField(Column.TASK_RESOURCE_NAMES, "Bob");
            EngineProject.Add(f, "B", "2d");
            using (var stream = File.Create(project))
                f.Save(stream, "MPP");
            Run(project, new Input(_ => AppDelegate.LicenseMode = LicenseModeEnum.EDIT,
                "ExportPopover.exportToExcelButton", workbook, "ExportToExcelDialog.nextButton",
                "ExportToExcelOptionsControlController.tasksCheckBox=on", "ExportToExcelOptionsControlController.resourcesCheckBox=on", "ExportToExcelDialog.nextButton",
                "ExportToExcelMappingControlController.basedOnTableButton", "ExportBasedOnTableDialog.tablesList[0]", "ExportBasedOnTableDialog.okButton", "ExportToExcelDialog.nextButton",
                "ExportToExcelMappingControlController.basedOnTableButton", "ExportBasedOnTableDialog.tablesList[0]", "ExportBasedOnTableDialog.okButton", "ExportToExcelDialog.finishButton"));

            using var sheets = new XLWorkbook(workbook);
            string[] names(IXLWorksheet sheet) => sheet.Column(sheet.FirstRow().CellsUsed().First(c => c.GetString() == "Name").Address.ColumnNumber)
                .CellsUsed().Skip(1).Select(c => c.GetString()).ToArray();
            Assert.Equal(new[] { "A", "B" }, names(sheets.Worksheet(1)));
            Assert.Equal(new[] { "Bob" }, names(sheets.Worksheet(2)));
        }

        /// <summary>
        /// Import from CSV on a new project, from the import dialog the open of a CSV file shows past its
        /// subscription check: the rows become tasks with their durations and predecessors.
        /// </summary>
        [Fact]
        public void ImportFromCsvCreatesTheTasks()
        {
            string csv = Temp(".csv"), saved = Temp(".mpp");
            File.WriteAllText(csv, "Name,Duration,Predecessors\nDesign,3d,\nBuild,2d,1\nShip,0d,2\n");
            Run(null, new Input(document => new ImportFromExcelCsvDialog(document.mppFile, csv, false).showDialog(),
                "ImportFromExcelCsvDialog.nextButton", "ImportFromExcelCsvDialog.finishButton", "AppDelegate.saveAsMenuItem", saved));

            var tasks = EngineProject.Reopen(File.ReadAllBytes(saved), saved).AllTasks.Cast<Task>().Where(t => t.ID > 0).ToArray();
            Assert.Equal(new[] { "Design", "Build", "Ship" }, tasks.Select(t => t.Name));
            Assert.Equal(new[] { "3 days", "2 days", "0 days" }, tasks.Select(t => t.GetTaskFieldText(Column.TASK_DURATION, 0, EngineProject.Lang)));
            Assert.Equal(new[] { "", "1", "2" }, tasks.Select(t => t.GetTaskFieldText(Column.TASK_PREDECESSORS, 0, EngineProject.Lang)));
        }

        /// <summary>
        /// A project a week from today (its tasks are future tasks) with a summary, Phase (Design and
        /// Build, 3 and 4 days, linked), and a task, Docs.
        /// </summary>
        static string PhaseProject()
        {
            var f = EngineProject.Create(DateTime.Today.AddDays(7));
            EngineProject.Add(f, "Phase", null);
            var design = EngineProject.Add(f, "Design", "3d");
            var build = EngineProject.Add(f, "Build", "4d");
            EngineProject.Add(f, "Docs", "1d");
            f.ActiveViewData.IndentTasks(new System.Collections.Generic.List<Task> { design, build });
            EngineProject.Link(build, design.VisibleID.ToString());
            return EngineProject.Save(f, "r18");
        }

        /// <summary>
        /// Critical Tasks, a visual table report, exported as CSV before anything printed it: its task rows.
        /// </summary>
        [Fact]
        public void CriticalTasksReportExportsItsRowsAsCsv()
        {
            string critical = Temp(".csv");
            Run(PhaseProject(), new Input(_ => AppDelegate.LicenseMode = LicenseModeEnum.EDIT,
                "MyDocumentController.overviewMenuItem", "ReportsWindow.listView[2]", "ReportsWindow.exportButton",
                "ChooseReportExportType.fileTypeComboBox=CSV", "ChooseReportExportType.okButton", critical));

            Assert.Equal(new[] { "Design", "Build" }, File.ReadAllLines(critical).Skip(4).Select(l => l.Split(',')[1].Trim('"')));
        }

        /// <summary>
        /// Tasks Starting Soon asks the two dates of its filter, one after the other, and is exported.
        /// </summary>
        [Fact]
        public void TasksStartingSoonAsksItsTwoDatesAndExports()
        {
            string soon = Temp(".csv");
            Run(PhaseProject(), new Input(_ => AppDelegate.LicenseMode = LicenseModeEnum.EDIT,
                "MyDocumentController.currentActivitiesMenuItem", "ReportsWindow.listView[1]", "ReportsWindow.exportButton",
                "FilterValues.buttonOK", "FilterValues.buttonOK",
                "ChooseReportExportType.fileTypeComboBox=CSV", "ChooseReportExportType.okButton", soon));

            Assert.Contains("Tasks starting soon", File.ReadAllText(soon));
        }

        /// <summary>The names of the tasks of a file read back.</summary>
        static string[] Tasks(MPPFile f) => f.AllTasks.Cast<Task>().Where(t => t.ID > 0).Select(t => t.Name).ToArray();

        /// <summary>
        /// Export to XML, behind the editor licence it asks for: the MS Project XML written, read back, holds the project's tasks.
        /// </summary>
        [Fact]
        public void ExportToXmlWritesTheProjectsTasks()
        {
            string xml = Temp(".xml");
            Run(PhaseProject(), new Input(_ => AppDelegate.LicenseMode = LicenseModeEnum.EDIT, "MyDocumentController.exportToXMLMenuItem", xml));

            var f = new MPPFile(EngineProject.Lang, true, EngineProject.Create());
            using (var stream = File.OpenRead(xml))
                f.ImportFromXML(stream);
            f.Import(true);
            Assert.Equal(new[] { "Phase", "Design", "Build", "Docs" }, Tasks(f));
        }

        /// <summary>
        /// Export to MPP, behind the editor licence it asks for: the .mpp written, read back, holds the project's tasks; a name
        /// typed with another extension gets .mpp, as the save panel allows only that type.
        /// </summary>
        [Fact]
        public void ExportToMppWritesTheProjectsTasks()
        {
            string typed = Temp(".txt"), mpp = typed + ".mpp";
            Run(PhaseProject(), new Input(_ => AppDelegate.LicenseMode = LicenseModeEnum.EDIT, "MyDocumentController.exportToMPPMenuItem", typed));

            Assert.False(File.Exists(typed));
            Assert.Equal(new[] { "Phase", "Design", "Build", "Docs" }, Tasks(EngineProject.Reopen(File.ReadAllBytes(mpp), mpp)));
        }

        /// <summary>
        /// MS Project XML opened, the critical path shown, saved as .mpp: the Gantt Chart keeps the global's bar styles
        /// (the blank project the XML is read into holds none) and ends with the critical path's.
        /// </summary>
        [Fact]
        public void OpenedXmlShowsTheCriticalPathAmongTheGanttBarStyles()
        {
            string xml = Temp(".xml"), mpp = Path.ChangeExtension(xml, ".mpp");
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            EngineProject.Add(f, "Design", "3d");
            using (var stream = File.Create(xml))
                f.Save(stream, "XML");
            Run(xml, new Input(null, "MyDocument.criticalPathButton", "AppDelegate.saveAsMenuItem", mpp));

            var styles = EngineProject.Reopen(File.ReadAllBytes(mpp), mpp).Views[EngineProject.Lang.ValueForKey("kView_Gantt_Chart")].BarStyles.Cast<BarStyleGanttChart>();
            Assert.Equal(new[] { "Task", "Critical Path" }, new[] { styles.First().Style_Name, styles.Last().Style_Name });
        }

        /// <summary>
        /// Build, 15 days from Mon 12/14/2026 to Fri 1/1/2027 by Bob at $48 an hour: $5,760.
        /// </summary>
        static string CostProject()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            EngineProject.AddResource(f, "Bob").SetField(Column.RESOURCE_STANDARD_RATE, "48");
            EngineProject.Add(f, "Build", "15d").SetField(Column.TASK_RESOURCE_NAMES, "Bob");
            return EngineProject.Save(f, "r18");
        }

        /// <summary>
        /// Project Summary exported as CSV: each cost of $1,000 or more is one cell.
        /// </summary>
        [Fact]
        public void ProjectSummaryCsvKeepsEachCostInOneCell()
        {
            string summary = Temp(".csv");
            Run(CostProject(), new Input(_ => AppDelegate.LicenseMode = LicenseModeEnum.EDIT,
                "MyDocumentController.overviewMenuItem", "ReportsWindow.listView[0]", "ReportsWindow.exportButton",
                "ChooseReportExportType.fileTypeComboBox=CSV", "ChooseReportExportType.okButton", summary));

            Assert.Contains("Schedule from:,\"$5,760.00\",,Remaining:,\"$5,760.00\",", File.ReadAllLines(summary));
        }

        /// <summary>
        /// Project Summary exported as XML for CostProject's Build half done, with no baseline: the costs' Actual
        /// is the actual cost, half of $5,760, and not the baseline's $0.00.
        /// </summary>
        [Fact]
        public void ProjectSummaryXmlGivesTheActualCost()
        {
            string xml = Temp(".xml");
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            EngineProject.AddResource(f, "Bob").SetField(Column.RESOURCE_STANDARD_RATE, "48");
            var build = EngineProject.Add(f, "Build", "15d");
            build.SetField(Column.TASK_RESOURCE_NAMES, "Bob");
            build.SetField(Column.TASK_PERCENT_COMPLETE, "50");
            Run(EngineProject.Save(f, "r18"), new Input(_ => AppDelegate.LicenseMode = LicenseModeEnum.EDIT,
                "MyDocumentController.overviewMenuItem", "ReportsWindow.listView[0]", "ReportsWindow.exportButton",
                "ChooseReportExportType.fileTypeComboBox=XML", "ChooseReportExportType.okButton", xml));

            var costs = System.Xml.Linq.XDocument.Load(xml).Descendants("Costs").Single();
            Assert.Equal("$0.00", costs.Element("Baseline_start").Value);
            Assert.Equal("$2,880.00", costs.Element("Actual").Value);
        }

        /// <summary>
        /// Project Status exported as XML for CostProject's Build under the deadline and max cost status method,
        /// its max cost (Cost1) $1,000: the over-budget task's Cost is its cost, $5,760.
        /// </summary>
        [Fact]
        public void ProjectStatusXmlGivesTheOverBudgetTasksCost()
        {
            string xml = Temp(".xml");
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            EngineProject.AddResource(f, "Bob").SetField(Column.RESOURCE_STANDARD_RATE, "48");
            var build = EngineProject.Add(f, "Build", "15d");
            build.SetField(Column.TASK_RESOURCE_NAMES, "Bob");
            f.ProjectTaskStatusMethod.SetTaskStatusMethod(new ValdeTra.src.support.TaskStatusMethod.TaskStatusMethodModel
                { TaskStatusMethodType = ValdeTra.src.support.TaskStatusMethod.ProjectTaskStatusMethod.DEADLINE_MAX_COST, MaxCostFieldId = 1, StatusTableId = -1 });
            MPPFields.SetTaskPropertyValue(f.ProjectTaskStatusMethod.MaxCostCustomFieldId, build, new MPPCost(f, 1000m));
            Run(EngineProject.Save(f, "r18"), new Input(_ => AppDelegate.LicenseMode = LicenseModeEnum.EDIT,
                "MyDocumentController.overviewMenuItem", "ReportsWindow.listView[5]", "ReportsWindow.exportButton",
                "ChooseReportExportType.fileTypeComboBox=XML", "ChooseReportExportType.okButton", xml));

            var task = System.Xml.Linq.XDocument.Load(xml).Descendants("OverBudget_Tasks").Single().Element("Task");
            Assert.Equal("Build", task.Element("Name").Value);
            Assert.Equal("$5,760.00", task.Element("Cost").Value);
        }

        /// <summary>
        /// Working Days exported as XML, the Standard calendar holding a holiday on 12/16/2026: the holiday is written.
        /// </summary>
        [Fact]
        public void WorkingDaysXmlListsTheCalendarsHoliday()
        {
            string xml = Temp(".xml");
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            EngineProject.Add(f, "Design", "2d");
            var holiday = f.GetProjectCalendar().addCalendarException(-1);
            holiday.Name = "Holiday";
            holiday.FromDate = holiday.ToDate = new DateTime(2026, 12, 16);
            Run(EngineProject.Save(f, "r18"), new Input(_ => AppDelegate.LicenseMode = LicenseModeEnum.EDIT,
                "MyDocumentController.overviewMenuItem", "ReportsWindow.listView[4]", "ReportsWindow.exportButton",
                "ChooseReportExportType.fileTypeComboBox=XML", "ChooseReportExportType.okButton", xml));

            Assert.Equal("Nonworking", System.Xml.Linq.XDocument.Load(xml).Descendants("Exception_calendar").Single().Elements().Single().Value);
        }

        /// <summary>
        /// Cash Flow exported as CSV: its weeks end with the one that holds the finish, Sunday 12/27/2026.
        /// </summary>
        [Fact]
        public void CashFlowCsvEndsWithTheWeekOfTheFinish()
        {
            string cashFlow = Temp(".csv");
            Run(CostProject(), new Input(_ => AppDelegate.LicenseMode = LicenseModeEnum.EDIT,
                "MyDocumentController.costsReportMenuItem", "ReportsWindow.listView[0]", "ReportsWindow.exportButton",
                "ChooseReportExportType.fileTypeComboBox=CSV", "ChooseReportExportType.okButton", cashFlow));

            Assert.Equal("Task Name,12/13/26,12/20/26,12/27/26,       Total,", File.ReadLines(cashFlow).First());
        }

        /// <summary>
        /// The Task Cost Overview visual report, opened twice, on a project whose own groups lack Status:
        /// its cost chart lists the top-level tasks, its status chart groups them by the global template's Status.
        /// </summary>
        [Fact]
        public void TaskCostOverviewChartsTheTopLevelTasksAndTheirStatus()
        {
            MyDocument document = null;
            Run(PhaseProject(), new Input(d => { document = d; d.mppFile.Groups.Remove(d.mppFile.Groups.Cast<Group>().Single(g => g.Name == "Status")); },
                "MyDocumentController.visualReportsMenuItem", "VisualReportsDialog.listView[8]", "VisualReportsDialog.okButton",
                "MyDocumentController.visualReportsMenuItem", "VisualReportsDialog.listView[8]", "VisualReportsDialog.okButton"));

            var report = document.ReportDesigner.Controller.Report;
            Assert.Equal("Task Cost Overview", report.Definition.Title);
            Assert.Equal(new[] { "Phase", "Docs" }, report.Data.ChartsData[report.Definition.Charts[0].Guid].Labels);
            Assert.Equal(new[] { "Status: Future Task" }, report.Data.ChartsData[report.Definition.Charts[1].Guid].Labels);
        }

        /// <summary>Prints a report of the Reports window, as its select button does without a licence: what went to standard error.</summary>
        static string PrintReport(string project, string menuItem, int report) =>
            TheApplication.StandardError(() => Run(project, new Input(null, "MyDocumentController." + menuItem, "ReportsWindow.listView[" + report + "]", "ReportsWindow.selectButton")));

        /// <summary>
        /// Project Status printed on Letter, portrait, for twenty late tasks (started in 2020, not done): the pages
        /// counted before the first page is printed are all printed.
        /// </summary>
        [Fact]
        public void ProjectStatusPrintsEveryPageItCounted()
        {
            string project = Temp(".mpp");
            var f = EngineProject.Create(new DateTime(2020, 1, 6));
            for (int i = 1; i <= 20; i++)
                EngineProject.Add(f, "T" + i, "1d");
            using (var stream = File.Create(project))
                f.Save(stream, "MPP");

            Assert.DoesNotContain("An error has occurred", PrintReport(project, "overviewMenuItem", 5));
        }

        /// <summary>
        /// Top Level Tasks printed for a project saved by the engine, whose summary task reads back as its own
        /// outline parent: the summary's row stays at the top level and the report prints.
        /// </summary>
        [Fact]
        public void TopLevelTasksPrintsTheSummaryRowAtTheTopLevel()
        {
            Assert.DoesNotContain("An error has occurred", PrintReport(PhaseProject(), "overviewMenuItem", 1));
        }

        /// <summary>
        /// Top Level Tasks, which prints task notes, printed for a task whose note of a hundred lines is taller
        /// than a page: the report prints.
        /// </summary>
        [Fact]
        public void TopLevelTasksPrintsANoteTallerThanAPage()
        {
            var f = EngineProject.Create(DateTime.Today.AddDays(7));
            EngineProject.Add(f, "Survey", "2d").SetField(Column.TASK_NOTES, string.Join("\n", Enumerable.Range(1, 100).Select(i => "Point " + i)));
            Assert.DoesNotContain("An error has occurred", PrintReport(EngineProject.Save(f, "r18"), "overviewMenuItem", 1));
        }

        /// <summary>
        /// Report > New Report > Table, named Costs, for a signed-in user: the project holds the report,
        /// shown in the report designer.
        /// </summary>
        [Fact]
        public void NewTableReportIsAddedToTheProject()
        {
            MyDocument document = null;
            try
            {
                Run(PhaseProject(), new Input(d =>
                {
                    document = d;
                    NSUserDefaults.StandardUserDefaults.SetString("{\"Email\":\"ann@team.test\",\"Token\":\"t0k3n\"}", UPSHelper.KEY_EMAIL_TOKEN);
                    NSUserDefaults.StandardUserDefaults.SetString("{\"SubscriptionType\":\"PMO\",\"SubscriptionStatus\":\"Active\",\"FinishDate\":\"2099-01-01T00:00:00\",\"TeamType\":\"Business\",\"Role\":\"Editor\"}", UPSHelper.KEY_SUBSCRIPTION_RESPONSE);
                    UPSHelper.Instance.RefreshInformationFromStorage();
                }, "ReportsRibbonBand.newReportBtn", "NewVisualReportPopover.newTableReportBtn", "ReportNameDialog.nameTextField=Costs", "ReportNameDialog.okButton"));
            }
            finally
            {
                NSUserDefaults.StandardUserDefaults.RemoveObject(UPSHelper.KEY_EMAIL_TOKEN);
                NSUserDefaults.StandardUserDefaults.RemoveObject(UPSHelper.KEY_SUBSCRIPTION_RESPONSE);
                UPSHelper.Instance.RefreshInformationFromStorage();
            }

            Assert.Equal(new[] { "Costs" }, document.mppFile.VisualReports.Select(r => r.Title));
            Assert.Single(document.mppFile.VisualReports[0].Tables);
            Assert.Same(document.ReportDesigner, document.CurrentScreen);
        }
    }
}
