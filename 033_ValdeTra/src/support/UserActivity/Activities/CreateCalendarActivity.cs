/*
 * Records creation of a calendar, with the new calendar's name returned unchanged as the detail
 * text.
 */
namespace ValdeTra.support.UserActivity.Activities
{
    public class CreateCalendarActivity : UserActivityEntry
    {
        public CreateCalendarActivity(string user) : base(user) { }

        public string Name { get; set; }

        public override string GetAction()
        {
            return "Create Calendar";
        }

        public override string GetDetails()
        {
            return Name;
        }
    }
}
