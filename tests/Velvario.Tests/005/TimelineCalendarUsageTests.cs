/*
 * Drives the application end to end over the timeline, the enhanced calendar and Task Usage. Each
 * test builds a small project, saves it through Run and hands TheApplication a script of control
 * names and typed values ending in "quit". It then either reopens the saved file with Saved or
 * SavedView, or reads values that an Action step captured on the main loop while the document was
 * open. Path is static state shared by Run and Saved, so Saved always reads the file of the most
 * recent run. The xUnit Collection attribute puts this class with the other application tests so
 * they do not run in parallel.
 */
using System;
using System.IO;
using System.Linq;
using AppKit;
using ValdeTra.Mpp;
using Velvario.EnhancedCalendar.SharedModels.Enums;
using Velvario.ProjectMac;
using Velvario.ProjectMac.PVScreens.EnhancedCalendarView;
using Xunit;

namespace Velvario.Tests.App005
{
    /// <summary>The timeline's tasks, the enhanced calendar and the tables of Task Usage, clicked on standard input.</summary>
    [Collection("Application")]
    public class TimelineCalendarUsageTests
    {
        /// <summary>The project file the last run opened (and saved).</summary>
        static string Path;

        /// <summary>A blank project with tasks A (3 days) and B (2 days).</summary>
        static MPPFile Project()
        {
            // The start day is fixed so that the dates asserted later stay the same on every run.
            // A and B are added in this order, and the tests that list task names expect exactly
            // these two, in this order.
            var f = EngineProject.Create(new DateTime(2026, 12, 14));
            EngineProject.Add(f, "A", "3d");
            EngineProject.Add(f, "B", "2d");
            return f;
        }

        /// <summary>Starts the application on the project (or the last run's file) with the script on standard input.</summary>
        static void Run(MPPFile project, params object[] steps)
        {
            // A null project skips saving, so the run reopens the file the previous Run used;
            // AFileSavedOnTheEnhancedCalendarReopensOnIt relies on this to open the file its first
            // run saved.
            if (project != null)
            {
                Path = EngineProject.Save(project, "timeline");
            }
            // TheApplication.Run returns only after the script's "quit", and then rethrows the
            // first exception any Action step raised.
            TheApplication.Run(Path, steps);
        }

        /// <summary>
        /// Reads the file's bytes afresh on each call, so a call made between two saves and a call
        /// made after the run return different snapshots.
        /// </summary>
        static MPPFile Saved() => EngineProject.Reopen(File.ReadAllBytes(Path), Path);

        /// <summary>
        /// Single throws when no view, or more than one view, has that English name, so the test
        /// fails instead of reading the wrong view.
        /// </summary>
        static ViewData SavedView(string englishName) => Saved().Views.Values.Single(v => v.EnglishName == englishName);

        [Fact]
        public void NewTaskBarAndMilestoneFromTheTimelineRibbonAreSavedOnTheTimeline()
        {
            // Both ribbon buttons are pressed while the timeline is shown, and the save before
            // quit writes the new bar and milestone to Path.
            Run(Project(), "MyDocument.viewTimelineButton", "TimelineRibbonBand.addNewTaskBarButton",
                "TimelineRibbonBand.addNewMilestoneButton", "AppDelegate.saveMenuItem", "quit");

            var saved = Saved();
            var timeline = saved.Views.Values.Single(v => v.ScreenType == ScreenTypes.TIMELINE).TimelineDefinition;
            // Single requires exactly one task and exactly one milestone marked OnTimeline. The
            // unique IDs held by the timeline are cast to int to look the tasks up in the saved
            // project.
            var bar = saved.getTaskByUniqueID((int)timeline.Tasks.Single(t => t.OnTimeline).TaskUniqueID);
            var milestone = saved.getTaskByUniqueID((int)timeline.Milestones.Single(t => t.OnTimeline).TaskUniqueID);
            Assert.Equal(new[] { "<New Task>", "<New Task>" }, new[] { bar.Name, milestone.Name });
            Assert.True(milestone.Milestone.Bool);
        }

        [Fact]
        public void OneUndoTakesBackANewTimelineMilestoneAndItsPlaceOnTheTimeline()
        {
            Run(Project(), "MyDocument.viewTimelineButton", "TimelineRibbonBand.addNewMilestoneButton",
                "MyDocument.viewGanttChartButton", "AppDelegate.undoMenuItem", "AppDelegate.saveMenuItem", "quit");

            var saved = Saved();
            // Rows with UniqueID 0 and null rows are dropped so that only the user's tasks are
            // compared; after one undo, only A and B may remain.
            Assert.Equal(new[] { "A", "B" }, saved.AllTasks.Cast<Task>().Where(t => t.UniqueID != 0 && !t.IsNull).Select(t => t.Name));
            Assert.DoesNotContain(saved.Views.Values.Single(v => v.ScreenType == ScreenTypes.TIMELINE).TimelineDefinition.Milestones, m => m.OnTimeline);
        }

