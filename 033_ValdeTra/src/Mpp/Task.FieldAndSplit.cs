using System;

namespace ValdeTra.Mpp
{
    public partial class Task
    {
        /// <summary>
        /// Field ids the grid sets by name: FIELD_ID names a new resource row, FIELD_PREDECESSORS
        /// takes a task's predecessor list.
        /// </summary>
        public enum Field
        {
            FIELD_ID = Column.RESOURCE_NAME,
            FIELD_PREDECESSORS = Column.TASK_PREDECESSORS
        }

        /// <summary>
        /// A pause inside a task, as offsets in working time from the task start: the work stops
        /// at fromStart and resumes at toFinish.
        /// </summary>
        public class Split : IComparable<Split>
        {
            public TimeSpan fromStart;
            public TimeSpan toFinish;

            public Split(TimeSpan fromStart, TimeSpan toFinish)
            {
                this.fromStart = fromStart;
                this.toFinish = toFinish;
            }

            public TimeSpan Span()
            {
                return toFinish - fromStart;
            }

            public int CompareTo(Split other)
            {
                return fromStart.CompareTo(other.fromStart);
            }
        }
    }
}
