/*
 * Records a user setting or clearing a baseline, with the baseline's number shown in the action
 * text.
 */
namespace ValdeTra.support.UserActivity.Activities
{
    public class BaselineActivity : UserActivityEntry
    {
        public BaselineActivity(string user) : base(user) { }

        public bool Set { get; set; }
        public int BaselineNumber { get; set; }

        public override string GetAction()
        {
            // Zero stands for the unnumbered baseline, so 0 gives "Set Baseline" and 3 gives "Set
            // Baseline 3".
            string baseline = BaselineNumber == 0 ? "Baseline" : $"Baseline {BaselineNumber}";
            return Set ? "Set " + baseline : "Clear " + baseline;
            
        }

        public override string GetDetails()
        {
            return "";
        }
    }
}
