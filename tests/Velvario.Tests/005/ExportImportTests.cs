using System;
using System.IO;
using System.Linq;
using System.Reflection;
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
            Console.SetIn(input);
            typeof(MainClass).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { path == null ? new string[0] : new[] { path } });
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
    }
}
