/*
 * Builds a project with two tasks and one resource using the engine and exports it through
 * ExportToExcelProcess.CreateExcel into a stream. It then reopens that stream with ClosedXML to
 * check each sheet's headers and rows. The model chooses which sheets are written and their names.
 * It also maps engine columns to header text, and assignment columns pair a column id with the
 * class, task or resource, it is read from.
 */
using System.Collections.Generic;
using System.Linq;
using ClosedXML.Excel;
using JalveZo;
using ValdeTra.Mpp;
using Xunit;

namespace Velvario.Tests.ExportToExcel004
{
    /// <summary>
    /// Being in the Engine collection keeps this test from running in parallel with the other tests
    /// of that collection.
    /// </summary>
    [Collection("Engine")]
    public class ExportToExcelProcessTests
    {
        [Fact]
        public void WorkbookHoldsTheProjectRowsUnderTheMappedColumns()
        {
            var project = EngineProject.Create();
            var design = EngineProject.Add(project, "Design", "3d");
            EngineProject.Add(project, "Build", "2d");
            EngineProject.AddResource(project, "Bob");
            // Assigning by name puts Bob on Design only, so the Assignments sheet expects exactly
            // one data row, Design and Bob.
            design.SetField(Column.TASK_RESOURCE_NAMES, "Bob");

            var model = new ExportToExcelModel
            {
                ShouldExportTasks = true,
                ShouldExportResources = true,
                ShouldExportAssignments = true,
                ShouldExportIncludeHeaders = true,
                TasksSheetName = "Tasks",
                ResourcesSheetName = "People",
                AssignmentsSheetName = "Assignments",
                TaskColumns = new List<ColumnIdAndExcelName>
                {
                    new ColumnIdAndExcelName { ColumnId = Column.TASK_NAME, ExcelColumnName = "Task" },
                    new ColumnIdAndExcelName { ColumnId = Column.TASK_DURATION, ExcelColumnName = "Length" },
                },
                ResourceColumns = new List<ColumnIdAndExcelName>
                {
                    new ColumnIdAndExcelName { ColumnId = Column.RESOURCE_NAME, ExcelColumnName = "Who" },
                },
                AssignmentColumns = new List<ColumnNameIdAndType>
                {
                    new ColumnNameIdAndType { ColumnName = "Task", ColumnIdAndType = new ColumnIdAndType(Column.TASK_NAME, ClassType.Task) },
                    new ColumnNameIdAndType { ColumnName = "Resource", ColumnIdAndType = new ColumnIdAndType(Column.RESOURCE_NAME, ClassType.Resource) },
                },
                Platform = Platform.Mac,
            };

            using var stream = new ExportToExcelProcess().CreateExcel(project, model);
            // The stream is rewound so ClosedXML reads the workbook from its first byte, whatever
            // position CreateExcel left it at.
            stream.Position = 0;
            using var workbook = new XLWorkbook(stream);

            var tasks = workbook.Worksheet("Tasks");
            Assert.Equal(new[] { "Task", "Length" }, Row(tasks, 1, 2));
            // Durations are written as display text, so "3d" is expected as "3 days" and not as a
            // number.
            Assert.Equal(new[] { "Design", "3 days" }, Row(tasks, 2, 2));
            Assert.Equal(new[] { "Build", "2 days" }, Row(tasks, 3, 2));
            Assert.True(tasks.Row(4).IsEmpty());

            var people = workbook.Worksheet("People");
            Assert.Equal(new[] { "Who" }, Row(people, 1, 1));
            Assert.Equal(new[] { "Bob" }, Row(people, 2, 1));

            var assignments = workbook.Worksheet("Assignments");
            Assert.Equal(new[] { "Task", "Resource" }, Row(assignments, 1, 2));
            Assert.Equal(new[] { "Design", "Bob" }, Row(assignments, 2, 2));
            Assert.True(assignments.Row(3).IsEmpty());
        }

        /// <summary>
        /// Reads cells 1 to columns of one row as strings. ClosedXML numbers rows and columns from
        /// 1, so Row(tasks, 1, 2) is the header pair in A1 and B1.
        /// </summary>
        static string[] Row(IXLWorksheet sheet, int row, int columns) =>
            Enumerable.Range(1, columns).Select(column => sheet.Cell(row, column).GetString()).ToArray();
    }
}
