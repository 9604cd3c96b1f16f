/*
 * Logs applying a named filter. The action is "Highlight Filter" when Highlight is set and "Filter
 * By" otherwise, and the details are just the filter name.
 */
using System;

namespace ValdeTra.support.UserActivity.Activities
{
    public class FilterByActivity : UserActivityEntry
    {
        public String Name { get; set; }
        public bool Highlight { get; set; }

        public FilterByActivity(String user) : base(user) { }

        override public String GetAction()
        {
            return Highlight ? "Highlight Filter" : "Filter By";
        }

        override public String GetDetails()
        {
            return Name;
        }
    }
}
