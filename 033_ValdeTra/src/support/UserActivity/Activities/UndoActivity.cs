/*
 * Logs an undo with empty details; the constructor marks the entry V19 in place of the base
 * default V20.
 */
using System;

namespace ValdeTra.support.UserActivity.Activities
{
    public class UndoActivity : UserActivityEntry
    {
        public UndoActivity(String user) : base(user) {
            this.Version = ActivityEntryVersion.V19;
        }

        override public String GetAction() { return "Undo"; }

        override public String GetDetails() { return ""; }
    }
}
