/*
 * Logs a print action. It carries no data, so its details text is always empty.
 */
using System;

namespace ValdeTra.support.UserActivity.Activities
{
    public class PrintActivity : UserActivityEntry
    {
        public PrintActivity(String user) : base(user) { }

        override public String GetAction() { return "Print"; }
        override public String GetDetails() { return ""; }
    }
}
