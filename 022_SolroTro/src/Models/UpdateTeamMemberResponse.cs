/*
 * Reply holding one team member record from an update request.
 */
namespace SolroTro.Models
{
	public class UpdateTeamMemberResponse
	{
		public GetTeamMembersInfoResponse.TeamMemberInfo TeamMemberInfo { get; set; }
	}
}
