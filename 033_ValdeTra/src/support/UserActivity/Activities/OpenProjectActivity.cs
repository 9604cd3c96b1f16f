/*
 * Logs opening or creating a project. The details are built from the format and source, how the
 * file was chosen, and the application name and version.
 */
using System;
using System.Linq;

namespace ValdeTra.support.UserActivity.Activities
{
    public class OpenProjectActivity : UserActivityEntry
    {
        public String Format { get; set; }
        public String Location { get; set; }
        public Boolean Recent { get; set; }
        public Boolean DoubleClick { get; set; }
        public Boolean NewFile { get; set; }
        public Boolean DragAndDrop { get; set; }
        public String Application { get; set; }
        /// <summary>
        /// Hides the base entry's Version enum, so inside this class Version means this text, which
        /// the details string uses.
        /// </summary>
        public String Version { get; set; }
        public Boolean NewFromTemplate { get; set; }
        public Boolean NewFromOrganizationalTemplate { get; set; }

        public OpenProjectActivity(String user) : base(user) { }

        override public String GetAction() { return "Open Project"; }

        override public String GetDetails() 
        { 
            // For new files, the organizational template wins over a plain template, which wins
            // over a blank project, for example "New Project From Template on App 2". Opened files
            // read like "XML from Computer in recent list on App 2", with each true flag adding
            // its phrase.
            if(NewFile) return (NewFromOrganizationalTemplate ? "New Project From Organizational Template" : NewFromTemplate ? "New Project From Template" : "New Project") + " on " + Application + " " + Version;
            return Format + " from " + Location + 
                    (Recent ? " in recent list" : "") + 
                    (DoubleClick ? " double click" : "") +
                    (DragAndDrop ? " drag and drop" : "") +
                    " on " + Application + " " + Version; 
        }
    }
}
