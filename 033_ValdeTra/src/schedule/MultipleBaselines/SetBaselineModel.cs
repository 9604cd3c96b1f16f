using System.Collections.Generic;

namespace ValdeTra.src.schedule.MultipleBaselines
{
    /// <summary>
    /// The choices of the Set Baseline dialog: a baseline or an interim plan, for the entire
    /// project or the selected tasks, and how a baseline of selected tasks rolls up.
    /// </summary>
    public class SetBaselineModel
    {
        public bool SetBaseline { get; set; }
        public bool SetInterimPlan { get; set; }
        public BaselineFieldsCategory BaselineFieldCategory { get; set; }
        public InterimCopyFieldsCategory CopyFieldCategory { get; set; }
        public InterimIntoFieldsCategory IntoFieldCategory { get; set; }
        public bool ForEntireProject { get; set; }
        public bool ForSelectedTasks { get; set; }
        public bool RollUpToAllSummaryTasks { get; set; }
        public bool RollUpIntoSelectedSummaryTasks { get; set; }
        public List<int> SelectedTasksIds { get; set; } = new List<int>();
    }
}
