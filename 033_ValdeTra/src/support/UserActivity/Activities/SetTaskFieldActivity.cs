/*
 * Records a change to one task field: its unique ID, numeric field type, and old and new values as
 * text. The entry is marked V19 and its details text is empty, so only the properties carry the
 * change.
 */
using System;

namespace ValdeTra.support.UserActivity.Activities
{
    public class SetTaskFieldActivity : UserActivityEntry
    {
        public int UniqueId { get; set; }
        public int FieldType { get; set; }
        public String OldValue { get; set; }
        public String NewValue { get; set; }

        public SetTaskFieldActivity(String user) : base(user)
            => this.Version = ActivityEntryVersion.V19;

        public override string GetAction()
        {
            return "Change value";
        }

        public override string GetDetails()
        {
            return "";
        }
    }
}
