namespace ValdeTra.support.UserActivity.Activities
{
    /// <summary>
    /// Setting or clearing an interim plan for the selected tasks only; SelectedTasks holds their
    /// IDs.
    /// </summary>
    public class InterimPlanSelectionActivity : UserActivityEntry
    {
        public InterimPlanSelectionActivity(string user) : base(user) { }

        public bool Set { get; set; }
        public string InterimName { get; set; }
        public int[] SelectedTasks { get; set; }

        public override string GetAction()
        {
            return (Set ? "Set Interim Plan" : "Clear Interim Plan") + " for Selected Tasks";
        }

        public override string GetDetails()
        {
            string tasks = BaselineSelectionActivity.SelectedTasksDetails(SelectedTasks);
            return string.IsNullOrEmpty(tasks) ? InterimName : InterimName + ": " + tasks;
        }
    }
}