        [Fact]
        public void EditUndoAndRedoOnTheTimelineTakeBackAndBringBackANewMilestone()
        {
            MPPFile undone = null;
            // The Action runs on the main loop after the first save has been handled and before
            // redo is typed, so undone holds the file as it stood between the two saves.
            Run(Project(), "MyDocument.viewTimelineButton", "TimelineRibbonBand.addNewMilestoneButton", "AppDelegate.undoMenuItem",
                "AppDelegate.saveMenuItem", (Action)(() => undone = Saved()), "AppDelegate.redoMenuItem", "AppDelegate.saveMenuItem", "quit");

            string[] names(MPPFile f) => f.AllTasks.Cast<Task>().Where(t => t.UniqueID != 0 && !t.IsNull).Select(t => t.Name).ToArray();
            Assert.Equal(new[] { "A", "B" }, names(undone));
            Assert.Equal(new[] { "A", "B", "<New Task>" }, names(Saved()));
        }

        [Fact]
        public void ExistingTasksTickedInAddTasksToTimelineAreSavedOnTheTimeline()
        {
            // Column 0 of row 2 in the Add Tasks to Timeline outline is ticked; the assertion
            // below expects this to put B, and only B, on the timeline.
            Run(Project(), "MyDocument.viewTimelineButton", "TimelineRibbonBand.addExistingTaskButton",
                "AddTasksToTimeline.taskOutlineView[2,0]=on", "AddTasksToTimeline.okButton", "AppDelegate.saveMenuItem", "quit");

            var saved = Saved();
            var timeline = saved.Views.Values.Single(v => v.ScreenType == ScreenTypes.TIMELINE).TimelineDefinition;
            Assert.Equal(new[] { "B" }, timeline.Tasks.Where(t => t.OnTimeline).Select(t => saved.getTaskByUniqueID((int)t.TaskUniqueID).Name));
        }

        [Fact]
        public void TheEnhancedCalendarsTextStylesAreSaved()
        {
            Run(Project(), "MyDocument.enhancedCalendarViewButton", "MyDocument.textStylesButton",
                "EnhnancedCalendarTextStylesDialog.comboBoxFields=Name,Duration", "EnhnancedCalendarTextStylesDialog.okButton",
                "AppDelegate.saveMenuItem", "quit");

            // No style was picked in comboBoxStyles, so the fields are expected on the first style
            // in the order they were typed.
            Assert.Equal(new[] { Column.TASK_NAME, Column.TASK_DURATION }, Saved().EnhancedCalendarDefinition.Styles[0].FieldsList);
        }

        [Fact]
        public void AnEnhancedCalendarStyleChosenByNameGetsTheFields()
        {
            Run(Project(), "MyDocument.enhancedCalendarViewButton", "MyDocument.textStylesButton",
                "EnhnancedCalendarTextStylesDialog.comboBoxStyles=Critical Tasks", "EnhnancedCalendarTextStylesDialog.comboBoxFields=Name,Finish",
                "EnhnancedCalendarTextStylesDialog.okButton", "AppDelegate.saveMenuItem", "quit");

            var styles = Saved().EnhancedCalendarDefinition.Styles;
            // Only the style chosen by name gets Name and Finish. The milestone style is checked
            // to still hold Name alone, which shows that the fields did not spread to other
            // styles.
            Assert.Equal(new[] { Column.TASK_NAME, Column.TASK_FINISH }, styles.Single(s => s.Type == EnhancedCalendarTextStyleTypeEnum.CriticalTasks).FieldsList);
            Assert.Equal(new[] { Column.TASK_NAME }, styles.Single(s => s.Type == EnhancedCalendarTextStyleTypeEnum.MilestoneTasks).FieldsList);
        }

        [Fact]
        public void AFileSavedOnTheEnhancedCalendarReopensOnIt()
        {
            Run(Project(), "MyDocument.enhancedCalendarViewButton", "AppDelegate.saveMenuItem", "quit");
            object shown = null;
            // The second run gets a null project, so it reopens the file the first run saved. The
            // Action reads the screen shown as that document opens.
            Run(null, (Action)(() => shown = NSDocumentController.SharedDocumentController.Documents.OfType<MyDocument>().Single().CurrentScreen), "quit");

            Assert.IsType<EnhancedCalendarScreen>(shown);
        }

