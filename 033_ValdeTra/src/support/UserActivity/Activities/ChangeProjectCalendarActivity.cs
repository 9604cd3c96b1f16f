/*
 * Records a change of the project calendar, keeping the old and new calendar names and showing
 * them as a from/to detail line.
 */
namespace ValdeTra.support.UserActivity.Activities
{
    public class ChangeProjectCalendarActivity : UserActivityEntry
    {
        public ChangeProjectCalendarActivity(string user) : base(user) { }

        public string From { get; set; }
        public string To { get; set; }

        public override string GetAction()
        {
            return "Project Calendar";
        }

        public override string GetDetails()
        {
            return "From " + From + " to " + To;
        }
    }
}
