/*
 * Sets, reads and clears baselines the way the Set and Clear Baseline dialogs do. The project
 * starts on Monday 4 March 2024 with A (3 days) followed by B (2 days, Bob at a rate of 10).
 */
using System;
using System.Collections.Generic;
using ValdeTra.Mpp;
using ValdeTra.src.schedule.MultipleBaselines;
using Xunit;

namespace Velvario.Tests.Engine033
{
    public class BaselineJobTests
    {
        static readonly DateTime Monday = new DateTime(2024, 3, 4, 8, 0, 0);

        [Fact]
        public void SetABaselineReadItsFieldsAndClearIt()
        {
            var f = EngineProject.Create(Monday);
            var a = EngineProject.Add(f, "A", "3d");
            var b = EngineProject.Add(f, "B", "2d");
            EngineProject.Link(b, a.VisibleID.ToString());
            // Inserting one resource row at index 0 of the active view gives the resource that
            // becomes Bob.
            var bob = f.ActiveViewData.InsertResources(0, 1)[0];
            bob.SetField(Column.RESOURCE_NAME, "Bob");
            bob.SetField(Column.RESOURCE_STANDARD_RATE, "10");
            b.SetField(Column.TASK_RESOURCE_NAMES, "Bob");

            // as the Set Baseline dialog's OK does: the entire project into Baseline, selected B into Baseline3
            BaselineHandler.SetParentProjectBaselineBasedOnModel(new SetBaselineModel { SetBaseline = true, BaselineFieldCategory = BaselineFieldsCategory.Baseline, ForEntireProject = true }, f);
            BaselineHandler.SetParentProjectBaselineBasedOnModel(new SetBaselineModel { SetBaseline = true, BaselineFieldCategory = BaselineFieldsCategory.Baseline3, ForSelectedTasks = true, SelectedTasksIds = new List<int> { b.ID } }, f);
            // Changing B to 4 days after the baselines were taken moves its finish to Tuesday 12
            // March, while both baselines keep the 2-day schedule.
            b.SetField(Column.TASK_DURATION, "4d");

            Assert.Equal(Monday, a.BaselineStart);
            Assert.Equal(new DateTime(2024, 3, 6, 17, 0, 0), a.BaselineFinish);
            Assert.Equal(3m, a.BaselineDuration.Duration);
            Assert.Equal(new DateTime(2024, 3, 7, 8, 0, 0), b.BaselineStart);
            Assert.Equal(new DateTime(2024, 3, 8, 17, 0, 0), b.BaselineFinish);
            Assert.Equal(2m, b.BaselineDuration.Duration);
            // The 16 hours are B's 2 days of 8 hours, and at Bob's rate of 10 the cost is 160.
            Assert.Equal(16m, b.BaselineWork.Work);
            Assert.Equal(160m, b.BaselineCost.Cost);
            Assert.Equal(new DateTime(2024, 3, 12, 17, 0, 0), b.Finish);
            Assert.Equal(b.BaselineFinish.Date, b.Baseline3Finish.Date);
            Assert.Equal(160m, b.Baseline3Cost.Cost);
            // Baseline3 was set for B alone, so A has no Baseline3 values.
            Assert.Equal(DateTime.MinValue, a.Baseline3Start.Date);
            // Index 0 holds the save date of Baseline and index 3 that of Baseline3. Baseline1 was
            // never set.
            Assert.NotEqual(DateTime.MinValue, f.BaselineLastSaveDate[0]);
            Assert.NotEqual(DateTime.MinValue, f.BaselineLastSaveDate[3]);
            Assert.Equal(DateTime.MinValue, f.BaselineLastSaveDate[1]);

            // as the Clear Baseline dialog's OK does
            BaselineHandler.ClearParentProjectBaselineBasedOnModel(new ClearBaselineModel { ClearBaseline = true, BaselineFieldCategory = BaselineFieldsCategory.Baseline, ForEntireProject = true }, f);
            // Clearing Baseline empties its fields and its save date but leaves Baseline3
            // untouched.
            Assert.Equal(DateTime.MinValue, b.BaselineStart.Date);
            Assert.Equal(0m, b.BaselineWork.Work);
            Assert.Equal(DateTime.MinValue, f.BaselineLastSaveDate[0]);
            Assert.Equal(new DateTime(2024, 3, 8, 17, 0, 0), b.Baseline3Finish);

            // Undoing the clear brings back B's baseline start.
            f.undoManager.Undo();
            Assert.Equal(new DateTime(2024, 3, 7, 8, 0, 0), b.BaselineStart);
        }
    }
}
