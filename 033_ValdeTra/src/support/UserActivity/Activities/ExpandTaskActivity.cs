/*
 * Records a task being expanded in the outline; the detail names the task by its unique ID, e.g.
 * "Task with unique ID 12".
 */
namespace ValdeTra.support.UserActivity.Activities
{
    public class ExpandTaskActivity : UserActivityEntry
    {
        public ExpandTaskActivity(string user) : base(user) { }

        public int UniqueId { get; set; }

        public override string GetAction()
        {
            return "Expand";
        }

        public override string GetDetails()
        {
            return "Task with unique ID " + UniqueId.ToString();
        }
    }
}
