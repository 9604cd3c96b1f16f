/*
 * Base for groupings that turn a task list into group summary tasks with child tasks. Subclasses
 * set the identity properties in their constructors, groups are appended through AddGroup, and
 * PerformGrouping walks them in that order.
 */
using System.Collections.Generic;
using ValdeTra.Mpp;
using Task = ValdeTra.Mpp.Task;
namespace AlveTra.BubbleView.Grouping
{
    public abstract class AbstractGrouping
    {
        public string UniqueId { get; protected set; }
        public int Id { get; protected set; }
        public string Name { get; protected set; }
        public int Field { get; protected set; }

        /// <summary>
        /// Insertion order here decides the result order and the negative IDs of the group tasks.
        /// </summary>
        public readonly LinkedList<Group> Groups = new LinkedList<Group>();

        public abstract List<Task> PerformGrouping(MPPFile mppFile, List<Task> tasks);

        public bool IsRiskGrouping = false;

        protected AbstractGrouping()
        {
        }

        public void AddGroup(Group group)
        {
            Groups.AddLast(group);
        }
    }
}
