/*
 * Logs leveling of named resources. The details join the names with commas after "Level resources:
 * ", and a null list gives an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValdeTra.support.UserActivity.Activities
{
    public class LevelResourcesActivity : UserActivityEntry
    {
        public List<String> SelectedResources { get; set; }

        public LevelResourcesActivity(String user) : base(user) {  }

        public override string GetAction()
        {
            return "Level Resources";
        }

        public override string GetDetails()
        {
            return SelectedResources != null ? "Level resources: " + String.Join(", ", this.SelectedResources) : "";
        }
    }
}
