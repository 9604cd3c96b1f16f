/*
 * Logs moving a task to follow another and marks the entry V19. The details name both unique IDs,
 * for example "Move task with unique ID 12 after task with unique ID 4".
 */
using System;

namespace ValdeTra.support.UserActivity.Activities
{
    public class MoveTaskActivity : UserActivityEntry
    {
        public int FromTaskUniqueId { get; set; }
        public int AfterTaskUniqueId { get; set; }

        public MoveTaskActivity(String user) : base(user)
            => this.Version = ActivityEntryVersion.V19;

        public override String GetAction() { return "Move task"; }

        public override String GetDetails()
        { 
            return "Move task with unique ID " + this.FromTaskUniqueId + 
                " after task with unique ID " + this.AfterTaskUniqueId; 
        }
    }
}
