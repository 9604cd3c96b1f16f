/*
 * Request body with the caller's email and token, the member record concerned and a recipients
 * string.
 */
namespace SolroTro.Models
{
	public class ResetMemberPasswordRequest
	{
		public string Email { get; set; }

		public string Token { get; set; }

		public GetTeamMembersInfoResponse.TeamMemberInfo TeamMemberInfo { get; set; }

		public string EmailRecipients { get; set; }
	}
}
