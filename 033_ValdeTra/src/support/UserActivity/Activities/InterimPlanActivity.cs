namespace ValdeTra.support.UserActivity.Activities
{
    /// <summary>
    /// Setting or clearing an interim plan (Start1-10/Finish1-10) for the entire project.
    /// </summary>
    public class InterimPlanActivity : UserActivityEntry
    {
        public InterimPlanActivity(string user) : base(user) { }

        public bool Set { get; set; }
        public string InterimName { get; set; }

        public override string GetAction()
        {
            return Set ? "Set Interim Plan" : "Clear Interim Plan";
        }

        public override string GetDetails()
        {
            return InterimName;
        }
    }
}
