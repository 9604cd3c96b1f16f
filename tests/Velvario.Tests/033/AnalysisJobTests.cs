/*
 * Exercises engine services on small projects that start on Monday 4 March 2024 at 8:00. The tests
 * cover undo and redo of a duration edit, the health analyzer and statistics, per-field editing
 * restrictions guarded by passwords and team member emails, and the user activity history.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.Mpp;
using ValdeTra.src.support.ProjectHealth;
using ValdeTra.support.RestrictProjectEditing;
using ValdeTra.support.RestrictProjectEditing.Model;
using ValdeTra.support.Statistics;
using Xunit;

namespace Velvario.Tests.Engine033
{
    public class AnalysisJobTests
    {
        static readonly DateTime Monday = new DateTime(2024, 3, 4, 8, 0, 0);

        /// <summary>The Entry table a project takes from the global template.</summary>
        internal static void GiveEntryTable(MPPFile f)
        {
            f.Tables.Add(new Table("Entry", false, f.Lang));
            f.ActiveViewData.SetRel(f);
        }

        [Fact]
        public void UndoAndRedoAnEdit()
        {
            var f = EngineProject.Create(Monday);
            var a = EngineProject.Add(f, "A", "3d");
            // Lengthening A from 3 to 5 days moves its finish from Wednesday 6 March 17:00 to
            // Friday 8 March 17:00. Undo brings back the first finish, and redo brings back the
            // second.
            a.SetField(Column.TASK_DURATION, "5d");
            Assert.Equal(new DateTime(2024, 3, 8, 17, 0, 0), a.Finish);

            Assert.True(f.undoManager.CanUndo);
            f.undoManager.Undo();
            Assert.Equal(new DateTime(2024, 3, 6, 17, 0, 0), a.Finish);
            Assert.True(f.undoManager.CanRedo);

            f.undoManager.Redo();
            Assert.Equal(new DateTime(2024, 3, 8, 17, 0, 0), a.Finish);
        }

        [Fact]
        public void HealthAndStatistics()
        {
            var f = EngineProject.Create(Monday);
            GiveEntryTable(f);
            var a = EngineProject.Add(f, "Design", "3d");
            // Both tasks are named Design, so they form the one duplicate-name group. Only the
            // 30-day task is expected as a long-duration task, and neither task has a resource.
            var b = EngineProject.Add(f, "Design", "30d");
            EngineProject.Link(b, a.VisibleID.ToString());

            var health = new ProjectHealthAnalyzer().Analyze(f);
            Assert.Equal(new[] { b.UniqueID }, health.LongDurationTasks.Select(t => t.UniqueID));
            Assert.Equal(2, health.UnassignedTasks.Count);
            Assert.Equal(new[] { a.UniqueID, b.UniqueID }, health.DuplicateTaskNameGroups.Single().Tasks.Select(t => t.UniqueID).OrderBy(i => i));

            var stats = new StatisticLogic().GetMppFileStatistics(f);
            Assert.Equal(3, stats.NumberOfTasks); // the project summary task and the two
            Assert.True(stats.LinkedTasksUsed);
            // The 33 days are the 3-day task followed by the 30-day task that is linked after it.
            Assert.Equal(33m, stats.ProjectDuration);
        }

        [Fact]
        public void RestrictEditingOfAField()
        {
            var f = EngineProject.Create(Monday);
            var a = EngineProject.Add(f, "A", "3d");
            var rm = f.RestrictionManager;
            // Only the listed team member may edit task names, and the group's own password can
            // unlock them. A separate password protects the whole project.
            rm.AllowEditFieldGroups = new List<FieldGroupModel> { new FieldGroupModel
            {
                GroupName = "Names", Type = ClassType.TASK, FieldList = new List<int> { Column.TASK_NAME },
                AccessDataModel = new AccessDataModel { Password = "pw", TeamMemberEmails = new List<string> { "ann@example.com" } }
            } };
            rm.ProtectProject(new AccessDataModel { Password = "secret" });

            Assert.True(rm.AreAnyRestriction);
            // The other user is outside the group, so the name field is forbidden to them.
            // Duration belongs to no group, so the member's access to it stays Undefined.
            Assert.Equal(AccessType.Forbidden, rm.GetAccessTypeForTaskField("bob@example.com", Column.TASK_NAME, a.UniqueID));
            Assert.Equal(AccessType.Undefined, rm.GetAccessTypeForTaskField("ann@example.com", Column.TASK_DURATION, a.UniqueID));
            Assert.Equal(AccessType.Allowed, rm.GetAccessTypeForTaskField("ann@example.com", Column.TASK_NAME, a.UniqueID));
            rm.ClearCache();
            // A wrong password leaves the field locked. The group's password unlocks it, after
            // which the outside user is allowed too.
            Assert.False(rm.UnlockTaskField(Column.TASK_NAME, "wrong"));
            Assert.True(rm.UnlockTaskField(Column.TASK_NAME, "pw"));
            Assert.Equal(AccessType.Allowed, rm.GetAccessTypeForTaskField("bob@example.com", Column.TASK_NAME, a.UniqueID));
            // Only the project password removes protection, and after that no restriction is left.
            Assert.False(rm.UnprotectProject("wrong"));
            Assert.True(rm.UnprotectProject("secret"));
            Assert.False(rm.AreAnyRestriction);
        }

        [Fact]
        public void UserActivityHistoryRecordsAnAction()
        {
            var f = EngineProject.Create(Monday);
            // The history is enabled and given its user before the action, so applying the
            // Milestones filter yields a single entry with that user.
            f.UserActivityHistory.Enable = true;
            f.UserActivityHistory.UserName = "ann@example.com";
            f.UserActivityHistory.AddFilterByActivity("Milestones", false);

            var entry = f.UserActivityHistory.GetViewModel().UserActivities.Single();
            Assert.Equal("ann@example.com", entry.User);
            Assert.Contains("Milestones", entry.Description);
        }
    }
}
