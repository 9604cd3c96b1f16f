/*
 * Saves a standard test project as .mpp or as MS Project XML, opens it again, and uses
 * AssertSameProject to check that the tasks, the link, the resource, its assignment and the
 * calendars survived. Other cases cover XML opened and scheduled as the application does, a
 * contoured assignment, and password-protected saves including a large one. They also cover a link
 * with a lag, the exceptions raised for files that are not projects, and an emoji in the comments.
 * MppEncryption is set on the MPPFile class, not on a single file.
 */
using System;
using System.IO;
using System.Linq;
using ValdeTra.Mpp;
using Velvario.Crypto;
using Xunit;

namespace Velvario.Tests.Engine033
{
    public class FileRoundTripTests
    {
        /// <summary>
        /// Expects A (3 days) with Bob, B (2 days) after it, Bob as the only resource, and the
        /// Standard and Night shift calendars. Task here is the engine's task type.
        /// </summary>
        private static void AssertSameProject(MPPFile f)
        {
            Task a = EngineProject.Task(f, "A"), b = EngineProject.Task(f, "B");
            Assert.NotNull(a);
            Assert.NotNull(b);
            Assert.Equal("3 days", a.Duration.ToString());
            Assert.Equal("2 days", b.Duration.ToString());
            // B must start on the working day after A's finish: 3 days later when A ends on a
            // Friday, otherwise the next day.
            Assert.Equal(a.Finish.Date.Date.AddDays(a.Finish.Date.DayOfWeek == DayOfWeek.Friday ? 3 : 1), b.Start.Date.Date);
            Assert.Equal(a.VisibleID.ToString(), b.Predecessors.ToString());
            Assert.Equal(new[] { "Bob" }, f.AllResources.Cast<Resource>().Select(r => r.Name).ToArray());
            // Assignments without a resource are skipped, so exactly one assignment with a
            // resource must remain.
            var asg = a.ResourceAssignments.Cast<ResourceAssignment>().Single(r => r.Resource != null);
            Assert.Equal("Bob", asg.Resource.Name);
            Assert.Equal(MPPResourceTypeEnum.WORK, asg.Resource.Type.ResourceType);
            Assert.Equal("Bob", a.ResourceNames.ToString());
            // The 24 hours are A's 3 days of 8 hours.
            Assert.Equal(24.0, asg.Work.Span().TotalHours);
            var calendars = f.BaseCalendars.Cast<MPXCalendar>().ToDictionary(c => c.Name);
            Assert.Equal(new[] { "Night shift", "Standard" }, calendars.Keys.OrderBy(n => n).ToArray());
            // 19 December 2026 is a Saturday: Standard does not work it, and Night shift does.
            var saturday = new DateTime(2026, 12, 19);
            Assert.False(calendars["Standard"].isWorkingDate(saturday));
            Assert.True(calendars["Night shift"].isWorkingDate(saturday));
            Assert.Equal("Standard", asg.Resource.ResourceCalendar.BaseCalendar.Name);
        }

        [Fact]
        public void ProjectSavedAsMppOpensAgainWithItsTasksLinksResourcesAndAssignments()
        {
            var f = EngineProject.Build();
            AssertSameProject(f);

            var ms = new MemoryStream();
            f.Save(ms, "MPP");
            var g = EngineProject.Reopen(ms.ToArray(), "out.mpp");

            AssertSameProject(g);
            // Dates are compared with the project as it was before saving, not only within the
            // reopened file.
            Assert.Equal(EngineProject.Task(f, "A").Start.Date, EngineProject.Task(g, "A").Start.Date);
            Assert.Equal(EngineProject.Task(f, "B").Finish.Date, EngineProject.Task(g, "B").Finish.Date);
        }

        [Fact]
        public void ProjectSavedAsMsProjectXmlImportsAgainWithItsTasksLinksResourcesAndAssignments()
        {
            var f = EngineProject.Build();
            var ms = new MemoryStream();
            f.Save(ms, "XML");
            // The XML must carry the MS Project schema namespace.
            Assert.Contains("http://schemas.microsoft.com/project", System.Text.Encoding.UTF8.GetString(ms.ToArray()));

            var g = new MPPFile(EngineProject.Lang);
            g.ImportFromXML(new MemoryStream(ms.ToArray()));

            AssertSameProject(g);
            Assert.Equal(EngineProject.Task(f, "B").Finish.Date, EngineProject.Task(g, "B").Finish.Date);
        }

