using System;
using System.IO;
using System.Linq;
using ValdeTra.Mpp;
using Xunit;

namespace Velvario.Tests.App005
{
    [Collection("Application")]
    public class ChangeWorkingTimeTests
    {
        /// <summary>
        /// Change Working Time: a name typed into the Name cell of an exception the calendar already
        /// holds renames it (the cell edits as text, as its column does); File > Save As writes it.
        /// </summary>
        [Fact]
        public void ANameTypedOverAnExceptionRenamesIt()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            EngineProject.Add(f, "Design", "2d");
            var holiday = f.GetProjectCalendar().addCalendarException(-1);
            holiday.Name = "Holiday";
            holiday.FromDate = holiday.ToDate = new DateTime(2026, 12, 16);
            string path = EngineProject.Save(f, "cwt");
            string saved = Path.ChangeExtension(path, ".saved.mpp");

            TheApplication.Main(new StringReader("MyDocument.changeWorkingTimeButton\nChangeWorkingTime.exceptionsGrid[0,0]=Renamed\nChangeWorkingTime.okButton\nAppDelegate.saveAsMenuItem\n" + saved + "\nquit\n"), path);

            var g = EngineProject.Reopen(File.ReadAllBytes(saved), saved);
            Assert.Equal(new[] { "Renamed" }, g.GetProjectCalendar().Exceptions.Select(e => e.Name).ToArray());
        }
    }
}
