/*
 * Logs a Level All action and which leveling group it covered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static ValdeTra.Mpp.LevelingOptions;

namespace ValdeTra.support.UserActivity.Activities
{
    public class LevelAllActivity : UserActivityEntry
    {
        public ValdeTra.Mpp.LevelingOptions.LevelingGroup LevelingOption { get; set; }
        public List<int> SelectedTasks { get; set; }

        public LevelAllActivity(String user) : base(user) { }

        public override string GetAction() { return "Level All"; }

        /// <summary>
        /// The entire project gives a fixed sentence. Selected tasks list their unique IDs
        /// comma-joined, for example "Level selected tasks. Unique Ids: 4, 8". Selected tasks with
        /// a null list, or any other group, give an empty string.
        /// </summary>
        public override string GetDetails()
        {
            if (this.LevelingOption == LevelingGroup.EntireProject)
                return "Level entire project";
            else if (this.LevelingOption == LevelingGroup.SelectedTasks && this.SelectedTasks != null)
                return "Level selected tasks. Unique Ids: " + String.Join(", ", this.SelectedTasks);
            else
                return "";
        }
    }
}
