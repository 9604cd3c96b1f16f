using System;
using System.IO;
using System.Linq;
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
            calendar.AddEvent("Design", new DateTime(2024, 3, 5, 9, 0, 0), new DateTime(2024, 3, 7, 17, 30, 0), TimeSpan.FromMinutes(-15));
            calendar.AddEvent("Build", new DateTime(2024, 3, 8, 8, 0, 0), new DateTime(2024, 3, 12, 16, 0, 0), TimeSpan.MinValue);

            string[] lines;
            using (var reader = new StreamReader(calendar.Serialize()))
                lines = reader.ReadToEnd().Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);

            Assert.Equal("BEGIN:VCALENDAR", lines.First());
            Assert.Equal("END:VCALENDAR", lines.Last());
            Assert.Contains("X-WR-CALNAME:Plan", lines);
            Assert.Equal(2, lines.Count(l => l == "BEGIN:VEVENT"));
            var design = lines.SkipWhile(l => l != "SUMMARY:Design").TakeWhile(l => l != "END:VEVENT").ToList();
            Assert.Equal(new[] { "SUMMARY:Design", "DTSTART:20240305T090000", "DTEND:20240307T173000", "BEGIN:VALARM", "TRIGGER:-PT15M", "ACTION:DISPLAY", "END:VALARM", "TRANSP:TRANSPARENT" }, design);
            var build = lines.SkipWhile(l => l != "SUMMARY:Build").TakeWhile(l => l != "END:VEVENT").ToList();
            Assert.Equal(new[] { "SUMMARY:Build", "DTSTART:20240308T080000", "DTEND:20240312T160000", "TRANSP:TRANSPARENT" }, build);
        }
    }
}
