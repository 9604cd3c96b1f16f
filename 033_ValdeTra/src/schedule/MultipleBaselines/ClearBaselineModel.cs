using System.Collections.Generic;

namespace ValdeTra.src.schedule.MultipleBaselines
{
    /// <summary>
    /// The choices of the Clear Baseline dialog: a baseline or an interim plan, for the entire
    /// project or the selected tasks.
    /// </summary>
    public class ClearBaselineModel
    {
        public bool ClearBaseline { get; set; }
        public bool ClearInterimPlan { get; set; }
        public BaselineFieldsCategory BaselineFieldCategory { get; set; }
        public InterimIntoFieldsCategory InterimFieldCategory { get; set; }
        public bool ForEntireProject { get; set; }
        public bool ForSelectedTasks { get; set; }
        public List<int> SelectedTasksIds { get; set; } = new List<int>();
    }
}
