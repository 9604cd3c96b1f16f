/*
 * Records a user inserting a subproject as an activity entry: a fixed action label plus details
 * built from the Name and Location properties.
 */
using System;
using ValdeTra.support.UserActivity.Activities;

namespace ValdeTra.support.UserActivity
{
    public class InsertSubProjectActivity : UserActivityEntry
    {
        public InsertSubProjectActivity(String user) : base(user)
        {

        }

        public string Name
        {
            get; set;
        }

        public string Location {
            get; set;
        }

        public override string GetAction()
        {
           return "Insert Subproject";
        }

        public override string GetDetails()
        {
            // With Name "Build" and Location "shared" this gives "Build from shared"; a null
            // property adds empty text to the concatenation.
            return  Name + " from " + Location;
        }
    }
}
