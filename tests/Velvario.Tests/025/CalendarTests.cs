/*
 * Checks the iCalendar text made by Calendar.Serialize and by exporting a project task. The
 * serialized stream is split into non-empty lines, and each event's lines from SUMMARY up to
 * END:VEVENT are compared in order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ValdeTra.Mpp;
using Velvario.ICal.Standard;
using Xunit;

namespace Velvario.Tests.ICal025
{
    public class CalendarTests
    {
        [Fact]
        public void CalendarWithTwoEventsSerializesToIcs()
        {
            var calendar = new Calendar();
            calendar.SetName("Plan");
            // A reminder of minus 15 minutes is expected to become a VALARM whose trigger is
            // -PT15M.
            calendar.AddEvent("Design", new DateTime(2024, 3, 5, 9, 0, 0), new DateTime(2024, 3, 7, 17, 30, 0), TimeSpan.FromMinutes(-15));
            // TimeSpan.MinValue as the reminder gives no VALARM block, as the expected Build lines
            // show.
            calendar.AddEvent("Build", new DateTime(2024, 3, 8, 8, 0, 0), new DateTime(2024, 3, 12, 16, 0, 0), TimeSpan.MinValue);

            string[] lines;
            using (var reader = new StreamReader(calendar.Serialize()))
                lines = reader.ReadToEnd().Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);

            Assert.Equal("BEGIN:VCALENDAR", lines.First());
            Assert.Equal("END:VCALENDAR", lines.Last());
            Assert.Contains("X-WR-CALNAME:Plan", lines);
            Assert.Equal(2, lines.Count(l => l == "BEGIN:VEVENT"));
            // SkipWhile and TakeWhile give the event's lines without END:VEVENT, so the property
            // order is checked. Times are written without a trailing Z.
            var design = lines.SkipWhile(l => l != "SUMMARY:Design").TakeWhile(l => l != "END:VEVENT").ToList();
            Assert.Equal(new[] { "SUMMARY:Design", "DTSTART:20240305T090000", "DTEND:20240307T173000", "BEGIN:VALARM", "TRIGGER:-PT15M", "ACTION:DISPLAY", "END:VALARM", "TRANSP:TRANSPARENT" }, design);
            var build = lines.SkipWhile(l => l != "SUMMARY:Build").TakeWhile(l => l != "END:VEVENT").ToList();
            Assert.Equal(new[] { "SUMMARY:Build", "DTSTART:20240308T080000", "DTEND:20240312T160000", "TRANSP:TRANSPARENT" }, build);
        }

        [Fact]
        public void ExportedTaskNotesAndResourcesAreOneEscapedDescription()
        {
            var f = EngineProject.Create(new DateTime(2024, 3, 4));
            EngineProject.AddResource(f, "Ann");
            EngineProject.AddResource(f, "Bob");
            var design = EngineProject.Add(f, "Design", "3d");
            design.SetField(Column.TASK_RESOURCE_NAMES, "Ann,Bob");
            design.SetField(Column.TASK_NOTES, f.GetNotesRTF("Book the room"));
            var bytes = new MemoryStream();
            // The project is saved as MPP and reopened, so the export runs on the project as read
            // back from its bytes.
            f.Save(bytes, "MPP");
            var reopened = EngineProject.Reopen(bytes.ToArray(), "Plan.mpp");

            string[] lines;
            // The reminder is TimeSpan.MinValue, as in the first test, and only the reopened
            // Design task is exported.
            using (var reader = new StreamReader(reopened.GetCalendarStream(new List<Task> { EngineProject.Task(reopened, "Design") }, TimeSpan.MinValue, true, true, true, true)))
                lines = reader.ReadToEnd().Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);

            // Notes and resource names form one DESCRIPTION. Following RFC 5545 text escaping, the
            // newline between them is written as \n and the comma as \,.
            Assert.Contains(@"DESCRIPTION:Book the room\nAnn\,Bob", lines);
        }
    }
}
