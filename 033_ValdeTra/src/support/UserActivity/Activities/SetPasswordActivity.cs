/*
 * Logs setting the project password under the shared "Password" action, with fixed details text.
 */
using System;

namespace ValdeTra.support.UserActivity.Activities
{
    public class SetPasswordActivity : UserActivityEntry
    {
        public SetPasswordActivity(String user) : base(user) {  }

        override public String GetAction() { return "Password"; }

        override public String GetDetails() { return "Project Password updated."; }
    }
}
