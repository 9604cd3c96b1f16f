/*
 * Groups tasks so that one task can sit in several groups: each match is cloned with a new GUID
 * and attached to that group's summary task, whose dates span its clones. The result lists each
 * group task followed by its clones, in group order. Empty groups are kept. Summaries are not
 * filtered out, and cost and percent complete are not rolled up here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValdeTra.Mpp;
using Mpp = ValdeTra.Mpp;

namespace AlveTra.BubbleView.Grouping
{
    public class ResourcesGrouping : AbstractGrouping
    {
        public ResourcesGrouping(string uniqueId, int id, string name, int field)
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
                List<Mpp.Task> ret = new List<Mpp.Task>();

                int groupTaskId = -1;
                // iterate all groups
                foreach (var group in Groups)
                {
                    // Created before matching because the cloning lambda attaches the clones to
                    // it.
                    Mpp.Task groupTask = group.CreateGroupTask(mppFile);
                    groupTask.ID = groupTaskId;
                    groupTask.UniqueID = groupTaskId;
                    // ToList runs the lambda once, so each match is cloned and added to ChildTasks
                    // exactly once rather than on every enumeration.
                    var matchedTasks = tasks.Where(task => group.Match(task))
                      .Select(task =>
                      {
                          Mpp.Task cloned = task.CloneTask();

                          // A fresh GUID keeps clones of one task in different groups distinct.
                          cloned.GUID = Guid.NewGuid();
                          cloned.ParentItem["Bubble View"] = groupTask;

                          groupTask.ChildTasks.Add(cloned);

                          return cloned;
                      }).ToList();

                    DateTime start = DateTime.MaxValue, finish = DateTime.MinValue;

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

                    // With no clones, the group falls back to the project start, with finish equal
                    // to start.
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

                    groupTask.Start = groupTaskStart;
                    groupTask.Finish = groupTaskFinish;
                    groupTask.Duration = groupTaskDuration;

                    ret.Add(groupTask);
                    ret.AddRange(matchedTasks);

                    groupTaskId--;
                }

                return ret;
            }
            catch (Exception e)
            {
                if (mppFile.undoManager.IsRegisteringPaused)
                    mppFile.undoManager.Resume();
                throw e;
            }
        }
    }
}