        /// <summary>MS Project XML's resource of unique ID 0 becomes no resource, as in the .mpp readers.</summary>
        [Fact]
        public void MsProjectXmlResourceOfUniqueId0IsNoResource()
        {
            var ms = new MemoryStream();
            EngineProject.Build().Save(ms, "XML");
            // Inserts a resource of unique ID 0 as the first entry of Resources; the import must
            // still yield Bob alone.
            string xml = System.Text.Encoding.UTF8.GetString(ms.ToArray()).Replace("<Resources>", "<Resources><Resource><UID>0</UID><ID>0</ID><Type>1</Type></Resource>");
            var g = new MPPFile(EngineProject.Lang);
            g.ImportFromXML(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml)));
            Assert.Equal(new[] { "Bob" }, g.AllResources.Cast<Resource>().Select(r => r.Name).ToArray());
        }

        /// <summary>
        /// MS Project XML opened as the application opens it (imported into a new project, then
        /// scheduled) keeps the assignments' work and cost, and saves as .mpp, on a 7.5-hour day.
        /// </summary>
        [Fact]
        public void MsProjectXmlOpenedKeepsWorkAndCostAndSavesAsMpp()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            // With a 7.5-hour day, A's one day of work is 7.5 hours, and at Bob's rate of 10 its
            // cost is 75.
            f.DefaultSettings.setDefaultHoursInDay = 7.5f;
            var a = EngineProject.Add(f, "A", "1d");
            EngineProject.AddResource(f, "Bob").SetField(Column.RESOURCE_STANDARD_RATE, "10");
            a.SetField(Column.TASK_RESOURCE_NAMES, "Bob");
            var xml = new MemoryStream();
            f.Save(xml, "XML");

            // The XML is read into a file made over a fresh project and then passed through
            // Import(true), which are the steps the application takes when opening a file.
            var g = new MPPFile(EngineProject.Lang, true, EngineProject.Create());
            g.ImportFromXML(new MemoryStream(xml.ToArray()));
            g.Import(true);
            var a2 = EngineProject.Task(g, "A");
            Assert.Equal((7.5, 75m), (a2.Work.Span().TotalHours, a2.Cost.Cost));
            // The save must not throw; its output is not read.
            g.Save(new MemoryStream(), "MPP");
        }

        /// <summary>
        /// A contoured assignment (a turtle works 70% of its span at its units) keeps its work as
        /// the application opens its project, which schedules it, saves it as .mpp, and opens and
        /// saves that again.
        /// </summary>
        [Fact]
        public void ContouredAssignmentKeepsItsWorkThroughOpenAndSave()
        {
            var f = EngineProject.Build();
            var ra = EngineProject.Task(f, "A").ResourceAssignments.Cast<ResourceAssignment>().Single(r => r.Resource != null);
            // The 16.8 hours are 70% of the 24 hours that A's 3 days give.
            ra.WorkContour = new MPPWorkContour(f, MPPWorkContourEnum.TURTLE);
            ra.Work = new MPPWork(f, TimeSpan.FromHours(16.8));
            var xml = new MemoryStream();
            f.Save(xml, "XML");

            var g = new MPPFile(EngineProject.Lang, true, EngineProject.Create());
            g.ImportFromXML(new MemoryStream(xml.ToArray()));
            g.Import(true);
            var mpp = new MemoryStream();
            g.Save(mpp, "MPP");
            var h = EngineProject.Reopen(mpp.ToArray(), "turtle.mpp");
            h.Import(true);
            var again = new MemoryStream();
            h.Save(again, "MPP");

            // The work is checked after the XML import, after reopening the .mpp, and after saving
            // that file again. Rounding to 2 decimals absorbs floating-point drift.
            foreach (var file in new[] { g, h, EngineProject.Reopen(again.ToArray(), "again.mpp") })
                Assert.Equal(16.8, Math.Round(EngineProject.Task(file, "A").ResourceAssignments.Cast<ResourceAssignment>().Single(r => r.Resource != null).Work.Span().TotalHours, 2));
        }

        [Fact]
        public void ProjectSavedWithAPasswordOpensWithItAndRefusesAWrongOne()
        {
            // The encryption is a static setting on MPPFile, not on the file being saved.
            MPPFile.MppEncryption = new MppEncryption();
            var f = EngineProject.Build();
            f.PasswordProtection = "s3cret";
            var ms = new MemoryStream();
            f.Save(ms, "MPP");

            // Opening a protected file without a password throws. MPPPassword then checks
            // candidate passwords and decrypts the stream that the MPPFile constructor opens.
            Assert.Throws<MPPPasswordException>(() => EngineProject.Reopen(ms.ToArray(), "locked.mpp"));
            var pass = new MPPPassword(new MemoryStream(ms.ToArray()));
            Assert.True(pass.IsProtected());
            Assert.False(pass.IsCorrect("wrong"));
            Assert.True(pass.IsCorrect("s3cret"));
            var g = new MPPFile(pass.Decrypt(), "locked.mpp", EngineProject.Lang, false, null);
            AssertSameProject(g);
        }

        [Fact]
        public void LargeProjectSavedWithAPasswordOpensWithIt()
        {
            MPPFile.MppEncryption = new MppEncryption();
            var f = EngineProject.Build();
            // Twenty tasks with 60,000-character notes, each made distinct by its index, make the
            // file large.
            var note = new string('n', 60000);
            for (int i = 0; i < 20; i++)
                EngineProject.Add(f, "Step " + i, "1d").SetField(Column.TASK_NOTES, note + i);
            f.PasswordProtection = "s3cret";
            var ms = new MemoryStream();
            // The save runs as a task limited to 3 minutes, so a stuck save fails the test instead
            // of hanging it. Task is fully qualified because the bare name means the engine's task
            // type.
            Assert.True(System.Threading.Tasks.Task.Run(() => f.Save(ms, "MPP")).Wait(TimeSpan.FromMinutes(3)));

            var pass = new MPPPassword(new MemoryStream(ms.ToArray()));
            Assert.True(pass.IsCorrect("s3cret"));
            var g = new MPPFile(pass.Decrypt(), "large.mpp", EngineProject.Lang, false, null);
            AssertSameProject(g);
            Assert.NotNull(EngineProject.Task(g, "Step 19"));
        }

        [Fact]
        public void LinkLagAndTypeSurviveSaveAndReopen()
        {
            var f = EngineProject.Build();
            Task a = EngineProject.Task(f, "A"), b = EngineProject.Task(f, "B");
            // A start-to-start link with a 1-day lag puts B's start a day after A's start. After
            // reopening, the lag reads back as "+1 day".
            b.SetField(Column.TASK_PREDECESSORS, a.VisibleID + "SS+1d");
            Assert.Equal(a.Start.Date.Date.AddDays(1), b.Start.Date.Date);

            var ms = new MemoryStream();
            f.Save(ms, "MPP");
            var g = EngineProject.Reopen(ms.ToArray(), "lag.mpp");
            Assert.Equal(a.VisibleID + "SS+1 day", EngineProject.Task(g, "B").Predecessors.ToString());
        }

        [Fact]
        public void FilesThatAreNotProjectsEndInTheErrorTheReaderRaises()
        {
            // 4096 zero bytes raise MPXException with the message "Invalid file.".
            var notCompound = Assert.Throws<MPXException>(() => EngineProject.Reopen(new byte[4096], "zeros.mpp"));
            Assert.Equal("Invalid file.", notCompound.Message);

            var ms = new MemoryStream();
            EngineProject.Build().Save(ms, "MPP");
            // Assert.Throws demands the exact type, so the half-length file must raise a plain
            // Exception, not a subclass, with a message that starts with MPPFile.process.
            var truncated = Assert.Throws<Exception>(() => EngineProject.Reopen(ms.ToArray().Take((int)ms.Length / 2).ToArray(), "half.mpp"));
            Assert.StartsWith("MPPFile.process", truncated.Message);

            // An unknown format name yields empty output, which is reported as a plain Exception.
            var unknown = Assert.Throws<Exception>(() => EngineProject.Build().Save(new MemoryStream(), "DOC"));
            Assert.Equal("The generated file is empty.", unknown.Message);
        }

        /// <summary>A project whose comments hold an emoji saves as .mpp and opens again.</summary>
        [Fact]
        public void CommentsWithAnEmojiSaveAndOpenAgain()
        {
            var f = EngineProject.Build();
            // The emoji lies outside the Basic Multilingual Plane and is stored as a surrogate
            // pair. Only the text before it is compared after reopening.
            f.ProjectHeader.Comments = "Launch \U0001F680";
            var ms = new MemoryStream();
            f.Save(ms, "MPP");
            var g = EngineProject.Reopen(ms.ToArray(), "emoji.mpp");
            AssertSameProject(g);
            Assert.StartsWith("Launch ", g.ProjectHeader.Comments);
        }
    }
}
