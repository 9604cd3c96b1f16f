/*
 * Records turning the critical path display on or off; Activated picks the action text and the
 * affected view's name is the detail.
 */
namespace ValdeTra.support.UserActivity.Activities
{
    public class CriticalPathActivity : UserActivityEntry
    {
        public CriticalPathActivity(string user) : base(user) { }

        public bool Activated { get; set; }
        public string ViewName { get; set; }

        public override string GetAction()
        {
            return Activated ? "Set Critical Path" : "Clear Critical Path";
        }

        public override string GetDetails()
        {
            return ViewName;
        }
    }
}
