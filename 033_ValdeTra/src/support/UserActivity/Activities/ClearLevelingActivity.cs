/*
 * Records clearing of resource leveling, either for the whole project or for chosen tasks named by
 * their unique IDs.
 */
using ValdeTra.Mpp;
using static ValdeTra.Mpp.LevelingOptions;
using System.Collections.Generic;

namespace ValdeTra.support.UserActivity.Activities
{
    public class ClearLevelingActivity : UserActivityEntry
    {
        public LevelingGroup LevelingOption { get; set; }
        public List<int> SelectedTasks { get; set; }
        public ClearLevelingActivity(string user) : base(user) { }

        public override string GetAction()
        {
            return "Clear Leveling";
        }

        public override string GetDetails()
        {
            // Any other leveling group, or a selected-tasks entry whose list is null, yields an
            // empty detail string.
            if (LevelingOption == LevelingGroup.EntireProject)
            {
                return "Clear leveling for entire project";
            }
            else if (LevelingOption == LevelingGroup.SelectedTasks && SelectedTasks != null)
            {
                // IDs are joined with commas, so [4, 9] ends with "Unique Ids: 4, 9".
                return "Clear leveling for selected tasks. Unique Ids: " + string.Join(", ", SelectedTasks);
            }
            return "";
        }

    }
}
