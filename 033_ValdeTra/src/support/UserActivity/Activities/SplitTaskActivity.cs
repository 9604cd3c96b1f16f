/*
 * Logs splitting one task, with details naming it by unique ID, for example "Task with unique ID
 * 5". Unlike the insert entries, it keeps the base version.
 */
using System;
using System.Threading.Tasks;

namespace ValdeTra.support.UserActivity.Activities
{
    public class SplitTaskActivity : UserActivityEntry
    {
        public int UniqueId { get; set; }

        public SplitTaskActivity(String user) : base(user) { }

        override public String GetAction() { return "Split Task"; }

        override public String GetDetails() { return "Task with unique ID " + this.UniqueId; }
    }
}
