/*
 * Reply holding one team member record for a password reset request.
 */
namespace SolroTro.Models
{
	public class ResetMemberPasswordResponse
	{
		public GetTeamMembersInfoResponse.TeamMemberInfo TeamMemberInfo { get; set; }
	}
}
