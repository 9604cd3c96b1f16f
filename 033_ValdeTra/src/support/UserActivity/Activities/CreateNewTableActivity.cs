/*
 * Records creation of a new table, with the table's name returned unchanged as the detail text.
 */
namespace ValdeTra.support.UserActivity.Activities
{
    public class CreateNewTableActivity : UserActivityEntry
    {
        public CreateNewTableActivity(string user) : base(user) { }

        public string Name { get; set; }

        public override string GetAction()
        {
            return "New Table";
        }

        public override string GetDetails()
        {
            return Name;
        }
    }
}
