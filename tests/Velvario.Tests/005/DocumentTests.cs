using System;
using System.IO;
using System.Linq;
using System.Reflection;
using AppKit;
using ValdeTra.Mpp;
using Velvario.ProjectMac;
using Xunit;

namespace Velvario.Tests.App005
{
    /// <summary>
    /// A document's life through the application: started as the README does, with the user's lines
    /// on standard input, on projects the engine wrote; what was saved is read back with the engine.
    /// </summary>
    [Collection("Application")]
    public class DocumentTests
    {
        static string Temp(string name) => Path.Combine(Path.GetTempPath(), name + "-" + Guid.NewGuid().ToString("N") + ".mpp");

        /// <summary>Design (2 days) and Build (3 days), saved to a new file.</summary>
        static string Project(string password = null)
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            EngineProject.Add(f, "Design", "2d");
            EngineProject.Add(f, "Build", "3d");
            f.PasswordProtection = password;
            return EngineProject.Save(f, "project");
        }

        static void Run(string lines, params string[] args)
        {
            TheApplication.Main(new StringReader(lines), args);
        }

        static MPPFile Reopen(string path) => EngineProject.Reopen(File.ReadAllBytes(path), path);

        static string[] Names(MPPFile f) => f.AllTasks.Cast<Task>().Where(t => t.ID > 0).Select(t => t.Name).ToArray();

