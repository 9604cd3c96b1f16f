/*
 * Logs a change of status date under the action "Status Date". The details read "From <old> To
 * <new>" in default DateTime formatting.
 */
using System;

namespace ValdeTra.support.UserActivity.Activities
{
    public class SetStatusDateActivity : UserActivityEntry
    {
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }

        public SetStatusDateActivity(String user) : base(user) { }

        override public String GetAction() { return "Status Date"; }

        override public String GetDetails() { return "From " + this.FromDate + " To " + this.ToDate; }
    }
}
