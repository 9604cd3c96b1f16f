/*
 * Base for every activity log entry: it stores the user and the local time of creation, and each
 * subclass supplies the action and details text. Version defaults to V20 and is kept out of
 * Json.NET output by JsonIgnore.
 */
using Newtonsoft.Json;
using System;

namespace ValdeTra.support.UserActivity
{
    public abstract class UserActivityEntry
    {
        public String User { get; set; }
        public DateTime TimeStamp { get; set; } = DateTime.Now;

        [JsonIgnore]
        public ActivityEntryVersion Version { get; set; } = ActivityEntryVersion.V20;

        public UserActivityEntry(String user)
        {
            this.User = user;
        }

        public abstract String GetAction();
        public abstract String GetDetails();
    }
}
