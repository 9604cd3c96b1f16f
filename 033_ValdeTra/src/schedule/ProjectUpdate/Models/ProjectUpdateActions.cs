namespace ValdeTra.src.schedule.ProjectUpdate.Models
{
    /// <summary>
    /// What the Update Project dialog does: update work as complete through the date, by the
    /// elapsed share of each task (0% - 100%) or only for tasks finished by then (0% or 100%), or
    /// reschedule the uncompleted work to start after the date.
    /// </summary>
    public enum ProjectUpdateActions
    {
        Update0To100,
        Update0Or100,
        Reschedule
    }
}
