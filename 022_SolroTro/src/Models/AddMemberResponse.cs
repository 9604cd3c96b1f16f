/*
 * Reply holding the team member record for an add-member request.
 */
namespace SolroTro.Models
{
	public class AddMemberResponse
	{
		public GetTeamMembersInfoResponse.TeamMemberInfo MemberInfo { get; set; }
	}
}
