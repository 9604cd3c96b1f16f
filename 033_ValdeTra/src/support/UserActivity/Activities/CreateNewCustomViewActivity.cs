/*
 * Records creation of a custom view; the view name given when it was made becomes the detail text.
 */
namespace ValdeTra.support.UserActivity.Activities
{
    public class CreateNewCustomViewActivity : UserActivityEntry
    {
        public CreateNewCustomViewActivity(string user) : base(user) { }

        public string Name { get; set; }

        public override string GetAction()
        {
            return "New Custom View";
        }

        public override string GetDetails()
        {
            return Name;
        }
    }
}
