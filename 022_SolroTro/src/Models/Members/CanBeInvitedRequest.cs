/*
 * Pair of emails, inviting and invited user, with no token.
 */
namespace SolroTro.src.Models.Members
{
    public class CanBeInvitedRequest
    {
        public string InvitingUserEmail { get; set; }
        public string InvitedUserEmail { get; set; }
    }
}
