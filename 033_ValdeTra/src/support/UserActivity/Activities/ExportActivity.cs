/*
 * Records an export, keeping the target format string as given and returning it as the detail
 * text.
 */
namespace ValdeTra.support.UserActivity.Activities
{
    public class ExportActivity : UserActivityEntry
    {
        public ExportActivity(string user) : base(user) { }

        public string Format { get; set; }

        public override string GetAction()
        {
            return "Export To";
        }

        public override string GetDetails()
        {
            return Format;
        }
    }
}
