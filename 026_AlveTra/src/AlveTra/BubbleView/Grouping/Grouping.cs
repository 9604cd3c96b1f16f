/*
 * Groups the given tasks under one summary task per group, with dates spanning the matched tasks
 * and rolled-up percent complete and cost. Matched tasks are reparented under the "Bubble View"
 * key. Summaries, empty rows and tasks that no group matches are left out of the result. Undo
 * registration is paused for the run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.Mpp;
using Mpp = ValdeTra.Mpp;

namespace AlveTra.BubbleView.Grouping
{
    public class Grouping : AbstractGrouping
    {
        public Grouping(string uniqueId, int id, string name, int field)
        {
            UniqueId = uniqueId;
            Id = id;
            Name = name;
            Field = field;
        }

        public override List<Mpp.Task> PerformGrouping(MPPFile mppFile, List<Mpp.Task> tasks)
        {
            mppFile.undoManager.Pause();
            try
            {
                // A new list, so the caller's list keeps its entries, but the task objects are
                // shared and get their parent changed.
                List<Mpp.Task> ret = new List<Mpp.Task>(tasks);

                foreach (var task in ret)
                {
                    // Clearing old parents lets the final RemoveAll keep only tasks assigned in
                    // this run.
                    task.ParentItem["Bubble View"] = null;
                }

                // summaries and empty rows are not grouped
                ret.RemoveAll(task => task.IsNull || (bool)task.Summary);

                // IDs count down, so the first group gets -1 and the third gets -3.
                int groupTaskId = -1;
                // iterate all groups
                foreach (var group in Groups)
                {
                    // Lazy query: it is re-evaluated on each enumeration below, and group tasks
                    // added to ret are skipped.
                    var matchedTasks = ret.Where(task => !task.IsGroup && group.Match(task));

                    DateTime start = DateTime.MaxValue, finish = DateTime.MinValue;

                    // Compares full ticks but stores midnight dates; tasks 3 May 14:00 to 5 May
                    // and 2 May 09:00 to 4 May give 2 May to 5 May.
                    foreach (var task in matchedTasks)
                    {
                        if (task.Start.Ticks < start.Ticks)
                        {
                            start = task.Start.Date;
                        }
                        if (task.Finish.Ticks > finish.Ticks)
                        {
                            finish = task.Finish.Date;
                        }
                    }

                    // With no matches, the group starts at the project start and finishes the same
                    // day.
                    if (start == DateTime.MaxValue)
                    {
                        start = mppFile.ProjectHeader.StartDate;
                    }

                    if (finish == DateTime.MinValue)
                    {
                        finish = start;
                    }

                    var groupTaskStart = new MPPDate(mppFile, start);
                    var groupTaskFinish = new MPPDate(mppFile, finish);

                    var groupTaskDuration = new MPPDuration(mppFile, groupTaskStart, groupTaskFinish, mppFile.GetProjectCalendar());

                    Mpp.Task groupTask = group.CreateGroupTask(mppFile);
                    groupTask.ID = groupTaskId;
                    groupTask.UniqueID = groupTaskId;
                    groupTask.Start = groupTaskStart;
                    groupTask.Finish = groupTaskFinish;
                    groupTask.Duration = groupTaskDuration;

                    // Sums are in milliseconds, and a missing value counts as 0; work of 10h+30h
                    // with actual 5h+15h gives 20/40*100 = 50%.
                    double actualWork = matchedTasks
                        .Select(t => t.ActualWork?.Span().TotalMilliseconds ?? 0d)
                        .DefaultIfEmpty(0d)
                        .Sum();
                    double work = matchedTasks
                        .Select(t => t.Work?.Span().TotalMilliseconds ?? 0d)
                        .DefaultIfEmpty(0d)
                        .Sum();

                    // Zero total work yields 0% instead of dividing by zero.
                    groupTask.PercentComplete = new MPPPercent(mppFile, work > 0d ? actualWork / work * 100d : 0d);
                    groupTask.Cost = new MPPCost(mppFile, matchedTasks
                        .Select(t => t.Cost?.Cost ?? decimal.Zero)
                        .DefaultIfEmpty(decimal.Zero)
                        .Sum());

                    if (matchedTasks.Count() == 0)
                    {
                        group.OnInitEmptyGroupTask?.Invoke(groupTask);
                    }

                    // A task that several groups match goes into each group's ChildTasks, and its
                    // parent ends up as the last such group.
                    foreach (var task in matchedTasks)
                    {
                        task.ParentItem["Bubble View"] = groupTask;
                        groupTask.ChildTasks.Add(task);
                    }

                    // Added only after its own query has run; later groups' queries skip it
                    // through the IsGroup check.
                    ret.Add(groupTask);

                    groupTaskId--;
                }

                // drop tasks that ended up in no group
                ret.RemoveAll(task => !task.IsGroup && task.ParentItem["Bubble View"] == null);

                return ret;
            }
            catch (Exception e)
            {
                // Resumes undo registration before rethrowing, so a failure does not leave it
                // paused.
                if (mppFile.undoManager.IsRegisteringPaused)
                    mppFile.undoManager.Resume();
                throw e;
            }
        }
    }
}
