using System.Globalization;
using System.IO;
using System.Text;
using CylaNex;
using Xunit;

namespace Velvario.Tests.Reports
{
    public class ClassicReportTests
    {
        [Fact]
        public void TaskReportPrintsEachTaskWithItsDates()
        {
            var texts = ReportPages.Print(ReportPages.Reports(ReportPages.Project()).GetReport(ReportsStandardEnum.Task));
            Assert.Equal(new[] { "1", "ID", "A", "Name", "3 days", "Duration", "12/14/26 8:00 AM", "Start", "12/16/26 5:00 PM", "Finish",
                "2", "B", "2 days", "12/17/26 8:00 AM", "12/18/26 5:00 PM",
                "", "Predecessors", "Bob", "Resource Names", "1", "" }, texts);
        }

        [Fact]
        public void CashFlowReportPrintsEachTasksCostInItsWeek()
        {
            var texts = ReportPages.Print(ReportPages.Reports(ReportPages.Project()).GetReport(ReportsStandardEnum.CashFlow));
            Assert.Equal(new[] { "12/13/26", "12/20/26", "Total", "A", "$240.00", "$240.00", "B", "Total", "$240.00", "$240.00" }, texts);
        }

        [Fact]
        public void TaskUsageReportPrintsTheAssignmentsWork()
        {
            var texts = ReportPages.Print(ReportPages.Reports(ReportPages.Project()).GetReport(ReportsStandardEnum.TaskUsage));
            Assert.Equal(new[] { "12/13/26", "Total", "A", "24 hrs", "24 hrs", "Bob", "24 hrs", "24 hrs", "B", "Total", "24 hrs", "24 hrs" }, texts);
        }

        [Fact]
        public void TaskReportExportsItsRowsAsCsv()
        {
            var report = ReportPages.Reports(ReportPages.Project()).GetReport(ReportsStandardEnum.Task);
            var stream = new MemoryStream();
            report.Export("Task.csv", stream);
            var lines = Encoding.UTF8.GetString(stream.ToArray()).Replace('\u202f', ' ').Split('\n');
            var sep = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
            Assert.Equal(string.Join(sep, "ID", "(Indicators)", "Name", "Duration", "Start", "Finish", "Predecessors", "Resource Names"), lines[3].TrimEnd('\r'));
            Assert.Equal(string.Join(sep, "\"1\"", "\"\"", "\"A\"", "\"3 days\"", "\"12/14/26 8:00 AM\"", "\"12/16/26 5:00 PM\"", "\"\"", "\"Bob\""), lines[4].TrimEnd('\r'));
            Assert.Equal(string.Join(sep, "\"2\"", "\"\"", "\"B\"", "\"2 days\"", "\"12/17/26 8:00 AM\"", "\"12/18/26 5:00 PM\"", "\"1\"", "\"\""), lines[5].TrimEnd('\r'));
        }
    }
}
