/*
 * One flat row of activity history for display: when it happened, who did it, the action and its
 * description.
 */
using System;

namespace ValdeTra.support.UserActivity
{
    public class UserActivityViewModel
    {
        public DateTime Date { get; set; }
        public string User { get; set; }
        public string Action { get; set; }
        public string Description { get; set; }
    }
}
