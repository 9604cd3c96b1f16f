/*
 * Logs removing the project password. It shares the "Password" action with the other password
 * entries and differs only in its details.
 */
using System;

namespace ValdeTra.support.UserActivity.Activities
{
    public class RemovePasswordActivity : UserActivityEntry
    {
        public RemovePasswordActivity(String user) : base(user) { }

        override public String GetAction() { return "Password"; }

        override public String GetDetails() { return "Project Password removed."; }
    }
}
