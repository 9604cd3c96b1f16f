/*
 * Exercises the View, Resource and Project ribbon tabs by running the application on a saved
 * project with a script of control clicks and typed lines. After each run, a test checks either a
 * reopened copy of the file at Path or values that Action steps read from the open document on the
 * main loop. Run saves the given project through EngineProject.Save before every start, so Path
 * always names the file of the latest run. RunOnBusinessPlan wraps Run: it adds a first step that
 * stores an active business sign-in and makes UPSHelper reload it, and it removes that sign-in
 * afterwards even if the run throws. Two tests run the application on a background task with a
 * timeout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AppKit;
using Foundation;
using Newtonsoft.Json;
using ValdeTra.Mpp;
using Velvario.ProjectMac;
using Xunit;

namespace Velvario.Tests.App005
{
    /// <summary>The View, Resource and Project tabs, clicked on standard input.</summary>
    [Collection("Application")]
    public class ViewResourceProjectTabsTests
    {
        /// <summary>The project file the last run opened (and quit saved).</summary>
        static string Path;

        /// <summary>Starts the application on the project with the script on standard input.</summary>
        static void Run(MPPFile project, params object[] steps)
        {
            // Path is replaced on every run, and the tests that reopen the saved file read it
            // after Run returns.
            Path = EngineProject.Save(project, "tabs");
            TheApplication.Run(Path, steps);
        }

        /// <summary>
        /// Runs the application as a user signed in with an active business plan (as the account keeps it from an
        /// earlier sign-in, read once the application has started), which levelling and risk ask for; signed out
        /// again afterwards.
        /// </summary>
        static void RunOnBusinessPlan(MPPFile project, params object[] steps)
        {
            var defaults = NSUserDefaults.StandardUserDefaults;
            // The sign-in is a script step, so it runs on the main loop after the application has
            // started and before the first control is clicked.
            Action signIn = () =>
            {
                // The token and the subscription are stored as JSON strings under UPSHelper's
                // keys. The subscription runs from a day before the run to thirty days after it,
                // so it is active at the time of the run.
                defaults.SetString(JsonConvert.SerializeObject(new EmailToken { Email = "owner@example.test", Token = "token" }), UPSHelper.KEY_EMAIL_TOKEN);
                defaults.SetString(JsonConvert.SerializeObject(new SolroTro.SubscriptionResponse
                {
                    SubscriptionType = "PMO", SubscriptionStatus = "Active", TeamType = "Business", Role = "Editor",
                    StartDate = DateTime.Now.AddDays(-1), FinishDate = DateTime.Now.AddDays(30)
                }), UPSHelper.KEY_SUBSCRIPTION_RESPONSE);
                // Makes UPSHelper read both keys again, so the stored account takes effect in the
                // running process.
                UPSHelper.Instance.RefreshInformationFromStorage();
            };
            try
            {
                // The sign-in step is placed ahead of the caller's steps, so every caller step
                // runs signed in.
                Run(project, new object[] { signIn }.Concat(steps).ToArray());
            }
            finally
            {
                // Removing both keys and refreshing again leaves later tests signed out, even when
                // the run throws.
                defaults.RemoveObject(UPSHelper.KEY_EMAIL_TOKEN);
                defaults.RemoveObject(UPSHelper.KEY_SUBSCRIPTION_RESPONSE);
                UPSHelper.Instance.RefreshInformationFromStorage();
            }
        }

        /// <summary>
        /// Single throws unless exactly one MyDocument is open;
        /// FullScreenShortcutTogglesOnlyTheFrontDocument opens two documents and uses
        /// CurrentDocument instead.
        /// </summary>
        static MyDocument Document => NSDocumentController.SharedDocumentController.Documents.OfType<MyDocument>().Single();

        /// <summary>The task names in the rows of the shown screen's grid.</summary>
        static string[] Rows() =>
            ((INewScreen)Document.CurrentScreen).GetGridControl().TRows.Cast<AlveTra.GridControl.TRow>().Select(r => (r.Tag as Task)?.Name).ToArray();

        [Fact]
        public void TaskSheetShowsTheProjectsTasks()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            EngineProject.Add(f, "A", "3d");
            EngineProject.Add(f, "B", "2d");
            string[] rows = null;
            // The Task Sheet button is reached in the other-views popover, and the rows are read
            // while the sheet is shown.
            Run(f, "OtherTaskViewsPopover.taskSheetButton", (Action)(() => rows = Rows()), "quit");
            Assert.Equal(new[] { "A", "B" }, rows);
        }

        [Fact]
        public void SortByFinishFromTheRibbon()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            EngineProject.Add(f, "A", "3d");
            // Linking to "1" puts B after A. The finishes are then C after one day, A after three
            // and B after five, so Sort by finish gives C, A, B.
            EngineProject.Link(EngineProject.Add(f, "B", "2d"), "1");
            EngineProject.Add(f, "C", "1d");
            string[] rows = null;
            bool shown = false;
            // shown is read between the sort button and the popover's finish button, which shows
            // the popover was open when its button was pressed.
            Run(f, "MyDocument.sortButton", (Action)(() => shown = Document.sortTasksPopover.Shown),
                "SortTasksPopover.sortFinishButton", (Action)(() => rows = Rows()), "quit");
            Assert.True(shown);
            Assert.Equal(new[] { "C", "A", "B" }, rows);
        }

        /// <summary>
        /// Text1 renamed Budget and the tasks sorted by it in Sort By; Sort By opened again (showing the field's plain
        /// title) and Sort pressed keeps that sort.
        /// </summary>
        [Fact]
        public void SortByACustomNamedFieldSortsAgain()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            // The Text1 values are A=2, B=3 and C=1, so an ascending sort on Text1 gives C, A, B.
            foreach (var (name, text) in new[] { ("A", "2"), ("B", "3"), ("C", "1") })
                EngineProject.Add(f, name, "1d").SetField(Column.TASK_TEXT1, text);
            string[] rows = null;
            // The run is on a thread-pool task so the test thread can stop waiting after two
            // minutes if a step never returns. The renamed field is picked in Sort By by its
            // combined title, "Text1 (Budget)".
            var run = System.Threading.Tasks.Task.Run(() => Run(f, "MyDocument.customFieldsButton", "CustomFieldsDialog.fieldsListView[0]",
                "CustomFieldsDialog.renameButton", "RenameFieldDialog.newNameTextField=Budget", "RenameFieldDialog.okButton", "CustomFieldsDialog.okButton",
                "MyDocumentController.sortMenuItem", "SortByWindow.criteria1Combo=Text1 (Budget)", "SortByWindow.sortButton",
                "MyDocumentController.sortMenuItem", "SortByWindow.sortButton", (Action)(() => rows = Rows()), "quit"));
            // If the wait times out, the assertion fails with the message given, and rows is not
            // checked.
            Assert.True(run.Wait(TimeSpan.FromMinutes(2)), "the second sort never ended");
            Assert.Equal(new[] { "C", "A", "B" }, rows);
        }

        [Fact]
        public void CompareProjectsShowsTheComparedRows()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            EngineProject.Add(f, "Design", "3d");
            EngineProject.Link(EngineProject.Add(f, "Build", "5d"), "1");
            var bytes = new MemoryStream();
            // The project is saved to memory and reopened, giving v2 as a separate copy of the
            // same plan; v2 is then changed by lengthening Build and adding Deploy.
            f.Save(bytes, "MPP");
            var v2 = EngineProject.Reopen(bytes.ToArray(), "v2.mpp");
            EngineProject.Task(v2, "Build").SetField(Column.TASK_DURATION, "8d");
            // The Gantt Chart view is found through its localized name from EngineProject.Lang.
            v2.ActiveViewData = v2.Views[EngineProject.Lang.ValueForKey("kView_Gantt_Chart")];
            EngineProject.Add(v2, "Deploy", "1d");
            var v2Path = EngineProject.Save(v2, "compare");
            string[] rows = null;
            // The path of v2 follows the browse step as a plain line of the script. Rows are read
            // after OK, and the compared view is expected to list the tasks of both versions,
            // Deploy included.
            Run(f, "MyDocumentController.compareMenuItem", "CompareProjectsDialog.browseBtn", v2Path, "CompareProjectsDialog.okBtn",
                (Action)(() => rows = Rows()), "quit");
            Assert.Equal(new[] { "Design", "Build", "Deploy" }, rows);
        }

        [Fact]
        public void TypingIntoTheRowAfterTheLastSprintLeavesTheSprints()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            EngineProject.Add(f, "A", "3d");
            // Scrum is chosen, then sprints are managed: one value is typed into row 4 of the
            // grid, and then row 3 gets the same title.
            Run(f, "MyDocument.agileButton", "AgileMethodology.scrumRadioBtn", "AgileMethodology.okBtn", "MyDocument.scrumManageBtn",
                "ManageSprintsDialog.dataGrid[4,1]=Gamma", "ManageSprintsDialog.dataGrid[3,1]=Gamma", "ManageSprintsDialog.okBtn", "AppDelegate.saveMenuItem", "quit");
            var sprints = EngineProject.Reopen(File.ReadAllBytes(Path), Path).Sprints;
            // Four sprints remain after OK, so the value typed into row 4 made no new sprint, and
            // the fourth sprint carries the title typed into row 3.
            Assert.Equal(4, sprints.Count);
            Assert.Equal("Gamma", sprints[3].Title);
        }

        /// <summary>
        /// MS Project XML opened, sprints added through a custom date: the project read from the XML has the default
        /// sprints after the no-sprint entry, as a .mpp has, and they run on to that date.
        /// </summary>
        [Fact]
        public void SprintsThroughACustomDateAreAddedToAnOpenedXml()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            EngineProject.Add(f, "A", "3d");
            // Both files share one unique temporary name and differ only in their extension.
            string xml = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "sprints-" + Guid.NewGuid().ToString("N") + ".xml"), mpp = System.IO.Path.ChangeExtension(xml, ".mpp");
            using (var stream = File.Create(xml))
                f.Save(stream, "XML");
            // The XML file is opened directly instead of through Run. Save As is followed by the
            // .mpp path as a plain line, and the assertions reopen that file.
            TheApplication.Run(xml, "MyDocument.agileButton", "AgileMethodology.scrumRadioBtn", "AgileMethodology.okBtn",
                "MyDocument.scrumManageBtn", "ManageSprintsDialog.sprintThroughCombo=Custom date", "ManageSprintsDialog.customDatePicker=3/1/2027",
                "ManageSprintsDialog.okBtn", "AppDelegate.saveAsMenuItem", mpp, "quit");
            var sprints = EngineProject.Reopen(File.ReadAllBytes(mpp), mpp).Sprints.GetList();
            // Index 1 skips the entry at index 0, and the first real sprint is expected to start
            // on the project's first day.
            Assert.Equal(new DateTime(2026, 12, 14), sprints[1].Start.Date.Date);
            // Only a lower bound is checked: the last sprint ends on or after the custom date
            // picked.
            Assert.True(sprints.Last().Finish.Date >= new DateTime(2027, 3, 1));
        }

        /// <summary>Custom date chosen for the sprints but no date picked: OK saves no custom date.</summary>
        [Fact]
        public void SprintsThroughACustomDateLeftUnpickedSaveNoCustomDate()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            EngineProject.Add(f, "A", "3d");
            Run(f, "MyDocument.agileButton", "AgileMethodology.scrumRadioBtn", "AgileMethodology.okBtn", "MyDocument.scrumManageBtn",
                "ManageSprintsDialog.sprintThroughCombo=Custom date", "ManageSprintsDialog.okBtn", "AppDelegate.saveMenuItem", "quit");
            // Custom date is chosen but the date picker is never touched, and OK must leave
            // IsAgileFinishDateCustom false in the saved file.
            Assert.False(EngineProject.Reopen(File.ReadAllBytes(Path), Path).ProjectHeader.IsAgileFinishDateCustom);
        }

        /// <summary>A date typed over a selected date of the progress lines replaces it.</summary>
        [Fact]
        public void ADateTypedOverASelectedProgressLineDateReplacesIt()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            EngineProject.Add(f, "A", "3d");
            ValdeTra.Support.Collections.ArrayList dates = null;
            // The same cell [0,0] is typed twice, and the second date must replace the first,
            // leaving a single entry.
            Run(f, "MyDocument.progressLinesButton", "ProgressLinesDialog.displaySelectedCheckBox=on",
                "ProgressLinesDialog.selectedDatesGrid[0,0]=12/15/2026", "ProgressLinesDialog.selectedDatesGrid[0,0]=12/16/2026",
                "ProgressLinesDialog.okButton", (Action)(() => dates = Document.mppFile.ActiveViewData.ProgressLines.ProgressLinesDateList.List), "quit");
            // Only the Date part of each entry is compared, so a time of day stored with the date
            // does not matter.
            Assert.Equal(new[] { new DateTime(2026, 12, 16) }, dates.Cast<DateTime>().Select(d => d.Date).ToArray());
        }

        /// <summary>Progress lines every other week on Monday from the project start: one line each second Monday.</summary>
        [Fact]
        public void ProgressLinesEveryOtherWeekFallOnEachSecondMonday()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            EngineProject.Add(f, "A", "30d");
            // The status date is six weeks after the Monday the project starts, and the thirty-day
            // task keeps the project running past it.
            f.ProjectHeader.StatusDate = new DateTime(2027, 1, 25);
            ValdeTra.Support.Collections.ArrayList dates = null;
            Run(f, "MyDocument.progressLinesButton", "ProgressLinesDialog.displayProgressLinesCheckBox=on", "ProgressLinesDialog.weeklyRadioButton",
                "ProgressLinesDialog.everyWeeklyComboBox=Every other", "ProgressLinesDialog.mondayCheckBox=on", "ProgressLinesDialog.okButton",
                (Action)(() => dates = Document.mppFile.ActiveViewData.ProgressLines.ProgressLinesRecurringInterval.Date), "quit");
            // Every other Monday from the start falls at 0, 14 and 28 days. The fourth such
            // Monday, at 42 days, is the status date itself and is not among the dates expected.
            Assert.Equal(new[] { new DateTime(2026, 12, 14), new DateTime(2026, 12, 28), new DateTime(2027, 1, 11) },
                dates.Cast<DateTime>().ToArray());
        }

        [Fact]
        public void LevelAllDelaysTheOverallocatedResourcesTask()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            var a = EngineProject.Add(f, "A", "3d");
            var c = EngineProject.Add(f, "C", "4d");
            EngineProject.AddResource(f, "Bob");
            a.SetField(Column.TASK_RESOURCE_NAMES, "Bob");
            // Both tasks use the same resource from the same start, so that resource is
            // overallocated before levelling.
            c.SetField(Column.TASK_RESOURCE_NAMES, "Bob");
            // Levelling is run under RunOnBusinessPlan, which stores the business sign-in before
            // the first control is clicked.
            RunOnBusinessPlan(f, "MyDocument.teamLevellAllButton", "LevelAllDialog.okButton", "LevelingResultsDialog.okButton", "quit");

            var saved = EngineProject.Reopen(File.ReadAllBytes(Path), Path);
            Assert.Equal(new DateTime(2026, 12, 14, 8, 0, 0), EngineProject.Task(saved, "A").Start);
            // A keeps its start at 8:00 on the first day. C moves to 8:00 on the fourth working
            // day, right after A's three days.
            Assert.Equal(new DateTime(2026, 12, 17, 8, 0, 0), EngineProject.Task(saved, "C").Start);
        }

        /// <summary>Level Resource with every resource checked levels them, as Level All does.</summary>
        [Fact]
        public void LevelResourcesDelaysTheCheckedResourcesTask()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            var a = EngineProject.Add(f, "A", "3d");
            var c = EngineProject.Add(f, "C", "4d");
            EngineProject.AddResource(f, "Bob");
            a.SetField(Column.TASK_RESOURCE_NAMES, "Bob");
            c.SetField(Column.TASK_RESOURCE_NAMES, "Bob");
            // Select All checks every resource before OK, so the result is expected to match Level
            // All.
            RunOnBusinessPlan(f, "MyDocument.teamLevelResourceButton", "LevelResourcesDialog.selectAllButton", "LevelResourcesDialog.okButton", "LevelingResultsDialog.okButton", "quit");

            Assert.Equal(new DateTime(2026, 12, 17, 8, 0, 0), EngineProject.Task(EngineProject.Reopen(File.ReadAllBytes(Path), Path), "C").Start);
        }

        /// <summary>MS Project XML opened: its resources are the merged ones leveling reads, as an .mpp's are.</summary>
        [Fact]
        public void LevelAllDelaysTheOverallocatedResourcesTaskOfAnOpenedXml()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            var a = EngineProject.Add(f, "A", "3d");
            var c = EngineProject.Add(f, "C", "4d");
            EngineProject.AddResource(f, "Bob");
            a.SetField(Column.TASK_RESOURCE_NAMES, "Bob");
            c.SetField(Column.TASK_RESOURCE_NAMES, "Bob");
            string xml = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "level-" + Guid.NewGuid().ToString("N") + ".xml"), mpp = System.IO.Path.ChangeExtension(xml, ".mpp");
            using (var stream = File.Create(xml))
                f.Save(stream, "XML");
            // This run opens the XML file and saves it as .mpp with no sign-in step. C is still
            // expected to move to the same start as in the .mpp case.
            TheApplication.Run(xml, "MyDocument.teamLevellAllButton", "LevelAllDialog.okButton", "LevelingResultsDialog.okButton", "AppDelegate.saveAsMenuItem", mpp, "quit");

            Assert.Equal(new DateTime(2026, 12, 17, 8, 0, 0), EngineProject.Task(EngineProject.Reopen(File.ReadAllBytes(mpp), mpp), "C").Start);
        }

        [Fact]
        public void ABaselineSetFromTheRibbonIsSavedAtQuit()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            EngineProject.Add(f, "A", "3d");
            // No save step comes before quit, so the baseline read below is what quitting wrote to
            // Path.
            Run(f, "MyDocument.baselineButton", "BaselinePopover.setBaselineButton", "SetBaselineDialog.okButton", "quit");

            var saved = EngineProject.Reopen(File.ReadAllBytes(Path), Path);
            // The baseline start equals A's scheduled start, 8:00 on the project's first day.
            Assert.Equal(new DateTime(2026, 12, 14, 8, 0, 0), EngineProject.Task(saved, "A").BaselineStart);
        }

        [Fact]
        public void GroupFromTheRibbonShowsItsGroupRows()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            EngineProject.Add(f, "A", "3d");
            string[] rows = null;
            // The group is picked by the popover path "groupPopover/Milestones".
            Run(f, "MyDocument.groupButton", "MyDocument.groupPopover/Milestones", (Action)(() => rows = Rows()), "quit");
            // The group header row comes first; its tag's name is the group label, and A follows
            // it.
            Assert.Equal(new[] { "Milestone: No", "A" }, rows);
        }

        /// <summary>
        /// A filter of the project, Start within a date it gives itself and a date asked of the user, applied from
        /// More Filters: OK on the date asked keeps both dates, and the tasks starting between them are shown.
        /// </summary>
        [Fact]
        public void AFilterAskingOneOfItsTwoDatesShowsTheTasksBetweenThem()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            EngineProject.Add(f, "A", "2d");
            EngineProject.Link(EngineProject.Add(f, "B", "3d"), "1");
            EngineProject.Link(EngineProject.Add(f, "C", "1d"), "2");
            // IS_WITHIN takes two values: a fixed start as a VALUE, and an end as a READ value
            // shown under the prompt "To:".
            var row = new Filter.Row { FieldID = Column.TASK_START, Test = Filter.TestTypes.IS_WITHIN };
            row.Values.Add(new FilterValue { ValueType = FilterValue.ValueTypes.VALUE, DataType = FilterValue.DataTypes.DATE, Value = new DateTime(2026, 12, 16) });
            row.Values.Add(new FilterValue { ValueType = FilterValue.ValueTypes.READ, DataType = FilterValue.DataTypes.DATE, Text = "To:", Value = new DateTime(2026, 12, 18, 23, 59, 0) });
            // RequestValues is set, and the script answers the FilterValues dialog with OK.
            var filter = new Filter { Name = "A started in range", Type = ClassType.TASK, RequestValues = true, Rows = new ValdeTra.Support.Collections.ArrayList { row } };
            string[] rows = null;
            // The filter is added inside an Action on the main loop, so it joins the Filters of
            // the document the application opened, not those of f.
            var run = System.Threading.Tasks.Task.Run(() => Run(f, (Action)(() => Document.mppFile.Filters.Add(filter)), "MyDocumentController.filterMenuItem",
                "MoreFiltersWindow.filtersTable[0]", "MoreFiltersWindow.applyButton", "FilterValues.buttonOK", (Action)(() => rows = Rows()), "quit"));
            Assert.True(run.Wait(TimeSpan.FromMinutes(2)), "the filter's OK never ended");
            // A runs on the first two days and B on the next three, which end on the READ value's
            // day, while C starts after that. So only B starts within the range, and the fixed
            // first value must still hold its date after OK.
            Assert.Equal(new DateTime(2026, 12, 16), ((FilterValue)row.Values[0]).Value);
            Assert.Equal(new[] { "B" }, rows);
        }

        [Fact]
        public void HideSubtasksCollapsesTheSelectedSummary()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            EngineProject.Add(f, "Design", "1d");
            // Setting outline level 2 puts Build under Design, which makes Design a summary with
            // one subtask.
            EngineProject.Add(f, "Build", "2d").SetField(Column.TASK_OUTLINE_LEVEL, "2");
            Run(f, "NewGanttChartScreen.gridControl@20,45", "MyDocument.outlineButton", "OutlinePopoverVelvario.hideSubtasksButton", "quit");
            // Collapsed is read from the file that quit saved, and it shows that Hide Subtasks
            // acted on Design.
            Assert.True(EngineProject.Task(EngineProject.Reopen(File.ReadAllBytes(Path), Path), "Design").Collapsed);
        }

        [Fact]
        public void SaveWhileGroupedKeepsTheOutlineLevels()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            EngineProject.Add(f, "A", "3d");
            Run(f, "MyDocument.groupButton", "MyDocument.groupPopover/Milestones", "AppDelegate.saveMenuItem", "quit");
            // Grouping adds header rows to the grid, but the saved task keeps outline level 1.
            Assert.Equal(1, EngineProject.Task(EngineProject.Reopen(File.ReadAllBytes(Path), Path), "A").OutlineLevel);
        }

        [Fact]
        public void ResourceInformationKeepsAWorkResourcesCalendar()
        {
            // The first resource of the built project is the one the assertions read back through
            // AllResources[0].
            var f = EngineProject.Build();
            RunOnBusinessPlan(f, "MyDocument.viewResourceSheetButton", "NewResourceSheetScreen.gridControl@20,45", "MyDocument.resourceInfoButton",
                "ResourceInfoDialog.okButton", "AppDelegate.saveMenuItem", "quit");

            var bob = (Resource)EngineProject.Reopen(File.ReadAllBytes(Path), Path).AllResources[0];
            Assert.Equal(MPPResourceTypeEnum.WORK, bob.Type.ResourceType);
            // OK in Resource Information with nothing changed must keep the resource a work
            // resource on the Standard base calendar.
            Assert.Equal("Standard", bob.BaseCalendar);
        }

        [Fact]
        public void ResourceInformationKeepsAStandardRateTypedIntoTheCostGrid()
        {
            var f = EngineProject.Build();
            // The value 40 is typed into the first cell of the cost grid, and the saved resource's
            // standard rate is expected to be 40.
            RunOnBusinessPlan(f, "MyDocument.viewResourceSheetButton", "NewResourceSheetScreen.gridControl@20,45", "MyDocument.resourceInfoButton",
                "ResourceInfoDialog.costGrid[0,0]=40", "ResourceInfoDialog.okButton", "AppDelegate.saveMenuItem", "quit");

            var bob = (Resource)EngineProject.Reopen(File.ReadAllBytes(Path), Path).AllResources[0];
            Assert.Equal(40m, bob.StandardRate.Cost);
        }

        /// <summary>
        /// Project Information under the deadline and max cost status method, costs shown as "1,000.00 $": a
        /// deadline typed in is kept on OK, the max cost the field shows being read back as a valid amount.
        /// </summary>
        [Fact]
        public void ProjectInformationKeepsADeadlineWithTheCostSymbolAfterASpace()
        {
            var f = EngineProject.Build();
            f.CurrencySettings.SymbolPosition = 3;
            f.UpdateCurrencyFormat();
            f.ProjectTaskStatusMethod.SetTaskStatusMethod(new ValdeTra.src.support.TaskStatusMethod.TaskStatusMethodModel
                { TaskStatusMethodType = ValdeTra.src.support.TaskStatusMethod.ProjectTaskStatusMethod.DEADLINE_MAX_COST, MaxCostFieldId = 1, StatusTableId = -1 });
            RunOnBusinessPlan(f, "MyDocument.projectInfoButton", "ProjectInfoWindow.deadlineDate=1/29/2027", "ProjectInfoWindow.okButton",
                "AppDelegate.saveMenuItem", "quit");

            // The task with UniqueID 0 is read as the project itself, which holds the project
            // deadline.
            var project = EngineProject.Reopen(File.ReadAllBytes(Path), Path).getTaskByUniqueID(0);
            Assert.Equal(new DateTime(2027, 1, 29), project.Deadline.Date.Date);
        }

        [Fact]
        public void ProtectEditingFromTheRibbonIsSaved()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            EngineProject.Add(f, "A", "3d");
            try
            {
                // SetLicense runs inside the script, after the sign-in step, so the license
                // reflects the business plan. The call in the finally block comes after
                // RunOnBusinessPlan has removed the sign-in, and the null-conditional call skips
                // it when there is no instance.
                RunOnBusinessPlan(f, (Action)(() => AppDelegate.Instance.SetLicense()), "MyDocument.protectPlanButton", "ProtectPlanPopover.protectEditingButton",
                    "ProtectEditingDialogController.passwordInput=pw", "ProtectEditingDialogController.okButton",
                    "ConfirmPasswordDialogController.passwordInput=pw", "ConfirmPasswordDialogController.okButton", "quit");
            }
            finally
            {
                AppDelegate.Instance?.SetLicense();
            }
            // AreAnyRestriction being true in the reopened file shows that the password protection
            // was saved at quit.
            Assert.True(EngineProject.Reopen(File.ReadAllBytes(Path), Path).RestrictionManager.AreAnyRestriction);
        }

        /// <summary>An email selected in the permissions of Protect Editing is removed: the project is protected without it.</summary>
        [Fact]
        public void AnEmailRemovedFromTheProtectEditingPermissionsIsNotSaved()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            EngineProject.Add(f, "A", "3d");
            // The email is stored before the run, so the permissions table starts with it
            // selectable as row 0.
            f.RestrictionManager.ProjectAccessData.TeamMemberEmails.Add("ann@example.test");
            try
            {
                RunOnBusinessPlan(f, (Action)(() => AppDelegate.Instance.SetLicense()), "MyDocument.protectPlanButton", "ProtectPlanPopover.protectEditingButton",
                    "ProtectEditingDialogController.permissionsButton", "PermissionsDialogController.emailsTableView[0]", "PermissionsDialogController.removeButton",
                    "PermissionsDialogController.okButton", "ProtectEditingDialogController.passwordInput=pw", "ProtectEditingDialogController.okButton",
                    "ConfirmPasswordDialogController.passwordInput=pw", "ConfirmPasswordDialogController.okButton", "quit");
            }
            finally
            {
                AppDelegate.Instance?.SetLicense();
            }
            var saved = EngineProject.Reopen(File.ReadAllBytes(Path), Path).RestrictionManager;
            Assert.True(saved.AreAnyRestriction);
            // Protection is still saved, but with no team member emails left.
            Assert.Empty(saved.ProjectAccessData.TeamMemberEmails);
        }

        /// <summary>
        /// A field removed in the dialog that modifies a group of Allow Edit Fields, which is then cancelled,
        /// stays in the group.
        /// </summary>
        [Fact]
        public void AFieldRemovedFromAGroupInACancelledModifyStaysInIt()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            EngineProject.Add(f, "A", "3d");
            var group = new ValdeTra.support.RestrictProjectEditing.Model.FieldGroupModel { GroupName = "Names", Type = ClassType.TASK, FieldList = { Column.TASK_NAME } };
            // The dialog is built directly on the main loop around the group object. Reading
            // Window loads it so the following steps can reach its controls.
            Run(f, (Action)(() => _ = new Velvario.ProjectMac.Dialogs.RestrictProjectEditing.AllowEditFields.NewFieldDialogController(Document.mppFile, group).Window),
                "NewFieldDialogController.selectedFieldsTableView[0]", "NewFieldDialogController.removeFieldButton", "NewFieldDialogController.cancelButton", "quit");

            // The group object passed in is checked directly, so any in-place edit the dialog made
            // and did not undo would show here.
            Assert.Equal(new[] { Column.TASK_NAME }, group.FieldList);
        }

        /// <summary>
        /// A group renamed in the dialog that modifies it comes back as a new group on OK: the group given stays
        /// as it was until Allow Edit Fields' own OK puts the new one in its place.
        /// </summary>
        [Fact]
        public void AGroupRenamedInModifyComesBackAsANewGroupOnOk()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            EngineProject.Add(f, "A", "3d");
            var group = new ValdeTra.support.RestrictProjectEditing.Model.FieldGroupModel
            {
                GroupName = "Names", Type = ClassType.TASK, FieldList = { Column.TASK_NAME },
                AccessDataModel = new ValdeTra.support.RestrictProjectEditing.Model.AccessDataModel { Password = "pw" }
            };
            ValdeTra.support.RestrictProjectEditing.Model.FieldGroupModel modified = null;
            // OkButtonActivated captures the group handed back on OK. If it is never called,
            // modified stays null and the assertion sees null as the second name.
            Run(f, (Action)(() => _ = new Velvario.ProjectMac.Dialogs.RestrictProjectEditing.AllowEditFields.NewFieldDialogController(Document.mppFile, group) { OkButtonActivated = m => modified = m }.Window),
                "NewFieldDialogController.titleInput=Titles", "NewFieldDialogController.okButton", "quit");

            // The original keeps "Names" while the returned group carries "Titles", so OK must
            // hand back a separate object.
            Assert.Equal(new[] { "Names", "Titles" }, new[] { group.GroupName, modified?.GroupName });
        }

        [Fact]
        public void RiskIsEnabledFromTheRibbon()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            EngineProject.Add(f, "A", "3d");
            bool enabled = false;
            ViewData view = null;
            // The risk button first shows an alert whose options button opens Options, where risk
            // management is switched on.
            RunOnBusinessPlan(f, "MyDocument.riskBtn", "RiskNotEnabledAlert.optionsButton", "OptionsDialog.enableRiskManagementCheck=on",
                "OptionsDialog.okButton", (Action)(() => (enabled, view) = (Document.mppFile.RiskManagement.Enabled, Document.mppFile.ActiveViewData)), "quit");
            Assert.True(enabled);
            // the risk view is shown, grouped by the risk field
            Assert.Equal("Risk View", view.EnglishName);
            // The first row of the view's grouping is expected to be the project's risk field.
            Assert.Equal(view.mFile.RiskManagement.RiskFieldId, ((Group.GroupBy)view.Group.Rows[0]).FieldName);
        }

        /// <summary>
        /// With risk management on, a file opened against a global template with no groups has its
        /// risk view, and risk management turns on for it.
        /// </summary>
        [Fact]
        public void RiskManagementWorksWithAGlobalTemplateWithNoGroups()
        {
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            var ms = new MemoryStream();
            // The file is saved before the global template's groups are cleared, so the stream
            // holds the project as it was, and the reopen meets a template with no groups.
            f.Save(ms, "MPP");
            f.Global.Groups.Clear();
            var available = ValdeTra.src.support.RiskManagement.RiskManagementSystem.FeatureAvailable;
            // FeatureAvailable is static, so its earlier value is kept and restored in the finally
            // block to keep it from leaking into other tests.
            ValdeTra.src.support.RiskManagement.RiskManagementSystem.FeatureAvailable = true;
            try
            {
                var g = new MPPFile(new MemoryStream(ms.ToArray()), "plan.mpp", f.Lang, false, f.Global);
                Assert.Contains(g.Views.Values, v => v.EnglishName == "Risk View");
                // Risk management is enabled on outline code 1, and RiskFieldId must then report
                // that field.
                g.RiskManagement.Enable(Column.TASK_OUTLINE_CODE1);
                Assert.Equal(Column.TASK_OUTLINE_CODE1, g.RiskManagement.RiskFieldId);
            }
            finally
            {
                ValdeTra.src.support.RiskManagement.RiskManagementSystem.FeatureAvailable = available;
            }
        }

        /// <summary>
        /// On the Resource Sheet grouped by Resource Type, the group row collapsed and expanded again with its
        /// outline symbol (x = 83 in its Name cell) stays expanded when a resource is inserted.
        /// </summary>
        [Fact]
        public void AResourceGroupExpandedAgainStaysExpandedWhenTheSheetRefreshes()
        {
            bool expanded = false;
            // The outline symbol is clicked twice, collapsing the group and then expanding it; a
            // click lower in the grid and Insert then add a resource, which refreshes the sheet.
            Run(EngineProject.Build(), "MyDocument.viewResourceSheetButton", "MyDocument.groupButton", "MyDocument.groupPopover/Resource Type",
                "NewResourceSheetScreen.gridControl@83,45", "NewResourceSheetScreen.gridControl@83,45",
                "NewResourceSheetScreen.gridControl@20,67", "AppDelegate.insertMenuItem",
                (Action)(() => expanded = ((INewScreen)Document.CurrentScreen).GetGridControl().TRows.Cast<AlveTra.GridControl.TRow>()
                    .Single(r => (r.Tag as Resource)?.Name == "Type: Work").Expanded), "quit");
            Assert.True(expanded);
        }

        /// <summary>
        /// Command-Control-F pressed with a second project open (the first edited, so it stays open): the project in
        /// front goes full screen, the other stays.
        /// </summary>
        [Fact]
        public void FullScreenShortcutTogglesOnlyTheFrontDocument()
        {
            bool[] full = null;
            // Inserting a task edits the first document so it stays open when the blank project
            // opens in front.
            Run(EngineProject.Build(), "MyDocument.insertTaskButton", "AppDelegate.blankProjectMenuItem", (Action)(() =>
            {
                var window = MyDocument.CurrentDocument.WindowControllers[0].Window;
                // The key event is a key down for "f" with Command and Control held, sent to the
                // front document's window.
                window.SendEvent(NSEvent.KeyEvent(NSEventType.KeyDown, default, NSEventModifierMask.CommandKeyMask | NSEventModifierMask.ControlKeyMask,
                    0, window.WindowNumber, null, "f", "f", false, 3));
                // Each entry compares "is the front document" with "is in full screen", so it is
                // true for a front window in full screen or a back window out of it. Two trues
                // mean exactly the front document toggled.
                full = NSDocumentController.SharedDocumentController.Documents.OfType<MyDocument>().Select(d => d == MyDocument.CurrentDocument == d.IsInFullScreenMode()).ToArray();
            }), "quit");
            Assert.Equal(new[] { true, true }, full);
        }
    }
}
