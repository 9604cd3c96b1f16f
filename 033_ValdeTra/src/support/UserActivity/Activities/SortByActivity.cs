/*
 * Logs a sort of tasks or resources, chosen by IsResource, keeping three sort criteria as integers
 * with their directions. Those values stay in the properties only, since the details text is
 * empty.
 */
using System;

namespace ValdeTra.support.UserActivity.Activities
{
    public class SortByActivity : UserActivityEntry
    {
        public Int32 Criteria1 { get; set; }
        public Int32 Criteria2 { get; set; }
        public Int32 Criteria3 { get; set; }
        public Boolean Criteria1Ascending { get; set; }
        public Boolean Criteria2Ascending { get; set; }
        public Boolean Criteria3Ascending { get; set; }
        public Boolean IsResource { get; set; }

        public SortByActivity(String user) : base(user) { }

        override public String GetAction() { return "Sort " + (IsResource ? "Resources" : "Tasks"); }

        override public String GetDetails() { return ""; }
    }
}
