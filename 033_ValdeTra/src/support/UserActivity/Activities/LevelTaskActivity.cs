/*
 * Logs leveling of selected tasks. The details list their unique IDs comma-joined, for example
 * "Level tasks with Unique Ids: 2, 6", or are empty when the list is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ValdeTra.support.UserActivity.Activities
{
    public class LevelTaskActivity : UserActivityEntry
    {
        public List<int> SelectedTasks { get; set; }

        public LevelTaskActivity(String user) : base(user) {  }

        public override string GetAction()
        {
            return "Level Task";
        }

        public override string GetDetails()
        {
            return this.SelectedTasks != null ? "Level tasks with Unique Ids: " + String.Join(", ", this.SelectedTasks) : "";
        }
    }
}
