/*
 * Logs a save, with details such as "Save XML to Computer" built from the stored format and
 * location; null values leave gaps.
 */
using System;

namespace ValdeTra.support.UserActivity.Activities
{
    public class SaveProjectActivity : UserActivityEntry
    {
        public String Format { get; set; }
        public String Location { get; set; }

        public SaveProjectActivity(String user) : base(user) { }

        override public String GetAction() { return "Save Project"; }

        override public String GetDetails() { return "Save " + this.Format + " to " + this.Location; }
    }
}
