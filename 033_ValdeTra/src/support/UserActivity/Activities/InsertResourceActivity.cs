/*
 * Logs inserting one resource and marks the entry V19. The details name it by unique ID, so 12
 * gives "Resource with unique ID 12".
 */
using System;

namespace ValdeTra.support.UserActivity.Activities
{
    public class InsertResourceActivity : UserActivityEntry
    {
        public int UniqueId { get; set; }

        public InsertResourceActivity(String user) : base(user)
            => this.Version = ActivityEntryVersion.V19;

        public override string GetAction()
        {
            return "Insert";
        }

        public override string GetDetails()
        {
            return "Resource with unique ID " + UniqueId;
        }
    }
}
