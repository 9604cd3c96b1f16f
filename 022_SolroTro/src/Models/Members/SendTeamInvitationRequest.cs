/*
 * Inviting user's email and token, plus the invited user's email.
 */
namespace SolroTro.src.Models.Members
{
    public class SendTeamInvitationRequest
    {
        public string InvitingUserEmail { get; set; }
        public string Token { get; set; }
        public string InvitedUserEmail { get; set; }
    }
}
