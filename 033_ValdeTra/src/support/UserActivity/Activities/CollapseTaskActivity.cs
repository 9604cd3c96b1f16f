/*
 * Records a task being collapsed in the outline; the detail names the task by its unique ID, e.g.
 * "Task with unique ID 12".
 */
namespace ValdeTra.support.UserActivity.Activities
{
    public class CollapseTaskActivity : UserActivityEntry
    {
        public CollapseTaskActivity(string user) : base(user) { }

        public int UniqueId { get; set; }

        public override string GetAction()
        {
            return "Collapse";
        }

        public override string GetDetails()
        {
            return "Task with unique ID " + UniqueId.ToString();
        }
    }
}
