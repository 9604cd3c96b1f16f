/*
 * Request body holding only the caller's email and token.
 */
namespace SolroTro.Models
{
	public class GetTeamMembersInfoRequest
	{
		public string Email { get; set; }

		public string Token { get; set; }
	}
}
