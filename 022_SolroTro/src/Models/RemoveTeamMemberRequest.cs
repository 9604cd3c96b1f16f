/*
 * Request body naming the member email to remove, with the caller's email and token.
 */
namespace SolroTro.Models
{
	public class RemoveTeamMemberRequest
	{
		public string Email { get; set; }

		public string Token { get; set; }

		public string MemberEmail { get; set; }
	}
}
