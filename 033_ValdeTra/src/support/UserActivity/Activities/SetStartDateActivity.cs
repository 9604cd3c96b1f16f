/*
 * Logs a change of start date. The details read "From <old> To <new>", with both dates in
 * DateTime's default culture formatting.
 */
using System;

namespace ValdeTra.support.UserActivity.Activities
{
    public class SetStartDateActivity : UserActivityEntry
    {
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }

        public SetStartDateActivity(String user) : base(user) { }

        override public String GetAction() { return "Set Start Date"; }

        override public String GetDetails() { return "From " + this.FromDate + " To " + this.ToDate; }
    }
}