        /// <summary>A file opened is first in File > Open Recent, and choosing it there opens it again.</summary>
        [Fact]
        public void OpenRecentOpensTheFileOpenedLast()
        {
            string path = Project();
            Run("quit\n", path);

            var recent = (NSMenu)typeof(AppDelegate).GetProperty("recentMenu", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(AppDelegate.Instance);
            Assert.Equal(Path.GetFileName(path), recent.Items[0].Title);
            recent.Items[0].PerformClick();
            var document = NSDocumentController.SharedDocumentController.Documents.OfType<MyDocument>().Single();
            document.Close();
            Assert.Equal(path, document.FileUrl.Path);
            Assert.Equal(new[] { "Design", "Build" }, Names(document.mppFile));
        }

        /// <summary>File > New > Scrum Project makes a Scrum project, and saves it so.</summary>
        [Fact]
        public void NewScrumProjectIsSavedAsScrum()
        {
            string path = Temp("scrum");
            Run("AppDelegate.newFromScrumMenuItem\nAppDelegate.saveAsMenuItem\n" + path + "\nquit\n");

            Assert.Equal(MPPFile.AgileMethodologies.Scrum, Reopen(path).AgileMethodology);
        }

        /// <summary>
        /// New from Existing opens a copy with no file: File > Close asks to save the edited copy (Save),
        /// which takes a new path, closes the copy and leaves the existing project as it was.
        /// </summary>
        [Fact]
        public void ClosePromptSavesANewFromExistingCopyToANewFile()
        {
            string existing = Project(), copy = Temp("copy");
            Run("AppDelegate.newFromExistingMenuItem\n" + existing + "\nMyDocument.insertTaskButton\nAppDelegate.closeMenuItem\n" + copy + "\nquit\n");

            Assert.Empty(NSDocumentController.SharedDocumentController.Documents);
            Assert.Equal(3, Names(Reopen(copy)).Length);
            Assert.Equal(new[] { "Design", "Build" }, Names(Reopen(existing)));
        }

        /// <summary>New from Existing on a file that is no project tells so in an alert, and the application goes on to quit.</summary>
        [Fact]
        public void NewFromExistingOnAFileThatIsNoProjectTellsSo()
        {
            string bad = Temp("bad");
            File.WriteAllText(bad, "This is no project file.");
            Run("AppDelegate.newFromExistingMenuItem\n" + bad + "\nquit\n");

            Assert.Empty(NSDocumentController.SharedDocumentController.Documents);
        }

        /// <summary>
        /// A Project 2010+ file with a password asks for it when it opens; given the right one it opens,
        /// and saved again (Save in the prompt of quit) it keeps the password.
        /// </summary>
        [Fact]
        public void PasswordOpensAProtectedFile()
        {
            MPPFile.MppEncryption = new Velvario.Crypto.MppEncryption();
            string path = Project("secret");
            TheApplication.Main(new PasswordInput("secret", "PasswordDialog.okButton\nMyDocument.insertTaskButton\nquit\n"), path);

            Assert.Throws<MPPPasswordException>(() => Reopen(path));
            using (var decrypted = new Velvario.Crypto.MppEncryption().Decrypt(File.OpenRead(path), "secret"))
                Assert.Equal(3, Names(new MPPFile(decrypted, path, EngineProject.Lang, false, null)).Length);
        }

        /// <summary>
        /// Standard input that first types the password into the prompt once it shows (the stand-in has
        /// no line that types yet), then gives the lines.
        /// </summary>
        sealed class PasswordInput : StringReader
        {
            string password;

            public PasswordInput(string password, string lines) : base(lines) => this.password = password;

            public override string ReadLine()
            {
                for (int wait = 0; password != null && wait < 1000; wait++, System.Threading.Thread.Sleep(10))
                    if (NSApplication.SharedApplication.ModalWindow?.WindowController is Velvario.ProjectMac.Dialogs.PasswordDialog prompt)
                    {
                        ((NSTextField)prompt.GetType().GetProperty("passwordText", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(prompt)).StringValue = password;
                        password = null;
                    }
                return base.ReadLine();
            }
        }

        /// <summary>
        /// Report > Compare Projects with a later version (Build takes 5 days): the Entry comparison
        /// shows each task's duration in both and the difference, here saved with the project.
        /// </summary>
        [Fact]
        public void CompareProjectsShowsTheDurationsOfBoth()
        {
            string path = Project(), later = Temp("later");
            var f = Reopen(path);
            f.Import(true);
            EngineProject.Task(f, "Build").SetField(Column.TASK_DURATION, "5d");
            using (var stream = File.Create(later))
                f.Save(stream, "MPP");

            Run("MyDocumentController.compareMenuItem\nCompareProjectsDialog.browseBtn\n" + later + "\nCompareProjectsDialog.okBtn\nAppDelegate.saveMenuItem\nquit\n", path);

            var build = EngineProject.Task(Reopen(path), "Build");
            Assert.Equal(new[] { "3 days", "5 days", "-2 days" }, new[] { build.Text4, build.Text5, build.Text6 });
        }

        /// <summary>
        /// A project saved as a new file after Compare Projects opens again, on the Task Sheet in the
        /// file's own Entry table (the comparison table is the session's, not the file's).
        /// </summary>
        [Fact]
        public void AProjectSavedAfterACompareOpensAgain()
        {
            string path = Project(), saved = Temp("saved");
            Run("MyDocumentController.compareMenuItem\nCompareProjectsDialog.browseBtn\n" + Project() + "\nCompareProjectsDialog.okBtn\nAppDelegate.saveAsMenuItem\n" + saved + "\nquit\n", path);
            Run("quit\n", saved);

            Assert.Equal(EngineProject.Lang.ValueForKey("kTable_Entry"), AlveTra.Global.app.mFile.ActiveViewData.Table?.Name);
        }

        /// <summary>
        /// Report > Dashboard opens a dashboard of two projects; Export To > Dashboard writes its
        /// definition, which Report > Dashboard opens again with the tasks of both projects (the last
        /// project shown).
        /// </summary>
        [Fact]
        public void ExportedDashboardOpensAgain()
        {
            string first = Project(), second = Project(), dashboard = Path.ChangeExtension(Temp("dashboard"), ".xml"), exported = Path.ChangeExtension(Temp("exported"), ".xml");
            File.WriteAllText(dashboard, "<Dashboard><Project>" + first + "</Project><Project>" + second + "</Project></Dashboard>");
            Run("MyDocumentController.dashboardMenuItem\n" + dashboard + "\nMyDocumentController.exportToDashboardMenuItem\n" + exported
                + "\nMyDocumentController.dashboardMenuItem\n" + exported + "\nquit\n", first);

            var file = AlveTra.Global.app.mFile;
            Assert.True(file.IsDashboardFile);
            Assert.Equal(new[] { "Design", "Build", "Design", "Build" }, Names(file));
        }

        /// <summary>
        /// A dashboard's top row spans its projects as it opens: a 10-day project and a shorter one
        /// give it the 10-day project's finish (it ran to the day the dashboard was opened).
        /// </summary>
        [Fact]
        public void DashboardTopRowRunsToTheLastFinish()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            EngineProject.Add(f, "Design", "10d");
            string longer = EngineProject.Save(f, "longer"), dashboard = Path.ChangeExtension(Temp("dashboard"), ".xml");
            File.WriteAllText(dashboard, "<Dashboard><Project>" + longer + "</Project><Project>" + Project() + "</Project></Dashboard>");
            Task top = null;
            TheApplication.Run(longer, "MyDocumentController.dashboardMenuItem", dashboard, (Action)(() => top = AlveTra.Global.app.mFile.ProjectTask), "quit");

            Assert.Equal(new DateTime(2026, 12, 25, 17, 0, 0), top.Finish.Date);
            Assert.Equal("10 days", top.Duration.ToString());
        }

        /// <summary>A dashboard whose subtasks were shown, which cannot be saved, closes at quit: no document is left.</summary>
        [Fact]
        public void AnEditedDashboardClosesAtQuit()
        {
            string dashboard = Path.ChangeExtension(Temp("dashboard"), ".xml");
            File.WriteAllText(dashboard, "<Dashboard><Project>" + Project() + "</Project><Project>" + Project() + "</Project></Dashboard>");
            Run("MyDocumentController.dashboardMenuItem\n" + dashboard + "\nMyDocument.outlineButton\nOutlinePopoverVelvario.showSubTasksButton\nquit\n");

            Assert.Empty(NSDocumentController.SharedDocumentController.Documents);
        }

        /// <summary>
        /// Without a subscription, Import from Excel refuses the CSV chosen before it opens: the open
        /// project stays open, and a task inserted next lands in it (saved at quit).
        /// </summary>
        [Fact]
        public void RefusedCsvImportLeavesTheProjectOpen()
        {
            string path = Project(), csv = Path.ChangeExtension(Temp("plan"), ".csv");
            File.WriteAllText(csv, "Name,Duration\nTest,2d\n");
            Run("MyDocumentController.importFromExcelMenuItem\n" + csv + "\nMyDocument.insertTaskButton\nquit\n", path);

            Assert.Equal(3, Names(Reopen(path)).Length);
        }

        /// <summary>Indent and Outdent on the first task, which change nothing, leave the project unedited: quit saves nothing.</summary>
        [Fact]
        public void AnIndentThatChangesNothingIsNoEdit()
        {
            string path = Project();
            File.SetLastWriteTimeUtc(path, new DateTime(2026, 1, 1));
            Run("NewGanttChartScreen.gridControl@20,45\nMyDocument.indentButton\nMyDocument.outdentButton\nquit\n", path);

            Assert.Equal(new DateTime(2026, 1, 1), File.GetLastWriteTimeUtc(path));
        }

        /// <summary>A file saved on the Task Sheet opens on it: saved again, the Task Sheet is its view.</summary>
        [Fact]
        public void AFileOpensOnTheViewItWasSavedOn()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            f.ActiveViewData = f.Views[f.Lang.ValueForKey("kView_Task_Sheet")];
            string path = Temp("sheet"), copy = Temp("copy");
            using (var stream = File.Create(path))
                f.Save(stream, "MPP");
            Run("AppDelegate.saveAsMenuItem\n" + copy + "\nquit\n", path);

            Assert.Equal(f.Lang.ValueForKey("kView_Task_Sheet"), Reopen(copy).DefaultViewName);
        }
    }
}
