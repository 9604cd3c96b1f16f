using System.Collections.Generic;
using ValdeTra.Mpp;

namespace ValdeTra.src.schedule.ProjectUpdate.Models
{
    /// <summary>
    /// What became of one task: updated, left as it was, or moved after the date by a Start No
    /// Earlier Than constraint, which the dialog warns of.
    /// </summary>
    public enum TaskUpdateResults
    {
        Success,
        NotChanged,
        ShouldHaveConstraints
    }

    public class TaskUpdateResult
    {
        public Task Task { get; set; }
        public TaskUpdateResults Result { get; set; }
    }

    public class ProjectUpdateResult
    {
        public List<TaskUpdateResult> TaskUpdateResults { get; } = new List<TaskUpdateResult>();
    }
}
