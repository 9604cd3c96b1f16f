/*
 * Logs applying a table, shown as "Apply Table" with the table name as the whole details text.
 */
using System;

namespace ValdeTra.support.UserActivity.Activities
{
    public class SwitchTableActivity : UserActivityEntry
    {
        public String Name { get; set; }

        public SwitchTableActivity(String user) : base(user) { }

        override public String GetAction() { return "Apply Table"; }

        override public String GetDetails() { return Name; }
    }
}