        /// <summary>
        /// A project whose enhanced calendar names a calendar it no longer has shows the enhanced calendar on the
        /// project calendar.
        /// </summary>
        [Fact]
        public void AnEnhancedCalendarOfACalendarNoLongerThereShowsTheProjectCalendar()
        {
            Run(Project(), "MyDocument.enhancedCalendarViewButton", "AppDelegate.saveMenuItem", "quit");
            var f = Saved();
            // The calendar name is set to one the project does not have, and the next Run saves
            // this changed project before starting.
            f.EnhancedCalendarDefinition.CalendarName = "Night";
            Run(f, "MyDocument.enhancedCalendarViewButton", "AppDelegate.saveMenuItem", "quit");

            // Opening the enhanced calendar falls back to the project calendar, and the save
            // writes its name in place of the missing one.
            Assert.Equal("Standard", Saved().EnhancedCalendarDefinition.CalendarName);
        }

        /// <summary>
        /// The calendar timescale dialog made on the project file lists the file's calendars as its
        /// window loads, the project's own marked.
        /// </summary>
        [Fact]
        public void TheCalendarTimescaleDialogMadeOnTheFileListsItsCalendars()
        {
            System.Collections.Generic.IList<string> listed = null;
            Run(Project(), (Action)(() =>
            {
                var dialog = new CalendarTimescaleDialog(NSDocumentController.SharedDocumentController.Documents.OfType<MyDocument>().Single().mppFile);
                // The discard exists only to read Window, which loads the dialog's window.
                _ = dialog.Window;
                // calendarComboBox is a non-public instance property, so it is read through
                // reflection; items holds the strings the combo box lists.
                listed = ((StrictComboBox)typeof(CalendarTimescaleDialog).GetProperty("calendarComboBox", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(dialog)).items;
            }), "quit");

            Assert.Contains("Standard (Project Calendar)", listed);
        }

        /// <summary>
        /// Replace in Task Usage on the assignment row Find stops at (Bob under A): the application
        /// stays open and saves the project.
        /// </summary>
        [Fact]
        public void ReplaceOnAnAssignmentRowOfTaskUsageKeepsTheApplicationOpen()
        {
            // StandardError swaps Console.Error only for the length of the run, so anything the
            // application reports there during Replace is captured in error.
            string error = TheApplication.StandardError(() => Run(EngineProject.Build(), "MyDocument.viewTaskUsageButton", "MyDocumentController.replaceMenuItem",
                "FindTaskWindow.findWhatTextField=Bob", "FindTaskWindow.replaceWithTextField=Rob", "FindTaskWindow.replaceButton",
                "FindTaskWindow.closeButton", "AppDelegate.saveMenuItem", "quit"));
            Assert.DoesNotContain("An error has occurred", error);
            // The saved default view is compared with Task Usage's localized name, showing that
            // the save ran while that view was still shown.
            Assert.Equal(EngineProject.Lang.ValueForKey("kView_Task_Usage"), Saved().DefaultViewName);
        }

        [Fact]
        public void ATableAppliedInTaskUsageIsSaved()
        {
            var f = Project();
            // The index of Cost is taken from the same data source that More Tables lists, so the
            // click reaches Cost whatever order the list has.
            int cost = new MoreTablesWindow.TablesDataSource(f, true).tables.IndexOf("Cost");
            Run(f, "MyDocument.viewTaskUsageButton", "MyDocumentController.tableMenuItem", $"MoreTablesWindow.tablesList[{cost}]",
                "MoreTablesWindow.applyButton", "AppDelegate.saveMenuItem", "quit");

            Assert.Equal("Cost", SavedView("Task Usage").TableName);
        }

        /// <summary>
        /// Task Usage on a timescale of quarters under years runs to the end of the quarter the project ends in,
        /// not to the start of that quarter's last month (1 December, before the tasks' days).
        /// </summary>
        [Fact]
        public void TaskUsageInQuartersReachesTheEndOfTheProjectsQuarter()
        {
            // finish is read from the usage screen's internal state on the main loop, after OK in
            // the timescale dialog and before quit.
            DateTime finish = default;
            Run(Project(), "MyDocument.viewTaskUsageButton", "MyDocumentController.timescaleMenuItem",
                "TimescaleDialog.middleUnitsDropdown=Years", "TimescaleDialog.bottomUnitsDropdown=Quarters", "TimescaleDialog.okButton",
                (Action)(() => finish = ((NewTaskUsageScreen)NSDocumentController.SharedDocumentController.Documents.OfType<MyDocument>().Single().CurrentScreen).STaskUsage.taskUsage.mFinish),
                "quit");

            // The end of the quarter holding the project's last day is expected as the first
            // instant of the next year.
            Assert.Equal(new DateTime(2027, 1, 1), finish);
        }
    }
}
