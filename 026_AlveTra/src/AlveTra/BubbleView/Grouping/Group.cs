using System;
using System.Threading.Tasks;
using ValdeTra.Mpp;
using Mpp = ValdeTra.Mpp;

using Task = ValdeTra.Mpp.Task;
namespace AlveTra.BubbleView.Grouping
{
    /// <summary>
    /// One bucket of a grouping, defined by a predicate that decides which tasks belong to it.
    /// </summary>
    public class Group
    {
        public string Name;
        public Func<Mpp.Task, bool> Predicate;

        /// <summary>
        /// Gets called every time a new group gets created. You can then use this action to further customize your created group task.
        /// </summary>
        public Action<Mpp.Task> OnCreateGroupTask;

        /// <summary>
        /// Gets called every time an empty group get's created. This allows you to customize your empty group node. For example, you could add a meaningful name to the empty group.
        /// </summary>
        public Action<Mpp.Task> OnInitEmptyGroupTask;

        /// <summary>
        /// Builds a collapsed, manually scheduled summary task with zero progress and cost; callers
        /// overwrite IDs, dates, progress and cost afterwards.
        /// </summary>
        internal Mpp.Task CreateGroupTask(MPPFile mppFile)
        {
            Mpp.Task task = new Mpp.Task
            {
                ParentFile = mppFile,
                // the stuff below is all pretty much guessing the right attribute values
                Name = Name,

                TaskMode = new MPPTaskMode(mppFile, MPPTaskModeEnum.MANUALLY_SCHEDULED),
                Summary = new MPPBool(mppFile, true),
                GroupBySummary = new MPPBool(mppFile, true),
                ResourceNames = new MPPTextList(""),
                Status = new MPPStatus(mppFile),
                Critical = new MPPBool(mppFile, false),

                PercentComplete = new MPPPercent(mppFile, 0),
                Cost = new MPPCost(mppFile, 0),

                Collapsed = true
                
            };


            // Runs after the defaults are set, so the hook can override any of them.
            OnCreateGroupTask?.Invoke(task);

            return task;
        }

        /// <summary>
        /// Predicate must be set before grouping runs; each task is tested once per group pass.
        /// </summary>
        public bool Match(Mpp.Task task)
        {
            return Predicate.Invoke(task);
        }
    }
}
