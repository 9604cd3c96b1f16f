namespace ValdeTra.src.schedule.ProjectUpdate.Models
{
    /// <summary>
    /// The values typed into the Update Tasks dialog, as text; an empty or null value leaves its
    /// field as it is.
    /// </summary>
    public class UpdateTasksModel
    {
        public string PercentComplete { get; set; }
        public string ActualDuration { get; set; }
        public string RemainingDuration { get; set; }
        public string ActualStart { get; set; }
        public string ActualFinish { get; set; }
        public string Notes { get; set; }
    }
}
