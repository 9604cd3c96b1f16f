/*
 * Logs a view change, shown as "Change View" with the view name as the whole details text.
 */
using System;

namespace ValdeTra.support.UserActivity.Activities
{
    public class SwitchViewActivity : UserActivityEntry
    {
        public String Name { get; set; }

        public SwitchViewActivity(String user) : base(user) { }

        override public String GetAction() { return "Change View"; }

        override public String GetDetails() { return Name; }
    }
}
