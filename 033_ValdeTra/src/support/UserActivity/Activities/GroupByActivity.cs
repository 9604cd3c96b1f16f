/*
 * Logs a Group By action whose details text is just the stored group name.
 */
using System;

namespace ValdeTra.support.UserActivity.Activities
{
    public class GroupByActivity : UserActivityEntry
    {
        public String Name { get; set; }

        public GroupByActivity(String user) : base(user) { }
        override public String GetAction() { return "Group By"; }
        override public String GetDetails() { return Name; }
    }
}
