/*
 * Logs inserting one task and marks the entry V19 rather than the base V20. The details name it by
 * unique ID, so 12 gives "Task with unique ID 12".
 */
using System;
using System.Threading.Tasks;

namespace ValdeTra.support.UserActivity.Activities
{
    public class InsertTaskActivity : UserActivityEntry
    {
        public int UniqueId { get; set; }

        public InsertTaskActivity(String user) : base(user) 
            => this.Version = ActivityEntryVersion.V19;

        public override string GetAction()
        {
            return "Insert";
        }

        public override string GetDetails()
        {
            return "Task with unique ID " + this.UniqueId;
        }
    }
}
