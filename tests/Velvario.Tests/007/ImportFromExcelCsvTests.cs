/*
 * Imports CSV files and Excel workbooks into a blank engine project and checks what lands in it.
 * Each test writes a temporary file or an in-memory workbook, builds an ImportFromExcelCsv over
 * it, and hands it to MapAndImport. MapAndImport reads the first sheet's header names, maps them
 * to the project's allowed task columns, then imports. The tests then compare task names and field
 * texts. Headers use the project's own column titles so that the mapping matches them. Each
 * temporary file is deleted in a finally block, even when an assertion fails.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using ClosedXML.Excel;
using ExcelDataReader.Exceptions;
using ValdeTra.Mpp;
using VelvaRa;
using Xunit;

namespace Velvario.Tests.ImportFromExcelCsv007
{
    /// <summary>
    /// xUnit runs test classes that share the "Engine" collection one after another, never in
    /// parallel with each other.
    /// </summary>
    [Collection("Engine")]
    public class ImportFromExcelCsvTests
    {
        static ImportFromExcelCsvTests()
        {
            // Registers the code page encodings, such as Windows-1252, so that
            // Encoding.GetEncoding(1252) in the ANSI test resolves on runtimes that don't ship
            // them built in.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        /// <summary>
        /// What the mapping page and the Finish button do: map the sheet's header names to fields, then import.
        /// </summary>
        static void MapAndImport(ImportFromExcelCsv importer, MPPFile project)
        {
            // Header names come from sheet index 0, the only sheet a CSV yields. The field types
            // must be in place before ImportFromExcel runs, or no column is mapped.
            var headers = importer.GetHeaderColumnNames(0);
            importer.Model.TaskTable.Header.FieldTypes.AddRange(
                importer.GetMappedColumnIds(headers, ImportFromExcelCsvProcess.GetAllowedTaskColumnsIdAndNames(project)));
            importer.ImportFromExcel(project);
        }

        /// <summary>
        /// The project's own title of a task column, as a workbook exported from it heads that column.
        /// </summary>
        static string Title(MPPFile project, int column) => project.ColumnsTask[column].Name;

        /// <summary>
        /// Skips the task with UniqueID 0 and any row flagged IsNull, so only the imported or added
        /// tasks are compared, in project order.
        /// </summary>
        static string[] TaskNames(MPPFile file) =>
            file.AllTasks.Cast<ValdeTra.Mpp.Task>().Where(t => t.UniqueID != 0 && !t.IsNull).Select(t => t.Name).ToArray();

        [Fact]
        public void CsvWithChosenDelimiterAndEncodingLandsInTheProject()
        {
            var project = EngineProject.Create();
            var path = Path.Combine(Path.GetTempPath(), $"import-{Guid.NewGuid():N}.csv");
            var header = string.Join(";", Title(project, Column.TASK_NAME), Title(project, Column.TASK_DURATION), Title(project, Column.TASK_PREDECESSORS));
            // Encoding.GetBytes writes no byte order mark, so the importer can't detect UTF-16
            // from the bytes. The delimiter and encoding are therefore set by hand. The "1" in
            // Build's row makes the first data row, Café design, its predecessor.
            File.WriteAllBytes(path, Encoding.Unicode.GetBytes(header + "\r\nCafé design;3d;\r\nBuild;2d;1\r\n"));
            try
            {
                var importer = new ImportFromExcelCsv(path);
                importer.CsvDelimiterRepresentation = CsvDelimiter.SemiColon.InternalRepresentation;
                importer.CsvCurrentEncoding = CsvEncoding.Unicode.Encoding;
                // Must follow the delimiter and encoding settings, since it reads the file with
                // them.
                importer.GetDataSetFromCsvFile();

                MapAndImport(importer, project);

                Assert.Equal(new[] { "Café design", "Build" }, TaskNames(project));
                // Indexes 1 and 2 hold the two imported rows in file order.
                var design = (ValdeTra.Mpp.Task)project.AllTasks[1];
                var build = (ValdeTra.Mpp.Task)project.AllTasks[2];
                // The "3d" from the file reads back as the engine's "3 days" text.
                Assert.Equal("3 days", design.GetTaskFieldText(Column.TASK_DURATION, 0, EngineProject.Lang));
                Assert.Equal(design.VisibleID.ToString(), build.GetTaskFieldText(Column.TASK_PREDECESSORS, 0, EngineProject.Lang));
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Sets no delimiter or encoding, so it relies on the importer's defaults to read the file.
        /// </summary>
        [Fact]
        public void WindowsAnsiCsvKeepsItsAccentedLetters()
        {
            var project = EngineProject.Create();
            var path = Path.Combine(Path.GetTempPath(), $"import-{Guid.NewGuid():N}.csv");
            // In code page 1252, "é" is the single byte 0xE9. On its own that byte is not valid
            // UTF-8, so a wrong guess would garble the name.
            File.WriteAllBytes(path, Encoding.GetEncoding(1252).GetBytes(Title(project, Column.TASK_NAME) + "\r\nCafé design\r\n"));
            try
            {
                var importer = new ImportFromExcelCsv(path);

                MapAndImport(importer, project);

                Assert.Equal(new[] { "Café design" }, TaskNames(project));
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>A summary collapsed over two subtasks: the imported rows fill the new tasks and leave the hidden ones be.</summary>
        [Fact]
        public void CsvIntoAProjectWithCollapsedTasksFillsTheNewTasks()
        {
            var project = EngineProject.Create();
            var summary = EngineProject.Add(project, "S", "1d");
            foreach (var name in new[] { "A", "B" })
                EngineProject.Add(project, name, "1d").SetField(Column.TASK_OUTLINE_LEVEL, "2");
            summary.Collapsed = true;
            var path = Path.Combine(Path.GetTempPath(), $"import-{Guid.NewGuid():N}.csv");
            // File.WriteAllText writes UTF-8 without a byte order mark.
            File.WriteAllText(path, Title(project, Column.TASK_NAME) + "\r\nX\r\nY\r\n");
            try
            {
                MapAndImport(new ImportFromExcelCsv(path), project);

                // X and Y come after the hidden subtasks, and S, A and B keep their names.
                Assert.Equal(new[] { "S", "A", "B", "X", "Y" }, TaskNames(project));
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>An unmapped column before Name: names indented by levels still lose their leading spaces.</summary>
        [Fact]
        public void IndentedNamesAfterAnUnmappedColumnAreTrimmed()
        {
            var project = EngineProject.Create();
            var path = Path.Combine(Path.GetTempPath(), $"import-{Guid.NewGuid():N}.csv");
            // "Scratch" matches no field title, so that column stays unmapped. "   Step" carries
            // the leading spaces that must be trimmed.
            File.WriteAllText(path, "Scratch," + Title(project, Column.TASK_NAME) + "\r\nx,Phase\r\ny,   Step\r\n");
            try
            {
                MapAndImport(new ImportFromExcelCsv(path), project);

                Assert.Equal(new[] { "Phase", "Step" }, TaskNames(project));
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// With weekends working, a Saturday and a Sunday of the project calendar work the hours of a weekday, and keep
        /// them in a project saved as MS Project XML.
        /// </summary>
        [Fact]
        public void WeekendsWorkingGivesWeekendDaysAWeekdaysHours()
        {
            var project = EngineProject.Create();
            var path = Path.Combine(Path.GetTempPath(), $"import-{Guid.NewGuid():N}.csv");
            File.WriteAllText(path, Title(project, Column.TASK_NAME) + "\r\nPlan\r\n");
            try
            {
                var importer = new ImportFromExcelCsv(path);
                // Set before MapAndImport, so the import applies it to the project calendar.
                importer.Model.WeekendsAreWorking = true;
                MapAndImport(importer, project);

                var calendar = project.GetProjectCalendar();
                // 3 June 2024 is a Monday, and 1 and 2 June are the Saturday and Sunday before it.
                var monday = calendar.getCalHours(new DateTime(2024, 6, 3));
                foreach (var day in new[] { new DateTime(2024, 6, 1), new DateTime(2024, 6, 2) })
                {
                    var hours = calendar.getCalHours(day);
                    // Compares both shifts and the day's total together, so one differing shift
                    // fails the whole tuple.
                    Assert.Equal((monday.FromTime1, monday.ToTime1, monday.FromTime2, monday.ToTime2, monday.IntervalTotal), (hours.FromTime1, hours.ToTime1, hours.FromTime2, hours.ToTime2, hours.IntervalTotal));
                }

                var xml = new MemoryStream();
                // Saving to XML and reading the project back shows the weekend hours survive the
                // format, not just the in-memory calendar.
                project.Save(xml, "XML");
                var reopened = new MPPFile(EngineProject.Lang);
                reopened.ImportFromXML(new MemoryStream(xml.ToArray()));
                calendar = reopened.GetProjectCalendar();
                Assert.Equal("Standard with weekend working", calendar.Name);
                // A weekday's eight working hours, now on Saturday and Sunday too.
                Assert.Equal(8.0, calendar.getCalHours(new DateTime(2024, 6, 1)).IntervalTotal);
                Assert.Equal(8.0, calendar.getCalHours(new DateTime(2024, 6, 2)).IntervalTotal);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void WorkbookLandsInTheProjectAndAMalformedOneIsRefused()
        {
            var project = EngineProject.Create();
            var workbookStream = new MemoryStream();
            using (var workbook = new XLWorkbook())
            {
                var sheet = workbook.Worksheets.Add("Tasks");
                sheet.Cell(1, 1).Value = Title(project, Column.TASK_NAME);
                sheet.Cell(1, 2).Value = Title(project, Column.TASK_DURATION);
                sheet.Cell(2, 1).Value = "Plan";
                sheet.Cell(2, 2).Value = "4d";
                sheet.Cell(3, 1).Value = "Ship";
                sheet.Cell(3, 2).Value = "1d";
                // ClosedXML writes the .xlsx into the memory stream, which then feeds the stream
                // constructor below.
                workbook.SaveAs(workbookStream);
            }

            var importer = new ImportFromExcelCsv(workbookStream, "plan.xlsx", true);
            // One worksheet was added, so its name is the only one listed.
            Assert.Equal(new[] { "Tasks" }, importer.GetSheetNames());
            MapAndImport(importer, project);

            Assert.Equal(new[] { "Plan", "Ship" }, TaskNames(project));
            // "4d" reads back as "4 days", as in the CSV test.
            Assert.Equal("4 days", ((ValdeTra.Mpp.Task)project.AllTasks[1]).GetTaskFieldText(Column.TASK_DURATION, 0, EngineProject.Lang));

            // Plain CSV text under an .xlsx name lacks a workbook's header. The test expects the
            // constructor to throw ExcelDataReader's HeaderException for it.
            var notAWorkbook = new MemoryStream(Encoding.ASCII.GetBytes("Name,Duration\nPlan,4d\n"));
            Assert.Throws<HeaderException>(() => new ImportFromExcelCsv(notAWorkbook, "broken.xlsx", true));
        }
    }
}
