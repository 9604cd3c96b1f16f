/*
 * Logs moving the project between two dates. The details read "From <from> To <to>", with both
 * dates in DateTime's default formatting for the current culture.
 */
using System;

namespace ValdeTra.support.UserActivity.Activities
{
    public class MoveProjectActivity : UserActivityEntry
    {
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }

        public MoveProjectActivity(String user) : base(user) { }

        override public String GetAction() { return "Move Project"; }

        override public String GetDetails() { return "From " + this.FromDate + " To " + this.ToDate; }
    }
}
