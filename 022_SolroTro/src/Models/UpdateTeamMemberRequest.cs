/*
 * Request body with the caller's email and token and the team member record to update.
 */
using static SolroTro.Models.GetTeamMembersInfoResponse;

namespace SolroTro.Models
{
	public class UpdateTeamMemberRequest
	{
		public string Email { get; set; }

		public string Token { get; set; }

		public TeamMemberInfo TeamMemberInfo { get; set; }
	}
}
