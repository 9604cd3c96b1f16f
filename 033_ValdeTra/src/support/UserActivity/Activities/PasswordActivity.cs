/*
 * Logs decrypting a password-protected project under the shared "Password" action, with fixed
 * details.
 */
using System;

namespace ValdeTra.support.UserActivity.Activities
{
    public class PasswordActivity : UserActivityEntry
    {
        public PasswordActivity(String user) : base(user) { }

        override public String GetAction() { return "Password"; }

        override public String GetDetails() { return "Project decrypted."; }
    }
}
