/*
 * Holds one table row: a project goal with its status and a criteria kind.
 */
namespace ValdeTra.src.support.ProjectGoals
{
    public class ProjectGoalsTableViewRowModel
    {
        public ProjectGoalModel Goal { get; set; }
        public StatusType Status { get; set; }
        public CriteriaType Criteria { get; set; }
    }

    public enum CriteriaType
    {
        /// <summary>
        /// A row whose Criteria is never set defaults to this zero-valued member.
        /// </summary>
        None,
        Deadline,
        MaxCost
    }
}
