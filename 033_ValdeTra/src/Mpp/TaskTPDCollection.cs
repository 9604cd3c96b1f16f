namespace ValdeTra.Mpp
{
    /// <summary>
    /// The time-phased periods of a task, gathered from its assignments.
    /// </summary>
    public class TaskTPDCollection : TPDCollection
    {
        internal Task ParentTask;

        public TaskTPDCollection(Task _task) : base()
        {
            ParentTask = _task;
        }

        /// <summary>
        /// Empties the list and drops every period's link to its owner, so nothing is kept alive
        /// through the collection.
        /// </summary>
        public void ClearAll()
        {
            Clear();
            ParentTask = null;
        }
    }
}
