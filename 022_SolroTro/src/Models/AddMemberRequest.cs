/*
 * Request body with the caller's email and token, the member record to add, a recipients string
 * and a FromShare flag.
 */
using static SolroTro.Models.GetTeamMembersInfoResponse;

namespace SolroTro.Models
{
	public class AddMemberRequest
	{
		public string Email { get; set; }

		public string Token { get; set; }

		public TeamMemberInfo MemberInfo { get; set; }

		public string EmailRecipients { get; set; }

		public bool FromShare { get; set; }
	}
}
