/*
 * Pairs a Resource with an array of its scheduled rollup assignments, each recorded with its row.
 * The array is built once in the constructor, so it does not follow later changes to the
 * resource's assignments.
 */
using ValdeTra.Mpp;
using System.Collections.Generic;
using System.Linq;

namespace AlveTra.PMO.TeamMembersPlanner.Models
{
  public class TeamMemberItem
  {
    public Resource Resource { get; private set; }
    public IReadOnlyList<AssignmentItem> Assignments { get; private set; }

    public TeamMemberItem(Resource resource)
    {
      Resource = resource;
      Assignments = (from ra in resource.RollupAssignments.Scheduled
                     select new AssignmentItem() 
                     {
                       ResourceAssignment=ra,
                       Row=ra.Row,
                     }).ToArray();
    }
  }
}
