using System.Collections.Generic;

namespace ValdeTra.support.UserActivity
{
    /// <summary>
    /// The activity history list as shown, newest first.
    /// </summary>
    public class UserActivityHistoryViewModel
    {
        public List<UserActivityViewModel> UserActivities { get; set; } = new List<UserActivityViewModel>();
    }
}
