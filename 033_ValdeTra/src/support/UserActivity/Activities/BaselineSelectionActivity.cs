/*
 * Records a baseline set or clear on chosen tasks as activity history text.
 */
namespace ValdeTra.support.UserActivity.Activities
{
    /// <summary>
    /// Setting or clearing a baseline for the selected tasks only; SelectedTasks holds their IDs.
    /// </summary>
    public class BaselineSelectionActivity : UserActivityEntry
    {
        public BaselineSelectionActivity(string user) : base(user) { }

        public bool Set { get; set; }
        public int BaselineNumber { get; set; }
        public int[] SelectedTasks { get; set; }

        public override string GetAction()
        {
            // BaselineNumber 0 is the plain baseline: with Set true and BaselineNumber 3 the
            // action reads "Set Baseline 3 for Selected Tasks".
            string baseline = BaselineNumber == 0 ? "Baseline" : $"Baseline {BaselineNumber}";
            return (Set ? "Set " : "Clear ") + baseline + " for Selected Tasks";
        }

        public override string GetDetails()
        {
            return SelectedTasksDetails(SelectedTasks);
        }

        internal static string SelectedTasksDetails(int[] ids)
        {
            // Null or empty gives ""; [7] gives "Task with ID 7" and [2, 5] gives "Tasks with IDs:
            // 2, 5".
            if (ids == null || ids.Length == 0) return "";
            return (ids.Length == 1 ? "Task with ID " : "Tasks with IDs: ") + string.Join(", ", ids);
        }
    }
}
